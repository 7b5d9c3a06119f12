/*
 * Reads and writes rows of the ShopInventoryMovement table in the schema named by DBName, one
 * object per row. GetRecords builds a SELECT with optional equality filters and copies each
 * DataRow into a new object, turning database NULLs into empty strings or zero. SaveAsNew and
 * SaveAsEdit turn the current property values into an INSERT or an UPDATE. Each statement is built
 * as SQL text with values passed through Utils.ReplaceChars and run through the supplied DAL. The
 * object holds no connection state, so callers fill the properties before saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One instance mirrors one movement row: the two quantities and two prices are decimals that
    /// start at 0, and every other column, dates included, is held as a string.
    /// </summary>
    public class ShopInventoryMovement
    {
        #region[Session Variables]
        public string RefID { get; set; }
        public string ItemSysCode { get; set; }
        public string BranchCode { get; set; }
        public string DocDate { get; set; }
        public string TransDate { get; set; }
        public string PeriodCode { get; set; }
        public string AuditUser { get; set; }
        public string TransType { get; set; }
        public string DocNo { get; set; }
        public string Description { get; set; }
        public decimal QuantityIn { get; set; }
        public decimal QuantityOut { get; set; }
        public decimal CostPrice { get; set; }
        public decimal SellPrice { get; set; }


        #endregion[Session Variables]

        #region[Default constructors]
        public ShopInventoryMovement()
        {

        }
        #endregion[Default constructors]

        /// <summary>
        /// Returns the rows that match every non-blank filter; a blank or whitespace filter is left
        /// out, so passing all three blank returns every row with a non-null ItemSysCode. An empty
        /// list is returned when nothing matches.
        /// </summary>
        public List<ShopInventoryMovement> GetRecords(DAL mDAL, string DBName, string itemSysCode, string branchCode, string docNo)
        {
            // The fixed ItemSysCode IS NOT NULL condition gives the WHERE clause a first term, so
            // each optional filter below can be appended with a plain AND whether or not earlier
            // ones were added.
            string qry = @"SELECT RefID,ItemSysCode,BranchCode,DocDate,TransDate,PeriodCode,AuditUser,TransType,DocNo,Description,QuantityIn,QuantityOut,CostPrice,SellPrice FROM " + DBName + @".ShopInventoryMovement WHERE ItemSysCode IS NOT NULL ";
            // For example, itemSysCode "A1", blank branchCode and docNo "D9" add only the
            // ItemSysCode and DocNo conditions, each value passed through Utils.ReplaceChars and
            // wrapped in single quotes.
            if (!Utils.StringIsNullOrWhiteSpace(itemSysCode))
            {
                qry += " AND ItemSysCode='" + Utils.ReplaceChars(itemSysCode) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(branchCode))
            {
                qry += " AND BranchCode='" + Utils.ReplaceChars(branchCode) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(docNo))
            {
                qry += " AND DocNo='" + Utils.ReplaceChars(docNo) + "' ";
            }

            // The list holds only values copied out of the rows, so disposing the DataTable when
            // this block ends leaves the returned objects intact.
            using (var records = mDAL.GetRecordsAsDataTable(qry))
            {
                List<ShopInventoryMovement> mList = new List<ShopInventoryMovement>();
                foreach (DataRow row in records.Rows)
                {
                    ShopInventoryMovement mInfo = new ShopInventoryMovement();
                    // A database NULL is swapped for an empty string before conversion, so no
                    // string property is null after loading.
                    mInfo.RefID = Convert.ToString(row["RefID"] == DBNull.Value ? "" : row["RefID"]);
                    mInfo.ItemSysCode = Convert.ToString(row["ItemSysCode"] == DBNull.Value ? "" : row["ItemSysCode"]);
                    mInfo.BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]);
                    // Both date columns are routed through Utils.ConvertUserDateToMySQL as they
                    // are read; the other text columns are copied unchanged.
                    mInfo.DocDate = Utils.ConvertUserDateToMySQL(Convert.ToString(row["DocDate"] == DBNull.Value ? "" : row["DocDate"]));
                    mInfo.TransDate = Utils.ConvertUserDateToMySQL(Convert.ToString(row["TransDate"] == DBNull.Value ? "" : row["TransDate"]));
                    mInfo.PeriodCode = Convert.ToString(row["PeriodCode"] == DBNull.Value ? "" : row["PeriodCode"]);
                    mInfo.AuditUser = Convert.ToString(row["AuditUser"] == DBNull.Value ? "" : row["AuditUser"]);
                    mInfo.TransType = Convert.ToString(row["TransType"] == DBNull.Value ? "" : row["TransType"]);
                    mInfo.DocNo = Convert.ToString(row["DocNo"] == DBNull.Value ? "" : row["DocNo"]);
                    mInfo.Description = Convert.ToString(row["Description"] == DBNull.Value ? "" : row["Description"]);
                    // A NULL numeric column becomes the string "0", which Convert.ToDecimal turns
                    // into 0, so quantities and prices are never missing.
                    mInfo.QuantityIn = Convert.ToDecimal(row["QuantityIn"] == DBNull.Value ? "0" : row["QuantityIn"]);
                    mInfo.QuantityOut = Convert.ToDecimal(row["QuantityOut"] == DBNull.Value ? "0" : row["QuantityOut"]);
                    mInfo.CostPrice = Convert.ToDecimal(row["CostPrice"] == DBNull.Value ? "0" : row["CostPrice"]);
                    mInfo.SellPrice = Convert.ToDecimal(row["SellPrice"] == DBNull.Value ? "0" : row["SellPrice"]);
                    mList.Add(mInfo);
                }
                return mList;
            }
        }

        /// <summary>
        /// Inserts one row built from this object's properties and returns the result of
        /// mDAL.ExecuteQuery. The column list and the value list must stay in the same order, since
        /// values are matched to columns by position.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string qry = "INSERT INTO " + DBName + @".ShopInventoryMovement(RefID,ItemSysCode,BranchCode,DocDate,TransDate,PeriodCode,AuditUser,TransType,DocNo,Description,QuantityIn,QuantityOut,CostPrice,SellPrice)VALUES(";
            // A null, empty or whitespace string is written as SQL NULL rather than as an empty
            // quoted string.
            qry += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            qry += string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "',";
            qry += string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',";
            qry += string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',";
            qry += string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',";
            qry += string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',";
            qry += string.IsNullOrWhiteSpace(AuditUser) ? "NULL," : "'" + Utils.ReplaceChars(AuditUser) + "',";
            qry += string.IsNullOrWhiteSpace(TransType) ? "NULL," : "'" + Utils.ReplaceChars(TransType) + "',";
            qry += string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',";
            qry += string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',";
            // Decimal fields have no blank case, so they are always written as quoted values; a
            // quantity or price is never stored as NULL by this method.
            qry += "'" + Utils.ReplaceChars(QuantityIn) + "',";
            qry += "'" + Utils.ReplaceChars(QuantityOut) + "',";
            qry += "'" + Utils.ReplaceChars(CostPrice) + "',";
            // The last value closes the VALUES list with a parenthesis instead of a trailing
            // comma.
            qry += "'" + Utils.ReplaceChars(SellPrice) + "')";
            return mDAL.ExecuteQuery(qry);
        }
        /// <summary>
        /// Overwrites every column of the row whose RefID equals RefRefID with this object's
        /// values, using the same blank-to-NULL rule as SaveAsNew. The result of mDAL.ExecuteQuery
        /// is returned.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string RefRefID)
        {
            string qry = " UPDATE " + DBName + @".ShopInventoryMovement SET ";
            // RefID is set as well, so a row can be given a new key by putting the new value in
            // RefID and the old one in RefRefID; a blank RefID would set the key column to NULL.
            qry += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            qry += "ItemSysCode=" + (string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "',");
            qry += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            qry += "DocDate=" + (string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',");
            qry += "TransDate=" + (string.IsNullOrWhiteSpace(TransDate) ? "NULL," : "'" + Utils.ReplaceChars(TransDate) + "',");
            qry += "PeriodCode=" + (string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',");
            qry += "AuditUser=" + (string.IsNullOrWhiteSpace(AuditUser) ? "NULL," : "'" + Utils.ReplaceChars(AuditUser) + "',");
            qry += "TransType=" + (string.IsNullOrWhiteSpace(TransType) ? "NULL," : "'" + Utils.ReplaceChars(TransType) + "',");
            qry += "DocNo=" + (string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
            qry += "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
            qry += "QuantityIn='" + Utils.ReplaceChars(QuantityIn) + "',";
            qry += "QuantityOut='" + Utils.ReplaceChars(QuantityOut) + "',";
            qry += "CostPrice='" + Utils.ReplaceChars(CostPrice) + "',";
            // No trailing comma here, because the WHERE clause follows directly.
            qry += "SellPrice='" + Utils.ReplaceChars(SellPrice) + "'";
            qry += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";
            return mDAL.ExecuteQuery(qry);
        }

    }
}
