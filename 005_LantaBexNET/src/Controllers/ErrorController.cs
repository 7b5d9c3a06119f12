/*
 * Sets the given HTTP status, then renders the error. A normal request gets a full error view
 * built from the exception and the calling controller and action. An AJAX request gets a small
 * JSON object holding the message.
 */
using System;
using System.Web.Mvc;
using LantaBex.Common.Utilities;

namespace LantaBex.WEB.Controllers
{
    public class ErrorController : Controller
    {
        public ActionResult Index(int statusCode, Exception exception, bool isAjaxRequet, string calling_controller, string calling_action, string strAdditionalStackDetails)
        {
            Response.StatusCode = statusCode;

            if (!isAjaxRequet)
            {
                // The as-cast yields null when route data holds no HttpRequest under
                // "httpRequest".
                var httpRequest = RouteData.Values["httpRequest"] as System.Web.HttpRequest;

                var model = new ErrorModel
                {
                    HttpStatusCode = statusCode,
                    Exception = exception,
                    Controller = calling_controller,
                    Action = calling_action,
                    origiHttpRequest = httpRequest,
                    AdditionalStackDetails= strAdditionalStackDetails
                };
                return View(model);
            }
            else
            {
                // Needs a non-null exception. Newlines become spaces so the message stays on one
                // line. AllowGet is required below because MVC refuses JSON results for GET
                // requests by default.
                string ErrorMSG = exception.Message.Replace(System.Environment.NewLine, " ").Replace("\n", " ");
                var data = new { error = ErrorMSG };

                return Json(data, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
