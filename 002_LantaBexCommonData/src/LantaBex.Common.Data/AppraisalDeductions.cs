/*
 * Reads and writes rows of the AppraisalDeductions table, qualified by a caller-supplied database
 * name, through a DAL instance. GetRecords builds a SELECT, optionally narrowed to one loan serial
 * number, and turns each returned row into a new object, mapping nulls to empty strings or zero.
 * SaveAsNew inserts the current property values as one row. SaveAsEdit overwrites the row matched
 * by a loan serial number and deduction code pair. Each method builds its statement text by
 * concatenation, so the VALUES order in SaveAsNew must stay aligned with its column list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
	public class AppraisalDeductions
	{
		#region GENERATED CODE

		#region PROPERTY IMPLEMENTATION
		public string LoanSerialNumber { get; set; }
		public string DeductionCode { get; set; }
		public string DeductionName { get; set; }
		public decimal DeductionAmount { get; set; }
		public string IsStatutory { get; set; }
		#endregion PROPERTY IMPLEMENTATION


		#region CONSTRUCTORS
		public AppraisalDeductions()
		{
		}
		#endregion CONSTRUCTORS

		#region SYSTEM GENERATED METHODS
		public List<AppraisalDeductions> GetRecords(DAL mDAL, string DBName, string loanSerialNumber)
		{
			// The fixed IS NOT NULL condition lets the optional filter be appended with a plain
			// AND. With a blank loanSerialNumber, every row that has a non-null serial is
			// returned.
			string mSQLQuery = "SELECT " +
							"LoanSerialNumber," +
							"DeductionCode," +
							"DeductionName," +
							"DeductionAmount," +
							"IsStatutory FROM " + DBName + ".AppraisalDeductions WHERE LoanSerialNumber IS NOT NULL ";

			if(!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
			{
				mSQLQuery += " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
			}

			using (DataTable results = mDAL.GetRecordsAsDataTable(mSQLQuery, "GetRecords", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalDeductions.cs", 24))
			{
				List<AppraisalDeductions> records = new List<AppraisalDeductions>();
				foreach (DataRow row in results.Rows)
				{
					AppraisalDeductions objAppraisalDeductions = new AppraisalDeductions();
					// Null columns become "" for strings and 0 for DeductionAmount, so callers
					// never see DBNull. A result with no rows yields an empty list.
					objAppraisalDeductions.LoanSerialNumber = Convert.ToString(row["LoanSerialNumber"] == DBNull.Value ? "" : row["LoanSerialNumber"]);
					objAppraisalDeductions.DeductionCode = Convert.ToString(row["DeductionCode"] == DBNull.Value ? "" : row["DeductionCode"]);
					objAppraisalDeductions.DeductionName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]);
					objAppraisalDeductions.DeductionAmount = Convert.ToDecimal(row["DeductionAmount"] == DBNull.Value ? 0 : row["DeductionAmount"]);
					objAppraisalDeductions.IsStatutory = Convert.ToString(row["IsStatutory"] == DBNull.Value ? "" : row["IsStatutory"]);
				 	records.Add(objAppraisalDeductions);
				}
					
				return records; 
			}
		}

		public int SaveAsNew(DAL mDAL, string DBName)
		{
			string mSQLQuery = "INSERT INTO " + DBName + ".AppraisalDeductions(" +
							"LoanSerialNumber," +
							"DeductionCode," +
							"DeductionName," +
							"DeductionAmount," +
							"IsStatutory)VALUES(";
							// A blank LoanSerialNumber, DeductionCode or IsStatutory is written as
							// NULL, but a blank DeductionName is written as ''.
							mSQLQuery += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "'," ;
							mSQLQuery += string.IsNullOrWhiteSpace(DeductionCode) ? "NULL," : "'" + Utils.ReplaceChars(DeductionCode) + "'," ;
							mSQLQuery += string.IsNullOrWhiteSpace(DeductionName) ? "''," : "'" + Utils.ReplaceChars(DeductionName) + "'," ;
							// The amount is always quoted and comes from decimal.ToString(), which
							// follows the current culture's decimal separator.
							mSQLQuery += "'" + Utils.ReplaceChars(DeductionAmount.ToString()) + "'," ;
							mSQLQuery += string.IsNullOrWhiteSpace(IsStatutory) ? "NULL)" : "'" + Utils.ReplaceChars(IsStatutory) + "')" ;

			return mDAL.ExecuteQuery(mSQLQuery, "SaveAsNew", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalDeductions.cs", 49);
		}
		
		/// <summary>
		/// The WHERE clause takes the parameters, not the properties, so the key columns themselves
		/// can be rewritten. For example, calling with loan L1 and code D1 while DeductionCode is
		/// D2 moves that row to D2. Unlike SaveAsNew, a blank DeductionName is stored as NULL here.
		/// </summary>
		public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber, string deductionCode)
		{
			string mSQLQuery = " UPDATE " + DBName + ".AppraisalDeductions SET ";
			mSQLQuery += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "'," );
			mSQLQuery += "DeductionCode=" + (string.IsNullOrWhiteSpace(DeductionCode) ? "NULL," : "'" + Utils.ReplaceChars(DeductionCode) + "'," );
			mSQLQuery += "DeductionName=" + (string.IsNullOrWhiteSpace(DeductionName) ? "NULL," : "'" + Utils.ReplaceChars(DeductionName) + "'," );
			mSQLQuery += "DeductionAmount='" + Utils.ReplaceChars(DeductionAmount.ToString()) + "'," ;
			// Every SET item except this last one ends with its own comma, so a new column placed
			// after it must add a comma here.
			mSQLQuery += "IsStatutory=" + (string.IsNullOrWhiteSpace(IsStatutory) ? "NULL" : "'" + Utils.ReplaceChars(IsStatutory) + "'" );
			mSQLQuery += " WHERE DeductionCode ='"+ Utils.ReplaceChars(deductionCode) +"' AND LoanSerialNumber='"+ Utils.ReplaceChars(loanSerialNumber) +"'" ;
			
			return mDAL.ExecuteQuery(mSQLQuery, "SaveAsEdit", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalDeductions.cs", 62);
		}
		#endregion SYSTEM GENERATED METHODS

		#endregion GENERATED CODE
	}
}
