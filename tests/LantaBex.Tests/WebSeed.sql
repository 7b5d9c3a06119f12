-- Who the web tests sign in as, on the started site's database: a member with a web password (memberpass), staff
-- users that may only sign in (webteller, with an e-mail address through that member; webclerk, clerkpass), payroll
-- users (payclerk and the disabled payoff, paypass; payclerk is also a staff user, staffpass); the start set the mail
-- settings.
SET FOREIGN_KEY_CHECKS=0;
DELETE FROM Main.WebLoginOTP WHERE EmployerCode='E5';
DELETE FROM Main.UManUsers WHERE UserName IN ('webteller','webclerk','payclerk');
DELETE FROM Main.MembersMasterFile WHERE MemberNo='M500';
DELETE FROM Payroll.UManUsers WHERE UserName IN ('payclerk','payoff');
SET FOREIGN_KEY_CHECKS=1;
INSERT IGNORE INTO Main.Employer(EmployerCode,EmployerName) VALUES('E5','Ministry Of Health');
INSERT INTO Main.MembersMasterFile(MemberNo,EmployerCode,PayrollNo,Surname,OtherNames,IDNumber,BranchCode,PhoneNo,EMailAddress,WebPassword,WebPasswordChangeRequiered) VALUES
 ('M500','E5','P500','Wanjiru','Mary','55500500','001','0722500500','mary@lantabex.test',MD5('memberpass'),'N');
INSERT INTO Main.UManUsers(ModuleName,UserName,UserFullNames,UserPassword,UserStatus,BranchCode,MemberNo,DateModified) VALUES
 ('BOSA','webteller','Mary Wanjiru',MD5('tellerpass'),'true','001','M500',CURRENT_DATE),
 ('BOSA','webclerk','Web Clerk',MD5('clerkpass'),'true','001',NULL,CURRENT_DATE),
 ('BOSA','payclerk','Pay Clerk',MD5('staffpass'),'true','001',NULL,CURRENT_DATE);
INSERT INTO Payroll.UManUsers(UserName,UserPassword,UserStatus) VALUES('payclerk',MD5('paypass'),'true'),('payoff',MD5('paypass'),'false');
-- The Bank area's rows (with ReportsSeed.sql): root as a teller, and a salary batch captured by clerk1 for root to post,
-- its control account, processing fee, excise duty and the standing order accounts a salary posting runs through.
SET FOREIGN_KEY_CHECKS=0;
DELETE FROM Main.Cashiers WHERE UserName='root';
DELETE FROM Main.TreasuryAccounts WHERE TreasuryAcc='TR01';
DELETE FROM Main.ControlAccountsConfiguration WHERE Activity='Salary';
DELETE FROM Main.ExciseDutySettings WHERE ExciseDutyAccount='EXCISE';
DELETE FROM Main.AccountsInterface WHERE UserCode='STOCOMM';
DELETE FROM Main.MiscCharges WHERE ClassCode='BOSA';
DELETE FROM Main.AccountsList WHERE sysCode IN ('2-03-001','4-02-001','1-02-001','2-04-001','4-03-001','4-04-001');
DELETE FROM {YEARDB}.OtherCreditAdviceControl WHERE BatchNo='B1';
DELETE FROM {YEARDB}.OtherCreditAdvice01 WHERE BatchNo='B1';
DELETE FROM Main.UManPrivileges WHERE GroupName='WEBTELLERS';
SET FOREIGN_KEY_CHECKS=1;
INSERT INTO Main.AccountsList (sysCode,AccountName,UserCode,ClassCode,LastTrxDate,LastTrxTime,Active,Transacting) VALUES
 ('2-03-001','Salaries Control','SALCTRL','BOSA','{YEAR}-01-01','00:00:00','YES','YES'),
 ('4-02-001','Salary Processing Fees','SALFEE','BOSA','{YEAR}-01-01','00:00:00','YES','YES'),
 ('1-02-001','Excise Duty','EXCISE','BOSA','{YEAR}-01-01','00:00:00','YES','YES'),
 ('2-04-001','Treasury','TR01','BOSA','{YEAR}-01-01','00:00:00','YES','YES'),
 ('4-03-001','Standing Order Commission','STOCOMM','BOSA','{YEAR}-01-01','00:00:00','YES','YES'),
 ('4-04-001','Standing Order Penalties','STOPEN','BOSA','{YEAR}-01-01','00:00:00','YES','YES');
