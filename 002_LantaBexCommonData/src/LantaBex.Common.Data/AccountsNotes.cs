/*
 * Maps Main.AccountsNotes rows, each an AccountNo, a DocDate and Notes text, to and from objects.
 * GetRecords loads every row into a list with NULL columns as empty strings. SaveAsNew and
 * SaveAsEdit build INSERT and UPDATE text from the current properties, write blank values as NULL
 * and return DAL.ExecuteQuery's integer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AccountsNotes
    {
        public string AccountNo { get; set; }
        /// <summary>
        /// DocDate is kept as text: it is read as the database returns it and written as the caller
        /// set it, with no date conversion here.
        /// </summary>
        public string DocDate { get; set; }
        public string Notes { get; set; }

        public AccountsNotes()
        {
            //do nothing
        }

        /// <summary>
        /// Returns an empty list for an empty table; the whole table is read with no filter or
        /// ordering.
        /// </summary>
        public List<AccountsNotes> GetRecords(DAL mDAL, string DBName)
        {
            string CommandText = "SELECT AccountNo,DocDate,Notes FROM Main.AccountsNotes";

            using (DataTable mTable = mDAL.GetRecordsAsDataTable(CommandText, nameof(GetRecords), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AccountsNotes.cs", 20))
            {                
                List<AccountsNotes> mRs = new List<AccountsNotes>();
                foreach (DataRow mRow in mTable.Rows)
                {
                    AccountsNotes mRecord = new AccountsNotes 
                    {
                        AccountNo = Convert.ToString(mRow["AccountNo"] == DBNull.Value ? "" : mRow["AccountNo"]),
                        DocDate = Convert.ToString(mRow["DocDate"] == DBNull.Value ? "" : mRow["DocDate"]),
                        Notes = Convert.ToString(mRow["Notes"] == DBNull.Value ? "" : mRow["Notes"])
                    };
                    mRs.Add(mRecord); //add record
                }
                return mRs;                
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
            string CommandText = "INSERT INTO Main.AccountsNotes(AccountNo,DocDate,Notes)VALUES(";
            CommandText += (string.IsNullOrWhiteSpace(AccountNo)) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',";
            CommandText += (string.IsNullOrWhiteSpace(DocDate)) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',";
            CommandText += (string.IsNullOrWhiteSpace(Notes)) ? "NULL)" : "'" + Utils.ReplaceChars(Notes) + "')";

            return mDAL.ExecuteQuery(CommandText, nameof(SaveAsNew), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AccountsNotes.cs", 41);
        }

        /// <summary>
        /// Every row whose AccountNo equals RefAccountNo is overwritten with the same three values,
        /// so if an account has several notes they all end up identical. The AccountNo property can
        /// differ from RefAccountNo to move the notes to another account.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefAccountNo)
        {
            string CommandText = " UPDATE Main.AccountsNotes SET ";

            CommandText += "AccountNo=" + ((string.IsNullOrWhiteSpace(AccountNo)) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            CommandText += "DocDate=" + ((string.IsNullOrWhiteSpace(DocDate)) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',");
            CommandText += "Notes=" + ((string.IsNullOrWhiteSpace(Notes)) ? "NULL" : "'" + Utils.ReplaceChars(Notes) + "'");

            CommandText += " WHERE AccountNo ='" + Utils.ReplaceChars(RefAccountNo) + "'";
            
            return mDAL.ExecuteQuery(CommandText, nameof(SaveAsEdit), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AccountsNotes.cs", 52);
        }
    }
}
