/*
 * These tests drive the running site over HTTPS the way a browser would and check both the HTTP
 * replies and the rows the site writes. SiteDatabase opens the site's own database from its
 * DBSettings and runs the seed files once per run. Browser calls SiteDatabase first, so the seed
 * is in place before any request is sent. Each test keeps one HttpClient whose cookie container
 * carries the session from request to request. Redirects are not followed, so Location can assert
 * every 302 and its target. SignIn fetches the form first to get its Salt and action, while Post
 * sends fields straight to a path within the current session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using LantaBex.Common.Data;
using Xunit;

namespace LantaBex.Tests
{
    /// <summary>
    /// The sign-in jobs, over HTTPS against the site that ./build.sh start brought up, as a browser would use them.
    /// </summary>
    public class WebTests
    {
        /// <summary>
        /// Set after both seed files have run. It is shared across tests, which run one at a time
        /// because of the assembly's CollectionBehavior setting.
        /// </summary>
        private static bool seeded;

        /// <summary>
        /// The started site's own database, through the DBConfig.json the start wrote for it.
        /// </summary>
        public static DAL SiteDatabase()
        {
            string appData = Path.Combine(TestDatabase.RepositoryRoot(), "005_LantaBexNET", "App_Data");
            // Connection details for ERPSystems.MAIN are read from App_Data/DBSettings, together
            // with the folder TestDatabase writes its DBConfig.json to.
            DAL dal = new DAL(new DBSettingsManager(Path.Combine(appData, "DBSettings"), TestDatabase.ConfigDir).GetConnectionDetailsFromFile(ERPSystems.MAIN));
            if (!seeded)
            {
                // If either file throws, seeded stays false and the next call runs both files
                // again.
                TestDatabase.RunSql(dal, "tests/LantaBex.Tests/ReportsSeed.sql");
                TestDatabase.RunSql(dal, "tests/LantaBex.Tests/WebSeed.sql");
                seeded = true;
            }
            return dal;
        }

        /// <summary>
        /// Redirects are left unfollowed so that a test sees the 302 itself. The cookie container
        /// keeps the session cookie between requests.
        /// </summary>
        public static HttpClient Browser()
        {
            // Opening the database and disposing of it at once serves only to run the seed before
            // the first request.
            SiteDatabase().Dispose();
            // the site's certificate is the self-signed one the start made
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false, ServerCertificateCustomValidationCallback = delegate { return true; } })
                { BaseAddress = new Uri("https://127.0.0.1") };
        }

        /// <summary>
        /// Blocks on the body, so each test reads the page synchronously.
        /// </summary>
        public static string Page(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Takes the text after class="message"&gt; up to the next tag and HTML-decodes it. When a
        /// page has no such element, the failed match yields "".
        /// </summary>
        public static string Message(HttpResponseMessage response)
        {
            return WebUtility.HtmlDecode(Regex.Match(Page(response), "class=\"message\">([^<]*)").Groups[1].Value);
        }

        /// <summary>
        /// Any status other than 302 Found fails the test. OriginalString keeps the path and query
        /// exactly as sent, for example the lowercase %2f in ReturnUrl.
        /// </summary>
        public static string Location(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            return response.Headers.Location.OriginalString;
        }

        /// <summary>
        /// Fills the sign-in form of page as its script does (NenoSiri from the password and the page's Salt) and posts it.
        /// </summary>
        public static HttpResponseMessage SignIn(HttpClient browser, string page, string password, params string[] fields)
        {
            // The GET also picks up any cookies the form page sets, and these travel with the POST
            // below.
            string html = Page(browser.GetAsync(page).Result);
            string salt = Regex.Match(html, "name=\"Salt\" value=\"([^\"]*)\"").Groups[1].Value;
            // Each field is "name=value", split at the first '=' only: "EmployerCode=" gives an
            // empty value, and a value may itself contain '='. A field without '=' fails with an
            // index error.
            List<KeyValuePair<string, string>> form = fields.Select(f => f.Split(new[] { '=' }, 2)).Select(f => new KeyValuePair<string, string>(f[0], f[1])).ToList();
            form.Add(new KeyValuePair<string, string>("Salt", salt));
            // An empty password is sent empty rather than salted, so the site's check for a
            // missing field is what answers.
            form.Add(new KeyValuePair<string, string>("NenoSiri", password == "" ? "" : CoreTests.SaltedPassword(password, salt)));
            // The form is posted to its own action attribute, not to the page it came from.
            return browser.PostAsync(Regex.Match(html, "<form method=\"post\" action=\"([^\"]*)\"").Groups[1].Value, new FormUrlEncodedContent(form)).Result;
        }

        public static HttpResponseMessage Post(HttpClient browser, string path, params string[] fields)
        {
            // Sends the fields with no form fetch first, relying on the session that earlier
            // requests in the same client built up.
            return browser.PostAsync(path, new FormUrlEncodedContent(fields.Select(f => f.Split(new[] { '=' }, 2)).Select(f => new KeyValuePair<string, string>(f[0], f[1])))).Result;
        }

        [Fact]
        public void StaffSignIn_LandsOnTheStaffHome_AndSignOutEndsTheSession()
        {
            using (HttpClient browser = Browser())
            {
                string home = Location(SignIn(browser, "/Login/Login", "LantaBexRoot1", "UserName=root", "Branch=001"));
                Assert.Equal("/BankSystem/StaffHome?returnurl=Bank", home);
                Assert.Contains("Signed in as  (root), branch 001.", Page(browser.GetAsync(home).Result));

                // After sign-out the staff home redirects to the sign-in page again, carrying
                // ReturnUrl, which shows the session has ended.
                Assert.Equal("/Staff", Location(browser.GetAsync("/Login/StaffLogout").Result));
                Assert.Contains("Staff Sign In", Page(browser.GetAsync("/Staff").Result));
                Assert.Equal("/Login/Login?ReturnUrl=%2fBankSystem%2fStaffHome", Location(browser.GetAsync("/BankSystem/StaffHome").Result));
            }
        }

        [Fact]
        public void StaffSignIn_WithAWrongPasswordOrAnEmptyField_ShowsTheReason()
        {
            using (HttpClient browser = Browser())
            {
                // A wrong password, an empty password and an unknown branch each return a message.
                // The last assertion checks that none of them left a signed-in session behind.
                Assert.Equal("Invalid User Name or password", Message(SignIn(browser, "/Login/Login", "not the password", "UserName=root", "Branch=001")));
                Assert.Equal("Enter Username and Password", Message(SignIn(browser, "/Login/Login", "", "UserName=root", "Branch=001")));
                Assert.Equal("DB Error Invalid Branch Code", Message(SignIn(browser, "/Login/Login", "LantaBexRoot1", "UserName=root", "Branch=999")));
                Assert.Equal("/Login/Login?ReturnUrl=%2fBankSystem%2fStaffHome", Location(browser.GetAsync("/BankSystem/StaffHome").Result));
            }
        }

        [Fact]
        public void MemberSignIn_AsksForTheCodeSentToThePhone_ThenLandsOnTheMembersHome()
        {
            using (HttpClient browser = Browser())
            using (DAL dal = SiteDatabase())
            {
                Assert.Equal("Invalid Password!", Message(SignIn(browser, "/Login/Member", "wrong", "LoginUsing=memberno", "EmployerCode=", "SearchValue=M500")));

                // The right password leads to a verification step instead of the members' home.
                Assert.Equal("/Login/MemberLoginVerification", Location(SignIn(browser, "/Login/Member", "memberpass", "LoginUsing=memberno", "EmployerCode=", "SearchValue=M500")));
                Assert.Equal("A verification code has been sent to your phone ******0500", Message(browser.GetAsync("/Login/MemberLoginVerification").Result));
                // The code is read from the database because the test has no phone. Exactly one
                // queued SMS to the member's number must end with that code.
                string code = dal.GetTableCellValue("SELECT OTPPassword FROM Main.WebLoginOTP WHERE EmployerCode='E5' AND PayrollNo='P500'");
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM SMS.SMSOUTNEW WHERE msisdn='0722500500' AND sms_detail LIKE '%verification code is " + code + "'"));
                // Until the code is entered, the members' home sends the browser back to
                // verification.
                Assert.Equal("/Login/MemberLoginVerification", Location(browser.GetAsync("/Members/MembersSystem/Home").Result));

                // The wrong code is chosen to differ from the real one: 000000, or 111111 if the
                // real code happens to be 000000.
                Assert.Equal("Invalid Verification Code", Message(Post(browser, "/Login/MemberLoginVerification", "txtVerificationCode=" + (code == "000000" ? "111111" : "000000"))));
                System.Threading.Thread.Sleep(1100); // a code is taken from the second after it was issued
                Assert.Equal("/Members/MembersSystem/Home", Location(Post(browser, "/Login/MemberLoginVerification", "txtVerificationCode=" + code)));
                Assert.Contains("Signed in as Wanjiru Mary, Member No M500.", Page(browser.GetAsync("/Members/MembersSystem/Home").Result));
                // Once used, the code reads back as null, so it cannot be used a second time.
                Assert.Null(dal.GetTableCellValue("SELECT OTPPassword FROM Main.WebLoginOTP WHERE EmployerCode='E5' AND PayrollNo='P500'"));

                Assert.Equal("/Member", Location(browser.GetAsync("/Login/MemberLogout").Result));
                // After member sign-out, the members' home redirects to the staff-style
                // /Login/Login with a ReturnUrl rather than to /Member.
                Assert.StartsWith("/Login/Login?ReturnUrl=", Location(browser.GetAsync("/Members/MembersSystem/Home").Result));
            }
        }

        [Fact]
        public void PayrollSignIn_LandsOnThePayrollHome_AndSignOutEndsTheSession()
        {
            using (HttpClient browser = Browser())
            {
                Assert.Equal("Invalid User Name or password", Message(SignIn(browser, "/Login/Payroll", "wrong", "UserName=payclerk")));
                // A disabled account with the right password is refused with its own message,
                // distinct from the message for a wrong password.
                Assert.Equal("User Account Disabled", Message(SignIn(browser, "/Login/Payroll", "paypass", "UserName=payoff")));

                Assert.Equal("/Payroll/PayrollSystem/PayrollHome", Location(SignIn(browser, "/Login/Payroll", "paypass", "UserName=payclerk")));
                Assert.Contains("Signed in as payclerk.", Page(browser.GetAsync("/Payroll/PayrollSystem/PayrollHome").Result));

                Assert.Equal("/Payroll", Location(browser.GetAsync("/Login/PayrollLogout").Result));
                // Unlike the staff home, the payroll home redirects a signed-out user to
                // /Payroll/Login, and that page shows the payroll sign-in form.
                Assert.Equal("/Payroll/Login", Location(browser.GetAsync("/Payroll/PayrollSystem/PayrollHome").Result));
                Assert.Contains("Payroll Sign In", Page(browser.GetAsync("/Payroll/Login").Result));
            }
        }

        [Fact]
        public void RequestPassword_ForAStaffUser_WritesANewPasswordAndQueuesItsMail()
        {
            using (HttpClient browser = Browser())
            using (DAL dal = SiteDatabase())
            {
                Assert.Equal("Enter Username / ID to use for login", Message(browser.GetAsync("/Login/RequestPassword").Result));
                // A member number entered here is refused; members reset through
                // MemberRequestPassword instead.
                Assert.Equal("Error Use Member Request Password link to Change Member Password", Message(Post(browser, "/Login/RequestPassword", "LoginAs=memberno", "UserName=M500")));

                HttpResponseMessage done = Post(browser, "/Login/RequestPassword", "LoginAs=staff", "UserName=webteller");
                Assert.Equal("Password successfully reset and sent to your mail inbox", Message(done));
                // The confirmation page itself also carries the mail's heading.
                Assert.Contains("Sacco System User Password Changed", Page(done));

                // The newest matching mail by RefID is taken, so mails left by earlier runs don't
                // matter. The mail queue lives in this year's database.
                string body = dal.GetTableCellValue("SELECT EMailBody FROM " + TestDatabase.YearDB + ".EMailOut WHERE EMailTo='mary@lantabex.test' AND EMailSubject='Sacco System Password' ORDER BY RefID DESC LIMIT 1");
                // The new password is the last run of non-space characters at the end of the body.
                string password = Regex.Match(body, "is (\\S+)$").Groups[1].Value;
                // The password is stored as its MD5 hash, so one matching row proves the mailed
                // password is the stored one.
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM Main.UManUsers WHERE UserName='webteller' AND UserPassword=MD5('" + password + "')"));
            }
        }

        [Fact]
        public void MemberRequestPassword_SendsANewPasswordToTheMembersPhone_ThatSignsInAndMustBeChanged()
        {
            using (HttpClient browser = Browser())
            using (DAL dal = SiteDatabase())
            {
                Assert.Contains("href=\"/Login/MemberRequestPassword\"", Page(browser.GetAsync("/Login/Member").Result));
                // The phone is entered with spaces and a leading 0, yet the SMS is queued to the
                // 254 form of the number, as ConvertPhoneNoTo254 produces.
                Assert.Equal("Password successfully reset and sent to your phone / mail inbox",
                    Message(Post(browser, "/Login/MemberRequestPassword", "LoginUsing=memberno", "SearchValue=M901", "PhoneNo=0700 000 901", "EMailAddress=")));
                string sms = dal.GetTableCellValue("SELECT sms_detail FROM SMS.SMSOUTNEW WHERE msisdn='254700000901' AND sms_detail LIKE '%MemberNo:M901,%' ORDER BY trans_id DESC LIMIT 1");
                // The password is the text following ") is " in the message.
                string password = Regex.Match(sms, "\\) is (\\S+)").Groups[1].Value;

                // A phone number that doesn't match the member is refused. The password sent by
                // the first request is still the one used below.
                Assert.Equal("Error Processing Password Reset Request: Failed to verify your Phone Number or Email address",
                    Message(Post(browser, "/Login/MemberRequestPassword", "LoginUsing=memberno", "SearchValue=M901", "PhoneNo=0700000902", "EMailAddress=")));
                Assert.Equal("/Login/MemberLoginVerification", Location(SignIn(browser, "/Login/Member", password, "LoginUsing=memberno", "EmployerCode=", "SearchValue=M901")));
                // With the new password, the home page redirects to the change-password page
                // rather than to verification as in the earlier sign-in test.
                Assert.Equal("/Members/MembersSystem/MemberChangePassword", Location(browser.GetAsync("/Members/MembersSystem/Home").Result));
            }
        }

        [Fact]
        public void AjaxAndExternalUserSignIn_AnswerThatTheyAreNotAllowed()
        {
            using (HttpClient browser = Browser())
            {
                Assert.Contains("<p>Ajax Login is disabled</p>", Page(browser.GetAsync("/Login/LoginAjax").Result));
                HttpRequestMessage ajax = new HttpRequestMessage(HttpMethod.Get, "/Login/LoginAjax");
                ajax.Headers.Add("X-Requested-With", "XMLHttpRequest");
                // The same address answers with JSON when the request carries the X-Requested-With
                // header that Ajax calls send, and with an HTML paragraph otherwise.
                Assert.Equal("{\"error\":\"Ajax Login is disabled\"}", Page(browser.SendAsync(ajax).Result));
                Assert.Contains("<p>Login not Allowed</p>", Page(browser.GetAsync("/Login/ExternalUser").Result));
            }
        }
    }
}
