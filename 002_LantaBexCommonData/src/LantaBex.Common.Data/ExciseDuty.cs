/*
 * Holds the excise duty settings: one account, its class code and a rate, stored in
 * Main.ExciseDutySettings as a single row. GetRecords reads that row and looks up the account's
 * system code in Main.AccountsList. SaveAsNew inserts a settings row, and SaveAsEdit rewrites the
 * row found by its current account.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    #region Main
    public class ExciseDutySettings
    {
        #region GetSet 
        public string ExciseDutyAccount { get; set; }
        /// <summary>
        /// Filled only from the AccountsList join in GetRecords and never saved.
        /// </summary>
        public string ExciseDutyAccountSysCode { get; private set; }
        public string ClassCode { get; set; }
        public decimal ExciseDutyRate { get; set; }

        #endregion GetSet

        #region Constructors 
        public ExciseDutySettings() { }
        #endregion Constructors
        #region Getters 
        public List<ExciseDutySettings> GetRecords(DAL mDAL) {
            // The LEFT JOIN keeps the settings row even when no account matches, which leaves
            // sysCode as "". LIMIT 1 returns no more than one row.
            string strQry = "SELECT A.ExciseDutyAccount,A.ClassCode,A.ExciseDutyRate,B.sysCode FROM Main.ExciseDutySettings A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.ExciseDutyAccount=B.UserCode LIMIT 1";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry)) {
                List<ExciseDutySettings> list = new List<ExciseDutySettings>();
                foreach (DataRow dr in dt.Rows) {
                    ExciseDutySettings record = new ExciseDutySettings();
                    record.ExciseDutyAccount = System.Convert.ToString(dr["ExciseDutyAccount"] == DBNull.Value ? "" : dr["ExciseDutyAccount"]);
                    record.ClassCode = System.Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    record.ExciseDutyRate = System.Convert.ToDecimal(dr["ExciseDutyRate"] == DBNull.Value ? "0" : dr["ExciseDutyRate"]);
                    record.ExciseDutyAccountSysCode = System.Convert.ToString(dr["sysCode"] == DBNull.Value ? "" : dr["sysCode"]);
                    list.Add(record);
                }
                // Callers therefore receive an empty list when nothing is configured, or a list
                // with one element.
                if (list.Count > 1) { throw new Exception("Exise Duty Settings cannot contain more than one row"); }
                return list;
            }

        }
        #endregion Getters

        #region Setters
        public int SaveAsNew(DAL mDAL) {
            string strQry = "INSERT INTO Main.ExciseDutySettings(ExciseDutyAccount,ClassCode,ExciseDutyRate)VALUES(";
            strQry += string.IsNullOrWhiteSpace(ExciseDutyAccount) ? "NULL," : "'" + Utils.ReplaceChars(ExciseDutyAccount) + "',";
            strQry += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            // The rate is written with the invariant culture and quoted, so 0.2 is sent as '0.2'.
            strQry += "'" + ExciseDutyRate.ToString(System.Globalization.CultureInfo.InvariantCulture) + "')";
            return mDAL.ExecuteQuery(strQry);
        }

        /// <summary>
        /// The row is found by its current account code, while the ExciseDutyAccount property holds
        /// the value to store, so the account can be replaced in place.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefExciseDutyAccount) {
            string strQry = " UPDATE Main.ExciseDutySettings SET ";
            strQry += "ExciseDutyAccount=" + (string.IsNullOrWhiteSpace(ExciseDutyAccount) ? "NULL," : "'" + Utils.ReplaceChars(ExciseDutyAccount) + "',");
            strQry += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            strQry += "ExciseDutyRate='" + ExciseDutyRate.ToString(System.Globalization.CultureInfo.InvariantCulture) + "'";
            strQry += " WHERE ExciseDutyAccount ='" + Utils.ReplaceChars(RefExciseDutyAccount) + "'";
            return mDAL.ExecuteQuery(strQry);
        }

        #endregion Setters

    }
    #endregion Main


}
