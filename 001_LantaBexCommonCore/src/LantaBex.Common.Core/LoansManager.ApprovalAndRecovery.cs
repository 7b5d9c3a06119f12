/*
 * Handles three steps in a loan's life: working out when repayments start, recording an HR
 * affordability response, approving a loan, and taking loan interest and installments out of a
 * member's credited account. ApproveLoan checks the loan against its type's limits, guarantors and
 * any HR response, then rewrites the loan's ApprovedLoans row using the start date from
 * ProcessLoanStartDate. HRApproveAbility writes the HR repayment figure that ApproveLoan later
 * enforces when HR approval is required. RecoverLoansFromCredit must run inside a transaction
 * already open on mDAL. For each eligible loan it posts interest first, then reloads the member
 * account and posts principal from what is left.
 */
using System;
using System.Data;
using System.Linq;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System.Diagnostics;


namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {
        /// <summary>
        /// Returns the first repayment date for a loan type: today plus the type's LoanGracePeriod
        /// in months, split into zero-padded parts plus MySQL and user-format strings. Returns null
        /// when the type code matches no row or when anything throws.
        /// </summary>
        public xDate ProcessLoanStartDate(string LoanTypeCode)
        {
            // Every exception is only written to the debugger log and turned into null, so a
            // caller cannot tell a failed query from an unknown loan type.
            try
            {
                xDate sDate1 = null;
                // The inner query does the month arithmetic in the database with DATE_ADD on
                // CURRENT_DATE(), so the result follows the database server's clock rather than
                // the application's.
                string sSql =
                        "SELECT DAY(StartDate) AS DayNo,CAST(MONTHNAME(StartDate) AS CHAR) AS mName,MONTH(StartDate) AS mNo,YEAR(StartDate) AS mYearNo FROM " +
                        "(SELECT DATE_ADD(CURRENT_DATE(),INTERVAL LoanGracePeriod MONTH) AS StartDate FROM Main.LoanTypes WHERE LoanTypeCode='" + Utils.ReplaceChars(LoanTypeCode) + "') W ";
                using (DataTable dsListing = mDAL.GetRecordsAsDataTable(sSql))
                {
                    // Only the first row is used, because the method returns from inside the loop.
                    foreach (DataRow DataRow1 in dsListing.Rows)
                    {
                        sDate1 = new xDate();
                        sDate1.DayNo = DataRow1["DayNo"].ToString();
                        // MySQL DAY() gives no leading zero, so a single digit is padded, for
                        // example 7 becomes 07. MonthNo is padded the same way below.
                        if (sDate1.DayNo.Length == 1) sDate1.DayNo = "0" + sDate1.DayNo;

                        sDate1.MonthName = Convert.ToString(DataRow1["mName"] == DBNull.Value ? "" : DataRow1["mName"]);

                        sDate1.MonthNo = DataRow1["mNo"].ToString();

                        if (sDate1.MonthNo.Length == 1) sDate1.MonthNo = "0" + sDate1.MonthNo;

                        sDate1.YearNo = DataRow1["mYearNo"].ToString();
                        // Builds YYYY-MM-DD for storage and DD/MM/YYYY for display. Both depend on
                        // the padding above to keep a fixed width.
                        sDate1.FullDateInMySQL = sDate1.YearNo + "-" + sDate1.MonthNo + "-" + sDate1.DayNo;
                        sDate1.FullDateInUser = sDate1.DayNo + "/" + sDate1.MonthNo + "/" + sDate1.YearNo;

                        return sDate1;
                    }

                    // Reached only when the query returns no rows.
                    return null;
                }
            }
            catch (Exception er) { Debugger.Log(0, "", er.Message); return null; }
        }

        /// <summary>
        /// Records HR's response to a loan appraisal. It validates the request, computes a
        /// recommended amount from the monthly ability times the period, and saves both appraisal
        /// records. It writes an audit entry and returns the recommended amount.
        /// </summary>
        public decimal HRApproveAbility(string LoanSerialNumber,
                                        string MemberNo,
                                        string DBName,
                                        decimal HRAbilityAmount,
                                        int HRRepaymentPeriod,
                                        string Approval_Username,
                                        string ExternalUser_UserID,
                                        string HRResponse,
                                        string HRComments)
        {
            if (string.IsNullOrWhiteSpace(Approval_Username) && string.IsNullOrWhiteSpace(ExternalUser_UserID)) throw new LantaBexException("Invalid approval user/HR ID");
            if (string.IsNullOrWhiteSpace(DBName)) throw new LantaBexException("Specify DB");
            if (string.IsNullOrWhiteSpace(MemberNo)) throw new LantaBexException("Specify Member Number");
            if (string.IsNullOrWhiteSpace(LoanSerialNumber)) throw new LantaBexException("Specify Loan Serial Number");
            if (Utils.StringIsNullOrWhiteSpace(HRResponse)) throw new LantaBexException("Invalid HR Response");
            if (Utils.StringIsNullOrWhiteSpace(HRComments)) HRComments = "";
            // The match is case-insensitive and only accepts the two words Approved and Rejected.
            // Anything else is refused even though it passed the blank check above.
            if (!Utils.EqualsIgnoreCase(HRResponse, "Approved") && !Utils.EqualsIgnoreCase(HRResponse, "Rejected")) throw new LantaBexException("Invalid HR Response");

            SaccoMember pSaccoMember = new SaccoMember().GetRecords(mDAL, MemberNo).SingleOrDefault();

            // The loan type is taken from the first character of the serial number.
            // SingleOrDefault throws if more than one type matches.
            LoanTypes pLoanType = new LoanTypes().GetRecords(mDAL, null, LoanSerialNumber.Substring(0, 1).ToString()).SingleOrDefault();
            if (pLoanType == null) throw new LantaBexException("Invalid Loan Type");

            LoanDetails pLoanDetails = GetLoanDetails(DBName, LoanSerialNumber);
            if (pLoanDetails == null) throw new LantaBexException("Loan not found");
            if (pLoanDetails.mLoanAppraisals == null) throw new LantaBexException("Loan appraisal not found");
            // A loan that is already In-Service cannot have its HR figures changed.
            if (Utils.EqualsIgnoreCase(pLoanDetails.mLoanAppraisals.LoanStatus, "In-Service")) throw new LantaBexException("Loan Already posted");

            if (HRAbilityAmount < 0) throw new LantaBexException("Invalid Ability Amount");

            DBDataHelper helper = new DBDataHelper(mDAL, _saccoSettings);
            helper.GetMemberBOSALoanCountByType(pLoanType.LoanTypeCode, null, null, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, pSaccoMember, true);

            // The period is checked only against the type's maximum. There is no lower bound here.
            if (pLoanType.LoanMaxDuration < HRRepaymentPeriod) throw new LantaBexException("Maximum Repayment Period is " + pLoanType.LoanMaxDuration);

            // Example: an ability of 5,000 over 12 periods gives 60,000. If 50,000 was requested,
            // the next line cuts it to 50,000, and the one after cuts it again if the type's
            // LoanMaxAmount is lower.
            decimal pNewApprovedAmt = HRAbilityAmount * HRRepaymentPeriod;

            if (pNewApprovedAmt > pLoanDetails.mLoanAppraisals.RequestedAmount) pNewApprovedAmt = pLoanDetails.mLoanAppraisals.RequestedAmount;
            if (pNewApprovedAmt > pLoanType.LoanMaxAmount) pNewApprovedAmt = pLoanType.LoanMaxAmount;

            pLoanDetails.mAppraisalReport.RecommendedAmount = pNewApprovedAmt;
            pLoanDetails.mAppraisalReport.RepaymentPeriod = HRRepaymentPeriod;

            // HRApproved is set to Y for both accepted responses. HRResponse holds the actual
            // Approved or Rejected value that ApproveLoan checks.
            pLoanDetails.mLoanAppraisals.HRApproved = "Y";
            pLoanDetails.mLoanAppraisals.HRRepayAmt = HRAbilityAmount;
            pLoanDetails.mLoanAppraisals.HRUserID = ExternalUser_UserID;
            // The response date comes from the shared _serverDateTime field, not from the database
            // clock used by ProcessLoanStartDate.
            pLoanDetails.mLoanAppraisals.HRResponseDate = _serverDateTime.DateInMySQLFormat;
            pLoanDetails.mLoanAppraisals.HRResponse = HRResponse;
            pLoanDetails.mLoanAppraisals.HRComments = HRComments;

            // The dates are converted from user format to MySQL format before SaveAsEdit writes
            // the appraisal back.
            pLoanDetails.mLoanAppraisals.LoanDate = Utils.ConvertUserDateToMySQL(pLoanDetails.mLoanAppraisals.LoanDate);
            pLoanDetails.mLoanAppraisals.VerifyDate = Utils.ConvertUserDateToMySQL(pLoanDetails.mLoanAppraisals.VerifyDate);
            pLoanDetails.mLoanAppraisals.MemberAcceptanceDate = Utils.ConvertUserDateToMySQL(pLoanDetails.mLoanAppraisals.MemberAcceptanceDate);

            // The appraisal report is saved before the appraisal record. The two saves are
            // separate calls with no transaction opened in this method.
            pLoanDetails.mAppraisalReport.SaveAsEdit(mDAL, DBName, LoanSerialNumber);
            pLoanDetails.mLoanAppraisals.SaveAsEdit(mDAL, DBName, LoanSerialNumber);

            string sUserAudit = Utils.StringIsNullOrWhiteSpace(Approval_Username) ? ExternalUser_UserID : Approval_Username;
            new AuditManager(mDAL, _saccoSettings)
                           .AuditLog(sUserAudit, "Loans", "EditRecs",
                                    "HR Approved Loan Serial Number" + LoanSerialNumber + ": Ability=" + HRAbilityAmount + ",Period=" + HRRepaymentPeriod,
                                    "", "", null);

            return pNewApprovedAmt;
        }

        /// <summary>
        /// Approves an appraised loan for the given amount and period. It validates limits, loan
        /// counts, HR approval and guarantor cover, clears any rejection or deferral, marks the
        /// appraisal Approved and writes a fresh ApprovedLoans row. Returns true on success; every
        /// failed check throws LantaBexException.
        /// </summary>
        public bool ApproveLoan(string LoanSerialNumber,
                                string MemberNo,
                                string DBName,
                                decimal UserApprovedAmount,
                                int UserApprovedRepayPeriod,
                                string ApprovalUsername,
                                string ViolationReason,
                                bool IsMBankingAutoLoan = false)
        {
            if (string.IsNullOrWhiteSpace(ApprovalUsername)) throw new LantaBexException("Invalid approval user");

            if (string.IsNullOrWhiteSpace(DBName)) throw new LantaBexException("Specify DB");
            if (string.IsNullOrWhiteSpace(MemberNo)) throw new LantaBexException("Specify Member Number");
            if (string.IsNullOrWhiteSpace(LoanSerialNumber)) throw new LantaBexException("Specify Loan Serial Number");

            SaccoMember pSaccoMember = new SaccoMember().GetRecords(mDAL, MemberNo).SingleOrDefault();

            // As in HRApproveAbility, the loan type is identified by the first character of the
            // serial number.
            LoanTypes pLoanType = new LoanTypes().GetRecords(mDAL, null, LoanSerialNumber.Substring(0, 1).ToString()).SingleOrDefault();
            if (pLoanType == null) throw new LantaBexException("Invalid Loan Type");

            LoanDetails pLoanDetails = GetLoanDetails(DBName, LoanSerialNumber);
            if (pLoanDetails == null) throw new LantaBexException("Loan not found");
            if (pLoanDetails.mLoanAppraisals == null) throw new LantaBexException("Loan appraisal not found");
            if (Utils.EqualsIgnoreCase(pLoanDetails.mLoanAppraisals.LoanStatus, "In-Service")) throw new LantaBexException("Loan Already posted");

            // The application status is checked only when the appraisal is linked to an online
            // application. A missing application record skips both status checks.
            if (!Utils.StringIsNullOrWhiteSpace(pLoanDetails.mLoanAppraisals.OnlineApplicationNo))
            {
                MemberLoanApplication pLon = new MemberLoanApplication().GetRecords(mDAL, DBName, pLoanDetails.mLoanAppraisals.OnlineApplicationNo, null, null, null, null, null, null, "").SingleOrDefault();
                if (pLon!=null)
                {
                    if (Utils.EqualsIgnoreCase(pLon.ProcessStatus, "UserCancelled")) throw new LantaBexException("Member has cancelled loan application");
                    if (Utils.EqualsIgnoreCase(pLon.ProcessStatus, "Rejected")) throw new LantaBexException("Loan application has been rejected by HOD");
                }
            }

            decimal UserApprovedAmt = UserApprovedAmount;
            // Zero and negative amounts are refused before the limit checks, so a positive amount
            // is also guaranteed as the numerator for the installment division further down.
            if (UserApprovedAmt <= 0) throw new LantaBexException("Invalid Approved Amount");

            // The approved amount may be lower than requested but never higher. The next line also
            // caps it at the loan type's maximum.
            if (Convert.ToDecimal(pLoanDetails.mLoanAppraisals.RequestedAmount) < Convert.ToDecimal(UserApprovedAmt)) throw new LantaBexException("Cannot approve more than requested");
            if (Convert.ToDecimal(pLoanType.LoanMaxAmount) < UserApprovedAmt) throw new LantaBexException("Maximum for this loan is " + pLoanType.LoanMaxAmount);

            DBDataHelper helper = new DBDataHelper(mDAL, _saccoSettings);
            // LoansCount is the member's existing loans of this type. The new loan counts as one
            // more in the checks below.
            int LoansCount = helper.GetMemberBOSALoanCountByType(pLoanType.LoanTypeCode, null, null, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, pSaccoMember, true);
            if (pLoanType.LoanMaxDuration < UserApprovedRepayPeriod) throw new LantaBexException("Maximum Repayment Period is " + pLoanType.LoanMaxDuration);
            if (Utils.EqualsIgnoreCase(pLoanType.LoanDual, "yes"))
            {
                // Example: with MaxLoanType 3, a member holding 2 such loans passes (3 < 3 is
                // false), and one holding 3 is refused. A MaxLoanType of 1 or less never triggers
                // this check.
                if (Convert.ToInt32(pLoanType.MaxLoanType) < (LoansCount + 1) && Convert.ToInt32(pLoanType.MaxLoanType) > 1) throw new LantaBexException("Maximum number of this loan is " + pLoanType.MaxLoanType);
            }
            else
            {
                // For types that are not dual, any existing loan of the same type blocks approval.
                if ((LoansCount + 1) > 1) throw new LantaBexException("Maximum number of this loan is " + pLoanType.MaxLoanType);
            }

            // The separation of appraiser and approver is enforced only when
            // Utils.bolIsSaccoIxtatec is false. Even then IsMBankingAutoLoan lets the same user do
            // both. The comparison ignores case.
            if (!Utils.bolIsSaccoIxtatec)
            {
                if (pLoanDetails.mLoanAppraisals.AppraiseUser.ToLower() == ApprovalUsername.ToLower() && !IsMBankingAutoLoan)
                {
                    throw new LantaBexException("You cannot appraise and approve the same loan");
                }
            }

            if (new Parameters().HRApprovalRequiredBeforePostingLoan(mDAL))
            {
                if (!Utils.EqualsIgnoreCase(pLoanDetails.mLoanAppraisals.HRResponse, "Approved")) throw new LantaBexException("HR Approval is required before loan can be approved");
                // Checks the monthly installment against HR's figure. Example: 120,000 over 12
                // periods is 10,000, which must not exceed HRRepayAmt. A repay period of zero
                // raises DivideByZeroException here.
                if ((UserApprovedAmount / UserApprovedRepayPeriod) > pLoanDetails.mLoanAppraisals.HRRepayAmt) throw new LantaBexException("HR Approval max allowable repay is " + pLoanDetails.mLoanAppraisals.HRRepayAmt);
            }

            // Guarantor cover is checked only for types whose NoGuarantorsRequired is N. The
            // committed shares of all appraisal guarantors must together reach the approved
            // amount.
            if (Utils.EqualsIgnoreCase(pLoanType.NoGuarantorsRequired, "N"))
            {
                decimal pTotalGuaranteed = 0;
                foreach (AppraisalGuarantors Guar in pLoanDetails.mAppraisalGuarantors) pTotalGuaranteed += Guar.SharesToCommit;
                if (pTotalGuaranteed < UserApprovedAmt) throw new LantaBexException("Insufficient Guarantors. Total Guaranteed = " + pTotalGuaranteed);
            }

            //IF LOAN WAS EARLIER REJECTED BUT NOW APPROVED THEN DELETE FROM rejected AND deferred
            mDAL.ExecuteQuery("DELETE FROM " + DBName + ".RejectedLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(LoanSerialNumber) + "'");
            // Deferred-loan rows are cleared the same way as rejected ones, so an approved loan is
            // no longer listed as deferred.
            mDAL.ExecuteQuery("DELETE FROM " + DBName + ".DeferredLoans WHERE LoanSerialNumber='" + Utils.ReplaceChars(LoanSerialNumber) + "'");

            xDate pStartDate = new xDate();
            pStartDate = ProcessLoanStartDate(pLoanType.LoanTypeCode);

            // CurrDate supplies the approval month and the approval date written to ApprovedLoans
            // below.
            CurrDate mtDate = new CurrDate(mDAL);

            pLoanDetails.mLoanAppraisals.ApproveUser = ApprovalUsername;
            pLoanDetails.mLoanAppraisals.LoanStatus = "Approved";

            // The dates are converted back to MySQL format for SaveAsEdit, as in HRApproveAbility.
            // MemberAcceptanceDate is not converted here.
            pLoanDetails.mLoanAppraisals.LoanDate = Utils.ConvertUserDateToMySQL(pLoanDetails.mLoanAppraisals.LoanDate);
            pLoanDetails.mLoanAppraisals.VerifyDate = Utils.ConvertUserDateToMySQL(pLoanDetails.mLoanAppraisals.VerifyDate);

            // HRResponseDate is converted only when it parses with the configured user DateFormat.
            // Otherwise it is saved as it is.
            if(Utils.IsValidUserDate(pLoanDetails.mLoanAppraisals.HRResponseDate, _saccoSettings.DateFormat))
            {
                pLoanDetails.mLoanAppraisals.HRResponseDate = Utils.ConvertUserDateToMySQL(pLoanDetails.mLoanAppraisals.HRResponseDate);
            }
            
            // The appraisal is saved as Approved before the in-service check on the next line.
            // That check throws if the loan is already in service.
            pLoanDetails.mLoanAppraisals.SaveAsEdit(mDAL, DBName, LoanSerialNumber);

            if (new LoansInService().GetRecords(mDAL, pLoanDetails.LoanSerialNumber).SingleOrDefault() != null) throw new LantaBexException("Loan Exists in Service");

            // Any earlier approval row for this serial is removed first, so approving again
            // replaces the row instead of adding a second one.
            new ApprovedLoans().Delete(mDAL, DBName, LoanSerialNumber);

            pLoanDetails.mApprovedLoans = new ApprovedLoans();
            pLoanDetails.mApprovedLoans.ApprovalPeriod = mtDate.MonthNo;
            // Installment is the approved amount divided evenly by the period. For example,
            // 120,000 over 12 gives 10,000 per period.
            pLoanDetails.mApprovedLoans.InstallmentAmount = UserApprovedAmt / UserApprovedRepayPeriod;
            pLoanDetails.mApprovedLoans.ApprovedAmount = UserApprovedAmt;
            // The start fields all come from the grace-period date, so repayments begin
            // LoanGracePeriod months after the day of approval.
            pLoanDetails.mApprovedLoans.AprvStart = pStartDate.FullDateInMySQL;
            pLoanDetails.mApprovedLoans.Commission = 0;
            pLoanDetails.mApprovedLoans.ConstantAmt = UserApprovedAmount;
            pLoanDetails.mApprovedLoans.ConstantInt = pLoanType.ConstantInt;
            pLoanDetails.mApprovedLoans.DateOfApproval = mtDate.DateInMySQL;
            pLoanDetails.mApprovedLoans.PostedAmt = 0;
            pLoanDetails.mApprovedLoans.RepaymentPeriod = UserApprovedRepayPeriod;
            pLoanDetails.mApprovedLoans.StartMonthName = pStartDate.MonthName;
            pLoanDetails.mApprovedLoans.StartPeriod = pStartDate.MonthNo;
            pLoanDetails.mApprovedLoans.StartYear = Convert.ToInt32(pStartDate.YearNo);
            pLoanDetails.mApprovedLoans.ViolatesLP = "N";
            pLoanDetails.mApprovedLoans.LoanSerialNumber = LoanSerialNumber;
            pLoanDetails.mApprovedLoans.SaveAsNew(mDAL, DBName);

            // The username is written in lower case, matching the case-insensitive comparison used
            // when approving.
            new AuditManager(mDAL, _saccoSettings).AuditLog(ApprovalUsername.ToLower(), "Loans", "AddRecs", "(.NET) Approved Loan Serial Number " + LoanSerialNumber, "", "", "");

            return true;
        }

        /// <summary>
        /// Recovers loan interest and installments from a member account that has just been
        /// credited. It walks the member's running loans that the credit type allows and, for each
        /// one, posts interest and then principal, each limited by the account's available balance.
        /// Staff may be exempt from the principal limit.
        /// </summary>
        public void RecoverLoansFromCredit(string strCustomerAccUserCode,
                   string strCustomerAccSysCode,
                   string strEmpCode,
                   string strPayrollNo,
                   string strCurrDateInUser,
                   ServerDateTime serverDateTime,
                   string strCreditType,
                   string strCallerDBName,
                   string strCallerPeriodCode,
                   string strCallerPeriodName,
                   string strCallerUserName,
                   string BranchCode,
                   bool bolRecoverFromPresetCreditType = false,
                   string strDocNo = "",
                   bool IsHRMSIntegration = false)
        {
            if (!IsHRMSIntegration)
            {
                if (Utils.IsDebugMode()) throw new LantaBexException("Add code to handle Amortized loans. See latest jalvarex code");
                if (Utils.IsDebugMode()) throw new LantaBexException("Also add check on AmountAlreadyPaidForTheMonth this is per sacco preference");
            }

            // All interest and principal postings for every loan run in the caller's transaction.
            // Any exception part-way through leaves commit or rollback to the caller.
            if (mDAL.GetTransaction() == null) throw new LantaBexException("RecoverLoansFromCredit must be called in SQL Transaction");

            decimal i_towposting;
            i_towposting = 0;
            decimal availbalance;
            availbalance = 0;
            string sSql = "";
            // A blank document number is stored as N/A on every posting.
            if (Utils.StringIsNullOrWhiteSpace(strDocNo)) strDocNo = "N/A";
            bool bIsStaff = false;

            DBDataHelper oHelper = new DBDataHelper(mDAL, _saccoSettings);
            Accounting oAccountingManager = new Accounting(mDAL, _saccoSettings, serverDateTime, _AllFinPeriods, null);

            if (Utils.StringIsNullOrWhiteSpace(strEmpCode)) throw new LantaBexException("Invalid EmpCode");
            if (Utils.StringIsNullOrWhiteSpace(strPayrollNo)) throw new LantaBexException("Invalid PayrollNo");
            if (Utils.StringIsNullOrWhiteSpace(strCustomerAccUserCode)) throw new LantaBexException("Invalid Customer AccNo");
            if (Utils.StringIsNullOrWhiteSpace(strCustomerAccSysCode)) throw new LantaBexException("Invalid Customer Acc SysCode");

            if (Utils.bolIsSaccoJalvarex)
            {
                if (oHelper.IsStaff(strEmpCode, strPayrollNo, false) || oHelper.IsDirector(strEmpCode, strPayrollNo))
                {
                    bIsStaff = true;
                }
            }

            // A null credit type becomes an empty string, so the checks below see an empty string.
            // It then matches no branch and ends in the Unknown Credit Type exception, or in the
            // preset-type exception.
            if (Utils.StringIsNullOrWhiteSpace(strCreditType)) strCreditType = "";

            // Selects the member's in-service loans, matched through employer code and payroll
            // number, that have started by the server date and still have a balance. The loan and
            // interest ledger accounts and their sysCodes come through the two joins on
            // AccountsList.
            sSql = "SELECT CAST(A.IssueDate AS CHAR) AS IssueDate,B.LoanTypeName,A.LoanSerialNumber,A.MemberNumber AS MemberNo,A.LoanAmount,A.InstallmentAmount,A.Interest,A.InterestType,A.LoanBalance,B.LoanTypeCode,B.LoanAccount,C.sysCode AS LoanAccountSysCode,B.InterestAccount,D.sysCode AS InterestAccountSysCode FROM " +
                                "Main.LoansInService A LEFT JOIN Main.LoanTypes B ON A.LoanType=B.LoanSerialIdentifier " +
                                "LEFT JOIN Main.AccountsList C ON B.ClassCode=C.ClassCode AND B.LoanAccount=C.UserCode " +
                                "LEFT JOIN Main.AccountsList D ON B.ClassCode=D.ClassCode AND B.InterestAccount=D.UserCode " +
                                "LEFT JOIN Main.MembersMasterFile E ON A.MemberNumber=E.MemberNo " +
                                "WHERE E.EmployerCode='" + Utils.ReplaceChars(strEmpCode) + "' AND E.PayrollNo='" + Utils.ReplaceChars(strPayrollNo) + "' " +
                                "AND (TO_DAYS(A.StartDate)<=TO_DAYS('" + serverDateTime.DateInMySQLFormat + "')) AND LoanBalance>0 ";

            // With a preset credit type, loans are limited to the loan types linked to that credit
            // name. Otherwise each credit type relies on a per-loan flag, or for Dividends on
            // either RecFromChqs or the type's RecDividends flag.
            if (bolRecoverFromPresetCreditType)
            {
                if (Utils.StringIsNullOrWhiteSpace(strCreditType)) throw new LantaBexException("bolRecoverFromPresetCreditType invalid credit type");
                sSql = sSql + " AND (B.LoanTypeCode IN (SELECT LoanTypeCode FROM Main.BOSACreditTypesLinkAdvances WHERE CreditName='" + Utils.ReplaceChars(strCreditType) + "'))";
            }
            else if (Utils.EqualsIgnoreCase(strCreditType, "Refund"))
            {
                sSql = sSql + " AND A.RecFromRefunds='Y' ";
            }
            else if (Utils.EqualsIgnoreCase(strCreditType, "Cheque"))
            {
                sSql = sSql + " AND A.RecFromChqs='Y' ";
            }
            else if (Utils.EqualsIgnoreCase(strCreditType, "Dividends"))
            {
                sSql = sSql + " AND (A.RecFromChqs='Y' OR B.RecDividends='Y') ";
            }
            else if (Utils.EqualsIgnoreCase(strCreditType, "Deposit"))
            {
                sSql = sSql + " AND A.RecFromCashDep='Y'  ";
            }
            else
            {
                throw new LantaBexException("Unknown Credit Type when recovering Loan");
            }

            using (DataTable dsListing = mDAL.GetRecordsAsDataTable(sSql))
            {
                foreach (DataRow DataRow1 in dsListing.Rows)
                {

                    if (availbalance < 0)
                    {
                        availbalance = 0;
                    }

                    // An InterestType other than Reducing Balance, including blank, is charged as
                    // flat rate below.
                    string strLoanInterestAccountType = Convert.ToString(DataRow1["InterestType"] == DBNull.Value ? "" : DataRow1["InterestType"]);

                    string strDebitUserCode = Convert.ToString(DataRow1["LoanAccount"] == DBNull.Value ? "" : DataRow1["LoanAccount"]);
                    string strDebitSysCode = Convert.ToString(DataRow1["LoanAccountSysCode"] == DBNull.Value ? "" : DataRow1["LoanAccountSysCode"]);

                    string strDebitUserCode2 = Convert.ToString(DataRow1["InterestAccount"] == DBNull.Value ? "" : DataRow1["InterestAccount"]);
                    string strDebitSysCode2 = Convert.ToString(DataRow1["InterestAccountSysCode"] == DBNull.Value ? "" : DataRow1["InterestAccountSysCode"]);

                    string strLoanChargeDate = Convert.ToString(DataRow1["IssueDate"] == DBNull.Value ? "" : DataRow1["IssueDate"]);
                    string strLoanSerialNumber = Convert.ToString(DataRow1["LoanSerialNumber"] == DBNull.Value ? "" : DataRow1["LoanSerialNumber"]);
                    string strLoanTypeName = Convert.ToString(DataRow1["LoanTypeName"] == DBNull.Value ? "" : DataRow1["LoanTypeName"]);

                    decimal LoanBalance = Convert.ToDecimal(DataRow1["LoanBalance"] == DBNull.Value ? "0" : DataRow1["LoanBalance"]);
                    decimal LoanAmount = Convert.ToDecimal(DataRow1["LoanAmount"] == DBNull.Value ? "0" : DataRow1["LoanAmount"]);
                    decimal LoanInterest = Convert.ToDecimal(DataRow1["Interest"] == DBNull.Value ? "0" : DataRow1["Interest"]);

                    // The member account is reloaded for every loan so that each loan sees the
                    // balance left by the postings for earlier loans. It must belong to the same
                    // employer and payroll as the loans.
                    MemberAccount pSaccoMemberAcc =
                    new MemberAccount(_saccoSettings).GetRecords(mDAL, strCustomerAccUserCode, Utils.MODULE_BOSA, false, strEmpCode, strPayrollNo, false, "")
                    .SingleOrDefault();
                    if (pSaccoMemberAcc == null) throw new LantaBexException("Account " + strCustomerAccUserCode + " does not belong to EmpCode '" + strEmpCode + "' PayrollNo '" + strPayrollNo + "'");

                    // The account number must resolve to the same system code the caller passed.
                    // The comparison ignores case.
                    if (!Utils.EqualsIgnoreCase(pSaccoMemberAcc.AccountSysCode, strCustomerAccSysCode)) throw new LantaBexException("Customer SysCode does not match");

                    availbalance = pSaccoMemberAcc.AvailableBalance;



                    // Interest is a percentage of the current balance for Reducing Balance loans
                    // and of the original amount otherwise. Example: a balance of 10,000 at 1.5
                    // gives 150, while a flat loan of 50,000 at 1.5 gives 750.
                    if (Utils.EqualsIgnoreCase(strLoanInterestAccountType, "Reducing Balance"))
                    {
                        i_towposting = (LoanBalance * LoanInterest) / 100;
                    }
                    else //FLAT RATE
                    {
                        i_towposting = (LoanAmount * LoanInterest) / 100;
                    }

                    if (i_towposting < 0) i_towposting = 0;

                    // Interest is cut to what the account can pay. For example, with 400 available
                    // and 750 due, 400 is posted.
                    if (i_towposting > availbalance)
                    {
                        i_towposting = availbalance;
                        availbalance = 0;
                    }

                    if (i_towposting > 0 && LoanBalance > 1)
                    {
                        // Posts the interest between the member account and the loan type's
                        // interest account, using the loan serial as reference. The member ledger
                        // entry follows with type INP.
                        oAccountingManager.PostTransaction(strCallerDBName,
                                                            strCallerPeriodCode,
                                                            strCallerPeriodName,
                                                            pSaccoMemberAcc.AccountNo,
                                                            pSaccoMemberAcc.AccountSysCode,
                                                            strDebitUserCode2,
                                                            strDebitSysCode2,
                                                            "INT REPAYMENT",
                                                            strDocNo, i_towposting,
                                                            strCallerUserName,
                                                            strLoanSerialNumber,
                                                            strLoanSerialNumber,
                                                            "Interest Repayment from " + strCreditType + "[ " + strLoanTypeName + " ]",
                                                            strEmpCode,
                                                            strPayrollNo,
                                                            strEmpCode,
                                                            strPayrollNo,
                                                            strCurrDateInUser,
                                                            BranchCode,
                                                            null,
                                                            "");

                        oAccountingManager.PostMemberTransaction(strCallerDBName,
                                                                            strCallerPeriodCode,
                                                                            strEmpCode,
                                                                            strPayrollNo,
                                                                            null,
                                                                            strLoanSerialNumber,
                                                                            strDocNo,
                                                                            "INP",
                                                                            "Interest Repay From " + strCreditType + "[ " + strLoanTypeName + " ]",
                                                                            0, 0, 0, 0, 0, i_towposting, "");
                    }

                    // The account is read again so that the principal cap uses the balance left
                    // after the interest posting. A negative balance is treated as 0.
                    pSaccoMemberAcc = new MemberAccount(_saccoSettings).GetRecords(mDAL, strCustomerAccUserCode, Utils.MODULE_BOSA, false, strEmpCode, strPayrollNo, false, "").SingleOrDefault();
                    availbalance = pSaccoMemberAcc.AvailableBalance;
                    if (availbalance < 0) availbalance = 0;
                    i_towposting = 0;

                    decimal InstallmentAmount = Convert.ToDecimal(DataRow1["InstallmentAmount"] == DBNull.Value ? "0" : DataRow1["InstallmentAmount"]);
                    // The stored installment is passed through GetLoanRepayAmountEx with the
                    // serial number and issue date before use. For Dividends it is then replaced
                    // by the full balance, so dividends can clear the loan.
                    InstallmentAmount = GetLoanRepayAmountEx(strLoanSerialNumber, strLoanChargeDate, InstallmentAmount);
                    if (Utils.EqualsIgnoreCase(strCreditType, "Dividends"))
                    {
                        InstallmentAmount = LoanBalance;
                    }

                    // Principal is the installment, limited to the balance. Example: installment
                    // 2,500 on a balance of 10,000 gives 2,500. Installment 5,000 on a balance of
                    // 3,000 gives 3,000. An installment of 0 or less gives 0.
                    if (LoanBalance > InstallmentAmount)
                    {
                        i_towposting = InstallmentAmount > 0 ? InstallmentAmount : 0;
                    }
                    else
                    {
                        i_towposting = InstallmentAmount > 0 ? LoanBalance : 0;
                    }

                    if (i_towposting >= LoanBalance)//FOR AMORTIZED LOANS 
                    {
                        i_towposting = LoanBalance;
                    }

                    if (i_towposting < 0) i_towposting = 0;

                    // Non-staff principal is limited to the available balance, for example 1,200
                    // available against 2,500 due posts 1,200. Staff and directors get the full
                    // installment even when it exceeds the balance.
                    if (i_towposting > availbalance && !bIsStaff)
                    {
                        i_towposting = availbalance;
                    }

                    if (i_towposting > 0 && LoanBalance > 0)
                    {
                        // Posts principal between the member account and the loan type's loan
                        // account, with LN REPAYMENT as type. The member ledger entry follows with
                        // type LNP.
                        oAccountingManager.PostTransaction(strCallerDBName,
                                                            strCallerPeriodCode,
                                                            strCallerPeriodName,
                                                            pSaccoMemberAcc.AccountNo,
                                                            pSaccoMemberAcc.AccountSysCode,
                                                            strDebitUserCode,
                                                            strDebitSysCode,
                                                            "LN REPAYMENT",
                                                            strDocNo, i_towposting,
                                                            strCallerUserName,
                                                            strLoanSerialNumber,
                                                            strLoanSerialNumber,
                                                            "Loan Repayment from " + strCreditType + "[ " + strLoanTypeName + " ]",
                                                            strEmpCode,
                                                            strPayrollNo,
                                                            strEmpCode,
                                                            strPayrollNo,
                                                            strCurrDateInUser,
                                                            BranchCode,
                                                            null,
                                                            "");

                        oAccountingManager.PostMemberTransaction(strCallerDBName,
                                                                        strCallerPeriodCode,
                                                                        strEmpCode,
                                                                        strPayrollNo,
                                                                        null,
                                                                        strLoanSerialNumber,
                                                                        strDocNo,
                                                                        "LNP",
                                                                        "Loan Repay From " + strCreditType + "[ " + strLoanTypeName + " ]",
                                                                        0, 0, 0, i_towposting, 0, 0, "");
                    }
                }

                // Returns once every selected loan has been processed. With no matching loans,
                // nothing is posted.
                return;
            }
        }
    }
}
