/*
 * String keys for preset account entries: shop receivables and payables, discounts allowed and
 * received, customer and supplier prepayments, purchase payments, credit notes, gift vouchers,
 * redeemed points, mobile-money channels and the dairy control account.
 */
namespace LantaBex.Common.Utilities
{
    //PresetName values of Main.PresetAccounts
    public static class PresetAccountsConstants
    {
        /// <summary>
        /// Each value is its field name with underscores turned into spaces. The fields are static
        /// readonly rather than const, so other assemblies read the value when they run instead of
        /// carrying a copy made when they were built.
        /// </summary>
        public static readonly string
          Default_Shop_Receivables_Acc = "Default Shop Receivables Acc",
          Default_Shop_Payables_Acc = "Default Shop Payables Acc",
          Default_Shop_Discount_Allowed_Acc = "Default Shop Discount Allowed Acc",
          Default_Shop_Discount_Received_Acc = "Default Shop Discount Received Acc",
          Default_Shop_Customers_Prepayment_Ctrl_Acc = "Default Shop Customers Prepayment Ctrl Acc",
          Default_Shop_Suppliers_Prepayment_Ctrl_Acc = "Default Shop Suppliers Prepayment Ctrl Acc",
          Default_Shop_Purchases_Payments_Ctrl_Acc = "Default Shop Purchases Payments Ctrl Acc",
          Default_Shop_Sales_Credit_Note_Acc = "Default Shop Sales Credit Note Acc",
          Default_Shop_Sales_Gift_Voucher_Acc = "Default Shop Sales Gift Voucher Acc",
          Default_Shop_Sales_Redeem_Points_Acc = "Default Shop Sales Redeem Points Acc",
          Default_Shop_MPESA_Paybill_Account = "Default Shop MPESA Paybill Account",
          Default_Shop_MPESA_Transfer_Account = "Default Shop MPESA Transfer Account",
          Default_Shop_Lipa_Na_MPESA_Account = "Default Shop Lipa Na MPESA Account",
          Default_Shop_AIRTEL_Acc = "Default Shop AIRTEL Acc",
          Default_Shop_ORANGE_Acc = "Default Shop ORANGE Acc",
          Dairy_Control_Account = "Dairy Control Account";
    }
}
