/*
 * Lists member accounts whose account type is the fixed-deposit type by building one SQL query and
 * mapping each returned row into a MemberAccount. The caller's filters are appended as extra
 * conditions to a fixed SELECT before a closing GROUP BY. The query runs through the DAL, and each
 * row is converted into an object that carries the shared SaccoSettings instance. The method reads
 * and writes no other state, so calls can come in any order once the constructor has stored its
 * dependencies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public class Listings
    {
        private readonly SaccoSettings _saccoSettings;
        private readonly ServerDateTime _serverDateTime;
        private readonly DAL _mDAL;

        /// <summary>
        /// Stores the injected dependencies without checking them; a null DAL only fails later,
        /// when GetFixedDepositsAccounts runs its query.
        /// </summary>
        public Listings(
            DAL mDAL,
            SaccoSettings saccoSettings,
            ServerDateTime serverDateTime)
        {
            _saccoSettings = saccoSettings;
            _serverDateTime = serverDateTime;
            _mDAL = mDAL;
        }

        public List<MemberAccount> GetFixedDepositsAccounts(string accTypeCode, bool showMaturedOnly, string classCode)
        {
            List<MemberAccount> listings = new List<MemberAccount>();
            // The dates come back as dd/mm/yyyy text from DATE_FORMAT, so the date properties
            // below are strings rather than DateTime values. Every join is a LEFT JOIN, so a
            // missing branch, note or ATM card row leaves its columns null instead of dropping the
            // account.
            string extraWhereCauses = @"SELECT H.AccountName AS SavingsAccountName,G.Notes,F.AtmCardNumber,D.AccountCode AS AccountTypeAccNo,D.AccType AS AccountType,E.AccountName AS AccountTypeName,A.ClassCode,CAST(DATE_FORMAT(A.OpenningDate,'%d/%m/%Y') AS CHAR) AS OpenningDate,A.TypeOfAccountCode,CAST(DATE_FORMAT(A.InterestStartDate,'%d/%m/%Y') AS CHAR) AS InterestStartDate,A.Status,A.SavingsAccount,CAST(DATE_FORMAT(A.DateOfLastDeposit,'%d/%m/%Y') AS CHAR) AS DateOfLastDeposit,CAST(DATE_FORMAT(A.DateOfLastWithdrawal,'%d/%m/%Y') AS CHAR) AS DateOfLastWithdrawal,A.InterestRate,A.InterestDuration,A.InterestDurationType,A.WithdrawalBeforeMaturityDateCharges,A.InitialPrincipalRequired,A.TaxRate,A.ProcessingFees,A.ContractNo,A.InterestIsPer,CAST(DATE_FORMAT(A.MaturityDate,'%d/%m/%Y') AS CHAR) AS MaturityDate,A.ComputedInterest,A.ComputedNetInterest,A.ComputedTax,A.UseSimpleInterest,A.Instructions,A.InterestPosted,A.MicroFinanceGroupNo,A.FileNo,A.MicroFinanceLevel,A.AccountNo,A.IsSigned,A.StatementPrintCount,A.CreatedBy,A.ActivatedBy,CAST(DATE_FORMAT(A.ActivatedDate,'%d/%m/%Y') AS CHAR) AS ActivatedDate,A.BranchCode,B.AccountName,B.sysCode AS AccountSysCode,C.BranchName FROM Main.MembersAccounts A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.AccountNo=B.UserCode LEFT JOIN Main.Branches C ON A.BranchCode=C.BranchCode LEFT JOIN Main.TypesOfMemberAccounts D ON A.ClassCode=D.ClassCode AND A.TypeOfAccountCode=D.AccountCode LEFT JOIN Main.AccountsList E ON D.ClassCode=E.ClassCode AND D.AccountCode=E.UserCode LEFT JOIN Main.AtmCardNumbers F ON A.ClassCode=F.ClassCode AND A.AccountNo=F.AccountNo LEFT JOIN Main.AccountsNotes G ON A.AccountNo=G.AccountNo LEFT JOIN Main.AccountsList H ON A.ClassCode=H.ClassCode AND A.SavingsAccount=H.UserCode WHERE A.AccountNo IS NOT NULL ";

            // This condition tests a column of the left-joined D table, so an account whose type
            // code has no TypeOfMemberAccounts row fails the test and is left out.
            extraWhereCauses += " AND D.AccType='" + Utils.ACC_TYPE_FIXED_DEPOSITS_ACCOUNTS + "' ";

            // A null, empty or whitespace accTypeCode adds no type condition, and every
            // fixed-deposit type is listed.
            if (!Utils.StringIsNullOrWhiteSpace(accTypeCode))
            {
                extraWhereCauses += " AND D.AccountCode='" + Utils.ReplaceChars(accTypeCode) + "'";
            }

            // The maturity test uses the database's own CURDATE(), not _serverDateTime. DATE()
            // drops the time part, so a deposit maturing today is included and one maturing
            // tomorrow is not; a null MaturityDate never counts as matured.
            if (showMaturedOnly)
            {
                extraWhereCauses += " AND A.MaturityDate IS NOT NULL AND DATE(A.MaturityDate)<=CURDATE()";

                // classCode is checked only inside this branch, so it narrows the results only
                // when showMaturedOnly is true and has no effect otherwise.
                if (!Utils.StringIsNullOrWhiteSpace(classCode))
                {
                    extraWhereCauses += " AND A.ClassCode='" + Utils.ReplaceChars(classCode) + "'";
                }
            }

            // The joins to notes and ATM cards can give one account several rows, and grouping on
            // AccountNo reduces them to one row per account number.
            extraWhereCauses += " GROUP BY A.AccountNo ";

            // The using block disposes the DataTable after mapping. If the query matches nothing,
            // the loop does not run and an empty list is returned.
            using (DataTable table = this._mDAL.GetRecordsAsDataTable(extraWhereCauses, "GetFixedDepositsAccounts"))
            {
                List<MemberAccount> InterestOperations = new List<MemberAccount>();
                foreach (DataRow row in table.Rows)
                {
                    // Each nullable column falls back to "" for text or "0" for numbers before
                    // conversion, so a DBNull never reaches Convert. The Y/N columns become true
                    // only for a case-insensitive "Y"; null and any other value give false.
                    MemberAccount memberAcc = new MemberAccount(this._saccoSettings)
                    {
                        ClassCode = Convert.ToString((row["ClassCode"] == DBNull.Value) ? "" : row["ClassCode"]),
                        OpenningDate = Convert.ToString((row["OpenningDate"] == DBNull.Value) ? "" : row["OpenningDate"]),
                        TypeOfAccountCode = Convert.ToString((row["TypeOfAccountCode"] == DBNull.Value) ? "" : row["TypeOfAccountCode"]),
                        InterestStartDate = Convert.ToString((row["InterestStartDate"] == DBNull.Value) ? "" : row["InterestStartDate"]),
                        Status = Convert.ToString((row["Status"] == DBNull.Value) ? "" : row["Status"]),
                        SavingsAccount = Convert.ToString((row["SavingsAccount"] == DBNull.Value) ? "" : row["SavingsAccount"]),
                        DateOfLastDeposit = Convert.ToString((row["DateOfLastDeposit"] == DBNull.Value) ? "" : row["DateOfLastDeposit"]),
                        DateOfLastWithdrawal = Convert.ToString((row["DateOfLastWithdrawal"] == DBNull.Value) ? "" : row["DateOfLastWithdrawal"]),
                        InterestRate = Convert.ToDecimal((row["InterestRate"] == DBNull.Value) ? "0" : row["InterestRate"]),
                        InterestDuration = Convert.ToInt32((row["InterestDuration"] == DBNull.Value) ? "0" : row["InterestDuration"]),
                        InterestDurationType = Convert.ToString((row["InterestDurationType"] == DBNull.Value) ? "" : row["InterestDurationType"]),
                        WithdrawalBeforeMaturityDateCharges = Convert.ToDecimal((row["WithdrawalBeforeMaturityDateCharges"] == DBNull.Value) ? "0" : row["WithdrawalBeforeMaturityDateCharges"]),
                        InitialPrincipalRequired = Convert.ToDecimal((row["InitialPrincipalRequired"] == DBNull.Value) ? "0" : row["InitialPrincipalRequired"]),
                        TaxRate = Convert.ToDecimal((row["TaxRate"] == DBNull.Value) ? "0" : row["TaxRate"]),
                        ProcessingFees = Convert.ToDecimal((row["ProcessingFees"] == DBNull.Value) ? "0" : row["ProcessingFees"]),
                        ContractNo = Convert.ToString((row["ContractNo"] == DBNull.Value) ? "" : row["ContractNo"]),
                        InterestIsPer = Convert.ToString((row["InterestIsPer"] == DBNull.Value) ? "" : row["InterestIsPer"]),
                        MaturityDate = Convert.ToString((row["MaturityDate"] == DBNull.Value) ? "" : row["MaturityDate"]),
                        ComputedInterest = Convert.ToDecimal((row["ComputedInterest"] == DBNull.Value) ? "0" : row["ComputedInterest"]),
                        ComputedNetInterest = Convert.ToDecimal((row["ComputedNetInterest"] == DBNull.Value) ? "0" : row["ComputedNetInterest"]),
                        ComputedTax = Convert.ToDecimal((row["ComputedTax"] == DBNull.Value) ? "0" : row["ComputedTax"]),
                        UseSimpleInterest = Utils.EqualsIgnoreCase(Convert.ToString((row["UseSimpleInterest"] == DBNull.Value) ? "" : row["UseSimpleInterest"]), "Y") ? true : false,
                        Instructions = Convert.ToString((row["Instructions"] == DBNull.Value) ? "" : row["Instructions"]),
                        InterestPosted = Utils.EqualsIgnoreCase(Convert.ToString((row["InterestPosted"] == DBNull.Value) ? "" : row["InterestPosted"]), "Y") ? true : false,
                        MicroFinanceGroupNo = Convert.ToString((row["MicroFinanceGroupNo"] == DBNull.Value) ? "" : row["MicroFinanceGroupNo"]),
                        FileNo = Convert.ToString((row["FileNo"] == DBNull.Value) ? "" : row["FileNo"]),
                        MicroFinanceLevel = Convert.ToInt32((row["MicroFinanceLevel"] == DBNull.Value) ? "0" : row["MicroFinanceLevel"]),
                        AccountNo = Convert.ToString((row["AccountNo"] == DBNull.Value) ? "" : row["AccountNo"]),
                        IsSigned = Utils.EqualsIgnoreCase(Convert.ToString((row["IsSigned"] == DBNull.Value) ? "N" : row["IsSigned"]), "Y") ? true : false,
                        StatementPrintCount = Convert.ToInt32((row["StatementPrintCount"] == DBNull.Value) ? "0" : row["StatementPrintCount"]),
                        CreatedBy = Convert.ToString((row["CreatedBy"] == DBNull.Value) ? "" : row["CreatedBy"]),
                        ActivatedBy = Convert.ToString((row["ActivatedBy"] == DBNull.Value) ? "" : row["ActivatedBy"]),
                        ActivatedDate = Convert.ToString((row["ActivatedDate"] == DBNull.Value) ? "" : row["ActivatedDate"]),
                        BranchCode = Convert.ToString((row["BranchCode"] == DBNull.Value) ? "" : row["BranchCode"])
                    };

                    // Rows are added in the order the DataTable returns them, because no ORDER BY
                    // is applied.
                    InterestOperations.Add(memberAcc);
                }
                listings.AddRange(InterestOperations);
            }

            // The result is never null, and a call with no matching accounts returns an empty
            // list.
            return listings;
        }
    }
}
