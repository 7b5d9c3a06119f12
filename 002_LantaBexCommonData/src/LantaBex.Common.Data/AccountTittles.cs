/*
 * Maps rows of the Main.AccountTittles table, each with sysCode, Tittle and ClassCode text, to and
 * from objects. GetRecords reads the whole table into a list. SaveAsNew and SaveAsEdit build
 * INSERT and UPDATE text from the object's current property values, hand it to the DAL and return
 * the integer that DAL.ExecuteQuery gives back. Blank values are written as SQL NULL and database
 * NULLs come back as empty strings, so after a round trip a NULL column is held as "" in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AccountTittles
    {
        public string sysCode { get; set; }
        public string Tittle { get; set; }
        public string ClassCode { get; set; }

        public AccountTittles()
        {
            //do nothing
        }

        /// <summary>
        /// Returns an empty list when the table has no rows, and each DBNull column becomes an
        /// empty string.
        /// </summary>
        public List<AccountTittles> GetRecords(DAL mDAL, string DBName)
        {
            string CommandText = "SELECT sysCode,Tittle,ClassCode FROM Main.AccountTittles";

            using (DataTable mTable = mDAL.GetRecordsAsDataTable(CommandText, nameof(GetRecords), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AccountTittles.cs", 20))
            {                
                List<AccountTittles> mRs = new List<AccountTittles>();
                foreach (DataRow mRow in mTable.Rows)
                {
                    AccountTittles mRecord = new AccountTittles 
                    {
                        sysCode = Convert.ToString(mRow["sysCode"] == DBNull.Value ? "" : mRow["sysCode"]),
                        Tittle = Convert.ToString(mRow["Tittle"] == DBNull.Value ? "" : mRow["Tittle"]),
                        ClassCode = Convert.ToString(mRow["ClassCode"] == DBNull.Value ? "" : mRow["ClassCode"])
                    };
                    mRs.Add(mRecord); //add record
                }
                return mRs;                
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
            string CommandText = "INSERT INTO Main.AccountTittles(sysCode,Tittle,ClassCode)VALUES(";
            // Null or whitespace-only values become NULL: a Tittle of "  " writes NULL, while
            // "Cash" is passed through Utils.ReplaceChars and wrapped in quotes.
            CommandText += (string.IsNullOrWhiteSpace(sysCode)) ? "NULL," : "'" + Utils.ReplaceChars(sysCode) + "',";
            CommandText += (string.IsNullOrWhiteSpace(Tittle)) ? "NULL," : "'" + Utils.ReplaceChars(Tittle) + "',";
            CommandText += (string.IsNullOrWhiteSpace(ClassCode)) ? "NULL)" : "'" + Utils.ReplaceChars(ClassCode) + "')";

            return mDAL.ExecuteQuery(CommandText, nameof(SaveAsNew), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AccountTittles.cs", 41);
        }

        /// <summary>
        /// Ref selects the rows by their current sysCode, while the sysCode property supplies the
        /// new value, so a record can be given a new key in the same statement.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string Ref)
        {
            string CommandText = " UPDATE Main.AccountTittles SET ";

            CommandText += "sysCode=" + ((string.IsNullOrWhiteSpace(sysCode)) ? "NULL," : "'" + Utils.ReplaceChars(sysCode) + "',");
            CommandText += "Tittle=" + ((string.IsNullOrWhiteSpace(Tittle)) ? "NULL," : "'" + Utils.ReplaceChars(Tittle) + "',");
            CommandText += "ClassCode=" + ((string.IsNullOrWhiteSpace(ClassCode)) ? "NULL" : "'" + Utils.ReplaceChars(ClassCode) + "'");

            CommandText += " WHERE sysCode='" + Utils.ReplaceChars(Ref) + "'";
            
            return mDAL.ExecuteQuery(CommandText, nameof(SaveAsEdit), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AccountTittles.cs", 52);
        }
    }
}
