/*
 * Maps the AppraisalEarnings table to objects of this class through a DAL instance, with the
 * database name prefixed to the table by the caller. GetRecords selects rows, optionally for one
 * loan serial number, and copies each row into a fresh object with nulls turned into "" or 0.
 * SaveAsNew inserts the object's values. SaveAsEdit updates the row keyed by a loan serial number
 * and earning code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
	public class AppraisalEarnings
	{
		#region GENERATED CODE

		#region PROPERTY IMPLEMENTATION
		public string LoanSerialNumber { get; set; }
		public string EarningCode { get; set; }
		public string EarningName { get; set; }
		public decimal ComputationalPercentage { get; set; }
		public decimal EarningAmount { get; set; }
		#endregion PROPERTY IMPLEMENTATION


		#region CONSTRUCTORS
		public AppraisalEarnings()
		{
		}
		#endregion CONSTRUCTORS

		#region SYSTEM GENERATED METHODS
		/// <summary>
		/// Returns an empty list when nothing matches. Passing a blank loanSerialNumber leaves only
		/// the IS NOT NULL condition, so every loan's earnings come back.
		/// </summary>
		public List<AppraisalEarnings> GetRecords(DAL mDAL, string DBName, string loanSerialNumber)
		{
			string mSQLQuery = "SELECT " +
							"LoanSerialNumber," +
							"EarningCode," +
							"EarningName," +
							"ComputationalPercentage," +
							"EarningAmount FROM " + DBName + ".AppraisalEarnings WHERE LoanSerialNumber IS NOT NULL ";

			if(!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
			{
				mSQLQuery += " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
			}

			using (DataTable results = mDAL.GetRecordsAsDataTable(mSQLQuery, "GetRecords", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalEarnings.cs", 23))
			{
				List<AppraisalEarnings> records = new List<AppraisalEarnings>();
				foreach (DataRow row in results.Rows)
				{
					AppraisalEarnings objAppraisalEarnings = new AppraisalEarnings();
					objAppraisalEarnings.LoanSerialNumber = Convert.ToString(row["LoanSerialNumber"] == DBNull.Value ? "" : row["LoanSerialNumber"]);
					objAppraisalEarnings.EarningCode = Convert.ToString(row["EarningCode"] == DBNull.Value ? "" : row["EarningCode"]);
					objAppraisalEarnings.EarningName = Convert.ToString(row["EarningName"] == DBNull.Value ? "" : row["EarningName"]);
					// ComputationalPercentage and EarningAmount both default to 0 when the column
					// is null, so a stored null cannot be told apart from a stored zero once
					// loaded.
					objAppraisalEarnings.ComputationalPercentage = Convert.ToDecimal(row["ComputationalPercentage"] == DBNull.Value ? 0 : row["ComputationalPercentage"]);
					objAppraisalEarnings.EarningAmount = Convert.ToDecimal(row["EarningAmount"] == DBNull.Value ? 0 : row["EarningAmount"]);
				 	records.Add(objAppraisalEarnings);
				}
					
				return records; 
			}
		}

		public int SaveAsNew(DAL mDAL, string DBName)
		{
			string mSQLQuery = "INSERT INTO " + DBName + ".AppraisalEarnings(" +
							"LoanSerialNumber," +
							"EarningCode," +
							"EarningName," +
							"ComputationalPercentage," +
							"EarningAmount)VALUES(";
							mSQLQuery += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "'," ;
							mSQLQuery += string.IsNullOrWhiteSpace(EarningCode) ? "NULL," : "'" + Utils.ReplaceChars(EarningCode) + "'," ;
							// A blank EarningName goes in as an empty string rather than NULL,
							// while blank code and serial values become NULL.
							mSQLQuery += string.IsNullOrWhiteSpace(EarningName) ? "''," : "'" + Utils.ReplaceChars(EarningName) + "'," ;
							// Both decimals are always sent quoted, even when 0, and are formatted
							// by decimal.ToString() under the current culture.
							mSQLQuery += "'" + Utils.ReplaceChars(ComputationalPercentage.ToString()) + "'," ;
							mSQLQuery += "'" + Utils.ReplaceChars(EarningAmount.ToString()) + "')" ;

			return mDAL.ExecuteQuery(mSQLQuery, "SaveAsNew", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalEarnings.cs", 48);
		}
		
		/// <summary>
		/// The old key is supplied separately as loanSerialNumber and earningCode. This lets the
		/// properties carry new key values: with the parameters L1/E1 and EarningCode set to E2,
		/// the matched row becomes L1/E2.
		/// </summary>
		public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber, string earningCode)
		{
			string mSQLQuery = " UPDATE " + DBName + ".AppraisalEarnings SET ";
			mSQLQuery += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "'," );
			mSQLQuery += "EarningCode=" + (string.IsNullOrWhiteSpace(EarningCode) ? "NULL," : "'" + Utils.ReplaceChars(EarningCode) + "'," );
			// On update a blank EarningName is set to NULL, not '' as in SaveAsNew.
			mSQLQuery += "EarningName=" + (string.IsNullOrWhiteSpace(EarningName) ? "NULL," : "'" + Utils.ReplaceChars(EarningName) + "'," );
			mSQLQuery += "ComputationalPercentage='" + Utils.ReplaceChars(ComputationalPercentage.ToString()) + "'," ;
			mSQLQuery += "EarningAmount='" + Utils.ReplaceChars(EarningAmount.ToString()) + "'" ;
			// Both key parameters are always compared with '='. Blank parameters are not checked
			// and simply match rows whose stored value equals that text.
			mSQLQuery += " WHERE EarningCode ='"+ Utils.ReplaceChars(earningCode) +"' AND LoanSerialNumber='"+ Utils.ReplaceChars(loanSerialNumber) +"'" ;
			
			return mDAL.ExecuteQuery(mSQLQuery, "SaveAsEdit", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalEarnings.cs", 61);
		}
		#endregion SYSTEM GENERATED METHODS

		#endregion GENERATED CODE
	}
}
