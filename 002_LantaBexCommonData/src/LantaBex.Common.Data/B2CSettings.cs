/*
 * Loads and stores mobile banking settings keyed by account class. GetRecords picks one of two
 * queries by Utils.bolIsSaccoPrinonor. When the flag is false it reads Main.B2CSettings. When it
 * is true it reads Main.MBankingSettings and aliases that table's columns to the same names,
 * filling columns that table lacks with empty strings or zero. Both queries LEFT JOIN account user
 * codes to Main.AccountsList on class code and user code to fetch each account's system code and
 * name. SaveAsNew and SaveAsEdit write only eight columns of Main.B2CSettings, whatever the flag.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

#endregion

namespace LantaBex.Common.Data
{
    public class B2CSettings
    {
        public string ClassCode { get; set; }

        public string B2CUtilityAcc { get; set; }

        /// <summary>
        /// Filled only from the AccountsList join in GetRecords; neither save writes it.
        /// </summary>
        public string B2CUtilityAccSysCode { get; private set; }

        public string B2CUtilityAccName { get; private set; }

        public string SaccoCommissionAcc { get; set; }

        public string SaccoCommissionAccSysCode { get; private set; }

        public string SaccoCommissionAccName { get; private set; }

        public decimal MaxAmount { get; set; }

        public decimal MNOOperatorCharge { get; set; }

        public decimal MNOChargeBelowAmount { get; set; }

        public decimal MinAmount { get; set; }

        public string AirtimeControlAcc { get; set; }

        /// <summary>
        /// Unlike the other SysCode and Name properties this one has a public setter, but neither
        /// save writes it either.
        /// </summary>
        public string AirtimeControlAccSysCode { get; set; }

        public string AirtimeControlAccName { get; set; }

        public decimal MaxAllowedPerDayAmount { get; set; }

        public string UtilitiesAccUserCode { get; set; }

        public string UtilitiesAccSysCode { get; private set; }

        public string UtilitiesAccName { get; private set; }

        public string VendorAccUserCode { get; set; }

        public string VendorAccSysCode { get; private set; }

        public string VendorAccName { get; private set; }

        public string ExpensesAccUserCode { get; set; }

        public string ExpensesAccSysCode { get; private set; }

        public string ExpensesAccName { get; private set; }

        /// <summary>
        /// Filled from the MpesaFloatAcc column, which both queries select without joining it to
        /// AccountsList; neither save writes it.
        /// </summary>
        public string FloatPurchaseControlAcc { get; private set; }

        public B2CSettings()
        {
        }

        /// <summary>
        /// Uses none of the instance's own values. It returns one object per settings row, or an
        /// empty list when the table has none.
        /// </summary>
        public List<B2CSettings> GetRecords(DAL mDAL)
        {
            string p = "";

            // The flag picks which settings table is read. The mapping loop below is shared, so
            // both queries must return every column name it reads.
            if (!Utils.bolIsSaccoPrinonor)
            {
                // The explicit aliases supply the vendor, expenses and utilities columns. A.*
                // supplies ClassCode, B2CUtilityAcc, SaccoCommissionAcc, AirtimeControlAcc and the
                // amount columns. Because every join is a LEFT JOIN, a user code with no matching
                // account still returns its settings row, with NULL system code and name that
                // become "" below.
                p = "SELECT A.MpesaFloatAcc,A.VendorAccount,F.sysCode AS VendorAccSysCode,F.AccountName AS VendorAccountName,A.MBankingExpensesAccount,G.sysCode AS ExpensesSysCode,G.AccountName AS ExpensesAccName, A.UtilityAcc AS UtilitiesAccCode,E.AccountName AS UtilitiesAccName,E.SysCode AS UtilitiesAccSysCode, A.*,B.SysCode AS B2CUtilitySysCode,B.`AccountName` AS B2CUtilityAccName,C.`sysCode` AS SaccoSysCode,C.`AccountName` AS SaccoAccName, D.sysCode AS AirtimeAccSysCode,D.`AccountName` AS AirTimeAccName FROM Main.B2CSettings A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.`ClassCode` AND A.B2CUtilityAcc=B.`UserCode` LEFT JOIN Main.AccountsList C ON A.ClassCode =C.`ClassCode` AND A.SaccoCommissionAcc=C.`UserCode` LEFT JOIN Main.`AccountsList` D ON A.`AirtimeControlAcc` = D.`UserCode` AND A.`ClassCode` = D.`ClassCode` LEFT JOIN Main.`AccountsList` E ON A.`UtilityAcc` = E.`UserCode` AND A.`ClassCode` = E.`ClassCode` LEFT JOIN Main.AccountsList F ON A.VendorAccount=F.UserCode AND A.ClassCode=F.ClassCode LEFT JOIN Main.AccountsList G ON A.MBankingExpensesAccount=G.UserCode AND A.ClassCode=G.ClassCode ";
            }
            else
            {
                // This table has no utilities or expenses accounts and no amount limits, so those
                // are returned as '' or 0 literals under the names the loop expects. In this
                // branch those properties always come back empty or zero.
                p = "SELECT A.MpesaFloatAcc,A.ClassCode,A.B2CAccount AS B2CUtilityAcc,B.SysCode AS B2CUtilitySysCode,B.AccountName AS B2CUtilityAccName,A.CommissionAccount AS SaccoCommissionAcc,C.SysCode AS SaccoSysCode,C.AccountName AS SaccoAccName,A.ThirdPartyAccount AS VendorAccount,D.SysCode AS VendorAccSysCode,D.AccountName AS VendorAccountName,'' AS MBankingExpensesAccount,'' AS ExpensesSysCode, '' AS ExpensesAccName,A.AirtimeSalesAccount AS AirtimeControlAcc,E.SysCode AS AirtimeAccSysCode,E.AccountName AS AirTimeAccName,'' AS UtilitiesAccCode,'' AS UtilitiesAccSysCode,'' AS UtilitiesAccName,0 AS MaxAmount,0 AS MNOOperatorCharge,0 AS MNOChargeBelowAmount,0 AS MinAmount,0 AS MaxAllowedPerDayAmount FROM Main.MBankingSettings A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.B2CAccount=B.UserCode LEFT JOIN Main.AccountsList C ON A.ClassCode=C.ClassCode AND A.CommissionAccount=C.UserCode LEFT JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.ThirdPartyAccount=D.UserCode LEFT JOIN Main.AccountsList E ON A.ClassCode=E.ClassCode AND A.AirtimeSalesAccount=E.UserCode ";
            }

            using (DataTable dt = mDAL.GetRecordsAsDataTable(p))
            {
                List<B2CSettings> mData = new List<B2CSettings>();
                foreach (DataRow dr in dt.Rows)
                {
                    B2CSettings mrr = new B2CSettings();
                    mrr.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    // MpesaFloatAcc is selected by name in both branches, so this read works
                    // whichever query ran.
                    mrr.FloatPurchaseControlAcc = Convert.ToString(dr["MpesaFloatAcc"] == DBNull.Value ? "" : dr["MpesaFloatAcc"]);
                    mrr.VendorAccUserCode = Convert.ToString(dr["VendorAccount"] == DBNull.Value ? "" : dr["VendorAccount"]);
                    mrr.VendorAccSysCode = Convert.ToString(dr["VendorAccSysCode"] == DBNull.Value ? "" : dr["VendorAccSysCode"]);
                    mrr.VendorAccName = Convert.ToString(dr["VendorAccountName"] == DBNull.Value ? "" : dr["VendorAccountName"]);
                    mrr.ExpensesAccUserCode = Convert.ToString(dr["MBankingExpensesAccount"] == DBNull.Value ? "" : dr["MBankingExpensesAccount"]);
                    mrr.ExpensesAccSysCode = Convert.ToString(dr["ExpensesSysCode"] == DBNull.Value ? "" : dr["ExpensesSysCode"]);
                    mrr.ExpensesAccName = Convert.ToString(dr["ExpensesAccName"] == DBNull.Value ? "" : dr["ExpensesAccName"]);
                    mrr.B2CUtilityAcc = Convert.ToString(dr["B2CUtilityAcc"] == DBNull.Value ? "" : dr["B2CUtilityAcc"]);
                    mrr.B2CUtilityAccSysCode = Convert.ToString(dr["B2CUtilitySysCode"] == DBNull.Value ? "" : dr["B2CUtilitySysCode"]);
                    mrr.B2CUtilityAccName = Convert.ToString(dr["B2CUtilityAccName"] == DBNull.Value ? "" : dr["B2CUtilityAccName"]);
                    mrr.SaccoCommissionAcc = Convert.ToString(dr["SaccoCommissionAcc"] == DBNull.Value ? "" : dr["SaccoCommissionAcc"]);
                    mrr.SaccoCommissionAccSysCode = Convert.ToString(dr["SaccoSysCode"] == DBNull.Value ? "" : dr["SaccoSysCode"]);
                    mrr.SaccoCommissionAccName = Convert.ToString(dr["SaccoAccName"] == DBNull.Value ? "" : dr["SaccoAccName"]);
                    mrr.AirtimeControlAcc = Convert.ToString(dr["AirtimeControlAcc"] == DBNull.Value ? "" : dr["AirtimeControlAcc"]);
                    mrr.AirtimeControlAccSysCode = Convert.ToString(dr["AirtimeAccSysCode"] == DBNull.Value ? "" : dr["AirtimeAccSysCode"]);
                    mrr.AirtimeControlAccName = Convert.ToString(dr["AirTimeAccName"] == DBNull.Value ? "" : dr["AirTimeAccName"]);
                    mrr.UtilitiesAccUserCode = Convert.ToString(dr["UtilitiesAccCode"] == DBNull.Value ? "" : dr["UtilitiesAccCode"]);
                    mrr.UtilitiesAccSysCode = Convert.ToString(dr["UtilitiesAccSysCode"] == DBNull.Value ? "" : dr["UtilitiesAccSysCode"]);
                    mrr.UtilitiesAccName = Convert.ToString(dr["UtilitiesAccName"] == DBNull.Value ? "" : dr["UtilitiesAccName"]);

                    // DBNull is replaced by the string "0", which Convert.ToDecimal parses to 0; a
                    // stored 2500 reads as 2500m.
                    mrr.MaxAmount = Convert.ToDecimal(dr["MaxAmount"] == DBNull.Value ? "0" : dr["MaxAmount"]);
                    mrr.MNOOperatorCharge = Convert.ToDecimal(dr["MNOOperatorCharge"] == DBNull.Value ? "0" : dr["MNOOperatorCharge"]);
                    mrr.MNOChargeBelowAmount = Convert.ToDecimal(dr["MNOChargeBelowAmount"] == DBNull.Value ? "0" : dr["MNOChargeBelowAmount"]);
                    mrr.MinAmount = Convert.ToDecimal(dr["MinAmount"] == DBNull.Value ? "0" : dr["MinAmount"]);

                    // Only the B2CSettings branch can return a non-zero value here; the other
                    // branch selects a literal 0.
                    mrr.MaxAllowedPerDayAmount = Convert.ToDecimal(dr["MaxAllowedPerDayAmount"] == DBNull.Value ? "0" : dr["MaxAllowedPerDayAmount"]);

                    mData.Add(mrr);
                }
                return mData;
            }
        }

        /// <summary>
        /// Inserts eight columns. The vendor, expenses, utilities and float accounts and
        /// MaxAllowedPerDayAmount are left out of the INSERT. The returned value is what
        /// mDAL.ExecuteQuery reports.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string p = "INSERT INTO Main.B2CSettings(ClassCode,B2CUtilityAcc,SaccoCommissionAcc,MaxAmount,MNOOperatorCharge,MNOChargeBelowAmount,MinAmount,AirtimeControlAcc)VALUES(";

            p += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            p += string.IsNullOrWhiteSpace(B2CUtilityAcc) ? "NULL," : "'" + Utils.ReplaceChars(B2CUtilityAcc) + "',";
            p += string.IsNullOrWhiteSpace(SaccoCommissionAcc) ? "NULL," : "'" + Utils.ReplaceChars(SaccoCommissionAcc) + "',";
            // The four amounts are appended unquoted from decimal.ToString(), so a MaxAmount of
            // 1500.50 becomes the SQL number 1500.50.
            p += MaxAmount.ToString() + ",";
            p += MNOOperatorCharge.ToString() + ",";
            p += MNOChargeBelowAmount.ToString() + ",";
            p += MinAmount.ToString() + ",";
            p += string.IsNullOrWhiteSpace(AirtimeControlAcc) ? "NULL)" : "'" + Utils.ReplaceChars(AirtimeControlAcc) + "')";

            return mDAL.ExecuteQuery(p);
        }

        /// <summary>
        /// Overwrites the same eight columns on rows whose ToSetUniqueRef equals Ref. A blank
        /// string property sets its column to NULL rather than leaving it unchanged. GetRecords
        /// maps no ToSetUniqueRef value into the object, so Ref comes from the caller.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string Ref)
        {
            string p = " UPDATE Main.B2CSettings SET ";
            p += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            p += "B2CUtilityAcc=" + (string.IsNullOrWhiteSpace(B2CUtilityAcc) ? "NULL," : "'" + Utils.ReplaceChars(B2CUtilityAcc) + "',");
            p += "SaccoCommissionAcc=" + (string.IsNullOrWhiteSpace(SaccoCommissionAcc) ? "NULL," : "'" + Utils.ReplaceChars(SaccoCommissionAcc) + "',");
            p += "MaxAmount=" + MaxAmount.ToString() + ",";
            p += "MNOOperatorCharge=" + MNOOperatorCharge.ToString() + ",";
            p += "MNOChargeBelowAmount=" + MNOChargeBelowAmount.ToString() + ",";
            p += "MinAmount=" + MinAmount.ToString() + ",";
            // The last assignment has no trailing comma, so the WHERE clause follows directly.
            p += "AirtimeControlAcc=" + (string.IsNullOrWhiteSpace(AirtimeControlAcc) ? "NULL" : "'" + Utils.ReplaceChars(AirtimeControlAcc) + "'");
            // When no row has that reference, nothing is updated.
            p += " WHERE  ToSetUniqueRef='" + Utils.ReplaceChars(Ref) + "'";
            return mDAL.ExecuteQuery(p);
        }
    }
}
