/*
 * Holds one salary batch's summary values as settable properties, with no database access of its
 * own.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SalaryBatchSummary
    {
        //Fields/Properties
        public string BatchNo { get; set; }
        public string BatchDate { get; set; }
        public string EmpCode { get; set; }
        public string Category { get; set; }
        public string Posted { get; set; }
        /// <summary>
        /// TransCount and Totals are value types and start at 0 on a new instance, while the string
        /// properties start as null.
        /// </summary>
        public int TransCount { get; set; }
        public decimal Totals { get; set; }
        public string ChequeNo { get; set; }
        public string CreditType { get; set; }
        public string Description { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }

        public SalaryBatchSummary() { }
    }
}
