/*
 * Maps rows of the AppraisalParameters table in the database named by DBName to plain objects and
 * back, one object per row. GetRecords builds a SELECT, runs it through the DAL and copies each
 * DataRow into a new instance, turning database NULLs into empty strings or zeros. SaveAsNew and
 * SaveAsEdit work the other way: they read the current instance's properties and build one INSERT
 * or UPDATE string, which the DAL executes. All three statements spell out the same column list,
 * so a new column has to be added to the properties, to the SELECT and row mapping, and to both
 * save statements in matching positions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
   /// <summary>
   /// Each instance mirrors one table row. Until GetRecords or a caller sets them, string
   /// properties are null and numeric ones are zero, and the save methods write those defaults as
   /// NULL and '0'.
   /// </summary>
   public class AppraisalParameters
    {
		/// <summary>
		/// LoanSerialNumber is both the key the WHERE filters below compare against and an ordinary
		/// column that the save methods write.
		/// </summary>
		public  string LoanSerialNumber {get;set;}
		public  string InterestType {get;set;}
		public  decimal Interest {get;set;}
		public  int MAXRepaymentPeriod {get;set;}
		public  decimal MAXLoanAmount {get;set;}
		public  int GracePeriod {get;set;}
		public  decimal PercentageOfIncome {get;set;}
		public  string RoundDownValue {get;set;}
		public  decimal SharesMultiplier {get;set;}
		public  decimal MINSharesAmount {get;set;}
		public  int MINMembershipPeriod {get;set;}
		public  string DualLoan {get;set;}
		public  string CalenderYear {get;set;}
		public  string UseCommittedShares {get;set;}
		public  int SharesBoostWAITPeriod {get;set;}
		public  int LoanClearanceWAITPeriod {get;set;}
		public  int WaitingPeriod {get;set;}
		public  int MAXGuarantors {get;set;}
		public  int MINGuarantors {get;set;}
		public  int MAXTimesToGuarantee {get;set;}
		public  int RetirementAge {get;set;}
		public  string UsesSalary {get;set;}
		public  string ConstantInt {get;set;}
		public  decimal ConstantAmt {get;set;}
		public  string IgnoreSalComputationIfBlank {get;set;}
		public  string RecFromSal {get;set;}
		public  string RecFromCashDep {get;set;}
		public  string RecFromChqs {get;set;}
		public  string RecFromRefunds {get;set;}
		public  string RecAuto {get;set;}

        /// <summary>
        /// The constructor sets nothing, so every string property is null; SaveAsNew and SaveAsEdit
        /// treat null the same as blank and write SQL NULL for it.
        /// </summary>
        public AppraisalParameters()
        {
        }

        /// <summary>
        /// Returns every row whose LoanSerialNumber is not NULL, narrowed to one serial number when
        /// loanSerialNumber is not blank. The list is created before the loop, so a query with no
        /// matching rows returns an empty list rather than null.
        /// </summary>
        public List<AppraisalParameters> GetRecords(DAL mDAL, string DBName, string loanSerialNumber)
        {
            // The IS NOT NULL condition leaves out rows without a serial number and gives the
            // optional filter below a WHERE clause to attach its AND to. DBName is joined in front
            // of the table name, so the query reads DBName.AppraisalParameters.
            string queryString = "SELECT LoanSerialNumber,InterestType,Interest,MAXRepaymentPeriod,MAXLoanAmount,GracePeriod,PercentageOfIncome,RoundDownValue,SharesMultiplier,MINSharesAmount,MINMembershipPeriod,DualLoan,CalenderYear,UseCommittedShares,SharesBoostWAITPeriod,LoanClearanceWAITPeriod,WaitingPeriod,MAXGuarantors,MINGuarantors,MAXTimesToGuarantee,RetirementAge,UsesSalary,ConstantInt,ConstantAmt,IgnoreSalComputationIfBlank,RecFromSal,RecFromCashDep,RecFromChqs,RecFromRefunds,RecAuto FROM " + DBName + ".AppraisalParameters WHERE LoanSerialNumber IS NOT NULL ";
            if(!Utils.StringIsNullOrWhiteSpace(loanSerialNumber) ){
                // The serial number goes through Utils.ReplaceChars and is then placed between
                // single quotes. The spaces around the fragment keep it apart from the SQL text on
                // either side.
                queryString = queryString + " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
            }
            // The using block disposes the DataTable after the loop. The returned list holds new
            // AppraisalParameters objects, not DataRows.
            using (System.Data.DataTable dt = mDAL.GetRecordsAsDataTable(queryString))
            {
                List<AppraisalParameters> myRows = new List<AppraisalParameters>();
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    AppraisalParameters rec = new AppraisalParameters();
                    // Each column is checked for DBNull before conversion, because
                    // Convert.ToDecimal and Convert.ToInt32 throw on DBNull. NULL strings become
                    // "" and NULL numbers become 0, so after loading, a stored 0 looks the same as
                    // a NULL.
                    rec.LoanSerialNumber=Convert.ToString(dr["LoanSerialNumber"]==DBNull.Value ? "" : dr["LoanSerialNumber"]);
					rec.InterestType=Convert.ToString(dr["InterestType"]==DBNull.Value ? "" : dr["InterestType"]);
					// For example, a NULL Interest loads as 0m and a stored 12.5 loads as 12.5m.
					rec.Interest=Convert.ToDecimal(dr["Interest"]==DBNull.Value ? 0 : dr["Interest"]);
					rec.MAXRepaymentPeriod=Convert.ToInt32(dr["MAXRepaymentPeriod"]==DBNull.Value ? 0 : dr["MAXRepaymentPeriod"]);
					rec.MAXLoanAmount=Convert.ToDecimal(dr["MAXLoanAmount"]==DBNull.Value ? 0 : dr["MAXLoanAmount"]);
					rec.GracePeriod=Convert.ToInt32(dr["GracePeriod"]==DBNull.Value ? 0 : dr["GracePeriod"]);
					rec.PercentageOfIncome=Convert.ToDecimal(dr["PercentageOfIncome"]==DBNull.Value ? 0 : dr["PercentageOfIncome"]);
					rec.RoundDownValue=Convert.ToString(dr["RoundDownValue"]==DBNull.Value ? "" : dr["RoundDownValue"]);
					rec.SharesMultiplier=Convert.ToDecimal(dr["SharesMultiplier"]==DBNull.Value ? 0 : dr["SharesMultiplier"]);
					rec.MINSharesAmount=Convert.ToDecimal(dr["MINSharesAmount"]==DBNull.Value ? 0 : dr["MINSharesAmount"]);
					rec.MINMembershipPeriod=Convert.ToInt32(dr["MINMembershipPeriod"]==DBNull.Value ? 0 : dr["MINMembershipPeriod"]);
					rec.DualLoan=Convert.ToString(dr["DualLoan"]==DBNull.Value ? "" : dr["DualLoan"]);
					rec.CalenderYear=Convert.ToString(dr["CalenderYear"]==DBNull.Value ? "" : dr["CalenderYear"]);
					rec.UseCommittedShares=Convert.ToString(dr["UseCommittedShares"]==DBNull.Value ? "" : dr["UseCommittedShares"]);
					rec.SharesBoostWAITPeriod=Convert.ToInt32(dr["SharesBoostWAITPeriod"]==DBNull.Value ? 0 : dr["SharesBoostWAITPeriod"]);
					rec.LoanClearanceWAITPeriod=Convert.ToInt32(dr["LoanClearanceWAITPeriod"]==DBNull.Value ? 0 : dr["LoanClearanceWAITPeriod"]);
					rec.WaitingPeriod=Convert.ToInt32(dr["WaitingPeriod"]==DBNull.Value ? 0 : dr["WaitingPeriod"]);
					rec.MAXGuarantors=Convert.ToInt32(dr["MAXGuarantors"]==DBNull.Value ? 0 : dr["MAXGuarantors"]);
					rec.MINGuarantors=Convert.ToInt32(dr["MINGuarantors"]==DBNull.Value ? 0 : dr["MINGuarantors"]);
					rec.MAXTimesToGuarantee=Convert.ToInt32(dr["MAXTimesToGuarantee"]==DBNull.Value ? 0 : dr["MAXTimesToGuarantee"]);
					rec.RetirementAge=Convert.ToInt32(dr["RetirementAge"]==DBNull.Value ? 0 : dr["RetirementAge"]);
					rec.UsesSalary=Convert.ToString(dr["UsesSalary"]==DBNull.Value ? "" : dr["UsesSalary"]);
					rec.ConstantInt=Convert.ToString(dr["ConstantInt"]==DBNull.Value ? "" : dr["ConstantInt"]);
					rec.ConstantAmt=Convert.ToDecimal(dr["ConstantAmt"]==DBNull.Value ? 0 : dr["ConstantAmt"]);
					rec.IgnoreSalComputationIfBlank=Convert.ToString(dr["IgnoreSalComputationIfBlank"]==DBNull.Value ? "" : dr["IgnoreSalComputationIfBlank"]);
					rec.RecFromSal=Convert.ToString(dr["RecFromSal"]==DBNull.Value ? "" : dr["RecFromSal"]);
					rec.RecFromCashDep=Convert.ToString(dr["RecFromCashDep"]==DBNull.Value ? "" : dr["RecFromCashDep"]);
					rec.RecFromChqs=Convert.ToString(dr["RecFromChqs"]==DBNull.Value ? "" : dr["RecFromChqs"]);
					rec.RecFromRefunds=Convert.ToString(dr["RecFromRefunds"]==DBNull.Value ? "" : dr["RecFromRefunds"]);
					rec.RecAuto=Convert.ToString(dr["RecAuto"]==DBNull.Value ? "" : dr["RecAuto"]);
                    myRows.Add(rec);
                }       
                return myRows;       
            }
        }

        /// <summary>
        /// Inserts the current property values as a new row and returns whatever mDAL.ExecuteQuery
        /// returns for the statement. The method does not look for an existing row with the same
        /// LoanSerialNumber before inserting.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            // The values appended below are positional: they must stay in the same order as this
            // column list, because the VALUES clause is matched to the columns by position alone.
            string queryString = "INSERT INTO " + DBName + ".AppraisalParameters(LoanSerialNumber,InterestType,Interest,MAXRepaymentPeriod,MAXLoanAmount,GracePeriod,PercentageOfIncome,RoundDownValue,SharesMultiplier,MINSharesAmount,MINMembershipPeriod,DualLoan,CalenderYear,UseCommittedShares,SharesBoostWAITPeriod,LoanClearanceWAITPeriod,WaitingPeriod,MAXGuarantors,MINGuarantors,MAXTimesToGuarantee,RetirementAge,UsesSalary,ConstantInt,ConstantAmt,IgnoreSalComputationIfBlank,RecFromSal,RecFromCashDep,RecFromChqs,RecFromRefunds,RecAuto)VALUES(";
            // A null, empty or whitespace-only string is written as SQL NULL. Any other string
            // goes through Utils.ReplaceChars and is wrapped in single quotes, followed by the
            // comma that separates it from the next value.
            queryString += (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
			queryString += (string.IsNullOrWhiteSpace(InterestType) ? "NULL," : "'" + Utils.ReplaceChars(InterestType) + "',");
			// Numbers are always written as quoted text from ToString(), which uses the current
			// culture. A zero property therefore inserts '0', never NULL. For example, Interest =
			// 12.5m becomes '12.5' when the culture uses a dot as its decimal separator.
			queryString += "'" + Utils.ReplaceChars(Interest.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(MAXRepaymentPeriod.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(MAXLoanAmount.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(GracePeriod.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(PercentageOfIncome.ToString()) + "',";
			queryString += (string.IsNullOrWhiteSpace(RoundDownValue) ? "NULL," : "'" + Utils.ReplaceChars(RoundDownValue) + "',");
			queryString += "'" + Utils.ReplaceChars(SharesMultiplier.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(MINSharesAmount.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(MINMembershipPeriod.ToString()) + "',";
			queryString += (string.IsNullOrWhiteSpace(DualLoan) ? "NULL," : "'" + Utils.ReplaceChars(DualLoan) + "',");
			queryString += (string.IsNullOrWhiteSpace(CalenderYear) ? "NULL," : "'" + Utils.ReplaceChars(CalenderYear) + "',");
			queryString += (string.IsNullOrWhiteSpace(UseCommittedShares) ? "NULL," : "'" + Utils.ReplaceChars(UseCommittedShares) + "',");
			queryString += "'" + Utils.ReplaceChars(SharesBoostWAITPeriod.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(LoanClearanceWAITPeriod.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(WaitingPeriod.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(MAXGuarantors.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(MINGuarantors.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(MAXTimesToGuarantee.ToString()) + "',";
			queryString += "'" + Utils.ReplaceChars(RetirementAge.ToString()) + "',";
			queryString += (string.IsNullOrWhiteSpace(UsesSalary) ? "NULL," : "'" + Utils.ReplaceChars(UsesSalary) + "',");
			queryString += (string.IsNullOrWhiteSpace(ConstantInt) ? "NULL," : "'" + Utils.ReplaceChars(ConstantInt) + "',");
			queryString += "'" + Utils.ReplaceChars(ConstantAmt.ToString()) + "',";
			queryString += (string.IsNullOrWhiteSpace(IgnoreSalComputationIfBlank) ? "NULL," : "'" + Utils.ReplaceChars(IgnoreSalComputationIfBlank) + "',");
			queryString += (string.IsNullOrWhiteSpace(RecFromSal) ? "NULL," : "'" + Utils.ReplaceChars(RecFromSal) + "',");
			queryString += (string.IsNullOrWhiteSpace(RecFromCashDep) ? "NULL," : "'" + Utils.ReplaceChars(RecFromCashDep) + "',");
			queryString += (string.IsNullOrWhiteSpace(RecFromChqs) ? "NULL," : "'" + Utils.ReplaceChars(RecFromChqs) + "',");
			queryString += (string.IsNullOrWhiteSpace(RecFromRefunds) ? "NULL," : "'" + Utils.ReplaceChars(RecFromRefunds) + "',");
			// The last value closes the VALUES list with ')' instead of a trailing comma, so any
			// column added after RecAuto has to take over that closing parenthesis.
			queryString += (string.IsNullOrWhiteSpace(RecAuto) ? "NULL)" : "'" + Utils.ReplaceChars(RecAuto) + "')");
			return mDAL.ExecuteQuery(queryString);
        }

        /// <summary>
        /// Overwrites every column of the rows whose LoanSerialNumber equals the loanSerialNumber
        /// argument, using this instance's values. The argument picks the row and the
        /// LoanSerialNumber property supplies the new value, so passing the old key with a changed
        /// property moves the row to the new key.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber)
        {
            string queryString = " UPDATE " + DBName + ".AppraisalParameters SET ";
            // SaveAsNew's blank-to-NULL rule applies here too. A blank LoanSerialNumber property
            // sets the key column to NULL, and after that the row no longer comes back from
            // GetRecords because of its IS NOT NULL filter.
            queryString += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
			queryString += "InterestType=" + (string.IsNullOrWhiteSpace(InterestType) ? "NULL," : "'" + Utils.ReplaceChars(InterestType) + "',");
			// Numeric columns are always set from quoted ToString() text, so a property left at
			// zero overwrites the stored value with '0'.
			queryString += "Interest='" + Utils.ReplaceChars(Interest.ToString()) + "',";
			queryString += "MAXRepaymentPeriod='" + Utils.ReplaceChars(MAXRepaymentPeriod.ToString()) + "',";
			queryString += "MAXLoanAmount='" + Utils.ReplaceChars(MAXLoanAmount.ToString()) + "',";
			queryString += "GracePeriod='" + Utils.ReplaceChars(GracePeriod.ToString()) + "',";
			queryString += "PercentageOfIncome='" + Utils.ReplaceChars(PercentageOfIncome.ToString()) + "',";
			queryString += "RoundDownValue=" + (string.IsNullOrWhiteSpace(RoundDownValue) ? "NULL," : "'" + Utils.ReplaceChars(RoundDownValue) + "',");
			queryString += "SharesMultiplier='" + Utils.ReplaceChars(SharesMultiplier.ToString()) + "',";
			queryString += "MINSharesAmount='" + Utils.ReplaceChars(MINSharesAmount.ToString()) + "',";
			queryString += "MINMembershipPeriod='" + Utils.ReplaceChars(MINMembershipPeriod.ToString()) + "',";
			queryString += "DualLoan=" + (string.IsNullOrWhiteSpace(DualLoan) ? "NULL," : "'" + Utils.ReplaceChars(DualLoan) + "',");
			queryString += "CalenderYear=" + (string.IsNullOrWhiteSpace(CalenderYear) ? "NULL," : "'" + Utils.ReplaceChars(CalenderYear) + "',");
			queryString += "UseCommittedShares=" + (string.IsNullOrWhiteSpace(UseCommittedShares) ? "NULL," : "'" + Utils.ReplaceChars(UseCommittedShares) + "',");
			queryString += "SharesBoostWAITPeriod='" + Utils.ReplaceChars(SharesBoostWAITPeriod.ToString()) + "',";
			queryString += "LoanClearanceWAITPeriod='" + Utils.ReplaceChars(LoanClearanceWAITPeriod.ToString()) + "',";
			queryString += "WaitingPeriod='" + Utils.ReplaceChars(WaitingPeriod.ToString()) + "',";
			queryString += "MAXGuarantors='" + Utils.ReplaceChars(MAXGuarantors.ToString()) + "',";
			queryString += "MINGuarantors='" + Utils.ReplaceChars(MINGuarantors.ToString()) + "',";
			queryString += "MAXTimesToGuarantee='" + Utils.ReplaceChars(MAXTimesToGuarantee.ToString()) + "',";
			queryString += "RetirementAge='" + Utils.ReplaceChars(RetirementAge.ToString()) + "',";
			queryString += "UsesSalary=" + (string.IsNullOrWhiteSpace(UsesSalary) ? "NULL," : "'" + Utils.ReplaceChars(UsesSalary) + "',");
			queryString += "ConstantInt=" + (string.IsNullOrWhiteSpace(ConstantInt) ? "NULL," : "'" + Utils.ReplaceChars(ConstantInt) + "',");
			queryString += "ConstantAmt='" + Utils.ReplaceChars(ConstantAmt.ToString()) + "',";
			queryString += "IgnoreSalComputationIfBlank=" + (string.IsNullOrWhiteSpace(IgnoreSalComputationIfBlank) ? "NULL," : "'" + Utils.ReplaceChars(IgnoreSalComputationIfBlank) + "',");
			queryString += "RecFromSal=" + (string.IsNullOrWhiteSpace(RecFromSal) ? "NULL," : "'" + Utils.ReplaceChars(RecFromSal) + "',");
			queryString += "RecFromCashDep=" + (string.IsNullOrWhiteSpace(RecFromCashDep) ? "NULL," : "'" + Utils.ReplaceChars(RecFromCashDep) + "',");
			queryString += "RecFromChqs=" + (string.IsNullOrWhiteSpace(RecFromChqs) ? "NULL," : "'" + Utils.ReplaceChars(RecFromChqs) + "',");
			queryString += "RecFromRefunds=" + (string.IsNullOrWhiteSpace(RecFromRefunds) ? "NULL," : "'" + Utils.ReplaceChars(RecFromRefunds) + "',");
			// RecAuto is the last SET clause, so it has no trailing comma and the WHERE clause
			// follows it directly.
			queryString += "RecAuto=" + (string.IsNullOrWhiteSpace(RecAuto) ? "NULL" : "'" + Utils.ReplaceChars(RecAuto) + "'");
            // Every row sharing this serial number receives the same values, since the filter
            // matches on LoanSerialNumber alone.
            queryString += " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(loanSerialNumber) + "'";
			return mDAL.ExecuteQuery(queryString);
        }
    }
}
