/*
 * Posts an approved loan inside the caller's open SQL transaction. PostLoan validates the member,
 * the loan type and the approval, writes the loan to LoansInService and PostedLoans, and clears it
 * from the approval, rejection and deferral queues. It then books each credit-side
 * auto-distribution row (a loan, interest, scheme or account offset), with optional commission and
 * excise duty. After that come the loan type's post deductions and their excise, all through one
 * Accounting instance against the loan type's ledger account. What remains of the approved amount
 * goes to the appraisal's credit account, the loan amount and instalment are recomputed from the
 * posted balance, and a repayment advice row and an audit entry close the post.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    // Manages ALL Loans releated processes
    public partial class LoansManager
    {
        #region Loans Processing

        /// <summary>
        /// First things first, this function must ONLY be called on a TRANSACTION
        /// ************This MUST be run on a SQL Transaction*******
        /// Receives LoanSerialNumber then configures it into LoansInService
        /// </summary>
        public string PostLoan(String LoanSerialNumber, String MemberNo, String DBName, String PostUsername, String BranchCode, Boolean IsMBankingAutoLoan = false)
        {
            //Confirm if the processing has everything to proceed
            SaccoMember mLoanee = null;
            // Both lookups stay null until the checks below fill them; the loan type is found
            // later from the first character of the serial number.
            LoanTypes mCurrentLoanType = null;


            #region Initial Checks
            // The guard only checks that mDAL holds an open transaction. Every later edit, insert,
            // delete and posting goes through that same mDAL, and this method never commits or
            // rolls back, so a throw at any later point leaves that decision to the caller.
            if (mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction!!");
            }
            // Ledger postings, the PostedLoans row and the in-service PostDb use the latest
            // database and period from settings. The appraisal, the queue tables and the online
            // application lookup use the caller's DBName. The two can name different databases.
            String LatestDBName = _saccoSettings.LatestDB;
            String LatestPeriodCode = _saccoSettings.LatestPeriodCode;
            String LatestPeriodName = _saccoSettings.LatestPeriodName;


            // The argument checks run in this order and stop at the first failure, so an empty
            // username is reported before a missing DB, member number or serial.
            if (String.IsNullOrWhiteSpace(PostUsername))
            {
                throw new LantaBexException("Invalid post username supplied");
            }
            if (String.IsNullOrWhiteSpace(DBName))
            {
                throw new LantaBexException("Specify DB");
            }
            if (String.IsNullOrWhiteSpace(MemberNo))
            {
                throw new LantaBexException("Specify Member Number");
            }
            if (String.IsNullOrWhiteSpace(LoanSerialNumber))
            {
                throw new LantaBexException("Specify Loan Serial Number");
            }
            // SingleOrDefault throws if the member number matches more than one record, rather
            // than picking one. No match gives null and the Invalid Loanee error.
            mLoanee = new SaccoMember().GetRecords(mDAL, MemberNo).SingleOrDefault();

            if (mLoanee == null)
            {
                throw new LantaBexException("Invalid Loanee");
            }
            if (Utils.StringIsNullOrWhiteSpace(mLoanee.MemberNo))
            {
                throw new LantaBexException("Invalid Loanee Member Number");
            }
            // Only the withdrawn and deceased BOSA statuses block posting; any other status passes
            // these checks.
            if (mLoanee.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_WITHDRAWN)
            {
                throw new LantaBexException("Loanee Status is 'WITHDRAWN'");
            }
            if (mLoanee.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_DECEASED)
            {
                throw new LantaBexException("Loanee Status is 'DECEASED'");
            }


            // The loan type key is the serial's first character, so a serial starting with A reads
            // type A. The start date is derived from that type here, before the loan details are
            // checked for null.
            mCurrentLoanType = new LoanTypes().GetRecords(mDAL, null, LoanSerialNumber.Substring(0, 1)).SingleOrDefault();
            // The returned details bundle the appraisal, the approved-loan record, the loan type
            // and the auto-distribution rows, and every later step reads from them.
            LoanDetails mLoanDetails = GetLoanDetails(DBName, LoanSerialNumber);
            xDate mStartDate = ProcessLoanStartDate(mCurrentLoanType.LoanTypeCode);

            if (mLoanDetails == null)
            {
                throw new LantaBexException("Loan not found");
            }
            if (mLoanDetails.mLoanAppraisals == null)
            {
                throw new LantaBexException("Loan appraisal not found");
            }
            // The approved amount, not the requested one, is what gets disbursed. It must be
            // positive, no larger than the requested amount, and within the type's LoanMaxAmount.
            // For example, requested 100,000 and approved 120,000 fails the second check.
            decimal ProcessingAmount = Convert.ToDecimal(mLoanDetails.mApprovedLoans.ApprovedAmount);
            if (ProcessingAmount <= 0)
            {
                throw new LantaBexException("Invalid Approved Amount");
            }
            if (Convert.ToDecimal(mLoanDetails.mLoanAppraisals.RequestedAmount) < Convert.ToDecimal(ProcessingAmount))
            {
                throw new LantaBexException("Cannot approve more than requested");
            }
            //MAX LOAN AMOUNT
            if (Convert.ToDecimal(mCurrentLoanType.LoanMaxAmount) < ProcessingAmount)
            {
                throw new LantaBexException("Maximum for this loan is " + mCurrentLoanType.LoanMaxAmount);
            }

            //MAX LOAN ITEMS
            int MemberBOSALoanCountByType = 0;
            // Counts the member's existing loans of this type in the latest database and period.
            // The same count is stored below as the new loan's LoanCycle.
            MemberBOSALoanCountByType = (new DBDataHelper(mDAL, _saccoSettings)).GetMemberBOSALoanCountByType(mCurrentLoanType.LoanTypeCode, null, null, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, mLoanee, true);
            // For a dual type the post fails only when MaxLoanType is above 1 and the count plus
            // this loan exceeds it. With MaxLoanType 3 and 3 existing loans, 4 > 3 throws; a
            // MaxLoanType of 0 or 1 sets no limit. A non-dual type allows no existing loan of that
            // type at all.
            if (mCurrentLoanType.LoanDual.ToLower() == "yes")
            {
                if (Convert.ToInt32(mCurrentLoanType.MaxLoanType) < (MemberBOSALoanCountByType + 1) && Convert.ToInt32(mCurrentLoanType.MaxLoanType) > 1)
                {
                    throw new LantaBexException("Maximum number of this loan is " + mCurrentLoanType.MaxLoanType);
                }
            }
            else
            {
                if ((MemberBOSALoanCountByType + 1) > 1)
                {
                    throw new LantaBexException("Maximum number of this loan is " + mCurrentLoanType.MaxLoanType);
                }
            }

            // The names are compared case-insensitively. The same user may approve and post only
            // when the call is flagged as an M-Banking auto loan.
            if (mLoanDetails.mLoanAppraisals.ApproveUser.ToLower() == PostUsername.ToLower() && IsMBankingAutoLoan == false)
            {
                throw new LantaBexException("You cannot approve and post the same loan");
            }

            //CLEAR CANCELLED MEMBER
            if (!Utils.StringIsNullOrWhiteSpace(mLoanDetails.mLoanAppraisals.OnlineApplicationNo))
            {
                // Only appraisals linked to an online application are checked here. A missing
                // application record lets posting continue, while a UserCancelled or Rejected
                // status stops it.
                MemberLoanApplication mMobLnApp = new MemberLoanApplication().GetRecords(mDAL, DBName, mLoanDetails.mLoanAppraisals.OnlineApplicationNo).SingleOrDefault();
                if (mMobLnApp != null)
                {
                    if (Utils.EqualsIgnoreCase(mMobLnApp.ProcessStatus, "UserCancelled"))
                    {
                        throw new LantaBexException("Member has cancelled loan application");
                    }
                    if (Utils.EqualsIgnoreCase(mMobLnApp.ProcessStatus, "Rejected"))
                    {
                        throw new LantaBexException("Loan application has been rejected by HOD");
                    }
                }
            }
            #endregion Initial Checks
            // just incase it was rejected
            mDAL.ExecuteQuery("DELETE FROM " + DBName + ".RejectedLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(LoanSerialNumber) + "'");
            //just incase it was deferred
            mDAL.ExecuteQuery("DELETE FROM " + DBName + ".DeferredLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(LoanSerialNumber) + "'");

            // The disbursement target is the appraisal's CreditAccount, resolved under class BOSA.
            // The net payout at the end is posted to this account.
            Account mCrAccount = new Account();
            mCrAccount = mCrAccount.GetAccount(mDAL, mLoanDetails.mLoanAppraisals.CreditAccount, "BOSA");
            if (mCrAccount == null)
            {
                throw new LantaBexException("Credit A/C is invalid " + mLoanDetails.mLoanAppraisals.CreditAccount);
            }
            xDate xmStartDate = new xDate();
            xmStartDate = ProcessLoanStartDate(mCurrentLoanType.LoanTypeCode);
            // CurrDate supplies the issue date in both MySQL and user formats. The MySQL form
            // stamps LoansInService and PostedLoans, and the user form dates every ledger posting.
            CurrDate mLoanIssueDate = new CurrDate(mDAL);
            // The appraisal is saved as In-Service before any posting, with its loan and verify
            // dates converted to MySQL format. It is saved again after the postings to add the
            // voucher number.
            mLoanDetails.mLoanAppraisals.PostUser = PostUsername;
            mLoanDetails.mLoanAppraisals.LoanStatus = "In-Service";
            mLoanDetails.mLoanAppraisals.LoanDate = LantaBex.Common.Utilities.Utils.ConvertUserDateToMySQL(mLoanDetails.mLoanAppraisals.LoanDate);
            mLoanDetails.mLoanAppraisals.VerifyDate = LantaBex.Common.Utilities.Utils.ConvertUserDateToMySQL(mLoanDetails.mLoanAppraisals.VerifyDate);
            mLoanDetails.mLoanAppraisals.SaveAsEdit(mDAL, DBName, LoanSerialNumber);

            // Exactly one excise settings row is expected. Its rate and duty account serve every
            // excise posting below, in both the commission and charge sections.
            ExciseDutySettings eS = new ExciseDutySettings().GetRecords(mDAL).SingleOrDefault();
            if (eS == null)
            {
                throw new LantaBexException("Invalid Excise Duty Settings");
            }

            Account exciseAcc = new Account();
            // The excise account is resolved by its system code alone, with no class code.
            exciseAcc = exciseAcc.GetAccount(mDAL, eS.ExciseDutyAccountSysCode);

            Account lnAcc = new Account();
            // lnAcc is the loan type's ledger account. It is the first account argument of every
            // PostTransaction below, paired with the offset, commission, charge, excise or payout
            // account.
            lnAcc = lnAcc.GetAccount(mDAL, mCurrentLoanType.LoanAccount, _saccoSettings.ClassCode);

            Account DrAcc = new Account();
            DrAcc = DrAcc.GetAccount(mDAL, mLoanDetails.mLoanAppraisals.CreditAccount, _saccoSettings.ClassCode);
            // This one Accounting instance carries every member and ledger posting that follows,
            // all in the latest database and period.
            Accounting mAccounting = new Accounting(mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods, null);
            // Staff status matters only in the two charge loops, where a charge to an income
            // account can be set to zero for staff.
            bool bolIsStaff = dbDataHelper.IsStaff(mLoanee.MemberNo, true);
            // The member number and the appraisal's member number are compared case-insensitively.
            // The appraisal has already been saved as In-Service at this point, so a throw here
            // relies on the caller's transaction handling.
            if (Utils.EqualsIgnoreCase(mLoanee.MemberNo, mLoanDetails.mLoanAppraisals.MemberNumber) == false)
            {
                throw new LantaBexException("Loanee member number conflicts with appraisal!");
            }
            // The serial number doubles as the cheque or voucher number for every posting, and it
            // is written back to the appraisal as VoucherNo.
            String ChequeNo = mLoanDetails.mLoanAppraisals.LoanSerialNumber;
            LoansInService objLoanService = new LoansInService();
            // The record starts with its balance and interest base equal to the approved amount.
            // LoanAmount and InstallmentAmount are overwritten at the end from the posted balance.
            objLoanService.BalanceToCalculateInterest = ProcessingAmount;
            objLoanService.BankRate = 0;
            objLoanService.Commission = 0;
            objLoanService.ConstantAmt = mLoanDetails.mApprovedLoans.InstallmentAmount;
            objLoanService.InsuranceFactor = 0.000M;
            objLoanService.Interest = mCurrentLoanType.Percentage;
            // A LoanFlatRate of YES in any case maps to Fixed Rate; any other value maps to
            // Reducing Balance.
            if (Utils.EqualsIgnoreCase(mCurrentLoanType.LoanFlatRate, "YES"))
            {
                objLoanService.InterestType = "Fixed Rate";
            }
            else
            {
                objLoanService.InterestType = "Reducing Balance";
            }

            objLoanService.ConstantInt = "N";
            objLoanService.InstallmentAmount = mLoanDetails.mApprovedLoans.InstallmentAmount;
            objLoanService.IssueDate = mLoanIssueDate.DateInMySQL;
            objLoanService.LnIntrust = "N";
            objLoanService.LnRecheduled = "N";
            objLoanService.LoanAmount = ProcessingAmount;
            objLoanService.LoanBalance = objLoanService.LoanAmount;
            // LoanCycle is the count of existing loans of this type, so a member's first loan of
            // the type records cycle 0.
            objLoanService.LoanCycle = MemberBOSALoanCountByType.ToString();
            objLoanService.LoanSerialNumber = LoanSerialNumber;
            objLoanService.LoanStatus = "In-Service";
            objLoanService.LoanType = mCurrentLoanType.LoanSerialIdentifier;
            objLoanService.MemberNumber = mLoanee.MemberNo;
            // PostDb records the latest database, which may differ from DBName, where the
            // appraisal lives.
            objLoanService.PostDb = LatestDBName;

            // The recovery sources are copied from the loan type as they stand.
            objLoanService.RecAuto = mCurrentLoanType.RecAuto;
            objLoanService.RecDividends = mCurrentLoanType.RecDividends;
            objLoanService.RecFromCashDep = mCurrentLoanType.RecFromCashDep;
            objLoanService.RecFromChqs = mCurrentLoanType.RecFromChqs;
            objLoanService.RecFromRefunds = mCurrentLoanType.RecFromRefunds;
            objLoanService.RecFromSal = mCurrentLoanType.RecFromSal;

            objLoanService.RepayFormular = mCurrentLoanType.RepayFormular;
            objLoanService.RepaymentPeriod = mLoanDetails.mApprovedLoans.RepaymentPeriod;
            // The start fields come from the type-based start date computed before the checks.
            objLoanService.StartDate = mStartDate.FullDateInMySQL;
            objLoanService.StartMonthName = mStartDate.MonthName;
            objLoanService.StartPeriod = mStartDate.MonthNo;
            objLoanService.StartYear = Convert.ToInt32(mStartDate.YearNo);
            objLoanService.CrAccount = mLoanDetails.mLoanAppraisals.CreditAccount;
            objLoanService.ClassCode = mLoanDetails.mLoanAppraisals.ClassCode;
            // The row is inserted before the postings. The branch and final amount UPDATE
            // statements below find it by LoanSerialNumber in Main.LoansInService.
            objLoanService.SaveAsNew(mDAL);
            //SET BRANCH
            try
            {
                // The branch is set only when one is supplied. Any exception from this update is
                // caught and discarded, so the post goes on without it.
                if (!Utils.StringIsNullOrWhiteSpace(BranchCode))
                {
                    mDAL.ExecuteQuery("UPDATE Main.LoansInService SET BranchCode='" + Utils.ReplaceChars(BranchCode) + "' WHERE LoanSerialNumber='" + Utils.ReplaceChars(LoanSerialNumber) + "'");
                }
            }
            catch (Exception conEx)
            {
                //ignore
            }

            //Log the posted loan
            PostedLoans mPostedLoans = new PostedLoans();
            // The PostedLoans log uses the issue date as both the cheque date and the posting
            // date. It is saved in the latest database under the latest period code.
            mPostedLoans.ChequeDate = mLoanIssueDate.DateInMySQL;
            mPostedLoans.ChequeNo = ChequeNo;
            mPostedLoans.DateOfPosting = mLoanIssueDate.DateInMySQL;
            mPostedLoans.InstallmentAmount = mLoanDetails.mApprovedLoans.InstallmentAmount;
            mPostedLoans.LoanSerialNumber = LoanSerialNumber;
            mPostedLoans.PostedAmount = ProcessingAmount;
            mPostedLoans.PostingPeriod = LatestPeriodCode;
            mPostedLoans.RepaymentPeriod = mLoanDetails.mApprovedLoans.RepaymentPeriod;
            mPostedLoans.StartMonthName = mStartDate.MonthName;
            mPostedLoans.StartPeriod = mStartDate.MonthNo;
            mPostedLoans.StartYear = Convert.ToInt32(mStartDate.YearNo);
            mPostedLoans.SaveAsNew(mDAL, LatestDBName);

            //Delete the loan from the queue
            mDAL.ExecuteQuery("DELETE FROM " + DBName + ".ApprovedLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(LoanSerialNumber) + "'");

            //just incase it was deferred
            mDAL.ExecuteQuery("DELETE FROM " + DBName + ".DeferredLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(LoanSerialNumber) + "'");
            mDAL.ExecuteQuery("DELETE FROM " + DBName + ".ApprovedLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(LoanSerialNumber) + "'");


            // pdCreditAmount totals everything taken off the approved amount before payout: auto
            // offsets, their commission and excise, and the L-group charges with their excise. For
            // example, a 30,000 loan offset with 1,500 commission and 300 excise adds 31,800.
            decimal pdCreditAmount = 0;
            //AutoLN / SAR Section
            foreach (AutoLnDistribution mRec in mLoanDetails.mAutoLnDistribution.Where(x => x.TransMaintype == "CR").ToList())
            {
                BridgingComms objBridging = null;
                if (Utils.StringIsNullOrWhiteSpace(mRec.AccCr))
                {
                    throw new LantaBexException("Failed to get Credit account while processing offsets for " + LoanSerialNumber);
                }

                // The offset's credit account is resolved by AccCr alone, without the class code
                // used for the loan and commission accounts. A blank or unknown account aborts the
                // post.
                Account CreditAccount = new Account().GetAccount(mDAL, mRec.AccCr);
                if (CreditAccount == null)
                {
                    throw new LantaBexException("Failed to get Credit account while processing offsets for " + LoanSerialNumber);
                }

                // TransType L clears another loan's principal. It posts a PAY member row of
                // AutoAmt on the new serial and another on ClearLoanCode in a later amount
                // position, then one ledger entry of AutoAmt between lnAcc and the credit account.
                if (mRec.TransType.ToLower() == "L".ToLower())
                {
                    if (Utils.StringIsNullOrWhiteSpace(mRec.ClearLoanCode))
                    {
                        throw new LantaBexException("Invalid Loan Serial No to offset Loan Balance");
                    }
                    // The cleared loan's type comes from the first character of its serial. Here
                    // it only selects the commission setup in BridgingComms.
                    LoanTypes oLngTypes = new LoanTypes().GetRecords(mDAL, null, Utils.Left(mRec.ClearLoanCode, 1)).SingleOrDefault();
                    if (oLngTypes == null)
                    {
                        throw new LantaBexException("Failed to determine Offset Loan Details for " + mRec.ClearLoanCode);
                    }
                    objBridging = new BridgingComms(oLngTypes.LoanTypeCode, null, mDAL);
                    if (objBridging != null)
                    {
                        objBridging.Description = "Comms. Auto Clear Loan: " + mRec.ClearLoanCode;
                    }

                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "PAY", "Auto Loan Off-set " + mRec.ClearLoanCode, 0, 0, mRec.AutoAmt);
                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", mRec.ClearLoanCode, ChequeNo, "PAY", "Auto Loan Off-set " + mRec.ClearLoanCode, 0, 0, 0, mRec.AutoAmt);

                    mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, CreditAccount, "Loan Charge", ChequeNo, mRec.AutoAmt, PostUsername, LoanSerialNumber, mRec.ClearLoanCode, "Auto Loan Off-set " + mRec.ClearLoanCode, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);

                    pdCreditAmount += mRec.AutoAmt;
                }
                else if (mRec.TransType.ToLower() == "I".ToLower())
                {
                    if (Utils.StringIsNullOrWhiteSpace(mRec.OffsetInt))
                    {
                        throw new LantaBexException("Invalid Loan Serial No to offset Interest");
                    }
                    LoanTypes oLngTypes = new LoanTypes().GetRecords(mDAL, null, Utils.Left(mRec.OffsetInt, 1)).SingleOrDefault();
                    if (oLngTypes == null)
                    {
                        throw new LantaBexException("Failed to determine Offset Loan Details for " + mRec.OffsetInt);
                    }
                    objBridging = new BridgingComms(oLngTypes.LoanTypeCode, null, mDAL);
                    if (objBridging != null)
                    {
                        objBridging.Description = "Comms. Auto Clear Loan Interest: " + mRec.OffsetInt;
                    }

                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "PAY", "Auto Interest Off-set " + mRec.OffsetInt, 0, 0, mRec.AutoAmt);
                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", mRec.OffsetInt, ChequeNo, "PAY", "Auto Interest Off-set  " + mRec.OffsetInt, 0, 0, 0, 0, 0, mRec.AutoAmt);

                    mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, CreditAccount, "Loan Charge", ChequeNo, mRec.AutoAmt, PostUsername, LoanSerialNumber, mRec.OffsetInt, "Auto Interest Off-set " + mRec.OffsetInt, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);

                    pdCreditAmount += mRec.AutoAmt;
                }
                else if (mRec.TransType.ToLower() == "S".ToLower())
                {
                    // TransType S tops up savings scheme Scheme. The second member row carries the
                    // scheme code and no loan serial, and the ledger reference is the scheme code.
                    if (Utils.StringIsNullOrWhiteSpace(mRec.Scheme))
                    {
                        throw new LantaBexException("Invalid Scheme Code to credit offset");
                    }
                    SavingScheme pSchemes = new SavingScheme().GetRecords(mDAL, mRec.Scheme, false).SingleOrDefault();
                    if (pSchemes == null)
                    {
                        throw new LantaBexException("Failed to determine Scheme Details to offset for " + mRec.Scheme);
                    }
                    // Commission for a scheme top-up is looked up by scheme rather than by loan
                    // type.
                    objBridging = new BridgingComms(null, mRec.Scheme, mDAL);
                    if (objBridging != null)
                    {
                        objBridging.Description = "Comms. Auto Scheme Topup " + pSchemes.SchemeName;
                    }

                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "PAY", "Auto Loan to Shares " + pSchemes.SchemeName, 0, 0, mRec.AutoAmt);
                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, mRec.Scheme, "", ChequeNo, "PAY", "Auto Loan to Shares " + pSchemes.SchemeName, 0, mRec.AutoAmt);

                    mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, CreditAccount, "Loan Charge", ChequeNo, mRec.AutoAmt, PostUsername, LoanSerialNumber, pSchemes.SchemeCode, "Auto Loan to Shares " + pSchemes.SchemeName, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);
                    pdCreditAmount += mRec.AutoAmt;
                }
                else if (mRec.TransType.ToLower() == "O".ToLower())
                {
                    // TransType O pays AutoAmt to another account. Only the new loan gets a member
                    // row, and OtherNarration is appended to the ledger narration.
                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "PAY", "Auto Loan To Account", 0, 0, mRec.AutoAmt);
                    mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, CreditAccount, "Loan Charge", ChequeNo, mRec.AutoAmt, PostUsername, LoanSerialNumber, null, "Auto Loan to A/C . " + mRec.OtherNarration, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);
                    pdCreditAmount += mRec.AutoAmt;
                }
                else
                {
                    // Any other TransType aborts the whole post, including rows already booked in
                    // this loop.
                    throw new LantaBexException("Unsupported loan offset");
                }

                #region Commissioning
                // Commission applies only when a BridgingComms exists and names a commission
                // account that resolves in the sacco's class. The amount is Comms percent of
                // AutoAmt, so 2 percent of 50,000 gives 1,000. It is posted from lnAcc to that
                // account and added to pdCreditAmount.
                if (objBridging != null)
                {
                    decimal pdBridgeAmt = 0;
                    if (objBridging.CommsAcc != null)
                    {
                        Account ComAcct = new Account().GetAccount(mDAL, objBridging.CommsAcc, _saccoSettings.ClassCode);

                        if (ComAcct != null)
                        {
                            pdBridgeAmt = (Convert.ToDecimal(objBridging.Comms) / 100) * Convert.ToDecimal(mRec.AutoAmt);
                            if (pdBridgeAmt > 0)
                            {
                                mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, ComAcct, "Loan Charges", ChequeNo, pdBridgeAmt, PostUsername, LoanSerialNumber, null, objBridging.Description, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);
                                mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "PAY", objBridging.Description, 0, 0, Convert.ToDecimal(pdBridgeAmt));
                                pdCreditAmount += pdBridgeAmt;

                                // Excise on commission is charged only when the commission account
                                // is an income account. At a 20 percent rate, 1,000 of commission
                                // adds 200 to exciseAcc and to pdCreditAmount. Neither the
                                // commission nor this excise is rounded.
                                Decimal exdu = eS.ExciseDutyRate / 100 * pdBridgeAmt;
                                if (ComAcct.IsIncomeAccount && exdu > 0)
                                {
                                    mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, exciseAcc, "Loan Charges", ChequeNo, exdu, PostUsername, LoanSerialNumber, null, "Excise Duty: " + objBridging.Description, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);
                                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "PAY", "Excise Duty: " + objBridging.Description, 0, 0, Convert.ToDecimal(exdu));
                                    pdCreditAmount += exdu;
                                }
                            }
                        }
                    }
                }
                #endregion Commissioning
            }
            //End of AutoLN / SAR section

            // charges that are independent of approved loans
            List<LoanPostDeductions> lstPostCharges = new LoanPostDeductions().GetRecords(mDAL, null, mCurrentLoanType.LoanTypeCode);
            bool exciseExempted = Utils.bolIsSaccoIxberix;
            if (Utils.bolIsSaccoIxberix)
            {
                exciseExempted = false;
            }
            // Charges whose OutStandingOnly is L form this first group. They are posted as PAY
            // rows and added to pdCreditAmount, so they reduce the net payout; the second loop
            // takes every other charge of the type.
            List<LoanPostDeductions> inheritances = lstPostCharges.Where(q => Utils.EqualsIgnoreCase(q.OutStandingOnly, "L")).ToList();
            decimal paidInInheritances = decimal.Zero;// factor to inheritances, if this charge is deductable from principal amount
            foreach (LoanPostDeductions objRec in inheritances)
            {
                // Each charge's account must resolve by SysCode, or the whole post fails.
                Account zAccount = new Account().GetAccount(mDAL, objRec.SysCode);
                if (zAccount == null)
                {
                    throw new LantaBexException("Invalid Loan Charges Account");
                }
                // Declarations
                decimal ChgAmt = 0;
                ChgAmt = decimal.Zero;
                // RateType picks the formula. R is a percentage of the approved amount (1.5 on
                // 200,000 gives 3,000), and F is the fixed ChargeAmt. C calls GetComplexChargeAmt
                // with the approved amount, or, when ComplexUses is 1, with the repayment period
                // and the amount. M evaluates MFormular. Any other ComplexUses leaves zero, and an
                // unknown RateType throws.
                if (Utils.EqualsIgnoreCase(objRec.RateType, "R"))
                {
                    ChgAmt = ((ProcessingAmount) / 100) * Convert.ToDecimal(objRec.ChargeAmt);
                }
                else if (Utils.EqualsIgnoreCase(objRec.RateType, "F"))
                {
                    ChgAmt = objRec.ChargeAmt;
                }
                else if (Utils.EqualsIgnoreCase(objRec.RateType, "C"))
                {
                    if (Utils.EqualsIgnoreCase(objRec.OutStandingOnly, "Y") && paidInInheritances > decimal.Zero)
                    {
                        if (objRec.ComplexUses == 0)
                        {
                            ChgAmt = this.dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", paidInInheritances, mLoanDetails.mLoanType.LoanTypeCode, objRec.ChargeCode, 0);
                        }
                        else if (objRec.ComplexUses == 1)
                        {
                            ChgAmt = this.dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", mLoanDetails.mApprovedLoans.RepaymentPeriod, mLoanDetails.mLoanType.LoanTypeCode, objRec.ChargeCode, paidInInheritances);
                        }
                    }
                    else
                    {
                        if (objRec.ComplexUses == 0)
                        {
                            ChgAmt = this.dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", mLoanDetails.mApprovedLoans.ApprovedAmount, mLoanDetails.mLoanType.LoanTypeCode, objRec.ChargeCode, 0);
                        }
                        else if (objRec.ComplexUses == 1)
                        {
                            ChgAmt = this.dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", mLoanDetails.mApprovedLoans.RepaymentPeriod, mLoanDetails.mLoanType.LoanTypeCode, objRec.ChargeCode, mLoanDetails.mApprovedLoans.ApprovedAmount);
                        }
                    }
                }
                else if (Utils.EqualsIgnoreCase(objRec.RateType, "M"))
                {
                    ChgAmt = this.dbDataHelper.GetChargedAmtFromFormular(mLoanDetails.mApprovedLoans.ApprovedAmount, mLoanDetails.mApprovedLoans.RepaymentPeriod, objRec.MFormular);
                }
                else
                {
                    throw new LantaBexException("Charge type " + objRec.RateType + " not yet implemented. LoanSerialNumber: " + LoanSerialNumber);
                }

                // Rounding comes first, then the negative check, then the MaxAmt cap and the
                // MinAmt floor, each ignored when not above zero. Decimal Math.Round sends halves
                // to even, so 3,000.5 becomes 3,000. Because the floor is applied after the cap, a
                // MinAmt above MaxAmt wins.
                ChgAmt = Math.Round(ChgAmt);
                if (ChgAmt < decimal.Zero)
                {
                    throw new LantaBexException("Negative charge amount '" + ChgAmt.ToString() + "' for " + objRec.ChargeName + ", Loan Serial " + LoanSerialNumber);
                }
                if (ChgAmt > objRec.MaxAmt && objRec.MaxAmt > decimal.Zero)
                {
                    ChgAmt = objRec.MaxAmt;
                }
                if (ChgAmt < objRec.MinAmt && objRec.MinAmt > decimal.Zero)
                {
                    ChgAmt = objRec.MinAmt;
                }
                // When this condition holds, a staff loanee pays nothing for a charge that lands
                // in an income account. The zero then skips both the posting and its excise.
                if ((exciseExempted && zAccount.IsIncomeAccount) && bolIsStaff)
                {
                    ChgAmt = decimal.Zero;// exempt staff from excise deductions
                }
                // Only positive amounts are posted, so a zero from any branch skips both the
                // charge and its excise.
                if (ChgAmt > decimal.Zero)
                {
                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "PAY", "Loan Charges: " + objRec.ChargeName, 0, 0, ChgAmt);
                    mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, zAccount, "Loan Charges", ChequeNo, ChgAmt, PostUsername, LoanSerialNumber, LoanSerialNumber, "Loan Charges: " + objRec.ChargeName, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);
                    pdCreditAmount += ChgAmt;

                    bool bolMayhaveToExciseWithholdingTax = true;
                    if (Utils.bolIsSaccoIxberix)
                    {
                        bolMayhaveToExciseWithholdingTax = false;
                    }
                    if (Utils.bolIsSaccoSyvevio)
                    {
                        bolMayhaveToExciseWithholdingTax = false;
                    }
                    bolMayhaveToExciseWithholdingTax = true;
                    //exempt NOT Loan Topups
                    if (Utils.bolIsSaccoSyvevio && Utils.EqualsIgnoreCase(Utils.Left(mLoanDetails.mApprovedLoans.LoanSerialNumber, 1), "V"))
                    {
                        bolMayhaveToExciseWithholdingTax = false;
                    }
                    // Excise is added only for charges to income accounts that are not
                    // loan-interest accounts. A 3,000 charge at a 20 percent rate adds 600 to
                    // exciseAcc, and that 600 is also deducted through pdCreditAmount.
                    if (bolMayhaveToExciseWithholdingTax && zAccount.IsIncomeAccount && !(new DBDataHelper(mDAL, _saccoSettings)).IsLoanInterestAccount(zAccount.UserCode))
                    {
                        // Excise the withholding tax
                        Decimal mDutyAmt = eS.ExciseDutyRate / 100 * ChgAmt;
                        if (mDutyAmt > decimal.Zero)
                        {
                            mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "PAY", "Excise Duty: " + objRec.ChargeName, 0, 0, Convert.ToDecimal(mDutyAmt));
                            mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, exciseAcc, "Loan Charges", ChequeNo, mDutyAmt, PostUsername, LoanSerialNumber, null, "Excise Duty: " + objRec.ChargeName, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);
                            pdCreditAmount += mDutyAmt;
                        }
                    }
                }
            }

            // charges that are independent of approved loans
            List<LoanPostDeductions> dependantlstPostCharges = new LoanPostDeductions().GetRecords(mDAL, null, mCurrentLoanType.LoanTypeCode);
            // This second group's charges and their excise are summed into their own total. That
            // total is not subtracted from the net payout below.
            decimal dependantsOnPrincialPaidCharges = decimal.Zero;// factor to inheritances, if this charge is deductable from principal amount
            // The same charge list is read again and filtered to the complement of the first
            // loop's set, so each charge of the type is handled by exactly one of the two loops.
            foreach (LoanPostDeductions objRec in dependantlstPostCharges.Where(q => Utils.NotEqualsIgnoreCase(q.OutStandingOnly, "L")).ToList())
            {
                Account zAccount = new Account().GetAccount(mDAL, objRec.SysCode);
                if (zAccount == null)
                {
                    throw new LantaBexException("Invalid Loan Charges Account");
                }
                // Declarations
                decimal ChgAmt = 0;
                ChgAmt = decimal.Zero;
                // The rate formulas match the first loop's, including the ComplexUses handling.
                if (objRec.RateType.ToLower() == "R".ToLower())
                {
                    ChgAmt = ((ProcessingAmount) / 100) * Convert.ToDecimal(objRec.ChargeAmt);
                }
                else if (objRec.RateType.ToLower() == "F".ToLower())
                {
                    ChgAmt = Convert.ToDecimal(objRec.ChargeAmt);
                }
                else if (Utils.EqualsIgnoreCase(objRec.RateType, "C"))
                {
                    if (Utils.EqualsIgnoreCase(objRec.OutStandingOnly, "Y") && paidInInheritances > decimal.Zero)
                    {
                        if (objRec.ComplexUses == 0)
                        {
                            ChgAmt = this.dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", paidInInheritances, mLoanDetails.mLoanType.LoanTypeCode, objRec.ChargeCode, 0);
                        }
                        else if (objRec.ComplexUses == 1)
                        {
                            ChgAmt = this.dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", mLoanDetails.mApprovedLoans.RepaymentPeriod, mLoanDetails.mLoanType.LoanTypeCode, objRec.ChargeCode, paidInInheritances);
                        }
                    }
                    else
                    {
                        if (objRec.ComplexUses == 0)
                        {
                            ChgAmt = this.dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", mLoanDetails.mApprovedLoans.ApprovedAmount, mLoanDetails.mLoanType.LoanTypeCode, objRec.ChargeCode, 0);
                        }
                        else if (objRec.ComplexUses == 1)
                        {
                            ChgAmt = this.dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", mLoanDetails.mApprovedLoans.RepaymentPeriod, mLoanDetails.mLoanType.LoanTypeCode, objRec.ChargeCode, mLoanDetails.mApprovedLoans.ApprovedAmount);
                        }
                    }
                }
                else if (Utils.EqualsIgnoreCase(objRec.RateType, "M"))
                {
                    ChgAmt = this.dbDataHelper.GetChargedAmtFromFormular(mLoanDetails.mApprovedLoans.ApprovedAmount, mLoanDetails.mApprovedLoans.RepaymentPeriod, objRec.MFormular);
                }
                else
                {
                    throw new LantaBexException("Charge type " + objRec.RateType + " not yet implemented. LoanSerialNumber: " + LoanSerialNumber);
                }

                // The rounding, cap, floor, staff and zero rules are the same as in the first
                // loop.
                ChgAmt = Math.Round(ChgAmt);
                if (ChgAmt < decimal.Zero)
                {
                    throw new LantaBexException("Negative charge amount '" + ChgAmt.ToString() + "' for " + objRec.ChargeName + ", Loan Serial " + LoanSerialNumber);
                }
                if (ChgAmt > objRec.MaxAmt && objRec.MaxAmt > decimal.Zero)
                {
                    ChgAmt = objRec.MaxAmt;
                }
                if (ChgAmt < objRec.MinAmt && objRec.MinAmt > decimal.Zero)
                {
                    ChgAmt = objRec.MinAmt;
                }
                if ((exciseExempted && zAccount.IsIncomeAccount) && bolIsStaff)
                {
                    ChgAmt = decimal.Zero;// exempt staff from excise deductions
                }
                if (ChgAmt > decimal.Zero)
                {
                    // These member rows use transaction code CHG rather than PAY, and the bare
                    // charge name as narration.
                    mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "CHG", objRec.ChargeName, 0, 0, ChgAmt);
                    mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, zAccount, "Loan Charges", ChequeNo, ChgAmt, PostUsername, LoanSerialNumber, LoanSerialNumber, "Loan Charges: " + objRec.ChargeName, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);
                    dependantsOnPrincialPaidCharges += ChgAmt;

                    // In this loop, either sacco-specific flag turns off excise on the charge.
                    bool bolMayhaveToExciseWithholdingTax = true;
                    if (Utils.bolIsSaccoIxberix)
                    {
                        bolMayhaveToExciseWithholdingTax = false;
                    }
                    if (Utils.bolIsSaccoSyvevio)
                    {
                        bolMayhaveToExciseWithholdingTax = false;
                    }
                    //exempt NOT Loan Topups
                    if (Utils.bolIsSaccoSyvevio && Utils.EqualsIgnoreCase(Utils.Left(mLoanDetails.mApprovedLoans.LoanSerialNumber, 1), "V"))
                    {
                        bolMayhaveToExciseWithholdingTax = false;
                    }
                    // The excise test and the rate arithmetic are the same as in the first loop;
                    // here the amount is added to the second group's own total.
                    if (bolMayhaveToExciseWithholdingTax && zAccount.IsIncomeAccount && !(new DBDataHelper(mDAL, _saccoSettings)).IsLoanInterestAccount(zAccount.UserCode))
                    {
                        // Excise the withholding tax
                        Decimal mDutyAmt = eS.ExciseDutyRate / 100 * ChgAmt;
                        if (mDutyAmt > decimal.Zero)
                        {
                            mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "CHG", "Excise Duty: " + objRec.ChargeName, 0, 0, Convert.ToDecimal(mDutyAmt));
                            mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, exciseAcc, "Loan Charges", ChequeNo, mDutyAmt, PostUsername, LoanSerialNumber, null, "Excise Duty: " + objRec.ChargeName, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);
                            dependantsOnPrincialPaidCharges += mDutyAmt;
                        }
                    }
                }
            }

            //Now process the net salary advance
            decimal NetSalAmt = ProcessingAmount - pdCreditAmount;
            // The net payout is the approved amount minus pdCreditAmount. For example, 100,000
            // less 31,800 of offsets and fees and 3,600 of L-group charges and excise leaves
            // 64,600. A negative result aborts the post, while a zero result is still posted.
            if (NetSalAmt < decimal.Zero)
            {
                throw new LantaBexException("Transaction will result to a negative amount post as net pay");
            }

            // Narr names the loan type, serial, member and payroll number for the payout ledger
            // entry.
            string Narr = mCurrentLoanType.LoanTypeName + " SNo:" + LoanSerialNumber + " to MNo: " + mLoanee.MemberNo + ",PayNo:" + mLoanee.PayrollNo;
            // The LN member row and the LOAN PAYMENT ledger entry move NetSalAmt between lnAcc and
            // the appraisal's credit account resolved at the start.
            mAccounting.PostMemberTransaction(LatestDBName, LatestPeriodCode, mLoanee.EmployerCode, mLoanee.PayrollNo, "", LoanSerialNumber, ChequeNo, "LN", "New Loan. Chq " + ChequeNo, 0, 0, NetSalAmt);
            mAccounting.PostTransaction(LatestDBName, LatestPeriodCode, LatestPeriodName, lnAcc, mCrAccount, "LOAN PAYMENT", ChequeNo, NetSalAmt, PostUsername, LoanSerialNumber, null, Narr, mLoanee, mLoanee, mLoanIssueDate.DateInUser, BranchCode);

            // This is the second save of the appraisal, now with the voucher number. Its dates
            // were already converted to MySQL format on the first save.
            mLoanDetails.mLoanAppraisals.PostUser = PostUsername;
            //Log the Loan ChequeNo
            mLoanDetails.mLoanAppraisals.VoucherNo = ChequeNo;
            mLoanDetails.mLoanAppraisals.LoanStatus = "In-Service";
            mLoanDetails.mLoanAppraisals.SaveAsEdit(mDAL, DBName, LoanSerialNumber);

            //Recalculate the Balance as per the post statements (so that there is no rounding off error caused from ApprovedAmount)
            decimal PostedBalance = (new DBDataHelper(mDAL, _saccoSettings)).GetMemberBOSALoanBalance(null, null, LoanSerialNumber, null, null, mLoanee);
            decimal mNewInstalmentAmount = 0;

            // Amortized types pass the posted balance, the type's rate and the period to
            // GetAmortizedLoanMonthlyRepayment. Other types split the balance evenly, so 120,000
            // over 12 months gives 10,000. A RepaymentPeriod of zero makes the even split throw
            // DivideByZeroException.
            if (mCurrentLoanType.IsAmortized)
            {
                mNewInstalmentAmount = GetAmortizedLoanMonthlyRepayment(PostedBalance, mCurrentLoanType.Percentage, mLoanDetails.mApprovedLoans.RepaymentPeriod);
            }
            else
            {
                mNewInstalmentAmount = (PostedBalance / mLoanDetails.mApprovedLoans.RepaymentPeriod);
            }


            //Update LoansInservice
            mDAL.ExecuteQuery("UPDATE Main.LoansInService SET LoanAmount='" + PostedBalance + "',InstallmentAmount='" + mNewInstalmentAmount + "' WHERE LoanSerialNumber='" + Utils.ReplaceChars(LoanSerialNumber) + "'");

            // The advice row is an upsert. A new row stores the instalment and the first day of
            // the start month, while an existing row moves its previous Advice into OldAdvice.
            // With detailed data on, the repayment months, the approved amount as the balance and
            // type FRESHLOAN are stored as well. The month number is not zero-padded.
            String strCmd = "";
            if (GetterSettings.GetDetailedData)
            {
                //Log the Loan Advice
                strCmd = "INSERT INTO Main.LoansAdvise(";
                strCmd += "EmployerNo,PayrollNo,LoanSerialNumber,Advice,AdvicedDate,Months,LoanBalanceOnAdvise,AdviseType) VALUES (";
                strCmd += "'" + Utils.ReplaceChars(mLoanee.EmployerCode) + "',";
                strCmd += "'" + Utils.ReplaceChars(mLoanee.PayrollNo) + "',";
                strCmd += "'" + Utils.ReplaceChars(LoanSerialNumber) + "',";
                strCmd += "'" + Utils.ReplaceChars(mNewInstalmentAmount.ToString()) + "',";
                strCmd += "'" + mStartDate.YearNo + "-" + mStartDate.MonthNo + "-01'";
                strCmd += ",'" + mLoanDetails.mApprovedLoans.RepaymentPeriod + "',";
                strCmd += "'" + ProcessingAmount + "',";
                strCmd += "'FRESHLOAN')";
                strCmd += " ON DUPLICATE KEY UPDATE OldAdvice = Advice,";
                strCmd += "Advice = '" + mNewInstalmentAmount + "',";
                strCmd += "AdvicedDate = '" + mStartDate.YearNo + "-" + mStartDate.MonthNo + "-01',Months='" + mLoanDetails.mApprovedLoans.RepaymentPeriod + "',";
                strCmd += "LoanBalanceOnAdvise='" + ProcessingAmount + "',";
                strCmd += "AdviseType='FRESHLOAN'";
            }
            else
            {
                //Log the Loan Advice
                strCmd = "INSERT INTO Main.LoansAdvise(";
                strCmd += "EmployerNo,PayrollNo,LoanSerialNumber,Advice,AdvicedDate) VALUES (";
                strCmd += "'" + Utils.ReplaceChars(mLoanee.EmployerCode) + "',";
                strCmd += "'" + Utils.ReplaceChars(mLoanee.PayrollNo) + "',";
                strCmd += "'" + Utils.ReplaceChars(LoanSerialNumber) + "',";
                strCmd += "'" + Utils.ReplaceChars(mNewInstalmentAmount.ToString()) + "',";
                strCmd += "'" + mStartDate.YearNo + "-" + mStartDate.MonthNo + "-01')";
                strCmd += " ON DUPLICATE KEY UPDATE OldAdvice = Advice,";
                strCmd += "Advice = '" + mNewInstalmentAmount + "',";
                strCmd += "AdvicedDate = '" + mStartDate.YearNo + "-" + mStartDate.MonthNo + "-01'";
            }

            // Runs the upsert on the same mDAL as every other write in this post.
            mDAL.ExecuteQuery(strCmd);
            // The audit entry is written last, with the username in lower case. The serial number
            // is returned as the result.
            AuditManager mAudit = new AuditManager(mDAL, _saccoSettings);
            mAudit.AuditLog(PostUsername.ToLower(), "Loans", "AddRecs", "(.NET) Posted Loan Serial Number " + LoanSerialNumber);
            return LoanSerialNumber;
        }
        #endregion Loans Processing
    }
}
