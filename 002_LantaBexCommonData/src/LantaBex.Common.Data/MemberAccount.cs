/*
 * Maps rows of the Main.MembersAccounts table to MemberAccount objects and writes them back with
 * SQL text built by string concatenation and run through a DAL. GetRecords builds one SELECT that
 * left-joins each account to its ledger entry, account type, notes, savings account, employer
 * relationship and outstanding cheques. It picks one of three column layouts from global switches,
 * adds filters, then copies each DataRow into a new MemberAccount that shares the same
 * SaccoSettings. The settable properties mirror table columns and are what SaveAsNew inserts and
 * SaveAsEdit overwrites; the private-set properties are filled only by GetRecords from joined
 * tables and are never written back.
 */
#region "Imports"

using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

#endregion

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One instance serves two roles: a repository whose GetRecords, SaveAsNew and SaveAsEdit use
    /// the DAL passed in, and a row holder for one account. Instances made by GetRecords carry both
    /// the column values and the joined lookup values.
    /// </summary>
    public class MemberAccount
    {
        /// <summary>
        /// Properties from here through BranchCode correspond one-to-one with the columns listed in
        /// SaveAsNew's INSERT, and each has a public setter so callers can fill a new record or
        /// change one before saving.
        /// </summary>
        public string ClassCode { get; set; }
        /// <summary>
        /// Dates are held as strings; GetRecords fills them in dd/mm/yyyy form through DATE_FORMAT,
        /// and the save methods insert whatever string is held, or NULL when it is blank.
        /// </summary>
        public string OpenningDate { get; set; }
        public string TypeOfAccountCode { get; set; }
        public string InterestStartDate { get; set; }
        public string Status { get; set; }
        public string SavingsAccount { get; set; }
        public string DateOfLastDeposit { get; set; }
        public string DateOfLastWithdrawal { get; set; }
        /// <summary>
        /// Numeric columns read back as 0 when the database value is NULL, so a zero here cannot
        /// tell "not set" apart from an actual zero.
        /// </summary>
        public decimal InterestRate { get; set; }
        public int InterestDuration { get; set; }
        public string InterestDurationType { get; set; }
        public decimal WithdrawalBeforeMaturityDateCharges { get; set; }
        public decimal InitialPrincipalRequired { get; set; }
        public decimal TaxRate { get; set; }
        public decimal ProcessingFees { get; set; }
        public string ContractNo { get; set; }
        public string InterestIsPer { get; set; }
        public string MaturityDate { get; set; }
        /// <summary>
        /// The computed interest, net interest and tax are stored columns that are read and written
        /// as-is; no arithmetic on them happens anywhere in this class.
        /// </summary>
        public decimal ComputedInterest { get; set; }
        public decimal ComputedNetInterest { get; set; }
        public decimal ComputedTax { get; set; }
        /// <summary>
        /// The flag columns are stored as 'Y'/'N' text; GetRecords turns a case-insensitive "Y"
        /// into true and anything else, including NULL, into false, and the save methods write 'Y'
        /// or 'N' back.
        /// </summary>
        public bool UseSimpleInterest { get; set; }
        public string Instructions { get; set; }
        public bool InterestPosted { get; set; }
        public string MicroFinanceGroupNo { get; set; }
        public string FileNo { get; set; }
        public int MicroFinanceLevel { get; set; }
        public string AccountNo { get; set; }
        public bool IsSigned { get; set; }
        /// <summary>
        /// Read from the column only in the detailed-data layout; the other two layouts select a
        /// constant 0, so it reads as 0 there whatever the table holds.
        /// </summary>
        public int StatementPrintCount { get; set; }
        public string CreatedBy { get; set; }
        public string ActivatedBy { get; set; }
        public string ActivatedDate { get; set; }
        public string BranchCode { get; set; }
        /// <summary>
        /// Properties from here down have private setters and are filled only inside GetRecords
        /// from joined tables or derived values; changing them has no effect on what either save
        /// method writes.
        /// </summary>
        public string BranchName { get; private set; }
        public string AccountName { get; private set; }
        public string AccountSysCode { get; private set; }
        public string AccountType { get; private set; }
        public string AccountTypeName { get; private set; }
        public string AccountTypeAccNo { get; private set; }
        public string AtmCardNumber { get; private set; }
        public string AccountNotes { get; private set; }
        public string SavingsAccountName { get; private set; }
        /// <summary>
        /// These four flags are derived in GetRecords by comparing AccountType with the Utils
        /// account-type constants, so at most one of them is true for a given record.
        /// </summary>
        public bool IsSavingsAccount { get; private set; }
        public bool IsFixedDepositAccount { get; private set; }
        public bool IsCallDepositAccount { get; private set; }
        public bool IsMicroFinanceAccount { get; private set; }
        /// <summary>
        /// Floored at zero both in the SQL and again in GetRecords, so it never reports a negative
        /// figure even when the actual balance is below the minimum.
        /// </summary>
        public decimal AvailableBalance { get; private set; }
        public decimal ActualBalance { get; private set; }
        public string EmployerCode { get; private set; }
        public string PayrollNo { get; private set; }
        /// <summary>
        /// True only when the joined ledger row's Transacting column reads "Yes" in any letter
        /// case; a missing ledger row gives false.
        /// </summary>
        public bool Acc_Transacting { get; private set; }
        public bool Acc_Active { get; private set; }
        public decimal MinimumBalance { get; private set; }
        public bool AccTypeClosed { get; private set; }
        public bool IsVisibleOnMobile { get; private set; }
        public bool CanWithdrawOnMobile { get; private set; }
        public bool CanDepositOnMobile { get; private set; }
        /// <summary>
        /// Supplies the class code default, the latest database name and the latest period column
        /// name used to build queries; it is handed on to every record GetRecords creates.
        /// </summary>
        private readonly SaccoSettings _saccoSettings;

        /// <summary>
        /// The settings object is required by GetRecords; an instance built with null would fail
        /// there when it reads LatestDB.
        /// </summary>
        public MemberAccount(SaccoSettings saccoSettings)
        {
            _saccoSettings = saccoSettings;
        }

        /// <summary>
        /// A call with exactly a DAL and an account number binds here rather than to the
        /// optional-parameter overload, so the filter uses the class code from the settings, not
        /// "BOSA".
        /// </summary>
        public List<MemberAccount> GetRecords(DAL mDAL, string accountNo)
        {
            return GetRecords(mDAL, accountNo, _saccoSettings.ClassCode);
        }

        /// <summary>
        /// Looks an account up by the sysCode of its AccountsList ledger row. Passing null for
        /// classCode makes the main overload fall back to the settings' class code, so the class
        /// filter still applies.
        /// </summary>
        public List<MemberAccount> GetRecords(string sysCode, DAL mDAL)
        {
            return GetRecords(mDAL, null, null, memacc_sysCode: sysCode);
        }

        /// <summary>
        /// Builds one SELECT, runs it, and returns a new list, empty when nothing matches.
        /// classCode defaults to "BOSA" only when a caller uses this overload without naming it; a
        /// blank value is replaced by the settings' class code. Results are grouped by account
        /// number unless GroupByAccountNo is false.
        /// </summary>
        public List<MemberAccount> GetRecords(DAL mDAL, string accountNo, string classCode = "BOSA", bool GroupByAccountNo = true, string empCode = "", string payrollNo = "", bool RemoveDashes = false, string memacc_sysCode = "")
        {
            // Read once up front: LatestDB names the database that holds chartAccounts, and
            // LatestPeriodName is placed bare into the SELECT list as the column that supplies the
            // balance.
            var saccoRootDB = _saccoSettings.LatestDB;
            var latestPeriodName = _saccoSettings.LatestPeriodName;

            // After this, classCode is blank only when the settings' own class code is blank, so
            // the class filter below is skipped only in that case.
            if (Utils.StringIsNullOrWhiteSpace(classCode))
            {
                classCode = _saccoSettings.ClassCode;
            }

            var cmd = "";

            // Three SELECT layouts share the same output column names so the row-mapping loop
            // below can read every row the same way. This first layout reads the branch, signature
            // and statement-count columns from the table; the other two substitute constants for
            // some of them.
            if (GetterSettings.GetDetailedData)
            {
                // AvailableBalance is the period balance minus the type's minimum balance minus
                // the sum of outstanding cheques, floored at 0. Example: balance 5000, minimum
                // 1000, cheques 500 gives 3500; balance 800, minimum 1000, no cheques gives -200,
                // so it becomes 0. A NULL minimum or balance makes the whole expression NULL,
                // which the mapping turns into 0.
                cmd =
                    $@"SELECT R.EmployerCode,R.PayrollNo,{latestPeriodName} AS ActualBalance,IF(({
                            latestPeriodName
                        } -D.MinimumBalance-IFNULL(CQ.Cheques,0))<0,0,({
                            latestPeriodName
                        } -D.MinimumBalance-IFNULL(CQ.Cheques,0))) AS AvailableBalance,H.AccountName AS SavingsAccountName,G.Notes,D.AccountCode AS AccountTypeAccNo,D.AccType AS AccountType,D.MinimumBalance,E.AccountName AS AccountTypeName,A.ClassCode,CAST(DATE_FORMAT(A.OpenningDate,'%d/%m/%Y') AS CHAR) AS OpenningDate,A.TypeOfAccountCode,CAST(DATE_FORMAT(A.InterestStartDate,'%d/%m/%Y') AS CHAR) AS InterestStartDate,A.Status,A.SavingsAccount,CAST(DATE_FORMAT(A.DateOfLastDeposit,'%d/%m/%Y') AS CHAR) AS DateOfLastDeposit,CAST(DATE_FORMAT(A.DateOfLastWithdrawal,'%d/%m/%Y') AS CHAR) AS DateOfLastWithdrawal,A.InterestRate,A.InterestDuration,A.InterestDurationType,A.WithdrawalBeforeMaturityDateCharges,A.InitialPrincipalRequired,A.TaxRate,A.ProcessingFees,A.ContractNo,A.InterestIsPer,CAST(DATE_FORMAT(A.MaturityDate,'%d/%m/%Y') AS CHAR) AS MaturityDate,A.ComputedInterest,A.ComputedNetInterest,A.ComputedTax,A.UseSimpleInterest,A.Instructions,A.InterestPosted,A.MicroFinanceGroupNo,A.FileNo,A.MicroFinanceLevel,A.AccountNo,A.IsSigned,A.StatementPrintCount,A.CreatedBy,A.ActivatedBy,CAST(DATE_FORMAT(A.ActivatedDate,'%d/%m/%Y') AS CHAR) AS ActivatedDate,A.BranchCode,B.AccountName,B.sysCode AS AccountSysCode,B.Transacting,B.Active,C.BranchName, ";
                // For these three switches the account type's mobile and closed settings are
                // replaced by constants: never closed, always visible, and withdraw or deposit
                // allowed only when the type's AccType is 'Savings Accounts'.
                if (Utils.bolIsSaccoSyvevio || Utils.bolIsSaccoZendavio || Utils.bolIsSaccoFenmeza)
                {
                    cmd += "'N' AS AccTypeClosed,'Y' AS IsVisibleOnMobile,IF(D.AccType='Savings Accounts','Y','N') AS CanWithdrawOnMobile,IF(D.AccType='Savings Accounts','Y','N') AS CanDepositOnMobile ";
                }
                else
                {
                    // Otherwise the four settings are read from the account type row; when no type
                    // row joins they come back NULL and the mapping defaults them to not closed,
                    // visible, and allowed.
                    cmd += "D.AccTypeClosed,D.IsVisibleOnMobile,D.CanWithdrawOnMobile,D.CanDepositOnMobile ";
                }
                // All joins are LEFT JOINs, so an account appears even without a ledger row, type,
                // notes or savings account. A notes or relationship table with several rows for
                // one account multiplies its rows, which the optional GROUP BY collapses.
                cmd +=
                    @" FROM Main.MembersAccounts A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.AccountNo=B.UserCode LEFT JOIN Main.Branches C ON A.BranchCode=C.BranchCode LEFT JOIN Main.TypesOfMemberAccounts D ON A.ClassCode=D.ClassCode AND A.TypeOfAccountCode=D.AccountCode LEFT JOIN Main.AccountsList E ON D.ClassCode=E.ClassCode AND D.AccountCode=E.UserCode LEFT JOIN Main.AccountsNotes G ON A.AccountNo=G.AccountNo LEFT JOIN Main.AccountsList H ON A.ClassCode=H.ClassCode AND A.SavingsAccount=H.UserCode ";
                cmd +=
                    " LEFT JOIN Main.MembersAccountsRelationships R ON A.ClassCode=R.ClassCode AND A.AccountNo=R.AccountNo ";
                // Outstanding cheques are summed per class code and account number before joining,
                // so each account joins at most one total; IFNULL in the SELECT treats an account
                // with no cheques as 0.
                cmd +=
                    " LEFT JOIN (SELECT ClassCode,AccountNumber,SUM(Amount) AS Cheques FROM Main.OutStandingCheques G GROUP BY G.ClassCode,G.AccountNumber) CQ  ON A.ClassCode=CQ.ClassCode AND A.AccountNo=CQ.AccountNumber ";
                cmd +=
                    " LEFT JOIN   " + saccoRootDB + ".chartAccounts CH ON B.sysCode = CH.SubOf ";
                // The WHERE clause opens with an always-present condition so every later filter
                // can be added with a leading AND regardless of which filters are used.
                cmd +=
                    " WHERE A.AccountNo IS NOT NULL ";
            }
            else if (Utils.bolIsSaccoIxberix)
            {
                // This layout takes the branch from A.AccountBranchCode, joins Branches on that
                // column, and selects constants for IsSigned ('' so it maps to false) and
                // StatementPrintCount (0).
                cmd =
                    $@"SELECT R.EmployerCode,R.PayrollNo,{latestPeriodName} AS ActualBalance,IF(({
                            latestPeriodName
                        } -D.MinimumBalance-IFNULL(CQ.Cheques,0))<0,0,({
                            latestPeriodName
                        } -D.MinimumBalance-IFNULL(CQ.Cheques,0))) AS AvailableBalance,H.AccountName AS SavingsAccountName,G.Notes,D.AccountCode AS AccountTypeAccNo,D.AccType AS AccountType,D.MinimumBalance,E.AccountName AS AccountTypeName,A.ClassCode,CAST(DATE_FORMAT(A.OpenningDate,'%d/%m/%Y') AS CHAR) AS OpenningDate,A.TypeOfAccountCode,CAST(DATE_FORMAT(A.InterestStartDate,'%d/%m/%Y') AS CHAR) AS InterestStartDate,A.Status,A.SavingsAccount,CAST(DATE_FORMAT(A.DateOfLastDeposit,'%d/%m/%Y') AS CHAR) AS DateOfLastDeposit,CAST(DATE_FORMAT(A.DateOfLastWithdrawal,'%d/%m/%Y') AS CHAR) AS DateOfLastWithdrawal,A.InterestRate,A.InterestDuration,A.InterestDurationType,A.WithdrawalBeforeMaturityDateCharges,A.InitialPrincipalRequired,A.TaxRate,A.ProcessingFees,A.ContractNo,A.InterestIsPer,CAST(DATE_FORMAT(A.MaturityDate,'%d/%m/%Y') AS CHAR) AS MaturityDate,A.ComputedInterest,A.ComputedNetInterest,A.ComputedTax,A.UseSimpleInterest,A.Instructions,A.InterestPosted,A.MicroFinanceGroupNo,A.FileNo,A.MicroFinanceLevel,A.AccountNo,'' AS IsSigned,0 AS StatementPrintCount,A.CreatedBy,A.ActivatedBy,CAST(DATE_FORMAT(A.ActivatedDate,'%d/%m/%Y') AS CHAR) AS ActivatedDate,A.AccountBranchCode AS BranchCode,B.AccountName,B.sysCode AS AccountSysCode,B.Transacting,B.Active,C.BranchName, ";
                // The mobile and closed settings here are the same constants as in the switched
                // case of the detailed layout.
                cmd +=
                    "'N' AS AccTypeClosed,'Y' AS IsVisibleOnMobile,IF(D.AccType='Savings Accounts','Y','N') AS CanWithdrawOnMobile,IF(D.AccType='Savings Accounts','Y','N') AS CanDepositOnMobile ";
                cmd +=
                    @" FROM Main.MembersAccounts A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.AccountNo=B.UserCode LEFT JOIN Main.Branches C ON A.AccountBranchCode=C.BranchCode LEFT JOIN Main.TypesOfMemberAccounts D ON A.ClassCode=D.ClassCode AND A.TypeOfAccountCode=D.AccountCode LEFT JOIN Main.AccountsList E ON D.ClassCode=E.ClassCode AND D.AccountCode=E.UserCode LEFT JOIN Main.AccountsNotes G ON A.AccountNo=G.AccountNo LEFT JOIN Main.AccountsList H ON A.ClassCode=H.ClassCode AND A.SavingsAccount=H.UserCode ";
                cmd +=
                    " LEFT JOIN Main.MembersAccountsRelationships R ON A.ClassCode=R.ClassCode AND A.AccountNo=R.AccountNo ";
                // This subquery groups the cheque totals by AccountNumber alone before joining on
                // both class code and account number.
                cmd +=
                    " LEFT JOIN (SELECT ClassCode,AccountNumber,SUM(Amount) AS Cheques FROM Main.OutStandingCheques G GROUP BY G.AccountNumber) CQ  ON A.ClassCode=CQ.ClassCode AND A.AccountNo=CQ.AccountNumber ";
                cmd +=
                    " LEFT JOIN   " + saccoRootDB + ".chartAccounts CH ON B.sysCode = CH.SubOf ";
                cmd +=
                    " WHERE A.AccountNo IS NOT NULL ";
            }
            else
            {
                // The fallback layout has no Branches join and selects '' for BranchCode and
                // BranchName, so both map to empty strings; IsSigned and StatementPrintCount are
                // constants as in the previous layout.
                cmd =
                    $@"SELECT R.EmployerCode,R.PayrollNo,{latestPeriodName} AS ActualBalance,IF(({
                            latestPeriodName
                        } -D.MinimumBalance-IFNULL(CQ.Cheques,0))<0,0,({
                            latestPeriodName
                        } -D.MinimumBalance-IFNULL(CQ.Cheques,0))) AS AvailableBalance,H.AccountName AS SavingsAccountName,G.Notes,D.AccountCode AS AccountTypeAccNo,D.AccType AS AccountType,D.MinimumBalance,E.AccountName AS AccountTypeName,A.ClassCode,CAST(DATE_FORMAT(A.OpenningDate,'%d/%m/%Y') AS CHAR) AS OpenningDate,A.TypeOfAccountCode,CAST(DATE_FORMAT(A.InterestStartDate,'%d/%m/%Y') AS CHAR) AS InterestStartDate,A.Status,A.SavingsAccount,CAST(DATE_FORMAT(A.DateOfLastDeposit,'%d/%m/%Y') AS CHAR) AS DateOfLastDeposit,CAST(DATE_FORMAT(A.DateOfLastWithdrawal,'%d/%m/%Y') AS CHAR) AS DateOfLastWithdrawal,A.InterestRate,A.InterestDuration,A.InterestDurationType,A.WithdrawalBeforeMaturityDateCharges,A.InitialPrincipalRequired,A.TaxRate,A.ProcessingFees,A.ContractNo,A.InterestIsPer,CAST(DATE_FORMAT(A.MaturityDate,'%d/%m/%Y') AS CHAR) AS MaturityDate,A.ComputedInterest,A.ComputedNetInterest,A.ComputedTax,A.UseSimpleInterest,A.Instructions,A.InterestPosted,A.MicroFinanceGroupNo,A.FileNo,A.MicroFinanceLevel,A.AccountNo,'' AS IsSigned,0 AS StatementPrintCount,A.CreatedBy,A.ActivatedBy,CAST(DATE_FORMAT(A.ActivatedDate,'%d/%m/%Y') AS CHAR) AS ActivatedDate,'' AS BranchCode,B.AccountName,B.sysCode AS AccountSysCode,B.Transacting,B.Active,'' AS BranchName, ";
                cmd +=
                    "'N' AS AccTypeClosed,'Y' AS IsVisibleOnMobile,IF(D.AccType='Savings Accounts','Y','N') AS CanWithdrawOnMobile,IF(D.AccType='Savings Accounts','Y','N') AS CanDepositOnMobile ";
                cmd +=
                    @" FROM Main.MembersAccounts A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.AccountNo=B.UserCode LEFT JOIN Main.TypesOfMemberAccounts D ON A.ClassCode=D.ClassCode AND A.TypeOfAccountCode=D.AccountCode LEFT JOIN Main.AccountsList E ON D.ClassCode=E.ClassCode AND D.AccountCode=E.UserCode LEFT JOIN Main.AccountsNotes G ON A.AccountNo=G.AccountNo LEFT JOIN Main.AccountsList H ON A.ClassCode=H.ClassCode AND A.SavingsAccount=H.UserCode ";
                cmd +=
                    " LEFT JOIN Main.MembersAccountsRelationships R ON A.ClassCode=R.ClassCode AND A.AccountNo=R.AccountNo ";
                cmd +=
                    " LEFT JOIN (SELECT ClassCode,AccountNumber,SUM(Amount) AS Cheques FROM Main.OutStandingCheques G GROUP BY G.AccountNumber) CQ  ON A.ClassCode=CQ.ClassCode AND A.AccountNo=CQ.AccountNumber ";
                cmd +=
                    " LEFT JOIN   " + saccoRootDB + ".chartAccounts CH ON B.sysCode = CH.SubOf ";
                cmd +=
                    " WHERE A.AccountNo IS NOT NULL ";
            }

            // Filters added from here on are combined with AND, so a caller can narrow by ledger
            // sysCode, account number, class code and employer at once; a blank filter value is
            // not applied at all.
            if (!Utils.StringIsNullOrWhiteSpace(memacc_sysCode))
            {
                cmd += " AND B.sysCode='" + Utils.ReplaceChars(memacc_sysCode) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(accountNo))
            {
                // With RemoveDashes both sides have '-' stripped before comparing, so "12-345"
                // matches a stored "12345" or "1-2345".
                if (RemoveDashes)
                {
                    cmd += " AND REPLACE(A.AccountNo,'-','')=REPLACE('" + Utils.ReplaceChars(accountNo) +
                           "','-','')";
                }
                else
                {
                    cmd += " AND A.AccountNo='" + Utils.ReplaceChars(accountNo) + "'";
                }
            }

            if (!Utils.StringIsNullOrWhiteSpace(classCode))
            {
                cmd += " AND A.ClassCode='" + Utils.ReplaceChars(classCode) + "'";
            }
            // The employer filter is added only when both the employer code and the payroll number
            // are non-blank; giving just one of them adds no employer condition.
            if (!Utils.StringIsNullOrWhiteSpace(empCode) &&
                !Utils.StringIsNullOrWhiteSpace(payrollNo))
            {
                cmd += " AND R.EmployerCode = '" + Utils.ReplaceChars(empCode) +
                       "' AND R.PayrollNo = '" + Utils.ReplaceChars(payrollNo) + "'";
            }

            // Collapses the rows multiplied by the joins into one per account number; columns
            // outside the GROUP BY then come from one of the collapsed rows. With false, one
            // account can appear several times in the result.
            if (GroupByAccountNo)
            {
                cmd += " GROUP BY A.AccountNo ";
            }
            // The using block disposes the DataTable once the rows have been copied into the list.
            using (var dt = mDAL.GetRecordsAsDataTable(cmd))
            {
                var data = new List<MemberAccount>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Each record gets the same settings object, so records from this list can run
                    // their own GetRecords or saves with the same configuration.
                    var memberAccount = new MemberAccount(_saccoSettings);
                    // Every column is read by name, so each SELECT layout above must keep exactly
                    // these output column names; NULL strings become "" and NULL numbers become 0.
                    memberAccount.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    memberAccount.OpenningDate = Convert.ToString(dr["OpenningDate"] == DBNull.Value ? "" : dr["OpenningDate"]);
                    memberAccount.TypeOfAccountCode = Convert.ToString(dr["TypeOfAccountCode"] == DBNull.Value ? "" : dr["TypeOfAccountCode"]);
                    memberAccount.InterestStartDate = Convert.ToString(dr["InterestStartDate"] == DBNull.Value ? "" : dr["InterestStartDate"]);
                    memberAccount.Status = Convert.ToString(dr["Status"] == DBNull.Value ? "" : dr["Status"]);
                    memberAccount.SavingsAccount = Convert.ToString(dr["SavingsAccount"] == DBNull.Value ? "" : dr["SavingsAccount"]);
                    memberAccount.DateOfLastDeposit = Convert.ToString(dr["DateOfLastDeposit"] == DBNull.Value ? "" : dr["DateOfLastDeposit"]);
                    memberAccount.DateOfLastWithdrawal = Convert.ToString(dr["DateOfLastWithdrawal"] == DBNull.Value ? "" : dr["DateOfLastWithdrawal"]);
                    memberAccount.InterestRate = Convert.ToDecimal(dr["InterestRate"] == DBNull.Value ? "0" : dr["InterestRate"]);
                    memberAccount.InterestDuration = Convert.ToInt32(dr["InterestDuration"] == DBNull.Value ? "0" : dr["InterestDuration"]);
                    memberAccount.InterestDurationType = Convert.ToString(dr["InterestDurationType"] == DBNull.Value ? "" : dr["InterestDurationType"]);
                    memberAccount.WithdrawalBeforeMaturityDateCharges = Convert.ToDecimal(dr["WithdrawalBeforeMaturityDateCharges"] == DBNull.Value ? "0" : dr["WithdrawalBeforeMaturityDateCharges"]);
                    memberAccount.InitialPrincipalRequired = Convert.ToDecimal(dr["InitialPrincipalRequired"] == DBNull.Value ? "0" : dr["InitialPrincipalRequired"]);
                    memberAccount.TaxRate = Convert.ToDecimal(dr["TaxRate"] == DBNull.Value ? "0" : dr["TaxRate"]);
                    memberAccount.ProcessingFees = Convert.ToDecimal(dr["ProcessingFees"] == DBNull.Value ? "0" : dr["ProcessingFees"]);
                    memberAccount.ContractNo = Convert.ToString(dr["ContractNo"] == DBNull.Value ? "" : dr["ContractNo"]);
                    memberAccount.InterestIsPer = Convert.ToString(dr["InterestIsPer"] == DBNull.Value ? "" : dr["InterestIsPer"]);
                    memberAccount.MaturityDate = Convert.ToString(dr["MaturityDate"] == DBNull.Value ? "" : dr["MaturityDate"]);
                    memberAccount.ComputedInterest = Convert.ToDecimal(dr["ComputedInterest"] == DBNull.Value ? "0" : dr["ComputedInterest"]);
                    memberAccount.ComputedNetInterest = Convert.ToDecimal(dr["ComputedNetInterest"] == DBNull.Value ? "0" : dr["ComputedNetInterest"]);
                    memberAccount.ComputedTax = Convert.ToDecimal(dr["ComputedTax"] == DBNull.Value ? "0" : dr["ComputedTax"]);
                    // Any text other than "Y" (case-insensitive), including "N" or an empty value,
                    // maps to false.
                    memberAccount.UseSimpleInterest = Convert.ToString(dr["UseSimpleInterest"] == DBNull.Value ? "" : dr["UseSimpleInterest"]).EqualsIgnoreCase("Y") ? true : false;
                    memberAccount.Instructions = Convert.ToString(dr["Instructions"] == DBNull.Value ? "" : dr["Instructions"]);
                    memberAccount.InterestPosted = Convert.ToString(dr["InterestPosted"] == DBNull.Value ? "" : dr["InterestPosted"]).EqualsIgnoreCase("Y") ? true : false;
                    memberAccount.MicroFinanceGroupNo = Convert.ToString(dr["MicroFinanceGroupNo"] == DBNull.Value ? "" : dr["MicroFinanceGroupNo"]);
                    memberAccount.FileNo = Convert.ToString(dr["FileNo"] == DBNull.Value ? "" : dr["FileNo"]);
                    memberAccount.MicroFinanceLevel = Convert.ToInt32(dr["MicroFinanceLevel"] == DBNull.Value ? "0" : dr["MicroFinanceLevel"]);
                    memberAccount.AccountNo = Convert.ToString(dr["AccountNo"] == DBNull.Value ? "" : dr["AccountNo"]);
                    // NULL defaults to "N" here; the '' constant in the non-detailed layouts also
                    // maps to false.
                    memberAccount.IsSigned = (Convert.ToString(dr["IsSigned"] == DBNull.Value ? "N" : dr["IsSigned"])).EqualsIgnoreCase("Y") ? true : false;
                    memberAccount.StatementPrintCount = Convert.ToInt32(dr["StatementPrintCount"] == DBNull.Value ? "0" : dr["StatementPrintCount"]);
                    memberAccount.CreatedBy = Convert.ToString(dr["CreatedBy"] == DBNull.Value ? "" : dr["CreatedBy"]);
                    memberAccount.ActivatedBy = Convert.ToString(dr["ActivatedBy"] == DBNull.Value ? "" : dr["ActivatedBy"]);
                    memberAccount.ActivatedDate = Convert.ToString(dr["ActivatedDate"] == DBNull.Value ? "" : dr["ActivatedDate"]);
                    memberAccount.BranchCode = Convert.ToString(dr["BranchCode"] == DBNull.Value ? "" : dr["BranchCode"]);
                    memberAccount.AccountName = Convert.ToString(dr["AccountName"] == DBNull.Value ? "" : dr["AccountName"]);
                    memberAccount.BranchName = Convert.ToString(dr["BranchName"] == DBNull.Value ? "" : dr["BranchName"]);
                    memberAccount.AccountSysCode = Convert.ToString(dr["AccountSysCode"] == DBNull.Value ? "" : dr["AccountSysCode"]);
                    memberAccount.AccountType = Convert.ToString(dr["AccountType"] == DBNull.Value ? "" : dr["AccountType"]);
                    memberAccount.AccountTypeAccNo = Convert.ToString(dr["AccountTypeAccNo"] == DBNull.Value ? "" : dr["AccountTypeAccNo"]);
                    memberAccount.AccountTypeName = Convert.ToString(dr["AccountTypeName"] == DBNull.Value ? "" : dr["AccountTypeName"]);
                    memberAccount.AccountNotes = Convert.ToString(dr["Notes"] == DBNull.Value ? "" : dr["Notes"]);
                    memberAccount.SavingsAccountName = Convert.ToString(dr["SavingsAccountName"] == DBNull.Value ? "" : dr["SavingsAccountName"]);
                    // AccountType must already be set before these comparisons; it is never null
                    // at this point because NULL was mapped to "" above.
                    memberAccount.IsSavingsAccount = memberAccount.AccountType.EqualsIgnoreCase(Utils.ACC_TYPE_SAVINGS_ACCOUNTS);
                    memberAccount.IsFixedDepositAccount = memberAccount.AccountType.EqualsIgnoreCase(Utils.ACC_TYPE_FIXED_DEPOSITS_ACCOUNTS);
                    memberAccount.IsCallDepositAccount = memberAccount.AccountType.EqualsIgnoreCase(Utils.ACC_TYPE_CALL_ON_DEPOSITS_ACCOUNTS);
                    memberAccount.IsMicroFinanceAccount = memberAccount.AccountType.EqualsIgnoreCase(Utils.ACC_TYPE_MICRO_FINANANCE_ACCOUNTS);
                    memberAccount.AvailableBalance = Convert.ToDecimal(dr["AvailableBalance"] == DBNull.Value ? "0" : dr["AvailableBalance"]);
                    // Repeats the zero floor applied in SQL, so a negative value from any source
                    // still reads as 0.
                    if (memberAccount.AvailableBalance < 0)
                    {
                        memberAccount.AvailableBalance = 0;
                    }
                    memberAccount.ActualBalance = Convert.ToDecimal(dr["ActualBalance"] == DBNull.Value ? "0" : dr["ActualBalance"]);
                    // Unlike the other text columns, a NULL employer code or payroll number
                    // becomes "0" rather than "", which is what an account with no relationship
                    // row reports.
                    memberAccount.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "0" : dr["EmployerCode"]);
                    memberAccount.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "0" : dr["PayrollNo"]);
                    // Transacting and Active are compared with "Yes", not the "Y" used for the
                    // account flags.
                    memberAccount.Acc_Transacting = Convert.ToString(dr["Transacting"] == DBNull.Value ? "" : dr["Transacting"]).EqualsIgnoreCase("Yes");
                    memberAccount.Acc_Active = Convert.ToString(dr["Active"] == DBNull.Value ? "" : dr["Active"]).EqualsIgnoreCase("Yes");
                    memberAccount.MinimumBalance = Convert.ToDecimal(dr["MinimumBalance"] == DBNull.Value ? "0" : dr["MinimumBalance"]);
                    // NULL defaults differ by field: AccTypeClosed defaults to not closed, while
                    // the three mobile settings below default to "Y", so a missing type row leaves
                    // the account visible and allowed on mobile.
                    memberAccount.AccTypeClosed = Convert.ToString(dr["AccTypeClosed"] == DBNull.Value ? "N" : dr["AccTypeClosed"]).EqualsIgnoreCase("Y");
                    memberAccount.IsVisibleOnMobile = Convert.ToString(dr["IsVisibleOnMobile"] == DBNull.Value ? "Y" : dr["IsVisibleOnMobile"]).EqualsIgnoreCase("Y");
                    memberAccount.CanWithdrawOnMobile = Convert.ToString(dr["CanWithdrawOnMobile"] == DBNull.Value ? "Y" : dr["CanWithdrawOnMobile"]).EqualsIgnoreCase("Y");
                    memberAccount.CanDepositOnMobile = Convert.ToString(dr["CanDepositOnMobile"] == DBNull.Value ? "Y" : dr["CanDepositOnMobile"]).EqualsIgnoreCase("Y");
                    data.Add(memberAccount);
                }
                return data;
            }
        }

        /// <summary>
        /// Inserts this object's settable properties as a new row and returns the DAL's result. It
        /// throws before building any SQL when AccountNo is blank.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            if (Utils.StringIsNullOrWhiteSpace(AccountNo))
            {
                throw new Exception("Account No cannot be null");
            }
            // The values below are appended in the same order as this column list, 34 in total;
            // adding or moving a column means changing both places together.
            var cmd =
                "INSERT INTO Main.MembersAccounts(ClassCode,OpenningDate,TypeOfAccountCode,InterestStartDate,Status,SavingsAccount,DateOfLastDeposit,DateOfLastWithdrawal,InterestRate,InterestDuration,InterestDurationType,WithdrawalBeforeMaturityDateCharges,InitialPrincipalRequired,TaxRate,ProcessingFees,ContractNo,InterestIsPer,MaturityDate,ComputedInterest,ComputedNetInterest,ComputedTax,UseSimpleInterest,Instructions,InterestPosted,MicroFinanceGroupNo,FileNo,MicroFinanceLevel,AccountNo,IsSigned,StatementPrintCount,CreatedBy,ActivatedBy,ActivatedDate,BranchCode)VALUES(";

            // Blank or whitespace strings are written as an unquoted NULL, not an empty string;
            // non-blank values are quoted after passing through Utils.ReplaceChars.
            cmd += String.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            cmd += String.IsNullOrWhiteSpace(OpenningDate) ? "NULL," : "'" + Utils.ReplaceChars(OpenningDate) + "',";
            cmd += String.IsNullOrWhiteSpace(TypeOfAccountCode) ? "NULL," : "'" + Utils.ReplaceChars(TypeOfAccountCode) + "',";
            cmd += String.IsNullOrWhiteSpace(InterestStartDate) ? "NULL," : "'" + Utils.ReplaceChars(InterestStartDate) + "',";
            cmd += String.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',";
            cmd += String.IsNullOrWhiteSpace(SavingsAccount) ? "NULL," : "'" + Utils.ReplaceChars(SavingsAccount) + "',";
            cmd += String.IsNullOrWhiteSpace(DateOfLastDeposit) ? "NULL," : "'" + Utils.ReplaceChars(DateOfLastDeposit) + "',";
            cmd += String.IsNullOrWhiteSpace(DateOfLastWithdrawal) ? "NULL," : "'" + Utils.ReplaceChars(DateOfLastWithdrawal) + "',";
            // Numeric properties are always written as quoted literals, so a 0 is stored as 0,
            // never as NULL.
            cmd += "'" + Utils.ReplaceChars(InterestRate) + "',";
            cmd += "'" + Utils.ReplaceChars(InterestDuration) + "',";
            cmd += String.IsNullOrWhiteSpace(InterestDurationType) ? "NULL," : "'" + Utils.ReplaceChars(InterestDurationType) + "',";
            cmd += "'" + Utils.ReplaceChars(WithdrawalBeforeMaturityDateCharges) + "',";
            cmd += "'" + Utils.ReplaceChars(InitialPrincipalRequired) + "',";
            cmd += "'" + Utils.ReplaceChars(TaxRate) + "',";
            cmd += "'" + Utils.ReplaceChars(ProcessingFees) + "',";
            cmd += String.IsNullOrWhiteSpace(ContractNo) ? "NULL," : "'" + Utils.ReplaceChars(ContractNo) + "',";
            cmd += String.IsNullOrWhiteSpace(InterestIsPer) ? "NULL," : "'" + Utils.ReplaceChars(InterestIsPer) + "',";
            cmd += String.IsNullOrWhiteSpace(MaturityDate) ? "NULL," : "'" + Utils.ReplaceChars(MaturityDate) + "',";
            cmd += "'" + Utils.ReplaceChars(ComputedInterest) + "',";
            cmd += "'" + Utils.ReplaceChars(ComputedNetInterest) + "',";
            cmd += "'" + Utils.ReplaceChars(ComputedTax) + "',";
            // Booleans are stored as the text 'Y' or 'N', the same form GetRecords reads back.
            cmd += UseSimpleInterest ? "'Y'," : "'N',";
            cmd += String.IsNullOrWhiteSpace(Instructions) ? "NULL," : "'" + Utils.ReplaceChars(Instructions) + "',";
            cmd += InterestPosted ? "'Y'," : "'N',";
            cmd += String.IsNullOrWhiteSpace(MicroFinanceGroupNo) ? "NULL," : "'" + Utils.ReplaceChars(MicroFinanceGroupNo) + "',";
            cmd += String.IsNullOrWhiteSpace(FileNo) ? "NULL," : "'" + Utils.ReplaceChars(FileNo) + "',";
            // The two integer properties, here and StatementPrintCount, are appended directly
            // without going through Utils.ReplaceChars.
            cmd += "'" + MicroFinanceLevel + "',";
            cmd += String.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',";
            cmd += IsSigned ? "'Y'," : "'N',";
            cmd += "'" + StatementPrintCount + "',";
            cmd += String.IsNullOrWhiteSpace(CreatedBy) ? "NULL," : "'" + Utils.ReplaceChars(CreatedBy) + "',";
            cmd += String.IsNullOrWhiteSpace(ActivatedBy) ? "NULL," : "'" + Utils.ReplaceChars(ActivatedBy) + "',";
            cmd += String.IsNullOrWhiteSpace(ActivatedDate) ? "NULL," : "'" + Utils.ReplaceChars(ActivatedDate) + "',";
            // The last value closes the VALUES list with ")" instead of a trailing comma.
            cmd += String.IsNullOrWhiteSpace(BranchCode) ? "NULL)" : "'" + Utils.ReplaceChars(BranchCode) + "')";
            return mDAL.ExecuteQuery(cmd);
        }

        /// <summary>
        /// Overwrites every settable column of the row matched by EditAccountNo and the ClassCode
        /// parameter, so blank string properties set existing values to NULL; load the record with
        /// GetRecords and change it before saving. Returns the DAL's result.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string EditAccountNo, string ClassCode)
        {
            // Only EditAccountNo is checked; the ClassCode parameter and the AccountNo property
            // are not, and a blank AccountNo property is written as NULL.
            if (Utils.StringIsNullOrWhiteSpace(EditAccountNo))
            {
                throw new Exception("Provide a valid account number for edit");
            }

            var cmd = " UPDATE Main.MembersAccounts SET ";
            // The ClassCode parameter hides the property, so this.ClassCode is the new value to
            // store while the plain ClassCode in the WHERE clause is the key to find. For example,
            // WHERE class code "BOSA" with this.ClassCode "FOSA" moves the row to "FOSA".
            cmd += "ClassCode=" + (String.IsNullOrWhiteSpace(this.ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(this.ClassCode) + "',");
            cmd += "OpenningDate=" + (String.IsNullOrWhiteSpace(OpenningDate) ? "NULL," : "'" + Utils.ReplaceChars(OpenningDate) + "',");
            cmd += "TypeOfAccountCode=" + (String.IsNullOrWhiteSpace(TypeOfAccountCode) ? "NULL," : "'" + Utils.ReplaceChars(TypeOfAccountCode) + "',");
            cmd += "InterestStartDate=" + (String.IsNullOrWhiteSpace(InterestStartDate) ? "NULL," : "'" + Utils.ReplaceChars(InterestStartDate) + "',");
            cmd += "Status=" + (String.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',");
            cmd += "SavingsAccount=" + (String.IsNullOrWhiteSpace(SavingsAccount) ? "NULL," : "'" + Utils.ReplaceChars(SavingsAccount) + "',");
            cmd += "DateOfLastDeposit=" + (String.IsNullOrWhiteSpace(DateOfLastDeposit) ? "NULL," : "'" + Utils.ReplaceChars(DateOfLastDeposit) + "',");
            cmd += "DateOfLastWithdrawal=" + (String.IsNullOrWhiteSpace(DateOfLastWithdrawal) ? "NULL," : "'" + Utils.ReplaceChars(DateOfLastWithdrawal) + "',");
            // Numeric values are placed directly into quoted literals here, without the
            // Utils.ReplaceChars call SaveAsNew uses for them.
            cmd += "InterestRate='" + InterestRate + "',";
            cmd += "InterestDuration='" + InterestDuration + "',";
            cmd += "InterestDurationType=" + (String.IsNullOrWhiteSpace(InterestDurationType) ? "NULL," : "'" + Utils.ReplaceChars(InterestDurationType) + "',");
            cmd += "WithdrawalBeforeMaturityDateCharges='" + WithdrawalBeforeMaturityDateCharges + "',";
            cmd += "InitialPrincipalRequired='" + InitialPrincipalRequired + "',";
            cmd += "TaxRate='" + TaxRate + "',";
            cmd += "ProcessingFees='" + ProcessingFees + "',";
            cmd += "ContractNo=" + (String.IsNullOrWhiteSpace(ContractNo) ? "NULL," : "'" + Utils.ReplaceChars(ContractNo) + "',");
            cmd += "InterestIsPer=" + (String.IsNullOrWhiteSpace(InterestIsPer) ? "NULL," : "'" + Utils.ReplaceChars(InterestIsPer) + "',");
            cmd += "MaturityDate=" + (String.IsNullOrWhiteSpace(MaturityDate) ? "NULL," : "'" + Utils.ReplaceChars(MaturityDate) + "',");
            cmd += "ComputedInterest='" + ComputedInterest + "',";
            cmd += "ComputedNetInterest='" + ComputedNetInterest + "',";
            cmd += "ComputedTax='" + ComputedTax + "',";
            cmd += "UseSimpleInterest=" + (UseSimpleInterest ? "'Y'" : "'N'") + ",";
            cmd += "Instructions=" + (String.IsNullOrWhiteSpace(Instructions) ? "NULL," : "'" + Utils.ReplaceChars(Instructions) + "',");
            cmd += "InterestPosted=" + (InterestPosted ? "'Y'," : "'N',");
            cmd += "MicroFinanceGroupNo=" + (String.IsNullOrWhiteSpace(MicroFinanceGroupNo) ? "NULL," : "'" + Utils.ReplaceChars(MicroFinanceGroupNo) + "',");
            cmd += "FileNo=" + (String.IsNullOrWhiteSpace(FileNo) ? "NULL," : "'" + Utils.ReplaceChars(FileNo) + "',");
            cmd += "MicroFinanceLevel='" + MicroFinanceLevel + "',";
            // Because the WHERE clause matches on EditAccountNo, setting the AccountNo property to
            // another value renames the account: EditAccountNo "S001" with AccountNo "S002" turns
            // row S001 into S002.
            cmd += "AccountNo=" + (String.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            cmd += "IsSigned=" + (IsSigned ? "'Y'," : "'N',");
            cmd += "StatementPrintCount='" + StatementPrintCount + "',";
            cmd += "CreatedBy=" + (String.IsNullOrWhiteSpace(CreatedBy) ? "NULL," : "'" + Utils.ReplaceChars(CreatedBy) + "',");
            cmd += "ActivatedBy=" + (String.IsNullOrWhiteSpace(ActivatedBy) ? "NULL," : "'" + Utils.ReplaceChars(ActivatedBy) + "',");
            cmd += "ActivatedDate=" + (String.IsNullOrWhiteSpace(ActivatedDate) ? "NULL," : "'" + Utils.ReplaceChars(ActivatedDate) + "',");
            // The last assignment has no trailing comma, since the WHERE clause follows directly.
            cmd += "BranchCode=" + (String.IsNullOrWhiteSpace(BranchCode) ? "NULL" : "'" + Utils.ReplaceChars(BranchCode) + "'");
            // When no row matches both the account number and the class code, nothing is updated
            // and no exception is raised here.
            cmd += " WHERE AccountNo ='" + Utils.ReplaceChars(EditAccountNo) + "' AND ClassCode='" + Utils.ReplaceChars(ClassCode) + "'";
            return mDAL.ExecuteQuery(cmd);
        }
    }
}
