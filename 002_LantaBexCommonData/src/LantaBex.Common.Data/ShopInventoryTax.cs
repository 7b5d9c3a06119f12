/*
 * Manages the tax codes linked to inventory items in Main.ShopInventoryTax, one row per item
 * system code and tax code pair, through the DAL with SQL built as text. Reads filter by the
 * item's system code directly or by its user code through a join to Main.ShopInventory. Updates
 * and deletes choose rows by item system code and, where given, tax code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    // Class object for ShopInventoryTax table
    public class ShopInventoryTax
    {
        public string RefID { get; set; }
        public string ItemSysCode { get; set; }
        public string TaxCode { get; set; }
        public ShopInventoryTax()
        {
        }

        /// <summary>
        /// getting all the records of the table
        /// </summary>
        public List<ShopInventoryTax> GetRecords(DAL mDAL, string itemUserCode)
        {
            // Filters by the item's user code alone.
            return GetRecords(mDAL, itemUserCode, null);
        }

        public List<ShopInventoryTax> GetRecords(DAL mDAL, string itemUserCode, string itemSysCode)
        {
            // The join is there so the user-code filter can test B.ItemUserCode; with both filters
            // blank, every tax row is returned. When itemUserCode is set, tax rows with no
            // matching inventory item drop out, because B.ItemUserCode is NULL for them.
            string _mysqlQuery = "SELECT A.RefID,A.ItemSysCode,A.TaxCode FROM Main.ShopInventoryTax A LEFT JOIN Main.ShopInventory B ON A.ItemSysCode=B.ItemSysCode WHERE A.RefID IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(itemSysCode))
            {
                _mysqlQuery += " AND A.ItemSysCode='" + Utils.ReplaceChars(itemSysCode) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(itemUserCode))
            {
                _mysqlQuery += " AND B.ItemUserCode='" + Utils.ReplaceChars(itemUserCode) + "'";
            }
            using (DataTable _mysqlDataTable = mDAL.GetRecordsAsDataTable(_mysqlQuery))
            {
                List<ShopInventoryTax> _mysqlGetRecords = new List<ShopInventoryTax>();
                foreach (DataRow _mysqlDataRow in _mysqlDataTable.Rows)
                {
                    ShopInventoryTax _mysqlGetRecord = new ShopInventoryTax();
                    _mysqlGetRecord.RefID = Convert.ToString(_mysqlDataRow["RefID"] == DBNull.Value ? "" : _mysqlDataRow["RefID"]);
                    _mysqlGetRecord.ItemSysCode = Convert.ToString(_mysqlDataRow["ItemSysCode"] == DBNull.Value ? "" : _mysqlDataRow["ItemSysCode"]);
                    _mysqlGetRecord.TaxCode = Convert.ToString(_mysqlDataRow["TaxCode"] == DBNull.Value ? "" : _mysqlDataRow["TaxCode"]);
                    _mysqlGetRecords.Add(_mysqlGetRecord);
                }
                return _mysqlGetRecords;
            }
        }


        /// <summary>
        /// Below function run's insert query
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // RefID is not written; only the item and tax codes are inserted, with blanks stored
            // as NULL.
            string _mysqlQuery = "INSERT INTO Main.ShopInventoryTax(ItemSysCode,TaxCode)VALUES(";
            _mysqlQuery += string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(TaxCode) ? "NULL)" : "'" + Utils.ReplaceChars(TaxCode) + "')";
            return mDAL.ExecuteQuery(_mysqlQuery);
        }
        /// <summary>
        /// Below function run's edit query
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string itemSysCode, string taxCode)
        {
            string _mysqlQuery = " UPDATE Main.ShopInventoryTax SET ";
            // A blank RefID yields RefID=RefID, which keeps the stored value. For the other two
            // columns a blank value means NULL.
            _mysqlQuery += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "RefID," : "'" + Utils.ReplaceChars(RefID) + "',");
            _mysqlQuery += "ItemSysCode=" + (string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "',");
            _mysqlQuery += "TaxCode=" + (string.IsNullOrWhiteSpace(TaxCode) ? "NULL" : "'" + Utils.ReplaceChars(TaxCode) + "'");
            // The arguments name the row as it is now, so the object's ItemSysCode and TaxCode can
            // replace them. For example, itemSysCode 'A' and taxCode 'T1' with TaxCode 'T2' on the
            // object moves that link from T1 to T2.
            _mysqlQuery += " WHERE ItemSysCode ='" + Utils.ReplaceChars(itemSysCode) + "' AND TaxCode ='" + Utils.ReplaceChars(taxCode) + "'";
            return mDAL.ExecuteQuery(_mysqlQuery);
        }
        /// <summary>
        /// Below function run's delete query
        /// </summary>
        public int Delete(DAL mDAL, string itemSysCode, string taxCode)
        {
            // Removes the links that match both the item and the tax code.
            return mDAL.ExecuteQuery("DELETE FROM Main.ShopInventoryTax WHERE ItemSysCode='" + Utils.ReplaceChars(itemSysCode) + "' AND TaxCode='" + Utils.ReplaceChars(taxCode) + "'");
        }
        public int Delete(DAL mDAL, string itemSysCode)
        {
            // Removes every tax link of the item, whatever its tax code.
            return mDAL.ExecuteQuery("DELETE FROM Main.ShopInventoryTax WHERE ItemSysCode='" + Utils.ReplaceChars(itemSysCode) + "'");
        }
    }
}
