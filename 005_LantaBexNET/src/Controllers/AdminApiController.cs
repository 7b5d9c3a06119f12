/*
 * Lets a signed-in user with the system users-and-groups privilege start a database table update
 * in the background, and sends its progress to one SignalR client through ProgressHub. Initialize
 * reads the ERPSystemName setting, loads the connection settings from file and opens mDAL, which
 * RunDBUpdate uses to check the login and the privilege. RunDBUpdate then stores the caller's
 * SignalR id, starts a task with its own DAL that creates the main tables and then the yearly BOSA
 * tables, and returns at once. The IShowProgress methods send messages only to the client held in
 * signalR_ClientID, so that id must be set before CreateTables calls back.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Infrastructure;
using Newtonsoft.Json.Linq;
using SignalRChat;
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web.Http;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Reports;
using LantaBex.Common.Utilities;
using static LantaBex.WEB.ApplicationInfo;

namespace LantaBex.Controllers
{
    public class AdminApiController : ApiController, IShowProgress
    {
        /// <summary>
        /// Connection id of the SignalR client that gets all progress messages; it is empty until
        /// RunDBUpdate sets it from the request.
        /// </summary>
        String signalR_ClientID = "";
        /// <summary>
        /// Kept so the background task can open its own DAL instead of sharing mDAL, which Dispose
        /// releases at the end of the controller's life.
        /// </summary>
        private DAL_Settings DBConnectionSettings;
        private DAL mDAL;

        protected override void Initialize(System.Web.Http.Controllers.HttpControllerContext controllerContext)
        {
            base.Initialize(controllerContext);
            try
            {
                String erpSystemName = System.Configuration.ConfigurationManager.AppSettings["ERPSystemName"];

                if (Utils.StringIsNullOrWhiteSpace(erpSystemName))
                {
                    throw new LantaBexException("Failed to get system type");
                }

                // Connection details come from the settings folder and are picked by the
                // configured ERP system name.
                DBConnectionSettings = new DBSettingsManager(AppData.ApplicationDBSettingsFolderPath, AppData.ApplicationLogFolderPath).GetConnectionDetailsFromFile(erpSystemName);

                mDAL = new DAL(DBConnectionSettings, true, false);
            }
            catch (Exception)
            {

            }
        }

        protected override void Dispose(bool disposing)
        {
            // Any open transaction is rolled back before disposal, so uncommitted work on this
            // connection is dropped.
            if (mDAL != null)
            {
                if (mDAL.GetTransaction() != null)
                    mDAL.RollBackTrans();

                mDAL.Dispose();
                mDAL = null;
            }

            base.Dispose(disposing);
        }

        [System.Web.Http.HttpGet]
        [System.Web.Http.HttpPost]
        public String RunDBUpdate(JObject inData)
        {
            // Casting a missing JObject key to String gives null, which the checks below turn into
            // an error message; Salt is passed on even when null.
            String password = (String)inData["Password"];
            String username = (String)inData["UserName"];
            String salt = (String)inData["Salt"];

            if (Utils.StringIsNullOrWhiteSpace(username))
            {
                return "Provide a valid username";
            }

            if (Utils.StringIsNullOrWhiteSpace(password))
            {
                return "Provide a valid password";
            }
            signalR_ClientID = (String)inData["SignalR_ID"];

            if (Utils.StringIsNullOrWhiteSpace(signalR_ClientID))
            {
                return "Invalid signalR_ClientID";
            }

            // The user manager is built for the BOSA module with the database server's clock.
            UserManager uManager = new UserManager(mDAL, Utils.MODULE_BOSA, mDAL.GetServerDateTime());
            String strErr = "";

            if (!uManager.ValidateStaffLogin(username, password, salt, null, Utils.MODULE_BOSA, out strErr, true))
                return "Authorization Failed. " + strErr;

            if (!uManager.UserHasPrivilege(username, UserPrivilege.PRIV_Manage_System_Users_And_Groups))
                return "Permission Denied";

            QuickLogger.LogToDefaultLogfFile(AppData.ApplicationLogFolderPath, username + " run web db update");

            try
            {
                // The task is not awaited, so the response always says the update started; later
                // failures reach the user only through ShowProgressMessage.
                Task.Run(() =>
                {
                    DAL thedal = null;
                    try
                    {
                        thedal = new DAL(DBConnectionSettings, true, false);
                        // Main tables are created first, then the yearly tables in each BOSA
                        // financial year's database; passing this lets CreateTables report
                        // progress to the same client.
                        new CreateTables(this).CreateMainDBTables(thedal, "Main");

                        FinancialYear fy = new FinancialYear();

                        foreach (FinancialYear item in fy.GetFinancialYears(thedal, "BOSA", "", "", ""))
                        {
                            new CreateTables(this).CreateBOSAYearlyTables(thedal, item.DBName);
                        }
                    }
                    catch (AggregateException ex)
                    {
                        ShowProgressMessage("Error " + ex.Message + " " + ex.InnerException?.ToString());
                    }
                    catch (LantaBexException ex)
                    {
                        ShowProgressMessage("Error " + ex.Message);
                    }
                    catch (Exception ex)
                    {
                        ShowProgressMessage("Error " + ex.Message);
                    }
                    finally
                    {
                        // Errors while disposing are swallowed so that cleanup cannot throw out of
                        // the task.
                        try { thedal.Dispose(); } catch (Exception) { }
                    }
                });
            }
            catch (AggregateException ex)
            {
                ShowProgressMessage("Error " + ex.Message + " " + ex.InnerException?.ToString());
            }
            catch (LantaBexException ex)
            {
                ShowProgressMessage("Error " + ex.Message);
            }
            catch (Exception ex)
            {
                ShowProgressMessage("Error " + ex.Message);
            }

            return "DB Update Started";
        }

        private void ProcessingComplete()
        {
            if (!Utils.StringIsNullOrWhiteSpace(signalR_ClientID))
            {
                // The hub context is resolved on every call from the global SignalR resolver, so
                // these methods also work from the background thread.
                var context = GlobalHost.DependencyResolver.Resolve<IConnectionManager>().GetHubContext<ProgressHub>();
                context.Clients.Client(signalR_ClientID).processingComplete();
            }
            else
            {
                // Without a client id the message is dropped, and in debug mode an exception is
                // thrown so the missing id shows.
                if (Utils.IsDebugMode())
                    throw new LantaBexException("signalR_ClientID is null");
            }
        }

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

        /// <summary>
        /// Sends a percentage and a "current of max" line; a max of zero or less sends nothing,
        /// which also avoids dividing by zero.
        /// </summary>
        public void ShowProgress(int max, int current)
        {
            if (max <= 0)
                return;

            // Example: current 3 and max 8 give 37.5, which Convert.ToInt32 rounds to the even 38,
            // so the client gets "Processing 38 % Complete 3 of 8" and "38".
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

        /// <summary>
        /// Sends free text, used here for error reports from both the request thread and the
        /// background task.
        /// </summary>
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

        private void ShowDBUpdateProgress(String msg, int current, int max)
        {
        }
    }
}
