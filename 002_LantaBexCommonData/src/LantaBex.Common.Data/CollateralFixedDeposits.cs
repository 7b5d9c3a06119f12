/*
 * Maps rows of the Main.CollateralFixedDeposits table to and from objects whose seven columns are
 * all held as strings. GetRecords reads the whole table into a list, while SaveAsNew and
 * SaveAsEdit build INSERT and UPDATE text from the current property values and pass it to the DAL.
 * Database NULL is read as an empty string, and empty or whitespace properties are written back as
 * NULL, so a record that is read and then saved keeps its NULL columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class CollateralFixedDeposits
    {
        #region PROPERTIES

        public string FixedDepAcc { get; set; }
        public string ClassCode { get; set; }
        public string LoanSerialNumber { get; set; }
        public string LoanDate { get; set; }
        public string LoanStartDate { get; set; }
        public string AmountFixed { get; set; }
        public string LoanAmt { get; set; }

        #endregion

        #region CONSTRUCTOR

        public CollateralFixedDeposits()
        {
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Returns one entity per row of the unfiltered table, in the order the DAL returns them;
        /// an empty table gives an empty list, not null. Every column goes through
        /// Convert.ToString, so dates and amounts reach callers in the text form of the provider's
        /// values.
        /// </summary>
        public List<CollateralFixedDeposits> GetRecords(DAL mDAL, string DBName)
        {
            string procName = "GetRecords";

            string query = "SELECT FixedDepAcc,ClassCode,LoanSerialNumber,LoanDate,LoanStartDate,AmountFixed,LoanAmt FROM Main.CollateralFixedDeposits";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(query, procName, @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\CollateralFixedDeposits.cs", 24))
            {
                List<CollateralFixedDeposits> mList = new List<CollateralFixedDeposits>();

                foreach (DataRow dr in dt.Rows)
                {
                    CollateralFixedDeposits mEntity = new CollateralFixedDeposits();
                    // The DBNull check maps a NULL column to "" before conversion, so no property
                    // read from the database is left null.
                    mEntity.FixedDepAcc = Convert.ToString(dr["FixedDepAcc"] == DBNull.Value ? "" : dr["FixedDepAcc"]);
                    mEntity.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    mEntity.LoanSerialNumber = Convert.ToString(dr["LoanSerialNumber"] == DBNull.Value ? "" : dr["LoanSerialNumber"]);
                    mEntity.LoanDate = Convert.ToString(dr["LoanDate"] == DBNull.Value ? "" : dr["LoanDate"]);
                    mEntity.LoanStartDate = Convert.ToString(dr["LoanStartDate"] == DBNull.Value ? "" : dr["LoanStartDate"]);
                    mEntity.AmountFixed = Convert.ToString(dr["AmountFixed"] == DBNull.Value ? "" : dr["AmountFixed"]);
                    mEntity.LoanAmt = Convert.ToString(dr["LoanAmt"] == DBNull.Value ? "" : dr["LoanAmt"]);
                    mList.Add(mEntity);
                }
                return mList;
            }
        }

        /// <summary>
        /// Every column is sent in one fixed order that must match the column list above. Example:
        /// with ClassCode set to "   " and LoanAmt set to "500", ClassCode is written as NULL and
        /// LoanAmt as a quoted value passed through Utils.ReplaceChars. The method returns whatever
        /// ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string procName = "SaveAsNew";

            string query = "INSERT INTO Main.CollateralFixedDeposits" +
                                  "(FixedDepAcc,ClassCode,LoanSerialNumber,LoanDate,LoanStartDate,AmountFixed,LoanAmt)" +
                            "VALUES(";
            query += string.IsNullOrWhiteSpace(FixedDepAcc) ? "NULL," : "'" + Utils.ReplaceChars(FixedDepAcc) + "',";
            query += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            query += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',";
            query += string.IsNullOrWhiteSpace(LoanDate) ? "NULL," : "'" + Utils.ReplaceChars(LoanDate) + "',";
            query += string.IsNullOrWhiteSpace(LoanStartDate) ? "NULL," : "'" + Utils.ReplaceChars(LoanStartDate) + "',";
            query += string.IsNullOrWhiteSpace(AmountFixed) ? "NULL," : "'" + Utils.ReplaceChars(AmountFixed) + "',";
            // The last value closes the VALUES list with a parenthesis instead of a comma, so any
            // column added here must move that closing parenthesis.
            query += string.IsNullOrWhiteSpace(LoanAmt) ? "NULL)" : "'" + Utils.ReplaceChars(LoanAmt) + "')";
            return mDAL.ExecuteQuery(query, procName, @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\CollateralFixedDeposits.cs", 53);
        }

        /// <summary>
        /// Overwrites all seven columns of every row whose LoanSerialNumber equals Ref. Because
        /// LoanSerialNumber is itself among the columns written, Ref must hold the serial as it is
        /// currently stored. When the property differs from Ref, the row's serial is changed. When
        /// LoanSerialNumber is blank, that column is set to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string Ref)
        {
            string procName = "SaveAsEdit";

            string query = " UPDATE Main.CollateralFixedDeposits SET ";
            query += "FixedDepAcc=" + (string.IsNullOrWhiteSpace(FixedDepAcc) ? "NULL," : "'" + Utils.ReplaceChars(FixedDepAcc) + "',");
            query += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            query += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
            query += "LoanDate=" + (string.IsNullOrWhiteSpace(LoanDate) ? "NULL," : "'" + Utils.ReplaceChars(LoanDate) + "',");
            query += "LoanStartDate=" + (string.IsNullOrWhiteSpace(LoanStartDate) ? "NULL," : "'" + Utils.ReplaceChars(LoanStartDate) + "',");
            query += "AmountFixed=" + (string.IsNullOrWhiteSpace(AmountFixed) ? "NULL," : "'" + Utils.ReplaceChars(AmountFixed) + "',");
            // The last assignment has no trailing comma, because the WHERE clause follows it
            // directly.
            query += "LoanAmt=" + (string.IsNullOrWhiteSpace(LoanAmt) ? "NULL" : "'" + Utils.ReplaceChars(LoanAmt) + "'");
            query += " WHERE LoanSerialNumber='" + Utils.ReplaceChars(Ref) + "'";
            return mDAL.ExecuteQuery(query, procName, @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\CollateralFixedDeposits.cs", 67);
        }

        #endregion
    }
}
