/*
 * Read-only view of an account's name, user code and type; the setters are private to this class.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AccountSummarized
    {
        public string AccountName { get; private set; }
        public string UserCode { get; private set; }
        public string AccountType { get; private set; }
    }
}
