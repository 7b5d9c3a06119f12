/*
 * Assembles loan-related records and computes loan figures for a sacco, working through the DAL
 * and SaccoSettings given to the constructor. GetLoanDetails loads a posted loan's appraisal and
 * its related tables. When that appraisal carries an online application number, it also nests the
 * result of GetMemberLoanApplicationDetails, which gathers an application with its guarantors,
 * pledged securities and credit accounts. The portal calculator caps a requested amount first by
 * scheme balance times the loan type's multiplier less existing loans, then by a salary-based
 * limit, and prices the repayment on what remains. Two lookups build SQL text and fall back to a
 * caller-supplied value when the query returns nothing.
 */
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System;
using System.Data;
using ClosedXML.Excel;
using System.Collections.Generic;
using System.Linq;

namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {
        /// <summary>
        /// Supplies ClassCode, LatestPeriodCode and LatestDB used below; GetLoanDetails refuses to
        /// run when ClassCode is blank.
        /// </summary>
        private SaccoSettings _saccoSettings;
        private ServerDateTime _serverDateTime;
        private DAL mDAL;
        /// <summary>
        /// Financial periods from the caller. Their distinct DBName values decide which yearly
        /// databases GetLoanApplicationDate searches, and the list is handed on to Accounting.
        /// </summary>
        private List<FinancialYearsAndMonths> _AllFinPeriods;
        DBDataHelper dbDataHelper;
        /// <summary>
        /// May be null; the recovery error handler checks it before showing a message.
        /// </summary>
        IShowProgress progress;

        /// <summary>
        /// Stores the dependencies and builds a DBDataHelper over the same DAL and settings.
        /// </summary>
        public LoansManager(DAL mDAL, SaccoSettings saccoSettings, ServerDateTime serverDateTime, List<FinancialYearsAndMonths> ListOfAllFinancialPeriods,IShowProgress _progress)
        {
            _saccoSettings = saccoSettings;
            _serverDateTime = serverDateTime;
            this.mDAL = mDAL;
            _AllFinPeriods = ListOfAllFinancialPeriods;
            dbDataHelper = new DBDataHelper(mDAL,_saccoSettings);
            progress = _progress;
        }

        public void AutoRecoverLoansNonAmortized()
        {
            // Returns at once in debug mode, so nothing is read, rolled back or logged.
            if (Utils.IsDebugMode())
                return;

            string LoanSerialNumber = "";
            // Loan types and the Accounting instance are created before the try block, so an
            // exception raised here propagates to the caller instead of reaching the catch below.
            List<LoanTypes> mloanTypes = new LoanTypes().GetRecords(mDAL, null, null, null);
            Accounting mAccounting = new Accounting(mDAL, _saccoSettings, mDAL.GetServerDateTime<ServerDateTime>(), _AllFinPeriods,progress);

            try
            {
                string strPeriodCode = _saccoSettings.LatestPeriodCode;
                var shortDate = mDAL.GetServerDateTime<ServerDateTime>().DateInMySQLFormat;
                var longDate = mDAL.GetServerDateTime<ServerDateTime>().DateInUserFormat;
                var ServerTime = mDAL.GetServerDateTime<ServerDateTime>().TimeInMySQLFormat;
                var strPeriodName = PeriodManager.GetMonthNameFromID(mDAL, strPeriodCode, _saccoSettings.LatestDB);

                throw new LantaBexException("Ensure Charge Interest is Called First");
            }
            catch(Exception ex)
            {
                // Handles any exception from the try block. An open transaction on the shared DAL
                // is rolled back first so its uncommitted work is undone. The message then goes to
                // the progress sink when one was given, and to the DB error log with an 'AUTO REC
                // LOAN ERROR FOR' prefix.
                if (mDAL.GetTransaction() != null)
                {
                    mDAL.RollBackTrans();
                }
                if(progress != null)
                {
                    progress.ShowProgressMessage(ex.Message);
                }
                 
                QuickLogger.LogToDefaultLogfFile(mDAL.DBErrorLogFile,"AUTO REC LOAN ERROR FOR " + ex.Message);
            }
        }


        public void AutoRecoverDefaultedLoans()
        {
        }
        public void SendSMSReminderOnAutoLoanDueDate()
        {

        }

        /// <summary>
        /// GetLoanRepayAmount
        /// </summary>
        /// <param name="strLoanSerialNumber"></param>
        /// <param name="strIssueDateInUser"></param>
        /// <param name="dblCurrRepayFromInService"></param>
        /// <returns></returns>
        public decimal GetLoanRepayAmountEx(string strLoanSerialNumber, string strIssueDateInUser,
                                            decimal dblCurrRepayFromInService)
        {
            //0.Check For Any Changes in the loan amount for time interval greater than the loan repay date
            var strSQL = "SELECT Advice FROM Main.LoansAdvise WHERE LoanSerialNumber='" +
                         strLoanSerialNumber.ReplaceChars() + "' AND " +
                         "(TO_DAYS(AdvicedDate)>=TO_DAYS('" + strIssueDateInUser.ConvertUserDateToMySQL() + "'))";

            // Looks in Main.LoansAdvise for an advice on this loan dated on or after the issue
            // date, comparing whole days through TO_DAYS after converting the user-format date to
            // MySQL format.
            var strAdvisedAmount = mDAL.GetTableCellValue(strSQL);
            // An advice that Utils.IsPositiveDecimal accepts overrides the in-service repayment,
            // e.g. an advice of '4500' returns 4500m. Otherwise, as when no advice row exists,
            // dblCurrRepayFromInService is returned.
            if (Utils.IsPositiveDecimal(strAdvisedAmount))
            {
                return Convert.ToDecimal(strAdvisedAmount);
            }
            else
            {
                return dblCurrRepayFromInService;
            }
        }

        /// <summary>
        /// Searches the LoanAppraisals table of every financial-year database for the loan and
        /// returns its LoanDate as dd/mm/yyyy text. When no date comes back, it returns
        /// strIssueDateInUser unchanged.
        /// </summary>
        public string GetLoanApplicationDate(string strLoanSerialNumber, string strIssueDateInUser)
        {
            var strSQL = "";

            // Distinct() keeps one SELECT per database even when several periods share a DBName.
            // With databases A and B the query becomes 'SELECT ... FROM A.LoanAppraisals ... UNION
            // ALL SELECT ... FROM B.LoanAppraisals ...'.
            foreach (string FinancialYearDB in _AllFinPeriods.Select(y => y.DBName).Distinct().ToList())
            {
                string strCurrSQL =
                    "SELECT CAST(DATE_FORMAT(A.LoanDate, '%d/%m/%Y') AS CHAR) AS LoanDate " +
                    "FROM " + FinancialYearDB + ".LoanAppraisals A " +
                    "WHERE A.LoanSerialNumber='" + strLoanSerialNumber.ReplaceChars() + "'";

                // The first SELECT starts the query; each later one is appended with UNION ALL,
                // which keeps duplicate rows rather than removing them.
                if (Utils.StringIsNullOrWhiteSpace(strSQL))
                {
                    strSQL = strCurrSQL;
                }
                else
                {
                    strSQL += " UNION ALL " + strCurrSQL;
                }
            }

            // A blank result, meaning no yearly table returned a date, is replaced by the issue
            // date passed in.
            var strAdvisedAmount = mDAL.GetTableCellValue(strSQL);
            strAdvisedAmount = Utils.StringIsNullOrWhiteSpace(strAdvisedAmount) ? strIssueDateInUser : strAdvisedAmount;
            return strAdvisedAmount;
        }


        /// <summary>
        /// GetMemberLoanApplicationDetails
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="loanRefNo"></param>
        /// <param name="GuarantorResponse"></param>
        /// <returns></returns>
        public MemberLoanApplicationDetails GetMemberLoanApplicationDetails(string DBName, string loanRefNo, string GuarantorResponse = null)
        {
            MemberLoanApplicationDetails mLoanDetails = new MemberLoanApplicationDetails();

            // Both DBName and loanRefNo are required; a blank one raises LantaBexException before
            // any query runs.
            if(Utils.StringIsNullOrWhiteSpace(DBName))
            {
                throw new LantaBexException("Missing DBName parameter in GetMemberLoanApplicationDetails");
            }
            if(Utils.StringIsNullOrWhiteSpace(loanRefNo))
            {
                throw new LantaBexException("Missing loanRefNo parameter in GetMemberLoanApplicationDetails");
            }
            mLoanDetails.DBName = DBName;
            mLoanDetails.LoanRefNo = loanRefNo;
            // SingleOrDefault yields null when no application matches and throws if more than one
            // does. The null case is rejected below with a plain Exception, after the nominee
            // setting and documents have already been read.
            mLoanDetails.memberLoanApplication = new MemberLoanApplication().GetRecords(mDAL, DBName: DBName, loanRefNo: loanRefNo).SingleOrDefault();

            // The NormineeRequiredOnMemLnApplication parameter defaults to 'N', so nominee
            // approval is flagged only when it equals 'Y', in any letter case.
            mLoanDetails.NormineeApprovalRequired = Utils.EqualsIgnoreCase(new DBDataHelper(mDAL, _saccoSettings).GetParamAsString("NormineeRequiredOnMemLnApplication", "N"), "Y");
            mLoanDetails.memberLoanApplicationDocs = new MemberLoanApplicationDocs().GetRecords(mDAL, DBName, loanRefNo, "");
            if (mLoanDetails.memberLoanApplication == null)
            {
                throw new Exception("Invalid Member Loan Application Record");
            }
            mLoanDetails.LoanType = new LoanTypes().GetRecords(mDAL, mLoanDetails.memberLoanApplication.LoanTypeCode).SingleOrDefault();
            // GuarantorResponse is forwarded as a filter on guarantor records; GetLoanDetails
            // passes null here.
            mLoanDetails.memberLoanApplicationGuarantor = new MemberLoanApplicationGuarantor().GetRecords(mDAL, DBName, loanRefNo,guarantorResponse: GuarantorResponse);
            mLoanDetails.memberLoanApplicationOffset = new MemberLoanApplicationOffset().GetRecords(mDAL, DBName, loanRefNo);
            mLoanDetails.memberLoanApplicationWitness = new MemberLoanApplicationWitnesses().GetRecords(mDAL, DBName, loanRefNo);
            mLoanDetails.saccoMember = new SaccoMember().GetRecords(mDAL, mLoanDetails.memberLoanApplication.MemberNo).SingleOrDefault();
            // Balances are fetched by member number with the same arguments GetLoanDetails uses,
            // so both views build the member's summary the same way.
            mLoanDetails.memberBalancesSummary = new DBDataHelper(mDAL, _saccoSettings).GetMemberBalancesSummary("memberno", null, mLoanDetails.memberLoanApplication.MemberNo, "F", false, false, true);

            int counter = 0;
            // The member's salary account, when it resolves under the sacco's ClassCode, is added
            // before the bank and cash accounts, so it comes first in CreditAccounts.
            Account CreditSalaryAcc = new Account().GetAccount(mDAL, mLoanDetails.saccoMember.SalaryAccount, _saccoSettings.ClassCode);
            if (CreditSalaryAcc != null)
            {
                mLoanDetails.CreditAccounts.Add(CreditSalaryAcc);
            }

            var bankAccs = new DBDataHelper(mDAL, _saccoSettings).GetBankAndCashAccounts();
            counter = 0;
            if (bankAccs != null)
            {
                // Copies every bank and cash account in its original order; a null list adds
                // nothing.
                for (; counter < bankAccs.Count;)
                {
                    mLoanDetails.CreditAccounts.Add(bankAccs[counter]);
                    counter++;
                }
            }


            var appLoanSecurities = new MemberLoanApplicationFXDSecurity().GetRecords(mDAL, DBName, loanRefNo);

            //=================================get loans to be recovered========================================
            List<MemberBalance> matchLoan = new List<MemberBalance>();
            // FXDBalances joins two sets: share-type 'S' balances whose BalCode is among the
            // GetFXDMPASchemeCodes codes, and balances whose AccountType is fixed deposit with an
            // amount above zero.
            mLoanDetails.FXDBalances = new List<MemberBalance>();
            var FxdMPASchemeCodes = new DBDataHelper(mDAL, _saccoSettings).GetFXDMPASchemeCodes();
            // 4th Dec - Patch to add FD,
            matchLoan = mLoanDetails.memberBalancesSummary.MemberBals.Where(bType => Utils.EqualsIgnoreCase(bType.BalType, "S") && FxdMPASchemeCodes.Any(y => Utils.EqualsIgnoreCase(y, bType.BalCode))).ToList();
            List<MemberBalance> fdBalances = mLoanDetails.memberBalancesSummary.MemberBals.Where(bType => Utils.EqualsIgnoreCase(bType.AccountType, Utils.ACC_TYPE_FIXED_DEPOSITS_ACCOUNTS) && bType.BalAmount > decimal.Zero).ToList();
            mLoanDetails.FXDBalances.AddRange(matchLoan);
            mLoanDetails.FXDBalances.AddRange(fdBalances);

            // Records how much of each balance the application pledges. An 'F' balance matches a
            // security by FXDAccountNo and an 'S' balance by SchemeCode, and its TransAmount
            // becomes that security's AmountToUse. Unmatched balances keep their TransAmount, and
            // when two securities match one balance the later one wins.
            foreach (MemberLoanApplicationFXDSecurity currSecurity in appLoanSecurities)
            {
                foreach (MemberBalance currAccBal in mLoanDetails.FXDBalances)
                {
                    if (Utils.EqualsIgnoreCase(currSecurity.FXDAccountNo, currAccBal.BalCode) && Utils.EqualsIgnoreCase(currAccBal.BalType, "F"))
                    {
                        currAccBal.TransAmount = currSecurity.AmountToUse;
                    }
                    else if (Utils.EqualsIgnoreCase(currSecurity.SchemeCode, currAccBal.BalCode) && Utils.EqualsIgnoreCase(currAccBal.BalType, "S"))
                    {
                        currAccBal.TransAmount = currSecurity.AmountToUse;
                    }
                }
            }

            return mLoanDetails;
        }


        /// <summary>
        /// Gets the loan details.
        /// </summary>
        /// <param name="dBName">Name of the DB.</param>
        /// <param name="loanSerialNumber">The loan serial number.</param>
        /// <returns>LoanDetails.</returns>
        /// <exception cref="System.Exception"></exception>
        /// <exception cref="LantaBexException">Loan Not Found</exception>
        public LoanDetails GetLoanDetails(string dBName, string loanSerialNumber)
        {
            LoanDetails mLoanDetails = new LoanDetails();
            // Guards run in order: DBName, serial number, then the sacco ClassCode. Each failure
            // throws a plain Exception naming the bad input.
            if (Utils.StringIsNullOrWhiteSpace(dBName))
            {
                throw new Exception("LoanDetails: Invalid DBName");
            }
            if (Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
            {
                throw new Exception("LoanDetails: Invalid LoanSerialNumber");
            }
            if (Utils.StringIsNullOrWhiteSpace(_saccoSettings.ClassCode))
            {
                throw new Exception("LoanDetails: Invalid ClassCode");
            }
            // The appraisal anchors everything else. Without it, 'Loan Not Found' is thrown and
            // nothing more is loaded, and its MemberNumber drives the balance and member lookups
            // below.
            mLoanDetails.mLoanAppraisals = new LoanAppraisals().GetRecords(mDAL, dBName, loanSerialNumber).SingleOrDefault();

            if (mLoanDetails.mLoanAppraisals == null)
                throw new LantaBexException("Loan Not Found");

            mLoanDetails.DBName = dBName;
            mLoanDetails.LoanSerialNumber = loanSerialNumber;
            // Each related table is read from the same yearly database with the same serial
            // number. Single records use SingleOrDefault and stay null when absent.
            mLoanDetails.mAppraisalDeductions = new AppraisalDeductions().GetRecords(mDAL, dBName, loanSerialNumber);
            mLoanDetails.mAppraisalEarnings = new AppraisalEarnings().GetRecords(mDAL, dBName, loanSerialNumber);
            mLoanDetails.mAppraisalGuarantors = new AppraisalGuarantors().GetRecords(mDAL, dBName, loanSerialNumber);
            mLoanDetails.mAppraisalOtherLoans = new AppraisalOtherLoans().GetRecords(mDAL, dBName, loanSerialNumber);
            mLoanDetails.mAutoLnDistribution = new AutoLnDistribution().GetRecords(mDAL, dBName, loanSerialNumber);
            mLoanDetails.mLoanOffsetDetails = new LoanOffsetDetails().GetLoanOffsetDetails(mDAL, dBName, loanSerialNumber);
            mLoanDetails.mAppraisalParameters = new AppraisalParameters().GetRecords(mDAL, dBName, loanSerialNumber).SingleOrDefault();
            mLoanDetails.mAppraisalReport = new AppraisalReport().GetRecords(mDAL, dBName, loanSerialNumber).SingleOrDefault();
            mLoanDetails.mApprovedLoans = new ApprovedLoans().GetRecords(mDAL, dBName, loanSerialNumber).SingleOrDefault();
            mLoanDetails.mPostedLoans = new PostedLoans().GetRecords(mDAL, dBName, loanSerialNumber).SingleOrDefault();

            // Committee approvals are loaded on their own. Any exception here is caught and
            // ignored, so the remaining details still load and are returned.
            try
            {
                mLoanDetails.mLoanCommitteeApproval = new LoanCommitteeApproval().GetRecords(mDAL, dBName, loanSerialNumber);
            }
            catch (Exception)
            {
                
            }
            
            mLoanDetails.memberBalancesSummary = new DBDataHelper(mDAL, _saccoSettings).GetMemberBalancesSummary("memberno", null, mLoanDetails.mLoanAppraisals.MemberNumber, "F", false, false, true);
            mLoanDetails.saccoMember = new SaccoMember().GetRecords(mDAL, mLoanDetails.mLoanAppraisals.MemberNumber).SingleOrDefault();
            // The first character of the serial number is passed as the second filter of
            // LoanTypes.GetRecords, e.g. a serial starting 'E' looks up 'E'. The blank check above
            // ensures the serial has at least one character.
            mLoanDetails.mLoanType = new LoanTypes().GetRecords(mDAL, null, mLoanDetails.LoanSerialNumber.Substring(0, 1)).SingleOrDefault();

            // Loans that began as online applications also carry the full application view, read
            // from the same database without a guarantor-response filter.
            if(!Utils.StringIsNullOrWhiteSpace(mLoanDetails.mLoanAppraisals.OnlineApplicationNo))
            {
                mLoanDetails.memberLoanApplicationDetails = this.GetMemberLoanApplicationDetails(dBName, mLoanDetails.mLoanAppraisals.OnlineApplicationNo, null);
            }

            return mLoanDetails;
        }
        /// <summary>
        /// Calculates the member qualifing loan amount for portal calculator.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <param name="strLoanTypeCode">The string loan type code.</param>
        /// <param name="RequestedAmount">The requested amount.</param>
        /// <param name="Salary">The salary.</param>
        /// <param name="RepaymentPeriod">The repayment period.</param>
        /// <param name="UsePPMethodForZalledor"></param>
        /// <returns></returns>
        /// <exception cref="LantaBexException">
        /// Loan Type not found
        /// or
        /// Maximum Repayment Period is  + LoanMaxDuration
        /// or
        /// Maximum Loan Amount is  + LoanMaxAmount
        /// or
        /// Invalid Loan Amount
        /// or
        /// Invalid Repayment Period
        /// or
        /// Invalid Salary Amount
        /// </exception>
        public dynamic CalculateMemberQualifingLoanAmountForPortalCalculator(SaccoMember member, string strLoanTypeCode, decimal RequestedAmount, decimal Salary, int RepaymentPeriod, bool UsePPMethodForZalledor = false)
        {
            // The result is an ExpandoObject with Reasons (one newline-ended line per limit
            // applied) and RecommenedAmount (the capped amount). It also carries RepaymentAmount,
            // the rounded installment, which is zero when nothing is recommended.
            string Reasons = "";
            dynamic returnValue = new System.Dynamic.ExpandoObject();
            // An unknown loan type code throws before any policy check.
            LoanTypes mLoanType = new LoanTypes().GetRecords(mDAL, strLoanTypeCode, "", "").SingleOrDefault();
            if (mLoanType == null)
                throw new LantaBexException("Loan Type not found");

            //General policy Checks
            if (RepaymentPeriod > mLoanType.LoanMaxDuration)
                throw new LantaBexException("Maximum Repayment Period is " + mLoanType.LoanMaxDuration);

            if (RequestedAmount > mLoanType.LoanMaxAmount)
                throw new LantaBexException("Maximum Loan Amount is " + mLoanType.LoanMaxAmount);

            // The maximum checks run first, so a period above LoanMaxDuration is reported that way
            // even when the amount is also invalid. Zero or negative amounts and periods are
            // rejected only after those checks.
            if (RequestedAmount <= decimal.Zero)
                throw new LantaBexException("Invalid Loan Amount");

            if (RepaymentPeriod <= 0)
                throw new LantaBexException("Invalid Repayment Period");

            string strSchemeUsed = mLoanType.SchemeUsed;
            decimal currBalAmount = 0;
            decimal currLoanBal = 0;
            decimal currEligibleAmount = 0;
            decimal currSalEligibleAmt = 0;
            // Multiplier applied to the scheme balance to get share eligibility.
            int chargePercentage = mLoanType.LoanNumOfTimesShares;
            decimal currFinalEligibleAmount = decimal.Zero;
            decimal calculatedRepayment = decimal.Zero;
            // Starts at the requested amount and is only ever lowered, by the share limit and then
            // the salary limit.
            decimal currFinalEligibleAmt = RequestedAmount;

            //get the status of amortized
            bool bolIsAmortized = mLoanType.IsAmortized;
            // With the Zalledor flag set, every loan type is treated as amortized, which selects
            // the amortized salary-limit formula below.
            if (Utils.bolIsSaccoZalledor)
            {
                bolIsAmortized = true;
            }

            MemberPortalSettings portalSettings = GlobalVariables.memberPortalSettings;

            // Share eligibility applies only when the loan type names a scheme. Example: a scheme
            // balance of 100,000 times a multiplier of 3 gives 300,000. Existing 'L' loans of
            // 120,000 on that scheme leave 180,000, so a request of 250,000 is cut to 180,000.
            if (!Utils.StringIsNullOrWhiteSpace(strSchemeUsed))
            {
                currBalAmount = new DBDataHelper(mDAL, _saccoSettings).GetMemberBOSASchemeBalance(strSchemeUsed, null, null, member);
                currEligibleAmount = (currBalAmount * chargePercentage);

                if (currEligibleAmount < decimal.Zero)
                {
                    currEligibleAmount = decimal.Zero;
                }

                //Get Member Deposits
                MemberManager mMemberManager = new MemberManager(mDAL, _saccoSettings, _serverDateTime);
                // Unlike the application and loan detail views, this summary is fetched by
                // employer code and payroll number rather than member number.
                MemberBalancesSummary memberAccountSummary = new DBDataHelper(mDAL, _saccoSettings).GetMemberBalancesSummary("payrollno", member.EmployerCode, member.PayrollNo, "Y", false, true, true);

                //remove interests
                if (portalSettings.LoansAndInterestAreCombinedInSystem)
                {
                    memberAccountSummary.MemberBals = memberAccountSummary.MemberBals.Where(bType => bType.BalType.ToUpper() != "I".ToUpper()).ToList();
                }
                //ignore all FDs
                if (portalSettings.ShowFOSADetails == false)
                {
                    memberAccountSummary.MemberBals = memberAccountSummary.MemberBals.Where(bType => bType.BalType.ToUpper() != "F".ToUpper()).ToList();
                }


                // With the Zalledor flag set, loans with BalCode Z, D, O or Q don't count against
                // share eligibility; otherwise every 'L' balance on the scheme does.
                if (Utils.bolIsSaccoZalledor)
                {
                    currLoanBal = memberAccountSummary.MemberBals
                    .Where(balItem =>
                        Utils.EqualsIgnoreCase(balItem.BalType, "L")
                        && Utils.EqualsIgnoreCase(balItem.SchemeUsed, strSchemeUsed)
                        && (!Utils.EqualsIgnoreCase(balItem.BalCode, "Z")
                        && !Utils.EqualsIgnoreCase(balItem.BalCode, "D")
                        && !Utils.EqualsIgnoreCase(balItem.BalCode, "O")
                        && !Utils.EqualsIgnoreCase(balItem.BalCode, "Q")))
                    .Sum(pItem => pItem.BalAmount);
                }
                else
                {
                    currLoanBal = memberAccountSummary.MemberBals
                        .Where(balItem => Utils.EqualsIgnoreCase(balItem.BalType, "L") && Utils.EqualsIgnoreCase(balItem.SchemeUsed, strSchemeUsed))
                    .Sum(pItem => pItem.BalAmount);
                }


                currFinalEligibleAmount = currEligibleAmount - currLoanBal;

                // Clamped at zero, so loans exceeding the multiplied balance give zero eligibility
                // rather than a negative cap.
                if (currFinalEligibleAmount < decimal.Zero)
                {
                    currFinalEligibleAmount = decimal.Zero;
                }

                if (RequestedAmount > currFinalEligibleAmount)
                {
                    Reasons += "Requested amount exceed deposits " + Utils.FormatPesa(currBalAmount) + " multiplied by " + chargePercentage.ToString() + " = " + Utils.FormatPesa(currEligibleAmount) + " Less Existing Loans of " + Utils.FormatPesa(currLoanBal) + ". Shares Eligibility is " + Utils.FormatPesa(currFinalEligibleAmount) + " \n";
                    currFinalEligibleAmt = currFinalEligibleAmount;
                }
                else
                {
                    Reasons += "Shares Eligibility is " + Utils.FormatPesa(currFinalEligibleAmount) + " \n";
                }
            }

            // The salary limit applies only when the portal setting doesn't switch off salary
            // computations and the loan type's UsesSalary is 'Y'. A negative salary throws, while
            // zero is allowed and yields a zero limit.
            if (portalSettings.LoanCalcNoSalaryComputations == false && Utils.EqualsIgnoreCase(mLoanType.UsesSalary, "Y"))  //Eligibility on Salary Only if Loan uses Salary
            {
                if (Salary < decimal.Zero)
                {
                    throw new LantaBexException("Invalid Salary Amount");
                }

                // Policy parameter '4' is read as a percentage of salary. If it isn't accepted as
                // a positive decimal, the percentage stays 0, making the salary limit, and so the
                // recommendation, zero.
                string strMultipleBySalary = mDAL.GetTableCellValue("SELECT ParamValue from Main.LoanPolicyParameters where ParamCode ='4'");
                decimal AllowedSalUsage = 0;
                if (Utils.IsPositiveDecimal(strMultipleBySalary))
                {
                    AllowedSalUsage = Convert.ToDecimal(strMultipleBySalary);
                }

                // Example: a salary of 50,000 with parameter 40 gives 20,000 available per period.
                decimal EligibleSalary = Salary * (AllowedSalUsage / 100);
                decimal EligibleSalaryForDeduction = currFinalEligibleAmt * (Convert.ToDecimal(AllowedSalUsage) / 100);
                decimal currSalaryLimit = 0;

                // this section gives salary elibility
                if (bolIsAmortized)
                {
                    currSalaryLimit = GetAmortizedLoanPrincipal(EligibleSalary, mLoanType.Percentage, RepaymentPeriod);
                }
                else
                {
                    // Divides the available salary by the per-period principal share plus the flat
                    // rate. Example: 20,000 over 10 periods at 1 percent gives 20,000 / (0.1 +
                    // 0.01) = 181,818.18.
                    currSalaryLimit = EligibleSalary / (Convert.ToDecimal(1m / RepaymentPeriod) + (mLoanType.Percentage / 100));
                }

                if (currSalaryLimit < decimal.Zero)
                {
                    currSalaryLimit = decimal.Zero;
                }

                // Keeps the smaller of the share-capped amount and the salary limit. The reason
                // line reports the salary limit itself even when it isn't the binding one.
                if (currFinalEligibleAmt > currSalaryLimit)
                {
                    currFinalEligibleAmt = currSalaryLimit;
                    //Check if the loan meets the Eligibility Requirement
                }

                currSalEligibleAmt = currSalaryLimit;
                Reasons += "Salary Eligibility is " + Utils.FormatPesa(currSalEligibleAmt) + " \n";
            }
            if (currFinalEligibleAmt < decimal.Zero)
            {
                currFinalEligibleAmt = decimal.Zero;
            }

            // No repayment is priced for a zero recommendation, so RepaymentAmount stays 0.
            if (currFinalEligibleAmt > decimal.Zero)
            {
                // For 'No', the percentage of the whole amount is added to every installment.
                // Example: 180,000 over 12 periods at 1 percent is 15,000 principal plus 1,800
                // interest = 16,800.
                if (Utils.EqualsIgnoreCase(mLoanType.LoanReducingBalance, "No"))
                {
                    decimal currIntCalc = (currFinalEligibleAmt * (mLoanType.Percentage / 100));
                    if (Utils.bolIsSaccoZalledor)
                    {
                        currIntCalc = currIntCalc / RepaymentPeriod;
                    }
                    if (Utils.bolIsSaccoZalledor)
                    {
                        // With the Zalledor flag set, pricing is handed to
                        // CalculateLoanRepaymentAmountForPortalCalculator for the capped amount,
                        // with UsePPMethodForZalledor passed through.
                        calculatedRepayment = CalculateLoanRepaymentAmountForPortalCalculator(member, mLoanType.LoanTypeCode, currFinalEligibleAmt, Salary, RepaymentPeriod, UsePPMethodForZalledor);
                    }
                    else
                    {
                        calculatedRepayment = (currFinalEligibleAmt / RepaymentPeriod) + currIntCalc;
                    }
                }
                else
                {
                    if (Utils.bolIsSaccoZalledor)
                    {
                        calculatedRepayment = CalculateLoanRepaymentAmountForPortalCalculator(member, mLoanType.LoanTypeCode, currFinalEligibleAmt, Salary, RepaymentPeriod, UsePPMethodForZalledor);
                    }
                    else if (bolIsAmortized)
                    {
                        // Amortized reducing-balance loans use GetAmortizedLoanMonthlyRepayment;
                        // non-amortized ones use the same flat formula as the 'No' case.
                        calculatedRepayment = GetAmortizedLoanMonthlyRepayment(currFinalEligibleAmt, mLoanType.Percentage, RepaymentPeriod);
                    }
                    else
                    {
                        decimal currIntCalc = (currFinalEligibleAmt * (mLoanType.Percentage / 100));
                        calculatedRepayment = (currFinalEligibleAmt / RepaymentPeriod) + currIntCalc;
                    }

                }


                // Rounded to whole units with Math.Round's default to-even rule, so 16,800.5
                // becomes 16,800 and 16,801.5 becomes 16,802.
                calculatedRepayment = Math.Round(calculatedRepayment, 0);

            }

            returnValue.Reasons = Reasons;
            returnValue.RecommenedAmount = currFinalEligibleAmt;
            returnValue.RepaymentAmount = calculatedRepayment;
            return returnValue;
        }
    }
}
