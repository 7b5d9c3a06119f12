/*
 * Runs two daily SMS jobs on LoansManager, and each job passes through the same gates in order.
 * First, the database server's clock must fall inside an allowed window. Second, a one-row marker
 * table must not already hold today's date. When the job's work succeeds, the marker row is
 * replaced with today's date inside a transaction, and the elapsed time is reported. Both jobs
 * share the data layer's DisableSanityCheck flag, which is switched off for the marker work and
 * restored on every exit after that point. On failure, each job rolls back any open transaction,
 * logs the error, reports it and rethrows.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Net.Mail;
using System.Security.Cryptography;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System.Net.NetworkInformation;

namespace LantaBex.Common.Core
{
	/// <summary>
	/// Summary description for LoansManager.
	/// </summary>
	public partial class LoansManager
	{
        public void GenerateExpectedVsReceivedReport(string DBName, string PeriodCode)
        {
        }

        public void AutoSendLoanRepaymentRemindersSMS()
        {
            DataTable TableLoansWithBalances = new DataTable();
            try
            {
                string LoanPaymentsTime = "";
                // Debug mode widens the window to the whole day; otherwise the job may run only
                // between 06:00 and 19:00 inclusive, judged by the database server's clock rather
                // than the local machine's.
                if (Utils.IsDebugMode())
                {
                    LoanPaymentsTime = mDAL.GetTableCellValue("SELECT CURRENT_TIME()>='00:00:00' AND CURRENT_TIME()<= '23:59:59'");
                }
                else
                {
                    LoanPaymentsTime = mDAL.GetTableCellValue("SELECT CURRENT_TIME()>='06:00:00' AND CURRENT_TIME()<= '19:00:00'");
                }


                // The comparison yields "1" when the time is inside the window; any other result,
                // including an empty one, stops the run.
                if (Utils.EqualsIgnoreCase(LoanPaymentsTime, "1"))
                {
                    if (progress != null)
                        progress.ShowProgressMessage("Running GenerateExpectedVsReceivedReport SMS. Server time " + mDAL.GetServerDateTime().DateTimeStampInMySQLFormat + " , sacco period is " + _saccoSettings.LatestPeriodCode);
                }
                else
                {
                    if (progress != null)
                        progress.ShowProgressMessage("Cannot GenerateExpectedVsReceivedReport SMSes because of time");
                    // This return comes before DisableSanityCheck is changed, so there is no flag
                    // to restore.
                    return;
                }

                Stopwatch StopWatch;



                StopWatch = Stopwatch.StartNew();
                // Every later exit sets this flag back to false: the already-sent return, the
                // success branch and the catch block.
                mDAL.DisableSanityCheck = true;
                // The marker table is created on demand, so the first run against a fresh database
                // still finds a table to query.
                mDAL.ExecuteQuery("CREATE TABLE IF NOT EXISTS Main.LastAutoSendLoanRepaymentRemiders(RunDate DATE)ENGINE=INNODB");

                // A value comes back only when a row is stamped with today's date; a row left from
                // an earlier day yields an empty result, so the run goes ahead.
                String LastRuntDate = mDAL.GetTableCellValue("SELECT DATE(RunDate) FROM Main.LastAutoSendLoanRepaymentRemiders WHERE DATE(RunDate)=DATE(CURRENT_DATE()) ");
                if (!Utils.StringIsNullOrWhiteSpace(LastRuntDate))
                {
                    mDAL.DisableSanityCheck = false;
                    if (progress != null)
                        progress.ShowProgressMessage("Auto Pay Loan Reminders already sent today");
                    return;
                }

                if (progress != null)
                    progress.ShowProgressMessage("Executing AutoPayLoanReminders ");

                string DBName = _saccoSettings.LatestDB;
                string PeriodCode = _saccoSettings.LatestPeriodCode;

                //Get the financial years a priori to reduce the number of calls
                FinancialYear fin = new FinancialYear();
                var Years = fin.GetFinancialYears(mDAL, Utils.MODULE_BOSA, "", "", "");

                if (Utils.IsDebugMode())
                    throw new LantaBexException("Uncomment Below Code and add similar function to send sms");

                if (TableLoansWithBalances != null)
                {
                    // Deleting and then inserting inside one transaction keeps the table at a
                    // single row holding today's date; if the insert fails, the catch block's
                    // rollback brings back the previous row.
                    mDAL.BeginTrans();
                    mDAL.ExecuteQuery("DELETE FROM Main.LastAutoSendLoanRepaymentRemiders");
                    mDAL.ExecuteQuery("INSERT INTO Main.LastAutoSendLoanRepaymentRemiders (RunDate) SELECT CURRENT_DATE()");
                    mDAL.CommitTrans();
                    mDAL.DisableSanityCheck = false;

                    StopWatch.Stop();
                    // The elapsed time counts from just after the time-window check up to the
                    // commit of the marker row.
                    TimeSpan ts = StopWatch.Elapsed;
                    //Log function success
                    if (progress != null)
                        progress.ShowProgressMessage("Success Function 'AutoSendLoanRepaymentRemiders' SUCCESS. Time Taken " + ts.TotalSeconds.ToString());
                }

            }
            catch (Exception ex)
            {
                // A transaction is open only if the failure happened between BeginTrans and
                // CommitTrans; failures before that point need no rollback.
                if (mDAL.GetTransaction() != null)
                {
                    mDAL.RollBackTrans();
                }

                // Resetting the flag here is harmless even when the failure happened before the
                // flag was set.
                mDAL.DisableSanityCheck = false;
                QuickLogger.LogToDefaultLogfFile(mDAL.LogDirPath, "AutoPayLoanReminders ERROR " + ex.Message + " Trace: " + Utils.ToStringNullSafe(ex.StackTrace));

                if (progress != null)
                    progress.ShowProgressMessage("Error " + ex.Message);

                // The bare rethrow keeps the original stack trace, so the caller still sees the
                // failure after it has been logged.
                throw;
            }
        }



        /// <summary>
        /// Follows the same gates and steps as the repayment-reminder job but records its runs in
        /// its own marker table, so each job's once-a-day check is independent of the other.
        /// </summary>
        public void AutoSendDefaultersSMS()
        {
            DataTable TableLoansWithBalances = new DataTable();

            try
            {
                string LoanPaymentsTime = "";
                if (Utils.IsDebugMode())
                {
                    LoanPaymentsTime = mDAL.GetTableCellValue("SELECT CURRENT_TIME()>='00:00:00' AND CURRENT_TIME()<= '23:59:59'");
                }
                else
                {
                    LoanPaymentsTime = mDAL.GetTableCellValue("SELECT CURRENT_TIME()>='06:00:00' AND CURRENT_TIME()<= '19:00:00'");
                }


                if (Utils.EqualsIgnoreCase(LoanPaymentsTime, "1"))
                {
                    if (progress != null)
                        progress.ShowProgressMessage("Running AutoSendDefaulters SMS. Server time " + mDAL.GetServerDateTime().DateTimeStampInMySQLFormat + " , sacco period is " + _saccoSettings.LatestPeriodCode);
                }
                else
                {
                    if (progress != null)
                        progress.ShowProgressMessage("Cannot Send SMSes because of time");
                    return;
                }

                Stopwatch StopWatch;



                StopWatch = Stopwatch.StartNew();
                mDAL.DisableSanityCheck = true;
                // Using a separate table means a run of the repayment-reminder job on the same day
                // does not block this job.
                mDAL.ExecuteQuery("CREATE TABLE IF NOT EXISTS Main.LastDefaultersSendSMSDate(RunDate DATE)ENGINE=INNODB");

                String LastRuntDate = mDAL.GetTableCellValue("SELECT DATE(RunDate) FROM Main.LastDefaultersSendSMSDate WHERE DATE(RunDate)=DATE(CURRENT_DATE()) ");
                if (!Utils.StringIsNullOrWhiteSpace(LastRuntDate))
                {
                    mDAL.DisableSanityCheck = false;
                    if (progress != null)
                        progress.ShowProgressMessage("Defaulters SMS already sent today");
                    return;
                }

                if (progress != null)
                    progress.ShowProgressMessage("Executing SendDefaultersSMS");

                string DBName = _saccoSettings.LatestDB;
                string PeriodCode = _saccoSettings.LatestPeriodCode;
                string Branch = "";
                // This admin database name is passed to the classification call together with the
                // latest database and period taken from the sacco settings.
                string AdminDB = "LantaBex.Services";

                //Get the financial years a priori to reduce the number of calls
                FinancialYear fin = new FinancialYear();
                var Years = fin.GetFinancialYears(mDAL, Utils.MODULE_BOSA, "", "", "");

                // The marker is written only when the classification call returns a non-null
                // result; a null result leaves today unmarked, so another call later the same day
                // tries the job again.
                if (GetAllLoansSASRAClassifications(DBName, PeriodCode.ToString(), AdminDB, Years, "", "", Branch, true, true, false) != null)
                {

                    mDAL.BeginTrans();
                    mDAL.ExecuteQuery("DELETE FROM Main.LastDefaultersSendSMSDate");
                    mDAL.ExecuteQuery("INSERT INTO Main.LastDefaultersSendSMSDate (RunDate) SELECT CURRENT_DATE()");
                    mDAL.CommitTrans();
                    mDAL.DisableSanityCheck = false;

                    StopWatch.Stop();
                    TimeSpan ts = StopWatch.Elapsed;
                    //Log function success
                    if (progress != null)
                        progress.ShowProgressMessage("Success Function 'SendDefaultersSMS' SUCCESS. Time Taken " + ts.TotalSeconds.ToString());
                }

            }
            catch (Exception ex)
            {
                // As in the reminder job, a rollback is needed only when the failure occurs while
                // the marker transaction is open.
                if (mDAL.GetTransaction() != null)
                {
                    mDAL.RollBackTrans();
                }

                mDAL.DisableSanityCheck = false;
                QuickLogger.LogToDefaultLogfFile(mDAL.LogDirPath, "SendDefaultersSMS ERROR " + ex.Message + " Trace: " + Utils.ToStringNullSafe(ex.StackTrace));

                if (progress != null)
                    progress.ShowProgressMessage("Error " + ex.Message);

                throw;
            }
        }
    }
}
