/*
 * Carries one guarantee link between a loanee and a guarantor: identity and contact text for both
 * parties, the loan it covers with its money figures as decimals and its dates as strings, and a
 * full SaccoMember record for each side. It has no logic of its own.
 */
namespace LantaBex.Common.Data
{
    public class GuarantorInfo
    {
        public string LoaneeMemberNo { get; set; }
        public string GuarantorMemberNo { get; set; }
        public string LoaneeName { get; set; }
        public string GuarantorName { get; set; }
        public string LoaneePhoneNo { get; set; }
        public string GuarantorPhoneNo { get; set; }
        public string LoanSerialNumber { get; set; }
        public string LoanTypeCode { get; set; }
        public string LoanTypeName { get; set; }
        public string IssueDate { get; set; }
        public string IssueDateInSKYFormat { get; set; }
        public decimal LoanAmount { get; set; }
        public decimal LoanBalance { get; set; }
        public decimal CommittedAmount { get; set; }
        public decimal PledgedAmt { get; set; }
        public string ExpectedEndDate { get; set; }
        /// <summary>
        /// Both detail objects are plain references that stay null until a caller sets them.
        /// </summary>
        public SaccoMember LoaneeDetails { get; set; }
        public SaccoMember GuarantorDetails { get; set; }
    }
}
