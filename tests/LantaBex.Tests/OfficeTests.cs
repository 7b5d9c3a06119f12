/*
 * Integration tests that drive the back-office managers against a seeded test database: member
 * registration and account activation, asset registration and monthly depreciation, fixed-deposit
 * interest, audit, SMS and mail queuing, sign-ins and privileges, and financial-period queries.
 * Each test opens its own DAL through a helper from another test class, seeds the rows it needs
 * with direct SQL, calls a manager, and then reads the outcome back with SQL or GetRecords. Writes
 * that the managers expect inside a transaction are wrapped in BeginTrans and CommitTrans. Most
 * tests rely on the GlobalVariables settings and period list that those helpers prepare; the
 * period test calls GlobalVariables.Init itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    /// <summary>
    /// The back office outside the ledger: members and their accounts, assets and depreciation, the audit trail, SMS and mail,
    /// sign-ins and privileges, and the financial periods.
    /// </summary>
    public class OfficeTests
    {
        /// <summary>
        /// The test year database name is read once and used to qualify year-scoped tables such as
        /// the audit trail, asset transactions, depreciation details and EMailOut.
        /// </summary>
        private static readonly string YearDB = TestDatabase.YearDB;

        /// <summary>
        /// Builds a fully populated member under employer E7. Callers blank or change a single
        /// field to trigger one validation, and the employer code plus payroll number is the key
        /// that GetRecords uses later to find the member.
        /// </summary>
        private static SaccoMember NewMember(string memberNo, string payrollNo, string idNumber)
        {
            return new SaccoMember { EntityType = "Individual", EmployerCode = "E7", MemberNo = memberNo, PayrollNo = payrollNo, Surname = "Wambui", OtherNames = "Esther", MemberGender = "F", IDNumber = idNumber,
                WorkStationCode = "WS1", CategoryCode = "C1", MemberTypeCode = "001", PresentAddress = "P.O. Box 7 Nyeri", BranchCode = "001", PhoneNo = "0711730730", JoinDate = "01/03/2020", DOB = "01/01/1990", EmployDate = "01/01/2015" };
        }

        [Fact]
        public void Member_IsRegisteredWithAccountsThatAreActivatedAndFound()
        {
            // OpenWithTills supplies a database with tills and settings already prepared, so the
            // managers built below can post and look up accounts.
            using (DAL dal = CashOfficeTests.OpenWithTills())
            {
                ServerDateTime now = dal.GetServerDateTime();
                MemberManager members = new MemberManager(dal, GlobalVariables.saccoSetting, now);
                MembersAccountsManager accounts = new MembersAccountsManager(dal, GlobalVariables.saccoSetting, now, GlobalVariables.ListOfAllFinancialPeriods);
                // INSERT IGNORE lets this run whether or not WS1 already exists. The member's
                // WorkStationCode points at it.
                dal.ExecuteQuery("INSERT IGNORE INTO Main.WorkStations(WorkStationCode,InsideAdministrativeUnit,WorkStationName) VALUES('WS1',1,'Nyeri Office')");
                string memberNo = members.GenerateMemberNo(), payrollNo = members.GeneratePayrollNo();
                // Generated member numbers are expected to be exactly five digits.
                Assert.Matches("^[0-9]{5}$", memberNo);

                // The ID number is built from the member number so every run gets a new one; for
                // example, member number 00042 gives ID 7000423.
                SaccoMember esther = NewMember(memberNo, payrollNo, "7" + memberNo + "3");
                SaccoMember noGender = NewMember(memberNo, payrollNo, "1"); noGender.MemberGender = "";
                // The rejected members reuse the same member and payroll numbers as the valid one
                // created below. That create is expected to succeed, so a rejected member must
                // leave no row behind.
                Assert.Equal("Gender is required", Assert.Throws<LantaBexException>(() => members.CreateNewMember(noGender, null, "clerk")).Message);
                SaccoMember unborn = NewMember(memberNo, payrollNo, "1"); unborn.DOB = "01/01/" + (DateTime.Now.Year + 1);
                Assert.Equal("Date of birth cannot be in the future", Assert.Throws<LantaBexException>(() => members.CreateNewMember(unborn, null, "clerk")).Message);
                Assert.True(members.CreateNewMember(esther, null, "clerk"));
                SaccoMember saved = new SaccoMember().GetRecords(dal, "E7", payrollNo).Single();
                // The stored member gets BOSA status 001, and its entity type comes back in upper
                // case even though it was given as "Individual".
                Assert.Equal((memberNo, "001", "INDIVIDUAL"), (saved.MemberNo, saved.BOSAStatusCode, saved.EntityType));
                // A second member with a fresh member number but the same payroll number is
                // refused by the database's unique key. The error surfaces as an exception whose
                // message contains "Duplicate entry".
                Assert.Contains("Duplicate entry", Assert.ThrowsAny<Exception>(() => members.CreateNewMember(NewMember(members.GenerateMemberNo(), payrollNo, "9" + memberNo), null, "clerk")).Message);

                SaccoMember edited = NewMember(memberNo, payrollNo, esther.IDNumber);
                edited.PhoneNo = "0722730730";
                // SaveEditedMember receives both the new record and the stored one, together with
                // the employer and payroll key of the stored record.
                Assert.True(members.SaveEditedMember(edited, saved, null, "E7", payrollNo, "clerk"));
                Assert.Equal("0722730730", new SaccoMember().GetRecords(dal, "E7", payrollNo).Single().PhoneNo);

                // Two account numbers are derived from the member number so that runs do not
                // collide. For example, member 12345 gives 12345 % 10000 = 2345, so the savings
                // account is 240-92345 and the current account is 240-82345.
                string savings = "240-" + (90000 + Convert.ToInt32(memberNo) % 10000).ToString("00000"), current = "240-" + (80000 + Convert.ToInt32(memberNo) % 10000).ToString("00000");
                // Both accounts are created inside one transaction and committed together.
                dal.BeginTrans();
                Assert.True(accounts.CreateMemberSavingsAccount(saved, "240-00000", savings, "esther wambui savings", true, "clerk"));
                Assert.True(accounts.CreateMemberAccount(new CustomerAccountMgrInputs { AccountTypeCode = "240-00000", NewAccountNo = current, AccountName = "esther wambui current", BranchCode = "001", TransferAmount = "NO",
                    AccMembersList = new List<LinkAccountMembers> { new LinkAccountMembers { EmployerCode = "E7", PayrollNo = payrollNo } } }, "clerk", "001"));
                dal.CommitTrans();
                // Creating the savings account makes it the member's SalaryAccount.
                Assert.Equal(savings, new SaccoMember().GetRecords(dal, "E7", payrollNo).Single().SalaryAccount);
                // an edit that would change the account's type is refused and leaves the member's default account alone
                dal.ExecuteQuery("INSERT IGNORE INTO Main.TypesOfMemberAccounts(AccType,AccountCode,ClassCode) VALUES('Savings Accounts','220-00000','BOSA')");
                Assert.Equal("Cannot Change Account Type", Assert.Throws<LantaBexException>(() => accounts.CreateMemberAccount(new CustomerAccountMgrInputs { AccountTypeCode = "220-00000", EditAccountNo = savings, NewAccountNo = savings,
                    AccountName = "esther wambui savings", BranchCode = "001", TransferAmount = "NO", AccMembersList = new List<LinkAccountMembers> { new LinkAccountMembers { EmployerCode = "E7", PayrollNo = payrollNo } } }, "clerk", "001")).Message);
                // The member's default account and the account's status are checked to show that
                // the refused edit wrote nothing.
                Assert.Equal(savings, new SaccoMember().GetRecords(dal, "E7", payrollNo).Single().SalaryAccount);
                // A newly created account starts out suspended until someone activates it.
                Assert.Equal(Utils.MemberAccountStatus_Suspended, new MemberAccount(GlobalVariables.saccoSetting).GetRecords(dal, savings).Single().Status);

                // The user who created the account cannot activate it. A different user
                // ("manager") succeeds, and that user is recorded as ActivatedBy.
                Assert.Equal("You cannot activate an account that you created", Assert.Throws<LantaBexException>(() => accounts.ChangeCustomerAccountStatus(savings, Utils.MemberAccountStatus_Active, "", "clerk")).Message);
                Assert.True(accounts.ChangeCustomerAccountStatus(savings, Utils.MemberAccountStatus_Active, "", "manager"));
                MemberAccount active = new MemberAccount(GlobalVariables.saccoSetting).GetRecords(dal, savings).Single();
                Assert.Equal((Utils.MemberAccountStatus_Active, "manager"), (active.Status, active.ActivatedBy));
                Assert.True(new Accounting(dal, GlobalVariables.saccoSetting, now, GlobalVariables.ListOfAllFinancialPeriods, null).AccountExists(savings, "BOSA"));
                // A freshly activated account with no postings is expected to report an available
                // balance of -100 and no uncleared cheques.
                Assert.Equal((-100m, 0m), (accounts.GetCustomerAccAvailableBalance(savings), accounts.GetAccountUnclearedCheques(savings)));
                // Only recognised status values are accepted; FROZEN is rejected and its name is
                // echoed in the message.
                Assert.Equal("Invalid new Status + FROZEN", Assert.Throws<LantaBexException>(() => accounts.ChangeCustomerAccountStatus(savings, "FROZEN", "", "manager")).Message);

                // Searching by account number still finds the account when the dash is left out of
                // the value.
                Assert.Contains(accounts.SearchCustomerAccount("AccountNo", savings.Replace("-", "")), r => r.AccountNo == savings && r.PayrollNo == payrollNo);
                // A search by ID number returns every account linked to the member. Both lists are
                // sorted so the comparison does not depend on the order of the result.
                Assert.Equal(new[] { current, savings }.OrderBy(a => a), accounts.SearchMemberRecord("IDNumber", esther.IDNumber, null).Select(r => (string)r.AccountNo).OrderBy(a => a));
                // An unknown search field is rejected rather than queried.
                Assert.Equal("Invalid search by value", Assert.Throws<LantaBexException>(() => accounts.SearchMemberRecord("Shoe size", "9", null)).Message);
            }
        }

        /// <summary>
        /// Builds an asset in group VEH, held by staff member M700, acquired today, with the buying
        /// price used as the start value. The test inserts the VEH group and M700 itself.
        /// </summary>
        private static CompanyAssets NewAsset(string code, string name, decimal price)
        {
            return new CompanyAssets { AssetCode = code, AssetName = name, GroupCode = "VEH", AssetStatus = "ACTIVE", AssetCondition = "NEW", BranchCode = "001", LocationName = "UNSPECIFIED LOCATION", Personnel = "M700",
                AcquisitionDate = DateTime.Now.ToString("dd/MM/yyyy"), BuyingPrice = price, StartValue = price, DBName = YearDB, CreatedBy = "accountant" };
        }

        /// <summary>
        /// Gives an asset's book value as the sum of Debit minus Credit over its transactions in
        /// the year database, or 0 when it has none. For example, a 1,200,000 purchase less one
        /// 24,000 depreciation credit gives 1,176,000.
        /// </summary>
        private static decimal AssetValue(DAL dal, string assetCode)
        {
            return Convert.ToDecimal(dal.GetTableCellValue("SELECT IFNULL(SUM(Debit-Credit),0) FROM " + YearDB + ".CompanyAssetsTransactions WHERE AssetCode='" + assetCode + "'"));
        }

        [Fact]
        public void Asset_DepreciatesOnceAMonthAtItsGroupRate()
        {
            using (DAL dal = AccountingTests.OpenWithChart())
            {
                // OpenWithChart seeds the chart of accounts. The ledger built from it is used to
                // read the balances of the depreciation accounts.
                Accounting ledger = AccountingTests.Ledger(dal);
                // "before" is the period ahead of the latest one, kept as two digits; for example,
                // "05" gives "04".
                string period = GlobalVariables.saccoSetting.LatestPeriodCode, before = (Convert.ToInt32(period) - 1).ToString("00");
                dal.BeginTrans();
                // Creates the asset account, the accumulated-depreciation account and the expense
                // account that the VEH mapping below refers to.
                ledger.CreateAccount("BOSA", "100-00000", "190-00001", "motor vehicles", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "100-00000", "190-00002", "vehicles depreciation", "", "YES", "YES", "", "tester");
                ledger.CreateAccount("BOSA", "400-00000", "410-00061", "depreciation expense", "", "YES", "YES", "", "tester");
                dal.CommitTrans();
                // Vehicles depreciate at a 24 percent yearly rate, charged on cost rather than on
                // current value.
                dal.ExecuteQuery("INSERT INTO Main.AssetGroups(GroupCode,GroupName,AssetDepreciates,ChargedAtValue,ChargedAtCost,RateType,Rate) VALUES('VEH','Vehicles','Y','N','Y','PERCENTAGE',24)");
                // For branch 001, the mapping sends depreciation credits to 190-00002 and debits
                // to 410-00061.
                dal.ExecuteQuery("INSERT INTO Main.CompanyAssetsGroupsBranchAccountsMapping(GroupCode,BranchCode,ClassCode,AssetAccount,DepreciationCrAcc,DepreciationDrAcc) VALUES('VEH','001','BOSA','190-00001','190-00002','410-00061')");
                dal.ExecuteQuery("INSERT IGNORE INTO Main.DirectorsAndStaff(MemberNo,Category,Position) VALUES('M700','STAFF','Driver')");
                AssetsManager assets = new AssetsManager(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime());

                string van = assets.GenerateNewAssetCode();
                // Asset codes are "A" followed by six digits. Each code is requested after the
                // previous asset has been saved, which is what keeps the three codes distinct.
                Assert.Matches("^A[0-9]{6}$", van);
                Assert.True(assets.SaveNewAsset(dal, NewAsset(van, "Delivery van", 1200000), "accountant"));
                string pickup = assets.GenerateNewAssetCode();
                Assert.True(assets.SaveNewAsset(dal, NewAsset(pickup, "Pickup", 900000), "accountant"));
                string bicycle = assets.GenerateNewAssetCode();
                Assert.True(assets.SaveNewAsset(dal, NewAsset(bicycle, "Bicycle", 9000), "accountant"));
                // Saving an asset records its buying price as an opening transaction, so the van
                // starts at 1,200,000.
                Assert.Equal((3, 1200000m), (new[] { van, pickup, bicycle }.Distinct().Count(), AssetValue(dal, van)));
                // Saving an asset writes an entry to the current period's audit trail table that
                // carries the asset name as its new value.
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM " + YearDB + ".BosaAuditTrail" + period + " WHERE ActionDescription LIKE 'New Asset Added:  AssetName%' AND NewValue='Delivery van'"));

                CompanyAssets oldBicycle = new CompanyAssets().GetRecords(dal, null, bicycle).Single(), editedBicycle = NewAsset(bicycle, "Messenger bicycle", 9000);
                // SaveEditedAsset takes the new record, the RefID of the stored row, and the
                // stored row itself.
                Assert.True(assets.SaveEditedAsset(dal, editedBicycle, oldBicycle.RefID, oldBicycle, "accountant"));
                Assert.Equal("Messenger bicycle", new CompanyAssets().GetRecords(dal, null, bicycle).Single().AssetName);
                Assert.True(assets.DeleteAsset(new CompanyAssets().GetRecords(dal, null, bicycle).Single(), "accountant"));
                Assert.Empty(new CompanyAssets().GetRecords(dal, null, bicycle));
                // Deleting an asset that has not transacted also removes its transactions, so its
                // value falls back to 0.
                Assert.Equal(0m, AssetValue(dal, bicycle));

                // the van was bought last month; the pickup this month has no value to depreciate yet
                dal.ExecuteQuery("UPDATE " + YearDB + ".CompanyAssetsTransactions SET PeriodCode='" + before + "' WHERE AssetCode='" + van + "'");
                // The balances are captured first so that the checks below compare changes, not
                // absolute amounts.
                decimal expense = ledger.GetAccountBalance("410-00061"), depreciation = ledger.GetAccountBalance("190-00002");
                // Processing and posting run twice. The checks afterwards expect a single 24,000
                // charge, which shows a repeated run does not post the month again.
                for (int run = 0; run < 2; run++)
                {
                    // ProcessDepreciation computes the period's charges into DepreciationDetails.
                    // PostDepreciation then posts them to the ledger and must run inside a
                    // transaction.
                    assets.ProcessDepreciation(YearDB, period, "001", "VEH", "accountant", null);
                    dal.BeginTrans();
                    Assert.True(assets.PostDepreciation(YearDB, period, "001", "VEH", "accountant", true, false, null));
                    dal.CommitTrans();
                }
                // The van's monthly charge is 1,200,000 × 24% / 12 = 24,000.
                Assert.Equal("24000", dal.GetTableCellValue("SELECT DepreciationAmount FROM " + YearDB + ".DepreciationDetails" + period + " WHERE AssetCode='" + van + "' AND Posted='Y'"));
                // The pickup's opening transaction is still in the current period, so it is
                // charged 0 this month.
                Assert.Equal("0", dal.GetTableCellValue("SELECT DepreciationAmount FROM " + YearDB + ".DepreciationDetails" + period + " WHERE AssetCode='" + pickup + "'"));
                Assert.Equal((1176000m, 900000m), (AssetValue(dal, van), AssetValue(dal, pickup)));
                // The charge debits the expense account and credits the accumulated-depreciation
                // account by the same 24,000.
                Assert.Equal((expense + 24000, depreciation - 24000), (ledger.GetAccountBalance("410-00061"), ledger.GetAccountBalance("190-00002")));

                // Once an asset is flagged as having transacted, it can no longer be deleted.
                dal.ExecuteQuery("UPDATE Main.CompanyAssets SET HasTransacted='Y' WHERE AssetCode='" + van + "'");
                Assert.Equal("Asset has transacted. Cannot be deleted", Assert.Throws<LantaBexException>(() => assets.DeleteAsset(new CompanyAssets().GetRecords(dal, null, van).Single(), "accountant")).Message);
            }
        }

        /// <summary>
        /// Builds fixed-deposit contract inputs. The tax rate is always 15 percent and the start
        /// date is 01/12/2026, so the maturity dates in the checks follow from the duration alone.
        /// </summary>
        private static CustomerAccountMgrInputs Contract(string amount, string rate, string duration, string durationType, string interestPer, string method, string fees)
        {
            return new CustomerAccountMgrInputs { ContractAmount = amount, ContractInterestRate = rate, ContractDuration = duration, ContractDurationType = durationType, ContractInterestType = interestPer,
                ContractMethod = method, ProcessingFees = fees, ContractTaxRate = "15", ContractStartDate = "01/12/2026" };
        }

        [Fact]
        public void FixedDeposit_InterestFollowsTheContractAndTheAccountIsListed()
        {
            using (DAL dal = CashOfficeTests.OpenWithTills())
            {
                MembersAccountsManager accounts = new MembersAccountsManager(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime(), GlobalVariables.ListOfAllFinancialPeriods);
                // 12% a year for 12 months on 100,000: 12,000 interest, 1,800 tax, 200 fees
                FixedDepositResult simple = accounts.ProcessFixedDepositResults(Contract("100000", "12", "12", "MONTHS", "YEAR", "simple", "200"));
                // Simple interest is 100,000 × 12% × 1 year = 12,000, and tax at 15% is 1,800. Net
                // interest is 12,000 − 1,800 − 200 fees = 10,000, and the deposit matures twelve
                // months after the start date.
                Assert.Equal((12000m, 1800m, 10000m, 200m, "01/12/2027"), (simple.ComputedInterest, simple.ComputedTax, simple.ComputedNetInterest, simple.ProcessingFees, simple.MaturityDate));
                // Compound interest at 1% a month over 2 months is 100,000 × (1.01² − 1) = 2,010,
                // and tax is 301.5.
                FixedDepositResult compound = accounts.ProcessFixedDepositResults(Contract("100000", "1", "2", "MONTHS", "MONTH", "compound", "5000"));
                // The expected net of 1,708.5 is 2,010 − 301.5, and the fees are reported as 0
                // here even though 5,000 was given.
                Assert.Equal((2010m, 1708.5m, 0m), (Math.Round(compound.ComputedInterest, 2), Math.Round(compound.ComputedNetInterest, 2), compound.ProcessingFees));
                // Only years, months or days are accepted as duration types. A negative amount is
                // rejected before any interest is computed.
                Assert.Equal("Invalid Contract duration type. Specify Years/Months/Days", Assert.Throws<LantaBexException>(() => accounts.ProcessFixedDepositResults(Contract("100000", "12", "12", "WEEKS", "YEAR", "simple", "0"))).Message);
                Assert.Equal("Invalid Contract Amount", Assert.Throws<LantaBexException>(() => accounts.ProcessFixedDepositResults(Contract("-5", "12", "12", "MONTHS", "YEAR", "simple", "0"))).Message);

                Accounting ledger = AccountingTests.Ledger(dal);
                dal.BeginTrans();
                // Creates the ledger account for the fixed-deposit type and registers it under the
                // fixed-deposits account type, so CreateMemberAccount handles the new account as a
                // contract.
                ledger.CreateAccount("BOSA", "200-00000", "245-00000", "fixed deposits", "", "NO", "YES", "", "tester");
                dal.CommitTrans();
                dal.ExecuteQuery("INSERT INTO Main.TypesOfMemberAccounts(AccType,AccountCode,ClassCode) VALUES('" + Utils.ACC_TYPE_FIXED_DEPOSITS_ACCOUNTS + "','245-00000','BOSA')");
                CustomerAccountMgrInputs deposit = Contract("100000", "12", "12", "MONTHS", "YEAR", "simple", "200");
                // The new account is tied to savings account 240-00001 and carries the contract
                // terms from above.
                deposit.AccountTypeCode = "245-00000"; deposit.NewAccountNo = "245-00001"; deposit.RelatedSavingsAccount = "240-00001"; deposit.BranchCode = "001"; deposit.TransferAmount = "NO";
                dal.BeginTrans();
                Assert.True(accounts.CreateMemberAccount(deposit, "clerk", "001"));
                dal.CommitTrans();
                // The listing returns the stored contract results: the linked savings account, the
                // net interest of 10,000 and the maturity date.
                MemberAccount listed = new Listings(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime()).GetFixedDepositsAccounts("245-00000", false, "BOSA").Single();
                Assert.Equal(("245-00001", "240-00001", 10000m, "01/12/2027"), (listed.AccountNo, listed.SavingsAccount, listed.ComputedNetInterest, listed.MaturityDate));
            }
        }

        [Fact]
        public void AuditEntry_SMSAndMail_AreQueuedAsTheCodeQueuesThem()
        {
            using (DAL dal = CashOfficeTests.OpenWithTills())
            {
                string period = GlobalVariables.saccoSetting.LatestPeriodCode;
                // AuditLog writes to the current period's audit trail with the type taken from
                // AuditLogAccessType and the old and new values. The description is matched by
                // prefix with LIKE.
                new AuditManager(dal, GlobalVariables.saccoSetting).AuditLog("clerk", AuditLogAccessType.AccessType_Employer, "EditRecs", "Employer E7 renamed", "County", "County Government");
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM " + YearDB + ".BosaAuditTrail" + period + " WHERE Username='clerk' AND Type='Employer' AND ActionDescription LIKE 'Employer E7 renamed%' AND NewValue='County Government'"));
                // An empty description is rejected before anything is written.
                Assert.Equal("Audit description is required", Assert.Throws<LantaBexException>(() => new AuditManager(dal, GlobalVariables.saccoSetting).AuditLog("clerk", "Employer", "EditRecs", "")).Message);

                // SMTP settings are inserted only when the table is empty. The sender address set
                // here is what EMailOut later carries as EMailFrom.
                dal.ExecuteQuery("INSERT INTO Main.SMTPSettings(SMTPServer,SMTPPort,SenderEmail,DisplayName) SELECT '127.0.0.1',2525,'sacco@lantabex.test','LantaBex SACCO' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM Main.SMTPSettings)");
                CommsManager comms = new CommsManager(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime());
                // SendSMS queues the message in SMS.SMSOUTNEW as unposted under the BulkSMS
                // service; nothing is sent during the test.
                comms.SendSMS("0711700700", "Your deposit of 500 is received");
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM SMS.SMSOUTNEW WHERE msisdn='0711700700' AND sms_detail='Your deposit of 500 is received' AND Posted='N' AND ServiceName='BulkSMS'"));
                // A phone number made only of whitespace is rejected.
                Assert.Equal("Comms: Invalid PhoneNo", Assert.Throws<LantaBexException>(() => comms.SendSMS(" ", "hello")).Message);

                // The internal sysCode of account 240-00001 is looked up so the signatory message
                // can be tagged with it.
                string sysCode = dal.GetTableCellValue("SELECT sysCode FROM Main.AccountsList WHERE UserCode='240-00001' AND ClassCode='BOSA'");
                // SendSignatoriesSMS refuses to run without an open transaction, so the second
                // call is wrapped in one.
                Assert.Equal("Must be called in SQL Transaction", Assert.Throws<LantaBexException>(() => comms.SendSignatoriesSMS("240-00001", "Transactions", "Withdrawal of 300", sysCode)).Message);
                dal.BeginTrans();
                comms.SendSignatoriesSMS("240-00001", "Transactions", "Withdrawal of 300", sysCode);
                dal.CommitTrans();
                // The signatory message is queued to the number in +254 form and tagged with the
                // account's sysCode.
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM SMS.SMSOUTNEW WHERE msisdn='+254711700700' AND sms_detail='Withdrawal of 300' AND SysCode='" + sysCode + "'"));

                // SendEMail queues the mail in the year database's EMailOut as unsent, with the
                // sender taken from the SMTP settings.
                comms.SendEMail("ann@lantabex.test", "Statement", "Your statement is ready");
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM " + YearDB + ".EMailOut WHERE EMailTo='ann@lantabex.test' AND EMailFrom='sacco@lantabex.test' AND EMailSubject='Statement' AND EMailSent='N'"));
                // An address without an @ form is rejected.
                Assert.Equal("Comms: Invalid Email Address", Assert.Throws<LantaBexException>(() => comms.SendEMail("ann at home", "Statement", "ready")).Message);
                Assert.True(new EMail().CheckServerIsOnline("ann@127.0.0.1"));
            }
        }

        [Fact]
        public void ExternalUserAndMemberPasswords_AndPrivileges_FollowTheirRecords()
        {
            using (DAL dal = CashOfficeTests.OpenWithTills())
            {
                // UserManager is scoped to the BOSA module, which matches the ModuleName of the
                // user and privilege rows inserted below.
                UserManager users = new UserManager(dal, "BOSA", dal.GetServerDateTime());
                // The stored password is the MD5 of the plain text.
                dal.ExecuteQuery("INSERT INTO Main.UManUsers(ModuleName,UserName,UserGroup,UserStatus,UserPassWord) VALUES('BOSA','ledgerclerk','LEDGER CLERKS','ACTIVE',MD5('clerkpass'))");
                // The privilege is granted to the user's group, and the user gets it through that
                // group.
                dal.ExecuteQuery("INSERT INTO Main.UManPrivileges(ModuleName,GroupName,Privilege) VALUES('BOSA','LEDGER CLERKS','" + UserPrivilege.PRIV_View_Ledger + "')");
                Assert.True(users.UserHasPrivilege("ledgerclerk", UserPrivilege.PRIV_View_Ledger));
                Assert.False(users.UserHasPrivilege("ledgerclerk", UserPrivilege.PRIV_Manage_Treasury_Activities));
                // "root" is expected to hold a privilege that no row inserted here grants.
                Assert.True(users.UserHasPrivilege("root", UserPrivilege.PRIV_Manage_Treasury_Activities));
                // In the salted overload, the caller sends a password hash salted with "s7" along
                // with the salt, so a wrong password fails even though the user holds the
                // privilege.
                Assert.True(users.UserHasPrivilege("ledgerclerk", CoreTests.SaltedPassword("clerkpass", "s7"), "s7", UserPrivilege.PRIV_View_Ledger));
                Assert.False(users.UserHasPrivilege("ledgerclerk", CoreTests.SaltedPassword("wrong", "s7"), "s7", UserPrivilege.PRIV_View_Ledger));

                dal.ExecuteQuery("INSERT INTO Main.ExternalUsers(UserID,FullNames,EMailAddress,BranchCode,UserType,IsActive,UserPassword) VALUES('AUD01','Peter Audi','peter@lantabex.test','001','AUDITOR','Y',MD5('audpass'))");
                dal.ExecuteQuery("INSERT INTO Main.ExternalUserPrivileges(UserID,Privilege) VALUES('AUD01','View Reports')");
                // A successful external login returns the user's record through the out parameter.
                Assert.True(users.ValidateExternalUserLogin("AUD01", CoreTests.SaltedPassword("audpass", "s8"), "s8", out ExternalUser auditor, out string reason));
                Assert.Equal("Peter Audi", auditor.FullNames);
                Assert.False(users.ValidateExternalUserLogin("AUD01", CoreTests.SaltedPassword("wrong", "s8"), "s8", out auditor, out reason));
                Assert.Equal("Invalid UserID or password ", reason);
                // A UserID that is too short is refused with its own reason before the password is
                // compared.
                Assert.False(users.ValidateExternalUserLogin("AU", CoreTests.SaltedPassword("audpass", "s8"), "s8", out auditor, out reason));
                Assert.Equal("Search Value too short", reason);
                Assert.True(users.ExternalUserHasPrivilege("AUD01", "View Reports"));
                Assert.False(users.ExternalUserHasPrivilege("AUD01", "Approve Loans"));

                // Changing the password takes the old password salted with its salt and the new
                // password as a plain MD5 hash. Afterwards the new password works with a different
                // salt.
                Assert.True(users.ChangeExternalUserPassword(GlobalVariables.saccoSetting, "AUD01", CoreTests.SaltedPassword("audpass", "s8"), "s8", Utils.GetMd5Hash(System.Security.Cryptography.MD5.Create(), "audpass2"), out auditor, out reason));
                Assert.True(users.ValidateExternalUserLogin("AUD01", CoreTests.SaltedPassword("audpass2", "s9"), "s9", out auditor, out reason));
                dal.BeginTrans();
                // The password request generates a new password and mails it to the user, and it
                // runs inside a transaction.
                Assert.True(users.ProcessExternalUserPasswordRequest("AUD01", GlobalVariables.saccoSetting, out auditor, out reason));
                dal.CommitTrans();
                string body = dal.GetTableCellValue("SELECT EMailBody FROM " + YearDB + ".EMailOut WHERE EMailTo='peter@lantabex.test' AND EMailSubject='Sacco System Password'");
                // The new password is read as the last word after "is " in the queued mail body.
                // Logging in with it shows that the mailed password is the stored one.
                Assert.True(users.ValidateExternalUserLogin("AUD01", CoreTests.SaltedPassword(System.Text.RegularExpressions.Regex.Match(body, "is (\\S+)$").Groups[1].Value, "s9"), "s9", out auditor, out reason));
                dal.ExecuteQuery("UPDATE Main.ExternalUsers SET IsActive='N' WHERE UserID='AUD01'");
                // A deactivated external user cannot request a password.
                Assert.False(users.ProcessExternalUserPasswordRequest("AUD01", GlobalVariables.saccoSetting, out auditor, out reason));
                Assert.Equal("Account not Active", reason);

                // A member password request succeeds only when the given phone number or email
                // matches the member's record.
                Assert.False(users.ProcessMemberPasswordRequest("memberno", "M700", null, "0722000000", GlobalVariables.saccoSetting, out SaccoMember ann, out reason));
                Assert.Equal("Failed to verify your Phone Number or Email address", reason);
                dal.BeginTrans();
                Assert.True(users.ProcessMemberPasswordRequest("memberno", "M700", null, "0711700700", GlobalVariables.saccoSetting, out ann, out reason));
                dal.CommitTrans();
                // A successful request stores a web password and flags the member to change it at
                // the next sign-in.
                Assert.Equal("Y", dal.GetTableCellValue("SELECT WebPasswordChangeRequiered FROM Main.MembersMasterFile WHERE MemberNo='M700' AND WebPassword IS NOT NULL"));
                // The member's SMS is queued to the number in 254 form without a plus sign and
                // includes the member number.
                Assert.Equal("1", dal.GetTableCellValue("SELECT COUNT(*) FROM SMS.SMSOUTNEW WHERE msisdn='254711700700' AND sms_detail LIKE '%Sacco MemberNo:M700%'"));
            }
        }

        [Fact]
        public void Periods_AnswerFromTheSeededFinancialYear()
        {
            // This test opens a plain database and initialises GlobalVariables itself instead of
            // using a seeding helper.
            using (DAL dal = TestDatabase.Open())
            {
                GlobalVariables.Init(dal);
                // The calendar year is derived from period 03 so the dates below fall inside the
                // seeded financial year.
                string year = PeriodManager.GetCalenderYearFromPeriodAndDB(dal, "03", YearDB), current = DateTime.Now.ToString("MM");
                // The final true argument makes the comparison ignore case.
                Assert.Equal(YearDB, PeriodManager.GetLatestDBName(dal, "BOSA"), true);
                // The seeded year's latest period is expected to be the current calendar month.
                Assert.Equal(current, PeriodManager.GetLatestPeriodCode(dal, "BOSA"));
                Assert.True(PeriodManager.IsCurrentPeriod(dal, YearDB, current, "BOSA"));
                // Month 03 is named March, a date in mid-March maps to period 03, and the period
                // starts on the first of March.
                Assert.Equal(("March", "03", "01/03/" + year), (PeriodManager.GetMonthNameFromID(dal, "03", YearDB), PeriodManager.GetSaccoMonthCodeFromDate(dal, "15/03/" + year, YearDB), PeriodManager.GetFirstCalenderDateOfFinPeriodInUser(dal, "03", YearDB)));
                // Period 13 does not exist, so the name lookup throws.
                Assert.Equal("Failed to GetMonthNameFromID", Assert.Throws<LantaBexException>(() => PeriodManager.GetMonthNameFromID(dal, "13", YearDB)).Message);
                Assert.True(PeriodManager.DateIsInSaccoPeriod(dal, "15/03/" + year, YearDB, "03"));
                Assert.False(PeriodManager.DateIsInSaccoPeriod(dal, "15/03/" + year, YearDB, "04"));
                // The same day in the previous year does not fall in period 03 of this year
                // database.
                Assert.False(PeriodManager.DateIsInSaccoPeriod(dal, "15/03/" + (Convert.ToInt32(year) - 1), YearDB, "03"));
                Assert.Equal(YearDB, PeriodManager.GetDBNameFromDate(dal, year + "-03-15", "BOSA"), true);
                // A date with no matching year database gives an empty name rather than an error.
                Assert.Equal("", PeriodManager.GetDBNameFromDate(dal, (Convert.ToInt32(year) - 1) + "-03-15", "BOSA"));
                // With the flag true the week runs Monday to Sunday. Thursday 2026-03-12 therefore
                // falls in the week of 2026-03-09 to 2026-03-15.
                PeriodManager.GetFirstAndLastDateOfWeek(dal, true, "2026-03-12", out string monday, out string sunday);
                Assert.Equal(("2026-03-09", "2026-03-15"), (monday, sunday));

                // Months 01 and 02 are changed temporarily; the finally block puts them back so
                // other tests find them opened.
                try
                {
                    dal.ExecuteQuery("UPDATE " + YearDB + ".BOSAFinancialMonths SET Status='CLOSED' WHERE MonthID='01'");
                    dal.ExecuteQuery("UPDATE " + YearDB + ".BOSAFinancialMonths SET Status='NOT OPENED' WHERE MonthID='02'");
                    // Month 03 is untouched and reads as open, neither closed nor not opened.
                    Assert.Equal((true, false, false), (PeriodManager.IsPeriodOpen(dal, YearDB, "03", "BOSA"), PeriodManager.IsPeriodClosed(dal, YearDB, "03", "BOSA"), PeriodManager.IsPeriodNotOpened(dal, YearDB, "03", "BOSA")));
                    // A closed month is not open but still counts as opened-or-closed, while a
                    // month that was never opened counts as neither.
                    Assert.Equal((false, true, true), (PeriodManager.IsPeriodOpen(dal, YearDB, "01", "BOSA"), PeriodManager.IsPeriodClosed(dal, YearDB, "01", "BOSA"), PeriodManager.IsPeriodOpenedOrClosed(dal, YearDB, "01", "BOSA")));
                    Assert.Equal((true, false), (PeriodManager.IsPeriodNotOpened(dal, YearDB, "02", "BOSA"), PeriodManager.IsPeriodOpenedOrClosed(dal, YearDB, "02", "BOSA")));
                }
                finally
                {
                    // Both months are set back to OPENED even if a check above fails.
                    dal.ExecuteQuery("UPDATE " + YearDB + ".BOSAFinancialMonths SET Status='OPENED' WHERE MonthID IN ('01','02')");
                }
            }
        }
    }
}
