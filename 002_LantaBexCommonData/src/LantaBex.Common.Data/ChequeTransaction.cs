/*
 * Maps rows of the ChequeTransactions table in a caller-chosen database to ChequeTransaction
 * objects and writes them back as SQL text run through a DAL. GetRecords builds one SELECT that
 * joins the table to account and bank lookups in the Main database. It appends an AND clause for
 * each non-blank filter and copies each returned row into a new object, including read-only names,
 * a status label and a maturity flag. SaveAsNew and SaveAsEdit take the settable properties of the
 * instance they are called on, turn blank strings into SQL NULL, and pass one INSERT or UPDATE
 * statement to the DAL.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data {
    /// <summary>
    /// One cheque entry. The settable properties are the columns written back, while the
    /// private-set ones are filled only by GetRecords from joined or computed columns and are never
    /// saved.
    /// </summary>
    public class ChequeTransaction {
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
        public decimal Amount { get; set; }
        public string Status { get; set; }
        public string ClearSysCode { get; set; }
        public string ReValueReason { get; set; }

        /// <summary>
        /// Account name from Main.AccountsList, matched on ClassCode and AccountNumber; it is empty
        /// when no account row matches.
        /// </summary>
        public string CreditAccountName { get; private set; }
        /// <summary>
        /// Account name from a second Main.AccountsList join, matched on ClassCode and BankAccount
        /// rather than AccountNumber.
        /// </summary>
        public string DebitAccountName { get; private set; }
        /// <summary>
        /// Bank name from Main.MainBanks, matched on MainBankCode; it is empty when no bank row
        /// matches.
        /// </summary>
        public string MainBankName { get; private set; }
        /// <summary>
        /// Label worked out in SQL from Status: 2 gives Cleared, 3 Uncleared, 4 Bounced, and every
        /// other value, NULL included, gives Cancelled.
        /// </summary>
        public string ChequeStatusType { get; private set; }
        /// <summary>
        /// True when today's date is on or after ValDate, counted in whole days. A ValDate of today
        /// gives true and tomorrow gives false, while a NULL ValDate makes the SQL comparison NULL,
        /// so the column is N.
        /// </summary>
        public bool IsMatured { get; private set; }

        public ChequeTransaction() { }
        /// <summary>
        /// Runs a single query on mDAL and returns one new ChequeTransaction per row, in the order
        /// the DataTable holds them; the instance it is called on is neither read nor changed.
        /// Every blank filter argument is left out, so passing all blanks returns every row whose
        /// AccountNumber is not NULL.
        /// </summary>
        public List<ChequeTransaction> GetRecords(DAL mDAL, string DBName, string periodCode, string chequeStatus, string transactionNum, string chequeNum, string accountNo, string tellerName, string branchCode, string transDateInMySQL) {
            // DBName is placed straight in front of the table name, while the lookups always come
            // from Main. BatchDate, DocDate and ValDate come back as dd/mm/yyyy text, so the
            // string properties hold that form. A join that matches more than one lookup row makes
            // the cheque appear once per match.
            string SqlScript = @"SELECT D.MainBankName,B.AccountName AS CreditAccountName,C.AccountName AS DebitAccountName,A.Period,A.TransactionNum,A.TellerName,CAST(DATE_FORMAT(A.BatchDate,'%d/%m/%Y') AS CHAR) AS BatchDate,A.ClassCode,A.AccountNumber,CAST(DATE_FORMAT(A.DocDate,'%d/%m/%Y') AS CHAR) AS DocDate,A.DocNumber,A.ChequeCode,CAST(DATE_FORMAT(A.ValDate,'%d/%m/%Y') AS CHAR) AS ValDate,A.ChequeNum,A.MainBankCode,A.Details,A.BankAccount,A.Amount,A.Status,A.ClearSysCode,A.ReValueReason,IF(Status=2,'Cleared',IF(Status=3,'Uncleared',IF(Status=4,'Bounced','Cancelled'))) AS ChequeStatusType,IF((TO_DAYS(CURRENT_DATE())>=TO_DAYS(ValDate)),'Y','N') AS IsMatured FROM " + DBName + @".ChequeTransactions A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.AccountNumber=B.UserCode LEFT JOIN Main.AccountsList C ON A.ClassCode=C.ClassCode AND A.BankAccount=C.UserCode LEFT JOIN Main.MainBanks D ON A.MainBankCode=D.MainBankCode WHERE AccountNumber IS NOT NULL ";
            // Each filter adds an AND, so all given filters must hold together; for example, a
            // teller plus a period returns only that teller's rows in that period.
            if (!Utils.StringIsNullOrWhiteSpace(tellerName)) SqlScript += " AND A.TellerName='" + Utils.ReplaceChars(tellerName) + "' ";
            if (!Utils.StringIsNullOrWhiteSpace(periodCode)) SqlScript += " AND A.Period='" + Utils.ReplaceChars(periodCode) + "' ";
            if (!Utils.StringIsNullOrWhiteSpace(transactionNum)) SqlScript += " AND A.TransactionNum='" + Utils.ReplaceChars(transactionNum) + "' ";
            if (!Utils.StringIsNullOrWhiteSpace(accountNo)) SqlScript += " AND A.AccountNumber='" + Utils.ReplaceChars(accountNo) + "' ";
            if (!Utils.StringIsNullOrWhiteSpace(chequeNum)) SqlScript += " AND A.ChequeNum='" + Utils.ReplaceChars(chequeNum) + "' ";
            // transDateInMySQL is compared with the raw BatchDate column, not the formatted text,
            // so it is matched against the stored column form rather than the dd/mm/yyyy text the
            // results carry.
            if (!Utils.StringIsNullOrWhiteSpace(transDateInMySQL)) SqlScript += " AND A.BatchDate='" + Utils.ReplaceChars(transDateInMySQL) + "' ";
            // Only the four names shown add a condition; any other non-blank text, such as
            // PENDING, adds none and so does not narrow the result. For example, BOUNCED adds
            // A.Status='4', and 5 is a code the SELECT labels Cancelled.
            if (!Utils.StringIsNullOrWhiteSpace(chequeStatus)) {
                if (Utils.EqualsIgnoreCase(chequeStatus, "UNCLEARED")) SqlScript += " AND A.Status='" + Utils.ReplaceChars("3") + "' ";
                if (Utils.EqualsIgnoreCase(chequeStatus, "CLEARED")) SqlScript += " AND A.Status='" + Utils.ReplaceChars("2") + "' ";
                if (Utils.EqualsIgnoreCase(chequeStatus, "BOUNCED")) SqlScript += " AND A.Status='" + Utils.ReplaceChars("4") + "' ";
                if (Utils.EqualsIgnoreCase(chequeStatus, "CANCELLED")) SqlScript += " AND A.Status='" + Utils.ReplaceChars("5") + "' ";
            }

            // The DataTable is disposed when the using block ends, after all rows have been copied
            // into the list.
            using (DataTable mDt = mDAL.GetRecordsAsDataTable(SqlScript)) {
                List<ChequeTransaction> mSubJournals = new List<ChequeTransaction>();
                foreach (DataRow row in mDt.Rows) {
                    ChequeTransaction rec = new ChequeTransaction();
                    // Each column read swaps DBNull for an empty string before conversion, so no
                    // string property comes back null.
                    rec.CreditAccountName = Convert.ToString(row["CreditAccountName"] == DBNull.Value ? "" : row["CreditAccountName"]);
                    rec.DebitAccountName = Convert.ToString(row["DebitAccountName"] == DBNull.Value ? "" : row["DebitAccountName"]);
                    rec.MainBankName = Convert.ToString(row["MainBankName"] == DBNull.Value ? "" : row["MainBankName"]);
                    rec.ChequeStatusType = Convert.ToString(row["ChequeStatusType"] == DBNull.Value ? "" : row["ChequeStatusType"]);
                    // A NULL IsMatured column would count as matured, because the fallback here is
                    // Y.
                    rec.IsMatured = Utils.EqualsIgnoreCase(Convert.ToString(row["IsMatured"] == DBNull.Value ? "Y" : row["IsMatured"]), "Y");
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
                    // A NULL Amount becomes 0 rather than an empty string, since the property is a
                    // decimal.
                    rec.Amount = Convert.ToDecimal(row["Amount"] == DBNull.Value ? "0" : row["Amount"]);
                    rec.Status = Convert.ToString(row["Status"] == DBNull.Value ? "" : row["Status"]);
                    rec.ClearSysCode = Convert.ToString(row["ClearSysCode"] == DBNull.Value ? "" : row["ClearSysCode"]);
                    rec.ReValueReason = Convert.ToString(row["ReValueReason"] == DBNull.Value ? "" : row["ReValueReason"]);
                    mSubJournals.Add(rec);
                }
                return mSubJournals;
            }
        }

        /// <summary>
        /// Inserts one row built from this instance's settable properties and returns the result of
        /// mDAL.ExecuteQuery. Blank or whitespace-only strings are stored as NULL. Values are
        /// appended in the column order named in the INSERT, so the two lists must stay aligned.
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
            // Amount is turned to text with decimal.ToString in the current culture's format and
            // sent as a quoted value; for example, 1500.50 goes in as '1500.50' where the culture
            // uses a dot.
            SqlScript += string.IsNullOrWhiteSpace(Amount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(Amount.ToString()) + "',";
            SqlScript += string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',";
            SqlScript += string.IsNullOrWhiteSpace(ClearSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ClearSysCode) + "',";
            // The last value closes the VALUES list. A blank ReValueReason is stored here as an
            // empty string, not NULL, while SaveAsEdit writes NULL for the same case.
            SqlScript += string.IsNullOrWhiteSpace(ReValueReason) ? "'')" : "'" + Utils.ReplaceChars(ReValueReason) + "')";
            return mDAL.ExecuteQuery(SqlScript);
        }

        /// <summary>
        /// Overwrites every settable column of the rows matching accountNo, transactionNum and
        /// chequeNum with this instance's values, the key columns included, so blank properties
        /// clear those columns to NULL. The match uses the arguments, not the instance's own
        /// AccountNumber, TransactionNum and ChequeNum, which lets a caller change a key by passing
        /// the old values.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string accountNo, string transactionNum, string chequeNum) {
            string SqlScript = " UPDATE " + DBName + ".ChequeTransactions SET ";
            // Each assignment ends with a comma except ReValueReason, so any new column has to be
            // added before that last line to keep the SET list valid.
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
            SqlScript += "Amount=" + (string.IsNullOrWhiteSpace(Amount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(Amount.ToString()) + "',");
            SqlScript += "Status=" + (string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',");
            SqlScript += "ClearSysCode=" + (string.IsNullOrWhiteSpace(ClearSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ClearSysCode) + "',");
            SqlScript += "ReValueReason=" + (string.IsNullOrWhiteSpace(ReValueReason) ? "NULL" : "'" + Utils.ReplaceChars(ReValueReason) + "'");
            // All three conditions must hold together; if no row matches, nothing changes even
            // though the statement still runs.
            SqlScript += " WHERE AccountNumber ='" + Utils.ReplaceChars(accountNo) + "' AND TransactionNum='" + Utils.ReplaceChars(transactionNum) + "' AND ChequeNum='" + Utils.ReplaceChars(chequeNum) + "' ";
            return mDAL.ExecuteQuery(SqlScript);
        }
    }
}
