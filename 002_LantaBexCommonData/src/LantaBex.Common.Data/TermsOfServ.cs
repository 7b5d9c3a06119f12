/*
 * Loads and saves terms-of-service code and name pairs in Main.TermsOfServ. The constructor that
 * takes a code queries that one code and copies the row into the backing fields. GetAllTermsOfServ
 * builds a separate object per row, filtered to one code when one is given. SaveAsNew and
 * SaveAsEdit write the current backing fields, which the TermsCode and TermsName properties
 * expose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class TermsOfServ
    {
       

        string _TermsCode;
        string _TermsName;

        public TermsOfServ() { }

        /// <summary>
        /// If no row matches, both fields stay null; if several rows match, each pass of the loop
        /// overwrites the fields, so the last row read wins.
        /// </summary>
        public TermsOfServ(String TermsCode, DAL mDAL)
        {

            #region SQL definition

            string sqlStmt = "SELECT TermsCode,TermsName FROM Main.TermsOfServ "
           + " WHERE TermsCode='" + Utils.ReplaceChars(TermsCode) + "'";
            #endregion

            using (DataTable mTable = mDAL.GetRecordsAsDataTable(sqlStmt))
            {
                #region Object instatiation

                foreach (DataRow mRow in mTable.Rows)
                {

                    _TermsCode = Convert.ToString(mRow["TermsCode"] == DBNull.Value ? "" : mRow["TermsCode"]);
                    _TermsName = Convert.ToString(mRow["TermsName"] == DBNull.Value ? "" : mRow["TermsName"]);

                }
                #endregion
            }

        }


        /// <summary>
        /// Both values are always written quoted: unlike the other classes in this namespace, a
        /// blank code or name is not turned into NULL and is passed to Utils.ReplaceChars as it is.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            #region SQL definition

            string sqlStmt = "INSERT INTO Main.TermsOfServ"
                + "(TermsCode,TermsName)VALUES("
                + "'" + Utils.ReplaceChars(_TermsCode) + "',"
                + "'" + Utils.ReplaceChars(_TermsName) + "')";
            #endregion

            return mDAL.ExecuteQuery(sqlStmt);
        }//save as new


        /// <summary>
        /// RefTermsCode picks the row, while _TermsCode supplies its new code, so one call can
        /// rename a code; for example, RefTermsCode "A" with TermsCode set to "B" turns row A into
        /// B.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, String RefTermsCode)
        {

            #region SQL definition

            string sqlStmt = " UPDATE Main.TermsOfServ   SET "

                  + "TermsCode='" + Utils.ReplaceChars(_TermsCode) + "',"
                + "TermsName='" + Utils.ReplaceChars(_TermsName) + "'"
                + " WHERE TermsCode ='" + Utils.ReplaceChars(RefTermsCode) + "'";

            #endregion

            return mDAL.ExecuteQuery(sqlStmt);
        }//save as edit

        /// <summary>
        /// When Utils.StringIsNullOrWhiteSpace is true for the code, no WHERE is added and every
        /// term is listed; the parameter defaults to an empty string.
        /// </summary>
        public List<TermsOfServ> GetAllTermsOfServ(DAL mDAL, string termOfServiceCode = "")
        {

            #region SQL definition

            string sqlStmt = "SELECT TermsCode, TermsName FROM Main.TermsOfServ ";

            if (!Utils.StringIsNullOrWhiteSpace(termOfServiceCode))
            {
                sqlStmt += " WHERE TermsCode='" + Utils.ReplaceChars(termOfServiceCode) + "' ";
            }

            #endregion

            using (DataTable mTable = mDAL.GetRecordsAsDataTable(sqlStmt))
            {
                #region Object instatiation

                List<TermsOfServ> mList = new List<TermsOfServ>();

                foreach (DataRow mRow in mTable.Rows)
                {
                    // Uses the parameterless constructor so no query runs for each row, then sets
                    // the private fields directly, which is allowed because the code is inside the
                    // same class.
                    TermsOfServ TermsOfServObj = new TermsOfServ();
                    TermsOfServObj._TermsCode = Convert.ToString(mRow["TermsCode"] == DBNull.Value ? "" : mRow["TermsCode"]);
                    TermsOfServObj._TermsName = Convert.ToString(mRow["TermsName"] == DBNull.Value ? "" : mRow["TermsName"]);

                    mList.Add(TermsOfServObj);

                }
                #endregion

                return mList;
            }
        }

        public string TermsCode
        {
            get { return _TermsCode; }
            set { _TermsCode = value; }
        }

        public string TermsName
        {
            get { return _TermsName; }
            set { _TermsName = value; }
        }
    }
}
