/*
 * Serves the anonymous login-page actions: password-reset requests for staff and external users,
 * the plain login page, and external-user logout, while the Ajax login and external-user login
 * endpoints refuse every call. A reset request signs the caller out, builds the dropdown lists the
 * view needs, and runs the matching reset inside one database transaction. External-user logout
 * reads the forms-authentication ticket to find the session ID. It then drops that session from
 * the shared in-memory logged-in user table before ending the session.
 */
using Newtonsoft.Json;
using LantaBex.Common.Data;
using LantaBex.Common.Core;
using LantaBex.Common.Utilities;
using LantaBex.WEB;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace LantaBex.Controllers
{
    public partial class LoginController : Controller
    {
        // GET: /Login/RequestPassword
        [ValidateInput(true)]
        [AllowAnonymous()]
        [System.Web.Http.AllowAnonymous()]
        public ActionResult RequestPassword(LantaBex.WEB.RequestPasswordCredentials rpc)
        {
            ViewBag.Message = null;
            var tmpRes = this.HttpContext.Response;

            // The reset runs signed out, with no cookies in the response, so it never proceeds
            // under an existing forms-authentication session.
            FormsAuthentication.SignOut();
            tmpRes.Cookies.Clear();

            string Message = "";

            // These lists are rebuilt on every request, and both the normal and the error path
            // hand them to the view so the form can be shown again.
            List<SelectListItem> select_login_module = new List<SelectListItem>();
            List<SelectListItem> select_login_as = new List<SelectListItem>();

            List<Employer> lEmployers = new List<Employer>();
            // A placeholder "(SELECT)" employer sits at index 0 so the dropdown starts with no
            // real employer chosen.
            Employer oEmployer = new Employer { EmployerCode = "SELECT", EmployerName = "(SELECT)" };
            lEmployers.Insert(0, oEmployer);

            // Of these values only "staff" and "externaluser" match what the reset logic accepts
            // in rpc.LoginAs; member choices are refused there.
            select_login_module.Add(new SelectListItem { Text = "Staff Login-UserName", Value = "staff", Selected = true });
            select_login_module.Add(new SelectListItem { Text = "Member Login-MemberNo", Value = "memberno" });
            select_login_module.Add(new SelectListItem { Text = "Member Login-Payroll No", Value = "payrollno" });
            select_login_module.Add(new SelectListItem { Text = "Member Login-ID Number", Value = "idnumber" });
            select_login_module.Add(new SelectListItem { Text = "Committee/HR/UnitHead-PFNo", Value = "externaluser" });

            select_login_as.Add(new SelectListItem { Text = "BOSA", Value = "BOSA", Selected = true });

            SelectList select_employers = new SelectList(lEmployers, "EmployerCode", "EmployerName", 0);



            try
            {
                lEmployers.AddRange(lEmployers);
                ViewBag.saccoSettings = saccoSettings;

                // When binding or validation fails, nothing touches the database; the form is
                // shown again with a prompt.
                if (ModelState.IsValid)
                {
                    UserManager UM = new UserManager(this.mDAL, saccoSettings.ClassCode, serverDateTime);
                    bool bCompleted = false;
                    bool bStaffChange = false;
                    bool bExternalUseChange = false;
                    ExternalUser user = null;

                    // One transaction wraps whichever reset runs and is committed only when that
                    // reset reports success. A false result is rolled back below, with the
                    // manager's out Message appended to the error text.
                    mDAL.BeginTrans();
                    if (Utils.EqualsIgnoreCase(rpc.LoginAs, "Staff"))
                    {
                        bCompleted = UM.ProcessStaffPasswordRequest(rpc.UserName, saccoSettings, out Message);
                        bStaffChange = true;
                        if (bCompleted)
                        {
                            mDAL.CommitTrans();
                        }

                    }
                    else if (Utils.EqualsIgnoreCase(rpc.LoginAs, "externaluser"))
                    {
                        bCompleted = UM.ProcessExternalUserPasswordRequest(rpc.UserName, saccoSettings, out user, out Message);
                        bExternalUseChange = true;
                        if (bCompleted)
                        {
                            mDAL.CommitTrans();
                        }
                    }
                    else
                    {
                        // Member reset requests end here; the catch below shows this text as
                        // "Error ..." and shows the form again.
                        throw new LantaBexException("Use Member Request Password link to Change Member Password");
                    }

                    if (!bCompleted)
                    {
                        mDAL.RollBackTrans();
                        ViewBag.Message = "Error Processing Password Reset Request: " + Message;
                        
                        return View("RequestPasswordInfo");
                    }

                    // Cookies are cleared again so the confirmation response carries none.
                    tmpRes.Cookies.Clear();


                    // The flags set in each branch choose the heading on the confirmation view.
                    if (bStaffChange)
                    {
                        ViewBag.UserInfoRPC = "Sacco System User Password Changed";

                    }
                    else if (bExternalUseChange)
                    {
                        ViewBag.UserInfoRPC = "External User Password Changed";
                    }

                    ViewBag.Message = "Password successfully reset and sent to your mail inbox";
                    return View("RequestPasswordInfo");
                }
                else
                {
                    ViewBag.Message = "Enter Username / ID to use for login";
                }

                ViewBag.select_employers_Items = select_employers;
                ViewBag.select_login_module = select_login_module;
                ViewBag.select_login_as = select_login_as;
                ViewBag.saccoSettings = saccoSettings;
                return View();
            }
            catch (Exception ex)
            {
                // Any exception whose message contains "mysql" in any case counts as a database
                // error. Its full text is shown only when debugging is enabled, and a generic
                // notice otherwise. All other errors are shown as "Error " plus the message.
                if ((ex.Message.ToLower()).IndexOf(("mysql").ToLower()) >= 0)
                {
                    if (this.HttpContext.IsDebuggingEnabled == true)
                    {
                        ViewBag.Message = "DB Error " + ex.Message;
                    }
                    else
                    {
                       ViewBag.Message =  ("A database error has occured. Please wait as the issue is resolved.");
                    }
                     
                }
                else
                {
                    ViewBag.Message =   ("Error " + ex.Message);
                }
                

                // The same view data as the normal path, so the form renders after an error.
                ViewBag.select_employers_Items = select_employers;
                ViewBag.select_login_module = select_login_module;
                ViewBag.select_login_as = select_login_as;
                ViewBag.saccoSettings = saccoSettings;
                return View();
            }
        }


        [ValidateInput(true)]
        [AllowAnonymous()]
        [System.Web.Http.AllowAnonymous()]
        public JsonResult LoginAjax(LantaBex.WEB.StaffLoginCredentials lc)
        {
            // Always throws, so this endpoint never logs anyone in.
            throw new Exception("Ajax Login is disabled");
        }

        // GET: /Login/Login
        [ValidateInput(true)]
        [AllowAnonymous()]
        [System.Web.Http.AllowAnonymous()]
        public ActionResult Login()
        {
            ViewBag.Message = null;

            // Opening the login page ends any current forms-authentication session.
            FormsAuthentication.SignOut();
            ViewBag.saccoSettings = saccoSettings;
            return View();
        }

        public ActionResult ExternalUserLogout()
        {
            // The forms cookie may be absent or fail to decrypt; in either case the in-memory
            // cleanup is skipped and logout still goes ahead.
            var fat = HttpContext.Request.Cookies[FormsAuthentication.FormsCookieName];
            if (fat != null)
            {
                var tkt = FormsAuthentication.Decrypt(fat.Value);
                if (tkt != null)
                {
                    var loginDetails = JsonConvert.DeserializeObject<LoginDetails>(tkt.UserData);
                    // The ticket's UserData holds the serialized login details. Matching entries
                    // are copied into a new dictionary first, so the shared table is not changed
                    // while it is being enumerated.
                    var loginDetailsInMemory = LantaBex.WEB.HttpHelpers.HttpLoggedInUsers.Where(kvp => kvp.Value.SessionID.Equals(loginDetails.SessionID, StringComparison.InvariantCultureIgnoreCase)).ToDictionary(kvp => kvp.Value.SessionID, kvp => kvp.Value);
                    foreach (var kvp in loginDetailsInMemory)
                    {
                        LoginDetails removedDetails = null;
                        // Each match is looked up again by its session ID and removed only if it
                        // is still there.
                        LantaBex.WEB.HttpHelpers.HttpLoggedInUsers.TryGetValue(kvp.Value.SessionID, out removedDetails);
                        if (removedDetails != null)
                            LantaBex.WEB.HttpHelpers.HttpLoggedInUsers.Remove(removedDetails.SessionID);
                    }
                }
            }
            // Session abandon, sign-out and the redirect to Login/Member with an empty
            // ErrorMessage happen whether or not a ticket was found.
            if (Session != null)
                Session.Abandon();
            FormsAuthentication.SignOut();
            return RedirectToAction("Member", "Login", new { ErrorMessage = "" });
        }

        [ValidateInput(true)]
        [AllowAnonymous()]
        [System.Web.Http.AllowAnonymous()]
        public ActionResult ExternalUser(LantaBex.WEB.ExternalUserCredentials lc)
        {
            // Always throws, so external-user login through this action is refused.
            throw new LantaBexException("Login not Allowed");
        }
    }
}
