/*
 * Maps rows of the Main.Cashiers table to Teller objects and writes them back with SQL text built
 * by hand and run through the caller's DAL. Reads go through one four-argument GetRecords, which
 * the two shorter overloads call with null for the filters they lack. It joins each account code
 * to Main.AccountsList, and the user name to Main.UManUsers, within the same ModuleName to fill
 * the read-only display names. SaveAsNew inserts the current property values, SaveAsEdit
 * overwrites the row whose RecID matches a given value, and Delete removes rows by account code
 * and module, each returning the DAL's result unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class Teller
    {
        public string RecID { get; set; }
        public string UserName { get; set; }
        public string GroupName { get; set; }
        public string ModuleName { get; set; }
        public string AccountCode { get; set; }
        public string ShortageAccount { get; set; }
        public string SurplusAccount { get; set; }
        public decimal ReplenishingLevel { get; set; }
        public decimal MaxAmtPayable { get; set; }
        public decimal MaxFloat { get; set; }
        public string DocLastValue { get; set; }
        public string TreasuryAccount { get; set; }
        public string MpesaAccount { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Display names are filled only by GetRecords from the joined lookup tables. Their setters
        /// are private and none of them is written to the database, so on a Teller built any other
        /// way they stay null.
        /// </summary>
        public string UserFullNames { get; private set; }
        public string CashAccName { get; private set; }
        public string SurplusAccName { get; private set; }
        public string ShortAccName { get; private set; }
        public string TreasuryAccName { get; private set; }
        public string MPESAAccName { get; private set; }

        /// <summary>
        /// Get teller details.
        /// </summary>
        /// <param name="TellerName">Teller Name</param>
        /// <returns></returns>
        public List<Teller> GetRecords(DAL mDAL, String TellerName)
        {
            // Filters by user name only; the null account and class code add no conditions, so a
            // user name stored under several ModuleName values yields one Teller per matching row.
            return GetRecords(mDAL, TellerName, null, null);
        }


        /// <summary>
        /// Filters by account code and by ModuleName, passed as classCode, and leaves the user name
        /// unfiltered.
        /// </summary>
        public List<Teller> GetRecords(DAL mDAL, string tellerAccount, string classCode)
        {
            return GetRecords(mDAL, null, tellerAccount, classCode);
        }


        /// <summary>
        /// Builds the SELECT in steps. The fixed WHERE keeps only rows that have an AccountCode,
        /// and each non-blank argument appends one AND condition, so passing all blanks lists every
        /// such cashier. For example, a tellerName and a tellerAccount with a blank classCode
        /// append a UserName condition and then an AccountCode condition before the ORDER BY.
        /// </summary>
        public List<Teller> GetRecords(DAL mDAL, string tellerName, string tellerAccount, string classCode)
        {

            #region SQL definition
            // Every lookup is a LEFT JOIN matched on ModuleName as well as the code. A cashier
            // whose account or user has no match in that module still comes back, with that name
            // column null, which the mapping below turns into an empty string.
            string sqlStmt = @"SELECT G.UserFullNames,B.AccountName AS CashAccName,C.AccountName AS ShortAccName, D.AccountName AS SurplusAccName,E.AccountName AS TreasuryAccName,F.AccountName AS MPESAAccName,A.RecID,A.UserName,A.GroupName,A.ModuleName,A.AccountCode,A.ShortageAccount,A.SurplusAccount,A.ReplenishingLevel,A.MaxAmtPayable,A.MaxFloat,A.DocLastValue,A.TreasuryAccount,A.MpesaAccount,A.IsActive" +
" FROM Main.Cashiers A" +
" LEFT JOIN Main.AccountsList B ON A.ModuleName=B.ClassCode AND A.AccountCode=B.UserCode" +
" LEFT JOIN Main.AccountsList C ON A.ModuleName=C.ClassCode AND A.ShortageAccount=C.UserCode" +
" LEFT JOIN Main.AccountsList D ON A.ModuleName=D.ClassCode AND A.SurplusAccount=D.UserCode" +
" LEFT JOIN Main.AccountsList E ON A.ModuleName=E.ClassCode AND A.TreasuryAccount=E.UserCode" +
" LEFT JOIN Main.AccountsList F ON A.ModuleName=F.ClassCode AND A.MpesaAccount=F.UserCode" +
" LEFT JOIN Main.UManUsers G ON A.ModuleName=G.ModuleName AND A.UserName=G.UserName" +
" WHERE A.AccountCode IS NOT NULL ";

            if (!string.IsNullOrWhiteSpace(tellerName))
                sqlStmt += " AND A.UserName='" + Utils.ReplaceChars(tellerName) + "'";

            if (!string.IsNullOrWhiteSpace(classCode))
                sqlStmt += " AND A.ModuleName='" + Utils.ReplaceChars(classCode) + "'";

            if (!string.IsNullOrWhiteSpace(tellerAccount))
                sqlStmt += " AND A.AccountCode='" + Utils.ReplaceChars(tellerAccount) + "'";

            // ORDER BY has to follow every WHERE condition, so it is appended only after all the
            // optional filters.
            sqlStmt += " ORDER BY A.RecID";

            #endregion

            // The DataTable is disposed when this block ends, so the list is built completely
            // inside the block and returned from within it.
            using (DataTable mTable = mDAL.GetRecordsAsDataTable(sqlStmt))
            {
                #region Object instatiation
                List<Teller> mList = new List<Teller>();
                foreach (DataRow mRow in mTable.Rows)
                {
                    var mObj = new Teller();
                    // Each text column maps DBNull to an empty string, so no string property of a
                    // Teller read here is null.
                    mObj.RecID = Convert.ToString(mRow["RecID"] == DBNull.Value ? "" : mRow["RecID"]);
                    mObj.UserName = Convert.ToString(mRow["UserName"] == DBNull.Value ? "" : mRow["UserName"]);
                    mObj.GroupName = Convert.ToString(mRow["GroupName"] == DBNull.Value ? "" : mRow["GroupName"]);
                    mObj.ModuleName = Convert.ToString(mRow["ModuleName"] == DBNull.Value ? "" : mRow["ModuleName"]);
                    mObj.AccountCode = Convert.ToString(mRow["AccountCode"] == DBNull.Value ? "" : mRow["AccountCode"]);
                    mObj.ShortageAccount = Convert.ToString(mRow["ShortageAccount"] == DBNull.Value ? "" : mRow["ShortageAccount"]);
                    mObj.SurplusAccount = Convert.ToString(mRow["SurplusAccount"] == DBNull.Value ? "" : mRow["SurplusAccount"]);
                    // Numeric limits map DBNull to "0" before Convert.ToDecimal, so a missing
                    // limit reads as 0 instead of throwing.
                    mObj.ReplenishingLevel = Convert.ToDecimal(mRow["ReplenishingLevel"] == DBNull.Value ? "0" : mRow["ReplenishingLevel"]);
                    mObj.MaxAmtPayable = Convert.ToDecimal(mRow["MaxAmtPayable"] == DBNull.Value ? "0" : mRow["MaxAmtPayable"]);
                    mObj.MaxFloat = Convert.ToDecimal(mRow["MaxFloat"] == DBNull.Value ? "0" : mRow["MaxFloat"]);
                    mObj.DocLastValue = Convert.ToString(mRow["DocLastValue"] == DBNull.Value ? "" : mRow["DocLastValue"]);
                    mObj.TreasuryAccount = Convert.ToString(mRow["TreasuryAccount"] == DBNull.Value ? "" : mRow["TreasuryAccount"]);
                    mObj.MpesaAccount = Convert.ToString(mRow["MpesaAccount"] == DBNull.Value ? "" : mRow["MpesaAccount"]);
                    // IsActive is stored as a Y/N flag and compared with "Y" through
                    // Utils.EqualsIgnoreCase. DBNull is mapped to "N", so a null, an "N" or any
                    // other text gives false.
                    mObj.IsActive = Utils.EqualsIgnoreCase(Convert.ToString(mRow["IsActive"] == DBNull.Value ? "N" : mRow["IsActive"]), "Y") ? true : false;

                    // The joined display names can be set here only because the code runs inside
                    // the class, where their private setters are reachable.
                    mObj.UserFullNames = Convert.ToString(mRow["UserFullNames"] == DBNull.Value ? "" : mRow["UserFullNames"]);
                    mObj.CashAccName = Convert.ToString(mRow["CashAccName"] == DBNull.Value ? "" : mRow["CashAccName"]);
                    mObj.SurplusAccName = Convert.ToString(mRow["SurplusAccName"] == DBNull.Value ? "" : mRow["SurplusAccName"]);
                    mObj.ShortAccName = Convert.ToString(mRow["ShortAccName"] == DBNull.Value ? "" : mRow["ShortAccName"]);
                    mObj.TreasuryAccName = Convert.ToString(mRow["TreasuryAccName"] == DBNull.Value ? "" : mRow["TreasuryAccName"]);
                    mObj.MPESAAccName = Convert.ToString(mRow["MPESAAccName"] == DBNull.Value ? "" : mRow["MPESAAccName"]);
                    mList.Add(mObj);
                }
                #endregion

                return mList;
            }
        }


        /// <summary>
        /// Save as new user as a cashier
        /// </summary>
        /// <returns></returns>
        public int SaveAsNew(DAL mDAL)
        {

            #region Sql
            // The column order in this list must match the order of the values appended below.
            // RecID is not supplied by this statement.
            string sqlStmt = "INSERT INTO Main.Cashiers(UserName,GroupName,ModuleName,AccountCode,ShortageAccount,SurplusAccount,ReplenishingLevel,MaxAmtPayable,MaxFloat,MpesaAccount,IsActive,TreasuryAccount)VALUES(";
            // Blank text fields are written as SQL NULL, except GroupName, which is written as an
            // empty string.
            sqlStmt += string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(GroupName) ? "''," : "'" + Utils.ReplaceChars(GroupName) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(AccountCode) ? "NULL," : "'" + Utils.ReplaceChars(AccountCode) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(ShortageAccount) ? "NULL," : "'" + Utils.ReplaceChars(ShortageAccount) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(SurplusAccount) ? "NULL," : "'" + Utils.ReplaceChars(SurplusAccount) + "',";
            // The three limits are always written, quoted, even when they are zero.
            sqlStmt += "'" + this.ReplenishingLevel.ToString() + "',";
            sqlStmt += "'" + this.MaxAmtPayable.ToString() + "',";
            sqlStmt += "'" + this.MaxFloat.ToString() + "',";
            sqlStmt += string.IsNullOrWhiteSpace(MpesaAccount) ? "NULL," : "'" + Utils.ReplaceChars(MpesaAccount) + "',";
            // The bool is written back in the same Y/N form that GetRecords reads.
            sqlStmt += this.IsActive ? "'Y'," : "'N',";
            // TreasuryAccount is the last value, so its branch closes the VALUES list with ")"
            // instead of a comma.
            sqlStmt += string.IsNullOrWhiteSpace(TreasuryAccount) ? "NULL)" : "'" + Utils.ReplaceChars(TreasuryAccount) + "')";
            #endregion

            return mDAL.ExecuteQuery(sqlStmt);
        }


        /// <summary>
        /// Save edited teller info
        /// </summary>
        /// <param name="recID">Teller recID</param>
        /// <returns></returns>
        public int SaveAsEdit(DAL mDAL, String recID)
        {

            #region Sql
            // Overwrites every column from the current properties, including UserName, ModuleName
            // and AccountCode. A caller must load the full record first, or any blank field
            // becomes NULL (GroupName becomes an empty string).
            string sqlStmt = " UPDATE Main.Cashiers SET ";
            sqlStmt += "UserName=" + (string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',");
            sqlStmt += "GroupName=" + (string.IsNullOrWhiteSpace(GroupName) ? "''," : "'" + Utils.ReplaceChars(GroupName) + "',");
            sqlStmt += "ModuleName=" + (string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',");
            sqlStmt += "AccountCode=" + (string.IsNullOrWhiteSpace(AccountCode) ? "NULL," : "'" + Utils.ReplaceChars(AccountCode) + "',");
            sqlStmt += "ShortageAccount=" + (string.IsNullOrWhiteSpace(ShortageAccount) ? "NULL," : "'" + Utils.ReplaceChars(ShortageAccount) + "',");
            sqlStmt += "SurplusAccount=" + (string.IsNullOrWhiteSpace(SurplusAccount) ? "NULL," : "'" + Utils.ReplaceChars(SurplusAccount) + "',");
            sqlStmt += "ReplenishingLevel='" + this.ReplenishingLevel.ToString() + "',";
            sqlStmt += "MaxAmtPayable='" + this.MaxAmtPayable.ToString() + "',";
            sqlStmt += "MaxFloat='" + this.MaxFloat.ToString() + "',";
            sqlStmt += "MpesaAccount=" + (string.IsNullOrWhiteSpace(MpesaAccount) ? "NULL," : "'" + Utils.ReplaceChars(MpesaAccount) + "',");
            sqlStmt += "IsActive=" + (this.IsActive ? "'Y'," : "'N',");
            // TreasuryAccount is last in the SET list, so it has no trailing comma before the
            // WHERE clause.
            sqlStmt += "TreasuryAccount=" + (string.IsNullOrWhiteSpace(TreasuryAccount) ? "NULL" : "'" + Utils.ReplaceChars(TreasuryAccount) + "'");
            // The row is chosen by the recID argument; the statement never reads this object's
            // RecID property.
            sqlStmt += " WHERE recID ='" + Utils.ReplaceChars(recID) + "'";
            #endregion

            return mDAL.ExecuteQuery(sqlStmt);
        }


        public int Delete(DAL mDAL, String TellerAcc, String ModuleName)
        {
            #region Sql
            // Both arguments are always applied, so every row matching both the account code and
            // the module is removed.
            string sqlStmt = "DELETE FROM Main.Cashiers WHERE AccountCode='" + Utils.ReplaceChars(TellerAcc) + "' AND ModuleName='" + Utils.ReplaceChars(ModuleName) + "'";
            #endregion

            return mDAL.ExecuteQuery(sqlStmt);
        }

    }

}
