/*
 * Moves cash between treasury, bank and teller accounts in the ledger. PostTreasuryTransaction
 * works from a treasury account. It validates the amount and both accounts, picks a branch by a
 * case-insensitive transaction-type string, runs that branch's balance, membership and float
 * checks, then makes one PostTransaction call in the current period. PostTellerCashManagement
 * works from a teller. It loads the teller and its account and draws a document and entry number
 * from TellersManager. It then posts the ledger entry, writes a TellerTransaction record (plus a
 * TreasuryTransactions record for treasury movements) and bumps the teller's document counter.
 * Only after that does it check the resulting balances against zero, replenishing levels and the
 * maximum float, and then return a slip. Both methods share the partial class's data access,
 * settings and server clock fields, and reject bad input by throwing LantaBexException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
#region Accountiung

    /// <summary>
    /// Class defining all accounting procedures
    /// </summary>
    public partial class Accounting
    {


        /// <summary>
        /// these are the transaction types that result into posting to the sub ledger accounts,cash management transactions and also to the control account 
        /// 1) "CashFromBank",       
        /// 2) "CashToBank",
        /// 3) "fromOtherTreasury",
        /// 4) "toOtherTreasury"  
        /// 5) "fromTeller",
        /// 6) "toTeller" 
        /// </summary>
        /// <param name="TransType"> "CashFromBank", "CashToBank", "fromOtherTreasury", "toOtherTreasury", "fromTeller", "toTeller"</param>
        /// <param name="TreasuryAccount"></param>
        /// <param name="ContraAccount"></param>
        /// <param name="Amount"></param>
        /// <param name="UserName"></param>
        /// <param name="DocNo"></param>
        /// <param name="ChequeNo"></param>
        /// <param name="BranchCode"></param>
        /// <returns></returns>
        public bool PostTreasuryTransaction(string TransType, string TreasuryAccount, string ContraAccount, decimal Amount, string UserName, string DocNo, string ChequeNo, string BranchCode)
        {

            //INputn Validation

            if (Utils.StringIsNullOrWhiteSpace(DocNo))
            {
                // A blank DocNo is not rejected; Utils.GenerateRandomNumber supplies one so the
                // posting always carries a document number.
                DocNo = Utils.GenerateRandomNumber();           
            }

            // Only strictly positive amounts pass, so 0 or -500 throw here before any lookup. The
            // direction of the movement comes from the transaction type, never from the sign.
            if (Amount <= 0)
            {
                throw new LantaBexException("Amount Cannot be Zero or less");
            }


            // A blank type fails early. A type that is not blank but not recognised gets through
            // all the account checks and is rejected only by the final else.
            if (Utils.StringIsNullOrWhiteSpace(TransType))
            {
                throw new LantaBexException("Invalid Transaction Type");
            }

            if (Utils.StringIsNullOrWhiteSpace(TransType))
            {
                throw new LantaBexException("Invalid Treasury Account");
            }

            if (Utils.StringIsNullOrWhiteSpace(TransType))
            {
                throw new LantaBexException("Invalid Contra Account");
            }
                
            //Validate Accounts
            Account mTreasuryAccount = new Account().GetAccount(_mDAL, TreasuryAccount, _saccoSettings.ClassCode);

            // Both codes are resolved within the module's ClassCode; a null result for either side
            // is rejected further down.
            Account mContraAccount = new Account().GetAccount(_mDAL, ContraAccount, _saccoSettings.ClassCode);

            // The same-account test runs before the null checks, so it compares UserCode only when
            // both lookups returned an account. Codes that differ only in letter case count as the
            // same account.
            if (mTreasuryAccount != null && mContraAccount != null && Utils.EqualsIgnoreCase(mTreasuryAccount.UserCode, mContraAccount.UserCode))
            {
                throw new LantaBexException("Cannot Transfer to the same account");
            }

            if (mTreasuryAccount == null)
            {
                throw new LantaBexException("Invalid Treasury Account");
            }

            // An account object with a blank UserCode is treated as not found.
            if (String.IsNullOrWhiteSpace(mTreasuryAccount.UserCode))
            {
                throw new LantaBexException("Invalid Treasury Account");
            }

            // Besides being a ledger account, the treasury side must have one TreasuryAccounts
            // record; SingleOrDefault throws if the lookup returns more than one. mTreasury is
            // used later to match tellers to this treasury.
            TreasuryAccounts mTreasury = new TreasuryAccounts().GetRecords(_mDAL, TreasuryAccount,_saccoSettings.ClassCode).SingleOrDefault();

            if (mTreasury == null)
            {
                throw new LantaBexException("Invalid Treasury Account");
            }

            if (mContraAccount == null)
            {
                throw new LantaBexException("Invalid Contra Account");
            }

            if (String.IsNullOrWhiteSpace(mContraAccount.UserCode))
            {
                throw new LantaBexException("Invalid Contra Account");
            }

            // Accounts whose Transacting flag is false are refused on either side, whatever the
            // transaction type.
            if (mTreasuryAccount.Transacting == false)
            {
                throw new LantaBexException("Invalid Treasury Account Not Active");
            }

            if (mContraAccount.Transacting == false)
            {
                throw new LantaBexException("Invalid Contra Account Not Active");
            }

            // Type strings are compared case-insensitively, so "CashFromBank" and "cashfrombank"
            // select the same branch.
            if (Utils.EqualsIgnoreCase(TransType, "cashfrombank"))
            {
                // Bank receipts need a cheque number, which is stored both in the narration and as
                // the posting's cheque argument.
                if (Utils.StringIsNullOrWhiteSpace(ChequeNo))
                {
                    throw new LantaBexException("Cannot Receive from Bank without Cheque No");
                }

                // The contra code must also be found among bank accounts, and the bank Account
                // from this lookup, not mContraAccount, is what gets posted.
                Account mBankAccount = new DBDataHelper(_mDAL, _saccoSettings).GetBankAccounts(ContraAccount).SingleOrDefault();

                if (mBankAccount == null)
                {
                    throw new LantaBexException("Invalid Bank Account");
                }

                // In every branch the first account argument is the side the cash moves into and
                // the second the side it leaves; here the treasury receives from the bank. All
                // postings target the latest database and period from settings, dated by the
                // server clock.
                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mTreasuryAccount, mBankAccount,
                                                                        "Receive From Bank", DocNo, Amount, UserName, null, null,"Receive From Bank - " + ChequeNo, null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo);

            }
            else if (Utils.EqualsIgnoreCase(TransType, "cashtobank"))
            {
                // Bank deposits are capped by the treasury's current balance. With 20,000 held,
                // returning 20,000 passes (a result of 0 is allowed) and 20,001 throws. No cheque
                // number is required in this branch.
                if (GetAccountBalance(TreasuryAccount) - Amount < 0)
                {
                    throw new LantaBexException("The amount to return is more than the amount available at the Treasury");
                }

                //DE-POSIT TO BANK
                Account mBankAccount = new DBDataHelper(_mDAL, _saccoSettings).GetBankAccounts(ContraAccount).SingleOrDefault();

                if (mBankAccount == null)
                {
                    throw new LantaBexException("Invalid Bank Account");
                }

                // Argument order is reversed from the receipt branch, so the bank is the receiving
                // side.
                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mBankAccount, mTreasuryAccount,
                                                                       "Return To Bank", DocNo, Amount, UserName, null, null,"Return To Bank - " + ChequeNo, null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo);



            }
            else if (Utils.EqualsIgnoreCase(TransType, "fromothertreasury"))
            {
                // Here the contra is the sending treasury, so its balance is the one checked, and
                // it must also have its own TreasuryAccounts record.
                if (GetAccountBalance(mContraAccount.UserCode) - Amount < 0)
                {
                    throw new LantaBexException("The amount to return is more than the amount available at the Treasury");
                }

                if (new LantaBex.Common.Data.TreasuryAccounts().GetRecords(_mDAL, ContraAccount,_saccoSettings.ClassCode).SingleOrDefault() == null)
                {
                    throw new LantaBexException("Invalid Contra treasury Account");
                }

                // The narration names the contra as the source and the selected treasury as the
                // destination.
                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mTreasuryAccount, mContraAccount,
                                                                        "InterTreasury Transfers", DocNo, Amount, UserName, null, null,"Treasury Cash Transfers from  - " + mContraAccount.AccountName + " to " + mTreasuryAccount.AccountName, null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo);


            }
            else if (Utils.EqualsIgnoreCase(TransType, "toothertreasury"))
            {
                // The selected treasury is the sender, so its own balance must cover the amount
                // before the contra receives it.
                if (GetAccountBalance(mTreasuryAccount.UserCode) - Amount < 0)
                {
                    throw new LantaBexException("The amount to return is more than the amount available at the Treasury");
                }

                if (new LantaBex.Common.Data.TreasuryAccounts().GetRecords(_mDAL, ContraAccount,_saccoSettings.ClassCode).SingleOrDefault() == null)
                {
                    throw new LantaBexException("Invalid Contra treasury Account");
                }


                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mContraAccount, mTreasuryAccount,
                                                                       "InterTreasury Transfers", DocNo, Amount, UserName, null, null,"Treasury Cash Transfers from  - " + mTreasuryAccount.AccountName + " to " + mContraAccount.AccountName, null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo);


            }
            else if (Utils.EqualsIgnoreCase(TransType, "fromteller"))
            {

                // When taking cash back from a teller, the teller's balance (the contra) must
                // cover the amount. No float or replenishing limit is applied to either side in
                // this branch.
                if (GetAccountBalance(mContraAccount.UserCode) - Amount < 0)
                {
                    throw new LantaBexException("The amount to receive is more than the tellers balance");
                }
                // The contra must resolve to a Teller record in this module, so an ordinary
                // account with no Teller row is rejected.
                LantaBex.Common.Data.Teller mTeller = new LantaBex.Common.Data.Teller().GetRecords(_mDAL, ContraAccount,_saccoSettings.ClassCode).SingleOrDefault();

                if (mTeller == null)
                {
                    throw new LantaBexException("Invalid Teller Account");
                }


                // A teller may only deal with the treasury it is assigned to. This compares the
                // teller's TreasuryAccount with the treasury record's TreasuryAcc, ignoring case.
                if (!Utils.EqualsIgnoreCase(mTreasury.TreasuryAcc, mTeller.TreasuryAccount))
                {
                    throw new LantaBexException("Teller does not belong to the selected treasury");
                }

                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mTreasuryAccount,
                mContraAccount,"Return To Treasury", DocNo, Amount, UserName, null, null,"Return To Treasury  - " + DocNo, null, null,
                _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo);


            }
            else if (Utils.EqualsIgnoreCase(TransType, "toteller"))
            {


                // Issuing to a teller loads the Teller record first because its MaxFloat and
                // treasury assignment drive the checks that follow.
                LantaBex.Common.Data.Teller mTeller = new LantaBex.Common.Data.Teller().GetRecords(_mDAL, ContraAccount,_saccoSettings.ClassCode).SingleOrDefault();


                if (mTeller == null)
                {
                    throw new LantaBexException("Invalid Teller Account");
                }



                if (!Utils.EqualsIgnoreCase(mTreasury.TreasuryAcc, mTeller.TreasuryAccount))
                {
                    throw new LantaBexException("Teller does not belong to the selected treasury");
                }

                // The teller's projected balance may reach but not exceed MaxFloat. With 40,000
                // held and MaxFloat 50,000, issuing 10,000 passes and 15,000 throws.
                if (GetAccountBalance(mTeller.AccountCode) + Amount > mTeller.MaxFloat)
                {

                    throw new LantaBexException("Tellers balance will be more than the Max Float of " + mTeller.MaxFloat);
                }

                // The treasury balance is read through the treasury record's TreasuryAcc and may
                // be drawn down to exactly zero.
                if (GetAccountBalance(mTreasury.TreasuryAcc) - Amount < 0)
                {
                    throw new LantaBexException("Treasury balance will be less than Zero");
                }
                // The teller is the receiving side, so the contra account comes first.
                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mContraAccount,
                                                     mTreasuryAccount, "Receive From Treasury", DocNo, Amount, UserName, null, null,"Receive From Treasury  - " + DocNo, null, null, _serverDateTime.DateInMySQLFormat, BranchCode, ChequeNo);


            }
            else
            {
                // Any other type that is not blank ends here after all account validation has
                // already run, and nothing is posted.
                throw new LantaBexException("Invalid Transaction Type");
            }

            // The method never returns false; every rejection is a thrown LantaBexException, so
            // true only confirms that the posting call completed.
            return true;
        }
        
        /// Function is for Teller Cash Management * * and this will only be used 
        /// it's meant to have teller's cash where posts are received in so as they cashing money supplied 
        /// by a treasury. The posting will be automatically generated when 
        /// A) TopUp of cash to the cash teller from the Treasury 
        /// B) Borrowing cashfrom one teller by another teller 
        /// C) Lending cashto anotherteller by a teller.
        public TellerTransactionSlip PostTellerCashManagement(string TransactionType, string TellerName, decimal TransactionAmount, string UserDocumentNo, string OtherTellerUserName, string CashManagerUserName, string OtherTellerAccNo, string BranchCode)
        {

            // These are placeholders; every branch that posts overwrites both before use.
            Account mDebitAccount = new Account();

            Account mCreditAccount = new Account();

            // Name and details are set per branch and reused for the TellerTransaction record and
            // for finding the returned slip.
            String mTransName = "";
            String mDetails = "";

            //********* GET TEller INFORMATION

            LantaBex.Common.Data.Teller mTeller = new LantaBex.Common.Data.Teller().GetRecords(_mDAL, TellerName).SingleOrDefault();

            // The teller is looked up by user name without a ClassCode filter, and it must have
            // both an account code and an assigned treasury account.
            if (mTeller == null)
            {
                throw new LantaBexException("Invalid Teller Record");
            }

            if (String.IsNullOrWhiteSpace(mTeller.AccountCode))
            {
                throw new LantaBexException("Invalid Teller Record");
            }

            if (String.IsNullOrWhiteSpace(mTeller.TreasuryAccount))
            {
                throw new LantaBexException("Invalid Teller Record");
            }

            // The teller's own ledger account is used in every branch as one side of the posting.
            Account mTellerAccount = new Account().GetAccount(_mDAL, mTeller.AccountCode, _saccoSettings.ClassCode);

            TellersManager mTellersManager = new TellersManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods);

            // Both numbers are generated before any branch runs, so they are produced even when
            // the type later proves unknown. mTransNo becomes the DocNo of the posting and of the
            // teller record, and is the key for the slip lookup.
            String mTransNo = mTellersManager.GenerateNewTellerDocumentNumber(mTeller);

            // The entry number is scoped to the latest database, period and the teller's user
            // name.
            String EntryNumber = mTellersManager.GenerateNewTellerEntryNo(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, mTeller.UserName);

            // A missing or blank reference becomes an empty string; it is only appended after the
            // generated number in narrations.
            if (String.IsNullOrWhiteSpace(UserDocumentNo))
            {
                UserDocumentNo = "";
            }

            // ISSUE_TO_TELLER lends cash from this teller to the other teller named by
            // OtherTellerUserName.
            if (Utils.EqualsIgnoreCase(TransactionType, TellerCashTransactionTypes.ISSUE_TO_TELLER))
            {
                mTransName = "Lend Teller";
                mDetails = "Lend Teller";
                mDebitAccount = mTellerAccount;
                Teller mOtherTeller = new Teller().GetRecords(_mDAL,OtherTellerUserName).SingleOrDefault();

                if (mOtherTeller == null)
                {
                    throw new LantaBexException("Invalid Other Teller Account");
                }

                // mCreditAccount holds the other teller, which is passed first as the receiving
                // side.
                mCreditAccount = new Account().GetAccount(_mDAL, mOtherTeller.AccountCode, _saccoSettings.ClassCode);

                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mCreditAccount,
                mDebitAccount, "Lend Teller", mTransNo, TransactionAmount, mTeller.UserName, null, null,
                "Lend Teller DocNo:" + mTransNo + " " + UserDocumentNo, null, null,
                _serverDateTime.DateInMySQLFormat, BranchCode, null);

                // The record's DebitAccount is filled from mCreditAccount and its CreditAccount
                // from mDebitAccount, following the argument order given to PostTransaction.
                // OldBal and NewBal are stored as 0.
                new LantaBex.Common.Data.TellerTransaction
                {
                    EntryNumber = EntryNumber,
                    TransName = mTransName,
                    Details = mDetails,
                    TellerName = mTeller.UserName,
                    TellerAccountCode = mTeller.AccountCode,
                    TransDate = _serverDateTime.DateInMySQLFormat,
                    TransTime = _serverDateTime.TimeInMySQLFormat,
                    DebitAccount = mCreditAccount.UserCode,
                    CreditAccount = mDebitAccount.UserCode,
                    Amount = TransactionAmount,
                    DocNo = mTransNo,
                    ID_Number = null,
                    OldBal = 0,
                    NewBal = 0,
                    ModuleName = _saccoSettings.ClassCode
                }.SaveAsNew(_mDAL,_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode);

                // This advances the teller's DocLastValue counter in Main.Cashiers, keyed by the
                // TellerName argument after Utils.ReplaceChars. It runs after the posting and the
                // record have been written.
                _mDAL.ExecuteQuery("UPDATE Main.Cashiers SET DocLastValue=DocLastValue+1 WHERE UserName='" + Utils.ReplaceChars(TellerName) + "'", "PostTellerCashManagement");


                //Check balance is Less than zero
                decimal mlBalance = GetAccountBalance(mTeller.AccountCode);

                // The balance checks run after the writes, so they see this transaction's effect.
                // The lending teller must stay at or above zero.
                if (mlBalance < 0)
                {
                    throw new LantaBexException("Transaction will result to negative balance on " + mTeller.AccountCode);
                }

                // The lending teller must also stay at or above ReplenishingLevel. With a level of
                // 5,000, a balance of 3,000 after lending throws even though it is positive.
                if (mlBalance < mTeller.ReplenishingLevel)
                {
                    throw new LantaBexException("Transaction will result to negative balance on " + mTeller.AccountCode);
                }

                // The borrowing teller's new balance may not exceed its MaxFloat.
                if (GetAccountBalance(mOtherTeller.AccountCode) > mOtherTeller.MaxFloat)
                {

                    throw new LantaBexException("Transaction will result to other tellers balance being more than max float");
                }


                // The slip is read back by document number and details from the latest period, so
                // it reflects what was just saved.
                return new DBDataHelper(_mDAL, _saccoSettings).GetTellerTransactionSlip(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, mTransNo, mDetails);

            }
            else if (Utils.EqualsIgnoreCase(TransactionType, TellerCashTransactionTypes.RECEIVE_FROM_TELLER))
            {

                // RECEIVE_FROM_TELLER is the mirror case: this teller receives and the other
                // teller gives.
                mTransName = "Borrow From Teller";
                mDetails = "Borrow From Teller";
                // This teller's account is the receiving side and is passed first.
                mCreditAccount = mTellerAccount;

                Teller mOtherTeller = new Teller().GetRecords(_mDAL, OtherTellerUserName).SingleOrDefault();

                if (mOtherTeller == null)
                {
                    throw new LantaBexException("Invalid Other Teller Account");
                }

                mDebitAccount = new Account().GetAccount(_mDAL, mOtherTeller.AccountCode, _saccoSettings.ClassCode);

                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mCreditAccount, 
                mDebitAccount, "Borrow From Teller", mTransNo, TransactionAmount, mTeller.UserName, null, null, "Borrow From Teller DocNo:" + mTransNo + " " + UserDocumentNo, null, null,
                _serverDateTime.DateInMySQLFormat, BranchCode, null);

                new LantaBex.Common.Data.TellerTransaction
                {
                    EntryNumber = EntryNumber,
                    TransName = mTransName,
                    Details = mDetails,
                    TellerName = mTeller.UserName,
                    TellerAccountCode = mTeller.AccountCode,
                    TransDate = _serverDateTime.DateInMySQLFormat,
                    TransTime = _serverDateTime.TimeInMySQLFormat,
                    DebitAccount = mCreditAccount.UserCode,
                    CreditAccount = mDebitAccount.UserCode,
                    Amount = TransactionAmount,
                    DocNo = mTransNo,
                    ID_Number = null,
                    OldBal = 0,
                    NewBal = 0,
                    ModuleName = _saccoSettings.ClassCode
                }.SaveAsNew(_mDAL,_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode);

                _mDAL.ExecuteQuery("UPDATE Main.Cashiers SET DocLastValue=DocLastValue+1 WHERE UserName='" + Utils.ReplaceChars(TellerName) + "'", "PostTellerCashManagement");

                //Check balance is Less than zero
                decimal mlBalance = GetAccountBalance(mOtherTeller.AccountCode);

                // Here the giving side is the other teller, so its balance is held to zero and to
                // its ReplenishingLevel.
                if (mlBalance < 0)
                {
                    throw new LantaBexException("Transaction will result to negative balance on " + mOtherTeller.AccountCode);
                }

                if (mlBalance < mOtherTeller.ReplenishingLevel)
                {
                    throw new LantaBexException("Transaction will result to negative balance on " + mOtherTeller.AccountCode);
                }

                // The receiving teller's new balance may not exceed its MaxFloat.
                if (GetAccountBalance(mTeller.AccountCode) > mTeller.MaxFloat)
                {

                    throw new LantaBexException("Transaction will result to teller's balance being more than max float");
                }

                return new DBDataHelper(_mDAL, _saccoSettings).GetTellerTransactionSlip(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, mTransNo, mDetails);

            }
            else if (Utils.EqualsIgnoreCase(TransactionType, TellerCashTransactionTypes.RECEIVE_FROM_TREASURY))
            {

                // RECEIVE_FROM_TREASURY tops the teller up from its assigned treasury;
                // TreasuryTransName labels the same movement from the treasury's side.
                mTransName = "Receive From Treasury";
                mDetails = "Receive From Treasury";
                String TreasuryTransName = "Supply To Teller";

                mCreditAccount = mTellerAccount;

                // The treasury account comes from the teller's own TreasuryAccount, so no treasury
                // argument is needed.
                mDebitAccount = new Account().GetAccount(_mDAL, mTeller.TreasuryAccount, _saccoSettings.ClassCode);

                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mCreditAccount,
                mDebitAccount, "Receive From Treasury", mTransNo, TransactionAmount, mTeller.UserName, null, null,
                "Receive From Treasury DocNo:" + mTransNo + " " + UserDocumentNo, null, null,
                _serverDateTime.DateInMySQLFormat, BranchCode, null);

                new LantaBex.Common.Data.TellerTransaction
                {
                    EntryNumber = EntryNumber,
                    TransName = mTransName,
                    Details = mDetails,
                    TellerName = mTeller.UserName,
                    TellerAccountCode = mTeller.AccountCode,
                    TransDate = _serverDateTime.DateInMySQLFormat,
                    TransTime = _serverDateTime.TimeInMySQLFormat,
                    DebitAccount = mCreditAccount.UserCode,
                    CreditAccount = mDebitAccount.UserCode,
                    Amount = TransactionAmount,
                    DocNo = mTransNo,
                    ID_Number = null,
                    OldBal = 0,
                    NewBal = 0,
                    ModuleName = _saccoSettings.ClassCode
                }.SaveAsNew(_mDAL,_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode);

                // Treasury movements also get a TreasuryTransactions row under
                // CashManagerUserName. It has a fixed EntryNumber of "1", the amount as a string,
                // and zeroed debit, credit and balance fields, and is saved to the latest database
                // without a period code.
                new LantaBex.Common.Data.TreasuryTransactions
                {
                    EntryNumber = "1",
                    TransName = TreasuryTransName,
                    Details = TreasuryTransName,
                    UserName = CashManagerUserName,
                    TreasuryAccountCode = mTeller.TreasuryAccount,
                    TransDate = _serverDateTime.DateInMySQLFormat,
                    TransTime = _serverDateTime.TimeInMySQLFormat,
                    DebitAccount = mCreditAccount.UserCode,
                    CreditAccount = mDebitAccount.UserCode,
                    Amount = TransactionAmount.ToString(),
                    DocNo = mTransNo,
                    ModuleName = _saccoSettings.ClassCode,
                    DebitAmount = "0",
                    CreditAmount = "0",
                    OldBal = "0",
                    NewBal = "0"
                }.SaveAsNew(_mDAL,_saccoSettings.LatestDB);

                // The counter is advanced here too, after both records have been written.
                _mDAL.ExecuteQuery("UPDATE Main.Cashiers SET DocLastValue=DocLastValue+1 WHERE UserName='" + Utils.ReplaceChars(TellerName) + "'", "PostTellerCashManagement");

                //Check balance is Less than zero
                decimal mlBalance = GetAccountBalance(mTeller.TreasuryAccount);

                // The treasury may not go below zero after supplying the teller.
                if (mlBalance < 0)
                {
                    throw new LantaBexException("Treasury Account " + mTeller.TreasuryAccount + " has insufficient funds to complete transaction");
                }

                // The treasury thresholds are read from its TreasuryAccounts record in this
                // module.
                var mTreasuryLevels = new LantaBex.Common.Data.TreasuryAccounts().GetRecords(_mDAL, mTeller.TreasuryAccount,_saccoSettings.ClassCode).SingleOrDefault();


                // The treasury must also stay at or above its replenish level, converted with
                // Convert.ToDecimal. With a level of 10,000, a treasury left with 8,000 throws.
                if (mlBalance < Convert.ToDecimal(mTreasuryLevels.ReplenishLevel))
                {
                    throw new LantaBexException("Treasury Account " + mTeller.TreasuryAccount + " has insufficient funds to complete transaction");
                }

                // The teller's topped-up balance may not exceed MaxFloat.
                if (GetAccountBalance(mTeller.AccountCode) > mTeller.MaxFloat)
                {
                    throw new LantaBexException("Transaction will result to teller's balance being more than max float");
                }

                return new DBDataHelper(_mDAL, _saccoSettings).GetTellerTransactionSlip(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, mTransNo, mDetails);

            }
            else if (Utils.EqualsIgnoreCase(TransactionType, TellerCashTransactionTypes.RETURN_TO_TREASURY))
            {

                // RETURN_TO_TREASURY sends cash from the teller back to its assigned treasury; the
                // treasury receives and is passed first.
                mTransName = "Return To Treasury";
                mDetails = "Return To Treasury";
                String TreasuryTransName = "Received From Teller";

                mDebitAccount = mTellerAccount;

                mCreditAccount = new Account().GetAccount(_mDAL, mTeller.TreasuryAccount, _saccoSettings.ClassCode);

                PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, mCreditAccount,
                mDebitAccount, "Return To Treasury", mTransNo, TransactionAmount, mTeller.UserName, null, null,
                "Return To Treasury DocNo:" + mTransNo + " " + UserDocumentNo, null, null,
                _serverDateTime.DateInMySQLFormat, BranchCode, null);

                new LantaBex.Common.Data.TellerTransaction
                {
                    EntryNumber = EntryNumber,
                    TransName = mTransName,
                    Details = mDetails,
                    TellerName = mTeller.UserName,
                    TellerAccountCode = mTeller.AccountCode,
                    TransDate = _serverDateTime.DateInMySQLFormat,
                    TransTime = _serverDateTime.TimeInMySQLFormat,
                    DebitAccount = mCreditAccount.UserCode,
                    CreditAccount = mDebitAccount.UserCode,
                    Amount = TransactionAmount,
                    DocNo = mTransNo,
                    ID_Number = null,
                    OldBal = 0,
                    NewBal = 0,
                    ModuleName = _saccoSettings.ClassCode
                }.SaveAsNew(_mDAL,_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode);

                // This uses the same TreasuryTransactions layout as the top-up branch, labelled
                // from the treasury's side.
                new LantaBex.Common.Data.TreasuryTransactions
                {
                    EntryNumber = "1",
                    TransName = TreasuryTransName,
                    Details = TreasuryTransName,
                    UserName = CashManagerUserName,
                    TreasuryAccountCode = mTeller.TreasuryAccount,
                    TransDate = _serverDateTime.DateInMySQLFormat,
                    TransTime = _serverDateTime.TimeInMySQLFormat,
                    DebitAccount = mCreditAccount.UserCode,
                    CreditAccount = mDebitAccount.UserCode,
                    Amount = TransactionAmount.ToString(),
                    DocNo = mTransNo,
                    ModuleName = _saccoSettings.ClassCode,
                    DebitAmount = "0",
                    CreditAmount = "0",
                    OldBal = "0",
                    NewBal = "0"
                }.SaveAsNew(_mDAL,_saccoSettings.LatestDB);

                _mDAL.ExecuteQuery("UPDATE Main.Cashiers SET DocLastValue=DocLastValue+1 WHERE UserName='" + Utils.ReplaceChars(TellerName) + "'", "PostTellerCashManagement");

                //Check balance is Less than zero
                decimal mlBalance = GetAccountBalance(mTeller.AccountCode);

                // Only the teller's balance is checked here, against zero; no treasury or
                // replenishing limit applies to a return.
                if (mlBalance < 0)
                {
                    throw new LantaBexException("Transaction will result to negative balance on teller");
                }

                return new DBDataHelper(_mDAL, _saccoSettings).GetTellerTransactionSlip(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, mTransNo, mDetails);

            }

            // This is reached only by a type that matches none of the four constants, after the
            // document and entry numbers have already been generated.
            throw new LantaBexException("Unknown teller transaction type");
        }

    }
#endregion

}
