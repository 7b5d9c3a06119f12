/*
 * Works out the amount of one post-deduction charge on a loan and builds a month-by-month
 * repayment schedule, as part of the loans manager class. The charge is found by its rate type,
 * rounded, held within the charge's minimum and maximum, possibly zeroed for staff, and then
 * raised by excise duty when it is booked to an income account that is not a loan interest
 * account. The schedule walks the balance down one month at a time from a start date. Each month
 * is split into principal and interest until the balance reaches zero or 2400 months have passed.
 * The four progress methods have empty bodies.
 */
using System;
using System.Collections.Generic;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using ClosedXML.Excel;

namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {
        /// <summary>
        /// Returns the charge for one post-deduction on a loan of ApprovedAmount. The charge's
        /// account must exist, or the method throws before any amount is worked out.
        /// </summary>
        public decimal GetLoanPostDeductionAmount(LoanPostDeductions charge, decimal ApprovedAmount, int repaymentPeriod, LoanTypes LoanType, ExciseDutySettings exciseDutySettings, decimal OutstandingBalanceOfSameType, bool DoNotChargeIncomeCommsOnStaff, bool IsStaffMemberNo)
        {
            // '**************************************************************************
            // '** GET POST DEDUCTION AMOUNT
            // '**************************************************************************
            // Get the account to see if its an income account.
            Account  objAccount =   new Account().GetAccount(mDAL, charge.SysCode);
            if (objAccount == null)
            {
                throw new LantaBexException("Invalid Loan Charges Account");
            }

            decimal chargedAmount = 0;
            if (Utils.EqualsIgnoreCase(charge.RateType,"R"))
            {
                // Rate type R is a percentage of the approved amount: a rate of 2 on 50,000 gives
                // 50,000 / 100 * 2 = 1,000.
                chargedAmount = ((ApprovedAmount / 100) *Convert.ToDecimal(charge.ChargeAmt));
            }
            else if (Utils.EqualsIgnoreCase(charge.RateType, "F"))
            {
                // Rate type F takes the charge amount as a flat figure, whatever the loan size.
                chargedAmount = charge.ChargeAmt;
            }
            else if (Utils.EqualsIgnoreCase(charge.RateType, "C")  )
            {
                // Rate type C looks the amount up through the data helper. The base is the
                // outstanding balance of the same loan type when the charge is for outstanding
                // balances only and that balance is positive; otherwise the base is the approved
                // amount. If ComplexUses is neither 0 nor 1, the amount stays 0.
                if (Utils.EqualsIgnoreCase(charge.OutStandingOnly, "Y")  && OutstandingBalanceOfSameType>0)
                {
                    if (charge.ComplexUses == 0)
                    {
                        chargedAmount = dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", OutstandingBalanceOfSameType, LoanType.LoanTypeCode, charge.ChargeCode);
                    }
                    else if (charge.ComplexUses == 1)
                    {
                        // With ComplexUses 1 the lookup also takes the repayment period, which is
                        // passed ahead of the base amount.
                        chargedAmount = dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", repaymentPeriod, LoanType.LoanTypeCode, charge.ChargeCode, OutstandingBalanceOfSameType);
                    }
                }
                else
                {
                    if (charge.ComplexUses == 0)
                    {
                        chargedAmount = dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", ApprovedAmount, LoanType.LoanTypeCode, charge.ChargeCode);
                    }
                    else if (charge.ComplexUses == 1)
                    {
                        chargedAmount = dbDataHelper.GetComplexChargeAmt(mDAL, "BOSALNDED", repaymentPeriod, LoanType.LoanTypeCode, charge.ChargeCode, ApprovedAmount);
                    }
                }
            }
            else if (Utils.EqualsIgnoreCase(charge.RateType, "M"))
            {
                // Rate type M evaluates the charge's formula using the approved amount and the
                // repayment period.
                chargedAmount = dbDataHelper.GetChargedAmtFromFormular(ApprovedAmount, repaymentPeriod, charge.MFormular);
            }
            else
            {
                throw new LantaBexException("Charge type " + charge.RateType + " not yet implemented. Loan Type: " + LoanType.LoanTypeName);
            }

            // Rounding to a whole amount happens before the limits are applied, so a MaxAmt or
            // MinAmt with decimals is returned unchanged.
            chargedAmount = Math.Round(chargedAmount);
            if (chargedAmount < 0)
            {
                throw new LantaBexException("Negative charge amount '" + chargedAmount.ToString() + "' for " + charge.ChargeName + ", Loan  " + LoanType.LoanTypeName);
            }
            // A limit of 0 or less means no limit. The maximum is applied before the minimum, so
            // if MinAmt is above MaxAmt the minimum wins.
            if (chargedAmount > charge.MaxAmt && charge.MaxAmt > 0)
            {
                chargedAmount = charge.MaxAmt;
            }
            if (chargedAmount < charge.MinAmt && charge.MinAmt > 0)
            {
                chargedAmount = charge.MinAmt;
            }

            // All three flags must hold for the charge to be waived. A waived charge also skips
            // excise duty, because the next block needs a positive amount.
            if (DoNotChargeIncomeCommsOnStaff && objAccount.IsIncomeAccount && IsStaffMemberNo)
            {
                chargedAmount = 0;
            }
            if (chargedAmount > 0)
            {
                bool chargeExicise = true;


                if (Utils.bolIsSaccoIxberix)
                {
                    // Disable charge Excise Duty
                    chargeExicise = false;
                }
                if (Utils.bolIsSaccoSyvevio)
                {
                    // Disable charge Excise Duty
                    chargeExicise = false;
                }
                chargeExicise = true;
                // Excise duty is skipped only when this test holds, that is, the Syvevio setting
                // is on and the loan's serial identifier is V.
                if (Utils.bolIsSaccoSyvevio && Utils.EqualsIgnoreCase(LoanType.LoanSerialIdentifier, "V"))
                {
                    chargeExicise = false;
                }
                if (chargeExicise)
                {
                    // Excise duty applies only to income accounts that are not loan interest
                    // accounts, and it is added on top of the charge: a rate of 20 on a 1,000
                    // charge returns 1,200. The duty is not rounded, so the result can carry
                    // decimals.
                    if (objAccount.IsIncomeAccount && !new DBDataHelper(mDAL, _saccoSettings).IsLoanInterestAccount(objAccount.UserCode) )
                    {
                        decimal exciseDutyAmt = ((exciseDutySettings.ExciseDutyRate / 100) * chargedAmount);
                        if (exciseDutyAmt > 0)
                        {
                            chargedAmount = chargedAmount + exciseDutyAmt;
                        }
                    }
                }
            }
            

            return chargedAmount;

        }
        
        /// <summary>
        /// Builds the schedule in memory without reading or writing stored data. LoanAmount and
        /// RepaymentAmount must be above 1, the rate must be above 0, and the start date must be
        /// valid in UserDateFormat, or the method throws.
        /// </summary>
        public List<LoanRepaymentScheduleModel> GetLoanRepaymentSchedule(string StartDateInUser,string UserDateFormat,  decimal LoanAmount, decimal MonthlyInterestRate, decimal RepaymentAmount, bool IsReducingBalance, bool IsAmortized)
        {
            List<LoanRepaymentScheduleModel> loanRepaymentSchedule = new List<LoanRepaymentScheduleModel>();
            decimal balance = LoanAmount;
            if (RepaymentAmount <= 1)
            {
                throw new LantaBexException("Invalid Repayment Amount");
            }
            if (LoanAmount <= 1)
            {
                throw new LantaBexException("Invalid Loan Amount");
            }
            if (MonthlyInterestRate <= 0)
            {
                throw new LantaBexException("Invalid Interest Rate");
            }
            if (!Utils.IsValidUserDate(StartDateInUser,UserDateFormat))
            {
                throw new LantaBexException("Invalid Start Date");
            }
            // Caps the loop at 2400 months, so a repayment that barely reduces the balance still
            // ends.
            int MaxLoanTerm = 2400;
            int i = 0;
            string startDate_user = StartDateInUser;
            string strPeriodName = "";
            strPeriodName = Utils.ConvertUserDateToCustomFormat(startDate_user, UserDateFormat, "MMM-yyyy");
            while (balance > 0 && i < MaxLoanTerm)
            {
                LoanRepaymentScheduleModel scheduleModel = new LoanRepaymentScheduleModel();
                scheduleModel.LoanBalance = balance;
                i++;
                scheduleModel.MonthNumber = i;
                decimal interest = 0;
                decimal installmentAmount = RepaymentAmount;
                if (IsReducingBalance)
                {
                    // Reducing balance charges interest on what is still owed, while flat rate
                    // charges it on the original amount every month. In both cases interest is
                    // rounded to a whole amount.
                    interest = (MonthlyInterestRate / 100) * balance;
                }
                else
                {
                    interest = (MonthlyInterestRate / 100) * LoanAmount;
                }
                if (interest < 0)
                {
                    interest = 0;
                }
                interest = Math.Round(interest, 0);
                
                // For amortized loans RepaymentAmount is the whole monthly payment, so principal
                // is what is left after interest. Otherwise RepaymentAmount is principal alone and
                // interest is added on top. Example: 10,000 at 1% reducing and amortized,
                // repayment 2,000: month 1 interest is 100, principal 1,900, balance after 8,100.
                if (IsAmortized)
                {
                    installmentAmount -=interest;
                    if (installmentAmount < 0)
                    {
                        installmentAmount = 0;
                    }
                }
                
                // The last installment is cut down to the remaining balance, so the balance ends
                // at exactly zero.
                if (installmentAmount>balance)
                {
                    installmentAmount = balance;
                }

                if (balance>= installmentAmount)
                {
                    balance = balance-installmentAmount;
                }
                else
                {
                    balance = installmentAmount;
                }
               
                scheduleModel.InstallmentAmount = installmentAmount;
                scheduleModel.PeriodName = strPeriodName;
                scheduleModel.Interest = interest;
                scheduleModel.AmountToPay = installmentAmount + interest;
                // A zero principal, as when interest takes the whole amortized payment, would
                // never reduce the balance. The method therefore throws instead of adding the row.
                if (installmentAmount <= 0)
                {
                    throw new LantaBexException("Invalid Loan Schedule. No Loan repayment Amount. Check Interest Rate!");
                }
                scheduleModel.LoanBalanceAfter = balance;
                loanRepaymentSchedule.Add(scheduleModel);
                // Moves the date one month forward and rebuilds the label as a three-letter month
                // and four-digit year for the next row.
                startDate_user = Utils.GetFutureDate(UserDateFormat, startDate_user, "1", "MONTH");
                strPeriodName = Utils.ConvertUserDateToCustomFormat(startDate_user, UserDateFormat, "MMM-yyyy");
             }
            return loanRepaymentSchedule;
        }

        /// <summary>
        /// Progress callback with an empty body; calling it, or any of the three that follow, has
        /// no effect.
        /// </summary>
        public void ProcessingComplete(object T)
        {
            
        }

        public void ProcessingStarting(object T)
        {
            
        }

        public void ShowProgress(int Max, int current)
        {
            
        }

        public void ShowProgressMessage(string strMessage)
        {
           
        }
    }
}
