/*
 * Exercises the shared settings cache and staff sign-in against the test database. SaltedPassword
 * builds the hash a sign-in form posts: MD5 of the hex MD5 of the password followed by the salt.
 * The login test uses it here, and the web tests reuse it for their password checks. The settings
 * test calls Reset first so the cached values come from the freshly opened database. It then shows
 * that Init leaves a changed company name unseen while Reset picks it up, and restores the name so
 * later tests see the original settings.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// What the sign-in page sends: MD5 of (MD5 of the password, then the salt).
        /// </summary>
        public static string SaltedPassword(string password, string salt)
        {
            // One MD5 instance serves both hashes, so the same password hashed with salts s1 and
            // s2 gives two different strings, which the login test relies on.
            using (MD5 md5 = MD5.Create())
            {
                return Utils.GetMd5Hash(md5, Utils.GetMd5Hash(md5, password) + salt);
            }
        }

        [Fact]
        public void GlobalVariables_InitLoadsTheSettingsAndResetReloadsThem()
        {
            using (DAL dal = TestDatabase.Open())
            {
                // Reset rather than Init, because Init keeps values already cached by an earlier
                // test; the checks below expect the current year database, this month's two-digit
                // code and its invariant-culture name.
                GlobalVariables.Reset(dal);
                Assert.Equal(TestDatabase.YearDB, GlobalVariables.saccoSetting.LatestDB);
                Assert.Equal(DateTime.Now.ToString("MM"), GlobalVariables.saccoSetting.LatestPeriodCode);
                Assert.Equal(DateTime.Now.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture), GlobalVariables.saccoSetting.LatestPeriodName);
                Assert.Equal("dd/MM/yyyy", GlobalVariables.saccoSetting.DateFormat);
                Assert.Contains(GlobalVariables.financialYears, y => y.DBName == TestDatabase.YearDB);
                // Each financial year database is expected to hold exactly twelve periods.
                Assert.Equal(12, GlobalVariables.ListOfAllFinancialPeriods.Count(p => p.DBName == TestDatabase.YearDB));
                Assert.Contains(GlobalVariables.branches, b => b.BranchCode == "001");
                Assert.True(GlobalVariables.memberPortalSettings.EnableMembersPortal);
                // LastInitDate is the server's date, in user format, at the moment the settings
                // were loaded.
                Assert.Equal(dal.GetServerDateTime().DateInUserFormat, GlobalVariables.LastInitDate);

                dal.ExecuteQuery("UPDATE Main.CompanySettings SET CompanyName='Boresha Test SACCO'");
                // The flag follows the company name, but after the rename Init keeps the cached
                // false value and only Reset recomputes it.
                GlobalVariables.Init(dal);
                Assert.False(Utils.bolIsSaccoBoresha);
                GlobalVariables.Reset(dal);
                Assert.True(Utils.bolIsSaccoBoresha);
                // Restore the name and reload; otherwise the static flag stays true for any test
                // that runs later in the same process.
                dal.ExecuteQuery("UPDATE Main.CompanySettings SET CompanyName='LantaBex SACCO'");
                GlobalVariables.Reset(dal);
            }
        }

        [Fact]
        public void ValidateStaffLogin_AcceptsTheRightPasswordOnly()
        {
            using (DAL dal = TestDatabase.Open())
            {
                GlobalVariables.Init(dal);
                // The stored value is MySQL's MD5 of the password; the salted form passed to
                // ValidateStaffLogin is checked against it.
                dal.ExecuteQuery("UPDATE Main.UManUsers SET UserPassword=MD5('root pass') WHERE UserName='root'");
                // Deleting first means the test starts from a single fresh teller1 row whatever
                // earlier runs left behind.
                dal.ExecuteQuery("DELETE FROM Main.UManUsers WHERE UserName='teller1'");
                // Created inactive and tied to branch 001 so the two rejection messages below can
                // be produced.
                new UManUsers { ModuleName = "BOSA", UserName = "teller1", UserFullNames = "Teller One", IsActive = false, BranchCode = "001" }.SaveAsNew(dal);
                dal.ExecuteQuery("UPDATE Main.UManUsers SET UserPassword=MD5('teller pass') WHERE UserName='teller1'");
                UserManager users = new UserManager(dal, "BOSA", dal.GetServerDateTime());

                // Root's calls pass true as the last argument together with a null branch, and
                // still succeed with the right password.
                Assert.True(users.ValidateStaffLogin("root", SaltedPassword("root pass", "s1"), "s1", null, "BOSA", out string reason, true));
                Assert.False(users.ValidateStaffLogin("root", SaltedPassword("wrong", "s1"), "s1", null, "BOSA", out reason, true));
                Assert.Equal("Invalid User Name or password", reason);
                // The password is right, but the salt argument differs from the one used to hash
                // it, so the check fails.
                Assert.False(users.ValidateStaffLogin("root", SaltedPassword("root pass", "s1"), "s2", null, "BOSA", out reason, true));

                // The branch matches here, so the disabled account is the reason given; with a
                // null branch the branch error is reported instead, even though the account is
                // also disabled.
                Assert.False(users.ValidateStaffLogin("teller1", SaltedPassword("teller pass", "s1"), "s1", "001", "BOSA", out reason));
                Assert.Equal("User Account Disabled", reason);
                Assert.False(users.ValidateStaffLogin("teller1", SaltedPassword("teller pass", "s1"), "s1", null, "BOSA", out reason));
                Assert.Equal("Invalid Branch", reason);
            }
        }
    }
}
