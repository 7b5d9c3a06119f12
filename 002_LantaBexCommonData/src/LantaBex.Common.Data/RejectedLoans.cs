/*
 * Reads and writes rows of a RejectedLoans table in the schema named by DBName, each tying a loan
 * serial number to a rejection date, period and reason. GetRecords maps each row to a new instance
 * with the date already formatted as text. SaveAsNew and SaveAsEdit build INSERT and UPDATE text
 * from the instance's properties and return the DAL's integer result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class RejectedLoans
    {
        public string LoanSerialNumber { get; set; }
        /// <summary>
        /// Kept as text rather than a date type both when read and when written.
        /// </summary>
        public string DateOfRejection { get; set; }
        public string RejectionPeriod { get; set; }
        public string ReasonStatement { get; set; }

        public RejectedLoans()
        {
        }

        /// <summary>
        /// A blank lnSerialNumber returns every row with a non-null serial number, and DBNull
        /// columns become empty strings.
        /// </summary>
        public List<RejectedLoans> GetRecords(DAL mDAL, string DBName, string lnSerialNumber)
        {
            // DATE_FORMAT with '%d/%m/%Y' gives a two-digit day and month and a four-digit year
            // separated by slashes. CAST to CHAR returns it as text rather than a date.
            string SelectSQLCmd = "SELECT LoanSerialNumber,CAST(DATE_FORMAT(DateOfRejection,'%d/%m/%Y') AS CHAR) AS DateOfRejection,RejectionPeriod,ReasonStatement FROM " + Utils.ReplaceChars(DBName) + ".RejectedLoans WHERE LoanSerialNumber IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(lnSerialNumber))
            {
                SelectSQLCmd += " AND LoanSerialNumber='" + Utils.ReplaceChars(lnSerialNumber) + "' ";
            }

            using (DataTable mDataTable =mDAL.GetRecordsAsDataTable(SelectSQLCmd,"GetRecords","D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\RejectedLoans.cs",22))
            {
                List<RejectedLoans> records = new List<RejectedLoans>();
                foreach (DataRow dr in mDataTable.Rows)
                {
                    RejectedLoans rec = new RejectedLoans();

                    rec.LoanSerialNumber = Convert.ToString(dr["LoanSerialNumber"] == DBNull.Value ? "" : dr["LoanSerialNumber"]);
                    rec.DateOfRejection = Convert.ToString(dr["DateOfRejection"] == DBNull.Value ? "" : dr["DateOfRejection"]);
                    rec.RejectionPeriod = Convert.ToString(dr["RejectionPeriod"] == DBNull.Value ? "" : dr["RejectionPeriod"]);
                    rec.ReasonStatement = Convert.ToString(dr["ReasonStatement"] == DBNull.Value ? "" : dr["ReasonStatement"]);

                    records.Add(rec);
                }

                return records;
            }
        }

        public int SaveAsNew(DAL mDAL, string DBName)
        {
            // Blank properties are written as SQL NULL, and the last value closes the VALUES list.
            string SQLString = "INSERT INTO " + Utils.ReplaceChars(DBName) + ".RejectedLoans(LoanSerialNumber,DateOfRejection,RejectionPeriod,ReasonStatement)VALUES(";

            SQLString += (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
            // The date goes through Utils.ConvertUserDateToMySQLIfUserDate before
            // Utils.ReplaceChars and quoting.
            SQLString += (string.IsNullOrWhiteSpace(DateOfRejection) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DateOfRejection)) + "',");
            SQLString += (string.IsNullOrWhiteSpace(RejectionPeriod) ? "NULL," : "'" + Utils.ReplaceChars(RejectionPeriod) + "',");
            SQLString += (string.IsNullOrWhiteSpace(ReasonStatement) ? "NULL)" : "'" + Utils.ReplaceChars(ReasonStatement) + "')");


            return mDAL.ExecuteQuery(SQLString,"SaveAsNew","D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\RejectedLoans.cs",45);
        }

        /// <summary>
        /// RefLoanSerialNumber is the serial before the edit, so the serial itself can change;
        /// every row with that old serial is updated.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName,string RefLoanSerialNumber)
        {
            string SQLString = " UPDATE " + Utils.ReplaceChars(DBName) + ".RejectedLoans SET ";
            SQLString += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
            SQLString += "DateOfRejection=" + (string.IsNullOrWhiteSpace(DateOfRejection) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DateOfRejection)) + "',");
            SQLString += "RejectionPeriod=" + (string.IsNullOrWhiteSpace(RejectionPeriod) ? "NULL," : "'" + Utils.ReplaceChars(RejectionPeriod) + "',");
            // The final assignment has no trailing comma so the WHERE clause can follow.
            SQLString += "ReasonStatement=" + (string.IsNullOrWhiteSpace(ReasonStatement) ? "NULL" : "'" + Utils.ReplaceChars(ReasonStatement) + "'");

            SQLString += " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(RefLoanSerialNumber) + "'";
            return mDAL.ExecuteQuery(SQLString,"SaveAsEdit","D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\RejectedLoans.cs",57);
        }

    }
}
