-- Rows the report and offer-letter tests read: two members, shares and a loan in January, a savings account with its
-- ledger entries, a petty cash voucher, a teller withdrawal and the loan's appraisal and approval.
-- the deletes let a second run on the same server start again
SET FOREIGN_KEY_CHECKS=0;
DELETE FROM {YEARDB}.MEM_STATEMENT01 WHERE Payroll_No IN ('P900','P901');
DELETE FROM {YEARDB}.chartAccounts WHERE SubOf='1-01-001';
DELETE FROM {YEARDB}.Transactions01 WHERE SysCode='1-01-001';
DELETE FROM {YEARDB}.PettyCash WHERE DocNo='PT000001';
DELETE FROM {YEARDB}.TellerTransactions01 WHERE DocNo='TW1';
DELETE FROM {YEARDB}.LoanAppraisals WHERE LoanSerialNumber='A0001';
DELETE FROM {YEARDB}.ApprovedLoans WHERE LoanSerialNumber='A0001';
DELETE FROM Main.CommittedMembersShares WHERE LoanSerialNumber='A0001';
DELETE FROM Main.LoansInService WHERE LoanSerialNumber='A0001';
DELETE FROM Main.LoanTypes WHERE LoanTypeCode='DEV';
DELETE FROM Main.MembersAccountsRelationships WHERE AccountNo='FA900';
DELETE FROM Main.MembersAccounts WHERE AccountNo='FA900';
DELETE FROM Main.TypesOfMemberAccounts WHERE AccountCode='SAV';
DELETE FROM Main.MembersMasterFile WHERE MemberNo IN ('M900','M901');
DELETE FROM Main.SavingSchemes WHERE SchemeCode='SH';
DELETE FROM Main.AccountsList WHERE sysCode IN ('1-01-001','2-01-001','1-01','2-02-001','4-01-001');
SET FOREIGN_KEY_CHECKS=1;
INSERT INTO Main.AccountsList (sysCode,AccountName,UserCode,ClassCode,LastTrxDate,LastTrxTime,Active,Transacting) VALUES
 ('1-01-001','Jane Savings','FA900','BOSA','{YEAR}-01-01','00:00:00','YES','YES'),
 ('2-01-001','Cash At Bank','CB01','BOSA','{YEAR}-01-01','00:00:00','YES','YES'),
 ('1-01','Savings Accounts','SAV','BOSA','{YEAR}-01-01','00:00:00','YES','YES'),
 ('2-02-001','Development Loans','L-DEV','BOSA','{YEAR}-01-01','00:00:00','YES','YES'),
 ('4-01-001','Development Loan Interest','I-DEV','BOSA','{YEAR}-01-01','00:00:00','YES','YES');
INSERT IGNORE INTO Main.Employer (EmployerCode,EmployerName) VALUES ('E1','Ministry Of Works');
INSERT INTO Main.MembersMasterFile (MemberNo,EmployerCode,PayrollNo,Surname,OtherNames,IDNumber,BranchCode,PhoneNo) VALUES
 ('M900','E1','P900','Otieno','Jane Akinyi','12345678','001','0700000900'),
 ('M901','E1','P901','Kamau','Peter','23456789','001','0700000901');
INSERT INTO Main.SavingSchemes (SchemeCode,SchemeName) VALUES ('SH','Share Capital');
INSERT INTO Main.LoanTypes (LoanTypeCode,LoanSerialIdentifier,LoanTypeName,Percentage,LoanMaxAmount,LoanMaxDuration,LoanAccount,InterestAccount,ClassCode) VALUES ('DEV','A','Development Loan',1,'500000','36','L-DEV','I-DEV','BOSA');
INSERT INTO Main.LoansInService (LoanSerialNumber,LoanCycle,MemberNumber,LoanAmount,InstallmentAmount,RepaymentPeriod,InterestType,StartMonthName,LoanStatus,LoanBalance,PostDb,StartDate,IssueDate,CrAccount) VALUES
 ('A0001',1,'M900',10000,1000,10,'R','January','ACTIVE',7500,'{YEARDB}','{YEAR}-01-15','{YEAR}-01-15','FA900');
