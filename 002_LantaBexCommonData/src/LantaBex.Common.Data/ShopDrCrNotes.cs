/*
 * Maps rows of the ShopDrCrNotes table in a caller-named database to instances of this class and
 * back. GetRecords builds a SELECT from optional filters, runs it through the DAL and copies each
 * row into a new object, turning date columns into day/month/year text and database nulls into
 * empty strings or zero. SaveAsNew, SaveAsEdit and Delete each build one SQL statement from the
 * instance's properties or a key and return whatever mDAL.ExecuteQuery returns. Every value is
 * passed through Utils.ReplaceChars and then wrapped in single quotes, and RefID is the column
 * that edits and deletes match on.
 */
namespace LantaBex.Common.Data
{
    #region ShopDrCrNotes Class Region

    #region Using Directives

    using System;
    using System.Data;
    using System.Collections.Generic;
    using LantaBex.Common.Utilities;

    #endregion

    /// <summary>
    /// One note record. All properties are settable, and all of them except Amount are strings,
    /// dates and times included, so dates travel as text in whatever form GetRecords or the caller
    /// supplied.
    /// </summary>
    public class ShopDrCrNotes
    {

        #region Auto Generated Values

        /// <summary>
        /// Row key: SaveAsEdit and Delete match on it, and GetRecords only returns rows where it is
        /// not null.
        /// </summary>
        public string RefID { get; set; }
        public string DocType { get; set; }
		public string SysTransNo { get; set; }
		public string ClassCode { get; set; }
		/// <summary>
		/// When loaded by GetRecords this holds day/month/year text. SaveAsEdit passes it through
		/// Utils.ConvertUserDateToMySQLIfUserDate, while SaveAsNew writes it unchanged.
		/// </summary>
		public string TransDate { get; set; }
		public string TransTime { get; set; }
		public string DocDate { get; set; }
		public string DrCustomerCode { get; set; }
		public string CrCustomerCode { get; set; }
		public string DrAccNo { get; set; }
		public string CrAccNo { get; set; }
		public string DrSupplierCode { get; set; }
		public string CrSupplierCode { get; set; }
		/// <summary>
		/// The only numeric property; a database null loads as 0.
		/// </summary>
		public decimal Amount { get; set; }
		public string Description { get; set; }
		public string DrInvoiceNo { get; set; }
		public string CrInvoiceNo { get; set; }
		public string CaptureUser { get; set; }
		public string CaptureDate { get; set; }
		public string PeriodCode { get; set; }
		public string Status { get; set; }
		public string RejectReason { get; set; }
		public string RejectUser { get; set; }
		public string RejectDate { get; set; }
		public string PostUser { get; set; }
		public string PostDate { get; set; }

        #endregion

        /// <summary>
        /// Leaves every string property null and Amount at 0; the save methods write null or blank
        /// strings as SQL NULL.
        /// </summary>
        public ShopDrCrNotes()
        {

        }

        #region Methods

        /// <summary>
        /// Filters only by transaction number and optional RefID. It forwards empty strings for the
        /// four extra filters so they add no condition.
        /// </summary>
        public List<ShopDrCrNotes> GetRecords(DAL mDAL, string DBName, string mSysTranNo, string mRefID = "")
        {
            return GetRecords(mDAL, DBName, mSysTranNo, mRefID, "", "", "", "");
        }

