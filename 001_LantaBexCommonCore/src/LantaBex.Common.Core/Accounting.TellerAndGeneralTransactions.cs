/*
 * Posts teller cash withdrawals and deposits against a member's savings or current account, posts
 * general transaction documents, and looks up accounts in Main.AccountsList. PostTellerTransaction
 * validates the teller, contra and customer accounts. It then passes the main entry to
 * PostTransaction, posts each service charge plus excise duty on income-account charges, and
 * writes TellerTransaction rows. Only after all of that does it check the teller and customer
 * balances. General transactions are summarised per document with grouped SQL, and each unposted
 * row is sent to PostTransaction and PostMemberTransaction before being marked posted. Every
 * method shares the class's _mDAL data access object and _saccoSettings, and most of them build
 * SQL text with values passed through Utils.ReplaceChars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        #region Tellers General Transactions
        /// <summary>
        /// Validates the request, posts the cash entry, posts the charges, saves teller records,
        /// and then enforces balance limits on the balances as they stand after the postings. It
        /// throws LantaBexException on any rule failure, including after postings have already been
        /// made. It returns header data for the receipt: type, database, period, document number,
        /// date and amount.
        /// </summary>
        public TellerTransactionResult PostTellerTransaction(string TransactionType, decimal TransactionAmount, string ATPNo, string Description, string AccountNo, string TellerName, List<TransactionChargeDetail> ChargesList, string BranchCode)
        {
            // These are assigned only in the withdrawal or deposit branch; any other
            // TransactionType throws before they are read.
            Account AccountDebited, AccountCredited;
            bool CustomerPresent = false;
            string TransNarration = "";
            // Set to true on the withdrawal path and false on the deposit path. It decides whether
            // the computed new balance subtracts or adds the amount, whether the customer balance
            // checks run, and which last-activity date is stamped.
            bool CreditContraAccount = true;
            string CompMessage = "";
            TellerTransactionResult Results = new TellerTransactionResult();

            // Zero and negative amounts are both rejected.
            if (TransactionAmount <= 0)
                throw new LantaBexException("Invalid Amount " + TransactionAmount);

            if (string.IsNullOrWhiteSpace(AccountNo))
                throw new LantaBexException("Invalid Contra Account");

            if (string.IsNullOrWhiteSpace(TellerName))
                throw new LantaBexException("Invalid Teller Account");

            // SingleOrDefault gives null when the teller has no record, and it throws if more than
            // one record matches the name.
            Teller Tell = (from e in new Teller().GetRecords(_mDAL, TellerName) select e).SingleOrDefault();
            if (Tell == null)
                throw new LantaBexException("Invalid Teller Account");

            if (string.IsNullOrWhiteSpace(Tell.AccountCode))
                throw new LantaBexException("Invalid Teller Account");

            // The teller must own a ledger account in the current class code, and that account
            // needs a non-blank UserCode.
            Account TellAcc = new Account().GetAccount(_mDAL, Tell.AccountCode, _saccoSettings.ClassCode);
            if (TellAcc == null)
                throw new LantaBexException("Invalid Teller Account");

            if (string.IsNullOrWhiteSpace(TellAcc.UserCode))
                throw new LantaBexException("Invalid Teller Account");

            Account ContraAcc = new Account().GetAccount(_mDAL, AccountNo, _saccoSettings.ClassCode);
            if (ContraAcc == null)
                throw new LantaBexException("Invalid Account " + AccountNo);

            if (string.IsNullOrWhiteSpace(ContraAcc.UserCode))
                throw new LantaBexException("Invalid Account " + AccountNo);

            // The customer account is looked up by the same AccountNo as the contra account; a
            // null result is rejected further down.
            MemberAccount CustAcc = (from e in new MemberAccount(_saccoSettings).GetRecords(_mDAL, AccountNo) select e).SingleOrDefault();

            if (!TellAcc.Transacting || !TellAcc.Active)
                throw new LantaBexException("Teller account is not active/transacting");

            if (!ContraAcc.Transacting || !ContraAcc.Active)
                throw new LantaBexException("Contra account " + ContraAcc.UserCode + " is not active/transacting");

            //Block Control Accounts
            if (IsLoanControlAccount(ContraAcc.UserCode))
                throw new LantaBexException("Cannot post to a control account");

            if (IsLoanInterestControlAccount(ContraAcc.UserCode))
                throw new LantaBexException("Cannot post to a control account");

            if (IsSchemeControlAccount(ContraAcc.UserCode))
                throw new LantaBexException("Cannot post to a control account");

            //Generate Teller Transaction Number
            string TransDate = _serverDateTime.DateInUserFormat;
            string timeval = _serverDateTime.TimeInMySQLFormat;
            string NDate = _serverDateTime.DateInMySQLFormat;
            // One entry number is shared by the main teller row and every charge row saved below.
            string ref_no = new TellersManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GenerateNewTellerEntryNo(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, TellerName);
            // The balance is read before anything is posted, so it serves as OldBal on the main
            // teller row.
            decimal _originalBalance = GetAccountBalance(AccountNo);

            // The document number also ties the main posting and all charge postings together, and
            // it appears in the narration.
            string DocNo = new TellersManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GenerateNewTellerDocumentNumber(Tell);

            if (CustAcc != null)
            {
                if (string.IsNullOrWhiteSpace(CustAcc.AccountNo))
                    throw new LantaBexException("Invalid Customer Account");

                if (!CustAcc.IsSavingsAccount)
                    throw new LantaBexException("Customer Account must be a saving/current account");

                CustomerPresent = true;

                // Suspended, closed and dormant each get their own message; any status other than
                // active is then rejected.
                if (Utils.EqualsIgnoreCase(CustAcc.Status, Utils.MemberAccountStatus_Suspended))
                    throw new LantaBexException("Customer Account is Suspended");

                if (Utils.EqualsIgnoreCase(CustAcc.Status, Utils.MemberAccountStatus_Closed))
                    throw new LantaBexException("Customer Account is Closed");

                if (Utils.EqualsIgnoreCase(CustAcc.Status, Utils.MemberAccountStatus_Dormant))
                    throw new LantaBexException("Customer Account is Dormant");

                if (!Utils.EqualsIgnoreCase(CustAcc.Status, Utils.MemberAccountStatus_Active))
                    throw new LantaBexException("Customer Account Status is invalid/unknown");

            }
            else
            {
                throw new LantaBexException("Invalid Customer Account");
            }

            // Withdrawal debits the customer account and credits the teller's cash account;
            // deposit does the reverse. The comparison ignores case.
            if (Utils.EqualsIgnoreCase(TransactionType, TellerCashTransactionTypes.CASH_WITHDRAWAL))
            {
                TransNarration = "Cash Withdrawal - " + DocNo + (string.IsNullOrWhiteSpace(Description) ? "" : (" : " + Description));
                CompMessage = "Cash Withdrawal";

                CreditContraAccount = true;

                AccountDebited = ContraAcc;
                AccountCredited = TellAcc;

            }
            else if (Utils.EqualsIgnoreCase(TransactionType, TellerCashTransactionTypes.CASH_DEPOSIT))
            {
                TransNarration = "Cash Deposit - " + DocNo + (string.IsNullOrWhiteSpace(Description) ? "" : (" : " + Description));
                CompMessage = "Cash Deposit";

                CreditContraAccount = false;

                AccountDebited = TellAcc;
                AccountCredited = ContraAcc;
            }
            else
            {
                throw new LantaBexException("Invalid Transaction Type");
            }

            Results.TransType = CompMessage;
            Results.DBName = _saccoSettings.LatestDB;
            Results.PeriodCode = _saccoSettings.LatestPeriodCode;
            Results.DocNo = DocNo;
            Results.TransDate = TransDate;
            Results.TransAmount = TransactionAmount;

            // The main entry always goes to the latest database and period in the settings,
            // whatever date the teller chose.
            this.PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName,
                AccountDebited, AccountCredited, CompMessage, DocNo,
                TransactionAmount, TellerName, null, null,
                TransNarration, null, null,
                TransDate, BranchCode, null, "");

            // This holds the charges that will actually be posted: the positive caller charges,
            // plus a generated excise-duty line placed after each one that qualifies.
            List<TransactionChargeDetail> _charges = new List<TransactionChargeDetail>();

            // Apply excise duty : this applies for everything that is being transacted on the charge list
            // Not every transaction incurs excise duty
            ExciseDutySettings settings = (from s in new ExciseDutySettings().GetRecords(_mDAL) select s).SingleOrDefault();
            // With no settings row the rate is 0, so no excise duty is ever added.
            decimal exciseDutyRate = settings != null ? Convert.ToDecimal(settings.ExciseDutyRate) : 0;

            decimal chargesTotal = 0;

            // Add all Transaction charges to the charge list
            foreach (TransactionChargeDetail item in ChargesList)
            {
                // Negative charges abort the transaction, zero charges are skipped silently, and
                // positive charges are added to the total and queued.
                if (item.Amount < 0)
                {
                    throw new LantaBexException("Charges cannot be less than zero");
                }
                else if (item.Amount > 0)
                {
                    chargesTotal += item.Amount;

                    if (Utils.StringIsNullOrWhiteSpace(item.Description))
                    {
                        throw new LantaBexException("Charge Description is required for " + item.AccountNo);
                    }
                    // Add Service Charge
                    _charges.Add(item);

                    // Add Excise duty for hte above service charge
                    // Excise duty is only calculated for revenue accounts
                    if (settings != null && exciseDutyRate > 0 && new Account().GetAccount(_mDAL, item.AccountNo, _saccoSettings.ClassCode).IsIncomeAccount)
                    {
                        // The rate is a percentage. For example, a rate of 20 on a charge of 50
                        // gives 20 * 50 / 100 = 10, which is credited to the configured
                        // excise-duty account.
                        decimal exDuty = exciseDutyRate * Convert.ToDecimal(item.Amount) / 100;

                        if (exDuty > 0)
                        {
                            chargesTotal += exDuty;
                            _charges.Add(new TransactionChargeDetail
                            {
                                AccountNo = settings.ExciseDutyAccount,
                                AccountName = "",
                                Description = "Excise Duty on " + item.Description,
                                Amount = exDuty
                            });
                        }
                    }
                }
            }

            // This is an estimate for the teller row. With an opening balance of 1000, a
            // withdrawal of 200 and charges of 10 plus 2 excise duty, it is 1000 - 200 - 12 = 788.
            // A deposit of 200 with the same charges gives 1000 + 200 - 12 = 1188.
            decimal _newbalance = 0;
            if (CreditContraAccount)
            {
                _newbalance = _originalBalance - TransactionAmount - chargesTotal;
            }
            else if (!CreditContraAccount)
            {
                _newbalance = _originalBalance + TransactionAmount - chargesTotal;
            }

            // Save Teller Cash Transaction
            TellerTransaction TTS = new TellerTransaction
            {
                EntryNumber = ref_no,
                TransName = CompMessage,
                Details = CompMessage,
                TellerName = TellerName,
                TellerAccountCode = TellAcc.UserCode,
                TransDate = NDate,
                TransTime = timeval,
                DebitAccount = AccountDebited.UserCode,
                CreditAccount = AccountCredited.UserCode,
                Amount = TransactionAmount,
                DocNo = DocNo,
                ID_Number = null,
                ModuleName = _saccoSettings.ClassCode,
                DebitAmount = 0.0M,
                CreditAmount = 0.0M,
                OldBal = _originalBalance,
                NewBal = _newbalance,
                ATPno = ATPNo,
                Narration = Description,
            };

            // The main teller record is saved before the charges are processed, so a charge
            // failure below comes after it has been written.
            TTS.SaveAsNew(_mDAL, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode);


            // Every charge debits the customer account and credits the charge account, for
            // deposits and withdrawals alike. Each charge account is checked here, at posting
            // time, not up front.
            foreach (TransactionChargeDetail item in _charges)
            {
                Account _chargeAcc = new Account().GetAccount(_mDAL, item.AccountNo, _saccoSettings.ClassCode);

                if (_chargeAcc == null)
                {
                    throw new LantaBexException("Error processing charges. Account " + item.AccountNo + " is not active/transacting");
                }

                if (string.IsNullOrWhiteSpace(_chargeAcc.UserCode))
                {
                    throw new LantaBexException("Error processing charges. Account " + _chargeAcc.UserCode + " is not active/transacting");
                }

                if (!_chargeAcc.Transacting || !_chargeAcc.Active)
                {
                    throw new LantaBexException("Error processing charges. Account " + _chargeAcc.UserCode + " is not active/transacting");
                }

                // The description of each charge becomes its narration, and the transaction name
                // gets a " Charges" suffix.
                PostTransaction(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, ContraAcc, _chargeAcc,
                    CompMessage + " Charges", DocNo, Convert.ToDecimal(item.Amount),
                    TellerName, null, null,
                    item.Description, null, null,
                    TransDate, BranchCode, null, "");

                // Save Teller Cash Transaction
                new TellerTransaction
                {
                    EntryNumber = ref_no,
                    TransName = CompMessage,
                    Details = item.Description,
                    TellerName = TellerName,
                    TellerAccountCode = TellAcc.UserCode,
                    TransDate = NDate,
                    TransTime = timeval,
                    DebitAccount = ContraAcc.UserCode,
                    CreditAccount = _chargeAcc.UserCode,
                    Amount = Convert.ToDecimal(item.Amount),
                    DocNo = DocNo,
                    ID_Number = null,
                    ModuleName = _saccoSettings.ClassCode,
                    DebitAmount = 0.0M,
                    CreditAmount = 0.0M,
                    OldBal = 0.0M,
                    NewBal = 0.0M,
                    ATPno = ATPNo,
                    Narration = Description,
                }.SaveAsNew(_mDAL, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode);
            }


            // These checks read the teller's ledger balance after all postings. It must stay
            // between zero and the teller's MaxFloat, inclusive.
            if (GetAccountBalance(TellAcc.UserCode) < 0)
            {
                throw new LantaBexException("Transaction will result to negative Teller Balance");
            }

            if (GetAccountBalance(TellAcc.UserCode) > Convert.ToDecimal(Tell.MaxFloat))
            {
                throw new LantaBexException("Teller Balance will be more than the Maximim float level");
            }

            // The estimate is replaced by the actual ledger balance of the contra account after
            // posting.
            _newbalance = GetAccountBalance(ContraAcc.UserCode);

            if (CustomerPresent)
            {//Only check balances for Customer accounts

                // Only withdrawals are checked. Both the available balance from
                // MembersAccountsManager and the ledger balance must be zero or more.
                if (CreditContraAccount)
                {
                    decimal _cus_availbBalance = new MembersAccountsManager(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods).GetCustomerAccAvailableBalance(ContraAcc.UserCode);
                    if (_cus_availbBalance < 0)
                        throw new LantaBexException("Transaction will result to customers account balance being negative");

                    if (_newbalance < 0)
                        throw new LantaBexException("Transaction will result to customers account balance being negative");
                }

            }

            // The teller's DocLastValue counter in Main.Cashiers is advanced only once every
            // posting and check above has passed.
            _mDAL.ExecuteQuery("UPDATE Main.Cashiers SET DocLastValue=DocLastValue+1 WHERE UserName='" + Utils.ReplaceChars(TellerName) + "'");

            // A withdrawal stamps the last-withdrawal date and a deposit stamps the last-deposit
            // date, using the server date in MySQL format.
            if (CreditContraAccount && CustomerPresent)
            {
                _mDAL.ExecuteQuery("UPDATE Main.MembersAccounts SET DateOfLastWithdrawal='" + NDate + "' WHERE AccountNo='" + Utils.ReplaceChars(AccountNo) + "'");
            }
            else if (!CreditContraAccount && CustomerPresent)
            {
                _mDAL.ExecuteQuery("UPDATE Main.MembersAccounts SET DateOfLastDeposit='" + NDate + "' WHERE AccountNo='" + Utils.ReplaceChars(AccountNo) + "'");
            }

            return Results;
        }
        #endregion

        #region General Transactions
        /// <summary>
        /// Returns one row per document from DBName.GeneralTransactions, with the amounts summed
        /// and the lines counted, joined to the branch name and ordered by RefID. Blank filters are
        /// ignored.
        /// </summary>
        public DataTable GetGeneralTransactionsSummary(string DBName, string PeriodCode, string PostedStatus, string DocumentType, string BranchCode)
        {
            const string OrderBy = "ORDER BY A.RefID ASC ";

            // Dates are formatted as dd/mm/yyyy strings in SQL, so the callers receive text rather
            // than date values.
            string QRY = "SELECT DocumentType,DocumentNo,CAST(DATE_FORMAT(DateIn,'%d/%m/%Y') AS CHAR) AS DateIn,PeriodCode,"
                + "SUM(Amount) AS Amount,COUNT(*) AS TransCount,AppraisalUser,Status,Posted,"
                + "A.BranchCode,PostUser,CAST(DATE_FORMAT(PostDate,'%d/%m/%Y') AS CHAR) AS PostDate,B.BranchName FROM " + DBName + ".GeneralTransactions A LEFT JOIN "
                + "Main.Branches B ON A.BranchCode=B.BranchCode WHERE RefID IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(PeriodCode))
            {
                QRY += " AND PeriodCode='" + Utils.ReplaceChars(PeriodCode) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(DocumentType))
            {
                QRY += " AND DocumentType='" + Utils.ReplaceChars(DocumentType) + "' ";
            }

            // The branch filter is skipped only for null or empty values, so a whitespace-only
            // code still filters.
            if (!string.IsNullOrEmpty(BranchCode))
            {
                // Include BranchCode
                QRY += " AND A.BranchCode='" + Utils.ReplaceChars(BranchCode) + "' ";
            }

            // Only "POSTED" (Posted='Y') and "UNPOSTED" (Posted='N') are recognised, ignoring
            // case; any other value adds no filter.
            if (!Utils.StringIsNullOrWhiteSpace(PostedStatus))
            {
                if (Utils.EqualsIgnoreCase(PostedStatus, "POSTED"))
                {
                    QRY += " AND A.Posted='Y'";
                }

                if (Utils.EqualsIgnoreCase(PostedStatus, "UNPOSTED"))
                {
                    QRY += " AND A.Posted='N'";
                }
            }

            QRY += " GROUP BY A.DocumentType,A.DocumentNo,A.PeriodCode,A.AppraisalUser,A.Status,A.Posted,A.BranchCode " + OrderBy;

            return _mDAL.GetRecordsAsDataTable(QRY);
        }
        /// <summary>
        /// Returns every line of one document, with no filter on posting status.
        /// </summary>
        public List<GeneralTransactions> GetGeneralTransactionsDetails(string DBName, string PeriodCode, string DocumentType, string DocumentNo)
        {
            return new GeneralTransactions().GetRecords(_mDAL, DBName, PeriodCode, DocumentType, DocumentNo);
        }

        /// <summary>
        /// Post Transaction Window Entries (For General Transactions Only)
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="PeriodCode"></param>
        /// <param name="DocumentType"></param>
        /// <param name="DocumentNo"></param>
        /// <param name="PostUser"></param>
        /// <param name="BranchCode"></param>
        public void PostGeneralTransaction(string DBName, string PeriodCode, string DocumentType, string DocumentNo, string PostUser, string BranchCode)
        {
            // PostUser must not be null
            if (Utils.StringIsNullOrWhiteSpace(PostUser))
            {
                // All five identifiers are required before anything is posted.
                throw new LantaBexException("Post user is missing");
            }

            if (Utils.StringIsNullOrWhiteSpace(DBName))
            {
                throw new LantaBexException("DBName is missing");
            }

            if (Utils.StringIsNullOrWhiteSpace(DocumentNo))
            {
                throw new LantaBexException("DocumentNo is missing");
            }

            if (Utils.StringIsNullOrWhiteSpace(DocumentType))
            {
                throw new LantaBexException("DocumentType is missing");
            }

            if (Utils.StringIsNullOrWhiteSpace(PeriodCode))
            {
                throw new LantaBexException("PeriodCode is missing");
            }

            // The period name is passed on to PostTransaction; it is null when the period code is
            // not found.
            string PeriodName = GetPeriodNameFromDB(DBName, PeriodCode, _saccoSettings.ClassCode);

            //Get Details
            List<GeneralTransactions> Details = (from e in new GeneralTransactions().GetRecords(_mDAL, DBName, PeriodCode, DocumentType, DocumentNo) where !Utils.EqualsIgnoreCase(e.Posted, "Y") select e).ToList();

            foreach (var Detail in Details)
            {
                decimal TransAmount = Convert.ToDecimal(Detail.Amount);

                // The ledger posting identifies the accounts by user code and system code. It also
                // carries the loan serial numbers, employee codes and payroll numbers of both
                // sides, and uses the document date.
                PostTransaction(DBName, PeriodCode, PeriodName, Detail.DrAccount, Detail.DrAccSysCode, Detail.CrAccount, Detail.CrAccSysCode,
                        Detail.DocumentType, Detail.DocumentNo, TransAmount, PostUser, Detail.DrLoanSerialNumber, Detail.CrLoanSerialNumber,
                        Detail.Description, Detail.DrEmpCode, Detail.DrPayrollNo, Detail.CrEmpCode, Detail.CrPayrollNo, Detail.DocumentDate,
                        BranchCode, null, "");

                if (Utils.EqualsIgnoreCase(Detail.DrTransType, "S"))
                {
                    PostMemberTransaction(DBName, PeriodCode, Detail.DrEmpCode, Detail.DrPayrollNo, Detail.DrSchemeCode,
                        null, Detail.DocumentNo, Detail.DocumentType, Detail.Description,
                        TransAmount, 0.0M, 0.0M, 0.0M, 0.0M, 0.0M, "");

                }
                else if (Utils.EqualsIgnoreCase(Detail.DrTransType, "L"))
                {
                    PostMemberTransaction(DBName, PeriodCode, Detail.DrEmpCode, Detail.DrPayrollNo, null,
                        Detail.DrLoanSerialNumber, Detail.DocumentNo, Detail.DocumentType, Detail.Description,
                        0.0M, 0.0M, TransAmount, 0.0M, 0.0M, 0.0M, "");
                }
                else if (Utils.EqualsIgnoreCase(Detail.DrTransType, "I"))
                {
                    PostMemberTransaction(DBName, PeriodCode, Detail.DrEmpCode, Detail.DrPayrollNo, null,
                        Detail.DrLoanSerialNumber, Detail.DocumentNo, Detail.DocumentType, Detail.Description,
                        0.0M, 0.0M, 0.0M, 0.0M, TransAmount, 0.0M, "");
                }
                // The debit and credit sides are handled independently, so a line can touch two
                // member records or none.
                if (Utils.EqualsIgnoreCase(Detail.CrTransType, "S"))
                {
                    PostMemberTransaction(DBName, PeriodCode, Detail.CrEmpCode, Detail.CrPayrollNo, Detail.CrSchemeCode,
                            null, Detail.DocumentNo, Detail.DocumentType, Detail.Description,
                            0.0M, TransAmount, 0.0M, 0.0M, 0.0M, 0.0M, "");
                }
                else if (Utils.EqualsIgnoreCase(Detail.CrTransType, "L"))
                {
                    PostMemberTransaction(DBName, PeriodCode, Detail.CrEmpCode, Detail.CrPayrollNo, null,
                        Detail.CrLoanSerialNumber, Detail.DocumentNo, Detail.DocumentType, Detail.Description,
                        0.0M, 0.0M, 0.0M, TransAmount, 0.0M, 0.0M, "");
                }
                else if (Utils.EqualsIgnoreCase(Detail.CrTransType, "I"))
                {
                    PostMemberTransaction(DBName, PeriodCode, Detail.CrEmpCode, Detail.CrPayrollNo, null,
                        Detail.CrLoanSerialNumber, Detail.DocumentNo, Detail.DocumentType, Detail.Description,
                        0.0M, 0.0M, 0.0M, 0.0M, 0.0M, TransAmount, "");
                }

                //Mark Post Date and Post User
                if (_mDAL.ExecuteQuery("UPDATE " + DBName + ".GeneralTransactions SET Posted='Y',PostDate=CURRENT_DATE(),PostUser='" + Utils.ReplaceChars(PostUser) + "' WHERE Posted='N' AND RefID='" 
                    + Detail.RefID + "' AND PostUser IS NULL AND ((ApprovalUser<>'" + Utils.ReplaceChars(PostUser) + "') OR (ApprovalUser IS NULL AND AppraisalUser<>'" + Utils.ReplaceChars(PostUser) + "'))") == 0)
                {
                    throw new LantaBexException("Transaction with ID " + Detail.RefID + " might be already posted or Check Post User/Appraisal User/Approve User ");
                }
            }

        }
        /// <summary>
        /// The table name is built from the class code: with ClassCode "AB" the query reads
        /// DBName.ABFinancialMonths. It returns null when no month matches or the name is NULL.
        /// </summary>
        public string GetPeriodNameFromDB(string DBName, string PeriodCode, string ClassCode)
        {
            using (DataTable _dtt = _mDAL.GetRecordsAsDataTable("SELECT MonthName FROM " + DBName + "." + ClassCode + "FinancialMonths WHERE MonthID='" + Utils.ReplaceChars(PeriodCode) + "'"))
            {
                if (_dtt.Rows.Count > 0)
                {
                    return Convert.ToString(_dtt.Rows[0]["MonthName"] == DBNull.Value ? null : _dtt.Rows[0]["MonthName"]);
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns the name of the account with this user code and class code. It returns an empty
        /// string when there is no match, and null when the stored name is NULL. By default only
        /// transacting, active accounts match.
        /// </summary>
        public string GetAccountName(string AccountNo, string ClassCode, bool OnlyTransacting = true)
        {
            AccountNo = Utils.ToStringNullSafe(AccountNo);
            ClassCode = Utils.ToStringNullSafe(ClassCode);

            string A = "SELECT AccountName FROM Main.AccountsList WHERE UserCode IS NOT NULL AND TRIM(UserCode)<>'' " +
                 "AND UserCode='" + Utils.ReplaceChars(AccountNo) +
                 "' AND ClassCode='" + Utils.ReplaceChars(ClassCode) + "' " +
                 (OnlyTransacting ? " AND Transacting='YES' AND Active='YES'" : "") +
                 "";

            using (DataTable _dtt = _mDAL.GetRecordsAsDataTable(A))
            {
                if (_dtt.Rows.Count > 0)
                {
                    return Convert.ToString(_dtt.Rows[0]["AccountName"] == DBNull.Value ? null : _dtt.Rows[0]["AccountName"]);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Works like GetAccountName but returns sysCode, and it also requires a non-blank
        /// ClassCode on the row.
        /// </summary>
        public string GetAccountSysCode(string AccountNo, string ClassCode, bool OnlyTransacting = true)
        {
            AccountNo = Utils.ToStringNullSafe(AccountNo);
            ClassCode = Utils.ToStringNullSafe(ClassCode);

            string A = "SELECT sysCode FROM Main.AccountsList WHERE UserCode IS NOT NULL AND TRIM(UserCode)<>'' " +
                               "AND TRIM(ClassCode)<>'' AND ClassCode IS NOT NULL " +
                        "AND UserCode='" + Utils.ReplaceChars(AccountNo) + "' " +
                        "AND ClassCode='" + Utils.ReplaceChars(ClassCode) + "' " +
                        (OnlyTransacting ? " AND Transacting='YES' AND Active='YES'" : "") +
                        "";

            using (DataTable _dtt = _mDAL.GetRecordsAsDataTable(A))
            {
                if (_dtt.Rows.Count > 0)
                {
                    return Convert.ToString(_dtt.Rows[0]["sysCode"] == DBNull.Value ? null : _dtt.Rows[0]["sysCode"]);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// The result is true only when exactly one row matches, so duplicate user codes within a
        /// class count as not existing.
        /// </summary>
        public bool AccountExists(string AccountNo, string ClassCode, bool OnlyTransacting = true, string AccTypeName = "")
        {
            AccountNo = Utils.ToStringNullSafe(AccountNo);
            ClassCode = Utils.ToStringNullSafe(ClassCode);

            string A = "SELECT sysCode FROM Main.AccountsList WHERE UserCode IS NOT NULL AND TRIM(UserCode)<>'' " +
                               "AND TRIM(ClassCode)<>'' AND ClassCode IS NOT NULL " +
                        "AND UserCode='" + Utils.ReplaceChars(AccountNo) + "' " +
                        "AND ClassCode='" + Utils.ReplaceChars(ClassCode) + "' " +
                        (OnlyTransacting ? " AND Transacting='YES' AND Active='YES'" : "") +
                        "";

            // A known account type name limits the match to system codes whose first character is
            // that type's system id; an unrecognised name adds no restriction.
            if (!Utils.StringIsNullOrWhiteSpace(AccTypeName))
            {
                if (AccTypeName == AccountTypeName.ACCOUNT_TYPE_ASSETS_NAME)
                {
                    A = A + " AND LEFT(sysCode,1)='" + AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID + "'";
                }

                if (AccTypeName == AccountTypeName.ACCOUNT_TYPE_LIABILITY_NAME)
                {
                    A = A + " AND LEFT(sysCode,1)='" + AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID + "'";

                }

                if (AccTypeName == AccountTypeName.ACCOUNT_TYPE_INCOME_NAME)
                {
                    A = A + " AND LEFT(sysCode,1)='" + AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID + "'";

                }

                if (AccTypeName == AccountTypeName.ACCOUNT_TYPE_EXPENDITURE_NAME)
                {
                    A = A + " AND LEFT(sysCode,1)='" + AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID + "'";
                }
            }

            using (DataTable _dtt = _mDAL.GetRecordsAsDataTable(A))
            {
                return _dtt.Rows.Count == 1;
            }
        }

        /// <summary>
        /// Saves the record as a new row in the given database.
        /// </summary>
        private void SaveGeneralTransaction(GeneralTransactions MemberTrans, string DBName)
        {
            MemberTrans.SaveAsNew(_mDAL, DBName);
        }
        /// <summary>
        /// The number comes from Utils.GenerateRandomNumber.
        /// </summary>
        public string GenerateMemberTransDocNo(string DocType, string DBName)
        {
            return (Utils.GenerateRandomNumber());
        }

        /// <summary>
        /// Returns true when the module has at least one active account; LIMIT 1 stops the query
        /// after the first match.
        /// </summary>
        public bool IsModuleChartOfAccounts_Set(string ModuleName)
        {
            string sql = "SELECT sysCode from Main.AccountsList WHERE ClassCode = '" + Utils.ReplaceChars(ModuleName) + "' AND Active = 'YES' limit 1";

            using (DataTable _dtt = _mDAL.GetRecordsAsDataTable(sql))
            {
                return _dtt.Rows.Count > 0;
            }
        }
        /// <summary>
        /// Returns an empty list for a blank header, an unknown header or a header with no system
        /// code. Otherwise it returns every account whose system code extends the header's system
        /// code.
        /// </summary>
        public List<Account> GetSubAccounts(string HeaderAccount, string ClassCode)
        {
            List<Account> _subAccounts = new List<Account>();

            if (Utils.StringIsNullOrWhiteSpace(HeaderAccount))
            {
                return _subAccounts;
            }

            Account HACC = new Account().GetAccount(_mDAL, HeaderAccount, ClassCode);

            if (HACC == null)
            {
                return _subAccounts;
            }

            if (Utils.StringIsNullOrWhiteSpace(HACC.AccountSysCode))
            {
                return _subAccounts;
            }

            // Fetch the remaining Accounts
            string QRY = "SELECT UserCode FROM Main.AccountsList WHERE sysCode LIKE '" + Utils.ReplaceChars(HACC.AccountSysCode) + "-%'";
            using (DataTable _dtt = _mDAL.GetRecordsAsDataTable(QRY))
            {
                foreach (DataRow item in _dtt.Rows)
                {
                    string UserCode = Convert.ToString(item["UserCode"] == DBNull.Value ? "" : item["UserCode"]);
                    // Each match is loaded through GetAccount with the caller's class code; the
                    // query itself does not filter by class.
                    _subAccounts.Add(new Account().GetAccount(_mDAL, UserCode, ClassCode));
                }
            }

            return _subAccounts;
        }
        /// <summary>
        /// The dash count gives the depth below the root, for example "1-2-5" gives 2. A null code
        /// throws ArgumentNullException from LINQ's Count.
        /// </summary>
        public int countSysCodeDashes(string SysCode)
        {
            int count = SysCode.Count(c => c == '-');
            return count;
        }


        #endregion
    }
}
