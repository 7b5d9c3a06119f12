/*
 * Maps rows of the Main.PortalMembers table to and from PortalMembers objects, with one property
 * per column. GetRecords builds a SELECT, optionally narrowed by employer code and payroll number,
 * reads it through the caller's DAL into a DataTable and copies each row into a new object,
 * turning database NULLs into empty strings or zeros. SaveAsNew and SaveAsEdit go the other way
 * and write every property of the current object into an INSERT, or into an UPDATE keyed on a
 * payroll number, sending blank strings as NULL. Every caller-supplied value placed into SQL text
 * passes through Utils.ReplaceChars first. The DAL is passed in on each call, so this class holds
 * no connection state of its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
   /// <summary>
   /// Holds one member row as plain properties. Date and time columns are kept as strings rather
   /// than DateTime, so their values travel between the SELECT and the INSERT or UPDATE as text and
   /// are never parsed here.
   /// </summary>
   public class PortalMembers
    {
        /// <summary>
        /// Read as 0 when the column is NULL. The text of a long is never blank, so both save
        /// methods always write this field as a quoted number and never as NULL.
        /// </summary>
        public Int64 RefID { get; set; }
        /// <summary>
        /// String fields read NULL as an empty string, and both save methods write an empty or
        /// whitespace-only string back as NULL, so blank and NULL are treated alike across a
        /// read-then-save round trip.
        /// </summary>
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string Password { get; set; }
        public string MemberVerified { get; set; }
        /// <summary>
        /// LastLoginDate and the other time fields that the SELECT casts to CHAR arrive as database
        /// text. LastPasswordChange and Created are read without a cast, so their text is whatever
        /// Convert.ToString makes of the column value.
        /// </summary>
        public string LastPasswordChange { get; set; }
        public string LastLoginDate { get; set; }
        public string LoginFlag { get; set; }
        public string AuthAction { get; set; }
        /// <summary>
        /// Counts and limits are numeric. A NULL column reads as 0, and a 0 is saved back as '0',
        /// so a read-then-save round trip does not restore NULL for these fields.
        /// </summary>
        public int LoginAttempts { get; set; }
        public string AuthActionValidDate { get; set; }
        public string OTP { get; set; }
        public string OTPFlag { get; set; }
        public int OTPAttempts { get; set; }
        public string OTPAuthAction { get; set; }
        public string OTPAuthActionValidDate { get; set; }
        public string OTPIssueTime { get; set; }
        public string OTPSentPhoneNo { get; set; }
        public string OTPSentEMail { get; set; }
        public string Status { get; set; }
        public string Created { get; set; }
        public string HasPinBeenChanged { get; set; }
        public string Activated { get; set; }
        public string ActivatedBy { get; set; }
        public string MakeUser { get; set; }
        public string CheckUser { get; set; }
        public string SuspendReason { get; set; }
        public string LastUpdatedBy { get; set; }
        public string Notes { get; set; }
        public string LastLoginDeviceSignature { get; set; }
        public string APPID { get; set; }
        public int WebLoginCount { get; set; }
        /// <summary>
        /// Decimal limits follow the same rule as the integer counts: NULL reads as 0, and 0 is
        /// saved as a quoted zero.
        /// </summary>
        public decimal MaxAllowedPerDayAmount { get; set; }
        public decimal MaxAllowedPerTransaction { get; set; }
        public string DenyWebTransactions { get; set; }
        public string DenyMobileLoans { get; set; }
        public string DenyLoanApplications { get; set; }
        public string NewPasswordExpiryTime { get; set; }
        public string NewPasswordSendTime { get; set; }
        public string NewPasswordSentPhoneNo { get; set; }
        public string NewPasswordSentEMail { get; set; }
        public string Question1 { get; set; }
        public string Question2 { get; set; }
        public string Question3 { get; set; }
        public string Answer1 { get; set; }
        public string Answer2 { get; set; }
        public string Answer3 { get; set; }
        
        /// <summary>
        /// Parameterless so that GetRecords can create an empty object and fill it property by
        /// property. A freshly built object has null strings and zero numbers, which the save
        /// methods write as NULL and as '0'.
        /// </summary>
        public PortalMembers() { }

        /// <summary>
        /// Returns one object per matching row, or an empty list when no row matches. If both
        /// filters are blank, it returns every row whose RefID is not NULL.
        /// </summary>
        public List<PortalMembers> GetRecords(DAL mDAL, string employerCode, string payrollNo)
        {
            // RefID IS NOT NULL gives the WHERE clause a fixed first condition, so each optional
            // filter can simply be appended with AND. The time columns are cast to CHAR so that
            // they reach the DataTable as text, matching the string properties they fill.
            var query = @"SELECT RefID,EmployerCode,PayrollNo,Password,MemberVerified,LastPasswordChange,CAST(LastLoginDate AS CHAR) AS LastLoginDate,LoginFlag,AuthAction,LoginAttempts,CAST(AuthActionValidDate AS CHAR) AS AuthActionValidDate,OTP,OTPFlag,OTPAttempts,OTPAuthAction,CAST(OTPAuthActionValidDate AS CHAR) AS OTPAuthActionValidDate,CAST(OTPIssueTime AS CHAR) AS OTPIssueTime,OTPSentPhoneNo,OTPSentEMail,Status,Created,HasPinBeenChanged,Activated,ActivatedBy,MakeUser,CheckUser,SuspendReason,LastUpdatedBy,Notes,LastLoginDeviceSignature,APPID,WebLoginCount,MaxAllowedPerDayAmount,MaxAllowedPerTransaction,DenyWebTransactions,DenyMobileLoans,DenyLoanApplications,CAST(NewPasswordExpiryTime AS CHAR) AS NewPasswordExpiryTime,CAST(NewPasswordSendTime AS CHAR) AS NewPasswordSendTime,NewPasswordSentPhoneNo,NewPasswordSentEMail,Question1,Question2,Question3,Answer1,Answer2,Answer3 FROM Main.PortalMembers A WHERE RefID IS NOT NULL ";

            // A filter is added only for non-blank input. For example, employerCode "E1" with
            // payrollNo " " adds only the EmployerCode condition built from ReplaceChars("E1"),
            // and the payroll number then places no restriction on the rows.
            if (!Utils.StringIsNullOrWhiteSpace(employerCode))
            query += " AND A.EmployerCode='" + Utils.ReplaceChars(employerCode) + "' ";

            if (!Utils.StringIsNullOrWhiteSpace(payrollNo))
            query += " AND A.PayrollNo='" + Utils.ReplaceChars(payrollNo) + "' ";

            // The DataTable is disposed when this block ends, after every row has been copied into
            // new objects, so nothing in the returned list refers to it. If the DAL call throws,
            // no list is built.
            using (var dt = mDAL.GetRecordsAsDataTable(query, "GetRecords", @"D:\XTREMES\_LantaBex.NET\LantaBex.Common.Data\PortalMembers.cs", 66))
            {
                List<PortalMembers> LST = new List<PortalMembers>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Each column is checked against DBNull.Value before conversion. Numeric
                    // conversions get the string "0" in that case because Convert.ToInt64, ToInt32
                    // and ToDecimal throw on DBNull, and string conversions get "".
                    PortalMembers OBJ = new PortalMembers();
                    // A value that Convert cannot turn into the target type, or that does not fit
                    // in it, throws out of the loop. The whole read then fails, and no partial
                    // list is returned.
                    OBJ.RefID = Convert.ToInt64(dr["RefID"] == DBNull.Value ? "0" : dr["RefID"]);
                    OBJ.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    OBJ.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                    OBJ.Password = Convert.ToString(dr["Password"] == DBNull.Value ? "" : dr["Password"]);
                    OBJ.MemberVerified = Convert.ToString(dr["MemberVerified"] == DBNull.Value ? "" : dr["MemberVerified"]);
                    OBJ.LastPasswordChange = Convert.ToString(dr["LastPasswordChange"] == DBNull.Value ? "" : dr["LastPasswordChange"]);
                    OBJ.LastLoginDate = Convert.ToString(dr["LastLoginDate"] == DBNull.Value ? "" : dr["LastLoginDate"]);
                    OBJ.LoginFlag = Convert.ToString(dr["LoginFlag"] == DBNull.Value ? "" : dr["LoginFlag"]);
                    OBJ.AuthAction = Convert.ToString(dr["AuthAction"] == DBNull.Value ? "" : dr["AuthAction"]);
                    // LoginAttempts, OTPAttempts and WebLoginCount go through Convert.ToInt32,
                    // which throws OverflowException for a value outside the Int32 range.
                    OBJ.LoginAttempts = Convert.ToInt32(dr["LoginAttempts"] == DBNull.Value ? "0" : dr["LoginAttempts"]);
                    OBJ.AuthActionValidDate = Convert.ToString(dr["AuthActionValidDate"] == DBNull.Value ? "" : dr["AuthActionValidDate"]);
                    OBJ.OTP = Convert.ToString(dr["OTP"] == DBNull.Value ? "" : dr["OTP"]);
                    OBJ.OTPFlag = Convert.ToString(dr["OTPFlag"] == DBNull.Value ? "" : dr["OTPFlag"]);
                    OBJ.OTPAttempts = Convert.ToInt32(dr["OTPAttempts"] == DBNull.Value ? "0" : dr["OTPAttempts"]);
                    OBJ.OTPAuthAction = Convert.ToString(dr["OTPAuthAction"] == DBNull.Value ? "" : dr["OTPAuthAction"]);
                    OBJ.OTPAuthActionValidDate = Convert.ToString(dr["OTPAuthActionValidDate"] == DBNull.Value ? "" : dr["OTPAuthActionValidDate"]);
                    OBJ.OTPIssueTime = Convert.ToString(dr["OTPIssueTime"] == DBNull.Value ? "" : dr["OTPIssueTime"]);
                    OBJ.OTPSentPhoneNo = Convert.ToString(dr["OTPSentPhoneNo"] == DBNull.Value ? "" : dr["OTPSentPhoneNo"]);
                    OBJ.OTPSentEMail = Convert.ToString(dr["OTPSentEMail"] == DBNull.Value ? "" : dr["OTPSentEMail"]);
                    OBJ.Status = Convert.ToString(dr["Status"] == DBNull.Value ? "" : dr["Status"]);
                    OBJ.Created = Convert.ToString(dr["Created"] == DBNull.Value ? "" : dr["Created"]);
                    OBJ.HasPinBeenChanged = Convert.ToString(dr["HasPinBeenChanged"] == DBNull.Value ? "" : dr["HasPinBeenChanged"]);
                    OBJ.Activated = Convert.ToString(dr["Activated"] == DBNull.Value ? "" : dr["Activated"]);
                    OBJ.ActivatedBy = Convert.ToString(dr["ActivatedBy"] == DBNull.Value ? "" : dr["ActivatedBy"]);
                    OBJ.MakeUser = Convert.ToString(dr["MakeUser"] == DBNull.Value ? "" : dr["MakeUser"]);
                    OBJ.CheckUser = Convert.ToString(dr["CheckUser"] == DBNull.Value ? "" : dr["CheckUser"]);
                    OBJ.SuspendReason = Convert.ToString(dr["SuspendReason"] == DBNull.Value ? "" : dr["SuspendReason"]);
                    OBJ.LastUpdatedBy = Convert.ToString(dr["LastUpdatedBy"] == DBNull.Value ? "" : dr["LastUpdatedBy"]);
                    OBJ.Notes = Convert.ToString(dr["Notes"] == DBNull.Value ? "" : dr["Notes"]);
                    OBJ.LastLoginDeviceSignature = Convert.ToString(dr["LastLoginDeviceSignature"] == DBNull.Value ? "" : dr["LastLoginDeviceSignature"]);
                    OBJ.APPID = Convert.ToString(dr["APPID"] == DBNull.Value ? "" : dr["APPID"]);
                    OBJ.WebLoginCount = Convert.ToInt32(dr["WebLoginCount"] == DBNull.Value ? "0" : dr["WebLoginCount"]);
                    // A NULL limit becomes 0 here, so code reading MaxAllowedPerDayAmount or
                    // MaxAllowedPerTransaction cannot tell a stored zero from a missing value.
                    OBJ.MaxAllowedPerDayAmount = Convert.ToDecimal(dr["MaxAllowedPerDayAmount"] == DBNull.Value ? "0" : dr["MaxAllowedPerDayAmount"]);
                    OBJ.MaxAllowedPerTransaction = Convert.ToDecimal(dr["MaxAllowedPerTransaction"] == DBNull.Value ? "0" : dr["MaxAllowedPerTransaction"]);
                    OBJ.DenyWebTransactions = Convert.ToString(dr["DenyWebTransactions"] == DBNull.Value ? "" : dr["DenyWebTransactions"]);
                    OBJ.DenyMobileLoans = Convert.ToString(dr["DenyMobileLoans"] == DBNull.Value ? "" : dr["DenyMobileLoans"]);
                    OBJ.DenyLoanApplications = Convert.ToString(dr["DenyLoanApplications"] == DBNull.Value ? "" : dr["DenyLoanApplications"]);
                    OBJ.NewPasswordExpiryTime = Convert.ToString(dr["NewPasswordExpiryTime"] == DBNull.Value ? "" : dr["NewPasswordExpiryTime"]);
                    OBJ.NewPasswordSendTime = Convert.ToString(dr["NewPasswordSendTime"] == DBNull.Value ? "" : dr["NewPasswordSendTime"]);
                    OBJ.NewPasswordSentPhoneNo = Convert.ToString(dr["NewPasswordSentPhoneNo"] == DBNull.Value ? "" : dr["NewPasswordSentPhoneNo"]);
                    OBJ.NewPasswordSentEMail = Convert.ToString(dr["NewPasswordSentEMail"] == DBNull.Value ? "" : dr["NewPasswordSentEMail"]);
                    OBJ.Question1 = Convert.ToString(dr["Question1"] == DBNull.Value ? "" : dr["Question1"]);
                    OBJ.Question2 = Convert.ToString(dr["Question2"] == DBNull.Value ? "" : dr["Question2"]);
                    OBJ.Question3 = Convert.ToString(dr["Question3"] == DBNull.Value ? "" : dr["Question3"]);
                    OBJ.Answer1 = Convert.ToString(dr["Answer1"] == DBNull.Value ? "" : dr["Answer1"]);
                    OBJ.Answer2 = Convert.ToString(dr["Answer2"] == DBNull.Value ? "" : dr["Answer2"]);
                    OBJ.Answer3 = Convert.ToString(dr["Answer3"] == DBNull.Value ? "" : dr["Answer3"]);
                    LST.Add(OBJ);
                }
                // When the DataTable has no rows, the loop does not run and the list comes back
                // empty, never null.
                return LST;
            }
        }

        /// <summary>
        /// Inserts the current object as a new row, writing every property including RefID, and
        /// returns whatever ExecuteQuery returns. Nothing here checks for an existing row with the
        /// same employer code or payroll number, so any such rule rests with the database.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // The column list and the value lines below must stay in the same order, one value per
            // column. A property added to one and not the other shifts every later value into the
            // wrong column.
            string query = "INSERT INTO Main.PortalMembers(RefID,EmployerCode,PayrollNo,Password,MemberVerified,LastPasswordChange,LastLoginDate,LoginFlag,AuthAction,LoginAttempts,AuthActionValidDate,OTP,OTPFlag,OTPAttempts,OTPAuthAction,OTPAuthActionValidDate,OTPIssueTime,OTPSentPhoneNo,OTPSentEMail,Status,Created,HasPinBeenChanged,Activated,ActivatedBy,MakeUser,CheckUser,SuspendReason,LastUpdatedBy,Notes,LastLoginDeviceSignature,APPID,WebLoginCount,MaxAllowedPerDayAmount,MaxAllowedPerTransaction,DenyWebTransactions,DenyMobileLoans,DenyLoanApplications,NewPasswordExpiryTime,NewPasswordSendTime,NewPasswordSentPhoneNo,NewPasswordSentEMail,Question1,Question2,Question3,Answer1,Answer2,Answer3)" +
                        "VALUES(";

            // Each value line appends either NULL or a quoted, ReplaceChars-processed value,
            // followed by a comma. For example, a Status of "  " becomes NULL, while a Status of
            // "A" becomes a quote, ReplaceChars("A"), a quote and a comma. RefID goes through
            // Convert.ToDecimal before ReplaceChars.
            query += (string.IsNullOrWhiteSpace(this.RefID.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(Convert.ToDecimal(this.RefID)) + "',");
            query += (string.IsNullOrWhiteSpace(this.EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(this.EmployerCode) + "',");
            query += (string.IsNullOrWhiteSpace(this.PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PayrollNo) + "',");
            query += (string.IsNullOrWhiteSpace(this.Password) ? "NULL," : "'" + Utils.ReplaceChars(this.Password) + "',");
            query += (string.IsNullOrWhiteSpace(this.MemberVerified) ? "NULL," : "'" + Utils.ReplaceChars(this.MemberVerified) + "',");
            query += (string.IsNullOrWhiteSpace(this.LastPasswordChange) ? "NULL," : "'" + Utils.ReplaceChars(this.LastPasswordChange) + "',");
            query += (string.IsNullOrWhiteSpace(this.LastLoginDate) ? "NULL," : "'" + Utils.ReplaceChars(this.LastLoginDate) + "',");
            query += (string.IsNullOrWhiteSpace(this.LoginFlag) ? "NULL," : "'" + Utils.ReplaceChars(this.LoginFlag) + "',");
            query += (string.IsNullOrWhiteSpace(this.AuthAction) ? "NULL," : "'" + Utils.ReplaceChars(this.AuthAction) + "',");
            // Numeric properties are passed to ReplaceChars as numbers and then quoted like
            // strings. For example, LoginAttempts 3 is appended as a quoted value with a comma and
            // is never written as NULL.
            query += (string.IsNullOrWhiteSpace(this.LoginAttempts.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.LoginAttempts) + "',");
            query += (string.IsNullOrWhiteSpace(this.AuthActionValidDate) ? "NULL," : "'" + Utils.ReplaceChars(this.AuthActionValidDate) + "',");
            query += (string.IsNullOrWhiteSpace(this.OTP) ? "NULL," : "'" + Utils.ReplaceChars(this.OTP) + "',");
            query += (string.IsNullOrWhiteSpace(this.OTPFlag) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPFlag) + "',");
            query += (string.IsNullOrWhiteSpace(this.OTPAttempts.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPAttempts) + "',");
            query += (string.IsNullOrWhiteSpace(this.OTPAuthAction) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPAuthAction) + "',");
            query += (string.IsNullOrWhiteSpace(this.OTPAuthActionValidDate) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPAuthActionValidDate) + "',");
            query += (string.IsNullOrWhiteSpace(this.OTPIssueTime) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPIssueTime) + "',");
            query += (string.IsNullOrWhiteSpace(this.OTPSentPhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPSentPhoneNo) + "',");
            query += (string.IsNullOrWhiteSpace(this.OTPSentEMail) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPSentEMail) + "',");
            query += (string.IsNullOrWhiteSpace(this.Status) ? "NULL," : "'" + Utils.ReplaceChars(this.Status) + "',");
            query += (string.IsNullOrWhiteSpace(this.Created) ? "NULL," : "'" + Utils.ReplaceChars(this.Created) + "',");
            query += (string.IsNullOrWhiteSpace(this.HasPinBeenChanged) ? "NULL," : "'" + Utils.ReplaceChars(this.HasPinBeenChanged) + "',");
            query += (string.IsNullOrWhiteSpace(this.Activated) ? "NULL," : "'" + Utils.ReplaceChars(this.Activated) + "',");
            query += (string.IsNullOrWhiteSpace(this.ActivatedBy) ? "NULL," : "'" + Utils.ReplaceChars(this.ActivatedBy) + "',");
            query += (string.IsNullOrWhiteSpace(this.MakeUser) ? "NULL," : "'" + Utils.ReplaceChars(this.MakeUser) + "',");
            query += (string.IsNullOrWhiteSpace(this.CheckUser) ? "NULL," : "'" + Utils.ReplaceChars(this.CheckUser) + "',");
            query += (string.IsNullOrWhiteSpace(this.SuspendReason) ? "NULL," : "'" + Utils.ReplaceChars(this.SuspendReason) + "',");
            query += (string.IsNullOrWhiteSpace(this.LastUpdatedBy) ? "NULL," : "'" + Utils.ReplaceChars(this.LastUpdatedBy) + "',");
            query += (string.IsNullOrWhiteSpace(this.Notes) ? "NULL," : "'" + Utils.ReplaceChars(this.Notes) + "',");
            query += (string.IsNullOrWhiteSpace(this.LastLoginDeviceSignature) ? "NULL," : "'" + Utils.ReplaceChars(this.LastLoginDeviceSignature) + "',");
            query += (string.IsNullOrWhiteSpace(this.APPID) ? "NULL," : "'" + Utils.ReplaceChars(this.APPID) + "',");
            query += (string.IsNullOrWhiteSpace(this.WebLoginCount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.WebLoginCount) + "',");
            // The decimal limits take the same quoted path, so a limit of 0 is inserted as a
            // quoted zero and not as NULL.
            query += (string.IsNullOrWhiteSpace(this.MaxAllowedPerDayAmount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.MaxAllowedPerDayAmount) + "',");
            query += (string.IsNullOrWhiteSpace(this.MaxAllowedPerTransaction.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.MaxAllowedPerTransaction) + "',");
            query += (string.IsNullOrWhiteSpace(this.DenyWebTransactions) ? "NULL," : "'" + Utils.ReplaceChars(this.DenyWebTransactions) + "',");
            query += (string.IsNullOrWhiteSpace(this.DenyMobileLoans) ? "NULL," : "'" + Utils.ReplaceChars(this.DenyMobileLoans) + "',");
            query += (string.IsNullOrWhiteSpace(this.DenyLoanApplications) ? "NULL," : "'" + Utils.ReplaceChars(this.DenyLoanApplications) + "',");
            query += (string.IsNullOrWhiteSpace(this.NewPasswordExpiryTime) ? "NULL," : "'" + Utils.ReplaceChars(this.NewPasswordExpiryTime) + "',");
            query += (string.IsNullOrWhiteSpace(this.NewPasswordSendTime) ? "NULL," : "'" + Utils.ReplaceChars(this.NewPasswordSendTime) + "',");
            query += (string.IsNullOrWhiteSpace(this.NewPasswordSentPhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(this.NewPasswordSentPhoneNo) + "',");
            query += (string.IsNullOrWhiteSpace(this.NewPasswordSentEMail) ? "NULL," : "'" + Utils.ReplaceChars(this.NewPasswordSentEMail) + "',");
            query += (string.IsNullOrWhiteSpace(this.Question1) ? "NULL," : "'" + Utils.ReplaceChars(this.Question1) + "',");
            query += (string.IsNullOrWhiteSpace(this.Question2) ? "NULL," : "'" + Utils.ReplaceChars(this.Question2) + "',");
            query += (string.IsNullOrWhiteSpace(this.Question3) ? "NULL," : "'" + Utils.ReplaceChars(this.Question3) + "',");
            query += (string.IsNullOrWhiteSpace(this.Answer1) ? "NULL," : "'" + Utils.ReplaceChars(this.Answer1) + "',");
            query += (string.IsNullOrWhiteSpace(this.Answer2) ? "NULL," : "'" + Utils.ReplaceChars(this.Answer2) + "',");
            // The last value closes the VALUES list with a parenthesis instead of a comma. A
            // column added after Answer3 must take over this closing form, and this line must
            // switch to a comma.
            query += (string.IsNullOrWhiteSpace(this.Answer3) ? "NULL)" : "'" + Utils.ReplaceChars(this.Answer3) + "')");

            // The finished text is handed to the DAL as one statement, and its result is passed
            // straight back to the caller.
            return mDAL.ExecuteQuery(query, "SaveAsNew", @"D:\XTREMES\_LantaBex.NET\LantaBex.Common.Data\PortalMembers.cs", 175);
        }

        /// <summary>
        /// Overwrites every column of the rows whose PayrollNo equals RefPayrollNo with this
        /// object's values, so any field the caller left blank becomes NULL in the table. To change
        /// only some fields, load the row with GetRecords, change what is needed and then call this
        /// method. Because the match uses RefPayrollNo and not the PayrollNo property, the payroll
        /// number itself can be changed: the row found by the old number receives the new one.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefPayrollNo)
        {
            // Each SET pair carries its own column name, so unlike the INSERT the order of these
            // lines does not have to match a separate column list.
            string query = " UPDATE Main.PortalMembers SET ";

            // RefID is written as well, so an object whose RefID was left at 0 sets the stored
            // RefID to a quoted zero.
            query += "RefID=" + (string.IsNullOrWhiteSpace(this.RefID.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(Convert.ToDecimal(this.RefID)) + "',");
            query += "EmployerCode=" + (string.IsNullOrWhiteSpace(this.EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(this.EmployerCode) + "',");
            // PayrollNo is set from the property, while the WHERE clause uses RefPayrollNo. If the
            // two differ, the matched row's payroll number changes, and later edits must pass the
            // new number.
            query += "PayrollNo=" + (string.IsNullOrWhiteSpace(this.PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PayrollNo) + "',");
            query += "Password=" + (string.IsNullOrWhiteSpace(this.Password) ? "NULL," : "'" + Utils.ReplaceChars(this.Password) + "',");
            query += "MemberVerified=" + (string.IsNullOrWhiteSpace(this.MemberVerified) ? "NULL," : "'" + Utils.ReplaceChars(this.MemberVerified) + "',");
            query += "LastPasswordChange=" + (string.IsNullOrWhiteSpace(this.LastPasswordChange) ? "NULL," : "'" + Utils.ReplaceChars(this.LastPasswordChange) + "',");
            query += "LastLoginDate=" + (string.IsNullOrWhiteSpace(this.LastLoginDate) ? "NULL," : "'" + Utils.ReplaceChars(this.LastLoginDate) + "',");
            query += "LoginFlag=" + (string.IsNullOrWhiteSpace(this.LoginFlag) ? "NULL," : "'" + Utils.ReplaceChars(this.LoginFlag) + "',");
            query += "AuthAction=" + (string.IsNullOrWhiteSpace(this.AuthAction) ? "NULL," : "'" + Utils.ReplaceChars(this.AuthAction) + "',");
            query += "LoginAttempts=" + (string.IsNullOrWhiteSpace(this.LoginAttempts.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.LoginAttempts) + "',");
            query += "AuthActionValidDate=" + (string.IsNullOrWhiteSpace(this.AuthActionValidDate) ? "NULL," : "'" + Utils.ReplaceChars(this.AuthActionValidDate) + "',");
            query += "OTP=" + (string.IsNullOrWhiteSpace(this.OTP) ? "NULL," : "'" + Utils.ReplaceChars(this.OTP) + "',");
            query += "OTPFlag=" + (string.IsNullOrWhiteSpace(this.OTPFlag) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPFlag) + "',");
            query += "OTPAttempts=" + (string.IsNullOrWhiteSpace(this.OTPAttempts.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPAttempts) + "',");
            query += "OTPAuthAction=" + (string.IsNullOrWhiteSpace(this.OTPAuthAction) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPAuthAction) + "',");
            query += "OTPAuthActionValidDate=" + (string.IsNullOrWhiteSpace(this.OTPAuthActionValidDate) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPAuthActionValidDate) + "',");
            query += "OTPIssueTime=" + (string.IsNullOrWhiteSpace(this.OTPIssueTime) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPIssueTime) + "',");
            query += "OTPSentPhoneNo=" + (string.IsNullOrWhiteSpace(this.OTPSentPhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPSentPhoneNo) + "',");
            query += "OTPSentEMail=" + (string.IsNullOrWhiteSpace(this.OTPSentEMail) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPSentEMail) + "',");
            query += "Status=" + (string.IsNullOrWhiteSpace(this.Status) ? "NULL," : "'" + Utils.ReplaceChars(this.Status) + "',");
            query += "Created=" + (string.IsNullOrWhiteSpace(this.Created) ? "NULL," : "'" + Utils.ReplaceChars(this.Created) + "',");
            query += "HasPinBeenChanged=" + (string.IsNullOrWhiteSpace(this.HasPinBeenChanged) ? "NULL," : "'" + Utils.ReplaceChars(this.HasPinBeenChanged) + "',");
            query += "Activated=" + (string.IsNullOrWhiteSpace(this.Activated) ? "NULL," : "'" + Utils.ReplaceChars(this.Activated) + "',");
            query += "ActivatedBy=" + (string.IsNullOrWhiteSpace(this.ActivatedBy) ? "NULL," : "'" + Utils.ReplaceChars(this.ActivatedBy) + "',");
            query += "MakeUser=" + (string.IsNullOrWhiteSpace(this.MakeUser) ? "NULL," : "'" + Utils.ReplaceChars(this.MakeUser) + "',");
            query += "CheckUser=" + (string.IsNullOrWhiteSpace(this.CheckUser) ? "NULL," : "'" + Utils.ReplaceChars(this.CheckUser) + "',");
            query += "SuspendReason=" + (string.IsNullOrWhiteSpace(this.SuspendReason) ? "NULL," : "'" + Utils.ReplaceChars(this.SuspendReason) + "',");
            query += "LastUpdatedBy=" + (string.IsNullOrWhiteSpace(this.LastUpdatedBy) ? "NULL," : "'" + Utils.ReplaceChars(this.LastUpdatedBy) + "',");
            query += "Notes=" + (string.IsNullOrWhiteSpace(this.Notes) ? "NULL," : "'" + Utils.ReplaceChars(this.Notes) + "',");
            query += "LastLoginDeviceSignature=" + (string.IsNullOrWhiteSpace(this.LastLoginDeviceSignature) ? "NULL," : "'" + Utils.ReplaceChars(this.LastLoginDeviceSignature) + "',");
            query += "APPID=" + (string.IsNullOrWhiteSpace(this.APPID) ? "NULL," : "'" + Utils.ReplaceChars(this.APPID) + "',");
            // WebLoginCount and the two decimal limits that follow are always written as quoted
            // numbers, so a zero here replaces whatever value was stored before.
            query += "WebLoginCount=" + (string.IsNullOrWhiteSpace(this.WebLoginCount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.WebLoginCount) + "',");
            query += "MaxAllowedPerDayAmount=" + (string.IsNullOrWhiteSpace(this.MaxAllowedPerDayAmount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.MaxAllowedPerDayAmount) + "',");
            query += "MaxAllowedPerTransaction=" + (string.IsNullOrWhiteSpace(this.MaxAllowedPerTransaction.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.MaxAllowedPerTransaction) + "',");
            query += "DenyWebTransactions=" + (string.IsNullOrWhiteSpace(this.DenyWebTransactions) ? "NULL," : "'" + Utils.ReplaceChars(this.DenyWebTransactions) + "',");
            query += "DenyMobileLoans=" + (string.IsNullOrWhiteSpace(this.DenyMobileLoans) ? "NULL," : "'" + Utils.ReplaceChars(this.DenyMobileLoans) + "',");
            query += "DenyLoanApplications=" + (string.IsNullOrWhiteSpace(this.DenyLoanApplications) ? "NULL," : "'" + Utils.ReplaceChars(this.DenyLoanApplications) + "',");
            query += "NewPasswordExpiryTime=" + (string.IsNullOrWhiteSpace(this.NewPasswordExpiryTime) ? "NULL," : "'" + Utils.ReplaceChars(this.NewPasswordExpiryTime) + "',");
            query += "NewPasswordSendTime=" + (string.IsNullOrWhiteSpace(this.NewPasswordSendTime) ? "NULL," : "'" + Utils.ReplaceChars(this.NewPasswordSendTime) + "',");
            query += "NewPasswordSentPhoneNo=" + (string.IsNullOrWhiteSpace(this.NewPasswordSentPhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(this.NewPasswordSentPhoneNo) + "',");
            query += "NewPasswordSentEMail=" + (string.IsNullOrWhiteSpace(this.NewPasswordSentEMail) ? "NULL," : "'" + Utils.ReplaceChars(this.NewPasswordSentEMail) + "',");
            query += "Question1=" + (string.IsNullOrWhiteSpace(this.Question1) ? "NULL," : "'" + Utils.ReplaceChars(this.Question1) + "',");
            query += "Question2=" + (string.IsNullOrWhiteSpace(this.Question2) ? "NULL," : "'" + Utils.ReplaceChars(this.Question2) + "',");
            query += "Question3=" + (string.IsNullOrWhiteSpace(this.Question3) ? "NULL," : "'" + Utils.ReplaceChars(this.Question3) + "',");
            query += "Answer1=" + (string.IsNullOrWhiteSpace(this.Answer1) ? "NULL," : "'" + Utils.ReplaceChars(this.Answer1) + "',");
            query += "Answer2=" + (string.IsNullOrWhiteSpace(this.Answer2) ? "NULL," : "'" + Utils.ReplaceChars(this.Answer2) + "',");
            // The final pair has no trailing comma, so the WHERE clause can follow it directly. A
            // column added after Answer3 must move this form and put a comma back on this line.
            query += "Answer3=" + (string.IsNullOrWhiteSpace(this.Answer3) ? "NULL" : "'" + Utils.ReplaceChars(this.Answer3) + "'");

            // Only PayrollNo is matched, not EmployerCode, so every row that shares this payroll
            // number, under any employer, receives the same values.
            query += " WHERE PayrollNo ='" + Utils.ReplaceChars(RefPayrollNo) + "'";

            // Returns ExecuteQuery's result unchanged. A RefPayrollNo that matches no row still
            // runs the UPDATE, which then changes nothing.
            return mDAL.ExecuteQuery(query, "SaveAsEdit", @"D:\XTREMES\_LantaBex.NET\LantaBex.Common.Data\PortalMembers.cs", 230);
        }
    }
}
