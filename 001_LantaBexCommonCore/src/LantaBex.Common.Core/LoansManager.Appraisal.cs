/*
 * Appraises a member's loan request and returns an AppraisalReport holding the recommended amount,
 * each eligibility figure and a comma-prefixed list of reasons. It first throws for a missing,
 * withdrawn or deceased loanee. It then starts from the requested amount and passes it through a
 * fixed sequence of limits: product maximum, product closure, deposit multiple, count of loans of
 * the same type, net salary, guarantor shares and offsets. Each limit can only lower the amount or
 * set it to zero, and it appends its reason when it does. Deposit balances and loan counts are
 * read through DBDataHelper, using the shared mDAL and _saccoSettings fields.
 */
using System;
using System.Collections.Generic;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {
        /// <summary>
        /// The four lists are looped over without null checks, so each must be a list, though it
        /// may be empty. An empty Guarantors list gives a guarantor eligibility of 0, which zeroes
        /// the amount unless the product needs no guarantors.
        /// </summary>
        public AppraisalReport AppraiseLoan(SaccoMember Loanee, LoanTypes Loan, List<AppraisalEarnings> Earnings, 
            List<AppraisalDeductions> Deductions, List<AppraisalGuarantors> Guarantors, List<AutoLnDistribution> Offsets, decimal RequestedAmount, string CreditAccount, int RequestedRepaymentPeriod, string BranchCode)
        {
            try
            {

                // Only these identity and status problems throw; every later problem is recorded
                // in the reasons text and returned in the report.
                if (Loanee == null)
                {
                    throw new LantaBexException("Invalid Loanee");
                }
                if (Utils.StringIsNullOrWhiteSpace(Loanee.MemberNo))
                {
                    throw new LantaBexException("Invalid Loanee Member Number");
                }
                if (Loanee.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_WITHDRAWN)
                {
                    throw new LantaBexException("Loanee Status is 'WITHDRAWN'");
                }
                if (Loanee.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_DECEASED)
                {
                    throw new LantaBexException("Loanee Status is 'DECEASED'");
                }

                AppraisalReport tSerial = new AppraisalReport();

                string StrReason = "";

                // The figures start at 0, so any step that is skipped reports 0 in the matching
                // report field.
                decimal dblRecommendedAmt = 0;
                decimal dblBosaBalances = 0;
                decimal dblAmtEligible = 0;
                decimal dblCalcRepayment = 0;
                decimal dblTotalOffsets = 0;
                decimal dblEligibleSalary = 0;
                decimal dblEarnings = 0;
                decimal dblDeductions = 0;
                decimal dblNetEarnings = 0;
                decimal dblGrantEligible = 0;
                decimal dblNumOfShares = 0;
                decimal dblInterestPerc = 0;
                decimal dblOffsetAmt = 0;

                dblInterestPerc = Loan.SalaryPerc;

                int lnSalaryCount = 0;
                // The multiplier stays 1 unless the deposit-scheme step below reads it from the
                // product.
                int lnTimesBosa = 1;
                int lnRepaymentPeriod = RequestedRepaymentPeriod;


                dblRecommendedAmt = RequestedAmount;

                // A request of 600,000 against a maximum of 500,000 is cut to 500,000, and the
                // maximum is named in the reasons.
                if (dblRecommendedAmt > Convert.ToDecimal(Loan.LoanMaxAmount))
                {
                    StrReason += "," + "Maximum Loan Amount is " + Loan.LoanMaxAmount;
                    dblRecommendedAmt = Convert.ToDecimal(Loan.LoanMaxAmount);
                }

                // A zero or negative request is clamped to 0, and every later limit takes the
                // lower value, so the amount stays 0.
                if (dblRecommendedAmt <= 0)
                {
                    StrReason += ",Invalid Loan Amount";
                    dblRecommendedAmt = 0;
                }


                if (string.IsNullOrEmpty(Loanee.MemberNo))
                {
                    StrReason += ",No member no";
                    dblRecommendedAmt = 0;
                }


                // The comparison is exact, so only an uppercase "Y" marks the product as closed.
                if (Loan.ProductClosed == "Y")
                {
                    StrReason += ",Loan Product Closed";
                    dblRecommendedAmt = 0;
                }

                // The period is capped rather than rejected: a request for 48 months against a
                // maximum of 36 uses 36 for all the installment and salary maths and in the
                // report.
                if(lnRepaymentPeriod > Convert.ToInt32(Loan.LoanMaxDuration))
                {
                    lnRepaymentPeriod = Convert.ToInt32(Loan.LoanMaxDuration);
                    StrReason += ",Repayment Period cannot exceed " + Loan.LoanMaxDuration + " months";
                }

                // The deposit multiple applies only when a scheme is set and the product is
                // neither a FOSA advance nor a FOSA loan.
                if ((!Utils.StringIsNullOrWhiteSpace(Loan.SchemeUsed)) && (!Utils.EqualsIgnoreCase(Loan.IsFosaAdvance, "Y")) 
                    && (!Utils.EqualsIgnoreCase(Loan.IsFosaLoan, "Y")))
                {
                    dblBosaBalances = new DBDataHelper(mDAL, _saccoSettings).GetMemberBOSASchemeBalance(Loan.SchemeUsed, null, null, Loanee); 


                    lnTimesBosa = Convert.ToInt32(Loan.LoanNumOfTimesShares);
                    // For example, deposits of 50,000 with a multiple of 3 give 150,000, and any
                    // higher amount is cut to that.
                    dblAmtEligible = dblBosaBalances * lnTimesBosa;

                    if (dblAmtEligible < dblRecommendedAmt)
                    {
                        StrReason += "," + "Requested amount cannot exceed " + Loan.LoanNumOfTimesShares + " times deposits = " + dblAmtEligible;
                        dblRecommendedAmt = dblAmtEligible;
                    }
                }

                
                int lnLoans = new DBDataHelper(mDAL, _saccoSettings).GetMemberBOSALoanCountByType(Loan.LoanTypeCode, null, null, null, null, Loanee, true);

                // When several loans of one type are allowed and the limit is 2, a member who
                // already holds 2 fails because 2 + 1 > 2. A limit of 0 or less means no count
                // check.
                if (Utils.EqualsIgnoreCase(Loan.AllowLnOfSameType, "Y"))
                {
                    int lnNoLnType = Convert.ToInt32(Loan.MaxLoanType);

                    if (lnNoLnType > 0)
                    {
                        if ((lnLoans + 1) > lnNoLnType)
                        {
                            StrReason += "," + "Cannot have more than " + lnNoLnType + " " + Loan.LoanTypeName;
                            dblRecommendedAmt = 0;
                        }
                    }
                }
                else if (lnLoans > 0)
                {
                    // When loans of the same type are not allowed, holding even one existing loan
                    // of this type zeroes the amount.
                    StrReason += "," + "Cannot have more than 1 " + Loan.LoanTypeName;
                    dblRecommendedAmt = 0;
                }

                //installment calc
                dblCalcRepayment = (dblRecommendedAmt / lnRepaymentPeriod);

                //interest calculation
                dblOffsetAmt = dblRecommendedAmt * (Convert.ToDecimal(Loan.Percentage) / 100);


                //Salary Elig	
                dblGrantEligible = 0;

                lnSalaryCount = 0;
                // Earnings with code "0001" count only at SalaryPerc percent; the rest count in
                // full. For example, 30,000 at 60 plus 5,000 gives 23,000.
                for (lnSalaryCount = 0; lnSalaryCount < Earnings.Count; lnSalaryCount++)
                {
                    if (Earnings[lnSalaryCount].EarningCode == "0001")
                    {
                        dblEarnings += ((dblInterestPerc / 100) * Convert.ToDecimal(Earnings[lnSalaryCount].EarningAmount)); 
                    }
                    else
                    {
                        dblEarnings += Convert.ToDecimal(Earnings[lnSalaryCount].EarningAmount); 
                    }
                }

                lnSalaryCount = 0;
                for (lnSalaryCount = 0; lnSalaryCount < Deductions.Count; lnSalaryCount++)
                {
                    dblDeductions += Convert.ToDecimal(Deductions[lnSalaryCount].DeductionAmount);
                }

                // Earnings and deductions are totalled and reported even when the product does not
                // use salary; only the limit itself depends on this flag.
                if (Utils.EqualsIgnoreCase(Loan.UsesSalary, "Y"))
                {
                    dblNetEarnings = dblEarnings - dblDeductions;

                    dblEligibleSalary = (dblNetEarnings - dblOffsetAmt) * lnRepaymentPeriod;

                    if (Utils.EqualsIgnoreCase(Loan.UsesSalary, "Y"))
                    {
                        // The eligibility used is the principal that GetAmortizedLoanPrincipal
                        // derives from net earnings, the product Percentage and the capped period.
                        dblEligibleSalary = GetAmortizedLoanPrincipal(dblNetEarnings, Loan.Percentage, lnRepaymentPeriod);

                    }
                    else
                    {
                        dblEligibleSalary = dblNetEarnings / (((Decimal)1 / lnRepaymentPeriod) + Loan.Percentage / 100);
                    }

                    
                    
                    // Deductions above earnings give a negative figure, so it is clamped to make
                    // the amount 0 rather than negative.
                    if (dblEligibleSalary < 0)
                    {
                        dblEligibleSalary = 0;
                    }

                    if (dblEligibleSalary < dblRecommendedAmt)
                    {
                        dblRecommendedAmt = dblEligibleSalary;
                        StrReason += ",Salary Eligibility (2/3) rule";
                    }

                    
                }

                //Grant Elig
                lnSalaryCount = 0;
                for (lnSalaryCount = 0; lnSalaryCount < Guarantors.Count; lnSalaryCount++)
                {
                    // Each guarantor's committed shares pass through Convert.ToInt32 before being
                    // added to the guarantor eligibility.
                    dblNumOfShares = dblNumOfShares + Convert.ToInt32(Guarantors[lnSalaryCount].SharesToCommit);
                }

                dblGrantEligible = dblNumOfShares;

                // Products flagged as needing no guarantors skip this cap, but the guarantor total
                // is still reported.
                if (!Utils.EqualsIgnoreCase(Loan.NoGuarantorsRequired, "Y"))
                {
                    if (dblGrantEligible < dblRecommendedAmt)
                    {
                        dblRecommendedAmt = dblGrantEligible;
                        StrReason += ",Guarantors Eligibility = " + dblGrantEligible;
                    }
                }

                

                dblTotalOffsets = 0;
                for (lnSalaryCount = 0; lnSalaryCount < Offsets.Count; lnSalaryCount++)
                {
                    dblTotalOffsets += Convert.ToDecimal(Offsets[lnSalaryCount].AutoAmt);
                }
                // Offsets of 30,000 against a recommended 25,000 zero the loan, because the payout
                // could not cover them.
                if (dblTotalOffsets > dblRecommendedAmt)
                {
                    StrReason += ",Total offsets " + dblTotalOffsets + " exceed Recomended Amount of " + dblRecommendedAmt;
                    dblRecommendedAmt = 0;
                }

                // This compares against the original request, not the reduced amount, so it can
                // add a second offsets reason.
                if (RequestedAmount < dblTotalOffsets)
                {
                    dblRecommendedAmt = 0;
                    StrReason += ",Total offsets " + dblTotalOffsets + " exceed Requested Amount of " + RequestedAmount;
                }


                // Math.Round on decimals rounds halves to even, so 1,250.5 becomes 1,250 and
                // 1,251.5 becomes 1,252.
                dblAmtEligible = Math.Round(dblAmtEligible); ;
                dblGrantEligible = Math.Round(dblGrantEligible);
                dblEligibleSalary = Math.Round(dblEligibleSalary);
                dblRecommendedAmt = Math.Round(dblRecommendedAmt);

                // The installment is taken from the rounded amount and the capped period: 120,000
                // over 24 months gives 5,000.
                dblCalcRepayment = (Decimal)dblRecommendedAmt / lnRepaymentPeriod;

                // Interest is a flat share of the whole amount: 120,000 at 1 percent gives 1,200.
                dblOffsetAmt = dblRecommendedAmt * (Convert.ToDecimal(Loan.Percentage) / 100);

                Decimal CalcInstallAmt = dblCalcRepayment + dblOffsetAmt;

                xDate Startdate = new xDate();

               
                // When ProcessLoanStartDate returns null, the start month, period and year are
                // left at their defaults in the report.
                Startdate = ProcessLoanStartDate(Loan.LoanTypeCode);


                tSerial.Reasons = StrReason;
                // The eligibility figures pass through FormatPesa and back to decimal, while
                // RecommendedAmount, TotalShares and the deductions total are assigned directly.
                tSerial.GrantsEligibiliy = Convert.ToDecimal(Utils.FormatPesa(dblGrantEligible));
                tSerial.IncomeFractionised = Convert.ToDecimal(Utils.FormatPesa(dblEarnings));
                tSerial.InstallmentAmount = Convert.ToDecimal(Utils.FormatPesa(dblCalcRepayment));
                // The serial number is always returned empty from this method.
                tSerial.LoanSerialNumber = "";
                tSerial.RepaymentPeriod = lnRepaymentPeriod;
                tSerial.SalaryEligibiliy = Convert.ToDecimal(Utils.FormatPesa(dblEligibleSalary));
                tSerial.SharesMultiplied = Convert.ToDecimal(Utils.FormatPesa(dblAmtEligible));

                if (Startdate != null)
                {
                    tSerial.StartMonthName = Startdate.MonthName;
                    tSerial.StartPeriod = Startdate.MonthNo;
                    tSerial.StartYear = Convert.ToInt32(Startdate.YearNo);
                }


                tSerial.TotalDeductionsFromIncome = dblDeductions;
                // TotalShares is the scheme deposit balance, and it is 0 when the deposit-multiple
                // step was skipped.
                tSerial.TotalShares = dblBosaBalances;

                tSerial.RecommendedAmount = dblRecommendedAmt;

                tSerial.SharesEligibiliy = dblAmtEligible;


                return tSerial;
            }
            catch
            {
                throw;
            }
        }

    }
}
