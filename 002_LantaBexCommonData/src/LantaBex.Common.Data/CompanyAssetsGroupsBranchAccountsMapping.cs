/*
 * Reads and writes rows of Main.CompanyAssetsGroupsBranchAccountsMapping, each tying a group code
 * and branch code to an asset account and to depreciation credit and debit accounts under one
 * class code. GetRecords builds a SELECT with optional equality filters and left-joins the group,
 * branch and account list tables for display names. It maps each result row into a new instance.
 * SaveAsNew, SaveAsEdit and Delete turn this instance's properties, or the reference keys passed
 * in, into INSERT, UPDATE or DELETE text and run it through the supplied DAL. Edits and deletes
 * address a row by its BranchCode and GroupCode pair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class CompanyAssetsGroupsBranchAccountsMapping
    {
        #region "Constructor and destructor"
        public CompanyAssetsGroupsBranchAccountsMapping()
        {
        }
        #endregion
        #region Class properties
        public string GroupCode { get; set; }
        public string BranchCode { get; set; }
        public string ClassCode { get; set; }
        public string AssetAccount { get; set; }
        public string DepreciationCrAcc { get; set; }
        public string DepreciationDrAcc { get; set; }
        /// <summary>
        /// The five name properties can only be set inside the class, and only GetRecords fills
        /// them from the joined tables. SaveAsNew and SaveAsEdit never write them, so after an edit
        /// they keep their old text until the records are read again.
        /// </summary>
        public string GroupName { get; private set; }
        public string BranchName { get; private set; }
        public string AssetAccountName { get; private set; }
        public string DepreciationCrAccName { get; private set; }
        public string DepreciationDrAccName { get; private set; }
        #endregion
        /// <summary>
        /// Works like a static finder: it never reads this instance's properties and returns fresh
        /// instances instead. A filter argument left empty or whitespace adds no condition, so
        /// calling it with only mDAL returns every row that has a GroupCode. The list is empty, not
        /// null, when nothing matches.
        /// </summary>
        public List<CompanyAssetsGroupsBranchAccountsMapping> GetRecords(DAL mDAL, string groupCode = "", string branchCode = "", string assetAccount = "", string depreciationDrAcc = "", string depreciationCrAcc = "")
        {
            // All joins are LEFT, so a mapping whose group, branch or account code has no match
            // still comes back, with that name empty. Each account name is matched on both
            // ClassCode and the account code against UserCode, so the same account code under
            // another class gives no name.
            string sqlCmd = "SELECT A.GroupCode,A.BranchCode,A.ClassCode,A.AssetAccount,A.DepreciationCrAcc,A.DepreciationDrAcc,B.GroupName,C.BranchName,D.AccountName AS AssetAccName,E.AccountName AS DepreciationCrAccName,F.AccountName AS DepreciationDrAccName "
                     + "FROM Main.CompanyAssetsGroupsBranchAccountsMapping A LEFT JOIN Main.AssetGroups B ON A.GroupCode=B.GroupCode "
                     + "LEFt JOIN Main.Branches C ON A.BranchCode=C.BranchCode "
                     + "LEFt JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.AssetAccount=D.UserCode "
                     + "LEFT JOIN Main.AccountsList E ON A.ClassCode=E.ClassCode AND A.DepreciationCrAcc=E.UserCode "
                     + "LEFT JOIN Main.AccountsList F ON A.ClassCode=F.ClassCode AND A.DepreciationDrAcc=F.UserCode "
                     + "WHERE A.GroupCode IS NOT NULL ";
            // Filters combine with AND. For example, groupCode "G1" and branchCode "B1" keep only
            // rows where both match; every value goes through Utils.ReplaceChars before it is
            // quoted.
            if (!Utils.StringIsNullOrWhiteSpace(groupCode))
            {
                sqlCmd = sqlCmd + " AND A.GroupCode='" + Utils.ReplaceChars(groupCode) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(branchCode))
            {
                sqlCmd = sqlCmd + " AND A.BranchCode='" + Utils.ReplaceChars(branchCode) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(assetAccount))
            {
                sqlCmd = sqlCmd + " AND A.AssetAccount='" + Utils.ReplaceChars(assetAccount) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(depreciationDrAcc))
            {
                sqlCmd = sqlCmd + " AND A.DepreciationDrAcc='" + Utils.ReplaceChars(depreciationDrAcc) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(depreciationCrAcc))
            {
                sqlCmd = sqlCmd + " AND A.DepreciationCrAcc='" + Utils.ReplaceChars(depreciationCrAcc) + "'";
            }
            // Sorting by GroupCode then BranchCode keeps all branches of one group together in the
            // returned list.
            sqlCmd = sqlCmd + " ORDER BY A.GroupCode,A.BranchCode ";
            // The using block disposes the table once the rows have been copied into plain
            // objects, so nothing returned depends on it.
            using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(sqlCmd, "GetRecords"))
            {
                List<CompanyAssetsGroupsBranchAccountsMapping> mList = new List<CompanyAssetsGroupsBranchAccountsMapping>();
                CompanyAssetsGroupsBranchAccountsMapping mCompanyAssetsGroupsBranchAccountsMapping;
                foreach (DataRow row in mDataTable.Rows)
                {
                    mCompanyAssetsGroupsBranchAccountsMapping = new CompanyAssetsGroupsBranchAccountsMapping();
                    // Every column that comes back as DBNull becomes an empty string, so callers
                    // test for "" rather than null on fetched records.
                    mCompanyAssetsGroupsBranchAccountsMapping.GroupCode = Convert.ToString(row["GroupCode"] == DBNull.Value ? "" : row["GroupCode"]);
                    mCompanyAssetsGroupsBranchAccountsMapping.BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]);
                    mCompanyAssetsGroupsBranchAccountsMapping.ClassCode = Convert.ToString(row["ClassCode"] == DBNull.Value ? "" : row["ClassCode"]);
                    mCompanyAssetsGroupsBranchAccountsMapping.AssetAccount = Convert.ToString(row["AssetAccount"] == DBNull.Value ? "" : row["AssetAccount"]);
                    mCompanyAssetsGroupsBranchAccountsMapping.DepreciationCrAcc = Convert.ToString(row["DepreciationCrAcc"] == DBNull.Value ? "" : row["DepreciationCrAcc"]);
                    mCompanyAssetsGroupsBranchAccountsMapping.DepreciationDrAcc = Convert.ToString(row["DepreciationDrAcc"] == DBNull.Value ? "" : row["DepreciationDrAcc"]);
                    mCompanyAssetsGroupsBranchAccountsMapping.GroupName = Convert.ToString(row["GroupName"] == DBNull.Value ? "" : row["GroupName"]);
                    mCompanyAssetsGroupsBranchAccountsMapping.BranchName = Convert.ToString(row["BranchName"] == DBNull.Value ? "" : row["BranchName"]);
                    // The SELECT aliases this column as AssetAccName, unlike the property name.
                    // Renaming either the alias or this lookup alone makes the row lookup fail.
                    mCompanyAssetsGroupsBranchAccountsMapping.AssetAccountName = Convert.ToString(row["AssetAccName"] == DBNull.Value ? "" : row["AssetAccName"]);
                    mCompanyAssetsGroupsBranchAccountsMapping.DepreciationDrAccName = Convert.ToString(row["DepreciationDrAccName"] == DBNull.Value ? "" : row["DepreciationDrAccName"]);
                    mCompanyAssetsGroupsBranchAccountsMapping.DepreciationCrAccName = Convert.ToString(row["DepreciationCrAccName"] == DBNull.Value ? "" : row["DepreciationCrAccName"]);
                    mList.Add(mCompanyAssetsGroupsBranchAccountsMapping);
                }
                return mList;
            }
        }
        /// <summary>
        /// Inserts one row from the six code properties and returns the integer that
        /// DAL.ExecuteQuery gives back. Nothing here checks for an existing row with the same keys.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string sqlCmd = "INSERT INTO Main.CompanyAssetsGroupsBranchAccountsMapping(GroupCode,BranchCode,ClassCode,AssetAccount,DepreciationCrAcc,DepreciationDrAcc)VALUES(";
            // Any property that is null, empty or whitespace is written as SQL NULL instead of a
            // quoted string. The value order must match the column list in the line above.
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(GroupCode) ? "NULL," : "'" + Utils.ReplaceChars(GroupCode) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(AssetAccount) ? "NULL," : "'" + Utils.ReplaceChars(AssetAccount) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(DepreciationCrAcc) ? "NULL," : "'" + Utils.ReplaceChars(DepreciationCrAcc) + "',");
            // The last value closes the VALUES parenthesis, so a column added here needs its comma
            // and the closing bracket moved.
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(DepreciationDrAcc) ? "NULL)" : "'" + Utils.ReplaceChars(DepreciationDrAcc) + "')");
            return mDAL.ExecuteQuery(sqlCmd, "SaveAsNew");
        }
        /// <summary>
        /// RefBranchCode and RefGroupCode name the row as it is stored now, while the properties
        /// carry the new values. This lets the key itself change: to move group G1 from branch B1
        /// to B2, set BranchCode to "B2" and pass "B1" and "G1".
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefBranchCode, string RefGroupCode)
        {
            string sqlCmd = " UPDATE Main.CompanyAssetsGroupsBranchAccountsMapping SET ";
            // All six columns are rewritten, so a property left blank overwrites the stored value
            // with NULL rather than keeping it.
            sqlCmd = sqlCmd + "GroupCode=" + (string.IsNullOrWhiteSpace(GroupCode) ? "NULL," : "'" + Utils.ReplaceChars(GroupCode) + "',");
            sqlCmd = sqlCmd + "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            sqlCmd = sqlCmd + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            sqlCmd = sqlCmd + "AssetAccount=" + (string.IsNullOrWhiteSpace(AssetAccount) ? "NULL," : "'" + Utils.ReplaceChars(AssetAccount) + "',");
            sqlCmd = sqlCmd + "DepreciationCrAcc=" + (string.IsNullOrWhiteSpace(DepreciationCrAcc) ? "NULL," : "'" + Utils.ReplaceChars(DepreciationCrAcc) + "',");
            sqlCmd = sqlCmd + "DepreciationDrAcc=" + (string.IsNullOrWhiteSpace(DepreciationDrAcc) ? "NULL" : "'" + Utils.ReplaceChars(DepreciationDrAcc) + "'");
            // Unlike Delete, this method runs its WHERE with the reference values as given,
            // without checking them first.
            sqlCmd = sqlCmd + " WHERE BranchCode ='" + Utils.ReplaceChars(RefBranchCode) + "' AND GroupCode='" + Utils.ReplaceChars(RefGroupCode) + "'";
            return mDAL.ExecuteQuery(sqlCmd, "SaveAsEdit");
        }
        /// <summary>
        /// Removes the rows matching both reference codes and returns the DAL's result.
        /// </summary>
        public int Delete(DAL mDAL, string RefBranchCode, string RefGroupCode)
        {
            // Both keys must be non-blank, and the check runs before any database call. This means
            // a blank key can never turn into a delete that matches nothing or too much.
            if (Utils.StringIsNullOrWhiteSpace(RefBranchCode) || Utils.StringIsNullOrWhiteSpace(RefGroupCode))
            {
                throw new Exception("Provide values for BranchCode and Group Code");
            }
            return mDAL.ExecuteQuery(" DELETE FROM Main.CompanyAssetsGroupsBranchAccountsMapping WHERE BranchCode ='" + Utils.ReplaceChars(RefBranchCode) + "' AND GroupCode='" + Utils.ReplaceChars(RefGroupCode) + "'", "Delete");
        }
    }
}
