/*
 * Reads and writes loan-posting rows in a PostedLoans table inside the caller-named database,
 * building SQL text and running it through the supplied DAL. GetRecords returns all rows with a
 * serial number, or only those matching a given serial, with the two dates formatted as
 * day/month/year text. SaveAsNew inserts the current property values, and SaveAsEdit overwrites
 * the row found by a serial number passed as an argument. Both send the date properties through
 * Utils.ConvertUserDateToMySQLIfUserDate before writing them.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.ComponentModel.DataAnnotations;

using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
    /// <summary>
    /// One instance mirrors one PostedLoans row. LoanSerialNumber is the value GetRecords filters
    /// on and SaveAsEdit matches on.
    /// </summary>
    public class PostedLoans
    {
        public string LoanSerialNumber { get; set; }
        public string DateOfPosting { get; set; }
        public string PostingPeriod { get; set; }
        public decimal PostedAmount { get; set; }
        public decimal InstallmentAmount { get; set; }
        public int RepaymentPeriod { get; set; }
        public string StartPeriod { get; set; }
        public string StartMonthName { get; set; }
        public int StartYear { get; set; }
        public string ChequeNo { get; set; }
        public string ChequeDate { get; set; }

        public PostedLoans()
        {
        }

        /// <summary>
        /// With a blank loanSerialNumber every row that has a serial number is returned. Otherwise
        /// only rows with that serial are returned, and there may be more than one. A database NULL
        /// becomes "" for text fields or 0 for numbers.
        /// </summary>
        public List<PostedLoans> GetRecords(DAL mDAL, string DBName, string loanSerialNumber)
        {
            string strQry = "SELECT LoanSerialNumber,CAST(DATE_FORMAT(DateOfPosting,'%d/%m/%Y') AS CHAR) AS DateOfPosting,PostingPeriod,PostedAmount,InstallmentAmount,RepaymentPeriod,";
            strQry += "StartPeriod,StartMonthName,StartYear,ChequeNo,CAST(DATE_FORMAT(ChequeDate,'%d/%m/%Y') AS CHAR) AS ChequeDate ";
            // IS NOT NULL is the base condition, so rows whose serial is NULL are never returned.
            // It also gives the optional filter something to join with AND.
            strQry += "FROM " + DBName + ".PostedLoans WHERE LoanSerialNumber IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
                strQry += " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";

            using (DataTable mDT = mDAL.GetRecordsAsDataTable(strQry, "GetRecords"))
            {
                List<PostedLoans> newList = new List<PostedLoans>();
                foreach (DataRow mDR in mDT.Rows)
                {
                    PostedLoans data = new PostedLoans();
                    data.LoanSerialNumber = Convert.ToString(mDR["LoanSerialNumber"] == DBNull.Value ? "" : mDR["LoanSerialNumber"]);
                    data.DateOfPosting = Convert.ToString(mDR["DateOfPosting"] == DBNull.Value ? "" : mDR["DateOfPosting"]);
                    data.PostingPeriod = Convert.ToString(mDR["PostingPeriod"] == DBNull.Value ? "" : mDR["PostingPeriod"]);
                    // These use the integer 0 as the NULL default, which Convert.ToDecimal and
                    // Convert.ToInt32 both accept.
                    data.PostedAmount = Convert.ToDecimal(mDR["PostedAmount"] == DBNull.Value ? 0 : mDR["PostedAmount"]);
                    data.InstallmentAmount = Convert.ToDecimal(mDR["InstallmentAmount"] == DBNull.Value ? 0 : mDR["InstallmentAmount"]);
                    data.RepaymentPeriod = Convert.ToInt32(mDR["RepaymentPeriod"] == DBNull.Value ? 0 : mDR["RepaymentPeriod"]);
                    data.StartPeriod = Convert.ToString(mDR["StartPeriod"] == DBNull.Value ? "" : mDR["StartPeriod"]);
                    data.StartMonthName = Convert.ToString(mDR["StartMonthName"] == DBNull.Value ? "" : mDR["StartMonthName"]);
                    data.StartYear = Convert.ToInt32(mDR["StartYear"] == DBNull.Value ? 0 : mDR["StartYear"]);
                    data.ChequeNo = Convert.ToString(mDR["ChequeNo"] == DBNull.Value ? "" : mDR["ChequeNo"]);
                    data.ChequeDate = Convert.ToString(mDR["ChequeDate"] == DBNull.Value ? "" : mDR["ChequeDate"]);
                    
                    newList.Add(data);
                }
                return newList;
            }
        }

        /// <summary>
        /// Writes all eleven columns from the current properties and returns whatever
        /// mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            #region string SQLString;
            string SQLString = "INSERT INTO " + DBName + ".PostedLoans(LoanSerialNumber,DateOfPosting,PostingPeriod,PostedAmount,InstallmentAmount,RepaymentPeriod,StartPeriod,StartMonthName,StartYear,ChequeNo,ChequeDate)VALUES(";
            SQLString += (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
            // The date goes through Utils.ConvertUserDateToMySQLIfUserDate first and then
            // Utils.ReplaceChars. ChequeDate below follows the same order.
            SQLString += (string.IsNullOrWhiteSpace(DateOfPosting) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DateOfPosting)) + "',");
            SQLString += (string.IsNullOrWhiteSpace(PostingPeriod) ? "NULL," : "'" + Utils.ReplaceChars(PostingPeriod) + "',");
            // The numeric fields are always written as quoted text from ToString() and have no
            // NULL branch, so zero is stored as '0'.
            SQLString += "'" + Utils.ReplaceChars(PostedAmount.ToString()) + "',";
            SQLString += "'" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',";
            SQLString += "'" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
            SQLString += (string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',");
            SQLString += (string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',");
            SQLString += "'" + Utils.ReplaceChars(StartYear.ToString()) + "',";
            SQLString += (string.IsNullOrWhiteSpace(ChequeNo) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNo) + "',");
            SQLString += (string.IsNullOrWhiteSpace(ChequeDate) ? "NULL)" : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(ChequeDate)) + "')");
            #endregion
            return mDAL.ExecuteQuery(SQLString, "SaveAsNew");
        }

        /// <summary>
        /// Updates every column of the rows whose serial equals the loanSerialNumber argument.
        /// Blank text properties are set to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber)
        {
            #region string SQLString;
            string SQLString = " UPDATE " + DBName + ".PostedLoans SET ";
            // The SET list includes the key itself, so the argument selects the row and the
            // property gives its new serial. For example, argument "A1" with property "A2" renames
            // the row to A2. A blank property sets the serial to NULL, after which GetRecords no
            // longer returns the row.
            SQLString += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
            SQLString += "DateOfPosting=" + (string.IsNullOrWhiteSpace(DateOfPosting) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DateOfPosting)) + "',");
            SQLString += "PostingPeriod=" + (string.IsNullOrWhiteSpace(PostingPeriod) ? "NULL," : "'" + Utils.ReplaceChars(PostingPeriod) + "',");
            SQLString += "PostedAmount='" + Utils.ReplaceChars(PostedAmount.ToString()) + "',";
            SQLString += "InstallmentAmount='" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',"; 
            SQLString += "RepaymentPeriod='" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
            SQLString += "StartPeriod=" + (string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',");
            SQLString += "StartMonthName=" + (string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',");
            SQLString += "StartYear='" + Utils.ReplaceChars(StartYear.ToString()) + "',";
            SQLString += "ChequeNo=" + (string.IsNullOrWhiteSpace(ChequeNo) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNo) + "',");
            SQLString += "ChequeDate=" + (string.IsNullOrWhiteSpace(ChequeDate) ? "NULL" : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(ChequeDate)) + "'");

            // The match uses the argument, not the LoanSerialNumber property, so the old serial
            // must be passed even when the property already holds the new one.
            SQLString += " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(loanSerialNumber) + "'";
            #endregion
            return mDAL.ExecuteQuery(SQLString, "SaveAsEdit");
        }
    }
}
