/*
 * Covers the payroll area, the admin database update, the about and debug-only pages, and the
 * background mail sender, each over HTTP against the running site. PayrollSignedIn signs in the
 * payroll clerk and hands back the session client. Json posts a JSON body and adds the
 * anti-forgery header only when a token is given. Several tests read the site database after a
 * call to confirm the change was stored. The update and mail tests poll once a second until the
 * background work shows its result or a limit runs out.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using LantaBex.Common.Data;
using Xunit;
using static LantaBex.Tests.WebTests;

namespace LantaBex.Tests
{
    /// <summary>
    /// The payroll area, the database update, the about and debug-only pages and the mail service, over HTTPS against the
    /// started site.
    /// </summary>
    public class PayrollAndAdminTests
    {
        /// <summary>
        /// Directory where the site writes mail.log; the SITE_DIR environment variable overrides
        /// the default path.
        /// </summary>
        private static readonly string SiteDir = Environment.GetEnvironmentVariable("SITE_DIR") ?? "/tmp/lantabex-site";

        private static HttpClient PayrollSignedIn()
        {
            HttpClient browser = Browser();
            Assert.Equal("/Payroll/PayrollSystem/PayrollHome", Location(SignIn(browser, "/Login/Payroll", "paypass", "UserName=payclerk")));
            return browser;
        }

        private static HttpResponseMessage Json(HttpClient browser, string path, string json, string antiForgeryToken = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            // The header is added only when a token is supplied, which lets one test send the same
            // request with and without it.
            if (antiForgeryToken != null) request.Headers.Add("RequestVerificationToken", antiForgeryToken);
            return browser.SendAsync(request).Result;
        }

        [Fact]
        public void PensionStatement_IsAPdfOfTheEmployeesContributions()
        {
            using (HttpClient browser = PayrollSignedIn())
            {
                // The year list on the statement page includes the current year.
                Assert.Contains("<option value=\"" + DateTime.Now.Year + "\">", Page(browser.GetAsync("/Payroll/PayrollSystem/PayrollPensionStatement").Result));
                HttpResponseMessage pdf = browser.GetAsync("/Payroll/PayrollSystem/GetPayrollPensionReport?YearNo=" + DateTime.Now.Year + "&PayrollNo=P900").Result;
                Assert.Equal("application/pdf", pdf.Content.Headers.ContentType.MediaType);
                string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
                File.WriteAllBytes(path, pdf.Content.ReadAsByteArrayAsync().Result);
                string text = ReportsTests.PdfText(path);
                Assert.Contains("Balance B/F 1,000.00 2,000.00 3,000.00", text);
                // The February contribution line for the current year carries three amounts, in
                // the same layout as the Balance B/F and Total rows.
                Assert.Contains("Contribution for February " + DateTime.Now.Year + " " + DateTime.Now.Year + " 02 500.00 1,000.00 1,500.00", text);
                Assert.Contains("Total 2,000.00 4,000.00 6,000.00", text);
                // A non-numeric year gives a page with the error message instead of a PDF.
                Assert.Contains("Invalid Year Selected", Page(browser.GetAsync("/Payroll/PayrollSystem/GetPayrollPensionReport?YearNo=x&PayrollNo=P900").Result));
            }
        }

        [Fact]
        public void ChangeStaffPassword_NeedsThePagesTokenAndTheCurrentPassword()
        {
            using (HttpClient browser = PayrollSignedIn())
            using (DAL dal = SiteDatabase())
            {
                // The anti-forgery token is taken from the hidden input on the payroll home page.
                string token = Regex.Match(Page(browser.GetAsync("/Payroll/PayrollSystem/PayrollHome").Result), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
                // Builds the JSON body, with the current password salted with s3 and the new
                // password as a plain MD5.
                Func<string, string> change = current => "{\"OldPassword\":\"" + CoreTests.SaltedPassword(current, "s3") + "\",\"Salt\":\"s3\",\"NewPassword\":\"" + Md5("newstaffpass") + "\"}";

                // Without the token header the API answers 403, even with the right password.
                Assert.Equal(HttpStatusCode.Forbidden, Json(browser, "/api/PayrollSystemApi/ChangeStaffPassword", change("staffpass")).StatusCode);
                HttpResponseMessage wrong = Json(browser, "/api/PayrollSystemApi/ChangeStaffPassword", change("not it"), token);
                // A wrong password answers 404, with the reason as a JSON string.
                Assert.Equal(HttpStatusCode.NotFound, wrong.StatusCode);
                Assert.Equal("\"Invalid User Name or password\"", Page(wrong));
                Assert.Equal("\"Password Changed successfully\"", Page(Json(browser, "/api/PayrollSystemApi/ChangeStaffPassword", change("staffpass"), token)));
                // The stored value now equals MySQL's MD5 of the new password.
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM Main.UManUsers WHERE UserName='payclerk' AND UserPassword=MD5('newstaffpass')"));
            }
            using (HttpClient anonymous = Browser())
            {
                // Without a session the API answers 404.
                Assert.Equal(HttpStatusCode.NotFound, Json(anonymous, "/api/PayrollSystemApi/ChangeStaffPassword", "{}").StatusCode);
            }
        }

        private static string Md5(string text)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                return LantaBex.Common.Utilities.Utils.GetMd5Hash(md5, text);
            }
        }

        [Fact]
        public void RunDBUpdate_RecreatesTheTablesForAPrivilegedUserOnly()
        {
            using (HttpClient browser = Browser())
            using (DAL dal = SiteDatabase())
            {
                // No sign-in cookie is used; the credentials travel in the body, salted with s4,
                // along with a SignalR client ID.
                Func<string, string, string> update = (user, password) => Page(Json(browser, "/api/AdminApi/RunDBUpdate",
                    "{\"UserName\":\"" + user + "\",\"Password\":\"" + CoreTests.SaltedPassword(password, "s4") + "\",\"Salt\":\"s4\",\"SignalR_ID\":\"client-1\"}"));
                // The count spans Main and the year database, both named in lower case to match
                // the 'main' literal.
                string tables = "SELECT COUNT(*) FROM information_schema.tables WHERE table_schema IN ('main','" + TestDatabase.YearDB.ToLower() + "')";
                string before = dal.GetTableCellValue(tables);

                Assert.Equal("\"Authorization Failed. Invalid User Name or password\"", update("root", "wrong"));
                // A valid user without the needed permission is refused.
                Assert.Equal("\"Permission Denied\"", update("webclerk", "clerkpass"));

                // Needed before the DROP statements, which the DAL otherwise refuses.
                dal.DisableSanityCheck = true;
                dal.ExecuteQuery("DROP TABLE " + TestDatabase.YearDB + ".Coinage");
                dal.ExecuteQuery("DROP TABLE Main.StatementInfor");
                Assert.NotEqual(before, dal.GetTableCellValue(tables));
                // The call answers at once, while the update runs in the background.
                Assert.Equal("\"DB Update Started\"", update("root", "LantaBexRoot1"));
                // Polls once a second for up to 120 seconds, until the table count returns to its
                // value before the drops.
                for (int i = 0; i < 120 && dal.GetTableCellValue(tables) != before; i++) Thread.Sleep(1000);
                Assert.Equal(before, dal.GetTableCellValue(tables));
            }
            using (HttpClient browser = Browser())
            {
                // The update page points its script at the same API path.
                Assert.Contains("data-api=\"/api/AdminApi/RunDBUpdate\"", Page(browser.GetAsync("/Admin/DBUpdate").Result));
            }
        }

        [Fact]
        public void AboutPage_ShowsTheProduct_AndDebugOnlyPagesRefuse()
        {
            using (HttpClient browser = Browser())
            {
                string about = Page(browser.GetAsync("/AboutApp/GetAbout").Result);
                Assert.Contains("<th>App. Name</th><td>LantaBex</td>", about);
                Assert.Contains("<th>Version</th><td>1.0.0</td>", about);
                Assert.Contains("<th>Company Name</th><td>LantaBex</td>", about);
                // The Chat and Test pages render the production refusal instead of their content.
                Assert.Contains("<p>Not Supported In Production</p>", Page(browser.GetAsync("/Chat/Chat").Result));
                Assert.Contains("<p>Not Supported In Production</p>", Page(browser.GetAsync("/Test/Index").Result));
            }
        }

        [Fact]
        public void SendMailService_SendsTheQueuedMailAndMarksItSent()
        {
            using (DAL dal = SiteDatabase())
            {
                // A unique subject lets the test find its own row and its own log entry.
                string subject = "Statement " + Guid.NewGuid().ToString("N");
                // The row is queued with EMailSent set to N and zero attempts, the state the
                // service picks up.
                new EMailOut { DateIn = dal.GetServerDateTime().DateTimeStampInMySQLFormat, EMailFrom = "sacco@lantabex.test", EMailTo = "member@lantabex.test",
                    EMailSubject = subject, EMailBody = "Your statement is ready", EMailSent = "N", NumberOfAttempts = "0" }.SaveAsNew(dal, TestDatabase.YearDB);
                string sent = "SELECT EMailSent FROM " + TestDatabase.YearDB + ".EMailOut WHERE EMailSubject='" + subject + "'";
                // Waits up to 90 seconds for the service to mark the row Y.
                for (int i = 0; i < 90 && dal.GetTableCellValue(sent) != "Y"; i++) Thread.Sleep(1000);
                Assert.Equal("Y", dal.GetTableCellValue(sent));
                // The site records each sent message in mail.log, subject line included.
                Assert.Contains("Subject: " + subject, File.ReadAllText(Path.Combine(SiteDir, "mail.log")));
            }
        }
    }
}
