/*
 * Posts a stock purchase into an already open database transaction. It checks the inputs and
 * writes one purchase header. Each item line then gets an accounting entry, an inventory movement
 * and a queued detail row. Each payment line gets a paying account chosen by its payment type and
 * an entry against the purchases-payments control account. Item values enter the control account
 * and payments leave it, so the two totals must agree within one unit. Credit purchases also
 * create a supplier invoice and an invoice statement row, and detail and payment rows are saved
 * only after every payment line has been handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using ClosedXML.Excel;
using System.Reflection;
using System.Data;

namespace LantaBex.Common.Core
{
    public partial class ShopManager
    {
        /// <summary>
        /// Validates the purchase, writes header, inventory, accounting, invoice, detail and
        /// payment rows through _mDAL, and returns an empty string on success. Any rule it breaks
        /// raises LantaBexException, so the caller must treat an exception as a failed post. Rows
        /// written before the throw sit in the caller's open transaction, and whether they are kept
        /// depends on how the caller ends it.
        /// </summary>
        public string PostPurchase(SaccoSettings saccoSetting, ShopSettings shopSettings, ServerDateTime serverDateTime, string UserName, string BranchCode, string TransactionType, decimal TotalTransactionAmount, string TransDate,string DocDate, string PostPeriod, string DBName, List<ShopTransactionItems> shopTransactionItems, List<ShopPaymentDetails> shopPaymentDetails,ShopSuppliers supplier,string SupplierDocNo)
        {
            // Every write below goes through _mDAL and expects one enclosing transaction, so the
            // method refuses to run without one instead of leaving partial rows committed on their
            // own.
            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            if (Utils.StringIsNullOrWhiteSpace(UserName))
            {
                throw new LantaBexException("Invalid username");
            }

            if (Utils.StringIsNullOrWhiteSpace(BranchCode))
            {
                throw new LantaBexException("Invalid Branch Code");
            }

            // SupplierCode stays empty for a purchase with no supplier. The header saves this
            // value, while the credit-sale branch later replaces it with the payment line's own
            // supplier code for the invoice statement.
            string SupplierCode = string.Empty;

            if (supplier != null)
            {
                SupplierCode = supplier.SupplierCode;
            }

            // Null and empty lists are checked separately but give the same messages, so a caller
            // cannot tell an empty list from a missing one.
            if (shopTransactionItems == null)
            {
                throw new LantaBexException("Nothing to Post");
            }

            if (shopPaymentDetails == null)
            {
                throw new LantaBexException("Invalid Payment Options");
            }

            if (shopTransactionItems.Count == 0)
            {
                throw new LantaBexException("Nothing to Post");
            }

            if (shopPaymentDetails.Count == 0)
            {
                throw new LantaBexException("Invalid Payment Options");
            }

            // The accounting helper is built from the instance fields, not from the saccoSetting
            // and serverDateTime parameters. It is shared by every item and payment posting below.
            Accounting mAcc = new Accounting(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods, null);
            // The purchases-payments control account links the two sides of the purchase. Item
            // lines post into it and payment lines post out of it. SingleOrDefault throws if more
            // than one preset row matches this key, and gives null, which is rejected just below,
            // when none does.
            PresetAccounts PurchasesPaymentsControlAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_Purchases_Payments_Ctrl_Acc).SingleOrDefault();

            if (PurchasesPaymentsControlAccount == null)
            {
                throw new LantaBexException("Invalid Purchase Payments Ctrl A/c");
            }

            if (Utils.StringIsNullOrWhiteSpace(PurchasesPaymentsControlAccount.AccountNo))
            {
                throw new LantaBexException("Invalid Purchase Payments Ctrl A/c");
            }
            // The preset account number is resolved against the sacco's class code into the full
            // Account whose UserCode is stored on every payment row.
            Account PurchasesPaymentsControlAccountDetails = new Account().GetAccount(_mDAL, PurchasesPaymentsControlAccount.AccountNo, saccoSetting.ClassCode);

            //generate SysTransNo
            string SysTransNo = GenerateShopSysTranNo(saccoSetting.LatestDB,ShopTransactionTypes.PURCHASES);

            List<ShopTransactionsDetails> shopTransactionsDetails = new List<ShopTransactionsDetails>();
            decimal TotalTaxAmount = new decimal();
            decimal TotalPaymentAmount = new decimal();
            decimal TotalTransAmount = new decimal();
            decimal TotalCashPayment = new decimal();
            decimal TotalDiscount = new decimal();
            // RefDate is the user-entered transaction date in MySQL form and is used for the
            // header's PostDate and RefDate. The header's TransDate comes from the server date
            // instead.
            string RefDate = Utils.ConvertUserDateToMySQL(TransDate);
            string InvoiceNo = "";
            // Payment lines are grouped by case-insensitive type. Cashier and cash totals are used
            // to reject a mix of the two, and the discount total is saved on the header as
            // discount received.
            decimal TotalCashierPayment = shopPaymentDetails.Where(paymentItem => Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.CashierPayment)).Sum(pItem => pItem.Amount);
            TotalCashPayment= shopPaymentDetails.Where(paymentItem => Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.CashPayment)).Sum(pItem => pItem.Amount);
            TotalDiscount = shopPaymentDetails.Where(paymentItem => Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.DiscountAllowedPayment)).Sum(pItem => pItem.Amount);

            // A purchase may be paid by the teller's cashier account or by a named cash account,
            // not both. For example, cashier 200 plus cash 300 is rejected even if the grand total
            // balances.
            if(TotalCashierPayment>decimal.Zero && TotalCashPayment > decimal.Zero)
            {
                throw new LantaBexException("You cannot post cash to two different cash accounts");
            }

            // The purchase value is the sum of Price times Quantity over all lines, before any
            // tax. For example, 4 at 250 plus 2 at 100 gives 1200.
            TotalTransAmount = shopTransactionItems.Sum(lineitem => lineitem.Price * lineitem.Quantity);
            TotalPaymentAmount = shopPaymentDetails.Sum(lineitem => lineitem.Amount);

            // Mismatch is payments minus purchase value. For example, items 1200 and payments
            // 1200.80 give 0.80, which passes. Payments of 1201.50 give 1.50, which is rejected.
            decimal Mismatch = TotalPaymentAmount - TotalTransAmount;

            // The tolerance is one currency unit in either direction. This check and the one below
            // compare the same absolute difference, so the first one always throws before the
            // second is reached, even when payments exceed the purchase value.
            if (Math.Abs(TotalTransAmount - TotalPaymentAmount) > Convert.ToDecimal(1))
            {
                throw new LantaBexException("Total Purchase Amount is more than Total Amount Paid");
            }

            if (Math.Abs(Mismatch) > Convert.ToDecimal(1))
            {
                throw new LantaBexException("Purchase amount should be equal to Paid amount");
            }

            // This first pass only checks rules that span payment lines, before anything is
            // written: a positive credit-sale line needs a supplier, and a positive prepayment
            // line needs a supplier document number.
            foreach (ShopPaymentDetails paymentItem in shopPaymentDetails)
            {
                if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.CreditSalePayment) && paymentItem.Amount > decimal.Zero)
                {
                    //This transaction must have supplier in it//
                    InvoiceNo = SysTransNo.Replace("SL", "INV");

                    if (supplier == null)
                    {
                        throw new LantaBexException("Missing Supplier Details");
                    }
                }

                if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.Prepayment) && paymentItem.Amount > decimal.Zero && Utils.StringIsNullOrWhiteSpace(SupplierDocNo))
                {
                    throw new LantaBexException("Supplier Doc No is required for prepayments");

                }

            }

            // With no supplier the document number falls back to the generated system number. This
            // means a supplier document number given for a supplier-less purchase is replaced.
            if (supplier == null)
            {
                SupplierDocNo = SysTransNo;
            }

            // The header is saved before any item or payment line is checked in detail. Its
            // NetAmount is the sum of all payment lines, discount lines included, and its
            // TransTotalAmount is the item total.
            ShopTransactions shopTransactions = new ShopTransactions
            {
                ApproveUser = UserName,
                BillNo = "",
                BranchCode = BranchCode,
                CaptureUser = UserName,
                CustomerCode = "",
                Description = TransactionType, DestinationBranchCode = "",
                DiscountAllowed = 0,
                DiscountReceived = TotalDiscount,
                DocNo = SupplierDocNo,
                DocStatus = "Posted",
                InvoiceNo = InvoiceNo,
                NetAmount = TotalPaymentAmount,
                PeriodCode = PostPeriod,
                PostDate = RefDate,
                Posted = "Y",
                PostUser = UserName,
                PurchaseOrderNo = "",
                RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat,
                ReceiptNo = "",
                RefDate = RefDate,
                SalesOrderNo = "",
                SalesPerson = "",
                SourceBranchCode = BranchCode,
                SupplierCode = SupplierCode,
                SysTransNo = SysTransNo,
                TotalTax = TotalTaxAmount,
                TransactionType = TransactionType, //sales, payment, invoice, etc
                TransDate = serverDateTime.DateInMySQLFormat,
                TransTime = serverDateTime.TimeInMySQLFormat,
                TransTotalAmount = TotalTransAmount, //total before tax
                UnclearedBalance = 0
            };

            //post shop transactions
            shopTransactions.SaveAsNew(_mDAL, saccoSetting.LatestDB);

            //save transactions items
            foreach (ShopTransactionItems lineitem in shopTransactionItems)
            {
                // Item code, inventory lookup and quantity are checked here, per line, after the
                // header has already been written. A bad line therefore stops the post part-way
                // through the transaction.
                if (Utils.StringIsNullOrWhiteSpace(lineitem.ItemCode))
                {
                    throw new LantaBexException("Invalid Item Code");
                }
                // SingleOrDefault throws if the item code matches more than one inventory record.
                // No match gives null, which is rejected below.
                var shopItem = new ShopInventory().GetRecords(_mDAL, lineitem.ItemCode,_saccoSettings).SingleOrDefault();
                if (shopItem == null)
                {
                    throw new LantaBexException("Invalid Item Code");
                }

                //get the costing account of this item
                var Account = new Account().GetAccount(_mDAL, shopItem.AssetsAccount, saccoSetting.ClassCode);
               
                // Quantity must be strictly positive. Price is not checked on its own, so a
                // negative price shows up only as a negative line value.
                if (lineitem.Quantity <= 0)
                {
                    throw new LantaBexException("Invalid Quantity for " + lineitem.ItemName);
                }
                decimal LineTotalValue = new decimal();
                // For example, Quantity 4 at Price 250 gives 1000, posted from the item's assets
                // account against the control account.
                LineTotalValue = lineitem.Price * lineitem.Quantity;
                // A zero line value, such as a free item at price 0, posts nothing to accounting
                // but still records the inventory movement and detail row below.
                if (LineTotalValue < 0)
                {
                    throw new LantaBexException("Invalid Line Purchase value for " + lineitem.ItemName);
                }
                else if (LineTotalValue > 0)
                {
                    //post to accounting
                    mAcc.PostTransaction(saccoSetting.LatestDB, saccoSetting.LatestPeriodCode, saccoSetting.LatestPeriodName, Account, PurchasesPaymentsControlAccountDetails,
                            TransactionType, SysTransNo, LineTotalValue, UserName, shopItem.ItemSysCode, shopItem.ItemSysCode, TransactionType + ":  " + lineitem.Quantity.ToString() + shopItem.ItemName + " @ " + lineitem.Price.ToString(),
                            (SaccoMember)null, (SaccoMember)null, serverDateTime.DateInMySQLFormat, BranchCode, (string)null, "");
                }

                //inventory movement stuff
                ShopInventoryMovement shopMovement = new ShopInventoryMovement
                {
                    TransType = TransactionType,
                    AuditUser = UserName, //always the user who actioned this in the background
                    BranchCode = BranchCode,
                    Description = TransactionType,
                    DocNo = SysTransNo, //for reporting later           
                    ItemSysCode = shopItem.ItemSysCode,
                    CostPrice = lineitem.Price,
                    SellPrice = lineitem.Price,
                    QuantityIn = lineitem.Quantity,
                    QuantityOut = 0,
                    DocDate = serverDateTime.DateInMySQLFormat,
                    TransDate = serverDateTime.DateInMySQLFormat,
                    PeriodCode = _saccoSettings.LatestPeriodCode
                    
                };

                // Inventory movements are saved immediately, line by line, while detail rows are
                // only collected here and saved after all payments succeed.
                shopMovement.SaveAsNew(_mDAL, saccoSetting.LatestDB);

                // RowNo carries the caller's line ordering into the saved detail row.
                shopTransactionsDetails.Add(new ShopTransactionsDetails()
                {
                    Description = TransactionType,
                    ItemDiscount = 0,
                    ItemSysCode = shopItem.ItemSysCode,
                    PercentageDiscount = 0,
                    Price = lineitem.Price, 
                    Quantity = lineitem.Quantity,
                    SysTransNo = SysTransNo,
                    RowNo=lineitem.RowNo
                });
            }

            // Payment rows are collected here and saved at the end. A zero-amount line is never
            // added.
            List<ShopTransactionsPayments> shopTransactionsPayments = new List<ShopTransactionsPayments>();


            // Each payment line resolves one paying account according to its type, then posts the
            // amount from the control account to that account. The type test is case-insensitive,
            // and an unknown type throws.
            foreach (ShopPaymentDetails paymentItem in shopPaymentDetails)
            {
                //what is this paymemt
                Account payingAccount = null;
                PresetAccounts presetAccount = null;
                string PostingDescription = "";

                // Negative amounts are rejected outright. Zero amounts pass but skip every branch
                // body and the posting below, so they leave no trace.
                if (paymentItem.Amount < 0)
                {
                    throw new LantaBexException("Invalid Payment amount of " + paymentItem.Amount.ToString() + " By " + paymentItem.PaymentType);
                }

                // The payment row is filled in before its type is known. It is added to the list
                // only if the amount is positive and a usable paying account was found.
                ShopTransactionsPayments ShopTrasPay = new ShopTransactionsPayments();
                ShopTrasPay.ClassCode = saccoSetting.ClassCode;
                ShopTrasPay.Amount = paymentItem.Amount;
                ShopTrasPay.ChequeNo = "";
                ShopTrasPay.DocNo = paymentItem.DocNo;
                ShopTrasPay.PaymentDate = serverDateTime.DateInMySQLFormat; //pull from the server date
                ShopTrasPay.PaymentType = paymentItem.PaymentType;
                ShopTrasPay.PeriodCode = saccoSetting.LatestPeriodCode;
                ShopTrasPay.SysTransNo = SysTransNo;
                ShopTrasPay.ReferenceNo = paymentItem.DocNo;

                // Bank, card swipe and cheque payments all use the bank account named on the
                // payment line, and each checks that it resolves to an account.
                if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.BankDepositPayment))
                {
                    if (paymentItem.Amount != decimal.Zero)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(paymentItem.AccountNo))
                        {
                            throw new LantaBexException("Invalid Bank Account");
                        }
                        payingAccount = new Account().GetAccount(_mDAL, paymentItem.AccountNo, saccoSetting.ClassCode);
                        if (payingAccount == null)
                        {
                            throw new LantaBexException("Invalid Bank Account");
                        }

                        PostingDescription = "Purchase Payment By Bank. Ref " + paymentItem.DocNo;

                    }

                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.CardSwipePayment))
                {
                    if (paymentItem.Amount != decimal.Zero)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(paymentItem.AccountNo))
                        {
                            throw new LantaBexException("Invalid Card Swipe Bank Account");
                        }
                        payingAccount = new Account().GetAccount(_mDAL, paymentItem.AccountNo, saccoSetting.ClassCode);
                        if (payingAccount == null)
                        {
                            throw new LantaBexException("Invalid Card Swipe Bank Account");
                        }

                        PostingDescription = "Purchase Payment By Card Swipe. Ref " + paymentItem.DocNo;

                    }

                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.CashierPayment))
                {
                    // Cashier payments ignore the line's AccountNo. They use the teller record of
                    // the posting user, so that user must be a teller.
                    if (paymentItem.Amount != decimal.Zero)
                    {
                        //get his teller account

                        Teller teller = new Teller().GetRecords(_mDAL, UserName).SingleOrDefault();
                        if (teller == null)
                        {
                            throw new LantaBexException("Invalid Teller Account");
                        }
                        payingAccount = new Account().GetAccount(_mDAL, teller.AccountCode, saccoSetting.ClassCode);

                        PostingDescription = "Purchase Payment By Cashier.";


                    }

                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.CashPayment))
                {
                    // The cash account comes from the line itself. A null lookup result is not
                    // checked here but is rejected by the shared check after the branches.
                    if (paymentItem.Amount != decimal.Zero)
                    {
                        TotalCashPayment = paymentItem.Amount;
                        if (Utils.StringIsNullOrWhiteSpace(paymentItem.AccountNo))
                        {
                            throw new LantaBexException("Invalid Cash Account");
                        }

                        payingAccount = new Account().GetAccount(_mDAL, paymentItem.AccountNo, saccoSetting.ClassCode);

                        PostingDescription = "Purchase Payment By Cash.";

                    }
                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.ChequePayment))
                {
                    if (paymentItem.Amount != decimal.Zero)
                    {

                        if (Utils.StringIsNullOrWhiteSpace(paymentItem.AccountNo))
                        {
                            throw new LantaBexException("Invalid Cheque Payment Bank Account");
                        }
                        payingAccount = new Account().GetAccount(_mDAL, paymentItem.AccountNo, saccoSetting.ClassCode);
                        if (payingAccount == null)
                        {
                            throw new LantaBexException("Invalid Cheque Payment Bank Account");
                        }

                        PostingDescription = "Purchase Payment By Cheque. Ref " + paymentItem.DocNo;

                    }

                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.CreditNotePayment))
                {
                    // Credit notes, discounts, gift vouchers and loyalty redemptions each use a
                    // fixed preset account instead of an account on the line. The paying account's
                    // own null check is left to the shared validation after the branches.
                    if (paymentItem.Amount != decimal.Zero)
                    {

                        presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_Sales_Credit_Note_Acc).SingleOrDefault();
                        if (presetAccount == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        payingAccount = new Account().GetAccount(_mDAL, presetAccount.AccountNo, saccoSetting.ClassCode);
                        PostingDescription = "Purchase Payment By Credit Note. Ref " + paymentItem.DocNo;


                    }


                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.CreditSalePayment))
                {
                    // A credit purchase posts the amount to the payables preset account and opens
                    // a supplier invoice for it. The supplier comes from the payment line, not
                    // from the method's supplier argument.
                    if (paymentItem.Amount != decimal.Zero)
                    {
                        if (paymentItem.Supplier == null)
                        {
                            throw new LantaBexException("Supplier details missing");
                        }

                        SupplierCode = paymentItem.Supplier.SupplierCode;
                        presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_Payables_Acc).SingleOrDefault();
                        if (presetAccount == null)
                        {
                            throw new LantaBexException("Invalid Payables Preset Account");
                        }
                        payingAccount = new Account().GetAccount(_mDAL, presetAccount.AccountNo, saccoSetting.ClassCode);
                        if(payingAccount == null)
                        {
                            throw new LantaBexException("Invalid Payables Account");
                        }

                        PostingDescription = "Purchase Payment By Credit/Invoice. Ref " + paymentItem.Supplier.SupplierCode;

                        // String.Replace swaps every "PC" in the system number for "PINV", so the
                        // invoice number follows the purchase number. The header, already saved,
                        // keeps the InvoiceNo set in the first pass.
                        InvoiceNo = SysTransNo.Replace("PC", "PINV");

                        // Two records are written for the invoice: a statement entry crediting the
                        // supplier with the amount, and the invoice itself, whose opening balance
                        // equals the amount, with nothing paid yet.
                        ShopInvoiceStatement invoiceStatement = new ShopInvoiceStatement();

                        ShopInvoices shopInvoices = new ShopInvoices();

                        //record transactions to the Invoice
                        invoiceStatement.InvoiceNo = InvoiceNo;
                        invoiceStatement.BranchCode = BranchCode;
                        invoiceStatement.SupplierCode = SupplierCode;
                        invoiceStatement.Debit = 0;
                        invoiceStatement.Credit = paymentItem.Amount;
                        invoiceStatement.RefUser = UserName;
                        invoiceStatement.RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat;
                        invoiceStatement.PostDate = RefDate;
                        invoiceStatement.TransDate = RefDate;
                        invoiceStatement.SysTransNo = SysTransNo;
                        invoiceStatement.TransTime = serverDateTime.TimeInMySQLFormat;
                        invoiceStatement.TransactionType = TransactionType;
                        invoiceStatement.PeriodCode = saccoSetting.LatestPeriodCode;
                        invoiceStatement.ActivityRef = TransactionType;
                        invoiceStatement.Description = TransactionType + " Ref No: " + SysTransNo;
                        invoiceStatement.DocNo = SupplierDocNo;

                        // The statement row goes into the latest period database, like the other
                        // transaction rows.
                        invoiceStatement.SaveAsNew(_mDAL, saccoSetting.LatestDB);

                        //record the invoices
                        shopInvoices.BranchCode = BranchCode;
                        shopInvoices.Amount = paymentItem.Amount;
                        // Balance and RepaymentAmount start at the full amount, with
                        // LastPaidAmount 0. For example, a 5000 credit purchase opens an invoice
                        // owing 5000.
                        shopInvoices.Balance = paymentItem.Amount;
                        shopInvoices.CustomerCode = null;
                        shopInvoices.Description = PostingDescription;
                        shopInvoices.DocNo = SupplierDocNo;
                        shopInvoices.InvoiceNo = InvoiceNo;
                        shopInvoices.LastPaidAmount = 0;
                        shopInvoices.LastPaidDate = serverDateTime.DateInMySQLFormat;
                        shopInvoices.PaymentTerms = "";
                        shopInvoices.PostDate = serverDateTime.DateInMySQLFormat;
                        shopInvoices.RefDate = serverDateTime.DateInMySQLFormat;
                        shopInvoices.ReferenceNo = "";
                        shopInvoices.RepaymentAmount = paymentItem.Amount;
                        shopInvoices.StartDate = serverDateTime.DateInMySQLFormat;
                        shopInvoices.SupplierCode = paymentItem.Supplier.SupplierCode;
                        shopInvoices.SysTransNo = SysTransNo;
                        shopInvoices.TransDate = serverDateTime.DateInMySQLFormat;
                        shopInvoices.TransDBName = saccoSetting.LatestDB;
                        shopInvoices.TransPeriodCode = saccoSetting.LatestPeriodCode;

                        //invoice must primarily exist in the shopinvoices form
                        shopInvoices.SaveAsNew(_mDAL);

                    }
                    
                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.DiscountAllowedPayment))
                {
                    if (paymentItem.Amount != decimal.Zero)
                    {
                        // The discount is posted against the discount-received preset account. The
                        // header's DiscountReceived was already set from the summed discount lines
                        // before this loop.
                        TotalDiscount = paymentItem.Amount;
                        presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_Discount_Received_Acc).SingleOrDefault();
                        if (presetAccount == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        payingAccount = new Account().GetAccount(_mDAL, presetAccount.AccountNo, saccoSetting.ClassCode);
                        PostingDescription = "Purchase Payment By Discount. Ref " + paymentItem.DocNo;

                    }
                    
                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.GiftVoucherPayment))
                {
                    if (paymentItem.Amount != decimal.Zero)
                    {

                        presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_Sales_Gift_Voucher_Acc).SingleOrDefault();
                        if (presetAccount == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        payingAccount = new Account().GetAccount(_mDAL, presetAccount.AccountNo, saccoSetting.ClassCode);

                        PostingDescription = "Purchase Payment By Gift Voucher. Ref " + paymentItem.DocNo;


                    }


                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.LoyaltyRedeemPayment))
                {
                    if (paymentItem.Amount != decimal.Zero)
                    {
                        presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_Sales_Redeem_Points_Acc).SingleOrDefault();
                        if (presetAccount == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        payingAccount = new Account().GetAccount(_mDAL, presetAccount.AccountNo, saccoSetting.ClassCode);
                        PostingDescription = "Purchase Payment By Loyalty Points Redeem. Ref " + paymentItem.DocNo;

                    }


                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.MobilePayment))
                {
                    // Mobile payments choose the preset account by MobilePayType. That comparison
                    // uses == and so is case-sensitive, unlike the payment type test. An unlisted
                    // mobile type throws.
                    if (paymentItem.Amount != decimal.Zero)
                    {
                        if (paymentItem.MobilePayType == ShopPaymentMobileConstants.MPESATransfer)
                        {
                            presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_MPESA_Transfer_Account).SingleOrDefault();
                        }
                        else if (paymentItem.MobilePayType == ShopPaymentMobileConstants.MPESAPayBill)
                        {
                            presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_MPESA_Paybill_Account).SingleOrDefault();
                        }
                        else if (paymentItem.MobilePayType == ShopPaymentMobileConstants.LipaNaMPESA)
                        {
                            presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_Lipa_Na_MPESA_Account).SingleOrDefault();
                        }
                        else if (paymentItem.MobilePayType == ShopPaymentMobileConstants.OrangeMoney)
                        {
                            presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_ORANGE_Acc).SingleOrDefault();
                        }
                        else if (paymentItem.MobilePayType == ShopPaymentMobileConstants.AirtelMoney)
                        {
                            presetAccount = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_AIRTEL_Acc).SingleOrDefault();
                        }
                        else
                        {
                            throw new LantaBexException("Invalid Mobile Payment Option");
                        }

                        if (presetAccount == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        payingAccount = new Account().GetAccount(_mDAL, presetAccount.AccountNo, saccoSetting.ClassCode);
                        PostingDescription = "Purchase Payment By Mobile (" + paymentItem.MobilePayType + ") . Ref " + paymentItem.DocNo;

                    }


                }
                else if (Utils.EqualsIgnoreCase(paymentItem.PaymentType, ShopPaymentMode.Prepayment))
                {
                    // A prepayment draws on the supplier's own prepaid account, named on the
                    // payment line's supplier.
                    if (paymentItem.Amount != decimal.Zero)
                    {
                        if (paymentItem.Supplier == null)
                        {
                            throw new LantaBexException("Supplier details missing");
                        }

                        SupplierCode = paymentItem.Supplier.SupplierCode;
                        string AccountNo = paymentItem.Supplier.AccountNo;

                        payingAccount = new Account().GetAccount(_mDAL, AccountNo, saccoSetting.ClassCode);

                        // The balance must be zero or more and at least the amount. For example, a
                        // balance of 500 allows a payment of 500 but rejects 600.
                        decimal Balance = mAcc.GetAccountBalance(payingAccount.UserCode);
                        
                        if(Balance < decimal.Zero)
                        {
                            throw new LantaBexException("Prepaid balance must be positive to allow for payments via prepayments");
                        }

                        if(paymentItem.Amount > Balance)
                        {
                            throw new LantaBexException("Prepayment amount is more than the prepayment balance");
                        }

                        PostingDescription = "Purchase Payment By Prepayment. Ref " + paymentItem.Supplier.SupplierCode;

                    }

                }
                else
                {
                    throw new LantaBexException("Invalid Payment Mode");

                }

                // Only positive amounts are posted. The account must exist, be active and allow
                // transactions, and all three failures give the same message.
                if (paymentItem.Amount > decimal.Zero)
                {
                    //here now we add the tran to the lines of the found account
                    if (payingAccount == null)
                    {
                        throw new LantaBexException("Invalid Paying Account for " + paymentItem.Amount.ToString() + " by " + paymentItem.PaymentType);
                    }
                    if (payingAccount.Active == false)
                    {
                        throw new LantaBexException("Invalid Paying Account for " + paymentItem.Amount.ToString() + " by " + paymentItem.PaymentType);

                    }
                    if (payingAccount.Transacting == false)
                    {
                        throw new LantaBexException("Invalid Paying Account for " + paymentItem.Amount.ToString() + " by " + paymentItem.PaymentType);

                    }
                    ShopTrasPay.Description = PostingDescription;
                    // The stored row mirrors the ledger posting: the control account is debited
                    // and the paying account credited, in the same order as the PostTransaction
                    // arguments below.
                    ShopTrasPay.DebitAccount = PurchasesPaymentsControlAccountDetails.UserCode;
                    ShopTrasPay.CreditAccount = payingAccount.UserCode;
                    shopTransactionsPayments.Add(ShopTrasPay);

                    // Together with the item postings this brings the control account back to the
                    // mismatch between payments and purchase value, which is at most one unit.
                    mAcc.PostTransaction(saccoSetting.LatestDB, saccoSetting.LatestPeriodCode, saccoSetting.LatestPeriodName, PurchasesPaymentsControlAccountDetails, payingAccount,
                        TransactionType + " Payment", SysTransNo, paymentItem.Amount, UserName,null,null, PostingDescription,
                        (SaccoMember)null, (SaccoMember)null, serverDateTime.DateInMySQLFormat, BranchCode, (string)null, "");

                }

            }

            // Detail and payment rows are written only after every item and payment line has
            // passed its checks and been posted.
            foreach (ShopTransactionsDetails shopTrasDetails in shopTransactionsDetails)
            {
                shopTrasDetails.SaveAsNew(_mDAL, saccoSetting.LatestDB);
            }

            foreach (ShopTransactionsPayments shopPayments in shopTransactionsPayments)
            {
                shopPayments.SaveAsNew(_mDAL, saccoSetting.LatestDB);
            }

            // Success always returns an empty string. Failures are reported only by exceptions.
            return "";

        }
        
    }
}
