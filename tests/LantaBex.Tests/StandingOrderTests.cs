/*
 * Tests Accounting's month-end jobs on the shared database, on top of CashOfficeTests' tills.
 * OpenWithOrders builds the member P700's savings accounts, loans, statement rows, deposits and
 * standing orders only once. Each job is then run twice, and the assertions are set up so that a
 * second run adding anything would fail. Balances are read before each job and compared
 * afterwards. Statement sums the member statement columns of a given period.
 */
using System;
using System.Data;
using System.Linq;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    /// <summary>
    /// Month-end jobs of Accounting: standing orders (automatic, back-dated and from a salary) and the loans' interest charge.
    /// </summary>
    public class StandingOrderTests
    {
        private static readonly string YearDB = TestDatabase.YearDB;
        /// <summary>
        /// Static flag, so the setup below runs at most once per test process.
        /// </summary>
        private static bool ordersMade;

        /// <summary>
        /// Ann Mutua's savings accounts that pay the standing orders, her development loan, two more members with loans
        /// (one since withdrawn), the loan and interest accounts, and the standing orders themselves.
        /// </summary>
        private static DAL OpenWithOrders()
        {
            DAL dal = CashOfficeTests.OpenWithTills();
            Accounting ledger = AccountingTests.Ledger(dal);
            // The flag or an existing 150-00000 loans parent means the setup has already been
            // done.
            if (ordersMade || ledger.AccountExists("150-00000", "BOSA", false))
            {
                ordersMade = true;
                return dal;
            }
            dal.BeginTrans();
            ledger.CreateAccount("BOSA", "100-00000", "150-00000", "loans to members", "", "NO", "YES", "", "tester");
            ledger.CreateAccount("BOSA", "150-00000", "150-00001", "development loans", "", "YES", "YES", "", "tester");
            ledger.CreateAccount("BOSA", "300-00000", "310-00021", "loan interest", "", "YES", "YES", "", "tester");
            // Creates accounts 240-00002 to 240-00006 in this order ("240-0000" + i+2), each
            // active and linked to E7/P700. The order matters: the tests refer to these accounts
            // by number.
            string[] purposes = { "sto", "small", "small bosa", "old", "salary" };
            for (int i = 0; i < purposes.Length; i++)
            {
                string account = "240-0000" + (i + 2);
                ledger.CreateAccount("BOSA", "240-00000", account, "ann mutua " + purposes[i], "", "YES", "YES", "", "tester");
                dal.ExecuteQuery("INSERT INTO Main.MembersAccounts(ClassCode,TypeOfAccountCode,Status,AccountNo,OpenningDate) VALUES('BOSA','240-00000','ACTIVE','" + account + "',CURRENT_DATE())");
                dal.ExecuteQuery("INSERT INTO Main.MembersAccountsRelationships(EmployerCode,PayrollNo,AccountNo,ClassCode) VALUES('E7','P700','" + account + "','BOSA')");
            }
            dal.CommitTrans();

            // Development loan type with rate 1, loan account 150-00001 and interest account
            // 310-00021.
            dal.ExecuteQuery("INSERT INTO Main.LoanTypes(LoanTypeCode,LoanSerialIdentifier,LoanTypeName,Percentage,LoanAccount,InterestAccount,ClassCode) VALUES('DL','D','Development Loan',1,'150-00001','310-00021','BOSA')");
            // M701 stays active. M702 is given the withdrawn status, which keeps its loan out of
            // the interest charge.
            dal.ExecuteQuery("INSERT INTO Main.MembersMasterFile(MemberNo,EmployerCode,PayrollNo,Surname,OtherNames,IDNumber,BranchCode,BOSAStatusCode,BOSAStatusDate) VALUES" +
                "('M701','E7','P701','Wafula','Tom','70170170','001',NULL,NULL),('M702','E7','P702','Njeri','Rose','70270270','001','" + Utils.MemberBOSAStatus_Withdrawn + "','" + DateTime.Now.Year + "-06-01')");
            // loans issued in January: Ann's 12,000 with 300 interest owing, Tom's reducing 10,000 (2,000 repaid in February) and flat 5,000, Rose's 5,000
            dal.ExecuteQuery(string.Format("INSERT INTO Main.LoansInService(LoanSerialNumber,LoanCycle,MemberNumber,LoanAmount,Interest,InterestType,StartMonthName,LoanStatus,LoanBalance,PostDb,StartDate,IssueDate,CrAccount) VALUES" +
                "('D0001',1,'M700',12000,1,'Reducing Balance','January','ACTIVE',12000,'{1}','{0}-01-10','{0}-01-10','240-00002'),('D0002',1,'M701',10000,1,'Reducing Balance','January','ACTIVE',8000,'{1}','{0}-01-10','{0}-01-10','240-00002')," +
                "('D0003',2,'M701',5000,2,'Flat Rate','January','ACTIVE',5000,'{1}','{0}-01-10','{0}-01-10','240-00002'),('D0004',1,'M702',5000,1,'Reducing Balance','January','ACTIVE',5000,'{1}','{0}-01-10','{0}-01-10','240-00002')", DateTime.Now.Year, YearDB));
            // {0} is the year. {1} is the month, used as the table suffix, the period and the
            // day-10 dates. {2}–{8} are payroll number, loan, document, description, loan debit,
            // loan credit and interest debit.
            string statement = "INSERT INTO " + YearDB + ".MEM_STATEMENT{1}(Employer_Code,Payroll_No,Reference_Code,Document_Number,Document_Date,Reference_Name,Period,Trans_Date,Loan_Dr,Loan_Cr,Interest_Dr) VALUES('E7','{2}','{3}','{4}','{0}-{1}-10','{5}','{1}','{0}-{1}-10',{6},{7},{8})";
            foreach (object[] row in new[] {
                new object[] { "01", "P700", "D0001", "LN1", "Loan issued", 12000, 0, 300 }, new object[] { "01", "P701", "D0002", "LN2", "Loan issued", 10000, 0, 0 },
                new object[] { "02", "P701", "D0002", "LR2", "Loan repayment", 0, 2000, 0 }, new object[] { "01", "P701", "D0003", "LN3", "Loan issued", 5000, 0, 0 },
                new object[] { "01", "P702", "D0004", "LN4", "Loan issued", 5000, 0, 0 } })
            {
                // The year is put in front of each row so that the row's values fill {1} onward.
                dal.ExecuteQuery(string.Format(statement, new object[] { DateTime.Now.Year }.Concat(row).ToArray()));
            }

            // Funds 240-00002 with 10,000, 240-00003 and 240-00004 with 300 each, and 240-00006
            // with 1,500. 240-00005 gets nothing in this period; only the back-dated test funds
            // it, in November.
            dal.BeginTrans();
            Deposit(ledger, "240-00002", 10000);
            Deposit(ledger, "240-00003", 300);
            Deposit(ledger, "240-00004", 300);
            Deposit(ledger, "240-00006", 1500);
            dal.CommitTrans();

            // the orders: AUTO ones due today (last run a month ago), an old-account one never run this month, one taken from salaries
            string lastMonth = "DATE_SUB(CURRENT_DATE(),INTERVAL 1 MONTH)";
            // WhichDayOf and LastDeducted are spliced in unquoted as SQL expressions.
            // DAY(CURRENT_DATE()) makes an order due today, and the string "NULL" becomes SQL
            // NULL.
            string order = "INSERT INTO Main.StandingOrder(ClassCode,DocDate,DocNum,Details,DebitAcc,CreditAcc,Amount,Comm,IsGoingBOSA,RecoveryPoint,IsRecurrent,IsPenalized,WhichDayOf,MonthsRemaining,LastDeducted,Frequency) VALUES('BOSA',CURRENT_DATE(),'{0}','{1}','{2}','{3}',{4},{5},'{6}','{7}','{8}','{9}',{10},{11},{12},'MONTHLY')";
            foreach (object[] row in new[] {
                new object[] { "STO-A1", "rent", "240-00002", "220-00002", 1000, 20, "N", "AUTO", "Y", "Y", "DAY(CURRENT_DATE())", 0, lastMonth },
                new object[] { "STO-B1", "deposits and loan", "240-00002", "", 0, 0, "Y", "AUTO", "Y", "N", "DAY(CURRENT_DATE())", 0, lastMonth },
                new object[] { "STO-N1", "last instalment", "240-00002", "220-00002", 100, 0, "N", "AUTO", "N", "N", "DAY(CURRENT_DATE())", 1, lastMonth },
                new object[] { "STO-P1", "school fees", "240-00003", "220-00002", 1000, 0, "N", "AUTO", "Y", "Y", "DAY(CURRENT_DATE())", 0, lastMonth },
                new object[] { "STO-B2", "deposits", "240-00004", "", 0, 0, "Y", "AUTO", "Y", "N", "DAY(CURRENT_DATE())", 0, lastMonth },
                new object[] { "STO-D1", "insurance", "240-00005", "240-00001", 700, 0, "N", "AUTO", "Y", "N", 1, 0, "NULL" },
                new object[] { "STO-D2", "old deposits", "240-00005", "", 0, 0, "Y", "AUTO", "Y", "N", 1, 0, "NULL" },
                new object[] { "STO-S1", "chama", "240-00006", "240-00001", 2000, 10, "N", "SALARY", "Y", "N", 1, 0, "NULL" } })
            {
                dal.ExecuteQuery(string.Format(order, row));
            }
            // Splits the scheme orders: STO-B1 sends 500 to deposits and 1,500 to loan D0001,
            // STO-B2 sends 1,000 to deposits, and STO-D2 sends 300 to deposits.
            dal.ExecuteQuery("INSERT INTO Main.SchemesStandingOrder(DocNum,SchemeType,SchemeCode,SchemeName,SetAmount,EmployerCode,PayrollNo,DistributeToInterestAndLoan) VALUES" +
                "('STO-B1','S','DEP','Deposits',500,'E7','P700','Y'),('STO-B1','L','D0001','Development Loan',1500,'E7','P700','Y'),('STO-B2','S','DEP','Deposits',1000,'E7','P700','Y'),('STO-D2','S','DEP','Deposits',300,'E7','P700','Y')");
            ordersMade = true;
            return dal;
        }

        private static void Deposit(Accounting ledger, string account, decimal amount, string period = null, string periodName = null)
        {
            // Moves cash from 110-00001 into the account, in the latest period unless one is
            // given, under a random document number.
            ledger.PostTransaction(YearDB, period ?? GlobalVariables.saccoSetting.LatestPeriodCode, periodName ?? GlobalVariables.saccoSetting.LatestPeriodName, "110-00001", ledger.GetAccountSysCode("110-00001", "BOSA"),
                account, ledger.GetAccountSysCode(account, "BOSA"), "Deposit", "SD" + Guid.NewGuid().ToString("N").Substring(0, 8), amount, "tester", null, null, "savings deposit", null, null, null, null, null, "001");
        }

        private static decimal Statement(DAL dal, string period, string column, string where)
        {
            // IFNULL makes a period with no matching rows sum to 0 instead of null.
            return Convert.ToDecimal(dal.GetTableCellValue("SELECT IFNULL(SUM(" + column + "),0) FROM " + YearDB + ".MEM_STATEMENT" + period + " WHERE " + where));
        }

        [Fact]
        public void AutomaticStandingOrders_PayEachDueOrderOnceAndOnlyWhatTheAccountHolds()
        {
            using (DAL dal = OpenWithOrders())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                string period = GlobalVariables.saccoSetting.LatestPeriodCode;
                Func<string, decimal> balance = ledger.GetAccountBalance;
                decimal source = balance("240-00002"), target = balance("220-00002"), commission = balance("310-00022"), excise = balance("230-00001"), deposits = balance("210-00001"),
                    loans = balance("150-00001"), interest = balance("310-00021"), penalties = balance("310-00023");
                // Interest owing on D0001 before the run. The split between interest and principal
                // below is checked against it.
                decimal owed = new DBDataHelper(dal, GlobalVariables.saccoSetting).GetMemberBOSAInterestBalance(null, null, "D0001", null, null, new SaccoMember().GetRecords(dal, "E7", "P700").Single());

                // Two runs. The balances must show each due order paid only once.
                for (int run = 0; run < 2; run++)
                {
                    ledger.ProcessAutomaticSTO("tester", "001");
                }

                // rent 1,000 with 20 commission and 20% duty on it; 500 to deposits; the loan's interest owing first (300 and any month's charge), the rest of 1,500 to principal; the last instalment of 100
                Assert.Equal(source - 1000 - 20 - 4 - 500 - 1500 - 100, balance("240-00002"));
                Assert.Equal(target + 1000 + 100, balance("220-00002"));
                Assert.Equal((commission + 20, excise + 4), (balance("310-00022"), balance("230-00001")));
                Assert.True(owed >= 300);
                // Interest owing is paid first, and principal gets the rest of the 1,500. For
                // example, owing 300 puts 1,200 against the loan.
                Assert.Equal(interest + owed, balance("310-00021"));
                Assert.Equal(loans - (1500 - owed), balance("150-00001"));
                Assert.Equal((owed, 1500 - owed), (Statement(dal, period, "Interest_Cr", "Reference_Code='D0001' AND Document_Number='STO-B1'"), Statement(dal, period, "Loan_Cr", "Reference_Code='D0001' AND Document_Number='STO-B1'")));
                Assert.Equal(500m, Statement(dal, period, "Share_Cr", "Scheme='DEP' AND Document_Number='STO-B1'"));
                // The order with one month remaining disappears once its last payment is made.
                Assert.Empty(new StandingOrder().GetRecords(dal, "STO-N1", null, null));

                // 300 with 100 kept as the minimum: the 1,000 order is not paid and draws the 50 penalty; the deposits order takes the 200 there is
                Assert.Equal(300m - 50, balance("240-00003"));
                Assert.Equal(penalties + 50, balance("310-00023"));
                // STO-B2 asks for 1,000 from the 300 account, takes 200 and leaves the 100
                // minimum.
                Assert.Equal(200m, Statement(dal, period, "Share_Cr", "Scheme='DEP' AND Document_Number='STO-B2'"));
                Assert.Equal(100m, balance("240-00004"));
                // Deposits gain 500 from STO-B1 and 200 from STO-B2.
                Assert.Equal(deposits + 500 + 200, balance("210-00001"));
            }
        }

        [Fact]
        public void BackDatedStandingOrders_PostInThePastPeriodAndCarryIntoTheFollowingOnes()
        {
            using (DAL dal = OpenWithOrders())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                // 15 November in day/month/year form, the date the back-dated orders are posted
                // on.
                string refDate = "15/11/" + DateTime.Now.Year;
                // the balances brought forward into December, as the month's opening writes them
                foreach (string account in new[] { "110-00001", "240-00005", "240-00001", "210-00001" })
                {
                    // Inserted only when no brought-forward row exists for the account, so reruns
                    // add no duplicate.
                    dal.ExecuteQuery("INSERT INTO " + YearDB + ".OtherTransactions12(SysCode,AccountName,Class_code,Activity,Period) SELECT '" + ledger.GetAccountSysCode(account, "BOSA") + "','BALANCE BROUGHT FORWARD (b/f)','BOSA','BAL B/F','12' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM " + YearDB + ".OtherTransactions12 WHERE SysCode='" + ledger.GetAccountSysCode(account, "BOSA") + "' AND AccountName='BALANCE BROUGHT FORWARD (b/f)')");
                }
                dal.BeginTrans();
                // 2,000 into 240-00005 in November, the only money the back-dated orders can draw
                // on.
                Deposit(ledger, "240-00005", 2000, "11", "November");
                dal.CommitTrans();
                decimal target = ledger.GetAccountBalance("240-00001"), deposits = ledger.GetAccountBalance("210-00001");

                for (int run = 0; run < 2; run++)
                {
                    // Period 11 and the reference date make the orders post into November. The
                    // second run must add nothing.
                    ledger.ProcessAutomaticSTOBackDated(YearDB, "11", refDate, "tester", "001");
                }

                DBDataHelper helper = new DBDataHelper(dal, GlobalVariables.saccoSetting);
                // 700 to the insurance account, then 300 into the member's deposits, both dated 15 November
                Assert.Equal(1000m, helper.GetAccountBalance("240-00005", YearDB, "11"));
                // 2,000 less 700 and 300 leaves 1,000, both in November and in the current
                // balance.
                Assert.Equal(1000m, ledger.GetAccountBalance("240-00005"));
                Assert.Equal(target + 700, ledger.GetAccountBalance("240-00001"));
                Assert.Equal(deposits + 300, ledger.GetAccountBalance("210-00001"));
                Assert.Equal(300m, Statement(dal, "11", "Share_Cr", "Scheme='DEP' AND Document_Number='STO-D2' AND Document_Date='" + DateTime.Now.Year + "-11-15'"));
                Assert.Equal(1, Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(*) FROM " + YearDB + ".Transactions11 WHERE Document_no='STO-D1' AND Debit>0 AND Document_Date='" + DateTime.Now.Year + "-11-15'")));
                // December's brought-forward row for 240-00005 carries the same 1,000.
                Assert.Equal(1000m, Convert.ToDecimal(dal.GetTableCellValue("SELECT Credit FROM " + YearDB + ".OtherTransactions12 WHERE SysCode='" + ledger.GetAccountSysCode("240-00005", "BOSA") + "' AND AccountName='BALANCE BROUGHT FORWARD (b/f)'")));
                // the due orders of accounts that held nothing in November paid nothing there
                Assert.Equal(0, Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(*) FROM " + YearDB + ".Transactions11 WHERE Document_no IN ('STO-A1','STO-B1','STO-P1','STO-B2')")));
            }
        }

        [Fact]
        public void SalaryStandingOrders_TakeWhatTheSalaryLeavesAndChargeTheirCommission()
        {
            using (DAL dal = OpenWithOrders())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                ServerDateTime now = dal.GetServerDateTime();
                decimal target = ledger.GetAccountBalance("240-00001"), commission = ledger.GetAccountBalance("310-00022");

                for (int run = 0; run < 2; run++)
                {
                    // The account is read again each run so that the job sees the balance the
                    // previous run left.
                    MemberAccount salaryAccount = new MemberAccount(GlobalVariables.saccoSetting).GetRecords(dal, "240-00006").Single();
                    dal.BeginTrans();
                    ledger.ProcessStandingOrdersFromSalary(STORecoveryType.AllSTO, "E7", "P700", salaryAccount, GlobalVariables.saccoSetting.LatestPeriodCode, now.DateInMySQLFormat, now.DateInUserFormat, now.TimeInMySQLFormat, "SAL1", "tester");
                    dal.CommitTrans();
                }

                // 1,500 less the 100 minimum: 1,400 of the 2,000 order, then its 10 commission and 2 duty
                Assert.Equal(target + 1400, ledger.GetAccountBalance("240-00001"));
                Assert.Equal(commission + 10, ledger.GetAccountBalance("310-00022"));
                // 1,500 − 1,400 − 10 − 2 leaves exactly the 88 shown.
                Assert.Equal(88m, ledger.GetAccountBalance("240-00006"));
                // A null member account is refused. The message ends with a space.
                Assert.Equal("STO Error. Invalid debit member account ", Assert.Throws<LantaBexException>(() => ledger.ProcessStandingOrdersFromSalary(STORecoveryType.AllSTO, "E7", "P700", null, "12", null, null, null, "SAL2", "tester")).Message);
            }
        }

        [Fact]
        public void LoanInterest_IsChargedOncePerPeriodAtTheLoansRate()
        {
            using (DAL dal = OpenWithOrders())
            {
                Accounting ledger = AccountingTests.Ledger(dal);
                string period = GlobalVariables.saccoSetting.LatestPeriodCode;
                Func<string, decimal> charged = loan => Statement(dal, period, "Interest_Dr", "ActivityRef='ICH' AND Reference_Code='" + loan + "'");
                // Called without an open transaction, the charge is refused.
                Assert.StartsWith("'ChargeBOSALoanInterest' must be called in SQL Transaction", Assert.Throws<LantaBexException>(() => ledger.ChargeBOSALoanInterest(dal, YearDB, period)).Message);

                for (int run = 0; run < 2; run++)
                {
                    dal.BeginTrans();
                    ledger.ChargeBOSALoanInterest(dal, YearDB, period);
                    dal.CommitTrans();
                }

                // reducing balance: 1% of the 8,000 left; flat rate: 2% of the 5,000 lent; nothing for a member who has withdrawn
                Assert.Equal(80m, charged("D0002"));
                // Flat rate uses the amount lent: 2% of 5,000 = 100. The withdrawn member's D0004
                // is charged nothing.
                Assert.Equal(100m, charged("D0003"));
                Assert.Equal(0m, charged("D0004"));
                // Two runs still leave exactly one charge row per loan of P701.
                Assert.Equal(2, Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(*) FROM " + YearDB + ".MEM_STATEMENT" + period + " WHERE ActivityRef='ICH' AND Payroll_No='P701'")));

                dal.BeginTrans();
                // Re-running for member M701 alone adds nothing to its loans. The run for all
                // members also charged D0001.
                ledger.ChargeBOSALoanInterest(dal, YearDB, period, "M701");
                dal.CommitTrans();
                Assert.Equal((80m, 100m), (charged("D0002"), charged("D0003")));
                Assert.NotEqual(0m, charged("D0001"));
            }
        }
    }
}
