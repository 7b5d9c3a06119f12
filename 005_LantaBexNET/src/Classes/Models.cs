using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace LantaBex.WEB
{
    /// <summary>
    /// The staff sign-in form: NenoSiri is MD5(MD5(password) + Salt), computed by the page.
    /// </summary>
    public class StaffLoginCredentials
    {
        [Required]
        public string UserName { get; set; }
        [Required]
        public string NenoSiri { get; set; }
        [Required]
        public string Salt { get; set; }
        [Required]
        public string Branch { get; set; }
        /// <summary>
        /// Not required. The form may post without a return address.
        /// </summary>
        public string ReturnURL { get; set; }
    }

    /// <summary>
    /// RequestPassword accepts LoginAs "Staff" or "externaluser", ignoring case, and refuses any
    /// other value.
    /// </summary>
    public class RequestPasswordCredentials
    {
        [Required]
        public string LoginAs { get; set; }
        [Required]
        public string UserName { get; set; }
    }

    /// <summary>
    /// Has no fields. The ExternalUser action that binds it refuses every login.
    /// </summary>
    public class ExternalUserCredentials
    {
    }

    public class ErrorModel
    {
        public int HttpStatusCode { get; set; }
        public Exception Exception { get; set; }
        public string Controller { get; set; }
        public string Action { get; set; }
        public HttpRequest origiHttpRequest { get; set; }
        public string AdditionalStackDetails { get; set; }
    }

    public class UserFile
    {
        public string FileName { get; set; }
        public string FullPath { get; set; }
        public byte[] FileBytes { get; set; }
    }

    /// <summary>
    /// Route values of a redirect into an area: new Message&lt;string&gt;("Members") goes to the Members area, "" to the site's root.
    /// </summary>
    public class Message<T>
    {
        public Message(T area)
        {
            Area = area;
        }

        public T Area { get; }
    }
}
