/*
 * Maps rows of Main.ExternalUsers to ExternalUser objects and writes them back, building SQL text
 * by concatenation and running it through the supplied DAL. Each value passes through
 * Utils.ReplaceChars before it is placed in the query. GetRecords reads rows, either all of them
 * or one UserID. SaveAsNew inserts the current object, and SaveAsEdit overwrites the row found by
 * a given UserID. ValidateExternalUser builds on GetRecords: it loads the single user, reads the
 * stored password in a second query, and compares an MD5 hash of that password plus the caller's
 * salt with the hash the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One row of Main.ExternalUsers, with every column held as a string. The password column is
    /// not stored here; only ValidateExternalUser reads it.
    /// </summary>
    public class ExternalUser
    {
        public string RefID { get; set; }

        public string UserID { get; set; }

        public string FullNames { get; set; }

        public string EMailAddress { get; set; }

        public string PhoneNo { get; set; }

        public string DesignationCode { get; set; }

        public string BranchCode { get; set; }

        public string MemberNo { get; set; }

        public string LastLoginDate { get; set; }

        public string LastPasswordChange { get; set; }

        public string IsActive { get; set; }

        public string UserType { get; set; }

        public ExternalUser()
        {
        }
        /// <summary>
        /// When userID is null, empty or whitespace, this returns every row whose UserID is not
        /// NULL; otherwise it adds an equality filter on UserID. No match gives an empty list, not
        /// null. UserPassword is selected but not copied to the objects.
        /// </summary>
        public List<ExternalUser> GetRecords(DAL mDAL, string userID)
        {
            string sql = "" +
               "SELECT " +
               "RefID,UserID,FullNames,EMailAddress,PhoneNo,DesignationCode,BranchCode,MemberNo,UserPassword,LastLoginDate,LastPasswordChange,IsActive,UserType " +
               "FROM " +
               "Main.ExternalUsers " +
               "WHERE UserID IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(userID))
            {
                sql += " AND UserID='" + Utils.ReplaceChars(userID) + "'";
            }
            // The DataTable is disposed once the list is built, which is safe because the returned
            // objects hold only strings taken from the rows.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(sql, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ExternalUsers.cs", 34))
            {
                List<ExternalUser> retValue = new List<ExternalUser>();
                foreach (DataRow dr in dt.Rows)
                {
                    ExternalUser externalUser = new ExternalUser();
                    // Each column maps DBNull to an empty string, so a NULL PhoneNo reads back as
                    // "" and no property is left null.
                    externalUser.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    externalUser.UserID = Convert.ToString(dr["UserID"] == DBNull.Value ? "" : dr["UserID"]);
                    externalUser.FullNames = Convert.ToString(dr["FullNames"] == DBNull.Value ? "" : dr["FullNames"]);
                    externalUser.EMailAddress = Convert.ToString(dr["EMailAddress"] == DBNull.Value ? "" : dr["EMailAddress"]);
                    externalUser.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
                    externalUser.DesignationCode = Convert.ToString(dr["DesignationCode"] == DBNull.Value ? "" : dr["DesignationCode"]);
                    externalUser.BranchCode = Convert.ToString(dr["BranchCode"] == DBNull.Value ? "" : dr["BranchCode"]);
                    externalUser.MemberNo = Convert.ToString(dr["MemberNo"] == DBNull.Value ? "" : dr["MemberNo"]);
                    externalUser.LastLoginDate = Convert.ToString(dr["LastLoginDate"] == DBNull.Value ? "" : dr["LastLoginDate"]);
                    externalUser.LastPasswordChange = Convert.ToString(dr["LastPasswordChange"] == DBNull.Value ? "" : dr["LastPasswordChange"]);
                    externalUser.IsActive = Convert.ToString(dr["IsActive"] == DBNull.Value ? "" : dr["IsActive"]);
                    externalUser.UserType = Convert.ToString(dr["UserType"] == DBNull.Value ? "" : dr["UserType"]);
                    retValue.Add(externalUser);
                }
                return retValue;
            }
        }

        /// <summary>
        /// Inserts this object as a new row, so the column list and the VALUES list must stay in
        /// the same order. Null or whitespace properties become SQL NULL and others become quoted
        /// text: PhoneNo " " gives NULL, while "0700" gives '0700'. The DAL's ExecuteQuery result
        /// is returned unchanged.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string sql = "INSERT INTO Main.ExternalUsers(";
            sql += "RefID,";
            sql += "UserID,";
            sql += "FullNames,";
            sql += "EMailAddress,";
            sql += "PhoneNo,";
            sql += "DesignationCode,";
            sql += "BranchCode,";
            sql += "MemberNo,";
            sql += "LastLoginDate,";
            sql += "LastPasswordChange,";
            sql += "IsActive,";
            sql += "UserType)";
            sql += "VALUES(";
            sql += string.IsNullOrWhiteSpace(this.RefID) ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',";
            sql += string.IsNullOrWhiteSpace(this.UserID) ? "NULL," : "'" + Utils.ReplaceChars(this.UserID) + "',";
            sql += string.IsNullOrWhiteSpace(this.FullNames) ? "NULL," : "'" + Utils.ReplaceChars(this.FullNames) + "',";
            sql += string.IsNullOrWhiteSpace(this.EMailAddress) ? "NULL," : "'" + Utils.ReplaceChars(this.EMailAddress) + "',";
            sql += string.IsNullOrWhiteSpace(this.PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PhoneNo) + "',";
            sql += string.IsNullOrWhiteSpace(this.DesignationCode) ? "NULL," : "'" + Utils.ReplaceChars(this.DesignationCode) + "',";
            sql += string.IsNullOrWhiteSpace(this.BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(this.BranchCode) + "',";
            sql += string.IsNullOrWhiteSpace(this.MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(this.MemberNo) + "',";
            sql += string.IsNullOrWhiteSpace(this.LastLoginDate) ? "NULL," : "'" + Utils.ReplaceChars(this.LastLoginDate) + "',";
            sql += string.IsNullOrWhiteSpace(this.LastPasswordChange) ? "NULL," : "'" + Utils.ReplaceChars(this.LastPasswordChange) + "',";
            sql += string.IsNullOrWhiteSpace(this.IsActive) ? "NULL," : "'" + Utils.ReplaceChars(this.IsActive) + "',";
            // The last value closes the VALUES list, so it ends with ")" instead of a comma.
            sql += string.IsNullOrWhiteSpace(this.UserType) ? "NULL)" : "'" + Utils.ReplaceChars(this.UserType) + "')";
            return mDAL.ExecuteQuery(sql, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ExternalUsers.cs", 73);
        }
        /// <summary>
        /// Overwrites all twelve columns of every row whose UserID equals the userID argument, not
        /// this.UserID, so a user can be re-keyed: userID "bob" with UserID "bob2" renames the row
        /// to bob2. Blank properties set their column to NULL, so an object with only some fields
        /// filled clears the rest.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string userID)
        {
            string sql = " UPDATE Main.ExternalUsers SET ";
            sql += "RefID=" + (string.IsNullOrWhiteSpace(this.RefID) ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',");
            sql += "UserID=" + (string.IsNullOrWhiteSpace(this.UserID) ? "NULL," : "'" + Utils.ReplaceChars(this.UserID) + "',");
            sql += "FullNames=" + (string.IsNullOrWhiteSpace(this.FullNames) ? "NULL," : "'" + Utils.ReplaceChars(this.FullNames) + "',");
            sql += "EMailAddress=" + (string.IsNullOrWhiteSpace(this.EMailAddress) ? "NULL," : "'" + Utils.ReplaceChars(this.EMailAddress) + "',");
            sql += "PhoneNo=" + (string.IsNullOrWhiteSpace(this.PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PhoneNo) + "',");
            sql += "DesignationCode=" + (string.IsNullOrWhiteSpace(this.DesignationCode) ? "NULL," : "'" + Utils.ReplaceChars(this.DesignationCode) + "',");
            sql += "BranchCode=" + (string.IsNullOrWhiteSpace(this.BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(this.BranchCode) + "',");
            sql += "MemberNo=" + (string.IsNullOrWhiteSpace(this.MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(this.MemberNo) + "',");
            sql += "LastLoginDate=" + (string.IsNullOrWhiteSpace(this.LastLoginDate) ? "NULL," : "'" + Utils.ReplaceChars(this.LastLoginDate) + "',");
            sql += "LastPasswordChange=" + (string.IsNullOrWhiteSpace(this.LastPasswordChange) ? "NULL," : "'" + Utils.ReplaceChars(this.LastPasswordChange) + "',");
            sql += "IsActive=" + (string.IsNullOrWhiteSpace(this.IsActive) ? "NULL," : "'" + Utils.ReplaceChars(this.IsActive) + "',");
            // The last assignment has no trailing comma because the WHERE clause follows.
            sql += "UserType=" + (string.IsNullOrWhiteSpace(this.UserType) ? "NULL" : "'" + Utils.ReplaceChars(this.UserType) + "'");
            sql += " WHERE UserID ='" + Utils.ReplaceChars(userID) + "'";
            return mDAL.ExecuteQuery(sql, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ExternalUsers.cs", 93);
        }
        /// <summary>
        /// Returns true and sets externalUser only when the stored password joined with Salt and
        /// hashed by Utils.GetMd5Hash equals PasswordWithSalt. For example, stored "pw" and Salt
        /// "s1" mean the caller must send the hash of "pws1". Every other path returns false with
        /// externalUser still null.
        /// </summary>
        public bool ValidateExternalUser(DAL mDAL, string userID, string PasswordWithSalt, string Salt, out ExternalUser externalUser, out string FailReason)
        {
            var oExternalUser = default(ExternalUser);
            externalUser = null;

            // FailReason is set before any check and never changed, so callers get this text
            // whether the result is true or false.
            FailReason = "Invalid UserID or password ";

            // Blank inputs throw instead of returning false, so callers must handle them apart
            // from a failed login.
            if(Utils.StringIsNullOrWhiteSpace(userID)) { throw new Exception("Null Validation Search Criteria!"); }
            if (Utils.StringIsNullOrWhiteSpace(PasswordWithSalt)) { throw new Exception("Null Validation Search Criteria!"); }
            if (Utils.StringIsNullOrWhiteSpace(Salt)) { throw new Exception("Null Validation Search Criteria!"); }
            // SingleOrDefault gives null when no row matches and throws if more than one row has
            // this UserID.
            oExternalUser = GetRecords(mDAL, userID).SingleOrDefault();
            if (oExternalUser != null)
            {
                if (!Utils.StringIsNullOrWhiteSpace(oExternalUser.UserID))
                {
                    using (MD5 md5Hash = MD5.Create())
                    {
                        // The password needs its own query because GetRecords does not keep it.
                        // Rows[0] relies on the row found just above still being present.
                        string sql = "SELECT UserPassword FROM Main.ExternalUsers WHERE UserID='" + Utils.ReplaceChars(oExternalUser.UserID) + "'";
                        using (DataTable dt = mDAL.GetRecordsAsDataTable(sql, "ValidateExternalUser", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ExternalUsers.cs", 118))
                        {
                            string UserPassword = Convert.ToString(dt.Rows[0]["UserPassword"] == DBNull.Value ? "" : dt.Rows[0]["UserPassword"]);
                            // A NULL or blank stored password fails whatever hash is supplied.
                            if (!Utils.StringIsNullOrWhiteSpace(UserPassword))
                            {
                                string hash = Utils.GetMd5Hash(md5Hash, (UserPassword + Salt));
                                // Ordinal string equality means the supplied hash must match the
                                // exact letter case and format that Utils.GetMd5Hash returns.
                                if (PasswordWithSalt == hash)
                                {
                                    externalUser = oExternalUser;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
