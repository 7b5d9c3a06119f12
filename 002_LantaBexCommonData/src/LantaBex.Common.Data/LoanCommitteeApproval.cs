/*
 * Maps rows of a LoanCommitteeApproval table, in a schema the caller names, to objects and writes
 * them back with SQL built as text. GetRecords reads rows under optional filters and joins
 * Main.ExternalUsers to get each committee member's full names. SaveAsNew inserts the current
 * property values as one row. SaveAsEdit overwrites the row found by a loan serial number and
 * committee user ID pair. The caller supplies the DAL on every call, and the class holds no
 * connection of its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class LoanCommitteeApproval
    {
        public string LoanSerialNumber { get; set; }
        public string CommitteeResponse { get; set; }
        public string CommitteeResponseDate { get; set; }
        public string CommitteeComments { get; set; }
        public string CommitteeUserID { get; set; }
        /// <summary>
        /// Only GetRecords fills this, from the joined user table. No save method writes it, so
        /// outside this class it can only be read.
        /// </summary>
        public string CommitteeUserFullNames { get; private set; }

        public LoanCommitteeApproval() { }

        public List<LoanCommitteeApproval> GetRecords(DAL mDAL, string DBName, string loanSerialNumber, string commiteeUserID = null)
        {
            // When Utils.bolIsSaccoIxberix is true, the method returns null rather than an empty
            // list, so callers must check for null before iterating.
            if(LantaBex.Common.Utilities.Utils.bolIsSaccoIxberix == true) return null;

            StringBuilder mSB = new StringBuilder();

            // The LEFT JOIN keeps approvals whose CommitteeUserID has no match in
            // Main.ExternalUsers. Their full names come back as DBNull and become an empty string
            // below. DATE_FORMAT turns the date into text with a two-digit day, a two-digit month
            // and a four-digit year, so the property holds a string rather than a date.
            mSB.Append("SELECT B.FullNames AS CommitteeUserFullNames,LoanSerialNumber,CommitteeResponse,CAST(DATE_FORMAT(CommitteeResponseDate,'%d/%m/%Y') AS CHAR) AS CommitteeResponseDate,CommitteeComments,CommitteeUserID FROM " + DBName + ".LoanCommitteeApproval A LEFT JOIN Main.ExternalUsers B ON A.CommitteeUserID=B.UserID  WHERE LoanSerialNumber IS NOT NULL ");

            // Each filter is added only when its argument has non-whitespace text. With both
            // arguments empty, every row with a non-null LoanSerialNumber is returned.
            if (!Utilities.Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
            {
                mSB.Append(" AND LoanSerialNumber='" + Utilities.Utils.ReplaceChars(loanSerialNumber) + "'");
            }

            if (!Utilities.Utils.StringIsNullOrWhiteSpace(commiteeUserID))
            {
                mSB.Append(" AND CommitteeUserID='" + Utilities.Utils.ReplaceChars(commiteeUserID) + "'");
            }

            using (DataTable mdt = mDAL.GetRecordsAsDataTable(mSB.ToString(), UtilityMeths.GetOwnMethodName(), UtilityMeths.GetOwnFilename(), UtilityMeths.GetOwnLineNumber()))
            {
                List<LoanCommitteeApproval> mList = new List<LoanCommitteeApproval>();

                foreach (DataRow dr in mdt.Rows)
                {
                    LoanCommitteeApproval destobj = new LoanCommitteeApproval();
                    // Every DBNull column becomes an empty string, so no property set in this loop
                    // is ever null.
                    destobj.LoanSerialNumber = Convert.ToString(dr["LoanSerialNumber"] == DBNull.Value ? "" : dr["LoanSerialNumber"]);
                    destobj.CommitteeResponse = Convert.ToString(dr["CommitteeResponse"] == DBNull.Value ? "" : dr["CommitteeResponse"]);
                    destobj.CommitteeResponseDate = Convert.ToString(dr["CommitteeResponseDate"] == DBNull.Value ? "" : dr["CommitteeResponseDate"]);
                    destobj.CommitteeComments = Convert.ToString(dr["CommitteeComments"] == DBNull.Value ? "" : dr["CommitteeComments"]);
                    destobj.CommitteeUserID = Convert.ToString(dr["CommitteeUserID"] == DBNull.Value ? "" : dr["CommitteeUserID"]);
                    destobj.CommitteeUserFullNames = Convert.ToString(dr["CommitteeUserFullNames"] == DBNull.Value ? "" : dr["CommitteeUserFullNames"]);


                    mList.Add(destobj);
                }

                return mList;
            }
        }

        /// <summary>
        /// Properties that are null or whitespace are written as SQL NULL. CommitteeResponseDate is
        /// inserted as the stored text with no date conversion, unlike in SaveAsEdit. The method
        /// returns the int that DAL.ExecuteQuery reports for the statement.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string SQL = "INSERT INTO " + DBName + ".LoanCommitteeApproval(LoanSerialNumber,CommitteeResponse,CommitteeResponseDate,CommitteeComments,CommitteeUserID)VALUES(";

            SQL += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(LoanSerialNumber) + "',";
            SQL += string.IsNullOrWhiteSpace(CommitteeResponse) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(CommitteeResponse) + "',";
            SQL += string.IsNullOrWhiteSpace(CommitteeResponseDate) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(CommitteeResponseDate) + "',";
            SQL += string.IsNullOrWhiteSpace(CommitteeComments) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(CommitteeComments) + "',";
            SQL += string.IsNullOrWhiteSpace(CommitteeUserID) ? "NULL)" : "'" + Utilities.Utils.ReplaceChars(CommitteeUserID) + "')";


            return mDAL.ExecuteQuery(SQL, UtilityMeths.GetOwnMethodName(), UtilityMeths.GetOwnFilename(), UtilityMeths.GetOwnLineNumber());
        }

        /// <summary>
        /// The SET list takes every column from the properties, while the WHERE clause uses the two
        /// arguments. Passing the old keys as arguments therefore lets this call change
        /// LoanSerialNumber or CommitteeUserID themselves.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber,string committeeUserID)
        {
            string SQL = " UPDATE " + DBName + ".LoanCommitteeApproval SET ";

            SQL += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(LoanSerialNumber) + "',");
            SQL += "CommitteeResponse=" + (string.IsNullOrWhiteSpace(CommitteeResponse) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(CommitteeResponse) + "',");
            // The date goes through ConvertUserDateToMySQLIfUserDate before it is quoted, which
            // SaveAsNew does not do.
            SQL += "CommitteeResponseDate=" + (string.IsNullOrWhiteSpace(CommitteeResponseDate) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(Utilities.Utils.ConvertUserDateToMySQLIfUserDate(CommitteeResponseDate)) + "',");
            SQL += "CommitteeComments=" + (string.IsNullOrWhiteSpace(CommitteeComments) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(CommitteeComments) + "',");
            // This is the last assignment, so it has no trailing comma before the WHERE clause.
            SQL += "CommitteeUserID=" + (string.IsNullOrWhiteSpace(CommitteeUserID) ? "NULL" : "'" + Utilities.Utils.ReplaceChars(CommitteeUserID) + "'");

            SQL += " WHERE CommitteeUserID ='" + Utilities.Utils.ReplaceChars(committeeUserID) + "' AND LoanSerialNumber='"+Utilities.Utils.ReplaceChars(loanSerialNumber) + "'";

            return mDAL.ExecuteQuery(SQL, UtilityMeths.GetOwnMethodName(), UtilityMeths.GetOwnFilename(), UtilityMeths.GetOwnLineNumber());
        }
    }

}
