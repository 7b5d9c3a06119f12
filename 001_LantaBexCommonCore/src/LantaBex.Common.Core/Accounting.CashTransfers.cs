/*
 * Validates a member's request to move money out of one of their own active savings accounts and
 * records it. When auto-posting is switched on, it also posts the money to the ledger in the same
 * call. PostCustomerCashTransfer reads its switches and limits from agency settings, checks the
 * source account against the per-transaction and daily caps, then stamps the transfer with server
 * time and a new document number. It then branches on TransType: internal account transfer, loan
 * repayment, share scheme contribution or mobile money withdrawal request. Each auto-posting
 * branch notifies the member by SMS or email before calling PostTransaction, plus
 * PostMemberTransaction for loans and shares. Every successful path ends by saving the transfer
 * through _mDAL inside the caller's open SQL transaction.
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
        /// <summary>
        /// Returns the same transfer object it was given, filled in with account names, document
        /// number, status, charges and a response message. TransPosted is true only when a branch
        /// posted ledger entries; queued requests and mobile requests return false. Any validation
        /// failure throws, leaving the caller to roll back its transaction.
        /// </summary>
        public CustomerCashTransfers PostCustomerCashTransfer(string DBName, SaccoMember member, CustomerCashTransfers transfer, string PostingService, out bool TransPosted)
        {
            //Validate
            //There must be an active transaction
            if (_mDAL.GetTransaction() == null)
            {
                // The postings, member statement entries and the saved transfer record below all
                // go through _mDAL. Requiring an open transaction lets the caller commit or roll
                // them back as one unit.
                throw new LantaBexException("Function must be called within SQL Transaction");
            }

            // Set before any branch runs; only the auto-posting paths of the internal, loan and
            // share branches change it to true.
            TransPosted = false;

            // Settings are flags stored as text. Only "Y", compared without regard to case, turns
            // a switch on, so a missing row or any other value leaves it off.
            bool enableCustomerCashTransfer = Utils.EqualsIgnoreCase(_mDAL.GetTableCellValue("SELECT SettingValue FROM Main.AgenySettings WHERE SettingName='EnableCustomerCashTransfers'"),
                    "Y");

            bool restrictTransferToOwnAccounts = Utils.EqualsIgnoreCase(_mDAL.GetTableCellValue("SELECT SettingValue FROM Main.AgenySettings WHERE SettingName='RestrictTransferToOwnAccounts'"),
                   "Y");

            // When off, the internal, loan and share branches still validate and save the
            // transfer, but stop at a received-for-processing message with status ACTIVE. The
            // mobile branch does not consult this switch.
            bool automatePosting = Utils.EqualsIgnoreCase(_mDAL.GetTableCellValue("SELECT SettingValue FROM Main.AgenySettings WHERE SettingName='AutoPostCustomerCashTransfers'"),
                   "Y");

            //Check whether service is active
            if (!enableCustomerCashTransfer)
            {
                // Checked after the settings are read but before any input is examined, so a
                // disabled service rejects even malformed requests with this message.
                throw new LantaBexException("Cash transfer Service is not active");
            }

            // DBName is used both as the table prefix in the daily total query and as the target
            // of the final save, so a blank value cannot go further.
            if (Utils.StringIsNullOrWhiteSpace(DBName))
            {
                throw new LantaBexException("Invalid DB Supplied");
            }

            if (member == null)
            {
                throw new LantaBexException("Invalid Member Record");
            }

            if (Utils.StringIsNullOrWhiteSpace(member.PhoneNo))
            {
                throw new LantaBexException("Invalid Payer Phone No");
            }
            // A phone number of exactly six characters passes here, but the SMS steps below need
            // more than six, so such a member can only be notified by email.
            if (member.PhoneNo.Length < 6)
            {
                throw new LantaBexException("Invalid Payer Phone No");
            }

            // The amount is turned to text and checked as a positive decimal, so zero and negative
            // amounts stop here.
            if (!Utils.IsPositiveDecimal(transfer.TransferAmount.ToString()))
            {
                throw new LantaBexException("Invalid Transfer Amount");

            }
            // Amounts below one are rejected, so 0.50 passes the positive check above but fails
            // this one; exactly 1 is allowed.
            if (Convert.ToDecimal(transfer.TransferAmount.ToString()) < 1)
            {
                throw new LantaBexException("Invalid Transfer Amount. Amount should be more than 1");
            }

            if (Utils.StringIsNullOrWhiteSpace(transfer.SourceAccNo))
            {
                throw new LantaBexException("Invalid Source Account");
            }

            List<MemberAccount> accounts = null;
            // Looks up the source account by number in the BOSA module. The result is then
            // narrowed by ownership, savings type and active status in turn, each step with its
            // own error.
            accounts = new MemberAccount(_saccoSettings).GetRecords(_mDAL, transfer.SourceAccNo, Utils.MODULE_BOSA, false, null, null, false, null);
            if (accounts == null)
            {
                throw new LantaBexException("Invalid Source Account" + transfer.SourceAccNo);
            }

            // Rejecting more than one match guarantees that at most one account survives the
            // filters below, so the later FirstOrDefault picks the only record.
            if (accounts.Count > 1)
            {
                throw new Exception("Not Supported. Account linked to more than one member");
            }

            // Ownership means the account's employer code and payroll number both match the
            // member's, ignoring case.
            accounts = accounts.Where(memAcc => Utils.EqualsIgnoreCase(memAcc.EmployerCode, member.EmployerCode) &&
                    Utils.EqualsIgnoreCase(memAcc.PayrollNo, member.PayrollNo)).ToList();
            if (accounts == null || accounts.Count == 0)
            {
                throw new LantaBexException("Account does not belong to member");
            }

            accounts = accounts.Where(memAcc => memAcc.IsSavingsAccount).ToList();
            if (accounts == null || accounts.Count == 0)
            {
                throw new LantaBexException("Account is not a Savings Account");
            }

            // An account counts as active only when it is transacting, active and its status text
            // equals the active status constant. Failing any one of the three gives the same
            // message.
            accounts = accounts.Where(memAcc => memAcc.Acc_Transacting &&
                memAcc.Acc_Active && Utils.EqualsIgnoreCase(memAcc.Status, Utils.MemberAccountStatus_Active)).ToList();

            if (accounts == null || accounts.Count == 0)
            {
                throw new LantaBexException("Account is not active");
            }

            // Exactly one record is left here. Its stored number and name replace the caller's
            // values, so the saved transfer and the messages use the record's form.
            MemberAccount sourceAcc = accounts.FirstOrDefault();
            transfer.SourceAccNo = sourceAcc.AccountNo;
            transfer.SourceAccNoName = sourceAcc.AccountName;

            // This check covers the transfer amount alone; the internal-transfer branch repeats it
            // later with commission and excise duty added.
            if (sourceAcc.AvailableBalance < transfer.TransferAmount)
            {
                throw new LantaBexException("Insufficient balance to transfer " + Utils.FormatPesa(transfer.TransferAmount) +
                        ", Available balance is " + Utils.FormatPesa(sourceAcc.AvailableBalance));
            }

            //Check customer transafer limits
            //1. Amount per transaction
            string settingMaxAmount = _mDAL.GetTableCellValue("SELECT SettingValue FROM Main.AgenySettings WHERE SettingName='MaxCustomerCashTransferPerTransaction'");
            // If the setting is missing or not a non-negative number, the cap stays at zero, and
            // the check further down then rejects every transfer.
            decimal customerMaxTransferAmtPerTrans = 0.00M;
            if (Utils.IsPositiveDecimalOrZero(settingMaxAmount))
            {
                customerMaxTransferAmtPerTrans = Convert.ToDecimal(settingMaxAmount);
            }

            //2. Amount per day
            settingMaxAmount = _mDAL.GetTableCellValue("SELECT SettingValue FROM Main.AgenySettings WHERE SettingName='MaxCustomerCashTransferPerDay'");
            // Same default as the per-transaction cap: zero when the setting is absent or not
            // numeric.
            decimal customerMaxTransferAmtPerDay = 0.00M;
            if (Utils.IsPositiveDecimalOrZero(settingMaxAmount))
            {
                customerMaxTransferAmtPerDay = Convert.ToDecimal(settingMaxAmount);
            }

            //Check whether MPESA service is active
            bool enableMpesaRequests = Utils.EqualsIgnoreCase(_mDAL.GetTableCellValue("SELECT SettingValue FROM Main.AgenySettings WHERE SettingName='EnableAccountToMPESA'"),
                    "Y");
            // Read for every request but used only by the mobile branch; a missing setting leaves
            // zero, which blocks all mobile requests there.
            decimal settingSumMaxAmount = 0.00M;
            settingMaxAmount = _mDAL.GetTableCellValue("SELECT SettingValue FROM Main.AgenySettings WHERE SettingName='MaxMPESAAmount'");
            if (Utils.IsPositiveDecimalOrZero(settingMaxAmount))
            {
                settingSumMaxAmount = Convert.ToDecimal(settingMaxAmount);
            }

            //Is this XMobi Customer System Active
            bool isXMobiCustomerSystemActive = Utils.EqualsIgnoreCase(_mDAL.GetTableCellValue("SELECT SettingValue FROM Main.AgenySettings WHERE SettingName='XMobiCustomerSystemActive'"),
                    "Y");

            //Validate transfer limits
            if (transfer.TransferAmount > customerMaxTransferAmtPerTrans)
            {
                // The comparison is strictly greater than, so with a cap of 20,000 a request for
                // 20,000 passes and 20,000.01 is rejected.
                throw new LantaBexException("Maximum amount you can transfer per session is " + Utils.FormatPesa(customerMaxTransferAmtPerTrans));
            }

            // Totals today's transfer requests from this source account in the given database,
            // using the database's own current date. Saved records of every status count, since
            // the query has no status filter.
            settingMaxAmount = _mDAL.GetTableCellValue("SELECT SUM(TransferAmount) AS DayTotal FROM " + DBName + ".CustomerCashTransfers WHERE SourceAccNo='" + Utils.ReplaceChars(sourceAcc.AccountNo) + "' AND DATE(RequestDate)=DATE(CURRENT_DATE())");

            // When no transfers exist yet today, the sum is empty or zero, the condition fails and
            // the daily cap is not compared. Otherwise, with a daily cap of 50,000 and 45,000
            // already sent, a new 6,000 gives 51,000 and is rejected, while 5,000 is accepted.
            if (Utils.IsPositiveDecimal(settingMaxAmount) && Convert.ToDecimal(settingMaxAmount) + transfer.TransferAmount > customerMaxTransferAmtPerDay)
            {
                throw new LantaBexException("Maximum amount you can transact per day is " + Utils.FormatPesa(customerMaxTransferAmtPerDay));
            }

            // This single server timestamp supplies the request date and time, the posting date,
            // the document number year and the communications manager's time, so these all agree.
            ServerDateTime sdt = _mDAL.GetServerDateTime();

            transfer.TransDateTime = sdt.DateTimeStampInMySQLFormat;
            transfer.RequestDate = sdt.DateInMySQLFormat;
            transfer.RequestTime = sdt.TimeInMySQLFormat;
            transfer.ClassCode = Utils.MODULE_BOSA;
            transfer.EmployerCode = member.EmployerCode;
            transfer.PayrollNo = member.PayrollNo;
            transfer.IDNumber = member.IDNumber;
            // Every transfer starts as ACTIVE; only the auto-posting paths of the internal, loan
            // and share branches change it to POSTED before saving.
            transfer.TransferStatus = "ACTIVE";
            transfer.TransTypeDescription = transfer.TransTypeDescription;

            transfer.EmployerCode = member.EmployerCode;
            transfer.PayrollNo = member.PayrollNo;

            transfer.PhoneNo = member.PhoneNo;
            transfer.RetryCount = "0";
            transfer.LoginType = "WEB";

            CommsManager commsMgr = new CommsManager(_mDAL, _saccoSettings, sdt, "", "", "");
            // The document number is built from the database name and the last two characters of
            // the server year. It is reused as the reference in every message and ledger posting
            // of this call.
            string transRef = GenerateCustomerTransferDocNo(DBName, Utils.Right(sdt.Year, 2));
            transfer.DocNo = transRef;
            // Cleared here so each branch sets its own value; the mobile branch leaves it empty.
            transfer.AccType = "";

            //OUR OWN ACCOUNT
            if (Utils.EqualsIgnoreCase(transfer.TransType, "transfer_to_own_account") ||
                Utils.EqualsIgnoreCase(transfer.TransType, "transfer_to_other_internal_fosa_accounts"))
            {
                // The requested type is kept because TransType is overwritten with the short code
                // F just below. The later split between own-account and other-account handling
                // needs the original value.
                string requestedTransType = transfer.TransType;
                // Provisional value; it is replaced by the recipient account's type name once that
                // account is found.
                transfer.AccType = "FOSA";
                transfer.TransType = "F";

                if (Utils.StringIsNullOrWhiteSpace(transfer.DestAccNo))
                {
                    throw new LantaBexException("Invalid Recipient Account ");
                }
                // The recipient account is looked up without any ownership filter, so other
                // members' accounts are found unless the restriction below applies.
                accounts = new MemberAccount(_saccoSettings).GetRecords(_mDAL, transfer.DestAccNo, Utils.MODULE_BOSA, false, "", "", false, "");
                if (accounts == null || accounts.Count == 0)
                    throw new Exception("Invalid Recipient Account " + transfer.DestAccNo);

                //Look for our members accounts
                if (restrictTransferToOwnAccounts)
                {
                    // When the restriction is on, only accounts matching the sender's employer
                    // code and payroll number survive. transfer_to_other_internal_fosa_accounts
                    // then works only between the sender's own accounts.
                    accounts = accounts.Where(acc => Utils.EqualsIgnoreCase(acc.EmployerCode, member.EmployerCode) &&
                         Utils.EqualsIgnoreCase(acc.PayrollNo, member.PayrollNo)).ToList();

                    if (accounts == null || accounts.Count == 0)
                        throw new LantaBexException("Transfer to other customer accounts not allowed");
                }

                // The recipient must pass the same savings and active tests as the source account,
                // with recipient-specific messages.
                accounts = accounts.Where(acc => acc.IsSavingsAccount).ToList();
                if (accounts == null || accounts.Count == 0)
                    throw new LantaBexException("Recipient Account must be a savings account");

                accounts = accounts.Where(acc => acc.Acc_Transacting && acc.Acc_Active &&
                Utils.EqualsIgnoreCase(acc.Status, Utils.MemberAccountStatus_Active)).ToList();
                if (accounts == null || accounts.Count == 0)
                    throw new LantaBexException("Recipient Account is not active");

                // Unlike the source lookup, several recipient records may survive the filters
                // here; the first one in the returned order is used.
                MemberAccount destAcc = accounts.FirstOrDefault();
                transfer.DestAccNo = destAcc.AccountNo;
                transfer.DestAccNoAccName = destAcc.AccountName;
                transfer.AccType = destAcc.AccountTypeName;

                //Make sure that the dest account is not the same with the source account
                if (Utils.EqualsIgnoreCase(sourceAcc.AccountNo, destAcc.AccountNo))
                {
                    throw new LantaBexException("Source account cannot be the same with the destination account");
                }

                // Charges are tiered by amount. A row applies when the transfer lies between
                // FromAmount and ToAmount inclusive, and only the first matching row is used. No
                // matching row leaves the commission at zero.
                List<AgencyCharges> listComms = new AgencyCharges().GetRecords(_mDAL, "CUSTOMER CASH TRANSFERS");
                string commsAcc = "";
                decimal commsAmt = 0.00M;
                decimal eduityDutyAmt = 0.00M;
                ExciseDutySettings exciseDuty = GetExciseDutySettings();
                Account commsAccount = null;

                if (listComms != null)
                {
                    listComms = listComms.Where(item => item.FromAmount <= transfer.TransferAmount
                    && item.ToAmount >= transfer.TransferAmount).ToList();

                    if (listComms != null && listComms.Count > 0)
                    {
                        AgencyCharges comm = listComms[0];
                        // A percentage row charges ChargePercentage per hundred of the amount, so
                        // 1.5 on 2,000 gives 30. Any other CommsType takes the fixed ChargeAmount.
                        if (Utils.EqualsIgnoreCase(comm.CommsType, "PERCENTAGE"))
                        {
                            commsAmt = (comm.ChargePercentage / 100) * transfer.TransferAmount;
                        }
                        else
                        {
                            commsAmt = comm.ChargeAmount;
                        }
                        commsAcc = comm.AccountNo;
                        // The commission ledger account is resolved now because its UserCode and
                        // AccountSysCode become the credit side of the commission posting.
                        commsAccount = new Account().GetAccount(_mDAL, commsAcc, Utils.MODULE_BOSA);
                    }
                }

                if (commsAmt < 0)
                {
                    throw new LantaBexException("Invalid Commission");
                }
                // Excise duty is charged on the commission, not on the transfer: at a rate of 20,
                // a commission of 30 carries 6 of duty. With no commission, the duty settings are
                // not required and duty stays zero.
                if (commsAmt > 0)
                {
                    if (exciseDuty == null)
                    {
                        throw new LantaBexException("Invalid Excise Duty Settings");
                    }
                    eduityDutyAmt = (exciseDuty.ExciseDutyRate / 100) * commsAmt;
                }

                if (eduityDutyAmt < 0)
                {
                    throw new Exception("invalid Excise duty Settings");
                }

                //Check if enough balance 
                if (sourceAcc.AvailableBalance < 0)
                {
                    throw new LantaBexException("Insufficient balance");
                }

                // Transfer, commission and duty must all fit in the available balance. Continuing
                // the example, 2,100 available less 2,000, 30 and 6 leaves 64 and passes; 2,020
                // available would leave -16 and fail.
                decimal balanceLeft = sourceAcc.AvailableBalance - transfer.TransferAmount - commsAmt - eduityDutyAmt;
                if (balanceLeft < 0)
                {
                    throw new LantaBexException("Insufficient balance");
                }

                if (Utils.EqualsIgnoreCase(sourceAcc.AccountNo, destAcc.AccountNo))
                {
                    throw new LantaBexException("The destinaction account should be different from the source account");
                }

                // Own-account transfers notify only the sender; the other-account path below also
                // looks up and notifies the recipient.
                if (Utils.EqualsIgnoreCase(requestedTransType, "transfer_to_own_account"))
                {
                    //Auto posting
                    if (automatePosting)
                    {
                        // The same text serves as the SMS, the email body and the response
                        // description returned to the caller.
                        string successMsg = "Successfully Transfered " + Utils.FormatPesa(transfer.TransferAmount) +
                            " from " + sourceAcc.AccountNo + "(" + Utils.ToTitleCase(sourceAcc.AccountName) + ") to " +
                            destAcc.AccountNo + "(" + Utils.ToTitleCase(destAcc.AccountName) + ") Ref " + transRef;

                        bool notifiedSender = false;
                        bool notifiedReceiver = false;
                        // SMS needs more than six characters. Either an SMS or a valid email marks
                        // the sender as notified.
                        if (member.PhoneNo.Length > 6)
                        {
                            commsMgr.SendSMS(member.PhoneNo, successMsg,
                                 member, "CUSTOMER TRANSFER ALERT", "200", sourceAcc.AccountSysCode);
                            notifiedSender = true;
                        }

                        if (Utils.IsValidEMailAddress(member.EMailAddress))
                        {
                            commsMgr.SendEMail(member.EMailAddress, "CASH TRANSFER", successMsg);
                            notifiedSender = true;
                        }

                        // If neither channel is available, the method throws before any
                        // PostTransaction call, so no posting happens without a notification
                        // attempt.
                        if (!notifiedSender && !notifiedReceiver)
                        {
                            throw new LantaBexException("Failed to notify customer via SMS or EMAIL");
                        }

                        //Post main transfer
                        PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                            sourceAcc.AccountNo, sourceAcc.AccountSysCode, destAcc.AccountNo, destAcc.AccountSysCode,
                              "CUSTOMER TRANSFER", transRef, transfer.TransferAmount, "WEBAPI-AUTO", null, null,
                              "Transfer from " + sourceAcc.AccountNo + "(" + Utils.ToTitleCase(sourceAcc.AccountName) + ") to " +
                              destAcc.AccountNo + " (" + Utils.ToTitleCase(destAcc.AccountName) + ") Ref " + transRef, null,
                              null, null, null, sdt.DateInMySQLFormat, sourceAcc.BranchCode, null, "");

                        //Post commissions
                        if (commsAmt > 0)
                        {
                            // Commission is a separate posting from the source account to the
                            // charge account, under the transfer's reference. The internal branch
                            // posts into the settings' latest database rather than DBName.
                            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                sourceAcc.AccountNo, sourceAcc.AccountSysCode, commsAccount.UserCode, commsAccount.AccountSysCode,
                                  "CUSTOMER TRANSFER(Comms)", transRef, commsAmt, "WEBAPI-AUTO", null, null, "Commission on Transfer. Ref " + transRef, null,
                                  null, null, null, sdt.DateInMySQLFormat, sourceAcc.BranchCode, null, "");
                        }

                        //Post Excise Duty
                        if (eduityDutyAmt > 0)
                        {
                            // Excise duty is a third posting, from the source account to the
                            // excise duty account in the settings, under the same reference.
                            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                sourceAcc.AccountNo, sourceAcc.AccountSysCode, exciseDuty.ExciseDutyAccount,
                                   exciseDuty.ExciseDutyAccountSysCode, "CUSTOMER TRANSFER(Excise Duty)", transRef, eduityDutyAmt, "WEBAPI-AUTO", null, null,
                                    "Excise Duty on Transfer. Ref " + transRef, null, null, null, null, sdt.DateInMySQLFormat, sourceAcc.BranchCode, null, "");
                        }


                        //Set response message
                        transfer.ResponseDescription = $"{successMsg}";
                        // Reached only after every posting call has returned, so true here means
                        // the main transfer and any charges were posted within the caller's
                        // transaction.
                        TransPosted = true;
                    }
                    else
                    {
                        // Without auto-posting, nothing is posted or sent here. The request is
                        // saved with status ACTIVE and with the charges computed above, for later
                        // processing.
                        transfer.ResponseDescription = $"Transfer request has been received for further processing. Ref {transRef}";
                    }
                }
                else //transfer_to_other_internal_fosa_accounts
                {
                    // The recipient member is found from the destination account's employer code
                    // and payroll number. SingleOrDefault throws if more than one member matches,
                    // and no match stops the transfer.
                    SaccoMember destMember = new SaccoMember().GetRecords(_mDAL, destAcc.EmployerCode, destAcc.PayrollNo).SingleOrDefault();
                    if (destMember == null)
                    {
                        throw new LantaBexException("Failed to determine recipient member details from account " + destAcc.AccountNo);
                    }

                    //Auto post
                    if (automatePosting)
                    {
                        string successMsg = "Successfully Transfered " + Utils.FormatPesa(transfer.TransferAmount) +
                               " from " + sourceAcc.AccountNo + "(" + Utils.ToTitleCase(sourceAcc.AccountName) + ") to " +
                               destAcc.AccountNo + "(" + Utils.ToTitleCase(destAcc.AccountName) + ") Ref " + transRef;

                        bool notifiedSender = false;
                        bool notifiedReceiver = false;
                        if (member.PhoneNo.Length > 6)
                        {
                            commsMgr.SendSMS(member.PhoneNo, successMsg,
                                 member, "CUSTOMER TRANSFER ALERT", "200", sourceAcc.AccountSysCode);
                            notifiedSender = true;
                        }

                        if (Utils.IsValidEMailAddress(member.EMailAddress))
                        {
                            commsMgr.SendEMail(member.EMailAddress, "CASH TRANSFER", successMsg);
                            notifiedSender = true;
                        }

                        if (!notifiedSender && !notifiedReceiver)
                        {
                            throw new LantaBexException("Failed to notify customer via SMS or EMAIL");
                        }

                        // The recipient message names the sender's account and full names so the
                        // recipient can see where the money came from.
                        string destMemberSms = "Dear Member," +
                           "\nYour Account " + destAcc.AccountNo + " has received " + Utils.FormatPesa(transfer.TransferAmount) + " from Account " + sourceAcc.AccountNo +
                           " " + member.FullNames +
                           ". Reference No. " + transRef;
                        // Recipient notification comes after the sender check and is sent only
                        // when usable contact details exist, so a recipient without a phone or
                        // email does not block the transfer.
                        if (!Utils.StringIsNullOrWhiteSpace(destMember.PhoneNo) && destMember.PhoneNo.Length > 6)
                        {
                            commsMgr.SendSMS(destMember.PhoneNo, destMemberSms,
                                 null, "CUSTOMER TRANSFER ALERT", "200", destAcc.AccountSysCode);
                        }

                        if (Utils.IsValidEMailAddress(destMember.EMailAddress))
                        {
                            commsMgr.SendEMail(destMember.EMailAddress, "CASH TRANSFER", destMemberSms);
                            notifiedReceiver = true;
                        }

                        // Postings follow the own-account path: main transfer, then commission,
                        // then excise duty, all under the same reference.
                        PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                            sourceAcc.AccountNo, sourceAcc.AccountSysCode, destAcc.AccountNo, destAcc.AccountSysCode, "CUSTOMER TRANSFER",
                            transRef, transfer.TransferAmount, "WEBAPI-AUTO", null, null, "Transfer from " + sourceAcc.AccountNo + "(" + Utils.ToTitleCase(sourceAcc.AccountName) + ") to " +
                            destAcc.AccountNo + " (" + Utils.ToTitleCase(destAcc.AccountName) + ") Ref " + transRef, null,
                            null, null, null, sdt.DateInMySQLFormat, sourceAcc.BranchCode, null, "");

                        //Post commissions
                        if (commsAmt > 0)
                        {
                            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                sourceAcc.AccountNo, sourceAcc.AccountSysCode, commsAccount.UserCode, commsAccount.AccountSysCode,
                                  "CUSTOMER TRANSFER(Comms)", transRef, commsAmt, "WEBAPI-AUTO", null, null, "Commission on Transfer. Ref " + transRef, null,
                                  null, null, null, sdt.DateInMySQLFormat, sourceAcc.BranchCode, null, "");
                        }

                        //Post Excise Duty
                        if (eduityDutyAmt > 0)
                        {
                            PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                                sourceAcc.AccountNo, sourceAcc.AccountSysCode, exciseDuty.ExciseDutyAccount,
                                   exciseDuty.ExciseDutyAccountSysCode, "CUSTOMER TRANSFER(Excise Duty)", transRef, eduityDutyAmt, "WEBAPI-AUTO", null, null,
                                    "Excise Duty on Transfer. Ref " + transRef, null, null, null, null, sdt.DateInMySQLFormat, sourceAcc.BranchCode, null, "");
                        }

                        TransPosted = true;
                        transfer.ResponseDescription = $"{successMsg}";
                    }
                    else
                    {
                        transfer.ResponseDescription = $"Transfer request has been received for further processing. Ref {transRef}";
                    }
                }
                // These fields are set for both internal types and both posting modes, so a queued
                // request keeps its computed commission and duty.
                transfer.TransType = "F";
                transfer.CommsAmt = commsAmt;
                transfer.ExiseDuty = eduityDutyAmt;
                // Posting details are filled in only when entries were posted above; otherwise
                // status stays ACTIVE and the posting fields stay as received.
                if (automatePosting)
                {
                    transfer.TransferStatus = "POSTED";
                    transfer.PostedBy = PostingService;
                    transfer.PostDate = sdt.DateInMySQLFormat;
                    transfer.PostTime = sdt.TimeInMySQLFormat;

                }
            }//Pay Loan
            else if (Utils.EqualsIgnoreCase(transfer.TransType, "pay_loan"))
            {
                // Loan repayments move money from the source savings account to the member's loan
                // and interest ledger accounts.
                transfer.AccType = "LOAN";
                if (Utils.StringIsNullOrWhiteSpace(transfer.LoanSerialIdentifier))
                {
                    throw new LantaBexException("Invalid Loan Identifier");
                }

                // The loan type is found by the supplied identifier and must be unique;
                // SingleOrDefault throws if several rows match.
                LoanTypes loanType = new LoanTypes().GetRecords(_mDAL, null, transfer.LoanSerialIdentifier, null).SingleOrDefault();
                if (loanType == null)
                {
                    throw new LantaBexException("Loan Type not found");
                }
                if (Utils.StringIsNullOrWhiteSpace(member.MemberNo))
                {
                    throw new LantaBexException("Invalid Member No");
                }

                // Loans in service are fetched for this member number under the same identifier.
                List<LoansInService> loansInService = new LoansInService().GetRecords(_mDAL, null, member.MemberNo, false, transfer.LoanSerialIdentifier);
                if (loansInService == null || loansInService.Count == 0)
                {
                    throw new LantaBexException("No Loan found");
                }

                // Fully paid loans are dropped; if none remain, the request fails with the same
                // message as when no loan exists.
                loansInService = loansInService.Where(ln => ln.LoanBalance > 0).ToList();

                if (loansInService == null || loansInService.Count == 0)
                {
                    throw new LantaBexException("No Loan found");
                }

                // When several loans qualify, the one with the largest balance is paid: with
                // balances of 10,000 and 4,000, the 10,000 loan is used.
                loansInService = loansInService.OrderByDescending(x => x.LoanBalance).ToList();

                LoansInService loanToUse = loansInService.FirstOrDefault();
                transfer.DestAccNo = loanToUse.LoanToMembersAccount;
                transfer.DestAccNoAccName = loanToUse.LoanTypeName;

                //Determine amounts to loan and to interest
                decimal LnBalBF = new DBDataHelper(_mDAL, _saccoSettings).GetMemberBOSALoanBalance(null, null,
                       loanToUse.LoanSerialNumber, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, member);

                // Principal and interest balances come from the latest period of the latest
                // database, not from the LoanBalance field used to choose the loan above.
                decimal LnIntBalBF = new DBDataHelper(_mDAL, _saccoSettings).GetMemberBOSAInterestBalance(null, null,
                          loanToUse.LoanSerialNumber, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, member);

                // Negative balances, such as an overpaid loan, are treated as zero so they cannot
                // shrink the amount available for the other part.
                if (LnBalBF < 0)
                {
                    LnBalBF = 0.00M;
                }

                if (LnIntBalBF < 0)
                {
                    LnIntBalBF = 0.00M;
                }

                decimal transAmt = transfer.TransferAmount;

                // The payment is capped at the total owed, and the cap is written back to
                // TransferAmount, so the saved record, message and postings show the capped
                // figure. The earlier balance and limit checks used the uncapped amount.
                if (transAmt > LnBalBF + LnIntBalBF)
                {
                    transAmt = LnBalBF + LnIntBalBF;
                    transfer.TransferAmount = transAmt;
                }

                decimal AmtToPayOnLoan = 0.00M;
                decimal AmtToPayOnInterest = 0.00M;

                // Interest is paid first. With 500 interest and 3,000 principal owed, a transfer
                // of 5,000 is capped to 3,500: 500 goes to interest and 3,000 to principal. A
                // transfer of 300 goes wholly to interest.
                if (LnIntBalBF > transAmt)
                {
                    AmtToPayOnInterest = transAmt;
                }
                else
                {
                    AmtToPayOnInterest = LnIntBalBF;
                }

                transAmt -= AmtToPayOnInterest;

                // transAmt cannot drop below zero here, since the interest share never exceeds it;
                // the clamp only guards the subtraction.
                if (transAmt < 0)
                {
                    transAmt = 0.00M;
                }

                if (transAmt > 0)
                {
                    if (LnBalBF > transAmt)
                    {
                        AmtToPayOnLoan = transAmt;
                    }
                    else
                    {
                        AmtToPayOnLoan = LnBalBF;
                    }
                }

                // The generic identifier is replaced by the chosen loan's serial number, so the
                // saved record points at the exact loan paid.
                transfer.LoanSerialIdentifier = loanToUse.LoanSerialNumber;
                transfer.TransType = "L";


                if (automatePosting)
                {
                    // In this branch an SMS sets notifiedSender and an email sets
                    // notifiedReceiver. Both messages go to the paying member, and either one
                    // satisfies the check below.
                    bool notifiedSender = false;
                    bool notifiedReceiver = false;
                    string successMsg = "Successfully Transfered " + Utils.FormatPesa(transfer.TransferAmount) +
                           " from " + sourceAcc.AccountNo + "(" + Utils.ToTitleCase(sourceAcc.AccountName) + ") to Loan ( " + loanType.LoanTypeName + ") Ref " + transRef;
                    if (member.PhoneNo.Length > 6)
                    {
                        commsMgr.SendSMS(member.PhoneNo, successMsg,
                             member, "CUSTOMER TRANSFER ALERT", "200", sourceAcc.AccountSysCode);
                        notifiedSender = true;
                    }

                    if (Utils.IsValidEMailAddress(member.EMailAddress))
                    {
                        commsMgr.SendEMail(member.EMailAddress, "CASH TRANSFER", successMsg);
                        notifiedReceiver = true;
                    }

                    if (!notifiedSender && !notifiedReceiver)
                    {
                        throw new LantaBexException("Failed to notify customer via SMS or EMAIL");
                    }

                    // The status is set before the postings. If a posting throws, the method exits
                    // without reaching the save, so the record is not written.
                    transfer.TransferStatus = "POSTED";
                    transfer.PostedBy = PostingService;
                    transfer.PostDate = sdt.DateInMySQLFormat;
                    transfer.PostTime = sdt.TimeInMySQLFormat;

                    // Each part is posted twice: PostTransaction moves the money in the ledger,
                    // and PostMemberTransaction records it on the member's statement, here as an
                    // interest credit. Loan postings go to DBName, not the settings' latest
                    // database.
                    if (AmtToPayOnInterest > 0)
                    {
                        //Post Amt to interest
                        PostTransaction(DBName, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                        sourceAcc.AccountNo, sourceAcc.AccountSysCode, loanToUse.InterestAccount, loanType.InterestAccountSysCode, "CUSTOMER TRANSFER-LN-INTEREST",
                        transRef, AmtToPayOnInterest, "WEBAPI-AUTO", null, loanToUse.LoanSerialNumber,
                        "Transfer from account to LN " + loanToUse.LoanSerialNumber + " Ref " + transRef, member.EmployerCode, member.PayrollNo,
                        member.EmployerCode, member.PayrollNo, sdt.DateInMySQLFormat, sourceAcc.BranchCode, null, "");

                        PostMemberTransaction(DBName, _saccoSettings.LatestPeriodCode,
                          member.EmployerCode, member.PayrollNo, null,
                          loanToUse.LoanSerialNumber, transRef, ActivityRef: "CCTI",
                         Reference_Name: "Transfer from account to LN: " + loanToUse.LoanTypeName + " (" + loanToUse.LoanSerialNumber + ")  Ref " + transRef, 
                         Share_Dr: 0.00M, Share_Cr: 0.00M, Loan_Dr: 0.00M,
                         Loan_Cr: 0.00M, Interest_Dr: 0.00M, Interest_Cr: AmtToPayOnInterest);
                        // DestAccNo ends up as the last portion posted: the interest account when
                        // only interest was paid, otherwise the loan account set below.
                        transfer.DestAccNo = loanType.InterestAccount;
                    }

                    if (AmtToPayOnLoan > 0)
                    {
                        //Post to loan
                        PostTransaction(DBName, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, 
                        sourceAcc.AccountNo, sourceAcc.AccountSysCode, loanType.LoanAccount, loanType.LoanAccountSysCode, "CUSTOMER TRANSFER-LOAN", transRef,
                        AmtToPayOnLoan, "WEBAPI-AUTO", null, loanToUse.LoanSerialNumber,
                        "Transfer from account to LN " + loanToUse.LoanSerialNumber + " Ref " + transRef, member.EmployerCode, member.PayrollNo,
                        member.EmployerCode, member.PayrollNo, sdt.DateInMySQLFormat, sourceAcc.BranchCode, null, "");

                        // The principal part is recorded on the member's statement as a loan
                        // credit.
                        PostMemberTransaction(DBName, _saccoSettings.LatestPeriodCode,
                          member.EmployerCode, member.PayrollNo, null,
                          loanToUse.LoanSerialNumber, transRef, ActivityRef: "CCTL",
                         Reference_Name: "Transfer from account to LN: " + loanToUse.LoanTypeName + " (" + loanToUse.LoanSerialNumber + ")  Ref " + transRef,
                         Share_Dr: 0.00M, Share_Cr: 0.00M, Loan_Dr: 0.00M,
                         Loan_Cr: AmtToPayOnLoan, Interest_Dr: 0.00M, Interest_Cr: 0.00M);

                        transfer.DestAccNo = loanType.LoanAccount;
                    }

                    // The split is stored only when posted. A queued loan request carries the
                    // capped amount but not the interest and principal split.
                    transfer.AmtToInterest = AmtToPayOnInterest;
                    transfer.AmtToLoan = AmtToPayOnLoan;
                    TransPosted = true;
                    transfer.ResponseDescription = successMsg;
                }
                else
                {
                    transfer.ResponseDescription = $"Transfer request has been received for further processing. Ref {transRef}";
                }

            }//Pay Share Capital
            else if (Utils.EqualsIgnoreCase(transfer.TransType, "pay_shares"))
            {
                // Share scheme contributions go in full to the scheme's account; this branch
                // applies no charges or duty.
                transfer.AccType = "BOSA";
                if (Utils.StringIsNullOrWhiteSpace(transfer.SchemeCode))
                {
                    throw new LantaBexException("Invalid Scheme Code");
                }

                // The scheme must exist and be unique; SingleOrDefault throws if several rows
                // match the code.
                SavingScheme scheme = new SavingScheme().GetRecords(_mDAL, transfer.SchemeCode, false).SingleOrDefault();
                if (scheme == null)
                {
                    throw new LantaBexException("Scheme not found ");
                }

                // The code is taken back from the scheme record so the saved transfer matches the
                // stored form.
                transfer.SchemeCode = scheme.SchemeCode;
                transfer.DestAccNo = scheme.SchemeAccount;
                transfer.DestAccNo = scheme.SchemeAccount;
                transfer.DestAccNoAccName = scheme.SchemeName;
                transfer.TransType = "S";

                if (automatePosting)
                {
                    bool notifiedSender = false;
                    bool notifiedReceiver = false;
                    string successMsg = "Successfully Transfered " + Utils.FormatPesa(transfer.TransferAmount) +
                           " from " + sourceAcc.AccountNo + "(" + Utils.ToTitleCase(sourceAcc.AccountName) + ") to Saving Scheme ( " + scheme.SchemeName + ") Ref " + transRef;
                    // Notification works as in the loan branch: an SMS or a valid email to the
                    // member is enough.
                    if (member.PhoneNo.Length > 6)
                    {
                        commsMgr.SendSMS(member.PhoneNo, successMsg,
                             member, "CUSTOMER TRANSFER ALERT", "200", sourceAcc.AccountSysCode);
                        notifiedSender = true;
                    }

                    if (Utils.IsValidEMailAddress(member.EMailAddress))
                    {
                        commsMgr.SendEMail(member.EMailAddress, "CASH TRANSFER", successMsg);
                        notifiedReceiver = true;
                    }

                    if (!notifiedSender && !notifiedReceiver)
                    {
                        throw new LantaBexException("Failed to notify customer via SMS or EMAIL");
                    }
                    transfer.TransferStatus = "POSTED";
                    transfer.PostedBy = PostingService;
                    transfer.PostDate = sdt.DateInMySQLFormat;
                    transfer.PostTime = sdt.TimeInMySQLFormat;

                    // The ledger posting moves the full amount to the scheme account in DBName;
                    // the member statement entry that follows records it as a share credit.
                    PostTransaction(DBName, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, 
                        sourceAcc.AccountNo, sourceAcc.AccountSysCode, scheme.SchemeAccount, 
                        scheme.SchemeAccSysCode,
                    "CUSTOMER TRANSFER-SCHEME", transRef,
                    transfer.TransferAmount, "WEBAPI-AUTO", null, scheme.SchemeCode,
                    "Transfer from account to " + scheme.SchemeName + " Ref " + transRef, member.EmployerCode, member.PayrollNo,
                    member.EmployerCode, member.PayrollNo, sdt.DateInMySQLFormat, sourceAcc.BranchCode, null, "");

                    PostMemberTransaction(DBName, _saccoSettings.LatestPeriodCode,
                        member.EmployerCode, member.PayrollNo, scheme.SchemeCode,
                        null, transRef, ActivityRef: "CCTS",
                       Reference_Name: "Transfer from account to " + scheme.SchemeName + " Ref " + transRef,
                       Share_Dr: 0.00M, Share_Cr: transfer.TransferAmount, Loan_Dr: 0.00M,
                       Loan_Cr: 0.00M, Interest_Dr: 0.00M, Interest_Cr: 0.00M);

                    TransPosted = true;
                    transfer.ResponseDescription = successMsg;
                }
                else
                {

                    transfer.ResponseDescription = $"Transfer request has been received for further processing. Ref {transRef}";
                }
            }
            //M-PESA (Mobile Transfers)
            else if (Utils.EqualsIgnoreCase(transfer.TransType, "transfer_to_mobile"))
            {
                // Mobile requests are not posted here. They create a pending withdrawal document
                // for separate processing, and this branch ignores the auto-posting switch.
                transfer.DocNo = transRef;
                transfer.TransType = "M";

                //Check whether MPESA service is active
                if (!enableMpesaRequests)
                {
                    throw new LantaBexException("MPESA Requests not allowed");
                }

                // The mobile cap applies on top of the per-transaction and daily caps checked
                // earlier; a missing setting leaves zero and blocks every request.
                if (transfer.TransferAmount > settingSumMaxAmount)
                {
                    throw new LantaBexException("Maximum MPESA Request Amount is " + Utils.FormatPesa(settingSumMaxAmount));
                }

                if (Utils.StringIsNullOrWhiteSpace(member.PhoneNo))
                {
                    throw new LantaBexException("Invalid Member Phone No");
                }

                // Money may only go to the member's own registered phone number, compared without
                // regard to case.
                if (!Utils.EqualsIgnoreCase(transfer.MobileTransferBeneficiaryPhoneNo, member.PhoneNo))
                {
                    throw new LantaBexException("Recipient Phone Number provided must match members phone no. Transfer to other phone numbers not supported");
                }

                // If the withdrawal lookup for this source account with the flag N returns any
                // record, the new request is refused.
                List<MPESAWithdrawals> unprocessedMemberTransactions = new MPESAWithdrawals().GetRecords(_mDAL, transfer.SourceAccNo, null, "N");
                if (unprocessedMemberTransactions.Count > 0)
                {
                    throw new LantaBexException("A similar unprocessed transaction exists");
                }

                // The withdrawal document takes the server date and time, the member's phone and
                // the full transfer amount. Its flags start at N and both commission fields at 0.
                var mpesaDocument = new MPESAWithdrawals();
                mpesaDocument.DocDate = sdt.DateInMySQLFormat;
                mpesaDocument.DocTime = sdt.TimeInMySQLFormat;
                mpesaDocument.ClassCode = Utils.MODULE_BOSA;
                mpesaDocument.PhoneNo = member.PhoneNo;
                mpesaDocument.AccountNo = transfer.SourceAccNo;
                mpesaDocument.IsUSSD = "N";
                mpesaDocument.Amount = transfer.TransferAmount;
                mpesaDocument.ClassCode = Utils.MODULE_BOSA;
                mpesaDocument.Posted = "N";
                mpesaDocument.Processed = "N";
                mpesaDocument.MNOComm = "0";
                mpesaDocument.SaccoComm = "0";
                mpesaDocument.Reason = "";
                mpesaDocument.StatusReason = "";

                // The provider check runs before SaveAsNew, so a request for any provider other
                // than MPESA leaves no withdrawal document behind.
                if (!Utils.EqualsIgnoreCase(transfer.MobileTransferType, "MPESA"))
                {
                    throw new LantaBexException("Mobile provider not supported");
                }

                mpesaDocument.SaveAsNew(_mDAL);

                // TransPosted stays false and the transfer status stays ACTIVE, since only the
                // withdrawal document was created.
                TransPosted = false;         
                transfer.ResponseDescription = "Tranfer request has been received for further processing";
            }
            else
            {
                // Unknown types throw before anything is saved. The message shows the raw
                // requested type, because only the matched branches rewrite it.
                throw new Exception("Unsupported transfer type " + transfer.TransType);
            }

            //Populate to Db

            transfer.SaveAsNew(_mDAL, DBName);

            // The returned object is the caller's own transfer instance, changed in place
            // throughout the method.
            return transfer;
        }

    }
}
