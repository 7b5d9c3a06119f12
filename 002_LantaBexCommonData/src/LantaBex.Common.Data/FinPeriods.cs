/*
 * Holds a financial month's name, ID and year, all stored as strings.
 */
namespace LantaBex.Common.Data
{
    public class FinPeriods
    {
        public FinPeriods()
        {
        }

        public string MonthName { get; set; }
        public string MonthID { get; set; }
        public string YearNo { get; set; }
    }
}
