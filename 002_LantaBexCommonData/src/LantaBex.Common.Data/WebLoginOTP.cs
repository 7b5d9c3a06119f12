/*
 * Maps rows of Main.WebLoginOTP, one-time login passwords keyed by employer code and payroll
 * number, to objects and writes them back. GetRecords builds a filtered SELECT and returns one
 * object per row, with database NULLs turned into empty strings. SaveAsNew inserts the current
 * property values, SaveAsEdit overwrites the rows matching a given employer code and payroll
 * number, and Delete removes those rows. Each statement is assembled as text, with its string
 * values passed through Utils.ReplaceChars, and run through the supplied DAL.
 */
using LantaBex.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using static LantaBex.Common.Utilities.Utils;

namespace LantaBex.Common.Data
{
    public class WebLoginOTP
    {
        public string RefID { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string IssueTime { get; set; }
        public string ValidityTimeSecs { get; set; }
        public string OTPPassword  { get; set; }
        public string OTPSalt  { get; set; }
        public string PhoneNo { get; set; }
        public string EMailAddress{ get; set; }
        public WebLoginOTP()
        {

        }
        /// <summary>
        /// Filters are added only for non-blank arguments, joined with AND after an always-true
        /// RefID IS NOT NULL condition. The age limit comes from ExpirationSeconds, not from the
        /// stored ValidityTimeSecs column.
        /// </summary>
        public List<WebLoginOTP> GetRecords(DAL mDAL, string EmpCode, string PayNo, string oTPPassword, int ExpirationSeconds = 600
            , bool IgnoreExpiration = false)
        {
            string strRetrieveQuery = "SELECT RefID,EmployerCode,PayrollNo,IssueTime,ValidityTimeSecs,OTPPassword,OTPSalt,PhoneNo,EMailAddress" +
                " FROM Main.WebLoginOTP WHERE RefID IS NOT NULL  ";
            if (!Utils.StringIsNullOrWhiteSpace(EmpCode))
            {
                strRetrieveQuery+= " AND EmployerCode='" + ReplaceChars(EmpCode) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(PayNo))
            {
                strRetrieveQuery += " AND PayrollNo='" + ReplaceChars(PayNo) + "'";
            }
            // The password filter is applied only when the employer code and payroll number are
            // also given, so a password alone does not narrow the query.
            if (!Utils.StringIsNullOrWhiteSpace(oTPPassword) && !Utils.StringIsNullOrWhiteSpace(EmpCode)&& !Utils.StringIsNullOrWhiteSpace(PayNo))
            {
                strRetrieveQuery += " AND OTPPassword='" + ReplaceChars(oTPPassword) + "'";
            }
            // With expiration in force, a supplied password needs a positive age limit.
            if (!Utils.StringIsNullOrWhiteSpace(oTPPassword)&& ExpirationSeconds<=0&&!IgnoreExpiration)
            {
                throw new Exception("Provide a valid value for password expiration");
            }
            // Unless IgnoreExpiration is true, a password is required. With IgnoreExpiration true,
            // neither check applies and no time filter is added, so every row matching the codes
            // is returned, or every row when both codes are blank.
            if (Utils.StringIsNullOrWhiteSpace(oTPPassword) & !IgnoreExpiration)
            {
                throw new Exception("Verification is missing");
            }
            // TIMESTAMPDIFF(SECOND, NOW(), IssueTime) is IssueTime minus now, which is negative
            // for a past issue. With the default 600, a row issued 120 seconds ago gives -120 >
            // -600 and is kept, while one issued 700 seconds ago gives -700 and is dropped. Rows
            // with a future IssueTime are excluded by the first condition.
            if (!IgnoreExpiration && ExpirationSeconds > 0)
            {
                strRetrieveQuery += " AND (TIMESTAMP(NOW())>TIMESTAMP(IssueTime))"+
                    " AND (TIMESTAMPDIFF(SECOND,NOW(),IssueTime)>" + (ExpirationSeconds * -1).ToString() +")";
            }
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strRetrieveQuery))
            {
                // A fresh list is built on every call; no rows yields an empty list, not null.
                List<WebLoginOTP> retList = new List<WebLoginOTP>();
                foreach (DataRow r in dt.Rows)
                {
                    WebLoginOTP dataObj = new WebLoginOTP();
                    dataObj.RefID = Convert.ToString(r["RefID"] == DBNull.Value ? "" : r["RefID"]);
                    dataObj.EmployerCode = Convert.ToString(r["EmployerCode"] == DBNull.Value ? "" : r["EmployerCode"]);
                    dataObj.PayrollNo = Convert.ToString(r["PayrollNo"] == DBNull.Value ? "" : r["PayrollNo"]);
                    dataObj.IssueTime = Convert.ToString(r["IssueTime"] == DBNull.Value ? "" : r["IssueTime"]);
                    dataObj.ValidityTimeSecs = Convert.ToString(r["ValidityTimeSecs"] == DBNull.Value ? "" : r["ValidityTimeSecs"]);
                    dataObj.OTPPassword = Convert.ToString(r["OTPPassword"] == DBNull.Value ? "" : r["OTPPassword"]);
                    dataObj.OTPSalt = Convert.ToString(r["OTPSalt"] == DBNull.Value ? "" : r["OTPSalt"]);
                    dataObj.PhoneNo = Convert.ToString(r["PhoneNo"] == DBNull.Value ? "" : r["PhoneNo"]);
                    dataObj.EMailAddress = Convert.ToString(r["EMailAddress"] == DBNull.Value ? "" : r["EMailAddress"]);
                    retList.Add(dataObj);
                }
                return retList;
            }
        }
        /// <summary>
        /// Blank or whitespace properties are written as SQL NULL, and ValidityTimeSecs is sent as
        /// quoted text. IssueTime is not in the column list, so this method never sets it. The
        /// result is whatever DAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string strQuery = "INSERT INTO Main.WebLoginOTP(RefID,EmployerCode,PayrollNo,ValidityTimeSecs,OTPPassword,OTPSalt,PhoneNo,EMailAddress)VALUES(";

