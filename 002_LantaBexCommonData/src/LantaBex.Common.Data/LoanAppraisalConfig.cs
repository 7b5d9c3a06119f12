/*
 * Groups the lookup lists for loan appraisal: employers, payslip deductions and earnings, loan
 * types and credit accounts. Each list starts empty rather than null, and callers fill it.
 */
using System.Collections.Generic;

namespace LantaBex.Common.Data
{
    public class LoanAppraisalConfig
    {
        #region fieldMembers
        public List<Employer>           EmployerList = new List<Employer>();
        public List<PaySlipDeductions>  PayslipDeductionsList = new List<PaySlipDeductions>();
        public List<PaySlipEarnings>    PayslipEarningsList = new List<PaySlipEarnings>();
        public List<LoanTypes>          LoanTypesList = new List<LoanTypes>();
        public List<Account> CreditAccounts = new List<Account>();
        #endregion
    }
}
