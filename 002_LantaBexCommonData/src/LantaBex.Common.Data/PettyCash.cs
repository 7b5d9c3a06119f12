/*
 * Reads and writes rows of a petty-cash table inside the database named by the caller, using SQL
 * text built by string concatenation and run through the supplied DAL. GetRecords adds a WHERE
 * clause for each filter argument that is not blank. It groups the rows by document or by RefID,
 * looks up display names for four account codes, and maps each result row into a new PettyCash.
 * SaveAsNew and SaveAsEdit go the other way: they turn the current property values into a single
 * INSERT or UPDATE statement and return the result of mDAL.ExecuteQuery. No state is shared
 * between calls other than the properties of the instance being saved.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.ComponentModel.DataAnnotations;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One instance holds either one stored row or one grouped summary returned by GetRecords. The
    /// code and text properties are read and written. The *Name properties and DocCount are filled
    /// only when a record is loaded.
    /// </summary>
    public class PettyCash
    {
        /// <summary>
        /// GetRecords fills this property, but neither save method writes it. SaveAsEdit finds its
        /// row through its own RefRefID argument, not through this value.
        /// </summary>
        public string RefID { get; set; }
        public string DocNo { get; set; }
        public string ExpenseAcc { get; set; }
        public string ClassCode { get; set; }
        public string CustomerAcc { get; set; }
        public string PayMode { get; set; }
        public string TellerAcc { get; set; }
        public string TransDate { get; set; }
        public string ApprovalDate { get; set; }
        public string PostDate { get; set; }
        public string CaptureUser { get; set; }
        public string ApprovalUser { get; set; }
        public string PostUser { get; set; }
        public string Status { get; set; }
        public string Posted { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// In GetRecords results this is SUM(A.Amount) over the grouped rows, so it can cover
        /// several stored rows.
        /// </summary>
        public decimal Amount { get; set; }
        public string RejectionReason { get; set; }
        public string PaidTo { get; set; }
        public string IDNumber { get; set; }
        public string BranchCode { get; set; }
        public string OtherAcc { get; set; }

        #region used to show description only
        /// <summary>
        /// Because these setters are private, only code in this class can set them. GetRecords
        /// fills them from the joined account names, and neither save method sends them to the
        /// database.
        /// </summary>
        public string ExpenseAccName { get; private set; }
        public string CustomerAccName { get; private set; }
        public string OtherAccName { get; private set; }
        public string TellerAccName { get; private set; }
        /// <summary>
        /// This is COUNT(A.RefID) for the group. Grouped by DocNo, it is the number of rows
        /// carrying that document number.
        /// </summary>
        public int DocCount { get; private set; }
        #endregion

        public PettyCash()
        {
        }

        /// <summary>
        /// Each filter argument narrows the result only when Utils.StringIsNullOrWhiteSpace returns
        /// false for it, so with every filter blank all rows with a non-zero amount come back.
        /// GroupByDoc picks the grouping column. A database NULL becomes "" for text fields or 0
        /// for numbers, so the returned objects never hold null strings from the data.
        /// </summary>
        public List<PettyCash> GetRecords(DAL mDAL, string DBName, string periodCode, string docNo, string refID, string postedStatus, string posted, string payMode, string branchCode, bool GroupByDoc = false)
        {
            // The three date columns come back as text shaped by DATE_FORMAT as
            // day/month/four-digit year, not as DateTime values. Callers get them as strings in
            // that layout.
            string strQry = "SELECT B.AccountName AS ExpenseAccName,C.AccountName AS CustomerAccName,D.AccountName AS OtherAccName,E.AccountName AS TellerAccName,";
            strQry += "A.RefID,A.DocNo,A.ExpenseAcc,A.ClassCode,A.CustomerAcc,A.PayMode,A.TellerAcc,CAST(DATE_FORMAT(A.TransDate,'%d/%m/%Y') AS CHAR) AS TransDate,";
            strQry += "CAST(DATE_FORMAT(A.ApprovalDate,'%d/%m/%Y') AS CHAR) AS ApprovalDate,CAST(DATE_FORMAT(A.PostDate,'%d/%m/%Y') AS CHAR) AS PostDate,";
            strQry += "A.CaptureUser,A.ApprovalUser,A.PostUser,A.Status,A.Posted,A.Description,SUM(A.Amount) AS Amount,COUNT(A.RefID) AS DocCount,A.RejectionReason,A.PaidTo,A.IDNumber,A.BranchCode,A.OtherAcc ";
            // Only the PettyCash table is qualified by DBName. The account names are always read
            // from Main.AccountsList, whatever database is passed.
            strQry += "FROM " + DBName + ".PettyCash A ";
            // The same account list is joined four times under aliases B to E, once for each
            // account column. Each lookup needs both ClassCode and the code to match. With LEFT
            // JOIN, a row whose code has no match is still returned, and its name comes back NULL.
            strQry += "LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.ExpenseAcc=B.UserCode ";
            strQry += "LEFT JOIN Main.AccountsList C ON A.ClassCode=C.ClassCode AND A.CustomerAcc=C.UserCode ";
            strQry += "LEFT JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.OtherAcc=D.UserCode ";
            strQry += "LEFT JOIN Main.AccountsList E ON A.ClassCode=E.ClassCode AND A.TellerAcc=E.UserCode ";
            // Rows with a zero amount are dropped before grouping. This fixed clause also lets
            // every later filter start with AND.
            strQry += "WHERE Amount<>0 ";
            // Each value is passed through Utils.ReplaceChars and placed between single quotes.
            // Filters are combined with AND, so supplying several narrows the result further.
            if (!Utils.StringIsNullOrWhiteSpace(docNo))
                strQry += " AND A.Docno='" + Utils.ReplaceChars(docNo) + "'";
            if (!Utils.StringIsNullOrWhiteSpace(refID))
                strQry += " AND A.RefID='" + Utils.ReplaceChars(refID) + "'";
            if (!Utils.StringIsNullOrWhiteSpace(postedStatus))
                strQry += " AND A.Status='" + Utils.ReplaceChars(postedStatus) + "'";
            if (!Utils.StringIsNullOrWhiteSpace(posted))
                strQry += " AND A.Posted='" + Utils.ReplaceChars(posted) + "'";
            if (!Utils.StringIsNullOrWhiteSpace(payMode))
                strQry += " AND A.PayMode='" + Utils.ReplaceChars(payMode) + "'";
            if (!Utils.StringIsNullOrWhiteSpace(branchCode))
                strQry += " AND A.BranchCode='" + Utils.ReplaceChars(branchCode) + "'";
            // periodCode is compared with MONTH(A.TransDate), the month number of the transaction
            // date. For example, periodCode "3" matches transactions in any March, with no year
            // condition.
            if (!Utils.StringIsNullOrWhiteSpace(periodCode))
                strQry += " AND MONTH(A.TransDate)='" + Utils.ReplaceChars(periodCode) + "'";

            // Grouping by DocNo gives one object per document. For example, three rows of 100, 50
            // and 25 under one DocNo come back as a single item with Amount 175 and DocCount 3.
            // Grouping by RefID gives one object per RefID value.
            if (GroupByDoc)
                strQry += " GROUP BY A.DocNo";
            else
                strQry += " GROUP BY A.RefID";

            // The using block disposes the DataTable once the list is built. The objects in the
            // list keep only copied values, so they stay usable afterwards.
            using (DataTable mDT = mDAL.GetRecordsAsDataTable(strQry, "GetRecords"))
            {
                List<PettyCash> newList = new List<PettyCash>();
                foreach (DataRow mDR in mDT.Rows)
                {
                    PettyCash data = new PettyCash();
                    // Each column is tested against DBNull before conversion. Passing DBNull
                    // straight to Convert.ToString would give "" anyway, but the explicit test
                    // keeps every field consistent with the numeric ones below.
                    data.RefID = Convert.ToString(mDR["RefID"] == DBNull.Value ? "" : mDR["RefID"]);
                    data.DocNo = Convert.ToString(mDR["DocNo"] == DBNull.Value ? "" : mDR["DocNo"]);
                    data.ExpenseAcc = Convert.ToString(mDR["ExpenseAcc"] == DBNull.Value ? "" : mDR["ExpenseAcc"]);
                    data.ClassCode = Convert.ToString(mDR["ClassCode"] == DBNull.Value ? "" : mDR["ClassCode"]);
                    data.CustomerAcc = Convert.ToString(mDR["CustomerAcc"] == DBNull.Value ? "" : mDR["CustomerAcc"]);
                    data.PayMode = Convert.ToString(mDR["PayMode"] == DBNull.Value ? "" : mDR["PayMode"]);
                    data.TellerAcc = Convert.ToString(mDR["TellerAcc"] == DBNull.Value ? "" : mDR["TellerAcc"]);
                    data.TransDate = Convert.ToString(mDR["TransDate"] == DBNull.Value ? "" : mDR["TransDate"]);
                    data.ApprovalDate = Convert.ToString(mDR["ApprovalDate"] == DBNull.Value ? "" : mDR["ApprovalDate"]);
                    data.PostDate = Convert.ToString(mDR["PostDate"] == DBNull.Value ? "" : mDR["PostDate"]);
                    data.CaptureUser = Convert.ToString(mDR["CaptureUser"] == DBNull.Value ? "" : mDR["CaptureUser"]);
                    data.ApprovalUser = Convert.ToString(mDR["ApprovalUser"] == DBNull.Value ? "" : mDR["ApprovalUser"]);
                    data.PostUser = Convert.ToString(mDR["PostUser"] == DBNull.Value ? "" : mDR["PostUser"]);
                    data.Status = Convert.ToString(mDR["Status"] == DBNull.Value ? "" : mDR["Status"]);
                    data.Posted = Convert.ToString(mDR["Posted"] == DBNull.Value ? "" : mDR["Posted"]);
                    data.Description = Convert.ToString(mDR["Description"] == DBNull.Value ? "" : mDR["Description"]);
                    // The NULL case supplies the string "0", which Convert.ToDecimal parses to 0.
                    // An empty grouped sum therefore reads as zero rather than throwing.
                    data.Amount = Convert.ToDecimal(mDR["Amount"] == DBNull.Value ? "0" : mDR["Amount"]);
                    data.RejectionReason = Convert.ToString(mDR["RejectionReason"] == DBNull.Value ? "" : mDR["RejectionReason"]);
                    data.PaidTo = Convert.ToString(mDR["PaidTo"] == DBNull.Value ? "" : mDR["PaidTo"]);
                    data.IDNumber = Convert.ToString(mDR["IDNumber"] == DBNull.Value ? "" : mDR["IDNumber"]);
                    data.BranchCode = Convert.ToString(mDR["BranchCode"] == DBNull.Value ? "" : mDR["BranchCode"]);
                    data.OtherAcc = Convert.ToString(mDR["OtherAcc"] == DBNull.Value ? "" : mDR["OtherAcc"]);
                    // These name columns are NULL whenever the LEFT JOIN found no account, so an
                    // unmatched or blank code leaves its name as "".
                    data.ExpenseAccName = Convert.ToString(mDR["ExpenseAccName"] == DBNull.Value ? "" : mDR["ExpenseAccName"]);
                    data.CustomerAccName = Convert.ToString(mDR["CustomerAccName"] == DBNull.Value ? "" : mDR["CustomerAccName"]);
                    data.OtherAccName = Convert.ToString(mDR["OtherAccName"] == DBNull.Value ? "" : mDR["OtherAccName"]);
                    data.TellerAccName = Convert.ToString(mDR["TellerAccName"] == DBNull.Value ? "" : mDR["TellerAccName"]);
                    data.DocCount = Convert.ToInt32(mDR["DocCount"] == DBNull.Value ? "0" : mDR["DocCount"]);
                    newList.Add(data);
                }
                return newList;
            }
        }

        /// <summary>
        /// Builds a single INSERT from the current property values and returns whatever
        /// mDAL.ExecuteQuery returns. The instance itself is not changed.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            #region string SQLString;
            // RefID, the *Name properties and DocCount are not in the column list, so their values
            // on this object are not written.
            string SQLString = "INSERT INTO " + DBName + ".PettyCash(DocNo,ExpenseAcc,ClassCode,CustomerAcc,PayMode,TellerAcc,TransDate,ApprovalDate,PostDate,CaptureUser,ApprovalUser,PostUser,Status,Posted,Description,Amount,RejectionReason,PaidTo,IDNumber,BranchCode,OtherAcc)VALUES(";
            // Any null, empty or whitespace-only text is written as SQL NULL rather than as an
            // empty string. Other values go through Utils.ReplaceChars and are quoted.
            SQLString += (string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
            SQLString += (string.IsNullOrWhiteSpace(ExpenseAcc) ? "NULL," : "'" + Utils.ReplaceChars(ExpenseAcc) + "',");
            SQLString += (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            SQLString += (string.IsNullOrWhiteSpace(CustomerAcc) ? "NULL," : "'" + Utils.ReplaceChars(CustomerAcc) + "',");
            SQLString += (string.IsNullOrWhiteSpace(PayMode) ? "NULL," : "'" + Utils.ReplaceChars(PayMode) + "',");
            SQLString += (string.IsNullOrWhiteSpace(TellerAcc) ? "NULL," : "'" + Utils.ReplaceChars(TellerAcc) + "',");
            // The date strings are inserted exactly as held in the properties, with no conversion.
            // This means the day/month/year text that GetRecords returns is not reshaped before it
            // reaches the date columns.
            SQLString += (string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',");
            SQLString += (string.IsNullOrWhiteSpace(ApprovalDate) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalDate) + "',");
            SQLString += (string.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',");
            SQLString += (string.IsNullOrWhiteSpace(CaptureUser) ? "NULL," : "'" + Utils.ReplaceChars(CaptureUser) + "',");
            SQLString += (string.IsNullOrWhiteSpace(ApprovalUser) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalUser) + "',");
            SQLString += (string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',");
            SQLString += (string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',");
            SQLString += (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
            SQLString += (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
            // Amount is written unquoted with decimal.ToString() and has no NULL branch, so a zero
            // amount is stored as 0. Such a row is then skipped by GetRecords because of its
            // Amount<>0 clause.
            SQLString += Amount.ToString() + ",";
            SQLString += (string.IsNullOrWhiteSpace(RejectionReason) ? "NULL," : "'" + Utils.ReplaceChars(RejectionReason) + "',");
            SQLString += (string.IsNullOrWhiteSpace(PaidTo) ? "NULL," : "'" + Utils.ReplaceChars(PaidTo) + "',");
            SQLString += (string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',");
            SQLString += (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            // The last value closes the VALUES list with ")" instead of a comma. Adding a column
            // after OtherAcc means moving that closing parenthesis.
            SQLString += (string.IsNullOrWhiteSpace(OtherAcc) ? "NULL)" : "'" + Utils.ReplaceChars(OtherAcc) + "')");
            #endregion
            return mDAL.ExecuteQuery(SQLString, "SaveAsNew");
        }

        /// <summary>
        /// Overwrites every listed column of the row whose RefID equals RefRefID with this object's
        /// values. Blank properties therefore clear existing data to NULL instead of leaving it as
        /// it was.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string RefRefID)
        {
            #region string SQLString;
            // There is no partial update. To change one field safely, a caller needs an object
            // holding all the other current values, such as one returned by GetRecords.
            string SQLString = " UPDATE " + DBName + ".PettyCash SET ";
            SQLString += "DocNo=" + (string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
            SQLString += "ExpenseAcc=" + (string.IsNullOrWhiteSpace(ExpenseAcc) ? "NULL," : "'" + Utils.ReplaceChars(ExpenseAcc) + "',");
            SQLString += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            SQLString += "CustomerAcc=" + (string.IsNullOrWhiteSpace(CustomerAcc) ? "NULL," : "'" + Utils.ReplaceChars(CustomerAcc) + "',");
            SQLString += "PayMode=" + (string.IsNullOrWhiteSpace(PayMode) ? "NULL," : "'" + Utils.ReplaceChars(PayMode) + "',");
            SQLString += "TellerAcc=" + (string.IsNullOrWhiteSpace(TellerAcc) ? "NULL," : "'" + Utils.ReplaceChars(TellerAcc) + "',");
            SQLString += "TransDate=" + (string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',");
            SQLString += "ApprovalDate=" + (string.IsNullOrWhiteSpace(ApprovalDate) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalDate) + "',");
            SQLString += "PostDate=" + (string.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',");
            SQLString += "CaptureUser=" + (string.IsNullOrWhiteSpace(CaptureUser) ? "NULL," : "'" + Utils.ReplaceChars(CaptureUser) + "',");
            SQLString += "ApprovalUser=" + (string.IsNullOrWhiteSpace(ApprovalUser) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalUser) + "',");
            SQLString += "PostUser=" + (string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',");
            SQLString += "Status=" + (string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',");
            SQLString += "Posted=" + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
            SQLString += "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
            SQLString += "Amount=" + Amount.ToString() + ",";
            SQLString += "RejectionReason=" + (string.IsNullOrWhiteSpace(RejectionReason) ? "NULL," : "'" + Utils.ReplaceChars(RejectionReason) + "',");
            SQLString += "PaidTo=" + (string.IsNullOrWhiteSpace(PaidTo) ? "NULL," : "'" + Utils.ReplaceChars(PaidTo) + "',");
            SQLString += "IDNumber=" + (string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',");
            SQLString += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            // This assignment has no trailing comma because the WHERE clause follows directly.
            SQLString += "OtherAcc=" + (string.IsNullOrWhiteSpace(OtherAcc) ? "NULL" : "'" + Utils.ReplaceChars(OtherAcc) + "'");

            // The row is selected by the RefRefID argument after Utils.ReplaceChars. The statement
            // touches every row with that RefID, or none if there is no match.
            SQLString += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";
            #endregion
            return mDAL.ExecuteQuery(SQLString, "SaveAsEdit");
        }

    }
}
