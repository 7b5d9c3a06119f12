/*
 * Holds the values for a teller's cash transaction slip: who the member is, which account, the
 * amounts and balances before and after, and header details such as company, branch, teller and
 * report title. The class has no methods of its own, so each value is set by whoever builds it.
 * Most members are auto-properties, but the four amounts are public fields.
 */
using System.Data.SqlClient;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class TellerCashTransactionSlipSummary
    {
        public TellerCashTransactionSlipSummary()
        { }
        public string TransactionType
        {
            get;
            set;
        }
        public string MemberNo
        {
            get;
            set;
        }
        public string PayrollNo
        {
            get;
            set;
        }
        public string EmployerCode
        {
            get;
            set;
        }
        public string IDNumber
        {
            get;
            set;
        }
        public string AccountNo
        {
            get;
            set;
        }
        public string AccountName
        {
            get;
            set;
        }
        public string MemberNames
        {
            get;
            set;
        }
        public string Narration
        {
            get;
            set;
        }
        public string DocNo
        {
            get;
            set;
        }
        public string ATPNo
        {
            get;
            set;
        }
        public string DocDate
        {
            get;
            set;
        }
        public string DocTime
        {
            get;
            set;
        }
        /// <summary>
        /// These four amounts are plain fields, not properties, so code that reflects only over
        /// properties, such as TypeDescriptor-based data binding, will not see them, and they start
        /// at 0 until set.
        /// </summary>
        public decimal OldBalance;
        public decimal NewBalance;
        public decimal TransactionAmount;
        public decimal TotalAmount;
        /// <summary>
        /// The members from ReportDate onward describe the slip's header, not the transaction
        /// itself.
        /// </summary>
        public string ReportDate
        {
            get;
            set;
        }
        public string TellerName
        {
            get;
            set;
        }
        public string TellerAccount
        {
            get;
            set;
        }
        public string CurrenySymbol
        {
            get;
            set;
        }
        public string CompanyName
        {
            get;
            set;
        }
        public string CompanyAddress
        {
            get;
            set;
        }
        public string ReportTitle
        {
            get;
            set;
        }
        public string BranchCode
        {
            get;
            set;
        }
        public string BranchName
        {
            get;
            set;
        }

    }
}