		/// <summary>
		/// Each non-blank argument appends one AND condition, so all-blank arguments return every
		/// row that has a RefID. Each further argument narrows the result, and an empty list comes
		/// back when nothing matches.
		/// </summary>
		public List<ShopDrCrNotes> GetRecords(DAL mDAL, string DBName, string mSysTranNo, string mRefID = "", string DocStatus = "", string DocPeriod = "", string docType = "", string status = "")
        {
            // The RefID IS NOT NULL clause is always present, so every optional filter can start
            // with AND. DATE_FORMAT with %d/%m/%Y returns each date column as zero-padded day,
            // month and year separated by slashes, and TransTime is cast to text. DBName is
            // concatenated unquoted, so it must be a bare schema name.
            string strSql = "SELECT RefID,DocType,SysTransNo,ClassCode,CAST(DATE_FORMAT(A.TransDate,'%d/%m/%Y') AS CHAR) AS TransDate,CAST(TransTime AS CHAR) AS TransTime,CAST(DATE_FORMAT(A.DocDate,'%d/%m/%Y') AS CHAR) AS DocDate,DrCustomerCode,CrCustomerCode,DrAccNo,CrAccNo,DrSupplierCode,CrSupplierCode,Amount,Description,DrInvoiceNo,CrInvoiceNo,CaptureUser,CAST(DATE_FORMAT(A.CaptureDate,'%d/%m/%Y') AS CHAR) AS CaptureDate,PeriodCode,Status,RejectReason,RejectUser,CAST(DATE_FORMAT(A.RejectDate,'%d/%m/%Y') AS CHAR) AS RejectDate,PostUser,CAST(DATE_FORMAT(A.PostDate,'%d/%m/%Y') AS CHAR) AS PostDate FROM " + DBName + ".ShopDrCrNotes A WHERE RefID IS NOT NULL ";
            // A filter is skipped when Utils.StringIsNullOrWhiteSpace reports its argument blank;
            // otherwise the value goes through Utils.ReplaceChars and is placed between single
            // quotes.
            if (!Utils.StringIsNullOrWhiteSpace(mSysTranNo))
            {
            strSql += " AND SysTransNo='" + Utils.ReplaceChars(mSysTranNo) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(mRefID))
            {
            strSql += " AND RefID='" + Utils.ReplaceChars(mRefID) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(DocStatus))
            {
			strSql += " AND Status='" + Utils.ReplaceChars(DocStatus) + "'";
			}
			if (!Utils.StringIsNullOrWhiteSpace(DocPeriod))
            {
			strSql += " AND PeriodCode='" + Utils.ReplaceChars(DocPeriod) + "'";
			}
			if (!Utils.StringIsNullOrWhiteSpace(docType))
            {
			strSql += " AND DocType='" + Utils.ReplaceChars(docType) + "'";
			}
			if (!Utils.StringIsNullOrWhiteSpace(status))
            {
			strSql += " AND Status='" + Utils.ReplaceChars(status) + "'";
			}
            // The using block disposes the DataTable once the list is filled. The returned objects
            // keep only the strings and decimals read from the rows.
            using (DataTable RecordsTable = mDAL.GetRecordsAsDataTable (strSql, nameof(GetRecords), "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ShopDrCrNotes.cs", 53))
            {
                List<ShopDrCrNotes> list = new List<ShopDrCrNotes>();
                foreach(DataRow dr in RecordsTable.Rows)
                {
                    ShopDrCrNotes objShopDrCrNotes = new ShopDrCrNotes();
                    // A DBNull becomes an empty string, so string properties loaded here are never
                    // null.
                    objShopDrCrNotes.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
					objShopDrCrNotes.DocType = Convert.ToString(dr["DocType"] == DBNull.Value ? "" : dr["DocType"]);
					objShopDrCrNotes.SysTransNo = Convert.ToString(dr["SysTransNo"] == DBNull.Value ? "" : dr["SysTransNo"]);
					objShopDrCrNotes.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
					objShopDrCrNotes.TransDate = Convert.ToString(dr["TransDate"] == DBNull.Value ? "" : dr["TransDate"]);
					objShopDrCrNotes.TransTime = Convert.ToString(dr["TransTime"] == DBNull.Value ? "" : dr["TransTime"]);
					objShopDrCrNotes.DocDate = Convert.ToString(dr["DocDate"] == DBNull.Value ? "" : dr["DocDate"]);
					objShopDrCrNotes.DrCustomerCode = Convert.ToString(dr["DrCustomerCode"] == DBNull.Value ? "" : dr["DrCustomerCode"]);
					objShopDrCrNotes.CrCustomerCode = Convert.ToString(dr["CrCustomerCode"] == DBNull.Value ? "" : dr["CrCustomerCode"]);
					objShopDrCrNotes.DrAccNo = Convert.ToString(dr["DrAccNo"] == DBNull.Value ? "" : dr["DrAccNo"]);
					objShopDrCrNotes.CrAccNo = Convert.ToString(dr["CrAccNo"] == DBNull.Value ? "" : dr["CrAccNo"]);
					objShopDrCrNotes.DrSupplierCode = Convert.ToString(dr["DrSupplierCode"] == DBNull.Value ? "" : dr["DrSupplierCode"]);
					objShopDrCrNotes.CrSupplierCode = Convert.ToString(dr["CrSupplierCode"] == DBNull.Value ? "" : dr["CrSupplierCode"]);
					// A DBNull becomes the text "0", which Convert.ToDecimal turns into 0.
					objShopDrCrNotes.Amount = Convert.ToDecimal(dr["Amount"] == DBNull.Value ? "0" : dr["Amount"]);
					objShopDrCrNotes.Description = Convert.ToString(dr["Description"] == DBNull.Value ? "" : dr["Description"]);
					objShopDrCrNotes.DrInvoiceNo = Convert.ToString(dr["DrInvoiceNo"] == DBNull.Value ? "" : dr["DrInvoiceNo"]);
					objShopDrCrNotes.CrInvoiceNo = Convert.ToString(dr["CrInvoiceNo"] == DBNull.Value ? "" : dr["CrInvoiceNo"]);
					objShopDrCrNotes.CaptureUser = Convert.ToString(dr["CaptureUser"] == DBNull.Value ? "" : dr["CaptureUser"]);
					objShopDrCrNotes.CaptureDate = Convert.ToString(dr["CaptureDate"] == DBNull.Value ? "" : dr["CaptureDate"]);
					objShopDrCrNotes.PeriodCode = Convert.ToString(dr["PeriodCode"] == DBNull.Value ? "" : dr["PeriodCode"]);
					objShopDrCrNotes.Status = Convert.ToString(dr["Status"] == DBNull.Value ? "" : dr["Status"]);
					objShopDrCrNotes.RejectReason = Convert.ToString(dr["RejectReason"] == DBNull.Value ? "" : dr["RejectReason"]);
					objShopDrCrNotes.RejectUser = Convert.ToString(dr["RejectUser"] == DBNull.Value ? "" : dr["RejectUser"]);
					objShopDrCrNotes.RejectDate = Convert.ToString(dr["RejectDate"] == DBNull.Value ? "" : dr["RejectDate"]);
					objShopDrCrNotes.PostUser = Convert.ToString(dr["PostUser"] == DBNull.Value ? "" : dr["PostUser"]);
					objShopDrCrNotes.PostDate = Convert.ToString(dr["PostDate"] == DBNull.Value ? "" : dr["PostDate"]);
                    list.Add(objShopDrCrNotes);
                }
                return list;
            }
        }

