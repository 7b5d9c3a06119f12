/*
 * Web API controller for the payroll area. It rebuilds the caller's login state on every request,
 * then handles staff password changes and a yearly pension contribution report. Initialize reads
 * the forms-authentication cookie and checks it against the current identity and the in-memory
 * table of logged-in sessions. It then opens a DAL connection and builds UserManager, Accounting
 * and DBDataHelper from the shared GlobalVariables data. The actions depend on those fields, so a
 * request only reaches them after Initialize succeeds. Dispose rolls back any transaction still
 * open on the connection and then releases it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Security;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using LantaBex.Common.DocumentHandlers;
using LantaBex.Common.Reports;
using LantaBex.WEB.Helpers;
using System.Net.Http.Headers;
using LantaBex.WEB;
using System.Dynamic;

namespace LantaBex.WEB.Areas.Payroll.Controllers
{
    /// <summary>
    /// Each action here is subject to these four filter attributes as well as to the checks made in
    /// Initialize.
    /// </summary>
    [ValidateLoginSession]
    [ValidateAjaxAntiForgeryToken]
    [Authorize]
    [RequireHttpsWebApi]
    public class PayrollSystemApiController : ApiController
    {
        /// <summary>
        /// Connection settings read for the system named by the ERPSystemName app setting; used
        /// once to create mDAL.
        /// </summary>
        private DAL_Settings DBConnectionSettings = null;
        /// <summary>
        /// Database access object owned by this controller instance: created in Initialize,
        /// disposed and cleared in Dispose.
        /// </summary>
        private DAL mDAL = null;
        private string ClassCode;
        private string BranchCode;
        /// <summary>
        /// User name from the cookie's login details; it must match CurrUser, ignoring case.
        /// </summary>
        private string UserName;
        private bool isAuthenticated = false;
        private string CurrUser = null;
        /// <summary>
        /// Payroll flag from the cookie; IsPayrollLogin requires it to be true.
        /// </summary>
        private Boolean LoginIsPayroll;
        private LoginDetails loginDetails = null;
        private SaccoSettings saccoSettings = null;
        private ServerDateTime serverDateTime = null;
        private List<FinancialYear> financialYears = null;
        private List<Employer> employers = null;
        private List<Branches> branches = null;
        private UserManager userManager = null;
        private Accounting accounting = null;
        private DBDataHelper dbDataHelper;
        List<FinancialYearsAndMonths> _AllFinPeriods = null;
        #region Initialisation
        /// <summary>
        /// Initialize class level properties
        /// </summary>
        /// <param name="controllerContext"></param>
        protected override void Initialize(HttpControllerContext controllerContext)
        {
            base.Initialize(controllerContext);
            try
            {
                // The system name selects which connection-settings file is loaded, so a blank or
                // missing setting stops initialization.
                string s = ConfigurationManager.AppSettings["ERPSystemName"];
                if (Utils.StringIsNullOrWhiteSpace(s))
                {
                    throw new LantaBexException("Failed to get system type");
                }
                DBConnectionSettings = new DBSettingsManager(ApplicationInfo.AppData.ApplicationDBSettingsFolderPath,
                   ApplicationInfo.AppData.ApplicationLogFolderPath).GetConnectionDetailsFromFile(s);
                mDAL = new DAL(DBConnectionSettings, true);

                // Without the forms cookie, or if its ticket cannot be decrypted, the caller is
                // told to log in again.
                HttpCookie AuthCookie = HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName];
                if (AuthCookie == null)
                {
                    throw new LantaBexException("Please re-login!!");
                }
                FormsAuthenticationTicket s_ = FormsAuthentication.Decrypt(AuthCookie.Value);
                if (s_ == null)
                {
                    throw new LantaBexException("Please re-login!!");
                }
                // The ticket's UserData holds LoginDetails serialized as JSON, and its fields are
                // copied into the class fields below.
                loginDetails = JsonConvert.DeserializeObject<LoginDetails>(s_.UserData);
                ClassCode = loginDetails.ModuleName;
                LoginIsPayroll = loginDetails.LoginIsPayroll;
                BranchCode = loginDetails.BranchCode;
                UserName = loginDetails.UserName;
                isAuthenticated = HttpContext.Current.User.Identity.IsAuthenticated;
                CurrUser = HttpContext.Current.User.Identity.Name;
                if (Common.Utilities.Utils.StringIsNullOrWhiteSpace(UserName))
                {
                    throw new LantaBexException("You must be logged in as Payroll Staff to continue");
                }
                if (Utils.StringIsNullOrWhiteSpace(CurrUser))
                {
                    throw new LantaBexException("You must be logged in as Payroll Staff to continue");
                }
                // The name in the cookie must equal the authenticated identity's name, ignoring
                // case, so a ticket carrying a different user's details is refused.
                if (!(Utils.EqualsIgnoreCase(CurrUser, UserName)))
                {
                    throw new LantaBexException("Invalid Login");
                }
                // Called only after isAuthenticated and LoginIsPayroll are set, because
                // IsPayrollLogin reads both.
                if (!IsPayrollLogin())
                {
                    throw new LantaBexException("You must be logged in as Payroll Staff to continue");
                }

                serverDateTime = mDAL.GetServerDateTime();
                saccoSettings = GlobalVariables.saccoSetting;
                userManager = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime);
                financialYears = GlobalVariables.financialYears;
                employers = GlobalVariables.employers;
                branches = GlobalVariables.branches;
                _AllFinPeriods = GlobalVariables.ListOfAllFinancialPeriods;
                // A valid cookie alone is not enough: its SessionID must still be a key in the
                // process-wide table of logged-in users.
                var dictLoginDetails = HttpHelpers.HttpLoggedInUsers;
                LoginDetails lgdn = null;
                dictLoginDetails.TryGetValue(loginDetails.SessionID, out lgdn);
                if (lgdn == null)
                {
                    throw new LantaBexException("Please re-login");
                }
                if (saccoSettings == null)
                {
                    throw new LantaBexException("Sacco Settings Cannot be null");
                }
                userManager = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime);
                accounting = new Accounting(mDAL, saccoSettings, serverDateTime, _AllFinPeriods, null);
                dbDataHelper = new DBDataHelper(mDAL, saccoSettings); ;
            }
            catch (Exception ex)
            {
                #region output
                // Any failure above becomes an HTTP 404 with the message as its body. Line breaks
                // are replaced in ReasonPhrase because an HTTP status line must stay on one line.
                string s = "WEB API Initialization Error: " + ex.Message;
                HttpResponseMessage message = new HttpResponseMessage(HttpStatusCode.NotFound)
                {
                    ReasonPhrase = s.Replace(Environment.NewLine, " ").Replace("\n", " "),
                    StatusCode = HttpStatusCode.NotFound,
                    Content = new StringContent(s)
                };
                #endregion
                throw new HttpResponseException(message);
            }
        }
        /// <summary>
        /// Release the database connection
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // An open transaction is rolled back rather than left with the connection. The field
            // is then cleared, so a second Dispose call skips this block.
            if (mDAL != null)
            {
                if (mDAL.GetTransaction() != null) { mDAL.RollBackTrans(); }
                mDAL.Dispose();
                mDAL = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Payroll Login
        /// </summary>
        /// <returns></returns>
        private Boolean IsPayrollLogin()
        {
            try
            {
                if (loginDetails == null)
                {
                    return false;
                }
                if (string.IsNullOrWhiteSpace(loginDetails.UserName))
                {
                    return false;
                }
                return LoginIsPayroll && isAuthenticated;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Change Staff Password
        /// <summary>
        /// Changes the logged-in staff member's own password. User name and branch come from the
        /// cookie, and only the old password, new password and salt come from the body. Returns 200
        /// with a fixed message, or 404 with UserManager's message.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage ChangeStaffPassword(JObject inData)
        {
            if (loginDetails == null)
            {
                throw new LantaBexException("Invalid Login");
            }
            string strMessage = "";
            // A key missing from the JSON casts to a null string, which is passed to UserManager
            // unchanged.
            string sOldPassword = (string)inData["OldPassword"];
            string sNewPassword = (string)inData["NewPassword"];
            string sStaffSalt = (string)inData["Salt"];
            if (userManager.ChangeStaffPassword(saccoSettings, loginDetails.UserName, sOldPassword, sStaffSalt, loginDetails.BranchCode, saccoSettings.ClassCode,
                        sNewPassword, out strMessage))
            {
                return Request.CreateResponse<string>(HttpStatusCode.OK, "Password Changed successfully");
            }
            else
            {
                return Request.CreateResponse<string>(HttpStatusCode.NotFound, strMessage);
            }
        }
        #endregion

        #region Get Response From Function
        /// <summary>
        /// Get the pension contributions of an employee for a year
        /// </summary>
        /// <param name="inData"></param>
        /// <returns></returns>
        [HttpPost]
        public dynamic GetPayrollPensionReport(JObject inData)
        {
            String PayrollNo = (string)inData["PayrollNo"];
            String YearNo = (string)inData["YearNo"];
            if (!Utils.IsPositiveInteger(YearNo))
            {
                throw new LantaBexException("Invalid Year Selected");
            }
            if (Utils.StringIsNullOrWhiteSpace(PayrollNo))
            {
                throw new LantaBexException("Provide a valid Payroll No");
            }
            // SingleOrDefault gives null when no record matches and throws when more than one
            // does; a record with a blank PayrollNo is also rejected.
            var EmpRec = new Employee().GetRecords(mDAL, PayrollNo).SingleOrDefault();
            if (EmpRec == null) { throw new LantaBexException("Invalid Payroll No"); }
            if (Utils.StringIsNullOrWhiteSpace(EmpRec.PayrollNo)) { throw new LantaBexException("Invalid Payroll No"); }
            dynamic EmpStat = new System.Dynamic.ExpandoObject();
            EmpStat.EmpRec = EmpRec;
            // The report rows come from a new DBDataHelper built from the same connection and
            // settings as the dbDataHelper field.
            EmpStat.ReportItems = new DBDataHelper(mDAL, saccoSettings).GetPayrollPensionContribution(YearNo, PayrollNo);
            return EmpStat;
        }
        #endregion
    }
}
