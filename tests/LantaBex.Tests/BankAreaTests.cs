/*
 * Drives the Bank area through real HTTP requests with the WebTests helpers (Browser, SignIn,
 * Post, Page, Location), and checks side effects by querying the site's database directly through
 * SiteDatabase. Each test signs in with a fresh client so cookies do not leak between tests.
 * Downloaded PDFs are written to a temporary file and their text extracted, and the expected
 * totals are the seeded figures. Two tests wait for work the site finishes after answering: a
 * restart and a salary posting.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using ClosedXML.Excel;
using LantaBex.Common.Data;
using Xunit;
using static LantaBex.Tests.WebTests;

namespace LantaBex.Tests
{
    /// <summary>
    /// The staff back office (Bank area) over HTTPS against the started site, signed in as root, on the rows of
    /// ReportsSeed.sql and WebSeed.sql.
    /// </summary>
    public class BankAreaTests
    {
        /// <summary>
        /// The financial-year database: it prefixes the year tables in queries and is sent as
        /// DBName or FinancialYear.
        /// </summary>
        private static readonly string YearDB = TestDatabase.YearDB;

        /// <summary>
        /// The sign-in must redirect to StaffHome with returnurl=Bank, otherwise the assertion
        /// fails before any test step; the client returned holds the auth cookie.
        /// </summary>
        private static HttpClient SignedIn(string user = "root", string password = "LantaBexRoot1")
        {
            HttpClient browser = Browser();
            Assert.Equal("/BankSystem/StaffHome?returnurl=Bank", Location(SignIn(browser, "/Login/Login", password, "UserName=" + user, "Branch=001")));
            return browser;
        }

        /// <summary>
        /// The downloaded PDF's text, as ReportsTests reads a report.
        /// </summary>
        private static string PdfOf(HttpResponseMessage response)
        {
            // Status and content type are checked before the body is written; a GUID file name
            // keeps concurrent tests from overwriting each other's PDFs.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(path, response.Content.ReadAsByteArrayAsync().Result);
            return ReportsTests.PdfText(path);
        }

        private static HttpResponseMessage GeneralReport(HttpClient browser, string reportType, string format, params string[] fields)
        {
            // The fixed fields come first, with period 01 as January, and each test's extra fields
            // are appended.
            return Post(browser, "/Bank/BankSystem/GetGeneralReport", new[] { "ReportType=" + reportType, "ReportFormat=" + format, "FinancialYear=" + YearDB, "FinancialPeriod=01" }.Concat(fields).ToArray());
        }

        [Fact]
        public void BankPages_AnswerWithTheirViews()
        {
            using (HttpClient browser = SignedIn())
            {
                // Every page must answer 200 and contain an h2; the assertion message names the
                // page that failed.
                foreach (string page in new[] { "MembersRegister", "TestCORS", "StaffHome", "StaffHome2", "Index", "CustomerAccounts", "MembersLoansApplications",
                    "TellerTransactionsLog", "GeneralReports", "ChequeSales", "TreasuryManagement", "ChequeDeposits", "SalariesAndOtherCredits", "PettyCash",
                    "TestView", "Test3", "Error", "BOSAStatement", "BOSAStatementDlg", "BankStatementDlg", "DebitAndCreditNotes", "TellersEOD",
                    "RefundsAndMPACredit", "ReceiptsAndPayments", "ChartOfAccounts", "ReadFile", "TestPage", "TestDialog", "LoansManagement",
                    "LoanAppraisal", "BankStatement", "BankStatementFinal" })
                {
                    HttpResponseMessage response = browser.GetAsync("/Bank/BankSystem/" + page).Result;
                    Assert.True(response.StatusCode == HttpStatusCode.OK, page + " answered " + response.StatusCode);
                    Assert.Contains("<h2>", Page(response));
                }
                string reports = Page(browser.GetAsync("/Bank/BankSystem/GeneralReports").Result);
                // The report form posts to the root-level BankSystem route mapped in Global.asax,
                // not the area URL.
                Assert.Contains("action=\"/BankSystem/GetGeneralReport\"", reports);
                Assert.Contains("<option value=\"SH\">Share Capital</option>", reports);
                Assert.Contains("<option value=\"" + YearDB + "\">", reports);
            }
        }

        [Fact]
        public void GetGeneralReport_WritesEachReportTypeAsPdfOrExcel()
        {
            using (HttpClient browser = SignedIn())
            {
                Assert.Contains("001 HQ", PdfOf(GeneralReport(browser, "BranchListReport", "pdf")));
                Assert.Contains("Total 2,000.00", PdfOf(GeneralReport(browser, "SharesBalancesReport", "pdf", "SchemeType=SH")));
                Assert.Contains("Total 7,500.00 200.00", PdfOf(GeneralReport(browser, "LoanAndInterestBalancesReport", "pdf", "LoanType=DEV", "GroupLoansBy=loanserialnumber")));
                // Period 12 must make the report read "as at December" of the current year.
                string fosa = PdfOf(Post(browser, "/Bank/BankSystem/GetGeneralReport", "ReportType=FosaAccountBalancesReport", "ReportFormat=pdf", "FinancialYear=" + YearDB, "FinancialPeriod=12", "FosaAccountType=SAV"));
                Assert.Contains("as at December " + DateTime.Now.Year, fosa);
                using (DAL dal = SiteDatabase())
                {
                    // The expected figure is read live from the December column and formatted N2,
                    // so 1234.5 must appear as "1,234.50".
                    Assert.Contains("FA900 Jane Savings Savings Accounts " + Convert.ToDecimal(dal.GetTableCellValue("SELECT December FROM " + YearDB + ".chartAccounts WHERE SubOf='1-01-001'")).ToString("N2"), fosa);
                }

                HttpResponseMessage excel = GeneralReport(browser, "SharesBalancesReport", "Excel", "SchemeType=SH");
                Assert.Equal("application/vnd.ms-excel", excel.Content.Headers.ContentType.MediaType);
                using (XLWorkbook workbook = new XLWorkbook(excel.Content.ReadAsStreamAsync().Result))
                {
                    // The Excel file's Total row must carry the same 2,000 in column 4 as the PDF
                    // total above.
                    Assert.Equal(2000m, workbook.Worksheet(1).RowsUsed().Single(r => r.Cell(1).GetString() == "Total").Cell(4).GetValue<decimal>());
                }
                // A type the report action does not handle answers with a message page instead of
                // a file.
                Assert.Contains("Unknown report type", Page(GeneralReport(browser, "DefaultedLoansReport", "pdf")));
            }
        }

        [Fact]
        public void BranchListReport_IsAPdfOfTheBranches()
        {
            using (HttpClient browser = SignedIn())
            {
                Assert.Contains("001 HQ", PdfOf(browser.GetAsync("/Bank/BankSystem/BranchListReport").Result));
            }
        }

        [Fact]
        public void PettyCashVoucherDoc_IsAPdfOfTheVoucher()
        {
            using (HttpClient browser = SignedIn())
            {
                string text = PdfOf(browser.GetAsync("/Bank/BankSystem/PettyCashVoucherDoc?DBName=" + YearDB + "&DocNo=PT000001").Result);
                Assert.Contains("Paid To: Mary Wanjiru", text);
                Assert.Contains("Total 500.00", text);
                // A database name other than a year database is refused with a message.
                Assert.Contains("Invalid Database Name", Page(browser.GetAsync("/Bank/BankSystem/PettyCashVoucherDoc?DBName=Main&DocNo=PT000001").Result));
            }
        }

        [Fact]
        public void BOSAStatementReport_IsAPdfOfTheMembersStatement()
        {
            using (HttpClient browser = SignedIn())
            {
                string text = PdfOf(browser.GetAsync("/Bank/BankSystem/BOSAStatementReport?DBName=" + YearDB + "&EmpCode=E1&PayrollNo=P900&EndPeriod=01&StatementFormat=groupbyloantype").Result);
                Assert.Contains("End Period: January " + DateTime.Now.Year, text);
                Assert.Contains("Total 200.00 1,500.00 1,300.00", text);
                // An unknown payroll number gives a message page, not an empty statement.
                Assert.Contains("Member Not Found", Page(browser.GetAsync("/Bank/BankSystem/BOSAStatementReport?DBName=" + YearDB + "&EmpCode=E1&PayrollNo=NOBODY&EndPeriod=01&StatementFormat=groupbyloantype").Result));
            }
        }

        [Fact]
        public void GetBankStatementReport_IsAPdfOfTheAccount_AndRefusesAStartAfterTheEnd()
        {
            using (HttpClient browser = SignedIn())
            {
                Assert.Contains("Total 800.00 5,000.00 4,200.00", PdfOf(browser.GetAsync("/Bank/BankSystem/GetBankStatementReport?DBName=" + YearDB + "&StartPeriod=01&EndPeriod=01&AccountNo=FA900").Result));
                // A start period after the end period is rejected before any report is produced.
                Assert.Contains("Invalid Range. Start month cannot be greater than end month",
                    Page(browser.GetAsync("/Bank/BankSystem/GetBankStatementReport?DBName=" + YearDB + "&StartPeriod=02&EndPeriod=01&AccountNo=FA900").Result));
            }
        }

        [Fact]
        public void TellerCashSlipReport_IsAPdfOfTheSlip()
        {
            using (HttpClient browser = SignedIn())
            {
                string text = PdfOf(browser.GetAsync("/Bank/BankSystem/TellerCashSlipReport?DBName=" + YearDB + "&DocNo=TW1&PeriodCode=01&TransType=Cash%20Withdrawal").Result);
                Assert.Contains("Cash Withdrawal Slip", text);
                Assert.Contains("Total 850.00", text);
            }
        }

        [Fact]
        public void MemberAndLoanScreens_DoWhatTheirCodeDoes()
        {
            using (HttpClient browser = SignedIn())
            using (DAL dal = SiteDatabase())
            {
                // The GET with a member's keys redirects to the bare URL, and the next request
                // must still show them in the form.
                Assert.Equal("/BankSystem/MembersMasterFile", Location(browser.GetAsync("/Bank/BankSystem/MembersMasterFile?EmpCode=E1&PayrollNo=P900").Result));
                string member = Page(browser.GetAsync("/Bank/BankSystem/MembersMasterFile").Result);
                Assert.Contains("name=\"EmpCode\" value=\"E1\"", member);
                Assert.Contains("name=\"PayrollNo\" value=\"P900\"", member);
                // ViewMember without keys shows an empty payroll number.
                Assert.Contains("name=\"PayrollNo\" value=\"\"", Page(browser.GetAsync("/Bank/BankSystem/ViewMember").Result));

                string loan = Page(browser.GetAsync("/Bank/BankSystem/LoanAppraisalEdit?LoanSerialNumber=A0001&DBName=" + YearDB).Result);
                Assert.Contains("<td>M900 Otieno Jane Akinyi</td>", loan);
                Assert.Contains("<td>10,000.00</td>", loan);

                Assert.Contains("<td>Jane Savings</td>", Page(browser.GetAsync("/Bank/BankSystem/GLAccountsManager?AccountNo=FA900").Result));
                Assert.Contains("Invalid GL Account", Page(browser.GetAsync("/Bank/BankSystem/GLAccountsManager?AccountNo=NOSUCH").Result));
                Assert.Contains("<td>" + YearDB + "</td>", Page(browser.GetAsync("/Bank/BankSystem/SystemInfo").Result));
                // Even the root user sees "denied" here.
                Assert.Contains("<p>denied</p>", Page(browser.GetAsync("/Bank/BankSystem/MPesaNumbers").Result));

                // Root's reconciliation row is deleted first, so opening TellerCashTransactions
                // must create a new unposted one for today on account CB01.
                dal.ExecuteQuery("DELETE FROM " + YearDB + ".EODTellerReconciliation WHERE TellerName='root'");
                Assert.Equal(HttpStatusCode.OK, browser.GetAsync("/Bank/BankSystem/TellerCashTransactions").Result.StatusCode);
                Assert.Equal("NO", dal.GetTableCellValue("SELECT Posted FROM " + YearDB + ".EODTellerReconciliation WHERE TellerName='root' AND TellerAccount='CB01' AND EOD_Date=CURRENT_DATE()"));

                // a restart reads the cached lists, such as the employers on the member sign-in page, anew
                string employer = "Restart " + DateTime.Now.Ticks;
                // REPLACE lets a rerun after a failure reuse the code; ticks make the name unique,
                // so it cannot already be on the page.
                dal.ExecuteQuery("REPLACE INTO Main.Employer(EmployerCode,EmployerName) VALUES('ER','" + employer + "')");
                using (HttpClient anonymous = Browser())
                {
                    // Before the restart the cached employer list must not show the new row.
                    Assert.DoesNotContain(employer, Page(anonymous.GetAsync("/Login/Member").Result));
                    Assert.Equal("/Staff", Location(browser.GetAsync("/Bank/BankSystem/RestartApplication").Result));
                    // fastcgi-mono-server4 drops a request that comes while the old application unloads (nginx then waits 60 s)
                    Thread.Sleep(2000);
                    // Polls up to 20 times at 500 ms, a further 10 seconds, until the reloaded
                    // page lists the employer.
                    for (int i = 0; i < 20 && !Page(anonymous.GetAsync("/Login/Member").Result).Contains(employer); i++) Thread.Sleep(500);
                    Assert.Contains(employer, Page(anonymous.GetAsync("/Login/Member").Result));
                }
                // Removes the employer again; this is skipped if an assertion above fails.
                dal.ExecuteQuery("DELETE FROM Main.Employer WHERE EmployerCode='ER'");
            }
        }

        [Fact]
        public void PostSalaryBatches_PostsTheBatchThroughSalariesManager()
        {
            using (HttpClient browser = SignedIn())
            using (DAL dal = SiteDatabase())
            {
                // The password is salted with "salt1" as the page would do it; SignalR_ID names
                // the client that receives progress messages.
                Func<string, HttpResponseMessage> post = password => browser.PostAsync("/api/BankSystemApi/PostSalaryBatches", new StringContent(
                    "{\"DBName\":\"" + YearDB + "\",\"PeriodCode\":\"01\",\"Password\":\"" + CoreTests.SaltedPassword(password, "salt1") + "\",\"Salt\":\"salt1\"," +
                    "\"SignalR_ID\":\"client-1\",\"BatchesList\":[{\"BatchNo\":\"B1\",\"PaymentType\":\"Salary\"}]}", Encoding.UTF8, "application/json")).Result;

                // A wrong password must give 400 with the refusal text and post nothing.
                HttpResponseMessage refused = post("wrong");
                Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
                Assert.Equal("Permission denied. Invalid Password or insufficient privileges", Page(refused));

                // The current month's column, named in invariant English such as "January", is
                // read before posting so the rise can be measured.
                string balanceBefore = dal.GetTableCellValue("SELECT " + DateTime.Now.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture) + " FROM " + YearDB + ".chartAccounts WHERE SubOf='1-01-001'");
                string smsBefore = dal.GetTableCellValue("SELECT COUNT(*) FROM SMS.SMSOUTNEW WHERE msisdn='0700000900' AND sms_detail LIKE 'Salary Credited to your account. Amount Ksh 30,000.00%'");
                HttpResponseMessage started = post("LantaBexRoot1");
                // The answer comes before posting ends; the loop polls up to 60 times at 500 ms
                // (30 seconds) for the batch to be marked Posted.
                Assert.Equal("\"Posting 1 Batch(es)\"", Page(started));
                for (int i = 0; i < 60 && dal.GetTableCellValue("SELECT Posted FROM " + YearDB + ".OtherCreditAdvice01 WHERE BatchNo='B1'") != "Y"; i++) Thread.Sleep(500);

                Assert.Equal("root", dal.GetTableCellValue("SELECT PostUser FROM " + YearDB + ".OtherCreditAdvice01 WHERE BatchNo='B1' AND Posted='Y'"));
                // The account must rise by 30,000 less 50 and 10, that is 29,940.
                Assert.Equal(30000m - 50m - 10m, Convert.ToDecimal(dal.GetTableCellValue("SELECT " + DateTime.Now.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture) + " FROM " + YearDB + ".chartAccounts WHERE SubOf='1-01-001'")) - Convert.ToDecimal(balanceBefore));
                // Exactly one new matching SMS must be queued for the member.
                Assert.Equal(Convert.ToInt32(smsBefore) + 1, Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(*) FROM SMS.SMSOUTNEW WHERE msisdn='0700000900' AND sms_detail LIKE 'Salary Credited to your account. Amount Ksh 30,000.00%'")));
            }
        }

        [Fact]
        public void BankArea_KeepsItsPermissionChecks()
        {
            using (HttpClient anonymous = Browser())
            {
                // An anonymous visitor is sent to the sign-in page with the requested path
                // URL-encoded as ReturnUrl.
                Assert.Equal("/Login/Login?ReturnUrl=%2fBank%2fBankSystem%2fGeneralReports", Location(anonymous.GetAsync("/Bank/BankSystem/GeneralReports").Result));
            }
            using (HttpClient clerk = SignedIn("webclerk", "clerkpass"))
            {
                // A non-admin user can open StaffHome, but each admin-only page answers with
                // refusal text in the page body, which is what the checks below look for.
                Assert.Equal(HttpStatusCode.OK, clerk.GetAsync("/Bank/BankSystem/StaffHome").Result.StatusCode);
                Assert.Contains("Must be admin to view this page", Page(clerk.GetAsync("/Bank/BankSystem/SystemInfo").Result));
                Assert.Contains("Must be admin to restart web server", Page(clerk.GetAsync("/Bank/BankSystem/RestartApplication").Result));
                Assert.Contains("Insufficient Privilegdes", Page(clerk.GetAsync("/Bank/BankSystem/TreasuryManagement").Result));
                Assert.Contains("Permission denied", Page(clerk.GetAsync("/Bank/BankSystem/GetBankStatementReport?DBName=" + YearDB + "&StartPeriod=01&EndPeriod=01&AccountNo=FA900").Result));
            }
        }
    }
}
