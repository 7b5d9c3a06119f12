/*
 * Tests the cash office side of Accounting and TellersManager against the shared test database:
 * treasury funding, cash moving between tills, counter deposits and withdrawals with charges and
 * excise duty, member receipts, teller end of day, cheque deposits through clearing, bouncing and
 * cancelling, cheque sales, and petty cash. Every test first calls OpenWithTills, which creates
 * the accounts, tellers and settings and then sets a static flag so later calls skip the setup.
 * Postings run between BeginTrans and CommitTrans. Refused postings go through Refused, which
 * rolls back, so they leave balances as they were. Balances are read before acting and compared as
 * differences, so rows left by earlier tests or runs do not change the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    /// <summary>
    /// The cash office: tellers' tills and the treasury, cheques and petty cash, through Accounting and TellersManager.
    /// </summary>
    public class CashOfficeTests
    {
        /// <summary>
        /// Period tables in this year database are named by appending
        /// saccoSetting.LatestPeriodCode, as TellerRows and the statement and entry number queries
        /// below do.
        /// </summary>
        private static readonly string YearDB = TestDatabase.YearDB;
        /// <summary>
        /// Set once OpenWithTills has run, so later calls in the same test process skip both setup
        /// blocks; a new run starts false and repeats the second block, which is written to
        /// tolerate rows that already exist.
        /// </summary>
        private static bool tillsMade;

        /// <summary>
        /// Three tellers of one treasury (their tills, shortage and surplus accounts), the banks and uncleared cheques
        /// accounts the interface names, a cheque type, a cheque sale type, a bank and the standing order settings, made once on
        /// the BOSA chart.
        /// </summary>
        internal static DAL OpenWithTills()
        {
            // The chart from AccountingTests supplies the parent headings used here (100, 200, 300
            // and 400-00000); each test disposes the returned DAL through its using block.
            DAL dal = AccountingTests.OpenWithChart();
            Accounting ledger = AccountingTests.Ledger(dal);
            // The account block runs only if the tills heading 130-00000 is absent, so a database
            // kept from an earlier run skips account creation even on the first call; the three
            // settings inserts at the end of this block are written only together with the
            // accounts.
            if (!tillsMade && !ledger.AccountExists("130-00000", "BOSA", false))
            {
                // All accounts are created in one transaction, so a failure part way leaves none
                // of them and the 130-00000 check still sees the heading missing on the next call.
                dal.BeginTrans();
                // Headings such as 130-00000 and 240-00000 pass "NO" where every leaf account
                // below passes "YES" in the same argument.
                ledger.CreateAccount("BOSA", "100-00000", "130-00000", "tills and treasury", "", "NO", "YES", "", "tester");
                string[] names = { "peter", "mary", "john" };
                // The index starts at 1 so string concatenation builds the codes: i = 1 gives till
                // 130-00001, shortage 410-00011 and surplus 310-00011; i = 3 gives 130-00003,
                // 410-00013 and 310-00013, the shortage account the end of day test checks.
                for (int i = 1; i <= names.Length; i++)
                {
                    ledger.CreateAccount("BOSA", "130-00000", "130-0000" + i, names[i - 1] + " till", "", "YES", "YES", "", "tester");
                    ledger.CreateAccount("BOSA", "400-00000", "410-0001" + i, names[i - 1] + " cash shortages", "", "YES", "YES", "", "tester");
                    ledger.CreateAccount("BOSA", "300-00000", "310-0001" + i, names[i - 1] + " cash surplus", "", "YES", "YES", "", "tester");
                }
                // The treasury sits under the same heading as the tills; Fund and every treasury
                // posting use this code.
                ledger.CreateAccount("BOSA", "130-00000", "130-00009", "main treasury", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "100-00000", "140-00001", "uncleared cheques", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "300-00000", "310-00003", "cheque commission", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "200-00000", "230-00002", "withholding tax", "", "YES", "YES", "", "tester");
                // Member account 240-00001 sits under this heading; it is the customer account for
                // the deposits, withdrawals, cheques and petty cash refunds below.
                ledger.CreateAccount("BOSA", "200-00000", "240-00000", "current accounts", "", "NO", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "240-00000", "240-00001", "ann mutua current", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "300-00000", "310-00022", "standing order commission", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "300-00000", "310-00023", "standing order penalties", "", "YES", "YES", "", "tester");
                dal.CommitTrans();
                // the standing order settings that a salary posting also runs through: commission account, a 50 penalty, duty on the commission
                dal.ExecuteQuery("INSERT INTO Main.AccountsInterface(InterfaceName,ModuleName,UserCode) VALUES('Standing Order Commission Account','BOSA','310-00022')");
                // Only the account and the 50 amount are stored for class BOSA; the salary posting
                // reads them from here.
                dal.ExecuteQuery("INSERT INTO Main.MiscCharges(ClassCode,SOPenaltyAccNo,SOPenalty) VALUES('BOSA','310-00023',50)");
                dal.ExecuteQuery("INSERT INTO Main.ExciseDutyComms(CommsName,Chargable) VALUES('Standing Order Comms','Y')");
            }
            // This block runs on the first call of every test process, whether or not the accounts
            // were just made, so each statement guards against a duplicate: INSERT IGNORE, INSERT
            // ... WHERE NOT EXISTS, DELETE followed by INSERT, or REPLACE.
            if (!tillsMade)
            {
                // Branch '001' here is the branch code every posting in this class passes as its
                // last argument.
                dal.ExecuteQuery("INSERT IGNORE INTO Main.TreasuryAccounts(ClassCode,TreasuryAcc,MaxCashHolding,BranchCode) VALUES('BOSA','130-00009',1000000,'001')");
                string[] tellers = { "teller7", "teller8", "teller9" };
                // Teller i (counting from 0) gets till 130-0000(i+1), shortage 410-0001(i+1),
                // surplus 310-0001(i+1) and full name "Teller (i+7)", so teller7 holds 130-00001,
                // teller8 130-00002 and teller9 130-00003, all under treasury 130-00009.
                for (int i = 0; i < tellers.Length; i++)
                {
                    dal.ExecuteQuery("INSERT INTO Main.UManUsers(ModuleName,UserName,UserFullNames,UserStatus) SELECT 'BOSA','" + tellers[i] + "','Teller " + (i + 7) + "','ACTIVE' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM Main.UManUsers WHERE UserName='" + tellers[i] + "')");
                    // MaxAmtPayable 50000 and MaxFloat 100000 are the limits the tests reach: a
                    // 60000 withdrawal needs authorization, and a 100000 transfer into a till that
                    // already holds cash is refused.
                    dal.ExecuteQuery("INSERT INTO Main.Cashiers(UserName,ModuleName,AccountCode,ShortageAccount,SurplusAccount,MaxAmtPayable,MaxFloat,TreasuryAccount) SELECT '" + tellers[i] + "','BOSA','130-0000" + (i + 1) + "','410-0001" + (i + 1) + "','310-0001" + (i + 1) + "',50000,100000,'130-00009' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM Main.Cashiers WHERE UserName='" + tellers[i] + "')");
                }
                // Deleting both interface names first leaves exactly one row for each after the
                // insert, however many runs came before.
                dal.ExecuteQuery("DELETE FROM Main.AccountsInterface WHERE InterfaceName IN ('Banks','Uncleared Cheques Account')");
                dal.ExecuteQuery("INSERT INTO Main.AccountsInterface(InterfaceName,ModuleName,UserCode) VALUES('Banks','BOSA','110-00000'),('Uncleared Cheques Account','BOSA','140-00001')");
                dal.ExecuteQuery("INSERT IGNORE INTO Main.TypesOfMemberAccounts(AccType,AccountCode,ClassCode,MinimumBalance) VALUES('Savings Accounts','240-00000','BOSA',100)");
                // CURRENT_DATE() opens the member account on the server's date; the NOT EXISTS
                // guard keeps a single row for 240-00001.
                dal.ExecuteQuery("INSERT INTO Main.MembersAccounts(ClassCode,TypeOfAccountCode,Status,AccountNo,OpenningDate) SELECT 'BOSA','240-00000','ACTIVE','240-00001',CURRENT_DATE() FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM Main.MembersAccounts WHERE AccountNo='240-00001')");
                // Employer E7 and payroll P700 are the keys the teller receipt test passes to
                // reach account 240-00001.
                dal.ExecuteQuery("INSERT IGNORE INTO Main.MembersAccountsRelationships(EmployerCode,PayrollNo,AccountNo,ClassCode) VALUES('E7','P700','240-00001','BOSA')");
                dal.ExecuteQuery("DELETE FROM Main.WithdrawalCharges WHERE ChargeCode='W1'");
                // Fee W1 charges 50 into 310-00001 on accounts of type 240-00000; the withdrawal
                // test expects exactly this 50 on a 500 withdrawal.
                dal.ExecuteQuery("INSERT INTO Main.WithdrawalCharges(ChargeCode,ChargeDescription,ModuleName,GL_Account,Charge_Amount,TypeOfAccountCode) VALUES('W1','withdrawal fee','BOSA','310-00001',50,'240-00000')");
                // Cheque type LOC charges 1% commission bounded by 20 and 500 and clears after 3
                // local days; bounce commission is 150. A 5000 deposit gives 1% = 50, which falls
                // inside the bounds, so 50 goes to 310-00003.
                dal.ExecuteQuery("REPLACE INTO Main.ChequeTypes(ClassCode,ChequeCode,ChequeName,CommPercentage,MinCommAmount,MaxCommAmount,LocalDays,CommAccount,BounceComm,BounceAccount) VALUES('BOSA','LOC','local cheque',1,20,500,3,'310-00003',150,'310-00003')");
                // The whole table is cleared so that MyID 1, the sale type PostCustomerChequeSale
                // is given as "1", is the only row.
                dal.ExecuteQuery("DELETE FROM Main.ChequeSaleType");
                // A sale pays out of 110-00002 and charges a commission of 100. The sale test
                // expects 10 of it in 310-00003 and 90 in 230-00002, the account given as
                // Comm2Acc.
                dal.ExecuteQuery("INSERT INTO Main.ChequeSaleType(MyID,ClassCode,ChequeSaleName,DebitAcc,CommAcc,CommAmount,Comm2Acc,PercentAge) VALUES(1,'BOSA','bankers cheque','110-00002','310-00003',100,'230-00002',10)");
                dal.ExecuteQuery("INSERT IGNORE INTO Main.MainBanks(MainBankCode,MainBankName) VALUES('KCB','Kenya Commercial Bank')");
                dal.ExecuteQuery("DELETE FROM Main.ExciseDutySettings");
                // A rate of 20 on 230-00001 turns the 50 withdrawal fee into 10 of duty, and the
                // 50 cheque commission into 10 as well.
                dal.ExecuteQuery("INSERT INTO Main.ExciseDutySettings(ExciseDutyAccount,ClassCode,ExciseDutyRate) VALUES('230-00001','BOSA',20)");
            }
            // Set only after both blocks have finished; if a setup statement throws, the flag
            // stays false and the next call tries again.
            tillsMade = true;
            return dal;
        }

        /// <summary>
        /// Loads the teller record for a user name; Single throws when the name has no row or has
        /// more than one, so a broken setup fails at this point.
        /// </summary>
        private static Teller Till(DAL dal, string tellerName)
        {
            return new Teller().GetRecords(dal, tellerName).Single();
        }

        /// <summary>
        /// Builds a fresh manager with the server's current time on each call, so every test sees
        /// the date as it stands when the call is made.
        /// </summary>
        private static TellersManager Tellers(DAL dal)
        {
            return new TellersManager(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime(), GlobalVariables.ListOfAllFinancialPeriods);
        }

        /// <summary>
        /// Cash from the bank into the treasury and from there into a teller's till, as the treasury does it.
        /// </summary>
        private static void Fund(DAL dal, Accounting ledger, string till, decimal amount)
        {
            dal.BeginTrans();
            // Receiving from the bank requires a cheque number; six hex characters from a new Guid
            // give each funding its own number.
            ledger.PostTreasuryTransaction("CashFromBank", "130-00009", "110-00002", amount, "cashmgr", null, "CQ" + Guid.NewGuid().ToString("N").Substring(0, 6), "001");
            // The same amount enters and leaves the treasury, so its balance is unchanged and only
            // the bank account and the till move, as the second test checks.
            ledger.PostTreasuryTransaction("toTeller", "130-00009", till, amount, "cashmgr", null, null, "001");
            dal.CommitTrans();
        }

        /// <summary>
        /// Counts teller rows for one document in the latest period's table: a plain deposit writes
        /// 1, a charged withdrawal writes 3 and a teller petty cash payment writes 1.
        /// </summary>
        private static int TellerRows(DAL dal, string docNo)
        {
            return Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(*) FROM " + YearDB + ".TellerTransactions" + GlobalVariables.saccoSetting.LatestPeriodCode + " WHERE DocNo='" + docNo + "'"));
        }

        /// <summary>
        /// Runs a posting that the code must refuse, in a transaction that is then rolled back, and gives its message.
        /// </summary>
        private static string Refused(DAL dal, Action posting)
        {
            // The transaction is opened here because the posting methods refuse to run outside
            // one, as the first test shows for StartTellerDay.
            dal.BeginTrans();
            try
            {
                // Assert.Throws requires exactly LantaBexException; another exception type, or no
                // exception at all, fails the test, and the finally block still runs.
                return Assert.Throws<LantaBexException>(posting).Message;
            }
            finally
            {
                // The rollback discards anything the refused posting wrote before it threw, so the
                // callers can assert that balances did not move.
                dal.RollBackTrans();
            }
        }

        [Fact]
        public void TellerDay_IsStartedOnceAndTheTellerIsDescribed()
        {
            using (DAL dal = OpenWithTills())
            {
                TellersManager tellers = Tellers(dal);
                // No transaction is open yet, so the call is refused before it touches the
                // database.
                Assert.Equal("Function must be called in SQL Transaction", Assert.Throws<LantaBexException>(() => tellers.StartTellerDay(Till(dal, "teller7"))).Message);

                dal.BeginTrans();
                tellers.StartTellerDay(Till(dal, "teller7"));
                // A second start in the same transaction does not throw, and the Single at the
                // next query shows it did not add a second reconciliation row.
                tellers.StartTellerDay(Till(dal, "teller7"));
                dal.CommitTrans();
                Teller peter = Till(dal, "teller7");
                // The reconciliation row is found by till 130-00001, class, today's server date,
                // user and posted flag "NO"; posting the day later turns the flag to "YES".
                EODTellerReconciliation day = new EODTellerReconciliation().GetRecords(dal, YearDB, "130-00001", "BOSA", null, dal.GetServerDateTime().DateInUserFormat, "teller7", "NO").Single();
                Assert.Equal("NO", day.Posted);

                DataRow summary = tellers.GetTellerSummary("teller7").Rows[0];
                // The account names come back title-cased, although CreateAccount was given them
                // in lower case.
                Assert.Equal("Peter Till", summary["TellerAccountName"]);
                Assert.Equal("Main Treasury", summary["TreasuryAccountName"]);
                Assert.Equal("Teller 7", summary["UserFullNames"]);
                Assert.Equal("Teller record not found", Assert.Throws<LantaBexException>(() => tellers.GetTellerSummary("nobody")).Message);
                // The group holds the other tellers of treasury 130-00009 and leaves out the
                // teller asked about; the names are sorted because row order is not part of the
                // check.
                Assert.Equal(new[] { "teller8", "teller9" }, tellers.GetTellersInTellerGroup("teller7").Rows.Cast<DataRow>().Select(r => r["TellerName"].ToString()).OrderBy(n => n));

                string docNo = tellers.GenerateNewTellerDocumentNumber(peter);
                // The number starts with at least three digits, then month and day from the local
                // clock, the teller's RecID, three or four digits, and 0001, the first sequence
                // number for a new document.
                Assert.Matches("^[0-9]{3,}" + DateTime.Now.ToString("MMdd") + "-" + peter.RecID + "-[0-9]{3,4}-0001$", docNo);
                // "root" has no Cashiers row, so no number can be made for it.
                Assert.Equal("Failed to generate Teller Doc No for User 'root'", Assert.Throws<LantaBexException>(() => tellers.GenerateNewTellerDocumentNumber(new Teller { UserName = "root" })).Message);
                // Misc numbers are the prefix, three digits, the two-digit year, month and day,
                // and four more digits.
                Assert.Matches("^EOD-[0-9]{3}-" + DateTime.Now.ToString("yyMMdd") + "[0-9]{4}$", AccountingTests.Ledger(dal).GenerateTellersMiscDocNo("EOD", "teller7"));
                Assert.Equal("Failed to Auto Generate Doc Number. Invalid User/ModuleName", Assert.Throws<LantaBexException>(() => AccountingTests.Ledger(dal).GenerateTellersMiscDocNo("EOD", "nobody")).Message);
            }
        }

        [Fact]
        public void TreasuryAndTellers_PassCashBetweenTheTills()
        {
            using (DAL dal = OpenWithTills())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                // Balances are captured before acting so the assertions hold whatever earlier
                // tests left in these accounts.
                decimal bank = ledger.GetAccountBalance("110-00002"), peter = ledger.GetAccountBalance("130-00001"), mary = ledger.GetAccountBalance("130-00002"), treasury = ledger.GetAccountBalance("130-00009");

                // Without a cheque number the bank receipt is refused, and Refused rolls it back.
                Assert.Equal("Cannot Receive from Bank without Cheque No", Refused(dal, () => ledger.PostTreasuryTransaction("CashFromBank", "130-00009", "110-00002", 100, "cashmgr", null, null, "001")));
                Fund(dal, ledger, "130-00001", 3000);
                Assert.Equal(bank - 3000, ledger.GetAccountBalance("110-00002"));
                Assert.Equal(treasury, ledger.GetAccountBalance("130-00009"));
                Assert.Equal(peter + 3000, ledger.GetAccountBalance("130-00001"));
                // The till already holds the 3000 just funded, so another 100000 would push it
                // past MaxFloat; StartsWith is used because the message goes on after the limit.
                Assert.StartsWith("Tellers balance will be more than the Max Float of 100000", Refused(dal, () => ledger.PostTreasuryTransaction("toTeller", "130-00009", "130-00001", 100000, "cashmgr", null, null, "001")));

                dal.BeginTrans();
                ledger.PostTreasuryTransaction("CashFromBank", "130-00009", "110-00002", 1000, "cashmgr", null, "CQ1", "001");
                // Brings treasury 130-00009 back to its starting balance after the 1000 bank
                // receipt just above.
                ledger.PostTellerCashManagement(TellerCashTransactionTypes.RECEIVE_FROM_TREASURY, "teller7", 1000, "R1", null, "cashmgr", null, "001");
                // Moves 1500 from teller7's till to teller8's; the following call moves 500 back.
                ledger.PostTellerCashManagement(TellerCashTransactionTypes.ISSUE_TO_TELLER, "teller7", 1500, "L1", "teller8", null, null, "001");
                ledger.PostTellerCashManagement(TellerCashTransactionTypes.RECEIVE_FROM_TELLER, "teller7", 500, "B1", "teller8", null, null, "001");
                ledger.PostTellerCashManagement(TellerCashTransactionTypes.RETURN_TO_TREASURY, "teller7", 200, "T1", null, "cashmgr", null, "001");
                dal.CommitTrans();
                // Net change of teller7's till: +3000 +1000 -1500 +500 -200 = +2800 against the
                // start of the test. The teller8 till ends +1000, and the treasury +200 from the
                // return.
                Assert.Equal(peter + 3000 + 1000 - 1500 + 500 - 200, ledger.GetAccountBalance("130-00001"));
                Assert.Equal(mary + 1500 - 500, ledger.GetAccountBalance("130-00002"));
                Assert.Equal(treasury + 200, ledger.GetAccountBalance("130-00009"));
                // Only these two names appear among all records of treasury 130-00009, even though
                // CashFromBank also moved it.
                Assert.Equal(new[] { "Received From Teller", "Supply To Teller" }, new TreasuryTransactions().GetRecords(dal, YearDB).Where(t => t.TreasuryAccountCode == "130-00009").Select(t => t.TransName).Distinct().OrderBy(n => n));
                // Each of the four cash movement types leaves its own name on teller7's rows:
                // ISSUE_TO_TELLER is recorded as "Lend Teller" and RECEIVE_FROM_TELLER as "Borrow
                // From Teller".
                Assert.Equal(4, Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(DISTINCT TransName) FROM " + YearDB + ".TellerTransactions" + GlobalVariables.saccoSetting.LatestPeriodCode + " WHERE TellerName='teller7' AND TransName IN ('Receive From Treasury','Lend Teller','Borrow From Teller','Return To Treasury')")));

                decimal till = ledger.GetAccountBalance("130-00001");
                // Returning one unit more than the till holds is refused, because the till may not
                // go below zero.
                Assert.Equal("Transaction will result to negative balance on teller", Refused(dal, () => ledger.PostTellerCashManagement(TellerCashTransactionTypes.RETURN_TO_TREASURY, "teller7", till + 1, "T2", null, "cashmgr", null, "001")));
                Assert.Equal("Unknown teller transaction type", Refused(dal, () => ledger.PostTellerCashManagement("SELL TO TELLER", "teller7", 1, "X", null, null, null, "001")));
                // Both refusals were rolled back, so the till still holds what it held before
                // them.
                Assert.Equal(till, ledger.GetAccountBalance("130-00001"));
            }
        }

        [Fact]
        public void TellerDepositAndWithdrawal_MoveTheMembersAccountWithChargesAndExciseDuty()
        {
            using (DAL dal = OpenWithTills())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                TellersManager tellers = Tellers(dal);
                Fund(dal, ledger, "130-00001", 1000);
                decimal till = ledger.GetAccountBalance("130-00001"), member = ledger.GetAccountBalance("240-00001"), fees = ledger.GetAccountBalance("310-00001"), excise = ledger.GetAccountBalance("230-00001");

                dal.BeginTrans();
                // An empty charge list posts the deposit without fees.
                TellerTransactionResult deposit = ledger.PostTellerTransaction(TellerCashTransactionTypes.CASH_DEPOSIT, 2000, "A1", "counter deposit", "240-00001", "teller7", new List<TransactionChargeDetail>(), "001");
                dal.CommitTrans();
                Assert.Equal(till + 2000, ledger.GetAccountBalance("130-00001"));
                Assert.Equal(member + 2000, ledger.GetAccountBalance("240-00001"));
                Assert.Equal(1, TellerRows(dal, deposit.DocNo));
                // The slip is read back by the database name, period code and document number the
                // posting returned.
                Assert.Equal(2000m, new DBDataHelper(dal, GlobalVariables.saccoSetting).GetTellerTransactionSlip(deposit.DBName, deposit.PeriodCode, deposit.DocNo, "Cash Deposit").SlipSummary.TransactionAmount);

                // Charges are worked out before posting and handed to PostTellerTransaction; for a
                // 500 withdrawal on type 240-00000 this is the single 50 fee W1.
                TellerTransactionCharges charges = tellers.GetTellerTransactionCharges("240-00001", TellerCashTransactionTypes.CASH_WITHDRAWAL, 500, Till(dal, "teller7"));
                Assert.Equal(50m, charges.ChargeDetails.Single().Amount);
                Assert.False(charges.TransactionRequiresAuthorization_MaxTellerPayable);
                // 60000 is above teller7's MaxAmtPayable of 50000, so the withdrawal needs
                // authorization.
                Assert.True(tellers.GetTellerTransactionCharges("240-00001", TellerCashTransactionTypes.CASH_WITHDRAWAL, 60000, Till(dal, "teller7")).TransactionRequiresAuthorization_MaxTellerPayable);
                // 110-00001 is not a member account, so the other authorization flag is set.
                Assert.True(tellers.GetTellerTransactionCharges("110-00001", TellerCashTransactionTypes.CASH_WITHDRAWAL, 500, Till(dal, "teller7")).TransactionRequiresAuthorization_NonCustomerAccount);

                dal.BeginTrans();
                TellerTransactionResult withdrawal = ledger.PostTellerTransaction(TellerCashTransactionTypes.CASH_WITHDRAWAL, 500, "A2", "counter withdrawal", "240-00001", "teller7", charges.ChargeDetails, "001");
                dal.CommitTrans();
                Assert.Equal(till + 1500, ledger.GetAccountBalance("130-00001"));
                // The member pays the 500 withdrawn, the 50 fee and 10 of duty (20% of 50), so the
                // net change is 2000 - 560 = 1440; the till changes by +2000 - 500 = +1500.
                Assert.Equal(member + 2000 - 500 - 50 - 10, ledger.GetAccountBalance("240-00001"));
                Assert.Equal(fees + 50, ledger.GetAccountBalance("310-00001"));
                Assert.Equal(excise + 10, ledger.GetAccountBalance("230-00001"));
                Assert.Equal(3, TellerRows(dal, withdrawal.DocNo));
                // The cast to UNSIGNED makes "10" compare above "9"; as text, MAX would return
                // "9".
                Func<string, int> entryNo = docNo => Convert.ToInt32(dal.GetTableCellValue("SELECT MAX(CAST(EntryNumber AS UNSIGNED)) FROM " + YearDB + ".TellerTransactions" + GlobalVariables.saccoSetting.LatestPeriodCode + " WHERE DocNo='" + docNo + "'"));
                // Entry numbers rise by one per document, even though the withdrawal writes three
                // rows.
                Assert.Equal(entryNo(deposit.DocNo) + 1, entryNo(withdrawal.DocNo));

                decimal payments, receipts;
                tellers.GetTellerTotalPaymentsAndReceipts(YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, Till(dal, "teller7"), dal.GetServerDateTime().DateInUserFormat, out payments, out receipts);
                // Lower bounds are used because other tests may also post for teller7 today; this
                // test alone received 1000 from Fund and 2000 from the deposit, and paid out 500.
                Assert.True(receipts >= 3000 && payments >= 500);

                decimal left = ledger.GetAccountBalance("240-00001");
                // Withdrawing the whole remaining balance is refused, even with no charges
                // attached.
                Assert.Equal("Transaction will result to customers account balance being negative", Refused(dal, () => ledger.PostTellerTransaction(TellerCashTransactionTypes.CASH_WITHDRAWAL, left, "A3", "too much", "240-00001", "teller7", new List<TransactionChargeDetail>(), "001")));
                // 410-00001 is a shortage GL account, not a member account, so the deposit is
                // refused.
                Assert.Equal("Invalid Customer Account", Refused(dal, () => ledger.PostTellerTransaction(TellerCashTransactionTypes.CASH_DEPOSIT, 10, "A4", "", "410-00001", "teller7", new List<TransactionChargeDetail>(), "001")));
                Assert.Equal("Invalid Amount 0", Refused(dal, () => ledger.PostTellerTransaction(TellerCashTransactionTypes.CASH_DEPOSIT, 0, "A5", "", "240-00001", "teller7", new List<TransactionChargeDetail>(), "001")));
                // The three refusals were rolled back, so the member account and the till are
                // unchanged.
                Assert.Equal(left, ledger.GetAccountBalance("240-00001"));
                Assert.Equal(till + 1500, ledger.GetAccountBalance("130-00001"));
            }
        }

        [Fact]
        public void TellerReceipt_PaysIntoTheMembersDepositsAndOtherAccounts()
        {
            using (DAL dal = OpenWithTills())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                // IFNULL turns "no rows yet" into 0, so the sum works on a fresh period table; the
                // statement is keyed by payroll number and scheme, not by account.
                string shares = "SELECT IFNULL(SUM(Share_Cr-Share_Dr),0) FROM " + YearDB + ".MEM_STATEMENT" + GlobalVariables.saccoSetting.LatestPeriodCode + " WHERE Payroll_No='P700' AND Scheme='DEP'";
                decimal before = Convert.ToDecimal(dal.GetTableCellValue(shares)), till = ledger.GetAccountBalance("130-00001"), deposits = ledger.GetAccountBalance("210-00001"), fees = ledger.GetAccountBalance("310-00001");
                // Type "S" pays into scheme DEP, and type "O" pays straight into GL account
                // 310-00001.
                List<MemberBalance> receipt = new List<MemberBalance>
                {
                    new MemberBalance { BalType = "S", BalCode = "DEP", BalName = "Deposits", TransAmount = 300 },
                    new MemberBalance { BalType = "O", BalCode = "310-00001", BalName = "Entrance fee", TransAmount = 50 }
                };

                dal.BeginTrans();
                ledger.PostTellerMPADepositTransaction("teller7", "001", "E7", "P700", receipt);
                dal.CommitTrans();
                // The 300 appears both in the member statement and in GL 210-00001, and the till
                // takes the 350 total of both lines.
                Assert.Equal(before + 300, Convert.ToDecimal(dal.GetTableCellValue(shares)));
                Assert.Equal(deposits + 300, ledger.GetAccountBalance("210-00001"));
                Assert.Equal(fees + 50, ledger.GetAccountBalance("310-00001"));
                Assert.Equal(till + 350, ledger.GetAccountBalance("130-00001"));

                Assert.Equal("Member not found", Refused(dal, () => ledger.PostTellerMPADepositTransaction("teller7", "001", "E7", "NOBODY", receipt)));
                // An unknown scheme code is refused before anything is posted.
                Assert.Equal("Invalid Scheme Record", Refused(dal, () => ledger.PostTellerMPADepositTransaction("teller7", "001", "E7", "P700", new List<MemberBalance> { new MemberBalance { BalType = "S", BalCode = "XX", TransAmount = 10 } })));
                // A zero amount is refused with the message shown.
                Assert.Equal("Cannot post negative amount", Refused(dal, () => ledger.PostTellerMPADepositTransaction("teller7", "001", "E7", "P700", new List<MemberBalance> { new MemberBalance { BalType = "S", BalCode = "DEP", TransAmount = 0 } })));
                Assert.Equal(till + 350, ledger.GetAccountBalance("130-00001"));
            }
        }

        [Fact]
        public void TellerEndOfDay_ReturnsTheCountedCashAndPostsTheShortage()
        {
            using (DAL dal = OpenWithTills())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                string today = dal.GetServerDateTime().DateInUserFormat;
                Teller john = Till(dal, "teller9");
                // Without a started day there is no unposted reconciliation row for teller9, so
                // end of day is refused.
                Assert.Equal("EOD Record not found/Already posted. Check if EOD exist for the date supplied", Refused(dal, () => ledger.PostTellerEOD(YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, john, today, "supervisor", new List<Denominations>(), "001")));

                dal.BeginTrans();
                Tellers(dal).StartTellerDay(john);
                dal.CommitTrans();
                // teller9's till is funded after the day starts. The system cash in hand checked
                // below is 1000, which assumes the till held nothing before.
                Fund(dal, ledger, "130-00003", 1000);
                decimal treasury = ledger.GetAccountBalance("130-00009"), shortages = ledger.GetAccountBalance("410-00013");
                // One denomination line, 9 notes of 100, gives 900 counted.
                List<Denominations> counted = new List<Denominations> { new Denominations { DenominationAmount = "100", DenominationCount = "9" } };

                // The teller being closed cannot close their own day; a different user
                // ("supervisor") must post it.
                Assert.Equal("Cannot Post your own end of day!!", Refused(dal, () => ledger.PostTellerEOD(YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, john, today, "teller9", counted, "001")));
                // Counts are strings, and one that is not a whole number is refused with its value
                // quoted.
                Assert.Equal("Denomination Count (1.5) must be a whole number", Refused(dal, () => ledger.PostTellerEOD(YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, john, today, "supervisor", new List<Denominations> { new Denominations { DenominationAmount = "100", DenominationCount = "1.5" } }, "001")));

                dal.BeginTrans();
                ledger.PostTellerEOD(YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, john, today, "supervisor", counted, "001");
                dal.CommitTrans();
                // The whole till is emptied: the 900 counted goes to the treasury and the 100
                // missing from the 1000 goes to teller9's shortage account 410-00013.
                Assert.Equal(0m, ledger.GetAccountBalance("130-00003"));
                Assert.Equal(treasury + 900, ledger.GetAccountBalance("130-00009"));
                Assert.Equal(shortages + 100, ledger.GetAccountBalance("410-00013"));
                EODTellerReconciliation day = new EODTellerReconciliation().GetRecords(dal, YearDB, "130-00003", "BOSA", null, today, "teller9", "YES").Single();
                // System 1000, actual 900, difference 100, on the row now flagged "YES".
                Assert.Equal((1000m, 900m, 100m), (day.SystemCIH, day.ActualCIH, day.Difference));
                // The denomination count is stored as text and read back as "9".
                Assert.Equal("9", dal.GetTableCellValue("SELECT DenominationCount FROM " + YearDB + ".Coinage WHERE DocNo='" + day.DocNo + "'"));

                dal.BeginTrans();
                // After end of day is posted, the same date cannot be started again.
                Assert.Equal("Day is already closed", Assert.Throws<LantaBexException>(() => Tellers(dal).StartTellerDay(john)).Message);
                dal.RollBackTrans();
            }
        }

        [Fact]
        public void ChequeDeposit_IsUnavailableUntilItMaturesAndIsCleared()
        {
            using (DAL dal = OpenWithTills())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                // The server date is parsed in the dd/MM/yyyy form the ledger returns, so the
                // expected dates below are built from the server's date rather than the local
                // clock.
                DateTime today = DateTime.ParseExact(dal.GetServerDateTime().DateInUserFormat, "dd/MM/yyyy", null);
                // With 3 local days for LOC and a holiday on the second day, clearance falls on
                // day 4 rather than day 3; REPLACE keeps one row for that date.
                dal.ExecuteQuery("REPLACE INTO Main.NonWorkingDays(DefinedDate,Description) VALUES('" + today.AddDays(2).ToString("yyyy-MM-dd") + "','holiday')");
                Assert.Equal(today.AddDays(4).ToString("dd/MM/yyyy"), ledger.ProcessChequeClearanceDate("LOC"));
                // An empty cheque type gives an empty date instead of throwing.
                Assert.Equal("", ledger.ProcessChequeClearanceDate(""));

                Fund(dal, ledger, "130-00001", 5000);
                decimal member = ledger.GetAccountBalance("240-00001"), uncleared = ledger.GetAccountBalance("140-00001"), bank = ledger.GetAccountBalance("110-00002"), commission = ledger.GetAccountBalance("310-00003");
                string chequeNo = "C" + Guid.NewGuid().ToString("N").Substring(0, 6);
                // the year's cheques already run to number 10: the next is 11, not a second 10
                dal.ExecuteQuery("INSERT IGNORE INTO " + YearDB + ".ChequeTransactions(TransactionNum) VALUES('9'),('10')");

                dal.BeginTrans();
                // teller7 captures the cheque into 110-00002; the supervisor must clear it later.
                ledger.SaveCustomerChequeDeposit("240-00001", 5000, "LOC", chequeNo, "D" + chequeNo, "KCB", "110-00002", "salary cheque", "teller7", "001");
                dal.CommitTrans();
                // The member is credited at once with 5000, less 50 commission (1% of 5000) and 10
                // duty (20% of 50); the full 5000 is held in uncleared cheques 140-00001.
                Assert.Equal(member + 5000 - 50 - 10, ledger.GetAccountBalance("240-00001"));
                Assert.Equal(uncleared + 5000, ledger.GetAccountBalance("140-00001"));
                Assert.Equal(commission + 50, ledger.GetAccountBalance("310-00003"));
                // The status filter "UNCLEARED" finds the cheque just saved; Single asserts there
                // is one.
                ChequeTransaction cheque = new ChequeTransaction().GetRecords(dal, YearDB, null, "UNCLEARED", null, chequeNo, "240-00001", null, null, null).Single();
                Assert.Equal(today.AddDays(4).ToString("dd/MM/yyyy"), cheque.ValDate);
                // The balance shown now covers this amount, but withdrawing it is still refused
                // while the 5000 is uncleared.
                Assert.Equal("Transaction will result to customers account balance being negative", Refused(dal, () => ledger.PostTellerTransaction(TellerCashTransactionTypes.CASH_WITHDRAWAL, member + 1000, "A1", "", "240-00001", "teller7", new List<TransactionChargeDetail>(), "001")));

                List<ChequeTransaction> batch = new List<ChequeTransaction> { new ChequeTransaction { AccountNumber = "240-00001", TransactionNum = cheque.TransactionNum, ChequeNum = chequeNo } };
                // The user who captured the cheque cannot clear it.
                Assert.Equal("You cannot capture  and post the same cheque (maker/cheker)", Refused(dal, () => ledger.ClearChequeDeposit(batch, "teller7", YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, "001")));
                // Clearing before the value date is refused, and the message quotes that date.
                Assert.Equal("Cheque is not yet matured. value Date is " + cheque.ValDate, Refused(dal, () => ledger.ClearChequeDeposit(batch, "supervisor", YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, "001")));
                Assert.Equal("New Value Date Cannot be in the past", Assert.Throws<LantaBexException>(() => ledger.RevalueChequeDate(YearDB, cheque.Period, chequeNo, cheque.TransactionNum, "240-00001", today.AddDays(-1).ToString("dd/MM/yyyy"), "early", "supervisor")).Message);

                // Moving the value date to today lets the next clearing pass; this call runs
                // without an open transaction.
                ledger.RevalueChequeDate(YearDB, cheque.Period, chequeNo, cheque.TransactionNum, "240-00001", today.ToString("dd/MM/yyyy"), "bank cleared early", "supervisor");
                dal.BeginTrans();
                ledger.ClearChequeDeposit(batch, "supervisor", YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, "001");
                dal.CommitTrans();
                ChequeTransaction cleared = new ChequeTransaction().GetRecords(dal, YearDB, null, null, null, chequeNo, "240-00001", null, null, null).Single();
                Assert.Equal(("Cleared", today.ToString("dd/MM/yyyy")), (cleared.ChequeStatusType, cleared.DocDate));
                // Clearing moves the 5000 out of uncleared cheques into bank 110-00002.
                Assert.Equal(uncleared, ledger.GetAccountBalance("140-00001"));
                Assert.Equal(bank + 5000, ledger.GetAccountBalance("110-00002"));
                // The cheque is already Cleared, so a second clearing is refused.
                Assert.Equal("Cannot Clear Cheque. Invalid Cheque Status", Refused(dal, () => ledger.ClearChequeDeposit(batch, "supervisor", YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, "001")));

                dal.BeginTrans();
                ledger.PostTellerTransaction(TellerCashTransactionTypes.CASH_WITHDRAWAL, member + 1000, "A1", "", "240-00001", "teller7", new List<TransactionChargeDetail>(), "001");
                dal.CommitTrans();
                // The balance is checked as an absolute figure: member + 4940 after the deposit,
                // minus member + 1000 withdrawn, gives 3940.
                Assert.Equal(5000 - 50 - 10 - 1000, ledger.GetAccountBalance("240-00001"));
            }
        }

        [Fact]
        public void UnclearedCheques_AreBouncedOrCancelledWithTheirCommissionReversed()
        {
            using (DAL dal = OpenWithTills())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                decimal member = ledger.GetAccountBalance("240-00001"), uncleared = ledger.GetAccountBalance("140-00001"), commission = ledger.GetAccountBalance("310-00003"), excise = ledger.GetAccountBalance("230-00001");
                string bounced = "B" + Guid.NewGuid().ToString("N").Substring(0, 6), cancelled = "X" + Guid.NewGuid().ToString("N").Substring(0, 6);

                dal.BeginTrans();
                ledger.SaveCustomerChequeDeposit("240-00001", 1000, "LOC", bounced, "D" + bounced, "KCB", "110-00002", "rent", "teller7", "001");
                ledger.SaveCustomerChequeDeposit("240-00001", 1000, "LOC", cancelled, "D" + cancelled, "KCB", "110-00002", "rent", "teller7", "001");
                dal.CommitTrans();
                // Finds each cheque's TransactionNum by its cheque number, so one batch is built
                // per cheque.
                Func<string, List<ChequeTransaction>> batch = no => new List<ChequeTransaction> { new ChequeTransaction { AccountNumber = "240-00001", TransactionNum = new ChequeTransaction().GetRecords(dal, YearDB, null, null, null, no, "240-00001", null, null, null).Single().TransactionNum, ChequeNum = no } };

                // The maker-checker rule applies to bouncing as it does to clearing.
                Assert.Equal("You cannot capture  and bounce the same cheque (maker/cheker)", Refused(dal, () => ledger.BounceChequeDeposit(batch(bounced), "teller7", YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, "001")));
                dal.BeginTrans();
                ledger.BounceChequeDeposit(batch(bounced), "supervisor", YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, "001");
                ledger.CancelChequeDeposit(batch(cancelled), "supervisor", YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, "001");
                dal.CommitTrans();

                Assert.Equal("Bounced", new ChequeTransaction().GetRecords(dal, YearDB, null, null, null, bounced, "240-00001", null, null, null).Single().ChequeStatusType);
                Assert.Equal("Cancelled", new ChequeTransaction().GetRecords(dal, YearDB, null, null, null, cancelled, "240-00001", null, null, null).Single().ChequeStatusType);
                // Both 1000 deposits, with their commission and duty, are undone; the member is
                // left paying only the 150 bounce commission of type LOC, which goes to 310-00003.
                Assert.Equal(member - 150, ledger.GetAccountBalance("240-00001"));
                Assert.Equal(uncleared, ledger.GetAccountBalance("140-00001"));
                Assert.Equal(commission + 150, ledger.GetAccountBalance("310-00003"));
                Assert.Equal(excise, ledger.GetAccountBalance("230-00001"));
                // Once bounced, a cheque can no longer be cancelled.
                Assert.Equal("Cannot Cancel Cheque. Invalid Cheque Status", Refused(dal, () => ledger.CancelChequeDeposit(batch(bounced), "supervisor", YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, "001")));
            }
        }

        [Fact]
        public void ChequeSale_ChargesTheMemberTheChequeCommissionAndDuty()
        {
            using (DAL dal = OpenWithTills())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                Fund(dal, ledger, "130-00001", 3000);
                dal.BeginTrans();
                // The 3000 deposit gives the member enough to pay for the sale and its charges.
                ledger.PostTellerTransaction(TellerCashTransactionTypes.CASH_DEPOSIT, 3000, "S1", "", "240-00001", "teller7", new List<TransactionChargeDetail>(), "001");
                dal.CommitTrans();
                decimal member = ledger.GetAccountBalance("240-00001"), bank = ledger.GetAccountBalance("110-00002"), withholding = ledger.GetAccountBalance("230-00002"), commission = ledger.GetAccountBalance("310-00003"), excise = ledger.GetAccountBalance("230-00001");
                string chequeNo = "S" + Guid.NewGuid().ToString("N").Substring(0, 6);

                dal.BeginTrans();
                // "1" selects the cheque sale type with MyID 1 set up in OpenWithTills; the method
                // reports success with true.
                Assert.True(ledger.PostCustomerChequeSale("240-00001", 2000, "teller7", chequeNo, "DS" + chequeNo, "Landlord", "1", "001"));
                dal.CommitTrans();
                // 2,000 paid out of the bank, commission 100 of which 90 goes to withholding, duty 20% of the 10 kept
                Assert.Equal(member - 2000 - 100 - 2, ledger.GetAccountBalance("240-00001"));
                // The 2000 leaves the sale type's debit account 110-00002.
                Assert.Equal(bank - 2000, ledger.GetAccountBalance("110-00002"));
                Assert.Equal(commission + 10, ledger.GetAccountBalance("310-00003"));
                Assert.Equal(withholding + 90, ledger.GetAccountBalance("230-00002"));
                Assert.Equal(excise + 2, ledger.GetAccountBalance("230-00001"));
                // The sold cheque number is written to the leaf register.
                Assert.Equal(chequeNo, dal.GetTableCellValue("SELECT ChequeNumber FROM Main.ChequeLeafRegister WHERE ChequeNumber='" + chequeNo + "'"));

                // Asking for the whole balance is refused, because the commission and duty would
                // take the account below zero.
                Assert.Equal("Transaction will result to customers account balance being negative", Refused(dal, () => ledger.PostCustomerChequeSale("240-00001", member, "teller7", "S2", "DS2", "Landlord", "1", "001")));
                Assert.Equal("Cheque Amount Cannot be Zero or less", Refused(dal, () => ledger.PostCustomerChequeSale("240-00001", 0, "teller7", "S3", "DS3", "Landlord", "1", "001")));
                Assert.Equal("Cannot Post To Non-Customer Accounts", Refused(dal, () => ledger.PostCustomerChequeSale("410-00001", 10, "teller7", "S4", "DS4", "Landlord", "1", "001")));
            }
        }

        [Fact]
        public void PettyCash_IsCapturedApprovedByAnotherUserAndPaid()
        {
            using (DAL dal = OpenWithTills())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                Fund(dal, ledger, "130-00001", 1000);
                decimal till = ledger.GetAccountBalance("130-00001"), office = ledger.GetAccountBalance("410-00001"), member = ledger.GetAccountBalance("240-00001");
                // Lists petty cash rows captured by "clerk" with flag "N" and the given pay mode;
                // Last is taken as the newest capture.
                Func<string, List<PettyCash>> captured = payMode => new PettyCash().GetRecords(dal, YearDB, null, null, null, null, "N", payMode, null).Where(p => p.CaptureUser == "clerk").ToList();

                // A teller payment without PaidTo is refused as having no payee.
                Assert.Equal("Invalid Payee", Assert.Throws<LantaBexException>(() => ledger.SaveNewAutoPettyCash(new List<PettyCash> { new PettyCash { ExpenseAcc = "410-00001", PayMode = "TELLER", Amount = 120, IDNumber = "1" } }, "clerk", "001")).Message);
                ledger.SaveNewAutoPettyCash(new List<PettyCash> { new PettyCash { ExpenseAcc = "410-00001", PayMode = "TELLER", Amount = 120, PaidTo = "cleaner", IDNumber = "22334455", Description = "cleaning" } }, "clerk", "001");
                PettyCash paid = captured("TELLER").Last();
                // A new capture is saved with status Appraised.
                Assert.Equal("Appraised", paid.Status);
                // The teller cannot pay it until it is approved.
                Assert.Equal("Document Not Found", Refused(dal, () => ledger.PostTellerPettyCash(YearDB, paid.DocNo, Till(dal, "teller7"), "001")));
                // The capturing user cannot approve their own entry; the call runs outside a
                // transaction and still throws.
                Assert.StartsWith("Failed to Change Petty Cash  Status for DocNo " + paid.DocNo, Assert.Throws<LantaBexException>(() => ledger.ApproveRejectPettyCash(YearDB, new List<PettyCash> { paid }, "clerk", "Approve", null)).Message);

                ledger.ApproveRejectPettyCash(YearDB, new List<PettyCash> { paid }, "manager", "Approve", null);
                dal.BeginTrans();
                ledger.PostTellerPettyCash(YearDB, paid.DocNo, Till(dal, "teller7"), "001");
                dal.CommitTrans();
                // The expense account takes the 120 and teller7's till pays it out, in a single
                // teller row.
                Assert.Equal(office + 120, ledger.GetAccountBalance("410-00001"));
                Assert.Equal(till - 120, ledger.GetAccountBalance("130-00001"));
                Assert.Equal(1, TellerRows(dal, paid.DocNo));
                Assert.Equal("Posted", new PettyCash().GetRecords(dal, YearDB, null, paid.DocNo, null, null, null, null, null).Single().Status);

                // CUSTOMER pay mode credits the member account instead of paying over the counter,
                // so no PaidTo is given.
                ledger.SaveNewAutoPettyCash(new List<PettyCash> { new PettyCash { ExpenseAcc = "410-00001", PayMode = "CUSTOMER", CustomerAcc = "240-00001", Amount = 80, Description = "refund of fare" } }, "clerk", "001");
                PettyCash credited = captured("CUSTOMER").Last();
                ledger.ApproveRejectPettyCash(YearDB, new List<PettyCash> { credited }, "manager", "Approve", null);
                dal.BeginTrans();
                ledger.PostNonTellerPettyCash(YearDB, new List<PettyCash> { credited }, "poster", "001");
                dal.CommitTrans();
                // The expense account has now taken 120 + 80 = 200 in this test.
                Assert.Equal(office + 200, ledger.GetAccountBalance("410-00001"));
                Assert.Equal(member + 80, ledger.GetAccountBalance("240-00001"));

                ledger.SaveNewAutoPettyCash(new List<PettyCash> { new PettyCash { ExpenseAcc = "410-00001", PayMode = "TELLER", Amount = 40, PaidTo = "driver", IDNumber = "11223344", Description = "fuel" } }, "clerk", "001");
                PettyCash rejected = captured("TELLER").Last();
                ledger.ApproveRejectPettyCash(YearDB, new List<PettyCash> { rejected }, "manager", "Reject", "no receipt");
                PettyCash refusal = new PettyCash().GetRecords(dal, YearDB, null, rejected.DocNo, null, null, null, null, null).Single();
                // Rejection stores both the Rejected status and the reason.
                Assert.Equal(("Rejected", "no receipt"), (refusal.Status, refusal.RejectionReason));
                // A rejected document cannot be paid, just like one not yet approved.
                Assert.Equal("Document Not Found", Refused(dal, () => ledger.PostTellerPettyCash(YearDB, rejected.DocNo, Till(dal, "teller7"), "001")));
                // Only "Approve" and "Reject" are accepted as actions.
                Assert.Equal("Invalid Approve/Reject Action", Assert.Throws<LantaBexException>(() => ledger.ApproveRejectPettyCash(YearDB, new List<PettyCash> { rejected }, "manager", "Maybe", null)).Message);
            }
        }
    }
}
