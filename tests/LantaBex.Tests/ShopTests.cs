/*
 * Exercises ShopManager against the shared test database, building on AccountingTests' chart.
 * OpenWithShop adds the shop's accounts, presets, items, supplier and customer only once, so every
 * test reuses them. Tests read balances and quantities first and assert changes relative to them,
 * not absolute values. Posting calls are wrapped in explicit BeginTrans/CommitTrans. Expected
 * failures are checked by their exact LantaBexException message and then rolled back, so a
 * rejected call leaves nothing behind for the next step. Buy is the shared purchase helper that
 * returns the new transaction number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    /// <summary>
    /// The SACCO's shop through ShopManager: stock bought, moved, adjusted and counted; invoices paid and received; Dr/Cr
    /// notes, reversals and the dairy deductions.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Cached once so that every query and posting call in this class names the same year
        /// database.
        /// </summary>
        private static readonly string YearDB = TestDatabase.YearDB;
        /// <summary>
        /// Static, so it is shared by all tests in the class; it is set once the shop data has been
        /// created or found.
        /// </summary>
        private static bool shopMade;
        /// <summary>
        /// The average-cost sale method, passed to every ShopManager posting call.
        /// </summary>
        private static readonly ShopSettings Settings = new ShopSettings { SaleMethod = "AVERAGE" };

        /// <summary>
        /// The shop's stock, payables, receivables, sales, cost, adjustment and dairy accounts and the preset names that point
        /// at them; maize flour, sugar and half-kilo sugar packed from it; Unga Millers (supplier) and Mama Mboga (customer).
        /// </summary>
        private static DAL OpenWithShop()
        {
            DAL dal = AccountingTests.OpenWithChart();
            Accounting ledger = AccountingTests.Ledger(dal);
            // Either the flag or an existing 170-00000 account means the shop data is already
            // there, for example from an earlier run against the same database. The flag is
            // short-circuited first, so later calls skip the query.
            if (shopMade || ledger.AccountExists("170-00000", "BOSA", false))
            {
                shopMade = true;
                return dal;
            }
            // The parent 170-00000 is created before its two children, which name it as their
            // parent. All accounts commit together.
            dal.BeginTrans();
            ledger.CreateAccount("BOSA", "100-00000", "170-00000", "shop stock", "", "NO", "YES", "", "tester");
            foreach (string[] account in new[] { new[] { "170-00000", "170-00001", "maize flour stock" }, new[] { "170-00000", "170-00002", "sugar stock" }, new[] { "100-00000", "180-00001", "shop receivables" },
                new[] { "200-00000", "260-00001", "shop payables" }, new[] { "200-00000", "260-00002", "shop purchases clearing" }, new[] { "200-00000", "260-00003", "unga millers prepayments" },
                new[] { "200-00000", "260-00004", "dairy deductions control" }, new[] { "300-00000", "310-00051", "shop sales" }, new[] { "400-00000", "410-00051", "stock shortages" }, new[] { "400-00000", "410-00052", "stock adjustments" } })
            {
                ledger.CreateAccount("BOSA", account[0], account[1], account[2], "", "YES", "YES", "", "tester");
            }
            dal.CommitTrans();
            // Maps the preset names the manager looks up onto the new accounts: purchases
            // clearing, payables, receivables and the dairy control account. No customers-control
            // preset is inserted, and the customer-account check in
            // CustomerInvoices_AreReceivedAndNotesPosted_AndAPurchaseReversed depends on that.
            dal.ExecuteQuery("INSERT INTO Main.PresetAccounts(PresetName,ClassCode,AccountNo) VALUES('" + PresetAccountsConstants.Default_Shop_Purchases_Payments_Ctrl_Acc + "','BOSA','260-00002'),('" +
                PresetAccountsConstants.Default_Shop_Payables_Acc + "','BOSA','260-00001'),('" + PresetAccountsConstants.Default_Shop_Receivables_Acc + "','BOSA','180-00001'),('" + PresetAccountsConstants.Dairy_Control_Account + "','BOSA','260-00004')");
            // Needed here only to generate the system codes of the items inserted below.
            ShopManager shop = Shop(dal);
            dal.ExecuteQuery("INSERT INTO Main.ShopInventoryGroups(GroupName) VALUES('FOOD')");
            // INSERT IGNORE because branch 002 may already exist. It is the target of the branch
            // transfer test.
            dal.ExecuteQuery("INSERT IGNORE INTO Main.Branches(BranchCode,BranchName) VALUES('002','Town Branch')");
            // Each array holds the user code, name, stock account, sub-item flag and parent code.
            // SG2 is a sub-item of SG1 and shares its sugar stock account 170-00002. Every item
            // gets average cost 100, price 130, sales account 310-00051 and COGS account
            // 410-00051.
            foreach (string[] item in new[] { new[] { "MZ1", "Maize Flour 2kg", "170-00001", "N", "" }, new[] { "SG1", "Sugar 1kg", "170-00002", "N", "" }, new[] { "SG2", "Sugar Half Kg", "170-00002", "Y", "SG1" } })
            {
                // An empty parent code is written as SQL NULL rather than as an empty string.
                dal.ExecuteQuery("INSERT INTO Main.ShopInventory(GroupName,ItemSysCode,ItemUserCode,ItemName,IsSubItem,ParentCode,AverageCost,SalesPrice,ClassCode,SalesAccount,AssetsAccount,COGSAccount) VALUES('FOOD','" +
                    shop.GenerateNewItemSysCode() + "','" + item[0] + "','" + item[1] + "','" + item[3] + "'," + (item[4] == "" ? "NULL" : "'" + item[4] + "'") + ",100,130,'BOSA','310-00051','" + item[2] + "','410-00051')");
            }
            // The supplier's own account is the prepayments account 260-00003. Payables go through
            // the preset payables account instead.
            dal.ExecuteQuery("INSERT INTO Main.ShopSuppliers(SupplierCode,SupplierName,ClassCode,AccountNo) VALUES('SUP1','Unga Millers','BOSA','260-00003')");
            // ID number 80080080 is the one the dairy deduction rows use to find this customer.
            dal.ExecuteQuery("INSERT INTO Main.ShopCustomers(CustomerCode,CustomerName,IDNo,ClassCode,AccountNo) VALUES('CUS1','Mama Mboga','80080080','BOSA','180-00001')");
            shopMade = true;
            return dal;
        }

        /// <summary>
        /// GlobalVariables.Init runs first so that saccoSetting and ListOfAllFinancialPeriods are
        /// loaded through this connection before they are passed to the manager.
        /// </summary>
        private static ShopManager Shop(DAL dal)
        {
            GlobalVariables.Init(dal);
            return new ShopManager(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime(), GlobalVariables.ListOfAllFinancialPeriods);
        }

        private static ShopInventory Item(DAL dal, string code)
        {
            // Single throws unless exactly one item matches, so item codes must stay unique in the
            // shared data.
            return new ShopInventory().GetRecords(dal, code, GlobalVariables.saccoSetting).Single();
        }

        private static string Today(DAL dal)
        {
            // Posting methods take both the transaction date and the value date as this
            // user-format date string.
            return dal.GetServerDateTime().DateInUserFormat;
        }

        /// <summary>
        /// Buys the items for cash (from the cash at hand account) and, for the rest, on Unga Millers' invoice.
        /// </summary>
        private static string Buy(DAL dal, decimal cash, decimal onCredit, params object[] itemQuantityPrice)
        {
            List<ShopTransactionItems> items = new List<ShopTransactionItems>();
            // The params array is read as triples (code, quantity, price). RowNo is i/3+1, so
            // "MZ1", 50, 100 becomes one line with RowNo 1. The user code is passed as ItemCode.
            for (int i = 0; i < itemQuantityPrice.Length; i += 3)
            {
                items.Add(new ShopTransactionItems { ItemCode = (string)itemQuantityPrice[i], ItemName = (string)itemQuantityPrice[i], Quantity = Convert.ToDecimal(itemQuantityPrice[i + 1]), Price = Convert.ToDecimal(itemQuantityPrice[i + 2]), RowNo = i / 3 + 1 });
            }
            ShopSuppliers unga = new ShopSuppliers().GetRecords(dal, "SUP1").Single();
            // The cash line is always sent, even with amount 0 as in the all-credit purchase. The
            // credit line goes to the supplier only when onCredit is positive.
            List<ShopPaymentDetails> payments = new List<ShopPaymentDetails> { new ShopPaymentDetails { PaymentType = ShopPaymentMode.CashPayment, Amount = cash, AccountNo = "110-00001", DocNo = "CASH" } };
            if (onCredit > 0) payments.Add(new ShopPaymentDetails { PaymentType = ShopPaymentMode.CreditSalePayment, Amount = onCredit, Supplier = unga });
            // Rolling back before rethrowing lets tests assert the rejection message without
            // leaving a half-posted purchase behind.
            dal.BeginTrans();
            try
            {
                // The total declared is cash plus credit. The supplier document number gets six
                // random hex characters so that repeated runs do not collide.
                Shop(dal).PostPurchase(GlobalVariables.saccoSetting, Settings, dal.GetServerDateTime(), "storekeeper", "001", ShopTransactionTypes.PURCHASES, cash + onCredit, Today(dal), Today(dal),
                    GlobalVariables.saccoSetting.LatestPeriodCode, YearDB, items, payments, unga, "UNGA-" + Guid.NewGuid().ToString("N").Substring(0, 6));
                dal.CommitTrans();
            }
            catch
            {
                dal.RollBackTrans();
                throw;
            }
            // Returns the newest purchase by RefID, so no other purchase may be posted between the
            // call and this query.
            return dal.GetTableCellValue("SELECT SysTransNo FROM " + YearDB + ".ShopTransactions WHERE TransactionType='" + ShopTransactionTypes.PURCHASES + "' ORDER BY RefID DESC LIMIT 1");
        }

        [Fact]
        public void Purchase_PutsStockOnHandAndOwesTheSupplier_WhoIsThenPaid()
        {
            using (DAL dal = OpenWithShop())
            {
                ShopManager shop = Shop(dal);
                Accounting ledger = AccountingTests.Ledger(dal);
                string maize = Item(dal, "MZ1").ItemSysCode;
                // Baselines are read first because earlier tests and runs have already moved these
                // quantities and balances.
                decimal onHand = shop.GetItemQuantityAtHand(maize, "001"), stock = ledger.GetAccountBalance("170-00001"), cash = ledger.GetAccountBalance("110-00001"), payables = ledger.GetAccountBalance("260-00001");

                // 50 × 100 = 5,000 bought against only 100 paid, so the purchase is refused. Buy
                // rolls it back.
                Assert.Equal("Total Purchase Amount is more than Total Amount Paid", Assert.Throws<LantaBexException>(() => Buy(dal, 100, 0, "MZ1", 50, 100)).Message);
                // 1,000 cash plus 4,000 on credit exactly covers the 5,000 purchase.
                string purchase = Buy(dal, 1000, 4000, "MZ1", 50, 100);
                // Expects PC, the year, the two-digit month and six digits. The client clock is
                // used, so it must agree with the server's month.
                Assert.Matches("^PC" + DateTime.Now.Year + DateTime.Now.ToString("MM") + "[0-9]{6}$", purchase);

                Assert.Equal(onHand + 50, shop.GetItemQuantityAtHand(maize, "001"));
                Assert.Equal(onHand + 50, shop.GetShopItemQuantityOnHand(dal, maize, "001"));
                // Stock rises by the full 5,000 (50 at 100), cash falls by the 1,000 paid, and
                // payables rise only by the 4,000 on credit.
                Assert.Equal((stock + 5000, cash - 1000, payables + 4000), (ledger.GetAccountBalance("170-00001"), ledger.GetAccountBalance("110-00001"), ledger.GetAccountBalance("260-00001")));
                // The supplier invoice shares the purchase's number with the PC prefix replaced by
                // PINV.
                string invoice = purchase.Replace("PC", "PINV");
                Assert.Equal(4000m, shop.GetSupplierInvoiceBalance(dal, "SUP1", invoice));

                ShopSuppliers unga = new ShopSuppliers().GetRecords(dal, "SUP1").Single();
                // Takes the amount to pay and the invoice balance the caller believes is
                // outstanding, and pays by cheque from account 110-00002.
                Func<decimal, decimal, string> pay = (amount, balance) => shop.PostSupplierInvoicePayment(unga, 0, GlobalVariables.saccoSetting, Settings, dal.GetServerDateTime(), "cashier", "001", ShopReceiptTypes.SUPPLIER_PAYMENT, amount,
                    Today(dal), Today(dal), GlobalVariables.saccoSetting.LatestPeriodCode, YearDB, new List<ShopInvoiceReceiptItems> { new ShopInvoiceReceiptItems { InvoiceNo = invoice, SupplierDocNo = "UNGA-INV", InvoiceBalance = balance, ReceiptAmount = amount } },
                    new List<ShopPaymentDetails> { new ShopPaymentDetails { PaymentType = ShopPaymentMode.ChequePayment, Amount = amount, AccountNo = "110-00002", DocNo = "CHQ1" } });
                decimal bank = ledger.GetAccountBalance("110-00002");
                dal.BeginTrans();
                // Pays 3,500 of the 4,000, leaving 500. Payables end 500 above the first baseline
                // and the bank 3,500 below its own.
                Assert.StartsWith("PAY" + DateTime.Now.Year, pay(3500, 4000));
                dal.CommitTrans();
                Assert.Equal(500m, shop.GetSupplierInvoiceBalance(dal, "SUP1", invoice));
                Assert.Equal((payables + 500, bank - 3500), (ledger.GetAccountBalance("260-00001"), ledger.GetAccountBalance("110-00002")));
                dal.BeginTrans();
                // 600 against the 500 left is refused. The transaction is rolled back so nothing
                // remains open.
                Assert.Equal("Paid amount cannot exceed invoice balance for invoice number " + invoice, Assert.Throws<LantaBexException>(() => pay(600, 500)).Message);
                dal.RollBackTrans();

                // orders and requisitions are recorded without moving stock
                List<ShopTransactionItems> order = new List<ShopTransactionItems> { new ShopTransactionItems { ItemCode = "MZ1", ItemName = "Maize", Quantity = 10, Price = 100, LineTotal = 1000, RowNo = 1 } };
                // Both documents are committed. The quantity check below shows that neither
                // changed stock on hand.
                dal.BeginTrans();
                Assert.StartsWith("SRQ", shop.PostStockRequisition(GlobalVariables.saccoSetting, Settings, dal.GetServerDateTime(), "storekeeper", "001", Today(dal), Today(dal), GlobalVariables.saccoSetting.LatestPeriodCode, YearDB, order));
                Assert.StartsWith("PODR", shop.PostPurchaseOrder(unga, GlobalVariables.saccoSetting, Settings, dal.GetServerDateTime(), "storekeeper", "001", Today(dal), Today(dal), GlobalVariables.saccoSetting.LatestPeriodCode, YearDB, order));
                dal.CommitTrans();
                Assert.Equal(onHand + 50, shop.GetItemQuantityAtHand(maize, "001"));
            }
        }

        [Fact]
        public void Stock_IsMovedPackedAdjustedAndCounted_NeverBelowWhatIsOnHand()
        {
            using (DAL dal = OpenWithShop())
            {
                ShopManager shop = Shop(dal);
                Accounting ledger = AccountingTests.Ledger(dal);
                // 30 bags at 120, fully paid in cash (3,600), so the branch has sugar to move.
                Buy(dal, 3600, 0, "SG1", 30, 120);
                string sugar = Item(dal, "SG1").ItemSysCode, half = Item(dal, "SG2").ItemSysCode;
                decimal onHand = shop.GetItemQuantityAtHand(sugar, "001"), halves = shop.GetItemQuantityAtHand(half, "001");
                // Moves the given quantity of SG1 from branch 001 to branch 002 at price 120.
                Func<decimal, string> transfer = quantity => shop.PostShopBranchTransfer(GlobalVariables.saccoSetting, Settings, dal.GetServerDateTime(), "storekeeper", "001", ShopTransactionTypes.TRANSFER_TO_BRANCH, Today(dal), Today(dal),
                    GlobalVariables.saccoSetting.LatestPeriodCode, YearDB, new List<ShopTransactionItems> { new ShopTransactionItems { ItemCode = "SG1", ItemName = "Sugar", Quantity = quantity, Price = 120, RowNo = 1 } }, "001", "002");

                dal.BeginTrans();
                Assert.StartsWith("TRNS", transfer(5));
                // 1,000 bags exceed what branch 001 holds, so the whole transfer is refused.
                Assert.StartsWith("ItemName: SG1 (Sugar 1kg) , Quantity: 1000 Transaction will result to negative Quantity at Hand for Branch Code 001", Assert.Throws<LantaBexException>(() => transfer(1000)).Message);
                // Packs 2 of SG1 into 4 of SG2, taking 2 off sugar and adding 4 half-kilo packs.
                shop.PostItemTransferToSubItems(Item(dal, "SG1"), Item(dal, "SG2"), 2, 4, "PACK1", "001", "storekeeper");
                Assert.StartsWith("ItemName: SG1 (Sugar 1kg) , Quantity: 500 Transaction will result to negative Quantity at Hand", Assert.Throws<LantaBexException>(() => shop.PostItemTransferToSubItems(Item(dal, "SG1"), Item(dal, "SG2"), 500, 1000, "PACK2", "001", "storekeeper")).Message);
                dal.CommitTrans();
                // 5 transferred plus 2 packed leaves sugar 7 below its baseline. The halves gain
                // the 4 packed.
                Assert.Equal((onHand - 7, halves + 4), (shop.GetItemQuantityAtHand(sugar, "001"), shop.GetItemQuantityAtHand(half, "001")));

                // three bags found damaged: stock and its value written down to the adjustment account
                decimal stock = ledger.GetAccountBalance("170-00002"), adjustments = ledger.GetAccountBalance("410-00052");
                dal.BeginTrans();
                // Quantity 10 to 7 at 120 lowers the value from 1,200 to 840.
                shop.PostShopInventoryAdjustment(new List<ShopInventoryAdjustmentDetails> { new ShopInventoryAdjustmentDetails { ItemUserCode = "SG1", CurrQuantity = 10, NewQuantity = 7, CurrPrice = 120, NewPrice = 120, CurrValue = 1200, NewValue = 840 } },
                    new Account().GetAccount(dal, "410-00052", "BOSA"), "001", "storekeeper", "ADJ1", Today(dal), Today(dal), YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, GlobalVariables.saccoSetting.LatestPeriodName, null);
                dal.CommitTrans();
                // The earlier 7 plus the 3 written off puts sugar 10 below its baseline.
                Assert.Equal(onHand - 10, shop.GetItemQuantityAtHand(sugar, "001"));
                // 3 × 120 = 360 leaves the sugar stock account and lands in stock adjustments.
                Assert.Equal((stock - 360, adjustments + 360), (ledger.GetAccountBalance("170-00002"), ledger.GetAccountBalance("410-00052")));

                // the count finds two bags fewer than the books: the shortage goes to its account
                string batchNo = shop.GenerateNewShopInventoryReconciliationBatchNo(YearDB);
                // Expects RECON followed by six digits.
                Assert.Matches("^RECON[0-9]{6}$", batchNo);
                decimal counted = shop.GetItemQuantityAtHand(sugar, "001");
                // The header names 410-00051 for shortages and 310-00051 for surpluses.
                dal.ExecuteQuery("INSERT INTO " + YearDB + ".ShopInventoryReconciliation(BatchNo,AsAtDate,BranchCode,ClassCode,ShortageAccount,SurplusAccount,Notes) VALUES('" + batchNo + "',CURRENT_DATE(),'001','BOSA','410-00051','310-00051','month end count')");
                // The system quantity is what is on hand now and the user count is two less, both
                // valued at 120.
                dal.ExecuteQuery("INSERT INTO " + YearDB + ".ShopInventoryReconciliationDetails(BatchNo,ItemSysCode,SystemQuantity,UserQuantity,BuyingPrice,SystemValue,UserValue) VALUES('" + batchNo + "','" + sugar + "'," + counted + "," + (counted - 2) + ",120," + (counted * 120) + "," + ((counted - 2) * 120) + ")");
                // Mirrors the inserted header with status Captured, which is the form the posting
                // call takes.
                ShopInventoryReconciliation batch = new ShopInventoryReconciliation { BatchNo = batchNo, AsAtDate = Today(dal), BranchCode = "001", ShortageAccount = "410-00051", SurplusAccount = "310-00051", BatchStatus = "Captured" };
                decimal shortages = ledger.GetAccountBalance("410-00051");
                dal.BeginTrans();
                shop.PostShopInventoryReconciliation(YearDB, batch, "auditor", "001", "BOSA", null);
                dal.CommitTrans();
                // Posting sets the quantity on hand to the counted figure.
                Assert.Equal(counted - 2, shop.GetItemQuantityAtHand(sugar, "001"));
                // 2 missing × 120 = 240 is charged to the shortage account.
                Assert.Equal(shortages + 240, ledger.GetAccountBalance("410-00051"));
                dal.BeginTrans();
                // A batch is posted once. A second attempt is refused and rolled back.
                Assert.Equal("Batch is already posted", Assert.Throws<LantaBexException>(() => shop.PostShopInventoryReconciliation(YearDB, batch, "auditor", "001", "BOSA", null)).Message);
                dal.RollBackTrans();
            }
        }

        [Fact]
        public void CustomerInvoices_AreReceivedAndNotesPosted_AndAPurchaseReversed()
        {
            using (DAL dal = OpenWithShop())
            {
                ShopManager shop = Shop(dal);
                Accounting ledger = AccountingTests.Ledger(dal);
                ShopCustomers mboga = new ShopCustomers().GetRecords(dal, "CUS1", "").Single();
                string control;
                // OpenWithShop inserted no customers-control preset, so generating an account for
                // a customer fails with this message.
                Assert.Equal("Failed to generate Customer Account : Please setup Customers Ctrl A/C", Assert.Throws<LantaBexException>(() => shop.GenerateShopCustomerAccount(dal, out control)).Message);
                // Item system codes are S followed by six digits.
                Assert.Matches("^S[0-9]{6}$", shop.GenerateNewItemSysCode());
                // Mama Mboga's credit sale of 2,000 (invoices are raised at the till)
                string invoice = "INV" + Guid.NewGuid().ToString("N").Substring(0, 8);
                // Inserted straight into the invoice statement as a 2,000 debit. A fresh invoice
                // number each run keeps balances from older runs apart.
                dal.ExecuteQuery("INSERT INTO " + YearDB + ".ShopInvoiceStatement(ActivityRef,TransactionType,PeriodCode,SysTransNo,DocNo,CustomerCode,BranchCode,InvoiceNo,Debit) VALUES('SALE','SALE','" + GlobalVariables.saccoSetting.LatestPeriodCode + "','SL1','SL1','CUS1','001','" + invoice + "',2000)");
                Assert.Equal(2000m, shop.GetCustomerInvoiceBalance(dal, "CUS1", invoice));

                decimal receivables = ledger.GetAccountBalance("180-00001"), cash = ledger.GetAccountBalance("110-00001");
                // Takes the receipt amount and the outstanding balance, and receives cash into
                // 110-00001.
                Func<decimal, decimal, string> receive = (amount, balance) => shop.PostCustomerInvoiceReceipt(mboga, 0, GlobalVariables.saccoSetting, Settings, dal.GetServerDateTime(), "cashier", "001", ShopReceiptTypes.CUSTOMER_RECEIPT, amount,
                    Today(dal), Today(dal), GlobalVariables.saccoSetting.LatestPeriodCode, YearDB, new List<ShopInvoiceReceiptItems> { new ShopInvoiceReceiptItems { InvoiceNo = invoice, InvoiceBalance = balance, ReceiptAmount = amount } },
                    new List<ShopPaymentDetails> { new ShopPaymentDetails { PaymentType = ShopPaymentMode.CashPayment, Amount = amount, AccountNo = "110-00001", DocNo = "R1" } });
                dal.BeginTrans();
                // Receives 1,500 of 2,000, so the invoice balance drops to 500. Receivables fall
                // and cash rises by 1,500.
                receive(1500, 2000);
                dal.CommitTrans();
                Assert.Equal(500m, shop.GetCustomerInvoiceBalance(dal, "CUS1", invoice));
                Assert.Equal((receivables - 1500, cash + 1500), (ledger.GetAccountBalance("180-00001"), ledger.GetAccountBalance("110-00001")));
                dal.BeginTrans();
                // 600 against the 500 left is refused and rolled back.
                Assert.Equal("Paid amount cannot exceed invoice balance for invoice number " + invoice, Assert.Throws<LantaBexException>(() => receive(600, 500)).Message);
                dal.RollBackTrans();

                // a credit note of 200 on the invoice, a second one rejected; the capturing clerk cannot post her own
                string noteNo = shop.GenerateShopDrCrNotesSysTranNo(YearDB);
                // Expects SDCN, the two-digit month and six digits.
                Assert.Matches("^SDCN" + DateTime.Now.ToString("MM") + "[0-9]{6}$", noteNo);
                // {0} takes the note number, {1} the amount and {2} the description. The note
                // debits sales 310-00051, credits receivables 180-00001 against this invoice, and
                // is captured by "clerk".
                string captured = "INSERT INTO " + YearDB + ".ShopDrCrNotes(DocType,SysTransNo,ClassCode,DocDate,CrCustomerCode,DrAccNo,CrAccNo,Amount,Description,CrInvoiceNo,CaptureUser,PeriodCode) VALUES('Customer','{0}','BOSA',CURRENT_DATE(),'CUS1','310-00051','180-00001',{1},'{2}','" + invoice + "','clerk','" + GlobalVariables.saccoSetting.LatestPeriodCode + "')";
                dal.ExecuteQuery(string.Format(captured, noteNo, 200, "bruised tomatoes returned"));
                // The highest RefID right after the insert is the id of that note, provided
                // nothing else inserts in between.
                string credit = dal.GetTableCellValue("SELECT MAX(RefID) FROM " + YearDB + ".ShopDrCrNotes");
                dal.ExecuteQuery(string.Format(captured, shop.GenerateShopDrCrNotesSysTranNo(YearDB), 50, "duplicate"));
                string duplicate = dal.GetTableCellValue("SELECT MAX(RefID) FROM " + YearDB + ".ShopDrCrNotes");
                // The 50 note is rejected by the manager, so only the 200 note remains postable.
                Assert.True(shop.RejectShopDrCrNotes(YearDB, new List<string> { duplicate }, "manager", "entered twice"));
                dal.BeginTrans();
                // No exception is raised here. The balance still being 500 afterwards shows that
                // nothing was posted.
                shop.PostShopDrCrNotes(YearDB, new List<string> { credit }, "clerk", "BOSA", GlobalVariables.saccoSetting.LatestPeriodCode, "001");
                dal.CommitTrans();
                Assert.Equal(500m, shop.GetCustomerInvoiceBalance(dal, "CUS1", invoice));
                dal.BeginTrans();
                // Posted by a different user, the 200 credit takes the invoice from 500 to 300.
                shop.PostShopDrCrNotes(YearDB, new List<string> { credit }, "manager", "BOSA", GlobalVariables.saccoSetting.LatestPeriodCode, "001");
                dal.CommitTrans();
                dal.BeginTrans();
                // The same note id cannot be posted twice.
                Assert.StartsWith("Document is missing or already posted", Assert.Throws<LantaBexException>(() => shop.PostShopDrCrNotes(YearDB, new List<string> { credit }, "manager", "BOSA", GlobalVariables.saccoSetting.LatestPeriodCode, "001")).Message);
                dal.RollBackTrans();
                Assert.Equal(300m, shop.GetCustomerInvoiceBalance(dal, "CUS1", invoice));
                // Each note's final status is read back by its RefID.
                Assert.Equal(new[] { "Posted", "Rejected" }, new[] { credit, duplicate }.Select(id => dal.GetTableCellValue("SELECT Status FROM " + YearDB + ".ShopDrCrNotes WHERE RefID=" + id)));

                // a purchase reversed: its stock, its ledger rows and the supplier's invoice all undone
                string maize = Item(dal, "MZ1").ItemSysCode;
                decimal onHand = shop.GetItemQuantityAtHand(maize, "001"), stock = ledger.GetAccountBalance("170-00001"), payables = ledger.GetAccountBalance("260-00001");
                // 7 at 100 entirely on credit (cash 0), so a supplier invoice of 700 is raised.
                string purchase = Buy(dal, 0, 700, "MZ1", 7, 100);
                dal.BeginTrans();
                Assert.True(shop.ReverseTransaction(dal, YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, purchase, "manager", "BOSA", "001"));
                dal.CommitTrans();
                // After reversal, quantity, stock account and payables are all back to their
                // pre-purchase values.
                Assert.Equal((onHand, stock, payables), (shop.GetItemQuantityAtHand(maize, "001"), ledger.GetAccountBalance("170-00001"), ledger.GetAccountBalance("260-00001")));
                Assert.Equal(0m, shop.GetSupplierInvoiceBalance(dal, "SUP1", purchase.Replace("PC", "PINV")));
                dal.BeginTrans();
                // A reversed transaction can no longer be found, so a second reversal is refused.
                Assert.Equal("Shop Transaction not found", Assert.Throws<LantaBexException>(() => shop.ReverseTransaction(dal, YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, purchase, "manager", "BOSA", "001")).Message);
                dal.RollBackTrans();
            }
        }

        [Fact]
        public void DairyDeductions_AreImportedAndCreditedToTheCustomersInvoices()
        {
            using (DAL dal = OpenWithShop())
            {
                ShopManager shop = Shop(dal);
                Accounting ledger = AccountingTests.Ledger(dal);
                // The dairy database is named after the current year, and its table names carry
                // the period code.
                string period = GlobalVariables.saccoSetting.LatestPeriodCode, dairyDB = "Dairy" + DateTime.Now.Year;
                string invoice = "INV" + Guid.NewGuid().ToString("N").Substring(0, 8);
                dal.ExecuteQuery("INSERT INTO " + YearDB + ".ShopInvoiceStatement(ActivityRef,TransactionType,PeriodCode,SysTransNo,DocNo,CustomerCode,BranchCode,InvoiceNo,Debit) VALUES('SALE','SALE','" + period + "','SL2','SL2','CUS1','001','" + invoice + "',1000)");
                // the dairy system's deductions from the farmers' milk payments, made here as that program keeps them
                dal.ExecuteQuery("CREATE DATABASE IF NOT EXISTS " + dairyDB);
                dal.ExecuteQuery("CREATE TABLE IF NOT EXISTS " + dairyDB + ".AgrovetDeductions" + period + "(InvoiceNo VARCHAR(20),IDNumber VARCHAR(20),EmployerCode VARCHAR(20),PayrollNo VARCHAR(20),CustomerName VARCHAR(200),InvoiceAmount DOUBLE(15,2),RepaymentAmount DOUBLE(15,2),AmountDeducted DOUBLE(15,2),Posted ENUM('Y','N'))");
                // Three rows: the invoice above with 400 deducted and Posted 'Y'; an ID that
                // matches no shop customer; and one with nothing deducted and Posted 'N'.
                dal.ExecuteQuery("INSERT INTO " + dairyDB + ".AgrovetDeductions" + period + " VALUES('" + invoice + "','80080080','E7','P800','Mama Mboga',1000,400,400,'Y'),('INVX','99999999','E7','P801','Unknown Farmer',500,100,100,'Y'),('INVY','80080080','E7','P800','Mama Mboga',300,0,0,'N')");

                dal.BeginTrans();
                // Only known shop types are accepted.
                Assert.Equal("UnKnown Shop Type", Assert.Throws<LantaBexException>(() => shop.ImportDairyData("BUTCHERY", dal, dal, dairyDB, period, YearDB, period, null)).Message);
                shop.ImportDairyData(ShopTypesConstants.SHOP_TYPE_AGROVET, dal, dal, dairyDB, period, YearDB, period, null);
                // Posting deductions refuses to run inside an open transaction, so it is called
                // only after the import commits.
                Assert.Equal("Must not be called in transaction", Assert.Throws<LantaBexException>(() => shop.PostDairyDeductionsData(dairyDB, YearDB, period, "poster", "001", null)).Message);
                dal.CommitTrans();

                decimal control = ledger.GetAccountBalance("260-00004"), receivables = ledger.GetAccountBalance("180-00001");
                // Runs outside any transaction and returns one result per imported document.
                List<PostResult> posted = shop.PostDairyDeductionsData(dairyDB, YearDB, period, "poster", "001", null);
                // the unknown farmer is not a shop customer and was never imported; the undeducted line was not imported either
                Assert.Equal(new[] { (invoice, true, "") }, posted.Select(r => (r.DocNo, r.PostSuccess, r.ErrorDescription)));
                // 1,000 less the 400 deducted leaves 600.
                Assert.Equal(600m, shop.GetCustomerInvoiceBalance(dal, "CUS1", invoice));
                // The 400 credit lowers both the dairy control account and receivables.
                Assert.Equal((control - 400, receivables - 400), (ledger.GetAccountBalance("260-00004"), ledger.GetAccountBalance("180-00001")));
                // A second run posts nothing successfully for the same invoice, so it is not
                // credited twice.
                Assert.DoesNotContain(shop.PostDairyDeductionsData(dairyDB, YearDB, period, "poster", "001", null), r => r.PostSuccess && r.DocNo == invoice);
            }
        }
    }
}
