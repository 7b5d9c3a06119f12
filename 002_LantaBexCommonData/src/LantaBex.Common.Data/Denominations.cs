/*
 * Reads and writes the list of amounts held in Main.Denominations. Only DenominationAmount is
 * stored or loaded here. DenominationCount and DenominationValue are plain properties that this
 * code never sets or saves.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities ;

namespace LantaBex.Common.Data
{
    [Serializable]
    public class Denominations
    {
     
        public string DenominationAmount{get;set;}
        public string DenominationCount { get; set; }
        public string DenominationValue { get; set; }
       
        public Denominations()
        {

        }
        /// <summary>
        /// Returns one object per stored amount, ordered by DenominationAmount descending, with
        /// DBNull read as an empty string. An empty table gives an empty list.
        /// </summary>
        public List<Denominations> GetRecords(DAL mDAL)
        {
            string strSQL = "SELECT DenominationAmount FROM Main.Denominations ORDER BY DenominationAmount DESC";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strSQL, "GetRecords"))
            {
                List<Denominations> rtnList = new List<Denominations>();
                foreach (DataRow dr in dt.Rows)
                {
                    Denominations rtn = new Denominations();
                    rtn.DenominationAmount = Convert.ToString(dr["DenominationAmount"] == DBNull.Value ? "" : dr["DenominationAmount"]);
                    rtnList.Add(rtn);
                }
                return rtnList;
            }
        }

       
        /// <summary>
        /// A null, empty or whitespace DenominationAmount is inserted as SQL NULL rather than as an
        /// empty quoted string.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string strQuery;

            strQuery = "INSERT INTO Main.Denominations(DenominationAmount)VALUES(";
            strQuery += string.IsNullOrWhiteSpace(this.DenominationAmount) == true ? "NULL)" : "'" + Utils.ReplaceChars(this.DenominationAmount) + "')";
            return mDAL.ExecuteQuery(strQuery, "SaveAsNew");
        }
        /// <summary>
        /// The amount is itself the row key. The row whose DenominationAmount equals the
        /// denominationAmount argument receives this object's current amount, or NULL if that
        /// amount is blank.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string denominationAmount)
        {
            string strSQL = " UPDATE Main.Denominations SET ";

            strSQL = strSQL + "DenominationAmount=" + (string.IsNullOrWhiteSpace(this.DenominationAmount) == true ? "NULL" : "'" + Utils.ReplaceChars(this.DenominationAmount) + "'");
            strSQL = strSQL + " WHERE DenominationAmount ="
            + "'" + Utils.ReplaceChars(denominationAmount) + "'";
            return mDAL.ExecuteQuery(strSQL, "SaveAsEdit");
        }
    }
}
