/*
 * These tests check that table records survive a read and a save back, and that an edit changes
 * only the row its key names. Each test opens a database with CashOfficeTests.OpenWithTills and
 * uses the DAL for setup SQL, the record classes' GetRecords, SaveAsNew and SaveAsEdit, and a
 * final read with GetTableCellValue. Rows with test-only keys are deleted first, so a rerun starts
 * clean and Single() finds exactly one match.
 */
using System.Linq;
using LantaBex.Common.Data;
using Xunit;

namespace LantaBex.Tests
{
    /// <summary>
    /// The table classes' own edits: a record read with GetRecords (its dates as dd/MM/yyyy) and saved back, and an edit
    /// that names its row by the table's key in the year's database.
    /// </summary>
    public class TableRecordTests
    {
        /// <summary>
        /// Name of the year's database. It is joined in front of table names in the raw SQL, while
        /// the Main tables are named directly.
        /// </summary>
        private static readonly string YearDB = TestDatabase.YearDB;

        [Fact]
        public void RecordsReadBack_AreSavedBackWithTheirDates()
        {
            using (DAL dal = CashOfficeTests.OpenWithTills())
            {
                // Fixed stored dates are set first so that the comparison after the round trip has
                // known values.
                dal.ExecuteQuery("UPDATE Main.MembersMasterFile SET DOB='1990-01-31',JoinDate='2020-03-15',TaxExemptStartDate='2026-01-13' WHERE MemberNo='M700'");
                SaccoMember ann = new SaccoMember().GetRecords(dal, "M700").Single();
                // The member is saved back unchanged. Any change in the dates can therefore come
                // only from the read-to-save conversion.
                ann.SaveAsEdit(dal, "E7", "P700");
                // CONCAT_WS joins the three columns with spaces. The values must match the ones
                // set above in stored form, not the dd/MM/yyyy form that GetRecords returns.
                Assert.Equal("1990-01-31 2020-03-15 2026-01-13", dal.GetTableCellValue("SELECT CONCAT_WS(' ',DOB,JoinDate,TaxExemptStartDate) FROM Main.MembersMasterFile WHERE MemberNo='M700'"));

                dal.ExecuteQuery("DELETE FROM " + YearDB + ".Transactions01 WHERE Document_no='TRT1'");
                new Transactions { Trx = "TRT1-1", Class_code = "BOSA", UserCode = "110-00001", Period = "01", Document_no = "TRT1", Document_Date = "2026-01-31", Day = "2026-01-30", Debit = 10 }.SaveAsNew(dal, YearDB, "01");
                Transactions posted = new Transactions().GetRecords(dal, YearDB, "01", "TRT1", null).Single();
                posted.Description = "checked";
                // The edit is keyed by the Trx given at insert, so it must overwrite that row
                // rather than add one.
                posted.SaveAsEdit(dal, YearDB, "01", "TRT1-1");
                // Changing Trx and calling SaveAsNew stores a second row from the read-back
                // record, so the save-as-new path is also tested with converted dates.
                posted.Trx = "TRT1-2";
                posted.SaveAsNew(dal, YearDB, "01");
                // Ordered by Trx, TRT1-1 comes before TRT1-2. Both rows must show Document_Date
                // 2026-01-31 and Day 2026-01-30, separated by a comma.
                Assert.Equal("2026-01-31 2026-01-30,2026-01-31 2026-01-30", dal.GetTableCellValue("SELECT GROUP_CONCAT(CONCAT_WS(' ',Document_Date,Day) ORDER BY Trx) FROM " + YearDB + ".Transactions01 WHERE Document_no='TRT1'"));

                dal.ExecuteQuery("DELETE FROM " + YearDB + ".ShopDrCrNotes WHERE SysTransNo='DCN-TRT'");
                new ShopDrCrNotes { DocType = "Other", SysTransNo = "DCN-TRT", ClassCode = "BOSA", TransDate = "2026-01-31", DocDate = "2026-01-29", Amount = 5, Description = "note", PeriodCode = "01", Status = "Captured" }.SaveAsNew(dal, YearDB);
                ShopDrCrNotes note = new ShopDrCrNotes().GetRecords(dal, YearDB, "DCN-TRT", "", "").Single();
                // RefID is never set by the test, so the edit relies on the value read back for
                // the inserted row.
                note.SaveAsEdit(dal, YearDB, note.RefID);
                Assert.Equal("2026-01-31 2026-01-29", dal.GetTableCellValue("SELECT CONCAT_WS(' ',TransDate,DocDate) FROM " + YearDB + ".ShopDrCrNotes WHERE SysTransNo='DCN-TRT'"));

                // the statement and the coinage live in the year's database, where their edits now go too
                dal.ExecuteQuery("DELETE FROM " + YearDB + ".ShopInvoiceStatement WHERE SysTransNo='SIS-TRT'");
                new ShopInvoiceStatement { PeriodCode = "01", SysTransNo = "SIS-TRT", PostDate = "2026-01-31", TransDate = "2026-01-31", DocNo = "SIS-TRT", BranchCode = "001", Debit = 20 }.SaveAsNew(dal, YearDB);
                ShopInvoiceStatement line = new ShopInvoiceStatement().GetRecords(dal, YearDB, null, null, "SIS-TRT").Single();
                line.Debit = 25;
                // SaveAsEdit is expected to return 1, meaning the single row with that RefID.
                Assert.Equal(1, line.SaveAsEdit(dal, YearDB, line.RefID));
                // The debit comes back as 25.00, in the column's two-decimal form, while PostDate
                // stays unchanged.
                Assert.Equal("2026-01-31 25.00", dal.GetTableCellValue("SELECT CONCAT_WS(' ',PostDate,Debit) FROM " + YearDB + ".ShopInvoiceStatement WHERE SysTransNo='SIS-TRT'"));

                dal.ExecuteQuery("DELETE FROM " + YearDB + ".Coinage WHERE DocNo='COIN-TRT'");
                new Coinage { TransDescription = "EOD_Reconciliation", CoinDate = "2026-01-31", TellerName = "teller9", DocNo = "COIN-TRT", Denomination = 1000, DenominationCount = 3 }.SaveAsNew(dal, YearDB);
                Coinage coins = new Coinage().GetRecords(dal, YearDB, null, "teller9", "COIN-TRT", null).Single();
                coins.DenominationCount = 4;
                // This edit names its row by teller, date and document number. The date is passed
                // in stored form and must match the inserted CoinDate.
                Assert.Equal(1, coins.SaveAsEdit(dal, YearDB, "teller9", "2026-01-31", "COIN-TRT"));
                Assert.Equal("2026-01-31 4", dal.GetTableCellValue("SELECT CONCAT_WS(' ',CoinDate,DenominationCount) FROM " + YearDB + ".Coinage WHERE DocNo='COIN-TRT'"));
            }
        }

