/*
 * Reads and writes rows of Main.MPESATrxSettings through a caller-supplied DAL, with one SQL
 * statement per call and no state kept between calls. GetRecords builds a SELECT, optionally
 * narrowed to one account code, and copies each row into a new object, reading NULL columns as
 * empty strings. SaveAsNew and SaveAsEdit build INSERT and UPDATE text from the current property
 * values and write blank properties back as SQL NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MPESATrxSettings
    {
        public string AccountCode { get; set; }
        public string SchemeCode { get; set; }
        public string IsBOSA { get; set; }
        public string SchemeDescription { get; set; }
        public MPESATrxSettings() { }
        public List<MPESATrxSettings> GetRecords(DAL mDAL, string AccCode)
        {
            // The base condition is always true for stored codes, so the optional filter below can
            // be added with a plain AND. It also means a row whose AccountCode is NULL, such as
            // one saved with a blank code, is never returned.
            string sqlStmt = "SELECT AccountCode,SchemeCode,IsBOSA,SchemeDescription FROM Main.MPESATrxSettings WHERE AccountCode IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(AccCode))
            {
                sqlStmt = sqlStmt + " AND AccountCode='" + Utils.ReplaceChars(AccCode) + "'";
            }
           
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(sqlStmt))
            {
                List<MPESATrxSettings> lstRecords = new List<MPESATrxSettings>();
                foreach (DataRow drw in dtbl.Rows)
                {
                    MPESATrxSettings mRecord = new MPESATrxSettings();

                    // A NULL column becomes "" here, and the save methods turn "" back into NULL,
                    // so a read-then-save round trip keeps NULLs as NULLs.
                    mRecord.AccountCode = Convert.ToString(drw["AccountCode"] == DBNull.Value ? "" : drw["AccountCode"]);
                    mRecord.SchemeCode = Convert.ToString(drw["SchemeCode"] == DBNull.Value ? "" : drw["SchemeCode"]);
                    mRecord.IsBOSA = Convert.ToString(drw["IsBOSA"] == DBNull.Value ? "" : drw["IsBOSA"]);
                    mRecord.SchemeDescription = Convert.ToString(drw["SchemeDescription"] == DBNull.Value ? "" : drw["SchemeDescription"]);
                    
                    lstRecords.Add(mRecord);
                }

                return lstRecords;
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
            string sqlStmt = "INSERT INTO Main.MPESATrxSettings(AccountCode,SchemeCode,IsBOSA,SchemeDescription)VALUES(" ;
           
            // A blank or whitespace-only property becomes an unquoted NULL. The last column closes
            // the VALUES parenthesis instead of adding a comma.
            sqlStmt += string.IsNullOrWhiteSpace(AccountCode) ? "NULL," : "'" + Utils.ReplaceChars(AccountCode) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(IsBOSA) ? "NULL," : "'" + Utils.ReplaceChars(IsBOSA) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(SchemeDescription) ? "NULL)" : "'" + Utils.ReplaceChars(SchemeDescription) + "')";
          
            return mDAL.ExecuteQuery(sqlStmt);
        }

        public int SaveAsEdit(DAL mDAL, string RefAccountCode)
        {
            string sqlStmt = " UPDATE Main.MPESATrxSettings SET ";
            // All four columns are overwritten, AccountCode included, so a record can be given a
            // new code. RefAccountCode finds the row and must hold the code as it is currently
            // stored.
            sqlStmt = sqlStmt + "AccountCode=" + (string.IsNullOrWhiteSpace(AccountCode) ? "NULL," : "'" + Utils.ReplaceChars(AccountCode) + "',");
            sqlStmt = sqlStmt + "SchemeCode=" + (string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',");
            sqlStmt = sqlStmt + "IsBOSA=" + (string.IsNullOrWhiteSpace(IsBOSA) ? "NULL," : "'" + Utils.ReplaceChars(IsBOSA) + "',");
            sqlStmt = sqlStmt + "SchemeDescription=" + (string.IsNullOrWhiteSpace(SchemeDescription) ? "NULL" : "'" + Utils.ReplaceChars(SchemeDescription) + "'");

            sqlStmt = sqlStmt + " WHERE AccountCode ='" + Utils.ReplaceChars(RefAccountCode) + "'";

            return mDAL.ExecuteQuery(sqlStmt);
        }
    }
}
