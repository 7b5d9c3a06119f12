/*
 * Reads, inserts and updates rows of the Main.TypesOfMemberAccounts table, each row holding the
 * limits, charges, tax and interest settings of one member account type. GetRecords builds a
 * SELECT with optional filters and runs it through the DAL passed in. It turns each returned row
 * into an object whose text fields use "" for database NULL and whose flags are worked out from
 * the row. SaveAsNew and SaveAsEdit go the other way: they write the object's string properties
 * into an INSERT or UPDATE statement, where a blank property becomes SQL NULL and every other
 * value is quoted after passing through Utils.ReplaceChars. No state is shared between calls
 * beyond the properties of the instance being saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One account type record. GetRecords fills a list of these from the database; SaveAsNew and
    /// SaveAsEdit write one instance's string properties back. Every setting is held as text, so
    /// callers must parse amounts, rates and day counts themselves. The Boolean flags are only set
    /// by GetRecords, and neither save method writes them.
    /// </summary>
    public class TypesOfMemberAccounts
    {
        #region Constructors

        /// <summary>
        /// GetRecords calls this once per result row. All string properties start as null, and both
        /// save methods treat null the same as blank and write NULL.
        /// </summary>
        public TypesOfMemberAccounts()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Compared case-insensitively against the Utils.ACC_TYPE_* constants in GetRecords to set
        /// the four Is...Account flags. On the platforms picked out in GetRecords, the exact value
        /// 'Savings Accounts' also decides the mobile withdraw and deposit columns.
        /// </summary>
        public string AccType { get; set; }

        /// <summary>
        /// GetRecords only returns rows where this column is not NULL. With ClassCode it is also
        /// used to match the AccountsList row that supplies AccountName.
        /// </summary>
        public string AccountCode { get; set; }

        /// <summary>
        /// Like the other amount and limit fields, this is stored as text. A row holding NULL reads
        /// back as "", and "" or whitespace is saved as NULL, so an empty value survives a read and
        /// save round trip.
        /// </summary>
        public string MinimumBalance { get; set; }

        public string MinimumWithdrawal { get; set; }

        public string MinimumDeposit { get; set; }

        public string WithdrawalLimit { get; set; }

        public string MinimumAmountToReceiveInterest { get; set; }

        public string MinimumNumberofMembersPerAcc { get; set; }

        public string MaximumNumberofMembersPerAcc { get; set; }

        public string WithdrawalInterval { get; set; }

        public string MinimumDaysBeforeWithdrawal { get; set; }

        public string DaysOfNonOperationBeforeDeclaredDormant { get; set; }

        public string Charges_WithdrawalBeforeMaturityDate_ChargeAmount { get; set; }

        public string Charges_WithdrawalBeforeMaturityDate_GL_Account { get; set; }

        public string Charges_WithdrawalOverLimit_ChargeAmount { get; set; }

        public string Charges_WithdrawalOverLimit_GL_Account { get; set; }

        public string Charges_ClosingAnAccount_ChargeAmount { get; set; }

        public string Charges_ClosingAnAccount_GL_Account { get; set; }

        public string Charges_LostPassBookReplacement_ChargeAmount { get; set; }

        public string Charges_LostPassBookReplacement_GL_Account { get; set; }

        public string Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount { get; set; }

        public string Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account { get; set; }

        public string Charges_InterestProcessingFees_ChargeAmount { get; set; }

        public string Charges_InterestProcessingFees_GL_Account { get; set; }

        public string TaxOnInterest_Rate { get; set; }

        public string TaxOnInterest_GL_Account { get; set; }

        public string InterestRecievable_Rate { get; set; }

        public string InterestRecievable_GL_Account { get; set; }

        /// <summary>
        /// SaveAsEdit locates rows by its RefClassCode argument, not by this property, so this
        /// value can be changed by an edit. GetRecords joins on it to find AccountName and can
        /// filter by it.
        /// </summary>
        public string ClassCode { get; set; }

        public string Charges_Ledger_Fees_GLAccount { get; set; }

        public string Charges_Ledger_Fees_Amount { get; set; }

        public string Withdrawal_For_The_Same_Day { get; set; }

        public string Withdrawal_Same_Day_GLAccount { get; set; }

        public string OverWithdrawalCharge { get; set; }

        public string OverWithdrawal_GLAccount { get; set; }

        /// <summary>
        /// Filled only by GetRecords from the LEFT JOINed Main.AccountsList row, and "" when no row
        /// matches. Neither save method writes it.
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// Set true by GetRecords when AccType equals Utils.ACC_TYPE_SAVINGS_ACCOUNTS, ignoring
        /// case. It is false on any instance built by the constructor.
        /// </summary>
        public Boolean IsSavingsAccount { get; private set; }

        public Boolean IsFixedDepositAccount { get; private set; }

        public Boolean IsCallDepositAccount { get; private set; }

        public Boolean IsMicroFinanceAccount { get; private set; }

        /// <summary>
        /// True only when the row's AccTypeClosed column reads "Y" in any case. A NULL column
        /// counts as "N".
        /// </summary>
        public Boolean AccTypeClosed { get; private set; }

        /// <summary>
        /// Unlike AccTypeClosed, a NULL column here counts as "Y", so this flag is true unless the
        /// column holds some other value.
        /// </summary>
        public Boolean IsVisibleOnMobile { get; private set; }

        public Boolean CanWithdrawOnMobile { get; private set; }

        public Boolean CanDepositOnMobile { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the account types that match every filter given; a null or whitespace filter is
        /// left out. With no filters it returns all rows that have an AccountCode, and if nothing
        /// matches it returns an empty list. The four mobile and closed columns come from the table
        /// itself, except on the platforms named by the Utils.bolIsSacco* flags, where they are
        /// computed in SQL.
        /// </summary>
        public List<TypesOfMemberAccounts> GetRecords(DAL mDAL, string accType = null, string accountCode = null, string classCode = null)
        {
            // The column list deliberately ends with ", " because the branch below appends the
            // last four columns, and every path must supply AccTypeClosed, IsVisibleOnMobile,
            // CanWithdrawOnMobile and CanDepositOnMobile for the row mapping further down to find
            // them.
            string strSqlQuery = "SELECT B.AccountName,A.AccType,A.AccountCode,A.MinimumBalance,A.MinimumWithdrawal,A.MinimumDeposit,A.WithdrawalLimit,A.MinimumAmountToReceiveInterest,A.MinimumNumberofMembersPerAcc,A.MaximumNumberofMembersPerAcc,A.WithdrawalInterval,A.MinimumDaysBeforeWithdrawal,A.DaysOfNonOperationBeforeDeclaredDormant,A.Charges_WithdrawalBeforeMaturityDate_ChargeAmount,A.Charges_WithdrawalBeforeMaturityDate_GL_Account,A.Charges_WithdrawalOverLimit_ChargeAmount,A.Charges_WithdrawalOverLimit_GL_Account,A.Charges_ClosingAnAccount_ChargeAmount,A.Charges_ClosingAnAccount_GL_Account,A.Charges_LostPassBookReplacement_ChargeAmount,A.Charges_LostPassBookReplacement_GL_Account,A.Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount,A.Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account,A.Charges_InterestProcessingFees_ChargeAmount,A.Charges_InterestProcessingFees_GL_Account,A.TaxOnInterest_Rate,A.TaxOnInterest_GL_Account,A.InterestRecievable_Rate,A.InterestRecievable_GL_Account,A.ClassCode,A.Charges_Ledger_Fees_GLAccount,A.Charges_Ledger_Fees_Amount,A.Withdrawal_For_The_Same_Day,A.Withdrawal_Same_Day_GLAccount,A.OverWithdrawalCharge,A.OverWithdrawal_GLAccount, ";
            // If any of these four flags is set, the four mobile and closed columns are produced
            // as constants and expressions rather than read from the table.
            if (Utils.bolIsSaccoIxberix || Utils.bolIsSaccoSyvevio || Utils.bolIsSaccoZendavio || Utils.bolIsSaccoFenmeza)
            {
                // Every type is reported as open and visible on mobile. Mobile withdraw and
                // deposit are 'Y' only where AccType is exactly 'Savings Accounts' in the SQL
                // comparison. For example, a 'Fixed Deposits' row gets CanWithdrawOnMobile = 'N',
                // which the mapping below turns into false.
                strSqlQuery = strSqlQuery + "'N' AS AccTypeClosed,'Y' AS IsVisibleOnMobile,IF(A.AccType='Savings Accounts','Y','N') AS CanWithdrawOnMobile,IF(A.AccType='Savings Accounts','Y','N') AS CanDepositOnMobile ";
            }
            else
            {
                // Reads the stored flags. NULLs here are given defaults during row mapping, not in
                // SQL.
                strSqlQuery = strSqlQuery + "A.AccTypeClosed,A.IsVisibleOnMobile,A.CanWithdrawOnMobile,A.CanDepositOnMobile ";
            }
            // The LEFT JOIN keeps an account type even when no AccountsList row has the same
            // ClassCode and UserCode equal to its AccountCode; in that case AccountName is NULL.
            // The WHERE clause is always present, so each optional filter below can begin with "
            // AND".
            strSqlQuery = strSqlQuery + " FROM Main.TypesOfMemberAccounts A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.AccountCode=B.UserCode WHERE A.AccountCode IS NOT NULL ";
            // Each filter value passes through Utils.ReplaceChars and is placed inside single
            // quotes as an exact match. Filters combine with AND, so giving both accType and
            // classCode returns only rows that match both.
            if (!string.IsNullOrWhiteSpace(accType))
            {
                strSqlQuery = strSqlQuery + " AND A.AccType='" + Utils.ReplaceChars(accType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(accountCode))
            {
                strSqlQuery = strSqlQuery + " AND A.AccountCode='" + Utils.ReplaceChars(accountCode) + "'";
            }
            if (!string.IsNullOrWhiteSpace(classCode))
            {
                strSqlQuery = strSqlQuery + " AND A.ClassCode='" + Utils.ReplaceChars(classCode) + "'";
            }

            // The DataTable is disposed when the using block ends. The objects in the list hold
            // only strings and Booleans copied out of it, so they stay usable afterwards.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strSqlQuery, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\TypesOfMemberAccounts.cs", 81))
            {
                // Starts empty, so a query that returns no rows gives back an empty list and never
                // null.
                List<TypesOfMemberAccounts> objList = new List<TypesOfMemberAccounts>();

                foreach (DataRow dr in dt.Rows)
                {
                    // Each row gets its own new instance; nothing carries over from the object
                    // GetRecords was called on.
                    TypesOfMemberAccounts obj = new TypesOfMemberAccounts();
                    // A DBNull column becomes "". Any other value is turned into a string by
                    // Convert.ToString, so numeric columns arrive as their text form and are not
                    // parsed.
                    obj.AccType = Convert.ToString(dr["AccType"] == DBNull.Value ? "" : dr["AccType"]);
                    obj.AccountCode = Convert.ToString(dr["AccountCode"] == DBNull.Value ? "" : dr["AccountCode"]);
                    obj.MinimumBalance = Convert.ToString(dr["MinimumBalance"] == DBNull.Value ? "" : dr["MinimumBalance"]);
                    obj.MinimumWithdrawal = Convert.ToString(dr["MinimumWithdrawal"] == DBNull.Value ? "" : dr["MinimumWithdrawal"]);
                    obj.MinimumDeposit = Convert.ToString(dr["MinimumDeposit"] == DBNull.Value ? "" : dr["MinimumDeposit"]);
                    obj.WithdrawalLimit = Convert.ToString(dr["WithdrawalLimit"] == DBNull.Value ? "" : dr["WithdrawalLimit"]);
                    obj.MinimumAmountToReceiveInterest = Convert.ToString(dr["MinimumAmountToReceiveInterest"] == DBNull.Value ? "" : dr["MinimumAmountToReceiveInterest"]);
                    obj.MinimumNumberofMembersPerAcc = Convert.ToString(dr["MinimumNumberofMembersPerAcc"] == DBNull.Value ? "" : dr["MinimumNumberofMembersPerAcc"]);
                    obj.MaximumNumberofMembersPerAcc = Convert.ToString(dr["MaximumNumberofMembersPerAcc"] == DBNull.Value ? "" : dr["MaximumNumberofMembersPerAcc"]);
                    obj.WithdrawalInterval = Convert.ToString(dr["WithdrawalInterval"] == DBNull.Value ? "" : dr["WithdrawalInterval"]);
                    obj.MinimumDaysBeforeWithdrawal = Convert.ToString(dr["MinimumDaysBeforeWithdrawal"] == DBNull.Value ? "" : dr["MinimumDaysBeforeWithdrawal"]);
                    obj.DaysOfNonOperationBeforeDeclaredDormant = Convert.ToString(dr["DaysOfNonOperationBeforeDeclaredDormant"] == DBNull.Value ? "" : dr["DaysOfNonOperationBeforeDeclaredDormant"]);
                    obj.Charges_WithdrawalBeforeMaturityDate_ChargeAmount = Convert.ToString(dr["Charges_WithdrawalBeforeMaturityDate_ChargeAmount"] == DBNull.Value ? "" : dr["Charges_WithdrawalBeforeMaturityDate_ChargeAmount"]);
                    obj.Charges_WithdrawalBeforeMaturityDate_GL_Account = Convert.ToString(dr["Charges_WithdrawalBeforeMaturityDate_GL_Account"] == DBNull.Value ? "" : dr["Charges_WithdrawalBeforeMaturityDate_GL_Account"]);
                    obj.Charges_WithdrawalOverLimit_ChargeAmount = Convert.ToString(dr["Charges_WithdrawalOverLimit_ChargeAmount"] == DBNull.Value ? "" : dr["Charges_WithdrawalOverLimit_ChargeAmount"]);
                    obj.Charges_WithdrawalOverLimit_GL_Account = Convert.ToString(dr["Charges_WithdrawalOverLimit_GL_Account"] == DBNull.Value ? "" : dr["Charges_WithdrawalOverLimit_GL_Account"]);
                    obj.Charges_ClosingAnAccount_ChargeAmount = Convert.ToString(dr["Charges_ClosingAnAccount_ChargeAmount"] == DBNull.Value ? "" : dr["Charges_ClosingAnAccount_ChargeAmount"]);
                    obj.Charges_ClosingAnAccount_GL_Account = Convert.ToString(dr["Charges_ClosingAnAccount_GL_Account"] == DBNull.Value ? "" : dr["Charges_ClosingAnAccount_GL_Account"]);
                    obj.Charges_LostPassBookReplacement_ChargeAmount = Convert.ToString(dr["Charges_LostPassBookReplacement_ChargeAmount"] == DBNull.Value ? "" : dr["Charges_LostPassBookReplacement_ChargeAmount"]);
                    obj.Charges_LostPassBookReplacement_GL_Account = Convert.ToString(dr["Charges_LostPassBookReplacement_GL_Account"] == DBNull.Value ? "" : dr["Charges_LostPassBookReplacement_GL_Account"]);
                    obj.Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount = Convert.ToString(dr["Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount"] == DBNull.Value ? "" : dr["Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount"]);
                    obj.Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account = Convert.ToString(dr["Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account"] == DBNull.Value ? "" : dr["Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account"]);
                    obj.Charges_InterestProcessingFees_ChargeAmount = Convert.ToString(dr["Charges_InterestProcessingFees_ChargeAmount"] == DBNull.Value ? "" : dr["Charges_InterestProcessingFees_ChargeAmount"]);
                    obj.Charges_InterestProcessingFees_GL_Account = Convert.ToString(dr["Charges_InterestProcessingFees_GL_Account"] == DBNull.Value ? "" : dr["Charges_InterestProcessingFees_GL_Account"]);
                    obj.TaxOnInterest_Rate = Convert.ToString(dr["TaxOnInterest_Rate"] == DBNull.Value ? "" : dr["TaxOnInterest_Rate"]);
                    obj.TaxOnInterest_GL_Account = Convert.ToString(dr["TaxOnInterest_GL_Account"] == DBNull.Value ? "" : dr["TaxOnInterest_GL_Account"]);
                    obj.InterestRecievable_Rate = Convert.ToString(dr["InterestRecievable_Rate"] == DBNull.Value ? "" : dr["InterestRecievable_Rate"]);
                    obj.InterestRecievable_GL_Account = Convert.ToString(dr["InterestRecievable_GL_Account"] == DBNull.Value ? "" : dr["InterestRecievable_GL_Account"]);
                    obj.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    obj.Charges_Ledger_Fees_GLAccount = Convert.ToString(dr["Charges_Ledger_Fees_GLAccount"] == DBNull.Value ? "" : dr["Charges_Ledger_Fees_GLAccount"]);
                    obj.Charges_Ledger_Fees_Amount = Convert.ToString(dr["Charges_Ledger_Fees_Amount"] == DBNull.Value ? "" : dr["Charges_Ledger_Fees_Amount"]);
                    obj.Withdrawal_For_The_Same_Day = Convert.ToString(dr["Withdrawal_For_The_Same_Day"] == DBNull.Value ? "" : dr["Withdrawal_For_The_Same_Day"]);
                    obj.Withdrawal_Same_Day_GLAccount = Convert.ToString(dr["Withdrawal_Same_Day_GLAccount"] == DBNull.Value ? "" : dr["Withdrawal_Same_Day_GLAccount"]);
                    obj.OverWithdrawalCharge = Convert.ToString(dr["OverWithdrawalCharge"] == DBNull.Value ? "" : dr["OverWithdrawalCharge"]);
                    obj.OverWithdrawal_GLAccount = Convert.ToString(dr["OverWithdrawal_GLAccount"] == DBNull.Value ? "" : dr["OverWithdrawal_GLAccount"]);
                    // AccountName comes from the joined table, so it is "" both when AccountsList
                    // has no matching row and when the matched name is NULL.
                    obj.AccountName = Convert.ToString(dr["AccountName"] == DBNull.Value ? "" : dr["AccountName"]);
                    // The four type flags are derived from the AccType already read, so AccType
                    // must be set before these lines run. Each uses a case-insensitive comparison,
                    // and because the constants differ, at most one flag would be true for a given
                    // AccType, assuming Utils.EqualsIgnoreCase behaves as an equality test.
                    obj.IsSavingsAccount = Utils.EqualsIgnoreCase(obj.AccType, Utils.ACC_TYPE_SAVINGS_ACCOUNTS);
                    obj.IsFixedDepositAccount = Utils.EqualsIgnoreCase(obj.AccType, Utils.ACC_TYPE_FIXED_DEPOSITS_ACCOUNTS);
                    obj.IsCallDepositAccount = Utils.EqualsIgnoreCase(obj.AccType, Utils.ACC_TYPE_CALL_ON_DEPOSITS_ACCOUNTS);
                    obj.IsMicroFinanceAccount = Utils.EqualsIgnoreCase(obj.AccType, Utils.ACC_TYPE_MICRO_FINANANCE_ACCOUNTS);
                    // NULL defaults to "N", so a type counts as closed only when the column
                    // explicitly holds "Y" or "y". For example, "N", "" or NULL all give false.
                    obj.AccTypeClosed = Utils.EqualsIgnoreCase(Convert.ToString(dr["AccTypeClosed"] == DBNull.Value ? "N" : dr["AccTypeClosed"]), "Y");
                    // These three default to "Y" when NULL, so a type whose mobile columns were
                    // never filled in is visible and allows withdrawals and deposits on mobile.
                    // Only a stored value other than "Y", in any case, turns the flag off.
                    obj.IsVisibleOnMobile = Utils.EqualsIgnoreCase(Convert.ToString(dr["IsVisibleOnMobile"] == DBNull.Value ? "Y" : dr["IsVisibleOnMobile"]), "Y");
                    obj.CanWithdrawOnMobile = Utils.EqualsIgnoreCase(Convert.ToString(dr["CanWithdrawOnMobile"] == DBNull.Value ? "Y" : dr["CanWithdrawOnMobile"]), "Y");
                    obj.CanDepositOnMobile = Utils.EqualsIgnoreCase(Convert.ToString(dr["CanDepositOnMobile"] == DBNull.Value ? "Y" : dr["CanDepositOnMobile"]), "Y");
                    objList.Add(obj);
                }
                return objList;
            }
        }

        /// <summary>
        /// Inserts this instance as a new row and returns the integer that mDAL.ExecuteQuery gives
        /// back. The column list and the appended values must stay in the same order and count (35
        /// columns). Adding or moving a property here without changing both places shifts values
        /// into the wrong columns. AccountName and the Boolean flags are not inserted, so the
        /// table's own defaults apply to any columns not listed.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string strSqlQuery = "INSERT INTO Main.TypesOfMemberAccounts(AccType,AccountCode,MinimumBalance,MinimumWithdrawal,MinimumDeposit,WithdrawalLimit,MinimumAmountToReceiveInterest,MinimumNumberofMembersPerAcc,MaximumNumberofMembersPerAcc,WithdrawalInterval,MinimumDaysBeforeWithdrawal,DaysOfNonOperationBeforeDeclaredDormant,Charges_WithdrawalBeforeMaturityDate_ChargeAmount,Charges_WithdrawalBeforeMaturityDate_GL_Account,Charges_WithdrawalOverLimit_ChargeAmount,Charges_WithdrawalOverLimit_GL_Account,Charges_ClosingAnAccount_ChargeAmount,Charges_ClosingAnAccount_GL_Account,Charges_LostPassBookReplacement_ChargeAmount,Charges_LostPassBookReplacement_GL_Account,Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount,Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account,Charges_InterestProcessingFees_ChargeAmount,Charges_InterestProcessingFees_GL_Account,TaxOnInterest_Rate,TaxOnInterest_GL_Account,InterestRecievable_Rate,InterestRecievable_GL_Account,ClassCode,Charges_Ledger_Fees_GLAccount,Charges_Ledger_Fees_Amount,Withdrawal_For_The_Same_Day,Withdrawal_Same_Day_GLAccount,OverWithdrawalCharge,OverWithdrawal_GLAccount)" +
                "VALUES(";
            // Each value is either the literal NULL for null, empty or whitespace text, or the
            // Utils.ReplaceChars result wrapped in single quotes. For example, AccType "  " gives
            // "NULL," while MinimumBalance "500" gives "'500',". Numbers are therefore sent as
            // quoted strings.
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(AccType) ? "NULL," : "'" + Utils.ReplaceChars(AccType) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(AccountCode) ? "NULL," : "'" + Utils.ReplaceChars(AccountCode) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(MinimumBalance) ? "NULL," : "'" + Utils.ReplaceChars(MinimumBalance) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(MinimumWithdrawal) ? "NULL," : "'" + Utils.ReplaceChars(MinimumWithdrawal) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(MinimumDeposit) ? "NULL," : "'" + Utils.ReplaceChars(MinimumDeposit) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(WithdrawalLimit) ? "NULL," : "'" + Utils.ReplaceChars(WithdrawalLimit) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(MinimumAmountToReceiveInterest) ? "NULL," : "'" + Utils.ReplaceChars(MinimumAmountToReceiveInterest) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(MinimumNumberofMembersPerAcc) ? "NULL," : "'" + Utils.ReplaceChars(MinimumNumberofMembersPerAcc) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(MaximumNumberofMembersPerAcc) ? "NULL," : "'" + Utils.ReplaceChars(MaximumNumberofMembersPerAcc) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(WithdrawalInterval) ? "NULL," : "'" + Utils.ReplaceChars(WithdrawalInterval) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(MinimumDaysBeforeWithdrawal) ? "NULL," : "'" + Utils.ReplaceChars(MinimumDaysBeforeWithdrawal) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(DaysOfNonOperationBeforeDeclaredDormant) ? "NULL," : "'" + Utils.ReplaceChars(DaysOfNonOperationBeforeDeclaredDormant) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_WithdrawalBeforeMaturityDate_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalBeforeMaturityDate_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_WithdrawalBeforeMaturityDate_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalBeforeMaturityDate_GL_Account) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_WithdrawalOverLimit_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalOverLimit_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_WithdrawalOverLimit_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalOverLimit_GL_Account) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_ClosingAnAccount_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_ClosingAnAccount_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_ClosingAnAccount_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_ClosingAnAccount_GL_Account) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_LostPassBookReplacement_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_LostPassBookReplacement_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_LostPassBookReplacement_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_LostPassBookReplacement_GL_Account) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_InterestProcessingFees_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_InterestProcessingFees_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_InterestProcessingFees_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_InterestProcessingFees_GL_Account) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(TaxOnInterest_Rate) ? "NULL," : "'" + Utils.ReplaceChars(TaxOnInterest_Rate) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(TaxOnInterest_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(TaxOnInterest_GL_Account) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(InterestRecievable_Rate) ? "NULL," : "'" + Utils.ReplaceChars(InterestRecievable_Rate) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(InterestRecievable_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(InterestRecievable_GL_Account) + "',");
            // ClassCode is written like the other values. SaveAsNew does not check whether a row
            // with this ClassCode already exists.
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_Ledger_Fees_GLAccount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_Ledger_Fees_GLAccount) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Charges_Ledger_Fees_Amount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_Ledger_Fees_Amount) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Withdrawal_For_The_Same_Day) ? "NULL," : "'" + Utils.ReplaceChars(Withdrawal_For_The_Same_Day) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(Withdrawal_Same_Day_GLAccount) ? "NULL," : "'" + Utils.ReplaceChars(Withdrawal_Same_Day_GLAccount) + "',");
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(OverWithdrawalCharge) ? "NULL," : "'" + Utils.ReplaceChars(OverWithdrawalCharge) + "',");
            // The last value closes the VALUES list with ")" in place of the trailing comma, on
            // both the NULL branch and the quoted branch. Any column added after this one must
            // move that closing parenthesis.
            strSqlQuery = strSqlQuery + (string.IsNullOrWhiteSpace(OverWithdrawal_GLAccount) ? "NULL)" : "'" + Utils.ReplaceChars(OverWithdrawal_GLAccount) + "')");

            return mDAL.ExecuteQuery(strSqlQuery, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\TypesOfMemberAccounts.cs", 178);
        }

        /// <summary>
        /// Overwrites all 35 stored settings of every row whose ClassCode equals RefClassCode, and
        /// returns what mDAL.ExecuteQuery returns. Blank properties write NULL rather than leaving
        /// the column unchanged, so the instance must be fully filled, usually from GetRecords,
        /// before saving, or existing values are cleared. RefClassCode is the old key and ClassCode
        /// the new one, which lets an edit rename the class code.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefClassCode)
        {
            string strSqlQuery = " UPDATE Main.TypesOfMemberAccounts SET ";
            // Uses the same NULL-or-quoted rule as SaveAsNew, with a "Column=" prefix added in
            // front of each value.
            strSqlQuery = strSqlQuery + "AccType=" + (string.IsNullOrWhiteSpace(AccType) ? "NULL," : "'" + Utils.ReplaceChars(AccType) + "',");
            strSqlQuery = strSqlQuery + "AccountCode=" + (string.IsNullOrWhiteSpace(AccountCode) ? "NULL," : "'" + Utils.ReplaceChars(AccountCode) + "',");
            strSqlQuery = strSqlQuery + "MinimumBalance=" + (string.IsNullOrWhiteSpace(MinimumBalance) ? "NULL," : "'" + Utils.ReplaceChars(MinimumBalance) + "',");
            strSqlQuery = strSqlQuery + "MinimumWithdrawal=" + (string.IsNullOrWhiteSpace(MinimumWithdrawal) ? "NULL," : "'" + Utils.ReplaceChars(MinimumWithdrawal) + "',");
            strSqlQuery = strSqlQuery + "MinimumDeposit=" + (string.IsNullOrWhiteSpace(MinimumDeposit) ? "NULL," : "'" + Utils.ReplaceChars(MinimumDeposit) + "',");
            strSqlQuery = strSqlQuery + "WithdrawalLimit=" + (string.IsNullOrWhiteSpace(WithdrawalLimit) ? "NULL," : "'" + Utils.ReplaceChars(WithdrawalLimit) + "',");
            strSqlQuery = strSqlQuery + "MinimumAmountToReceiveInterest=" + (string.IsNullOrWhiteSpace(MinimumAmountToReceiveInterest) ? "NULL," : "'" + Utils.ReplaceChars(MinimumAmountToReceiveInterest) + "',");
            strSqlQuery = strSqlQuery + "MinimumNumberofMembersPerAcc=" + (string.IsNullOrWhiteSpace(MinimumNumberofMembersPerAcc) ? "NULL," : "'" + Utils.ReplaceChars(MinimumNumberofMembersPerAcc) + "',");
            strSqlQuery = strSqlQuery + "MaximumNumberofMembersPerAcc=" + (string.IsNullOrWhiteSpace(MaximumNumberofMembersPerAcc) ? "NULL," : "'" + Utils.ReplaceChars(MaximumNumberofMembersPerAcc) + "',");
            strSqlQuery = strSqlQuery + "WithdrawalInterval=" + (string.IsNullOrWhiteSpace(WithdrawalInterval) ? "NULL," : "'" + Utils.ReplaceChars(WithdrawalInterval) + "',");
            strSqlQuery = strSqlQuery + "MinimumDaysBeforeWithdrawal=" + (string.IsNullOrWhiteSpace(MinimumDaysBeforeWithdrawal) ? "NULL," : "'" + Utils.ReplaceChars(MinimumDaysBeforeWithdrawal) + "',");
            strSqlQuery = strSqlQuery + "DaysOfNonOperationBeforeDeclaredDormant=" + (string.IsNullOrWhiteSpace(DaysOfNonOperationBeforeDeclaredDormant) ? "NULL," : "'" + Utils.ReplaceChars(DaysOfNonOperationBeforeDeclaredDormant) + "',");
            strSqlQuery = strSqlQuery + "Charges_WithdrawalBeforeMaturityDate_ChargeAmount=" + (string.IsNullOrWhiteSpace(Charges_WithdrawalBeforeMaturityDate_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalBeforeMaturityDate_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + "Charges_WithdrawalBeforeMaturityDate_GL_Account=" + (string.IsNullOrWhiteSpace(Charges_WithdrawalBeforeMaturityDate_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalBeforeMaturityDate_GL_Account) + "',");
            strSqlQuery = strSqlQuery + "Charges_WithdrawalOverLimit_ChargeAmount=" + (string.IsNullOrWhiteSpace(Charges_WithdrawalOverLimit_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalOverLimit_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + "Charges_WithdrawalOverLimit_GL_Account=" + (string.IsNullOrWhiteSpace(Charges_WithdrawalOverLimit_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalOverLimit_GL_Account) + "',");
            strSqlQuery = strSqlQuery + "Charges_ClosingAnAccount_ChargeAmount=" + (string.IsNullOrWhiteSpace(Charges_ClosingAnAccount_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_ClosingAnAccount_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + "Charges_ClosingAnAccount_GL_Account=" + (string.IsNullOrWhiteSpace(Charges_ClosingAnAccount_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_ClosingAnAccount_GL_Account) + "',");
            strSqlQuery = strSqlQuery + "Charges_LostPassBookReplacement_ChargeAmount=" + (string.IsNullOrWhiteSpace(Charges_LostPassBookReplacement_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_LostPassBookReplacement_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + "Charges_LostPassBookReplacement_GL_Account=" + (string.IsNullOrWhiteSpace(Charges_LostPassBookReplacement_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_LostPassBookReplacement_GL_Account) + "',");
            strSqlQuery = strSqlQuery + "Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount=" + (string.IsNullOrWhiteSpace(Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + "Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account=" + (string.IsNullOrWhiteSpace(Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account) + "',");
            strSqlQuery = strSqlQuery + "Charges_InterestProcessingFees_ChargeAmount=" + (string.IsNullOrWhiteSpace(Charges_InterestProcessingFees_ChargeAmount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_InterestProcessingFees_ChargeAmount) + "',");
            strSqlQuery = strSqlQuery + "Charges_InterestProcessingFees_GL_Account=" + (string.IsNullOrWhiteSpace(Charges_InterestProcessingFees_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(Charges_InterestProcessingFees_GL_Account) + "',");
            strSqlQuery = strSqlQuery + "TaxOnInterest_Rate=" + (string.IsNullOrWhiteSpace(TaxOnInterest_Rate) ? "NULL," : "'" + Utils.ReplaceChars(TaxOnInterest_Rate) + "',");
            strSqlQuery = strSqlQuery + "TaxOnInterest_GL_Account=" + (string.IsNullOrWhiteSpace(TaxOnInterest_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(TaxOnInterest_GL_Account) + "',");
            strSqlQuery = strSqlQuery + "InterestRecievable_Rate=" + (string.IsNullOrWhiteSpace(InterestRecievable_Rate) ? "NULL," : "'" + Utils.ReplaceChars(InterestRecievable_Rate) + "',");
            strSqlQuery = strSqlQuery + "InterestRecievable_GL_Account=" + (string.IsNullOrWhiteSpace(InterestRecievable_GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(InterestRecievable_GL_Account) + "',");
            strSqlQuery = strSqlQuery + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            strSqlQuery = strSqlQuery + "Charges_Ledger_Fees_GLAccount=" + (string.IsNullOrWhiteSpace(Charges_Ledger_Fees_GLAccount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_Ledger_Fees_GLAccount) + "',");
            strSqlQuery = strSqlQuery + "Charges_Ledger_Fees_Amount=" + (string.IsNullOrWhiteSpace(Charges_Ledger_Fees_Amount) ? "NULL," : "'" + Utils.ReplaceChars(Charges_Ledger_Fees_Amount) + "',");
            strSqlQuery = strSqlQuery + "Withdrawal_For_The_Same_Day=" + (string.IsNullOrWhiteSpace(Withdrawal_For_The_Same_Day) ? "NULL," : "'" + Utils.ReplaceChars(Withdrawal_For_The_Same_Day) + "',");
            strSqlQuery = strSqlQuery + "Withdrawal_Same_Day_GLAccount=" + (string.IsNullOrWhiteSpace(Withdrawal_Same_Day_GLAccount) ? "NULL," : "'" + Utils.ReplaceChars(Withdrawal_Same_Day_GLAccount) + "',");
            strSqlQuery = strSqlQuery + "OverWithdrawalCharge=" + (string.IsNullOrWhiteSpace(OverWithdrawalCharge) ? "NULL," : "'" + Utils.ReplaceChars(OverWithdrawalCharge) + "',");
            // The last assignment has no trailing comma so that the WHERE clause can follow
            // straight after it. A new column added below it would need the comma restored here.
            strSqlQuery = strSqlQuery + "OverWithdrawal_GLAccount=" + (string.IsNullOrWhiteSpace(OverWithdrawal_GLAccount) ? "NULL" : "'" + Utils.ReplaceChars(OverWithdrawal_GLAccount) + "'");
            // RefClassCode passes through Utils.ReplaceChars and is matched exactly. Unlike the
            // properties, it is not checked for blank, so an empty RefClassCode gives the
            // condition ClassCode ='', which only matches rows holding an empty string.
            strSqlQuery = strSqlQuery + " WHERE ClassCode ='" + Utils.ReplaceChars(RefClassCode) + "'";

            // The statement runs as a single query. No check is made here that exactly one row was
            // changed, so a caller that needs to know this must inspect the returned value itself.
            return mDAL.ExecuteQuery(strSqlQuery, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\TypesOfMemberAccounts.cs", 221);
        }
        #endregion
    }
}
