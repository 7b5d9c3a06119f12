/*
 * Loads and stores the appraisal results for a loan in DBName.AppraisalReport, with one object per
 * row. GetRecords selects the rows, optionally for one serial number, and converts each DataRow,
 * turning NULLs into empty strings or zeros and also clearing non-numeric StartPeriod or StartYear
 * values. SaveAsNew builds an INSERT and SaveAsEdit an UPDATE from the instance's properties and
 * hand it to the DAL. In both, the order of the appended values has to match the column list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
   /// <summary>
   /// The properties match the table's columns one to one, spelled exactly as here. Renaming a
   /// property therefore also means changing the matching column names in all three SQL strings and
   /// in the row mapping.
   /// </summary>
   public class AppraisalReport
    {
		public  string LoanSerialNumber {get;set;}
		public  decimal TotalShares {get;set;}
		public  decimal SharesMultiplied {get;set;}
		public  decimal IncomeFractionised {get;set;}
		public  decimal TotalDeductionsFromIncome {get;set;}
		public  decimal RecommendedAmount {get;set;}
		public  decimal InstallmentAmount {get;set;}
		public  int RepaymentPeriod {get;set;}
		public  string StartPeriod {get;set;}
		public  string StartMonthName {get;set;}
		public  int StartYear {get;set;}
		public  string Reasons {get;set;}
		public  decimal SalaryEligibiliy {get;set;}
		public  decimal SharesEligibiliy {get;set;}
		public  decimal GrantsEligibiliy {get;set;}

        public AppraisalReport()
        {
        }

        /// <summary>
        /// Returns all rows with a non-NULL LoanSerialNumber, or only those matching
        /// loanSerialNumber when it is not blank. No matches give an empty list.
        /// </summary>
        public List<AppraisalReport> GetRecords(DAL mDAL, string DBName, string loanSerialNumber)
        {
            string queryString = "SELECT LoanSerialNumber,TotalShares,SharesMultiplied,IncomeFractionised,TotalDeductionsFromIncome,RecommendedAmount,InstallmentAmount,RepaymentPeriod,StartPeriod,StartMonthName,StartYear,Reasons,SalaryEligibiliy,SharesEligibiliy,GrantsEligibiliy FROM " + DBName + ".AppraisalReport WHERE LoanSerialNumber IS NOT NULL ";
            if(!Utils.StringIsNullOrWhiteSpace(loanSerialNumber) ){
                queryString = queryString + " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
            }
            // The DataTable is disposed when the using block ends, after every row has been copied
            // into a new AppraisalReport.
            using (System.Data.DataTable dt = mDAL.GetRecordsAsDataTable(queryString))
            {
                List<AppraisalReport> myRows = new List<AppraisalReport>();
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    AppraisalReport rec = new AppraisalReport();
                    rec.LoanSerialNumber=Convert.ToString(dr["LoanSerialNumber"]==DBNull.Value ? "" : dr["LoanSerialNumber"]);
					rec.TotalShares=Convert.ToDecimal(dr["TotalShares"]==DBNull.Value ? 0 : dr["TotalShares"]);
					rec.SharesMultiplied=Convert.ToDecimal(dr["SharesMultiplied"]==DBNull.Value ? 0 : dr["SharesMultiplied"]);
					rec.IncomeFractionised=Convert.ToDecimal(dr["IncomeFractionised"]==DBNull.Value ? 0 : dr["IncomeFractionised"]);
					rec.TotalDeductionsFromIncome=Convert.ToDecimal(dr["TotalDeductionsFromIncome"]==DBNull.Value ? 0 : dr["TotalDeductionsFromIncome"]);
					rec.RecommendedAmount=Convert.ToDecimal(dr["RecommendedAmount"]==DBNull.Value ? 0 : dr["RecommendedAmount"]);
					rec.InstallmentAmount=Convert.ToDecimal(dr["InstallmentAmount"]==DBNull.Value ? 0 : dr["InstallmentAmount"]);
					rec.RepaymentPeriod=Convert.ToInt32(dr["RepaymentPeriod"]==DBNull.Value ? 0 : dr["RepaymentPeriod"]);
					// StartPeriod is kept only when its text passes Utils.IsNumber; any other text
					// loads as "". The property therefore holds either text that Utils.IsNumber
					// accepts or an empty string.
					rec.StartPeriod = Convert.ToString(dr["StartPeriod"] == DBNull.Value || !Utils.IsNumber(dr["StartPeriod"].ToString()) ? "" : dr["StartPeriod"]);
					rec.StartMonthName=Convert.ToString(dr["StartMonthName"]==DBNull.Value ? "" : dr["StartMonthName"]);
					// StartYear gets the same check before Convert.ToInt32. A value that
					// Utils.IsNumber rejects loads as 0 instead of being converted.
					rec.StartYear= Convert.ToInt32(dr["StartYear"] == DBNull.Value || !Utils.IsNumber(dr["StartYear"].ToString()) ? 0 : dr["StartYear"]);
					rec.Reasons=Convert.ToString(dr["Reasons"]==DBNull.Value ? "" : dr["Reasons"]);
					rec.SalaryEligibiliy=Convert.ToDecimal(dr["SalaryEligibiliy"]==DBNull.Value ? 0 : dr["SalaryEligibiliy"]);
					rec.SharesEligibiliy=Convert.ToDecimal(dr["SharesEligibiliy"]==DBNull.Value ? 0 : dr["SharesEligibiliy"]);
					rec.GrantsEligibiliy=Convert.ToDecimal(dr["GrantsEligibiliy"]==DBNull.Value ? 0 : dr["GrantsEligibiliy"]);
                    myRows.Add(rec);
                }       
                return myRows;       
            }
        }

        /// <summary>
        /// Inserts this instance as a new row and returns mDAL.ExecuteQuery's result. Values are
        /// appended in the same order as the column list below.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string queryString = "INSERT INTO " + DBName + ".AppraisalReport(LoanSerialNumber,TotalShares,SharesMultiplied,IncomeFractionised,TotalDeductionsFromIncome,RecommendedAmount,InstallmentAmount,RepaymentPeriod,StartPeriod,StartMonthName,StartYear,Reasons,SalaryEligibiliy,SharesEligibiliy,GrantsEligibiliy)VALUES(";
            queryString += (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
			queryString += "'" + Utils.ReplaceChars(TotalShares.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(SharesMultiplied.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(IncomeFractionised.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(TotalDeductionsFromIncome.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(RecommendedAmount.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
			// StartPeriod and StartMonthName are written as NULL when blank, so a StartPeriod
			// cleared to "" on load is stored back as NULL.
			queryString += (string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',");
			queryString += (string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',");
			// StartYear is always written, so a year loaded as 0 because it was NULL or
			// non-numeric is saved as '0', not NULL.
			queryString += "'" + Utils.ReplaceChars(StartYear.ToString()) + "',";
			// Unlike the other strings, a blank Reasons is inserted as an empty string '' rather
			// than NULL. GetRecords reads both back as "".
			queryString += (string.IsNullOrWhiteSpace(Reasons) ? "''," : "'" + Utils.ReplaceChars(Reasons) + "',");
			queryString += "'" + Utils.ReplaceChars(SalaryEligibiliy.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(SharesEligibiliy.ToString()) + "',";
			// The last value closes the VALUES list with ')' instead of a trailing comma.
			queryString += "'" + Utils.ReplaceChars(GrantsEligibiliy.ToString()) + "')";
			return mDAL.ExecuteQuery(queryString);
        }

        /// <summary>
        /// Rewrites every column of the rows matching the loanSerialNumber argument. The
        /// LoanSerialNumber property is written too, so a changed property moves the row to a new
        /// key.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber)
        {
            string queryString = " UPDATE " + DBName + ".AppraisalReport SET ";
            queryString += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
			queryString += "TotalShares='" + Utils.ReplaceChars(TotalShares.ToString()) + "',";
			queryString += "SharesMultiplied='" + Utils.ReplaceChars(SharesMultiplied.ToString()) + "',";
			queryString += "IncomeFractionised='" + Utils.ReplaceChars(IncomeFractionised.ToString()) + "',";
			queryString += "TotalDeductionsFromIncome='" + Utils.ReplaceChars(TotalDeductionsFromIncome.ToString()) + "',";
			queryString += "RecommendedAmount='" + Utils.ReplaceChars(RecommendedAmount.ToString()) + "',";
			queryString += "InstallmentAmount='" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',";
			queryString += "RepaymentPeriod='" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
			queryString += "StartPeriod=" + (string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',");
			queryString += "StartMonthName=" + (string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',");
			queryString += "StartYear='" + Utils.ReplaceChars(StartYear.ToString()) + "',";
			// Here a blank Reasons is written as NULL, whereas SaveAsNew writes ''. Because
			// GetRecords maps both to "", loaded objects cannot tell the two apart.
			queryString += "Reasons=" + (string.IsNullOrWhiteSpace(Reasons) ? "NULL," : "'" + Utils.ReplaceChars(Reasons) + "',");
			queryString += "SalaryEligibiliy='" + Utils.ReplaceChars(SalaryEligibiliy.ToString()) + "',";
			queryString += "SharesEligibiliy='" + Utils.ReplaceChars(SharesEligibiliy.ToString()) + "',";
			// GrantsEligibiliy is the last SET clause, so it has no trailing comma before the
			// WHERE clause.
			queryString += "GrantsEligibiliy='" + Utils.ReplaceChars(GrantsEligibiliy.ToString()) + "'";
            queryString += " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(loanSerialNumber) + "'";
			return mDAL.ExecuteQuery(queryString);
        }
    }
}
