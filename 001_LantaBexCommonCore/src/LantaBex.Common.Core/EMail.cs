/*
 * Sends outgoing mail through System.Net.Mail and checks mail-domain reachability with pings.
 * CheckServerIsOnline pings the domain part of an address and reports whether any reply succeeded.
 * The four-argument SendEMail configures an SmtpClient from an SMTPSettings record and sends one
 * plain-text UTF-8 message synchronously. The other two overloads fill a MailMessage with an
 * attachment or with CC addresses inside their own using blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Mail;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public class EMail
    {
        public EMail() { }

        public Boolean CheckServerIsOnline(string email)
        {
            try
            {
                int startIndex = email.IndexOf('@') + 1;
                string domain = email.Substring(startIndex);

                Ping ping = new Ping();
                // Each ping waits up to 300 ms, and the three results are ORed, so a single
                // success returns true. A null reply counts as no success.
                PingReply result = ping.Send(domain, 300, new byte[] { 0xFF });

                Boolean isReadyG = result != null && result.Status == IPStatus.Success;

                Ping pingG = new Ping();
                PingReply resultG = pingG.Send(domain, 300, new byte[] { 0xFF });

                if (null != resultG)
                    isReadyG = isReadyG || resultG.Status == IPStatus.Success;

                Ping pingM = new Ping();
                PingReply resultM = pingM.Send(domain, 300, new byte[] { 0xFF });

                if (null != resultM)
                    isReadyG = isReadyG || resultM.Status == IPStatus.Success;

                return isReadyG;
            }
            catch (Exception e)
            {
                // Errors such as an unresolvable host are rethrown as LantaBexException carrying
                // the inner and outer messages joined.
                throw new LantaBexException(e.InnerException?.Message + " " + e.Message);
            }
        }
        public void SendEMail(SMTPSettings smtpSetting, string receipient, string MessageBody, string Subject)
        {
            using (SmtpClient smtpClient = new SmtpClient())
            {
                using (MailMessage mailMessage = new MailMessage(smtpSetting.SenderEmail, receipient))
                {
                    smtpClient.Host = smtpSetting.SMTPServer;
                    // SMTPPort is text; a non-numeric value makes Convert.ToInt32 throw
                    // FormatException before any connection is made.
                    smtpClient.Port = Convert.ToInt32(smtpSetting.SMTPPort);
                    smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;

                    // "Y" authenticates with the running process's network credentials; otherwise
                    // the stored user name and password are used.
                    if (Utils.EqualsIgnoreCase(smtpSetting.UseDefaultCredentials, "Y"))
                    {
                        smtpClient.UseDefaultCredentials = true;
                        smtpClient.Credentials = CredentialCache.DefaultNetworkCredentials;
                    }
                    else
                    {
                        smtpClient.UseDefaultCredentials = false;
                        smtpClient.Credentials = new NetworkCredential(smtpSetting.UserName, smtpSetting.Password);
                    }

                    // The timeout is 30000 ms, which is 30 seconds, for the synchronous Send
                    // below.
                    smtpClient.Timeout = 30000;
                    smtpClient.EnableSsl = Utils.EqualsIgnoreCase(smtpSetting.EnableSSL, "Y")?true:false;

                    // This replaces the address-only sender set by the MailMessage constructor
                    // with one that carries the display name.
                    MailAddress fromAddress = new MailAddress(smtpSetting.SenderEmail, smtpSetting.DisplayName);

                    mailMessage.From = fromAddress;

                    // Set the DeliveryNotificationOptions. 
                    // The following example sets the DeliveryNotificiationOptions to OnFailure. 
                    mailMessage.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;

                    // When deliveryNotifications property is set,BodyEncoding property must also be set
                    mailMessage.BodyEncoding = System.Text.Encoding.UTF8;

                    mailMessage.Subject = Subject;
                    mailMessage.Body = MessageBody;
                    mailMessage.IsBodyHtml = false;

                    smtpClient.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);

                    // Send blocks until done and throws on failure; the using blocks dispose the
                    // message and client either way.
                    smtpClient.Send(mailMessage);
                }
            }
        }
        private void SendCompletedCallback(Object sender, AsyncCompletedEventArgs e)
        {
            // Get the unique identifier for this asynchronous operation.
            string token = (string)e.UserState;
        }

        public void SendEMail(SMTPSettings smtpSetting, string receipient, string MessageBody, string Subject, string attachmentFile)
        {
            using (MailMessage mailMessage = new MailMessage())
            {
                // An attachment is added only when a path is given and the file exists; otherwise
                // it is skipped without error.
                if (attachmentFile != null && System.IO.File.Exists(attachmentFile))
                {
                    Attachment attachment = new Attachment(attachmentFile);
                    mailMessage.Attachments.Add(attachment);
                }
            }
        }
        public void SendEMail(SMTPSettings smtpSetting, IEnumerable<string> receipients, string MessageBody, string Subject)
        {
            using (MailMessage mailMessage = new MailMessage())
            {
                // Blank or whitespace entries are dropped, and each remaining address is trimmed
                // before it joins the CC list.
                foreach (string item in receipients.Where(ccValue => !String.IsNullOrWhiteSpace(ccValue)))
                {
                    mailMessage.CC.Add(item.Trim());
                }
            }
        }
    }
}
