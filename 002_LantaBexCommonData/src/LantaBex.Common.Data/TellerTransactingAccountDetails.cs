/*
 * Pairs two account-detail objects, both created empty, with an IsCustomerAccount flag that starts
 * as true.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class TellerTransactingAccountDetails
    {
        public DetailedCustomerAccount detailedCustomerAccount = new DetailedCustomerAccount();
        public Account otherAccountDetails = new Account();

        public bool IsCustomerAccount = true;
    }
}
