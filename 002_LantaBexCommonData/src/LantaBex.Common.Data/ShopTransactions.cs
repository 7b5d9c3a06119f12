/*
 * Maps rows of a per-database ShopTransactions table to and from objects of this class by building
 * MySQL text and handing it to a DAL instance. GetRecords assembles a SELECT that left-joins
 * customer, supplier and three branch lookups from the Main schema. It appends an AND clause for
 * each non-blank filter and copies every returned row into a new object, turning database nulls
 * into empty strings or zero. SaveAsNew and SaveAsEdit go the other way: they read the current
 * object's properties and write them as one INSERT or one UPDATE keyed on a caller-supplied
 * SysTransNo. The DBName argument only chooses which schema holds ShopTransactions, while the
 * lookup tables are always read from Main. Neither save method reads back from the database, so
 * callers that need the lookup names or RefID must call GetRecords afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Globalization;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One transaction record that also carries its own query and save methods, so an instance used
    /// only to call GetRecords need not hold any data.
    /// </summary>
    public class ShopTransactions
    {
        /// <summary>
        /// Set only by GetRecords from the RefID column; neither save method writes it, so a newly
        /// built object keeps null here until it is read back.
        /// </summary>
        public string RefID {get; private set;}
        /// <summary>
        /// TransactionType is one of the GetRecords filters (the TransType argument) and is written
        /// as NULL when blank.
        /// </summary>
        public string TransactionType { get; set; }
        public string PeriodCode { get; set; }
        public string SysTransNo { get; set; }
        /// <summary>
        /// Date fields such as this one come back from GetRecords as dd/mm/yyyy text produced by
        /// DATE_FORMAT, and the save methods write whatever text they hold, quoted, without
        /// converting it.
        /// </summary>
        public string PostDate { get; set; }
        public string RefDate { get; set; }
        public string RecAuditDate { get; set; }
        public string DocNo { get; set; }
        public string SalesOrderNo { get; set; }
        public string PurchaseOrderNo { get; set; }
        /// <summary>
        /// CustomerCode and SupplierCode are the keys for the name lookups; a code with no row in
        /// Main leaves the name empty rather than dropping the transaction, because the joins are
        /// LEFT JOINs.
        /// </summary>
        public string CustomerCode { get; set; }
        public string SupplierCode { get; set; }
        public string Description { get; set; }
        public string BranchCode { get; set; }
        /// <summary>
        /// BranchName, SourceBranchName and DestinationBranchName are filled only from the three
        /// joins on Main.Branches in GetRecords; they are never written back, and stay empty when
        /// the code has no matching branch.
        /// </summary>
        public string BranchName { get; private set; }
        public string SourceBranchCode { get; set; }
        public string SourceBranchName { get; private set; }
        public string DestinationBranchCode { get; set; }
        public string DestinationBranchName { get; private set; }
        public string DocStatus { get; set; }
        public string Posted { get; set; }
        public string CaptureUser { get; set; }
        public string ApproveUser { get; set; }
        public string PostUser { get; set; }
        public string SalesPerson { get; set; }
        public string InvoiceNo { get; set; }
        public string BillNo { get; set; }
        public string ReceiptNo { get; set; }
        /// <summary>
        /// Amounts are decimals: GetRecords turns a NULL column into 0 and the save methods always
        /// write a number, so unlike the string fields these columns are never set to NULL by this
        /// class.
        /// </summary>
        public decimal TransTotalAmount { get; set; }
        public decimal DiscountAllowed { get; set; }
        public decimal DiscountReceived { get; set; }
        public decimal TotalTax { get; set; }
        public decimal NetAmount { get; set; }
        public decimal UnclearedBalance { get; set; }
        /// <summary>
        /// TransDate is returned formatted as dd/mm/yyyy, but the date filters in GetRecords
        /// compare against the stored column, so filter values must follow the column's own format
        /// rather than this one.
        /// </summary>
        public string TransDate { get; set; }
        public string TransTime { get; set; }
        /// <summary>
        /// Both save methods replace a blank value here with NA before building SQL, so the object
        /// itself is changed by saving.
        /// </summary>
        public string ReversalStatus { get; set; }
        public string ReversedRequestedBy { get; set; }
        public string ReversalReason { get; set; }
        public string ReversalRequestDate { get; set; }
        public string ReversalPostedBy { get; set; }
        public string ReversalPostDate { get; set; }
        /// <summary>
        /// CustomerName and SupplierName have private setters, so GetRecords, through the joins on
        /// Main.ShopCustomers and Main.ShopSuppliers, is the only place they receive values.
        /// </summary>
        public string CustomerName { get; private set; }
        public string SupplierName { get; private set; }
        public decimal ChangeBack { get; set; }
        public decimal PrepaidAmount { get; set; }


        /// <summary>
        /// Parameterless constructor used by GetRecords for each row; every property starts at its
        /// default, with null strings and zero amounts.
        /// </summary>
        public ShopTransactions()
        {
        }
        /// <summary>
        /// Returns every transaction matching all given non-blank filters, combined with AND; a
        /// blank or omitted filter is skipped, so passing only DBName and empty strings returns the
        /// whole table. Example: TransType SALE and branchCode 01 add AND A.TransactionType='SALE'
        /// AND A.BranchCode='01'. When nothing matches, the result is an empty list, not null.
        /// </summary>
        public List<ShopTransactions> GetRecords(DAL mDAL, string DBName, string TransType, string sysTransNo, string branchCode, string reversalStatus = "", string destinationBranchCode = "", string StartDateInMySQL = "", string EndDateInMySQL = "", string UserNamePosted = "", string customerCode="", string docNo="")
        {
            // The WHERE starts with A.RefID IS NOT NULL so every optional filter below can simply
            // append an AND condition without tracking whether it is the first one. Branches is
            // joined three times under aliases D, E and F so the own, source and destination
            // branch names arrive as separate columns. Dates are cast to dd/mm/yyyy text in the
            // database, which is why the matching properties are strings.
            String vMySQLString = "SELECT F.BranchName AS SourceBranchName,D.BranchName,E.BranchName AS DestinationBranchName,C.CustomerName,S.SupplierName,A.RefID,A.TransactionType,A.PeriodCode,A.SysTransNo,CAST(DATE_FORMAT(A.PostDate,'%d/%m/%Y') AS CHAR) AS PostDate ,CAST(DATE_FORMAT(A.RefDate,'%d/%m/%Y') AS CHAR) AS RefDate ,CAST(DATE_FORMAT(A.RecAuditDate,'%d/%m/%Y') AS CHAR) AS RecAuditDate ,A.DocNo,A.SalesOrderNo,A.PurchaseOrderNo,A.CustomerCode,A.SupplierCode,A.Description,A.BranchCode,A.SourceBranchCode,A.DestinationBranchCode,A.DocStatus,A.Posted,A.CaptureUser,A.ApproveUser,A.PostUser,A.SalesPerson,A.InvoiceNo,A.BillNo,A.ReceiptNo,A.TransTotalAmount,A.DiscountAllowed,A.DiscountReceived,A.TotalTax,A.NetAmount,A.UnclearedBalance,CAST(DATE_FORMAT(A.TransDate,'%d/%m/%Y') AS CHAR) AS TransDate,A.TransTime,A.ReversalStatus,A.ReversedRequestedBy,A.ReversalReason,CAST(DATE_FORMAT(A.ReversalRequestDate,'%d/%m/%Y') AS CHAR) AS ReversalRequestDate,A.ReversalPostedBy,CAST(DATE_FORMAT(A.ReversalPostDate,'%d/%m/%Y') AS CHAR) AS ReversalPostDate,A.ChangeBack,A.PrepaidAmount FROM " + DBName + ".ShopTransactions A LEFT JOIN Main.ShopCustomers C ON A.CustomerCode=C.CustomerCode LEFT JOIN Main.ShopSuppliers S ON A.SupplierCode=S.SupplierCode LEFT JOIN Main.Branches D ON A.BranchCode=D.BranchCode LEFT JOIN Main.Branches E ON A.DestinationBranchCode=E.BranchCode LEFT JOIN Main.Branches F ON A.SourceBranchCode=F.BranchCode WHERE A.RefID IS NOT NULL ";

            // Each filter value is passed through Utils.ReplaceChars and wrapped in single quotes
            // before being appended; a new filter should follow the same pattern and the same
            // leading AND.
            if (!Utils.StringIsNullOrWhiteSpace(TransType)) { vMySQLString += " AND A.TransactionType='" + Utils.ReplaceChars(TransType) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(sysTransNo)) { vMySQLString += " AND A.SysTransNo='" + Utils.ReplaceChars(sysTransNo) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(branchCode)) { vMySQLString += " AND A.BranchCode='" + Utils.ReplaceChars(branchCode) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(reversalStatus)) { vMySQLString += " AND A.ReversalStatus='" + Utils.ReplaceChars(reversalStatus) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(destinationBranchCode)) { vMySQLString += " AND A.DestinationBranchCode ='" + Utils.ReplaceChars(destinationBranchCode) + "'"; }
            // StartDateInMySQL and EndDateInMySQL are inclusive bounds and either can be given
            // alone. In a WHERE clause, the qualified A.TransDate means the stored column, not the
            // formatted output alias of the same name, so the comparison runs against the stored
            // value.
            if (!Utils.StringIsNullOrWhiteSpace(StartDateInMySQL)) { vMySQLString += " AND A.TransDate>='" + Utils.ReplaceChars(StartDateInMySQL) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(EndDateInMySQL)) { vMySQLString += " AND A.TransDate<='" + Utils.ReplaceChars(EndDateInMySQL) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(UserNamePosted)) { vMySQLString += " AND A.PostUser='" + Utils.ReplaceChars(UserNamePosted) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(customerCode)) { vMySQLString += " AND A.CustomerCode='" + Utils.ReplaceChars(customerCode) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(docNo)) { vMySQLString += " AND A.DocNo='" + Utils.ReplaceChars(docNo) + "'"; }
            // The using block disposes the DataTable once the list is built; the objects keep only
            // the string and decimal values read from its rows.
            using (DataTable vDataTable = mDAL.GetRecordsAsDataTable(vMySQLString))
            {
                List<ShopTransactions> mQList = new List<ShopTransactions>();
                // One object is built per row, in the order the database returns them; the query
                // has no ORDER BY, so that order is not fixed.
                foreach (DataRow vDataRow in vDataTable.Rows)
                {
                    ShopTransactions mShopTransactions = new ShopTransactions();
                    // Every column is read by name, so the aliases in the SELECT above, such as
                    // SourceBranchName, DestinationBranchName and the date casts, must match these
                    // keys exactly, or reading the row throws. DBNull becomes an empty string for
                    // text fields.
                    mShopTransactions.RefID = Convert.ToString((vDataRow["RefID"] == DBNull.Value) ? "" : vDataRow["RefID"]);
                    mShopTransactions.TransactionType = Convert.ToString((vDataRow["TransactionType"] == DBNull.Value) ? "" : vDataRow["TransactionType"]);
                    mShopTransactions.PeriodCode = Convert.ToString((vDataRow["PeriodCode"] == DBNull.Value) ? "" : vDataRow["PeriodCode"]);
                    mShopTransactions.SysTransNo = Convert.ToString((vDataRow["SysTransNo"] == DBNull.Value) ? "" : vDataRow["SysTransNo"]);
                    mShopTransactions.PostDate = Convert.ToString((vDataRow["PostDate"] == DBNull.Value) ? "" : vDataRow["PostDate"]);
                    mShopTransactions.RefDate = Convert.ToString((vDataRow["RefDate"] == DBNull.Value) ? "" : vDataRow["RefDate"]);
                    mShopTransactions.RecAuditDate = Convert.ToString((vDataRow["RecAuditDate"] == DBNull.Value) ? "" : vDataRow["RecAuditDate"]);
                    mShopTransactions.DocNo = Convert.ToString((vDataRow["DocNo"] == DBNull.Value) ? "" : vDataRow["DocNo"]);
                    mShopTransactions.SalesOrderNo = Convert.ToString((vDataRow["SalesOrderNo"] == DBNull.Value) ? "" : vDataRow["SalesOrderNo"]);
                    mShopTransactions.PurchaseOrderNo = Convert.ToString((vDataRow["PurchaseOrderNo"] == DBNull.Value) ? "" : vDataRow["PurchaseOrderNo"]);
                    mShopTransactions.CustomerCode = Convert.ToString((vDataRow["CustomerCode"] == DBNull.Value) ? "" : vDataRow["CustomerCode"]);
                    mShopTransactions.SupplierCode = Convert.ToString((vDataRow["SupplierCode"] == DBNull.Value) ? "" : vDataRow["SupplierCode"]);
                    mShopTransactions.Description = Convert.ToString((vDataRow["Description"] == DBNull.Value) ? "" : vDataRow["Description"]);
                    mShopTransactions.BranchCode = Convert.ToString((vDataRow["BranchCode"] == DBNull.Value) ? "" : vDataRow["BranchCode"]);
                    // BranchName here is the unaliased D.BranchName column, the branch of the
                    // transaction itself, not the source or destination branch.
                    mShopTransactions.BranchName = Convert.ToString((vDataRow["BranchName"] == DBNull.Value) ? "" : vDataRow["BranchName"]);
                    mShopTransactions.SourceBranchCode = Convert.ToString((vDataRow["SourceBranchCode"] == DBNull.Value) ? "" : vDataRow["SourceBranchCode"]);
                    mShopTransactions.SourceBranchName = Convert.ToString((vDataRow["SourceBranchName"] == DBNull.Value) ? "" : vDataRow["SourceBranchName"]);
                    mShopTransactions.DestinationBranchCode = Convert.ToString((vDataRow["DestinationBranchCode"] == DBNull.Value) ? "" : vDataRow["DestinationBranchCode"]);
                    mShopTransactions.DestinationBranchName = Convert.ToString((vDataRow["DestinationBranchName"] == DBNull.Value) ? "" : vDataRow["DestinationBranchName"]);
                    mShopTransactions.DocStatus = Convert.ToString((vDataRow["DocStatus"] == DBNull.Value) ? "" : vDataRow["DocStatus"]);
                    mShopTransactions.Posted = Convert.ToString((vDataRow["Posted"] == DBNull.Value) ? "" : vDataRow["Posted"]);
                    mShopTransactions.CaptureUser = Convert.ToString((vDataRow["CaptureUser"] == DBNull.Value) ? "" : vDataRow["CaptureUser"]);
                    mShopTransactions.ApproveUser = Convert.ToString((vDataRow["ApproveUser"] == DBNull.Value) ? "" : vDataRow["ApproveUser"]);
                    mShopTransactions.PostUser = Convert.ToString((vDataRow["PostUser"] == DBNull.Value) ? "" : vDataRow["PostUser"]);
                    mShopTransactions.SalesPerson = Convert.ToString((vDataRow["SalesPerson"] == DBNull.Value) ? "" : vDataRow["SalesPerson"]);
                    mShopTransactions.InvoiceNo = Convert.ToString((vDataRow["InvoiceNo"] == DBNull.Value) ? "" : vDataRow["InvoiceNo"]);
                    mShopTransactions.BillNo = Convert.ToString((vDataRow["BillNo"] == DBNull.Value) ? "" : vDataRow["BillNo"]);
                    mShopTransactions.ReceiptNo = Convert.ToString((vDataRow["ReceiptNo"] == DBNull.Value) ? "" : vDataRow["ReceiptNo"]);
                    // For amounts, DBNull becomes the string "0", which Convert.ToDecimal turns
                    // into 0; a non-null value is converted from whatever type the provider
                    // returned for the column.
                    mShopTransactions.TransTotalAmount = Convert.ToDecimal((vDataRow["TransTotalAmount"] == DBNull.Value) ? "0" : vDataRow["TransTotalAmount"]);
                    mShopTransactions.DiscountAllowed = Convert.ToDecimal((vDataRow["DiscountAllowed"] == DBNull.Value) ? "0" : vDataRow["DiscountAllowed"]);
                    mShopTransactions.DiscountReceived = Convert.ToDecimal((vDataRow["DiscountReceived"] == DBNull.Value) ? "0" : vDataRow["DiscountReceived"]);
                    mShopTransactions.TotalTax = Convert.ToDecimal((vDataRow["TotalTax"] == DBNull.Value) ? "0" : vDataRow["TotalTax"]);
                    mShopTransactions.NetAmount = Convert.ToDecimal((vDataRow["NetAmount"] == DBNull.Value) ? "0" : vDataRow["NetAmount"]);
                    mShopTransactions.UnclearedBalance = Convert.ToDecimal((vDataRow["UnclearedBalance"] == DBNull.Value) ? "0" : vDataRow["UnclearedBalance"]);
                    mShopTransactions.TransDate = Convert.ToString((vDataRow["TransDate"] == DBNull.Value) ? "" : vDataRow["TransDate"]);
                    mShopTransactions.TransTime = Convert.ToString((vDataRow["TransTime"] == DBNull.Value) ? "" : vDataRow["TransTime"]);
                    mShopTransactions.ReversalStatus = Convert.ToString((vDataRow["ReversalStatus"] == DBNull.Value) ? "" : vDataRow["ReversalStatus"]);
                    mShopTransactions.ReversedRequestedBy = Convert.ToString((vDataRow["ReversedRequestedBy"] == DBNull.Value) ? "" : vDataRow["ReversedRequestedBy"]);
                    mShopTransactions.ReversalReason = Convert.ToString((vDataRow["ReversalReason"] == DBNull.Value) ? "" : vDataRow["ReversalReason"]);
                    mShopTransactions.ReversalRequestDate = Convert.ToString((vDataRow["ReversalRequestDate"] == DBNull.Value) ? "" : vDataRow["ReversalRequestDate"]);
                    mShopTransactions.ReversalPostedBy = Convert.ToString((vDataRow["ReversalPostedBy"] == DBNull.Value) ? "" : vDataRow["ReversalPostedBy"]);
                    mShopTransactions.ReversalPostDate = Convert.ToString((vDataRow["ReversalPostDate"] == DBNull.Value) ? "" : vDataRow["ReversalPostDate"]);
                    // Like the branch names, these lookup names can only be set inside this class,
                    // so this loop is where they get their values.
                    mShopTransactions.CustomerName = Convert.ToString((vDataRow["CustomerName"] == DBNull.Value) ? "" : vDataRow["CustomerName"]);
                    mShopTransactions.SupplierName = Convert.ToString((vDataRow["SupplierName"] == DBNull.Value) ? "" : vDataRow["SupplierName"]);
                    mShopTransactions.ChangeBack = Convert.ToDecimal((vDataRow["ChangeBack"] == DBNull.Value) ? "0" : vDataRow["ChangeBack"]);
                    mShopTransactions.PrepaidAmount = Convert.ToDecimal((vDataRow["PrepaidAmount"] == DBNull.Value) ? "0" : vDataRow["PrepaidAmount"]);

                    mQList.Add(mShopTransactions);
                }
                return mQList;
            }
        }
        /// <summary>
        /// Inserts the current object as a new row in DBName.ShopTransactions and returns whatever
        /// mDAL.ExecuteQuery returns for that statement. Blank string properties are written as
        /// NULL and amounts are always written. RefID and the lookup names are not part of the
        /// insert.
        /// </summary>
        public Int32 SaveAsNew(DAL mDAL, String DBName)
        {
            // Defaulting ReversalStatus to NA here also changes this object, so a later SaveAsEdit
            // with the same instance keeps NA.
            if (Utils.StringIsNullOrWhiteSpace(this.ReversalStatus))
            {
                this.ReversalStatus = "NA".ToUpper();
            }
            #region SQL
            // The column list and the value appends below are matched only by position, so a new
            // column must be added at the same place in both or later values shift into the wrong
            // columns. ChangeBack and PrepaidAmount sit before TransDate in both lists, unlike
            // their order among the class properties.
            string vMySQLString = "INSERT INTO " + DBName + ".ShopTransactions(TransactionType,PeriodCode,SysTransNo,PostDate,RefDate,RecAuditDate,DocNo,SalesOrderNo,PurchaseOrderNo,CustomerCode,SupplierCode,Description,BranchCode,SourceBranchCode,DestinationBranchCode,DocStatus,Posted,CaptureUser,ApproveUser,PostUser,SalesPerson,InvoiceNo,BillNo,ReceiptNo,TransTotalAmount,DiscountAllowed,DiscountReceived,TotalTax,NetAmount,UnclearedBalance,ChangeBack,PrepaidAmount,TransDate,TransTime,ReversalStatus,ReversedRequestedBy,ReversalReason,ReversalRequestDate,ReversalPostedBy,ReversalPostDate)VALUES(";
            // Each text value becomes either the bare keyword NULL when blank, or is passed
            // through Utils.ReplaceChars and single-quoted, and every piece carries its own
            // trailing comma.
            vMySQLString += (String.IsNullOrWhiteSpace(this.TransactionType) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.TransactionType) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.PeriodCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.PeriodCode) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.SysTransNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SysTransNo) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.PostDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.PostDate) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.RefDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.RefDate) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.RecAuditDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.RecAuditDate) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.DocNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.DocNo) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.SalesOrderNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SalesOrderNo) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.PurchaseOrderNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.PurchaseOrderNo) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.CustomerCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.CustomerCode) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.SupplierCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SupplierCode) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.Description) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.Description) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.BranchCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.BranchCode) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.SourceBranchCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SourceBranchCode) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.DestinationBranchCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.DestinationBranchCode) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.DocStatus) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.DocStatus) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.Posted) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.Posted) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.CaptureUser) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.CaptureUser) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.ApproveUser) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ApproveUser) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.PostUser) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.PostUser) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.SalesPerson) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SalesPerson) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.InvoiceNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.InvoiceNo) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.BillNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.BillNo) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.ReceiptNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReceiptNo) + "',";
            // Amounts use InvariantCulture so the decimal separator is always a point. For
            // example, 1234.5m becomes '1234.5' even where the current culture would write 1234,5,
            // which the database would not read as the same number. Amounts are sent quoted, as
            // text, for the database to convert.
            vMySQLString += "'" + this.TransTotalAmount.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "'" + this.DiscountAllowed.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "'" + this.DiscountReceived.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "'" + this.TotalTax.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "'" + this.NetAmount.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "'" + this.UnclearedBalance.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "'" + this.ChangeBack.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "'" + this.PrepaidAmount.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.TransDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.TransDate) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.TransTime) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.TransTime) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.ReversalStatus) == true) ? "'NA'," : "'" + Utils.ReplaceChars(this.ReversalStatus) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.ReversedRequestedBy) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReversedRequestedBy) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.ReversalReason) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReversalReason) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.ReversalRequestDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReversalRequestDate) + "',";
            vMySQLString += (String.IsNullOrWhiteSpace(this.ReversalPostedBy) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReversalPostedBy) + "',";
            // The last value closes the VALUES list with a parenthesis instead of a comma, so a
            // column added at the end must move that parenthesis.
            vMySQLString += (String.IsNullOrWhiteSpace(this.ReversalPostDate) == true) ? "NULL)" : "'" + Utils.ReplaceChars(this.ReversalPostDate) + "')";
            #endregion
            // The whole statement is a single string with no parameters, handed to
            // mDAL.ExecuteQuery.
            return mDAL.ExecuteQuery(vMySQLString);
        }

        /// <summary>
        /// Overwrites every column of the rows whose SysTransNo equals the SysTransNo argument with
        /// this object's values and returns mDAL.ExecuteQuery's result. Because blank strings
        /// become NULL, any property the caller leaves unset clears that column, so load the full
        /// record first and change only what is needed.
        /// </summary>
        public Int32 SaveAsEdit(DAL mDAL, String DBName, String SysTransNo)
        {
            // Same NA default as SaveAsNew, applied before the SET list is built.
            if (Utils.StringIsNullOrWhiteSpace(this.ReversalStatus))
            {
                this.ReversalStatus = "NA".ToUpper();
            }
            #region SQL
            string vMySQLString = " UPDATE " + DBName + ".ShopTransactions SET ";
            vMySQLString += "TransactionType=" + ((String.IsNullOrWhiteSpace(this.TransactionType) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.TransactionType) + "',");
            vMySQLString += "PeriodCode=" + ((String.IsNullOrWhiteSpace(this.PeriodCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.PeriodCode) + "',");
            // The SET list also writes this.SysTransNo, while the WHERE uses the method argument.
            // Passing the old number as the argument and a new one in the property renumbers the
            // row, and passing the same value in both keeps it.
            vMySQLString += "SysTransNo=" + ((String.IsNullOrWhiteSpace(this.SysTransNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SysTransNo) + "',");
            vMySQLString += "PostDate=" + ((String.IsNullOrWhiteSpace(this.PostDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.PostDate) + "',");
            vMySQLString += "RefDate=" + ((String.IsNullOrWhiteSpace(this.RefDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.RefDate) + "',");
            vMySQLString += "RecAuditDate=" + ((String.IsNullOrWhiteSpace(this.RecAuditDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.RecAuditDate) + "',");
            vMySQLString += "DocNo=" + ((String.IsNullOrWhiteSpace(this.DocNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.DocNo) + "',");
            vMySQLString += "SalesOrderNo=" + ((String.IsNullOrWhiteSpace(this.SalesOrderNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SalesOrderNo) + "',");
            vMySQLString += "PurchaseOrderNo=" + ((String.IsNullOrWhiteSpace(this.PurchaseOrderNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.PurchaseOrderNo) + "',");
            vMySQLString += "CustomerCode=" + ((String.IsNullOrWhiteSpace(this.CustomerCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.CustomerCode) + "',");
            vMySQLString += "SupplierCode=" + ((String.IsNullOrWhiteSpace(this.SupplierCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SupplierCode) + "',");
            vMySQLString += "Description=" + ((String.IsNullOrWhiteSpace(this.Description) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.Description) + "',");
            vMySQLString += "BranchCode=" + ((String.IsNullOrWhiteSpace(this.BranchCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.BranchCode) + "',");
            vMySQLString += "SourceBranchCode=" + ((String.IsNullOrWhiteSpace(this.SourceBranchCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SourceBranchCode) + "',");
            vMySQLString += "DestinationBranchCode=" + ((String.IsNullOrWhiteSpace(this.DestinationBranchCode) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.DestinationBranchCode) + "',");
            vMySQLString += "DocStatus=" + ((String.IsNullOrWhiteSpace(this.DocStatus) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.DocStatus) + "',");
            vMySQLString += "Posted=" + ((String.IsNullOrWhiteSpace(this.Posted) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.Posted) + "',");
            vMySQLString += "CaptureUser=" + ((String.IsNullOrWhiteSpace(this.CaptureUser) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.CaptureUser) + "',");
            vMySQLString += "ApproveUser=" + ((String.IsNullOrWhiteSpace(this.ApproveUser) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ApproveUser) + "',");
            vMySQLString += "PostUser=" + ((String.IsNullOrWhiteSpace(this.PostUser) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.PostUser) + "',");
            vMySQLString += "SalesPerson=" + ((String.IsNullOrWhiteSpace(this.SalesPerson) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.SalesPerson) + "',");
            vMySQLString += "InvoiceNo=" + ((String.IsNullOrWhiteSpace(this.InvoiceNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.InvoiceNo) + "',");
            vMySQLString += "BillNo=" + ((String.IsNullOrWhiteSpace(this.BillNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.BillNo) + "',");
            vMySQLString += "ReceiptNo=" + ((String.IsNullOrWhiteSpace(this.ReceiptNo) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReceiptNo) + "',");
            // Amounts are always written, in invariant format, so a zero left on the object
            // replaces whatever was stored.
            vMySQLString += "TransTotalAmount='" + this.TransTotalAmount.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "DiscountAllowed='" + this.DiscountAllowed.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "DiscountReceived='" + this.DiscountReceived.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "TotalTax='" + this.TotalTax.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "NetAmount='" + this.NetAmount.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "UnclearedBalance='" + this.UnclearedBalance.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "ChangeBack='" + this.ChangeBack.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "PrepaidAmount='" + this.PrepaidAmount.ToString(CultureInfo.InvariantCulture) + "',";
            vMySQLString += "TransDate=" + ((String.IsNullOrWhiteSpace(this.TransDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.TransDate) + "',");
            vMySQLString += "TransTime=" + ((String.IsNullOrWhiteSpace(this.TransTime) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.TransTime) + "',");
            // The blank case here writes NULL rather than the insert's 'NA'; the NA default at the
            // top of the method runs before this line.
            vMySQLString += "ReversalStatus=" + ((String.IsNullOrWhiteSpace(this.ReversalStatus) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReversalStatus) + "',");
            vMySQLString += "ReversedRequestedBy=" + ((String.IsNullOrWhiteSpace(this.ReversedRequestedBy) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReversedRequestedBy) + "',");
            vMySQLString += "ReversalReason=" + ((String.IsNullOrWhiteSpace(this.ReversalReason) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReversalReason) + "',");
            vMySQLString += "ReversalRequestDate=" + ((String.IsNullOrWhiteSpace(this.ReversalRequestDate) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReversalRequestDate) + "',");
            vMySQLString += "ReversalPostedBy=" + ((String.IsNullOrWhiteSpace(this.ReversalPostedBy) == true) ? "NULL," : "'" + Utils.ReplaceChars(this.ReversalPostedBy) + "',");
            // The final assignment has no trailing comma because the WHERE clause follows
            // directly; a new column appended after it needs a comma added here.
            vMySQLString += "ReversalPostDate=" + ((String.IsNullOrWhiteSpace(this.ReversalPostDate) == true) ? "NULL" : "'" + Utils.ReplaceChars(this.ReversalPostDate) + "'");
            // The filter matches on SysTransNo only, so if several rows share that number all of
            // them receive the same values; the argument goes through Utils.ReplaceChars like the
            // other values.
            vMySQLString += " WHERE SysTransNo ='" + Utils.ReplaceChars(SysTransNo) + "'";
            #endregion
            // The statement runs as one call, with no earlier read to check that a matching row
            // exists.
            return mDAL.ExecuteQuery(vMySQLString);
        }
    }
}
