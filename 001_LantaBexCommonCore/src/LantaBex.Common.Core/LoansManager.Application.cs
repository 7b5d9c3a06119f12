/*
 * Validates a member's loan application and stores it together with its guarantor, witness, offset
 * and fixed-deposit security records. Guarantors and witnesses are sent requests by SMS and
 * e-mail. SaveMemberLoanApplication first checks the loanee, the loan type limits, payment details
 * and existing applications through mDAL. It then writes the application under a reference number,
 * which is generated or, for presta applications, supplied by the caller. Each child row is saved
 * after the application and keyed by that reference number. Shared state comes from the partial
 * class: mDAL, _saccoSettings, the server date and the sacco flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Data;
using static LantaBex.Common.Utilities.Utils;
using LantaBex.Common.Utilities;
using ClosedXML.Excel;

namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {
        /// <summary>
        /// Returns the reference number of the stored application. A failed check raises an
        /// exception: mostly LantaBexException, but plain Exception for the witness-count rules.
        /// Setting IsPrestaApplication switches to a caller-supplied reference and ISO date,
        /// records guarantors and witnesses as already accepted, skips the payment-mode checks and
        /// sends no notifications.
        /// </summary>
        public string SaveMemberLoanApplication(SaccoMember Loanee, string LoanTypeCode,
            decimal RequestedAmount, int RepaymentPeriod, List<AppraisalGuarantors> appraisalGuarantors, List<string> witnesses,
            List<MemberBalance> offSets, List<MemberBalance> fxdSecurities, string Instructions, string LoanPurpose
            , string NormineeUserID, string PaymentMode, string MobilePaymentType, string FOSAAccount, string ClassCode
            , string BankName, string BankAccountNo, string MobileNo, bool IsPrestaApplication = false, string PrestaLoanRefNo = "", string PrestaLoanDateInISO = "", string SasraReason2Code = "")
        {
            // Null lists are replaced with empty ones, so the loops, the offset Sum and the
            // witness count checks below can run without null tests.
            if (witnesses == null)
            {
                witnesses = new List<string>();
            }

            if (appraisalGuarantors == null)
            {
                appraisalGuarantors = new List<AppraisalGuarantors>();
            }

            if (offSets == null)
            {
                offSets = new List<MemberBalance>();
            }

            if (fxdSecurities == null)
            {
                fxdSecurities = new List<MemberBalance>();
            }

            // The loanee check comes after the list defaults. Every later step reads
            // Loanee.MemberNo, its status or its names, so a missing loanee stops the method here.
            if (Loanee == null)
            {
                throw new LantaBexException("Invalid Loanee");
            }

            #region -- Validations --

            // A loanee without a payroll number is refused as an unusable member record before any
            // database lookup is made.
            if (StringIsNullOrWhiteSpace(Loanee.PayrollNo))
            {
                throw new LantaBexException("Invalid Member Record");
            }

            if (StringIsNullOrWhiteSpace(Loanee.MemberNo))
            {
                throw new LantaBexException("Must have a valid membership number");
            }

            if (StringIsNullOrWhiteSpace(Loanee.MemberNo))
            {
                throw new LantaBexException("Invalid Loanee Member Number");
            }

            // Withdrawn and deceased loanees are refused. The same two status checks are applied
            // later to every guarantor and every witness.
            if (Loanee.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_WITHDRAWN)
            {
                throw new LantaBexException("Loanee Status is 'WITHDRAWN'");
            }

            if (Loanee.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_DECEASED)
            {
                throw new LantaBexException("Loanee Status is 'DECEASED'");
            }

            if (StringIsNullOrWhiteSpace(LoanTypeCode))
            {
                throw new LantaBexException("Invalid Loan Type Code");
            }

            // A zero or negative period is refused here because RepaymentAmount later divides the
            // requested amount by this period.
            if (RepaymentPeriod <= 0)
            {
                throw new LantaBexException("Invalid Reapyment Period");
            }

            // SingleOrDefault yields null when no loan type matches the code, and it throws if the
            // lookup returns more than one record.
            LoanTypes objLoanTpeSearch = new LoanTypes().GetRecords(mDAL, LoanTypeCode).SingleOrDefault();
            if (objLoanTpeSearch == null)
            {
                throw new LantaBexException("Invalid Loan Type Code");
            }

            // A matched record whose own LoanTypeCode is blank is refused in the same way as a
            // missing one.
            if (StringIsNullOrWhiteSpace(objLoanTpeSearch.LoanTypeCode))
            {
                throw new LantaBexException("Invalid Loan Type Code");
            }

            // The lower bound excludes 1 itself: a request of 1 is refused and 1.01 passes. The
            // upper bound comes from the loan type, so with a LoanMaxAmount of 500000 a request of
            // 500000 passes and 500001 fails.
            if (RequestedAmount <= 1)
            {
                throw new LantaBexException("Invalid Requested Amount");
            }

            if (RequestedAmount > objLoanTpeSearch.LoanMaxAmount)
            {
                throw new LantaBexException("Requested Amount must not exceed " + objLoanTpeSearch.LoanMaxAmount);
            }

            // A period equal to the loan type's LoanMaxDuration passes; any larger period fails.
            if (RepaymentPeriod > objLoanTpeSearch.LoanMaxDuration)
            {
                throw new LantaBexException("Repayment Period must not exceed " + objLoanTpeSearch.LoanMaxDuration);
            }


            int mnMinNoGuarantors = Convert.ToInt32(LoanPolicyParameters.GetLoanPolicyParam("MINimum number of guarantors", mDAL));

            // Policy parameters are looked up by name from the database and converted with
            // Convert.ToInt32, which throws on a non-numeric value. The guarantorship limit is
            // used in both guarantor loops below.
            int mnMaxNoOfTimesForGuarantorship = Convert.ToInt32(LoanPolicyParameters.GetLoanPolicyParam("MAXimum Number of times to guarantee", mDAL));

            string LoanRefNoGenerated = "";
            string DateTimeForLoanRecord = "";

            // Presta applications arrive with their own reference number and ISO date, and both
            // are required. Other applications get a generated reference and the current server
            // date.
            if (IsPrestaApplication)
            {
                //Check if the user has provided a Ref To Use
                if (StringIsNullOrWhiteSpace(PrestaLoanRefNo))
                {
                    throw new LantaBexException("Invalid Loan Application No");
                }

                LoanRefNoGenerated = PrestaLoanRefNo;

                if (StringIsNullOrWhiteSpace(PrestaLoanDateInISO))
                {
                    throw new LantaBexException("Invalid Presta Loan Date In ISO");
                }

                if (!PrestaLoanDateInISO.IsValidISODate())
                {
                    throw new LantaBexException("Invalid Presta Loan Date In ISO");
                }

                // The ISO date is parsed and formatted with the sacco's configured date format.
                // That user-format string is then converted into the MySQL date string stored on
                // the application.
                string PrestaDate = Utils.ConvertISODateToUserFormatDateOnly(Utils.ConvertISODateToDateType(PrestaLoanDateInISO), _saccoSettings.DateFormat);

                DateTimeForLoanRecord = PrestaDate.ConvertUserDateToMySQL();
            }
            else
            {
                // An empty result from the generator is caught by the check that follows.
                LoanRefNoGenerated = GenerateMemberOnlineLoanApplicationRefNo();
                DateTimeForLoanRecord = _serverDateTime.DateInMySQLFormat;
            }

            if (StringIsNullOrWhiteSpace(LoanRefNoGenerated))
            {
                //This issue occurs only when everything fails e.g database is not accessible etc.
                throw new LantaBexException("Loan Application No cannot be null or empty. ");
            }

            //Validate the sasra subsector 2 e. i purpose of loan.

            if (StringIsNullOrWhiteSpace(SasraReason2Code))
            {
                // A blank reason code is allowed only for non-presta applications. Any supplied
                // code must match a SASRA sub-sector 2 record.
                if (IsPrestaApplication == true)
                {
                    throw new LantaBexException("Invalid Loan Reason(Sasra Subsector 2)");
                }
            }
            else
            {
                var value = new SASRASubSectors2().GetRecords(mDAL, SasraReason2Code).SingleOrDefault();
                if (value == null)
                {
                    throw new LantaBexException("Invalid Loan Reason(Sasra Subsector 2)");
                }
            }

            // A reference that already exists among the member loan applications is refused, so
            // posting the same presta reference twice fails here.
            if (SearchMemberLoanApplicationDBs(LoanRefNoGenerated).Count > 0)
            {
                throw new LantaBexException("Duplicate.A similar Loan application No exists. " + LoanRefNoGenerated);
            }

            // Only one open application is allowed per member and loan type. An application of the
            // same type in the Submitted or Pending state in the latest database blocks a new one.
            var ExistingLoans = new MemberLoanApplication().GetRecords(mDAL, _saccoSettings.LatestDB, null, Loanee.MemberNo, null, "Submitted", null, null, null, LoanTypeCode);
            if (ExistingLoans?.Count > 0)
            {
                throw new LantaBexException("A similar unprocessed loan application exists");
            }


            var ExistingLoansPending = new MemberLoanApplication().GetRecords(mDAL, _saccoSettings.LatestDB, null, Loanee.MemberNo, null, "Pending", null, null, null, LoanTypeCode);
            if (ExistingLoansPending?.Count > 0)
            {
                throw new LantaBexException("A similar unprocessed loan application exists");
            }

            // Appraisals are matched by the loan type's serial identifier rather than its code.
            // Any appraisal of that type in the Appraised state for this member blocks the
            // application.
            var ExistingAppraisedLoans = new LoanAppraisals().GetRecords(mDAL, _saccoSettings.LatestDB, null, null, objLoanTpeSearch.LoanSerialIdentifier, "Appraised", Loanee.MemberNo);
            if (ExistingAppraisedLoans?.Count > 0)
            {
                throw new LantaBexException("A similar appraised loan application exists");
            }
            #endregion

            // Validate guarantors
            bool IsSaccoFenmeza = false;
            // When bolIsSaccoFenmeza is set, the guarantor-witness overlap check is skipped and
            // the guarantorship count limit further down is not enforced.
            if (bolIsSaccoFenmeza)
            {
                IsSaccoFenmeza = true;
            }

            if (!IsSaccoFenmeza)
            {
                // Guarantor and witness numbers are compared case-insensitively, so a guarantor
                // listed again as a witness in different letter case is still refused.
                foreach (var AppraisalGuarantor in appraisalGuarantors)
                {
                    foreach (string Witness in witnesses)
                    {
                        //Validation for witnesses
                        if (AppraisalGuarantor.GuarantorMemberNumber.EqualsIgnoreCase(Witness))
                        {
                            throw new LantaBexException("Guarantor Member No " + AppraisalGuarantor.GuarantorMemberNumber + " cannot be a witness to the loan application");
                        }
                    }
                }
            }

            //Zalledor officials only requires 1 witness no more no less 
            //If it's a presta it requires at least one witness

            foreach (AppraisalGuarantors Guarantor in appraisalGuarantors)
            {
                // The loanee may not appear among the guarantors. This check runs before any
                // guarantor record is looked up in the database.
                if (Guarantor.GuarantorMemberNumber.EqualsIgnoreCase(Loanee.MemberNo))
                {
                    throw new LantaBexException("Member cannot be part of the guarantors");
                }
            }

            // When bolIsSaccoZalledor is set, exactly one witness is required. Zero witnesses or
            // two or more are refused with a plain Exception.
            if (bolIsSaccoZalledor)
            {
                if (witnesses.Count == 0)
                {
                    throw new Exception("Atleast one witness is required");
                }

                if (witnesses.Count > 1)
                {
                    throw new Exception("Only One Witness is allowed");
                }
            }

            // Presta applications need at least one witness. There is no upper limit unless the
            // Zalledor rule above also applies.
            if (IsPrestaApplication)
            {
                if (witnesses.Count == 0)
                {
                    throw new Exception("Atleast one witness is required");
                }
            }


            foreach (string Witness in witnesses)
            {
                if (Witness.EqualsIgnoreCase(Loanee.MemberNo))
                {
                    throw new LantaBexException("You Cannot witness your own loan application");
                }
            }

            // Record new loan.
            MemberLoanApplication objNewLoan = new MemberLoanApplication();

            // A nominee is optional. When one is given it must match an external user with a
            // non-blank UserID, and only then is it stored on the application.
            if (!StringIsNullOrWhiteSpace(NormineeUserID))
            {
                var objExternalUser = new ExternalUser().GetRecords(mDAL, NormineeUserID).SingleOrDefault();
                if (objExternalUser == null)
                {
                    throw new LantaBexException("Invalid Norminee User ID");
                }

                if (StringIsNullOrWhiteSpace(objExternalUser.UserID))
                {
                    throw new LantaBexException("Invalid Norminee User ID");
                }

                objNewLoan.NorminatedExternalUserID = NormineeUserID;
            }

            var objFOSAAccount = new MemberAccount(_saccoSettings);
            MemberAccount FOSAAccountSearch = null;

            // An unknown FOSA account number is cleared rather than rejected. The FOSA payment
            // mode below then fails, because FOSAAccountSearch stays null.
            if (!StringIsNullOrWhiteSpace(FOSAAccount))
            {
                FOSAAccountSearch = objFOSAAccount.GetRecords(mDAL, FOSAAccount).SingleOrDefault();

                if (FOSAAccountSearch == null)
                {
                    FOSAAccount = "";
                }
            }

            // A blank payment mode becomes FOSA. A non-presta application with no payment details
            // therefore needs a valid, active FOSA account.
            if (StringIsNullOrWhiteSpace(PaymentMode))
            {
                PaymentMode = "FOSA";
            }

            // Presta applications skip all payment-mode checks. Their PaymentMode is stored as
            // given, or as FOSA when blank, and no bank, FOSA or mobile details are copied onto
            // the record.
            if (!IsPrestaApplication)
            {
                if (StringIsNullOrWhiteSpace(PaymentMode))
                {
                    throw new LantaBexException("Provide a valid Payment Mode");
                }

                // The modes BANK, FOSA and MOBILE are matched case-insensitively, and any other
                // mode is refused. Bank payouts need both an account number and a bank name.
                if (PaymentMode.EqualsIgnoreCase("BANK"))
                {
                    if (StringIsNullOrWhiteSpace(BankAccountNo))
                    {
                        throw new LantaBexException("Invalid Bank Account Number");
                    }       
                    
                    if (StringIsNullOrWhiteSpace(BankName))
                    {
                        throw new LantaBexException("Invalid Bank Name");
                    }

                    objNewLoan.BankName = BankName;
                    objNewLoan.BankAccountNo = BankAccountNo;
                }
                else if (PaymentMode.EqualsIgnoreCase("FOSA"))
                {
                    // A FOSA payout needs an account that was found, is active and is transacting.
                    // The account number and class code are copied from the looked-up account
                    // record.
                    if (FOSAAccountSearch == null)
                    {
                        throw new LantaBexException("Invalid FOSA Account");
                    }

                    // FOSAAccountSearch is known to be non-null here, so this nullable expression
                    // refuses any status other than MemberAccountStatus_Active (compared
                    // case-insensitively).
                    if (!FOSAAccountSearch?.Status.EqualsIgnoreCase(MemberAccountStatus_Active) == true)
                    {
                        throw new LantaBexException("Selected FOSA Account is not Active");
                    }

                    if (FOSAAccountSearch?.Acc_Transacting == false)
                    {
                        throw new LantaBexException("Selected FOSA Account is not Active ");
                    }

                    objNewLoan.FOSAAccount = FOSAAccountSearch.AccountNo;
                    objNewLoan.ClassCode = FOSAAccountSearch.ClassCode;
                }
                else if (PaymentMode.EqualsIgnoreCase("MOBILE"))
                {

                    // The provider name is compared with case-sensitive Equals, so only the exact
                    // text MPESA is accepted.
                    if (StringIsNullOrWhiteSpace(MobilePaymentType))
                    {
                        throw new LantaBexException("Provide a valid Mobile Provider");
                    }
                    else
                    {
                        //Validate mobile payment type is supported
                        if (!MobilePaymentType.Equals("MPESA"))
                        {
                            throw new LantaBexException("Mobile Provider '" + MobilePaymentType + "' not supported");
                        }
                    }

                    // Mobile payouts are capped at 140000 whatever the loan type's own maximum is:
                    // a request of 140000 passes and 140000.01 is refused.
                    decimal mnMaxMobilePaymentAmountAllowed = new decimal(140000);
                    if (RequestedAmount > mnMaxMobilePaymentAmountAllowed)
                    {
                        throw new LantaBexException("Maximum Amount that can be paid via Mobile Payment is " + FormatPesa(mnMaxMobilePaymentAmountAllowed));
                    }

                    if (StringIsNullOrWhiteSpace(MobileNo))
                    {
                        throw new LantaBexException("Invalid Mobile Phone No");
                    }

                    objNewLoan.MobilePaymentType = MobilePaymentType;
                    objNewLoan.MobileNo = MobileNo;
                }
                else
                {
                    throw new LantaBexException("Unsupported Payment Mode '" + PaymentMode + "'");
                }
            }

            // The application starts as Pending for both processing and manager approval.
            // ProcessedBy is N/A, the processed date is MySQLDefaultDate, and the form number and
            // rejection reason are empty.
            objNewLoan.PaymentMode = PaymentMode;
            objNewLoan.Instructions = Instructions;
            objNewLoan.LoanDate = DateTimeForLoanRecord;
            objNewLoan.LoanFormNo = "";
            objNewLoan.LoanPurpose = LoanPurpose;
            objNewLoan.LoanRefNo = LoanRefNoGenerated;
            objNewLoan.LoanTypeCode = LoanTypeCode;
            objNewLoan.MemberNo = Loanee.MemberNo;
            objNewLoan.ProcessedBy = "N/A";
            objNewLoan.ProcessedDate = MySQLDefaultDate;
            objNewLoan.ProcessStatus = "Pending";
            objNewLoan.RejectionReason = "";
            // Convert.ToInt32 rounds the decimal quotient to the nearest whole number rather than
            // truncating it. For example, 50000 over a period of 3 is 16666.67, stored as 16667;
            // 100000 over 12 is 8333.33, stored as 8333.
            objNewLoan.RepaymentAmount = Convert.ToInt32((RequestedAmount) / RepaymentPeriod);
            objNewLoan.RepaymentPeriod = RepaymentPeriod;
            objNewLoan.RequestedAmount = RequestedAmount;
            objNewLoan.ManagerApprovalStatus = "Pending";
            // The SASRA reason is stored even when it is blank, which only non-presta applications
            // allow.
            objNewLoan.SubSector2Code = SasraReason2Code;

            // If any guarantor number appears more than once, all the duplicated numbers are
            // listed in the message, one per line.
            var GuarantorDuplicates = FindDuplicates<AppraisalGuarantors, string>(appraisalGuarantors, y => y.GuarantorMemberNumber.ToString());
            if (GuarantorDuplicates?.Count > 0)
            {
                throw new LantaBexException("Duplicate values specified for guarantorship. Member No " + string.Join(Environment.NewLine, GuarantorDuplicates));
            }

            // Each guarantor must be the non-blank number of an existing member with a positive
            // commitment, must not be the loanee, must be neither withdrawn nor deceased, and must
            // be within the guarantorship limit. All of this is checked before the application row
            // is saved.
            foreach (var Guarantor in appraisalGuarantors)
            {
                if (StringIsNullOrWhiteSpace(Guarantor.GuarantorMemberNumber))
                {
                    throw new LantaBexException("Invalid Guarantor MemberNo");
                }

                // Guarantor records are fetched by member number, and an unknown number stops the
                // whole application.
                var objGuarantorMember = new SaccoMember().GetRecords(mDAL, Guarantor.GuarantorMemberNumber).SingleOrDefault();
                if (objGuarantorMember == null)
                {
                    throw new LantaBexException("Invalid Guarator records. No member exists with member number " + Guarantor.GuarantorMemberNumber);
                }

                // The commitment is tested through its string form with the IsPositiveDecimal
                // helper.
                if (!Guarantor.SharesToCommit.ToString().IsPositiveDecimal())
                {
                    throw new LantaBexException("Invalid Guarantor Amount for MemberNo " + Guarantor.GuarantorMemberNumber);
                }

                if (Loanee.MemberNo.EqualsIgnoreCase(Guarantor.GuarantorMemberNumber))
                {
                    throw new LantaBexException("Cannot guarantee own loan");
                }

                if (objGuarantorMember.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_WITHDRAWN)
                {
                    throw new LantaBexException("Guarantor Member No " + Guarantor.GuarantorMemberNumber + " Status is 'WITHDRAWN'");
                }

                if (objGuarantorMember.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_DECEASED)
                {
                    throw new LantaBexException("Guarantor Member No " + Guarantor.GuarantorMemberNumber + " Status is 'DECEASED'");
                }

                // The limit is exceeded only when the count is strictly greater. With a limit of
                // 5, a member counted 5 times passes and one counted 6 times is refused. The check
                // is not applied under the Fenmeza flag or in debug mode.
                if (GetNumberOfTimesGuaranteed(Guarantor.GuarantorMemberNumber) > mnMaxNoOfTimesForGuarantorship && !IsSaccoFenmeza && !IsDebugMode())
                {
                    throw new LantaBexException("Guarantor MNo " + Guarantor.GuarantorMemberNumber + " has guaranteed more than " + mnMaxNoOfTimesForGuarantorship + " times");
                }
            }

            var WitnessDuplicates = FindDuplicates(witnesses, x => x.ToString());
            if (WitnessDuplicates?.Count > 1)
            {
                throw new LantaBexException("Duplicate values specified for witnesses. Member No" + string.Join(Environment.NewLine, WitnessDuplicates));
            }

            // Each witness must be the non-blank number of an existing member who is not the
            // loanee and is neither withdrawn nor deceased. This loop also runs before anything is
            // saved.
            foreach (var Witness in witnesses)
            {
                if (StringIsNullOrWhiteSpace(Witness))
                {
                    throw new LantaBexException("Invalid Witness MemberNo");
                }

                var objWitnessMember = new SaccoMember().GetRecords(mDAL, Witness).SingleOrDefault();
                if (objWitnessMember == null)
                {
                    throw new LantaBexException("Invalid Witness record. No member exists with member number " + Witness);
                }

                if (Loanee.MemberNo.EqualsIgnoreCase(objWitnessMember.MemberNo))
                {
                    throw new LantaBexException("Cannot witness own loan");
                }

                if (objWitnessMember.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_WITHDRAWN)
                {
                    throw new LantaBexException("Witness Member No " + objWitnessMember.MemberNo + " Status is 'WITHDRAWN'");
                }

                if (objWitnessMember.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_DECEASED)
                {
                    throw new LantaBexException("Witness Member No " + objWitnessMember.MemberNo + " Status is 'DECEASED'");
                }
            }

            // The offsets are totalled before the application row exists. For example, offsets of
            // 30000 and 25000 against a request of 50000 are refused, while a total equal to the
            // request passes.
            if (offSets.Sum(o => o.TransAmount) > RequestedAmount)
            {
                throw new LantaBexException("Total Offsets must not exceed requested amount");
            }

            // The application row is written here, before any child record. Every child row
            // references it through LoanRefNoGenerated.
            objNewLoan.SaveAsNew(mDAL, _saccoSettings.LatestDB);

            // A single comms manager and a single read of the portal settings serve every
            // notification below. The portal URL from those settings is placed in each message.
            CommsManager mCommsMngr = new CommsManager(mDAL, _saccoSettings, mDAL.GetServerDateTime(), "", "", "");

            MemberPortalSettings mPortalSettings = new MemberPortalSettingsManager(mDAL, _saccoSettings).GetValues();

            if (appraisalGuarantors != null)
            {
                var DuplicatesFound = FindDuplicates<AppraisalGuarantors, string>(appraisalGuarantors, y => y.GuarantorMemberNumber.ToString());
                if (DuplicatesFound?.Count > 0)
                {
                    string Dup = "";
                    foreach (var item in DuplicatesFound)
                    {
                        Dup += item + Environment.NewLine;
                    }
                    throw new LantaBexException("Duplicate values specified for guarantorship. Member No " + Dup);
                }

                // For each guarantor the checks are run against fresh lookups. Then one guarantor
                // row is written and, for non-presta applications, the guarantor is notified.
                foreach (var Guarantor in appraisalGuarantors)
                {
                    //Validate the guarantear records

                    if (StringIsNullOrWhiteSpace(Guarantor.GuarantorMemberNumber))
                    {
                        throw new LantaBexException("Invalid Guarantor MemberNo");
                    }

                    var objMember = new SaccoMember().GetRecords(mDAL, Guarantor.GuarantorMemberNumber).SingleOrDefault();
                    if (objMember == null)
                    {
                        throw new LantaBexException("Invalid Guarator records. No member exists with member number " + Guarantor.GuarantorMemberNumber);
                    }

                    decimal SharesToCommit = Guarantor.SharesToCommit;
                    if (!SharesToCommit.ToString().IsPositiveDecimal())
                    {
                        throw new LantaBexException("Invalid Guarantor Amount for MemberNo " + Guarantor.GuarantorMemberNumber);
                    }

                    if (Loanee.MemberNo.EqualsIgnoreCase(Guarantor.GuarantorMemberNumber))
                    {
                        throw new LantaBexException("Cannot guarantee own loan");
                    }

                    if (objMember.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_WITHDRAWN)
                    {
                        throw new LantaBexException("Guarantor Member No " + Guarantor.GuarantorMemberNumber + " Status is 'WITHDRAWN'");
                    }

                    if (objMember.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_DECEASED)
                    {
                        throw new LantaBexException("Guarantor Member No " + Guarantor.GuarantorMemberNumber + " Status is 'DECEASED'");
                    }

                    // The guarantor row object is created here, but nothing is saved until every
                    // check for this guarantor has passed.
                    MemberLoanApplicationGuarantor Guarantee = new MemberLoanApplicationGuarantor();

                    //Check if the member has guaranteed more than alloed times
                    if (GetNumberOfTimesGuaranteed(Guarantor.GuarantorMemberNumber) > mnMaxNoOfTimesForGuarantorship && !IsSaccoFenmeza && !IsDebugMode())
                    {
                        throw new LantaBexException("Guarantor MNo " + Guarantor.GuarantorMemberNumber + " has guaranteed more than " + mnMaxNoOfTimesForGuarantorship + " times");
                    }

                    // The requested guarantee is the guarantor's SharesToCommit. The response
                    // starts as Pending with the MySQLDefaultDate response date, and the request
                    // carries a server-time timestamp.
                    Guarantee.GuarantorMemberNo = Guarantor.GuarantorMemberNumber;
                    Guarantee.GuarantorNotes = "";
                    Guarantee.LoanRefNo = LoanRefNoGenerated;
                    Guarantee.GuarantorResponse = "Pending";
                    Guarantee.ResponseDate = MySQLDefaultDate;
                    Guarantee.RequestedAmount = Guarantor.SharesToCommit;
                    Guarantee.RequestTimeStamp = mDAL.GetServerDateTime().DateTimeStampInMySQLFormat;

                    // Presta guarantees are recorded as already accepted on the current server
                    // date, and no request message is sent for them.
                    if (IsPrestaApplication)
                    {
                        Guarantee.GuarantorResponse = "Accepted";
                        Guarantee.ResponseDate = mDAL.GetServerDateTime().DateInMySQLFormat;
                    }

                    Guarantee.SaveAsNew(mDAL, _saccoSettings.LatestDB);

                    if (IsPrestaApplication == false)
                    {
                        // The message names the loanee and the amount this guarantor is asked to
                        // commit. It also points to the members portal, where the request is
                        // accepted or rejected.
                        string msg = "Dear " + ToTitleCase(objMember.FullNames) + ", You have a loan application guarantorship request" +
                                    " from Member No " + Loanee.MemberNo + " , Name:  " + Loanee.FullNames + " for Ksh. " + FormatPesa(Guarantor.SharesToCommit)
                                    + ". \nPlease access the members portal at " + mPortalSettings.MembersPortalURL + " to accept or reject the request";

                        // Contact details are used only when they are long enough: a phone number
                        // needs more than 6 characters and an e-mail address more than 5. An empty
                        // value therefore sends nothing.
                        if (objMember.PhoneNo.Length > 6)
                        {
                            mCommsMngr.SendSMS(objMember.PhoneNo, msg, Loanee, "Guarantorship Request", "200", "");
                        }

                        if (objMember.EMailAddress.Length > 5)
                        {
                            mCommsMngr.SendEMail(objMember.EMailAddress, "Guarantorship Request", msg);
                        }
                    }

                }
            }

            if (witnesses != null)
            {
                var DuplicatesFound = FindDuplicates(witnesses, x => x.ToString());
                if (DuplicatesFound?.Count > 1)
                {
                    string Dup = "";
                    foreach (var item in DuplicatesFound)
                    {
                        Dup += item + Environment.NewLine;
                    }
                    throw new LantaBexException("Duplicate values specified for witnesses. Member No" + Dup);
                }

                // Each witness is looked up again and saved as a Pending witness row, or as
                // Accepted with the current date for presta. Outside presta the witness is sent a
                // request that names the loanee and the full requested amount.
                foreach (var Witness in witnesses)
                {
                    //Validate the witnessess records

                    if (StringIsNullOrWhiteSpace(Witness))
                    {
                        throw new LantaBexException("Invalid Witness MemberNo");
                    }

                    var objMember = new SaccoMember().GetRecords(mDAL, Witness).SingleOrDefault();
                    if (objMember == null)
                    {
                        throw new LantaBexException("Invalid Witness record. No member exists with member number " + Witness);
                    }

                    if (Loanee.MemberNo.EqualsIgnoreCase(objMember.MemberNo))
                    {
                        throw new LantaBexException("Cannot witness own loan");
                    }

                    if (objMember.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_WITHDRAWN)
                    {
                        throw new LantaBexException("Witness Member No " + objMember.MemberNo + " Status is 'WITHDRAWN'");
                    }

                    if (objMember.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_DECEASED)
                    {
                        throw new LantaBexException("Witness Member No " + objMember.MemberNo + " Status is 'DECEASED'");
                    }

                    MemberLoanApplicationWitnesses witness = new MemberLoanApplicationWitnesses();
                    witness.LoanRefNo = LoanRefNoGenerated;
                    // The stored witness number comes from the member record found by the lookup,
                    // not from the input string.
                    witness.WitnessMemberNo = objMember.MemberNo;
                    witness.WitnessResponse = "Pending";

                    if (IsPrestaApplication)
                    {
                        witness.WitnessResponse = "Accepted";
                        witness.ResponseDate = mDAL.GetServerDateTime().DateInMySQLFormat;
                    }

                    witness.SaveAsNew(mDAL, _saccoSettings.LatestDB);

                    if (IsPrestaApplication == false)
                    {
                        //Send message to narate a witness request
                        string msg = "Dear " + ToTitleCase(objMember.FullNames) + ", You have a loan application witness request" +
                                        " from Member No " + Loanee.MemberNo + " , Name: " + Loanee.FullNames + ". Loan Amount is Ksh. " + FormatPesa(RequestedAmount)
                                        + ". \nPlease access the members portal at " + mPortalSettings.MembersPortalURL + " to accept or reject the request";

                        // The same contact-length rules as for guarantors decide whether an SMS
                        // and an e-mail are sent.
                        if (objMember.PhoneNo.Length > 6)
                        {
                            mCommsMngr.SendSMS(objMember.PhoneNo, msg, Loanee, "Loan Witness Request", "200", "");
                        }

                        if (objMember.EMailAddress.Length > 5)
                        {
                            mCommsMngr.SendEMail(objMember.EMailAddress, "Loan Witness Request", msg);
                        }
                    }
                }
            }

            //Add loan offsets
            decimal TotalLoanOffsets = 0;
            if (offSets != null)
            {
                foreach (var Offset in offSets)
                {
                    // Each offset needs a code, a type and a non-negative amount; offsets of zero
                    // pass and are saved. The running total is kept in TotalLoanOffsets.
                    if (StringIsNullOrWhiteSpace(Offset.BalCode))
                    {
                        throw new LantaBexException("Invalid Offset Code");
                    }

                    if (StringIsNullOrWhiteSpace(Offset.BalType))
                    {
                        throw new LantaBexException("Invalid Offset Type");
                    }

                    if (Offset.TransAmount < 0)
                    {
                        throw new LantaBexException("Invalid Offset Amount");
                    }

                    TotalLoanOffsets += Offset.TransAmount;
                    MemberLoanApplicationOffset objMemberLoanOffsets = new MemberLoanApplicationOffset();

                    objMemberLoanOffsets.ApprovalStatus = "Pending";

                    if (Offset.BalType.EqualsIgnoreCase("S"))
                    {
                        objMemberLoanOffsets.LoanSerialNo = "";
                        objMemberLoanOffsets.OtherAccount = "";
                        objMemberLoanOffsets.SchemeCode = Offset.BalCode;
                    }
                    else if (Offset.BalType.EqualsIgnoreCase("L"))
                    {
                        var LoansInService = new LoansInService().GetRecords(mDAL, Offset.BalCode).SingleOrDefault();
                        if (LoansInService == null)
                        {
                            throw new LantaBexException("Invalid Loan Offset");
                        }

                        objMemberLoanOffsets.LoanSerialNo = Offset.BalCode;
                        objMemberLoanOffsets.OtherAccount = "";
                        objMemberLoanOffsets.SchemeCode = "";
                    }
                    else if (Offset.BalType.EqualsIgnoreCase("I"))
                    {
                        var LoansInService = new LoansInService().GetRecords(mDAL, Offset.BalCode).SingleOrDefault();
                        if (LoansInService == null)
                        {
                            throw new LantaBexException("Invalid Loan Interest Offset");
                        }

                        objMemberLoanOffsets.LoanSerialNo = Offset.BalCode;
                        objMemberLoanOffsets.OtherAccount = "";
                        objMemberLoanOffsets.SchemeCode = "";
                    }
                    else if (Offset.BalType.EqualsIgnoreCase("O"))
                    {
                        objMemberLoanOffsets.LoanSerialNo = "";
                        objMemberLoanOffsets.OtherAccount = Offset.BalCode;
                        objMemberLoanOffsets.SchemeCode = "";
                    }
                    else if (Offset.BalType.EqualsIgnoreCase("F"))
                    {
                        objMemberLoanOffsets.LoanSerialNo = "";
                        objMemberLoanOffsets.OtherAccount = Offset.BalCode;
                        objMemberLoanOffsets.SchemeCode = "";
                    }
                    else
                    {
                        throw new LantaBexException("Invalid Offset Type");
                    }

                    // Every offset row is keyed to the new application and saved with the Pending
                    // approval status set above.
                    objMemberLoanOffsets.LoanRefNo = LoanRefNoGenerated;
                    objMemberLoanOffsets.OffsetType = Offset.BalType;
                    objMemberLoanOffsets.Amount = Offset.TransAmount;


                    objMemberLoanOffsets.SaveAsNew(mDAL, _saccoSettings.LatestDB);
                }
            }

            if (TotalLoanOffsets > RequestedAmount)
            {
                throw new LantaBexException("Total Offsets must not exceed requested amount");
            }

            //Fixed Deposit
            if (fxdSecurities != null)
            {
                foreach (var Fixed in fxdSecurities)
                {
                    // Only securities with a positive balance are recorded. Entries of zero or
                    // less are passed over without any check of their code or type.
                    if (Fixed.BalAmount > 0)
                    {
                        MemberLoanApplicationFXDSecurity memberLoanFixedDeposits = new MemberLoanApplicationFXDSecurity();

                        if (StringIsNullOrWhiteSpace(Fixed.BalCode))
                        {
                            throw new LantaBexException("Invalid Bal Code for FXF Loan Security");
                        }

                        // A scheme security (S) must name an existing saving scheme. A FOSA
                        // security (F) must name an account of the fixed-deposits account type. In
                        // both cases the whole balance is pledged as AmountToUse and ClassCode is
                        // set to MODULE_BOSA.
                        if (Fixed.BalType.EqualsIgnoreCase("S"))
                        {
                            SavingScheme objScheme = new SavingScheme().GetRecords(mDAL, Fixed.BalCode).SingleOrDefault();
                            if (objScheme == null)
                            {
                                throw new LantaBexException("Invalid Scheme Code " + Fixed.BalCode + " for FXD Security");
                            }
                            memberLoanFixedDeposits.SchemeCode = objScheme.SchemeCode;
                            memberLoanFixedDeposits.FXDType = "S";
                            memberLoanFixedDeposits.Balance = Fixed.BalAmount;
                            memberLoanFixedDeposits.AmountToUse = Fixed.BalAmount;
                            memberLoanFixedDeposits.ClassCode = MODULE_BOSA;
                            memberLoanFixedDeposits.LoanRefNo = LoanRefNoGenerated;

                            memberLoanFixedDeposits.SaveAsNew(mDAL, _saccoSettings.LatestDB);
                        }
                        else if (Fixed.BalType.EqualsIgnoreCase("F"))
                        {
                            MemberAccount objFOSAAccountSearch = new MemberAccount(_saccoSettings).GetRecords(mDAL, Fixed.BalCode).SingleOrDefault();
                            if (objFOSAAccountSearch == null)
                            {
                                throw new LantaBexException("Invalid Account Code " + Fixed.BalCode + " for FXD Security");
                            }

                            if (!objFOSAAccountSearch.AccountType.EqualsIgnoreCase(ACC_TYPE_FIXED_DEPOSITS_ACCOUNTS))
                            {
                                throw new LantaBexException("Invalid FOSA Fixed Account  " + Fixed.BalCode + " for FXD Security");
                            }
                            memberLoanFixedDeposits.FXDAccountNo = objFOSAAccountSearch.AccountNo;
                            memberLoanFixedDeposits.FXDType = "F";
                            memberLoanFixedDeposits.Balance = Fixed.BalAmount;
                            memberLoanFixedDeposits.AmountToUse = Fixed.BalAmount;
                            memberLoanFixedDeposits.ClassCode = MODULE_BOSA;
                            memberLoanFixedDeposits.LoanRefNo = LoanRefNoGenerated;

                            memberLoanFixedDeposits.SaveAsNew(mDAL, _saccoSettings.LatestDB);
                        }
                        else
                        {
                            throw new LantaBexException("Unsupported Bal Type " + Fixed.BalType + " for FXD Loan Security");
                        }
                    }
                }
            }

            // The returned reference number is the key of the application and of every guarantor,
            // witness, offset and security row written above.
            return LoanRefNoGenerated;
        }

    }
}
