/*
 * Maps rows of the Main.UManUsers table to and from UManUsers objects, one object per row.
 * GetRecords builds a SELECT from optional user and module filters, runs it through the DAL, and
 * copies each column into a new object, turning NULLs into empty strings. SaveAsNew and SaveAsEdit
 * do the reverse, building INSERT and UPDATE text in which blank properties become SQL NULL.
 * Because reads give "" and writes turn "" back into NULL, a user loaded and then saved keeps its
 * NULL columns as NULL. UserStatus is kept as the text 'True' or 'False' and shown as the bool
 * IsActive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class UManUsers
    {
        /// <summary>
        /// Filled by GetRecords but never written: SaveAsNew leaves it out of the column list and
        /// SaveAsEdit neither sets it nor matches on it.
        /// </summary>
        public string UsrId { get; set; }
        public string ModuleName { get; set; }
        public string UserName { get; set; }
        public string UserFullNames { get; set; }
        public string UserDescription { get; set; }
        public string UserGroup { get; set; }        
        /// <summary>
        /// Backed by the UserStatus column, not by a column of its own name; see the conversion in
        /// GetRecords and the literals written by both save methods.
        /// </summary>
        public bool IsActive { get; set; }
        public string CanChangePassword { get; set; }
        public string LastLogon { get; set; }
        /// <summary>
        /// Like LastLogon and LastPasswordChange, this holds whatever text Convert.ToString gives
        /// for the column value, so a date-typed column comes back formatted by the current culture
        /// and is written back as that same text.
        /// </summary>
        public string DateModified { get; set; }
        public string TimeModified { get; set; }
        public string LastPasswordChange { get; set; }
        public string PhoneNo { get; set; }
        public string Address { get; set; }
        public string MemberNo { get; set; }
        public string IDNumber { get; set; }
        public string BranchCode { get; set; }


        public UManUsers()
        {

        }

        /// <summary>
        /// Instance method that ignores the instance's own properties and returns new objects,
        /// ordered by UsrId. For example, GetRecords(dal, "clerk", "") with omitRoot left true
        /// appends " AND UserName&lt;&gt;'root'" and then " AND UserName='clerk'" (the name passed
        /// through Utils.ReplaceChars), and no module filter because the module argument is blank.
        /// </summary>
        public List<UManUsers> GetRecords(DAL mDAL, string _UserName, string _ModuleName, bool omitRoot = true)
        {
            // The always-present condition UserName IS NOT NULL lets every optional filter below
            // be added with a leading AND, whichever of them apply.
            string _sql = "SELECT UsrId,ModuleName,UserName,UserFullNames,UserDescription,UserGroup,UserStatus,CanChangePassword,LastLogon,DateModified,TimeModified,LastPasswordChange,PhoneNo,Address,MemberNo,IDNumber,BranchCode FROM Main.UManUsers WHERE UserName IS NOT NULL ";
            if(omitRoot)
            {
                // With omitRoot true and _UserName "root", the query asks for UserName<>'root' AND
                // UserName='root', so it returns an empty list; pass omitRoot false to read the
                // root row.
                _sql += " AND UserName<>'root'";
            }
                        
            if (!Utils.StringIsNullOrWhiteSpace(_UserName)) { _sql += " AND UserName='" + Utils.ReplaceChars(_UserName) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(_ModuleName)) { _sql += " AND ModuleName='" + Utils.ReplaceChars(_ModuleName) + "'"; }
            _sql += " ORDER BY UsrId";

            // The table is disposed when the block ends; a query with no matching rows gives an
            // empty list, not null.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(_sql))
            {
                List<UManUsers> users = new List<UManUsers>();
                foreach (DataRow _row in dt.Rows)
                {
                    UManUsers user = new UManUsers();

                    // Each column is mapped the same way: DBNull becomes "", and any other value
                    // is turned to text, so no string property of a loaded user is null.
                    user.UsrId = Convert.ToString(_row["UsrId"] == DBNull.Value ? "" : _row["UsrId"]);
                    user.ModuleName = Convert.ToString(_row["ModuleName"] == DBNull.Value ? "" : _row["ModuleName"]);
                    user.UserName = Convert.ToString(_row["UserName"] == DBNull.Value ? "" : _row["UserName"]);
                    user.UserFullNames = Convert.ToString(_row["UserFullNames"] == DBNull.Value ? "" : _row["UserFullNames"]);
                    user.UserDescription = Convert.ToString(_row["UserDescription"] == DBNull.Value ? "" : _row["UserDescription"]);
                    user.UserGroup = Convert.ToString(_row["UserGroup"] == DBNull.Value ? "" : _row["UserGroup"]);                    
                    // Only a UserStatus whose text matches "True" under Utils.EqualsIgnoreCase
                    // gives true; NULL (read as "") or any other text gives false.
                    user.IsActive = Utils.EqualsIgnoreCase(Convert.ToString(_row["UserStatus"] == DBNull.Value ? "" : _row["UserStatus"]), "True");
                    user.CanChangePassword = Convert.ToString(_row["CanChangePassword"] == DBNull.Value ? "" : _row["CanChangePassword"]);
                    user.LastLogon = Convert.ToString(_row["LastLogon"] == DBNull.Value ? "" : _row["LastLogon"]);
                    user.DateModified = Convert.ToString(_row["DateModified"] == DBNull.Value ? "" : _row["DateModified"]);
                    user.TimeModified = Convert.ToString(_row["TimeModified"] == DBNull.Value ? "" : _row["TimeModified"]);
                    user.LastPasswordChange = Convert.ToString(_row["LastPasswordChange"] == DBNull.Value ? "" : _row["LastPasswordChange"]);
                    user.PhoneNo = Convert.ToString(_row["PhoneNo"] == DBNull.Value ? "" : _row["PhoneNo"]);
                    user.Address = Convert.ToString(_row["Address"] == DBNull.Value ? "" : _row["Address"]);
                    user.MemberNo = Convert.ToString(_row["MemberNo"] == DBNull.Value ? "" : _row["MemberNo"]);
                    user.IDNumber = Convert.ToString(_row["IDNumber"] == DBNull.Value ? "" : _row["IDNumber"]);
                    user.BranchCode = Convert.ToString(_row["BranchCode"] == DBNull.Value ? "" : _row["BranchCode"]);

                    users.Add(user);
                }

                return users;
            }
        }

        /// <summary>
        /// Inserts the current property values as a new row and returns ExecuteQuery's result
        /// unchanged. The sixteen appended values must stay in the same order as the sixteen names
        /// in the column list, or values land in the wrong columns.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string _sql = "INSERT INTO Main.UManUsers(ModuleName,UserName,UserFullNames,UserDescription,UserGroup,UserStatus,CanChangePassword,LastLogon,DateModified,TimeModified,LastPasswordChange,PhoneNo,Address,MemberNo,IDNumber,BranchCode)VALUES(";
            // null, "" and whitespace-only strings are all written as an unquoted NULL; other
            // values are quoted after passing through Utils.ReplaceChars.
            _sql += string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',";
            _sql += string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',";
            _sql += string.IsNullOrWhiteSpace(UserFullNames) ? "NULL," : "'" + Utils.ReplaceChars(UserFullNames) + "',";
            _sql += string.IsNullOrWhiteSpace(UserDescription) ? "NULL," : "'" + Utils.ReplaceChars(UserDescription) + "',";
            _sql += string.IsNullOrWhiteSpace(UserGroup) ? "NULL," : "'" + Utils.ReplaceChars(UserGroup) + "',";            
            // A bool cannot be blank, so UserStatus always gets a quoted 'True' or 'False' and is
            // never NULL.
            _sql += IsActive ? "'True'," : "'False',";
            _sql += string.IsNullOrWhiteSpace(CanChangePassword) ? "NULL," : "'" + Utils.ReplaceChars(CanChangePassword) + "',";
            _sql += string.IsNullOrWhiteSpace(LastLogon) ? "NULL," : "'" + Utils.ReplaceChars(LastLogon) + "',";
            _sql += string.IsNullOrWhiteSpace(DateModified) ? "NULL," : "'" + Utils.ReplaceChars(DateModified) + "',";
            _sql += string.IsNullOrWhiteSpace(TimeModified) ? "NULL," : "'" + Utils.ReplaceChars(TimeModified) + "',";
            _sql += string.IsNullOrWhiteSpace(LastPasswordChange) ? "NULL," : "'" + Utils.ReplaceChars(LastPasswordChange) + "',";
            _sql += string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',";
            _sql += string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',";
            _sql += string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',";
            _sql += string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',";
            // The last value closes the VALUES parenthesis instead of adding a comma.
            _sql += string.IsNullOrWhiteSpace(BranchCode) ? "NULL)" : "'" + Utils.ReplaceChars(BranchCode) + "')";

            //actual execution
            int res = mDAL.ExecuteQuery(_sql);
            return res;
        }

        /// <summary>
        /// Overwrites every column except UsrId with the current properties, so a blank property
        /// clears its column to NULL instead of leaving the old value. Rows are found by the
        /// _UserName and _ModuleName arguments, not by the UserName and ModuleName properties. To
        /// rename a user, set UserName to the new name and pass the old name as _UserName.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string _UserName, string _ModuleName)
        {
            string _sql = " UPDATE Main.UManUsers SET ";
            _sql += "ModuleName=" + (string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',");
            _sql += "UserName=" + (string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',");
            _sql += "UserFullNames=" + (string.IsNullOrWhiteSpace(UserFullNames) ? "NULL," : "'" + Utils.ReplaceChars(UserFullNames) + "',");
            _sql += "UserDescription=" + (string.IsNullOrWhiteSpace(UserDescription) ? "NULL," : "'" + Utils.ReplaceChars(UserDescription) + "',");
            _sql += "UserGroup=" + (string.IsNullOrWhiteSpace(UserGroup) ? "NULL," : "'" + Utils.ReplaceChars(UserGroup) + "',");
            _sql += "UserStatus=" + (IsActive ? "'True'," : "'False',");
            _sql += "CanChangePassword=" + (string.IsNullOrWhiteSpace(CanChangePassword) ? "NULL," : "'" + Utils.ReplaceChars(CanChangePassword) + "',");
            _sql += "LastLogon=" + (string.IsNullOrWhiteSpace(LastLogon) ? "NULL," : "'" + Utils.ReplaceChars(LastLogon) + "',");
            _sql += "DateModified=" + (string.IsNullOrWhiteSpace(DateModified) ? "NULL," : "'" + Utils.ReplaceChars(DateModified) + "',");
            _sql += "TimeModified=" + (string.IsNullOrWhiteSpace(TimeModified) ? "NULL," : "'" + Utils.ReplaceChars(TimeModified) + "',");
            _sql += "LastPasswordChange=" + (string.IsNullOrWhiteSpace(LastPasswordChange) ? "NULL," : "'" + Utils.ReplaceChars(LastPasswordChange) + "',");
            _sql += "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
            _sql += "Address=" + (string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',");
            _sql += "MemberNo=" + (string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");
            _sql += "IDNumber=" + (string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',");
            // The last assignment has no trailing comma, so the WHERE clause can follow it
            // directly.
            _sql += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL" : "'" + Utils.ReplaceChars(BranchCode) + "'");

            // Unlike the SET values, the key arguments are not checked for blank; whatever they
            // hold is quoted as-is after Utils.ReplaceChars.
            _sql += " WHERE UserName ='" + Utils.ReplaceChars(_UserName) + "' AND ModuleName='" + Utils.ReplaceChars(_ModuleName) + "'";

            //actual execution
            int res = mDAL.ExecuteQuery(_sql);
            return res;
        }

    }
}
