/*
 * Maps rows of Main.SASRAMainSectors to objects and writes objects back, building each SQL
 * statement as a concatenated string and handing it to the DAL instance the caller passes in.
 * GetRecords reads rows into new instances. SaveAsNew and SaveAsEdit read the current instance's
 * four properties, so a caller sets those properties first and then calls a save method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SASRAMainSectors
    {
        //Fields/Properties
        public string RefID { get; set; }
        public string MainSectorCode { get; set; }
        public string MainSectorName { get; set; }
        public string Description { get; set; }
        
        public SASRAMainSectors() { }

        /// <summary>
        /// Returns every row with a non-null MainSectorCode, narrowed to one code when
        /// Utils.StringIsNullOrWhiteSpace reports mainSectorCode as not blank. The fixed IS NOT
        /// NULL condition gives the optional filter a WHERE clause to append AND to.
        /// </summary>
        public List<SASRAMainSectors> GetRecords(DAL mDAL, string mainSectorCode)
        {
            string sqlString = "SELECT RefID,MainSectorCode,MainSectorName,Description FROM Main.SASRAMainSectors WHERE MainSectorCode IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(mainSectorCode))
                sqlString += " AND MainSectorCode='" + Utils.ReplaceChars(mainSectorCode) + "' ";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(sqlString, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SASRAMainSectors.cs", 23))
            {
                List<SASRAMainSectors> rows = new List<SASRAMainSectors>();
                foreach (DataRow dr in dt.Rows)
                {
                    SASRAMainSectors row = new SASRAMainSectors();
                    // DBNull columns become empty strings, so callers get "" rather than null for
                    // missing values.
                    row.RefID = Convert.ToString((dr["RefID"] == System.DBNull.Value) ? "" : dr["RefID"]);
                    row.MainSectorCode = Convert.ToString((dr["MainSectorCode"] == System.DBNull.Value) ? "" : dr["MainSectorCode"]);
                    row.MainSectorName = Convert.ToString((dr["MainSectorName"] == System.DBNull.Value) ? "" : dr["MainSectorName"]);
                    row.Description = Convert.ToString((dr["Description"] == System.DBNull.Value) ? "" : dr["Description"]);

                    rows.Add(row);
                }
                return rows;

            }
        }
        public int SaveAsNew(DAL mDAL)
        {
            // Blank or whitespace properties are inserted as NULL; other values are quoted after
            // passing through Utils.ReplaceChars. The last value also closes the VALUES list, so a
            // blank Description, for example, appends "NULL)".
            string sqlString = "INSERT INTO Main.SASRAMainSectors(RefID,MainSectorCode,MainSectorName,Description)VALUES(";
            sqlString += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            sqlString += string.IsNullOrWhiteSpace(MainSectorCode) ? "NULL," : "'" + Utils.ReplaceChars(MainSectorCode) + "',";
            sqlString += string.IsNullOrWhiteSpace(MainSectorName) ? "NULL," : "'" + Utils.ReplaceChars(MainSectorName) + "',";
            sqlString += string.IsNullOrWhiteSpace(Description) ? "NULL)" : "'" + Utils.ReplaceChars(Description) + "')";

            return mDAL.ExecuteQuery(sqlString, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SASRAMainSectors.cs", 46);
        }
        /// <summary>
        /// RefMainSectorCode selects the rows to change, separately from the MainSectorCode
        /// property, so a code can be renamed by passing the old one here. Every row whose
        /// MainSectorCode equals the reference gets the instance's values, with blanks written as
        /// NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefMainSectorCode)
        {
            string sqlString = " UPDATE Main.SASRAMainSectors SET ";
            sqlString += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            sqlString += "MainSectorCode=" + (string.IsNullOrWhiteSpace(MainSectorCode) ? "NULL," : "'" + Utils.ReplaceChars(MainSectorCode) + "',");
            sqlString += "MainSectorName=" + (string.IsNullOrWhiteSpace(MainSectorName) ? "NULL," : "'" + Utils.ReplaceChars(MainSectorName) + "',");
            sqlString += "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL" : "'" + Utils.ReplaceChars(Description) + "'");
            sqlString += " WHERE MainSectorCode ='" + Utils.ReplaceChars(RefMainSectorCode) + "'";

            return mDAL.ExecuteQuery(sqlString, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SASRAMainSectors.cs", 58);
        }
    }
}
