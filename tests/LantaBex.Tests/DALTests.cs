/*
 * Checks the data-access layer directly against the test database: the saved connection config,
 * transactions, error reporting and the server clock. Each test opens its own DAL in a using
 * block. The transaction test opens a second DAL afterwards, so the committed row is read through
 * a fresh connection. The scratch DALTests database and table are created on demand and emptied
 * first, so repeated runs start from the same state.
 */
using System;
using System.Data.Odbc;
using System.IO;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    public class DALTests
    {
        [Fact]
        public void DBSettingsManager_ReadsTheSavedConfigWithThePasswordDecrypted()
        {
            // The password must be absent from the JSON on disk yet come back in clear through
            // Settings, so the file holds it in some other form.
            string json = File.ReadAllText(Path.Combine(TestDatabase.ConfigDir, "DBConfig.json"));
            Assert.DoesNotContain("LantaBexTest1", json);
            Assert.Equal("LantaBexTest1", TestDatabase.Settings.ServerPassword);
            Assert.Equal(TestDatabase.ConfigDir, TestDatabase.Settings.LogDirPath);
            // Asking the same directories for HOUSING connection details throws a plain Exception.
            Assert.Throws<Exception>(() => new DBSettingsManager(TestDatabase.ConfigDir, TestDatabase.ConfigDir).GetConnectionDetailsFromFile(ERPSystems.HOUSING));
        }

        [Fact]
        public void Transaction_RolledBackLeavesNoRow_CommittedKeepsIt()
        {
            using (DAL dal = TestDatabase.Open())
            {
                dal.ExecuteQuery("CREATE DATABASE IF NOT EXISTS DALTests");
                // InnoDB is needed for the table to honour transactions; a non-transactional
                // engine would keep the rolled-back row.
                dal.ExecuteQuery("CREATE TABLE IF NOT EXISTS DALTests.Items(Name VARCHAR(20))ENGINE=INNODB");
                dal.ExecuteQuery("DELETE FROM DALTests.Items");

                dal.BeginTrans();
                dal.ExecuteQuery("INSERT INTO DALTests.Items(Name)VALUES('rolled back')");
                // The uncommitted row is visible inside its own transaction.
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM DALTests.Items"));
                dal.RollBackTrans();
                // After rollback the DAL holds no transaction, so the next BeginTrans starts
                // clean.
                Assert.Null(dal.GetTransaction());

                dal.BeginTrans();
                dal.ExecuteQuery("INSERT INTO DALTests.Items(Name)VALUES('committed')");
                dal.CommitTrans();
            }
            using (DAL dal = TestDatabase.Open())
            {
                // Only the committed row survives; GROUP_CONCAT would list both names if the
                // rollback had kept the first.
                Assert.Equal("committed", dal.GetTableCellValue("SELECT GROUP_CONCAT(Name) FROM DALTests.Items"));
            }
        }

        [Fact]
        public void Errors_ReachTheCallerAndTheLog()
        {
            using (DAL dal = TestDatabase.Open())
            {
                // The last three arguments are a caller tag, a file name and a line number, and
                // they appear in the day's log as "tag file:line".
                Assert.Throws<OdbcException>(() => dal.GetRecordsAsDataTable("SELECT * FROM DALTests.NoSuchTable", "ErrorsTest", "DALTests.cs", 42));
                string log = File.ReadAllText(Path.Combine(TestDatabase.ConfigDir, "LantaBex" + DateTime.Now.ToString("yyyyMMdd") + ".log"));
                Assert.Contains("ErrorsTest DALTests.cs:42", log);

                // DROP DATABASE is refused with LantaBexException until DisableSanityCheck is set
                // on this DAL instance.
                Assert.Throws<LantaBexException>(() => dal.ExecuteQuery("DROP DATABASE IF EXISTS DALTestsDropped"));
                dal.DisableSanityCheck = true;
                dal.ExecuteQuery("DROP DATABASE IF EXISTS DALTestsDropped");
            }
        }

        [Fact]
        public void ServerDateTime_IsTheServersClockInEveryFormat()
        {
            using (DAL dal = TestDatabase.Open())
            {
                ServerDateTime now = dal.GetServerDateTime();
                Assert.Equal(now.DateInMySQLFormat, Utils.ConvertUserDateToMySQL(now.DateInUserFormat));
                // Year, MonthID and Day are joined with dashes into the MySQL date, so MonthID and
                // Day must already be zero padded, with month 3 appearing as 03.
                Assert.Equal(now.Year + "-" + now.MonthID + "-" + now.Day, now.DateInMySQLFormat);
                Assert.StartsWith(now.DateInMySQLFormat + " ", now.DateTimeStampInMySQLFormat);
                // Comparing with CURRENT_DATE on the server shows the value comes from the
                // database clock, not the test machine's.
                Assert.Equal(dal.GetTableCellValue("SELECT CAST(CURRENT_DATE() AS CHAR)"), now.DateInMySQLFormat);
            }
        }
    }
}
