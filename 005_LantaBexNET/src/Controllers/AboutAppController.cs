/*
 * MVC controller for an About page. GetAbout builds a list of label and value pairs describing the
 * application and renders them with the AboutApp view. Most values come from the version resource
 * of the executing assembly's file and from ApplicationInfo. TestReport returns a file from a
 * fixed server path with a PDF content type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web.Mvc;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.WEB.Controllers
{
    public class AboutAppController : Controller
    {
        // GET: AboutApp
        public ActionResult GetAbout()
        {
            var about = GenerateAboutApp();
            return View("AboutApp",about);
        }

        /// <summary>
        /// Builds the About rows. The order of the Add calls below sets the order in which the rows
        /// appear in AboutList.
        /// </summary>
        private AppInfo GenerateAboutApp()
        {
            var appName = Assembly.GetExecutingAssembly().GetName().Name;
            // Taking element zero means the assembly must carry a GuidAttribute; otherwise the
            // empty array makes this line throw IndexOutOfRangeException.
            var GUID = ((GuidAttribute)Assembly.GetExecutingAssembly()
                .GetCustomAttributes(typeof(GuidAttribute), true)[0]).Value;
            var path = Assembly.GetExecutingAssembly().Location;
            Assembly assembly = Assembly.GetEntryAssembly();
             var fv = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            var company = fv.CompanyName;
            var productname = fv.ProductName;
            var version = fv.ProductVersion;
            var filename = fv.FileName;
            var copyright = fv.LegalCopyright;
            var trademark = fv.LegalTrademarks;
            AppInfo about = new AppInfo()
            {
                AboutList = new List<InfoAppItems>()
            };
            // Labels are fixed text. Values mix the file version resource with ApplicationInfo,
            // and a null value is stored as is.
            about.AboutList.Add(new InfoAppItems() { InfoItem = "App. Name", InfoValue=fv.ProductName});
            about.AboutList.Add(new InfoAppItems() { InfoItem = "Description", InfoValue = ApplicationInfo.AppDescription });
            about.AboutList.Add(new InfoAppItems() { InfoItem = "Version", InfoValue = fv.ProductVersion });
            about.AboutList.Add(new InfoAppItems() { InfoItem = "Company Name", InfoValue = ApplicationInfo.CompanyName });
            about.AboutList.Add(new InfoAppItems() { InfoItem = "Contacts 2", InfoValue = ApplicationInfo.Contact2 });
            about.AboutList.Add(new InfoAppItems() { InfoItem = "Contacts 1", InfoValue = ApplicationInfo.Contact1 });
            about.AboutList.Add(new InfoAppItems() { InfoItem = "Website", InfoValue = "https://elrivel.co.ke" });
            about.AboutList.Add(new InfoAppItems() { InfoItem = "Mail", InfoValue = "sales@elrivel.co.ke" });
            about.AboutList.Add(new InfoAppItems() { InfoItem = "Legal Trademarks", InfoValue = fv.LegalTrademarks });
            about.AboutList.Add(new InfoAppItems() { InfoItem = "Legal Copyrights", InfoValue = fv.LegalCopyright });
            return about;
        }

        /// <summary>
        /// Sends the file at a fixed server path, labelled as application/pdf.
        /// </summary>
        public FileResult TestReport()
        {
            var fileName = @"D:\XTREMES\_LantaBex.NET\LantaBex.WEB";
            return File(fileName,  "application/pdf");
        }
    }
}
