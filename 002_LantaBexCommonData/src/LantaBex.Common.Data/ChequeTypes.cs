/*
 * Reads and writes rows of the Main.ChequeTypes table through a caller-supplied DAL, building the
 * SQL text by string concatenation. GetRecords turns each result row into a new ChequeTypes
 * instance. SaveAsNew inserts the current instance's property values as a new row, and SaveAsEdit
 * overwrites the row whose ChequeCode equals a given reference code. Every column is carried as a
 * string: reads turn database NULL into an empty string, and writes turn null, empty or
 * whitespace-only strings back into SQL NULL. So a row read, left unchanged and saved keeps its
 * NULL columns NULL. The class holds no connection of its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Serves both as one row's values and as the object whose methods load or save rows, so any
    /// instance, even an empty one, can call GetRecords.
    /// </summary>
    public class ChequeTypes
    {
        #region PROPERTIES

        public string ClassCode { get; set; }
        public string ChequeCode { get; set; }
        public string ChequeName { get; set; }
        /// <summary>
        /// Numeric and flag columns are kept as raw strings, so callers must parse them, and
        /// nothing here checks their format before they are written back.
        /// </summary>
        public string CommPercentage { get; set; }
        public string MinCommAmount { get; set; }
        public string MaxCommAmount { get; set; }
        public string LocalDays { get; set; }
        public string CommAccount { get; set; }
        public string BounceComm { get; set; }
        public string BounceAccount { get; set; }
        public string SpecialChrg { get; set; }
        public string MinIsMandatory { get; set; }
        public string InHouse { get; set; }
        public string RequiresLoan { get; set; }

        #endregion

        #region CONSTRUCTOR

        public ChequeTypes()
        {
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Returns one new instance per row, reading nothing from the calling instance; an empty
        /// list means no row matched.
        /// </summary>
        public List<ChequeTypes> GetRecords(DAL mDAL, string chequeTypeCode)
        {
            string procName = "GetRecords";

            // The IS NOT NULL condition gives a fixed WHERE clause, so the optional filter below
            // can always be appended with AND.
            string query = "SELECT ClassCode,ChequeCode,ChequeName,CommPercentage,MinCommAmount,MaxCommAmount,LocalDays,CommAccount,BounceComm,BounceAccount,SpecialChrg,MinIsMandatory,InHouse,RequiresLoan FROM Main.ChequeTypes WHERE ChequeCode IS NOT NULL ";

            // A null, empty or whitespace code skips the filter and returns every cheque type that
            // has a code.
            if (!Utils.StringIsNullOrWhiteSpace(chequeTypeCode))
            {
                query += " AND ChequeCode='" + Utils.ReplaceChars(chequeTypeCode) + "'";
            }

            // The table is disposed when the block ends, after all rows have been copied into
            // plain objects.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(query, procName, @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\ChequeTypes.cs", 32))
            {
                List<ChequeTypes> mList = new List<ChequeTypes>();

                foreach (DataRow dr in dt.Rows)
                {
                    ChequeTypes mEntity = new ChequeTypes();
                    // DBNull is mapped to "" before Convert.ToString, so properties filled here
                    // are never null; a NULL column and an empty one read back the same.
                    mEntity.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    mEntity.ChequeCode = Convert.ToString(dr["ChequeCode"] == DBNull.Value ? "" : dr["ChequeCode"]);
                    mEntity.ChequeName = Convert.ToString(dr["ChequeName"] == DBNull.Value ? "" : dr["ChequeName"]);
                    mEntity.CommPercentage = Convert.ToString(dr["CommPercentage"] == DBNull.Value ? "" : dr["CommPercentage"]);
                    mEntity.MinCommAmount = Convert.ToString(dr["MinCommAmount"] == DBNull.Value ? "" : dr["MinCommAmount"]);
                    mEntity.MaxCommAmount = Convert.ToString(dr["MaxCommAmount"] == DBNull.Value ? "" : dr["MaxCommAmount"]);
                    mEntity.LocalDays = Convert.ToString(dr["LocalDays"] == DBNull.Value ? "" : dr["LocalDays"]);
                    mEntity.CommAccount = Convert.ToString(dr["CommAccount"] == DBNull.Value ? "" : dr["CommAccount"]);
                    mEntity.BounceComm = Convert.ToString(dr["BounceComm"] == DBNull.Value ? "" : dr["BounceComm"]);
                    mEntity.BounceAccount = Convert.ToString(dr["BounceAccount"] == DBNull.Value ? "" : dr["BounceAccount"]);
                    mEntity.SpecialChrg = Convert.ToString(dr["SpecialChrg"] == DBNull.Value ? "" : dr["SpecialChrg"]);
                    mEntity.MinIsMandatory = Convert.ToString(dr["MinIsMandatory"] == DBNull.Value ? "" : dr["MinIsMandatory"]);
                    mEntity.InHouse = Convert.ToString(dr["InHouse"] == DBNull.Value ? "" : dr["InHouse"]);
                    mEntity.RequiresLoan = Convert.ToString(dr["RequiresLoan"] == DBNull.Value ? "" : dr["RequiresLoan"]);
                    mList.Add(mEntity);
                }
                // Returning inside the using block still disposes the DataTable.
                return mList;
            }
        }

        /// <summary>
        /// Builds the INSERT from the current property values and returns whatever ExecuteQuery
        /// reports.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string procName = "SaveAsNew";

            // The column list and the VALUES entries below must stay in the same order, because
            // the values are matched by position.
            string query = "INSERT INTO Main.ChequeTypes" +
                                  "(ClassCode,ChequeCode,ChequeName,CommPercentage,MinCommAmount,MaxCommAmount,LocalDays,CommAccount,BounceComm,BounceAccount,SpecialChrg,MinIsMandatory,InHouse,RequiresLoan)" +
                            "VALUES(";
            // A blank value becomes an unquoted NULL; any other value is passed through
            // Utils.ReplaceChars and wrapped in single quotes.
            query += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            query += string.IsNullOrWhiteSpace(ChequeCode) ? "NULL," : "'" + Utils.ReplaceChars(ChequeCode) + "',";
            query += string.IsNullOrWhiteSpace(ChequeName) ? "NULL," : "'" + Utils.ReplaceChars(ChequeName) + "',";
            query += string.IsNullOrWhiteSpace(CommPercentage) ? "NULL," : "'" + Utils.ReplaceChars(CommPercentage) + "',";
            query += string.IsNullOrWhiteSpace(MinCommAmount) ? "NULL," : "'" + Utils.ReplaceChars(MinCommAmount) + "',";
            query += string.IsNullOrWhiteSpace(MaxCommAmount) ? "NULL," : "'" + Utils.ReplaceChars(MaxCommAmount) + "',";
            query += string.IsNullOrWhiteSpace(LocalDays) ? "NULL," : "'" + Utils.ReplaceChars(LocalDays) + "',";
            query += string.IsNullOrWhiteSpace(CommAccount) ? "NULL," : "'" + Utils.ReplaceChars(CommAccount) + "',";
            query += string.IsNullOrWhiteSpace(BounceComm) ? "NULL," : "'" + Utils.ReplaceChars(BounceComm) + "',";
            query += string.IsNullOrWhiteSpace(BounceAccount) ? "NULL," : "'" + Utils.ReplaceChars(BounceAccount) + "',";
            query += string.IsNullOrWhiteSpace(SpecialChrg) ? "NULL," : "'" + Utils.ReplaceChars(SpecialChrg) + "',";
            query += string.IsNullOrWhiteSpace(MinIsMandatory) ? "NULL," : "'" + Utils.ReplaceChars(MinIsMandatory) + "',";
            query += string.IsNullOrWhiteSpace(InHouse) ? "NULL," : "'" + Utils.ReplaceChars(InHouse) + "',";
            // The last value closes the parenthesis instead of adding a comma. For example, with
            // only ChequeCode set to CQ1, the text ends VALUES(NULL,'CQ1',NULL,…,NULL), assuming
            // ReplaceChars leaves CQ1 unchanged. A new column must be inserted before this line,
            // and the closing parenthesis must stay on the last one.
            query += string.IsNullOrWhiteSpace(RequiresLoan) ? "NULL)" : "'" + Utils.ReplaceChars(RequiresLoan) + "')";
            return mDAL.ExecuteQuery(query, procName, @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\ChequeTypes.cs", 75);
        }

        /// <summary>
        /// Overwrites all fourteen columns with the current values. Blank properties clear their
        /// columns to NULL rather than leaving them unchanged.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefChequeCode)
        {
            string procName = "SaveAsEdit";

            // ChequeCode is set like any other column while the row is found by RefChequeCode, so
            // this can rename a code. Every row with that code is updated.
            string query = " UPDATE Main.ChequeTypes SET ";
            query += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            query += "ChequeCode=" + (string.IsNullOrWhiteSpace(ChequeCode) ? "NULL," : "'" + Utils.ReplaceChars(ChequeCode) + "',");
            query += "ChequeName=" + (string.IsNullOrWhiteSpace(ChequeName) ? "NULL," : "'" + Utils.ReplaceChars(ChequeName) + "',");
            query += "CommPercentage=" + (string.IsNullOrWhiteSpace(CommPercentage) ? "NULL," : "'" + Utils.ReplaceChars(CommPercentage) + "',");
            query += "MinCommAmount=" + (string.IsNullOrWhiteSpace(MinCommAmount) ? "NULL," : "'" + Utils.ReplaceChars(MinCommAmount) + "',");
            query += "MaxCommAmount=" + (string.IsNullOrWhiteSpace(MaxCommAmount) ? "NULL," : "'" + Utils.ReplaceChars(MaxCommAmount) + "',");
            query += "LocalDays=" + (string.IsNullOrWhiteSpace(LocalDays) ? "NULL," : "'" + Utils.ReplaceChars(LocalDays) + "',");
            query += "CommAccount=" + (string.IsNullOrWhiteSpace(CommAccount) ? "NULL," : "'" + Utils.ReplaceChars(CommAccount) + "',");
            query += "BounceComm=" + (string.IsNullOrWhiteSpace(BounceComm) ? "NULL," : "'" + Utils.ReplaceChars(BounceComm) + "',");
            query += "BounceAccount=" + (string.IsNullOrWhiteSpace(BounceAccount) ? "NULL," : "'" + Utils.ReplaceChars(BounceAccount) + "',");
            query += "SpecialChrg=" + (string.IsNullOrWhiteSpace(SpecialChrg) ? "NULL," : "'" + Utils.ReplaceChars(SpecialChrg) + "',");
            query += "MinIsMandatory=" + (string.IsNullOrWhiteSpace(MinIsMandatory) ? "NULL," : "'" + Utils.ReplaceChars(MinIsMandatory) + "',");
            query += "InHouse=" + (string.IsNullOrWhiteSpace(InHouse) ? "NULL," : "'" + Utils.ReplaceChars(InHouse) + "',");
            // The last assignment has no trailing comma, so the WHERE clause can follow directly.
            query += "RequiresLoan=" + (string.IsNullOrWhiteSpace(RequiresLoan) ? "NULL" : "'" + Utils.ReplaceChars(RequiresLoan) + "'");
            // RefChequeCode is always quoted, so a blank reference compares against a string value
            // rather than NULL.
            query += " WHERE ChequeCode ='" + Utils.ReplaceChars(RefChequeCode) + "'";
            return mDAL.ExecuteQuery(query, procName, @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\ChequeTypes.cs", 97);
        }

        #endregion
    }
}
