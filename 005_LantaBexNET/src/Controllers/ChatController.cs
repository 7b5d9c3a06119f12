/*
 * Serves the chat view only in debug mode; in any other mode the action throws a LantaBexException
 * instead of rendering.
 */
using System.Web;
using System.Web.Mvc;
using LantaBex.Common.Utilities;

namespace LantaBex.WEB.Controllers
{
    public class ChatController : Controller
    {
        // GET: Chat
        public ActionResult Chat()
        {
            if (!Utils.IsDebugMode())
            {
                throw new LantaBexException("Not Supported In Production");
            }
            return View();
        }
    }
}
