/*
 * Builds the shared Main schema, and a few tables in DBName, WebChart and older per-year
 * databases, on a MySQL/MariaDB server, then runs the statements in order. CreateMainDBTables
 * first queues every CREATE, ALTER, INSERT, UPDATE and DROP as an SQLDDL item in one list. While
 * building that list it queries the live database through the DAL only to decide whether a few
 * conditional statements are queued. Once the list is complete, each statement runs through the
 * DAL, raising the class's table events and writing to the progress reporter when one is set. A
 * failing statement is counted and reported but never stops the run, so the queue order is what
 * lets foreign keys find their parents: parents before children, seeds after their tables.
 */
using System;
using System.Collections.Generic;
using LantaBex.Common.Utilities;


namespace LantaBex.Common.Data
{
    public partial class CreateTables : IShowProgress
    {



        /// <summary>
        /// Creates or upgrades the schema in one pass. mDAL supplies the connection used both for
        /// the build-time checks and for executing every statement. DBName is spliced unquoted into
        /// CREATE DATABASE and USE, so it must already be a valid identifier. Nothing is returned:
        /// success and failure are reported only through the table events and the progress
        /// reporter, ending with an error count.
        /// </summary>
        public void CreateMainDBTables(DAL mDAL, string DBName)
        {
            // Reused scratch buffer. Each block starts its statement with '=' and extends it with
            // '+=', then copies it into an SQLDDL item, so a block that began with '+=' would
            // carry the previous statement's text along.
            string SQLStr = string.Empty;
            // Ordered work list. Execution follows insertion order exactly, so a table must be
            // added after every table its foreign keys name, and a seed INSERT after its table and
            // that table's parents.
            List<SQLDDL> tmpItems = new List<SQLDDL>();

            // Loop counter shared by the audit-trail loop and the legacy-drop loop further down.
            // Both loops reset it on entry, so no value carries from one to the other.
            int MonthID = 0;
            string MonthIDStr;

            

                // Turned on before any query is made while building the list. It is set again
                // before each statement in the execution loop and cleared only after that loop
                // ends.
                mDAL.DisableSanityCheck = true;

            // IF NOT EXISTS lets reruns against an existing install pass this step. Most tables
            // below carry a Main. prefix, so they are created in the Main database whatever DBName
            // is, and those statements need a Main database to exist by the time they run.
            SQLStr = "CREATE DATABASE IF NOT EXISTS " + DBName;
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
            // Selects DBName as the default database. Later statements that name tables without a
            // prefix, such as MaintenanceAuditTrailNN, EquityPosted, Title, ChartAccClass,
            // Employer and CollateralFixedDeposits, resolve against it.
            SQLStr = "USE " + DBName;
            tmpItems.Add(new SQLDDL { Description = "Selecting Database", SQL = SQLStr });

            
            #region Branches
            // Branches is queued first because UManUsers, CompanySettings,
            // BranchesAccountDefinition, CompanyAssets, the asset mapping table and ShopInvoices
            // all hold foreign keys into Main.Branches(BranchCode). The primary key gives InnoDB
            // the index it needs on the referenced column.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Branches(";
            SQLStr += "BranchCode VARCHAR(10),";
            SQLStr += "BranchName VARCHAR(20),";
            SQLStr += "BranchIP VARCHAR(30),";
            SQLStr += "INDEX IdxBranchCode (BranchCode),";
            SQLStr += "INDEX IdxMainBranchIP (BranchIP),";
            SQLStr += "PRIMARY KEY (BranchCode))ENGINE = InnoDB ";
            // Description is only the label passed to the creation event and shown in progress.
            // SQL is the text that actually runs.
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            //Insert into branch if does not exist
            if (!mDAL.ColumnExists("Main", "Branches", "BranchCode") || new Branches().GetRecords(mDAL).Count == 0)
            { 
            // Queued only when the check above finds no BranchCode column or an empty Branches
            // table. That check sees the database as it is before any queued statement runs. The
            // || short-circuits, so when ColumnExists reports the column missing, as on a fresh
            // install, GetRecords is never called. Example: an install that already has branches
            // 001 and 002 skips this insert entirely. INSERT IGNORE also skips it if code 001
            // exists.
            SQLStr = "INSERT IGNORE INTO Main.Branches(BranchCode,BranchName,BranchIP)VALUES('001','HQ','SETIP')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            }
            #endregion


            // Queues twelve audit-trail tables, one per calendar month, in the database selected
            // by USE. The start value written as 01 is just the integer 1.
            for (MonthID = 01; MonthID <= 12; MonthID++)
            {
                // Zero-pads the month to two digits. MonthID 3 gives "03" and the table
                // MaintenanceAuditTrail03; MonthID 11 gives "11". The DepreciationDetails drops
                // further down use the same padding through a ternary.
                if (MonthID >= 10)
                    MonthIDStr = MonthID.ToString();
                else
                    MonthIDStr = "0" + MonthID.ToString();

                // No primary key, so identical audit rows are all kept. Date and Type are indexed
                // for lookups. IF NOT EXISTS leaves existing month tables and their rows untouched
                // on a rerun.
                SQLStr = "CREATE TABLE IF NOT EXISTS MaintenanceAuditTrail" + MonthIDStr + "(Date date, Time VARCHAR(10),Username VARCHAR(30),Type VARCHAR(30),Action VARCHAR(15), ActionDescription VARCHAR(255),OldValue VARCHAR(255),NewValue VARCHAR(255),INDEX DateIndex(Date),INDEX TypeIndex(Type) ) ENGINE = InnoDB ;";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            }

            #region Branches
            // When the earlier Branches statement succeeded, or the table was already there, this
            // IF NOT EXISTS statement changes nothing. Its UNIQUE NOT NULL column and xBranchCode
            // index are then not applied to the existing table.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Branches(BranchCode VARCHAR(10) UNIQUE NOT NULL,BranchName VARCHAR(20),BranchIP VARCHAR(30),INDEX xBranchCode(BranchCode)) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            #endregion

            #region UMan
            // Groups are keyed per module, so the same group name can exist separately under
            // different modules. Creation and modification dates and times are stored as short
            // strings, not DATE or TIME columns.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.UManGroups(ModuleName VARCHAR(20) NOT NULL,GroupName VARCHAR(30) NOT NULL ,GroupDescription VARCHAR(100),DateCreated VARCHAR(10),TimeCreated VARCHAR(10),DateModified VARCHAR(10),TimeModified VARCHAR(10),PRIMARY KEY(ModuleName,GroupName) ) ENGINE  = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            
            // UsrId is auto-numbered, and its UNIQUE index meets MySQL's rule that an
            // AUTO_INCREMENT column be indexed. The real key is (ModuleName,UserName), so a person
            // has one row per module. BranchCode must match a Main.Branches row or be NULL.
            // Deleting a branch that still has users is refused, and renaming its code cascades
            // into this column.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.UManUsers(UsrId int AUTO_INCREMENT NOT NULL UNIQUE,ModuleName VARCHAR(20) NOT NULL,UserName VARCHAR(30) NOT NULL,UserFullNames VARCHAR(100),UserDescription VARCHAR(100),UserGroup VARCHAR(30),UserStatus VARCHAR(10),CanChangePassword VARCHAR(4),UserPassWord VARCHAR(255),LastLogon VARCHAR(60),DateModified VARCHAR(10),TimeModified VARCHAR(10),BranchCode VARCHAR(20),INDEX(BranchCode),index (UserName), PRIMARY KEY(ModuleName,UserName),FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            
            // One expiry row per user and module, keyed exactly like UManUsers. The composite
            // foreign key cascades on delete and update, so removing or renaming a user carries
            // through to their expiry record.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PasswordExpiry (";
            SQLStr += "ModuleName VARCHAR(20) NOT NULL default '',";
            SQLStr += "UserName VARCHAR(30) NOT NULL default '',";
            SQLStr += "ExpiryDate DATE default NULL,";
            SQLStr += "Days INT(11) default '0',";
            SQLStr += "PasswordToDo VARCHAR(20) NOT NULL DEFAULT '',";
            SQLStr += "PRIMARY KEY  (ModuleName,UserName),";
            SQLStr += "FOREIGN KEY (ModuleName,UserName) REFERENCES Main.UManUsers (ModuleName,UserName) ON DELETE CASCADE ON UPDATE CASCADE) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            
            // No key at all, so nothing prevents the same (ModuleName,GroupName,Privilege) row
            // from being stored more than once.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.UManPrivileges(ModuleName VARCHAR(20),GroupName VARCHAR(30),Privilege VARCHAR(100)) ENGINE  = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            
            // One row per module, TheLogonDay143 value and group, with 24 three-character columns
            // T0 to T23. There is no key, so repeated rows are not prevented.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.UManTimes(ModuleName VARCHAR(20), TheLogonDay143 VARCHAR(10),T0 VARCHAR(3),T1 VARCHAR(3),T2 VARCHAR(3),T3 VARCHAR(3),T4 VARCHAR(3),T5 VARCHAR(3),T6 VARCHAR(3),T7 VARCHAR(3),T8 VARCHAR(3),T9 VARCHAR(3),T10 VARCHAR(3),T11 VARCHAR(3),T12 VARCHAR(3),T13 VARCHAR(3),T14 VARCHAR(3),T15 VARCHAR(3),T16 VARCHAR(3),T17 VARCHAR(3),T18 VARCHAR(3),T19 VARCHAR(3),T20 VARCHAR(3),T21 VARCHAR(3),T22 VARCHAR(3),T23 VARCHAR(3),GroupName VARCHAR(30)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Seeds a root user for each of the four modules: BOSA, FOSA, MAINTENANCE and
            // INVENTORY. (ModuleName,UserName) is the primary key, so INSERT IGNORE skips any
            // module that already has root, and a rerun never overwrites a password changed after
            // installation. BranchCode is left NULL, which the branch foreign key allows.
            SQLStr = "INSERT IGNORE INTO Main.UManUsers(ModuleName,UserName,UserPassword,DateModified)values('BOSA','root','<ROOT_PASSWORD_HASH>',CURRENT_DATE);";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.UManUsers(ModuleName,UserName,UserPassword,DateModified)values('FOSA','root','<ROOT_PASSWORD_HASH>',CURRENT_DATE);";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.UManUsers(ModuleName,UserName,UserPassword,DateModified)values('MAINTENANCE','root','<ROOT_PASSWORD_HASH>',CURRENT_DATE);";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.UManUsers(ModuleName,UserName,UserPassword,DateModified)values('INVENTORY','root','<ROOT_PASSWORD_HASH>',CURRENT_DATE);";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            #endregion

            #region Tables that the data classes read and write
            // Key-value store keyed by ParamName, with TEXT values. The two CHANGE COLUMN
            // statements near the end restate the ParamDescr and StrValue definitions used here
            // for tables created earlier.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.OtherParams(ParamName VARCHAR(100) NOT NULL PRIMARY KEY,ParamDescr VARCHAR(200) DEFAULT '',StrValue TEXT,UserCode VARCHAR(25)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Keyed by UserID, with RefID as a separate UNIQUE auto-number. LoginsTracker later
            // references UserID with cascading delete, so this table must be queued before that
            // one.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ExternalUsers(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,UserID VARCHAR(20) NOT NULL PRIMARY KEY,FullNames VARCHAR(200),EMailAddress VARCHAR(100),PhoneNo VARCHAR(20),DesignationCode VARCHAR(20),BranchCode VARCHAR(20),MemberNo VARCHAR(20),UserPassword VARCHAR(255),LastLoginDate DATETIME,LastPasswordChange DATE,IsActive ENUM('Y','N') DEFAULT 'Y',UserType VARCHAR(50)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // PRIMARY KEY(UserID,Privilege) stops the same privilege being granted twice to one
            // user. There is no foreign key back to ExternalUsers, so rows can remain after their
            // user is deleted.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ExternalUserPrivileges(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,UserID VARCHAR(20) NOT NULL,Privilege VARCHAR(200) NOT NULL,PRIMARY KEY(UserID,Privilege)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // One SOPenalty account and amount per class code. NOT NULL DEFAULT 0 makes an unset
            // penalty read as zero rather than NULL.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MiscCharges(ClassCode VARCHAR(20) NOT NULL PRIMARY KEY,SOPenaltyAccNo VARCHAR(25),SOPenalty DOUBLE(15,2) NOT NULL DEFAULT 0) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AccountsNotes(AccountNo VARCHAR(25) NOT NULL,DocDate DATE,Notes TEXT,INDEX(AccountNo)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AdditionalLoanGracePeriod(LoanSerialNumber VARCHAR(20) NOT NULL PRIMARY KEY,NewStartDate DATE) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Charge bands keyed only by RefID. Each row covers FromAmount to ToAmount for a class
            // and account, with a flat ChargeAmount, a ChargePercentage and separate agent and
            // provider commission amounts. Nothing in the schema stops two bands from overlapping.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AgencyCharges(RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,ClassCode VARCHAR(20),AccountNo VARCHAR(25),ChargeType VARCHAR(50),FromAmount DOUBLE(15,2) NOT NULL DEFAULT 0,ToAmount DOUBLE(15,2) NOT NULL DEFAULT 0,ChargeAmount DOUBLE(15,2) NOT NULL DEFAULT 0,ChargePercentage DOUBLE(15,2) NOT NULL DEFAULT 0,CommsType VARCHAR(50),AgentComms DOUBLE(15,2) NOT NULL DEFAULT 0,ProviderComms DOUBLE(15,2) NOT NULL DEFAULT 0) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AgenySettings(SettingName VARCHAR(100) NOT NULL PRIMARY KEY,SettingValue VARCHAR(100)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Keyed by CreditName. CrSysCode is 150 characters, the size of an AccountsList
            // sysCode, but has no foreign key, so its value is not checked against the chart of
            // accounts.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.BOSACreditTypes(CreditName VARCHAR(100) NOT NULL PRIMARY KEY,RecoverSTO ENUM('Y','N') DEFAULT 'N',CrSysCode VARCHAR(150),RetainedAmt DOUBLE(15,2) NOT NULL DEFAULT 0,IsLinkedToStaffPayrollSystem ENUM('Y','N') DEFAULT 'N',NoDoublePostingPerMonth ENUM('Y','N') DEFAULT 'N',AllowUSSD ENUM('Y','N') DEFAULT 'N') ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Maps credit types to loan types, one row per (CreditName,LoanTypeCode) pair. Neither
            // column is checked against a parent table.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.BOSACreditTypesLinkAdvances(CreditName VARCHAR(100) NOT NULL,LoanTypeCode VARCHAR(20) NOT NULL,ClassCode VARCHAR(20),PRIMARY KEY(CreditName,LoanTypeCode)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Beneficiaries, and Claimant below, index MemberNo without a foreign key, so their
            // rows can name member numbers that MembersMasterFile does not contain.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Beneficiaries(trxID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,MemberNo VARCHAR(20),theNames VARCHAR(200),IDNumber VARCHAR(20),RelationCode VARCHAR(20),DOB DATE,Sex VARCHAR(10),DateRegistered DATE,Email VARCHAR(100),PhoneNo VARCHAR(20),ClaimantName VARCHAR(200),ClaimantID VARCHAR(20),ClaimantPhone VARCHAR(20),ClaimantRelationCode VARCHAR(20),INDEX(MemberNo)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ChequeSaleType(MyID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,TrxType VARCHAR(50),ClassCode VARCHAR(20),ChequeSaleName VARCHAR(100),DebitAcc VARCHAR(25),CommAcc VARCHAR(25),CommAmount DOUBLE(15,2) NOT NULL DEFAULT 0,Comm2Acc VARCHAR(25),PercentAge DOUBLE(15,2) NOT NULL DEFAULT 0) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ChequeSalesRanges(RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,ChequeCode VARCHAR(20),BranchCode VARCHAR(20),BatchDate DATE,StartNo VARCHAR(20),EndNo VARCHAR(20),AuditName VARCHAR(50)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ChequeTypes(ClassCode VARCHAR(20) NOT NULL,ChequeCode VARCHAR(20) NOT NULL,ChequeName VARCHAR(100),CommPercentage DOUBLE(15,2) NOT NULL DEFAULT 0,MinCommAmount DOUBLE(15,2) NOT NULL DEFAULT 0,MaxCommAmount DOUBLE(15,2) NOT NULL DEFAULT 0,LocalDays INT NOT NULL DEFAULT 0,CommAccount VARCHAR(25),BounceComm DOUBLE(15,2) NOT NULL DEFAULT 0,BounceAccount VARCHAR(25),SpecialChrg ENUM('Y','N') DEFAULT 'N',MinIsMandatory ENUM('Y','N') DEFAULT 'N',InHouse ENUM('Y','N') DEFAULT 'N',RequiresLoan ENUM('Y','N') DEFAULT 'N',PRIMARY KEY(ClassCode,ChequeCode)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Claimant(id INT NOT NULL PRIMARY KEY AUTO_INCREMENT,MemberNo VARCHAR(20),ClaimantName VARCHAR(200),ClaimantID VARCHAR(20),PhoneNo VARCHAR(20),RelationCode VARCHAR(20),INDEX(MemberNo)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Sent is NOT NULL and defaults to 'N', so every new row starts unsent. RefID
            // auto-numbers rows in insertion order.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Emails(RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,DocDate DATETIME,RecptEmail VARCHAR(100),EmailSubject VARCHAR(255),EmailBody TEXT,Sent ENUM('N','Y') NOT NULL DEFAULT 'N') ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.FosaGuarantors(LoanSerial VARCHAR(20) NOT NULL,INDEX(LoanSerial)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.LoanProvisioningRates(RangeName VARCHAR(50) NOT NULL PRIMARY KEY,CeilDays INT NOT NULL DEFAULT 0,HRate DOUBLE(15,2) NOT NULL DEFAULT 0) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Keyed by PhoneNo, so one phone number maps to at most one class and account. The
            // per-day and per-transaction limits default to 0, and Created is filled by the server
            // through CURRENT_TIMESTAMP. The two composite indexes serve lookups by account and by
            // employer plus payroll number.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MPESANumbers(ClassCode VARCHAR(20),AccountNo VARCHAR(25),PhoneNo VARCHAR(20) NOT NULL PRIMARY KEY,Activated VARCHAR(10),MakeUser VARCHAR(30),CheckUser VARCHAR(30),MPESAPin VARCHAR(255),LoginFlag VARCHAR(10),AuthAction VARCHAR(50),LoginAttempts INT NOT NULL DEFAULT 0,AuthActionValidDate DATETIME,OTPFlag VARCHAR(10),OTPAttempts INT NOT NULL DEFAULT 0,RegisterType VARCHAR(50),RegisterStatus VARCHAR(50),RegisterStatusDate DATETIME,RegisterStatusDescription VARCHAR(255),RegisterSuspendStartDate DATETIME,RegisterSuspendEndDate DATETIME,RegisterResponse VARCHAR(255),RegisterResponseDescription VARCHAR(255),RegisterOtherDetails TEXT,RegisterMSISDNRecordHash VARCHAR(255),RegisterAccountNoRecordHash VARCHAR(255),UpdateStatus VARCHAR(50),HasPinBeenChanged VARCHAR(10),IsStaff VARCHAR(10),EmployerCode VARCHAR(20),PayrollNo VARCHAR(20),IsActive VARCHAR(10),IMSI VARCHAR(50),IMEI VARCHAR(50),DenyMobileLoans VARCHAR(10),whitelisted VARCHAR(10),whitelisted_date DATETIME,whitelisted_reason VARCHAR(255),APP_ID VARCHAR(100),MaxAllowedPerDayAmount DOUBLE(15,2) NOT NULL DEFAULT 0,MaxAllowedPerTransaction DOUBLE(15,2) NOT NULL DEFAULT 0,Created TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,INDEX(ClassCode,AccountNo),INDEX(EmployerCode,PayrollNo)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Each row records one withdrawal, with Posted and Processed both defaulting to 'N'
            // and the MNOComm and SaccoComm amounts kept separately. TrxID auto-numbers the rows.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MPESAWithdrawals(TrxID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,DocDate DATE,DocTime TIME,Amount DOUBLE(15,2) NOT NULL DEFAULT 0,ClassCode VARCHAR(20),AccountNo VARCHAR(25),Posted ENUM('Y','N') DEFAULT 'N',Processed ENUM('Y','N') DEFAULT 'N',TransStatus VARCHAR(50),StatusReason VARCHAR(255),MPESAID VARCHAR(50),PhoneNo VARCHAR(20),IsUSSD ENUM('Y','N') DEFAULT 'N',MNOComm DOUBLE(15,2) NOT NULL DEFAULT 0,SaccoComm DOUBLE(15,2) NOT NULL DEFAULT 0,Reason VARCHAR(255)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MemberBeneficiaries(RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,MemberNo VARCHAR(20),BeneficiaryName VARCHAR(200),BeneficiaryID VARCHAR(20),BeneficiaryPercentage DOUBLE(15,2) NOT NULL DEFAULT 0,Notes VARCHAR(255),Contacts VARCHAR(255),INDEX(MemberNo)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.OtherTellerBOSAReceipts(Trx INT NOT NULL PRIMARY KEY AUTO_INCREMENT,ClassCode VARCHAR(20),AccNo VARCHAR(25),Narration VARCHAR(255),DefaultAmount DOUBLE(15,2) NOT NULL DEFAULT 0) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.OutStandingCheques(ClassCode VARCHAR(20),AccountNumber VARCHAR(25),ValDate DATE,ChequeNum VARCHAR(20),TransactionNum VARCHAR(50),Amount DOUBLE(15,2) NOT NULL DEFAULT 0,INDEX(ClassCode,AccountNumber)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Three-level sector lookup: SubSectors1 rows carry a MainSectorCode and SubSectors2
            // rows a SubSector1Code. No foreign keys enforce that chain, so deleting a parent code
            // leaves its children in place.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SASRAMainSectors(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,MainSectorCode VARCHAR(20) NOT NULL PRIMARY KEY,MainSectorName VARCHAR(200),Description VARCHAR(255)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SASRASubSectors1(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,MainSectorCode VARCHAR(20),SubSector1Code VARCHAR(20) NOT NULL PRIMARY KEY,SubSector1Name VARCHAR(200),Description VARCHAR(255)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SASRASubSectors2(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,SubSector1Code VARCHAR(20),SubSector2Code VARCHAR(20) NOT NULL PRIMARY KEY,SubSector2Name VARCHAR(200),Description VARCHAR(255)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // acted_upon is a VARCHAR defaulting to 'N', not an ENUM, so the column type does not
            // reject other values.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SMSOUT(trans_id INT NOT NULL PRIMARY KEY AUTO_INCREMENT,sms_detail TEXT,msisdn VARCHAR(20),acted_upon VARCHAR(10) DEFAULT 'N',acted_upon_date DATETIME,date_arrived DATETIME,EmployerCode VARCHAR(20),PayrollNo VARCHAR(20)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // One subscription per member and service. The key is
            // (EmployerCode,PayrollNo,ServiceName), built on the same pair MembersMasterFile uses
            // as its unique member identity.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SMSSubscribers(EmployerCode VARCHAR(20) NOT NULL,PayrollNo VARCHAR(20) NOT NULL,ServiceName VARCHAR(100) NOT NULL,MemberNo VARCHAR(20),PRIMARY KEY(EmployerCode,PayrollNo,ServiceName)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Standing orders carry their schedule as plain numbers: NumOfMonths, MonthsRemaining,
            // WhichDayOf, STODayOfWeek and STOHourOfDay all default to 0. IsStopped, IsRecurrent
            // and OverDraw default to 'N'. Lookups by document number and by class plus debit
            // account are indexed.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.StandingOrder(TransNum INT NOT NULL PRIMARY KEY AUTO_INCREMENT,ClassCode VARCHAR(20),DocDate DATE,DocNum VARCHAR(50),Details VARCHAR(255),CategoryCode VARCHAR(20),DebitAcc VARCHAR(25),CreditAcc VARCHAR(25),Amount DOUBLE(15,2) NOT NULL DEFAULT 0,Comm DOUBLE(15,2) NOT NULL DEFAULT 0,IsGoingBOSA ENUM('Y','N') DEFAULT 'N',RecoveryPoint VARCHAR(20),IsRecurrent ENUM('Y','N') DEFAULT 'N',IsPenalized ENUM('Y','N') DEFAULT 'N',NumOfMonths INT NOT NULL DEFAULT 0,WhichDayOf INT NOT NULL DEFAULT 0,MonthsRemaining INT NOT NULL DEFAULT 0,IsStopped ENUM('Y','N') DEFAULT 'N',LastDeducted DATE,OverDraw ENUM('Y','N') DEFAULT 'N',Penalty DOUBLE(15,2) NOT NULL DEFAULT 0,Frequency VARCHAR(20),STODayOfWeek INT NOT NULL DEFAULT 0,STOHourOfDay INT NOT NULL DEFAULT 0,INDEX(DocNum),INDEX(ClassCode,DebitAcc)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SchemesStandingOrder(TransNum INT NOT NULL PRIMARY KEY AUTO_INCREMENT,DocNum VARCHAR(50),SchemeType VARCHAR(20),SchemeCode VARCHAR(20),SchemeName VARCHAR(100),RequiredAmount DOUBLE(15,2) NOT NULL DEFAULT 0,SetAmount DOUBLE(15,2) NOT NULL DEFAULT 0,EmployerCode VARCHAR(20),PayrollNo VARCHAR(20),BosaAccount VARCHAR(25),DistributeToInterestAndLoan ENUM('Y','N') DEFAULT 'N',INDEX(DocNum)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // TopUpLoans, like FosaGuarantors above, holds one indexed but non-unique serial
            // column, so a loan serial can appear several times.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.TopUpLoans(LoanSerialNumber VARCHAR(20) NOT NULL,INDEX(LoanSerialNumber)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Withdrawal charge bands per account and class, with fixed and percentage charges for
            // withdrawals with and without notice. As with AgencyCharges, band boundaries are not
            // validated by the schema.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.WithdrawalLimitsCharges(RecID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,AccNo VARCHAR(25),FromAmount DOUBLE(15,2) NOT NULL DEFAULT 0,ToAmount DOUBLE(15,2) NOT NULL DEFAULT 0,FixedWithoutNotice DOUBLE(15,2) NOT NULL DEFAULT 0,PercentageWithoutNotice DOUBLE(15,2) NOT NULL DEFAULT 0,FixedWithNotice DOUBLE(15,2) NOT NULL DEFAULT 0,PercentageWithNotice DOUBLE(15,2) NOT NULL DEFAULT 0,ClassCode VARCHAR(20)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            #endregion


            #region First child table created
            // Unprefixed, so this table and Title land in the database chosen by USE. DBName here
            // is a column with no key, so several rows for one database are possible.
            SQLStr = "CREATE TABLE IF NOT EXISTS EquityPosted(DBName varchar(20) NOT NULL,Posted enum('Y','N') default 'N') ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Created in the USE database. Its TitleCode primary key is the column a title foreign
            // key points at.
            SQLStr = "CREATE TABLE IF NOT EXISTS Title(TitleCode VARCHAR(20)Primary Key NOT NULL, TitleName VARCHAR(20)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // MembersMasterFile defaults MemberTypeCode to '001' and holds a foreign key to
            // MemberTypes. The seed row '001' below is what lets a member row be saved without
            // naming a type.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MemberTypes(";
            SQLStr += "TypeCode VARCHAR(20)Primary Key NOT NULL, ";
            SQLStr += "TypeName VARCHAR(20) NOT NULL,UsesPayrollNumber int(1),";
            SQLStr += "UsesMemberNumber int(1),GeneratedPayroll VARCHAR(2),";
            SQLStr += "INDEX  MemberType_TypeName_Index(TypeName) ) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Seeds three member types. INSERT IGNORE on the TypeCode primary key leaves edited
            // rows alone on reruns. The two non-member types pass NULL for UsesMemberNumber and
            // carry the two-letter GeneratedPayroll codes shown.
            SQLStr = "INSERT IGNORE INTO Main.MemberTypes (TypeCode,TypeName,UsesPayrollNumber,UsesMemberNumber,GeneratedPayroll) VALUES ('001','MEMBER','1','1','');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.MemberTypes (TypeCode,TypeName,UsesPayrollNumber,UsesMemberNumber,GeneratedPayroll) VALUES ('002','NON MEMBER','0',NULL,'UM');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.MemberTypes (TypeCode,TypeName,UsesPayrollNumber,UsesMemberNumber,GeneratedPayroll) VALUES ('003','MICRO FINANCE GROUP','0',NULL,'MG');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Offices is referenced by MemberFiles(OfficeCode). The head-office row '000' is
            // seeded later with DefaultOffice 'Y'.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Offices(OfficeCode VARCHAR(20)Primary Key NOT NULL, OfficeName VARCHAR(50),DefaultOffice enum('Y','N') default 'N') ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Districts(DistrictsCode VARCHAR(20) primary key , DistrictsName VARCHAR(50)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // MainBanks must precede BankBranch, which references it. The short name is stored
            // separately from the display name.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MainBanks(MainBankCode VARCHAR(20) Primary Key NOT NULL, MainBankName VARCHAR(50),MainBankShortName VARCHAR(50)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // TrnxType splits payment modes into PAY and REC, so one description can appear once
            // for each direction, as Cheque does with codes 001 and 004 below. PaymentModeCharges
            // later references PayCode.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PayMode(PayCode VARCHAR(20) Primary Key NOT NULL, ";
			SQLStr += "PayDesc VARCHAR(50),";
			SQLStr += "TrnxType ENUM('PAY','REC') NOT NULL DEFAULT 'REC',";
			SQLStr += "EFTTrx ENUM('Y','N') NOT NULL DEFAULT 'N',";
			SQLStr += "INDEX IdxTrnxType (TrnxType)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Seeds seven payment modes: codes 001 to 003 as PAY and 004 to 007 as REC. INSERT
            // IGNORE keys on PayCode, so a rerun keeps any edited description for an existing
            // code.
            SQLStr = "INSERT IGNORE INTO Main.PayMode (PayCode,PayDesc,TrnxType) VALUES ('001','Cheque','PAY')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.PayMode (PayCode,PayDesc,TrnxType) VALUES ('002','Cash','PAY')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.PayMode (PayCode,PayDesc,TrnxType) VALUES ('003','SASA/FOSA','PAY')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.PayMode (PayCode,PayDesc,TrnxType) VALUES ('004','Cheque','REC')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
			SQLStr = "INSERT IGNORE INTO Main.PayMode (PayCode,PayDesc,TrnxType) VALUES ('005','Cash','REC')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.PayMode (PayCode,PayDesc,TrnxType) VALUES ('006','Standing Order','REC')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.PayMode (PayCode,PayDesc,TrnxType) VALUES ('007','SASA/FOSA','REC')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // The composite key (MainBankCode,BranchCode) lets branch codes repeat across banks.
            // The foreign key declares ON UPDATE CASCADE only, so InnoDB's default RESTRICT
            // behaviour refuses to delete a bank that still has branches.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.BankBranch(MainBankCode VARCHAR(20) not null, BranchCode VARCHAR(20) not null, BranchName VARCHAR(50), BranchAddress VARCHAR(50),PRIMARY KEY(MainBankCode,BranchCode), INDEX MainBankCodeIndex(MainBankCode), FOREIGN KEY(MainBankCode) REFERENCES MainBanks(MainBankCode) ON UPDATE CASCADE   ) ENGINE = InnoDB ;";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Status codes feed MembersMasterFile's fkStatus constraint on BOSAStatusCode, whose
            // column default '003' needs the matching seed row below.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Status(StatusCode VARCHAR(20) Primary Key NOT NULL, StatusName VARCHAR(50)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // These INSERTs name Status without a prefix, so they go to the database chosen by
            // USE. Codes 001 to 010 are fixed, and INSERT IGNORE skips codes already present,
            // keeping any renamed status.
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('001','NONE');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('002','ACTIVE');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('003','DORMANT');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('004','DEFAULTER');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('005','WITHDRAWN');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('006','DECEASED');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('007','CASH');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('008','TO RETIRE');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('009','RETIRED');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Status(StatusCode,StatusName) values('010','TO WITHDRAW');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // TermsOfServ, Designation and Relation are created in the USE database.
            // MembersMasterFile defaults DesignationCode and TermsOfServCode to '000' and holds
            // foreign keys to these lookups, so a '000' row must exist before a member is saved
            // with those defaults.
            SQLStr = "CREATE TABLE IF NOT EXISTS TermsOfServ(TermsCode VARCHAR(20) Primary Key NOT NULL, TermsName VARCHAR(50)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Designation(DesgCode VARCHAR(20) Primary Key NOT NULL, DesgName VARCHAR(50)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Relation(RelationCode VARCHAR(20) Primary Key NOT NULL, RelationName VARCHAR(50)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // ChartAccClass has no key, and ClassCode is nullable. The row queued below sets
            // ClassCode and ReportTo to '00' and MachineCode to '0', leaving ClassName and Used
            // NULL.
            SQLStr = "CREATE TABLE IF NOT EXISTS ChartAccClass(ClassCode VARCHAR(20) , ClassName VARCHAR(60), ReportTo VARCHAR(20),MachineCode VARCHAR(255), Used int(1)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT INTO ChartAccClass(ClassCode,ReportTo,MachineCode) values('00','00','0');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Records which financial months exist for which database and year. The three-part
            // primary key lets each (DBName, FinYearName, MonthID) combination be recorded once.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.CreatedFinMonths(";
            SQLStr += "DBName VARCHAR(30) NOT NULL,";
            SQLStr += "FinYearName VARCHAR(30) NOT NULL,";
            SQLStr += "MonthID VARCHAR(10) NOT NULL,";
            SQLStr += "PRIMARY KEY(DBName,FinYearName,MonthID)) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // No key, so nothing limits the table to a single settings row. Ports default to 110
            // for POP and 25 for SMTP, the standard plain ports for those protocols.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.EmailSettings (";
            SQLStr += "SMTPServer VARCHAR(100) NOT NULL,";
            SQLStr += "POPServer VARCHAR(100) NOT NULL,";
            SQLStr += "POPPort INT NOT NULL DEFAULT 110,";
            SQLStr += "SMTP INT NOT NULL DEFAULT 25,";
            SQLStr += "Username VARCHAR(100) NULL,";
            SQLStr += "ReplyTo VARCHAR(70) NOT NULL DEFAULT '',";
            SQLStr += "Password VARCHAR(100) NOT NULL)ENGINE = InnoDB";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Employer is created in the USE database. PrdAccount is indexed here, but its foreign
            // key into AccountsList is added later by an ALTER, because AccountsList is queued
            // after this table.
            SQLStr = "CREATE TABLE IF NOT EXISTS Employer(";
            SQLStr += "EmployerCode VARCHAR(20) Primary Key NOT NULL,";
            SQLStr += "EmployerName VARCHAR(50),";
            SQLStr += "EmployerAddress VARCHAR(50),";
            SQLStr += "RetirementAge VARCHAR(3),";
            SQLStr += "PrdAccount VARCHAR(150),";
            SQLStr += "ContactMan VARCHAR(50),";
            SQLStr += "Phone VARCHAR(20),";
            SQLStr += "Town VARCHAR(50),";
            SQLStr += "PhysicalAddress VARCHAR(150),";
            SQLStr += "EmailAddress VARCHAR(70),";
            SQLStr += "Salaried ENUM('Y','N') NOT NULL DEFAULT 'Y',";
            SQLStr += "INDEX IdxPrdAccount (PrdAccount)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Categories are keyed per employer, and EfDate is an INT(2) defaulting to 0. The
            // foreign key to Main.Employer uses ON DELETE RESTRICT, so an employer with categories
            // cannot be removed, while renaming EmployerCode cascades here.
            SQLStr = "CREATE TABLE IF NOT EXISTS MemberCategory(EmployerCode VARCHAR(20) NOT NULL,";
            SQLStr += "CategoryCode VARCHAR(20) NOT NULL,";
            SQLStr += "CategoryName VARCHAR(50),";
            SQLStr += "EfDate INT(2) NOT NULL DEFAULT '0',";
            SQLStr += "INDEX IndxEmp(EmployerCode),";
            SQLStr += "PRIMARY KEY(EmployerCode,CategoryCode),";
            SQLStr += "INDEX IndxCat(CategoryCode),";
            SQLStr += "FOREIGN KEY(EmployerCode) REFERENCES Main.Employer(EmployerCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Stores an IP, a user name, a numeric module and eight generic 255-character data
            // columns. There is no key, so duplicate rows are not prevented.
            SQLStr = "CREATE TABLE IF NOT EXISTS UsersTrack(Ip VARCHAR(20),UserName VARCHAR(20), Module int,Data1 VARCHAR(255),Data2 VARCHAR(255),Data3 VARCHAR(255),Data4 VARCHAR(255),Data5 VARCHAR(255),Data6 VARCHAR(255),Data7 VARCHAR(255),Data8 VARCHAR(255)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Countries must precede Currencies, whose buy and sell country codes both reference
            // CountryCode.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Countries(CountryCode VARCHAR(20)Primary Key NOT NULL, CountryName VARCHAR(20), Symbol VARCHAR(20)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Each currency pairs a buying and a selling country and stores buy and sell amounts
            // and commissions with two decimals. Both foreign keys omit ON DELETE, so a country
            // used by any currency cannot be deleted. The two named indexes give InnoDB the
            // child-side indexes it needs.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Currencies(CurrencyCode VARCHAR(20) Primary Key NOT NULL, BuyCountryCode VARCHAR(20), SellCountryCode VARCHAR(20),BuyAmount double(15,2) NOT NULL DEFAULT '0.00', SellAmount double(15,2) NOT NULL DEFAULT '0.00', BuyComm double(15,2) NOT NULL DEFAULT '0.00',SellComm double(15,2) NOT NULL DEFAULT '0.00', INDEX myBuyCountryIndex(BuyCountryCode) ,INDEX mySellCountryIndex(SellCountryCode), foreign key(BuyCountryCode) references Main.Countries(CountryCode),foreign key(SellCountryCode) references Main.Countries(CountryCode) ) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // One VARCHAR(255) column and no key, so the same cheque number can be registered more
            // than once.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ChequeLeafRegister(ChequeNumber VARCHAR(255)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // OrderOfEntry, the auto-numbered primary key, is what WorkStations references, not
            // AdministrativeUnitCode. ParentCode links a unit to its parent by code without a
            // foreign key, and the seed row below uses '0' as its parent.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AdministrativeUnits(AdministrativeUnitCode VARCHAR(20) NOT NULL,ParentCode VARCHAR(20) NOT NULL,AdministrativeUnitName VARCHAR(200) NOT NULL,OrderOfEntry int(10) PRIMARY KEY NOT NULL Auto_Increment)ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Adds a second unique index on OrderOfEntry, which is already unique as the primary
            // key. CREATE INDEX has no IF NOT EXISTS here, so on a database that already has
            // idxAdministrativeUnits the server rejects it and the loop counts one error.
            SQLStr = "CREATE UNIQUE INDEX idxAdministrativeUnits ON Main.AdministrativeUnits(OrderOfEntry);";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Gives WorkStations a unit to point at. On an empty table the auto-number assigns
            // this row OrderOfEntry 1.
            SQLStr = "INSERT IGNORE INTO Main.AdministrativeUnits(AdministrativeUnitCode,ParentCode,AdministrativeUnitName) VALUES ('00000','0','DEFAULT SOCIETY') ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // InsideAdministrativeUnit is INT(10) to match OrderOfEntry, since an InnoDB foreign
            // key needs compatible column types. ON DELETE CASCADE means deleting a unit removes
            // its workstations. MicroFinanceMasterFile's RESTRICT key on WorkStationCode blocks
            // that cascade while a group still uses the workstation.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.WorkStations(WorkStationCode VARCHAR(20) PRIMARY KEY NOT NULL,InsideAdministrativeUnit int(10) NOT NULL,WorkStationName VARCHAR(200) NOT NULL,WorkStationAddress VARCHAR(200),INDEX idxInsideAdministrativeUnit(InsideAdministrativeUnit), FOREIGN KEY(InsideAdministrativeUnit) REFERENCES Main.AdministrativeUnits(OrderOfEntry) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // There is no ENGINE clause, so this table uses the server's default storage engine.
            // txtApplication is UNIQUE with default '', so only one row can hold the empty value.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.StatementInfor(txtApplication VARCHAR(20) NOT NULL DEFAULT '' UNIQUE,";
            SQLStr += "UserStatement VARCHAR(255) NOT NULL DEFAULT '')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Clears sql_mode for the session running these statements, dropping the strict and
            // zero-date checks. Later DDL depends on this: AccruedODCharges and AtmTransactions
            // declare '0000-00-00' defaults, and ShopInvoices declares DEFAULT 0 on a DATE, which
            // modes with NO_ZERO_DATE reject. It only has that effect if the DAL runs the
            // following statements on the same session.
            SQLStr = "SET SESSION sql_mode=''";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Micro-finance groups keyed by GroupNo, each required to sit in an existing
            // workstation. GroupAccount is indexed now, but its foreign key into MembersAccounts
            // is added by an ALTER after MembersAccounts exists, because MembersAccounts itself
            // references this table through MicroFinanceGroupNo.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MicroFinanceMasterFile (";
            SQLStr += "GroupName VARCHAR(200) NOT NULL,";
            SQLStr += "Address VARCHAR(100) NOT NULL,";
            SQLStr += "TelNo VARCHAR(100) DEFAULT '',";
            SQLStr += "RegNo VARCHAR(100),";
            SQLStr += "WorkStationCode VARCHAR(20) NOT NULL,";
            SQLStr += "GroupNo VARCHAR(10),";
            SQLStr += "Description TEXT NOT NULL,";
            SQLStr += "Officials TEXT NOT NULL,";
            SQLStr += "GroupAccount VARCHAR(20),";

            SQLStr += "INDEX(GroupNo),INDEX(RegNo),INDEX(WorkStationCode),";
            SQLStr += "PRIMARY KEY(GroupNo),INDEX IdxGroupAccount (GroupAccount),";
            SQLStr += "FOREIGN KEY(WorkStationCode) REFERENCES Main.WorkStations(WorkStationCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            SQLStr += ") ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Licences are keyed by (LicenceNo,Module). LicenceStatus accepts only EXPIRED, ACTIVE
            // or SUSPENDED, and with no default it is NULL until set.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Licences(LicenceNo VARCHAR(10),StartDate DATE,Duration INT";
            SQLStr += ",LicenceRange VARCHAR(10),ExpiryDate DATE,GracePeriod INT,DaysRemainingToStartWarning INT,";
            SQLStr += "LicenceStatus ENUM('EXPIRED','ACTIVE','SUSPENDED'),Module VARCHAR(20),PRIMARY KEY(LicenceNo,Module)) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            //End of licence duration string

            SQLStr = "CREATE TABLE IF NOT EXISTS Main.OptionalSettings(";
            SQLStr += "Setting VARCHAR(100),";
            // Value is one character wide and defaults to 'Y', matching the Y/N values seeded
            // below.
            SQLStr += "Value VARCHAR(1) DEFAULT 'Y',";
            SQLStr += "PRIMARY KEY (Setting)";
            SQLStr += ") ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.OptionalSettings(Setting,Value)Values('AutoGenerateDocNo','Y')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.OptionalSettings(Setting,Value)Values('AutoGenerateLoanAcc','N')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.OptionalSettings(Setting,Value)Values('AutoGenerateLoanDocNo','N')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.OptionalSettings(Setting,Value)Values('AlwaysDisplayCustomerPhotoOnTellersModules','N')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.OptionalSettings(Setting,Value)Values('AutomaticInterestCharge','N')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.OptionalSettings(Setting,Value)Values('AlwaysDisplayCustomerAccountBalanceOnWDRSlip','Y')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // YearExtensionNo is AUTO_INCREMENT as the first column of the composite primary key
            // (YearExtensionNo,ModuleName), which InnoDB accepts because that column leads an
            // index. DBName is UNIQUE, so each year database is registered once. ModuleName is
            // limited to BOSA, FOSA, INVENTORY and SHOP, and YearStatus defaults to OPENED.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.DBYearExtensions(";
            SQLStr += "YearExtensionNo INT(9) AUTO_INCREMENT,";
            SQLStr += "YearExtension INT(10) NOT NULL,";
            SQLStr += "DBName VARCHAR(20) UNIQUE,";
            SQLStr += "UserDefinedYearName VARCHAR(80),";
            SQLStr += "TimeCreated TIMESTAMP,";
            SQLStr += "YearStatus ENUM('OPENED','CLOSED') DEFAULT 'OPENED',";
            SQLStr += "ModuleName ENUM('BOSA' ,'FOSA','INVENTORY','SHOP') NOT NULL,";
            SQLStr += "StartDate DATE NOT NULL,";
            SQLStr += "EndDate DATE NOT NULL,";
            SQLStr += "AllowBankRecon ENUM('Y','N') NOT NULL DEFAULT 'Y',";
            SQLStr += "PRIMARY KEY(YearExtensionNo,ModuleName),";
            SQLStr += "INDEX IdxStartDate (StartDate),";
            SQLStr += "INDEX IdxEndDate (EndDate),";
            SQLStr += "INDEX IdxModuleName (ModuleName),";
            SQLStr += "INDEX xYearExtensionNo(YearExtensionNo,ModuleName)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // DefinedDate is UNIQUE and NOT NULL, so each date can be declared non-working only
            // once.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.NonWorkingDays(DefinedDate Date UNIQUE NOT NULL,Description VARCHAR(50)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // CompanySettings ties its BranchCode to Main.Branches, with RESTRICT on delete and
            // CASCADE on update. The logo is stored inline as a MEDIUMBLOB with its file extension
            // beside it.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.CompanySettings(";
            SQLStr += "CompanyName VARCHAR(60),";
            SQLStr += "Address1 VARCHAR(60),";
            SQLStr += "Address2 VARCHAR(60),";
            SQLStr += "Town VARCHAR(60),";
            SQLStr += "Country VARCHAR(60),";
            SQLStr += "BranchCode VARCHAR(10),";
            SQLStr += "HighestCostCenter VARCHAR(40),";
            SQLStr += "DateFormat VARCHAR(60),";
            SQLStr += "CompanyLicenceCode VARCHAR(60),";
            SQLStr += "DateSeparator VARCHAR(60),";
            SQLStr += "CurrencySymbol VARCHAR(60),";
            SQLStr += "ReportTitle VARCHAR(60),CSNumber VARCHAR(20),";
            SQLStr += "CompanyLogo MEDIUMBLOB,";
            SQLStr += "PictureExt VARCHAR(8),";
            SQLStr += "INDEX xBranchCode(BranchCode),";
            SQLStr += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE ";
            SQLStr += ") ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.DefaultBankAccount(BankAccount VARCHAR(60)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // ParamCode is UNIQUE but nullable, so any number of rows can lack a code. It also has
            // a separate plain index.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.LoanPolicyParameters(";
            SQLStr += "Parameter VARCHAR(100),";
            SQLStr += "ParamCode int,";
            SQLStr += "ParamValue VARCHAR(30),";
            SQLStr += "INDEX IdxParamCode (ParamCode),";
            SQLStr += "UNIQUE (ParamCode)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.FOSAParameters(Parameter VARCHAR(100),ParamValue VARCHAR(30)) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Keyed by IPAddress, so each address maps to exactly one CompUser.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AuthorizingComputers(";
            SQLStr += "IPAddress VARCHAR(20) PRIMARY KEY NOT NULL,";
            SQLStr += "CompUser VARCHAR(20) NOT NULL)ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Report groups are the parents of ReportHeaders, which AccountsList references in
            // turn. These three tables form a chain that has to be created in this order.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MainReportStructure(";
            SQLStr += "RptGroupCode VARCHAR(10) NOT NULL,";
            SQLStr += "RptGroupName VARCHAR(50) NOT NULL,";
            SQLStr += "INDEX IndxCode (RptGroupCode),";
            SQLStr += "INDEX IndxName (RptGroupName),";
            SQLStr += "PRIMARY KEY (RptGroupCode))ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Seeds report groups 001 to 004 without a column list, so the values rely on the
            // table's column order (RptGroupCode, RptGroupName).
            SQLStr = "INSERT IGNORE INTO Main.MainReportStructure VALUES ('001','MEMBERS FUNDS')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.MainReportStructure VALUES ('002','REPRESENTED BY')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.MainReportStructure VALUES ('003','CURRENT ASSETS')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.MainReportStructure VALUES ('004','LESS:(CURRENT LIABILITIES)')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Each report title belongs to one group. The RESTRICT foreign key prevents deleting a
            // group that still has titles, and renaming a group code cascades into its titles.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ReportHeaders(";
            SQLStr += "RptGroupCode VARCHAR(10) NOT NULL,";
            SQLStr += "RptTitleCode VARCHAR(10) NOT NULL,";
            SQLStr += "RptTitleName VARCHAR(50) NOT NULL,";
            SQLStr += "INDEX IndxCode (RptGroupCode),";
            SQLStr += "INDEX IndxTitleCode (RptTitleCode),";
            SQLStr += "INDEX IndxTitleName (RptTitleName),";
            SQLStr += "PRIMARY KEY (RptTitleCode),";
            SQLStr += "FOREIGN KEY (RptGroupCode) REFERENCES Main.MainReportStructure (RptGroupCode) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Chart of accounts, the parent of most foreign keys below. It has two identities:
            // sysCode is the primary key, and (ClassCode,UserCode) is unique, so a user code can
            // repeat across classes but not within one. RptCode must name a ReportHeaders title.
            // LastTrxDate and LastTrxTime are NOT NULL with no default.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AccountsList(LastVal INT DEFAULT '0',";
            SQLStr += "sysCode VARCHAR(150) PRIMARY KEY NOT NULL,";
            SQLStr += "AccountName VARCHAR(70) NOT NULL,";
            SQLStr += "UserCode VARCHAR(25) NOT NULL,";
            SQLStr += "AccountCode VARCHAR(8),";
            SQLStr += "ClassCode VARCHAR(20),";
            SQLStr += "Busy ENUM('YES','NO') DEFAULT 'NO' NOT NULL,";
            SQLStr += "Active ENUM('YES','NO') DEFAULT 'YES' NOT NULL,";
            SQLStr += "Transacting ENUM('YES','NO') DEFAULT 'NO' NOT NULL,";
            SQLStr += "MemEffect ENUM('SHARES','LOANS','INTEREST','WELFARE','EQUITY','NON') DEFAULT 'NON' NOT NULL,";
            SQLStr += "RptCode VARCHAR(10),Clerk VARCHAR(45),";
            SQLStr += "CreationDate VARCHAR(10),";
            SQLStr += "CreationHour VARCHAR(10),LastTrxDate DATE NOT NULL,LastTrxTime TIME NOT NULL,";
            SQLStr += "INDEX AccListToBeRef1 (sysCode,UserCode),";
            SQLStr += "INDEX AccListToBeRef2 (ClassCode),";
            SQLStr += "INDEX AccListToBeRef3 (ClassCode,UserCode),";
            SQLStr += "INDEX AccListToBeRef4 (AccountCode),";
            SQLStr += "INDEX AccListToBeRef5 (sysCode),";
            SQLStr += "INDEX AccListToBeRef6 (Busy),";
            SQLStr += "INDEX AccListToBeRef7 (Active),";
            SQLStr += "INDEX AccListToBeRef8 (Transacting),";
            SQLStr += "INDEX AccListToBeRef9 (MemEffect),INDEX AccListToBeRef11 (RptCode),";
            SQLStr += "INDEX AccListToBeRef10 (UserCode),INDEX AccListToBeRef12 (LastTrxDate),INDEX AccListToBeRef13 (LastTrxTime),";
            // This unique pair is the index InnoDB needs for every composite foreign key in this
            // file that references AccountsList(ClassCode,UserCode). Dropping or reordering it
            // would break those constraints.
            SQLStr += "UNIQUE (ClassCode,UserCode),";
            SQLStr += "FOREIGN KEY (RptCode) REFERENCES  Main.ReportHeaders(RptTitleCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // MainAccount starts with name as VARCHAR(30); the ALTER below narrows it.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MainAccount(code VARCHAR(3)not null, name VARCHAR(30) not null, index superIndex (code,name)) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Redefines name as VARCHAR(20) NOT NULL and adds a unique key on it only if that key
            // is absent, so the ALTER can be repeated. The unique name also lets INSERT IGNORE
            // skip existing rows in the seeds below. ADD ... IF NOT EXISTS inside ALTER TABLE is
            // MariaDB syntax.
            SQLStr = "ALTER TABLE Main.MainAccount CHANGE COLUMN `name` `name` VARCHAR(20) NOT NULL,ADD UNIQUE KEY IF NOT EXISTS `name`(`name`)";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            //Second children tiers
            SQLStr = "ALTER TABLE Main.Employer ADD CONSTRAINT ConPrdAccount FOREIGN KEY (PrdAccount) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            // Added here because Employer was created before AccountsList existed. ADD CONSTRAINT
            // has no IF NOT EXISTS, so once ConPrdAccount exists the server rejects this statement
            // on reruns and the loop counts it.
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // No primary key, so one sysCode can carry several titles. It is indexed on sysCode
            // but has no foreign key.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AccountTittles (sysCode VARCHAR(150) NOT NULL,";
            SQLStr += "Tittle VARCHAR(75) NOT NULL,";
            SQLStr += "ClassCode VARCHAR(10) NOT NULL,";
            SQLStr += "INDEX AccTittlesToBeRef1 (sysCode)";
            SQLStr += ") ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Tax codes with rate type P or F. TaxRate is DOUBLE(5,2), so its largest value is
            // 999.99. TaxSysCode links to an AccountsList sysCode with ON UPDATE CASCADE, and
            // ShopInventoryTax later references TaxCode.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.TaxParam(";
            SQLStr += "TaxCode VARCHAR(10) NOT NULL,";
            SQLStr += "TaxName VARCHAR(50) NOT NULL,";
            SQLStr += "RateType ENUM('P','F') NOT NULL DEFAULT 'P',";
            SQLStr += "TaxRate DOUBLE(5,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "TaxActive ENUM('Y','N') NOT NULL DEFAULT 'Y',";
            SQLStr += "TaxSysCode VARCHAR(150),";
            SQLStr += "INDEX TaxInd1(TaxCode),";
            SQLStr += "INDEX TaxInd2(RateType),";
            SQLStr += "INDEX TaxInd3(TaxSysCode),";
            SQLStr += "INDEX TaxInd4(TaxActive),";
            SQLStr += "PRIMARY KEY(TaxCode),";
            SQLStr += "FOREIGN KEY (TaxSysCode) REFERENCES Main.AccountsList(sysCode) ON UPDATE CASCADE) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // One fee row per (ClassCode,AccountCode), which must exist as (ClassCode,UserCode) in
            // AccountsList. ON DELETE CASCADE removes the fee when that account is deleted. Rate
            // is F, P or C, and Action is Dr or Cr.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.FosaProcessfee (AccountCode VARCHAR(25) NOT NULL,";
            SQLStr += "ClassCode VARCHAR(8) NOT NULL,";
            SQLStr += "Rate ENUM('F','P','C') NOT NULL DEFAULT 'F',";
            SQLStr += "Amount DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "MinAmt DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "Action ENUM('Dr','Cr') NOT NULL DEFAULT 'Dr',";
            SQLStr += "Description VARCHAR(50),";
            SQLStr += "INDEX IdxFees (ClassCode,AccountCode),";
            SQLStr += "INDEX IdxAcc (AccountCode),";
            SQLStr += "INDEX IdxModule (ClassCode),";
            SQLStr += "PRIMARY KEY (ClassCode,AccountCode),";
            SQLStr += "FOREIGN KEY (ClassCode,AccountCode) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE ON DELETE CASCADE) ENGINE = InnoDB ";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // ClassCode is UNIQUE, so each class has a single Active row, defaulting to 'NO'.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.TransStatus (ClassCode VARCHAR(8) UNIQUE NOT NULL,";
            SQLStr += "Active ENUM('YES','NO') DEFAULT 'NO' NOT NULL,INDEX(ClassCode)) ENGINE = InnoDB ";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "CREATE TABLE IF NOT EXISTS Main.listOfActivities(PayCode VARCHAR(5),payFull_name VARCHAR(50),RecCode VARCHAR(5),RecFull_name VARCHAR(50)) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Flags one AccountsList sysCode as a bulk account. UNIQUE on Syscode allows one row
            // per account, and ON DELETE CASCADE drops the flag together with the account.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.BulkAccounts(";
            SQLStr += "Syscode VARCHAR(150) NOT NULL UNIQUE,";
            SQLStr += "SetBy ENUM('S','U') NOT NULL DEFAULT 'U',";
            SQLStr += "ShowStatus ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += "INDEX IxBulk (Syscode),";
            SQLStr += "FOREIGN KEY IxBulk(Syscode) REFERENCES Main.AccountsList(sysCode)ON DELETE CASCADE ON UPDATE CASCADE";
            SQLStr += ") ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Insurers, referenced by AssetRegister and OtherAssets through InsuranceCode with
            // RESTRICT on delete, so an insurer in use cannot be removed.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.InsurenceDetails(";
            SQLStr += "InsurenceCode VARCHAR(8) NOT NULL,";
            SQLStr += "InsurenceName VARCHAR(50) NOT NULL,";
            SQLStr += "InsurenceAddress VARCHAR(50) NOT NULL,";
            SQLStr += "INDEX IdxInsuCode (InsurenceCode),";
            SQLStr += "PRIMARY KEY (InsurenceCode)) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // One register row per AccountsList sysCode. SysCode is both the primary key and a
            // cascading foreign key, so deleting the account deletes the row. DrAcc and CrAcc
            // reference other sysCodes with ON UPDATE CASCADE only, and InsuranceCode must name an
            // existing insurer.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AssetRegister(SysCode VARCHAR(150) UNIQUE NOT NULL,";
            SQLStr += "RateStyle ENUM('F','P') DEFAULT 'P' NOT NULL,Rate DOUBLE(15,2) DEFAULT '0.00' NOT NULL,";
            SQLStr += "Charged ENUM('Y','N','D') DEFAULT 'Y' NOT NULL,Perodically ENUM('Y','N') DEFAULT 'Y' NOT NULL,";
            SQLStr += "AreadyCharged ENUM('Y','N') DEFAULT 'N' NOT NULL,DrAcc VARCHAR(150),CrAcc VARCHAR(150),";
            SQLStr += "AtCost DOUBLE(15,2) DEFAULT '0.00' NOT NULL,DepCharged DOUBLE(15,2) DEFAULT '0.00' NOT NULL,";
            SQLStr += "Appreciate DOUBLE(15,2) DEFAULT '0.00' NOT NULL,";
            SQLStr += "ChargedVal ENUM('C','V') DEFAULT 'C' NOT NULL,AcuqPeriod VARCHAR(3),AcuqDate DATE,";
            SQLStr += "SerialNo VARCHAR(50),Model VARCHAR(50),Comment VARCHAR(100),InsuranceCode VARCHAR(8),";
            SQLStr += "ReplaceVal DOUBLE(15,2) NOT NULL DEFAULT '0.00',ValuationDate DATE,Premium DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "LeasorName VARCHAR(50),LeasorAddr VARCHAR(50),Location VARCHAR(50),LeasePay DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "DueMonth INT NOT NULL DEFAULT '1',RentReviewDate DATE,";
            // SerialNo is both indexed and UNIQUE. Because it is nullable, any number of assets
            // can omit it, while a given serial can be used only once.
            SQLStr += "INDEX RateInd(RateStyle),INDEX AssInd(SysCode),INDEX AssDrAcc(DrAcc),INDEX IdxSerialNo (SerialNo),UNIQUE UniSerialNo (SerialNo),";
            SQLStr += "INDEX AssCrAcc(CrAcc),INDEX IdxInsuranceCode (InsuranceCode),PRIMARY KEY(SysCode),";
            SQLStr += "FOREIGN KEY IdxInsuranceCode (InsuranceCode) REFERENCES Main.InsurenceDetails(InsurenceCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY DrAssetReg(DrAcc) REFERENCES Main.AccountsList(sysCode)ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY CrAssetReg(CrAcc) REFERENCES Main.AccountsList(sysCode)ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY IxAssetReg(SysCode) REFERENCES Main.AccountsList(sysCode)ON DELETE CASCADE ON UPDATE CASCADE) ENGINE = InnoDB ";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Similar asset data keyed by (AssetCode,ClassCode) rather than by an AccountsList
            // row. AssetName is UNIQUE across the whole table, and AssRptTo, DrAcc and CrAcc all
            // point at AccountsList sysCodes.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.OtherAssets(";
            SQLStr += "AssetCode VARCHAR(25) NOT NULL,ClassCode VARCHAR(8) NOT NULL,";
            SQLStr += "AssetName VARCHAR(50) UNIQUE NOT NULL,RateStyle ENUM('F','P') DEFAULT 'P' NOT NULL,";
            SQLStr += "Rate DOUBLE(15,2) DEFAULT '0.00' NOT NULL,Charged ENUM('Y','N','D') DEFAULT 'Y' NOT NULL,";
            SQLStr += "Perodically ENUM('Y','N') DEFAULT 'Y' NOT NULL,AreadyCharged ENUM('Y','N') DEFAULT 'N' NOT NULL,";
            SQLStr += "DrAcc VARCHAR(150),CrAcc VARCHAR(150),";
            SQLStr += "AtCost DOUBLE(15,2) DEFAULT '0.00' NOT NULL,DepCharged DOUBLE(15,2) DEFAULT '0.00' NOT NULL,";
            SQLStr += "Appreciate DOUBLE(15,2) DEFAULT '0.00' NOT NULL,ChargedVal ENUM('C','V') DEFAULT 'C' NOT NULL,";
            SQLStr += "AssRptTo VARCHAR(150),AcuqPeriod VARCHAR(3),AcuqDate DATE,SerialNo VARCHAR(50),";
            SQLStr += "Model VARCHAR(50),Comment VARCHAR(100),InsuranceCode VARCHAR(8),ReplaceVal DOUBLE(15,2) NOT NULL DEFAULT '0.00',ValuationDate DATE,";
            SQLStr += "Premium DOUBLE(15,2) NOT NULL DEFAULT '0.00',LeasorName VARCHAR(50),LeasorAddr VARCHAR(50),";
            SQLStr += "Location VARCHAR(50),LeasePay DOUBLE(15,2) NOT NULL DEFAULT '0.00',DueMonth INT NOT NULL DEFAULT '1',RentReviewDate DATE,";
            SQLStr += "INDEX AssIndx(AssetCode),INDEX RateInd(RateStyle),INDEX IdxSerialNo (SerialNo),UNIQUE UniSerialNo (SerialNo),";
            SQLStr += "INDEX IdxInsuranceCode (InsuranceCode),PRIMARY KEY(AssetCode,ClassCode),";
            SQLStr += "INDEX AssDrAcc(DrAcc),INDEX AssCrAcc(CrAcc),INDEX IndAssRptTo(AssRptTo),INDEX AssIndxTwo(AssetCode),";
            SQLStr += "FOREIGN KEY (AssRptTo) REFERENCES Main.AccountsList(sysCode)ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY (InsuranceCode) REFERENCES Main.InsurenceDetails(InsurenceCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY (DrAcc) REFERENCES Main.AccountsList(sysCode)ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY (CrAcc) REFERENCES Main.AccountsList(sysCode)ON UPDATE CASCADE";
            SQLStr += ") ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // ParamType is UNIQUE with default '', so there is one row per parameter type.
            // OverDrAcc must be an existing sysCode and cannot be deleted while it is referenced
            // here.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ChequeWdrBeforeMatutity(";
            SQLStr += "ParamType VARCHAR(4) NOT NULL DEFAULT '',";
            SQLStr += "OverDrAcc VARCHAR(150),";
            SQLStr += "MinDrAmt DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "DrRate DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "CalcPerDay ENUM('N','Y') NOT NULL DEFAULT 'N',";
            SQLStr += "INDEX IdxOverDrAcc (OverDrAcc),";
            SQLStr += "UNIQUE UniParamType (ParamType),";
            SQLStr += "FOREIGN KEY IdxOverDrAcc (OverDrAcc) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Treasury accounts are keyed by (ClassCode,TreasuryAcc), which must exist in
            // AccountsList. Cashiers later references this pair, so this table must come first.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.TreasuryAccounts (";
            SQLStr += "ClassCode VARCHAR(20),";
            SQLStr += "TreasuryAcc VARCHAR(20),";
            SQLStr += "MaxCashHolding DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "ReplenishLevel DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "Location VARCHAR(50) NOT NULL DEFAULT '',";
            SQLStr += "PRIMARY KEY  (ClassCode,TreasuryAcc),";
            SQLStr += "INDEX IdxTreasury  (ClassCode,TreasuryAcc),";
            SQLStr += "FOREIGN KEY FrkTreasuryAccounts (ClassCode,TreasuryAcc) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE)";
            SQLStr += "ENGINE=InnoDB";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // No key, so an account can collect any number of status reasons. The composite
            // foreign key ties each row to an existing AccountsList account.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.StatusReasons (";
            SQLStr += "ClassCode VARCHAR(20) DEFAULT NULL,";
            SQLStr += "AccountNo VARCHAR(20) DEFAULT NULL,";
            SQLStr += "UserName VARCHAR(40) DEFAULT NULL,";
            SQLStr += "DocDate DATE DEFAULT NULL,";
            SQLStr += "TheReason VARCHAR(200) DEFAULT NULL,";
            SQLStr += "KEY IdxClassCode (ClassCode,AccountNo),";
            SQLStr += "CONSTRAINT Frkstatusreasons FOREIGN KEY (ClassCode,AccountNo) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE";
            SQLStr += ") ENGINE=InnoDB";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // MainCode is the primary key; PearlsArea is indexed but not unique.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MainPearls(";
            SQLStr += "PearlsArea VARCHAR(50) NOT NULL,";
            SQLStr += "MainCode VARCHAR(10),";
            SQLStr += "Description VARCHAR(255),";
            SQLStr += "Goal VARCHAR (150),";
            SQLStr += "Perfomance VARCHAR (40),";
            SQLStr += "PRIMARY KEY (MainCode),";
            SQLStr += "INDEX IdxsysPearlsCode (PearlsArea),";
            SQLStr += "INDEX IdxMainCode (MainCode))ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // UNIQUE (ItemCode,sysCode) lets one account appear under several one-character items,
            // but only once per item. RESTRICT prevents deleting a linked account.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PearlRelation(";
            SQLStr += "ItemCode VARCHAR(1) NOT NULL,";
            SQLStr += "sysCode VARCHAR(150) NOT NULL,";
            SQLStr += "INDEX IdxItemCode (ItemCode),";
            SQLStr += "INDEX IdxsysCode (sysCode),";
            SQLStr += "UNIQUE (ItemCode,sysCode),";
            SQLStr += "FOREIGN KEY IdxsysCode (sysCode) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Seeds the four top-level accounts, sysCode and UserCode 1 to 4, under class 'MAIN'.
            // The numeric sysCode is converted to the VARCHAR key. INSERT IGNORE skips codes
            // already present. LastTrxDate and LastTrxTime are not supplied, so they take the
            // type's implicit zero value under IGNORE or the non-strict session mode.
            SQLStr = "INSERT IGNORE INTO Main.AccountsList (sysCode,AccountName,UserCode,AccountCode,ClassCode,Clerk,CreationDate,CreationHour) VALUES (1,'TOTAL LIABILITY','1','','MAIN','SYSTEM',CURRENT_DATE(),CURRENT_TIME())";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.AccountsList (sysCode,AccountName,UserCode,AccountCode,ClassCode,Clerk,CreationDate,CreationHour) VALUES (3,'TOTAL EXPENSE','3','','MAIN','SYSTEM',CURRENT_DATE(),CURRENT_TIME())";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.AccountsList (sysCode,AccountName,UserCode,AccountCode,ClassCode,Clerk,CreationDate,CreationHour) VALUES (2,'TOTAL ASSETS','2','','MAIN','SYSTEM',CURRENT_DATE(),CURRENT_TIME())";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.AccountsList (sysCode,AccountName,UserCode,AccountCode,ClassCode,Clerk,CreationDate,CreationHour) VALUES (4,'TOTAL INCOME','4','','MAIN','SYSTEM',CURRENT_DATE(),CURRENT_TIME())";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Queues the LIABILITY row only if the check finds no name column or no row named
            // LIABILITY. The check sees the database as it was before this run's statements. On a
            // fresh install the column test succeeds and the lookup query never runs. Example: an
            // install that already has LIABILITY but lacks INCOME queues only the INCOME insert
            // from these four blocks.
            if (!mDAL.ColumnExists("Main", "MainAccount", "name") || Utils.StringIsNullOrWhiteSpace( mDAL.GetTableCellValue<string>( "SELECT `name` FROM Main.MainAccount WHERE `name`='LIABILITY'" )))
            {
                SQLStr = "INSERT IGNORE INTO Main.MainAccount (code,name) values ('1','LIABILITY')";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            }

            // Same check for ASSETS with code '2'. If the row appears some other way, INSERT
            // IGNORE and the unique name key still prevent a duplicate.
            if (!mDAL.ColumnExists("Main", "MainAccount", "name") || Utils.StringIsNullOrWhiteSpace(mDAL.GetTableCellValue<string>("SELECT `name` FROM Main.MainAccount WHERE `name`='ASSETS'")))
            {
                SQLStr = "INSERT IGNORE INTO Main.MainAccount (code,name) values ('2','ASSETS')";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            }

            // Same pattern for INCOME with code '4'.
            if (!mDAL.ColumnExists("Main", "MainAccount", "name") || Utils.StringIsNullOrWhiteSpace(mDAL.GetTableCellValue<string>("SELECT `name` FROM Main.MainAccount WHERE `name`='INCOME'")))
            {
                SQLStr = "INSERT IGNORE INTO Main.MainAccount (code,name) values ('4','INCOME')";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            }

            // Same pattern for EXPENSE with code '3'. These codes match the sysCodes seeded into
            // AccountsList above: 1 liability, 2 assets, 3 expense, 4 income.
            if (!mDAL.ColumnExists("Main", "MainAccount", "name") || Utils.StringIsNullOrWhiteSpace(mDAL.GetTableCellValue<string>("SELECT `name` FROM Main.MainAccount WHERE `name`='EXPENSE'")))
            {
                SQLStr = "INSERT IGNORE INTO Main.MainAccount (code,name) values ('3','EXPENSE')";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            }

            // Seeds pairs of pay and receive activities. listOfActivities has no key, so INSERT
            // IGNORE has no duplicate to detect when a pair is already present.
            SQLStr = "INSERT IGNORE INTO Main.listOfActivities(PayCode,PayFull_name,RecCode,RecFull_name) VALUES('S/R','Share Refund','S/P','Share Paid');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.listOfActivities(PayCode,PayFull_name,RecCode,RecFull_name) VALUES('L/R','Loan Refund','L/P','Loan Paid');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.listOfActivities(PayCode,PayFull_name,RecCode,RecFull_name) VALUES('WE/R','Welfare Refund/ Claims','WE/P','Welfare Paid');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.listOfActivities(PayCode,PayFull_name,RecCode,RecFull_name) VALUES('EQ/R','Equity Refund','EQ/P','Equity Paid');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.listOfActivities(PayCode,PayFull_name,RecCode,RecFull_name) VALUES('I/R','Interest Refund','I/P','Interest Paid');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.listOfActivities(PayCode,PayFull_name,RecCode,RecFull_name) VALUES('WDR','Withdrawal','R/F','Registration Fee');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.listOfActivities(PayCode,PayFull_name,RecCode,RecFull_name) VALUES('P/R','Refund','P/F','Payment');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // This row supplies only the receive side, so PayCode and payFull_name stay NULL.
            SQLStr = "INSERT IGNORE INTO Main.listOfActivities (RecCode,RecFull_name) VALUES ('C/L','Card Lost');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            SQLStr = "INSERT IGNORE INTO Main.listOfActivities(PayCode,PayFull_name,RecCode,RecFull_name) VALUES('NON','OTHER ACCOUNTS','NON','OTHER ACCOUNTS');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            // Charge rules per module, item and sub-item: Sign is > or <, ChrgMod is P or F, and
            // FRange to LRange bound the amount band. ChrgAmt keeps five decimals rather than two.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ComplexCharges(";
            SQLStr += "Module VARCHAR(30) NOT NULL,";
            SQLStr += "ItemCode VARCHAR(30) NOT NULL,";
            SQLStr += "SubItemCode VARCHAR(30) NOT NULL,";
            SQLStr += "Sign ENUM('>','<') NOT NULL DEFAULT '>',";
            SQLStr += "ChrgMod ENUM ('P','F') NOT NULL DEFAULT 'F',";
            SQLStr += "ChrgAmt DOUBLE (15,5) NOT NULL DEFAULT '0.00000',";
            SQLStr += "FRange DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "LRange DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "INDEX IdxModule (Module),INDEX IdxSubItemCode (SubItemCode),";
            SQLStr += "INDEX IdxFRange (FRange),";
            SQLStr += "INDEX IdxItemCode (ItemCode),";
            SQLStr += "INDEX IdxLRange (LRange)) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // A restricted account is just a sysCode row. The primary key stops an account being
            // listed twice, and RESTRICT blocks deleting an AccountsList account while it is
            // listed.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.RestrictedAcc (";
            SQLStr += "AccSysCode VARCHAR(150),";
            SQLStr += "PRIMARY KEY (AccSysCode),";
            SQLStr += "FOREIGN KEY (AccSysCode) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // UNIQUE (PayCode,ChargeCode) lets each payment mode list a charge code only once.
            // PayCode must be an existing PayMode and ChargeAccount an existing sysCode, both
            // protected by RESTRICT.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PaymentModeCharges(";
            SQLStr += "PayCode VARCHAR(20),";
            SQLStr += "ChargeCode VARCHAR(20) NOT NULL DEFAULT '',";
            SQLStr += "ChargeName VARCHAR(100) NOT NULL DEFAULT '',";
            SQLStr += "ChargeAccount VARCHAR(150) NOT NULL DEFAULT '',";
            SQLStr += "ChargeMode ENUM('Fixed','Rated','Dynamic') NOT NULL DEFAULT 'Fixed',";
            SQLStr += "ChargeAmt DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "ChargeMax DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "INDEX IdxPayCode (PayCode),";
            SQLStr += "INDEX IdxChargeCode (ChargeCode),";
            SQLStr += "INDEX IdxChargeMode (ChargeMode),";
            SQLStr += "INDEX IdxChargeAccount (ChargeAccount),";
            SQLStr += "UNIQUE UQECodeChargeCode (PayCode,ChargeCode),";
            SQLStr += "FOREIGN KEY FrKPayCode (ChargeAccount) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY (PayCode) REFERENCES Main.PayMode (PayCode) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Penalty rates per module and scheme type, with PenMin and PenMax as stored limits.
            // sysCode must be an existing account and cannot be deleted while referenced.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PenaltyParameter(";
            SQLStr += "Module VARCHAR(8) NOT NULL,";
            SQLStr += "TypeOfScheme ENUM('SAVINGS','LOAN') NOT NULL DEFAULT 'LOAN',";
            SQLStr += "sysCode VARCHAR(150) NOT NULL,";
            SQLStr += "PenRate DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "PenMin DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "PenMax DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "INDEX IdxsysCode (sysCode),";
            SQLStr += "FOREIGN KEY (sysCode) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ;";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // EarningCode is the primary key. The seed below is a plain INSERT, so on a database
            // that already has '0001' the server rejects it and the loop counts one error.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PaySlipEarnings(EarningCode VARCHAR(20) primary key not null,EarningName VARCHAR(50),ComputationalPercentage double(15,2) NOT NULL DEFAULT '0.00') ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT INTO  Main.PaySlipEarnings(EarningCode,EarningName,ComputationalPercentage) values ('0001','BASIC INCOME',100);";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Deductions keyed by DeductionCode, with IsStatutory defaulting to 'N'. The seed
            // below uses INSERT IGNORE, so it is skipped when '0001' already exists.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PaySlipDeductions(";
            SQLStr += "DeductionCode VARCHAR(20) primary key not null,";
            SQLStr += "DeductionName VARCHAR(50),";
            SQLStr += "IsStatutory ENUM('Y','N') NOT NULL DEFAULT 'N') ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO  Main.PaySlipDeductions(DeductionCode,DeductionName) values ('0001','CO-OP SHARES');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // ModuleName serves as the AccountsList ClassCode in the composite foreign key, so a
            // notice's (ModuleName,AccountCode) must be an existing account. ModuleName defaults
            // to 'BOSA' and Status to 'PENDING'.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.WithdrawalNotices " +
                "(AccountCode VARCHAR(20) NOT NULL," +
                "ModuleName VARCHAR(20) NOT NULL DEFAULT 'BOSA'," +
                "Amount DOUBLE(15,2) NOT NULL DEFAULT '0.00'," +
                "Status VARCHAR(30) DEFAULT 'PENDING'," +
                "WithdrawalDate DATE," +
                "NoticeDate DATE," +
                "DaysRequired int default 0," +
                "INDEX indexAcc(ModuleName,AccountCode)," +
                "FOREIGN KEY indexAcc(ModuleName,AccountCode) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT" +
                ") ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Account-type settings per (ClassCode,AccountCode), with ClassCode defaulting to
            // 'BOSA'. Each GL account column is paired with ClassCode in its foreign key, so every
            // charge account must belong to the same class as the account type. Example: a BOSA
            // type whose OverWithdrawal_GLAccount is 'X' needs the AccountsList row ('BOSA','X').
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.TypesOfMemberAccounts(AccType VARCHAR(100), AccountCode VARCHAR(20) NOT NULL,"; 
            SQLStr += "MinimumBalance double(15,2) NOT NULL DEFAULT '0.00',MinimumWithdrawal double(15,2) NOT NULL DEFAULT '0.00',MinimumDeposit double(15,2) NOT NULL DEFAULT '0.00',WithdrawalLimit double(15,2) NOT NULL DEFAULT '0.00',MinimumAmountToReceiveInterest double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "MinimumNumberofMembersPerAcc int,MaximumNumberofMembersPerAcc int,WithdrawalInterval int,MinimumDaysBeforeWithdrawal int,DaysOfNonOperationBeforeDeclaredDormant double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "Charges_WithdrawalBeforeMaturityDate_ChargeAmount double(15,2) NOT NULL DEFAULT '0.00',Charges_WithdrawalBeforeMaturityDate_GL_Account VARCHAR(20),";
            SQLStr += "Charges_WithdrawalOverLimit_ChargeAmount double(15,2) NOT NULL DEFAULT '0.00',Charges_WithdrawalOverLimit_GL_Account VARCHAR(20),Charges_ClosingAnAccount_ChargeAmount double(15,2) NOT NULL DEFAULT '0.00',Charges_ClosingAnAccount_GL_Account VARCHAR(20),";
            SQLStr += "Charges_LostPassBookReplacement_ChargeAmount double(15,2) NOT NULL DEFAULT '0.00',Charges_LostPassBookReplacement_GL_Account VARCHAR(20),Charges_WithdrawalBeforeCompleteWithdrawalInterval_ChargeAmount double(15,2) NOT NULL DEFAULT '0.00',Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account VARCHAR(20),";
            SQLStr += "Charges_InterestProcessingFees_ChargeAmount double(15,2) NOT NULL DEFAULT '0.00',Charges_InterestProcessingFees_GL_Account VARCHAR(20),TaxOnInterest_Rate DOUBLE(15,2) NOT NULL DEFAULT '0.00000',TaxOnInterest_GL_Account VARCHAR(20),";
            SQLStr += "InterestRecievable_Rate DOUBLE(15,2) NOT NULL DEFAULT '0.00000',InterestRecievable_GL_Account VARCHAR(20),ClassCode VARCHAR(20) NOT NULL DEFAULT 'BOSA' ,Charges_Ledger_Fees_GLAccount VARCHAR(20),";
            SQLStr += "Charges_Ledger_Fees_Amount DOUBLE(15,2) NOT NULL DEFAULT '0.00',Withdrawal_For_The_Same_Day DOUBLE(15,2) NOT NULL DEFAULT '0.00',Withdrawal_Same_Day_GLAccount VARCHAR(20),OverWithdrawalCharge DOUBLE(15,2) NOT NULL DEFAULT '0.00',OverWithdrawal_GLAccount VARCHAR(20),";
            SQLStr += "PRIMARY KEY(ClassCode,AccountCode),INDEX TypesOfMemberAccounts_index1(ClassCode,AccountCode),INDEX IdxOverWithdrawal_GLAccount (ClassCode,OverWithdrawal_GLAccount),";
            SQLStr += "INDEX IdxCharges_Ledger_Fees_GLAccount (ClassCode,Charges_Ledger_Fees_GLAccount),INDEX IdxCharges_WithdrawalOverLimit_GL_Account (ClassCode,Charges_WithdrawalOverLimit_GL_Account),INDEX IdxWithdrawal_Same_Day_GLAccount (ClassCode,Withdrawal_Same_Day_GLAccount),";
            SQLStr += "INDEX IdxCharges_ClosingAnAccount_GL_Account (ClassCode,Charges_ClosingAnAccount_GL_Account),INDEX IxdCharges_LostPassBookReplacement_GL_Account (ClassCode,Charges_LostPassBookReplacement_GL_Account),";
            SQLStr += "INDEX IdxCharges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account (ClassCode,Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account),";


            SQLStr += "INDEX IdxCharges_InterestProcessingFees_GL_Account (ClassCode,Charges_InterestProcessingFees_GL_Account),INDEX IdxInterestRecievable_GL_Account (ClassCode,InterestRecievable_GL_Account),";
            SQLStr += "FOREIGN KEY IdxCharges_Ledger_Fees_GLAccount (ClassCode,Charges_Ledger_Fees_GLAccount) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY IdxCharges_WithdrawalOverLimit_GL_Account (ClassCode,Charges_WithdrawalOverLimit_GL_Account) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY IdxCharges_ClosingAnAccount_GL_Account (ClassCode,Charges_ClosingAnAccount_GL_Account) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY IxdCharges_LostPassBookReplacement_GL_Account (ClassCode,Charges_LostPassBookReplacement_GL_Account) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY IdxCharges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account (ClassCode,Charges_WithdrawalBeforeCompleteWithdrawalInterval_GL_Account) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY IdxCharges_InterestProcessingFees_GL_Account (ClassCode,Charges_InterestProcessingFees_GL_Account) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY IdxInterestRecievable_GL_Account (ClassCode,InterestRecievable_GL_Account) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            // The account type itself must be an AccountsList account in the same class. RESTRICT
            // stops that account being deleted while the type exists.
            SQLStr += "FOREIGN KEY TypesOfMemberAccounts_index1(ClassCode,AccountCode) REFERENCES  Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY IdxWithdrawal_Same_Day_GLAccount (ClassCode,Withdrawal_Same_Day_GLAccount) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY IdxOverWithdrawal_GLAccount (ClassCode,OverWithdrawal_GLAccount) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQLStr += ") ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Signatories attach to an AccountsList account by (ClassCode,AccountNo), with
            // ClassCode defaulting to 'FOSA', and ON DELETE CASCADE removes them with the account.
            // ID_No has no key, so one person can sign for several accounts.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MembersAccountsSignatories(";
            SQLStr += "ID_No VARCHAR(50),";
            SQLStr += "AccountNo VARCHAR(25),";
            SQLStr += "ClassCode VARCHAR(20) NOT NULL DEFAULT 'FOSA',";
            SQLStr += "MemberNames VARCHAR(50),";
            SQLStr += "MandateStartDate DATE,";
            SQLStr += "MandatePeriod INT NOT NULL DEFAULT '0',";
            SQLStr += "MandateExpiriryDate DATE,";
            SQLStr += "MaxMandateAmt DOUBLE(15,2) NOT NULL DEFAULT '0.00',PhoneNo VARCHAR(20),";
            SQLStr += "INDEX xAccNo(AccountNo),";
            SQLStr += "INDEX IdxAccRef (ClassCode,AccountNo),";
            SQLStr += "FOREIGN KEY FrkAccRef (ClassCode,AccountNo) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE ON DELETE CASCADE) ENGINE = InnoDB ";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // (ClassCode,AccountNo) must already exist in AccountsList, and TypeOfAccountCode must
            // exist in TypesOfMemberAccounts for the same class, which is why both tables are
            // queued before this one. FileNo is UNIQUE but nullable.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MembersAccounts(ClassCode VARCHAR(10) DEFAULT 'BOSA',OpenningDate DATE,TypeOfAccountCode VARCHAR(20),";
            SQLStr += " InterestStartDate DATE,";
            SQLStr += " Status VARCHAR(15),";
            SQLStr += " SavingsAccount VARCHAR(25),";
            SQLStr += " DateOfLastDeposit DATE,";
            SQLStr += " DateOfLastWithdrawal DATE,";
            SQLStr += " InterestRate DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " InterestDuration DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " InterestDurationType Enum('Years','Months','Days') Default 'Years',";
            SQLStr += " WithdrawalBeforeMaturityDateCharges DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " InitialPrincipalRequired DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " TaxRate DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " ProcessingFees DOUBLE(15,2) NOT NULL DEFAULT '0.00',ContractNo VARCHAR(30),InterestIsPer VarChar(30),MaturityDate Date,ComputedInterest DOUBLE(15,2) NOT NULL DEFAULT '0.00',ComputedNetInterest DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " ComputedTax DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " UseSimpleInterest Enum('Y','N') Default 'Y',";
            SQLStr += " Instructions VARCHAR(255),";
            SQLStr += " InterestPosted Enum('Y','N') DEFAULT 'N',MicroFinanceGroupNo VARCHAR(20) DEFAULT NULL,FileNo VARCHAR(20) UNIQUE,MicroFinanceLevel INT NOT NULL DEFAULT '1',";
            SQLStr += " AccountNo VARCHAR(25), index MembersAccounts_index(ClassCode,AccountNo),INDEX MembersAccounts_TypeOfAccountCode_Index(ClassCode,TypeOfAccountCode),";
            SQLStr += " index AccNo(AccountNo),INDEX xMFGNo(MicroFinanceGroupNo),";
            SQLStr += " index MembersAccounts_SavingsAccIndex(ClassCode,SavingsAccount),";
            // Points at MicroFinanceMasterFile, created earlier. The reverse link from a group's
            // GroupAccount to this table is added later by ALTER, which closes the cycle without
            // either table needing the other to exist first.
            SQLStr += " FOREIGN KEY fkxMFR (MicroFinanceGroupNo) REFERENCES Main.MicroFinanceMasterFile(GroupNo) ON DELETE RESTRICT ON UPDATE CASCADE, ";
            // SavingsAccount, when set, must also be an AccountsList account in the same class.
            SQLStr += " FOREIGN KEY MembersAccounts_SavingsAccIndex(ClassCode,SavingsAccount) REFERENCES  Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT ,";
            SQLStr += " FOREIGN KEY MembersAccounts_index(ClassCode,AccountNo) REFERENCES  Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT ,";
            SQLStr += " FOREIGN KEY MembersAccounts_TypeOfAccountCode_Index(ClassCode,TypeOfAccountCode) REFERENCES Main.TypesOfMemberAccounts(ClassCode,AccountCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ;";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Member master record. MemId is the surrogate primary key, while
            // (EmployerCode,PayrollNo) is the identity most child tables reference, and MemberNo
            // and IDNumber are unique but nullable. Its many foreign keys are why Employer,
            // Status, BankBranch, MicroFinanceMasterFile, MembersAccounts, Title, Branches,
            // Designation, TermsOfServ, WorkStations, Districts and MemberTypes are all queued
            // first.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MembersMasterFile ( ";
            SQLStr += "MemId INTEGER NOT NULL AUTO_INCREMENT, ";
            SQLStr += "Transacted ENUM('YES','NO') NOT NULL DEFAULT 'NO', ";
            SQLStr += "MemberTypeCode VARCHAR(20) NOT NULL DEFAULT '001', ";
            SQLStr += "TitleCode VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "FirstName VARCHAR(30) DEFAULT NULL, ";
            SQLStr += "Surname VARCHAR(20) NOT NULL DEFAULT '', ";
            SQLStr += "OtherNames VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "PayrollNo VARCHAR(20) NOT NULL DEFAULT '', ";
            // EmployerCode defaults to '000', the employer seeded later in the queue, so a member
            // saved without an employer still meets fkMF.
            SQLStr += "EmployerCode VARCHAR(20) NOT NULL DEFAULT '000', ";
            SQLStr += "BranchCode VARCHAR(20) DEFAULT NULL, ";
            // CategoryCode defaults to '001' but has no foreign key. It takes part in the UNIQUE
            // (CategoryCode,PayrollNo) key below.
            SQLStr += "CategoryCode VARCHAR(20) NOT NULL DEFAULT '001', ";
            SQLStr += "MemberNo VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "IDNumber VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "MemberGender VARCHAR(8) DEFAULT NULL, ";
            SQLStr += "HomeAddress VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "HomeAddress2 VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "HomeTown VARCHAR(30) DEFAULT NULL, ";
            SQLStr += "HomePostCode VARCHAR(10) DEFAULT NULL,";
            SQLStr += "HomeDistrictCode VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "HomeProvinceCode VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "PresentAddress VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "PresentAddress2 VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "PresentTown VARCHAR(30) DEFAULT NULL, ";
            SQLStr += "PresentPostCode VARCHAR(10) DEFAULT NULL, ";
            SQLStr += "PresentDistrictCode VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "PresentProvinceCode VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "PhoneNo VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "CellPhone VARCHAR(30) DEFAULT NULL,";
            SQLStr += "Fax VARCHAR(50) DEFAULT NULL, EMailAddress VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "DOB DATE DEFAULT NULL, JoinDate DATE DEFAULT NULL,EmployDate DATE, ";
            SQLStr += "RetirementAge INTEGER(4) DEFAULT NULL, WorkStationCode VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "BOSAStatusCode VARCHAR(20) DEFAULT '003',BOSAStatusDate DATE DEFAULT NULL, ";
            SQLStr += "BOSAStatusLogUser VARCHAR(30) DEFAULT NULL, ";
            SQLStr += "BOSAStatusComment VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "FOSAStatusCode VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "FOSAStatusDate DATE DEFAULT NULL, ";
            SQLStr += "FOSAStatusLogUser VARCHAR(30) DEFAULT NULL, ";
            SQLStr += "FOSAStatusComment VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "DesignationCode VARCHAR(20) DEFAULT '000', ";
            SQLStr += "TermsOfServCode VARCHAR(20) DEFAULT '000', ";
            SQLStr += "AccountNo VARCHAR(30) DEFAULT NULL, ";
            SQLStr += "SalaryAccount VARCHAR(25) DEFAULT NULL, ";
            SQLStr += "MainBankCode VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "BankBranchCode VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "Member_Of_Back_Office ENUM('YES','NO') NOT NULL DEFAULT 'YES', ";
            SQLStr += "Member_Of_Front_Office ENUM('YES','NO') NOT NULL DEFAULT 'NO', ";
            SQLStr += "Member_Of_Equity ENUM('YES','NO') NOT NULL DEFAULT 'NO', ";
            SQLStr += "PaidEntrance ENUM('Y','N') NOT NULL DEFAULT 'N', ";
            SQLStr += "GroupNo VARCHAR(20) DEFAULT NULL, ";
            SQLStr += "SMSPinNo VARCHAR(50) DEFAULT NULL, ";
            SQLStr += "AgeStatusCode SMALLINT(6) DEFAULT NULL, ";
            SQLStr += "PaidAffidavit ENUM('Y','N') NOT NULL DEFAULT 'N', ";
            SQLStr += "PRIMARY KEY(MemId),";
            // A payroll number must be unique within an employer and, separately, within a
            // category. A second member with the same PayrollNo is rejected if either the employer
            // or the category matches.
            SQLStr += "UNIQUE KEY (EmployerCode, PayrollNo), ";
            SQLStr += "UNIQUE KEY CategoryCode (CategoryCode, PayrollNo), ";
            SQLStr += "UNIQUE KEY MemberNo (MemberNo), ";
            SQLStr += "UNIQUE KEY IDNumber (IDNumber), ";
            SQLStr += "KEY MFWorkSTCode_Index (WorkStationCode), ";
            SQLStr += "KEY MFMemberType_Index (MemberTypeCode), ";
            SQLStr += "KEY MFPayRollNo_Index (PayrollNo), ";
            SQLStr += "KEY MFSurname_Index (Surname), ";
            SQLStr += "KEY MFOtherNames_Index (OtherNames), ";
            SQLStr += "KEY MFCategory_Index (CategoryCode), ";
            SQLStr += "KEY MFMemberNo_Index (MemberNo), ";
            SQLStr += "KEY MFIDNumber_Index (IDNumber), ";
            SQLStr += "KEY MFEmployerCode_Index (EmployerCode), ";
            SQLStr += "KEY MFTitleCode_Index (TitleCode), ";
            SQLStr += "KEY MFBOSAStatusLogUser_Index (BOSAStatusLogUser), ";
            SQLStr += "KEY MFFOSAStatusLogUser_Index (FOSAStatusLogUser), ";
            SQLStr += "KEY MFPaidEntrance (PaidEntrance), ";
            SQLStr += "KEY MF_BOSAStatusCode_Index (BOSAStatusCode), ";
            SQLStr += "KEY MF_FOSAStatusCode_Index (FOSAStatusCode), ";
            SQLStr += "KEY MF_HomeDistrictCode_Index (HomeDistrictCode), ";
            SQLStr += "KEY MF_PresentDistrictCode_Index (PresentDistrictCode), ";
            SQLStr += "KEY MFTermsOfServCode_Index (TermsOfServCode), ";
            SQLStr += "KEY MFDesignationCode_Index (DesignationCode), ";
            SQLStr += "KEY IdxPaidAffidavit (PaidAffidavit),";
            SQLStr += "KEY MFMainBank_Index (MainBankCode), ";
            SQLStr += "KEY MFBankBranch_Index (BankBranchCode), ";
            SQLStr += "KEY MFBank_Index (MainBankCode, BankBranchCode), ";
            SQLStr += "KEY IdxEmpCatPay (EmployerCode, CategoryCode, PayrollNo), ";
            SQLStr += "KEY MFSalaryAccount_Index (SalaryAccount), ";
            SQLStr += "KEY MFBranchCode (BranchCode), ";
            SQLStr += "KEY MFMember_Of_Back_Office (Member_Of_Back_Office), ";
            SQLStr += "KEY MFMember_Of_Front_Office_Index (Member_Of_Front_Office), ";
            SQLStr += "KEY MFMember_Of_Equity_Index (Member_Of_Equity), ";
            SQLStr += "KEY MFMemberGender_Index (MemberGender), ";
            SQLStr += "KEY MMFGrp (GroupNo), ";
            SQLStr += "CONSTRAINT fkMF FOREIGN KEY (EmployerCode) REFERENCES Employer (EmployerCode) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkStatus FOREIGN KEY (BOSAStatusCode) REFERENCES Status (StatusCode) ON UPDATE CASCADE, ";
            // Bank details must name an existing BankBranch pair. MySQL skips a composite foreign
            // key check when any of its columns is NULL, so a member can leave either or both bank
            // columns empty.
            SQLStr += "CONSTRAINT fkBank FOREIGN KEY (MainBankCode, BankBranchCode) REFERENCES BankBranch (MainBankCode, BranchCode) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkGroup FOREIGN KEY (GroupNo) REFERENCES MicroFinanceMasterFile (GroupNo) ON UPDATE CASCADE, ";
            // SalaryAccount must match a MembersAccounts AccountNo, which is why MembersAccounts
            // is queued first. The referenced column is indexed there by AccNo.
            SQLStr += "CONSTRAINT fkAccount FOREIGN KEY (SalaryAccount) REFERENCES MembersAccounts (AccountNo) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkTitle FOREIGN KEY (TitleCode) REFERENCES Title (TitleCode) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkBranch FOREIGN KEY (BranchCode) REFERENCES Branches (BranchCode) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkDesignation FOREIGN KEY (DesignationCode) REFERENCES Designation (DesgCode) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkTerms FOREIGN KEY (TermsOfServCode) REFERENCES TermsOfServ (TermsCode) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkWorkstation FOREIGN KEY (WorkStationCode) REFERENCES WorkStations (WorkStationCode) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkHDistrict FOREIGN KEY (HomeDistrictCode) REFERENCES Districts (DistrictsCode) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkPDistrict FOREIGN KEY (PresentDistrictCode) REFERENCES Districts (DistrictsCode) ON UPDATE CASCADE, ";
            SQLStr += "CONSTRAINT fkMemType FOREIGN KEY (MemberTypeCode) REFERENCES MemberTypes (TypeCode) ON UPDATE CASCADE ";
            SQLStr += ") ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // The web-login columns are added by separate ALTERs with no IF NOT EXISTS. On a new
            // table each succeeds; where a column already exists the server rejects that one
            // statement and the loop records it and carries on.
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebPasswordLastChange DATE;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebPasswordChangeRequiered ENUM('N','Y') DEFAULT 'Y' NOT NULL;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginDisabled ENUM('N','Y') DEFAULT 'N' NOT NULL;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginDisabledDate DATE;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginDisabledReason TEXT;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginDisabledUser VARCHAR(200);" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginCount INT NOT NULL DEFAULT 0;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLastLoginDate DATETIME;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginBadCount INT NOT NULL DEFAULT 0;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginLastAttemptDate DATETIME;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginLastAttemptDeviceSignature TEXT;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginLastAttemptIP VARCHAR(255);" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebLoginLastAttemptType VARCHAR(255);" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebTransOTPAuthCode VARCHAR(200) DEFAULT NULL;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.MembersMasterFile ADD COLUMN WebTransOTPIssueTime DATETIME DEFAULT NULL;" });


