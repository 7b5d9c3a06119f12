/*
 * Maps rows of the Main.ShopInventory table to and from ShopInventory objects through the DAL,
 * building each SQL statement as text. The shorter GetRecords overloads fill unused filter slots
 * with null and forward to the nine-argument GetRecords. That method joins the item master to
 * stock balances summed from the ShopInventoryMovement table in the database named by
 * saccoSettings.LatestDB, optionally for one branch. SaveAsNew writes the current property values
 * as one new row. SaveAsEdit overwrites every column of the rows whose ItemUserCode matches a
 * given code. Blank strings become SQL NULL on write, and NULL reads back as an empty string or
 * zero, so a round trip does not tell the two apart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    // Class object for ShopInventory table
    public class ShopInventory
    {
        public string RefID { get; set; }
        /// <summary>
        /// Stored as the text 'Y' or 'N'. Reading maps 'Y' in any case to true and anything else,
        /// NULL included, to false; IsActive and IsSubItem follow the same rule.
        /// </summary>
        public bool Transacted { get; set; }
        public bool IsActive { get; set; }
        public string GroupName { get; set; }
        public string ItemSysCode { get; set; }
        public string ItemUserCode { get; set; }
        public string BarCode { get; set; }
        public string ItemName { get; set; }
        public string Description { get; set; }
        public string ManufacturerPartNo { get; set; }
        public string ItemType { get; set; }
        public bool IsSubItem { get; set; }
        public string ParentCode { get; set; }
        public decimal FIFOCost { get; set; }
        public decimal LIFOCost { get; set; }
        public decimal AverageCost { get; set; }
        public decimal SalesPrice { get; set; }
        public decimal ReOrderLevel { get; set; }
        /// <summary>
        /// GetRecords fills this from the summed movement balance, not from the table's
        /// QuantityOnHand column, while both save methods write it back to that column.
        /// </summary>
        public decimal QuantityOnHand { get; set; }
        public decimal TotalValue { get; set; }
        public decimal MinQTY { get; set; }
        public decimal MaxQTY { get; set; }
        public decimal QuantityOfChildsItemsPerSingleParentItem { get; set; }
        public string StockingUnits { get; set; }
        public string ClassCode { get; set; }
        public decimal OnSaleOrder { get; set; }
        public decimal OnPurchaseOrder { get; set; }
        public string SalesAccount { get; set; }
        public string AssetsAccount { get; set; }
        public string COGSAccount { get; set; }
        public ShopInventory()
        {
        }

        /// <summary>
        /// getting all the records of the table
        /// </summary>
        public List<ShopInventory> GetRecords(DAL mDAL, string itemCode, SaccoSettings saccoSettings)
        {
            // Filters on ItemUserCode only and, with no branch, sums stock movements over all
            // branches.
            return GetRecords(mDAL, itemCode, null, null, null, null, null, saccoSettings);
        }

        /// <summary>
        /// getting all the records of the table
        /// </summary>
        public List<ShopInventory> GetRecords(DAL mDAL, string itemCode, SaccoSettings saccoSettings, Branches Branch)
        {
            // Same item-code filter as above, but the balance counts only the given branch's
            // movements when it has a non-blank BranchCode.
            return GetRecords(mDAL, itemCode, null, null, null, null, null, saccoSettings, Branch);
        }


        /// <summary>
        /// getting all the records of the table
        /// </summary>
        public List<ShopInventory> GetRecordsByItemRefId(DAL mDAL, int? itemRefID, SaccoSettings saccoSettings)
        {
            // Filters on RefID only; a null itemRefID adds no condition, so every item is
            // returned.
            return GetRecords(mDAL, null, null, null, null, null, itemRefID, saccoSettings);
        }

        /// <summary>
        /// getting all the records of the table
        /// </summary>
        public List<ShopInventory> GetRecords(DAL mDAL, string itemType, string itemGroup, SaccoSettings saccoSettings)
        {
            // Here itemType comes before itemGroup, but the call passes them to the target's
            // itemGroup and itemType slots by meaning, not by position.
            return GetRecords(mDAL, null, itemGroup, itemType, null, null, null, saccoSettings);
        }

        /// <summary>
        /// getting all the records of the table
        /// </summary>
        public List<ShopInventory> GetRecords(DAL mDAL, string itemCode, string itemGroup, string itemType, string barCode, string itemSysCode, int? ItemRefID, SaccoSettings saccoSettings, Branches Branch = null)
        {
            // Builds one SELECT from the filters, runs it through mDAL and maps each row to a new
            // ShopInventory. Each blank string filter or null ItemRefID adds nothing, so passing
            // all nulls returns every item, ordered by ItemName. A Branch with a non-blank
            // BranchCode only narrows the movements summed into the balance; it does not filter
            // the item list.
            string _branchCode = string.Empty;
            if (Branch != null && !Utils.StringIsNullOrWhiteSpace(Branch.BranchCode))
            {
                // The branch condition is placed inside the movement subquery, so it limits which
                // movements are summed rather than which items are listed.
                _branchCode = " AND BranchCode='" + Utils.ReplaceChars(Branch.BranchCode) + "' ";
            }
            string _mysqlQuery = string.Empty;
            // The two queries differ only in the subquery's GROUP BY. With a branch it also groups
            // by BranchCode, which still yields one row per item because the filter leaves a
            // single branch.
            if (_branchCode != string.Empty)
            {
                // The LEFT JOIN keeps items that have no movements; their Balance comes back NULL
                // and is read as zero. Example: one item's movements of (in 10, out 3) and (in 5,
                // out 0) sum to a Balance of 12.
                _mysqlQuery = "SELECT A.RefID,A.Transacted,A.IsActive,A.GroupName,A.ItemSysCode,A.ItemUserCode,A.BarCode,A.ItemName,A.Description,A.ManufacturerPartNo,A.ItemType,A.IsSubItem,A.ParentCode,A.FIFOCost,A.LIFOCost,A.AverageCost,A.SalesPrice,A.ReOrderLevel,A.QuantityOnHand,A.TotalValue,A.MinQTY,A.MaxQTY,A.QuantityOfChildsItemsPerSingleParentItem,A.StockingUnits,A.ClassCode,A.OnSaleOrder,A.OnPurchaseOrder,A.SalesAccount,A.AssetsAccount,A.COGSAccount,B.Balance FROM Main.ShopInventory A LEFT JOIN (SELECT ItemSysCode,SUM(QuantityIn-QuantityOut) AS Balance FROM " + Utils.ReplaceChars(saccoSettings.LatestDB) + ".ShopInventoryMovement WHERE ItemSysCode IS NOT NULL " + _branchCode + " GROUP BY ItemSysCode,BranchCode) B ON A.ItemSysCode=B.ItemSysCode WHERE A.RefID IS NOT NULL ";
                _mysqlQuery += Utils.StringIsNullOrWhiteSpace(itemCode) ? "" : " AND A.ItemUserCode='" + Utils.ReplaceChars(itemCode) + "'";
                _mysqlQuery += Utils.StringIsNullOrWhiteSpace(itemGroup) ? "" : " AND A.GroupName='" + Utils.ReplaceChars(itemGroup) + "'";
                _mysqlQuery += Utils.StringIsNullOrWhiteSpace(itemType) ? "" : " AND A.ItemType='" + Utils.ReplaceChars(itemType) + "'";
                _mysqlQuery += Utils.StringIsNullOrWhiteSpace(itemSysCode) ? "" : " AND A.ItemSysCode='" + Utils.ReplaceChars(itemSysCode) + "'";
                // The value is the integer's digits in quotes, so 42 gives AND RefID='42'.
                _mysqlQuery += (!ItemRefID.HasValue) ? "" : " AND RefID='" + Utils.ReplaceChars(ItemRefID.ToString()) + "'";
                _mysqlQuery += " ORDER BY A.ItemName ";
            }
            else
            {
                // Here _branchCode is empty, so the subquery sums movements across every branch
                // and groups by item alone.
                _mysqlQuery = "SELECT A.RefID,A.Transacted,A.IsActive,A.GroupName,A.ItemSysCode,A.ItemUserCode,A.BarCode,A.ItemName,A.Description,A.ManufacturerPartNo,A.ItemType,A.IsSubItem,A.ParentCode,A.FIFOCost,A.LIFOCost,A.AverageCost,A.SalesPrice,A.ReOrderLevel,A.QuantityOnHand,A.TotalValue,A.MinQTY,A.MaxQTY,A.QuantityOfChildsItemsPerSingleParentItem,A.StockingUnits,A.ClassCode,A.OnSaleOrder,A.OnPurchaseOrder,A.SalesAccount,A.AssetsAccount,A.COGSAccount,B.Balance FROM Main.ShopInventory A LEFT JOIN (SELECT ItemSysCode,SUM(QuantityIn-QuantityOut) AS Balance FROM " + Utils.ReplaceChars(saccoSettings.LatestDB) + ".ShopInventoryMovement WHERE ItemSysCode IS NOT NULL " + _branchCode + " GROUP BY ItemSysCode) B ON A.ItemSysCode=B.ItemSysCode WHERE A.RefID IS NOT NULL ";
                _mysqlQuery += Utils.StringIsNullOrWhiteSpace(itemCode) ? "" : " AND A.ItemUserCode='" + Utils.ReplaceChars(itemCode) + "'";
                _mysqlQuery += Utils.StringIsNullOrWhiteSpace(itemGroup) ? "" : " AND A.GroupName='" + Utils.ReplaceChars(itemGroup) + "'";
                _mysqlQuery += Utils.StringIsNullOrWhiteSpace(itemType) ? "" : " AND A.ItemType='" + Utils.ReplaceChars(itemType) + "'";
                _mysqlQuery += Utils.StringIsNullOrWhiteSpace(itemSysCode) ? "" : " AND A.ItemSysCode='" + Utils.ReplaceChars(itemSysCode) + "'";
                _mysqlQuery += (!ItemRefID.HasValue) ? "" : " AND RefID='" + Utils.ReplaceChars(ItemRefID.ToString()) + "'";
                _mysqlQuery += " ORDER BY A.ItemName ";
            }
            // The DataTable is disposed when this block ends; the list and its objects are built
            // before that and stay valid for the caller.
            using (DataTable _mysqlDataTable = mDAL.GetRecordsAsDataTable(_mysqlQuery))
            {
                List<ShopInventory> _mysqlGetRecords = new List<ShopInventory>();
                foreach (DataRow _mysqlDataRow in _mysqlDataTable.Rows)
                {
                    ShopInventory _mysqlGetRecord = new ShopInventory();
                    // Each string column maps DBNull to an empty string, so objects returned here
                    // never hold null strings.
                    _mysqlGetRecord.RefID = Convert.ToString(_mysqlDataRow["RefID"] == DBNull.Value ? "" : _mysqlDataRow["RefID"]);
                    // Only 'Y', compared without case, gives true; 'N', NULL or any other text
                    // gives false.
                    _mysqlGetRecord.Transacted = Utils.EqualsIgnoreCase(Convert.ToString(_mysqlDataRow["Transacted"] == DBNull.Value ? "" : _mysqlDataRow["Transacted"]), "Y");
                    _mysqlGetRecord.IsActive = Utils.EqualsIgnoreCase(Convert.ToString(_mysqlDataRow["IsActive"] == DBNull.Value ? "" : _mysqlDataRow["IsActive"]), "Y");
                    _mysqlGetRecord.GroupName = Convert.ToString(_mysqlDataRow["GroupName"] == DBNull.Value ? "" : _mysqlDataRow["GroupName"]);
                    _mysqlGetRecord.ItemSysCode = Convert.ToString(_mysqlDataRow["ItemSysCode"] == DBNull.Value ? "" : _mysqlDataRow["ItemSysCode"]);
                    _mysqlGetRecord.ItemUserCode = Convert.ToString(_mysqlDataRow["ItemUserCode"] == DBNull.Value ? "" : _mysqlDataRow["ItemUserCode"]);
                    _mysqlGetRecord.BarCode = Convert.ToString(_mysqlDataRow["BarCode"] == DBNull.Value ? "" : _mysqlDataRow["BarCode"]);
                    _mysqlGetRecord.ItemName = Convert.ToString(_mysqlDataRow["ItemName"] == DBNull.Value ? "" : _mysqlDataRow["ItemName"]);
                    _mysqlGetRecord.Description = Convert.ToString(_mysqlDataRow["Description"] == DBNull.Value ? "" : _mysqlDataRow["Description"]);
                    _mysqlGetRecord.ManufacturerPartNo = Convert.ToString(_mysqlDataRow["ManufacturerPartNo"] == DBNull.Value ? "" : _mysqlDataRow["ManufacturerPartNo"]);
                    _mysqlGetRecord.ItemType = Convert.ToString(_mysqlDataRow["ItemType"] == DBNull.Value ? "" : _mysqlDataRow["ItemType"]);
                    _mysqlGetRecord.IsSubItem = Utils.EqualsIgnoreCase(Convert.ToString(_mysqlDataRow["IsSubItem"] == DBNull.Value ? "" : _mysqlDataRow["IsSubItem"]), "Y");
                    _mysqlGetRecord.ParentCode = Convert.ToString(_mysqlDataRow["ParentCode"] == DBNull.Value ? "" : _mysqlDataRow["ParentCode"]);
                    // Numeric columns map DBNull to the string "0", which Convert.ToDecimal turns
                    // into 0.
                    _mysqlGetRecord.FIFOCost = Convert.ToDecimal(_mysqlDataRow["FIFOCost"] == DBNull.Value ? "0" : _mysqlDataRow["FIFOCost"]);
                    _mysqlGetRecord.LIFOCost = Convert.ToDecimal(_mysqlDataRow["LIFOCost"] == DBNull.Value ? "0" : _mysqlDataRow["LIFOCost"]);
                    _mysqlGetRecord.AverageCost = Convert.ToDecimal(_mysqlDataRow["AverageCost"] == DBNull.Value ? "0" : _mysqlDataRow["AverageCost"]);
                    _mysqlGetRecord.SalesPrice = Convert.ToDecimal(_mysqlDataRow["SalesPrice"] == DBNull.Value ? "0" : _mysqlDataRow["SalesPrice"]);
                    _mysqlGetRecord.ReOrderLevel = Convert.ToDecimal(_mysqlDataRow["ReOrderLevel"] == DBNull.Value ? "0" : _mysqlDataRow["ReOrderLevel"]);
                    // Reads the joined Balance column rather than A.QuantityOnHand, which the
                    // query does not select.
                    _mysqlGetRecord.QuantityOnHand = Convert.ToDecimal(_mysqlDataRow["Balance"] == DBNull.Value ? "0" : _mysqlDataRow["Balance"]);
                    _mysqlGetRecord.TotalValue = Convert.ToDecimal(_mysqlDataRow["TotalValue"] == DBNull.Value ? "0" : _mysqlDataRow["TotalValue"]);
                    _mysqlGetRecord.MinQTY = Convert.ToDecimal(_mysqlDataRow["MinQTY"] == DBNull.Value ? "0" : _mysqlDataRow["MinQTY"]);
                    _mysqlGetRecord.MaxQTY = Convert.ToDecimal(_mysqlDataRow["MaxQTY"] == DBNull.Value ? "0" : _mysqlDataRow["MaxQTY"]);
                    _mysqlGetRecord.QuantityOfChildsItemsPerSingleParentItem = Convert.ToDecimal(_mysqlDataRow["QuantityOfChildsItemsPerSingleParentItem"] == DBNull.Value ? "0" : _mysqlDataRow["QuantityOfChildsItemsPerSingleParentItem"]);
                    _mysqlGetRecord.StockingUnits = Convert.ToString(_mysqlDataRow["StockingUnits"] == DBNull.Value ? "" : _mysqlDataRow["StockingUnits"]);
                    _mysqlGetRecord.ClassCode = Convert.ToString(_mysqlDataRow["ClassCode"] == DBNull.Value ? "" : _mysqlDataRow["ClassCode"]);
                    _mysqlGetRecord.OnSaleOrder = Convert.ToDecimal(_mysqlDataRow["OnSaleOrder"] == DBNull.Value ? "0" : _mysqlDataRow["OnSaleOrder"]);
                    _mysqlGetRecord.OnPurchaseOrder = Convert.ToDecimal(_mysqlDataRow["OnPurchaseOrder"] == DBNull.Value ? "0" : _mysqlDataRow["OnPurchaseOrder"]);
                    _mysqlGetRecord.SalesAccount = Convert.ToString(_mysqlDataRow["SalesAccount"] == DBNull.Value ? "" : _mysqlDataRow["SalesAccount"]);
                    _mysqlGetRecord.AssetsAccount = Convert.ToString(_mysqlDataRow["AssetsAccount"] == DBNull.Value ? "" : _mysqlDataRow["AssetsAccount"]);
                    _mysqlGetRecord.COGSAccount = Convert.ToString(_mysqlDataRow["COGSAccount"] == DBNull.Value ? "" : _mysqlDataRow["COGSAccount"]);
                    _mysqlGetRecords.Add(_mysqlGetRecord);
                }
                // Returns an empty list, not null, when no row matches.
                return _mysqlGetRecords;
            }
        }


        /// <summary>
        /// Below function run's insert query
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // The VALUES entries are appended in the same order as this column list, so any change
            // to one list must be matched in the other. The last entry closes the parenthesis.
            string _mysqlQuery = "INSERT INTO Main.ShopInventory(RefID,Transacted,IsActive,GroupName,ItemSysCode,ItemUserCode,BarCode,ItemName,Description,ManufacturerPartNo,ItemType,IsSubItem,ParentCode,FIFOCost,LIFOCost,AverageCost,SalesPrice,ReOrderLevel,QuantityOnHand,TotalValue,MinQTY,MaxQTY,QuantityOfChildsItemsPerSingleParentItem,StockingUnits,ClassCode,OnSaleOrder,OnPurchaseOrder,SalesAccount,AssetsAccount,COGSAccount)VALUES(";
            // Strings that are null, empty or only whitespace are written as NULL; any other
            // string is passed through Utils.ReplaceChars and quoted.
            _mysqlQuery += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            // Booleans are written as 'Y' or 'N', the form GetRecords reads back.
            _mysqlQuery += Transacted ? "'Y'," : "'N',";
            _mysqlQuery += IsActive ? "'Y'," : "'N',";
            _mysqlQuery += string.IsNullOrWhiteSpace(GroupName) ? "NULL," : "'" + Utils.ReplaceChars(GroupName) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(ItemUserCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemUserCode) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(BarCode) ? "NULL," : "'" + Utils.ReplaceChars(BarCode) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(ItemName) ? "NULL," : "'" + Utils.ReplaceChars(ItemName) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(ManufacturerPartNo) ? "NULL," : "'" + Utils.ReplaceChars(ManufacturerPartNo) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(ItemType) ? "NULL," : "'" + Utils.ReplaceChars(ItemType) + "',";
            _mysqlQuery += IsSubItem ? "'Y'," : "'N',";
            _mysqlQuery += string.IsNullOrWhiteSpace(ParentCode) ? "NULL," : "'" + Utils.ReplaceChars(ParentCode) + "',";
            // Decimals are written as quoted text from decimal.ToString().
            _mysqlQuery += "'" + FIFOCost.ToString() + "',";
            _mysqlQuery += "'" + LIFOCost.ToString() + "',";
            _mysqlQuery += "'" + AverageCost.ToString() + "',";
            _mysqlQuery += "'" + SalesPrice.ToString() + "',";
            _mysqlQuery += "'" + ReOrderLevel.ToString() + "',";
            // Writes the value held on the object, which after a GetRecords call is the movement
            // balance rather than the stored column.
            _mysqlQuery += "'" + QuantityOnHand.ToString() + "',";
            _mysqlQuery += "'" + TotalValue.ToString() + "',";
            _mysqlQuery += "'" + MinQTY.ToString() + "',";
            _mysqlQuery += "'" + MaxQTY.ToString() + "',";
            _mysqlQuery += "'" + QuantityOfChildsItemsPerSingleParentItem.ToString() + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(StockingUnits) ? "NULL," : "'" + Utils.ReplaceChars(StockingUnits) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            _mysqlQuery += "'" + OnSaleOrder.ToString() + "',";
            _mysqlQuery += "'" + OnPurchaseOrder.ToString() + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(SalesAccount) ? "NULL," : "'" + Utils.ReplaceChars(SalesAccount) + "',";
            _mysqlQuery += string.IsNullOrWhiteSpace(AssetsAccount) ? "NULL," : "'" + Utils.ReplaceChars(AssetsAccount) + "',";
            // The last value ends with ')' instead of ','.
            _mysqlQuery += string.IsNullOrWhiteSpace(COGSAccount) ? "NULL)" : "'" + Utils.ReplaceChars(COGSAccount) + "')";
            // Returns whatever mDAL.ExecuteQuery returns for the statement.
            return mDAL.ExecuteQuery(_mysqlQuery);
        }
        /// <summary>
        /// Below function run's edit query
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefItemUserCode)
        {
            // Overwrites every column, RefID and ItemUserCode included, on all rows whose
            // ItemUserCode equals RefItemUserCode. Passing the current code there and a new
            // ItemUserCode on the object changes the item's code in the same call. Blank strings
            // set their columns to NULL.
            string _mysqlQuery = " UPDATE Main.ShopInventory SET ";
            _mysqlQuery += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            _mysqlQuery += "Transacted=" + (Transacted ? "'Y'," : "'N',");
            _mysqlQuery += "IsActive=" + (IsActive ? "'Y'," : "'N',");
            _mysqlQuery += "GroupName=" + (string.IsNullOrWhiteSpace(GroupName) ? "NULL," : "'" + Utils.ReplaceChars(GroupName) + "',");
            _mysqlQuery += "ItemSysCode=" + (string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "',");
            _mysqlQuery += "ItemUserCode=" + (string.IsNullOrWhiteSpace(ItemUserCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemUserCode) + "',");
            _mysqlQuery += "BarCode=" + (string.IsNullOrWhiteSpace(BarCode) ? "NULL," : "'" + Utils.ReplaceChars(BarCode) + "',");
            _mysqlQuery += "ItemName=" + (string.IsNullOrWhiteSpace(ItemName) ? "NULL," : "'" + Utils.ReplaceChars(ItemName) + "',");
            _mysqlQuery += "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
            _mysqlQuery += "ManufacturerPartNo=" + (string.IsNullOrWhiteSpace(ManufacturerPartNo) ? "NULL," : "'" + Utils.ReplaceChars(ManufacturerPartNo) + "',");
            _mysqlQuery += "ItemType=" + (string.IsNullOrWhiteSpace(ItemType) ? "NULL," : "'" + Utils.ReplaceChars(ItemType) + "',");
            _mysqlQuery += "IsSubItem=" + (IsSubItem ? "'Y'," : "'N',");
            _mysqlQuery += "ParentCode=" + (string.IsNullOrWhiteSpace(ParentCode) ? "NULL," : "'" + Utils.ReplaceChars(ParentCode) + "',");
            // Numeric values are placed unquoted in the SET list.
            _mysqlQuery += "FIFOCost=" + FIFOCost.ToString() + ",";
            _mysqlQuery += "LIFOCost=" + LIFOCost.ToString() + ",";
            _mysqlQuery += "AverageCost=" + AverageCost.ToString() + ",";
            _mysqlQuery += "SalesPrice=" + SalesPrice.ToString() + ",";
            _mysqlQuery += "ReOrderLevel=" + ReOrderLevel.ToString() + ",";
            _mysqlQuery += "QuantityOnHand=" + QuantityOnHand.ToString() + ",";
            _mysqlQuery += "TotalValue=" + TotalValue.ToString() + ",";
            _mysqlQuery += "MinQTY=" + MinQTY.ToString() + ",";
            _mysqlQuery += "MaxQTY=" + MaxQTY.ToString() + ",";
            _mysqlQuery += "QuantityOfChildsItemsPerSingleParentItem=" + QuantityOfChildsItemsPerSingleParentItem.ToString() + ",";
            _mysqlQuery += "StockingUnits=" + (string.IsNullOrWhiteSpace(StockingUnits) ? "NULL," : "'" + Utils.ReplaceChars(StockingUnits) + "',");
            _mysqlQuery += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            _mysqlQuery += "OnSaleOrder=" + OnSaleOrder.ToString() + ",";
            _mysqlQuery += "OnPurchaseOrder=" + OnPurchaseOrder.ToString() + ",";
            _mysqlQuery += "SalesAccount=" + (string.IsNullOrWhiteSpace(SalesAccount) ? "NULL," : "'" + Utils.ReplaceChars(SalesAccount) + "',");
            _mysqlQuery += "AssetsAccount=" + (string.IsNullOrWhiteSpace(AssetsAccount) ? "NULL," : "'" + Utils.ReplaceChars(AssetsAccount) + "',");
            // The last assignment has no trailing comma because the WHERE clause follows.
            _mysqlQuery += "COGSAccount=" + (string.IsNullOrWhiteSpace(COGSAccount) ? "NULL" : "'" + Utils.ReplaceChars(COGSAccount) + "'");
            // If no row has this ItemUserCode, no row is changed.
            _mysqlQuery += " WHERE ItemUserCode ='" + Utils.ReplaceChars(RefItemUserCode) + "'";
            return mDAL.ExecuteQuery(_mysqlQuery);
        }
    }
}
