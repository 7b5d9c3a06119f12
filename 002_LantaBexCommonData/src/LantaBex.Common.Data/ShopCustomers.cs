/*
 * Reads and writes rows of Main.ShopCustomers through a DAL passed into each method. GetRecords
 * builds a SELECT with optional code and ID filters and copies each row into a new ShopCustomers
 * object, turning NULL into empty strings. SaveAsNew inserts the object's values, optionally as
 * INSERT IGNORE, and SaveAsEdit overwrites the row found by a given customer code. Each method
 * builds its SQL text and runs it at once; nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Utilities;
using System.Data;
using System.Data.Common;


namespace LantaBex.Common.Data
{
    /// <summary>
    /// This class provides mechanism for fetching and updating records from the table Main.ShopCustomers
    /// </summary>
    public class ShopCustomers
    {
        /// <summary>
        /// Every value is held as a string, OpeningBalance and BalDate included, and is passed to
        /// SQL as quoted text. Blank values become NULL on save, and NULL becomes an empty string
        /// on load.
        /// </summary>
        public string RefID { set; get; }
        public string CustomerCode { set; get; }
        public string CustomerName { set; get; }
        public string Address { set; get; }
        public string PhoneNo { set; get; }
        public string FaxNo { set; get; }
        public string RegNo { set; get; }
        public string IDNo { set; get; }
        public string PINNo { set; get; }
        public string VATNo { set; get; }
        public string ClassCode { set; get; }
        public string AccountNo { set; get; }
        public string AltContact { set; get; }
        public string EMail { set; get; }
        public string ShippingAddress { set; get; }
        public string OpeningBalance { set; get; }
        public string BalDate { set; get; }
        public string ForeignIDNo { set; get; }
        public string Notes { set; get; }


        public ShopCustomers()
        {
        }

        /// <summary>
        /// Returns all customers with a non-null CustomerCode, narrowed by CustomerCode when
        /// customerCode is non-blank and by IDNo when customerID is non-blank; when both are given,
        /// a row must match both. Example: customerCode "C01" with customerID "" adds only AND
        /// CustomerCode='C01'. An empty list comes back when nothing matches.
        /// </summary>
        public List<ShopCustomers> GetRecords(DAL mDAL,string customerCode="",string customerID="")
        {
            string strqry = "SELECT RefID,CustomerCode,CustomerName,Address,PhoneNo,FaxNo,RegNo,IDNo,PINNo,VATNo,ClassCode,AccountNo,AltContact,EMail,ShippingAddress,OpeningBalance,BalDate,ForeignIDNo,Notes FROM Main.ShopCustomers WHERE CustomerCode IS NOT NULL ";
            strqry += Utils.StringIsNullOrWhiteSpace(customerCode) ? "" : " AND CustomerCode='" + Utils.ReplaceChars(customerCode) + "'";
            // customerID is compared with the IDNo column, not with RefID.
            strqry += Utils.StringIsNullOrWhiteSpace(customerID) ? "" : " AND IDNo='" + Utils.ReplaceChars(customerID) + "'";
            // The DataTable is disposed when the block ends; the returned objects keep only copied
            // strings.
            using (DataTable dtData = mDAL.GetRecordsAsDataTable(strqry))
            {
                List<ShopCustomers> mData = new List<ShopCustomers>();
                foreach (DataRow dRow in dtData.Rows)
                {
                    ShopCustomers mSave = new ShopCustomers();
                    // Each DBNull column becomes an empty string, so no property is left null.
                    mSave.RefID= Convert.ToString(dRow["RefID"] == DBNull.Value ? "" : dRow["RefID"]);
                    mSave.CustomerCode = Convert.ToString(dRow["CustomerCode"] == DBNull.Value ? "" : dRow["CustomerCode"]);
                    mSave.CustomerName = Convert.ToString(dRow["CustomerName"] == DBNull.Value ? "" : dRow["CustomerName"]);
                    mSave.Address = Convert.ToString(dRow["Address"] == DBNull.Value ? "" : dRow["Address"]);
                    mSave.PhoneNo = Convert.ToString(dRow["PhoneNo"] == DBNull.Value ? "" : dRow["PhoneNo"]);
                    mSave.FaxNo = Convert.ToString(dRow["FaxNo"] == DBNull.Value ? "" : dRow["FaxNo"]);
                    mSave.RegNo = Convert.ToString(dRow["RegNo"] == DBNull.Value ? "" : dRow["RegNo"]);
                    mSave.IDNo = Convert.ToString(dRow["IDNo"] == DBNull.Value ? "" : dRow["IDNo"]);
                    mSave.PINNo = Convert.ToString(dRow["PINNo"] == DBNull.Value ? "" : dRow["PINNo"]);
                    mSave.VATNo = Convert.ToString(dRow["VATNo"] == DBNull.Value ? "" : dRow["VATNo"]);
                    mSave.ClassCode = Convert.ToString(dRow["ClassCode"] == DBNull.Value ? "" : dRow["ClassCode"]);
                    mSave.AccountNo = Convert.ToString(dRow["AccountNo"] == DBNull.Value ? "" : dRow["AccountNo"]);
                    mSave.AltContact = Convert.ToString(dRow["AltContact"] == DBNull.Value ? "" : dRow["AltContact"]);
                    mSave.EMail = Convert.ToString(dRow["EMail"] == DBNull.Value ? "" : dRow["EMail"]);
                    mSave.ShippingAddress = Convert.ToString(dRow["ShippingAddress"] == DBNull.Value ? "" : dRow["ShippingAddress"]);
                    mSave.OpeningBalance = Convert.ToString(dRow["OpeningBalance"] == DBNull.Value ? "" : dRow["OpeningBalance"]);
                    mSave.BalDate = Convert.ToString(dRow["BalDate"] == DBNull.Value ? "" : dRow["BalDate"]);
                    mSave.ForeignIDNo= Convert.ToString(dRow["ForeignIDNo"] == DBNull.Value ? "" : dRow["ForeignIDNo"]);
                    mSave.Notes = Convert.ToString(dRow["Notes"] == DBNull.Value ? "" : dRow["Notes"]);
                    mData.Add(mSave);
                }
                return mData;
            }
        }
        

        /// <summary>
        /// Inserts the current values as a new row. RefID is not in the column list, so the new row
        /// gets whatever value the table gives that column. A blank or whitespace property is
        /// written as NULL, and any other is quoted after Utils.ReplaceChars. The column names and
        /// the value chain must stay in the same order, and only the last value ends with a closing
        /// bracket.
        /// </summary>
        public int SaveAsNew(DAL mDAL,bool bolIgnoreOnDuplicate)
        {
            // With bolIgnoreOnDuplicate set, the MySQL INSERT IGNORE form skips a row that would
            // break a unique key instead of raising an error. Without it the keyword is an empty
            // string, and the database reports a duplicate as an error.
            string strSqlSaveAsNewRecord = "INSERT " + (bolIgnoreOnDuplicate ? "IGNORE" : "") + " INTO Main.ShopCustomers(CustomerCode,CustomerName,Address,PhoneNo,FaxNo,RegNo,IDNo,PINNo,VATNo,ClassCode,AccountNo,AltContact,EMail,ShippingAddress,OpeningBalance,BalDate,ForeignIDNo,Notes)VALUES(" +
                                            (string.IsNullOrWhiteSpace(CustomerCode) ? "NULL," : "'" + Utils.ReplaceChars(CustomerCode) + "',") +
                                            (string.IsNullOrWhiteSpace(CustomerName) ? "NULL," : "'" + Utils.ReplaceChars(CustomerName) + "',") +
                                            (string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',") +
                                            (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',") +
                                            (string.IsNullOrWhiteSpace(FaxNo) ? "NULL," : "'" + Utils.ReplaceChars(FaxNo) + "',") +
                                            (string.IsNullOrWhiteSpace(RegNo) ? "NULL," : "'" + Utils.ReplaceChars(RegNo) + "',") +
                                            (string.IsNullOrWhiteSpace(IDNo) ? "NULL," : "'" + Utils.ReplaceChars(IDNo) + "',") +
                                            (string.IsNullOrWhiteSpace(PINNo) ? "NULL," : "'" + Utils.ReplaceChars(PINNo) + "',") +
                                            (string.IsNullOrWhiteSpace(VATNo) ? "NULL," : "'" + Utils.ReplaceChars(VATNo) + "',") +
                                            (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',") +
                                            (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',") +
                                            (string.IsNullOrWhiteSpace(AltContact) ? "NULL," : "'" + Utils.ReplaceChars(AltContact) + "',") +
                                            (string.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + Utils.ReplaceChars(EMail) + "',") +
                                            (string.IsNullOrWhiteSpace(ShippingAddress) ? "NULL," : "'" + Utils.ReplaceChars(ShippingAddress) + "',") +
                                            (string.IsNullOrWhiteSpace(OpeningBalance) ? "NULL," : "'" + Utils.ReplaceChars(OpeningBalance) + "',") +
                                            (string.IsNullOrWhiteSpace(BalDate) ? "NULL," : "'" + Utils.ReplaceChars(BalDate) + "',") +
                                            (string.IsNullOrWhiteSpace(ForeignIDNo) ? "NULL," : "'" + Utils.ReplaceChars(ForeignIDNo) + "',") +
                                            (string.IsNullOrWhiteSpace(Notes) ? "NULL)" : "'" + Utils.ReplaceChars(Notes) + "')");

            // The statement runs first. It is written to the console only if ExecuteQuery returns
            // without throwing, and the result is returned unchanged.
            var rtn= mDAL.ExecuteQuery(strSqlSaveAsNewRecord);
            Console.WriteLine(strSqlSaveAsNewRecord);
            return rtn;
        }

        /// <summary>
        /// Overwrites every column, RefID and CustomerCode included, of the row whose CustomerCode
        /// equals RefCustomerCode. Passing the old code as RefCustomerCode while CustomerCode holds
        /// a new one changes the customer's code. A blank property sets its column to NULL, so the
        /// object must hold all current values first, as one from GetRecords does; a blank RefID
        /// would write RefID=NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string RefCustomerCode)
        {
            string strSqlSaveAsEditRecord = " UPDATE Main.ShopCustomers SET " +
                                                "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',") +
                                                "CustomerCode=" + (string.IsNullOrWhiteSpace(CustomerCode) ? "NULL," : "'" + Utils.ReplaceChars(CustomerCode) + "',") +
                                                "CustomerName=" + (string.IsNullOrWhiteSpace(CustomerName) ? "NULL," : "'" + Utils.ReplaceChars(CustomerName) + "',") +
                                                "Address=" + (string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',") +
                                                "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',") +
                                                "FaxNo=" + (string.IsNullOrWhiteSpace(FaxNo) ? "NULL," : "'" + Utils.ReplaceChars(FaxNo) + "',") +

                                                "RegNo=" + (string.IsNullOrWhiteSpace(RegNo) ? "NULL," : "'" + Utils.ReplaceChars(RegNo) + "',") +
                                                "IDNo=" + (string.IsNullOrWhiteSpace(IDNo) ? "NULL," : "'" + Utils.ReplaceChars(IDNo) + "',") +
                                                "PINNo=" + (string.IsNullOrWhiteSpace(PINNo) ? "NULL," : "'" + Utils.ReplaceChars(PINNo) + "',") +
                                                "VATNo=" + (string.IsNullOrWhiteSpace(VATNo) ? "NULL," : "'" + Utils.ReplaceChars(VATNo) + "',") +
                                                "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',") +
                                                "AccountNo=" + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',") +
                                                "AltContact=" + (string.IsNullOrWhiteSpace(AltContact) ? "NULL," : "'" + Utils.ReplaceChars(AltContact) + "',") +

                                                "EMail=" + (string.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + Utils.ReplaceChars(EMail) + "',") +
                                                "ShippingAddress=" + (string.IsNullOrWhiteSpace(ShippingAddress) ? "NULL," : "'" + Utils.ReplaceChars(ShippingAddress) + "',") +
                                                "OpeningBalance=" + (string.IsNullOrWhiteSpace(OpeningBalance) ? "NULL," : "'" + Utils.ReplaceChars(OpeningBalance) + "',") +
                                                "BalDate=" + (string.IsNullOrWhiteSpace(BalDate) ? "NULL," : "'" + Utils.ReplaceChars(BalDate) + "',") +
                                                "ForeignIDNo=" + (string.IsNullOrWhiteSpace(ForeignIDNo) ? "NULL," : "'" + Utils.ReplaceChars(ForeignIDNo) + "',") +
                                                "Notes=" + (string.IsNullOrWhiteSpace(Notes) ? "NULL" : "'" + Utils.ReplaceChars(Notes) + "'") +
                                            " WHERE CustomerCode ='" + Utils.ReplaceChars(RefCustomerCode) + "'";
            // Notes is the only assignment without a trailing comma, so the WHERE clause follows
            // it. Returns what DAL.ExecuteQuery returns.
            return mDAL.ExecuteQuery(strSqlSaveAsEditRecord);
        }
    }
}
