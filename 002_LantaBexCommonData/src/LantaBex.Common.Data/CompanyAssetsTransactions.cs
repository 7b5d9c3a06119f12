/*
 * Reads, inserts and updates rows of a CompanyAssetsTransactions table in the database or schema
 * named by the caller's DBName, which is placed unquoted in front of the table name. GetRecords
 * optionally filters by asset code and maps each row into a new instance, turning nulls into empty
 * strings and zero amounts. SaveAsNew and SaveAsEdit build their statement text from this
 * instance's properties and run it through the supplied DAL. Debit and Credit are always written
 * in invariant number format. Dates and codes are held and passed as strings throughout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class CompanyAssetsTransactions
    {
        #region "Constructor and destructor"
        public CompanyAssetsTransactions()
        {
        }
        #endregion
        #region Class properties
        public string RefID { get; set; }
        public string ClassCode { get; set; }
        public string AssetCode { get; set; }
        public string TransDate { get; set; }
        /// <summary>
        /// RefStamp is only read: GetRecords fills it, but the INSERT and UPDATE column lists leave
        /// it out, so whatever value the row holds is never written from here.
        /// </summary>
        public string RefStamp { get; private set; }
        public string DocDate { get; set; }
        public string DocNo { get; set; }
        public string SysTransNo { get; set; }
        public string Activity { get; set; }
        public string Description { get; set; }
        public string UserName { get; set; }
        public string PeriodCode { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string ReversalStatus { get; set; }
        public string ContraDocNo { get; set; }
        public string Posted { get; set; }
        #endregion
        /// <summary>
        /// Ignores this instance's own properties and returns new instances. A blank assetCode
        /// returns every row with a RefID, and no ORDER BY is given, so row order is whatever the
        /// database returns.
        /// </summary>
        public List<CompanyAssetsTransactions> GetRecords(DAL mDAL, string DBName, string assetCode)
        {
            // RefID IS NOT NULL excludes rows without an ID and gives the optional asset filter a
            // clause to follow with AND.
            string sqlCmd = "SELECT RefID,ClassCode,AssetCode,TransDate,RefStamp,DocDate,DocNo,SysTransNo,Activity,Description,UserName,PeriodCode,Debit,Credit,ReversalStatus,ContraDocNo,Posted "
                     + "FROM " + DBName + ".CompanyAssetsTransactions A WHERE RefID IS NOT NULL  ";
            if (!Utils.StringIsNullOrWhiteSpace(assetCode))
            {
                sqlCmd = sqlCmd + " AND A.AssetCode='" + Utils.ReplaceChars(assetCode) + "'";
            }
            using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(sqlCmd, "GetRecords"))
            {
                List<CompanyAssetsTransactions> mList = new List<CompanyAssetsTransactions>();
                CompanyAssetsTransactions mCompanyAssetsTransactions;
                foreach (DataRow row in mDataTable.Rows)
                {
                    mCompanyAssetsTransactions = new CompanyAssetsTransactions();
                    mCompanyAssetsTransactions.RefID = Convert.ToString(row["RefID"] == DBNull.Value ? "" : row["RefID"]);
                    mCompanyAssetsTransactions.ClassCode = Convert.ToString(row["ClassCode"] == DBNull.Value ? "" : row["ClassCode"]);
                    mCompanyAssetsTransactions.AssetCode = Convert.ToString(row["AssetCode"] == DBNull.Value ? "" : row["AssetCode"]);
                    // Date columns are stored as whatever text Convert.ToString produces for the
                    // fetched value, so their format depends on the column type and current
                    // culture. SaveAsNew writes this text back unchanged.
                    mCompanyAssetsTransactions.TransDate = Convert.ToString(row["TransDate"] == DBNull.Value ? "" : row["TransDate"]);
                    mCompanyAssetsTransactions.RefStamp = Convert.ToString(row["RefStamp"] == DBNull.Value ? "" : row["RefStamp"]);
                    mCompanyAssetsTransactions.DocDate = Convert.ToString(row["DocDate"] == DBNull.Value ? "" : row["DocDate"]);
                    mCompanyAssetsTransactions.DocNo = Convert.ToString(row["DocNo"] == DBNull.Value ? "" : row["DocNo"]);
                    mCompanyAssetsTransactions.SysTransNo = Convert.ToString(row["SysTransNo"] == DBNull.Value ? "" : row["SysTransNo"]);
                    mCompanyAssetsTransactions.Activity = Convert.ToString(row["Activity"] == DBNull.Value ? "" : row["Activity"]);
                    mCompanyAssetsTransactions.Description = Convert.ToString(row["Description"] == DBNull.Value ? "" : row["Description"]);
                    mCompanyAssetsTransactions.UserName = Convert.ToString(row["UserName"] == DBNull.Value ? "" : row["UserName"]);
                    mCompanyAssetsTransactions.PeriodCode = Convert.ToString(row["PeriodCode"] == DBNull.Value ? "" : row["PeriodCode"]);
                    // A null amount becomes the string "0" before conversion, so Debit and Credit
                    // are 0 rather than failing for DBNull.
                    mCompanyAssetsTransactions.Debit = Convert.ToDecimal(row["Debit"] == DBNull.Value ? "0" : row["Debit"]);
                    mCompanyAssetsTransactions.Credit = Convert.ToDecimal(row["Credit"] == DBNull.Value ? "0" : row["Credit"]);
                    mCompanyAssetsTransactions.ReversalStatus = Convert.ToString(row["ReversalStatus"] == DBNull.Value ? "" : row["ReversalStatus"]);
                    mCompanyAssetsTransactions.ContraDocNo = Convert.ToString(row["ContraDocNo"] == DBNull.Value ? "" : row["ContraDocNo"]);
                    mCompanyAssetsTransactions.Posted = Convert.ToString(row["Posted"] == DBNull.Value ? "" : row["Posted"]);
                    mList.Add(mCompanyAssetsTransactions);
                }
                return mList;
            }
        }
        /// <summary>
        /// Inserts one transaction and returns the integer from DAL.ExecuteQuery. String properties
        /// that are null or whitespace are written as NULL, and the value order here must follow
        /// the column list.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            // This column list puts Posted before ContraDocNo, the reverse of the SELECT, and the
            // values below follow this order. Reordering one list without the other swaps the two
            // fields.
            string sqlCmd = "INSERT INTO " + DBName + ".CompanyAssetsTransactions(RefID,ClassCode,AssetCode,TransDate,DocDate,DocNo,SysTransNo,Activity,Description,UserName,PeriodCode,Debit,Credit,ReversalStatus,Posted,ContraDocNo)VALUES(";
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(AssetCode) ? "NULL," : "'" + Utils.ReplaceChars(AssetCode) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(Activity) ? "NULL," : "'" + Utils.ReplaceChars(Activity) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',");
            // InvariantCulture keeps a dot as the decimal separator whatever the thread culture.
            // For example, 1234.5 is written as 1234.5, never 1234,5, which would break the
            // comma-separated list.
            sqlCmd = sqlCmd + Debit.ToString(CultureInfo.InvariantCulture) + ",";
            sqlCmd = sqlCmd + Credit.ToString(CultureInfo.InvariantCulture) + ",";
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(ReversalStatus) ? "NULL," : "'" + Utils.ReplaceChars(ReversalStatus) + "',");
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
            // The final value also closes the VALUES parenthesis.
            sqlCmd = sqlCmd + (string.IsNullOrWhiteSpace(ContraDocNo) ? "NULL)" : "'" + Utils.ReplaceChars(ContraDocNo) + "')");
            return mDAL.ExecuteQuery(sqlCmd, "SaveAsNew");
        }
        /// <summary>
        /// The RefID parameter hides the property of the same name. The SET clause uses this.RefID,
        /// the new value, while the WHERE clause uses the parameter, the ID the row has now, so a
        /// transaction's ID can be changed by passing its old ID.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string RefID)
        {
            string sqlCmd = " UPDATE " + DBName + ".CompanyAssetsTransactions SET ";
            sqlCmd = sqlCmd + "RefID=" + (string.IsNullOrWhiteSpace(this.RefID) ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',");
            sqlCmd = sqlCmd + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            sqlCmd = sqlCmd + "AssetCode=" + (string.IsNullOrWhiteSpace(AssetCode) ? "NULL," : "'" + Utils.ReplaceChars(AssetCode) + "',");
            sqlCmd = sqlCmd + "TransDate=" + (string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',");
            sqlCmd = sqlCmd + "DocDate=" + (string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',");
            sqlCmd = sqlCmd + "DocNo=" + (string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
            sqlCmd = sqlCmd + "SysTransNo=" + (string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "',");
            sqlCmd = sqlCmd + "Activity=" + (string.IsNullOrWhiteSpace(Activity) ? "NULL," : "'" + Utils.ReplaceChars(Activity) + "',");
            sqlCmd = sqlCmd + "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
            sqlCmd = sqlCmd + "UserName=" + (string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',");
            sqlCmd = sqlCmd + "PeriodCode=" + (string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',");
            // Amounts are always written, so a default 0 on this instance overwrites the stored
            // amount.
            sqlCmd = sqlCmd + "Debit=" + Debit.ToString(CultureInfo.InvariantCulture) + ",";
            sqlCmd = sqlCmd + "Credit=" + Credit.ToString(CultureInfo.InvariantCulture) + ",";
            sqlCmd = sqlCmd + "ReversalStatus=" + (string.IsNullOrWhiteSpace(ReversalStatus) ? "NULL," : "'" + Utils.ReplaceChars(ReversalStatus) + "',");
            sqlCmd = sqlCmd + "Posted=" + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
            // Every column is replaced, and a blank string property sets its column to NULL.
            sqlCmd = sqlCmd + "ContraDocNo=" + (string.IsNullOrWhiteSpace(ContraDocNo) ? "NULL" : "'" + Utils.ReplaceChars(ContraDocNo) + "'");
            // Without a qualifier, RefID here is the method parameter, not this.RefID.
            sqlCmd = sqlCmd + " WHERE RefID ='" + Utils.ReplaceChars(RefID) + "'";
            return mDAL.ExecuteQuery(sqlCmd, "SaveAsEdit");
        }
    }
}
