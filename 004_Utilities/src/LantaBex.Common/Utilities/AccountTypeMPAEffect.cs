/*
 * Holds six fixed uppercase string codes, each matching the end of its field name, as shared
 * read-only values.
 */
namespace LantaBex.Common.Utilities
{
    public static class AccountTypeMPAEffect
    {
        /// <summary>
        /// Being static readonly rather than const, these values are read at run time, not copied
        /// into callers' compiled code.
        /// </summary>
        public static readonly string
          ACCOUNT_MPA_EFFECT_SHARES = "SHARES",
          ACCOUNT_MPA_EFFECT_LOANS = "LOANS",
          ACCOUNT_MPA_EFFECT_INTEREST = "INTEREST",
          ACCOUNT_MPA_EFFECT_WELFARE = "WELFARE",
          ACCOUNT_MPA_EFFECT_EQUITY = "EQUITY",
          ACCOUNT_MPA_EFFECT_NON = "NON";
    }
}
