/*
 * Loads and saves the guarantor rows attached to a loan appraisal through a DAL instance.
 * GetRecords reads AppraisalGuarantors and left-joins Main.MembersMasterFile on the guarantor's
 * member number, adding the member's name, employer code and payroll number. Results can be
 * narrowed by loan serial number, guarantor member number, or both. SaveAsNew and SaveAsEdit write
 * only the five stored columns; the joined member details are read-only and never written back. A
 * guarantor row is identified by its loan serial number and guarantor member number together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
	public class AppraisalGuarantors
	{
		#region GENERATED CODE

		#region PROPERTY IMPLEMENTATION
		public string LoanSerialNumber { get; set; }
		public string GuarantorMemberNumber { get; set; }
		public decimal AvailableShares { get; set; }
		public decimal AvailableLoanBal { get; set; }
		public decimal SharesToCommit { get; set; }
		/// <summary>
		/// These private setters are filled only by GetRecords from the member join. Outside this
		/// class they are read-only, and neither save method sends them.
		/// </summary>
		public string EmployerCode { get; private set; }
		public string PayrollNo { get; private set; }
		public string FullNames { get; private set; }
		public string DateAccepted { get; private set; }
		public string DateSigned { get; private set; }
		#endregion PROPERTY IMPLEMENTATION


		#region CONSTRUCTORS
		public AppraisalGuarantors()
		{
		}
		#endregion CONSTRUCTORS

		#region SYSTEM GENERATED METHODS
		public List<AppraisalGuarantors> GetRecords(DAL mDAL, string DBName, string loanSerialNumber, string guarantorMemberNo = null)
		{
			// The member table is always read from the Main database whatever DBName is, and the
			// LEFT JOIN keeps guarantors whose member number has no match. For those rows the
			// member columns arrive null and load as "".
			string mSQLQuery = "SELECT " +
							"CONCAT(B.Surname,' ',B.OtherNames) AS FullNames," +
							"B.EmployerCode,"+
							"B.PayrollNo,"+
							"A.LoanSerialNumber," +
							"A.GuarantorMemberNumber," +
							"A.AvailableShares," +
							"A.AvailableLoanBal," +
							"A.SharesToCommit FROM " + DBName + ".AppraisalGuarantors A LEFT JOIN Main.MembersMasterFile B ON A.GuarantorMemberNumber=B.MemberNo WHERE LoanSerialNumber IS NOT NULL ";

			if(!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
			{
				mSQLQuery += " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
			}

			// The two filters are independent. Giving only guarantorMemberNo with a blank
			// loanSerialNumber returns that member's guarantees across all loans.
			if(!Utils.StringIsNullOrWhiteSpace(guarantorMemberNo))
			{
				mSQLQuery += " AND GuarantorMemberNumber='" + Utils.ReplaceChars(guarantorMemberNo) + "' ";
			}

			using (DataTable results = mDAL.GetRecordsAsDataTable(mSQLQuery, "GetRecords", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalGuarantors.cs", 30))
			{
				List<AppraisalGuarantors> records = new List<AppraisalGuarantors>();
				foreach (DataRow row in results.Rows)
				{
					AppraisalGuarantors objAppraisalGuarantors = new AppraisalGuarantors();
					objAppraisalGuarantors.LoanSerialNumber = Convert.ToString(row["LoanSerialNumber"] == DBNull.Value ? "" : row["LoanSerialNumber"]);
					objAppraisalGuarantors.GuarantorMemberNumber = Convert.ToString(row["GuarantorMemberNumber"] == DBNull.Value ? "" : row["GuarantorMemberNumber"]);
					objAppraisalGuarantors.AvailableShares = Convert.ToDecimal(row["AvailableShares"] == DBNull.Value ? 0 : row["AvailableShares"]);
					objAppraisalGuarantors.AvailableLoanBal = Convert.ToDecimal(row["AvailableLoanBal"] == DBNull.Value ? 0 : row["AvailableLoanBal"]);
					objAppraisalGuarantors.SharesToCommit = Convert.ToDecimal(row["SharesToCommit"] == DBNull.Value ? 0 : row["SharesToCommit"]);
					// FullNames is a computed column from CONCAT of surname, a space and other
					// names. It reaches the object as "" when the database returns null for it.
					objAppraisalGuarantors.FullNames = Convert.ToString(row["FullNames"] == DBNull.Value ? "" : row["FullNames"]);
					objAppraisalGuarantors.EmployerCode = Convert.ToString(row["EmployerCode"] == DBNull.Value ? "" : row["EmployerCode"]);
					objAppraisalGuarantors.PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]);
				 	records.Add(objAppraisalGuarantors);
				}
					
				return records; 
			}
		}

		public int SaveAsNew(DAL mDAL, string DBName)
		{
			string mSQLQuery = "INSERT INTO " + DBName + ".AppraisalGuarantors(" +
							"LoanSerialNumber," +
							"GuarantorMemberNumber," +
							"AvailableShares," +
							"AvailableLoanBal," +
							"SharesToCommit)VALUES(";
							mSQLQuery += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "'," ;
							mSQLQuery += string.IsNullOrWhiteSpace(GuarantorMemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(GuarantorMemberNumber) + "'," ;
							// All three amounts are quoted strings from decimal.ToString(),
							// including zeros. No column here is written as NULL except a blank
							// serial or member number.
							mSQLQuery += "'" + Utils.ReplaceChars(AvailableShares.ToString()) + "'," ;
							mSQLQuery += "'" + Utils.ReplaceChars(AvailableLoanBal.ToString()) + "'," ;
							mSQLQuery += "'" + Utils.ReplaceChars(SharesToCommit.ToString()) + "')" ;

			return mDAL.ExecuteQuery(mSQLQuery, "SaveAsNew", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalGuarantors.cs", 58);
		}
		
		/// <summary>
		/// The stored key is matched with the parameters, so assigning a new GuarantorMemberNumber
		/// before the call moves the guarantee to that member. For example, parameters L1/M1 with
		/// the property set to M2 rewrite the L1/M1 row as L1/M2.
		/// </summary>
		public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber, string guarantorMemberNo)
		{
			string mSQLQuery = " UPDATE " + DBName + ".AppraisalGuarantors SET ";
			mSQLQuery += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "'," );
			mSQLQuery += "GuarantorMemberNumber=" + (string.IsNullOrWhiteSpace(GuarantorMemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(GuarantorMemberNumber) + "'," );
			mSQLQuery += "AvailableShares='" + Utils.ReplaceChars(AvailableShares.ToString()) + "'," ;
			mSQLQuery += "AvailableLoanBal='" + Utils.ReplaceChars(AvailableLoanBal.ToString()) + "'," ;
			// SharesToCommit is the last SET item and so carries no trailing comma before the
			// WHERE text.
			mSQLQuery += "SharesToCommit='" + Utils.ReplaceChars(SharesToCommit.ToString()) + "'" ;
			mSQLQuery += " WHERE GuarantorMemberNumber ='"+ Utils.ReplaceChars(guarantorMemberNo) +"' AND LoanSerialNumber='"+ Utils.ReplaceChars(loanSerialNumber) +"'" ;
			
			return mDAL.ExecuteQuery(mSQLQuery, "SaveAsEdit", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\AppraisalGuarantors.cs", 71);
		}
		#endregion SYSTEM GENERATED METHODS

		#endregion GENERATED CODE
	}
}