            // The same web-login columns for system users, without the OTP fields, added with the
            // same rerun behaviour.
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginDisabled ENUM('N','Y') DEFAULT 'N' NOT NULL;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginDisabledDate DATE;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginDisabledReason TEXT;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginDisabledUser VARCHAR(200);" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginCount INT NOT NULL DEFAULT 0;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLastLoginDate DATETIME;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginBadCount INT NOT NULL DEFAULT 0;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginLastAttemptDate DATETIME;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginLastAttemptDeviceSignature TEXT;" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginLastAttemptIP VARCHAR(255);" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables;", SQL = "ALTER TABLE Main.UManUsers ADD COLUMN WebLoginLastAttemptType VARCHAR(255);" });

           
                // One recruiter row per member, keyed by the same (EmployerCode,PayrollNo) pair it
                // references. Deleting the member deletes the row.
                SQLStr = "CREATE TABLE IF NOT EXISTS Main.RecruitedBy( ";
                SQLStr += " EmployerCode VARCHAR(20), ";
                SQLStr += " PayrollNo VARCHAR(20), ";
                SQLStr += " Recruiter VARCHAR(70), ";
                SQLStr += " PhoneNo VARCHAR(20), ";
                SQLStr += " IDNumber VARCHAR(20), ";
                SQLStr += " PRIMARY KEY (EmployerCode,PayrollNo), ";
                SQLStr += " INDEX IdxEmployerCodePayrollNo (EmployerCode,PayrollNo), ";
                SQLStr += " FOREIGN KEY FkrEmployerCodePayrollNo (EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile (EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE CASCADE) ENGINE = InnoDB ";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


                // Pictures are stored per member in a MEDIUMBLOB with the extension alongside, and
                // the row is deleted with the member. The table also carries SinkingFund and
                // deduction amounts and the Guarantees and RestrictedStatement flags.
                SQLStr = "CREATE TABLE IF NOT EXISTS Main.PictureFile(EmployerCode VARCHAR(20) NOT NULL, ";
                SQLStr += " PayrollNo VARCHAR(20) NOT NULL, ";
                SQLStr += " MemberPicture MEDIUMBLOB,PictureExt VARCHAR(8), ";
                SQLStr += " SinkingFund DOUBLE(15,2) NOT NULL DEFAULT '0.00', ";
                SQLStr += " SharesDeduction double(15,2) NOT NULL DEFAULT '0.00', ";
                SQLStr += " OldDeduction double(15,2) NOT NULL DEFAULT '0.00', ";
                SQLStr += " Guarantees ENUM('Y','N') NOT NULL DEFAULT 'Y', ";
                SQLStr += " RestrictedStatement ENUM('Y','N') NOT NULL DEFAULT 'N', ";
                SQLStr += " DateOfChange DATE,INDEX PictureFile_Index(EmployerCode,PayrollNo), ";
                SQLStr += " INDEX IdxRestrictedStatement (RestrictedStatement), ";
                // MemberPicture(15) indexes only the first 15 bytes, because MySQL requires a
                // prefix length to index a BLOB column.
                SQLStr += " INDEX IdxGuarantees (Guarantees),INDEX IdxMemberPicture (MemberPicture(15)), ";
                SQLStr += " PRIMARY KEY (EmployerCode,PayrollNo),  ";
                SQLStr += " FOREIGN KEY (EmployerCode,PayrollNo) REFERENCES MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE CASCADE) ENGINE = InnoDB ;";

                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });



                // Unlike PictureFile, the signature foreign key uses ON DELETE RESTRICT, so a
                // member with a stored signature cannot be deleted until the signature row is
                // removed.
                SQLStr = "CREATE TABLE IF NOT EXISTS Main.SignatureFile( ";
                SQLStr += " EmployerCode VARCHAR(20) NOT NULL, ";
                SQLStr += " PayrollNo VARCHAR(20) NOT NULL, ";
                SQLStr += " Membersignature MEDIUMBLOB, ";
                SQLStr += " PictureExt VARCHAR(8) NOT NULL DEFAULT '', ";
                SQLStr += " INDEX IdxMember (EmployerCode,PayrollNo), ";
                SQLStr += " PRIMARY KEY (EmployerCode,PayrollNo), ";
                SQLStr += " FOREIGN KEY REFKEY (EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE RESTRICT)  ENGINE = InnoDB ";

                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


                // Next-of-kin rows are numbered by NokID and tied to a member with RESTRICT on
                // delete, so they must be removed before the member can be. Gender accepts only
                // 'M' or 'F'.
                SQLStr = "CREATE TABLE IF NOT EXISTS Main.NextOfKins ( ";
                SQLStr += " NokID INTEGER NOT NULL AUTO_INCREMENT, ";
                SQLStr += " EmployerCode VARCHAR(20)  NOT NULL, ";
                SQLStr += " PayrollNo VARCHAR(20) NOT NULL, ";
                SQLStr += " TitleCode VARCHAR(10) NOT NULL, ";
                SQLStr += " Names VARCHAR(50)  NOT NULL, ";
                SQLStr += " Gender ENUM('M','F') NOT NULL, ";
                SQLStr += " IDNumber VARCHAR(20) DEFAULT NULL, ";
                SQLStr += " PhoneNo VARCHAR(20) DEFAULT '', ";
                SQLStr += " Address1 VARCHAR(50) DEFAULT NULL, ";
                SQLStr += " Address2 VARCHAR(50) DEFAULT NULL, ";
                SQLStr += " DOB DATE, ";
                SQLStr += " RelationCode VARCHAR(20)  NOT NULL, ";
                SQLStr += " DateLastChanged DATE NOT NULL, ";
                SQLStr += " SpecialNotes TEXT , ";
                SQLStr += " Cellular VARCHAR(20)  DEFAULT NULL, ";
                SQLStr += " Fax VARCHAR(20)  DEFAULT NULL, ";
                SQLStr += " Email VARCHAR(30)  DEFAULT NULL, ";
                SQLStr += " PRIMARY KEY (NokID), ";
                SQLStr += " KEY NextOfKin_EmployerCode_PayrollNo_Index (EmployerCode, PayrollNo), ";
                SQLStr += " KEY NextOfKinIDNo_Index (IDNumber), ";
                SQLStr += " CONSTRAINT fkNokMF FOREIGN KEY (EmployerCode, PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode, PayrollNo)  ";
                SQLStr += " ON DELETE RESTRICT ON UPDATE CASCADE ";
                SQLStr += " ) ENGINE = InnoDB ;";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Seeds the '000' employer that MembersMasterFile uses as its EmployerCode default. It
            // is queued before the MemberCategory seed, which needs this parent row.
            SQLStr = "INSERT IGNORE INTO Main.Employer(EmployerCode, EmployerName, Salaried) values ('000','NOT SPECIFIED','N');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Category '000' under employer '000'. This is a plain INSERT, so where the row
            // already exists the duplicate-key failure is counted by the loop. It must stay after
            // the employer seed, or the foreign key rejects it.
            SQLStr = "INSERT INTO MemberCategory VALUES('000','000','NOT SPECIFIED',0);";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Seeds the '000' designation, with '000' office and terms rows following. INSERT
            // IGNORE skips any row already present.
            SQLStr = "INSERT IGNORE INTO Main.Designation VALUES('000','NOT SPECIFIED');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.Offices VALUES('000','HEAD OFFICE','Y');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.TermsOfServ VALUES('000','NOT SPECIFIED');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Seeds a Support group for MAINTENANCE and BOSA. (ModuleName,GroupName) is the key,
            // so existing groups are left untouched.
            SQLStr = "INSERT IGNORE INTO Main.UManGroups(ModuleName, GroupName, GroupDescription) VALUES('MAINTENANCE','Support','ElriVel Support');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.UManGroups(ModuleName, GroupName, GroupDescription) VALUES('BOSA','Support','ElriVel Support');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // These inserts have no column list and rely on column order: Countries is
            // (CountryCode, CountryName, Symbol) and Title is (TitleCode, TitleName).
            SQLStr = "INSERT IGNORE INTO Main.Countries VALUES('001','KENYA','KE');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.Title VALUES('001','MR'),('002','MRS'),('003','MISS');";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Unprefixed, so created in the USE database. UnqCollat lets each fixed-deposit
            // account back a given loan serial only once, and (ClassCode,FixedDepAcc) must be an
            // existing member account.
            SQLStr = "CREATE TABLE IF NOT EXISTS CollateralFixedDeposits ( ";
            SQLStr += "FixedDepAcc varchar(20) DEFAULT NULL, ";
            SQLStr += "ClassCode varchar(10) DEFAULT NULL, ";
            SQLStr += "LoanSerialNumber varchar(20) DEFAULT NULL, ";
            SQLStr += "LoanDate date DEFAULT NULL, ";
            SQLStr += "LoanStartDate date DEFAULT NULL, ";
            SQLStr += "AmountFixed double(20,2) NOT NULL DEFAULT '0.00', ";
            SQLStr += "LoanAmt double(20,2) NOT NULL DEFAULT '0.00', ";
            SQLStr += "UNIQUE KEY UnqCollat (FixedDepAcc,LoanSerialNumber), ";
            SQLStr += "KEY IdxFixedDepAccClassCode (ClassCode,FixedDepAcc), ";
            SQLStr += "FOREIGN KEY (ClassCode, FixedDepAcc) REFERENCES MembersAccounts (ClassCode, AccountNo) ON UPDATE CASCADE ";
            SQLStr += ")  ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Guarantor commitments per loan and guarantor. GuarantorMemberNumber must be a
            // member's MemberNo, which is UNIQUE in MembersMasterFile and so can be referenced.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.CommittedMembersShares(LoanSerialNumber VARCHAR(20) not null,GuarantorMemberNumber VARCHAR(20) not null,AmountCommitted double(15,2) NOT NULL DEFAULT '0.00',PledgedAmt DOUBLE(15,2) NOT NULL DEFAULT '0.00',primary key(LoanSerialNumber,GuarantorMemberNumber),INDEX indxLoanSerialNumber(LoanSerialNumber),index indxGuarantorsMemberNumber(GuarantorMemberNumber),FOREIGN KEY(GuarantorMemberNumber) REFERENCES Main.MembersMasterFile(MemberNo) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Loans keyed by LoanSerialNumber. MemberNumber references MembersMasterFile(MemberNo)
            // with RESTRICT, so a member with loans cannot be deleted, and LoansAdvise later
            // references this table. LoanCycle, InterestType, StartMonthName, LoanStatus, PostDb,
            // StartDate and IssueDate are NOT NULL without defaults, so inserts must supply them.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.LoansInService(LoanSerialNumber VARCHAR(20) primary key,";
            SQLStr += "LoanType VARCHAR(20),LoanCycle int(5) not null,MemberNumber VARCHAR(20),";
            SQLStr += "LoanAmount DOUBLE(15,2) NOT NULL DEFAULT '0.00',InstallmentAmount DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "RepaymentPeriod int(5) default 1,Interest DOUBLE(15,2) NOT NULL DEFAULT '0.00000',";
            SQLStr += "InterestType VARCHAR(20) not null,StartPeriod int(2) default 0,";
            SQLStr += "StartMonthName VARCHAR(15) not null,RepayFormular INT not null default '0',";
            SQLStr += "StartYear int(5) default 0,LoanStatus VARCHAR(15) not null,LoanBalance DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "BalanceToCalculateInterest DOUBLE(15,2) NOT NULL DEFAULT '0.00',PostDb VARCHAR(20) NOT NULL,";
            SQLStr += "Commission DOUBLE(15,2) NOT NULL DEFAULT '0.00',BankRate DOUBLE(15,2) NOT NULL DEFAULT '0.00000',";
            SQLStr += "LnIntrust ENUM('Y','N') NOT NULL DEFAULT 'N',StartDate DATE NOT NULL,IssueDate DATE NOT NULL,";
            SQLStr += "ConstantInt ENUM('Y','N') NOT NULL DEFAULT 'N',ConstantAmt DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "InsuranceFactor DOUBLE(15,2) NOT NULL DEFAULT '0.00000',RecFromSal ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += "RecFromCashDep ENUM('Y','N') NOT NULL DEFAULT 'N',RecFromChqs ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += "RecFromRefunds ENUM('Y','N') NOT NULL DEFAULT 'N',RecAuto ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += "INDEX IdxLnIntrust (LnIntrust),";
            SQLStr += "INDEX IdxPostDb (PostDb),INDEX IdxLoanType (LoanType),INDEX IdxIssueDate (IssueDate),";
            SQLStr += "INDEX indxLoanSerialNumber(LoanSerialNumber),index indxMemberNumber(MemberNumber),FOREIGN KEY(MemberNumber) ";
            SQLStr += "REFERENCES Main.MembersMasterFile(MemberNo) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE = InnoDB ;";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // One profile row per member number, counting appraised, approved and rejected loans,
            // each starting at 0.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MembersLoanProfile(MemberNumber VARCHAR(20) primary key not null,AppraisedLoans int(5) not null default 0,ApprovedLoans int(5) not null default 0,RejectedLoans int(5) not null default 0,index indxMemberNumber(MemberNumber),FOREIGN KEY(MemberNumber) REFERENCES Main.MembersMasterFile(MemberNo) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Closes the cycle between MicroFinanceMasterFile and MembersAccounts now that both
            // tables exist. A database that already has FrkGroupAccount rejects this statement,
            // and the loop counts it.
            SQLStr = "ALTER TABLE Main.MicroFinanceMasterFile ADD CONSTRAINT FrkGroupAccount FOREIGN KEY(GroupAccount) REFERENCES Main.MembersAccounts (AccountNo) ON UPDATE CASCADE ON DELETE RESTRICT";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // One minimum-balance override per member account, deleted and renamed along with the
            // account.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.IndivialAccProperty (";
            SQLStr += "AccountNo VARCHAR(25),";
            SQLStr += "ClassCode VARCHAR(10),";
            SQLStr += "MinimumBalance DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "UNIQUE (ClassCode,AccountNo),";
            SQLStr += "INDEX IdxClassCodeAccountNo(ClassCode,AccountNo),";
            SQLStr += "FOREIGN KEY fRKClassCodeAccountNo (ClassCode,AccountNo) REFERENCES Main.MembersAccounts (ClassCode,AccountNo) ON UPDATE CASCADE ON DELETE CASCADE) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Accrued overdraft charges, one row per AccountNo, which must be an existing member
            // account.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AccruedODCharges (";
            SQLStr += "ClassCode varchar(10) NOT NULL default '',";
            SQLStr += "AccountNo varchar(20) NOT NULL default '',";
            SQLStr += "AmountCharged DOUBLE(15,2) NOT NULL default '0.00',";
            // The zero-date default depends on the non-strict sql_mode queued earlier being in
            // effect for this statement.
            SQLStr += "DateLastCharged DATE NOT NULL DEFAULT '0000-00-00',";
            SQLStr += "PRIMARY KEY  (AccountNo),";
            SQLStr += "INDEX IdxDateLastCharged (DateLastCharged),";
            SQLStr += "FOREIGN KEY (AccountNo) REFERENCES Main.MembersAccounts (AccountNo) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE = InnoDB ";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Overdraft parameters per (ClassCode,TypeOfAccountCode). The ODDebitAcc foreign key
            // pairs that column with ClassCode, so the debit account must be in the same class.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ODParams (";
            SQLStr += "ClassCode varchar(20) NOT NULL default '',";
            SQLStr += "TypeOfAccountCode varchar(20) NOT NULL default '',";
            SQLStr += "AmountType enum('FIXED','PERC') default 'PERC',";
            SQLStr += "ChargeValue double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "MinODToCharge double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "ODDebitAcc varchar(20) NOT NULL default '',";
            SQLStr += "PRIMARY KEY  (ClassCode,TypeOfAccountCode),";
            SQLStr += "INDEX ClassCode (ClassCode,ODDebitAcc),";
            SQLStr += "FOREIGN KEY (ClassCode,TypeOfAccountCode) REFERENCES Main.TypesOfMemberAccounts(ClassCode,AccountCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY (ClassCode,ODDebitAcc) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE)ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // CreditorCode is both UNIQUE and the primary key; Balance defaults to 0.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Creditors(";
            SQLStr += "CreditorCode VARCHAR(20) NOT NULL UNIQUE,";
            SQLStr += "CreditorNames VARCHAR(50),";
            SQLStr += "TelephoneNo VARCHAR(20),";
            SQLStr += "Address VARCHAR(20),";
            SQLStr += "Balance DOUBLE(15,2) DEFAULT '0' NOT NULL,";
            SQLStr += "PRIMARY KEY(CreditorCode)) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // ON DELETE SET NULL: deleting the control account sets ModuleName and
            // CreditorsControlAccount here to NULL instead of blocking the delete. This works
            // because both columns are nullable.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.CreditorsParameters(";
            SQLStr += "CreditorsControlAccount VARCHAR(25),";
            SQLStr += "ModuleName VARCHAR(20),";
            SQLStr += "INDEX xCreditors(ModuleName,CreditorsControlAccount),";
            SQLStr += "FOREIGN KEY xCreditors(ModuleName,CreditorsControlAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE SET NULL) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Links member identities to accounts. The key (AccountNo,EmployerCode,PayrollNo) lets
            // one account have several members and one member several accounts. ClassCode defaults
            // to 'BOSA', and both sides are protected with RESTRICT.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MembersAccountsRelationships(EmployerCode VARCHAR(20),PayrollNo VARCHAR(20),AccountNo VARCHAR(20),ClassCode VARCHAR(20) DEFAULT 'BOSA',";
            SQLStr += "index indexCA(ClassCode,AccountNo),";
            SQLStr += "index indexEP(EmployerCode,PayrollNo),PRIMARY KEY (AccountNo,EmployerCode,PayrollNo),";
            SQLStr += "FOREIGN KEY indexCA(ClassCode,AccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY indexEP(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // RateType is F, R or S. The GL account and TypeOfAccountCode are both checked against
            // AccountsList in the ModuleName class. There is no key, so the same ChargeCode can
            // appear more than once.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.WithdrawalCharges(ChargeCode VARCHAR(10) NOT NULL,";
            SQLStr += "ChargeDescription VARCHAR(100) NOT NULL,";
            SQLStr += "ModuleName VARCHAR(20) DEFAULT 'BOSA',";
            SQLStr += "GL_Account VARCHAR (25),";
            SQLStr += "RateType ENUM('F','R','S') NOT NULL DEFAULT 'F',";
            SQLStr += "Charge_Amount double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "TypeOfAccountCode VARCHAR(25),";
            SQLStr += "index index_Withdrawal(ModuleName,GL_Account),";
            SQLStr += "index index_AccType(ModuleName,TypeOfAccountCode),";
            SQLStr += "FOREIGN KEY index_AccType(ModuleName,TypeOfAccountCode) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY index_WithdrawalCharges(ModuleName,GL_Account) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT)";
            SQLStr += " ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Interface mappings name accounts in two ways, by UserCode and by sysCode, each
            // paired with ModuleName as the class.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AccountsInterface( ";
            SQLStr += "RecID int UNIQUE AUTO_INCREMENT,";
            SQLStr += "InterfaceName VARCHAR(100),";
            SQLStr += "ModuleName VARCHAR(10),";
            SQLStr += "UserCode VARCHAR(150),SysCode VARCHAR(150),";
            SQLStr += "INDEX indexCA(ModuleName,UserCode),";
            SQLStr += "INDEX indexCSys(ModuleName,SysCode),";
            SQLStr += "FOREIGN KEY (ModuleName,UserCode) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY indexCSys(ModuleName,SysCode) REFERENCES Main.AccountsList(ClassCode,sysCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQLStr += ") ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // DenominationAmount is UNIQUE, so each amount is listed once, and only one row can
            // rely on the 0.00 default.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Denominations(DenominationAmount DOUBLE(15,2) NOT NULL DEFAULT '0.00' UNIQUE NOT NULL) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Amounts held against a member account, one row per transaction ID. ClassCode
            // defaults to 'FOSA', and the account cannot be deleted while rows remain.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AtmLockAmount(";
            SQLStr += "ClassCode VARCHAR(20) NOT NULL DEFAULT 'FOSA',";
            SQLStr += "DocDate date not null,";
            SQLStr += "AccountNo varchar(20),";
            SQLStr += "TransID varchar(50) not null,";
            SQLStr += "Amount double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "INDEX(ClassCode,AccountNo),";
            SQLStr += "FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Cards are keyed by card number, and each is tied to an AccountsList account. Status
            // defaults to ACTIVE and Staff to NO.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AtmCardNumbers(";
            SQLStr += "ClassCode varchar(20) not null,";
            SQLStr += "AtmCardNumber varchar(30) primary key not null,";
            SQLStr += "AccountNo varchar(20) not null,";
            SQLStr += "RegDate DATE,";
            SQLStr += "Staff enum('YES','NO') default 'NO',";
            SQLStr += "index(ClassCode,AccountNo),";
            SQLStr += "Status enum('ACTIVE','DISABLED') default 'ACTIVE',";
            SQLStr += "sysCode VARCHAR(150) NOT NULL DEFAULT '',";
            SQLStr += "BranchCode VARCHAR(10) DEFAULT NULL,";
            SQLStr += "INDEX IdxRegDate (RegDate),";
            SQLStr += "FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Each transaction must reference an existing card and account. DocDate and DocTime
            // default to zero values, which depend on the non-strict session mode.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AtmTransactions(";
            SQLStr += "ClassCode varchar(20) default NULL,";
            SQLStr += "TransID varchar(20) NOT NULL default '',";
            SQLStr += "AccountNo varchar(20) NOT NULL default '',";
            SQLStr += "AtmCardNumber char(16) not null,";
            SQLStr += "DocDate date NOT NULL default '0000-00-00',";
            SQLStr += "DocTime time NOT NULL default '00:00:00',";
            SQLStr += "Amount double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "Reversed enum('Y','N') default 'N',";
            SQLStr += "Comm DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "CardLocation varchar(200),";
            SQLStr += "CoopAtmPerc double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "CoopVisaPerc double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "index(AtmCardNumber),";
            SQLStr += "index(ClassCode,AccountNo),";
            SQLStr += "FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY(AtmCardNumber) REFERENCES Main.AtmCardNumbers(AtmCardNumber) ON UPDATE CASCADE) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // ATM control and commission accounts for a class, both checked against AccountsList.
            // There is no key, so several parameter rows per class are possible.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AtmParameters(ClassCode varchar(20) default NULL,";
            SQLStr += " AtmControlAcc varchar(20) NOT NULL default '',";
            SQLStr += " YourCommAcc varchar(20) NOT NULL default '',";
            SQLStr += " VisaComm double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " YourComm double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " CoopAtmPerc double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " CoopVisaPerc double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " INDEX(ClassCode,AtmControlAcc),";
            SQLStr += " INDEX(ClassCode,YourCommAcc),";
            SQLStr += " FOREIGN KEY (ClassCode,AtmControlAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += " FOREIGN KEY(ClassCode,YourCommAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Three charge accounts per class, for new cards, third-party fees and replacements.
            // Each is nullable and, when set, must exist in the same class.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AtmCharges(";
            SQLStr += " ClassCode VARCHAR(20)NOT NULL DEFAULT '',";
            SQLStr += " AtmChargeAcc VARCHAR(20) NULL,";
            SQLStr += " AtmThirdPartyChargeAcc VARCHAR(20) null,";
            SQLStr += " ReplacementAcc VARCHAR(20) null,";
            SQLStr += " NewCardFee DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " ThirdPartyFee DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " ReplacementAmount DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " index(ClassCode,AtmChargeAcc),";
            SQLStr += " index(ClassCode,AtmThirdPartyChargeAcc),";
            SQLStr += " index(ClassCode,ReplacementAcc),";
            SQLStr += " FOREIGN KEY(ClassCode,AtmChargeAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += " FOREIGN KEY(ClassCode,AtmThirdPartyChargeAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += " FOREIGN KEY(ClassCode,ReplacementAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Saving schemes keyed by SchemeCode. SchemeAcc links to an AccountsList sysCode with
            // RESTRICT. ContributionBounds, LoanTypes, SharesAdvise and ComplexShareTransferMode
            // reference SchemeCode, so this table comes before them.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SavingSchemes (";
            SQLStr += " SchemeCode VARCHAR(20) NOT NULL,";
            SQLStr += " SchemeName VARCHAR(30) NOT NULL,";
            SQLStr += " SchemeUsed ENUM('Y','N') NOT NULL DEFAULT 'N',SchemeAcc Varchar(150),IsWelfare ENUM('Y','N') NOT NULL DEFAULT 'N',NoSavingsRqd ENUM('Y','N') NOT NULL DEFAULT 'N',PrdCd VARCHAR(10),";
            SQLStr += " Contribution DOUBLE(15,2) NOT NULL DEFAULT '0.00',ISCapital ENUM('Y','N') NOT NULL DEFAULT 'N',EarnsDividend ENUM('Y','N') NOT NULL DEFAULT 'Y',";
            SQLStr += " MiscDed ENUM('Y','N') NOT NULL DEFAULT 'N',Refundable ENUM('Y','N') NOT NULL DEFAULT 'Y',Mandatory ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " MaxContribution DOUBLE(15,2) NOT NULL DEFAULT '0.00',IsPriority ENUM('Y','N') NOT NULL DEFAULT 'N',PriorityPct DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " INDEX IdxSchemeCode(SchemeCode),";
            SQLStr += " INDEX IdxPrdCd (PrdCd),";
            SQLStr += " INDEX IdxSchemeAcc (SchemeAcc),";
            SQLStr += " INDEX IdxIsWelfare (IsWelfare),";
            SQLStr += " INDEX IdxMiscDed (MiscDed),INDEX IdxRefundable (Refundable),INDEX IdxMandatory (Mandatory),";
            SQLStr += " PRIMARY KEY (SchemeCode),INDEX IdxNoSavingsRqd (NoSavingsRqd),INDEX IdxISCapital (ISCapital),INDEX IdxEarnsDividend (EarnsDividend),";
            SQLStr += " FOREIGN KEY IdxSchemeAcc (SchemeAcc) REFERENCES Main.AccountsList (SysCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Seeds scheme '0001' marked as used. INSERT IGNORE leaves an existing '0001'
            // unchanged.
            SQLStr = "INSERT IGNORE INTO Main.SavingSchemes(SchemeCode,SchemeName,SchemeUsed)values('0001','Normal Shares','Y')";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Contribution bands per scheme: each row gives an Amount for the range LwBound to
            // UpBound. There is no key, so overlapping bands are not prevented.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ContributionBounds(";
            SQLStr += " SchemeCode VARCHAR(20),";
            SQLStr += " LwBound DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " UpBound DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " Amount DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " INDEX IdxSchemeCode (SchemeCode),";
            SQLStr += " FOREIGN KEY FkxSchemeCode (SchemeCode) REFERENCES Main.SavingSchemes (SchemeCode)  ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ;";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Loan products keyed by LoanTypeCode. LoanAccount and InterestAccount are NOT NULL,
            // and each must exist in AccountsList within the product's ClassCode, which defaults
            // to 'BOSA'. SchemeUsed, AccHeldInTrust and AccCreditLiab are optional links to a
            // scheme and to sysCodes. Limits such as LoanMaxAmount and LoanMaxDuration are stored
            // as VARCHAR.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.LoanTypes(";
            SQLStr += " LoanTypeCode VARCHAR(20) Primary Key NOT NULL,LoanShortName VARCHAR(10),LoanSerialIdentifier CHAR, LoanTypeName VARCHAR(50), Percentage DOUBLE(15,5) NOT NULL DEFAULT '0.00000',";
            SQLStr += " LoanDual VARCHAR(3),LoanFlatRate VARCHAR(3),LoanReducingBalance VARCHAR(3),LoanMaxDuration  VARCHAR(50),LoanNumOfTimesShares VARCHAR(50),LoanMaxAmount VARCHAR(50),";
            SQLStr += " LoanRoundOff VARCHAR(50),LoanGracePeriod VARCHAR(1),WaitingPeriod VARCHAR(20),LoanAccount VARCHAR(60) NOT NULL ,Commission DOUBLE(15,2) NOT NULL DEFAULT '0.00000',InterestAccount VARCHAR(60)  NOT NULL,RepayFormular INT NOT NULL DEFAULT '0',";
            SQLStr += " LoanUsed int,SchemeUsed VARCHAR(20),UsesSalary Enum('Y','N') NOT NULL DEFAULT 'Y',AccHeldInTrust varchar(150),PrdCd VARCHAR(10),";
            SQLStr += " UseCommittedShares int(2),ClearSameCalendarYear int(2),ClassCode VARCHAR(8) DEFAULT 'BOSA',AccCreditLiab VARCHAR(150),";
            SQLStr += " AllowLnOfSameType ENUM('Y','N') NOT NULL DEFAULT 'N',RecomendDormant ENUM('Y','N') NOT NULL DEFAULT 'N',ConstantInt ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " MFILoan ENUM('Y','N') NOT NULL DEFAULT 'N',RecomendDefault ENUM('Y','N') NOT NULL DEFAULT 'N',MaxLoanType DOUBLE(15,2) NOT NULL DEFAULT '0',";
            SQLStr += " SalaryPerc DOUBLE(15,2) NOT NULL DEFAULT '0.00000',MinInterest DOUBLE(15,2) NOT NULL DEFAULT '0.00',UsesDividends ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " DividendPerc DOUBLE(15,2) NOT NULL DEFAULT '0.00000',NoGuarantorsRequired ENUM('Y','N') NOT NULL DEFAULT 'N',NoDeductionRequired ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " ProductClosed ENUM('Y','N') NOT NULL DEFAULT 'N',IgnoreSalComputationIfBlank ENUM('Y','N') NOT NULL DEFAULT 'N',IsFosaLoan ENUM('Y','N') NOT NULL DEFAULT 'N',IsFosaAdvance ENUM('Y','N') NOT NULL DEFAULT 'N',IsIntrCatDefined ENUM('Y','N') NOT NULL DEFAULT 'N', ";
            SQLStr += " RequiresSalary ENUM ('Y','N') NOT NULL DEFAULT 'N',RecFromSal ENUM('Y','N') NOT NULL DEFAULT 'N',RecFromCashDep ENUM('Y','N') NOT NULL DEFAULT 'N',RecFromChqs ENUM('Y','N') NOT NULL DEFAULT 'N',RecFromRefunds ENUM('Y','N') NOT NULL DEFAULT 'N',RecAuto ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " INDEX IndexLoanAccount(ClassCode,LoanAccount),INDEX(LoanSerialIdentifier), INDEX IdxAccCreditLiab (AccCreditLiab),";
            SQLStr += " INDEX IndexInterestAccount(ClassCode,InterestAccount),INDEX IdxPrdCd (PrdCd),INDEX IdxSchemeUsed (SchemeUsed),INDEX IdxAccHeldInTrust (AccHeldInTrust),";
            SQLStr += " FOREIGN KEY(ClassCode,LoanAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE, ";
            SQLStr += " FOREIGN KEY(SchemeUsed) REFERENCES Main.SavingSchemes(SchemeCode) ON UPDATE CASCADE ON DELETE RESTRICT, ";
            SQLStr += " FOREIGN KEY (AccHeldInTrust) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT, ";
            SQLStr += " FOREIGN KEY(ClassCode,InterestAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += " FOREIGN KEY IdxAccCreditLiab (AccCreditLiab) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT ) ENGINE = InnoDB ;";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Per-user approval limits for each loan code, one limit per (Username,LoanCode).
            // Username has no foreign key; LoanCode must be an existing loan type.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.LoansAuthorisers (";
            SQLStr += " Username VARCHAR(20) NOT NULL,";
            SQLStr += " LoanCode VARCHAR(20) NOT NULL,";
            SQLStr += " LimitAmount DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " CanOverRide ENUM('Y','N') DEFAULT 'N',";
            SQLStr += " UNIQUE KEY Username (Username,LoanCode),";
            SQLStr += " INDEX IdxLoanCode (LoanCode),";
            SQLStr += " CONSTRAINT LoansAuthorisers_ibfk_1 FOREIGN KEY (LoanCode) REFERENCES Main.LoanTypes (LoanTypeCode) ON UPDATE CASCADE) ENGINE=InnoDB";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Rate tiers for a loan type, selected by PERIOD or AMT between LBound and UBound.
            // RateAmt is DOUBLE(15,2) despite its five-decimal default string, so stored rates
            // keep two decimals.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.BOSACompexInterestRates(";
            SQLStr += " LoanTypeCode VARCHAR(20),";
            SQLStr += " Determinant ENUM('PERIOD','AMT') NOT NULL DEFAULT 'AMT',";
            SQLStr += " RateType ENUM('F','R') NOT NULL DEFAULT 'R',";
            SQLStr += " RateAmt DOUBLE(15,2) NOT NULL DEFAULT '0.00000',";
            SQLStr += " LBound DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " UBound DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " InsuranceFactor DOUBLE(15,2) NOT NULL DEFAULT '0.00000',";
            SQLStr += " INDEX IdxLoanTypeCode (LoanTypeCode),";
            SQLStr += " FOREIGN KEY frkLoanTypeCode (LoanTypeCode) REFERENCES Main.LoanTypes (LoanTypeCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Charges per loan code, keyed by (LoanCode,ChargeCode). RateType is F, R, C or M,
            // ChargeAmt keeps five decimals, and SysCode, when set, must be an existing
            // AccountsList account.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.LoanPostDeductions(";
            SQLStr += " LoanCode VARCHAR(20) NOT NULL,";
            SQLStr += " ChargeCode VARCHAR(20) NOT NULL,";
            SQLStr += " ChargeName VARCHAR(255),";
            SQLStr += " RateType ENUM('F','R','C','M') NOT NULL DEFAULT 'F',";
            SQLStr += " ChargeAmt DOUBLE(15,5) NOT NULL DEFAULT '0.00000',";
            SQLStr += " MinAmt DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " SysCode VARCHAR(150),";
            SQLStr += " OutStandingOnly ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " ReduceLoan ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " ForViolation ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " MFormular INT(8) NOT NULL DEFAULT '0',";
            SQLStr += " ComplexUses INT(8) NOT NULL DEFAULT '0',";
            SQLStr += " INDEX IdxLoanCode (LoanCode),";
            SQLStr += " INDEX IdxChargeCode (ChargeCode),";
            SQLStr += " INDEX IdxRefCode (LoanCode,ChargeCode),";
            SQLStr += " INDEX IdxSysCode (SysCode),";
            SQLStr += " PRIMARY KEY (LoanCode,ChargeCode),";
            SQLStr += " FOREIGN KEY IdxLoanCode (LoanCode) REFERENCES Main.LoanTypes (LoanTypeCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += " FOREIGN KEY (SysCode) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE = InnoDB ";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // One shares advice per member and scheme, enforced by the UNIQUE key on
            // (EmployerNo,PayrollNo,SchemeCode). OldAdvice holds a second amount alongside Advice.
            // Deleting the member or the scheme deletes the advice.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SharesAdvise(";
            SQLStr += " EmployerNo VARCHAR(20),";
            SQLStr += " PayrollNo VARCHAR(20),";
            SQLStr += " SchemeCode VARCHAR(20),";
            SQLStr += " Advice DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " OldAdvice DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AdvicedDate DATE NOT NULL,";
            SQLStr += " INDEX IdxEmployerNo (EmployerNo),";
            SQLStr += " INDEX IdxPayrollNo (PayrollNo),";
            SQLStr += " INDEX IdxPayrollNoEmployerNo (EmployerNo,PayrollNo),";
            SQLStr += " INDEX IdxSchemeCode (SchemeCode),";
            SQLStr += " INDEX IdxAdvicedDate (AdvicedDate),";
            SQLStr += " UNIQUE (EmployerNo,PayrollNo,SchemeCode),";
            SQLStr += " FOREIGN KEY IdxPayrollNoEmployerNo (EmployerNo,PayrollNo) REFERENCES Main.MembersMasterFile (EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE CASCADE,";
            SQLStr += " FOREIGN KEY IdxSchemeCode (SchemeCode) REFERENCES Main.SavingSchemes (SchemeCode) ON UPDATE CASCADE ON DELETE CASCADE)ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Transfer charge rules between a source and a destination scheme, using the same
            // Sign, ChrgMod and range columns as ComplexCharges. Both scheme codes must exist.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ComplexShareTransferMode(";
            SQLStr += " SourceSchemeCode VARCHAR(20) NOT NULL,";
            SQLStr += " DestinSchemeCode VARCHAR(20) NOT NULL,";
            SQLStr += " SubItemCode VARCHAR(30) NOT NULL,";
            SQLStr += " Sign ENUM('>','<') NOT NULL DEFAULT '>',";
            SQLStr += " ChrgMod ENUM ('P','F') NOT NULL DEFAULT 'F',";
            SQLStr += " ChrgAmt DOUBLE (15,5) NOT NULL DEFAULT '0.00000',";
            SQLStr += " FRange DOUBLE (15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " LRange DOUBLE (15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " INDEX IdxSourceSchemeCode (SourceSchemeCode),INDEX IdxDestinSchemeCode (DestinSchemeCode),";
            SQLStr += " FOREIGN KEY FrkSourceSchemeCode (SourceSchemeCode) REFERENCES Main.SavingSchemes (SchemeCode) ON UPDATE CASCADE,";
            SQLStr += " FOREIGN KEY FrkDestinSchemeCode (DestinSchemeCode) REFERENCES Main.SavingSchemes (SchemeCode) ON UPDATE CASCADE) ENGINE = InnoDB ";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Loan advice per member and loan. ON DELETE CASCADE on both foreign keys means
            // removing the loan or the member removes its advice rows.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.LoansAdvise(";
            SQLStr += " EmployerNo VARCHAR(20),";
            SQLStr += " PayrollNo VARCHAR(20),";
            SQLStr += " LoanSerialNumber VARCHAR(20),";
            SQLStr += " Advice DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " OldAdvice DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AdvicedDate DATE NOT NULL,";
            SQLStr += " INDEX IdxEmployerNo (EmployerNo),";
            SQLStr += " INDEX IdxPayrollNo (PayrollNo),";
            SQLStr += " INDEX IdxPayrollNoEmployerNo (EmployerNo,PayrollNo),";
            SQLStr += " INDEX IdxLoanSerialNumber (LoanSerialNumber),";
            SQLStr += " INDEX IdxAdvicedDate (AdvicedDate),";
            SQLStr += " UNIQUE (EmployerNo,PayrollNo,LoanSerialNumber),";
            SQLStr += " FOREIGN KEY (EmployerNo,PayrollNo) REFERENCES Main.MembersMasterFile (EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE CASCADE,";
            SQLStr += " FOREIGN KEY IdxLoanSerialNumber (LoanSerialNumber) REFERENCES Main.LoansInService (LoanSerialNumber) ON UPDATE CASCADE ON DELETE CASCADE)ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Each activity names a processing-fee account and a control account. Both are
            // required and both are checked in the ModuleName class.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ControlAccountsConfiguration(";
            SQLStr += " Activity VARCHAR(100),";
            SQLStr += " ProcessingFeeAmount DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " ProcessingFeeAccount VARCHAR(20) NOT NULL,";
            SQLStr += " ControlAccount VARCHAR(20) NOT NULL,";
            SQLStr += " ModuleName VARCHAR(10),";
            SQLStr += " INDEX (ModuleName,ProcessingFeeAccount),";
            SQLStr += " INDEX (ModuleName,ControlAccount),";
            SQLStr += " FOREIGN KEY (ModuleName,ProcessingFeeAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += " FOREIGN KEY (ModuleName,ControlAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // DefaultDescription is UNIQUE but nullable, so any number of rows can leave it NULL
            // while a named default appears once. BranchCode, when set, must be a Main.Branches
            // code.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.BranchesAccountDefinition(";
            SQLStr += " BranchIs VARCHAR(15),";
            SQLStr += " BranchSysCode VARCHAR(150),";
            SQLStr += " DefaultDescription VARCHAR(50) UNIQUE DEFAULT NULL,";
            SQLStr += " HighPriority ENUM('Y','N') NOT NULL DEFAULT 'N', ";
            SQLStr += " BranchCode VARCHAR(10),";
            SQLStr += " BranchAccount VARCHAR(20) NOT NULL,";
            SQLStr += " ModuleName VARCHAR(20),";
            SQLStr += " INDEX xxBranchCode (BranchCode),";
            SQLStr += " INDEX IdxHighPriority (HighPriority),";
            SQLStr += " INDEX xxBranchAccount(BranchAccount,ModuleName),";
            SQLStr += " INDEX xxBranchAccountSysCode(BranchSysCode,ModuleName),";
            SQLStr += " FOREIGN KEY (BranchCode)  REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Notices keyed by TaskCode. NoticeSetBy and NoticeSetFor must be users of the same
            // ModuleName, which defaults to 'BOSA'. RemindAfterEvery accepts Daily, Monthly,
            // Annualy or Never.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ImportantNotices (";
            SQLStr += " ModuleName VARCHAR(20) NOT NULL DEFAULT 'BOSA',";
            SQLStr += " TaskCode VARCHAR(20) NOT NULL UNIQUE,";
            SQLStr += " Narration TEXT NOT NULL,";
            SQLStr += " WarningDate DATE,";
            SQLStr += " StartDate DATE,";
            SQLStr += " EndDate DATE,";
            SQLStr += " TaskConfirmed ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " TaskIsEnabled ENUM('Y','N') NOT NULL DEFAULT 'Y',";
            SQLStr += " RemindAfterEvery ENUM('Daily','Monthly','Annualy','Never') NOT NULL DEFAULT 'Never',";
            SQLStr += " NoticeSetBy VARCHAR(30),";
            SQLStr += " NoticeSetFor VARCHAR(30),";
            SQLStr += " INDEX IdxSetby (ModuleName,NoticeSetBy),";
            SQLStr += " INDEX IdxSetfor (ModuleName,NoticeSetFor),";
            SQLStr += " FOREIGN KEY (ModuleName,NoticeSetBy) REFERENCES Main.UManUsers (ModuleName,UserName) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += " FOREIGN KEY (ModuleName,NoticeSetFor) REFERENCES Main.UManUsers (ModuleName,UserName) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            //3rd children table tier

            SQLStr = "ALTER TABLE Main.MembersMasterFile ADD CONSTRAINT FrkSalaryAccount FOREIGN KEY(SalaryAccount) REFERENCES Main.MembersAccounts(AccountNo)ON UPDATE CASCADE ON DELETE RESTRICT";
            // Adds a named salary-account constraint now that both tables exist. As with the other
            // ADD CONSTRAINT statements, a database that already has FrkSalaryAccount rejects it
            // and the loop counts it.
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Cheque print layout per bank account: top, left and width for the date, number,
            // payee and figure amount, and for two lines of the amount in words. BankAcc must be
            // an AccountsList sysCode.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ChequeDefinitions(";
            SQLStr += " BankAcc VARCHAR(150) NOT NULL,";
            SQLStr += " DateTop DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " DateLeft DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " DateWidth DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " ChqNoTop DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " ChqNoLeft DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " ChqNoWidth DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " PayeeTop DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " PayeeLeft DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " PayeeWidth DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AmtFTop DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AmtFLeft DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AmtFWidth DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AmtWTop DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AmtWLeft DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AmtWWidth DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AmtWTop2 DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AmtWLeft2 DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " AmtWWidth2 DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += " PRIMARY KEY (BankAcc),";
            SQLStr += " FOREIGN KEY FKBankAcc (BankAcc) REFERENCES Main.AccountsList (sysCode) ON UPDATE CASCADE ON DELETE RESTRICT) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // FileNo is both the primary key and a foreign key to MembersMasterFile(MemberNo), so
            // a file row can exist only for a numbered member and is deleted with that member.
            // OfficeCode must be an existing office.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.MemberFiles(";
            SQLStr += " FileNo VARCHAR(20) PRIMARY KEY NOT NULL,";
            SQLStr += " OfficeCode VARCHAR(20),";
            SQLStr += " Remarks VARCHAR(200) DEFAULT '',";
            SQLStr += " IssuedBy VARCHAR(20) DEFAULT '',";
            SQLStr += " IssuedTo VARCHAR(20) DEFAULT '',";
            SQLStr += " ReceivedBy VARCHAR(20) DEFAULT '',";
            SQLStr += " ReceivedFrom VARCHAR(20) DEFAULT '',";
            SQLStr += " FolioNumber VARCHAR(20) DEFAULT '',";
            SQLStr += " IssueDate DATE,";
            SQLStr += " ReceivedDate DATE,";
            SQLStr += " INDEX(OfficeCode), ";
            SQLStr += " FOREIGN KEY(FileNo) REFERENCES Main.MembersMasterFile(MemberNo) ON UPDATE CASCADE ON DELETE CASCADE,";
            SQLStr += " FOREIGN KEY(OfficeCode) REFERENCES Main.Offices(OfficeCode) ON UPDATE CASCADE ON DELETE RESTRICT ) ENGINE = InnoDB ";

            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // One row of Y/N commission flags per member account, removed together with the
            // account.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SpecialAccounts(";
            SQLStr += " AccountNo VARCHAR(20),";
            SQLStr += " SalaryProcessingFees ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " AdvanceProcessingFees ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " BOSALoanPostingsCommissions ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " CashWithdrawalCharges ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " ChequeClearanceCommissions ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " StandingOrderCommissions ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " FixedDepositsCommissions ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " ChequeSalesCommissions ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " ChequeBounceCommissions ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " BOSAPaymentsCommissions ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " BOSALoanClearanceFromAccountCommissions ENUM('Y','N') NOT NULL DEFAULT 'N',";
            SQLStr += " PRIMARY KEY(AccountNo),INDEX (AccountNo), ";
            SQLStr += " FOREIGN KEY (AccountNo) REFERENCES Main.MembersAccounts(AccountNo) ON DELETE CASCADE ON UPDATE CASCADE) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Format definitions with an auto-numbered PrdFormatId, referenced by PrdFormatUDF
            // below.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PrdFormats (";
            SQLStr += " PrdFormatId int(11) NOT NULL AUTO_INCREMENT, PrdFormatName varchar(100) DEFAULT NULL,";
            SQLStr += " FileExt varchar(20) DEFAULT NULL, IsUDF tinyint(1) DEFAULT '1',";
            SQLStr += " PRIMARY KEY (PrdFormatId))ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // PrdListCode is UNIQUE with a default of the literal string 'NULL', not SQL NULL, so
            // only one row can rely on that default.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PrdList (";
            SQLStr += " PrdListId int(11) NOT NULL AUTO_INCREMENT,";
            SQLStr += " PrdListCode varchar(20) NOT NULL DEFAULT 'NULL',";
            SQLStr += " PrdListType enum('I','D') NOT NULL DEFAULT 'D',";
            SQLStr += " PrdEffect char(2) DEFAULT NULL,";
            SQLStr += " SchemeCode varchar(20) DEFAULT NULL,";
            SQLStr += " Description varchar(150) NOT NULL DEFAULT 'NULL',";
            SQLStr += " AcUserCode varchar(25) DEFAULT 'NULL',";
            SQLStr += " IsCalc tinyint(1) DEFAULT '0',";
            SQLStr += " IsFixed tinyint(1) DEFAULT '0',";
            SQLStr += " CalcType enum('P','A') DEFAULT NULL,";
            SQLStr += " Amt decimal(20,4) DEFAULT '0.0000',";
            SQLStr += " MinAmt decimal(20,4) DEFAULT '0.0000',";
            SQLStr += " MaxAmt decimal(20,4) DEFAULT '0.0000',";
            SQLStr += " IsActive tinyint(1) DEFAULT '1',";
            SQLStr += " IsProtected tinyint(1) DEFAULT '0',";
            SQLStr += " PRIMARY KEY (PrdListId),";
            SQLStr += " UNIQUE KEY PrdListCode (PrdListCode),";
            SQLStr += " KEY FK_AcUserCode (AcUserCode),";
            // References AccountsList(UserCode) on its own. InnoDB accepts this because
            // AccListToBeRef10 indexes that column, even though UserCode is unique only within a
            // class.
            SQLStr += " CONSTRAINT FK_AcUserCode FOREIGN KEY (AcUserCode) REFERENCES AccountsList (UserCode) ON UPDATE CASCADE";
            SQLStr += " )ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Format fields point at PrdFormats through PrdFormatId with ON UPDATE CASCADE;
            // PrdListId has no foreign key.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PrdFormatUDF (";
            SQLStr += " PrdUDFFormatId int(11) NOT NULL AUTO_INCREMENT, PrdFormatId int(11) DEFAULT NULL,";
            SQLStr += " UBound int(11) DEFAULT NULL, PrdListId int(11) DEFAULT NULL,";
            SQLStr += " LBound int(11) DEFAULT NULL, Description int(11) DEFAULT NULL,";
            SQLStr += " PRIMARY KEY (PrdUDFFormatId), KEY PrdFormatId (PrdFormatId),";
            SQLStr += " CONSTRAINT FK_PrdFormatId FOREIGN KEY (PrdFormatId) REFERENCES PrdFormats (PrdFormatId) ON UPDATE CASCADE";
            SQLStr += " )ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // PrdListRangeId is NOT NULL with no AUTO_INCREMENT or default, so every insert must
            // supply it. Rows are indexed by PrdListId only.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PrdListRange (";
            SQLStr += " PrdListRangeId int(11) NOT NULL,";
            SQLStr += " PrdListId int(11) NOT NULL,";
            SQLStr += " LBound int(11) NOT NULL,";
            SQLStr += " UBound int(11) NOT NULL,";
            SQLStr += " Amt decimal(20,4) DEFAULT NULL,";
            SQLStr += " KEY PrdListId (PrdListId)";
            SQLStr += " )ENGINE = InnoDB ;";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Cashiers keyed by (UserName,ModuleName). AccountCode, ShortageAccount and
            // SurplusAccount are each UNIQUE, so no two cashiers can share any of these accounts.
            // TreasuryAccount must name a TreasuryAccounts row in the same module.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Cashiers (RecID int UNIQUE AUTO_INCREMENT,";
            SQLStr += "UserName VARCHAR(60) NOT NULL,GroupName VARCHAR(60),";
            SQLStr += "ModuleName VARCHAR(10) DEFAULT 'BOSA' NOT NULL,";
            SQLStr += "AccountCode VARCHAR(60) UNIQUE,";
            SQLStr += "ShortageAccount VARCHAR(60) UNIQUE,";
            SQLStr += "SurplusAccount VARCHAR(60) UNIQUE,";
            SQLStr += "ReplenishingLevel double(15,2) NOT NULL DEFAULT '0.00',MaxAmtPayable double(15,2) NOT NULL DEFAULT '0.00',";
            SQLStr += "MaxFloat double(15,2) NOT NULL DEFAULT '0.00',DocLastValue INT NOT NULL DEFAULT 0,TreasuryAccount VARCHAR(20) NOT NULL,";
            SQLStr += "INDEX idxTrs (ModuleName,TreasuryAccount),";
            SQLStr += "INDEX IdxTellersAcc (ModuleName,AccountCode),";
            SQLStr += "INDEX IdxShortAcc (ModuleName,ShortageAccount),";
            SQLStr += "INDEX IdxSurpAcc (ModuleName,SurplusAccount),";
            SQLStr += "FOREIGN KEY FrkTreasury (ModuleName,TreasuryAccount) REFERENCES Main.TreasuryAccounts (ClassCode,TreasuryAcc) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY FrkTellerAcc (ModuleName,AccountCode) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY FrkShortAcc (ModuleName,ShortageAccount) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "FOREIGN KEY FrkSurpAcc (ModuleName,ShortageAccount) REFERENCES Main.AccountsList (ClassCode,UserCode) ON UPDATE CASCADE,";
            SQLStr += "PRIMARY KEY(UserName,ModuleName)) ENGINE = InnoDB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            #endregion

                #region WebChart
                // Creates a second database for the web message tables. Its tables reference
                // Main.MembersMasterFile and Main.UManUsers, so they have to come after those.
                SQLStr = "CREATE DATABASE IF NOT EXISTS WebChart";
                tmpItems.Add(new SQLDDL { Description = "Creating Web DB", SQL = SQLStr });
            
                // Messages keyed by the string RefID, with RecID auto-numbered. Audience and
                // Status are fixed lists defaulting to ADMIN and Pending. StatusBy, when set, must
                // be a user in the message's ModuleName.
                SQLStr = "CREATE TABLE IF NOT EXISTS WebChart.WebChartMessage(RecID INT NOT NULL UNIQUE AUTO_INCREMENT,RefID VARCHAR(200) NOT NULL PRIMARY KEY,ModuleName VARCHAR(20) NOT NULL,MemberNo VARCHAR(50) NOT NULL,Comments TEXT,CommentDate DATETIME NOT NULL,Audience ENUM('ADMIN','SPECIFIC','ALL') NOT NULL DEFAULT 'ADMIN',Status ENUM('Pending','Resolved','Rejected','PostPoned') NOT NULL DEFAULT 'Pending',StatusBy VARCHAR(20),StatusDate DATETIME,INDEX(MemberNo),INDEX(StatusBy),INDEX(Status),INDEX(CommentDate),FOREIGN KEY(MemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,FOREIGN KEY(ModuleName,StatusBy) REFERENCES Main.UManUsers(ModuleName,UserName) ON DELETE RESTRICT ON UPDATE CASCADE)ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating WebCharts Table", SQL = SQLStr });

                // Each response must point at an existing message RefID and names a system user
                // through (ModuleName,UserName). RespMemberNo optionally names a member.
                SQLStr = "CREATE TABLE IF NOT EXISTS WebChart.WebChartResponse(RecID INT NOT NULL UNIQUE AUTO_INCREMENT,SubID VARCHAR(200) NOT NULL PRIMARY KEY,ModuleName VARCHAR(20) NOT NULL,RefID VARCHAR(200) NOT NULL,UserName VARCHAR(50) NOT NULL,Comments TEXT,CommentDate DATETIME NOT NULL,RespMemberNo VARCHAR(20),INDEX(RespMemberNo),INDEX(ModuleName,UserName),INDEX(CommentDate),INDEX(RefID),FOREIGN KEY(RefID) REFERENCES WebChart.WebChartMessage(RefID) ON DELETE RESTRICT ON UPDATE CASCADE,FOREIGN KEY(RespMemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,FOREIGN KEY(ModuleName,UserName) REFERENCES Main.UManUsers(ModuleName,UserName) ON DELETE RESTRICT ON UPDATE CASCADE)ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating WebCharts Response Table", SQL = SQLStr });

            // SessionID, UserName, MemberNo and ExternalUserID are each UNIQUE, so a user, member
            // or external user has at most one row at a time. Unique indexes accept many NULLs, so
            // a member's row can leave UserName NULL. Every foreign key cascades, so deleting the
            // user or member removes its row.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.LoginsTracker(RecID INT NOT NULL UNIQUE AUTO_INCREMENT,SessionID VARCHAR(240) UNIQUE NOT NULL,Comments VARCHAR(100),UserName VARCHAR(20) UNIQUE,ModuleName VARCHAR(20) NOT NULL,MemberNo VARCHAR(50) UNIQUE,ExternalUserID VARCHAR(50) UNIQUE,LoginDate DATETIME NOT NULL,ExpiryDate DATETIME NOT NULL,ClientIPAddress VARCHAR(40),LoginSource ENUM('WEB','DESKTOP','HTTPCLIENT','MOBILE','OTHER') NOT NULL,INDEX(ModuleName,UserName),INDEX(MemberNo),INDEX(ExternalUserID),FOREIGN KEY(MemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE CASCADE ON UPDATE CASCADE,FOREIGN KEY(ExternalUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE CASCADE ON UPDATE CASCADE,FOREIGN KEY(ModuleName,UserName) REFERENCES Main.UManUsers(ModuleName,UserName) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating EMail Parameters Table", SQL = SQLStr });

            // SMTP connection settings. There is no key, so single-row use is not enforced.
            // EnableSSL and UseDefaultCredentials default to 'N'.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.SMTPSettings(SMTPServer VARCHAR(50) NOT NULL,SMTPPort INT NOT NULL,UseDefaultCredentials  ENUM('Y','N') DEFAULT 'N' NOT NULL,UserName VARCHAR(50),Password VARCHAR(50),SenderEmail VARCHAR(50),EnableSSL ENUM('Y','N') NOT NULL DEFAULT 'N',DisplayName VARCHAR(50) NOT NULL";
            SQLStr += ")ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating EMail Parameters Table", SQL = SQLStr });
                #endregion

                #region Assets

            // Asset groups with depreciation settings; ChargeInterval defaults to 1 and RateType
            // to PERCENTAGE. The statement text is kept in AssetGroupsSQL so the cleanup below can
            // recreate the table after dropping it.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AssetGroups(GroupCode VARCHAR(20) NOT NULL PRIMARY KEY,GroupName VARCHAR(50) NOT NULL,";
                SQLStr += "AssetDepreciates ENUM('Y','N') NOT NULL DEFAULT 'Y',ChargedAtValue ENUM('Y','N') NOT NULL,ChargedAtCost ENUM('Y','N') NOT NULL,ChargeInterval INT(2) NOT NULL DEFAULT 1,RateType ENUM('PERCENTAGE','AMOUNT') DEFAULT 'PERCENTAGE',Rate DOUBLE(15,2) NOT NULL DEFAULT 0,";
                SQLStr += "INDEX(ChargedAtValue),INDEX(ChargedAtCost),INDEX(AssetDepreciates)";
                SQLStr += ")ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating Assets tables", SQL = SQLStr });
                // Keeps a copy of the AssetGroups DDL. SQLStr is overwritten by the next
                // statement, so the re-create has to use this variable.
                string AssetGroupsSQL = SQLStr;


                // Manufacturers, referenced by CompanyAssets.ManufacturerCode.
                SQLStr = "CREATE TABLE IF NOT EXISTS Main.AssetManufacturers(ManufacturerCode VARCHAR(20) NOT NULL PRIMARY KEY,ManufacturerName VARCHAR(50) NOT NULL,Address VARCHAR(100),PhoneNo VARCHAR(50),Email VARCHAR(50)";
                SQLStr += ")ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating Assets Manufacturers", SQL = SQLStr });

            // Asset suppliers, each optionally tied to an AccountsList account. ClassCode defaults
            // to 'BOSA', and with AccountNo NULL the composite foreign key is not checked.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.Suppliers(SupplierCode VARCHAR(10) NOT NULL PRIMARY KEY,SupplierName VARCHAR(200),Address VARCHAR(200),PhoneNo VARCHAR(100),EMail VARCHAR(50),PinNo VARCHAR(100),VATNo VARCHAR(100),Speciality VARCHAR(100),BalanceBF DOUBLE(15,2) DEFAULT 0,BFDate DATE ,Location VARCHAR(100),AccountNo VARCHAR(20),ClassCode VARCHAR(20) DEFAULT 'BOSA',INDEX(ClassCode,AccountNo),FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE)ENGINE=InnoDB ";
                tmpItems.Add(new SQLDDL { Description = "Creating suppliers", SQL = SQLStr });

            // Location names are the key. CompanyAssets.LocationName defaults to 'UNSPECIFIED
            // LOCATION' and references this column, so the seed row below must exist before an
            // asset is saved with the default.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AssetLocations(LocationName VARCHAR(50) NOT NULL PRIMARY KEY)ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Creating suppliers", SQL = SQLStr });

            SQLStr = "INSERT IGNORE INTO Main.AssetLocations(LocationName)VALUES('UNSPECIFIED LOCATION')";
            tmpItems.Add(new SQLDDL { Description = "Creating suppliers", SQL = SQLStr });


                #region Dlete old tables
                // Runs the cleanup only if the check finds both AssetAccount and
                // CreditAssetAccountOnDepreciation on the existing Main.CompanyAssets. The
                // CompanyAssets definition queued below has neither column, so once the cleanup
                // and rebuild have run, this condition is false on later calls. When the table
                // does not exist, as on a fresh install, the block is skipped.
                if (mDAL.ColumnExists("Main", "CompanyAssets", "AssetAccount") && mDAL.ColumnExists("Main", "CompanyAssets", "CreditAssetAccountOnDepreciation"))
                {
                // Queues one drop per month for each of the eleven databases BOSA000001 to
                // BOSA000011: 12 × 11 = 132 DROP TABLE IF EXISTS statements.
                for (MonthID = 1; MonthID < 13; MonthID++)
                {
                    // Uses the same two-digit padding as the audit-trail loop: MonthID 7 gives
                    // DepreciationDetails07, and MonthID 12 gives DepreciationDetails12.
                    SQLStr = "DROP TABLE IF EXISTS BOSA000001.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000002.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000003.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000004.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000005.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000006.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000007.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000008.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000009.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000010.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                    SQLStr = "DROP TABLE IF EXISTS BOSA000011.DepreciationDetails" + ((MonthID >= 10) ? MonthID.ToString() : ("0" + MonthID.ToString()));
                    tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
                }

                // After the monthly tables, one CompanyAssetsTransactions drop is queued for each
                // of the same eleven databases.
                SQLStr = "DROP TABLE IF EXISTS BOSA000001.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000002.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000003.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000004.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000005.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000006.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000007.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000008.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000009.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000010.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS BOSA000011.CompanyAssetsTransactions";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                // The mapping tables and CompanyAssets hold foreign keys into AssetGroups, so they
                // are dropped first and AssetGroups last.
                SQLStr = "DROP TABLE IF EXISTS Main.CompanyAssetsBranchAccountsMapping";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS AssetsDocuments.Documents";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS Main.CompanyAssets";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                SQLStr = "DROP TABLE IF EXISTS Main.CompanyAssetsGroupsBranchAccountsMapping";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

                // AssetGroups' earlier CREATE IF NOT EXISTS ran against the old table and changed
                // nothing. Dropping it here and re-queuing the saved DDL rebuilds it from the
                // current definition.
                SQLStr = "DROP TABLE IF EXISTS Main.AssetGroups";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
                // Recreates AssetGroups before the new CompanyAssets and mapping tables, which
                // reference it, are created further down.
                tmpItems.Add(new SQLDDL { Description = "Creating Assets tables", SQL = AssetGroupsSQL });
                }
                #endregion

            // Directors and staff keyed by MemberNo and removed with the member.
            // CompanyAssets.Personnel references this table, so it must be queued first.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.DirectorsAndStaff(MemberNo VARCHAR(20) NOT NULL,Category VARCHAR(20) NOT NULL,PRIMARY KEY(MemberNo),INDEX(Category),FOREIGN KEY(MemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Creating Company Assets", SQL = SQLStr });
            // Assets keyed by AssetCode. Every referenced table, namely AssetGroups,
            // AssetManufacturers, AssetLocations, Branches, Suppliers and DirectorsAndStaff, is
            // queued above. Personnel is NOT NULL, so every asset must be assigned to a listed
            // director or staff member.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.CompanyAssets(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,Transacted ENUM('N','Y') NOT NULL DEFAULT 'N',AssetCode VARCHAR(100) NOT NULL PRIMARY KEY,AssetName VARCHAR(200) NOT NULL,GroupCode VARCHAR(20) NOT NULL,";
                SQLStr += "Barcode VARCHAR(200),ManufacturerCode VARCHAR(50),PartNo VARCHAR(100),ModelNo VARCHAR(100),SerialNo VARCHAR(100),AssetStatus ENUM('ACTIVE','DISPOSED','OTHER') NOT NULL DEFAULT 'ACTIVE',AssetCondition ENUM('NEW','GOOD','DAMAGED','OLD','OTHER') NOT NULL DEFAULT 'GOOD',";
                SQLStr += "Notes VARCHAR(250),RegistrationNo VARCHAR(100), ";
                // BranchCode is required and LocationName falls back to the seeded 'UNSPECIFIED
                // LOCATION', so both foreign keys are met when only a branch is given.
                SQLStr += "BranchCode VARCHAR(20) NOT NULL,LocationName VARCHAR(50) NOT NULL DEFAULT 'UNSPECIFIED LOCATION',Personnel VARCHAR(200) NOT NULL,CheckInDate DATE,CheckOutDate DATE,AcquisitionDate DATE,SupplierCode VARCHAR(20),";
                SQLStr += "PONo VARCHAR(100),ContractNo VARCHAR(100),InvoiceNo VARCHAR(100),InvoiceDate DATE,BuyingPrice DOUBLE(15,2) NOT NULL DEFAULT 0,Warranty INT(2) DEFAULT 0,";
                SQLStr += "StartValueDate DATE,StartValue DOUBLE(15,2) NOT NULL DEFAULT 0,AmortizedAmount  DOUBLE(15,2) NOT NULL DEFAULT 0,TotalDepreciation DOUBLE(15,2) NOT NULL DEFAULT 0,SalvageValue DOUBLE(15,2) NOT NULL DEFAULT 0,CurrentValue DOUBLE(15,2) NOT NULL DEFAULT 0,CurrentValueDate DATE,";
                SQLStr += "CreatedBy VARCHAR(20),DateCreated DATE,LastModifiedBy VARCHAR(100),LastModifiedDate DATE,DBName VARCHAR(20) NOT NULL,";
                SQLStr += "AuditDate TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,HasTransacted ENUM('Y','N') NOT NULL DEFAULT 'N' NOT NULL,";
                SQLStr += "INDEX(BranchCode),INDEX(ManufacturerCode),INDEX(SupplierCode),INDEX(AssetStatus),INDEX(AssetCondition),INDEX(Personnel),INDEX(GroupCode),INDEX(LocationName),";
                SQLStr += "FOREIGN KEY(GroupCode) REFERENCES Main.AssetGroups(GroupCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQLStr += "FOREIGN KEY(ManufacturerCode) REFERENCES Main.AssetManufacturers(ManufacturerCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQLStr += "FOREIGN KEY xLocName(LocationName) REFERENCES Main.AssetLocations(LocationName) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQLStr += "FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQLStr += "FOREIGN KEY(SupplierCode) REFERENCES Main.Suppliers(SupplierCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                SQLStr += "FOREIGN KEY(Personnel) REFERENCES Main.DirectorsAndStaff(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE";
                SQLStr += ")ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating Company Assets", SQL = SQLStr });

            #endregion

            #region Complext Charge
            // Named preset accounts. PresetName is the key, and (ClassCode,AccountNo) must be an
            // AccountsList account.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.PresetAccounts(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,PresetName VARCHAR(100) NOT NULL PRIMARY KEY,ClassCode VARCHAR(20) NOT NULL,AccountNo VARCHAR(50) NOT NULL,";
            SQLStr += "INDEX xAccountNo(ClassCode,AccountNo),";
            SQLStr += "FOREIGN KEY xfkyAccountNo(ClassCode,AccountNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQLStr += ")ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Creating Inventory Customers Tables", SQL = SQLStr });
            #endregion

            #region Shop

            // Shop settings with a UNIQUE ShopName. SaleMethod is FIFO, LIFO or AVERAGE,
            // defaulting to AVERAGE.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ShopSettings(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,ShopName VARCHAR(20) NOT NULL UNIQUE,Address VARCHAR(200) NOT NULL,PhoneNo VARCHAR(20) NOT NULL,PINNo VARCHAR(50) NOT NULL,VATNo VARCHAR(50) NOT NULL,Location VARCHAR(20),SaleMethod ENUM('FIFO','LIFO','AVERAGE') NOT NULL DEFAULT 'AVERAGE',EMail VARCHAR(200),WebSite TEXT,Country VARCHAR(100) NOT NULL,Fax VARCHAR(50),RegNo VARCHAR(50) NOT NULL,TellerAccountsForCashTransactions ENUM('Y','N') NOT NULL DEFAULT 'N',PricesInclusiveTax ENUM('Y','N') NOT NULL DEFAULT 'Y'";
            SQLStr += ")ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Creating Inventory Tables", SQL = SQLStr });

            // Places ShopType after RegNo with default 'RETAIL'. Where the column already exists
            // the server rejects this statement and the loop counts it.
            SQLStr = "ALTER TABLE Main.ShopSettings ADD COLUMN ShopType VARCHAR(50) DEFAULT 'RETAIL' AFTER RegNo";
            tmpItems.Add(new SQLDDL { Description = "Creating Inventory Tables", SQL = SQLStr });

            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ShopInventoryGroups(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,GroupName VARCHAR(200) NOT NULL PRIMARY KEY";
                SQLStr += ")ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating Inventory Tables", SQL = SQLStr });

            // Items keyed by ItemUserCode, with a UNIQUE ItemSysCode that ShopInventoryTax
            // references. BarCode is UNIQUE but defaults to NULL, so many items can have no
            // barcode. The sales, assets and COGS accounts are all required and must exist in the
            // item's ClassCode.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ShopInventory(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,Transacted ENUM('Y','N') NOT NULL DEFAULT 'N',IsActive ENUM('Y','N') NOT NULL DEFAULT 'Y', GroupName VARCHAR(200) NOT NULL,ItemSysCode VARCHAR(50) NOT NULL UNIQUE,ItemUserCode VARCHAR(20) NOT NULL PRIMARY KEY,BarCode VARCHAR(200) UNIQUE DEFAULT NULL,ItemName TEXT NOT NULL,Description TEXT,ManufacturerPartNo VARCHAR(100),ItemType ENUM('SERVICE','INVENTORY','NON-INVENTORY','CHARGE') NOT NULL DEFAULT 'INVENTORY',AllowSellingPriceEdit ENUM('Y','N') NOT NULL DEFAULT 'Y',";
            SQLStr += "IsSubItem ENUM('Y','N') NOT NULL DEFAULT 'N',ParentCode VARCHAR(20),FIFOCost DOUBLE(15,2) NOT NULL DEFAULT 0,LIFOCost DOUBLE(15,2) NOT NULL DEFAULT 0,AverageCost DOUBLE(15,2) NOT NULL DEFAULT 0,SalesPrice DOUBLE(15,2) NOT NULL DEFAULT 0,ReOrderLevel INT NOT NULL DEFAULT 0,QuantityOnHand INT NOT NULL DEFAULT 0,TotalValue DOUBLE(15,2)  NOT NULL DEFAULT 0,MinQTY INT  NOT NULL DEFAULT 0,MaxQTY INT NOT NULL DEFAULT 0,QuantityOfChildsItemsPerSingleParentItem INT NOT NULL DEFAULT 0,";
            SQLStr += "StockingUnits VARCHAR(20),ClassCode VARCHAR(20) NOT NULL,OnSaleOrder DOUBLE(15,2) DEFAULT '0',OnPurchaseOrder DOUBLE(15,2) DEFAULT '0',SalesAccount VARCHAR(50)  NOT NULL,AssetsAccount VARCHAR(50)  NOT NULL,COGSAccount VARCHAR(50)  NOT NULL,";
            SQLStr += "INDEX xParentCode(ParentCode),";
            SQLStr += "INDEX xGroupName(GroupName),";
            SQLStr += "INDEX xSalesAccount(ClassCode,SalesAccount),";
            SQLStr += "INDEX xAssetsAccount(ClassCode,AssetsAccount),";
            SQLStr += "INDEX xCOGSAccount(ClassCode,COGSAccount),";
            // Self-reference: a sub-item's ParentCode is another item's ItemUserCode, and ON
            // DELETE CASCADE removes sub-items together with their parent.
            SQLStr += "FOREIGN KEY xfkyParentCode(ParentCode) REFERENCES Main.ShopInventory(ItemUserCode) ON UPDATE CASCADE ON DELETE CASCADE,";
            SQLStr += "FOREIGN KEY xfkyGroupName(GroupName) REFERENCES Main.ShopInventoryGroups(GroupName) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY xfkySalesAccount(ClassCode,SalesAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY xfkyAssestAccount(ClassCode,AssetsAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            SQLStr += "FOREIGN KEY xfkyCOGSAccount(ClassCode,COGSAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT ";
            SQLStr += ")ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Creating Inventory Tables", SQL = SQLStr });



            // Adds Location only when the check finds it missing. The check runs before any queued
            // statement, so on a fresh install it finds no table, queues the ALTER, and the ALTER
            // then runs after the CREATE queued just above.
            if ( !mDAL.ColumnExists("Main", "ShopInventory", "Location") )
            {
                SQLStr = "ALTER TABLE Main.ShopInventory ADD COLUMN Location VARCHAR(100)";
                tmpItems.Add(new SQLDDL { Description = "Creating Inventory Tables", SQL = SQLStr });
            }


            // Tax codes per item, one row per (ItemSysCode,TaxCode). Deleting the item removes its
            // tax rows, while a tax code in use cannot be deleted.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ShopInventoryTax(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,ItemSysCode VARCHAR(50) NOT NULL,TaxCode VARCHAR(20),";
            SQLStr += "INDEX(ItemSysCode),INDEX(TaxCode),PRIMARY KEY(ItemSysCode,TaxCode),";
            SQLStr += "FOREIGN KEY(ItemSysCode) REFERENCES Main.ShopInventory(ItemSysCode) ON UPDATE CASCADE ON DELETE CASCADE,";
            SQLStr += "FOREIGN KEY xfkyTaxCode(TaxCode) REFERENCES Main.TaxParam(TaxCode) ON UPDATE CASCADE ON DELETE RESTRICT";
            SQLStr += ")ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Creating Inventory Tax Tables", SQL = SQLStr });

            // Customers keyed by CustomerCode; IDNo and ForeignIDNo are UNIQUE but nullable.
            // ForeignIDNo, when set, must equal a member's IDNumber, and (ClassCode,AccountNo)
            // must be an AccountsList account.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ShopCustomers(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,CustomerCode VARCHAR(20) NOT NULL PRIMARY KEY,CustomerName TEXT NOT NULL,Address VARCHAR(20),PhoneNo VARCHAR(20),FaxNo VARCHAR(20),RegNo VARCHAR(20),IDNo VARCHAR(50) UNIQUE,ForeignIDNo VARCHAR(50) UNIQUE,PINNo VARCHAR(20),VATNo  VARCHAR(20),ClassCode VARCHAR(20) DEFAULT NULL,AccountNo VARCHAR(50) DEFAULT NULL,AltContact VARCHAR(200),EMail VARCHAR(200),ShippingAddress VARCHAR(200),OpeningBalance DOUBLE(15,2) NOT NULL DEFAULT 0,BalDate DATE,Notes TEXT,";
                SQLStr += "INDEX xAccountNo(ClassCode,AccountNo),";
                SQLStr += "INDEX xForeignIDNo(ForeignIDNo),";
                SQLStr += "FOREIGN KEY xfkyForeignIDNo(ForeignIDNo) REFERENCES Main.MembersMasterFile(IDNumber) ON UPDATE CASCADE ON DELETE RESTRICT,";
                SQLStr += "FOREIGN KEY (ClassCode,AccountNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT";
                SQLStr += ")ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating Inventory Customers Tables", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.ShopCustomers ADD COLUMN RepaymentAmount DOUBLE(15,2) NOT NULL DEFAULT 0";
            tmpItems.Add(new SQLDDL { Description = "Creating Inventory Customers Tables", SQL = SQLStr });

            // Shop suppliers must always have an account: ClassCode and AccountNo are NOT NULL
            // here, unlike in ShopCustomers.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ShopSuppliers(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,SupplierCode VARCHAR(20) NOT NULL PRIMARY KEY,SupplierName TEXT NOT NULL,Address VARCHAR(20),PhoneNo VARCHAR(20),FaxNo VARCHAR(20),RegNo VARCHAR(20),IDNo VARCHAR(20) UNIQUE,PINNo VARCHAR(20),VATNo  VARCHAR(20),ClassCode VARCHAR(20) NOT NULL,AccountNo VARCHAR(50) NOT NULL,AltContact VARCHAR(200),EMail VARCHAR(200),ShippingAddress VARCHAR(200),OpeningBalance DOUBLE(15,2) NOT NULL DEFAULT 0,BalDate DATE,Notes TEXT,";
                SQLStr += "INDEX xAccountNo(ClassCode,AccountNo),";
                SQLStr += "FOREIGN KEY (ClassCode,AccountNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT";
                SQLStr += ")ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating Inventory Tables", SQL = SQLStr });

            // Invoices belong to a supplier, a customer, or neither, since both codes are nullable
            // foreign keys. LastPaidDate is NOT NULL with DEFAULT 0, a zero date that depends on
            // the non-strict session mode. TransDBName is required.
            SQLStr = " CREATE TABLE IF NOT EXISTS Main.ShopInvoices(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,SupplierCode VARCHAR(20),CustomerCode VARCHAR(20),RefDate DATE,TransDate DATE,PostDate DATE,StartDate DATE,InvoiceNo VARCHAR(50) UNIQUE,DocNo VARCHAR(50),ReferenceNo VARCHAR(50),SysTransNo VARCHAR(50),Description VARCHAR(200),Amount DOUBLE(15,2) NOT NULL DEFAULT 0,Balance DOUBLE(15,2) NOT NULL DEFAULT 0,TransDBName VARCHAR(20) NOT NULL,TransPeriodCode VARCHAR(20),LastPaidAmount DOUBLE(15,2) NOT NULL DEFAULT 0,LastPaidDate DATE NOT NULL DEFAULT 0,RepaymentAmount  DOUBLE(15,2) NOT NULL DEFAULT 0,PaymentTerms VARCHAR(200),";
                SQLStr += "INDEX(SysTransNo),INDEX(SupplierCode),INDEX(CustomerCode),";
                SQLStr += "FOREIGN KEY(SupplierCode) REFERENCES Main.ShopSuppliers(SupplierCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
                SQLStr += "FOREIGN KEY(CustomerCode) REFERENCES Main.ShopCustomers(CustomerCode) ON UPDATE CASCADE ON DELETE RESTRICT";
                SQLStr += ")ENGINE=INNODB";
                tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Adds a plain index and, if absent, a unique key on InvoiceNo. The UNIQUE column in
            // the CREATE already gives new tables a key named InvoiceNo, so the IF NOT EXISTS form
            // then does nothing.
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.ShopInvoices ADD INDEX xInvNo(InvoiceNo)" });
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = "ALTER TABLE Main.ShopInvoices ADD UNIQUE KEY IF NOT EXISTS InvoiceNo(InvoiceNo)" });

            // BranchCode, its index and its foreign key to Branches are three separate statements
            // in this order, because the constraint needs the column to exist first.
            SQLStr = "ALTER TABLE Main.ShopInvoices ADD COLUMN BranchCode VARCHAR(20)";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.ShopInvoices ADD INDEX idxBrC(BranchCode)";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.ShopInvoices ADD CONSTRAINT xBrC FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON DELETE RESTRICT ON UPDATE CASCADE";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Shop parameters by unique ParamName. Deleting the linked account sets ClassCode and
            // AccountNo to NULL instead of blocking the delete.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.ShopParams(RefID INT NOT NULL UNIQUE AUTO_INCREMENT, ParamName VARCHAR(100) NOT NULL UNIQUE,ParamValue  VARCHAR(200),ClassCode VARCHAR(20),AccountNo VARCHAR(20),INDEX(ParamName),INDEX(ClassCode,AccountNo),FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE SET NULL)ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });


            // Asset and depreciation accounts per group and branch, keyed by
            // (GroupCode,BranchCode), each required to exist in ClassCode. It is queued after the
            // rebuilt AssetGroups and after Branches.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.CompanyAssetsGroupsBranchAccountsMapping(GroupCode VARCHAR(20) NOT NULL,BranchCode VARCHAR(20) NOT NULL,ClassCode VARCHAR(20),AssetAccount VARCHAR(20),DepreciationCrAcc VARCHAR(20),DepreciationDrAcc VARCHAR(20),INDEX(GroupCode),INDEX(BranchCode),INDEX(ClassCode,AssetAccount),INDEX(ClassCode,DepreciationDrAcc),INDEX(ClassCode,DepreciationCrAcc),INDEX(AssetAccount),PRIMARY KEY(GroupCode,BranchCode),FOREIGN KEY(GroupCode) REFERENCES Main.AssetGroups(GroupCode) ON UPDATE CASCADE ON DELETE RESTRICT,FOREIGN KEY(ClassCode,AssetAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,FOREIGN KEY(ClassCode,DepreciationDrAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,FOREIGN KEY(ClassCode,DepreciationCrAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,FOREIGN KEY(BranchCode) REFERENCES Main.Branches(BranchCode) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE=INNODB ";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            #endregion

            #region Web Login OTP

            // At most one OTP row per member, since (EmployerCode,PayrollNo) is the key.
            // ValidityTimeSecs defaults to 300, five minutes from IssueTime. The password and salt
            // are stored separately, and the row is removed with the member.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.WebLoginOTP(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,EmployerCode VARCHAR(10) NOT NULL,PayrollNo VARCHAR(20) NOT NULL,IssueTime TIMESTAMP DEFAULT CURRENT_TIMESTAMP,ValidityTimeSecs INT DEFAULT 300,OTPPassword VARCHAR(200) NOT NULL,OTPSalt VARCHAR(200) NOT NULL,PhoneNo VARCHAR(100),EMailAddress VARCHAR(100),";
            SQLStr += " PRIMARY KEY(EmployerCode,PayrollNo),";
            SQLStr += " FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE CASCADE ON UPDATE CASCADE";
            SQLStr += " ) ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });

            // Redefines EMailAddress as nullable with a NULL default. When the column already has
            // that definition the statement changes nothing, so it can be repeated without error.
            SQLStr = "ALTER TABLE Main.WebLoginOTP CHANGE COLUMN EMailAddress EMailAddress VARCHAR(100) DEFAULT NULL";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            #endregion

            #region UMan

            // Extra privileges, one row per (UserName,Privilege). UserName is not tied to
            // UManUsers by a foreign key.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.AdditionalPrivileges(UserName VARCHAR(20) NOT NULL,Privilege VARCHAR(200) NOT NULL,PRIMARY KEY(UserName,Privilege))ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Creating System Tables", SQL = SQLStr });
            #endregion

            #region Loan Types - Instant Loan Methods
            // Loan-type columns are added by plain ALTERs with no IF NOT EXISTS. Each succeeds
            // once; on later calls the server rejects it and the loop counts it.
            SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN AutoOffsetOtherLoans ENUM('Y','N') DEFAULT 'N' ";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN IsStaffAllowed ENUM('Y','N') DEFAULT 'Y'";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN IsStaffOnly ENUM('Y','N') DEFAULT 'N' ";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN CheckAverageSalary ENUM('Y','N') DEFAULT 'Y' ";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN CheckMinimumSalary ENUM('Y','N') DEFAULT 'N' ";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN MonthsToCheckSalary INT UNSIGNED DEFAULT 1";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN AllowOnlineApplication ENUM('Y','N') NOT NULL DEFAULT 'Y'";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            #endregion

            #region Company Members
            // Officials of corporate members: each row belongs to a member identity and is removed
            // with it. The unique keys stop the same ID number, or the same PIN, appearing twice
            // for one member. Deleting a designation also deletes its rows here.
            SQLStr = "CREATE TABLE IF NOT EXISTS Main.CompanyMembers(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,EmployerCode VARCHAR(20) NOT NULL,PayrollNo VARCHAR(20) NOT NULL,PinNo VARCHAR(20),VatNo VARCHAR(20),PhoneNo VARCHAR(20),EMail VARCHAR(100),Address VARCHAR(200),MemberName VARCHAR(200) NOT NULL,IDNumber VARCHAR(20) NOT NULL,DesignationCode VARCHAR(20),IsSignatory ENUM('Y','N') NOT NULL DEFAULT 'Y',DOB DATE,CanReceiveMessages ENUM('Y','N') NOT NULL DEFAULT 'Y',UNIQUE KEY(EmployerCode,PayrollNo,IDNumber),UNIQUE KEY(EmployerCode,PayrollNo,PinNo),INDEX(EmployerCode,PayrollNo),INDEX(IDNumber),INDEX(PinNo),INDEX(MemberName),FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE CASCADE ON UPDATE CASCADE,FOREIGN KEY(DesignationCode) REFERENCES Main.Designation(DesgCode) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            // Fills in missing signatory phone numbers from matching company members. Example: a
            // signatory with ID_No '123' and a NULL PhoneNo takes the PhoneNo of the
            // CompanyMembers row whose IDNumber is '123'. Signatories that already have a number
            // are left alone.
            SQLStr = "update Main.MembersAccountsSignatories A,Main.CompanyMembers B SET A.PhoneNo=B.PhoneNo WHERE A.ID_No=B.IDNumber AND A.PhoneNo IS NULL";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            // Drops the key MySQL auto-named EmployerCode_2. Unnamed keys take their first
            // column's name, with _2 for the second such key, which on a table created by the
            // statement above is the unique key on (EmployerCode,PayrollNo,PinNo). Once it is
            // gone, later runs fail on this statement and are counted.
            SQLStr = "alter table Main.CompanyMembers DROP KEY `EmployerCode_2`";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });

            // CanReceiveMessages is already in the CREATE above. This ALTER adds it to tables
            // created before the column existed and is rejected where it is present.
            SQLStr = "ALTER TABLE Main.CompanyMembers ADD COLUMN CanReceiveMessages ENUM('Y','N') NOT NULL DEFAULT 'Y'";
            tmpItems.Add(new SQLDDL { Description = "Updating table CompanyMembers", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.CompanyMembers ADD INDEX idxCanReceiveMessages(CanReceiveMessages)";
            tmpItems.Add(new SQLDDL { Description = "Updating table CompanyMembers", SQL = SQLStr });
            #endregion
            #region New loan

            SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN AllowOnlineApplication ENUM('Y','N') NOT NULL DEFAULT 'Y'";
                tmpItems.Add(new SQLDDL { Description = "Updating Loan Types Table", SQL = SQLStr });
            #endregion


            // Adds LastDefaultedNotificationDate to loans as a nullable DATE.
            SQLStr = "ALTER TABLE Main.LoansInService ADD COLUMN LastDefaultedNotificationDate DATE";
                tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });


                // Targets the mbanking database, which this method does not create. Where that
                // database or MBankingSettings is absent, the statement fails and the loop counts
                // it. Adding a UNIQUE AUTO_INCREMENT column numbers the existing rows.
                tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = "ALTER TABLE mbanking.`MBankingSettings` ADD COLUMN RowID INT(5) NOT NULL UNIQUE AUTO_INCREMENT" });


            #region Integrated API

				// Bank API clients keyed by BankName. ClientID, ClientPassword, DepositsAccount
				// and WithdrawalAccount are each UNIQUE, so no two clients share credentials or
				// either account, and both accounts must exist in ClassCode. Deposits default to
				// enabled, withdrawals to disabled, and every amount limit defaults to 0.
				SQLStr = "CREATE TABLE IF NOT EXISTS Main.BankApiClients(" +
				 "BankName VARCHAR(20) NOT NULL PRIMARY KEY," +
				 "ClientID VARCHAR(50) NOT NULL UNIQUE," +
				 "ClientPassword VARCHAR(255) NOT NULL UNIQUE," +
				 "ClientStatus ENUM('ACTIVE','DISABLED') NOT NULL DEFAULT 'ACTIVE'," +
				 "DisableReason TEXT," +
				 "DisableDate DATE," +
				 "BadPasswordCount INT NOT NULL DEFAULT 0," +
				 "DisableUser VARCHAR(20)," +
				 "LastLogin DATETIME," +
				 "ClassCode VARCHAR(20) NOT NULL," +
				 "DepositsAccount VARCHAR(25) NOT NULL UNIQUE," +
				 "WithdrawalAccount VARCHAR(25) NOT NULL UNIQUE," +
				 "MaxDepositAmount DECIMAL(15,2) NOT NULL DEFAULT 0," +
				 "MaxDepositAmountPerDay DECIMAL(15,2) NOT NULL DEFAULT 0," +
				 "MaxWithdrawalAmountPerDay DECIMAL(15,2) NOT NULL DEFAULT 0," +
				 "MaxDepositAmountPerSession DECIMAL(15,2) NOT NULL DEFAULT 0," +
				 "MaxWithdrawalAmountPerSession DECIMAL(15,2) NOT NULL DEFAULT 0," +
				 "AllowDeposits ENUM('Y','N') NOT NULL DEFAULT 'Y'," +
				 "AllowWithdrawals ENUM('Y','N') NOT NULL DEFAULT 'N'," +
				 " INDEX(ClassCode,DepositsAccount)," +
				 "INDEX(ClassCode,WithdrawalAccount)," +
				 " FOREIGN KEY(ClassCode,DepositsAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT," +
				 " FOREIGN KEY(ClassCode,WithdrawalAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE=INNODB;" +
				 "";
				
				tmpItems.Add(new SQLDDL() { Description = "Creating Database", SQL = SQLStr });


				// Adds BankSaccoCode as a nullable column; where it already exists the server
				// rejects the statement and the loop counts it.
				SQLStr = "ALTER TABLE Main.BankApiClients ADD COLUMN BankSaccoCode VARCHAR(20)";
				
				tmpItems.Add(new SQLDDL() { Description = "Creating Database", SQL = SQLStr });

				
            #endregion
			
			///Loan Types
			
			SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN AllowPhoneRequests ENUM('N', 'Y') NOT NULL DEFAULT 'N';";
            // Adds AllowPhoneRequests with default 'N' for existing loan types.
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN ConsiderCredits ENUM('N', 'Y') NOT NULL DEFAULT 'N';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
            
            SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN CreditsNoOfMonths INT NOT NULL DEFAULT 0;";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
            
            SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN CreditsPercAfterDeductions DOUBLE(15, 2) NOT NULL DEFAULT 0;";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
            
            // AFTER CreditsNoOfMonths needs that column to exist, so this statement must stay
            // after the ALTER that adds it.
            SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN MinNoOfCredits INT NOT NULL DEFAULT 1 AFTER CreditsNoOfMonths;";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN IsUSSD ENUM('Y','N') DEFAULT 'N';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN MaxUSSDAmount DOUBLE DEFAULT 0;";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN MinUSSDAmount DOUBLE DEFAULT 0;";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });

            SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN AutoOffsetOtherLoans ENUM('Y','N') DEFAULT 'N';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN IsStaffAllowed ENUM('Y','N') DEFAULT 'Y';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN IsStaffOnly ENUM('Y','N') DEFAULT 'N';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN CheckAverageSalary ENUM('Y','N') DEFAULT 'Y';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN CheckMinimumSalary ENUM('Y','N') DEFAULT 'N';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN MonthsToCheckSalary INT UNSIGNED DEFAULT 1;";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			
			SQLStr = "ALTER TABLE Main.`LoanTypes` ADD COLUMN AllowOnlineApplication ENUM('Y','N') NOT NULL DEFAULT 'Y';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			#region _152
			SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN LimitLoanToPercentageOfScheme DOUBLE(15, 2) NOT NULL DEFAULT 0;";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });


            SQLStr = "ALTER TABLE Main.LoanTypes ADD SendSMSReminderWhenDue ENUM('Y','N') DEFAULT 'N';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });

			
            // RepaymentIntervalType is limited to WEEK, DAY, MONTH, YEAR or QUARTERLY and defaults
            // to MONTH for existing loan types.
            SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN RepaymentIntervalType ENUM('WEEK', 'DAY', 'MONTH', 'YEAR', 'QUARTERLY') DEFAULT 'MONTH';";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN MaxAmountIssuedWithoutGuarantors DOUBLE(15, 2) NOT NULL DEFAULT 0;";
			tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			#endregion
			
			
			///Saving Schemes
			SQLStr = "ALTER TABLE Main.SavingSchemes ADD COLUMN AllowMobileContribution ENUM('Y', 'N') DEFAULT 'Y';";
            // Adds AllowMobileContribution to saving schemes, defaulting to 'Y' for existing
            // schemes.
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			// staff only
			SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN IsStaffOnly ENUM('Y', 'N') DEFAULT 'N';";
			tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			// online application
			SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN AllowOnlineApplication ENUM('Y', 'N') DEFAULT 'N';";
			tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			
			#region Loans in Service
			
			SQLStr = "ALTER TABLE Main.LoansInService ADD COLUMN LastDefaultedNotificationDate DATE;";
			tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
            
            
            // AFTER LoanBalance places InterestBalance next to the balance column. It is DECIMAL
            // rather than DOUBLE, so values are stored exactly, and existing loans start at 0.00.
            SQLStr = "ALTER TABLE Main.LoansInService ADD COLUMN InterestBalance DECIMAL(15,2) NOT NULL DEFAULT 0.00 AFTER LoanBalance";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
			#endregion
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
            
            // Both CHANGE COLUMN statements restate the definitions from the OtherParams CREATE.
            // They bring older tables into line and change nothing on newer ones.
            SQLStr = "ALTER TABLE Main.OtherParams CHANGE COLUMN ParamDescr ParamDescr VARCHAR(200) DEFAULT ''";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.OtherParams CHANGE COLUMN StrValue StrValue TEXT";
            tmpItems.Add(new SQLDDL { Description = "Creating Database", SQL = SQLStr });


            #region Columns that the data classes read and write
            // ADD COLUMN IF NOT EXISTS makes these statements repeatable on MariaDB. Id is UNIQUE
            // because an AUTO_INCREMENT column must be indexed, and adding it numbers the existing
            // accounts.
            SQLStr = "ALTER TABLE Main.AccountsList ADD COLUMN IF NOT EXISTS ActivityName VARCHAR(100),ADD COLUMN IF NOT EXISTS Id INT NOT NULL UNIQUE AUTO_INCREMENT";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.DirectorsAndStaff ADD COLUMN IF NOT EXISTS Position VARCHAR(100)";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.LoanPostDeductions ADD COLUMN IF NOT EXISTS DebitScheme ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS DebitSchemeCode VARCHAR(20),ADD COLUMN IF NOT EXISTS MaxAmt DOUBLE(15,2) NOT NULL DEFAULT 0";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            // Adds the LoanTypes flags, all defaulting to 'N', plus RecAutoAfterDefaultMonths at
            // 0. Each clause is skipped where its column already exists rather than failing the
            // statement.
            SQLStr = "ALTER TABLE Main.LoanTypes ADD COLUMN IF NOT EXISTS IsAmortized ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS IsMobileLoan ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS DebitLoanWithTotalInterestOnPosting ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS RecDividends ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS IsRefinanceLoan ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS AllowTopUp ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS RecAutoAfterDefaultMonths INT NOT NULL DEFAULT 0";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            // LoansInService gains its own ClassCode (default 'BOSA'), BranchCode and
            // auto-recovery fields. RepaymentDay defaults to 1, and NetPosted uses exact DECIMAL.
            SQLStr = "ALTER TABLE Main.LoansInService ADD COLUMN IF NOT EXISTS LnRecheduled ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS LastAutoRecoveryDate DATE,ADD COLUMN IF NOT EXISTS AutoRecoveryIntervalDays INT NOT NULL DEFAULT 0,ADD COLUMN IF NOT EXISTS RecDividends ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS TSCAccountNo VARCHAR(25),ADD COLUMN IF NOT EXISTS CrAccount VARCHAR(25),ADD COLUMN IF NOT EXISTS ClassCode VARCHAR(20) DEFAULT 'BOSA',ADD COLUMN IF NOT EXISTS SalaryEligibility DOUBLE(15,2) NOT NULL DEFAULT 0,ADD COLUMN IF NOT EXISTS IsAmortized ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS ChargeAllInterestOnPost ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS RepaymentDay INT NOT NULL DEFAULT 1,ADD COLUMN IF NOT EXISTS SubSector2Code VARCHAR(10),ADD COLUMN IF NOT EXISTS BranchCode VARCHAR(20),ADD COLUMN IF NOT EXISTS NetPosted DECIMAL(15,2) NOT NULL DEFAULT 0";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.LoansAdvise ADD COLUMN IF NOT EXISTS Months INT NOT NULL DEFAULT 0,ADD COLUMN IF NOT EXISTS LoanBalanceOnAdvise DOUBLE(15,2) NOT NULL DEFAULT 0,ADD COLUMN IF NOT EXISTS AdviseType VARCHAR(20)";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.MembersAccountsSignatories ADD COLUMN IF NOT EXISTS SignType VARCHAR(50)";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.NextOfKins ADD COLUMN IF NOT EXISTS Ratio DOUBLE(15,2) NOT NULL DEFAULT 0,ADD COLUMN IF NOT EXISTS Address VARCHAR(255)";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            // Adds member contact, web, company and tax-exemption columns in one statement; each
            // clause is skipped on its own when its column exists.
            SQLStr = "ALTER TABLE Main.MembersMasterFile ADD COLUMN IF NOT EXISTS AndroPass VARCHAR(255),ADD COLUMN IF NOT EXISTS LandLine VARCHAR(20),ADD COLUMN IF NOT EXISTS LandLine1 VARCHAR(20),ADD COLUMN IF NOT EXISTS LandLine2 VARCHAR(20),ADD COLUMN IF NOT EXISTS Email2 VARCHAR(100),ADD COLUMN IF NOT EXISTS StatementPrintCount INT NOT NULL DEFAULT 0,ADD COLUMN IF NOT EXISTS RecruitedBy VARCHAR(50),ADD COLUMN IF NOT EXISTS IntroducedBy VARCHAR(50),ADD COLUMN IF NOT EXISTS WebPassword VARCHAR(255),ADD COLUMN IF NOT EXISTS EntityType VARCHAR(50),ADD COLUMN IF NOT EXISTS PinNo VARCHAR(20),ADD COLUMN IF NOT EXISTS RegNo VARCHAR(50),ADD COLUMN IF NOT EXISTS VatNo VARCHAR(20),ADD COLUMN IF NOT EXISTS CompanyRegDate DATE,ADD COLUMN IF NOT EXISTS CompanyName VARCHAR(200),ADD COLUMN IF NOT EXISTS CompanyType VARCHAR(100),ADD COLUMN IF NOT EXISTS BusinessDescription VARCHAR(255),ADD COLUMN IF NOT EXISTS TaxExempt ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS TaxExemptStartDate DATE,ADD COLUMN IF NOT EXISTS TaxExemptMonths INT NOT NULL DEFAULT 0,ADD COLUMN IF NOT EXISTS TaxExemptEndDate DATE,ADD COLUMN IF NOT EXISTS TaxExemptCertNo VARCHAR(50),ADD COLUMN IF NOT EXISTS TaxExemptReason VARCHAR(255)";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.MembersAccounts ADD COLUMN IF NOT EXISTS IsSigned ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS StatementPrintCount INT NOT NULL DEFAULT 0,ADD COLUMN IF NOT EXISTS CreatedBy VARCHAR(50),ADD COLUMN IF NOT EXISTS ActivatedBy VARCHAR(50),ADD COLUMN IF NOT EXISTS ActivatedDate DATE,ADD COLUMN IF NOT EXISTS BranchCode VARCHAR(10)";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.SavingSchemes ADD COLUMN IF NOT EXISTS IsMFI ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS IsEquity ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS IsVoluntaryDairySavings ENUM('Y','N') DEFAULT 'N'";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.Cashiers ADD COLUMN IF NOT EXISTS IsActive ENUM('Y','N') DEFAULT 'Y',ADD COLUMN IF NOT EXISTS MpesaAccount VARCHAR(25)";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.TreasuryAccounts ADD COLUMN IF NOT EXISTS BranchCode VARCHAR(20)";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            // Account-type mobile flags: IsVisibleOnMobile defaults to 'Y', while
            // CanWithdrawOnMobile and CanDepositOnMobile default to 'N'.
            SQLStr = "ALTER TABLE Main.TypesOfMemberAccounts ADD COLUMN IF NOT EXISTS AccTypeClosed ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS IsVisibleOnMobile ENUM('Y','N') DEFAULT 'Y',ADD COLUMN IF NOT EXISTS CanWithdrawOnMobile ENUM('Y','N') DEFAULT 'N',ADD COLUMN IF NOT EXISTS CanDepositOnMobile ENUM('Y','N') DEFAULT 'N'";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            SQLStr = "ALTER TABLE Main.UManUsers ADD COLUMN IF NOT EXISTS LastPasswordChange DATE,ADD COLUMN IF NOT EXISTS PhoneNo VARCHAR(20),ADD COLUMN IF NOT EXISTS Address VARCHAR(255),ADD COLUMN IF NOT EXISTS MemberNo VARCHAR(20),ADD COLUMN IF NOT EXISTS IDNumber VARCHAR(20)";
            tmpItems.Add(new SQLDDL { Description = "Updating Tables", SQL = SQLStr });
            #endregion

                // Counts failed statements for the closing summary. If every statement succeeds it
                // stays 0 and the summary reads "Finished Creating tables with 0 error(s)".
                int ErrorsCount = 0;

                // Executes the queue strictly in insertion order. A failure is caught per
                // statement, so later statements still run even when one they depend on has
                // failed.
                foreach (SQLDDL SQL in tmpItems)
                {
                    try
                    {
                        // Set again before every statement. The flag is cleared only after the
                        // whole queue has run.
                        mDAL.DisableSanityCheck = true;

                    // Runs only when a progress reporter is attached, and shows the full statement
                    // text before it executes.
                    if(progressReporter != null) progressReporter.ShowProgressMessage("Executing: " + SQL.SQL);
                    // Raises the creation event with the item's Description label, not its SQL, so
                    // many statements share labels such as "Creating System Tables".
                    this.OnCreateTable(new CreatingTableEventArg(SQL.Description));
                    // Any exception thrown while executing the statement is handled by the catch
                    // block below, which counts it.
                    mDAL.ExecuteQuery(SQL.SQL);
                    }
                    catch (Exception ex)
                    {
                        // Each failure is reported twice, first the exception message and then the
                        // statement text, both through the error event and, when attached, the
                        // progress reporter.
                        ErrorsCount++;
                        string SQLError = "ERROR " + ex.Message.ToString();
                        this.OnCreateTableError(new CreatingTableErrorEventArg(SQLError));
                        if(progressReporter != null) progressReporter.ShowProgressMessage(SQLError);

                        // Reporting the statement text alongside the message shows exactly which
                        // queued item failed.
                        SQLError = "DDL: " + SQL.SQL;
                        this.OnCreateTableError(new CreatingTableErrorEventArg(SQLError));
                        if(progressReporter != null) progressReporter.ShowProgressMessage(SQLError);
                    }
                }

                // The summary goes through the error event even when nothing failed, so listeners
                // receive it on every run.
                this.OnCreateTableError(new CreatingTableErrorEventArg("Finished Creating tables with " + ErrorsCount.ToString() + " error(s)"));
                if(progressReporter != null) progressReporter.ShowProgressMessage("Finished Creating tables with " + ErrorsCount.ToString() + " error(s)");

            // Cleared once every queued statement has been attempted.
            mDAL.DisableSanityCheck = false;


        }



        }
}
