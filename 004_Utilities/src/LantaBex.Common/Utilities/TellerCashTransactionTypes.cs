/*
 * Names of the six cash movements a teller records: deposits and withdrawals, and cash passed
 * between tellers or between a teller and the treasury.
 */
namespace LantaBex.Common.Utilities
{
    public static class TellerCashTransactionTypes
    {
        public static readonly string
          CASH_DEPOSIT = "CASH DEPOSIT",
          CASH_WITHDRAWAL = "CASH WITHDRAWAL",
          ISSUE_TO_TELLER = "ISSUE TO TELLER",
          RECEIVE_FROM_TELLER = "RECEIVE FROM TELLER",
          RECEIVE_FROM_TREASURY = "RECEIVE FROM TREASURY",
          RETURN_TO_TREASURY = "RETURN TO TREASURY";
    }
}
