/*
 * Posts one customer receipt against one or more shop invoices, inside a database transaction the
 * caller must already hold. Input checks come first, then the shop receivables account is looked
 * up and a single system transaction number is generated. That number is shared by the transaction
 * header, every ledger posting, every invoice statement line and every payment row. Each payment
 * line is matched to a source account by its payment type and posted as a debit to that source and
 * a credit to receivables. Then each invoice gets a credit statement line, and last of all the
 * collected payment rows are saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public partial class ShopManager
    {
        /// <summary>
        /// Returns an empty string once every write has been made; any failed check throws a
        /// LantaBexException instead. The writes happen in a fixed order: the header first, then
        /// the ledger postings (one per positive payment line, made while the lines are validated),
        /// then the invoice statement lines, then the payment rows. A throw partway through leaves
        /// the writes already made in the caller's open transaction. TotalTransactionAmount,
        /// DocDate and shopSettings are not read by this method.
        /// </summary>
        public string PostCustomerInvoiceReceipt(ShopCustomers Customer, decimal dblExcessPayment, SaccoSettings saccoSetting,
           ShopSettings shopSettings, ServerDateTime serverDateTime, string UserName, string BranchCode,
           string TransactionType, decimal TotalTransactionAmount, string TransDate, string DocDate, string PostPeriod, string DBName, List<ShopInvoiceReceiptItems> shopInvoiceReceiptItems,
           List<ShopPaymentDetails> shopPaymentDetails)
        {
            // All saves and postings below go through _mDAL, so they share the transaction it
            // holds.
            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            if (Utils.StringIsNullOrWhiteSpace(UserName))
            {
                throw new LantaBexException("Invalid username");
            }

            string strCustomerCode = string.Empty;

            // A null list and an empty list fail with the same message, checked in two steps.
            if (shopInvoiceReceiptItems == null)
            {
                throw new LantaBexException("Nothing to Post");
            }

            if (shopPaymentDetails == null)
            {
                throw new LantaBexException("Invalid Payment Options");
            }

            if (shopInvoiceReceiptItems.Count == 0)
            {
                throw new LantaBexException("Nothing to Post");
            }

            if (shopPaymentDetails.Count == 0)
            {
                throw new LantaBexException("Invalid Payment Options");
            }

            // The customer code is required here for every receipt, not only for prepayment. It is
            // written to the header and to each statement line.
            if (Customer == null)
            {
                throw new LantaBexException("Invalid Customer No");
            }

            string strAccNo = Customer.CustomerCode;

            if (Utils.StringIsNullOrWhiteSpace(strAccNo))
            {
                throw new LantaBexException("Invalid Customer No");
            }

            strCustomerCode = Customer.CustomerCode;            
            // Only the first invoice's number is checked for blank. It becomes the header's
            // InvoiceNo, even when several invoices are paid in one receipt.
            string strPrevInvoiceNo = shopInvoiceReceiptItems[0].InvoiceNo;            

            if (Utils.StringIsNullOrWhiteSpace(strPrevInvoiceNo))
            {
                throw new LantaBexException("Invalid Invoice No");
            }

            // A single Accounting instance is reused for the prepayment balance check and for
            // every ledger posting in the loop below.
            Accounting clsAccounting = new Accounting(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods, null);
            // SingleOrDefault throws if the preset code matches more than one row. With no row it
            // returns null, which is rejected next.
            PresetAccounts _DefaultSalesDebtorsAcc = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_Receivables_Acc).SingleOrDefault();
            if (_DefaultSalesDebtorsAcc == null)
            {
                throw new LantaBexException("Invalid Sales Receivables A/c");
            }

            if (Utils.StringIsNullOrWhiteSpace(_DefaultSalesDebtorsAcc.AccountNo))
            {
                throw new LantaBexException("Invalid Sales Receivables A/c");
            }

            // The receivables account is the credit side of every posting this method makes. It is
            // looked up in the sacco's class code.
            Account accTransferTo = new Account().GetAccount(_mDAL, _DefaultSalesDebtorsAcc.AccountNo, saccoSetting.ClassCode);            
            // One number ties all the records written below together as a single receipt.
            string SysTranNo = GenerateShopSysTranNo(saccoSetting.LatestDB, TransactionType);            
            decimal dblAmtPosted;
            decimal dblTotalAmt;
            // The allowed difference between the invoice total and the payment total is 0.1.
            decimal dblRoundingAmt = Convert.ToDecimal(0.1);
            decimal dblDiscountAmt = 0;
            // dblTotalAmt is the amount applied to invoices. dblAmtPosted is the amount tendered
            // across all payment lines, discount lines included.
            dblTotalAmt = shopInvoiceReceiptItems.Sum(lineitem => lineitem.ReceiptAmount);
            dblAmtPosted = shopPaymentDetails.Sum(lineitem => lineitem.Amount);
            

            string strDate = Utils.ConvertUserDateToMySQL(TransDate);

            if (dblTotalAmt != dblAmtPosted)
            {
                // The test subtracts absolute values in one direction only. For example, invoices
                // 1000.00 against payments 999.95 gives 0.05, which passes. Payments of 999.80
                // give 0.20, which throws. Payments of 1005 give -5, which is not above 0.1, so it
                // passes.
                if (Math.Abs(dblTotalAmt) - Math.Abs(dblAmtPosted) > dblRoundingAmt)
                {
                    throw new LantaBexException("Total Amount Received " + Utils.FormatPesa(dblAmtPosted) + " should be equal to total invoices amount " + Utils.FormatPesa(dblTotalAmt));
                }
            }

            // The header is built from the payment total, not the invoice total. NetAmount and
            // TransTotalAmount both take dblAmtPosted.
            ShopTransactions trans = new ShopTransactions();

            trans.ApproveUser = UserName;
            trans.BillNo = "";
            trans.BranchCode = BranchCode;
            trans.CaptureUser = UserName;
            trans.CustomerCode = strCustomerCode;
            trans.Description = TransactionType;
            trans.DestinationBranchCode = "";
            // The discount total is the sum of the payment lines whose type matches the discount
            // mode, ignoring case. Those same lines are still posted to the ledger in the loop
            // like any other payment.
            trans.DiscountAllowed = shopPaymentDetails.Where(p => Utils.EqualsIgnoreCase(p.PaymentType, ShopPaymentMode.DiscountAllowedPayment)).Sum(p => p.Amount);
            trans.DiscountReceived = Decimal.Zero;
            trans.DocNo = SysTranNo;
            trans.DocStatus = "Posted";
            trans.InvoiceNo = strPrevInvoiceNo;
            trans.NetAmount = dblAmtPosted;
            trans.PeriodCode = PostPeriod;
            // PostDate and RefDate come from the user-supplied TransDate. TransDate and TransTime
            // below come from the serverDateTime argument instead.
            trans.PostDate = strDate;
            trans.Posted = "Y";
            trans.PostUser = UserName;
            trans.PurchaseOrderNo = "";
            // The audit stamp is read fresh from the data layer, separately from the
            // serverDateTime parameter.
            trans.RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat;
            trans.ReceiptNo = "";
            trans.RefDate = strDate;
            trans.SalesOrderNo = "";
            trans.SalesPerson = "";
            trans.SourceBranchCode = BranchCode;
            trans.SupplierCode = "";
            trans.SysTransNo = SysTranNo;
            trans.TotalTax = Decimal.Zero;
            trans.TransactionType = TransactionType;
            trans.TransDate = serverDateTime.DateInMySQLFormat;
            trans.TransTime = serverDateTime.TimeInMySQLFormat;
            trans.TransTotalAmount = dblAmtPosted;
            trans.UnclearedBalance = Decimal.Zero;
            // The header is saved before any payment line is validated. A later throw leaves it
            // written inside the open transaction.
            trans.SaveAsNew(_mDAL, saccoSetting.LatestDB);

            // Payment rows are held in memory and saved only after the invoice statement lines, so
            // they are written only once every check has passed.
            List<ShopTransactionsPayments> allPayments = new List<ShopTransactionsPayments>();
            foreach (ShopPaymentDetails receipt in shopPaymentDetails)
            {
                // These locals are reset for each payment line. A zero-amount line keeps
                // accTransFrom null and is neither posted nor saved.
                string _CrVoucherAcc = "";
                ShopTransactionsPayments payment = new ShopTransactionsPayments();
                Account accTransFrom = null;
                PresetAccounts accPre = null;
                string posting_narration = "";

                payment.ClassCode = saccoSetting.ClassCode;
                payment.Amount = receipt.Amount;
                payment.ChequeNo = "";
                payment.DocNo = receipt.DocNo;
                payment.PaymentDate = serverDateTime.DateInMySQLFormat;
                payment.PaymentType = receipt.PaymentType;
                // Payment rows use the latest period code from settings, while the header and
                // statement lines use PostPeriod.
                payment.PeriodCode = saccoSetting.LatestPeriodCode;
                payment.SysTransNo = SysTranNo;
                payment.ReferenceNo = receipt.DocNo;

                // Negative amounts are rejected here. From this point amount is either zero or
                // positive, so each branch below only acts when it is non-zero.
                if (receipt.Amount < 0)
                {
                    throw new LantaBexException("Invalid Payment amount of " + receipt.Amount + " By " + receipt.PaymentType);
                }

                // Bank deposit, card swipe and cheque use the same pattern. The line must name an
                // account, and that account must exist in the sacco's class code.
                if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.BankDepositPayment))
                {
                    if (receipt.Amount != 0)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(receipt.AccountNo))
                        {
                            throw new LantaBexException("Invalid Bank Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, receipt.AccountNo, saccoSetting.ClassCode);

                        if (accTransFrom == null)
                        {
                            throw new LantaBexException("Invalid Bank Account");
                        }

                        posting_narration = "Invoice Receipt By Bank. Ref " + receipt.DocNo;
                    }                    
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.CardSwipePayment))
                {
                    if (receipt.Amount != 0)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(receipt.AccountNo))
                        {
                            throw new LantaBexException("Invalid Card Swipe Bank Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, receipt.AccountNo, saccoSetting.ClassCode);

                        if (accTransFrom == null)
                        {
                            throw new LantaBexException("Invalid Card Swipe Bank Account");
                        }

                        posting_narration = "Invoice Receipt By Card Swipe. Ref " + receipt.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.CashierPayment))
                {
                    if (receipt.Amount != 0)
                    {
                        // The cashier's till account is found from the teller record of the
                        // posting user, not from the payment line. A user with no teller record
                        // cannot take cashier payments.
                        Teller teller = new Teller().GetRecords(_mDAL, UserName).SingleOrDefault();

                        if (teller == null)
                        {
                            throw new LantaBexException("Invalid Teller Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, teller.AccountCode, saccoSetting.ClassCode);
                        posting_narration = "Invoice Receipt By Cashier.";
                    }
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.CashPayment))
                {
                    // The cash branch does not null-check the looked-up account itself. A missing
                    // account is caught by the receiving-account check after the branches.
                    if (receipt.Amount != 0)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(receipt.AccountNo))
                        {
                            throw new LantaBexException("Invalid Cash Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, receipt.AccountNo, saccoSetting.ClassCode);
                        posting_narration = "Invoice Receipt By Cash.";
                    }
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.ChequePayment))
                {
                    if (receipt.Amount != 0)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(receipt.AccountNo))
                        {
                            throw new LantaBexException("Invalid Cheque Payment Bank Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, receipt.AccountNo, saccoSetting.ClassCode);

                        if (accTransFrom == null)
                        {
                            throw new LantaBexException("Invalid Cheque Payment Bank Account");
                        }

                        posting_narration = "Invoice Receipt By Cheque. Ref " + receipt.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.CreditNotePayment))
                {
                    // Credit note, discount, gift voucher, loyalty redeem and mobile payments take
                    // their source account from a preset account code, not from the payment line.
                    if (receipt.Amount != 0)
                    {
                        _CrVoucherAcc = PresetAccountsConstants.Default_Shop_Sales_Credit_Note_Acc;
                        accPre = new PresetAccounts().GetRecords(_mDAL, _CrVoucherAcc).SingleOrDefault();

                        if (accPre == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, accPre.AccountNo, saccoSetting.ClassCode);
                        posting_narration = "Invoice Receipt By CreditNote. Ref " + receipt.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.CreditSalePayment))
                {
                    // A credit sale line is allowed only with a zero amount. It then passes
                    // through without posting anything.
                    if (receipt.Amount != 0)
                    {
                        throw new LantaBexException("Cannot post a credit sale while posting receipts");
                    }
                    
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.DiscountAllowedPayment))
                {
                    if (receipt.Amount != 0)
                    {
                        dblDiscountAmt = receipt.Amount;
                        _CrVoucherAcc = PresetAccountsConstants.Default_Shop_Discount_Allowed_Acc;
                        accPre = new PresetAccounts().GetRecords(_mDAL, _CrVoucherAcc).SingleOrDefault();

                        if (accPre == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, accPre.AccountNo, saccoSetting.ClassCode);
                        posting_narration = "Invoice Receipt By Discount. Ref " + receipt.DocNo;
                    }                    
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.GiftVoucherPayment))
                {
                    if (receipt.Amount != 0)
                    {
                        _CrVoucherAcc = PresetAccountsConstants.Default_Shop_Sales_Gift_Voucher_Acc;
                        accPre = new PresetAccounts().GetRecords(_mDAL, _CrVoucherAcc).SingleOrDefault();

                        if (accPre == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, accPre.AccountNo, saccoSetting.ClassCode);
                        posting_narration = "Invoice Receipt By Gift Voucher. Ref " + receipt.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.LoyaltyRedeemPayment))
                {
                    if (receipt.Amount != 0)
                    {
                        _CrVoucherAcc = PresetAccountsConstants.Default_Shop_Sales_Redeem_Points_Acc;
                        accPre = new PresetAccounts().GetRecords(_mDAL, _CrVoucherAcc).SingleOrDefault();

                        if (accPre == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, accPre.AccountNo, saccoSetting.ClassCode);
                        posting_narration = "Invoice Receipt By Loyalty Points Redeem. Ref " + receipt.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.MobilePayment))
                {
                    // The mobile sub-type picks one of five preset accounts, and any other value
                    // throws. The sub-type text also appears in the posting narration.
                    if (receipt.Amount != 0)
                    {
                        if (receipt.MobilePayType == ShopPaymentMobileConstants.MPESATransfer)
                        {
                            _CrVoucherAcc = PresetAccountsConstants.Default_Shop_MPESA_Transfer_Account;
                            accPre = new PresetAccounts().GetRecords(_mDAL, _CrVoucherAcc).SingleOrDefault();
                        }
                        else if (receipt.MobilePayType == ShopPaymentMobileConstants.MPESAPayBill)
                        {
                            _CrVoucherAcc = PresetAccountsConstants.Default_Shop_MPESA_Paybill_Account;
                            accPre = new PresetAccounts().GetRecords(_mDAL, _CrVoucherAcc).SingleOrDefault();
                        }
                        else if (receipt.MobilePayType == ShopPaymentMobileConstants.LipaNaMPESA)
                        {
                            _CrVoucherAcc = PresetAccountsConstants.Default_Shop_Lipa_Na_MPESA_Account;
                            accPre = new PresetAccounts().GetRecords(_mDAL, _CrVoucherAcc).SingleOrDefault();
                        }
                        else if (receipt.MobilePayType == ShopPaymentMobileConstants.OrangeMoney)
                        {
                            _CrVoucherAcc = PresetAccountsConstants.Default_Shop_ORANGE_Acc;
                            accPre = new PresetAccounts().GetRecords(_mDAL, _CrVoucherAcc).SingleOrDefault();
                        }
                        else if (receipt.MobilePayType == ShopPaymentMobileConstants.AirtelMoney)
                        {
                            _CrVoucherAcc = PresetAccountsConstants.Default_Shop_AIRTEL_Acc;
                            accPre = new PresetAccounts().GetRecords(_mDAL, _CrVoucherAcc).SingleOrDefault();
                        }
                        else
                        {
                            throw new LantaBexException("Invalid Mobile Payment Option");
                        }

                        if (accPre == null)
                        {
                            throw new LantaBexException("Invalid Preset Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, accPre.AccountNo, saccoSetting.ClassCode);
                        posting_narration = "Invoice Receipt By Mobile (" + receipt.MobilePayType + ") . Ref " + receipt.DocNo;
                    }

                }
                else if (Utils.EqualsIgnoreCase(receipt.PaymentType, ShopPaymentMode.Prepayment))
                {
                    // For prepayment, the source is the customer's own account, and the amount
                    // must not exceed its current balance. For example, a balance of 500 allows a
                    // receipt of 500 but rejects 600. A negative balance rejects any amount.
                    if (receipt.Amount != 0)
                    {
                        if (Customer == null)
                        {
                            throw new LantaBexException("Customer details missing");
                        }

                        strCustomerCode = Customer.CustomerCode;
                        string strAccountNo = Customer.AccountNo;

                        if (Utils.StringIsNullOrWhiteSpace(strAccountNo))
                        {
                            throw new LantaBexException("Invalid Customer Account");
                        }

                        accTransFrom = new Account().GetAccount(_mDAL, strAccountNo, saccoSetting.ClassCode);
                        // The balance comes from the Accounting helper using the account's
                        // UserCode.
                        decimal dblBalance = clsAccounting.GetAccountBalance(accTransFrom.UserCode);

                        if (dblBalance < 0)
                        {
                            throw new LantaBexException("Insufficient prepaid balance");
                        }
                        else if (receipt.Amount > dblBalance)
                        {
                            throw new LantaBexException("Insufficient prepaid balance");
                        }

                        posting_narration = "Invoice Receipt By Prepayment. Ref " + Customer.CustomerCode;
                    }
                }
                else
                {
                    // Payment types are compared ignoring case. A type that matches none of the
                    // known modes fails the whole receipt.
                    throw new LantaBexException("Invalid Payment Mode");
                }

                // Because negatives already threw, this covers every non-zero line. The source
                // account must exist and be both active and transacting before it is posted.
                if (receipt.Amount > 0)
                {
                    if (accTransFrom == null)
                    {
                        throw new LantaBexException("Invalid Receiving Account for " + receipt.Amount + " by " + receipt.PaymentType);
                    }

                    if (!accTransFrom.Active)
                    {
                        throw new LantaBexException("Invalid Receiving Account for " + receipt.Amount + " by " + receipt.PaymentType);
                    }

                    if (!accTransFrom.Transacting)
                    {
                        throw new LantaBexException("Invalid Receiving Account for " + receipt.Amount + " by " + receipt.PaymentType);
                    }
                    payment.Description = posting_narration;
                    payment.DebitAccount = accTransFrom.UserCode;
                    // The payment row records the same debit and credit accounts as the ledger
                    // posting made just below.
                    payment.CreditAccount = accTransferTo.UserCode;
                    allPayments.Add(payment);

                    // Each positive payment line becomes its own ledger posting from the source
                    // account to receivables. It uses the latest database, period and server date
                    // from settings, and its description is the transaction type followed by "
                    // Receipt".
                    clsAccounting.PostTransaction(saccoSetting.LatestDB, saccoSetting.LatestPeriodCode, saccoSetting.LatestPeriodName,
                        accTransFrom, accTransferTo, TransactionType + " Receipt", SysTranNo, receipt.Amount, UserName, null, null,
                        posting_narration, null, null, serverDateTime.DateInMySQLFormat, BranchCode, null, "");
                }


            }


            // Invoice lines are checked only after all ledger postings are made. An overpaid
            // invoice therefore throws after those postings already sit in the transaction.
            foreach (ShopInvoiceReceiptItems invoice in shopInvoiceReceiptItems)
            {
                // An invoice with balance 300 and receipt 350 throws; a receipt of 300 passes.
                // Each invoice is checked against its own balance only.
                if (invoice.InvoiceBalance < invoice.ReceiptAmount)
                {
                    throw new LantaBexException("Paid amount cannot exceed invoice balance for invoice number " + invoice.InvoiceNo);
                }

                // Each invoice gets one statement line with a zero debit and a credit equal to the
                // amount received. The system transaction number serves as both the document
                // number and the receipt number.
                ShopInvoiceStatement state = new ShopInvoiceStatement();
                state.ActivityRef = ShopReceiptTypes.CUSTOMER_RECEIPT;
                state.TransactionType = ShopReceiptTypes.CUSTOMER_RECEIPT;
                state.PeriodCode = PostPeriod;
                state.SysTransNo = SysTranNo;
                state.PostDate = strDate;
                state.TransDate = strDate;
                state.TransTime = serverDateTime.DateTimeStampInMySQLFormat;
                state.DocNo = SysTranNo;
                // The customer code captured before the payment loop is used here, so it is the
                // same on every statement line.
                state.CustomerCode = strAccNo;
                state.Description = ShopReceiptTypes.CUSTOMER_RECEIPT + " " + SysTranNo;
                state.BranchCode = BranchCode;
                state.RefUser = UserName;
                state.InvoiceNo = invoice.InvoiceNo;
                state.ReceiptNo = SysTranNo;
                state.Debit = 0;
                state.Credit = invoice.ReceiptAmount;

                // Statement lines are saved to DBName. The header and payment rows go to the
                // sacco's latest database.
                state.SaveAsNew(_mDAL, DBName);
            }

            // Only payment lines with a positive amount reach this list. All of them are saved
            // once the invoice checks have passed.
            foreach (ShopTransactionsPayments payment in allPayments)
            {
                payment.SaveAsNew(_mDAL, saccoSetting.LatestDB);
            }

            return "";
        }

        public void PostReturnInwards(SaccoSettings saccoSetting,
            ShopSettings shopSettings, ServerDateTime serverDateTime, string UserName, string BranchCode,
            string TransactionType, decimal TotalTransactionAmount, string TransDate, string DocDate, string PostPeriod, string DBName, List<ShopTransactionItems> shopTransactionItems,
            List<ShopPaymentDetails> shopPaymentDetails, ShopCustomers customer = null)
        {
        }

        public void PostReturnOutwards(SaccoSettings saccoSetting,
            ShopSettings shopSettings, ServerDateTime serverDateTime, string UserName, string BranchCode,
            string TransactionType, decimal TotalTransactionAmount, string TransDate, string DocDate, string PostPeriod, string DBName, List<ShopTransactionItems> shopTransactionItems,
            List<ShopPaymentDetails> shopPaymentDetails, ShopSuppliers supplier = null)
        {
        }
    }
}
