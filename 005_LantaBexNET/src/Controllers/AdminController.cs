/*
 * Serves the database update page, which can only be opened on the server itself. Before each
 * action it loads the connection settings for the configured ERP system and opens a DAL. It also
 * sets up the shared GlobalVariables the first time, and again whenever the server date has
 * changed, then keeps their settings for the view. Before the result runs, those settings are put
 * into the ViewBag, and Dispose rolls back any open transaction and closes the DAL.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using static LantaBex.WEB.ApplicationInfo;

namespace LantaBex.Controllers
{
    public class AdminController : Controller
    {
        System.Version v = typeof(Controller).Assembly.GetName().Version;

        private DAL_Settings DBConnectionSettings;
        private DAL mDAL;
        private SaccoSettings saccoSettings;

        private ServerDateTime serverDateTime;
        private MemberPortalSettings portalSettings;

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            bool isLocalDashBoard = filterContext.HttpContext.Request.IsLocal;
            String erpSystemName = ConfigurationManager.AppSettings["ERPSystemName"];

            if (Utils.StringIsNullOrWhiteSpace(erpSystemName))
            {
                throw new LantaBexException("Failed to get system type");
            }

            DBConnectionSettings = new DBSettingsManager(AppData.ApplicationDBSettingsFolderPath, AppData.ApplicationLogFolderPath).GetConnectionDetailsFromFile(erpSystemName);

            mDAL = new DAL(DBConnectionSettings, true, false);
            // The shared settings are set up once, on the first request that finds them empty.
            if (GlobalVariables.saccoSetting == null)
            {
                QuickLogger.LogToDefaultLogfFile(AppData.ApplicationLogFolderPath, "Initializing Global vars on BSC...");
                GlobalVariables.Init(mDAL);
            }

            // The date of the last setup is compared, ignoring case, with today's server date in
            // user format, so the first request on a new day reloads the shared settings.
            if (!Utils.EqualsIgnoreCase(GlobalVariables.LastInitDate, mDAL.GetServerDateTime().DateInUserFormat))
            {
                QuickLogger.LogToDefaultLogfFile(AppData.ApplicationLogFolderPath, "Resetting and Initializing Global vars on BSC...");
                GlobalVariables.Reset(mDAL);
            }
            saccoSettings = GlobalVariables.saccoSetting;
            serverDateTime = mDAL.GetServerDateTime();
            portalSettings = GlobalVariables.memberPortalSettings;
            base.OnActionExecuting(filterContext);
        }

        protected override void OnResultExecuting(ResultExecutingContext filterContext)
        {
            // Settings captured in OnActionExecuting are put into the ViewBag here, so the view
            // gets them whatever result the action returns.
            filterContext.Controller.ViewBag.SaccoSettings = saccoSettings;
            filterContext.Controller.ViewBag.saccoSettings = saccoSettings;
            filterContext.Controller.ViewBag.PortalSettings = portalSettings;
            base.OnResultExecuting(filterContext);
        }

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

        [ValidateInput(true)]
        [System.Web.Mvc.AllowAnonymous]
        [System.Web.Http.AllowAnonymous]
        public ActionResult DBUpdate()
        {
            // A request from a remote address gets an exception even though the action allows
            // anonymous users, so only local requests reach the view.
            if (Request.IsLocal)
            {
                ViewBag.Message = null;
            }
            else
            {
                throw new Exception("You can only access this module from ther server locally");
            }
            return View();
        }
    }
}
