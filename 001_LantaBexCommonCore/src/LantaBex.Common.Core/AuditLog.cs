/*
 * Supplies fixed text labels for audit entries: one static class names the area of the application
 * an entry concerns, and the other names the operation performed. Both hold only compile-time
 * string constants, so there is no state and no call order. C# copies const string values into
 * every assembly compiled against them, so a changed value reaches other assemblies only after
 * they are rebuilt.
 */
namespace LantaBex.Common.Core
{
    /// <summary>
    /// Each value is human-readable text with spaces and mixed casing rather than a code-style key.
    /// The constant names drop the spaces and add the AccessType_ prefix.
    /// </summary>
    public static class AuditLogAccessType
    {
        public const string AccessType_UserManager = "User Manager";
        public const string AccessType_MemberDesignation = "Member Designation";
        public const string AccessType_MemberCategory = "Member Category";
        public const string AccessType_LoanTypes = "Loan Types";

        public const string AccessType_PaymentMode = "Payment Mode";

        public const string AccessType_Stations = "Stations";
        public const string AccessType_MemberStatus = "Member Status";
        /// <summary>
        /// Casing is not uniform across values: this one uses "Of", while Chart of Accounts uses
        /// "of". Ordinary string equality in C# is case-sensitive, so a caller comparing against
        /// stored text must match each value exactly.
        /// </summary>
        public const string AccessType_TermsOfService = "Terms Of Service";
        public const string AccessType_Titles = "Titles";

        public const string AccessType_MainBanks = "Main Banks";
        public const string AccessType_BankBranches = "Bank Branches";

        public const string AccessType_Relationships = "Relationships";

        public const string AccessType_ChartAccountsClassifier = "Chart Accounts Classifier";

        public const string AccessType_Employer = "Employer";

        public const string AccessType_Masterfile = "Masterfile";
        public const string AccessType_Parameters = "Parameters";

        public const string AccessType_AccountsInterface = "Accounts Interface";
        public const string AccessType_SharesCreditAdviceDeductions = "Shares Credit Advice Deductions";
        public const string AccessType_BankAccounts = "Bank Accounts";

        public const string AccessType_BackOfficeSetup = "Back Office Setup";


        public const string AccessType_InterestDeductions = "Interest Deductions";

        public const string AccessType_LoanDeductions = "Loan Deductions";

        public const string AccessType_ShareDeductions = "Share Deductions";

        public const string AccessType_Offices = "Offices";

        public const string AccessType_NextOfKins = "Next Of Kins";

        public const string AccessType_MembersProfile = "Members Profile";

        public const string AccessType_MembersTypes = "Members Types";

        public const string AccessType_Loans = "Loans";

        public const string AccessType_Receipts = "Receipts";

        public const string AccessType_Payments = "Payments";

        public const string AccessType_JVs = "JVs";

        /// <summary>
        /// This is the only value in this class that contains a slash, which matters wherever these
        /// labels are split, escaped or used in a path.
        /// </summary>
        public const string AccessType_DebitCreditNotes = "Debit/Credit Notes";

        public const string AccessType_BankReconcilliation = "Bank Reconcilliation";

        public const string AccessType_PettyCash = "Petty Cash";

        public const string AccessType_ChartOfAccounts = "Chart of Accounts";

        public const string AccessType_Districts = "Districts";

        public const string AccessType_ChequeTypes = "Cheque Types";

        public const string AccessType_Countries = "Countries";

        public const string AccessType_Currencies = "Currencies";

        public const string AccessType_StandingOrders = "Standing Orders";

        public const string AccessType_LoanAccounts = "Loan Accounts";

        public const string AccessType_CustomerLoanAccounts = "Customer Loan Accounts";

        public const string AccessType_ChequeSaleTypes = "Cheque Sale Types";

        public const string AccessType_ATMCardControl = "ATM Card Control";

    }

    /// <summary>
    /// Unlike the access types, these values are single words without spaces. Three share the Recs
    /// suffix for add, edit and delete, while Posted and Transfer stand alone.
    /// </summary>
    public static class AuditLogActions
    {
        public const string Action_AddRecs = "AddRecs";
        public const string Action_EditRecs = "EditRecs";
        public const string Action_DeleteRecs = "DeleteRecs";
        public const string Action_Posted = "Posted";
        public const string Action_Transfer = "Transfer";

    }
}
