/*
 * Registers the Members MVC area with one route whose action defaults to Index and whose id may be
 * left out.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace LantaBex.WEB.Areas.Members
{
    public class MembersAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Members";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // With no controller default, a URL must name a controller after Members/ to match
            // this route.
            context.MapRoute(
                "Members_default",
                "Members/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
