/*
 * Reads and writes title code and name pairs in Main.Title through the caller's DAL. GetRecords
 * lists all titles or those with one code, SaveAsNew inserts the current pair, and SaveAsEdit
 * rewrites the row found by a reference code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MemberTitle
    {
        public string TitleCode { get; set; }
        public string TitleName { get; set; }

        /// <summary>
        /// A blank _TitleCode adds no WHERE, so every title comes back; otherwise only rows with
        /// that code are returned.
        /// </summary>
        public List<MemberTitle> GetRecords(DAL mDAL, String _TitleCode)
        {

            #region SQL definition
            string sqlStmt = "SELECT TitleCode,TitleName FROM Main.Title ";
            if (!string.IsNullOrWhiteSpace(_TitleCode))
                sqlStmt += " WHERE TitleCode='" + Utils.ReplaceChars(_TitleCode) + "'";
            #endregion

            using (DataTable mTable = mDAL.GetRecordsAsDataTable(sqlStmt))
            {
                #region Object instatiation
                List<MemberTitle> mList = new List<MemberTitle>();
                foreach (DataRow mRow in mTable.Rows)
                {
                    var mObj = new MemberTitle();
                    // DBNull becomes an empty string, so no title read here carries a null code or
                    // name.
                    mObj.TitleCode = Convert.ToString(mRow["TitleCode"] == DBNull.Value ? "" : mRow["TitleCode"]);
                    mObj.TitleName = Convert.ToString(mRow["TitleName"] == DBNull.Value ? "" : mRow["TitleName"]);
                    mList.Add(mObj);
                }
                #endregion

                return mList;
            }
        }


        /// <summary>
        /// Saves a new title
        /// </summary>
        /// <returns></returns>
        public int SaveAsNew(DAL mDAL)
        {
            #region SQL definition
            string sqlStmt = "INSERT INTO Main.Title(TitleCode,TitleName)VALUES(";

            // A blank code or name is written as SQL NULL rather than as an empty string.
            sqlStmt += string.IsNullOrWhiteSpace(TitleCode) ? "NULL," : "'" + Utils.ReplaceChars(TitleCode) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(TitleName) ? "NULL)" : "'" + Utils.ReplaceChars(TitleName) + "')";
            #endregion

            return mDAL.ExecuteQuery(sqlStmt);
        }


        /// <summary>
        /// Save an edited title
        /// </summary>
        /// <param name="RefTitleCode">Title Code</param>
        /// <returns></returns>
        public int SaveAsEdit(DAL mDAL, String RefTitleCode)
        {
            #region SQL definition
            // The code itself can change: RefTitleCode picks the row and TitleCode supplies its
            // new value, so both must be set even when the code stays the same.
            string sqlStmt = " UPDATE Main.Title SET ";
            sqlStmt += "TitleCode=" + (string.IsNullOrWhiteSpace(TitleCode) ? "NULL," : "'" + Utils.ReplaceChars(TitleCode) + "',");
            sqlStmt += "TitleName=" + (string.IsNullOrWhiteSpace(TitleName) ? "NULL" : "'" + Utils.ReplaceChars(TitleName) + "'");
            sqlStmt += " WHERE TitleCode ='" + Utils.ReplaceChars(RefTitleCode) + "'";
            #endregion

            return mDAL.ExecuteQuery(sqlStmt);
        }
    }
}
