/*
 * Drives the member portal over HTTP with a signed-in member and checks its pages, PDF reports,
 * loan calculators, responses to loan requests and password change. MemberSignedIn posts the
 * member sign-in form and reads the one-time code from Main.WebLoginOTP. It then posts that code
 * to the verification page and returns a client whose cookies carry the session; every member test
 * starts from it. Pdf saves a response body to a temporary file and returns its extracted text for
 * substring checks. The password test changes the web password and then changes it back, so later
 * sign-ins with the default still work.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using LantaBex.Common.Data;
using Xunit;
using static LantaBex.Tests.WebTests;

namespace LantaBex.Tests
{
    /// <summary>
    /// The members portal over HTTPS against the started site, signed in as Jane (M900) with her one-time code, on the
    /// rows of ReportsSeed.sql and WebSeed.sql.
    /// </summary>
    public class MembersAreaTests
    {
        /// <summary>
        /// Read once so every URL and query targets the same year database.
        /// </summary>
        private static readonly string YearDB = TestDatabase.YearDB;

        /// <summary>
        /// Defaults to the seeded member and password; the password test passes its new password
        /// instead.
        /// </summary>
        public static HttpClient MemberSignedIn(string memberNo = "M900", string password = "janepass")
        {
            HttpClient browser = Browser();
            // Signing in by member number leaves EmployerCode empty, and success is a redirect to
            // the verification page, not to the home page.
            Assert.Equal("/Login/MemberLoginVerification", Location(SignIn(browser, "/Login/Member", password, "LoginUsing=memberno", "EmployerCode=", "SearchValue=" + memberNo)));
            using (DAL dal = SiteDatabase())
            {
                // Codes are keyed by employer code and payroll number, so the member's code is
                // found by joining the master record on those two columns.
                string code = dal.GetTableCellValue("SELECT OTPPassword FROM Main.WebLoginOTP A JOIN Main.MembersMasterFile B ON A.EmployerCode=B.EmployerCode AND A.PayrollNo=B.PayrollNo WHERE B.MemberNo='" + memberNo + "'");
                // The code is posted only after a little more than a second has passed since it
                // was issued.
                Thread.Sleep(1100);
                Assert.Equal("/Members/MembersSystem/Home", Location(Post(browser, "/Login/MemberLoginVerification", "txtVerificationCode=" + code)));
            }
            // The caller owns the returned client and disposes it.
            return browser;
        }

        private static string Pdf(HttpResponseMessage response)
        {
            // Checking for OK before reading keeps an error page from being parsed as a PDF.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // A fresh GUID name per call keeps reports from overwriting each other in the temp
            // folder.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(path, response.Content.ReadAsByteArrayAsync().Result);
            return ReportsTests.PdfText(path);
        }

        [Fact]
        public void MemberPages_AnswerWithTheirViews()
        {
            // The downloads page lists files from SaccoUploads under the repository root; the
            // sample file is deleted at the end of the test.
            string uploads = Path.Combine(TestDatabase.RepositoryRoot(), "005_LantaBexNET", "SaccoUploads");
            Directory.CreateDirectory(uploads);
            File.WriteAllText(Path.Combine(uploads, "ByLaws.txt"), "By-laws");
            using (HttpClient browser = MemberSignedIn())
            {
                // Each page must answer 200, and the failure message names the page that did not.
                foreach (string page in new[] { "Home", "MembersHome", "RequirePasswordChange", "MemberLoanCalculatorSimple", "MemberLoanCalculatorAdvanced",
                    "GuarantorshipReport", "MemberBeneficiaries", "MemberDownloads", "GuarantorshipCalculator", "MemberChats", "MemberNOK", "LoanApplication",
                    "TestLayout1", "TestLayout2", "TestTellerLayout3", "TestLayout3", "TestLayout4", "LoanApplication3", "LoanApplication2", "MemberDividends",
                    "BOSAStatement", "FOSAStatement", "MemberChangePassword", "GuarantorsRequest", "WitnessRequest", "ManagerApproval" })
                {
                    HttpResponseMessage response = browser.GetAsync("/Members/MembersSystem/" + page).Result;
                    Assert.True(response.StatusCode == HttpStatusCode.OK, page + " answered " + response.StatusCode);
                }
                Assert.Contains("Signed in as Otieno Jane Akinyi, Member No M900.", Page(browser.GetAsync("/Members/MembersSystem/Home").Result));
                Assert.Contains(">ByLaws.txt</a>", Page(browser.GetAsync("/Members/MembersSystem/MemberDownloads").Result));
                // MemberPayments renders the not-supported message instead of a form.
                Assert.Contains("<p>Not Supported</p>", Page(browser.GetAsync("/Members/MembersSystem/MemberPayments").Result));
            }
            File.Delete(Path.Combine(uploads, "ByLaws.txt"));
        }

        [Fact]
        public void MemberStatementsAndFiles_HoldTheMembersOwnRows()
        {
            using (HttpClient browser = MemberSignedIn())
            {
                // Both statement endpoints, run up to period 01 and grouped by loan type, must
                // give the same totals line for M900's seeded rows.
                string bosa = Pdf(browser.GetAsync("/Members/MembersSystem/BOSAStatementReport?DBName=" + YearDB + "&EndPeriod=01&StatementFormat=groupbyloantype").Result);
                Assert.Contains("Member No: M900", bosa);
                Assert.Contains("Total 200.00 1,500.00 1,300.00", bosa);
                Assert.Contains("Total 200.00 1,500.00 1,300.00", Pdf(browser.GetAsync("/Members/MembersSystem/BOSAStatementReport2?DBName=" + YearDB + "&EndPeriod=01&StatementFormat=groupbyloantype").Result));
                Assert.Contains("A0001 Kamau Peter Development Loan 3,000.00", Pdf(browser.GetAsync("/Members/MembersSystem/GetMemberSummaryReport").Result));

                // FA900 gives a statement, while CB01 is refused as an invalid account for this
                // signed-in member.
                Assert.Contains("Total 800.00 5,000.00 4,200.00", Pdf(browser.GetAsync("/Members/MembersSystem/GetBankStatementReport?DBName=" + YearDB + "&StartPeriod=01&EndPeriod=01&AccountNo=FA900").Result));
                Assert.Contains("<p>Invalid Account</p>", Page(browser.GetAsync("/Members/MembersSystem/GetBankStatementReport?DBName=" + YearDB + "&StartPeriod=01&EndPeriod=01&AccountNo=CB01").Result));

                // Line breaks in the extracted text become spaces, so the amount and its words
                // match as one phrase.
                Assert.Contains("approved for 10,000.00 (Ten Thousand)", Pdf(browser.GetAsync("/Members/MembersSystem/OfferLetter?DBName=" + YearDB + "&LoanSerialNumber=A0001").Result).Replace("\n", " "));
                // The stored application document comes back as its raw text content.
                Assert.Equal("Payslip for January", Page(browser.GetAsync("/Members/MembersSystem/GetMemberLoanApplicationFile?DBName=" + YearDB + "&LoanRefNo=WEB2&DocID=D1").Result));
            }
        }

        [Fact]
        public void LoanCalculators_ComputeThroughLoansManager()
        {
            using (HttpClient browser = MemberSignedIn())
            {
                // 12,000 over 12 months at 1% a month, flat: 1,000 + 120
                Assert.Contains("<strong>1,120.00</strong>", Page(Post(browser, "/Members/MembersSystem/MemberLoanCalculatorSimple", "LoanTypeCode=DEV", "RequestedAmount=12000", "RepaymentPeriod=12")));
                // An empty amount and a period above the loan type's 36-month limit are rejected,
                // each with its own message.
                Assert.Equal("Invalid Loan Amount", Message(Post(browser, "/Members/MembersSystem/MemberLoanCalculatorSimple", "LoanTypeCode=DEV", "RequestedAmount=", "RepaymentPeriod=12")));
                Assert.Equal("Maximum Repayment Period is 36", Message(Post(browser, "/Members/MembersSystem/MemberLoanCalculatorSimple", "LoanTypeCode=DEV", "RequestedAmount=12000", "RepaymentPeriod=48")));

                // half of a 50,000 salary repays 25,000 a month: 25,000 / (1/12 + 1%) = 267,857.14
                string advanced = Page(Post(browser, "/Members/MembersSystem/MemberLoanCalculatorAdvanced", "LoanTypeCode=DEV", "RequestedAmount=400000", "Salary=50000", "RepaymentPeriod=12"));
                // The recommendation falls below the 400,000 requested, so the limit set by the
                // salary, not the request, decides the amount.
                Assert.Contains("Recommended amount: <strong>267,857.14</strong>", advanced);
                Assert.Contains("Monthly repayment: <strong>25,000.00</strong>", advanced);
            }
        }

        [Fact]
        public void GuarantorWitnessAndManagerRequests_AreAnsweredThroughLoansManager()
        {
            using (HttpClient browser = MemberSignedIn())
            using (DAL dal = SiteDatabase())
            {
                Assert.Contains("<td>WEB1</td><td>Kamau Peter</td>", Page(browser.GetAsync("/Members/MembersSystem/GuarantorsRequest").Result));
                // 9000 is more than was asked of this guarantor and is refused, while 4000 is
                // accepted and stored.
                Assert.Equal("Accepted Amount cannot be more than requested amount", Message(Post(browser, "/Members/MembersSystem/GuarantorsRequest", "DBName=" + YearDB, "LoanRefNo=WEB1", "Response=Accepted", "AcceptedAmount=9000", "Notes=")));
                Assert.Equal("Your response has been saved", Message(Post(browser, "/Members/MembersSystem/GuarantorsRequest", "DBName=" + YearDB, "LoanRefNo=WEB1", "Response=Accepted", "AcceptedAmount=4000", "Notes=ok")));
                // Reading the year database directly shows the response was saved, not just
                // acknowledged.
                Assert.Equal("4000", dal.GetTableCellValue("SELECT AcceptedAmount FROM " + YearDB + ".MemberLoanApplicationGuarantor WHERE LoanRefNo='WEB1' AND GuarantorMemberNo='M900' AND GuarantorResponse='Accepted'"));

                Assert.Equal("Your response has been saved", Message(Post(browser, "/Members/MembersSystem/WitnessRequest", "DBName=" + YearDB, "LoanRefNo=WEB1", "Response=Rejected", "Notes=not known to me")));
                Assert.Equal("not known to me", dal.GetTableCellValue("SELECT WitnessNotes FROM " + YearDB + ".MemberLoanApplicationWitnesses WHERE LoanRefNo='WEB1' AND WitnessMemberNo='M900' AND WitnessResponse='Rejected'"));

                Assert.Equal("Your response has been saved", Message(Post(browser, "/Members/MembersSystem/ManagerApproval", "DBName=" + YearDB, "LoanRefNo=WEB1", "Response=Accepted", "Notes=fine")));
                Assert.Equal("M900", dal.GetTableCellValue("SELECT ManagerMemberNo FROM " + YearDB + ".MemberLoanApplication WHERE LoanRefNo='WEB1' AND ManagerApprovalStatus='Accepted'"));
                // Once the manager status is Accepted, a second decision on the same application
                // is refused.
                Assert.Equal("Invalid Loan Status", Message(Post(browser, "/Members/MembersSystem/ManagerApproval", "DBName=" + YearDB, "LoanRefNo=WEB1", "Response=Rejected", "Notes=")));
            }
        }

        [Fact]
        public void MemberChangePassword_ChangesTheWebPassword()
        {
            using (HttpClient browser = MemberSignedIn())
            {
                // The current password is sent salted and hashed as NenoSiri with its salt, and
                // the new one as a plain MD5.
                Func<string, string, HttpResponseMessage> change = (current, next) =>
                    Post(browser, "/Members/MembersSystem/MemberChangePassword", "Salt=s1", "NenoSiri=" + CoreTests.SaltedPassword(current, "s1"), "NewPassword=" + Md5(next));
                Assert.Equal("Invalid Password!", Message(change("wrong", "janepass2")));
                Assert.Equal("Password changed", Message(change("janepass", "janepass2")));
            }
            // Signing in with the new password proves the change, and the old password is then
            // restored with a different salt so later sign-ins with the default keep working.
            using (HttpClient browser = MemberSignedIn("M900", "janepass2"))
            {
                Assert.Equal("Password changed", Message(Post(browser, "/Members/MembersSystem/MemberChangePassword", "Salt=s2", "NenoSiri=" + CoreTests.SaltedPassword("janepass2", "s2"), "NewPassword=" + Md5("janepass"))));
            }
        }

        /// <summary>
        /// Hex MD5 of the text, in the same form the site stores for new passwords.
        /// </summary>
        private static string Md5(string text)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                return LantaBex.Common.Utilities.Utils.GetMd5Hash(md5, text);
            }
        }

        [Fact]
        public void MembersArea_SendsOthersToTheSignInPages()
        {
            using (HttpClient anonymous = Browser())
            {
                // An anonymous request is redirected to the staff login, with the requested path
                // URL-encoded as ReturnUrl.
                Assert.Equal("/Login/Login?ReturnUrl=%2fMembers%2fMembersSystem%2fHome", Location(anonymous.GetAsync("/Members/MembersSystem/Home").Result));
            }
            using (HttpClient staff = Browser())
            {
                // Staff sign-in; its redirect is read but not checked.
                Location(SignIn(staff, "/Login/Login", "LantaBexRoot1", "UserName=root", "Branch=001"));
                // A signed-in staff user is sent to /Member instead of the member home page.
                Assert.Equal("/Member", Location(staff.GetAsync("/Members/MembersSystem/Home").Result));
            }
        }
    }
}
