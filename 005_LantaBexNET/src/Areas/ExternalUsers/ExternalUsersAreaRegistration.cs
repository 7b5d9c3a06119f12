/*
 * Registers the ExternalUsers MVC area so that URLs beginning with ExternalUsers/ reach that
 * area's controllers, with Index as the default action.
 */
using System.Web.Mvc;

namespace LantaBex.WEB.Areas.ExternalUsers
{
    public class ExternalUsersAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "ExternalUsers";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // The controller segment has no default, so a bare ExternalUsers/ URL does not match
            // this route.
            context.MapRoute(
                "ExternalUsers_default",
                "ExternalUsers/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
