/*
 * Has the same four fields as MBankingRequestLoanServiceEligibility, plus status_code and
 * status_description strings, as plain settable properties with no behavior.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MBankingRequestLoanServicePosting
    {
        public string @ref { get; set; }

        public string phone_no { get; set; }

        public string prod_code { get; set; }

        public decimal amt { get; set; }

        public string status_code { get; set; }

        public string status_description { get; set; }

    }
}