INSERT INTO Main.CommittedMembersShares (LoanSerialNumber,GuarantorMemberNumber,AmountCommitted,PledgedAmt) VALUES ('A0001','M901',3000,3000);
INSERT INTO {YEARDB}.MEM_STATEMENT01 (Employer_Code,Payroll_No,Scheme,Reference_Code,Document_Number,Document_Date,Reference_Name,Period,Trans_Date,Share_Dr,Share_Cr,Loan_Dr,Loan_Cr,Interest_Dr,Interest_Cr) VALUES
 ('E1','P900','SH',NULL,'R1','{YEAR}-01-05','Shares deposit','01','{YEAR}-01-05',0,1000,0,0,0,0),
 ('E1','P900','SH',NULL,'R2','{YEAR}-01-20','Shares deposit','01','{YEAR}-01-20',0,500,0,0,0,0),
 ('E1','P900','SH',NULL,'W1','{YEAR}-01-25','Shares refund','01','{YEAR}-01-25',200,0,0,0,0,0),
 ('E1','P901','SH',NULL,'R3','{YEAR}-01-06','Shares deposit','01','{YEAR}-01-06',0,700,0,0,0,0),
 ('E1','P900',NULL,'A0001','LN1','{YEAR}-01-15','Loan issued','01','{YEAR}-01-15',0,0,10000,0,300,0),
 ('E1','P900',NULL,'A0001','LR1','{YEAR}-01-30','Loan repayment','01','{YEAR}-01-30',0,0,0,2500,0,100);
INSERT INTO Main.TypesOfMemberAccounts (AccType,AccountCode,ClassCode) VALUES ('Savings Accounts','SAV','BOSA');
INSERT INTO Main.MembersAccounts (ClassCode,TypeOfAccountCode,Status,AccountNo,OpenningDate) VALUES ('BOSA','SAV','ACTIVE','FA900','{YEAR}-01-01');
INSERT INTO Main.MembersAccountsRelationships (EmployerCode,PayrollNo,AccountNo,ClassCode) VALUES ('E1','P900','FA900','BOSA');
INSERT INTO {YEARDB}.chartAccounts (SubOf,January,December) VALUES ('1-01-001',4200,9100);
INSERT INTO {YEARDB}.Transactions01 (SysCode,Class_code,UserCode,Activity,Period,Emp_code,Payroll_No,Document_no,Document_Date,Debit,Credit,Description,BranchCD,CLERK,Day,currTIME) VALUES
 ('1-01-001','BOSA','CB01','Cash Deposit','01','E1','P900','D1','{YEAR}-01-10',0,5000,'Cash deposit','001','root','{YEAR}-01-10','10:00:00'),
 ('1-01-001','BOSA','CB01','Cash Withdrawal','01','E1','P900','TW1','{YEAR}-01-12',800,0,'Cash withdrawal','001','root','{YEAR}-01-12','11:00:00');
INSERT INTO {YEARDB}.PettyCash (DocNo,ExpenseAcc,ClassCode,PayMode,TellerAcc,TransDate,CaptureUser,ApprovalUser,Status,Posted,Description,Amount,PaidTo,IDNumber,BranchCode) VALUES
 ('PT000001','EX01','BOSA','Cash','CB01','{YEAR}-01-08','root','root','APPROVED','N','Office tea',150,'Mary Wanjiru','34567890','001'),
 ('PT000001','EX02','BOSA','Cash','CB01','{YEAR}-01-08','root','root','APPROVED','N','Stationery',350,'Mary Wanjiru','34567890','001');
INSERT INTO {YEARDB}.TellerTransactions01 (TransName,Details,TellerName,TellerAccountCode,TransDate,TransTime,DebitAccount,CreditAccount,Amount,DocNo,ModuleName,OldBal,NewBal,Narration) VALUES
 ('Cash Withdrawal','Cash withdrawal','root','CB01','{YEAR}-01-12','11:00:00','FA900','CB01',800,'TW1','BOSA',5000,4200,'Withdrawal at the counter'),
 ('Cash Withdrawal','Withdrawal charge','root','CB01','{YEAR}-01-12','11:00:00','FA900','CHG01',50,'TW1','BOSA',5000,4200,'Withdrawal at the counter');
INSERT INTO {YEARDB}.LoanAppraisals (LoanSerialNumber,LoanDate,MemberNumber,LoanCycle,RequestedAmount,LoanStatus,LoanType,ClassCode,BranchCode) VALUES
 ('A0001','{YEAR}-01-10','M900',1,12000,'Approved','DEV','BOSA','001');
INSERT INTO {YEARDB}.ApprovedLoans (LoanSerialNumber,DateOfApproval,ApprovedAmount,InstallmentAmount,RepaymentPeriod) VALUES ('A0001','{YEAR}-01-14',10000,1000,10);
