/*
 * Loads and saves rows of Main.Claimant, the claimants tied to a member number, building the SQL
 * text by concatenation and running it through a caller-supplied DAL. GetRecords joins
 * Main.Relation to fill RelationName. The two save methods write only the six Claimant columns. As
 * with the other table classes, NULL is read as an empty string, and blank strings are written as
 * SQL NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class Claimant
    {
        #region PROPERTIES

        public string id { get; set; }
        public string MemberNo { get; set; }
        public string ClaimantName { get; set; }
        public string ClaimantID { get; set; }
        public string PhoneNo { get; set; }
        public string RelationCode { get; set; }
        /// <summary>
        /// Filled only by GetRecords from the joined Relation table; neither save method writes it.
        /// </summary>
        public string RelationName { get; private set; }

        #endregion

        #region CONSTRUCTOR

        public Claimant()
        {
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Returns a new list of claimants, limited to one member when memberNo is not blank.
        /// </summary>
        public List<Claimant> GetRecords(DAL mDAL, string memberNo)
        {
            string procName = "GetRecords";

            // The LEFT JOIN keeps claimants whose RelationCode has no Relation row; their
            // RelationName then reads back as "".
            string query = "SELECT B.RelationName,A.id,A.MemberNo,A.ClaimantName,A.ClaimantID,A.PhoneNo,A.RelationCode FROM Main.Claimant A LEFT JOIN Main.Relation B ON A.RelationCode=B.RelationCode  WHERE A.MemberNo IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(memberNo))
            {
                query += " AND A.MemberNo='" + Utils.ReplaceChars(memberNo) + "'";
            }

            using (DataTable dt = mDAL.GetRecordsAsDataTable(query, procName, @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\Claimant.cs", 25))
            {
                List<Claimant> mList = new List<Claimant>();

                foreach (DataRow dr in dt.Rows)
                {
                    Claimant mEntity = new Claimant();
                    // Every field is read with the same DBNull-to-"" rule, so a NULL id comes back
                    // as "".
                    mEntity.id = Convert.ToString(dr["id"] == DBNull.Value ? "" : dr["id"]);
                    mEntity.MemberNo = Convert.ToString(dr["MemberNo"] == DBNull.Value ? "" : dr["MemberNo"]);
                    mEntity.ClaimantName = Convert.ToString(dr["ClaimantName"] == DBNull.Value ? "" : dr["ClaimantName"]);
                    mEntity.ClaimantID = Convert.ToString(dr["ClaimantID"] == DBNull.Value ? "" : dr["ClaimantID"]);
                    mEntity.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
                    mEntity.RelationCode = Convert.ToString(dr["RelationCode"] == DBNull.Value ? "" : dr["RelationCode"]);
                    mEntity.RelationName = Convert.ToString(dr["RelationName"] == DBNull.Value ? "" : dr["RelationName"]);
                    mList.Add(mEntity);
                }
                return mList;
            }
        }

        /// <summary>
        /// Writes the six Claimant columns in the order listed. RelationName is not part of the
        /// insert.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string procName = "SaveAsNew";

            string query = "INSERT INTO Main.Claimant" +
                                  "(id,MemberNo,ClaimantName,ClaimantID,PhoneNo,RelationCode)" +
                            "VALUES(";
            query += string.IsNullOrWhiteSpace(id) ? "NULL," : "'" + Utils.ReplaceChars(id) + "',";
            query += string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',";
            query += string.IsNullOrWhiteSpace(ClaimantName) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantName) + "',";
            query += string.IsNullOrWhiteSpace(ClaimantID) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantID) + "',";
            query += string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',";
            // The final value closes the VALUES list, so a new column must be added before this
            // line.
            query += string.IsNullOrWhiteSpace(RelationCode) ? "NULL)" : "'" + Utils.ReplaceChars(RelationCode) + "')";
            return mDAL.ExecuteQuery(query, procName, @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\Claimant.cs", 53);
        }

        /// <summary>
        /// Updates the claimant rows for RefMemberNo whose id equals this instance's id, so one
        /// member's claimants are told apart by id.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefMemberNo)
        {
            string procName = "SaveAsEdit";

            string query = " UPDATE Main.Claimant SET ";
            // id is assigned its own current value here because the WHERE clause also matches on
            // it. This method can change MemberNo but not id.
            query += "id=" + (string.IsNullOrWhiteSpace(id) ? "NULL," : "'" + Utils.ReplaceChars(id) + "',");
            query += "MemberNo=" + (string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");
            query += "ClaimantName=" + (string.IsNullOrWhiteSpace(ClaimantName) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantName) + "',");
            query += "ClaimantID=" + (string.IsNullOrWhiteSpace(ClaimantID) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantID) + "',");
            query += "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
            query += "RelationCode=" + (string.IsNullOrWhiteSpace(RelationCode) ? "NULL" : "'" + Utils.ReplaceChars(RelationCode) + "'");
            query += " WHERE MemberNo ='" + Utils.ReplaceChars(RefMemberNo) + "'";
            // A blank id is matched with IS NULL because "= NULL" never matches in SQL. For
            // example, with id "" and RefMemberNo M1, the filter becomes WHERE MemberNo ='M1' AND
            // id IS NULL, assuming ReplaceChars leaves M1 unchanged.
            query += " AND id" + (string.IsNullOrWhiteSpace(id) ? " IS NULL" : "='" + Utils.ReplaceChars(id) + "'");
            return mDAL.ExecuteQuery(query, procName, @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\Claimant.cs", 67);
        }

        #endregion
    }
}
