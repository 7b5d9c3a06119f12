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
    /// The ledger: the module's chart of accounts made through Accounting itself, and postings through its calls.
    /// </summary>
    public class AccountingTests
    {
        private static readonly string YearDB = TestDatabase.YearDB;
        private static bool chartMade;

        public static Accounting Ledger(DAL dal)
        {
            GlobalVariables.Init(dal);
            return new Accounting(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime(), GlobalVariables.ListOfAllFinancialPeriods, null);
        }

        /// <summary>
        /// The BOSA module's main accounts and, under them, cash and bank (assets), member deposits, a member's two savings
        /// accounts and excise duty (liabilities), fees (income), office expenses and stationery, made once on a database.
        /// </summary>
        public static DAL OpenWithChart()
        {
            DAL dal = TestDatabase.Open();
            if (!chartMade && !Ledger(dal).AccountExists("110-00000", "BOSA", false))
            {
                Accounting ledger = Ledger(dal);
                dal.ExecuteQuery("INSERT IGNORE INTO Main.ReportHeaders(RptGroupCode,RptTitleCode,RptTitleName) VALUES('001','OPEX','Operating Expenses')");
                dal.BeginTrans();
                ledger.SetUpModuleMainAccounts("BOSA", "100-00000", "ASSETS", "200-00000", "LIABILITIES", "300-00000", "INCOME", "400-00000", "EXPENSES");
                dal.CommitTrans();
                dal.BeginTrans();
                ledger.CreateAccount("BOSA", "100-00000", "110-00000", "cash and bank", "", "NO", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "110-00000", "110-00001", "cash at hand", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "110-00000", "110-00002", "bank account", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "200-00000", "210-00001", "member deposits", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "300-00000", "310-00001", "fees income", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "400-00000", "410-00001", "office expenses", "OPEX", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "400-00000", "410-00002", "stationery", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "200-00000", "220-00000", "savings accounts", "", "NO", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "220-00000", "220-00001", "ann mutua savings", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "220-00000", "220-00002", "ann mutua holiday savings", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "200-00000", "230-00001", "excise duty payable", "", "YES", "YES", "", "tester");
                dal.CommitTrans();
            }
            if (!chartMade)
            {
                // a member, and the deposits scheme whose balance the member deposits account holds
                dal.ExecuteQuery("INSERT IGNORE INTO Main.Employer(EmployerCode,EmployerName) VALUES('E7','County Government')");
                dal.ExecuteQuery("INSERT IGNORE INTO Main.MembersMasterFile(MemberNo,EmployerCode,PayrollNo,Surname,OtherNames,IDNumber,BranchCode,PhoneNo) VALUES('M700','E7','P700','Mutua','Ann','70070070','001','0711700700')");
                dal.ExecuteQuery("INSERT IGNORE INTO Main.SavingSchemes(SchemeCode,SchemeName,SchemeAcc) SELECT 'DEP','Deposits',sysCode FROM Main.AccountsList WHERE UserCode='210-00001' AND ClassCode='BOSA'");
            }
            chartMade = true;
            return dal;
        }

        private static string Period { get { return GlobalVariables.saccoSetting.LatestPeriodCode; } }

        private static string PeriodName { get { return GlobalVariables.saccoSetting.LatestPeriodName; } }

        /// <summary>
        /// The rows a document left in this period's Transactions: their count, debits and credits.
        /// </summary>
        private static (int Rows, decimal Debits, decimal Credits) Posted(DAL dal, string documentNo)
        {
            DataRow row = dal.GetRecordsAsDataTable("SELECT COUNT(*) AS N,IFNULL(SUM(Debit),0) AS D,IFNULL(SUM(Credit),0) AS C FROM " + YearDB + ".Transactions" + Period + " WHERE Document_no='" + documentNo + "'").Rows[0];
            return (Convert.ToInt32(row["N"]), Convert.ToDecimal(row["D"]), Convert.ToDecimal(row["C"]));
        }

        private static GeneralTransactions Entry(string documentType, string drType, string drAccount, string crType, string crAccount, decimal amount)
        {
            return new GeneralTransactions { PeriodCode = Period, DocumentType = documentType, DrTransType = drType, DrAccount = drAccount, CrTransType = crType, CrAccount = crAccount,
                Amount = amount.ToString(), Description = documentType + " entry", DocumentDate = DateTime.Now.ToString("yyyy-MM-dd"), Status = "APPROVED", Posted = "N" };
        }

        /// <summary>
        /// The document of the type that was saved last, unposted.
        /// </summary>
        private static string LastUnposted(Accounting ledger, string documentType)
        {
            return ledger.GetGeneralTransactionsSummary(YearDB, Period, "UNPOSTED", documentType, "001").Rows.Cast<DataRow>().Last()["DocumentNo"].ToString();
        }

        [Fact]
        public void ChartOfAccounts_IsMadeAndReadThroughAccounting()
        {
            using (DAL dal = OpenWithChart())
            {
                Accounting ledger = Ledger(dal);
                Assert.True(ledger.IsModuleAccountsSet());
                Assert.True(ledger.IsChartOfAccountsSet());
                Assert.False(ledger.IsLoanControlAccount("110-00001"));
                Assert.True(ledger.AccountExists("110-00001", "BOSA"));
                Assert.False(ledger.AccountExists("110-00009", "BOSA"));
                Assert.Equal("Cash At Hand", ledger.GetAccountName("110-00001", "BOSA"));
                Account expenses = new Account().GetAccount(dal, "410-00001", "BOSA");
                Assert.Equal(("OPEX", ""), (expenses.RptCode, expenses.AccountShortCode));
                string cashSysCode = ledger.GetAccountSysCode("110-00001", "BOSA");
                Assert.Equal(ledger.GetAccountSysCode("110-00000", "BOSA", false) + "-1", cashSysCode);
                Assert.StartsWith(AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID + "-", cashSysCode);
                Assert.True(ledger.AccountIsHeader("110-00000"));
                Assert.False(ledger.AccountIsHeader("110-00001"));
                Assert.Equal(new[] { "110-00001", "110-00002" }, ledger.GetSubAccounts("110-00000", "BOSA").Select(a => a.UserCode).OrderBy(c => c));
                Assert.Contains(ledger.GetGLAccounts(AccountTypeName.ACCOUNT_TYPE_INCOME_NAME, true, "BOSA"), a => a.UserCode == "310-00001");
                Assert.DoesNotContain(ledger.GetGLAccounts(AccountTypeName.ACCOUNT_TYPE_INCOME_NAME, true, "BOSA"), a => a.UserCode == "110-00001");

                Assert.True(ledger.ProcessChartOfAccountsHeaders("root"));
                DataRow header = ledger.GetChartOfAccounts("root").Rows.Cast<DataRow>().Single(r => Convert.ToString(r["UserCode"]) == "110-00000");
                Assert.Equal("Y", Convert.ToString(header["AccIsTitle"]));

                LantaBexException duplicate = Assert.Throws<LantaBexException>(() => ledger.CreateAccount("BOSA", "110-00000", "110-00001", "again", "", "YES", "YES", "", "tester"));
                Assert.Equal("Account Code 110-00001 Exists", duplicate.Message);
                Assert.Equal("Invalid account number format 11-0001", Assert.Throws<LantaBexException>(() => ledger.CreateAccount("BOSA", "110-00000", "11-0001", "short", "", "YES", "YES", "", "tester")).Message);
                Assert.Equal("Invalid header account", Assert.Throws<LantaBexException>(() => ledger.CreateAccount("BOSA", "999-99999", "110-00003", "orphan", "", "YES", "YES", "", "tester")).Message);
                Assert.Equal("No Code tested here!!!!!", Assert.Throws<LantaBexException>(() => ledger.UpdateTBBals("BOSA", YearDB, "01", "12", false)).Message);
            }
        }

        [Fact]
        public void PostTransaction_LeavesBalancedRowsAndMovesTheBalances()
        {
            using (DAL dal = OpenWithChart())
            {
                Accounting ledger = Ledger(dal);
                decimal cash = ledger.GetAccountBalance("110-00001"), header = ledger.GetAccountBalance("110-00000"), deposits = ledger.GetAccountBalance("210-00001");
                string doc = "PT" + Guid.NewGuid().ToString("N").Substring(0, 8);

                dal.BeginTrans();
                ledger.PostTransaction(YearDB, Period, PeriodName, "110-00001", ledger.GetAccountSysCode("110-00001", "BOSA"), "210-00001", ledger.GetAccountSysCode("210-00001", "BOSA"),
                    "Deposit", doc, 1000, "tester", null, null, "cash deposited", null, null, null, null, null, "001");
                dal.CommitTrans();

                Assert.Equal((2, 1000m, 1000m), Posted(dal, doc));
                Assert.Equal(cash + 1000, ledger.GetAccountBalance("110-00001"));
                Assert.Equal(header + 1000, ledger.GetAccountBalance("110-00000"));
                Assert.Equal(deposits + 1000, ledger.GetAccountBalance("210-00001"));
                Assert.True(ledger.AccountHasTransacted("110-00001", "BOSA"));
            }
        }

        [Fact]
        public void PostTransaction_RefusesZeroAmountsAndClosedPeriods_AndRollsBackTheDocument()
        {
            using (DAL dal = OpenWithChart())
            {
                Accounting ledger = Ledger(dal);
                string cashSys = ledger.GetAccountSysCode("110-00001", "BOSA"), depositsSys = ledger.GetAccountSysCode("210-00001", "BOSA");
                string doc = "PT" + Guid.NewGuid().ToString("N").Substring(0, 8);
                decimal cash = ledger.GetAccountBalance("110-00001");

                dal.BeginTrans();
                ledger.PostTransaction(YearDB, Period, PeriodName, "110-00001", cashSys, "210-00001", depositsSys, "Deposit", doc, 500, "tester", null, null, "first line", null, null, null, null, null, "001");
                LantaBexException zero = Assert.Throws<LantaBexException>(() => ledger.PostTransaction(YearDB, Period, PeriodName, "110-00001", cashSys, "210-00001", depositsSys,
                    "Deposit", doc, 0, "tester", null, null, "second line", null, null, null, null, null, "001"));
                dal.RollBackTrans();
                Assert.Equal("Error_PostTransaction :Transaction amount cannot be zero", zero.Message);
                Assert.Equal((0, 0m, 0m), Posted(dal, doc));
                Assert.Equal(cash, ledger.GetAccountBalance("110-00001"));

                dal.ExecuteQuery("UPDATE " + YearDB + ".BOSAFinancialMonths SET Status='CLOSED' WHERE MonthID='01'");
                try
                {
                    dal.BeginTrans();
                    LantaBexException closed = Assert.Throws<LantaBexException>(() => ledger.PostTransaction(YearDB, "01", "January", "110-00001", cashSys, "210-00001", depositsSys,
                        "Deposit", doc, 100, "tester", null, null, "late entry", null, null, null, null, null, "001"));
                    dal.RollBackTrans();
                    Assert.StartsWith("Invalid Post Period", closed.Message);
                }
                finally
                {
                    dal.ExecuteQuery("UPDATE " + YearDB + ".BOSAFinancialMonths SET Status='OPENED' WHERE MonthID='01'");
                }
            }
        }

        [Fact]
        public void ReceiptsAndPayments_AreSavedUnpostedThenPostedByAnotherUser()
        {
            using (DAL dal = OpenWithChart())
            {
                Accounting ledger = Ledger(dal);
                decimal expenses = ledger.GetAccountBalance("410-00001"), cash = ledger.GetAccountBalance("110-00001");

                Assert.Equal("Invalid DR Account", Assert.Throws<LantaBexException>(() => ledger.SaveReceiptsAndPayments(YearDB, Period, "001", "clerk",
                    new List<GeneralTransactions> { Entry("PAYMENT", "O", "999-99999", "O", "110-00001", 250) })).Message);

                dal.BeginTrans();
                ledger.SaveReceiptsAndPayments(YearDB, Period, "001", "clerk", new List<GeneralTransactions> { Entry("PAYMENT", "O", "410-00001", "O", "110-00001", 250) });
                dal.CommitTrans();
                string doc = LastUnposted(ledger, "PAYMENT");
                Assert.Equal("250", ledger.GetGeneralTransactionsDetails(YearDB, Period, "PAYMENT", doc).Single().Amount);
                Assert.Equal(expenses, ledger.GetAccountBalance("410-00001"));

                dal.BeginTrans();
                LantaBexException ownPosting = Assert.Throws<LantaBexException>(() => ledger.PostGeneralTransaction(YearDB, Period, "PAYMENT", doc, "clerk", "001"));
                dal.RollBackTrans();
                Assert.EndsWith("might be already posted or Check Post User/Appraisal User/Approve User ", ownPosting.Message);
                Assert.Equal((0, 0m, 0m), Posted(dal, doc));

                dal.BeginTrans();
                ledger.PostGeneralTransaction(YearDB, Period, "PAYMENT", doc, "poster", "001");
                dal.CommitTrans();
                Assert.Equal((2, 250m, 250m), Posted(dal, doc));
                Assert.Equal(expenses + 250, ledger.GetAccountBalance("410-00001"));
                Assert.Equal(cash - 250, ledger.GetAccountBalance("110-00001"));
                GeneralTransactions payment = ledger.GetGeneralTransactionsDetails(YearDB, Period, "PAYMENT", doc).Single();
                Assert.Equal("Y", payment.Posted);
                // saved back as it was read, its dates as dd/MM/yyyy, the entry keeps its entry date
                payment.SaveAsEdit(dal, YearDB, payment.RefID);
                Assert.Equal(payment.DateIn, ledger.GetGeneralTransactionsDetails(YearDB, Period, "PAYMENT", doc).Single().DateIn);
            }
        }

        [Fact]
        public void MemberDocuments_PostToTheLedgerAndTheMembersStatement()
        {
            using (DAL dal = OpenWithChart())
            {
                Accounting ledger = Ledger(dal);
                string shares = "SELECT IFNULL(SUM(Share_Cr-Share_Dr),0) FROM " + YearDB + ".MEM_STATEMENT" + Period + " WHERE Payroll_No='P700' AND Scheme='DEP'";
                decimal before = Convert.ToDecimal(dal.GetTableCellValue(shares)), deposits = ledger.GetAccountBalance("210-00001");

                GeneralTransactions refund = Entry("MPA", "O", "110-00001", "S", "210-00001", 300);
                refund.CrEmpCode = "E7"; refund.CrPayrollNo = "P700"; refund.CrSchemeCode = "DEP";
                dal.BeginTrans();
                ledger.SaveRefundsAndMPATransactions(YearDB, Period, "001", "clerk", new List<GeneralTransactions> { refund });
                ledger.PostGeneralTransaction(YearDB, Period, "MPA", LastUnposted(ledger, "MPA"), "poster", "001");
                dal.CommitTrans();
                Assert.Equal(before + 300, Convert.ToDecimal(dal.GetTableCellValue(shares)));
                Assert.Equal(deposits + 300, ledger.GetAccountBalance("210-00001"));

                GeneralTransactions note = Entry("DRCR", "S", "DEP", "O", "310-00001", 40);
                note.DrPayrollNo = "M700";
                dal.BeginTrans();
                ledger.SaveDrCrWin(YearDB, Period, "001", "clerk", new List<GeneralTransactions> { note });
                ledger.PostGeneralTransaction(YearDB, Period, "DRCR", LastUnposted(ledger, "DRCR"), "poster", "001");
                dal.CommitTrans();
                Assert.Equal(before + 260, Convert.ToDecimal(dal.GetTableCellValue(shares)));
                Assert.Equal(deposits + 260, ledger.GetAccountBalance("210-00001"));

                GeneralTransactions unknownMember = Entry("DRCR", "S", "DEP", "O", "310-00001", 40);
                unknownMember.DrPayrollNo = "NOBODY";
                Assert.Equal("Invalid Member DR record", Assert.Throws<LantaBexException>(() => ledger.SaveDrCr(YearDB, Period, "001", "clerk", new List<GeneralTransactions> { unknownMember })).Message);

                dal.BeginTrans();
                Assert.Equal("MPA: Scheme Code missing", Assert.Throws<LantaBexException>(() => ledger.PostMemberTransaction(YearDB, Period, "E7", "P700", null, null, "X1", "MPA", "no scheme", 10, 0)).Message);
                dal.RollBackTrans();
            }
        }

        [Fact]
        public void GLAccounts_AreEditedRenamedAndNumbered()
        {
            using (DAL dal = OpenWithChart())
            {
                Accounting ledger = Ledger(dal);
                dal.BeginTrans();
                Account moved = ledger.EditGLAccount("tester", "BOSA", "410-00002", "410-00009", "printing", "", "YES", "YES", "N");
                dal.CommitTrans();
                Assert.Equal("printing", moved.AccountName);
                Assert.False(ledger.AccountExists("410-00002", "BOSA"));
                dal.BeginTrans();
                Assert.Equal("Account cannot be editted", Assert.Throws<LantaBexException>(() => ledger.EditGLAccount("tester", "BOSA", "300-00000", "300-00000", "income", "", "NO", "YES", "N")).Message);
                Assert.Equal("Invalid New Account No 4100-0002", Assert.Throws<LantaBexException>(() => ledger.EditGLAccount("tester", "BOSA", "410-00009", "4100-0002", "x", "", "YES", "YES", "N")).Message);
                ledger.EditGLAccount("tester", "BOSA", "410-00009", "410-00002", "stationery", "", "YES", "YES", "N");
                dal.CommitTrans();

                AccountsList old = new AccountsList().GetRecords(dal, "BOSA", "410-00002").Single();
                AccountsList renamed = new AccountsList().GetRecords(dal, "BOSA", "410-00002").Single();
                renamed.AccountName = "Stationery And Printing";
                Assert.True(ledger.SaveEditedAccount(old, renamed, "tester"));
                Assert.Equal("Stationery And Printing", ledger.GetAccountName("410-00002", "BOSA"));

                Account savings = new Account().GetAccount(dal, "220-00000", "BOSA");
                Assert.Equal("Parameters to generate account numbers not set", Assert.Throws<LantaBexException>(() => ledger.GenerateNewAccountNo(savings, "BOSA")).Message);
                dal.ExecuteQuery("INSERT IGNORE INTO Main.OptionalSettings(Setting,Value) VALUES('AutoGenerateSavingsAcc','Y')");
                dal.ExecuteQuery("INSERT IGNORE INTO Main.ChequeWdrBeforeMatutity(ParamType,MinDrAmt,DrRate) VALUES('ASAU',5,10)");
                try
                {
                    // the digits from the 5th to the 9th are the running number under the header: 220-00001 and 220-00002 are taken
                    Assert.Equal("220-00003", ledger.GenerateNewAccountNo(savings, "BOSA"));
                    // the digit positions are the savings module's; another class has none to number by
                    Assert.Equal("Parameters to generate account numbers not set", Assert.Throws<LantaBexException>(() => ledger.GenerateNewAccountNo(savings, "FOSA")).Message);
                }
                finally
                {
                    dal.ExecuteQuery("DELETE FROM Main.OptionalSettings WHERE Setting='AutoGenerateSavingsAcc'");
                    dal.ExecuteQuery("DELETE FROM Main.ChequeWdrBeforeMatutity WHERE ParamType='ASAU'");
                }
            }
        }

        [Fact]
        public void BalancesAsAtADate_AndTheMonthsProfit_FollowThePostings()
        {
            using (DAL dal = OpenWithChart())
            {
                Accounting ledger = Ledger(dal);
                Account bank = new Account().GetAccount(dal, "110-00002", "BOSA");
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                decimal openingBefore, closingBefore, opening, closing;
                ledger.GetAccountBalanceAsAtDate(bank, YearDB, Period, today, out openingBefore, out closingBefore);
                decimal profit = ledger.GetMonthProfitOrLoss(dal, YearDB, Period, PeriodName);

                dal.BeginTrans();
                ledger.PostTransaction(YearDB, Period, PeriodName, "110-00002", bank.AccountSysCode, "310-00001", ledger.GetAccountSysCode("310-00001", "BOSA"),
                    "Fees", "F" + Guid.NewGuid().ToString("N").Substring(0, 8), 700, "tester", null, null, "fees banked", null, null, null, null, null, "001");
                dal.CommitTrans();

                ledger.GetAccountBalanceAsAtDate(bank, YearDB, Period, today, out opening, out closing);
                Assert.Equal(openingBefore, opening);
                Assert.Equal(closingBefore + 700, closing);
                Assert.Equal(profit + 700, ledger.GetMonthProfitOrLoss(dal, YearDB, Period, PeriodName));
            }
        }

        [Fact]
        public void PostCustomerCashTransfer_MovesMoneyBetweenTheMembersOwnAccounts()
        {
            using (DAL dal = OpenWithChart())
            {
                Accounting ledger = Ledger(dal);
                SaccoMember ann = new SaccoMember().GetRecords(dal, "E7", "P700").Single();
                Func<decimal, CustomerCashTransfers> transfer = amount => new CustomerCashTransfers { RequestID = Guid.NewGuid().ToString(), SourceAccNo = "220-00001", DestAccNo = "220-00002", TransferAmount = amount, TransType = "transfer_to_own_account" };
                bool posted;

                dal.ExecuteQuery("DELETE FROM Main.AgenySettings WHERE SettingName='EnableCustomerCashTransfers'");
                dal.BeginTrans();
                Assert.Equal("Cash transfer Service is not active", Assert.Throws<LantaBexException>(() => ledger.PostCustomerCashTransfer(YearDB, ann, transfer(100), "WEB", out posted)).Message);
                dal.RollBackTrans();

                dal.ExecuteQuery("INSERT IGNORE INTO Main.TypesOfMemberAccounts(AccType,AccountCode,ClassCode) VALUES('Savings Accounts','220-00000','BOSA')");
                foreach (string account in new[] { "220-00001", "220-00002" })
                {
                    dal.ExecuteQuery("INSERT INTO Main.MembersAccounts(ClassCode,TypeOfAccountCode,Status,AccountNo,OpenningDate) SELECT 'BOSA','220-00000','ACTIVE','" + account + "',CURRENT_DATE() FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM Main.MembersAccounts WHERE AccountNo='" + account + "')");
                    dal.ExecuteQuery("INSERT IGNORE INTO Main.MembersAccountsRelationships(EmployerCode,PayrollNo,AccountNo,ClassCode) VALUES('E7','P700','" + account + "','BOSA')");
                }
                dal.ExecuteQuery("REPLACE INTO Main.AgenySettings(SettingName,SettingValue) VALUES('EnableCustomerCashTransfers','Y'),('AutoPostCustomerCashTransfers','Y'),('MaxCustomerCashTransferPerTransaction','10000'),('MaxCustomerCashTransferPerDay','1000000')");
                dal.ExecuteQuery("DELETE FROM Main.AgencyCharges WHERE ChargeType='CUSTOMER CASH TRANSFERS'");
                dal.ExecuteQuery("INSERT INTO Main.AgencyCharges(ClassCode,AccountNo,ChargeType,FromAmount,ToAmount,ChargeAmount,CommsType) VALUES('BOSA','310-00001','CUSTOMER CASH TRANSFERS',0,100000,30,'FIXED')");
                dal.ExecuteQuery("DELETE FROM Main.ExciseDutySettings");
                dal.ExecuteQuery("INSERT INTO Main.ExciseDutySettings(ExciseDutyAccount,ClassCode,ExciseDutyRate) VALUES('230-00001','BOSA',20)");
                Assert.Equal(20m, ledger.GetExciseDutySettings().ExciseDutyRate);

                dal.BeginTrans();
                ledger.PostTransaction(YearDB, Period, PeriodName, "110-00001", ledger.GetAccountSysCode("110-00001", "BOSA"), "220-00001", ledger.GetAccountSysCode("220-00001", "BOSA"),
                    "Deposit", "D" + Guid.NewGuid().ToString("N").Substring(0, 8), 5000, "tester", null, null, "savings deposit", null, null, null, null, null, "001");
                dal.CommitTrans();
                decimal source = ledger.GetAccountBalance("220-00001"), destination = ledger.GetAccountBalance("220-00002"), excise = ledger.GetAccountBalance("230-00001");

                dal.BeginTrans();
                CustomerCashTransfers done = ledger.PostCustomerCashTransfer(YearDB, ann, transfer(1000), "WEB", out posted);
                dal.CommitTrans();
                Assert.True(posted);
                Assert.Equal((3 * 2, 1036m, 1036m), Posted(dal, done.DocNo));
                Assert.Equal(source - 1036, ledger.GetAccountBalance("220-00001"));
                Assert.Equal(destination + 1000, ledger.GetAccountBalance("220-00002"));
                Assert.Equal(excise + 6, ledger.GetAccountBalance("230-00001"));

                dal.BeginTrans();
                Assert.StartsWith("Insufficient balance to transfer 20,000.00", Assert.Throws<LantaBexException>(() => ledger.PostCustomerCashTransfer(YearDB, ann, transfer(20000), "WEB", out posted)).Message);
                dal.RollBackTrans();
            }
        }
    }
}
