/*
 * Web API filters that stop a call by setting actionContext.Response, which keeps the action from
 * running and sends that response instead. They cover a sign-in session check, an anti-forgery
 * header check and an HTTPS check. Each reads the request through HttpContext.Current.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Helpers;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Web.Mvc;
using System.Web.Security;
using LantaBex.Common.Data;
using Newtonsoft.Json;

namespace LantaBex.WEB
{
    /// <summary>
    /// Refuses a Web API call whose sign-in session is no longer among the signed-in users.
    /// </summary>
    public class ValidateLoginSessionAttribute : System.Web.Http.Filters.ActionFilterAttribute
    {
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            // A missing cookie, a null ticket, user data without a SessionID, or a SessionID
            // absent from HttpLoggedInUsers all give 401. A session removed from that dictionary
            // is therefore refused even while its cookie is still valid.
            HttpCookie cookie = HttpContext.Current.Request.Cookies[FormsAuthentication.FormsCookieName];
            FormsAuthenticationTicket ticket = cookie == null ? null : FormsAuthentication.Decrypt(cookie.Value);
            LoginDetails loginDetails = ticket == null ? null : JsonConvert.DeserializeObject<LoginDetails>(ticket.UserData);
            if (loginDetails == null || loginDetails.SessionID == null || !HttpHelpers.HttpLoggedInUsers.ContainsKey(loginDetails.SessionID))
            {
                actionContext.Response = actionContext.Request.CreateErrorResponse(HttpStatusCode.Unauthorized, "Please re-login");
            }
        }
    }

    /// <summary>
    /// Checks the anti-forgery token that a page's script sends in the RequestVerificationToken header against its cookie.
    /// </summary>
    public class ValidateAjaxAntiForgeryTokenAttribute : System.Web.Http.Filters.ActionFilterAttribute
    {
        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            HttpCookie cookie = HttpContext.Current.Request.Cookies[AntiForgeryConfig.CookieName];
            // Only the first header value is used. A missing header or cookie passes null, and
            // Validate's HttpAntiForgeryException becomes a 403.
            string headerToken = actionContext.Request.Headers.Contains("RequestVerificationToken")
                ? actionContext.Request.Headers.GetValues("RequestVerificationToken").FirstOrDefault() : null;
            try
            {
                AntiForgery.Validate(cookie == null ? null : cookie.Value, headerToken);
            }
            catch (HttpAntiForgeryException)
            {
                actionContext.Response = actionContext.Request.CreateErrorResponse(HttpStatusCode.Forbidden, "Invalid anti-forgery token");
            }
        }
    }

    public class RequireHttpsWebApiAttribute : AuthorizationFilterAttribute
    {
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            // Plain HTTP is refused with 403 rather than redirected, so API clients must call over
            // HTTPS.
            if (!HttpContext.Current.Request.IsSecureConnection)
            {
                actionContext.Response = actionContext.Request.CreateErrorResponse(HttpStatusCode.Forbidden, "HTTPS Required");
            }
        }
    }
}
