/*
 * Reads and writes rows of the ChequeTransactions table in a caller-chosen database as plain
 * string-valued objects, with no lookups or computed columns. GetRecords pulls every row whose
 * AccountNumber is not NULL and copies each column into a new instance. SaveAsNew and SaveAsEdit
 * turn the settable properties of the instance they are called on into one INSERT or UPDATE
 * statement. Blank strings are written as SQL NULL, and all SQL is passed to the DAL as text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data {
    /// <summary>
    /// Holds the same columns as ChequeTransaction, but every column, Amount included, is a string,
    /// and nothing is drawn from other tables.
    /// </summary>
    public class ChequeTransactions {
        // Fields
        public string Period { get; set; }
        public string TransactionNum { get; set; }
        public string TellerName { get; set; }
        public string BatchDate { get; set; }
        public string ClassCode { get; set; }
        public string AccountNumber { get; set; }
        public string DocDate { get; set; }
        public string DocNumber { get; set; }
        public string ChequeCode { get; set; }
        public string ValDate { get; set; }
        public string ChequeNum { get; set; }
        public string MainBankCode { get; set; }
        public string Details { get; set; }
        public string BankAccount { get; set; }
        /// <summary>
        /// Kept as text, so a blank Amount is written as NULL and a non-blank one is sent as quoted
        /// text exactly as stored, for example '250.00'.
        /// </summary>
        public string Amount { get; set; }
        public string Status { get; set; }
        public string ClearSysCode { get; set; }
        public string ReValueReason { get; set; }

        public ChequeTransactions() { }
        /// <summary>
        /// Takes no filters: it returns one instance per row whose AccountNumber is not NULL, in
        /// DataTable order, and leaves the calling instance untouched.
        /// </summary>
        public List<ChequeTransactions> GetRecords(DAL mDAL, string DBName) {
            // Dates are selected raw, so BatchDate, DocDate and ValDate hold whatever text
            // Convert.ToString gives for the value the DAL returns, not a fixed dd/mm/yyyy form.
            string SqlScript = "SELECT Period,TransactionNum,TellerName,BatchDate,ClassCode,AccountNumber,DocDate,DocNumber,ChequeCode,ValDate,ChequeNum,MainBankCode,Details,BankAccount,Amount,Status,ClearSysCode,ReValueReason FROM " + DBName + ".ChequeTransactions WHERE AccountNumber IS NOT NULL ";
            using (DataTable mDt = mDAL.GetRecordsAsDataTable(SqlScript)) {
                List<ChequeTransactions> mSubJournals = new List<ChequeTransactions>();
                foreach (DataRow row in mDt.Rows) {
                    ChequeTransactions rec = new ChequeTransactions();
                    rec.Period = Convert.ToString(row["Period"] == DBNull.Value ? "" : row["Period"]);
                    rec.TransactionNum = Convert.ToString(row["TransactionNum"] == DBNull.Value ? "" : row["TransactionNum"]);
                    rec.TellerName = Convert.ToString(row["TellerName"] == DBNull.Value ? "" : row["TellerName"]);
                    rec.BatchDate = Convert.ToString(row["BatchDate"] == DBNull.Value ? "" : row["BatchDate"]);
                    rec.ClassCode = Convert.ToString(row["ClassCode"] == DBNull.Value ? "" : row["ClassCode"]);
                    rec.AccountNumber = Convert.ToString(row["AccountNumber"] == DBNull.Value ? "" : row["AccountNumber"]);
                    rec.DocDate = Convert.ToString(row["DocDate"] == DBNull.Value ? "" : row["DocDate"]);
                    rec.DocNumber = Convert.ToString(row["DocNumber"] == DBNull.Value ? "" : row["DocNumber"]);
                    rec.ChequeCode = Convert.ToString(row["ChequeCode"] == DBNull.Value ? "" : row["ChequeCode"]);
                    rec.ValDate = Convert.ToString(row["ValDate"] == DBNull.Value ? "" : row["ValDate"]);
                    rec.ChequeNum = Convert.ToString(row["ChequeNum"] == DBNull.Value ? "" : row["ChequeNum"]);
                    rec.MainBankCode = Convert.ToString(row["MainBankCode"] == DBNull.Value ? "" : row["MainBankCode"]);
                    rec.Details = Convert.ToString(row["Details"] == DBNull.Value ? "" : row["Details"]);
                    rec.BankAccount = Convert.ToString(row["BankAccount"] == DBNull.Value ? "" : row["BankAccount"]);
                    // A NULL Amount becomes an empty string here, which SaveAsNew or SaveAsEdit
                    // would later write back as NULL.
                    rec.Amount = Convert.ToString(row["Amount"] == DBNull.Value ? "" : row["Amount"]);
                    rec.Status = Convert.ToString(row["Status"] == DBNull.Value ? "" : row["Status"]);
                    rec.ClearSysCode = Convert.ToString(row["ClearSysCode"] == DBNull.Value ? "" : row["ClearSysCode"]);
                    rec.ReValueReason = Convert.ToString(row["ReValueReason"] == DBNull.Value ? "" : row["ReValueReason"]);
                    mSubJournals.Add(rec);
                }
                return mSubJournals;
            }
        }

        /// <summary>
        /// Inserts one row from the settable properties and returns the result of
        /// mDAL.ExecuteQuery. The VALUES list follows the column list order, so the two must change
        /// together.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName) {
            string SqlScript = "INSERT INTO " + DBName + ".ChequeTransactions(Period,TransactionNum,TellerName,BatchDate,ClassCode,AccountNumber,DocDate,DocNumber,ChequeCode,ValDate,ChequeNum,MainBankCode,Details,BankAccount,Amount,Status,ClearSysCode,ReValueReason)VALUES(";
            SqlScript += string.IsNullOrWhiteSpace(Period) ? "NULL," : "'" + Utils.ReplaceChars(Period) + "',";
            SqlScript += string.IsNullOrWhiteSpace(TransactionNum) ? "NULL," : "'" + Utils.ReplaceChars(TransactionNum) + "',";
            SqlScript += string.IsNullOrWhiteSpace(TellerName) ? "NULL," : "'" + Utils.ReplaceChars(TellerName) + "',";
            SqlScript += string.IsNullOrWhiteSpace(BatchDate) ? "NULL," : "'" + Utils.ReplaceChars(BatchDate) + "',";
            SqlScript += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            SqlScript += string.IsNullOrWhiteSpace(AccountNumber) ? "NULL," : "'" + Utils.ReplaceChars(AccountNumber) + "',";
            SqlScript += string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',";
            SqlScript += string.IsNullOrWhiteSpace(DocNumber) ? "NULL," : "'" + Utils.ReplaceChars(DocNumber) + "',";
            SqlScript += string.IsNullOrWhiteSpace(ChequeCode) ? "NULL," : "'" + Utils.ReplaceChars(ChequeCode) + "',";
            SqlScript += string.IsNullOrWhiteSpace(ValDate) ? "NULL," : "'" + Utils.ReplaceChars(ValDate) + "',";
            SqlScript += string.IsNullOrWhiteSpace(ChequeNum) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNum) + "',";
            SqlScript += string.IsNullOrWhiteSpace(MainBankCode) ? "NULL," : "'" + Utils.ReplaceChars(MainBankCode) + "',";
            SqlScript += string.IsNullOrWhiteSpace(Details) ? "NULL," : "'" + Utils.ReplaceChars(Details) + "',";
            SqlScript += string.IsNullOrWhiteSpace(BankAccount) ? "NULL," : "'" + Utils.ReplaceChars(BankAccount) + "',";
            // Amount is checked for blankness like the other strings, so an empty or whitespace
            // Amount is inserted as NULL rather than zero.
            SqlScript += string.IsNullOrWhiteSpace(Amount) ? "NULL," : "'" + Utils.ReplaceChars(Amount) + "',";
            SqlScript += string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',";
            SqlScript += string.IsNullOrWhiteSpace(ClearSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ClearSysCode) + "',";
            // A blank ReValueReason is stored as NULL, the same rule every other column in this
            // class follows.
            SqlScript += string.IsNullOrWhiteSpace(ReValueReason) ? "NULL)" : "'" + Utils.ReplaceChars(ReValueReason) + "')";
            return mDAL.ExecuteQuery(SqlScript);
        }

        /// <summary>
        /// Rewrites every column, TransactionNum included, of each row whose TransactionNum equals
        /// Ref. Because the match uses only that column, all cheques sharing the transaction number
        /// receive the same values. Blank properties clear their columns to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string Ref) {
            string SqlScript = " UPDATE " + DBName + ".ChequeTransactions SET ";
            // Each assignment ends with a comma except the last, so new columns have to be added
            // before ReValueReason or the SET list breaks.
            SqlScript += "Period=" + (string.IsNullOrWhiteSpace(Period) ? "NULL," : "'" + Utils.ReplaceChars(Period) + "',");
            SqlScript += "TransactionNum=" + (string.IsNullOrWhiteSpace(TransactionNum) ? "NULL," : "'" + Utils.ReplaceChars(TransactionNum) + "',");
            SqlScript += "TellerName=" + (string.IsNullOrWhiteSpace(TellerName) ? "NULL," : "'" + Utils.ReplaceChars(TellerName) + "',");
            SqlScript += "BatchDate=" + (string.IsNullOrWhiteSpace(BatchDate) ? "NULL," : "'" + Utils.ReplaceChars(BatchDate) + "',");
            SqlScript += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            SqlScript += "AccountNumber=" + (string.IsNullOrWhiteSpace(AccountNumber) ? "NULL," : "'" + Utils.ReplaceChars(AccountNumber) + "',");
            SqlScript += "DocDate=" + (string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',");
            SqlScript += "DocNumber=" + (string.IsNullOrWhiteSpace(DocNumber) ? "NULL," : "'" + Utils.ReplaceChars(DocNumber) + "',");
            SqlScript += "ChequeCode=" + (string.IsNullOrWhiteSpace(ChequeCode) ? "NULL," : "'" + Utils.ReplaceChars(ChequeCode) + "',");
            SqlScript += "ValDate=" + (string.IsNullOrWhiteSpace(ValDate) ? "NULL," : "'" + Utils.ReplaceChars(ValDate) + "',");
            SqlScript += "ChequeNum=" + (string.IsNullOrWhiteSpace(ChequeNum) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNum) + "',");
            SqlScript += "MainBankCode=" + (string.IsNullOrWhiteSpace(MainBankCode) ? "NULL," : "'" + Utils.ReplaceChars(MainBankCode) + "',");
            SqlScript += "Details=" + (string.IsNullOrWhiteSpace(Details) ? "NULL," : "'" + Utils.ReplaceChars(Details) + "',");
            SqlScript += "BankAccount=" + (string.IsNullOrWhiteSpace(BankAccount) ? "NULL," : "'" + Utils.ReplaceChars(BankAccount) + "',");
            // As in SaveAsNew, a blank Amount string sets the column to NULL.
            SqlScript += "Amount=" + (string.IsNullOrWhiteSpace(Amount) ? "NULL," : "'" + Utils.ReplaceChars(Amount) + "',");
            SqlScript += "Status=" + (string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',");
            SqlScript += "ClearSysCode=" + (string.IsNullOrWhiteSpace(ClearSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ClearSysCode) + "',");
            SqlScript += "ReValueReason=" + (string.IsNullOrWhiteSpace(ReValueReason) ? "NULL" : "'" + Utils.ReplaceChars(ReValueReason) + "'");
            // Ref is compared as quoted text; a Ref that matches no row changes nothing.
            SqlScript += " WHERE TransactionNum='" + Utils.ReplaceChars(Ref) + "'";
            return mDAL.ExecuteQuery(SqlScript);
        }
    }
}
