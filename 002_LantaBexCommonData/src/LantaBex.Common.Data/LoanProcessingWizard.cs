/*
 * Gathers everything about one loan into a single mutable container: member, database name, serial
 * number and loan type as properties, plus appraisal, approval, posting, committee, application
 * and offset records as public fields.
 */
using System.Collections.Generic;

namespace LantaBex.Common.Data
{
    public class LoanDetails
    {
        public SaccoMember saccoMember { get; set; }
        public string DBName { get; set; }
        public string LoanSerialNumber { get; set; }
        public LoanTypes mLoanType { get; set; }
        public MemberBalancesSummary memberBalancesSummary { get; set; }
        #region Objects
        /// <summary>
        /// None of these fields is initialized here, so each list or object stays null until a
        /// caller assigns it.
        /// </summary>
        public List<AppraisalDeductions> mAppraisalDeductions;
        public List<AppraisalEarnings> mAppraisalEarnings;
        public List<AppraisalGuarantors> mAppraisalGuarantors;
        public List<AppraisalOtherLoans> mAppraisalOtherLoans;
        public List<AutoLnDistribution> mAutoLnDistribution;
        public AppraisalParameters mAppraisalParameters;
        public AppraisalReport mAppraisalReport;
        public LoanAppraisals mLoanAppraisals;
        public ApprovedLoans mApprovedLoans;
        public PostedLoans mPostedLoans;
        public List<LoanCommitteeApproval> mLoanCommitteeApproval;
        public MemberLoanApplicationDetails memberLoanApplicationDetails;
        public List<LoanOffsetDetails> mLoanOffsetDetails;
        #endregion
    }
}
