/*
 * Maps rows of the SMS.SMSOUTNEW table to objects that hold every column as a string, and writes
 * them back with concatenated SQL. GetRecords can be narrowed to one phone number through the
 * msisdn column. SaveAsNew leaves trans_id to the table and fills some blank fields with defaults:
 * 'N' for acted_upon and NOW() for the two dates. SaveAsEdit finds a row by a reference trans_id
 * and overwrites every column, trans_id included, writing NULL for any blank field.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SMSOUTNEW
    {
        public SMSOUTNEW()
        { }
        /// <summary>
        /// The getter is private, so callers can set trans_id but only this class can read it, in
        /// SaveAsEdit; objects from GetRecords carry the id without showing it.
        /// </summary>
        public string trans_id
        {
            private get;
            set;
        }
        public string sms_detail
        { get; set; }
        public string msisdn
        { get; set; }
        public string acted_upon
        { get; set; }
        public string acted_upon_date
        { get; set; }
        public string date_arrived
        { get; set; }
        public string ErrorText
        { get; set; }
        public string ServiceName
        { get; set; }
        public string Posted
        { get; set; }
        public string SysCode
        { get; set; }
        /// <summary>
        /// Returns an empty list when nothing matches; a blank PhoneNo returns every row that has a
        /// trans_id.
        /// </summary>
        public  List<SMSOUTNEW> GetRecords(DAL mDAL, string PhoneNo)
        {
            // "trans_id IS NOT NULL" is a fixed first condition, so the phone filter can be
            // appended with AND.
            string SQLString = "SELECT trans_id,sms_detail,msisdn,acted_upon,acted_upon_date,date_arrived,ErrorText,ServiceName,Posted,SysCode FROM SMS.SMSOUTNEW WHERE trans_id IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(PhoneNo))
            {
                SQLString = SQLString + " AND msisdn='" + Utils.ReplaceChars(PhoneNo) + "'";
            }
            using (DataTable records = mDAL.GetRecordsAsDataTable(SQLString))
            {
                List<SMSOUTNEW> lst = new List<SMSOUTNEW>();
                foreach (DataRow dr in records.Rows)
                {
                    SMSOUTNEW obj = new SMSOUTNEW();
                    // Each column, dates and flags included, is read as text through
                    // Convert.ToString; date columns therefore arrive in whatever text form the
                    // conversion gives, and NULL becomes "".
                    obj.trans_id = Convert.ToString(dr["trans_id"] == DBNull.Value ? "" : dr["trans_id"]);
                    obj.sms_detail = Convert.ToString(dr["sms_detail"] == DBNull.Value ? "" : dr["sms_detail"]);
                    obj.msisdn = Convert.ToString(dr["msisdn"] == DBNull.Value ? "" : dr["msisdn"]);
                    obj.acted_upon = Convert.ToString(dr["acted_upon"] == DBNull.Value ? "" : dr["acted_upon"]);
                    obj.acted_upon_date = Convert.ToString(dr["acted_upon_date"] == DBNull.Value ? "" : dr["acted_upon_date"]);
                    obj.date_arrived = Convert.ToString(dr["date_arrived"] == DBNull.Value ? "" : dr["date_arrived"]);
                    obj.ErrorText = Convert.ToString(dr["ErrorText"] == DBNull.Value ? "" : dr["ErrorText"]);
                    obj.ServiceName = Convert.ToString(dr["ServiceName"] == DBNull.Value ? "" : dr["ServiceName"]);
                    obj.Posted = Convert.ToString(dr["Posted"] == DBNull.Value ? "" : dr["Posted"]);
                    obj.SysCode = Convert.ToString(dr["SysCode"] == DBNull.Value ? "" : dr["SysCode"]);
                    lst.Add(obj);
                }

                return lst;
            }
        }
        /// <summary>
        /// trans_id is not in the column list, so a new row gets whatever the table itself supplies
        /// for it, not this object's trans_id.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // The column order here (sms_detail, then SysCode, then msisdn and so on) differs from
            // the property order, and the appended values below must follow it exactly.
            string SQLString = "INSERT INTO SMS.SMSOUTNEW(sms_detail,SysCode,msisdn,acted_upon,acted_upon_date,date_arrived,ErrorText,ServiceName,Posted)VALUES(";
            SQLString = SQLString + (string.IsNullOrWhiteSpace(sms_detail) ? "NULL," : "'" + Utils.ReplaceChars(sms_detail) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(SysCode) ? "NULL," : "'" + Utils.ReplaceChars(SysCode) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(msisdn) ? "NULL," : "'" + Utils.ReplaceChars(msisdn) + "',");
            // On insert, a blank acted_upon becomes 'N' and blank dates become NOW(); SaveAsEdit
            // writes NULL for the same blanks instead.
            SQLString = SQLString + (string.IsNullOrWhiteSpace(acted_upon) ? "'N'," : "'" + Utils.ReplaceChars(acted_upon) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(acted_upon_date) ? "NOW()," : "'" + Utils.ReplaceChars(acted_upon_date) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(date_arrived) ? "NOW()," : "'" + Utils.ReplaceChars(date_arrived) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(ErrorText) ? "NULL," : "'" + Utils.ReplaceChars(ErrorText) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(ServiceName) ? "NULL," : "'" + Utils.ReplaceChars(ServiceName) + "',");
            // The last value closes the VALUES list with ")" instead of a trailing comma.
            SQLString = SQLString + (string.IsNullOrWhiteSpace(Posted) ? "NULL)" : "'" + Utils.ReplaceChars(Posted) + "')");
            return mDAL.ExecuteQuery(SQLString);
        }
        /// <summary>
        /// Reftrans_id picks the row, while the trans_id property supplies its new id, so leaving
        /// trans_id blank sets the row's id to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string Reftrans_id)
        {
            string SQLString = " UPDATE SMS.SMSOUTNEW SET ";
            SQLString = SQLString + "trans_id=" + (string.IsNullOrWhiteSpace(trans_id) ? "NULL," : "'" + Utils.ReplaceChars(trans_id) + "',");
            SQLString = SQLString + "SysCode=" + (string.IsNullOrWhiteSpace(SysCode) ? "NULL," : "'" + Utils.ReplaceChars(SysCode) + "',");
            SQLString = SQLString + "sms_detail=" + (string.IsNullOrWhiteSpace(sms_detail) ? "NULL," : "'" + Utils.ReplaceChars(sms_detail) + "',");
            SQLString = SQLString + "msisdn=" + (string.IsNullOrWhiteSpace(msisdn) ? "NULL," : "'" + Utils.ReplaceChars(msisdn) + "',");
            SQLString = SQLString + "acted_upon=" + (string.IsNullOrWhiteSpace(acted_upon) ? "NULL," : "'" + Utils.ReplaceChars(acted_upon) + "',");
            SQLString = SQLString + "acted_upon_date=" + (string.IsNullOrWhiteSpace(acted_upon_date) ? "NULL," : "'" + Utils.ReplaceChars(acted_upon_date) + "',");
            SQLString = SQLString + "date_arrived=" + (string.IsNullOrWhiteSpace(date_arrived) ? "NULL," : "'" + Utils.ReplaceChars(date_arrived) + "',");
            SQLString = SQLString + "ErrorText=" + (string.IsNullOrWhiteSpace(ErrorText) ? "NULL," : "'" + Utils.ReplaceChars(ErrorText) + "',");
            SQLString = SQLString + "ServiceName=" + (string.IsNullOrWhiteSpace(ServiceName) ? "NULL," : "'" + Utils.ReplaceChars(ServiceName) + "',");
            // Posted is the last SET item, so it has no trailing comma before WHERE.
            SQLString = SQLString + "Posted=" + (string.IsNullOrWhiteSpace(Posted) ? "NULL" : "'" + Utils.ReplaceChars(Posted) + "'");
            SQLString = SQLString + " WHERE trans_id ='" + Utils.ReplaceChars(Reftrans_id) + "'";
            return mDAL.ExecuteQuery(SQLString);
        }
    }
}
