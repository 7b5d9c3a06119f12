/*
 * Registers the Payroll MVC area, so URLs of the form Payroll/{controller}/{action}/{id} reach its
 * controllers, with action defaulting to Index and id optional.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace LantaBex.WEB.Areas.Payroll
{
    public class PayrollAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "Payroll";
            }
        }
        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "Payroll_default",
                "Payroll/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional });
        }
    }
}
