/*
 * Loads loan-product settings from Main.LoanTypes into LoanTypes objects and writes one object
 * back as a new or edited row. GetRecords picks one of four SELECT texts according to the Utils
 * deployment flags, adds optional filters, runs the query through the DAL and copies each DataRow
 * into a fresh object. DBNull becomes an empty string, zero or a fixed default along the way.
 * SaveAsNew and SaveAsEdit go the other way: they build an INSERT or UPDATE from the instance's
 * properties, writing NULL for blank strings, and return the DAL's integer result. Most bool
 * properties, the USSD amounts, the account sys codes and SchemeUsedName are only filled on load;
 * AllowOnlineApplication is the only bool written back.
 */
using System.Collections.Generic;
using LantaBex.Common.Utilities;
using static LantaBex.Common.Utilities.Utils;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// LoanTypes
    /// </summary>
    public class LoanTypes
    {
        /// <summary>
        /// Key of a loan product: GetRecords filters and groups on it, and SaveAsEdit writes it as
        /// a new value while finding the row by a separate reference code.
        /// </summary>
        public string LoanTypeCode { get; set; }
        public string LoanShortName { get; set; }
        /// <summary>
        /// Matched by the loanPrefix argument of GetRecords, not by loanTypeCode.
        /// </summary>
        public string LoanSerialIdentifier { get; set; }
        public string LoanTypeName { get; set; }
        /// <summary>
        /// Decimal properties read 0 from a DBNull column and are always written as quoted text,
        /// never as NULL.
        /// </summary>
        public decimal Percentage { get; set; }
        /// <summary>
        /// String settings like this one keep whatever text the column holds, with "" for DBNull; a
        /// blank or whitespace value is saved back as NULL.
        /// </summary>
        public string LoanDual { get; set; }
        public string LoanFlatRate { get; set; }
        public string LoanReducingBalance { get; set; }
        /// <summary>
        /// Integer settings read 0 from DBNull and are saved as their quoted ToString text, for
        /// example '0'.
        /// </summary>
        public int LoanMaxDuration { get; set; }
        public int LoanNumOfTimesShares { get; set; }
        public decimal LoanMaxAmount { get; set; }
        public decimal LoanRoundOff { get; set; }
        public int LoanGracePeriod { get; set; }
        public int WaitingPeriod { get; set; }
        /// <summary>
        /// Joined to AccountsList.UserCode within the same ClassCode to produce LoanAccountSysCode.
        /// </summary>
        public string LoanAccount { get; set; }
        public decimal Commission { get; set; }
        /// <summary>
        /// Joined to AccountsList.UserCode within the same ClassCode to produce
        /// InterestAccountSysCode.
        /// </summary>
        public string InterestAccount { get; set; }
        public string RepayFormular { get; set; }
        public string LoanUsed { get; set; }
        public string SchemeUsed { get; set; }
        public string UsesSalary { get; set; }
        public string AccHeldInTrust { get; set; }
        public string PrdCd { get; set; }
        public string UseCommittedShares { get; set; }
        public string ClearSameCalendarYear { get; set; }
        /// <summary>
        /// Part of both account joins, so a product whose ClassCode differs from its accounts'
        /// class gets empty sys codes.
        /// </summary>
        public string ClassCode { get; set; }
        public string AccCreditLiab { get; set; }
        public string AllowLnOfSameType { get; set; }
        public string RecomendDormant { get; set; }
        public string ConstantInt { get; set; }
        public string MFILoan { get; set; }
        public string RecomendDefault { get; set; }
        public int MaxLoanType { get; set; }
        public decimal SalaryPerc { get; set; }
        public decimal MinInterest { get; set; }
        public string UsesDividends { get; set; }
        public decimal DividendPerc { get; set; }
        public string NoGuarantorsRequired { get; set; }
        public string NoDeductionRequired { get; set; }
        public string ProductClosed { get; set; }
        public string IgnoreSalComputationIfBlank { get; set; }
        public string IsFosaLoan { get; set; }
        public string IsFosaAdvance { get; set; }
        public string IsIntrCatDefined { get; set; }
        public string RequiresSalary { get; set; }
        public string RecFromSal { get; set; }
        public string RecFromCashDep { get; set; }
        public string RecFromChqs { get; set; }
        public string RecFromRefunds { get; set; }
        public string RecAuto { get; set; }
        public string DebitLoanWithTotalInterestOnPosting { get; set; }
        public string RecDividends { get; set; }
        public string IsRefinanceLoan { get; set; }
        public string AllowTopUp { get; set; }
        public string RecAutoAfterDefaultMonths { get; set; }
        /// <summary>
        /// True only when the loaded column text matches "Y". Under bolIsSaccoIxberix the query
        /// supplies a literal 'Y'. Neither save method writes this value.
        /// </summary>
        public bool IsAmortized { get; set; }
        /// <summary>
        /// Set only inside this class, in GetRecords, from SavingSchemes.SchemeName through a LEFT
        /// JOIN on SchemeUsed; it is "" when no scheme row matches.
        /// </summary>
        public string SchemeUsedName { get; private set; }
        /// <summary>
        /// Loaded from IsMobileLoan, AllowPhoneRequests or IsUSSD depending on the branch. Unlike
        /// the other strings it defaults to "N" rather than "" on DBNull.
        /// </summary>
        public string IsUSSD { get; set; }
        /// <summary>
        /// Under bolIsSaccoIxberix the query returns LoanMaxAmount here. Under bolIsSaccoCosmo or
        /// bolIsSaccoPrinonor the loaded value is replaced by LoanMaxAmount after the row is read.
        /// </summary>
        public decimal MaxUSSDAmount { get; set; }
        /// <summary>
        /// Always 0 under bolIsSaccoIxberix, where the query selects a literal 0.
        /// </summary>
        public decimal MinUSSDAmount { get; set; }
        /// <summary>
        /// The AccountsList.sysCode matched to LoanAccount; "" when the LEFT JOIN finds no account.
        /// </summary>
        public string LoanAccountSysCode { get; set; }
        /// <summary>
        /// The AccountsList.sysCode matched to InterestAccount; "" when the LEFT JOIN finds no
        /// account.
        /// </summary>
        public string InterestAccountSysCode { get; set; }

        //SACCO
        public bool CanBridgeItself { get; set; } = true;

        /// <summary>
        /// This and CanBridgeItself start true from their initializers. GetRecords overwrites them
        /// from the OffsetsAll and BridgeItself columns, which every branch selects as a literal
        /// 'Y'.
        /// </summary>
        public bool CanAlmagmateAll { get; set; } = true;

        /// <summary>
        /// Loaded from the 'Y'/'N' text and saved as 'Y' or 'N'. Under bolIsSaccoIxberix the query
        /// fixes it to 'N'.
        /// </summary>
        public bool AllowOnlineApplication { get; set; }
        /// <summary>
        /// These flags are loaded by comparing column text with "Y". Under bolIsSaccoIxberix they
        /// come from literals in the query; the other branches read table columns.
        /// </summary>
        public bool AutoOffsetOtherLoans { get; set; }
        public bool IsStaffAllowed { get; set; }
        public bool IsStaffOnly { get; set; }
        /// <summary>
        /// Under bolIsSaccoIxberix this and CheckMinimumSalary come from literal 'Y' values; other
        /// branches read them from the table.
        /// </summary>
        public bool CheckAverageSalary { get; set; }
        public bool CheckMinimumSalary { get; set; }
        /// <summary>
        /// Under bolIsSaccoIxberix and bolIsSaccoZalledor this and the next three values are fixed
        /// literals rather than table data.
        /// </summary>
        public bool ConsiderCredits { get; set; }
        /// <summary>
        /// The first two branches return the text '3', which Convert.ToInt32 turns into 3. A DBNull
        /// gives 0.
        /// </summary>
        public int CreditsNoOfMonths { get; set; }
        /// <summary>
        /// Fixed to 3 by the first two branches; 0 on DBNull.
        /// </summary>
        public int MinNoOfCredits { get; set; }
        /// <summary>
        /// Fixed to 0 by the first two branches; DBNull also gives 0.
        /// </summary>
        public decimal CreditsPercAfterDeductions { get; set; }
        /// <summary>
        /// Defaults to 1, not 0, when the column is DBNull. Under bolIsSaccoIxberix it is the
        /// literal '1'.
        /// </summary>
        public int MonthsToCheckSalary { get; set; }

        /// <summary>
        /// GetRecords creates each loaded object with this constructor, so the property
        /// initializers run before any column is copied in.
        /// </summary>
        public LoanTypes()
        {
        }

        /// <summary>
        /// Uses no state of the instance it is called on and returns a new list, which is empty
        /// when no row matches. Each non-blank argument adds an AND condition. The null defaults
        /// and the "" default of schemeUsed behave the same because blanks are skipped.
        /// </summary>
        public List<LoanTypes> GetRecords(DAL mDAL, string loanTypeCode = null, string loanPrefix = null, string schemeUsed = "")
        {
            // Every branch below assigns the full SELECT, so this empty start value is always
            // replaced.
            string sSQL = "";
            // The flags are tested in order and the first true one wins; if bolIsSaccoIxberix and
            // bolIsSaccoZalledor were both set, this branch would be used.
            if (Utils.bolIsSaccoIxberix)
            {
                // Supplies literals for columns this branch does not read from the table: the
                // credit, staff, salary and online settings, IsAmortized, and 'N' for the four
                // posting and recovery flags at the end. IsUSSD is aliased from IsMobileLoan and
                // MaxUSSDAmount from LoanMaxAmount. The WHERE clause ends with a space so the
                // filters below can be appended directly.
                sSQL = "SELECT 'Y' AS ConsiderCredits,'3' AS CreditsNoOfMonths,3 AS MinNoOfCredits,0 AS CreditsPercAfterDeductions " +
                    ",'Y' AS AutoOffsetOtherLoans,'Y' AS IsStaffAllowed,'N' AS IsStaffOnly,'Y' AS CheckAverageSalary" +
                    ",'Y' AS CheckMinimumSalary,'1' AS MonthsToCheckSalary,'N' AS AllowOnlineApplication,'Y' AS BridgeItself,'Y' AS OffsetsAll" +
                    ",C.sysCode AS LoanAccountSysCode,D.sysCode AS InterestAccountSysCode,A.IsMobileLoan AS IsUSSD,A.LoanMaxAmount AS MaxUSSDAmount,0 AS MinUSSDAmount" +
                    ",B.SchemeName AS SchemeUsedName,'Y' AS IsAmortized,A.LoanTypeCode,A.LoanShortName,A.LoanSerialIdentifier,A.LoanTypeName,A.Percentage" +
                    ",A.LoanDual,A.LoanFlatRate,A.LoanReducingBalance,A.LoanMaxDuration,A.LoanNumOfTimesShares,A.LoanMaxAmount" +
                    ",A.LoanRoundOff,A.LoanGracePeriod,A.WaitingPeriod,A.LoanAccount,A.Commission,A.InterestAccount" +
                    ",A.RepayFormular,A.LoanUsed,A.SchemeUsed,A.UsesSalary,A.AccHeldInTrust,A.PrdCd,A.UseCommittedShares" +
                    ",A.ClearSameCalendarYear,A.ClassCode,A.AccCreditLiab,A.AllowLnOfSameType,A.RecomendDormant,A.ConstantInt" +
                    ",A.MFILoan,A.RecomendDefault,A.MaxLoanType,A.SalaryPerc,A.MinInterest,A.UsesDividends,A.DividendPerc" +
                    ",A.NoGuarantorsRequired,A.NoDeductionRequired,A.ProductClosed,A.IgnoreSalComputationIfBlank,A.IsFosaLoan" +
                    ",A.IsFosaAdvance,A.IsIntrCatDefined,A.RequiresSalary,A.RecFromSal,A.RecFromCashDep,A.RecFromChqs" +
                    ",A.RecFromRefunds,A.RecAuto,'N' AS DebitLoanWithTotalInterestOnPosting,'N' AS RecDividends,'N' AS IsRefinanceLoan,A.AllowTopUp" +
                    ",'N' AS RecAutoAfterDefaultMonths" +
                    " FROM Main.LoanTypes A " +
                    "LEFT JOIN Main.SavingSchemes B ON A.SchemeUsed=B.SchemeCode " +
                    "LEFT JOIN Main.AccountsList C ON A.ClassCode=C.ClassCode AND A.LoanAccount=C.UserCode " +
                    "LEFT JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.InterestAccount=D.UserCode" +
                    " WHERE A.LoanTypeCode IS NOT NULL ";
            }
            else if (Utils.bolIsSaccoZalledor)
            {
                // Fixes only the four credit-related columns. The staff, salary and
                // online-application columns are unqualified names, so the database resolves them
                // among the joined tables. Every alias must match a column name read in the loop
                // below.
                sSQL = "SELECT 'Y' AS ConsiderCredits,'3' AS CreditsNoOfMonths,3 AS MinNoOfCredits,0 AS CreditsPercAfterDeductions" +
                    ",AutoOffsetOtherLoans,IsStaffAllowed,IsStaffOnly,CheckAverageSalary" +
                    ",CheckMinimumSalary,MonthsToCheckSalary,AllowOnlineApplication,'Y' AS BridgeItself,'Y' AS OffsetsAll" +
                    ",C.sysCode AS LoanAccountSysCode,D.sysCode AS InterestAccountSysCode,A.IsUSSD,A.MaxUSSDAmount,A.MinUSSDAmount" +
                    ",B.SchemeName AS SchemeUsedName,A.IsAmortized,A.LoanTypeCode,A.LoanShortName,A.LoanSerialIdentifier,A.LoanTypeName,A.Percentage" +
                    ",A.LoanDual,A.LoanFlatRate,A.LoanReducingBalance,A.LoanMaxDuration,A.LoanNumOfTimesShares,A.LoanMaxAmount" +
                    ",A.LoanRoundOff,A.LoanGracePeriod,A.WaitingPeriod,A.LoanAccount,A.Commission,A.InterestAccount" +
                    ",A.RepayFormular,A.LoanUsed,A.SchemeUsed,A.UsesSalary,A.AccHeldInTrust,A.PrdCd,A.UseCommittedShares" +
                    ",A.ClearSameCalendarYear,A.ClassCode,A.AccCreditLiab,A.AllowLnOfSameType,A.RecomendDormant,A.ConstantInt" +
                    ",A.MFILoan,A.RecomendDefault,A.MaxLoanType,A.SalaryPerc,A.MinInterest,A.UsesDividends,A.DividendPerc" +
                    ",A.NoGuarantorsRequired,A.NoDeductionRequired,A.ProductClosed,A.IgnoreSalComputationIfBlank,A.IsFosaLoan" +
                    ",A.IsFosaAdvance,A.IsIntrCatDefined,A.RequiresSalary,A.RecFromSal,A.RecFromCashDep,A.RecFromChqs" +
                    ",A.RecFromRefunds,A.RecAuto,A.DebitLoanWithTotalInterestOnPosting,A.RecDividends,A.IsRefinanceLoan,A.AllowTopUp" +
                    ",A.RecAutoAfterDefaultMonths" +
                    " FROM Main.LoanTypes A " +
                    "LEFT JOIN Main.SavingSchemes B ON A.SchemeUsed=B.SchemeCode " +
                    "LEFT JOIN Main.AccountsList C ON A.ClassCode=C.ClassCode AND A.LoanAccount=C.UserCode " +
                    "LEFT JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.InterestAccount=D.UserCode" +
                    " WHERE A.LoanTypeCode IS NOT NULL ";
            }
            else if (Utils.bolIsSaccoPrinonor || Utils.bolIsSaccoCosmo)
            {
                // Reads the credit columns from the table and aliases AllowPhoneRequests as
                // IsUSSD. MaxUSSDAmount is read here but replaced after the row is loaded.
                sSQL = "SELECT ConsiderCredits,CreditsNoOfMonths,MinNoOfCredits,CreditsPercAfterDeductions" +
                    ",AutoOffsetOtherLoans,IsStaffAllowed,IsStaffOnly,CheckAverageSalary" +
                    ",CheckMinimumSalary,MonthsToCheckSalary,AllowOnlineApplication,'Y' AS BridgeItself,'Y' AS OffsetsAll" +
                    ",C.sysCode AS LoanAccountSysCode,D.sysCode AS InterestAccountSysCode,A.AllowPhoneRequests AS IsUSSD,A.MaxUSSDAmount,A.MinUSSDAmount" +
                    ",B.SchemeName AS SchemeUsedName,A.IsAmortized,A.LoanTypeCode,A.LoanShortName,A.LoanSerialIdentifier,A.LoanTypeName,A.Percentage" +
                    ",A.LoanDual,A.LoanFlatRate,A.LoanReducingBalance,A.LoanMaxDuration,A.LoanNumOfTimesShares,A.LoanMaxAmount" +
                    ",A.LoanRoundOff,A.LoanGracePeriod,A.WaitingPeriod,A.LoanAccount,A.Commission,A.InterestAccount" +
                    ",A.RepayFormular,A.LoanUsed,A.SchemeUsed,A.UsesSalary,A.AccHeldInTrust,A.PrdCd,A.UseCommittedShares" +
                    ",A.ClearSameCalendarYear,A.ClassCode,A.AccCreditLiab,A.AllowLnOfSameType,A.RecomendDormant,A.ConstantInt" +
                    ",A.MFILoan,A.RecomendDefault,A.MaxLoanType,A.SalaryPerc,A.MinInterest,A.UsesDividends,A.DividendPerc" +
                    ",A.NoGuarantorsRequired,A.NoDeductionRequired,A.ProductClosed,A.IgnoreSalComputationIfBlank,A.IsFosaLoan" +
                    ",A.IsFosaAdvance,A.IsIntrCatDefined,A.RequiresSalary,A.RecFromSal,A.RecFromCashDep,A.RecFromChqs" +
                    ",A.RecFromRefunds,A.RecAuto,A.DebitLoanWithTotalInterestOnPosting,A.RecDividends,A.IsRefinanceLoan,A.AllowTopUp" +
                    ",A.RecAutoAfterDefaultMonths" +
                    " FROM Main.LoanTypes A " +
                    "LEFT JOIN Main.SavingSchemes B ON A.SchemeUsed=B.SchemeCode " +
                    "LEFT JOIN Main.AccountsList C ON A.ClassCode=C.ClassCode AND A.LoanAccount=C.UserCode " +
                    "LEFT JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.InterestAccount=D.UserCode" +
                    " WHERE A.LoanTypeCode IS NOT NULL ";
            }
            else
            {
                // Default query: apart from the BridgeItself and OffsetsAll literals, every value
                // comes from table columns under the names the loop expects.
                sSQL = "SELECT ConsiderCredits,CreditsNoOfMonths,MinNoOfCredits,CreditsPercAfterDeductions" +
                    ",AutoOffsetOtherLoans,IsStaffAllowed,IsStaffOnly,CheckAverageSalary" +
                    ",CheckMinimumSalary,MonthsToCheckSalary,AllowOnlineApplication,'Y' AS BridgeItself,'Y' AS OffsetsAll" +
                    ",C.sysCode AS LoanAccountSysCode,D.sysCode AS InterestAccountSysCode,A.IsUSSD,A.MaxUSSDAmount,A.MinUSSDAmount" +
                    ",B.SchemeName AS SchemeUsedName,A.IsAmortized,A.LoanTypeCode,A.LoanShortName,A.LoanSerialIdentifier,A.LoanTypeName,A.Percentage" +
                    ",A.LoanDual,A.LoanFlatRate,A.LoanReducingBalance,A.LoanMaxDuration,A.LoanNumOfTimesShares,A.LoanMaxAmount" +
                    ",A.LoanRoundOff,A.LoanGracePeriod,A.WaitingPeriod,A.LoanAccount,A.Commission,A.InterestAccount" +
                    ",A.RepayFormular,A.LoanUsed,A.SchemeUsed,A.UsesSalary,A.AccHeldInTrust,A.PrdCd,A.UseCommittedShares" +
                    ",A.ClearSameCalendarYear,A.ClassCode,A.AccCreditLiab,A.AllowLnOfSameType,A.RecomendDormant,A.ConstantInt" +
                    ",A.MFILoan,A.RecomendDefault,A.MaxLoanType,A.SalaryPerc,A.MinInterest,A.UsesDividends,A.DividendPerc" +
                    ",A.NoGuarantorsRequired,A.NoDeductionRequired,A.ProductClosed,A.IgnoreSalComputationIfBlank,A.IsFosaLoan" +
                    ",A.IsFosaAdvance,A.IsIntrCatDefined,A.RequiresSalary,A.RecFromSal,A.RecFromCashDep,A.RecFromChqs" +
                    ",A.RecFromRefunds,A.RecAuto,A.DebitLoanWithTotalInterestOnPosting,A.RecDividends,A.IsRefinanceLoan,A.AllowTopUp" +
                    ",A.RecAutoAfterDefaultMonths" +
                    " FROM Main.LoanTypes A " +
                    "LEFT JOIN Main.SavingSchemes B ON A.SchemeUsed=B.SchemeCode " +
                    "LEFT JOIN Main.AccountsList C ON A.ClassCode=C.ClassCode AND A.LoanAccount=C.UserCode " +
                    "LEFT JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.InterestAccount=D.UserCode" +
                    " WHERE A.LoanTypeCode IS NOT NULL ";
            }

            // Only a non-blank code adds a condition, and its text goes through Utils.ReplaceChars
            // before being quoted. For example, "L01", if ReplaceChars leaves it unchanged, adds "
            // AND A.LoanTypeCode='L01' ".
            if (!StringIsNullOrWhiteSpace(loanTypeCode))
            {
                sSQL += " AND A.LoanTypeCode='" + Utils.ReplaceChars(loanTypeCode) + "' ";
            }
            // The prefix filters on LoanSerialIdentifier and combines with the code filter, so
            // both must match when both are given.
            if (!StringIsNullOrWhiteSpace(loanPrefix))
            {
                sSQL += " AND A.LoanSerialIdentifier='" + Utils.ReplaceChars(loanPrefix) + "' ";
            }
            // No trailing space is added here, but the GROUP BY text below starts with one, so the
            // clauses stay separated.
            if (!StringIsNullOrWhiteSpace(schemeUsed))
            {
                sSQL += " AND A.SchemeUsed='" + Utils.ReplaceChars(schemeUsed) + "'";
            }

            // Appended after all filters because WHERE conditions must come before GROUP BY. Each
            // distinct LoanTypeCode yields one result row, even when a join matches more than one
            // account.
            sSQL += " GROUP BY A.LoanTypeCode ";

            // The DataTable is disposed when the block ends. The returned list stays usable
            // because each value has already been copied into new objects.
            using (var dt = mDAL.GetRecordsAsDataTable(sSQL))
            {
                List<LoanTypes> Records = new List<LoanTypes>();
                // Rows are converted in the order the DataTable holds them, and each row becomes
                // exactly one list entry.
                foreach (System.Data.DataRow dataRow in dt.Rows)
                {
                    // A new object per row means CanBridgeItself and CanAlmagmateAll start true
                    // before their columns overwrite them.
                    LoanTypes object_LoanTypes = new LoanTypes();
                    // Each string column follows the same pattern: DBNull becomes "" and anything
                    // else goes through Convert.ToString. A column name absent from the chosen
                    // SELECT makes the DataRow indexer throw, so each of the four queries must
                    // return every name read here.
                    object_LoanTypes.LoanTypeCode = System.Convert.ToString(dataRow["LoanTypeCode"] == System.DBNull.Value ? "" : dataRow["LoanTypeCode"]);
                    object_LoanTypes.LoanShortName = System.Convert.ToString(dataRow["LoanShortName"] == System.DBNull.Value ? "" : dataRow["LoanShortName"]);
                    object_LoanTypes.LoanSerialIdentifier = System.Convert.ToString(dataRow["LoanSerialIdentifier"] == System.DBNull.Value ? "" : dataRow["LoanSerialIdentifier"]);
                    object_LoanTypes.LoanTypeName = System.Convert.ToString(dataRow["LoanTypeName"] == System.DBNull.Value ? "" : dataRow["LoanTypeName"]);
                    // Numeric columns map DBNull to 0. Convert.ToDecimal then converts whatever
                    // numeric or text type the database returned.
                    object_LoanTypes.Percentage = System.Convert.ToDecimal(dataRow["Percentage"] == System.DBNull.Value ? 0 : dataRow["Percentage"]);
                    object_LoanTypes.LoanDual = System.Convert.ToString(dataRow["LoanDual"] == System.DBNull.Value ? "" : dataRow["LoanDual"]);
                    object_LoanTypes.LoanFlatRate = System.Convert.ToString(dataRow["LoanFlatRate"] == System.DBNull.Value ? "" : dataRow["LoanFlatRate"]);
                    object_LoanTypes.LoanReducingBalance = System.Convert.ToString(dataRow["LoanReducingBalance"] == System.DBNull.Value ? "" : dataRow["LoanReducingBalance"]);
                    // Convert.ToInt32 rounds a fractional value to the nearest even integer, so a
                    // stored 12.5 would load as 12 and 13.5 as 14.
                    object_LoanTypes.LoanMaxDuration = System.Convert.ToInt32(dataRow["LoanMaxDuration"] == System.DBNull.Value ? 0 : dataRow["LoanMaxDuration"]);
                    object_LoanTypes.LoanNumOfTimesShares = System.Convert.ToInt32(dataRow["LoanNumOfTimesShares"] == System.DBNull.Value ? 0 : dataRow["LoanNumOfTimesShares"]);
                    object_LoanTypes.LoanMaxAmount = System.Convert.ToDecimal(dataRow["LoanMaxAmount"] == System.DBNull.Value ? 0 : dataRow["LoanMaxAmount"]);
                    object_LoanTypes.LoanRoundOff = System.Convert.ToDecimal(dataRow["LoanRoundOff"] == System.DBNull.Value ? 0 : dataRow["LoanRoundOff"]);
                    object_LoanTypes.LoanGracePeriod = System.Convert.ToInt32(dataRow["LoanGracePeriod"] == System.DBNull.Value ? 0 : dataRow["LoanGracePeriod"]);
                    object_LoanTypes.WaitingPeriod = System.Convert.ToInt32(dataRow["WaitingPeriod"] == System.DBNull.Value ? 0 : dataRow["WaitingPeriod"]);
                    object_LoanTypes.LoanAccount = System.Convert.ToString(dataRow["LoanAccount"] == System.DBNull.Value ? "" : dataRow["LoanAccount"]);
                    object_LoanTypes.Commission = System.Convert.ToDecimal(dataRow["Commission"] == System.DBNull.Value ? 0 : dataRow["Commission"]);
                    object_LoanTypes.InterestAccount = System.Convert.ToString(dataRow["InterestAccount"] == System.DBNull.Value ? "" : dataRow["InterestAccount"]);
                    object_LoanTypes.RepayFormular = System.Convert.ToString(dataRow["RepayFormular"] == System.DBNull.Value ? "" : dataRow["RepayFormular"]);
                    object_LoanTypes.LoanUsed = System.Convert.ToString(dataRow["LoanUsed"] == System.DBNull.Value ? "" : dataRow["LoanUsed"]);
                    object_LoanTypes.SchemeUsed = System.Convert.ToString(dataRow["SchemeUsed"] == System.DBNull.Value ? "" : dataRow["SchemeUsed"]);
                    object_LoanTypes.UsesSalary = System.Convert.ToString(dataRow["UsesSalary"] == System.DBNull.Value ? "" : dataRow["UsesSalary"]);
                    object_LoanTypes.AccHeldInTrust = System.Convert.ToString(dataRow["AccHeldInTrust"] == System.DBNull.Value ? "" : dataRow["AccHeldInTrust"]);
                    object_LoanTypes.PrdCd = System.Convert.ToString(dataRow["PrdCd"] == System.DBNull.Value ? "" : dataRow["PrdCd"]);
                    object_LoanTypes.UseCommittedShares = System.Convert.ToString(dataRow["UseCommittedShares"] == System.DBNull.Value ? "" : dataRow["UseCommittedShares"]);
                    object_LoanTypes.ClearSameCalendarYear = System.Convert.ToString(dataRow["ClearSameCalendarYear"] == System.DBNull.Value ? "" : dataRow["ClearSameCalendarYear"]);
                    object_LoanTypes.ClassCode = System.Convert.ToString(dataRow["ClassCode"] == System.DBNull.Value ? "" : dataRow["ClassCode"]);
                    object_LoanTypes.AccCreditLiab = System.Convert.ToString(dataRow["AccCreditLiab"] == System.DBNull.Value ? "" : dataRow["AccCreditLiab"]);
                    object_LoanTypes.AllowLnOfSameType = System.Convert.ToString(dataRow["AllowLnOfSameType"] == System.DBNull.Value ? "" : dataRow["AllowLnOfSameType"]);
                    object_LoanTypes.RecomendDormant = System.Convert.ToString(dataRow["RecomendDormant"] == System.DBNull.Value ? "" : dataRow["RecomendDormant"]);
                    object_LoanTypes.ConstantInt = System.Convert.ToString(dataRow["ConstantInt"] == System.DBNull.Value ? "" : dataRow["ConstantInt"]);
                    object_LoanTypes.MFILoan = System.Convert.ToString(dataRow["MFILoan"] == System.DBNull.Value ? "" : dataRow["MFILoan"]);
                    object_LoanTypes.RecomendDefault = System.Convert.ToString(dataRow["RecomendDefault"] == System.DBNull.Value ? "" : dataRow["RecomendDefault"]);
                    object_LoanTypes.MaxLoanType = System.Convert.ToInt32(dataRow["MaxLoanType"] == System.DBNull.Value ? 0 : dataRow["MaxLoanType"]);
                    object_LoanTypes.SalaryPerc = System.Convert.ToDecimal(dataRow["SalaryPerc"] == System.DBNull.Value ? 0 : dataRow["SalaryPerc"]);
                    object_LoanTypes.MinInterest = System.Convert.ToDecimal(dataRow["MinInterest"] == System.DBNull.Value ? 0 : dataRow["MinInterest"]);
                    object_LoanTypes.UsesDividends = System.Convert.ToString(dataRow["UsesDividends"] == System.DBNull.Value ? "" : dataRow["UsesDividends"]);
                    object_LoanTypes.DividendPerc = System.Convert.ToDecimal(dataRow["DividendPerc"] == System.DBNull.Value ? 0 : dataRow["DividendPerc"]);
                    object_LoanTypes.NoGuarantorsRequired = System.Convert.ToString(dataRow["NoGuarantorsRequired"] == System.DBNull.Value ? "" : dataRow["NoGuarantorsRequired"]);
                    object_LoanTypes.NoDeductionRequired = System.Convert.ToString(dataRow["NoDeductionRequired"] == System.DBNull.Value ? "" : dataRow["NoDeductionRequired"]);
                    object_LoanTypes.ProductClosed = System.Convert.ToString(dataRow["ProductClosed"] == System.DBNull.Value ? "" : dataRow["ProductClosed"]);
                    object_LoanTypes.IgnoreSalComputationIfBlank = System.Convert.ToString(dataRow["IgnoreSalComputationIfBlank"] == System.DBNull.Value ? "" : dataRow["IgnoreSalComputationIfBlank"]);
                    object_LoanTypes.IsFosaLoan = System.Convert.ToString(dataRow["IsFosaLoan"] == System.DBNull.Value ? "" : dataRow["IsFosaLoan"]);
                    object_LoanTypes.IsFosaAdvance = System.Convert.ToString(dataRow["IsFosaAdvance"] == System.DBNull.Value ? "" : dataRow["IsFosaAdvance"]);
                    object_LoanTypes.IsIntrCatDefined = System.Convert.ToString(dataRow["IsIntrCatDefined"] == System.DBNull.Value ? "" : dataRow["IsIntrCatDefined"]);
                    object_LoanTypes.RequiresSalary = System.Convert.ToString(dataRow["RequiresSalary"] == System.DBNull.Value ? "" : dataRow["RequiresSalary"]);
                    object_LoanTypes.RecFromSal = System.Convert.ToString(dataRow["RecFromSal"] == System.DBNull.Value ? "" : dataRow["RecFromSal"]);
                    object_LoanTypes.RecFromCashDep = System.Convert.ToString(dataRow["RecFromCashDep"] == System.DBNull.Value ? "" : dataRow["RecFromCashDep"]);
                    object_LoanTypes.RecFromChqs = System.Convert.ToString(dataRow["RecFromChqs"] == System.DBNull.Value ? "" : dataRow["RecFromChqs"]);
                    object_LoanTypes.RecFromRefunds = System.Convert.ToString(dataRow["RecFromRefunds"] == System.DBNull.Value ? "" : dataRow["RecFromRefunds"]);
                    object_LoanTypes.RecAuto = System.Convert.ToString(dataRow["RecAuto"] == System.DBNull.Value ? "" : dataRow["RecAuto"]);
                    object_LoanTypes.DebitLoanWithTotalInterestOnPosting = System.Convert.ToString(dataRow["DebitLoanWithTotalInterestOnPosting"] == System.DBNull.Value ? "" : dataRow["DebitLoanWithTotalInterestOnPosting"]);
                    object_LoanTypes.RecDividends = System.Convert.ToString(dataRow["RecDividends"] == System.DBNull.Value ? "" : dataRow["RecDividends"]);
                    object_LoanTypes.IsRefinanceLoan = System.Convert.ToString(dataRow["IsRefinanceLoan"] == System.DBNull.Value ? "" : dataRow["IsRefinanceLoan"]);
                    object_LoanTypes.AllowTopUp = System.Convert.ToString(dataRow["AllowTopUp"] == System.DBNull.Value ? "" : dataRow["AllowTopUp"]);
                    object_LoanTypes.RecAutoAfterDefaultMonths = System.Convert.ToString(dataRow["RecAutoAfterDefaultMonths"] == System.DBNull.Value ? "" : dataRow["RecAutoAfterDefaultMonths"]);
                    // DBNull becomes "", which does not match "Y", so a missing value loads as
                    // false.
                    object_LoanTypes.IsAmortized = EqualsIgnoreCase(System.Convert.ToString(dataRow["IsAmortized"] == System.DBNull.Value ? "" : dataRow["IsAmortized"]), "Y");

                    // Only here can SchemeUsedName be set, since its setter is private to this
                    // class.
                    object_LoanTypes.SchemeUsedName = System.Convert.ToString(dataRow["SchemeUsedName"] == System.DBNull.Value ? "" : dataRow["SchemeUsedName"]);
                    // The "N" fallback means a product with no USSD column value reads as not
                    // USSD-enabled rather than as an empty string.
                    object_LoanTypes.IsUSSD = System.Convert.ToString(dataRow["IsUSSD"] == System.DBNull.Value ? "N" : dataRow["IsUSSD"]);
                    // The fallback is the string "0" rather than a number; Convert.ToDecimal
                    // parses it to 0 in any culture.
                    object_LoanTypes.MaxUSSDAmount = System.Convert.ToDecimal(dataRow["MaxUSSDAmount"] == System.DBNull.Value ? "0" : dataRow["MaxUSSDAmount"]);
                    object_LoanTypes.MinUSSDAmount = System.Convert.ToDecimal(dataRow["MinUSSDAmount"] == System.DBNull.Value ? "0" : dataRow["MinUSSDAmount"]);

                    // A LEFT JOIN with no matching account yields DBNull here, which becomes "".
                    object_LoanTypes.LoanAccountSysCode = System.Convert.ToString(dataRow["LoanAccountSysCode"] == System.DBNull.Value ? "" : dataRow["LoanAccountSysCode"]);
                    object_LoanTypes.InterestAccountSysCode = System.Convert.ToString(dataRow["InterestAccountSysCode"] == System.DBNull.Value ? "" : dataRow["InterestAccountSysCode"]);

                    //SACCO
                    object_LoanTypes.CanAlmagmateAll = EqualsIgnoreCase(System.Convert.ToString(dataRow["OffsetsAll"] == System.DBNull.Value ? "" : dataRow["OffsetsAll"]), "Y");
                    // Because all four queries select 'Y' for BridgeItself and OffsetsAll, the
                    // column text matches "Y" in every branch.
                    object_LoanTypes.CanBridgeItself = EqualsIgnoreCase(System.Convert.ToString(dataRow["BridgeItself"] == System.DBNull.Value ? "" : dataRow["BridgeItself"]), "Y");

                    // DBNull or any text other than "Y" loads as false.
                    object_LoanTypes.AllowOnlineApplication = EqualsIgnoreCase(System.Convert.ToString(dataRow["AllowOnlineApplication"] == System.DBNull.Value ? "" : dataRow["AllowOnlineApplication"]), "Y");
                    object_LoanTypes.AllowOnlineApplication = EqualsIgnoreCase(System.Convert.ToString(dataRow["AllowOnlineApplication"] == System.DBNull.Value ? "" : dataRow["AllowOnlineApplication"]), "Y");
                    // These flags follow the same rule: only text matching "Y" loads as true, and
                    // DBNull loads as false.
                    object_LoanTypes.AutoOffsetOtherLoans = EqualsIgnoreCase(System.Convert.ToString(dataRow["AutoOffsetOtherLoans"] == System.DBNull.Value ? "" : dataRow["AutoOffsetOtherLoans"]), "Y");
                    object_LoanTypes.IsStaffAllowed = EqualsIgnoreCase(System.Convert.ToString(dataRow["IsStaffAllowed"] == System.DBNull.Value ? "" : dataRow["IsStaffAllowed"]), "Y");
                    object_LoanTypes.IsStaffOnly = EqualsIgnoreCase(System.Convert.ToString(dataRow["IsStaffOnly"] == System.DBNull.Value ? "" : dataRow["IsStaffOnly"]), "Y");
                    object_LoanTypes.CheckAverageSalary = EqualsIgnoreCase(System.Convert.ToString(dataRow["CheckAverageSalary"] == System.DBNull.Value ? "" : dataRow["CheckAverageSalary"]), "Y");
                    object_LoanTypes.CheckMinimumSalary = EqualsIgnoreCase(System.Convert.ToString(dataRow["CheckMinimumSalary"] == System.DBNull.Value ? "" : dataRow["CheckMinimumSalary"]), "Y");
                    // DBNull falls back to "1", which converts to 1 and matches the property's
                    // loading default.
                    object_LoanTypes.MonthsToCheckSalary = System.Convert.ToInt32(dataRow["MonthsToCheckSalary"] == System.DBNull.Value ? "1" : dataRow["MonthsToCheckSalary"]);
                    object_LoanTypes.ConsiderCredits = EqualsIgnoreCase(System.Convert.ToString(dataRow["ConsiderCredits"] == System.DBNull.Value ? "" : dataRow["ConsiderCredits"]), "Y");
                    // The '3' text from the first two queries converts here to the integer 3.
                    object_LoanTypes.CreditsNoOfMonths = System.Convert.ToInt32(dataRow["CreditsNoOfMonths"] == System.DBNull.Value ? "0" : dataRow["CreditsNoOfMonths"]);
                    object_LoanTypes.MinNoOfCredits = System.Convert.ToInt32(dataRow["MinNoOfCredits"] == System.DBNull.Value ? "0" : dataRow["MinNoOfCredits"]);
                    object_LoanTypes.CreditsPercAfterDeductions = System.Convert.ToDecimal(dataRow["CreditsPercAfterDeductions"] == System.DBNull.Value ? "0" : dataRow["CreditsPercAfterDeductions"]);

                    // Runs after LoanMaxAmount has been copied in, so under these two flags
                    // MaxUSSDAmount ends up equal to it. For example, LoanMaxAmount 50000 with a
                    // stored MaxUSSDAmount of 10000 loads as 50000.
                    if (Utils.bolIsSaccoCosmo || Utils.bolIsSaccoPrinonor)
                    {
                        object_LoanTypes.MaxUSSDAmount = object_LoanTypes.LoanMaxAmount;
                    }

                    Records.Add(object_LoanTypes);
                }

                // The list is returned from inside the using block; the DataTable is disposed as
                // control leaves.
                return Records;
            }
        }

        /// <summary>
        /// SaveAsNew
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // The column list and the appends below must stay in the same order, one value per
            // column. Inserting or removing a column means changing both places together.
            string sSQL = "INSERT INTO Main.LoanTypes(LoanTypeCode,LoanShortName,LoanSerialIdentifier,LoanTypeName,Percentage,LoanDual,LoanFlatRate,LoanReducingBalance,LoanMaxDuration,LoanNumOfTimesShares,LoanMaxAmount,LoanRoundOff,LoanGracePeriod,WaitingPeriod,LoanAccount,Commission,InterestAccount,RepayFormular,LoanUsed,SchemeUsed,UsesSalary,AccHeldInTrust,PrdCd,UseCommittedShares,ClearSameCalendarYear,ClassCode,AccCreditLiab,AllowLnOfSameType,RecomendDormant,ConstantInt,MFILoan,RecomendDefault,MaxLoanType,SalaryPerc,MinInterest,UsesDividends,DividendPerc,NoGuarantorsRequired,NoDeductionRequired,ProductClosed,IgnoreSalComputationIfBlank,IsFosaLoan,IsFosaAdvance,IsIntrCatDefined,RequiresSalary,RecFromSal,RecFromCashDep,RecFromChqs,RecFromRefunds,RecAuto,DebitLoanWithTotalInterestOnPosting,RecDividends,IsRefinanceLoan,AllowTopUp,AllowOnlineApplication,RecAutoAfterDefaultMonths)VALUES(";
            // Strings that are null, empty or whitespace are written as unquoted NULL, so "  "
            // stores NULL rather than spaces. Other text goes through Utils.ReplaceChars and is
            // single-quoted.
            sSQL += string.IsNullOrWhiteSpace(this.LoanTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanTypeCode) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.LoanShortName) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanShortName) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.LoanSerialIdentifier) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanSerialIdentifier) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.LoanTypeName) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanTypeName) + "',";
            // Numbers are always written as quoted ToString text and never as NULL. The text
            // follows the current culture's number format, so a decimal of 12.5 may render as
            // "12.5" or "12,5".
            sSQL += "'" + Utils.ReplaceChars(this.Percentage.ToString()) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.LoanDual) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanDual) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.LoanFlatRate) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanFlatRate) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.LoanReducingBalance) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanReducingBalance) + "',";
            // An unset integer is still written, as '0'.
            sSQL += "'" + Utils.ReplaceChars(this.LoanMaxDuration.ToString()) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.LoanNumOfTimesShares.ToString()) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.LoanMaxAmount.ToString()) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.LoanRoundOff.ToString()) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.LoanGracePeriod.ToString()) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.WaitingPeriod.ToString()) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.LoanAccount) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanAccount) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.Commission.ToString()) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.InterestAccount) ? "NULL," : "'" + Utils.ReplaceChars(this.InterestAccount) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(this.RepayFormular) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.LoanUsed) ?  "NULL,":  "'" + Utils.ReplaceChars(this.LoanUsed) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.SchemeUsed) ? "NULL," : "'" + Utils.ReplaceChars(this.SchemeUsed) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.UsesSalary) ? "NULL," : "'" + Utils.ReplaceChars(this.UsesSalary) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.AccHeldInTrust) ? "NULL," : "'" + Utils.ReplaceChars(this.AccHeldInTrust) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.PrdCd) ? "NULL," : "'" + Utils.ReplaceChars(this.PrdCd) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.UseCommittedShares) ? "NULL," : "'" + Utils.ReplaceChars(this.UseCommittedShares) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.ClearSameCalendarYear) ? "NULL," : "'" + Utils.ReplaceChars(this.ClearSameCalendarYear) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(this.ClassCode) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.AccCreditLiab) ? "NULL," : "'" + Utils.ReplaceChars(this.AccCreditLiab) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.AllowLnOfSameType) ? "NULL," : "'" + Utils.ReplaceChars(this.AllowLnOfSameType) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RecomendDormant) ? "NULL," : "'" + Utils.ReplaceChars(this.RecomendDormant) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.ConstantInt) ? "NULL," : "'" + Utils.ReplaceChars(this.ConstantInt) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.MFILoan) ? "NULL," : "'" + Utils.ReplaceChars(this.MFILoan) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RecomendDefault) ? "NULL," : "'" + Utils.ReplaceChars(this.RecomendDefault) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.MaxLoanType.ToString()) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.SalaryPerc.ToString()) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.MinInterest.ToString()) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.UsesDividends) ? "NULL," : "'" + Utils.ReplaceChars(this.UsesDividends) + "',";
            sSQL += "'" + Utils.ReplaceChars(this.DividendPerc.ToString()) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.NoGuarantorsRequired) ? "NULL," : "'" + Utils.ReplaceChars(this.NoGuarantorsRequired) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.NoDeductionRequired) ? "NULL," : "'" + Utils.ReplaceChars(this.NoDeductionRequired) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.ProductClosed) ? "NULL," : "'" + Utils.ReplaceChars(this.ProductClosed) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.IgnoreSalComputationIfBlank) ? "NULL," : "'" + Utils.ReplaceChars(this.IgnoreSalComputationIfBlank) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.IsFosaLoan) ? "NULL," : "'" + Utils.ReplaceChars(this.IsFosaLoan) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.IsFosaAdvance) ? "NULL," : "'" + Utils.ReplaceChars(this.IsFosaAdvance) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.IsIntrCatDefined) ? "NULL," : "'" + Utils.ReplaceChars(this.IsIntrCatDefined) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RequiresSalary) ? "NULL," : "'" + Utils.ReplaceChars(this.RequiresSalary) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RecFromSal) ? "NULL," : "'" + Utils.ReplaceChars(this.RecFromSal) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RecFromCashDep) ? "NULL," : "'" + Utils.ReplaceChars(this.RecFromCashDep) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RecFromChqs) ? "NULL," : "'" + Utils.ReplaceChars(this.RecFromChqs) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RecFromRefunds) ? "NULL," : "'" + Utils.ReplaceChars(this.RecFromRefunds) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RecAuto) ? "NULL," : "'" + Utils.ReplaceChars(this.RecAuto) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.DebitLoanWithTotalInterestOnPosting) ? "NULL," : "'" + Utils.ReplaceChars(this.DebitLoanWithTotalInterestOnPosting) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.RecDividends) ? "NULL," : "'" + Utils.ReplaceChars(this.RecDividends) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.IsRefinanceLoan) ? "NULL," : "'" + Utils.ReplaceChars(this.IsRefinanceLoan) + "',";
            sSQL += string.IsNullOrWhiteSpace(this.AllowTopUp) ? "NULL," : "'" + Utils.ReplaceChars(this.AllowTopUp) + "',";
            // The bool is stored as the text 'Y' or 'N' and is never NULL, matching the "Y"
            // comparison GetRecords uses when loading.
            sSQL += AllowOnlineApplication ? "'Y'," : "'N',";
            // The last value closes the VALUES list with ")" instead of a trailing comma.
            sSQL += string.IsNullOrWhiteSpace(this.RecAutoAfterDefaultMonths) ?  "NULL)" : "'" + Utils.ReplaceChars(this.RecAutoAfterDefaultMonths)+"')";

            // Returns the integer that DAL.ExecuteQuery gives for the INSERT.
            return mDAL.ExecuteQuery(sSQL);
        }

        /// <summary>
        /// SaveAsEdit
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefLoanTypeCode)
        {
            // Each assignment ends with a comma except the last, mirroring SaveAsNew's value
            // rules: NULL for blank strings, quoted text for numbers, and 'Y'/'N' for
            // AllowOnlineApplication.
            string sSQL = " UPDATE Main.LoanTypes SET ";
            // LoanTypeCode is overwritten too, so a caller can rename a product. With
            // RefLoanTypeCode "L01" and LoanTypeCode "L02", the row found by "L01" ends up with
            // code "L02".
            sSQL += "LoanTypeCode=" + (string.IsNullOrWhiteSpace(this.LoanTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanTypeCode) + "',");
            sSQL += "LoanShortName=" + (string.IsNullOrWhiteSpace(this.LoanShortName) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanShortName) + "',");
            sSQL += "LoanSerialIdentifier=" + (string.IsNullOrWhiteSpace(this.LoanSerialIdentifier) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanSerialIdentifier) + "',");
            sSQL += "LoanTypeName=" + (string.IsNullOrWhiteSpace(this.LoanTypeName) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanTypeName) + "',");
            // Numeric columns are always assigned, so a property left at 0 overwrites the stored
            // value with '0'.
            sSQL += "Percentage='" + Utils.ReplaceChars(this.Percentage.ToString()) + "',";
            sSQL += "LoanDual=" + (string.IsNullOrWhiteSpace(this.LoanDual) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanDual) + "',");
            sSQL += "LoanFlatRate=" + (string.IsNullOrWhiteSpace(this.LoanFlatRate) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanFlatRate) + "',");
            sSQL += "LoanReducingBalance=" + (string.IsNullOrWhiteSpace(this.LoanReducingBalance) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanReducingBalance) + "',");
            sSQL += "LoanMaxDuration='" + Utils.ReplaceChars(this.LoanMaxDuration.ToString()) + "',";
            sSQL += "LoanNumOfTimesShares='" + Utils.ReplaceChars(this.LoanNumOfTimesShares.ToString()) + "',";
            sSQL += "LoanMaxAmount='" + Utils.ReplaceChars(this.LoanMaxAmount.ToString()) + "',";
            sSQL += "LoanRoundOff='" + Utils.ReplaceChars(this.LoanRoundOff.ToString()) + "',";
            sSQL += "LoanGracePeriod='" + Utils.ReplaceChars(this.LoanGracePeriod.ToString()) + "',";
            sSQL += "WaitingPeriod='" + Utils.ReplaceChars(this.WaitingPeriod.ToString()) + "',";
            sSQL += "LoanAccount=" + (string.IsNullOrWhiteSpace(this.LoanAccount) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanAccount) + "',");
            sSQL += "Commission='" + Utils.ReplaceChars(this.Commission.ToString()) + "',";
            sSQL += "InterestAccount=" + (string.IsNullOrWhiteSpace(this.InterestAccount) ? "NULL," : "'" + Utils.ReplaceChars(this.InterestAccount) + "',");
            sSQL += "RepayFormular=" + (string.IsNullOrWhiteSpace(this.RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(this.RepayFormular) + "',");
            sSQL += "LoanUsed=" + (string.IsNullOrWhiteSpace(this.LoanUsed) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanUsed) + "',");
            sSQL += "SchemeUsed=" + (string.IsNullOrWhiteSpace(this.SchemeUsed) ? "NULL," : "'" + Utils.ReplaceChars(this.SchemeUsed) + "',");
            sSQL += "UsesSalary=" + (string.IsNullOrWhiteSpace(this.UsesSalary) ? "NULL," : "'" + Utils.ReplaceChars(this.UsesSalary) + "',");
            sSQL += "AccHeldInTrust=" + (string.IsNullOrWhiteSpace(this.AccHeldInTrust) ? "NULL," : "'" + Utils.ReplaceChars(this.AccHeldInTrust) + "',");
            sSQL += "PrdCd=" + (string.IsNullOrWhiteSpace(this.PrdCd) ? "NULL," : "'" + Utils.ReplaceChars(this.PrdCd) + "',");
            sSQL += "UseCommittedShares=" + (string.IsNullOrWhiteSpace(this.UseCommittedShares) ? "NULL," : "'" + Utils.ReplaceChars(this.UseCommittedShares) + "',");
            sSQL += "ClearSameCalendarYear=" + (string.IsNullOrWhiteSpace(this.ClearSameCalendarYear) ? "NULL," : "'" + Utils.ReplaceChars(this.ClearSameCalendarYear) + "',");
            sSQL += "ClassCode=" + (string.IsNullOrWhiteSpace(this.ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(this.ClassCode) + "',");
            sSQL += "AccCreditLiab=" + (string.IsNullOrWhiteSpace(this.AccCreditLiab) ? "NULL," : "'" + Utils.ReplaceChars(this.AccCreditLiab) + "',");
            sSQL += "AllowLnOfSameType=" + (string.IsNullOrWhiteSpace(this.AllowLnOfSameType) ? "NULL," : "'" + Utils.ReplaceChars(this.AllowLnOfSameType) + "',");
            sSQL += "RecomendDormant=" + (string.IsNullOrWhiteSpace(this.RecomendDormant) ? "NULL," : "'" + Utils.ReplaceChars(this.RecomendDormant) + "',");
            sSQL += "ConstantInt=" + (string.IsNullOrWhiteSpace(this.ConstantInt) ? "NULL," : "'" + Utils.ReplaceChars(this.ConstantInt) + "',");
            sSQL += "MFILoan=" + (string.IsNullOrWhiteSpace(this.MFILoan) ? "NULL," : "'" + Utils.ReplaceChars(this.MFILoan) + "',");
            sSQL += "RecomendDefault=" + (string.IsNullOrWhiteSpace(this.RecomendDefault) ? "NULL," : "'" + Utils.ReplaceChars(this.RecomendDefault) + "',");
            sSQL += "MaxLoanType='" + Utils.ReplaceChars(this.MaxLoanType.ToString()) + "',";
            sSQL += "SalaryPerc='" + Utils.ReplaceChars(this.SalaryPerc.ToString()) + "',";
            sSQL += "MinInterest='" + Utils.ReplaceChars(this.MinInterest.ToString()) + "',";
            sSQL += "UsesDividends=" + (string.IsNullOrWhiteSpace(this.UsesDividends) ? "NULL," : "'" + Utils.ReplaceChars(this.UsesDividends) + "',");
            sSQL += "DividendPerc='" + Utils.ReplaceChars(this.DividendPerc.ToString()) + "',";
            sSQL += "NoGuarantorsRequired=" + (string.IsNullOrWhiteSpace(this.NoGuarantorsRequired) ? "NULL," : "'" + Utils.ReplaceChars(this.NoGuarantorsRequired) + "',");
            sSQL += "NoDeductionRequired=" + (string.IsNullOrWhiteSpace(this.NoDeductionRequired) ? "NULL," : "'" + Utils.ReplaceChars(this.NoDeductionRequired) + "',");
            sSQL += "ProductClosed=" + (string.IsNullOrWhiteSpace(this.ProductClosed) ? "NULL," : "'" + Utils.ReplaceChars(this.ProductClosed) + "',");
            sSQL += "IgnoreSalComputationIfBlank=" + (string.IsNullOrWhiteSpace(this.IgnoreSalComputationIfBlank) ? "NULL," : "'" + Utils.ReplaceChars(this.IgnoreSalComputationIfBlank) + "',");
            sSQL += "IsFosaLoan=" + (string.IsNullOrWhiteSpace(this.IsFosaLoan) ? "NULL," : "'" + Utils.ReplaceChars(this.IsFosaLoan) + "',");
            sSQL += "IsFosaAdvance=" + (string.IsNullOrWhiteSpace(this.IsFosaAdvance) ? "NULL," : "'" + Utils.ReplaceChars(this.IsFosaAdvance) + "',");
            sSQL += "IsIntrCatDefined=" + (string.IsNullOrWhiteSpace(this.IsIntrCatDefined) ? "NULL," : "'" + Utils.ReplaceChars(this.IsIntrCatDefined) + "',");
            sSQL += "RequiresSalary=" + (string.IsNullOrWhiteSpace(this.RequiresSalary) ? "NULL," : "'" + Utils.ReplaceChars(this.RequiresSalary) + "',");
            sSQL += "RecFromSal=" + (string.IsNullOrWhiteSpace(this.RecFromSal) ? "NULL," : "'" + Utils.ReplaceChars(this.RecFromSal) + "',");
            sSQL += "RecFromCashDep=" + (string.IsNullOrWhiteSpace(this.RecFromCashDep) ? "NULL," : "'" + Utils.ReplaceChars(this.RecFromCashDep) + "',");
            sSQL += "RecFromChqs=" + (string.IsNullOrWhiteSpace(this.RecFromChqs) ? "NULL," : "'" + Utils.ReplaceChars(this.RecFromChqs) + "',");
            sSQL += "RecFromRefunds=" + (string.IsNullOrWhiteSpace(this.RecFromRefunds) ? "NULL," : "'" + Utils.ReplaceChars(this.RecFromRefunds) + "',");
            sSQL += "RecAuto=" + (string.IsNullOrWhiteSpace(this.RecAuto) ? "NULL," : "'" + Utils.ReplaceChars(this.RecAuto) + "',");
            sSQL += "DebitLoanWithTotalInterestOnPosting=" + (string.IsNullOrWhiteSpace(this.DebitLoanWithTotalInterestOnPosting) ? "NULL," : "'" + Utils.ReplaceChars(this.DebitLoanWithTotalInterestOnPosting) + "',");
            sSQL += "RecDividends=" + (string.IsNullOrWhiteSpace(this.RecDividends) ? "NULL," : "'" + Utils.ReplaceChars(this.RecDividends) + "',");
            sSQL += "IsRefinanceLoan=" + (string.IsNullOrWhiteSpace(this.IsRefinanceLoan) ? "NULL," : "'" + Utils.ReplaceChars(this.IsRefinanceLoan) + "',");
            sSQL += "AllowTopUp=" + (string.IsNullOrWhiteSpace(this.AllowTopUp) ? "NULL," : "'" + Utils.ReplaceChars(this.AllowTopUp) + "',");
            // Always sets 'Y' or 'N', so an edit cannot leave this column NULL.
            sSQL += "AllowOnlineApplication=" + (AllowOnlineApplication ? "'Y'," : "'N',");
            // No trailing comma here, because the WHERE clause follows directly.
            sSQL += "RecAutoAfterDefaultMonths=" + (string.IsNullOrWhiteSpace(this.RecAutoAfterDefaultMonths) ? "NULL" : "'" + Utils.ReplaceChars(this.RecAutoAfterDefaultMonths) + "'");

            // The row is located by the reference code, not by this.LoanTypeCode. Every row with
            // that code is updated, and none when it matches nothing.
            sSQL += " WHERE LoanTypeCode ='" + Utils.ReplaceChars(RefLoanTypeCode) + "'";

            // Returns the integer that DAL.ExecuteQuery gives for the UPDATE.
            return mDAL.ExecuteQuery(sSQL);
        }
    }
}
