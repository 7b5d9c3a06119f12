/*
 * Checks logins, privileges and password changes for three kinds of account: staff rows in
 * Main.UManUsers (and Payroll.UManUsers), members in Main.MembersMasterFile, and external users in
 * Main.ExternalUsers. Each method builds SQL text from its arguments, runs it through the shared
 * DAL, and in most cases treats any returned row as success. Validate methods reject blank or
 * badly sized input first, strip spaces, then query. The Change*Password methods call the matching
 * Validate method and only write when it succeeds, while the Process*PasswordRequest methods store
 * the MD5 of a generated password and then queue or send it. All of them write through the same
 * DAL and audit log.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    /// <summary>
    /// Holds no state beyond what the constructor stores, so one instance can serve many checks
    /// against the same DAL and module code.
    /// </summary>
    public class UserManager
    {
        /// <summary>
        /// Clock source whose DateTimeStampInMySQLFormat stamps the EMailOut rows queued by the
        /// staff and external-user password resets.
        /// </summary>
        ServerDateTime _serverDateTime;
        /// <summary>
        /// Data access object shared by every query, update and transaction here;
        /// ChangeStaffPassword and the other change methods call BeginTrans and CommitTrans on it.
        /// </summary>
        DAL _mDAL;
        /// <summary>
        /// Module code that scopes the privilege checks, CheckUserCredentials and
        /// ProcessStaffPasswordRequest to UManUsers rows whose ModuleName equals it;
        /// ValidateStaffLogin takes its module as an argument instead.
        /// </summary>
        string ClassCode = string.Empty;

        /// <summary>
        /// Stores the DAL, module code and clock without checking them; a null DAL only fails
        /// later, at the first query.
        /// </summary>
        public UserManager(DAL _mDAL, string _ClassCode, ServerDateTime serverDateTime)
        {
            this.ClassCode = _ClassCode;
            this._serverDateTime = serverDateTime;
            this._mDAL = _mDAL;
        }

        public void TrackLogin(string StaffUserName, string MemberNo, string ExternalUserID, string ClientIP,
                                        string SessionID, string LoginSource)
        {

        }

        /// <summary>
        /// Privilege check that needs no password. A blank user name or privilege returns false,
        /// and "root" returns true without touching the database. Any other user needs at least one
        /// row where their UManUsers group, within module ClassCode, owns the named privilege in
        /// UManPrivileges. For example, user "jdoe" in group "TELLERS" passes for "PostCash" only
        /// if UManPrivileges has GroupName "TELLERS", ModuleName equal to ClassCode and Privilege
        /// "PostCash".
        /// </summary>
        public bool UserHasPrivilege(string userName, string userPrivilege)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(userPrivilege))
            {
                return false;
            }

            if (Utils.EqualsIgnoreCase(userName, "root"))//Root doesnt go through the ordinary privilege test
            {
                return true;
            }

            // The join ties A.UserGroup to B.GroupName and also matches ModuleName on both sides.
            // A group that holds the privilege only under another module therefore yields no row.
            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable("SELECT A.UserName,B.Privilege FROM Main.UManUsers A, Main.UManPrivileges B WHERE A.UserName='" + Utils.ReplaceChars(userName) + "' AND A.UserGroup=B.GroupName AND A.ModuleName=B.ModuleName AND A.ModuleName='" + Utils.ReplaceChars(ClassCode) + "' AND B.Privilege='" + Utils.ReplaceChars(userPrivilege) + "'"))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Overload that also checks the password. PasswordInMD5 is compared as-is with the stored
        /// UserPassword column, so the caller must pass exactly the stored hash text. Unlike the
        /// two-argument overload, root is not let through unchecked: root still needs a matching
        /// password row in module ClassCode, but no privilege row.
        /// </summary>
        public bool UserHasPrivilege(string UserName, string PasswordInMD5, string UserPrivilege)
        {
            if (string.IsNullOrWhiteSpace(UserName))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(UserPrivilege))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(PasswordInMD5))
            {
                return false;
            }

            string SQLCommand = "";

            // Both sides go through ToLower, so "Root" and "ROOT" take the root branch too. The
            // UserName value still goes into the query unchanged.
            if (UserName.ToLower() == "root".ToLower())//Root doesnt go through the ordinary privilege test
            {
                // The root query selects only from UManUsers, so UManPrivileges plays no part for
                // root.
                SQLCommand = "SELECT A.UserName FROM Main.UManUsers A WHERE A.UserName='" + Utils.ReplaceChars(UserName) + "' AND A.UserPassword='" + Utils.ReplaceChars(PasswordInMD5) + "' AND A.ModuleName='" + Utils.ReplaceChars(ClassCode) + "'";
            }
            else
            {
                SQLCommand = "SELECT B.Privilege FROM Main.UManUsers A,Main.UManPrivileges B WHERE A.UserName='" + Utils.ReplaceChars(UserName) + "' AND A.UserPassword='" + Utils.ReplaceChars(PasswordInMD5) +
                                    "' AND A.UserGroup=B.GroupName AND A.ModuleName=B.ModuleName AND A.ModuleName='" + Utils.ReplaceChars(ClassCode) + "' AND B.Privilege='" + Utils.ReplaceChars(UserPrivilege) + "'";
            }

            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable(SQLCommand))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Salted overload. The database computes MD5 of the stored UserPassword with the salt
        /// appended and compares it with saltedPasswordInMD5. The caller must build its value the
        /// same way: if the stored text is "abc" and the salt is "x1", it must send MD5("abcx1").
        /// All four arguments must be non-blank. Root again needs only the credentials to match
        /// within module ClassCode.
        /// </summary>
        public bool UserHasPrivilege(string userName, string saltedPasswordInMD5, string salt, string userPrivilege)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(userPrivilege))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(saltedPasswordInMD5))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(salt))
            {
                return false;
            }

            string SQLCommand = "";

            if (userName.ToLower() == "root".ToLower())//Root doesnt go through the ordinary privilege test
            {
                SQLCommand = "SELECT A.UserName FROM Main.UManUsers A WHERE A.UserName='" + Utils.ReplaceChars(userName) + "' AND MD5(CONCAT(A.UserPassword,'" + Utils.ReplaceChars(salt) + "'))='" + Utils.ReplaceChars(saltedPasswordInMD5) + "' AND A.ModuleName='" + Utils.ReplaceChars(ClassCode) + "'";
            }
            else
            {
                SQLCommand = "SELECT B.Privilege FROM Main.UManUsers A,Main.UManPrivileges B WHERE A.UserName='" + Utils.ReplaceChars(userName) + "' AND MD5(CONCAT(A.UserPassword,'" + Utils.ReplaceChars(salt) + "'))='" + Utils.ReplaceChars(saltedPasswordInMD5) +
                                    "'  AND A.UserGroup=B.GroupName AND A.ModuleName=B.ModuleName AND A.ModuleName='" + Utils.ReplaceChars(ClassCode) + "' AND B.Privilege='" + Utils.ReplaceChars(userPrivilege) + "'";
            }

            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable(SQLCommand))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true when the member number has a row in Main.DirectorsAndStaff with Category
        /// 'MANAGERS'. A blank member number returns false with no query.
        /// </summary>
        public bool UserIsManager(string MemberNo)
        {
            if (string.IsNullOrWhiteSpace(MemberNo))
            {
                return false;
            }

            string SQLCommand = "";

            SQLCommand = "SELECT MemberNo FROM Main.DirectorsAndStaff WHERE MemberNo='" + Utils.ReplaceChars(MemberNo) + "' AND Category='MANAGERS' AND MemberNo IS NOT NULL";

            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable(SQLCommand))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Checks a staff user name and salted hash in module ClassCode without looking at status,
        /// branch or privileges. The name must be 3 to 15 characters long. That length is measured
        /// before spaces are removed, so "a b c" (5 characters) passes and is then looked up as
        /// "abc".
        /// </summary>
        public bool CheckUserCredentials(string UserName, string SaltedPasswordInMD5, string Salt)
        {
            if (string.IsNullOrWhiteSpace(UserName))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(SaltedPasswordInMD5))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(Salt))
            {
                return false;
            }
            if (UserName.Length < 3)
            {
                return false;
            }

            if (UserName.Length > 15)
            {
                return false;
            }

            // Spaces are removed only after the length checks. A 16-character name is rejected
            // even if removing its spaces would bring it under 15.
            UserName = UserName.Replace(" ", "");
            SaltedPasswordInMD5 = SaltedPasswordInMD5.Replace(" ", "");
            Salt = Salt.Replace(" ", "");
            // Trim runs after the spaces are gone, so it only strips other leading or trailing
            // whitespace such as tabs.
            UserName = UserName.Trim();

            string SQLCommand = "";

            // Same salted MD5 comparison as the four-argument UserHasPrivilege:
            // MD5(CONCAT(UserPassword, salt)) must equal the caller's value. Any returned row
            // counts as success.
            SQLCommand = "SELECT A.UserName FROM Main.UManUsers A,Main.UManPrivileges B WHERE A.UserName='" + Utils.ReplaceChars(UserName) + "' AND MD5(CONCAT(A.UserPassword,'" + Utils.ReplaceChars(Salt) + "'))='" + Utils.ReplaceChars(SaltedPasswordInMD5) +
                    "' AND A.ModuleName='" + Utils.ReplaceChars(ClassCode) + "'";

            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable(SQLCommand))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Staff login against the module passed in ModuleName rather than ClassCode. Each
        /// rejection sets FailReason to a message fit to show the user. After the credentials
        /// match, root succeeds at once; other users must then pass the branch check (unless
        /// IgnoreBranchCode is set) and must not be disabled.
        /// </summary>
        public bool ValidateStaffLogin(string UserName, string PasswordWithSalt, string Salt, string BranchCode, string ModuleName, out string FailReason, bool IgnoreBranchCode = false)
        {
            if (string.IsNullOrWhiteSpace(UserName))
            {
                FailReason = "Invalid UserName";
                return false;
            }
            if (string.IsNullOrWhiteSpace(PasswordWithSalt))
            {
                FailReason = "Invalid Password";
                return false;
            }
            if (string.IsNullOrWhiteSpace(Salt))
            {
                FailReason = "Invalid Password";
                return false;
            }
            // A blank branch is allowed only when the caller asks to ignore branches. Otherwise
            // the check at 278 would compare against an empty code.
            if (string.IsNullOrWhiteSpace(BranchCode) && !IgnoreBranchCode)
            {
                FailReason = "Invalid Branch";
                return false;
            }
            if (string.IsNullOrWhiteSpace(ModuleName))
            {
                FailReason = "Invalid Login Module";
                return false;
            }
            if (UserName.Length < 3)
            {
                FailReason = "Username too short";
                return false;
            }

            if (UserName.Length > 15)
            {
                FailReason = "Username too long";
                return false;
            }

            UserName = UserName.Replace(" ", "");
            PasswordWithSalt = PasswordWithSalt.Replace(" ", "");
            // Salt is already known to be non-blank here, so this only removes its spaces.
            Salt = Utils.ToStringNullSafe(Salt).Replace(" ", "");
            UserName = UserName.Trim();

            string SQLCommand = "";

            // A global setting picks the password scheme. In SHA mode the database computes SHA2
            // over PasswordWithSalt with length 512 and compares it with UserPassword, so the
            // stored column must hold that hash and Salt is not used in the query. In the other
            // mode the stored value plus Salt is hashed with MD5, as in CheckUserCredentials.
            if (GlobalVariables.saccoSetting.UseShaAndMd5ForPassword)
            {
                SQLCommand = "SELECT UserStatus,UserName,UserPassword,ModuleName,BranchCode FROM Main.UManUsers WHERE UserName='" + Utils.ReplaceChars(UserName) + "' AND SHA2('" + Utils.ReplaceChars(PasswordWithSalt) +
                    "',512)=UserPassword AND ModuleName='" + Utils.ReplaceChars(ModuleName) + "'";
            }
            else
            {
                SQLCommand = "SELECT UserStatus,UserName,UserPassword,ModuleName,BranchCode FROM Main.UManUsers WHERE UserName='" + Utils.ReplaceChars(UserName) + "' AND MD5(CONCAT(UserPassword,'" + Utils.ReplaceChars(Salt) +
                    "'))='" + Utils.ReplaceChars(PasswordWithSalt) + "' AND ModuleName='" + Utils.ReplaceChars(ModuleName) + "'";
            }


            // Set before the query so the no-row path at 295 returns this message without
            // assigning it again.
            FailReason = "Invalid User Name or password";

            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable(SQLCommand))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    DataRow dr = _DataTable.Rows[0];

                    // Root returns here, after its password matched but before the branch and
                    // status checks, so a disabled root row or any branch still logs in.
                    if (UserName.ToLower() == "root".ToLower())//Root doesnt go through the ordinary privilege test
                    {
                        return true;
                    }

                    if (!IgnoreBranchCode)
                    {
                        // The branch codes are compared case-insensitively. On a mismatch the
                        // message includes the user's own branch code and that branch's name,
                        // looked up through Branches.GetRecords.
                        if (dr["BranchCode"].ToString().ToLower() != BranchCode.ToLower())
                        {
                            FailReason = "The selected branch does'nt match your branch " + Environment.NewLine + dr["BranchCode"].ToString() + " : " +
                                new Branches().GetRecords(_mDAL, dr["BranchCode"].ToString()).SingleOrDefault().BranchName;
                            return false;
                        }
                    }

                    // Only a status that reads "FALSE" after trimming and upper-casing blocks the
                    // login. Any other value counts as enabled, including "0" or a NULL column
                    // (DBNull.ToString gives "").
                    if (dr["UserStatus"].ToString().ToUpper().Trim() == "false".ToUpper().Trim())
                    {
                        FailReason = "User Account Disabled";
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Payroll-module login against Payroll.UManUsers. It uses only the salted MD5 scheme, with
        /// no module, branch or SHA option. Length rules, space stripping, the root shortcut and
        /// the UserStatus "false" test match ValidateStaffLogin.
        /// </summary>
        public bool ValidatePayrollLogin(string UserName, string PasswordWithSalt, string Salt, out string FailReason)
        {
            if (string.IsNullOrWhiteSpace(UserName))
            {
                FailReason = "Invalid UserName";
                return false;
            }
            if (string.IsNullOrWhiteSpace(PasswordWithSalt))
            {
                FailReason = "Invalid Password";
                return false;
            }
            if (string.IsNullOrWhiteSpace(Salt))
            {
                FailReason = "Invalid Password";
                return false;
            }

            if (UserName.Length < 3)
            {
                FailReason = "Username too short";
                return false;
            }

            if (UserName.Length > 15)
            {
                FailReason = "Username too long";
                return false;
            }

            UserName = UserName.Replace(" ", "");
            PasswordWithSalt = PasswordWithSalt.Replace(" ", "");
            Salt = Salt.Replace(" ", "");
            UserName = UserName.Trim();

            string SQLCommand = "SELECT UserStatus,UserName,UserPassword FROM Payroll.UManUsers WHERE UserName='" + Utils.ReplaceChars(UserName) + "' AND MD5(CONCAT(UserPassword,'" + Utils.ReplaceChars(Salt) + "'))='" + Utils.ReplaceChars(PasswordWithSalt) + "'";

            FailReason = "Invalid User Name or password";

            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable(SQLCommand))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    DataRow dr = _DataTable.Rows[0];

                    if (UserName.ToLower() == "root".ToLower())//Root doesnt go through the ordinary privilege test
                    {
                        return true;
                    }

                    if (dr["UserStatus"].ToString().ToUpper().Trim() == "false".ToUpper().Trim())
                    {
                        FailReason = "User Account Disabled";
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Member web login. LoginUsing picks how SearchValue is read. For "payrollno" the payroll
        /// number is first resolved to one EmployerCode/PayrollNo pair, tried exactly and then by
        /// partial match. Any other LoginUsing value passes SearchValue straight to
        /// SaccoMember.ValidateWebMember, which fills saccomember and FailReason. saccomember stays
        /// null on the early rejections.
        /// </summary>
        public bool ValidateMemberLogin(string LoginUsing, string EmployerCode,
                                string SearchValue, string PasswordWithSalt, string Salt, out SaccoMember saccomember, out string FailReason)
        {
            saccomember = null;

            if (string.IsNullOrWhiteSpace(LoginUsing))
            {
                FailReason = "Invalid Login Credentials";
                return false;
            }
            if (string.IsNullOrWhiteSpace(PasswordWithSalt))
            {
                FailReason = "Invalid Password";
                return false;
            }
            if (string.IsNullOrWhiteSpace(Salt))
            {
                FailReason = "Invalid Password";
                return false;
            }
            if (string.IsNullOrWhiteSpace(SearchValue))
            {
                FailReason = "Invalid Search Value";
                return false;
            }
            if (SearchValue.Length < 1)
            {
                FailReason = "Search Value too short";
                return false;
            }
            // The 15-character limit applies before Trim, so surrounding spaces count toward it.
            if (SearchValue.Length > 15)
            {
                FailReason = "Search Value too long";
                return false;
            }

            // SearchValue is only trimmed, while the password, salt and LoginUsing lose every
            // space. Inner spaces in a payroll number are therefore kept.
            SearchValue = SearchValue.Trim();
            PasswordWithSalt = PasswordWithSalt.Replace(" ", "");
            Salt = Salt.Replace(" ", "");
            LoginUsing = LoginUsing.Replace(" ", "");

            // Exact payroll match tried first, only when an employer code is given. If it finds
            // zero or several rows, control falls through to the partial-match search below
            // instead of failing.
            if (Utils.EqualsIgnoreCase(LoginUsing, "payrollno") && !Utils.StringIsNullOrWhiteSpace(EmployerCode))
            {
                using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable("SELECT EmployerCode,PayrollNo FROM Main.MembersMasterFile A WHERE PayrollNo = '" + Utils.ReplaceChars(SearchValue) + "' " +
                            (Utils.StringIsNullOrWhiteSpace(EmployerCode) ? "" : " AND A.EmployerCode='" + Utils.ReplaceChars(EmployerCode) + "'") +
                            " AND EmployerCode IS NOT NULL AND PayrollNo IS NOT NULL AND LENGTH(TRIM(PayrollNo))<>0"))
                {
                    // Exactly one row means the payroll number is unambiguous for that employer,
                    // so its stored EmployerCode and PayrollNo are used for validation.
                    if (_DataTable.Rows.Count == 1)
                    {
                        DataRow dr = _DataTable.Rows[0];
                        // DBNull is mapped to an empty string before conversion, so a NULL column
                        // reaches ValidateWebMember as "".
                        string empCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                        string pyNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);

                        return new SaccoMember().ValidateWebMember(_mDAL, LoginUsing, empCode, pyNo, PasswordWithSalt, Salt, out saccomember, out FailReason);
                    }
                }
            }

            if (Utils.EqualsIgnoreCase(LoginUsing, "payrollno"))
            {
                // LIKE with '%' on both sides matches any payroll number that contains
                // SearchValue. For example, "123" matches both "0123" and "1234" and so gives two
                // rows. When the exact search above found several rows, this search finds at least
                // those same rows, so it also ends at the multiple-match message.
                using (DataTable dt = _mDAL.GetRecordsAsDataTable("SELECT EmployerCode,PayrollNo FROM Main.MembersMasterFile A WHERE PayrollNo LIKE '%" + Utils.ReplaceChars(SearchValue) + "%' " +
                            (Utils.StringIsNullOrWhiteSpace(EmployerCode) ? "" : " AND A.EmployerCode='" + Utils.ReplaceChars(EmployerCode) + "'") +
                            " AND EmployerCode IS NOT NULL AND PayrollNo IS NOT NULL AND LENGTH(TRIM(PayrollNo))<>0"))
                {
                    // More than one candidate is rejected rather than guessed, and the caller is
                    // told to use another login field.
                    if (dt.Rows.Count > 1)
                    {
                        FailReason = "Multiple Payroll numbers found. Please login using other criteria";
                        return false;
                    }

                    if (dt.Rows.Count == 0)
                    {
                        FailReason = "Invalid Payroll No";
                        return false;
                    }

                    DataRow dr = dt.Rows[0];
                    string empCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    string pyNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);

                    return new SaccoMember().ValidateWebMember(_mDAL, LoginUsing, empCode, pyNo, PasswordWithSalt, Salt, out saccomember, out FailReason);
                }
            }
            else
            {
                // For login types other than payroll number, the employer code is passed as "" and
                // SearchValue goes in the payroll-number position. How it is matched is left to
                // ValidateWebMember.
                return new SaccoMember().ValidateWebMember(_mDAL, LoginUsing, "", SearchValue, PasswordWithSalt, Salt, out saccomember, out FailReason);
            }
        }

        /// <summary>
        /// External-user login. The ID must be 3 to 15 characters before its spaces are removed.
        /// The password and salt lose their spaces. Everything after that, including filling
        /// externalUser and FailReason, is done by ExternalUser.ValidateExternalUser.
        /// </summary>
        public bool ValidateExternalUserLogin(string userID, string PasswordWithSalt, string Salt, out ExternalUser externalUser, out string FailReason)
        {
            externalUser = null;

            if (string.IsNullOrWhiteSpace(userID))
            {
                FailReason = "Invalid Login Credentials";
                return false;
            }
            if (string.IsNullOrWhiteSpace(PasswordWithSalt))
            {
                FailReason = "Invalid Password";
                return false;
            }
            if (string.IsNullOrWhiteSpace(Salt))
            {
                FailReason = "Invalid Password";
                return false;
            }
            if (userID.Length < 3)
            {
                FailReason = "Search Value too short";
                return false;
            }
            if (userID.Length > 15)
            {
                FailReason = "Search Value too long";
                return false;
            }

            userID = userID.Replace(" ", "");
            PasswordWithSalt = PasswordWithSalt.Replace(" ", "");
            Salt = Salt.Replace(" ", "");

            return new ExternalUser().ValidateExternalUser(_mDAL, userID, PasswordWithSalt, Salt, out externalUser, out FailReason);
        }

        /// <summary>
        /// Resets a staff password in module ClassCode and emails the new one. The steps run in
        /// order: find the user, refuse root, refuse disabled accounts, require a valid email,
        /// generate the password, build the message, load the SMTP settings, store the hash, queue
        /// the email, and write the audit entry. Every rejection happens before the UPDATE, so a
        /// failed request leaves the old password in place.
        /// </summary>
        public bool ProcessStaffPasswordRequest(string UserName, SaccoSettings saccoSetting, out string FailReason)
        {
            if (string.IsNullOrWhiteSpace(UserName))
            {
                FailReason = "Invalid UserName";
                return false;
            }

            UserName = UserName.Replace(" ", "").Trim();
            // LEFT JOIN keeps the staff row even when no member matches its MemberNo. The email
            // then comes back NULL and fails the address check at 526.
            string SQLCommand = "SELECT B.PhoneNo,B.EMailAddress,A.UserStatus,A.UserName,A.UserFullNames,A.ModuleName FROM Main.UManUsers A" +
                                " LEFT JOIN Main.MembersMasterFile B ON A.MemberNo=B.MemberNo " +
                                " WHERE UserName='" + Utils.ReplaceChars(UserName) + "' AND ModuleName='" + Utils.ReplaceChars(ClassCode) + "'";

            FailReason = "Invalid User Name or password";

            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable(SQLCommand))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    DataRow dr = _DataTable.Rows[0];

                    // Root is refused only after its row is found. An unknown root in this module
                    // gets the "is invalid" message at 567 instead.
                    if (UserName.ToLower() == "root".ToLower())//Root doesnt go through the ordinary privilege test
                    {
                        FailReason = "Cannot perform password change for user root";
                        return false;
                    }

                    if (dr["UserStatus"].ToString().ToUpper().Trim() == "false".ToUpper().Trim())
                    {
                        FailReason = "User Account Disabled";
                        return false;
                    }

                    string fullNames = Convert.ToString(dr["UserFullNames"] == DBNull.Value ? "" : dr["UserFullNames"]);
                    string eMail = Convert.ToString(dr["EMailAddress"] == DBNull.Value ? "" : dr["EMailAddress"]);
                    string phoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]).Trim();


                    if (!Utils.IsValidEMailAddress(eMail))
                    {
                        FailReason = "Invalid Email address. Contact Sacco ICT";
                        return false;
                    }

                    string pass = Utils.GeneratePassword();

                    StringBuilder eb = new StringBuilder();
                    eb.Append("Dear " + fullNames).AppendLine().Append(Environment.NewLine);
                    eb.Append("Your new password (Sacco UserName: " + UserName + ") is " + pass);

                    // SMTP settings are loaded and checked before the password is changed.
                    // SingleOrDefault returns null for no row, which gives "Invalid Email
                    // Settings", and throws if more than one settings row exists.
                    SMTPSettings sMTPSettings = new SMTPSettings().GetRecords(_mDAL).SingleOrDefault();

                    if (sMTPSettings == null)
                    {
                        FailReason = "Invalid Email Settings";
                        return false;
                    }

                    // Stores plain MD5 of the generated password. ValidateStaffLogin in MD5 mode
                    // then compares MD5(CONCAT(this stored hash, salt)), so the client must hash
                    // the new password the same way when logging in.
                    _mDAL.ExecuteQuery("UPDATE Main.UManUsers SET UserPassword=MD5('" + Utils.ReplaceChars(pass) + "') WHERE UserName='" + Utils.ReplaceChars(UserName) + "' AND ModuleName='" + Utils.ReplaceChars(ClassCode) + "'");

                    // The email is not sent here. It is saved as a new EMailOut row marked
                    // EMailSent "N" with zero attempts, in the database named by
                    // saccoSetting.LatestDB.
                    new EMailOut()
                    {
                        DateIn = _serverDateTime.DateTimeStampInMySQLFormat,
                        EMailBody = eb.ToString(),
                        EMailFrom = sMTPSettings.SenderEmail,
                        EMailSent = "N",
                        EMailSubject = "Sacco System Password",
                        NumberOfAttempts = "0",
                        EMailTo = eMail,
                    }.SaveAsNew(_mDAL, saccoSetting.LatestDB);

                    // Audited under the user "SYSTEM", since the requester has not logged in.
                    var auditManager = new AuditManager(_mDAL, saccoSetting);
                    auditManager.AuditLog("SYSTEM", "EditRecs", "User Manager", "WebLogin: Password Reset", "User name = " + UserName, "", "");

                    // FailReason is cleared on success so callers do not show the default message
                    // set at 501.
                    FailReason = "";
                    return true;
                }
                else
                {
                    FailReason = "Username " + UserName + " is invalid";
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets Member Record and sends Email and SMS to the member who then uses the Email or Sms to enter the new password
        /// </summary>
        /// <param name="LoginUsing"></param>
        /// <param name="SearchValue"></param>
        /// <param name="PhoneNoToVerify"></param>
        /// <param name="EMailAddressToVerify"></param>
        /// <param name="saccoSettings"></param>
        /// <param name="saccomember"></param>
        /// <param name="FailReason"></param>
        /// <returns></returns>
        public bool ProcessMemberPasswordRequest(string LoginUsing, string SearchValue, string EMailAddressToVerify, string PhoneNoToVerify,
                                                SaccoSettings saccoSettings, out SaccoMember saccomember, out string FailReason)
        {
            // Null until a lookup finds a member, so every early exit and thrown exception leaves
            // the caller with no member.
            saccomember = null;

            FailReason = "Invalid Login Details";

            if (string.IsNullOrWhiteSpace(LoginUsing))
            {
                FailReason = "Invalid Login Credentials";
                return false;
            }
            if (string.IsNullOrWhiteSpace(SearchValue))
            {
                FailReason = "Invalid Search Value";
                return false;
            }

            // Spaces are stripped from the search value and login type before the type is matched,
            // so "member no" matches "memberno".
            SearchValue = SearchValue.Replace(" ", "");
            LoginUsing = LoginUsing.Replace(" ", "");

            // The position of SearchValue among the GetMemberRecords arguments picks the field
            // searched: member number, payroll number, ID number or FOSA account. A login type
            // outside these four throws rather than returning false. For the single-result
            // lookups, SingleOrDefault throws if more than one member matches.
            if (Utils.EqualsIgnoreCase(LoginUsing.ToLower(), "memberno"))
            {
                saccomember = new SaccoMember().GetMemberRecords(_mDAL, SearchValue, null, null, null, null, null, null, null, null, null, "", "", "").SingleOrDefault();
            }
            else if (Utils.EqualsIgnoreCase(LoginUsing.ToLower(), "payrollno"))
            {
                List<SaccoMember> lstSaccomember = new SaccoMember().GetMemberRecords(_mDAL, null, null, SearchValue, null, null, null, null, null, null, null, "", "", "");

                // Several members sharing a payroll number throws a LantaBexException. No match
                // leaves saccomember null, which is reported at 641.
                if (lstSaccomember.Count > 1)
                {
                    throw new LantaBexException("Multiple records found using payroll number " + SearchValue + ". Please use a different login criteria");
                }
                else if (lstSaccomember.Count == 1)
                {
                    saccomember = new SaccoMember();
                    saccomember = lstSaccomember.SingleOrDefault();
                }
            }
            else if (Utils.EqualsIgnoreCase(LoginUsing.ToLower(), "idnumber"))
            {
                saccomember = new SaccoMember().GetMemberRecords(_mDAL, null, null, null, SearchValue, null, null, null, null, null, null, "", "", "").SingleOrDefault();
            }
            else if (Utils.EqualsIgnoreCase(LoginUsing.ToLower(), "fosaaccount"))
            {
                saccomember = new SaccoMember().GetMemberRecords(_mDAL, null, null, null, null, SearchValue, null, null, null, null, null, "", "", "").SingleOrDefault();
            }
            else
            {
                throw new LantaBexException("Invalid Validation Search Criteria!");
            }

            bool eMailLogic = false;
            bool phoneLogic = false;

            if (saccomember == null)
            {
                FailReason = "Record not found. Invalid MemberNo/PayrollNo/IDNo";
                return false;
            }

            // eMailLogic records that the member's stored email is usable, and phoneLogic that the
            // stored phone has more than 8 characters. Both are about the stored data, not the
            // caller's input.
            if (Utils.IsValidEMailAddress(saccomember.EMailAddress))
            {
                eMailLogic = true;
            }
            if (!Utils.StringIsNullOrWhiteSpace(saccomember.PhoneNo) && saccomember.PhoneNo.Length > 8)
            {
                phoneLogic = true;
            }

            bool phoneVerified = false;
            bool eMailVerified = false;

            if (PhoneNoToVerify == null)
            {
                PhoneNoToVerify = string.Empty;
            }
            if (EMailAddressToVerify == null)
            {
                EMailAddressToVerify = string.Empty;
            }
            PhoneNoToVerify = PhoneNoToVerify.Replace(" ", "");
            EMailAddressToVerify = EMailAddressToVerify.Replace(" ", "");

            // The phone counts as verified when both the stored and the entered numbers have at
            // least 9 characters and their Utils.Right(..., 9) values are equal.
            if (phoneLogic && PhoneNoToVerify.Length >= 9 && Utils.Right(saccomember.PhoneNo, 9) == Utils.Right(PhoneNoToVerify, 9))
            {
                phoneVerified = true;
            }
            // The email counts as verified when the stored address is valid and the entered one,
            // with spaces removed, is longer than one character and equal under
            // Utils.EqualsIgnoreCase.
            if (eMailLogic && EMailAddressToVerify.Length > 1 && Utils.EqualsIgnoreCase(saccomember.EMailAddress, EMailAddressToVerify))
            {
                eMailVerified = true;
            }

            // At least one channel must match what the member entered, or nothing is changed.
            if (eMailVerified == false && phoneVerified == false)
            {
                FailReason = "Failed to verify your Phone Number or Email address";
                return false;
            }
            if (phoneLogic == false && eMailLogic == false)
            {
                FailReason = "Invalid EMail address and Phone Number. Contact Sacco ICT";
                return false;
            }

            //From this point it is considered that the record was found and verified. Generate the password

            string pass = Utils.GeneratePassword();

            // The password is replaced before any message is sent, and WebPasswordChangeRequiered
            // is set to 'Y'. If a send below fails, the method returns false but the stored
            // password has already changed.
            _mDAL.ExecuteQuery("UPDATE Main.MembersMasterFile SET WebPassword=MD5('" + Utils.ReplaceChars(pass) + "'),WebPasswordLastChange=CURRENT_DATE(),WebPasswordChangeRequiered='Y' WHERE MemId='" + Utils.ReplaceChars(saccomember.MemId) + "'");

            // Reloads the member by EmployerCode and PayrollNo after the update, and the message
            // below uses the reloaded record.
            saccomember = new SaccoMember().GetRecords(_mDAL, saccomember.EmployerCode, saccomember.PayrollNo).SingleOrDefault();

            //Generate the message and send it via Email and Phone
            StringBuilder eb = new StringBuilder();
            eb.Append("Dear " + saccomember.FullNames).AppendLine().Append(Environment.NewLine);
            eb.Append("Your new(current) web portal password (Sacco MemberNo:" + saccomember.MemberNo + ", PayrollNo: " + saccomember.PayrollNo + ") is " + pass).Append(Environment.NewLine);
            eb.Append("Please Change your password after your first login");

            // The comms manager is built with three empty strings. It shares the DAL, settings and
            // clock with this class.
            CommsManager _commsMgr = new CommsManager(_mDAL, saccoSettings, _serverDateTime, "", "", "");

            // Email goes out only when the entered address matched. An exception stops the method
            // and its message becomes FailReason, so the SMS and audit steps are skipped.
            if (eMailVerified)
            {
                try
                {
                    _commsMgr.SendEMail(saccomember.EMailAddress, "Sacco System Web Password", eb.ToString());
                }
                catch (Exception ex)
                {
                    FailReason = ex.Message;
                    return false;
                }
            }

            // SMS depends on phoneLogic, not phoneVerified, so a member verified by email alone
            // still gets the SMS when the stored phone has more than 8 characters.
            if (phoneLogic)
            {
                try
                {
                    // The stored phone goes through Utils.ConvertPhoneNoTo254 first. The member
                    // record and the fixed "BulkSMS" and "200" arguments are passed to SendSMS as
                    // they stand.
                    _commsMgr.SendSMS(Utils.ConvertPhoneNoTo254(saccomember.PhoneNo, true), eb.ToString(), saccomember, "BulkSMS", "200", "");
                }
                catch (Exception ex)
                {
                    FailReason = ex.Message;
                    return false;
                }
            }

            // Audit is written only after both sends succeed or are skipped. It records the
            // reloaded member's numbers and name under "SYSTEM".
            var auditManager = new AuditManager(_mDAL, saccoSettings);
            auditManager.AuditLog("SYSTEM", "EditRecs", "User Manager", "WebLogin: Password Reset Request ", "MemberNo = " + saccomember.MemberNo + " PayrollNo: " + saccomember.PayrollNo + " Name: " + saccomember.FullNames, "", "");

            FailReason = "";
            return true;
        }

        /// <summary>
        /// External-user reset, following the same order as the staff reset: find the user, require
        /// an active account and a valid email, generate the password, load the SMTP settings,
        /// store the hash, queue the email, and write the audit entry. externalUser is filled only
        /// on success.
        /// </summary>
        public bool ProcessExternalUserPasswordRequest(string userID, SaccoSettings saccoSettings, out ExternalUser externalUser, out string FailReason)
        {
            externalUser = null;

            FailReason = "Invalid Login";

            if (string.IsNullOrWhiteSpace(userID))
            {
                FailReason = "Invalid Login Credentials";
                return false;
            }

            if (userID.Length < 3)
            {
                FailReason = "Search Value too short";
                return false;
            }
            if (userID.Length > 15)
            {
                FailReason = "Search Value too long";
                return false;
            }

            userID = userID.Replace(" ", "");

            // SingleOrDefault returns null when no external user has this ID and throws when
            // several rows come back.
            ExternalUser foundUser = new ExternalUser().GetRecords(_mDAL, userID).SingleOrDefault();

            if (foundUser == null)
            {
                FailReason = "Invalid Login ID";
                return false;
            }
            // Only an IsActive value equal to "Y" under Utils.EqualsIgnoreCase may reset.
            if (!Utils.EqualsIgnoreCase(foundUser.IsActive, "Y"))
            {
                FailReason = "Account not Active";
                return false;
            }
            if (!Utils.IsValidEMailAddress(foundUser.EMailAddress))
            {
                FailReason = "Invalid Email address. Contact Sacco ICT";
                return false;
            }

            string pass = Utils.GeneratePassword();

            StringBuilder eb = new StringBuilder();
            eb.Append("Dear " + foundUser.FullNames).AppendLine().Append(Environment.NewLine);
            eb.Append("Your new password (Sacco External Login ID: MemberNo:" + foundUser.UserID + ") is " + pass);

            // As in the staff reset, a missing SMTP settings row stops the request before the
            // password is touched.
            SMTPSettings sMTPSettings = new SMTPSettings().GetRecords(_mDAL).SingleOrDefault();

            if (sMTPSettings == null)
            {
                FailReason = "Invalid Email Settings";
                return false;
            }

            // Stores plain MD5 of the generated password in the row found above, using that row's
            // UserID.
            _mDAL.ExecuteQuery("UPDATE Main.ExternalUsers SET UserPassword=MD5('" + Utils.ReplaceChars(pass) + "') WHERE UserID='" + Utils.ReplaceChars(foundUser.UserID) + "'");

            // Queued as an unsent EMailOut row in saccoSettings.LatestDB rather than sent
            // directly.
            new EMailOut()
            {
                DateIn = _serverDateTime.DateTimeStampInMySQLFormat,
                EMailBody = eb.ToString(),
                EMailFrom = sMTPSettings.SenderEmail,
                EMailSent = "N",
                EMailSubject = "Sacco System Password",
                NumberOfAttempts = "0",
                EMailTo = foundUser.EMailAddress,
            }.SaveAsNew(_mDAL, saccoSettings.LatestDB);

            var auditManager = new AuditManager(_mDAL, saccoSettings);
            auditManager.AuditLog("SYSTEM", "EditRecs", "User Manager", "WebLogin: Password Reset", "External User ID." + foundUser.UserID + " Name: " + foundUser.FullNames, "", "");

            externalUser = foundUser;
            FailReason = "";
            return true;
        }

        /// <summary>
        /// Succeeds only when Main.ExternalUserPrivileges has the privilege for this UserID and the
        /// joined ExternalUsers row's UserPassword equals PasswordInMD5 as given. Because the WHERE
        /// clause tests B.UserPassword, a privilege row with no matching user never passes.
        /// </summary>
        public bool ExternalUserHasPrivilege(string UserID, string PasswordInMD5, string externalUserPrivilege)
        {
            if (string.IsNullOrWhiteSpace(UserID))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(externalUserPrivilege))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(PasswordInMD5))
            {
                return false;
            }

            string SQLCommand = "";

            SQLCommand = "SELECT A.Privilege FROM Main.ExternalUserPrivileges A" +
                                " LEFT JOIN Main.ExternalUsers B ON A.UserID=B.UserID WHERE A.UserID='" + Utils.ReplaceChars(UserID) + "' AND B.UserPassword='" +
                                Utils.ReplaceChars(PasswordInMD5) + "' AND A.Privilege='" + Utils.ReplaceChars(externalUserPrivilege) + "'";

            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable(SQLCommand))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Password-free variant that succeeds when ExternalUserPrivileges holds this UserID and
        /// privilege. Nothing is checked against the ExternalUsers columns.
        /// </summary>
        public bool ExternalUserHasPrivilege(string UserID, string externalUserPrivilege)
        {
            if (string.IsNullOrWhiteSpace(UserID))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(externalUserPrivilege))
            {
                return false;
            }

            string SQLCommand = "";

            SQLCommand = "SELECT A.Privilege FROM Main.ExternalUserPrivileges A" +
                                " LEFT JOIN Main.ExternalUsers B ON A.UserID=B.UserID WHERE A.UserID='" + Utils.ReplaceChars(UserID) + "' AND A.Privilege='" + Utils.ReplaceChars(externalUserPrivilege) + "'";

            using (DataTable _DataTable = _mDAL.GetRecordsAsDataTable(SQLCommand))
            {
                if (_DataTable.Rows.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Re-checks the current credentials with ValidateStaffLogin, where IgnoreBranchCode is
        /// false, so BranchCode must match the user's branch. On failure FailReason comes from that
        /// check and nothing is written. NewPassword is stored verbatim, so the caller must pass it
        /// already in the stored-hash form the login scheme expects.
        /// </summary>
        public bool ChangeStaffPassword(SaccoSettings saccoSettings, string UserName, string PasswordWithSalt, string Salt,
            string BranchCode, string ModuleName, string NewPassword, out string FailReason)
        {
            if (ValidateStaffLogin(UserName, PasswordWithSalt, Salt, BranchCode, ModuleName, out FailReason))
            {
                // The password update and its audit entry run inside one transaction, opened
                // before the UPDATE and committed after the audit.
                _mDAL.BeginTrans();

                _mDAL.ExecuteQuery("UPDATE Main.UManUsers SET LastPasswordChange=CURRENT_DATE()," +
                "UserPassword='" + Utils.ReplaceChars(NewPassword) + "' WHERE UserName='" + Utils.ReplaceChars(UserName) + "' AND ModuleName='" +
                Utils.ReplaceChars(ModuleName) + "'");

                var auditManager = new AuditManager(_mDAL, saccoSettings);
                auditManager.AuditLog(UserName, "EditRecs", "User Manager", "WebLogin: Password Changed", "User name = " + UserName, "", "");

                _mDAL.CommitTrans();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Always validates as a payroll-number login, so PayrollNo is resolved through the exact
        /// and partial-match searches of ValidateMemberLogin. The update targets the EmployerCode
        /// and PayrollNo of the validated member. NewPassword is stored verbatim, and
        /// WebPasswordChangeRequiered is reset to 'N', clearing the flag set by a password reset.
        /// </summary>
        public bool ChangeMemberPassword(SaccoSettings saccoSettings, string EmployerCode,
            string PayrollNo, string PasswordWithSalt, string Salt, string NewPassword, out SaccoMember saccomember, out string FailReason)
        {
            if (ValidateMemberLogin("payrollno", EmployerCode, PayrollNo, PasswordWithSalt, Salt, out saccomember, out FailReason))
            {
                _mDAL.BeginTrans();

                _mDAL.ExecuteQuery("UPDATE Main.MembersMasterFile SET WebPassword='" + Utils.ReplaceChars(NewPassword) + "'" +
                        ",WebPasswordLastChange=NOW(),WebPasswordChangeRequiered='N' WHERE EmployerCode='" + Utils.ReplaceChars(saccomember.EmployerCode)
                        + "' AND PayrollNo='" + Utils.ReplaceChars(saccomember.PayrollNo) + "'");

                var auditManager = new AuditManager(_mDAL, saccoSettings);
                auditManager.AuditLog("SYSTEM", "EditRecs", "User Manager", "WebLogin: Member Changed Password", "MemId = " + saccomember.MemId + ";MemberNo:" + saccomember.MemberNo + ";PayrollNo:" + saccomember.PayrollNo, "", "");

                _mDAL.CommitTrans();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Validates through ValidateExternalUserLogin, which also fills externalUser and
        /// FailReason. Only on success does it store NewPassword verbatim and stamp
        /// LastPasswordChange, inside a transaction with the audit entry.
        /// </summary>
        public bool ChangeExternalUserPassword(SaccoSettings saccoSettings, string userID,
            string PasswordWithSalt, string Salt, string NewPassword, out ExternalUser externalUser, out string FailReason)
        {
            FailReason = "";

            if (ValidateExternalUserLogin(userID, PasswordWithSalt, Salt, out externalUser, out FailReason))
            {
                _mDAL.BeginTrans();

                _mDAL.ExecuteQuery("UPDATE Main.ExternalUsers SET LastPasswordChange=CURRENT_DATE(),UserPassword='" + Utils.ReplaceChars(NewPassword) + "' WHERE UserID='" + Utils.ReplaceChars(userID) + "'");

                var auditManager = new AuditManager(_mDAL, saccoSettings);
                auditManager.AuditLog("SYSTEM", "EditRecs", "User Manager", "WebLogin: External User Changed Password", "User ID = " + userID, "", "");

                _mDAL.CommitTrans();

                return true;
            }

            return false;
        }
    }
}
