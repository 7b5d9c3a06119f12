using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    /// <summary>
    /// The loan book through LoansManager: a member's application, its appraisal and approval, posting and schedule,
    /// recovery and classification.
    /// </summary>
    public class LoanTests
    {
        private static readonly string YearDB = TestDatabase.YearDB;
        private static bool bookMade;

        /// <summary>
        /// Grace Achieng (the borrower, with a current account), Paul Kiprop (her guarantor), Lucy Auma (witness), Simon
        /// Otieno (a branch manager); the business loan type (1% a month, amortized, up to 500,000 over 36 months) and its
        /// loan and interest accounts; the loan policy's guarantor limits.
        /// </summary>
        private static DAL OpenWithLoanBook()
        {
            DAL dal = CashOfficeTests.OpenWithTills();
            Accounting ledger = AccountingTests.Ledger(dal);
            if (bookMade || ledger.AccountExists("160-00000", "BOSA", false))
            {
                bookMade = true;
                return dal;
            }
            dal.BeginTrans();
            ledger.CreateAccount("BOSA", "100-00000", "160-00000", "business loans", "", "NO", "YES", "", "tester");
            ledger.CreateAccount("BOSA", "160-00000", "160-00001", "business loans to members", "", "YES", "YES", "", "tester");
            ledger.CreateAccount("BOSA", "300-00000", "310-00031", "business loan interest", "", "YES", "YES", "", "tester");
            ledger.CreateAccount("BOSA", "300-00000", "310-00032", "loan processing fees", "", "YES", "YES", "", "tester");
            ledger.CreateAccount("BOSA", "160-00000", "160-00002", "emergency loans to members", "", "YES", "YES", "", "tester");
            string[] holders = { "grace achieng", "janet wekesa", "peter mwangi", "ruth chebet", "tom kirui" };
            for (int i = 0; i < holders.Length; i++)
            {
                ledger.CreateAccount("BOSA", "240-00000", "240-0001" + (i + 1), holders[i] + " current", "", "YES", "YES", "", "tester");
                dal.ExecuteQuery("INSERT INTO Main.MembersAccounts(ClassCode,TypeOfAccountCode,Status,AccountNo,OpenningDate) VALUES('BOSA','240-00000','ACTIVE','240-0001" + (i + 1) + "',CURRENT_DATE())");
            }
            dal.CommitTrans();
            dal.ExecuteQuery("INSERT INTO Main.MembersMasterFile(MemberNo,EmployerCode,PayrollNo,Surname,OtherNames,IDNumber,BranchCode,PhoneNo,EMailAddress) VALUES" +
                "('M710','E7','P710','Achieng','Grace','71071071','001','0711710710','grace@lantabex.test'),('M711','E7','P711','Kiprop','Paul','71171171','001','0711711711','paul@lantabex.test')," +
                "('M712','E7','P712','Auma','Lucy','71271271','001','0711712712','lucy@lantabex.test'),('M713','E7','P713','Otieno','Simon','71371371','001','0711713713','simon@lantabex.test')," +
                "('M714','E7','P714','Wekesa','Janet','71471471','001','0711714714','janet@lantabex.test'),('M715','E7','P715','Mwangi','Peter','71571571','001','0711715715','peter@lantabex.test')," +
                "('M716','E7','P716','Chebet','Ruth','71671671','001','0711716716','ruth@lantabex.test'),('M717','E7','P717','Kirui','Tom','71771771','001','0711717717','tom@lantabex.test')");
            dal.ExecuteQuery("INSERT INTO Main.MembersAccountsRelationships(EmployerCode,PayrollNo,AccountNo,ClassCode) VALUES('E7','P710','240-00011','BOSA'),('E7','P714','240-00012','BOSA'),('E7','P715','240-00013','BOSA'),('E7','P716','240-00014','BOSA'),('E7','P717','240-00015','BOSA')");
            dal.ExecuteQuery("INSERT INTO Main.ExternalUsers(UserID,FullNames,BranchCode,UserType) VALUES('HR01','Helen Rono','001','HR')");
            dal.ExecuteQuery("INSERT INTO Main.DirectorsAndStaff(MemberNo,Category,Position) VALUES('M713','MANAGERS','Branch Manager')");
            // half of the basic pay may go to repayments; the loan starts a month after it is issued; a 1% processing fee
            dal.ExecuteQuery("INSERT INTO Main.LoanTypes(LoanTypeCode,LoanSerialIdentifier,LoanTypeName,Percentage,LoanMaxAmount,LoanMaxDuration,LoanAccount,InterestAccount,ClassCode,IsAmortized,SalaryPerc,LoanGracePeriod) VALUES('BIZ','B','Business Loan',1,'500000','36','160-00001','310-00031','BOSA','Y',50,'1')");
            // emergency loans (1% a month on the balance, not amortized) are also recovered from cash deposits: Ruth's 12,000, repaid from
            // five months ago, has never been repaid; Tom's 6,000 of last month starts being repaid today
            dal.ExecuteQuery("INSERT INTO Main.LoanTypes(LoanTypeCode,LoanSerialIdentifier,LoanTypeName,Percentage,LoanMaxAmount,LoanMaxDuration,LoanAccount,InterestAccount,ClassCode,IsAmortized) VALUES('EM','E','Emergency Loan',1,'100000','12','160-00002','310-00031','BOSA','N')");
            foreach (object[] loan in new[] { new object[] { "E0001", "M716", "P716", 12000, 1000, 5, "240-00014" }, new object[] { "E0002", "M717", "P717", 6000, 500, 1, "240-00015" } })
            {
                DateTime issued = DateTime.Now.AddMonths(-(int)loan[5]);
                dal.ExecuteQuery(string.Format("INSERT INTO Main.LoansInService(LoanSerialNumber,LoanType,LoanCycle,MemberNumber,LoanAmount,InstallmentAmount,RepaymentPeriod,Interest,InterestType,StartMonthName,LoanStatus,LoanBalance,PostDb,StartDate,IssueDate,CrAccount,RecFromCashDep,ClassCode) " +
                    "VALUES('{0}','E',1,'{1}',{2},{3},12,1,'Reducing Balance','{4:MMMM}','In-Service',{2},'{5}','{6:yyyy-MM-dd}','{4:yyyy-MM-dd}','{7}','Y','BOSA')", loan[0], loan[1], loan[3], loan[4], issued, YearDB, issued.AddMonths(1 - (int)loan[5] / 5), loan[6]));
                dal.ExecuteQuery(string.Format("INSERT INTO " + YearDB + ".MEM_STATEMENT{0:MM}(Employer_Code,Payroll_No,Reference_Code,Document_Number,Document_Date,ActivityRef,Reference_Name,Period,Trans_Date,Loan_Dr) VALUES('E7','{1}','{2}','LN{2}','{0:yyyy-MM-dd}','LN','Loan issued','{0:MM}','{0:yyyy-MM-dd}',{3})", issued, loan[2], loan[0], loan[3]));
            }
            dal.ExecuteQuery("INSERT INTO Main.LoanPostDeductions(LoanCode,ChargeCode,ChargeName,RateType,ChargeAmt,SysCode) VALUES('BIZ','PF','Processing Fee','R',1,'" + ledger.GetAccountSysCode("310-00032", "BOSA") + "')");
            // mail is only queued here (EMailOut); the site's start points it at its SMTP server
            dal.ExecuteQuery("INSERT INTO Main.SMTPSettings(SMTPServer,SMTPPort,SenderEmail,DisplayName) SELECT '127.0.0.1',2525,'sacco@lantabex.test','LantaBex SACCO' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM Main.SMTPSettings)");
            dal.ExecuteQuery("DELETE FROM Main.LoanPolicyParameters WHERE Parameter IN ('MAXimum Number of times to guarantee','MINimum number of guarantors')");
            dal.ExecuteQuery("INSERT INTO Main.LoanPolicyParameters(Parameter,ParamCode,ParamValue) VALUES('MAXimum Number of times to guarantee',21,'3'),('MINimum number of guarantors',22,'1')");
            bookMade = true;
            return dal;
        }

        private static LoansManager Loans(DAL dal)
        {
            GlobalVariables.Init(dal);
            return new LoansManager(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime(), GlobalVariables.ListOfAllFinancialPeriods, null);
        }

        private static SaccoMember Member(DAL dal, string memberNo)
        {
            return new SaccoMember().GetRecords(dal, memberNo).Single();
        }

        private static string Apply(LoansManager loans, DAL dal, string memberNo, decimal amount, string guarantor, decimal cover, string witness)
        {
            return loans.SaveMemberLoanApplication(Member(dal, memberNo), "BIZ", amount, 12,
                guarantor == null ? null : new List<AppraisalGuarantors> { new AppraisalGuarantors { GuarantorMemberNumber = guarantor, SharesToCommit = cover } },
                witness == null ? null : new List<string> { witness }, null, null, "to my current account", "stock for the shop", null, "FOSA", null, "240-00011", "BOSA", null, null, null);
        }

        private static int Sms(DAL dal, string phoneNo, string text)
        {
            return Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(*) FROM SMS.SMSOUTNEW WHERE msisdn='" + phoneNo + "' AND sms_detail LIKE '%" + text + "%'"));
        }

        [Fact]
        public void MemberApplication_IsGuaranteedWitnessedAndSubmitted()
        {
            using (DAL dal = OpenWithLoanBook())
            {
                LoansManager loans = Loans(dal);
                int requests = Sms(dal, "0711711711", "guarantorship request");
                string no = Apply(loans, dal, "M710", 60000, "M711", 20000, "M712");

                MemberLoanApplication application = new MemberLoanApplication().GetRecords(dal, YearDB, no).Single();
                Assert.Equal(("Pending", 60000m, "240-00011"), (application.ProcessStatus, application.RequestedAmount, application.FOSAAccount));
                Assert.Equal(requests + 1, Sms(dal, "0711711711", "guarantorship request"));

                Assert.True(loans.AddGuarantorToMemberLoanApplication(YearDB, no, Member(dal, "M713"), 5000));
                Assert.Equal("Guarantor already exists for this loan application", Assert.Throws<LantaBexException>(() => loans.AddGuarantorToMemberLoanApplication(YearDB, no, Member(dal, "M713"), 5000)).Message);
                Assert.Equal("You cannot add yourself to your own loan as a guarantor", Assert.Throws<LantaBexException>(() => loans.AddGuarantorToMemberLoanApplication(YearDB, no, Member(dal, "M710"), 5000)).Message);
                Assert.True(loans.RemoveGuarantorFromMemberLoanApplication(YearDB, no, Member(dal, "M713")));
                Assert.True(loans.AddWitnessToMemberLoanApplication(YearDB, no, "M713"));
                Assert.True(loans.RemoveWitnessFromMemberLoanApplication(YearDB, no, "M713"));
                Assert.Equal("Submission Failed. There are 1 guarantor(s) yet to respond to your request. Delete their requests and try again", Assert.Throws<LantaBexException>(() => loans.SubmitMemberLoanApplication(YearDB, no)).Message);

                dal.BeginTrans();
                loans.ProcessMemberLoanApplicationGuarantorResponse(YearDB, no, "Accepted", "20000", "M711", "glad to");
                loans.ProcessMemberLoanApplicationWitnessResponse(YearDB, no, "Accepted", "M712", "I know her");
                dal.CommitTrans();
                loans.SubmitMemberLoanApplication(YearDB, no);

                MemberLoanApplicationDetails details = loans.GetMemberLoanApplicationDetails(YearDB, no);
                Assert.Equal("Submitted", details.memberLoanApplication.ProcessStatus);
                Assert.Equal(("M711", "Accepted", 20000m), (details.memberLoanApplicationGuarantor.Single().GuarantorMemberNo, details.memberLoanApplicationGuarantor.Single().GuarantorResponse, details.memberLoanApplicationGuarantor.Single().AcceptedAmount));
                Assert.Equal("Cannot Cancel this loan. Loan Application Status is Submitted", Assert.Throws<LantaBexException>(() => loans.CancelMemberLoanApplication(no, false)).Message);
                Assert.Equal("A similar unprocessed loan application exists", Assert.Throws<LantaBexException>(() => Apply(loans, dal, "M710", 10000, null, 0, null)).Message);
            }
        }

        [Fact]
        public void MemberApplication_RefusesWhatTheRulesForbid_AndCanBeCancelled()
        {
            using (DAL dal = OpenWithLoanBook())
            {
                LoansManager loans = Loans(dal);
                Func<Action, string> refused = apply =>
                {
                    dal.BeginTrans();
                    try { return Assert.Throws<LantaBexException>(apply).Message; }
                    finally { dal.RollBackTrans(); }
                };
                Assert.Equal("Requested Amount must not exceed 500000", refused(() => Apply(loans, dal, "M712", 600000, "M711", 1000, null)));
                Assert.Equal("Invalid Guarator records. No member exists with member number M799", refused(() => Apply(loans, dal, "M712", 6000, "M799", 1000, null)));
                Assert.Equal("Member cannot be part of the guarantors", refused(() => Apply(loans, dal, "M712", 6000, "M712", 1000, null)));
                Assert.Equal("Guarantor Member No M711 cannot be a witness to the loan application", refused(() => Apply(loans, dal, "M712", 6000, "M711", 1000, "M711")));
                Assert.Equal("Invalid Guarator records. No member exists with member number M799", Assert.Throws<LantaBexException>(() => Apply(loans, dal, "M712", 6000, "M799", 1000, null)).Message);
                Assert.Empty(new MemberLoanApplication().GetRecords(dal, YearDB, null, "M712", null, null, null, null, null, "BIZ"));

                string no = Apply(loans, dal, "M712", 6000, null, 0, null);
                Assert.True(loans.CancelMemberLoanApplication(no, false));
                Assert.Equal("UserCancelled", new MemberLoanApplication().GetRecords(dal, YearDB, no).Single().ProcessStatus);
                Assert.Equal("Loan Is Already Cancelled", Assert.Throws<LantaBexException>(() => loans.CancelMemberLoanApplication(no, false)).Message);
            }
        }

        private static List<AppraisalEarnings> Payslip(decimal basicPay, decimal deductions, out List<AppraisalDeductions> deducted)
        {
            deducted = new List<AppraisalDeductions> { new AppraisalDeductions { DeductionCode = "D1", DeductionName = "Statutory", DeductionAmount = deductions } };
            return new List<AppraisalEarnings> { new AppraisalEarnings { EarningCode = "0001", EarningName = "Basic Pay", EarningAmount = basicPay } };
        }

        private static List<AppraisalGuarantors> Guarantee(params object[] memberAndAmount)
        {
            List<AppraisalGuarantors> guarantors = new List<AppraisalGuarantors>();
            for (int i = 0; i < memberAndAmount.Length; i += 2)
            {
                guarantors.Add(new AppraisalGuarantors { GuarantorMemberNumber = (string)memberAndAmount[i], SharesToCommit = Convert.ToDecimal(memberAndAmount[i + 1]) });
            }
            return guarantors;
        }

        /// <summary>
        /// A loan appraised by "appraiser" on a 40,000 basic pay with 10,000 deducted, saved and approved by "approver".
        /// </summary>
        private static string ApprovedLoan(DAL dal, LoansManager loans, string memberNo, string creditAccount, decimal amount, int months, string applicationNo = null)
        {
            LoanTypes business = new LoanTypes().GetRecords(dal, "BIZ").Single();
            List<AppraisalDeductions> deductions;
            List<AppraisalEarnings> earnings = Payslip(40000, 10000, out deductions);
            List<AppraisalGuarantors> guarantors = Guarantee("M711", amount);
            AppraisalReport report = loans.AppraiseLoan(Member(dal, memberNo), business, earnings, deductions, guarantors, new List<AutoLnDistribution>(), amount, creditAccount, months, "001");
            dal.BeginTrans();
            string serial = loans.SaveLoanAppraisal(Member(dal, memberNo), business, earnings, deductions, guarantors, new List<AutoLnDistribution>(), amount, creditAccount, months, report,
                "appraiser", "stock", dal.GetServerDateTime().DateInUserFormat, null, null, applicationNo, "001", null, false);
            dal.CommitTrans();
            dal.BeginTrans();
            loans.ApproveLoan(serial, memberNo, YearDB, amount, months, "approver", "");
            dal.CommitTrans();
            return serial;
        }

        [Fact]
        public void Appraisal_QualifiesTheLoanOnSalaryAndGuarantees()
        {
            using (DAL dal = OpenWithLoanBook())
            {
                LoansManager loans = Loans(dal);
                LoanTypes business = new LoanTypes().GetRecords(dal, "BIZ").Single();
                List<AppraisalDeductions> deductions;
                List<AppraisalEarnings> earnings = Payslip(40000, 10000, out deductions);
                Func<decimal, List<AppraisalGuarantors>, AppraisalReport> appraise = (amount, guarantors) =>
                    loans.AppraiseLoan(Member(dal, "M714"), business, earnings, deductions, guarantors, new List<AutoLnDistribution>(), amount, "240-00012", 10, "001");

                // half of 40,000 less 10,000 deducted leaves 10,000 a month: at 1% over 10 months that repays 94,713 (by hand: 10,000 x (1 - 1.01^-10) / 0.01)
                AppraisalReport full = appraise(50000, Guarantee("M711", 30000, "M712", 30000));
                Assert.Equal((50000m, 94713m, 60000m, 5000m, ""), (full.RecommendedAmount, full.SalaryEligibiliy, full.GrantsEligibiliy, full.InstallmentAmount, full.Reasons));
                DateTime start = DateTime.Now.AddMonths(1);
                Assert.Equal((start.ToString("MM"), start.Year), (full.StartPeriod, full.StartYear));

                AppraisalReport cut = appraise(120000, Guarantee("M711", 30000, "M712", 30000));
                Assert.Equal(60000m, cut.RecommendedAmount);
                Assert.Equal(",Salary Eligibility (2/3) rule,Guarantors Eligibility = 60000", cut.Reasons);
                Assert.Equal(",Maximum Loan Amount is 500000,Salary Eligibility (2/3) rule,Guarantors Eligibility = 0", appraise(600000, new List<AppraisalGuarantors>()).Reasons);
            }
        }

        [Fact]
        public void ApprovalChain_TakesAnApplicationFromTheManagerToAnApprovedLoan()
        {
            using (DAL dal = OpenWithLoanBook())
            {
                LoansManager loans = Loans(dal);
                SaccoMember simon = Member(dal, "M713");
                ExternalUser hr = new ExternalUser().GetRecords(dal, "HR01").Single();
                string no = loans.SaveMemberLoanApplication(Member(dal, "M714"), "BIZ", 50000, 10, Guarantee("M711", 30000, "M712", 30000), null, null, null, "", "stock", "HR01", "FOSA", null, "240-00012", "BOSA", null, null, null);

                Assert.Contains(loans.GetManagerLoanRequests(YearDB, simon, "Pending"), a => a.LoanRefNo == no);
                Assert.Contains(loans.GetExternalUserLoanRequests(YearDB, hr, null, null), a => a.LoanRefNo == no);
                Assert.DoesNotContain(loans.GetExternalUserLoanRequests(YearDB, hr, "Submitted", null), a => a.LoanRefNo == no);
                // only the external user the member named may answer for the manager
                dal.ExecuteQuery("INSERT IGNORE INTO Main.ExternalUsers(UserID,FullNames,BranchCode,UserType) VALUES('HR02','Hassan Omar','001','HR')");
                Assert.Equal("Invalid External User Details", Assert.Throws<LantaBexException>(() => loans.ProcessManagerApprovalResponse(YearDB, no, "Rejected", null, new ExternalUser().GetRecords(dal, "HR02").Single(), "")).Message);
                // a guarantor who has not answered yet has no response time; the loan's own amount stands beside the guarantor's
                Assert.All(new MemberLoanApplicationGuarantor().GetRecords(dal, YearDB, no), g => Assert.Equal((50000m, 30000m, ""), (g.LoanRequestedAmount, g.RequestedAmount, g.ResponseTimeStamp)));
                Assert.Equal("Invalid Manager Details", Assert.Throws<LantaBexException>(() => loans.ProcessManagerApprovalResponse(YearDB, no, "Accepted", Member(dal, "M712"), null, "")).Message);
                loans.ProcessManagerApprovalResponse(YearDB, no, "Accepted", simon, null, "within budget");
                Assert.Equal("Invalid Loan Status", Assert.Throws<LantaBexException>(() => loans.ProcessManagerApprovalResponse(YearDB, no, "Rejected", simon, null, "")).Message);
                dal.BeginTrans();
                loans.ProcessMemberLoanApplicationGuarantorResponse(YearDB, no, "Accepted", "30000", "M711", "");
                loans.ProcessMemberLoanApplicationGuarantorResponse(YearDB, no, "Accepted", "30000", "M712", "");
                dal.CommitTrans();

                dal.ExecuteQuery("REPLACE INTO Main.TransStatus(ClassCode,Active) VALUES('HRB4PT','YES')");
                try
                {
                    LoanTypes business = new LoanTypes().GetRecords(dal, "BIZ").Single();
                    List<AppraisalDeductions> deductions;
                    List<AppraisalEarnings> earnings = Payslip(40000, 10000, out deductions);
                    List<AppraisalGuarantors> guarantors = Guarantee("M711", 30000, "M712", 30000);
                    AppraisalReport report = loans.AppraiseLoan(Member(dal, "M714"), business, earnings, deductions, guarantors, new List<AutoLnDistribution>(), 50000, "240-00012", 10, "001");
                    dal.BeginTrans();
                    string serial = loans.SaveLoanAppraisal(Member(dal, "M714"), business, earnings, deductions, guarantors, new List<AutoLnDistribution>(), 50000, "240-00012", 10, report,
                        "appraiser", "stock", dal.GetServerDateTime().DateInUserFormat, null, null, no, "001", null, false);
                    dal.CommitTrans();
                    Assert.Matches("^B:[0-9]{6}:" + GlobalVariables.saccoSetting.LatestPeriodCode + ":" + DateTime.Now.Year + "$", serial);
                    Assert.Equal("Appraised", new MemberLoanApplication().GetRecords(dal, YearDB, no).Single().ProcessStatus);
                    Assert.Equal(60000m, new CommittedMembersShares().GetRecords(dal, serial, null).Sum(c => c.AmountCommitted));

                    // a refused approval keeps the record of an earlier rejection
                    new RejectedLoans { LoanSerialNumber = serial, DateOfRejection = dal.GetServerDateTime().DateInMySQLFormat, ReasonStatement = "short of guarantors" }.SaveAsNew(dal, YearDB);
                    Assert.Equal("Invalid Approved Amount", Assert.Throws<LantaBexException>(() => loans.ApproveLoan(serial, "M714", YearDB, 0, 10, "approver", "")).Message);
                    Assert.Single(new RejectedLoans().GetRecords(dal, YearDB, serial));
                    Func<Action, string> refused = approve => { dal.BeginTrans(); try { return Assert.Throws<LantaBexException>(approve).Message; } finally { dal.RollBackTrans(); } };
                    Assert.Equal("HR Approval is required before loan can be approved", refused(() => loans.ApproveLoan(serial, "M714", YearDB, 50000, 10, "approver", "")));
                    Assert.Equal(50000m, loans.HRApproveAbility(serial, "M714", YearDB, 6000, 10, null, "HR01", "Approved", "can pay"));
                    Assert.Equal("You cannot appraise and approve the same loan", refused(() => loans.ApproveLoan(serial, "M714", YearDB, 50000, 10, "appraiser", "")));
                    Assert.Equal("Cannot approve more than requested", refused(() => loans.ApproveLoan(serial, "M714", YearDB, 60000, 10, "approver", "")));
                    Assert.Equal("HR Approval max allowable repay is 6000", refused(() => loans.ApproveLoan(serial, "M714", YearDB, 50000, 5, "approver", "")));

                    dal.BeginTrans();
                    Assert.True(loans.ApproveLoan(serial, "M714", YearDB, 50000, 10, "approver", ""));
                    dal.CommitTrans();
                    Assert.Empty(new RejectedLoans().GetRecords(dal, YearDB, serial));
                    LoanDetails approved = loans.GetLoanDetails(YearDB, serial);
                    Assert.Equal(("Approved", 50000m, 10), (approved.mLoanAppraisals.LoanStatus, Convert.ToDecimal(approved.mApprovedLoans.ApprovedAmount), approved.mApprovedLoans.RepaymentPeriod));
                    Assert.True(loans.ApproveLoanDisbursment(YearDB, serial, hr, "Approved", "disburse"));
                    Assert.Equal("Approved", loans.GetLoanDetails(YearDB, serial).mLoanCommitteeApproval.Single().CommitteeResponse);

                    // the application's fixed deposit security is edited where it lives, in the year's database
                    new MemberLoanApplicationFXDSecurity { LoanRefNo = no, FXDType = "F", FXDAccountNo = "240-00012", ClassCode = "BOSA", AmountToUse = 1000 }.SaveAsNew(dal, YearDB);
                    MemberLoanApplicationFXDSecurity security = new MemberLoanApplicationFXDSecurity().GetRecords(dal, YearDB, no).Single();
                    security.AmountToUse = 1500;
                    Assert.Equal(1, security.SaveAsEdit(dal, YearDB, no));
                    Assert.Equal(1500m, new MemberLoanApplicationFXDSecurity().GetRecords(dal, YearDB, no).Single().AmountToUse);
                }
                finally
                {
                    dal.ExecuteQuery("DELETE FROM Main.TransStatus WHERE ClassCode='HRB4PT'");
                }
            }
        }

        [Fact]
        public void PostLoan_PaysTheNetIntoTheMembersAccountAndAmortizesTheInstalment()
        {
            using (DAL dal = OpenWithLoanBook())
            {
                LoansManager loans = Loans(dal);
                Accounting ledger = AccountingTests.Ledger(dal);
                string serial = ApprovedLoan(dal, loans, "M715", "240-00013", 50000, 10);
                decimal current = ledger.GetAccountBalance("240-00013"), book = ledger.GetAccountBalance("160-00001"), fees = ledger.GetAccountBalance("310-00032"), excise = ledger.GetAccountBalance("230-00001");

                dal.BeginTrans();
                Assert.Equal("You cannot approve and post the same loan", Assert.Throws<LantaBexException>(() => loans.PostLoan(serial, "M715", YearDB, "approver", "001")).Message);
                dal.RollBackTrans();
                dal.BeginTrans();
                loans.PostLoan(serial, "M715", YearDB, "poster", "001");
                dal.CommitTrans();

                // the 50,000 is paid out whole; the 1% processing fee (500) and 20% duty on it (100) are added to the loan
                Assert.Equal(current + 50000, ledger.GetAccountBalance("240-00013"));
                Assert.Equal(book + 50600, ledger.GetAccountBalance("160-00001"));
                Assert.Equal((fees + 500, excise + 100), (ledger.GetAccountBalance("310-00032"), ledger.GetAccountBalance("230-00001")));
                Assert.Equal(50600m, Convert.ToDecimal(dal.GetTableCellValue("SELECT SUM(Loan_Dr) FROM " + YearDB + ".MEM_STATEMENT" + GlobalVariables.saccoSetting.LatestPeriodCode + " WHERE Reference_Code='" + serial + "'")));

                // 50,600 at 1% a month over 10 months: 50,600 x 0.01 / (1 - 1.01^-10) = 5,342.45 by hand
                LoansInService inService = new LoansInService().GetRecords(dal, serial).Single();
                Assert.Equal((50600m, 5342.45m, "240-00013"), (inService.LoanAmount, inService.InstallmentAmount, inService.CrAccount));
                Assert.Equal("In-Service", loans.GetLoanDetails(YearDB, serial).mLoanAppraisals.LoanStatus);
                Assert.Contains(new MemberLoan().GetAllLoans(dal, GlobalVariables.saccoSetting, dal.GetServerDateTime(), Member(dal, "M715"), YearDB, GlobalVariables.saccoSetting.LatestPeriodCode, null), l => l.LoanSerialNumber == serial && Convert.ToDecimal(l.LoanBalance) == 50600);
                Assert.Contains(loans.GetLoansGuaranteedByMe(Member(dal, "M711")), g => g.LoanSerialNumber == serial && g.LoaneeMemberNo == "M715");
                Assert.Contains(loans.GetLoansGuaranteedToMe(Member(dal, "M715")), g => g.GuarantorMemberNo == "M711" && g.CommittedAmount == 50000);
                Assert.True(loans.GetNumberOfTimesGuaranteed("M711") >= 1);

                long days;
                Assert.Equal(0m, loans.GetLoanArrearsAmount(dal, serial, out days, true));
                Assert.Equal(5342.45m, loans.GetLoanRepayAmountEx(serial, dal.GetServerDateTime().DateInUserFormat, 0));
            }
        }

        [Fact]
        public void RepaymentSchedule_RepaysThePrincipalWithTheLoanTypesInterest()
        {
            using (DAL dal = OpenWithLoanBook())
            {
                LoansManager loans = Loans(dal);
                decimal instalment = loans.GetAmortizedLoanMonthlyRepayment(50000, 1, 10);
                Assert.Equal(5279.10m, Math.Round(instalment, 2));
                Assert.Equal(50000m, Math.Round(loans.GetAmortizedLoanPrincipal(instalment, 1, 10), 2));
                Assert.Equal((493.34m, 507.69m), (Math.Round(loans.GetAmortizedLoanMonthlyRepaymentPPZalledor(12000, 6, 12), 2), Math.Round(loans.GetAmortizedLoanMonthlyRepaymentPPZalledor(12000, 10, 12, true), 2)));

                string start = "01/01/" + (DateTime.Now.Year + 1);
                List<LoanRepaymentScheduleModel> amortized = loans.GetLoanRepaymentSchedule(start, "dd/MM/yyyy", 50000, 1, 5279.10m, true, true);
                Assert.Equal(10, amortized.Count);
                Assert.Equal((500m, 4779.10m, 45220.90m, "Jan-" + (DateTime.Now.Year + 1)), (amortized[0].Interest, amortized[0].InstallmentAmount, amortized[0].LoanBalanceAfter, amortized[0].PeriodName));
                Assert.Equal((452m, 4827.10m), (amortized[1].Interest, amortized[1].InstallmentAmount));
                Assert.Equal(50000m, amortized.Sum(r => r.InstallmentAmount));
                Assert.Equal(0m, amortized.Last().LoanBalanceAfter);

                List<LoanRepaymentScheduleModel> flat = loans.GetLoanRepaymentSchedule(start, "dd/MM/yyyy", 12000, 2, 1000, false, false);
                Assert.Equal(12, flat.Count);
                Assert.All(flat, r => Assert.Equal((240m, 1240m), (r.Interest, r.AmountToPay)));
                Assert.Equal("Invalid Interest Rate", Assert.Throws<LantaBexException>(() => loans.GetLoanRepaymentSchedule(start, "dd/MM/yyyy", 12000, 0, 1000, false, false)).Message);
                Assert.Equal("Invalid Loan Schedule. No Loan repayment Amount. Check Interest Rate!", Assert.Throws<LantaBexException>(() => loans.GetLoanRepaymentSchedule(start, "dd/MM/yyyy", 50000, 1, 400, true, true)).Message);

                LoanPostDeductions fee = new LoanPostDeductions().GetRecords(dal, null, "BIZ").Single();
                LoanTypes business = new LoanTypes().GetRecords(dal, "BIZ").Single();
                ExciseDutySettings duty = new ExciseDutySettings().GetRecords(dal).Single();
                Assert.Equal(600m, loans.GetLoanPostDeductionAmount(fee, 50000, 10, business, duty, 0, false, false));
                Assert.Equal(0m, loans.GetLoanPostDeductionAmount(fee, 50000, 10, business, duty, 0, true, true));
                Assert.Equal(DateTime.Now.AddMonths(1).ToString("dd/MM/yyyy"), loans.ProcessLoanStartDate("BIZ").FullDateInUser);
            }
        }

        [Fact]
        public void RecoverLoansFromCredit_TakesTheInterestThenTheInstalmentFromTheDeposit()
        {
            using (DAL dal = OpenWithLoanBook())
            {
                LoansManager loans = Loans(dal);
                Accounting ledger = AccountingTests.Ledger(dal);
                ServerDateTime now = dal.GetServerDateTime();
                string period = GlobalVariables.saccoSetting.LatestPeriodCode, sysCode = ledger.GetAccountSysCode("240-00015", "BOSA");
                dal.BeginTrans();
                ledger.PostTransaction(YearDB, period, GlobalVariables.saccoSetting.LatestPeriodName, "110-00001", ledger.GetAccountSysCode("110-00001", "BOSA"), "240-00015", sysCode,
                    "Deposit", "RD" + Guid.NewGuid().ToString("N").Substring(0, 6), 3000, "tester", null, null, "cash deposit", null, null, null, null, null, "001");
                dal.CommitTrans();
                decimal account = ledger.GetAccountBalance("240-00015"), book = ledger.GetAccountBalance("160-00002"), interest = ledger.GetAccountBalance("310-00031");

                dal.BeginTrans();
                Assert.Equal("Unknown Credit Type when recovering Loan", Assert.Throws<LantaBexException>(() => loans.RecoverLoansFromCredit("240-00015", sysCode, "E7", "P717", now.DateInUserFormat, now, "Bonus", YearDB, period, GlobalVariables.saccoSetting.LatestPeriodName, "clerk", "001")).Message);
                loans.RecoverLoansFromCredit("240-00015", sysCode, "E7", "P717", now.DateInUserFormat, now, "Deposit", YearDB, period, GlobalVariables.saccoSetting.LatestPeriodName, "clerk", "001");
                dal.CommitTrans();

                // 1% of the 6,000 balance as interest, then the 500 instalment
                Assert.Equal(account - 560, ledger.GetAccountBalance("240-00015"));
                Assert.Equal((book - 500, interest + 60), (ledger.GetAccountBalance("160-00002"), ledger.GetAccountBalance("310-00031")));
                Assert.Equal((60m, 500m), (Convert.ToDecimal(dal.GetTableCellValue("SELECT SUM(Interest_Cr) FROM " + YearDB + ".MEM_STATEMENT" + period + " WHERE Reference_Code='E0002'")),
                    Convert.ToDecimal(dal.GetTableCellValue("SELECT SUM(Loan_Cr) FROM " + YearDB + ".MEM_STATEMENT" + period + " WHERE Reference_Code='E0002'"))));

                // the automatic recovery of non-amortized loans refuses to run until the month's interest is charged, and posts nothing
                loans.AutoRecoverLoansNonAmortized();
                Assert.Equal(account - 560, ledger.GetAccountBalance("240-00015"));
                Assert.Contains(System.IO.Directory.GetFiles(dal.DBErrorLogFile, "*.log"), log => System.IO.File.ReadAllText(log).Contains("AUTO REC LOAN ERROR FOR Ensure Charge Interest is Called First"));

                // the loan read back (its dates as dd/MM/yyyy) and saved keeps its dates
                string dates = "SELECT CONCAT_WS(' ',StartDate,IssueDate) FROM Main.LoansInService WHERE LoanSerialNumber='E0002'", before = dal.GetTableCellValue(dates);
                new LoansInService().GetRecords(dal, "E0002").Single().SaveAsEdit(dal, "E0002");
                Assert.Equal(before, dal.GetTableCellValue(dates));
            }
        }

        [Fact]
        public void LoansInArrears_AreClassifiedAndTheirBorrowersWarned()
        {
            using (DAL dal = OpenWithLoanBook())
            {
                LoansManager loans = Loans(dal);
                string period = GlobalVariables.saccoSetting.LatestPeriodCode;
                Assert.Equal(("PERFORMING", "SUBSTANDARD", "BAD"), (loans.GetSasraLoanClassification(10), loans.GetSasraLoanClassification(120), loans.GetSasraLoanClassification(400)));

                // five instalments of 1,000 have fallen due since Ruth's loan started and none was paid
                long days;
                Assert.Equal(5000m, loans.GetLoanArrearsAmount(dal, "E0001", out days, false));
                Assert.Equal(150, days);

                List<FinancialYear> years = new FinancialYear().GetFinancialYears(dal, Utils.MODULE_BOSA, "", "", "");
                DataRow ruth = loans.GetAllLoansSASRAClassifications(YearDB, period, "auditor", years, "", "", "EM", false, true).Rows.Cast<DataRow>().Single(r => r["LoanSerialNumber"].ToString() == "E0001");
                Assert.Equal("SUBSTANDARD LOANS", ruth["SasraClassification"]);
                Assert.Equal(5000m, Convert.ToDecimal(ruth["DefaultedLoanAmount"]));
                Assert.Equal(3000m, Convert.ToDecimal(ruth["SasraProvisionAmount"]));

                string mobileReason;
                Assert.Equal(0m, loans.GetMobileLoanLimit(new LoanTypes().GetRecords(dal, "EM").Single(), Member(dal, "M716"), new MemberAccount(GlobalVariables.saccoSetting).GetRecords(dal, "240-00014").Single(), out mobileReason));
                Assert.Equal("Loan is not a mobile loan", mobileReason);

                // the defaulter's warning goes out once: the daily job sends it in the daytime only, the classification itself when asked to
                Func<int> warnings = () => Convert.ToInt32(dal.GetTableCellValue("SELECT COUNT(*) FROM mbanking.msg_log WHERE receiver='0711716716' AND msg LIKE '%E0001 is in default. Please Pay Ksh 5,000%'"));
                int before = warnings();
                bool daytime = dal.GetTableCellValue("SELECT CURRENT_TIME()>='06:00:00' AND CURRENT_TIME()<= '19:00:00'") == "1";
                dal.ExecuteQuery("REPLACE INTO Main.OtherParams(ParamName,StrValue) VALUES('SMSEngineVersion','V3'),('SMS_SENDER_ID','LANTABEX'),('SMS_PRODUCT_ID','1')");
                try
                {
                    loans.AutoSendDefaultersSMS();
                    Assert.Equal(before + (daytime ? 1 : 0), warnings());
                    for (int run = 0; run < 2; run++)
                    {
                        loans.GetAllLoansSASRAClassifications(YearDB, period, "auditor", years, "", "", "", true, true);
                    }
                    Assert.Equal(before + 1, warnings());
                }
                finally
                {
                    // other tests read the default SMS engine's queue
                    dal.ExecuteQuery("UPDATE Main.OtherParams SET StrValue='V1' WHERE ParamName='SMSEngineVersion'");
                }
                Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), dal.GetTableCellValue("SELECT CAST(LastDefaultedNotificationDate AS CHAR) FROM Main.LoansInService WHERE LoanSerialNumber='E0001'"));
            }
        }
    }
}
