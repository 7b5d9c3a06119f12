/*
 * Reads and writes Main.ChequeSaleType, the table that ChequeLeafTransaction.GetRecords joins to
 * for ChequeSaleName. GetRecords copies rows into new objects. SaveAsNew and SaveAsEdit turn the
 * instance's properties into an INSERT or an UPDATE and run it through DAL.ExecuteQuery. The
 * schema is fixed in every statement, so none of the methods takes a database name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
using System.ComponentModel.DataAnnotations;

namespace LantaBex.Common.Data
{
    public class ChequeSaleType
    {
        public string TrxType { get; set; }
        public string MyID { get; set; }
        public string ClassCode { get; set; }
        public string ChequeSaleName { get; set; }
        public string DebitAcc { get; set; }
        public string CommAcc { get; set; }
        public decimal CommAmount { get; set; }
        public string Comm2Acc { get; set; }
        public decimal PercentAge { get; set; }

        public ChequeSaleType() { }

        /// <summary>
        /// Returns every row with a non-null ClassCode. When Utils.StringIsNullOrWhiteSpace returns
        /// false for chequeTypeCode, only rows whose MyID equals it are returned. The ClassCode
        /// clause also gives that optional filter a WHERE to join with AND.
        /// </summary>
        public List<ChequeSaleType> GetRecords(DAL mDAL, string chequeTypeCode)
        {
            string Sql = "SELECT TrxType,MyID,ClassCode,ChequeSaleName,DebitAcc,CommAcc,CommAmount,Comm2Acc,PercentAge FROM Main.ChequeSaleType WHERE ClassCode IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(chequeTypeCode)) {
                Sql += " AND MyID='" + Utils.ReplaceChars(chequeTypeCode) + "'";
            }

            using (DataTable dt = mDAL.GetRecordsAsDataTable(Sql, "GetRecords"))
            {
                List<ChequeSaleType> li = new List<ChequeSaleType>();
                foreach (DataRow rw in dt.Rows)
                {
                    ChequeSaleType m = new ChequeSaleType();
                    m.TrxType = Convert.ToString(rw["TrxType"] == DBNull.Value ? "" : rw["TrxType"]);
                    m.MyID = Convert.ToString(rw["MyID"] == DBNull.Value ? "" : rw["MyID"]);
                    m.ClassCode = Convert.ToString(rw["ClassCode"] == DBNull.Value ? "" : rw["ClassCode"]);
                    m.ChequeSaleName = Convert.ToString(rw["ChequeSaleName"] == DBNull.Value ? "" : rw["ChequeSaleName"]);
                    m.DebitAcc = Convert.ToString(rw["DebitAcc"] == DBNull.Value ? "" : rw["DebitAcc"]);
                    m.CommAcc = Convert.ToString(rw["CommAcc"] == DBNull.Value ? "" : rw["CommAcc"]);
                    // A NULL CommAmount or PercentAge reads back as 0, and NULL text reads back as
                    // an empty string, so loaded objects hold no nulls.
                    m.CommAmount = Convert.ToDecimal(rw["CommAmount"] == DBNull.Value ? 0 : rw["CommAmount"]);
                    m.Comm2Acc = Convert.ToString(rw["Comm2Acc"] == DBNull.Value ? "" : rw["Comm2Acc"]);
                    m.PercentAge = Convert.ToDecimal(rw["PercentAge"] == DBNull.Value ? 0 : rw["PercentAge"]);
                    li.Add(m);
                }
                return li;
            }
        }

        /// <summary>
        /// Blank text properties become NULL. CommAmount and PercentAge have no NULL branch and are
        /// always written quoted, so an unset instance stores 0 for both. PercentAge is the last
        /// value, so its piece closes the VALUES list.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string Sql = "";
            Sql += "INSERT INTO Main.ChequeSaleType(TrxType,MyID,ClassCode,ChequeSaleName,DebitAcc,CommAcc,CommAmount,Comm2Acc,PercentAge)VALUES(";
            Sql += (string.IsNullOrWhiteSpace(TrxType) ? "NULL," : "'" + Utils.ReplaceChars(TrxType) + "',");
            Sql += (string.IsNullOrWhiteSpace(MyID) ? "NULL," : "'" + Utils.ReplaceChars(MyID) + "',");
            Sql += (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            Sql += (string.IsNullOrWhiteSpace(ChequeSaleName) ? "NULL," : "'" + Utils.ReplaceChars(ChequeSaleName) + "',");
            Sql += (string.IsNullOrWhiteSpace(DebitAcc) ? "NULL," : "'" + Utils.ReplaceChars(DebitAcc) + "',");
            Sql += (string.IsNullOrWhiteSpace(CommAcc) ? "NULL," : "'" + Utils.ReplaceChars(CommAcc) + "',");
            Sql += ("'" + Utils.ReplaceChars(CommAmount.ToString()) + "',");
            Sql += (string.IsNullOrWhiteSpace(Comm2Acc) ? "NULL," : "'" + Utils.ReplaceChars(Comm2Acc) + "',");
            Sql += ("'" + Utils.ReplaceChars(PercentAge.ToString()) + "')");
            return mDAL.ExecuteQuery(Sql, "SaveAsNew");
        }

        /// <summary>
        /// Updates the rows whose MyID equals RefMyID. MyID is also in the SET list, so a different
        /// MyID on the instance renames the matched rows, and a blank MyID sets it to NULL.
        /// Transactions that joined on the old MyID would then come back with an empty
        /// ChequeSaleName.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefMyID)
        {
            string Sql = " UPDATE Main.ChequeSaleType SET ";
            Sql += "TrxType=" + (string.IsNullOrWhiteSpace(TrxType) ? "NULL," : "'" + Utils.ReplaceChars(TrxType) + "',");
            Sql += "MyID=" + (string.IsNullOrWhiteSpace(MyID) ? "NULL," : "'" + Utils.ReplaceChars(MyID) + "',");
            Sql += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            Sql += "ChequeSaleName=" + (string.IsNullOrWhiteSpace(ChequeSaleName) ? "NULL," : "'" + Utils.ReplaceChars(ChequeSaleName) + "',");
            Sql += "DebitAcc=" + (string.IsNullOrWhiteSpace(DebitAcc) ? "NULL," : "'" + Utils.ReplaceChars(DebitAcc) + "',");
            Sql += "CommAcc=" + (string.IsNullOrWhiteSpace(CommAcc) ? "NULL," : "'" + Utils.ReplaceChars(CommAcc) + "',");
            Sql += "CommAmount='" + Utils.ReplaceChars(CommAmount.ToString()) + "',";
            Sql += "Comm2Acc=" + (string.IsNullOrWhiteSpace(Comm2Acc) ? "NULL," : "'" + Utils.ReplaceChars(Comm2Acc) + "',");
            Sql += "PercentAge='" + Utils.ReplaceChars(PercentAge.ToString()) + "'";
            Sql += " WHERE MyID ='" + Utils.ReplaceChars(RefMyID) + "'";
            return mDAL.ExecuteQuery(Sql, "SaveAsEdit");
        }


    }
}
