/*
 * Maps rows of the Main.AssetGroups table, keyed by GroupCode, to and from instances of this
 * class. GetRecords builds a SELECT, runs it through the DAL and copies each row into a new
 * object. SaveAsNew and SaveAsEdit turn the current object's properties into INSERT or UPDATE
 * text, and Delete removes by code, each run with DAL.ExecuteQuery. The schema name Main is fixed
 * in every statement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AssetGroups
    {
        public string GroupCode { get; set; }

        public string GroupName { get; set; }

        public string AssetDepreciates { get; set; }

        public string ChargedAtValue { get; set; }

        public string ChargedAtCost { get; set; }

        public string ChargeInterval { get; set; }

        public string RateType { get; set; }

        public decimal Rate { get; set; }

        public AssetGroups()
        {
        }

        /// <summary>
        /// Returns all groups with a non-null GroupCode, or only the one matching groupCode when it
        /// is non-blank. The IS NOT NULL clause lets that filter be appended with AND.
        /// </summary>
        public List<AssetGroups> GetRecords(DAL mDAL, string groupCode)
        {
            string strQuery = "SELECT GroupCode,GroupName,AssetDepreciates,ChargedAtValue,ChargedAtCost,ChargeInterval,RateType,Rate FROM Main.AssetGroups WHERE GroupCode IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(groupCode))
            {
                strQuery += " AND GroupCode='" + Utils.ReplaceChars(groupCode) + "'";
            }
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(strQuery))
            {
                List<AssetGroups> lstAssetGroups = new List<AssetGroups>();

                foreach (DataRow row in dtbl.Rows)
                {
                    AssetGroups row_AssetGroups = new AssetGroups();

                    // NULL string columns become empty strings, so to callers a NULL is
                    // indistinguishable from a blank.
                    row_AssetGroups.GroupCode = Convert.ToString(row["GroupCode"] == System.DBNull.Value ? "" : row["GroupCode"]);
                    row_AssetGroups.GroupName = Convert.ToString(row["GroupName"] == System.DBNull.Value ? "" : row["GroupName"]);
                    row_AssetGroups.AssetDepreciates = Convert.ToString(row["AssetDepreciates"] == System.DBNull.Value ? "" : row["AssetDepreciates"]);
                    row_AssetGroups.ChargedAtValue = Convert.ToString(row["ChargedAtValue"] == System.DBNull.Value ? "" : row["ChargedAtValue"]);
                    row_AssetGroups.ChargedAtCost = Convert.ToString(row["ChargedAtCost"] == System.DBNull.Value ? "" : row["ChargedAtCost"]);
                    row_AssetGroups.ChargeInterval = Convert.ToString(row["ChargeInterval"] == System.DBNull.Value ? "" : row["ChargeInterval"]);
                    row_AssetGroups.RateType = Convert.ToString(row["RateType"] == System.DBNull.Value ? "" : row["RateType"]);
                    // DBNull is replaced with the string "0", which Convert.ToDecimal parses to
                    // 0m.
                    row_AssetGroups.Rate = Convert.ToDecimal(row["Rate"] == System.DBNull.Value ? "0" : row["Rate"]);

                    lstAssetGroups.Add(row_AssetGroups);
                }

                return lstAssetGroups;
            }
        }

        /// <summary>
        /// Inserts the current object as a new group. Blank strings are written as NULL, while Rate
        /// is always written as quoted ToString text, so a Rate of 0 is stored as '0' rather than
        /// NULL.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string strQuery = "INSERT INTO Main.AssetGroups(GroupCode,GroupName,AssetDepreciates,ChargedAtValue,ChargedAtCost,ChargeInterval,RateType,Rate)VALUES(";

            strQuery += string.IsNullOrWhiteSpace(GroupCode) ? "NULL," : "'" + Utils.ReplaceChars(GroupCode) + "',";
            strQuery += string.IsNullOrWhiteSpace(GroupName) ? "NULL," : "'" + Utils.ReplaceChars(GroupName) + "',";
            strQuery += string.IsNullOrWhiteSpace(AssetDepreciates) ? "NULL," : "'" + Utils.ReplaceChars(AssetDepreciates) + "',";
            strQuery += string.IsNullOrWhiteSpace(ChargedAtValue) ? "NULL," : "'" + Utils.ReplaceChars(ChargedAtValue) + "',";
            strQuery += string.IsNullOrWhiteSpace(ChargedAtCost) ? "NULL," : "'" + Utils.ReplaceChars(ChargedAtCost) + "',";
            strQuery += string.IsNullOrWhiteSpace(ChargeInterval) ? "NULL," : "'" + Utils.ReplaceChars(ChargeInterval) + "',";
            strQuery += string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',";
            // Rate goes in as its plain ToString text and closes the VALUES list.
            strQuery += "'" + Rate.ToString() + "')";

            return mDAL.ExecuteQuery(strQuery);
        }

        /// <summary>
        /// Overwrites all eight columns of the group whose GroupCode equals RefGroupCode, GroupCode
        /// included. Renaming a code means setting GroupCode to the new value and passing the old
        /// one as RefGroupCode. Properties left unset are written as NULL, or as 0 for Rate.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefGroupCode)
        {
            string strQuery = " UPDATE Main.AssetGroups SET ";

            strQuery += "GroupCode=" + (string.IsNullOrWhiteSpace(GroupCode) ? "NULL," : "'" + Utils.ReplaceChars(GroupCode) + "',");
            strQuery += "GroupName=" + (string.IsNullOrWhiteSpace(GroupName) ? "NULL," : "'" + Utils.ReplaceChars(GroupName) + "',");
            strQuery += "AssetDepreciates=" + (string.IsNullOrWhiteSpace(AssetDepreciates) ? "NULL," : "'" + Utils.ReplaceChars(AssetDepreciates) + "',");
            strQuery += "ChargedAtValue=" + (string.IsNullOrWhiteSpace(ChargedAtValue) ? "NULL," : "'" + Utils.ReplaceChars(ChargedAtValue) + "',");
            strQuery += "ChargedAtCost=" + (string.IsNullOrWhiteSpace(ChargedAtCost) ? "NULL," : "'" + Utils.ReplaceChars(ChargedAtCost) + "',");
            strQuery += "ChargeInterval=" + (string.IsNullOrWhiteSpace(ChargeInterval) ? "NULL," : "'" + Utils.ReplaceChars(ChargeInterval) + "',");
            strQuery += "RateType=" + (string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',");
            strQuery += "Rate='" + Rate.ToString() + "'";

            strQuery += " WHERE GroupCode ='" + Utils.ReplaceChars(RefGroupCode) + "'";

            return mDAL.ExecuteQuery(strQuery);
        }

        /// <summary>
        /// Deletes the group matching RefGroupCode, and the object's own properties are not used.
        /// </summary>
        public int Delete(DAL mDAL, string RefGroupCode)
        {
            return mDAL.ExecuteQuery("DELETE FROM Main.AssetGroups WHERE GroupCode ='" + Utils.ReplaceChars(RefGroupCode) + "'");
        }
    }
}
