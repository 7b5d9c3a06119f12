/*
 * Calculates loan arrears and monthly installments for the partial LoansManager class, and handles
 * portal-side changes to loan applications. GetLoanArrearsAmount builds one nested MySQL query
 * that derives an expected schedule balance for a single loan and compares it with the actual
 * balance. The portal calculator picks an installment formula by sacco flag and loan type, using
 * the amortization helpers below, which share the annuity formula. The approval, guarantor,
 * witness and cancellation methods check the current state through record classes before writing
 * through the shared mDAL. Database names in those writes pass through QuoteDatabaseName, and
 * cancellation first finds the single financial-period database that holds the application.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {
        /// <summary>
        /// Returns the AmountDue for one loan serial: actual LoanBalance minus the balance the
        /// schedule expects by today, floored at 0. The out value is MonthsDefaulted times 30, or
        /// 370 when Utils.IsFutureDate returns true for the loan's end date against the server
        /// date. When no row comes back (unknown serial, or LoanBalance &lt;= 0), both results stay
        /// 0.
        /// </summary>
        public decimal GetLoanArrearsAmount(DAL mDAL, string LoanSerialNo, out long lngDaysDefaulted, bool bolIsAmortized,bool UseOrigiValues=true,bool BolForceOneMonthGracePeriod=false)
        {
            lngDaysDefaulted = 0;
            string strQry = "";
            string strQry1 = "";
            // Month offset added to MonthsElapsed once today has reached StartDate. It is 0 by
            // default and -1 when BolForceOneMonthGracePeriod is set, which puts the schedule one
            // installment behind. For example, a start 5 months ago then counts as 4 elapsed
            // months, which raises EBal and lowers arrears.
            int IntMelvelinGracePeriodInMonths = 0;
            if(BolForceOneMonthGracePeriod)
                IntMelvelinGracePeriodInMonths--;

            UseOrigiValues = true;
            if (UseOrigiValues == true)
            {
                // Age is the year difference minus 1 when this year's birthday has not come yet.
                // RIGHT(date,5) compares the MM-DD text, and the boolean gives 1 or 0 in MySQL.
                strQry1 = "" + "SELECT B.PhoneNo,B.SalaryAccount,A.MemberNumber,CONCAT(B.Surname,' ',B.OtherNames) AS Names,B.EmployerCode,B.PayrollNo,((YEAR(CURRENT_DATE)-YEAR(DOB))-(RIGHT(CURRENT_DATE,5)<RIGHT(DOB,5))) AS Age,C.LoanTypeName,A.LoanSerialNumber,A.LoanAmount,A.InstallmentAmount,A.RepaymentPeriod,A.Interest,A.InterestType,A.StartPeriod,A.StartMonthName,A.RepayFormular,A.StartYear,A.LoanStatus,A.LoanBalance,A.StartDate,A.IssueDate,A.RecFromSal,A.RecFromCashDep,A.RecFromChqs,A.RecFromRefunds,A.RecAuto,A.ConstantInt,A.ConstantAmt, ";

                // MonthsElapsed is the whole months from StartDate to today plus the offset. EBal
                // is the straight-line expected balance with no interest. Example: LoanAmount
                // 120000, installment 10000, 4 months gives EBal 80000. EndDate is StartDate plus
                // RepaymentPeriod months.
                strQry1 = strQry1 + " (TIMESTAMPDIFF(MONTH,A.StartDate,CURRENT_DATE())+(IF(CURRENT_DATE()>=StartDate," + IntMelvelinGracePeriodInMonths.ToString() + ",0))) AS MonthsElapsed,(LoanAmount-(A.InstallmentAmount*((TIMESTAMPDIFF(MONTH,A.StartDate,CURRENT_DATE())+(IF(CURRENT_DATE()>=A.StartDate," + IntMelvelinGracePeriodInMonths.ToString() + ",0)))))) AS EBal,DATE_ADD(A.StartDate,Interval RepaymentPeriod MONTH) AS EndDate ";
            }
            else
            {
                strQry1 = "" + "SELECT B.PhoneNo,B.SalaryAccount,A.MemberNumber,CONCAT(B.Surname,' ',B.OtherNames) AS Names,B.EmployerCode,B.PayrollNo,((YEAR(CURRENT_DATE)-YEAR(DOB))-(RIGHT(CURRENT_DATE,5)<RIGHT(DOB,5))) AS Age,C.LoanTypeName,A.LoanSerialNumber,A.LoanAmount, IF(E.AdvicedDate>=A.StartDate,E.Advice,A.InstallmentAmount) AS InstallmentAmount,A.RepaymentPeriod,A.Interest,A.InterestType,A.StartPeriod,A.StartMonthName,A.RepayFormular,A.StartYear,A.LoanStatus,A.LoanBalance,IF(E.AdvicedDate>=A.StartDate,E.AdvicedDate,A.StartDate) AS StartDate,A.IssueDate,A.RecFromSal,A.RecFromCashDep,A.RecFromChqs,A.RecFromRefunds,A.RecAuto,A.ConstantInt,A.ConstantAmt, ";
                strQry1 = strQry1 + " (TIMESTAMPDIFF(MONTH,IF(E.AdvicedDate>=A.StartDate,E.AdvicedDate,A.StartDate),CURRENT_DATE())+(IF(CURRENT_DATE()>=StartDate," + IntMelvelinGracePeriodInMonths.ToString() + ",0))) AS MonthsElapsed,(LoanAmount-(IF(E.AdvicedDate>=A.StartDate,Advice,InstallmentAmount)*((TIMESTAMPDIFF(MONTH,IF(E.AdvicedDate>=A.StartDate,E.AdvicedDate,A.StartDate),CURRENT_DATE())+(IF(CURRENT_DATE()>=IF(E.AdvicedDate>=A.StartDate,E.AdvicedDate,A.StartDate)," + IntMelvelinGracePeriodInMonths.ToString() + ",0)))))) AS EBal,DATE_ADD(IF(E.AdvicedDate>=A.StartDate,E.AdvicedDate,A.StartDate),Interval RepaymentPeriod MONTH) AS EndDate ";
            }
            // The loan type is matched on the first character of the serial number. Left joins
            // keep the loan row when the member or type is missing, but the WHERE clause still
            // requires a MemberNumber.
            strQry1 = strQry1 + " FROM Main.LoansInService A LEFT JOIN Main.MembersMasterFile B ON A.MemberNumber=B.MemberNo LEFT JOIN Main.LoanTypes C ON LEFT(A.LoanSerialNumber,1)=C.LoanSerialIdentifier";
            // Several LoansAdvise rows for one loan would multiply the result rows, and only the
            // first row is read further down.
            strQry1 = strQry1 + " LEFT JOIN Main.LoansAdvise E ON B.EmployerCode=E.EmployerNo AND B.PayrollNo=E.PayrollNo AND A.LoanSerialNumber=E.LoanSerialNumber ";



            // The serial is passed through Utils.ReplaceChars before it is placed in the SQL text.
            strQry1 = strQry1 + " WHERE A.MemberNumber IS NOT NULL AND A.LoanSerialNumber='" + Utilities.Utils.ReplaceChars(LoanSerialNo) + "'";

            // For amortized loans, EBalance depends on the interest type. Reducing balance with a
            // positive rate uses the compound formula. Fixed rate with ConstantInt 'Y' and
            // ConstantAmt > 0 adds ConstantAmt per elapsed month. Other fixed-rate loans add
            // LoanAmount times the rate per month. Anything else keeps EBal.
            if (bolIsAmortized == true)
            {
                string strFormula = "";

                // This is the balance left after n annuity payments, L(1+r)^n - (P/r)((1+r)^n -
                // 1), with r = Interest/100 per month. Example: L 1000, r 0.01, P 100, n 2 gives
                // 1020.1 - 201 = 819.1. The Interest > 0 guard keeps the division by r from being
                // reached at zero.
                strFormula = " ((LoanAmount * POW((1 + (Interest/100)) , MonthsElapsed )) - ( (InstallmentAmount/(Interest/100)) * (POW((1+(Interest/100)),MonthsElapsed ) -1 ))) ";
                strQry1 = "" + "SELECT Q.*,IF((Q.Interest>0 AND Q.InterestType='Reducing Balance')," + strFormula + ", IF((Q.InterestType='Fixed Rate' AND Q.ConstantInt='Y' AND Q.ConstantAmt>0),(Q.EBal+(Q.ConstantAmt*Q.MonthsElapsed)),IF((Q.InterestType='Fixed Rate'),(Q.EBal+(Q.LoanAmount*(Q.Interest/100)*Q.MonthsElapsed)),Q.EBal))) AS EBalance FROM (" + strQry1 + ") Q ";
            }
            else
            {
                // Non-amortized loans use the straight-line EBal as their expected balance.
                strQry1 = "" + "SELECT Q.*,EBal AS EBalance FROM (" + strQry1 + ") Q ";
            }

            // MonthsElapsed is clamped to 0 for loans whose start date is still ahead. Dates are
            // cast to text for the later string handling.
            strQry = "SELECT PhoneNo,SalaryAccount,MemberNumber,EmployerCode,PayrollNo,Names,LoanSerialNumber,CAST(IssueDate AS CHAR) AS IssueDate,IF(MonthsElapsed<0,0,MonthsElapsed) AS MonthsElapsed,CAST(EndDate AS CHAR) AS EndDate,CAST(StartDate AS CHAR) AS StartDate,LoanTypeName,Age,LoanAmount,InstallmentAmount,RepaymentPeriod,LoanBalance,Interest AS InterestRate,";
            // ExpectedBalance clamps EBalance into 0..LoanAmount and is 0 when LoanBalance <= 0.
            // AmountDue is LoanBalance minus EBalance floored at 0, and the whole result is also
            // floored at 0. It does not apply the LoanAmount cap. Example: balance 90000 against
            // EBalance 80000 gives AmountDue 10000.
            strQry += " IF(LoanBalance<=0,0,IF(EBalance<0,0,IF(EBalance>LoanAmount,LoanAmount,EBalance))) AS ExpectedBalance,IF(IF(LoanBalance<=0,0,LoanBalance-IF(EBalance<0,0,EBalance))<=0,0,IF(LoanBalance<=0,0,LoanBalance-IF(EBalance<0,0,EBalance))) AS AmountDue,";
            strQry = strQry + " InterestType FROM ( " + strQry1 + ") W ";


            strQry1 = "";
            // MonthsDefaulted is 0 when AmountDue <= 1, and 1 when less than one installment is
            // owed. Otherwise it is FLOOR(AmountDue/InstallmentAmount); for example, 25000 owed on
            // 10000 installments gives 2. A zero installment makes the MySQL division NULL, which
            // the C# side reads as 0.
            strQry1 = "SELECT 1 AS Col1,G.*,IF(AmountDue>1, FLOOR(IF(AmountDue<InstallmentAmount,1,AmountDue/InstallmentAmount)),0) AS MonthsDefaulted FROM (" + strQry + ") G ";
            strQry1 += " WHERE LoanSerialNumber IS NOT NULL ";
            // Loans with no positive balance give no row, so their arrears come back as 0.
            strQry1 += " AND LoanBalance>0 ";

            // EndDateInUserFormat is the end date as dd/mm/yyyy text, for the IsFutureDate
            // comparison below.
            strQry1 = "SELECT X.*,CAST(DATE_FORMAT(X.EndDate,'%d/%m/%Y') AS CHAR) AS EndDateInUserFormat FROM (" + strQry1 + ")  X WHERE LoanSerialNumber IS NOT NULL ";

            decimal lngArrears = 0;
            int MonthsDefaulted = 0;
            int MonthsElapsed = 0;

            using (DataTable lCommonRecords = mDAL.GetRecordsAsDataTable(strQry1, "GetLoanArrearsAmount"))
            {
                if (lCommonRecords.Rows.Count > 0)
                {
                    DataRow x = lCommonRecords.Rows[0];
                    // DBNull columns are replaced with "0" before conversion, so a NULL
                    // MonthsDefaulted becomes 0.
                    lngArrears = Convert.ToDecimal((x["AmountDue"] == DBNull.Value ? "0" : x["AmountDue"]));
                    MonthsDefaulted = Convert.ToInt32((x["MonthsDefaulted"] == DBNull.Value ? "0" : x["MonthsDefaulted"]));
                    MonthsElapsed = Convert.ToInt32((x["MonthsElapsed"] == DBNull.Value ? "0" : x["MonthsElapsed"]));
                    if (MonthsDefaulted < 0)
                    {
                        MonthsDefaulted = 0;
                    }
                    // A month is counted as 30 days. Example: 2 months defaulted gives 60 days.
                    lngDaysDefaulted = MonthsDefaulted * 30;
                    // When Utils.IsFutureDate returns true for (end date, server date, configured
                    // date format), the 30-day count is replaced with the fixed 370.
                    if (LantaBex.Common.Utilities.Utils.IsFutureDate(Convert.ToString((x["EndDateInUserFormat"] == DBNull.Value ? "" : x["EndDateInUserFormat"])), mDAL.GetServerDateTime().DateInUserFormat, _saccoSettings.DateFormat) == true)
                    {
                        lngDaysDefaulted = 370;
                    }
                }
            }
            return lngArrears;
        }
        /// <summary>
        /// Validates the request against the loan type's limits, then returns the monthly
        /// installment rounded to 0 decimals. It throws LantaBexException for an unknown loan type
        /// or a value out of range.
        /// </summary>
        public decimal CalculateLoanRepaymentAmountForPortalCalculator(SaccoMember member,
        string strLoanTypeCode, decimal RequestedAmount, decimal Salary, int RepaymentPeriod,bool UsePPMethodForZalledor=false)
        {
            // SingleOrDefault throws if more than one loan type matches the code.
            LoanTypes loan = new LoanTypes().GetRecords(mDAL,strLoanTypeCode).SingleOrDefault();
            if (loan == null)
                throw new LantaBex.Common.Utilities.LantaBexException("Loan Type not found");

            // The maximum checks run before the positive-value checks, so an oversized value gets
            // the maximum message first.
            if (RepaymentPeriod > loan.LoanMaxDuration)
                throw new LantaBex.Common.Utilities.LantaBexException("Maximum Repayment Period is " + loan.LoanMaxDuration);
            if (RequestedAmount > loan.LoanMaxAmount)
                throw new LantaBex.Common.Utilities.LantaBexException("Maximum Loan Amount is " + loan.LoanMaxAmount);

            if (RequestedAmount <= 0)
                throw new LantaBex.Common.Utilities.LantaBexException("Invalid Loan Amount");
            if (RepaymentPeriod <= 0)
                throw new LantaBex.Common.Utilities.LantaBexException("Invalid Repayment Period");


            decimal MonthlyInstallment = 0;
            bool bolIsAmortized = loan.IsAmortized;
            // For either sacco flag, the loan is treated as amortized whatever the loan type's
            // IsAmortized setting.
            if (LantaBex.Common.Utilities.Utils.bolIsSaccoZalledor || Utilities.Utils.bolIsSaccoIxnoVex)
            {
                bolIsAmortized = true;
            }

            MemberPortalSettings portalsetts = GlobalVariables.memberPortalSettings;
            // This is always true here, because amounts <= 0 were rejected above.
            if (RequestedAmount > 0)
            {
                if (Utilities.Utils.bolIsSaccoZalledor)
                {
                    // Under the PP method, serial identifier Q uses the flat-rate PP helper.
                    // Identifier O spreads principal plus Percentage% interest over half the
                    // months; for example, 100000 at 10% over 12 gives 110000/6 = 18333.33,
                    // returned as 18333. Other types use the PP helper with Percentage*12/2 as the
                    // rate.
                    if (UsePPMethodForZalledor == true)
                    {

                        if (Utilities.Utils.EqualsIgnoreCase(loan.LoanSerialIdentifier, "Q") || Utilities.Utils.EqualsIgnoreCase(loan.LoanSerialIdentifier, "O"))
                        {
                            if (Utilities.Utils.EqualsIgnoreCase(loan.LoanSerialIdentifier, "Q"))
                            {
                                MonthlyInstallment = GetAmortizedLoanMonthlyRepaymentPPZalledor(RequestedAmount, loan.Percentage, RepaymentPeriod, true);
                            }
                            else
                            {
                                MonthlyInstallment = (((loan.Percentage / 100 * RequestedAmount) + RequestedAmount) / (RepaymentPeriod / 2m));
                            }
                        }
                        else
                        {
                            MonthlyInstallment = GetAmortizedLoanMonthlyRepaymentPPZalledor(RequestedAmount, (loan.Percentage * 12) / 2, RepaymentPeriod);
                        } 
                    }
                    else if (Utilities.Utils.EqualsIgnoreCase(loan.LoanReducingBalance, "No"))
                    {
                        // Non-reducing loans charge Percentage% of the amount as interest. In this
                        // branch the interest is split across the months. Example: 120000 at 12%
                        // over 12 months gives 10000 + 1200 = 11200.
                        decimal IntTotalInterest = RequestedAmount * (loan.Percentage / 100);
                        if (Utilities.Utils.bolIsSaccoZalledor)
                        {
                            IntTotalInterest = IntTotalInterest / RepaymentPeriod;
                        }
                        MonthlyInstallment = (RequestedAmount / RepaymentPeriod) + IntTotalInterest;
                    }
                    else if (bolIsAmortized == true)
                    {
                        // Reducing-balance amortized loans use the standard annuity payment.
                        MonthlyInstallment = GetAmortizedLoanMonthlyRepayment(RequestedAmount, loan.Percentage, RepaymentPeriod);
                    }
                    else
                    {
                        // Here the whole Percentage% of the amount is added to every installment.
                        // Example: 120000 at 1% over 12 months gives 10000 + 1200 = 11200.
                        decimal IntTotalInterest = RequestedAmount * loan.Percentage / 100; ;
                        MonthlyInstallment = (RequestedAmount / RepaymentPeriod) + IntTotalInterest;
                    }
                    // Math.Round with 0 digits rounds midpoints to even, so 12.5 becomes 12.
                    return Math.Round(MonthlyInstallment, 0);

                }
                else
                {
                    // The other saccos use the same three-way choice without the PP method.
                    if (Utilities.Utils.EqualsIgnoreCase(loan.LoanReducingBalance, "No"))
                    {
                        decimal IntTotalInterest = RequestedAmount * (loan.Percentage / 100);
                        if (Utilities.Utils.bolIsSaccoZalledor)
                        {
                            IntTotalInterest = IntTotalInterest / RepaymentPeriod;
                        }
                        MonthlyInstallment = (RequestedAmount / RepaymentPeriod) + IntTotalInterest;
                    }
                    else if (bolIsAmortized == true)
                    {
                        MonthlyInstallment = GetAmortizedLoanMonthlyRepayment(RequestedAmount, loan.Percentage, RepaymentPeriod);
                    }
                    else
                    {
                        decimal IntTotalInterest = RequestedAmount * loan.Percentage / 100; ;
                        MonthlyInstallment = (RequestedAmount / RepaymentPeriod) + IntTotalInterest;
                    }



                }



            }
            MonthlyInstallment = Math.Round(MonthlyInstallment, 0);
            return MonthlyInstallment;
        }

        /// <summary>
        /// Annuity payment P = L*r/(1-(1+r)^-n), with r = MonthlyInterestRate/100, computed in
        /// double and converted back to decimal. It returns 0 for fewer than 1 month or an amount
        /// below 1, and L/n when the rate is zero or negative. Example: 1000 at 1% over 12 months
        /// gives about 88.85.
        /// </summary>
        public decimal GetAmortizedLoanMonthlyRepayment(decimal LoanAmount, decimal MonthlyInterestRate, int NoOfMonths)
        {
            if (NoOfMonths < 1)
                return 0;
            if (LoanAmount < 1)
                return 0;


            if (MonthlyInterestRate <= 0)
                return LoanAmount / NoOfMonths;


            decimal alpha = 0;
            alpha = MonthlyInterestRate / 100;
            double dblX = Convert.ToDouble(-1 * NoOfMonths);
            double dblY = Convert.ToDouble(1 + alpha);

            return Convert.ToDecimal(Convert.ToDouble(LoanAmount) * (Convert.ToDouble(alpha) / (1 - Math.Pow(dblY, dblX))));
        }


        /// <summary>
        /// Returns 0 unless amount times rate times months is positive. The payment count is 2 per
        /// month plus 2 per full year, using integer division; 12 months gives 26. The flat rate
        /// uses the rate as a plain percent: 100000 at 10 gives 110000/26 = 4230.77. Otherwise the
        /// rate is divided by 1200 and paid as an annuity over that count.
        /// </summary>
        public decimal GetAmortizedLoanMonthlyRepaymentPPZalledor(decimal dblAmount, decimal dblHalfIntRate, long lngTotalNoOfMonths, bool bolFlatRate = false)
        {
            decimal currR = 0.00m;
            decimal dblI = 0.00m;
            decimal dblPmt = 0;
            if (dblAmount * dblHalfIntRate * lngTotalNoOfMonths > 0)
            {
                currR = (lngTotalNoOfMonths * 2) + (lngTotalNoOfMonths / 12) * 2;
                if (bolFlatRate == true)
                {
                    dblI = dblHalfIntRate / 100;
                }
                else
                {
                    dblI = dblHalfIntRate / 1200;
                }
                double dbX = 0;
                dbX = Math.Pow(1 + Convert.ToDouble(dblI), (-1) * Convert.ToDouble(currR));
                if (bolFlatRate == true)
                {
                    dblPmt = ((dblAmount * dblI) + dblAmount) / currR;
                }
                else
                {
                    dblPmt = dblAmount * (dblI / Convert.ToDecimal(1 - dbX));
                }
                var tempInterest = dblPmt * currR - dblAmount;
            }
            return dblPmt;
        }

        /// <summary>
        /// Inverse of GetAmortizedLoanMonthlyRepayment: principal = payment / (r/(1-(1+r)^-n)).
        /// Example: 88.85 at 1% over 12 months gives about 1000. For 1 month or fewer the payment
        /// itself is returned, and at a zero rate it is payment times months.
        /// </summary>
        public decimal GetAmortizedLoanPrincipal(decimal MonthlyRepaymentAmount, decimal MonthlyInterestRate, long NoOfMonths)
        {
            if (NoOfMonths == 1)
                return MonthlyRepaymentAmount;

            if (NoOfMonths < 1)
                return MonthlyRepaymentAmount;


            if (MonthlyInterestRate == 0)
                return MonthlyRepaymentAmount * NoOfMonths;


            double alpha = 0;
            alpha = Convert.ToDouble(MonthlyInterestRate / 100);
            double dblX = -1 * NoOfMonths;
            double dblY = 1 + alpha;
            return Convert.ToDecimal(Convert.ToDouble(MonthlyRepaymentAmount) / (Convert.ToDouble(alpha) / (1 - Math.Pow(dblY, dblX))));



        }

        /// <summary>
        /// Records one committee member's response for a loan and returns true, or throws when the
        /// loan or approver is missing or the loan is already In-Service or Posted.
        /// </summary>
        public bool ApproveLoanDisbursment(string DBName, string LoanSerialNumber, ExternalUser approver, string Response, string Comments)
        {
            LoanDetails loanDetails = GetLoanDetails(DBName, LoanSerialNumber);
            if (loanDetails == null)
                throw new Utilities.LantaBexException("Invalid Loan");
            if (approver == null)
                throw new Utilities.LantaBexException("Approver details missing");
            if (Utilities.Utils.EqualsIgnoreCase(loanDetails.mLoanAppraisals.LoanStatus, "In-Service") || Utilities.Utils.EqualsIgnoreCase(loanDetails.mLoanAppraisals.LoanStatus, "Posted"))
                throw new Utilities.LantaBexException("Loan is already posted");


            // Deleting any earlier row for this loan and user first means a repeat response
            // replaces the old one. If the save below fails, that user has no stored response.
            mDAL.ExecuteQuery("DELETE FROM " + QuoteDatabaseName(DBName) + ".LoanCommitteeApproval WHERE LoanSerialNumber='" + Utilities.Utils.ReplaceChars(loanDetails.LoanSerialNumber) + "' AND CommitteeUserID='" + Utilities.Utils.ReplaceChars(approver.UserID) + "'");

            LoanCommitteeApproval x = new LoanCommitteeApproval
            {
                LoanSerialNumber = loanDetails.LoanSerialNumber,
                CommitteeComments = Comments,
                CommitteeResponse = Response,
                CommitteeResponseDate = _serverDateTime.DateInMySQLFormat,
                CommitteeUserID = approver.UserID
            };
            x.SaveAsNew(mDAL, DBName);
            return true;

        }

        /// <summary>
        /// The checks run in this order: guarantor given, member number present, application number
        /// present, application exists, still Pending, not yet appraised, guarantor linked. Only
        /// after all of them pass is the link deleted and true returned.
        /// </summary>
        public bool RemoveGuarantorFromMemberLoanApplication(string DBName, string LoanApplicationNo, SaccoMember Guarantor)
        {
            if (Guarantor == null)
                throw new Utilities.LantaBexException("Invalid Guarantor Record");

            if (Utilities.Utils.StringIsNullOrWhiteSpace(Guarantor.MemberNo))
                throw new Utilities.LantaBexException("Invalid Guarantor Member No");

            if (Utilities.Utils.StringIsNullOrWhiteSpace(LoanApplicationNo))
                throw new Utilities.LantaBexException("Invalid Loan Application Number");

            MemberLoanApplication memberLoanApplication = new MemberLoanApplication().GetRecords(mDAL, DBName, LoanApplicationNo).SingleOrDefault();
            if (memberLoanApplication == null)
                throw new Utilities.LantaBexException("Loan Application not found");

            if (!Utilities.Utils.EqualsIgnoreCase(memberLoanApplication.ProcessStatus, "Pending"))
                throw new Utilities.LantaBexException("Cannot modify the guarantors for this loan. Loan Status = " + memberLoanApplication.ProcessStatus);
            LoanAppraisals loanApp = new LoanAppraisals().GetRecords(mDAL, DBName, null, LoanApplicationNo).SingleOrDefault();
            if (loanApp != null)
                throw new Utilities.LantaBexException("Loan has already been appraised at the Sacco");
            MemberLoanApplicationGuarantor guarantor = new MemberLoanApplicationGuarantor().GetRecords(mDAL, DBName, LoanApplicationNo, Guarantor.MemberNo).SingleOrDefault();
            if (guarantor == null)
                throw new Utilities.LantaBexException("Guarantor not found for this loan application");

            guarantor.Delete(mDAL, DBName, LoanApplicationNo, Guarantor.MemberNo);

            return true;
        }

        /// <summary>
        /// Follows the same check order as guarantor removal, applied to the witness link for the
        /// application.
        /// </summary>
        public bool RemoveWitnessFromMemberLoanApplication(string DBName, string LoanApplicationNo, string WitnessMemberNo)
        {

            if (Utilities.Utils.StringIsNullOrWhiteSpace(WitnessMemberNo))
                throw new Utilities.LantaBexException("Invalid Witness Member No");

            if (Utilities.Utils.StringIsNullOrWhiteSpace(LoanApplicationNo))
                throw new Utilities.LantaBexException("Invalid Loan Application Number");

            MemberLoanApplication memberLoanApplication = new MemberLoanApplication().GetRecords(mDAL, DBName, LoanApplicationNo).SingleOrDefault();
            if (memberLoanApplication == null)
                throw new Utilities.LantaBexException("Loan Application not found");

            if (!Utilities.Utils.EqualsIgnoreCase(memberLoanApplication.ProcessStatus, "Pending"))
                throw new Utilities.LantaBexException("Cannot modify the witnesses for this loan. Loan Status = " + memberLoanApplication.ProcessStatus);
            LoanAppraisals loanApp = new LoanAppraisals().GetRecords(mDAL, DBName, null, LoanApplicationNo).SingleOrDefault();
            if (loanApp != null)
                throw new Utilities.LantaBexException("Loan has already been appraised at the Sacco");
            MemberLoanApplicationWitnesses witness = new MemberLoanApplicationWitnesses().GetRecords(mDAL, DBName, LoanApplicationNo, WitnessMemberNo).SingleOrDefault();
            if (witness == null)
                throw new Utilities.LantaBexException("Witness not found for this loan application");

            witness.Delete(mDAL, DBName, LoanApplicationNo, WitnessMemberNo);

            return true;
        }

        private static string QuoteDatabaseName(string dbName)
        {
            // Wraps the name in backticks and doubles any backtick inside it, so MySQL reads it as
            // one identifier. A null name becomes an empty quoted name.
            return "`" + (dbName ?? "").Replace("`", "``") + "`";
        }

        /// <summary>
        /// Checks each distinct database across the financial periods for the application. Any
        /// exception, including SingleOrDefault finding duplicates inside one database, is
        /// swallowed, and that database is then not listed.
        /// </summary>
        private List<string> SearchMemberLoanApplicationDBs(string memberapplicationDocNo)
        {
            List<string> databases = new List<string>();
            foreach (var db in (_AllFinPeriods.Select(y => y.DBName)).Distinct().ToList())
            {
                try
                {
                    if (new MemberLoanApplication().GetRecords(mDAL, db, memberapplicationDocNo).SingleOrDefault() != null)
                    {
                        databases.Add(db);
                    }

                }
                catch (Exception)
                {
                }
            }
            return databases;
        }
        /// <summary>
        /// Marks a Pending or Appraised application as UserCancelled and returns true; any other
        /// state throws. If an appraisal exists and the loan is not active, posted or rejected, the
        /// appraisal is also rejected.
        /// </summary>
        public bool CancelMemberLoanApplication(string LoanApplicationNo, bool IsPrestaLoan)
        {
            if (Utilities.Utils.StringIsNullOrWhiteSpace(LoanApplicationNo))
                throw new Utilities.LantaBexException("Invalid Loan Application Number");
            LoanApplicationNo = LoanApplicationNo.Trim();


            List<string> dbs = SearchMemberLoanApplicationDBs(LoanApplicationNo);
            // Exactly one database must hold the document number; zero or several matches throw.
            if (dbs.Count == 0)
                throw new Utilities.LantaBexException("Doc no " + LoanApplicationNo + " not found");
            if (dbs.Count > 1)
                throw new Utilities.LantaBexException("Doc no " + LoanApplicationNo + " found more than once");
            string DBName = dbs[0];
            MemberLoanApplication mlapplication = null;
            mlapplication = new MemberLoanApplication().GetRecords(mDAL, DBName, LoanApplicationNo).SingleOrDefault();
            if (mlapplication == null)
                throw new Utilities.LantaBexException("Loan Application no " + LoanApplicationNo + " not found");

            if (Utilities.Utils.EqualsIgnoreCase(mlapplication.ProcessStatus, "UserCancelled"))
                throw new Utilities.LantaBexException("Loan Is Already Cancelled");
            if (!(Utilities.Utils.EqualsIgnoreCase(mlapplication.ProcessStatus, "Pending") || Utilities.Utils.EqualsIgnoreCase(mlapplication.ProcessStatus, "Appraised")))
                throw new Utilities.LantaBexException("Cannot Cancel this loan. Loan Application Status is " + mlapplication.ProcessStatus);

            LoanAppraisals loanApp = null;
            loanApp = new LoanAppraisals().GetRecords(mDAL, DBName, null, LoanApplicationNo).SingleOrDefault();
            if (loanApp != null)
            {
                // A LoansInService record for the appraised serial means the loan is active, so
                // cancellation stops here.
                LoansInService loanInService = new LoansInService().GetRecords(mDAL, loanApp.LoanSerialNumber).SingleOrDefault();
                if (loanInService != null)
                    throw new Utilities.LantaBexException("Cannot cancel Active Loan");
                if (Utilities.Utils.EqualsIgnoreCase(loanApp.LoanStatus, "In-Service") || Utilities.Utils.EqualsIgnoreCase(loanApp.LoanStatus, "Posted"))
                    throw new Utilities.LantaBexException("Loan is already posted. Cannot cancel application");

                if (Utilities.Utils.EqualsIgnoreCase(loanApp.LoanStatus, "Rejected"))
                    throw new Utilities.LantaBexException("Loan is already cancelled");

                loanApp.LoanDate = Utilities.Utils.ConvertUserDateToMySQL(loanApp.LoanDate);
                loanApp.HRResponseDate = Utilities.Utils.ConvertUserDateToMySQL(loanApp.HRResponseDate);

                loanApp.LoanStatus = "Rejected";

                // The appraisal is rejected by direct SQL. The serial is then cleared from
                // ApprovedLoans and DeferredLoans, and a RejectedLoans record is added, each as a
                // separate call.
                mDAL.ExecuteQuery("UPDATE " + QuoteDatabaseName(DBName) + ".LoanAppraisals SET LoanStatus='Rejected' WHERE LoanSerialNumber='" + Utilities.Utils.ReplaceChars(loanApp.LoanSerialNumber) + "'");
                mDAL.ExecuteQuery("DELETE FROM " + QuoteDatabaseName(DBName) + ".ApprovedLoans WHERE LoanSerialNumber='" + Utilities.Utils.ReplaceChars(loanApp.LoanSerialNumber) + "'");
                mDAL.ExecuteQuery("DELETE FROM " + QuoteDatabaseName(DBName) + ".DeferredLoans WHERE LoanSerialNumber='" + Utilities.Utils.ReplaceChars(loanApp.LoanSerialNumber) + "'");

                RejectedLoans rejected = new RejectedLoans
                {
                    LoanSerialNumber = loanApp.LoanSerialNumber,
                    DateOfRejection = _serverDateTime.DateInMySQLFormat,
                    ReasonStatement = "Member cancelled own loan application",

                    RejectionPeriod = _saccoSettings.LatestPeriodCode
                };

                rejected.SaveAsNew(mDAL, DBName);
            }
            // The date fields go through Utils.ConvertUserDateToMySQL before SaveAsEdit writes the
            // record back under its LoanRefNo.
            mlapplication.ProcessStatus = "UserCancelled";
            mlapplication.ProcessedDate = _serverDateTime.DateInMySQLFormat;
            mlapplication.LoanDate = Utilities.Utils.ConvertUserDateToMySQL(mlapplication.LoanDate);
            mlapplication.ManagerApprovalDate = Utilities.Utils.ConvertUserDateToMySQL(mlapplication.ManagerApprovalDate);
            mlapplication.RejectionReason = "Member cancelled own loan application";
            mlapplication.SaveAsEdit(mDAL, DBName, mlapplication.LoanRefNo);
            return true;
        }
    }
}
