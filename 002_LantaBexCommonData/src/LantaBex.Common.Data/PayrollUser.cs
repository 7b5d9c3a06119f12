/*
 * Loads one user of the PAYMAN module by login name from Payroll.UManUsers when the object is
 * constructed. The columns are exposed through read-only properties. Nothing is fetched
 * afterwards, so the values reflect the table as it was at construction time.
 */
using System;
using System.Data;

using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class PayrollUser
    {
        public PayrollUser(string LoginName, DAL mDAL)
        {
            string sqlQuery;
            // The filter fixes ModuleName to PAYMAN, so a login name that exists only for another
            // module finds no row.
            sqlQuery = "SELECT * FROM Payroll.UManUsers WHERE ModuleName='PAYMAN' AND UserName='" + Utils.ReplaceChars(LoginName) + "'";
            using (DataTable recordsTbl = mDAL.GetRecordsAsDataTable(sqlQuery))
            {
                // When no row matches, every backing field stays null rather than empty. When
                // several rows match, each later row overwrites the earlier one and the last row
                // wins.
                foreach (DataRow aRow in recordsTbl.Rows)
                {
                    this._UserName = Convert.ToString(aRow["UserName"] == DBNull.Value ? "" : aRow["UserName"]);
                    this._UserFullNames = Convert.ToString(aRow["UserFullNames"] == DBNull.Value ? "" : aRow["UserFullNames"]);
                    this._UserDescription = Convert.ToString(aRow["UserDescription"] == DBNull.Value ? "" : aRow["UserDescription"]);
                    this._ModuleName = Convert.ToString(aRow["ModuleName"] == DBNull.Value ? "" : aRow["ModuleName"]);
                    this._UserGroup = Convert.ToString(aRow["UserGroup"] == DBNull.Value ? "" : aRow["UserGroup"]);
                    this._UserStatus = Convert.ToString(aRow["UserStatus"] == DBNull.Value ? "" : aRow["UserStatus"]);

                    // CanChangePassword is kept as the raw column text; it is not parsed into a
                    // bool.
                    this._CanChangePassword = Convert.ToString(aRow["CanChangePassword"] == DBNull.Value ? "" : aRow["CanChangePassword"]);
                    // The column read here is LastLogon while the property is LastLogin, so a
                    // rename of the column must change this string.
                    this._LastLogin = Convert.ToString(aRow["LastLogon"] == DBNull.Value ? "" : aRow["LastLogon"]);
                }
            }
        }

        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
        }

        private string _UserFullNames;
        public string UserFullNames
        {
            get { return _UserFullNames; }
        }

        private string _UserDescription;
        public string UserDescription
        {
            get { return _UserDescription; }
        }

        private string _ModuleName;
        public string ModuleName
        {
            get { return _ModuleName; }
        }

        private string _UserGroup;
        public string UserGroup
        {
            get { return _UserGroup; }
        }
        private string _UserStatus;
        public string UserStatus
        {
            get { return _UserStatus; }
        }

        private string _CanChangePassword;
        public string CanChangePassword
        {
            get { return _CanChangePassword; }
        }
        private string _LastLogin;
        public string LastLogin
        {
            get { return _LastLogin; }
        }  
    }
}
