/*
 * Loads and saves district codes and names in Main.Districts with SQL built from strings. The
 * constructor that takes a code loads one district, GetAllDistricts lists them all, and SaveAsNew
 * and SaveAsEdit write an instance back. Every database call goes through the DAL passed in, and
 * each value written or filtered passes through Utils.ReplaceChars.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities ;
namespace LantaBex.Common.Data
{
   public class Districts
   {
        private string _DistrictsCode;
        private string _DistrictsName;
        public Districts()
        {

        }
        /// <summary>
        /// Copies the matching row into this instance. With no match both fields stay null; if
        /// several rows come back, the last row's values are kept.
        /// </summary>
        public Districts(string DistrictsCode, DAL mDAL)
        {
            string strSQL;
            strSQL = " SELECT DistrictsCode,DistrictsName FROM Main.Districts WHERE DistrictsCode='" + Utils.ReplaceChars(DistrictsCode) + "'";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strSQL, ".ctor"))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    this._DistrictsCode = Convert.ToString(dr["DistrictsCode"] == DBNull.Value ? "" : dr["DistrictsCode"]);
                    this._DistrictsName = Convert.ToString(dr["DistrictsName"] == DBNull.Value ? "" : dr["DistrictsName"]);
                }
            }
        }

        /// <summary>
        /// Both columns are always written as quoted strings, so nothing is sent as SQL NULL. The
        /// result is whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string strQuery;

            strQuery = "INSERT INTO Main.Districts(DistrictsCode,DistrictsName)VALUES(";
             
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._DistrictsCode) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._DistrictsName) + "')";         

               return mDAL.ExecuteQuery(strQuery,"SaveAsNew");
        }
        /// <summary>
        /// The row whose code equals RefDistrictsCode receives both current fields. Setting a new
        /// DistrictsCode and passing the old one here therefore renames the code.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string RefDistrictsCode)
        {
            string strSQL = " UPDATE Main.Districts  SET ";
          
            strSQL = strSQL + "DistrictsCode='" + Utils.ReplaceChars(this._DistrictsCode) + "',";
            strSQL = strSQL + "DistrictsName='" + Utils.ReplaceChars(this._DistrictsName) + "'";

            strSQL = strSQL + " WHERE DistrictsCode ="
            + "'" + Utils.ReplaceChars(RefDistrictsCode) + "'";

            return mDAL.ExecuteQuery(strSQL,"SaveAsEdit");
        }


        /// <summary>
        /// Returns every district with no filter and no ORDER BY, so rows arrive in whatever order
        /// the database yields. DBNull values become empty strings, and an empty table gives an
        /// empty list.
        /// </summary>
        public List<Districts> GetAllDistricts(DAL mDAL)
        {
            string strSQL;


            strSQL = " SELECT DistrictsCode,DistrictsName FROM Main.Districts";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(strSQL, "GetAllDistricts"))
            {
                List<Districts> rtnList = new List<Districts>();
                foreach (DataRow dr in dt.Rows)
                {
                    Districts rtn = new Districts();
                    rtn._DistrictsCode = Convert.ToString(dr["DistrictsCode"] == DBNull.Value ? "" : dr["DistrictsCode"]);
                    rtn._DistrictsName = Convert.ToString(dr["DistrictsName"] == DBNull.Value ? "" : dr["DistrictsName"]);
                    rtnList.Add(rtn);
                }
                return rtnList;
            }
        }

        public string DistrictsCode
        {
            get
            {
                return _DistrictsCode;
            }
            set
            {
                this._DistrictsCode = value;
            }
        }
        public string DistrictsName
        {
            get
            {
                return _DistrictsName;
            }
            set
            {
                this._DistrictsName = value;
            }
        }
    }
}
