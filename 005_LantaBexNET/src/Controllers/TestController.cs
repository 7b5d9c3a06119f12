/*
 * MVC controller with Index, Details, Create, Edit and Delete actions that only render views or
 * redirect. It is usable only in debug mode.
 */
using System;
using System.Web;
using System.Web.Mvc;
using LantaBex.Common.Utilities;

namespace LantaBex.WEB.Controllers
{
    public class TestController : Controller
    {
        /// <summary>
        /// Runs before every action of this controller, so one debug-mode check guards them all.
        /// Outside debug mode the request throws a LantaBexException before any action body runs.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!Utils.IsDebugMode())
            {
                throw new LantaBexException("Not Supported In Production");
            }
            base.OnActionExecuting(filterContext);
        }

        // GET: Test
        public ActionResult Index()
        {
            return View();
        }

        // GET: Test/Details/5
        public ActionResult Details(int id)
        {
            // The id argument is not used; each GET action renders the view matching its action
            // name.
            return View();
        }

        // GET: Test/Create
        public ActionResult Create()
        {
            return View();
        }

        // POST: Test/Create
        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            // The posted form is ignored, and the action always redirects to Index.
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: Test/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: Test/Edit/5
        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            // The id and posted form are ignored, and the action redirects to Index.
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: Test/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: Test/Delete/5
        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            // The id and posted form are ignored, and the action redirects to Index.
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
