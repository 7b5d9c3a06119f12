/*
 * Defines the shared string codes the data layer uses to name ERP subsystems, shop receipt and
 * transaction types, reversal states and payment modes, plus one class that carries a single shop
 * payment. The code classes hold only static readonly strings, so callers compare against or store
 * these exact values. A payment record then holds such strings in its PaymentType and
 * MobilePayType properties, alongside an amount, document and account number and a customer or
 * supplier reference.
 */
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
	#region ERP Systems

	/// <summary>
	/// Values are static readonly rather than const, so they are read at run time and cannot appear
	/// in switch case labels or attribute arguments; callers compare them with if statements or
	/// string equality instead.
	/// </summary>
	public static class ERPSystems
	{
		#region Global Variables

		public static readonly string MAIN = "MAIN";
		public static readonly string HOUSING = "HOUSING";
		public static readonly string AGROVET = "AGROVET";
		public static readonly string HAY_AND_FOLIGE = "HAY_AND_FOLIGE";
		public static readonly string SHOP = "SHOP";
		public static readonly string AI = "AI";
        public static readonly string TESTSYS = "TESTSYS";
		
		#endregion
	}
	#endregion

	#region Shop enums and strings
	public static class ShopReceiptTypes
	{
		#region Global Variables

		public static readonly string CUSTOMER_RECEIPT = "CUSTOMER RECEIPT";
		public static readonly string SUPPLIER_PAYMENT = "SUPPLIER PAYMENT";

		#endregion
	}

	public static class ShopTransactionTypes
	{
		#region Global Variables

		public static readonly string SALES = "SALE";
		public static readonly string PURCHASES = "PURCHASES";
		public static readonly string SALES_ORDER = "SALES ORDER";
		public static readonly string PURCHASE_ORDER = "PURCHASE ORDER";
		public static readonly string RETURN_INWARDS = "RETURN INWARDS";
		public static readonly string RETURN_OUTWARDS = "RETURN OUTWARDS";
		public static readonly string TRANSFER_TO_BRANCH = "TRANSFER TO BRANCH";
		public static readonly string RECEIVE_FROM_BRANCH = "RECEIVE FROMBRANCH";
		public static readonly string REVERSAL_TRANSACTION = "REVERSAL TRANSACTION";
		public static readonly string SUB_ITEMS_TRANSFER = "SUB ITEMS TRANSFER";
		public static readonly string DAIRY_DEDUCTIONS = "DAIRY DEDUCTIONS";
		public static readonly string STOCK_REQUISITION = "STOCK REQUISITION";
		public static readonly string STOCK_DISPOSAL = "STOCK DISPOSAL";
		#endregion
	}

	/// <summary>
	/// These are the reversal states of a shop transaction; nothing here enforces an order between
	/// them, so any rules about which state may follow which sit with the callers.
	/// </summary>
	public static class ShopTransactionReversalStatus
	{
		#region Global Variables

		public static readonly string ReversalNA = "NA";    // default
		public static readonly string ReversalRequested = "Requested";
		public static readonly string ReversalApproved = "Approved";
		public static readonly string ReversalRejected = "Rejected";
		public static readonly string ReversalReversed = "Reversed";

		#endregion
	}

    /// <summary>
    /// These are mobile money channel names kept apart from ShopPaymentMode, so a
    /// ShopPaymentDetails can carry both a payment mode and a mobile channel in separate
    /// properties.
    /// </summary>
    public static class ShopPaymentMobileConstants
    {
        public static readonly string MPESATransfer = "MPESA Transfer";
        public static readonly string MPESAPayBill = "MPESA Pay Bill";
        public static readonly string LipaNaMPESA = "Lipa Na MPESA";
        public static readonly string OrangeMoney = "Orange Money";
        public static readonly string AirtelMoney = "Airtel Money";
    }

	public static class ShopPaymentMode
	{
		#region Global Variables

		public static readonly string CashierPayment = "Cashier";
		public static readonly string CashPayment = "Cash";
		public static readonly string MobilePayment = "Mobile";
		public static readonly string ChequePayment = "Cheque";
		public static readonly string CardSwipePayment = "Card Swipe";
		public static readonly string BankDepositPayment = "Bank Deposit";
		public static readonly string CreditNotePayment = "Credit Note";
		public static readonly string GiftVoucherPayment = "Gift Voucher";
		public static readonly string LoyaltyRedeemPayment = "Loyalty Payment";
		public static readonly string CreditSalePayment = "Credit Sale";
		public static readonly string DiscountAllowedPayment = "Discount Allowed";
		public static readonly string Prepayment = "Prepayment";

		#endregion
	}

	/// <summary>
	/// PaymentType and MobilePayType are plain strings with no check against ShopPaymentMode or
	/// ShopPaymentMobileConstants, so any text is accepted; Amount is a decimal, which keeps
	/// currency values exact.
	/// </summary>
	public class ShopPaymentDetails
	{
		#region Global Variables
		public string PaymentType { get; set; }
		public string DocNo { get; set; }
		public decimal Amount { get; set; }
		public string AccountNo { get; set; }
		public string MobilePayType { get; set; }

		/// <summary>
		/// Customer and Supplier are public fields rather than properties, and both are null until
		/// the caller assigns them.
		/// </summary>
		public ShopCustomers Customer;
		public ShopSuppliers Supplier;

		#endregion
	}
	#endregion
}
