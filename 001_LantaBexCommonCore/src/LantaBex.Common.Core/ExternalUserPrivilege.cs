/*
 * Holds fixed display names of approval privileges as compile-time string constants; the static
 * class carries no state and cannot be instantiated.
 */
namespace LantaBex.Common.Core
{
    public static class ExternalUserPrivilege
    {
        public const string PRIV_Approve_Loans_With_Offsets = "Approve Loans With Offsets";
        public const string PRIV_Approve_Member_Loan_Application = "Approve Member Loan Application";
        public const string PRIV_HR_Approve_Loan_Repay_Ability = "HR Approve Loan Repay Ability";
        public const string PRIV_Approve_Loan_Disbursment = "Approve Loan Disbursment";
    }
}
