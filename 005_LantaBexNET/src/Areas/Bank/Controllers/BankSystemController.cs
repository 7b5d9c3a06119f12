using System;
using System.Web.Mvc;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System.Collections.Generic;
using LantaBex.Common.Core;
using LantaBex.Common.Reports;
using Newtonsoft.Json;
using System.IO;
using System.Web.Security;
using LantaBex.Common.DocumentHandlers;
using System.Web;
using System.Linq;

namespace LantaBex.WEB.Areas.Bank.Controllers
{
    [Authorize]
    [RequireHttps]
    public class BankSystemController : Controller, IShowProgress
    {
        private DAL_Settings DBConnectionSettings;
        private DAL mDAL;
        private string CurrUser;
        private string ClassCode;

        LoginDetails loginDetails;
        SaccoSettings saccoSettings;
        ServerDateTime serverDateTime;
        List<FinancialYear> financialYears;
        List<Employer> employers;
        List<Branches> branches;

        private List<FinancialYearsAndMonths> _AllFinPeriods;
        private LoansManager loansManager;

        string SALARIES_DIR_FULL_PATH = "";
        string SALARIES_DIR_NAME = "salaryfiles";


        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            string SYSTEM_TYPE_NAME = System.Configuration.ConfigurationManager.AppSettings["ERPSystemName"];
            if (Utils.StringIsNullOrWhiteSpace(SYSTEM_TYPE_NAME))
                throw new LantaBexException("Failed to get system type");

            DBSettingsManager dbSttingsMgr = new DBSettingsManager(
                ApplicationInfo.AppData.ApplicationDBSettingsFolderPath,
                    ApplicationInfo.AppData.ApplicationLogFolderPath);

            DBConnectionSettings = dbSttingsMgr.GetConnectionDetailsFromFile(SYSTEM_TYPE_NAME);

            mDAL = new DAL(DBConnectionSettings, true, false);

            SALARIES_DIR_FULL_PATH = filterContext.HttpContext.Server.MapPath("~/" + SALARIES_DIR_NAME);

            if (GlobalVariables.saccoSetting == null)
            {
                QuickLogger.LogToDefaultLogfFile(
                    ApplicationInfo.AppData.ApplicationLogFolderPath,
                        "Initializing Global vars on BSC...");
                GlobalVariables.Init(mDAL);
            }

            if (!Utils.EqualsIgnoreCase(GlobalVariables.LastInitDate,
                mDAL.GetServerDateTime().DateInUserFormat))
            {
                QuickLogger.LogToDefaultLogfFile(
                    ApplicationInfo.AppData.ApplicationLogFolderPath,
                        "Resetting and Initializing Global vars on BSC...");
                GlobalVariables.Reset(mDAL);
            }

            saccoSettings = GlobalVariables.saccoSetting;
            serverDateTime = mDAL.GetServerDateTime();
            financialYears = GlobalVariables.financialYears;
            employers = GlobalVariables.employers;
            branches = GlobalVariables.branches;

            _AllFinPeriods = GlobalVariables.ListOfAllFinancialPeriods;

            loansManager = new LoansManager(mDAL, saccoSettings, serverDateTime, _AllFinPeriods, this);

            if (!IsStaffLogin(filterContext.HttpContext.Request))
            {
                filterContext.Result = new RedirectToRouteResult(new
                     System.Web.Routing.RouteValueDictionary(
                         new { controller = "Staff", action = "Login", area = "" }));
                base.OnActionExecuting(filterContext);
                return;
            }

            if (CurrUser == null)
            {
                filterContext.Result = new RedirectToRouteResult(new
                     System.Web.Routing.RouteValueDictionary(
                         new { controller = "Staff", action = "Login", area = "" }));
                base.OnActionExecuting(filterContext);
                return;
            }

            if (!Utils.EqualsIgnoreCase(User.Identity.Name, CurrUser))
            {
                filterContext.Result = new RedirectToRouteResult(new
                     System.Web.Routing.RouteValueDictionary(
                         new { controller = "Staff", action = "Login", area = "" }));
                base.OnActionExecuting(filterContext);
                return;
            }

            System.Collections.Generic.IDictionary<string, LoginDetails> dictLoggedInUsers = HttpHelpers.HttpLoggedInUsers;
            LoginDetails OnlineUser = null;
            dictLoggedInUsers.TryGetValue(loginDetails.SessionID, out OnlineUser);

