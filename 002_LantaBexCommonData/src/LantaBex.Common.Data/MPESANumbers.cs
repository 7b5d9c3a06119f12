/*
 * Maps rows of the Main.MPESANumbers table to objects and writes them back, with one class acting
 * as both the record and its data access. GetRecords builds a SELECT that joins each phone-number
 * row to its account relationship, member master record and account list entry, appends optional
 * equality filters, and turns every returned row into a new instance with NULLs replaced by empty
 * strings or zero. SaveAsNew and SaveAsEdit read the current instance's properties and build an
 * INSERT or an UPDATE. Both writes send every stored column, so an instance should be fully
 * populated, usually by GetRecords, before it is edited and saved. All statements run through the
 * DAL object passed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Instances hold one phone-number-to-account link plus member details joined in at read time.
    /// Blank or null text properties are written as SQL NULL, and a NULL read from the database
    /// comes back as an empty string, so null and empty are treated as the same value.
    /// </summary>
    public class MPESANumbers
    {
        /// <summary>
        /// Each public settable property from here to APP_ID matches a column of the same name that
        /// both save methods write back, except AccountNoSysCode. That one is read from the account
        /// list join and is never saved.
        /// </summary>
        public string ClassCode { get; set; }
        public string AccountNo { get; set; }
        public string AccountNoSysCode { get; set; }
        public string PhoneNo { get; set; }
        public string Activated { get; set; }
        public string MakeUser { get; set; }
        public string CheckUser { get; set; }
        public string MPESAPin { get; set; }
        public string LoginFlag { get; set; }
        public string AuthAction { get; set; }
        /// <summary>
        /// The only integer column among the saved ones; a NULL in the database is read as 0, and
        /// the saves always write it quoted rather than as NULL.
        /// </summary>
        public int LoginAttempts { get; set; }
        /// <summary>
        /// Read through CAST(... AS CHAR) in the query, so it arrives as database text rather than
        /// a date object, and is written back as that same text.
        /// </summary>
        public string AuthActionValidDate { get; set; }
        public string OTPFlag { get; set; }
        public string OTPAttempts { get; set; }
        public string RegisterType { get; set; }
        public string RegisterStatus { get; set; }
        public string RegisterStatusDate { get; set; }
        public string RegisterStatusDescription { get; set; }
        public string RegisterSuspendStartDate { get; set; }
        public string RegisterSuspendEndDate { get; set; }
        public string RegisterResponse { get; set; }
        public string RegisterResponseDescription { get; set; }
        public string RegisterOtherDetails { get; set; }
        public string RegisterMSISDNRecordHash { get; set; }
        public string RegisterAccountNoRecordHash { get; set; }
        public string UpdateStatus { get; set; }
        public string HasPinBeenChanged { get; set; }
        public string IsStaff { get; set; }
        /// <summary>
        /// On read, EmployerCode and PayrollNo come from the relationship table B, not from
        /// Main.MPESANumbers, but the saves write them into Main.MPESANumbers columns of the same
        /// names.
        /// </summary>
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string IsActive { get; set; }
        public string IMSI { get; set; }
        public string IMEI { get; set; }
        public string DenyMobileLoans { get; set; }
        public string whitelisted { get; set; }
        public string whitelisted_date { get; set; }
        public string whitelisted_reason { get; set; }
        public string APP_ID { get; set; }

        /// <summary>
        /// These five values can only be set inside this class, so only GetRecords fills them from
        /// the member master file and account row. Neither save writes them, so changes to member
        /// details or limits must be made elsewhere.
        /// </summary>
        public string MemberNo { get; private set; }
        public string IDNumber { get; private set; }
        public string FullNames { get; private set; }
        /// <summary>
        /// Defaults to 0 on a new instance, and a NULL column is also read as 0. A caller cannot
        /// tell "no limit stored" apart from a stored zero.
        /// </summary>
        public decimal MaxAllowedPerDayAmount { get; private set; } = 0.00m;
        public decimal MaxAllowedPerTransaction { get; private set; } = 0.00m;

        /// <summary>
        /// Leaves every property at its default, so all text properties start as null. Saving a
        /// fresh instance writes NULL for each text column and '0' for LoginAttempts.
        /// </summary>
        public MPESANumbers()
        {

        }

        /// <summary>
        /// Shortcut that filters by phone number only; a null or whitespace phoneNo adds no phone
        /// filter, so the fixed conditions alone decide which rows are returned.
        /// </summary>
        public List<MPESANumbers> GetRecords(DAL mDAL, string phoneNo)
        {
            // Passes null for every other filter, which GetRecords treats the same as an omitted
            // filter.
            return GetRecords(mDAL, phoneNo, null, null, null, null, null, null);
        }

        /// <summary>
        /// Each non-blank argument adds one equality condition joined by AND, so the filters narrow
        /// the result together. For example, phoneNo "  " with accountNo "A1" adds only the
        /// AccountNo clause. The imis_id argument is compared with the IMSI column, and memberno
        /// and idnumber filter on the joined member record.
        /// </summary>
        public List<MPESANumbers> GetRecords(DAL mDAL, string phoneNo, string accountNo, string activatedStatus, string app_id = null, string imis_id = null, string memberno = null, string idnumber = null) {
            string strSQLQuery = "";
            // The LEFT JOINs still drop unmatched rows, because the WHERE clause requires
            // B.PayrollNo to be non-null and, further down, requires A.PhoneNo to equal a column
            // of C. A phone row with no relationship or no matching member therefore never
            // appears. The trailing AND expects the bracketed phone condition appended next.
            strSQLQuery = "SELECT A.MaxAllowedPerDayAmount,A.MaxAllowedPerTransaction,A.ClassCode,A.AccountNo,D.sysCode AS AccountNoSysCode,A.PhoneNo,A.Activated,A.MakeUser,A.CheckUser,A.MPESAPin,A.LoginFlag,A.AuthAction,A.LoginAttempts,CAST(A.AuthActionValidDate AS CHAR) AS AuthActionValidDate,A.OTPFlag,A.OTPAttempts,A.RegisterType,A.RegisterStatus,A.RegisterStatusDate,A.RegisterStatusDescription,A.RegisterSuspendStartDate,A.RegisterSuspendEndDate,A.RegisterResponse,A.RegisterResponseDescription,A.RegisterOtherDetails,A.RegisterMSISDNRecordHash,A.RegisterAccountNoRecordHash,A.UpdateStatus,A.HasPinBeenChanged,A.IsStaff,B.EmployerCode,B.PayrollNo,A.IsActive,A.IMSI,A.IMEI,A.DenyMobileLoans,A.whitelisted,A.whitelisted_date,A.whitelisted_reason,A.APP_ID,C.MemberNo,CONCAT(C.Surname,' ',C.OtherNames) AS FullNames,C.IDNumber FROM Main.MPESANumbers A LEFT JOIN Main.MembersAccountsRelationships B ON A.ClassCode=B.ClassCode AND A.AccountNo=B.AccountNo LEFT JOIN Main.MembersMasterFile C ON B.EmployerCode=C.EmployerCode AND B.PayrollNo=C.PayrollNo LEFT JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.AccountNo=D.UserCode WHERE A.AccountNo IS NOT NULL AND B.PayrollNo IS NOT NULL AND ";
            strSQLQuery = strSQLQuery + "(";
            // This global flag chooses which member column the stored phone number must equal,
            // C.CellPhone or C.PhoneNo. The same table can return different rows depending on the
            // setting.
            if (Utils.bolIsSaccoIxberix)
            {
                // LENGTH(A.PhoneNo)>6 excludes short or placeholder numbers even when they match
                // the member record.
                strSQLQuery = strSQLQuery + "(A.PhoneNo=C.CellPhone AND LENGTH(A.PhoneNo)>6 )";
            }
            else
            {
                strSQLQuery = strSQLQuery + "(A.PhoneNo=C.PhoneNo  AND LENGTH(A.PhoneNo)>6 )";
            }
            // Closes the bracket opened before the branch; the phone condition is grouped so that
            // the AND clauses that follow apply to it as a whole.
            strSQLQuery = strSQLQuery + ")";
            // Only numbers whose first three characters are 254 are returned, so numbers stored in
            // any other form are invisible to every overload.
            strSQLQuery = strSQLQuery + " AND LEFT(A.PhoneNo,3)='254' ";
            // Each value passes through Utils.ReplaceChars before it is placed between single
            // quotes; the same pattern is used for every filter below and in both save methods.
            if (!Utils.StringIsNullOrWhiteSpace(phoneNo)) { strSQLQuery = strSQLQuery + " AND A.PhoneNo='" + Utils.ReplaceChars(phoneNo) + "' "; }
            if (!Utils.StringIsNullOrWhiteSpace(accountNo)) { strSQLQuery = strSQLQuery + " AND A.AccountNo='" + Utils.ReplaceChars(accountNo) + "' "; }
            if (!Utils.StringIsNullOrWhiteSpace(activatedStatus)) { strSQLQuery = strSQLQuery + " AND A.Activated='" + Utils.ReplaceChars(activatedStatus) + "' "; }
            if (!Utils.StringIsNullOrWhiteSpace(app_id)) { strSQLQuery = strSQLQuery + " AND A.APP_ID='" + Utils.ReplaceChars(app_id) + "' "; }
            if (!Utils.StringIsNullOrWhiteSpace(imis_id)) { strSQLQuery = strSQLQuery + " AND A.IMSI='" + Utils.ReplaceChars(imis_id) + "' "; }
            if (!Utils.StringIsNullOrWhiteSpace(memberno)) { strSQLQuery = strSQLQuery + " AND C.MemberNo='" + Utils.ReplaceChars(memberno) + "' "; }
            if (!Utils.StringIsNullOrWhiteSpace(idnumber)) { strSQLQuery = strSQLQuery + " AND C.IDNumber='" + Utils.ReplaceChars(idnumber) + "' "; }
            // Grouping on the phone number returns at most one row per number. If a number is
            // linked to several accounts or members, only one of them comes back, and the query
            // does not fix which one.
            strSQLQuery = strSQLQuery + " GROUP BY A.PhoneNo ";
            // The table exists only while the rows are mapped; the objects copy the values out, so
            // the list stays usable after the table is disposed.
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(strSQLQuery, "GetRecords"))
            {
                // Starts empty and is returned as is when nothing matches, so callers get an empty
                // list rather than null.
                List<MPESANumbers> tempList = new List<MPESANumbers>();
                foreach (DataRow dr in dtbl.Rows)
                {
                    MPESANumbers objMPESANumbers = new MPESANumbers();
                    // Every text column uses the same pattern: DBNull becomes an empty string
                    // before Convert.ToString, so no property read here is left null.
                    objMPESANumbers.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    objMPESANumbers.AccountNo = Convert.ToString(dr["AccountNo"] == DBNull.Value ? "" : dr["AccountNo"]);
                    objMPESANumbers.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
                    objMPESANumbers.Activated = Convert.ToString(dr["Activated"] == DBNull.Value ? "" : dr["Activated"]);
                    objMPESANumbers.MakeUser = Convert.ToString(dr["MakeUser"] == DBNull.Value ? "" : dr["MakeUser"]);
                    objMPESANumbers.CheckUser = Convert.ToString(dr["CheckUser"] == DBNull.Value ? "" : dr["CheckUser"]);
                    objMPESANumbers.MPESAPin = Convert.ToString(dr["MPESAPin"] == DBNull.Value ? "" : dr["MPESAPin"]);
                    objMPESANumbers.LoginFlag = Convert.ToString(dr["LoginFlag"] == DBNull.Value ? "" : dr["LoginFlag"]);
                    objMPESANumbers.AuthAction = Convert.ToString(dr["AuthAction"] == DBNull.Value ? "" : dr["AuthAction"]);
                    // DBNull is replaced by the string "0", which Convert.ToInt32 parses to 0.
                    // Other values must convert to an Int32, or the conversion throws and the
                    // whole call fails.
                    objMPESANumbers.LoginAttempts = Convert.ToInt32(dr["LoginAttempts"] == DBNull.Value ? "0" : dr["LoginAttempts"]);
                    objMPESANumbers.AuthActionValidDate = Convert.ToString(dr["AuthActionValidDate"] == DBNull.Value ? "" : dr["AuthActionValidDate"]);
                    objMPESANumbers.OTPFlag = Convert.ToString(dr["OTPFlag"] == DBNull.Value ? "" : dr["OTPFlag"]);
                    objMPESANumbers.OTPAttempts = Convert.ToString(dr["OTPAttempts"] == DBNull.Value ? "" : dr["OTPAttempts"]);
                    objMPESANumbers.RegisterType = Convert.ToString(dr["RegisterType"] == DBNull.Value ? "" : dr["RegisterType"]);
                    objMPESANumbers.RegisterStatus = Convert.ToString(dr["RegisterStatus"] == DBNull.Value ? "" : dr["RegisterStatus"]);
                    objMPESANumbers.RegisterStatusDate = Convert.ToString(dr["RegisterStatusDate"] == DBNull.Value ? "" : dr["RegisterStatusDate"]);
                    objMPESANumbers.RegisterStatusDescription = Convert.ToString(dr["RegisterStatusDescription"] == DBNull.Value ? "" : dr["RegisterStatusDescription"]);
                    objMPESANumbers.RegisterSuspendStartDate = Convert.ToString(dr["RegisterSuspendStartDate"] == DBNull.Value ? "" : dr["RegisterSuspendStartDate"]);
                    objMPESANumbers.RegisterSuspendEndDate = Convert.ToString(dr["RegisterSuspendEndDate"] == DBNull.Value ? "" : dr["RegisterSuspendEndDate"]);
                    objMPESANumbers.RegisterResponse = Convert.ToString(dr["RegisterResponse"] == DBNull.Value ? "" : dr["RegisterResponse"]);
                    objMPESANumbers.RegisterResponseDescription = Convert.ToString(dr["RegisterResponseDescription"] == DBNull.Value ? "" : dr["RegisterResponseDescription"]);
                    objMPESANumbers.RegisterOtherDetails = Convert.ToString(dr["RegisterOtherDetails"] == DBNull.Value ? "" : dr["RegisterOtherDetails"]);
                    objMPESANumbers.RegisterMSISDNRecordHash = Convert.ToString(dr["RegisterMSISDNRecordHash"] == DBNull.Value ? "" : dr["RegisterMSISDNRecordHash"]);
                    objMPESANumbers.RegisterAccountNoRecordHash = Convert.ToString(dr["RegisterAccountNoRecordHash"] == DBNull.Value ? "" : dr["RegisterAccountNoRecordHash"]);
                    objMPESANumbers.UpdateStatus = Convert.ToString(dr["UpdateStatus"] == DBNull.Value ? "" : dr["UpdateStatus"]);
                    objMPESANumbers.HasPinBeenChanged = Convert.ToString(dr["HasPinBeenChanged"] == DBNull.Value ? "" : dr["HasPinBeenChanged"]);
                    objMPESANumbers.IsStaff = Convert.ToString(dr["IsStaff"] == DBNull.Value ? "" : dr["IsStaff"]);
                    objMPESANumbers.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    objMPESANumbers.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                    objMPESANumbers.IsActive = Convert.ToString(dr["IsActive"] == DBNull.Value ? "" : dr["IsActive"]);
                    objMPESANumbers.IMSI = Convert.ToString(dr["IMSI"] == DBNull.Value ? "" : dr["IMSI"]);
                    objMPESANumbers.IMEI = Convert.ToString(dr["IMEI"] == DBNull.Value ? "" : dr["IMEI"]);
                    objMPESANumbers.DenyMobileLoans = Convert.ToString(dr["DenyMobileLoans"] == DBNull.Value ? "" : dr["DenyMobileLoans"]);
                    objMPESANumbers.whitelisted = Convert.ToString(dr["whitelisted"] == DBNull.Value ? "" : dr["whitelisted"]);
                    objMPESANumbers.whitelisted_date = Convert.ToString(dr["whitelisted_date"] == DBNull.Value ? "" : dr["whitelisted_date"]);
                    objMPESANumbers.whitelisted_reason = Convert.ToString(dr["whitelisted_reason"] == DBNull.Value ? "" : dr["whitelisted_reason"]);
                    objMPESANumbers.APP_ID = Convert.ToString(dr["APP_ID"] == DBNull.Value ? "" : dr["APP_ID"]);
                    // These three come from the member master join and are the only properties
                    // filled from table C; they can be set here because the code is inside the
                    // class.
                    objMPESANumbers.MemberNo = Convert.ToString(dr["MemberNo"] == DBNull.Value ? "" : dr["MemberNo"]);
                    objMPESANumbers.FullNames = Convert.ToString(dr["FullNames"] == DBNull.Value ? "" : dr["FullNames"]);
                    objMPESANumbers.IDNumber = Convert.ToString(dr["IDNumber"] == DBNull.Value ? "" : dr["IDNumber"]);
                    // Taken from D.sysCode in the account list join; an account with no match in
                    // that list yields an empty string.
                    objMPESANumbers.AccountNoSysCode = Convert.ToString(dr["AccountNoSysCode"] == DBNull.Value ? "" : dr["AccountNoSysCode"]);
                    // As with LoginAttempts, DBNull becomes "0" and then 0m; a value that cannot
                    // convert to decimal throws and aborts the read.
                    objMPESANumbers.MaxAllowedPerDayAmount = Convert.ToDecimal(dr["MaxAllowedPerDayAmount"] == DBNull.Value ? "0" : dr["MaxAllowedPerDayAmount"]);
                    objMPESANumbers.MaxAllowedPerTransaction = Convert.ToDecimal(dr["MaxAllowedPerTransaction"] == DBNull.Value ? "0" : dr["MaxAllowedPerTransaction"]);
                    tempList.Add(objMPESANumbers);
                }
                return tempList;
            }
        }
        /// <summary>
        /// Inserts a new row built from every saved property of this instance, in the column order
        /// listed in the statement, and returns whatever mDAL.ExecuteQuery returns. MemberNo,
        /// IDNumber, FullNames, the two limits and AccountNoSysCode are not inserted.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // The VALUES list must keep the same order and count as the column list; adding a
            // column means adding it in both places at matching positions. Whitespace-only text is
            // treated like null and stored as NULL.
            string SQLQry = "INSERT INTO Main.MPESANumbers(" +
                "ClassCode,"+
                "AccountNo,"+
                "PhoneNo,"+
                "Activated,"+
                "MakeUser,"+
                "CheckUser,"+
                "MPESAPin,"+
                "LoginFlag,"+
                "AuthAction,"+
                "LoginAttempts,"+
                "AuthActionValidDate,"+
                "OTPFlag,"+
                "OTPAttempts,"+
                "RegisterType,"+
                "RegisterStatus,"+
                "RegisterStatusDate,"+
                "RegisterStatusDescription,"+
                "RegisterSuspendStartDate,"+
                "RegisterSuspendEndDate,"+
                "RegisterResponse,"+
                "RegisterResponseDescription,"+
                "RegisterOtherDetails,"+
                "RegisterMSISDNRecordHash,"+
                "RegisterAccountNoRecordHash,"+
                "UpdateStatus,"+
                "HasPinBeenChanged,"+
                "IsStaff,"+
                "EmployerCode,"+
                "PayrollNo,"+
                "IsActive,"+
                "IMSI,"+
                "IMEI,"+
                "DenyMobileLoans,"+
                "whitelisted,"+
                "whitelisted_date,"+
                "whitelisted_reason,"+
                "APP_ID" +
            ")" +
            "VALUES(" +
            (string.IsNullOrWhiteSpace(this.ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(this.ClassCode) + "',") +
            (string.IsNullOrWhiteSpace(this.AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(this.AccountNo) + "',") +
            (string.IsNullOrWhiteSpace(this.PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PhoneNo) + "',") +
            (string.IsNullOrWhiteSpace(this.Activated) ? "NULL," : "'" + Utils.ReplaceChars(this.Activated) + "',") +
            (string.IsNullOrWhiteSpace(this.MakeUser) ? "NULL," : "'" + Utils.ReplaceChars(this.MakeUser) + "',") +
            (string.IsNullOrWhiteSpace(this.CheckUser) ? "NULL," : "'" + Utils.ReplaceChars(this.CheckUser) + "',") +
            (string.IsNullOrWhiteSpace(this.MPESAPin) ? "NULL," : "'" + Utils.ReplaceChars(this.MPESAPin) + "',") +
            (string.IsNullOrWhiteSpace(this.LoginFlag) ? "NULL," : "'" + Utils.ReplaceChars(this.LoginFlag) + "',") +
            (string.IsNullOrWhiteSpace(this.AuthAction) ? "NULL," : "'" + Utils.ReplaceChars(this.AuthAction) + "',") +
            "'" + this.LoginAttempts.ToString() + "'," +
            (string.IsNullOrWhiteSpace(this.AuthActionValidDate) ? "NULL," : "'" + Utils.ReplaceChars(this.AuthActionValidDate) + "',") +
            (string.IsNullOrWhiteSpace(this.OTPFlag) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPFlag) + "',") +
            (string.IsNullOrWhiteSpace(this.OTPAttempts) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPAttempts) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterType) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterType) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterStatus) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterStatus) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterStatusDate) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterStatusDate) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterStatusDescription) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterStatusDescription) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterSuspendStartDate) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterSuspendStartDate) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterSuspendEndDate) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterSuspendEndDate) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterResponse) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterResponse) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterResponseDescription) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterResponseDescription) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterOtherDetails) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterOtherDetails) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterMSISDNRecordHash) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterMSISDNRecordHash) + "',") +
            (string.IsNullOrWhiteSpace(this.RegisterAccountNoRecordHash) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterAccountNoRecordHash) + "',") +
            (string.IsNullOrWhiteSpace(this.UpdateStatus) ? "NULL," : "'" + Utils.ReplaceChars(this.UpdateStatus) + "',") +
            (string.IsNullOrWhiteSpace(this.HasPinBeenChanged) ? "NULL," : "'" + Utils.ReplaceChars(this.HasPinBeenChanged) + "',") +
            (string.IsNullOrWhiteSpace(this.IsStaff) ? "NULL," : "'" + Utils.ReplaceChars(this.IsStaff) + "',") +
            (string.IsNullOrWhiteSpace(this.EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(this.EmployerCode) + "',") +
            (string.IsNullOrWhiteSpace(this.PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PayrollNo) + "',") +
            (string.IsNullOrWhiteSpace(this.IsActive) ? "NULL," : "'" + Utils.ReplaceChars(this.IsActive) + "',") +
            (string.IsNullOrWhiteSpace(this.IMSI) ? "NULL," : "'" + Utils.ReplaceChars(this.IMSI) + "',") +
            (string.IsNullOrWhiteSpace(this.IMEI) ? "NULL," : "'" + Utils.ReplaceChars(this.IMEI) + "',") +
            (string.IsNullOrWhiteSpace(this.DenyMobileLoans) ? "NULL," : "'" + Utils.ReplaceChars(this.DenyMobileLoans) + "',") +
            (string.IsNullOrWhiteSpace(this.whitelisted) ? "NULL," : "'" + Utils.ReplaceChars(this.whitelisted) + "',") +
            (string.IsNullOrWhiteSpace(this.whitelisted_date) ? "NULL," : "'" + Utils.ReplaceChars(this.whitelisted_date) + "',") +
            (string.IsNullOrWhiteSpace(this.whitelisted_reason) ? "NULL," : "'" + Utils.ReplaceChars(this.whitelisted_reason) + "',") +
            (string.IsNullOrWhiteSpace(this.APP_ID) ? "NULL)" : "'" + Utils.ReplaceChars(this.APP_ID) + "')");
            // No check is made before inserting, so a duplicate is only refused if the database
            // itself rejects it.
            return mDAL.ExecuteQuery(SQLQry);
        }
        /// <summary>
        /// Overwrites every saved column of each row whose AccountNo equals RefAccountNo. If one
        /// account has several phone rows, all of them receive this instance's values, including
        /// PhoneNo. Because the filter is the supplied reference and not this.AccountNo, the
        /// account number itself can be changed by setting AccountNo to the new value and passing
        /// the old one here.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefAccountNo)
        {
            // Every column in the SET list is written unconditionally; a property left null or
            // blank sets its column to NULL. An object that was only partly filled therefore
            // clears the columns it did not set.
            string SQLQry = " UPDATE Main.MPESANumbers SET ";
            SQLQry = SQLQry + "ClassCode=" + (string.IsNullOrWhiteSpace(this.ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(this.ClassCode) + "',");
            SQLQry = SQLQry + "AccountNo=" + (string.IsNullOrWhiteSpace(this.AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(this.AccountNo) + "',");
            SQLQry = SQLQry + "PhoneNo=" + (string.IsNullOrWhiteSpace(this.PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PhoneNo) + "',");
            SQLQry = SQLQry + "Activated=" + (string.IsNullOrWhiteSpace(this.Activated) ? "NULL," : "'" + Utils.ReplaceChars(this.Activated) + "',");
            SQLQry = SQLQry + "MakeUser=" + (string.IsNullOrWhiteSpace(this.MakeUser) ? "NULL," : "'" + Utils.ReplaceChars(this.MakeUser) + "',");
            SQLQry = SQLQry + "CheckUser=" + (string.IsNullOrWhiteSpace(this.CheckUser) ? "NULL," : "'" + Utils.ReplaceChars(this.CheckUser) + "',");
            SQLQry = SQLQry + "MPESAPin=" + (string.IsNullOrWhiteSpace(this.MPESAPin) ? "NULL," : "'" + Utils.ReplaceChars(this.MPESAPin) + "',");
            SQLQry = SQLQry + "LoginFlag=" + (string.IsNullOrWhiteSpace(this.LoginFlag) ? "NULL," : "'" + Utils.ReplaceChars(this.LoginFlag) + "',");
            SQLQry = SQLQry + "AuthAction=" + (string.IsNullOrWhiteSpace(this.AuthAction) ? "NULL," : "'" + Utils.ReplaceChars(this.AuthAction) + "',");
            // Always written, even when unchanged, and quoted like text; with a default instance
            // this resets the stored count to '0'.
            SQLQry = SQLQry + "LoginAttempts='" + this.LoginAttempts.ToString() + "',";
            SQLQry = SQLQry + "AuthActionValidDate=" + (string.IsNullOrWhiteSpace(this.AuthActionValidDate) ? "NULL," : "'" + Utils.ReplaceChars(this.AuthActionValidDate) + "',");
            SQLQry = SQLQry + "OTPFlag=" + (string.IsNullOrWhiteSpace(this.OTPFlag) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPFlag) + "',");
            SQLQry = SQLQry + "OTPAttempts=" + (string.IsNullOrWhiteSpace(this.OTPAttempts) ? "NULL," : "'" + Utils.ReplaceChars(this.OTPAttempts) + "',");
            SQLQry = SQLQry + "RegisterType=" + (string.IsNullOrWhiteSpace(this.RegisterType) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterType) + "',");
            SQLQry = SQLQry + "RegisterStatus=" + (string.IsNullOrWhiteSpace(this.RegisterStatus) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterStatus) + "',");
            SQLQry = SQLQry + "RegisterStatusDate=" + (string.IsNullOrWhiteSpace(this.RegisterStatusDate) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterStatusDate) + "',");
            SQLQry = SQLQry + "RegisterStatusDescription=" + (string.IsNullOrWhiteSpace(this.RegisterStatusDescription) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterStatusDescription) + "',");
            SQLQry = SQLQry + "RegisterSuspendStartDate=" + (string.IsNullOrWhiteSpace(this.RegisterSuspendStartDate) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterSuspendStartDate) + "',");
            SQLQry = SQLQry + "RegisterSuspendEndDate=" + (string.IsNullOrWhiteSpace(this.RegisterSuspendEndDate) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterSuspendEndDate) + "',");
            SQLQry = SQLQry + "RegisterResponse=" + (string.IsNullOrWhiteSpace(this.RegisterResponse) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterResponse) + "',");
            SQLQry = SQLQry + "RegisterResponseDescription=" + (string.IsNullOrWhiteSpace(this.RegisterResponseDescription) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterResponseDescription) + "',");
            SQLQry = SQLQry + "RegisterOtherDetails=" + (string.IsNullOrWhiteSpace(this.RegisterOtherDetails) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterOtherDetails) + "',");
            SQLQry = SQLQry + "RegisterMSISDNRecordHash=" + (string.IsNullOrWhiteSpace(this.RegisterMSISDNRecordHash) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterMSISDNRecordHash) + "',");
            SQLQry = SQLQry + "RegisterAccountNoRecordHash=" + (string.IsNullOrWhiteSpace(this.RegisterAccountNoRecordHash) ? "NULL," : "'" + Utils.ReplaceChars(this.RegisterAccountNoRecordHash) + "',");
            SQLQry = SQLQry + "UpdateStatus=" + (string.IsNullOrWhiteSpace(this.UpdateStatus) ? "NULL," : "'" + Utils.ReplaceChars(this.UpdateStatus) + "',");
            SQLQry = SQLQry + "HasPinBeenChanged=" + (string.IsNullOrWhiteSpace(this.HasPinBeenChanged) ? "NULL," : "'" + Utils.ReplaceChars(this.HasPinBeenChanged) + "',");
            SQLQry = SQLQry + "IsStaff=" + (string.IsNullOrWhiteSpace(this.IsStaff) ? "NULL," : "'" + Utils.ReplaceChars(this.IsStaff) + "',");
            SQLQry = SQLQry + "EmployerCode=" + (string.IsNullOrWhiteSpace(this.EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(this.EmployerCode) + "',");
            SQLQry = SQLQry + "PayrollNo=" + (string.IsNullOrWhiteSpace(this.PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PayrollNo) + "',");
            SQLQry = SQLQry + "IsActive=" + (string.IsNullOrWhiteSpace(this.IsActive) ? "NULL," : "'" + Utils.ReplaceChars(this.IsActive) + "',");
            SQLQry = SQLQry + "IMSI=" + (string.IsNullOrWhiteSpace(this.IMSI) ? "NULL," : "'" + Utils.ReplaceChars(this.IMSI) + "',");
            SQLQry = SQLQry + "IMEI=" + (string.IsNullOrWhiteSpace(this.IMEI) ? "NULL," : "'" + Utils.ReplaceChars(this.IMEI) + "',");
            SQLQry = SQLQry + "DenyMobileLoans=" + (string.IsNullOrWhiteSpace(this.DenyMobileLoans) ? "NULL," : "'" + Utils.ReplaceChars(this.DenyMobileLoans) + "',");
            SQLQry = SQLQry + "whitelisted=" + (string.IsNullOrWhiteSpace(this.whitelisted) ? "NULL," : "'" + Utils.ReplaceChars(this.whitelisted) + "',");
            SQLQry = SQLQry + "whitelisted_date=" + (string.IsNullOrWhiteSpace(this.whitelisted_date) ? "NULL," : "'" + Utils.ReplaceChars(this.whitelisted_date) + "',");
            SQLQry = SQLQry + "whitelisted_reason=" + (string.IsNullOrWhiteSpace(this.whitelisted_reason) ? "NULL," : "'" + Utils.ReplaceChars(this.whitelisted_reason) + "',");
            // The last assignment has no trailing comma, because the WHERE clause follows
            // directly; a new column added after it must move the comma.
            SQLQry = SQLQry + "APP_ID=" + (string.IsNullOrWhiteSpace(this.APP_ID) ? "NULL" : "'" + Utils.ReplaceChars(this.APP_ID) + "'");
            // RefAccountNo goes through Utils.ReplaceChars like the other values; the match is on
            // AccountNo alone, with no ClassCode or PhoneNo condition.
            SQLQry = SQLQry + " WHERE AccountNo ='" + Utils.ReplaceChars(RefAccountNo) + "'";
            // Returns whatever mDAL.ExecuteQuery reports for the UPDATE; nothing here checks
            // whether any row matched.
            return mDAL.ExecuteQuery(SQLQry);
        }
    }
}
