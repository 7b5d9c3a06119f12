/*
 * Turns any unhandled Web API action exception into an HttpResponseException. A LantaBexException
 * becomes a 400 that carries its own message. Every other exception becomes a 500 with a fixed
 * generic text, so its real message is never sent.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Web.Http;
using System.Web.Http.Filters;
using LantaBex.Common.Utilities;

namespace LantaBex.WEB
{
    internal class CustomWebApiExceptionFilter : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext context)
        {
            var exception = context.Exception;
            var exceptionMessage = exception.Message;
            bool isAppException = (exception is LantaBexException);
            HttpStatusCode t = HttpStatusCode.InternalServerError;
            if (isAppException)
            {
                t = HttpStatusCode.BadRequest;
            }
            else
            {
                exceptionMessage = "An internal error occurred.";
            }
            // Newlines are replaced with spaces only in the reason phrase, because it travels on
            // the single HTTP status line. The body keeps the message as it was.
            throw new HttpResponseException(
            new HttpResponseMessage()
            {
                StatusCode = t,
                ReasonPhrase = exceptionMessage.Replace(Environment.NewLine, " ").Replace("\n", " "),
                Content = new StringContent(exceptionMessage, Encoding.UTF8, "application/json")
            });
        }
    }
}
