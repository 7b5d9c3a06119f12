using System;
using System.IO;
using LantaBex.Common.Data;
using LantaBex.Setup;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LantaBex.Tests
{
    /// <summary>
    /// The MariaDB server that build.sh starts for the tests (127.0.0.1:3307), reached the way the program reaches its
    /// own: through a DBConfig.json that DBSettingsManager reads, the password in it encrypted with SimpleAES; the schema
    /// and settings rows made by the start's own set-up (LantaBex.Setup).
    /// </summary>
    public static class TestDatabase
    {
        /// <summary>
        /// The config file is written to and read from the same temp folder.
        /// </summary>
        public static readonly string ConfigDir = Path.Combine(Path.GetTempPath(), "LantaBexTests");
        /// <summary>
        /// Runs on first use of the class, before any DAL is opened.
        /// </summary>
        public static readonly DAL_Settings Settings = Program.WriteDBConfig(ConfigDir, ConfigDir, "127.0.0.1", "3307", "lantabex", "LantaBexTest1");
        public static readonly string YearDB = Program.YearDB;
        private static bool schemaCreated;

        /// <summary>
        /// A DAL on the test server, the schema created on it once per test run.
        /// </summary>
        public static DAL Open()
        {
            DAL dal = new DAL(Settings);
            // Together with the assembly-wide ban on parallel tests, the lock lets the schema and
            // the installation SQL run only once per process.
            lock (ConfigDir)
            {
                if (!schemaCreated)
                {
                    Program.CreateSchema(dal);
                    RunSql(dal, "005_LantaBexNET/App_Data/NewInstallation.sql");
                    schemaCreated = true;
                }
            }
            return dal;
        }

        /// <summary>
        /// The repository's folder.
        /// </summary>
        public static string RepositoryRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "LantaBex.sln"))) dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        /// <summary>
        /// Runs a SQL file of the repository, its {YEAR} and {YEARDB} filled in with this year's.
        /// </summary>
        public static void RunSql(DAL dal, string repositoryPath)
        {
            Program.RunSql(dal, Path.Combine(RepositoryRoot(), repositoryPath));
        }
    }
}
