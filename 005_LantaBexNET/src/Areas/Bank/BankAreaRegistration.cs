/*
 * Maps requests under the Bank area, such as Bank/controller/action/id, to that area's
 * controllers, with the action defaulting to Index and the id optional.
 */
using System.Web.Mvc;

namespace LantaBex.WEB.Areas.Bank
{
    public class BankAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Bank";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Bank_default",
                "Bank/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
