/*
 * Reverses posted shop transactions, posts stock reconciliation and adjustment batches, and
 * creates new shop customer and supplier accounts under preset control accounts.
 * ReverseTransaction reads one shop transaction and writes a mirror of it: a reversal header,
 * ledger postings with the account sides swapped, invoice statement lines with debit and credit
 * swapped, and stock movements with in and out swapped. It then marks the original as reversed.
 * The reconciliation and adjustment methods turn each item line into a stock movement for the
 * quantity difference and a ledger posting for the value difference. The three posting methods
 * refuse to run outside an open SQL transaction, so all their writes commit or fail together under
 * the caller's control.
 */
using System;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System.Data;
using System.Linq;
using ClosedXML.Excel;
using System.Collections.Generic;

namespace LantaBex.Common.Core
{
    public partial class ShopManager
    {
        /// <summary>
        /// Writes a full reverse of one shop transaction in the latest period and database, and
        /// returns true once every step has run; any failure surfaces as an exception. mDAL must
        /// already carry a transaction. DBName and periodCode say where to read the original, while
        /// the reversal records go to _saccoSettings.LatestDB and LatestPeriodCode.
        /// </summary>
        public bool ReverseTransaction(DAL mDAL, string DBName, string periodCode, string SysTransNo, string UserName, string ClassCode, string LoginBranchCode)
        {

            // Every write below goes through this one transaction, so if a later step throws, the
            // caller can discard the partial reversal.
            if (mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            if (Utils.StringIsNullOrWhiteSpace(UserName))
            {
                throw new LantaBexException("Invalid username");
            }

            // Looks the original up by SysTransNo, filtered with the ReversalNA status.
            // SingleOrDefault gives null when nothing matches and throws if more than one record
            // matches.
            var shopTrans = new ShopTransactions().GetRecords(mDAL, DBName, "", SysTransNo, null, ShopTransactionReversalStatus.ReversalNA, "", "", "", "", "", "").SingleOrDefault();

            if (shopTrans == null)
            {
                throw new LantaBexException("Shop Transaction not found");
            }


            // Only sales, purchases, customer receipts, supplier payments and the two branch
            // transfer types pass this check; any other type stops the method before anything is
            // written.
            if (Utils.EqualsIgnoreCase(shopTrans.TransactionType, ShopTransactionTypes.SALES) == false
                && Utils.EqualsIgnoreCase(shopTrans.TransactionType, ShopTransactionTypes.PURCHASES) == false
                && Utils.EqualsIgnoreCase(shopTrans.TransactionType, ShopReceiptTypes.CUSTOMER_RECEIPT) == false
                && Utils.EqualsIgnoreCase(shopTrans.TransactionType, ShopReceiptTypes.SUPPLIER_PAYMENT) == false
                && Utils.EqualsIgnoreCase(shopTrans.TransactionType, ShopTransactionTypes.TRANSFER_TO_BRANCH) == false
                && Utils.EqualsIgnoreCase(shopTrans.TransactionType, ShopTransactionTypes.RECEIVE_FROM_BRANCH) == false
                )
            {
                throw new LantaBexException("Cannot reverse transactions of type " + shopTrans.TransactionType);
            }

            // One reversal number ties together every record written below: the new header, the
            // ledger postings, the statement lines and the stock movements. For example,
            // SysTransNo "S100" gives "REV_S100".
            string DocNoReversal = "REV_" + shopTrans.SysTransNo;


            Accounting acc = new Accounting(mDAL, _saccoSettings, _serverDateTime, this._AllFinPeriods, null);

            // Reads the ledger lines that the original wrote in periodCode. An empty result still
            // passes this check, and the reversal then goes on with no ledger postings.
            var transactions = new Transactions().GetRecords(mDAL, DBName, periodCode, SysTransNo, null);

            if (transactions == null)
            {
                throw new LantaBexException("Transactions not found");
            }

            // Only lines with a positive Credit are reposted. Each one is replayed once for its
            // Credit amount, so a debit line is not posted a second time.
            var creditTransactions = transactions.Where(trans => trans.Credit > 0).ToList();


            // The reversal header copies the amounts, parties and branches from the original but
            // is dated now, placed in the latest period, and stored with type REVERSAL_TRANSACTION
            // as already posted.
            ShopTransactions withdrawalTrans = new ShopTransactions()
            {
                ApproveUser = UserName,
                BillNo = "",
                BranchCode = shopTrans.BranchCode,
                CaptureUser = UserName,
                CustomerCode = shopTrans.CustomerCode,
                Description = "Reversal of transaction .Type " + shopTrans.TransactionType + " " + shopTrans.SysTransNo,
                DestinationBranchCode = shopTrans.DestinationBranchCode,
                DiscountAllowed = shopTrans.DiscountAllowed,
                DiscountReceived = shopTrans.DiscountReceived,
                DocNo = DocNoReversal,
                DocStatus = "Posted",
                InvoiceNo = shopTrans.InvoiceNo,
                NetAmount = shopTrans.NetAmount,
                PeriodCode = this._saccoSettings.LatestPeriodCode,
                PostDate = this._serverDateTime.DateInMySQLFormat,
                Posted = "Y",
                PostUser = UserName,
                PurchaseOrderNo = "",
                RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat,
                ReceiptNo = "",
                RefDate = this._serverDateTime.DateInMySQLFormat,
                SalesOrderNo = shopTrans.SalesOrderNo,
                SalesPerson = shopTrans.SalesPerson,
                SourceBranchCode = shopTrans.SourceBranchCode,
                SupplierCode = "",
                SysTransNo = DocNoReversal,
                TotalTax = shopTrans.TotalTax,
                TransactionType = ShopTransactionTypes.REVERSAL_TRANSACTION,
                TransDate = this._serverDateTime.DateInMySQLFormat,
                TransTime = this._serverDateTime.TimeInMySQLFormat,
                TransTotalAmount = shopTrans.TransTotalAmount,
                UnclearedBalance = 0
            };

            // The header is saved before the postings, so it exists under DocNoReversal when the
            // ledger and stock records that cite that number are written.
            withdrawalTrans.SaveAsNew(mDAL, this._saccoSettings.LatestDB);

            foreach (var trans in creditTransactions)
            {


                // The account found by SysCode goes in the first account argument and the one
                // found by UserCode and Class_code in the second. In the other methods of this
                // file, the first argument is the account that is debited.
                var creditAccount = new Account().GetAccount(mDAL, trans.SysCode);
                var debitAccount = new Account().GetAccount(mDAL, trans.UserCode, trans.Class_code);

                // Each posting cites the original Document_no and SysTransNo, and uses the
                // original line's branch, so the reversal can be traced back line by line.
                acc.PostTransaction(this._saccoSettings.LatestDB, this._saccoSettings.LatestPeriodCode, this._saccoSettings.LatestPeriodName,
                    creditAccount,
                    debitAccount,
                    "SHOP TRANS REVERSAL",
                    DocNoReversal,
                    trans.Credit,
                    UserName,
                    trans.Document_no,
                    shopTrans.SysTransNo,
                    "Reversal " + trans.Activity + " DocNo: " + trans.Document_no,
                    null,
                    null,
                    this._serverDateTime.DateInMySQLFormat, trans.BranchCD, null, "");
            }

            // Reads the original's invoice statement lines and writes one reversing line for each.
            var invoiceStatements = new ShopInvoiceStatement().GetRecords(mDAL, DBName, null, null, SysTransNo);

            if (invoiceStatements != null)
            {
                foreach (var invoiceStatement in invoiceStatements)
                {
                    ShopInvoiceStatement invoiceStmt = new ShopInvoiceStatement()
                    {
                        ActivityRef = ShopTransactionTypes.REVERSAL_TRANSACTION,
                        TransactionType = ShopTransactionTypes.REVERSAL_TRANSACTION,
                        PeriodCode = this._saccoSettings.LatestPeriodCode,
                        SysTransNo = DocNoReversal,
                        PostDate = this._serverDateTime.DateInMySQLFormat,
                        TransDate = this._serverDateTime.DateInMySQLFormat,
                        TransTime = this._serverDateTime.TimeInMySQLFormat,
                        RecAuditDate = this._mDAL.GetServerDateTime().DateTimeStampInMySQLFormat,
                        DocNo = invoiceStatement.SysTransNo,
                        CustomerCode = invoiceStatement.CustomerCode,
                        SupplierCode = invoiceStatement.SupplierCode,
                        Description = "Reversal of " + invoiceStatement.TransactionType + " " + invoiceStatement.SysTransNo,
                        BranchCode = invoiceStatement.BranchCode,
                        RefUser = UserName,
                        InvoiceNo = invoiceStatement.InvoiceNo,
                        ReceiptNo = invoiceStatement.ReceiptNo,
                        Debit = invoiceStatement.Credit > 0 ? invoiceStatement.Credit : 0,
                        Credit = invoiceStatement.Debit > 0 ? invoiceStatement.Debit : 0
                    };
                    invoiceStmt.SaveAsNew(mDAL, this._saccoSettings.LatestDB);
                }
            }

            // Reads the stock movements of the original so that each one can be undone.
            var itemsMaster = new ShopInventoryMovement().GetRecords(mDAL, DBName, null, null, SysTransNo);

            if (itemsMaster != null)
            {
                foreach (var itemMaster in itemsMaster)
                {
                    ShopInventoryMovement shopInventoryMovement = new ShopInventoryMovement()
                    {
                        ItemSysCode = itemMaster.ItemSysCode,
                        BranchCode = itemMaster.BranchCode,
                        DocDate = this._serverDateTime.DateInMySQLFormat,
                        TransDate = this._serverDateTime.DateInMySQLFormat,
                        PeriodCode = this._saccoSettings.LatestPeriodCode,
                        AuditUser = UserName,
                        TransType = ShopTransactionTypes.REVERSAL_TRANSACTION,
                        DocNo = DocNoReversal,
                        Description = "REV. " + itemMaster.Description,
                        QuantityIn = itemMaster.QuantityOut > 0 ? itemMaster.QuantityOut : 0,
                        QuantityOut = itemMaster.QuantityIn > 0 ? itemMaster.QuantityIn : 0,
                        CostPrice = itemMaster.CostPrice,
                        SellPrice = itemMaster.SellPrice
                    };

                    shopInventoryMovement.SaveAsNew(mDAL, this._saccoSettings.LatestDB);
                }
            }

            AuditManager audit = new AuditManager(mDAL, _saccoSettings);

            // The audit entry is written before the status update, inside the same transaction.
            audit.AuditLog(UserName, "Receipts",
                "EditRecs", "Reversed Shop Transaction No " + SysTransNo, "", "", "");

            // Marking the original as reversed is the last write, so it only happens after every
            // mirror record has been saved. The status then also keeps the ReversalNA lookup from
            // matching this transaction again.
            mDAL.ExecuteQuery("UPDATE " + DBName + ".ShopTransactions SET ReversalStatus='Reversed' " +
                " WHERE SysTransNo='" + Utils.ReplaceChars(SysTransNo) + "'");

            return true;
        }



        /// <summary>
        /// Posts a captured reconciliation batch and returns the random document number that its
        /// movements and postings share. Counted stock above the system figure is booked in and
        /// credited to the batch's surplus account; counted stock below it is booked out and
        /// debited to the shortage account. The period and reference date come from the batch's
        /// AsAtDate, while the transaction date is the server date.
        /// </summary>
        public string PostShopInventoryReconciliation(string DBName, ShopInventoryReconciliation reconBatch,
    string PostUser, string strPostUserBranchCode, string ClassCode,
    IShowProgress progressHandler
    )
        {

            // This checks only the status on the object passed in; the conditional update at the
            // end checks the stored status again.
            if (Utils.EqualsIgnoreCase(reconBatch.BatchStatus, "Posted"))
            {
                throw new LantaBexException("Already Posted");
            }

            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            if (Utils.StringIsNullOrWhiteSpace(PostUser))
            {
                throw new LantaBexException("Invalid username");
            }

            string userDocNo = Utils.GenerateRandomNumber();
            int lineNo = 0;

            string postDate = _mDAL.GetServerDateTime().DateInMySQLFormat;
            // The period is taken from the batch's AsAtDate rather than from today, so a count
            // dated last month posts into that month.
            string periodCode = PeriodManager.GetSaccoMonthCodeFromDate(_mDAL, reconBatch.AsAtDate, DBName);
            string periodName = PeriodManager.GetMonthNameFromID(_mDAL, periodCode, DBName);
            string refDate = Utils.ConvertUserDateToMySQL(reconBatch.AsAtDate);


            // Both accounts are looked up with the caller's ClassCode, while the item asset
            // accounts below use _saccoSettings.ClassCode.
            Account surplusAccount = new Account().GetAccount(_mDAL, reconBatch.SurplusAccount, ClassCode);
            Account shortageAccount = new Account().GetAccount(_mDAL, reconBatch.ShortageAccount, ClassCode);


            // The LEFT JOIN keeps a detail row even when its item has no ShopInventory row, in
            // which case ItemUserCode comes back as DBNull.
            using (DataTable reconItems = _mDAL.GetRecordsAsDataTable("SELECT A.*,B.ItemUserCode" +
                " FROM " + DBName + ".ShopInventoryReconciliationDetails A LEFT JOIN Main.ShopInventory B" +
                " ON A.ItemSysCode=B.ItemSysCode  WHERE BatchNo='" + Utils.ReplaceChars(reconBatch.BatchNo) + "'"))
            {

                foreach (DataRow dr in reconItems.Rows)
                {
                    ShopInventoryAdjustmentDetails shopAdjDetail = new ShopInventoryAdjustmentDetails();


                    // DBNull becomes an empty string or zero here, so a row with no user count
                    // reads as a count of 0 and is treated as a full shortage.
                    shopAdjDetail.ItemUserCode = Convert.ToString(dr["ItemUserCode"] == DBNull.Value ? "" : dr["ItemUserCode"]);
                    shopAdjDetail.CurrPrice = Convert.ToDecimal(dr["BuyingPrice"] == DBNull.Value ? "0" : dr["BuyingPrice"]);
                    shopAdjDetail.CurrQuantity = Convert.ToDecimal(dr["SystemQuantity"] == DBNull.Value ? "0" : dr["SystemQuantity"]);
                    shopAdjDetail.CurrValue = Convert.ToDecimal(dr["SystemValue"] == DBNull.Value ? "0" : dr["SystemValue"]);


                    // The new price is read from the same BuyingPrice column as the current price.
                    shopAdjDetail.NewPrice = Convert.ToDecimal(dr["BuyingPrice"] == DBNull.Value ? "0" : dr["BuyingPrice"]);
                    shopAdjDetail.NewQuantity = Convert.ToDecimal(dr["UserQuantity"] == DBNull.Value ? "0" : dr["UserQuantity"]);
                    shopAdjDetail.NewValue = Convert.ToDecimal(dr["UserValue"] == DBNull.Value ? "0" : dr["UserValue"]);


                    lineNo++;

                    if (progressHandler != null)
                    {
                        // Progress is reported before the item is processed, as line count out of
                        // total, for example 3 of 40.
                        progressHandler.ShowProgress(reconItems.Rows.Count, lineNo);
                        progressHandler.ShowProgressMessage("Processing " + lineNo.ToString() + " of " + reconItems.Rows.Count.ToString());
                    }

                    // The item is looked up by ItemUserCode, and SingleOrDefault throws if that
                    // code matches more than one item.
                    var item = new ShopInventory().GetRecords(_mDAL, shopAdjDetail.ItemUserCode, null, null, null, null, null, this._saccoSettings, null).SingleOrDefault();

                    // For the quantity branches, at most one of this and the shortfall branch
                    // below runs; equal quantities write no movement. For example, system 4 and
                    // counted 9 gives QuantityIn 5.
                    if (shopAdjDetail.NewQuantity > shopAdjDetail.CurrQuantity)
                    {
                        ShopInventoryMovement shopInventoryMovement = new ShopInventoryMovement()
                        {
                            DocNo = userDocNo,
                            ItemSysCode = item.ItemSysCode,
                            TransType = "INV. RECONCILIATION",
                            Description = "INV. RECONCILIATION",
                            QuantityIn = shopAdjDetail.NewQuantity - shopAdjDetail.CurrQuantity,
                            QuantityOut = 0,
                            CostPrice = shopAdjDetail.NewPrice,
                            SellPrice = shopAdjDetail.NewPrice,
                            BranchCode = reconBatch.BranchCode,
                            AuditUser = PostUser,
                            DocDate = refDate,
                            TransDate = postDate,
                            PeriodCode = periodCode
                        };

                        shopInventoryMovement.SaveAsNew(_mDAL, DBName);
                    }

                    // Value differences are posted separately from quantity differences. For
                    // example, SystemValue 300 and UserValue 450 debits the item's asset account
                    // and credits the surplus account with 150.
                    if (shopAdjDetail.NewValue > shopAdjDetail.CurrValue)
                    {
                        Account debitAccount = new Account().GetAccount(_mDAL, item.AssetsAccount, this._saccoSettings.ClassCode);


                        Accounting accPostAdjustment = new Accounting(_mDAL, this._saccoSettings, _mDAL.GetServerDateTime(),
                            this._AllFinPeriods, null);

                        accPostAdjustment.PostTransaction(DBName,
                            periodCode,
                            periodName,
                            debitAccount,
                            surplusAccount,
                            "INV. ADJUSTMENT",
                            userDocNo,
                            shopAdjDetail.NewValue - shopAdjDetail.CurrValue,
                            PostUser,
                            "",
                            "",
                            "INV. RECONCILIATION",
                            null,
                            null,
                            reconBatch.AsAtDate, strPostUserBranchCode, "", "");

                    }

                    if (shopAdjDetail.NewPrice > shopAdjDetail.CurrPrice)
                    {
                        item.AverageCost = shopAdjDetail.CurrPrice;
                        item.SaveAsEdit(_mDAL, item.ItemUserCode);
                    }

                    // For example, SystemQuantity 10 and UserQuantity 7 writes a QuantityOut of 3.
                    // No SellPrice is set on this outgoing movement.
                    if (shopAdjDetail.NewQuantity < shopAdjDetail.CurrQuantity)
                    {
                        ShopInventoryMovement shopInventoryMovement = new ShopInventoryMovement()
                        {
                            DocNo = userDocNo,
                            ItemSysCode = item.ItemSysCode,
                            TransType = "INV. RECONCILIATION",
                            Description = "INV. RECONCILIATION",
                            QuantityIn = 0,
                            QuantityOut = shopAdjDetail.CurrQuantity - shopAdjDetail.NewQuantity,
                            CostPrice = shopAdjDetail.NewPrice,
                            BranchCode = reconBatch.BranchCode,
                            AuditUser = PostUser,
                            DocDate = refDate,
                            TransDate = postDate,
                            PeriodCode = periodCode
                        };

                        shopInventoryMovement.SaveAsNew(_mDAL, DBName);
                    }

                    // For example, SystemValue 500 and UserValue 350 debits the shortage account
                    // and credits the item's asset account with 150.
                    if (shopAdjDetail.NewValue < shopAdjDetail.CurrValue)
                    {

                        Account creditAccount = new Account().GetAccount(_mDAL, item.AssetsAccount, this._saccoSettings.ClassCode);

                        Accounting accPostAdjustment = new Accounting(_mDAL, this._saccoSettings, _mDAL.GetServerDateTime(),
                            this._AllFinPeriods, null);

                        accPostAdjustment.PostTransaction(
                            DBName,
                            periodCode,
                             periodName,
                            shortageAccount,
                            creditAccount,
                            "INV. ADJUSTMENT",
                            userDocNo,
                            shopAdjDetail.CurrValue - shopAdjDetail.NewValue,
                            PostUser,
                            "",
                            "",
                            "INV. RECONCILIATION",
                            null,
                            null,
                            reconBatch.AsAtDate, strPostUserBranchCode, "", ""
                            );
                    }

                    if (shopAdjDetail.NewPrice < shopAdjDetail.CurrPrice)
                    {
                        item.AverageCost = shopAdjDetail.CurrPrice;
                        item.SaveAsEdit(_mDAL, item.ItemUserCode);
                    }
                }
            }

            // The status changes only if the batch is still Captured. Anything other than exactly
            // one changed row means another post got there first or the batch is missing, and
            // throwing here lets the caller discard every movement and posting above.
            if (_mDAL.ExecuteQuery("UPDATE " + DBName + ".ShopInventoryReconciliation" +
                " SET BatchStatus='Posted' WHERE BatchStatus='Captured' AND BatchNo='" + Utils.ReplaceChars(reconBatch.BatchNo) + "'") != 1)
            {
                throw new LantaBexException("Batch is already posted");
            }


            // This runs after the status check, so PostUser and PostDate are stamped only on a
            // batch this call has just moved to Posted.
            _mDAL.ExecuteQuery("UPDATE " + DBName + ".ShopInventoryReconciliation" +
                " SET PostUser='" + Utils.ReplaceChars(PostUser) + "',PostDate=CURRENT_DATE() WHERE BatchStatus='Posted' AND BatchNo='" + Utils.ReplaceChars(reconBatch.BatchNo) + "'");

            return userDocNo;
        }

        /// <summary>
        /// Posts a list of item adjustments that the caller has already prepared, and returns
        /// strUserDocNo. Every value difference is posted against the single AdjusmentAccount:
        /// gains credit it and losses debit it. The period, period name and dates all come from the
        /// caller instead of being worked out here.
        /// </summary>
        public string PostShopInventoryAdjustment(List<ShopInventoryAdjustmentDetails> shopInventoryAdjustmentDetails,
            Account AdjusmentAccount, string strBranchCode,
            string PostUser, string strUserDocNo, string RefDateInUser, string TransDateInUser,
            string DBName, string PeriodCode, string PeriodName, IShowProgress progressHandler)
        {


            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            if (Utils.StringIsNullOrWhiteSpace(PostUser))
            {
                throw new LantaBexException("Invalid username");
            }

            string userDocNo = strUserDocNo;
            int lineNo = 0;



            // An empty list posts nothing and returns the document number unchanged.
            foreach (ShopInventoryAdjustmentDetails adjustment in shopInventoryAdjustmentDetails)
            {

                lineNo++;

                if (progressHandler != null)
                {
                    progressHandler.ShowProgress(shopInventoryAdjustmentDetails.Count, lineNo);
                    progressHandler.ShowProgressMessage("Processing " + lineNo.ToString() + " of " + shopInventoryAdjustmentDetails.Count.ToString());
                }

                // The item is looked up by ItemUserCode, and SingleOrDefault throws if that code
                // matches more than one item.
                var item = new ShopInventory().GetRecords(_mDAL, adjustment.ItemUserCode, null, null, null, null, null, this._saccoSettings, null).SingleOrDefault();

                // For example, CurrQuantity 4 and NewQuantity 9 writes a QuantityIn of 5, priced
                // at NewPrice and dated with the converted reference and transaction dates.
                if (adjustment.NewQuantity > adjustment.CurrQuantity)
                {
                    ShopInventoryMovement shopInventoryMovement = new ShopInventoryMovement()
                    {
                        DocNo = userDocNo,
                        ItemSysCode = item.ItemSysCode,
                        TransType = "INV. ADJUSTMENT",
                        Description = "INV. ADJUSTMENT",
                        QuantityIn = adjustment.NewQuantity - adjustment.CurrQuantity,
                        QuantityOut = 0,
                        CostPrice = adjustment.NewPrice,
                        SellPrice = adjustment.NewPrice,
                        BranchCode = strBranchCode,
                        AuditUser = PostUser,
                        DocDate = Utils.ConvertUserDateToMySQL(RefDateInUser),
                        TransDate = Utils.ConvertUserDateToMySQL(TransDateInUser),
                        PeriodCode = PeriodCode,

                    };

                    shopInventoryMovement.SaveAsNew(_mDAL, DBName);
                }

                // For example, CurrValue 100 and NewValue 160 debits the item's asset account and
                // credits AdjusmentAccount with 60.
                if (adjustment.NewValue > adjustment.CurrValue)
                {
                    Account debitAccount = new Account().GetAccount(_mDAL, item.AssetsAccount, this._saccoSettings.ClassCode);


                    Accounting accPostAdjustment = new Accounting(_mDAL, this._saccoSettings, _mDAL.GetServerDateTime(),
                        this._AllFinPeriods, null);

                    accPostAdjustment.PostTransaction(DBName,
                        PeriodCode,
                        PeriodName,
                        debitAccount,
                        AdjusmentAccount,
                        "INV. ADJUSTMENT",
                        strUserDocNo,
                        adjustment.NewValue - adjustment.CurrValue,
                        PostUser,
                        "",
                        "",
                        "INV. ADJUSTMENT",
                        null,
                        null,
                        RefDateInUser, strBranchCode, "", "");

                }

                if (adjustment.NewPrice > adjustment.CurrPrice)
                {

                    item.AverageCost = adjustment.CurrPrice;
                    item.SaveAsEdit(_mDAL, item.ItemUserCode);

                }

                // For a shortfall, the movement carries the difference as QuantityOut; for
                // example, CurrQuantity 9 and NewQuantity 6 gives 3.
                if (adjustment.NewQuantity < adjustment.CurrQuantity)
                {
                    ShopInventoryMovement shopInventoryMovement = new ShopInventoryMovement()
                    {
                        DocNo = userDocNo,
                        ItemSysCode = item.ItemSysCode,
                        TransType = "INV. ADJUSTMENT",
                        Description = "INV. ADJUSTMENT",
                        QuantityIn = 0,
                        QuantityOut = adjustment.CurrQuantity - adjustment.NewQuantity,
                        CostPrice = adjustment.NewPrice,
                        BranchCode = strBranchCode,
                        AuditUser = PostUser,
                        DocDate = Utils.ConvertUserDateToMySQL(RefDateInUser),
                        TransDate = Utils.ConvertUserDateToMySQL(TransDateInUser),
                        PeriodCode = PeriodCode
                    };

                    shopInventoryMovement.SaveAsNew(_mDAL, DBName);
                }

                // For example, CurrValue 160 and NewValue 100 debits AdjusmentAccount and credits
                // the item's asset account with 60.
                if (adjustment.NewValue < adjustment.CurrValue)
                {

                    Account creditAccount = new Account().GetAccount(_mDAL, item.AssetsAccount, this._saccoSettings.ClassCode);

                    Accounting accPostAdjustment = new Accounting(_mDAL, this._saccoSettings, _mDAL.GetServerDateTime(),
                        this._AllFinPeriods, null);

                    accPostAdjustment.PostTransaction(
                        DBName,
                        PeriodCode,
                        PeriodName,
                        AdjusmentAccount,
                        creditAccount,
                        "INV. ADJUSTMENT",
                        strUserDocNo,
                        adjustment.CurrValue - adjustment.NewValue,
                        PostUser,
                        "",
                        "",
                        "INV. ADJUSTMENT",
                        null,
                        null,
                        RefDateInUser, strBranchCode, "", ""
                        );
                }

                if (adjustment.NewPrice < adjustment.CurrPrice)
                {
                    item.AverageCost = adjustment.CurrPrice;
                    item.SaveAsEdit(_mDAL, item.ItemUserCode);
                }

                // This direct update is the last step for the item, so whenever the two prices
                // differ, the stored AverageCost ends up as NewPrice, whatever the earlier
                // SaveAsEdit wrote.
                if (adjustment.NewPrice != adjustment.CurrPrice)
                {
                    _mDAL.ExecuteQuery("UPDATE Main.ShopInventory" +
                               " SET AverageCost='" + adjustment.NewPrice.ToString() + "' WHERE ItemUserCode='" + Utils.ReplaceChars(adjustment.ItemUserCode) + "'");
                }
            }

            return userDocNo;

        }

        /// <summary>
        /// Returns a new account number under the preset shop customer prepayment control account,
        /// and sets CustomerCtrlAcc to that control account's UserCode. Here _mDAL is the
        /// parameter, not the class field, so every lookup runs on the connection the caller passes
        /// in.
        /// </summary>
        public string GenerateShopCustomerAccount(DAL _mDAL, out string CustomerCtrlAcc)
        {
            try
            {

                // Reads the preset entry for the customer control account; SingleOrDefault throws
                // if more than one preset matches.
                PresetAccounts presetAcc = new PresetAccounts().GetRecords(
                    _mDAL, PresetAccountsConstants.Default_Shop_Customers_Prepayment_Ctrl_Acc).SingleOrDefault();

                if (presetAcc == null)
                {
                    throw new LantaBexException("Please setup Customers Ctrl A/C");
                }

                string CustomerCtrlAccNo = presetAcc.AccountNo;

                if (String.IsNullOrWhiteSpace(CustomerCtrlAccNo))
                {
                    throw new LantaBexException("Invalid Customers Ctrl Account");
                }

                Account CustomerCtrlAccount = new Account().GetAccount(_mDAL, CustomerCtrlAccNo, this._saccoSettings.ClassCode);

                if (CustomerCtrlAccount == null)
                {
                    throw new LantaBexException("Invalid Customers Ctrl Account");
                }

                // The control account must exist, have a UserCode and be a liability account; each
                // failed check stops the method before an account number is generated.
                if (CustomerCtrlAccount.UserCode == null)
                {
                    throw new LantaBexException("Invalid Customers Ctrl Account");
                }
                else if (!CustomerCtrlAccount.IsLiabilityAccount)
                {
                    throw new LantaBexException("Customer prepayment account must be a liability account");
                }

                // The out value is set only after every check has passed. When an exception is
                // thrown, the caller gets no control account code.
                CustomerCtrlAcc = CustomerCtrlAccount.UserCode;

                Accounting acc = new Accounting(_mDAL, this._saccoSettings, this._serverDateTime, this._AllFinPeriods, null);

                // The new number is generated from the control account, so the customer account
                // sits under it.
                string customerAcc = acc.GenerateNewAccountNo(CustomerCtrlAccount, this._saccoSettings.ClassCode);

                return customerAcc;
            }
            catch (Exception ex)
            {
                // Every failure, including the checks above, is rethrown with this prefix. For
                // example, a missing preset reads "Failed to generate Customer Account : Please
                // setup Customers Ctrl A/C".
                throw new LantaBexException("Failed to generate Customer Account : " + ex.Message);
            }
        }

        /// <summary>
        /// Works the same way as the customer version, but reads the preset supplier prepayment
        /// control account and requires it to be an asset account instead of a liability account.
        /// </summary>
        public string GenerateShopSupplierAccount(DAL _mDAL, out string SupplierCtrlAcc)
        {
            try
            {

                PresetAccounts presetAcc = new PresetAccounts().GetRecords(_mDAL,
                    PresetAccountsConstants.Default_Shop_Suppliers_Prepayment_Ctrl_Acc).SingleOrDefault();

                if (presetAcc == null)
                {
                    throw new LantaBexException("Please setup Suppliers Ctrl A/C");
                }

                string SupplierCtrlAccNo = presetAcc.AccountNo;

                if (String.IsNullOrWhiteSpace(SupplierCtrlAccNo))
                {
                    throw new LantaBexException("Invalid Suppliers Ctrl Account");
                }

                Account SupplierCtrlAccount = new Account().GetAccount(_mDAL, SupplierCtrlAccNo, this._saccoSettings.ClassCode);

                if (SupplierCtrlAccount == null)
                {
                    throw new LantaBexException("Invalid Suppliers Ctrl Account");
                }

                // The same checks apply as for customers, except that the account must be an asset
                // account; any failed check stops the method before a number is generated.
                if (SupplierCtrlAccount.UserCode == null)
                {
                    throw new LantaBexException("Invalid Suppliers Ctrl Account");
                }
                else if (!SupplierCtrlAccount.IsAssetAccount)
                {
                    throw new LantaBexException("Supplier prepayment account must be an asset account");
                }

                // The out value is set only once the control account has passed every check.
                SupplierCtrlAcc = SupplierCtrlAccount.UserCode;

                Accounting acc = new Accounting(_mDAL, this._saccoSettings, this._serverDateTime, this._AllFinPeriods, null);

                string supplierAcc = acc.GenerateNewAccountNo(SupplierCtrlAccount, this._saccoSettings.ClassCode);

                return supplierAcc;
            }
            catch (Exception ex)
            {
                // All errors, the validation messages included, are rethrown with the supplier
                // prefix, so the caller sees one kind of exception.
                throw new LantaBexException("Failed to generate Supplier Account : " + ex.Message);
            }
        }
    }
}
