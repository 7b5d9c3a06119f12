/*
 * Holds the employer, branch, loan type and financial year lists offered to loan reports. Each
 * starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace LantaBex.Common.Data
{
    public class LoanReportsConfig
    {
        public List<Employer>       EmployerList = new List<Employer>();
        public List<Branches>       BranchesList = new List<Branches>();
        public List<LoanTypes>      LoansList    = new List<LoanTypes>();
        public List<FinancialYear>  YearsList    = new List<FinancialYear>();
    }
}
