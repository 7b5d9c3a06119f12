using System;
using System.IO;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LantaBex.Tests
{
    /// <summary>
    /// The MariaDB server that build.sh starts for the tests (127.0.0.1:3307), reached the way the program reaches its
    /// own: through a DBConfig.json that DBSettingsManager reads, the password in it encrypted with SimpleAES.
    /// </summary>
    public static class TestDatabase
    {
        public static readonly string ConfigDir = Path.Combine(Path.GetTempPath(), "LantaBexTests");
        public static readonly DAL_Settings Settings;

        static TestDatabase()
        {
            Directory.CreateDirectory(ConfigDir);
            DBSettingsManager manager = new DBSettingsManager(ConfigDir, ConfigDir);
            manager.SaveConnectionDetailsToFile(new DAL_Settings
            {
                ERPSystem = ERPSystems.MAIN,
                DriverName = "MariaDB Unicode",
                ServerIP = "127.0.0.1",
                ServerPort = "3307",
                ServerUserName = "lantabex",
                ServerPassword = new SimpleAES(Utils.DB_PASS_ENCRYPT_KEY, Utils.DB_PASS_ENCRYPT_VECTOR).EncryptString("LantaBexTest1")
            });
            Settings = manager.GetConnectionDetailsFromFile(ERPSystems.MAIN);
        }

        public static readonly string YearDB = "BOSA" + DateTime.Now.Year;
        private static bool schemaCreated;

        /// <summary>
        /// A DAL on the test server, the schema created on it once per test run.
        /// </summary>
        public static DAL Open()
        {
            DAL dal = new DAL(Settings);
            lock (ConfigDir)
            {
                if (!schemaCreated)
                {
                    CreateSchema(dal);
                    RunSql(dal, "005_LantaBexNET/App_Data/NewInstallation.sql");
                    schemaCreated = true;
                }
            }
            return dal;
        }

        /// <summary>
        /// Runs a SQL file of the repository, its {YEAR} and {YEARDB} filled in with this year's.
        /// </summary>
        public static void RunSql(DAL dal, string repositoryPath)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "LantaBex.sln"))) dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            string sql = File.ReadAllText(Path.Combine(dir, repositoryPath)).Replace("{YEARDB}", YearDB).Replace("{YEAR}", DateTime.Now.Year.ToString());
            foreach (string statement in System.Text.RegularExpressions.Regex.Replace(sql, "^--.*$", "", System.Text.RegularExpressions.RegexOptions.Multiline).Split(';'))
            {
                if (statement.Trim().Length > 0) dal.ExecuteQuery(statement);
            }
        }

        /// <summary>
        /// The schema job as the program runs it: Main, this year's database, then the mobile banking and portal updates.
        /// </summary>
        public static void CreateSchema(DAL dal)
        {
            new CreateTables(null).CreateMainDBTables(dal, "Main");
            if (new FinancialYear().GetFinancialYears(dal, "BOSA").Count == 0)
            {
                new FinancialYear { DBName = YearDB, YearExtension = DateTime.Now.Year.ToString(), UserDefinedYearName = DateTime.Now.Year.ToString(), ModuleName = "BOSA",
                    StartDate = DateTime.Now.Year + "-01-01", EndDate = DateTime.Now.Year + "-12-31", YearStatus = "OPENED", AllowBankRecon = "Y" }.SaveAsNew(dal);
            }
            foreach (FinancialYear year in new FinancialYear().GetFinancialYears(dal, "BOSA"))
            {
                new CreateTables(null).CreateBOSAYearlyTables(dal, year.DBName);
            }
            new MBankingDBUpdate().StartDBUpdateMinRequiredForMBanking(dal, new FinancialYear().GetFinancialYears(dal, "BOSA"), null);
            new MembersPortalDBUpdate().StartDBUpdateMinRequiredForPortal(dal, new FinancialYear().GetFinancialYears(dal, "BOSA"), null);
        }
    }
}
