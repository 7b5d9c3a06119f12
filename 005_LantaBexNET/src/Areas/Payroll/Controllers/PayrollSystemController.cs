using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using LantaBex.Common.Utilities;
using LantaBex.Common.Data;
using Newtonsoft.Json;
using System.Configuration;
using LantaBex.Common.Core;
using System.Security.Cryptography;
using System.IO;
using LantaBex.Common.Reports;

namespace LantaBex.WEB.Areas.Payroll.Controllers
{
    public class PayrollSystemController : Controller
    {
        private DAL_Settings DBConnectionSettings;
        private DAL mDAL = null;
        string CurrUser;
        string ClassCode;
        LoginDetails loginDetails;
        SaccoSettings saccoSettings;
        ServerDateTime serverDateTime;
        List<FinancialYear> financialYears;
        List<Employer> employers;
        List<Branches> branches;
        List<PayrollYear> PayrollYears;
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            string xERPSystem = ConfigurationManager.AppSettings["ERPSystemName"];
            if (Utils.StringIsNullOrWhiteSpace(xERPSystem))
            {
                throw new LantaBexException("Failed to get system type");
            }
            DBConnectionSettings = new DBSettingsManager(ApplicationInfo.AppData.ApplicationDBSettingsFolderPath, ApplicationInfo.AppData.ApplicationLogFolderPath).GetConnectionDetailsFromFile(xERPSystem);
            mDAL = new DAL(DBConnectionSettings, true, false);
            saccoSettings = GlobalVariables.saccoSetting;
            serverDateTime = mDAL.GetServerDateTime();
            financialYears = GlobalVariables.financialYears;
            employers = GlobalVariables.employers;
            branches = GlobalVariables.branches;
            PayrollYears = GlobalVariables.payrollYears;
            if (!IsPayrollLogin(filterContext.HttpContext.Request))
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(new { Area = "Payroll", controller = "Login", action = "" }));
                base.OnActionExecuting(filterContext);
                return;
            }
            if (CurrUser == null)
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(new { Area = "Payroll", controller = "Login", action = "" }));
                base.OnActionExecuting(filterContext);
                return;
            }
            //Check if requesst equals login details
            if (!Utils.EqualsIgnoreCase(User.Identity.Name, CurrUser))
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(new { Area = "Payroll", controller = "Login", action = "" }));
                base.OnActionExecuting(filterContext);
                return;
            }
            //Check If session Id is alive
            IDictionary<string, LoginDetails> httpContext = HttpHelpers.HttpLoggedInUsers;
            LoginDetails jsonObject = null;
            httpContext.TryGetValue(loginDetails.SessionID, out jsonObject);
            if (jsonObject == null)
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(new { Area = "Payroll", controller = "Login", action = "" }));
                base.OnActionExecuting(filterContext);
                return;
            }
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
            base.OnActionExecuting(filterContext);        
        }
        protected override void OnResultExecuting(ResultExecutingContext filterContext)
        {
            filterContext.Controller.ViewBag.SaccoSettings = saccoSettings;
            filterContext.Controller.ViewBag.FinYears = financialYears;
            filterContext.Controller.ViewBag.UserName = User.Identity.Name;
            filterContext.Controller.ViewBag.UserDetails = loginDetails;
            filterContext.Controller.ViewBag.PayrollYears = PayrollYears;
            //Add the app base URL
            string appBaseUrl = Url.Content("~");
            string appBaseFullUrl = Request.Url.Scheme + "://" + Request.Url.Authority + Url.Content("~");
            filterContext.Controller.ViewBag.appBaseFullUrl = appBaseFullUrl;
            filterContext.Controller.ViewBag.appBaseUrl = appBaseUrl;
            base.OnResultExecuting(filterContext);
        }
        protected override void Dispose(bool disposing)
        {
            if (mDAL != null)
            {
                mDAL.Dispose();
                mDAL = null;
            }
            base.Dispose(disposing);
        }
        //Check if the user exists
        private Boolean IsPayrollLogin(HttpRequestBase context)
        {
            try
            {
                var authCookie = context.Cookies[FormsAuthentication.FormsCookieName];
                if (authCookie == null)
                {
                    return false;
                }
                var authTicket = FormsAuthentication.Decrypt(authCookie.Value);
                if (authTicket == null)
                {
                    return false;
                }
                loginDetails = JsonConvert.DeserializeObject<LoginDetails>(authTicket.UserData);
                if (loginDetails == null)
                {
                    return false;
                }
                CurrUser = loginDetails.UserName;
                ClassCode = loginDetails.ModuleName;
                IDictionary<string, LoginDetails> dbContext = HttpHelpers.HttpLoggedInUsers;
                //Check In the Http Context
                LoginDetails jsonObject = null;
                dbContext.TryGetValue(loginDetails.SessionID, out jsonObject);
                if (jsonObject == null)
                {
                    return false;
                }
                if (!(Utils.EqualsIgnoreCase(jsonObject.UserName, loginDetails.UserName) && Utils.EqualsIgnoreCase(jsonObject.ModuleName, loginDetails.ModuleName)))
                {
                    return false;
                }
                bool bIsAuthenticated = context.IsAuthenticated;
                if (string.IsNullOrWhiteSpace(loginDetails.UserName))
                {
                    return false;
                }
                if (!loginDetails.LoginIsPayroll)
                {
                    return false;
                }
                return bIsAuthenticated;
            }
            catch
            {
                return false;
            }
        }
        public ActionResult PayrollHome()
        {
            return View();
        }
        public ActionResult PayrollPensionStatement()
        {
            return View();
        }
        public FileResult GetPayrollPensionReport(string YearNo, string PayrollNo)
        {
            if (Utils.StringIsNullOrWhiteSpace(PayrollNo))
            {
                throw new LantaBexException("Invalid Payroll No");
            }
            if (!Utils.IsPositiveInteger(YearNo))
            {
                throw new LantaBexException("Invalid Year Selected");
            }
            Response.Clear();
            Response.Buffer = true;
            Response.AddHeader("Content-Disposition", "inline; filename=MemberStatement.pdf");
            using (ReportsGenerator report = new ReportsGenerator(mDAL, saccoSettings, serverDateTime, false, ApplicationInfo.AppData.ApplicationTempFolderPath))
            {
                List<PensionReportItem> mPensionReportItems = new List<PensionReportItem>();
                if (Utils.StringIsNullOrWhiteSpace(PayrollNo))
                {
                    throw new LantaBexException("Invalid Payroll No");
                }
                mPensionReportItems = new DBDataHelper(this.mDAL, this.saccoSettings).GetPayrollPensionContribution(YearNo, PayrollNo);
                string Result = report.GetPayrollPensionReport(YearNo, PayrollNo, mPensionReportItems, false, false, true, false, false, false, true, false);
                return File(Result, "application/pdf");
            }
        }
    }
}
