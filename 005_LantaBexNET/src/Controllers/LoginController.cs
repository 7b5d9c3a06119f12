/*
 * Handles member and payroll sign-in and members' password requests. Before every action,
 * OnActionExecuting opens a DAL from the saved connection named by the ERPSystemName app setting.
 * It fills or reloads the process-wide GlobalVariables cache, then keeps the settings and server
 * time that the actions use. Dispose rolls back any transaction still open and releases the DAL. A
 * successful sign-in sets a forms cookie carrying the LoginDetails as JSON, records them in
 * HttpHelpers.HttpLoggedInUsers under a new session id, and redirects into the Members or Payroll
 * area, or first to MemberLoginVerification when two-step verification is on. Each public action
 * signs out first, so a failed attempt leaves no earlier sign-in in place.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web.Mvc;
using System.Web.Security;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using LantaBex.WEB;

namespace LantaBex.Controllers
{
    /// <summary>
    /// The set-up every sign-in page runs on, the member and payroll sign-in pages, and the member's password request.
    /// </summary>
    public partial class LoginController : Controller
    {
        /// <summary>
        /// One connection per controller instance, opened for every action in OnActionExecuting and
        /// closed in Dispose; all actions of the request share it, including any transaction they
        /// begin on it.
        /// </summary>
        private DAL mDAL;
        /// <summary>
        /// Taken from GlobalVariables after any Init or Reset below, so it reflects this request's
        /// reload.
        /// </summary>
        private SaccoSettings saccoSettings;
        /// <summary>
        /// The database server's clock, not the web server's; it is handed to UserManager and
        /// CommsManager.
        /// </summary>
        private ServerDateTime serverDateTime;

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Without this setting no connection file can be chosen, so the request fails here
            // before any database work.
            string erpSystemName = ConfigurationManager.AppSettings["ERPSystemName"];
            if (Utils.StringIsNullOrWhiteSpace(erpSystemName))
            {
                throw new LantaBexException("Failed to get system type");
            }

            // Reads the connection details saved under App_Data/DBSettings for this system name,
            // with App_Data/logs given as the log folder.
            DAL_Settings dbConnectionSettings = new DBSettingsManager(ApplicationInfo.AppData.ApplicationDBSettingsFolderPath,
                ApplicationInfo.AppData.ApplicationLogFolderPath).GetConnectionDetailsFromFile(erpSystemName);
            mDAL = new DAL(dbConnectionSettings, true, false);

            // The first request after start-up, or after a restart, fills the shared cache.
            if (GlobalVariables.saccoSetting == null)
            {
                QuickLogger.LogToDefaultLogfFile(ApplicationInfo.AppData.ApplicationLogFolderPath, "Initializing Global vars on LC...");
                GlobalVariables.Init(mDAL);
            }

            // The cache remembers the server date it was loaded on; the first request on a new
            // server day reloads it, so cached lists such as the employers can be up to a day old.
            if (!Utils.EqualsIgnoreCase(GlobalVariables.LastInitDate, mDAL.GetServerDateTime().DateInUserFormat))
            {
                QuickLogger.LogToDefaultLogfFile(ApplicationInfo.AppData.ApplicationLogFolderPath, "Resetting and Initializing Global vars on LC...");
                GlobalVariables.Reset(mDAL);
            }

            saccoSettings = GlobalVariables.saccoSetting;
            // Queried again so the actions work with the current server time rather than the value
            // used for the date check.
            serverDateTime = mDAL.GetServerDateTime();
            base.OnActionExecuting(filterContext);
        }

        /// <summary>
        /// An action that began a transaction and left through a caught LantaBexException before
        /// CommitTrans (for example a failing SMS send in the member sign-in) still has it open; it
        /// is rolled back here before the connection is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (mDAL != null)
            {
                if (mDAL.GetTransaction() != null)
                {
                    mDAL.RollBackTrans();
                }
                mDAL.Dispose();
                // Cleared so a second Dispose call skips the DAL.
                mDAL = null;
            }
            base.Dispose(disposing);
        }

        private ActionResult RedirectToLocal(string returnUrl)
        {
            return Redirect(returnUrl);
        }

        // GET: /Login/Member
        [HttpGet]
        [AllowAnonymous]
        public ActionResult Member(string ErrorMessage)
        {
            // Signing out drops any earlier auth cookie so the page is shown to an anonymous
            // visitor; ErrorMessage arrives from the query string of a redirect.
            FormsAuthentication.SignOut();
            ViewBag.Message = ErrorMessage;
            return MemberLoginPage();
        }

        // POST: /Login/Member
        [HttpPost]
        [AllowAnonymous]
        [ValidateInput(true)]
        public ActionResult Member(string LoginUsing, string EmployerCode, string SearchValue, string NenoSiri, string Salt)
        {
            FormsAuthentication.SignOut();
            try
            {
                // Portal settings come from the shared cache, so a change takes effect after the
                // next reload.
                MemberPortalSettings portalSettings = GlobalVariables.memberPortalSettings;
                if (!portalSettings.EnableMembersPortal)
                {
                    throw new LantaBexException("Sorry, The members portal is not enabled at the moment");
                }

                SaccoMember member;
                string errorMsg;
                // LoginUsing takes one of the values offered by MemberLoginPage (memberno,
                // payrollno, idnumber); on failure member is not used and the UserManager's reason
                // is shown on a rebuilt page.
                if (!new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime).ValidateMemberLogin(LoginUsing, EmployerCode, SearchValue, NenoSiri, Salt, out member, out errorMsg))
                {
                    ViewBag.Message = errorMsg;
                    return MemberLoginPage();
                }
                // Checked only after the password is accepted; the exception is caught below and
                // its text shown.
                if (member.WebLoginDisabled)
                {
                    throw new LantaBexException("Web Login Disabled");
                }

                // SessionID is a fresh GUID and becomes the key into HttpLoggedInUsers; the member
                // fields travel in the cookie to the Members area.
                LoginDetails ld = new LoginDetails
                {
                    UserName = member.MemberNo, ModuleName = Utils.MODULE_BOSA, BranchCode = member.BranchCode, SessionID = Utils.GenerateGuid(),
                    LoginIsMember = true, Member_MemId = member.MemId, Member_EmployerCode = member.EmployerCode, Member_PayrollNo = member.PayrollNo,
                    Member_IDNo = member.IDNumber, Member_FullName = member.FullNames, MemberLoginVerificationRequired = portalSettings.Require2StepVerification
                };

                if (ld.MemberLoginVerificationRequired)
                {
                    // the one-time code goes to the member's phone (and e-mail where the member has one), and is asked for at MemberLoginVerification
                    string code = Utils.GenerateRandomSecureNumber(6);
                    // Deleting the old code, saving the new one and sending it happen inside one
                    // transaction; if any step throws a LantaBexException, CommitTrans is skipped
                    // and Dispose rolls the OTP rows back.
                    mDAL.BeginTrans();
                    // Removes any earlier code for this employer and payroll number, so only the
                    // newest code can match.
                    new WebLoginOTP().Delete(mDAL, member.EmployerCode, member.PayrollNo);
                    new WebLoginOTP
                    {
                        // Validity is stored in seconds as text: 5 minutes gives "300".
                        EmployerCode = member.EmployerCode, PayrollNo = member.PayrollNo, OTPPassword = code, OTPSalt = Utils.GenerateGuid(),
                        ValidityTimeSecs = (portalSettings.OTP2PhaseLoginValidityInMins * 60).ToString(), PhoneNo = member.PhoneNo, EMailAddress = member.EMailAddress
                    }.SaveAsNew(mDAL);

                    string message = "Your " + saccoSettings.CompanyName + " web portal verification code is " + code;
                    CommsManager comms = new CommsManager(mDAL, saccoSettings, serverDateTime);
                    // The SMS is always sent; the e-mail only when the member's address passes the
                    // validity check.
                    comms.SendSMS(member.PhoneNo, message, member);
                    if (Utils.IsValidEMailAddress(member.EMailAddress))
                    {
                        comms.SendEMail(member.EMailAddress, "Web Portal Verification Code", message);
                    }
                    mDAL.CommitTrans();
                    // Keeps the last four digits and pads with '*' to the full length:
                    // "0712345678" becomes "******5678".
                    ld.MemberOTPInfo = "A verification code has been sent to your phone " + Utils.Right(member.PhoneNo, 4).PadLeft(member.PhoneNo.Length, '*');
                }

                // The cookie is issued even when verification is still needed; the LoginDetails
                // flag tells the verification page what is pending.
                Response.SetAuthCookie(ld.UserName, false, ld);
                // The key is a new GUID, so Dictionary.Add does not meet an existing key.
                HttpHelpers.HttpLoggedInUsers.Add(ld.SessionID, ld);

                if (ld.MemberLoginVerificationRequired)
                {
                    return RedirectToAction("MemberLoginVerification", "Login");
                }
                // Message<string>("Members") supplies the area route value, sending the redirect
                // into the Members area.
                return RedirectToAction("Home", "MembersSystem", new Message<string>("Members"));
            }
            catch (LantaBexException ex)
            {
                // Only LantaBexException is handled here; any other exception goes on to
                // Application_Error.
                ViewBag.Message = ex.Message;
                return MemberLoginPage();
            }
        }

        private ActionResult MemberLoginPage()
        {
            // A blank "(SELECT)" entry with an empty code comes first, followed by the cached
            // employers, so a new employer appears only after the cache reloads.
            List<Employer> employers = new List<Employer> { new Employer { EmployerCode = "", EmployerName = "(SELECT)" } };
            employers.AddRange(GlobalVariables.employers);
            ViewBag.select_employers_Items = new SelectList(employers, "EmployerCode", "EmployerName");
            // These values are what the POST passes to ValidateMemberLogin as LoginUsing.
            ViewBag.select_login_using = new List<SelectListItem>
            {
                new SelectListItem { Text = "Member No", Value = "memberno", Selected = true },
                new SelectListItem { Text = "Payroll No", Value = "payrollno" },
                new SelectListItem { Text = "ID Number", Value = "idnumber" }
            };
            ViewBag.saccoSettings = saccoSettings;
            return View("Member");
        }

        // GET: /Login/MemberRequestPassword
        [HttpGet]
        [AllowAnonymous]
        public ActionResult MemberRequestPassword()
        {
            FormsAuthentication.SignOut();
            return MemberRequestPasswordPage();
        }

        // POST: /Login/MemberRequestPassword
        [HttpPost]
        [AllowAnonymous]
        [ValidateInput(true)]
        public ActionResult MemberRequestPassword(string LoginUsing, string SearchValue, string PhoneNo, string EMailAddress)
        {
            FormsAuthentication.SignOut();
            try
            {
                SaccoMember member;
                string failReason;
                // The request's database changes are committed only when
                // ProcessMemberPasswordRequest succeeds and rolled back when it reports a failure.
                mDAL.BeginTrans();
                if (!new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime).ProcessMemberPasswordRequest(LoginUsing, SearchValue, EMailAddress, PhoneNo, saccoSettings, out member, out failReason))
                {
                    mDAL.RollBackTrans();
                    ViewBag.Message = "Error Processing Password Reset Request: " + failReason;
                    return MemberRequestPasswordPage();
                }
                mDAL.CommitTrans();
                // Success shows RequestPasswordInfo rather than returning to the request form.
                ViewBag.saccoSettings = saccoSettings;
                ViewBag.UserInfoRPC = "Member Web Password Changed";
                ViewBag.Message = "Password successfully reset and sent to your phone / mail inbox";
                return View("RequestPasswordInfo");
            }
            catch (LantaBexException ex)
            {
                ViewBag.Message = ex.Message;
                return MemberRequestPasswordPage();
            }
        }

        private ActionResult MemberRequestPasswordPage()
        {
            // Same choices as the sign-in page plus the FOSA account number.
            ViewBag.select_login_using = new List<SelectListItem>
            {
                new SelectListItem { Text = "Member No", Value = "memberno", Selected = true },
                new SelectListItem { Text = "Payroll No", Value = "payrollno" },
                new SelectListItem { Text = "ID Number", Value = "idnumber" },
                new SelectListItem { Text = "FOSA Account No", Value = "fosaaccount" }
            };
            ViewBag.saccoSettings = saccoSettings;
            return View("MemberRequestPassword");
        }

        // GET: /Login/Payroll
        [HttpGet]
        [AllowAnonymous]
        public ActionResult Payroll()
        {
            FormsAuthentication.SignOut();
            ViewBag.saccoSettings = saccoSettings;
            return View("Payroll");
        }

        // POST: /Login/Payroll
        [HttpPost]
        [AllowAnonymous]
        [ValidateInput(true)]
        public ActionResult Payroll(string UserName, string NenoSiri, string Salt)
        {
            FormsAuthentication.SignOut();
            // Set before validation so that both the failing and the succeeding path have the
            // settings.
            ViewBag.saccoSettings = saccoSettings;

            string errorMsg;
            // Payroll users are checked without a member record; only the error text comes back.
            if (!new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime).ValidatePayrollLogin(UserName, NenoSiri, Salt, out errorMsg))
            {
                ViewBag.Message = errorMsg;
                return View("Payroll");
            }

            // payroll users work at the SACCO's own branch
            LoginDetails ld = new LoginDetails { UserName = UserName.Trim(), ModuleName = Utils.MODULE_BOSA, BranchCode = saccoSettings.CompanyBranchCode, SessionID = Utils.GenerateGuid(), LoginIsPayroll = true };
            // As with members, the cookie carries the LoginDetails and the session id is
            // registered before the redirect.
            Response.SetAuthCookie(ld.UserName, false, ld);
            HttpHelpers.HttpLoggedInUsers.Add(ld.SessionID, ld);
            // Message<string>("Payroll") routes the redirect into the Payroll area.
            return RedirectToAction("PayrollHome", "PayrollSystem", new Message<string>("Payroll"));
        }
    }
}
