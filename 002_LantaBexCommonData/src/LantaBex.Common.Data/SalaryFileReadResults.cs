/*
 * Holds account, employer, member and amount values plus an Error text as plain settable strings,
 * with no behaviour of its own.
 */
namespace LantaBex.Common.Data
{
    public class SalaryFileReadResults
    {
        //Fields/Properties
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string MemberNames { get; set; }
        public string IDNumber { get; set; }
        /// <summary>
        /// Amount is a string, so no numeric parsing happens here.
        /// </summary>
        public string Amount { get; set; }
        public string Error { get; set; }

        public SalaryFileReadResults() { }
    }
}
