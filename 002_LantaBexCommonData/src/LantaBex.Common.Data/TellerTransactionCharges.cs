/*
 * Holds the charge lines and three authorization flags for a teller transaction; ChargeDetails is
 * never initialised and starts null.
 */
using System.Collections.Generic;

namespace LantaBex.Common.Data
{

    public class TellerTransactionCharges
    {
        public List<TransactionChargeDetail> ChargeDetails;
        public bool TransactionRequiresAuthorization_MaxTellerPayable;
        public bool TransactionRequiresAuthorization_OverLimit;
        public bool TransactionRequiresAuthorization_NonCustomerAccount;
    }
}
