/*
 * Maps rows of Main.Suppliers to a class of string properties and writes them back through a DAL
 * passed in by the caller, building each statement as concatenated SQL. GetRecords reads either
 * every supplier or the ones with one code into new objects. SaveAsNew inserts the current
 * instance, SaveAsEdit overwrites a row chosen by a reference code, and Delete removes rows by
 * code. The instance's properties are the only state shared by these methods; the reads and Delete
 * do not use it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class Suppliers
    {
        /// <summary>
        /// All thirteen columns, BalanceBF and BFDate included, are held as strings, so numbers and
        /// dates reach callers as text and must be parsed by them.
        /// </summary>
        public string SupplierCode { get; set; }
        public string SupplierName { get; set; }
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string EMail { get; set; }
        public string PinNo { get; set; }
        public string VATNo { get; set; }
        public string Speciality { get; set; }
        public string BalanceBF { get; set; }
        public string BFDate { get; set; }
        public string Location { get; set; }
        public string AccountNo { get; set; }
        public string ClassCode { get; set; }

        public Suppliers()
        {

        }

        /// <summary>
        /// The filter is optional: a null, empty or whitespace supplierCode returns the whole
        /// table, and an unmatched code returns an empty list rather than null.
        /// </summary>
        public List<Suppliers> GetRecords(DAL mDAL, string supplierCode)
        {
            string mQry = "SELECT SupplierCode,SupplierName,Address,PhoneNo,EMail,PinNo,VATNo,Speciality,BalanceBF,BFDate,Location,AccountNo,ClassCode FROM Main.Suppliers";
            if (!string.IsNullOrWhiteSpace(supplierCode))
            {
                // The code passes through Utils.ReplaceChars before being quoted, the same
                // treatment every value written by this class receives.
                mQry = mQry + " WHERE SupplierCode ='" + Utils.ReplaceChars(supplierCode) + "' ";
            }

            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(mQry))
            {
                List<Suppliers> mSuppliers = new List<Suppliers>();
                foreach (DataRow drw in dtbl.Rows)
                {
                    Suppliers details = new Suppliers();
                    // A database NULL is stored as "", so read-back objects never hold null;
                    // SaveAsNew and SaveAsEdit then turn that "" back into NULL.
                    details.SupplierCode = Convert.ToString((drw["SupplierCode"] == DBNull.Value ? "" : drw["SupplierCode"]));
                    details.SupplierName = Convert.ToString((drw["SupplierName"] == DBNull.Value ? "" : drw["SupplierName"]));
                    details.Address = Convert.ToString((drw["Address"] == DBNull.Value ? "" : drw["Address"]));
                    details.PhoneNo = Convert.ToString((drw["PhoneNo"] == DBNull.Value ? "" : drw["PhoneNo"]));
                    details.EMail = Convert.ToString((drw["EMail"] == DBNull.Value ? "" : drw["EMail"]));
                    details.PinNo = Convert.ToString((drw["PinNo"] == DBNull.Value ? "" : drw["PinNo"]));
                    details.VATNo = Convert.ToString((drw["VATNo"] == DBNull.Value ? "" : drw["VATNo"]));
                    details.Speciality = Convert.ToString((drw["Speciality"] == DBNull.Value ? "" : drw["Speciality"]));
                    details.BalanceBF = Convert.ToString((drw["BalanceBF"] == DBNull.Value ? "" : drw["BalanceBF"]));
                    details.BFDate = Convert.ToString((drw["BFDate"] == DBNull.Value ? "" : drw["BFDate"]));
                    details.Location = Convert.ToString((drw["Location"] == DBNull.Value ? "" : drw["Location"]));
                    details.AccountNo = Convert.ToString((drw["AccountNo"] == DBNull.Value ? "" : drw["AccountNo"]));
                    details.ClassCode = Convert.ToString((drw["ClassCode"] == DBNull.Value ? "" : drw["ClassCode"]));
                    mSuppliers.Add(details);
                }
                return mSuppliers;
            }
        }

        /// <summary>
        /// Writes the thirteen properties in the column order of the INSERT list. Any null, empty
        /// or whitespace-only value becomes SQL NULL, and the result of mDAL.ExecuteQuery is
        /// returned as is.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string mQry = "INSERT INTO Main.Suppliers(SupplierCode,SupplierName,Address,PhoneNo,EMail,PinNo,VATNo,Speciality,BalanceBF,BFDate,Location,AccountNo,ClassCode)VALUES(";
            mQry += string.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',";
            mQry += string.IsNullOrWhiteSpace(SupplierName) ? "NULL," : "'" + Utils.ReplaceChars(SupplierName) + "',";
            mQry += string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',";
            mQry += string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',";
            mQry += string.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + Utils.ReplaceChars(EMail) + "',";
            mQry += string.IsNullOrWhiteSpace(PinNo) ? "NULL," : "'" + Utils.ReplaceChars(PinNo) + "',";
            mQry += string.IsNullOrWhiteSpace(VATNo) ? "NULL," : "'" + Utils.ReplaceChars(VATNo) + "',";
            mQry += string.IsNullOrWhiteSpace(Speciality) ? "NULL," : "'" + Utils.ReplaceChars(Speciality) + "',";
            // BalanceBF and BFDate are written as quoted string literals like every other column,
            // whatever type the table declares for them.
            mQry += string.IsNullOrWhiteSpace(BalanceBF) ? "NULL," : "'" + Utils.ReplaceChars(BalanceBF) + "',";
            mQry += string.IsNullOrWhiteSpace(BFDate) ? "NULL," : "'" + Utils.ReplaceChars(BFDate) + "',";
            mQry += string.IsNullOrWhiteSpace(Location) ? "NULL," : "'" + Utils.ReplaceChars(Location) + "',";
            mQry += string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',";
            // ClassCode is last, so its branch closes the VALUES list with ")"; a column added
            // later must take over that bracket.
            mQry += string.IsNullOrWhiteSpace(ClassCode) ? "NULL)" : "'" + Utils.ReplaceChars(ClassCode) + "')";

            return mDAL.ExecuteQuery(mQry);
        }

        /// <summary>
        /// Overwrites all thirteen columns in each row whose SupplierCode equals RefSupplierCode,
        /// so properties left blank clear those columns to NULL instead of keeping old values.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefSupplierCode)
        {
            string mQry = " UPDATE Main.Suppliers SET ";
            // SupplierCode is itself updated, so passing the old code as RefSupplierCode and a new
            // one in this property renames the supplier. For example, with RefSupplierCode "S1"
            // and SupplierCode "S2", the row keyed S1 ends up keyed S2.
            mQry = mQry + "SupplierCode=" + (string.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',");
            mQry = mQry + "SupplierName=" + (string.IsNullOrWhiteSpace(SupplierName) ? "NULL," : "'" + Utils.ReplaceChars(SupplierName) + "',");
            mQry = mQry + "Address=" + (string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',");
            mQry = mQry + "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
            mQry = mQry + "EMail=" + (string.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + Utils.ReplaceChars(EMail) + "',");
            mQry = mQry + "PinNo=" + (string.IsNullOrWhiteSpace(PinNo) ? "NULL," : "'" + Utils.ReplaceChars(PinNo) + "',");
            mQry = mQry + "VATNo=" + (string.IsNullOrWhiteSpace(VATNo) ? "NULL," : "'" + Utils.ReplaceChars(VATNo) + "',");
            mQry = mQry + "Speciality=" + (string.IsNullOrWhiteSpace(Speciality) ? "NULL," : "'" + Utils.ReplaceChars(Speciality) + "',");
            mQry = mQry + "BalanceBF=" + (string.IsNullOrWhiteSpace(BalanceBF) ? "NULL," : "'" + Utils.ReplaceChars(BalanceBF) + "',");
            mQry = mQry + "BFDate=" + (string.IsNullOrWhiteSpace(BFDate) ? "NULL," : "'" + Utils.ReplaceChars(BFDate) + "',");
            mQry = mQry + "Location=" + (string.IsNullOrWhiteSpace(Location) ? "NULL," : "'" + Utils.ReplaceChars(Location) + "',");
            mQry = mQry + "AccountNo=" + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            // No trailing comma here, because the WHERE clause is appended right after the last
            // SET item.
            mQry = mQry + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL" : "'" + Utils.ReplaceChars(ClassCode) + "'");
            mQry = mQry + " WHERE SupplierCode ='" + Utils.ReplaceChars(RefSupplierCode) + "'";

            return mDAL.ExecuteQuery(mQry);
        }

        /// <summary>
        /// Deletes every row with the given code and returns the value of ExecuteQuery unchanged,
        /// so a caller cannot tell from this method alone whether any row existed.
        /// </summary>
        public int Delete(DAL mDAL, string RefSupplierCode)
        {
            return mDAL.ExecuteQuery("DELETE FROM Main.Suppliers WHERE SupplierCode='" + Utils.ReplaceChars(RefSupplierCode) + "'");
        }
    }
}
