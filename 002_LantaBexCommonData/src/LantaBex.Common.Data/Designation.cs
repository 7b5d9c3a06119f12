/*
 * Loads and saves designation codes and names in Main.Designation using SQL built from strings. A
 * record can be loaded by code through the second constructor or listed through GetAllDesignation,
 * then written back with SaveAsNew or SaveAsEdit. Each call takes the DAL to use, and values pass
 * through Utils.ReplaceChars before they are quoted.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities ;
namespace LantaBex.Common.Data
{
   public class Designation
   {
        private string _DesgCode;
        private string _DesgName;
        public Designation()
        {

        }
        /// <summary>
        /// Runs the lookup and copies the row into this instance. If no row matches, both fields
        /// stay null; if several rows come back, the last one read wins.
        /// </summary>
        public Designation(string DesgCode,DAL mDAL)
        {
            string strSQL;
            strSQL = " SELECT DesgCode,DesgName FROM Main.Designation WHERE DesgCode='" + Utils.ReplaceChars(DesgCode) + "'";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strSQL, ".ctor"))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    this._DesgCode = Convert.ToString(dr["DesgCode"] == DBNull.Value ? "" : dr["DesgCode"]);
                    this._DesgName = Convert.ToString(dr["DesgName"] == DBNull.Value ? "" : dr["DesgName"]);
                }
            }
        }

        /// <summary>
        /// Both columns are always quoted, so an unset field is never sent as SQL NULL. The result
        /// is whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string strQuery;

            strQuery = "INSERT INTO Main.Designation(DesgCode,DesgName)VALUES(";
             
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._DesgCode) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._DesgName) + "')";         

               return mDAL.ExecuteQuery(strQuery,"SaveAsNew");
        }
        /// <summary>
        /// Can change the code itself. The row matched by RefDesgCode receives both current fields,
        /// so RefDesgCode must hold the code the row had before the edit.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string RefDesgCode)
        {
            string strSQL = " UPDATE Main.Designation  SET ";
          
            strSQL = strSQL + "DesgCode='" + Utils.ReplaceChars(this._DesgCode) + "',";
            strSQL = strSQL + "DesgName='" + Utils.ReplaceChars(this._DesgName) + "'";

            strSQL = strSQL + " WHERE DesgCode ="
            + "'" + Utils.ReplaceChars(RefDesgCode) + "'";

            return mDAL.ExecuteQuery(strSQL,"SaveAsEdit");
        }
        /// <summary>
        /// A null, empty or whitespace SearchDesg lists every designation; any other value keeps
        /// only rows with exactly that code. There is no ORDER BY, and DBNull columns become empty
        /// strings.
        /// </summary>
        public List<Designation> GetAllDesignation(DAL mDAL, string SearchDesg)
        {
            string strSQL;
            string strFilter = "";
            if (!string.IsNullOrWhiteSpace(SearchDesg))
            { strFilter = " WHERE DesgCode='" + Utils.ReplaceChars(SearchDesg) + "'"; }
            strSQL = " SELECT DesgCode,DesgName FROM Main.Designation " + strFilter;

            using (DataTable dt = mDAL.GetRecordsAsDataTable(strSQL, "GetAllDesignation"))
            {
                List<Designation> rtnList = new List<Designation>();
                foreach (DataRow dr in dt.Rows)
                {
                    Designation rtn = new Designation();
                    rtn._DesgCode = Convert.ToString(dr["DesgCode"] == DBNull.Value ? "" : dr["DesgCode"]);
                    rtn._DesgName = Convert.ToString(dr["DesgName"] == DBNull.Value ? "" : dr["DesgName"]);
                    rtnList.Add(rtn);
                }


                return rtnList;
            }


        }
        public string DesgCode
        {
            get
            {
                return _DesgCode;
            }
            set
            {
                this._DesgCode = value;
            }
        }
        public string DesgName
        {
            get
            {
                return _DesgName;
            }
            set
            {
                this._DesgName = value;
            }
        }
    }
}
