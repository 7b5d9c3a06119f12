/*
 * Maps rows of the AssetsDocuments.Documents table to objects and writes them back. Every method
 * builds its SQL by joining strings and runs it through the passed DAL object. GetRecords reads
 * rows into a list. SaveAsNew inserts the current instance's fields. SaveAsEdit overwrites the row
 * found by a given RefID. Delete removes a row by RefID. Each text value goes through
 * Utils.ReplaceChars before it is placed between single quotes, and in writes a null or whitespace
 * value becomes SQL NULL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AssetDocuments
    {
        public string RefID { get; set; }
        public string DocumentCode { get; set; }
        public string DocumentType { get; set; }
        public string Notes { get; set; }
        public string DocumentData { get; set; }
        public string DocumentExtension { get; set; }
        public string AssetCode { get; set; }
        public string AuditUser { get; set; }
        public string AuditDate { get; set; }

        public AssetDocuments()
        {
            
        }


        /// <summary>
        /// Both filters are optional: a null or whitespace argument adds no condition, so passing
        /// two blanks returns every row. The query selects no DocumentData column, so that property
        /// stays null on every returned object.
        /// </summary>
        public List<AssetDocuments> GetRecords(DAL mDAL,string assetCode,string docCode)
        {
            string SQL;
            DataTable dt;

            // The always-present "RefID IS NOT NULL" condition lets each optional filter be
            // appended as " AND ..." whether or not the other filter was added. For example,
            // assetCode "A1" with a blank docCode gives "... WHERE RefID IS NOT NULL  AND
            // AssetCode='...'".
            SQL = "SELECT RefID,DocumentCode,DocumentType,Notes,DocumentExtension,AssetCode,AuditUser,AuditDate" +
                  " FROM AssetsDocuments.Documents WHERE RefID IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(assetCode))
            {
                SQL += " AND AssetCode='" + Utils.ReplaceChars(assetCode) + "'";
            }

            if (!Utils.StringIsNullOrWhiteSpace(docCode))
            {
                SQL += " AND DocumentCode='" + Utils.ReplaceChars(docCode) + "'";
            }


                dt = mDAL.GetRecordsAsDataTable(SQL, "GetRecords");

            List<AssetDocuments> lists = new List<AssetDocuments>();

            foreach (DataRow row in dt.Rows)
            {
                AssetDocuments mMember = new AssetDocuments();

                // A DBNull column becomes an empty string, so the mapped string properties are
                // never null for rows read here.
                mMember.RefID = Convert.ToString(row["RefID"] == DBNull.Value ? "" : row["RefID"]);
                mMember.DocumentCode = Convert.ToString(row["DocumentCode"] == DBNull.Value ? "" : row["DocumentCode"]);
                mMember.DocumentType = Convert.ToString(row["DocumentType"] == DBNull.Value ? "" : row["DocumentType"]);
                mMember.Notes = Convert.ToString(row["Notes"] == DBNull.Value ? "" : row["Notes"]);
                mMember.DocumentExtension = Convert.ToString(row["DocumentExtension"] == DBNull.Value ? "" : row["DocumentExtension"]);
                mMember.AssetCode = Convert.ToString(row["AssetCode"] == DBNull.Value ? "" : row["AssetCode"]);
                mMember.AuditUser = Convert.ToString(row["AuditUser"] == DBNull.Value ? "" : row["AuditUser"]);
                mMember.AuditDate = Convert.ToString(row["AuditDate"] == DBNull.Value ? "" : row["AuditDate"]);
                

                lists.Add(mMember);
            }

            return lists;
        }

        /// <summary>
        /// RefID and DocumentData are not in the column list, so neither is written from this
        /// instance. The method returns whatever DAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string SQL;

            SQL = "INSERT INTO AssetsDocuments.Documents(DocumentCode,DocumentType,Notes,DocumentExtension,AssetCode,AuditUser,AuditDate)VALUES(";

            // Values must follow the same order as the column list. Each value ends with a comma
            // except the last one, which closes the VALUES parenthesis.
            SQL += (string.IsNullOrWhiteSpace(DocumentCode) ? "NULL," : "'" + Utils.ReplaceChars(DocumentCode) + "',");
            SQL += (string.IsNullOrWhiteSpace(DocumentType) ? "NULL," : "'" + Utils.ReplaceChars(DocumentType) + "',");
            SQL += (string.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',");
            SQL += (string.IsNullOrWhiteSpace(DocumentExtension) ? "NULL," : "'" + Utils.ReplaceChars(DocumentExtension) + "',");
            SQL += (string.IsNullOrWhiteSpace(AssetCode) ? "NULL," : "'" + Utils.ReplaceChars(AssetCode) + "',");
            SQL += (string.IsNullOrWhiteSpace(AuditUser) ? "NULL," : "'" + Utils.ReplaceChars(AuditUser) + "',");
            SQL += (string.IsNullOrWhiteSpace(AuditDate) ? "NULL)" : "'" + Utils.ReplaceChars(AuditDate) + "')");
            return mDAL.ExecuteQuery(SQL, "SaveAsNew");
        }

        /// <summary>
        /// RefRefID chooses the row to change, while the RefID property supplies the key's new
        /// value. An edit can therefore change a row's key, and a blank RefID sets it to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefRefID)
        {
            string SQL;

            SQL = " UPDATE AssetsDocuments.Documents SET ";

            SQL += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            SQL += "DocumentCode=" + (string.IsNullOrWhiteSpace(DocumentCode) ? "NULL," : "'" + Utils.ReplaceChars(DocumentCode) + "',");
            SQL += "DocumentType=" + (string.IsNullOrWhiteSpace(DocumentType) ? "NULL," : "'" + Utils.ReplaceChars(DocumentType) + "',");
            SQL += "Notes=" + (string.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',");
            SQL += "DocumentExtension=" + (string.IsNullOrWhiteSpace(DocumentExtension) ? "NULL," : "'" + Utils.ReplaceChars(DocumentExtension) + "',");
            SQL += "AssetCode=" + (string.IsNullOrWhiteSpace(AssetCode) ? "NULL," : "'" + Utils.ReplaceChars(AssetCode) + "',");
            SQL += "AuditUser=" + (string.IsNullOrWhiteSpace(AuditUser) ? "NULL," : "'" + Utils.ReplaceChars(AuditUser) + "',");
            // This last assignment has no trailing comma because the WHERE clause follows it
            // directly.
            SQL += "AuditDate=" + (string.IsNullOrWhiteSpace(AuditDate) ? "NULL" : "'" + Utils.ReplaceChars(AuditDate) + "'");

            SQL += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";

            return mDAL.ExecuteQuery(SQL, "SaveAsEdit");
        }

        public int Delete(DAL mDAL, string refID)
        {
            string SQL;

            // The row is matched only on RefID, and the result of ExecuteQuery is passed back
            // unchanged.
            SQL = "DELETE FROM AssetsDocuments.Documents WHERE RefID='" + Utils.ReplaceChars(refID) + "'";
            
            return mDAL.ExecuteQuery(SQL, "Delete");
        }
    }
}
