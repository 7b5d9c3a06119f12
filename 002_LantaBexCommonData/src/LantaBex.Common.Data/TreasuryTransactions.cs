/*
 * Reads and inserts treasury transaction rows in a TreasuryTransactions table, with the database
 * name supplied on each call so one class can serve several databases. Every field, including
 * amounts and balances, is held as a string. GetRecords converts each column to text and returns
 * TransDate as day/month/four-digit-year text. SaveAsNew inserts the current property values as
 * quoted text or NULL, and the result of ExecuteQuery is passed back. The two methods share no
 * state beyond the instance's properties, and no update or delete exists here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class TreasuryTransactions
    {

        #region Properties 

        public string EntryNumber { get; set; }

        public string TransName { get; set; }

        public string Details { get; set; }

        public string UserName { get; set; }

        public string TreasuryAccountCode { get; set; }

        /// <summary>
        /// GetRecords fills this as dd/mm/yyyy text. SaveAsNew inserts whatever text is set,
        /// without converting it.
        /// </summary>
        public string TransDate { get; set; }

        public string TransTime { get; set; }

        public string DebitAccount { get; set; }

        public string CreditAccount { get; set; }

        /// <summary>
        /// Amount, DebitAmount, CreditAmount, OldBal and NewBal are strings. The database receives
        /// them as quoted text and does any conversion itself.
        /// </summary>
        public string Amount { get; set; }

        public string DocNo { get; set; }

        public string EntryStamp { get; set; }

        public string ModuleName { get; set; }

        public string DebitAmount { get; set; }

        public string CreditAmount { get; set; }

        public string OldBal { get; set; }

        public string NewBal { get; set; }

        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TreasuryTransactions()
        {

        }

        /// <summary>
        /// This Method returns records as List<T>.    
        /// </summary>
        /// <param name="mDAL"> DAL object</param>
        /// <returns>List<TreasuryTransactions></returns>
        public List<TreasuryTransactions> GetRecords(DAL mDAL, string DBName)
        {
            // DBName is placed into the table name exactly as given. DATE_FORMAT with '%d/%m/%Y'
            // gives two-digit day and month and a four-digit year, and CAST AS CHAR returns that
            // as text. There is no WHERE or ORDER BY, so every row is returned in whatever order
            // the database yields.
            string query = "SELECT EntryNumber,TransName,Details,UserName,TreasuryAccountCode,CAST(DATE_FORMAT(TransDate,'%d/%m/%Y') AS CHAR) AS TransDate,TransTime,DebitAccount,CreditAccount,Amount,DocNo,EntryStamp,ModuleName,DebitAmount,CreditAmount,OldBal,NewBal FROM " + DBName + ".TreasuryTransactions ";


            // ToList finishes inside the using block, before the DataTable is disposed.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(query, "GetRecords"))
            {

                return (from DataRow dr in dt.Rows
                        select new TreasuryTransactions()
                        {
                            // Any NULL column becomes "". Numeric and time columns are turned into
                            // text by Convert.ToString, which uses the current culture's
                            // formatting.
                            EntryNumber = Convert.ToString((dr["EntryNumber"] == DBNull.Value) ? "" : dr["EntryNumber"]),
                            TransName = Convert.ToString((dr["TransName"] == DBNull.Value) ? "" : dr["TransName"]),
                            Details = Convert.ToString((dr["Details"] == DBNull.Value) ? "" : dr["Details"]),
                            UserName = Convert.ToString((dr["UserName"] == DBNull.Value) ? "" : dr["UserName"]),
                            TreasuryAccountCode = Convert.ToString((dr["TreasuryAccountCode"] == DBNull.Value) ? "" : dr["TreasuryAccountCode"]),
                            TransDate = Convert.ToString((dr["TransDate"] == DBNull.Value) ? "" : dr["TransDate"]),
                            TransTime = Convert.ToString((dr["TransTime"] == DBNull.Value) ? "" : dr["TransTime"]),
                            DebitAccount = Convert.ToString((dr["DebitAccount"] == DBNull.Value) ? "" : dr["DebitAccount"]),
                            CreditAccount = Convert.ToString((dr["CreditAccount"] == DBNull.Value) ? "" : dr["CreditAccount"]),
                            Amount = Convert.ToString((dr["Amount"] == DBNull.Value) ? "" : dr["Amount"]),
                            DocNo = Convert.ToString((dr["DocNo"] == DBNull.Value) ? "" : dr["DocNo"]),
                            EntryStamp = Convert.ToString((dr["EntryStamp"] == DBNull.Value) ? "" : dr["EntryStamp"]),
                            ModuleName = Convert.ToString((dr["ModuleName"] == DBNull.Value) ? "" : dr["ModuleName"]),
                            DebitAmount = Convert.ToString((dr["DebitAmount"] == DBNull.Value) ? "" : dr["DebitAmount"]),
                            CreditAmount = Convert.ToString((dr["CreditAmount"] == DBNull.Value) ? "" : dr["CreditAmount"]),
                            OldBal = Convert.ToString((dr["OldBal"] == DBNull.Value) ? "" : dr["OldBal"]),
                            NewBal = Convert.ToString((dr["NewBal"] == DBNull.Value) ? "" : dr["NewBal"]),
                        }).ToList();


            }
        }
    
        /// <summary>
        /// This Method Save Entry as new Record.  
        /// </summary>
        /// <param name="mDAL"> DAL Object.</param>
        /// <returns>integer</returns>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            //INSERT NEW RECORD.
            string query = "INSERT INTO " + DBName + ".TreasuryTransactions(EntryNumber,TransName,Details,UserName,TreasuryAccountCode,TransDate,TransTime,DebitAccount,CreditAccount,Amount,DocNo,EntryStamp,ModuleName,DebitAmount,CreditAmount,OldBal,NewBal)VALUES(";

            // Each blank value becomes NULL, and every other value, numeric ones included, is
            // quoted. The order of these appends must match the column list above.
            query += string.IsNullOrWhiteSpace(EntryNumber) ? "NULL," : "'" + Utils.ReplaceChars(EntryNumber) + "',";
            query += string.IsNullOrWhiteSpace(TransName) ? "NULL," : "'" + Utils.ReplaceChars(TransName) + "',";
            query += string.IsNullOrWhiteSpace(Details) ? "NULL," : "'" + Utils.ReplaceChars(Details) + "',";
            query += string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',";
            query += string.IsNullOrWhiteSpace(TreasuryAccountCode) ? "NULL," : "'" + Utils.ReplaceChars(TreasuryAccountCode) + "',";
            query += string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',";
            query += string.IsNullOrWhiteSpace(TransTime) ? "NULL," : "'" + Utils.ReplaceChars(TransTime) + "',";
            query += string.IsNullOrWhiteSpace(DebitAccount) ? "NULL," : "'" + Utils.ReplaceChars(DebitAccount) + "',";
            query += string.IsNullOrWhiteSpace(CreditAccount) ? "NULL," : "'" + Utils.ReplaceChars(CreditAccount) + "',";
            // Amounts are sent as quoted strings and are not formatted with any culture, so the
            // text set on the property reaches the database unchanged apart from ReplaceChars.
            query += string.IsNullOrWhiteSpace(Amount) ? "NULL," : "'" + Utils.ReplaceChars(Amount) + "',";
            query += string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',";
            query += string.IsNullOrWhiteSpace(EntryStamp) ? "NULL," : "'" + Utils.ReplaceChars(EntryStamp) + "',";
            query += string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',";
            query += string.IsNullOrWhiteSpace(DebitAmount) ? "NULL," : "'" + Utils.ReplaceChars(DebitAmount) + "',";
            query += string.IsNullOrWhiteSpace(CreditAmount) ? "NULL," : "'" + Utils.ReplaceChars(CreditAmount) + "',";
            query += string.IsNullOrWhiteSpace(OldBal) ? "NULL," : "'" + Utils.ReplaceChars(OldBal) + "',";
            // The last value closes the VALUES parenthesis.
            query += string.IsNullOrWhiteSpace(NewBal) ? "NULL)" : "'" + Utils.ReplaceChars(NewBal) + "')";
            
            // Returns whatever ExecuteQuery reports for the insert.
            return mDAL.ExecuteQuery(query, "SaveAsNew");

        }

    }


}
