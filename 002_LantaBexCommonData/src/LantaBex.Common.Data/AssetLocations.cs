/*
 * Reads, inserts, renames and deletes entries of the single-column Main.AssetLocations table,
 * where LocationName is both the data and the key, each time by building SQL text that is run
 * through the DAL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
	public class AssetLocations
	{
        public string LocationName { get; set; }

        public AssetLocations()
		{
        }

        public List<AssetLocations> GetRecords(DAL mDAL, string locationName)
        {
            // The base query has no WHERE, so the optional filter adds its own WHERE instead of
            // AND. A blank locationName returns all rows, and a NULL name comes back as an empty
            // string.
            string strQuery = "SELECT LocationName FROM Main.AssetLocations";

            if (!Utils.StringIsNullOrWhiteSpace(locationName))
            {
                strQuery += " WHERE LocationName ='" + Utils.ReplaceChars(locationName) + "' ";
            }
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(strQuery))
            {
                List<AssetLocations> lstAssetLocations = new List<AssetLocations>();

                foreach (DataRow row in dtbl.Rows)
                {
                    AssetLocations row_AssetLocations = new AssetLocations();

                    row_AssetLocations.LocationName = Convert.ToString(row["LocationName"] == System.DBNull.Value ? "" : row["LocationName"]);

                    lstAssetLocations.Add(row_AssetLocations);
                }
                return lstAssetLocations;
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
            string strQuery = "INSERT INTO Main.AssetLocations(LocationName)VALUES(";

            strQuery += string.IsNullOrWhiteSpace(LocationName) ? "NULL)" : "'" + Utils.ReplaceChars(LocationName) + "')";

            return mDAL.ExecuteQuery(strQuery);
        }

        /// <summary>
        /// Renames the location matching strPrevLocationName to the current LocationName. A blank
        /// LocationName sets the column to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string strPrevLocationName)
        {
            string strQuery = " UPDATE Main.AssetLocations SET ";

            strQuery += "LocationName=" + (string.IsNullOrWhiteSpace(LocationName) ? "NULL" : "'" + Utils.ReplaceChars(LocationName) + "' ");

            strQuery += " WHERE LocationName ='" + Utils.ReplaceChars(strPrevLocationName) + "'";

            return mDAL.ExecuteQuery(strQuery);
        }

        /// <summary>
        /// RefOfficeCode carries the location name that is matched against LocationName.
        /// </summary>
        public int Delete(DAL mDAL, string RefOfficeCode)
        {
            return mDAL.ExecuteQuery("DELETE FROM Main.AssetLocations WHERE LocationName='" + Utils.ReplaceChars(RefOfficeCode) + "'");
        }
    }
}
