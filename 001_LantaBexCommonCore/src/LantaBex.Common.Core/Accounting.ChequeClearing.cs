/*
 * Runs back-dated automatic standing orders and the teller cheque workflow for an accounting
 * partial class. The STO method rejects the latest period, works out a spendable balance for the
 * debit member account, and then either hands BOSA orders to the BOSA recovery routine or posts
 * one transfer to the credit account, all inside one data-layer transaction. The cheque methods
 * share a validation chain: member account, savings account, cheque record, maker/checker and
 * status "3". They then change the cheque status, remove the cheque from the outstanding cheques
 * list and post through PostTransaction into the latest period. Cancelling also reverses
 * commission and excise duty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Utilities;
using LantaBex.Common.Data;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        #region Auto STO

        /// <summary>
        /// Runs one standing order against the past financial period given by stoDBName and
        /// stoPeriodCode. Every failure is caught, logged and shown through progressHandler when
        /// one is set. Failures are not rethrown, so the caller never sees them as exceptions.
        /// </summary>
        private void ProcessAutoSTORecordBackDated(string stoDBName, string stoPeriodCode, string stoPeriodName, string stoRefDateInUser, string stoRefDateInMySQL, StandingOrder sto, string sysDocNo, Account STOCommsAccount, Account STOPenaltyAccount, decimal STOPenaltyAmount, ExciseDutySettings exciseDutySettings, bool ChargeExciseDutyOnSTOComms, string strPostUser, string strPostUserBranch)
        {
            try
            {
                // The call is rejected only when both the database name and the period code match
                // the latest ones. A different period code in the latest database still counts as
                // back-dated.
                if (Utils.EqualsIgnoreCase(stoDBName, _saccoSettings.LatestDB) && Utils.EqualsIgnoreCase(stoPeriodCode, _saccoSettings.LatestPeriodCode))
                {
                    throw new LantaBexException("Backdated fin period is the same as latest fin period. Call Process STO Normally");
                }

                decimal accountAmount = 0;
                decimal creditBalance = 0, totalAmountsSTOed = 0;
                // SingleOrDefault gives null when nothing matches and throws when more than one
                // record matches. A duplicated debit account therefore ends in the general catch
                // block.
                var debitedMemberAccount = new MemberAccount(_saccoSettings).GetRecords(_mDAL, sto.DebitAcc).SingleOrDefault();
                if (debitedMemberAccount == null)
                {
                    throw new LantaBexException("STO Error. Failed to determine debit member account");
                }

                // The spendable amount is the balance in the back-dated period, less the minimum
                // balance taken as a positive number. It is then capped by the account's current
                // available balance and floored at zero. Example: a period balance of 5000 and a
                // minimum balance of 500 give 4500; with an available balance of 3000 the value
                // becomes 3000.
                creditBalance = new DBDataHelper(_mDAL, _saccoSettings).GetAccountBalance(sto.DebitAcc, stoDBName, stoPeriodCode, Utils.MODULE_BOSA);
                creditBalance -= Math.Abs(debitedMemberAccount.MinimumBalance);
                var availableBalance = debitedMemberAccount.AvailableBalance;
                if (creditBalance > availableBalance)
                {
                    creditBalance = availableBalance;
                }
                if (creditBalance < 0)
                {
                    creditBalance = 0;
                }

                string postNarrative = "AUTO STO";
                // This is checked before the transaction starts, so a missing document number
                // needs no rollback.
                if (Utils.StringIsNullOrWhiteSpace(sto.DocNum))
                {
                    throw new LantaBexException("Error. STO has not document number");
                }
                // Everything from here to CommitTrans runs in one transaction, and any exception
                // goes to a catch block that rolls it back.
                _mDAL.BeginTrans();
                var dbHelper = new DBDataHelper(_mDAL, _saccoSettings);
                bool _isInSuffienceFunds = false;
                bool isPerformingSTO = false;
                new SchemesStandingOrder().GetRecords(_mDAL, sto.DocNum);

                // A spendable amount of 1 or less is treated as insufficient funds, and nothing is
                // posted.
                if (creditBalance > 1)
                {
                    if (sto.IsGoingBOSA)
                    {
                        // BOSA standing orders are handed whole to RecoverBOSASTOBackDated, which
                        // sets the insufficient-funds and performing flags through its out
                        // parameters.
                        accountAmount = RecoverBOSASTOBackDated(stoDBName, stoPeriodCode, stoPeriodName, stoRefDateInUser, stoRefDateInMySQL, dbHelper, string.Empty, string.Empty, sto.DocNum, sysDocNo, postNarrative, sto.DebitAcc, sto.DebitAccSysCode, _serverDateTime.DateInMySQLFormat, _serverDateTime.DateInUserFormat, _serverDateTime.TimeInMySQLFormat, _saccoSettings.LatestPeriodCode, out _isInSuffienceFunds, out isPerformingSTO, sto.OverDraw, string.Empty, strPostUser, debitedMemberAccount.BranchCode);
                    }
                    else
                    {
                        //Is going FOSA
                        var creditAccount = new Account().GetAccount(_mDAL, sto.CreditAcc, Utils.MODULE_BOSA);
                        if (creditAccount == null)
                        {
                            throw new LantaBexException("STO Error. Failed to determine credit account");
                        }

                        // Posting happens only when the credit account is transacting and active
                        // and the debit member account is not closed. Otherwise the transaction
                        // commits with no postings.
                        if (creditAccount.Transacting && creditAccount.Active
                            && !Utils.EqualsIgnoreCase(debitedMemberAccount.Status, Utils.MemberAccountStatus_Closed))
                        {
                            //check has has the STO been made
                            var totalSTOs = dbHelper.GetTotalStandingOrdersPaidToAccount(debitedMemberAccount.AccountSysCode, creditAccount.UserCode, stoDBName, stoPeriodCode, null, sto.DocNum, true, string.Empty, string.Empty);
                            // Only the part of the order not yet paid in the back-dated period is
                            // posted. Example: an order of 1000 with 400 already paid gives 600.
                            // If 1000 or more was already paid, nothing is posted.
                            decimal amountToBeSTOed = sto.Amount - totalSTOs;
                            if (amountToBeSTOed > 0)
                            {
                                // OverDraw lets the posting go through even when the spendable
                                // amount is below the unpaid part.
                                if (creditBalance - amountToBeSTOed >= 0 ||
                                    (sto.OverDraw))
                                {
                                    // The entry goes into the back-dated database and period,
                                    // dated with the STO reference date in user format, under the
                                    // debit member account's branch.
                                    PostTransaction(stoDBName, stoPeriodCode, stoPeriodName, debitedMemberAccount.AccountNo, debitedMemberAccount.AccountSysCode, creditAccount.UserCode, creditAccount.AccountSysCode, "AUTO STANDING ORDER", sto.DocNum, amountToBeSTOed,strPostUser, string.Empty, string.Empty, (Utils.ToTitleCase("Standing Order: " + sto.Details + " " + sto.DebitAccountName + " to " + sto.CreditAccountName)), string.Empty, string.Empty, string.Empty, string.Empty, stoRefDateInUser, debitedMemberAccount.BranchCode, string.Empty, sysDocNo);

                                    totalAmountsSTOed = amountToBeSTOed;
                                    _isInSuffienceFunds = false;
                                }
                                else
                                {
                                    _isInSuffienceFunds = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    _isInSuffienceFunds = true;
                }
                // The commit covers every branch, including those that posted nothing.
                _mDAL.CommitTrans();
            }
            catch (LantaBexException exc)
            {
                // Any open transaction is undone before the error is reported. The message carries
                // the STO document number.
                if (_mDAL.GetTransaction() != null) { _mDAL.RollBackTrans(); }
                if (progressHandler != null)
                {
                    progressHandler.ShowProgressMessage("Process STO Error. Doc No " + sto.DocNum + " " + exc.Message);
                }
                LantaBex.Common.Utilities.QuickLogger.LogToDefaultLogfFile(_mDAL.LogDirPath, "Process STO Error. Doc No " + sto.DocNum + " " + exc.Message);
            }
            catch (Exception exc)
            {
                // Any other exception is handled the same way as a LantaBexException.
                if (_mDAL.GetTransaction() != null) { _mDAL.RollBackTrans(); }
                if (progressHandler != null)
                {
                    progressHandler.ShowProgressMessage("Process STO Error. Doc No " + sto.DocNum + " " + exc.Message);
                }
                LantaBex.Common.Utilities.QuickLogger.LogToDefaultLogfFile(_mDAL.LogDirPath, "Process STO Error. Doc No " + sto.DocNum + " " + exc.Message);
            }
            finally
            {
                // Rolls back any transaction still open on exit, whichever path was taken.
                if (_mDAL.GetTransaction() != null) { _mDAL.RollBackTrans(); }
            }
        }

        #endregion

        #region "Cheque depositing"

        #region "Cheque depositing (Clear/Bounce)"

        /// <summary>
        /// Moves the value date of a cheque in status "3" to NewDate, given in the user date format
        /// from settings. It then saves the edit and writes an audit entry.
        /// </summary>
        public void RevalueChequeDate(string DBName, string PeriodCode, string ChequeNo, string TransactionNo, string AccountNo, string NewDate, string RevaluationReason, string UserName)
        {
            //validate all the parameters passed
            if (Utils.StringIsNullOrWhiteSpace(DBName) ||
                Utils.StringIsNullOrWhiteSpace(PeriodCode) ||
                Utils.StringIsNullOrWhiteSpace(ChequeNo) ||
                Utils.StringIsNullOrWhiteSpace(TransactionNo) ||
                Utils.StringIsNullOrWhiteSpace(AccountNo) ||
                Utils.StringIsNullOrWhiteSpace(UserName) ||
                Utils.StringIsNullOrWhiteSpace(RevaluationReason) ||
                _saccoSettings == null)
            {
                throw new LantaBexException("Invalid parameters supplied");
            }

            // The cheque is looked up by database, period, transaction number, cheque number and
            // account number. SingleOrDefault throws if more than one record matches.
            var chequeTransac = new ChequeTransaction().GetRecords(_mDAL, DBName, PeriodCode, null, TransactionNo, ChequeNo, AccountNo, null, null, null).SingleOrDefault();
            if (chequeTransac == null || Utils.StringIsNullOrWhiteSpace(chequeTransac.ChequeNum))
            {
                throw new LantaBexException("Cheque not found");
            }

            // Only status "3" can be revalued. The error text treats any other status as already
            // cleared, bounced or cancelled.
            if (!Utils.EqualsIgnoreCase(chequeTransac.Status, "3"))
            {
                throw new LantaBexException("Cheque is either cleared or bounced/cancelled!");
            }

            if (!Utils.IsValidUserDate(NewDate, _saccoSettings.DateFormat))
            {
                throw new LantaBexException("Invalid new value date");
            }

            // Compares NewDate with the current default date in user format, and rejects a date
            // that Utils.IsPastDate reports as past.
            if (Utils.IsPastDate(_saccoSettings.DefaultCurrDateInUserFormat, NewDate, _saccoSettings.DateFormat))
            {
                throw new LantaBexException("New Value Date Cannot be in the past");
            }

            // Kept so that the audit entry can show the value date before the change.
            string oldValDate = chequeTransac.ValDate;
            // All three dates go through ConvertUserDateToMySQL before SaveAsEdit, the same
            // conversion that ClearChequeDeposit and CancelChequeDeposit apply before their own
            // saves.
            chequeTransac.ValDate = Utils.ConvertUserDateToMySQL(NewDate);
            chequeTransac.BatchDate = Utils.ConvertUserDateToMySQL(chequeTransac.BatchDate);
            chequeTransac.DocDate = Utils.ConvertUserDateToMySQL(chequeTransac.DocDate);
            chequeTransac.ReValueReason = RevaluationReason;
            // The edit is keyed by the account number, transaction number and cheque number stored
            // on the loaded record.
            chequeTransac.SaveAsEdit(_mDAL, DBName, chequeTransac.AccountNumber, chequeTransac.TransactionNum, chequeTransac.ChequeNum);

            //Audit
            new AuditManager(_mDAL, _saccoSettings).AuditLog(UserName, "Cheque Types", "EditRecs", "Changed Val Date On Cheque: " + chequeTransac.ChequeNum + " Acc No: " + chequeTransac.AccountNumber, oldValDate, "New Date: " + NewDate, null);
        }

        /// <summary>
        /// Clears each listed cheque in turn. It validates the cheque, marks it status "2", removes
        /// it from the outstanding cheques and posts the cheque amount in the latest period. A
        /// throw on any cheque stops the loop, and cheques earlier in the list have already been
        /// processed by then.
        /// </summary>
        public void ClearChequeDeposit(List<ChequeTransaction> chequeTransaction, string PostUser, string DBName, string PeriodCode, string BranchCode)
        {
            var MemAccManager = new MembersAccountsManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods);
            //confirm members accounts
            foreach (var chequetepo in chequeTransaction)
            {
                //bounce/clear the cheques
                if (Utils.StringIsNullOrWhiteSpace(chequetepo.AccountNumber)
                    || Utils.StringIsNullOrWhiteSpace(chequetepo.TransactionNum)
                    || Utils.StringIsNullOrWhiteSpace(chequetepo.ChequeNum))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                // A record with an empty account number is rejected just as a missing record is.
                var memberAccount = new MemberAccount(_saccoSettings).GetRecords(_mDAL, chequetepo.AccountNumber).SingleOrDefault();
                if (memberAccount == null)
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                if (Utils.StringIsNullOrWhiteSpace(memberAccount.AccountNo))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                // Closed or suspended accounts are refused. These statuses are compared with ==,
                // so the match is case-sensitive, unlike the EqualsIgnoreCase checks elsewhere.
                if (memberAccount.Status == Utils.MemberAccountStatus_Closed ||
                    memberAccount.Status == Utils.MemberAccountStatus_Suspended)
                {
                    throw new LantaBexException("Customer AccountNo is Closed/Suspended");
                }

                // Only accounts that MembersAccountsManager reports as savings customer accounts
                // can take a cleared cheque.
                if (!MemAccManager.IsSavingsCustomerAccount(memberAccount.AccountNo))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                // ClearSysCode names the account used by the clearing posting. A cheque without
                // one is rejected just as a missing record is.
                var chequeInfo = new ChequeTransaction().GetRecords(_mDAL, DBName, PeriodCode, null, chequetepo.TransactionNum, chequetepo.ChequeNum, chequetepo.AccountNumber, null, null, null).SingleOrDefault();
                if (chequeInfo == null || Utils.StringIsNullOrWhiteSpace(chequeInfo.ClearSysCode))
                {
                    throw new LantaBexException("The Clear bank Account is invalid/ not set");
                }

                // Maker/checker rule: the teller who captured the cheque may not clear it. The
                // names are compared ignoring case.
                if (Utils.EqualsIgnoreCase(chequeInfo.TellerName, PostUser))
                {
                    throw new LantaBexException("You cannot capture  and post the same cheque (maker/cheker)");
                }

                // Only cheques still in status "3" can be cleared.
                if (chequeInfo.Status != "3" )
                {
                    throw new LantaBexException("Cannot Clear Cheque. Invalid Cheque Status");
                }

                // The cheque must be matured as reported by IsMatured. The message shows the value
                // date so the user can see when clearing becomes possible.
                if (!chequeInfo.IsMatured)
                {
                    throw new LantaBexException("Cheque is not yet matured. value Date is " + chequeInfo.ValDate);
                }

                new ChequeTypes().GetRecords(_mDAL, chequeInfo.ChequeCode).SingleOrDefault();
                // The clearing posting moves the amount between the account found by ClearSysCode
                // and the cheque's bank account, looked up under the sacco class code.
                var debitDetAccount = new Account().GetAccount(_mDAL, chequeInfo.ClearSysCode);
                
                var creditAccount = new Account().GetAccount(_mDAL, chequeInfo.BankAccount, _saccoSettings.ClassCode);
                
                //search for the cheques in outstanding cheques
                var chequeOutstanding = new OutStandingCheques().GetRecords(_mDAL, chequeInfo.ChequeNum, chequeInfo.TransactionNum, chequeInfo.AccountNumber).SingleOrDefault();
                // The cheque must also be in the outstanding cheques list, keyed by cheque number,
                // transaction number and account number.
                if (chequeOutstanding == null)
                {
                    throw new LantaBexException("Cheque not found in OutStandingCheques");
                }

                if (Utils.StringIsNullOrWhiteSpace(chequeOutstanding.AccountNumber))
                {
                    throw new LantaBexException("Cheque not found in OutStandingCheques");
                }

                // Dates are converted to MySQL format before saving, as in RevalueChequeDate.
                chequeInfo.ValDate = Utils.ConvertUserDateToMySQL(chequeInfo.ValDate);
                chequeInfo.DocDate = Utils.ConvertUserDateToMySQL(chequeInfo.DocDate);
                chequeInfo.BatchDate = Utils.ConvertUserDateToMySQL(chequeInfo.BatchDate);
                chequeInfo.Status = "2";
                // Exactly one row must change. Any other count stops the run before the
                // outstanding entry is removed or anything is posted.
                if (chequeInfo.SaveAsEdit(_mDAL, DBName, chequeInfo.AccountNumber, chequeInfo.TransactionNum, chequeInfo.ChequeNum) != 1)
                {
                    throw new LantaBexException("Cheque appears to already posted!");
                }

                // The same one-row rule applies to removing the outstanding entry. When this
                // fails, the status change above has already been saved.
                if (chequeOutstanding.Delete(_mDAL, chequeInfo.ChequeNum, chequeInfo.TransactionNum, chequeInfo.AccountNumber) != 1)
                {
                    throw new LantaBexException("Cheque not found in uncleared cheques list!");
                }

                //now post teller transaction
                PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, debitDetAccount, creditAccount, "Cheque Clear", (chequeInfo.DocNumber),
                                chequeInfo.Amount, PostUser, null, null, "Clear CHQ " + chequeInfo.ChequeNum + " (" + chequeInfo.Details + ")",
                                null, null, _serverDateTime.DateInMySQLFormat, BranchCode, (chequeInfo.ChequeNum), "");
            }
        }

        /// <summary>
        /// Cancels each listed cheque. It runs the same validation as clearing but without the
        /// maturity check, then sets status "5" and removes the cheque from the outstanding list.
        /// It then makes three postings in the latest period: the cheque amount, a commission
        /// reversal and an excise duty reversal. A throw on any cheque stops the loop after earlier
        /// cheques are done.
        /// </summary>
        public void CancelChequeDeposit(List<ChequeTransaction> chequeTransaction, string PostUser, string DBName, string PeriodCode, string BranchCode)
        {
            ChequeTypes chequeType = null;
            //get the excise settings
            var exciseSettings = new ExciseDutySettings().GetRecords(_mDAL).SingleOrDefault();
            if (exciseSettings == null)
            {
                throw new LantaBexException("Invalid Exise Duty Settings");
            }

            if (Utils.StringIsNullOrWhiteSpace(exciseSettings.ExciseDutyAccount))
            {
                throw new LantaBexException("Invalid Exise Duty Settings");
            }

            var MemAccManager = new MembersAccountsManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods);
            //confirm members accounts
            foreach (var chequetepo in chequeTransaction)
            {
                //bounce/clear the cheques
                if (Utils.StringIsNullOrWhiteSpace(chequetepo.AccountNumber)
                    || Utils.StringIsNullOrWhiteSpace(chequetepo.TransactionNum)
                    || Utils.StringIsNullOrWhiteSpace(chequetepo.ChequeNum))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                var memberAccount = new MemberAccount(_saccoSettings).GetRecords(_mDAL, chequetepo.AccountNumber).SingleOrDefault();
                if (memberAccount == null)
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                if (Utils.StringIsNullOrWhiteSpace(memberAccount.AccountNo))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                if (memberAccount.Status == Utils.MemberAccountStatus_Closed ||
                    memberAccount.Status == Utils.MemberAccountStatus_Suspended)
                {
                    throw new LantaBexException("Customer AccountNo is Closed/Suspended");
                }

                if (!MemAccManager.IsSavingsCustomerAccount(memberAccount.AccountNo))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                var chequeInfo = new ChequeTransaction().GetRecords(_mDAL, DBName, PeriodCode, null, chequetepo.TransactionNum, chequetepo.ChequeNum, chequetepo.AccountNumber, null, null, null).SingleOrDefault();
                if (chequeInfo == null || Utils.StringIsNullOrWhiteSpace(chequeInfo.ClearSysCode))
                {
                    throw new LantaBexException("The Clear bank Account is invalid/not set");
                }

                // The same maker/checker rule as in clearing applies: the capturing teller may not
                // cancel the cheque.
                if (Utils.EqualsIgnoreCase(chequeInfo.TellerName, PostUser))
                {
                    throw new LantaBexException("You cannot capture  and bounce the same cheque (maker/cheker)");
                }

                if (chequeInfo.Status != "3")
                {
                    throw new LantaBexException("Cannot Cancel Cheque. Invalid Cheque Status");
                }

                // The cheque type supplies the commission rate, the commission bounds and the
                // commission account used below.
                chequeType = new ChequeTypes().GetRecords(_mDAL, chequeInfo.ChequeCode).SingleOrDefault();
                // The member's deposit ledger account is found from the member account number, and
                // it is on the other side of all three postings.
                var memberDepAccount = new Account().GetAccount(_mDAL, (memberAccount.AccountNo), _saccoSettings.ClassCode);
                var creditAccount = new Account().GetAccount(_mDAL, chequeInfo.BankAccount, _saccoSettings.ClassCode);
                var exciseDutyAccount = new Account().GetAccount(_mDAL, (exciseSettings.ExciseDutyAccount), _saccoSettings.ClassCode);
                var chequeCommAccount = new Account().GetAccount(_mDAL, (chequeType.CommAccount), _saccoSettings.ClassCode);

                //search for the cheques in outstanding cheques
                var chequeOutstanding = new OutStandingCheques().GetRecords(_mDAL, chequeInfo.ChequeNum, chequeInfo.TransactionNum, chequeInfo.AccountNumber).SingleOrDefault();

                //compute commission and excise duty
                decimal chequecomms = (Convert.ToDecimal(chequeType.CommPercentage) / 100) * chequeInfo.Amount;
                // Commission is CommPercentage percent of the cheque amount. It is capped at
                // MaxCommAmount, raised to MinCommAmount and then floored at zero, so the minimum
                // wins if the two bounds conflict. Example: 1.5 percent of 20000 is 300; a maximum
                // of 250 caps it to 250, and a minimum of 100 leaves it at 250.
                if (chequecomms > Convert.ToDecimal(chequeType.MaxCommAmount))
                {
                    chequecomms = Convert.ToDecimal(chequeType.MaxCommAmount);
                }

                if (chequecomms < Convert.ToDecimal(chequeType.MinCommAmount))
                {
                    chequecomms = Convert.ToDecimal(chequeType.MinCommAmount);
                }

                if (chequecomms < 0)
                {
                    chequecomms = 0;
                }

                // Excise duty is ExciseDutyRate percent of the commission, not of the cheque
                // amount. Example: a rate of 20 on a commission of 250 gives 50.
                decimal chequeExciseduty = (Convert.ToDecimal(exciseSettings.ExciseDutyRate) / 100) * chequecomms;

                // The outstanding lookup ran before the commission calculation, but its result is
                // checked only here, still before any save or posting.
                if (chequeOutstanding == null)
                {
                    throw new LantaBexException("Cheque not found in OutStandingCheques");
                }

                if (Utils.StringIsNullOrWhiteSpace(chequeOutstanding.AccountNumber))
                {
                    throw new LantaBexException("Cheque not found in OutStandingCheques");
                }

                chequeInfo.ValDate = Utils.ConvertUserDateToMySQL(chequeInfo.ValDate);
                chequeInfo.DocDate = Utils.ConvertUserDateToMySQL(chequeInfo.DocDate);
                chequeInfo.BatchDate = Utils.ConvertUserDateToMySQL(chequeInfo.BatchDate);
                chequeInfo.Status = "5";
                // Exactly one row must change. Status "5" also makes the cheque fail the status
                // "3" check on any later clear or cancel.
                if (chequeInfo.SaveAsEdit(_mDAL, DBName, chequeInfo.AccountNumber, chequeInfo.TransactionNum, chequeInfo.ChequeNum) != 1)
                {
                    throw new LantaBexException("Cheque appears to already Cancelled!");
                }

                // The same one-row rule applies to removing the outstanding entry. The status
                // change above is already saved when this fails, and nothing has been posted yet.
                if (chequeOutstanding.Delete(_mDAL, chequeInfo.ChequeNum, chequeInfo.TransactionNum, chequeInfo.AccountNumber) != 1)
                {
                    throw new LantaBexException("Cheque not found in uncleared cheques list!");
                }

                //now post teller transaction
                PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, memberDepAccount, creditAccount, "Cheque Cancelled", (chequeInfo.DocNumber),
                                chequeInfo.Amount, PostUser, null, null, "Cheque Cancelled " + chequeInfo.ChequeNum + " (" + chequeInfo.Details + ")",
                                null, null, _serverDateTime.DateInMySQLFormat, BranchCode, (chequeInfo.ChequeNum), "");

                //commission reversal
                PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, chequeCommAccount, memberDepAccount, "Cheque Cancelled: Comms Reversal", (chequeInfo.DocNumber),
                                chequecomms, PostUser, null, null, "Cheque Cancelled: Comms Reversal " + chequeInfo.ChequeNum + " (" + chequeInfo.Details + ")",
                                null, null, _serverDateTime.DateInMySQLFormat, BranchCode, (chequeInfo.ChequeNum), "");

                //excide duty
                PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, exciseDutyAccount, memberDepAccount, "Cheque Cancelled: Exise Duty Reversal", (chequeInfo.DocNumber),
                                chequeExciseduty, PostUser, null, null, "Cheque Cancelled: Exise Duty Reversal " + chequeInfo.ChequeNum + " (" + chequeInfo.Details + ")",
                                null, null, _serverDateTime.DateInMySQLFormat, BranchCode, (chequeInfo.ChequeNum), "");
            }
        }

        #endregion

        #endregion

    }
}
