/*
 * Handles the second login step for members, where a one-time verification code is checked before
 * the full session is granted, and the logout actions for the three login areas. The member's
 * identity comes from the forms-authentication cookie. GetMemberLoginDetails decrypts that cookie
 * and deserializes its user data into LoginDetails, and MemberLoginVerification uses the result to
 * find the member and the stored code. On success the cookie is reissued with the verification
 * flag cleared. Each logout action removes entries from the shared HttpHelpers.HttpLoggedInUsers
 * map, abandons the session and signs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using LantaBex.WEB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Http;


namespace LantaBex.Controllers
{
    public partial class LoginController : Controller 
    {
        public ActionResult MemberLoginVerification(FormCollection collection)
        {
            HttpResponseBase responseObj = HttpContext.Response;

            if (Request == null)
            {
                throw new LantaBexException("Please accept cookies from this web site and try logging in again");
            }

            // Identity comes only from the auth cookie, never from the posted form, so the code is
            // always checked against the member who passed the first login step.
            var loginDetails = GetMemberLoginDetails(Request);

            if (loginDetails == null || Utils.StringIsNullOrWhiteSpace(loginDetails.Member_PayrollNo)
                || Utils.StringIsNullOrWhiteSpace(loginDetails.Member_EmployerCode))
            {
                return RedirectToAction("Member", "Login");
            }

            // SingleOrDefault yields null when no member matches, but throws if more than one
            // record matches the employer code and payroll number.
            SaccoMember sMember = new SaccoMember().GetRecords(mDAL, loginDetails.Member_EmployerCode, loginDetails.Member_PayrollNo).SingleOrDefault();

            if (sMember == null)
            {
                return RedirectToAction("Member", "Login");
            }

            var verificationCode = "";

            // A GET or an empty post skips the check and only renders the entry view; the code is
            // checked only when the form carries txtVerificationCode.
            if (collection != null && collection.Count > 0)
            {
                if (collection.AllKeys.Contains("txtVerificationCode"))
                {
                    verificationCode = collection["txtVerificationCode"];


                    // Codes that are blank or shorter than four characters, such as "123",
                    // redisplay the form without querying the OTP store and without setting a
                    // message.
                    if (Utils.StringIsNullOrWhiteSpace(verificationCode) || verificationCode.Length < 4)
                    {
                        ViewBag.SaccoMember = sMember;
                        ViewBag.saccoSettings = saccoSettings;

                        return View();
                    }

                    var weblogin = new WebLoginOTP().GetRecords(mDAL, loginDetails.Member_EmployerCode, loginDetails.Member_PayrollNo, verificationCode, 0, true).SingleOrDefault();

                    if (weblogin == null)
                    {
                        ViewBag.Message = "Invalid Verification Code";
                        ViewBag.SaccoMember = sMember;
                        ViewBag.saccoSettings = saccoSettings;

                        return View();
                    }
                    else
                    {
                        // The window is given in seconds: a setting of 5 minutes passes 5 * 60 =
                        // 300.
                        weblogin = new WebLoginOTP().GetRecords(mDAL, loginDetails.Member_EmployerCode, loginDetails.Member_PayrollNo, verificationCode,
                            LantaBex.Common.Core.GlobalVariables.memberPortalSettings.OTP2PhaseLoginValidityInMins * 60, false).SingleOrDefault();
                        if (weblogin == null)
                        {
                            ViewBag.Message = "Expired Verification Code - Please re-login";
                            ViewBag.SaccoMember = sMember;
                            ViewBag.saccoSettings = saccoSettings;
                            // On expiry, the stored codes for this employer code and payroll
                            // number are deleted, so the member has to log in again to get a new
                            // one.
                            new WebLoginOTP().Delete(mDAL, loginDetails.Member_EmployerCode,
                                loginDetails.Member_PayrollNo);
                            return View();
                        }

                        // Clearing the flag before SetAuthCookie writes the updated LoginDetails
                        // into the new ticket. Without it, the member would keep being sent back
                        // to verification.
                        loginDetails.MemberLoginVerificationRequired = false;

                        responseObj.SetAuthCookie<LoginDetails>(loginDetails.UserName, false, loginDetails);

                        // The code is deleted after use, so the same code cannot be submitted a
                        // second time.
                        weblogin.Delete(mDAL, loginDetails.Member_EmployerCode,
                            loginDetails.Member_PayrollNo);

                        return RedirectToAction("Home", "MembersSystem", new Message<string>("Members"));
                    }
                }

                // The form was posted without the code field, so the entry view is shown again.
                ViewBag.SaccoMember = sMember;
                ViewBag.saccoSettings = saccoSettings;

                return View();
            }

            ViewBag.SaccoMember = sMember;
            ViewBag.saccoSettings = saccoSettings;

            // MemberOTPInfo, carried in the cookie from the first login step, is shown as the
            // initial prompt on the entry view.
            if (!Utils.StringIsNullOrWhiteSpace(loginDetails.MemberOTPInfo))
            {
                ViewBag.Message = loginDetails.MemberOTPInfo;
            }

            return View();
        }

        /// <summary>
        /// Returns null when there is no cookie, the ticket cannot be decrypted, the user data
        /// deserializes to null, or UserName is blank. The caller treats null as "send back to the
        /// member login page". A ticket with a blank payroll number throws instead of returning
        /// null.
        /// </summary>
        private LoginDetails GetMemberLoginDetails(HttpRequestBase context)
        {
            try
            {
                HttpCookie authCookie = context.Cookies[FormsAuthentication.FormsCookieName];
                if (authCookie == null)
                {
                    return null;
                }

                FormsAuthenticationTicket authTicket = FormsAuthentication.Decrypt(authCookie.Value);
                if (authTicket == null)
                {
                    return null;
                }

                LoginDetails info = JsonConvert.DeserializeObject<LoginDetails>(authTicket.UserData);
                if (info == null)
                {
                    return null;
                }

                if (string.IsNullOrWhiteSpace(info.UserName))
                {
                    return null;
                }

                if (Utils.StringIsNullOrWhiteSpace(info.Member_PayrollNo) || Utils.StringIsNullOrWhiteSpace(info.Member_PayrollNo))
                {
                    throw new LantaBexException("Invalid login EmpCode/PayrollNo");
                }

                return info;
            }
            catch
            {
                throw;
            }
        }

        public ActionResult Logout()
        {
            // Only the registry entry for this browser's SessionID is removed; other sessions of
            // the same user stay registered.
            HttpCookie authCookie = HttpContext.Request.Cookies[FormsAuthentication.FormsCookieName];
            if (authCookie != null)
            {
                FormsAuthenticationTicket authTicket = FormsAuthentication.Decrypt(authCookie.Value);
                if (authTicket != null)
                {
                    LoginDetails info = JsonConvert.DeserializeObject<LoginDetails>(authTicket.UserData);
                    LoginDetails tempVal = null;
                    HttpHelpers.HttpLoggedInUsers.TryGetValue(info.SessionID, out tempVal);
                    if (tempVal != null)
                    {
                        HttpHelpers.HttpLoggedInUsers.Remove(info.SessionID);
                    }
                }
            }

            // Abandoning the session and calling SignOut, which removes the forms cookie, run
            // whether or not a cookie was found, so logout always ends on the login page.
            if (Session != null)
            {
                Session.Abandon();
            }
            FormsAuthentication.SignOut();

            return RedirectToAction("Login", "Login");
        }
        public ActionResult PayrollLogout()
        {
            HttpCookie authCookie = HttpContext.Request.Cookies[FormsAuthentication.FormsCookieName];
            if (authCookie != null)
            {
                FormsAuthenticationTicket authTicket = FormsAuthentication.Decrypt(authCookie.Value);
                if (authTicket != null)
                {
                    LoginDetails info = JsonConvert.DeserializeObject<LoginDetails>(authTicket.UserData);

                    // Every registered session whose UserName matches is removed, which logs the
                    // user out everywhere. The matches are first copied into a new dictionary, so
                    // the removals below do not change the collection being enumerated.
                    var sessions = HttpHelpers.HttpLoggedInUsers.Where(x => x.Value.UserName == info.UserName).ToDictionary(x => x.Value.SessionID, x => x.Value);
                    foreach (var item in sessions)
                    {
                        LoginDetails tempVal = null;
                        HttpHelpers.HttpLoggedInUsers.TryGetValue(item.Value.SessionID, out tempVal);
                        if (tempVal != null)
                        {
                            HttpHelpers.HttpLoggedInUsers.Remove(tempVal.SessionID);
                        }
                    };
                }
            }

            if (Session != null)
            {
                Session.Abandon();
            }
            FormsAuthentication.SignOut();

            // This action is the same as PayrollLogout except that it redirects to the payroll
            // login page with an empty message.
            return RedirectToAction("Payroll", "Login", new Message<string>(""));
        }
        public ActionResult MemberLogout()
        {
            HttpCookie authCookie = HttpContext.Request.Cookies[FormsAuthentication.FormsCookieName];
            if (authCookie != null)
            {
                FormsAuthenticationTicket authTicket = FormsAuthentication.Decrypt(authCookie.Value);
                if (authTicket != null)
                {
                    LoginDetails info = JsonConvert.DeserializeObject<LoginDetails>(authTicket.UserData);

                    // This uses the same all-sessions removal as PayrollLogout, but it redirects
                    // to the member login page.
                    var sessions = HttpHelpers.HttpLoggedInUsers.Where(x => x.Value.UserName == info.UserName).ToDictionary(x => x.Value.SessionID, x => x.Value);
                    foreach (var item in sessions)
                    {
                        LoginDetails tempVal = null;
                        HttpHelpers.HttpLoggedInUsers.TryGetValue(item.Value.SessionID, out tempVal);
                        if (tempVal != null)
                        {
                            HttpHelpers.HttpLoggedInUsers.Remove(tempVal.SessionID);
                        }
                    };
                }
            }

            if (Session != null)
            {
                Session.Abandon();
            }
            FormsAuthentication.SignOut();
      
            return RedirectToAction("Member", "Login", new Message<string>(""));
        }

        private string GetClientIPAddress(System.Web.HttpContext currentContext)
        {
            string forwardedFor = currentContext.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (!string.IsNullOrEmpty(forwardedFor))
            {
                string[] addresses = forwardedFor.Split(',');
                if (addresses.Length != 0)
                {
                    return addresses[0];
                }
            }

            return currentContext.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// Builds one line of the form "User Agent : ... Platform : ... Is Mobile : ...". A null
        /// Browser leaves its values empty. Newlines are removed, and any exception is swallowed,
        /// so the text built up to that point is returned.
        /// </summary>
        private string GetClientBrowserDetails(System.Web.HttpContext currentContext)
        {
            string details = "";
            try
            {
                details = details + "User Agent : " + currentContext.Request.UserAgent;
                details = details + " Platform : " + currentContext.Request.Browser?.Platform;
                details = details + " Is Mobile : " + currentContext.Request.Browser?.IsMobileDevice;
                details = details.Replace("\n", "");
            }
            catch (Exception)
            {
            }

            return details;
        }

        private System.Version x = typeof(Controller).Assembly.GetName().Version;
    }
}
