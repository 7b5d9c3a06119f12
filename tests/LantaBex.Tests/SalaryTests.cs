/*
 * Runs the salary workflow through SalariesManager on payroll fixtures that OpenWithPayroll adds
 * on top of the cash office fixtures: creating batches, saving and deleting entries by hand,
 * reading Excel salary files keyed four ways, saving a file's good lines and posting batches. The
 * fixtures are made once, guarded both by a static flag and by whether the salaries control
 * account already exists. Salaries re-initialises GlobalVariables before building each manager,
 * and Period reads the latest period code from those settings. Workbook writes throwaway .xlsx
 * files in the layout the file readers take. A last test feeds dividend parameters and processed
 * figures to DividendsManager and checks the slip's totals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    /// <summary>
    /// Salary batches (captured by hand or read from a file, then posted to the members' accounts) and dividend slips.
    /// </summary>
    public class SalaryTests
    {
        private static readonly string YearDB = TestDatabase.YearDB;
        /// <summary>
        /// Static, shared by every test in the class; set once the payroll fixtures exist.
        /// </summary>
        private static bool payrollMade;

        /// <summary>
        /// Alice Njoroge and Brian Otieno with salary accounts, Carol Mumbua whose salary account is closed; the salaries control
        /// and processing fee accounts (50 a credit); Alice's standing order of 500 from her salary.
        /// </summary>
        private static DAL OpenWithPayroll()
        {
            // Builds on the cash office fixtures, so tills and their accounts exist before the
            // payroll accounts are added.
            DAL dal = CashOfficeTests.OpenWithTills();
            Accounting ledger = AccountingTests.Ledger(dal);
            // The account check also covers a database set up by an earlier run, where the static
            // flag starts false.
            if (payrollMade || ledger.AccountExists("250-00001", "BOSA", false))
            {
                payrollMade = true;
                return dal;
            }
            // The ledger accounts and their member account records are created in one transaction
            // and committed together.
            dal.BeginTrans();
            ledger.CreateAccount("BOSA", "200-00000", "250-00001", "salaries control", "", "YES", "YES", "", "tester");
            ledger.CreateAccount("BOSA", "300-00000", "310-00041", "salary processing fees", "", "YES", "YES", "", "tester");
            string[] holders = { "alice njoroge", "brian otieno", "carol mumbua" };
            for (int i = 0; i < holders.Length; i++)
            {
                // Account numbers run 240-00021 to 240-00023 by appending i + 1 to "240-0002".
                ledger.CreateAccount("BOSA", "240-00000", "240-0002" + (i + 1), holders[i] + " salary", "", "YES", "YES", "", "tester");
                // Only the third holder, Carol, gets a CLOSED account, which yields the "Account
                // is Closed" line in the file test.
                dal.ExecuteQuery("INSERT INTO Main.MembersAccounts(ClassCode,TypeOfAccountCode,Status,AccountNo,OpenningDate) VALUES('BOSA','240-00000','" + (i == 2 ? "CLOSED" : "ACTIVE") + "','240-0002" + (i + 1) + "',CURRENT_DATE())");
            }
            dal.CommitTrans();
            // Each member's SalaryAccount points at their own salary account; Alice's phone number
            // is the one the SMS count checks.
            dal.ExecuteQuery("INSERT INTO Main.MembersMasterFile(MemberNo,EmployerCode,PayrollNo,Surname,OtherNames,IDNumber,BranchCode,PhoneNo,SalaryAccount) VALUES" +
                "('M720','E7','P720','Njoroge','Alice','72072072','001','0711720720','240-00021'),('M721','E7','P721','Otieno','Brian','72172172','001','0711721721','240-00022'),('M722','E7','P722','Mumbua','Carol','72272272','001','0711722722','240-00023')");
            dal.ExecuteQuery("INSERT INTO Main.MembersAccountsRelationships(EmployerCode,PayrollNo,AccountNo,ClassCode) VALUES('E7','P720','240-00021','BOSA'),('E7','P721','240-00022','BOSA'),('E7','P722','240-00023','BOSA')");
            // Salary is the one credit type inserted here, so CreateNewSalaryBatch rejects other
            // credit types such as "Bonus".
            dal.ExecuteQuery("INSERT INTO Main.BOSACreditTypes(CreditName) VALUES('Salary')");
            // Salary posting takes a 50 processing fee into 310-00041 and draws the salaries from
            // control account 250-00001.
            dal.ExecuteQuery("INSERT INTO Main.ControlAccountsConfiguration(Activity,ProcessingFeeAmount,ProcessingFeeAccount,ControlAccount,ModuleName) VALUES('Salary',50,'310-00041','250-00001','BOSA')");
            // A recurring 500 standing order from Alice's salary account to 240-00001, recovered
            // at the SALARY point, so posting her salary also pays it.
            dal.ExecuteQuery("INSERT INTO Main.StandingOrder(ClassCode,DocDate,DocNum,Details,DebitAcc,CreditAcc,Amount,IsGoingBOSA,RecoveryPoint,IsRecurrent,Frequency) VALUES('BOSA',CURRENT_DATE(),'STO-SAL1','rent','240-00021','240-00001',500,'N','SALARY','Y','MONTHLY')");
            payrollMade = true;
            return dal;
        }

        private static SalariesManager Salaries(DAL dal)
        {
            // Re-initialised on every call so the settings and period reflect the database as it
            // stands now.
            GlobalVariables.Init(dal);
            return new SalariesManager(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime());
        }

        private static string Period { get { return GlobalVariables.saccoSetting.LatestPeriodCode; } }

        private static string NewBatch(DAL dal, string description)
        {
            // The batch header is committed at once, so later transactions or rollbacks in a test
            // leave it in place.
            dal.BeginTrans();
            string batchNo = Salaries(dal).CreateNewSalaryBatch(YearDB, Period, "Salary", dal.GetServerDateTime().DateInUserFormat, description, "CHQ9", "clerk", "001");
            dal.CommitTrans();
            return batchNo;
        }

        /// <summary>
        /// A workbook with one sheet, "Salaries", its first row the column names.
        /// </summary>
        private static string Workbook(string[] columns, params object[][] rows)
        {
            // A GUID in the name keeps each workbook separate from others written by this or
            // earlier runs.
            string path = Path.Combine(Path.GetTempPath(), "salaries-" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (XLWorkbook book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.Worksheets.Add("Salaries");
                // Row 1 holds the column names; data rows start at row 2, and cells are 1-based.
                for (int c = 0; c < columns.Length; c++) sheet.Cell(1, c + 1).Value = columns[c];
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++) sheet.Cell(r + 2, c + 1).Value = rows[r][c];
                book.SaveAs(path);
            }
            return path;
        }

        [Fact]
        public void SalaryBatch_IsCreatedFilledAndEmptied()
        {
            using (DAL dal = OpenWithPayroll())
            {
                SalariesManager salaries = Salaries(dal);
                string batchNo = NewBatch(dal, "December salaries");
                Assert.True(salaries.SalaryBatchNoExists(YearDB, Period, "Salary", batchNo));
                Assert.Contains(batchNo, salaries.GetDistinctSalariesBatchNumbers(YearDB, Period));

                dal.BeginTrans();
                // "Bonus" is not among the credit types, so batch creation fails.
                Assert.Equal("Invalid Credit Type provided", Assert.Throws<LantaBexException>(() => salaries.CreateNewSalaryBatch(YearDB, Period, "Bonus", dal.GetServerDateTime().DateInUserFormat, "", "", "clerk", "001")).Message);
                // A date in the previous year falls outside the selected period.
                Assert.Equal("Date not in Selected Year/Period", Assert.Throws<LantaBexException>(() => salaries.CreateNewSalaryBatch(YearDB, Period, "Salary", "15/06/" + (DateTime.Now.Year - 1), "", "", "clerk", "001")).Message);
                // The saved entry comes back with the payroll number found from the account:
                // 240-00021 belongs to P720.
                Assert.Equal("P720", salaries.SaveSalaryEntry(YearDB, Period, "240-00021", 30000, "Salary", batchNo, "clerk").PayrollNo);
                salaries.SaveSalaryEntry(YearDB, Period, "240-00022", 20000, "Salary", batchNo, "clerk");
                // Saving the same account again replaces its amount: the batch later holds 21,000
                // for Brian, not 20,000 plus 21,000.
                salaries.SaveSalaryEntry(YearDB, Period, "240-00022", 21000, "Salary", batchNo, "clerk");
                // A zero amount is refused.
                Assert.Equal("Invalid amount provided", Assert.Throws<LantaBexException>(() => salaries.SaveSalaryEntry(YearDB, Period, "240-00021", 0, "Salary", batchNo, "clerk")).Message);
                dal.CommitTrans();

                // Ordered by account number, Alice's 30,000 comes before Brian's 21,000.
                Assert.Equal(new[] { 30000m, 21000m }, salaries.GetSalariesBatchTransactions(YearDB, Period, batchNo, "Salary").OrderBy(t => t.AccountNo).Select(t => t.Amount));
                SalaryBatchSummary summary = salaries.GetSalariesBatchesSummary(YearDB, Period, "001", "Salary", "N").Single(s => s.BatchNo == batchNo);
                // The batch summary totals 30,000 + 21,000 = 51,000 over 2 entries and keeps the
                // description and cheque number given at creation.
                Assert.Equal((51000m, 2, "December salaries", "CHQ9"), (summary.Totals, summary.TransCount, summary.Description, summary.ChequeNo));

                dal.BeginTrans();
                salaries.DeleteSalaryEntry(YearDB, Period, "240-00022", "Salary", batchNo, "clerk");
                // A second delete of the same entry finds nothing and throws instead of passing
                // silently.
                Assert.Equal("Nothing deleted. Transaction might already be posted", Assert.Throws<LantaBexException>(() => salaries.DeleteSalaryEntry(YearDB, Period, "240-00022", "Salary", batchNo, "clerk")).Message);
                // Deleting the batch removes both its header and its remaining entries, as the two
                // checks after the commit show.
                salaries.DeleteSalaryBatch(YearDB, Period, "Salary", batchNo, "clerk");
                dal.CommitTrans();
                Assert.False(salaries.SalaryBatchNoExists(YearDB, Period, "Salary", batchNo));
                Assert.Empty(salaries.GetSalariesBatchTransactions(YearDB, Period, batchNo, "Salary"));
            }
        }

        [Fact]
        public void SalaryFile_IsReadLineByLine_AndOnlyItsGoodLinesAreSaved()
        {
            using (DAL dal = OpenWithPayroll())
            {
                // Five rows, each meant to reach a different outcome; the first amount has three
                // decimals.
                string byPayroll = Workbook(new[] { "EmployerCode", "PayrollNo", "MemberNames", "Amount" },
                    new object[] { "E7", "P720", "Alice Njoroge", 30000.456 }, new object[] { "E7", "P799", "Nobody", 1000 },
                    new object[] { "E7", "P721", "Brian Otieno", -5 }, new object[] { "E7", "P722", "Carol Mumbua", 25000 }, new object[] { "", "P721", "Brian Otieno", 100 });
                List<SalaryFileReadResults> lines = Salaries(dal).ProcessSalaryExcelFile(TestDatabase.Settings, "ExcelFile_UsingPayrollNoAndEmployerCode", byPayroll, "Salaries", false, null);
                // One result per row in file order: the empty string marks a good line, then an
                // unknown payroll, a negative amount, Carol's closed account and a blank employer
                // code.
                Assert.Equal(new[] { "", "Member Record not found", "Invalid Amount", "Account is Closed", "Invalid EmployerCode or PayrollNo" }, lines.Select(l => l.Error));
                // The amount is rounded to two places and kept as text: 30000.456 becomes
                // "30000.46".
                Assert.Equal(("240-00021", "30000.46"), (lines[0].AccountNo, lines[0].Amount));

                string byAccount = Workbook(new[] { "AccountNo", "AccountName", "Amount" }, new object[] { "240-00022", "Brian", 21000 }, new object[] { "240-09999", "Nobody", 10 }, new object[] { "", "Blank", 10 });
                // Keyed by account: an unknown number and a blank one fail differently.
                Assert.Equal(new[] { "", "Account Not Found", "Invalid Account No" }, Salaries(dal).ProcessSalaryExcelFile(TestDatabase.Settings, "ExcelFile_UsingAccountNumbers", byAccount, "Salaries", false, null).Select(l => l.Error));
                string byId = Workbook(new[] { "IDNumber", "MemberNames", "Amount" }, new object[] { "72172172", "Brian", 21000 }, new object[] { "00000000", "Nobody", 10 });
                // Keyed by ID number: a match resolves the payroll number, a miss leaves it null.
                Assert.Equal(new[] { ("", "P721"), ("Member Record not found", null) }, Salaries(dal).ProcessSalaryExcelFile(TestDatabase.Settings, "ExcelFile_UsingIDNumbers", byId, "Salaries", false, null).Select(l => (l.Error, l.PayrollNo)));
                string byPayrollOnly = Workbook(new[] { "PayrollNo", "MemberNames", "Amount" }, new object[] { "P720", "Alice", 100 });
                Assert.Equal("240-00021", Salaries(dal).ProcessSalaryExcelFile(TestDatabase.Settings, "ExcelFile_UsingPayrollNoWithoutEmployerCode", byPayrollOnly, "Salaries", false, null).Single().AccountNo);
                // An unknown file type throws; ThrowsAny is used, so only the message is checked,
                // not the exception type.
                Assert.Equal("Unknown file type specified", Assert.ThrowsAny<Exception>(() => Salaries(dal).ProcessSalaryExcelFile(TestDatabase.Settings, "CsvFile", byPayroll, "Salaries", false, null)).Message);

                string batchNo = NewBatch(dal, "from the payroll file");
                // Saving re-reads the file and reports every line, good or bad.
                List<SalaryFileReadResults> saved = Salaries(dal).SaveSalaryFile(TestDatabase.Settings, byPayroll, YearDB, Period, batchNo, "Salary", "ExcelFile_UsingPayrollNoAndEmployerCode", "Salaries", "clerk", false, null);
                Assert.Equal(4, saved.Count(l => l.Error != ""));
                // Only the one good line becomes a batch entry, so Single holds.
                OtherCreditAdvice entry = Salaries(dal).GetSalariesBatchTransactions(YearDB, Period, batchNo, "Salary").Single();
                // The saved amount is the rounded 30,000.46 and starts unposted.
                Assert.Equal(("240-00021", "P720", 30000.46m, "N"), (entry.AccountNo, entry.PayrollNo, entry.Amount, entry.Posted));
                // Saving into a batch number that was never created throws.
                Assert.Equal("Batch Details not found", Assert.Throws<LantaBexException>(() => Salaries(dal).SaveSalaryFile(TestDatabase.Settings, byPayroll, YearDB, Period, "9999", "Salary", "ExcelFile_UsingPayrollNoAndEmployerCode", "Salaries", "clerk", false, null)).Message);
            }
        }

        [Fact]
        public void PostSalaryBatches_CreditsEachNetSalaryOnceAndByAnotherUser()
        {
            using (DAL dal = OpenWithPayroll())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                string batchNo = NewBatch(dal, "December salaries");
                dal.BeginTrans();
                Salaries(dal).SaveSalaryEntry(YearDB, Period, "240-00021", 30000, "Salary", batchNo, "clerk");
                Salaries(dal).SaveSalaryEntry(YearDB, Period, "240-00022", 20000, "Salary", batchNo, "clerk");
                dal.CommitTrans();
                // Balances are taken before posting and compared as differences, since the shared
                // accounts may already carry entries from other tests.
                decimal alice = ledger.GetAccountBalance("240-00021"), brian = ledger.GetAccountBalance("240-00022"), control = ledger.GetAccountBalance("250-00001"),
                    fees = ledger.GetAccountBalance("310-00041"), rent = ledger.GetAccountBalance("240-00001");
                // Baseline count of Alice's salary SMS, for the same reason.
                int alerts = Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(*) FROM SMS.SMSOUTNEW WHERE msisdn='0711720720' AND sms_detail LIKE 'Salary Credited to your account. Amount Ksh 30,000.00%'"));
                // The batch is named only by its number and payment type.
                List<OtherCreditAdvice> batch = new List<OtherCreditAdvice> { new OtherCreditAdvice { BatchNo = batchNo, PaymentType = "Salary" } };

                // Posting by "clerk", the user who captured the entries, returns nothing; the
                // balance checks below show the salaries were credited only once, by the later
                // post.
                Assert.Empty(Salaries(dal).PostSalaryBatches(TestDatabase.Settings, YearDB, Period, batch, "clerk", false, "001", null));
                // A different user posts it, with one error-free result per entry.
                List<SalaryFileReadResults> posted = Salaries(dal).PostSalaryBatches(TestDatabase.Settings, YearDB, Period, batch, "poster", false, "001", null);
                Assert.Equal(new[] { "", "" }, posted.Select(p => p.Error));
                // A repeat post finds nothing left unposted and returns empty.
                Assert.Empty(Salaries(dal).PostSalaryBatches(TestDatabase.Settings, YearDB, Period, batch, "poster", false, "001", null));

                // each salary less the 50 fee and its 20% duty; Alice's 500 standing order from her salary
                Assert.Equal(alice + 30000 - 60 - 500, ledger.GetAccountBalance("240-00021"));
                Assert.Equal(brian + 20000 - 60, ledger.GetAccountBalance("240-00022"));
                // The control account gives up 30,000 + 20,000, the fees account gains two 50 fees
                // (the duty does not go there), and the rent account gains Alice's 500.
                Assert.Equal((control - 50000, fees + 100, rent + 500), (ledger.GetAccountBalance("250-00001"), ledger.GetAccountBalance("310-00041"), ledger.GetAccountBalance("240-00001")));
                Assert.All(Salaries(dal).GetSalariesBatchTransactions(YearDB, Period, batchNo, "Salary"), t => Assert.Equal(("Y", "poster"), (t.Posted, t.PostUser)));
                // Exactly one new alert for Alice, with the amount formatted as 30,000.00.
                Assert.Equal(alerts + 1, Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(*) FROM SMS.SMSOUTNEW WHERE msisdn='0711720720' AND sms_detail LIKE 'Salary Credited to your account. Amount Ksh 30,000.00%'")));

                dal.BeginTrans();
                // A posted batch cannot be deleted; the transaction is rolled back afterwards
                // either way.
                Assert.Equal("Nothing deleted. Transactions might already be posted", Assert.Throws<LantaBexException>(() => Salaries(dal).DeleteSalaryBatch(YearDB, Period, "Salary", batchNo, "clerk")).Message);
                dal.RollBackTrans();
            }
        }

        [Fact]
        public void DividendSlip_ShowsEachMonthsEarningsAndTheProcessedTotals()
        {
            using (DAL dal = OpenWithPayroll())
            {
                SaccoMember alice = new SaccoMember().GetRecords(dal, "E7", "P720").Single();
                // With no dividend parameters for the year, the slip throws.
                Assert.Equal("Deposits Dividends Parameters not set for selected year", Assert.Throws<LantaBexException>(() => new DividendsManager().GetDividendsSlipDetailed(dal, YearDB, alice)).Message);

                // interest on deposits at 10% pro rata (January's 1,200 earns for the whole year), dividends on shares at 15% on the year's balance
                dal.ExecuteQuery("INSERT INTO " + YearDB + ".DividendsParameters(SchemeCode,DisplayOnWebPortal,CalculateUsingMonthlyShares,RateForDeposits,TaxRate,ProcessingFees) VALUES('0001','Y','Y',10,5,100),('0002','Y','N',15,5,100)");
                // Gross less tax less fees gives net: 120 - 6 - 100 = 14 and 360 - 18 - 100 = 242.
                dal.ExecuteQuery("INSERT INTO " + YearDB + ".ProcessedDividends(MemberNo,EmployerCode,PayrollNo,SchemeCode,January,December,TotalDividendsEarnedBeforeTax,TotalTaxCharged,ProcessingFees,DividendsEarnedAfterTaxAndProcessingFees) VALUES" +
                    "('M720','E7','P720','0001',1200,0,120,6,100,14),('M720','E7','P720','0002',0,2400,360,18,100,242)");
                DividendsSlipDetails slip = new DividendsManager().GetDividendsSlipDetailed(dal, YearDB, alice);

                // Totals across both schemes: gross 120 + 360 = 480, tax 6 + 18 = 24, fees 100 +
                // 100 = 200, net 14 + 242 = 256.
                Assert.Equal((480m, 24m, 200m, 256m), (slip.TotalGross, slip.TotalTax, slip.TotalProcesingFees, slip.TotalNet));
                // The pro-rata flags match CalculateUsingMonthlyShares: Y for scheme 0001
                // (deposits), N for 0002 (shares).
                Assert.Equal((true, false), (slip.lntOnDepositsIsProrata, slip.DivOnSharesIsProrata));
                // One row per month, including the ten with no amounts.
                Assert.Equal(12, slip.ReportItems.Count);
                DividendsSlipReportItem january = slip.ReportItems.Single(i => i.Description == "January"), december = slip.ReportItems.Single(i => i.Description == "December");
                // 10% of January's 1,200 = 120; rounded because the figure is calculated.
                Assert.Equal((1200m, 120m), (january.DepositsAmount, Math.Round(january.IntOnDeposits, 2)));
                // 15% of December's 2,400 shares = 360.
                Assert.Equal((2400m, 360m), (december.SharesAmount, Math.Round(december.DividendsOnShares, 2)));
                // Net after deductions equals the net total, since no further deductions apply to
                // Alice.
                Assert.Equal(slip.TotalNet, slip.TotalNetAfterDeductions);
            }
        }
    }
}
