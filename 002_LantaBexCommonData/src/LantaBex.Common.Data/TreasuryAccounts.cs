/*
 * Loads rows of Main.TreasuryAccounts and writes this object's properties back to that table
 * through the DAL passed in. GetRecords joins each row to an account name and a branch name, then
 * maps the rows to new instances. SaveAsNew, SaveAsEdit and Delete each build one SQL string,
 * passing text values through Utils.ReplaceChars, and hand it to DAL.ExecuteQuery with a label
 * naming the method. SaveAsEdit and Delete find a row by the TreasuryAcc and ClassCode pair given
 * as arguments, so an edit can also change those two key columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class TreasuryAccounts
    {

        #region Properties 

        public string ClassCode { get; set; }

        public string TreasuryAcc { get; set; }

        /// <summary>
        /// Read as 0 when the column is NULL, and always written as a number, never as NULL.
        /// </summary>
        public decimal MaxCashHolding { get; set; }

        public decimal ReplenishLevel { get; set; }

        public string Location { get; set; }

        public string BranchCode { get; set; }

        /// <summary>
        /// AccountName and BranchName come only from the joins in GetRecords, and no save method
        /// writes them.
        /// </summary>
        public string AccountName { get; set; }

        public string BranchName { get; set; }

        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TreasuryAccounts()
        {

        }

        /// <summary>
        /// This Method returns records as List<T>.    
        /// </summary>
        /// <param name="mDAL"> DAL object</param>
        /// <param name="treasuryAcc"> Unique number</param>
        /// <returns>List<TreasuryAccounts></returns>
        public List<TreasuryAccounts> GetRecords(DAL mDAL, string treasuryAcc, string classCode)
        {
            // LEFT JOINs keep treasury rows that have no matching account or branch, and those
            // rows get empty names. AccountsList matches on ClassCode and on UserCode equal to
            // TreasuryAcc. The fixed NOT NULL condition lets each optional filter below start with
            // AND.
            string query = "SELECT C.BranchName,B.AccountName,A.ClassCode,A.TreasuryAcc,A.MaxCashHolding,A.ReplenishLevel,A.Location,A.BranchCode FROM " +
                "Main.TreasuryAccounts A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.TreasuryAcc=B.UserCode LEFT JOIN Main.Branches C ON A.BranchCode=C.BranchCode " +
                "WHERE A.TreasuryAcc IS NOT NULL ";

            // A null or whitespace filter is skipped. If both are blank, every row with a
            // TreasuryAcc is returned; if both are set, only that key pair is returned.
            if (!string.IsNullOrWhiteSpace(treasuryAcc))
            {
                query += " AND A.TreasuryAcc='" + Utils.ReplaceChars(treasuryAcc) + "'";
            }
            if (!string.IsNullOrWhiteSpace(classCode))
            {
                query += " AND A.ClassCode='" + Utils.ReplaceChars(classCode) + "'";
            }


            // ToList runs inside the using block, so the list is complete before the DataTable is
            // disposed.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(query, "GetRecords"))
            {

                return (from DataRow dr in dt.Rows
                        select new TreasuryAccounts()
                        {
                            // A DBNull string column becomes "", and a DBNull decimal column
                            // becomes the string "0", which Convert.ToDecimal turns into 0.
                            ClassCode = Convert.ToString((dr["ClassCode"] == DBNull.Value) ? "" : dr["ClassCode"]),
                            TreasuryAcc = Convert.ToString((dr["TreasuryAcc"] == DBNull.Value) ? "" : dr["TreasuryAcc"]),
                            MaxCashHolding = Convert.ToDecimal((dr["MaxCashHolding"] == DBNull.Value) ? "0" : dr["MaxCashHolding"]),
                            ReplenishLevel = Convert.ToDecimal((dr["ReplenishLevel"] == DBNull.Value) ? "0" : dr["ReplenishLevel"]),
                            Location = Convert.ToString((dr["Location"] == DBNull.Value) ? "" : dr["Location"]),
                            BranchCode = Convert.ToString((dr["BranchCode"] == DBNull.Value) ? "" : dr["BranchCode"]),
                            AccountName = Convert.ToString((dr["AccountName"] == DBNull.Value) ? "" : dr["AccountName"]),
                            BranchName = Convert.ToString((dr["BranchName"] == DBNull.Value) ? "" : dr["BranchName"]),
                        }).ToList();


            }
        }
    
        /// <summary>
        /// This Method Save Entry as new Record.  
        /// </summary>
        /// <param name="mDAL"> DAL Object.</param>
        /// <returns>integer</returns>
        public int SaveAsNew(DAL mDAL)
        {
            //INSERT NEW RECORD.
            string query = "INSERT INTO Main.TreasuryAccounts(ClassCode,TreasuryAcc,MaxCashHolding,ReplenishLevel,Location,BranchCode)VALUES(";

            // Blank text is stored as NULL, not as empty text. The order of these appends must
            // match the column list above.
            query += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            query += string.IsNullOrWhiteSpace(TreasuryAcc) ? "NULL," : "'" + Utils.ReplaceChars(TreasuryAcc) + "',";
            // Invariant culture keeps '.' as the decimal separator. For example, 1500.75 stays
            // "1500.75" and does not become "1500,75", which would read as two values.
            query += MaxCashHolding.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            query += ReplenishLevel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            query += string.IsNullOrWhiteSpace(Location) ? "NULL," : "'" + Utils.ReplaceChars(Location) + "',";
            // The last value also closes the VALUES parenthesis.
            query += string.IsNullOrWhiteSpace(BranchCode) ? "NULL)" : "'" + Utils.ReplaceChars(BranchCode) + "')";
           
            // Returns whatever ExecuteQuery reports for this statement.
            return mDAL.ExecuteQuery(query, "SaveAsNew");

        }

        /// <summary>
        /// This method Edit the Current Entry
        /// </summary>
        /// <param name="mDAL"> DAL Object.</param>
        /// <returns>integer</returns>
        public int SaveAsEdit(DAL mDAL, string treasuryAcc, string classCode)
        {
            //UPDATE EXISTING RECORD

            string query = " UPDATE Main.TreasuryAccounts SET ";

            // The key columns are set from the properties as well, so a record can be moved to a
            // new TreasuryAcc or ClassCode while the WHERE clause still matches the old pair.
            query += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            query += "TreasuryAcc=" + (string.IsNullOrWhiteSpace(TreasuryAcc) ? "NULL," : "'" + Utils.ReplaceChars(TreasuryAcc) + "',");
            query += "MaxCashHolding=" + MaxCashHolding.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            query += "ReplenishLevel=" + ReplenishLevel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            query += "Location=" + (string.IsNullOrWhiteSpace(Location) ? "NULL," : "'" + Utils.ReplaceChars(Location) + "',");
            // This is the last SET item, so it has no trailing comma before the WHERE clause.
            query += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL" : "'" + Utils.ReplaceChars(BranchCode) + "'");
            // The key arguments have no blank check and are never turned into NULL, so they are
            // always compared as quoted text.
            query += " WHERE TreasuryAcc ='" + Utils.ReplaceChars(treasuryAcc) + "' AND ClassCode='" + Utils.ReplaceChars(classCode) + "'";

            return mDAL.ExecuteQuery(query, "SaveAsEdit");

        }

        /// <summary>
        /// This method deletes the current record.
        /// </summary>
        /// <param name="mDAL"> DAL object </param>
        /// <param name="TreasuryAccNo"> unique number</param>
        /// <param name="ModuleName"> class code of the account</param>
        public int Delete(DAL mDAL, string TreasuryAccNo, string ModuleName)
        {
            // ModuleName is compared with ClassCode. Both parts of the key are needed to name one
            // row.
            string query = "DELETE FROM Main.TreasuryAccounts WHERE TreasuryAcc='" + Utils.ReplaceChars(TreasuryAccNo) + "' AND ClassCode='" + Utils.ReplaceChars(ModuleName) + "'";
            return mDAL.ExecuteQuery(query, "Delete");

        }

    }


}
