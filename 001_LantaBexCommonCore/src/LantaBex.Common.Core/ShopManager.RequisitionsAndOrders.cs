/*
 * Records two kinds of shop document, a stock requisition and a purchase order. Each is stored as
 * one ShopTransactions header row plus one ShopTransactionsDetails row per requested item, all
 * tagged with a newly generated system transaction number that the method returns. Both methods
 * refuse to run unless the data access layer already holds an open SQL transaction, so their
 * several inserts can be committed or rolled back together. The header is saved first, with totals
 * summed from the items' LineTotal. Every item is then checked against inventory and the shop's
 * costing method, and detail rows are written only after every item has passed.
 */
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace LantaBex.Common.Core
{
    public partial class ShopManager
    {
        /// <summary>
        /// Posts a stock requisition and returns its system transaction number. TransDate is a
        /// user-format date converted for PostDate and RefDate, while the header's TransDate and
        /// TransTime come from serverDateTime. An empty item list still saves a header with zero
        /// totals and no detail rows.
        /// </summary>
        public string PostStockRequisition(SaccoSettings saccoSetting, ShopSettings shopSettings, ServerDateTime serverDateTime, string UserName, string BranchCode, string TransDate, string DocDate, string PostPeriod, string DBName, List<ShopTransactionItems> shopTransactionItems)
        {
            // This check is the precondition for treating the header and detail inserts as one
            // unit; the caller owns the transaction and decides whether it commits or rolls back.
            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            // Generate System Tran No For Documents
            string Sys_TranNo = GenerateShopSysTranNo(this._saccoSettings.LatestDB, ShopTransactionTypes.STOCK_REQUISITION);
            string PostDate_mysql = Utils.ConvertUserDateToMySQL(TransDate);
            // Net and total amounts are the sum of each item's LineTotal as supplied by the
            // caller, not recomputed from Price times Quantity, so the header total depends on
            // LineTotal matching the lines.
            decimal stockRequisitionNetAmount = shopTransactionItems.Sum(stock => stock.LineTotal);

            // Details are buffered here so that none are saved until every item has been
            // validated.
            List<ShopTransactionsDetails> shopTransactionsDetailsList = new List<ShopTransactionsDetails>();

            // Post Stock Requisitions

            new ShopTransactions()
            {
                // The header is inserted before the items are checked, so if a later item throws,
                // this row is already part of the transaction and only the caller's rollback
                // removes it.
                ApproveUser = UserName,
                BillNo = "",
                BranchCode = BranchCode,
                CaptureUser = UserName,
                CustomerCode = "",
                Description = ShopTransactionTypes.STOCK_REQUISITION,
                DestinationBranchCode = "",
                DiscountAllowed = decimal.Zero,
                DiscountReceived = decimal.Zero,
                DocNo = Sys_TranNo,
                DocStatus = "Posted",
                InvoiceNo = "",
                NetAmount = stockRequisitionNetAmount,
                PeriodCode = PostPeriod,
                PostDate = PostDate_mysql,
                Posted = "Y",
                PostUser = UserName,
                PurchaseOrderNo = "",
                RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat,
                ReceiptNo = "",
                RefDate = PostDate_mysql,
                SalesOrderNo = "",
                SalesPerson = "",
                SourceBranchCode = BranchCode,
                SupplierCode = "",
                SysTransNo = Sys_TranNo,
                TotalTax = decimal.Zero,
                TransactionType = ShopTransactionTypes.STOCK_REQUISITION,
                TransDate = serverDateTime.DateInMySQLFormat,
                TransTime = serverDateTime.TimeInMySQLFormat,
                TransTotalAmount = stockRequisitionNetAmount,
                UnclearedBalance = decimal.Zero
            }.SaveAsNew(_mDAL, saccoSetting.LatestDB);


            // Post StockRequisition Items
            foreach (var shopInvoiceItem in shopTransactionItems)
            {
                // Blank or whitespace item codes are rejected before any inventory lookup.
                if (Utils.StringIsNullOrWhiteSpace(shopInvoiceItem.ItemCode))
                {
                    throw new LantaBexException("Invalid Item Code");
                }

                // SingleOrDefault yields null when no inventory record matches, which is handled
                // below, and throws if more than one record matches the code.
                ShopInventory shopInventory = new ShopInventory().GetRecords(_mDAL, shopInvoiceItem.ItemCode, saccoSetting).SingleOrDefault();

                // Must Not be Null
                if (shopInventory == null)
                {
                    throw new LantaBexException("Invalid Item Code");
                }

                // Compute Item Cost for the quantity requested

                decimal ItemCostForSale = decimal.Zero;
                // The unit cost is picked by the shop's SaleMethod, compared without regard to
                // case: FIFO, LIFO or AVERAGE selects the matching inventory cost, and any other
                // value aborts the posting.
                if (Utils.EqualsIgnoreCase(shopSettings.SaleMethod, "FIFO"))
                {
                    ItemCostForSale = shopInventory.FIFOCost;
                }
                else if (Utils.EqualsIgnoreCase(shopSettings.SaleMethod, "LIFO"))
                {
                    ItemCostForSale = shopInventory.LIFOCost;
                }
                else if (Utils.EqualsIgnoreCase(shopSettings.SaleMethod, "AVERAGE"))
                {
                    ItemCostForSale = shopInventory.AverageCost;
                }
                else
                {
                    throw new LantaBexException("Invalid Item Cost Method for " + shopInvoiceItem.ItemCode + " " + shopInvoiceItem.ItemName);
                }

                // Zero or negative quantities are rejected, so the sign checks below depend only
                // on the unit cost and the price.
                if (shopInvoiceItem.Quantity <= decimal.Zero)
                {
                    throw new LantaBexException("Invalid Quantity for " + shopInvoiceItem.ItemName);
                }

                decimal lineSaleAmout = decimal.Zero;

                // Example: quantity 3 at an average cost of 25 and a price of 40 gives lineCost 75
                // and lineSaleAmout 120; both values serve only the negative checks below and are
                // not stored.
                decimal lineCost = ItemCostForSale * shopInvoiceItem.Quantity;
                lineSaleAmout = shopInvoiceItem.Price * shopInvoiceItem.Quantity;

                if (lineCost < decimal.Zero)
                {
                    throw new LantaBexException("Invalid Line Cost for " + shopInvoiceItem.ItemName);
                }

                if (lineSaleAmout < decimal.Zero)
                {
                    throw new LantaBexException("Invalid Line Sale value for " + shopInvoiceItem.ItemName);
                }

                // Only ItemSysCode comes from inventory and links the detail row to the stock
                // item; price and quantity are copied from the caller's item, and RowNo keeps the
                // caller's line order.
                shopTransactionsDetailsList.Add(new ShopTransactionsDetails()
                {
                    Description = ShopTransactionTypes.STOCK_REQUISITION,
                    ItemDiscount = decimal.Zero,
                    ItemSysCode = shopInventory.ItemSysCode,
                    PercentageDiscount = decimal.Zero,
                    Price = shopInvoiceItem.Price,
                    Quantity = shopInvoiceItem.Quantity,
                    SysTransNo = Sys_TranNo,
                    RowNo = shopInvoiceItem.RowNo
                });
            }

            // Reached only when every item passed validation; each buffered detail row is inserted
            // with the same SysTransNo as the header.
            foreach (ShopTransactionsDetails shopTransactionsDetails in shopTransactionsDetailsList)
            {
                shopTransactionsDetails.SaveAsNew(_mDAL, saccoSetting.LatestDB);
            }

            // The generated number is the document key the caller uses to find the header and its
            // details.
            return Sys_TranNo;
        }

        /// <summary>
        /// Posts a purchase order for the given supplier and returns its system transaction number.
        /// It follows the same validation and save order as PostStockRequisition; the differences
        /// are the PURCHASE_ORDER type and number sequence, and the supplier code on the header.
        /// </summary>
        public string PostPurchaseOrder(ShopSuppliers supplier, SaccoSettings saccoSetting, ShopSettings shopSettings, ServerDateTime serverDateTime, string UserName, string BranchCode, string TransDate, string DocDate, string PostPeriod, string DBName, List<ShopTransactionItems> shopTransactionItems)
        {
            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            // Generate System Tran No For Documents
            string Sys_TranNo = GenerateShopSysTranNo(this._saccoSettings.LatestDB, ShopTransactionTypes.PURCHASE_ORDER);
            string PostDate_mysql = Utils.ConvertUserDateToMySQL(TransDate);
            // As with requisitions, the header amount is the sum of the caller's LineTotal values;
            // the variable name is shared with the requisition method but here it holds the order
            // total.
            decimal stockRequisitionNetAmount = shopTransactionItems.Sum(stock => stock.LineTotal);

            List<ShopTransactionsDetails> shopTransactionsDetailsList = new List<ShopTransactionsDetails>();

            // Post Purchase Order

            new ShopTransactions()
            {
                // supplier must be non-null, since its SupplierCode is read for this header, which
                // is saved before any item is checked.
                ApproveUser = UserName,
                BillNo = "",
                BranchCode = BranchCode,
                CaptureUser = UserName,
                CustomerCode = "",
                Description = ShopTransactionTypes.PURCHASE_ORDER,
                DestinationBranchCode = "",
                DiscountAllowed = decimal.Zero,
                DiscountReceived = decimal.Zero,
                DocNo = Sys_TranNo,
                DocStatus = "Posted",
                InvoiceNo = "",
                NetAmount = stockRequisitionNetAmount,
                PeriodCode = PostPeriod,
                PostDate = PostDate_mysql,
                Posted = "Y",
                PostUser = UserName,
                PurchaseOrderNo = "",
                RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat,
                ReceiptNo = "",
                RefDate = PostDate_mysql,
                SalesOrderNo = "",
                SalesPerson = "",
                SourceBranchCode = BranchCode,
                SupplierCode = supplier.SupplierCode,
                SysTransNo = Sys_TranNo,
                TotalTax = decimal.Zero,
                TransactionType = ShopTransactionTypes.PURCHASE_ORDER,
                TransDate = serverDateTime.DateInMySQLFormat,
                TransTime = serverDateTime.TimeInMySQLFormat,
                TransTotalAmount = stockRequisitionNetAmount,
                UnclearedBalance = decimal.Zero
            }.SaveAsNew(_mDAL, saccoSetting.LatestDB);


            // Post Purchase Order Items
            foreach (var shopInvoiceItem in shopTransactionItems)
            {
                if (Utils.StringIsNullOrWhiteSpace(shopInvoiceItem.ItemCode))
                {
                    throw new LantaBexException("Invalid Item Code");
                }

                // Each ordered item must already exist as exactly one inventory record, so an
                // order cannot introduce a new item code.
                ShopInventory shopInventory = new ShopInventory().GetRecords(_mDAL, shopInvoiceItem.ItemCode, saccoSetting).SingleOrDefault();

                // Must Not be Null
                if (shopInventory == null)
                {
                    throw new LantaBexException("Invalid Item Code");
                }

                // Compute Item Cost for the quantity ordered

                decimal ItemCostForSale = decimal.Zero;
                // Although this is a purchase, the unit cost still comes from the shop's sale
                // costing method, and an unrecognised method rejects the whole order.
                if (Utils.EqualsIgnoreCase(shopSettings.SaleMethod, "FIFO"))
                {
                    ItemCostForSale = shopInventory.FIFOCost;
                }
                else if (Utils.EqualsIgnoreCase(shopSettings.SaleMethod, "LIFO"))
                {
                    ItemCostForSale = shopInventory.LIFOCost;
                }
                else if (Utils.EqualsIgnoreCase(shopSettings.SaleMethod, "AVERAGE"))
                {
                    ItemCostForSale = shopInventory.AverageCost;
                }
                else
                {
                    throw new LantaBexException("Invalid Item Cost Method for " + shopInvoiceItem.ItemCode + " " + shopInvoiceItem.ItemName);
                }

                if (shopInvoiceItem.Quantity <= decimal.Zero)
                {
                    throw new LantaBexException("Invalid Quantity for " + shopInvoiceItem.ItemName);
                }

                decimal lineSaleAmout = decimal.Zero;

                // Cost and sale amounts are computed for validation only; with quantity already
                // positive, a negative result can only come from a negative inventory cost or a
                // negative price.
                decimal lineCost = ItemCostForSale * shopInvoiceItem.Quantity;
                lineSaleAmout = shopInvoiceItem.Price * shopInvoiceItem.Quantity;

                if (lineCost < decimal.Zero)
                {
                    throw new LantaBexException("Invalid Line Cost for " + shopInvoiceItem.ItemName);
                }

                if (lineSaleAmout < decimal.Zero)
                {
                    throw new LantaBexException("Invalid Line Sale value for " + shopInvoiceItem.ItemName);
                }

                shopTransactionsDetailsList.Add(new ShopTransactionsDetails()
                {
                    Description = ShopTransactionTypes.PURCHASE_ORDER,
                    ItemDiscount = decimal.Zero,
                    ItemSysCode = shopInventory.ItemSysCode,
                    PercentageDiscount = decimal.Zero,
                    Price = shopInvoiceItem.Price,
                    Quantity = shopInvoiceItem.Quantity,
                    SysTransNo = Sys_TranNo,
                    RowNo = shopInvoiceItem.RowNo
                });
            }

            // Detail rows are inserted only after the loop has validated all ordered items, all
            // sharing the header's SysTransNo.
            foreach (ShopTransactionsDetails shopTransactionsDetails in shopTransactionsDetailsList)
            {
                shopTransactionsDetails.SaveAsNew(_mDAL, saccoSetting.LatestDB);
            }

            // The caller receives the purchase order's system transaction number to reference the
            // posted document.
            return Sys_TranNo;
        }
    }
}
