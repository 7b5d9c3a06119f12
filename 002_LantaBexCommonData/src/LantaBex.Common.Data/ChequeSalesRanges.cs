/*
 * Loads and saves rows of Main.ChequeSalesRanges, and every column, StartNo and EndNo included, is
 * carried as text. GetRecords reads the whole table without a filter. SaveAsNew and SaveAsEdit
 * build an INSERT or an UPDATE from the instance's properties, run it through DAL.ExecuteQuery and
 * return its result. Edits find their rows by RefID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
using System.ComponentModel.DataAnnotations;

namespace LantaBex.Common.Data
{
    public class ChequeSalesRanges
    {
        public string RefID { get; set; }
        public string ChequeCode { get; set; }
        public string BranchCode { get; set; }
        public string BatchDate { get; set; }
        /// <summary>
        /// These are strings, so nothing here checks that they are numeric or that StartNo comes
        /// before EndNo.
        /// </summary>
        public string StartNo { get; set; }
        public string EndNo { get; set; }
        public string AuditName { get; set; }

        public ChequeSalesRanges() { }

        /// <summary>
        /// Returns one object per table row, in the order the DAL yields them, with every DBNull
        /// column turned into an empty string.
        /// </summary>
        public List<ChequeSalesRanges> GetRecords(DAL mDAL, string DBName)
        {
            string Sql = "SELECT RefID,ChequeCode,BranchCode,BatchDate,StartNo,EndNo,AuditName FROM Main.ChequeSalesRanges";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(Sql, "GetRecords"))
            {
                List<ChequeSalesRanges> li = new List<ChequeSalesRanges>();
                foreach (DataRow rw in dt.Rows)
                {
                    ChequeSalesRanges m = new ChequeSalesRanges();
                    m.RefID = Convert.ToString(rw["RefID"] == DBNull.Value ? "" : rw["RefID"]);
                    m.ChequeCode = Convert.ToString(rw["ChequeCode"] == DBNull.Value ? "" : rw["ChequeCode"]);
                    m.BranchCode = Convert.ToString(rw["BranchCode"] == DBNull.Value ? "" : rw["BranchCode"]);
                    // Read with plain Convert.ToString rather than the DATE_FORMAT used for
                    // transactions, so this text depends on the column type and on how the DAL
                    // converts it.
                    m.BatchDate = Convert.ToString(rw["BatchDate"] == DBNull.Value ? "" : rw["BatchDate"]);
                    m.StartNo = Convert.ToString(rw["StartNo"] == DBNull.Value ? "" : rw["StartNo"]);
                    m.EndNo = Convert.ToString(rw["EndNo"] == DBNull.Value ? "" : rw["EndNo"]);
                    m.AuditName = Convert.ToString(rw["AuditName"] == DBNull.Value ? "" : rw["AuditName"]);
                    li.Add(m);
                }
                return li;
            }
        }

        /// <summary>
        /// Blank text properties become NULL and the others are quoted after Utils.ReplaceChars.
        /// The column list and the values share one order, and AuditName closes the list.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string Sql = "";
            Sql += "INSERT INTO Main.ChequeSalesRanges(RefID,ChequeCode,BranchCode,BatchDate,StartNo,EndNo,AuditName)VALUES(";
            Sql += (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            Sql += (string.IsNullOrWhiteSpace(ChequeCode) ? "NULL," : "'" + Utils.ReplaceChars(ChequeCode) + "',");
            Sql += (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            Sql += (string.IsNullOrWhiteSpace(BatchDate) ? "NULL," : "'" + Utils.ReplaceChars(BatchDate) + "',");
            Sql += (string.IsNullOrWhiteSpace(StartNo) ? "NULL," : "'" + Utils.ReplaceChars(StartNo) + "',");
            Sql += (string.IsNullOrWhiteSpace(EndNo) ? "NULL," : "'" + Utils.ReplaceChars(EndNo) + "',");
            Sql += (string.IsNullOrWhiteSpace(AuditName) ? "NULL)" : "'" + Utils.ReplaceChars(AuditName) + "')");
            return mDAL.ExecuteQuery(Sql, "SaveAsNew");
        }

        /// <summary>
        /// Updates the rows whose RefID equals RefRefID. RefID is assigned as well, so when the key
        /// changes RefRefID must hold the old one: moving row R1 to RefID R2 needs RefID set to R2
        /// and RefRefID set to R1.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefRefID)
        {
            string Sql = " UPDATE Main.ChequeSalesRanges SET ";
            Sql += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            Sql += "ChequeCode=" + (string.IsNullOrWhiteSpace(ChequeCode) ? "NULL," : "'" + Utils.ReplaceChars(ChequeCode) + "',");
            Sql += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            Sql += "BatchDate=" + (string.IsNullOrWhiteSpace(BatchDate) ? "NULL," : "'" + Utils.ReplaceChars(BatchDate) + "',");
            Sql += "StartNo=" + (string.IsNullOrWhiteSpace(StartNo) ? "NULL," : "'" + Utils.ReplaceChars(StartNo) + "',");
            Sql += "EndNo=" + (string.IsNullOrWhiteSpace(EndNo) ? "NULL," : "'" + Utils.ReplaceChars(EndNo) + "',");
            Sql += "AuditName=" + (string.IsNullOrWhiteSpace(AuditName) ? "NULL" : "'" + Utils.ReplaceChars(AuditName) + "'");
            Sql += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";
            return mDAL.ExecuteQuery(Sql, "SaveAsEdit");
        }


    }
}
