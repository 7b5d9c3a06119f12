/*
 * Plain data holder for a response: a bool status, status and error text, several string fields, a
 * decimal amt, and two untyped object slots named member and data.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MBankingRequestLoanResponce
    {
        public bool status { get; set; }
        public string status_code { get; set; }
        public string status_description { get; set; }
        public string err { get; set; }
        /// <summary>
        /// From here down, the string fields start as empty strings rather than null, unlike
        /// status_code, status_description and err.
        /// </summary>
        public string @ref { get; set; } = "";
        public string doc_date { get; set; } = "";
        public string tx_date { get; set; } = "";
        public string phone_no { get; set; } = "";
        public string id_no { get; set; } = "";
        public string receipt_no { get; set; } = "";
        public string acc_no { get; set; } = "";
        public string prod_type { get; set; } = "";
        public string prod_code { get; set; } = "";
        public string description { get; set; } = "";
        public decimal amt { get; set; }
        public object member { get; set; }
        public object data { get; set; }
    }
}
