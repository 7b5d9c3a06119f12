/*
 * Builds a member's dividends slip from two schemes: "0001" for interest on deposits and "0002"
 * for dividends on shares. GetDividendsSlipDetailed reads each scheme's parameters and the
 * member's processed totals. It throws LantaBexException when any of these is missing or when the
 * parameters are not marked for portal display. It then assembles one UNION ALL query with a
 * deposits row and a shares row per financial month, and wraps it in a GROUP BY on PeriodCode so
 * each period becomes one slip line. Deductions from dividend instructions are loaded under one
 * Utils company flag and subtracted from the net total last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    /// <summary>
    /// Holds no state; each call gets its data access object and database name as arguments.
    /// </summary>
    public class DividendsManager
    {
        public DividendsManager() { }

        /// <summary>
        /// The saccoMember must carry the EmployerCode and PayrollNo used to find its processed
        /// rows. The returned report combines parameter rates, processed totals, per-period lines
        /// and deduction instructions.
        /// </summary>
        public DividendsSlipDetails GetDividendsSlipDetailed(DAL mDAL, string DBName, SaccoMember saccoMember)
        {
            DividendsSlipDetails report = new DividendsSlipDetails();

            // Each month drives one pass of the query-building loop below, and its MonthName
            // serves both as the row label and as the column read from ProcessedDividends.
            List<BOSAFinancialMonths> allMonths = new BOSAFinancialMonths().GetAllBOSAFinancialMonths(mDAL, DBName);

            string sSQL = "";

            // SingleOrDefault gives null when no record exists for the code and throws when there
            // is more than one.
            DividendsParameters divDepositsParameters_0001 = new DividendsParameters().GetRecords(mDAL, DBName, "0001").SingleOrDefault();
            DividendsParameters divSharesParameters_0002 = new DividendsParameters().GetRecords(mDAL, DBName, "0002").SingleOrDefault();

            if (divDepositsParameters_0001 == null)
                throw new LantaBexException("Deposits Dividends Parameters not set for selected year");

            if (divSharesParameters_0002 == null)
                throw new LantaBexException("Shares Dividends Parameters not set for selected year");

            // Both schemes must have DisplayOnWebPortal equal to "Y", ignoring case, or no slip is
            // produced.
            if (!Utils.EqualsIgnoreCase(divDepositsParameters_0001.DisplayOnWebPortal, "Y")
                || !Utils.EqualsIgnoreCase(divSharesParameters_0002.DisplayOnWebPortal, "Y"))
                throw new LantaBexException("No Dividends Data for the Selected Year");

            // A "Y" here makes the month multiplier shrink month by month in the loop below
            // instead of staying at 12.
            bool IsProRataDeposits = Utils.EqualsIgnoreCase(divDepositsParameters_0001.CalculateUsingMonthlyShares, "Y");
            bool IsProRataShares = Utils.EqualsIgnoreCase(divSharesParameters_0002.CalculateUsingMonthlyShares, "Y");

            report.DivOnSharesIsProrata = IsProRataShares;
            report.DivOnSharesProcessingFees = Convert.ToDecimal(divSharesParameters_0002.ProcessingFees);
            // The RateForDeposits field supplies the rate for the shares scheme as well.
            report.DivOnSharesRate = Convert.ToDecimal(divSharesParameters_0002.RateForDeposits);
            report.DivOnSharesTaxRate = Convert.ToDecimal(divSharesParameters_0002.TaxRate);

            report.lntOnDepositsIsProrata = IsProRataDeposits;
            report.lntOnDepositsProcessingFees = Convert.ToDecimal(divDepositsParameters_0001.ProcessingFees);
            report.lntOnDepositsRate = Convert.ToDecimal(divDepositsParameters_0001.RateForDeposits);
            report.lntOnDepositsTaxRate = Convert.ToDecimal(divDepositsParameters_0001.TaxRate);

            ProcessedDividends mProcessedDividends_0001 = new ProcessedDividends()
                .GetRecords(mDAL, DBName, saccoMember.EmployerCode, saccoMember.PayrollNo,
                "0001", false).SingleOrDefault();

            ProcessedDividends mProcessedDividends_0002 = new ProcessedDividends()
                .GetRecords(mDAL, DBName, saccoMember.EmployerCode, saccoMember.PayrollNo,
                "0002", false).SingleOrDefault();

            if (mProcessedDividends_0001 == null)
                throw new LantaBexException("Dividends for Scheme 0001 no information found");
            if (mProcessedDividends_0002 == null)
                throw new LantaBexException("Dividends for Scheme 0002 no information found");

            // The processed record's fees overwrite the parameter fees assigned above, for both
            // schemes.
            report.IntOnDepositsGross = mProcessedDividends_0001.GrossAmount;
            report.lntOnDepositsTax = mProcessedDividends_0001.TotalTaxCharged;
            report.lntOnDepositsProcessingFees = mProcessedDividends_0001.ProcessingFees;
            report.lntOnDepositsNet = mProcessedDividends_0001.NetAmount;

            report.DivOnSharesGross = mProcessedDividends_0002.GrossAmount;
            report.DivOnSharesTax = mProcessedDividends_0002.TotalTaxCharged;
            report.DivOnSharesProcessingFees = mProcessedDividends_0002.ProcessingFees;
            report.DivOnSharesNet = mProcessedDividends_0002.NetAmount;

            // Each total is the sum of the two schemes' processed values.
            report.TotalGross = mProcessedDividends_0001.GrossAmount + mProcessedDividends_0002.GrossAmount;
            report.TotalTax = mProcessedDividends_0001.TotalTaxCharged + mProcessedDividends_0002.TotalTaxCharged;
            report.TotalProcesingFees = mProcessedDividends_0001.ProcessingFees + mProcessedDividends_0002.ProcessingFees;
            report.TotalNet = mProcessedDividends_0001.NetAmount + mProcessedDividends_0002.NetAmount;

            report.MemberDetails = saccoMember;

            // A counts down to form PeriodCode and Adj counts up to form OrderID. The pro-rata
            // values are month multipliers that are later divided by 12.
            int A = 12;
            int Adj = 1;
            int DepositsProRataMonth = 12, SharesProRataMonth = 12;
            // This pads the period to two digits, so 9 becomes "09" and 12 stays "12".
            string strPeriod = A < 10 ? "0" + A.ToString() : A.ToString();

            sSQL = "";

            // In this branch, opening-balance rows come first, with period "12", OrderID 1 and a
            // full 12/12 multiplier for both schemes.
            if (Utils.bolIsSaccoBalozi)
            {
                sSQL = "SELECT '" + strPeriod + "' AS PeriodCode," + (Adj).ToString() + " AS OrderID,'OpeningBalance' AS Description,OpeningBalance AS DepositsAmount,0 AS SharesAmount," + divDepositsParameters_0001.RateForDeposits + " AS DepositsRate," +
                "(" + divDepositsParameters_0001.RateForDeposits + "/100*OpeningBalance*" + DepositsProRataMonth.ToString() + "/12) AS IntOnDeposits,0 AS SharesRate,0 AS DividendsOnShares FROM " + Utils.ReplaceChars(DBName) + ".ProcessedDividends A WHERE SchemeCode='0001' AND EmployerCode='" + Utils.ReplaceChars(saccoMember.EmployerCode) +
                "' AND PayrollNo='" + Utils.ReplaceChars(saccoMember.PayrollNo) + "' ";

                sSQL = sSQL + "UNION ALL ";

                sSQL = sSQL + "SELECT '" + strPeriod + "' AS PeriodCode," + (Adj).ToString() + " AS OrderID,'OpeningBalance' AS Description,0 AS DepositsAmount,OpeningBalance AS SharesAmount,0 AS DepositsRate,0 AS IntOnDeposits," + divSharesParameters_0002.RateForDeposits + " AS SharesRate," +
                "(" + divSharesParameters_0002.RateForDeposits + "/100*OpeningBalance*" + SharesProRataMonth.ToString() + "/12) AS DividendsOnShares FROM " + Utils.ReplaceChars(DBName) + ".ProcessedDividends A WHERE SchemeCode='0002' AND EmployerCode='" +
                Utils.ReplaceChars(saccoMember.EmployerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(saccoMember.PayrollNo) + "' ";
            }
            else
            {
                // With no opening rows here, the counters start one step higher, so the first loop
                // pass yields period "12", OrderID 1 and, when pro-rata, a multiplier of 12.
                A = 13; Adj = 0;
                DepositsProRataMonth = IsProRataDeposits ? 13 : 12;
                SharesProRataMonth = IsProRataShares ? 13 : 12;
            }

            foreach (BOSAFinancialMonths item in allMonths)
            {
                A -= 1;
                Adj += 1;

                // With pro-rata, the multiplier drops by one each month. For example, at rate 10
                // on an amount of 1200, the second month in this branch uses 11 and gives
                // 10/100*1200*11/12 = 110.
                if (IsProRataDeposits)
                    DepositsProRataMonth -= 1;

                if (IsProRataShares)
                    SharesProRataMonth -= 1;

                strPeriod = A < 10 ? "0" + A.ToString() : A.ToString();

                // The first month in the non-opening branch finds the string empty, so it gets no
                // leading UNION ALL.
                if (sSQL != "")
                    sSQL += " UNION ALL ";

                // MonthName is inserted twice: quoted as the Description text and unquoted as the
                // column holding that month's deposits amount.
                sSQL = sSQL + "SELECT '" + strPeriod + "' AS PeriodCode," + Adj.ToString() + " AS OrderID,'" + item.MonthName + "' AS Description," + item.MonthName + " AS DepositsAmount,0 AS SharesAmount," + divDepositsParameters_0001.RateForDeposits + " AS DepositsRate," +
                "(" + divDepositsParameters_0001.RateForDeposits + "/100*" + item.MonthName + "*" + DepositsProRataMonth.ToString() + "/12) AS IntOnDeposits,0 AS SharesRate,0 AS DividendsOnShares FROM " + Utils.ReplaceChars(DBName) + ".ProcessedDividends A WHERE SchemeCode='0001' AND EmployerCode='" + Utils.ReplaceChars(saccoMember.EmployerCode) +
                "' AND PayrollNo='" + Utils.ReplaceChars(saccoMember.PayrollNo) + "' ";

                sSQL = sSQL + "UNION ALL ";

                // The shares row fills the shares columns and puts zeros in the deposits columns,
                // so summing with its deposits partner keeps both sides.
                sSQL = sSQL + "SELECT '" + strPeriod + "' AS PeriodCode," + Adj.ToString() + " AS OrderID,'" + item.MonthName + "' AS Description,0 AS DepositsAmount," + item.MonthName + " AS SharesAmount,0 AS DepositsRate,0 AS IntOnDeposits," + divSharesParameters_0002.RateForDeposits + " AS SharesRate," +
                "(" + divSharesParameters_0002.RateForDeposits + "/100*" + item.MonthName + "*" + SharesProRataMonth.ToString() + "/12) AS DividendsOnShares FROM " + Utils.ReplaceChars(DBName) + ".ProcessedDividends A WHERE SchemeCode='0002' AND EmployerCode='" +
                Utils.ReplaceChars(saccoMember.EmployerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(saccoMember.PayrollNo) + "' ";
            }

            // Grouping by PeriodCode merges each deposits and shares pair into one row; ordering
            // by OrderID restores month order.
            sSQL = "SELECT OrderID,Description,PeriodCode,SUM(DepositsRate) AS DepositsRate,SUM(DepositsAmount) AS DepositsAmount,SUM(IntOnDeposits) AS IntOnDeposits,SUM(SharesRate) AS SharesRate,SUM(SharesAmount) AS SharesAmount,SUM(DividendsOnShares) AS DividendsOnShares FROM (" + sSQL + ") V GROUP BY PeriodCode ORDER BY OrderID ASC ";
            using (DataTable processTable = mDAL.GetRecordsAsDataTable(sSQL))
            {
                List<DividendsSlipReportItem> itemsList = new List<DividendsSlipReportItem>();
                foreach (DataRow row in processTable.Rows)
                {
                    DividendsSlipReportItem item = new DividendsSlipReportItem();
                    // DBNull values become "" or "0" before conversion, so an empty column gives a
                    // blank label or a zero amount.
                    item.Description = Convert.ToString(row["Description"] == DBNull.Value ? "" : row["Description"]);
                    item.Period = Convert.ToString(row["PeriodCode"] == DBNull.Value ? "" : row["PeriodCode"]);

                    item.DepositsRate = Convert.ToDecimal(row["DepositsRate"] == DBNull.Value ? "0" : row["DepositsRate"]);
                    item.DepositsAmount = Convert.ToDecimal(row["DepositsAmount"] == DBNull.Value ? "0" : row["DepositsAmount"]);
                    item.IntOnDeposits = Convert.ToDecimal(row["IntOnDeposits"] == DBNull.Value ? "0" : row["IntOnDeposits"]);

                    item.SharesRate = Convert.ToDecimal(row["SharesRate"] == DBNull.Value ? "0" : row["SharesRate"]);
                    item.SharesAmount = Convert.ToDecimal(row["SharesAmount"] == DBNull.Value ? "0" : row["SharesAmount"]);
                    item.DividendsOnShares = Convert.ToDecimal(row["DividendsOnShares"] == DBNull.Value ? "0" : row["DividendsOnShares"]);

                    item.OrderID = Convert.ToInt32(row["OrderID"] == DBNull.Value ? "0" : row["OrderID"]);
                    itemsList.Add(item);
                }
                report.ReportItems = itemsList;
            }

            // The list starts empty, so outside the flagged branch the slip has no deductions.
            List<DividendsInstructions> divInstructions = new List<DividendsInstructions>();

            string desc = "";

            if (Utils.bolIsSaccoBalozi)
            {
                // Any failure while reading instructions is swallowed and leaves the list empty.
                try
                {
                    divInstructions = new DividendsInstructions().GetRecords(mDAL, DBName, saccoMember.EmployerCode, saccoMember.PayrollNo);
                }
                catch (Exception)
                {
                    /*ignore*/
                }

                // The description follows BPType: "L" for a loan repayment, "I" for loan interest,
                // and "S" with a scheme code for payment into that scheme.
                for (int k = 0; k < divInstructions.Count; k++)
                {
                    if (Utils.EqualsIgnoreCase(divInstructions[k].BPType, "L"))
                    {
                        desc = "Loan Repayment. Ref: " + divInstructions[k].LoanSerialNumber;
                    }
                    if (Utils.EqualsIgnoreCase(divInstructions[k].BPType, "I"))
                    {
                        desc = "Loan Interest Repayment. Ref: " + divInstructions[k].LoanSerialNumber;
                    }
                    if (Utils.EqualsIgnoreCase(divInstructions[k].BPType, "S")
                        && !Utils.StringIsNullOrWhiteSpace(divInstructions[k].SchemeCode))
                    {
                        SavingScheme sk = new SavingScheme().GetRecords(mDAL, divInstructions[k].SchemeCode, false).FirstOrDefault();
                        desc = "Pay " + sk.SchemeName;
                    }
                    // The description text is converted to title case before it is stored on the
                    // instruction.
                    divInstructions[k].Description = Utils.ToTitleCase(desc);
                }
            }

            report.DivInstructions = divInstructions;

            // Sum of an empty list is 0, so with no instructions TotalNetAfterDeductions equals
            // TotalNet.
            decimal totalDeductions = divInstructions.Sum(a => a.Amount);
            report.TotalDeductions = totalDeductions;
            report.TotalNetAfterDeductions = report.TotalNet - totalDeductions;

            return report;
        }
    }
}
