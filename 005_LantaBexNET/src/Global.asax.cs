/*
 * Sets the site up at start: Web API routes under api/ with their exception filter, then MVC
 * routes in a fixed order (short sign-in URLs, the root-level BankSystem route, the areas, and a
 * catch-all default), and then starts the database mail service from the same saved connection the
 * controllers use. Application_Error logs any exception no page handled and renders
 * ErrorController directly with route values describing the failure.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using LantaBex.WEB.Controllers;
using LantaBex.WEB.Helpers;

namespace LantaBex.WEB
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(config =>
            {
                // Serves URLs such as api/BankSystemApi/PostSalaryBatches, with the action named
                // in the path.
                config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
                config.Filters.Add(new CustomWebApiExceptionFilter());
            });

            RouteCollection routes = RouteTable.Routes;
            // Requests for .axd handlers bypass routing.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // the sign-in pages, as the redirects of the areas name them: Staff/Login, Member/Login, Payroll/Login (or without /Login)
            foreach (string signIn in new[] { "Staff", "Member", "Payroll" })
            {
                // The constraint lets only "Login" as the page match: "/Staff" and "/Staff/Login"
                // reach the action named Staff, while "/Staff/Other" falls through to later
                // routes.
                routes.MapRoute(signIn + "Login", signIn + "/{page}", new { controller = "Login", action = signIn, page = "Login" },
                    new { page = "Login" }, new[] { "LantaBex.Controllers" });
            }
            // the staff home that the staff sign-in redirects to as BankSystem/StaffHome is the Bank area's
            routes.MapRoute("BankSystem", "BankSystem/{action}/{id}", new { controller = "BankSystem", id = UrlParameter.Optional },
                new[] { "LantaBex.WEB.Areas.Bank.Controllers" }).DataTokens["area"] = "Bank";
            // Routes mapped above take precedence over the area routes registered here, and the
            // default route comes last so it cannot shadow them.
            AreaRegistration.RegisterAllAreas();
            // A bare "/" goes to Login/Login.
            routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Login", action = "Login", id = UrlParameter.Optional });

            // the mail queued in the database goes out every 30 seconds
            new SendMailService(new DBSettingsManager(ApplicationInfo.AppData.ApplicationDBSettingsFolderPath, ApplicationInfo.AppData.ApplicationLogFolderPath)
                .GetConnectionDetailsFromFile(ConfigurationManager.AppSettings["ERPSystemName"])).StartService();
        }

        /// <summary>
        /// An error a page did not handle is shown by ErrorController: its page, or its JSON for a script's request.
        /// </summary>
        protected void Application_Error(object sender, EventArgs e)
        {
            Exception exception = Server.GetLastError();
            if (exception is HttpUnhandledException && exception.InnerException != null)
            {
                // A page's own exception arrives wrapped in HttpUnhandledException; the inner one
                // is what gets logged and shown.
                exception = exception.InnerException;
            }
            QuickLogger.LogToDefaultLogfFile(ApplicationInfo.AppData.ApplicationLogFolderPath, "Unhandled error on " + Request.RawUrl + ": " + exception);

            HttpContextWrapper httpContext = new HttpContextWrapper(Context);
            // Null when no route matched the request, so the calling controller and action are
            // left empty.
            RouteData currentRoute = RouteTable.Routes.GetRouteData(httpContext);
            RouteData routeData = new RouteData();
            routeData.Values["controller"] = "Error";
            routeData.Values["action"] = "Index";
            // An HttpException keeps its own code, such as 404; any other exception becomes 500.
            routeData.Values["statusCode"] = exception is HttpException ? ((HttpException)exception).GetHttpCode() : 500;
            routeData.Values["exception"] = exception;
            // ErrorController receives the request type under this key as it stands.
            routeData.Values["isAjaxRequet"] = httpContext.Request.IsAjaxRequest();
            routeData.Values["calling_controller"] = currentRoute == null ? "" : Convert.ToString(currentRoute.Values["controller"]);
            routeData.Values["calling_action"] = currentRoute == null ? "" : Convert.ToString(currentRoute.Values["action"]);
            routeData.Values["strAdditionalStackDetails"] = exception.StackTrace;
            routeData.Values["httpRequest"] = Request;

            // Clearing the error stops ASP.NET's default error page, clearing the response drops
            // partial output, and TrySkipIisCustomErrors keeps IIS from replacing the page that
            // follows.
            Server.ClearError();
            Response.Clear();
            Response.TrySkipIisCustomErrors = true;
            ((IController)new ErrorController()).Execute(new RequestContext(httpContext, routeData));
        }
    }
}
