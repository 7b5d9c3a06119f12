/*
 * Reads and writes rows of Main.OutStandingCheques, each holding a class code, account number,
 * value date, cheque number, transaction number and amount, all carried as strings. SaveAsEdit and
 * Delete locate rows by the combination of account number, cheque number and transaction number,
 * which both take as arguments. Reads only return rows whose Amount is greater than zero, whereas
 * inserts and updates write any value. Each method builds SQL by concatenation through
 * Utils.ReplaceChars and runs it with the DAL it is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class OutStandingCheques
    {
        public string ClassCode { get; set; }

        public string AccountNumber { get; set; }

        /// <summary>
        /// ValDate and Amount are written inside quotes exactly as given, with no parsing or
        /// formatting in this class.
        /// </summary>
        public string ValDate { get; set; }

        public string ChequeNum { get; set; }

        public string TransactionNum { get; set; }

        public string Amount { get; set; }

        public OutStandingCheques()
        { }

        /// <summary>
        /// The arguments come in the order chequeNum, transactionNum, accountNumber, which differs
        /// from the column order. Each non-blank argument adds an equality filter. With all three
        /// blank, every cheque with a positive Amount is returned.
        /// </summary>
        public List<OutStandingCheques> GetRecords(DAL mDAL, string chequeNum, string transactionNum, string accountNumber)
        {
            // The Amount>0 filter is fixed, so rows with a zero, negative or NULL Amount are never
            // returned, even when the three filters match them exactly.
            string qry = "SELECT ClassCode,AccountNumber,ValDate,ChequeNum,TransactionNum,Amount FROM Main.OutStandingCheques WHERE Amount>0 ";
            // Blank tests here use Utils.StringIsNullOrWhiteSpace, whereas the save methods use
            // string.IsNullOrWhiteSpace.
            if (!Utils.StringIsNullOrWhiteSpace(chequeNum))
            {
                qry = qry + " AND ChequeNum='" + Utils.ReplaceChars(chequeNum) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(transactionNum))
            {
                qry = qry + " AND TransactionNum='" + Utils.ReplaceChars(transactionNum) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(accountNumber))
            {
                qry = qry + " AND AccountNumber='" + Utils.ReplaceChars(accountNumber) + "' ";
            }
            using (DataTable dt = mDAL.GetRecordsAsDataTable(qry, "GetRecords"))
            {
                List<OutStandingCheques> chequesList = new List<OutStandingCheques>();
                foreach (DataRow row in dt.Rows)
                {
                    OutStandingCheques cheque = new OutStandingCheques();

                    cheque.ClassCode = Convert.ToString(row["ClassCode"] == DBNull.Value ? "" : row["ClassCode"]);
                    cheque.AccountNumber = Convert.ToString(row["AccountNumber"] == DBNull.Value ? "" : row["AccountNumber"]);
                    cheque.ValDate = Convert.ToString(row["ValDate"] == DBNull.Value ? "" : row["ValDate"]);
                    cheque.ChequeNum = Convert.ToString(row["ChequeNum"] == DBNull.Value ? "" : row["ChequeNum"]);
                    cheque.TransactionNum = Convert.ToString(row["TransactionNum"] == DBNull.Value ? "" : row["TransactionNum"]);
                    cheque.Amount = Convert.ToString(row["Amount"] == DBNull.Value ? "" : row["Amount"]);

                    chequesList.Add(cheque);
                }
                return chequesList;
            }

        }

        /// <summary>
        /// Blank properties become SQL NULL. For example, Amount "0" is stored, but a later
        /// GetRecords will not return that row because of its Amount&gt;0 filter.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string insQry = "INSERT INTO Main.OutStandingCheques(ClassCode,AccountNumber,ValDate,ChequeNum,TransactionNum,Amount)";
            insQry = insQry + "VALUES(";
            insQry = insQry + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(AccountNumber) ? "NULL," : "'" + Utils.ReplaceChars(AccountNumber) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(ValDate) ? "NULL," : "'" + Utils.ReplaceChars(ValDate) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(ChequeNum) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNum) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(TransactionNum) ? "NULL," : "'" + Utils.ReplaceChars(TransactionNum) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(Amount) ? "NULL)" : "'" + Utils.ReplaceChars(Amount) + "')"); 
            return mDAL.ExecuteQuery(insQry, "SaveAsNew");
        }

        /// <summary>
        /// The arguments locate the existing row by its three key columns while the properties
        /// supply every new value, including those key columns, so the key can be changed in one
        /// call. Any blank property overwrites its column with NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string chequeNum, string transactionNum, string accountNumber)
        {
            string updQry = " UPDATE Main.OutStandingCheques SET ";
            updQry = updQry + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            updQry = updQry + "AccountNumber=" + (string.IsNullOrWhiteSpace(AccountNumber) ? "NULL," : "'" + Utils.ReplaceChars(AccountNumber) + "',");
            updQry = updQry + "ValDate=" + (string.IsNullOrWhiteSpace(ValDate) ? "NULL," : "'" + Utils.ReplaceChars(ValDate) + "',");
            updQry = updQry + "ChequeNum=" + (string.IsNullOrWhiteSpace(ChequeNum) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNum) + "',");
            updQry = updQry + "TransactionNum=" + (string.IsNullOrWhiteSpace(TransactionNum) ? "NULL," : "'" + Utils.ReplaceChars(TransactionNum) + "',");
            updQry = updQry + "Amount=" + (string.IsNullOrWhiteSpace(Amount) ? "NULL" : "'" + Utils.ReplaceChars(Amount) + "'");
            updQry = updQry + " WHERE  AccountNumber='" + Utils.ReplaceChars(accountNumber) + "' AND ChequeNum='" + Utils.ReplaceChars(chequeNum) + "' AND TransactionNum='" + Utils.ReplaceChars(transactionNum) + "'";
            return mDAL.ExecuteQuery(updQry, "SaveAsEdit");
        }

        /// <summary>
        /// Deletes by the same three-column key as SaveAsEdit and, unlike GetRecords, regardless of
        /// Amount.
        /// </summary>
        public int Delete(DAL mDAL, string chequeNum, string transactionNum, string accountNumber)
        {
            string delQry = "DELETE FROM Main.OutStandingCheques WHERE  AccountNumber='" + Utils.ReplaceChars(accountNumber) + "' AND ChequeNum='" + Utils.ReplaceChars(chequeNum) + "' AND TransactionNum='" + Utils.ReplaceChars(transactionNum) + "'";

            return mDAL.ExecuteQuery(delQry, "Delete");
        }
    }
}
