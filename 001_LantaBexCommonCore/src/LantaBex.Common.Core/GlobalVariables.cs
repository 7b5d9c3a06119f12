/*
 * Keeps process-wide cached reference data loaded from the database through a DAL: financial
 * years, sacco settings, employers, branches, periods, portal settings and payroll years. Init
 * fills only the entries that are still null, under one lock, and then sets Utils company flags
 * from the settings' company name. Free clears the cache under the same lock, and Reset chains the
 * two to force a full reload. LastInitDate stays blank while loading and holds the server date
 * once the core data is in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    /// <summary>
    /// The properties have private setters, so only Init and Free change the cached values.
    /// </summary>
    public static class GlobalVariables
    {
        public static List<PayrollYear> payrollYears { get; private set; }
        public static List<FinancialYear> financialYears { get; private set; }
        public static List<Employer> employers { get; private set; }
        public static List<Branches> branches { get; private set; }
        public static SaccoSettings saccoSetting { get; private set; }
        public static List<LoginDetails> loggedUsers { get; private set; }
        public static List<FinancialYearsAndMonths> ListOfAllFinancialPeriods { get; private set; }
        public static MemberPortalSettings memberPortalSettings { get; private set; }

        /// <summary>
        /// This is empty until Init reaches the server-date step, and Free empties it again.
        /// </summary>
        public static string LastInitDate = "";
        public static int IdleTimeOut = 1;
        public static string PathToDownloads = "";

        /// <summary>
        /// Init and Free lock on this object, so a load and a clear never interleave.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Freeing first nulls every entry, so the following Init reloads all of them rather than
        /// keeping old values.
        /// </summary>
        public static void Reset(DAL mDAL)
        {
            Free(); Init(mDAL);
        }
        public static void Init(DAL mDAL)
        {
            // A null DAL is rejected before the lock is taken or any state is changed.
            if (null == mDAL)
                throw new LantaBexException("Call to init vars failed because mDAL null");

            lock (SyncRoot)
            {
                // If any load below throws, LastInitDate stays blank, which marks the
                // initialisation as incomplete.
                LastInitDate = "";

                if (GlobalVariables.financialYears == null)
                    GlobalVariables.financialYears = new FinancialYear().GetFinancialYears(mDAL, "BOSA", "", "", "");

                // The settings must be loaded before the portal settings and the company flags
                // below, both of which read them.
                if (GlobalVariables.saccoSetting == null)
                    GlobalVariables.saccoSetting = new SaccoSettings(mDAL, "BOSA");

                if (GlobalVariables.employers == null)
                    GlobalVariables.employers = new Employer().GetRecords(mDAL, null);

                if (GlobalVariables.branches == null)
                    GlobalVariables.branches = new Branches().GetRecords(mDAL, null);

                if (GlobalVariables.ListOfAllFinancialPeriods == null)
                    GlobalVariables.ListOfAllFinancialPeriods = new FinancialYearsAndMonths().GetAll(mDAL, "BOSA");

                if (GlobalVariables.memberPortalSettings == null)
                    GlobalVariables.memberPortalSettings = new MemberPortalSettingsManager(mDAL, saccoSetting).GetValues();

                // Each flag is a case-insensitive substring test on CompanyName, recomputed on
                // every Init even when the cache is already filled. The flags are independent, so
                // more than one can be true.
                Utils.bolIsSaccoBalozi = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("BALOZI".ToUpper());
                Utils.bolIsSaccoBoresha = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("BORESHA".ToUpper());
                Utils.bolIsSaccoImarisha = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("IMARISHA".ToUpper());
                Utils.bolIsSaccoKitui = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("KITUI".ToUpper());
                Utils.bolIsSaccoRaltanor = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("RALTANOR".ToUpper());
                Utils.bolIsSaccoNdegeChai = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("NDEGE".ToUpper());
                Utils.bolIsSaccoZendavio = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("ZENDAVIO".ToUpper());
                Utils.bolIsSaccoThamani = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("THAMANI".ToUpper());
                Utils.bolIsSaccoIxberix = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("Ixberix".ToUpper());
                Utils.bolIsSaccoSuluhu = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("SULUHU".ToUpper());
                Utils.bolIsSaccoCosmo = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("COSMOPOLITAN".ToUpper());
                Utils.bolIsSaccoBunge = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("BUNGE".ToUpper());
                Utils.bolIsSaccoMEO = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("MEO SACCO".ToUpper());
                Utils.bolIsSaccoKiambaa = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("CYMENIX".ToUpper());
                Utils.bolIsSaccoSavannah = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("Savannah".ToUpper());
                Utils.bolIsSaccoJumuika = GlobalVariables.saccoSetting.CompanyName.ToUpper().Contains("Jumuika".ToUpper());

                // One company flag turns GetterSettings.GetDetailedData off; Init never sets it
                // back to true.
                if (Utils.bolIsSaccoIxberix)
                    GetterSettings.GetDetailedData = false;

                LastInitDate = mDAL.GetServerDateTime().DateInUserFormat;
                // Payroll years load only when a Payroll database exists. A failed read leaves an
                // empty list, while a missing database leaves the value null.
                if (GlobalVariables.payrollYears == null && mDAL.DatabaseExists("Payroll", false))
                {
                    try
                    {
                        GlobalVariables.payrollYears = new PayrollYear().GetRecords(mDAL, null);
                    }
                    catch {
                        GlobalVariables.payrollYears = new List<PayrollYear>();
                    }
                }
            }
        }
        /// <summary>
        /// Nulling the entries makes the next Init reload them; loggedUsers is not touched here.
        /// </summary>
        public static void Free()
        {
            lock (SyncRoot)
            {
                LastInitDate = "";

                GlobalVariables.financialYears = null;
                GlobalVariables.saccoSetting = null;
                GlobalVariables.employers = null;
                GlobalVariables.branches = null;
                GlobalVariables.ListOfAllFinancialPeriods = null;
                GlobalVariables.memberPortalSettings = null;
                GlobalVariables.payrollYears = null;
            }
        }
    }
}
