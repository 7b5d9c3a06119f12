using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using LantaBex.Common.Data;
using Newtonsoft.Json;

namespace LantaBex.WEB
{
    public static class HttpHelpers
    {
        /// <summary>
        /// The users signed in to this site, by the session id their LoginDetails carry; signing out takes them out. Concurrent, as every request thread reads it and sign-ins and sign-outs change it.
        /// </summary>
        public static IDictionary<string, LoginDetails> HttpLoggedInUsers { get; } = new ConcurrentDictionary<string, LoginDetails>();

        /// <summary>
        /// Sets the forms authentication cookie of userName, its ticket carrying userData as JSON (the LoginDetails
        /// that the areas read back).
        /// </summary>
        public static void SetAuthCookie<T>(this HttpResponseBase response, string userName, bool createPersistentCookie, T userData)
        {
            HttpCookie cookie = FormsAuthentication.GetAuthCookie(userName, createPersistentCookie);
            FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(cookie.Value);
            cookie.Value = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(ticket.Version, ticket.Name, ticket.IssueDate,
                ticket.Expiration, ticket.IsPersistent, JsonConvert.SerializeObject(userData), ticket.CookiePath));
            response.Cookies.Add(cookie);
        }
    }

    /// <summary>
    /// Name-value pairs kept in a cookie (as JSON) from one request to the next.
    /// </summary>
    public class CookieManager
    {
        public void SetCookie(string cookieName, ControllerContext context, IDictionary<string, object> values)
        {
            context.HttpContext.Response.Cookies.Add(new HttpCookie(cookieName, HttpUtility.UrlEncode(JsonConvert.SerializeObject(values))) { HttpOnly = true });
        }

        public IDictionary<string, object> GetCookie(string cookieName, ControllerContext context)
        {
            HttpCookie cookie = context.HttpContext.Request.Cookies[cookieName];
            if (cookie == null || string.IsNullOrEmpty(cookie.Value))
                return null;
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(HttpUtility.UrlDecode(cookie.Value));
        }

        public void DeleteCookie(string cookieName, ControllerContext context)
        {
            context.HttpContext.Response.Cookies.Add(new HttpCookie(cookieName, "") { Expires = DateTime.Now.AddDays(-1) });
        }
    }

    public static class BitmapHelpers
    {
        /// <summary>
        /// The icon as PNG bytes.
        /// </summary>
        public static byte[] IconGetBytes(Icon icon)
        {
            using (Bitmap bitmap = icon.ToBitmap())
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }

    /// <summary>
    /// Sends a file and deletes it once it has been written to the response.
    /// </summary>
    public class FileResultWithDelete : FilePathResult
    {
        public FileResultWithDelete(string fileName, string contentType) : base(fileName, contentType)
        {
        }

        protected override void WriteFile(HttpResponseBase response)
        {
            base.WriteFile(response);
            response.Flush();
            File.Delete(FileName);
        }
    }
}
