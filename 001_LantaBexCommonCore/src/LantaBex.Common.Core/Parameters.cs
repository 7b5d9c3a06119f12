/*
 * Reads two loan-approval switches from Main.TransStatus through the supplied DAL. Each method
 * runs its own query and returns true when at least one row for its ClassCode has Active='YES'. No
 * state is kept, so calls can come in any order.
 */
using System;
using System.Data;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    class Parameters
    {
        public Parameters()
        {

        }

        #region Finance
        public Boolean HRApprovalRequiredBeforeSavingLoanAppraisal(DAL mDAL)
        {
            // One matching row or several both give true; a missing or inactive row gives false.
            string strQry = "SELECT Active FROM Main.TransStatus WHERE ClassCode = 'HRAPRSLN' AND Active='YES'";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public Boolean HRApprovalRequiredBeforePostingLoan(DAL mDAL)
        {
            // Same rule as above, checked against a different ClassCode.
            string strQry = "SELECT Active FROM Main.TransStatus WHERE ClassCode = 'HRB4PT' AND Active='YES'";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion
    }
}
