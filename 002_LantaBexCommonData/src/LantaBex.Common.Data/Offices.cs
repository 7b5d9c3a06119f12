/*
 * Reads and writes rows of Main.Offices, each with an office code, a name and a default-office
 * value, by building SQL text and running it through the DAL passed to each method. GetRecords
 * turns rows into Offices objects. SaveAsNew, SaveAsEdit and Delete send the object's properties
 * or a reference code and return the DAL's int result. Every value placed into the SQL goes
 * through Utils.ReplaceChars first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class Offices
    {
        public string OfficeCode { get; set; }

        public string OfficeName { get; set; }

        /// <summary>
        /// Held as text. GetRecords returns "" when the column is NULL, and the save methods write
        /// NULL when it is blank.
        /// </summary>
        public string DefaultOffice { get; set; }

        public Offices()
        { }

        /// <summary>
        /// A blank officeCode adds no WHERE clause and returns every office; otherwise only rows
        /// with exactly that code are returned.
        /// </summary>
        public List<Offices> GetRecords(DAL mDAL, string officeCode)
        {
            string qry = "SELECT OfficeCode,OfficeName,DefaultOffice FROM Main.Offices";
            if (!string.IsNullOrWhiteSpace(officeCode))
            {
                qry = qry + " WHERE OfficeCode ='" + Utils.ReplaceChars(officeCode) + "' ";
            }
            using (DataTable dt = mDAL.GetRecordsAsDataTable(qry, "GetRecords"))
            {
                List<Offices> offcs = new List<Offices>();
                foreach (DataRow row in dt.Rows)
                {
                    Offices offc = new Offices();

                    offc.OfficeCode = Convert.ToString(row["OfficeCode"] == DBNull.Value ? "" : row["OfficeCode"]);
                    offc.OfficeName = Convert.ToString(row["OfficeName"] == DBNull.Value ? "" : row["OfficeName"]);
                    offc.DefaultOffice = Convert.ToString(row["DefaultOffice"] == DBNull.Value ? "" : row["DefaultOffice"]);

                    offcs.Add(offc);
                }
                return offcs;
            }

        }

        /// <summary>
        /// Blank properties are written as SQL NULL, so an Offices with only OfficeCode set inserts
        /// a NULL name and a NULL DefaultOffice.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string insQry = "INSERT INTO Main.Offices(OfficeCode,OfficeName,DefaultOffice)";
            insQry = insQry + "VALUES(";
            insQry = insQry + (string.IsNullOrWhiteSpace(OfficeCode) ? "NULL," : "'" + Utils.ReplaceChars(OfficeCode) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(OfficeName) ? "NULL," : "'" + Utils.ReplaceChars(OfficeName) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(DefaultOffice) ? "NULL)" : "'" + Utils.ReplaceChars(DefaultOffice) + "')"); 
            return mDAL.ExecuteQuery(insQry, "SaveAsNew");
        }

        /// <summary>
        /// RefOfficeCode picks the row to change and OfficeCode holds its new value. Passing "A"
        /// with OfficeCode "B" renames office A to B, and a blank OfficeCode sets the code itself
        /// to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefOfficeCode)
        {
            string updQry = " UPDATE Main.Offices SET ";
            updQry = updQry + "OfficeCode=" + (string.IsNullOrWhiteSpace(OfficeCode) ? "NULL," : "'" + Utils.ReplaceChars(OfficeCode) + "',");
            updQry = updQry + "OfficeName=" + (string.IsNullOrWhiteSpace(OfficeName) ? "NULL," : "'" + Utils.ReplaceChars(OfficeName) + "',");
            updQry = updQry + "DefaultOffice=" + (string.IsNullOrWhiteSpace(DefaultOffice) ? "NULL" : "'" + Utils.ReplaceChars(DefaultOffice) + "'"); 
            updQry = updQry + " WHERE OfficeCode ='" + Utils.ReplaceChars(RefOfficeCode) + "'";
            return mDAL.ExecuteQuery(updQry, "SaveAsEdit");
        }

        /// <summary>
        /// Removes every row whose code equals RefOfficeCode.
        /// </summary>
        public int Delete(DAL mDAL, string RefOfficeCode)
        {
            string delQry = "DELETE FROM Main.Offices WHERE OfficeCode='" + Utils.ReplaceChars(RefOfficeCode) + "'";
            return mDAL.ExecuteQuery(delQry, "Delete");
        }
    }
}