            if (OnlineUser == null)
            {
                filterContext.Result = new RedirectToRouteResult(new
                     System.Web.Routing.RouteValueDictionary(
                         new { controller = "Login", action = "Login", area = "" }));
                base.OnActionExecuting(filterContext);
                return;
            }

            if (filterContext.HttpContext.Response != null)
            {
                filterContext.HttpContext.Response.Cache.SetAllowResponseInBrowserHistory(false);
                filterContext.HttpContext.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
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

            string rootUrl = Url.Content("~");
            string scheme = Request.Url.Scheme + "://";
            string authority = Request.Url.Authority;
            string fullAppPath = scheme + authority + Url.Content("~");

            filterContext.Controller.ViewBag.appBaseFullUrl = fullAppPath;
            filterContext.Controller.ViewBag.appBaseUrl =  rootUrl;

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

        private bool IsStaffLogin(HttpRequestBase context)
        {
            try
            {
                HttpCookie authCookie = context.Cookies[FormsAuthentication.FormsCookieName];
                if (authCookie == null)
                    return false;

                FormsAuthenticationTicket authTicket = FormsAuthentication.Decrypt(authCookie.Value);
                if (authTicket == null)
                    return false;

                loginDetails = JsonConvert.DeserializeObject<LoginDetails>(authTicket.UserData);
                if (loginDetails == null)
                    return false;

                this.CurrUser = loginDetails.UserName;
                this.ClassCode = loginDetails.ModuleName;

                System.Collections.Generic.IDictionary<string, LoginDetails> dictLoggedInUsers = HttpHelpers.HttpLoggedInUsers;
                LoginDetails OnlineUser = null;
                dictLoggedInUsers.TryGetValue(loginDetails.SessionID, out OnlineUser);
                if (OnlineUser == null)
                    return false;

                if (!Utils.EqualsIgnoreCase(OnlineUser.UserName, loginDetails.UserName)
                    || !Utils.EqualsIgnoreCase(OnlineUser.ModuleName, loginDetails.ModuleName))
                {
                    return false;
                }

                bool IsAuthenticated = context.IsAuthenticated;

                if (string.IsNullOrWhiteSpace(loginDetails.UserName))
                    return false;

                return loginDetails.LoginIsStaff && IsAuthenticated;
            }
            catch
            {
                return false;
            }
        }

        public ActionResult MembersRegister()
        {
            return View();
        }

        public ActionResult TestCORS()
        {
            return View("_TestCORS");
        }

        public ActionResult StaffHome()
        {
            return View();
        }

        public ActionResult StaffHome2()
        {
            return View();
        }

        public ActionResult Index()
        {
            return View();
        }

        public ActionResult CustomerAccounts()
        {
            return View();
        }

        public ActionResult MembersLoansApplications()
        {
            return View();
        }

        public ActionResult TellerTransactionsLog()
        {
            return View();
        }

        [ValidateInput(true)]
        public ActionResult GetGeneralReport(GeneralReportsParams rptParams)
        {
            string CONTENT_TYPE = string.Empty;
            string contentType = "";

            bool BoolIsExcel = false, BoolIsPDF = false;

            rptParams.FinancialYear = WebValidator.ValidateDB(rptParams.FinancialYear, financialYears);
            rptParams.FinancialPeriod = WebValidator.ValidatePeriod(rptParams.FinancialPeriod);

            if (Utils.StringIsNullOrWhiteSpace(rptParams.FinancialYear))
            {
                throw new LantaBexException("Invalid Financial Year");
            }

            if (Utils.StringIsNullOrWhiteSpace(rptParams.FinancialPeriod))
            {
                throw new LantaBexException("Invalid Financial Period");
            }

            BoolIsExcel = Utils.EqualsIgnoreCase(rptParams.ReportFormat, "Excel");
            BoolIsPDF = Utils.EqualsIgnoreCase(rptParams.ReportFormat, "PDF");

            if (BoolIsExcel)
                contentType = "application/vnd.ms-excel";

            if (BoolIsPDF)
                contentType = "application/pdf";

            using (ReportsGenerator _ReportsGenerator =
                    new ReportsGenerator(mDAL, saccoSettings, serverDateTime, false,
                            ApplicationInfo.AppData.ApplicationTempFolderPath))
            {
                System.Diagnostics.Stopwatch timer = System.Diagnostics.Stopwatch.StartNew();

                switch (rptParams.ReportType)
                {
                    case "BranchListReport":
                        CONTENT_TYPE = _ReportsGenerator.GetBranchesReport(false, BoolIsPDF, BoolIsExcel, false, false, true, false);
                        break;

                    case "FosaAccountBalancesReport":
                        CONTENT_TYPE = _ReportsGenerator.GetFosaBalancesReport(rptParams.FinancialYear,
                             PeriodManager.GetMonthNameFromID(mDAL, rptParams.FinancialPeriod, rptParams.FinancialYear), rptParams.FosaAccountType, CurrUser, "Fosa Accounts Balances Report as at",
                                    false, BoolIsPDF, BoolIsExcel, false, false, true, true);
                        break;

                    case "SharesBalancesReport":
                        CONTENT_TYPE = _ReportsGenerator.GetSharesBalancesReport(rptParams.FinancialYear,
                            rptParams.FinancialPeriod, rptParams.SchemeType,
                                   "Shares/Scheme Balances Report as at", CurrUser,
                                        false, BoolIsPDF, BoolIsExcel, false, false, true, true);
                        break;

                    case "LoanAndInterestBalancesReport":


                        CONTENT_TYPE = _ReportsGenerator.GetLoanAndInterestBalances(rptParams.FinancialYear,
                            rptParams.FinancialPeriod, rptParams.LoanType, "Loan/Interest Balances Report as at ",
                                rptParams.GroupLoansBy, CurrUser,
                                     false, BoolIsPDF, BoolIsExcel, false, false, true, true);
                        break;

                    default:
                        throw new LantaBexException("Unknown report type");

                }

                timer.Stop();

                long difference = timer.ElapsedMilliseconds;
                var seconds = timer.Elapsed.TotalSeconds;
                var seconds2 = ((double)difference) / 1000d;
            }

            Response.Clear();
            Response.Buffer = true;

            if (BoolIsPDF)
                Response.AddHeader("Content-Disposition", "inline; filename=Report.pdf");

            if (BoolIsExcel)
                Response.AddHeader("Content-Disposition", "attachment; filename=Report.xls");

            return File(CONTENT_TYPE, contentType);

        }

        public ActionResult GeneralReports()
        {
            string pGuid = Utils.GenerateGuid();

            List<SelectListItem> items = new List<SelectListItem>();
            List<SelectListItem> itemsReportFormat = new List<SelectListItem>();
            List<SelectListItem> itemsReportSort = new List<SelectListItem>();
            List<SelectListItem> itemsLoansSort = new List<SelectListItem>();

            List<Employer> lstEmployers = new List<Employer>();
            List<Branches> lstBranches = new List<Branches>();

            List<BOSAFinancialMonths> ListOfService_FinMonths = new BOSAFinancialMonths().GetAllBOSAFinancialMonths(mDAL, saccoSettings.LatestDB);

            List<SavingScheme> schemes = new SavingScheme().GetRecords(mDAL, null, false);
            List<LoanTypes> loanTypes = new LoanTypes().GetRecords(mDAL);
            List<MemberTypes> memberTypes = new MemberTypes().GetRecords(mDAL);
            List<MemberStatus> memberStatus = new MemberStatus().GetRecords(mDAL);
            List<TypesOfMemberAccounts> memberAccounts = new TypesOfMemberAccounts().GetRecords(mDAL);

            Employer emptyemp = new Employer() { EmployerCode = "", EmployerName = "(SELECT)" };
            Branches emptybranch = new Branches() { BranchCode = "", BranchName = "(SELECT)" };

            lstEmployers.Insert(0, emptyemp);
            lstBranches.Insert(0, emptybranch);

            schemes.Insert(0, new SavingScheme() { SchemeCode = "", SchemeName = "(SELECT)" });
            loanTypes.Insert(0, new LoanTypes() { LoanTypeCode = "", LoanTypeName = "(SELECT)" });
            memberTypes.Insert(0, new MemberTypes() { TypeCode = "", TypeName = "(SELECT)" });
            memberStatus.Insert(0, new MemberStatus() { StatusCode = "", StatusName = "(SELECT)" });
            memberAccounts.Insert(0, new TypesOfMemberAccounts() { AccountCode = "", AccountName = "(SELECT)" });

            items.Add(new SelectListItem() { Text = "Scheme/Shares Balances", Value = "SharesBalancesReport", Selected = true });
            items.Add(new SelectListItem() { Text = "Loan/Interest Balances", Value = "LoanAndInterestBalancesReport" });
            items.Add(new SelectListItem() { Text = "Fosa Account Balances", Value = "FosaAccountBalancesReport" });
            items.Add(new SelectListItem() { Text = "Members Register", Value = "MembersRegisterReport" });
            items.Add(new SelectListItem() { Text = "Defaulted Loans", Value = "DefaultedLoansReport" });
            items.Add(new SelectListItem() { Text = "Posted Loans", Value = "PostedLoansReport" });
            items.Add(new SelectListItem() { Text = "Branch List", Value = "BranchListReport" });

            itemsReportFormat.Add(new SelectListItem() { Text = "PDF", Value = "pdf", Selected = true });
            itemsReportFormat.Add(new SelectListItem() { Text = "Excel", Value = "Excel" });

            itemsReportSort.Add(new SelectListItem() { Text = "Payroll No", Value = "payrollno", Selected = true });
            itemsReportSort.Add(new SelectListItem() { Text = "Member No", Value = "memberno" });
            itemsReportSort.Add(new SelectListItem() { Text = "ID Number", Value = "idnumber" });
            itemsReportSort.Add(new SelectListItem() { Text = "AccountNo", Value = "AccountNo" });
            itemsReportSort.Add(new SelectListItem() { Text = "Loan Balance", Value = "loanbalance" });
            itemsReportSort.Add(new SelectListItem() { Text = "Interest Balance", Value = "interestbalance" });
            itemsReportSort.Add(new SelectListItem() { Text = "Shares Balance", Value = "sharesalance" });

            itemsLoansSort.Add(new SelectListItem() { Text = "LoanSerialNumber", Value = "loanserialnumber", Selected = true });
            itemsLoansSort.Add(new SelectListItem() { Text = "LoanType", Value = "loantype" });
            itemsLoansSort.Add(new SelectListItem() { Text = "MemberNo", Value = "memberno" });

            var select_employers_Items = new SelectList(lstEmployers, "EmployerCode", "EmployerName", 0);
            var select_branches_Items = new SelectList(lstBranches, "BranchCode", "BranchName", 0);

            var select_financialyears_Items = new SelectList(financialYears, "DBName", "UserDefinedYearName", 0);
            var select_financialperiods_Items = new SelectList(ListOfService_FinMonths, "MonthID", "MonthName", 0);
            var select_schemes_Items = new SelectList(schemes, "SchemeCode", "SchemeName", 0);
            var select_loantypes_Items = new SelectList(loanTypes, "LoanTypeCode", "LoanTypeName", 0);
            var select_membertypes_Items = new SelectList(memberTypes, "TypeCode", "TypeName", 0);
            var select_memberstatus_Items = new SelectList(memberStatus, "StatusCode", "StatusName", 0);
            var select_typesofmembersaccounts_Items = new SelectList(memberAccounts, "AccountCode", "AccountName", 0);

            lstBranches.AddRange(new Branches().GetRecords(mDAL));
            lstEmployers.AddRange(new Employer().GetRecords(mDAL));

            ViewBag.select_employers_Items = select_employers_Items;
            ViewBag.select_branches_Items = select_branches_Items;
            ViewBag.select_report_type = items;
            ViewBag.select_report_format = itemsReportFormat;
            ViewBag.select_report_grouploansby = itemsLoansSort;
            ViewBag.select_report_sort = itemsReportSort;
            ViewBag.select_financialyears_Items = select_financialyears_Items;
            ViewBag.select_financialperiods_Items = select_financialperiods_Items;
            ViewBag.select_schemes_Items = select_schemes_Items;
            ViewBag.select_loantypes_Items = select_loantypes_Items;
            ViewBag.select_membertypes_Items = select_membertypes_Items;
            ViewBag.select_memberstatus_Items = select_memberstatus_Items;
            ViewBag.select_typesofmembersaccounts_Items = select_typesofmembersaccounts_Items;
            ViewBag.saccoSettings = saccoSettings;

            return View();
        }

        public FileResult BranchListReport()
        {
            Response.Clear();
            Response.Buffer = true;
            Response.AddHeader("Content-Disposition", "inline; filename=BranchesReportList.pdf");

            using (ReportsGenerator reportsGenerator =
                    new ReportsGenerator(mDAL, saccoSettings, serverDateTime, false,
                            ApplicationInfo.AppData.ApplicationTempFolderPath))
            {

                string CONTENT_TYPE = reportsGenerator.GetBranchesReport(false, true, false, false, false, true, false);
                return File(CONTENT_TYPE, "application/pdf");

            }

        }

        public FileResult PettyCashVoucherDoc(string DBName, string DocNo)
        {
            WebValidator.ValidateDB(DBName, financialYears);

            Response.Clear();
            Response.Buffer = true;
            Response.AddHeader("Content-Disposition", "inline; filename=MemberStatement.pdf");

            using (ReportsGenerator reportsGenerator =
                    new ReportsGenerator(mDAL, saccoSettings, serverDateTime, false,
                            ApplicationInfo.AppData.ApplicationTempFolderPath))
            {
                string CONTENT_TYPE = reportsGenerator.GetPettyCashVoucher(DBName, DocNo, false, true, false, false, false, true, false);
                return File(CONTENT_TYPE, "application/pdf");
            }

        }

        public FileResult BOSAStatementReport(string DBName, string EmpCode,
            string PayrollNo, string EndPeriod, string StatementFormat)
        {
            WebValidator.ValidateDB(DBName, financialYears);
            WebValidator.ValidatePeriod(EndPeriod);

            SaccoMember sm = new SaccoMember();
            sm = new SaccoMember().GetRecords(mDAL, EmpCode, PayrollNo).SingleOrDefault();

            if (sm == null)
                throw new LantaBexException("Member Not Found");

            if (string.IsNullOrWhiteSpace(sm.PayrollNo))
                throw new LantaBexException("Member Not Found");

            Response.Clear();
            Response.Buffer = true;
            Response.AddHeader("Content-Disposition", "inline; filename=MemberStatement.pdf");

            using (ReportsGenerator reportsGenerator =
                    new ReportsGenerator(mDAL, saccoSettings, serverDateTime, false,
                            ApplicationInfo.AppData.ApplicationTempFolderPath))
            {



                string EndPeriodName = PeriodManager.GetMonthNameFromID(mDAL, EndPeriod, DBName);
                EndPeriodName += " " + PeriodManager.GetActualSaccoYearNoFromMonthName(mDAL, DBName, EndPeriodName);
                EndPeriodName = "End Period: " + EndPeriodName;


                bool LoansAndInterestAreCombinedInSystem = new MemberPortalSettingsManager(mDAL, saccoSettings).GetValues().LoansAndInterestAreCombinedInSystem;

                string CONTENT_TYPE = reportsGenerator.GetBOSAStatement(LoansAndInterestAreCombinedInSystem, DBName, StatementFormat, EndPeriod, EndPeriodName, sm, CurrUser, false, true, false, false, false, true, false);
                return File(CONTENT_TYPE, "application/pdf");
            }
        }

        public FileResult GetBankStatementReport(string DBName, string StartPeriod, string EndPeriod, string AccountNo)
        {
            if (DBName == null)
                throw new LantaBexException("Invalid Year Selected");

            if (StartPeriod == null)
                throw new LantaBexException("Invalid Start Period");

            if (EndPeriod == null)
                throw new LantaBexException("Invalid End Period");

            if (AccountNo == null)
                throw new LantaBexException("Invalid Account No");

            if (Convert.ToUInt32(StartPeriod) > Convert.ToUInt32(EndPeriod))
                throw new LantaBexException("Invalid Range. Start month cannot be greater than end month");

            WebValidator.ValidateDB(DBName, financialYears);
            WebValidator.ValidatePeriod(StartPeriod);
            WebValidator.ValidatePeriod(EndPeriod);

            Account acc = new Account().GetAccount(mDAL, true, null, AccountNo, ClassCode);

            //check if user has the permissions
            if (acc != null)
            {
                if (!string.IsNullOrWhiteSpace(acc.UserCode))
                {
                    bool isCustomerAccount = new MembersAccountsManager(mDAL, saccoSettings, serverDateTime, _AllFinPeriods).IsCustomerAccount(acc.UserCode);

                    if (isCustomerAccount)
                    {
                        bool hasPrivilege = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime).UserHasPrivilege(CurrUser, UserPrivilege.PRIV_View_Member_Statement);
                        if (!hasPrivilege)
                            throw new LantaBexException("Permission denied");
                    }
                    else
                    {
                        bool hasPrivilege = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime).UserHasPrivilege(CurrUser, UserPrivilege.PRIV_View_Ledger);
                        if (!hasPrivilege)
                            throw new LantaBexException("Permission denied");
                    }
                }
            }

