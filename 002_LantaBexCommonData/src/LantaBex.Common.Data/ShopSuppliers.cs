/*
 * Maps rows of the Main.ShopSuppliers table to and from ShopSuppliers objects whose fields are all
 * strings. GetRecords reads rows into a list and turns database NULLs into empty strings.
 * SaveAsNew and SaveAsEdit build a SQL statement by hand from the current property values, writing
 * NULL for any blank value. Each method runs its statement through the DAL instance the caller
 * passes in, so the class holds no connection of its own.
 */
using System;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

using System.Data;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations;

namespace LantaBex.Common.Data
{
    public class ShopSuppliers
    {
        /// <summary>
        /// RefID is filled by GetRecords but never written by SaveAsNew or SaveAsEdit, so setting
        /// it has no effect on saves.
        /// </summary>
        public string RefID { get; set; }
        public string SupplierCode { get; set; }
        public string SupplierName { get; set; }
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string FaxNo { get; set; }
        public string RegNo { get; set; }
        public string IDNo { get; set; }
        public string PINNo { get; set; }
        public string VATNo { get; set; }
        public string ClassCode { get; set; }
        public string AccountNo { get; set; }
        public string AltContact { get; set; }
        public string EMail { get; set; }
        public string ShippingAddress { get; set; }
        /// <summary>
        /// OpeningBalance and BalDate are kept as text and written as quoted SQL literals, so the
        /// database converts them to the column types.
        /// </summary>
        public string OpeningBalance { get; set; }
        public string BalDate { get; set; }
        public string Notes { get; set; }

        public ShopSuppliers()
        {

        }

