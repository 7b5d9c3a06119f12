/*
 * Reads and writes the per-line tax rows of shop transactions in a ShopTransactionsTaxDetails
 * table under the schema passed as DBName. GetRecords can filter by transaction, item and row
 * number. It joins Main.TaxParam for the tax name and Main.ShopInventory for the item's user code
 * and name. It sums TaxAmount either per row number or per tax code. SaveAsNew and SaveAsEdit
 * write a single tax row with its decimals in invariant-culture form; RefID and the joined names
 * are never written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class ShopTransactionsTaxDetails
    {
        public string RefID { get; private set; }
        public string SysTransNo { get; set; }
        public string ItemSysCode { get; set; }
        public String ItemUserCode { get; set; }
        public String ItemName { get; set; }
        public string TaxCode { get; set; }
        public decimal TaxPercentage { get; set; }
        public decimal Price { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal PriceLessTax { get; set; }
        public String TaxName { get; set; }
        /// <summary>
        /// Position of the line that this tax row belongs to. Together with SysTransNo and
        /// ItemSysCode, it links the row to a ShopTransactionsDetails line.
        /// </summary>
        public Int32 RowNo { get; set; }

        /// <summary>
        /// Each of sysTransNo, itemSysCode and rowNo is applied only when it is not blank.
        /// GroupByTaxType selects whether TaxAmount is summed per RowNo or per TaxCode.
        /// </summary>
        public List<ShopTransactionsTaxDetails> GetRecords(DAL mDAL, string DBName, string sysTransNo, string itemSysCode, string rowNo, Boolean GroupByTaxType)
        {
            // Only TaxAmount is aggregated. The other selected columns, such as Price and
            // PriceLessTax, are not totals over the group.
            string sSQLCmd = "SELECT A.RowNo,A.RefID,A.SysTransNo,A.ItemSysCode,A.TaxCode,A.TaxPercentage,A.Price,SUM(A.TaxAmount) AS TaxAmount,A.PriceLessTax,B.TaxName,C.ItemUserCode,C.ItemName FROM " + DBName + ".ShopTransactionsTaxDetails A LEFT JOIN Main.TaxParam B ON A.TaxCode=B.TaxCode LEFT JOIN Main.ShopInventory C ON A.ItemSysCode=C.ItemSysCode WHERE A.RefID IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(sysTransNo))
            {
                sSQLCmd = sSQLCmd + " AND A.SysTransNo='" + Utils.ReplaceChars(sysTransNo) + "'";
            }

            if (!Utils.StringIsNullOrWhiteSpace(itemSysCode))
            {
                sSQLCmd = sSQLCmd + " AND A.ItemSysCode='" + Utils.ReplaceChars(itemSysCode) + "'";
            }

            if (!Utils.StringIsNullOrWhiteSpace(rowNo))
            {
                // rowNo is a string and is compared as quoted text, for example A.RowNo='2'.
                sSQLCmd = sSQLCmd + " AND A.RowNo='" + Utils.ReplaceChars(rowNo) + "'";
            }

            if (!GroupByTaxType)
            {
                // Groups by RowNo alone. With a blank sysTransNo, the tax of lines that share a
                // RowNo in different transactions is summed together.
                sSQLCmd = sSQLCmd + " GROUP BY A.RowNo ";
            }
            else
            {
                // Gives per-tax-code totals. For example, two rows with the same TaxCode and
                // TaxAmount 1.60 and 0.40 give one record with TaxAmount 2.00.
                sSQLCmd = sSQLCmd + " GROUP BY A.TaxCode ";
            }

            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(sSQLCmd))
            {
                List<ShopTransactionsTaxDetails> DataRecords = new List<ShopTransactionsTaxDetails>();

                foreach(DataRow dr in dtbl.Rows)
                {
                    ShopTransactionsTaxDetails ClassItem = new ShopTransactionsTaxDetails();

                    ClassItem.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    ClassItem.SysTransNo = Convert.ToString(dr["SysTransNo"] == DBNull.Value ? "" : dr["SysTransNo"]);
                    ClassItem.ItemSysCode = Convert.ToString(dr["ItemSysCode"] == DBNull.Value ? "" : dr["ItemSysCode"]);
                    ClassItem.ItemUserCode = Convert.ToString(dr["ItemUserCode"] == DBNull.Value ? "" : dr["ItemUserCode"]);
                    ClassItem.TaxCode = Convert.ToString(dr["TaxCode"] == DBNull.Value ? "" : dr["TaxCode"]);
                    ClassItem.TaxPercentage = Convert.ToDecimal(dr["TaxPercentage"] == DBNull.Value ? "0" : dr["TaxPercentage"]);
                    ClassItem.Price = Convert.ToDecimal(dr["Price"] == DBNull.Value ? "0" : dr["Price"]);
                    // Holds the summed TaxAmount of the group, or 0 when the sum is null.
                    ClassItem.TaxAmount = Convert.ToDecimal(dr["TaxAmount"] == DBNull.Value ? "0" : dr["TaxAmount"]);
                    ClassItem.PriceLessTax = Convert.ToDecimal(dr["PriceLessTax"] == DBNull.Value ? "0" : dr["PriceLessTax"]);
                    ClassItem.TaxName = Convert.ToString(dr["TaxName"] == DBNull.Value ? "" : dr["TaxName"]);
                    ClassItem.ItemName = Convert.ToString(dr["ItemName"] == DBNull.Value ? "" : dr["ItemName"]);
                    ClassItem.RowNo = Convert.ToInt32(dr["RowNo"] == DBNull.Value ? "0" : dr["RowNo"]);

                    DataRecords.Add(ClassItem);
                }

                return DataRecords;
            }
        }

        public Int32 SaveAsNew(DAL mDAL,string DBName)
        {
            string sSQLCmd = "INSERT INTO "+DBName+".ShopTransactionsTaxDetails(RowNo,SysTransNo,ItemSysCode,TaxCode,TaxPercentage,Price,TaxAmount,PriceLessTax)VALUES(";

            // RowNo is written unquoted as an integer. RefID is not in the column list, so the
            // insert supplies no value for it.
            sSQLCmd = sSQLCmd + RowNo.ToString() + ",";
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(TaxCode) ? "NULL," : "'" + Utils.ReplaceChars(TaxCode) + "'" + ",");
            // InvariantCulture always uses '.' as the separator. For example, a TaxPercentage of
            // 0.5 is written as '0.5' on any machine.
            sSQLCmd = sSQLCmd + "'" + TaxPercentage.ToString(CultureInfo.InvariantCulture) + "'" + ",";
            sSQLCmd = sSQLCmd + "'" + Price.ToString(CultureInfo.InvariantCulture) + "'" + ",";
            sSQLCmd = sSQLCmd + "'" + TaxAmount.ToString(CultureInfo.InvariantCulture) + "'" + ",";
            sSQLCmd = sSQLCmd + "'" + PriceLessTax.ToString(CultureInfo.InvariantCulture) + "'" + ")";

            return mDAL.ExecuteQuery(sSQLCmd);
        }

        /// <summary>
        /// Overwrites every tax column of the row whose RefID equals RefRefID. Blank string
        /// properties become NULL.
        /// </summary>
        public Int32 SaveAsEdit(DAL mDAL,string DBName,string RefRefID)
        {
            string sSQLCmd = " UPDATE "+DBName+".ShopTransactionsTaxDetails SET ";

            sSQLCmd = sSQLCmd + "RowNo=" + RowNo.ToString() + ",";
            sSQLCmd = sSQLCmd + "SysTransNo=" + (string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "'" + ",");
            sSQLCmd = sSQLCmd + "ItemSysCode=" + (string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'" + Utils.ReplaceChars(ItemSysCode) + "'" + ",");
            sSQLCmd = sSQLCmd + "TaxCode=" + (string.IsNullOrWhiteSpace(TaxCode) ? "NULL," : "'" + Utils.ReplaceChars(TaxCode) + "'" + ",");
            sSQLCmd = sSQLCmd + "TaxPercentage='" + TaxPercentage.ToString(CultureInfo.InvariantCulture) + "',";
            sSQLCmd = sSQLCmd + "Price='" + Price.ToString(CultureInfo.InvariantCulture) + "',";
            sSQLCmd = sSQLCmd + "TaxAmount='" + TaxAmount.ToString(CultureInfo.InvariantCulture) + "',";
            // PriceLessTax is the last SET item, so no comma comes before the WHERE clause.
            sSQLCmd = sSQLCmd + "PriceLessTax='" + PriceLessTax.ToString(CultureInfo.InvariantCulture) + "'";
            sSQLCmd = sSQLCmd + " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";

            return mDAL.ExecuteQuery(sSQLCmd);
        }
    }
}
