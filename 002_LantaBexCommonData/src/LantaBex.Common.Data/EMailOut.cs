/*
 * Queues outgoing e-mails as rows of an EMailOut table in a database chosen on each call, and
 * reads them back. GetRecords narrows the queue with optional status, date, reference and numeric
 * limits and maps each row to an EMailOut. SaveAsNew inserts the current properties, and
 * SaveAsEdit rewrites the row with a given RefID. The DBName argument is placed directly before
 * .EMailOut in every statement, while data values pass through Utils.ReplaceChars and blank values
 * are written as SQL NULL. Every property is a string, including the dates and the attempt
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;


namespace LantaBex.Common.Data
{
    public class EMailOut
    {
        public string RefID { get; set; }
        public string EMailFrom { get; set; }
        public string EMailTo { get; set; }
        public string EMailSubject { get; set; }
        public string EMailBody { get; set; }
        public string AttachementPath { get; set; }
        /// <summary>
        /// After GetRecords, DateIn, DateSent and LastAttempt hold day/month/four-digit-year text
        /// produced by DATE_FORMAT.
        /// </summary>
        public string DateIn { get; set; }
        public string DateSent { get; set; }
        public string LastError { get; set; }
        public string LastAttempt { get; set; }
        /// <summary>
        /// Held as text; the save methods write it as a quoted string, or as NULL when blank.
        /// </summary>
        public string NumberOfAttempts { get; set; }
        public string AuditUser { get; set; }
        public string EMailSent { get; set; }

        public EMailOut()
        {

        }
        /// <summary>
        /// Starts from a base condition of RefID IS NOT NULL so that each active filter can be
        /// appended with AND. An empty or whitespace string argument, or a zero or negative number,
        /// leaves its filter off. For example, setting eMailStatus and leaving every other argument
        /// blank or zero returns all queued rows with that EMailSent value.
        /// </summary>
        public List<EMailOut> GetRecords(DAL mDAL, string DBName, string eMailStatus, string dateIn, string refID, int NoOfAttemptslessThan=0, int intMinDaysOld=0)
        {
            string strSQL;
              strSQL = "SELECT RefID,EMailFrom,EMailTo,EMailSubject,EMailBody,AttachementPath,CAST(DATE_FORMAT(DateIn,'%d/%m/%Y') AS CHAR) AS DateIn,TIMESTAMPDIFF(DAY,DateIn,CURRENT_DATE())AS DaysOld ,CAST(DATE_FORMAT(DateSent,'%d/%m/%Y') AS CHAR) AS DateSent ,LastError,CAST(DATE_FORMAT(LastAttempt,'%d/%m/%Y') AS CHAR) AS LastAttempt ,NumberOfAttempts,AuditUser,EMailSent FROM " + DBName + ".EMailOut WHERE RefID IS NOT NULL ";
            
          if (Utils.StringIsNullOrWhiteSpace(eMailStatus) == false)
            {
                strSQL = strSQL + " AND EMailSent='" + Utils.ReplaceChars(eMailStatus) + "'";
            }

            if (Utils.StringIsNullOrWhiteSpace(dateIn) == false)
            {
                // dateIn is given in the user's date form and converted by
                // Utils.ConvertUserDateToMySQL before it is compared with DateIn.
                strSQL = strSQL + " AND DateIn='" + Utils.ConvertUserDateToMySQL(dateIn) + "'";
            }
            if (Utils.StringIsNullOrWhiteSpace(refID) == false)
            {
                strSQL = strSQL + " AND RefID='" + Utils.ReplaceChars(refID) + "'";
            }
            // The count is formatted with ToString and appended without quotes, so the comparison
            // is numeric.
            if (NoOfAttemptslessThan > 0)
            {
                strSQL = strSQL + " AND NumberOfAttempts<="+NoOfAttemptslessThan.ToString();
            }
            // A positive value compares the whole days between DateIn and today, computed by
            // TIMESTAMPDIFF, against intMinDaysOld.
            if (intMinDaysOld>0 )
            {
                strSQL = strSQL + " AND TIMESTAMPDIFF(DAY,DateIn,CURRENT_DATE())<=" + intMinDaysOld.ToString();
            }


            // Each row becomes a new EMailOut with DBNull mapped to an empty string. An empty
            // result gives an empty list.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strSQL, "GetRecords"))
            {
                List<EMailOut> rtnList = new List<EMailOut>();
                foreach (DataRow dr in dt.Rows)
                {
                    EMailOut rtn = new EMailOut();
                    rtn.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    rtn.EMailFrom = Convert.ToString(dr["EMailFrom"] == DBNull.Value ? "" : dr["EMailFrom"]);
                    rtn.EMailTo = Convert.ToString(dr["EMailTo"] == DBNull.Value ? "" : dr["EMailTo"]);
                    rtn.EMailSubject = Convert.ToString(dr["EMailSubject"] == DBNull.Value ? "" : dr["EMailSubject"]);
                    rtn.EMailBody = Convert.ToString(dr["EMailBody"] == DBNull.Value ? "" : dr["EMailBody"]);
                    rtn.AttachementPath = Convert.ToString(dr["AttachementPath"] == DBNull.Value ? "" : dr["AttachementPath"]);
                    rtn.DateIn = Convert.ToString(dr["DateIn"] == DBNull.Value ? "" : dr["DateIn"]);
                    rtn.DateSent = Convert.ToString(dr["DateSent"] == DBNull.Value ? "" : dr["DateSent"]);
                    rtn.LastError = Convert.ToString(dr["LastError"] == DBNull.Value ? "" : dr["LastError"]);
                    rtn.LastAttempt = Convert.ToString(dr["LastAttempt"] == DBNull.Value ? "" : dr["LastAttempt"]);
                    rtn.NumberOfAttempts = Convert.ToString(dr["NumberOfAttempts"] == DBNull.Value ? "" : dr["NumberOfAttempts"]);
                    rtn.AuditUser = Convert.ToString(dr["AuditUser"] == DBNull.Value ? "" : dr["AuditUser"]);
                    rtn.EMailSent = Convert.ToString(dr["EMailSent"] == DBNull.Value ? "" : dr["EMailSent"]);
                    rtnList.Add(rtn);
                }

                return rtnList;
            }
        }
        /// <summary>
        /// Inserts the thirteen columns in the listed order. A null, empty or whitespace property
        /// becomes SQL NULL, and any other value becomes a quoted string. Only the last value line
        /// closes the parenthesis, so a new column's value line must go before EMailSent.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string strQuery;

            // The table name is built from DBName in the same way as in GetRecords, so the row
            // lands in whichever database the caller names.
            strQuery = "INSERT INTO " + DBName + ".EMailOut(RefID,EMailFrom,EMailTo,EMailSubject,EMailBody,AttachementPath,DateIn,DateSent,LastError,LastAttempt,NumberOfAttempts,AuditUser,EMailSent)VALUES(";

            strQuery += string.IsNullOrWhiteSpace(this.RefID) == true ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.EMailFrom) == true ? "NULL," : "'" + Utils.ReplaceChars(this.EMailFrom) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.EMailTo) == true ? "NULL," : "'" + Utils.ReplaceChars(this.EMailTo) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.EMailSubject) == true ? "NULL," : "'" + Utils.ReplaceChars(this.EMailSubject) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.EMailBody) == true ? "NULL," : "'" + Utils.ReplaceChars(this.EMailBody) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.AttachementPath) == true ? "NULL," : "'" + Utils.ReplaceChars(this.AttachementPath) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.DateIn) == true ? "NULL," : "'" + Utils.ReplaceChars(this.DateIn) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.DateSent) == true ? "NULL," : "'" + Utils.ReplaceChars(this.DateSent) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.LastError) == true ? "NULL," : "'" + Utils.ReplaceChars(this.LastError) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.LastAttempt) == true ? "NULL," : "'" + Utils.ReplaceChars(this.LastAttempt) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.NumberOfAttempts) == true ? "NULL," : "'" + Utils.ReplaceChars(this.NumberOfAttempts) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.AuditUser) == true ? "NULL," : "'" + Utils.ReplaceChars(this.AuditUser) + "',";
            strQuery += string.IsNullOrWhiteSpace(this.EMailSent) == true ? "NULL)" : "'" + Utils.ReplaceChars(this.EMailSent) + "')";
            
            return mDAL.ExecuteQuery(strQuery, "SaveAsNew");
        }
        /// <summary>
        /// Overwrites all thirteen columns of the row whose RefID equals refID, with blank
        /// properties becoming NULL. RefID is also set, so a different RefID property re-keys the
        /// row. The result is whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string refID)
        {
            string strSQL = " UPDATE " + DBName + ".EMailOut SET ";

            strSQL = strSQL + "RefID=" + (string.IsNullOrWhiteSpace(this.RefID) == true ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',");
            strSQL = strSQL + "EMailFrom=" + (string.IsNullOrWhiteSpace(this.EMailFrom) == true ? "NULL," : "'" + Utils.ReplaceChars(this.EMailFrom) + "',");
            strSQL = strSQL + "EMailTo=" + (string.IsNullOrWhiteSpace(this.EMailTo) == true ? "NULL," : "'" + Utils.ReplaceChars(this.EMailTo) + "',");
            strSQL = strSQL + "EMailSubject=" + (string.IsNullOrWhiteSpace(this.EMailSubject) == true ? "NULL," : "'" + Utils.ReplaceChars(this.EMailSubject) + "',");
            strSQL = strSQL + "EMailBody=" + (string.IsNullOrWhiteSpace(this.EMailBody) == true ? "NULL," : "'" + Utils.ReplaceChars(this.EMailBody) + "',");
            strSQL = strSQL + "AttachementPath=" + (string.IsNullOrWhiteSpace(this.AttachementPath) == true ? "NULL," : "'" + Utils.ReplaceChars(this.AttachementPath) + "',");
            strSQL = strSQL + "DateIn=" + (string.IsNullOrWhiteSpace(this.DateIn) == true ? "NULL," : "'" + Utils.ReplaceChars(this.DateIn) + "',");
            strSQL = strSQL + "DateSent=" + (string.IsNullOrWhiteSpace(this.DateSent) == true ? "NULL," : "'" + Utils.ReplaceChars(this.DateSent) + "',");
            strSQL = strSQL + "LastError=" + (string.IsNullOrWhiteSpace(this.LastError) == true ? "NULL," : "'" + Utils.ReplaceChars(this.LastError) + "',");
            strSQL = strSQL + "LastAttempt=" + (string.IsNullOrWhiteSpace(this.LastAttempt) == true ? "NULL," : "'" + Utils.ReplaceChars(this.LastAttempt) + "',");
            strSQL = strSQL + "NumberOfAttempts=" + (string.IsNullOrWhiteSpace(this.NumberOfAttempts) == true ? "NULL," : "'" + Utils.ReplaceChars(this.NumberOfAttempts) + "',");
            strSQL = strSQL + "AuditUser=" + (string.IsNullOrWhiteSpace(this.AuditUser) == true ? "NULL," : "'" + Utils.ReplaceChars(this.AuditUser) + "',");
            strSQL = strSQL + "EMailSent=" + (string.IsNullOrWhiteSpace(this.EMailSent) == true ? "NULL" : "'" + Utils.ReplaceChars(this.EMailSent) + "'");
            strSQL = strSQL + " WHERE RefID ="
            + "'" + Utils.ReplaceChars(refID) + "'";

            return mDAL.ExecuteQuery(strSQL, "SaveAsEdit");
        }
     

    }
}
