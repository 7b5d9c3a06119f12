using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.DocumentHandlers;
using LantaBex.Common.Reports;
using LantaBex.Common.Utilities;

namespace LantaBex.WEB.Areas.Members.Controllers
{
    [Authorize]
    [RequireHttps]
    public partial class MembersSystemController : Controller, IShowProgress
    {
        private LoginDetails loginDetails;
        private SaccoMember saccoMember;
        private DAL_Settings DBConnectionSettings;
        private DAL mDAL;
        private SaccoSettings saccoSettings;
        private ServerDateTime serverDateTime;
        private List<FinancialYear> financialYears;
        private List<Employer> employers;
        private List<Branches> branches;
        private List<FinancialYearsAndMonths> _AllFinPeriods;
        private MemberPortalSettings portalSettings;
        private FileStream fileStream;
        private LoansManager loansManager;

        int InactivityDurationBeforeLogout = 5;
        string strMPAFooter = "";
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            string sSystemName = ConfigurationManager.AppSettings["ERPSystemName"];
            if (Utils.StringIsNullOrWhiteSpace(sSystemName))
            {
                throw new LantaBexException("Failed to get system type");
            }
            DBConnectionSettings = (new DBSettingsManager(ApplicationInfo.AppData.ApplicationDBSettingsFolderPath, ApplicationInfo.AppData.ApplicationLogFolderPath))
                                    .GetConnectionDetailsFromFile(sSystemName);

            mDAL = new DAL(DBConnectionSettings, true, true);

            //check whether the global settings and other initialized items have been inited
            if (GlobalVariables.saccoSetting == null)
            {
                QuickLogger.LogToDefaultLogfFile(ApplicationInfo.AppData.ApplicationLogFolderPath, "Initializing Global vars on MSC...");
                GlobalVariables.Init(mDAL);
            }

            //check whether a new day has started. If yes, re-init the initialized vars
            if (!Utils.EqualsIgnoreCase(GlobalVariables.LastInitDate, mDAL.GetServerDateTime().DateInUserFormat))
            {
                QuickLogger.LogToDefaultLogfFile(ApplicationInfo.AppData.ApplicationLogFolderPath, "Resetting and Initializing Global vars on MSC...");
                GlobalVariables.Reset(mDAL);
            }

            saccoSettings = (SaccoSettings)GlobalVariables.saccoSetting;
            serverDateTime = mDAL.GetServerDateTime();
            financialYears = GlobalVariables.financialYears;
            employers = GlobalVariables.employers;
            branches = GlobalVariables.branches;
            _AllFinPeriods = GlobalVariables.ListOfAllFinancialPeriods;

            loansManager = new LoansManager(mDAL, saccoSettings, 
                serverDateTime, new FinancialYearsAndMonths().GetAll(mDAL, Utils.MODULE_BOSA), this);

            //allow the portal to be toggled ON and OFF using the BOSA sysoptions
            portalSettings = GlobalVariables.memberPortalSettings;

            InactivityDurationBeforeLogout = portalSettings.InactivityDurationBeforeLogout;
            if (portalSettings.InactivityDurationBeforeLogout < 1)
            {
                InactivityDurationBeforeLogout = 1;
            }

            if (portalSettings.EnableMembersPortal == false)
            {
                throw new LantaBexException("Sorry, The members portal is not enabled at the moment");
            }

            StatementInfor statementInfor = (new StatementInfor().GetRecords(mDAL, "BOSAStatement")).SingleOrDefault();
            strMPAFooter = (statementInfor == null) ? "" : statementInfor.UserStatement;

