/*
 * Carries a transaction count and decimal sums for total_credits, total_debits, total_int_credits
 * and total_int_debits, each sum starting at zero.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AccountTransactionSummary
    {
        public int transcount { get; set; }
        public decimal total_credits { get; set; } = 0.00M;
        public decimal total_debits { get; set; } = 0.00M;
        public decimal total_int_credits { get; set; } = 0.00M;
        public decimal total_int_debits { get; set; } = 0.00M;
    }
}
