/*
 * Maps rows of the ChequeLeafTransactions table, in the schema passed as DBName, to and from
 * ChequeLeafTransaction objects. GetRecords starts from a fixed SELECT and adds one AND filter for
 * each argument that is supplied. It runs the query through the DAL and copies each row into a new
 * object, taking the sale-type and account names from lookup tables in the Main schema. SaveAsNew
 * and SaveAsEdit go the other way: they write the instance's own properties as SQL literals, turn
 * blank text into NULL and pass the statement to DAL.ExecuteQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
using System.ComponentModel.DataAnnotations;

namespace LantaBex.Common.Data
{
    public class ChequeLeafTransaction
    {
        public string Period { get; set; }
        public string MemberSale { get; set; }
        public string TellerName { get; set; }
        public string BatchDate { get; set; }
        public string ClassCode { get; set; }
        public string AccountNumber { get; set; }
        public string DocNum { get; set; }
        public string ChequeNum { get; set; }
        public string DebitAccount { get; set; }
        /// <summary>
        /// Amounts are decimals. A NULL in the database reads back as 0, and both save methods
        /// always write a quoted value, so a loaded row whose amount was NULL is saved with 0.
        /// </summary>
        public decimal CommAmount { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Links the row to Main.ChequeSaleType. It is also the column the chequeTypeCode filter
        /// tests and the key SaveAsEdit matches on.
        /// </summary>
        public string MyID { get; set; }
        public string Payee { get; set; }
        public string BranchCode { get; set; }

        /// <summary>
        /// These three names are set only from the lookup joins in GetRecords, and neither save
        /// method writes them back.
        /// </summary>
        public string ChequeSaleName { get; private set; }
        public string AccountNumberName { get; private set; }
        public string DebitAccountName { get; private set; }

        public ChequeLeafTransaction() { }

        /// <summary>
        /// Returns a new list, which is empty when nothing matches, and leaves the instance
        /// unchanged. A filter is added only when Utils.StringIsNullOrWhiteSpace returns false for
        /// its argument, so with all five blank every row that has an Amount is listed.
        /// </summary>
        public List<ChequeLeafTransaction> GetRecords(DAL mDAL, string DBName, string tellerName, string branchCode, string periodCode, string transDateInMySQL, string chequeTypeCode)
        {
            // The fixed Amount IS NOT NULL clause lets each later filter start with AND, whichever
            // of them are present. AccountsList is joined twice, once for AccountNumber and once
            // for DebitAccount, and both joins also match ClassCode. Every join is LEFT, so a row
            // with no match still comes back, with empty names. BatchDate comes back as
            // day/month/year text.
            string Sql = "SELECT D.ChequeSaleName,B.AccountName AS AccountNumberName,C.AccountName AS DebitAccountName,A.Period,A.MemberSale,A.TellerName,CAST(DATE_FORMAT(A.BatchDate,'%d/%m/%Y') AS CHAR) AS BatchDate,A.ClassCode,A.AccountNumber,A.DocNum,A.ChequeNum,A.DebitAccount,A.CommAmount,A.Amount,A.MyID,A.Payee,A.BranchCode FROM " + DBName + ".ChequeLeafTransactions A LEFT JOIN Main.AccountsList B ON A.AccountNumber=B.UserCode AND A.ClassCode=B.ClassCode LEFT JOIN Main.AccountsList C ON A.DebitAccount=C.UserCode AND A.ClassCode=C.ClassCode LEFT JOIN Main.ChequeSaleType D ON A.MyID=D.MyID WHERE Amount IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(tellerName))
            {
                Sql += " AND A.TellerName='" + Utils.ReplaceChars(tellerName) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(branchCode))
            {
                Sql += " AND A.BranchCode='" + Utils.ReplaceChars(branchCode) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(periodCode))
            {
                Sql += " AND A.Period='" + Utils.ReplaceChars(periodCode) + "' ";
            }

            // Compares the stored column with the argument text directly, so the argument must be
            // in the database's date form, not the day/month/year text that the SELECT returns.
            if (!Utils.StringIsNullOrWhiteSpace(transDateInMySQL))
            {
                Sql += " AND A.BatchDate='" + Utils.ReplaceChars(transDateInMySQL) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(chequeTypeCode))
            {
               Sql += " AND A.MyID='" + Utils.ReplaceChars(chequeTypeCode) + "' ";
            }
            // Example: with only branchCode set to 01, the statement ends with WHERE Amount IS NOT
            // NULL AND A.BranchCode= followed by the quoted ReplaceChars form of 01, and each row
            // returned becomes one list entry, in row order.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(Sql, "GetRecords"))
            {
                List<ChequeLeafTransaction> li = new List<ChequeLeafTransaction>();
                foreach (DataRow rw in dt.Rows)
                {
                    ChequeLeafTransaction m = new ChequeLeafTransaction();
                    // Each column is checked for DBNull before conversion, so every text property
                    // of a loaded object is a string, never null.
                    m.ChequeSaleName = Convert.ToString(rw["ChequeSaleName"] == DBNull.Value ? "" : rw["ChequeSaleName"]);
                    m.AccountNumberName = Convert.ToString(rw["AccountNumberName"] == DBNull.Value ? "" : rw["AccountNumberName"]);
                    m.DebitAccountName = Convert.ToString(rw["DebitAccountName"] == DBNull.Value ? "" : rw["DebitAccountName"]);
                    m.Period = Convert.ToString(rw["Period"] == DBNull.Value ? "" : rw["Period"]);
                    m.MemberSale = Convert.ToString(rw["MemberSale"] == DBNull.Value ? "" : rw["MemberSale"]);
                    m.TellerName = Convert.ToString(rw["TellerName"] == DBNull.Value ? "" : rw["TellerName"]);
                    m.BatchDate = Convert.ToString(rw["BatchDate"] == DBNull.Value ? "" : rw["BatchDate"]);
                    m.ClassCode = Convert.ToString(rw["ClassCode"] == DBNull.Value ? "" : rw["ClassCode"]);
                    m.AccountNumber = Convert.ToString(rw["AccountNumber"] == DBNull.Value ? "" : rw["AccountNumber"]);
                    m.DocNum = Convert.ToString(rw["DocNum"] == DBNull.Value ? "" : rw["DocNum"]);
                    m.ChequeNum = Convert.ToString(rw["ChequeNum"] == DBNull.Value ? "" : rw["ChequeNum"]);
                    m.DebitAccount = Convert.ToString(rw["DebitAccount"] == DBNull.Value ? "" : rw["DebitAccount"]);
                    m.CommAmount = Convert.ToDecimal(rw["CommAmount"] == DBNull.Value ? 0 : rw["CommAmount"]);
                    m.Amount = Convert.ToDecimal(rw["Amount"] == DBNull.Value ? 0 : rw["Amount"]);
                    m.MyID = Convert.ToString(rw["MyID"] == DBNull.Value ? "" : rw["MyID"]);
                    m.Payee = Convert.ToString(rw["Payee"] == DBNull.Value ? "" : rw["Payee"]);
                    m.BranchCode = Convert.ToString(rw["BranchCode"] == DBNull.Value ? "" : rw["BranchCode"]);
                    li.Add(m);
                }
                return li;
            }
        }

        /// <summary>
        /// Inserts this instance as a new row and returns what mDAL.ExecuteQuery returns. The
        /// column list and the value pieces must stay in the same order, and only the last piece
        /// closes the parenthesis instead of adding a comma.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string Sql = "";
            Sql += "INSERT INTO " + DBName + ".ChequeLeafTransactions(Period,MemberSale,TellerName,BatchDate,ClassCode,AccountNumber,DocNum,ChequeNum,DebitAccount,CommAmount,Amount,MyID,Payee,BranchCode)VALUES(";
            // Blank or null text becomes an unquoted NULL; any other value goes through
            // Utils.ReplaceChars and is wrapped in single quotes. For example, an empty Payee
            // writes NULL.
            Sql += (string.IsNullOrWhiteSpace(Period) ? "NULL," : "'" + Utils.ReplaceChars(Period) + "',");
            Sql += (string.IsNullOrWhiteSpace(MemberSale) ? "NULL," : "'" + Utils.ReplaceChars(MemberSale) + "',");
            Sql += (string.IsNullOrWhiteSpace(TellerName) ? "NULL," : "'" + Utils.ReplaceChars(TellerName) + "',");
            Sql += (string.IsNullOrWhiteSpace(BatchDate) ? "NULL," : "'" + Utils.ReplaceChars(BatchDate) + "',");
            Sql += (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            Sql += (string.IsNullOrWhiteSpace(AccountNumber) ? "NULL," : "'" + Utils.ReplaceChars(AccountNumber) + "',");
            Sql += (string.IsNullOrWhiteSpace(DocNum) ? "NULL," : "'" + Utils.ReplaceChars(DocNum) + "',");
            Sql += (string.IsNullOrWhiteSpace(ChequeNum) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNum) + "',");
            Sql += (string.IsNullOrWhiteSpace(DebitAccount) ? "NULL," : "'" + Utils.ReplaceChars(DebitAccount) + "',");
            Sql += ("'" + Utils.ReplaceChars(CommAmount.ToString()) + "',");
            Sql += ("'" + Utils.ReplaceChars(Amount.ToString()) + "',");
            Sql += (string.IsNullOrWhiteSpace(MyID) ? "NULL," : "'" + Utils.ReplaceChars(MyID) + "',");
            Sql += (string.IsNullOrWhiteSpace(Payee) ? "NULL," : "'" + Utils.ReplaceChars(Payee) + "',");
            Sql += (string.IsNullOrWhiteSpace(BranchCode) ? "NULL)" : "'" + Utils.ReplaceChars(BranchCode) + "')");
            return mDAL.ExecuteQuery(Sql, "SaveAsNew");
        }

        /// <summary>
        /// Overwrites every column of each row whose MyID equals Ref, using the same NULL and
        /// quoting rules as SaveAsNew. MyID is in the SET list too, so a MyID that differs from Ref
        /// moves the matched rows to the new value.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string Ref)
        {
            string Sql = " UPDATE " + DBName + ".ChequeLeafTransactions SET ";
            Sql += "Period=" + (string.IsNullOrWhiteSpace(Period) ? "NULL," : "'" + Utils.ReplaceChars(Period) + "',");
            Sql += "MemberSale=" + (string.IsNullOrWhiteSpace(MemberSale) ? "NULL," : "'" + Utils.ReplaceChars(MemberSale) + "',");
            Sql += "TellerName=" + (string.IsNullOrWhiteSpace(TellerName) ? "NULL," : "'" + Utils.ReplaceChars(TellerName) + "',");
            Sql += "BatchDate=" + (string.IsNullOrWhiteSpace(BatchDate) ? "NULL," : "'" + Utils.ReplaceChars(BatchDate) + "',");
            Sql += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            Sql += "AccountNumber=" + (string.IsNullOrWhiteSpace(AccountNumber) ? "NULL," : "'" + Utils.ReplaceChars(AccountNumber) + "',");
            Sql += "DocNum=" + (string.IsNullOrWhiteSpace(DocNum) ? "NULL," : "'" + Utils.ReplaceChars(DocNum) + "',");
            Sql += "ChequeNum=" + (string.IsNullOrWhiteSpace(ChequeNum) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNum) + "',");
            Sql += "DebitAccount=" + (string.IsNullOrWhiteSpace(DebitAccount) ? "NULL," : "'" + Utils.ReplaceChars(DebitAccount) + "',");
            Sql += "CommAmount='" + Utils.ReplaceChars(CommAmount.ToString()) + "',";
            Sql += "Amount='" + Utils.ReplaceChars(Amount.ToString()) + "',";
            Sql += "MyID=" + (string.IsNullOrWhiteSpace(MyID) ? "NULL," : "'" + Utils.ReplaceChars(MyID) + "',");
            Sql += "Payee=" + (string.IsNullOrWhiteSpace(Payee) ? "NULL," : "'" + Utils.ReplaceChars(Payee) + "',");
            Sql += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL" : "'" + Utils.ReplaceChars(BranchCode) + "'");
            Sql += " WHERE MyID='" + Utils.ReplaceChars(Ref) + "'";
            return mDAL.ExecuteQuery(Sql, "SaveAsEdit");
        }
    }
}
