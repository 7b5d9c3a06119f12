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

        public void CreateBOSAYearlyTables(DAL mDAL, string DBName)
        {            
            string SQL ="";
            List<SQLDDL> pDDLList = new List<SQLDDL>();

            // keep only characters that are valid in an unquoted database name
            DBName = Regex.Replace(DBName ?? "", @"[^A-Za-z0-9_$]", "");

            mDAL.DisableSanityCheck = true;

            SQL = "USE " + DBName;

            SQL = "CREATE DATABASE IF NOT EXISTS AssetsDocuments";
            pDDLList.Add(new SQLDDL() { Description = "Creating Database", SQL = SQL });            
            pDDLList.Add(new SQLDDL() { Description = "Selecting Database", SQL = SQL });

            // added July 2017
            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".BankCollectionsTransactions("; //1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "BankName VARCHAR(100) NOT NULL,";            
            SQL += "ClassCode VARCHAR(20) NOT NULL DEFAULT 'BOSA',";
            SQL += "MemberAccNo VARCHAR(50) NOT NULL,";
            SQL += "ContraAccNo VARCHAR(50) NOT NULL,";
            SQL += "SourceDateTime DATETIME NOT NULL,";
            SQL += "SysDateTime DATETIME NOT NULL,";
            SQL += "SourceDocNo VARCHAR(50) NOT NULL UNIQUE,";
            SQL += "SysDocNo VARCHAR(50) NOT NULL UNIQUE,";
            SQL += "Amount DECIMAL(15,2) NOT NULL DEFAULT 0,";
            SQL += "PayerName VARCHAR(100),";
            SQL += "PayerIDNumber VARCHAR(100),";
            SQL += "PayerPhoneNo VARCHAR(20),";
            SQL += "PaymentMode VARCHAR(50),";
            SQL += "SourceCollectionsAccount VARCHAR(100),";
            SQL += "SourceTrxNarration TEXT,";
            SQL += "TransType VARCHAR(200) DEFAULT 'DEPOSIT',"; // DEPOSIT, WITHDRAWAL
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
            SQL += "FOREIGN KEY(ClassCode,MemberAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(ClassCode,ContraAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT ";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Tables...BankCollectionsTransactions", SQL = SQL }); //1


            // added 17th september 2018
            SQL = "CREATE TABLE IF NOT EXISTS AssetsDocuments.Documents("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "DocumentCode VARCHAR(20) NOT NULL UNIQUE,";
            SQL += "DocumentType VARCHAR(20),";
            SQL += "Notes TEXT,";
            SQL += "DocumentData MEDIUMBLOB,";
            SQL += "DocumentExtension VARCHAR(10),";
            SQL += "AssetCode VARCHAR(20),";
            SQL += "AuditUser VARCHAR(20),";
            SQL += "AuditDate DATE,";
            SQL += "INDEX(AssetCode),";
            SQL += "INDEX(DocumentType),";
            SQL += "INDEX(DocumentExtension),";
            SQL += "FOREIGN KEY(AssetCode) REFERENCES Main.CompanyAssets(AssetCode) ON UPDATE CASCADE ON DELETE CASCADE)ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });

            SQL = "CREATE DATABASE IF NOT EXISTS " + DBName;
            pDDLList.Add(new SQLDDL() { Description = "Creating Database", SQL = SQL });
            SQL = "USE " + DBName;
            pDDLList.Add(new SQLDDL() { Description = "Selecting Database", SQL = SQL });

            
            SQL = "CREATE TABLE IF NOT EXISTS BOSASettings(";
            SQL += "MonthsPerFinYear int(2),";
            SQL += "CurrentFinancialMonth VARCHAR(20),";
            SQL += "FirstFinancialMonth VARCHAR(20),";
            SQL += "FinancialYear VARCHAR(60), ";
            SQL += "AccountFormats VARCHAR(60)";
            SQL += ") ENGINE = InnoDB ";
            pDDLList.Add(new SQLDDL() { Description = "Creating System Tables", SQL = SQL });

            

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


            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplication(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,"; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL PRIMARY KEY,";
            SQL += "LoanTypeCode VARCHAR(20) NOT NULL,";
            SQL += "MemberNo VARCHAR(20) NOT NULL,";
            SQL += "LoanDate DATE NOT NULL,";
            SQL += "RequestedAmount DOUBLE(15,2) DEFAULT 0 NOT NULL,";
            SQL += "RepaymentPeriod INT NOT NULL DEFAULT 1,";
            SQL += "RepaymentAmount DOUBLE(15,2) DEFAULT 0 NOT NULL,";

            SQL += "ProcessStatus ENUM('Pending','Submitted','Appraised','Rejected','UserCancelled') NOT NULL,";

            SQL += "ProcessedBy VARCHAR(20) NOT NULL,";
            SQL += "ProcessedDate DATE,";
            SQL += "RejectionReason VARCHAR(200),";

            SQL += "LoanPurpose VARCHAR(200),";
            SQL += "Instructions VARCHAR(200),";

            SQL += "LoanFormNo VARCHAR(20) DEFAULT NULL,";

            SQL += "ManagerApprovalStatus ENUM('Pending','Rejected','Accepted') NOT NULL,";
            SQL += "ManagerApprovalDate DATE,";
            SQL += "ManagerComments VARCHAR(200),";
            SQL += "ManagerMemberNo VARCHAR(20),";

            SQL += "ExternalUserID VARCHAR(20),";
            SQL += "SubmissionDate DATETIME,";

            SQL += "NorminatedExternalUserID VARCHAR(20),";

            SQL += "INDEX idxPStatus(ProcessStatus),";
            SQL += "INDEX(MemberNo),";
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

            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication CHANGE COLUMN ProcessStatus ProcessStatus ENUM('Pending','Submitted','Appraised','Rejected','UserCancelled') NOT NULL";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN SubmissionDate DATETIME";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN SubSector2Code VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD INDEX xdSS2C2(SubSector2Code)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD CONSTRAINT fkxdSS2C2 FOREIGN KEY(SubSector2Code) REFERENCES Main.SASRASubSectors2(SubSector2Code) ON DELETE RESTRICT ON UPDATE CASCADE";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN PaymentMode ENUM('BANK','FOSA','MOBILE','CASH') NOT NULL DEFAULT 'BANK'";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN MobilePaymentType VARCHAR(20) DEFAULT NULL ";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN FOSAAccount VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN ClassCode VARCHAR(20) DEFAULT 'BOSA'";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD INDEX idxFAcc(FOSAAccount)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD INDEX idxFAccCls(ClassCode,FOSAAccount)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD CONSTRAINT fkFAccCls FOREIGN KEY(ClassCode,FOSAAccount) REFERENCES Main.MembersAccounts(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN BankName VARCHAR(200)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN BankAccountNo VARCHAR(30)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN MobileNo VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN  IsQueued SMALLINT NOT NULL DEFAULT 0";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplication ADD COLUMN TransDateTime DATETIME DEFAULT CURRENT_TIMESTAMP()";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplications", SQL = SQL }); // 1


            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplicationOffset(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,"; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
            SQL += "OffsetType ENUM('S','L','I','O') NOT NULL,";
            SQL += "SchemeCode VARCHAR(20),";
            SQL += "LoanSerialNo VARCHAR(20),";
            SQL += "OtherAccount VARCHAR(20),ClassCode VARCHAR(20),";
            SQL += "Amount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "ApproverUserID VARCHAR(20),";
            SQL += "ApproverDate DATE,";
            SQL += "ApprovalStatus ENUM('Accepted','Rejected','Pending') NOT NULL DEFAULT 'Pending',";
            SQL += "INDEX(LoanRefNo),";
            SQL += "INDEX(ApproverUserID),";
            SQL += "INDEX(ClassCode,OtherAccount),";
            SQL += "FOREIGN KEY(ApproverUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,OtherAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationOffsets", SQL = SQL }); // 1


            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplicationGuarantor("; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
            SQL += "GuarantorMemberNo VARCHAR(20),";
            SQL += "RequestedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "GuarantorResponse ENUM('Pending','Accepted','Rejected') DEFAULT 'Pending' NOT NULL,";
            SQL += "AcceptedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "ResponseDate DATE,";
            SQL += "GuarantorNotes VARCHAR(200),";
            SQL += "PRIMARY KEY(LoanRefNo,GuarantorMemberNo),";
            SQL += "INDEX(GuarantorMemberNo),";
            SQL += "FOREIGN KEY(GuarantorMemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(LoanRefNo),";
            SQL += "FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationGuarantors", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplicationGuarantor ADD COLUMN RequestTimeStamp TIMESTAMP DEFAULT CURRENT_TIMESTAMP";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationGuarantors", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".MemberLoanApplicationGuarantor ADD COLUMN ResponseTimeStamp DATETIME";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationGuarantors", SQL = SQL }); // 1


            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplicationWitnesses("; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
            SQL += "WitnessMemberNo VARCHAR(20),";
            SQL += "WitnessResponse ENUM('Pending','Accepted','Rejected') DEFAULT 'Pending' NOT NULL,";
            SQL += "ResponseDate DATE,";
            SQL += "WitnessNotes VARCHAR(200),RequestDate DATETIME,";
            SQL += "PRIMARY KEY(LoanRefNo,WitnessMemberNo),";
            SQL += "INDEX(WitnessMemberNo),";
            SQL += "FOREIGN KEY(WitnessMemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(LoanRefNo),";
            SQL += "FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationWitnesses", SQL = SQL }); // 1

            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberLoanApplicationFXDSecurity("; // 1
            SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
            SQL += "FXDType ENUM('S','F') NOT NULL,";
            SQL += "SchemeCode VARCHAR(20) ,";
            SQL += "FXDAccountNo VARCHAR(20) ,ClassCode VARCHAR(20) DEFAULT 'BOSA',";
            SQL += "Balance DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "AmountToUse DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "UNIQUE KEY(LoanRefNo,SchemeCode),";
            SQL += "UNIQUE KEY(LoanRefNo,FXDAccountNo),";
            SQL += "INDEX(LoanRefNo),";
            SQL += "INDEX(SchemeCode),";
            SQL += "INDEX(FXDAccountNo),";
            SQL += "FOREIGN KEY(SchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,FXDAccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationFXDSecurity", SQL = SQL }); // 1

            if (!Utils.bolIsSaccoIxberix) // not needed for that sacco as it already runs with the online database
            {
                // the documents are stored in the online database
                string OnlineDBName = DBName.Replace("BOSA", "MOLA");
                SQL = "CREATE DATABASE IF NOT EXISTS " + OnlineDBName;
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });
                SQL = "CREATE TABLE IF NOT EXISTS " + OnlineDBName + ".MemberLoanApplicationDocs("; // 1
                SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
                SQL += "LoanRefNo VARCHAR(20) NOT NULL,";
                SQL += "DocID VARCHAR(100) NOT NULL UNIQUE,";
                SQL += "DocDate DATE,";
                SQL += "DocType VARCHAR(100),";
                SQL += "Notes TEXT,";
                SQL += "FileName TEXT,";
                SQL += "DocData MEDIUMBLOB,";
                SQL += "INDEX(LoanRefNo), FOREIGN KEY(LoanRefNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
                SQL += ")ENGINE =INNODB";
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

                SQL = "ALTER TABLE " + OnlineDBName + ".MemberLoanApplicationDocs CHANGE COLUMN DocType DocType VARCHAR(100)"; // 1
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

                SQL = "ALTER TABLE " + OnlineDBName + ".MemberLoanApplicationDocs ADD COLUMN FileExtension VARCHAR(20)"; // 1
                pDDLList.Add(new SQLDDL() { Description = "Creating MemberLoanApplicationDocuments", SQL = SQL });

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


            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".LoanCommitteeApproval("; // 1
            SQL += "LoanSerialNumber VARCHAR(20) NOT NULL,";
            SQL += "CommitteeResponse ENUM('Approved','Rejected','Pending') NOT NULL DEFAULT 'Pending',";
            SQL += "CommitteeResponseDate DATE NOT NULL,";
            SQL += "CommitteeComments VARCHAR(250),";
            SQL += "CommitteeUserID VARCHAR(20) NOT NULL,";
            SQL += "PRIMARY KEY(LoanSerialNumber,CommitteeUserID),";
            SQL += "INDEX(CommitteeUserID),";
            SQL += "FOREIGN KEY(CommitteeUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "INDEX(LoanSerialNumber),";
            SQL += "FOREIGN KEY(LoanSerialNumber) REFERENCES " + DBName + ".LoanAppraisals(LoanSerialNumber) ON DELETE CASCADE ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating LoanCommitteeApprovals", SQL = SQL }); // 1

            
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

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD INDEX iOLAN(OnlineApplicationNo)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD CONSTRAINT xOLAN FOREIGN KEY(OnlineApplicationNo) REFERENCES " + DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE RESTRICT ON UPDATE CASCADE"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN HRComments VARCHAR(250)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN HRResponse ENUM('Pending','Approved','Rejected') NOT NULL DEFAULT 'Pending' "; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN HRResponseDate DATE"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD COLUMN HRUserID VARCHAR(250)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD INDEX iHRID(HRUserID)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".LoanAppraisals ADD CONSTRAINT xHRID FOREIGN KEY(HRUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Loan Appraisals Tables", SQL = SQL }); // 1

            //--------------------------------------------------------
            // added 14/02/2016
            //---------------------------------------------------------
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL });

            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopTransactions("; //1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
            SQL += "TransactionType VARCHAR(50),";
            SQL += "PeriodCode VARCHAR(2) NOT NULL,";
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
            SQL += "FOREIGN KEY(SupplierCode) REFERENCES Main.ShopSuppliers(SupplierCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(CustomerCode) REFERENCES Main.ShopCustomers(CustomerCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(SourceBranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(DestinationBranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1
            
            // added 22/11/2019
            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalStatus ENUM('NA','Requested','Approved','Rejected','Reversed') NOT NULL DEFAULT 'NA'";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversedRequestedBy VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalReason VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalRequestDate VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalPostedBy VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ReversalPostDate VARCHAR(20)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN ChangeBack DOUBLE(15,2) NOT NULL DEFAULT 0";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

            SQL = "ALTER TABLE " + DBName + ".ShopTransactions ADD COLUMN PrepaidAmount DOUBLE(15,2) NOT NULL DEFAULT 0";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1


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
            SQL += "UNIQUE KEY(SysTransNo,PaymentType),";
            SQL += "INDEX(PaymentDate),";
            SQL += "INDEX(DocNo),";
            SQL += "FOREIGN KEY(ClassCode,DebitAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(ClassCode,CreditAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(SysTransNo) REFERENCES " + DBName + ".ShopTransactions(SysTransNo) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Transactions Tables", SQL = SQL }); // 1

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
            SQL += "PRIMARY KEY(SysTransNo,ItemSysCode,RowNo),";
            SQL += "FOREIGN KEY(ItemSysCode) REFERENCES Main.ShopInventory(ItemSysCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(SysTransNo) REFERENCES " + DBName + ".ShopTransactions(SysTransNo) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL }); //1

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
            SQL += "QuantityIn DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "QuantityOut DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "CostPrice DOUBLE(15,2) NOT NULL DEFAULT 0,";
            SQL += "SellPrice DOUBLE(15,2) NOT NULL DEFAULT 0,";            
            SQL += "INDEX(ItemSysCode),";
            SQL += "INDEX(BranchCode),";
            SQL += "INDEX(ItemSysCode,BranchCode),";
            SQL += "INDEX(DocDate),";
            SQL += "INDEX(AuditUser),";
            SQL += "INDEX(DocNo),";
            SQL += "INDEX(TransType),";            
            SQL += "FOREIGN KEY(ItemSysCode) REFERENCES Main.ShopInventory(ItemSysCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Movement Tables", SQL = SQL }); // 1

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
            SQL += "PRIMARY KEY(SysTransNo,ItemSysCode,RowNo,TaxCode),";
            SQL += "FOREIGN KEY(ItemSysCode) REFERENCES Main.ShopInventory(ItemSysCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(TaxCode) REFERENCES Main.TaxParam(TaxCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(SysTransNo,ItemSysCode,RowNo) REFERENCES " + DBName + ".ShopTransactionsDetails(SysTransNo,ItemSysCode,RowNo) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL }); //1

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

            SQL = "ALTER TABLE ShopInvoiceStatement CHANGE COLUMN ActivityRef ActivityRef VARCHAR(100)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL }); //1

            // remove unecessary unique keys that causes the ShopInvoiceStatement to truncate         
            SQL = "ALTER table ShopInvoiceStatement DROP KEY DocNo";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL });
            // remove unecessary unique keys that causes the ShopInvoiceStatement to truncate         
            SQL = "ALTER table " + DBName + ".ShopInvoiceStatement DROP KEY SysTransNo";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Tables", SQL = SQL });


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
            SQL += "FOREIGN KEY(DrCustomerCode) REFERENCES Main.ShopCustomers(CustomerCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrCustomerCode) REFERENCES Main.ShopCustomers(CustomerCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(DrSupplierCode) REFERENCES Main.ShopSuppliers(SupplierCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(CrSupplierCode) REFERENCES Main.ShopSuppliers(SupplierCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,DrAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
            SQL += "FOREIGN KEY(ClassCode,CrAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Inventory Dr,Cr Tables", SQL = SQL }); //1


            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".ShopInventoryReconciliation("; // 1
            SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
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


            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".CompanyAssetsTransactions(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,ClassCode VARCHAR(20) NOT NULL DEFAULT 'BOSA',AssetCode VARCHAR(20) NOT NULL,TransDate DATE,RefStamp TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,DocDate DATE,DocNo VARCHAR(20),SysTransNo VARCHAR(20),Activity VARCHAR(20),Description VARCHAR(200),UserName VARCHAR(20),PeriodCode VARCHAR(2),Debit DOUBLE(15,2) NOT NULL DEFAULT 0,Credit DOUBLE(15,2) NOT NULL DEFAULT 0,ReversalStatus ENUM('NA','Appraised','Approved','Rejected','Reversed') NOT NULL DEFAULT 'NA',ContraDocNo VARCHAR(50),Posted ENUM('Y','N') NOT NULL DEFAULT 'N',INDEX(AssetCode),INDEX(TransDate),INDEX(PeriodCode),INDEX(DocDate),INDEX(Activity),FOREIGN KEY(AssetCode) REFERENCES Main.CompanyAssets(AssetCode) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL });


            Int32 HX = 0;
            while (HX < 12)
            {
                string TableRef = (HX + 1) < 10 ? "0" + (HX + 1).ToString() : (HX + 1).ToString();

                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".DeductionsFromDairy" + TableRef + "("; // 1
                SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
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
                SQL += "FOREIGN KEY(IDNumber) REFERENCES Main.ShopCustomers(IDNo) ON UPDATE CASCADE ON DELETE RESTRICT";
                SQL += ")ENGINE=INNODB";
                pDDLList.Add(new SQLDDL() { Description = "Creating Dairy Deductions Exchange tables", SQL = SQL }); // 1

                SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".DepreciationDetails"+ TableRef + "("; //1
                SQL += "RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
                SQL += "ClassCode VARCHAR(20),";
                SQL += "AssetCode VARCHAR(20) NOT NULL PRIMARY KEY,";
                SQL += "GroupCode VARCHAR(20) NOT NULL,";
                SQL += "PeriodCode VARCHAR(2) NOT NULL,";
                SQL += "TransDate DATE,";
                SQL += "DocDate DATE,";

                SQL += "AssetCost DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQL += "AssetValue DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQL += "SalvageValue  DOUBLE(15,2) NOT NULL DEFAULT 0,";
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
                SQL += "FOREIGN KEY(AssetCode) REFERENCES Main.CompanyAssets(AssetCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(GroupCode) REFERENCES Main.AssetGroups(GroupCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(ClassCode,AssetAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(ClassCode,DebitAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQL += "FOREIGN KEY(ClassCode,CreditAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE";
                SQL += ")ENGINE=INNODB";
                pDDLList.Add(new SQLDDL() { Description = "Creating Tables", SQL = SQL }); //1
                HX++;
            }


            // added 23rd Sept 2018
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN DisplayOnWebPortal enum('Y','N') DEFAULT 'Y'"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL });

            // added 23rd Sept 2018
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN CapitalizeOnlyIfCapitalBelow DOUBLE(15,2) NOT NULL DEFAULT 0";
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

            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD INDEX xCZ(CapitalizeToScheme)"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD CONSTRAINT fxCZ FOREIGN KEY(CapitalizeToScheme) REFERENCES Main.SavingSchemes(SchemeCode) ON UPDATE CASCADE ON DELETE CASCADE"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            // added 6TH JULY 2021
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN RateType INT NOT NULL DEFAULT 0"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1


            // added 10th September 2021
            SQL = "ALTER TABLE " + DBName + ".DividendsParameters ADD COLUMN EndPeriod VARCHAR(20) NOT NULL DEFAULT 12"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1


            // added 28th August 2021
            SQL = "ALTER TABLE " + DBName +".ProcessedDividends ADD COLUMN SentSMS ENUM('N','Y') NOT NULL DEFAULT 'N'"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1


            // added 6TH JULY 2021
            SQL = "ALTER TABLE " + DBName +".ProcessedDividends ADD COLUMN RateType INT NOT NULL DEFAULT 0"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            SQL = "ALTER TABLE " + DBName +".ProcessedDividends ADD COLUMN FixedMargin DOUBLE(30,2) NOT NULL DEFAULT 0"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1



            // added 23rd sept 2018
            SQL = "ALTER TABLE " + DBName + ".DivdPayMode ADD COLUMN PostToSchemeCode VARCHAR(10)"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            SQL = "ALTER TABLE " + DBName + ".DivdPayMode ADD INDEX xPSC(PostToSchemeCode)"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            SQL = "ALTER TABLE " + DBName + ".DivdPayMode ADD CONSTRAINT fxPSC FOREIGN KEY(PostToSchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON UPDATE CASCADE ON DELETE CASCADE"; //1
            pDDLList.Add(new SQLDDL() { Description = "Updating Tables", SQL = SQL }); //1

            SQL = "ALTER TABLE mbanking.msg_log add column posted ENUM('N','Y') DEFAULT 'N' NOT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Database", SQL = SQL });

            // added 2nd Nov 2018
            SQL = "ALTER TABLE mbanking.msg_log add INDEX idxpostd(posted)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Database", SQL = SQL });


            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".MemberWebActivityLog(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,LogSource ENUM('XMOBI','WEB'),EmployerCode VARCHAR(20) NOT NULL ,PayrollNo VARCHAR(50) NOT NULL ,ClassCode VARCHAR(20),AccountNo VARCHAR(20),AuditDate  TIMESTAMP DEFAULT CURRENT_TIMESTAMP,Activity VARCHAR(200),Description VARCHAR(250),Charged ENUM('N','Y') NOT NULL DEFAULT 'N',ChargedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,DocDate DATETIME,DocNo VARCHAR(20),Chargeable ENUM('Y','N') NOT NULL DEFAULT 'Y',SIMCountryISO VARCHAR(200),SIMOperatorName VARCHAR(200),SIMOperatorCode VARCHAR(200),SIMSerialNumber VARCHAR(200),SessionID VARCHAR(200),RemoteIP VARCHAR(200),RemoteIPForwardedFor VARCHAR(200),PhoneNo VARCHAR(20),";
            SQL += " INDEX(ClassCode,AccountNo),INDEX(EmployerCode,PayrollNo),FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE RESTRICT ON UPDATE CASCADE,FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE RESTRICT ON UPDATE CASCADE)ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });

            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog CHANGE COLUMN LogSource LogSource VARCHAR(20)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9            

            // added 21st march 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD COLUMN ResponseDescription VARCHAR(200) DEFAULT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // added 21st march 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD COLUMN RequestID VARCHAR(100) DEFAULT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
            // updates requestid set existing ones to equal to refid
            SQL = "UPDATE " + DBName + ".MemberWebActivityLog SET RequestID=RefID WHERE RequestID IS NULL ";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
            // Change column to NOT NULL
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog CHANGE COLUMN RequestID RequestID VARCHAR(100) NOT NULL";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // added 21st march 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD INDEX xrqID(RequestID)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9           

            // added 4th April 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD COLUMN IdentifierType VARCHAR(100) DEFAULT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // added 4th April 2022
            SQL = "ALTER TABLE " + DBName + ".MemberWebActivityLog ADD COLUMN IdentifierValue VARCHAR(100) DEFAULT NULL"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9           



            SQL = "CREATE TABLE IF NOT EXISTS " + DBName + ".CustomerCashTransfers(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,SIMCountry VARCHAR(200),SIMOperator VARCHAR(200),SIMSerial VARCHAR(200),PhoneNo VARCHAR(20),ClassCode VARCHAR(20) NOT NULL,";
            SQL += "EmployerCode VARCHAR(20) NOT NULL,PayrollNo VARCHAR(20) NOT NULL,IDNumber VARCHAR(30),SourceAccNo VARCHAR(20) NOT NULL,DestAccNo VARCHAR(20),RequestDate DATE,RequestTime Time,TransferAmount DOUBLE(15,2) NOT NULL DEFAULT 0,CommsAmt DOUBLE(15,2) NOT NULL DEFAULT 0,ExiseDuty DOUBLE(15,2) NOT NULL DEFAULT 0,VendorComms DOUBLE(15,2) NOT NULL DEFAULT 0,DocNo VARCHAR(20) NOT NULL UNIQUE,RefNo VARCHAR(20),RejectedBy VARCHAR(20),RejectReasons VARCHAR(250),RejectDate DATE,RejectTime TIME,ReversedBy VARCHAR(20),ReverseReasons VARCHAR(250),ReverseDate DATE,ReverseTime TIME,TransferStatus ENUM('ACTIVE','POSTED','REJECTED','EXPIRED','REVERSED') NOT NULL,Notes VARCHAR(250),PostDate DATE,PostTime TIME,PostedBy VARCHAR(20),";
            SQL += "INDEX(EmployerCode,PayrollNo),INDEX(IDNumber),INDEX(SIMSerial),INDEX(RequestDate),INDEX(RequestDate,RequestTime),INDEX(ClassCode,SourceAccNo),INDEX(ClassCode,DestAccNo),INDEX(DocNo),INDEX(RefNo),INDEX(TransferStatus),";
            SQL += "FOREIGN KEY(ClassCode,SourceAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(ClassCode,DestAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQL += "FOREIGN KEY(IDNumber) REFERENCES Main.MembersMasterFile(IDNumber) ON UPDATE CASCADE ON DELETE SET NULL";
            SQL += ")ENGINE=INNODB";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers CHANGE COLUMN DocNo DocNo VARCHAR(250) NOT NULL UNIQUE"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
            
            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN PhoneNo VARCHAR(20)"; // 1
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
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers CHANGE COLUMN TransType TransType ENUM('F','S','L','O','B','M','U') DEFAULT 'F'"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers CHANGE COLUMN TransferStatus TransferStatus ENUM('ACTIVE','POSTED','REJECTED','EXPIRED','REVERSED','FAILED') NOT NULL"; // 1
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
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // Added 6th Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD COLUMN LastRetryDateTime DATETIME"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9


            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxTransType(TransType)"; // 1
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
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9
            
            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxUtilityPaymentType(UtilityPaymentType)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9

            // updated 2 Nov 2018
            SQL = "ALTER TABLE  " + DBName + ".CustomerCashTransfers ADD INDEX idxUtilityPaymentAccountNo(UtilityPaymentAccountNo)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL }); //9


            SQL = "ALTER TABLE " + DBName + ".CustomerCashTransfers ADD COLUMN RequestID VARCHAR(100) DEFAULT NULL"; // 1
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
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });

            // modified 12th jun 2018
            SQL = "ALTER TABLE " + DBName + ".AgentTransactions  ADD INDEX idxAGGO(ClassCode,OtherAccounts)";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });

            // modified 12th jun 2018
            SQL = "ALTER TABLE " + DBName + ".AgentTransactions  ADD CONSTRAINT fkeyidxAGGO FOREIGN KEY (ClassCode,OtherAccounts) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            pDDLList.Add(new SQLDDL() { Description = "Creating Members Web Related tables", SQL = SQL });
            
            // 1st december 2018
            SQL = "ALTER TABLE Main.MPESAWithdrawals ADD INDEX idxProcessed(Processed)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Adding index to table", SQL = SQL });

            // 1st december 2018
            SQL = "ALTER TABLE Main.MPESAWithdrawals ADD INDEX idxPosted(Posted)"; // 1
            pDDLList.Add(new SQLDDL() { Description = "Adding index to table", SQL = SQL });

            Int32 err = 0;
            

            foreach (SQLDDL trans in pDDLList)
            {
                try
                {
                    
                    mDAL.DisableSanityCheck = true;
                    OnCreateTable(new CreatingTableEventArg(trans.Description));
                    if(progressReporter != null)
                    {
                        progressReporter.ShowProgressMessage("Executing: " + trans.SQL);
                    }
                    mDAL.ExecuteQuery(trans.SQL);
                }
                catch (Exception er)
                {
                    err++;
                    string ErrMsg = "ERROR " + er.Message.ToString();
                    OnCreateTableError(new CreatingTableErrorEventArg(ErrMsg));
                    
                    if (progressReporter != null)
                    {
                        progressReporter.ShowProgressMessage(ErrMsg);
                    }
                    ErrMsg = "DDL: " + trans.SQL;
                    OnCreateTableError(new CreatingTableErrorEventArg(ErrMsg));
                    if (progressReporter != null)
                    {
                        progressReporter.ShowProgressMessage(ErrMsg);
                    }                    
                }

            }
            OnCreateTableError(new CreatingTableErrorEventArg("Finished Creating tables with " + err.ToString() + " error(s)"));

            if (progressReporter != null)
            {
                progressReporter.ShowProgressMessage("Finished Creating tables with " + err.ToString() + " error(s)");
            }
            mDAL.DisableSanityCheck = false;
        }

        

        #endregion


    }
}
