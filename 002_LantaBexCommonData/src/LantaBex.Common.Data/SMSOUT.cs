/*
 * Maps rows of the Main.SMSOUT table to SMSOUT objects and writes them back with SQL text built by
 * string concatenation. The SQL is run through the DAL that is passed into each call. GetRecords
 * reads every row into a list and turns database nulls into empty strings. SaveAsNew inserts the
 * current object's values as a new row, and SaveAsEdit overwrites the row whose trans_id matches a
 * given key. All eight columns are held as strings, and blank values are sent to the database as
 * NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One SMSOUT row. Every column is a string, including the two date columns, so no date parsing
    /// happens in this class.
    /// </summary>
    public class SMSOUT
    {
        public string trans_id { get; set; }
        public string sms_detail { get; set; }
        public string msisdn { get; set; }
        public string acted_upon { get; set; }
        public string acted_upon_date { get; set; }
        public string date_arrived { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }

        /// <summary>
        /// Returns one SMSOUT per row of Main.SMSOUT, with no filter and no ordering. An empty
        /// table gives an empty list, not null.
        /// </summary>
        public List<SMSOUT> GetRecords(DAL mDAL, string DBName)
        {
            string sSQLCmd = "SELECT trans_id,sms_detail,msisdn,acted_upon,acted_upon_date,date_arrived,EmployerCode,PayrollNo FROM Main.SMSOUT";

            // The DataTable is disposed when the block ends. The returned objects keep only the
            // converted string values.
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(sSQLCmd))
            {
                List<SMSOUT> DataRecords = new List<SMSOUT>();

                foreach (DataRow dr in dtbl.Rows)
                {
                    SMSOUT ClassItem = new SMSOUT();
                    // Each column is checked against DBNull first, so a null becomes an empty
                    // string. A date column comes back as whatever text Convert.ToString produces
                    // for the stored value.
                    ClassItem.trans_id = Convert.ToString(dr["trans_id"] == DBNull.Value ? "" : dr["trans_id"]);
                    ClassItem.sms_detail = Convert.ToString(dr["sms_detail"] == DBNull.Value ? "" : dr["sms_detail"]);
                    ClassItem.msisdn = Convert.ToString(dr["msisdn"] == DBNull.Value ? "" : dr["msisdn"]);
                    ClassItem.acted_upon = Convert.ToString(dr["acted_upon"] == DBNull.Value ? "" : dr["acted_upon"]);
                    ClassItem.acted_upon_date = Convert.ToString(dr["acted_upon_date"] == DBNull.Value ? "" : dr["acted_upon_date"]);
                    ClassItem.date_arrived = Convert.ToString(dr["date_arrived"] == DBNull.Value ? "" : dr["date_arrived"]);
                    ClassItem.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    ClassItem.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                    DataRecords.Add(ClassItem);
                }

                return DataRecords;
            }
        }

        public Int32 SaveAsNew(DAL mDAL)
        {
            // The VALUES list is built in the same column order as the INSERT column list.
            // Reordering either side puts values into the wrong columns.
            string sSQLCmd = "INSERT INTO Main.SMSOUT(trans_id,sms_detail,msisdn,acted_upon,acted_upon_date,date_arrived,EmployerCode,PayrollNo)VALUES(";

            // A null, empty or whitespace-only value becomes an unquoted NULL. Any other value
            // goes through Utils.ReplaceChars and is wrapped in single quotes, followed by a
            // comma.
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(trans_id) ? "NULL," : "'" + Utils.ReplaceChars(trans_id) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(sms_detail) ? "NULL," : "'" + Utils.ReplaceChars(sms_detail) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(msisdn) ? "NULL," : "'" + Utils.ReplaceChars(msisdn) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(acted_upon) ? "NULL," : "'" + Utils.ReplaceChars(acted_upon) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(acted_upon_date) ? "NULL," : "'" + Utils.ReplaceChars(acted_upon_date) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(date_arrived) ? "NULL," : "'" + Utils.ReplaceChars(date_arrived) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "'" + ",");
            // PayrollNo is the last value, so both branches close the VALUES list with ')' instead
            // of a comma.
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL)" : "'" + Utils.ReplaceChars(PayrollNo) + "'" + ")");

            return mDAL.ExecuteQuery(sSQLCmd);
        }

        /// <summary>
        /// Overwrites every column of the row whose trans_id equals Reftrans_id. trans_id itself
        /// can be changed by setting the property to a new value while passing the old one as
        /// Reftrans_id. A blank property clears its column to NULL; it does not keep the stored
        /// value.
        /// </summary>
        public Int32 SaveAsEdit(DAL mDAL,string Reftrans_id)
        {
            string sSQLCmd = " UPDATE Main.SMSOUT SET ";
            sSQLCmd = sSQLCmd + "trans_id=" + (string.IsNullOrWhiteSpace(trans_id) ? "NULL," : "'" + Utils.ReplaceChars(trans_id) + "'" + ",");
            sSQLCmd = sSQLCmd + "sms_detail=" + (string.IsNullOrWhiteSpace(sms_detail) ? "NULL," : "'" + Utils.ReplaceChars(sms_detail) + "'" + ",");
            sSQLCmd = sSQLCmd + "msisdn=" + (string.IsNullOrWhiteSpace(msisdn) ? "NULL," : "'" + Utils.ReplaceChars(msisdn) + "'" + ",");
            sSQLCmd = sSQLCmd + "acted_upon=" + (string.IsNullOrWhiteSpace(acted_upon) ? "NULL," : "'" + Utils.ReplaceChars(acted_upon) + "'" + ",");
            sSQLCmd = sSQLCmd + "acted_upon_date=" + (string.IsNullOrWhiteSpace(acted_upon_date) ? "NULL," : "'" + Utils.ReplaceChars(acted_upon_date) + "'" + ",");
            sSQLCmd = sSQLCmd + "date_arrived=" + (string.IsNullOrWhiteSpace(date_arrived) ? "NULL," : "'" + Utils.ReplaceChars(date_arrived) + "'" + ",");
            sSQLCmd = sSQLCmd + "EmployerCode=" + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "'" + ",");
            // PayrollNo is the last SET item, so neither branch adds a comma before the WHERE
            // clause.
            sSQLCmd = sSQLCmd + "PayrollNo=" + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL" : "'" + Utils.ReplaceChars(PayrollNo) + "'" + "");
            sSQLCmd = sSQLCmd + " WHERE trans_id ='" + Utils.ReplaceChars(Reftrans_id) + "'";

            return mDAL.ExecuteQuery(sSQLCmd);
        }
    }
}
