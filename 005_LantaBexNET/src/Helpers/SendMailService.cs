/*
 * Background mail sender. After StartService, a timer fires every 30 seconds and each tick sends
 * queued outgoing emails from the EMailOut table. OnTimer holds a static lock around SendEmails,
 * so overlapping ticks wait instead of working on the same rows. Each run opens its own DAL, loads
 * the SMTP settings row and the BOSA sacco settings, and fetches unsent mails. It sends each one
 * and records the result in its own transaction. Progress and errors go to a daily log file and
 * are not rethrown.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Timers;
using LantaBex.Common.Utilities;
using System.Net.Mime;
using LantaBex.Common.Data;

namespace LantaBex.WEB.Helpers
{
    public class SendMailService
    {
        /// <summary>
        /// Static, so the timer is shared by all instances; each StartService call assigns a new
        /// one.
        /// </summary>
        private static System.Timers.Timer timer = null;
        /// <summary>
        /// Static lock shared by every instance, so only one SendEmails runs at a time in the
        /// process.
        /// </summary>
        private static object _lock = new object();
        private DAL_Settings DBConnectionSettings;
        public SendMailService(DAL_Settings dBConnectionSettings)
        {
            DBConnectionSettings = dBConnectionSettings;
        }
        /*Runs on a timer of 30sec*/
        public void StartService()
        {
            timer = new System.Timers.Timer();
            timer.Enabled = true;
            // 30000 ms is 30 seconds; Elapsed calls OnTimer on a thread-pool thread.
            timer.Interval = 30000;
            timer.Elapsed += new ElapsedEventHandler(this.OnTimer);
            timer.Start();
        }
        public void OnTimer(object sender, ElapsedEventArgs args)
        {
            // System.Timers.Timer can raise Elapsed again while an earlier handler is still
            // running, so the later tick waits here until the earlier run finishes.
            lock (_lock)
            {
                SendEmails();
            }
        }
        /// <summary>
        /// Appends to a file in the log folder named EMailLogs, then year, two-digit month and
        /// two-digit day, then .log. Month 3 and day 7 become "03" and "07". Logging errors are
        /// swallowed so they never interrupt sending.
        /// </summary>
        private void LogSendMailEvent(string strMessage)
        {
            try
            {
                string mnth = DateTime.Now.Month.ToString();
                string dy = DateTime.Now.Day.ToString();
                string yr = DateTime.Now.Year.ToString();
                mnth = mnth.Length == 1 ? "0" + mnth : mnth;
                dy = dy.Length == 1 ? "0" + dy : dy;
                QuickLogger.LogEventToFile(System.IO.Path.Combine(ApplicationInfo.AppData.ApplicationLogFolderPath, "EMailLogs") + yr + mnth + dy + ".log", strMessage);
            }
            catch (Exception) { }
        }

        private void SendEmails()
        {
            try
            {
                DAL mDAL = null;
                // The connection lives only for this run; the using block disposes it even if an
                // exception escapes the inner try.
                using (mDAL = new DAL(DBConnectionSettings, true))
                {
                    try
                    {
                        int totSendMail = 0;
                        int totSentEmails = 0;
                        LogSendMailEvent("Sending Emails in Background. DB Server: " + DBConnectionSettings.ServerIP + " Port: " + DBConnectionSettings.ServerPort +
                            " Driver: "+DBConnectionSettings.DriverName+" Sacco Name: "+Common.Core.GlobalVariables.saccoSetting.CompanyName+ " Server Time: "+ mDAL.GetServerDateTime().DateTimeStampInMySQLFormat);
                        // Exactly one SMTP settings row is expected. None throws "Invalid
                        // Settings" and more than one makes SingleOrDefault throw; either way the
                        // run ends in the catch below.
                        var m = new SMTPSettings().GetRecords(mDAL).SingleOrDefault();
                        if (m == null) { throw new Exception("Invalid Settings"); }
                        var bosaSetting = new SaccoSettings(mDAL, "BOSA");
                        var mailer = new Common.Core.EMail();
                        if (bosaSetting == null) { throw new Exception("Invalid Sacco settings"); }
                        String strMessage = "";
                        // Reads rows flagged "N" from EMailOut in the schema named by the BOSA
                        // settings' LatestDB.
                        var unsentMails = new EMailOut().GetRecords(mDAL, bosaSetting.LatestDB, "N", null, null, 10, 1);
                        LogSendMailEvent("Trying to send "+unsentMails.Count.ToString());
                        foreach (var mail in unsentMails)
                        {
                            // totSendMail counts attempts and totSentEmails counts successes; the
                            // summary after the loop shows them as, for example, 8/10 when two
                            // sends fail.
                            totSendMail++;
                            try
                            {
                                // The mail is sent before its row is updated. If the update fails,
                                // the row stays unsent and a later run sends it again.
                                mailer.SendEMail(m, mail.EMailTo, mail.EMailBody, mail.EMailSubject);
                                mDAL.BeginTrans();
                                // The EMailSent<>'Y' condition leaves rows already marked sent
                                // untouched, so their attempt count is not raised again.
                                mDAL.ExecuteQuery("UPDATE " + bosaSetting.LatestDB + ".EMailOut SET NumberOfAttempts=NumberOfAttempts+1,LastAttempt=CURRENT_TIMESTAMP,EMailSent='Y',DateSent=CURRENT_TIMESTAMP() WHERE RefID='" + mail.RefID + "' AND EMailSent<>'Y'");
                                mDAL.CommitTrans();
                                strMessage = "Success: Send Mail to " + mail.EMailTo + " Ref ID " + mail.RefID;
                                LogSendMailEvent(strMessage);
                                totSentEmails++;
                            }
                            catch (Exception ex)
                            {
                                // Each failure is logged with address, reference, earlier attempt
                                // count and inner message, and the loop moves on to the next mail.
                                string strError = "Error: Send Mail to " + mail.EMailTo + " Ref ID " + mail.RefID + " Retry Count " + mail.NumberOfAttempts + "  " + ex.Message.ToString()
                                    + "; Error Details: " + (ex.InnerException == null ? "" : ex.InnerException.Message.ToString());
                                LogSendMailEvent(strError+ Environment.NewLine+ex.StackTrace);
                                if (mDAL != null)
                                {
                                    // A transaction left open by the failed update is rolled back
                                    // before a new one is started for the error record.
                                    if (mDAL.GetTransaction() != null) { mDAL.RollBackTrans(); };
                                    try
                                    {
                                        mDAL.BeginTrans();
                                        // Raises NumberOfAttempts, stores the error text after
                                        // Utils.ReplaceChars, and stamps LastAttempt. EMailSent is
                                        // left unchanged, so the row stays eligible for retry.
                                        mDAL.ExecuteQuery("UPDATE " + bosaSetting.LatestDB + ".EMailOut SET NumberOfAttempts=NumberOfAttempts+1,LastError='" + Utils.ReplaceChars(
                                            ex.Message+ " Detailed Error="+ (ex.InnerException == null ? "" : ex.InnerException.Message.ToString())) + 
                                            "',LastAttempt=CURRENT_TIMESTAMP WHERE RefID='" + mail.RefID + "' AND EMailSent<>'Y'");
                                        mDAL.CommitTrans();
                                    }
                                    catch (Exception)
                                    {
                                        // If the error record cannot be written, the failure is
                                        // logged again and the row keeps its previous values.
                                        LogSendMailEvent(strError + Environment.NewLine + ex.StackTrace);
                                    }
                                    finally
                                    {
                                        if (mDAL != null)
                                        {
                                            try
                                            {
                                                // Closes any transaction the error update left open;
                                                // if the rollback itself throws, the local reference
                                                // is cleared.
                                                if (mDAL.GetTransaction() != null) { mDAL.RollBackTrans(); };
                                            }
                                            catch { mDAL = null; }
                                        }
                                    }
                                }
                            }
                        }
                        LogSendMailEvent(totSentEmails.ToString() + "/" + totSendMail.ToString() + " EMail(s) sent");
                    }
                    catch (Exception ex_)
                    {
                        // Failures outside the per-mail loop, such as missing settings or a failed
                        // query, end this run; any open transaction is rolled back and the
                        // connection disposed.
                        LogSendMailEvent("Error Sending Emails in Background: " + ex_.Message);
                        if (mDAL != null)
                        {
                            if (mDAL.GetTransaction() != null) { mDAL.RollBackTrans(); };
                            mDAL.Dispose();
                            mDAL = null;
                        }
                    }
                    finally
                    {
                        // Also runs after a successful loop, so no transaction stays open when the
                        // connection is released.
                        if (mDAL != null)
                        {
                            try
                            {
                                if (mDAL.GetTransaction() != null) { mDAL.RollBackTrans(); };
                                mDAL.Dispose();
                                mDAL = null;
                            }
                            catch { mDAL = null; }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures raised while creating or disposing the connection, so no
                // exception leaves SendEmails.
                LogSendMailEvent("Send Mail Error: " + ex.Message);
            }
        }
    }
}
