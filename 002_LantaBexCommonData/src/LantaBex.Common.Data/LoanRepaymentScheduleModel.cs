/*
 * Plain data holder with no logic for one row of a loan repayment schedule: month number, period
 * label, installment, interest, amount to pay and two loan balance figures.
 */
using LantaBex.Common.Utilities;

#pragma warning disable CS0168
#pragma warning disable CS0219
#pragma warning disable CS0414
#pragma warning disable CS8073

namespace LantaBex.Common.Data
{
	public class LoanRepaymentScheduleModel
	{
		public int MonthNumber { get; set; }
		public string PeriodName { get; set; } = "";
		public decimal InstallmentAmount { get; set; }
		public decimal Interest { get; set; }
		public decimal AmountToPay { get; set; }
		public decimal LoanBalance { get; set; }
		public decimal LoanBalanceAfter { get; set; }
		public LoanRepaymentScheduleModel() { }
	}
}
