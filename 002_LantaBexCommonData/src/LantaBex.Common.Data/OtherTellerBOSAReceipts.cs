/*
 * Maps rows of the Main.OtherTellerBOSAReceipts table to and from objects of this class.
 * GetRecords reads every row through the DAL into a list of new objects and leaves the calling
 * instance unchanged. SaveAsNew and SaveAsEdit build an INSERT or UPDATE statement as text from
 * the current property values and hand it to the DAL to run. SaveAsEdit finds the row by a
 * reference Trx passed in, so the same statement can also rewrite the Trx column itself.
 */
using System;
using System.Collections.Generic;
using System.Data;

using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class OtherTellerBOSAReceipts
    {
        public string Trx { get; set; }
        public string ClassCode { get; set; }
        public string AccNo { get; set; }
        public string Narration { get; set; }
        public decimal DefaultAmount { get; set; }

        public OtherTellerBOSAReceipts() { }

        public List<OtherTellerBOSAReceipts> GetRecords(DAL mDAL)
        {
            string sqlQuery;
            sqlQuery = "SELECT Trx,ClassCode,AccNo,Narration,DefaultAmount FROM Main.OtherTellerBOSAReceipts";
            // The DataTable is disposed when the using block ends, which is after the list has
            // been filled and returned.
            using (DataTable recordsTbl = mDAL.GetRecordsAsDataTable(sqlQuery))
            {
                List<OtherTellerBOSAReceipts> OtherTellerBOSAReceipts_records = new List<OtherTellerBOSAReceipts>();
                foreach (DataRow aRow in recordsTbl.Rows)
                {
                    OtherTellerBOSAReceipts anOtherTellerBOSAReceipts = new OtherTellerBOSAReceipts();

                    // DBNull text columns become empty strings, so a NULL Trx and an empty one
                    // read back the same. A NULL DefaultAmount falls back to "0", which
                    // Convert.ToDecimal turns into 0.
                    anOtherTellerBOSAReceipts.Trx = Convert.ToString(aRow["Trx"] == DBNull.Value ? "" : aRow["Trx"]);
                    anOtherTellerBOSAReceipts.ClassCode = Convert.ToString(aRow["ClassCode"] == DBNull.Value ? "" : aRow["ClassCode"]);
                    anOtherTellerBOSAReceipts.AccNo = Convert.ToString(aRow["AccNo"] == DBNull.Value ? "" : aRow["AccNo"]);
                    anOtherTellerBOSAReceipts.Narration = Convert.ToString(aRow["Narration"] == DBNull.Value ? "" : aRow["Narration"]);
                    anOtherTellerBOSAReceipts.DefaultAmount = Convert.ToDecimal(aRow["DefaultAmount"] == DBNull.Value ? "0" : aRow["DefaultAmount"]);

                    OtherTellerBOSAReceipts_records.Add(anOtherTellerBOSAReceipts);
                }
                return OtherTellerBOSAReceipts_records;
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
            string sqlQuery;
            sqlQuery = "INSERT INTO Main.OtherTellerBOSAReceipts(Trx,ClassCode,AccNo,Narration,DefaultAmount)VALUES(";
            // Blank or whitespace-only text is written as SQL NULL rather than an empty string.
            // Other values go through Utils.ReplaceChars and are wrapped in single quotes, and
            // each is followed by a comma so the values line up with the five columns.
            sqlQuery += string.IsNullOrWhiteSpace(this.Trx) ? "NULL," : "'" + Utils.ReplaceChars(this.Trx) + "',";
            sqlQuery += string.IsNullOrWhiteSpace(this.ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(this.ClassCode) + "',";
            sqlQuery += string.IsNullOrWhiteSpace(this.AccNo) ? "NULL," : "'" + Utils.ReplaceChars(this.AccNo) + "',";
            sqlQuery += string.IsNullOrWhiteSpace(this.Narration) ? "NULL," : "'" + Utils.ReplaceChars(this.Narration) + "',";
            // A decimal's ToString is never blank, so the quoted branch is the one taken. For
            // example, an amount of 12.50 gives '12.50' followed by the closing parenthesis.
            sqlQuery += string.IsNullOrWhiteSpace(this.DefaultAmount.ToString()) ? "0)" : "'" + Utils.ReplaceChars(this.DefaultAmount.ToString()) + "')";

            return mDAL.ExecuteQuery(sqlQuery);

        }
        /// <summary>
        /// RefTrx is the key of the row as it stands before the edit. It is quoted separately from
        /// this.Trx, so one statement can rename the key. Every row whose Trx matches RefTrx is
        /// updated.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefTrx)
        {
            string sqlQuery;
            sqlQuery = " UPDATE Main.OtherTellerBOSAReceipts SET ";
            sqlQuery = sqlQuery + "Trx=" + (string.IsNullOrWhiteSpace(this.Trx) ? "NULL," : "'" + Utils.ReplaceChars(this.Trx) + "',");
            sqlQuery = sqlQuery + "ClassCode=" + (string.IsNullOrWhiteSpace(this.ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(this.ClassCode) + "',");
            sqlQuery = sqlQuery + "AccNo=" + (string.IsNullOrWhiteSpace(this.AccNo) ? "NULL," : "'" + Utils.ReplaceChars(this.AccNo) + "',");
            sqlQuery = sqlQuery + "Narration=" + (string.IsNullOrWhiteSpace(this.Narration) ? "NULL," : "'" + Utils.ReplaceChars(this.Narration) + "',");
            sqlQuery = sqlQuery + "DefaultAmount=" + (string.IsNullOrWhiteSpace(this.DefaultAmount.ToString()) ? "0" : "'" + Utils.ReplaceChars(this.DefaultAmount.ToString()) + "'");
            sqlQuery = sqlQuery + " WHERE Trx ='" + Utils.ReplaceChars(RefTrx) + "'";

            return mDAL.ExecuteQuery(sqlQuery);


        }
    }
}
