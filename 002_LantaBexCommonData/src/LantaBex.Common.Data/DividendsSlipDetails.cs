/*
 * Plain holders for a dividends slip. One class carries summary figures for interest on deposits
 * and dividends on shares, plus overall totals and the member's details. The other carries one
 * report line with rates and amounts for a period. Neither class computes anything, so callers
 * must set every value.
 */
using System.Collections.Generic;

namespace LantaBex.Common.Data
{
    public class DividendsSlipDetails
    {
        /// <summary>
        /// Both lists start empty, so callers can add items without checking for null.
        /// </summary>
        public List<DividendsInstructions> DivInstructions = new List<DividendsInstructions>();
        public List<DividendsSlipReportItem> ReportItems = new List<DividendsSlipReportItem>();

        public DividendsSlipDetails()
        {
        }

        //summary of properties
        public decimal IntOnDepositsGross { get; set; }
        /// <summary>
        /// For each category the gross, tax, fees, net, rate, tax rate and prorata flag are stored
        /// separately. None of them is derived from the others inside this class.
        /// </summary>
        public decimal lntOnDepositsTax { get; set; }
        public decimal lntOnDepositsProcessingFees { get; set; }
        public decimal lntOnDepositsNet { get; set; }
        public decimal lntOnDepositsRate { get; set; }
        public decimal lntOnDepositsTaxRate { get; set; }
        public bool lntOnDepositsIsProrata { get; set; }
        public decimal DivOnSharesGross { get; set; }
        public decimal DivOnSharesTax { get; set; }
        public decimal DivOnSharesProcessingFees { get; set; }
        public decimal DivOnSharesNet { get; set; }
        public decimal DivOnSharesRate { get; set; }
        public decimal DivOnSharesTaxRate { get; set; }
        public bool DivOnSharesIsProrata { get; set; }
        public decimal TotalGross { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalProcesingFees { get; set; }
        public decimal TotalNet { get; set; }
        public decimal TotalDeductions { get; set; }
        public decimal TotalNetAfterDeductions { get; set; }
        /// <summary>
        /// Stays null until a caller assigns it.
        /// </summary>
        public SaccoMember MemberDetails { get; set; }
    }

    /// <summary>
    /// A single row of the slip's detail table. Deposit and share figures sit side by side on each
    /// row.
    /// </summary>
    public class DividendsSlipReportItem
    {
        public DividendsSlipReportItem()
        {
        }

        public string Description { get; set; }
        public string Period { get; set; }
        public decimal DepositsRate { get; set; }
        public decimal DepositsAmount { get; set; }
        public decimal IntOnDeposits { get; set; }
        public decimal SharesRate { get; set; }
        public decimal SharesAmount { get; set; }
        public decimal DividendsOnShares { get; set; }
        public int OrderID { get; set; }
    }
}
