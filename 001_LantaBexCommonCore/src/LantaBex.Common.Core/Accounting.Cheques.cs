/*
 * Handles cheques against customer savings accounts in the ledger: recording a deposited cheque as
 * uncleared with a computed clearance date, bouncing such a deposit, and selling a cheque leaf
 * drawn on a customer account. Each operation checks accounts through MembersAccountsManager and
 * data-layer lookups, writes its cheque records, and posts ledger entries through PostTransaction
 * into the latest period database from _saccoSettings. A deposit saves a ChequeTransaction with
 * status "3" plus an OutStandingCheques row. A bounce needs that status, sets it to "4", deletes
 * the same row and posts reversals. SaveCustomerChequeDeposit calls ProcessChequeClearanceDate to
 * get the value date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using static LantaBex.Common.Utilities.Utils;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        /// <summary>
        /// Each cheque in the list is checked and processed in turn inside the loop, so an
        /// exception on a later item comes after this method has already saved and posted the
        /// earlier items. Amounts and codes used for posting come from the stored cheque record,
        /// not from the passed-in item.
        /// </summary>
        public void BounceChequeDeposit(List<ChequeTransaction> chequeTransaction, string PostUser, string DBName, string PeriodCode, string BranchCode)
        {
            // Reassigned for each cheque from that cheque's stored ChequeCode.
            ChequeTypes c = null;

            // Loaded once for the whole batch; SingleOrDefault gives null when no settings row
            // exists and throws if there is more than one.
            ExciseDutySettings ex = new Data.ExciseDutySettings().GetRecords(_mDAL).SingleOrDefault();

            // The excise account must be set even if no excise ends up posted, because the account
            // is resolved for every cheque.
            if (ex == null)
            {
                throw new LantaBexException("Invalid Exise Duty Settings");
            }
            if (StringIsNullOrWhiteSpace(ex.ExciseDutyAccount))
            {
                throw new LantaBexException("Invalid Exise Duty Settings");
            }

            // Created once and reused to confirm each account is a savings customer account.
            MembersAccountsManager savMan = new MembersAccountsManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods);

            foreach (ChequeTransaction t in chequeTransaction)
            {

                // All three values are needed because they form the key for finding the stored
                // cheque and its outstanding-cheque row.
                if (StringIsNullOrWhiteSpace(t.AccountNumber))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }
                if (StringIsNullOrWhiteSpace(t.TransactionNum))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }
                if (StringIsNullOrWhiteSpace(t.ChequeNum))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                MemberAccount accRec = new MemberAccount(_saccoSettings).GetRecords(_mDAL, t.AccountNumber).SingleOrDefault();
                if (accRec == null)
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                if (StringIsNullOrWhiteSpace(accRec.AccountNo))
                {
                    throw new LantaBexException("Invalid Customer Account");
                }
                // Only closed and suspended accounts are rejected here; other statuses, such as
                // dormant, pass this check.
                if (accRec.Status == MemberAccountStatus_Closed || accRec.Status == MemberAccountStatus_Suspended)
                {
                    throw new LantaBexException("Customer AccountNo is Closed/Suspended");
                }
                if (savMan.IsSavingsCustomerAccount(accRec.AccountNo) == false)
                {
                    throw new LantaBexException("Invalid Customer Account");
                }

                // Finds the stored cheque by database, period, transaction number, cheque number
                // and account number; the other filters are passed as null.
                ChequeTransaction Trans = new ChequeTransaction().GetRecords(_mDAL, DBName, PeriodCode, null, t.TransactionNum, t.ChequeNum, t.AccountNumber, null, null, null).SingleOrDefault();

                if (StringIsNullOrWhiteSpace(Trans.ClearSysCode))
                {
                    throw new LantaBexException("The Clear bank Account is invalid/not set");
                }
                // Maker/checker rule: the teller who captured the cheque (case-insensitive match)
                // may not bounce it.
                if (EqualsIgnoreCase(Trans.TellerName, PostUser))
                {
                    throw new LantaBexException("You cannot capture  and bounce the same cheque (maker/cheker)");
                }
                // "3" is the status SaveCustomerChequeDeposit writes for an uncleared deposit, so
                // only such cheques can be bounced.
                if (Trans.Status != "3")
                {
                    throw new LantaBexException("Cannot Bounce Cheque. Invalid Cheque Status");
                }

                // The cheque type supplies the bounce and commission accounts, the commission
                // percentage with its min/max, and the bounce fee.
                c = new Data.ChequeTypes().GetRecords(_mDAL, Trans.ChequeCode).SingleOrDefault();

                Account accCust = new LantaBex.Common.Data.Account().GetAccount(_mDAL, accRec.AccountNo, _saccoSettings.ClassCode);

                // Trans.BankAccount holds the uncleared-cheques control account code written at
                // deposit time, so the reversal posts against that account.
                Account accChqClr = new LantaBex.Common.Data.Account().GetAccount(_mDAL, Trans.BankAccount, _saccoSettings.ClassCode);
                Account accChqBounce = new LantaBex.Common.Data.Account().GetAccount(_mDAL, c.BounceAccount, _saccoSettings.ClassCode);
                Account accExciseDuty = new LantaBex.Common.Data.Account().GetAccount(_mDAL, ex.ExciseDutyAccount, _saccoSettings.ClassCode);
                Account accChqComm = new LantaBex.Common.Data.Account().GetAccount(_mDAL, c.CommAccount, _saccoSettings.ClassCode);

                // Uses the same three-part key that Delete uses further down.
                OutStandingCheques outstandingChq = new Data.OutStandingCheques().GetRecords(_mDAL, Trans.ChequeNum, Trans.TransactionNum, Trans.AccountNumber).SingleOrDefault();

                // The cheque type's BounceComm, used as a fixed fee amount that is posted only
                // when above zero.
                decimal bounceID = Convert.ToDecimal(c.BounceComm);

                // Recomputed the same way as at deposit, using the cheque type's current settings:
                // percentage of the amount, capped at the max, raised to the min, then floored at
                // zero. For example, 2% of 10,000 is 200; with max 150 and min 50 it becomes 150.
                // If min exceeds max, min wins because it is applied second.
                decimal NewComm = ((Convert.ToDecimal(c.CommPercentage) / 100) * Trans.Amount);
                if (NewComm > Convert.ToDecimal(c.MaxCommAmount))
                {
                    NewComm = Convert.ToDecimal(c.MaxCommAmount);
                }
                if (NewComm < Convert.ToDecimal(c.MinCommAmount))
                {
                    NewComm = Convert.ToDecimal(c.MinCommAmount);
                }
                if (NewComm < 0)
                {
                    NewComm = 0;
                }

                // Excise is a percentage of the commission; for example, a 20% rate on 150 gives
                // 30.
                decimal ExDuty = (Convert.ToDecimal(ex.ExciseDutyRate) / 100) * NewComm;

                // Checked before any write, so a missing outstanding row stops this cheque with
                // nothing saved for it.
                if (outstandingChq == null)
                {
                    throw new LantaBexException("Cheque not found in OutStandingCheques");
                }

                if (StringIsNullOrWhiteSpace(outstandingChq.AccountNumber))
                {
                    throw new LantaBexException("Cheque not found in OutStandingCheques");
                }

                // The record's dates are converted from user format so that the edit writes them
                // in the database date format.
                Trans.ValDate = ConvertUserDateToMySQL(Trans.ValDate);
                Trans.DocDate = ConvertUserDateToMySQL(Trans.DocDate);
                Trans.BatchDate = ConvertUserDateToMySQL(Trans.BatchDate);

                Trans.Status = "4";
                // The edit must affect exactly one row; any other count is reported as an
                // already-bounced cheque.
                if (Trans.SaveAsEdit(_mDAL, DBName, Trans.AccountNumber, Trans.TransactionNum, Trans.ChequeNum) != 1)
                {
                    throw new LantaBexException("Cheque appears to already bounced!");
                }

                // The delete must remove exactly one row, or the bounce stops before any posting.
                if (outstandingChq.Delete(_mDAL, Trans.ChequeNum, Trans.TransactionNum, Trans.AccountNumber) != 1)
                {
                    throw new LantaBexException("Cheque not found in uncleared cheques list!");
                }

                // Posts the full cheque amount between the customer account (first) and the
                // control account (second). It uses the latest database and period from settings,
                // not the DBName/PeriodCode used to find the record.
                PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, accCust, accChqClr, "Cheque Bounce", Trans.DocNumber, Trans.Amount, PostUser, null, null, "Cheque Bounce " + Trans.ChequeNum + " (" + Trans.Details + ")", null, null, _serverDateTime.DateInMySQLFormat, BranchCode, Trans.ChequeNum, "");

                //Bounce Commision
                if (NewComm > 0)
                {
                    // The account order is the reverse of the deposit's commission posting
                    // (customer, commission account), which undoes that charge.
                    PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, accChqComm, accCust, "Cheque Bounce: Comms Reversal", Trans.DocNumber, NewComm, PostUser, null, null, "Cheque Bounce: Comms Reversal " + Trans.ChequeNum + " (" + Trans.Details + ")", null, null, _serverDateTime.DateInMySQLFormat, BranchCode, Trans.ChequeNum, "");

                    //Exise Duty
                    if (ExDuty > 0)
                    {
                        // Nested inside the commission check, so excise is reversed only when a
                        // commission was reversed. Its account order is the reverse of the
                        // deposit's excise posting.
                        PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, accExciseDuty, accCust, "Cheque Bounce: Exise Duty Reversal", Trans.DocNumber, ExDuty, PostUser, null, null, "Cheque Bounce: Exise Duty Reversal " + Trans.ChequeNum + " (" + Trans.Details + ")", null, null, _serverDateTime.DateInMySQLFormat, BranchCode, Trans.ChequeNum, "");
                    }
                }

                //Bounce Commision
                if (bounceID > 0)
                {
                    // The bounce fee is charged with the customer account first and the cheque
                    // type's bounce account second.
                    PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, accCust, accChqBounce, "Cheque Bounce Comm", Trans.DocNumber, bounceID, PostUser, null, null, "Cheque Bounce Comm " + Trans.ChequeNum + " (" + Trans.Details + ")", null, null, _serverDateTime.DateInMySQLFormat, BranchCode, Trans.ChequeNum, "");
                }

            }
        }
        
        /// <summary>
        /// Returns the clearance date as dd/MM/yyyy: today plus the cheque type's LocalDays, pushed
        /// later by non-working days. A blank code returns an empty string.
        /// </summary>
        public string ProcessChequeClearanceDate(string ChequeTypeCode)
        {
            if (StringIsNullOrWhiteSpace(ChequeTypeCode))
            {
                return "";
            }

            // The server's user-format date must be in dd/MM/yyyy layout, or ParseExact throws a
            // FormatException.
            DateTime today = DateTime.ParseExact(_mDAL.GetServerDateTime().DateInUserFormat, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            DateTime tommorrow;

            ChequeTypes ct = new Data.ChequeTypes().GetRecords(_mDAL, ChequeTypeCode).SingleOrDefault();
            if (StringIsNullOrWhiteSpace(ct.ChequeCode))
            {
                throw new LantaBexException("Invalid Cheque Code");
            }

            // For example, today the 10th with LocalDays 3 gives the 13th.
            tommorrow = today.AddDays(Convert.ToInt32(ct.LocalDays));


            // First pass: counts non-working days in the inclusive range from today to the
            // candidate date and adds that count. For example, two holidays between the 10th and
            // 13th move the date to the 15th.
            string query = "SELECT COUNT(DefinedDate) AS NonWorkingDays FROM Main.NonWorkingDays WHERE DefinedDate BETWEEN '" + ConvertUserDateToMySQL(today.ToString("dd/MM/yyyy")) + "' AND '" + ConvertUserDateToMySQL(tommorrow.ToString("dd/MM/yyyy")) + "'";


            using (DataTable dt = _mDAL.GetRecordsAsDataTable(query))
            {
                if (dt.Rows.Count > 0)
                {
                    // A NULL count is treated as zero.
                    tommorrow = tommorrow.AddDays(Convert.ToInt32(dt.Rows[0]["NonWorkingDays"] == DBNull.Value ? 0 : dt.Rows[0]["NonWorkingDays"]));
                }

                dt.Clear();
            }

            // Second pass: while the current candidate date is itself listed as non-working, it
            // moves forward by the number of rows for that date. The loop stops when the count is
            // zero or no row comes back. For example, if the 15th is listed, the date moves to the
            // 16th; if the 16th is not listed, the 16th is returned.
            bool exitloop = false;

            while (exitloop == false)
            {
                 query = "SELECT COUNT(DefinedDate) AS NonWorkingDays FROM Main.NonWorkingDays WHERE DefinedDate ='" + ConvertUserDateToMySQL(tommorrow.ToString("dd/MM/yyyy")) + "'";

                DataTable dt = _mDAL.GetRecordsAsDataTable(query);
                if (dt.Rows.Count > 0)
                {
                    int NonWrkDays = Convert.ToInt32(dt.Rows[0]["NonWorkingDays"] == DBNull.Value ? 0 : dt.Rows[0]["NonWorkingDays"]);
                    if (NonWrkDays > 0)
                    {
                        tommorrow = tommorrow.AddDays(NonWrkDays);
                    }
                    else
                    {
                        exitloop = true;
                    }
                }
                else
                {
                    exitloop = true;
                }

                // Each iteration's table is disposed before the next query.
                dt.Dispose();
                dt = null;

            }



            // Callers convert this string with ConvertUserDateToMySQL before storing it.
            return tommorrow.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Records a cheque deposit as uncleared. It allocates the next transaction number,
        /// validates the inputs and accounts, computes commission and excise, saves the
        /// ChequeTransaction and OutStandingCheques rows, and then posts the deposit, commission
        /// and excise entries.
        /// </summary>
        public void SaveCustomerChequeDeposit(string AccountNo, decimal Amount, string ChequeCode, string ChequeNo, string DocNo,
            string BankCode, string ClearingBankAccount, string Details, string SaveUser, string BranchCode)
        {
            string DBName = _saccoSettings.LatestDB;
            string Period = _saccoSettings.LatestPeriodCode;
            string PeriodName = _saccoSettings.LatestPeriodName;

            // Kept only if the max query returns no rows.
            string TransactionNum = "1";

            ExciseDutySettings ex = new Data.ExciseDutySettings().GetRecords(_mDAL).SingleOrDefault();

            string UnClearedChequesCtrlAccount;

            // Next number is the largest numeric TransactionNum in the latest database plus one.
            // An empty table gives NULL, so the result is 0+1 = "1"; a max of 41 gives "42". This
            // runs before the input checks below.
            using (DataTable dt = _mDAL.GetRecordsAsDataTable("SELECT MAX(CAST(TransactionNum AS UNSIGNED)) AS LastNum FROM " + DBName + ".ChequeTransactions"))
            {
                if (dt.Rows.Count > 0)
                {
                    TransactionNum = (Convert.ToDecimal(dt.Rows[0]["LastNum"] == DBNull.Value ? 0 : dt.Rows[0]["LastNum"]) + 1).ToString();
                }
            }

            if (StringIsNullOrWhiteSpace(ChequeCode))
            {
                throw new LantaBexException("Invalid Cheque Code");
            }
            if (StringIsNullOrWhiteSpace(AccountNo))
            {
                throw new LantaBexException("Invalid AccountNo");
            }
            if (StringIsNullOrWhiteSpace(BankCode))
            {
                throw new LantaBexException("Invalid Bank Code");
            }

            if (StringIsNullOrWhiteSpace(ClearingBankAccount))
            {
                throw new LantaBexException("Invalid Clearing Bank Account");
            }


            MembersAccountsManager SavMgr = new MembersAccountsManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods);

            if (SavMgr.IsSavingsCustomerAccount(AccountNo) == false)
            {
                throw new LantaBexException("Invalid Savings AccountNo");
            }

            // The control account code comes from the AI account setting
            // AI_Uncleared_Cheques_Account.
            UnClearedChequesCtrlAccount = new DBDataHelper(_mDAL, _saccoSettings).GetAIAccount(AI_Uncleared_Cheques_Account).UserCode;

            if (StringIsNullOrWhiteSpace(UnClearedChequesCtrlAccount))
            {
                throw new LantaBexException("Invalid Uncleared Cheques Ctrl A/C. Check settings");
            }

            ChequeTypes c = new Data.ChequeTypes().GetRecords(_mDAL, ChequeCode).SingleOrDefault();

            // Same clamp as in BounceChequeDeposit: percentage of Amount, capped at max, raised to
            // min, then floored at zero.
            decimal NewComm = ((Convert.ToDecimal(c.CommPercentage) / 100) * Amount);
            if (NewComm > Convert.ToDecimal(c.MaxCommAmount))
            {
                NewComm = Convert.ToDecimal(c.MaxCommAmount);
            }
            if (NewComm < Convert.ToDecimal(c.MinCommAmount))
            {
                NewComm = Convert.ToDecimal(c.MinCommAmount);
            }
            if (NewComm < 0)
            {
                NewComm = 0;
            }

            // Zero whenever the commission is zero, so excise is never posted without a
            // commission.
            decimal ExDuty = (Convert.ToDecimal(ex.ExciseDutyRate) / 100) * NewComm;

            Account accExciseDuty = new LantaBex.Common.Data.Account().GetAccount(_mDAL, ex.ExciseDutyAccount, _saccoSettings.ClassCode);
            Account accChqSales = new LantaBex.Common.Data.Account().GetAccount(_mDAL, c.CommAccount, _saccoSettings.ClassCode);

            // Returned as dd/MM/yyyy and converted to MySQL format when stored below.
            string newChequeDate = ProcessChequeClearanceDate(ChequeCode);

            MemberAccount accRec = new MemberAccount(_saccoSettings)
                .GetRecords(_mDAL, AccountNo).SingleOrDefault();

            Account accCust = new Data.Account()
                .GetAccount(_mDAL,AccountNo, _saccoSettings.ClassCode);


            if (StringIsNullOrWhiteSpace(accRec.AccountNo))
            {
                throw new LantaBexException("Invalid AccountNo");
            }
            if (accRec.Status == MemberAccountStatus_Closed || accRec.Status == MemberAccountStatus_Suspended)
            {
                throw new LantaBexException("Customer AccountNo is Closed/Suspended");
            }

            // An account flagged as not transacting is rejected with the same message as a closed
            // or suspended one.
            if (accCust.Transacting == false)
            {
                throw new LantaBexException("Customer AccountNo is Closed/Suspended");
            }

            // The control account code must resolve to a ledger account with a UserCode.
            Account accUnClearedChqs = new LantaBex.Common.Data.Account().GetAccount(_mDAL, UnClearedChequesCtrlAccount, _saccoSettings.ClassCode);

            if (StringIsNullOrWhiteSpace(accUnClearedChqs.UserCode))
            {
                throw new LantaBexException("Invalid Uncleared Cheques Ctrl A/C");
            }


            //Clearing BANK
            Account accChqClearingBank = new LantaBex.Common.Data.Account().GetAccount(_mDAL, ClearingBankAccount, _saccoSettings.ClassCode);

            if (StringIsNullOrWhiteSpace(accChqClearingBank.UserCode))
            {
                throw new LantaBexException("Invalid Clearing Bank A/C");
            }


            // The bank code must match a main bank record.
            MainBanks mb = new MainBanks().GetRecords(_mDAL, BankCode).SingleOrDefault();
            if (StringIsNullOrWhiteSpace(mb.MainBankCode))
            {
                throw new LantaBexException("Invalid Bank Code");
            }


            // BankAccount stores the control account's UserCode, which BounceChequeDeposit later
            // reads back as the account to reverse against. ClearSysCode stores the clearing
            // bank's AccountSysCode and must be non-blank for a bounce. Status "3" marks the
            // cheque as uncleared.
            ChequeTransaction newTrans = new ChequeTransaction
            {
                Period = Period,
                TransactionNum = TransactionNum,
                TellerName = SaveUser,
                BatchDate = _serverDateTime.DateInMySQLFormat,
                ClassCode = _saccoSettings.ClassCode,
                AccountNumber = AccountNo,
                DocDate = _serverDateTime.DateInMySQLFormat,
                DocNumber = DocNo,
                ChequeCode = ChequeCode,
                ValDate = ConvertUserDateToMySQL(newChequeDate),
                ChequeNum = ChequeNo,
                MainBankCode = BankCode,
                Details = Details,
                BankAccount = accUnClearedChqs.UserCode,
                Amount = Amount,
                Status = "3",
                ClearSysCode = accChqClearingBank.AccountSysCode,
                ReValueReason = ""
            };


            // Saved into the latest period database, the same one the transaction number was read
            // from.
            newTrans.SaveAsNew(_mDAL, _saccoSettings.LatestDB);


            // Uses the same TransactionNum, ChequeNum and AccountNumber key that the bounce uses
            // to delete this row; Amount is stored as a string.
            OutStandingCheques OutStand = new OutStandingCheques
            {
                ClassCode = _saccoSettings.ClassCode,
                AccountNumber = AccountNo,
                ValDate = ConvertUserDateToMySQL(newChequeDate),
                ChequeNum = ChequeNo,
                TransactionNum = TransactionNum,
                Amount = Amount.ToString()
            };

            OutStand.SaveAsNew(_mDAL);

            // The full amount is posted with the uncleared-cheques control account first and the
            // customer account second.
            PostTransaction(_saccoSettings.LatestDB, Period, PeriodName, accUnClearedChqs, accCust, "Cheque Deposits", DocNo, Amount, SaveUser, null, null, "Chq. Dep. - " + ChequeNo + " " + Details, null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo, "");

            // Commission is charged with the customer first and the cheque type's commission
            // account second.
            if (NewComm > 0)
            {
                PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, accCust, accChqSales, "Cheque Deposits", DocNo, NewComm, SaveUser, null, null, "Clearance Commission - " + ChequeNo, null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo, "");
            }

            //Excise Duty
            if (ExDuty > 0)
            {
                // Excise on the commission, customer first and excise account second.
                PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, accCust, accExciseDuty, "Cheque Deposits", DocNo, ExDuty, SaveUser, null, null, "Excise Duty: Chq Clearance Commission - " + ChequeNo, null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo, "");
            }

        }
        
        /// <summary>
        /// Sells a cheque leaf drawn on an active customer account. It records the leaf and
        /// registers its number, posts the cheque amount, commission, commission proceeds and
        /// excise, and then checks the balances. Returns true on success; every failure throws.
        /// </summary>
        public bool PostCustomerChequeSale(string AccountNo, decimal ChequeAmount, string PostUser, string ChequeNo,
            string DocNo, string Payee, string ChequeTypeCode, string BranchCode)
        {
            // Zero and negative amounts are both rejected.
            if (ChequeAmount <= 0)
            {
                throw new LantaBexException("Cheque Amount Cannot be Zero or less");
            }
            if (StringIsNullOrWhiteSpace(ChequeTypeCode))
            {
                throw new LantaBexException("Invalid Cheque Type Code");
            }
            ExciseDutySettings ex = new Data.ExciseDutySettings().GetRecords(_mDAL).SingleOrDefault();

            // The sale type supplies the debit, commission and second commission accounts, a fixed
            // commission amount, and a withholding percentage.
            Data.ChequeSaleType cs = new Data.ChequeSaleType().GetRecords(_mDAL,ChequeTypeCode).SingleOrDefault();

            if (StringIsNullOrWhiteSpace(cs.MyID))
            {
                throw new LantaBexException("Invalid Cheque Type Code");
            }


            Account accExciseDuty = new LantaBex.Common.Data.Account().GetAccount(_mDAL, ex.ExciseDutyAccount, _saccoSettings.ClassCode);
            Account accCustomer = new LantaBex.Common.Data.Account().GetAccount(_mDAL, AccountNo, _saccoSettings.ClassCode);



            if (accCustomer == null)
            {
                throw new LantaBexException("Invalid Customer Account");
            }
            if (string.IsNullOrWhiteSpace(accCustomer.UserCode))
            {
                throw new LantaBexException("Invalid Customer Account");
            }
            if (accCustomer.Transacting == false)
            {
                throw new LantaBexException("Invalid Customer Account Not Active");
            }


            MembersAccountsManager SavMgr = new MembersAccountsManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods);

            if (SavMgr.IsSavingsCustomerAccount(accCustomer.UserCode) == false)
            {
                throw new LantaBexException("Cannot Post To Non-Customer Accounts");
            }


            if (accCustomer == null)
            {
                throw new LantaBexException("Invalid Customer Account");
            }
            // The status must be exactly Active, compared case-insensitively. Suspended, closed
            // and dormant get their own messages; anything else gets the generic one.
            string aacstatus = SavMgr.GetDetailedCustomerAccount(accCustomer.UserCode).MemberAcc.Status;

            if (EqualsIgnoreCase(aacstatus, MemberAccountStatus_Suspended))
            {
                throw new LantaBexException("Customer Account is Suspended");
            }
            if (EqualsIgnoreCase(aacstatus, MemberAccountStatus_Closed))
            {
                throw new LantaBexException("Customer Account is Closed");
            }
            if (EqualsIgnoreCase(aacstatus, MemberAccountStatus_Dormant))
            {
                throw new LantaBexException("Customer Account is Dormant");
            }

            if (!EqualsIgnoreCase(aacstatus, MemberAccountStatus_Active))
            {
                throw new LantaBexException("Customer Account Status is invalid/unknown");
            }


             Account accUnClearedChqs = new LantaBex.Common.Data.Account().GetAccount(_mDAL, cs.DebitAcc, _saccoSettings.ClassCode);
            Account accChqSales = new LantaBex.Common.Data.Account().GetAccount(_mDAL, cs.CommAcc, _saccoSettings.ClassCode);
            Account accChqSalesWithHolding = new LantaBex.Common.Data.Account().GetAccount(_mDAL, cs.Comm2Acc, _saccoSettings.ClassCode);

            // For example, CommAmount 100 and PercentAge 10 give 10 withheld and 90 proceeds. A
            // 20% excise rate then gives 2, because excise is taken on the withheld part, not the
            // full commission.
            decimal newChqComm = Convert.ToDecimal(cs.CommAmount);
            decimal chqWHPercentage = Convert.ToDecimal(cs.PercentAge);

            decimal chqWHAmount = newChqComm * (chqWHPercentage / 100);

            decimal chqSalesProceeds = newChqComm - chqWHAmount;

            decimal ExDuty = chqWHAmount * ((Convert.ToDecimal(ex.ExciseDutyRate) / 100));


            //cheque sales leaf
            ChequeLeafTransaction chq = new ChequeLeafTransaction
            {
                Amount = ChequeAmount,
                BranchCode = BranchCode,
                Payee = Payee,
                Period = _saccoSettings.LatestPeriodCode,
                MemberSale = "Y",
                TellerName = PostUser,
                BatchDate = _serverDateTime.DateInMySQLFormat,
                ClassCode = _saccoSettings.ClassCode,
                AccountNumber = AccountNo,
                DocNum = DocNo,
                ChequeNum = ChequeNo,
                CommAmount = newChqComm,
                MyID = ChequeTypeCode,
                DebitAccount = accUnClearedChqs.UserCode
            };

            // Saves the leaf sale as a member sale in the latest database, with DebitAccount set
            // to the sale type's debit account code.
            chq.SaveAsNew(_mDAL, _saccoSettings.LatestDB);





            // Records the cheque number in the leaf register.
            ChequeLeafRegister clr = new ChequeLeafRegister { ChequeNumber = ChequeNo };
            clr.SaveAsNew(_mDAL);

            //post cheque sales

            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, 
                accCustomer, accUnClearedChqs, "Cheque Sales", DocNo, ChequeAmount, PostUser, null, null, "Cheque Sales - " + ChequeNo + ". Payee: " + Payee, 
                null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo, "");
          

            // After the cheque amount is posted from the customer account to the sale type's debit
            // account, the full commission is posted from the customer to the commission account.
            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, 
                accCustomer, accChqSales, "Cheque Sales", DocNo, newChqComm, PostUser, null, null, "Cheque Sales Commission Cheque - " + ChequeNo + ". Payee: " + Payee,
                null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo, "");

            // Moves the proceeds part from the commission account to the second commission
            // account. The excise entry that follows is posted with no check for a zero amount,
            // unlike in the deposit.
            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, 
                accChqSales, accChqSalesWithHolding, "Cheque Sales", DocNo, chqSalesProceeds, PostUser, null, null, "Cheque Sales Commission Cheque - " + ChequeNo + ". Payee: " + Payee, 
                null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo, "");

            //Excise Duty
            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, 
                accCustomer, accExciseDuty, "Cheque Sales", DocNo, ExDuty, PostUser, null, null, "Excise Duty: Cheque Sales - " + ChequeNo + ". Payee: " + Payee,
                null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo, "");



            #region "Error Checks"

            // Both balance checks run after all records and postings are made, and nothing in this
            // method undoes them when one fails. The first check is the available balance from
            // MembersAccountsManager; the second is the ledger balance from GetAccountBalance.
            if (new MembersAccountsManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GetCustomerAccAvailableBalance(accCustomer.UserCode) < 0)
            {
                throw new LantaBexException("Transaction will result to customers account balance being negative");
            }


            if (GetAccountBalance(accCustomer.UserCode) < 0)
            {
                throw new LantaBexException("Transaction will result to customers account balance being negative");
            }
            #endregion

            return true;

        }
       
    }
}
