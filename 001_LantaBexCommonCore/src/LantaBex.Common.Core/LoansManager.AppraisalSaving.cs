/*
 * Saves a loan appraisal and every record tied to it under one loan serial number. It first checks
 * the loanee, the target database and any linked online application. It then writes the appraisal
 * header, earnings, deductions, offsets, guarantors with their share commitments, the appraisal
 * report, a parameters snapshot and the loanee's other loans with a balance. When an existing
 * serial is passed for editing, the rows keyed to it are deleted first so the saves recreate them.
 * A new serial comes from GenerateLoanSerialNumber, which reads the LoanFormNumber counter and
 * needs an open transaction on mDAL. SaveLoanAppraisal then bumps that counter, sends SMS notices
 * and writes an audit entry.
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
        /// Returns the serial number the appraisal was saved under, either EditLoanNo or a newly
        /// generated one. Some checks run after rows have already been saved through mDAL: the
        /// online application status, the offsets total and guarantor existence. So the order of
        /// checks and writes matters whenever steps are moved. A new serial can only be generated
        /// inside a transaction on mDAL, so callers creating a new appraisal must open one first.
        /// </summary>
        public string SaveLoanAppraisal(SaccoMember Loanee, LoanTypes Loan, List<AppraisalEarnings> Earnings, List<AppraisalDeductions> Deductions, List<AppraisalGuarantors> Guarantors, List<AutoLnDistribution> Offsets, decimal RequestedAmount, string CreditAccount, int RequestedRepaymentPeriod, AppraisalReport AppraisalRpt, string AppraisalUser, string LoanPurpose, string LoanDate, string EditDB, string EditLoanNo, string EditMemberLoanApplicationNo, string BranchCode, string SasraSubSector2Code, bool IsPrestaLoan)
        {
            // The loanee must exist and have a member number, and a withdrawn or deceased member
            // cannot be appraised. Each failure throws before anything is read or written.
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
            // Editing an existing loan requires the database that holds it. For a new loan a blank
            // EditDB falls back to the latest database on the next line.
            if (Utils.StringIsNullOrWhiteSpace(EditDB) && !Utils.StringIsNullOrWhiteSpace(EditLoanNo))
            {
                throw new LantaBexException("Edit DB is missing");
            }
            EditDB = Utils.StringIsNullOrWhiteSpace(EditDB) ? _saccoSettings.LatestDB : EditDB;
            // IsExistingDatabase matches the name case-insensitively against the server's database
            // list, so an unknown database name stops here before any delete or insert.
            if (!IsExistingDatabase(EditDB))
            {
                throw new LantaBexException("Invalid Edit DB");
            }
            if (AppraisalRpt == null)
            {
                throw new LantaBexException("'AppraisalRpt' Object cannot be null");
            }
            // The header object is created early so the online application fields can be set on it
            // before the remaining fields.
            LoanAppraisals Appraisal = new LoanAppraisals();
            if (Utils.StringIsNullOrWhiteSpace(CreditAccount))
            {
                throw new LantaBexException("'SaveLoanAppraisal', Credit Account is missing");
            }
            // The credit account may not resolve, giving null; it is only read later with ?. when
            // sending SMS.
            MemberAccount creditAccountSL = new MemberAccount(_saccoSettings).GetRecords(mDAL, CreditAccount).SingleOrDefault();
            // On the edit path a loan already found in LoansInService is refused, so only
            // appraisals that are not yet in service can be rebuilt.
            if (!Utils.StringIsNullOrWhiteSpace(EditLoanNo))
            {
                LoansInService loans = new LoansInService().GetRecords(mDAL, EditLoanNo).SingleOrDefault();
                if (loans != null)
                {
                    throw new LantaBexException("Loan is already in service");
                }
                if (Utils.StringIsNullOrWhiteSpace(EditDB))
                {
                    throw new LantaBexException("EditDB is missing");
                }
                GetLoanDetails(EditDB, EditLoanNo);
                // Every row keyed to this serial is removed, both from the appraisal tables in
                // EditDB and from the shared tables in Main. The saves below then recreate the
                // appraisal from the passed lists instead of adding to the old rows. The
                // LoanAppraisals header goes after its child tables, and FosaGuarantors is matched
                // on its LoanSerial column.
                mDAL.ExecuteQuery("DELETE FROM Main.TopUpLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".OtherLoanSecurities WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".AutoLnDistribution WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".AppraisalEarnings WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".AppraisalDeductions WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".AppraisalOtherLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".AppraisalParameters WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".AppraisalGuarantors WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".AppraisalReport WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM Main.CommittedMembersShares WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM Main.CollateralFixedDeposits WHERE LoanSerialNumber = '" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".LoanAppraisals WHERE LoanSerialNumber='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
                mDAL.ExecuteQuery("DELETE FROM Main.FosaGuarantors WHERE LoanSerial='" + Utils.ReplaceChars(EditLoanNo) + "'", "SaveLoanAppraisal");
            }
            MemberLoanApplicationDetails memberLoanApplicationDetails = null;
            // A linked online application must be found in EditDB and carry a LoanRefNo; otherwise
            // the appraisal stops before the header is saved.
            if (!Utils.StringIsNullOrWhiteSpace(EditMemberLoanApplicationNo))
            {
                memberLoanApplicationDetails = GetMemberLoanApplicationDetails(EditDB, EditMemberLoanApplicationNo, null);
                if (memberLoanApplicationDetails == null)
                {
                    throw new LantaBexException("Member Loan Application not found. Please transfer the Application to the current year or contact admin");
                }
                if (Utils.StringIsNullOrWhiteSpace(memberLoanApplicationDetails.memberLoanApplication.LoanRefNo))
                {
                    throw new LantaBexException("Member Loan Application not found. Please transfer the Application to the current year or contact admin");
                }
                Appraisal.OnlineApplicationNo = EditMemberLoanApplicationNo;
                Appraisal.OnlineApplicationDBName = EditDB;
                if (memberLoanApplicationDetails != null)
                {
                    // When the HR approval parameter is on, ManagerApprovalStatus must equal
                    // "Accepted" in any case. Both a blank status and any other value throw.
                    if (new Parameters().HRApprovalRequiredBeforePostingLoan(mDAL))
                    {
                        if (Utils.StringIsNullOrWhiteSpace(memberLoanApplicationDetails.memberLoanApplication.ManagerApprovalStatus))
                        {
                            throw new LantaBexException("Loan must be approved by manager before appraisal");
                        }
                        if (!Utils.EqualsIgnoreCase(memberLoanApplicationDetails.memberLoanApplication.ManagerApprovalStatus, "Accepted"))
                        {
                            throw new LantaBexException("Loan must be approved by manager before appraisal");
                        }
                    }
                    // A ProcessStatus of "UserCancelled", in any case, means the member withdrew
                    // the application.
                    if (Utils.EqualsIgnoreCase(memberLoanApplicationDetails.memberLoanApplication.ProcessStatus, "UserCancelled"))
                    {
                        throw new LantaBexException("Member has cancelled this loan application");
                    }
                    // Any offset still "Pending" blocks the appraisal. Offsets with any other
                    // status, such as approved or rejected, pass.
                    if (memberLoanApplicationDetails.memberLoanApplicationOffset != null)
                    {
                        foreach (MemberLoanApplicationOffset offset in memberLoanApplicationDetails.memberLoanApplicationOffset)
                        {
                            if (Utils.EqualsIgnoreCase(offset.ApprovalStatus, "Pending"))
                            {
                                throw new LantaBexException("All offsets must be approved before appraising online loan");
                            }
                        }
                    }
                    // Each guarantor must have answered; a single "Pending" response blocks the
                    // whole appraisal.
                    if (memberLoanApplicationDetails.memberLoanApplicationGuarantor != null)
                    {
                        foreach (MemberLoanApplicationGuarantor guarantor in memberLoanApplicationDetails.memberLoanApplicationGuarantor)
                        {
                            if (Utils.EqualsIgnoreCase(guarantor.GuarantorResponse, "Pending"))
                            {
                                throw new LantaBexException("All Guarantors Must approve/reject guarantorship prior to loan appraisal");
                            }
                        }
                    }
                    // When nominee approval is required, the manager status must also be
                    // "Accepted", whether or not the HR parameter is set.
                    if (memberLoanApplicationDetails.NormineeApprovalRequired && !Utils.EqualsIgnoreCase(memberLoanApplicationDetails.memberLoanApplication.ManagerApprovalStatus, "Accepted"))
                    {
                        throw new LantaBexException("Loan must be approved by Unit Head before processing");
                    }
                }
            }
            int i = 0;
            string LoanSerialNumber = string.Empty;
            // Editing keeps the loan's existing serial; a new appraisal gets one built from the
            // LoanFormNumber counter in EditDB.
            if (!Utils.StringIsNullOrWhiteSpace(EditLoanNo))
            {
                LoanSerialNumber = EditLoanNo;
            }
            else
            {
                LoanSerialNumber = GenerateLoanSerialNumber(EditDB, _saccoSettings.LatestPeriodCode, Loan.LoanSerialIdentifier);
            }
            // LoanDate must parse in the configured user format and must not be later than the
            // current date. It is then stored in MySQL format.
            if (!Utils.IsValidUserDate(LoanDate, _saccoSettings.DateFormat))
            {
                throw new LantaBexException("Invalid Loan Date '" + LoanDate + "'");
            }
            if (Utils.IsFutureDate(_saccoSettings.DefaultCurrDateInUserFormat, LoanDate, _saccoSettings.DateFormat))
            {
                throw new LantaBexException("Invalid Loan Date  '" + LoanDate + "' (Future)");
            }
            string LoanDate_ = Utils.ConvertUserDateToMySQL(LoanDate);
            // A blank VerifyDate is set to an empty string so the conversion below gets a non-null
            // input.
            if (Utils.StringIsNullOrWhiteSpace(Appraisal.VerifyDate))
            {
                Appraisal.VerifyDate = "";
            }
            String VerifyDate = Utils.ConvertUserDateToMySQL(Appraisal.VerifyDate);
            Appraisal.SubSector2Code = SasraSubSector2Code;
            Appraisal.Age = Loanee.Age;
            // The header starts in an appraised but unverified, unapproved and unposted state. The
            // user fields are blank, the Y/N flags are "N" and the amounts are zero. Only the
            // loanee, loan type, request and report values are filled from the inputs.
            Appraisal.AppraisalPeriod = _saccoSettings.LatestPeriodCode;
            Appraisal.AppraiseUser = AppraisalUser;
            Appraisal.ApproveUser = "";
            Appraisal.BankInstallment = 0;
            Appraisal.ClassCode = "BOSA";
            Appraisal.CommittedShares = 0;
            Appraisal.CreditAccount = CreditAccount;
            Appraisal.EditedAfterHR = "N";
            Appraisal.FormularAdjusted = "N";
            Appraisal.HRApproved = "N";
            Appraisal.HRRepayAmt = 0;
            Appraisal.InsuranceFactor = "0";
            Appraisal.IntAdjusted = "N";
            Appraisal.IntTypeAdjusted = "N";
            Appraisal.LnIntrust = "N";
            Appraisal.LoanCycle = "1";
            Appraisal.LoanDate = LoanDate_;
            Appraisal.LoanSerialNumber = LoanSerialNumber;
            Appraisal.LoanStatus = "Appraised";
            Appraisal.LoanType = Loan.LoanSerialIdentifier;
            Appraisal.MemberNumber = Loanee.MemberNo;
            Appraisal.PayEFT = "N";
            Appraisal.PaymentMode = "003";
            Appraisal.PostUser = "";
            Appraisal.PurposeForLoan = LoanPurpose;
            Appraisal.RepayFormular = "0";
            Appraisal.RequestedAmount = RequestedAmount;
            Appraisal.RequestedRepayAmt = 0;
            // The share total and the violation reasons come from the appraisal report built by
            // the caller.
            Appraisal.TotalOwnShares = AppraisalRpt.TotalShares;
            Appraisal.UpFrontCharges = 0;
            Appraisal.Verified = "N";
            Appraisal.VerifyDate = VerifyDate;
            Appraisal.VerifyUser = "";
            Appraisal.ViolationReason = AppraisalRpt.Reasons;
            Appraisal.VoucherNo = "";
            Appraisal.BranchCode = BranchCode;
            // The header is inserted before the child rows and before the online application is
            // updated.
            Appraisal.SaveAsNew(mDAL, EditDB);
            // The application is marked "Appraised" with the processing user and server date. It
            // throws if it was already appraised, a check that runs after the header has been
            // saved. Its loan and manager approval dates are converted to MySQL format before
            // SaveAsEdit, the same conversion applied to the appraisal's own LoanDate.
            if (memberLoanApplicationDetails != null && !Utils.StringIsNullOrWhiteSpace(memberLoanApplicationDetails.memberLoanApplication.LoanRefNo))
            {
                if (new Parameters().HRApprovalRequiredBeforePostingLoan(mDAL))
                {
                    if (Utils.StringIsNullOrWhiteSpace(memberLoanApplicationDetails.memberLoanApplication.ManagerApprovalStatus))
                    {
                        throw new LantaBexException("Loan must be approved by manager before appraisal");
                    }
                    if (!Utils.EqualsIgnoreCase(memberLoanApplicationDetails.memberLoanApplication.ManagerApprovalStatus, "Accepted"))
                    {
                        throw new LantaBexException("Loan must be approved by manager before appraisal");
                    }
                }
                if (Utils.EqualsIgnoreCase(memberLoanApplicationDetails.memberLoanApplication.ProcessStatus, "Appraised"))
                {
                    throw new LantaBexException("Member Loan Application is already appraised");
                }
                memberLoanApplicationDetails.memberLoanApplication.ProcessedDate = _serverDateTime.DateInMySQLFormat;
                memberLoanApplicationDetails.memberLoanApplication.ProcessedBy = AppraisalUser;
                memberLoanApplicationDetails.memberLoanApplication.ProcessStatus = "Appraised";
                memberLoanApplicationDetails.memberLoanApplication.LoanDate = Utils.ConvertUserDateToMySQL(memberLoanApplicationDetails.memberLoanApplication.LoanDate);
                memberLoanApplicationDetails.memberLoanApplication.ManagerApprovalDate = Utils.ConvertUserDateToMySQL(memberLoanApplicationDetails.memberLoanApplication.ManagerApprovalDate);
                memberLoanApplicationDetails.memberLoanApplication.SaveAsEdit(mDAL, EditDB, memberLoanApplicationDetails.memberLoanApplication.LoanRefNo);
            }
            // A null earnings or deductions list is skipped. Otherwise each item is stamped with
            // the serial and inserted in list order.
            if (Earnings != null)
            {
                i = 0;
                for (; i < Earnings.Count; i++)
                {
                    Earnings[i].LoanSerialNumber = LoanSerialNumber;
                    Earnings[i].SaveAsNew(mDAL, EditDB);
                }
            }
            if (Deductions != null)
            {
                i = 0;
                for (; i < Deductions.Count; i++)
                {
                    Deductions[i].LoanSerialNumber = LoanSerialNumber;
                    Deductions[i].SaveAsNew(mDAL, EditDB);
                }
            }
            // Each offset's TransType selects where its amount is credited. "I" goes to the
            // interest account and "L" to the loan account of the loan type named by the first
            // character of OffsetInt or ClearLoanCode. For example, a code starting with "A" looks
            // up loan type "A". "S" goes to the saving scheme's account, and any other type
            // throws.
            decimal offsetsTotal = 0;
            if (Offsets != null)
            {
                i = 0;
                for (; i < Offsets.Count; i++)
                {
                    AutoLnDistribution Offset = Offsets[i];
                    string AccCr;
                    if (Utils.EqualsIgnoreCase(Offset.TransType, "I"))
                    {
                        LoanTypes loanType = new LoanTypes().GetRecords(mDAL, null, Offset.OffsetInt.Substring(0, 1), "").SingleOrDefault();
                        AccCr = new Account().GetAccount(mDAL, loanType.InterestAccount, _saccoSettings.ClassCode).AccountSysCode;
                        Offset.OtherNarration = "Interest Offset";
                    }
                    else if (Utils.EqualsIgnoreCase(Offset.TransType, "L"))
                    {
                        LoanTypes loanType = new LoanTypes().GetRecords(mDAL, null, Offset.ClearLoanCode.Substring(0, 1), "").SingleOrDefault();
                        AccCr = new Account().GetAccount(mDAL, loanType.LoanAccount, _saccoSettings.ClassCode).AccountSysCode;
                        Offset.OtherNarration = "Loan Offset";
                    }
                    else if (Utils.EqualsIgnoreCase(Offset.TransType, "S"))
                    {
                        SavingScheme scheme = new SavingScheme().GetRecords(mDAL, Offset.Scheme, false).SingleOrDefault();
                        AccCr = new Account().GetAccount(mDAL, scheme.SchemeAccount, _saccoSettings.ClassCode).AccountSysCode;
                        Offset.OtherNarration = "Shares Topup via Loan Offset";
                    }
                    else
                    {
                        throw new LantaBexException("Invalid loan offset type");
                    }
                    Offset.LoanSerialNumber = LoanSerialNumber;
                    Offset.AccCr = AccCr;
                    // Offsets are saved one by one while their AutoAmt is summed. The limit is
                    // checked only after all of them are written.
                    offsetsTotal = offsetsTotal + Offset.AutoAmt;
                    Offset.SaveAsNew(mDAL, EditDB);
                }
            }
            // The offsets may use up the whole request but not more. For example, a request of
            // 100000 with offsets of 60000 and 50000 gives 110000 and throws, while offsets
            // totalling exactly 100000 pass.
            if (offsetsTotal > RequestedAmount)
            {
                throw new LantaBexException("Total Offsets " + offsetsTotal.ToString() + " is more than requestd amount" + RequestedAmount.ToString());
            }
            // One commitment object is reused for every guarantor. Each SaveAsNew call inserts it
            // with the current guarantor's values, and the pledged amount always equals
            // SharesToCommit.
            CommittedMembersShares commitments = new CommittedMembersShares();
            if (Guarantors != null)
            {
                i = 0;
                for (; i < Guarantors.Count; i++)
                {
                    // Each guarantor needs a member number that resolves to an existing member.
                    // The check runs per guarantor, so earlier guarantors are already saved when a
                    // later one fails.
                    if (Utils.StringIsNullOrWhiteSpace(Guarantors[i].GuarantorMemberNumber))
                    {
                        throw new LantaBexException("Guarantor Member Number is missing for " + Guarantors[i].FullNames);
                    }
                    SaccoMember guarantor = new SaccoMember().GetRecords(mDAL, Guarantors[i].GuarantorMemberNumber).SingleOrDefault();
                    if (guarantor == null)
                    {
                        throw new LantaBexException("Invalid Guarantor Member Number " + Guarantors[i].GuarantorMemberNumber);
                    }
                    Guarantors[i].LoanSerialNumber = LoanSerialNumber;
                    Guarantors[i].SaveAsNew(mDAL, EditDB);
                    commitments.AmountCommitted = Guarantors[i].SharesToCommit;
                    commitments.LoanSerialNumber = LoanSerialNumber;
                    commitments.GuarantorMemberNumber = Guarantors[i].GuarantorMemberNumber;
                    commitments.PledgedAmt = commitments.AmountCommitted;
                    commitments.SaveAsNew(mDAL);
                }
            }
            // The report is saved with the same serial so it can be matched to the header and the
            // child rows.
            AppraisalRpt.LoanSerialNumber = LoanSerialNumber;
            AppraisalRpt.SaveAsNew(mDAL, EditDB);
            // Snapshots the loan type's settings and the loan policy values in force at appraisal
            // time; policy values are looked up by their description text. Convert.ToInt32 and
            // Convert.ToDecimal throw if a policy value is not numeric. InterestType is "Reducing
            // Balance" only when LoanFlatRate is exactly "No"; any other value gives "Fixed Rate".
            // DualLoan is "Y" only for "YES" in any case, and UseCommittedShares is "N" only for
            // "0".
            AppraisalParameters Params = new AppraisalParameters()
            {
                CalenderYear = Loan.ClearSameCalendarYear,
                ConstantAmt = AppraisalRpt.InstallmentAmount,
                ConstantInt = Loan.ConstantInt,
                DualLoan = Utils.EqualsIgnoreCase(Loan.LoanDual, "YES") ? "Y" : "N",
                GracePeriod = Loan.LoanGracePeriod,
                IgnoreSalComputationIfBlank = Loan.IgnoreSalComputationIfBlank,
                Interest = Loan.Percentage,
                InterestType = Loan.LoanFlatRate == "No" ? "Reducing Balance" : "Fixed Rate",
                LoanClearanceWAITPeriod = Convert.ToInt32(LoanPolicyParameters.GetLoanPolicyParam("Waiting duration(in Months) on Loan Clearance by cash", mDAL)),
                LoanSerialNumber = LoanSerialNumber,
                MAXGuarantors = Convert.ToInt32(LoanPolicyParameters.GetLoanPolicyParam("MAXimum number of guarantors", mDAL)),
                MAXLoanAmount = Loan.LoanMaxAmount,
                MAXRepaymentPeriod = Loan.LoanMaxDuration,
                MAXTimesToGuarantee = Convert.ToInt32(LoanPolicyParameters.GetLoanPolicyParam("MAXimum Number of times to guarantee", mDAL)),
                MINGuarantors = Convert.ToInt32(LoanPolicyParameters.GetLoanPolicyParam("MINimum number of guarantors", mDAL)),
                MINMembershipPeriod = Convert.ToInt32(LoanPolicyParameters.GetLoanPolicyParam("MINimum number of months required to qualify for loan", mDAL)),
                MINSharesAmount = Convert.ToDecimal(LoanPolicyParameters.GetLoanPolicyParam("MINimum Share Contribution Per Month", mDAL)),
                PercentageOfIncome = Convert.ToDecimal(LoanPolicyParameters.GetLoanPolicyParam("MAXimum deductable amount from Salary in percentage eg 66.67", mDAL)),
                RecAuto = Loan.RecAuto,
                RecFromCashDep = Loan.RecFromCashDep,
                RecFromChqs = Loan.RecFromChqs,
                RecFromRefunds = Loan.RecFromRefunds,
                RecFromSal = Loan.RecFromSal,
                RetirementAge = Loanee.RetirementAge,
                RoundDownValue = LoanPolicyParameters.GetLoanPolicyParam("Round Up Interest up to the nearest", mDAL),
                SharesBoostWAITPeriod = Convert.ToInt32(LoanPolicyParameters.GetLoanPolicyParam("Waiting duration(in Months) on Share Boost by cash", mDAL)),
                SharesMultiplier = (decimal)Loan.LoanNumOfTimesShares,
                UseCommittedShares = Utils.EqualsIgnoreCase(Loan.UseCommittedShares, "0") ? "N" : "Y",
                UsesSalary = Loan.UsesSalary,
                WaitingPeriod = Convert.ToInt32(Loan.WaitingPeriod)
            };
            Params.SaveAsNew(mDAL, EditDB);
            // Records each of the loanee's other loans that has a positive balance at appraisal
            // time, reusing one object for every insert. Loans with a zero or negative balance are
            // left out.
            AppraisalOtherLoans OtherLoansObj = new AppraisalOtherLoans();
            List<MemberLoan> OtherLoans = new MemberLoan().GetAllLoans(mDAL, _saccoSettings, _serverDateTime, Loanee, EditDB, _saccoSettings.LatestPeriodCode, null);
            i = 0;
            for (; i < OtherLoans.Count; i++)
            {
                if (Convert.ToDecimal(OtherLoans[i].LoanBalance) > 0)
                {
                    OtherLoansObj.LoanSerialNumber = LoanSerialNumber;
                    OtherLoansObj.OtherLoanSerialNumber = OtherLoans[i].LoanSerialNumber;
                    OtherLoansObj.LoanBalance = Convert.ToDecimal(OtherLoans[i].LoanBalance);
                    OtherLoansObj.SaveAsNew(mDAL, EditDB);
                }
            }
            // Removes this serial from the rejected and deferred lists. LoanFormNumber in EditDB
            // is then incremented on both the new and the edit path, so the next generated serial
            // moves past the one just used.
            mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".RejectedLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(Appraisal.LoanSerialNumber) + "'", "SaveLoanAppraisal");
            mDAL.ExecuteQuery("DELETE FROM " + EditDB + ".DeferredLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(Appraisal.LoanSerialNumber) + "'", "SaveLoanAppraisal");
            mDAL.ExecuteQuery("UPDATE " + EditDB + ".Settings SET Setting =CAST(Setting AS UNSIGNED) +1 WHERE Parameter = 'LoanFormNumber'", "SaveLoanAppraisal");
            CommsManager cs = new CommsManager(mDAL, _saccoSettings, _serverDateTime, "", "", "");
            string n = "";
            bool IsSMSEnabled = true;
            bool IsGuarantorSMSEnabled = true;
            // The loanee is texted only when the stored phone number is longer than 6 characters.
            // The message carries the loan type name, the formatted requested amount and the
            // serial as reference code.
            if (Loanee.PhoneNo.Length > 6 & IsSMSEnabled)
            {
                n = "Dear Member, Your " + Loan.LoanTypeName.ToUpper() + " application of " + Utils.FormatPesa(RequestedAmount) + " has been appraised successfully. Reference Code is " + LoanSerialNumber;
                cs.SendSMS(Loanee.PhoneNo, n, null, "Loan Application", "200", creditAccountSL?.AccountSysCode);
            }
            if (Guarantors != null)
            {
                i = 0;
                for (; i < Guarantors.Count; i++)
                {
                    if (IsGuarantorSMSEnabled)
                    {
                        // Each guarantor is read again to get a phone number. Numbers of 6
                        // characters or fewer are skipped, and the message quotes that guarantor's
                        // committed amount.
                        SaccoMember Guarantor_ = new SaccoMember().GetRecords(mDAL, Guarantors[i].GuarantorMemberNumber).SingleOrDefault();
                        if (Guarantor_.PhoneNo.Length > 6)
                        {
                            n = "Dear Member, You have guaranteed " + Utils.ToTitleCase(Loanee.FullNames) + " of Member No " + Loanee.MemberNo + " , Loan Type : " + Utils.ToTitleCase(Loan.LoanTypeName) + ", Amount " + Utils.FormatPesa(Guarantors[i].SharesToCommit) + ". Reference Code is " + LoanSerialNumber;
                            cs.SendSMS(Guarantor_.PhoneNo, n, Loanee, "Loan Guarantor Alert", "200", creditAccountSL?.AccountSysCode);
                        }
                    }
                }
            }
            AuditManager am = new AuditManager(mDAL, _saccoSettings);
            // One audit entry records the appraising user and the serial for both new and edited
            // appraisals.
            am.AuditLog(AppraisalUser, "Loans", "EditRecs", "(.NET) Appraised Loan Serial Number " + LoanSerialNumber, "", "", "");
            return LoanSerialNumber;
        }

        /// <summary>
        /// Runs SHOW DATABASES and compares the first column of each row case-insensitively with
        /// DBName. Null cells are skipped, and no match, including an empty result, gives false.
        /// </summary>
        private bool IsExistingDatabase(string DBName)
        {
            using (DataTable RS = mDAL.GetRecordsAsDataTable("SHOW DATABASES", "IsExistingDatabase"))
            {
                foreach (DataRow row in RS.Rows)
                {
                    if (row[0] != DBNull.Value && Utils.EqualsIgnoreCase(Convert.ToString(row[0]), DBName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds "identifier:counter:period:year", with the counter left-padded with zeros to 6
        /// digits. For example, counter 42 with identifier "A", period "P" and year number Y gives
        /// "A:000042:P:Y". A counter of 7 or more digits is used unchanged.
        /// </summary>
        private string GenerateLoanSerialNumber(string DBName, string PeriodCode, string LoanSerialIdentifier)
        {
            // An open transaction on mDAL is required, so the counter read and the collision
            // updates below take place inside it.
            if (mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Method 'GenerateLoanSerialNumber' must be called in SQL transaction");
            }
            String LoanSerialNumber = "";
            long SettingFormNo = 0;
            CurrDate ServerDt = new CurrDate(mDAL);
            using (DataTable RS = mDAL.GetRecordsAsDataTable("SELECT Setting FROM " + DBName + ".Settings WHERE Parameter='LoanFormNumber'", "GenerateLoanSerialNumber"))
            {
                // A missing LoanFormNumber row or a null setting starts the counter at 1.
                if (RS.Rows.Count > 0)
                {
                    if (RS.Rows[0]["Setting"] == DBNull.Value)
                    {
                        SettingFormNo = 1;
                    }
                    else
                    {
                        SettingFormNo = Convert.ToInt64(RS.Rows[0]["Setting"]);
                    }
                }
                else
                {
                    SettingFormNo = 1;
                }
                LoanSerialNumber = SettingFormNo.ToString();
                while (LoanSerialNumber.Length < 6)
                {
                    LoanSerialNumber = "0" + LoanSerialNumber;
                }
                LoanSerialNumber = LoanSerialIdentifier + ":" + LoanSerialNumber + ":" + PeriodCode + ":" + ServerDt.YearNo;
                // While the candidate serial already belongs to a loan in service, the counter in
                // the latest database is incremented and a new serial is built recursively. The
                // recursive call uses the latest database and period rather than DBName.
                while (new LoansInService().GetRecords(mDAL, LoanSerialNumber).SingleOrDefault() != null)
                {
                    int i = 1;
                    mDAL.ExecuteQuery("UPDATE " + _saccoSettings.LatestDB + ".Settings SET Setting=CAST(Setting AS UNSIGNED) +1 WHERE Parameter='LoanFormNumber'", "GenerateLoanSerialNumber");
                    LoanSerialNumber = GenerateLoanSerialNumber(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, LoanSerialIdentifier);
                    if (i > 10000)
                    {
                        throw new LantaBexException("Generate Loan Serial Number Looped over 10000 times");
                    }
                }
                // Next the candidate must not match an existing appraisal in DBName. A match bumps
                // the counter the same way and regenerates the serial.
                while (new LoanAppraisals().GetRecords(mDAL, DBName, LoanSerialNumber, null, null, null, "").SingleOrDefault() != null)
                {
                    int i = 1;
                    mDAL.ExecuteQuery("UPDATE " + _saccoSettings.LatestDB + ".Settings SET Setting=CAST(Setting AS UNSIGNED) +1 WHERE Parameter='LoanFormNumber'", "GenerateLoanSerialNumber");
                    LoanSerialNumber = GenerateLoanSerialNumber(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, LoanSerialIdentifier);
                    if (i > 10000)
                    {
                        throw new LantaBexException("Generate Loan Serial Number Looped over 10000 times");
                    }
                }
                return LoanSerialNumber;
            }
        }
    }
}
