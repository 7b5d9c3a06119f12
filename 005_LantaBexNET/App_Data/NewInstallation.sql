-- The settings rows a new LantaBex installation starts with. Run once the schema job has made Main and the financial
-- year's database; {YEAR} is that year and {YEARDB} its database (named in Main.DBYearExtensions).
INSERT INTO Main.CompanySettings(CompanyName,Address1,BranchCode,DateFormat,CurrencySymbol)
  SELECT 'LantaBex SACCO','P.O. Box 1','001','dd/MM/yyyy','KES' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM Main.CompanySettings);
INSERT INTO {YEARDB}.BOSASettings(MonthsPerFinYear,CurrentFinancialMonth,FirstFinancialMonth,FinancialYear,AccountFormats)
  SELECT 12,DATE_FORMAT(CURRENT_DATE(),'%m'),'01','{YEAR}','AAA-AAAAA' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM {YEARDB}.BOSASettings);
INSERT IGNORE INTO {YEARDB}.BOSAFinancialMonths(MonthID,MonthName,Status,CalendarYear,DB_Extension) VALUES
  ('01','January','OPENED',{YEAR},'{YEARDB}'),('02','February','OPENED',{YEAR},'{YEARDB}'),('03','March','OPENED',{YEAR},'{YEARDB}'),
  ('04','April','OPENED',{YEAR},'{YEARDB}'),('05','May','OPENED',{YEAR},'{YEARDB}'),('06','June','OPENED',{YEAR},'{YEARDB}'),
  ('07','July','OPENED',{YEAR},'{YEARDB}'),('08','August','OPENED',{YEAR},'{YEARDB}'),('09','September','OPENED',{YEAR},'{YEARDB}'),
  ('10','October','OPENED',{YEAR},'{YEARDB}'),('11','November','OPENED',{YEAR},'{YEARDB}'),('12','December','OPENED',{YEAR},'{YEARDB}');
INSERT IGNORE INTO {YEARDB}.Settings(Parameter,Setting) VALUES('LoanFormNumber','1');
INSERT IGNORE INTO Main.OtherParams(ParamName,StrValue) VALUES('EnableWebPortalLoginForStaff','Y'),('EnableMembersPortal','Y'),
  ('MinimumPasswordLength','6'),('OTP2PhaseLoginValidityInMins','10'),('LoansAndInterestAreCombinedInSystem','N'),('Require2StepVerification','Y'),
  ('ShowSimpleLoanCalculator','Y'),('ShowAdvancedLoanCalculator','Y'),('ShowGuanrantorshipCalculator','Y'),('ShowBeneficiaries','Y'),('ShowNextOfKins','Y');
-- The root staff user that CreateTables inserts signs in with the password LantaBexRoot1 until it is changed.
UPDATE Main.UManUsers SET UserPassword=MD5('LantaBexRoot1') WHERE UserName='root' AND UserPassword='<ROOT_PASSWORD_HASH>';
-- SASRA loan classification: the days in arrears each band ends at and its provision (%), under the names the classification reads.
INSERT IGNORE INTO Main.LoanProvisioningRates(RangeName,CeilDays,HRate) VALUES('Perfoming',30,1),('Watch',90,5),('Substandard',180,25),('Doubtful',360,50),('Loss',360,100);
