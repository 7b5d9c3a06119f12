/*
 * Recovers standing orders by posting ledger and member transactions. RecoverBOSASTOBackDated
 * works inside a transaction the caller has already opened. It finds the member behind a standing
 * order document, then walks the document's scheme lines, paying loan interest, loan principal or
 * savings out of the debit account's usable balance for the period, and returns the total posted.
 * ProcessAutomaticSTO reads the commission and penalty parameters, checks the commission, penalty
 * and excise duty setup, selects the monthly, weekly and daily AUTO orders that are due now, and
 * hands each one to ProcessAutoSTORecord with the current day or week as its range.
 * ProcessAutomaticSTOBackDated selects the monthly AUTO orders due by a reference date and hands
 * each one to ProcessAutoSTORecordBackDated for a given period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    /// <summary>
    /// The Accounting aspects of the Application
    /// </summary>
	public partial class Accounting
    {
        #region RecoverBOSASTOBackDated
        /// <summary>
        /// Recover & Post BOSA standing Orders from BOSA
        /// </summary>
        /// <param name="stoDBName"></param>
        /// <param name="stoPeriodCode"></param>
        /// <param name="stoPeriodName"></param>
        /// <param name="stoRefDateInUser"></param>
        /// <param name="stoRefDateInMySQL"></param>
        /// <param name="dbDataHelper"></param>
        /// <param name="strCallerEmpCode"></param>
        /// <param name="strCallerPayNo"></param>
        /// <param name="strDocNum"></param>
        /// <param name="sysDocNo"></param>
        /// <param name="strActivityName"></param>
        /// <param name="strDebitAcc"></param>
        /// <param name="strDebitAccSysCode"></param>
        /// <param name="strMysqlDate"></param>
        /// <param name="strSystemDate"></param>
        /// <param name="strSystemTime"></param>
        /// <param name="strThePeriod"></param>
        /// <param name="boolSTOHasFailed"></param>
        /// <param name="boolHasOverDrawn"></param>
        /// <param name="boolOverDrawAccount"></param>
        /// <param name="strRecoveryIsFromAutoOrSalary">A or S</param>
        /// <param name="strPostUser"></param>
        /// <param name="strPostUserBranchCode"></param>
        /// <returns></returns>
        public decimal RecoverBOSASTOBackDated(string stoDBName, string stoPeriodCode, string stoPeriodName,
            string stoRefDateInUser, string stoRefDateInMySQL, DBDataHelper dbDataHelper, string strCallerEmpCode, string strCallerPayNo,
            string strDocNum, string sysDocNo, string strActivityName, string strDebitAcc, string strDebitAccSysCode,
            string strMysqlDate, string strSystemDate, string strSystemTime,
            string strThePeriod, out bool boolSTOHasFailed, out bool boolHasOverDrawn, bool boolOverDrawAccount,
            string strRecoveryIsFromAutoOrSalary, string strPostUser, string strPostUserBranchCode)
        {
            // Running total of the interest, principal and savings posted across all scheme lines.
            // It is the method's return value, so it stays 0 when no line could pay anything.
            decimal dblRecoveredAmount = 0;

            SaccoMember mSaccoMember;

            // The postings below go through _mDAL without opening or committing anything. The
            // caller therefore owns the transaction and decides whether the whole recovery is
            // committed or rolled back as one unit.
            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException(
                    "'RecoverBOSASTO' must be called in SQL Transaction");
            }

            // strDocNum is used to find both the member and the scheme lines, so a blank value
            // stops the run before any query.
            if (Utils.StringIsNullOrWhiteSpace(strDocNum))
            {
                throw new LantaBexException(
                    "RecoverBOSASTO. Error:Doc num is missng");
            }

            boolSTOHasFailed = false;
            boolHasOverDrawn = false;

            string strSQL = "";

            SaccoMember mMember = null;

            // Both caller parameters are cleared here. The condition below therefore always holds,
            // and the member is always resolved from the standing order tables rather than from
            // the values the caller passed.
            strCallerEmpCode = "";
            strCallerPayNo = "";

            if (Utils.StringIsNullOrWhiteSpace(strCallerEmpCode) ||
                Utils.StringIsNullOrWhiteSpace(strCallerPayNo))
            {
                // Joins the standing order header to its scheme lines on DocNum and matches the
                // debit account, returning the employer code and payroll number that identify the
                // member. ReplaceChars is applied to both values before they are spliced into the
                // SQL text.
                strSQL = "SELECT EmployerCode,PayrollNo FROM Main.StandingOrder A LEFT JOIN Main.SchemesStandingOrder B " +
                    "ON A.DocNum=B.DocNum WHERE " +
                    "A.DebitAcc='" + Utils.ReplaceChars(strDebitAcc) + "' AND B.DocNum='" +
                    Utils.ReplaceChars(strDocNum) + "'";

                using (DataTable dtbl = _mDAL.GetRecordsAsDataTable(
                    strSQL, "RecoverBOSASTOBackDated"))
                {
                    // No matching row means the document and the debit account do not belong
                    // together, so the recovery is aborted with the document number in the
                    // message.
                    if (dtbl.Rows.Count == 0)
                    {
                        throw new LantaBexException(
                            "Failed to determine Member Details while processing BOSA STO " + strDocNum);
                    }

                    DataRow dr = dtbl.Rows[0];

                    // DBNull columns become empty strings, which the check below rejects in the
                    // same way as a missing row.
                    strCallerEmpCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    strCallerPayNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                }
            }

            if (Utils.StringIsNullOrWhiteSpace(strCallerEmpCode) ||
                Utils.StringIsNullOrWhiteSpace(strCallerPayNo))
            {
                throw new LantaBexException(
                    "Failed to determine Member Details while processing BOSA STO");
            }

            // SingleOrDefault throws if more than one member record matches the employer code and
            // payroll number, and returns null when none does; the null case is handled next.
            mSaccoMember = (from m in new SaccoMember().GetMemberRecords(_mDAL, null, strCallerEmpCode, strCallerPayNo)
                            select m).SingleOrDefault();

            if (mSaccoMember == null)
            {
                // Nothing has been posted yet at this point, so throwing here leaves the caller's
                // transaction untouched.
                throw new LantaBexException(
                    "STO Processing Error. Failed to determined member details for Doc No " + strDocNum);
            }



            // Each SchemesStandingOrder row is one destination of the document: a loan (type L), a
            // savings scheme (type S) or type I, which is rejected. Rows of any other type are
            // passed over without posting.
            List<SchemesStandingOrder> liststandingOrder = new SchemesStandingOrder().GetRecords(_mDAL, strDocNum);

            // A null list returns 0 with nothing posted.
            if (liststandingOrder == null) return 0.0m;

            decimal dblSTOAmount = 0, dblViableBOSAOutgoingBalance = 0;

            foreach (SchemesStandingOrder listmStandingOrder in liststandingOrder)
            {
                // SetAmount is the configured amount for this line. It is reduced below by what
                // was already paid, by the outstanding balances and by what the account can
                // afford.
                dblSTOAmount = listmStandingOrder.SetAmount;

                var mDebitMemAcc = (from a in new MemberAccount(_saccoSettings).GetRecords(_mDAL,
                    strDebitAcc) select a).SingleOrDefault();

                // Usable balance for this line: the debit account's balance for the given period
                // database and period code, less the absolute minimum balance, capped at
                // AvailableBalance and floored at zero. For example, a balance of 5000 with a
                // minimum balance of 1000 gives 4000, and with AvailableBalance 3500 it becomes
                // 3500. It is recomputed for every scheme line rather than carried over from the
                // previous line.
                dblViableBOSAOutgoingBalance = new DBDataHelper(_mDAL, _saccoSettings).GetAccountBalance(
                    strDebitAcc, stoDBName, stoPeriodCode,
                        Utils.MODULE_BOSA);

                // Math.Abs means a minimum balance stored as a negative number still reduces the
                // usable amount.
                dblViableBOSAOutgoingBalance -= Math.Abs(mDebitMemAcc.MinimumBalance);

                if (dblViableBOSAOutgoingBalance > mDebitMemAcc.AvailableBalance)
                {
                    dblViableBOSAOutgoingBalance = mDebitMemAcc.AvailableBalance;
                }

                // The floor matters when the minimum balance exceeds the balance. For example, 800
                // against a minimum of 1000 would give -200, and the line then starts from 0.
                if (dblViableBOSAOutgoingBalance < 0)
                {
                    dblViableBOSAOutgoingBalance = 0;
                }

                /******** BOSA STO LOAN ********/
                if (Utils.EqualsIgnoreCase(listmStandingOrder.SchemeType, "L"))
                {
                    // The scheme code of a loan line is the loan's identifier. SingleOrDefault
                    // throws if several loans share it, and the null case aborts the recovery.
                    var loanObj = (from l in new LoansInService().GetRecords(_mDAL,
                        listmStandingOrder.SchemeCode) select l).SingleOrDefault();

                    if (loanObj == null)
                    {
                        throw new LantaBexException(
                            "RecoverBOSASTO Error. Loan Not found " + listmStandingOrder.SchemeCode +
                                " For Doc No " + listmStandingOrder.SchemeCode);
                    }

                    //Remove arrears STOs already paid during current month for Account Balances
                    decimal dblTotalSTODeductedAlready = dbDataHelper.GetTotalStandingOrdersPaidToLoanAndInterest(
                        listmStandingOrder.SchemeCode, stoDBName, stoPeriodCode, listmStandingOrder.DocNum);

                    // Subtracts what standing orders under this document already paid to this
                    // loan's principal and interest in the period, so a rerun for the same period
                    // only tops up the difference. For example, SetAmount 1000 with 600 already
                    // paid leaves 400, and with 1200 already paid it leaves 0.
                    dblSTOAmount -= dblTotalSTODeductedAlready;

                    if (dblSTOAmount < 0)
                    {
                        dblSTOAmount = 0;
                    }

                    // Outstanding principal and interest are read without the period database and
                    // code. A negative balance is treated as zero just below.
                    decimal dblLoanBal = dbDataHelper.GetMemberBOSALoanBalance(null, null,
                        loanObj.LoanSerialNumber, null, null, mSaccoMember);

                    decimal dblInterestBal = dbDataHelper.GetMemberBOSAInterestBalance(null, null,
                        loanObj.LoanSerialNumber, null, null, mSaccoMember);

                    if (dblLoanBal < 0) dblLoanBal = 0;
                    if (dblInterestBal < 0) dblInterestBal = 0;

                    // Nothing is posted for the loan unless some amount remains and
                    // Utils.IsPastDate holds for the reference date against the loan start date,
                    // read in the sacco's date format. The loan also needs a positive principal
                    // balance, checked next.
                    if (dblSTOAmount > 0 && Utils.IsPastDate(stoRefDateInUser, loanObj.StartDate, _saccoSettings.DateFormat))
                    {
                        //deduct interest first :)

                        decimal dblInterestToDeduct = 0;

                        if (dblLoanBal > 0)
                        {
                            if (Utils.EqualsIgnoreCase(loanObj.InterestType, "Reducing Balance"))
                            {
                                // Both interest types read the interest balance for the given
                                // period. The result is clamped to zero, and it is set to zero
                                // when it exceeds the outstanding interest.
                                dblInterestToDeduct = dbDataHelper.GetMemberBOSAInterestBalance(null, null,
                                    loanObj.LoanSerialNumber, stoDBName, stoPeriodCode, mSaccoMember);
                            }
                            else
                            {
                                dblInterestToDeduct = dbDataHelper.GetMemberBOSAInterestBalance(null, null,
                                    loanObj.LoanSerialNumber, stoDBName, stoPeriodCode, mSaccoMember);
                            }

                            if (dblInterestToDeduct < 0)
                            {
                                dblInterestToDeduct = 0;
                            }

                            if (dblInterestToDeduct > dblInterestBal)
                            {
                                dblInterestToDeduct = 0;
                            }

                            /*
                             * The STO attribute DistributeToInterestAndLoan decides how the STO amount is split:
                             * If N then none of the STO amount will go to interest : everything to principal
                             * If A then the whole STO amount may go to interest first and the balance to the loan
                             */
                            if (!Utils.StringIsNullOrWhiteSpace(listmStandingOrder.DistributeToInterestAndLoan))
                            {
                                // With N the interest share becomes zero, so the whole amount goes
                                // to principal. With A the interest share is set to the full
                                // remaining amount, so after the cap below and the subtraction
                                // made when interest is posted nothing is left for principal; for
                                // example, 1000 with A posts 1000 as interest and 0 as principal.
                                // Any other value keeps the share at the outstanding interest
                                // balance.
                                if (Utils.EqualsIgnoreCase(
                                    listmStandingOrder.DistributeToInterestAndLoan, "N"))
                                {
                                    dblInterestBal = 0;
                                }

                                if (Utils.EqualsIgnoreCase(listmStandingOrder.DistributeToInterestAndLoan, "A"))
                                {
                                    dblInterestBal = dblSTOAmount;
                                }
                            }

                            // Keeps the interest share non-negative, so it cannot be posted or
                            // subtracted as a negative amount.
                            if (dblInterestBal < 0) dblInterestBal = 0;

                            if (dblSTOAmount > 0)
                            {
                                // The interest share never exceeds the remaining STO amount. For
                                // example, outstanding interest of 300 against an amount of 200
                                // posts 200 as interest.
                                if (dblInterestBal > dblSTOAmount)
                                {
                                    dblInterestBal = dblSTOAmount;
                                }

                                //Interest Deduction
                                if (dblInterestBal > dblViableBOSAOutgoingBalance || boolOverDrawAccount)
                                {
                                    // The share is cut to the usable balance only when the account
                                    // may not be overdrawn. In this branch, a member for whom
                                    // IsDirector returns true keeps the full share even without
                                    // boolOverDrawAccount.
                                    if (Utils.bolIsSaccoJalvarex)
                                    {
                                        //if not a director and overdraw not ticked then use available balance
                                        if (!dbDataHelper.IsDirector(mSaccoMember.EmployerCode, mSaccoMember.PayrollNo)
                                            && !boolOverDrawAccount)
                                        {
                                            dblInterestBal = dblViableBOSAOutgoingBalance;
                                        }
                                    }
                                    else
                                    {
                                        //if overdraw not ticked then use available balance
                                        if (!boolOverDrawAccount)
                                        {
                                            dblInterestBal = dblViableBOSAOutgoingBalance;
                                        }
                                    }

                                }

                                if (dblInterestBal > 0)
                                {
                                    //Transfer interest here..
                                    boolSTOHasFailed = false;

                                    // The interest paid comes off both the amount left for
                                    // principal and the usable balance. For example, an amount of
                                    // 1000, interest of 300 and a usable balance of 800 leave 700
                                    // for principal and 500 usable.
                                    dblSTOAmount -= dblInterestBal;
                                    dblViableBOSAOutgoingBalance -= dblInterestBal;

                                    // Interest is credited to the loan's InterestAccount in the
                                    // configured class and debited from the member's account, with
                                    // the loan code and the document number on the entry.
                                    Account mCreditAccount = new Account().GetAccount(_mDAL,
                                        loanObj.InterestAccount, _saccoSettings.ClassCode);


                                    PostTransaction(stoDBName, stoPeriodCode, stoPeriodName, mDebitMemAcc.AccountNo,
                                                mDebitMemAcc.AccountSysCode, mCreditAccount.UserCode, mCreditAccount.AccountSysCode, strActivityName,
                                                listmStandingOrder.DocNum, dblInterestBal, strPostUser,
                                                listmStandingOrder.SchemeCode, listmStandingOrder.SchemeCode,
                                                "STO: " + listmStandingOrder.SchemeName + " INTEREST " + listmStandingOrder.DocNum + " (" + sysDocNo + ")",
                                                mSaccoMember.EmployerCode, mSaccoMember.PayrollNo,
                                                mSaccoMember.EmployerCode, mSaccoMember.PayrollNo, stoRefDateInUser, strPostUserBranchCode,
                                                "", sysDocNo);


                                    // The member ledger records the same amount. Interest goes in
                                    // the last of the six amount arguments, principal in the
                                    // fourth and savings in the second. Loan postings pass the
                                    // scheme code after the empty string, while savings pass it
                                    // before; keep these positions in step with
                                    // PostMemberTransaction.
                                    PostMemberTransaction(stoDBName, stoPeriodCode,
                                        mSaccoMember.EmployerCode, mSaccoMember.PayrollNo, "", listmStandingOrder.SchemeCode,
                                        listmStandingOrder.DocNum, strActivityName,
                                        "Standing Order No " + listmStandingOrder.DocNum + " (" + sysDocNo + ")", 0, 0, 0, 0, 0,
                                        dblInterestBal, stoRefDateInMySQL);

                                    dblRecoveredAmount += dblInterestBal;

                                }


                                //Interest Deduction

                                if (dblViableBOSAOutgoingBalance < 0)
                                {
                                    // When overdrawing is allowed, paying interest can push the
                                    // usable balance below zero. It is reset so that the principal
                                    // cap below never becomes negative.
                                    dblViableBOSAOutgoingBalance = 0;
                                }


                                // Principal never exceeds the outstanding loan balance. For
                                // example, 700 left against a balance of 450 pays 450.
                                if (dblSTOAmount > dblLoanBal)
                                {
                                    dblSTOAmount = dblLoanBal;
                                }

                                //Loan Deduction
                                if (dblSTOAmount > dblViableBOSAOutgoingBalance || boolOverDrawAccount)
                                {
                                    // The same overdraw rule as for interest is applied to the
                                    // principal. In the example above, a usable balance of 500
                                    // would cap 700 at 500 unless overdrawing is allowed.
                                    if (Utils.bolIsSaccoJalvarex)
                                    {
                                        //if not a director and overdraw not ticked then use available balance
                                        if (!dbDataHelper.IsDirector(mSaccoMember.EmployerCode, mSaccoMember.PayrollNo)
                                            && !boolOverDrawAccount)
                                        {
                                            dblSTOAmount = dblViableBOSAOutgoingBalance;
                                        }
                                    }
                                    else
                                    {
                                        //if overdraw not ticked then use available balance
                                        if (!boolOverDrawAccount)
                                        {
                                            dblSTOAmount = dblViableBOSAOutgoingBalance;
                                        }
                                    }

                                }

                                // A principal of zero, whether from a fully paid loan or an empty
                                // account, posts nothing for this line.
                                if (dblSTOAmount > 0)
                                {
                                    //Transfer loan recovery to principal here..
                                    boolSTOHasFailed = false;

                                    // Principal is credited to the loan's LoanToMembersAccount and
                                    // debited from the member's account.
                                    Account mCreditAccount = new Account().GetAccount(_mDAL,
                                        loanObj.LoanToMembersAccount, _saccoSettings.ClassCode);

                                    // post data
                                    PostTransaction(stoDBName, stoPeriodCode, stoPeriodName, mDebitMemAcc.AccountNo,
                                            mDebitMemAcc.AccountSysCode, mCreditAccount.UserCode, mCreditAccount.AccountSysCode, strActivityName,
                                            listmStandingOrder.DocNum, dblSTOAmount, strPostUser,
                                            listmStandingOrder.SchemeCode, listmStandingOrder.SchemeCode,
                                            "STO: " + listmStandingOrder.SchemeName + " (" + sysDocNo + ")",
                                            mSaccoMember.EmployerCode, mSaccoMember.PayrollNo,
                                            mSaccoMember.EmployerCode, mSaccoMember.PayrollNo, stoRefDateInUser, strPostUserBranchCode,
                                            "", sysDocNo);

                                    // Post member transaction
                                    PostMemberTransaction(stoDBName, stoPeriodCode,
                                        mSaccoMember.EmployerCode, mSaccoMember.PayrollNo, "", listmStandingOrder.SchemeCode,
                                        listmStandingOrder.DocNum, strActivityName, "Standing Order(" + sysDocNo + ")", 0, 0, 0, dblSTOAmount, 0, 0, stoRefDateInMySQL);

                                    dblRecoveredAmount += dblSTOAmount;
                                }
                            }
                        }
                    }
                }
                else if (Utils.EqualsIgnoreCase(listmStandingOrder.SchemeType, "S"))
                {
                    //S - Savings Account

                    if (dblViableBOSAOutgoingBalance < 0)
                    {
                        // Savings lines start from the same usable balance, and this floor repeats
                        // the one applied when the balance was computed.
                        dblViableBOSAOutgoingBalance = 0;
                    }

                    if (Utils.bolIsSaccoJalvarex)
                    {
                        // In this branch, scheme 0003 is capped at a total of 7200. The scheme
                        // balance for the given period is read, and the amount is cut so that the
                        // two add up to at most 7200. For example, 7000 already in the scheme and
                        // an amount of 500 gives 200, and 7200 or more gives 0.
                        if (Utils.EqualsIgnoreCase(listmStandingOrder.SchemeCode, "0003"))
                        {

                            decimal dblTotalDepositAlreadyPaid = dbDataHelper.GetMemberBOSASchemeBalance(listmStandingOrder.SchemeCode,
                                stoDBName, stoPeriodCode, mSaccoMember);

                            if (dblTotalDepositAlreadyPaid >= 7200)
                            {
                                dblSTOAmount = 0;
                            }
                            else
                            {
                                if ((dblSTOAmount + dblTotalDepositAlreadyPaid) > 7200)
                                {
                                    dblSTOAmount = 7200 - dblTotalDepositAlreadyPaid;
                                }
                            }
                        }
                    }

                    /*Arrears already paid */
                    decimal dblTotalSTODeductedAlready = dbDataHelper.GetTotalStandingOrdersPaidToScheme(
                                    listmStandingOrder.SchemeCode, stoDBName, stoPeriodCode, listmStandingOrder.DocNum);

                    // As with loans, what this document already paid to the scheme in the period
                    // is subtracted, and the result is floored at zero so that reruns do not pay
                    // twice.
                    dblSTOAmount -= dblTotalSTODeductedAlready;

                    if (dblSTOAmount < 0)
                    {
                        dblSTOAmount = 0;
                    }

                    // Savings never overdraw: the amount is capped at the usable balance whatever
                    // boolOverDrawAccount says.
                    if (dblSTOAmount > dblViableBOSAOutgoingBalance)
                    {
                        dblSTOAmount = dblViableBOSAOutgoingBalance;
                    }

                    if (dblSTOAmount > 0)
                    {
                        // The scheme is looked up only when something will be posted. A missing
                        // scheme aborts the recovery, and postings made for earlier lines remain
                        // in the caller's transaction.
                        SavingScheme mSavingScheme = (from s in new SavingScheme().GetRecords(_mDAL,
                            listmStandingOrder.SchemeCode) select s).SingleOrDefault();


                        if (mSavingScheme == null)
                        {
                            throw new LantaBexException(
                                "STO Error. Failed to determine scheme from code " + listmStandingOrder.SchemeCode + " doc no " + listmStandingOrder.DocNum);
                        }

                        //Deduct on Transaction :)
                        boolSTOHasFailed = false;

                        // FUll Standing Order Entry To Current Account
                        PostTransaction(stoDBName, stoPeriodCode, stoPeriodName, mDebitMemAcc.AccountNo,
                                    mDebitMemAcc.AccountSysCode, mSavingScheme.SchemeAccount, mSavingScheme.SchemeAccSysCode, strActivityName,
                                    listmStandingOrder.DocNum, dblSTOAmount, strPostUser,
                                    listmStandingOrder.SchemeCode, listmStandingOrder.SchemeCode,
                                    "STO: " + listmStandingOrder.SchemeName.ToUpper() + " (" + sysDocNo + ")",
                                    mSaccoMember.EmployerCode, mSaccoMember.PayrollNo,
                                    mSaccoMember.EmployerCode, mSaccoMember.PayrollNo, stoRefDateInUser, strPostUserBranchCode, "",
                                    sysDocNo);

                        PostMemberTransaction(stoDBName, stoPeriodCode,
                        mSaccoMember.EmployerCode, mSaccoMember.PayrollNo, listmStandingOrder.SchemeCode, "",
                        listmStandingOrder.DocNum, strActivityName,
                        "Standing Order(" + sysDocNo + ")", 0, dblSTOAmount, 0, 0, 0, 0, stoRefDateInMySQL);

                        // Only the amount actually posted is added, after all the caps above.
                        dblRecoveredAmount += dblSTOAmount;

                    }

                }
                else if (Utils.EqualsIgnoreCase(listmStandingOrder.SchemeType, "I"))
                {
                    // The exception stops the recovery. Postings already made for earlier lines
                    // remain in the caller's transaction.
                    throw new LantaBexException("STO Type 'I' not supported");
                }
            }

            // Sum of the interest, principal and savings posted for all lines, or 0 if no line
            // could pay.
            return dblRecoveredAmount;
        }
        #endregion
        #region ProcessAutomaticSTO
        /// <summary>
        /// Runs the live AUTO standing order batch. Errors never reach the caller: the catch block
        /// logs the message, reports it through the progress handler and rolls back any open
        /// transaction, and the finally block rolls back any transaction still open when the method
        /// ends.
        /// </summary>
        public void ProcessAutomaticSTO(string strPostUser, string strPostUserBranch, IShowProgress progressHandler = null)
        {
            try
            {
                DBDataHelper dbHelper = new DBDataHelper(_mDAL, _saccoSettings);

                //params

                string strParamVal = "";

                // Each parameter is read as a string with the default 0.00 and copied to its
                // instance field only when it is a non-negative decimal. A negative or non-numeric
                // value leaves the field as it was.
                strParamVal = dbHelper.GetParamAsString("STO_CommsToOwn", "0.00");
                if (Utils.IsPositiveDecimalOrZero(strParamVal))
                {
                    dblSTO_CommsToOwn = Convert.ToDecimal(strParamVal);
                }

                strParamVal = dbHelper.GetParamAsString("STO_CommsToBOSA", "0.00");
                if (Utils.IsPositiveDecimalOrZero(strParamVal))
                {
                    dblSTO_CommsToBOSA = Convert.ToDecimal(strParamVal);
                }

                strParamVal = dbHelper.GetParamAsString("STO_CommsToOthers", "0.00");
                if (Utils.IsPositiveDecimalOrZero(strParamVal))
                {
                    dblSTO_CommsToOthers = Convert.ToDecimal(strParamVal);
                }

                strParamVal = dbHelper.GetParamAsString("STO_CommsToNonFOSA", "0.00");
                if (Utils.IsPositiveDecimalOrZero(strParamVal))
                {
                    dblSTO_CommsToNonFOSA = Convert.ToDecimal(strParamVal);
                }

                strParamVal = dbHelper.GetParamAsString("STO_PenaltyAmount", "0.00");
                if (Utils.IsPositiveDecimalOrZero(strParamVal))
                {
                    dblSTO_PenaltyAmount = Convert.ToDecimal(strParamVal);
                }

                strParamVal = dbHelper.GetParamAsString("STO_CommsDaily", "0.00");
                if (Utils.IsPositiveDecimalOrZero(strParamVal))
                {
                    dblSTO_CommsDaily = Convert.ToDecimal(strParamVal);
                }

                strParamVal = dbHelper.GetParamAsString("STO_CommsWeekly", "0.00");
                if (Utils.IsPositiveDecimalOrZero(strParamVal))
                {
                    dblSTO_CommsWeekly = Convert.ToDecimal(strParamVal);
                }

                //params

                this.progressHandler = progressHandler;

                // Exactly one excise duty settings record with an account is required.
                // SingleOrDefault throws when there are several, and that exception, like the ones
                // below, ends in the catch block.
                ExciseDutySettings currExciseDutySetting = (from e in new ExciseDutySettings().GetRecords(_mDAL) select e).SingleOrDefault();
                if (currExciseDutySetting == null)
                {
                    throw new LantaBexException("STO Error. Invalid Excise Duty Settings");
                }
                if (Utils.StringIsNullOrWhiteSpace(currExciseDutySetting.ExciseDutyAccount))
                {
                    throw new LantaBexException("STO Error. Invalid Excise Duty Settings");
                }

                // Whether excise duty is charged on the standing order commission is decided once
                // and passed to every record.
                bool bolSTOComsExciseDutyIsChargeableOnCommsRate = dbHelper.ExciseDutyChargeableOnComms(Utils.strExciseDutyCommsName_StandingOrderComms);
                
                string strSQL = "";

                // The commission account is resolved once from the AI settings and must have a
                // UserCode.
                Account mCommsAccount = dbHelper.GetAIAccount(Utils.AI_Standing_Order_Commission_Account);

                if (mCommsAccount == null)
                {
                    throw new LantaBexException(
                        "ProcessAutomaticSTO Error. STO Commssion Acc not set");
                }

                if (Utils.StringIsNullOrWhiteSpace(mCommsAccount.UserCode))
                {
                    throw new LantaBexException(
                        "ProcessAutomaticSTO Error. STO Commssion Acc not set");
                }

                //STO PENALTY ACCOUNT
                dynamic mPenAcDynamic = dbHelper.getSTOPenalty();

                // getSTOPenalty returns a dynamic object, so these property names are resolved
                // only at run time.
                string strPenAc = mPenAcDynamic.STOPenaltyAccUserCode;

                if (Utils.StringIsNullOrWhiteSpace(strPenAc))
                {
                    throw new LantaBexException(
                        "STO Penalty acc is not configured");
                }

                string strPenAmt = mPenAcDynamic.STOPenaltyAmount;

                decimal penAmount = 0.0m;

                // A zero, negative or non-numeric penalty amount becomes 0.
                if (Utils.IsPositiveDecimal(strPenAmt))
                {
                    penAmount = Convert.ToDecimal(strPenAmt);
                }

                // The penalty account is looked up by its user code in the BOSA module.
                Account mPenAcc = new Account().GetAccount(_mDAL, strPenAc, Utils.MODULE_BOSA);

                if (Utils.StringIsNullOrWhiteSpace(strPenAc))
                {
                    throw new LantaBexException(
                        "ProcessAutomaticSTO Error. STO Penalty Acc not set");
                }

                // This first message uses the server time captured before this call; the time is
                // refreshed after the query.
                if (progressHandler != null)
                {
                    progressHandler.ShowProgressMessage("Processing AUTO STO Initiated @ " +
                        _serverDateTime.DateTimeStampInMySQLFormat + " Updating and getting records..");
                }

                QuickLogger.LogToDefaultLogfFile(
                    _mDAL.LogDirPath, "Processing AUTO STO Initiated @ " +
                        _serverDateTime.DateTimeStampInMySQLFormat + " Updating and getting records..");

                // First branch of the union: monthly orders. Each branch selects the order
                // together with the system codes and names of its debit and credit accounts,
                // joined from AccountsList on user code and class code. The LEFT JOIN keeps orders
                // whose accounts are missing, with null codes.
                strSQL = "SELECT A.*,B.SysCode as DebitAccSysCode,C.SysCode as CreditAccSysCode," +
                  "B.AccountName AS DebitAccountName,C.AccountName AS CreditAccountName " +
                  "FROM Main.StandingOrder A " +
                  "LEFT JOIN Main.AccountsList B on A.DebitAcc = B.UserCode and A.ClassCode=B.ClassCode " +
                  "LEFT JOIN Main.AccountsList C on A.ClassCode = C.ClassCode and A.CreditAcc = C.UserCode ";

                // The catch-up gap is 20 days whether or not the latest period code is 2.
                // Convert.ToInt32 throws for a non-numeric period code, which ends the run in the
                // catch block.
                int iDaysDifference = 20;

                if (Convert
                   .ToInt32(_saccoSettings.LatestPeriodCode) == 2)
                {
                    iDaysDifference = 20;
                }

                // A monthly order is due when it is not stopped and is AUTO, and one of three
                // rules holds. It is recurrent, today is its WhichDayOf and it was not deducted
                // today. Or it is recurrent, at least 20 days have passed since LastDeducted and
                // today is on or after WhichDayOf. Or it is one-off, a month has passed since
                // LastDeducted and MonthsRemaining is positive. For example, WhichDayOf 5, today
                // the 12th and a last deduction 25 days ago selects the order through the second
                // rule.
                strSQL += " WHERE IsStopped='N' AND RecoveryPoint = 'AUTO' " +
                   "AND ( (IsRecurrent = 'Y' And (Day(CURRENT_DATE) = WhichDayOf) And LastDeducted <>CURRENT_DATE) " +
                  "OR (IsRecurrent = 'Y' AND (TO_DAYS(CURRENT_DATE())-TO_DAYS(LastDeducted))>=" + iDaysDifference.ToString() + 
                      " AND (Day(CURRENT_DATE) >= WhichDayOf)) " + 
                  "OR  (IsRecurrent = 'N' AND ADDDATE(LastDeducted,INTERVAL 1 MONTH) <=CURRENT_DATE And MonthsRemaining > 0) )";

                // Orders without a document number are excluded in all three branches.
                strSQL += " AND A.DocNum IS NOT NULL AND LENGTH(A.DocNum)>0 ";

                strSQL += " AND A.Frequency='MONTHLY' ";

                // UNION ALL does not remove duplicates. Each branch filters on a different
                // Frequency, so an order appears at most once.
                strSQL = strSQL + " UNION ALL " + Environment.NewLine;

                strSQL += "SELECT A.*,B.SysCode as DebitAccSysCode,C.SysCode as CreditAccSysCode," +
                             "B.AccountName AS DebitAccountName,C.AccountName AS CreditAccountName " +
                             "FROM Main.StandingOrder A " +

               "LEFT JOIN Main.AccountsList B on A.DebitAcc = B.UserCode and A.ClassCode=B.ClassCode " +
               "LEFT JOIN Main.AccountsList C on A.ClassCode = C.ClassCode and A.CreditAcc = C.UserCode " +
               "WHERE IsStopped='N' AND RecoveryPoint = 'AUTO' " +
               " AND A.DocNum IS NOT NULL AND LENGTH(A.DocNum)>0 ";

                // Weekly orders are selected whenever MySQL's DAYOFWEEK for today (1 is Sunday, 7
                // is Saturday) is at or past STODayOfWeek. This branch has no LastDeducted
                // condition.
                strSQL += " AND A.Frequency='WEEKLY' AND (DAYOFWEEK(NOW())>=A.STODayOfWeek) ";

                strSQL = strSQL + " UNION ALL " + Environment.NewLine;

                strSQL += "SELECT A.*,B.SysCode as DebitAccSysCode,C.SysCode as CreditAccSysCode," +
                             "B.AccountName AS DebitAccountName,C.AccountName AS CreditAccountName " +
                             "FROM Main.StandingOrder A " +
               "LEFT JOIN Main.AccountsList B on A.DebitAcc = B.UserCode and A.ClassCode=B.ClassCode " +
               "LEFT JOIN Main.AccountsList C on A.ClassCode = C.ClassCode and A.CreditAcc = C.UserCode " +
               "WHERE IsStopped='N' AND RecoveryPoint = 'AUTO' " +
                 " AND A.DocNum IS NOT NULL AND LENGTH(A.DocNum)>0 "; 

                /*
                 * DAILY STOs are picked up once the current hour has reached the hour set in STOHourOfDay
                 */
                strSQL += " AND A.Frequency='DAILY' AND (HOUR(NOW())>=A.STOHourOfDay)  ";

                Utils.IsDebugMode();

                // The whole union is passed to StandingOrder.GetRecords with the three filter
                // arguments null. Daily orders, like weekly ones, are selected without a
                // LastDeducted condition.
                List<StandingOrder> listStandingOrder = new StandingOrder().GetRecords(_mDAL,
                     null, null, null, strSQL);

                // One random reference, generated with the length argument 6 and prefixed with "
                // Ref ", is created per run and passed with every record, so all postings from one
                // run share it.
                string strRefNum = Utils.GenerateRandomSecureNumber(6);

                strRefNum = " Ref " + strRefNum;

                if (progressHandler != null)
                {
                    progressHandler.ProcessingStarting(null);
                }

                // The server time is reread after the query, so the Started message shows when
                // processing of the records actually begins.
                _serverDateTime = _mDAL.GetServerDateTime();

                if (progressHandler != null)
                {
                    progressHandler.ShowProgressMessage("Processing AUTO STO Started @ " +
                        _serverDateTime.DateTimeStampInMySQLFormat + " , " + listStandingOrder.Count
                            .ToString() + " records ");
                }

                QuickLogger.LogToDefaultLogfFile(
                   _mDAL.LogDirPath, "Processing AUTO STO Started @ " +
                       _serverDateTime.DateTimeStampInMySQLFormat + " , " + listStandingOrder.Count
                           .ToString() + " records ");

                // Today's date is taken from the database server, and the week containing it is
                // resolved once for all weekly orders.
                string strDateInMySQL = _mDAL.GetServerDateTime().DateInMySQLFormat;
                string strCurrWeekStartDate = "";
                string strCurrWeekEndDate = "";
                string strDateFrom = "";
                string strDateTo = "";

                // Monday to Sunday.
                PeriodManager.GetFirstAndLastDateOfWeek(_mDAL,
                    true, strDateInMySQL, out strCurrWeekStartDate, out strCurrWeekEndDate);

                // A blank week boundary would give weekly orders an empty range, so the run stops
                // before any record is processed.
                if (Utils.StringIsNullOrWhiteSpace(strCurrWeekStartDate) ||
                    Utils.StringIsNullOrWhiteSpace(strCurrWeekEndDate))
                {
                    throw new LantaBexException(
                        "STO Error. Failed to determine week start/end date from " + strDateInMySQL);
                }

                // Records are processed in the order the query returns them. ShowProgress is given
                // the last index as its maximum, so the bar reaches it on the final record.
                for (int i = 0; i <= listStandingOrder.Count - 1; i++)
                {
                    StandingOrder mStandingOrder = listStandingOrder[i];

                    if (progressHandler != null)
                    {
                        progressHandler.ShowProgress(listStandingOrder.Count - 1, i);
                    }

                    if (progressHandler != null)
                    {
                        progressHandler.ShowProgressMessage("Processing AUTO STO Doc No. " + mStandingOrder.DocNum + 
                            " Rec No " + i.ToString() + 
                             " of " + listStandingOrder.Count.ToString());
                    }

                    // Daily orders get today as both ends of the range, weekly orders get the
                    // Monday-to-Sunday week, and monthly orders get empty strings.
                    // ProcessAutoSTORecord receives this range together with today's date.
                    if (Utils.EqualsIgnoreCase(mStandingOrder.Frequency, "DAILY"))
                    {
                        strDateFrom = strDateInMySQL;
                        strDateTo = strDateInMySQL;
                    }
                    else if (Utils.EqualsIgnoreCase(mStandingOrder.Frequency, "WEEKLY"))
                    {
                        strDateFrom = strCurrWeekStartDate;
                        strDateTo = strCurrWeekEndDate;
                    }
                    else
                    {
                        strDateFrom = "";
                        strDateTo = "";
                    }

                    // Each record is processed with the shared reference and with the accounts,
                    // penalty amount and excise settings resolved above. An exception from any
                    // record stops the loop and skips the remaining records.
                    ProcessAutoSTORecord(
                        mStandingOrder,
                        strRefNum,
                        mCommsAccount,
                        mPenAcc, penAmount,
                        currExciseDutySetting,
                        bolSTOComsExciseDutyIsChargeableOnCommsRate,
                        strPostUser, strPostUserBranch, strDateInMySQL, strDateFrom, strDateTo);
                    
                }

                if (progressHandler != null)
                {
                    progressHandler.ShowProgressMessage("Processing AUTO STO Finished @ " +
                       _serverDateTime.DateTimeStampInMySQLFormat + " , " +
                       listStandingOrder.Count.ToString() + " records processed");
                }

                // Reread so that the Finished log line carries the time processing ended; the
                // progress message above still shows the earlier time.
                _serverDateTime = _mDAL.GetServerDateTime();

                QuickLogger.LogToDefaultLogfFile(
                   _mDAL.LogDirPath, "Processing AUTO STO Finished @ " +
                       _serverDateTime.DateTimeStampInMySQLFormat + " , " +
                       listStandingOrder.Count.ToString() + " records processed");

                if (progressHandler != null)
                {
                    progressHandler.ProcessingComplete(null);
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed here. Callers get no error and must look at the log
                // file or the progress messages.
                QuickLogger.LogToDefaultLogfFile(
                                     _mDAL.LogDirPath, ex.Message);

                if (this.progressHandler != null)
                {
                    this.progressHandler.ShowProgressMessage("ERROR: " + ex.Message);
                }

                if (_mDAL.GetTransaction() != null)
                {
                    _mDAL.RollBackTrans();
                }
            }
            finally
            {
                // Runs on success as well, so any transaction still open after all records is
                // rolled back. Work meant to persist has to be committed before this point.
                if (_mDAL.GetTransaction() != null)
                {
                    _mDAL.RollBackTrans();
                }
            }
        }
        #endregion
        #region ProcessAutomaticSTOBackDated
        /// <summary>
        /// For STO processing by date
        /// </summary>
        /// <param name="stoDBName"></param>
        /// <param name="stoPeriodCode"></param>
        /// <param name="stoRefDateInUser"></param>
        /// <param name="strPostUser"></param>
        /// <param name="strPostUserBranch"></param>
        /// <param name="progressHandler"></param>
        public void ProcessAutomaticSTOBackDated(string stoDBName, string stoPeriodCode, string stoRefDateInUser, string strPostUser, string strPostUserBranch, IShowProgress progressHandler = null)
        {
            // Backdated run for one period database and period code that selects only monthly AUTO
            // orders. This method writes no progress messages or log lines and catches nothing, so
            // an exception from any record reaches the caller.
            this.progressHandler = progressHandler;
            DBDataHelper dbHelper = new DBDataHelper(_mDAL, _saccoSettings);
            // The user-format reference date is converted once, and both forms are passed on to
            // each record.
            string stoRefDateInMySQL = Utils.ConvertUserDateToMySQL(stoRefDateInUser);
            dynamic mPenAcDynamic = dbHelper.getSTOPenalty();
            // Unlike the live run, the penalty account and amount are not validated here. A
            // non-positive or non-numeric amount becomes 0 when each record is called.
            string strPenAmt = mPenAcDynamic.STOPenaltyAmount, strPenAc = mPenAcDynamic.STOPenaltyAccUserCode;
            string strRefNum = " Ref " + Utils.GenerateRandomSecureNumber(6);

            //the monthly AUTO standing orders that fell due by the reference date
            string strSQL = "SELECT A.*,B.SysCode as DebitAccSysCode,C.SysCode as CreditAccSysCode," +
                  "B.AccountName AS DebitAccountName,C.AccountName AS CreditAccountName " +
                  "FROM Main.StandingOrder A " +
                  "LEFT JOIN Main.AccountsList B on A.DebitAcc = B.UserCode and A.ClassCode=B.ClassCode " +
                  "LEFT JOIN Main.AccountsList C on A.ClassCode = C.ClassCode and A.CreditAcc = C.UserCode " +
                  "WHERE IsStopped='N' AND RecoveryPoint = 'AUTO' AND A.Frequency='MONTHLY' AND A.WhichDayOf<=DAY('" + Utils.ReplaceChars(stoRefDateInMySQL) + "') " +
                  "AND A.DocNum IS NOT NULL AND LENGTH(A.DocNum)>0 ";

            // An order qualifies when its WhichDayOf is on or before the day of the month of the
            // reference date; there is no LastDeducted condition. For example, a reference date of
            // the 15th selects orders set for days 1 to 15.
            foreach (StandingOrder mStandingOrder in new StandingOrder().GetRecords(_mDAL, null, null, null, strSQL))
            {
                // The period name, commission account, penalty account, excise settings and excise
                // flag are looked up again for every order and passed on as returned.
                // SingleOrDefault throws if there is more than one excise duty settings record.
                ProcessAutoSTORecordBackDated(stoDBName, stoPeriodCode, GetPeriodNameFromDB(stoDBName, stoPeriodCode, _saccoSettings.ClassCode),
                    stoRefDateInUser, stoRefDateInMySQL, mStandingOrder, strRefNum,
                    dbHelper.GetAIAccount(Utils.AI_Standing_Order_Commission_Account), new Account().GetAccount(_mDAL, strPenAc, Utils.MODULE_BOSA),
                    Utils.IsPositiveDecimal(strPenAmt) ? Convert.ToDecimal(strPenAmt) : 0.0m, new ExciseDutySettings().GetRecords(_mDAL).SingleOrDefault(),
                    dbHelper.ExciseDutyChargeableOnComms(Utils.strExciseDutyCommsName_StandingOrderComms), strPostUser, strPostUserBranch);
            }
        }
        #endregion
    }
}