        [Fact]
        public void Edits_ChangeOnlyTheRowTheyName()
        {
            using (DAL dal = CashOfficeTests.OpenWithTills())
            {
                dal.ExecuteQuery("DELETE FROM " + YearDB + ".ChequeTransactions WHERE TransactionNum LIKE 'CQT-%'");
                // Two rows are inserted that differ only by key, so an edit that ignored its key
                // would show in the second row.
                foreach (string no in new[] { "CQT-1", "CQT-2" }) new ChequeTransactions { TransactionNum = no, AccountNumber = "240-00001", Amount = "100", Status = "Pending" }.SaveAsNew(dal, YearDB);
                new ChequeTransactions { TransactionNum = "CQT-1", AccountNumber = "240-00001", Amount = "100", Status = "Cleared" }.SaveAsEdit(dal, YearDB, "CQT-1");
                // Ordered by TransactionNum, CQT-1 becomes Cleared and CQT-2 keeps Pending.
                Assert.Equal("Cleared,Pending", dal.GetTableCellValue("SELECT GROUP_CONCAT(Status ORDER BY TransactionNum) FROM " + YearDB + ".ChequeTransactions WHERE TransactionNum LIKE 'CQT-%'"));

                dal.ExecuteQuery("DELETE FROM " + YearDB + ".ChequeLeafTransactions WHERE MyID IN (9901,9902)");
                foreach (string id in new[] { "9901", "9902" }) new ChequeLeafTransaction { MyID = id, AccountNumber = "240-00001", ChequeNum = "100" + id, Amount = 50 }.SaveAsNew(dal, YearDB);
                // Only 9902 is edited. Row 9901 keeps the cheque number built at insert, "100" +
                // "9901" = "1009901".
                new ChequeLeafTransaction { MyID = "9902", AccountNumber = "240-00001", ChequeNum = "200200", Amount = 50 }.SaveAsEdit(dal, YearDB, "9902");
                Assert.Equal("1009901,200200", dal.GetTableCellValue("SELECT GROUP_CONCAT(ChequeNum ORDER BY MyID) FROM " + YearDB + ".ChequeLeafTransactions WHERE MyID IN (9901,9902)"));

                dal.ExecuteQuery("DELETE FROM Main.CollateralFixedDeposits WHERE LoanSerialNumber LIKE 'CFD-%'");
                foreach (string loan in new[] { "CFD-1", "CFD-2" }) new CollateralFixedDeposits { FixedDepAcc = "240-00001", ClassCode = "BOSA", LoanSerialNumber = loan, AmountFixed = "1000", LoanAmt = "5000" }.SaveAsNew(dal);
                new CollateralFixedDeposits { FixedDepAcc = "240-00001", ClassCode = "BOSA", LoanSerialNumber = "CFD-2", AmountFixed = "1500", LoanAmt = "5000" }.SaveAsEdit(dal, "CFD-2");
                // CFD-1 keeps 1000.00 and CFD-2 shows the edited 1500.00. Both are read back with
                // two decimals.
                Assert.Equal("1000.00,1500.00", dal.GetTableCellValue("SELECT GROUP_CONCAT(AmountFixed ORDER BY LoanSerialNumber) FROM Main.CollateralFixedDeposits WHERE LoanSerialNumber LIKE 'CFD-%'"));

                // two members on the same SMS service: the edit of one leaves the other's subscription as it was
                dal.ExecuteQuery("DELETE FROM Main.SMSSubscribers WHERE ServiceName='TRT Alerts'");
                foreach (string payrollNo in new[] { "P700", "P701" }) new SMSSubscribers { EmployerCode = "E7", PayrollNo = payrollNo, ServiceName = "TRT Alerts" }.SaveAsNew(dal);
                // The key passed is the service name, which both rows share.
                new SMSSubscribers { EmployerCode = "E7", PayrollNo = "P700", ServiceName = "TRT Alerts", MemberNo = "M700" }.SaveAsEdit(dal, "TRT Alerts");
                // IFNULL turns the missing MemberNo into an empty string, so P701 ends with a
                // colon. The expected value holds only if the edit changed P700's row alone.
                Assert.Equal("P700:M700,P701:", dal.GetTableCellValue("SELECT GROUP_CONCAT(CONCAT(PayrollNo,':',IFNULL(MemberNo,'')) ORDER BY PayrollNo) FROM Main.SMSSubscribers WHERE ServiceName='TRT Alerts'"));
            }
        }
    }
}
