/*
 * Groups a slip summary, charge lines and receipt items for a teller transaction slip; all three
 * are created empty, so none of them starts null.
 */
using System.Collections.Generic;

namespace LantaBex.Common.Data
{
    public class TellerTransactionSlip
    {
        public TellerCashTransactionSlipSummary SlipSummary = new TellerCashTransactionSlipSummary();
        public List<TransactionChargeDetail> TransactionChargeDetail = new List<TransactionChargeDetail>();
        public List<MemberBalance> ReceiptItems = new List<MemberBalance>();
       
    }
}
