/*
 * Recovers standing orders from a member's BOSA account into their credit accounts. Each order's
 * instalment is posted as a ledger transaction, followed by either a penalty or a commission with
 * optional excise duty. ProcessAutoSTORecord handles one order inside its own database
 * transaction; it commits only after every posting and otherwise rolls back and logs, so the
 * exception never reaches its caller. ProcessStandingOrdersFromSalary validates the charge
 * accounts and loads one member's active salary-recovery orders, optionally filtered by STOType,
 * with direct-account orders sorted ahead of BOSA ones. It posts each order without opening a
 * transaction itself. Both methods subtract what GetTotalStandingOrdersPaidToAccount reports as
 * already paid for the same document before posting, and both count down non-recurrent orders,
 * deleting them with their schemes allocation once MonthsRemaining reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using static LantaBex.Common.Utilities.Utils;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        /// <summary>
        /// Processes one automatic standing order. No exception leaves this method: every failure
        /// rolls back and is reported through progressHandler and the log file, so a caller looping
        /// over orders simply moves on to the next one. sysDocNo is the reference stamped on every
        /// posting, and WeekStartDate and WeekEndDate narrow each already-paid lookup to that week.
        /// </summary>
        private void ProcessAutoSTORecord(StandingOrder sto, string sysDocNo,
       Account STOCommsAccount, Account STOPenaltyAccount, decimal STOPenaltyAmount, ExciseDutySettings exciseDutySettings, bool ChargeExciseDutyOnSTOComms, string strPostUser, String strPostUserBranch, String strMysqlDate, string WeekStartDate, string WeekEndDate)
        {

            // StoRecovered becomes the sum of the BOSA part (STOBalRecovered) and the
            // direct-account part (amountRecovered). It decides both the MonthsRemaining countdown
            // and whether commission is charged.
            decimal StoRecovered = 0.00M;
            decimal STOBalRecovered = 0.00M;
            decimal amountRecovered = 0.00M;

            try
            {

                String strProcessingType = "AUTO STO";

                // Checked before the transaction opens, so there is nothing to roll back yet.
                // Every paid-amount lookup and MonthsRemaining update below is keyed on DocNum.
                if (Utils.StringIsNullOrWhiteSpace(sto.DocNum))
                {
                    throw new LantaBexException("Error. STO has no document number");
                }

                // All postings and standing order updates below run inside this transaction, which
                // is committed only at the end of the try block.
                _mDAL.BeginTrans();

                var helper = new DBDataHelper(_mDAL, _saccoSettings);

                // isFailedMonth marks an instalment the balance could not cover. It routes the
                // order to the penalty branch instead of the commission branch.
                bool isFailedMonth = false;

                bool isPastStoRequired = false;

                // The debit member account is loaded fresh for its current AvailableBalance.
                // SingleOrDefault throws if more than one record matches, and that exception is
                // handled by the generic catch below.
                MemberAccount memberAccount = new MemberAccount(_saccoSettings).GetRecords(_mDAL, sto.DebitAcc, Utils.MODULE_BOSA, true, "", "", false, "").SingleOrDefault();
                if (memberAccount == null)
                {
                    throw new LantaBexException("STO Error. Failed to determine debit member account");
                }

                new SchemesStandingOrder().GetRecords(_mDAL, sto.DocNum);

                // Recovery is attempted only when the available balance exceeds 1 or overdrawing
                // is allowed. For example, a balance of 0.80 with OverDraw false marks a failed
                // month and posts nothing.
                if (memberAccount.AvailableBalance > decimal.One || sto.OverDraw == true)
                {
                    // BOSA-bound orders are delegated to RecoverBOSASTO. It returns the amount it
                    // recovered and sets isFailedMonth through its out parameter.
                    if (sto.IsGoingBOSA)
                    {
                        STOBalRecovered = RecoverBOSASTO(helper, "", "", sto.DocNum, sysDocNo, strProcessingType, sto.DebitAcc, sto.DebitAccSysCode, _serverDateTime.DateInMySQLFormat, _serverDateTime.DateInUserFormat, _serverDateTime.TimeInMySQLFormat,
           _saccoSettings.LatestPeriodCode, out isFailedMonth, out isPastStoRequired, sto.OverDraw, "", strPostUser, memberAccount.BranchCode, sto.Frequency, WeekStartDate: WeekStartDate, WeekEndDate: WeekEndDate);
                    }
                    else
                    {
                        Account creditAcc = new Account().GetAccount(_mDAL, sto.CreditAcc, Utils.MODULE_BOSA);
                        if (creditAcc == null)
                        {
                            throw new LantaBexException("STO Error. Failed to determine credit account");
                        }


                        // Posting happens only to an active, transacting credit account that is
                        // not the debit account itself, and only from an account that is not
                        // closed. If any check fails, nothing is posted and isFailedMonth stays
                        // false, but StoRecovered stays zero, so no commission follows.
                        if (creditAcc != null && memberAccount != null && creditAcc.Transacting == true && creditAcc.Active == true &&
                                    !Utils.EqualsIgnoreCase(memberAccount.AccountNo, creditAcc.UserCode) && !Utils.EqualsIgnoreCase(memberAccount.Status, Utils.MemberAccountStatus_Closed))
                        {
                            // Whatever was already paid to this credit account under this document
                            // in the current period and week is subtracted, so a rerun tops up
                            // instead of repeating. Example: Amount 1000 with 400 paid posts 600;
                            // with 1000 paid, nothing is posted.
                            var paidAmount = helper.GetTotalStandingOrdersPaidToAccount(memberAccount.AccountSysCode, creditAcc.UserCode, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, null, sto.DocNum, true, WeekStartDate: WeekStartDate, WeekEndDate: WeekEndDate);

                            var amountToRecover = sto.Amount - paidAmount;
                            if (amountToRecover > decimal.Zero)
                            {
                                // The remainder is posted in full or not at all. Example: balance
                                // 500, remainder 600, no overdraw: nothing is posted and the month
                                // counts as failed.
                                if (memberAccount.AvailableBalance - amountToRecover >= decimal.Zero || sto.OverDraw == true)
                                {
                                    PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                        memberAccount.AccountNo, memberAccount.AccountSysCode,
                                        creditAcc.UserCode, creditAcc.AccountSysCode, "AUTO STANDING ORDER",
                                        sto.DocNum, amountToRecover, strPostUser, "", ""
                                     , Utils.ToTitleCase("Standing Order: " + sto.Details + " " + sto.DebitAccountName + " to " + sto.CreditAccountName), "", "",
                                        "", "", _serverDateTime.DateInUserFormat, memberAccount.BranchCode, "", sysDocNo);



                                    amountRecovered = amountToRecover;
                                }
                                else
                                {

                                    isFailedMonth = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    isFailedMonth = true;
                }

                StoRecovered = STOBalRecovered + amountRecovered;

                // The countdown applies only to non-recurrent orders that recovered something this
                // run without a failed month.
                if (sto.IsRecurrent == false && isFailedMonth == false && StoRecovered > decimal.Zero)
                {
                    // MonthsRemaining is decremented first so the two deletes that follow see zero
                    // when this was the last instalment. The SchemesStandingOrder rows go first
                    // because their subquery selects from StandingOrder and would find nothing
                    // once the order row is deleted.
                    _mDAL.ExecuteQuery(@"update Main.StandingOrder set MonthsRemaining=MonthsRemaining-1 where DocNum='" + Utils.ReplaceChars(sto.DocNum) + "'");




                    //remove debit schemes  allocation that are earned with standing order on process date
                    _mDAL.ExecuteQuery("delete from Main.SchemesStandingOrder where DocNum in (select DocNum from Main.StandingOrder where IsRecurrent='N' and MonthsRemaining='0' and DocNum='" +
                       Utils.ReplaceChars(sto.DocNum) + "')");



                    _mDAL.ExecuteQuery(@"delete from Main.StandingOrder where IsRecurrent='N' and MonthsRemaining='0' and DocNum='" + Utils.ReplaceChars(sto.DocNum) + "'");


                }

                // Penalty and commission are exclusive. A failed, penalized order is charged the
                // penalty. A failed order that is not penalized falls into the else branch, but
                // the isFailedMonth check there blocks its commission.
                if (isFailedMonth && sto.IsPenalized)
                {

                    if (STOPenaltyAmount > decimal.Zero)
                    {
                        // The penalty is reduced by whatever was already posted to the penalty
                        // account for this document in the same period and week. The total penalty
                        // in that window therefore stays at most STOPenaltyAmount.
                        var paidAmount = helper.GetTotalStandingOrdersPaidToAccount(memberAccount.AccountSysCode, STOPenaltyAccount.UserCode, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, null, sto.DocNum, true, WeekStartDate: WeekStartDate, WeekEndDate: WeekEndDate);

                        var amountToRecover = STOPenaltyAmount - paidAmount;
                        if (amountToRecover > decimal.Zero)
                        {
                            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                memberAccount.AccountNo, memberAccount.AccountSysCode,
                                STOPenaltyAccount.UserCode, STOPenaltyAccount.AccountSysCode, strProcessingType,
                                sto.DocNum, amountToRecover, strPostUser, "", "", "Penalty on STO " + sto.DocNum, "", "", "",
                                "", _serverDateTime.DateInUserFormat, memberAccount.BranchCode, "", sysDocNo);
                        }
                    }
                }
                else
                {

                    // The commission defaults to the order's own Comm and is replaced by the daily
                    // or weekly rate for those frequencies. Equals is an exact, case-sensitive
                    // comparison, so any other frequency text keeps sto.Comm.
                    var commissionAmount = sto.Comm;

                    if (sto.Frequency.Equals("DAILY"))
                    {
                        commissionAmount = dblSTO_CommsDaily;
                    }

                    if (sto.Frequency.Equals("WEEKLY"))
                    {
                        commissionAmount = dblSTO_CommsWeekly;
                    }

                    if (isFailedMonth == false && StoRecovered > decimal.Zero && commissionAmount > decimal.Zero)
                    {
                        var paidAmount = helper.GetTotalStandingOrdersPaidToAccount(memberAccount.AccountSysCode, STOCommsAccount.UserCode, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, null, sto.DocNum, true, WeekStartDate: WeekStartDate, WeekEndDate: WeekEndDate);

                        var amountToRecover = commissionAmount - paidAmount;
                        // A remainder made negative by earlier overpayment is clamped to zero, so
                        // nothing is posted.
                        if (amountToRecover < 0.0M) amountToRecover = 0.0M;
                        if (amountToRecover > decimal.Zero)
                        {
                            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                memberAccount.AccountNo, memberAccount.AccountSysCode,
                                STOCommsAccount.UserCode, STOCommsAccount.AccountSysCode, strProcessingType,
                                sto.DocNum, amountToRecover, strPostUser, "", "", "Comms on STO " + sto.DocNum, "", "", "", "", _serverDateTime.DateInUserFormat,
                                memberAccount.BranchCode, "", sysDocNo);

                            // Excise is reached only after a commission posting in this run. It is
                            // computed on the full commissionAmount, not on the remainder just
                            // posted. Example: commission 50 at rate 20 gives 10, less whatever
                            // was already paid to the excise account.
                            if (ChargeExciseDutyOnSTOComms)
                            {
                                var exciseDutyComms = commissionAmount * (exciseDutySettings.ExciseDutyRate / 100M);
                                if (exciseDutyComms > decimal.Zero)
                                {
                                    var account = new Account().GetAccount(_mDAL, exciseDutySettings.ExciseDutyAccount, Utils.MODULE_BOSA);

                                    paidAmount = helper.GetTotalStandingOrdersPaidToAccount(memberAccount.AccountSysCode, account.UserCode, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, null, sto.DocNum, true, WeekStartDate: WeekStartDate, WeekEndDate: WeekEndDate);

                                    amountToRecover = exciseDutyComms - paidAmount;
                                    if (amountToRecover > decimal.Zero)
                                    {
                                        PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                            memberAccount.AccountNo, memberAccount.AccountSysCode,
                                            account.UserCode, account.AccountSysCode, strProcessingType,
                                            sto.DocNum, amountToRecover, strPostUser, "", "", "Excise Duty on STO Comms " + sto.DocNum, "", "", "", "",
                                            _serverDateTime.DateInUserFormat, memberAccount.BranchCode, "", sysDocNo);
                                    }
                                }
                            }

                        }
                    }

                }

                // This commit is the only point where this order's postings and countdown are made
                // permanent.
                _mDAL.CommitTrans();
            }
            catch (LantaBexException er)
            {
                // Both catch blocks roll back only when a transaction is still open. They then
                // report the error with the order's DocNum.
                if (_mDAL.GetTransaction() != null)
                {
                    _mDAL.RollBackTrans();
                }

                if (progressHandler != null)
                {
                    progressHandler.ShowProgressMessage("Process STO Error. Doc No " + sto.DocNum + " " + er.Message);
                }
                QuickLogger.LogToDefaultLogfFile(_mDAL.LogDirPath, "Process STO Error. Doc No " + sto.DocNum + " " + er.Message);
            }
            catch (Exception er)
            {
                if (_mDAL.GetTransaction() != null)
                {
                    _mDAL.RollBackTrans();
                }

                if (progressHandler != null)
                {
                    progressHandler.ShowProgressMessage("Process STO Error. Doc No " + sto.DocNum + " " + er.Message);
                }
                QuickLogger.LogToDefaultLogfFile(_mDAL.LogDirPath, "Process STO Error. Doc No " + sto.DocNum + " " + er.Message);
            }
            finally
            {
                // This runs after the commit or after either catch, and rolls back any transaction
                // still reported open at this point.
                if (_mDAL.GetTransaction() != null)
                {
                    _mDAL.RollBackTrans();
                }
            }
        }

        /// <summary>
        /// Recovers all salary-point standing orders for one member. Unlike ProcessAutoSTORecord,
        /// it opens no transaction and has no try block, so every LantaBexException thrown here or
        /// by the calls below reaches the caller. Configuration is validated before any order is
        /// loaded.
        /// </summary>
        public void ProcessStandingOrdersFromSalary(String STOType, string strCallerEmpCode, string strCallerPayNo,
       MemberAccount CustomerAccount, string strCurrentPeriod, string strMysqlDate, string strSystemDate, string strSystemTime,
       string strSysRefNo, string strPostUser)
        {

            // A null or closed debit account aborts the whole run before any configuration is
            // read.
            if (CustomerAccount == null)
            {
                throw new LantaBexException("STO Error. Invalid debit member account ");
            }

            if (Utils.EqualsIgnoreCase(CustomerAccount.Status, Utils.MemberAccountStatus_Closed))
            {
                throw new LantaBexException("STO Error. Invalid debit member account. Acc is closed " + CustomerAccount.AccountNo);
            }

            bool isFailedMonth = false;
            decimal availableBalBefore = 0.00M;
            decimal totalStandingOrdersPaid = 0.00M;
            decimal toBePaid = 0.00M;
            var helper = new DBDataHelper(_mDAL, _saccoSettings);
            decimal totalDeductions = 0.00M;

            // Excise settings must exist with an account set even when excise turns out not to be
            // chargeable. Otherwise the run stops before anything is posted.
            var exciseDutySettings = new ExciseDutySettings().GetRecords(_mDAL).SingleOrDefault();
            if (exciseDutySettings == null)
            {
                throw new LantaBexException("STO Error. Invalid Excise Duty Settings");
            }

            if (Utils.StringIsNullOrWhiteSpace(exciseDutySettings.ExciseDutyAccount))
            {
                throw new LantaBexException("STO Error. Invalid Excise Duty Settings");
            }

            // Whether excise applies to standing order commission is decided once here and reused
            // for every order in the loop.
            bool doChargeExciseDutyOnSTOComms = helper.ExciseDutyChargeableOnComms(strExciseDutyCommsName_StandingOrderComms);

            Account STOCommsAccount = helper.GetAIAccount(AI_Standing_Order_Commission_Account);
            if (STOCommsAccount == null)
            {
                throw new LantaBexException("ProcessSalarySTO Error. STO Commssion Acc not set");
            }
            if (Utils.StringIsNullOrWhiteSpace(STOCommsAccount.UserCode))
            {
                throw new LantaBexException("ProcessSalarySTO Error. STO Commssion Acc not set");
            }

            //STO PENALTY
            dynamic settings = helper.getSTOPenalty();
            // Penalty settings arrive as a dynamic object. The penalty account code is mandatory.
            string StoPenaltyAccountUserCode = settings.STOPenaltyAccUserCode;
            if (Utils.StringIsNullOrWhiteSpace(StoPenaltyAccountUserCode))
            {
                throw new LantaBexException("STO Penalty acc is not configured");
            }
            else
            {
                // The penalty amount defaults to zero unless the setting parses as a positive
                // decimal. For example, "abc" or "-5" gives 0, and the penalty check below then
                // posts nothing.
                string _STOPenaltyAmount = settings.STOPenaltyAmount;
                decimal STOPenaltyAmount = 0.0M;
                if (IsPositiveDecimal(_STOPenaltyAmount))
                {
                    STOPenaltyAmount = Convert.ToDecimal(_STOPenaltyAmount);
                }
                // The penalty account is resolved once and reused for every order's penalty
                // posting.
                Account accountSTOPenalty = new Account().GetAccount(_mDAL, StoPenaltyAccountUserCode, Utils.MODULE_BOSA);

                if (Utils.StringIsNullOrWhiteSpace(StoPenaltyAccountUserCode))
                {
                    throw new LantaBexException("ProcessSalarySTO Error. STO Penalty Acc not set");
                }
                else
                {
                    progressHandler?.ShowProgressMessage("Processing Salary STO A/C No " + _serverDateTime.DateTimeStampInMySQLFormat +
                    " Updating and getting records..");

                    String strsql = "";
                    // AccountsList is joined twice, on ClassCode and UserCode, to attach the
                    // system codes and names of the debit and credit accounts. LEFT JOIN keeps an
                    // order even when one of its accounts does not resolve.
                    strsql = "select TblA.*,TblB.SysCode AS DebitAccSysCode,TblC.SysCode AS CreditAccSysCode,";
                    strsql += "TblB.AccountName AS DebitAccountName,TblC.AccountName AS CreditAccountName ";
                    strsql += "FROM Main.StandingOrder AS  TblA ";
                    strsql += "LEFT JOIN Main.AccountsList AS TblB ON TblA.ClassCode = TblB.ClassCode AND TblA.DebitAcc = TblB.UserCode ";
                    strsql += "LEFT JOIN Main.AccountsList AS TblC ON TblA.ClassCode = TblC.ClassCode AND TblA.CreditAcc = TblC.UserCode ";
                    strsql += "WHERE TblA.IsStopped = 'N' ";
                    strsql += "AND TblA.DebitAcc = '" + Utils.ReplaceChars(CustomerAccount.AccountNo) + "' ";
                    // Only orders that are not stopped, belong to this member and recover from
                    // salary are selected. Each must be recurrent or non-recurrent with months
                    // still remaining.
                    strsql += "AND TblA.RecoveryPoint = 'SALARY' "
                        + " " +
                        "AND (TblA.IsRecurrent = 'Y' OR (TblA.IsRecurrent = 'N'  AND TblA.MonthsRemaining > 0)) ";
                    // AccountsOnly selects direct-account orders, SchemesOnly and LoansOnly select
                    // BOSA orders, and any other STOType value leaves both kinds in.
                    if (Utils.EqualsIgnoreCase(STOType, STORecoveryType.AccountsOnly))
                    {
                        strsql += " AND IsGoingBOSA='N'";
                    }
                    else if (Utils.EqualsIgnoreCase(STOType, STORecoveryType.SchemesOnly) ||
                        Utils.EqualsIgnoreCase(STOType, STORecoveryType.LoansOnly))
                    {
                        strsql += " AND IsGoingBOSA='Y'";
                    }
                    //PRIORITY
                    strsql += " ORDER BY IsGoingBOSA ASC";
                    // In debug mode the result is capped at 1000 rows. The ORDER BY above sorts
                    // 'N' before 'Y', so direct-account orders are processed ahead of BOSA orders.
                    if (Utils.IsDebugMode())
                    {
                        strsql += "  LIMIT 1000 ";
                    }
                    List<StandingOrder> OSTOList = new StandingOrder().GetRecords(_mDAL, null, null, null, strsql);
                    isFailedMonth = false;
                    string strSTOProcessing = "STO";
                    bool IsFuturePaymentRequired = false;
                    bool isPastStoRequired = false;
                    foreach (StandingOrder sto in OSTOList)
                    {
                        // toBePaid and isFailedMonth are reset for each order, because the penalty
                        // and commission decisions read them after the posting step.
                        toBePaid = 0.00M;
                        isFailedMonth = false;
                        // The member account is re-read from the database on every iteration
                        // instead of reusing the balance loaded before the loop.
                        CustomerAccount = new MemberAccount(_saccoSettings).GetRecords(_mDAL, accountNo: CustomerAccount.AccountNo, classCode: Utils.MODULE_BOSA).SingleOrDefault();

                        if (sto.IsGoingBOSA)
                        {
                            // BOSA orders are delegated to RecoverBOSASTO without a week window,
                            // unlike the automatic path.
                            RecoverBOSASTO(helper, "", "", sto.DocNum, strSysRefNo, strSTOProcessing, sto.DebitAcc, sto.DebitAccSysCode, _serverDateTime.DateInMySQLFormat, _serverDateTime.DateInUserFormat, _serverDateTime.TimeInMySQLFormat,
               _saccoSettings.LatestPeriodCode, out IsFuturePaymentRequired, out isPastStoRequired, sto.OverDraw, "", strPostUser, CustomerAccount.BranchCode, sto.Frequency);
                        }
                        else
                        {
                            CustomerAccount = new MemberAccount(_saccoSettings).GetRecords(_mDAL, accountNo: CustomerAccount.AccountNo, classCode: Utils.MODULE_BOSA).SingleOrDefault();
                            if (CustomerAccount == null)
                            {
                                throw new LantaBexException("STO Error. Invalid debit member account");
                            }

                            Account creditAccount = new Account().GetAccount(_mDAL, sto.CreditAcc, Utils.MODULE_BOSA);
                            if (creditAccount == null)
                            {
                                throw new LantaBexException("STO Error. Invalid Credit account");
                            }

                            // As in the automatic path, an order that would credit the debit
                            // account itself or debit a closed account is skipped without error.
                            if (!Utils.EqualsIgnoreCase(CustomerAccount.AccountNo, creditAccount.UserCode) && !Utils.EqualsIgnoreCase(CustomerAccount.Status, Utils.MemberAccountStatus_Closed))
                            {
                                availableBalBefore = CustomerAccount.AvailableBalance;
                                // The already-paid lookup here has no week window and covers the
                                // whole current period.
                                totalStandingOrdersPaid = helper.GetTotalStandingOrdersPaidToAccount(CustomerAccount.AccountSysCode, creditAccount.UserCode, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, null, sto.DocNum, true);

                                // With either of these flags set, earlier payments are ignored and
                                // the full Amount is due on every run.
                                if (bolIsSaccoValvinix) totalStandingOrdersPaid = 0.00M;
                                if (bolIsSaccoZendavio) totalStandingOrdersPaid = 0.00M;
                                toBePaid = sto.Amount - totalStandingOrdersPaid;
                                if (toBePaid < 0.00M) toBePaid = 0.00M;
                                // Without overdraw a partial payment is allowed. A short balance
                                // pays what it can and marks the month failed: Amount 1000 with
                                // balance 300 posts 300. A zero or negative balance with something
                                // due posts nothing but still marks the month failed.
                                if (!sto.OverDraw)
                                {
                                    if (availableBalBefore > decimal.Zero)
                                    {
                                        if (availableBalBefore - toBePaid < 0.00M)
                                        {
                                            toBePaid = availableBalBefore;
                                            isFailedMonth = true;
                                        }

                                        if (toBePaid > decimal.Zero)
                                        {
                                            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                                 CustomerAccount.AccountNo, CustomerAccount.AccountSysCode,
                                                 creditAccount.UserCode, creditAccount.AccountSysCode, "STO",
                                                 sto.DocNum, toBePaid, strPostUser, "", ""
                                                 , Utils.ToTitleCase("Standing Order: " + sto.Details + " " + sto.DebitAccountName + " to " + sto.CreditAccountName), "", "",
                                                 "", "", _serverDateTime.DateInUserFormat, CustomerAccount.BranchCode, "", strSysRefNo);
                                        }

                                        totalDeductions += toBePaid;
                                    }
                                    else if (toBePaid > decimal.Zero)
                                    {
                                        isFailedMonth = true;
                                    }
                                }
                                else
                                {
                                    // With overdraw the full remainder is always posted. The month
                                    // is still flagged failed when the balance is negative or
                                    // falls short, which can lead to a penalty. Example: balance
                                    // 200 and toBePaid 500 posts 500 and marks it failed.
                                    if (availableBalBefore < decimal.Zero)
                                    {
                                        isFailedMonth = true;
                                    }
                                    else if (!sto.IsGoingBOSA)
                                    {
                                        if (availableBalBefore - toBePaid < decimal.Zero)
                                        {
                                            isFailedMonth = true;
                                        }
                                    }



                                    if (toBePaid > decimal.Zero)
                                    {
                                        PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                               CustomerAccount.AccountNo, CustomerAccount.AccountSysCode,
                                               creditAccount.UserCode, creditAccount.AccountSysCode, "STO",
                                               sto.DocNum, toBePaid, strPostUser, "", "", Utils.ToTitleCase("Standing Order: " + sto.Details + " " + sto.DebitAccountName + " to " + sto.CreditAccountName), "", "",
                                               "", "", _serverDateTime.DateInUserFormat, CustomerAccount.BranchCode, "", strSysRefNo);
                                    }

                                    totalDeductions += toBePaid;
                                }

                                // A penalty requires a positive toBePaid. That includes the
                                // zero-balance case, where nothing was posted but an amount was
                                // due, so that order is penalized too.
                                if (isFailedMonth && sto.IsPenalized && toBePaid > decimal.Zero)
                                {
                                    if (STOPenaltyAmount > decimal.Zero)
                                    {
                                        var paidAmount = helper.GetTotalStandingOrdersPaidToAccount(CustomerAccount.AccountSysCode, accountSTOPenalty.UserCode, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, null, sto.DocNum, true);

                                        var amountToRecover = STOPenaltyAmount - paidAmount;
                                        if (amountToRecover > decimal.Zero)
                                        {
                                            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                                CustomerAccount.AccountNo, CustomerAccount.AccountSysCode,
                                                accountSTOPenalty.UserCode, accountSTOPenalty.AccountSysCode, strSTOProcessing,
                                                sto.DocNum, amountToRecover, strPostUser, "", "", "Penalty on STO " + sto.DocNum, "", "", "",
                                                "", _serverDateTime.DateInUserFormat, CustomerAccount.BranchCode, "", strSysRefNo);
                                        }

                                        totalDeductions += toBePaid;
                                    }
                                }
                                else
                                {
                                    // Commission is charged whenever this order was not penalized
                                    // and toBePaid is positive. That includes a failed month on an
                                    // order that is not penalized, which the automatic path would
                                    // not charge.
                                    if (sto.Comm > decimal.Zero && toBePaid > decimal.Zero)
                                    {

                                        var commissionAmount = sto.Comm;

                                        var paidAmount = helper.GetTotalStandingOrdersPaidToAccount(CustomerAccount.AccountSysCode, STOCommsAccount.UserCode, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, null, sto.DocNum, true);

                                        var amountToRecover = commissionAmount - paidAmount;
                                        if (amountToRecover > decimal.Zero)
                                        {
                                            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                                CustomerAccount.AccountNo, CustomerAccount.AccountSysCode,
                                                STOCommsAccount.UserCode, STOCommsAccount.AccountSysCode, strSTOProcessing,
                                                sto.DocNum, amountToRecover, strPostUser, "", "", "Comms on STO " + sto.DocNum, "", "", "", "", _serverDateTime.DateInUserFormat,
                                                CustomerAccount.BranchCode, "", strSysRefNo);

                                            if (doChargeExciseDutyOnSTOComms)
                                            {
                                                // As in the automatic path, excise is computed on
                                                // the whole commission and reduced by any excise
                                                // already posted for this document.
                                                var exciseDutyComms = commissionAmount * (exciseDutySettings.ExciseDutyRate / 100M);
                                                if (exciseDutyComms > decimal.Zero)
                                                {
                                                    var account = new Account().GetAccount(_mDAL, exciseDutySettings.ExciseDutyAccount, Utils.MODULE_BOSA);

                                                    paidAmount = helper.GetTotalStandingOrdersPaidToAccount(CustomerAccount.AccountSysCode, account.UserCode, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, null, sto.DocNum, true);

                                                    amountToRecover = exciseDutyComms - paidAmount;
                                                    if (amountToRecover > decimal.Zero)
                                                    {
                                                        PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                                            CustomerAccount.AccountNo, CustomerAccount.AccountSysCode,
                                                            account.UserCode, account.AccountSysCode, strSTOProcessing,
                                                            sto.DocNum, amountToRecover, strPostUser, "", "", "Excise Duty on STO Comms " + sto.DocNum, "", "", "", "",
                                                            _serverDateTime.DateInUserFormat, CustomerAccount.BranchCode, "", strSysRefNo);
                                                    }
                                                }
                                            }
                                        }
                                    }



                                    // The countdown here depends only on a positive toBePaid in
                                    // the non-penalty branch, so a partially covered month also
                                    // reduces MonthsRemaining.
                                    if (sto.IsRecurrent == false && toBePaid > decimal.Zero)
                                    {
                                        // The same order of steps as the automatic path:
                                        // decrement, then delete the schemes allocation while the
                                        // order row still exists, then delete the order once no
                                        // months remain.
                                        _mDAL.ExecuteQuery(@"update Main.StandingOrder set MonthsRemaining=MonthsRemaining-1 where DocNum='" + Utils.ReplaceChars(sto.DocNum) + "'");




                                        //remove debit schemes  allocation that are earned with standing order on process date
                                        _mDAL.ExecuteQuery("delete from  Main.SchemesStandingOrder where DocNum in (select DocNum from Main.StandingOrder where IsRecurrent='N' and MonthsRemaining='0' and DocNum='" +
                                           Utils.ReplaceChars(sto.DocNum) + "')");



                                        _mDAL.ExecuteQuery(@"delete from Main.StandingOrder where IsRecurrent='N' and MonthsRemaining='0' and DocNum='" + Utils.ReplaceChars(sto.DocNum) + "'");


                                    }
                                }
                            }

                        }

                    }
                }


            }
        }

    }
}
