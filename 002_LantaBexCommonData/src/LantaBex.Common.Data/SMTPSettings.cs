/*
 * Reads and writes rows of the Main.SMTPSettings table through a DAL passed in by the caller,
 * building each SQL statement as a string. GetRecords turns every row into a new SMTPSettings
 * object, while SaveAsNew and SaveAsEdit take their values from the current instance's properties.
 * The methods share no state beyond those properties, so a returned object can be changed and
 * handed to SaveAsEdit with its earlier server name as the key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SMTPSettings
    {
        /// <summary>
        /// Every column, including the port and the two flag columns, is held as a string, so
        /// callers must parse SMTPPort, UseDefaultCredentials and EnableSSL themselves.
        /// </summary>
        public string SMTPServer { get; set; }
        public string SMTPPort { get; set; }
        public string UseDefaultCredentials { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SenderEmail { get; set; }
        public string EnableSSL { get; set; }
        public string DisplayName { get; set; }

        public SMTPSettings()
        {

        }

        /// <summary>
        /// Selects all rows with no filter and ignores the instance it is called on; an empty table
        /// gives an empty list, never null, and a database NULL in any column becomes "".
        /// </summary>
        public List<SMTPSettings> GetRecords(DAL mDAL)
        {
            string mQry = "SELECT SMTPServer,SMTPPort,UseDefaultCredentials,UserName,Password,SenderEmail,EnableSSL,DisplayName FROM Main.SMTPSettings";
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(mQry))
            {
                List<SMTPSettings> mDetails = new List<SMTPSettings>();
                foreach (DataRow drw in dtbl.Rows)
                {
                    SMTPSettings details = new SMTPSettings();
                    details.SMTPServer = Convert.ToString((drw["SMTPServer"] == DBNull.Value ? "" : drw["SMTPServer"]));
                    details.SMTPPort = Convert.ToString((drw["SMTPPort"] == DBNull.Value ? "" : drw["SMTPPort"]));
                    details.UseDefaultCredentials = Convert.ToString((drw["UseDefaultCredentials"] == DBNull.Value ? "" : drw["UseDefaultCredentials"]));
                    details.UserName = Convert.ToString((drw["UserName"] == DBNull.Value ? "" : drw["UserName"]));
                    details.Password = Convert.ToString((drw["Password"] == DBNull.Value ? "" : drw["Password"]));
                    details.SenderEmail = Convert.ToString((drw["SenderEmail"] == DBNull.Value ? "" : drw["SenderEmail"]));
                    details.EnableSSL = Convert.ToString((drw["EnableSSL"] == DBNull.Value ? "" : drw["EnableSSL"]));
                    details.DisplayName = Convert.ToString((drw["DisplayName"] == DBNull.Value ? "" : drw["DisplayName"]));
                    mDetails.Add(details);
                }
                return mDetails;
            }
        }

        /// <summary>
        /// Each property passes through Utils.ReplaceChars and is wrapped in single quotes. Null,
        /// empty or whitespace-only values are written as SQL NULL, so a NULL read back as "" by
        /// GetRecords is saved as NULL again.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string mQry = "INSERT INTO Main.SMTPSettings(SMTPServer,SMTPPort,UseDefaultCredentials,UserName,Password,SenderEmail,EnableSSL,DisplayName)VALUES(";
            mQry += string.IsNullOrWhiteSpace(SMTPServer) ? "NULL," : "'" + Utils.ReplaceChars(SMTPServer) + "',";
            mQry += string.IsNullOrWhiteSpace(SMTPPort) ? "NULL," : "'" + Utils.ReplaceChars(SMTPPort) + "',";
            mQry += string.IsNullOrWhiteSpace(UseDefaultCredentials) ? "NULL," : "'" + Utils.ReplaceChars(UseDefaultCredentials) + "',";
            mQry += string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',";
            mQry += string.IsNullOrWhiteSpace(Password) ? "NULL," : "'" + Utils.ReplaceChars(Password) + "',";
            mQry += string.IsNullOrWhiteSpace(SenderEmail) ? "NULL," : "'" + Utils.ReplaceChars(SenderEmail) + "',";
            mQry += string.IsNullOrWhiteSpace(EnableSSL) ? "NULL," : "'" + Utils.ReplaceChars(EnableSSL) + "',";
            // The last column closes the VALUES list with ")" instead of a comma; a new column
            // added after it must move that closing bracket.
            mQry += string.IsNullOrWhiteSpace(DisplayName) ? "NULL)" : "'" + Utils.ReplaceChars(DisplayName) + "')";

            return mDAL.ExecuteQuery(mQry);
        }

        /// <summary>
        /// Overwrites every column, SMTPServer included, in each row whose SMTPServer equals
        /// SMTP_Server. Passing the old name here and a new one in the SMTPServer property
        /// therefore renames the row. For example, with SMTPServer "A" and SMTPPort "", the text
        /// becomes "SMTPServer='A',SMTPPort=NULL,…".
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string SMTP_Server)
        {
            string mQry = " UPDATE Main.SMTPSettings SET ";
            mQry = mQry + "SMTPServer=" + (string.IsNullOrWhiteSpace(SMTPServer) ? "NULL," : "'" + Utils.ReplaceChars(SMTPServer) + "',");
            mQry = mQry + "SMTPPort=" + (string.IsNullOrWhiteSpace(SMTPPort) ? "NULL," : "'" + Utils.ReplaceChars(SMTPPort) + "',");
            mQry = mQry + "UseDefaultCredentials=" + (string.IsNullOrWhiteSpace(UseDefaultCredentials) ? "NULL," : "'" + Utils.ReplaceChars(UseDefaultCredentials) + "',");
            mQry = mQry + "UserName=" + (string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',");
            mQry = mQry + "Password=" + (string.IsNullOrWhiteSpace(Password) ? "NULL," : "'" + Utils.ReplaceChars(Password) + "',");
            mQry = mQry + "SenderEmail=" + (string.IsNullOrWhiteSpace(SenderEmail) ? "NULL," : "'" + Utils.ReplaceChars(SenderEmail) + "',");
            mQry = mQry + "EnableSSL=" + (string.IsNullOrWhiteSpace(EnableSSL) ? "NULL," : "'" + Utils.ReplaceChars(EnableSSL) + "',");
            // DisplayName has no trailing comma because it is the last SET item, and the WHERE
            // clause follows directly.
            mQry = mQry + "DisplayName=" + (string.IsNullOrWhiteSpace(DisplayName) ? "NULL" : "'" + Utils.ReplaceChars(DisplayName) + "'");
            mQry = mQry + " WHERE  SMTPServer ='" + Utils.ReplaceChars(SMTP_Server) + "'";
           
            return mDAL.ExecuteQuery(mQry);
        }
    }
}
