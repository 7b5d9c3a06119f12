/*
 * Maps rows of the ShopInvoiceStatement table, in a database the caller names on each call, to
 * instances of this class and writes instances back. GetRecords builds a SELECT with optional
 * customer, supplier and transaction-number filters, runs it through the DAL and copies each row
 * into a new instance, turning database nulls into empty strings or zero. SaveAsNew and SaveAsEdit
 * build INSERT and UPDATE text from the current property values, sending blank strings as SQL
 * NULL, and return what mDAL.ExecuteQuery returns. DBName is put in front of the table name in
 * every statement, so the same code serves any schema that holds this table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using System.Data;
using System.Web;


using LantaBex.Common.Utilities;
using LantaBex.Common.Data;

namespace LantaBex.Common.Data
{
	public class ShopInvoiceStatement
	{
		#region = prop =
		public string RefID { get; set; }
		public string ActivityRef { get; set; }
		public string TransactionType { get; set; }
		public string PeriodCode { get; set; }
		public string SysTransNo { get; set; }
		/// <summary>
		/// Held as text, not a DateTime: GetRecords fills it in day/month/four-digit-year form, and
		/// TransDate works the same way.
		/// </summary>
		public string PostDate { get; set; }
		public string TransDate { get; set; }
		public string TransTime { get; set; }
		public string RecAuditDate { get; set; }
		public string DocNo { get; set; }
		public string CustomerCode { get; set; }
		public string SupplierCode { get; set; }
		public string Description { get; set; }
		public string BranchCode { get; set; }
		public string RefUser { get; set; }
		public string InvoiceNo { get; set; }
		public string ReceiptNo { get; set; }
		public decimal Debit { get; set; }
		public decimal Credit { get; set; }
		public decimal Balance { get; set; }
		#endregion prop

		#region = constr =
		public ShopInvoiceStatement()
		{
		}
		#endregion constr

		#region = methods =
		/// <summary>
		/// Each filter argument that is null or whitespace is skipped, and the non-blank ones are
		/// joined with AND. With all three blank, every row whose RefID is not null is returned. An
		/// empty list comes back when nothing matches.
		/// </summary>
		public List<ShopInvoiceStatement> GetRecords(DAL mDAL, string DBName, string mCustomerCode,string mSupplierCode,string mSysTransNo)
		{
			// The fixed RefID IS NOT NULL condition gives the WHERE clause a start, so each
			// optional filter below can simply append an AND term. DATE_FORMAT with '%d/%m/%Y' and
			// the CASTs to CHAR make every date and time column arrive as a string for the string
			// properties.
			String strSQL = "SELECT RefID,ActivityRef,TransactionType,PeriodCode,SysTransNo,CAST(DATE_FORMAT(PostDate,'%d/%m/%Y') AS CHAR) AS PostDate,CAST(DATE_FORMAT(TransDate,'%d/%m/%Y') AS CHAR) AS TransDate,CAST(TransTime AS CHAR) AS TransTime,CAST(RecAuditDate AS CHAR) AS RecAuditDate,DocNo,CustomerCode,SupplierCode,Description,BranchCode,RefUser,InvoiceNo,ReceiptNo,Debit,Credit FROM " + DBName + ".ShopInvoiceStatement WHERE RefID IS NOT NULL ";
			if (!Utils.StringIsNullOrWhiteSpace(mCustomerCode))
			{
				strSQL = strSQL + "AND CustomerCode='" + Utils.ReplaceChars(mCustomerCode) + "'";
			}
			if (!Utils.StringIsNullOrWhiteSpace(mSupplierCode))
			{
				strSQL = strSQL + "AND SupplierCode='" + Utils.ReplaceChars(mSupplierCode) + "'";
			}
			if (!Utils.StringIsNullOrWhiteSpace(mSysTransNo))
			{
				strSQL = strSQL + "AND SysTransNo='" + Utils.ReplaceChars(mSysTransNo) + "'";
			}
		
			// The using block disposes the DataTable once the list is built; the returned objects
			// hold values copied out of its rows.
			using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(strSQL))
			{
				List<ShopInvoiceStatement> mRecords = new List<ShopInvoiceStatement>();
				foreach (DataRow mDataRow in mDataTable.Rows)
				{
					ShopInvoiceStatement mShopInvoiceStatement = new ShopInvoiceStatement();
					// Every string column maps DBNull to an empty string, so these properties come
					// back as "" rather than null for missing values.
					mShopInvoiceStatement.RefID = Convert.ToString(mDataRow["RefID"] == DBNull.Value ? "" : mDataRow["RefID"]);
					mShopInvoiceStatement.ActivityRef = Convert.ToString(mDataRow["ActivityRef"] == DBNull.Value ? "" : mDataRow["ActivityRef"]);
					mShopInvoiceStatement.TransactionType = Convert.ToString(mDataRow["TransactionType"] == DBNull.Value ? "" : mDataRow["TransactionType"]);
					mShopInvoiceStatement.PeriodCode = Convert.ToString(mDataRow["PeriodCode"] == DBNull.Value ? "" : mDataRow["PeriodCode"]);
					mShopInvoiceStatement.SysTransNo = Convert.ToString(mDataRow["SysTransNo"] == DBNull.Value ? "" : mDataRow["SysTransNo"]);
					mShopInvoiceStatement.PostDate = Convert.ToString(mDataRow["PostDate"] == DBNull.Value ? "" : mDataRow["PostDate"]);
					mShopInvoiceStatement.TransDate = Convert.ToString(mDataRow["TransDate"] == DBNull.Value ? "" : mDataRow["TransDate"]);
					mShopInvoiceStatement.TransTime = Convert.ToString(mDataRow["TransTime"] == DBNull.Value ? "" : mDataRow["TransTime"]);
					mShopInvoiceStatement.RecAuditDate = Convert.ToString(mDataRow["RecAuditDate"] == DBNull.Value ? "" : mDataRow["RecAuditDate"]);
					mShopInvoiceStatement.DocNo = Convert.ToString(mDataRow["DocNo"] == DBNull.Value ? "" : mDataRow["DocNo"]);
					mShopInvoiceStatement.CustomerCode = Convert.ToString(mDataRow["CustomerCode"] == DBNull.Value ? "" : mDataRow["CustomerCode"]);
					mShopInvoiceStatement.SupplierCode = Convert.ToString(mDataRow["SupplierCode"] == DBNull.Value ? "" : mDataRow["SupplierCode"]);
					mShopInvoiceStatement.Description = Convert.ToString(mDataRow["Description"] == DBNull.Value ? "" : mDataRow["Description"]);
					mShopInvoiceStatement.BranchCode = Convert.ToString(mDataRow["BranchCode"] == DBNull.Value ? "" : mDataRow["BranchCode"]);
					mShopInvoiceStatement.RefUser = Convert.ToString(mDataRow["RefUser"] == DBNull.Value ? "" : mDataRow["RefUser"]);
					mShopInvoiceStatement.InvoiceNo = Convert.ToString(mDataRow["InvoiceNo"] == DBNull.Value ? "" : mDataRow["InvoiceNo"]);
					mShopInvoiceStatement.ReceiptNo = Convert.ToString(mDataRow["ReceiptNo"] == DBNull.Value ? "" : mDataRow["ReceiptNo"]);
					// A DBNull in Debit or Credit is replaced by "0" before Convert.ToDecimal,
					// giving 0 instead of a conversion exception.
					mShopInvoiceStatement.Debit = Convert.ToDecimal(mDataRow["Debit"] == DBNull.Value ? "0" : mDataRow["Debit"]);
					mShopInvoiceStatement.Credit = Convert.ToDecimal(mDataRow["Credit"] == DBNull.Value ? "0" : mDataRow["Credit"]);
				
					
					mRecords.Add(mShopInvoiceStatement);
				}
				return mRecords;
			}
		}
		/// <summary>
		/// Values are appended in the same order as the column list, so adding a column means
		/// editing the list and inserting a matching line at the same position. Null, empty or
		/// whitespace strings become NULL; other strings are quoted after Utils.ReplaceChars. Date
		/// strings are written as held, without the conversion helper SaveAsEdit uses.
		/// </summary>
		public int SaveAsNew(DAL mDAL, string DBName)
		{
			String strSQL = "INSERT INTO " + DBName + ".ShopInvoiceStatement(RefID,ActivityRef,TransactionType,PeriodCode,SysTransNo,PostDate,TransDate,TransTime,RecAuditDate,DocNo,CustomerCode,SupplierCode,Description,BranchCode,RefUser,InvoiceNo,ReceiptNo,Debit,Credit)VALUES(";
			// Each fragment ends with a comma, and the Credit fragment closes the VALUES list with
			// a parenthesis instead.
			strSQL = strSQL + (String.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(ActivityRef) ? "NULL," : "'" + Utils.ReplaceChars(ActivityRef) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(TransactionType) ? "NULL," : "'" + Utils.ReplaceChars(TransactionType) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(TransTime) ? "NULL," : "'" + Utils.ReplaceChars(TransTime) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(RecAuditDate) ? "NULL," : "'" + Utils.ReplaceChars(RecAuditDate) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(CustomerCode) ? "NULL," : "'" + Utils.ReplaceChars(CustomerCode) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(RefUser) ? "NULL," : "'" + Utils.ReplaceChars(RefUser) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(InvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(InvoiceNo) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(ReceiptNo) ? "NULL," : "'" + Utils.ReplaceChars(ReceiptNo) + "',");
			// The invariant culture fixes the decimal separator as a dot, so a Debit of 1234.5 is
			// sent as '1234.5' whatever the thread culture is.
			strSQL = strSQL + "'" + Debit.ToString(System.Globalization.CultureInfo.InvariantCulture) + "',";
			strSQL = strSQL + "'" + Credit.ToString(System.Globalization.CultureInfo.InvariantCulture) + "')";
			
			return mDAL.ExecuteQuery(strSQL);
		}
		/// <summary>
		/// Overwrites every column, RefID included, on the row whose RefID equals RefRefID. Setting
		/// the RefID property to a new value while passing the old key therefore changes the row's
		/// key. Blank properties replace stored values with NULL, so a caller changing a few fields
		/// should load the row first.
		/// </summary>
		public int SaveAsEdit(DAL mDAL, string DBName, string RefRefID)
		{
			String strSQL = " UPDATE " + DBName + ".ShopInvoiceStatement SET ";
			strSQL = strSQL + "RefID=" + (String.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
			strSQL = strSQL + "ActivityRef=" + (String.IsNullOrWhiteSpace(ActivityRef) ? "NULL," : "'" + Utils.ReplaceChars(ActivityRef) + "',");
			strSQL = strSQL + "TransactionType=" + (String.IsNullOrWhiteSpace(TransactionType) ? "NULL," : "'" + Utils.ReplaceChars(TransactionType) + "',");
			strSQL = strSQL + "PeriodCode=" + (String.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',");
			strSQL = strSQL + "SysTransNo=" + (String.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "',");
			// PostDate and TransDate go through Utils.ConvertUserDateToMySQLIfUserDate before
			// Utils.ReplaceChars, so day/month/year strings such as GetRecords returns are passed
			// to that helper before being written.
			strSQL = strSQL + "PostDate=" + (String.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(PostDate)) + "',");
			strSQL = strSQL + "TransDate=" + (String.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(TransDate)) + "',");
			strSQL = strSQL + "TransTime=" + (String.IsNullOrWhiteSpace(TransTime) ? "NULL," : "'" + Utils.ReplaceChars(TransTime) + "',");
			strSQL = strSQL + "RecAuditDate=" + (String.IsNullOrWhiteSpace(RecAuditDate) ? "NULL," : "'" + Utils.ReplaceChars(RecAuditDate) + "',");
			strSQL = strSQL + "DocNo=" + (String.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
			strSQL = strSQL + "CustomerCode=" + (String.IsNullOrWhiteSpace(CustomerCode) ? "NULL," : "'" + Utils.ReplaceChars(CustomerCode) + "',");
			strSQL = strSQL + "SupplierCode=" + (String.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',");
			strSQL = strSQL + "Description=" + (String.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
			strSQL = strSQL + "BranchCode=" + (String.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
			strSQL = strSQL + "RefUser=" + (String.IsNullOrWhiteSpace(RefUser) ? "NULL," : "'" + Utils.ReplaceChars(RefUser) + "',");
			strSQL = strSQL + "InvoiceNo=" + (String.IsNullOrWhiteSpace(InvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(InvoiceNo) + "',");
			strSQL = strSQL + "ReceiptNo=" + (String.IsNullOrWhiteSpace(ReceiptNo) ? "NULL," : "'" + Utils.ReplaceChars(ReceiptNo) + "',");
			// Debit and Credit here use the parameterless ToString, which formats with the current
			// thread culture, not the invariant culture used in SaveAsNew.
			strSQL = strSQL + "Debit='" + Debit.ToString() + "',";
			strSQL = strSQL + "Credit='" + Credit.ToString() + "'";			
			// The key is compared as a quoted string; if no row has that RefID, no row is updated.
			strSQL = strSQL + " WHERE RefID ='" +  Utils.ReplaceChars(RefRefID) + "'";
			
			return mDAL.ExecuteQuery(strSQL);
		}
		#endregion methods
	}
}
