/*
 * Holds member portal configuration as plain properties: colours are kept as strings, feature
 * switches as booleans, and limits and durations as integers. The class has no logic. Every value
 * keeps its type default (null, false or 0) until a caller assigns it, and nothing here reads,
 * checks or stores the settings.
 */
namespace LantaBex.Common.Data
{
    public class MemberPortalSettings
    {
        public string MainNavBarBackGroundColor_ARGB { get; set; }
        public string MainNavBarSaccoNameColor_ARGB { get; set; }
        public string MainNavBarHyperLinksColor_ARGB { get; set; }
        public bool EnableMembersPortal { get; set; }
        public int MinimumPasswordLength { get; set; }
        public bool Require2StepVerification { get; set; }
        public int InactivityDurationBeforeLogout { get; set; }
        public string DefaultBOSAStatementView { get; set; }
        public bool GenerateNavbarCSSOnEveryRequest { get; set; }
        public bool LoansAndInterestAreCombinedInSystem { get; set; }
        public bool DisableLoansModule { get; set; }
        public bool DisableCashTransferModule { get; set; }
        public bool ShowPledgeAmounts { get; set; }
        public bool ShowSecondaryContacts { get; set; }
        public bool ShowFOSADetails { get; set; }
        public bool ShowGuanrantorshipCalculator { get; set; }
        public string LoanCalcDisclaimer { get; set; }
        public bool LoanCalcNoSalaryComputations { get; set; }
        public string SaccoEMailAddress { get; set; }
        public string SaccoPhoneNo { get; set; }
        public string ICTEMailAddress { get; set; }
        public string ICTPhoneNo { get; set; }
        public int OTP2PhaseLoginValidityInMins { get; set; }
        public bool ShowNextOfKins { get; set; }
        public bool ShowBeneficiaries { get; set; }
        public bool ShowSimpleLoanCalculator { get; set; }
        public bool ShowAdvancedLoanCalculator { get; set; }
        public bool ShowDefaultedAmtInLoanSummary { get; set; }
        /// <summary>
        /// SaveMemberLoanFilesToDB and DirToSaveMemberLoanFiles are independent properties, and the
        /// class enforces no relation between them.
        /// </summary>
        public bool SaveMemberLoanFilesToDB { get; set; }
        public string DirToSaveMemberLoanFiles { get; set; }
        public string MembersPortalURL { get; set; }

        /// <summary>
        /// Assigns nothing, so a new instance has every switch false, every number zero and every
        /// string null.
        /// </summary>
        public MemberPortalSettings()
        {
        }
    }
}
