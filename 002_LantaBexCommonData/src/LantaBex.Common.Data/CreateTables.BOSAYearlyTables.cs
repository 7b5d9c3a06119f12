/*
 * Builds the schema of one yearly BOSA database on a MySQL server. CreateBOSAYearlyTables strips
 * the given name down to identifier characters, queues each CREATE, ALTER and UPDATE statement as
 * an SQLDDL entry in one list, and then runs that list in order through the DAL. Many tables have
 * foreign keys into the shared Main database or into tables queued earlier, so those tables must
 * already exist and parents must stay ahead of their children in the list. Each statement runs in
 * its own try block, so a failure such as adding a column that already exists is counted and
 * reported, and the run goes on to a final error-count summary.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Diagnostics;

using LantaBex.Common.Utilities;

using System.Text.RegularExpressions;

#endregion

namespace LantaBex.Common.Data
{
    public partial class CreateTables : IShowProgress
    {

        #region public Methods

        /// <summary>
        /// Takes an open DAL and the yearly database name and returns nothing, so callers learn
        /// about failures only from the error event, the progress reporter or the final count. mDAL
        /// must not be null, because one of its properties is set before any statement runs.
        /// Running the method again on an existing database re-issues every statement. The CREATE
        /// ... IF NOT EXISTS statements then do nothing, while ALTER statements whose change is
        /// already present fail and are added to the error count.
        /// </summary>
        public void CreateBOSAYearlyTables(DAL mDAL, string DBName)
        {            
            // SQL is a scratch buffer shared by every block below. Each block starts with a plain
            // assignment and may then append with +=. C# strings are immutable, so reassigning SQL
            // later does not change entries already added to the list. A new block that starts
            // with += instead of = would glue its text onto the previous statement.
            string SQL ="";
            // Statements execute in exactly the order they are added here. That order is what
            // keeps a referenced table ahead of any table, index or constraint that points at it.
            // Moving a block up or down can make its foreign keys fail.
            List<SQLDDL> pDDLList = new List<SQLDDL>();

            // keep only characters that are valid in an unquoted database name
            DBName = Regex.Replace(DBName ?? "", @"[^A-Za-z0-9_$]", "");

            // By this point DBName holds only letters, digits, underscores and dollar signs, and a
            // null name has become empty. For example, "BOSA-2023 x" becomes "BOSA2023x". The
            // cleaned name is placed unquoted into every statement that follows.
            // DisableSanityCheck is set here on the DAL, set again before each statement runs, and
            // cleared after the loop.
            mDAL.DisableSanityCheck = true;

            // IF NOT EXISTS lets this first statement succeed when the yearly database is already
            // present, so a rerun on an existing year does not start with an error.
            SQL = "CREATE DATABASE IF NOT EXISTS " + DBName;
            pDDLList.Add(new SQLDDL() { Description = "Creating Database", SQL = SQL });
            // USE sets the default database for the connection that executes it. The few
            // statements below that name a table without a database prefix resolve against
            // whichever database is current when they run.
            SQL = "USE " + DBName;
            pDDLList.Add(new SQLDDL() { Description = "Selecting Database", SQL = SQL });

            SQL = "USE " + DBName;

            // AssetsDocuments is a fixed name shared by every year and is not derived from DBName.
            // The Documents table below is created there, so every yearly run targets that same
            // database.
            SQL = "CREATE DATABASE IF NOT EXISTS AssetsDocuments";
            pDDLList.Add(new SQLDDL() { Description = "Creating Database", SQL = SQL });            
            pDDLList.Add(new SQLDDL() { Description = "Selecting Database", SQL = SQL });

            // added July 2017
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".BankCollectionsTransactions("; //1
            // RefID is AUTO_INCREMENT but is only UNIQUE, not the primary key. MySQL accepts this
            // because an auto-increment column only has to be indexed, and the unique key provides
            // that index.
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "BankName VARCHAR(100) NOT NULL,";            
            SQL += "ClassCode VARCHAR(20) NOT NULL DEFAULT 'BOSA',";
            SQL += "MemberAccNo VARCHAR(50) NOT NULL,";
            SQL += "ContraAccNo VARCHAR(50) NOT NULL,";
            SQL += "SourceDateTime DATETIME NOT NULL,";
            SQL += "SysDateTime DATETIME NOT NULL,";
            // SourceDocNo and SysDocNo are each unique on their own. Recording the same source
            // document twice, or reusing a system document number, makes the insert fail.
            SQL += "SourceDocNo VARCHAR(50) NOT NULL UNIQUE,";
            SQL += "SysDocNo VARCHAR(50) NOT NULL UNIQUE,";
            // Amount is DECIMAL(15,2), an exact fixed-point type. Most money columns in this file
            // are DOUBLE(15,2), which stores a floating-point value shown to two decimals, so
            // totals taken over the two kinds may differ in their last digits.
            SQL += "Amount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            SQL += "PayerName VARCHAR(100),";
            SQL += "PayerIDNumber VARCHAR(100),";
            SQL += "PayerPhoneNo VARCHAR(20),";
            SQL += "PaymentMode VARCHAR(50),";
            SQL += "SourceCollectionsAccount VARCHAR(100),";
            SQL += "SourceTrxNarration TEXT,";
            SQL += "TransType VARCHAR(200) DEFAULT 'DEPOSIT',"; // DEPOSIT, WITHDRAWAL
            // InnoDB needs an index on the child columns of every foreign key, with those columns
            // leading. The composite indexes on (ClassCode, MemberAccNo) and (ClassCode,
            // ContraAccNo) meet that need for the two account keys at the end.
            SQL += "INDEX(ClassCode,MemberAccNo),";
            SQL += "INDEX(ClassCode,ContraAccNo),";
            SQL += "INDEX(TransType),";
            SQL += "INDEX(PaymentMode),";
            SQL += "INDEX(BankName),";
            SQL += "INDEX(SourceDateTime),";
            SQL += "INDEX(SysDateTime),";
            SQL += "INDEX(PaymentMode),";
            SQL += "INDEX(SysDocNo),";
            SQL += "INDEX(PayerPhoneNo),";
            // Both account columns must match a (ClassCode, UserCode) row in Main.AccountsList. ON
            // DELETE RESTRICT blocks deleting an account that has collections, and ON UPDATE
            // CASCADE rewrites these rows when an account code changes. Because ClassCode defaults
            // to 'BOSA', an insert that leaves it out is checked against BOSA-class accounts.
            SQL += "FOREIGN KEY(ClassCode,MemberAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(ClassCode,ContraAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT ";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Tables...BankCollectionsTransactions", SQL = SQL }); //1


            // added 17th september 2018
            SQL = "CREATE TABLE IF NOT EXISTS AssetsDocuments.Documents("; // 1
            // DocumentCode is unique across all documents, and RefID is again an auto-increment
            // held by a unique key rather than the primary key.
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "DocumentCode VARCHAR(20) NOT NULL UNIQUE,";
            SQL += "DocumentType VARCHAR(20),";
            SQL += "Notes TEXT,";
            // MEDIUMBLOB holds up to 16,777,215 bytes, so a single stored document cannot be
            // larger than about 16 MB.
            SQL += "DocumentData MEDIUMBLOB,";
            SQL += "DocumentExtension VARCHAR(10),";
            SQL += "AssetCode VARCHAR(20),";
            SQL += "AuditUser VARCHAR(20),";
            SQL += "AuditDate DATE,";
            SQL += "INDEX(AssetCode),";
            SQL += "INDEX(DocumentType),";
            SQL += "INDEX(DocumentExtension),";
            // Unlike most references in this file, this key uses ON DELETE CASCADE, so deleting an
            // asset from Main.CompanyAssets also deletes its stored documents. Rows whose
            // AssetCode is NULL are not checked against the asset table at all.
            SQL += "FOREIGN KEY(AssetCode) REFERENCES Main.CompanyAssets(AssetCode) ON UPDATE CASCADE ON DELETE CASCADE)ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });


            
            // BOSASettings has no database prefix, so it is created in whichever database is
            // current for the executing connection. That is the yearly database only when the
            // earlier USE ran on the same connection. The table has no key, so nothing limits it
            // to a single settings row.
            SQL = "CREATE TABLE IF NOT EXISTS BOSASettings(";
            SQL += "MonthsPerFinYear int(2),";
            SQL += "CurrentFinancialMonth VARCHAR(20),";
            SQL += "FirstFinancialMonth VARCHAR(20),";
            SQL += "FinancialYear VARCHAR(60), ";
            SQL += "AccountFormats VARCHAR(60)";
            SQL += ") ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });

            // BOSAFinancialMonths is keyed by a two-character MonthID. Status accepts only the
            // three listed values and becomes 'OPENED' when an insert leaves it out. CalendarYear
            // is required on every row.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".BOSAFinancialMonths(MonthID VARCHAR(2) NOT NULL PRIMARY KEY,MonthName VARCHAR(20) NOT NULL,Status ENUM('OPENED','CLOSED','NOT OPENED') NOT NULL DEFAULT 'OPENED',CalendarYear INT NOT NULL,DB_Extension VARCHAR(20)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // Settings is a key-value table in which each Parameter appears once. Changing an
            // existing parameter therefore needs an UPDATE, because a second INSERT with the same
            // Parameter fails on the primary key.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".Settings(Parameter VARCHAR(100) NOT NULL PRIMARY KEY,Setting VARCHAR(100)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // chartAccounts holds one row per SubOf code, with one column for each calendar month.
            // Every month defaults to 0, so a row inserted with only SubOf reads as zero for all
            // twelve months.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".chartAccounts(SubOf VARCHAR(150) NOT NULL PRIMARY KEY,January DOUBLE(15,2) NOT NULL DEFAULT 0,February DOUBLE(15,2) NOT NULL DEFAULT 0,March DOUBLE(15,2) NOT NULL DEFAULT 0,April DOUBLE(15,2) NOT NULL DEFAULT 0,May DOUBLE(15,2) NOT NULL DEFAULT 0,June DOUBLE(15,2) NOT NULL DEFAULT 0,July DOUBLE(15,2) NOT NULL DEFAULT 0,August DOUBLE(15,2) NOT NULL DEFAULT 0,September DOUBLE(15,2) NOT NULL DEFAULT 0,October DOUBLE(15,2) NOT NULL DEFAULT 0,November DOUBLE(15,2) NOT NULL DEFAULT 0,December DOUBLE(15,2) NOT NULL DEFAULT 0) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // FinalBudget, and SupplimentBudget after it, are created with their sysCode key as
            // the only column. Each can therefore hold at most one row per code.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".FinalBudget(sysCode VARCHAR(150) NOT NULL PRIMARY KEY) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".SupplimentBudget(sysCode VARCHAR(150) NOT NULL PRIMARY KEY) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // TreasuryTransactions has no primary key, so identical rows can coexist. The server
            // fills EntryStamp when a row is inserted. The only index is on TreasuryAccountCode,
            // so lookups by any other column scan the table.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".TreasuryTransactions(EntryNumber VARCHAR(20),TransName VARCHAR(100),Details VARCHAR(255),UserName VARCHAR(30),TreasuryAccountCode VARCHAR(25),TransDate DATE,TransTime TIME,DebitAccount VARCHAR(25),CreditAccount VARCHAR(25),Amount DOUBLE(15,2) NOT NULL DEFAULT 0,DocNo VARCHAR(100),EntryStamp TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,ModuleName VARCHAR(20),DebitAmount DOUBLE(15,2) NOT NULL DEFAULT 0,CreditAmount DOUBLE(15,2) NOT NULL DEFAULT 0,OldBal DOUBLE(15,2) NOT NULL DEFAULT 0,NewBal DOUBLE(15,2) NOT NULL DEFAULT 0,INDEX(TreasuryAccountCode)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // The composite key (TellerName, TellerAccount, EOD_Date) allows one reconciliation
            // row per teller account per day, and a second row for the same day fails. Posted
            // starts as 'NO' unless the insert gives it.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".EODTellerReconciliation(TellerName VARCHAR(30) NOT NULL,TellerAccount VARCHAR(25) NOT NULL,EOD_Date DATE NOT NULL,Bal_BF DOUBLE(15,2) NOT NULL DEFAULT 0,TotalReceipts DOUBLE(15,2) NOT NULL DEFAULT 0,TotalPayments DOUBLE(15,2) NOT NULL DEFAULT 0,SystemCIH DOUBLE(15,2) NOT NULL DEFAULT 0,ActualCIH DOUBLE(15,2) NOT NULL DEFAULT 0,Difference DOUBLE(15,2) NOT NULL DEFAULT 0,BAl_CD DOUBLE(15,2) NOT NULL DEFAULT 0,DocNo VARCHAR(100),ModuleName VARCHAR(20),Posted ENUM('YES','NO') DEFAULT 'NO',PostedBy VARCHAR(30),ShortageAccCode VARCHAR(25),SurplusAccCode VARCHAR(25),PRIMARY KEY(TellerName,TellerAccount,EOD_Date)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // PettyCash rows get an auto-incremented RefID as their primary key. DocNo is indexed
            // but not unique, so several rows may share one document number. Posted defaults to
            // 'N'.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".PettyCash(RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,DocNo VARCHAR(50),ExpenseAcc VARCHAR(25),ClassCode VARCHAR(20),CustomerAcc VARCHAR(25),PayMode VARCHAR(50),TellerAcc VARCHAR(25),TransDate DATE,ApprovalDate DATE,PostDate DATE,CaptureUser VARCHAR(30),ApprovalUser VARCHAR(30),PostUser VARCHAR(30),Status VARCHAR(20),Posted ENUM('Y','N') DEFAULT 'N',Description VARCHAR(255),Amount DOUBLE(15,2) NOT NULL DEFAULT 0,RejectionReason VARCHAR(255),PaidTo VARCHAR(200),IDNumber VARCHAR(20),BranchCode VARCHAR(20),OtherAcc VARCHAR(25),INDEX(DocNo)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // ChequeTransactions is keyed by TransactionNum. Lookups by member account go through
            // the (ClassCode, AccountNumber) index.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ChequeTransactions(TransactionNum VARCHAR(50) NOT NULL PRIMARY KEY,ClassCode VARCHAR(20),AccountNumber VARCHAR(25),BankAccount VARCHAR(25),MainBankCode VARCHAR(20),ChequeCode VARCHAR(20),ChequeNum VARCHAR(20),Amount DOUBLE(15,2) NOT NULL DEFAULT 0,BatchDate DATE,DocDate DATE,ValDate DATE,DocNumber VARCHAR(100),Period VARCHAR(10),Details VARCHAR(255),Status VARCHAR(20),TellerName VARCHAR(30),ClearSysCode VARCHAR(150),ReValueReason VARCHAR(255),INDEX(ClassCode,AccountNumber)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // MyID is neither auto-incremented nor unique, only indexed, so the code that inserts
            // rows must supply it, and several leaves may share one value.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ChequeLeafTransactions(MyID INT NOT NULL,ClassCode VARCHAR(20),AccountNumber VARCHAR(25),DocNum VARCHAR(100),ChequeNum VARCHAR(20),DebitAccount VARCHAR(25),CommAmount DOUBLE(15,2) NOT NULL DEFAULT 0,Amount DOUBLE(15,2) NOT NULL DEFAULT 0,Payee VARCHAR(200),BranchCode VARCHAR(20),Period VARCHAR(10),MemberSale ENUM('Y','N') DEFAULT 'Y',TellerName VARCHAR(30),BatchDate DATE,INDEX(MyID)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // Coinage keeps one row per denomination line. It has no key, and only DocNo is
            // indexed, which lets the rows of one count be gathered together.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".Coinage(TransDescription VARCHAR(255),CoinDate DATE,TellerName VARCHAR(30),DocNo VARCHAR(100),Denomination DOUBLE(15,2) NOT NULL DEFAULT 0,DenominationCount INT NOT NULL DEFAULT 0,BadCoinage DOUBLE(15,2) NOT NULL DEFAULT 0,INDEX(DocNo)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // LoanAppraisals is keyed by LoanSerialNumber. The Appraisal*, ApprovedLoans,
            // RejectedLoans, DeferredLoans and PostedLoans tables carry the same column, but only
            // LoanCommitteeApproval below enforces the link with a foreign key, and this table
            // must be queued before it.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".LoanAppraisals(LoanSerialNumber VARCHAR(20) NOT NULL PRIMARY KEY,VoucherNo VARCHAR(50),LoanDate DATE,AppraisalPeriod VARCHAR(10),MemberNumber VARCHAR(20),LoanCycle INT NOT NULL DEFAULT 0,Age INT NOT NULL DEFAULT 0,RequestedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,TotalOwnShares DOUBLE(15,2) NOT NULL DEFAULT 0,CommittedShares DOUBLE(15,2) NOT NULL DEFAULT 0,PurposeForLoan VARCHAR(255),LoanStatus VARCHAR(20),LoanType VARCHAR(20),ClassCode VARCHAR(20),CreditAccount VARCHAR(25),AppraiseUser VARCHAR(30),ApproveUser VARCHAR(30),VerifyUser VARCHAR(30),VerifyDate DATE,Verified ENUM('Y','N') DEFAULT 'N',BankInstallment DOUBLE(15,2) NOT NULL DEFAULT 0,RepayFormular VARCHAR(50),PostUser VARCHAR(30),LnIntrust DOUBLE(15,2) NOT NULL DEFAULT 0,PayEFT ENUM('Y','N') DEFAULT 'N',InsuranceFactor DOUBLE(15,2) NOT NULL DEFAULT 0,PaymentMode VARCHAR(50),ViolationReason VARCHAR(255),UpFrontCharges DOUBLE(15,2) NOT NULL DEFAULT 0,IntAdjusted ENUM('Y','N') DEFAULT 'N',IntTypeAdjusted ENUM('Y','N') DEFAULT 'N',FormularAdjusted ENUM('Y','N') DEFAULT 'N',RequestedRepayAmt DOUBLE(15,2) NOT NULL DEFAULT 0,HRRepayAmt DOUBLE(15,2) NOT NULL DEFAULT 0,HRApproved ENUM('Y','N') DEFAULT 'N',EditedAfterHR ENUM('Y','N') DEFAULT 'N',BranchCode VARCHAR(20),SectorDescCode VARCHAR(20),SubSector2Code VARCHAR(20),INDEX(MemberNumber)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // AppraisalParameters keeps one row of lending parameters per loan serial number. Its
            // Y/N switches default to 'N', and its numeric limits default to 0.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".AppraisalParameters(LoanSerialNumber VARCHAR(20) NOT NULL PRIMARY KEY,InterestType VARCHAR(20),Interest DOUBLE(15,2) NOT NULL DEFAULT 0,MAXRepaymentPeriod INT NOT NULL DEFAULT 0,MAXLoanAmount DOUBLE(15,2) NOT NULL DEFAULT 0,GracePeriod INT NOT NULL DEFAULT 0,PercentageOfIncome DOUBLE(15,2) NOT NULL DEFAULT 0,RoundDownValue DOUBLE(15,2) NOT NULL DEFAULT 0,SharesMultiplier DOUBLE(15,2) NOT NULL DEFAULT 0,MINSharesAmount DOUBLE(15,2) NOT NULL DEFAULT 0,MINMembershipPeriod INT NOT NULL DEFAULT 0,DualLoan ENUM('Y','N') DEFAULT 'N',CalenderYear ENUM('Y','N') DEFAULT 'N',UseCommittedShares ENUM('Y','N') DEFAULT 'N',SharesBoostWAITPeriod INT NOT NULL DEFAULT 0,LoanClearanceWAITPeriod INT NOT NULL DEFAULT 0,WaitingPeriod INT NOT NULL DEFAULT 0,MAXGuarantors INT NOT NULL DEFAULT 0,MINGuarantors INT NOT NULL DEFAULT 0,MAXTimesToGuarantee INT NOT NULL DEFAULT 0,RetirementAge INT NOT NULL DEFAULT 0,UsesSalary ENUM('Y','N') DEFAULT 'N',ConstantInt ENUM('Y','N') DEFAULT 'N',ConstantAmt DOUBLE(15,2) NOT NULL DEFAULT 0,IgnoreSalComputationIfBlank ENUM('Y','N') DEFAULT 'N',RecFromSal ENUM('Y','N') DEFAULT 'N',RecFromCashDep ENUM('Y','N') DEFAULT 'N',RecFromChqs ENUM('Y','N') DEFAULT 'N',RecFromRefunds ENUM('Y','N') DEFAULT 'N',RecAuto ENUM('Y','N') DEFAULT 'N') ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // AppraisalReport also keeps at most one row per LoanSerialNumber. The primary key
            // makes a second report for the same loan fail, so replacing a report needs an UPDATE
            // or a DELETE first.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".AppraisalReport(LoanSerialNumber VARCHAR(20) NOT NULL PRIMARY KEY,TotalShares DOUBLE(15,2) NOT NULL DEFAULT 0,SharesMultiplied DOUBLE(15,2) NOT NULL DEFAULT 0,IncomeFractionised DOUBLE(15,2) NOT NULL DEFAULT 0,TotalDeductionsFromIncome DOUBLE(15,2) NOT NULL DEFAULT 0,RecommendedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,InstallmentAmount DOUBLE(15,2) NOT NULL DEFAULT 0,RepaymentPeriod INT NOT NULL DEFAULT 0,StartPeriod VARCHAR(10),StartMonthName VARCHAR(20),StartYear INT NOT NULL DEFAULT 0,Reasons TEXT,SalaryEligibiliy DOUBLE(15,2) NOT NULL DEFAULT 0,SharesEligibiliy DOUBLE(15,2) NOT NULL DEFAULT 0,GrantsEligibiliy DOUBLE(15,2) NOT NULL DEFAULT 0) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // Deductions, earnings, guarantors, other loans and securities are child lists. They
            // are indexed on LoanSerialNumber but not unique on it, so one appraisal can have many
            // rows in each.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".AppraisalDeductions(LoanSerialNumber VARCHAR(20) NOT NULL,DeductionCode VARCHAR(20),DeductionName VARCHAR(200),DeductionAmount DOUBLE(15,2) NOT NULL DEFAULT 0,IsStatutory ENUM('Y','N') DEFAULT 'N',INDEX(LoanSerialNumber)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".AppraisalEarnings(LoanSerialNumber VARCHAR(20) NOT NULL,EarningCode VARCHAR(20),EarningName VARCHAR(200),ComputationalPercentage DOUBLE(15,2) NOT NULL DEFAULT 0,EarningAmount DOUBLE(15,2) NOT NULL DEFAULT 0,INDEX(LoanSerialNumber)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // Neither column in AppraisalGuarantors is unique, so the indexes only speed up
            // lookups by loan or by guarantor. They do not stop repeated pairs.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".AppraisalGuarantors(LoanSerialNumber VARCHAR(20) NOT NULL,GuarantorMemberNumber VARCHAR(20) NOT NULL,AvailableShares DOUBLE(15,2) NOT NULL DEFAULT 0,AvailableLoanBal DOUBLE(15,2) NOT NULL DEFAULT 0,SharesToCommit DOUBLE(15,2) NOT NULL DEFAULT 0,INDEX(LoanSerialNumber),INDEX(GuarantorMemberNumber)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".AppraisalOtherLoans(LoanSerialNumber VARCHAR(20) NOT NULL,OtherLoanSerialNumber VARCHAR(20),LoanBalance DOUBLE(15,2) NOT NULL DEFAULT 0,INDEX(LoanSerialNumber)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".OtherLoanSecurities(LoanSerialNumber VARCHAR(20) NOT NULL,INDEX(LoanSerialNumber)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // TransType is required and must be one of four single-letter codes. The same four
            // codes appear later as MemberLoanApplicationOffset.OffsetType.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".AutoLnDistribution(LoanSerialNumber VARCHAR(20) NOT NULL,TransType ENUM('S','L','I','O') NOT NULL,AccCr VARCHAR(150),Scheme VARCHAR(20),ClearLoanCode VARCHAR(20),OffsetInt VARCHAR(20),AutoAmt DOUBLE(15,2) NOT NULL DEFAULT 0,OtherNarration VARCHAR(255),Posted ENUM('Y','N') DEFAULT 'N',INDEX(LoanSerialNumber)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // ApprovedLoans, RejectedLoans, DeferredLoans and PostedLoans are each keyed by
            // LoanSerialNumber, so each holds at most one row per loan.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ApprovedLoans(LoanSerialNumber VARCHAR(20) NOT NULL PRIMARY KEY,DateOfApproval DATE,ApprovalPeriod VARCHAR(10),ApprovedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,InstallmentAmount DOUBLE(15,2) NOT NULL DEFAULT 0,RepaymentPeriod INT NOT NULL DEFAULT 0,StartPeriod VARCHAR(10),StartMonthName VARCHAR(20),StartYear INT NOT NULL DEFAULT 0,ViolatesLP ENUM('Y','N') DEFAULT 'N',AprvStart VARCHAR(20),Commission DOUBLE(15,2) NOT NULL DEFAULT 0,ConstantInt ENUM('Y','N') DEFAULT 'N',ConstantAmt DOUBLE(15,2) NOT NULL DEFAULT 0,PostedAmt DOUBLE(15,2) NOT NULL DEFAULT 0) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".RejectedLoans(LoanSerialNumber VARCHAR(20) NOT NULL PRIMARY KEY,DateOfRejection DATE,RejectionPeriod VARCHAR(10),ReasonStatement TEXT) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".DeferredLoans(LoanSerialNumber VARCHAR(20) NOT NULL PRIMARY KEY,DateOfDefering DATE,DeferringPeriod VARCHAR(10)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".PostedLoans(LoanSerialNumber VARCHAR(20) NOT NULL PRIMARY KEY,DateOfPosting DATE,PostingPeriod VARCHAR(10),PostedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,InstallmentAmount DOUBLE(15,2) NOT NULL DEFAULT 0,RepaymentPeriod INT NOT NULL DEFAULT 0,StartPeriod VARCHAR(10),StartMonthName VARCHAR(20),StartYear INT NOT NULL DEFAULT 0,ChequeNo VARCHAR(50),ChequeDate DATE) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // The key (BatchNo, Period) allows one control row per batch in each period. The
            // monthly OtherCreditAdvice tables created in the loop below index that same pair of
            // columns.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".OtherCreditAdviceControl(BatchNo VARCHAR(20) NOT NULL,Period VARCHAR(10) NOT NULL,BatchDate DATE,ChqNo VARCHAR(50),PaymentType VARCHAR(100),PaymentDescription VARCHAR(255),BranchCode VARCHAR(20),PRIMARY KEY(BatchNo,Period)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // PayoutBatchDetails has no key, so one customer account can have many rows.
            // CustomerAcc is its only index.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".PayoutBatchDetails(CustomerAcc VARCHAR(25),PeriodCode VARCHAR(10),Posted ENUM('Y','N') DEFAULT 'N',Amount DOUBLE(15,2) NOT NULL DEFAULT 0,INDEX(CustomerAcc)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // DividendsParameters holds one row per SchemeCode. Several columns defined here are
            // also targeted by the ADD COLUMN statements near the end, which matter only for
            // tables created before those columns existed.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".DividendsParameters(SchemeCode VARCHAR(20) NOT NULL PRIMARY KEY,DisplayOnWebPortal ENUM('Y','N') DEFAULT 'N',CalculateUsingMonthlyShares ENUM('Y','N') DEFAULT 'N',UseBothSharesAndDeposits ENUM('Y','N') DEFAULT 'N',MaximumShares DOUBLE(15,2) NOT NULL DEFAULT 0,AmountPerShare DOUBLE(15,2) NOT NULL DEFAULT 0,RatePerShare DOUBLE(15,2) NOT NULL DEFAULT 0,RateForDeposits DOUBLE(15,2) NOT NULL DEFAULT 0,ProcessingFees DOUBLE(15,2) NOT NULL DEFAULT 0,TaxRate DOUBLE(15,2) NOT NULL DEFAULT 0,ProcessingFeesGL_Acc VARCHAR(25),TaxGL_Acc VARCHAR(25),CreditSharesForNet ENUM('Y','N') DEFAULT 'N',AmountToCreditShares DOUBLE(15,2) NOT NULL DEFAULT 0,DoNotChargeProcessingFees ENUM('Y','N') DEFAULT 'N',NetAmountNotToChargeProcessingFees DOUBLE(15,2) NOT NULL DEFAULT 0,MinimumMembership INT NOT NULL DEFAULT 0,RateType VARCHAR(20),FixedMargin DOUBLE(15,2) NOT NULL DEFAULT 0,Capitalize ENUM('Y','N') DEFAULT 'N',CapitalizeRate DOUBLE(15,2) NOT NULL DEFAULT 0,CapitalizeToScheme VARCHAR(20),EndPeriod VARCHAR(10)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // The primary key (EmployerCode, PayrollNo, SchemeCode) allows one dividend result per
            // member per scheme. MemberNo is nullable and is not part of the key, so members are
            // identified here by employer and payroll number.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ProcessedDividends(MemberNo VARCHAR(20),EmployerCode VARCHAR(20) NOT NULL,PayrollNo VARCHAR(20) NOT NULL,SchemeCode VARCHAR(20) NOT NULL,Posted ENUM('Y','N') DEFAULT 'N',OpeningBalance DOUBLE(15,2) NOT NULL DEFAULT 0,January DOUBLE(15,2) NOT NULL DEFAULT 0,February DOUBLE(15,2) NOT NULL DEFAULT 0,March DOUBLE(15,2) NOT NULL DEFAULT 0,April DOUBLE(15,2) NOT NULL DEFAULT 0,May DOUBLE(15,2) NOT NULL DEFAULT 0,June DOUBLE(15,2) NOT NULL DEFAULT 0,July DOUBLE(15,2) NOT NULL DEFAULT 0,August DOUBLE(15,2) NOT NULL DEFAULT 0,September DOUBLE(15,2) NOT NULL DEFAULT 0,October DOUBLE(15,2) NOT NULL DEFAULT 0,November DOUBLE(15,2) NOT NULL DEFAULT 0,December DOUBLE(15,2) NOT NULL DEFAULT 0,MaximumShares DOUBLE(15,2) NOT NULL DEFAULT 0,TotalDeposits DOUBLE(15,2) NOT NULL DEFAULT 0,TotalShareContribution DOUBLE(15,2) NOT NULL DEFAULT 0,DividendsEarnedOnMaximumShares DOUBLE(15,2) NOT NULL DEFAULT 0,InterestEarnedOnDeposits DOUBLE(15,2) NOT NULL DEFAULT 0,TotalDividendsEarnedBeforeTax DOUBLE(15,2) NOT NULL DEFAULT 0,TotalTaxCharged DOUBLE(15,2) NOT NULL DEFAULT 0,DividendsAfterTaxBeforeDeductingProcessingFees DOUBLE(15,2) NOT NULL DEFAULT 0,ProcessingFees DOUBLE(15,2) NOT NULL DEFAULT 0,DividendsEarnedAfterTaxAndProcessingFees DOUBLE(15,2) NOT NULL DEFAULT 0,RateType VARCHAR(20),FixedMargin DOUBLE(15,2) NOT NULL DEFAULT 0,SentSMS ENUM('Y','N') DEFAULT 'N',PRIMARY KEY(EmployerCode,PayrollNo,SchemeCode)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // DivdPayMode can hold several payout lines for each member. That is why
            // (EmployerCode, PayrollNo) is indexed but not unique.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".DivdPayMode(EmployerCode VARCHAR(20) NOT NULL,PayrollNo VARCHAR(20) NOT NULL,AmountEarned DOUBLE(15,2) NOT NULL DEFAULT 0,PayMode VARCHAR(20),GeneralPayMode VARCHAR(20),LoanSerialNumber VARCHAR(20),AmountToPay DOUBLE(15,2) NOT NULL DEFAULT 0,SchemeCode VARCHAR(20),FOSA_Account VARCHAR(25),ClassCode VARCHAR(20),Posted ENUM('Y','N') DEFAULT 'N',PostToSchemeCode VARCHAR(20),INDEX(EmployerCode,PayrollNo),INDEX(PostToSchemeCode)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // DividendsInstructions rows get an auto-incremented RefID. Posted defaults to 'N',
            // and each member's instructions are found through the (EmployerCode, PayrollNo)
            // index.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".DividendsInstructions(RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,EmployerCode VARCHAR(20),PayrollNo VARCHAR(20),SchemeCode VARCHAR(20),BPType VARCHAR(20),LoanSerialNumber VARCHAR(20),Amount DOUBLE(15,2) NOT NULL DEFAULT 0,CaptureUser VARCHAR(30),PostUser VARCHAR(30),Posted ENUM('Y','N') DEFAULT 'N',BatchDate DATE,PostDate DATE,GroupNo VARCHAR(20),INDEX(EmployerCode,PayrollNo)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });
            // AgentTransactions is created with ClassCode as its only column. Later statements add
            // OtherAccounts, then its index, then its foreign key, in that order, because each
            // step needs the one before it.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".AgentTransactions(ClassCode VARCHAR(20)) ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });

            

            // GeneralTransactions is a double-entry record. Each row names a debit side and a
            // credit side, each with its own type code and account, together with the document it
            // came from.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".GeneralTransactions("; //1
            SQL += "RefID INT NOT NULL PRIMARY KEY NOT NULL AUTO_INCREMENT,";
            SQL += "ClassCode VARCHAR(20) NOT NULL DEFAULT 'BOSA',";
            SQL += "PeriodCode VARCHAR(2) NOT NULL,";
            // The server stamps DateIn when the row is inserted. It is a TIMESTAMP, so MySQL
            // stores it in UTC and shows it in the session time zone.
            SQL += "DateIn TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,";
            SQL += "Amount DOUBLE(15,2) NOT NULL DEFAULT 0,";

            SQL += "DocumentType VARCHAR(100) NOT NULL,";
            SQL += "DocumentNo VARCHAR(100) NOT NULL,";
            SQL += "DocumentDate DATE NOT NULL,";

            SQL += "DrTransType ENUM('O','S','L','I','W','N','P') NOT NULL,"; // O=Other, S=Scheme, L=Loan, I = Investment, W = Shares, N = Non-Interest Earning, P = paybill
            SQL += "CrTransType ENUM('O','S','L','I','W','N','P') NOT NULL,";
            // DrAccount and CrAccount are required. Each is checked together with ClassCode
            // against Main.AccountsList by the foreign keys at the end of the statement.
            SQL += "DrAccount VARCHAR(100) NOT NULL,";
            SQL += "CrAccount VARCHAR(100) NOT NULL,";

            // These scheme, loan-type and loan-serial columns are optional. A foreign key is
            // checked only when none of its columns is NULL, so rows that leave them empty skip
            // the Main.SavingSchemes and Main.LoanTypes checks.
            SQL += "DrSchemeCode VARCHAR(100),";
            SQL += "CrSchemeCode VARCHAR(100),";
            SQL += "DrLoanTypeCode VARCHAR(100),";
            SQL += "CrLoanTypeCode VARCHAR(100),";
            SQL += "DrLoanSerialNumber VARCHAR(100),";
            SQL += "CrLoanSerialNumber VARCHAR(100),";

            // The debit and credit employer/payroll pairs are optional. A pair is checked against
            // Main.MembersMasterFile only when both of its values are set.
            SQL += "DrEmpCode VARCHAR(100),";
            SQL += "DrPayrollNo VARCHAR(100),";
            SQL += "CrEmpCode VARCHAR(100),";
            SQL += "CrPayrollNo VARCHAR(100),";

            SQL += "Description VARCHAR(250) NOT NULL,";

            SQL += "AppraisalUser VARCHAR(20),";
            SQL += "ApprovalUser VARCHAR(20),";
            SQL += "PostUser VARCHAR(20),";

            // The three workflow dates are stored as VARCHAR(20), not DATE. Sorting and range
            // filters on them compare text, which matches date order only if every writer uses a
            // zero-padded year-month-day format.
            SQL += "AppraisalDate VARCHAR(20),";
            SQL += "ApprovalDate VARCHAR(20),";
            SQL += "PostDate VARCHAR(20),";

            // Status has no default. Under strict SQL mode an insert without it is rejected. With
            // strict mode off, MySQL uses the first listed value, 'Appraised'.
            SQL += "Status ENUM('Appraised','Approved','Posted') NOT NULL,";
            SQL += "Posted ENUM('N','Y') NOT NULL DEFAULT 'N',";
            SQL += "ChequeNo VARCHAR(20),";
            SQL += "UserDocNo VARCHAR(20),";
            // BranchCode is required and must exist in Main.Branches, so a row cannot be written
            // for an unknown branch.
            SQL += "BranchCode VARCHAR(20) NOT NULL,";

            // These indexes cover lookups by class and account on either side of the entry, with
            // class alone as a prefix.
            SQL += "INDEX(ClassCode,DrAccount),";
            SQL += "INDEX(ClassCode,CrAccount),";
            SQL += "INDEX(ClassCode),";

            SQL += "INDEX(PeriodCode),";
            SQL += "INDEX(DateIn),";
            SQL += "INDEX(DocumentType),";
            // The DocumentType-led indexes serve listings by type alone or by type with date,
            // period or document number. A query that does not filter on DocumentType cannot use
            // them.
            SQL += "INDEX(DocumentType,DocumentDate),";
            SQL += "INDEX(DocumentType,PeriodCode,DocumentNo),";
            SQL += "INDEX(DocumentType,DocumentDate,DocumentNo),";
            SQL += "INDEX(DocumentType,DocumentNo),";
            SQL += "INDEX(UserDocNo),";
            SQL += "INDEX(BranchCode),";

            // MySQL can use any leftmost prefix of a composite index. This four-column index
            // therefore also serves queries on its first three columns.
            SQL += "INDEX(DocumentType,BranchCode,PeriodCode,Posted),";
            SQL += "INDEX(DocumentType,BranchCode,PeriodCode),";

            SQL += "INDEX(DrSchemeCode),";
            SQL += "INDEX(DrLoanTypeCode),";
            SQL += "INDEX(CrSchemeCode),";
            SQL += "INDEX(CrLoanTypeCode),";
            SQL += "INDEX(Status),";

            // (RefID, Posted) lets a check of whether a given entry has been posted be answered
            // from the index alone.
            SQL += "INDEX(RefID,Posted),";
            SQL += "INDEX(Posted),";

            // Every reference here uses ON DELETE RESTRICT, so Main rows that transactions point
            // at cannot be deleted. ON UPDATE CASCADE carries code changes into these rows. All
            // the referenced Main tables must exist before this statement runs.
            SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,DrAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,CrAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(DrSchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrSchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(DrLoanTypeCode) REFERENCES Main.LoanTypes(LoanTypeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrLoanTypeCode) REFERENCES Main.LoanTypes(LoanTypeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            // The employer/payroll keys reference (EmployerCode, PayrollNo) in
            // Main.MembersMasterFile. InnoDB accepts such a key only if that table has an index
            // led by those two columns in that order.
            SQL += "FOREIGN KEY(DrEmpCode,DrPayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrEmpCode,CrPayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE RESTRICT ON UPDATE CASCADE ";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating GeneralTransactions tables", SQL = SQL }); //2


            // EMailOut is an outgoing mail queue. Rows arrive with EMailSent 'N', and DateSent,
            // LastAttempt, LastError and NumberOfAttempts stay NULL unless the insert or a later
            // update sets them.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".EMailOut("; // 1            
            SQL += "RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,"; //8
            SQL += "EMailFrom VARCHAR(200) NOT NULL,";
            SQL += "EMailTo VARCHAR(200) NOT NULL,";
            SQL += "EMailSubject VARCHAR(200) NOT NULL,";
            SQL += "EMailBody TEXT NOT NULL,";
            SQL += "AttachementPath TEXT,";
            SQL += "DateIn DATETIME,";
            SQL += "DateSent DATETIME,";
            SQL += "LastError TEXT,";
            SQL += "LastAttempt DATETIME,";
            // NumberOfAttempts is INT(3). The (3) is only a display width and does not cap the
            // value at 999.
            SQL += "NumberOfAttempts INT(3),";
            SQL += "AuditUser VARCHAR(20),";
            SQL += "EMailSent ENUM('N','Y') DEFAULT 'N')ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Email tables", SQL = SQL }); //3


            // LoanRefNo is the primary key that the Offset, Guarantor, Witnesses, FXDSecurity and
            // online Docs tables reference, and LoanAppraisals.OnlineApplicationNo references it
            // too. This CREATE must therefore run before any of them. RefID is a separate
            // auto-increment kept unique.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplication(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,"; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL PRIMARY KEY,";
            SQL += "LoanTypeCode VARCHAR(20) NOT NULL,";
            SQL += "MemberNo VARCHAR(20) NOT NULL,";
            SQL += "LoanDate DATE NOT NULL,";
            SQL += "RequestedAmount DOUBLE(15,2) DEFAULT 0 NOT NULL,";
            // RepaymentPeriod defaults to 1, not 0, so an application without a period still has a
            // non-zero divisor for any per-period calculation.
            SQL += "RepaymentPeriod INT NOT NULL DEFAULT 1,";
            SQL += "RepaymentAmount DOUBLE(15,2) DEFAULT 0 NOT NULL,";

            // ProcessStatus, and ManagerApprovalStatus below, are NOT NULL with no default. Every
            // insert must set them when strict mode is on. Otherwise MySQL falls back to the first
            // listed value, 'Pending'.
            SQL += "ProcessStatus ENUM('Pending','Submitted','Appraised','Rejected','UserCancelled') NOT NULL,";

            SQL += "ProcessedBy VARCHAR(20) NOT NULL,";
            SQL += "ProcessedDate DATE,";
            SQL += "RejectionReason VARCHAR(200),";

            SQL += "LoanPurpose VARCHAR(200),";
            SQL += "Instructions VARCHAR(200),";

            SQL += "LoanFormNo VARCHAR(20) DEFAULT NULL,";

            // ManagerApprovalStatus follows the same rule as ProcessStatus: an insert must set it
            // under strict mode, and otherwise MySQL stores the first listed value, 'Pending'.
            SQL += "ManagerApprovalStatus ENUM('Pending','Rejected','Accepted') NOT NULL,";
            SQL += "ManagerApprovalDate DATE,";
            SQL += "ManagerComments VARCHAR(200),";
            SQL += "ManagerMemberNo VARCHAR(20),";

            SQL += "ExternalUserID VARCHAR(20),";
            SQL += "SubmissionDate DATETIME,";

            SQL += "NorminatedExternalUserID VARCHAR(20),";

            // idxPStatus has an explicit name. The other indexes take MySQL's default names, which
            // are based on their first column.
            SQL += "INDEX idxPStatus(ProcessStatus),";
            SQL += "INDEX(MemberNo),";
            // The applicant, the manager and the nominated external user are each checked against
            // Main. Because these keys use RESTRICT, a member or external user named on an
            // application cannot be deleted.
            SQL += "FOREIGN KEY(MemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(ManagerMemberNo),";
            SQL += "FOREIGN KEY(ManagerMemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(ExternalUserID),";
            SQL += "FOREIGN KEY(ExternalUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(NorminatedExternalUserID),";
            SQL += "FOREIGN KEY(NorminatedExternalUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(LoanTypeCode),";
            SQL += "FOREIGN KEY(LoanTypeCode) REFERENCES Main.LoanTypes(LoanTypeCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1

            // Re-declaring ProcessStatus with the full list leaves a current table unchanged and
            // brings an older table's list up to these five values. MySQL keeps stored values as
            // long as each one is still in the new list. Appending new members at the end keeps
            // their stored positions.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication CHANGE COLUMN ProcessStatus ProcessStatus ENUM('Pending','Submitted','Appraised','Rejected','UserCancelled') NOT NULL";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // This ALTER and the ones after it bring older copies of the table up to date. On a
            // table just created with SubmissionDate, it fails with a duplicate-column error,
            // which the loop counts before moving on.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN SubmissionDate DATETIME";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // SubSector2Code is added first, then indexed as xdSS2C2, then tied by constraint
            // fkxdSS2C2 to a sub-sector table in Main. Each step needs the one before it, so these
            // three must stay in this order.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN SubSector2Code VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // The index has an explicit name, so a rerun fails with a duplicate name instead of
            // quietly creating a second index on the same column.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD INDEX xdSS2C2(SubSector2Code)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD CONSTRAINT fkxdSS2C2 FOREIGN KEY(SubSector2Code) REFERENCES Main.SASRASubSectors2(SubSector2Code) ON DELETE RESTRICT ON UPDATE CASCADE";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // PaymentMode is NOT NULL with the default 'BANK', so rows that already exist when the
            // column is added all receive 'BANK'.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN PaymentMode ENUM('BANK','FOSA','MOBILE','CASH') NOT NULL DEFAULT 'BANK'";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN MobilePaymentType VARCHAR(20) DEFAULT NULL ";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN FOSAAccount VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // ClassCode defaults to 'BOSA', so existing rows get that class. It pairs with
            // FOSAAccount in the composite foreign key added further down.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN ClassCode VARCHAR(20) DEFAULT 'BOSA'";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // idxFAcc covers lookups by FOSAAccount alone. The composite idxFAccCls that follows
            // is the index the constraint fkFAccCls relies on.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD INDEX idxFAcc(FOSAAccount)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD INDEX idxFAccCls(ClassCode,FOSAAccount)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // fkFAccCls checks (ClassCode, FOSAAccount) against Main.MembersAccounts. Rows where
            // FOSAAccount is NULL are not checked, so applications paid by other modes can leave
            // it empty.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD CONSTRAINT fkFAccCls FOREIGN KEY(ClassCode,FOSAAccount) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE RESTRICT ON UPDATE CASCADE";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN BankName VARCHAR(200)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN BankAccountNo VARCHAR(30)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN MobileNo VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // IsQueued is a SMALLINT flag that defaults to 0, so every row that already exists
            // when the column is added starts at 0.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN  IsQueued SMALLINT NOT NULL DEFAULT 0";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // TransDateTime defaults to the server's current time, so new rows that leave it out
            // are stamped at insert.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN TransDateTime DATETIME DEFAULT CURRENT_TIMESTAMP()";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            // Each offset belongs to one application through LoanRefNo. OffsetType is required and
            // takes one of four single-letter codes, and ApprovalStatus starts as 'Pending'.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplicationOffset(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,"; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
            SQL += "OffsetType ENUM('S','L','I','O') NOT NULL,";
            SQL += "SchemeCode VARCHAR(20),";
            SQL += "LoanSerialNo VARCHAR(20),";
            SQL += "OtherAccount VARCHAR(20),ClassCode VARCHAR(20),";
            SQL += "Amount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "ApproverUserID VARCHAR(20),";
            SQL += "ApproverDate DATE,";
            // ApprovalStatus starts as 'Pending' when an insert leaves it out, and accepts only
            // 'Accepted', 'Rejected' and 'Pending'.
            SQL += "ApprovalStatus ENUM('Accepted','Rejected','Pending') NOT NULL DEFAULT 'Pending',";
            SQL += "INDEX(LoanRefNo),";
            SQL += "INDEX(ApproverUserID),";
            SQL += "INDEX(ClassCode,OtherAccount),";
            SQL += "FOREIGN KEY(ApproverUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
            // This reference names DBName explicitly, so offsets point at applications in the same
            // yearly database. ON DELETE CASCADE deletes an application's offsets along with it.
            SQL += "FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,OtherAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationOffsets", SQL = SQL }); // 1


            // The primary key (LoanRefNo, GuarantorMemberNo) lets a member guarantee a given
            // application only once. MySQL makes primary-key columns NOT NULL, so
            // GuarantorMemberNo is required even though it is declared without NOT NULL.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplicationGuarantor("; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
            SQL += "GuarantorMemberNo VARCHAR(20),";
            SQL += "RequestedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            // GuarantorResponse starts as 'Pending'. AcceptedAmount stays 0 until it is set, so it
            // can differ from RequestedAmount.
            SQL += "GuarantorResponse ENUM('Pending','Accepted','Rejected') DEFAULT 'Pending' NOT NULL,";
            SQL += "AcceptedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "ResponseDate DATE,";
            SQL += "GuarantorNotes VARCHAR(200),";
            SQL += "PRIMARY KEY(LoanRefNo,GuarantorMemberNo),";
            SQL += "INDEX(GuarantorMemberNo),";
            SQL += "FOREIGN KEY(GuarantorMemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(LoanRefNo),";
            // Deleting an application cascades to its guarantor rows. The RESTRICT key on
            // GuarantorMemberNo blocks deleting a member who is still listed as a guarantor.
            SQL += "FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationGuarantors", SQL = SQL }); // 1

            // RequestTimeStamp and ResponseTimeStamp do not appear in the CREATE above. These two
            // ALTERs therefore succeed on a new table as well as on an older one, and fail only on
            // a rerun.
            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplicationGuarantor ADD COLUMN RequestTimeStamp TIMESTAMP DEFAULT CURRENT_TIMESTAMP";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationGuarantors", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplicationGuarantor ADD COLUMN ResponseTimeStamp DATETIME";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationGuarantors", SQL = SQL }); // 1


            // Witnesses follow the same pattern as guarantors: one row per witness per
            // application, a composite key that makes WitnessMemberNo required, and cascade delete
            // from the application.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplicationWitnesses("; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
            SQL += "WitnessMemberNo VARCHAR(20),";
            SQL += "WitnessResponse ENUM('Pending','Accepted','Rejected') DEFAULT 'Pending' NOT NULL,";
            SQL += "ResponseDate DATE,";
            // RequestDate is part of this CREATE, unlike the guarantor timestamps, so no separate
            // ALTER is needed to add it.
            SQL += "WitnessNotes VARCHAR(200),RequestDate DATETIME,";
            SQL += "PRIMARY KEY(LoanRefNo,WitnessMemberNo),";
            SQL += "INDEX(WitnessMemberNo),";
            SQL += "FOREIGN KEY(WitnessMemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(LoanRefNo),";
            SQL += "FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationWitnesses", SQL = SQL }); // 1

            // FXDSecurity lists the savings schemes or fixed-deposit accounts pledged against an
            // application. Its rows are removed when the application is deleted.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplicationFXDSecurity("; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
            // FXDType is required and limited to 'S' or 'F'. With strict mode off, an omitted
            // value becomes 'S', the first one listed.
            SQL += "FXDType ENUM('S','F') NOT NULL,";
            SQL += "SchemeCode VARCHAR(20) ,";
            SQL += "FXDAccountNo VARCHAR(20) ,ClassCode VARCHAR(20) DEFAULT 'BOSA',";
            SQL += "Balance DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "AmountToUse DOUBLE(15,2) NOT NULL DEFAULT 0,";
            // MySQL unique keys allow repeated NULLs. (LoanRefNo, SchemeCode) therefore limits
            // each scheme to one row per application only when SchemeCode is set, and the same
            // holds for FXDAccountNo.
            SQL += "UNIQUE KEY(LoanRefNo,SchemeCode),";
            SQL += "UNIQUE KEY(LoanRefNo,FXDAccountNo),";
            SQL += "INDEX(LoanRefNo),";
            SQL += "INDEX(SchemeCode),";
            SQL += "INDEX(FXDAccountNo),";
            SQL += "FOREIGN KEY(SchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            // The account key pairs ClassCode, which defaults to 'BOSA', with FXDAccountNo against
            // Main.MembersAccounts. It is checked only when FXDAccountNo is not NULL.
            SQL += "FOREIGN KEY(ClassCode,FXDAccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationFXDSecurity", SQL = SQL }); // 1

            if (!Utils.bolIsSaccoIxberix) // not needed for that sacco as it already runs with the online database
            {
                // the documents are stored in the online database
                string OnlineDBName = DBName.Replace("BOSA", "MOLA");
                // The online name is DBName with every occurrence of "BOSA" replaced by "MOLA",
                // matching case exactly. For example, "BOSA2023" gives "MOLA2023". If DBName
                // contains no "BOSA", OnlineDBName equals DBName and the documents table is
                // created in the yearly database itself.
                SQL = "CREATE DATABASE IF NOT EXISTS " + OnlineDBName;
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });
                // MemberLoanApplicationDocs lives in the online database. DocID must be unique
                // across all applications, and DocData is a MEDIUMBLOB, limited to about 16 MB per
                // document.
                SQL = "CREATE TABLE IF NOT EXISTS " + OnlineDBName + ".MemberLoanApplicationDocs("; // 1
                SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
                SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
                SQL += "DocID VARCHAR(100) NOT NULL UNIQUE,";
                SQL += "DocDate DATE,";
                SQL += "DocType VARCHAR(100),";
                SQL += "Notes TEXT,";
                SQL += "FileName TEXT,";
                SQL += "DocData MEDIUMBLOB,";
                // The foreign key crosses databases into DBName.MemberLoanApplication, which
                // InnoDB allows on one server. The yearly table must already exist, and deleting
                // an application deletes its documents.
                SQL += "INDEX(LoanRefNo), FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
                SQL += ")ENGINE =INNODB";
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

                // Re-declaring DocType leaves a current table as it is. The ADD COLUMN statements
                // that follow add columns missing from the CREATE, so they succeed on a fresh
                // table and fail only on a rerun.
                SQL = "ALTER TABLE " + OnlineDBName + ".MemberLoanApplicationDocs CHANGE COLUMN DocType DocType VARCHAR(100)"; // 1
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

                SQL = "ALTER TABLE " + OnlineDBName + ".MemberLoanApplicationDocs ADD COLUMN FileExtension VARCHAR(20)"; // 1
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

                // FileSize is DOUBLE(15,5) with a default of 0, so documents stored before this
                // column existed read as size 0.
                SQL = "ALTER TABLE " + OnlineDBName + ".MemberLoanApplicationDocs ADD COLUMN FileSize DOUBLE(15,5) NOT NULL DEFAULT 0"; // 1
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

                SQL = "ALTER TABLE " + OnlineDBName + ".MemberLoanApplicationDocs ADD COLUMN FileMimeType VARCHAR(100)"; // 1
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

                SQL = "ALTER TABLE " + OnlineDBName + ".MemberLoanApplicationDocs ADD COLUMN FileUserNotes VARCHAR(255)"; // 1
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

                SQL = "ALTER TABLE " + OnlineDBName + ".MemberLoanApplicationDocs ADD COLUMN UploadDateTime DATETIME"; // 1
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

                SQL = "ALTER TABLE " + OnlineDBName + ".MemberLoanApplicationDocs ADD COLUMN FileSavePath TEXT"; // 1
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });
            }


            // LoanCommitteeApproval records one response per committee user per appraised loan. It
            // must run after LoanAppraisals, which its foreign key targets.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".LoanCommitteeApproval("; // 1
            SQL += "LoanSerialNumber VARCHAR(20) NOT NULL,";
            SQL += "CommitteeResponse ENUM('Approved','Rejected','Pending') NOT NULL DEFAULT 'Pending',";
            // CommitteeResponseDate is NOT NULL with no default, so under strict mode every insert
            // must supply it, even while the response is still 'Pending'.
            SQL += "CommitteeResponseDate DATE NOT NULL,";
            SQL += "CommitteeComments VARCHAR(250),";
            SQL += "CommitteeUserID VARCHAR(20) NOT NULL,";
            SQL += "PRIMARY KEY(LoanSerialNumber,CommitteeUserID),";
            SQL += "INDEX(CommitteeUserID),";
            SQL += "FOREIGN KEY(CommitteeUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(LoanSerialNumber),";
            // Deleting an appraisal cascades to its committee responses. The RESTRICT key on
            // CommitteeUserID keeps a committee user who has responded from being deleted in
            // Main.ExternalUsers.
            SQL += "FOREIGN KEY(LoanSerialNumber) REFERENCES " + DBName + ".LoanAppraisals(LoanSerialNumber) ON DELETE CASCADE ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating LoanCommitteeApprovals", SQL = SQL }); // 1

            
            // These ALTERs extend LoanAppraisals, whose CREATE has none of these columns. They
            // therefore succeed on a new database and fail only when the columns are already
            // there.
            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN OnlineApplicationNo VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN OnlineApplicationDBName VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN MemberAcceptance ENUM('Pending','Accepted','Rejected') NOT NULL DEFAULT 'Pending'"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN MemberAcceptanceComments VARCHAR(200)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN MemberAcceptanceDate DATE"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            // The index iOLAN must exist before constraint xOLAN is added, so the constraint uses
            // it instead of InnoDB creating another.
            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD INDEX iOLAN(OnlineApplicationNo)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            // xOLAN links an appraisal back to its online application with ON DELETE RESTRICT.
            // Once an appraisal points at a LoanRefNo, that application and its cascading child
            // rows can no longer be deleted. Both column types are VARCHAR(20), as InnoDB requires
            // compatible types.
            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD CONSTRAINT xOLAN FOREIGN KEY(OnlineApplicationNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE RESTRICT ON UPDATE CASCADE"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN HRComments VARCHAR(250)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            // HRResponse is NOT NULL with the default 'Pending', so appraisals that exist when the
            // column is added all start as 'Pending'.
            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN HRResponse ENUM('Pending','Approved','Rejected') NOT NULL DEFAULT 'Pending' "; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN HRResponseDate DATE"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN HRUserID VARCHAR(250)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            // As with iOLAN, the index iHRID is added before constraint xHRID. The constraint then
            // checks HRUserID against Main.ExternalUsers only when it is set.
            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD INDEX iHRID(HRUserID)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD CONSTRAINT xHRID FOREIGN KEY(HRUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            //--------------------------------------------------------
            // added 14/02/2016
            //---------------------------------------------------------
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL });

            // SysTransNo is unique here because ShopTransactionsPayments and
            // ShopTransactionsDetails reference it. InnoDB requires the referenced column to be
            // indexed. DocNo is unique too, so each shop document is recorded once.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopTransactions("; //1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "TransactionType VARCHAR(50),";
            SQL += "PeriodCode VARCHAR(2) NOT NULL,";
            // PeriodCode is limited to two characters, the same width as the PeriodCode columns of
            // the other shop tables below.
            SQL += "SysTransNo VARCHAR(50) NOT NULL UNIQUE,";
            SQL += "PostDate DATE,";
            SQL += "RefDate DATE,";
            SQL += "RecAuditDate TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,";
            SQL += "DocNo VARCHAR(50) NOT NULL UNIQUE,";

            SQL += "SalesOrderNo VARCHAR(20),";
            SQL += "PurchaseOrderNo VARCHAR(20),";
            SQL += "CustomerCode VARCHAR(20),";
            SQL += "SupplierCode VARCHAR(20),";
            SQL += "Description TEXT,";
            SQL += "Model VARCHAR(200),";
            SQL += "SerialNo VARCHAR(100),";         
            // BranchCode is required. SourceBranchCode and DestinationBranchCode are optional. All
            // three are checked against Main.Branches when set.
            SQL += "BranchCode VARCHAR(20) NOT NULL,";
            SQL += "SourceBranchCode VARCHAR(20),";
            SQL += "DestinationBranchCode VARCHAR(20),";
            SQL += "DocStatus VARCHAR(20),";
            SQL += "Posted ENUM('Y','N') DEFAULT 'N',";
            SQL += "CaptureUser VARCHAR(20),";
            SQL += "ApproveUser VARCHAR(20),";
            SQL += "PostUser VARCHAR(20),";
            
            SQL += "SalesPerson VARCHAR(50),";
            SQL += "InvoiceNo VARCHAR(20),";
            SQL += "BillNo VARCHAR(20),";
            SQL += "ReceiptNo VARCHAR(20),";

            // Every amount defaults to 0, so a transaction that is saved before its totals are
            // worked out reads as zero instead of NULL.
            SQL += "TransTotalAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "DiscountAllowed DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "DiscountReceived DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "TotalTax DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "NetAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "UnclearedBalance DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "TransDate DATE,";
            SQL += "TransTime TIME,";
            SQL += "INDEX(TransactionType),";
            SQL += "INDEX(CustomerCode),";
            SQL += "INDEX(SupplierCode),";
            SQL += "INDEX(SysTransNo),";
            SQL += "INDEX(PeriodCode),";
            SQL += "INDEX(PostDate),";
            SQL += "INDEX(TransDate),";
            SQL += "INDEX(RefDate),";
            SQL += "INDEX(Posted),";
            SQL += "INDEX(DocStatus),";
            SQL += "INDEX(DocNo),";
            SQL += "INDEX(SalesOrderNo),";
            SQL += "INDEX(PurchaseOrderNo),";
            SQL += "INDEX(InvoiceNo),";
            SQL += "INDEX(BillNo),";
            SQL += "INDEX(ReceiptNo),";
            SQL += "INDEX(CaptureUser),";
            SQL += "INDEX(PostUser),";
            SQL += "INDEX(ApproveUser),";
            // Customers, suppliers and branches referenced by a shop transaction cannot be deleted
            // from Main, because of ON DELETE RESTRICT.
            SQL += "FOREIGN KEY(SupplierCode) REFERENCES Main.ShopSuppliers(SupplierCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(CustomerCode) REFERENCES Main.ShopCustomers(CustomerCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(SourceBranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(DestinationBranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1
            
            // added 22/11/2019
            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalStatus ENUM('NA','Requested','Approved','Rejected','Reversed') NOT NULL DEFAULT 'NA'";
            // None of the Reversal*, ChangeBack or PrepaidAmount columns are in the CREATE. These
            // ALTERs therefore apply to new and old tables alike, and rows that already exist get
            // ReversalStatus 'NA'.
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversedRequestedBy VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalReason VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            // ReversalRequestDate and ReversalPostDate are stored as VARCHAR(20), not DATE, so
            // filtering on them compares text.
            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalRequestDate VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalPostedBy VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalPostDate VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            // ChangeBack and PrepaidAmount are NOT NULL with a default of 0, so older transactions
            // read as 0 for both.
            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ChangeBack DOUBLE(15,2) NOT NULL DEFAULT 0";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN PrepaidAmount DOUBLE(15,2) NOT NULL DEFAULT 0";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1


            // ShopTransactionsPayments needs ShopTransactions to exist, because its SysTransNo
            // foreign key targets that table's unique column.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopTransactionsPayments("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "PeriodCode VARCHAR(20) NOT NULL,";
            SQL += "SysTransNo VARCHAR(50) NOT NULL,";
            SQL += "PaymentType VARCHAR(50) NOT NULL,";

            SQL += "Description VARCHAR(150),";
            SQL += "PaymentDate DATE,";
            SQL += "Amount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "ClassCode VARCHAR(20),";
            SQL += "DebitAccount VARCHAR(20) NOT NULL,";
            SQL += "CreditAccount VARCHAR(20) NOT NULL,";
            SQL += "DocNo VARCHAR(20) NOT NULL,";
            SQL += "ReferenceNo VARCHAR(20),";
            SQL += "ChequeNo VARCHAR(20),";

            SQL += "INDEX(SysTransNo),";
            SQL += "INDEX(PaymentType),";
            SQL += "INDEX(ClassCode,DebitAccount),";
            SQL += "INDEX(ClassCode,CreditAccount),";
            SQL += "INDEX(PeriodCode),";
            SQL += "INDEX(DocNo),";
            SQL += "INDEX(ChequeNo),";
            SQL += "INDEX(ReferenceNo),";
            // The unique key (SysTransNo, PaymentType) allows one payment row per payment type per
            // transaction. A second row of the same type fails, so a split payment must use
            // different types.
            SQL += "UNIQUE KEY(SysTransNo,PaymentType),";
            SQL += "INDEX(PaymentDate),";
            SQL += "INDEX(DocNo),";
            SQL += "FOREIGN KEY(ClassCode,DebitAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(ClassCode,CreditAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            // ON DELETE RESTRICT blocks deleting a shop transaction that still has payment rows.
            // ON UPDATE CASCADE carries a changed SysTransNo into them.
            SQL += "FOREIGN KEY(SysTransNo) REFERENCES " + DBName + ".ShopTransactions(SysTransNo) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            // ShopTransactionsDetails holds the item lines of a shop transaction. It must follow
            // ShopTransactions and come before ShopTransactionsTaxDetails.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopTransactionsDetails("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "RowNo INT NOT NULL,";
            SQL += "SysTransNo VARCHAR(50) NOT NULL,";
            SQL += "ItemSysCode VARCHAR(50) NOT NULL,";
            SQL += "Description TEXT,";
            SQL += "Quantity DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "Price DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "ItemDiscount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "PercentageDiscount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "INDEX(SysTransNo),";
            SQL += "INDEX(ItemSysCode),";
            SQL += "INDEX(RowNo),";
            // The primary key (SysTransNo, ItemSysCode, RowNo) lets the same item appear on
            // several lines of one transaction, as long as each line has its own RowNo.
            SQL += "PRIMARY KEY(SysTransNo,ItemSysCode,RowNo),";
            SQL += "FOREIGN KEY(ItemSysCode) REFERENCES Main.ShopInventory(ItemSysCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(SysTransNo) REFERENCES " + DBName + ".ShopTransactions(SysTransNo) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL }); //1

            // ShopInventoryMovement records each stock movement, with QuantityIn and QuantityOut
            // kept in separate columns that both default to 0.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopInventoryMovement("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "ItemSysCode VARCHAR(50) NOT NULL,";
            SQL += "BranchCode VARCHAR(20),";
            SQL += "DocDate DATE,";
            SQL += "TransDate DATE,";
            SQL += "PeriodCode VARCHAR(2) NOT NULL,";
            SQL += "AuditUser VARCHAR(20),";
            SQL += "TransType VARCHAR(50),";
            SQL += "DocNo VARCHAR(50),";
            SQL += "Description VARCHAR(250),";
            // A movement row normally fills only one of QuantityIn and QuantityOut, and the other
            // stays 0. Net stock for an item is then the sum of In minus the sum of Out.
            SQL += "QuantityIn DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "QuantityOut DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "CostPrice DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "SellPrice DOUBLE(15,2) NOT NULL DEFAULT 0,";            
            SQL += "INDEX(ItemSysCode),";
            SQL += "INDEX(BranchCode),";
            // The (ItemSysCode, BranchCode) index serves lookups per item per branch. Its leading
            // column also covers lookups by item alone.
            SQL += "INDEX(ItemSysCode,BranchCode),";
            SQL += "INDEX(DocDate),";
            SQL += "INDEX(AuditUser),";
            SQL += "INDEX(DocNo),";
            SQL += "INDEX(TransType),";            
            SQL += "FOREIGN KEY(ItemSysCode) REFERENCES Main.ShopInventory(ItemSysCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Movement Tables", SQL = SQL }); // 1

            // ShopTransactionsTaxDetails breaks each item line down by tax code and needs
            // ShopTransactionsDetails to already exist.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopTransactionsTaxDetails("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "RowNo INT NOT NULL,";
            SQL += "SysTransNo VARCHAR(50) NOT NULL,";
            SQL += "ItemSysCode VARCHAR(50) NOT NULL,";
            SQL += "TaxCode VARCHAR(20) NOT NULL,";
            SQL += "TaxPercentage DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "Price DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "TaxAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "PriceLessTax  DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "INDEX(SysTransNo),";
            SQL += "INDEX(ItemSysCode),";
            SQL += "INDEX(TaxCode),";
            SQL += "INDEX(SysTransNo,ItemSysCode,RowNo),";
            // Adding TaxCode to the line key gives one row per tax per line. An item line taxed
            // under two codes has two rows.
            SQL += "PRIMARY KEY(SysTransNo,ItemSysCode,RowNo,TaxCode),";
            SQL += "FOREIGN KEY(ItemSysCode) REFERENCES Main.ShopInventory(ItemSysCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(TaxCode) REFERENCES Main.TaxParam(TaxCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            // The three-column reference matches the column order of ShopTransactionsDetails'
            // primary key, which InnoDB requires. It also blocks deleting an item line that still
            // has tax rows.
            SQL += "FOREIGN KEY(SysTransNo,ItemSysCode,RowNo) REFERENCES " + DBName + ".ShopTransactionsDetails(SysTransNo,ItemSysCode,RowNo) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL }); //1

            // ShopInvoiceStatement is a running debit/credit ledger for customers and suppliers.
            // SysTransNo and DocNo are not unique here, so one transaction can produce several
            // statement lines.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopInvoiceStatement("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "ActivityRef VARCHAR(10),";
            SQL += "TransactionType VARCHAR(50),";
            SQL += "PeriodCode VARCHAR(2) NOT NULL,";
            SQL += "SysTransNo VARCHAR(50) NOT NULL,";
            SQL += "PostDate DATE,";
            SQL += "TransDate DATE,";
            SQL += "TransTime TIME,";
            SQL += "RecAuditDate TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,";
            SQL += "DocNo VARCHAR(50) NOT NULL,";
            SQL += "CustomerCode VARCHAR(20),";
            SQL += "SupplierCode VARCHAR(20),";
            SQL += "Description TEXT,";
            SQL += "BranchCode VARCHAR(20) NOT NULL,";
            SQL += "RefUser VARCHAR(20),";
            SQL += "InvoiceNo VARCHAR(20),";
            SQL += "ReceiptNo VARCHAR(20),";
            // Debit and Credit default to 0, so a statement line normally sets only one of them.
            SQL += "Debit DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "Credit DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "INDEX(CustomerCode),";
            SQL += "INDEX(SupplierCode),";
            SQL += "INDEX(SysTransNo),";
            SQL += "INDEX(ActivityRef),";
            SQL += "INDEX(TransactionType),";
            SQL += "INDEX(PeriodCode),";
            SQL += "INDEX(PostDate),";
            SQL += "INDEX(TransDate),";
            SQL += "INDEX(DocNo),";
            SQL += "INDEX(InvoiceNo),";
            SQL += "INDEX(ReceiptNo),";
            SQL += "INDEX(RefUser),";
            SQL += "FOREIGN KEY(SupplierCode) REFERENCES Main.ShopSuppliers(SupplierCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(CustomerCode) REFERENCES Main.ShopCustomers(CustomerCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL }); //1

            // ActivityRef is widened from 10 to 100 characters. Like the first DROP that follows,
            // this statement has no database prefix and acts on the current database.
            SQL = "ALTER TABLE ShopInvoiceStatement CHANGE COLUMN ActivityRef ActivityRef VARCHAR(100)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL }); //1

            // remove unecessary unique keys that causes the ShopInvoiceStatement to truncate         
            SQL = "ALTER table ShopInvoiceStatement DROP KEY DocNo";
            // DROP KEY matches by key name, and MySQL names an unnamed key after its first column.
            // So DocNo here and SysTransNo below refer to whichever key carries that name. If no
            // key has that name, the statement fails and is counted.
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL });
            // remove unecessary unique keys that causes the ShopInvoiceStatement to truncate         
            SQL = "ALTER table " + DBName + ".ShopInvoiceStatement DROP KEY SysTransNo";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL });


            // ShopDrCrNotes records debit and credit notes. DocType is required and limited to
            // 'Customer', 'Supplier' or 'Other'.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopDrCrNotes("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "DocType ENUM('Customer','Supplier','Other') NOT NULL,";
            SQL += "SysTransNo VARCHAR(20),";
            SQL += "ClassCode VARCHAR(20),";
            SQL += "TransDate DATE,";
            SQL += "TransTime TIME,";
            SQL += "DocDate DATE,";
            SQL += "DrCustomerCode VARCHAR(20),";
            SQL += "CrCustomerCode VARCHAR(20),";
            SQL += "DrAccNo VARCHAR(20),";
            SQL += "CrAccNo VARCHAR(20),";
            SQL += "DrSupplierCode VARCHAR(20),";
            SQL += "CrSupplierCode VARCHAR(20),";
            SQL += "Amount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "Description VARCHAR(200) NOT NULL,";
            SQL += "DrInvoiceNo VARCHAR(50),";
            SQL += "CrInvoiceNo VARCHAR(50),";
            SQL += "CaptureUser VARCHAR(20),";
            SQL += "CaptureDate VARCHAR(20),";
            SQL += "PeriodCode VARCHAR(2),";
            // Status starts as 'Captured' and accepts only 'Captured', 'Posted' or 'Rejected'. The
            // Reject* and Post* columns record who moved the note and when.
            SQL += "Status ENUM('Captured','Posted','Rejected') NOT NULL DEFAULT 'Captured',";
            SQL += "RejectReason VARCHAR(200),";
            SQL += "RejectUser VARCHAR(20),";
            SQL += "RejectDate DATE,";
            SQL += "PostUser VARCHAR(20),";
            SQL += "PostDate DATE,";
            SQL += "INDEX(DrCustomerCode),";
            SQL += "INDEX(CrCustomerCode),";
            SQL += "INDEX(DrSupplierCode),";
            SQL += "INDEX(CrSupplierCode),";
            SQL += "INDEX(ClassCode,DrAccNo),";
            SQL += "INDEX(ClassCode,CrAccNo),";
            SQL += "INDEX(SysTransNo),";
            SQL += "INDEX(TransDate),";
            SQL += "INDEX(DrInvoiceNo),";
            SQL += "INDEX(CrInvoiceNo),";
            // Each customer, supplier and account column is checked only when it is set. A note
            // therefore fills just the sides its DocType uses and leaves the others NULL.
            SQL += "FOREIGN KEY(DrCustomerCode) REFERENCES Main.ShopCustomers(CustomerCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrCustomerCode) REFERENCES Main.ShopCustomers(CustomerCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(DrSupplierCode) REFERENCES Main.ShopSuppliers(SupplierCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrSupplierCode) REFERENCES Main.ShopSuppliers(SupplierCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,DrAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,CrAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Dr,Cr Tables", SQL = SQL }); //1


            // ShopInventoryReconciliation keeps one row per stock-count batch. The shortage and
            // surplus accounts are both required and are checked with ClassCode against
            // Main.AccountsList.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopInventoryReconciliation("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            // BatchNo is unique because ShopInventoryReconciliationDetails references it as its
            // parent key.
            SQL += "BatchNo VARCHAR(20) NOT NULL UNIQUE,";
            SQL += "BatchDate DATE,";
            SQL += "PeriodCode VARCHAR(2),";
            SQL += "AsAtDate DATE NOT NULL,";
            SQL += "BranchCode VARCHAR(20) NOT NULL,";
            SQL += "ClassCode VARCHAR(20) NOT NULL,";
            SQL += "ShortageAccount VARCHAR(20) NOT NULL,";
            SQL += "SurplusAccount VARCHAR(20)  NOT NULL,";
            SQL += "CreateUser VARCHAR(20),";
            SQL += "CreateDate DATE,";
            SQL += "PostUser VARCHAR(20),";
            SQL += "PostDate DATE,";
            SQL += "ApprovalUser VARCHAR(20),";
            SQL += "ApprovalDate DATE,";
            // BatchStatus starts as 'Captured'. Notes is NOT NULL with no default, so under strict
            // mode a batch cannot be saved without notes.
            SQL += "BatchStatus ENUM('Captured','Approved','Posted','Rejected') NOT NULL DEFAULT 'Captured',";
            SQL += "SurplusAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "ShortageAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "Notes VARCHAR(200) NOT NULL,";
            SQL += "RejectReason VARCHAR(200),";
            SQL += "RejectUser VARCHAR(20),";
            SQL += "RejectDate DATE,";
            SQL += "INDEX(BatchNo),";
            SQL += "INDEX(BatchDate),";
            SQL += "INDEX(BranchCode),";
            SQL += "INDEX(ClassCode,ShortageAccount),";
            SQL += "INDEX(ClassCode,SurplusAccount),";
            SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,ShortageAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,SurplusAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL }); //1


            // ShopInventoryReconciliationDetails holds the counted lines of a batch and must
            // follow ShopInventoryReconciliation.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopInventoryReconciliationDetails("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "BatchNo VARCHAR(20) NOT NULL,";
            SQL += "ItemSysCode VARCHAR(20) NOT NULL,";
            SQL += "SystemQuantity DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "UserQuantity DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "DiffQuantity DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "BuyingPrice DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "SellingPrice DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "SystemValue  DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "UserValue DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "DiffValue DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "EditUser VARCHAR(20),";
            SQL += "Notes TEXT,";
            SQL += "INDEX(ItemSysCode),";
            SQL += "INDEX(BatchNo),";
            // The primary key (BatchNo, ItemSysCode) allows each item to be counted once per
            // batch. ON DELETE RESTRICT blocks deleting a batch that still has lines.
            SQL += "PRIMARY KEY(BatchNo,ItemSysCode),";
            SQL += "FOREIGN KEY(BatchNo) REFERENCES " + DBName + ".ShopInventoryReconciliation(BatchNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ItemSysCode) REFERENCES Main.ShopInventory(ItemSysCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL });

            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".GeneralTransactions("; //1
            SQL += "RefID INT NOT NULL PRIMARY KEY NOT NULL AUTO_INCREMENT,";
            SQL += "ClassCode VARCHAR(20) NOT NULL DEFAULT 'BOSA',";
            SQL += "PeriodCode VARCHAR(2) NOT NULL,";
            SQL += "DateIn TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,";
            SQL += "Amount DOUBLE(15,2) NOT NULL DEFAULT 0,";

            SQL += "DocumentType VARCHAR(100) NOT NULL,";
            SQL += "DocumentNo VARCHAR(100) NOT NULL,";
            SQL += "DocumentDate DATE NOT NULL,";

            SQL += "DrTransType ENUM('O','S','L','I','W','N','P') NOT NULL,"; // O=Other, S=Scheme, L=Loan, I = Investment, W = Shares, N = Non-Interest Earning, P = paybill
            SQL += "CrTransType ENUM('O','S','L','I','W','N','P') NOT NULL,";
            SQL += "DrAccount VARCHAR(100) NOT NULL,";
            SQL += "CrAccount VARCHAR(100) NOT NULL,";

            SQL += "DrSchemeCode VARCHAR(100),";
            SQL += "CrSchemeCode VARCHAR(100),";
            SQL += "DrLoanTypeCode VARCHAR(100),";
            SQL += "CrLoanTypeCode VARCHAR(100),";
            SQL += "DrLoanSerialNumber VARCHAR(100),";
            SQL += "CrLoanSerialNumber VARCHAR(100),";

            SQL += "DrEmpCode VARCHAR(100),";
            SQL += "DrPayrollNo VARCHAR(100),";
            SQL += "CrEmpCode VARCHAR(100),";
            SQL += "CrPayrollNo VARCHAR(100),";

            SQL += "Description VARCHAR(250) NOT NULL,";

            SQL += "AppraisalUser VARCHAR(20),";
            SQL += "ApprovalUser VARCHAR(20),";
            SQL += "PostUser VARCHAR(20),";

            SQL += "AppraisalDate VARCHAR(20),";
            SQL += "ApprovalDate VARCHAR(20),";
            SQL += "PostDate VARCHAR(20),";

            SQL += "Status ENUM('Appraised','Approved','Posted') NOT NULL,";
            SQL += "Posted ENUM('N','Y') NOT NULL DEFAULT 'N',";
            SQL += "ChequeNo VARCHAR(20),";
            SQL += "UserDocNo VARCHAR(20),";
            SQL += "BranchCode VARCHAR(20) NOT NULL,";

            SQL += "INDEX(ClassCode,DrAccount),";
            SQL += "INDEX(ClassCode,CrAccount),";
            SQL += "INDEX(ClassCode),";

            SQL += "INDEX(PeriodCode),";
            SQL += "INDEX(DateIn),";
            SQL += "INDEX(DocumentType),";
            SQL += "INDEX(DocumentType,DocumentDate),";
            SQL += "INDEX(DocumentType,PeriodCode,DocumentNo),";
            SQL += "INDEX(DocumentType,DocumentDate,DocumentNo),";
            SQL += "INDEX(DocumentType,DocumentNo),";
            SQL += "INDEX(UserDocNo),";
            SQL += "INDEX(BranchCode),";

            SQL += "INDEX(DocumentType,BranchCode,PeriodCode,Posted),";
            SQL += "INDEX(DocumentType,BranchCode,PeriodCode),";

            SQL += "INDEX(DrSchemeCode),";
            SQL += "INDEX(DrLoanTypeCode),";
            SQL += "INDEX(CrSchemeCode),";
            SQL += "INDEX(CrLoanTypeCode),";
            SQL += "INDEX(Status),";

            SQL += "INDEX(RefID,Posted),";
            SQL += "INDEX(Posted),";

            SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,DrAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,CrAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(DrSchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrSchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(DrLoanTypeCode) REFERENCES Main.LoanTypes(LoanTypeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrLoanTypeCode) REFERENCES Main.LoanTypes(LoanTypeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(DrEmpCode,DrPayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrEmpCode,CrPayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE RESTRICT ON UPDATE CASCADE ";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating GeneralTransactions tables", SQL = SQL }); //2


            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".EMailOut("; // 1            
            SQL += "RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,"; //8
            SQL += "EMailFrom VARCHAR(200) NOT NULL,";
            SQL += "EMailTo VARCHAR(200) NOT NULL,";
            SQL += "EMailSubject VARCHAR(200) NOT NULL,";
            SQL += "EMailBody TEXT NOT NULL,";
            SQL += "AttachementPath TEXT,";
            SQL += "DateIn DATETIME,";
            SQL += "DateSent DATETIME,";
            SQL += "LastError TEXT,";
            SQL += "LastAttempt DATETIME,";
            SQL += "NumberOfAttempts INT(3),";
            SQL += "AuditUser VARCHAR(20),";
            SQL += "EMailSent ENUM('N','Y') DEFAULT 'N')ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Email tables", SQL = SQL }); //3


            // CompanyAssetsTransactions records asset postings. Unlike AssetsDocuments.Documents,
            // its asset key uses ON DELETE RESTRICT, so an asset with transactions cannot be
            // deleted from Main.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".CompanyAssetsTransactions(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,ClassCode VARCHAR(20) NOT NULL DEFAULT 'BOSA',AssetCode VARCHAR(20) NOT NULL,TransDate DATE,RefStamp TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,DocDate DATE,DocNo VARCHAR(20),SysTransNo VARCHAR(20),Activity VARCHAR(20),Description VARCHAR(200),UserName VARCHAR(20),PeriodCode VARCHAR(2),Debit DOUBLE(15,2) NOT NULL DEFAULT 0,Credit DOUBLE(15,2) NOT NULL DEFAULT 0,ReversalStatus ENUM('NA','Appraised','Approved','Rejected','Reversed') NOT NULL DEFAULT 'NA',ContraDocNo VARCHAR(50),Posted ENUM('Y','N') NOT NULL DEFAULT 'N',INDEX(AssetCode),INDEX(TransDate),INDEX(PeriodCode),INDEX(DocDate),INDEX(Activity),FOREIGN KEY(AssetCode) REFERENCES Main.CompanyAssets(AssetCode) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });


            // HX runs from 0 to 11, giving one set of eight monthly tables for each month of the
            // year, 96 statements in all.
            Int32 HX = 0;
            while (HX < 12)
            {
                // TableRef is the month number padded to two digits. HX = 0 gives "01", HX = 8
                // gives "09", HX = 9 gives "10" and HX = 11 gives "12", so names such as
                // Transactions01 to Transactions12 sort in month order.
                string TableRef = (HX + 1) < 10 ? "0" + (HX + 1).ToString() : (HX + 1).ToString();

                // TransactionsNN is the monthly ledger, keyed by an auto-increment Trx. Here
                // Posted defaults to 'Y', unlike most tables in this file, so a row that leaves it
                // out counts as posted.
                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".Transactions" + TableRef + "(Trx INT NOT NULL PRIMARY KEY AUTO_INCREMENT,SysCode VARCHAR(150),Class_code VARCHAR(20),UserCode VARCHAR(25),Activity VARCHAR(100),Period VARCHAR(10),Emp_code VARCHAR(20),Payroll_No VARCHAR(20),Document_no VARCHAR(100),Cheque_no VARCHAR(50),Document_Ref_no VARCHAR(100),ForeignDocNo VARCHAR(100),ForeignDocDate DATE,Document_Date DATE,Cheque_date DATE,Debit DOUBLE(15,2) NOT NULL DEFAULT 0,Credit DOUBLE(15,2) NOT NULL DEFAULT 0,Description VARCHAR(255),ForeignAcc VARCHAR(100),BranchCD VARCHAR(20),Posted ENUM('Y','N') DEFAULT 'Y',CLERK VARCHAR(30),Authoriser VARCHAR(30),Day DATE,currTIME TIME,Recon ENUM('Y','N') DEFAULT 'N',TransType VARCHAR(20),SMSCharged ENUM('Y','N') DEFAULT 'N',BranchReportCode VARCHAR(10),INDEX(SysCode),INDEX(Document_no),INDEX(Class_code,UserCode)) ENGINE = InnoDB ";
                pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });
                // OtherTransactionsNN matches the ledger layout apart from the added AccountName.
                // It lacks the Recon, TransType, SMSCharged and BranchReportCode columns, and
                // indexes only SysCode.
                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".OtherTransactions" + TableRef + "(Trx INT NOT NULL PRIMARY KEY AUTO_INCREMENT,SysCode VARCHAR(150),AccountName VARCHAR(200),Class_code VARCHAR(20),UserCode VARCHAR(25),Activity VARCHAR(100),Period VARCHAR(10),Emp_code VARCHAR(20),Payroll_No VARCHAR(20),Document_no VARCHAR(100),Cheque_no VARCHAR(50),Document_Ref_no VARCHAR(100),ForeignDocNo VARCHAR(100),ForeignDocDate DATE,Document_Date DATE,Cheque_date DATE,Debit DOUBLE(15,2) NOT NULL DEFAULT 0,Credit DOUBLE(15,2) NOT NULL DEFAULT 0,Description VARCHAR(255),ForeignAcc VARCHAR(100),BranchCD VARCHAR(20),Posted ENUM('Y','N') DEFAULT 'Y',CLERK VARCHAR(30),Authoriser VARCHAR(30),Day DATE,currTIME TIME,INDEX(SysCode)) ENGINE = InnoDB ";
                pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });
                // MEM_STATEMENTNN keeps member statement lines with separate debit and credit
                // amounts for shares, loans and interest, all defaulting to 0. It is indexed by
                // member, reference code and scheme.
                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MEM_STATEMENT" + TableRef + "(Employer_Code VARCHAR(20),Payroll_No VARCHAR(20),Scheme VARCHAR(20),Reference_Code VARCHAR(20),Document_Number VARCHAR(100),Document_Date DATE,ActivityRef VARCHAR(20),Reference_Name VARCHAR(150),Period VARCHAR(10),Trans_Date DATE,Share_Dr DOUBLE(15,2) NOT NULL DEFAULT 0,Share_Cr DOUBLE(15,2) NOT NULL DEFAULT 0,Loan_Dr DOUBLE(15,2) NOT NULL DEFAULT 0,Loan_Cr DOUBLE(15,2) NOT NULL DEFAULT 0,Interest_Dr DOUBLE(15,2) NOT NULL DEFAULT 0,Interest_Cr DOUBLE(15,2) NOT NULL DEFAULT 0,EntryTime TIME,INDEX(Employer_Code,Payroll_No),INDEX(Reference_Code),INDEX(Scheme)) ENGINE = InnoDB ";
                pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });
                // TellerTransactionsNN has no key. It is indexed by teller and document number,
                // and EntryStamp is set by the server at insert.
                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".TellerTransactions" + TableRef + "(EntryNumber VARCHAR(20),TransName VARCHAR(100),Details VARCHAR(255),TellerName VARCHAR(30),TellerAccountCode VARCHAR(25),TransDate DATE,TransTime TIME,DebitAccount VARCHAR(25),CreditAccount VARCHAR(25),Amount DOUBLE(15,2) NOT NULL DEFAULT 0,DocNo VARCHAR(100),ID_Number VARCHAR(20),ModuleName VARCHAR(20),DebitAmount DOUBLE(15,2) NOT NULL DEFAULT 0,CreditAmount DOUBLE(15,2) NOT NULL DEFAULT 0,OldBal DOUBLE(15,2) NOT NULL DEFAULT 0,NewBal DOUBLE(15,2) NOT NULL DEFAULT 0,ATPno VARCHAR(50),Narration VARCHAR(255),EntryStamp TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,INDEX(TellerName),INDEX(DocNo)) ENGINE = InnoDB ";
                pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });
                // BosaAuditTrailNN keeps Time as VARCHAR(10) next to a DATE column. Only Date and
                // Type are indexed, so audit searches by user scan the table.
                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".BosaAuditTrail" + TableRef + "(Date DATE,Time VARCHAR(10),Username VARCHAR(30),Type VARCHAR(30),Action VARCHAR(15),ActionDescription VARCHAR(255),OldValue VARCHAR(255),NewValue VARCHAR(255),INDEX(Date),INDEX(Type)) ENGINE = InnoDB ";
                pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });
                // OtherCreditAdviceNN rows are indexed on (BatchNo, Period), the same pair that
                // keys OtherCreditAdviceControl.
                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".OtherCreditAdvice" + TableRef + "(RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,TransNo INT NOT NULL DEFAULT 0,BatchNo VARCHAR(20),Period VARCHAR(10),EmployerCode VARCHAR(20),PayrollNo VARCHAR(20),AccountNo VARCHAR(25),Amount DOUBLE(15,2) NOT NULL DEFAULT 0,PaymentType VARCHAR(100),Posted ENUM('Y','N') DEFAULT 'N',CaptureUser VARCHAR(30),CaptureDate DATE,PostUser VARCHAR(30),PostDate DATE,INDEX(BatchNo,Period),INDEX(EmployerCode,PayrollNo)) ENGINE = InnoDB ";
                pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });

                // DeductionsFromDairyNN is created per month, so the same invoice number can
                // appear once in each of the twelve tables.
                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".DeductionsFromDairy" + TableRef + "("; // 1
                SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
                // InvoiceNo is declared UNIQUE and PRIMARY KEY, so it is required and can appear
                // only once within a month's table.
                SQL += "InvoiceNo VARCHAR(20) UNIQUE NOT NULL PRIMARY KEY,";
                SQL += "IDNumber VARCHAR(20) NOT NULL,";
                SQL += "EmployerCode VARCHAR(20),";
                SQL += "PayrollNo VARCHAR(20),";
                SQL += "CustomerName VARCHAR(200),";
                SQL += "InvoiceAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQL += "RepaymentAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQL += "AmountDeducted DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQL += "Posted ENUM('Y','N') NOT NULL DEFAULT 'N',";
                SQL += "PostDate DATE,";
                SQL += "PostUser VARCHAR(20),";
                SQL += "SourceDB VARCHAR(20),";
                SQL += "INDEX(IDNumber),";
                SQL += "INDEX(Posted),";
                // IDNumber must match IDNo in Main.ShopCustomers, which needs an index led by IDNo
                // for InnoDB to accept the key.
                SQL += "FOREIGN KEY(IDNumber) REFERENCES Main.ShopCustomers(IDNo) ON UPDATE CASCADE ON DELETE RESTRICT";
                SQL += ")ENGINE=INNODB";
                pDDLList.Add(new SQLDDL() { Description = "Creating Dairy Deductions Exchange tables", SQL = SQL }); // 1

                // DepreciationDetailsNN records each month's depreciation charge per asset and
                // must follow Main.CompanyAssets, Main.AssetGroups, Main.Branches and
                // Main.AccountsList.
                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".DepreciationDetails"+ TableRef + "("; //1
                SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
                SQL += "ClassCode VARCHAR(20),";
                // AssetCode is the primary key, so each month's table holds at most one
                // depreciation row per asset.
                SQL += "AssetCode VARCHAR(20) NOT NULL PRIMARY KEY,";
                SQL += "GroupCode VARCHAR(20) NOT NULL,";
                SQL += "PeriodCode VARCHAR(2) NOT NULL,";
                SQL += "TransDate DATE,";
                SQL += "DocDate DATE,";

                SQL += "AssetCost DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQL += "AssetValue DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQL += "SalvageValue  DOUBLE(15,2) NOT NULL DEFAULT 0,";
                // ChargedAt defaults to 'VALUE'. Rate is read together with RateType, which is
                // nullable.
                SQL += "ChargedAt ENUM('VALUE','COST') NOT NULL DEFAULT 'VALUE',"; // Value or Cost  
                SQL += "Rate DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQL += "RateType ENUM('PERCENTAGE','AMOUNT'),"; // percentage or amount 
                SQL += "BranchCode VARCHAR(20) NOT NULL,";
                SQL += "DepreciationAmount  DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQL += "Posted ENUM('Y','N') NOT NULL DEFAULT 'N',";
                SQL += "ChargeUser VARCHAR(20),";
                SQL += "PosteUser VARCHAR(20),";
                SQL += "PostDate DATE,";

                SQL += "AssetDepreciates ENUM('Y','N') NOT NULL DEFAULT 'Y',";
                SQL += "CreditAssetAccountOnDepreciation ENUM('Y','N') NOT NULL DEFAULT 'Y',";

                SQL += "AssetAccount VARCHAR(20),";
                SQL += "DebitAccount VARCHAR(20),";
                SQL += "CreditAccount VARCHAR(20),";
                SQL += "INDEX(BranchCode),";
                SQL += "INDEX(ClassCode,AssetAccount),";
                SQL += "INDEX(ClassCode,DebitAccount),";
                SQL += "INDEX(ClassCode,CreditAccount),";
                SQL += "INDEX(BranchCode),";
                SQL += "INDEX(GroupCode),";
                // Every reference uses RESTRICT, so an asset, group, branch or account used in any
                // month's depreciation cannot be deleted.
                SQL += "FOREIGN KEY(AssetCode) REFERENCES Main.CompanyAssets(AssetCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(GroupCode) REFERENCES Main.AssetGroups(GroupCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(ClassCode,AssetAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(ClassCode,DebitAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(ClassCode,CreditAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE";
                SQL += ")ENGINE=INNODB";
                pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL }); //1
                // The increment is the loop's only way forward; without it the loop would never
                // end.
                HX++;
            }


            // added 23rd Sept 2018
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN DisplayOnWebPortal enum('Y','N') DEFAULT 'Y'"; // 1
            // On a database this method created, DividendsParameters already has
            // DisplayOnWebPortal, Capitalize, CapitalizeRate, CapitalizeToScheme, RateType and
            // EndPeriod from its CREATE. Those ADD COLUMN statements then fail and are counted,
            // and take effect only on older tables.
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL });

            // added 23rd Sept 2018
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN CapitalizeOnlyIfCapitalBelow DOUBLE(15,2) NOT NULL DEFAULT 0";
            // CapitalizeOnlyIfCapitalBelow and UseSpecialCharges are not in the CREATE, so these
            // two ALTERs succeed on a new table too.
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL });


            // added May 2020
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN UseSpecialCharges ENUM('Y','N') NOT NULL DEFAULT 'N'"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            // added May 2020
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN Capitalize ENUM('Y','N') NOT NULL DEFAULT 'N'"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            // added May 2020
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN CapitalizeRate DOUBLE(15,2) NOT NULL DEFAULT 0"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            // added May 2020
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN CapitalizeToScheme VARCHAR(20) DEFAULT NULL "; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            // The index xCZ comes before constraint fxCZ, so the key uses it.
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD INDEX xCZ(CapitalizeToScheme)"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            // fxCZ uses ON DELETE CASCADE. Deleting a saving scheme from Main.SavingSchemes
            // deletes the dividend parameter rows that capitalize into it, rather than just
            // clearing the column.
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD CONSTRAINT fxCZ FOREIGN KEY(CapitalizeToScheme) REFERENCES Main.SavingSchemes(SchemeCode) ON UPDATE CASCADE ON DELETE CASCADE"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            // added 6TH JULY 2021
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN RateType INT NOT NULL DEFAULT 0"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1


            // added 10th September 2021
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN EndPeriod VARCHAR(20) NOT NULL DEFAULT 12"; //1
            // The numeric default 12 is stored as the string '12', because EndPeriod is a VARCHAR.
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1


            // added 28th August 2021
            SQL = "ALTER TABLE " + DBName +".ProcessedDividends ADD COLUMN SentSMS ENUM('N','Y') NOT NULL DEFAULT 'N'"; //1
            // SentSMS, RateType and FixedMargin are already in the ProcessedDividends CREATE.
            // These three ALTERs therefore change only tables that were created without them.
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1


            // added 6TH JULY 2021
            SQL = "ALTER TABLE " + DBName +".ProcessedDividends ADD COLUMN RateType INT NOT NULL DEFAULT 0"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            SQL = "ALTER TABLE " + DBName +".ProcessedDividends ADD COLUMN FixedMargin DOUBLE(30,2) NOT NULL DEFAULT 0"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1



            // added 23rd sept 2018
            SQL = "ALTER TABLE " + DBName + ".DivdPayMode ADD COLUMN PostToSchemeCode VARCHAR(10)"; //1
            // PostToSchemeCode is part of the DivdPayMode CREATE, so the ADD COLUMN acts only on
            // older tables. The index and constraint that follow are named xPSC and fxPSC.
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            SQL = "ALTER TABLE " + DBName + ".DivdPayMode ADD INDEX xPSC(PostToSchemeCode)"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            // fxPSC cascades deletes, so removing a scheme from Main.SavingSchemes removes the
            // pay-mode rows that post to it.
            SQL = "ALTER TABLE " + DBName + ".DivdPayMode ADD CONSTRAINT fxPSC FOREIGN KEY(PostToSchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON UPDATE CASCADE ON DELETE CASCADE"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            // These two statements alter msg_log in the fixed mbanking database, whatever DBName
            // is. They fail and are counted if that database or table is missing, or if the column
            // or index is already there.
            SQL = "ALTER TABLE mbanking.msg_log add column posted ENUM('N','Y') DEFAULT 'N' NOT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Database", SQL = SQL });

            // added 2nd Nov 2018
            SQL = "ALTER TABLE mbanking.msg_log add INDEX idxpostd(posted)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Database", SQL = SQL });


            // MemberWebActivityLog records member web and mobile activity. Charged starts as 'N'
            // and Chargeable as 'Y'. Both the member pair and the account pair are checked against
            // Main.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberWebActivityLog(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,LogSource ENUM('XMOBI','WEB'),EmployerCode VARCHAR(20) NOT NULL ,PayrollNo VARCHAR(50) NOT NULL ,ClassCode VARCHAR(20),AccountNo VARCHAR(20),AuditDate  TIMESTAMP DEFAULT CURRENT_TIMESTAMP,Activity VARCHAR(200),Description VARCHAR(250),Charged ENUM('N','Y') NOT NULL DEFAULT 'N',ChargedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,DocDate DATETIME,DocNo VARCHAR(20),Chargeable ENUM('Y','N') NOT NULL DEFAULT 'Y',SIMCountryISO VARCHAR(200),SIMOperatorName VARCHAR(200),SIMOperatorCode VARCHAR(200),SIMSerialNumber VARCHAR(200),SessionID VARCHAR(200),RemoteIP VARCHAR(200),RemoteIPForwardedFor VARCHAR(200),PhoneNo VARCHAR(20),";
            SQL += " INDEX(ClassCode,AccountNo),INDEX(EmployerCode,PayrollNo),FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE RESTRICT ON UPDATE CASCADE,FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE RESTRICT ON UPDATE CASCADE)ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });

            // Changing LogSource from ENUM to VARCHAR(20) turns existing values into their text
            // labels and then accepts any source string of up to 20 characters.
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog CHANGE COLUMN LogSource LogSource VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9            

            // added 21st march 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD COLUMN ResponseDescription VARCHAR(200) DEFAULT NULL"; // 1
            // ResponseDescription and RequestID are not in the CREATE, so both ADD COLUMN
            // statements succeed on a new table.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // added 21st march 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD COLUMN RequestID VARCHAR(100) DEFAULT NULL"; // 1
            // The next three statements must stay in this order. RequestID is added as nullable,
            // rows still NULL get their RefID as text (RefID 57 becomes '57'), and only then is
            // the column made NOT NULL, which strict mode refuses while any NULL remains. The
            // WHERE clause keeps a rerun from overwriting IDs already set.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
            // updates requestid set existing ones to equal to refid
            SQL = "UPDATE " + DBName + ".MemberWebActivityLog SET RequestID=RefID WHERE RequestID IS NULL ";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
            // Change column to NOT NULL
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog CHANGE COLUMN RequestID RequestID VARCHAR(100) NOT NULL";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // added 21st march 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD INDEX xrqID(RequestID)"; // 1
            // xrqID is a plain index, not a unique one, so it speeds up lookups by RequestID
            // without rejecting repeated values.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9           

            // added 4th April 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD COLUMN IdentifierType VARCHAR(100) DEFAULT NULL"; // 1
            // IdentifierType and IdentifierValue are nullable and have no index, so rows written
            // before they existed read as NULL.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // added 4th April 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD COLUMN IdentifierValue VARCHAR(100) DEFAULT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9           



            // CustomerCashTransfers records member transfer requests. DocNo is unique, and
            // TransferStatus is NOT NULL with no default, so every request must state its status
            // under strict mode.
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".CustomerCashTransfers(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,SIMCountry VARCHAR(200),SIMOperator VARCHAR(200),SIMSerial VARCHAR(200),PhoneNo VARCHAR(20),ClassCode VARCHAR(20) NOT NULL,";
            SQL += "EmployerCode VARCHAR(20) NOT NULL,PayrollNo VARCHAR(20) NOT NULL,IDNumber VARCHAR(30),SourceAccNo VARCHAR(20) NOT NULL,DestAccNo VARCHAR(20),RequestDate DATE,RequestTime Time,TransferAmount DOUBLE(15,2) NOT NULL DEFAULT 0,CommsAmt DOUBLE(15,2) NOT NULL DEFAULT 0,ExiseDuty DOUBLE(15,2) NOT NULL DEFAULT 0,VendorComms DOUBLE(15,2) NOT NULL DEFAULT 0,DocNo VARCHAR(20) NOT NULL UNIQUE,RefNo VARCHAR(20),RejectedBy VARCHAR(20),RejectReasons VARCHAR(250),RejectDate DATE,RejectTime TIME,ReversedBy VARCHAR(20),ReverseReasons VARCHAR(250),ReverseDate DATE,ReverseTime TIME,TransferStatus ENUM('ACTIVE','POSTED','REJECTED','EXPIRED','REVERSED') NOT NULL,Notes VARCHAR(250),PostDate DATE,PostTime TIME,PostedBy VARCHAR(20),";
            SQL += "INDEX(EmployerCode,PayrollNo),INDEX(IDNumber),INDEX(SIMSerial),INDEX(RequestDate),INDEX(RequestDate,RequestTime),INDEX(ClassCode,SourceAccNo),INDEX(ClassCode,DestAccNo),INDEX(DocNo),INDEX(RefNo),INDEX(TransferStatus),";
            SQL += "FOREIGN KEY(ClassCode,SourceAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(ClassCode,DestAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE RESTRICT,";
            // IDNumber uses ON DELETE SET NULL, which works because IDNumber is nullable here. The
            // other three references block deletes instead.
            SQL += "FOREIGN KEY(IDNumber) REFERENCES Main.MembersMasterFile(IDNumber) ON UPDATE CASCADE ON DELETE SET NULL";
            SQL += ")ENGINE=INNODB";
            // The CREATE must run before the long run of ALTER statements below, each of which
            // changes this table.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // Widening DocNo to VARCHAR(250) keeps its NOT NULL. The unique key from the CREATE
            // stays on the column.
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers CHANGE COLUMN DocNo DocNo VARCHAR(250) NOT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
            
            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN PhoneNo VARCHAR(20)"; // 1
            // PhoneNo is already in the CREATE, so this ADD fails on a new table. Each ADD COLUMN
            // after it adds a column the CREATE lacks and succeeds there.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9            

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN LoginType VARCHAR(20) "; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN ExternalSysRefNo VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN ExternalAccountNo VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN ExternalRegNo VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN ExternalBeneficiaryName VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 6 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN ExternalInstitutionName VARCHAR(200)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN SessionID VARCHAR(200) "; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN DeviceSignature TEXT"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN TransType ENUM('F','S','L','O','B','M','U') DEFAULT 'F'"; // 1
            // TransType is added with 'F' as its default, so existing transfers become 'F'. The
            // CHANGE that follows brings a column added earlier with a shorter code list up to
            // these seven codes.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers CHANGE COLUMN TransType TransType ENUM('F','S','L','O','B','M','U') DEFAULT 'F'"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers CHANGE COLUMN TransferStatus TransferStatus ENUM('ACTIVE','POSTED','REJECTED','EXPIRED','REVERSED','FAILED') NOT NULL"; // 1
            // 'FAILED' is appended at the end of the status list, so existing stored values keep
            // their enum positions and stay readable.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN SysNotes TEXT"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN SchemeCode VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN LoanSerialNo VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // Added 20th June 2022
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN LoanSerialIdentifier VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 29 Oct 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN AmtToLoan DECIMAL(15,2) NOT NULL DEFAULT 0"; // 1
            // AmtToLoan and AmtToInterest are DECIMAL(15,2), exact types, unlike the DOUBLE
            // amounts in the original CREATE.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 29 Oct 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN AmtToInterest DECIMAL(15,2) NOT NULL DEFAULT 0"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 29 Oct 2018

            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN MobileTransferType VARCHAR(200) "; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 29 Oct 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN MobileTransferBeneficiaryPhoneNo VARCHAR(200) "; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
            

            // updated 29 Oct 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN UtilityPaymentType VARCHAR(200) "; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 29 Oct 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN UtilityPaymentAccountNo VARCHAR(200) "; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 6 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN TransTypeDescription VARCHAR(100)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            

            // Added 6th Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN TransDateTime DATETIME NOT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // Added 6th Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN RetryCount INT NOT NULL DEFAULT 0"; // 1
            // RetryCount is NOT NULL with a default of 0, so every existing transfer starts with
            // zero retries.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // Added 6th Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN LastRetryDateTime DATETIME"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9


            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxTransType(TransType)"; // 1
            // Each index has an explicit name, so a rerun fails on the duplicate name instead of
            // adding a second copy.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // Added 20th June 2022
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxLoanSerialIdentifier(LoanSerialIdentifier)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9


            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxLoanSerialIdentifier(LoanSerialIdentifier)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxPhoneNo(PhoneNo)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxLoginType(LoginType)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxSessionID(SessionID)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxMobileTransferType(MobileTransferType)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxMobileTransferBeneficiaryPhoneNo(MobileTransferBeneficiaryPhoneNo)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
                     

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxTransTypeDescription(TransTypeDescription)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxExternalAccountNo(ExternalAccountNo)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxExternalRegNo(ExternalRegNo)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxExternalSysRefNo(ExternalSysRefNo)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxSchCd(SchemeCode)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD CONSTRAINT fkyidxSchCd FOREIGN KEY(SchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON UPDATE CASCADE ON DELETE RESTRICT "; // 1
            // fkyidxSchCd uses RESTRICT, so a scheme named on any transfer cannot be deleted from
            // Main.SavingSchemes. Rows without a SchemeCode are not checked.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
            
            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxUtilityPaymentType(UtilityPaymentType)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxUtilityPaymentAccountNo(UtilityPaymentAccountNo)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9


            SQL = "ALTER TABLE " + DBName + ".CustomerCashTransfers ADD COLUMN RequestID VARCHAR(100) DEFAULT NULL"; // 1
            // This follows the same three steps as MemberWebActivityLog: add the column as
            // nullable, backfill NULL rows from RefID, then make it NOT NULL.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });// updates requestid set existing ones to equal to refid

            SQL = "UPDATE " + DBName + ".CustomerCashTransfers SET RequestID=RefID WHERE RequestID IS NULL";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });
            // Change column to NOT NULL
            SQL = "ALTER TABLE " + DBName + ".CustomerCashTransfers CHANGE COLUMN RequestID RequestID VARCHAR(100) NOT NULL";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });

            // added 30 Dec 2019
            SQL = "ALTER TABLE " + DBName + ".CustomerCashTransfers ADD COLUMN RequestDestAcc VARCHAR(100) DEFAULT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });


            // added 21st march 2022
            SQL = "ALTER TABLE " + DBName + ".CustomerCashTransfers ADD COLUMN ResponseDescription VARCHAR(200) DEFAULT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });
            
            // modified 12th jun 2018
            SQL = "ALTER TABLE " + DBName + ".AgentTransactions  ADD COLUMN OtherAccounts VARCHAR(20)";
            // OtherAccounts is added before its index and constraint. It pairs with ClassCode in
            // the foreign key to Main.AccountsList.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });

            // modified 12th jun 2018
            SQL = "ALTER TABLE " + DBName + ".AgentTransactions  ADD INDEX idxAGGO(ClassCode,OtherAccounts)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });

            // modified 12th jun 2018
            SQL = "ALTER TABLE " + DBName + ".AgentTransactions  ADD CONSTRAINT fkeyidxAGGO FOREIGN KEY (ClassCode,OtherAccounts) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            // The constraint needs both the column and the idxAGGO index added just before it, so
            // these three statements must stay in this order.
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });
            
            // 1st december 2018
            SQL = "ALTER TABLE Main.MPESAWithdrawals ADD INDEX idxProcessed(Processed)"; // 1
            // These two ALTERs change a withdrawals table in Main rather than in DBName. They fail
            // and are counted if that table is missing or already has an index with the same name.
            pDDLList.Add(new SQLDDL() { Description = "Adding index to table", SQL = SQL });

            // 1st december 2018
            SQL = "ALTER TABLE Main.MPESAWithdrawals ADD INDEX idxPosted(Posted)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Adding index to table", SQL = SQL });

            // err counts every statement that threw during the run. It appears in the final
            // summary, and in nothing else.
            Int32 err = 0;
            

            // Each statement runs in its own try block, so one failure never stops the ones after
            // it. The loop always reaches the end of the list.
            foreach (SQLDDL trans in pDDLList)
            {
                try
                {
                    
                    // The flag is set again before every statement, so it stays on even if
                    // executing an earlier statement changed it.
                    mDAL.DisableSanityCheck = true;
                    // The step's Description is raised before the statement runs, so a listener
                    // sees which step is underway even when that step then fails.
                    OnCreateTable(new CreatingTableEventArg(trans.Description));
                    if(progressReporter != null)
                    {
                        // The progress message carries the full SQL text, which for the larger
                        // CREATE statements is several thousand characters.
                        progressReporter.ShowProgressMessage("Executing: " + trans.SQL);
                    }
                    // An exception thrown here skips the rest of the try block and goes to the
                    // catch block, where it is counted.
                    mDAL.ExecuteQuery(trans.SQL);
                }
                catch (Exception er)
                {
                    // The count goes up once per failing statement, whatever the cause, including
                    // duplicate columns, duplicate index names and missing referenced tables.
                    err++;
                    string ErrMsg = "ERROR " + er.Message.ToString();
                    // Each failure raises two error events, first the message and then the failing
                    // DDL, so a listener can pair each error with the statement that caused it.
                    OnCreateTableError(new CreatingTableErrorEventArg(ErrMsg));
                    
                    if (progressReporter != null)
                    {
                        progressReporter.ShowProgressMessage(ErrMsg);
                    }
                    // The same message is reused for the DDL text so that it reaches both the
                    // error event and the progress reporter.
                    ErrMsg = "DDL: " + trans.SQL;
                    OnCreateTableError(new CreatingTableErrorEventArg(ErrMsg));
                    if (progressReporter != null)
                    {
                        progressReporter.ShowProgressMessage(ErrMsg);
                    }                    
                }

            }
            // The summary goes out through the error event even when the count is 0. For example,
            // three failures give "Finished Creating tables with 3 error(s)".
            OnCreateTableError(new CreatingTableErrorEventArg("Finished Creating tables with " + err.ToString() + " error(s)"));

            if (progressReporter != null)
            {
                // The progress reporter gets the same summary text, but only when one is set.
                progressReporter.ShowProgressMessage("Finished Creating tables with " + err.ToString() + " error(s)");
            }
            // The flag is cleared only here. Statement failures are all caught inside the loop, so
            // this runs after them, but not if an event handler or the progress reporter throws
            // from inside the catch block.
            mDAL.DisableSanityCheck = false;
        }

        

        #endregion


    }
}
