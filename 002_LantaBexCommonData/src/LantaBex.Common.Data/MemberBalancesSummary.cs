/*
 * Plain data holders for a member's balances: a summary that pairs a SaccoMember with a list of
 * per-account MemberBalance entries and three totals, plus a class of single-letter string codes.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using LantaBex.Common.Utilities;
using System.ComponentModel.DataAnnotations;

namespace LantaBex.Common.Data
{
    public class MemberBalancesSummary
    {
        public SaccoMember MemberDetails { get; set; }
        public List<MemberBalance> MemberBals { get; set; }

        /// <summary>
        /// Whoever fills the object sets these totals. Nothing here derives them from MemberBals,
        /// so they can disagree with the list.
        /// </summary>
        public decimal TotalLoanBalance { get; set; }
        public decimal TotalDeposits { get; set; }
        public decimal TotalGuaranteedToOthers { get; set; }
    }

    public class MemberBalanceIDTypes
    {
        public const string SHARES_ID = "S";
        public const string LOANS_ID = "L";
        public const string INTEREST_ID = "I";
        public const string FOSA_ACC_ID = "F";
        public const string OTHERS_ID = "O";
    }

    public class MemberBalance
    {
        public string BalType { get; set; }
        public string BalCode { get; set; }
        public string BalName { get; set; }
        public decimal BalAmount { get; set; }
        public decimal InterestBalance { get; set; }
        public decimal TransAmount { get; set; }
        public string Description { get; set; }
        public decimal AccountActualBalance { get; set; }
        /// <summary>
        /// This is a public field, not a property, and it starts as an empty string like the four
        /// properties below.
        /// </summary>
        public string SchemeUsed = "" ;

        //Other Info
        public string AccountType { get; set; } = "";
        public string AccountTypeCode { get; set; } = "";
        public string AccountTypeName { get; set; } = "";
        public string AccountStatus { get; set; } = "";

    }
}
