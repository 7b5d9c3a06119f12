/*
 * Scope codes for STO recovery: all, or only accounts, loans or schemes.
 */
namespace LantaBex.Common.Utilities
{
    public static class STORecoveryType
    {
        public static readonly string
          AllSTO = "ALL",
          AccountsOnly = "ACCOUNTS",
          LoansOnly = "LOANS",
          SchemesOnly = "SCHEMES";
    }
}