            if (!IsMemberLogin(filterContext.HttpContext.Request))
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary {{"Area", ""},
                                                                                        {"Controller","Member"},
                                                                                        {"Action","Login"}});
                base.OnActionExecuting(filterContext);
                return;
            }

            //check if user is a member
            if (saccoMember.WebLoginDisabled)
            {
                throw new LantaBexException("Web Login Disabled");
            }

            if (Utils.StringIsNullOrWhiteSpace(saccoMember.MemberNo))
            {
                throw new LantaBexException("Must have Member No. Contact Sacco");
            }

            var httpRequest = this.HttpContext.Request;
            if (saccoMember.WebPasswordChangeRequiered && (!httpRequest.Path.Contains("MemberChangePassword")))
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary {
                    { "Area", "Members" },
                    {"Controller","MembersSystem"},
                    { "Action","MemberChangePassword" }});
                base.OnActionExecuting(filterContext);
                return;
            }

            if (loginDetails.MemberLoginVerificationRequired
                && (!httpRequest.Path.Contains("MemberLoginVerification")))
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary
                { { "Area", "" },
                    {"Controller","Login"}, 
                    { "Action","MemberLoginVerification" } });

                base.OnActionExecuting(filterContext);
                return;
            }

            IDictionary<string, LoginDetails> allLogins = HttpHelpers.HttpLoggedInUsers;
            LoginDetails containsLoginDetails;

            allLogins.TryGetValue(loginDetails.SessionID, out containsLoginDetails);

            if (containsLoginDetails == null)
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary {
                    {"Area", "" },
                    {"Controller", "Member" },
                    {"Action","Login"}});
                base.OnActionExecuting(filterContext);
                return;
            }

            //Disable caching of all pages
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
            filterContext.Controller.ViewBag.SaccoSettings = this.saccoSettings;
            filterContext.Controller.ViewBag.FinYears = financialYears;
            filterContext.Controller.ViewBag.UserName = User.Identity.Name;
            filterContext.Controller.ViewBag.SaccoMember = saccoMember;
            filterContext.Controller.ViewBag.PortalSettings = portalSettings;
            filterContext.Controller.ViewBag.InactivityDurationBeforeLogout = this.InactivityDurationBeforeLogout;
            filterContext.Controller.ViewBag.MPAFooter = strMPAFooter;

            string contentUrlBase = Url.Content("~");
            string _appBaseFullUrl = Request.Url.Scheme +"://"+ Request.Url.Authority + Url.Content("~");
            filterContext.Controller.ViewBag.appBaseFullUrl = _appBaseFullUrl;
            filterContext.Controller.ViewBag.appBaseUrl = contentUrlBase;

            base.OnResultExecuting(filterContext);
        }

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

            if (fileStream != null)
            {
                fileStream.Close();
            }
            base.Dispose(disposing);
        }

        private bool IsMemberLogin(HttpRequestBase context)
        {
            //Get the login Authorization Cookie
            try
            {
                HttpCookie authCookie = context.Cookies[FormsAuthentication.FormsCookieName];
                if (authCookie == null)
                {
                    return false;
                }
                //Decrypt cookie and get ticket
                FormsAuthenticationTicket authTicket = FormsAuthentication.Decrypt(authCookie.Value);
                if (authTicket == null)
                {
                    return false;
                }
                //Get user details from the cookie
                loginDetails = JsonConvert.DeserializeObject<LoginDetails>(authTicket.UserData);
                if (loginDetails == null)
                {
                    return false;
                }
                LoginDetails currentHttpContext = loginDetails;

                string username = loginDetails.UserName;

                bool requestIsauthenticated = context.IsAuthenticated;

                if (string.IsNullOrWhiteSpace(currentHttpContext.UserName))
                {
                    return false;
                }

                if (Utils.StringIsNullOrWhiteSpace(loginDetails.Member_EmployerCode) ||
                    Utils.StringIsNullOrWhiteSpace(loginDetails.Member_PayrollNo))
                {
                    throw new LantaBexException("Invalid login EmpCode/PayrollNo");
                }

                IDictionary<string, LoginDetails> allLogins = HttpHelpers.HttpLoggedInUsers;
                LoginDetails containsLoginDetails;

                allLogins.TryGetValue(currentHttpContext.SessionID, out containsLoginDetails);

                if (containsLoginDetails == null)
                {
                    return false;
                }

                if (!Utils.EqualsIgnoreCase(containsLoginDetails.Member_EmployerCode, currentHttpContext.Member_EmployerCode)
                    || !Utils.EqualsIgnoreCase(containsLoginDetails.Member_PayrollNo, currentHttpContext.Member_PayrollNo))
                {
                    return false;
                }

                saccoMember = new SaccoMember().GetRecords(mDAL,
                                            loginDetails.Member_EmployerCode, loginDetails.Member_PayrollNo).SingleOrDefault();
                
                saccoSettings = GlobalVariables.saccoSetting;

                if (saccoMember == null)
                {
                    throw new LantaBexException("Invalid Login");
                }

                if (saccoMember.PayrollNo == null)
                {
                    throw new LantaBexException("Invalid Login");
                }

                if (saccoSettings == null)
                {
                    throw new LantaBexException("Invalid settings or login module selected");
                }

                return ((loginDetails.LoginIsMember) & requestIsauthenticated)
                    ? true
                    : false;
            }
            catch (Exception ex)
            {
                QuickLogger.LogToDefaultLogfFile(ApplicationInfo.AppData.ApplicationLogFolderPath,
                    "IsMemberLogin Validator Error (LOGIN) " + ex.Message);
                return false;
            }
        }

        public FileResultWithDelete OfferLetter(string DBName, string LoanSerialNumber)
        {
            WebValidator.ValidateDB(DBName, financialYears);

            Response.Clear();
            Response.Buffer = true;
            Response.AddHeader("Content-Disposition", "inline; filename=" + "OfferLetter" + ".pdf");

            var loanDetails = loansManager.GetLoanDetails(DBName, LoanSerialNumber);

            var generator = new OfferLetterGen();
            var filename = generator.GenerateOfferLetter(mDAL, DBName, saccoSettings,
                serverDateTime, loanDetails, true);

            return new FileResultWithDelete(filename, "application/pdf");
        }


        public ActionResult RequirePasswordChange()
        {
            return View("RequirePasswordChange");
        }


        public ActionResult MemberLoanCalculatorSimple()
        {
            if (portalSettings.ShowSimpleLoanCalculator == false)
            {
                throw new LantaBexException("Denied");
            }
            return View("MemberLoanCalculatorSimple");
        }

        public ActionResult MemberLoanCalculatorAdvanced()
        {
            if (portalSettings.ShowAdvancedLoanCalculator == false)
            {
                throw new LantaBexException("Denied");
            }
            return View("MemberLoanCalculatorAdvanced");
        }

        public ActionResult GuarantorshipReport()
        {
            return View();
        }

        public ActionResult MemberBeneficiaries()
        {
            if(portalSettings.ShowBeneficiaries == false)
            {
                throw new LantaBexException("Denied");
            }

            if (Utils.bolIsSaccoZalledor)
            {
                var beneficiariesOld = new Beneficiaries()
                    .GetRecords(mDAL, saccoMember.MemberNo);
                var claimant = new Claimant().GetRecords(mDAL, saccoMember.MemberNo).SingleOrDefault();

                ViewBag.Beneficiaries = beneficiariesOld;
                ViewBag.Claimant = claimant;

                return View("MemberBeneficiariesBLZ");
            }

            var beneficiaries = new MemberBeneficiaries()
                .GetRecords(mDAL, saccoMember.MemberNo);

            ViewBag.Beneficiaries = beneficiaries;

            return View("MemberBeneficiaries");
        }

        public ActionResult EKezaCalculator()
        {
            if (Utils.bolIsSaccoZalledor || Utils.IsDebugMode())
            {
                List<ComplexCharges> fxdInterestRanges =
                    new ComplexCharges().GetRecords(mDAL, "FXD", "INTEREST", "1");

                ViewBag.FxdInterestRanges = fxdInterestRanges;

                return View("ZalledorEKezaInterestCalculator");
            }
            throw new Exception("Not Supported");
        }

        public ActionResult MemberPayments()
        {
            if (Utils.IsDebugMode())
                return View("MemberPayments");

            throw new Exception("Not Supported");
        }

        public ActionResult MemberDownloads()
        {
            var filesList = new List<UserFile>();
            try
            {
                var strDownloadFolderPath = Server.MapPath("~/SaccoUploads");
                if (!Directory.Exists(strDownloadFolderPath))
                {
                    Directory.CreateDirectory(strDownloadFolderPath);
                }

                foreach (string filename in Directory.EnumerateFiles(strDownloadFolderPath))
                {
                    UserFile file = new UserFile();
                    Icon iconForFile = Icon.ExtractAssociatedIcon(filename);
                    if (iconForFile != null)
                    {
                        file.FileBytes = BitmapHelpers.IconGetBytes(iconForFile);
                        file.FileName = Path.GetFileName(filename);
                        file.FullPath = filename;
                        filesList.Add(file);
                    }
                }
            }
            catch (Exception ex)
            {
                string strMessage = ex.Message;
                throw;
            }

            ViewBag.UsersFilesList = filesList;
            return View("MemberDownloads");
        }
        public ActionResult GuarantorshipCalculator()
        {
            if (portalSettings.ShowGuanrantorshipCalculator == false)
            {
                throw new LantaBexException("Denied");
            }

            return View("MemberGuarantorshipCalculator");
        }



        public ActionResult MembersHome()
        {
            return View("MembersHome");
        }

        public ActionResult Home()
        {
            return View("MembersHome");
        }

        public ActionResult MemberChats()
        {
            return View("MemberChats");
        }

        public ActionResult MemberNOK()
        {
            if (portalSettings.ShowNextOfKins == false)
            {
                throw new LantaBexException("Denied");
            }

            return View("MemberNOK");
        }

        public ActionResult LoanApplication()
        {
            if (portalSettings.DisableLoansModule)
            {
                throw new LantaBexException("Loans Module Is Disabled");
            }
            return View("SelfLoanApplication");
        }

        public ActionResult TestLayout1()
        {
            if (!Request.IsLocal)
            {
                throw new Exception("Denied");
            }

            return View("TestLayout1");
        }

        public ActionResult TestLayout2()
        {
            if (!Request.IsLocal)
            {
                throw new Exception("Denied");
            }

            return View("TestLayout2");
        }

        public ActionResult TestTellerLayout3()
        {
            if (!Request.IsLocal)
            {
                throw new Exception("Denied");
            }

            return View("TestTellerLayout3");
        }

        public ActionResult TestLayout3()
        {
            if (!Request.IsLocal)
            {
                throw new Exception("Denied");
            }

            return View("TestLayout3");
        }

        public ActionResult TestLayout4()
        {
            if (!Request.IsLocal)
            {
                throw new Exception("Denied");
            }

            return View("TestLayout4");
        }

        public ActionResult LoanApplication3()
        {
            if (portalSettings.DisableLoansModule)
            {
                throw new LantaBexException("Loans Module Is Disabled");
            }
            return View("SelfLoanApplicationResp");
        }

        public ActionResult LoanApplication2()
        {
            if (portalSettings.DisableLoansModule)
            {
                throw new LantaBexException("Loans Module Is Disabled");
            }
            return View("SelfLoanApplicationWithFileSelector");
        }

        public ActionResult MemberDividends()
        {
            if (Utils.bolIsSaccoZalledor)
            {
                return View("SelfDividendsDetailed");
            }
            return View("SelfDividends");
        }

        public ActionResult BOSAStatement()
        {
            LogMemberWebActivity("VIEWED BOSA STATEMENT", "Requested to View BOSA Statement", "OK", "OK");
            return View("SelfBOSAStatement");
        }

        public ActionResult FOSAStatement()
        {
            return View("SelfFOSAStatement");
        }

        public ActionResult MemberChangePassword()
        {
            return View("MemberChangePassword");
        }

        public ActionResult GuarantorsRequest()
        {
            if (portalSettings.DisableLoansModule)
            {
                throw new LantaBexException("Loans Module Is Disabled");
            }
            return View("SelfGuarantorsRequest");
        }

        public ActionResult WitnessRequest()
        {
            if (portalSettings.DisableLoansModule)
            {
                throw new LantaBexException("Loans Module Is Disabled");
            }
            return View("SelfWitnessRequest");
        }

        public FileResultWithDelete BOSAStatementReport(string DBName, string EndPeriod, string StatementFormat)
        {
            WebValidator.ValidateDB(DBName, financialYears);
            Response.Clear();
            Response.Buffer = true;

            String strReportFile = "BOSAStatement" + Guid.NewGuid().ToString()
                .Replace("-", string.Empty).Replace("+", string.Empty) + ".pdf";

            Response.AddHeader("Content-Disposition", "inline; filename=" + strReportFile);
            using (var reportGenerator 
                = new ReportsGenerator(mDAL, saccoSettings, serverDateTime, false, ApplicationInfo.AppData.ApplicationTempFolderPath))
            {
                string EndPeriodText = PeriodManager.GetMonthNameFromID(mDAL, EndPeriod, DBName);
                EndPeriodText = EndPeriodText + " " + PeriodManager.GetActualSaccoYearNoFromMonthName(mDAL, DBName, EndPeriodText);
                EndPeriodText = "End Period: " + EndPeriodText;

                bool bLoanAndInterestAreCombined = new MemberPortalSettingsManager(mDAL, saccoSettings)
                        .GetValues().LoansAndInterestAreCombinedInSystem;

                string filename = reportGenerator
                                        .GetBOSAStatement(
                                            bLoanAndInterestAreCombined, DBName,
                                            StatementFormat, EndPeriod, EndPeriodText,
                                            saccoMember, saccoMember.FullNames, false,
                                            true, false, false, false, 
                                            true, false
                                            );

                return new FileResultWithDelete(filename, "application/pdf");
            }
        }

        public ActionResult BOSAStatementReport3()
        {
            string filePath = @"<Full path your file name>";
            this.Response.Clear();
            this.Response.AddHeader("content-disposition", "attachment; filename=<file name to be shown as download>");
            this.Response.ContentType = "application/octet-stream";
            this.Response.WriteFile(filePath);
            this.Response.Flush();
            System.IO.File.Delete(filePath);
            this.Response.End();
            return new EmptyResult();
        }

        public System.Web.Mvc.FileResult
            BOSAStatementReport2(string DBName, string EndPeriod, string StatementFormat)
        {
            WebValidator.ValidateDB(DBName, financialYears);
            Response.Clear();
            Response.Buffer = true;

            String strReportFile = "BOSAStatement" + Guid.NewGuid().ToString()
                .Replace("-", string.Empty).Replace("+", string.Empty) + ".pdf";

            Response.AddHeader("Content-Disposition", "inline; filename=" + strReportFile);
            using (var reportGenerator 
                = new ReportsGenerator(mDAL, saccoSettings, serverDateTime, false, ApplicationInfo.AppData.ApplicationTempFolderPath))
            {
                string EndPeriodText = PeriodManager.GetMonthNameFromID(mDAL, EndPeriod, DBName);
                EndPeriodText = EndPeriodText + " " + PeriodManager.GetActualSaccoYearNoFromMonthName(mDAL, DBName, EndPeriodText);
                EndPeriodText = "End Period: " + EndPeriodText;

                bool bLoanAndInterestAreCombined = new MemberPortalSettingsManager(mDAL, saccoSettings)
                        .GetValues().LoansAndInterestAreCombinedInSystem;

                string filename = reportGenerator
                                        .GetBOSAStatement(
                                            bLoanAndInterestAreCombined, DBName,
                                            StatementFormat, EndPeriod, EndPeriodText,
                                            saccoMember, saccoMember.FullNames, false,
                                            true, false, false, false, 
                                            true, false
                                            );

                fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read,
                       FileShare.None, 4096, FileOptions.DeleteOnClose);

                return File(fileStream, "application/octet-stream", strReportFile);
            }
        }

        public FileResultWithDelete GetMemberSummaryReport()
        {
            var memberManager = new MemberManager(mDAL, saccoSettings, serverDateTime);

            var memberBalances = (new DBDataHelper(mDAL, saccoSettings))
                .GetMemberBalancesSummary("payrollno", saccoMember.EmployerCode, saccoMember.PayrollNo, "Y", false, true, true)
                .MemberBals;

            memberBalances = memberBalances.Where(bal => bal.BalAmount != 0).ToList();

            var guarantedByMe = loansManager.GetLoansGuaranteedByMe(saccoMember);
            var guarantedToMe = loansManager.GetLoansGuaranteedToMe(saccoMember);
            var statementInfor = (new StatementInfor().GetRecords(mDAL, "BOSAStatement")).SingleOrDefault();
            string userStatement = (statementInfor == null) ? "" : statementInfor.UserStatement;

            Response.Clear();
            Response.Buffer = true;
            Response.AddHeader("Content-Disposition", "inline; filename=" + "MemberReport" + ".pdf");

            using (var reportGenerator = new ReportsGenerator(mDAL, saccoSettings, serverDateTime,
                false, ApplicationInfo.AppData.ApplicationTempFolderPath))
            {
                string filename = reportGenerator
                    .GetMemberSummaryReport(saccoMember, userStatement, memberBalances,
                    guarantedByMe, guarantedToMe, saccoMember.FullNames, false, true, false,
                    false, false, true, false);

                return new FileResultWithDelete(filename, "application/pdf");
            }
        }

        public FileResultWithDelete GetBankStatementReport(
            string DBName, string StartPeriod, string EndPeriod, string AccountNo)
        {
            WebValidator.ValidateDB(DBName, financialYears);
            if (DBName == null)
            {
                throw new LantaBexException("Invalid Year Selected");
            }
            if (StartPeriod == null)
            {
                throw new LantaBexException("Invalid Start Period");
            }
            if (EndPeriod == null)
            {
                throw new LantaBexException("Invalid End Period");
            }
            if (AccountNo == null)
            {
                throw new LantaBexException("Invalid Account No");
            }
            if (Convert.ToUInt32(StartPeriod) > Convert.ToUInt32(EndPeriod))
            {
                throw new LantaBexException("Invalid Range. Start month cannot be greater than end month");
            }

            var isIndeedMembers =
                new MembersAccountsRelationships().GetRecords
                (mDAL, saccoMember.EmployerCode, saccoMember.PayrollNo, AccountNo, loginDetails.ModuleName).SingleOrDefault()
                ;

            if (isIndeedMembers == null)
            {
                throw new LantaBexException("Invalid Account");
            }

            var fosaAccounts = new Account().GetAccount(mDAL, true, null, AccountNo, loginDetails.ModuleName);

            Response.Clear();
            Response.Buffer = true;
            Response.AddHeader("Content-Disposition", "inline; filename=" + "MemberStatement" + ".pdf");

            using (var reportGenerator = new ReportsGenerator(mDAL, saccoSettings, serverDateTime,
                false, ApplicationInfo.AppData.ApplicationTempFolderPath))
            {
                string filename = reportGenerator.GetBankStatement(
                    DBName, StartPeriod, EndPeriod, fosaAccounts,
                    saccoMember.FullNames, false, true, false, false, false,
                    true, false
                    );

                return new FileResultWithDelete(filename, "application/pdf");
            }
        }

        public FileResultWithDelete
            GetMemberLoanApplicationFile(string DBName, string LoanRefNo, string DocID)
        {
            var saccoMemberLocal = saccoMember;

            if (Utils.StringIsNullOrWhiteSpace(DocID))
            {
                throw new LantaBexException("File not found. Invalid Param for Doc ID");
            }

            if (Utils.StringIsNullOrWhiteSpace(LoanRefNo))
            {
                throw new LantaBexException("File not found. Invalid Param for Loan Application Number");
            }

            if (Utils.StringIsNullOrWhiteSpace(DBName))
            {
                throw new LantaBexException("File not found. Invalid Param for DB");
            }

            WebValidator.ValidateDB(DBName, financialYears);


            var memberLoanApplication = new MemberLoanApplication().GetRecords(mDAL, DBName, LoanRefNo, saccoMemberLocal.MemberNo, null, null, null, null, null, null).
                SingleOrDefault();
            if (memberLoanApplication == null && Utils.StringIsNullOrWhiteSpace(DocID))
            {
                throw new LantaBexException("File not found. Invalid Loan Application Number");
            }
            string MOLADBName = DBName.Replace("BOSA".ToUpper(), "MOLA".ToUpper());
            var memberLoanApplicationDocs = new MemberLoanApplicationDocs().
                    GetRecords(mDAL, MOLADBName, LoanRefNo, DocID).SingleOrDefault();

            if (memberLoanApplicationDocs == null)
            {
                throw new LantaBexException("File not found. Invalid Loan Application Number or document number");
            }
            if (memberLoanApplicationDocs.DocData != null)
            {
                string strText = "LoanDoc" + Guid.NewGuid().ToString();
                string strSavePath = Path.Combine(ApplicationInfo.AppData.ApplicationTempFolderPath, (strText + "." + memberLoanApplicationDocs.FileExtension));

                if (System.IO.File.Exists(strSavePath))
                {
                    System.IO.File.Delete(strSavePath);
                }

                using (var fileStream = new FileStream(strSavePath, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    using (var writer = new BinaryWriter(fileStream))
                    {
                        writer.Write(memberLoanApplicationDocs.DocData);
                    }
                    var fileInfo = new System.IO.FileInfo(strSavePath);
                    Response.Clear();
                    Response.Buffer = true;
                    Response.AddHeader("Content-Disposition", "inline; filename=" + strText + "." + memberLoanApplicationDocs.FileExtension);

                    Response.AddHeader("Content-Length", fileInfo.Length.ToString());

                    string contentType = "application/octet-stream";

                    string mimeMapping = System.Web.MimeMapping.GetMimeMapping(fileInfo.Name);
                    if (!Utils.StringIsNullOrWhiteSpace(mimeMapping))
                    {
                        contentType = mimeMapping;
                    }

                    return new FileResultWithDelete(strSavePath, contentType);
                }
            }
            else
            {
                if (!Utils.StringIsNullOrWhiteSpace(memberLoanApplicationDocs.FileSavePath))
                {
                    var strDocSaveFolder = Utils.PATH_TO_SAVE_MEM_LOAN_APPLICATION_FILES;
                    var strFinalSavePath = "";

                    if (Directory.Exists(strDocSaveFolder))
                    {
                        strFinalSavePath = Path.Combine(strDocSaveFolder, memberLoanApplicationDocs.DocID);
                    }
                    else
                    {
                        strFinalSavePath = memberLoanApplicationDocs.FileSavePath;
                    }

                    if (System.IO.File.Exists(strFinalSavePath))
                    {
                        System.IO.FileInfo fileInfo2 = new System.IO.FileInfo(strFinalSavePath);

                        string strText = "LoanDoc" + Guid.NewGuid().ToString();
                        string strFileName = strText + fileInfo2.Extension;
                        string strSavePath = Path.Combine(ApplicationInfo.AppData.ApplicationTempFolderPath, strFileName);

                        System.IO.File.Copy(fileInfo2.FullName, strSavePath);

                        var fileInfo = new System.IO.FileInfo(strSavePath);

                        Response.Clear();
                        Response.Buffer = true;
                        Response.AddHeader("Content-Disposition", "inline; filename=" + strFileName);

                        Response.AddHeader("Content-Length", fileInfo.Length.ToString());

                        string contentType = "application/octet-stream";

                        string mime = System.Web.MimeMapping.GetMimeMapping(fileInfo.Name);
                        if (!Utils.StringIsNullOrWhiteSpace(mime))
                        {
                            contentType = mime;
                        }

                        return new FileResultWithDelete(strSavePath, contentType);
                    }
                    else
                    {
                        throw new LantaBexException("File not found");
                    }
                }
                else
                {
                    throw new LantaBexException("File not found");
                }
            }
        }

        public ActionResult ManagerApproval()
        {
            if (portalSettings.DisableLoansModule)
            {
                throw new LantaBexException("Loans Module Is Disabled");
            }

            var username = loginDetails.UserName;

            if (Utils.StringIsNullOrWhiteSpace(loginDetails.Member_PayrollNo) ||
                Utils.StringIsNullOrWhiteSpace(loginDetails.Member_PayrollNo))
            {
                throw new LantaBexException("Invalid login EmpCode/PayrollNo");
            }

            SaccoMember saccoMember = new SaccoMember().GetRecords(mDAL,
                                        loginDetails.Member_EmployerCode, loginDetails.Member_PayrollNo).SingleOrDefault();

            if (saccoMember == null)
            {
                throw new LantaBexException("Invalid Login");
            }

            if (saccoMember.PayrollNo == null)
            {
                throw new LantaBexException("Invalid Login");
            }

            if (saccoMember.MemberNo == null)
            {
                throw new LantaBexException("Invalid MemberNo");
            }

            UserManager userManager = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime);
            bool bUserIsManager = userManager.UserIsManager(saccoMember.MemberNo);
            if (!bUserIsManager)
            {
                throw new LantaBexException("You must be logged in as a manager to access this module");
            }

            return View();
        }

        
        private void LogMemberWebActivity(string MemberActivity, string ActivityDescription, string ResultStatus, string ResultsDescription)
        {
            if (saccoMember == null)
            {
                return;
            }
            MemberWebActivityLog memberWebActivityLog = new MemberWebActivityLog
            {
                RequestID = Utils.GenerateGuid(),
                EmployerCode = saccoMember.EmployerCode,
                PayrollNo = saccoMember.PayrollNo,
                LogSource = "LantaBex.WEB",
                ClassCode = Utils.MODULE_BOSA,
                Activity = MemberActivity,
                Description = ActivityDescription,
                SessionID = loginDetails.SessionID,
                RemoteIP = "",
                RemoteIPForwardedFor = "",
                Charged = "N",
                ChargedAmount = "0",
                Chargeable = "N",
                ResponseDescription = ResultStatus + " : " + ResultsDescription,
                DocDate = mDAL.GetServerDateTime().DateInMySQLFormat
            };

            memberWebActivityLog.SaveAsNew(mDAL, this.saccoSettings.LatestDB);
        }


        #region Progress Code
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


        #endregion




    }
}
