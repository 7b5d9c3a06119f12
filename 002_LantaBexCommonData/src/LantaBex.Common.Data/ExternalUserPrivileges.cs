/*
 * Stores pairs of a user ID and a privilege, each pair keyed by RefID, in
 * Main.ExternalUserPrivileges. GetRecords returns the whole table with no filter. SaveAsNew
 * inserts one row. SaveAsEdit rewrites the row found by a reference ID, so it can change that ID
 * as well. Blank values are saved as NULL and read back as "".
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    #region Main
    public class ExternalUserPrivileges
    {
        #region GetSet 
        public string RefID { get; set; }
        public string UserID { get; set; }
        public string Privilege { get; set; }

        #endregion GetSet

        #region Constructors 
        public ExternalUserPrivileges() { }
        #endregion Constructors
        #region Getters 
        /// <summary>
        /// Reads every row from Main, whatever DBName holds. The query has no ORDER BY, so the list
        /// order is whatever the database returns.
        /// </summary>
        public List<ExternalUserPrivileges> GetRecords(DAL mDAL, string DBName) {
            string strQry = "SELECT RefID,UserID,Privilege FROM Main.ExternalUserPrivileges";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry)) {
                List<ExternalUserPrivileges> list = new List<ExternalUserPrivileges>();
                foreach (DataRow dr in dt.Rows) {
                    ExternalUserPrivileges record = new ExternalUserPrivileges();
                    record.RefID = System.Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    record.UserID = System.Convert.ToString(dr["UserID"] == DBNull.Value ? "" : dr["UserID"]);
                    record.Privilege = System.Convert.ToString(dr["Privilege"] == DBNull.Value ? "" : dr["Privilege"]);
                    list.Add(record);
                }
                return list;
            }

        }
        #endregion Getters

        #region Setters
        /// <summary>
        /// A blank RefID is inserted as NULL, and such a row can't later be found by SaveAsEdit,
        /// whose WHERE clause compares RefID with a quoted value.
        /// </summary>
        public int SaveAsNew(DAL mDAL) {
            string strQry = "INSERT INTO Main.ExternalUserPrivileges(RefID,UserID,Privilege)VALUES(";
            strQry += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            strQry += string.IsNullOrWhiteSpace(UserID) ? "NULL," : "'" + Utils.ReplaceChars(UserID) + "',";
            strQry += string.IsNullOrWhiteSpace(Privilege) ? "NULL)" : "'" + Utils.ReplaceChars(Privilege) + "')";
            return mDAL.ExecuteQuery(strQry);
        }

        /// <summary>
        /// RefRefID selects the existing row, and the RefID property becomes its new ID.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefRefID) {
            string strQry = " UPDATE Main.ExternalUserPrivileges SET ";
            strQry += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            strQry += "UserID=" + (string.IsNullOrWhiteSpace(UserID) ? "NULL," : "'" + Utils.ReplaceChars(UserID) + "',");
            strQry += "Privilege=" + (string.IsNullOrWhiteSpace(Privilege) ? "NULL" : "'" + Utils.ReplaceChars(Privilege) + "'");
            strQry += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";
            return mDAL.ExecuteQuery(strQry);
        }

        #endregion Setters

    }
    #endregion Main


}
