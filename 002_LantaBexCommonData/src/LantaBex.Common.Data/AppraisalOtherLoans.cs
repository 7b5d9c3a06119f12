/*
 * Reads and writes the AppraisalOtherLoans table, which links a loan serial number to another loan
 * serial number with a balance, using a DAL instance and a caller-supplied database name.
 * GetRecords returns the rows for one loan, or for all loans when the filter is blank. The save
 * methods insert or update a single row keyed by the pair of serial numbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
	public class AppraisalOtherLoans
	{
		#region GENERATED CODE

		#region PROPERTY IMPLEMENTATION
		public string LoanSerialNumber { get; set; }
		public string OtherLoanSerialNumber { get; set; }
		public decimal LoanBalance { get; set; }
		#endregion PROPERTY IMPLEMENTATION


		#region CONSTRUCTORS
		public AppraisalOtherLoans()
		{
		}
		#endregion CONSTRUCTORS

		#region SYSTEM GENERATED METHODS
		/// <summary>
		/// Each row becomes a new object, and an empty result gives an empty list rather than null.
		/// </summary>
		public List<AppraisalOtherLoans> GetRecords(DAL mDAL, string DBName, string loanSerialNumber)
		{
			string mSQLQuery = "SELECT " +
							"LoanSerialNumber," +
							"OtherLoanSerialNumber," +
							"LoanBalance FROM " + DBName + ".AppraisalOtherLoans WHERE LoanSerialNumber IS NOT NULL ";

			if(!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
			{
				mSQLQuery += " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
			}

			using (DataTable results = mDAL.GetRecordsAsDataTable(mSQLQuery, "GetRecords", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalOtherLoans.cs", 21))
			{
				List<AppraisalOtherLoans> records = new List<AppraisalOtherLoans>();
				foreach (DataRow row in results.Rows)
				{
					AppraisalOtherLoans objAppraisalOtherLoans = new AppraisalOtherLoans();
					objAppraisalOtherLoans.LoanSerialNumber = Convert.ToString(row["LoanSerialNumber"] == DBNull.Value ? "" : row["LoanSerialNumber"]);
					objAppraisalOtherLoans.OtherLoanSerialNumber = Convert.ToString(row["OtherLoanSerialNumber"] == DBNull.Value ? "" : row["OtherLoanSerialNumber"]);
					// A null LoanBalance loads as 0.
					objAppraisalOtherLoans.LoanBalance = Convert.ToDecimal(row["LoanBalance"] == DBNull.Value ? 0 : row["LoanBalance"]);
				 	records.Add(objAppraisalOtherLoans);
				}
					
				return records; 
			}
		}

		public int SaveAsNew(DAL mDAL, string DBName)
		{
			string mSQLQuery = "INSERT INTO " + DBName + ".AppraisalOtherLoans(" +
							"LoanSerialNumber," +
							"OtherLoanSerialNumber," +
							"LoanBalance)VALUES(";
							// Blank serial numbers are inserted as NULL. LoanBalance is always
							// quoted and formatted by decimal.ToString() under the current
							// culture.
							mSQLQuery += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "'," ;
							mSQLQuery += string.IsNullOrWhiteSpace(OtherLoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(OtherLoanSerialNumber) + "'," ;
							mSQLQuery += "'" + Utils.ReplaceChars(LoanBalance.ToString()) + "')" ;

			return mDAL.ExecuteQuery(mSQLQuery, "SaveAsNew", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalOtherLoans.cs", 42);
		}
		
		/// <summary>
		/// The row is found by the two parameters, so the properties may hold new serial numbers.
		/// For example, parameters L1/O1 with OtherLoanSerialNumber set to O2 turn that link into
		/// L1/O2.
		/// </summary>
		public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber, string otherLoanSerialNumber)
		{
			string mSQLQuery = " UPDATE " + DBName + ".AppraisalOtherLoans SET ";
			mSQLQuery += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "'," );
			mSQLQuery += "OtherLoanSerialNumber=" + (string.IsNullOrWhiteSpace(OtherLoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(OtherLoanSerialNumber) + "'," );
			mSQLQuery += "LoanBalance='" + Utils.ReplaceChars(LoanBalance.ToString()) + "'" ;
			// Both serials must match for a row to change. A pair not present in the table leaves
			// the table unchanged, and the call still returns whatever ExecuteQuery reports.
			mSQLQuery += " WHERE OtherLoanSerialNumber ='"+ Utils.ReplaceChars(otherLoanSerialNumber) +"' AND LoanSerialNumber='"+ Utils.ReplaceChars(loanSerialNumber) +"'" ;
			
			return mDAL.ExecuteQuery(mSQLQuery, "SaveAsEdit", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalOtherLoans.cs", 53);
		}
		#endregion SYSTEM GENERATED METHODS

		#endregion GENERATED CODE
	}
}
