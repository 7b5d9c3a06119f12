/*
 * Exercises ReportsGenerator and OfferLetterGen against a database seeded once from
 * ReportsSeed.sql, then reads each produced file back: PDFs as text through pdftotext, Excel
 * through ClosedXML. Open seeds on its first call only and re-initialises GlobalVariables on every
 * call, and Generator, Jane and the managers read saccoSetting from it. So each test must open the
 * database before building anything else. PdfText collapses column padding to single spaces, so
 * the assertions can match whole report lines with figures taken from the seed. The running
 * balances, totals and charges in those lines are traced in the comments next to them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.DocumentHandlers;
using LantaBex.Common.Reports;
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    /// <summary>
    /// Each report written as the controllers ask for it, on the rows of ReportsSeed.sql, and read back.
    /// </summary>
    public class ReportsTests
    {
        /// <summary>
        /// Output folder handed to every generator as its last constructor argument; the report
        /// paths it returns are then read from disk.
        /// </summary>
        private static readonly string TempDir = Path.Combine(Path.GetTempPath(), "LantaBexReports");
        private static readonly string YearDB = TestDatabase.YearDB;
        /// <summary>
        /// Static, so every test in the class shares it; once it is true, later Open calls skip the
        /// seed script for the rest of the process.
        /// </summary>
        private static bool seeded;

        private static DAL Open()
        {
            // A fresh connection each time; only the seeding is done once.
            DAL dal = TestDatabase.Open();
            if (!seeded)
            {
                TestDatabase.RunSql(dal, "tests/LantaBex.Tests/ReportsSeed.sql");
                seeded = true;
            }
            // Runs after the seed, so the settings load from the seeded database; Generator and
            // the LoansManager calls read GlobalVariables.saccoSetting and so depend on this call
            // coming first.
            GlobalVariables.Init(dal);
            return dal;
        }

        private static ReportsGenerator Generator(DAL dal)
        {
            // The report date comes from the database server's clock rather than the test
            // machine's.
            return new ReportsGenerator(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime(), false, TempDir);
        }

        private static SaccoMember Jane(DAL dal)
        {
            // Single fails the test if the seed holds no member, or more than one, under employer
            // E1 and payroll P900.
            return new SaccoMember().GetRecords(dal, "E1", "P900").Single();
        }

        /// <summary>
        /// The PDF's text, its lines laid out as on the page.
        /// </summary>
        public static string PdfText(string path)
        {
            // Guards against handing pdftotext a file that is not a PDF, such as the .xlsx the
            // Fosa report returns.
            Assert.EndsWith(".pdf", path);
            // The output name "-" makes pdftotext write to standard output, and -layout keeps
            // columns on their page lines; the path is quoted for spaces, and redirecting output
            // requires UseShellExecute false.
            using (Process process = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + path + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Output is read to the end before waiting, so a long document cannot fill the
                // pipe and stall the child process while the test waits on it.
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Runs of spaces and tabs become one space so column widths do not matter, while
                // newlines stay; MemberSummary relies on those newlines to match a heading, its
                // column row and its entries in order.
                return Regex.Replace(text, "[ \t]+", " ");
            }
        }

        [Fact]
        public void BranchesReport_ListsTheBranchesInAPdf()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                // Among the seven switches this call sets the second and gets a PDF back, whereas
                // the Fosa test sets the third and gets an .xlsx.
                string text = PdfText(reports.GetBranchesReport(false, true, false, false, false, true, false));
                Assert.Contains("LantaBex SACCO", text);
                Assert.Contains("Branches List", text);
                // The ".*" lets any other columns sit between the branch code and its name.
                Assert.Matches("001 .*HQ", text);
            }
        }

        [Fact]
        public void FosaBalancesReport_InExcelHoldsEachAccountsBalanceAndTheTotal()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                // The period here is a month name, where the other reports take a period code such
                // as "01".
                string path = reports.GetFosaBalancesReport(YearDB, "January", "SAV", "root", "Fosa Accounts Balances Report as at",
                    false, false, true, false, false, true, true);
                Assert.EndsWith(".xlsx", path);
                using (XLWorkbook workbook = new XLWorkbook(path))
                {
                    IXLWorksheet sheet = workbook.Worksheet(1);
                    Assert.Equal("LantaBex SACCO", sheet.Cell(1, 1).GetString());
                    // The heading joins the given title, the month name and the test clock's year,
                    // so it reads "...as at January" followed by that year.
                    Assert.Equal("Fosa Accounts Balances Report as at January " + DateTime.Now.Year, sheet.Cell(2, 1).GetString());
                    // Single finds the one row whose first cell is the account number; column 4
                    // holds the balance, 4200 = the 5,000 deposit less the 800 withdrawal shown in
                    // the bank statement test.
                    IXLRow account = sheet.RowsUsed().Single(r => r.Cell(1).GetString() == "FA900");
                    Assert.Equal("Jane Savings", account.Cell(2).GetString());
                    Assert.Equal(4200m, account.Cell(4).GetValue<decimal>());
                    // The total equals FA900's own balance, so no other account in this selection
                    // adds to it.
                    IXLRow total = sheet.RowsUsed().Single(r => r.Cell(1).GetString() == "Total");
                    Assert.Equal(4200m, total.Cell(4).GetValue<decimal>());
                }
                // An unrecognised month name makes the report throw instead of producing a file.
                Assert.Throws<LantaBexException>(() => reports.GetFosaBalancesReport(YearDB, "Smarch", "SAV", "root", "Fosa", false, false, true, false, false, true, true));
            }
        }

        [Fact]
        public void SharesBalancesReport_SumsEachMembersSchemeEntries()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                string text = PdfText(reports.GetSharesBalancesReport(YearDB, "01", "SH", "Shares/Scheme Balances Report as at", "root",
                    false, true, false, false, false, true, true));
                // Jane's 1,300 is the 1,500 credited less 200 debited, as the BOSA statement's
                // Total row shows; 1,300 + Peter's 700 gives the 2,000 total.
                Assert.Matches("M900 P900 Otieno Jane Akinyi 1,300.00", text);
                Assert.Matches("M901 P901 Kamau Peter 700.00", text);
                Assert.Matches("Total 2,000.00", text);
            }
        }

        [Fact]
        public void LoanAndInterestBalances_AreTheLoansDebitsLessCreditsAsAtThePeriod()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                string text = PdfText(reports.GetLoanAndInterestBalances(YearDB, "01", "DEV", "Loan/Interest Balances Report as at ", "memberno", "root",
                    false, true, false, false, false, true, true));
                // Principal balance 7,500 and interest balance 200 close the row; the ".*" skips
                // the columns between the member number and the amounts.
                Assert.Matches("A0001 Development Loan M900 .*7,500.00 200.00", text);
                Assert.Matches("Total 7,500.00 200.00", text);
            }
        }

        [Fact]
        public void PettyCashVoucher_ListsTheVouchersLinesWithTheirTotal()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                string text = PdfText(reports.GetPettyCashVoucher(YearDB, "PT000001", false, true, false, false, false, true, false));
                Assert.Contains("Paid To: Mary Wanjiru", text);
                Assert.Matches("EX01 Office tea 150.00", text);
                Assert.Matches("EX02 Stationery 350.00", text);
                // The total is the two lines' sum: 150 + 350 = 500.
                Assert.Matches("Total 500.00", text);
                // A document number with no voucher throws rather than printing an empty voucher.
                Assert.Throws<LantaBexException>(() => reports.GetPettyCashVoucher(YearDB, "NO-SUCH-DOC", false, true, false, false, false, true, false));
            }
        }

        [Fact]
        public void BOSAStatement_RunsTheBalancesAndCombinesInterestOnlyWhenTheSystemDoes()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                // With the first argument false, interest keeps its own debit, credit and balance
                // columns beside the principal's.
                string separate = PdfText(reports.GetBOSAStatement(false, YearDB, "groupbyloantype", "01", "End Period: January", Jane(dal), "root",
                    false, true, false, false, false, true, false));
                Assert.Contains("SH Share Capital", separate);
                // The running balance stands at 1,500 after this 500 credit, so it was 1,000
                // before.
                Assert.Matches("R2 Shares deposit 0.00 500.00 1,500.00", separate);
                // Debits 200 and credits 1,500 total to a 1,300 balance.
                Assert.Matches("Total 200.00 1,500.00 1,300.00", separate);
                Assert.Contains("DEV Development Loan", separate);
                // Principal debit 0, credit 2,500, balance 7,500, then interest debit 0, credit
                // 100, balance 200.
                Assert.Matches("LR1 Loan repayment 0.00 2,500.00 7,500.00 0.00 100.00 200.00", separate);

                // With the first argument true, principal and interest merge into one set of
                // columns.
                string combined = PdfText(reports.GetBOSAStatement(true, YearDB, "groupbyloantype", "01", "End Period: January", Jane(dal), "root",
                    false, true, false, false, false, true, false));
                // The merged row adds the parts: credit 2,500 + 100 = 2,600, balance 7,500 + 200 =
                // 7,700.
                Assert.Matches("LR1 Loan repayment 0.00 2,600.00 7,700.00", combined);
                Assert.DoesNotContain("Int Balance", combined);
            }
        }

        [Fact]
        public void BankStatement_ShowsTheAccountsEntriesAndClosingBalance()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                Account account = new Account().GetAccount(dal, true, null, "FA900", "BOSA");
                string text = PdfText(reports.GetBankStatement(YearDB, "01", "01", account, "root", false, true, false, false, false, true, false));
                Assert.Contains("Account No: FA900", text);
                // A 5,000 deposit on a zero opening gives a 5,000 running balance.
                Assert.Matches("D1 Cash deposit 0.00 5,000.00 5,000.00", text);
                // The withdrawal of 800 brings the balance from 5,000 to 4,200.
                Assert.Matches("TW1 Cash withdrawal 800.00 0.00 4,200.00", text);
                Assert.Matches("Total 800.00 5,000.00 4,200.00", text);
            }
        }

        [Fact]
        public void TellerSlip_ShowsTheWithdrawalAndItsCharges()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                // The slip's data comes from DBDataHelper first; the generator then only renders
                // what it is given.
                TellerTransactionSlip slip = new DBDataHelper(dal, GlobalVariables.saccoSetting).GetTellerTransactionSlip(YearDB, "01", "TW1", "Cash Withdrawal");
                string text = PdfText(reports.GetTellerTransactionSlipReport(YearDB, "01", "TW1", slip, "Cash Withdrawal", false, true, false, false, false, true, false));
                Assert.Contains("Cash Withdrawal Slip", text);
                Assert.Contains("Member No: M900", text);
                Assert.Matches("CHG01 Withdrawal charge 50.00", text);
                // The total is the 800 withdrawal plus its 50 charge: 850.
                Assert.Matches("Total 850.00", text);
            }
        }

        [Fact]
        public void MemberSummary_ShowsBalancesAndGuarantors()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                SaccoMember jane = Jane(dal);
                LoansManager loans = new LoansManager(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime(), GlobalVariables.ListOfAllFinancialPeriods, null);
                List<MemberBalance> balances = new DBDataHelper(dal, GlobalVariables.saccoSetting)
                    .GetMemberBalancesSummary("payrollno", jane.EmployerCode, jane.PayrollNo, "Y", false, true, true).MemberBals.Where(bal => bal.BalAmount != 0).ToList();
                SaccoMember peter = new SaccoMember().GetRecords(dal, "E1", "P901").Single();

                string text = PdfText(reports.GetMemberSummaryReport(jane, "Thank you for saving with us", balances,
                    loans.GetLoansGuaranteedByMe(jane), loans.GetLoansGuaranteedToMe(jane), jane.FullNames, false, true, false, false, false, true, false));
                // The \n in each pattern needs PdfText's preserved newlines: section heading,
                // column row, entry and total must sit on consecutive lines.
                Assert.Matches("Shares And Deposits\nCode Description Balance\nSH Share Capital 1,300.00\nTotal 1,300.00", text);
                Assert.Matches("Loans\nCode Description Balance\nA Development Loan 7,500.00\nTotal 7,500.00", text);
                Assert.Matches("Interest\nCode Description Balance\nA Development Loan 200.00", text);
                // A loan guaranteed to Jane: loan A0001 with Peter as guarantor for 3,000.
                Assert.Matches("A0001 Kamau Peter Development Loan 3,000.00", text);
                Assert.Contains("Thank you for saving with us", text);

                // Peter's summary gets no balances and an empty message, so only the guarantee
                // section is checked.
                string guarantor = PdfText(reports.GetMemberSummaryReport(peter, "", new List<MemberBalance>(),
                    loans.GetLoansGuaranteedByMe(peter), loans.GetLoansGuaranteedToMe(peter), peter.FullNames, false, true, false, false, false, true, false));
                // From the guarantor's side the same loan shows the borrower, the loan balance
                // 7,500 and the 3,000 guaranteed.
                Assert.Matches("A0001 Otieno Jane Akinyi Development Loan 7,500.00 3,000.00", guarantor);
            }
        }

        [Fact]
        public void PayrollPensionReport_TotalsTheContributions()
        {
            using (DAL dal = Open())
            using (ReportsGenerator reports = Generator(dal))
            {
                // Hand-built rows, so this report needs nothing from the seed.
                List<PensionReportItem> items = new List<PensionReportItem>
                {
                    new PensionReportItem { Description = "Balance B/F", PensionSelf = 1000, PensionCompany = 2000, PensionTotal = 3000 },
                    new PensionReportItem { Description = "January", YearNo = "2026", PeriodCode = "01", PensionSelf = null, PensionCompany = 400, PensionTotal = 400 }
                };
                string text = PdfText(reports.GetPayrollPensionReport("2026", "P900", items, false, false, true, false, false, false, true, false));
                Assert.Contains("Payroll No: P900", text);
                // A null PensionSelf is printed as 0.00.
                Assert.Matches("January 2026 01 0.00 400.00 400.00", text);
                // Column totals: self 1,000 + 0, company 2,000 + 400 = 2,400, total 3,000 + 400 =
                // 3,400.
                Assert.Matches("Total 1,000.00 2,400.00 3,400.00", text);
            }
        }

        [Fact]
        public void OfferLetter_FillsTheTemplateWithTheLoanAndConvertsItToPdf()
        {
            using (DAL dal = Open())
            {
                LoansManager loans = new LoansManager(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime(), GlobalVariables.ListOfAllFinancialPeriods, null);
                LoanDetails loan = loans.GetLoanDetails(YearDB, "A0001");
                string path = new OfferLetterGen().GenerateOfferLetter(dal, YearDB, GlobalVariables.saccoSetting, dal.GetServerDateTime(), loan, true);
                // All whitespace, newlines included, is collapsed because the letter's sentences
                // wrap across page lines.
                string text = Regex.Replace(PdfText(path), "\\s+", " ");
                Assert.Contains("Otieno Jane Akinyi", text);
                Assert.Contains("Member No: M900", text);
                Assert.Contains("Branch: HQ", text);
                // Amounts appear both as figures and in words.
                Assert.Contains("approved for 10,000.00 (Ten Thousand)", text);
                Assert.Contains("10 (Ten) months in monthly instalments of 1,000.00 (One Thousand)", text);
                Assert.Contains("12 percent per annum", text);

                // The status is set to Pending only long enough to read a pending copy of the
                // loan.
                dal.ExecuteQuery("UPDATE " + YearDB + ".LoanAppraisals SET LoanStatus='Pending' WHERE LoanSerialNumber='A0001'");
                LoanDetails pending = loans.GetLoanDetails(YearDB, "A0001");
                // Restoring Approved before the assertion keeps the shared seeded loan approved
                // for other tests even if the throw check fails.
                dal.ExecuteQuery("UPDATE " + YearDB + ".LoanAppraisals SET LoanStatus='Approved' WHERE LoanSerialNumber='A0001'");
                // Generating from the pending copy must throw with the approval message.
                LantaBexException error = Assert.Throws<LantaBexException>(() => new OfferLetterGen().GenerateOfferLetter(dal, YearDB, GlobalVariables.saccoSetting, dal.GetServerDateTime(), pending, true));
                Assert.Equal("Loan must be in approval Stage prior to Generating Report", error.Message);
            }
        }
    }
}
