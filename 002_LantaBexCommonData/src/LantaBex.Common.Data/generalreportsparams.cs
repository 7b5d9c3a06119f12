/*
 * Holds the parameters for general reports. Four fields carry DataAnnotations Required and
 * StringLength rules. These rules apply only when a validator such as model binding or
 * Validator.TryValidateObject checks the object. All other fields are optional strings with no
 * attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace LantaBex.Common.Data
{
    public class GeneralReportsParams
    {
        [Required(ErrorMessage = "Report Type is Required")]
        [StringLength(100, ErrorMessage = "Report type cannot be more than  100 characters")]
        public string ReportType { get; set; }

        [Required(ErrorMessage = "Financial Year is Required")]
        [StringLength(10, ErrorMessage = "Financial Year cannot be more than  10 characters")]
        public string FinancialYear { get; set; }

        /// <summary>
        /// The maximum length is inclusive, so "12" passes and "123" fails. By default, Required
        /// also rejects empty and whitespace-only strings.
        /// </summary>
        [Required(ErrorMessage = "Financial Period is Required")]
        [StringLength(2, ErrorMessage = "Financial Period cannot be more than  2 characters")]
        public string FinancialPeriod { get; set; }

        [Required(ErrorMessage = "Report format is Required")]
        [StringLength(10, ErrorMessage = "Report format cannot be more than  10 characters")]
        public string ReportFormat { get; set; }

        /// <summary>
        /// These filters have no validation attributes, so null or any text passes. The consuming
        /// report code must interpret them.
        /// </summary>
        public string Branch { get; set; }
        public string AuditName { get; set; }
        public string Employer { get; set; }
        public string LoanType { get; set; }
        public string SchemeType { get; set; }
        public string FosaAccountType { get; set; }
        public string MemberType { get; set; }
        public string Gender { get; set; }
        public string MembershipDuration { get; set; }
        public string MembershipDurationCreteria { get; set; }
        public string JoinDate { get; set; }
        public string JoinDateCreteria { get; set; }
        public string MemberStatus { get; set; }
        public string SchemeBalanceCreteria { get; set; }
        public string LoanBalanceCreteria { get; set; }
        public string InterestBalanceCreteria { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string SortBy { get; set; }
        public string GroupLoansBy { get; set; }

        public GeneralReportsParams()
        {
        }
    }
}
