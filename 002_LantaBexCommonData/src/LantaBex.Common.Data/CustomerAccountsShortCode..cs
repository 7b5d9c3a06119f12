/*
 * Reads and writes rows of the mbanking.CustomerAccountsShortCode table, with one object per row
 * and every column held as a string. GetRecords builds a SELECT with optional short-code and
 * account filters and turns each returned row into an object. SaveAsNew and SaveAsEdit turn the
 * current object's properties back into INSERT and UPDATE text. All three assemble SQL by string
 * concatenation, pass each value through Utils.ReplaceChars, and hand the finished text to the DAL
 * passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;


namespace LantaBex.Common.Data
{
    /// <summary>
    /// Every property is a string, including dates and flags, so values reach the database as
    /// quoted text and come back as whatever Convert.ToString gives for the column's value.
    /// </summary>
    public class CustomerAccountsShortCode
    {
        //Fields
        public string RefID { get; set; }
        public string ClassCode { get; set; }
        public string AccountNo { get; set; }
        public string ShortCode { get; set; }
        public string ShortCodeName { get; set; }
        public string Activated { get; set; }
        public string ActivatedBy { get; set; }
        public string ActivatedDate { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public string Disabled { get; set; }
        public string DisableDate { get; set; }
        public string DisableReasons { get; set; }
        public string DisableUser { get; set; }
        public string Notes { get; set; }
        public string Transacted { get; set; }
        public string PhoneNo { get; set; }
        public CustomerAccountsShortCode()
        {
        }
        /// <summary>
        /// Returns a new list, which is empty when no row matches. The instance it is called on is
        /// neither read nor changed, so any instance can make the call.
        /// </summary>
        public List<CustomerAccountsShortCode> GetRecords(DAL mDAL, string shortCode, string accNo)
        {
            // The fixed ShortCode IS NOT NULL condition lets each optional filter be appended
            // starting with AND, and it means rows without a short code are never returned.
            string sqlText = "SELECT RefID,ClassCode,AccountNo,ShortCode,ShortCodeName,Activated,ActivatedBy,ActivatedDate,CreatedBy,CreatedDate,Disabled,DisableDate,DisableReasons,DisableUser,Notes,Transacted,PhoneNo FROM mbanking.CustomerAccountsShortCode WHERE ShortCode IS NOT NULL ";
            // A null, empty or whitespace filter is skipped, so with both filters blank every row
            // that has a short code is returned. For shortCode ABC and a blank accNo, the query
            // ends with AND ShortCode='…' holding whatever Utils.ReplaceChars returns for ABC.
            if (!Utils.StringIsNullOrWhiteSpace(shortCode))
            {
                sqlText += " AND ShortCode='" + Utils.ReplaceChars(shortCode) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(accNo))
            {
                sqlText += " AND AccountNo='" + Utils.ReplaceChars(accNo) + "'";
            }
            // The using block disposes the DataTable once the list is built; the returned objects
            // hold only strings taken from its rows.
            using (System.Data.DataTable dt = mDAL.GetRecordsAsDataTable(sqlText))
            {
                List<CustomerAccountsShortCode> ls = new List<CustomerAccountsShortCode>();
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    CustomerAccountsShortCode obj = new CustomerAccountsShortCode();
                    // Database nulls become empty strings, so callers cannot tell a NULL column
                    // from one holding an empty string.
                    obj.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    obj.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    obj.AccountNo = Convert.ToString(dr["AccountNo"] == DBNull.Value ? "" : dr["AccountNo"]);
                    obj.ShortCode = Convert.ToString(dr["ShortCode"] == DBNull.Value ? "" : dr["ShortCode"]);
                    obj.ShortCodeName = Convert.ToString(dr["ShortCodeName"] == DBNull.Value ? "" : dr["ShortCodeName"]);
                    obj.Activated = Convert.ToString(dr["Activated"] == DBNull.Value ? "" : dr["Activated"]);
                    obj.ActivatedBy = Convert.ToString(dr["ActivatedBy"] == DBNull.Value ? "" : dr["ActivatedBy"]);
                    obj.ActivatedDate = Convert.ToString(dr["ActivatedDate"] == DBNull.Value ? "" : dr["ActivatedDate"]);
                    obj.CreatedBy = Convert.ToString(dr["CreatedBy"] == DBNull.Value ? "" : dr["CreatedBy"]);
                    obj.CreatedDate = Convert.ToString(dr["CreatedDate"] == DBNull.Value ? "" : dr["CreatedDate"]);
                    obj.Disabled = Convert.ToString(dr["Disabled"] == DBNull.Value ? "" : dr["Disabled"]);
                    obj.DisableDate = Convert.ToString(dr["DisableDate"] == DBNull.Value ? "" : dr["DisableDate"]);
                    obj.DisableReasons = Convert.ToString(dr["DisableReasons"] == DBNull.Value ? "" : dr["DisableReasons"]);
                    obj.DisableUser = Convert.ToString(dr["DisableUser"] == DBNull.Value ? "" : dr["DisableUser"]);
                    obj.Notes = Convert.ToString(dr["Notes"] == DBNull.Value ? "" : dr["Notes"]);
                    obj.Transacted = Convert.ToString(dr["Transacted"] == DBNull.Value ? "" : dr["Transacted"]);
                    obj.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
                    ls.Add(obj);
                }
                return ls;
            }        
        }
        /// <summary>
        /// Inserts this object as a new row and returns what mDAL.ExecuteQuery returns. RefID is
        /// sent like any other column, so the row gets the RefID the object holds, or NULL when it
        /// is blank.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // The column list puts PhoneNo before Transacted, unlike the SELECT, and the appended
            // values follow this list. Any column added or moved here needs its value appended at
            // the same position.
            string sqlText = "INSERT INTO mbanking.CustomerAccountsShortCode(RefID,ClassCode,AccountNo,ShortCode,ShortCodeName,Activated,ActivatedBy,ActivatedDate,CreatedBy,CreatedDate,Disabled,DisableDate,DisableReasons,DisableUser,Notes,PhoneNo,Transacted)VALUES(";
            // A null, empty or whitespace property is written as the NULL literal, otherwise as a
            // quoted string. For example, Notes set to three spaces is stored as NULL and later
            // read back as an empty string.
            sqlText += (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            sqlText += (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            sqlText += (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            sqlText += (string.IsNullOrWhiteSpace(ShortCode) ? "NULL," : "'" + Utils.ReplaceChars(ShortCode) + "',");
            sqlText += (string.IsNullOrWhiteSpace(ShortCodeName) ? "NULL," : "'" + Utils.ReplaceChars(ShortCodeName) + "',");
            sqlText += (string.IsNullOrWhiteSpace(Activated) ? "NULL," : "'" + Utils.ReplaceChars(Activated) + "',");
            sqlText += (string.IsNullOrWhiteSpace(ActivatedBy) ? "NULL," : "'" + Utils.ReplaceChars(ActivatedBy) + "',");
            sqlText += (string.IsNullOrWhiteSpace(ActivatedDate) ? "NULL," : "'" + Utils.ReplaceChars(ActivatedDate) + "',");
            sqlText += (string.IsNullOrWhiteSpace(CreatedBy) ? "NULL," : "'" + Utils.ReplaceChars(CreatedBy) + "',");
            sqlText += (string.IsNullOrWhiteSpace(CreatedDate) ? "NULL," : "'" + Utils.ReplaceChars(CreatedDate) + "',");
            sqlText += (string.IsNullOrWhiteSpace(Disabled) ? "NULL," : "'" + Utils.ReplaceChars(Disabled) + "',");
            sqlText += (string.IsNullOrWhiteSpace(DisableDate) ? "NULL," : "'" + Utils.ReplaceChars(DisableDate) + "',");
            sqlText += (string.IsNullOrWhiteSpace(DisableReasons) ? "NULL," : "'" + Utils.ReplaceChars(DisableReasons) + "',");
            sqlText += (string.IsNullOrWhiteSpace(DisableUser) ? "NULL," : "'" + Utils.ReplaceChars(DisableUser) + "',");
            sqlText += (string.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',");
            sqlText += (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
            // The last value closes the VALUES list with a parenthesis instead of a comma.
            sqlText += (string.IsNullOrWhiteSpace(Transacted) ? "NULL)" : "'" + Utils.ReplaceChars(Transacted) + "')");
            return mDAL.ExecuteQuery(sqlText);
        }
        /// <summary>
        /// Overwrites every column, including ShortCode itself, of each row whose ShortCode equals
        /// RefShortCode. A short code can therefore be renamed by setting ShortCode to the new
        /// value and passing the old one here. Blank properties set their columns to NULL, so the
        /// object must be fully loaded before editing, for instance from GetRecords, or any unset
        /// columns are cleared.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefShortCode)
        {
            string sqlText = " UPDATE mbanking.CustomerAccountsShortCode SET ";
            sqlText += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            sqlText += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            sqlText += "AccountNo=" + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            sqlText += "ShortCode=" + (string.IsNullOrWhiteSpace(ShortCode) ? "NULL," : "'" + Utils.ReplaceChars(ShortCode) + "',");
            sqlText += "ShortCodeName=" + (string.IsNullOrWhiteSpace(ShortCodeName) ? "NULL," : "'" + Utils.ReplaceChars(ShortCodeName) + "',");
            sqlText += "Activated=" + (string.IsNullOrWhiteSpace(Activated) ? "NULL," : "'" + Utils.ReplaceChars(Activated) + "',");
            sqlText += "ActivatedBy=" + (string.IsNullOrWhiteSpace(ActivatedBy) ? "NULL," : "'" + Utils.ReplaceChars(ActivatedBy) + "',");
            sqlText += "ActivatedDate=" + (string.IsNullOrWhiteSpace(ActivatedDate) ? "NULL," : "'" + Utils.ReplaceChars(ActivatedDate) + "',");
            sqlText += "CreatedBy=" + (string.IsNullOrWhiteSpace(CreatedBy) ? "NULL," : "'" + Utils.ReplaceChars(CreatedBy) + "',");
            sqlText += "CreatedDate=" + (string.IsNullOrWhiteSpace(CreatedDate) ? "NULL," : "'" + Utils.ReplaceChars(CreatedDate) + "',");
            sqlText += "Disabled=" + (string.IsNullOrWhiteSpace(Disabled) ? "NULL," : "'" + Utils.ReplaceChars(Disabled) + "',");
            sqlText += "DisableDate=" + (string.IsNullOrWhiteSpace(DisableDate) ? "NULL," : "'" + Utils.ReplaceChars(DisableDate) + "',");
            sqlText += "DisableReasons=" + (string.IsNullOrWhiteSpace(DisableReasons) ? "NULL," : "'" + Utils.ReplaceChars(DisableReasons) + "',");
            sqlText += "DisableUser=" + (string.IsNullOrWhiteSpace(DisableUser) ? "NULL," : "'" + Utils.ReplaceChars(DisableUser) + "',");
            sqlText += "Notes=" + (string.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',");
            sqlText += "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
            // There is no trailing comma here, because the WHERE clause follows directly.
            sqlText += "Transacted=" + (string.IsNullOrWhiteSpace(Transacted) ? "NULL" : "'" + Utils.ReplaceChars(Transacted) + "'");
            // The match is on the ShortCode column, not RefID, so every row sharing that short
            // code receives the same values.
            sqlText += " WHERE ShortCode ='" + Utils.ReplaceChars(RefShortCode) + "'";
            return mDAL.ExecuteQuery(sqlText);
        }
    }
}
