/*
 * Reads and inserts teller transaction rows in a table whose name is built from a database name
 * and a period code. For example, DBName "Db1" with periodCode "P1" targets
 * Db1.TellerTransactionsP1, so each period code addresses its own table. GetRecords returns every
 * row of that table and formats TransDate as text inside the query, while SaveAsNew writes the
 * current property values as one new row. Both use the caller's DAL and share no other state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class TellerTransaction
    {
        public string EntryNumber { get; set; }
        public string TransName { get; set; }
        public string Details { get; set; }
        public string TellerName { get; set; }
        public string TellerAccountCode { get; set; }
        public string TransDate { get; set; }
        public string TransTime { get; set; }
        public string DebitAccount { get; set; }
        public string CreditAccount { get; set; }
        public decimal Amount { get; set; }
        public decimal DebitAmount { get; set; }
        public decimal CreditAmount { get; set; }
        public decimal OldBal { get; set; }
        public decimal NewBal { get; set; }
        public string DocNo { get; set; }
        public string ID_Number { get; set; }
        public string ATPno { get; set; }
        public string Narration { get; set; }
        /// <summary>
        /// EntryStamp has a private setter and is left out of the INSERT, so only GetRecords fills
        /// it, from the stored row.
        /// </summary>
        public string EntryStamp { get; private set; }
        public string ModuleName { get; set; }

        /// <summary>
        /// Get records
        /// </summary>
        /// <returns></returns>
        public List<TellerTransaction> GetRecords(DAL mDAL, String DBName, String periodCode)
        {

            #region SQL definition
            // DATE_FORMAT with %d/%m/%Y turns the stored date into day/month/year text, with a
            // two-digit day and month and a four-digit year, so TransDate holds a display string
            // rather than a date value.
            string sqlStmt = "SELECT EntryNumber,TransName,Details,TellerName,TellerAccountCode,CAST(DATE_FORMAT(TransDate,'%d/%m/%Y') AS CHAR) AS TransDate,TransTime,DebitAccount,CreditAccount,Amount,DocNo,ID_Number,EntryStamp,ModuleName,DebitAmount,CreditAmount,OldBal,NewBal,ATPno,Narration FROM " + DBName + ".TellerTransactions" + periodCode;
            #endregion
            using (DataTable mTable = mDAL.GetRecordsAsDataTable(sqlStmt))
            {
                #region Object instantiation
                List<TellerTransaction> mList = new List<TellerTransaction>();
                foreach (DataRow mRow in mTable.Rows)
                {
                    var mObj = new TellerTransaction();
                    // Text columns map DBNull to an empty string and amounts and balances map it
                    // to 0, so no property of a transaction read here is null.
                    mObj.EntryNumber = Convert.ToString(mRow["EntryNumber"] == DBNull.Value ? "" : mRow["EntryNumber"]);
                    mObj.TransName = Convert.ToString(mRow["TransName"] == DBNull.Value ? "" : mRow["TransName"]);
                    mObj.Details = Convert.ToString(mRow["Details"] == DBNull.Value ? "" : mRow["Details"]);
                    mObj.TellerName = Convert.ToString(mRow["TellerName"] == DBNull.Value ? "" : mRow["TellerName"]);
                    mObj.TellerAccountCode = Convert.ToString(mRow["TellerAccountCode"] == DBNull.Value ? "" : mRow["TellerAccountCode"]);
                    mObj.TransDate = Convert.ToString(mRow["TransDate"] == DBNull.Value ? "" : mRow["TransDate"]);
                    mObj.TransTime = Convert.ToString(mRow["TransTime"] == DBNull.Value ? "" : mRow["TransTime"]);
                    mObj.DebitAccount = Convert.ToString(mRow["DebitAccount"] == DBNull.Value ? "" : mRow["DebitAccount"]);
                    mObj.CreditAccount = Convert.ToString(mRow["CreditAccount"] == DBNull.Value ? "" : mRow["CreditAccount"]);
                    mObj.Amount = Convert.ToDecimal(mRow["Amount"] == DBNull.Value ? "0" : mRow["Amount"]);
                    mObj.DocNo = Convert.ToString(mRow["DocNo"] == DBNull.Value ? "" : mRow["DocNo"]);
                    mObj.ID_Number = Convert.ToString(mRow["ID_Number"] == DBNull.Value ? "" : mRow["ID_Number"]);
                    mObj.EntryStamp = Convert.ToString(mRow["EntryStamp"] == DBNull.Value ? "" : mRow["EntryStamp"]);
                    mObj.ModuleName = Convert.ToString(mRow["ModuleName"] == DBNull.Value ? "" : mRow["ModuleName"]);
                    mObj.DebitAmount = Convert.ToDecimal(mRow["DebitAmount"] == DBNull.Value ? "0" : mRow["DebitAmount"]);
                    mObj.CreditAmount = Convert.ToDecimal(mRow["CreditAmount"] == DBNull.Value ? "0" : mRow["CreditAmount"]);
                    mObj.OldBal = Convert.ToDecimal(mRow["OldBal"] == DBNull.Value ? "0" : mRow["OldBal"]);
                    mObj.NewBal = Convert.ToDecimal(mRow["NewBal"] == DBNull.Value ? "0" : mRow["NewBal"]);
                    mObj.ATPno = Convert.ToString(mRow["ATPno"] == DBNull.Value ? "" : mRow["ATPno"]);
                    mObj.Narration = Convert.ToString(mRow["Narration"] == DBNull.Value ? "" : mRow["Narration"]);

                    mList.Add(mObj);
                }
                #endregion

                return mList;
            }
        }

        /// <summary>
        /// Create new records
        /// </summary>
        /// <returns></returns>
        public int SaveAsNew(DAL mDAL, string DBName, string periodCode)
        {

            #region SQL definition
            // Nineteen columns are listed, EntryStamp not among them, and the values appended
            // below must keep exactly this order.
            string sqlStmt = "INSERT INTO " + DBName + ".TellerTransactions" + periodCode + "(EntryNumber,TransName,Details,TellerName,TellerAccountCode,TransDate,TransTime,DebitAccount,CreditAccount,Amount,DocNo,ID_Number,ModuleName,DebitAmount,CreditAmount,OldBal,NewBal,ATPno,Narration)VALUES(";
            // Blank text fields become SQL NULL, except ID_Number, ATPno and Narration, which
            // become empty strings.
            sqlStmt += string.IsNullOrWhiteSpace(EntryNumber) ? "NULL," : "'" + Utils.ReplaceChars(EntryNumber) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(TransName) ? "NULL," : "'" + Utils.ReplaceChars(TransName) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(Details) ? "NULL," : "'" + Utils.ReplaceChars(Details) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(TellerName) ? "NULL," : "'" + Utils.ReplaceChars(TellerName) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(TellerAccountCode) ? "NULL," : "'" + Utils.ReplaceChars(TellerAccountCode) + "',";
            // TransDate is inserted as the given text, quoted. No date conversion happens on the
            // way in, unlike GetRecords, which formats the date on the way out.
            sqlStmt += string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(TransTime) ? "NULL," : "'" + Utils.ReplaceChars(TransTime) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(DebitAccount) ? "NULL," : "'" + Utils.ReplaceChars(DebitAccount) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(CreditAccount) ? "NULL," : "'" + Utils.ReplaceChars(CreditAccount) + "',";
            // Amounts use CultureInfo.InvariantCulture, so the decimal separator is always a dot;
            // for example, 1500.5m is written as '1500.5' whatever the thread culture.
            sqlStmt += "'" + this.Amount.ToString(CultureInfo.InvariantCulture) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(ID_Number) ? "''," : "'" + Utils.ReplaceChars(ID_Number) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',";
            sqlStmt += "'" + this.DebitAmount.ToString(CultureInfo.InvariantCulture) + "',";
            sqlStmt += "'" + this.CreditAmount.ToString(CultureInfo.InvariantCulture) + "',";

            // OldBal and NewBal are written exactly as given; nothing in this method relates them
            // to the debit or credit amounts.
            sqlStmt += "'" + this.OldBal.ToString(CultureInfo.InvariantCulture) + "',";
            sqlStmt += "'" + this.NewBal.ToString(CultureInfo.InvariantCulture) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(ATPno) ? "''," : "'" + Utils.ReplaceChars(ATPno) + "',";
            // Narration is the last value, so its branch closes the VALUES list with ")" rather
            // than a comma.
            sqlStmt += string.IsNullOrWhiteSpace(Narration) ? "'')" : "'" + Utils.ReplaceChars(Narration) + "')";
            #endregion

            return mDAL.ExecuteQuery(sqlStmt);
        }

    }
}
