/*
 * Works out how much a member may borrow on a mobile loan type, and returns 0 with a reason in the
 * out parameter when they do not qualify. After the argument, status and account checks, it loads
 * the member's loans, stores the arrears from GetLoanArrearsAmount on each one, and totals
 * defaults and FOSA installment and interest deductions. A chain of Utils.bolIsSacco flags, tested
 * in order, then picks rules keyed on lnType.LoanSerialIdentifier, built on salary credits, scheme
 * balances, dividends or existing loans. Five of the flag blocks fall through to a shared tail
 * that truncates, enforces MinUSSDAmount and the ceilings, and clears the reason when the amount
 * is positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Utilities;
using LantaBex.Common.Data;

namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {
        /// <summary>
        /// Returns the qualifying amount and sets FailReason on every path that returns normally. A
        /// positive amount can still come back with a non-empty FailReason: the
        /// three-times-deposits caps in the bolIsSaccoIxberix block return early with their message
        /// and a possibly positive amount. The call has side effects. DefaultedAmount is
        /// overwritten on each loaded loan, and several rules write a clamped MinUSSDAmount back
        /// into the caller's lnType object.
        /// </summary>
        public decimal GetMobileLoanLimit(LoanTypes lnType, SaccoMember member, MemberAccount customerAcc,out string FailReason)
        {
            // Running result. It is reset to the smaller ceiling before the flag chain, each flag
            // block then overwrites it, and the shared tail reads whatever value the chosen block
            // leaves.
            decimal qualifiedAmount = 0;
            // Missing inputs throw LantaBexException instead of returning 0, so ineligibility is
            // reported only through FailReason and a zero amount. The account is tested first, so
            // a call with both the account and the member null reports the account.
            if (customerAcc == null)
            {
                throw new LantaBexException("Function 'GetMobileLoanLimit' failed. Account not set");
            }

            if (member == null)
            {
                throw new LantaBexException("Function 'GetMobileLoanLimit' failed. member is null");
            }

            // MemberNo must be present because it is the key used to load the member's loans in
            // service further down.
            if (Utils.StringIsNullOrWhiteSpace(member.MemberNo))
            {
                throw new LantaBexException("Function 'GetMobileLoanLimit' failed. No Member No");
            }

            // lnType is checked only after the member checks. Every later rule reads its ceilings,
            // its IsUSSD flag and its LoanSerialIdentifier.
            if (lnType == null)
            {
                throw new LantaBexException("Function 'GetMobileLoanLimit' failed. lnType is null");
            }

            // A deceased member is refused before the data helper is built and before any database
            // lookup runs. This is the first place that assigns FailReason.
            if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Deseased))
            {
                qualifiedAmount = 0;
                FailReason = "Member is Deceased";
                return qualifiedAmount;
            }

            // From here FailReason starts empty. A later branch that returns 0 without writing a
            // message leaves this empty reason for the caller.
            FailReason = "";
            // Only loan types whose IsUSSD equals "Y", ignoring case, are treated as mobile loans.
            // Any other value returns 0 with a reason.
            if (!Utils.EqualsIgnoreCase(lnType.IsUSSD,"Y"))
            {
                qualifiedAmount = 0;
                FailReason = "Loan is not a mobile loan";
                return qualifiedAmount;
            }

            // One helper, built from the shared data access object and the sacco settings, serves
            // every balance, salary, staff and standing-order lookup below.
            DBDataHelper dbDataHelper = new DBDataHelper(mDAL, _saccoSettings);

            // Total from GetSTOTotals for the customer account with the "SALARY" filter. The
            // salary-based rules subtract it from the average salary. The bolIsSaccoSyvevio "O"
            // rule and the bolIsSaccoCosmo "I" and "V" rules fetch it again with an empty filter
            // and replace this value.
            decimal totalSTO = dbDataHelper.GetSTOTotals(customerAcc.AccountNo, "SALARY");
            // Both deduction totals are filled by the loop over the FOSA loan list after the
            // account check and feed the salary formulas. Some rules zero them and rebuild them
            // from a different set of loans.
            decimal totalInterestDeductions = 0;
            decimal totalLoanDeductions = 0;

            // Smaller of the two configured ceilings, floored at 0. Example: LoanMaxAmount 50,000
            // and MaxUSSDAmount 20,000 give 20,000. The bolIsSaccoSyvevio "V" rule and the
            // bolIsSaccoCosmo "I" and "V" rules cap against it.
            decimal absoluteMaxLoanAmount = System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);
            if (absoluteMaxLoanAmount < 0)
            {
                absoluteMaxLoanAmount = 0;
            }
            // Every loan in service for the member number. These objects are shared by all the
            // branches below, and the arrears loop stores a value on each of them before anything
            // else reads the list.
            List<LoansInService> allLoansInService = new LoansInService().GetRecords(mDAL, null, member.MemberNo, true);
            bool bolExclFosaAdvanceInArrears = false;
            // Both flags go to GetLoanArrearsAmount as its exclusion arguments. The first is set
            // for any of four sacco flags, and the second only when bolIsSaccoSyvevio is set. What
            // each one excludes is decided inside GetLoanArrearsAmount.
            if (Utils.bolIsSaccoIxnoVex || Utils.bolIsSaccoZalledor || Utils.bolIsSaccoMeltabex || Utils.bolIsSaccoSyvevio)
            {
                bolExclFosaAdvanceInArrears = true;
            }
                
            bool bolExclFosaLoanInArrears = false;
            if(Utils.bolIsSaccoSyvevio)
            {
                bolExclFosaLoanInArrears = true;
            }

            // Overwrites DefaultedAmount on each loaded loan with the arrears figure and discards
            // the day count. This must run before the totalling loop, which reads DefaultedAmount.
            // The bolIsSaccoSyvevio rules read it again later.
            foreach (LoansInService ln in allLoansInService)
            {
                long daysInArrears = 0;
                ln.DefaultedAmount = GetLoanArrearsAmount(mDAL, ln.LoanSerialNumber, out daysInArrears, bolExclFosaAdvanceInArrears, true, bolExclFosaLoanInArrears);
            }

            decimal totalLoanDefaultedAmount = 0;
            decimal totalLoanDefaultedAmount_Fosa = 0;
            // Message prefix. One line per defaulted loan is appended below, and rules hand the
            // whole text back as FailReason when arrears block the loan.
            string FailReason_Arrears = "Dear Member, You do not qualify for the loan applied because of the following arrears,\n";

            foreach (LoansInService llLoanInService in allLoansInService)
            {
                // Only defaults above 1 count. A loan 0.80 in arrears is neither added nor listed,
                // while one 1.50 in arrears adds 1.50 to the total and a line with its serial
                // number to the message.
                if (llLoanInService.DefaultedAmount > 1)
                {
                    totalLoanDefaultedAmount += llLoanInService.DefaultedAmount;
                    FailReason_Arrears += " Defaulted " + Utils.FormatPesa(llLoanInService.DefaultedAmount) + " LoanNo : " + llLoanInService.LoanSerialNumber + "\n";
                    // Loans flagged IsFosaAdvance also add to the FOSA subtotal. The line after
                    // the loop takes this subtotal away from the overall default total.
                    if (llLoanInService.IsFosaAdvance || llLoanInService.IsFosaAdvance)
                    {
                        totalLoanDefaultedAmount_Fosa += llLoanInService.DefaultedAmount;
                    }
                }
            }

            // BOSA default share: the overall default total less the FOSA subtotal. Example: 5,000
            // in total with 2,000 on FOSA advances leaves 3,000.
            decimal totalLoanDefaultedAmount_Bosa = totalLoanDefaultedAmount - totalLoanDefaultedAmount_Fosa;
            // Whatever its name says, this list keeps loans flagged IsFosaLoan or IsFosaAdvance
            // with a balance above 0. It drives the common deduction loop and the
            // bolIsSaccoIxtatec balance total, and the bolIsSaccoSyvevio "O" rule reuses it for
            // employer "001".
            List<LoansInService> bosaLoansInService = allLoansInService.Where(ln => (ln.IsFosaLoan || ln.IsFosaAdvance) && ln.LoanBalance>0).ToList();

            // The account must be Acc_Active and Acc_Transacting, and its Status must match the
            // active status code; all three are required. The loan load and the arrears lookups
            // above have already run when this refuses.
            if (!customerAcc.Acc_Active || !customerAcc.Acc_Transacting || !Utils.EqualsIgnoreCase(customerAcc.Status, Utils.MemberAccountStatus_Active))
            {
                qualifiedAmount = 0;
                FailReason = "Account [" + customerAcc.AccountNo + "] is not active";
                return qualifiedAmount;
            }


            // For each loan, interest is the rate applied to the balance for "Reducing Balance"
            // and to the original amount otherwise, and the installment counts only up to the
            // balance. Example: a flat loan of 20,000 at rate 1.5 adds 300, and an installment of
            // 3,000 against a balance of 2,000 adds 2,000.
            foreach (LoansInService ln in bosaLoansInService)
            {
                if (Utils.EqualsIgnoreCase(ln.InterestType, "Reducing Balance"))
                {
                    totalInterestDeductions += ln.LoanBalance * (ln.Interest / 100);
                }
                else
                {
                    totalInterestDeductions += ln.LoanAmount * (ln.Interest / 100);
                }

                totalLoanDeductions += ln.InstallmentAmount > ln.LoanBalance ? ln.LoanBalance : ln.InstallmentAmount;
            }

            // A negative total is floored at 0, so subtracting it can never raise a salary-based
            // amount.
            if (totalSTO < 0)
            {
                totalSTO = 0;
            }

            // Starting value is the smaller ceiling. Several rules use it as the upper bound in
            // their Math.Min, and others overwrite it outright.
            qualifiedAmount = System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);

            // Sacco flags are tested in this order and only the first one that is set is used.
            // Inside each block, LoanSerialIdentifier compared ignoring case picks the rule, and
            // an unmatched identifier gives 0.
            if (Utils.bolIsSaccoZendavio == true)
            {
                // bolIsSaccoZendavio "A" starts from 10% of the scheme 0001 balance, floored at 0
                // and capped at LoanMaxAmount only; the shared tail applies MaxUSSDAmount later.
                // Example: a balance of 120,000 gives 12,000.
                if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "A"))
                {
                    decimal bosaDepositBal = dbDataHelper.GetMemberBOSASchemeBalance("0001", _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, member);
                    decimal maxAmountallowed = ((decimal)0.1) * bosaDepositBal;
                    if (maxAmountallowed < 0)
                    {
                        maxAmountallowed = 0;
                    }
                    qualifiedAmount = System.Math.Min(lnType.LoanMaxAmount, maxAmountallowed);


                    // Needs three salary credits. IsStaffAccount decides the staff flag that
                    // GetSalaryPreviousMonths receives along with the employer code and payroll
                    // number.
                    int noOfPrevCreditsRequired = 3;

                    bool isStaffAccount = dbDataHelper.IsStaffAccount(customerAcc.AccountNo);

                    List<decimal> lastThreeCrTransactions = dbDataHelper.GetSalaryPreviousMonths(GlobalVariables.ListOfAllFinancialPeriods,
                        noOfPrevCreditsRequired, false, member.EmployerCode, member.PayrollNo, isStaffAccount);

                    // If fewer credits come back than the required count, the rule stops here with
                    // that count in the message.
                    if (lastThreeCrTransactions.Count < noOfPrevCreditsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevCreditsRequired.ToString() + " previous credits";
                        return qualifiedAmount;
                    }

                    // The sum is divided by the required count, not by the list length, then
                    // rounded to a whole number with ties going to even. Example: 30,000 + 31,000
                    // + 32,500 = 93,500, and 93,500 / 3 = 31,166.67, which rounds to 31,167.
                    decimal avgSal = lastThreeCrTransactions.Sum() / noOfPrevCreditsRequired;
                    avgSal = System.Decimal.Round(avgSal, MidpointRounding.ToEven);

                    if (avgSal < 0)
                    {
                        avgSal = 0;
                    }

                    // STO comes off the average before it is halved, while the loan and interest
                    // deductions come off after. Example: average 31,167, STO 2,000, deductions
                    // 3,000 and 150 give (29,167 / 2) - 3,150 = 11,433.5. That rounds to 11,434
                    // and is then capped at the 10% deposit figure.
                    avgSal -= totalSTO;

                    qualifiedAmount = System.Math.Min((avgSal / 2) - totalLoanDeductions - totalInterestDeductions, qualifiedAmount);
                    qualifiedAmount = System.Decimal.Round(qualifiedAmount, MidpointRounding.ToEven);

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                    }

                    // A zero amount records the salary breakdown but does not return. The minimum
                    // check below replaces the message when MinUSSDAmount is above 0, and so does
                    // the arrears check. Otherwise the breakdown survives through the shared tail
                    // with a result of 0.
                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Average Salary=" + Utils.FormatPesa(avgSal) + " ; Total STO= " + Utils.FormatPesa(totalSTO) + "; LoanDeductions= " + Utils.FormatPesa(totalLoanDeductions) +
                            " ; InterestDeductions= " + Utils.FormatPesa(totalInterestDeductions) + " ";
                    }

                    // Anything under 1 counts as no amount.
                    if (qualifiedAmount < 1)
                    {
                        qualifiedAmount = 0;
                    }

                    // A negative MinUSSDAmount is clamped to 0 on the caller's lnType object
                    // itself, so the change outlives this call.
                    if (lnType.MinUSSDAmount < 0)
                    {
                        lnType.MinUSSDAmount = 0;
                    }

                    if (qualifiedAmount < lnType.MinUSSDAmount)
                    {
                        FailReason = "Qualifying Amount is less than Minimum amount that can be disbursed ie " + Utils.FormatPesa(lnType.MinUSSDAmount);
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }
                    // Arrears are checked last in this rule. A member who also fails the minimum
                    // sees the minimum message and not the arrears list.
                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;
                        return qualifiedAmount;
                    }

                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "J"))
                {
                    // bolIsSaccoZendavio "J" refuses deceased or withdrawn members and a negative
                    // scheme 0001 balance. It then needs four months of scheme 0001 contributions
                    // of at least 1,000 each.
                    qualifiedAmount = 0;
                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Deseased))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Deseased";
                        return qualifiedAmount;
                    }

                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Withdrawn))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Withdrawn";
                        return qualifiedAmount;
                    }

                    string schemeTypeCode_0001 = "0001";

                    decimal SchemeContributionOfTheYear_0001 = dbDataHelper.GetMemberBOSASchemeBalance(schemeTypeCode_0001,
                        _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, member);

                    if (SchemeContributionOfTheYear_0001 < 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Scheme Balance to request loan";
                        return qualifiedAmount;
                    }

                    int noOfPrevContributionsRequired = 4;

                    if (Utils.IsDebugMode() == true)
                    {
                        noOfPrevContributionsRequired = 4;
                    }

                    List<decimal> contri_0001_previousMonths = dbDataHelper.GetSavingSchemePreviousMonths(schemeTypeCode_0001,
                        GlobalVariables.ListOfAllFinancialPeriods, noOfPrevContributionsRequired, false, member.EmployerCode, member.PayrollNo);

                    decimal MinContributionPerMonth_0001 = 1000;
                    // A month counts when its contribution is 1,000 or more. The list from
                    // GetSavingSchemePreviousMonths must hold at least four such entries.
                    if (contri_0001_previousMonths.Where(x => x >= MinContributionPerMonth_0001).ToList().Count < noOfPrevContributionsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevContributionsRequired.ToString() + " previous monthly deposits contributions. Minimum Per Month is Ksh. " + Utils.FormatPesa(MinContributionPerMonth_0001);
                        return qualifiedAmount;
                    }

                    // 10% of the scheme 0001 balance, capped first at LoanMaxAmount and then at
                    // MaxUSSDAmount. Example: a balance of 80,000 gives 8,000.
                    decimal MinContributionsAmount_0001 = ((decimal).1) * SchemeContributionOfTheYear_0001;

                    if (MinContributionsAmount_0001 < 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient BOSA deposits";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = System.Math.Min(lnType.LoanMaxAmount, MinContributionsAmount_0001);
                    if (qualifiedAmount > lnType.MaxUSSDAmount)
                    {
                        qualifiedAmount = lnType.MaxUSSDAmount;
                    }

                    // The minimum is checked before the arrears check and before the deductions
                    // below, so the deductions can still lower the amount. The shared tail
                    // compares the result with MinUSSDAmount again.
                    if (qualifiedAmount < lnType.MinUSSDAmount)
                    {
                        FailReason = "You qualify for Ksh " + Utils.FormatPesa(qualifiedAmount) + " but the minimum amount that can be issued is " + Utils.FormatPesa(lnType.MinUSSDAmount);
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }

                   

                    // FailReason first gets the bare arrears prefix. It is then either replaced by
                    // the full arrears text with a return of 0, or cleared so the rule can go on.
                    FailReason = "Dear Member, You do not qualify for the loan applied because of the following arrears,\n";
                    if (totalLoanDefaultedAmount > 0 )
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;
                        return qualifiedAmount;
                    }
                    else
                    {
                        FailReason = "";
                    }

                    // One month's minimum contribution of 1,000 comes off the amount. Example:
                    // 8,000 becomes 7,000.
                    qualifiedAmount = qualifiedAmount - MinContributionPerMonth_0001;

                    List<LoansInService> fosaMiniLoansInArrears = allLoansInService.Where(ln => !ln.IsFosaAdvance && ln.IsFosaAdvance && ln.LoanBalance > 0).ToList();
                    decimal totalFosaMiniLoansInArrears = 0;
                    foreach (LoansInService fosaMiniLn in fosaMiniLoansInArrears)
                    {
                        totalFosaMiniLoansInArrears += fosaMiniLn.InstallmentAmount;
                    }

                    // A result below 0 is floored and explained, and this does not return; the
                    // shared tail then applies the minimum and the ceilings.
                    qualifiedAmount = qualifiedAmount - totalFosaMiniLoansInArrears;
                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient repayment ability due to existing loans";
                    }

                }
                else
                {
                    // Any other identifier gives 0 with FailReason still empty from the earlier
                    // reset. The shared tail then sets the minimum-amount message only when
                    // MinUSSDAmount is above 0; otherwise the caller gets 0 with an empty reason.
                    qualifiedAmount = 0;
                }

                    
            }
            else if (Utils.bolIsSaccoIxtatec == true)
            {
                // totalArrears is the summed outstanding balance of the FOSA loan list, not a sum
                // of defaulted amounts. It lowers the deposit-based cap in the "R" rule.
                decimal totalArrears = 0;
                if (bosaLoansInService != null)
                {
                    totalArrears = bosaLoansInService.Sum(ln => ln.LoanBalance);
                }
                // Scheme 0001 balance for the current database and period. Both identifiers in
                // this block use it as their deposit cap, and three salary credits is the shared
                // requirement.
                decimal bosaDepositBal = dbDataHelper.GetMemberBOSASchemeBalance("0001", _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, member);
                int noOfPrevCreditsRequired = 3;
                // bolIsSaccoIxtatec "R" averages three salary credits and rounds the result in the
                // same way as the other salary rules.
                if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "R"))
                {
                  
                    bool isStaffAccount = dbDataHelper.IsStaffAccount(customerAcc.AccountNo);

                    List<decimal> lastThreeCrTransactions = dbDataHelper.GetSalaryPreviousMonths(GlobalVariables.ListOfAllFinancialPeriods, noOfPrevCreditsRequired, false, member.EmployerCode, member.PayrollNo, isStaffAccount);

                    if (lastThreeCrTransactions.Count < noOfPrevCreditsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevCreditsRequired.ToString() + " previous credits";
                        return qualifiedAmount;
                    }

                    decimal avgSal = lastThreeCrTransactions.Sum() / noOfPrevCreditsRequired;
                    avgSal = System.Decimal.Round(avgSal, MidpointRounding.ToEven);

                    if (avgSal < 0)
                    {
                        avgSal = 0;
                    }
                    // Net salary is capped at the starting ceiling before 1,900 is subtracted and
                    // the result is multiplied by 16.17, so the product can go above the ceiling
                    // until the shared tail caps it. Example: average 20,000, no STO and
                    // deductions of 5,000 give 15,000; 15,000 - 1,900 = 13,100, and 13,100 x 16.17
                    // = 211,827.
                    qualifiedAmount = System.Math.Min(avgSal - totalSTO - totalLoanDeductions - totalInterestDeductions, qualifiedAmount);
                    qualifiedAmount -= 1900;
                    qualifiedAmount *= (decimal)16.17;
                    if(qualifiedAmount<0)
                    {
                        qualifiedAmount = 0;
                    }
                    qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);


                    // Deposits less the FOSA balances cap the amount. Example: deposits of 150,000
                    // and balances of 40,000 cap 211,827 at 110,000. When the balances are larger
                    // than the deposits the cap is negative, and the amount then drops to 0 below.
                    decimal maxAdvWithBosaBalance = bosaDepositBal - totalArrears;
                    if (qualifiedAmount > maxAdvWithBosaBalance)
                    {
                        qualifiedAmount = maxAdvWithBosaBalance;
                    }
                    // Rounded again because the deposit cap can carry a fraction.
                    qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                    }

                    // A zero records the salary breakdown without returning. As in the other
                    // salary rules, the minimum check that follows may replace the message.
                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Average Salary=" + Utils.FormatPesa(avgSal) + " ; Total STO= " + Utils.FormatPesa(totalSTO) + "; LoanDeductions= " + Utils.FormatPesa(totalLoanDeductions) +
                            " ; InterestDeductions= " + Utils.FormatPesa(totalInterestDeductions) + " ";
                    }

                    if (qualifiedAmount < 1)
                    {
                        qualifiedAmount = 0;
                    }

                    if (lnType.MinUSSDAmount < 0)
                    {
                        lnType.MinUSSDAmount = 0;
                    }

                    if (qualifiedAmount < lnType.MinUSSDAmount)
                    {
                        FailReason = "Qualifying Amount is less than Minimum amount that can be disbursed ie " + Utils.FormatPesa(lnType.MinUSSDAmount);
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }

                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "T"))
                {
                    
                    // bolIsSaccoIxtatec "T" uses the same three-credit average, but the net salary
                    // is halved and the cap is half the deposits, each rounded with ties going to
                    // even.
                    bool isStaffAccount = dbDataHelper.IsStaffAccount(customerAcc.AccountNo);

                    List<decimal> lastThreeCrTransactions = dbDataHelper.GetSalaryPreviousMonths(GlobalVariables.ListOfAllFinancialPeriods, noOfPrevCreditsRequired, false, member.EmployerCode, member.PayrollNo, isStaffAccount);

                    if (lastThreeCrTransactions.Count < noOfPrevCreditsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevCreditsRequired.ToString() + " previous credits";
                        return qualifiedAmount;
                    }

                    decimal avgSal = lastThreeCrTransactions.Sum() / noOfPrevCreditsRequired;
                    avgSal = System.Decimal.Round(avgSal, MidpointRounding.ToEven);

                    if (avgSal < 0)
                    {
                        avgSal = 0;
                    }

                    qualifiedAmount = System.Math.Min(avgSal - totalSTO - totalLoanDeductions - totalInterestDeductions, qualifiedAmount);
                    // Example: a net salary of 15,000 gives 7,500. Deposits of 9,001 give 4,500.5,
                    // which rounds to 4,500, and that cap becomes the amount.
                    qualifiedAmount /= 2;
                    qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);

                    decimal maxAdvWithBosaBalance = bosaDepositBal / 2;
                    maxAdvWithBosaBalance = decimal.Round(maxAdvWithBosaBalance, MidpointRounding.ToEven);
                    if (qualifiedAmount > maxAdvWithBosaBalance)
                    {
                        qualifiedAmount = maxAdvWithBosaBalance;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    // Unlike "R", this rule compares with MinUSSDAmount without clamping it first.
                    if (qualifiedAmount < lnType.MinUSSDAmount)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Qualifying Amount is less than Minimum amount that can be disbursed ie " + Utils.FormatPesa(lnType.MinUSSDAmount);
                        return qualifiedAmount;
                    }

                }
                else
                {
                    qualifiedAmount = 0;
                }


            }

            else if (Utils.bolIsSaccoIxberix == true)
            {

                // bolIsSaccoIxberix block. It sets up shared inputs for its six identifiers: the
                // year's scheme 0001 contributions, a waiver flag, the scheme 0001 balance, three
                // times that balance, and the BOSA loan balance.
                decimal minAmountRequired = 500;
                bool qualifiesForMobileLoan = false;
                decimal depContThisYr = dbDataHelper.GetBOSASchemeContributionForTheYear("0001", _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, member);


              // Membership duration in months comes from a TIMESTAMPDIFF query on
              // Main.MembersMasterFile. The employer code and payroll number pass through
              // Utils.ReplaceChars before they are joined into the SQL text.
              string strMDate = mDAL.GetTableCellValue("SELECT TIMESTAMPDIFF(MONTH,JoinDate,CURRENT_DATE()) AS MembershipDuration FROM Main.MembersMasterFile WHERE EmployerCode='" +
                    Utils.ReplaceChars(member.EmployerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(member.PayrollNo) + "'");

                // An empty result falls back to the period code. Convert.ToInt32 throws a
                // FormatException on non-numeric text, whether that text is the period code or the
                // query result.
                if (Utils.StringIsNullOrWhiteSpace(strMDate))   strMDate = _saccoSettings.LatestPeriodCode;

                int curr = Convert.ToInt32(_saccoSettings.LatestPeriodCode);
                int joined = Convert.ToInt32(strMDate);

                // The period code is treated as a month count at 500 each. If the year's
                // contributions reach that sum, the waiver flag is set, which lifts the
                // current-month and previous-months contribution checks in the rules below.
                // Example: period "06" needs 3,000, so 3,200 contributed qualifies.
                decimal totalMuXYear = curr * (decimal)500;
                if (depContThisYr>= totalMuXYear)
                {
                    qualifiesForMobileLoan = true;

                }

                string schemeTypeCode_0001 = "0001";
                decimal SchemeBalance_0001 = dbDataHelper.GetMemberBOSASchemeBalance("0001", _saccoSettings.LatestDB,
                    _saccoSettings.LatestPeriodCode, member);
                // Three times the scheme balance is computed before the balance is floored, and
                // the two values are floored separately. bolIsSaccoIxberix fetches bosaLoanBal
                // with empty filters, and its cap checks compare that balance plus the new amount
                // with the three-times figure.
                decimal maxLoanFor3Times = SchemeBalance_0001*3;
                decimal bosaLoanBal = dbDataHelper.GetMemberBOSALoanBalance("", "", "", _saccoSettings.LatestDB,
                    _saccoSettings.LatestPeriodCode, member);

                if (SchemeBalance_0001 < 0)
                {
                    SchemeBalance_0001 = 0;
                }

                if (maxLoanFor3Times < 0)
                {
                    maxLoanFor3Times = 0;
                }

                // bolIsSaccoIxberix "Y" starts at the smaller ceiling and is limited to the scheme
                // balance. It needs that balance to be at least 3,000.
                if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "Y"))
                {
                    decimal maxQualifiedAmount=System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);

                    qualifiedAmount = maxQualifiedAmount;
                    if (qualifiedAmount > SchemeBalance_0001)
                    {
                        qualifiedAmount = SchemeBalance_0001;
                    }

                    decimal noBalloanRequired = 3000;

                    if (SchemeBalance_0001 < noBalloanRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Deposits must be more than " + Utils.FormatPesa(noBalloanRequired);
                        return qualifiedAmount;
                    }

                    // Non-staff accounts must also show 500 of scheme 0001 contributions in the
                    // current period unless the yearly waiver applies. Staff accounts skip this
                    // check entirely.
                    if (!dbDataHelper.IsStaffAccount(customerAcc.AccountNo))
                    {
                        // Sums Share_Cr minus Share_Dr for scheme 0001 in the current period's
                        // MEM_STATEMENT table. It leaves out rows whose ActivityRef marks a
                        // brought-forward balance, and an empty result is read as 0.
                        string qry_0001 = "SELECT SUM(Share_Cr-Share_Dr) AS Contribution FROM " + _saccoSettings.LatestDB + ".MEM_STATEMENT" + _saccoSettings.LatestPeriodCode + " WHERE (Share_Dr>0 OR Share_Cr>0) AND Scheme='0001' AND ActivityRef<>'BAL B/F' AND ActivityRef<>'B/F' AND Employer_Code='" + Utils.ReplaceChars(member.EmployerCode) + "' AND Payroll_No='" + Utils.ReplaceChars(member.PayrollNo) + "'";
                        string strcurrThisMonthContribution = mDAL.GetTableCellValue(qry_0001);
                        if (Utils.StringIsNullOrWhiteSpace(strcurrThisMonthContribution)) strcurrThisMonthContribution = "0";

                        decimal currThisMonthContribution = Convert.ToDecimal(strcurrThisMonthContribution);
                        if (currThisMonthContribution < minAmountRequired && qualifiesForMobileLoan==false)
                        {
                            qualifiedAmount = 0;
                            FailReason = "Must have contibuted " + Utils.FormatPesa(minAmountRequired) + " as deposits for the current month. Your current contribution is " + Utils.FormatPesa(currThisMonthContribution) + " and total contribution for the year is " + Utils.FormatPesa(depContThisYr) ;
                            return qualifiedAmount;
                        }
                    }

                    // Any open loan whose serial number starts with this identifier and whose
                    // balance is above 1 blocks a new one, and the message shows the summed
                    // balance.
                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);

                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    // Arrears are checked after the balance checks in this rule. The full arrears
                    // list becomes the message, and FailReason is cleared when there are none.
                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;

                        return qualifiedAmount;
                    }

                    FailReason = "";

                    // Three-times-deposits cap. When the BOSA loan balance plus the new amount is
                    // more than the cap, the room left is returned directly, floored, rounded and
                    // capped, with a message and without the shared tail. Example: deposits of
                    // 10,000 give a cap of 30,000; a balance of 25,000 plus 10,000 is 35,000, so
                    // 5,000 is returned.
                    if (maxLoanFor3Times < bosaLoanBal + qualifiedAmount)
                    {
                        qualifiedAmount = maxLoanFor3Times - bosaLoanBal;
                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }
                        qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);
                        qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                        FailReason = "Deposits multiplied x 3 will exceed total loan balance";
                        return qualifiedAmount;
                    }

                    // Otherwise the amount only gets the ceiling cap here, and the shared tail
                    // truncates it and checks the minimum.
                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "H"))
                {
                    // bolIsSaccoIxberix "H" starts at three times the scheme balance within the
                    // smaller ceiling. It needs a positive balance of at least 6,000 and two
                    // months of contributions above 500 (one month in debug mode) unless the
                    // waiver applies.
                    qualifiedAmount = 0;
                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Deseased))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Deseased";
                        return qualifiedAmount;
                    }

                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Withdrawn))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Withdrawn";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = maxLoanFor3Times;
                    decimal maxQualifiedAmount = System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);
                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);

                    if (SchemeBalance_0001 <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Scheme Balance to request loan";
                        return qualifiedAmount;
                    }

                    decimal minDepositsRequired = 6000;
                    if (SchemeBalance_0001 < minDepositsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "You deposits balance must be more than " + Utils.FormatPesa(minDepositsRequired);
                        return qualifiedAmount;
                    }

                    int noOfPrevContributionsRequired = 2;
                    if (Utils.IsDebugMode() == true)
                    {
                        noOfPrevContributionsRequired = 1;
                    }

                    List<decimal> contri_0001_previousMonths = dbDataHelper.GetSavingSchemePreviousMonths(schemeTypeCode_0001,
                        GlobalVariables.ListOfAllFinancialPeriods, noOfPrevContributionsRequired, false, member.EmployerCode, member.PayrollNo);

                    decimal MinContributionPerMonth_0001 = 500;
                    // Here a month counts only when its contribution is strictly above 500, while
                    // the bolIsSaccoZendavio and bolIsSaccoSyvevio rules accept a contribution
                    // equal to the minimum.
                    if (contri_0001_previousMonths.Where(x => x > MinContributionPerMonth_0001).ToList().Count < noOfPrevContributionsRequired && qualifiesForMobileLoan == false)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevContributionsRequired.ToString() + " previous monthly deposits contributions. Minimum Per Month is Ksh. " + Utils.FormatPesa(MinContributionPerMonth_0001);
                        return qualifiedAmount;
                    }

                    // Arrears come before the outstanding-balance checks in this rule, so the
                    // arrears list is shown instead of a balance message.
                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;
                        return qualifiedAmount;
                    }

                    FailReason = "";

                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);

                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    // Balances on other loan types must also be 1 or less.
                    // GetMemberBOSALoanBalance takes the identifier in its second argument, here
                    // "$" and then "+".
                    decimal mahitaji2Balance = dbDataHelper.GetMemberBOSALoanBalance("", "$", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (mahitaji2Balance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Mahitaji 2 loan balance of " + Utils.FormatPesa(mahitaji2Balance);
                        return qualifiedAmount;
                    }

                    decimal okoaBizBalance = dbDataHelper.GetMemberBOSALoanBalance("", "+", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (okoaBizBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Okoa Biz loan balance of " + Utils.FormatPesa(okoaBizBalance);
                        return qualifiedAmount;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    // Same three-times cap and early return as in the "Y" rule.
                    if (maxLoanFor3Times < bosaLoanBal + qualifiedAmount)
                    {
                        qualifiedAmount = maxLoanFor3Times - bosaLoanBal;
                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }
                        qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);
                        qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                        FailReason = "Deposits multiplied x 3 will exceed total loan balance";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "$"))
                {
                    // bolIsSaccoIxberix "$" follows the "H" rule with a 12,000 minimum balance and
                    // three months of contributions. It also needs the "H" and "+" balances
                    // cleared.
                    qualifiedAmount = 0;
                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Deseased))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Deseased";
                        return qualifiedAmount;
                    }

                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Withdrawn))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Withdrawn";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = maxLoanFor3Times;
                    decimal maxQualifiedAmount = System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);
                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);

                    if (SchemeBalance_0001 <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Scheme Balance to request loan";
                        return qualifiedAmount;
                    }

                    decimal minDepositsRequired = 12000;
                    if (SchemeBalance_0001 < minDepositsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "You deposits balance must be more than " + Utils.FormatPesa(minDepositsRequired);
                        return qualifiedAmount;
                    }

                    int noOfPrevContributionsRequired = 3;
                    if (Utils.IsDebugMode() == true)
                    {
                        noOfPrevContributionsRequired = 1;
                    }

                    List<decimal> contri_0001_previousMonths = dbDataHelper.GetSavingSchemePreviousMonths(schemeTypeCode_0001,
                        GlobalVariables.ListOfAllFinancialPeriods, noOfPrevContributionsRequired, false, member.EmployerCode, member.PayrollNo);

                    decimal MinContributionPerMonth_0001 = 500;
                    if (contri_0001_previousMonths.Where(x => x > MinContributionPerMonth_0001).ToList().Count < noOfPrevContributionsRequired && qualifiesForMobileLoan == false)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevContributionsRequired.ToString() + " previous monthly deposits contributions. Minimum Per Month is Ksh. " + Utils.FormatPesa(MinContributionPerMonth_0001);
                        return qualifiedAmount;
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;
                        return qualifiedAmount;
                    }

                    FailReason = "";

                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);

                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    decimal mahitaji1Balance = dbDataHelper.GetMemberBOSALoanBalance("", "H", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (mahitaji1Balance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Mahitaji 1 loan balance of " + Utils.FormatPesa(mahitaji1Balance);
                        return qualifiedAmount;
                    }

                    decimal okoaBizBalance = dbDataHelper.GetMemberBOSALoanBalance("", "+", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (okoaBizBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Okoa Biz loan balance of " + Utils.FormatPesa(okoaBizBalance);
                        return qualifiedAmount;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (maxLoanFor3Times < bosaLoanBal + qualifiedAmount)
                    {
                        qualifiedAmount = maxLoanFor3Times - bosaLoanBal;
                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }
                        qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);
                        qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                        FailReason = "Deposits multiplied x 3 will exceed total loan balance";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "&"))
                {
                    // bolIsSaccoIxberix "&" needs a 30,000 minimum balance and three months of
                    // contributions. The "H", "$", "3" and "4" balances must each be 1 or less.
                    qualifiedAmount = 0;
                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Deseased))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Deseased";
                        return qualifiedAmount;
                    }

                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Withdrawn))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Withdrawn";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = maxLoanFor3Times;
                    decimal maxQualifiedAmount = System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);
                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);

                    if (SchemeBalance_0001 <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Scheme Balance to request loan";
                        return qualifiedAmount;
                    }

                    decimal minDepositsRequired = 30000;
                    if (SchemeBalance_0001 < minDepositsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "You deposits balance must be more than " + Utils.FormatPesa(minDepositsRequired);
                        return qualifiedAmount;
                    }

                    int noOfPrevContributionsRequired = 3;
                    if (Utils.IsDebugMode() == true)
                    {
                        noOfPrevContributionsRequired = 1;
                    }

                    List<decimal> contri_0001_previousMonths = dbDataHelper.GetSavingSchemePreviousMonths(schemeTypeCode_0001,
                        GlobalVariables.ListOfAllFinancialPeriods, noOfPrevContributionsRequired, false, member.EmployerCode, member.PayrollNo);

                    decimal MinContributionPerMonth_0001 = 500;
                    if (contri_0001_previousMonths.Where(x => x > MinContributionPerMonth_0001).ToList().Count < noOfPrevContributionsRequired && qualifiesForMobileLoan == false)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevContributionsRequired.ToString() + " previous monthly deposits contributions. Minimum Per Month is Ksh. " + Utils.FormatPesa(MinContributionPerMonth_0001);
                        return qualifiedAmount;
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;
                        return qualifiedAmount;
                    }

                    FailReason = "";

                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);

                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    decimal mahitaji1Balance = dbDataHelper.GetMemberBOSALoanBalance("", "H", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (mahitaji1Balance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Mahitaji 1 loan balance of " + Utils.FormatPesa(mahitaji1Balance);
                        return qualifiedAmount;
                    }

                    decimal mahitaji2Balance = dbDataHelper.GetMemberBOSALoanBalance("", "$", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (mahitaji2Balance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Mahitaji 2 loan balance of " + Utils.FormatPesa(mahitaji2Balance);
                        return qualifiedAmount;
                    }

                    decimal prinonorBizBalance = dbDataHelper.GetMemberBOSALoanBalance("", "3", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (prinonorBizBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Prinonor Biz loan balance of " + Utils.FormatPesa(prinonorBizBalance);
                        return qualifiedAmount;
                    }

                    decimal imarishaBizBalance = dbDataHelper.GetMemberBOSALoanBalance("", "4", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (imarishaBizBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Imarisha Biz loan balance of " + Utils.FormatPesa(imarishaBizBalance);
                        return qualifiedAmount;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (maxLoanFor3Times < bosaLoanBal + qualifiedAmount)
                    {
                        qualifiedAmount = maxLoanFor3Times - bosaLoanBal;
                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }
                        // Here the ceiling cap comes before the rounding. For a whole-number
                        // ceiling both orders give the same result.
                        qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                        qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);
                        FailReason = "Deposits multiplied x 3 will exceed total loan balance";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "3"))
                {
                    // bolIsSaccoIxberix "3" needs a 65,000 minimum balance and three months of
                    // contributions, still three in debug mode. The "H", "$", "4" and "+" balances
                    // must each be 1 or less.
                    qualifiedAmount = 0;
                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Deseased))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Deseased";
                        return qualifiedAmount;
                    }

                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Withdrawn))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Withdrawn";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = maxLoanFor3Times;
                    decimal maxQualifiedAmount = System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);
                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);

                    if (SchemeBalance_0001 <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Scheme Balance to request loan";
                        return qualifiedAmount;
                    }

                    decimal minDepositsRequired = 65000;
                    if (SchemeBalance_0001 < minDepositsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "You deposits balance must be more than " + Utils.FormatPesa(minDepositsRequired);
                        return qualifiedAmount;
                    }

                    int noOfPrevContributionsRequired = 3;
                    if (Utils.IsDebugMode() == true)
                    {
                        noOfPrevContributionsRequired = 3;
                    }

                    List<decimal> contri_0001_previousMonths = dbDataHelper.GetSavingSchemePreviousMonths(schemeTypeCode_0001,
                        GlobalVariables.ListOfAllFinancialPeriods, noOfPrevContributionsRequired, false, member.EmployerCode, member.PayrollNo);

                    decimal MinContributionPerMonth_0001 = 500;
                    if (contri_0001_previousMonths.Where(x => x > MinContributionPerMonth_0001).ToList().Count < noOfPrevContributionsRequired && qualifiesForMobileLoan == false)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevContributionsRequired.ToString() + " previous monthly deposits contributions. Minimum Per Month is Ksh. " + Utils.FormatPesa(MinContributionPerMonth_0001);
                        return qualifiedAmount;
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;
                        return qualifiedAmount;
                    }

                    FailReason = "";

                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);

                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    decimal mahitaji1Balance = dbDataHelper.GetMemberBOSALoanBalance("", "H", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (mahitaji1Balance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Mahitaji 1 loan balance of " + Utils.FormatPesa(mahitaji1Balance);
                        return qualifiedAmount;
                    }

                    decimal mahitaji2Balance = dbDataHelper.GetMemberBOSALoanBalance("", "$", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (mahitaji2Balance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Mahitaji 2 loan balance of " + Utils.FormatPesa(mahitaji2Balance);
                        return qualifiedAmount;
                    }

                    decimal imarishaBizBalance = dbDataHelper.GetMemberBOSALoanBalance("", "4", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (imarishaBizBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Imarisha Biz loan balance of " + Utils.FormatPesa(imarishaBizBalance);
                        return qualifiedAmount;
                    }

                    decimal okoaBizBalance = dbDataHelper.GetMemberBOSALoanBalance("", "+", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (okoaBizBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Okoa Biz loan balance of " + Utils.FormatPesa(okoaBizBalance);
                        return qualifiedAmount;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (maxLoanFor3Times < bosaLoanBal + qualifiedAmount)
                    {
                        qualifiedAmount = maxLoanFor3Times - bosaLoanBal;
                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }
                        qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                        qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);
                        FailReason = "Deposits multiplied x 3 will exceed total loan balance";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "4"))
                {
                    // bolIsSaccoIxberix "4" needs a 125,000 minimum balance and three months of
                    // contributions. The "H", "$", "3" and "+" balances must each be 1 or less.
                    qualifiedAmount = 0;
                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Deseased))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Deseased";
                        return qualifiedAmount;
                    }

                    if (Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Withdrawn))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Member Is Withdrawn";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = maxLoanFor3Times;
                    decimal maxQualifiedAmount = System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);
                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);

                    if (SchemeBalance_0001 <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Scheme Balance to request loan";
                        return qualifiedAmount;
                    }

                    decimal minDepositsRequired = 125000;
                    if (SchemeBalance_0001 < minDepositsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "You deposits balance must be more than " + Utils.FormatPesa(minDepositsRequired);
                        return qualifiedAmount;
                    }

                    int noOfPrevContributionsRequired = 3;
                    if (Utils.IsDebugMode() == true)
                    {
                        noOfPrevContributionsRequired = 1;
                    }

                    List<decimal> contri_0001_previousMonths = dbDataHelper.GetSavingSchemePreviousMonths(schemeTypeCode_0001,
                        GlobalVariables.ListOfAllFinancialPeriods, noOfPrevContributionsRequired, false, member.EmployerCode, member.PayrollNo);

                    decimal MinContributionPerMonth_0001 = 500;
                    if (contri_0001_previousMonths.Where(x => x > MinContributionPerMonth_0001).ToList().Count < noOfPrevContributionsRequired && qualifiesForMobileLoan == false)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevContributionsRequired.ToString() + " previous monthly deposits contributions. Minimum Per Month is Ksh. " + Utils.FormatPesa(MinContributionPerMonth_0001);
                        return qualifiedAmount;
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;
                        return qualifiedAmount;
                    }

                    FailReason = "";

                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);

                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    decimal mahitaji1Balance = dbDataHelper.GetMemberBOSALoanBalance("", "H", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (mahitaji1Balance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Mahitaji 1 loan balance of " + Utils.FormatPesa(mahitaji1Balance);
                        return qualifiedAmount;
                    }

                    decimal mahitaji2Balance = dbDataHelper.GetMemberBOSALoanBalance("", "$", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (mahitaji2Balance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Mahitaji 2 loan balance of " + Utils.FormatPesa(mahitaji2Balance);
                        return qualifiedAmount;
                    }

                    decimal prinonorBizBalance = dbDataHelper.GetMemberBOSALoanBalance("", "3", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (prinonorBizBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Prinonor Biz loan balance of " + Utils.FormatPesa(prinonorBizBalance);
                        return qualifiedAmount;
                    }

                    decimal okoaBizBalance = dbDataHelper.GetMemberBOSALoanBalance("", "+", "", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    if (okoaBizBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Okoa Biz loan balance of " + Utils.FormatPesa(okoaBizBalance);
                        return qualifiedAmount;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (maxLoanFor3Times < bosaLoanBal + qualifiedAmount)
                    {
                        qualifiedAmount = maxLoanFor3Times - bosaLoanBal;
                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }
                        qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                        qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);
                        FailReason = "Deposits multiplied x 3 will exceed total loan balance";
                        return qualifiedAmount;
                    }

                    qualifiedAmount = System.Math.Min(maxQualifiedAmount, qualifiedAmount);
                }
                else
                {
                    // Other identifiers give 0, and the shared tail decides the message from
                    // MinUSSDAmount.
                    qualifiedAmount = 0;
                }

            }

            else if (Utils.bolIsSaccoSyvevio == true)
            {
                // bolIsSaccoSyvevio "O" reads the scheme 0001 and 0002 balances and floors each at
                // 0 before testing them.
                if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "O"))
                {
                    decimal bosaDepositBal = dbDataHelper.GetMemberBOSASchemeBalance("0001", _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, member);
                    decimal shares = dbDataHelper.GetMemberBOSASchemeBalance("0002", _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, member);

                    if (bosaDepositBal < 0)
                    {
                        bosaDepositBal = 0;
                    }

                    if (shares < 0)
                    {
                        shares = 0;
                    }


                    // Scheme 0001 must reach 15,000 and scheme 0002 must reach 12,000. Each
                    // refusal message shows the actual balance.
                    decimal minBosaRequired = 15000;
                    decimal minSharesRequired = 12000;

                    if (bosaDepositBal < minBosaRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "BOSA Deposits Balance " + Utils.FormatPesa(bosaDepositBal) + " must be more than " + Utils.FormatPesa(minBosaRequired);
                        return qualifiedAmount;
                    }

                    if (shares < minSharesRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "BOSA Share Capital Balance " + Utils.FormatPesa(shares) + " must be more than " + Utils.FormatPesa(minSharesRequired);
                        return qualifiedAmount;
                    }


                    // An open LF414 balance above 1 blocks the loan, and so does any loan whose
                    // serial starts with this identifier.
                    decimal totalSalAdvOutBal = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(ln.LoanTypeCode, "LF414") && ln.LoanBalance > 1).Sum(advln => advln.LoanBalance);
                    if (totalSalAdvOutBal > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing Salary Advance balance of " + Utils.FormatPesa(totalSalAdvOutBal);
                        return qualifiedAmount;

                    }

                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);

                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    // Three salary credits are required, averaged and rounded in the same way as
                    // the other salary rules.
                    int noOfPrevCreditsRequired = 3;

                    bool isStaffAccount = dbDataHelper.IsStaffAccount(customerAcc.AccountNo);

                    List<decimal> lastThreeCrTransactions = dbDataHelper.GetSalaryPreviousMonths(GlobalVariables.ListOfAllFinancialPeriods, noOfPrevCreditsRequired, false, member.EmployerCode, member.PayrollNo, 
                        isStaffAccount);

                    if (lastThreeCrTransactions.Count < noOfPrevCreditsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevCreditsRequired.ToString() + " previous credits";
                        return qualifiedAmount;
                    }

                    decimal avgSal = lastThreeCrTransactions.Sum() / noOfPrevCreditsRequired;
                    avgSal = System.Decimal.Round(avgSal, MidpointRounding.ToEven);

                    if (avgSal < 0)
                    {
                        avgSal = 0;
                    }

                    // STO is fetched again with an empty filter in place of "SALARY", and both
                    // deduction totals are zeroed so they can be rebuilt for this rule.
                    totalSTO = dbDataHelper.GetSTOTotals(customerAcc.AccountNo,"");
                    if (totalSTO < 0)
                    {
                        totalSTO = 0;
                    }

                    totalLoanDeductions = 0;
                    totalInterestDeductions = 0;

                    List<LoansInService> bosaLoans = new List<LoansInService>();




                    // Employer code "001" uses the FOSA loan list, and any other employer uses
                    // every loan with a positive balance. Loans whose serial starts with "V" are
                    // skipped, and employer "005" gets no deductions at all.
                    if (Utils.EqualsIgnoreCase(member.EmployerCode, "001"))
                    {
                        bosaLoans = bosaLoansInService;
                    }
                    else
                    {
                        bosaLoans = allLoansInService.Where(ln => ln.LoanBalance > 0).ToList();
                    }

                    if (!Utils.EqualsIgnoreCase(member.EmployerCode, "005"))
                    {
                        foreach (LoansInService ln in bosaLoans)
                        {
                            if (!Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), "V"))
                            {
                                if (ln.LoanBalance > 0)
                                {
                                    if (Utils.EqualsIgnoreCase(ln.InterestType, "Reducing Balance"))
                                    {
                                        totalInterestDeductions += ln.LoanBalance * (ln.Interest / 100);
                                    }
                                    else
                                    {
                                        totalInterestDeductions += ln.LoanAmount * (ln.Interest / 100);
                                    }

                                    totalLoanDeductions += ln.InstallmentAmount > ln.LoanBalance ? ln.LoanBalance : ln.InstallmentAmount;
                                }
                            }
                        }
                    }

                    // Employers "002" and "003" throw away that result and rebuild the totals from
                    // every loan with a positive balance, leaving out five listed loan type codes.
                    if (Utils.EqualsIgnoreCase(member.EmployerCode,"002") || 
                        Utils.EqualsIgnoreCase(member.EmployerCode, "003"))
                    {
                        totalInterestDeductions = 0;
                        totalLoanDeductions = 0;
                        foreach (LoansInService ln in allLoansInService)
                        {
                            if (ln.LoanBalance > 0 &&
                                !Utils.EqualsIgnoreCase(ln.LoanTypeCode,"LB201") && 
                                !Utils.EqualsIgnoreCase(ln.LoanTypeCode, "LB206") && 
                                !Utils.EqualsIgnoreCase(ln.LoanTypeCode, "LB212") && 
                                !Utils.EqualsIgnoreCase(ln.LoanTypeCode, "LB214") &&
                                !Utils.EqualsIgnoreCase(ln.LoanTypeCode, "LF413")
                                )
                            {
                                if (Utils.EqualsIgnoreCase(ln.InterestType, "Reducing Balance"))
                                {
                                    totalInterestDeductions += ln.LoanBalance * (ln.Interest / 100);
                                }
                                else
                                {
                                    totalInterestDeductions += ln.LoanAmount * (ln.Interest / 100);
                                }

                                totalLoanDeductions += ln.InstallmentAmount > ln.LoanBalance ? ln.LoanBalance : ln.InstallmentAmount;
                            }
                        }
                    }

                    // Net salary is capped at the starting ceiling, rounded, cut to 90% and
                    // truncated. Example: average 40,000, STO 5,000, deductions 8,000 and interest
                    // 600 give 26,400, which becomes 23,760.
                    qualifiedAmount = System.Math.Min(avgSal - totalSTO - totalLoanDeductions - totalInterestDeductions, qualifiedAmount);
                    qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);
                    qualifiedAmount = 0.9m * qualifiedAmount;
                    qualifiedAmount = decimal.Truncate(qualifiedAmount);

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Average Salary=" + Utils.FormatPesa(avgSal) + " ; Total STO= " + Utils.FormatPesa(totalSTO) + "; LoanDeductions= " + Utils.FormatPesa(totalLoanDeductions) +
                            " ; InterestDeductions= " + Utils.FormatPesa(totalInterestDeductions) + " ";
                    }


                    // The scheme 0001 balance caps the result. Deposits of 20,000 bring 23,760
                    // down to 20,000.
                    qualifiedAmount = System.Math.Min(qualifiedAmount, bosaDepositBal);
                    qualifiedAmount = decimal.Truncate(qualifiedAmount);

                    // Anything under 1 is zeroed, a negative MinUSSDAmount is clamped on lnType
                    // itself, and an amount under the minimum is refused with both figures in the
                    // message.
                    if (qualifiedAmount < 1)
                    {
                        qualifiedAmount = 0;
                    }

                    if (lnType.MinUSSDAmount < 0)
                    {
                        lnType.MinUSSDAmount = 0;
                    }

                    if (qualifiedAmount < lnType.MinUSSDAmount)
                    {
                        FailReason = "Qualifying Amount " + Utils.FormatPesa(qualifiedAmount) + " is less than Minimum amount that can be disbursed ie " + Utils.FormatPesa(lnType.MinUSSDAmount);
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }

                    //arrears   
                    foreach (LoansInService ln in allLoansInService)
                    {
                        // Defaults above 0 on loans whose serial does not start with "V" are added
                        // to the total gathered at the start. Each one is appended to the current
                        // FailReason, which may be empty or may hold the salary breakdown, and any
                        // total above 0 returns 0.
                        if (ln.DefaultedAmount>0 && !Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber,1), "V"))
                        {
                            totalLoanDefaultedAmount += ln.DefaultedAmount;
                            FailReason += " Defaulted " + Utils.FormatPesa(ln.DefaultedAmount) + " LoanNo : " + ln.LoanSerialNumber;
                        }
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }


                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "V"))
                {
                    // bolIsSaccoSyvevio "V" refuses an account with a negative ActualBalance
                    // before any scheme lookup.
                    if (customerAcc.ActualBalance < 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Your account " + customerAcc.AccountNo + " has insufficient balance of " + Utils.FormatPesa(customerAcc.ActualBalance);
                        return qualifiedAmount;
                    }

                    string schemeTypeCode_0001 = "0001";
                    string schemeTypeCode_0003 = "0003";
                    decimal SchemeSavingsBalance_0001 = dbDataHelper.GetMemberBOSASchemeBalance("0001", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    decimal sShareCapital = dbDataHelper.GetMemberBOSASchemeBalance("0002", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);

                    if (SchemeSavingsBalance_0001 < 0)
                    {
                        SchemeSavingsBalance_0001 = 0;
                    }

                    if(sShareCapital<0)
                    {
                        sShareCapital = 0;
                    }

                    decimal minSchemeBalanceRequired = 1000;
                    decimal minSharesRequired = 12000;

                    // 7.5% of the scheme 0001 balance (10% of it, then 75% of that), capped at the
                    // smaller ceiling and floored at 0. Example: a balance of 100,000 gives 7,500.
                    qualifiedAmount = (SchemeSavingsBalance_0001 * (decimal).1) * ((decimal).75);
                    if (qualifiedAmount > absoluteMaxLoanAmount)
                    {
                        qualifiedAmount = absoluteMaxLoanAmount;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    // Scheme 0002 must be at least 12,000, and no loan whose serial starts with
                    // this identifier may have a balance above 1.
                    if(sShareCapital<minSharesRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "BOSA Share Capital Balance " + Utils.FormatPesa(sShareCapital) + " must be more than " + Utils.FormatPesa(minSharesRequired);
                        return qualifiedAmount;
                    }

                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);

                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    // Needs six months of contributions, four in debug mode: scheme 0001 at 500 or
                    // more, and scheme 0003 at 200 or more over the same number of months.
                    int noOfPrevSchemeContributionsRequired = 6;

                    if (Utils.IsDebugMode() == true)
                    {
                        noOfPrevSchemeContributionsRequired = 4;
                    }

                    List<decimal> contri_0001_previousMonths = dbDataHelper.GetSavingSchemePreviousMonths(schemeTypeCode_0001,
                        GlobalVariables.ListOfAllFinancialPeriods, noOfPrevSchemeContributionsRequired, false, member.EmployerCode, member.PayrollNo);

                    decimal MinContributionPerMonth_0001 = 500;
                    if (contri_0001_previousMonths.Where(x=>x>= MinContributionPerMonth_0001).ToList().Count < noOfPrevSchemeContributionsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevSchemeContributionsRequired.ToString() + " previous monthly deposits contributions. Minimum Per Month is Ksh. " + Utils.FormatPesa(MinContributionPerMonth_0001);
                        return qualifiedAmount;
                    }

                    int noOfPrevMonthlyContributionsRequired = noOfPrevSchemeContributionsRequired;

                    List<decimal> contri_0003_previousMonths = dbDataHelper.GetSavingSchemePreviousMonths(schemeTypeCode_0003,
                        GlobalVariables.ListOfAllFinancialPeriods, noOfPrevMonthlyContributionsRequired, false, member.EmployerCode, member.PayrollNo);

                    decimal MinContributionPerMonth_0003 = 200;
                    if (contri_0003_previousMonths.Where(x => x >= MinContributionPerMonth_0003).ToList().Count < noOfPrevMonthlyContributionsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevMonthlyContributionsRequired.ToString() + " previous monthly Sinking Fund contributions. Minimum Per Month is Ksh. " + Utils.FormatPesa(MinContributionPerMonth_0003);
                        return qualifiedAmount;
                    }

                    // Rounds to a whole number and then truncates; after the rounding, the
                    // truncation has nothing left to remove.
                    qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);
                    qualifiedAmount = decimal.Truncate(qualifiedAmount);

                    if (qualifiedAmount < 1)
                    {
                        qualifiedAmount = 0;
                    }

                    if (lnType.MinUSSDAmount < 0)
                    {
                        lnType.MinUSSDAmount = 0;
                    }

                    if (qualifiedAmount < lnType.MinUSSDAmount)
                    {
                        FailReason = "Qualifying Amount " + Utils.FormatPesa(qualifiedAmount) + " is less than Minimum amount that can be disbursed ie " + Utils.FormatPesa(lnType.MinUSSDAmount);
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }

                    //arrears   
                    foreach (LoansInService ln in allLoansInService)
                    {
                        // Same arrears pass as the "O" rule: positive defaults on loans whose
                        // serial does not start with "V" are added to the earlier total, and any
                        // total above 0 returns 0.
                        if (ln.DefaultedAmount > 0 && !Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), "V"))
                        {
                            totalLoanDefaultedAmount += ln.DefaultedAmount;
                            FailReason += " Defaulted " + Utils.FormatPesa(ln.DefaultedAmount) + " LoanNo : " + ln.LoanSerialNumber;
                        }
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }



                    // The 1,000 held in minSchemeBalanceRequired is compared with the computed
                    // amount, not with the balance. Example: a balance of 12,000 gives 900 and is
                    // refused with both figures in the message.
                    if (qualifiedAmount < minSchemeBalanceRequired)
                    {
                        FailReason = "You qualified for " + Utils.FormatPesa(qualifiedAmount) + " , but the minimum loan amount that can be issued is " + Utils.FormatPesa(minSchemeBalanceRequired);
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }

                    // Capped once more at the smaller ceiling before the shared tail.
                    qualifiedAmount = System.Math.Min(qualifiedAmount, absoluteMaxLoanAmount);


                }
                else
                {
                    qualifiedAmount = 0;
                }


            }

            else if (Utils.bolIsSaccoCosmo == true)
            {

                // bolIsSaccoCosmo block. isMemberStaff is fixed at true, while isStaff comes from
                // IsStaff on the member number. Both go only to the post-deduction pricing in the
                // "V" rule.
                bool isMemberStaff = true;
                bool isStaff = dbDataHelper.IsStaff(member.MemberNo, true);
                // Exactly one excise duty settings record is expected. SingleOrDefault throws when
                // there are several, and a missing record raises LantaBexException. The "V" rule
                // uses the rate for its bridging charge and its post deductions.
                ExciseDutySettings exciseDutySettings = new ExciseDutySettings().GetRecords(mDAL).SingleOrDefault();

                if(exciseDutySettings==null)
                {
                    throw new LantaBexException("Invalid Excise Duty Settings");
                }

                string mobLoanCode = "81";
                string inducLoanCode = "42";
                string perksLoanCode = "43";

                // Balances on loan codes "81", "42" and "43" are summed into totalMobLoansToDate,
                // which the 95% rule measures against deposits.
                decimal mobLoan = dbDataHelper.GetMemberBOSALoanBalance(mobLoanCode,null, null, _saccoSettings.LatestDB,
                                                        _saccoSettings.LatestPeriodCode, member);

                decimal inducLoan = dbDataHelper.GetMemberBOSALoanBalance(inducLoanCode, null, null, _saccoSettings.LatestDB,
                                                        _saccoSettings.LatestPeriodCode, member);

                decimal perksLoan = dbDataHelper.GetMemberBOSALoanBalance(perksLoanCode, null, null, _saccoSettings.LatestDB,
                                                        _saccoSettings.LatestPeriodCode, member);


                decimal totalMobLoansToDate = mobLoan + inducLoan + perksLoan;

                decimal balSavings_0001 = dbDataHelper.GetMemberBOSASchemeBalance("0001", _saccoSettings.LatestDB,
                    _saccoSettings.LatestPeriodCode, member);

                decimal amtBalanceAsDividends_0004 = dbDataHelper.GetMemberBOSASchemeBalance("0004", _saccoSettings.LatestDB,
                    _saccoSettings.LatestPeriodCode, member);


                // round down to whole numbers
                balSavings_0001 = decimal.Truncate(balSavings_0001);
                amtBalanceAsDividends_0004 = decimal.Truncate(amtBalanceAsDividends_0004);
                // The larger truncated balance becomes balSavings. When scheme 0001 is at least as
                // large as 0004, qualifiesForExciseDut picks a1 (5) as the multiplier; otherwise
                // a2 (3) is used. Example: 0001 at 20,000 and 0004 at 15,000 give 20,000 with a
                // multiplier of 5.
                decimal balSavings = System.Math.Max(balSavings_0001, amtBalanceAsDividends_0004);

                bool qualifiesForExciseDut = (balSavings == balSavings_0001);

                // Arrears block every identifier in this block up front, unknown ones included,
                // and return the full arrears list.
                if (totalLoanDefaultedAmount > 0)
                {
                    qualifiedAmount = 0;
                    FailReason = FailReason_Arrears;

                    return qualifiedAmount;
                }

                int a1 = 5;   //x5
                int a2 = 3; //x3



                // bolIsSaccoCosmo "£" needs a balSavings of at least 10,000, no balance above 1 on
                // loans whose serial starts with this identifier, and a membership of more than
                // three months.
                if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "£"))
                {
                    if (balSavings < 10000)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Minimum deposits balance required is 10,000";
                        return qualifiedAmount;
                    }

                    decimal TotalLoanBal = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1),
                        lnType.LoanSerialIdentifier) && ln.LoanBalance > 1).Sum(ln => ln.LoanBalance);

                    if (TotalLoanBal > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(TotalLoanBal);
                        return qualifiedAmount;
                    }
                    if (member.MembershipDuration <= 3)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Membership duration should be more than 3 months";
                        return qualifiedAmount;
                    }





                    // The amount is balSavings times the multiplier less every outstanding loan
                    // balance. Example: 20,000 x 5 = 100,000, and with 30,000 owed this leaves
                    // 70,000. A result of 0 or less is refused.
                    decimal totalBalanceInvestments = allLoansInService.Where(ln => ln.LoanBalance > 0).Sum(loan => loan.LoanBalance);

                    if (qualifiesForExciseDut == true)
                    {
                        qualifiedAmount = (balSavings * a1) - totalBalanceInvestments;
                    }
                    else
                    {
                        qualifiedAmount = (balSavings * a2) - totalBalanceInvestments;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Deposits multiplied exceeds total loan balance";
                        return qualifiedAmount;

                    }

                    // 95% rule. When existing mobile loans are at or above 95% of balSavings, the
                    // loan is refused; otherwise the amount is cut to the room left. Example: 0.95
                    // x 20,000 = 19,000, so with 4,000 of mobile loans the 70,000 falls to 15,000.
                    decimal percentOfDepositsAllowedInLoans = ((decimal).95) * balSavings;
                    if (percentOfDepositsAllowedInLoans < 0)
                    {
                        percentOfDepositsAllowedInLoans = 0;
                    }

                    if (totalMobLoansToDate >= percentOfDepositsAllowedInLoans)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Total Mobile Loans should not exceed 95% of deposits";

                        return qualifiedAmount;
                    }
                    else
                    {
                        if (totalMobLoansToDate + qualifiedAmount >= percentOfDepositsAllowedInLoans)
                        {
                            qualifiedAmount = percentOfDepositsAllowedInLoans - totalMobLoansToDate;
                        }

                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;

                        return qualifiedAmount;
                    }

                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "I"))
                {
                    // bolIsSaccoCosmo "I" accepts member type "001" only. Staff found by IsStaff
                    // on the employer code and payroll number are refused.
                    if(!Utils.EqualsIgnoreCase(member.MemberTypeCode, "001"))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Loan is only available to members of type 'MEMBER'";
                        return qualifiedAmount;
                    }

                    if (dbDataHelper.IsStaff(member.EmployerCode, member.PayrollNo, false))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Staff Members Not allowed to borrow this loan";
                        return qualifiedAmount;
                    }


                    // Only scheme 0001 counts as savings here, but the multiplier chosen from the
                    // larger balance still applies.
                    balSavings = balSavings_0001;
                    if (balSavings < 0)
                    {
                        balSavings = 0;
                    }

                    int noOfPrevCreditsRequired = 3;

                    bool isStaffAccount = dbDataHelper.IsStaffAccount(customerAcc.AccountNo);

                    List<decimal> lastThreeCrTransactions = dbDataHelper.GetSalaryPreviousMonths(GlobalVariables.ListOfAllFinancialPeriods,
                        noOfPrevCreditsRequired, false, member.EmployerCode, member.PayrollNo, isStaffAccount);

                    if (lastThreeCrTransactions.Count < noOfPrevCreditsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevCreditsRequired.ToString() + " previous credits";
                        return qualifiedAmount;
                    }

                    decimal avgSal = lastThreeCrTransactions.Sum() / noOfPrevCreditsRequired;
                    avgSal = System.Decimal.Round(avgSal, MidpointRounding.ToEven);

                    if (avgSal < 0)
                    {
                        avgSal = 0;
                    }

                    // STO is fetched again with an empty filter, and the deduction totals are
                    // rebuilt from loans with a positive balance flagged IsFosaLoan or
                    // IsFosaAdvance, which are copied into their own list first.
                    totalSTO = dbDataHelper.GetSTOTotals(customerAcc.AccountNo, "");
                    if (totalSTO < 0)
                    {
                        totalSTO = 0;
                    }

                    totalLoanDeductions = 0;
                    totalInterestDeductions = 0;

                    List<LoansInService> clearFOSALoans = new List<LoansInService>();

                    foreach (LoansInService ln in allLoansInService.Where(ln => ln.LoanBalance > 0 && (ln.IsFosaLoan || ln.IsFosaAdvance)).ToList())
                    {
                        clearFOSALoans.Add(ln);
                    }

                    foreach (LoansInService ln in clearFOSALoans)
                    {
                        if (ln.LoanBalance > 0)
                        {
                            if (Utils.EqualsIgnoreCase(ln.InterestType, "Reducing Balance"))
                            {
                                totalInterestDeductions += ln.LoanBalance * (ln.Interest / 100);
                            }
                            else
                            {
                                totalInterestDeductions += ln.LoanAmount * (ln.Interest / 100);
                            }

                            totalLoanDeductions += ln.InstallmentAmount > ln.LoanBalance ? ln.LoanBalance : ln.InstallmentAmount;
                        }
                    }

                 




                    // Net salary, capped at the smaller ceiling. A zero records the breakdown, but
                    // every later path returns with another message, because an amount of 0 always
                    // fails the check after the deposit multiple.
                    qualifiedAmount = System.Math.Min(avgSal - totalSTO - totalLoanDeductions - totalInterestDeductions, absoluteMaxLoanAmount);

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Average Salary=" + Utils.FormatPesa(avgSal) + " ; Total STO= " + Utils.FormatPesa(totalSTO) + "; LoanDeductions= " + Utils.FormatPesa(totalLoanDeductions) +
                            " ; InterestDeductions= " + Utils.FormatPesa(totalInterestDeductions) + " ";
                    }

                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);
                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    if (member.MembershipDuration <= 3)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Membership duration should be more than 3 months";
                        return qualifiedAmount;
                    }


                    // maxLoansAllowed is balSavings times the multiplier less the outstanding
                    // balances. The amount is then limited to maxLoansAllowed minus the balances.
                    // Example: 20,000 x 5 with 30,000 owed gives 70,000, and an amount of 15,000
                    // stays because 45,000 is within it.
                    decimal totalBalanceInvestments = allLoansInService.Where(ln => ln.LoanBalance > 0).Sum(loan => loan.LoanBalance);

                    decimal maxLoansAllowed = 0;
                    if (qualifiesForExciseDut == true)
                    {
                        maxLoansAllowed = (balSavings * a1) - totalBalanceInvestments;
                    }
                    else
                    {
                        maxLoansAllowed = (balSavings * a2) - totalBalanceInvestments;
                    }

                    if (totalBalanceInvestments + qualifiedAmount > maxLoansAllowed)
                    {
                        qualifiedAmount = maxLoansAllowed - totalBalanceInvestments;
                    }

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Deposits multiplied exceed total loans";
                        return qualifiedAmount;
                    }

                    // Same 95% rule as the "£" rule, with balSavings taken from scheme 0001.
                    decimal percentOfDepositsAllowedInLoans = ((decimal).95) * balSavings;
                    if (percentOfDepositsAllowedInLoans < 0)
                    {
                        percentOfDepositsAllowedInLoans = 0;
                    }

                    if (totalMobLoansToDate >= percentOfDepositsAllowedInLoans)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Total Mobile Loans should not exceed 95% of deposits";

                        return qualifiedAmount;
                    }
                    else
                    {
                        if (totalMobLoansToDate + qualifiedAmount >= percentOfDepositsAllowedInLoans)
                        {
                            qualifiedAmount = percentOfDepositsAllowedInLoans - totalMobLoansToDate;
                        }

                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;

                        return qualifiedAmount;
                    }
                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "V"))
                {

                    // bolIsSaccoCosmo "V" loads the loans for this identifier separately and keeps
                    // those with a positive balance. More than one refuses the loan, and exactly
                    // one becomes prevLoan.
                    List<LoansInService> Loans = new LoansInService().GetRecords(mDAL, null, member.MemberNo, true, lnType.LoanSerialIdentifier);
                    Loans = Loans.Where(ln => ln.LoanBalance > 0).ToList();
                    if (Loans.Count > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Clear Existing Loans of type " + lnType.LoanTypeName;
                        return qualifiedAmount;
                    }

                    LoansInService prevLoan = null;
                    if (Loans.Count > 0)
                    {
                        prevLoan = Loans[0];
                    }

                    if (prevLoan != null)
                    {
                        // The previous loan's balance must be below its amount less one
                        // installment. Example: an amount of 12,000 with an installment of 2,000
                        // needs a balance under 10,000, so 10,500 is refused and 9,800 passes.
                        decimal prevLoanBalance = dbDataHelper.GetMemberBOSALoanBalance(lnType.LoanTypeCode, null, prevLoan.LoanSerialNumber, _saccoSettings.LatestDB
                            , _saccoSettings.LatestPeriodCode, member);

                        decimal expectedPaidAmount = prevLoan.LoanAmount - prevLoan.InstallmentAmount;

                        if (prevLoanBalance >= expectedPaidAmount)
                        {
                            qualifiedAmount = 0;
                            FailReason = "Please pay your existing Loan for 1 month before borrowing another loan:  " + lnType.LoanTypeName;
                            return qualifiedAmount;
                        }

                        // The previous loan must also be at least two months old, going by
                        // MonthsElapsed.
                        if (prevLoan.MonthsElapsed < 2)
                        {
                            qualifiedAmount = 0;
                            FailReason = "Please wait for 2 months before borrowing another loan of type  " + lnType.LoanTypeName;
                            return qualifiedAmount;
                        }
                    }

                    // Membership here must be three months or more, so only under 3 is refused.
                    // The "£" and "I" rules refuse three or fewer.
                    if (member.MembershipDuration < 3)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Membership duration should be more than 3 months";
                        return qualifiedAmount;
                    }

                    if (!Utils.EqualsIgnoreCase(member.MemberTypeCode, "001"))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Loan is only available to members of type 'MEMBER'";
                        return qualifiedAmount;
                    }

                    // Account numbers that contain "OUT", compared in upper case, are refused.
                    if (customerAcc.AccountNo.ToUpper().Contains("OUT"))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Loan is not available to 'OUT' Members";
                        return qualifiedAmount;
                    }

                    // Staff are refused, as in the "I" rule. After flooring, only a positive
                    // scheme 0001 balance goes on.
                    if (dbDataHelper.IsStaff(member.EmployerCode, member.PayrollNo, false))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Staff Members Not allowed to borrow this loan";
                        return qualifiedAmount;
                    }

                    balSavings = balSavings_0001;

                    if (balSavings < 0)
                    {
                        balSavings = 0;
                    }

                    if (balSavings <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have deposits(0001)";
                        return qualifiedAmount;
                    }

                    int noOfPrevCreditsRequired = 3;

                    bool isStaffAccount = dbDataHelper.IsStaffAccount(customerAcc.AccountNo);

                    List<decimal> lastThreeCrTransactions = dbDataHelper.GetSalaryPreviousMonths(GlobalVariables.ListOfAllFinancialPeriods,
                        noOfPrevCreditsRequired, false, member.EmployerCode, member.PayrollNo, isStaffAccount);

                    if (lastThreeCrTransactions.Count < noOfPrevCreditsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevCreditsRequired.ToString() + " previous credits";
                        return qualifiedAmount;
                    }

                    decimal avgSal = lastThreeCrTransactions.Sum() / noOfPrevCreditsRequired;
                    avgSal = System.Decimal.Round(avgSal, MidpointRounding.ToEven);

                    if (avgSal < 0)
                    {
                        avgSal = 0;
                    }

                    totalSTO = dbDataHelper.GetSTOTotals(customerAcc.AccountNo, "");
                    if (totalSTO < 0)
                    {
                        totalSTO = 0;
                    }

                    totalLoanDeductions = 0;
                    totalInterestDeductions = 0;

                    // Deduction totals are rebuilt from loans flagged IsFosaLoan or IsFosaAdvance,
                    // counting only those with a positive balance.
                    List<LoansInService> fosaLoans = allLoansInService.Where(ln => (ln.IsFosaLoan || ln.IsFosaAdvance)).ToList();
                   
                    foreach (LoansInService ln in fosaLoans)
                    {
                        if (ln.LoanBalance > 0)
                        {
                            if (Utils.EqualsIgnoreCase(ln.InterestType, "Reducing Balance"))
                            {
                                totalInterestDeductions += ln.LoanBalance * (ln.Interest / 100);
                            }
                            else
                            {
                                totalInterestDeductions += ln.LoanAmount * (ln.Interest / 100);
                            }

                            totalLoanDeductions += ln.InstallmentAmount > ln.LoanBalance ? ln.LoanBalance : ln.InstallmentAmount;
                        }
                    }


                    // Net salary, capped at the smaller ceiling and floored at 0. A zero sets the
                    // breakdown message without returning.
                    qualifiedAmount = System.Math.Min(avgSal - totalSTO - totalLoanDeductions - totalInterestDeductions, absoluteMaxLoanAmount);

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Average Salary=" + Utils.FormatPesa(avgSal) + " ; Total STO= " + Utils.FormatPesa(totalSTO) + "; LoanDeductions= " + Utils.FormatPesa(totalLoanDeductions) +
                            " ; InterestDeductions= " + Utils.FormatPesa(totalInterestDeductions) + " ";
                    }

                    List<LoanPostDeductions> loanPostDeductions;

                    
                    {
                        // Same outstanding-balance check and deposit multiple as the "I" rule, but
                        // a zero amount does not return here, and the 95% rule runs only when
                        // something is left.
                        decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                          .Sum(ln => ln.LoanBalance);

                        if (totalOutstandingBalance > 1)
                        {
                            qualifiedAmount = 0;
                            FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                            return qualifiedAmount;
                        }

                        decimal totalBalanceInvestments = allLoansInService.Where(ln => ln.LoanBalance > 0).Sum(loan => loan.LoanBalance);

                        decimal maxLoansAllowed = 0;
                        if (qualifiesForExciseDut == true)
                        {
                            maxLoansAllowed = (balSavings * a1) - totalBalanceInvestments;
                        }
                        else
                        {
                            maxLoansAllowed = (balSavings * a2) - totalBalanceInvestments;
                        }

                        if (totalBalanceInvestments + qualifiedAmount > maxLoansAllowed)
                        {
                            qualifiedAmount = maxLoansAllowed - totalBalanceInvestments;
                        }

                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }

                        if (qualifiedAmount > 0)
                        {
                            decimal percentOfDepositsAllowedInLoans = ((decimal).95) * balSavings;
                            if (percentOfDepositsAllowedInLoans < 0)
                            {
                                percentOfDepositsAllowedInLoans = 0;
                            }

                            if (totalMobLoansToDate >= percentOfDepositsAllowedInLoans)
                            {
                                qualifiedAmount = 0;
                                FailReason = "Total Mobile Loans should not exceed 95% of deposits";

                                return qualifiedAmount;
                            }

                            if (totalMobLoansToDate + qualifiedAmount >= percentOfDepositsAllowedInLoans)
                            {
                                qualifiedAmount = percentOfDepositsAllowedInLoans - totalMobLoansToDate;
                            }

                            if (qualifiedAmount < 0)
                            {
                                qualifiedAmount = 0;
                            }
                        }


                        if (totalLoanDefaultedAmount > 0)
                        {
                            qualifiedAmount = 0;
                            FailReason = FailReason_Arrears;

                            return qualifiedAmount;
                        }

                        // Bridging charge. When prevLoan still has a balance, the commission
                        // percent on the record matching this loan type code is charged on that
                        // balance and taken off the amount. Excise duty on the commission also
                        // comes off when the commission account is an income account. Example: a
                        // balance of 10,000 at 5 gives 500, an excise rate of 20 adds 100, and 600
                        // comes off.
                        decimal totalBridgeLoanAmountCommulated = 0;
                        if (prevLoan != null && prevLoan.LoanBalance > 0)
                        {
                            totalBridgeLoanAmountCommulated = prevLoan.LoanBalance;

                            // SingleOrDefault throws when more than one record matches the loan
                            // type code. When none matches, no charge is made.
                            BridgingComms comms = new BridgingComms().GetAllBridgingComms(mDAL).Where(ln => Utils.EqualsIgnoreCase(ln.LoanTypeCode, lnType.LoanTypeCode)).SingleOrDefault();

                            if (comms != null)
                            {
                                decimal commsCharged = (decimal)(comms.Comms) / 100 * prevLoan.LoanBalance;
                                if (commsCharged < 0)
                                {
                                    commsCharged = 0;
                                }

                                qualifiedAmount -= commsCharged;
                                Account commsAcc = new Account().GetAccount(mDAL, comms.CommsAcc, Utils.MODULE_BOSA);

                                decimal consumerCharged = (((decimal)exciseDutySettings.ExciseDutyRate / 100) * commsCharged);
                                if (commsAcc.IsIncomeAccount == true && consumerCharged > 0)
                                {
                                    qualifiedAmount -= consumerCharged;
                                }
                            }

                        }

                        // Post deductions for the loan type with ReduceLoan "Y" are each priced by
                        // GetLoanPostDeductionAmount on the amount left after the bridging charge.
                        // The total comes off only after the loop, so every fee sees the same
                        // base. Negative fees count as 0.
                        loanPostDeductions = new LoanPostDeductions().GetRecords(mDAL, null, lnType.LoanTypeCode).Where(x => Utils.EqualsIgnoreCase(x.ReduceLoan, "Y")).ToList();
                        decimal totalDeducted = 0;

                        foreach (LoanPostDeductions loanDeducFee in loanPostDeductions)
                        {
                            decimal amountToDeduct = 0;
                            amountToDeduct = GetLoanPostDeductionAmount(loanDeducFee, qualifiedAmount, lnType.LoanMaxDuration, lnType, exciseDutySettings, totalBridgeLoanAmountCommulated,
                                isMemberStaff, isStaff);
                            if (amountToDeduct < 0)
                            {
                                amountToDeduct = 0;
                            }
                            totalDeducted += amountToDeduct;
                        }
                        if (totalDeducted < 0)
                        {
                            totalDeducted = 0;
                        }

                        // The result is floored at 0. This rule falls through to the shared tail
                        // instead of returning.
                        qualifiedAmount -= totalDeducted;
                        if (qualifiedAmount < 0)
                        {
                            qualifiedAmount = 0;
                        }

                    }


                }
                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "Q"))
                {
                    // bolIsSaccoCosmo "Q" needs a previous-year database name from
                    // Utils.GetPrevDBName and an active BOSA status.
                    qualifiedAmount = 0;
                    string qualifyingDB = Utils.GetPrevDBName(Utils.MODULE_BOSA, _saccoSettings.LatestDB);

                    if(Utils.StringIsNullOrWhiteSpace( qualifyingDB))
                    {
                        qualifiedAmount = 0;
                        FailReason = "No previous year data";
                        return qualifiedAmount;
                    }

                    if(!Utils.EqualsIgnoreCase(member.BOSAStatusCode,Utils.MemberBOSAStatus_Active))
                    {
                        qualifiedAmount = 0;
                        FailReason = "BOSA Status must be active";
                        return qualifiedAmount;
                    }

                    // Any loan balance or interest balance above 0 for this type and identifier
                    // refuses the loan. These lookups pass null for the database and the period.
                    decimal totalBalanceLoan = dbDataHelper.GetMemberBOSALoanBalance(lnType.LoanTypeCode,lnType.LoanSerialIdentifier,null,null,null,member);
                    if (totalBalanceLoan > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Clear Existing " + lnType.LoanTypeName.ToUpper() + " Balance of " + Utils.FormatPesa(totalBalanceLoan);
                        return qualifiedAmount;
                    }


                    decimal totalBalanceInterest = dbDataHelper.GetMemberBOSAInterestBalance(lnType.LoanTypeCode, lnType.LoanSerialIdentifier, null, null, null, member);
                    if (totalBalanceInterest > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Clear Existing " + lnType.LoanTypeName.ToUpper() + " Interest Balance of " + Utils.FormatPesa(totalBalanceInterest);
                        return qualifiedAmount;
                    }

                    // The qualifying balance is scheme 0001 in period "12" of the previous-year
                    // database. The current balance is read to act as a ceiling on the result.
                    decimal totalSchemeBalance = dbDataHelper.GetMemberBOSASchemeBalance("0001", qualifyingDB, "12", member);

                    decimal currentTotalSchemeBalance= dbDataHelper.GetMemberBOSASchemeBalance("0001", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);

                    if (totalSchemeBalance < 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Scheme Balance to request loan";
                        return qualifiedAmount;
                    }

                    // 5% of that balance (10%, then halved), capped at the smaller ceiling and
                    // truncated. Example: 200,000 gives 10,000, which must also be no more than
                    // the current scheme 0001 balance.
                    qualifiedAmount = ((decimal).10) * totalSchemeBalance;
                    qualifiedAmount /= 2;

                    if (qualifiedAmount < 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Scheme Balance to request loan";
                        return qualifiedAmount;
                    }

                    decimal maxAbsoluteAmountAllowable = System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);
                    qualifiedAmount = System.Math.Min(qualifiedAmount, maxAbsoluteAmountAllowable);
                    qualifiedAmount = decimal.Truncate(qualifiedAmount);

                    if (qualifiedAmount < lnType.MinUSSDAmount)
                    {
                        FailReason = "Qualifying Amount is less than Minimum amount that can be disbursed ie " + Utils.FormatPesa(lnType.MinUSSDAmount);
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }

                    if(qualifiedAmount>currentTotalSchemeBalance)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Current Scheme Balance to request loan";
                        return qualifiedAmount;
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;

                        return qualifiedAmount;
                    }

                }
                else
                {
                    qualifiedAmount = 0;
                }

            }
            else if (Utils.bolIsSaccoPrinonor == true)
            {

                // bolIsSaccoPrinonor block. It starts at 0 with a generic refusal that each rule
                // replaces. The block returns at its end, so the shared tail after the flag chain
                // never applies to either of its identifiers.
                qualifiedAmount = 0;
                FailReason = "You do not qualify for the selected loan product";

                // bolIsSaccoPrinonor "D" refuses withdrawn or deceased members and needs a
                // previous-year database.
                if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "D"))
                {
                    if(Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Withdrawn) || Utils.EqualsIgnoreCase(member.BOSAStatusCode, Utils.MemberBOSAStatus_Deseased))
                    {
                        qualifiedAmount = 0;
                        FailReason = "Invalid BOSA Status";
                        return qualifiedAmount;
                    }

                    string qualifyingDB = Utils.GetPrevDBName(Utils.MODULE_BOSA, _saccoSettings.LatestDB);

                    if (Utils.StringIsNullOrWhiteSpace(qualifyingDB))
                    {
                        qualifiedAmount = 0;
                        FailReason = "No previous year data";
                        return qualifiedAmount;
                    }

                    // Schemes 0001, 0002 and 0004 are summed for period "12" of the previous year
                    // and for the current period. The current total must be positive and at least
                    // the previous year's total.
                    decimal amtBalSavings = dbDataHelper.GetMemberBOSASchemeBalance("0001", qualifyingDB, "12", member);
                    amtBalSavings += dbDataHelper.GetMemberBOSASchemeBalance("0002", qualifyingDB, "12", member);
                    amtBalSavings += dbDataHelper.GetMemberBOSASchemeBalance("0004", qualifyingDB, "12", member);

                    decimal amtBalSavingsCurrent = dbDataHelper.GetMemberBOSASchemeBalance("0001", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    amtBalSavingsCurrent += dbDataHelper.GetMemberBOSASchemeBalance("0002", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);
                    amtBalSavingsCurrent += dbDataHelper.GetMemberBOSASchemeBalance("0004", _saccoSettings.LatestDB,
                        _saccoSettings.LatestPeriodCode, member);

                    if (amtBalSavingsCurrent < amtBalSavings)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Your current savings balance is less than last year closing balance";
                        return qualifiedAmount;
                    }

                    if (amtBalSavingsCurrent <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Your current savings balance is zero";
                        return qualifiedAmount;
                    }

                    // Posted dividends on those three schemes in the previous-year database must
                    // sum to more than 200.
                    if(new ProcessedDividends().GetRecords(mDAL,qualifyingDB,member.EmployerCode,member.PayrollNo,null,false).
                            Where(div => Utils.EqualsIgnoreCase(div.Posted,"Y") && (Utils.EqualsIgnoreCase(div.SchemeCode,"0001") || 
                            Utils.EqualsIgnoreCase(div.SchemeCode, "0002") || Utils.EqualsIgnoreCase(div.SchemeCode, "0004"))).Sum(netDiv=>netDiv.NetAmount)<=200m)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Insufficient Dividends in previous year to qualify for advance";
                        return qualifiedAmount;
                    }

                    // DividendPerc must be above 0 and no more than 100.
                    if(lnType.DividendPerc<=0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Dividends percentage not defined";
                        return qualifiedAmount;
                    }

                    if(lnType.DividendPerc>100)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Invalid Dividends percentage";
                        return qualifiedAmount;
                    }

                    qualifiedAmount *= (lnType.DividendPerc / 100);
                    qualifiedAmount = System.Math.Min(qualifiedAmount, lnType.LoanMaxAmount);
                    qualifiedAmount = System.Math.Min(qualifiedAmount, lnType.MaxUSSDAmount);
                    qualifiedAmount = decimal.Truncate(qualifiedAmount);
                    // Open balances above 1 on loans whose serial starts with this identifier are
                    // taken off. The result is floored at 0 and FailReason is cleared.
                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);

                    qualifiedAmount -= totalOutstandingBalance;

                    if(qualifiedAmount<0)
                    {
                        qualifiedAmount = 0;
                    }

                    FailReason = "";

                }

                else if (Utils.EqualsIgnoreCase(lnType.LoanSerialIdentifier, "0"))
                {
                    // bolIsSaccoPrinonor "0" refuses the loan when there is any balance above 0 on
                    // this loan type.
                    qualifiedAmount = 0;
                    FailReason = "Dear Member, you do not qualify for the requested loan";


                    decimal totalBalanceLoan = dbDataHelper.GetMemberBOSALoanBalance(lnType.LoanTypeCode, lnType.LoanSerialIdentifier, null, null, null, member);
                    if (totalBalanceLoan > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Clear Existing " + lnType.LoanTypeName.ToUpper() + " Balance of " + Utils.FormatPesa(totalBalanceLoan);
                        return qualifiedAmount;
                    }



                    int noOfPrevCreditsRequired = 3;

                    // MinNoOfCredits replaces the default of three salary credits when it is above
                    // 0. The average still divides by that required count.
                    if (lnType.MinNoOfCredits > 0)
                    {
                        noOfPrevCreditsRequired = lnType.MinNoOfCredits;
                    }

                    bool isStaffAccount = dbDataHelper.IsStaffAccount(customerAcc.AccountNo);

                    List<decimal> lastThreeCrTransactions = dbDataHelper.GetSalaryPreviousMonths(GlobalVariables.ListOfAllFinancialPeriods, noOfPrevCreditsRequired, false, member.EmployerCode, member.PayrollNo,
                        isStaffAccount);

                    if (lastThreeCrTransactions.Count < noOfPrevCreditsRequired)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must have atleast " + noOfPrevCreditsRequired.ToString() + " previous credits";
                        return qualifiedAmount;
                    }

                    decimal avgSal = lastThreeCrTransactions.Sum() / noOfPrevCreditsRequired;
                    avgSal = System.Decimal.Round(avgSal, MidpointRounding.ToEven);

                    if (avgSal < 0)
                    {
                        avgSal = 0;
                    }
                    // Uses the common "SALARY" STO total and the deductions from the shared FOSA
                    // loop, caps the result only at LoanMaxAmount and rounds it. Example: average
                    // 50,000, STO 10,000, deductions 12,000 and interest 300 give 27,700.
                    qualifiedAmount = System.Math.Min(qualifiedAmount = avgSal - totalSTO - totalLoanDeductions - totalInterestDeductions, lnType.LoanMaxAmount);
                    qualifiedAmount = decimal.Round(qualifiedAmount, MidpointRounding.ToEven);

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                    }

                    if (qualifiedAmount <= 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Average Salary=" + Utils.FormatPesa(avgSal) + " ; Total STO= " + Utils.FormatPesa(totalSTO) + "; LoanDeductions= " + Utils.FormatPesa(totalLoanDeductions) +
                            " ; InterestDeductions= " + Utils.FormatPesa(totalInterestDeductions) + " ";
                    }

                    // Anything below 1 counts as 0, and the minimum check then refuses it with its
                    // own message. Otherwise the outstanding-balance and arrears checks follow,
                    // and success clears FailReason.
                    if (qualifiedAmount < 1)
                    {
                        qualifiedAmount = 0;
                    }

                    if (lnType.MinUSSDAmount < 0)
                    {
                        lnType.MinUSSDAmount = 0;
                    }

                    if (qualifiedAmount < lnType.MinUSSDAmount)
                    {
                        FailReason = "Qualifying Amount is less than Minimum amount that can be disbursed ie " + Utils.FormatPesa(lnType.MinUSSDAmount);
                        qualifiedAmount = 0;
                        return qualifiedAmount;
                    }

                    decimal totalOutstandingBalance = allLoansInService.Where(ln => Utils.EqualsIgnoreCase(Utils.Left(ln.LoanSerialNumber, 1), lnType.LoanSerialIdentifier) && ln.LoanBalance > 1)
                        .Sum(ln => ln.LoanBalance);
                    if (totalOutstandingBalance > 1)
                    {
                        qualifiedAmount = 0;
                        FailReason = "Must clear existing balance of " + Utils.FormatPesa(totalOutstandingBalance);
                        return qualifiedAmount;
                    }

                    if (totalLoanDefaultedAmount > 0)
                    {
                        qualifiedAmount = 0;
                        FailReason = FailReason_Arrears;
                        return qualifiedAmount;
                    }

                    FailReason = "";

                }
                else
                {
                    // Other identifiers keep the generic refusal and return 0.
                    qualifiedAmount = 0;
                }

                return qualifiedAmount;

            }
            else
            {
                // When no sacco flag is set, the result is 0 with a generic reason.
                qualifiedAmount = 0;
                FailReason = "You do not qualify for the selected product";
                return qualifiedAmount;
            }

            // Shared tail for the bolIsSaccoZendavio, bolIsSaccoIxtatec, bolIsSaccoIxberix,
            // bolIsSaccoSyvevio and bolIsSaccoCosmo blocks. It truncates, floors at 0, then
            // refuses anything under MinUSSDAmount. Example: 11,434.7 becomes 11,434 and passes a
            // minimum of 500.
            qualifiedAmount = decimal.Truncate(qualifiedAmount);

                if(qualifiedAmount<0)
                {
                    qualifiedAmount = 0;
                }


            if (qualifiedAmount < lnType.MinUSSDAmount)
            {
                FailReason = "Qualifying Amount " + Utils.FormatPesa(qualifiedAmount) + " is less than Minimum amount that can be disbursed ie " + Utils.FormatPesa(lnType.MinUSSDAmount);
                qualifiedAmount = 0;
                return qualifiedAmount;
            }

            // Final cap at the smaller ceiling. With both ceilings at 10,000, the 11,434 above
            // becomes 10,000.
            decimal absMaxLoanAmt = System.Math.Min(lnType.LoanMaxAmount, lnType.MaxUSSDAmount);
            qualifiedAmount = System.Math.Min(qualifiedAmount, absMaxLoanAmt);

            if(qualifiedAmount<0)
            {
                qualifiedAmount = 0;
            }

            // FailReason is cleared only for a positive amount, so a zero keeps whatever message
            // its branch set.
            if(qualifiedAmount>0.00m)
            {
                FailReason = "";
            }
            // Truncates again, since the ceiling can carry a fraction.
            qualifiedAmount = decimal.Truncate(qualifiedAmount);

            return qualifiedAmount;

        }
    }
}
