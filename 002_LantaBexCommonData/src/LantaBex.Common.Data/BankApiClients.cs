/*
 * Reads and writes rows of Main.BankApiClients. Each row holds a client ID and password, a class
 * code, deposit and withdrawal accounts, amount limits and allow switches. GetRecords selects rows
 * that have a bank name, optionally narrowed by bank name and client ID, and maps each column to a
 * string property with DBNull read as "". SaveAsNew inserts an instance's values and SaveAsEdit
 * overwrites rows matching a bank name; both send blank properties as NULL. Every property, amount
 * limits included, is a string, so values pass between the table and callers as text with no
 * numeric parsing here.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

#endregion

namespace LantaBex.Common.Data
{
    public class BankApiClients
    {
        public string BankName { get; set; }
        public string ClientID { get; set; }
        public string ClientPassword { get; set; }
        public string ClassCode { get; set; }
        public string DepositsAccount { get; set; }
        public string WithdrawalAccount { get; set; }
        /// <summary>
        /// The limits are kept as text. A NULL reads back as "", and a blank value is saved as
        /// NULL, so an unset limit keeps round-tripping as NULL.
        /// </summary>
        public string MaxDepositAmount { get; set; }
        public string MaxDepositAmountPerDay { get; set; }
        public string MaxWithdrawalAmountPerDay { get; set; }
        public string MaxDepositAmountPerSession { get; set; }
        public string MaxWithdrawalAmountPerSession { get; set; }
        public string AllowDeposits { get; set; }
        public string AllowWithdrawals { get; set; }
        /// <summary>
        /// Only GetRecords sets this; neither save writes the BankSaccoCode column.
        /// </summary>
        public string BankSaccoCode { get; set; }

        public BankApiClients()
        {
        }

        /// <summary>
        /// Uses none of the instance's own values. The client_name argument is matched against the
        /// ClientID column, not against a name column.
        /// </summary>
        public List<BankApiClients> GetRecords(DAL mDAL,string bankName,string client_name)
        {
            // The base condition BankName IS NOT NULL lets each optional filter be appended with
            // AND. Rows without a bank name are never returned.
            string p = "SELECT BankSaccoCode,BankName,ClientID,ClientPassword,ClassCode,DepositsAccount,WithdrawalAccount,MaxDepositAmount,MaxDepositAmountPerDay,MaxWithdrawalAmountPerDay,MaxDepositAmountPerSession,MaxWithdrawalAmountPerSession,AllowDeposits,AllowWithdrawals FROM Main.BankApiClients WHERE BankName IS NOT NULL ";

            // A blank bankName skips this filter. When both arguments are blank, every row with a
            // bank name is returned.
            if (!Utils.StringIsNullOrWhiteSpace(bankName))
            {
                p += " AND BankName='" + Utils.ReplaceChars(bankName) + "'";
            }

            // The two filters combine with AND, so with both set only rows matching that bank and
            // that client ID come back.
            if (!Utils.StringIsNullOrWhiteSpace(client_name))
            {
                p += " AND ClientID='" + Utils.ReplaceChars(client_name) + "'";
            }

            // The DataTable is disposed once the list is built. When no row matches, the list is
            // empty.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(p))
            {
                List<BankApiClients> mData = new List<BankApiClients>();
                foreach (DataRow dr in dt.Rows)
                {
                    BankApiClients mix = new BankApiClients();
                    mix.BankSaccoCode = Convert.ToString(dr["BankSaccoCode"] == DBNull.Value ? "" : dr["BankSaccoCode"]);
                    mix.BankName = Convert.ToString(dr["BankName"] == DBNull.Value ? "" : dr["BankName"]);
                    mix.ClientID = Convert.ToString(dr["ClientID"] == DBNull.Value ? "" : dr["ClientID"]);
                    mix.ClientPassword = Convert.ToString(dr["ClientPassword"] == DBNull.Value ? "" : dr["ClientPassword"]);
                    mix.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    mix.DepositsAccount = Convert.ToString(dr["DepositsAccount"] == DBNull.Value ? "" : dr["DepositsAccount"]);
                    mix.WithdrawalAccount = Convert.ToString(dr["WithdrawalAccount"] == DBNull.Value ? "" : dr["WithdrawalAccount"]);
                    mix.MaxDepositAmount = Convert.ToString(dr["MaxDepositAmount"] == DBNull.Value ? "" : dr["MaxDepositAmount"]);
                    mix.MaxDepositAmountPerDay = Convert.ToString(dr["MaxDepositAmountPerDay"] == DBNull.Value ? "" : dr["MaxDepositAmountPerDay"]);
                    mix.MaxWithdrawalAmountPerDay = Convert.ToString(dr["MaxWithdrawalAmountPerDay"] == DBNull.Value ? "" : dr["MaxWithdrawalAmountPerDay"]);
                    mix.MaxDepositAmountPerSession = Convert.ToString(dr["MaxDepositAmountPerSession"] == DBNull.Value ? "" : dr["MaxDepositAmountPerSession"]);
                    mix.MaxWithdrawalAmountPerSession = Convert.ToString(dr["MaxWithdrawalAmountPerSession"] == DBNull.Value ? "" : dr["MaxWithdrawalAmountPerSession"]);
                    mix.AllowDeposits = Convert.ToString(dr["AllowDeposits"] == DBNull.Value ? "" : dr["AllowDeposits"]);
                    mix.AllowWithdrawals = Convert.ToString(dr["AllowWithdrawals"] == DBNull.Value ? "" : dr["AllowWithdrawals"]);
                    mData.Add(mix);
                }
                return mData;
            }
        }

        /// <summary>
        /// Lists thirteen columns. The values below are appended in the same order, so a column
        /// added to the list needs its value added at the matching position.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string p = "INSERT INTO Main.BankApiClients(BankName,ClientID,ClientPassword,ClassCode,DepositsAccount,WithdrawalAccount,MaxDepositAmount,MaxDepositAmountPerDay,MaxWithdrawalAmountPerDay,MaxDepositAmountPerSession,MaxWithdrawalAmountPerSession,AllowDeposits,AllowWithdrawals)VALUES(";

            p += string.IsNullOrWhiteSpace(BankName) ? "NULL," : "'" + Utils.ReplaceChars(BankName) + "',";
            p += string.IsNullOrWhiteSpace(ClientID) ? "NULL," : "'" + Utils.ReplaceChars(ClientID) + "',";
            p += string.IsNullOrWhiteSpace(ClientPassword) ? "NULL," : "'" + Utils.ReplaceChars(ClientPassword) + "',";
            p += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            p += string.IsNullOrWhiteSpace(DepositsAccount) ? "NULL," : "'" + Utils.ReplaceChars(DepositsAccount) + "',";
            p += string.IsNullOrWhiteSpace(WithdrawalAccount) ? "NULL," : "'" + Utils.ReplaceChars(WithdrawalAccount) + "',";
            // The limits are quoted as strings because they are held as text; "5000" is sent as
            // '5000'.
            p += string.IsNullOrWhiteSpace(MaxDepositAmount) ? "NULL," : "'" + Utils.ReplaceChars(MaxDepositAmount) + "',";
            p += string.IsNullOrWhiteSpace(MaxDepositAmountPerDay) ? "NULL," : "'" + Utils.ReplaceChars(MaxDepositAmountPerDay) + "',";
            p += string.IsNullOrWhiteSpace(MaxWithdrawalAmountPerDay) ? "NULL," : "'" + Utils.ReplaceChars(MaxWithdrawalAmountPerDay) + "',";
            p += string.IsNullOrWhiteSpace(MaxDepositAmountPerSession) ? "NULL," : "'" + Utils.ReplaceChars(MaxDepositAmountPerSession) + "',";
            p += string.IsNullOrWhiteSpace(MaxWithdrawalAmountPerSession) ? "NULL," : "'" + Utils.ReplaceChars(MaxWithdrawalAmountPerSession) + "',";
            p += string.IsNullOrWhiteSpace(AllowDeposits) ? "NULL," : "'" + Utils.ReplaceChars(AllowDeposits) + "',";
            // The last value closes the VALUES list with ")" instead of ",".
            p += string.IsNullOrWhiteSpace(AllowWithdrawals) ? "NULL)" : "'" + Utils.ReplaceChars(AllowWithdrawals) + "')";

            return mDAL.ExecuteQuery(p);
        }

        /// <summary>
        /// Updates every row whose BankName equals RefBankName and overwrites all thirteen columns,
        /// BankName included. To rename a bank, pass the old name as RefBankName and put the new
        /// one in BankName. Rows sharing that bank name all receive the same values.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefBankName)
        {
            string p = " UPDATE Main.BankApiClients SET ";
            p += "BankName=" + (string.IsNullOrWhiteSpace(BankName) ? "NULL," : "'" + Utils.ReplaceChars(BankName) + "',");
            p += "ClientID=" + (string.IsNullOrWhiteSpace(ClientID) ? "NULL," : "'" + Utils.ReplaceChars(ClientID) + "',");
            p += "ClientPassword=" + (string.IsNullOrWhiteSpace(ClientPassword) ? "NULL," : "'" + Utils.ReplaceChars(ClientPassword) + "',");
            p += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            p += "DepositsAccount=" + (string.IsNullOrWhiteSpace(DepositsAccount) ? "NULL," : "'" + Utils.ReplaceChars(DepositsAccount) + "',");
            p += "WithdrawalAccount=" + (string.IsNullOrWhiteSpace(WithdrawalAccount) ? "NULL," : "'" + Utils.ReplaceChars(WithdrawalAccount) + "',");
            p += "MaxDepositAmount=" + (string.IsNullOrWhiteSpace(MaxDepositAmount) ? "NULL," : "'" + Utils.ReplaceChars(MaxDepositAmount) + "',");
            p += "MaxDepositAmountPerDay=" + (string.IsNullOrWhiteSpace(MaxDepositAmountPerDay) ? "NULL," : "'" + Utils.ReplaceChars(MaxDepositAmountPerDay) + "',");
            p += "MaxWithdrawalAmountPerDay=" + (string.IsNullOrWhiteSpace(MaxWithdrawalAmountPerDay) ? "NULL," : "'" + Utils.ReplaceChars(MaxWithdrawalAmountPerDay) + "',");
            p += "MaxDepositAmountPerSession=" + (string.IsNullOrWhiteSpace(MaxDepositAmountPerSession) ? "NULL," : "'" + Utils.ReplaceChars(MaxDepositAmountPerSession) + "',");
            p += "MaxWithdrawalAmountPerSession=" + (string.IsNullOrWhiteSpace(MaxWithdrawalAmountPerSession) ? "NULL," : "'" + Utils.ReplaceChars(MaxWithdrawalAmountPerSession) + "',");
            p += "AllowDeposits=" + (string.IsNullOrWhiteSpace(AllowDeposits) ? "NULL," : "'" + Utils.ReplaceChars(AllowDeposits) + "',");
            // The last assignment has no trailing comma, so the WHERE clause follows directly.
            p += "AllowWithdrawals=" + (string.IsNullOrWhiteSpace(AllowWithdrawals) ? "NULL" : "'" + Utils.ReplaceChars(AllowWithdrawals) + "'");
            p += " WHERE BankName ='" + Utils.ReplaceChars(RefBankName) + "'";
            // Returns whatever mDAL.ExecuteQuery reports for the UPDATE.
            return mDAL.ExecuteQuery(p);
        }
    }
}
