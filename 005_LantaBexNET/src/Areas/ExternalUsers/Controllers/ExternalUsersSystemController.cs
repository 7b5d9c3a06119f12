/*
 * Serves the pages that external users of the system work in, such as loan, HR, offset and
 * disbursement approvals. Before each action it builds a database access object from the
 * configured connection file and refreshes the shared global settings once per server day. It then
 * reads the login details from the forms-authentication cookie and redirects to the root Login
 * page unless the user is a valid external user with a live session. It also turns off caching of
 * the response. Before a view renders, it copies the settings, financial years, user name and base
 * URLs into the ViewBag. On dispose it rolls back any open transaction and releases the database
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Configuration;

using LantaBex.Common.Core;
using LantaBex.Common.Utilities;
using LantaBex.Common.Data;
using Newtonsoft.Json;

namespace LantaBex.WEB.Areas.ExternalUsers.Controllers
{
    [Authorize]
    [HandleError]
    [RequireHttps]
    public class ExternalUsersSystemController : Controller
    {
        /// <summary>
        /// These fields are filled per request in OnActionExecuting and read later in
        /// OnResultExecuting and IsExternalUserLogin, so they rely on that call order.
        /// </summary>
        private DAL_Settings DBConnectionSettings;
        private DAL mDAL;
        private SaccoSettings saccoSettings;
        private ServerDateTime serverDateTime;
        private List<FinancialYear> financialYears;
        private List<Employer> employers;
        private List<Branches> branches;
        private LoginDetails loginDetails = null;

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The configured system name picks which connection-details file is loaded below; a
            // blank value stops the request with an exception.
            var erpSystem = ConfigurationManager.AppSettings["ERPSystemName"];
            if (Utils.StringIsNullOrWhiteSpace(erpSystem))
            {
                throw new LantaBexException("Failed to get system type");
            }

            var dbSettingsMngr = new DBSettingsManager(ApplicationInfo.AppData.ApplicationDBSettingsFolderPath, ApplicationInfo.AppData.ApplicationLogFolderPath);
            DBConnectionSettings = dbSettingsMngr.GetConnectionDetailsFromFile(erpSystem);
            mDAL = new DAL(DBConnectionSettings, autoApplyDBChanges: true, logQueries: false);

            // The globals are shared by all requests and loaded the first time any request finds
            // them empty.
            if (GlobalVariables.saccoSetting == null)
            {
                QuickLogger.LogToDefaultLogfFile(ApplicationInfo.AppData.ApplicationLogFolderPath, "Initializing Global vars on EUSC...");
                GlobalVariables.Init(mDAL);
            }

            // A reset happens when the stored init date string no longer matches the server's
            // current date in user format, so cached globals refresh on the first request of a new
            // day.
            if (!Utils.EqualsIgnoreCase(GlobalVariables.LastInitDate, mDAL.GetServerDateTime().DateInUserFormat))
            {
                QuickLogger.LogToDefaultLogfFile(ApplicationInfo.AppData.ApplicationLogFolderPath, "Resetting and Initializing Global vars on EUSC...");
                GlobalVariables.Reset(mDAL);
            }

            #region Get Login User Details

            // A missing cookie or one that fails to decrypt throws instead of redirecting to
            // login.
            var authCookie = HttpContext.Request.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName];
            if (authCookie == null)
            {
                throw new LantaBexException("Invalid Cookie Value!!");
            }

            var decyptedCookie = System.Web.Security.FormsAuthentication.Decrypt(authCookie.Value);
            if (decyptedCookie == null)
            {
                throw new LantaBexException("Invalid Cookie Value!!");
            }

            // The cookie's UserData holds the login details as JSON; the session lookup below uses
            // their SessionID.
            loginDetails = JsonConvert.DeserializeObject<LoginDetails>(decyptedCookie.UserData);

            #endregion Get Login User Details

            #region Globals

            saccoSettings = GlobalVariables.saccoSetting;
            serverDateTime = mDAL.GetServerDateTime();
            financialYears = GlobalVariables.financialYears;
            employers = GlobalVariables.employers;
            branches = GlobalVariables.branches;

            #endregion Globals


            // Setting a Result here keeps the action from running and sends the user to the Login
            // page outside any area; the session check below can assign the same redirect again.
            if (!IsExternalUserLogin(filterContext.HttpContext.Request))
            {
                filterContext.Result = new RedirectToRouteResult(new System.Web.Routing.RouteValueDictionary {
                                        { "Controller", "Login" },
                                        { "Action", "Login" },
                                        { "Area", "" }});
            }

            // The session is live only while its SessionID is still a key in the shared logged-in
            // users dictionary.
            var loggedInUsers = HttpHelpers.HttpLoggedInUsers;
            LoginDetails sessionUser = null;
            loggedInUsers.TryGetValue(loginDetails.SessionID, out sessionUser);

            if (sessionUser == null)
            {
                filterContext.Result = new RedirectToRouteResult(new System.Web.Routing.RouteValueDictionary {
                                        { "Controller", "Login" },
                                        { "Action", "Login" },
                                        { "Area", "" }});
            }

            #region Page-Caching

            // These headers keep browsers and proxies from storing the page, so Back cannot show
            // it after logout.
            if (filterContext.HttpContext.Response != null)
            {
                filterContext.HttpContext.Response.Cache.SetAllowResponseInBrowserHistory(false);
                filterContext.HttpContext.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                filterContext.HttpContext.Response.Cache.SetNoStore();
                filterContext.HttpContext.Response.Cache.SetExpires(DateTime.Now);
                filterContext.HttpContext.Response.Cache.SetValidUntilExpires(true);

                filterContext.RequestContext.HttpContext.Response.AddHeader("Pragma", "no-cache");
                filterContext.RequestContext.HttpContext.Response.AddHeader("Expires", "-1");
                filterContext.RequestContext.HttpContext.Response.AddHeader("Cache-Control", "no-cache, no-store");
            }

            #endregion Page-Caching




            base.OnActionExecuting(filterContext);
        }

        protected override void OnResultExecuting(ResultExecutingContext filterContext)
        {
            #region Assign View-Bag Values

            filterContext.Controller.ViewBag.SaccoSettings = saccoSettings;
            filterContext.Controller.ViewBag.FinYears = financialYears;
            filterContext.Controller.ViewBag.UserName = this.User.Identity.Name;

            // The full URL is built from the request's scheme, "://", its host and port, and the
            // app root path that "~" resolves to.
            string applicationPath = Url.Content("~");
            string applicationFullUrl = Request.Url.Scheme + "://" + Request.Url.Authority + this.Url.Content("~");

            filterContext.Controller.ViewBag.appBaseFullUrl = applicationFullUrl;
            filterContext.Controller.ViewBag.appBaseUrl = applicationPath;
            
            #endregion Assign View-Bag Values


            base.OnResultExecuting(filterContext);
        }

        /// <summary>
        /// An open transaction is rolled back before the DAL is disposed, so work a request left
        /// uncommitted is not kept. mDAL is set to null so a second Dispose skips this block.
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
                mDAL = null;
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Returns true only when every check passes: the cookie decrypts, the ExternalUserID is
        /// not blank, the session exists, and its ExternalUserID matches case-insensitively. The
        /// user record must also exist with a UserID, the login must be flagged external, and the
        /// request must be authenticated. Any exception, including the Invalid Login ones thrown
        /// here, yields false. It queries through mDAL, so OnActionExecuting must set mDAL before
        /// calling it.
        /// </summary>
        bool IsExternalUserLogin(HttpRequestBase context)
        {
            try
            {
                #region Attempt to deserialize our logged in User

                // Get the auth cookie
                var authCookie = context.Cookies[System.Web.Security.FormsAuthentication.FormsCookieName];
                if (authCookie == null)
                    return false;

                // Decrypt and deserialize the auth ticket
                var decyptedCookie = System.Web.Security.FormsAuthentication.Decrypt(authCookie.Value);
                if (decyptedCookie == null)
                    return false;

                // Deserialize user data
                var loggedInUser = JsonConvert.DeserializeObject<LoginDetails>(decyptedCookie.UserData);

                if (loggedInUser == null)
                    return false;

                var userName = loggedInUser.UserName;
                var logedIn = context.IsAuthenticated;

                if (string.IsNullOrWhiteSpace(loggedInUser.ExternalUserID))
                    return false;

                #region Check if Session has expired

                // Check if the Session is still Ok

                var loggedInUsers = HttpHelpers.HttpLoggedInUsers;
                LoginDetails userLogged = null;
                // The session entry is the copy kept by the server, so comparing its
                // ExternalUserID below checks the cookie's claim against it.
                loggedInUsers.TryGetValue(loggedInUser.SessionID, out userLogged);

                if (userLogged == null)
                {
                    //The user's session has expired
                    return false;
                }

                #endregion Check if Session has expired

                if (!Utils.EqualsIgnoreCase(userLogged.ExternalUserID, loggedInUser.ExternalUserID))
                    return false; //Unauthorized

                // SingleOrDefault throws if more than one record matches the ID, and the catch
                // below turns that into false.
                var user = new ExternalUser().GetRecords(mDAL, loggedInUser.ExternalUserID).SingleOrDefault();
                if (user == null)
                {
                    throw new LantaBexException("Invalid Login");
                }

                if (Utils.StringIsNullOrWhiteSpace(user.UserID))
                {
                    throw new LantaBexException("Invalid Login");
                }

                // For example, a cookie from an internal-user login has LoginIsExternalUser false,
                // so the result is false even with a valid session.
                bool isExternalUserLogin = (loggedInUser.LoginIsExternalUser && logedIn);

                return isExternalUserLogin;

                #endregion
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Home has no view of its own and renders the loan approval page.
        /// </summary>
        public ActionResult Home()
        {
            return View("ApproveLoanApplication");
        }

        public ActionResult HRApproval()
        {
            return View("HRApprovalLoans");
        }

        /// <summary>
        /// These actions render the view with the same name as the action.
        /// </summary>
        public ActionResult ApproveOffsets()
        {
            return View(); 
        }

        public ActionResult ApproveDisbusment()
        {
            return View();
        }
    }
}
