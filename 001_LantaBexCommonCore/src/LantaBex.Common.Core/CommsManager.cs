/*
 * Queues outgoing email and SMS by inserting rows into queue tables, choosing the table from
 * settings fixed in the constructor. The constructor settles the SMS engine version, sender ID and
 * product ID from explicit arguments, installation flags or database parameters, and SendSMS
 * branches on that version into one of three queue layouts. SendSignatoriesSMS gathers an
 * account's phone numbers, removes repeats and calls SendSMS once per number. SendEMail writes
 * either to a shared email table or to an EMailOut record addressed from the stored SMTP settings.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public class CommsManager
    {
        private DAL mDAL = null;
        private SaccoSettings saccoSettings = null;
        private ServerDateTime serverDateTime = null;
        /// <summary>
        /// Picks SendSMS's path: "V3" and "V2" (any case) each have their own table, and any other
        /// value, including the "V1" default, uses an SMSOUTNEW record.
        /// </summary>
        private string SMSEngineVersion = "";
        private string SMS_Sender_ID = "";
        private string SMS_Product_ID = "";

        public CommsManager(DAL dAL, SaccoSettings saccoSetting, ServerDateTime serverDateAndTime, string SMS_SENDER_NAME_ID = "", string SMS_PRODUCT_ID = "", string SMS_ENGINE_VERSION = "")
        {
            mDAL = dAL;
            saccoSettings = saccoSetting;
            serverDateTime = serverDateAndTime;

            // if all three params are supplied, then don't attemp to retrieve the params from the database
            if (!Utils.StringIsNullOrWhiteSpace(SMS_SENDER_NAME_ID) && !Utils.StringIsNullOrWhiteSpace(SMS_PRODUCT_ID) && !Utils.StringIsNullOrWhiteSpace(SMS_ENGINE_VERSION))
            {
                this.SMSEngineVersion = SMS_ENGINE_VERSION;
                this.SMS_Sender_ID = SMS_SENDER_NAME_ID;
                this.SMS_Product_ID = SMS_PRODUCT_ID;
            }
            else
            {
                // A partial set of arguments is discarded: the version is read from the
                // SMSEngineVersion parameter, defaulting to "V1", and the flags below may replace
                // it.
                this.SMSEngineVersion = new DBDataHelper(mDAL, saccoSettings).GetParamAsString("SMSEngineVersion", "V1");

                // At most one flag branch runs, and it sets all three values; with no flag set,
                // the sender and product IDs stay blank until the fallbacks below.
                if (Utils.bolIsSaccoZalledor)
                {
                    this.SMSEngineVersion = "V2";
                    this.SMS_Sender_ID = "BALOZISACCO";
                    this.SMS_Product_ID = "130";
                }
                else if (Utils.bolIsSaccoIxnoVex)
                {
                    this.SMSEngineVersion = "V3";
                    this.SMS_Sender_ID = "IxnoVex";
                    this.SMS_Product_ID = "157";
                }
                else if (Utils.bolIsSaccoRaltanor)
                {
                    this.SMSEngineVersion = "V3";
                    this.SMS_Sender_ID = "WINASSACCO";
                    this.SMS_Product_ID = "155";
                }
                else if (Utils.bolIsSaccoZendavio)
                {
                    this.SMSEngineVersion = "V3";
                    this.SMS_Sender_ID = "SIRAJISACCO";
                    this.SMS_Product_ID = "151";
                }
                else if (Utils.bolIsSaccoIxtatec)
                {
                    this.SMSEngineVersion = "V3";
                    this.SMS_Sender_ID = "KITUISACCO";
                    this.SMS_Product_ID = "147";
                }
            }

            // Each blank value falls back to its own database parameter; sender and product
            // default to empty, so they can remain blank and only fail later in the V3 path of
            // SendSMS.
            if (Utils.StringIsNullOrWhiteSpace(this.SMSEngineVersion))
            {
                this.SMSEngineVersion = new DBDataHelper(mDAL, saccoSettings).GetParamAsString("SMSEngineVersion", "V1");
            }

            if (Utils.StringIsNullOrWhiteSpace(this.SMS_Sender_ID))
            {
                this.SMS_Sender_ID = new DBDataHelper(mDAL, saccoSettings).GetParamAsString("SMS_SENDER_ID", "");
            }

            if (Utils.StringIsNullOrWhiteSpace(this.SMS_Product_ID))
            {
                this.SMS_Product_ID = new DBDataHelper(mDAL, saccoSettings).GetParamAsString("SMS_PRODUCT_ID", "");
            }
        }

        public void SendEMail(string EMailAddress, string EMailSubject, string EMailMsg)
        {
            if (Utils.StringIsNullOrWhiteSpace(EMailSubject))
                throw new LantaBexException("Comms: Invalid Email Subject");

            if (Utils.StringIsNullOrWhiteSpace(EMailMsg))
                throw new LantaBexException("Comms: Invalid Email Message");

            if (!Utils.IsValidEMailAddress(EMailAddress))
                throw new LantaBexException("Comms: Invalid Email Address");


            // One licence code sends mail to the shared Main.Emails table, with Sent 'N' and the
            // database's NOW(), instead of the EMailOut queue.
            if (Utils.EqualsIgnoreCase(saccoSettings.CompanyLicenceCode, "21312311"))
            {
                // In debug mode with this installation flag, the message is dropped silently after
                // passing validation.
                if (Utils.IsDebugMode() && Utils.bolIsSaccoZalledor)
                {
                    return;
                }

                string strSQl = "INSERT INTO Main.Emails(DocDate,RecptEmail,EmailSubject,EmailBody,Sent)VALUES(NOW(),'"
                                + Utils.ReplaceChars(EMailAddress) + "','" + Utils.ReplaceChars(EMailSubject) + "','" + Utils.ReplaceChars(EMailMsg)
                                + "','N')";

                mDAL.ExecuteQuery(strSQl);
                return;
            }



            // SingleOrDefault throws if more than one SMTP settings record exists; no record at
            // all raises the Invalid Email Settings error.
            var mSMTPSettings = new SMTPSettings().GetRecords(mDAL).SingleOrDefault();
            if (mSMTPSettings == null)
                throw new LantaBexException("Comms: Invalid Email Settings");


            // The mail is queued unsent with zero attempts, stamped from the server clock object
            // and sent from the configured sender address.
            var mEMailOut = new EMailOut()
            {
                DateIn = serverDateTime.DateTimeStampInMySQLFormat,
                EMailBody = EMailMsg,
                EMailFrom = mSMTPSettings.SenderEmail,
                EMailSent = "N",
                EMailSubject = EMailSubject,
                EMailTo = EMailAddress,
                NumberOfAttempts = "0"
            };
            mEMailOut.SaveAsNew(mDAL, saccoSettings.LatestDB);

        }
        public void SendSignatoriesSMS(string strAccNo, string strSMSCategory, string strMessage, string strSysCode, bool bolOnlySendToSignatories = false, string intPriorty_TRANSACTIONS_SMS = "200")
        {
            // An open transaction on the DAL is a precondition; without one, nothing is queried or
            // queued.
            if (mDAL.GetTransaction() == null)
                throw new LantaBexException("Must be called in SQL Transaction");

            if (Utils.StringIsNullOrWhiteSpace(strSysCode))
                throw new LantaBexException("Invalid SysCode supplied to Send SMS");

            if (Utils.StringIsNullOrWhiteSpace(strAccNo))
                throw new LantaBexException("Invalid strAccNo supplied to Send SMS");

            if (Utils.StringIsNullOrWhiteSpace(strSMSCategory))
                throw new LantaBexException("Missing SMS category");


            // Numbers come from up to three queries, each keeping only numbers longer than six
            // characters: account signatories, related members in CompanyMembers and, unless
            // bolOnlySendToSignatories is set, related members in MembersMasterFile.
            List<string> lstPhoneNos = new List<string>();


            string strSelSQLAll = "SELECT PhoneNo FROM Main.MembersAccountsSignatories A WHERE ClassCode='" + Utils.MODULE_BOSA + "'"
                            + " AND AccountNo='" + Utils.ReplaceChars(strAccNo) + "' AND LENGTH(A.PhoneNo)>6";

            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(strSelSQLAll))
            {
                foreach (DataRow dr in dtbl.Rows)
                {
                    string phone = System.Convert.ToString(dr["PhoneNo"] == System.DBNull.Value ? "" : dr["PhoneNo"]);
                    lstPhoneNos.Add(phone);
                }
            }


            strSelSQLAll = "SELECT B.PhoneNo FROM Main.MembersAccountsRelationships A "
                            + "LEFT JOIN Main.CompanyMembers B ON A.EmployerCode=B.EmployerCode AND A.PayrollNo=B.PayrollNo "
                            + "WHERE A.ClassCode='" + Utils.MODULE_BOSA + "'"
                            + " AND A.AccountNo='" + Utils.ReplaceChars(strAccNo) + "' AND LENGTH(B.PhoneNo)>6";

            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(strSelSQLAll))
            {
                foreach (DataRow dr in dtbl.Rows)
                {
                    string phone = System.Convert.ToString(dr["PhoneNo"] == System.DBNull.Value ? "" : dr["PhoneNo"]);
                    lstPhoneNos.Add(phone);
                }
            }

            if (!bolOnlySendToSignatories)
            {
                strSelSQLAll = "SELECT B.PhoneNo FROM Main.MembersAccountsRelationships A "
                               + "LEFT JOIN Main.MembersMasterFile B ON A.EmployerCode=B.EmployerCode AND A.PayrollNo=B.PayrollNo "
                               + "WHERE A.ClassCode='" + Utils.MODULE_BOSA + "'"
                               + " AND A.AccountNo='" + Utils.ReplaceChars(strAccNo) + "' AND LENGTH(B.PhoneNo)>6";

                using (DataTable dttbl = mDAL.GetRecordsAsDataTable(strSelSQLAll))
                {
                    foreach (DataRow dr in dttbl.Rows)
                    {
                        string phone = System.Convert.ToString(dr["PhoneNo"] == System.DBNull.Value ? "" : dr["PhoneNo"]);
                        lstPhoneNos.Add(phone);
                    }
                }
            }



            // Numbers are converted before repeats are removed, so two spellings that convert to
            // the same string yield one SMS; numbers that convert to blank are dropped.
            List<string> phoneNumsToSendSMSTo = new List<string>();

            foreach (string PhoneNo in lstPhoneNos)
            {
                string strPhoneNo = Utils.PhoneNoToInternational(PhoneNo);
                if (!Utils.StringIsNullOrWhiteSpace(strPhoneNo)) phoneNumsToSendSMSTo.Add(strPhoneNo);
            }
            phoneNumsToSendSMSTo = phoneNumsToSendSMSTo.Select(p => p).Distinct().ToList();


            // A blank priority becomes "200"; each SMS is charged to strSysCode and uses
            // strSMSCategory as its service name, with no loanee.
            string smsPriorityCode = Utils.StringIsNullOrWhiteSpace(intPriorty_TRANSACTIONS_SMS) ? "200" : intPriorty_TRANSACTIONS_SMS;
            foreach (string PhoneNo in phoneNumsToSendSMSTo)
            {
                SendSMS(PhoneNo, strMessage, null, strSMSCategory, smsPriorityCode, strSysCode);
            }

        }

        public void SendSMS(string PhoneNo, string SMSMsg, SaccoMember LoaneeSaccoMember = null, string ServiceName = "BulkSMS", string SMSPriorityCode = "200", string ChargeAccountSysCode = "")
        {
            // In the V3 path, one GUID fills two columns: the bare value goes to
            // msg_source_reference and the prefixed value to originator_id.
            var TransactionGUID = System.Guid.NewGuid().ToString();
            var msg_source_reference = TransactionGUID;
            TransactionGUID = "GALTARO.NET:" + TransactionGUID;
            string LoaneeMemberNo = LoaneeSaccoMember == null ? "" : LoaneeSaccoMember.MemberNo;
            // This local is always "BulkSMS" and fills msg_command in V3; the ServiceName
            // parameter fills msg_category there and ServiceName in the default record.
            string serviceName = "BulkSMS";


            if (Utils.StringIsNullOrWhiteSpace(PhoneNo))
                throw new LantaBexException("Comms: Invalid PhoneNo");

            if (Utils.StringIsNullOrWhiteSpace(SMSMsg))
                throw new LantaBexException("Comms: Invalid SMS Message");


            // V3 returns after its insert, so the later paths run only for other versions.
            if (Utils.EqualsIgnoreCase(SMSEngineVersion, "V3"))
            {
                if (Utils.StringIsNullOrWhiteSpace(SMS_Product_ID))
                    throw new LantaBexException("'SMS_Product_ID' is missing");

                if (Utils.StringIsNullOrWhiteSpace(SMS_Sender_ID))
                    throw new LantaBexException("'SMS_Sender_ID' is missing");


                string strSQl = "INSERT INTO mbanking.msg_log(originator_id,msg_product_id,msg_status_code,msg_status_description,msg_status_date,sender_type,sender,receiver_type,receiver,msg,msg_format,msg_type,msg_command,msg_sensitivity,msg_category,msg_priority,msg_source_reference,msg_xml_data,schedule_msg,date_scheduled,transaction_date,date_created,msg_charge,msg_send_count,debit_acc_syscode,LoaneeMemberNo) ";

                // The V3 row starts with status 10 "New MSG", is not scheduled, and stores the
                // receiver through ConvertPhoneNoTo254. A blank charge account or loanee member
                // number is written as SQL NULL, e.g. no LoaneeSaccoMember gives NULL for
                // LoaneeMemberNo.
                strSQl += "VALUES('" + TransactionGUID + "','" + SMS_Product_ID + "','10','New MSG',CURRENT_TIMESTAMP(),'SENDER_ID','" + SMS_Sender_ID + "','MSISDN',"
                          + "'" + Utils.ReplaceChars(Utils.ConvertPhoneNoTo254(PhoneNo, true)) + "'"
                          + ",'" + Utils.ReplaceChars(SMSMsg) + "','TEXT','MT','" + Utils.ReplaceChars(serviceName) + "','PERSONAL','"
                          + Utils.ReplaceChars(ServiceName) + "','" + Utils.ReplaceChars(SMSPriorityCode) + "','" + msg_source_reference + "','<OTHER_DETAILS/>','NO',CURRENT_TIMESTAMP,CURRENT_TIMESTAMP,"
                          + "CURRENT_TIMESTAMP,'YES',0,"
                          + (Utils.StringIsNullOrWhiteSpace(ChargeAccountSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ChargeAccountSysCode) + "',")
                          + (Utils.StringIsNullOrWhiteSpace(LoaneeMemberNo) ? "NULL)" : "'" + Utils.ReplaceChars(LoaneeMemberNo) + "')");

                mDAL.ExecuteQuery(strSQl);
                return;
            }



            if (Utils.EqualsIgnoreCase(SMSEngineVersion, "V2"))
            {
                // In debug mode with this installation flag, V2 returns without queuing; V3 has no
                // such skip.
                if (Utils.IsDebugMode() && Utils.bolIsSaccoZalledor)
                {
                    return;
                }

                // The V2 row gets status 10, a fixed priority of 100 in place of SMSPriorityCode,
                // and a transaction charge flag of YES; sender and product IDs are not checked for
                // blanks here.
                string strSQl = "INSERT INTO SMS.msg_log(msg_product_id, apply_transaction_charge, msg_status_code, msg_status_description,";
                strSQl += "msg_status_date, sender, receiver, msg, msg_type, msg_source_reference,";
                strSQl += "msg_destination_reference, msg_xml_data, msg_priority, msg_send_count, schedule_msg, date_scheduled,";
                strSQl += "msg_send_integrity_hash, msg_response_xml_data, msg_response_integrity_hash, transaction_date, date_created)";
                strSQl += "VALUES('" + SMS_Product_ID + "', 'YES', 10, 'New MSG',NOW(), '" + SMS_Sender_ID + "',"
                                + "'" + Utils.ReplaceChars(Utils.ConvertPhoneNoTo254(PhoneNo, true)) + "'"
                                + ",'" + Utils.ReplaceChars(SMSMsg) + "', 'MT', '','', '<OTHER_DETAILS/>', 100, 0, 'NO', NOW(),'', '', '', NOW(), NOW())";

                mDAL.ExecuteQuery(strSQl);
                return;
            }



            // Any other version queues the phone number as passed, without conversion, marked
            // unposted, with the charge account in SysCode and the time from the server clock
            // object.
            var msg = new SMSOUTNEW()
            {
                msisdn = PhoneNo,
                sms_detail = SMSMsg,
                date_arrived = serverDateTime.DateTimeStampInMySQLFormat,
                Posted = "N",
                acted_upon = "0",
                ServiceName = ServiceName,
                ErrorText = "000",
                SysCode = ChargeAccountSysCode
            };
            msg.SaveAsNew(mDAL);
        }
    }
}
