/*
 * Posts general-ledger changes for one sacco class. Accounting is built from a DAL, the sacco
 * settings, server time and the financial periods, and its constructor also looks up the
 * surplus/loss brought-forward account codes. EditGLAccount checks the new account details,
 * rewrites the row in Main.AccountsList through the DAL, writes an audit entry and reads the
 * account back. Both Save methods follow one pattern: reject an empty batch, take one document
 * number from the first entry's document type, fill in and check each entry, then pass it to
 * SaveGeneralTransaction with the target DBName. Any failed check throws LantaBexException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        private SaccoSettings _saccoSettings;
        private ServerDateTime _serverDateTime;
        private DAL _mDAL;
        /// <summary>
        /// The period list given to the constructor is stored as passed.
        /// </summary>
        private List<FinancialYearsAndMonths> _AllFinPeriods;

        /// <summary>
        /// Every dblSTO_ amount starts at 0.00 when an instance is created.
        /// </summary>
        private decimal dblSTO_CommsToOwn = Convert.ToDecimal("0.00");
        private decimal dblSTO_CommsToBOSA = Convert.ToDecimal("0.00");
        private decimal dblSTO_CommsToOthers = Convert.ToDecimal("0.00");
        private decimal dblSTO_CommsToNonFOSA = Convert.ToDecimal("0.00");
        private decimal dblSTO_PenaltyAmount = Convert.ToDecimal("0.00");
        private decimal dblSTO_CommsDaily = Convert.ToDecimal("0.00");
        private decimal dblSTO_CommsWeekly = Convert.ToDecimal("0.00");
        private decimal dblSTO_CommsMonthly = Convert.ToDecimal("0.00");
        /// <summary>
        /// Both codes come from the "Surplus And Loss BF" interface record in the constructor. They
        /// stay null when no such record exists for the class.
        /// </summary>
        private string strSurplusOrLossAccUserCode;
        private string strSurplusOrLossAccSysCode;
        private IShowProgress progressHandler;

        /// <summary>
        /// progressHandler is optional and may stay null. Besides storing its arguments, the
        /// constructor queries the database once for the surplus/loss interface record.
        /// </summary>
        public Accounting(DAL mDAL, SaccoSettings saccoSettings, ServerDateTime serverDateTime, List<FinancialYearsAndMonths> ListOfAllFinancialPeriods, IShowProgress progressHandler = null)
        {
            _saccoSettings = saccoSettings;
            _serverDateTime = serverDateTime;
            _mDAL = mDAL;
            _AllFinPeriods = ListOfAllFinancialPeriods;
            this.progressHandler = progressHandler;

            // SingleOrDefault gives null when nothing matches and throws if more than one record
            // matches this name and class code.
            AccountsInterface mAccountsInterface = new AccountsInterface().GetRecords(mDAL, "Surplus And Loss BF", saccoSettings.ClassCode).SingleOrDefault();
            if (mAccountsInterface != null)
            {
                strSurplusOrLossAccUserCode = mAccountsInterface.UserCode;
                strSurplusOrLossAccSysCode = mAccountsInterface.SysCode;
            }
        }

        public Account EditGLAccount(string UserName, string ClassCode, string EditAccountNo, string NewAccountNo, string NewAccountName, string NewAccountCode, string NewTransacting, string NewActive, string NewMemEffect)
        {
            // An open SQL transaction on the DAL is required. The UPDATE, the audit log and the
            // re-read below then run inside the caller's transaction.
            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            // Each required text input is checked with Utils.StringIsNullOrWhiteSpace, so null,
            // empty and blank values are rejected alike. NewAccountCode is the one optional input.
            if (Utils.StringIsNullOrWhiteSpace(EditAccountNo))
            {
                throw new LantaBexException("Invalid Account to Edit");
            }

            if (Utils.StringIsNullOrWhiteSpace(NewAccountNo))
            {
                throw new LantaBexException("Invalid New Account No");
            }

            if (Utils.StringIsNullOrWhiteSpace(NewAccountName))
            {
                throw new LantaBexException("Invalid New Account Name");
            }

            if (Utils.StringIsNullOrWhiteSpace(NewTransacting))
            {
                throw new LantaBexException("Invalid Transacting Status");
            }

            if (Utils.StringIsNullOrWhiteSpace(NewActive))
            {
                throw new LantaBexException("Invalid Active Status");
            }

            if (Utils.StringIsNullOrWhiteSpace(NewMemEffect))
            {
                throw new LantaBexException("Invalid MemEffect");
            }

            // A space inside the number is rejected before the IsAccountNumberValid check runs.
            // For example, "10 01" fails here even though it is not blank.
            if (NewAccountNo.Contains(" "))
            {
                throw new LantaBexException("Invalid New Account No " + NewAccountNo);
            }

            if (!IsAccountNumberValid(NewAccountNo))
            {
                throw new LantaBexException("Invalid New Account No " + NewAccountNo);
            }

            Account mAccount = new Account().GetAccount(_mDAL, EditAccountNo, ClassCode);
            if (mAccount == null)
            {
                throw new LantaBexException("Account not found " + EditAccountNo);
            }

            // The four top-level account names are blocked by an exact, case-insensitive name
            // match. "Assets" is refused, but an account named "Fixed Assets" can be edited.
            if (Utils.EqualsIgnoreCase(mAccount.AccountName, "LIABILITY") || Utils.EqualsIgnoreCase(mAccount.AccountName, "ASSETS") ||
                Utils.EqualsIgnoreCase(mAccount.AccountName, "EXPENSE") || Utils.EqualsIgnoreCase(mAccount.AccountName, "INCOME"))
            {
                throw new LantaBexException("Account cannot be editted");
            }

            // The UPDATE finds the row by ClassCode and the old UserCode, and every text value
            // goes through Utils.ReplaceChars. A blank NewAccountCode is written as SQL NULL
            // rather than as an empty string.
            string strSQL = "UPDATE Main.AccountsList SET " +
                "UserCode='" + Utils.ReplaceChars(NewAccountNo) +
                "',AccountName='" + Utils.ReplaceChars(NewAccountName) +
                "',Transacting='" + Utils.ReplaceChars(NewTransacting) +
                "',Active='" + Utils.ReplaceChars(NewActive) +
                "',AccountCode=" + (Utils.StringIsNullOrWhiteSpace(NewAccountCode) ? "NULL" : "'" + Utils.ReplaceChars(NewAccountCode) + "'") +
                ",MemEffect='" + Utils.ReplaceChars(NewMemEffect) +
                "' WHERE ClassCode='" + Utils.ReplaceChars(ClassCode) + "' AND UserCode='" + Utils.ReplaceChars(EditAccountNo) + "'";
            _mDAL.ExecuteQuery(strSQL);

            AuditManager mAuditManager = new AuditManager(_mDAL, _saccoSettings);
            // The full UPDATE statement is stored as the audit detail for the "Chart of Accounts"
            // EditRecs entry.
            mAuditManager.AuditLog(UserName, "Chart of Accounts", "EditRecs", "GL Account Modified", "", strSQL, "");

            // The account is read back under NewAccountNo, because the UPDATE may have changed
            // UserCode. The caller therefore gets the row as it now stands.
            Account mNewAccount = new Account().GetAccount(_mDAL, NewAccountNo, ClassCode);
            return mNewAccount;
        }

        /// <summary>
        /// Posts a batch of plain ledger entries in which both sides must be "other" transactions.
        /// The method returns true on success and throws on any failed check. PeriodCode is not
        /// read here.
        /// </summary>
        public bool SaveReceiptsAndPayments(string DBName, string PeriodCode, string BranchCode, string UserName, List<GeneralTransactions> PostEntries)
        {
            string latestDB = _saccoSettings.LatestDB;
            string latestPeriodCode = _saccoSettings.LatestPeriodCode;
            string latestPeriodName = _saccoSettings.LatestPeriodName;
            string strTransTypeOther = "O";

            // A null list and an empty list both throw the same "Nothing to post" error.
            if (PostEntries == null)
            {
                throw new LantaBexException("Nothing to post");
            }

            if (PostEntries.Count == 0)
            {
                throw new LantaBexException("Nothing to post");
            }

            // New Document No
            string strDocNo = GenerateMemberTransDocNo(PostEntries[0].DocumentType, DBName);

            for (int i = 0; i < PostEntries.Count; i++)
            {
                GeneralTransactions mGeneralTransactions = new GeneralTransactions();
                mGeneralTransactions = PostEntries[i];

                // Each entry gets the posting user and the shared document number, whatever values
                // it came with.
                mGeneralTransactions.AppraisalUser = UserName;
                mGeneralTransactions.DocumentNo = strDocNo;

                // Member, loan and scheme details on both sides are cleared, so a receipt or
                // payment never carries member data into SaveGeneralTransaction.
                mGeneralTransactions.DrEmpCode = null;
                mGeneralTransactions.DrPayrollNo = null;

                mGeneralTransactions.CrEmpCode = null;
                mGeneralTransactions.CrPayrollNo = null;

                mGeneralTransactions.DrLoanTypeCode = null;
                mGeneralTransactions.DrLoanSerialNumber = null;
                mGeneralTransactions.DrSchemeCode = null;

                mGeneralTransactions.CrLoanTypeCode = null;
                mGeneralTransactions.CrLoanSerialNumber = null;
                mGeneralTransactions.CrSchemeCode = null;

                // The class code always comes from the settings and is set before the account
                // lookups, which depend on it.
                mGeneralTransactions.ClassCode = _saccoSettings.ClassCode;
                mGeneralTransactions.BranchCode = BranchCode;

                // Validate Account Numbers
                Account mDrAccount = new Account().GetAccount(_mDAL, mGeneralTransactions.DrAccount, mGeneralTransactions.ClassCode);
                Account mCrAccount = new Account().GetAccount(_mDAL, mGeneralTransactions.CrAccount, mGeneralTransactions.ClassCode);

                // An account is rejected both when no record is found and when the record has no
                // UserCode.
                if (mDrAccount == null)
                {
                    throw new LantaBexException("Invalid DR Account");
                }
                if (mDrAccount.UserCode == null)
                {
                    throw new LantaBexException("Invalid DR Account");
                }

                if (mCrAccount == null)
                {
                    throw new LantaBexException("Invalid CR Account");
                }
                if (mCrAccount.UserCode == null)
                {
                    throw new LantaBexException("Invalid CR Account");
                }

                // The trans type must be "O" on both sides, compared without regard to case, so
                // "o" is also accepted.
                if (!Utils.EqualsIgnoreCase(mGeneralTransactions.DrTransType, strTransTypeOther))
                {
                    throw new LantaBexException("Invalid DR Trans Type");
                }

                if (!Utils.EqualsIgnoreCase(mGeneralTransactions.CrTransType, strTransTypeOther))
                {
                    throw new LantaBexException("Invalid CR Trans Type");
                }

                // Entries are saved one at a time as they pass their checks. When a later entry
                // throws, the earlier entries in the list have already been passed to
                // SaveGeneralTransaction.
                SaveGeneralTransaction(mGeneralTransactions, DBName);
            }

            return true;
        }

        public bool SaveRefundsAndMPATransactions(string DBName, string PeriodCode, string BranchCode, string UserName, List<GeneralTransactions> PostEntries)
        {
            string latestDB = _saccoSettings.LatestDB;
            string latestPeriodCode = _saccoSettings.LatestPeriodCode;
            string latestPeriodName = _saccoSettings.LatestPeriodName;

            string strTransTypeMember = "S";
            string strTransTypeLoan = "L";
            string strTransTypeInterest = "I";
            string strTransTypeOther = "O";

            if (PostEntries == null)
            {
                throw new LantaBexException("Nothing to post");
            }

            if (PostEntries.Count == 0)
            {
                throw new LantaBexException("Nothing to post");
            }

            // The description is rebuilt for each entry from its own DocumentType and the shared
            // document number. For example, DocumentType "RF" and document number "105" give "RF
            // 105".
            string strDescr = null;

            // New Document No
            string strDocNo = GenerateMemberTransDocNo(PostEntries[0].DocumentType, DBName);

            for (int i = 0; i < PostEntries.Count; i++)
            {
                strDescr = PostEntries[i].DocumentType + " " + strDocNo;

                GeneralTransactions mGeneralTransactions = new GeneralTransactions();
                mGeneralTransactions = PostEntries[i];

                mGeneralTransactions.AppraisalUser = UserName;

                mGeneralTransactions.DocumentNo = strDocNo;
                mGeneralTransactions.Description = strDescr;
                mGeneralTransactions.BranchCode = BranchCode;

                // Validate Member Record on Dr
                if (!Utils.EqualsIgnoreCase(mGeneralTransactions.DrTransType, strTransTypeOther))
                {
                    SaccoMember mSaccoMemberDr = new SaccoMember().GetRecords(_mDAL, mGeneralTransactions.DrEmpCode, mGeneralTransactions.DrPayrollNo).SingleOrDefault();
                    if (mSaccoMemberDr == null || string.IsNullOrWhiteSpace(mSaccoMemberDr.PayrollNo))
                    {
                        throw new LantaBexException("Invalid Member DR record");
                    }
                    else
                    {
                        mGeneralTransactions.DrEmpCode = mSaccoMemberDr.EmployerCode;
                        mGeneralTransactions.DrPayrollNo = mSaccoMemberDr.PayrollNo;
                    }
                }
                else
                {
                    // An "O" side keeps its supplied account, and its loan and scheme fields are
                    // cleared.
                    mGeneralTransactions.DrLoanTypeCode = null;
                    mGeneralTransactions.DrLoanSerialNumber = null;
                    mGeneralTransactions.DrSchemeCode = null;
                }

                // Validate Member Record on Cr
                if (!Utils.EqualsIgnoreCase(mGeneralTransactions.CrTransType, strTransTypeOther))
                {
                    SaccoMember mSaccoMemberCr = new SaccoMember().GetRecords(_mDAL, mGeneralTransactions.CrEmpCode, mGeneralTransactions.CrPayrollNo).SingleOrDefault();
                    if (mSaccoMemberCr == null || string.IsNullOrWhiteSpace(mSaccoMemberCr.PayrollNo))
                    {
                        throw new LantaBexException("Invalid Member CR record");
                    }
                    else
                    {
                        mGeneralTransactions.CrEmpCode = mSaccoMemberCr.EmployerCode;
                        mGeneralTransactions.CrPayrollNo = mSaccoMemberCr.PayrollNo;
                    }
                }
                else
                {
                    mGeneralTransactions.CrLoanTypeCode = null;
                    mGeneralTransactions.CrLoanSerialNumber = null;
                    mGeneralTransactions.CrSchemeCode = null;
                }

                // Validate Loan Info on Dr
                if (Utils.EqualsIgnoreCase(mGeneralTransactions.DrTransType, strTransTypeInterest) ||
                    Utils.EqualsIgnoreCase(mGeneralTransactions.DrTransType, strTransTypeLoan))
                {
                    mGeneralTransactions.DrSchemeCode = null;

                    LoanTypes mLoanTypes = new LoanTypes().GetRecords(_mDAL, null, mGeneralTransactions.DrLoanSerialNumber.Substring(0, 1), "").SingleOrDefault();
                    if (mLoanTypes == null || string.IsNullOrWhiteSpace(mLoanTypes.LoanTypeCode))
                    {
                        throw new LantaBexException("Invalid DR Loan Type");
                    }
                    else
                    {
                        mGeneralTransactions.DrLoanTypeCode = mLoanTypes.LoanTypeCode;
                    }

                    if (Utils.EqualsIgnoreCase(mGeneralTransactions.DrTransType, strTransTypeLoan))
                    {
                        mGeneralTransactions.DrLoanSerialNumber = mGeneralTransactions.DrLoanSerialNumber;
                        mGeneralTransactions.DrLoanTypeCode = mLoanTypes.LoanTypeCode;
                        mGeneralTransactions.DrAccount = mLoanTypes.LoanAccount;
                    }

                    if (Utils.EqualsIgnoreCase(mGeneralTransactions.DrTransType, strTransTypeInterest))
                    {
                        mGeneralTransactions.DrLoanSerialNumber = mGeneralTransactions.DrLoanSerialNumber;
                        mGeneralTransactions.DrLoanTypeCode = mLoanTypes.LoanTypeCode;
                        mGeneralTransactions.DrAccount = mLoanTypes.InterestAccount;
                    }
                }

                // Validate Loan Info on Cr
                if (Utils.EqualsIgnoreCase(mGeneralTransactions.CrTransType, strTransTypeInterest) ||
                    Utils.EqualsIgnoreCase(mGeneralTransactions.CrTransType, strTransTypeLoan))
                {
                    mGeneralTransactions.CrSchemeCode = null;

                    LoanTypes mLoanTypes = new LoanTypes().GetRecords(_mDAL, null, mGeneralTransactions.CrLoanSerialNumber.Substring(0, 1), "").SingleOrDefault();
                    if (mLoanTypes == null || string.IsNullOrWhiteSpace(mLoanTypes.LoanTypeCode))
                    {
                        throw new LantaBexException("Invalid CR Loan Type");
                    }
                    else
                    {
                        mGeneralTransactions.CrLoanTypeCode = mLoanTypes.LoanTypeCode;
                    }

                    if (Utils.EqualsIgnoreCase(mGeneralTransactions.CrTransType, strTransTypeLoan))
                    {
                        mGeneralTransactions.CrLoanSerialNumber = mGeneralTransactions.CrLoanSerialNumber;
                        mGeneralTransactions.CrLoanTypeCode = mLoanTypes.LoanTypeCode;
                        mGeneralTransactions.CrAccount = mLoanTypes.LoanAccount;
                    }

                    if (Utils.EqualsIgnoreCase(mGeneralTransactions.CrTransType, strTransTypeInterest))
                    {
                        mGeneralTransactions.CrLoanSerialNumber = mGeneralTransactions.CrLoanSerialNumber;
                        mGeneralTransactions.CrLoanTypeCode = mLoanTypes.LoanTypeCode;
                        mGeneralTransactions.CrAccount = mLoanTypes.InterestAccount;
                    }
                }

                // The class code is taken from the settings for every entry.
                mGeneralTransactions.ClassCode = _saccoSettings.ClassCode;

                // Validate Scheme Info on Dr
                if (Utils.EqualsIgnoreCase(mGeneralTransactions.DrTransType, strTransTypeMember))
                {
                    mGeneralTransactions.DrLoanSerialNumber = null;
                    mGeneralTransactions.DrLoanTypeCode = null;

                    SavingScheme mSavingSchemeDr = new SavingScheme().GetRecords(_mDAL, mGeneralTransactions.DrSchemeCode, false).SingleOrDefault();
                    if (mSavingSchemeDr == null)
                    {
                        throw new LantaBexException("Invalid DR Scheme");
                    }
                    mGeneralTransactions.DrAccount = mSavingSchemeDr.SchemeAccount;
                    mGeneralTransactions.DrSchemeCode = mSavingSchemeDr.SchemeCode;
                }

                // Validate Scheme Info on Cr
                if (Utils.EqualsIgnoreCase(mGeneralTransactions.CrTransType, strTransTypeMember))
                {
                    mGeneralTransactions.CrLoanSerialNumber = null;
                    mGeneralTransactions.CrLoanTypeCode = null;

                    SavingScheme mSavingSchemeCr = new SavingScheme().GetRecords(_mDAL, mGeneralTransactions.CrSchemeCode, false).SingleOrDefault();
                    if (mSavingSchemeCr == null)
                    {
                        throw new LantaBexException("Invalid CR Scheme");
                    }
                    mGeneralTransactions.CrAccount = mSavingSchemeCr.SchemeAccount;
                    mGeneralTransactions.CrSchemeCode = mSavingSchemeCr.SchemeCode;
                }

                // Saving happens inside the loop, so a throw on one entry leaves the earlier
                // entries already passed to SaveGeneralTransaction. When the loop completes, the
                // method returns true.
                SaveGeneralTransaction(mGeneralTransactions, DBName);
            }

            return true;
        }
    }
}
