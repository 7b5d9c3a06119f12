/*
 * Reads and writes the line items of shop transactions in a ShopTransactionsDetails table under
 * the schema passed as DBName. GetRecords joins each line to Main.ShopInventory for the item's
 * user code and name. It also joins the same schema's ShopTransactionsTaxDetails to sum the tax on
 * that line, then computes LineTotal in memory. SaveAsNew and SaveAsEdit write only the line's own
 * columns; RefID, the joined names, TaxCharged and LineTotal are never written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
using System.ComponentModel.DataAnnotations.Schema;

namespace LantaBex.Common.Data
{
    public class ShopTransactionsDetails
    {
        /// <summary>
        /// Has a private setter, so only GetRecords fills it. It is the column that SaveAsEdit
        /// matches against its RefRefID argument.
        /// </summary>
        public string RefID { get; private set; }
        public string SysTransNo { get; set; }
        public string ItemSysCode { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal ItemDiscount { get; set; }
        public decimal PercentageDiscount { get; set; }
        public String ItemUserCode { get; set; }
        public String ItemName { get; set; }
        public decimal TaxCharged { get; set; }
        /// <summary>
        /// Set in GetRecords as Quantity times Price. Neither discount field nor TaxCharged is part
        /// of it.
        /// </summary>
        public decimal LineTotal { get; private set; }
        [NotMapped]
        public decimal DummyItem
        {
            get;
            private set;
        }        
        /// <summary>
        /// Position of the line within its transaction. It is also one of the three keys that join
        /// this line to its tax rows.
        /// </summary>
        public Int32 RowNo { get; set; }

        /// <summary>
        /// A blank sysTransNo adds no filter, so the lines of every transaction in the schema are
        /// returned.
        /// </summary>
        public List<ShopTransactionsDetails> GetRecords(DAL mDAL, string DBName, string sysTransNo)
        {
            // Rows without a RefID are excluded. The tax join matches SysTransNo, ItemSysCode and
            // RowNo together, so tax rows attach to one specific line even when the same item
            // appears twice in a transaction.
            string sSQLCmd = "SELECT A.RowNo,A.RefID,A.SysTransNo,A.ItemSysCode,A.Description,A.Quantity,A.Price,A.ItemDiscount,A.PercentageDiscount,B.ItemUserCode,B.ItemName,SUM(C.TaxAmount) AS TaxCharged FROM " + DBName + ".ShopTransactionsDetails A LEFT JOIN Main.ShopInventory B ON A.ItemSysCode=B.ItemSysCode LEFT JOIN " + DBName + ".ShopTransactionsTaxDetails C  ON A.SysTransNo=C.SysTransNo AND A.ItemSysCode=C.ItemSysCode AND A.RowNo=C.RowNo WHERE A.RefID IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(sysTransNo))
            {
                sSQLCmd = sSQLCmd + " AND A.SysTransNo='" + Utils.ReplaceChars(sysTransNo) + "'";
            }

            // Grouping by transaction and row collapses the tax rows joined to a line into one
            // record, with TaxCharged as their sum. The ORDER BY returns lines in RowNo order.
            sSQLCmd = sSQLCmd + " GROUP BY A.SysTransNo,A.RowNo ORDER BY A.RowNo ";            
            
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(sSQLCmd))
            {
                List<ShopTransactionsDetails> DataRecords = new List<ShopTransactionsDetails>();

                foreach(DataRow dr in dtbl.Rows)
                {
                    ShopTransactionsDetails ClassItem = new ShopTransactionsDetails();

                    ClassItem.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    ClassItem.SysTransNo = Convert.ToString(dr["SysTransNo"] == DBNull.Value ? "" : dr["SysTransNo"]);
                    ClassItem.ItemSysCode = Convert.ToString(dr["ItemSysCode"] == DBNull.Value ? "" : dr["ItemSysCode"]);
                    ClassItem.Description = Convert.ToString(dr["Description"] == DBNull.Value ? "" : dr["Description"]);
                    ClassItem.Quantity = Convert.ToDecimal(dr["Quantity"] == DBNull.Value ? "0" : dr["Quantity"]);
                    ClassItem.Price = Convert.ToDecimal(dr["Price"] == DBNull.Value ? "0" : dr["Price"]);
                    ClassItem.ItemDiscount = Convert.ToDecimal(dr["ItemDiscount"] == DBNull.Value ? "0" : dr["ItemDiscount"]);
                    ClassItem.PercentageDiscount = Convert.ToDecimal(dr["PercentageDiscount"] == DBNull.Value ? "0" : dr["PercentageDiscount"]);
                    ClassItem.ItemUserCode = Convert.ToString(dr["ItemUserCode"] == DBNull.Value ? "" : dr["ItemUserCode"]);
                    ClassItem.ItemName = Convert.ToString(dr["ItemName"] == DBNull.Value ? "" : dr["ItemName"]);
                    // A line with no matching tax rows gets a NULL sum from the LEFT JOIN, and
                    // that becomes 0 here.
                    ClassItem.TaxCharged = Convert.ToDecimal(dr["TaxCharged"] == DBNull.Value ? "0" : dr["TaxCharged"]);                
                    ClassItem.RowNo = Convert.ToInt32(dr["RowNo"] == DBNull.Value ? "0" : dr["RowNo"]);

                    // Example: Quantity 3 and Price 2.50 give a LineTotal of 7.50, whatever
                    // ItemDiscount or PercentageDiscount hold.
                    ClassItem.LineTotal = ClassItem.Quantity * ClassItem.Price;

                    DataRecords.Add(ClassItem);
                }

                return DataRecords;
            }
        }
                
        public Int32 SaveAsNew(DAL mDAL,string DBName)
        {
            // RefID is not in the column list, so the insert supplies no value for it.
            string sSQLCmd = "INSERT INTO "+DBName+".ShopTransactionsDetails(RowNo,SysTransNo,ItemSysCode,Description,Quantity,Price,ItemDiscount,PercentageDiscount)VALUES(";

            // RowNo is written unquoted as an integer. The decimal fields below are written inside
            // single quotes.
            sSQLCmd = sSQLCmd + RowNo.ToString() + ",";
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "'" + ",");
            sSQLCmd = sSQLCmd + "'" + Quantity.ToString() + "'" + ",";
            sSQLCmd = sSQLCmd + "'" + Price.ToString() + "'" + ",";
            sSQLCmd = sSQLCmd + "'" + ItemDiscount.ToString() + "'" + ",";
            sSQLCmd = sSQLCmd + "'" + PercentageDiscount.ToString() + "'"  + ")";

            return mDAL.ExecuteQuery(sSQLCmd);
        }

        /// <summary>
        /// Rewrites all eight line columns of the row whose RefID equals RefRefID. Blank string
        /// properties become NULL.
        /// </summary>
        public Int32 SaveAsEdit(DAL mDAL,string DBName,string RefRefID)
        {
            string sSQLCmd = " UPDATE "+DBName+".ShopTransactionsDetails SET ";

            sSQLCmd = sSQLCmd + "RowNo=" + RowNo.ToString() + ",";
            sSQLCmd = sSQLCmd + "SysTransNo=" + (string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "'" + ",");
            sSQLCmd = sSQLCmd + "ItemSysCode=" + (string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "'" + ",");
            sSQLCmd = sSQLCmd + "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "'" + ",");
            sSQLCmd = sSQLCmd + "Quantity='" + Quantity.ToString() + "',";
            sSQLCmd = sSQLCmd + "Price='" + Price.ToString() + "',";
            sSQLCmd = sSQLCmd + "ItemDiscount='" + ItemDiscount.ToString() + "',";
            // PercentageDiscount is the last SET item, so no comma comes before the WHERE clause.
            sSQLCmd = sSQLCmd + "PercentageDiscount='" + PercentageDiscount.ToString() + "'";

            sSQLCmd = sSQLCmd + " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";

            return mDAL.ExecuteQuery(sSQLCmd);
        }
    }
}
