/*
 * Maps rows of the mpesa schema's mpesa_statements table to mpesa_statements objects and back
 * through a caller-supplied DAL. GetRecords returns rows that have a receipt, optionally just
 * those for one receipt number, reading statement_date as text, NULL text as "" and a NULL paid_in
 * as 0. SaveAsNew inserts every column except statement_id. SaveAsEdit rewrites those same columns
 * on the rows whose receipt matches the argument, so receipt serves as the lookup key on both read
 * and update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
   public class mpesa_statements
    {
        public string statement_id { get; set; }
        public string receipt { get; set; }
        public string statement_date { get; set; }
        public string details { get; set; }
        public string statement_status { get; set; }
        public string withdrawn { get; set; }
        public decimal paid_in { get; set; }
        public string balance { get; set; }
        public string statement_type { get; set; }
        public string payment_from_mobile { get; set; }
        public string payment_from_names { get; set; }
        public string payment_to_account { get; set; }
        public string process_status { get; set; }
        public string Deleted { get; set; }
        public mpesa_statements() { }
        /// <summary>
        /// A blank receiptNo adds no filter, so every row with a non-NULL receipt is returned.
        /// </summary>
        public List<mpesa_statements> GetRecords(DAL mDAL, string receiptNo)
        {
            // statement_date is cast to text, so the property holds whatever text the database
            // produces for that value. Because of the receipt IS NOT NULL condition, a row
            // inserted with a blank receipt, which SaveAsNew stores as NULL, is never read back.
            string sqlStmt = "SELECT statement_id,receipt,CAST(statement_date AS CHAR) AS statement_date,details,statement_status,withdrawn,paid_in,balance,statement_type,payment_from_mobile,payment_from_names,payment_to_account,process_status,Deleted FROM mpesa.mpesa_statements WHERE receipt IS NOT NULL  ";

            if (!Utils.StringIsNullOrWhiteSpace(receiptNo))
            {
                sqlStmt = sqlStmt + " AND receipt='" + Utils.ReplaceChars(receiptNo) + "' ";
            }
            
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(sqlStmt))
            {
                List<mpesa_statements> lstRecords = new List<mpesa_statements>();
                foreach (DataRow drw in dtbl.Rows)
                {
                    mpesa_statements mRecord = new mpesa_statements();

                    // statement_id is read as text, but neither save method writes it.
                    mRecord.statement_id = Convert.ToString(drw["statement_id"] == DBNull.Value ? "" : drw["statement_id"]);
                    mRecord.receipt = Convert.ToString(drw["receipt"] == DBNull.Value ? "" : drw["receipt"]);
                    mRecord.statement_date = Convert.ToString(drw["statement_date"] == DBNull.Value ? "" : drw["statement_date"]);
                    mRecord.details = Convert.ToString(drw["details"] == DBNull.Value ? "" : drw["details"]);
                    mRecord.statement_status = Convert.ToString(drw["statement_status"] == DBNull.Value ? "" : drw["statement_status"]);
                    mRecord.withdrawn = Convert.ToString(drw["withdrawn"] == DBNull.Value ? "" : drw["withdrawn"]);
                    // paid_in is the only numeric property, and a NULL reads as 0. withdrawn and
                    // balance stay text, so a NULL in either reads as "".
                    mRecord.paid_in = Convert.ToDecimal(drw["paid_in"] == DBNull.Value ? "0" : drw["paid_in"]);
                    mRecord.balance = Convert.ToString(drw["balance"] == DBNull.Value ? "" : drw["balance"]);
                    mRecord.statement_type = Convert.ToString(drw["statement_type"] == DBNull.Value ? "" : drw["statement_type"]);
                    mRecord.payment_from_mobile = Convert.ToString(drw["payment_from_mobile"] == DBNull.Value ? "" : drw["payment_from_mobile"]);
                    mRecord.payment_from_names = Convert.ToString(drw["payment_from_names"] == DBNull.Value ? "" : drw["payment_from_names"]);
                    mRecord.payment_to_account = Convert.ToString(drw["payment_to_account"] == DBNull.Value ? "" : drw["payment_to_account"]);
                    mRecord.process_status = Convert.ToString(drw["process_status"] == DBNull.Value ? "" : drw["process_status"]);
                    mRecord.Deleted = Convert.ToString(drw["Deleted"] == DBNull.Value ? "" : drw["Deleted"]);
                    
                    lstRecords.Add(mRecord);
                }

                return lstRecords;
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
            // statement_id is missing from the column list, so a new row takes whatever value the
            // table supplies for it, and the property's value is ignored on insert.
            string sqlStmt = "INSERT INTO mpesa.mpesa_statements(receipt,statement_date,details,statement_status,withdrawn,paid_in,balance,statement_type,payment_from_mobile,payment_from_names,payment_to_account,process_status,Deleted)VALUES(" ;
            
            sqlStmt += string.IsNullOrWhiteSpace(receipt) ? "NULL," : "'" + Utils.ReplaceChars(receipt) + "',";
            // statement_date is inserted as the text given, without conversion, so it must be in a
            // form the database accepts for that column.
            sqlStmt += string.IsNullOrWhiteSpace(statement_date) ? "NULL," : "'" + Utils.ReplaceChars(statement_date) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(details) ? "NULL," : "'" + Utils.ReplaceChars(details) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(statement_status) ? "NULL," : "'" + Utils.ReplaceChars(statement_status) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(withdrawn) ? "NULL," : "'" + Utils.ReplaceChars(withdrawn) + "',";
            // paid_in is always written, quoted and formatted by the current culture's
            // decimal.ToString(), so a default object inserts 0.
            sqlStmt = sqlStmt + "'" + paid_in.ToString() + "',";
            sqlStmt += string.IsNullOrWhiteSpace(balance) ? "NULL," : "'" + Utils.ReplaceChars(balance) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(statement_type) ? "NULL," : "'" + Utils.ReplaceChars(statement_type) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(payment_from_mobile) ? "NULL," : "'" + Utils.ReplaceChars(payment_from_mobile) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(payment_from_names) ? "NULL," : "'" + Utils.ReplaceChars(payment_from_names) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(payment_to_account) ? "NULL," : "'" + Utils.ReplaceChars(payment_to_account) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(process_status) ? "NULL," : "'" + Utils.ReplaceChars(process_status) + "',";
            // The last column closes the VALUES list instead of adding a comma.
            sqlStmt += string.IsNullOrWhiteSpace(Deleted) ? "NULL)" : "'" + Utils.ReplaceChars(Deleted) + "')";
          
            return mDAL.ExecuteQuery(sqlStmt);
        }

        public int SaveAsEdit(DAL mDAL, string receiptNo)
        {
            string sqlStmt = " UPDATE mpesa.mpesa_statements SET ";
           
            // Every column except statement_id is overwritten, receipt included. To change a
            // receipt, put the new value in the property and the current one in receiptNo.
            sqlStmt = sqlStmt + "receipt=" + (string.IsNullOrWhiteSpace(receipt) ? "NULL," : "'" + Utils.ReplaceChars(receipt) + "',");
            sqlStmt = sqlStmt + "statement_date=" + (string.IsNullOrWhiteSpace(statement_date) ? "NULL," : "'" + Utils.ReplaceChars(statement_date) + "',");
            sqlStmt = sqlStmt + "details=" + (string.IsNullOrWhiteSpace(details) ? "NULL," : "'" + Utils.ReplaceChars(details) + "',");
            sqlStmt = sqlStmt + "statement_status=" + (string.IsNullOrWhiteSpace(statement_status) ? "NULL," : "'" + Utils.ReplaceChars(statement_status) + "',");
            sqlStmt = sqlStmt + "withdrawn=" + (string.IsNullOrWhiteSpace(withdrawn) ? "NULL," : "'" + Utils.ReplaceChars(withdrawn) + "',");
            // paid_in is always written, even when it was never set, so an edit from a fresh
            // object stores 0.
            sqlStmt = sqlStmt + "paid_in='" + paid_in.ToString() + "',";
            sqlStmt = sqlStmt + "balance=" + (string.IsNullOrWhiteSpace(balance) ? "NULL," : "'" + Utils.ReplaceChars(balance) + "',");
            sqlStmt = sqlStmt + "statement_type=" + (string.IsNullOrWhiteSpace(statement_type) ? "NULL," : "'" + Utils.ReplaceChars(statement_type) + "',");
            sqlStmt = sqlStmt + "payment_from_mobile=" + (string.IsNullOrWhiteSpace(payment_from_mobile) ? "NULL," : "'" + Utils.ReplaceChars(payment_from_mobile) + "',");
            sqlStmt = sqlStmt + "payment_from_names=" + (string.IsNullOrWhiteSpace(payment_from_names) ? "NULL," : "'" + Utils.ReplaceChars(payment_from_names) + "',");
            sqlStmt = sqlStmt + "payment_to_account=" + (string.IsNullOrWhiteSpace(payment_to_account) ? "NULL," : "'" + Utils.ReplaceChars(payment_to_account) + "',");
            sqlStmt = sqlStmt + "process_status=" + (string.IsNullOrWhiteSpace(process_status) ? "NULL," : "'" + Utils.ReplaceChars(process_status) + "',");
            sqlStmt = sqlStmt + "Deleted=" + (string.IsNullOrWhiteSpace(Deleted) ? "NULL" : "'" + Utils.ReplaceChars(Deleted) + "'");

            // Every row whose receipt equals receiptNo gets these values. Rows sharing a receipt
            // are all updated together.
            sqlStmt = sqlStmt + " WHERE receipt ='" + Utils.ReplaceChars(receiptNo) + "'";

            return mDAL.ExecuteQuery(sqlStmt);
        }
    }
}
