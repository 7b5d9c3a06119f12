/*
 * Reads and inserts batch header rows in the OtherCreditAdviceControl table of a given database,
 * using one table for all periods. GetRecords appends optional batch, payment-type and period
 * filters to a base query and maps each row into a new instance, turning NULLs into empty strings.
 * SaveAsNew writes the current instance's properties as one new row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class OtherCreditAdviceControl
    {
        public string BatchNo { get; set; }
        public string Period { get; set; }
        public string BatchDate { get; set; }
        public string ChqNo { get; set; }
        public string PaymentType { get; set; }
        public string PaymentDescription { get; set; }
        public string BranchCode { get; set; }

        public OtherCreditAdviceControl()
        {
        }

        /// <summary>
        /// Passing all filters blank returns every row with a non-null BatchNo. BatchDate is
        /// returned as dd/mm/yyyy text rather than as a date value.
        /// </summary>
        public List<OtherCreditAdviceControl> GetRecords(DAL mDAL, string DBName, string batchNo, string paymentType, string periodCode)
        {
            // The base condition BatchNo IS NOT NULL lets each optional filter be appended with
            // AND. For example, a batchNo with paymentType and periodCode blank adds only the
            // BatchNo condition.
            var SQL = "SELECT BatchNo,Period,CAST(DATE_FORMAT(BatchDate,'%d/%m/%Y') AS CHAR) AS BatchDate,ChqNo,PaymentType,PaymentDescription,BranchCode FROM " + DBName + ".OtherCreditAdviceControl WHERE BatchNo IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(batchNo))
                SQL += " AND BatchNo='" + Utils.ReplaceChars(batchNo) + "' ";
            if (!Utils.StringIsNullOrWhiteSpace(paymentType))
                SQL += " AND PaymentType='" + Utils.ReplaceChars(paymentType) + "' ";
            if (!Utils.StringIsNullOrWhiteSpace(periodCode))
                SQL += " AND Period='" + Utils.ReplaceChars(periodCode) + "' ";
            // The DataTable is disposed when the block ends, after every row has been copied into
            // a new instance.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(SQL))
            {
                var D = new List<OtherCreditAdviceControl>();
                foreach (DataRow dr in dt.Rows)
                {
                    var K = new OtherCreditAdviceControl();
                    K.BatchNo = Convert.ToString(dr["BatchNo"] == DBNull.Value ? "" : dr["BatchNo"]);
                    K.Period = Convert.ToString(dr["Period"] == DBNull.Value ? "" : dr["Period"]);
                    K.BatchDate = Convert.ToString(dr["BatchDate"] == DBNull.Value ? "" : dr["BatchDate"]);
                    K.ChqNo = Convert.ToString(dr["ChqNo"] == DBNull.Value ? "" : dr["ChqNo"]);
                    K.PaymentType = Convert.ToString(dr["PaymentType"] == DBNull.Value ? "" : dr["PaymentType"]);
                    K.PaymentDescription = Convert.ToString(dr["PaymentDescription"] == DBNull.Value ? "" : dr["PaymentDescription"]);
                    K.BranchCode = Convert.ToString(dr["BranchCode"] == DBNull.Value ? "" : dr["BranchCode"]);
                    D.Add(K);
                }
                return D;
            }
        }

        /// <summary>
        /// Values follow the column order: a blank property becomes NULL and others are quoted
        /// after Utils.ReplaceChars. BatchDate is sent as the text given, so it must be in a form
        /// the database accepts for that column. Returns whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string dbName)
        {
            var SQL = "INSERT INTO " + dbName + ".OtherCreditAdviceControl(BatchNo,Period,BatchDate,ChqNo,PaymentType,PaymentDescription,BranchCode)VALUES(";
            SQL += (string.IsNullOrWhiteSpace(BatchNo) ? "NULL," : ("'" + Utils.ReplaceChars(BatchNo) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Period) ? "NULL," : ("'" + Utils.ReplaceChars(Period) + "',"));
            SQL += (string.IsNullOrWhiteSpace(BatchDate) ? "NULL," : ("'" + Utils.ReplaceChars(BatchDate) + "',"));
            SQL += (string.IsNullOrWhiteSpace(ChqNo) ? "NULL," : ("'" + Utils.ReplaceChars(ChqNo) + "',"));
            SQL += (string.IsNullOrWhiteSpace(PaymentType) ? "NULL," : ("'" + Utils.ReplaceChars(PaymentType) + "',"));
            SQL += (string.IsNullOrWhiteSpace(PaymentDescription) ? "NULL," : ("'" + Utils.ReplaceChars(PaymentDescription) + "',"));
            // BranchCode is last, so it closes the VALUES list with a parenthesis instead of a
            // comma.
            SQL += (string.IsNullOrWhiteSpace(BranchCode) ? "NULL)" : ("'" + Utils.ReplaceChars(BranchCode) + "')"));
            return mDAL.ExecuteQuery(SQL);
        }

        public int SaveAsEdit(DAL mDAL, string dbName, string batchNo, string paymentType)
        {
            throw new LantaBexException("Method not tested/supported");
        }
    }
}
