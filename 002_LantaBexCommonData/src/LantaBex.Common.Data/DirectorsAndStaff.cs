/*
 * Reads and writes rows of Main.DirectorsAndStaff, looked up in every query by MemberNo.
 * GetRecords joins each row to Main.MembersMasterFile to add a FullNames value built from the
 * member's Surname and OtherNames. SaveAsNew and SaveAsEdit take only MemberNo, Category and
 * Position from the current instance. FullNames therefore only ever comes from a read.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class DirectorsAndStaff
    {
        public string MemberNo { get; set; }
        public string Category { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// Filled only by GetRecords from the joined member names. Neither save method writes it.
        /// </summary>
        public string FullNames { get; set; }

        public DirectorsAndStaff()
        {
        }

        public  List<DirectorsAndStaff> GetRecords(DAL mDAL, string memberNo, string category)
        {
            // The LEFT JOIN keeps staff rows that have no matching member. MySQL CONCAT returns
            // NULL when any argument is NULL, so those rows, and rows missing either name part,
            // get an empty FullNames. When both names are present, Surname "A" and OtherNames "B"
            // give "A B".
            string Query = "SELECT A.MemberNo,A.Category,A.Position,CONCAT(B.Surname,' ',B.OtherNames) AS FullNames FROM Main.DirectorsAndStaff A LEFT JOIN Main.MembersMasterFile B ON A.MemberNo=B.MemberNo  WHERE A.MemberNo IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(memberNo))
            {
                Query = Query + " AND A.MemberNo='" + Utils.ReplaceChars(memberNo)+ "'";
            }


            // The two filters combine with AND. If both arguments are blank, every row with a
            // MemberNo is returned.
            if (!Utils.StringIsNullOrWhiteSpace(category))
            {
                Query = Query + " AND A.Category='" + Utils.ReplaceChars(category) + "'";
            }

            using (DataTable dataTable = mDAL.GetRecordsAsDataTable(Query, "GetRecords", @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\DirectorsAndStaff.cs", 24))
            {
                List<DirectorsAndStaff> records = new List<DirectorsAndStaff>();
                foreach (DataRow dr in dataTable.Rows)
                {
                    DirectorsAndStaff record = new DirectorsAndStaff();
                    record.MemberNo = Convert.ToString(dr["MemberNo"] == DBNull.Value ? "" : dr["MemberNo"]);
                    record.Category = Convert.ToString(dr["Category"] == DBNull.Value ? "" : dr["Category"]);
                    record.Position = Convert.ToString(dr["Position"] == DBNull.Value ? "" : dr["Position"]);
                    record.FullNames = Convert.ToString(dr["FullNames"] == DBNull.Value ? "" : dr["FullNames"]);
                    records.Add(record);
                }

                return records;
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
                string Query = "INSERT INTO Main.DirectorsAndStaff(MemberNo,Category,Position)VALUES(";
                // A null, empty or whitespace value becomes SQL NULL, and anything else becomes a
                // quoted literal. Position is last and closes the VALUES list with ')'.
                Query = Query +  (string.IsNullOrWhiteSpace(MemberNo)    ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',") ;
                Query = Query + (string.IsNullOrWhiteSpace(Category) ? "NULL," : "'" + Utils.ReplaceChars(Category) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(Position) ? "NULL)" : "'" + Utils.ReplaceChars(Position)+ "')");
                return mDAL.ExecuteQuery(Query, "SaveAsNew", @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\DirectorsAndStaff.cs", 46);            
        }

        public int SaveAsEdit(DAL mDAL, string RefMemberNo)
        {
                string Query = " UPDATE Main.DirectorsAndStaff SET ";
                // All three columns are rewritten, so a blank property clears its column to NULL.
                Query = Query + "MemberNo=" + (string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");
                Query = Query + "Category=" + (string.IsNullOrWhiteSpace(Category) ? "NULL," : "'" + Utils.ReplaceChars(Category) + "',");
                Query = Query + "Position=" + (string.IsNullOrWhiteSpace(Position) ? "NULL" : "'" + Utils.ReplaceChars(Position) + "'");
                // RefMemberNo selects the row by its existing number, so the SET above can also
                // change MemberNo. If that number appears in several rows, all of them are
                // updated.
                Query = Query + " WHERE MemberNo ='" + Utils.ReplaceChars(RefMemberNo) + "'";
                return mDAL.ExecuteQuery(Query, "SaveAsEdit", @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\DirectorsAndStaff.cs", 57);            
        }
    }
}
