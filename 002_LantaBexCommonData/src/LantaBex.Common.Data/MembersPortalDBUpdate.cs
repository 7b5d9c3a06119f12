/*
 * Brings a MySQL database up to the schema the members portal needs by building an ordered list of
 * DDL and data statements and then running them one at a time. The shared Main schema gets
 * signature, picture, excise duty and portal login tables, plus new LoanTypes and LoansInService
 * columns. Each financial year's schema gets activity log, cash transfer and monthly statement
 * changes. StartDBUpdateMinRequiredForPortal builds the whole list before any statement runs, then
 * hands each one to ExecuteQuery and reports progress through the optional ShowProgress callback.
 * ExecuteQuery discards every exception, so failing statements, such as adding a column that
 * already exists, are skipped, and the run can be repeated on an already-updated database. Order
 * matters because later statements depend on tables and columns that earlier ones create.
 */
using System;
using System.Collections.Generic;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Holds no fields, so each call to StartDBUpdateMinRequiredForPortal is independent and all
    /// the state it needs arrives through its parameters.
    /// </summary>
    public class MembersPortalDBUpdate
    {
        /// <summary>
        /// Progress callback invoked once per statement just before that statement runs, with the
        /// SQL text, the zero-based index and the total count. For example, with 3 statements it is
        /// called with (…,0,3), (…,1,3) and (…,2,3), so current never reaches max.
        /// </summary>
        public delegate void ShowProgress(string theMessage, int current, int max);

        /// <summary>
        /// This method is called during version updates to add in new tables with the Members Portal. Lib
        /// </summary>
        public void StartDBUpdateMinRequiredForPortal(DAL mDAL,List<FinancialYear> financialYears, ShowProgress showProgress)
        {
            // Scratch buffer that is reassigned for each statement before being copied into a new
            // SQLDDL entry, so its value never leaks from one entry into the next.
            String strSQL = "";

            // Every statement is collected here first and only executed in the final loop. Nothing
            // touches the database until the list for all financial years is built. The list order
            // is the execution order. With the statements below, the list holds 25 entries for
            // Main plus 82 per financial year: 9 activity log, 49 cash transfer and 24 monthly
            // statement entries. An empty year list therefore gives 25 statements, and two years
            // give 189.
            List<SQLDDL> lstDDLs = new List<SQLDDL>();

            // These four statements are different spellings of the same session setting, so that
            // whichever syntax the server accepts takes effect. The spellings it rejects raise
            // errors that ExecuteQuery swallows.
            lstDDLs.Add(new SQLDDL { Description = "Configuring SQL Modes", SQL = "SET old_alter_table='ON';" });
            lstDDLs.Add(new SQLDDL { Description = "Configuring SQL Modes", SQL = "SET @@old_alter_table = 'ON';" });
            lstDDLs.Add(new SQLDDL { Description = "Configuring SQL Modes", SQL = "SET SESSION  @@old_alter_table='ON';" });
            lstDDLs.Add(new SQLDDL { Description = "Configuring SQL Modes", SQL = "SET LOCAL  @@old_alter_table='ON';" });

            // The flag is raised here and raised again just before the execution loop, then
            // cleared after the loop. No statement runs between the two assignments, because the
            // code in between only builds strings.
            mDAL.DisableSanityCheck = true;
            // Must be created before the INSERT into SignatureFile further down, which seeds one
            // row per member. The foreign key uses ON DELETE RESTRICT, so a member who has a
            // SignatureFile row cannot be deleted from MembersMasterFile, while an EmployerCode or
            // PayrollNo change cascades into this table.
            strSQL = "CREATE TABLE IF NOT EXISTS Main.SignatureFile(";
            strSQL += "EmployerCode VARCHAR(20) NOT NULL,";
            strSQL += "PayrollNo VARCHAR(20) NOT NULL,";
            strSQL += "Membersignature MEDIUMBLOB,";
            strSQL += "PictureExt VARCHAR(8) NOT NULL DEFAULT '',";
            strSQL += "INDEX IdxMember (EmployerCode,PayrollNo),";
            strSQL += "PRIMARY KEY (EmployerCode,PayrollNo),";
            strSQL += "FOREIGN KEY REFKEY (EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE RESTRICT)  ENGINE = InnoDB ";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = strSQL
            });

            // Must exist before the seeding INSERT below. Unlike SignatureFile, its foreign key
            // deletes the picture row together with the member. The referenced MembersMasterFile
            // has no schema prefix, so it resolves against the connection's current default
            // database rather than explicitly against Main.
            strSQL = "CREATE TABLE IF NOT EXISTS Main.PictureFile(EmployerCode VARCHAR(20) NOT NULL,";
            strSQL += "PayrollNo VARCHAR(20) NOT NULL,";
            strSQL += "MemberPicture MEDIUMBLOB,PictureExt VARCHAR(8),";
            strSQL += "SinkingFund DOUBLE(15,2) NOT NULL DEFAULT '0.00',";
            strSQL += "SharesDeduction double(15,2) NOT NULL DEFAULT '0.00',";
            strSQL += "OldDeduction double(15,2) NOT NULL DEFAULT '0.00',";
            strSQL += "Guarantees ENUM('Y','N') NOT NULL DEFAULT 'Y',";
            strSQL += "RestrictedStatement ENUM('Y','N') NOT NULL DEFAULT 'N',";
            strSQL += "DateOfChange DATE,INDEX PictureFile_Index(EmployerCode,PayrollNo),";
            strSQL += "INDEX IdxRestrictedStatement (RestrictedStatement),";
            // MySQL can only index a BLOB column on a prefix, so IdxMemberPicture covers just the
            // first 15 bytes of MemberPicture.
            strSQL += "INDEX IdxGuarantees (Guarantees),INDEX IdxMemberPicture (MemberPicture(15)),";
            strSQL += "PRIMARY KEY (EmployerCode,PayrollNo), ";
            strSQL += "FOREIGN KEY (EmployerCode,PayrollNo) REFERENCES MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE CASCADE) ENGINE = InnoDB ;";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = strSQL
            });

            // ADD COLUMN raises a duplicate-column error on a database that already has the
            // column. ExecuteQuery swallows that error, which is what lets each of these LoanTypes
            // statements be re-run harmlessly. Existing rows receive the DEFAULT value when the
            // column is first added.
            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN IsUSSD ENUM('Y','N') DEFAULT 'N'"
            });

            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN MaxUSSDAmount DOUBLE DEFAULT 0 "
            });
            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN MinUSSDAmount DOUBLE DEFAULT 0 "
            });
            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN AutoOffsetOtherLoans ENUM('Y','N') DEFAULT 'N' "
            });

            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN IsStaffAllowed ENUM('Y','N') DEFAULT 'Y' "
            });

            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN IsStaffOnly ENUM('Y','N') DEFAULT 'Y' "
            });
            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN CheckAverageSalary ENUM('Y','N') DEFAULT 'Y' "
            });
            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN CheckMinimumSalary ENUM('Y','N') DEFAULT 'N' "
            });
            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN MonthsToCheckSalary INT UNSIGNED DEFAULT 1"
            });

            // The combination of NOT NULL and DEFAULT 'Y' means every existing loan type is set to
            // allow online application when the column is added.
            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.`LoanTypes` ADD COLUMN AllowOnlineApplication ENUM('Y','N') NOT NULL DEFAULT 'Y'"
            });

            // The column is nullable with no default, so existing loans start with NULL until
            // something writes a notification date.
            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = "ALTER TABLE Main.LoansInService ADD COLUMN LastDefaultedNotificationDate DATE"
            });

            // Copies every member key into PictureFile. The no-op ON DUPLICATE KEY UPDATE makes
            // members who already have a row count as updates rather than errors, so a re-run only
            // adds newly registered members. The result is exactly one row per member, with NULL
            // picture data.
            strSQL = "INSERT INTO Main.PictureFile(EmployerCode,PayrollNo) SELECT EmployerCode,PayrollNo FROM Main.MembersMasterFile ON DUPLICATE KEY UPDATE Main.PictureFile.PayrollNo=Main.PictureFile.PayrollNo";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = strSQL
            });

            // Seeds SignatureFile the same way as PictureFile. Because SignatureFile's foreign key
            // restricts deletes, these seeded rows are what later block member deletion.
            strSQL = "INSERT INTO Main.SignatureFile(EmployerCode,PayrollNo) SELECT EmployerCode,PayrollNo FROM Main.MembersMasterFile ON DUPLICATE KEY UPDATE Main.SignatureFile.PayrollNo=Main.SignatureFile.PayrollNo";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Updating tables",
                SQL = strSQL
            });

            // The composite foreign key requires every (ClassCode, ExciseDutyAccount) pair to
            // exist as (ClassCode, UserCode) in Main.AccountsList. The UNIQUE constraint allows
            // only one settings row per account.
            strSQL = "CREATE TABLE IF NOT EXISTS Main.ExciseDutySettings(ExciseDutyAccount VARCHAR(20) UNIQUE NOT NULL,ClassCode VARCHAR(20) NOT NULL,ExciseDutyRate DOUBLE(15,2),INDEX(ClassCode,ExciseDutyAccount),FOREIGN KEY(ClassCode,ExciseDutyAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Creating Members Web Related tables",
                SQL = strSQL
            });

            // Inserts every account whose name contains "Excise" with class code 'BOSA' and rate
            // 20. A row is accepted only when AccountsList also has that UserCode under class
            // 'BOSA', because of the foreign key above. On a second run the UNIQUE
            // ExciseDutyAccount raises an error, and ExecuteQuery discards it.
            strSQL = "INSERT INTO Main.ExciseDutySettings(ExciseDutyAccount,ClassCode,ExciseDutyRate)SELECT UserCode,'BOSA','20' FROM Main.AccountsList  WHERE AccountName LIKE '%Excise%' ";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Creating Members Web Related tables",
                SQL = strSQL
            });

            // CommsName is UNIQUE but nullable, so several rows may have a NULL name, while each
            // non-null name can appear only once.
            strSQL = "CREATE TABLE IF NOT EXISTS Main.ExciseDutyComms(CommsName VARCHAR(200) UNIQUE,Chargable ENUM('Y','N'))ENGINE=INNODB";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Creating Members Web Related tables",
                SQL = strSQL
            });

            // Must exist before PortalMembers, whose three question columns reference Question,
            // which is this table's primary key. RefID is a separate auto-increment number kept
            // unique alongside it.
            strSQL = "CREATE TABLE IF NOT EXISTS Main.PortalLoginQuestions(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,Question VARCHAR(255) NOT NULL,PRIMARY KEY(Question))ENGINE=INNODB";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Creating Members Web Related tables",
                SQL = strSQL
            });

            // The statement is identical to the previous one, and IF NOT EXISTS makes it a no-op
            // whenever the table is already there.
            strSQL = "CREATE TABLE IF NOT EXISTS Main.PortalLoginQuestions(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,Question VARCHAR(255) NOT NULL,PRIMARY KEY(Question))ENGINE=INNODB";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Creating Members Web Related tables",
                SQL = strSQL
            });

            // One portal login record per member, keyed on (EmployerCode, PayrollNo). Deleting a
            // member cascades to remove this record. Deleting a login question sets the member's
            // matching QuestionN column to NULL, and renaming a question cascades into these
            // columns. APPID is UNIQUE but nullable, so several members may have no APPID while
            // each non-null value is held by only one member.
            strSQL = "CREATE TABLE IF NOT EXISTS Main.PortalMembers(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,EmployerCode VARCHAR(20) NOT NULL,PayrollNo VARCHAR(50) NOT NULL,Password VARCHAR(255),MemberVerified ENUM('Y','N') NOT NULL DEFAULT 'N',LastPasswordChange DATETIME,LastLoginDate DATETIME,LoginFlag VARCHAR(50),AuthAction ENUM('NONE','WARN','SUSPEND','LOCK') NOT NULL DEFAULT 'NONE',LoginAttempts INT NOT NULL DEFAULT 0,AuthActionValidDate DATETIME,OTP VARCHAR(255),OTPFlag VARCHAR(20),OTPAttempts INT NOT NULL DEFAULT 0,OTPAuthAction VARCHAR(20),OTPAuthActionValidDate DATETIME,OTPIssueTime DATETIME,OTPSentPhoneNo VARCHAR(20),OTPSentEMail VARCHAR(50),";
            strSQL += "Status ENUM('ACTIVE','INACTIVE','SUSPENDED') NOT NULL DEFAULT 'ACTIVE',Created TIMESTAMP DEFAULT CURRENT_TIMESTAMP,HasPinBeenChanged ENUM('Y','N') NOT NULL DEFAULT 'N',Activated ENUM('Y','N') NOT NULL DEFAULT 'N',ActivatedBy VARCHAR(40),MakeUser VARCHAR(40) NOT NULL,CheckUser VARCHAR(40),SuspendReason TEXT,LastUpdatedBy VARCHAR(40),Notes TEXT,LastLoginDeviceSignature TEXT,APPID VARCHAR(255) UNIQUE,WebLoginCount INT NOT NULL DEFAULT 0,";
            strSQL += "MaxAllowedPerDayAmount DOUBLE(15,2) NOT NULL DEFAULT 0,MaxAllowedPerTransaction DOUBLE(15,2) NOT NULL DEFAULT 0,DenyWebTransactions ENUM('Y','N') DEFAULT 'N' NOT NULL,DenyMobileLoans ENUM('Y','N') DEFAULT 'N' NOT NULL,DenyLoanApplications ENUM('Y','N') DEFAULT 'N' NOT NULL,NewPasswordExpiryTime DATETIME,NewPasswordSendTime DATETIME,NewPasswordSentPhoneNo VARCHAR(20),NewPasswordSentEMail VARCHAR(255),";
            strSQL += "Question1 VARCHAR(255),Question2 VARCHAR(255),Question3 VARCHAR(255),Answer1 VARCHAR(255),Answer2 VARCHAR(255),Answer3 VARCHAR(255),";
            strSQL += "INDEX(Question1),INDEX(Question2),INDEX(Question3),";
            strSQL += "INDEX(EmployerCode),INDEX(PayrollNo),PRIMARY KEY(EmployerCode,PayrollNo),";
            strSQL += "FOREIGN KEY(Question1) REFERENCES Main.PortalLoginQuestions(Question) ON DELETE SET NULL ON UPDATE CASCADE,";
            strSQL += "FOREIGN KEY(Question2) REFERENCES Main.PortalLoginQuestions(Question) ON DELETE SET NULL ON UPDATE CASCADE,";
            strSQL += "FOREIGN KEY(Question3) REFERENCES Main.PortalLoginQuestions(Question) ON DELETE SET NULL ON UPDATE CASCADE,";
            strSQL += "FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB;";

            lstDDLs.Add(new SQLDDL
            {
                Description = "Creating Members Web Related tables",
                SQL = strSQL
            });

            //Update all the financial years
            foreach (FinancialYear objFinYear in financialYears)
            {
                // DBName is the schema that holds one financial year's tables. It is concatenated
                // into the SQL unquoted, so it must be a valid schema identifier exactly as
                // stored. The tables built in this loop live in that schema but hold foreign keys
                // into Main.
                string strDBName = "";
                strDBName = objFinYear.DBName;

                // Per-year audit log of member web and mobile activity. The RESTRICT foreign keys
                // stop a member or member account from being deleted while log rows in any year
                // reference it, and key changes in Main cascade into every year's log.
                strSQL = "CREATE TABLE IF NOT EXISTS " + strDBName + ".MemberWebActivityLog(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,LogSource ENUM('XMOBI','WEB'),EmployerCode VARCHAR(20) NOT NULL ,PayrollNo VARCHAR(50) NOT NULL ,ClassCode VARCHAR(20),AccountNo VARCHAR(20),AuditDate  TIMESTAMP DEFAULT CURRENT_TIMESTAMP,Activity VARCHAR(200),Description VARCHAR(250),Charged ENUM('N','Y') NOT NULL DEFAULT 'N',ChargedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,DocDate DATETIME,DocNo VARCHAR(20),Chargeable ENUM('Y','N') NOT NULL DEFAULT 'Y',SIMCountryISO VARCHAR(200),SIMOperatorName VARCHAR(200),SIMOperatorCode VARCHAR(200),SIMSerialNumber VARCHAR(200),SessionID VARCHAR(200),RemoteIP VARCHAR(200),RemoteIPForwardedFor VARCHAR(200),PhoneNo VARCHAR(20),";
                strSQL += " INDEX(ClassCode,AccountNo),INDEX(EmployerCode,PayrollNo),FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE RESTRICT ON UPDATE CASCADE,FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE RESTRICT ON UPDATE CASCADE)ENGINE=INNODB";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // Converts LogSource from the original two-value ENUM to free text of up to 20
                // characters. Existing 'XMOBI' and 'WEB' values survive as strings, and new
                // sources no longer need a schema change.
                strSQL = "ALTER TABLE " + strDBName + ".MemberWebActivityLog CHANGE COLUMN LogSource LogSource VARCHAR(20)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE " + strDBName + ".MemberWebActivityLog ADD COLUMN ResponseDescription VARCHAR(200) DEFAULT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // This and the next three statements must run in this order. The column is added
                // as nullable, existing rows are backfilled, and only then is the column made NOT
                // NULL. Tightening first would conflict with rows that are still NULL.
                strSQL = "ALTER TABLE " + strDBName + ".MemberWebActivityLog ADD COLUMN RequestID VARCHAR(100) DEFAULT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // Gives old log rows a RequestID derived from their own RefID. For example, RefID
                // 57 gets RequestID '57'. Rows that already have a RequestID are left alone, so a
                // re-run changes nothing.
                strSQL = "UPDATE " + strDBName + ".MemberWebActivityLog SET RequestID=RefID WHERE RequestID IS NULL ";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE " + strDBName + ".MemberWebActivityLog CHANGE COLUMN RequestID RequestID VARCHAR(100) NOT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // The index is non-unique, so several log rows may share one RequestID. It can
                // only be created after the ADD COLUMN above. On re-runs the duplicate index name
                // makes it fail quietly.
                strSQL = "ALTER TABLE " + strDBName + ".MemberWebActivityLog ADD INDEX xrqID(RequestID)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE " + strDBName + ".MemberWebActivityLog ADD COLUMN IdentifierType VARCHAR(100) DEFAULT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE " + strDBName + ".MemberWebActivityLog ADD COLUMN IdentifierValue VARCHAR(100) DEFAULT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // Per-year record of member transfer requests. Each row is keyed by a UNIQUE DocNo
                // and moves through TransferStatus. Source and destination accounts must exist in
                // Main.AccountsList under the row's ClassCode. DestAccNo may be NULL, and the
                // foreign key is then not checked. The IDNumber key needs
                // MembersMasterFile.IDNumber to be indexed, and deleting that member's ID clears
                // IDNumber here instead of blocking the delete.
                strSQL = "CREATE TABLE IF NOT EXISTS " + strDBName + ".CustomerCashTransfers(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,SIMCountry VARCHAR(200),SIMOperator VARCHAR(200),SIMSerial VARCHAR(200),PhoneNo VARCHAR(20),ClassCode VARCHAR(20) NOT NULL,";
                strSQL += "EmployerCode VARCHAR(20) NOT NULL,PayrollNo VARCHAR(20) NOT NULL,IDNumber VARCHAR(30),SourceAccNo VARCHAR(20) NOT NULL,DestAccNo VARCHAR(20),RequestDate DATE,RequestTime Time,TransferAmount DOUBLE(15,2) NOT NULL DEFAULT 0,CommsAmt DOUBLE(15,2) NOT NULL DEFAULT 0,ExiseDuty DOUBLE(15,2) NOT NULL DEFAULT 0,VendorComms DOUBLE(15,2) NOT NULL DEFAULT 0,DocNo VARCHAR(20) NOT NULL UNIQUE,RefNo VARCHAR(20),RejectedBy VARCHAR(20),RejectReasons VARCHAR(250),RejectDate DATE,RejectTime TIME,ReversedBy VARCHAR(20),ReverseReasons VARCHAR(250),ReverseDate DATE,ReverseTime TIME,TransferStatus ENUM('ACTIVE','POSTED','REJECTED','EXPIRED','REVERSED') NOT NULL,Notes VARCHAR(250),PostDate DATE,PostTime TIME,PostedBy VARCHAR(20),";
                strSQL += "INDEX(EmployerCode,PayrollNo),INDEX(IDNumber),INDEX(SIMSerial),INDEX(RequestDate),INDEX(RequestDate,RequestTime),INDEX(ClassCode,SourceAccNo),INDEX(ClassCode,DestAccNo),INDEX(DocNo),INDEX(RefNo),INDEX(TransferStatus),";
                strSQL += "FOREIGN KEY(ClassCode,SourceAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
                strSQL += "FOREIGN KEY(ClassCode,DestAccNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
                strSQL += "FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE RESTRICT,";
                strSQL += "FOREIGN KEY(IDNumber) REFERENCES Main.MembersMasterFile(IDNumber) ON UPDATE CASCADE ON DELETE SET NULL";
                strSQL += ")ENGINE=INNODB";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });


                // Widens DocNo from 20 to 250 characters while keeping NOT NULL. The UNIQUE index
                // created with the table stays attached to the column.
                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers CHANGE COLUMN DocNo DocNo VARCHAR(250) NOT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // The CREATE above already includes PhoneNo, so this statement only adds the
                // column to tables created before that column existed. Elsewhere it fails as a
                // duplicate and is skipped.
                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN PhoneNo VARCHAR(20)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN LoginType VARCHAR(20) ";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN ExternalSysRefNo VARCHAR(20)";
                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN ExternalAccountNo VARCHAR(20)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN ExternalRegNo VARCHAR(20)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN ExternalBeneficiaryName VARCHAR(20)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN ExternalInstitutionName VARCHAR(200)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN SessionID VARCHAR(200) ";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN DeviceSignature TEXT";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // On a table that lacks TransType, the ADD creates it. On a table that already has
                // it, the ADD fails and the CHANGE below forces the column to this exact value
                // list and default. Together the two statements leave the same definition in both
                // cases.
                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN TransType ENUM('F','S','L','O','B','M','U') DEFAULT 'F'";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers CHANGE COLUMN TransType TransType ENUM('F','S','L','O','B','M','U') DEFAULT 'F'";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // Extends the status list with FAILED at the end. Existing rows keep their values,
                // because the earlier members are unchanged and in the same order.
                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers CHANGE COLUMN TransferStatus TransferStatus ENUM('ACTIVE','POSTED','REJECTED','EXPIRED','REVERSED','FAILED') NOT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN SysNotes TEXT";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN SchemeCode VARCHAR(20)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN LoanSerialNo VARCHAR(20)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN LoanSerialIdentifier VARCHAR(20)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // DECIMAL(15,2) stores exact two-place amounts, unlike the DOUBLE(15,2) money
                // columns in the CREATE. The NOT NULL DEFAULT 0 fills existing transfers with 0.
                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN AmtToLoan DECIMAL(15,2) NOT NULL DEFAULT 0";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN AmtToInterest DECIMAL(15,2) NOT NULL DEFAULT 0";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN MobileTransferType VARCHAR(200) ";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN MobileTransferBeneficiaryPhoneNo VARCHAR(200) ";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN UtilityPaymentType VARCHAR(200) ";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN UtilityPaymentAccountNo VARCHAR(200) ";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN TransTypeDescription VARCHAR(100)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // Existing rows are filled with the time of the ALTER, not their original request
                // time, because DEFAULT CURRENT_TIMESTAMP applies to every row when the column is
                // added.
                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN TransDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // Works together with LastRetryDateTime below. Every row starts at 0 retries with
                // no last retry time.
                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN RetryCount INT NOT NULL DEFAULT 0";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD COLUMN LastRetryDateTime DATETIME";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // These ADD INDEX statements have to follow the ADD COLUMN statements for the
                // columns they index. A re-run fails on the existing index names, and those errors
                // are swallowed.
                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxTransType(TransType)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxLoanSerialIdentifier(LoanSerialIdentifier)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxLoanSerialIdentifier(LoanSerialIdentifier)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxPhoneNo(PhoneNo)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxLoginType(LoginType)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxSessionID(SessionID)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxMobileTransferType(MobileTransferType)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxMobileTransferBeneficiaryPhoneNo(MobileTransferBeneficiaryPhoneNo)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxTransTypeDescription(TransTypeDescription)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxExternalAccountNo(ExternalAccountNo)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxExternalRegNo(ExternalRegNo)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxExternalSysRefNo(ExternalSysRefNo)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxSchCd(SchemeCode)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // Must come after the SchemeCode column and its index. A NULL SchemeCode is
                // allowed. A non-null code must exist in Main.SavingSchemes, which cannot then be
                // deleted while referenced, and renaming a scheme cascades into this column.
                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD CONSTRAINT fkyidxSchCd FOREIGN KEY(SchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON UPDATE CASCADE ON DELETE RESTRICT ";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxUtilityPaymentType(UtilityPaymentType)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE  " + strDBName + ".CustomerCashTransfers ADD INDEX idxUtilityPaymentAccountNo(UtilityPaymentAccountNo)";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // Same add, backfill and tighten sequence as MemberWebActivityLog.RequestID:
                // nullable column first, then RefID copied into empty values, then NOT NULL.
                strSQL = "ALTER TABLE " + strDBName + ".CustomerCashTransfers ADD COLUMN RequestID VARCHAR(100) DEFAULT NULL";
                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                // Copies each row's RefID into RequestID only where it is still NULL. For example,
                // RefID 1203 becomes '1203'. Repeating the statement changes nothing.
                strSQL = "UPDATE " + strDBName + ".CustomerCashTransfers SET RequestID=RefID WHERE RequestID IS NULL";
                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE " + strDBName + ".CustomerCashTransfers CHANGE COLUMN RequestID RequestID VARCHAR(100) NOT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE " + strDBName + ".CustomerCashTransfers ADD COLUMN RequestDestAcc VARCHAR(100) DEFAULT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                strSQL = "ALTER TABLE " + strDBName + ".CustomerCashTransfers ADD COLUMN ResponseDescription VARCHAR(200) DEFAULT NULL";

                lstDDLs.Add(new SQLDDL
                {
                    Description = "Creating Members Web Related tables",
                    SQL = strSQL
                });

                //Widen the reference and document columns of the monthly statement tables
                for (int r = 1; r <= 12; r++)
                {
                    // Zero-pads the month to two digits so that r=3 gives "03" and r=11 gives
                    // "11". The table names therefore run from MEM_STATEMENT01 to MEM_STATEMENT12.
                    String strrMon = r < 10 ? "0" + r.ToString() : r.ToString();

                    // Assumes each year's schema already has all twelve MEM_STATEMENT tables. For
                    // a month whose table is missing, both ALTERs fail and are skipped without
                    // affecting the other months.
                    strSQL = "ALTER TABLE " + strDBName + ".MEM_STATEMENT" + strrMon + " CHANGE COLUMN Reference_Name Reference_Name VARCHAR(150) DEFAULT NULL";

                    lstDDLs.Add(new SQLDDL
                    {
                        Description = "Creating Members Web Related tables",
                        SQL = strSQL
                    });

                    // Each loop pass adds two statements, so twelve months add 24 entries per
                    // financial year.
                    strSQL = "ALTER TABLE " + strDBName + ".MEM_STATEMENT" + strrMon + " CHANGE COLUMN Document_Number Document_Number VARCHAR(100) DEFAULT NULL";

                    lstDDLs.Add(new SQLDDL
                    {
                        Description = "Creating Members Web Related tables",
                        SQL = strSQL
                    });

                }
            }

            //execute all the ddls

            //Set flags to enable DDL executions
            mDAL.DisableSanityCheck = true;

            // Executes the statements strictly in list order, which keeps every CREATE ahead of
            // the ALTER, INSERT and UPDATE statements that depend on it. The count is read on each
            // pass, but the list is no longer modified at this point.
            for (int i = 0; i < lstDDLs.Count; i++)
            {
                // The null check lets callers pass null and run the update with no progress
                // reporting. The message shows the SQL itself, not the entry's Description.
                if (showProgress!=null)
                    showProgress.Invoke("Executing: " + lstDDLs[i].SQL, i, lstDDLs.Count);
                // Execution failures never stop the loop, because ExecuteQuery catches them. A
                // failed statement simply leaves its change unapplied, and the next statement is
                // attempted.
                ExecuteQuery(mDAL, lstDDLs[i].SQL);
            }

            //Set Flags to disable DDL executions
            mDAL.DisableSanityCheck = false;
        }


        /// <summary>
        /// Runs one statement through the DAL and gives the caller no indication of the outcome.
        /// Success and failure look the same from outside.
        /// </summary>
        private void ExecuteQuery(DAL mDAL, String strSQL)
        {
            // Every exception is caught and discarded. This includes duplicate-column,
            // duplicate-key and missing-table errors, which is what makes repeated runs possible.
            // It also means a statement that fails for any other reason is skipped silently.
            try
            {
                // The SQL is written before execution, so the console shows the statement that was
                // being attempted even when it then fails or blocks.
                Console.WriteLine(strSQL);
                mDAL.ExecuteQuery(strSQL);
            }
            catch (Exception)
            {
            }
        }

    }
}
