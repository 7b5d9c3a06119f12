/*
 * Maps rows of the Main.ShopInvoices table to and from ShopInvoices objects by building MySQL
 * statements as plain strings and handing them to a DAL instance. GetRecords builds a SELECT from
 * optional filters, runs it through DAL.GetRecordsAsDataTable and turns each row into a new
 * object, with supplier and customer names taken from joined tables. SaveAsNew and SaveAsEdit go
 * the other way: they read the current property values and run an INSERT or UPDATE through
 * DAL.ExecuteQuery. No state is shared between calls apart from the DAL passed into each method.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LantaBex.Common.Utilities;
using System.Data;
using System.Globalization;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One instance holds a single invoice row plus the joined supplier name, customer name and
    /// customer ID number; every date is kept as a string, not a DateTime.
    /// </summary>
    public class ShopInvoices
    {
		/// <summary>
		/// RefID, CustomerIDNo and CustomerName have private setters, so only GetRecords fills
		/// them. Neither save method writes them back as columns.
		/// </summary>
		public string RefID{get;private set;}
		public string SupplierCode{get;set;}
		public string SupplierName{get;set;}
		public string CustomerCode{get;set;}
		public string CustomerIDNo{get;private set;}
		public string CustomerName{get;private set;}
		public string BranchCode{get;set;}
		public string RefDate{get;set;}
		public string TransDate{get;set;}
		public string PostDate{get;set;}
		public string StartDate{get;set;}
		public string InvoiceNo{get;set;}
		public string DocNo{get;set;}
		public string ReferenceNo{get;set;}
		public string SysTransNo{get;set;}
		public string Description{get;set;}
		public decimal Amount{get;set;}
		public decimal Balance{get;set;}
		public string TransDBName{get;set;}
		public string TransPeriodCode{get;set;}
		public decimal LastPaidAmount{get;set;}
		public string LastPaidDate{get;set;}
		public decimal RepaymentAmount{get;set;}
		public string PaymentTerms{get;set;}
		
		public ShopInvoices()
		{
		}

		/// <summary>
		/// Returns a new list that is empty when no row matches. Each null or whitespace string
		/// filter and each false flag is left out, so a call with only blanks and false returns
		/// every invoice that has a RefID.
		/// </summary>
		public List<ShopInvoices> GetRecords(DAL mDAL,bool CustomersOnly,bool SuppliersOnly,string supplierCode,string customerCode,string invoiceNo,string sysTransNo,string BalanceCriteria)
        {
        	// The LEFT JOINs keep invoices whose customer or supplier code has no match, and those
        	// rows get empty names. TransDate, PostDate, StartDate and LastPaidDate come back as
        	// dd/mm/yyyy text, while RefDate is returned unformatted. The fixed condition on RefID
        	// lets every filter below begin with AND.
        	string mstrCmd = "SELECT A.RefID,S.SupplierName,A.SupplierCode,A.BranchCode,C.CustomerName,C.IDNo,A.CustomerCode,A.RefDate,CAST(DATE_FORMAT(A.TransDate,'%d/%m/%Y') AS CHAR) AS TransDate ,CAST(DATE_FORMAT(A.PostDate,'%d/%m/%Y') AS CHAR) AS PostDate,CAST(DATE_FORMAT(A.StartDate,'%d/%m/%Y') AS CHAR) AS StartDate ,A.InvoiceNo,A.DocNo,A.ReferenceNo,A.SysTransNo,A.Description,A.Amount,A.Balance,A.TransDBName,A.TransPeriodCode,A.LastPaidAmount,CAST(DATE_FORMAT(A.LastPaidDate,'%d/%m/%Y') AS CHAR) AS LastPaidDate ,A.RepaymentAmount,A.PaymentTerms FROM Main.ShopInvoices A LEFT JOIN Main.ShopCustomers C ON A.CustomerCode=C.CustomerCode LEFT JOIN Main.ShopSuppliers S ON A.SupplierCode=S.SupplierCode WHERE A.RefID IS NOT NULL ";
			// Each text filter is an exact match on a value passed through Utils.ReplaceChars and
			// wrapped in single quotes.
			if(!Utils.StringIsNullOrWhiteSpace(supplierCode))
			{
				mstrCmd +=" AND A.SupplierCode='" + Utils.ReplaceChars(supplierCode)+"'";
			}
			if(!Utils.StringIsNullOrWhiteSpace(customerCode))
			{
				mstrCmd +=" AND A.CustomerCode='" + Utils.ReplaceChars(customerCode)+"'";
			}
			if(!Utils.StringIsNullOrWhiteSpace(invoiceNo))
			{
				mstrCmd +=" AND A.InvoiceNo='" + Utils.ReplaceChars(invoiceNo)+"'";
			}
			if(!Utils.StringIsNullOrWhiteSpace(sysTransNo))
			{
				mstrCmd +=" AND A.SysTransNo='" + Utils.ReplaceChars(sysTransNo)+"'";
			}
			// Both flags can be true at once. The result then holds only invoices that have both a
			// customer code and a supplier code.
			if(CustomersOnly)
			{
				mstrCmd +=" AND A.CustomerCode IS NOT NULL ";
			}
			if(SuppliersOnly)
			{
				mstrCmd +=" AND A.SupplierCode IS NOT NULL ";
			}
			// BalanceCriteria is inserted as given after "A.Balance ", so the caller supplies both
			// the operator and the operand. For example, "> 0" produces " AND A.Balance > 0 ".
			if(!Utils.StringIsNullOrWhiteSpace(BalanceCriteria))
			{
				mstrCmd +=" AND A.Balance " + BalanceCriteria + " ";
			}
			// The using block disposes the DataTable once the list is built. The returned objects
			// hold only copied strings and decimals, not rows of the table.
			using (DataTable vDataTable = mDAL.GetRecordsAsDataTable(mstrCmd, "GetRecords", "ShopInvoices.cs", 47))
            {
                List<ShopInvoices> recordsList = new List<ShopInvoices>();
                foreach (DataRow dataRow in vDataTable.Rows)
                {
                    ShopInvoices mRecord = new ShopInvoices();
					// A DBNull string column becomes "" rather than null, so callers can test
					// fields with IsNullOrWhiteSpace without a null check.
					mRecord.RefID = Convert.ToString(dataRow["RefID"] == DBNull.Value ? "" : dataRow["RefID"]);
					mRecord.SupplierCode = Convert.ToString(dataRow["SupplierCode"] == DBNull.Value ? "" : dataRow["SupplierCode"]);
					mRecord.CustomerCode = Convert.ToString(dataRow["CustomerCode"] == DBNull.Value ? "" : dataRow["CustomerCode"]);
					mRecord.BranchCode = Convert.ToString(dataRow["BranchCode"] == DBNull.Value ? "" : dataRow["BranchCode"]);
					// The joined customer column IDNo feeds CustomerIDNo. Its value is "" when no
					// customer matched.
					mRecord.CustomerIDNo = Convert.ToString(dataRow["IDNo"] == DBNull.Value ? "" : dataRow["IDNo"]);
					mRecord.RefDate = Convert.ToString(dataRow["RefDate"] == DBNull.Value ? "" : dataRow["RefDate"]);
					mRecord.TransDate = Convert.ToString(dataRow["TransDate"] == DBNull.Value ? "" : dataRow["TransDate"]);
					mRecord.PostDate = Convert.ToString(dataRow["PostDate"] == DBNull.Value ? "" : dataRow["PostDate"]);
					mRecord.StartDate = Convert.ToString(dataRow["StartDate"] == DBNull.Value ? "" : dataRow["StartDate"]);
					mRecord.InvoiceNo = Convert.ToString(dataRow["InvoiceNo"] == DBNull.Value ? "" : dataRow["InvoiceNo"]);
					mRecord.DocNo = Convert.ToString(dataRow["DocNo"] == DBNull.Value ? "" : dataRow["DocNo"]);
					mRecord.ReferenceNo = Convert.ToString(dataRow["ReferenceNo"] == DBNull.Value ? "" : dataRow["ReferenceNo"]);
					mRecord.SysTransNo = Convert.ToString(dataRow["SysTransNo"] == DBNull.Value ? "" : dataRow["SysTransNo"]);
					mRecord.Description = Convert.ToString(dataRow["Description"] == DBNull.Value ? "" : dataRow["Description"]);
					// A DBNull numeric column becomes the string "0", which Convert.ToDecimal
					// turns into 0m. An invoice with a null Balance therefore reads as fully paid.
					mRecord.Amount = Convert.ToDecimal(dataRow["Amount"] == DBNull.Value ? "0" : dataRow["Amount"]);
					mRecord.Balance = Convert.ToDecimal(dataRow["Balance"] == DBNull.Value ? "0" : dataRow["Balance"]);
					mRecord.TransDBName = Convert.ToString(dataRow["TransDBName"] == DBNull.Value ? "" : dataRow["TransDBName"]);
					mRecord.TransPeriodCode = Convert.ToString(dataRow["TransPeriodCode"] == DBNull.Value ? "" : dataRow["TransPeriodCode"]);
					mRecord.LastPaidAmount = Convert.ToDecimal(dataRow["LastPaidAmount"] == DBNull.Value ? "0" : dataRow["LastPaidAmount"]);
					mRecord.LastPaidDate = Convert.ToString(dataRow["LastPaidDate"] == DBNull.Value ? "" : dataRow["LastPaidDate"]);
					mRecord.RepaymentAmount = Convert.ToDecimal(dataRow["RepaymentAmount"] == DBNull.Value ? "0" : dataRow["RepaymentAmount"]);
					mRecord.PaymentTerms = Convert.ToString(dataRow["PaymentTerms"] == DBNull.Value ? "" : dataRow["PaymentTerms"]);
					mRecord.CustomerName= Convert.ToString(dataRow["CustomerName"] == DBNull.Value ? "" : dataRow["CustomerName"]);
					mRecord.SupplierName = Convert.ToString(dataRow["SupplierName"] == DBNull.Value ? "" : dataRow["SupplierName"]);
                    recordsList.Add(mRecord);
                }
                return recordsList;
            }
         }
		
		/// <summary>
		/// Inserts the current property values as a new row and returns whatever DAL.ExecuteQuery
		/// returns. RefID is not in the column list, so the new row's RefID is not read back into
		/// this object.
		/// </summary>
		public int SaveAsNew(DAL mDAL)
		{
			
			// The order of the column list must match the order of the appends below. Adding or
			// moving a column means changing both places.
			string mstrCmd = "INSERT INTO Main.ShopInvoices(SupplierCode,CustomerCode,BranchCode,RefDate,TransDate,PostDate,StartDate,InvoiceNo,DocNo,ReferenceNo,SysTransNo,Description,Amount,Balance,TransDBName,TransPeriodCode,LastPaidAmount,LastPaidDate,RepaymentAmount,PaymentTerms)VALUES(";
			// A null, empty or whitespace string is written as SQL NULL, not as an empty string.
			mstrCmd += string.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(CustomerCode) ?"NULL," : "'" + Utils.ReplaceChars(CustomerCode) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'"  + Utils.ReplaceChars(BranchCode) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(RefDate) ? "NULL," : "'" + Utils.ReplaceChars(RefDate)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(StartDate) ? "NULL," : "'" + Utils.ReplaceChars(StartDate)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(InvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(InvoiceNo)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(DocNo) ? "NULL,"  : "'" + Utils.ReplaceChars(DocNo) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(ReferenceNo) ? "NULL,"  : "'" + Utils.ReplaceChars(ReferenceNo) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(SysTransNo) ? "NULL,"  : "'" + Utils.ReplaceChars(SysTransNo) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(Description) ? "NULL,"  : "'" + Utils.ReplaceChars(Description) + "',";
			// Decimals are written unquoted with the invariant culture, so 1234.5m becomes 1234.5
			// even when the current culture uses a comma as its decimal separator.
			mstrCmd += Amount.ToString(CultureInfo.InvariantCulture)+",";
			mstrCmd += Balance.ToString(CultureInfo.InvariantCulture)+",";
			mstrCmd += string.IsNullOrWhiteSpace(TransDBName) ? "NULL,"  : "'" + Utils.ReplaceChars(TransDBName) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(TransPeriodCode) ? "NULL,"  : "'" + Utils.ReplaceChars(TransPeriodCode) + "',";
			mstrCmd += LastPaidAmount.ToString(CultureInfo.InvariantCulture)+",";
			mstrCmd += string.IsNullOrWhiteSpace(LastPaidDate) ? "NULL,"  : "'" + Utils.ReplaceChars(LastPaidDate) + "',";
			mstrCmd += RepaymentAmount.ToString(CultureInfo.InvariantCulture)+",";
			// The last value closes the VALUES parenthesis instead of ending with a comma.
			mstrCmd += string.IsNullOrWhiteSpace(PaymentTerms) ? "NULL)"  : "'" + Utils.ReplaceChars(PaymentTerms) + "')";
			
			return mDAL.ExecuteQuery(mstrCmd, "SaveAsNew", "ShopInvoices.cs", 106);
		}		
		
		/// <summary>
		/// Overwrites every column of the row whose RefID equals RefRefID with this object's
		/// current values. Any property left blank sets its column to NULL, so callers should load
		/// the record first and change only the fields they mean to change.
		/// </summary>
		public int SaveAsEdit(DAL mDAL,string RefRefID)
		{
			string mstrCmd = " UPDATE Main.ShopInvoices SET ";
			mstrCmd +="SupplierCode="+(string.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',");
			mstrCmd +="CustomerCode="+(string.IsNullOrWhiteSpace(CustomerCode) ?"NULL," : "'" + Utils.ReplaceChars(CustomerCode) + "',");
			mstrCmd +="BranchCode="+(string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'"  + Utils.ReplaceChars(BranchCode) + "',");
			mstrCmd +="RefDate="+(string.IsNullOrWhiteSpace(RefDate) ? "NULL," : "'" + Utils.ReplaceChars(RefDate)+ "',");
			// TransDate, PostDate, StartDate and LastPaidDate go through
			// Utils.ConvertUserDateToMySQLIfUserDate before Utils.ReplaceChars. This lets the
			// dd/mm/yyyy strings produced by GetRecords be saved back. RefDate is not converted.
			mstrCmd +="TransDate="+(string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(TransDate))+ "',");
			mstrCmd +="PostDate="+(string.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(PostDate))+ "',");
			mstrCmd +="StartDate="+(string.IsNullOrWhiteSpace(StartDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(StartDate))+ "',");
			mstrCmd +="InvoiceNo="+(string.IsNullOrWhiteSpace(InvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(InvoiceNo)+ "',");
			mstrCmd +="DocNo="+(string.IsNullOrWhiteSpace(DocNo) ? "NULL,"  : "'" + Utils.ReplaceChars(DocNo) + "',");
			mstrCmd +="ReferenceNo="+(string.IsNullOrWhiteSpace(ReferenceNo) ? "NULL,"  : "'" + Utils.ReplaceChars(ReferenceNo) + "',");
			mstrCmd +="SysTransNo="+(string.IsNullOrWhiteSpace(SysTransNo) ? "NULL,"  : "'" + Utils.ReplaceChars(SysTransNo) + "',");
			mstrCmd +="Description="+(string.IsNullOrWhiteSpace(Description) ? "NULL,"  : "'" + Utils.ReplaceChars(Description) + "',");
			mstrCmd +="Amount="+Amount.ToString(CultureInfo.InvariantCulture)+",";
			mstrCmd +="Balance="+Balance.ToString(CultureInfo.InvariantCulture)+",";
			mstrCmd +="TransDBName="+(string.IsNullOrWhiteSpace(TransDBName) ? "NULL,"  : "'" + Utils.ReplaceChars(TransDBName) + "',");
			mstrCmd +="TransPeriodCode="+(string.IsNullOrWhiteSpace(TransPeriodCode) ? "NULL,"  : "'" + Utils.ReplaceChars(TransPeriodCode) + "',");
			mstrCmd +="LastPaidAmount="+LastPaidAmount.ToString(CultureInfo.InvariantCulture)+",";
			mstrCmd +="LastPaidDate="+(string.IsNullOrWhiteSpace(LastPaidDate) ? "NULL,"  : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(LastPaidDate)) + "',");
			mstrCmd +="RepaymentAmount="+RepaymentAmount.ToString(CultureInfo.InvariantCulture)+",";
			// The last SET item has no trailing comma, so the WHERE clause can follow directly.
			mstrCmd +="PaymentTerms="+(string.IsNullOrWhiteSpace(PaymentTerms) ? "NULL"  : "'" + Utils.ReplaceChars(PaymentTerms) + "'");
			// RefRefID is compared as a quoted string. A value that matches no row updates
			// nothing.
			mstrCmd +=" WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";	
			
			// The integer from DAL.ExecuteQuery is passed back unchanged to the caller.
			return mDAL.ExecuteQuery(mstrCmd, "SaveAsEdit", "ShopInvoices.cs", 134);
		}
    }
}
