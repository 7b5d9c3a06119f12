/*
 * Reads and writes rows of the Main.LoansInService table as LoansInService objects, one object per
 * loan row. GetRecords builds a SELECT that joins each loan to Main.LoanTypes by the first
 * character of its serial number and to Main.LoansAdvise by serial number, adds optional filters,
 * and maps every returned row into a new instance. SaveAsNew turns the current property values of
 * one instance into an INSERT, and SaveAsEdit turns them into an UPDATE keyed by a serial number
 * the caller passes in. All three methods check GetterSettings.GetDetailedData and pick between a
 * wider and a narrower column set, and the SQL is built by string concatenation with each text
 * value passed through Utils.ReplaceChars.
 */
namespace LantaBex.Common.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using LantaBex.Common.Utilities;

    /// <summary>
    /// One instance carries a loan row plus the loan type and advice columns joined to it;
    /// GetRecords creates and fills instances, while SaveAsNew and SaveAsEdit read the public
    /// setters' values back into SQL.
    /// </summary>
    public class LoansInService
    {
        public string LoanSerialNumber { get; set; }
        public string LoanType { get; set; }
        public string LoanCycle { get; set; }
        public string MemberNumber { get; set; }
        public decimal LoanAmount { get; set; }
        public decimal InstallmentAmount { get; set; }
        /// <summary>
        /// Counted in months: the query adds it to StartDate with INTERVAL ... MONTH to produce
        /// ExpectedEndDate.
        /// </summary>
        public int RepaymentPeriod { get; set; }
        public decimal Interest { get; set; }
        public string InterestType { get; set; }
        public string StartPeriod { get; set; }
        public string StartMonthName { get; set; }
        public string RepayFormular { get; set; }
        public int StartYear { get; set; }
        public string LoanStatus { get; set; }
        /// <summary>
        /// GetRecords filters on this column when OmitZeroBals is set, so loans within half a unit
        /// of zero are left out of those results.
        /// </summary>
        public decimal LoanBalance { get; set; }
        public decimal BalanceToCalculateInterest { get; set; }
        public string PostDb { get; set; }
        public decimal Commission { get; set; }
        public decimal BankRate { get; set; }
        public string LnIntrust { get; set; }
        /// <summary>
        /// Read back as a dd/mm/yyyy string formatted by the query, not as a DateTime; a NULL
        /// column becomes an empty string.
        /// </summary>
        public string StartDate { get; set; }
        public string IssueDate { get; set; }
        /// <summary>
        /// Read as "N" when the column is NULL, and written as 'N' when the property is null, so an
        /// unset value never reaches the database as NULL.
        /// </summary>
        public string ConstantInt { get; set; }
        public decimal ConstantAmt { get; set; }
        public decimal InsuranceFactor { get; set; }
        public string RecFromSal { get; set; }
        public string RecFromCashDep { get; set; }
        public string RecFromChqs { get; set; }
        public string RecFromRefunds { get; set; }
        public string RecAuto { get; set; }
        public string LnRecheduled { get; set; }
        /// <summary>
        /// This field, AutoRecoveryIntervalDays, InterestBalance, RecDividends, TSCAccountNo,
        /// SalaryEligibility, CrAccount and ClassCode are only read and written when
        /// GetterSettings.GetDetailedData is on; otherwise GetRecords fills them with fixed
        /// placeholders ('' , 0 or 'N').
        /// </summary>
        public string LastAutoRecoveryDate { get; set; }
        public int AutoRecoveryIntervalDays { get; set; }
        public decimal InitBalance { get; set; }
        public decimal InterestBalance { get; set; }
        public string RecDividends { get; set; }
        public string TSCAccountNo { get; set; }
        public decimal SalaryEligibility { get; set; }
        public string CrAccount { get; set; }
        public string ClassCode { get; set; }
        /// <summary>
        /// Not a stored column: the query computes it as StartDate plus RepaymentPeriod months,
        /// formatted dd/mm/yyyy, so a 12-month loan shows the same day one year after its start.
        /// </summary>
        public string ExpectedEndDate { get; set; }
        public decimal DefaultedAmount { get; set; }
        /// <summary>
        /// Computed by the query as whole months from IssueDate to the current date, so it changes
        /// from day to day for the same row and is not written back by the save methods.
        /// </summary>
        public int MonthsElapsed { get; set; }
        /// <summary>
        /// These six setters are private and are filled only by GetRecords from the LoanTypes join;
        /// a loan whose first serial character matches no LoanTypes row gets empty strings and
        /// false here.
        /// </summary>
        public string LoanTypeName { get; private set; }
        public string LoanTypeCode { get; private set; }
        public string LoanToMembersAccount { get; private set; }
        public string InterestAccount { get; private set; }
        /// <summary>
        /// True only when the LoanTypes flag column holds "Y" (compared through
        /// Utils.EqualsIgnoreCase); NULL counts as "N".
        /// </summary>
        public bool IsFosaLoan { get; private set; }
        public bool IsFosaAdvance { get; private set; }

        /// <summary>
        /// Populated only by the detailed query, as a dd/mm/yyyy string; the narrower query selects
        /// NULL, which becomes an empty string.
        /// </summary>
        public string LastDefaultedNotificationDate { get; set; }//Must cast format when using following existing system database structure

        /// <summary>
        /// Start as empty strings rather than null, so they can be read on any instance without a
        /// null check.
        /// </summary>
        public string SasraClassification { get; set; } = "";
        public string SasraClassificationDescription { get; set; } = "";

        /// <summary>
        /// Come from the LEFT JOIN to Main.LoansAdvise; a loan with no advice row gets an empty
        /// date and an Advice of 0.
        /// </summary>
        public string AdvicedDate { get; private set; }
        public decimal Advice { get; private set; }
        public int DefaultedDays { get; set; }
        public SaccoMember LoaneeDetails { get; set; }


        /// <summary>
        /// A new instance has null strings and zero numbers, so SaveAsNew on it writes NULL for
        /// each text column, 0 for each number and 'N' for ConstantInt.
        /// </summary>
        public LoansInService() { }


        /// <summary>
        /// With a serial number alone, this overload is chosen over the optional-parameter one and
        /// passes OmitZeroBals as false, so a single loan is returned even when its balance is
        /// zero.
        /// </summary>
        public List<LoansInService> GetRecords(DAL mDAL, string loanSerialNumber)
        {
            // Passing null for the member number and identifier means only the serial filter is
            // added; a blank serial number here returns every loan row.
            return GetRecords(mDAL, loanSerialNumber, null, false, null);
        }

        /// <summary>
        /// Builds one SELECT, appends an AND clause for each non-blank filter, runs it and maps
        /// every row into a new LoansInService. Called directly, OmitZeroBals defaults to true, so
        /// GetRecords(dal, null, memberNo) returns that member's loans with balance above 0.5 or
        /// below -0.5.
        /// </summary>
        public List<LoansInService> GetRecords(DAL mDAL, string loanSerialNumber, string memberNumber = null, bool OmitZeroBals = true, string LoanSerialIdentifier = null)
        {
            string Qri = "";

            // Both branches select the same column names in the same order, so the single mapping
            // loop below works with either; only the source of the extra columns differs.
            if (GetterSettings.GetDetailedData)
            {
                // LoanTypes is matched on the first character of the serial number, so a serial
                // starting with "B" joins the type whose LoanSerialIdentifier is "B". Both joins
                // are LEFT, so a loan with no type or advice still comes back; a loan with two
                // LoansAdvise rows comes back as two entries.
                Qri = " SELECT CAST(DATE_FORMAT(LastDefaultedNotificationDate,'%d/%m/%Y') AS CHAR) AS LastDefaultedNotificationDate,B.LoanAccount,B.InterestAccount,B.IsFosaLoan,B.IsFosaAdvance,B.LoanTypeName,B.LoanTypeCode,A.LoanSerialNumber,A.LoanType,A.LoanCycle,A.MemberNumber,"
                      + " A.LoanAmount,A.InstallmentAmount,A.RepaymentPeriod,A.Interest,A.InterestType,A.StartPeriod,A.StartMonthName,A.RepayFormular, "
                      + " A.StartYear,A.LoanStatus,A.LoanBalance,A.BalanceToCalculateInterest,A.PostDb,A.Commission,"
                      + " A.BankRate,A.LnIntrust,CAST(DATE_FORMAT(StartDate,'%d/%m/%Y') AS CHAR) AS StartDate,CAST(DATE_FORMAT(IssueDate,'%d/%m/%Y') AS CHAR) AS IssueDate,TIMESTAMPDIFF(MONTH,IssueDate, CURRENT_DATE()) AS MonthsElapsed,A.ConstantInt,A.ConstantAmt,A.InsuranceFactor,A.RecFromSal,"
                      + " A.RecFromCashDep,A.RecFromChqs,A.RecFromRefunds,A.RecAuto,A.LnRecheduled,CAST(DATE_FORMAT(LastAutoRecoveryDate,'%d/%m/%Y') AS CHAR) AS LastAutoRecoveryDate,A.AutoRecoveryIntervalDays,A.InterestBalance,A.RecDividends,"
                      + " A.TSCAccountNo,A.SalaryEligibility,A.CrAccount,A.ClassCode,CAST(DATE_FORMAT(DATE_ADD(A.StartDate,INTERVAL A.RepaymentPeriod MONTH),'%d/%m/%Y') AS CHAR) AS ExpectedEndDate "
                      + " , CAST(DATE_FORMAT(C.AdvicedDate,'%d/%m/%Y') AS CHAR) AS AdvicedDate, C.Advice FROM Main.LoansInService A "
                      + " LEFT JOIN Main.LoanTypes B ON LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier "
                      + " LEFT JOIN Main.LoansAdvise C ON A.LoanSerialNumber=C.LoanSerialNumber"
                      + " WHERE A.LoanSerialNumber IS NOT NULL ";
            }
            else
            {
                // Narrower variant: the detailed-only columns are replaced by literals ('' , 0,
                // 'N', NULL) so the row still has every column the mapping loop reads by name.
                Qri = " SELECT NULL AS LastDefaultedNotificationDate,B.LoanAccount,B.InterestAccount,B.IsFosaLoan,B.IsFosaAdvance,B.LoanTypeName,B.LoanTypeCode,A.LoanSerialNumber,A.LoanType,A.LoanCycle,A.MemberNumber,"
                    + " A.LoanAmount,A.InstallmentAmount,A.RepaymentPeriod,A.Interest,A.InterestType,A.StartPeriod,A.StartMonthName,A.RepayFormular,"
                    + " A.StartYear,A.LoanStatus,A.LoanBalance,A.BalanceToCalculateInterest,A.PostDb,A.Commission,"
                    + " A.BankRate,A.LnIntrust,CAST(DATE_FORMAT(StartDate,'%d/%m/%Y') AS CHAR) AS StartDate,CAST(DATE_FORMAT(IssueDate,'%d/%m/%Y') AS CHAR) AS IssueDate,TIMESTAMPDIFF(MONTH,IssueDate, CURRENT_DATE()) AS MonthsElapsed,A.ConstantInt,A.ConstantAmt,A.InsuranceFactor,A.RecFromSal,"
                    + " A.RecFromCashDep,A.RecFromChqs,A.RecFromRefunds,A.RecAuto,A.LnRecheduled,'' AS LastAutoRecoveryDate,0 AS AutoRecoveryIntervalDays,0 AS InterestBalance,'N' AS RecDividends,"
                    + " '' AS TSCAccountNo,0 AS SalaryEligibility,'' AS CrAccount,'' AS ClassCode,CAST(DATE_FORMAT(DATE_ADD(A.StartDate,INTERVAL A.RepaymentPeriod MONTH),'%d/%m/%Y') AS CHAR) AS ExpectedEndDate "
                    + " , CAST(DATE_FORMAT(C.AdvicedDate,'%d/%m/%Y') AS CHAR) AS AdvicedDate, C.Advice FROM Main.LoansInService A "
                    + " LEFT JOIN Main.LoanTypes B ON LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier "
                    + " LEFT JOIN Main.LoansAdvise C ON A.LoanSerialNumber=C.LoanSerialNumber"
                    + " WHERE A.LoanSerialNumber IS NOT NULL ";
            }

            // The base WHERE already ends in a condition, so each filter can simply be appended
            // with AND; whitespace-only values count as absent and add no clause.
            if (!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
            {
                Qri = Qri + " AND A.LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
            }

            // Combines with the serial filter by AND, so passing both returns the loan only if it
            // belongs to that member.
            if (!Utils.StringIsNullOrWhiteSpace(memberNumber))
            {
                Qri = Qri + " AND A.MemberNumber='" + Utils.ReplaceChars(memberNumber) + "' ";
            }


            // Compares the same first character used for the LoanTypes join, so this selects all
            // loans of one type by its serial prefix.
            if (!Utils.StringIsNullOrWhiteSpace(LoanSerialIdentifier))
            {
                Qri = Qri + " AND LEFT(A.LoanSerialNumber,1)='" + Utils.ReplaceChars(LoanSerialIdentifier) + "'";
            }

            // Keeps balances strictly outside -0.5 to 0.5: 0.40 and exactly 0.5 are dropped, -0.60
            // and 12.00 are kept.
            if (OmitZeroBals)
            {
                Qri += " AND (A.LoanBalance>0.5 OR A.LoanBalance<-0.5) ";
            }


            // The DataTable is disposed when the block ends; the returned list holds only the
            // copied values, so it stays usable afterwards.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(Qri))
            {
                List<LoansInService> MyLoans = new List<LoansInService>();
                // No ORDER BY is added, so the list follows whatever order the database returns
                // the rows in.
                foreach (DataRow row in dt.Rows)
                {
                    LoansInService MyLoans_InService = new LoansInService();
                    // Each column is tested against DBNull before conversion: NULL text becomes an
                    // empty string and NULL numbers become 0, so a mapped object never carries
                    // null strings from the database.
                    MyLoans_InService.LoanSerialNumber = Convert.ToString(row["LoanSerialNumber"] == DBNull.Value ? "" : row["LoanSerialNumber"]);
                    MyLoans_InService.LoanType = Convert.ToString(row["LoanType"] == DBNull.Value ? "" : row["LoanType"]);
                    MyLoans_InService.LoanCycle = Convert.ToString(row["LoanCycle"] == DBNull.Value ? "" : row["LoanCycle"]);
                    MyLoans_InService.MemberNumber = Convert.ToString(row["MemberNumber"] == DBNull.Value ? "" : row["MemberNumber"]);
                    MyLoans_InService.LoanAmount = Convert.ToDecimal(row["LoanAmount"] == DBNull.Value ? 0 : row["LoanAmount"]);
                    MyLoans_InService.InstallmentAmount = Convert.ToDecimal(row["InstallmentAmount"] == DBNull.Value ? 0 : row["InstallmentAmount"]);
                    MyLoans_InService.RepaymentPeriod = Convert.ToInt32(row["RepaymentPeriod"] == DBNull.Value ? 0 : row["RepaymentPeriod"]);
                    MyLoans_InService.Interest = Convert.ToDecimal(row["Interest"] == DBNull.Value ? 0 : row["Interest"]);
                    MyLoans_InService.InterestType = Convert.ToString(row["InterestType"] == DBNull.Value ? "" : row["InterestType"]);
                    MyLoans_InService.StartPeriod = Convert.ToString(row["StartPeriod"] == DBNull.Value ? "" : row["StartPeriod"]);
                    MyLoans_InService.StartMonthName = Convert.ToString(row["StartMonthName"] == DBNull.Value ? "" : row["StartMonthName"]);
                    MyLoans_InService.RepayFormular = Convert.ToString(row["RepayFormular"] == DBNull.Value ? "" : row["RepayFormular"]);
                    MyLoans_InService.StartYear = Convert.ToInt32(row["StartYear"] == DBNull.Value ? 0 : row["StartYear"]);
                    MyLoans_InService.LoanStatus = Convert.ToString(row["LoanStatus"] == DBNull.Value ? "" : row["LoanStatus"]);
                    MyLoans_InService.LoanBalance = Convert.ToDecimal(row["LoanBalance"] == DBNull.Value ? 0 : row["LoanBalance"]);
                    MyLoans_InService.BalanceToCalculateInterest = Convert.ToDecimal(row["BalanceToCalculateInterest"] == DBNull.Value ? 0 : row["BalanceToCalculateInterest"]);
                    MyLoans_InService.PostDb = Convert.ToString(row["PostDb"] == DBNull.Value ? "" : row["PostDb"]);
                    MyLoans_InService.Commission = Convert.ToDecimal(row["Commission"] == DBNull.Value ? 0 : row["Commission"]);
                    MyLoans_InService.BankRate = Convert.ToDecimal(row["BankRate"] == DBNull.Value ? 0 : row["BankRate"]);
                    MyLoans_InService.LnIntrust = Convert.ToString(row["LnIntrust"] == DBNull.Value ? "" : row["LnIntrust"]);
                    MyLoans_InService.StartDate = Convert.ToString(row["StartDate"] == DBNull.Value ? "" : row["StartDate"]);
                    MyLoans_InService.IssueDate = Convert.ToString(row["IssueDate"] == DBNull.Value ? "" : row["IssueDate"]);
                    // Unlike the other text columns, a NULL here maps to "N" instead of an empty
                    // string, matching the default SaveAsNew and SaveAsEdit write.
                    MyLoans_InService.ConstantInt = Convert.ToString(row["ConstantInt"] == DBNull.Value ? "N" : row["ConstantInt"]);
                    MyLoans_InService.ConstantAmt = Convert.ToDecimal(row["ConstantAmt"] == DBNull.Value ? 0 : row["ConstantAmt"]);
                    MyLoans_InService.InsuranceFactor = Convert.ToDecimal(row["InsuranceFactor"] == DBNull.Value ? 0 : row["InsuranceFactor"]);
                    MyLoans_InService.RecFromSal = Convert.ToString(row["RecFromSal"] == DBNull.Value ? "" : row["RecFromSal"]);
                    MyLoans_InService.RecFromCashDep = Convert.ToString(row["RecFromCashDep"] == DBNull.Value ? "" : row["RecFromCashDep"]);
                    MyLoans_InService.RecFromChqs = Convert.ToString(row["RecFromChqs"] == DBNull.Value ? "" : row["RecFromChqs"]);
                    MyLoans_InService.RecFromRefunds = Convert.ToString(row["RecFromRefunds"] == DBNull.Value ? "" : row["RecFromRefunds"]);
                    MyLoans_InService.RecAuto = Convert.ToString(row["RecAuto"] == DBNull.Value ? "" : row["RecAuto"]);
                    MyLoans_InService.LnRecheduled = Convert.ToString(row["LnRecheduled"] == DBNull.Value ? "" : row["LnRecheduled"]);
                    MyLoans_InService.LastAutoRecoveryDate = Convert.ToString(row["LastAutoRecoveryDate"] == DBNull.Value ? "" : row["LastAutoRecoveryDate"]);
                    MyLoans_InService.AutoRecoveryIntervalDays = Convert.ToInt32(row["AutoRecoveryIntervalDays"] == DBNull.Value ? 0 : row["AutoRecoveryIntervalDays"]);
                    MyLoans_InService.InterestBalance = Convert.ToDecimal(row["InterestBalance"] == DBNull.Value ? 0 : row["InterestBalance"]);
                    MyLoans_InService.RecDividends = Convert.ToString(row["RecDividends"] == DBNull.Value ? "" : row["RecDividends"]);
                    MyLoans_InService.TSCAccountNo = Convert.ToString(row["TSCAccountNo"] == DBNull.Value ? "" : row["TSCAccountNo"]);
                    // The default is the string "0", which Convert.ToDecimal parses to 0, giving
                    // the same result as the numeric 0 used elsewhere.
                    MyLoans_InService.SalaryEligibility = Convert.ToDecimal(row["SalaryEligibility"] == DBNull.Value ? "0" : row["SalaryEligibility"]);
                    MyLoans_InService.CrAccount = Convert.ToString(row["CrAccount"] == DBNull.Value ? "" : row["CrAccount"]);
                    MyLoans_InService.ClassCode = Convert.ToString(row["ClassCode"] == DBNull.Value ? "" : row["ClassCode"]);
                    MyLoans_InService.ExpectedEndDate = Convert.ToString(row["ExpectedEndDate"] == DBNull.Value ? "" : row["ExpectedEndDate"]);
                    // These values come from the LoanTypes join, so they are filled through the
                    // private setters and cannot be changed by callers afterwards.
                    MyLoans_InService.LoanTypeName = Convert.ToString(row["LoanTypeName"] == DBNull.Value ? "" : row["LoanTypeName"]);
                    MyLoans_InService.LoanTypeCode = Convert.ToString(row["LoanTypeCode"] == DBNull.Value ? "" : row["LoanTypeCode"]);
                    // The LoanTypes column LoanAccount is stored under the property name
                    // LoanToMembersAccount.
                    MyLoans_InService.LoanToMembersAccount = Convert.ToString(row["LoanAccount"] == DBNull.Value ? "" : row["LoanAccount"]);
                    MyLoans_InService.InterestAccount = Convert.ToString(row["InterestAccount"] == DBNull.Value ? "" : row["InterestAccount"]);
                    // A NULL flag is treated as "N", so a loan with no matching LoanTypes row is
                    // neither a FOSA loan nor a FOSA advance.
                    MyLoans_InService.IsFosaLoan = (Utils.EqualsIgnoreCase(Convert.ToString(row["IsFosaLoan"] == DBNull.Value ? "N" : row["IsFosaLoan"]), "Y") ? true : false);
                    MyLoans_InService.IsFosaAdvance = (Utils.EqualsIgnoreCase(Convert.ToString(row["IsFosaAdvance"] == DBNull.Value ? "N" : row["IsFosaAdvance"]), "Y") ? true : false);
                    // In the narrower query this column is a literal NULL, so the property is
                    // always an empty string then.
                    MyLoans_InService.LastDefaultedNotificationDate = Convert.ToString(row["LastDefaultedNotificationDate"] == DBNull.Value ? "" : row["LastDefaultedNotificationDate"]);

                    // Advice and AdvicedDate come from the LoansAdvise join and stay 0 and empty
                    // when no advice row matches.
                    MyLoans_InService.Advice = Convert.ToDecimal(row["Advice"] == DBNull.Value ? 0 : row["Advice"]);
                    MyLoans_InService.AdvicedDate = Convert.ToString(row["AdvicedDate"] == DBNull.Value ? "" : row["AdvicedDate"]);
                    // A NULL IssueDate makes TIMESTAMPDIFF return NULL, which maps to 0 months
                    // here.
                    MyLoans_InService.MonthsElapsed = Convert.ToInt32(row["MonthsElapsed"] == DBNull.Value ? "0" : row["MonthsElapsed"]);

                    MyLoans.Add(MyLoans_InService);
                }
                // An empty result set returns an empty list, never null.
                return MyLoans;
            }
        }

        /// <summary>
        /// Builds one INSERT from the current property values and returns whatever
        /// mDAL.ExecuteQuery returns. The column list and the appended values must stay in the same
        /// order and count: 39 in the detailed branch and 31 in the narrower one.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string Qri = "";

            // The narrower branch leaves out the detailed-only columns entirely, so they take
            // their database defaults on insert.
            if (GetterSettings.GetDetailedData)
            {
                // Each value appended below ends with a comma except the last, which closes the
                // VALUES list with ")"; adding a column means adding its value at the matching
                // position.
                Qri = "INSERT INTO Main.LoansInService(LoanSerialNumber,LoanType,LoanCycle,MemberNumber,"
                        + "LoanAmount,InstallmentAmount,RepaymentPeriod,Interest,InterestType,StartPeriod,StartMonthName,RepayFormular,"
                        + "StartYear,LoanStatus,LoanBalance,BalanceToCalculateInterest,PostDb,Commission,"
                        + "BankRate,LnIntrust,StartDate,IssueDate,ConstantInt,ConstantAmt,InsuranceFactor,RecFromSal,"
                        + "RecFromCashDep,RecFromChqs,RecFromRefunds,RecAuto,LnRecheduled,LastAutoRecoveryDate,AutoRecoveryIntervalDays,"
                        + "InterestBalance,RecDividends,TSCAccountNo,CrAccount,ClassCode,SalaryEligibility)"
                        + "VALUES(";


                // Null, empty or whitespace-only text is written as SQL NULL; any other value is
                // passed through Utils.ReplaceChars and wrapped in single quotes.
                Qri = Qri + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(LoanType) ? "NULL," : "'" + Utils.ReplaceChars(LoanType) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(LoanCycle) ? "NULL," : "'" + Utils.ReplaceChars(LoanCycle) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(MemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(MemberNumber) + "',");
                // Numeric values are always written, as quoted strings from ToString(), so a zero
                // amount is stored as '0' rather than NULL.
                Qri = Qri + "'" + Utils.ReplaceChars(LoanAmount.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(Interest.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(InterestType) ? "NULL," : "'" + Utils.ReplaceChars(InterestType) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(RepayFormular) + "',");
                Qri = Qri + "'" + Utils.ReplaceChars(StartYear.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(LoanStatus) ? "NULL," : "'" + Utils.ReplaceChars(LoanStatus) + "',");
                Qri = Qri + "'" + Utils.ReplaceChars(LoanBalance.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(BalanceToCalculateInterest.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(PostDb) ? "NULL," : "'" + Utils.ReplaceChars(PostDb) + "',");
                Qri = Qri + "'" + Utils.ReplaceChars(Commission.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(BankRate.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(LnIntrust) ? "NULL," : "'" + Utils.ReplaceChars(LnIntrust) + "',");

                // The date strings are sent without conversion, so the caller must set them in the
                // form the database columns accept.
                Qri = Qri + (string.IsNullOrWhiteSpace(StartDate) ? "NULL," : "'" + Utils.ReplaceChars(StartDate) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(IssueDate) ? "NULL," : "'" + Utils.ReplaceChars(IssueDate) + "',");

                // Only null is replaced with "N"; an empty or whitespace ConstantInt is written as
                // that string, not as NULL.
                Qri = Qri + "'" + Utils.ReplaceChars(ConstantInt ?? "N") + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(ConstantAmt.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(InsuranceFactor.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(RecFromSal) ? "NULL," : "'" + Utils.ReplaceChars(RecFromSal) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RecFromCashDep) ? "NULL," : "'" + Utils.ReplaceChars(RecFromCashDep) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RecFromChqs) ? "NULL," : "'" + Utils.ReplaceChars(RecFromChqs) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RecFromRefunds) ? "NULL," : "'" + Utils.ReplaceChars(RecFromRefunds) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RecAuto) ? "NULL," : "'" + Utils.ReplaceChars(RecAuto) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(LnRecheduled) ? "NULL," : "'" + Utils.ReplaceChars(LnRecheduled) + "',");

                // Sent as it stands, like StartDate and IssueDate; AutoRecoveryIntervalDays below
                // always gets a value, 0 when unset.
                Qri = Qri + (string.IsNullOrWhiteSpace(LastAutoRecoveryDate) ? "NULL," : "'" + Utils.ReplaceChars(LastAutoRecoveryDate) + "',");
                Qri = Qri + "'" + Utils.ReplaceChars(AutoRecoveryIntervalDays.ToString()) + "',";

                Qri = Qri + "'" + Utils.ReplaceChars(InterestBalance.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(RecDividends) ? "NULL," : "'" + Utils.ReplaceChars(RecDividends) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(TSCAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(TSCAccountNo) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(CrAccount) ? "NULL," : "'" + Utils.ReplaceChars(CrAccount) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");

                // SalaryEligibility closes the value list, matching its last place in the column
                // list.
                Qri = Qri + "'" + SalaryEligibility.ToString() + "')";
            }
            else
            {
                // Same column order as the detailed branch up to LnRecheduled, which ends this
                // list.
                Qri = "INSERT INTO Main.LoansInService(LoanSerialNumber,LoanType,LoanCycle,MemberNumber,"
                     + "LoanAmount,InstallmentAmount,RepaymentPeriod,Interest,InterestType,StartPeriod,StartMonthName,RepayFormular,"
                     + "StartYear,LoanStatus,LoanBalance,BalanceToCalculateInterest,PostDb,Commission,"
                     + "BankRate,LnIntrust,StartDate,IssueDate,ConstantInt,ConstantAmt,InsuranceFactor,RecFromSal,"
                     + "RecFromCashDep,RecFromChqs,RecFromRefunds,RecAuto,LnRecheduled)"
                     + "VALUES(";


                Qri = Qri + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(LoanType) ? "NULL," : "'" + Utils.ReplaceChars(LoanType) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(LoanCycle) ? "NULL," : "'" + Utils.ReplaceChars(LoanCycle) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(MemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(MemberNumber) + "',");
                Qri = Qri + "'" + Utils.ReplaceChars(LoanAmount.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(Interest.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(InterestType) ? "NULL," : "'" + Utils.ReplaceChars(InterestType) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(RepayFormular) + "',");
                Qri = Qri + "'" + Utils.ReplaceChars(StartYear.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(LoanStatus) ? "NULL," : "'" + Utils.ReplaceChars(LoanStatus) + "',");
                Qri = Qri + "'" + Utils.ReplaceChars(LoanBalance.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(BalanceToCalculateInterest.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(PostDb) ? "NULL," : "'" + Utils.ReplaceChars(PostDb) + "',");
                Qri = Qri + "'" + Utils.ReplaceChars(Commission.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(BankRate.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(LnIntrust) ? "NULL," : "'" + Utils.ReplaceChars(LnIntrust) + "',");

                Qri = Qri + (string.IsNullOrWhiteSpace(StartDate) ? "NULL," : "'" + Utils.ReplaceChars(StartDate) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(IssueDate) ? "NULL," : "'" + Utils.ReplaceChars(IssueDate) + "',");

                Qri = Qri + "'" + Utils.ReplaceChars(ConstantInt ?? "N") + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(ConstantAmt.ToString()) + "',";
                Qri = Qri + "'" + Utils.ReplaceChars(InsuranceFactor.ToString()) + "',";
                Qri = Qri + (string.IsNullOrWhiteSpace(RecFromSal) ? "NULL," : "'" + Utils.ReplaceChars(RecFromSal) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RecFromCashDep) ? "NULL," : "'" + Utils.ReplaceChars(RecFromCashDep) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RecFromChqs) ? "NULL," : "'" + Utils.ReplaceChars(RecFromChqs) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RecFromRefunds) ? "NULL," : "'" + Utils.ReplaceChars(RecFromRefunds) + "',");
                Qri = Qri + (string.IsNullOrWhiteSpace(RecAuto) ? "NULL," : "'" + Utils.ReplaceChars(RecAuto) + "',");
                // The last value ends in ")" instead of ",", so it closes the statement whether
                // LnRecheduled is NULL or a string.
                Qri = Qri + (string.IsNullOrWhiteSpace(LnRecheduled) ? "NULL)" : "'" + Utils.ReplaceChars(LnRecheduled) + "')");
            }

            // The second argument only names the operation for mDAL.ExecuteQuery; its result is
            // returned unchanged.
            return mDAL.ExecuteQuery(Qri, "SaveAsNew");
        }

        /// <summary>
        /// Updates the row whose serial number equals the loanSerialNumber argument, setting every
        /// column to the current property values, so any property left unset overwrites its column
        /// with NULL or 0.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string loanSerialNumber)
        {
            string Qri = "";


            // The narrower branch sets only the columns up to LnRecheduled and leaves the
            // detailed-only columns in the row untouched.
            if (GetterSettings.GetDetailedData)
            {
                Qri = " UPDATE Main.LoansInService SET ";
                // The row is found by the loanSerialNumber argument but this column is set from
                // the LoanSerialNumber property, so passing the old serial with a new property
                // value renames the loan.
                Qri = Qri + "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
                Qri = Qri + "LoanType=" + (string.IsNullOrWhiteSpace(LoanType) ? "NULL," : "'" + Utils.ReplaceChars(LoanType) + "',");
                Qri = Qri + "LoanCycle=" + (string.IsNullOrWhiteSpace(LoanCycle) ? "NULL," : "'" + Utils.ReplaceChars(LoanCycle) + "',");
                Qri = Qri + "MemberNumber=" + (string.IsNullOrWhiteSpace(MemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(MemberNumber) + "',");
                Qri = Qri + "LoanAmount='" + Utils.ReplaceChars(LoanAmount.ToString()) + "',";
                Qri = Qri + "InstallmentAmount='" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',";
                Qri = Qri + "RepaymentPeriod='" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
                Qri = Qri + "Interest='" + Utils.ReplaceChars(Interest.ToString()) + "',";
                Qri = Qri + "InterestType=" + (string.IsNullOrWhiteSpace(InterestType) ? "NULL," : "'" + Utils.ReplaceChars(InterestType) + "',");
                Qri = Qri + "StartPeriod=" + (string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',");
                Qri = Qri + "StartMonthName=" + (string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',");
                Qri = Qri + "RepayFormular=" + (string.IsNullOrWhiteSpace(RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(RepayFormular) + "',");
                Qri = Qri + "StartYear='" + Utils.ReplaceChars(StartYear.ToString()) + "',";
                Qri = Qri + "LoanStatus=" + (string.IsNullOrWhiteSpace(LoanStatus) ? "NULL," : "'" + Utils.ReplaceChars(LoanStatus) + "',");
                Qri = Qri + "LoanBalance='" + Utils.ReplaceChars(LoanBalance.ToString()) + "',";
                Qri = Qri + "BalanceToCalculateInterest='" + Utils.ReplaceChars(BalanceToCalculateInterest.ToString()) + "',";
                Qri = Qri + "PostDb=" + (string.IsNullOrWhiteSpace(PostDb) ? "NULL," : "'" + Utils.ReplaceChars(PostDb) + "',");
                Qri = Qri + "Commission='" + Utils.ReplaceChars(Commission.ToString()) + "',";
                Qri = Qri + "BankRate='" + Utils.ReplaceChars(BankRate.ToString()) + "',";
                Qri = Qri + "LnIntrust=" + (string.IsNullOrWhiteSpace(LnIntrust) ? "NULL," : "'" + Utils.ReplaceChars(LnIntrust) + "',");

                // Unlike SaveAsNew, the date strings here go through
                // Utils.ConvertUserDateToMySQLIfUserDate before quoting, as does
                // LastAutoRecoveryDate below.
                Qri = Qri + "StartDate=" + (string.IsNullOrWhiteSpace(StartDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(StartDate)) + "',");
                Qri = Qri + "IssueDate=" + (string.IsNullOrWhiteSpace(IssueDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(IssueDate)) + "',");

                Qri = Qri + "ConstantInt='" + Utils.ReplaceChars(ConstantInt ?? "N") + "',";
                Qri = Qri + "ConstantAmt='" + Utils.ReplaceChars(ConstantAmt.ToString()) + "',";
                Qri = Qri + "InsuranceFactor='" + Utils.ReplaceChars(InsuranceFactor.ToString()) + "',";
                Qri = Qri + "RecFromSal=" + (string.IsNullOrWhiteSpace(RecFromSal) ? "NULL," : "'" + Utils.ReplaceChars(RecFromSal) + "',");
                Qri = Qri + "RecFromCashDep=" + (string.IsNullOrWhiteSpace(RecFromCashDep) ? "NULL," : "'" + Utils.ReplaceChars(RecFromCashDep) + "',");
                Qri = Qri + "RecFromChqs=" + (string.IsNullOrWhiteSpace(RecFromChqs) ? "NULL," : "'" + Utils.ReplaceChars(RecFromChqs) + "',");
                Qri = Qri + "RecFromRefunds=" + (string.IsNullOrWhiteSpace(RecFromRefunds) ? "NULL," : "'" + Utils.ReplaceChars(RecFromRefunds) + "',");
                Qri = Qri + "RecAuto=" + (string.IsNullOrWhiteSpace(RecAuto) ? "NULL," : "'" + Utils.ReplaceChars(RecAuto) + "',");
                Qri = Qri + "LnRecheduled=" + (string.IsNullOrWhiteSpace(LnRecheduled) ? "NULL," : "'" + Utils.ReplaceChars(LnRecheduled) + "',");

                Qri = Qri + "LastAutoRecoveryDate=" + (string.IsNullOrWhiteSpace(LastAutoRecoveryDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(LastAutoRecoveryDate)) + "',");
                Qri = Qri + "AutoRecoveryIntervalDays='" + Utils.ReplaceChars(AutoRecoveryIntervalDays.ToString()) + "',";

                Qri = Qri + "InterestBalance='" + Utils.ReplaceChars(InterestBalance.ToString()) + "',";
                Qri = Qri + "RecDividends=" + (string.IsNullOrWhiteSpace(RecDividends) ? "NULL," : "'" + Utils.ReplaceChars(RecDividends) + "',");

                Qri = Qri + "TSCAccountNo="+ (string.IsNullOrWhiteSpace(TSCAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(TSCAccountNo) + "',");
                // Written without Utils.ReplaceChars, like in SaveAsNew, since it is a decimal's
                // ToString().
                Qri = Qri + "SalaryEligibility='" + SalaryEligibility.ToString() + "',";

                Qri = Qri + "CrAccount=" + (string.IsNullOrWhiteSpace(CrAccount) ? "NULL," : "'" + Utils.ReplaceChars(CrAccount) + "',");
                // The last SET item ends with a space instead of a comma so the WHERE clause can
                // follow directly.
                Qri = Qri + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL " : "'" + Utils.ReplaceChars(ClassCode) + "' ");

                // If no row has this serial number, the statement matches nothing and no row
                // changes.
                Qri = Qri + " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(loanSerialNumber) + "'";
            }
            else
            {
                // Same statement shape as the detailed branch, ending at LnRecheduled.
                Qri = " UPDATE Main.LoansInService SET ";
                Qri = Qri + "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
                Qri = Qri + "LoanType=" + (string.IsNullOrWhiteSpace(LoanType) ? "NULL," : "'" + Utils.ReplaceChars(LoanType) + "',");
                Qri = Qri + "LoanCycle=" + (string.IsNullOrWhiteSpace(LoanCycle) ? "NULL," : "'" + Utils.ReplaceChars(LoanCycle) + "',");
                Qri = Qri + "MemberNumber=" + (string.IsNullOrWhiteSpace(MemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(MemberNumber) + "',");
                Qri = Qri + "LoanAmount='" + Utils.ReplaceChars(LoanAmount.ToString()) + "',";
                Qri = Qri + "InstallmentAmount='" + Utils.ReplaceChars(InstallmentAmount.ToString()) + "',";
                Qri = Qri + "RepaymentPeriod='" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
                Qri = Qri + "Interest='" + Utils.ReplaceChars(Interest.ToString()) + "',";
                Qri = Qri + "InterestType=" + (string.IsNullOrWhiteSpace(InterestType) ? "NULL," : "'" + Utils.ReplaceChars(InterestType) + "',");
                Qri = Qri + "StartPeriod=" + (string.IsNullOrWhiteSpace(StartPeriod) ? "NULL," : "'" + Utils.ReplaceChars(StartPeriod) + "',");
                Qri = Qri + "StartMonthName=" + (string.IsNullOrWhiteSpace(StartMonthName) ? "NULL," : "'" + Utils.ReplaceChars(StartMonthName) + "',");
                Qri = Qri + "RepayFormular=" + (string.IsNullOrWhiteSpace(RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(RepayFormular) + "',");
                Qri = Qri + "StartYear='" + Utils.ReplaceChars(StartYear.ToString()) + "',";
                Qri = Qri + "LoanStatus=" + (string.IsNullOrWhiteSpace(LoanStatus) ? "NULL," : "'" + Utils.ReplaceChars(LoanStatus) + "',");
                Qri = Qri + "LoanBalance='" + Utils.ReplaceChars(LoanBalance.ToString()) + "',";
                Qri = Qri + "BalanceToCalculateInterest='" + Utils.ReplaceChars(BalanceToCalculateInterest.ToString()) + "',";
                Qri = Qri + "PostDb=" + (string.IsNullOrWhiteSpace(PostDb) ? "NULL," : "'" + Utils.ReplaceChars(PostDb) + "',");
                Qri = Qri + "Commission='" + Utils.ReplaceChars(Commission.ToString()) + "',";
                Qri = Qri + "BankRate='" + Utils.ReplaceChars(BankRate.ToString()) + "',";
                Qri = Qri + "LnIntrust=" + (string.IsNullOrWhiteSpace(LnIntrust) ? "NULL," : "'" + Utils.ReplaceChars(LnIntrust) + "',");

                Qri = Qri + "StartDate=" + (string.IsNullOrWhiteSpace(StartDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(StartDate)) + "',");
                Qri = Qri + "IssueDate=" + (string.IsNullOrWhiteSpace(IssueDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(IssueDate)) + "',");

                Qri = Qri + "ConstantInt='" + Utils.ReplaceChars(ConstantInt ?? "N") + "',";
                Qri = Qri + "ConstantAmt='" + Utils.ReplaceChars(ConstantAmt.ToString()) + "',";
                Qri = Qri + "InsuranceFactor='" + Utils.ReplaceChars(InsuranceFactor.ToString()) + "',";
                Qri = Qri + "RecFromSal=" + (string.IsNullOrWhiteSpace(RecFromSal) ? "NULL," : "'" + Utils.ReplaceChars(RecFromSal) + "',");
                Qri = Qri + "RecFromCashDep=" + (string.IsNullOrWhiteSpace(RecFromCashDep) ? "NULL," : "'" + Utils.ReplaceChars(RecFromCashDep) + "',");
                Qri = Qri + "RecFromChqs=" + (string.IsNullOrWhiteSpace(RecFromChqs) ? "NULL," : "'" + Utils.ReplaceChars(RecFromChqs) + "',");
                Qri = Qri + "RecFromRefunds=" + (string.IsNullOrWhiteSpace(RecFromRefunds) ? "NULL," : "'" + Utils.ReplaceChars(RecFromRefunds) + "',");
                Qri = Qri + "RecAuto=" + (string.IsNullOrWhiteSpace(RecAuto) ? "NULL," : "'" + Utils.ReplaceChars(RecAuto) + "',");
                // Ends with a space, not a comma, because it is the last SET item in this branch.
                Qri = Qri + "LnRecheduled=" + (string.IsNullOrWhiteSpace(LnRecheduled) ? "NULL " : "'" + Utils.ReplaceChars(LnRecheduled) + "' ");

                // Uses the method argument, not the LoanSerialNumber property, to pick the row.
                Qri = Qri + " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(loanSerialNumber) + "'";
            }

            // The second argument only names the operation for mDAL.ExecuteQuery; its result is
            // returned unchanged.
            return mDAL.ExecuteQuery(Qri, "SaveAsEdit");
        }




    }
}
