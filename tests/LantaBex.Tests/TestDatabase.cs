using System.IO;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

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

        public static DAL Open()
        {
            return new DAL(Settings);
        }
    }
}
