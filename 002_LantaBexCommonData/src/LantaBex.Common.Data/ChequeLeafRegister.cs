/*
 * Keeps a register of cheque numbers in Main.ChequeLeafRegister. GetRecords lists every stored
 * number, and the two save methods insert or update one number, writing NULL when it is null or
 * blank.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LantaBex.Common.Data
{
    public class ChequeLeafRegister
    {
        public string ChequeNumber { get; set; }
        #region Methods

        public ChequeLeafRegister() { }

        public List<ChequeLeafRegister> GetRecords(DAL mDAL, string DBName)
        {
            // Reads all rows with no filter or ordering. A NULL number comes back as an empty
            // string.
            string sql = "SELECT ChequeNumber FROM Main.ChequeLeafRegister";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(sql))
            {
                List<ChequeLeafRegister> list = new List<ChequeLeafRegister>();
                foreach (DataRow dr in dt.Rows)
                {
                    ChequeLeafRegister xReg = new ChequeLeafRegister();
                    xReg.ChequeNumber = Convert.ToString(dr["ChequeNumber"] == DBNull.Value ? "" : dr["ChequeNumber"]);
                    list.Add(xReg);
                }
                return list;
            }
        }

        /// <summary>
        /// Save Record
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string sql = "INSERT INTO Main.ChequeLeafRegister(ChequeNumber)VALUES(";
            // Because string.IsNullOrWhiteSpace is used, "" or "   " is stored as NULL rather than
            // as text.
            sql += string.IsNullOrWhiteSpace(this.ChequeNumber)?"NULL)":"'" + Utilities.Utils.ReplaceChars(this.ChequeNumber) + "')";
            return mDAL.ExecuteQuery(sql);
        }

        /// <summary>
        /// Save Edited Record
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string Ref)
        {
            string sql = " UPDATE Main.ChequeLeafRegister SET ";
            sql = sql + "ChequeNumber=" + (string.IsNullOrWhiteSpace(this.ChequeNumber) ? "NULL" : "'" + Utilities.Utils.ReplaceChars(this.ChequeNumber) + "'");
            // Ref is the number to replace. Every row carrying it is updated, and a blank new
            // value turns it into NULL.
            sql = sql + " WHERE ChequeNumber='" + Utilities.Utils.ReplaceChars(Ref) + "'";
            return mDAL.ExecuteQuery(sql);
        }
        #endregion

    }
}
