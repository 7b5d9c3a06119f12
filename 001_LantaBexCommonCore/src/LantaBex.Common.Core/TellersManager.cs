/*
 * Provides teller operations for one module, the ClassCode in the shared SaccoSettings. These
 * cover reading a teller's group and summary, numbering teller documents and ledger entries,
 * working out withdrawal charges and approval flags, totalling a teller's day, and opening a
 * teller day. Every method runs its SQL through the single DAL given to the constructor. Table
 * names are built from a passed database name, the latest database in the settings, or the fixed
 * Main schema. StartTellerDay resets the teller's DocLastValue counter, which
 * GenerateNewTellerDocumentNumber reads and adds one to, so document numbering restarts when a new
 * day is opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System.Globalization;

namespace LantaBex.Common.Core
{
    public class TellersManager
    {
        private SaccoSettings _saccoSettings = null;
        private ServerDateTime _serverDateTime = null;
        private DAL _mDAL = null;

        /// <summary>
        /// Financial periods list handed on to the Accounting and MembersAccountsManager instances
        /// this class creates.
        /// </summary>
        private List<FinancialYearsAndMonths> _AllFinPeriods = null;
        public TellersManager(DAL mDAL, SaccoSettings saccoSettings, ServerDateTime serverDateTime, List<FinancialYearsAndMonths> ListOfAllFinancialPeriods)
        {
            this._saccoSettings = saccoSettings;
            this._serverDateTime = serverDateTime;
            this._mDAL = mDAL;
            this._AllFinPeriods = ListOfAllFinancialPeriods;
        }

        /// <summary>
        /// Returns the other tellers in the current module that share this teller's
        /// TreasuryAccount, with full name and account name; the requesting teller is excluded by
        /// UserName. Throws when the teller is unknown, has no AccountCode, or has no other teller
        /// in its group.
        /// </summary>
        public DataTable GetTellersInTellerGroup(string TellerName)
        {
            Teller ThisTeller = new Teller().GetRecords(_mDAL, TellerName).SingleOrDefault();

            if (ThisTeller == null)
                throw new LantaBexException("Invalid Teller Record");

            if (ThisTeller.AccountCode == null)
                throw new LantaBexException("Invalid Teller Record");

            string Sql_Check = "SELECT C.UserFullNames,A.UserName AS TellerName,A.AccountCode,B.AccountName FROM Main.Cashiers A "+
                              "LEFT JOIN Main.AccountsList B ON A.AccountCode=B.UserCode AND A.ModuleName=B.ClassCode "+
                              "LEFT JOIN Main.UManUsers C ON A.UserName=C.UserName AND A.ModuleName=C.ModuleName "+
                              "WHERE A.ModuleName='" + Utils.ReplaceChars(_saccoSettings.ClassCode) + "' AND A.UserName<>'" + Utils.ReplaceChars(ThisTeller.UserName) + "' AND A.TreasuryAccount='" + Utils.ReplaceChars(ThisTeller.TreasuryAccount) + "' AND A.ModuleName='" + Utils.ReplaceChars(_saccoSettings.ClassCode) + "'";

            using (DataTable TellersTable = _mDAL.GetRecordsAsDataTable(Sql_Check))
            {
                if (TellersTable.Rows.Count < 1)
                    throw new LantaBexException("Teller group records not found");

                return TellersTable;
            }
        }

        /// <summary>
        /// Returns the teller's Cashiers row with display fields added. Balance is read from the
        /// chartAccounts column named after _saccoSettings.LatestPeriodName, so the figure always
        /// follows the latest period. Throws when no row matches the teller in the current module.
        /// </summary>
        public DataTable GetTellerSummary(string TellerName)
        {
                string Sql_Check = "SELECT '" + _saccoSettings.CurrencySymbol + "' AS CurrencySymbol,'" + _serverDateTime.TimeInMySQLFormat + "' AS AsAtTime,'" + _saccoSettings.DefaultCurrDateInUserFormat + "' AS AsAtDateInUser,D.AccountName AS TellerAccountName,E.AccountName AS TreasuryAccountName,C.UserFullNames,A.*,B." + _saccoSettings.LatestPeriodName + " AS Balance FROM Main.Cashiers A LEFT JOIN Main.UManUsers C ON A.UserName=C.UserName AND A.ModuleName=C.ModuleName LEFT JOIN Main.AccountsList D ON A.ModuleName=D.ClassCode AND A.AccountCode=D.UserCode LEFT JOIN " + _saccoSettings.LatestDB + ".chartAccounts B ON D.sysCode=B.SubOf LEFT JOIN Main.AccountsList E ON A.ModuleName=E.ClassCode AND A.TreasuryAccount=E.UserCode WHERE A.UserName='" + Utils.ReplaceChars(TellerName) + "' AND A.ModuleName='" + Utils.ReplaceChars(_saccoSettings.ClassCode) + "'";

                using (DataTable SummaryTable = _mDAL.GetRecordsAsDataTable(Sql_Check))
                {
                    if (SummaryTable.Rows.Count < 1)
                        throw new LantaBexException("Teller record not found");

                    return SummaryTable;
                }
        }

        /// <summary>
        /// Joins user ID, server month and day, teller RecID, a random part and DocLastValue + 1.
        /// For example, UsrId 7 on the 5th of March with RecID 12, random 87 and DocLastValue 41
        /// gives 0070305-12-087-0042. The teller's DocLastValue itself is not changed here.
        /// </summary>
        public string GenerateNewTellerDocumentNumber(Teller teller)
        {
            // The root account is refused outright, compared ignoring case.
            if (Utils.EqualsIgnoreCase(teller.UserName, "root"))
                throw new LantaBexException("Failed to generate Teller Doc No for User 'root'");

            UManUsers thisUser = (new UManUsers().GetRecords(_mDAL, teller.UserName, _saccoSettings.ClassCode, true)).SingleOrDefault();

            string xUserID = thisUser.UsrId;
            if (Utils.StringIsNullOrWhiteSpace(xUserID))
                throw new LantaBexException("Failed to generate Teller Doc No for User '" + teller.UserName + "'");

            // Padding only lengthens short IDs, so an ID longer than three characters is kept
            // whole.
            while (xUserID.Length < 3)
            {
                xUserID = "0" + xUserID;
            }

            // DocLastValue must parse as an integer. A value of 9999 gives 10000, five digits,
            // because padding only adds zeros.
            string LastValue = (Convert.ToInt32(teller.DocLastValue) + 1).ToString();
            while (LastValue.Length < 4)
                LastValue = "0" + LastValue;

            DateTime TodaysDate = System.DateTime.ParseExact(_serverDateTime.DateInMySQLFormat, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            string xMonth = TodaysDate.Month.ToString();

            if (xMonth.Length == 1)
                xMonth = "0" + xMonth;

            string xDay = TodaysDate.Day.ToString();

            if (xDay.Length == 1)
                xDay = "0" + xDay;

            // The generator is seeded with the current second of the local clock. The product is
            // rounded into the range 0 to 1000, and 1000 yields four digits.
            string R = Convert.ToInt32(new Random(DateTime.Now.Second).NextDouble() * 1000).ToString();
            while (R.Length < 3)
                R = "0" + R;

            LastValue = xUserID + xMonth + xDay + "-" + teller.RecID + "-" + R + "-" + LastValue;

            return LastValue;
        }

        /// <summary>
        /// Returns one more than the highest numeric EntryNumber this teller has in the period's
        /// TellerTransactions table, whose name is built by appending PeriodCode. With no rows, MAX
        /// yields NULL, which is treated as 0, so the first entry is 1.
        /// </summary>
        public string GenerateNewTellerEntryNo(string DBName,string PeriodCode, string TellerName)
        {
            string NewEntryNum = "1";
            string LastEntry = @"SELECT MAX(CAST(EntryNumber AS UNSIGNED)) AS LastNum FROM " +DBName+ ".TellerTransactions" + PeriodCode + " WHERE TellerName='" + Utils.ReplaceChars(TellerName) + "'";

            DataTable mTable = null;

            mTable = _mDAL.GetRecordsAsDataTable(LastEntry);

            if (mTable.Rows.Count > 0)
            {
                NewEntryNum = Convert.ToString(Convert.ToInt32(mTable.Rows[0]["LastNum"] == DBNull.Value ? "0" : mTable.Rows[0]["LastNum"]) + 1);
            }

            return NewEntryNum;
        }

        /// <summary>
        /// Uses the same rule as the teller entry number, but over the whole TreasuryTransactions
        /// table of DBName with no teller filter.
        /// </summary>
        public string GenerateNewTreasuryEntryNo(string DBName)
        {
            string NewEntryNum = "1";
            string LastEntry = @"SELECT MAX(CAST(EntryNumber AS UNSIGNED)) AS LastNum FROM " + DBName + ".TreasuryTransactions";

            DataTable mTable = null;

            mTable = _mDAL.GetRecordsAsDataTable(LastEntry);

            if (mTable.Rows.Count > 0)
            {
                NewEntryNum = Convert.ToString(Convert.ToInt32(mTable.Rows[0]["LastNum"] == DBNull.Value ? "0" : mTable.Rows[0]["LastNum"]) + 1);
            }

            return NewEntryNum;
        }

        /// <summary>
        /// Only CASH_WITHDRAWAL produces anything. Any other type returns an empty charge list with
        /// both flags false.
        /// </summary>
        public TellerTransactionCharges GetTellerTransactionCharges(string CustomerAccout, string TransactionType, decimal TransAmount,Teller teller)
        {
            TellerTransactionCharges charges = new TellerTransactionCharges();
            charges.ChargeDetails = new List<TransactionChargeDetail>();

            if (Utils.EqualsIgnoreCase(TransactionType, TellerCashTransactionTypes.CASH_WITHDRAWAL))
            {
                MembersAccountsManager mMembersAccountsManager = new MembersAccountsManager(_mDAL, _saccoSettings, this._serverDateTime, _AllFinPeriods);

                // A non-savings account gets the non-customer authorization flag and no charge
                // details.
                if (mMembersAccountsManager.IsSavingsCustomerAccount(CustomerAccout) == false)
                {
                    charges.TransactionRequiresAuthorization_NonCustomerAccount = true;
                    return charges;
                }
                else
                {
                    //** Getting Savings detailed account ***
                    DetailedCustomerAccount SavingsDetailedAccount = mMembersAccountsManager.GetDetailedCustomerAccount(CustomerAccout);

                    // If the detailed account has no member account or account number, the result
                    // stays empty with no flags set.
                    if (SavingsDetailedAccount.MemberAcc != null)
                    {
                        if (SavingsDetailedAccount.MemberAcc.AccountNo != null)
                        {
                            // get log of charges
                            WithdrawalCharges mWithdrawalChargeLog = new WithdrawalCharges();
                            // Every withdrawal charge set up for the account's type is copied as a
                            // detail line with its amount converted to decimal, so the charges do
                            // not depend on TransAmount.
                            foreach (WithdrawalCharges charged in mWithdrawalChargeLog.GetRecords(_mDAL,SavingsDetailedAccount.MemberAcc.TypeOfAccountCode))
                            {
                                TransactionChargeDetail ChargeDetail = new TransactionChargeDetail();

                                ChargeDetail.AccountName = charged.AccountName;
                                ChargeDetail.AccountNo = charged.GL_Account;
                                ChargeDetail.Amount = Convert.ToDecimal(charged.Charge_Amount);
                                ChargeDetail.Description = charged.ChargeDescription;

                                charges.ChargeDetails.Add(ChargeDetail);
                            }


                            TypesOfMemberAccounts mTypesOfAcc = (new TypesOfMemberAccounts().GetRecords(_mDAL, null, SavingsDetailedAccount.MemberAcc.TypeOfAccountCode, SavingsDetailedAccount.MemberAcc.ClassCode)).SingleOrDefault();

                            // The test is strictly greater than. With MaxAmtPayable 50000, a
                            // withdrawal of 50000 needs no approval, but 50000.01 sets the flag.
                            if (TransAmount > Convert.ToDecimal(teller.MaxAmtPayable))
                                charges.TransactionRequiresAuthorization_MaxTellerPayable = true;

                        }
                    }
                }
            }

            return charges;
        }

        /// <summary>
        /// Sums one day's movements on the teller's ledger account across the period's Transactions
        /// and OtherTransactions tables, counting debits as receipts and credits as payments.
        /// Balance brought forward rows in OtherTransactions are left out, so the opening balance
        /// is not counted as a receipt.
        /// </summary>
        public void GetTellerTotalPaymentsAndReceipts(string DBName, string PeriodCode, Teller teller, string DateInUser, out decimal TotalPayments, out decimal TotalReceipts)
        {
            TotalPayments = 0;
            TotalReceipts = 0;
            string SQLDate = Utils.ConvertUserDateToMySQL(DateInUser);

            Account TellerAccount = new Account().GetAccount(_mDAL, teller.AccountCode, _saccoSettings.ClassCode);

            if (TellerAccount == null)
                throw new LantaBexException("Invalid Teller Account");

            string Sql_Check = "SELECT SUM(Debit) AS Receipts,SUM(Credit) AS Payments FROM (SELECT Debit,Credit FROM " + DBName + ".Transactions" + PeriodCode + " WHERE SysCode='" + Utils.ReplaceChars(TellerAccount.AccountSysCode) +
                                "' AND Day='" + Utils.ReplaceChars(SQLDate) +
                                "' UNION ALL SELECT Debit,Credit FROM " + DBName + ".OtherTransactions" + PeriodCode + " WHERE SysCode='" + Utils.ReplaceChars(TellerAccount.AccountSysCode) +
                                "' AND Day='" + Utils.ReplaceChars(SQLDate) + "' AND AccountName != 'BALANCE BROUGHT FORWARD (b/f)') F ";

            using (DataTable TellerTotalsTable = _mDAL.GetRecordsAsDataTable(Sql_Check))
            {
                if (TellerTotalsTable.Rows.Count > 0)
                {
                    // SUM over no rows returns NULL, which is read here as 0, so a day with no
                    // activity gives 0 for both totals.
                    TotalReceipts = Convert.ToDecimal(TellerTotalsTable.Rows[0]["Receipts"] == DBNull.Value ? 0 : TellerTotalsTable.Rows[0]["Receipts"]);
                    TotalPayments = Convert.ToDecimal(TellerTotalsTable.Rows[0]["Payments"] == DBNull.Value ? 0 : TellerTotalsTable.Rows[0]["Payments"]);
                }
            }
        }

        /// <summary>
        /// Opens the teller's day inside the caller's transaction by creating today's
        /// EODTellerReconciliation row. Calling it again on a day that is already open changes
        /// nothing.
        /// </summary>
        public void StartTellerDay(Teller teller)
        {
            if (_mDAL.GetTransaction() == null)
                throw new LantaBexException("Function must be called in SQL Transaction");

            DataTable mTable = null;
            //*** Making that previous EODs have been closed ***

            mTable = _mDAL.GetRecordsAsDataTable("SELECT TellerName FROM " + _saccoSettings.LatestDB + ".EODTellerReconciliation WHERE TellerName='" + Utils.ReplaceChars(teller.UserName) + "' AND TellerAccount='" + Utils.ReplaceChars(teller.AccountCode) + "' AND EOD_Date<>'" + Utils.ReplaceChars(_serverDateTime.DateInMySQLFormat) + "' AND Posted='No'");

            if (mTable.Rows.Count > 0)
                throw new LantaBexException("The Previous day has to be closed before proceeding");

            mTable.Clear();

            // Today's row decides the outcome. Posted as YES means the day is closed and the
            // method throws; a row that is present but unposted makes it return without writing.
            mTable = _mDAL.GetRecordsAsDataTable("SELECT Posted FROM " + _saccoSettings.LatestDB + ".EODTellerReconciliation WHERE TellerName='" + Utils.ReplaceChars(teller.UserName) + "' AND TellerAccount='" + Utils.ReplaceChars(teller.AccountCode) + "' AND EOD_Date='" + Utils.ReplaceChars(_serverDateTime.DateInMySQLFormat) + "'");

            if (mTable.Rows.Count > 0)
            {
                if (Utils.EqualsIgnoreCase(Convert.ToString(mTable.Rows[0]["Posted"] == DBNull.Value ? "" : mTable.Rows[0]["Posted"]), "YES"))
                    throw new LantaBexException("Day is already closed");
            }
            else
            {
                EODTellerReconciliation eod = new EODTellerReconciliation();
                eod.TellerName = teller.UserName;
                eod.ModuleName = _saccoSettings.ClassCode;
                eod.TellerAccount = teller.AccountCode;
                // The opening balance is the teller account's balance at the moment the day is
                // opened.
                eod.Bal_BF = new Accounting(_mDAL,this._saccoSettings,_serverDateTime,_AllFinPeriods,null).GetAccountBalance(teller.AccountCode);
                eod.EOD_Date = _serverDateTime.DateInMySQLFormat;
                eod.Posted = "No";
                eod.SaveAsNew(_mDAL, _saccoSettings.LatestDB);

                // Resetting DocLastValue to 0 makes the day's first document number end in 0001.
                // The update matches on UserName alone, so it applies in every module.
                _mDAL.ExecuteQuery("UPDATE Main.Cashiers SET DocLastValue=0 WHERE UserName='" + Utils.ReplaceChars(teller.UserName) + "'"); 
            }


            return;
        }

    }
}
