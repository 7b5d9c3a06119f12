namespace LantaBex.Common.Data
{
    // Represents the details of transactions charged while completing teller transactions
    public class TransactionChargeDetail
    {
        /// <summary>
        /// One line per charge; only Amount is numeric, the rest stay as text.
        /// </summary>
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }

    }
}
