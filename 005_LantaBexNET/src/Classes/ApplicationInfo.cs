using System;
using System.IO;
using System.Web.Hosting;

namespace LantaBex.WEB
{
    /// <summary>
    /// What the About page tells of the application, and the folders under App_Data that the site keeps its logs,
    /// temporary files and database settings (DBConfig.json) in.
    /// </summary>
    public static class ApplicationInfo
    {
        public const string AppDescription = "SACCO ERP: members, savings, loans, tellers, treasury and the general ledger";
        public const string CompanyName = "LantaBex";
        public const string Contact1 = "";
        public const string Contact2 = "";

        public static class AppData
        {
            public static string ApplicationLogFolderPath { get { return Folder("logs"); } }
            public static string ApplicationTempFolderPath { get { return Folder("temp"); } }
            public static string ApplicationDBSettingsFolderPath { get { return Folder("DBSettings"); } }

            private static string Folder(string name)
            {
                // ApplicationPhysicalPath is null when the code runs outside ASP.NET hosting, so
                // the AppDomain base directory is used instead.
                string path = Path.Combine(HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data", name);
                // CreateDirectory does nothing when the folder exists. Each property read ensures
                // its folder exists and touches the file system.
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
