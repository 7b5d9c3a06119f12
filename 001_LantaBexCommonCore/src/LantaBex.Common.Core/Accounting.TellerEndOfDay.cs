/*
 * Posts teller cash activity to the ledger for the Accounting class. It handles two jobs: a
 * member's counter receipt split across savings schemes, loan principal, loan interest and
 * miscellaneous accounts; and a teller's end-of-day reconciliation, which books any cash shortage
 * or surplus and sweeps the counted cash to treasury. Both paths write double-entry lines through
 * PostTransaction and look up accounts by code within _saccoSettings.ClassCode. The receipt path
 * shares one document number across all its entries and checks the teller balance only after every
 * entry is posted. The end-of-day path gets its document number from GenerateTellersMiscDocNo and,
 * for past dates, its system cash figure from GetAccountBalanceAsAtDate.
 */
using System;
using System.Collections.Generic;
using LantaBex.Common.Utilities;
using LantaBex.Common.Data;
using System.Data;
using System.Linq;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        public TellerTransactionSlip PostTellerMPADepositTransaction(string TellerName, string BranchCode, string EmployerCode, string PayrollNo, List<MemberBalance> PostEntries)
        {
            // The receipt always lands in the latest database and period from settings.
            // PostTellerEOD instead takes DBName and PeriodCode from its caller.
            string strDBName = _saccoSettings.LatestDB;
            string strPeriodCode = _saccoSettings.LatestPeriodCode;
            string strPeriodName = _saccoSettings.LatestPeriodName;

            // BalType codes are compared case-insensitively, so "s" and "S" both select the
            // savings branch. "L" selects loan principal, "I" loan interest and "O" a direct
            // credit account.
            string strTransTypeDep = "S";
            string strTransTypeWdr = "L";
            string strTransTypeInt = "I";
            string strTransTypeOth = "O";

            // strTransName names the ledger lines and strEntryRecTransType types the member ledger
            // lines. strTransDesc is written into each teller row and is later used with the
            // document number to fetch the slip.
            string strTransName = "TELLER RECEIPT";
            string strEntryRecTransType = "REC";
            string strTransDesc = "Back Office Receipt";
            string strDetails = "";

            // A null list is rejected. An empty list passes: nothing is posted, but the cashier
            // counter is still incremented and a slip is still requested.
            if (PostEntries == null)
            {
                throw new LantaBexException("Invalid MPA Entries");
            }
            if (string.IsNullOrWhiteSpace(TellerName))
            {
                throw new LantaBexException("Invalid Teller Account");
            }

            var iTellerInfo = new Teller();
            // SingleOrDefault returns null when no teller matches and throws if more than one
            // record matches the name.
            Teller TellerInfo = iTellerInfo.GetRecords(_mDAL, TellerName).SingleOrDefault();
            if (TellerInfo == null)
            {
                throw new LantaBexException("Invalid Teller Record");
            }
            // Null and empty account codes are checked separately: null here, empty string further
            // down with its own message.
            if (TellerInfo.AccountCode == null)
            {
                throw new LantaBexException("Invalid Teller Record");
            }
            if ((EmployerCode == null) || (PayrollNo == null))
            {
                throw new LantaBexException("Missing Member Record parameters");
            }
            var iMemberInfo = new SaccoMember();
            // The member is identified by employer code plus payroll number. Both must be
            // non-null, which the check above enforces.
            SaccoMember MemberInfo = iMemberInfo.GetRecords(_mDAL, EmployerCode, PayrollNo).SingleOrDefault();
            if (MemberInfo == null)
            {
                throw new LantaBexException("Member not found");
            }
            // A record whose PayrollNo is the empty string is treated the same as no record.
            if (MemberInfo.PayrollNo == "")
            {
                throw new LantaBexException("Member not found");
            }
            if (TellerInfo.AccountCode == "")
            {
                throw new LantaBexException("You must be maintained as a teller to post cash deposits/withdrawals");
            }

            // Every entry is posted from this teller account. It is the source of each ledger line
            // and the DebitAccount of each teller row.
            Account SourceAccount = new Account().GetAccount(_mDAL, TellerInfo.AccountCode, _saccoSettings.ClassCode);

            Accounting IAccounting = new Accounting(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods, null);

            string strCurrDateInUserFormat = _saccoSettings.DefaultCurrDateInUserFormat;
            string strTimeToNow = _serverDateTime.TimeInMySQLFormat;
            string strTodaysDate = _serverDateTime.DateInMySQLFormat;
            // A single document number is generated before the loop and shared by every ledger
            // line, member line and teller row of this receipt. It is also the key used to build
            // the returned slip.
            string strDocNumber = new TellersManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GenerateNewTellerDocumentNumber(TellerInfo);

            decimal dtotalCashPosted;
            dtotalCashPosted = 0;

            // Deceased and withdrawn members are refused before any entry is posted.
            if (MemberInfo.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_DECEASED)
            {
                throw new LantaBexException("Member is Deceased");
            }
            if (MemberInfo.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_WITHDRAWN)
            {
                throw new LantaBexException("Member is Withdrawn");
            }

            // Entries are posted one at a time. An exception raised for a later entry stops the
            // loop after the earlier entries have already been posted by this method.
            for (int i = 0; i < PostEntries.Count; i++)
            {
                strDetails = "";
                MemberBalance sMPAEntry = new MemberBalance();
                sMPAEntry.BalType = PostEntries[i].BalType;
                sMPAEntry.BalName = PostEntries[i].BalName;
                sMPAEntry.BalCode = PostEntries[i].BalCode;
                sMPAEntry.BalAmount = PostEntries[i].BalAmount;
                sMPAEntry.TransAmount = PostEntries[i].TransAmount;

                // Only strictly positive amounts are posted. Zero as well as negative amounts fall
                // to the else branch and abort with the negative-amount message.
                if (sMPAEntry.TransAmount > 0)
                {
                    dtotalCashPosted = dtotalCashPosted + sMPAEntry.TransAmount;
                    // BalType is lowercased before comparison, so a null BalType raises a
                    // NullReferenceException here instead of the unrecognised-code message.
                    if (sMPAEntry.BalType.ToLower() == strTransTypeDep.ToLower())
                    {
                        //Make Saving
                        var iScheme = new SavingScheme();
                        // For savings, BalCode is the scheme code, and the credit account comes
                        // from that scheme's SchemeAccount.
                        SavingScheme Scheme = iScheme.GetRecords(_mDAL, sMPAEntry.BalCode, false).SingleOrDefault();
                        if (Scheme == null)
                        {
                            throw new LantaBexException("Invalid Scheme Record");
                        }

                        Account SavingAccount = new Account().GetAccount(_mDAL, Scheme.SchemeAccount, _saccoSettings.ClassCode);
                        if (SavingAccount == null)
                        {
                            throw new LantaBexException("Invalid Scheme Account");
                        }

                        if (string.IsNullOrWhiteSpace(SavingAccount.UserCode))
                        {
                            throw new LantaBexException("Invalid Scheme Account");
                        }

                        strDetails = Scheme.SchemeName + " Paid Cash/Teller";

                        // The teller account is passed first and the scheme account second, the
                        // same order as the DebitAccount and CreditAccount of the teller row built
                        // below.
                        PostTransaction(strDBName, strPeriodCode, strPeriodName, SourceAccount, SavingAccount,
                            strTransName, strDocNumber,
                            sMPAEntry.TransAmount, TellerInfo.UserName, null, Scheme.SchemeCode,
                            strDetails, null,
                            MemberInfo, null, BranchCode, null, "");

                        // The position of the amount among the numeric arguments decides which
                        // member balance it affects. Savings put it in the second slot and pass
                        // the scheme code with no loan code.
                        PostMemberTransaction(strDBName, strPeriodCode, MemberInfo.EmployerCode, MemberInfo.PayrollNo, Scheme.SchemeCode, null, strDocNumber, strEntryRecTransType, strDetails, 0, sMPAEntry.TransAmount, 0, 0, 0, 0, "");

                        // A fresh entry number is generated for each entry, because every teller
                        // row needs its own EntryNumber while all of them share DocNo.
                        string NewTellerEntryNo = new TellersManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GenerateNewTellerEntryNo(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, TellerName);
                        // Only Amount carries the value. DebitAmount, CreditAmount, OldBal and
                        // NewBal are written as zero.
                        TellerTransaction ATellerTransaction = new TellerTransaction()
                                                                {EntryNumber = NewTellerEntryNo,
                                                                TransName = strTransDesc,
                                                                Details = strDetails,
                                                                TellerName = TellerName,
                                                                TellerAccountCode = SourceAccount.UserCode,
                                                                TransDate = strTodaysDate,
                                                                TransTime = strTimeToNow,
                                                                DebitAccount = SourceAccount.UserCode,
                                                                CreditAccount = SavingAccount.UserCode,
                                                                Amount = sMPAEntry.TransAmount,
                                                                DocNo = strDocNumber,
                                                                ID_Number = null,
                                                                ModuleName = _saccoSettings.ClassCode,
                                                                DebitAmount = 0,
                                                                CreditAmount = 0,
                                                                OldBal = 0,
                                                                NewBal = 0
                                                                ,ATPno = "",
                                                                Narration = strDetails
                                                                  };

                        ATellerTransaction.SaveAsNew(_mDAL, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode);
                    }
                    else if (sMPAEntry.BalType.ToLower() == strTransTypeWdr.ToLower())
                    {
                        //Make Loan Repayment
                        var iLoan = new LoanTypes();
                        // The loan type is found from the first character of BalCode, so "A123"
                        // looks up type "A". An empty BalCode makes Substring throw
                        // ArgumentOutOfRangeException.
                        LoanTypes Loan = iLoan.GetRecords(_mDAL, null, sMPAEntry.BalCode.Substring(0, 1), "").SingleOrDefault();
                        if (Loan == null)
                        {
                            throw new LantaBexException("Invalid Loan Record");
                        }

                        Account LoanAccount = new Account().GetAccount(_mDAL, Loan.LoanAccount, _saccoSettings.ClassCode);
                        if (LoanAccount == null)
                        {
                            throw new LantaBexException("Invalid Loan Account");
                        }

                        if (string.IsNullOrWhiteSpace(LoanAccount.UserCode))
                        {
                            throw new LantaBexException("Invalid Loan Account");
                        }

                        strDetails = Loan.LoanTypeName + " Paid Cash/Teller";

                        // Unlike the savings branch, the full BalCode is passed as the reference
                        // rather than a scheme code.
                        PostTransaction(strDBName, strPeriodCode, strPeriodName, SourceAccount, LoanAccount,
                            strTransName, strDocNumber,
                            sMPAEntry.TransAmount, TellerInfo.UserName, null, sMPAEntry.BalCode,
                            strDetails, null,
                            MemberInfo, null, BranchCode, null, "");

                        // Loan principal goes in the fourth numeric slot and passes the loan code
                        // instead of a scheme code.
                        PostMemberTransaction(strDBName, strPeriodCode, MemberInfo.EmployerCode, MemberInfo.PayrollNo, null, sMPAEntry.BalCode, strDocNumber, strEntryRecTransType, strDetails, 0, 0, 0, sMPAEntry.TransAmount, 0, 0, "");

                        string NewTellerEntryNo = new TellersManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GenerateNewTellerEntryNo(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, TellerName);
                        TellerTransaction ATellerTransaction = new TellerTransaction()
                                                                {EntryNumber = NewTellerEntryNo,
                                                                TransName = strTransDesc,
                                                                Details = strDetails,
                                                                TellerName = TellerName,
                                                                TellerAccountCode = SourceAccount.UserCode,
                                                                TransDate = strTodaysDate,
                                                                TransTime = strTimeToNow,
                                                                DebitAccount = SourceAccount.UserCode,
                                                                CreditAccount = LoanAccount.UserCode,
                                                                Amount = sMPAEntry.TransAmount,
                                                                DocNo = strDocNumber,
                                                                ID_Number = null,
                                                                ModuleName = _saccoSettings.ClassCode,
                                                                DebitAmount = 0,
                                                                CreditAmount = 0,
                                                                OldBal = 0,
                                                                NewBal = 0
                                                                ,ATPno = "",
                                                                Narration = strDetails
                                                                  };
                        ATellerTransaction.SaveAsNew(_mDAL, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode);
                    }
                    else if (sMPAEntry.BalType.ToLower() == strTransTypeInt.ToLower())
                    {
                        //Make Loan Interest Repayment
                        var iLoan = new LoanTypes();
                        // Uses the same first-character loan type lookup as principal, but credits
                        // the type's InterestAccount rather than its LoanAccount.
                        LoanTypes Loan = iLoan.GetRecords(_mDAL, null, sMPAEntry.BalCode.Substring(0, 1), "").SingleOrDefault();
                        if (Loan == null)
                        {
                            throw new LantaBexException("Invalid Loan Record");
                        }

                        Account LoanInterestAccount = new Account().GetAccount(_mDAL, Loan.InterestAccount, _saccoSettings.ClassCode);
                        if (LoanInterestAccount == null)
                        {
                            throw new LantaBexException("Invalid Interest Account");
                        }

                        if (string.IsNullOrWhiteSpace(LoanInterestAccount.UserCode))
                        {
                            throw new LantaBexException("Invalid Interest Account");
                        }
                        strDetails = "Int. on " + Loan.LoanTypeName + " Paid Cash/Teller";

                        PostTransaction(strDBName, strPeriodCode, strPeriodName, SourceAccount, LoanInterestAccount,
                            strTransName, strDocNumber,
                            sMPAEntry.TransAmount, TellerInfo.UserName, null, sMPAEntry.BalCode,
                            strDetails, null,
                            MemberInfo, null, BranchCode, null, "");

                        // Interest goes in the last numeric slot, which keeps it apart from
                        // principal on the same loan code.
                        PostMemberTransaction(strDBName, strPeriodCode, MemberInfo.EmployerCode, MemberInfo.PayrollNo, null, sMPAEntry.BalCode, strDocNumber, strEntryRecTransType, strDetails, 0, 0, 0, 0, 0, sMPAEntry.TransAmount, "");

                        string NewTellerEntryNo = new TellersManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GenerateNewTellerEntryNo(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, TellerName);
                        TellerTransaction ATellerTransaction = new TellerTransaction()
                                                                {EntryNumber = NewTellerEntryNo,
                                                                TransName = strTransDesc,
                                                                Details = strDetails,
                                                                TellerName = TellerName,
                                                                TellerAccountCode = SourceAccount.UserCode,
                                                                TransDate = strTodaysDate,
                                                                TransTime = strTimeToNow,
                                                                DebitAccount = SourceAccount.UserCode,
                                                                CreditAccount = LoanInterestAccount.UserCode,
                                                                Amount = sMPAEntry.TransAmount,
                                                                DocNo = strDocNumber,
                                                                ID_Number = null,
                                                                ModuleName = _saccoSettings.ClassCode,
                                                                DebitAmount = 0,
                                                                CreditAmount = 0,
                                                                OldBal = 0,
                                                                NewBal = 0
                                                                ,ATPno = "",
                                                                Narration = strDetails
                                                                  };
                        ATellerTransaction.SaveAsNew(_mDAL, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode);
                    }
                    else if (sMPAEntry.BalType.ToLower() == strTransTypeOth.ToLower())
                    {
                        //Make Miscellenous Transaction
                        strDetails = PostEntries[i].BalName + " Paid Cash/Teller";

                        Account HeadOfficeAccount = new Account().GetAccount(_mDAL, PostEntries[i].BalCode, _saccoSettings.ClassCode);
                        if (HeadOfficeAccount == null)
                        {
                            throw new LantaBexException("Invalid Credit Account");
                        }

                        if (string.IsNullOrWhiteSpace(HeadOfficeAccount.UserCode))
                        {
                            throw new LantaBexException("Invalid Credit Account");
                        }

                        if (IsLoanControlAccount(HeadOfficeAccount.UserCode))
                        {
                            throw new LantaBexException("Cannot post to a control account");
                        }

                        if (IsLoanInterestControlAccount(HeadOfficeAccount.UserCode))
                        {
                            throw new LantaBexException("Cannot post to a control account");
                        }

                        if (IsSchemeControlAccount(HeadOfficeAccount.UserCode))
                        {
                            throw new LantaBexException("Cannot post to a control account");
                        }

                        // This branch passes the current user-format date where the other branches
                        // pass null, and it posts no member transaction.
                        PostTransaction(strDBName, strPeriodCode, strPeriodName, SourceAccount,
                            HeadOfficeAccount, strTransName, strDocNumber, sMPAEntry.TransAmount,
                            TellerInfo.UserName, null, null, strDetails, null,
                            MemberInfo, _saccoSettings.DefaultCurrDateInUserFormat, BranchCode, null, "");

                        string NewTellerEntryNo = new TellersManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GenerateNewTellerEntryNo(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, TellerName);
                        TellerTransaction ATellerTransaction = new TellerTransaction()
                                                                {EntryNumber = NewTellerEntryNo,
                                                                TransName = strTransDesc,
                                                                Details = strDetails,
                                                                TellerName = TellerName,
                                                                TellerAccountCode = SourceAccount.UserCode,
                                                                TransDate = strTodaysDate,
                                                                TransTime = strTimeToNow,
                                                                DebitAccount = SourceAccount.UserCode,
                                                                CreditAccount = HeadOfficeAccount.UserCode,
                                                                Amount = sMPAEntry.TransAmount,
                                                                DocNo = strDocNumber,
                                                                ID_Number = null,
                                                                ModuleName = _saccoSettings.ClassCode,
                                                                DebitAmount = 0,
                                                                CreditAmount = 0,
                                                                OldBal = 0,
                                                                NewBal = 0
                                                                ,ATPno = "",
                                                                Narration = strDetails
                                                                  };
                        ATellerTransaction.SaveAsNew(_mDAL, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode);
                    }
                    else
                    {
                        throw new LantaBexException("One of the provided Transaction code is not recognized");
                    }
                }
                else
                {
                    throw new LantaBexException("Cannot post negative amount");
                }
            }
            // Runs once per receipt, after all entries are posted, so DocLastValue rises by one
            // however many entries were posted. The teller name is passed through
            // Utils.ReplaceChars before being concatenated into the SQL.
            _mDAL.ExecuteQuery("UPDATE Main.Cashiers SET DocLastValue=DocLastValue+1 WHERE UserName='" + Utils.ReplaceChars(TellerName) + "'");

            // Both limits are checked only after every entry is posted, so they see the balance
            // including this receipt. For example, a balance read as 103000 with MaxFloat 100000
            // throws at the second check.
            if (GetAccountBalance(SourceAccount.UserCode) < 0)
            {
                throw new LantaBexException("Transaction will result to negative Teller Balance");
            }
            if (GetAccountBalance(SourceAccount.UserCode) > System.Convert.ToDecimal(TellerInfo.MaxFloat))
            {
                throw new LantaBexException("Teller Balance will be more than the Maximim float level");
            }
            // The slip is read back from the database by document number and strTransDesc, so it
            // reflects the teller rows saved in the loop.
            return new DBDataHelper(_mDAL, _saccoSettings).GetTellerTransactionSlip(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode,
                               strDocNumber, strTransDesc);
        }

        /// <summary>
        /// Builds prefix-user-timestamp numbers. The user's UsrId is left-padded with zeros to
        /// three characters, and the timestamp is the database NOW() as yymmddHHii. For prefix
        /// "EOD" and UsrId 7 the result is "EOD-007-" followed by ten digits. Two calls for the
        /// same user within the same minute return the same number.
        /// </summary>
        public string GenerateTellersMiscDocNo(string strPrefixDocNo, string strUserName)
        {
            // In MySQL, REPEAT with a zero or negative count yields an empty string, so a UsrId of
            // three or more characters is used unpadded.
            string strSQL = "SELECT CAST(CONCAT(REPEAT('0',3 - LENGTH(UsrId)),UsrId) AS CHAR) AS UsrCD,";
            strSQL += "CAST(DATE_FORMAT(NOW(),'%y%m%d%H%i') AS CHAR) AS DCNO ";
            strSQL += "FROM Main.UManUsers ";
            strSQL += "WHERE UserName = '" + Utils.ReplaceChars(strUserName) + "' ";
            strSQL += "AND ModuleName = '" + Utils.ReplaceChars(_saccoSettings.ClassCode) + "'";

            using (DataTable dt = _mDAL.GetRecordsAsDataTable(strSQL))
            {
                // No matching user for the current module raises an exception rather than
                // returning a partial number.
                if (dt.Rows.Count == 0)
                {
                    throw new LantaBexException("Failed to Auto Generate Doc Number. Invalid User/ModuleName");
                }

                DataRow dr = dt.Rows[0];
                // NULL columns are replaced with fixed fallback strings, so the method still
                // returns a number when either column is NULL.
                string strUsrCD = System.Convert.ToString(((DBNull.Value.Equals(dr["UsrCD"]) == true) ? "999" : dr["UsrCD"]));
                string strDCNO = System.Convert.ToString(((DBNull.Value.Equals(dr["DCNO"]) == true) ? "00000000" : dr["DCNO"]));

                return (strPrefixDocNo + "-" + strUsrCD + "-" + strDCNO);
            }
        }

        /// <summary>
        /// Reconciles one teller's cash for one date. The poster must be a different user, and an
        /// unposted reconciliation record must exist for that date. System cash is compared with
        /// the counted denominations; the difference goes to the shortage or surplus account, and
        /// the counted cash moves to treasury. The reconciliation record is then marked posted and
        /// one coinage row is saved per denomination counted.
        /// </summary>
        public TellerEODReport PostTellerEOD(string DBName, string PeriodCode, Teller teller, string EODDateInUser,
                                             string PostUser, List<Denominations> EODDenomination, string BranchCode)
        {
            TellerEODReport eodReport = new TellerEODReport();
            // The MySQL-format date drives ledger postings and balance queries. The user-format
            // EODDateInUser is what the totals and reconciliation lookups receive.
            string strEODDateInMySQL = Utils.ConvertUserDateToMySQL(EODDateInUser);

            //Declare EOD variables
            decimal TotalPayments;
            TotalPayments = 0;
            decimal TotalReceipts;
            TotalReceipts = 0;
            decimal ActualCIH;
            ActualCIH = 0;
            decimal OpeningBalance;
            OpeningBalance = 0;
            decimal ClosingBalance;
            ClosingBalance = 0;
            decimal diffAmount;
            diffAmount = 0;

            if (teller == null)
            {
                throw new LantaBexException("Invalid Teller Account");
            }
            if (string.IsNullOrWhiteSpace(teller.AccountCode))
            {
                throw new LantaBexException("Invalid Teller Account");
            }

            Account TellerAccount = new Account().GetAccount(_mDAL, teller.AccountCode, _saccoSettings.ClassCode);

            // The comparison ignores case, so "Teller1" cannot post the end of day for "TELLER1".
            if (Utils.EqualsIgnoreCase(teller.UserName, PostUser))
            {
                throw new LantaBexException("Cannot Post your own end of day!!");
            }

            // Payment and receipt totals are fetched only to be stored on the reconciliation
            // record; they do not enter the cash comparison.
            new TellersManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GetTellerTotalPaymentsAndReceipts(DBName, PeriodCode, teller, EODDateInUser, out TotalPayments, out TotalReceipts);

            // Only a record still flagged "NO" for this teller, account, period and date matches.
            // Once posted, it stops matching, which blocks a second posting for the same date.
            EODTellerReconciliation eodReconRecord = new EODTellerReconciliation().GetRecords(_mDAL, DBName, teller.AccountCode, _saccoSettings.ClassCode, PeriodCode, EODDateInUser, teller.UserName, "NO").SingleOrDefault();

            if (eodReconRecord == null)
            {
                throw new LantaBexException("EOD Record not found/Already posted. Check if EOD exist for the date supplied");
            }

            // Only ClosingBalance is used, and only when the EOD date is not today.
            GetAccountBalanceAsAtDate(TellerAccount, DBName, PeriodCode, strEODDateInMySQL, out OpeningBalance, out ClosingBalance);

            decimal SystemCIH;
            SystemCIH = 0;
            // For today the live account balance is used. For an earlier date, the closing balance
            // includes every transaction dated on or before that day.
            if (Utils.EqualsIgnoreCase(strEODDateInMySQL, _serverDateTime.DateInMySQLFormat))
            {
                SystemCIH = GetAccountBalance(TellerAccount.UserCode);
            }
            else
            {
                SystemCIH = ClosingBalance;
            }

            // Each count and amount must be a non-negative decimal, and each count must be whole.
            // A count of "3" with an amount of "1000" adds 3000 to ActualCIH.
            foreach (Denominations a in EODDenomination)
            {
                if (Utils.IsPositiveDecimalOrZero(a.DenominationCount) == false)
                {
                    throw new LantaBexException("Invalid Denomination Count " + a.DenominationCount);
                }

                if (Utils.IsPositiveDecimalOrZero(a.DenominationAmount) == false)
                {
                    throw new LantaBexException("Invalid Denomination Amount " + a.DenominationAmount);
                }

                // "3.0" is rejected here even though its value is whole. ".5" has its dot at index
                // 0, so it passes this check and is left to AmountHasDecimals.
                if (a.DenominationCount.IndexOf(".") > 0)
                {
                    throw new LantaBexException("Denomination Count (" + a.DenominationCount + ") must be a whole number");
                }

                if (Utils.AmountHasDecimals(System.Convert.ToDecimal(a.DenominationCount)))
                {
                    throw new LantaBexException("Denomination Count must be a whole number");
                }

                decimal dMultiplier = System.Convert.ToDecimal(a.DenominationCount);
                ActualCIH = ActualCIH + (dMultiplier * System.Convert.ToDecimal(a.DenominationAmount));
            }

            if (ActualCIH < 0)
            {
                throw new LantaBexException("Total EOD from coinage cannot be less than zero!");
            }

            // A positive difference is a shortage and a negative one a surplus. With system 50000
            // and counted 48500, diff is 1500: the shortage account is first and the teller
            // account second for 1500. With 51000 counted, diff is -1000: the teller is first and
            // surplus second for 1000. When the two are equal, nothing is posted for the
            // difference.
            diffAmount = (SystemCIH - ActualCIH);
            string strPeriodName = GetPeriodNameFromDB(DBName, PeriodCode, _saccoSettings.ClassCode);
            // One document number covers the difference posting, the treasury sweep and every
            // coinage row. The ledger narration is "EOD" followed by that number.
            string strGeneratedDocNo = GenerateTellersMiscDocNo("EOD", teller.UserName);

            if (diffAmount > 0)
            {
                Account ShortAccount = new Account().GetAccount(_mDAL, teller.ShortageAccount, _saccoSettings.ClassCode);
                PostTransaction(DBName, PeriodCode, strPeriodName, ShortAccount, TellerAccount, "End Of Day", strGeneratedDocNo, Math.Abs(diffAmount), PostUser, null,
                                null, "EOD" + strGeneratedDocNo, null, null, strEODDateInMySQL, BranchCode, null, "");
            }
            else if (diffAmount < 0)
            {
                Account SurplusAccount = new Account().GetAccount(_mDAL, teller.SurplusAccount, _saccoSettings.ClassCode);
                PostTransaction(DBName, PeriodCode, strPeriodName, TellerAccount, SurplusAccount, "End Of Day", strGeneratedDocNo, Math.Abs(diffAmount), PostUser, null,
                                null, "EOD" + strGeneratedDocNo, null, null, strEODDateInMySQL, BranchCode, null, "");
            }

            // The counted cash is posted with treasury first and the teller account second. A
            // count totalling zero posts no sweep.
            if (ActualCIH > 0)
            {
                Account TreasuryAccount = new Account().GetAccount(_mDAL, teller.TreasuryAccount, _saccoSettings.ClassCode);
                PostTransaction(DBName, PeriodCode, strPeriodName, TreasuryAccount, TellerAccount, "End Of Day", strGeneratedDocNo, ActualCIH, PostUser, null,
                                null, "EOD" + strGeneratedDocNo, null, null, strEODDateInMySQL, BranchCode, null, "");
            }
            else if (ActualCIH < 0)
            {
                throw new LantaBexException("Amount cannot be less than zero");
            }

            // Setting Posted to "YES" is what keeps the "NO" lookup above from matching this date
            // again.
            eodReconRecord.SystemCIH = SystemCIH;
            eodReconRecord.ShortageAccCode = teller.ShortageAccount;
            eodReconRecord.SurplusAccCode = teller.SurplusAccount;
            eodReconRecord.TotalPayments = TotalPayments;
            eodReconRecord.TotalReceipts = TotalReceipts;
            eodReconRecord.ActualCIH = ActualCIH;
            eodReconRecord.DocNo = strGeneratedDocNo;
            eodReconRecord.Posted = "YES".ToUpper();
            eodReconRecord.PostedBy = PostUser;
            eodReconRecord.Difference = diffAmount;
            // EOD_Date goes through ConvertUserDateToMySQL before the save. The save itself is
            // keyed by teller account, module and the MySQL-format EOD date.
            eodReconRecord.EOD_Date = Utils.ConvertUserDateToMySQL(eodReconRecord.EOD_Date);

            eodReconRecord.SaveAsEdit(_mDAL, DBName, teller.AccountCode, _saccoSettings.ClassCode, strEODDateInMySQL);

            // Coinage rows are written only for denominations with a count above zero. The count
            // converts to Int32 without loss because it was validated as whole above.
            foreach (Denominations a in EODDenomination)
            {
                decimal dienominationCount = System.Convert.ToDecimal(a.DenominationCount);
                if (dienominationCount > 0)
                {
                    Coinage coinage = new Coinage();
                    coinage.TransDescription = "EOD_Reconciliation";
                    coinage.CoinDate = strEODDateInMySQL;
                    coinage.TellerName = teller.UserName;
                    coinage.DocNo = strGeneratedDocNo;
                    coinage.Denomination = System.Convert.ToDecimal(a.DenominationAmount);
                    coinage.DenominationCount = System.Convert.ToInt32(a.DenominationCount);
                    coinage.BadCoinage = 0;
                    coinage.SaveAsNew(_mDAL, DBName);
                }
            }

            return eodReport;
        }

        /// <summary>
        /// Sums Debit minus Credit over both the Transactions and OtherTransactions tables for the
        /// period, for the account's SysCode. Opening covers days strictly before DateInMySQL, and
        /// closing covers days up to and including it. With 1000 debited before the date and 300
        /// credited on it, opening is 1000 and closing is 700. Accounts carrying credit balances
        /// come out negative.
        /// </summary>
        public void GetAccountBalanceAsAtDate(Account account, string DBName, string PeriodCode, string DateInMySQL, out decimal OpeningBalance, out decimal ClosingBalance)
        {
            OpeningBalance = 0;
            ClosingBalance = 0;

            string strSQL = "";

            // The two halves each fill one column and put zero in the other. The outer query then
            // sums them into a single row holding both figures.
            strSQL = "SELECT SUM(Debit-Credit) AS OpeningBalance,0 AS ClosingBalance FROM (";
            // Table names are built by appending PeriodCode to the DBName schema. These two values
            // are concatenated as given; only the SysCode and date literals pass through
            // ReplaceChars.
            strSQL += "SELECT Debit,Credit FROM " + DBName + ".Transactions" + PeriodCode + " ";
            strSQL += "WHERE SysCode='" + Utils.ReplaceChars(account.AccountSysCode) + "' ";
            strSQL += "AND Day < '" + Utils.ReplaceChars(DateInMySQL) + "' ";
            strSQL += "UNION ALL ";
            strSQL += "SELECT Debit,Credit FROM " + DBName + ".OtherTransactions" + PeriodCode + " ";
            strSQL += "WHERE SysCode='" + Utils.ReplaceChars(account.AccountSysCode) + "' ";
            strSQL += "AND Day < '" + Utils.ReplaceChars(DateInMySQL) + "' ";
            strSQL += ") F ";
            strSQL += "UNION ALL ";

            strSQL += "SELECT 0 AS OpeningBalance,SUM(Debit-Credit) AS ClosingBalance FROM (";
            strSQL += "SELECT Debit,Credit FROM " + DBName + ".Transactions" + PeriodCode + " ";
            strSQL += "WHERE SysCode='" + Utils.ReplaceChars(account.AccountSysCode) + "' ";
            strSQL += "AND Day <= '" + Utils.ReplaceChars(DateInMySQL) + "' ";
            strSQL += "UNION ALL ";
            strSQL += "SELECT Debit,Credit FROM " + DBName + ".OtherTransactions" + PeriodCode + " ";
            strSQL += "WHERE SysCode='" + Utils.ReplaceChars(account.AccountSysCode) + "' ";
            strSQL += "AND Day <= '" + Utils.ReplaceChars(DateInMySQL) + "' ";
            strSQL += ") G ";

            strSQL = "SELECT SUM(OpeningBalance) AS OpeningBalance,SUM(ClosingBalance) AS ClosingBalance FROM (" + strSQL + ") W ";

            using (DataTable dt = _mDAL.GetRecordsAsDataTable(strSQL))
            {
                // SUM over no matching rows yields NULL, which is mapped to zero below. An account
                // with no activity therefore reports 0 for both balances.
                if (dt.Rows.Count > 0)
                {
                    OpeningBalance = System.Convert.ToDecimal(((DBNull.Value.Equals(dt.Rows[0]["OpeningBalance"]) == true) ? 0 : dt.Rows[0]["OpeningBalance"]));
                    ClosingBalance = System.Convert.ToDecimal(((DBNull.Value.Equals(dt.Rows[0]["ClosingBalance"]) == true) ? 0 : dt.Rows[0]["ClosingBalance"]));
                }
            }
        }
    }// CLASS
}
