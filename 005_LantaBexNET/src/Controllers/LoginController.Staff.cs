/*
 * Signs staff into and out of the web portal using forms authentication and a shared table of
 * logged-in users keyed by session ID. Sign-in checks a portal-enable flag, the required fields,
 * the branch, the credentials and a web-login privilege. It then sets an auth cookie built from a
 * LoginDetails record, audits the logon, stamps the last logon time and replaces any earlier table
 * entries for that user name. Sign-out reads LoginDetails back from the cookie's ticket, drops
 * matching table entries, ends the session and removes the forms cookie.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.WEB;
using Newtonsoft.Json;
using System.Data;
using System.Web.Mvc;
using System.Data.OleDb;
using System.Web;
using System.Web.Http;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.DocumentHandlers;
using LantaBex.Common.Reports;
using LantaBex.Common.Utilities;


namespace LantaBex.Controllers
{
    public partial class LoginController : Controller
    {
        /// <summary>
        /// Server-side cleanup runs first because the cookie is the only place the signed-out
        /// user's identity is read from here.
        /// </summary>
        public ActionResult StaffLogout()
        {
            HttpCookie cookie = HttpContext.Request.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName];
            if (cookie != null)
            {
                // The ticket's UserData is read as a JSON LoginDetails, giving the user name,
                // module and branch to match against the shared table.
                System.Web.Security.FormsAuthenticationTicket tk = System.Web.Security.FormsAuthentication.Decrypt(cookie.Value);
                if (tk != null)
                {
                    var json = tk.UserData;
                    LoginDetails loginDetails = JsonConvert.DeserializeObject<LoginDetails>(json);
                    // Entries match when user name, module and branch all agree, ignoring case.
                    // The matches go into a separate dictionary so the loop below can remove from
                    // the shared table without changing the collection it walks.
                    Dictionary<string, LoginDetails> kv = HttpHelpers.HttpLoggedInUsers.Where(x => x.Value != null &&
                    LantaBex.Common .Utilities . Utils.GetStringValue(x.Value.UserName).Equals(LantaBex.Common .Utilities . Utils.GetStringValue(loginDetails.UserName), StringComparison.OrdinalIgnoreCase) &&
                    LantaBex.Common.Utilities.Utils.GetStringValue(x.Value.ModuleName).Equals(LantaBex.Common.Utilities.Utils.GetStringValue(loginDetails.ModuleName), StringComparison.OrdinalIgnoreCase) &&
                    LantaBex.Common.Utilities.Utils.GetStringValue(x.Value.BranchCode).Equals(LantaBex.Common.Utilities.Utils.GetStringValue(loginDetails.BranchCode), StringComparison.OrdinalIgnoreCase)
                    ).ToDictionary(x => x.Key, x => x.Value);
                    foreach (KeyValuePair<string, LoginDetails> kvp in kv.ToArray())
                    {
                        LoginDetails ld = null;
                        // The lookup uses the entry's stored SessionID rather than its key, so
                        // only an entry still present under that ID is removed.
                        LantaBex.WEB.HttpHelpers.HttpLoggedInUsers.TryGetValue(kvp.Value.SessionID, out ld);
                        if (ld != null)
                        {
                            LantaBex.WEB.HttpHelpers.HttpLoggedInUsers.Remove(ld.SessionID);
                        }
                    }
                }
            }
            // After the session is abandoned and the forms cookie cleared, the user lands on the
            // staff login page with an empty return URL.
            if (Session != null)
            {
                Session.Abandon();
            }
            System.Web.Security.FormsAuthentication.SignOut();
            return RedirectToAction("Staff", "Login", new { returnurl = "" });
        }

        /// <summary>
        /// One action serves both the first page load and the posted form. An invalid model resets
        /// the form and shows the prompt instead of checking credentials.
        /// </summary>
        [System.Web.Mvc.ValidateInput(true)]
        [System.Web.Mvc.AllowAnonymous]
        [System.Web.Http.AllowAnonymous]
        public ActionResult Staff(LantaBex.WEB.StaffLoginCredentials lc)
        {
            ViewBag.Message = null;
            // A new GUID per attempt becomes the shared-table key and the SessionID written to the
            // audit log.
            string sessionId = Utils.GenerateGuid();
            HttpResponseBase hrb = HttpContext.Response;

            try
            {
                // Any failure of this update is ignored so the login page can still render.
                mDAL.ExecuteQuery("UPDATE Main.UManUsers SET UserPassword=LCASE(UserPassword)");
            }
            catch
            {
                //Do nothing
            }

            // Any existing forms identity is cleared before new credentials are checked, so an
            // attempt that fails leaves the user signed out.
            System.Web.Security.FormsAuthentication.SignOut();
            String errorMsg = "";
            List<SelectListItem> loginModules = new List<SelectListItem>();
            List<Branches> branches = new List<Branches>();
            // The placeholder "(SELECT)" stays first in the branch list, ahead of the branches
            // added inside the try.
            Branches tmpBranch = new Branches { BranchCode = "SELECT", BranchName = "(SELECT)" };
            branches.Insert(0, tmpBranch);
            loginModules.Add(new SelectListItem() { Text = "BOSA", Value = "BOSA", Selected = true });
            SelectList bl = new SelectList(branches, "BranchCode", "BranchName", 0);
            try
            {
                branches.AddRange(GlobalVariables.branches);
                bool validLogin = false;

                if (this.ModelState.IsValid)
                {
                    string _enableWebPortalLoginForStaff = mDAL.GetTableCellValue("SELECT StrValue FROM Main.OtherParams WHERE ParamName='EnableWebPortalLoginForStaff' AND StrValue='Y'");
                    if (_enableWebPortalLoginForStaff == null)
                    {
                        throw new LantaBexException("Web Login For Staff Not Enabled");
                    }
                    if (!LantaBex.Common.Utilities.Utils.EqualsIgnoreCase(_enableWebPortalLoginForStaff, "Y"))
                    {
                        throw new LantaBexException("Web Login For Staff Not Enabled");
                    }
                    UserManager um = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime);
                    if ((LantaBex.Common.Utilities.Utils.StringIsNullOrWhiteSpace(lc.NenoSiri)))
                    {
                        throw new LantaBexException("Password is required");
                    }
                    if ((LantaBex.Common.Utilities.Utils.StringIsNullOrWhiteSpace(lc.UserName)))
                    {
                        throw new LantaBexException("Username is required");
                    }
                    if ((LantaBex.Common.Utilities.Utils.StringIsNullOrWhiteSpace(lc.Branch)))
                    {
                        throw new LantaBexException("Branch is required");
                    }
                    Branches br = new Branches().GetRecords(mDAL, lc.Branch).SingleOrDefault();
                    if (br == null || br.BranchCode == null)
                    {
                        throw new LantaBexException("Invalid Branch Code");
                    }

                    validLogin = um.ValidateStaffLogin(lc.UserName, lc.NenoSiri, lc.Salt, lc.Branch, saccoSettings.ClassCode, out errorMsg, false);

                    //Check Privillidges
                    if (!Utils.EqualsIgnoreCase(lc.UserName, "root") && !um.UserHasPrivilege(lc.UserName, LantaBex.Common.Core.UserPrivilege.PRIV_Login_To_Web_System))
                    {
                        // The user "root", in any case, skips this check. Anyone else without the
                        // privilege is rejected through the catch, so the page shows "DB Error Web
                        // Login Privilege Denied".
                        validLogin = false;
                        throw new LantaBexException("Web Login Privilege Denied");
                    }
                    if (validLogin)
                    {
                        LoginDetails ld = default(LoginDetails);

                        // A remote request to a site with debugging enabled is refused before any
                        // cookie or table change.
                        if (HttpContext.IsDebuggingEnabled && !Request.IsLocal)
                        {
                            throw new LantaBexException("Contact Admin. System not configured Correctly");
                        }
                        // Cookies already queued on the response are dropped so the auth cookie
                        // set below is the one sent.
                        hrb.Cookies.Clear();
                        SaccoStaff ss = new SaccoStaff(lc.UserName, mDAL);
                        ld = new LoginDetails { UserName = lc.UserName, BranchCode = lc.Branch, ModuleName = Utils.MODULE_BOSA, StaffFullNames = ss.UserFullNames,
                            LoginIsStaff = true, LoginIsExternalUser = false, LoginIsMember = false, LoginIsPayroll = false, SessionID = sessionId,
                            StaffAddress = ss.Address, StaffIDNumber = ss.IDNumber, StaffMemberNo = ss.MemberNo, StaffLastLogin = ss.LastLogin, StaffPhoneNo = ss.PhoneNo };



                        hrb.SetAuthCookie(lc.UserName, false, ld);
                        mDAL.BeginTrans();
                        new AuditManager(mDAL, this.saccoSettings).AuditLog(lc.UserName, "AddRecs", "User Manager", "WebLogin: User logged on to the system. SessionID : " + ld.SessionID, "User name = " + lc.UserName, "Remote IP : " + GetClientIPAddress(System.Web.HttpContext.Current), "");
                        mDAL.ExecuteQuery("UPDATE Main.UManUsers SET LastLogon=NOW() WHERE ModuleName='" + Utils.ReplaceChars(Utils.MODULE_BOSA) + "' AND UserName='" + Utils.ReplaceChars(lc.UserName) + "'");

                        // Earlier entries are matched on user name alone, whatever their branch or
                        // module. Logout matches all three fields, but here a new login replaces
                        // every older entry for that user.
                        Dictionary<string, LoginDetails> kv = HttpHelpers.HttpLoggedInUsers.Where(x => x.Value != null && x.Value.UserName.EqualsIgnoreCase(ld.UserName)).ToDictionary(x => x.Key, x => x.Value);
                        foreach (KeyValuePair<string, LoginDetails> kvp in kv.ToArray())
                        {
                            LoginDetails ld1 = null;
                            LantaBex.WEB.HttpHelpers.HttpLoggedInUsers.TryGetValue(kvp.Value.SessionID, out ld1);
                            if (ld1 != null)
                            {
                                LantaBex.WEB.HttpHelpers.HttpLoggedInUsers.Remove(ld1.SessionID);
                            }
                        }
                        // The new entry goes in only after the old ones are gone, so each user
                        // name ends up with one entry keyed by this attempt's GUID.
                        LantaBex.WEB.HttpHelpers.HttpLoggedInUsers.Add(ld.SessionID, ld);
                        mDAL.CommitTrans();
                        string returnUrl;
                        returnUrl = lc.ReturnURL;
                        // "/Bank/Index" passes and is followed. "//host" or "/\x" are refused, and
                        // a bare "/" fails the length test, so all three go to StaffHome instead.
                        if (Url.IsLocalUrl(returnUrl) && returnUrl.Length > 1 && returnUrl.StartsWith("/")
                            && !returnUrl.StartsWith("//") && !returnUrl.StartsWith("/\\"))
                        {
                            return RedirectToLocal(returnUrl);
                        }
                        else
                        {
                            return RedirectToAction("StaffHome", "BankSystem", new { returnurl = "Bank" });
                        }
                    }
                    else
                    {
                        // For credentials that fail, the form is shown again with the validator's
                        // message.
                        ViewBag.Message = errorMsg;
                    }
                }
                else
                {
                    // An invalid model blanks every submitted field, including the return URL,
                    // before the form is redisplayed.
                    lc.NenoSiri = "";
                    lc.Salt = "";
                    lc.UserName = "";
                    lc.ReturnURL = "";
                    ViewBag.Message = "Enter Username and Password";
                }
                // Both the success path without a redirect and the failure path need these
                // dropdown lists to rebuild the form.
                ViewBag.select_branches_Items = bl;
                ViewBag.select_login_module = loginModules;
                ViewBag.saccoSettings = this.saccoSettings;
                return View("StaffLogin");
            }
            catch (Exception x)
            {
                // Every exception lands here, including the validation messages thrown above, so
                // each is shown after the "DB Error " prefix.
                ViewBag.Message = "DB Error " + x.Message;
                ViewBag.select_branches_Items = bl;
                ViewBag.select_login_module = loginModules;
                ViewBag.saccoSettings = this.saccoSettings;
                return View("StaffLogin");
            }finally
            {
                // The finally block also runs after the redirects and views are returned. It rolls
                // back any open transaction, then disposes mDAL and nulls it so this controller
                // instance holds no live connection.
                if (mDAL != null)
                {
                    if (mDAL.GetTransaction() != null)
                    {
                        mDAL.RollBackTrans();
                    }
                    mDAL.Dispose();
                    mDAL = null;
                }
            }
        }
    }
}
