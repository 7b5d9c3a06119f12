using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Security;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Infrastructure;
using Newtonsoft.Json;
using SignalRChat;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.WEB.Areas.Bank.Controllers
{
    /// <summary>
    /// The staff back office's Web API: the signed-in staff user and the settings its calls run with, and the progress
    /// of long jobs reported to the page that started them (SignalR client signalR_ClientID).
    /// </summary>
    [Authorize]
    [RequireHttpsWebApi]
    public partial class BankSystemApiController : ApiController, IShowProgress
    {
        private DAL_Settings DBConnectionSettings;
        private DAL mDAL;
        private string UserName;
        private LoginDetails loginDetails;
        private SaccoSettings saccoSettings;
        private UserManager userManager;
        private string signalR_ClientID = "";

        private string SALARIES_DIR_NAME = "salaryfiles";
        private string SALARIES_DIR_FULL_PATH = "";

        /// <summary>
        /// Every failure here becomes a 404 whose reason phrase and body carry the message. The
        /// phrase has its line breaks replaced because an HTTP reason phrase may not contain CR or
        /// LF, and setting one that does throws.
        /// </summary>
        protected override void Initialize(HttpControllerContext controllerContext)
        {
            base.Initialize(controllerContext);
            try
            {
                string erpSystemName = ConfigurationManager.AppSettings["ERPSystemName"];
                if (Utils.StringIsNullOrWhiteSpace(erpSystemName))
                {
                    throw new LantaBexException("Failed to get system type");
                }
                DBConnectionSettings = new DBSettingsManager(ApplicationInfo.AppData.ApplicationDBSettingsFolderPath,
                    ApplicationInfo.AppData.ApplicationLogFolderPath).GetConnectionDetailsFromFile(erpSystemName);
                mDAL = new DAL(DBConnectionSettings, true, false);
                SALARIES_DIR_FULL_PATH = HttpContext.Current.Server.MapPath("~/" + SALARIES_DIR_NAME);

                HttpCookie authCookie = HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName];
                FormsAuthenticationTicket ticket = authCookie == null ? null : FormsAuthentication.Decrypt(authCookie.Value);
                loginDetails = ticket == null ? null : JsonConvert.DeserializeObject<LoginDetails>(ticket.UserData);
                // The caller must hold a forms ticket whose JSON user data says the login is
                // staff. A missing cookie, an unreadable ticket or empty user data all end here.
                if (loginDetails == null || !loginDetails.LoginIsStaff)
                {
                    throw new LantaBexException("You must be logged in as Staff to continue");
                }

                // The ticket alone is not enough. Its session must still be in the logged-in users
                // table under the same user name, and the forms identity must match too. Removing
                // a session from the table therefore ends API access before the ticket expires.
                LoginDetails onlineUser;
                HttpHelpers.HttpLoggedInUsers.TryGetValue(loginDetails.SessionID, out onlineUser);
                if (onlineUser == null || !Utils.EqualsIgnoreCase(onlineUser.UserName, loginDetails.UserName)
                    || !Utils.EqualsIgnoreCase(HttpContext.Current.User.Identity.Name, loginDetails.UserName))
                {
                    throw new LantaBexException("Please re-login");
                }

                UserName = loginDetails.UserName;
                saccoSettings = GlobalVariables.saccoSetting;
                if (saccoSettings == null)
                {
                    throw new LantaBexException("Sacco Settings Cannot be null");
                }
                // The user manager is built with the settings' class code and the server's time,
                // not the web server's clock.
                userManager = new UserManager(mDAL, saccoSettings.ClassCode, mDAL.GetServerDateTime());
            }
            catch (Exception ex)
            {
                string message = "WEB API Initialization Error: " + ex.Message;
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound)
                {
                    ReasonPhrase = message.Replace(Environment.NewLine, " ").Replace("\n", " "),
                    Content = new StringContent(message)
                });
            }
        }

        /// <summary>
        /// An action that threw between BeginTrans and CommitTrans leaves a transaction open. It is
        /// rolled back here, so unfinished work is never kept.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (mDAL != null)
            {
                if (mDAL.GetTransaction() != null)
                    mDAL.RollBackTrans();
                mDAL.Dispose();
                mDAL = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Progress goes only to the one SignalR connection in signalR_ClientID, not to all
        /// clients. Without an id, debug builds throw so the gap is noticed, and release builds
        /// drop the message.
        /// </summary>
        public void ProcessingComplete(object T)
        {
            if (!Utils.StringIsNullOrWhiteSpace(signalR_ClientID))
            {
                var context = GlobalHost.DependencyResolver.Resolve<IConnectionManager>().GetHubContext<ProgressHub>();
                context.Clients.Client(signalR_ClientID).processingComplete(T);
            }
            else
            {
                if (Utils.IsDebugMode())
                    throw new LantaBexException("signalR_ClientID is null");
            }
        }

        public void ProcessingStarting(object T)
        {
            if (!Utils.StringIsNullOrWhiteSpace(signalR_ClientID))
            {
                var context = GlobalHost.DependencyResolver.Resolve<IConnectionManager>().GetHubContext<ProgressHub>();
                context.Clients.Client(signalR_ClientID).processingStarting(T);
            }
            else
            {
                if (Utils.IsDebugMode())
                    throw new LantaBexException("signalR_ClientID is null");
            }
        }

        public void ShowProgress(int max, int current)
        {
            // A max of zero or less would make the ratio infinite or NaN, and Convert.ToInt32
            // would then throw. Such calls send nothing.
            if (max <= 0)
                return;

            // Convert.ToInt32 rounds to the nearest whole number. For example, 37 of 150 gives
            // 24.67, which is sent as 25.
            int percentComplete = Convert.ToInt32(((double)current / (double)max) * 100);

            if (!Utils.StringIsNullOrWhiteSpace(signalR_ClientID))
            {
                var context = GlobalHost.DependencyResolver.Resolve<IConnectionManager>().GetHubContext<ProgressHub>();
                context.Clients.Client(signalR_ClientID).processingProgress("Processing " + percentComplete.ToString() + " % Complete " + current.ToString() + " of " + max.ToString(), percentComplete.ToString());
            }
            else
            {
                if (Utils.IsDebugMode())
                    throw new LantaBexException("signalR_ClientID is null");
            }
        }

        public void ShowProgressMessage(String strMessage)
        {
            if (!Utils.StringIsNullOrWhiteSpace(signalR_ClientID))
            {
                var context = GlobalHost.DependencyResolver.Resolve<IConnectionManager>().GetHubContext<ProgressHub>();
                context.Clients.Client(signalR_ClientID).processingProgressMessage(strMessage);
            }
            else
            {
                if (Utils.IsDebugMode())
                    throw new LantaBexException("signalR_ClientID is null");
            }
        }
    }
}
