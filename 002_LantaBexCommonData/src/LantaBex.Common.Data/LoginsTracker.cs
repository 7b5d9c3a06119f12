/*
 * Maps rows of the Main.LoginsTracker table to and from instances of this class, with every column
 * held as a string. GetRecords runs a fixed SELECT through the DAL and builds one object per
 * returned row. SaveAsNew and SaveAsEdit each build an INSERT or UPDATE statement as text from the
 * current property values and pass it to the DAL to run. The eleven columns are listed by hand in
 * each method, so a column added in one place has to be added in all three.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class LoginsTracker
    {

        /// <summary>
        /// Matched against the RefRecID argument in SaveAsEdit's WHERE clause, but also written as
        /// an ordinary column, so an update can change it.
        /// </summary>
        public string RecID { get; set; }

        public string SessionID { get; set; }
        public string Comments { get; set; }
        public string UserName { get; set; }
        public string ModuleName { get; set; }
        public string MemberNo { get; set; }
        public string ExternalUserID { get; set; }
        public string LoginDate { get; set; }
        public string ExpiryDate { get; set; }
        public string ClientIPAddress { get; set; }
        public string LoginSource { get; set; }


        public LoginsTracker()
        {

        }

        /// <summary>
        /// Returns every row of the table, with no filter. An empty table gives an empty list, not
        /// null.
        /// </summary>
        public List<LoginsTracker> GetRecords(DAL mDAL, string DBName)
        {
            string SQLStatement = "SELECT RecID,SessionID,Comments,UserName,ModuleName,MemberNo,ExternalUserID,LoginDate,ExpiryDate,ClientIPAddress,LoginSource FROM Main.LoginsTracker";


            // The DataTable is disposed when this block ends. The list holds strings copied out of
            // the rows, so the returned objects do not depend on the table.
            using (DataTable pDT = mDAL.GetRecordsAsDataTable(SQLStatement))
            {
                List<LoginsTracker> Records = new List<LoginsTracker>();

                foreach (DataRow dr in pDT.Rows)
                {
                    LoginsTracker LoginsTracker = new LoginsTracker();

                    // A NULL column becomes an empty string, so objects from this method never
                    // hold null properties. Each name here must match the SELECT list, or the
                    // DataRow indexer throws.
                    LoginsTracker.RecID = Convert.ToString(dr["RecID"] == DBNull.Value ? "" : dr["RecID"]);

                    LoginsTracker.SessionID = Convert.ToString(dr["SessionID"] == DBNull.Value ? "" : dr["SessionID"]);
                    LoginsTracker.Comments = Convert.ToString(dr["Comments"] == DBNull.Value ? "" : dr["Comments"]);
                    LoginsTracker.UserName = Convert.ToString(dr["UserName"] == DBNull.Value ? "" : dr["UserName"]);
                    LoginsTracker.ModuleName = Convert.ToString(dr["ModuleName"] == DBNull.Value ? "" : dr["ModuleName"]);
                    LoginsTracker.MemberNo = Convert.ToString(dr["MemberNo"] == DBNull.Value ? "" : dr["MemberNo"]);
                    LoginsTracker.ExternalUserID = Convert.ToString(dr["ExternalUserID"] == DBNull.Value ? "" : dr["ExternalUserID"]);
                    LoginsTracker.LoginDate = Convert.ToString(dr["LoginDate"] == DBNull.Value ? "" : dr["LoginDate"]);
                    LoginsTracker.ExpiryDate = Convert.ToString(dr["ExpiryDate"] == DBNull.Value ? "" : dr["ExpiryDate"]);
                    LoginsTracker.ClientIPAddress = Convert.ToString(dr["ClientIPAddress"] == DBNull.Value ? "" : dr["ClientIPAddress"]);
                    LoginsTracker.LoginSource = Convert.ToString(dr["LoginSource"] == DBNull.Value ? "" : dr["LoginSource"]);


                    Records.Add(LoginsTracker);

                }


                return Records;
            }
        }

        /// <summary>
        /// Builds one INSERT whose values follow the same order as its column list, and returns
        /// whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string SQLStatement = "INSERT INTO Main.LoginsTracker(RecID,SessionID,Comments,UserName,ModuleName,MemberNo,ExternalUserID,LoginDate,ExpiryDate,ClientIPAddress,LoginSource)VALUES(";

            // Null, empty or whitespace-only values are written as SQL NULL. Other values pass
            // through Utils.ReplaceChars and are wrapped in single quotes; for example, "  "
            // becomes NULL and "abc" becomes 'abc'.
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.RecID) ? "NULL," : "'" + Utils.ReplaceChars(this.RecID) + "',");
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.SessionID) ? "NULL," : "'" + Utils.ReplaceChars(this.SessionID) + "',");
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.Comments) ? "NULL," : "'" + Utils.ReplaceChars(this.Comments) + "',");
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.UserName) ? "NULL," : "'" + Utils.ReplaceChars(this.UserName) + "',");
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(this.ModuleName) + "',");
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(this.MemberNo) + "',");
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.ExternalUserID) ? "NULL," : "'" + Utils.ReplaceChars(this.ExternalUserID) + "',");
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.LoginDate) ? "NULL," : "'" + Utils.ReplaceChars(this.LoginDate) + "',");
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.ExpiryDate) ? "NULL," : "'" + Utils.ReplaceChars(this.ExpiryDate) + "',");
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.ClientIPAddress) ? "NULL," : "'" + Utils.ReplaceChars(this.ClientIPAddress) + "',");
            // The last value closes the VALUES list with ")" instead of a trailing comma, so a
            // column appended after it has to take over that closing.
            SQLStatement = SQLStatement + (string.IsNullOrWhiteSpace(this.LoginSource) ? "NULL)" : "'" + Utils.ReplaceChars(this.LoginSource) + "')");

            return mDAL.ExecuteQuery(SQLStatement);
        }




        /// <summary>
        /// Overwrites all eleven columns of the row whose RecID equals RefRecID, RecID included.
        /// With RefRecID "A1" and RecID "A2", the row's key becomes A2; with RecID blank, it
        /// becomes NULL. A record loaded by GetRecords has empty strings where the row had NULL,
        /// and those are written back as NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefRecID)
        {
            string SQLStatement = " UPDATE Main.LoginsTracker SET ";

            SQLStatement = SQLStatement + "RecID=" + (string.IsNullOrWhiteSpace(this.RecID) ? "NULL," : "'" + Utils.ReplaceChars(this.RecID) + "',");
            SQLStatement = SQLStatement + "SessionID=" + (string.IsNullOrWhiteSpace(this.SessionID) ? "NULL," : "'" + Utils.ReplaceChars(this.SessionID) + "',");
            SQLStatement = SQLStatement + "Comments=" + (string.IsNullOrWhiteSpace(this.Comments) ? "NULL," : "'" + Utils.ReplaceChars(this.Comments) + "',");
            SQLStatement = SQLStatement + "UserName=" + (string.IsNullOrWhiteSpace(this.UserName) ? "NULL," : "'" + Utils.ReplaceChars(this.UserName) + "',");
            SQLStatement = SQLStatement + "ModuleName=" + (string.IsNullOrWhiteSpace(this.ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(this.ModuleName) + "',");
            SQLStatement = SQLStatement + "MemberNo=" + (string.IsNullOrWhiteSpace(this.MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(this.MemberNo) + "',");
            SQLStatement = SQLStatement + "ExternalUserID=" + (string.IsNullOrWhiteSpace(this.ExternalUserID) ? "NULL," : "'" + Utils.ReplaceChars(this.ExternalUserID) + "',");
            SQLStatement = SQLStatement + "LoginDate=" + (string.IsNullOrWhiteSpace(this.LoginDate) ? "NULL," : "'" + Utils.ReplaceChars(this.LoginDate) + "',");
            SQLStatement = SQLStatement + "ExpiryDate=" + (string.IsNullOrWhiteSpace(this.ExpiryDate) ? "NULL," : "'" + Utils.ReplaceChars(this.ExpiryDate) + "',");
            SQLStatement = SQLStatement + "ClientIPAddress=" + (string.IsNullOrWhiteSpace(this.ClientIPAddress) ? "NULL," : "'" + Utils.ReplaceChars(this.ClientIPAddress) + "',");
            // There is no trailing comma here because the WHERE clause follows directly.
            SQLStatement = SQLStatement + "LoginSource=" + (string.IsNullOrWhiteSpace(this.LoginSource) ? "NULL" : "'" + Utils.ReplaceChars(this.LoginSource) + "'");

            // If RefRecID matches no row, the UPDATE changes nothing.
            SQLStatement = SQLStatement + " WHERE RecID ='" + Utils.ReplaceChars(RefRecID) + "'";

            return mDAL.ExecuteQuery(SQLStatement);

        }
    }

}
