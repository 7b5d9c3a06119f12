/*
 * Collects small shared types for the data layer: cheque status codes, event delegate signatures
 * for table creation, a progress-reporting interface, and plain data carriers for app info, mobile
 * account summaries, account management inputs, fixed deposit results, search results, shop
 * transaction and invoice receipt lines, and scheme balances. The carriers have only
 * auto-properties and empty constructors, so every reference-typed property, lists included,
 * starts as null and every numeric one as zero. Callers fill them in, and consumers must check for
 * unset values before use. No type here computes or validates its values, so any consistency
 * between related fields is up to the code that fills them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    #region Enums and strings

	/// <summary>
	/// These are const, so their values are compiled into every caller, and changing one means
	/// rebuilding the assemblies that use it. Each numeric ID string pairs with the name of the
	/// same suffix, for example ID_CHEQUE_STATUS_BOUNCED "4" with CHEQUE_STATUS_BOUNCED "BOUNCED",
	/// but no code here maps one to the other.
	/// </summary>
	public static class ChequeStatus
	{
		#region Global Variables

		public const string ID_CHEQUE_STATUS_ALL = "1";
		public const string ID_CHEQUE_STATUS_CLEARED = "2";
		public const string ID_CHEQUE_STATUS_UNCLEARED = "3";
		public const string ID_CHEQUE_STATUS_BOUNCED = "4";
		public const string ID_CHEQUE_STATUS_CANCELLED = "5";
		public const string CHEQUE_STATUS_ALL = "ALL";
		public const string CHEQUE_STATUS_CLEARED = "CLEARED";
		public const string CHEQUE_STATUS_UNCLEARED = "UNCLEARED";
		public const string CHEQUE_STATUS_BOUNCED = "BOUNCED";
		public const string CHEQUE_STATUS_CANCELLED = "CANCELLED";

		#endregion
	}

    /// <summary>
    /// These are event signatures in the usual sender-plus-arguments shape, one for errors while
    /// creating a table and one for table creation itself.
    /// </summary>
    public delegate void CreatingTableErrorEventHandler(object sender, CreatingTableErrorEventArg e);
    public delegate void CreatingTableEventHandler(object sender, CreatingTableEventArg e);

    /// <summary>
    /// These are progress callbacks for long operations. ShowProgress receives a maximum and a
    /// current count rather than a percentage, so an implementer that scales them to a bar must
    /// guard against a Max of zero. The starting and complete hooks take an untyped object whose
    /// meaning is set by the caller.
    /// </summary>
    public interface IShowProgress
    {
        void ShowProgress(Int32 Max, Int32 current);
        void ShowProgressMessage(string strMessage); 
        void ProcessingComplete(object T);
        void ProcessingStarting(object T);
    }

    #endregion
    #region Shop Inventory types

	public class ShopInventoryType
	{
        public ShopInventoryType()
        {
        }

		public string ItemType { get; set; }
	}
	#endregion
    #region App Info Items

	public class InfoAppItems
	{
        #region Class Constructor

        public InfoAppItems()
        {
        }

        #endregion

        #region Properties

        public string InfoItem { get; set; }
		public string InfoValue { get; set; }
        #endregion
    }
	#endregion
    #region App Info 

	public class AppInfo
	{
        #region Global Variables

        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned; set a list
        /// before adding items.
        /// </summary>
        public List<InfoAppItems> AboutList { get; set; }

        #endregion

        #region Class Constructor

        public AppInfo()
        {
        }

        #endregion
		

    }
	#endregion
    #region AccountSummaryMobile

	public class AccountSummaryMobile
	{
        #region Global Variables

        public string PhoneNo { get; set; }
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public string AccountType { get; set; }
        /// <summary>
        /// The balance is held as a string, so its formatting is fixed by whoever fills it, and
        /// arithmetic needs parsing first.
        /// </summary>
        public string AccountBalance { get; set; }

        #endregion

        #region Class Constructor

        public AccountSummaryMobile()
        {
        }

        #endregion
		
    }
	#endregion
    #region Link Account Members

	public class LinkAccountMembers
	{
        #region Global Variables

        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public bool IsDefaultAccount { get; set; }

        #endregion

        #region Class Constructor

        public LinkAccountMembers()
        {
        }

        #endregion
    }
	#endregion
	#region Customer Account Management Inputs

	public class CustomerAccountMgrInputs
	{
        #region Global Variables

		public string AccountTypeCode { get; set; }
		public string EditAccountNo { get; set; }
		public string NewAccountNo { get; set; }
		public string RelatedSavingsAccount { get; set; }
		public string AccountName { get; set; }
		public string Instructions { get; set; }
		public string Notes { get; set; }
		public bool IsSigned { get; set; }
		public string FileNo { get; set; }
		public string BranchCode { get; set; }
		/// <summary>
		/// Fees, amounts, rates, dates and durations are all strings, so parsing and validation
		/// fall to the code that consumes these inputs.
		/// </summary>
		public string ProcessingFees { get; set; }
		public string ContractAmount { get; set; }
		public string ContractStartDate { get; set; }
		public string ContractDuration { get; set; }
		public string ContractDurationType { get; set; }
		public string ContractMaturityDate { get; set; }
		public string ContractInterestRate { get; set; }
		public string ContractInterestType { get; set; }
		public string ContractMethod { get; set; }
		public string ContractTaxRate { get; set; }
		public string TransferAmount { get; set; }

		/// <summary>
		/// Both lists start as null because the constructor does not create them.
		/// </summary>
		public List<LinkAccountMembers> AccMembersList { get; set; }
		public List<MembersAccountsSignatory> AccountSignatories { get; set; }

        #endregion

        #region Class Constructor

        public CustomerAccountMgrInputs()
        {
        }

        #endregion
    }
	#endregion
	#region Fixed Deposit Results class

	public class FixedDepositResult
	{
        #region Global Variables and Properties

        /// <summary>
        /// InterestStartDate and MaturityDate are strings, so their date format is whatever the
        /// filling code uses.
        /// </summary>
        public string InterestStartDate { get; set; }
        public decimal InterestRate { get; set; }
        public int InterestDuration { get; set; }
        public string InterestDurationType { get; set; }
        public decimal WithdrawalBeforeMaturityDateCharges { get; set; }
        public decimal InitialPrincipalRequired { get; set; }
        public decimal TaxRate { get; set; }
        public decimal ProcessingFees { get; set; }

        public string InterestIsPer { get; set; }
        public string MaturityDate { get; set; }
        /// <summary>
        /// ComputedInterest, ComputedTax and ComputedNetInterest are stored values only; nothing
        /// here derives one from another, so whoever sets them must keep them consistent.
        /// </summary>
        public decimal ComputedInterest { get; set; }
        public decimal ComputedNetInterest { get; set; }
        public decimal ComputedTax { get; set; }
		public bool UseSimpleInterest { get; set; }

        #endregion

        #region Class Constructor

        public FixedDepositResult()
        {
        }

        #endregion
    }
	#endregion
	#region customer account search result

	public class CustomerAccountSearchResult
	{
        #region Global Variables

        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public string MemberNo { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string IDNumber { get; set; }

        #endregion

        #region Class Constructor

        public CustomerAccountSearchResult()
        {
        }

        #endregion
    }

    #endregion
	#region Member Record Search Result

	/// <summary>
	/// Like CustomerAccountSearchResult, this is a flat result row of strings; it adds MemId and
	/// MemberNames.
	/// </summary>
	public class MemberRecordSearchResult
	{
        #region Global Variables

		public string MemId { get; set; }
		public string AccountNo { get; set; }
		public string MemberNames { get; set; }
        public string MemberNo { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string IDNumber { get; set; }

        #endregion

        #region Class Constructor

        public MemberRecordSearchResult()
        {
        }

        #endregion
    }
	#endregion
	#region SHOP Transaction Items

	public class ShopTransactionItems
	{
        #region Global Variables

		public string ItemCode { get; set; }
		public string ItemName { get; set; }
		public decimal Price { get; set; }
		public decimal Quantity { get; set; }
		public decimal LineDiscount { get; set; }
		/// <summary>
		/// LineTotal is a stored value. The class does not derive it from Price, Quantity or
		/// LineDiscount, so the code that fills the row must keep the four in step.
		/// </summary>
		public decimal LineTotal { get; set; }
		public int RowNo { get; set; }

        #endregion

        #region Class Constructor

        public ShopTransactionItems()
        {
        }

        #endregion
    }
    #endregion
	#region SHOP Supplier Invoices Receipt Items

	public class ShopInvoiceReceiptItems
	{
        #region Global Variables

		public string InvoiceNo { get; set; }
		public string SupplierDocNo { get; set; }
		public string InvoiceSysTranNo { get; set; }
		/// <summary>
		/// InvoiceBalance and ReceiptAmount are independent decimals, and nothing here relates one
		/// to the other, so any limit on the receipt amount against the balance belongs to the
		/// caller.
		/// </summary>
		public decimal InvoiceBalance { get; set; }
		public string SupplierCode { get; set; }
		public string CustomerCode { get; set; }
		public decimal ReceiptAmount { get; set; }

        #endregion

        #region Class Constructor

        public ShopInvoiceReceiptItems()
        {
        }

        #endregion
    }
    #endregion
	#region MemberSchemeBalance

	public class MemberSchemeBalance
	{
		#region Class Constructor

		public MemberSchemeBalance()
		{
		}

		#endregion

		#region Global Variables


        /// <summary>
        /// This lowercase auto-property holds a member reference that is null until assigned;
        /// SchemeCode and SchemeName default to null and Balance to zero.
        /// </summary>
        public SaccoMember saccoMember { get; set; }

		public string SchemeCode
		{
			get;
			set;
		}

		public string SchemeName
		{
			get;
			set;
		}

		public decimal Balance
		{
			get;
			set;
		}

		#endregion
	}
	#endregion
}
