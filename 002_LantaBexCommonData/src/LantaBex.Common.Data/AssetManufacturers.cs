/*
 * Maps rows of Main.AssetManufacturers, keyed by ManufacturerCode, to and from instances of this
 * class. GetRecords copies each row of a DAL query result into a new object, reading NULLs as
 * empty strings. SaveAsNew, SaveAsEdit and Delete build INSERT, UPDATE and DELETE text from the
 * object's properties or from a given code, and run it through DAL.ExecuteQuery. All five columns
 * are strings, so every blank value is written as NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AssetManufacturers
    {
        public string ManufacturerCode { get; set; }
        public string ManufacturerName { get; set; }
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }

        public AssetManufacturers()
        {
        }

        /// <summary>
        /// With a blank manufacturerCode the query has no WHERE and returns every row; otherwise
        /// only the matching code is returned. An empty result gives an empty list.
        /// </summary>
        public List<AssetManufacturers> GetRecords(DAL mDAL, string manufacturerCode)
        {
            string strQuery = "SELECT ManufacturerCode,ManufacturerName,Address,PhoneNo,Email FROM Main.AssetManufacturers";

            if (!string.IsNullOrWhiteSpace(manufacturerCode))
            {
                strQuery += " WHERE ManufacturerCode='" + Utils.ReplaceChars(manufacturerCode) + "'";
            }
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(strQuery))
            {
                List<AssetManufacturers> lstAssetManufacturers = new List<AssetManufacturers>();

                foreach (DataRow row in dtbl.Rows)
                {
                    AssetManufacturers row_AssetManufacturers = new AssetManufacturers();

                    row_AssetManufacturers.ManufacturerCode = Convert.ToString(row["ManufacturerCode"] == System.DBNull.Value ? "" : row["ManufacturerCode"]);
                    row_AssetManufacturers.ManufacturerName = Convert.ToString(row["ManufacturerName"] == System.DBNull.Value ? "" : row["ManufacturerName"]);
                    row_AssetManufacturers.Address = Convert.ToString(row["Address"] == System.DBNull.Value ? "" : row["Address"]);
                    row_AssetManufacturers.PhoneNo = Convert.ToString(row["PhoneNo"] == System.DBNull.Value ? "" : row["PhoneNo"]);
                    row_AssetManufacturers.Email = Convert.ToString(row["Email"] == System.DBNull.Value ? "" : row["Email"]);

                    lstAssetManufacturers.Add(row_AssetManufacturers);
                }

                return lstAssetManufacturers;
            }
        }

        /// <summary>
        /// Blank or whitespace-only properties are inserted as NULL. The Email value closes the
        /// VALUES list with a parenthesis, so a new column must go before it, or the closing
        /// parenthesis must move.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string strQuery = "INSERT INTO Main.AssetManufacturers(ManufacturerCode,ManufacturerName,Address,PhoneNo,Email)VALUES(";

            strQuery += string.IsNullOrWhiteSpace(ManufacturerCode) ? "NULL," : "'" + Utils.ReplaceChars(ManufacturerCode) + "',";
            strQuery += string.IsNullOrWhiteSpace(ManufacturerName) ? "NULL," : "'" + Utils.ReplaceChars(ManufacturerName) + "',";
            strQuery += string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',";
            strQuery += string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',";
            strQuery += string.IsNullOrWhiteSpace(Email) ? "NULL)" : "'" + Utils.ReplaceChars(Email) + "')";

            return mDAL.ExecuteQuery(strQuery);
        }

        /// <summary>
        /// Overwrites all five columns of the row whose ManufacturerCode equals
        /// RefManufacturerCode, the code included, so a code can be changed by passing the old one
        /// here. Properties that were not loaded are written as NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefManufacturerCode)
        {
            string strQuery = " UPDATE Main.AssetManufacturers SET ";

            strQuery += "ManufacturerCode=" + (string.IsNullOrWhiteSpace(ManufacturerCode) ? "NULL," : "'" + Utils.ReplaceChars(ManufacturerCode) + "',");
            strQuery += "ManufacturerName=" + (string.IsNullOrWhiteSpace(ManufacturerName) ? "NULL," : "'" + Utils.ReplaceChars(ManufacturerName) + "',");
            strQuery += "Address=" + (string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',");
            strQuery += "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
            strQuery += "Email=" + (string.IsNullOrWhiteSpace(Email) ? "NULL" : "'" + Utils.ReplaceChars(Email) + "'");

            strQuery += " WHERE ManufacturerCode ='" + Utils.ReplaceChars(RefManufacturerCode) + "'";

            return mDAL.ExecuteQuery(strQuery);
        }

        /// <summary>
        /// RefGroupCode holds the manufacturer code whose row is removed.
        /// </summary>
        public int Delete(DAL mDAL, string RefGroupCode)
        {
            return mDAL.ExecuteQuery("DELETE FROM Main.AssetManufacturers WHERE ManufacturerCode='" + Utils.ReplaceChars(RefGroupCode) + "'");
        }
    }
}
