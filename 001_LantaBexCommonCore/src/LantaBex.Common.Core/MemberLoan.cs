/*
 * Reads a member's loans by summing loan and interest movements across the monthly statement
 * tables of one database. It returns one row per loan serial number, with loan type details and
 * issue and start dates joined in. GetAllLoans keeps the data access and settings it is given on
 * the instance and builds one SQL text. The column aliases match the property names read by
 * GetRecordsAsListOfObject.
 */
using System.Collections.Generic;

using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
  
    public class MemberLoan
    {
        private SaccoSettings _saccoSettings = null;
        private ServerDateTime _serverDateTime = null;
        private DAL _mDAL = null;
        public string LoanTypeCode { get; set; }
        public string LoanTypeName { get; set; }
        public string LoanSerialNumber { get; set; }
        public decimal LoanBalance { get; set; }
        public decimal InterestBalance { get; set; }
        public string IssueDate { get; set; }
        public string StartDate { get; set; }

        /// <summary>
        /// Loanee must not be null. When either DBName or PeriodCode is null, both are replaced by
        /// the latest values from settings, so a single value passed alone is dropped.
        /// </summary>
        public List<MemberLoan> GetAllLoans(DAL mDAL,SaccoSettings saccoSettings, ServerDateTime serverDateTime, SaccoMember Loanee, string DBName,string PeriodCode, string LoanSerialNumber)
        {
            _saccoSettings = saccoSettings;
            _serverDateTime = serverDateTime;
            _mDAL = mDAL;
            List<MemberLoan> lstLoans = new List<MemberLoan>();

            if ( Loanee == null)
            {
                throw new LantaBexException("MemberLoan.Loanee GetAllLoans, 'Loanee' is nullLoanee");
            }
            string strSQL = "";
            string pCode = "";
            int i = 0;

            if (DBName == null || PeriodCode == null)
            {
                DBName = _saccoSettings.LatestDB;
                PeriodCode = _saccoSettings.LatestPeriodCode;
            }

            //********************************
            //*********GET LOANS
            //********************************
            strSQL = "";
            // PeriodCode must parse as a whole number; it sets how many statement tables are read,
            // from 1 up to it. Numbers below 10 get a leading zero, so period 3 reads
            // MEM_STATEMENT03.
            for (i = 1; i <= System.Convert.ToInt32(PeriodCode); i++)
            {
                pCode = i < 10 ? "0" + System.Convert.ToString(i) : System.Convert.ToString(i);

                // Only rows with some loan or interest movement are kept, and each balance is
                // debit minus credit.
                strSQL = strSQL + " SELECT Employer_Code,Payroll_No,Reference_Code,(Loan_Dr-Loan_Cr) AS LoanBalance,(Interest_Dr-Interest_Cr) AS InterestBalance FROM  " + DBName + ".MEM_STATEMENT" + pCode + " WHERE Employer_Code='" + Utils.ReplaceChars(Loanee.EmployerCode) + "' AND Payroll_No='" + Utils.ReplaceChars(Loanee.PayrollNo) + "' AND (Loan_Dr>0 OR Loan_Cr>0 OR Interest_Dr>0 OR Interest_Cr>0) ";
                // A non-null serial number narrows every month to that one loan.
                if (LoanSerialNumber != null)
                {
                    strSQL = strSQL + " AND Reference_Code='" + Utils.ReplaceChars(LoanSerialNumber) + "' ";
                }

                // UNION ALL joins the monthly selects, with none after the last one, and keeps
                // duplicate rows so that every month's amounts are summed.
                if (i < System.Convert.ToInt32(PeriodCode))
                {
                    strSQL += " UNION ALL ";
                }
            }
            // The outer query sums the months per loan and finds the loan type by the first
            // character of the serial number. The left joins keep loans with no matching type or
            // in-service record, leaving those columns empty.
            strSQL = "SELECT Reference_Code AS LoanSerialNumber,B.LoanTypeCode,B.LoanTypeName,C.IssueDate,C.StartDate,SUM(A.LoanBalance) AS LoanBalance,SUM(A.InterestBalance) AS InterestBalance FROM  (" + strSQL + ")  A LEFT JOIN Main.LoanTypes B ON LEFT(A.Reference_Code,1)=B.LoanSerialIdentifier LEFT JOIN Main.LoansInService C ON A.Reference_Code=C.LoanSerialNumber  WHERE Reference_Code IS NOT NULL GROUP BY Employer_Code,Payroll_No,Reference_Code ";
            return mDAL.GetRecordsAsListOfObject<MemberLoan>(strSQL);
        }
    
    }
}
