/*
 * Loads one staff login from Main.UManUsers, limited to ModuleName 'BOSA', and exposes its columns
 * as read-only strings. All the work is done in the constructor, which copies the row into private
 * fields; the properties only return those fields and nothing can change them afterwards. The
 * constructor neither throws nor sets a flag when no row matches, so a caller must judge from the
 * property values whether the user was found.
 */
using System;

using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SaccoStaff
    {
        private string _UserName;
        private string _UserFullNames;
        private string _UserDescription;
        private string _ModuleName;
        private string _UserGroup;
        private string _UserStatus;
        private string _CanChangePassword;
        private string _PhoneNo;
        private string _Address;
        private string _MemberNo;
        private string _BranchCode;
        private string _LastLogin;
        private string _IDNumber;
        private string _UsrId;

        /// <summary>
        /// Runs SELECT * and reads fourteen named columns from each returned row, so every one of
        /// them must exist or the DataRow indexer throws ArgumentException. With no matching row
        /// the loop never runs and all fields stay null rather than ""; with several rows each pass
        /// overwrites the fields, so the last row wins.
        /// </summary>
        public SaccoStaff(string LoginName, DAL mDAL)
        {
            string mQry = "SELECT * FROM Main.UManUsers WHERE ModuleName='BOSA' AND UserName='" + Utils.ReplaceChars(LoginName) + "'";

            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(mQry))
            {
                foreach (DataRow drw in dtbl.Rows)
                {
                    // Every field uses the same pattern: DBNull becomes "", a null also becomes
                    // "", and any other value goes through ToString. For example, a NULL UserGroup
                    // gives "", and a stored value 42 gives "42".
                    _UserName = (drw["UserName"] == DBNull.Value ? "" : drw["UserName"]) == null ? "" : (drw["UserName"] == DBNull.Value ? "" : drw["UserName"]).ToString();
                    _UserFullNames = (drw["UserFullNames"] == DBNull.Value ? "" : drw["UserFullNames"]) == null ? "" : (drw["UserFullNames"] == DBNull.Value ? "" : drw["UserFullNames"]).ToString();
                    _UserDescription = (drw["UserDescription"] == DBNull.Value ? "" : drw["UserDescription"]) == null ? "" : (drw["UserDescription"] == DBNull.Value ? "" : drw["UserDescription"]).ToString();
                    _ModuleName = (drw["ModuleName"] == DBNull.Value ? "" : drw["ModuleName"]) == null ? "" : (drw["ModuleName"] == DBNull.Value ? "" : drw["ModuleName"]).ToString();
                    _UserGroup = (drw["UserGroup"] == DBNull.Value ? "" : drw["UserGroup"]) == null ? "" : (drw["UserGroup"] == DBNull.Value ? "" : drw["UserGroup"]).ToString();
                    _UserStatus = (drw["UserStatus"] == DBNull.Value ? "" : drw["UserStatus"]) == null ? "" : (drw["UserStatus"] == DBNull.Value ? "" : drw["UserStatus"]).ToString();
                    _CanChangePassword = (drw["CanChangePassword"] == DBNull.Value ? "" : drw["CanChangePassword"]) == null ? "" : (drw["CanChangePassword"] == DBNull.Value ? "" : drw["CanChangePassword"]).ToString();
                    _PhoneNo = (drw["PhoneNo"] == DBNull.Value ? "" : drw["PhoneNo"]) == null ? "" : (drw["PhoneNo"] == DBNull.Value ? "" : drw["PhoneNo"]).ToString();
                    _Address = (drw["Address"] == DBNull.Value ? "" : drw["Address"]) == null ? "" : (drw["Address"] == DBNull.Value ? "" : drw["Address"]).ToString();
                    _MemberNo = (drw["MemberNo"] == DBNull.Value ? "" : drw["MemberNo"]) == null ? "" : (drw["MemberNo"] == DBNull.Value ? "" : drw["MemberNo"]).ToString();
                    _BranchCode = (drw["BranchCode"] == DBNull.Value ? "" : drw["BranchCode"]) == null ? "" : (drw["BranchCode"] == DBNull.Value ? "" : drw["BranchCode"]).ToString();
                    // The column read is LastLogon while the field and property say LastLogin;
                    // renaming either side must keep this column name exactly as the table has it.
                    _LastLogin = (drw["LastLogon"] == DBNull.Value ? "" : drw["LastLogon"]) == null ? "" : (drw["LastLogon"] == DBNull.Value ? "" : drw["LastLogon"]).ToString();
                    _IDNumber = (drw["IDNumber"] == DBNull.Value ? "" : drw["IDNumber"]) == null ? "" : (drw["IDNumber"] == DBNull.Value ? "" : drw["IDNumber"]).ToString();
                    _UsrId = (drw["UsrId"] == DBNull.Value ? "" : drw["UsrId"]) == null ? "" : (drw["UsrId"] == DBNull.Value ? "" : drw["UsrId"]).ToString();
                }
            }
        }



        #region Properties
        /// <summary>
        /// This and each of the other thirteen properties has only a getter, so the values are
        /// fixed once the constructor finishes.
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
        }

        public string UserFullNames
        {
            get { return _UserFullNames; }
        }

        public string UserDescription
        {
            get { return _UserDescription; }
        }

        public string ModuleName
        {
            get { return _ModuleName; }
        }

        public string UserGroup
        {
            get { return _UserGroup; }
        }

        public string UserStatus
        {
            get { return _UserStatus; }
        }

        public string CanChangePassword
        {
            get { return _CanChangePassword; }
        }

        public string PhoneNo
        {
            get { return _PhoneNo; }
        }

        public string Address
        {
            get { return _Address; }
        }

        public string MemberNo
        {
            get { return _MemberNo; }
        }

        public string BranchCode
        {
            get { return _BranchCode; }
        }

        /// <summary>
        /// If the LastLogon column is a date, the value is text produced by ToString in the current
        /// culture's format, so callers must parse it before comparing times.
        /// </summary>
        public string LastLogin
        {
            get { return _LastLogin; }
        }

        public string IDNumber
        {
            get { return _IDNumber; }
        }

        public string UsrId
        {
            get { return _UsrId; }
        }

        #endregion

    }
}