            Response.Clear();
            Response.Buffer = true;
            Response.AddHeader("Content-Disposition", "inline; filename=MemberStatement.pdf");

            using (ReportsGenerator reportsGenerator =
                    new ReportsGenerator(mDAL, saccoSettings, serverDateTime, false,
                            ApplicationInfo.AppData.ApplicationTempFolderPath))
            {
                string CONTENT_TYPE = reportsGenerator.GetBankStatement(DBName, StartPeriod, EndPeriod,
                    acc, CurrUser, false, true, false, false, false, true, false);
                return File(CONTENT_TYPE, "application/pdf");

            }
        }

        public FileResultWithDelete TellerCashSlipReport(string DBName, string DocNo,
            string PeriodCode, string TransType)
        {
            WebValidator.ValidateDB(DBName, financialYears);

            WebValidator.ValidatePeriod(PeriodCode);

            Response.Clear();
            Response.Buffer = true;
            string reportPrefix = "TellerSlip";
            string reportName = reportPrefix + System.Guid.NewGuid().ToString().Replace("-","") + ".pdf";
            Response.AddHeader("Content-Disposition", "inline; filename=" + reportName);

            using (ReportsGenerator reportsGenerator = new ReportsGenerator(mDAL, saccoSettings, serverDateTime, false,
                            ApplicationInfo.AppData.ApplicationTempFolderPath))
            {
                TellerTransactionSlip tellerSlip = new TellerTransactionSlip();
                if (Utils.StringIsNullOrWhiteSpace(DocNo))
                    throw new LantaBexException("Invalid Doc No");

                tellerSlip = new DBDataHelper(mDAL, saccoSettings).GetTellerTransactionSlip(DBName, PeriodCode, DocNo, TransType);
                string pdfPath = reportsGenerator.GetTellerTransactionSlipReport(DBName, PeriodCode, DocNo, tellerSlip, TransType, false, true, false, false, false, true, false);

                FileInfo fileInfo = new FileInfo(pdfPath);
                Response.AddHeader("Content-Length", fileInfo.Length.ToString());
                return new FileResultWithDelete(pdfPath, "application/pdf");
            }
        }

