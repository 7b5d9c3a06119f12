/*
 * Holds one salary record: account number, name and amount, all as strings.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public class SalaryModel
    {
        public string AccountNo { get; set; }
        public string Name { get; set; }
        public string Amount { get; set; }


    }
}
