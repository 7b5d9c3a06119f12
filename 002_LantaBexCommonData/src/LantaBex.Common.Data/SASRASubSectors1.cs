/*
 * Reads and writes Main.SASRASubSectors1 rows, each of which carries both a MainSectorCode and a
 * SubSector1Code. Queries are built by string concatenation and run through the caller's DAL.
 * GetRecords turns result rows into new instances. SaveAsNew and SaveAsEdit write the current
 * instance's properties, so those properties are set before saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SASRASubSectors1
    {
        //Fields/Properties
        public string RefID { get; set; }
        public string MainSectorCode { get; set; }
        public string SubSector1Code { get; set; }
        public string SubSector1Name { get; set; }
        public string Description { get; set; }
        
        public SASRASubSectors1() { }

        /// <summary>
        /// Filters by main sector only: the null passed for subSector1Code makes the three-argument
        /// overload skip that condition.
        /// </summary>
        public List<SASRASubSectors1> GetRecords(DAL mDAL, string mainSectorCode)
        {
            return GetRecords(mDAL, null, mainSectorCode);
        }

        /// <summary>
        /// Both filters are optional and combine with AND, and blank arguments add nothing.
        /// GetRecords(mDAL, null, null) returns all rows with a non-null SubSector1Code, while
        /// passing both codes narrows the result to rows matching both.
        /// </summary>
        public List<SASRASubSectors1> GetRecords(DAL mDAL, string subSector1Code, string mainSectorCode)
        {
            string sqlString = "SELECT RefID,MainSectorCode,SubSector1Code,SubSector1Name,Description FROM Main.SASRASubSectors1 WHERE SubSector1Code IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(subSector1Code))
                sqlString += " AND SubSector1Code='" + Utils.ReplaceChars(subSector1Code) + "' ";
            if (!Utils.StringIsNullOrWhiteSpace(mainSectorCode))
                sqlString += " AND MainSectorCode='" + Utils.ReplaceChars(mainSectorCode) + "' ";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(sqlString, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SASRASubSectors1.cs", 30))
            {
                List<SASRASubSectors1> rows = new List<SASRASubSectors1>();
                foreach (DataRow dr in dt.Rows)
                {
                    SASRASubSectors1 row = new SASRASubSectors1();
                    // DBNull columns map to "" instead of null.
                    row.RefID = Convert.ToString((dr["RefID"] == System.DBNull.Value) ? "" : dr["RefID"]);
                    row.MainSectorCode = Convert.ToString((dr["MainSectorCode"] == System.DBNull.Value) ? "" : dr["MainSectorCode"]);
                    row.SubSector1Code = Convert.ToString((dr["SubSector1Code"] == System.DBNull.Value) ? "" : dr["SubSector1Code"]);
                    row.SubSector1Name = Convert.ToString((dr["SubSector1Name"] == System.DBNull.Value) ? "" : dr["SubSector1Name"]);
                    row.Description = Convert.ToString((dr["Description"] == System.DBNull.Value) ? "" : dr["Description"]);

                    rows.Add(row);
                }
                return rows;

            }
        }
        public int SaveAsNew(DAL mDAL)
        {
            // The column list and the appended values must stay in the same order. Each blank
            // property becomes NULL, and only the Description step closes the list with a
            // parenthesis.
            string sqlString = "INSERT INTO Main.SASRASubSectors1(RefID,MainSectorCode,SubSector1Code,SubSector1Name,Description)VALUES(";
            sqlString += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            sqlString += string.IsNullOrWhiteSpace(MainSectorCode) ? "NULL," : "'" + Utils.ReplaceChars(MainSectorCode) + "',";
            sqlString += string.IsNullOrWhiteSpace(SubSector1Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector1Code) + "',";
            sqlString += string.IsNullOrWhiteSpace(SubSector1Name) ? "NULL," : "'" + Utils.ReplaceChars(SubSector1Name) + "',";
            sqlString += string.IsNullOrWhiteSpace(Description) ? "NULL)" : "'" + Utils.ReplaceChars(Description) + "')";

            return mDAL.ExecuteQuery(sqlString, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SASRASubSectors1.cs", 55);
        }
        /// <summary>
        /// Rows are matched by RefSubSector1Code, not by the SubSector1Code property, so passing
        /// the old code while the property holds a new one renames it. MainSectorCode is also
        /// rewritten, so a blank one sets NULL and unlinks the row from its main sector.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefSubSector1Code)
        {
            string sqlString = " UPDATE Main.SASRASubSectors1 SET ";
            sqlString += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            sqlString += "MainSectorCode=" + (string.IsNullOrWhiteSpace(MainSectorCode) ? "NULL," : "'" + Utils.ReplaceChars(MainSectorCode) + "',");
            sqlString += "SubSector1Code=" + (string.IsNullOrWhiteSpace(SubSector1Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector1Code) + "',");
            sqlString += "SubSector1Name=" + (string.IsNullOrWhiteSpace(SubSector1Name) ? "NULL," : "'" + Utils.ReplaceChars(SubSector1Name) + "',");
            sqlString += "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL" : "'" + Utils.ReplaceChars(Description) + "'");
            // Description is the last SET item and carries no comma, so a column added after it
            // needs the comma moved.
            sqlString += " WHERE SubSector1Code ='" + Utils.ReplaceChars(RefSubSector1Code) + "'";

            return mDAL.ExecuteQuery(sqlString, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SASRASubSectors1.cs", 68);
        }
    }
}