        public ActionResult ChequeSales()
        {
            return View();
        }

        public ActionResult TreasuryManagement()
        {

            string userName = HttpContext.User.Identity.Name;
            LoginDetails logindet = JsonConvert.DeserializeObject<LoginDetails>(
                FormsAuthentication.Decrypt(HttpContext.Request.Cookies[FormsAuthentication.FormsCookieName].Value).UserData);

            UserManager usersMgr = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime);
            bool hasPriv = usersMgr.UserHasPrivilege(logindet.UserName, UserPrivilege.PRIV_Manage_Treasury_Activities);
            if (!hasPriv)
                throw new LantaBexException("Insufficient Privilegdes");

            return View();
        }

        public ActionResult ChequeDeposits()
        {
            return View();
        }

        public ActionResult SalariesAndOtherCredits()
        {
            return View();
        }

        public ActionResult PettyCash()
        {
            return View();
        }

        public ActionResult GLAccountsManager(string AccountNo)
        {
            Account acc = new Account().GetAccount(mDAL, true, null, AccountNo, loginDetails.ModuleName);
            if (acc == null)
                throw new LantaBexException("Invalid GL Account");

            ViewBag.Message = "";
            ViewBag.AccountNo = AccountNo;
            ViewData["AccountDetails"] = acc;
            ViewData["SaccoSettings"] = saccoSettings;
            return View();
        }

        public ActionResult SystemInfo(string AccountNo)
        {
            string loggedInUsr = loginDetails.UserName;
            UserManager usersMgr = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime);
            bool isAdmin = usersMgr.UserHasPrivilege(loggedInUsr, UserPrivilege.PRIV_Manage_System_Users_And_Groups);
            if (!isAdmin)
                throw new LantaBexException("Must be admin to view this page");
            return View();
        }

        public ActionResult TestView()
        {
            return View();
        }

        public ActionResult Test3()
        {
            return View();
        }

        [System.Web.Mvc.AllowAnonymous]
        [System.Web.Http.AllowAnonymous]
        public ActionResult Error()
        {
            return View();
        }

        // GET: /BankSystem/
        public ActionResult BOSAStatement()
        {
            return View();
        }

        public ActionResult BOSAStatementDlg()
        {
            return View();
        }

        public ActionResult BankStatementDlg()
        {
            return View();
        }

        public ActionResult DebitAndCreditNotes()
        {
            return View();
        }

        public ActionResult TellersEOD()
        {
            return View();
        }

        public ActionResult RefundsAndMPACredit()
        {
            return View();
        }

        public ActionResult ReceiptsAndPayments()
        {
            return View();
        }

        public ActionResult ChartOfAccounts()
        {
            return View();
        }

        public ActionResult ReadFile()
        {
            return View();
        }

        public ActionResult TestPage()
        {
            return View();
        }

        public ActionResult TestDialog()
        {
            return View();
        }

        public ActionResult LoansManagement()
        {
            return View();
        }

        public ActionResult LoanAppraisal()
        {
            LoanDetails ld = null;
            MemberLoanApplicationDetails mla = null;

            ViewBag.BoolEditingLoan = false;
            ViewBag.EditMemberLoanApplicationDetails = mla;
            ViewBag.EditLoanDetails = ld;
            return View();
        }

        public ActionResult LoanAppraisalEdit(string LoanSerialNumber, string MemberApplicationNo, string DBName)
        {
            WebValidator.ValidateDB(DBName, financialYears);

            LoanDetails ld = new LoanDetails();
            MemberLoanApplicationDetails mla = new MemberLoanApplicationDetails();

            if (Utils.StringIsNullOrWhiteSpace(ClassCode))
            {
                throw new LantaBexException("Invalid ClassCode");
            }

            if ((!Utils.StringIsNullOrWhiteSpace(LoanSerialNumber)) && (!Utils.StringIsNullOrWhiteSpace(MemberApplicationNo)))
            {
                throw new LantaBexException(
                    "LoanSerialNumber and MemberApplicationNo cannot both be variable!. Invalid Parameters Supplied");
            }

            //LOANS DATA
            if (!Utils.StringIsNullOrWhiteSpace(LoanSerialNumber))
                ld = loansManager.GetLoanDetails(DBName, LoanSerialNumber);

            //MEMBER LOAN APPLICATION
            if (!Utils.StringIsNullOrWhiteSpace(MemberApplicationNo))
                mla = loansManager.GetMemberLoanApplicationDetails(DBName, MemberApplicationNo, "Accepted");


            ViewBag.BoolEditingLoan = true;
            ViewBag.EditMemberLoanApplicationDetails = mla;
            ViewBag.EditLoanDetails = ld;
            return View("LoanAppraisal");
        }

        public ActionResult ViewMember()
        {
            string EmpCode_r = "";
            string PayNo_r = "";

            CookieManager cookieMgr = new CookieManager();
            System.Collections.Generic.IDictionary<string, object> cookieValues = cookieMgr.GetCookie("ViewMemberCookie", this.ControllerContext);
            cookieMgr.DeleteCookie("ViewMemberCookie", this.ControllerContext);

            if (cookieValues != null)
            {
                EmpCode_r = cookieValues["EmpCode"].ToString();
                PayNo_r = cookieValues["PayrollNo"].ToString();
            }
            ViewBag.EditEmpCode = EmpCode_r;
            ViewBag.EditPayNo = PayNo_r;
            return View("MembersMasterFile");
        }

        public ActionResult MembersMasterFile()
        {
            string EmpCode_r = "";
            string PayNo_r = "";


            if (Request.QueryString.AllKeys.Contains("EmpCode")
                && Request.QueryString.AllKeys.Contains("PayrollNo"))
            {
                EmpCode_r = Request.QueryString["EmpCode"];
                PayNo_r = Request.QueryString["PayrollNo"];

                Dictionary<string, object> dictCookies = new Dictionary<string, object>();
                dictCookies.Add("EmpCode", EmpCode_r);
                dictCookies.Add("PayrollNo", PayNo_r);

                CookieManager cookieMgr = new CookieManager();
                cookieMgr.SetCookie("ViewMemberCookie", this.ControllerContext, dictCookies);

                return RedirectToAction("MembersMasterFile");
            }

            CookieManager cookieMgr2 = new CookieManager();
            System.Collections.Generic.IDictionary<string, object> cookieValues = cookieMgr2.GetCookie("ViewMemberCookie", this.ControllerContext);
            cookieMgr2.DeleteCookie("ViewMemberCookie", this.ControllerContext);

            if (cookieValues != null)
            {
                EmpCode_r = cookieValues["EmpCode"].ToString();
                PayNo_r = cookieValues["PayrollNo"].ToString();
            }

            ViewBag.EditEmpCode = EmpCode_r;
            ViewBag.EditPayNo = PayNo_r;
            return View("MembersMasterFile");
        }

        public ActionResult MPesaNumbers()
        {

            if (!Utils.IsDebugMode())
                throw new Exception("denied");

            if (!loginDetails.LoginIsStaff)
                throw new Exception("denied");

            if (!loginDetails.LoginIsRoot)
                throw new Exception("denied");

            return View("MPesaNumbers");
        }

        public ActionResult BankStatement()
        {
            return View();
        }

        public ActionResult BankStatementFinal()
        {
            return View("BankStatementFinal");
        }

        public ActionResult RestartApplication()
        {
            string loggedInUsr = loginDetails.UserName;
            UserManager usersMgr = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime);
            bool isAdmin = usersMgr.UserHasPrivilege(loggedInUsr, UserPrivilege.PRIV_Manage_System_Users_And_Groups);
            if (!isAdmin)
                throw new LantaBexException("Must be admin to restart web server");

            try
            {
                System.IO.File.SetLastWriteTimeUtc(Server.MapPath("~/Web.config"), DateTime.UtcNow);
            }
            catch (Exception) { }

            try
            {
                System.IO.File.SetLastWriteTimeUtc(Server.MapPath("~/Global.asax"), DateTime.UtcNow);
            }
            catch (Exception) { }

            return RedirectToAction("Staff", "Login",
                         new { controller = "Staff", action = "Login", area = "" });
        }

        public ActionResult TellerCashTransactions()
        {
            string userName = HttpContext.User.Identity.Name;

            LoginDetails logindet = JsonConvert.DeserializeObject<LoginDetails>(
                FormsAuthentication.Decrypt(HttpContext.Request.Cookies[FormsAuthentication.FormsCookieName].Value).UserData);

            Teller loggedInteller = new Teller().GetRecords(mDAL, userName).SingleOrDefault();
            if (loggedInteller == null)
                throw new LantaBexException("Invalid Teller A/C. You must be maintained as a teller to post cash deposits/withdrawals");

            if (string.IsNullOrWhiteSpace(loggedInteller.AccountCode))
                throw new LantaBexException("Invalid Teller A/C. You must be maintained as a teller to post cash deposits/withdrawals");

            mDAL.BeginTrans();
            TellersManager tellersMgr = new TellersManager(mDAL, saccoSettings, serverDateTime, _AllFinPeriods);
            tellersMgr.StartTellerDay(loggedInteller);
            mDAL.CommitTrans();

            return View();
        }

        public FileResultWithDelete GetSalaryBatchTransactionsReport(string DBName, string PeriodCode,
                 string BatchNo, string CreditType)
        {
            WebValidator.ValidateDB(DBName, financialYears);

            WebValidator.ValidatePeriod(PeriodCode);

            Response.Clear();
            Response.Buffer = true;
            string reportName = "BatchReport" + Guid.NewGuid().ToString() + ".xlsx";
            Response.AddHeader("Content-Disposition", "inline; filename=" + reportName);

            if (Utils.StringIsNullOrWhiteSpace(BatchNo))
                throw new LantaBexException("Invalid Batch No");

            if (Utils.StringIsNullOrWhiteSpace(CreditType))
                throw new LantaBexException("Invalid Payment Type");

            List<OtherCreditAdvice> listTrans = new SalariesManager(
                mDAL,
                    saccoSettings,
                        mDAL.GetServerDateTime())
                            .GetSalariesBatchTransactions(DBName, PeriodCode, BatchNo, CreditType, null, null);


            string excelName = Guid.NewGuid().ToString() + ".xlsx";
            string Temp_Excel_FullPath = Path.Combine(SALARIES_DIR_FULL_PATH, excelName);
            new ExcelFileHelpers().SaveListToExcelFile<OtherCreditAdvice>(
                listTrans, Temp_Excel_FullPath, PeriodCode + "_" + CreditType);

            FileInfo fileInfo = new FileInfo(Temp_Excel_FullPath);
            Response.AddHeader("Content-Length", fileInfo.Length.ToString());
            return new FileResultWithDelete(Temp_Excel_FullPath, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
        }

        public class EmpPayClass
        {
            public string EmpCode_r { set; get; }
            public string PayNo_r { set; get; }
            public int intRow { set; get; }
        }

        public void ShowProgress(int Max, int current)
        {
        }

        public void ShowProgressMessage(string strMessage)
        {
        }

        public void ProcessingComplete(object T)
        {
        }

        public void ProcessingStarting(object T)
        {
        }
    }

}