            strQuery += String.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            strQuery += String.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + ReplaceChars(EmployerCode) + "',";
            strQuery += String.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + ReplaceChars(PayrollNo) + "',";
            strQuery += String.IsNullOrWhiteSpace(ValidityTimeSecs) ? "NULL," : "'" + ReplaceChars(ValidityTimeSecs) + "',";
            strQuery += String.IsNullOrWhiteSpace(OTPPassword) ? "NULL," : "'" + ReplaceChars(OTPPassword) + "',";
            strQuery += String.IsNullOrWhiteSpace(OTPSalt) ? "NULL," : "'" + ReplaceChars(OTPSalt) + "',";
            strQuery += String.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + ReplaceChars(PhoneNo) + "',";
            strQuery += String.IsNullOrWhiteSpace(EMailAddress) ? "NULL)" : "'" + ReplaceChars(EMailAddress) + "')";

            return mDAL.ExecuteQuery(strQuery);
        }
        /// <summary>
        /// Every listed column is overwritten, so a blank property clears that column to NULL
        /// rather than keeping the old value. IssueTime is left untouched. Rows are matched by the
        /// Ref arguments, which lets this call change EmployerCode and PayrollNo themselves.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefEmployerCode, string RefPayrollNo)
        {
            string strQuery = " UPDATE Main.WebLoginOTP SET ";
            strQuery += "RefID=" + (String.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + ReplaceChars(RefID) + "',");
            strQuery += "EmployerCode=" + (String.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + ReplaceChars(EmployerCode) + "',");
            strQuery += "PayrollNo=" + (String.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + ReplaceChars(PayrollNo) + "',");
            strQuery += "ValidityTimeSecs=" + (String.IsNullOrWhiteSpace(ValidityTimeSecs) ? "NULL," : "'" + ReplaceChars(ValidityTimeSecs) + "',");
            strQuery += "OTPPassword=" + (String.IsNullOrWhiteSpace(OTPPassword) ? "NULL," : "'" + ReplaceChars(OTPPassword) + "',");
            strQuery += "OTPSalt=" + (String.IsNullOrWhiteSpace(OTPSalt) ? "NULL," : "'" + ReplaceChars(OTPSalt) + "',");
            strQuery += "PhoneNo=" + (String.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + ReplaceChars(PhoneNo) + "',");
            // This is the last assignment, so it has no trailing comma before WHERE.
            strQuery += "EMailAddress=" + (String.IsNullOrWhiteSpace(EMailAddress) ? "NULL" : "'" + ReplaceChars(EMailAddress) + "'");
            strQuery += " WHERE EmployerCode='" + Utils.ReplaceChars(RefEmployerCode) + "' AND PayrollNo ='" + Utils.ReplaceChars(RefPayrollNo) + "'";

            return mDAL.ExecuteQuery(strQuery);
        }
        /// <summary>
        /// Removes every row for the given employer code and payroll number pair, however many OTPs
        /// were issued.
        /// </summary>
        public int Delete(DAL mDAL,string RefEmployerCode, string RefPayrollNo)
        {
            string strQuery = " DELETE FROM Main.WebLoginOTP   ";
            strQuery += " WHERE EmployerCode='" + Utils.ReplaceChars(RefEmployerCode) + "' AND PayrollNo ='" + Utils.ReplaceChars(RefPayrollNo) + "'";

            return mDAL.ExecuteQuery(strQuery);
        }
    }
}
