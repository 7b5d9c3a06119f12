/*
 * Maps rows of the ApprovedLoans table in a caller-chosen database to and from objects of this
 * class, one object per row. GetRecords runs a SELECT through the supplied DAL and copies each
 * DataTable row into a new instance. SaveAsNew, SaveAsEdit and Delete build INSERT, UPDATE or
 * DELETE text, from the current instance's properties or from a given serial number, and hand it
 * to DAL.ExecuteQuery. DBName is prefixed to the table name in every statement, so one class
 * serves whichever database the caller names. The properties must be filled before either save is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class ApprovedLoans
    {
        public string LoanSerialNumber { get; set; }

        /// <summary>
        /// Held as text. GetRecords fills it as day, month and four-digit year separated by
        /// slashes, and both saves write back whatever text it holds, with no date conversion here.
        /// </summary>
        public string DateOfApproval { get; set; }

        public string ApprovalPeriod { get; set; }
        public decimal ApprovedAmount { get; set; }

        public decimal InstallmentAmount { get; set; }

        public int RepaymentPeriod { get; set; }

        public string StartPeriod { get; set; }

        public string StartMonthName { get; set; }

        public int StartYear { get; set; }

        public string ViolatesLP { get; set; }

        public string AprvStart { get; set; }

        public decimal Commission { get; set; }

        public string ConstantInt { get; set; }

        public decimal ConstantAmt { get; set; }

        public decimal PostedAmt { get; set; }

        public ApprovedLoans()
        {
        }

        /// <summary>
        /// Returns every row whose LoanSerialNumber is not null, or only the rows matching
        /// loanSerialNumber when that is non-blank. An empty result gives an empty list, not null.
        /// </summary>
        public List<ApprovedLoans> GetRecords(DAL mDAL, string DBName, string loanSerialNumber)
        {
            // The IS NOT NULL clause gives the query a WHERE, so the optional filter can always be
            // appended with AND. DATE_FORMAT turns DateOfApproval into dd/mm/yyyy text so that it
            // fits the string property.
            string strQuery = "SELECT LoanSerialNumber,CAST(DATE_FORMAT(DateOfApproval,'%d/%m/%Y') AS CHAR) AS DateOfApproval,ApprovalPeriod,ApprovedAmount,InstallmentAmount,RepaymentPeriod,StartPeriod,StartMonthName,StartYear,ViolatesLP,AprvStart,Commission,ConstantInt,ConstantAmt,PostedAmt FROM " + DBName + ".ApprovedLoans WHERE LoanSerialNumber IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
            {
                strQuery += " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
            }
            // The using block disposes the DataTable once the list is built, and the returned
            // objects hold converted values rather than the rows themselves.
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(strQuery))
            {
                List<ApprovedLoans> lstApprovedLoans = new List<ApprovedLoans>();

                foreach (DataRow row in dtbl.Rows)
                {
                    ApprovedLoans row_ApprovedLoans = new ApprovedLoans();

                    // Each column maps NULL to an empty string or to zero, so a caller cannot tell
                    // a stored NULL from a stored blank or 0. For example, a NULL Commission reads
                    // back as 0m.
                    row_ApprovedLoans.LoanSerialNumber = Convert.ToString(row["LoanSerialNumber"] == System.DBNull.Value ? "" : row["LoanSerialNumber"]);
                    row_ApprovedLoans.DateOfApproval = Convert.ToString(row["DateOfApproval"] == System.DBNull.Value ? "" : row["DateOfApproval"]);
                    row_ApprovedLoans.ApprovalPeriod = Convert.ToString(row["ApprovalPeriod"] == System.DBNull.Value ? "" : row["ApprovalPeriod"]);
                    row_ApprovedLoans.ApprovedAmount = Convert.ToDecimal(row["ApprovedAmount"] == System.DBNull.Value ? 0 : row["ApprovedAmount"]);
                    row_ApprovedLoans.InstallmentAmount = Convert.ToDecimal(row["InstallmentAmount"] == System.DBNull.Value ? 0 : row["InstallmentAmount"]);
                    row_ApprovedLoans.RepaymentPeriod = Convert.ToInt32(row["RepaymentPeriod"] == System.DBNull.Value ? 0 : row["RepaymentPeriod"]);
                    row_ApprovedLoans.StartPeriod = Convert.ToString(row["StartPeriod"] == System.DBNull.Value ? "" : row["StartPeriod"]);
                    row_ApprovedLoans.StartMonthName = Convert.ToString(row["StartMonthName"] == System.DBNull.Value ? "" : row["StartMonthName"]);
                    row_ApprovedLoans.StartYear = Convert.ToInt32(row["StartYear"] == System.DBNull.Value ? 0 : row["StartYear"]);
                    row_ApprovedLoans.ViolatesLP = Convert.ToString(row["ViolatesLP"] == System.DBNull.Value ? "" : row["ViolatesLP"]);
                    row_ApprovedLoans.AprvStart = Convert.ToString(row["AprvStart"] == System.DBNull.Value ? "" : row["AprvStart"]);
                    row_ApprovedLoans.Commission = Convert.ToDecimal(row["Commission"] == System.DBNull.Value ? 0 : row["Commission"]);
                    row_ApprovedLoans.ConstantInt = Convert.ToString(row["ConstantInt"] == System.DBNull.Value ? "" : row["ConstantInt"]);
                    row_ApprovedLoans.ConstantAmt = Convert.ToDecimal(row["ConstantAmt"] == System.DBNull.Value ? 0 : row["ConstantAmt"]);
                    row_ApprovedLoans.PostedAmt = Convert.ToDecimal(row["PostedAmt"] == System.DBNull.Value ? 0 : row["PostedAmt"]);

                    lstApprovedLoans.Add(row_ApprovedLoans);
                }

                return lstApprovedLoans;
            }
        }

        /// <summary>
        /// Inserts the current property values as a new row. Blank or whitespace-only strings
        /// become SQL NULL. Numeric properties are always written as quoted ToString text, so an
        /// unset ApprovedAmount is stored as '0' and never as NULL.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            // The column list and the values appended below must stay in the same order, so a new
            // column has to go in at the matching position in both.
            string strQuery = "INSERT INTO " + DBName + ".ApprovedLoans(LoanSerialNumber,DateOfApproval,ApprovalPeriod,ApprovedAmount,InstallmentAmount,RepaymentPeriod,StartPeriod,StartMonthName,StartYear,ViolatesLP,AprvStart,Commission,ConstantInt,ConstantAmt,PostedAmt)VALUES(";

            strQuery += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',";
            strQuery += string.IsNullOrWhiteSpace(DateOfApproval) ? "NULL," : "'" + Utils.ReplaceChars(DateOfApproval) + "',";
            strQuery += string.IsNullOrWhiteSpace(ApprovalPeriod) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalPeriod) + "',";
            strQuery += "'" + Utils.ReplaceChars(ApprovedAmount.ToString()) + "',";
            strQuery += "'" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',";
            strQuery += "'" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
            strQuery += string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',";
            strQuery += string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',";
            strQuery += "'" + Utils.ReplaceChars(StartYear.ToString()) + "',";
            strQuery += string.IsNullOrWhiteSpace(ViolatesLP) ? "NULL," : "'" + Utils.ReplaceChars(ViolatesLP) + "',";
            strQuery += string.IsNullOrWhiteSpace(AprvStart) ? "NULL," : "'" + Utils.ReplaceChars(AprvStart) + "',";
            strQuery += "'" + Utils.ReplaceChars(Commission.ToString()) + "',";
            strQuery += string.IsNullOrWhiteSpace(ConstantInt) ? "NULL," : "'" + Utils.ReplaceChars(ConstantInt) + "',";
            strQuery += "'" + Utils.ReplaceChars(ConstantAmt.ToString()) + "',";
            // The last value closes the VALUES list with a parenthesis instead of a trailing
            // comma.
            strQuery += "'" + Utils.ReplaceChars(PostedAmt.ToString()) + "')";

            return mDAL.ExecuteQuery(strQuery);
        }

        /// <summary>
        /// Overwrites every column of the rows whose LoanSerialNumber equals the loanSerialNumber
        /// argument, LoanSerialNumber itself included. To change a serial number, set the property
        /// to the new value and pass the old one as the argument. Columns that should keep their
        /// values must be loaded first, for example through GetRecords, or they are replaced by
        /// NULL or 0.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber)
        {
            string strQuery = " UPDATE " + DBName + ".ApprovedLoans SET ";

            strQuery += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
            strQuery += "DateOfApproval=" + (string.IsNullOrWhiteSpace(DateOfApproval) ? "NULL," : "'" + Utils.ReplaceChars(DateOfApproval) + "',");
            strQuery += "ApprovalPeriod=" + (string.IsNullOrWhiteSpace(ApprovalPeriod) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalPeriod) + "',");
            strQuery += "ApprovedAmount='" + Utils.ReplaceChars(ApprovedAmount.ToString()) + "',";
            strQuery += "InstallmentAmount='" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',";
            strQuery += "RepaymentPeriod='" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
            strQuery += "StartPeriod=" + (string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',");
            strQuery += "StartMonthName=" + (string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',");
            strQuery += "StartYear='" + Utils.ReplaceChars(StartYear.ToString()) + "',";
            strQuery += "ViolatesLP=" + (string.IsNullOrWhiteSpace(ViolatesLP) ? "NULL," : "'" + Utils.ReplaceChars(ViolatesLP) + "',");
            strQuery += "AprvStart=" + (string.IsNullOrWhiteSpace(AprvStart) ? "NULL," : "'" + Utils.ReplaceChars(AprvStart) + "',");
            strQuery += "Commission='" + Utils.ReplaceChars(Commission.ToString()) + "',";
            strQuery += "ConstantInt=" + (string.IsNullOrWhiteSpace(ConstantInt) ? "NULL," : "'" + Utils.ReplaceChars(ConstantInt) + "',");
            strQuery += "ConstantAmt='" + Utils.ReplaceChars(ConstantAmt.ToString()) + "',";
            // The final SET item has no trailing comma because the WHERE clause follows directly.
            strQuery += "PostedAmt='" + Utils.ReplaceChars(PostedAmt.ToString()) + "'";

            strQuery += " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(loanSerialNumber) + "'";

            return mDAL.ExecuteQuery(strQuery);
        }

        /// <summary>
        /// Removes the rows matching loanSerialNumber from the named database's ApprovedLoans
        /// table, and reads nothing from this object.
        /// </summary>
        public int Delete(DAL mDAL, string DBName, string loanSerialNumber)
        {
            string strQuery = "DELETE FROM " + DBName + ".ApprovedLoans WHERE LoanSerialNumber ='" + Utils.ReplaceChars(loanSerialNumber) + "'";

            return mDAL.ExecuteQuery(strQuery);
        }
    }
}
