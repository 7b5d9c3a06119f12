/*
 * Reads Main.SASRASubSectors2 rows together with names and the main sector reached through
 * SubSector1Code, and writes the row's own columns back. GetRecords joins to Main.SASRASubSectors1
 * and from there to Main.SASRAMainSectors, filling read-only properties that the save methods do
 * not send. SaveAsNew and SaveAsEdit use the instance's current properties and run through the
 * caller's DAL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SASRASubSectors2
    {
        //Fields/Properties
        public string RefID { get; set; }
        public string SubSector1Code { get; set; }
        /// <summary>
        /// SubSector1Name, MainSectorCode and MainSectorName have private setters, so only
        /// GetRecords fills them, from the joined tables.
        /// </summary>
        public string SubSector1Name { get; private set; }
        public string SubSector2Code { get; set; }
        public string SubSector2Name { get; set; }
        public string Description { get; set; }
        
        public string MainSectorCode { get; private set; }
        public string MainSectorName { get; private set; }


        public SASRASubSectors2() { }

        /// <summary>
        /// Filters by SubSector2Code alone. The null for subSector1Code and the default empty
        /// mainSectorCode leave those conditions out.
        /// </summary>
        public List<SASRASubSectors2> GetRecords(DAL mDAL, string subSector2Code)
        {
            return GetRecords(mDAL, null, subSector2Code);
        }

        public List<SASRASubSectors2> GetRecords(DAL mDAL, string subSector1Code, string subSector2Code, string mainSectorCode="")
        {
            // The LEFT JOINs keep sub-sector rows whose SubSector1Code has no match, with the
            // joined columns coming back as DBNull. A non-blank mainSectorCode filters on
            // C.MainSectorCode, which is NULL for such rows, so they drop out whenever that filter
            // is used.
            string sqlString = "SELECT A.RefID,C.MainSectorCode,C.MainSectorName,A.SubSector1Code,B.SubSector1Name,A.SubSector2Code,A.SubSector2Name,A.Description,B.SubSector1Name FROM Main.SASRASubSectors2 A" +
                " LEFT JOIN Main.SASRASubSectors1 B ON A.SubSector1Code=B.SubSector1Code" +
                " LEFT JOIN Main.SASRAMainSectors C ON B.MainSectorCode=C.MainSectorCode" +
                " WHERE A.SubSector2Code IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(subSector1Code))
                sqlString += " AND A.SubSector1Code='" + Utils.ReplaceChars(subSector1Code) + "' ";
            if (!Utils.StringIsNullOrWhiteSpace(subSector2Code))
                sqlString += " AND A.SubSector2Code='" + Utils.ReplaceChars(subSector2Code) + "' ";
            if (!Utils.StringIsNullOrWhiteSpace(mainSectorCode))
                sqlString += " AND C.MainSectorCode='" + Utils.ReplaceChars(mainSectorCode) + "' ";


            using (DataTable dt = mDAL.GetRecordsAsDataTable(sqlString, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SASRASubSectors2.cs", 36))
            {
                List<SASRASubSectors2> rows = new List<SASRASubSectors2>();
                foreach (DataRow dr in dt.Rows)
                {
                    SASRASubSectors2 row = new SASRASubSectors2();
                    row.RefID = Convert.ToString((dr["RefID"] == System.DBNull.Value) ? "" : dr["RefID"]);
                    row.SubSector1Code = Convert.ToString((dr["SubSector1Code"] == System.DBNull.Value) ? "" : dr["SubSector1Code"]);
                    // SubSector1Name and the main-sector values below come from the joined tables
                    // and are "" when the join found no match.
                    row.SubSector1Name = Convert.ToString((dr["SubSector1Name"] == System.DBNull.Value) ? "" : dr["SubSector1Name"]);
                    row.SubSector2Name = Convert.ToString((dr["SubSector2Name"] == System.DBNull.Value) ? "" : dr["SubSector2Name"]);
                    row.SubSector2Code = Convert.ToString((dr["SubSector2Code"] == System.DBNull.Value) ? "" : dr["SubSector2Code"]);
                    row.Description = Convert.ToString((dr["Description"] == System.DBNull.Value) ? "" : dr["Description"]);

                    row.MainSectorCode = Convert.ToString((dr["MainSectorCode"] == System.DBNull.Value) ? "" : dr["MainSectorCode"]);
                    row.MainSectorName = Convert.ToString((dr["MainSectorName"] == System.DBNull.Value) ? "" : dr["MainSectorName"]);

                    rows.Add(row);
                }
                return rows;

            }
        }
        public int SaveAsNew(DAL mDAL)
        {
            // Only four columns are inserted: SubSector1Code, SubSector2Code, SubSector2Name and
            // Description. Each is NULL when blank, and the Description step closes the VALUES
            // list.
            string sqlString = "INSERT INTO Main.SASRASubSectors2(SubSector1Code,SubSector2Code,SubSector2Name,Description)VALUES(";
            sqlString += string.IsNullOrWhiteSpace(SubSector1Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector1Code) + "',";
            sqlString += string.IsNullOrWhiteSpace(SubSector2Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector2Code) + "',";
            sqlString += string.IsNullOrWhiteSpace(SubSector2Name) ? "NULL," : "'" + Utils.ReplaceChars(SubSector2Name) + "',";
            sqlString += string.IsNullOrWhiteSpace(Description) ? "NULL)" : "'" + Utils.ReplaceChars(Description) + "')";

            return mDAL.ExecuteQuery(sqlString, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SASRASubSectors2.cs", 67);
        }
        /// <summary>
        /// Matches rows on RefSubSector2Code, so SubSector2Code can be changed by passing the old
        /// value here. SubSector1Code is rewritten too, and a blank one sets NULL, which
        /// GetRecords' LEFT JOIN then reports with empty names.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefSubSector2Code)
        {
            string sqlString = " UPDATE Main.SASRASubSectors2 SET ";
            sqlString += "SubSector1Code=" + (string.IsNullOrWhiteSpace(SubSector1Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector1Code) + "',");
            sqlString += "SubSector2Code=" + (string.IsNullOrWhiteSpace(SubSector2Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector2Code) + "',");
            sqlString += "SubSector2Name=" + (string.IsNullOrWhiteSpace(SubSector2Name) ? "NULL," : "'" + Utils.ReplaceChars(SubSector2Name) + "',");
            sqlString += "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL" : "'" + Utils.ReplaceChars(Description) + "'");
            sqlString += " WHERE SubSector2Code ='" + Utils.ReplaceChars(RefSubSector2Code) + "'";

            return mDAL.ExecuteQuery(sqlString, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SASRASubSectors2.cs", 79);
        }
    }
}
