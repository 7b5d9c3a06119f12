/*
 * Turns SACCO data into report files. Each public report method gathers rows from data classes,
 * the DAL or lists the caller passes, and packs them into ReportSection objects with headers, rows
 * and an optional totals row. It then hands them to WriteReport, which appends the print date to
 * the parameter lines. WriteReport then picks a unique file name in tempDir and writes either an
 * .xlsx with ClosedXML or a PDF with iTextSharp, returning that path. Both writers lay out the
 * company name, the title, the parameter lines and then each section, drawing the totals row in
 * bold. Boxed decimals mark amounts: TotalsOf sums them, and the writers right-align or
 * number-format them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using iTextSharp.text;
using iTextSharp.text.pdf;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Reports
{
    /// <summary>
    /// Writes the reports of the site into the temp folder it is given, as PDF, or as Excel where the caller asks
    /// for Excel, and returns the path of the file written. Each report shows the SACCO's name, the report's title,
    /// its parameters and its rows with their totals.
    /// </summary>
    public class ReportsGenerator : IDisposable
    {
        /// <summary>
        /// Used by the report methods for lookups and passed on to the data classes that read their
        /// own rows.
        /// </summary>
        private readonly DAL mDAL;
        private readonly SaccoSettings saccoSettings;
        /// <summary>
        /// Supplies only the print date line that WriteReport adds to every report.
        /// </summary>
        private readonly ServerDateTime serverDateTime;
        /// <summary>
        /// Read only by WritePdf to choose rotated A4; the Excel output does not use it.
        /// </summary>
        private readonly bool isLandscape;
        /// <summary>
        /// Created on demand by WriteReport; every report file is written here and left for the
        /// caller.
        /// </summary>
        private readonly string tempDir;

        /// <summary>
        /// One table of a report: an optional heading, column headers, data rows and a totals row;
        /// every row must be as long as Headers.
        /// </summary>
        private class ReportSection
        {
            public string Heading;
            public string[] Headers;
            /// <summary>
            /// Cells are boxed objects; a decimal cell is treated as an amount by TotalsOf and by
            /// both writers, any other value as text.
            /// </summary>
            public List<object[]> Rows = new List<object[]>();
            /// <summary>
            /// Null means no totals row; when set, both writers append it after Rows and recognise
            /// it by reference to draw it in bold.
            /// </summary>
            public object[] Totals;
        }

        public ReportsGenerator(DAL mDAL, SaccoSettings saccoSettings, ServerDateTime serverDateTime, bool isLandscape, string tempDir)
        {
            this.mDAL = mDAL;
            this.saccoSettings = saccoSettings;
            this.serverDateTime = serverDateTime;
            this.isLandscape = isLandscape;
            this.tempDir = tempDir;
        }

        /// <summary>
        /// Lists the branches in the order GetRecords returns them; only asExcel among the flags
        /// affects the output.
        /// </summary>
        public string GetBranchesReport(bool asHtml, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            var section = new ReportSection { Headers = new[] { "Branch Code", "Branch Name" } };
            foreach (Branches branch in new Branches().GetRecords(mDAL))
                section.Rows.Add(new object[] { branch.BranchCode, branch.BranchName });
            // The totals row reuses the two columns for a label and a count, for example
            // "Branches" and "12"; the count is text, so it prints left-aligned.
            section.Totals = new object[] { "Branches", section.Rows.Count.ToString() };

            // A new empty parameter list is passed because WriteReport appends the print date to
            // it.
            return WriteReport("Branches", "Branches List", new List<string>(), new List<ReportSection> { section }, asExcel);
        }

        public string GetFosaBalancesReport(string DBName, string periodName, string accountType, string user, string title,
            bool asHtml, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            // The report takes a period name, such as the one shown to the user, and resolves it
            // to the code the balance query needs; an unknown name throws before any row is read.
            string periodCode = GetPeriodCode(DBName, periodName);
            var dataHelper = new DBDataHelper(mDAL, saccoSettings);
            var section = new ReportSection { Headers = new[] { "Account No", "Account Name", "Account Type", "Balance" } };

            // Accounts are read for the SACCO's configured class code and sorted by account number
            // before filtering.
            foreach (MemberAccount account in new MemberAccount(saccoSettings).GetRecords(mDAL, null, saccoSettings.ClassCode).OrderBy(a => a.AccountNo))
            {
                // An empty or blank accountType means all types; otherwise the match ignores case.
                if (!Utils.StringIsNullOrWhiteSpace(accountType) && !Utils.EqualsIgnoreCase(account.TypeOfAccountCode, accountType))
                    continue;
                // One balance query runs per account that passes the filter, so the run time grows
                // with the number of accounts.
                decimal balance = dataHelper.GetAccountBalance(account.AccountNo, DBName, periodCode, account.ClassCode);
                section.Rows.Add(new object[] { account.AccountNo, account.AccountName, account.AccountTypeName, balance });
            }
            // Only the Balance column (index 3) is summed; it holds decimals because
            // GetAccountBalance returns decimal.
            section.Totals = TotalsOf(section, 3);

            var parameters = new List<string> { "Financial Year: " + DBName, "Period: " + periodName, "Account Type: " + AllIfEmpty(accountType), "Printed By: " + user };
            // The title reads as at the period, for example "FOSA Balances March" followed by the
            // SACCO year number of that month.
            return WriteReport("FosaBalances", AsAtTitle(title, DBName, periodName), parameters, new List<ReportSection> { section }, asExcel);
        }

        /// <summary>
        /// Opposite to the FOSA report, this one takes the period code and looks up its name for
        /// display.
        /// </summary>
        public string GetSharesBalancesReport(string DBName, string periodCode, string schemeCode, string title, string user,
            bool asHtml, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            string periodName = PeriodManager.GetMonthNameFromID(mDAL, periodCode, DBName);
            var section = new ReportSection { Headers = new[] { "Member No", "Payroll No", "Names", "Balance" } };

            // The helper's DataTable is disposed once its rows are copied into the section.
            using (DataTable balances = new DBDataHelper(mDAL, saccoSettings).GetBOSASchemeBalances(schemeCode, DBName, periodCode))
            {
                foreach (DataRow row in balances.Rows)
                {
                    // A NULL balance becomes 0 so TotalsOf can cast the cell to decimal; the names
                    // are trimmed so a member with no other names has no trailing space.
                    section.Rows.Add(new object[] {
                        Convert.ToString(row["MemberNo"]), Convert.ToString(row["PayrollNo"]),
                        (Convert.ToString(row["Surname"]) + " " + Convert.ToString(row["OtherNames"])).Trim(),
                        Convert.ToDecimal(row["Balance"] == DBNull.Value ? 0 : row["Balance"]) });
                }
            }
            section.Totals = TotalsOf(section, 3);

            var parameters = new List<string> { "Financial Year: " + DBName, "Period: " + periodName, "Scheme: " + schemeCode, "Printed By: " + user };
            return WriteReport("SharesBalances", AsAtTitle(title, DBName, periodName), parameters, new List<ReportSection> { section }, asExcel);
        }

        /// <summary>
        /// sortBy accepts "loantype" or "memberno", ignoring case; any other value, including null,
        /// sorts by loan serial number.
        /// </summary>
        public string GetLoanAndInterestBalances(string DBName, string periodCode, string loanTypeCode, string title, string sortBy, string user,
            bool asHtml, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            string periodName = PeriodManager.GetMonthNameFromID(mDAL, periodCode, DBName);
            var dataHelper = new DBDataHelper(mDAL, saccoSettings);
            // Caches each member lookup by member number, including a null result, so a member
            // with several loans, or one not found, is queried once.
            var members = new Dictionary<string, SaccoMember>();
            // Holds each loan with its member and both balances until sorting is done, since the
            // sort key may be the member number.
            var loans = new List<(LoansInService Loan, SaccoMember Member, decimal LoanBalance, decimal InterestBalance)>();

            foreach (LoansInService loan in new LoansInService().GetRecords(mDAL, null, null, false, null))
            {
                if (!Utils.StringIsNullOrWhiteSpace(loanTypeCode) && !Utils.EqualsIgnoreCase(loan.LoanTypeCode, loanTypeCode))
                    continue;
                // SingleOrDefault gives null for no match and throws if the lookup returns more
                // than one member.
                if (!members.ContainsKey(loan.MemberNumber))
                    members[loan.MemberNumber] = new SaccoMember().GetRecords(mDAL, loan.MemberNumber).SingleOrDefault();
                SaccoMember member = members[loan.MemberNumber];
                // Loans whose member is missing are left out of the report and its totals.
                if (member == null)
                    continue;

                // Balances are taken as at the chosen year and period, with one loan query and one
                // interest query per loan.
                decimal loanBalance = dataHelper.GetMemberBOSALoanBalance(null, null, loan.LoanSerialNumber, DBName, periodCode, member);
                decimal interestBalance = dataHelper.GetMemberBOSAInterestBalance(null, null, loan.LoanSerialNumber, DBName, periodCode, member);
                // A loan appears when either balance is non-zero, for example 0 loan balance with
                // 150.00 interest still owing.
                if (loanBalance != 0 || interestBalance != 0)
                    loans.Add((loan, member, loanBalance, interestBalance));
            }

            // Each ordering breaks ties by serial number, so loans of one type or member appear in
            // serial order.
            if (Utils.EqualsIgnoreCase(sortBy, "loantype"))
                loans = loans.OrderBy(l => l.Loan.LoanTypeName).ThenBy(l => l.Loan.LoanSerialNumber).ToList();
            else if (Utils.EqualsIgnoreCase(sortBy, "memberno"))
                loans = loans.OrderBy(l => l.Member.MemberNo).ThenBy(l => l.Loan.LoanSerialNumber).ToList();
            else
                loans = loans.OrderBy(l => l.Loan.LoanSerialNumber).ToList();

            var section = new ReportSection { Headers = new[] { "Loan No", "Loan Type", "Member No", "Names", "Loan Balance", "Interest Balance" } };
            foreach (var l in loans)
                section.Rows.Add(new object[] { l.Loan.LoanSerialNumber, l.Loan.LoanTypeName, l.Member.MemberNo, l.Member.FullNames, l.LoanBalance, l.InterestBalance });
            // Sums the Loan Balance and Interest Balance columns, indexes 4 and 5.
            section.Totals = TotalsOf(section, 4, 5);

            var parameters = new List<string> { "Financial Year: " + DBName, "Period: " + periodName, "Loan Type: " + AllIfEmpty(loanTypeCode), "Printed By: " + user };
            return WriteReport("LoanBalances", AsAtTitle(title, DBName, periodName), parameters, new List<ReportSection> { section }, asExcel);
        }

        /// <summary>
        /// All rows sharing the document number make up one voucher, one expense line each.
        /// </summary>
        public string GetPettyCashVoucher(string DBName, string DocNo,
            bool asHtml, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            List<PettyCash> items = new PettyCash().GetRecords(mDAL, DBName, null, DocNo, null, null, null, null, null);
            // An unknown document number stops here rather than writing an empty report.
            if (items.Count == 0)
                throw new LantaBexException("Petty Cash Voucher Not Found");

            // The header details (date, payee, status, users) are taken from the first row, so
            // they are assumed equal across the voucher's lines.
            PettyCash first = items[0];
            var section = new ReportSection { Headers = new[] { "Expense Account", "Account Name", "Description", "Amount" } };
            foreach (PettyCash item in items)
                section.Rows.Add(new object[] { item.ExpenseAcc, item.ExpenseAccName, item.Description, item.Amount });
            section.Totals = TotalsOf(section, 3);

            var parameters = new List<string> {
                "Doc No: " + DocNo, "Date: " + first.TransDate, "Paid To: " + first.PaidTo, "ID Number: " + first.IDNumber,
                "Pay Mode: " + first.PayMode, "Status: " + first.Status, "Captured By: " + first.CaptureUser, "Approved By: " + first.ApprovalUser };
            return WriteReport("PettyCashVoucher", "Petty Cash Voucher", parameters, new List<ReportSection> { section }, asExcel);
        }

        /// <summary>
        /// Builds one section per statement reference, each with its own running balance; the
        /// loansAndInterestAreCombined flag decides whether loan interest gets separate columns or
        /// is folded into the principal.
        /// </summary>
        public string GetBOSAStatement(bool loansAndInterestAreCombined, string DBName, string statementFormat, string endPeriod, string endPeriodText,
            SaccoMember member, string user,
            bool asHtml, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            List<BOSAStatementGen> items = new BOSAStatementGen().GetBOSAStatement(DBName, statementFormat, endPeriod, null, null, null, mDAL, member);
            var sections = new List<ReportSection>();

            // GroupBy keeps the order in which each StatRef first appears in the statement data,
            // and keeps rows in their original order inside each group.
            foreach (var group in items.GroupBy(i => i.StatRef))
            {
                BOSAStatementGen first = group.First();
                // References starting with "L" are loans, whose balance grows with debits; all
                // others grow with credits.
                bool isLoan = first.StatRef.StartsWith("L");
                // Separate interest columns appear only for loans when interest is not combined;
                // non-loan sections never show them.
                bool interestColumns = isLoan && !loansAndInterestAreCombined;
                var section = new ReportSection
                {
                    Heading = first.RefCode + " " + first.RefName,
                    Headers = interestColumns
                        ? new[] { "Date", "Doc No", "Description", "Debit", "Credit", "Balance", "Int Debit", "Int Credit", "Int Balance" }
                        : new[] { "Date", "Doc No", "Description", "Debit", "Credit", "Balance" }
                };

                // All running figures restart at zero for each section, so each section's balances
                // start from its first row.
                decimal balance = 0, interestBalance = 0, debits = 0, credits = 0, interestDebits = 0, interestCredits = 0;
                foreach (BOSAStatementGen item in group)
                {
                    decimal debit = item.Debit, credit = item.Credit;
                    // When combined, interest amounts join the principal debit and credit, so a
                    // row with debit 1000 and interest debit 50 shows a debit of 1050.
                    if (isLoan && loansAndInterestAreCombined)
                    {
                        debit += item.IntDebit;
                        credit += item.IntCredit;
                    }
                    // Worked example: a loan row with debit 1000 and credit 200 adds 800, while a
                    // savings row with credit 500 and debit 100 adds 400.
                    balance += isLoan ? debit - credit : credit - debit;
                    // Interest is accumulated for every section but shown only where
                    // interestColumns is true.
                    interestBalance += item.IntDebit - item.IntCredit;
                    debits += debit;
                    credits += credit;
                    interestDebits += item.IntDebit;
                    interestCredits += item.IntCredit;

                    section.Rows.Add(interestColumns
                        ? new object[] { item.DocDate, item.DocNo, item.Description, debit, credit, balance, item.IntDebit, item.IntCredit, interestBalance }
                        : new object[] { item.DocDate, item.DocNo, item.Description, debit, credit, balance });
                }
                // The balance columns of the totals row carry the closing running balance, not a
                // sum of the balance column.
                section.Totals = interestColumns
                    ? new object[] { "Total", "", "", debits, credits, balance, interestDebits, interestCredits, interestBalance }
                    : new object[] { "Total", "", "", debits, credits, balance };
                sections.Add(section);
            }

            var parameters = new List<string> {
                "Member No: " + member.MemberNo, "Names: " + member.FullNames, "Payroll No: " + member.PayrollNo,
                "ID Number: " + member.IDNumber, "Financial Year: " + DBName, endPeriodText, "Printed By: " + user };
            return WriteReport("BOSAStatement", "Member Statement", parameters, sections, asExcel);
        }

        /// <summary>
        /// account may be null; its code, class and name then go through as null, and the parameter
        /// lines show empty values.
        /// </summary>
        public string GetBankStatement(string DBName, string startPeriod, string endPeriod, Account account, string user,
            bool asHtml, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            List<BankStatementItem> items = new BankStatementItem().GetBankStatement(mDAL, DBName, startPeriod, endPeriod, account?.UserCode, account?.AccountClassCode);

            var section = new ReportSection { Headers = new[] { "Date", "Doc No", "Description", "Debit", "Credit", "Balance" } };
            foreach (BankStatementItem item in items)
                section.Rows.Add(new object[] { item.Document_Date, item.Document_no, item.Description, item.Debit, item.Credit, item.RunBal });
            // Sums Debit and Credit; the Balance column (index 5) is left null by TotalsOf and
            // filled next.
            section.Totals = TotalsOf(section, 3, 4);
            // The closing balance is the last row's running balance, or 0 when the period range
            // has no transactions.
            section.Totals[5] = items.Count > 0 ? items.Last().RunBal : 0M;

            var parameters = new List<string> {
                "Account No: " + account?.UserCode, "Account Name: " + account?.AccountName, "Financial Year: " + DBName,
                "Periods: " + PeriodManager.GetMonthNameFromID(mDAL, startPeriod, DBName) + " to " + PeriodManager.GetMonthNameFromID(mDAL, endPeriod, DBName),
                "Printed By: " + user };
            return WriteReport("BankStatement", "Account Statement", parameters, new List<ReportSection> { section }, asExcel);
        }

        /// <summary>
        /// The slip comes ready-built from the caller; only the period lookups are skipped here,
        /// and the document number is printed as given.
        /// </summary>
        public string GetTellerTransactionSlipReport(string DBName, string periodCode, string DocNo, TellerTransactionSlip slip, string transactionType,
            bool asHtml, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            TellerCashTransactionSlipSummary summary = slip.SlipSummary;
            var sections = new List<ReportSection>();

            var charges = new ReportSection { Heading = "Transaction Details", Headers = new[] { "Account No", "Description", "Amount" } };
            foreach (TransactionChargeDetail charge in slip.TransactionChargeDetail)
                charges.Rows.Add(new object[] { charge.AccountNo, charge.Description, charge.Amount });
            charges.Totals = TotalsOf(charges, 2);
            sections.Add(charges);

            // The receipt section is added only when there are receipt items; the transaction
            // details section is always present, even if empty.
            if (slip.ReceiptItems.Count > 0)
            {
                var receipts = new ReportSection { Heading = "Receipt Items", Headers = new[] { "Item", "Amount" } };
                foreach (MemberBalance item in slip.ReceiptItems)
                    receipts.Rows.Add(new object[] { item.BalName, item.TransAmount });
                receipts.Totals = TotalsOf(receipts, 1);
                sections.Add(receipts);
            }

            var parameters = new List<string> {
                "Doc No: " + DocNo, "Date: " + summary.DocDate + " " + summary.DocTime, "Branch: " + summary.BranchName,
                "Account No: " + summary.AccountNo, "Account Name: " + summary.AccountName,
                "Member No: " + summary.MemberNo, "Names: " + summary.MemberNames, "Narration: " + summary.Narration,
                "Amount: " + summary.TransactionAmount.ToString("#,##0.00"),
                "Old Balance: " + summary.OldBalance.ToString("#,##0.00"), "New Balance: " + summary.NewBalance.ToString("#,##0.00"),
                "Teller: " + summary.TellerName };
            // The slip's own title wins; a blank title falls back to the transactionType text.
            string title = Utils.StringIsNullOrWhiteSpace(summary.ReportTitle) ? transactionType : summary.ReportTitle;
            return WriteReport("TellerSlip", title, parameters, sections, asExcel);
        }

        /// <summary>
        /// Builds the summary from lists the caller has already loaded; no database query runs in
        /// this method.
        /// </summary>
        public string GetMemberSummaryReport(SaccoMember member, string userStatement, List<MemberBalance> balances,
            List<GuarantorInfo> guaranteedByMe, List<GuarantorInfo> guaranteedToMe, string user,
            bool asHtml, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            // one section for each kind of balance, shares, loans, interest, accounts and others each with its own total
            var headings = new Dictionary<string, string> {
                { MemberBalanceIDTypes.SHARES_ID, "Shares And Deposits" }, { MemberBalanceIDTypes.LOANS_ID, "Loans" },
                { MemberBalanceIDTypes.INTEREST_ID, "Interest" }, { MemberBalanceIDTypes.FOSA_ACC_ID, "Accounts" } };
            var sections = new List<ReportSection>();
            // Balances are grouped by type in order of first appearance, giving one section per
            // type in that order.
            foreach (var group in balances.GroupBy(b => b.BalType))
            {
                // The ?? "" is needed because Dictionary.ContainsKey throws on a null key; an
                // unknown or null type gets the heading "Other Balances".
                var balanceSection = new ReportSection { Heading = headings.ContainsKey(group.Key ?? "") ? headings[group.Key] : "Other Balances", Headers = new[] { "Code", "Description", "Balance" } };
                foreach (MemberBalance balance in group)
                    balanceSection.Rows.Add(new object[] { balance.BalCode, balance.BalName, balance.BalAmount });
                balanceSection.Totals = TotalsOf(balanceSection, 2);
                sections.Add(balanceSection);
            }

            // Sums Loan Balance and Amount Committed, indexes 3 and 4.
            var byMeSection = new ReportSection { Heading = "Loans Guaranteed By Me", Headers = new[] { "Loan No", "Loanee", "Loan Type", "Loan Balance", "Amount Committed" } };
            foreach (GuarantorInfo info in guaranteedByMe)
                byMeSection.Rows.Add(new object[] { info.LoanSerialNumber, info.LoaneeName, info.LoanTypeName, info.LoanBalance, info.CommittedAmount });
            byMeSection.Totals = TotalsOf(byMeSection, 3, 4);

            var toMeSection = new ReportSection { Heading = "Guarantors Of My Loans", Headers = new[] { "Loan No", "Guarantor", "Loan Type", "Amount Committed" } };
            foreach (GuarantorInfo info in guaranteedToMe)
                toMeSection.Rows.Add(new object[] { info.LoanSerialNumber, info.GuarantorName, info.LoanTypeName, info.CommittedAmount });
            toMeSection.Totals = TotalsOf(toMeSection, 3);

            var parameters = new List<string> {
                "Member No: " + member.MemberNo, "Names: " + member.FullNames, "Payroll No: " + member.PayrollNo,
                "ID Number: " + member.IDNumber, "Printed By: " + user };
            // A non-blank userStatement becomes an extra parameter line after "Printed By".
            if (!Utils.StringIsNullOrWhiteSpace(userStatement))
                parameters.Add(userStatement);
            // The guarantor sections always come after the balance sections and appear even when
            // their lists are empty.
            sections.Add(byMeSection);
            sections.Add(toMeSection);
            return WriteReport("MemberSummary", "Member Summary Report", parameters, sections, asExcel);
        }

        /// <summary>
        /// Takes its rows from the caller; a null self contribution is shown and summed as 0.00.
        /// </summary>
        public string GetPayrollPensionReport(string YearNo, string PayrollNo, List<PensionReportItem> items,
            bool asHtml, bool asText, bool asPdf, bool asExcel, bool asWord, bool asCsv, bool showHeader, bool showTotals)
        {
            var section = new ReportSection { Headers = new[] { "Description", "Year", "Period", "Self", "Company", "Total" } };
            foreach (PensionReportItem item in items)
                section.Rows.Add(new object[] { item.Description, item.YearNo, item.PeriodCode, item.PensionSelf ?? 0M, item.PensionCompany, item.PensionTotal });
            // Sums Self, Company and Total, indexes 3 to 5; each of these cells must hold a
            // decimal for the cast in TotalsOf to succeed.
            section.Totals = TotalsOf(section, 3, 4, 5);

            var parameters = new List<string> { "Payroll No: " + PayrollNo, "Year: " + YearNo };
            return WriteReport("PensionStatement", "Pension Statement", parameters, new List<ReportSection> { section }, asExcel);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Matches the month name ignoring case against the year's financial months and returns the
        /// first match's code; no match throws "Invalid Financial Period".
        /// </summary>
        private string GetPeriodCode(string DBName, string periodName)
        {
            BOSAFinancialMonths month = new BOSAFinancialMonths().GetAllBOSAFinancialMonths(mDAL, DBName)
                .FirstOrDefault(m => Utils.EqualsIgnoreCase(m.MonthName, periodName));
            if (month == null)
                throw new LantaBexException("Invalid Financial Period");
            return month.MonthID;
        }

        private string AsAtTitle(string title, string DBName, string periodName)
        {
            // Example: title " Loan Balances " with period "March" gives "Loan Balances March"
            // followed by the year number the period lookup returns for March.
            return title.Trim() + " " + periodName + " " + PeriodManager.GetActualSaccoYearNoFromMonthName(mDAL, DBName, periodName);
        }

        private static string AllIfEmpty(string value)
        {
            // Turns a blank filter into the word shown in parameter lines, so "Account Type: All"
            // appears instead of an empty value.
            return Utils.StringIsNullOrWhiteSpace(value) ? "All" : value;
        }

        /// <summary>
        /// Builds a totals row as wide as Headers: "Total" in the first cell, the sum of each named
        /// column, and null elsewhere; for 4 headers and column 3 this gives ["Total", null, null,
        /// sum].
        /// </summary>
        private static object[] TotalsOf(ReportSection section, params int[] columns)
        {
            var totals = new object[section.Headers.Length];
            totals[0] = "Total";
            foreach (int column in columns)
                totals[column] = section.Rows.Sum(row => (decimal)row[column]);
            return totals;
        }

        /// <summary>
        /// The shared last step of every report: writes the sections in the chosen format and
        /// returns the full path of the new file.
        /// </summary>
        private string WriteReport(string filePrefix, string title, List<string> parameters, List<ReportSection> sections, bool asExcel)
        {
            // CreateDirectory does nothing when tempDir already exists, so each call can make sure
            // the folder is there.
            Directory.CreateDirectory(tempDir);
            // The 32 hex digit GUID makes each file name unique, so repeated or parallel reports
            // with the same prefix never overwrite each other.
            string path = Path.Combine(tempDir, filePrefix + Guid.NewGuid().ToString("N") + (asExcel ? ".xlsx" : ".pdf"));
            // This changes the caller's list; each report method builds a new list, so the date
            // line is added once per report.
            parameters.Add("Print Date: " + serverDateTime.DateInUserFormat);

            if (asExcel)
                WriteExcel(path, title, parameters, sections);
            else
                WritePdf(path, title, parameters, sections);
            return path;
        }

        private static string CellText(object value)
        {
            // Decimals print with grouping and two decimals, for example 1234567.8 as
            // "1,234,567.80"; other values use Convert.ToString, which turns null into "".
            return value is decimal amount ? amount.ToString("#,##0.00") : Convert.ToString(value);
        }

        /// <summary>
        /// Lays out the company name, title, parameters and then one table per section; the column
        /// widths are set from text lengths.
        /// </summary>
        private void WritePdf(string path, string title, List<string> parameters, List<ReportSection> sections)
        {
            Font titleFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 14);
            Font boldFont = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 9);
            Font normalFont = FontFactory.GetFont(FontFactory.HELVETICA, 9);

            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                // The A4 page is rotated for landscape; the margins are 25 points left and right
                // and 30 points top and bottom.
                Document doc = new Document(isLandscape ? PageSize.A4.Rotate() : PageSize.A4, 25, 25, 30, 30);
                // The writer must be attached before doc.Open so the content added afterwards is
                // written into the file stream.
                PdfWriter writer = PdfWriter.GetInstance(doc, fs);
                doc.AddTitle(title);
                doc.Open();
                doc.Add(new Paragraph(saccoSettings.CompanyName, titleFont));
                doc.Add(new Paragraph(title, titleFont));
                foreach (string parameter in parameters)
                    doc.Add(new Paragraph(parameter, normalFont));

                foreach (ReportSection section in sections)
                {
                    if (!Utils.StringIsNullOrWhiteSpace(section.Heading))
                        doc.Add(new Paragraph(section.Heading, boldFont) { SpacingBefore = 8 });

                    // The totals row is added to the rows so it joins the width measurement and is
                    // drawn as the last table row.
                    List<object[]> rows = section.Rows.Concat(section.Totals == null ? new object[0][] : new[] { section.Totals }).ToList();
                    // HeaderRows = 1 repeats the header row at the top of each page when a long
                    // table breaks across pages.
                    PdfPTable table = new PdfPTable(section.Headers.Length) { WidthPercentage = 100, HeaderRows = 1, SpacingBefore = 6 };
                    // each column as wide as its longest text
                    table.SetWidths(section.Headers.Select((header, c) => (float)Math.Max(header.Length, rows.Select(row => CellText(row[c]).Length).DefaultIfEmpty(0).Max()) + 2).ToArray());
                    foreach (string header in section.Headers)
                        table.AddCell(new PdfPCell(new Phrase(header, boldFont)));
                    foreach (object[] row in rows)
                    {
                        foreach (object value in row)
                        {
                            // Row identity (the same array as section.Totals) selects the bold
                            // font, so a data row that merely looks like the totals stays normal.
                            table.AddCell(new PdfPCell(new Phrase(CellText(value), row == section.Totals ? boldFont : normalFont))
                            {
                                // Amounts are right-aligned so their decimal points line up; text
                                // and dates are left-aligned.
                                HorizontalAlignment = value is decimal ? Element.ALIGN_RIGHT : Element.ALIGN_LEFT
                            });
                        }
                    }
                    doc.Add(table);
                }
                // The document is closed first so its final content is written before the writer
                // is closed, all inside the stream's using block.
                doc.Close();
                writer.Close();
            }
        }

        /// <summary>
        /// Writes every section down a single sheet named "Report", one after another, starting at
        /// row 1.
        /// </summary>
        private void WriteExcel(string path, string title, List<string> parameters, List<ReportSection> sections)
        {
            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.Worksheets.Add("Report");
                // r is the next free row, one-based as ClosedXML counts rows, and each write moves
                // it on.
                int r = 1;
                sheet.Cell(r++, 1).Value = saccoSettings.CompanyName;
                sheet.Cell(r++, 1).Value = title;
                foreach (string parameter in parameters)
                    sheet.Cell(r++, 1).Value = parameter;

                foreach (ReportSection section in sections)
                {
                    // Leaves one blank row before each section, including the first one after the
                    // parameters.
                    r++;
                    if (!Utils.StringIsNullOrWhiteSpace(section.Heading))
                        sheet.Cell(r++, 1).Value = section.Heading;
                    for (int c = 0; c < section.Headers.Length; c++)
                        sheet.Cell(r, c + 1).Value = section.Headers[c];
                    // Bolds the whole header row and then moves r to the first data row.
                    sheet.Row(r++).Style.Font.Bold = true;

                    foreach (object[] row in section.Rows.Concat(section.Totals == null ? new object[0][] : new[] { section.Totals }))
                    {
                        for (int c = 0; c < row.Length; c++)
                        {
                            IXLCell cell = sheet.Cell(r, c + 1);
                            // Amounts are stored as numbers with a two-decimal format, so they
                            // stay summable in the spreadsheet.
                            if (row[c] is decimal amount)
                            {
                                cell.Value = amount;
                                cell.Style.NumberFormat.Format = "#,##0.00";
                            }
                            else
                            {
                                // Other values are written as text through SetValue, so dates and
                                // codes such as "007" keep their printed form and are not
                                // reparsed.
                                cell.SetValue(Convert.ToString(row[c]));
                            }
                        }
                        // The same reference test as in the PDF bolds only the actual totals row.
                        if (row == section.Totals)
                            sheet.Row(r).Style.Font.Bold = true;
                        r++;
                    }
                }
                // SaveAs writes the workbook to the path chosen by WriteReport; the using block
                // then frees it.
                workbook.SaveAs(path);
            }
        }
    }
}
