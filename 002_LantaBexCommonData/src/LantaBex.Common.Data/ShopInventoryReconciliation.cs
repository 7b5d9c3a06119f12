/*
 * Loads and saves inventory reconciliation batches held in the ShopInventoryReconciliation table
 * of the schema named by DBName. GetRecords joins each batch to the shared Main.AccountsList and
 * Main.Branches tables to pick up display names for the shortage account, surplus account and
 * branch, and returns dates as day/month/year text. SaveAsNew and SaveAsEdit build an INSERT or
 * UPDATE from the current property values, turning blank strings into SQL NULL, and run it through
 * the supplied DAL. The three name properties are filled only when reading and are never written
 * back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One instance holds one reconciliation batch: the surplus and shortage totals are decimals,
    /// and all other columns, including users, dates and status, are kept as strings.
    /// </summary>
    public class ShopInventoryReconciliation
    {
        #region[Session Variables]

        public string RefID { get; set; }
        public string BatchNo { get; set; }
        public string BatchDate { get; set; }
        public string PeriodCode { get; set; }
        public string AsAtDate { get; set; }
        public string BranchCode { get; set; }
        public string ClassCode { get; set; }
        public string ShortageAccount { get; set; }
        public string SurplusAccount { get; set; }
        public string CreateUser { get; set; }
        public string CreateDate { get; set; }
        public string PostUser { get; set; }
        public string PostDate { get; set; }
        public string ApprovalUser { get; set; }
        public string ApprovalDate { get; set; }
        public string BatchStatus { get; set; }
        public decimal SurplusAmount { get; set; }
        public decimal ShortageAmount { get; set; }
        public string Notes { get; set; }
        public string RejectReason { get; set; }
        public string RejectUser { get; set; }
        public string RejectDate { get; set; }
        /// <summary>
        /// These three names have private setters, so outside code cannot set them; they come only
        /// from the joined lookup tables in GetRecords, and neither save method includes them in
        /// its SQL.
        /// </summary>
        public string SurplusAccountName { get; private set; }
        public string ShortageAccountName { get; private set; }
        public string BranchName { get; private set; }



        #endregion[Session Variables]

        #region[Default constructors]
        public ShopInventoryReconciliation()
        {

        }
        #endregion[Default constructors]

        /// <summary>
        /// Returns every batch, or only those whose BatchNo equals batchNo when it is not blank;
        /// the result is an empty list when nothing matches.
        /// </summary>
        public List<ShopInventoryReconciliation> GetRecords(DAL mDAL, string DBName, string batchNo)
        {
            // Account names are looked up by the pair ClassCode and UserCode, once for the
            // shortage account (alias B) and once for the surplus account (alias C). LEFT JOINs
            // keep a batch even when an account or branch has no match, and the missing name then
            // comes back as NULL. BatchDate, AsAtDate, PostDate, ApprovalDate and RejectDate are
            // formatted with MySQL DATE_FORMAT '%d/%m/%Y', so 5 March 2024 reads as "05/03/2024";
            // CreateDate is selected without formatting.
            string qry = @"SELECT B.AccountName AS ShortageAccountName,C.AccountName AS SurplusAccountName,D.BranchName,A.RefID,A.BatchNo,CAST(DATE_FORMAT(A.BatchDate,'%d/%m/%Y') AS CHAR) AS BatchDate ,A.PeriodCode,CAST(DATE_FORMAT(A.AsAtDate,'%d/%m/%Y') AS CHAR) AS AsAtDate,A.BranchCode,A.ClassCode,A.ShortageAccount,A.SurplusAccount,A.CreateUser,A.CreateDate,A.PostUser,CAST(DATE_FORMAT(A.PostDate,'%d/%m/%Y') AS CHAR) AS PostDate,A.ApprovalUser,CAST(DATE_FORMAT(A.ApprovalDate,'%d/%m/%Y') AS CHAR) AS ApprovalDate,A.BatchStatus,A.SurplusAmount,A.ShortageAmount,A.Notes,A.RejectReason,A.RejectUser,CAST(DATE_FORMAT(A.RejectDate,'%d/%m/%Y') AS CHAR) AS RejectDate FROM " + DBName + @".ShopInventoryReconciliation A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.ShortageAccount=B.UserCode LEFT JOIN Main.AccountsList C ON A.ClassCode=C.ClassCode AND A.SurplusAccount=C.UserCode LEFT JOIN Main.Branches D ON A.BranchCode=D.BranchCode WHERE RefID IS NOT NULL ";
            // The fixed RefID IS NOT NULL term gives the WHERE clause a start, so this filter can
            // be appended with AND.
            if (!Utils.StringIsNullOrWhiteSpace(batchNo))
            {
                qry += " AND A.BatchNo='" + Utils.ReplaceChars(batchNo) + "'";
            }
            // Only copied values end up in the list, so the DataTable can be disposed as soon as
            // the loop finishes.
            using (var records = mDAL.GetRecordsAsDataTable(qry))
            {
                List<ShopInventoryReconciliation> mList = new List<ShopInventoryReconciliation>();
                foreach (DataRow row in records.Rows)
                {
                    ShopInventoryReconciliation mInfo = new ShopInventoryReconciliation();
                    mInfo.RefID = Convert.ToString(row["RefID"] == DBNull.Value ? "" : row["RefID"]);
                    mInfo.BatchNo = Convert.ToString(row["BatchNo"] == DBNull.Value ? "" : row["BatchNo"]);
                    // The date strings read here are already in day/month/year form from the
                    // query, so they are copied as text without further conversion.
                    mInfo.BatchDate = Convert.ToString(row["BatchDate"] == DBNull.Value ? "" : row["BatchDate"]);
                    mInfo.PeriodCode = Convert.ToString(row["PeriodCode"] == DBNull.Value ? "" : row["PeriodCode"]);
                    mInfo.AsAtDate = Convert.ToString(row["AsAtDate"] == DBNull.Value ? "" : row["AsAtDate"]);
                    mInfo.BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]);
                    mInfo.ClassCode = Convert.ToString(row["ClassCode"] == DBNull.Value ? "" : row["ClassCode"]);
                    mInfo.ShortageAccount = Convert.ToString(row["ShortageAccount"] == DBNull.Value ? "" : row["ShortageAccount"]);
                    mInfo.SurplusAccount = Convert.ToString(row["SurplusAccount"] == DBNull.Value ? "" : row["SurplusAccount"]);
                    mInfo.CreateUser = Convert.ToString(row["CreateUser"] == DBNull.Value ? "" : row["CreateUser"]);
                    mInfo.CreateDate = Convert.ToString(row["CreateDate"] == DBNull.Value ? "" : row["CreateDate"]);
                    mInfo.PostUser = Convert.ToString(row["PostUser"] == DBNull.Value ? "" : row["PostUser"]);
                    mInfo.PostDate = Convert.ToString(row["PostDate"] == DBNull.Value ? "" : row["PostDate"]);
                    mInfo.ApprovalUser = Convert.ToString(row["ApprovalUser"] == DBNull.Value ? "" : row["ApprovalUser"]);
                    mInfo.ApprovalDate = Convert.ToString(row["ApprovalDate"] == DBNull.Value ? "" : row["ApprovalDate"]);
                    mInfo.BatchStatus = Convert.ToString(row["BatchStatus"] == DBNull.Value ? "" : row["BatchStatus"]);
                    // A NULL amount becomes "0", which Convert.ToDecimal turns into 0.
                    mInfo.SurplusAmount = Convert.ToDecimal(row["SurplusAmount"] == DBNull.Value ? "0" : row["SurplusAmount"]);
                    mInfo.ShortageAmount = Convert.ToDecimal(row["ShortageAmount"] == DBNull.Value ? "0" : row["ShortageAmount"]);
                    mInfo.Notes = Convert.ToString(row["Notes"] == DBNull.Value ? "" : row["Notes"]);
                    mInfo.RejectReason = Convert.ToString(row["RejectReason"] == DBNull.Value ? "" : row["RejectReason"]);
                    mInfo.RejectUser = Convert.ToString(row["RejectUser"] == DBNull.Value ? "" : row["RejectUser"]);
                    mInfo.RejectDate = Convert.ToString(row["RejectDate"] == DBNull.Value ? "" : row["RejectDate"]);
                    // A lookup that found no matching account or branch yields DBNull, which is
                    // stored as an empty string rather than null.
                    mInfo.ShortageAccountName = Convert.ToString(row["ShortageAccountName"] == DBNull.Value ? "" : row["ShortageAccountName"]);
                    mInfo.SurplusAccountName = Convert.ToString(row["SurplusAccountName"] == DBNull.Value ? "" : row["SurplusAccountName"]);
                    mInfo.BranchName = Convert.ToString(row["BranchName"] == DBNull.Value ? "" : row["BranchName"]);
                    mList.Add(mInfo);
                }
                return mList;
            }
        }
        /// <summary>
        /// Inserts one batch from this object's properties and returns the result of
        /// mDAL.ExecuteQuery. Date strings are written exactly as held, after Utils.ReplaceChars,
        /// so they must already be in a form the database accepts for those columns. The name
        /// properties from GetRecords are not part of the insert.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string qry = "INSERT INTO " + DBName + @".ShopInventoryReconciliation(RefID,BatchNo,BatchDate,PeriodCode,AsAtDate,BranchCode,ClassCode,ShortageAccount,SurplusAccount,CreateUser,CreateDate,PostUser,PostDate,ApprovalUser,ApprovalDate,BatchStatus,SurplusAmount,ShortageAmount,Notes,RejectReason,RejectUser,RejectDate)VALUES(";
            // Each blank, empty or null string is written as SQL NULL; any other value is passed
            // through Utils.ReplaceChars and single-quoted.
            qry += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            qry += string.IsNullOrWhiteSpace(BatchNo) ? "NULL," : "'" + Utils.ReplaceChars(BatchNo) + "',";
            qry += string.IsNullOrWhiteSpace(BatchDate) ? "NULL," : "'" + Utils.ReplaceChars(BatchDate) + "',";
            qry += string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',";
            qry += string.IsNullOrWhiteSpace(AsAtDate) ? "NULL," : "'" + Utils.ReplaceChars(AsAtDate) + "',";
            qry += string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',";
            qry += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            qry += string.IsNullOrWhiteSpace(ShortageAccount) ? "NULL," : "'" + Utils.ReplaceChars(ShortageAccount) + "',";
            qry += string.IsNullOrWhiteSpace(SurplusAccount) ? "NULL," : "'" + Utils.ReplaceChars(SurplusAccount) + "',";
            qry += string.IsNullOrWhiteSpace(CreateUser) ? "NULL," : "'" + Utils.ReplaceChars(CreateUser) + "',";
            qry += string.IsNullOrWhiteSpace(CreateDate) ? "NULL," : "'" + Utils.ReplaceChars(CreateDate) + "',";
            qry += string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',";
            qry += string.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',";
            qry += string.IsNullOrWhiteSpace(ApprovalUser) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalUser) + "',";
            qry += string.IsNullOrWhiteSpace(ApprovalDate) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalDate) + "',";
            qry += string.IsNullOrWhiteSpace(BatchStatus) ? "NULL," : "'" + Utils.ReplaceChars(BatchStatus) + "',";
            // The decimal amounts are turned into text and checked for blankness before being
            // written; a non-blank amount is passed through Utils.ReplaceChars and written as a
            // quoted value.
            qry += string.IsNullOrWhiteSpace(SurplusAmount.ToString()) ? "0," : "'" + Utils.ReplaceChars(SurplusAmount) + "',";
            qry += string.IsNullOrWhiteSpace(ShortageAmount.ToString()) ? "0," : "'" + Utils.ReplaceChars(ShortageAmount) + "',";
            qry += string.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',";
            qry += string.IsNullOrWhiteSpace(RejectReason) ? "NULL," : "'" + Utils.ReplaceChars(RejectReason) + "',";
            qry += string.IsNullOrWhiteSpace(RejectUser) ? "NULL," : "'" + Utils.ReplaceChars(RejectUser) + "',";
            // RejectDate is the last column, so its value closes the VALUES list with a
            // parenthesis instead of a comma.
            qry += string.IsNullOrWhiteSpace(RejectDate) ? "NULL)" : "'" + Utils.ReplaceChars(RejectDate) + "')";
            return mDAL.ExecuteQuery(qry);
        }
        /// <summary>
        /// Rewrites every stored column, RefID and BatchNo included, of the row whose RefID equals
        /// the value passed as batchNo, with the same blank-to-NULL handling as SaveAsNew. The
        /// result of mDAL.ExecuteQuery is returned.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string batchNo)
        {
            string qry = " UPDATE " + DBName + @".ShopInventoryReconciliation SET ";
            // Because RefID is also assigned, a blank RefID on this object would set the key
            // column of the updated row to NULL.
            qry += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            qry += "BatchNo=" + (string.IsNullOrWhiteSpace(BatchNo) ? "NULL," : "'" + Utils.ReplaceChars(BatchNo) + "',");
            qry += "BatchDate=" + (string.IsNullOrWhiteSpace(BatchDate) ? "NULL," : "'" + Utils.ReplaceChars(BatchDate) + "',");
            qry += "PeriodCode=" + (string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',");
            qry += "AsAtDate=" + (string.IsNullOrWhiteSpace(AsAtDate) ? "NULL," : "'" + Utils.ReplaceChars(AsAtDate) + "',");
            qry += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            qry += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            qry += "ShortageAccount=" + (string.IsNullOrWhiteSpace(ShortageAccount) ? "NULL," : "'" + Utils.ReplaceChars(ShortageAccount) + "',");
            qry += "SurplusAccount=" + (string.IsNullOrWhiteSpace(SurplusAccount) ? "NULL," : "'" + Utils.ReplaceChars(SurplusAccount) + "',");
            qry += "CreateUser=" + (string.IsNullOrWhiteSpace(CreateUser) ? "NULL," : "'" + Utils.ReplaceChars(CreateUser) + "',");
            qry += "CreateDate=" + (string.IsNullOrWhiteSpace(CreateDate) ? "NULL," : "'" + Utils.ReplaceChars(CreateDate) + "',");
            qry += "PostUser=" + (string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',");
            qry += "PostDate=" + (string.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',");
            qry += "ApprovalUser=" + (string.IsNullOrWhiteSpace(ApprovalUser) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalUser) + "',");
            qry += "ApprovalDate=" + (string.IsNullOrWhiteSpace(ApprovalDate) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalDate) + "',");
            qry += "BatchStatus=" + (string.IsNullOrWhiteSpace(BatchStatus) ? "NULL," : "'" + Utils.ReplaceChars(BatchStatus) + "',");
            qry += "SurplusAmount=" + (string.IsNullOrWhiteSpace(SurplusAmount.ToString()) ? "0," : "'" + Utils.ReplaceChars(SurplusAmount) + "',");
            qry += "ShortageAmount=" + (string.IsNullOrWhiteSpace(ShortageAmount.ToString()) ? "0," : "'" + Utils.ReplaceChars(ShortageAmount) + "',");
            qry += "Notes=" + (string.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',");
            qry += "RejectReason=" + (string.IsNullOrWhiteSpace(RejectReason) ? "NULL," : "'" + Utils.ReplaceChars(RejectReason) + "',");
            qry += "RejectUser=" + (string.IsNullOrWhiteSpace(RejectUser) ? "NULL," : "'" + Utils.ReplaceChars(RejectUser) + "',");
            // The final assignment has no trailing comma, so the WHERE clause can follow directly.
            qry += "RejectDate=" + (string.IsNullOrWhiteSpace(RejectDate) ? "NULL" : "'" + Utils.ReplaceChars(RejectDate) + "'");
            // Rows are selected by the RefID column, so the argument must hold the row's RefID
            // value.
            qry += " WHERE RefID ='" + Utils.ReplaceChars(batchNo) + "'";
            return mDAL.ExecuteQuery(qry);
        }
    }
}
