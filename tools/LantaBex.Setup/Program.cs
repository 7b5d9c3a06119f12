using System;
using System.IO;
using System.Text.RegularExpressions;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Setup
{
    /// <summary>
    /// What the start does to a new installation before the site comes up: writes the site's DBConfig.json, creates the
    /// schema with the program's own CreateTables and database updates, and runs the settings rows a sign-in needs
    /// (App_Data/NewInstallation.sql) and the payroll system's tables the site reads (App_Data/Payroll.sql).
    /// Running it again changes nothing that is already there.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Arguments in the order of the usage line; exit code 2 for wrong usage, 0 when done.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.Error.WriteLine("usage: LantaBex.Setup.exe <web folder> <database server> <port> <user> <password>");
                return 2;
            }
            string appData = Path.Combine(args[0], "App_Data");
            // The settings used come back from the file just written, so this connection decrypts
            // the password the same way the site will.
            DAL_Settings settings = WriteDBConfig(Path.Combine(appData, "DBSettings"), Path.Combine(appData, "logs"), args[1], args[2], args[3], args[4]);
            using (DAL dal = new DAL(settings))
            {
                // Schema first: both SQL files fill tables it creates.
                CreateSchema(dal);
                RunSql(dal, Path.Combine(appData, "NewInstallation.sql"));
                RunSql(dal, Path.Combine(appData, "Payroll.sql"));
            }
            Console.WriteLine("Database ready: Main and " + YearDB);
            return 0;
        }

        /// <summary>
        /// "BOSA" followed by the four-digit calendar year of the run.
        /// </summary>
        public static readonly string YearDB = "BOSA" + DateTime.Now.Year;

        /// <summary>
        /// Writes the DBConfig.json that DBSettingsManager reads (the site's system MAIN), the password encrypted with SimpleAES.
        /// </summary>
        public static DAL_Settings WriteDBConfig(string dbSettingsFolder, string logFolder, string server, string port, string user, string password)
        {
            Directory.CreateDirectory(dbSettingsFolder);
            Directory.CreateDirectory(logFolder);
            DBSettingsManager manager = new DBSettingsManager(dbSettingsFolder, logFolder);
            manager.SaveConnectionDetailsToFile(new DAL_Settings
            {
                ERPSystem = ERPSystems.MAIN,
                DriverName = "MariaDB Unicode",
                ServerIP = server,
                ServerPort = port,
                ServerUserName = user,
                ServerPassword = new SimpleAES(Utils.DB_PASS_ENCRYPT_KEY, Utils.DB_PASS_ENCRYPT_VECTOR).EncryptString(password)
            });
            // Read back from the file rather than returning the object that was saved.
            return manager.GetConnectionDetailsFromFile(ERPSystems.MAIN);
        }

        /// <summary>
        /// The schema job as the program runs it: Main, this year's database (named in Main.DBYearExtensions), then the
        /// mobile banking and portal updates.
        /// </summary>
        public static void CreateSchema(DAL dal)
        {
            new CreateTables(null).CreateMainDBTables(dal, "Main");
            // A year is added only when no BOSA year is recorded at all, so reruns add none, and a
            // recorded earlier year keeps this year's from being added.
            if (new FinancialYear().GetFinancialYears(dal, "BOSA").Count == 0)
            {
                new FinancialYear { DBName = YearDB, YearExtension = DateTime.Now.Year.ToString(), UserDefinedYearName = DateTime.Now.Year.ToString(), ModuleName = "BOSA",
                    StartDate = DateTime.Now.Year + "-01-01", EndDate = DateTime.Now.Year + "-12-31", YearStatus = "OPENED", AllowBankRecon = "Y" }.SaveAsNew(dal);
            }
            // Yearly tables for every recorded year, not only the one just added.
            foreach (FinancialYear year in new FinancialYear().GetFinancialYears(dal, "BOSA"))
            {
                new CreateTables(null).CreateBOSAYearlyTables(dal, year.DBName);
            }
            new MBankingDBUpdate().StartDBUpdateMinRequiredForMBanking(dal, new FinancialYear().GetFinancialYears(dal, "BOSA"), null);
            new MembersPortalDBUpdate().StartDBUpdateMinRequiredForPortal(dal, new FinancialYear().GetFinancialYears(dal, "BOSA"), null);
        }

        /// <summary>
        /// Runs the statements of a SQL file, its {YEAR} and {YEARDB} filled in with a recorded financial year's (this year's if recorded).
        /// </summary>
        public static void RunSql(DAL dal, string sqlFile)
        {
            FinancialYear year = null;
            // Needs at least one recorded BOSA year (CreateSchema makes sure of one); the first
            // found is kept unless this year's turns up.
            foreach (FinancialYear y in new FinancialYear().GetFinancialYears(dal, "BOSA"))
            {
                if (year == null || y.DBName == YearDB) year = y;
            }
            string sql = File.ReadAllText(sqlFile).Replace("{YEARDB}", year.DBName).Replace("{YEAR}", year.YearExtension);
            // Whole-line "--" comments are dropped before splitting on ';', so a ';' in such a
            // comment cannot cut a statement; no statement may hold a ';' of its own.
            foreach (string statement in Regex.Replace(sql, "^--.*$", "", RegexOptions.Multiline).Split(';'))
            {
                // Skips the empty piece after the last ';' and blank stretches between statements.
                if (statement.Trim().Length > 0) dal.ExecuteQuery(statement);
            }
        }
    }
}
