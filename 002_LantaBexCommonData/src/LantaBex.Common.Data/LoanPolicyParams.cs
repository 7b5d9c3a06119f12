/*
 * Looks up single loan policy settings in Main.LoanPolicyParameters by their full text key and
 * returns them as strings. A nested class holds those text keys as constants.
 */
using System;
using System.Data;
using System.Linq;

using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public static class LoanPolicyParameters
    {
        /// <summary>
        /// Returns the ParamValue of the first matching row as text. A stored NULL and a missing
        /// row both give "0", so callers cannot tell an unset parameter from one set to zero. A
        /// null ParamName throws NullReferenceException at ParamName.ToString() before any query
        /// runs.
        /// </summary>
        public static string GetLoanPolicyParam(string ParamName, DAL mDAL)
        {
            string SQL = "SELECT ParamValue FROM Main.LoanPolicyParameters WHERE Parameter='"+Utilities.Utils.ReplaceChars(ParamName.ToString())+"'";
            using (DataTable mdt = mDAL.GetRecordsAsDataTable(SQL, UtilityMeths.GetOwnMethodName(), UtilityMeths.GetOwnFilename(), UtilityMeths.GetOwnLineNumber()))
            {
                foreach (DataRow mRow in mdt.Rows)
                {
                    // Returning inside the loop stops at the first row, so any further rows with
                    // the same Parameter are never read.
                    return Convert.ToString(mRow["ParamValue"] == DBNull.Value ? 0 : mRow["ParamValue"]);
                }
                return "0";
            }
        }
        /// <summary>
        /// Holds only constants, and the empty constructor creates an instance with no state. The
        /// constant values are whole phrases. When one is passed as ParamName, it finds a row only
        /// if the Parameter column holds the same wording.
        /// </summary>
        public class LoanPolicyParams
        {
            public LoanPolicyParams()
            {
            }

            #region Definition of Parameters

            public const string ID_GetMAXimumNumberofTimesToGuarantee = "MAXimum Number of times to guarantee";
            public const string ID_GetMINimumNumberofMonthsRequiredToQualifyForLoan = "MINimum number of months required to qualify for loan";
            public const string ID_GetMINimumAmountofSharesToQualifyForLoan = "MINimum amount of shares to qualify for loan";
            /// <summary>
            /// The text names a percentage such as 66.67, but GetLoanPolicyParam still returns the
            /// value as a string for the caller to parse.
            /// </summary>
            public const string ID_GetMAXimumDeductableAmountFromSalary = "MAXimum deductable amount from Salary in percentage eg 66.67";
            public const string ID_GetMINmumNumberofGuarantors = "MINimum number of guarantors";
            public const string ID_GetMAXimumNumberofGuarantors = "MAXimum number of guarantors";
            public const string ID_GetMinimumNumberOfNextOfKin = "MINimum number of next of kin";
            public const string ID_GetMINimumMemberAge = "MINimum member age";
            public const string ID_GetMINimumAgeforNextOfKin = "MINimum age for next of kin";
            public const string ID_GetMinimumSharesPerMonth = "MINimum Share Contribution Per Month";
            public const string ID_GetWaitingDurationOnShareBoostByCash = "Waiting duration(in Months) on Share Boost by cash";
            public const string ID_GetWaitingDurationOnLoanClearanceByCash = "Waiting duration(in Months) on Loan Clearance by cash";
            public const string ID_GetWithdrawalCharges = "Withdrawal Charges";
            public const string ID_GetWithdrawalNoticePeriod = "Withdrawal Notice period (in days)";
            public const string ID_GetRoundUpInterestBy = "Round Up Interest up to the nearest";
            public const string ID_GetNoOfMnthsToWaitForIntOnNewLoan = "How long a new loan takes Before Accrues Interest (In Mnths)";
            public const string ID_GetNoOfMnthsToWaitChargeInterest = "After how long Interest on Loan is Charged (In Mnths)";
            public const string ID_GetCommissionOnEFTTransactions = "E.F.T Charges on Loans Issued Thro Bank";
            public const string ID_GetMontlyInterestDate = "All Calculated Interest is Assumed to be on the Date (Day)";
            public const string ID_GetEntranceFee = "Entrance Fee Charges";
            public const string ID_GetWithdrawalChargesPercent = "Withdral Charge in percentage [%]";

            #endregion
        }
    }
}
