/*
 * Holds one line of a pension report: a description, the year and period, and the self, company
 * and total pension amounts. Of the three amounts, PensionSelf alone is nullable.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class PensionReportItem
    {
        public string Description { get; set; }

        public string YearNo { get; set; }

        public string PeriodCode { get; set; }

        public decimal? PensionSelf { get; set; }

        public decimal PensionCompany { get; set; }

        public decimal PensionTotal { get; set; }

        public PensionReportItem() { }
    }
}
