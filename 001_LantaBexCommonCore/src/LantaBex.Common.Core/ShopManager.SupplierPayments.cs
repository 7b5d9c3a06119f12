/*
 * Posts two kinds of shop documents through the shared data layer `_mDAL` and returns the system
 * transaction number each one generates. PostSupplierInvoicePayment checks that the payment lines
 * add up to the invoice receipts plus any excess prepayment, within 0.50. It then saves a
 * ShopTransactions header and, for each positive payment line, posts a ledger entry between the
 * preset payables account and the account for that payment type. After that it posts the excess
 * prepayment, writes one invoice statement row per invoice and saves the payment records last.
 * PostShopBranchTransfer checks stock per item at the source branch, writes outgoing inventory
 * movements, then saves the header and its detail rows. Both methods build their Accounting object
 * and period data from the instance fields `_saccoSettings`, `_serverDateTime` and
 * `_AllFinPeriods`.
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
        /// Records a payment to one supplier against one or more invoices and returns the new
        /// PostTransNo. Rows are saved and ledger entries posted as the method goes, so a later
        /// check can still throw after earlier writes. That is why it refuses to run unless `_mDAL`
        /// already has an open SQL transaction.
        /// </summary>
        public string PostSupplierInvoicePayment(ShopSuppliers Supplier, decimal dblExcessPayment, SaccoSettings saccoSetting, ShopSettings shopSettings, ServerDateTime serverDateTime,
                                     string UserName, string BranchCode, string TransactionType, decimal TotalTransactionAmount, string TransDate, string DocDate, string PostPeriod, string DBName,
                                     List<ShopInvoiceReceiptItems> shopInvoicePaymentItems, List<ShopPaymentDetails> shopPaymentDetails)
        {

            // The header, ledger postings, statements and payment records are all written through
            // `_mDAL`, so they all join this one transaction.
            if (this._mDAL.GetTransaction() == null) { throw new LantaBexException("Must be called in SQL Transaction"); }
            if (Utils.StringIsNullOrWhiteSpace(UserName)) { throw new LantaBexException("Invalid username"); }

            // A null list and an empty list are both rejected, with the same message for each
            // list.
            if (shopInvoicePaymentItems == null) { throw new LantaBexException("Nothing to Post"); }
            if (shopPaymentDetails == null) { throw new LantaBexException("Invalid Payment Options"); }
            if (shopInvoicePaymentItems.Count == 0) { throw new LantaBexException("Nothing to Post"); }
            if (shopPaymentDetails.Count == 0) { throw new LantaBexException("Invalid Payment Options"); }

            if (Supplier == null) { throw new LantaBexException("Invalid Supplier No"); }
            string SupplierCode = Supplier.SupplierCode;
            if (Utils.StringIsNullOrWhiteSpace(SupplierCode)) { throw new LantaBexException("Invalid Supplier No"); }

            // Only the first invoice item is checked here. The loop over invoice items checks each
            // InvoiceNo again before writing statements.
            if (Utils.StringIsNullOrWhiteSpace(shopInvoicePaymentItems[0].InvoiceNo)) { throw new LantaBexException("Invalid Invoice No"); }

            // The Accounting helper is built from the instance fields, not from the saccoSetting
            // and serverDateTime parameters. It is reused for every ledger posting and for the
            // prepayment balance lookup.
            Accounting accounting = new Accounting(this._mDAL, this._saccoSettings, this._serverDateTime, _AllFinPeriods, null);
            // SingleOrDefault gives null when the preset has no record and throws when it has more
            // than one. This payables account is the first account in every payment-line posting
            // and the second in the excess-prepayment posting.
            PresetAccounts pPrepaymentAccount = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_Payables_Acc)).SingleOrDefault();
            if (pPrepaymentAccount == null) { throw new LantaBexException("Invalid Payments Payables A/c"); }
            if (Utils.StringIsNullOrWhiteSpace(pPrepaymentAccount.AccountNo)) { throw new LantaBexException("Invalid Payments Payables A/c"); }
            // The account is resolved under the caller's class code, the same way as every paying
            // account below.
            Account prepaymentAccount = new Account().GetAccount(this._mDAL, pPrepaymentAccount.AccountNo, saccoSetting.ClassCode);

            // One number is generated per call. It serves as header DocNo and SysTransNo, as the
            // ledger reference, as the statement ReceiptNo and in statement descriptions.
            string PostTransNo = this.GenerateShopSysTranNo(saccoSetting.LatestDB, TransactionType);

            decimal dblTotalAmount = 0;
            decimal totalPaidAmount = 0;
            decimal dblDiscount = 0;
            // The amount by which the payment total may differ from invoices plus prepayment
            // before the post is refused.
            decimal ToleranceAmount = Convert.ToDecimal(0.50);

            // The user-entered date becomes PostDate and RefDate. TransDate fields use the server
            // date instead.
            string newTransDate = LantaBex.Common.Utilities.Utils.ConvertUserDateToMySQL(TransDate);

            // Example: invoice receipts total 1000.00 and excess 200.00 give 1200.00. Payment
            // lines of 1199.60 differ by 0.40 and pass. Lines of 1199.40 differ by 0.60 and throw.
            totalPaidAmount = shopInvoicePaymentItems.Sum(lineitem => lineitem.ReceiptAmount);
            dblTotalAmount = shopPaymentDetails.Sum(lineitem => lineitem.Amount);
            if (totalPaidAmount + dblExcessPayment != dblTotalAmount)
            {
                // The difference is taken between absolute values, so the sign of either side does
                // not widen or narrow the tolerance.
                if (System.Math.Abs(System.Math.Abs(totalPaidAmount + dblExcessPayment) - System.Math.Abs(dblTotalAmount)) > ToleranceAmount)
                {
                    throw new LantaBexException("Total Amount Paid " + Utils.FormatPesa(dblTotalAmount) + " should be equal to total invoices amount " + Utils.FormatPesa(totalPaidAmount) + " Plus Prepayments " + Utils.FormatPesa(dblExcessPayment));
                }
            }

            //MAIN SHOPTRANSACTION
            ShopTransactions pvb1 = new ShopTransactions();
            pvb1.ApproveUser = UserName;
            pvb1.BillNo = "";
            pvb1.BranchCode = BranchCode;
            pvb1.CaptureUser = UserName;
            pvb1.SupplierCode = SupplierCode;
            pvb1.Description = TransactionType;
            pvb1.DestinationBranchCode = "";
            // DiscountAllowed on the header is the sum of every payment line whose type matches
            // the discount mode, compared case-insensitively.
            pvb1.DiscountAllowed = shopPaymentDetails.Where(p => Utils.EqualsIgnoreCase(p.PaymentType, ShopPaymentMode.DiscountAllowedPayment)).Sum(p => p.Amount);
            pvb1.DiscountReceived = 0;
            pvb1.DocNo = PostTransNo;
            pvb1.DocStatus = "Posted";
            pvb1.InvoiceNo = "";
            // NetAmount and TransTotalAmount are the payment-line total, which includes any excess
            // prepayment, not the invoice total.
            pvb1.NetAmount = dblTotalAmount;
            pvb1.PeriodCode = PostPeriod;
            pvb1.PostDate = newTransDate;
            pvb1.Posted = "Y";
            pvb1.PostUser = UserName;
            pvb1.PurchaseOrderNo = "";
            pvb1.RecAuditDate = this._mDAL.GetServerDateTime().DateTimeStampInMySQLFormat; ;
            pvb1.ReceiptNo = "";
            pvb1.RefDate = newTransDate;
            pvb1.SalesOrderNo = "";
            pvb1.SalesPerson = "";
            pvb1.SourceBranchCode = BranchCode;
            pvb1.CustomerCode = "";
            pvb1.SysTransNo = PostTransNo;
            pvb1.TotalTax = 0;
            pvb1.TransactionType = TransactionType;
            pvb1.TransDate = serverDateTime.DateInMySQLFormat;
            pvb1.TransTime = serverDateTime.TimeInMySQLFormat;
            pvb1.TransTotalAmount = dblTotalAmount;
            pvb1.UnclearedBalance = 0;
            // The excess prepayment is stored on the header as well as being posted separately
            // below.
            pvb1.PrepaidAmount = dblExcessPayment;
            // The header is saved before any payment line is validated, so it relies on the
            // enclosing transaction if a later line throws.
            pvb1.SaveAsNew(_mDAL, saccoSetting.LatestDB);

            // Payment records are collected here and saved only after the invoice statements, at
            // the end of the method.
            List<ShopTransactionsPayments> lstShopTransactionsPayments = new List<ShopTransactionsPayments>();
            foreach (ShopPaymentDetails lineitem in shopPaymentDetails)
            {
                // These start empty for every line, so an account from a previous line is never
                // reused.
                Account payingAccount = null;
                PresetAccounts presetAcc = null;
                string Narration = "";

                // Every line gets its payment record filled in. It is only added to the list when
                // its amount is positive.
                ShopTransactionsPayments pShopTransPayment = new ShopTransactionsPayments();
                pShopTransPayment.ClassCode = saccoSetting.ClassCode;
                pShopTransPayment.Amount = lineitem.Amount;
                pShopTransPayment.ChequeNo = "";
                pShopTransPayment.DocNo = lineitem.DocNo;
                pShopTransPayment.PaymentDate = serverDateTime.DateInMySQLFormat;
                pShopTransPayment.PaymentType = lineitem.PaymentType;
                pShopTransPayment.PeriodCode = saccoSetting.LatestPeriodCode;
                pShopTransPayment.SysTransNo = PostTransNo;
                pShopTransPayment.ReferenceNo = lineitem.DocNo;

                // Negative amounts are refused. A zero amount passes, skips every account lookup
                // below and is never posted or recorded.
                if (lineitem.Amount < 0) { throw new LantaBexException("Invalid Payment amount of " + lineitem.Amount.ToString() + " By " + lineitem.PaymentType); }

                // Payment types are matched case-insensitively. Each branch sets payingAccount and
                // Narration only for a non-zero amount, and an unknown type throws at the final
                // else.
                if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.BankDepositPayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(lineitem.AccountNo)) { throw new LantaBexException("Invalid Bank Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, lineitem.AccountNo, saccoSetting.ClassCode);
                        if (payingAccount == null) { throw new LantaBexException("Invalid Bank Account"); }
                        Narration = "Invoice Payment By Bank. Ref " + lineitem.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.CardSwipePayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(lineitem.AccountNo)) { throw new LantaBexException("Invalid Card Swipe Bank Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, lineitem.AccountNo, saccoSetting.ClassCode);
                        if (payingAccount == null) { throw new LantaBexException("Invalid Card Swipe Bank Account"); }
                        Narration = "Invoice Payment By Card Swipe. Ref " + lineitem.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.CashierPayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        // The teller is looked up by the posting user's name, and payment comes
                        // from that teller's AccountCode.
                        Teller pTeller = (new Teller().GetRecords(this._mDAL, UserName)).SingleOrDefault();
                        if (pTeller == null) { throw new LantaBexException("Invalid Teller Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, pTeller.AccountCode, saccoSetting.ClassCode);
                        Narration = "Invoice Payment By Cashier.";
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.CashPayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(lineitem.AccountNo)) { throw new LantaBexException("Invalid Cash Account"); }
                        // No null check is made here. A missing account is caught by the
                        // payingAccount check below, since the amount is positive.
                        payingAccount = new Account().GetAccount(this._mDAL, lineitem.AccountNo, saccoSetting.ClassCode);
                        Narration = "Invoice Payment By Cash.";
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.ChequePayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        if (Utils.StringIsNullOrWhiteSpace(lineitem.AccountNo)) { throw new LantaBexException("Invalid Cheque Payment Bank Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, lineitem.AccountNo, saccoSetting.ClassCode);
                        if (payingAccount == null) { throw new LantaBexException("Invalid Cheque Payment Bank Account"); }
                        Narration = "Invoice Payment By Cheque. Ref " + lineitem.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.CreditNotePayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        // Credit-note payments draw on the preset sales credit-note account, not
                        // an account supplied on the line.
                        presetAcc = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_Sales_Credit_Note_Acc)).SingleOrDefault();
                        if (presetAcc == null) { throw new LantaBexException("Invalid Preset Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, presetAcc.AccountNo, saccoSetting.ClassCode);
                        Narration = "Invoice Payment By CreditNote. Ref " + lineitem.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.CreditSalePayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        // A credit-sale line is allowed only with a zero amount. Any other amount
                        // aborts the whole post.
                        throw new LantaBexException("Cannot post a credit sale while posting payments");
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.DiscountAllowedPayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        dblDiscount = lineitem.Amount;
                        // Discount lines draw on the preset discount-allowed account.
                        presetAcc = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_Discount_Allowed_Acc)).SingleOrDefault();
                        if (presetAcc == null) { throw new LantaBexException("Invalid Preset Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, presetAcc.AccountNo, saccoSetting.ClassCode);
                        Narration = "Invoice Payment By Discount. Ref " + lineitem.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.GiftVoucherPayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        presetAcc = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_Sales_Gift_Voucher_Acc)).SingleOrDefault();
                        if (presetAcc == null) { throw new LantaBexException("Invalid Preset Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, presetAcc.AccountNo, saccoSetting.ClassCode);
                        Narration = "Invoice Payment By Gift Voucher. Ref " + lineitem.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.LoyaltyRedeemPayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        presetAcc = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_Sales_Redeem_Points_Acc)).SingleOrDefault();
                        if (presetAcc == null) { throw new LantaBexException("Invalid Preset Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, presetAcc.AccountNo, saccoSetting.ClassCode);
                        Narration = "Invoice Payment By Loyalty Points Redeem. Ref " + lineitem.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.MobilePayment))
                {
                    if (lineitem.Amount != 0)
                    {
                        // The mobile subtype is compared with ==, so unlike PaymentType it is
                        // case-sensitive. Five subtypes each map to their own preset account, and
                        // any other value throws.
                        if (lineitem.MobilePayType == ShopPaymentMobileConstants.MPESATransfer)
                        {
                            presetAcc = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_MPESA_Transfer_Account)).SingleOrDefault();
                        }
                        else if (lineitem.MobilePayType == ShopPaymentMobileConstants.MPESAPayBill)
                        {
                            presetAcc = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_MPESA_Paybill_Account)).SingleOrDefault();
                        }
                        else if (lineitem.MobilePayType == ShopPaymentMobileConstants.LipaNaMPESA)
                        {
                            presetAcc = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_Lipa_Na_MPESA_Account)).SingleOrDefault();
                        }
                        else if (lineitem.MobilePayType == ShopPaymentMobileConstants.OrangeMoney)
                        {
                            presetAcc = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_ORANGE_Acc)).SingleOrDefault();
                        }
                        else if (lineitem.MobilePayType == ShopPaymentMobileConstants.AirtelMoney)
                        {
                            presetAcc = (new PresetAccounts().GetRecords(this._mDAL, PresetAccountsConstants.Default_Shop_AIRTEL_Acc)).SingleOrDefault();
                        }
                        else { throw new LantaBexException("Invalid Mobile Payment Option"); }

                        // Reached only when one of the five subtypes matched, so this catches a
                        // subtype whose preset record is missing.
                        if (presetAcc == null) { throw new LantaBexException("Invalid Preset Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, presetAcc.AccountNo, saccoSetting.ClassCode);
                        Narration = "Invoice Payment By Mobile (" + lineitem.MobilePayType + ") . Ref " + lineitem.DocNo;
                    }
                }
                else if (Utils.EqualsIgnoreCase(lineitem.PaymentType, ShopPaymentMode.Prepayment))
                {

                    if (lineitem.Amount != 0)
                    {
                        if (Supplier == null) { throw new LantaBexException("Supplier details missing"); }
                        string supplierAccountNo = Supplier.AccountNo;
                        if (Utils.StringIsNullOrWhiteSpace(supplierAccountNo)) { throw new LantaBexException("Invalid Supplier Account"); }
                        payingAccount = new Account().GetAccount(this._mDAL, supplierAccountNo, saccoSetting.ClassCode);

                        // The supplier's balance must cover the line. Example: a balance of 300
                        // with a prepayment line of 350 throws, and a line of 300 passes. A
                        // negative balance is refused outright.
                        decimal supplierBalance = accounting.GetAccountBalance(payingAccount.UserCode);
                        if (supplierBalance < 0) { throw new LantaBexException("Insufficient prepaid balance"); }
                        if (lineitem.Amount > supplierBalance) { throw new LantaBexException("Insufficient prepaid balance"); }

                        // This narration references the supplier code, where the other modes
                        // reference the line's DocNo.
                        Narration = "Invoice Payment By Prepayment. Ref " + Supplier.SupplierCode;

                    }

                }
                else { throw new LantaBexException("Invalid Payment Mode"); }

                // The supplier name is appended in upper case to every line's narration, including
                // lines that end up not posted.
                Narration += " to " + Supplier.SupplierName.ToUpper();
                // Only positive lines reach the ledger. Zero lines fall through with nothing
                // written.
                if (lineitem.Amount > 0)
                {
                    // These checks apply to every payment mode, so the branches that skip their
                    // own null check are covered here too. The account must exist, be Active and
                    // be Transacting.
                    if (payingAccount == null) { throw new LantaBexException("Invalid Paying Account for " + lineitem.Amount.ToString() + " by " + lineitem.PaymentType); }
                    if (!payingAccount.Active) { throw new LantaBexException("Invalid Paying Account for " + lineitem.Amount.ToString() + " by " + lineitem.PaymentType); }
                    if (!payingAccount.Transacting) { throw new LantaBexException("Invalid Paying Account for " + lineitem.Amount.ToString() + " by " + lineitem.PaymentType); }

                    pShopTransPayment.Description = Narration;
                    // The payment record names the payables account as debit and the paying
                    // account as credit. PostTransaction below receives them in that same order.
                    pShopTransPayment.DebitAccount = prepaymentAccount.UserCode;
                    pShopTransPayment.CreditAccount = payingAccount.UserCode;
                    lstShopTransactionsPayments.Add(pShopTransPayment);

                    // Each payment line posts its own ledger entry under the shared PostTransNo,
                    // using the latest period and database from the saccoSetting parameter.
                    accounting.PostTransaction(saccoSetting.LatestDB, saccoSetting.LatestPeriodCode, saccoSetting.LatestPeriodName,
                    prepaymentAccount, payingAccount, TransactionType + " Payment", PostTransNo, lineitem.Amount, UserName, null, null, Narration,
                        null, null, serverDateTime.DateInMySQLFormat, BranchCode, null, "");
                }
            }

            //Post for the prepayments
            if (dblExcessPayment < 0) { throw new LantaBexException("Prepayment Amount cannot be less than zero"); }
            // Excess is posted once, after all payment lines. The supplier account comes first and
            // the payables account second, the reverse of the payment-line order. Example: payment
            // lines of 1200 against invoices of 1000 post 1200 line by line, then 200 here.
            if (dblExcessPayment > 0)
            {
                // The supplier account is looked up again here. It is not the account found for a
                // Prepayment line.
                Account supplierAcc = new Account().GetAccount(this._mDAL, Supplier.AccountNo, saccoSetting.ClassCode);
                if (supplierAcc == null) { throw new LantaBexException("Supplier Account is invalid for posting prepayments"); }
                accounting.PostTransaction(saccoSetting.LatestDB, saccoSetting.LatestPeriodCode, saccoSetting.LatestPeriodName,
                supplierAcc, prepaymentAccount, TransactionType + " Payment", PostTransNo, dblExcessPayment, UserName, null, null, "Supplier Payments Prepayment on doc " + PostTransNo,
                    null, null, serverDateTime.DateInMySQLFormat, BranchCode, null, "");
            }

            //Post the receipt cross reference statements
            foreach (ShopInvoiceReceiptItems lineitem in shopInvoicePaymentItems)
            {
                // Every invoice item is checked. A receipt larger than the remaining balance
                // throws, for example a balance of 500 with a receipt of 600.
                if (Utils.StringIsNullOrWhiteSpace(lineitem.InvoiceNo)) { throw new LantaBexException("Invalid Invoice No"); }
                if (lineitem.InvoiceBalance < lineitem.ReceiptAmount) { throw new LantaBexException("Paid amount cannot exceed invoice balance for invoice number " + lineitem.InvoiceNo); }

                // One statement row is written per invoice, carrying its receipt amount as a debit
                // and zero credit.
                ShopInvoiceStatement pShopStatement = new ShopInvoiceStatement();
                pShopStatement.ActivityRef = ShopReceiptTypes.SUPPLIER_PAYMENT;
                pShopStatement.TransactionType = ShopReceiptTypes.SUPPLIER_PAYMENT;
                pShopStatement.PeriodCode = PostPeriod;
                pShopStatement.SysTransNo = PostTransNo;
                pShopStatement.PostDate = newTransDate;
                pShopStatement.TransDate = newTransDate;
                pShopStatement.TransTime = serverDateTime.DateTimeStampInMySQLFormat;
                // DocNo on the statement is the supplier's own document number for the invoice,
                // not the generated PostTransNo.
                pShopStatement.DocNo = lineitem.SupplierDocNo;
                pShopStatement.SupplierCode = SupplierCode;
                pShopStatement.Description = ShopReceiptTypes.SUPPLIER_PAYMENT + " " + PostTransNo;
                pShopStatement.BranchCode = BranchCode;
                pShopStatement.RefUser = UserName;
                pShopStatement.InvoiceNo = lineitem.InvoiceNo;
                pShopStatement.ReceiptNo = PostTransNo;
                pShopStatement.Debit = lineitem.ReceiptAmount;
                pShopStatement.Credit = 0;
                // Statements are saved into the DBName parameter, while the header and payment
                // records use saccoSetting.LatestDB.
                pShopStatement.SaveAsNew(this._mDAL, DBName);

            }

            // Payment records are saved only now, so none exist unless every payment line and
            // every invoice passed its checks.
            foreach (ShopTransactionsPayments lineitem in lstShopTransactionsPayments)
            {
                lineitem.SaveAsNew(this._mDAL, saccoSetting.LatestDB);
            }

            // The same number that identifies the header, ledger postings and statements.
            return PostTransNo;
        }



        /// <summary>
        /// Moves stock out of a source branch toward a destination branch and returns the new
        /// transaction number. Each item is validated and its outgoing movement saved in turn, so a
        /// later item that fails leaves earlier movements written. Unlike the payment method, this
        /// one does not check for an open transaction itself.
        /// </summary>
        public string PostShopBranchTransfer(SaccoSettings saccoSetting, ShopSettings shopSettings, ServerDateTime serverDateTime, string UserName,
                                           string BranchCode, string TransactionType, string TransDate, string DocDate, string PostPeriod, string DBName,
                                           List<ShopTransactionItems> shopTransactionItems, string SourceBranchCode, string DestinantionBranchCode)
        {

            if (Utils.StringIsNullOrWhiteSpace(SourceBranchCode)) { throw new LantaBexException("Source Branch Code is Missing"); }
            if (Utils.StringIsNullOrWhiteSpace(DestinantionBranchCode)) { throw new LantaBexException("Destinantion Branch Code is Missing"); }
            if (shopTransactionItems == null) { throw new LantaBexException("Nothing to Post"); }
            if (shopTransactionItems.Count == 0) { throw new LantaBexException("Nothing to Post"); }
            // The comparison ignores case, so branch codes that differ only in case are still
            // treated as the same branch.
            if (Utils.EqualsIgnoreCase(SourceBranchCode, DestinantionBranchCode)) { throw new LantaBexException("Source and Destination branch cannot be the same"); }

            Accounting accounting = new Accounting(this._mDAL, this._saccoSettings, this._serverDateTime, _AllFinPeriods, null);

            // NewTranNo links the movements, the header and every detail row.
            string NewTranNo = this.GenerateShopSysTranNo(saccoSetting.LatestDB, TransactionType);
            List<ShopTransactionsDetails> lstShopTransactionsDetails = new List<ShopTransactionsDetails>();

            decimal dblTotalAmount = 0;

            //Generate UserDate

            string newTransDate = LantaBex.Common.Utilities.Utils.ConvertUserDateToMySQL(TransDate);

            foreach (ShopTransactionItems lineitem in shopTransactionItems)
            {
                if (Utils.StringIsNullOrWhiteSpace(lineitem.ItemCode)) { throw new LantaBexException("Invalid Item Code"); }

                // Each item code must match exactly one inventory record. SingleOrDefault throws
                // if there is more than one.
                ShopInventory sInv = (new ShopInventory().GetRecords(this._mDAL, lineitem.ItemCode, saccoSetting)).SingleOrDefault();
                if (sInv == null) { throw new LantaBexException("Invalid Item Code"); }

                decimal dblItemCost = 0;
                // The unit cost comes from the shop's SaleMethod, compared case-insensitively.
                // Only FIFO, LIFO and AVERAGE are accepted, and anything else aborts the transfer.
                if (Utils.EqualsIgnoreCase(shopSettings.SaleMethod, "FIFO")) { dblItemCost = sInv.FIFOCost; }
                else if (Utils.EqualsIgnoreCase(shopSettings.SaleMethod, "LIFO")) { dblItemCost = sInv.LIFOCost; }
                else if (Utils.EqualsIgnoreCase(shopSettings.SaleMethod, "AVERAGE")) { dblItemCost = sInv.AverageCost; }
                else { throw new LantaBexException("Invalid Item Cost Method for " + lineitem.ItemCode + " " + lineitem.ItemName); }

                // Quantity must be strictly positive. A zero or negative line throws.
                if (lineitem.Quantity <= 0) { throw new LantaBexException("Invalid Quantity for " + lineitem.ItemName); }

                decimal dblLineTotalSale = 0;
                decimal dblLineTotalCost = dblItemCost * lineitem.Quantity;
                // The line value is the caller's Price times Quantity. Example: a price of 50 with
                // a quantity of 4 adds 200 to the transfer total.
                dblLineTotalSale = lineitem.Price * lineitem.Quantity;

                if (dblLineTotalCost < 0) { throw new LantaBexException("Invalid Line Cost for " + lineitem.ItemName); }
                if (dblLineTotalSale < 0) { throw new LantaBexException("Invalid Line Sale value for " + lineitem.ItemName); }

                //Check if the stock at hand will remain positive, reject otherwise
                if (Utils.EqualsIgnoreCase(sInv.ItemType, "INVENTORY"))
                {
                    // Stock is checked only for INVENTORY items and only at the source branch.
                    // Example: 10 on hand with a quantity of 12 throws, while a quantity of 10
                    // passes and leaves 0.
                    decimal prevStockAtHand = this.GetItemQuantityAtHand(sInv.ItemSysCode, SourceBranchCode);
                    if ((prevStockAtHand - lineitem.Quantity) < 0)
                    {
                        throw new LantaBexException("ItemName: " + sInv.ItemUserCode + " (" + sInv.ItemName + ") , Quantity: " + lineitem.Quantity + " Transaction will result to negative Quantity at Hand for Branch Code " + SourceBranchCode + ". Current QAH is " + prevStockAtHand);
                    }
                }

                // Only the outgoing side is written here: QuantityOut at the source branch and
                // QuantityIn of zero. CostPrice takes the line's Price and SellPrice the inventory
                // SalesPrice.
                ShopInventoryMovement movement = new ShopInventoryMovement();
                movement.TransType = TransactionType;
                movement.AuditUser = UserName;
                movement.BranchCode = SourceBranchCode;
                movement.Description = TransactionType;
                movement.DocNo = NewTranNo;
                movement.ItemSysCode = sInv.ItemSysCode;
                movement.CostPrice = lineitem.Price;
                movement.SellPrice = sInv.SalesPrice;
                movement.QuantityIn = 0;
                movement.QuantityOut = lineitem.Quantity;
                movement.DocDate = serverDateTime.DateInMySQLFormat;
                movement.TransDate = serverDateTime.DateInMySQLFormat;
                // The period comes from the instance settings, not from the saccoSetting or
                // PostPeriod parameters.
                movement.PeriodCode = this._saccoSettings.LatestPeriodCode;
                movement.SaveAsNew(this._mDAL, saccoSetting.LatestDB);

                dblTotalAmount += dblLineTotalSale;

                // Detail rows are held back until the header has been saved.
                ShopTransactionsDetails pShopDetail = new ShopTransactionsDetails();
                pShopDetail.Description = TransactionType;
                pShopDetail.ItemDiscount = 0;
                pShopDetail.ItemSysCode = sInv.ItemSysCode;
                pShopDetail.PercentageDiscount = 0;
                pShopDetail.Price = lineitem.Price;
                pShopDetail.Quantity = lineitem.Quantity;
                pShopDetail.SysTransNo = NewTranNo;
                pShopDetail.RowNo = lineitem.RowNo;
                lstShopTransactionsDetails.Add(pShopDetail);
            }

            //Main Transaction
            ShopTransactions pShopTran = new ShopTransactions();
            pShopTran.ApproveUser = UserName;
            pShopTran.BillNo = "";
            // BranchCode records the branch doing the posting, kept apart from the source and
            // destination codes set below.
            pShopTran.BranchCode = BranchCode;
            pShopTran.CaptureUser = UserName;
            pShopTran.CustomerCode = "";
            pShopTran.Description = TransactionType;
            pShopTran.DestinationBranchCode = DestinantionBranchCode;
            pShopTran.DiscountAllowed = 0;
            pShopTran.DiscountReceived = 0;
            pShopTran.DocNo = NewTranNo;
            pShopTran.DocStatus = "Posted";
            pShopTran.InvoiceNo = "";
            // Both totals are the sum of Price times Quantity across all lines, with no discount
            // or tax.
            pShopTran.NetAmount = dblTotalAmount;
            pShopTran.PeriodCode = PostPeriod;
            pShopTran.PostDate = newTransDate;
            pShopTran.Posted = "Y";
            pShopTran.PostUser = UserName;
            pShopTran.PurchaseOrderNo = "";
            pShopTran.RecAuditDate = this._mDAL.GetServerDateTime().DateTimeStampInMySQLFormat; ;
            pShopTran.ReceiptNo = "";
            pShopTran.RefDate = newTransDate;
            pShopTran.SalesOrderNo = "";
            pShopTran.SalesPerson = "";
            pShopTran.SourceBranchCode = SourceBranchCode;
            pShopTran.SupplierCode = "";
            pShopTran.SysTransNo = NewTranNo;
            pShopTran.TotalTax = 0;
            pShopTran.TransactionType = TransactionType;
            pShopTran.TransDate = serverDateTime.DateInMySQLFormat;
            pShopTran.TransTime = serverDateTime.TimeInMySQLFormat;
            pShopTran.TransTotalAmount = dblTotalAmount;
            pShopTran.UnclearedBalance = 0;
            // The header is saved only after every item passed and every movement was written.
            pShopTran.SaveAsNew(this._mDAL, saccoSetting.LatestDB);


            // Detail rows are saved in input order, each carrying the caller's RowNo.
            foreach (ShopTransactionsDetails lineitem in lstShopTransactionsDetails)
            {
                lineitem.SaveAsNew(this._mDAL, saccoSetting.LatestDB);
            }

            return NewTranNo;

        }

    }
}
