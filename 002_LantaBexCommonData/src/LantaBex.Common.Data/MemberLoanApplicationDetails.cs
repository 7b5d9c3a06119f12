/*
 * Groups one loan application with its guarantors, witnesses, offsets, documents, member record,
 * balances and account lists into a single object with no logic of its own. Callers fill it
 * property by property.
 */
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MemberLoanApplicationDetails
    {
        //LOAN APPLICATION DETAILS
        public MemberLoanApplication memberLoanApplication { get; set; }
        public List<MemberLoanApplicationGuarantor> memberLoanApplicationGuarantor { get; set; }
        public List<MemberLoanApplicationWitnesses> memberLoanApplicationWitness { get; set; }

        public List<MemberLoanApplicationOffset> memberLoanApplicationOffset { get; set; }

        public List<MemberLoanApplicationDocs> memberLoanApplicationDocs { get; set; }
        public SaccoMember saccoMember { get; set; }

        public string DBName { get; set; }
        public string LoanRefNo { get; set; }
        public bool NormineeApprovalRequired { get; set; }
        public MemberBalancesSummary memberBalancesSummary { get; set; }
        public List<MemberBalance> FXDBalances { get; set; }
        /// <summary>
        /// Unlike the auto-properties above, which start null, these two public fields start as
        /// empty instances, so callers can use them without a null check.
        /// </summary>
        public List<Account> CreditAccounts = new List<Account>();
        public LoanTypes LoanType = new LoanTypes();
    }
}
