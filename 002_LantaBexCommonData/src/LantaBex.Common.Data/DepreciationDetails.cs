/*
 * Reads and writes depreciation rows kept in one table per period, whose name is
 * "DepreciationDetails" followed by a period code. GetRecords builds a SELECT with optional group
 * and branch filters, runs it through the DAL it is given and copies each row into a new instance.
 * SaveAsNew and SaveAsEdit take the current instance's 24 properties, turn each one into SQL NULL
 * or a quoted literal, and execute the resulting INSERT or UPDATE through the same DAL. The caller
 * chooses the schema and period for every call, and nothing is cached between calls.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Each property mirrors one column, and every property is a string, including amounts, rates,
    /// flags and dates. No parsing or validation happens here, so values reach the database as
    /// whatever text the caller set.
    /// </summary>
    public class DepreciationDetails
    {
        public string RefID { get; set; }
        public string ClassCode { get; set; }
        public string  AssetCode { get; set; }
        public string GroupCode { get; set; }
        public string PeriodCode { get; set; }
        public string TransDate { get; set; }
        public string  DocDate { get; set; }
        public string AssetCost { get; set; }
        public string AssetValue { get; set; }
        public string  SalvageValue { get; set; }
        public string  ChargedAt { get; set; }
        public string Rate { get; set; }
        public string RateType { get; set; }
        public string  BranchCode { get; set; }
        public string DepreciationAmount { get; set; }
        public string Posted { get; set; }
        public string  ChargeUser { get; set; }
        public string  PosteUser { get; set; }
        public string  PostDate { get; set; }
        public string AssetDepreciates { get; set; }
        public string CreditAssetAccountOnDepreciation { get; set; }
        public string AssetAccount { get; set; }
        public string DebitAccount { get; set; }
        public string CreditAccount { get; set; }

        public DepreciationDetails()
        {
        }

        /// <summary>
        /// periodCode is not a filter: it becomes part of the table name. For example, dBName "Acc"
        /// with periodCode "P1" reads Acc.DepreciationDetailsP1. groupCode and branchCode are
        /// optional filters on that table.
        /// </summary>
        public List<DepreciationDetails> GetRecords(DAL mDAL, string dBName, string periodCode, string groupCode, string branchCode)
        {
            // RefID IS NOT NULL is the base condition, so each optional filter can be appended
            // with AND. It also leaves out any row without a RefID.
            string Query = "SELECT RefID,ClassCode,AssetCode,GroupCode,PeriodCode,TransDate,DocDate,AssetCost,AssetValue,SalvageValue,ChargedAt,Rate,RateType,BranchCode,DepreciationAmount,Posted,ChargeUser,PosteUser,PostDate,AssetDepreciates,CreditAssetAccountOnDepreciation,AssetAccount,DebitAccount,CreditAccount FROM "+ dBName +".DepreciationDetails" + periodCode + " WHERE RefID IS NOT NULL";

            // A filter is added only when its argument has content. If both are null or blank,
            // every row of the period table that has a RefID is returned. If both are given, they
            // narrow the result together.
            if (!Utils.StringIsNullOrWhiteSpace(groupCode))
            {
                Query = Query + " AND GroupCode='" + Utils.ReplaceChars(groupCode) + "'";
            }

            if (!Utils.StringIsNullOrWhiteSpace(branchCode))
            {
                Query = Query + " AND BranchCode='" + Utils.ReplaceChars(branchCode) + "'";
            }

            // The DataTable is disposed when the using block ends. The returned list holds only
            // strings copied out of it, so it stays usable afterwards.
            using (DataTable dataTable = mDAL.GetRecordsAsDataTable(Query, "GetRecords", @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\DepreciationDetails.cs", 43))
            {
                List<DepreciationDetails> records = new List<DepreciationDetails>();
                foreach (DataRow dr in dataTable.Rows)
                {
                    DepreciationDetails record = new DepreciationDetails();
                    // Each column turns DBNull into an empty string and any other value into
                    // Convert.ToString of the raw value. Numeric and date columns therefore arrive
                    // in that conversion's default text form, and no property of a loaded record
                    // is null.
                    record.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    record.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    record.AssetCode = Convert.ToString(dr["AssetCode"] == DBNull.Value ? "" : dr["AssetCode"]);
                    record.GroupCode = Convert.ToString(dr["GroupCode"] == DBNull.Value ? "" : dr["GroupCode"]);
                    record.PeriodCode = Convert.ToString(dr["PeriodCode"] == DBNull.Value ? "" : dr["PeriodCode"]);
                    record.TransDate = Convert.ToString(dr["TransDate"] == DBNull.Value ? "" : dr["TransDate"]);
                    record.DocDate = Convert.ToString(dr["DocDate"] == DBNull.Value ? "" : dr["DocDate"]);
                    record.AssetCost = Convert.ToString(dr["AssetCost"] == DBNull.Value ? "" : dr["AssetCost"]);
                    record.AssetValue = Convert.ToString(dr["AssetValue"] == DBNull.Value ? "" : dr["AssetValue"]);
                    record.SalvageValue = Convert.ToString(dr["SalvageValue"] == DBNull.Value ? "" : dr["SalvageValue"]);
                    record.ChargedAt = Convert.ToString(dr["ChargedAt"] == DBNull.Value ? "" : dr["ChargedAt"]);
                    record.Rate = Convert.ToString(dr["Rate"] == DBNull.Value ? "" : dr["Rate"]);
                    record.RateType = Convert.ToString(dr["RateType"] == DBNull.Value ? "" : dr["RateType"]);
                    record.BranchCode = Convert.ToString(dr["BranchCode"] == DBNull.Value ? "" : dr["BranchCode"]);
                    record.DepreciationAmount = Convert.ToString(dr["DepreciationAmount"] == DBNull.Value ? "" : dr["DepreciationAmount"]);
                    record.Posted = Convert.ToString(dr["Posted"] == DBNull.Value ? "" : dr["Posted"]);
                    record.ChargeUser = Convert.ToString(dr["ChargeUser"] == DBNull.Value ? "" : dr["ChargeUser"]);
                    record.PosteUser = Convert.ToString(dr["PosteUser"] == DBNull.Value ? "" : dr["PosteUser"]);
                    record.PostDate = Convert.ToString(dr["PostDate"] == DBNull.Value ? "" : dr["PostDate"]);
                    record.AssetDepreciates = Convert.ToString(dr["AssetDepreciates"] == DBNull.Value ? "" : dr["AssetDepreciates"]);
                    record.CreditAssetAccountOnDepreciation = Convert.ToString(dr["CreditAssetAccountOnDepreciation"] == DBNull.Value ? "" : dr["CreditAssetAccountOnDepreciation"]);
                    record.AssetAccount = Convert.ToString(dr["AssetAccount"] == DBNull.Value ? "" : dr["AssetAccount"]);
                    record.DebitAccount = Convert.ToString(dr["DebitAccount"] == DBNull.Value ? "" : dr["DebitAccount"]);
                    record.CreditAccount = Convert.ToString(dr["CreditAccount"] == DBNull.Value ? "" : dr["CreditAccount"]);
                    records.Add(record);
                }

                return records;
            }
        }

        /// <summary>
        /// Inserts the current instance into the period table, named the same way as in GetRecords.
        /// The column list and the 24 appended values must stay in the same order, because values
        /// are matched to columns by position only.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string dBName, string periodCode)
        {
                // The periodCode argument picks the table. The PeriodCode property is written as
                // an ordinary column value, and the two are set separately.
                string Query = "INSERT INTO " + dBName + ".DepreciationDetails" + periodCode + "(RefID,ClassCode,AssetCode,GroupCode,PeriodCode,TransDate,DocDate,AssetCost,AssetValue,SalvageValue,ChargedAt,Rate,RateType,BranchCode,DepreciationAmount,Posted,ChargeUser,PosteUser,PostDate,AssetDepreciates,CreditAssetAccountOnDepreciation,AssetAccount,DebitAccount,CreditAccount)VALUES(";
                // Each value is NULL when the property is null, empty or whitespace, and otherwise
                // quoted text from Utils.ReplaceChars. Amounts and rates are also sent as quoted
                // strings. For example, a Rate of "   " becomes NULL, and a non-blank Rate becomes
                // a quoted literal.
                Query = Query + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode)+ "',");
                Query = Query + (string.IsNullOrWhiteSpace(AssetCode) ? "NULL," : "'" + Utils.ReplaceChars(AssetCode) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(GroupCode) ? "NULL," : "'" + Utils.ReplaceChars(GroupCode) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(AssetCost) ? "NULL," : "'" + Utils.ReplaceChars(AssetCost) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(AssetValue) ? "NULL," : "'" + Utils.ReplaceChars(AssetValue) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(SalvageValue) ? "NULL," : "'" + Utils.ReplaceChars(SalvageValue) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(ChargedAt) ? "NULL," : "'" + Utils.ReplaceChars(ChargedAt) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(Rate) ? "NULL," : "'" + Utils.ReplaceChars(Rate) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(DepreciationAmount) ? "NULL," : "'" + Utils.ReplaceChars(DepreciationAmount) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(ChargeUser) ? "NULL," : "'" + Utils.ReplaceChars(ChargeUser) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(PosteUser) ? "NULL," : "'" + Utils.ReplaceChars(PosteUser) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(AssetDepreciates) ? "NULL," : "'" + Utils.ReplaceChars(AssetDepreciates) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(CreditAssetAccountOnDepreciation) ? "NULL," : "'" + Utils.ReplaceChars(CreditAssetAccountOnDepreciation) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(AssetAccount) ? "NULL," : "'" + Utils.ReplaceChars(AssetAccount) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(DebitAccount) ? "NULL," : "'" + Utils.ReplaceChars(DebitAccount) + "',");
                // Only this last value closes with ')' instead of ','. To add a column, move that
                // terminator and insert the new name at the matching position in the column list.
                Query = Query + (string.IsNullOrWhiteSpace(CreditAccount) ? "NULL)" : "'" + Utils.ReplaceChars(CreditAccount) + "')");
                // Returns the int from mDAL.ExecuteQuery unchanged. The method name, path and
                // number are only passed through to that call.
                return mDAL.ExecuteQuery(Query, "SaveAsNew", @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\DepreciationDetails.cs", 106);
            
        }

        /// <summary>
        /// The RefID parameter hides the RefID property. this.RefID is the new value written by
        /// SET, while the parameter selects which row to update. A row can therefore be given a new
        /// RefID by setting the property and passing the old value.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string dBName, string periodCode, string RefID)
        {
                // The table is chosen from periodCode just as in GetRecords and SaveAsNew, so an
                // edit only reaches rows in that one period's table.
                string Query = " UPDATE " + dBName + ".DepreciationDetails" + periodCode + " SET ";
                // Every column is rewritten, so a blank property clears its column to NULL instead
                // of keeping the stored value. Load the whole record before editing only some of
                // its fields.
                Query = Query + "RefID=" + (string.IsNullOrWhiteSpace(this.RefID) ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',");
                Query = Query + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
                Query = Query + "AssetCode=" + (string.IsNullOrWhiteSpace(AssetCode) ? "NULL," : "'" + Utils.ReplaceChars(AssetCode) + "',");
                Query = Query + "GroupCode=" + (string.IsNullOrWhiteSpace(GroupCode) ? "NULL," : "'" + Utils.ReplaceChars(GroupCode) + "',");
                Query = Query + "PeriodCode=" + (string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',");
                Query = Query + "TransDate=" + (string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',");
                Query = Query + "DocDate=" + (string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',");
                Query = Query + "AssetCost=" + (string.IsNullOrWhiteSpace(AssetCost) ? "NULL," : "'" + Utils.ReplaceChars(AssetCost) + "',");
                Query = Query + "AssetValue=" + (string.IsNullOrWhiteSpace(AssetValue) ? "NULL," : "'" + Utils.ReplaceChars(AssetValue) + "',");
                Query = Query + "SalvageValue=" + (string.IsNullOrWhiteSpace(SalvageValue) ? "NULL," : "'" + Utils.ReplaceChars(SalvageValue) + "',");
                Query = Query + "ChargedAt=" + (string.IsNullOrWhiteSpace(ChargedAt) ? "NULL," : "'" + Utils.ReplaceChars(ChargedAt) + "',");
                Query = Query + "Rate=" + (string.IsNullOrWhiteSpace(Rate) ? "NULL," : "'" + Utils.ReplaceChars(Rate) + "',");
                Query = Query + "RateType=" + (string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',");
                Query = Query + "BranchCode="  + (string.IsNullOrWhiteSpace(BranchCode)  ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
                Query = Query + "DepreciationAmount=" + (string.IsNullOrWhiteSpace(DepreciationAmount) ? "NULL," : "'" + Utils.ReplaceChars(DepreciationAmount) + "',");
                Query = Query + "Posted=" + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
                Query = Query + "ChargeUser=" + (string.IsNullOrWhiteSpace(ChargeUser) ? "NULL," : "'" + Utils.ReplaceChars(ChargeUser) + "',");
                Query = Query + "PosteUser=" + (string.IsNullOrWhiteSpace(PosteUser) ? "NULL," : "'" + Utils.ReplaceChars(PosteUser) + "',");
                Query = Query + "PostDate=" + (string.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',");
                Query = Query + "AssetDepreciates=" + (string.IsNullOrWhiteSpace(AssetDepreciates) ? "NULL," : "'" + Utils.ReplaceChars(AssetDepreciates) + "',");
                Query = Query + "CreditAssetAccountOnDepreciation=" + (string.IsNullOrWhiteSpace(CreditAssetAccountOnDepreciation) ? "NULL," : "'" + Utils.ReplaceChars(CreditAssetAccountOnDepreciation) + "',");
                Query = Query + "AssetAccount=" + (string.IsNullOrWhiteSpace(AssetAccount) ? "NULL," : "'" + Utils.ReplaceChars(AssetAccount) + "',");
                Query = Query + "DebitAccount=" + (string.IsNullOrWhiteSpace(DebitAccount) ? "NULL," : "'" + Utils.ReplaceChars(DebitAccount) + "',");
                // The last assignment has no trailing comma, so the WHERE clause can follow it
                // directly.
                Query = Query + "CreditAccount=" + (string.IsNullOrWhiteSpace(CreditAccount) ? "NULL" : "'" + Utils.ReplaceChars(CreditAccount) + "'");
                // The unqualified RefID here is the method parameter, not the property. If several
                // rows share that RefID, all of them receive the same values.
                Query = Query + " WHERE RefID ='" + Utils.ReplaceChars(RefID) + "'";
                return mDAL.ExecuteQuery(Query, "SaveAsEdit", @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\DepreciationDetails.cs", 138);           
        }
    }
}