INSERT INTO Main.AccountsInterface(InterfaceName,ModuleName,UserCode,SysCode) VALUES('Standing Order Commission Account','BOSA','STOCOMM','4-03-001');
INSERT INTO Main.MiscCharges(ClassCode,SOPenaltyAccNo,SOPenalty) VALUES('BOSA','STOPEN',0);
INSERT INTO Main.TreasuryAccounts(ClassCode,TreasuryAcc,BranchCode) VALUES('BOSA','TR01','001');
INSERT INTO Main.Cashiers(UserName,ModuleName,AccountCode,TreasuryAccount) VALUES('root','BOSA','CB01','TR01');
INSERT INTO Main.ControlAccountsConfiguration(Activity,ProcessingFeeAmount,ProcessingFeeAccount,ControlAccount,ModuleName) VALUES('Salary',50,'SALFEE','SALCTRL','BOSA');
INSERT INTO Main.ExciseDutySettings(ExciseDutyAccount,ClassCode,ExciseDutyRate) VALUES('EXCISE','BOSA',20);
INSERT INTO {YEARDB}.OtherCreditAdviceControl(BatchNo,Period,BatchDate,ChqNo,PaymentType,BranchCode) VALUES('B1','01','{YEAR}-01-28','CHQ77','Salary','001');
INSERT INTO {YEARDB}.OtherCreditAdvice01(TransNo,BatchNo,Period,EmployerCode,PayrollNo,AccountNo,Amount,PaymentType,Posted,CaptureUser,CaptureDate) VALUES
 (1,'B1','01','E1','P900','FA900',30000,'Salary','N','clerk1','{YEAR}-01-28');
INSERT INTO Main.UManPrivileges(GroupName,ModuleName,Privilege) VALUES('WEBTELLERS','BOSA','Login To Web System');
UPDATE Main.UManUsers SET UserGroup='WEBTELLERS' WHERE UserName IN ('webteller','webclerk');
-- The members portal's rows: Jane (M900, janepass) signs in; Peter (M901) asks her to guarantee and witness his loan
-- application WEB1; Jane's own application WEB2 carries her payslip; Jane is a manager; a loan may take half of a salary.
UPDATE Main.MembersMasterFile SET WebPassword=MD5('janepass'),WebPasswordChangeRequiered='N' WHERE MemberNo='M900';
SET FOREIGN_KEY_CHECKS=0;
DELETE FROM {YEARDB}.MemberLoanApplicationGuarantor WHERE LoanRefNo='WEB1';
DELETE FROM {YEARDB}.MemberLoanApplicationWitnesses WHERE LoanRefNo='WEB1';
DELETE FROM {YEARDB}.MemberLoanApplication WHERE LoanRefNo IN ('WEB1','WEB2');
DELETE FROM MOLA{YEAR}.MemberLoanApplicationDocs WHERE LoanRefNo='WEB2';
DELETE FROM Main.DirectorsAndStaff WHERE MemberNo='M900';
DELETE FROM Main.LoanPolicyParameters WHERE ParamCode=4;
DELETE FROM Main.WebLoginOTP WHERE EmployerCode='E1';
SET FOREIGN_KEY_CHECKS=1;
INSERT INTO {YEARDB}.MemberLoanApplication(LoanRefNo,LoanTypeCode,MemberNo,LoanDate,RequestedAmount,RepaymentPeriod,RepaymentAmount,ProcessStatus,ProcessedBy,ManagerApprovalStatus,SubmissionDate) VALUES
 ('WEB1','DEV','M901','{YEAR}-01-20',20000,10,2200,'Pending','','Pending',NOW()),
 ('WEB2','DEV','M900','{YEAR}-01-22',8000,8,1080,'Pending','','Pending',NOW());
INSERT INTO MOLA{YEAR}.MemberLoanApplicationDocs(LoanRefNo,DocID,DocDate,DocType,FileName,DocData,FileExtension) VALUES('WEB2','D1','{YEAR}-01-22','Payslip','payslip.txt','Payslip for January','txt');
INSERT INTO {YEARDB}.MemberLoanApplicationGuarantor(LoanRefNo,GuarantorMemberNo,RequestedAmount) VALUES('WEB1','M900',5000);
INSERT INTO {YEARDB}.MemberLoanApplicationWitnesses(LoanRefNo,WitnessMemberNo,RequestDate) VALUES('WEB1','M900',NOW());
INSERT INTO Main.DirectorsAndStaff(MemberNo,Category,Position) VALUES('M900','MANAGERS','Branch Manager');
INSERT INTO Main.LoanPolicyParameters(Parameter,ParamCode,ParamValue) VALUES('Percentage of salary a loan may take',4,'50');
-- The payroll system's rows for the pension statement: employee P900's brought-forward pension and two months of it.
DELETE FROM Payroll.Employees WHERE PayrollNo='P900';
DELETE FROM Pay{YEAR}.ProcessedPension01 WHERE PayrollNo='P900';
DELETE FROM Pay{YEAR}.ProcessedPension02 WHERE PayrollNo='P900';
INSERT INTO Payroll.Employees(PayrollNo,IDNo,Surname,OtherNames,PensionSelfBF,PensionCompanyBF) VALUES('P900','12345678','Otieno','Jane Akinyi',1000,2000);
INSERT INTO Pay{YEAR}.ProcessedPension01(PayrollNo,PensionSelf,PensionCompany) VALUES('P900',500,1000);
INSERT INTO Pay{YEAR}.ProcessedPension02(PayrollNo,PensionSelf,PensionCompany) VALUES('P900',500,1000);