        /// <summary>
        /// Inserts this instance as a new row. Values are appended in the same order as the column
        /// list, so adding or moving a column means changing both lists together.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
			string strSql = "INSERT INTO " + DBName + ".ShopDrCrNotes(RefID,DocType,SysTransNo,ClassCode,TransDate,TransTime,DocDate,DrCustomerCode,CrCustomerCode,DrAccNo,CrAccNo,DrSupplierCode,CrSupplierCode,Amount,Description,DrInvoiceNo,CrInvoiceNo,CaptureUser,CaptureDate,PeriodCode,Status,RejectReason,RejectUser,RejectDate,PostUser,PostDate)VALUES(";
			// A null, empty or whitespace-only string becomes SQL NULL rather than an empty
			// string; any other value is quoted.
			strSql += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
			strSql += string.IsNullOrWhiteSpace(DocType) ? "NULL," : "'" + Utils.ReplaceChars(DocType) + "',";
			strSql += string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "',";
			strSql += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
			// Date and time strings are inserted exactly as held, with no format conversion.
			strSql += string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',";
			strSql += string.IsNullOrWhiteSpace(TransTime) ? "NULL," : "'" + Utils.ReplaceChars(TransTime) + "',";
			strSql += string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',";
			strSql += string.IsNullOrWhiteSpace(DrCustomerCode) ? "NULL," : "'" + Utils.ReplaceChars(DrCustomerCode) + "',";
			strSql += string.IsNullOrWhiteSpace(CrCustomerCode) ? "NULL," : "'" + Utils.ReplaceChars(CrCustomerCode) + "',";
			strSql += string.IsNullOrWhiteSpace(DrAccNo) ? "NULL," : "'" + Utils.ReplaceChars(DrAccNo) + "',";
			strSql += string.IsNullOrWhiteSpace(CrAccNo) ? "NULL," : "'" + Utils.ReplaceChars(CrAccNo) + "',";
			strSql += string.IsNullOrWhiteSpace(DrSupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(DrSupplierCode) + "',";
			strSql += string.IsNullOrWhiteSpace(CrSupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(CrSupplierCode) + "',";
			// Amount is written as quoted invariant-culture text, so 12.5m becomes '12.5' whatever
			// the machine's regional settings.
			strSql += string.IsNullOrWhiteSpace(Amount.ToString()) ? "0," : "'" + Utils.ReplaceChars(Amount.ToString(System.Globalization.CultureInfo.InvariantCulture)) + "',";
			strSql += string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',";
			strSql += string.IsNullOrWhiteSpace(DrInvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(DrInvoiceNo) + "',";
			strSql += string.IsNullOrWhiteSpace(CrInvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(CrInvoiceNo) + "',";
			strSql += string.IsNullOrWhiteSpace(CaptureUser) ? "NULL," : "'" + Utils.ReplaceChars(CaptureUser) + "',";
			strSql += string.IsNullOrWhiteSpace(CaptureDate) ? "NULL," : "'" + Utils.ReplaceChars(CaptureDate) + "',";
			strSql += string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',";
			strSql += string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',";
			strSql += string.IsNullOrWhiteSpace(RejectReason) ? "NULL," : "'" + Utils.ReplaceChars(RejectReason) + "',";
			strSql += string.IsNullOrWhiteSpace(RejectUser) ? "NULL," : "'" + Utils.ReplaceChars(RejectUser) + "',";
			strSql += string.IsNullOrWhiteSpace(RejectDate) ? "NULL," : "'" + Utils.ReplaceChars(RejectDate) + "',";
			strSql += string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',";
			// The last value closes the VALUES list with a parenthesis instead of a comma.
			strSql += string.IsNullOrWhiteSpace(PostDate) ? "NULL)" : "'" + Utils.ReplaceChars(PostDate) + "')";
            return mDAL.ExecuteQuery(strSql, nameof(SaveAsNew), "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ShopDrCrNotes.cs", 120);
        }

		/// <summary>
		/// Overwrites every column of the row whose RefID equals RefRefID, so a blank property sets
		/// its column to NULL. Load the full record before editing rather than filling in only the
		/// changed fields. Because RefID itself is in the SET list, assigning a new RefID while
		/// passing the old one as RefRefID changes the row's key.
		/// </summary>
		public int SaveAsEdit(DAL mDAL, string DBName, string RefRefID)
        {
            string strSql = " UPDATE " + DBName + ".ShopDrCrNotes SET ";
            // Each assignment follows the same rule as the insert: blank becomes NULL, anything
            // else is cleaned by Utils.ReplaceChars and quoted.
            strSql += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
			strSql += "DocType=" + (string.IsNullOrWhiteSpace(DocType) ? "NULL," : "'" + Utils.ReplaceChars(DocType) + "',");
			strSql += "SysTransNo=" + (string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "',");
			strSql += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
			// The five date columns (TransDate, DocDate, CaptureDate, RejectDate and PostDate)
			// pass through Utils.ConvertUserDateToMySQLIfUserDate before quoting. TransTime is
			// sent unchanged.
			strSql += "TransDate=" + (string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(TransDate)) + "',");
			strSql += "TransTime=" + (string.IsNullOrWhiteSpace(TransTime) ? "NULL," : "'" + Utils.ReplaceChars(TransTime) + "',");
			strSql += "DocDate=" + (string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DocDate)) + "',");
			strSql += "DrCustomerCode=" + (string.IsNullOrWhiteSpace(DrCustomerCode) ? "NULL," : "'" + Utils.ReplaceChars(DrCustomerCode) + "',");
			strSql += "CrCustomerCode=" + (string.IsNullOrWhiteSpace(CrCustomerCode) ? "NULL," : "'" + Utils.ReplaceChars(CrCustomerCode) + "',");
			strSql += "DrAccNo=" + (string.IsNullOrWhiteSpace(DrAccNo) ? "NULL," : "'" + Utils.ReplaceChars(DrAccNo) + "',");
			strSql += "CrAccNo=" + (string.IsNullOrWhiteSpace(CrAccNo) ? "NULL," : "'" + Utils.ReplaceChars(CrAccNo) + "',");
			strSql += "DrSupplierCode=" + (string.IsNullOrWhiteSpace(DrSupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(DrSupplierCode) + "',");
			strSql += "CrSupplierCode=" + (string.IsNullOrWhiteSpace(CrSupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(CrSupplierCode) + "',");
			// Amount is written as quoted text from Amount.ToString().
			strSql += "Amount=" + (string.IsNullOrWhiteSpace(Amount.ToString()) ? "0," : "'" + Utils.ReplaceChars(Amount.ToString()) + "',");
			strSql += "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
			strSql += "DrInvoiceNo=" + (string.IsNullOrWhiteSpace(DrInvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(DrInvoiceNo) + "',");
			strSql += "CrInvoiceNo=" + (string.IsNullOrWhiteSpace(CrInvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(CrInvoiceNo) + "',");
			strSql += "CaptureUser=" + (string.IsNullOrWhiteSpace(CaptureUser) ? "NULL," : "'" + Utils.ReplaceChars(CaptureUser) + "',");
			strSql += "CaptureDate=" + (string.IsNullOrWhiteSpace(CaptureDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(CaptureDate)) + "',");
			strSql += "PeriodCode=" + (string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',");
			strSql += "Status=" + (string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',");
			strSql += "RejectReason=" + (string.IsNullOrWhiteSpace(RejectReason) ? "NULL," : "'" + Utils.ReplaceChars(RejectReason) + "',");
			strSql += "RejectUser=" + (string.IsNullOrWhiteSpace(RejectUser) ? "NULL," : "'" + Utils.ReplaceChars(RejectUser) + "',");
			strSql += "RejectDate=" + (string.IsNullOrWhiteSpace(RejectDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(RejectDate)) + "',");
			strSql += "PostUser=" + (string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',");
			// PostDate is the last assignment and has no trailing comma, so the WHERE clause can
			// follow directly.
			strSql += "PostDate=" + (string.IsNullOrWhiteSpace(PostDate) ? "NULL" : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(PostDate)) + "'");
            // The match uses the RefRefID argument, not the RefID property, so the row is found by
            // its key as it stood before the edit.
            strSql += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";
			return mDAL.ExecuteQuery(strSql, nameof(SaveAsEdit), "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ShopDrCrNotes.cs", 154);
        }

        /// <summary>
        /// Removes every row whose RefID equals strRefID and returns ExecuteQuery's result.
        /// </summary>
        public int Delete(DAL mDAL, string DBName, string strRefID)
        {
			string strSql = "DELETE FROM " + DBName + ".ShopDrCrNotes WHERE RefID='" + Utils.ReplaceChars(strRefID) + "'";
			return mDAL.ExecuteQuery(strSql, nameof(Delete), "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ShopDrCrNotes.cs", 159);
        }

        #endregion
    }
	#endregion ShopDrCrNotes Class Region
}