        //Get filtered items
        public List<ShopSuppliers> GetRecords(DAL mDAL, string supplierCode)
        {
            // The base filter "SupplierCode IS NOT NULL" lets the optional code condition be
            // appended with a plain AND. With a blank code, every row that has a supplier code is
            // returned.
            string mSQL = "SELECT RefID,SupplierCode,SupplierName,Address,PhoneNo,FaxNo,RegNo,IDNo,PINNo,VATNo,ClassCode,AccountNo,AltContact,EMail,ShippingAddress,OpeningBalance,BalDate,Notes FROM Main.ShopSuppliers WHERE SupplierCode IS NOT NULL ";
            // Example: supplierCode "S01" appends " AND SupplierCode='…'", with the value first
            // passed through Utils.ReplaceChars; null or whitespace appends nothing.
            mSQL += Utils.StringIsNullOrWhiteSpace(supplierCode) ? "" : " AND SupplierCode='" + Utils.ReplaceChars(supplierCode) + "'";

            // The using block disposes the DataTable once the list is built, which is safe because
            // each value is copied into a new object first.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(mSQL, "GetRecords", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\ShopSuppliers.cs", 36))
            {
                List<ShopSuppliers> lstObj = new List<ShopSuppliers>();
                foreach (DataRow dr in dt.Rows)
                {
                    ShopSuppliers obj = new ShopSuppliers();
                    {
                        // The DBNull check maps NULL columns to "", so callers never see null
                        // properties from this method, and the saves turn "" back into NULL.
                        obj.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                        obj.SupplierCode = Convert.ToString(dr["SupplierCode"] == DBNull.Value ? "" : dr["SupplierCode"]);
                        obj.SupplierName = Convert.ToString(dr["SupplierName"] == DBNull.Value ? "" : dr["SupplierName"]);
                        obj.Address = Convert.ToString(dr["Address"] == DBNull.Value ? "" : dr["Address"]);
                        obj.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
                        obj.FaxNo = Convert.ToString(dr["FaxNo"] == DBNull.Value ? "" : dr["FaxNo"]);
                        obj.RegNo = Convert.ToString(dr["RegNo"] == DBNull.Value ? "" : dr["RegNo"]);
                        obj.IDNo = Convert.ToString(dr["IDNo"] == DBNull.Value ? "" : dr["IDNo"]);
                        obj.PINNo = Convert.ToString(dr["PINNo"] == DBNull.Value ? "" : dr["PINNo"]);
                        obj.VATNo = Convert.ToString(dr["VATNo"] == DBNull.Value ? "" : dr["VATNo"]);
                        obj.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                        obj.AccountNo = Convert.ToString(dr["AccountNo"] == DBNull.Value ? "" : dr["AccountNo"]);
                        obj.AltContact = Convert.ToString(dr["AltContact"] == DBNull.Value ? "" : dr["AltContact"]);
                        obj.EMail = Convert.ToString(dr["EMail"] == DBNull.Value ? "" : dr["EMail"]);
                        obj.ShippingAddress = Convert.ToString(dr["ShippingAddress"] == DBNull.Value ? "" : dr["ShippingAddress"]);
                        obj.OpeningBalance = Convert.ToString(dr["OpeningBalance"] == DBNull.Value ? "" : dr["OpeningBalance"]);
                        obj.BalDate = Convert.ToString(dr["BalDate"] == DBNull.Value ? "" : dr["BalDate"]);
                        obj.Notes = Convert.ToString(dr["Notes"] == DBNull.Value ? "" : dr["Notes"]);

                    }
                    // The list keeps the row order the DataTable returns; the query has no ORDER
                    // BY.
                    lstObj.Add(obj);
                }
                // An empty result gives an empty list, not null.
                return lstObj;
            }

        }
        //Save new item
        public int SaveAsNew(DAL mDAL)
        {
            // The values appended below must stay in the same order as this column list, since
            // they are matched by position.
            string mSQL = "INSERT INTO Main.ShopSuppliers(SupplierCode,SupplierName,Address,PhoneNo,FaxNo,RegNo,IDNo,PINNo,VATNo,ClassCode,AccountNo,AltContact,EMail,ShippingAddress,OpeningBalance,BalDate,Notes)VALUES(";
            // Null, empty or whitespace-only values become SQL NULL, so a field of "  " is stored
            // as NULL rather than as spaces.
            mSQL += string.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',";
            mSQL += string.IsNullOrWhiteSpace(SupplierName) ? "NULL," : "'" + Utils.ReplaceChars(SupplierName) + "',";
            mSQL += string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',";
            mSQL += string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(FaxNo) ? "NULL," : "'" + Utils.ReplaceChars(FaxNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(RegNo) ? "NULL," : "'" + Utils.ReplaceChars(RegNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(IDNo) ? "NULL," : "'" + Utils.ReplaceChars(IDNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(PINNo) ? "NULL," : "'" + Utils.ReplaceChars(PINNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(VATNo) ? "NULL," : "'" + Utils.ReplaceChars(VATNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            mSQL += string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(AltContact) ? "NULL," : "'" + Utils.ReplaceChars(AltContact) + "',";
            mSQL += string.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + Utils.ReplaceChars(EMail) + "',";
            mSQL += string.IsNullOrWhiteSpace(ShippingAddress) ? "NULL," : "'" + Utils.ReplaceChars(ShippingAddress) + "',";
            mSQL += string.IsNullOrWhiteSpace(OpeningBalance) ? "NULL," : "'" + Utils.ReplaceChars(OpeningBalance) + "',";
            mSQL += string.IsNullOrWhiteSpace(BalDate) ? "NULL," : "'" + Utils.ReplaceChars(BalDate) + "',";
            // Notes is the last value, so its branch closes the VALUES parenthesis instead of
            // adding a comma; any new column must go before it or take over the closing.
            mSQL += string.IsNullOrWhiteSpace(Notes) ? "NULL)" : "'" + Utils.ReplaceChars(Notes) + "')";
            return mDAL.ExecuteQuery(mSQL, "SaveAsNew", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\ShopSuppliers.cs", 86);
        }

        //Update item
        public int SaveAsEdit(DAL mDAL, string RefSupplierCode)
        {
            // Every column is written on each call, so a property left blank overwrites the stored
            // value with NULL; callers should load the record first and change only what they mean
            // to.
            string mSQL = " UPDATE Main.ShopSuppliers SET ";
            mSQL += "SupplierCode="+ (string.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',") ;
            mSQL += "SupplierName=" + (string.IsNullOrWhiteSpace(SupplierName) ? "NULL," : "'" + Utils.ReplaceChars(SupplierName) + "',");
            mSQL += "Address=" + (string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',");
            mSQL += "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
            mSQL += "FaxNo=" + (string.IsNullOrWhiteSpace(FaxNo) ? "NULL," : "'" + Utils.ReplaceChars(FaxNo) + "',");
            mSQL += "RegNo=" + (string.IsNullOrWhiteSpace(RegNo) ? "NULL," : "'" + Utils.ReplaceChars(RegNo) + "',"); 
            mSQL += "IDNo=" + (string.IsNullOrWhiteSpace(IDNo) ? "NULL," : "'" + Utils.ReplaceChars(IDNo) + "',");
            mSQL += "PINNo=" + (string.IsNullOrWhiteSpace(PINNo) ? "NULL," : "'" + Utils.ReplaceChars(PINNo) + "',");
            mSQL += "VATNo=" + (string.IsNullOrWhiteSpace(VATNo) ? "NULL," : "'" + Utils.ReplaceChars(VATNo) + "',");
            mSQL += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            mSQL += "AccountNo=" + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            mSQL += "AltContact=" + (string.IsNullOrWhiteSpace(AltContact) ? "NULL," : "'" + Utils.ReplaceChars(AltContact) + "',");
            mSQL += "EMail=" + (string.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + Utils.ReplaceChars(EMail) + "',");
            mSQL += "ShippingAddress=" + (string.IsNullOrWhiteSpace(ShippingAddress) ? "NULL," : "'" + Utils.ReplaceChars(ShippingAddress) + "',");
            mSQL += "OpeningBalance=" + (string.IsNullOrWhiteSpace(OpeningBalance) ? "NULL," : "'" + Utils.ReplaceChars(OpeningBalance) + "',");
            mSQL += "BalDate=" + (string.IsNullOrWhiteSpace(BalDate) ? "NULL," : "'" + Utils.ReplaceChars(BalDate) + "',");
            // Notes has no trailing comma because it is the last SET item, directly before the
            // WHERE clause.
            mSQL += "Notes=" + (string.IsNullOrWhiteSpace(Notes) ? "NULL" : "'" + Utils.ReplaceChars(Notes) + "'");
            // The match is on SupplierCode, not RefID, so every row with that code is updated. If
            // no row matches, the statement changes nothing.
            mSQL += " WHERE SupplierCode ='" + Utils.ReplaceChars(RefSupplierCode) + "'";
            // The return value is the int given back by ExecuteQuery for this update, and it is
            // passed on unchanged.
            return mDAL.ExecuteQuery(mSQL, "SaveAsEdit", "D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\ShopSuppliers.cs", 111);
        }
    }
}
