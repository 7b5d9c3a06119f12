/*
 * Brings a MySQL server's schemas up to the layout the mobile-banking features read and write: the
 * Main schema, the mpesa, mbanking and SMS schemas, and one database per financial year.
 * StartDBUpdateMinRequiredForMBanking first only builds an ordered list of SQL statements, reading
 * the server once to decide whether to widen one column. It then runs the list in that order
 * through the private ExecuteQuery, reporting each step to an optional ShowProgress callback.
 * ExecuteQuery drops every exception the DAL throws, so a statement that fails, for example
 * because its table, column or key already exists, is skipped and the next one still runs. Order
 * matters because later statements rely on tables, columns and indexes made by earlier ones, and
 * both public methods set DAL.DisableSanityCheck to true around their statements and back to false
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Has no fields; the only state its methods share is the DAL passed into each call, through
    /// the statements it runs and the DisableSanityCheck flag both public methods switch, so one
    /// instance can be reused for any number of updates.
    /// </summary>
    public class MBankingDBUpdate
    {
        /// <summary>
        /// Progress callback: theMessage is the statement about to run prefixed with "Executing: ",
        /// current is its 1-based position and max the total, so with 400 queued statements the
        /// calls run from (…, 1, 400) to (…, 400, 400). It is called synchronously before the
        /// statement executes, and passing null turns reporting off.
        /// </summary>
        public delegate void ShowProgress(string theMessage, int current, int max);

        /// <summary>
        /// Builds the whole statement list and only then runs it. Each fY.DBName is spliced
        /// unquoted into the SQL, so it must be a non-null name usable as a schema identifier; an
        /// empty financialYears list only leaves out the per-year block, while a null one throws in
        /// the foreach before any statement has reached the server. showProgress may be null.
        /// Nothing is returned and no failure is reported: a statement the server rejects leaves no
        /// trace beyond its missing effect.
        /// </summary>
        public void StartDBUpdateMinRequiredForMBanking(DAL mDAL, List<FinancialYear> financialYears, ShowProgress showProgress)
        {
            // Statements are only collected here; nothing reaches the server until the loop after
            // the list is complete, so the order of Add calls is exactly the execution order.
            List<string> arrSQLQueries = new List<string>();
            // Scratch buffer for statements assembled from several pieces; every block starts by
            // assigning it afresh before any += append, so no text carries over from one statement
            // to the next.
            string strSQL = "";

            // Turns on MySQL's old_alter_table, under which ALTER TABLE rebuilds a table by
            // copying it, ahead of the many ALTER statements below. The same setting is queued in
            // four spellings; any spelling the server does not accept fails inside ExecuteQuery
            // and the others still run.
            arrSQLQueries.Add("SET old_alter_table='ON'");
            arrSQLQueries.Add("SET @@old_alter_table='ON'");
            arrSQLQueries.Add("SET SESSION  @@old_alter_table='ON'");
            arrSQLQueries.Add("SET LOCAL  @@old_alter_table='ON'");

            // BankApiClients keys each client by BankName and makes ClientID, ClientPassword,
            // DepositsAccount and WithdrawalAccount unique across rows, so two clients can never
            // share a deposits or a withdrawal account. Each account column pairs with ClassCode
            // in a foreign key into Main.AccountsList: changing an account's UserCode cascades
            // here, while deleting an account still named here is refused. A new client defaults
            // to deposits allowed ('Y') and withdrawals not allowed ('N'), with all amount limits
            // at 0.
            strSQL = "CREATE TABLE IF NOT EXISTS Main.BankApiClients(BankName VARCHAR(20) NOT NULL PRIMARY KEY,ClientID VARCHAR(50) NOT NULL UNIQUE,ClientPassword VARCHAR(255) NOT NULL UNIQUE,ClientStatus ENUM('ACTIVE','DISABLED') NOT NULL DEFAULT 'ACTIVE',DisableReason TEXT,DisableDate DATE,BadPasswordCount INT NOT NULL DEFAULT 0,DisableUser VARCHAR(20),LastLogin DATETIME,ClassCode VARCHAR(20) NOT NULL,DepositsAccount VARCHAR(25) NOT NULL UNIQUE,WithdrawalAccount VARCHAR(25) NOT NULL UNIQUE,MaxDepositAmount DECIMAL(15,2) NOT NULL DEFAULT 0,MaxDepositAmountPerDay DECIMAL(15,2) NOT NULL DEFAULT 0,MaxWithdrawalAmountPerDay DECIMAL(15,2) NOT NULL DEFAULT 0,MaxDepositAmountPerSession DECIMAL(15,2) NOT NULL DEFAULT 0,MaxWithdrawalAmountPerSession DECIMAL(15,2) NOT NULL DEFAULT 0,AllowDeposits ENUM('Y','N') NOT NULL DEFAULT 'Y',AllowWithdrawals ENUM('Y','N') NOT NULL DEFAULT 'N',";
            // Each appended piece starts with a space and the piece before it ends with a comma,
            // so the column, index and key lists join into one valid CREATE.
            strSQL += " INDEX(ClassCode,DepositsAccount),INDEX(ClassCode,WithdrawalAccount),";
            strSQL += " FOREIGN KEY(ClassCode,DepositsAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,";
            strSQL += " FOREIGN KEY(ClassCode,WithdrawalAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT)ENGINE=INNODB;";
            arrSQLQueries.Add(strSQL);

            // Adds BankSaccoCode; on a table already holding it the server rejects the addition as
            // a duplicate column and ExecuteQuery drops the error.
            strSQL = "ALTER TABLE Main.BankApiClients ADD COLUMN BankSaccoCode VARCHAR(20)";
            arrSQLQueries.Add(strSQL);

            // Same addition as the statement before; at most one of the two can succeed, the other
            // meets an existing column and is skipped.
            arrSQLQueries.Add("ALTER TABLE Main.BankApiClients ADD COLUMN BankSaccoCode VARCHAR(20)");

            // NOT NULL DEFAULT 'Y' gives every existing saving scheme 'Y' when the column appears.
            // A nullable form of the same column is queued later; whichever statement reaches a
            // table lacking the column first fixes its definition, and here that is this one.
            arrSQLQueries.Add("ALTER TABLE Main.SavingSchemes ADD COLUMN AllowMobileContribution ENUM('Y', 'N') NOT NULL DEFAULT 'Y';");
            // AFTER LoanBalance requires LoanBalance to exist already and places the new column
            // next to it; every existing loan starts with an InterestBalance of 0.00.
            arrSQLQueries.Add("ALTER TABLE Main.LoansInService ADD COLUMN InterestBalance DECIMAL(15,2) NOT NULL DEFAULT 0.00 AFTER LoanBalance");

            // Created without IF NOT EXISTS, so from the second run on this fails on the existing
            // table and is skipped; the same CREATE and seed row are queued again further down.
            arrSQLQueries.Add("CREATE TABLE Main.MobileNetworkOperators(OperatorCode INT UNSIGNED PRIMARY KEY NOT NULL, OperatorName VARCHAR(40) NOT NULL)");
            // OperatorCode is the primary key, so a repeat of this insert hits a duplicate key and
            // is dropped instead of adding a second row for code 1.
            arrSQLQueries.Add("INSERT INTO Main.MobileNetworkOperators(OperatorCode, OperatorName) VALUES('1', 'SAFARICOM LIMITED')");
            // PREFIX is the primary key, so each prefix maps to exactly one operator; the foreign
            // key needs MobileNetworkOperators from the statement above, and ON UPDATE CASCADE
            // carries a changed operator code into its prefixes.
            arrSQLQueries.Add("CREATE TABLE Main.MNOPrefixes(OperatorCode INT UNSIGNED NOT NULL, PREFIX CHAR(6) PRIMARY KEY NOT NULL, INDEX(OperatorCode), FOREIGN KEY(OperatorCode) REFERENCES Main.MobileNetworkOperators(OperatorCode) ON UPDATE CASCADE) ENGINE = INNODB");

            // The composite key (UserName, Privilege) lets a user hold many privileges but each
            // one only once.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.AdditionalPrivileges(UserName VARCHAR(20) NOT NULL,Privilege VARCHAR(200) NOT NULL,PRIMARY KEY(UserName,Privilege))ENGINE=INNODB");
            // MemberNo is the primary key, so a member has a single Category here; deleting or
            // renumbering the member in MembersMasterFile deletes or updates this row through the
            // cascading foreign key.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.DirectorsAndStaff(MemberNo VARCHAR(20) NOT NULL,Category VARCHAR(20) NOT NULL,PRIMARY KEY(MemberNo),INDEX(Category),FOREIGN KEY(MemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB");

            // Separate mpesa schema; the tables below qualify their names with it, so they do not
            // depend on the connection's current database.
            arrSQLQueries.Add("CREATE DATABASE IF NOT EXISTS mpesa");
            // Service is both the primary key and an ENUM of 'Y' and 'N', so the table can never
            // hold more than two rows.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS mpesa.`B2CStatus` (  `Service` enum('Y','N') NOT NULL DEFAULT 'Y',  PRIMARY KEY (`Service`)) ENGINE=INNODB");

            // IF NOT EXISTS makes this identical CREATE change nothing once the statement above
            // has made the table.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS mpesa.`B2CStatus` (  `Service` enum('Y','N') NOT NULL DEFAULT 'Y',  PRIMARY KEY (`Service`)) ENGINE=INNODB");
            // Seeds the 'Y' row; on a rerun the primary key refuses the duplicate, ExecuteQuery
            // drops the error and a single 'Y' row remains.
            arrSQLQueries.Add("INSERT INTO mpesa.`B2CStatus`(Service)VALUES('Y')");

            // statement_id is the primary key; the unique key over (receipt, details) refuses a
            // second row with the same receipt and the same details, but rows with NULL details
            // are never duplicates under a MySQL unique index. The AUTO_INCREMENT table option
            // only sets the first id used when this statement creates the table; it has no effect
            // once the table exists.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS mpesa.`mpesa_statements` (  `statement_id` bigint(20) unsigned NOT NULL AUTO_INCREMENT,  `receipt` varchar(20) NOT NULL,  `statement_date` datetime NOT NULL,  `details` varchar(600) DEFAULT NULL,  `statement_status` varchar(50) DEFAULT NULL,  `withdrawn` double(20,2) DEFAULT NULL,  `paid_in` double(20,2) DEFAULT NULL,  `balance` double(20,2) DEFAULT NULL,  `statement_type` enum('UNKNOWN','Payment','FundsTransfer','SettleBusinessCharges') NOT NULL,  `payment_from_mobile` varchar(20) DEFAULT NULL,  `payment_from_names` varchar(100) DEFAULT NULL,  `payment_to_account` varchar(50) DEFAULT NULL,  `process_status` enum('Pending','Completed','Error') NOT NULL,  PRIMARY KEY (`statement_id`),  UNIQUE KEY `receipt` (`receipt`,`details`)) ENGINE=InnoDB AUTO_INCREMENT=15910");
            // Every statement row present when the column is added receives Deleted = 'N'.
            arrSQLQueries.Add("ALTER TABLE mpesa.mpesa_statements ADD COLUMN Deleted ENUM('N','Y') NOT NULL DEFAULT 'N'");
            // phone_number and id_number are BIGINT, so digits are stored as a number and leading
            // zeros are not kept; the two date columns are text in the utf8_bin collation, which
            // compares byte by byte and therefore case-sensitively.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS mpesa.`withdraw_requests` (  `withdraw_requests_id` bigint(20) NOT NULL AUTO_INCREMENT,  `id_number` bigint(20) DEFAULT NULL,  `phone_number` bigint(20) NOT NULL,  `amount` double NOT NULL,  `date_transaction_started` varchar(100) COLLATE utf8_bin DEFAULT NULL,  `date_transaction_ended` varchar(100) COLLATE utf8_bin DEFAULT NULL,  `status` varchar(20) COLLATE utf8_bin NOT NULL,  PRIMARY KEY (`withdraw_requests_id`)) ENGINE=InnoDB AUTO_INCREMENT=17 DEFAULT CHARSET=utf8 COLLATE=utf8_bin");

            //mpesa settings tables
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.MPESATrxSettings(AccountCode char(2) primary key not null,SchemeCode varchar(20) unique not null,IsBOSA enum('Y','N') DEFAULT 'N',SchemeDescription varchar(40) not null)engine=innodb");
            // MPESASettings ties a class code to several accounts: SaccoAcc and MPESAControlAcc
            // are required, SoalAcc may be NULL, and each is checked against Main.AccountsList
            // through a (ClassCode, account) foreign key with its own index. Both commission
            // columns default to 0.00. No primary key is declared; RowID is added afterwards as a
            // unique auto-increment column.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.MPESASettings (ClassCode varchar(20) NOT NULL,  SoalAcc varchar(20)  NULL,  SaccoAcc varchar(20) NOT NULL,  SoalComm double(7,2) DEFAULT '0.00',  SaccoComm double(7,2) DEFAULT '0.00',MPESAControlAcc varchar(20) NOT NULL,INDEX(ClassCode,SaccoAcc),INDEX(ClassCode, SoalAcc), Index(ClassCode,MPESAControlAcc),FOREIGN KEY (ClassCode, SaccoAcc) REFERENCES Main.AccountsList (ClassCode, UserCode) ON UPDATE CASCADE,FOREIGN KEY (ClassCode, SoalAcc) REFERENCES Main.AccountsList (ClassCode, UserCode) ON UPDATE CASCADE,FOREIGN KEY(ClassCode,MPESAControlAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE) ENGINE=InnoDB");
            // UNIQUE on DisbursementAcc alone means no two settings rows can share a disbursement
            // account, while any number of rows may leave it NULL.
            arrSQLQueries.Add("ALTER TABLE Main.`MPESASettings` ADD COLUMN DisbursementAcc VARCHAR(20) UNIQUE NULL");
            // Must come after the column addition above, since the constraint refers to
            // DisbursementAcc; because the constraint is named, a rerun fails on the existing name
            // instead of adding a second foreign key.
            arrSQLQueries.Add("ALTER TABLE Main.`MPESASettings` ADD CONSTRAINT fkeyDisburAccMPESA FOREIGN KEY(ClassCode,DisbursementAcc)  REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE");
            // MySQL only allows AUTO_INCREMENT on an indexed column, which UNIQUE supplies here;
            // existing rows are numbered 1, 2, 3 and so on when the column is added. A second
            // RowID addition queued further down is rejected once this one has succeeded.
            arrSQLQueries.Add("ALTER TABLE Main.MPESASettings ADD COLUMN RowID INT(5) NOT NULL UNIQUE AUTO_INCREMENT");

            //mpesa excise duty settings
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.ExciseDutySettings(ExciseDutyAccount VARCHAR(20) UNIQUE NOT NULL,ClassCode VARCHAR(20) NOT NULL,ExciseDutyRate DOUBLE(15,2),INDEX(ClassCode,ExciseDutyAccount),FOREIGN KEY(ClassCode,ExciseDutyAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB");
            // CommsName is unique but nullable and there is no primary key; Chargable is a Y/N
            // flag without a default, so it is NULL unless set.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.ExciseDutyComms(CommsName VARCHAR(200) UNIQUE,Chargable ENUM('Y','N'))ENGINE=INNODB");

            //mpesa B2C settings
            arrSQLQueries.Add("CREATE TABLE Main.B2CSettings (  `ClassCode` varchar(20) NOT NULL,  `B2CUtilityAcc` varchar(20) NOT NULL,  `SaccoCommissionAcc` varchar(20) NOT NULL,  `MaxAmount` double DEFAULT '0',  `MNOOperatorCharge` double DEFAULT '0',  `MNOChargeBelowAmount` double DEFAULT '0',  `MinAmount` double DEFAULT '100',  `AirtimeControlAcc` varchar(20) DEFAULT NULL,  `UtilityAcc` varchar(20) DEFAULT NULL,  `BankTransComm` double DEFAULT '0',  `BankTransferCommAcc` varchar(20) DEFAULT NULL,  `InterAccTransComm` double DEFAULT '0',  `WithdrawToBankDailyLimit` double DEFAULT '0',  `MaxAllowedPerDayAmount` double DEFAULT '0',  KEY `ClassCode` (`ClassCode`,`B2CUtilityAcc`),  KEY `ClassCode_2` (`ClassCode`,`SaccoCommissionAcc`),  KEY `idxAirtimeControlAcc` (`ClassCode`,`AirtimeControlAcc`),  KEY `idxB2CUtilAcc` (`ClassCode`,`UtilityAcc`),  KEY `idxBankTransferCommAcc` (`ClassCode`,`BankTransferCommAcc`),  KEY `xAirTmAcc` (`AirtimeControlAcc`),  KEY `xBTCms` (`BankTransferCommAcc`),  CONSTRAINT `B2CSettings_ibfk_1` FOREIGN KEY (`ClassCode`, `B2CUtilityAcc`) REFERENCES `AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE,  CONSTRAINT `B2CSettings_ibfk_2` FOREIGN KEY (`ClassCode`, `SaccoCommissionAcc`) REFERENCES `AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE,  CONSTRAINT `fKeyB2CUtilityAcc` FOREIGN KEY (`ClassCode`, `UtilityAcc`) REFERENCES `AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE,  CONSTRAINT `fkeyAirtimeAcc` FOREIGN KEY (`ClassCode`, `AirtimeControlAcc`) REFERENCES `AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE,  CONSTRAINT `fkeyBankTransferCommAcc` FOREIGN KEY (`ClassCode`, `BankTransferCommAcc`) REFERENCES `AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE,  CONSTRAINT `fkxAirTmAcc` FOREIGN KEY (`ClassCode`, `AirtimeControlAcc`) REFERENCES `AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE,  CONSTRAINT `fkxBTCms` FOREIGN KEY (`ClassCode`, `BankTransferCommAcc`) REFERENCES `AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE) ENGINE=InnoDB");
            // The full B2CSettings CREATE just above has no IF NOT EXISTS, so it only succeeds on
            // a server without the table, and its foreign keys name `AccountsList` with no schema,
            // which MySQL resolves in the connection's current database. The alterations from here
            // on bring a table made by an older, shorter definition up to date; anything that
            // CREATE already defines is rejected as a duplicate column, index or constraint and
            // skipped.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN UtilityAcc VARCHAR(20) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD INDEX idxB2CUtilAcc(ClassCode,UtilityAcc)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD CONSTRAINT fKeyB2CUtilityAcc FOREIGN KEY(ClassCode,UtilityAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE");
            // Every amount column added in this block is NOT NULL DEFAULT 0, so existing settings
            // rows get zero limits and commissions rather than NULL.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN MaxAllowedPerDayAmount DOUBLE(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN WithdrawToBankDailyLimit DOUBLE(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN BankTransComm DOUBLE(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN MinAmount DOUBLE(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN VendorAccount VARCHAR(20)");
            // Index first, constraint second: the (ClassCode, VendorAccount) index is in place
            // before the foreign key below, which uses an index whose leading columns match its
            // own.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD INDEX xVAcc(ClassCode,VendorAccount)");
            // ON DELETE RESTRICT stops an AccountsList row from being deleted while a settings row
            // names it as VendorAccount; changing its UserCode cascades into this column.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD CONSTRAINT fxVAcc FOREIGN KEY(ClassCode,VendorAccount)  REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN MBankingExpensesAccount VARCHAR(20)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD INDEX xMBEA(ClassCode,MBankingExpensesAccount)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD CONSTRAINT fxMBEA FOREIGN KEY(ClassCode,MBankingExpensesAccount)  REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN AirtimeControlAcc VARCHAR(20)");
            // This index covers AirtimeControlAcc alone, while the foreign key that follows spans
            // (ClassCode, AirtimeControlAcc); InnoDB needs an index starting with those two
            // columns for it and creates one itself when none exists.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD INDEX xAirTmAcc(AirtimeControlAcc)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD CONSTRAINT fkxAirTmAcc FOREIGN KEY(ClassCode,AirtimeControlAcc)  REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN BankTransferCommAcc VARCHAR(20)");
            // Same pattern as the airtime account: a single-column index here, then a two-column
            // foreign key that needs an index led by ClassCode.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD INDEX xBTCms(BankTransferCommAcc)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD CONSTRAINT fkxBTCms FOREIGN KEY(ClassCode,BankTransferCommAcc)  REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN InterAccTransComm DOUBLE(15,2) NOT NULL DEFAULT 0");
            // LoanTypes options for phone and USSD requests start here. Each column has a default,
            // so existing loan types are all opted out ('N') or zeroed when the columns appear.
            // Several of these columns are queued again below in slightly different forms; only
            // the first form to reach a table without the column takes effect.
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN IsUSSD ENUM('N','Y') NOT NULL DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN MaxUSSDAmount DOUBLE(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN MinUSSDAmount DOUBLE(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN AllowPhoneRequests ENUM('N', 'Y') NOT NULL DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN ConsiderCredits ENUM('N', 'Y') NOT NULL DEFAULT 'N'");
            // CreditsNoOfMonths has to exist before the MinNoOfCredits addition two statements
            // below, which places its column after this one.
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN CreditsNoOfMonths INT NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN CreditsPercAfterDeductions DOUBLE(15, 2) NOT NULL DEFAULT 0");
            // AFTER CreditsNoOfMonths depends on that column having been added first; every
            // existing loan type starts with a MinNoOfCredits of 1.
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN MinNoOfCredits INT NOT NULL DEFAULT 1 AFTER CreditsNoOfMonths");
            // Backticked repeats of IsUSSD, MaxUSSDAmount and MinUSSDAmount: if the unquoted
            // additions above succeeded these are rejected as duplicates, otherwise these nullable
            // definitions are the ones the table keeps.
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN IsUSSD ENUM('Y','N') DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN MaxUSSDAmount DOUBLE DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN MinUSSDAmount DOUBLE DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN AutoOffsetOtherLoans ENUM('Y','N') DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN IsStaffAllowed ENUM('Y','N') DEFAULT 'Y'");
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN IsStaffOnly ENUM('Y','N') DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN CheckAverageSalary ENUM('Y','N') DEFAULT 'Y'");
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN CheckMinimumSalary ENUM('Y','N') DEFAULT 'N'");
            // INT UNSIGNED refuses negative month counts; existing loan types start at 1.
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN MonthsToCheckSalary INT UNSIGNED DEFAULT 1");
            // NOT NULL DEFAULT 'Y' is the first AllowOnlineApplication form in the list, so on a
            // table lacking the column existing loan types receive 'Y', and the later forms with
            // other defaults are rejected.
            arrSQLQueries.Add("ALTER TABLE Main.`LoanTypes` ADD COLUMN AllowOnlineApplication ENUM('Y','N') NOT NULL DEFAULT 'Y'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN LimitLoanToPercentageOfScheme DOUBLE(15, 2) NOT NULL DEFAULT 0");
            // MySQL accepts ADD without the COLUMN keyword, so this is an ordinary column
            // addition.
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD SendSMSReminderWhenDue ENUM('Y','N') DEFAULT 'N'");
            // Existing loan types default to 'MONTH'; the same five values are used for
            // LoansInService.RepaymentIntervalType further down.
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN RepaymentIntervalType ENUM('WEEK', 'DAY', 'MONTH', 'YEAR', 'QUARTERLY') DEFAULT 'MONTH'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN MaxAmountIssuedWithoutGuarantors DOUBLE(15, 2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.SavingSchemes ADD COLUMN AllowMobileContribution ENUM('Y', 'N') DEFAULT 'Y';");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN IsStaffOnly ENUM('Y', 'N') DEFAULT 'N';");
            // This form defaults to 'N', but an earlier NOT NULL DEFAULT 'Y' form of
            // AllowOnlineApplication runs first; on a table without the column that earlier one
            // succeeds and this one is refused.
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN AllowOnlineApplication ENUM('Y', 'N') DEFAULT 'N';");
            // LastDefaultedNotificationDate is a nullable DATE; the same addition is queued as the
            // last statement of the list, and only one of the two can succeed.
            arrSQLQueries.Add("ALTER TABLE Main.LoansInService ADD COLUMN LastDefaultedNotificationDate DATE;");

            //mpesa excise duty
            arrSQLQueries.Add("CREATE TABLE Main.ExciseDuty(`ClassCode` varchar(10) NOT NULL, `ExcisePerc` double default '0',  `ExciseAccount` varchar(20) NOT NULL,  KEY `ClassCode` (`ClassCode`,`ExciseAccount`),  CONSTRAINT `ExciseDuty_ibfk_1` FOREIGN KEY (`ClassCode`, `ExciseAccount`) REFERENCES Main.AccountsList (`ClassCode`, `UserCode`) ON UPDATE CASCADE) ENGINE=InnoDB");

            arrSQLQueries.Add("ALTER TABLE Main.`MPESAWithdrawals` ADD COLUMN StatusReason VARCHAR(500) DEFAULT ''");
            // ParamDescr is set to VARCHAR(100) here and to VARCHAR(200) further down; since both
            // run in order, the column ends at 200 characters. CHANGE COLUMN replaces the whole
            // definition, so attributes not restated, such as NOT NULL, are dropped.
            arrSQLQueries.Add("ALTER TABLE Main.OtherParams CHANGE COLUMN ParamDescr ParamDescr VARCHAR(100) DEFAULT ''");
            // Redefines StrValue as TEXT under the same name, so values beyond the former VARCHAR
            // length fit; TEXT holds up to 65,535 bytes.
            arrSQLQueries.Add("ALTER TABLE Main.OtherParams CHANGE COLUMN StrValue StrValue TEXT");

            //engineering mpesa database
            arrSQLQueries.Add("CREATE DATABASE IF NOT EXISTS mbanking");
            // msg_log declares no primary or unique key, so the same message can be stored any
            // number of times; posted defaults to 'N' and is indexed as idxpostd.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS mbanking.msg_log(originator_id VARCHAR(100),msg_id VARCHAR(100),server_id VARCHAR(100),msg_product_id VARCHAR(100),msg_provider_code VARCHAR(100),msg_charge VARCHAR(20),msg_charge_applied VARCHAR(20),msg_status_code INT,msg_status_description VARCHAR(100),msg_status_date DATETIME,sender_type VARCHAR(50),sender VARCHAR(50),receiver_type VARCHAR(50),receiver VARCHAR(50),msg TEXT,msg_format VARCHAR(20),msg_type VARCHAR(20),msg_command VARCHAR(50),msg_sensitivity VARCHAR(20),msg_category VARCHAR(100),msg_priority INT,msg_source_reference VARCHAR(100),msg_destination_reference VARCHAR(100),msg_xml_data TEXT,msg_send_count INT NOT NULL DEFAULT 0,schedule_msg VARCHAR(10),date_scheduled DATETIME,msg_send_integrity_hash VARCHAR(255),msg_response_description TEXT,msg_response_xml_data TEXT,msg_response_date DATETIME,msg_response_integrity_hash VARCHAR(255),msg_result_description TEXT,msg_result_xml_data TEXT,msg_result_date DATETIME,msg_result_integrity_hash VARCHAR(255),msg_result_submit_count INT,msg_result_submit_status VARCHAR(50),msg_result_submit_description TEXT,msg_result_submit_date DATETIME,msg_general_flag VARCHAR(50),transaction_date DATETIME,date_created DATETIME,LoaneeMemberNo VARCHAR(20),debit_acc_syscode VARCHAR(150),log_username VARCHAR(50),posted ENUM('N','Y') DEFAULT 'N' NOT NULL,INDEX idxpostd(posted))ENGINE=INNODB");

            // TransactionType is both the primary key and AUTO_INCREMENT, so a row inserted
            // without it takes the table's next counter value; TransactionName is unique, which is
            // the key the REPLACE statements below match on. Created without IF NOT EXISTS, so the
            // second, shorter CREATE of this table later in the list fails once this one has run.
            arrSQLQueries.Add("CREATE TABLE mbanking.MBankingCharges(`TransactionType` int(11) NOT NULL UNIQUE AUTO_INCREMENT,  `TransactionName` varchar(200) NOT NULL UNIQUE,  `Narration` varchar(200) DEFAULT NULL,  `Commission` double(15, 4) NOT NULL DEFAULT '0.0000',  `VendorCommission` double(15, 4) NOT NULL DEFAULT '0.0000',  `IntrOnly` smallint(6) NOT NULL DEFAULT '0',  `MBankingCommType` enum('F','P','C') NOT NULL DEFAULT 'F',  `MNOCharge` double (15,4) NOT NULL DEFAULT '0.0000',  `MNOChargeType` enum('F','P','C') NOT NULL DEFAULT 'F',  `MinPerSession` double (15,4) NOT NULL DEFAULT '0.0000',  `MaxPerSession` double (15,4) NOT NULL DEFAULT '0.0000',  `MaxPerDay` double (15,4) NOT NULL DEFAULT '0.0000',  `IsActive` smallint(6) NOT NULL DEFAULT '1',  PRIMARY KEY(`TransactionType`)) ENGINE=InnoDB");
            // Restates TransactionType as INT NOT NULL AUTO_INCREMENT; on a column already in that
            // shape nothing changes.
            arrSQLQueries.Add("ALTER TABLE mbanking.MBankingCharges CHANGE COLUMN TransactionType TransactionType INT NOT NULL AUTO_INCREMENT");
            // The MBanking spelling reaches the same table only where the server ignores
            // database-name case (MySQL's lower_case_table_names); otherwise this fails unless a
            // schema with that exact name exists, and the error is dropped.
            arrSQLQueries.Add("ALTER TABLE MBanking.MBankingCharges CHANGE COLUMN TransactionType TransactionType INT NOT NULL AUTO_INCREMENT");
            // SecondPartyCommission is DECIMAL(15,2) while the seeded money columns are
            // DOUBLE(15,4); existing charge rows start at 0.
            arrSQLQueries.Add("ALTER TABLE mbanking.MBankingCharges ADD COLUMN SecondPartyCommission DECIMAL(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE mbanking.MBankingCharges ADD COLUMN MNOChargeRecoverFrom INT NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE mbanking.MBankingCharges ADD COLUMN CustomNarration TEXT DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE mbanking.MBankingCharges ADD UNIQUE KEY kyTrxTp(TransactionType)");
            arrSQLQueries.Add("ALTER TABLE MBanking.MBankingCharges ADD UNIQUE KEY kyTrxTp(TransactionType)");
            arrSQLQueries.Add("ALTER TABLE mbanking.MBankingCharges ADD UNIQUE KEY kyTrxName(TransactionName)");
            arrSQLQueries.Add("ALTER TABLE MBanking.MBankingCharges ADD UNIQUE KEY kyTrxName(TransactionName)");
            // MinPerSession is already part of the first MBankingCharges CREATE, so on a table
            // made by it both of these additions are rejected as duplicate columns.
            arrSQLQueries.Add("ALTER TABLE MBanking.MBankingCharges ADD COLUMN MinPerSession DOUBLE(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE mbanking.MBankingCharges ADD COLUMN MinPerSession DOUBLE(15,2) NOT NULL DEFAULT 0");
            // With no column list the values bind to the table's columns by position, so each row
            // only fits a table whose columns have exactly this count and order; adding or
            // reordering a column changes what these rows must look like. INSERT IGNORE skips rows
            // whose TransactionType or TransactionName already exists instead of failing the whole
            // statement.
            arrSQLQueries.Add("INSERT IGNORE INTO mbanking.MBankingCharges VALUES (1,'BALANCE ENQUIRY',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(2,'MINI STATEMENT',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(3,'WITHDRAWAL',NULL,45.0000,0.0000,0,'F',0.0000,'C',70000.0000,140000.0000,0),(4,'DEPOSIT',NULL,0.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(5,'TRANSFER TO ACCOUNT (OWN)',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(6,'TRANSFER TO ACCOUNT (OTHER)',NULL,50.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(9,'LOAN REQUEST',NULL,50.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(13,'CHEQUE BK REQUEST',NULL,50.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(14,'STOP CHEQUE',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(15,'AIRTIME TOPUP',NULL,5.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(16,'BANKERS CHQ REQUEST',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(17,'BILL PAYMENT',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,20000.0000,1),(18,'ACCOUNT TO BANK',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,20000.0000,1),(19,'REQUEST ADVANCE',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(21,'BUY SHARES',NULL,30.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(30,'PAY LOAN FROM ACC',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(31,'BUY SHARES FROM ACC',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(32,'BUY DEPOSITS FROM ACC',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1)");
            // The same seed sent to the MBanking spelling of the schema name.
            arrSQLQueries.Add("INSERT IGNORE INTO MBanking.MBankingCharges VALUES (1,'BALANCE ENQUIRY',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(2,'MINI STATEMENT',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(3,'WITHDRAWAL',NULL,45.0000,0.0000,0,'F',0.0000,'C',70000.0000,140000.0000,0),(4,'DEPOSIT',NULL,0.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(5,'TRANSFER TO ACCOUNT (OWN)',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(6,'TRANSFER TO ACCOUNT (OTHER)',NULL,50.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(9,'LOAN REQUEST',NULL,50.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(13,'CHEQUE BK REQUEST',NULL,50.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(14,'STOP CHEQUE',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(15,'AIRTIME TOPUP',NULL,5.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(16,'BANKERS CHQ REQUEST',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(17,'BILL PAYMENT',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,20000.0000,1),(18,'ACCOUNT TO BANK',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,20000.0000,1),(19,'REQUEST ADVANCE',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(21,'BUY SHARES',NULL,30.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(30,'PAY LOAN FROM ACC',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(31,'BUY SHARES FROM ACC',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),(32,'BUY DEPOSITS FROM ACC',NULL,20.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1)");
            // Queued after the seed rows; with explicit ids up to 32 present, the next row
            // inserted without a TransactionType gets 33.
            arrSQLQueries.Add("ALTER TABLE mbanking.MBankingCharges CHANGE COLUMN TransactionType TransactionType INT NOT NULL AUTO_INCREMENT");
            arrSQLQueries.Add("ALTER TABLE MBanking.MBankingCharges CHANGE COLUMN TransactionType TransactionType INT NOT NULL AUTO_INCREMENT");
            arrSQLQueries.Add("ALTER TABLE MBanking.MBankingCharges ADD COLUMN MinPerSession DECIMAL(15,2) NOT NULL DEFAULT 0");
            // These six statements normalise charge names. 'PAY LOAN FROM ACC' is renamed to
            // 'REPAY LOAN - ACC', while existing 'BUY SHARES - ACC' and 'BUY DEPOSITS - ACC' rows
            // are renamed to the 'FROM ACC' form and then removed by the DELETEs. A rename that
            // would clash with an existing unique TransactionName is refused, and the matching
            // DELETE then removes the old row instead. After the six, no 'FROM ACC' row remains,
            // and the REPLACE statements below write the '- ACC' rows afresh.
            arrSQLQueries.Add("UPDATE mbanking.MBankingCharges SET TransactionName='REPAY LOAN - ACC' WHERE TransactionName='PAY LOAN FROM ACC'");
            arrSQLQueries.Add("UPDATE mbanking.MBankingCharges SET TransactionName='BUY SHARES FROM ACC' WHERE TransactionName='BUY SHARES - ACC'");
            arrSQLQueries.Add("UPDATE mbanking.MBankingCharges SET TransactionName='BUY DEPOSITS FROM ACC' WHERE TransactionName='BUY DEPOSITS - ACC'");
            // Removes any 'FROM ACC' row still present, whether produced by the renames just above
            // or left because its rename was refused.
            arrSQLQueries.Add("DELETE FROM mbanking.MBankingCharges WHERE TransactionName='PAY LOAN FROM ACC'");
            arrSQLQueries.Add("DELETE FROM mbanking.MBankingCharges WHERE TransactionName='BUY SHARES FROM ACC'");
            arrSQLQueries.Add("DELETE FROM mbanking.MBankingCharges WHERE TransactionName='BUY DEPOSITS FROM ACC'");

            // REPLACE INTO finds an existing row by its unique TransactionName, deletes it and
            // inserts this one. Because TransactionType is not listed, the new row takes the next
            // auto-increment id instead of keeping the old one, and unlisted columns such as
            // MaxPerDay and SecondPartyCommission return to their defaults. Trace: an existing
            // 'REPAY LOAN - ACC' with Commission 20 comes out as a new row with Commission 0.0.
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('REPAY LOAN - ACC',NULL,0.0,0.00,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('BUY SHARES - ACC',NULL,0.0,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('BUY DEPOSITS - ACC',NULL,0.0,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            // Unlike the '- ACC' rows, CHECK LOAN LIMIT, GUARANTORSHIP ABILITY ENQUIRY and FLOAT
            // PURCHASE are written with Commission 20 and VendorCommission 10.
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('CHECK LOAN LIMIT',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('GUARANTORSHIP ABILITY ENQUIRY',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('FLOAT PURCHASE',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            // The '- STK' entries mirror the '- ACC' ones with zero commissions; each REPLACE is
            // its own statement, so one that fails does not stop the others.
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('REPAY LOAN - STK',NULL,0.0,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('BUY SHARES - STK',NULL,0.0,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('BUY DEPOSITS - STK',NULL,0.0,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('PAY SCHOOL FEES - STK',NULL,0.0,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('PAY SCHOOL FEES - ACC',NULL,0.0,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            // These three target the MBanking spelling; on a server that folds database-name case
            // they repeat the replacements into the same table.
            strSQL = "REPLACE INTO MBanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('CHECK LOAN LIMIT',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO MBanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('GUARANTORSHIP ABILITY ENQUIRY',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);
            strSQL = "REPLACE INTO MBanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('FLOAT PURCHASE','FLOAT PURCHASE',20.0000,10.0000,0,'F',0.0000,'F',0.0000,200000,1)";
            arrSQLQueries.Add(strSQL);
            // The last REPLACE of FLOAT PURCHASE in mbanking decides the final row: Narration
            // 'FLOAT PURCHASE' and MaxPerSession 200000 replace the NULL narration and 0 limit
            // written by the earlier REPLACE of that name, and the row gets yet another new id.
            strSQL = "REPLACE INTO mbanking.`MBankingCharges`(TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "('FLOAT PURCHASE','FLOAT PURCHASE',20.0000,10.0000,0,'F',0.0000,'F',0.0000,200000,1)";
            arrSQLQueries.Add(strSQL);

            // Commission bands by AmountFrom and AmountTo with no key, so nothing in the schema
            // stops overlapping or repeated bands; CommType is added to this table a few
            // statements further on.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.B2CCommissionsTable(AmountFrom DOUBLE DEFAULT 0, AmountTo DOUBLE DEFAULT 0,Commission DOUBLE DEFAULT 0)ENGINE=INNODB");
            // The two band tables here are created with CommType already present and without IF
            // NOT EXISTS, so later runs fail on them and move on.
            arrSQLQueries.Add("CREATE TABLE Main.`WithdrawalToBankCommissionsTable` (  `AmountFrom` DOUBLE DEFAULT '0',  `AmountTo` DOUBLE DEFAULT '0',  `Commission` DOUBLE DEFAULT '0',CommType ENUM('F','R') DEFAULT 'F') ENGINE=INNODB");
            arrSQLQueries.Add("CREATE TABLE Main.`InterAccountTransferCommissionsTable` (  `AmountFrom` DOUBLE DEFAULT '0',  `AmountTo` DOUBLE DEFAULT '0',  `Commission` DOUBLE DEFAULT '0',CommType ENUM('F','R') DEFAULT 'F') ENGINE=INNODB");
            // Per-transaction ceilings for withdrawals to bank and inter-account transfers;
            // existing settings rows start at 0.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN MaxWithdrawToBankAmount DOUBLE DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN MaxInterAccountTransferAmount DOUBLE DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.`B2CCommissionsTable` ADD COLUMN CommType ENUM('F','R') DEFAULT 'F'");
            // VendorAccount and MBankingExpensesAccount, with their indexes and constraints, were
            // already queued above; on this pass each is rejected as existing unless the first
            // attempt failed.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN VendorAccount VARCHAR(20)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD INDEX xVAcc(ClassCode,VendorAccount)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD CONSTRAINT fxVAcc FOREIGN KEY(ClassCode,VendorAccount)  REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN MBankingExpensesAccount VARCHAR(20)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD INDEX xMBEA(ClassCode,MBankingExpensesAccount)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD CONSTRAINT fxMBEA FOREIGN KEY(ClassCode,MBankingExpensesAccount)  REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT");
            // MpesaFloatAcc follows the same order as the other account columns: column, then the
            // (ClassCode, MpesaFloatAcc) index, then the named foreign key, which refuses deleting
            // an account still set here.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN MpesaFloatAcc VARCHAR(20)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD INDEX idxMpesaFloatAcc(ClassCode,MpesaFloatAcc)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD CONSTRAINT fkeyMpesaFloatAcc FOREIGN KEY(ClassCode,MpesaFloatAcc)  REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT");
            arrSQLQueries.Add("ALTER TABLE Main.`B2CSettings` ADD COLUMN MpesaFloatDailyLimit DOUBLE DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.`B2CSettings` ADD COLUMN MpesaFloatPerTransaction DOUBLE DEFAULT 0");

            // Widens receipt to 50 characters; NOT NULL is restated so CHANGE COLUMN keeps it, and
            // the unique key over (receipt, details) carries on with the wider column.
            strSQL = "ALTER TABLE mpesa.mpesa_statements CHANGE COLUMN receipt receipt VARCHAR(50) NOT NULL";
            arrSQLQueries.Add(strSQL);

            // mbanking_transactions holds one row per mobile-banking request. ref_id is a unique
            // auto-increment number and no primary key is declared; api_request_id is required and
            // unique, while transaction_reference and loan_request_sys_refno are unique but
            // nullable, so any number of rows may leave them NULL. dbname and period_code are NOT
            // NULL without defaults and must be given on every insert.
            strSQL = "CREATE TABLE IF NOT EXISTS mbanking.mbanking_transactions(ref_id bigint(10) unsigned not null unique auto_increment,trans_timestamp timestamp not null default CURRENT_TIMESTAMP,api_request_id VARCHAR(50) NOT NULL UNIQUE,phone_no VARCHAR(20) not null,class_code VARCHAR(20) DEFAULT 'BOSA',account_no varchar(20) ,amount double(15,2) not null default 0,";
            // reversed defaults to 'N' and the three commission columns to 0, so a row inserted
            // without them counts as not reversed and without commission.
            strSQL += "device_identifier_type varchar(20) not null default 'MSISDN',device_identifier varchar(100) not null,transaction_reference varchar(100) unique,doc_no varchar(100),request_date datetime,category varchar(100),trans_type varchar(50) not null,transaction_description text,transaction_status varchar(20),notes text,reversed enum('Y','N') not null default 'N',mnocomms double(15,2) not null default 0,saccocomms double(15,2) not null default 0,vendorcomms double(15,2) not null default 0,";
            strSQL += "employer_code varchar(20),payroll_no varchar(20),source_reference varchar(50),request_application varchar(50),source_application varchar(50),ift_account_no varchar(20),ift_scheme_code varchar(20),ift_loan_serial_no varchar(20),loan_request_sys_refno varchar(20) unique,dbname varchar(20) not null,period_code varchar(2) not null,mpesa_doc_no varchar(100),destination_reference varchar(100),sender_name varchar(100),beneficiary_account varchar(100),loan_type_id VARCHAR(5),beneficiary_identifier_type VARCHAR(50),beneficiary_identifier VARCHAR(50),beneficiary_name VARCHAR(100),beneficiary_other_details TEXT,";
            // idxtypenstatus covers (trans_type, transaction_status), so a query filtering on
            // trans_type alone can also use it through its leftmost column.
            strSQL += "index idxphoneno(phone_no),index idxtransstamp(trans_timestamp),index idxaccno(account_no),index idxclass_accno(class_code,account_no),index idxclass_iftaccno(class_code,ift_account_no),index idxift_scheme_code(ift_scheme_code),index idxdevice_identifier_type(device_identifier_type),index idxloan_request_sys_refno(loan_request_sys_refno),index idxdevice_identifier(device_identifier),index idxtrans_type(trans_type),index idxtransaction_status(transaction_status),index idxtypenstatus(trans_type,transaction_status),index idxreversed(reversed),index idxempnpayroll(employer_code,payroll_no),index idxrqstbeneficiary_identifier(beneficiary_identifier),";
            strSQL += "index idxsource_reference(source_reference),index xltid(loan_type_id),index idxmpesa_doc_no(mpesa_doc_no),index idxrqstdt(request_date),index idxdestination_reference(destination_reference),index idxbeneficiary_account(beneficiary_account),index idxdocno(doc_no), ";
            // Four foreign keys tie the row to the member by (employer_code, payroll_no), to the
            // account and the inter-account target through (class_code, account) in AccountsList,
            // and to the target saving scheme. All are ON DELETE RESTRICT, so none of those
            // parents can be deleted while a transaction names it; a NULL in any referencing
            // column skips that check.
            strSQL += "FOREIGN KEY(employer_code,payroll_no) references Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE RESTRICT,FOREIGN KEY(class_code,account_no) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,FOREIGN KEY(class_code,ift_account_no) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE RESTRICT,FOREIGN KEY(ift_scheme_code) REFERENCES Main.SavingSchemes(SchemeCode) ON UPDATE CASCADE ON DELETE RESTRICT )ENGINE=INNODB";
            arrSQLQueries.Add(strSQL);

            // A second RowID definition, placed FIRST; it only lands if the earlier RowID addition
            // did not.
            strSQL = "ALTER TABLE Main.MPESASettings ADD COLUMN RowID INT NOT NULL UNIQUE AUTO_INCREMENT FIRST";
            arrSQLQueries.Add(strSQL);
            // PaybillNo is UNIQUE and NOT NULL with DEFAULT 1, so adding it gives every existing
            // row the value 1: with zero or one settings row it succeeds, with two or more the
            // unique key is violated and the addition fails and is skipped.
            strSQL = "ALTER TABLE Main.MPESASettings ADD COLUMN PaybillNo VARCHAR(20) UNIQUE NOT NULL DEFAULT 1";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN transaction_receiver_details_identifier_type VARCHAR(20) DEFAULT NULL ";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN transaction_receiver_details_identifier VARCHAR(20) DEFAULT NULL ";
            arrSQLQueries.Add(strSQL);

            // This check runs now, while the list is still being built, so it sees
            // mbanking_transactions as it was before any queued statement has executed. On a
            // server where the table does not exist yet, the CREATE queued above already gives
            // beneficiary_account VARCHAR(100).
            try
            {
                // Reads the current maximum length of beneficiary_account from information_schema;
                // the DAL returns it as text, so it is validated before conversion.
                string strColumnLength = mDAL.GetTableCellValue("SELECT CHARACTER_MAXIMUM_LENGTH FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = 'mbanking' AND TABLE_NAME = 'mbanking_transactions' AND COLUMN_NAME = 'beneficiary_account'", "StartDBUpdateMinRequiredForMBanking", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\MBankingDBUpdate.cs", 346);
                // The widening is queued only when Utils.IsPositiveIntegerOrZero accepts the text
                // and the value is under 100: a length of 50 queues it, 100 or more does not. The
                // && means Convert.ToInt32 is reached only for text the check has accepted.
                if (Utils.IsPositiveIntegerOrZero(strColumnLength) && Convert.ToInt32(strColumnLength) < 100)
                {
                    strSQL = "ALTER TABLE mbanking.mbanking_transactions CHANGE COLUMN beneficiary_account beneficiary_account VARCHAR(100)";
                    arrSQLQueries.Add(strSQL);
                }
            }
            catch (Exception)
            {
                // If the lookup or conversion throws, the widening is queued anyway; changing a
                // column that is already VARCHAR(100) to VARCHAR(100) alters nothing.
                strSQL = "ALTER TABLE mbanking.mbanking_transactions CHANGE COLUMN beneficiary_account beneficiary_account VARCHAR(100)";
                arrSQLQueries.Add(strSQL);
            }

            // These additions give a table made by an older, shorter definition the columns the
            // full CREATE above already has; on a table made by that CREATE each is rejected as a
            // duplicate column.
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN vendorcomms double(15, 2) not null default 0";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN beneficiary_identifier_type VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN beneficiary_identifier VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN beneficiary_name VARCHAR(100)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN beneficiary_other_details TEXT";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN loan_type_id VARCHAR(5)";
            arrSQLQueries.Add(strSQL);
            // The CHANGE COLUMN statements from here restate notes, doc_no, mpesa_doc_no,
            // destination_reference, category and transaction_description at their current types;
            // on a table from the CREATE above they change nothing, on an older one they widen the
            // columns.
            strSQL = "ALTER TABLE mbanking.mbanking_transactions CHANGE COLUMN notes notes text";
            arrSQLQueries.Add(strSQL);
            strSQL = "alter table mbanking.mbanking_transactions change column doc_no doc_no varchar(100)";
            arrSQLQueries.Add(strSQL);
            strSQL = "alter table mbanking.mbanking_transactions change column mpesa_doc_no mpesa_doc_no varchar(100)";
            arrSQLQueries.Add(strSQL);
            strSQL = "alter table mbanking.mbanking_transactions change column destination_reference destination_reference varchar(100)";
            arrSQLQueries.Add(strSQL);
            strSQL = "alter table mbanking.mbanking_transactions change column category category varchar(100)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions CHANGE COLUMN transaction_description transaction_description text";
            arrSQLQueries.Add(strSQL);
            // The four index additions from here are rejected by name (xltid, idxtypenstatus,
            // idxrqstdt, idxrqstbeneficiary_identifier) when the CREATE above has already made
            // them.
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD INDEX xltid(loan_type_id)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD index idxtypenstatus(trans_type, transaction_status)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD INDEX idxrqstdt(request_date)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD INDEX idxrqstbeneficiary_identifier(beneficiary_identifier)";
            arrSQLQueries.Add(strSQL);
            // The receiver_* and sender_* columns are not in the CREATE above, except sender_name,
            // so apart from that one these statements are what adds them on every server.
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN receiver_identifier_type VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN receiver_identifier VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN receiver_account VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN receiver_name VARCHAR(100)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN receiver_other_details TEXT";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN sender_identifier_type VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN sender_identifier VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN sender_account VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN sender_name VARCHAR(100)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN sender_other_details TEXT";
            arrSQLQueries.Add(strSQL);
            // C2BPostedToDisbursementAcc starts at 'N' for every existing transaction and gets its
            // own index in the next statement.
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN C2BPostedToDisbursementAcc ENUM('Y','N') NOT NULL DEFAULT 'N'";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD INDEX xC2BPTD(C2BPostedToDisbursementAcc) ";
            arrSQLQueries.Add(strSQL);
            // originator_id is UNIQUE but nullable: existing rows all receive NULL and do not
            // clash, while two new rows with the same originator_id are refused.
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN originator_id VARCHAR(150) UNIQUE";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN transaction_date_time DATETIME";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN product_id VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE mbanking.mbanking_transactions ADD COLUMN command VARCHAR(50)";
            arrSQLQueries.Add(strSQL);
            // Per-number controls on MPESANumbers: every existing number starts active ('Y') with
            // zero daily and per-transaction limits.
            strSQL = "ALTER TABLE Main.MPESANumbers ADD COLUMN IsActive ENUM('Y','N') NOT NULL DEFAULT 'Y'";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE Main.MPESANumbers ADD COLUMN LoginFlag VARCHAR(50)DEFAULT 'Y'";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE Main.MPESANumbers ADD COLUMN MaxAllowedPerDayAmount DOUBLE(15,2) NOT NULL DEFAULT 0.00";
            arrSQLQueries.Add(strSQL);
            strSQL = "ALTER TABLE Main.MPESANumbers ADD COLUMN MaxAllowedPerTransaction DOUBLE(15,2) NOT NULL DEFAULT 0.00";
            arrSQLQueries.Add(strSQL);
            // FLUSH TABLES closes all open tables and empties the table cache; it changes no
            // schema, and is queued twice.
            strSQL = "FLUSH TABLES";
            arrSQLQueries.Add(strSQL);
            strSQL = "FLUSH TABLES";
            arrSQLQueries.Add(strSQL);

            // MBankingSettings declares plain keys only and no foreign keys, so its account and
            // default-code columns are not checked against other tables; created without IF NOT
            // EXISTS, so only the first run makes it.
            arrSQLQueries.Add("CREATE TABLE mbanking.`MBankingSettings` (`ClassCode` varchar(20) NOT NULL,`C2BAccount` varchar(20) NOT NULL,`B2CAccount` varchar(20) DEFAULT NULL,`CommissionAccount` varchar(20) NOT NULL,`CommissionAmount` double(7,2) DEFAULT '0.00',`ThirdPartyAccount` varchar(20) DEFAULT NULL,`ThirdPartyComm` double(7,2) DEFAULT '0.00',`SuspenseAcc` varchar(20) DEFAULT NULL,`DefaultSavingsAccountType` varchar(25) DEFAULT NULL,`DefaultBranchCode` varchar(10) DEFAULT NULL,`DefaultMemberNoPrefix` varchar(10) DEFAULT NULL,`DefaultEmployerCode` varchar(20) DEFAULT NULL,`DefaultCategoryCode` varchar(20) DEFAULT NULL,`AirtimeSalesAccount` varchar(25) DEFAULT NULL,`SchoolFeesCollectionAccount` varchar(20) DEFAULT NULL,KEY `ndxControlAcc` (`ClassCode`,`C2BAccount`),KEY `ndxCommAcc` (`ClassCode`,`CommissionAccount`),KEY `ndxSuspAcc` (`ClassCode`,`SuspenseAcc`),KEY `fkMBankingDefBranchCode` (`DefaultBranchCode`),KEY `fkMBankingDefEmpCode` (`DefaultEmployerCode`),KEY `fkMBankingDefCatCode` (`DefaultCategoryCode`),KEY `MBankingSettingsB2CAcc` (`ClassCode`,`B2CAccount`),KEY `fkMBankingAirtileAcc` (`AirtimeSalesAccount`),KEY `fkMBankingSchFeesAcc` (`SchoolFeesCollectionAccount`)) ENGINE=InnoDB");

            // Gives the settings rows a unique auto-increment number; rows present when the column
            // is added are numbered in turn.
            arrSQLQueries.Add("ALTER TABLE mbanking.`MBankingSettings` ADD COLUMN RowID INT(5) NOT NULL UNIQUE AUTO_INCREMENT");

            // A shorter MBankingCharges definition without AUTO_INCREMENT or MinPerSession; it
            // only creates a table when none exists by now, which is not the case once the first
            // MBankingCharges CREATE has succeeded.
            arrSQLQueries.Add("CREATE TABLE mbanking.`MBankingCharges` (`TransactionType` int(11) NOT NULL,`TransactionName` varchar(200) NOT NULL,`Narration` varchar(200) DEFAULT NULL,`Commission` double(15,4) NOT NULL DEFAULT '0.0000',`VendorCommission` double(15,4) NOT NULL DEFAULT '0.0000',`IntrOnly` smallint(6) NOT NULL DEFAULT '0',`MBankingCommType` enum('F','P','C') NOT NULL DEFAULT 'F',`MNOCharge` double(15,4) NOT NULL DEFAULT '0.0000',`MNOChargeType` enum('F','P','C') NOT NULL DEFAULT 'F',`MaxPerSession` double(15,4) NOT NULL DEFAULT '0.0000',`MaxPerDay` double(15,4) NOT NULL DEFAULT '0.0000',`IsActive` smallint(6) NOT NULL DEFAULT '1',PRIMARY KEY (`TransactionType`)) ENGINE=InnoDB");
            // Seeds ids 1 to 34 with explicit TransactionType values and a column list, so the
            // values do not depend on column order and MaxPerDay keeps its default. This runs
            // after the renames and DELETEs above, so its 'FROM ACC' rows 30 to 32 go in as
            // written unless their id or name is already present; INSERT IGNORE skips only the
            // conflicting rows and keeps the rest.
            strSQL = "INSERT IGNORE INTO mbanking.`MBankingCharges`(TransactionType,TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,IsActive) VALUES";
            strSQL += "(1,'BALANCE ENQUIRY',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(2,'MINI STATEMENT',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            // Read against the column list, WITHDRAWAL gets Commission 45, VendorCommission 10,
            // MNOChargeType 'C', MinPerSession 70000, MaxPerSession 140000 and IsActive 0, so it
            // is seeded inactive.
            strSQL += "(3,'WITHDRAWAL',NULL,45.0000,10.0000,0,'F',0.0000,'C',70000.0000,140000.0000,0),";
            strSQL += "(4,'DEPOSIT',NULL,0.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(5,'TRANSFER TO ACCOUNT (OWN)',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(6,'TRANSFER TO ACCOUNT (OTHER)',NULL,50.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(9,'LOAN REQUEST',NULL,50.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(13,'CHEQUE BK REQUEST',NULL,50.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(14,'STOP CHEQUE',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            // AIRTIME TOPUP is the only seeded charge besides DEPOSIT whose VendorCommission is 0.
            strSQL += "(15,'AIRTIME TOPUP',NULL,5.0000,0.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(16,'BANKERS CHQ REQUEST',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(17,'BILL PAYMENT',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,20000.0000,1),";
            strSQL += "(18,'ACCOUNT TO BANK',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,20000.0000,1),";
            strSQL += "(19,'REQUEST ADVANCE',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(21,'BUY SHARES',NULL,30.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(30,'PAY LOAN FROM ACC',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(31,'BUY SHARES FROM ACC',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(32,'BUY DEPOSITS FROM ACC',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(33,'CHECK LOAN LIMIT',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1),";
            strSQL += "(34,'GUARANTORSHIP ABILITY ENQUIRY',NULL,20.0000,10.0000,0,'F',0.0000,'F',0.0000,0.0000,1)";
            arrSQLQueries.Add(strSQL);

            // B2C_pesa_log keeps one row per payment request, keyed by transaction_id and unique
            // on originator_id, so a second request with the same originator_id is refused;
            // pesa_type records the direction as PESA_IN or PESA_OUT.
            strSQL = "CREATE TABLE IF NOT EXISTS mbanking.`B2C_pesa_log` (  `transaction_id` BIGINT(20) UNSIGNED NOT NULL AUTO_INCREMENT,  `originator_id` VARCHAR(100) NOT NULL,  `pesa_id` BIGINT(20) UNSIGNED DEFAULT NULL,  `server_id` BIGINT(20) UNSIGNED DEFAULT NULL,  `pesa_product_id` BIGINT(20) UNSIGNED NOT NULL,  `pesa_charge` VARCHAR(20) NOT NULL,  `pesa_charge_applied` VARCHAR(20) DEFAULT NULL,  `pesa_status_code` INT(10) UNSIGNED NOT NULL,  `pesa_status_description` VARCHAR(200) DEFAULT NULL,  `pesa_status_date` DATETIME NOT NULL,  `source_type` VARCHAR(50) NOT NULL,  `source_identifier` VARCHAR(100) NOT NULL,  `source_account` VARCHAR(100) NOT NULL,";
            strSQL += "`source_name` VARCHAR(200) NOT NULL,  `source_other_details` VARCHAR(1000) NOT NULL,  `sender_type` VARCHAR(50) NOT NULL,  `sender_identifier` VARCHAR(100) NOT NULL,  `sender_account` VARCHAR(100) NOT NULL,  `sender_name` VARCHAR(200) NOT NULL,  `sender_other_details` VARCHAR(1000) NOT NULL,  `receiver_type` VARCHAR(50) NOT NULL,  `receiver_identifier` VARCHAR(100) NOT NULL,  `receiver_account` VARCHAR(100) NOT NULL,  `receiver_name` VARCHAR(200) NOT NULL,  `receiver_other_details` VARCHAR(1000) NOT NULL,  `beneficiary_type` VARCHAR(50) NOT NULL,  `beneficiary_identifier` VARCHAR(100) NOT NULL,  `beneficiary_account` VARCHAR(100) NOT NULL,  `beneficiary_name` VARCHAR(200) NOT NULL,";
            strSQL += "`beneficiary_other_details` VARCHAR(1000) NOT NULL,  `remark` VARCHAR(200) NOT NULL,  `currency` VARCHAR(10) NOT NULL,  `amount` DOUBLE(20,5) NOT NULL,  `pesa_type` ENUM('PESA_IN','PESA_OUT') NOT NULL,  `pesa_action` ENUM('C2B','B2C','B2B','C2C') NOT NULL,  `pesa_command` VARCHAR(100) NOT NULL,  `pesa_sensitivity` ENUM('NORMAL','PERSONAL','PRIVATE','CONFIDENTIAL') NOT NULL,  `pesa_category` VARCHAR(30) NOT NULL,  `pesa_priority` INT(10) UNSIGNED NOT NULL,  `pesa_send_count` INT(10) UNSIGNED NOT NULL,  `pesa_request_application` VARCHAR(30) DEFAULT NULL,  `pesa_request_correlation_id` VARCHAR(50) DEFAULT NULL,  `pesa_source_application` VARCHAR(30) DEFAULT NULL,  `pesa_source_reference` VARCHAR(50) DEFAULT NULL,";
            strSQL += "`pesa_destination_reference` VARCHAR(50) DEFAULT NULL,  `pesa_xml_data` VARCHAR(2000) DEFAULT NULL,  `schedule_pesa` ENUM('YES','NO') NOT NULL,  `date_scheduled` DATETIME DEFAULT NULL,  `pesa_send_integrity_hash` VARCHAR(100) DEFAULT NULL,  `pesa_response` VARCHAR(30) DEFAULT NULL,  `pesa_response_code` INT(10) UNSIGNED DEFAULT NULL,  `pesa_response_description` VARCHAR(1000) DEFAULT NULL,  `pesa_response_xml_data` VARCHAR(2000) DEFAULT NULL,  `pesa_response_date` DATETIME DEFAULT NULL,  `pesa_response_integrity_hash` VARCHAR(100) DEFAULT NULL,  `pesa_result` VARCHAR(30) DEFAULT NULL,  `pesa_result_code` INT(10) UNSIGNED DEFAULT NULL,  `pesa_result_description` VARCHAR(1000) DEFAULT NULL,  `pesa_result_xml_data` VARCHAR(2000) DEFAULT NULL, ";
            // pesa_result_submit_status starts at 'PENDING' and can hold only the six listed
            // states; posted and processed both start at 'N'.
            strSQL += "`pesa_result_date` DATETIME DEFAULT NULL,  `pesa_result_integrity_hash` VARCHAR(100) DEFAULT NULL,  `pesa_result_submit_count` INT(10) UNSIGNED DEFAULT NULL,  `pesa_result_submit_status` ENUM('PENDING','PROGRESS','ERROR','FAILED','COMPLETED','REVERSED') DEFAULT 'PENDING',  `pesa_result_submit_description` VARCHAR(1000) DEFAULT NULL,  `pesa_result_submit_date` DATETIME DEFAULT NULL,  `pesa_general_flag` VARCHAR(20) DEFAULT NULL,  `transaction_source` ENUM('USSD','MAPP','WEB','OTHER') NOT NULL,  `transaction_source_reference` VARCHAR(50) NOT NULL,  `transaction_date` DATETIME NOT NULL,  `date_created` DATETIME NOT NULL,  `class_code` VARCHAR(20) DEFAULT NULL,  `account_no` VARCHAR(20) DEFAULT NULL,  `posted` ENUM('Y','N') DEFAULT 'N', ";
            strSQL += "`processed` ENUM('Y','N') DEFAULT 'N',  `trans_status` ENUM('OK','DENIED') DEFAULT NULL,  `mno_comm` DOUBLE DEFAULT '0',  `sacco_comm` DOUBLE DEFAULT '0',  `MpesaReceiptUpdated` ENUM('Y','N') DEFAULT 'N',  `Reversed` ENUM('Y','N') DEFAULT 'N',  `status_reason` VARCHAR(500) DEFAULT '',  `utility_account` VARCHAR(20) DEFAULT NULL,  `comm_account` VARCHAR(20) DEFAULT NULL,  `tax_account` VARCHAR(20) DEFAULT NULL,  `tax_amount` DOUBLE(15,2) DEFAULT '0.00',  PRIMARY KEY (`transaction_id`),  UNIQUE KEY `originator_id` (`originator_id`),  KEY `index_pesa_log_transaction_id` (`transaction_id`),  KEY `index_pesa_log_originator_id` (`originator_id`),  KEY `index_pesa_log_pesa_id` (`pesa_id`),";
            strSQL += "KEY `index_pesa_log_server_id` (`server_id`),  KEY `index_pesa_log_pesa_product_id` (`pesa_product_id`),  KEY `index_pesa_log_pesa_charge` (`pesa_charge`),  KEY `index_pesa_log_pesa_charge_applied` (`pesa_charge_applied`),  KEY `index_pesa_log_pesa_status_code` (`pesa_status_code`),  KEY `index_pesa_log_pesa_status_date` (`pesa_status_date`),  KEY `index_pesa_log_source_type` (`source_type`),  KEY `index_pesa_log_source_identifier` (`source_identifier`),  KEY `index_pesa_log_source_account` (`source_account`),  KEY `index_pesa_log_source_name` (`source_name`),  KEY `index_pesa_log_sender_type` (`sender_type`),  KEY `index_pesa_log_sender_identifier` (`sender_identifier`),  KEY `index_pesa_log_sender_account` (`sender_account`), ";
            strSQL += "KEY `index_pesa_log_sender_name` (`sender_name`),  KEY `index_pesa_log_receiver_type` (`receiver_type`),  KEY `index_pesa_log_receiver_identifier` (`receiver_identifier`),  KEY `index_pesa_log_receiver_account` (`receiver_account`),  KEY `index_pesa_log_receiver_name` (`receiver_name`),  KEY `index_pesa_log_beneficiary_type` (`beneficiary_type`),  KEY `index_pesa_log_beneficiary_identifier` (`beneficiary_identifier`),  KEY `index_pesa_log_beneficiary_account` (`beneficiary_account`),  KEY `index_pesa_log_beneficiary_name` (`beneficiary_name`),  KEY `index_pesa_log_currency` (`currency`),  KEY `index_pesa_log_amount` (`amount`),  KEY `index_pesa_log_pesa_type` (`pesa_type`),  KEY `index_pesa_log_pesa_action` (`pesa_action`), ";
            strSQL += "KEY `index_pesa_log_pesa_command` (`pesa_command`),  KEY `index_pesa_log_pesa_sensitivity` (`pesa_sensitivity`),  KEY `index_pesa_log_pesa_category` (`pesa_category`),  KEY `index_pesa_log_pesa_priority` (`pesa_priority`),  KEY `index_pesa_log_pesa_send_count` (`pesa_send_count`),  KEY `index_pesa_log_source_reference` (`pesa_source_reference`),  KEY `index_pesa_log_destination_reference` (`pesa_destination_reference`),  KEY `index_pesa_log_schedule_pesa` (`schedule_pesa`),  KEY `index_pesa_log_date_scheduled` (`date_scheduled`),  KEY `index_pesa_log_pesa_response_date` (`pesa_response_date`),  KEY `index_pesa_log_pesa_result_date` (`pesa_result_date`),  KEY `index_pesa_log_pesa_result_submit_count` (`pesa_result_submit_count`), ";
            strSQL += "KEY `index_pesa_log_pesa_result_submit_status` (`pesa_result_submit_status`),  KEY `index_pesa_log_pesa_result_submit_date` (`pesa_result_submit_date`),  KEY `index_pesa_log_pesa_general_flag` (`pesa_general_flag`),  KEY `index_pesa_log_transaction_date` (`transaction_date`),  KEY `index_pesa_log_date_created` (`date_created`),  KEY `index_pesa_log_transaction_source` (`transaction_source`),  KEY `index_pesa_log_transaction_source_reference` (`transaction_source_reference`),  KEY `index_pesa_log_class_code` (`class_code`),  KEY `index_pesa_log_account_no` (`account_no`),  KEY `index_pesa_log_posted` (`posted`),  KEY `index_pesa_log_processed` (`processed`),  KEY `index_pesa_log_trans_status` (`trans_status`),";
            // Only the utility, commission and tax account columns carry foreign keys, each paired
            // with class_code into Main.AccountsList; when class_code or the account column is
            // NULL, MySQL skips that check.
            strSQL += "KEY `index_pesa_log_mno_comm` (`mno_comm`),  KEY `index_pesa_log_sacco_comm` (`sacco_comm`),  KEY `index_pesa_log_MpesaReceiptUpdated` (`MpesaReceiptUpdated`),  KEY `index_pesa_log_Reversed` (`Reversed`),  KEY `index_pesa_log_status_reason` (`status_reason`),  KEY `idxClassCodeUtilAcc` (`class_code`,`utility_account`),  KEY `idxClassCodeCommAcc` (`class_code`,`comm_account`),  KEY `idxClassCodeTaxAcc` (`class_code`,`tax_account`),  KEY `index_pesa_log_request_application` (`pesa_request_application`),  CONSTRAINT `fkeyCommAcc` FOREIGN KEY (`class_code`, `comm_account`) REFERENCES `Main`.`AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE,  CONSTRAINT `fkeyTaxAcc` FOREIGN KEY (`class_code`, `tax_account`) REFERENCES `Main`.`AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE, ";
            strSQL += "CONSTRAINT `fkeyUtilAcc` FOREIGN KEY (`class_code`, `utility_account`) REFERENCES `Main`.`AccountsList` (`ClassCode`, `UserCode`) ON UPDATE CASCADE) ENGINE=INNODB; ";
            arrSQLQueries.Add(strSQL);

            // ShortCode is unique on its own as well as part of the (ClassCode, AccountNo,
            // ShortCode) primary key, so a short code belongs to one account at most while an
            // account may hold several. Deleting the account from MembersAccounts deletes its
            // short codes, and Activated starts at 'N'.
            strSQL = "CREATE TABLE IF NOT EXISTS mbanking.CustomerAccountsShortCode(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,ClassCode VARCHAR(20) NOT NULL DEFAULT 'BOSA',AccountNo VARCHAR(20) NOT NULL,ShortCode VARCHAR(10) NOT NULL UNIQUE,ShortCodeName VARCHAR(200) NOT NULL,Activated ENUM('Y','N') DEFAULT 'N' NOT NULL,ActivatedBy VARCHAR(20),ActivatedDate DATETIME,CreatedBy VARCHAR(20) NOT NULL,CreatedDate DATETIME,Disabled ENUM('Y','N') DEFAULT 'N',DisableDate DATETIME,DisableReasons TEXT,DisableUser VARCHAR(20),Notes TEXT,Transacted ENUM('Y','N') DEFAULT 'N',PhoneNo VARCHAR(20),INDEX(ClassCode,AccountNo),INDEX(ShortCode),INDEX(AccountNo),PRIMARY KEY(ClassCode,AccountNo,ShortCode),FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB";
            arrSQLQueries.Add(strSQL);

            // PhoneNo is already in the CREATE above; this addition only lands on a table made
            // without it.
            strSQL = "ALTER TABLE mbanking.CustomerAccountsShortCode ADD COLUMN PhoneNo VARCHAR(20)";
            arrSQLQueries.Add(strSQL);

            // DenyMobileLoans is a SMALLINT flag that starts at 0 for every existing number.
            arrSQLQueries.Add("ALTER TABLE Main.MPESANumbers ADD COLUMN DenyMobileLoans smallint(6) NOT NULL DEFAULT '0'");
            arrSQLQueries.Add("ALTER TABLE Main.MPESANumbers ADD COLUMN IMSI varchar(50) DEFAULT NULL");
            // Restates IMSI with the same type; on a column that already matches, nothing changes.
            arrSQLQueries.Add("ALTER TABLE Main.MPESANumbers CHANGE COLUMN IMSI IMSI varchar(50) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE Main.MPESANumbers ADD COLUMN APP_ID varchar(50) DEFAULT NULL");
            // UtilityAcc, its index and its constraint are queued a third time; each is rejected
            // where an earlier attempt succeeded.
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD COLUMN UtilityAcc VARCHAR(20) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD INDEX idxB2CUtilAcc(ClassCode,UtilityAcc)");
            arrSQLQueries.Add("ALTER TABLE Main.B2CSettings ADD CONSTRAINT fKeyB2CUtilityAcc FOREIGN KEY(ClassCode,UtilityAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE");

            //sms database
            arrSQLQueries.Add("CREATE DATABASE IF NOT EXISTS `SMS`");
            // A narrower message log than mbanking.msg_log, again with no key, so repeated
            // messages are all stored.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS SMS.msg_log(msg_product_id VARCHAR(100),apply_transaction_charge VARCHAR(10),msg_status_code INT,msg_status_description VARCHAR(100),msg_status_date DATETIME,sender VARCHAR(50),receiver VARCHAR(50),msg TEXT,msg_type VARCHAR(20),msg_source_reference VARCHAR(100),msg_destination_reference VARCHAR(100),msg_xml_data TEXT,msg_priority INT,msg_send_count INT NOT NULL DEFAULT 0,schedule_msg VARCHAR(10),date_scheduled DATETIME,msg_send_integrity_hash VARCHAR(255),msg_response_xml_data TEXT,msg_response_integrity_hash VARCHAR(255),transaction_date DATETIME,date_created DATETIME)ENGINE=INNODB");
            // No primary key; uniqueness over (ChargeName, AccountCode) comes from the key added
            // in the next statement, which fails and is skipped while duplicate pairs exist.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS SMS.SMSCHARGESSPECIAL(ChargeName VARCHAR(100) NOT NULL,Amount DOUBLE(15,2) NOT NULL DEFAULT 0,ClassCode VARCHAR(20),AccountCode VARCHAR(25) NOT NULL)ENGINE=INNODB");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSCHARGESSPECIAL ADD UNIQUE KEY kyAcCodeChargeName(ChargeName,AccountCode)");
            // Built piece by piece: every piece up to the last constraint ends with a comma, and a
            // missing one would make the whole CREATE fail inside ExecuteQuery. InterfaceName is
            // the primary key, and deleting the referenced AccountsList row deletes its interface
            // row.
            strSQL = "CREATE TABLE IF NOT EXISTS SMS.SMSAccountsInterface (";
            strSQL += "`InterfaceName` varchar(100) NOT NULL DEFAULT '',";
            strSQL += "`AccountCode` varchar(20) NOT NULL DEFAULT '',";
            strSQL += "`ClassCode` varchar(10) NOT NULL DEFAULT '',";
            strSQL += "`Amount` decimal(15,2) NOT NULL DEFAULT '0.00',";
            strSQL += "PRIMARY KEY (`InterfaceName`),";
            strSQL += "KEY `xA` (`ClassCode`,`AccountCode`),";
            strSQL += "CONSTRAINT `SMSAccountsInterface_ibfk_1` FOREIGN KEY (`ClassCode`, `AccountCode`) REFERENCES `Main`.`AccountsList` (`ClassCode`, `UserCode`) ON DELETE CASCADE ON UPDATE CASCADE ";
            strSQL += ") ENGINE=InnoDB";
            arrSQLQueries.Add(strSQL);

            // One row per (guarantor member, loan serial) pair; only GMemberNo is checked against
            // MembersMasterFile, and LoanSerialNumber has no foreign key.
            strSQL = "CREATE TABLE IF NOT EXISTS SMS.SMSGuarantors (";
            strSQL += "`GMemberNo` varchar(20) NOT NULL,";
            strSQL += "`LoanSerialNumber` varchar(20) NOT NULL,";
            strSQL += "PRIMARY KEY (`GMemberNo`,`LoanSerialNumber`),";
            strSQL += "KEY `GMemberNo` (`GMemberNo`),";
            strSQL += "KEY `idxGMno` (`GMemberNo`),";
            strSQL += "KEY `idxLSerial` (`LoanSerialNumber`),";
            strSQL += "CONSTRAINT `SMSGuarantors_ibfk_1` FOREIGN KEY (`GMemberNo`) REFERENCES `Main`.`MembersMasterFile` (`MemberNo`) ON UPDATE CASCADE";
            strSQL += ") ENGINE=InnoDB";
            arrSQLQueries.Add(strSQL);

            // No primary key is declared; trans_id is auto-increment and unique. acted_upon starts
            // at 1, Posted at 'N', and date_arrived is filled by the server when a row is
            // inserted.
            strSQL = "CREATE TABLE IF NOT EXISTS SMS.SMSOUTNEW( ";
            strSQL += "`trans_id` int(11) NOT NULL AUTO_INCREMENT, ";
            strSQL += "`sms_detail` text, ";
            strSQL += "`msisdn` varchar(20) DEFAULT NULL, ";
            strSQL += "`acted_upon` int(11) DEFAULT '1', ";
            strSQL += "`acted_upon_date` datetime DEFAULT NULL, ";
            strSQL += "`date_arrived` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP, ";
            strSQL += "`Posted` enum('Y','N') DEFAULT 'N', ";
            strSQL += "`ServiceName` varchar(100) DEFAULT NULL, ";
            strSQL += "`EmployerCode` varchar(20) DEFAULT NULL, ";
            strSQL += "`PayrollNo` varchar(20) DEFAULT NULL, ";
            strSQL += "`ErrorText` varchar(10) DEFAULT NULL, ";
            strSQL += "`LoaneeMemberNo` varchar(200) DEFAULT NULL, ";
            strSQL += "UNIQUE KEY `trans_id` (`trans_id`), ";
            strSQL += "KEY `xEP` (`EmployerCode`,`PayrollNo`), ";
            strSQL += "KEY `msisdn` (`msisdn`), ";
            strSQL += "KEY `acted_upon_date` (`acted_upon_date`), ";
            strSQL += "KEY `idx` (`acted_upon`) ";
            strSQL += ") ENGINE=InnoDB";
            arrSQLQueries.Add(strSQL);

            // ServiceCode is exactly three characters and unique; a new service starts 'ACTIVE'
            // with Amount 0.00.
            strSQL = "CREATE TABLE IF NOT EXISTS SMS.SMSServices ( ";
            strSQL += "`ServiceName` varchar(100) NOT NULL DEFAULT '', ";
            strSQL += "`ServiceCode` char(3) NOT NULL DEFAULT '', ";
            strSQL += "`Status` enum('ACTIVE','DISABLED') NOT NULL DEFAULT 'ACTIVE', ";
            strSQL += "`Amount` decimal(15,2) NOT NULL DEFAULT '0.00', ";
            strSQL += "PRIMARY KEY (`ServiceName`), ";
            strSQL += "UNIQUE KEY `ServiceCode` (`ServiceCode`) ";
            strSQL += ") ENGINE=InnoDB";
            arrSQLQueries.Add(strSQL);

            // Key/value store with one row per Setting name; Value may be NULL.
            strSQL = "CREATE TABLE IF NOT EXISTS SMS.SMSSettings ( ";
            strSQL += "`Setting` varchar(200) NOT NULL DEFAULT '', ";
            strSQL += "`Value` varchar(200) DEFAULT NULL, ";
            strSQL += "PRIMARY KEY (`Setting`) ";
            strSQL += ") ENGINE=InnoDB";
            arrSQLQueries.Add(strSQL);

            // ChargeName is the primary key and ChargeID a separate unique auto-increment number;
            // the Active flag added next starts at 'Y'.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS SMS.SMSCHARGES(ChargeID INT UNSIGNED UNIQUE AUTO_INCREMENT NOT NULL,ChargeName VARCHAR(100) PRIMARY KEY NOT NULL,Amount DOUBLE DEFAULT 0) ENGINE=INNODB");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSCHARGES ADD COLUMN Active ENUM('Y','N') NOT NULL DEFAULT 'Y'");
            // Indexes signatory ID numbers, the column the signatory phone backfill near the end
            // of the list joins on.
            arrSQLQueries.Add("ALTER TABLE Main.MembersAccountsSignatories ADD INDEX idxIDNNo(ID_No)");
            // NOT NULL is restated because CHANGE COLUMN replaces the whole definition; the change
            // fails and is skipped if any ParamName is NULL.
            arrSQLQueries.Add("ALTER TABLE Main.OtherParams CHANGE COLUMN ParamName ParamName VARCHAR(200) NOT NULL");
            // Runs after the VARCHAR(100) change queued earlier, so ParamDescr ends at 200
            // characters.
            arrSQLQueries.Add("ALTER TABLE Main.OtherParams CHANGE COLUMN ParamDescr ParamDescr VARCHAR(200) DEFAULT ''");
            arrSQLQueries.Add("alter table Main.B2CSettings ADD COLUMN MNOChargeBelowAmount double DEFAULT '0'");
            // Second queuing of the operator table and its seed row; both are rejected once the
            // first pair has run.
            arrSQLQueries.Add("CREATE TABLE Main.MobileNetworkOperators(OperatorCode INT UNSIGNED PRIMARY KEY NOT NULL,OperatorName VARCHAR(40) NOT NULL)");
            arrSQLQueries.Add("INSERT INTO Main.MobileNetworkOperators(OperatorCode,OperatorName) VALUES('1','SAFARICOM LIMITED')");

            // Unique per (EmployerCode, PayrollNo, ServiceName), so a member can subscribe to
            // several services but to each only once. Deleting the member by employer and payroll
            // number deletes its subscriptions, while the MemberNo link only cascades updates.
            strSQL = "CREATE TABLE SMS.`SMSSubscribers` (";
            strSQL += "`EmployerCode` varchar(20) NOT NULL DEFAULT '',";
            strSQL += " `PayrollNo` varchar(20) NOT NULL DEFAULT '',";
            strSQL += "`ServiceName` varchar(100) NOT NULL DEFAULT '',";
            strSQL += "`MemberNo` varchar(20) DEFAULT NULL,";
            strSQL += "UNIQUE KEY `uniqueEmpPayService` (`EmployerCode`,`PayrollNo`,`ServiceName`),";
            strSQL += "KEY `EmployerCode` (`EmployerCode`,`PayrollNo`),";
            strSQL += "KEY `xSMScrmn` (`MemberNo`),";
            strSQL += "CONSTRAINT `SMSSubscribers_ibfk_1` FOREIGN KEY(`EmployerCode`, `PayrollNo`) REFERENCES `Main`.`MembersMasterFile` (`EmployerCode`, `PayrollNo`) ON DELETE CASCADE ON UPDATE CASCADE,";
            strSQL += "CONSTRAINT `SMSSubscribers_ibfk_2` FOREIGN KEY(`MemberNo`) REFERENCES `Main`.`MembersMasterFile` (`MemberNo`) ON UPDATE CASCADE";
            strSQL += ") ENGINE = InnoDB; ";
            arrSQLQueries.Add(strSQL);

            // The statements from here bring an older SMSSubscribers table to the same shape:
            // ServiceName is added before uniqueEmpPayService because that key covers it, and the
            // key named uniqueEmpPay, where present, is dropped before the new key is added over
            // (EmployerCode, PayrollNo, ServiceName).
            arrSQLQueries.Add("ALTER TABLE SMS.SMSSubscribers ADD COLUMN ServiceName VARCHAR(100) NOT NULL DEFAULT ''");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD INDEX xSvN(ServiceName)");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD INDEX xPst1(Posted)");
            arrSQLQueries.Add("ALTER TABLE Main.OptionalSettings CHANGE COLUMN Value Value VARCHAR(100)");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSSubscribers ADD COLUMN MemberNo VARCHAR(20) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSSubscribers ADD INDEX xSMScrmn(MemberNo) ");
            // ON DELETE RESTRICT refuses deleting a member still named in MemberNo; the index
            // added just before gives the foreign key its column index.
            arrSQLQueries.Add("ALTER TABLE SMS.SMSSubscribers ADD FOREIGN KEY fkxSMScrmn(MemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON UPDATE CASCADE ON DELETE RESTRICT");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSSubscribers ADD COLUMN ServiceName VARCHAR(100) NOT NULL DEFAULT ''");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSSubscribers DROP KEY uniqueEmpPay");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSSubscribers ADD UNIQUE uniqueEmpPayService(EmployerCode,PayrollNo,ServiceName)");
            // A unique key on LoanAccount fails while two loan types share a LoanAccount; the
            // error is dropped and the key stays absent. A second, differently named unique key on
            // the same column is queued after the per-year block.
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD UNIQUE KEY uniqLoanAccLoanTypes(LoanAccount) ");

            // Per-year block: every statement below is built for one financial-year database by
            // splicing fY.DBName into the SQL, so the same set is queued once per year, in the
            // order of financialYears.
            foreach (FinancialYear fY in financialYears)
            {
                string strMonth = "";
                for (int i = 1; i <= 12; i++)
                {
                    // Two-digit month suffix: 3 becomes "03" and 12 stays "12", so the loop
                    // reaches Transactions01 to Transactions12 and OtherTransactions01 to
                    // OtherTransactions12, 24 statements per year.
                    strMonth = i < 10 ? "0" + i.ToString() : i.ToString();
                    arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".Transactions" + strMonth + " ADD COLUMN BranchReportCode VARCHAR(10)");
                    arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".OtherTransactions" + strMonth + " ADD COLUMN BranchReportCode VARCHAR(10)");
                }

                // Outgoing mail queue per year: EMailSent starts 'N', while NumberOfAttempts has
                // no default and stays NULL until set.
                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".EMailOut(RefID INT NOT NULL PRIMARY KEY AUTO_INCREMENT,EMailFrom VARCHAR(200) NOT NULL,EMailTo VARCHAR(200) NOT NULL,EMailSubject VARCHAR(200) NOT NULL,EMailBody TEXT NOT NULL,AttachementPath TEXT,DateIn DATETIME,DateSent DATETIME,LastError TEXT,LastAttempt DATETIME,NumberOfAttempts INT(3),AuditUser VARCHAR(20),EMailSent ENUM('N','Y') DEFAULT 'N')ENGINE=INNODB";
                arrSQLQueries.Add(strSQL);

                // Requires EmployerCode and PayrollNo and checks them, and (ClassCode, AccountNo)
                // when set, against Main; RESTRICT stops a logged member or account from being
                // deleted. RefID is a unique auto-increment number with no primary key declared.
                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".MemberWebActivityLog(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,LogSource ENUM('XMOBI','WEB'),EmployerCode VARCHAR(20) NOT NULL ,PayrollNo VARCHAR(50) NOT NULL ,ClassCode VARCHAR(20),AccountNo VARCHAR(20),AuditDate  TIMESTAMP DEFAULT CURRENT_TIMESTAMP,Activity VARCHAR(200),Description VARCHAR(250),Charged ENUM('N','Y') NOT NULL DEFAULT 'N',ChargedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,DocDate DATETIME,DocNo VARCHAR(20),Chargeable ENUM('Y','N') NOT NULL DEFAULT 'Y',SIMCountryISO VARCHAR(200),SIMOperatorName VARCHAR(200),SIMOperatorCode VARCHAR(200),SIMSerialNumber VARCHAR(200),SessionID VARCHAR(200),RemoteIP VARCHAR(200),RemoteIPForwardedFor VARCHAR(200),PhoneNo VARCHAR(20),";
                strSQL += " INDEX(ClassCode,AccountNo),INDEX(EmployerCode,PayrollNo),FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE RESTRICT ON UPDATE CASCADE,FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE RESTRICT ON UPDATE CASCADE)ENGINE=INNODB";
                arrSQLQueries.Add(strSQL);
                // Moves LogSource from the two-value ENUM to VARCHAR(20); existing 'XMOBI' and
                // 'WEB' values carry over as text.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberWebActivityLog CHANGE COLUMN LogSource LogSource VARCHAR(20)";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberWebActivityLog ADD COLUMN ResponseDescription VARCHAR(200) DEFAULT NULL";
                arrSQLQueries.Add(strSQL);
                // Added nullable first, so existing log rows can take the column before it is made
                // mandatory.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberWebActivityLog ADD COLUMN RequestID VARCHAR(100) DEFAULT NULL";
                arrSQLQueries.Add(strSQL);
                // Backfills RequestID from RefID before the NOT NULL change below; without it,
                // rows still holding NULL would block that change. A row with RefID 57 gets
                // RequestID '57', and rows that already have a RequestID are left alone.
                strSQL = "UPDATE " + fY.DBName + ".MemberWebActivityLog SET RequestID=RefID WHERE RequestID IS NULL ";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberWebActivityLog CHANGE COLUMN RequestID RequestID VARCHAR(100) NOT NULL";
                arrSQLQueries.Add(strSQL);
                // Index on RequestID, added once the column is NOT NULL.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberWebActivityLog ADD INDEX xrqID(RequestID)";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberWebActivityLog ADD COLUMN IdentifierType VARCHAR(100) DEFAULT NULL";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberWebActivityLog ADD COLUMN IdentifierValue VARCHAR(100) DEFAULT NULL";
                arrSQLQueries.Add(strSQL);

                // MemberLoanApplication must come before the security, offset, guarantor, witness
                // and document tables below and before the LoanAppraisals constraint, because all
                // of them refer to its LoanRefNo. LoanRefNo is the primary key; RefID is a
                // separate unique auto-increment number.
                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".MemberLoanApplication(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
                strSQL += "LoanRefNo VARCHAR(20) NOT NULL PRIMARY KEY,";
                strSQL += "LoanTypeCode VARCHAR(20) NOT NULL,";
                strSQL += "MemberNo VARCHAR(20) NOT NULL,";
                strSQL += "LoanDate DATE NOT NULL,";
                strSQL += "RequestedAmount DOUBLE(15,2) DEFAULT 0 NOT NULL,";
                strSQL += "RepaymentPeriod INT NOT NULL DEFAULT 1,";
                strSQL += "RepaymentAmount DOUBLE(15,2) DEFAULT 0 NOT NULL,";
                // ProcessStatus is NOT NULL with no default, so each insert must name one of the
                // five states; a CHANGE COLUMN below restates the same list for tables made with
                // an older one.
                strSQL += "ProcessStatus ENUM('Pending','Submitted','Appraised','Rejected','UserCancelled') NOT NULL,";
                strSQL += "ProcessedBy VARCHAR(20) NOT NULL,";
                strSQL += "ProcessedDate DATE,";
                strSQL += "RejectionReason VARCHAR(200),";
                strSQL += "LoanPurpose VARCHAR(200),";
                strSQL += "Instructions VARCHAR(200),";
                strSQL += "LoanFormNo VARCHAR(20) DEFAULT NULL,";
                // ManagerApprovalStatus is likewise NOT NULL without a default and must be given
                // on insert.
                strSQL += "ManagerApprovalStatus ENUM('Pending','Rejected','Accepted') NOT NULL,";
                strSQL += "ManagerApprovalDate DATE,";
                strSQL += "ManagerComments VARCHAR(200),";
                strSQL += "ManagerMemberNo VARCHAR(20),";
                strSQL += "ExternalUserID VARCHAR(20),";
                strSQL += "SubmissionDate DATETIME,";
                strSQL += "NorminatedExternalUserID VARCHAR(20),INDEX idxPStatus(ProcessStatus),";
                // The foreign keys from here point at Main for members, external users and loan
                // types; all are ON DELETE RESTRICT, so a referenced member, user or loan type
                // cannot be deleted while an application names it.
                strSQL += "INDEX(MemberNo),FOREIGN KEY(MemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "INDEX(ManagerMemberNo),FOREIGN KEY(ManagerMemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "INDEX(ExternalUserID),FOREIGN KEY(ExternalUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "INDEX(NorminatedExternalUserID),FOREIGN KEY(NorminatedExternalUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "INDEX(LoanTypeCode),FOREIGN KEY(LoanTypeCode) REFERENCES Main.LoanTypes(LoanTypeCode) ON DELETE RESTRICT ON UPDATE CASCADE";
                strSQL += ")ENGINE=INNODB";
                arrSQLQueries.Add(strSQL);

                // One row per (LoanRefNo, SchemeCode) and per (LoanRefNo, FXDAccountNo), so a
                // scheme or account can back one application only once; NULL in either column does
                // not count against these keys. Deleting the application deletes its security
                // rows.
                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".MemberLoanApplicationFXDSecurity(";
                strSQL += "LoanRefNo VARCHAR(20) NOT NULL,";
                strSQL += "FXDType ENUM('S','F') NOT NULL,";
                strSQL += "SchemeCode VARCHAR(20) ,";
                strSQL += "FXDAccountNo VARCHAR(20) ,ClassCode VARCHAR(20) DEFAULT 'BOSA',";
                strSQL += "Balance DOUBLE(15,2) NOT NULL DEFAULT 0,";
                strSQL += "AmountToUse DOUBLE(15,2) NOT NULL DEFAULT 0,";
                strSQL += "UNIQUE KEY(LoanRefNo,SchemeCode),";
                strSQL += "UNIQUE KEY(LoanRefNo,FXDAccountNo),";
                strSQL += "INDEX(LoanRefNo),INDEX(SchemeCode),INDEX(FXDAccountNo),FOREIGN KEY(SchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "FOREIGN KEY(ClassCode,FXDAccountNo) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "FOREIGN KEY(LoanRefNo) REFERENCES " + fY.DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
                strSQL += ")ENGINE=INNODB";
                arrSQLQueries.Add(strSQL);

                // Restates ProcessStatus with all five states; on an older table this adds any
                // missing state, and existing values in the list are kept.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication CHANGE COLUMN ProcessStatus ProcessStatus ENUM('Pending','Submitted','Appraised','Rejected','UserCancelled') NOT NULL";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN SubmissionDate DATETIME";
                arrSQLQueries.Add(strSQL);
                // SubSector2Code is added, indexed and then linked to Main.SASRASubSectors2, in
                // that order, so the foreign key finds its column and index in place.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN SubSector2Code VARCHAR(20)";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD INDEX xdSS2C2(SubSector2Code)";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD FOREIGN KEY fkxdSS2C2(SubSector2Code) REFERENCES Main.SASRASubSectors2(SubSector2Code) ON DELETE RESTRICT ON UPDATE CASCADE";
                arrSQLQueries.Add(strSQL);
                // NOT NULL DEFAULT 'BANK' marks every existing application as BANK when the column
                // appears.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN PaymentMode ENUM('BANK','FOSA','MOBILE','CASH') NOT NULL DEFAULT 'BANK'";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN MobilePaymentType VARCHAR(20) DEFAULT NULL ";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN FOSAAccount VARCHAR(20)";
                arrSQLQueries.Add(strSQL);
                // ClassCode defaults to 'BOSA' and pairs with FOSAAccount in the foreign key
                // below, so it has to exist before that constraint.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN ClassCode VARCHAR(20) DEFAULT 'BOSA'";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD INDEX idxFAcc(FOSAAccount)";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD INDEX idxFAccCls(ClassCode,FOSAAccount)";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD FOREIGN KEY fkFAccCls(ClassCode,FOSAAccount) REFERENCES Main.MembersAccounts(ClassCode,AccountNo) ON DELETE RESTRICT ON UPDATE CASCADE";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN BankName VARCHAR(200)";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN BankAccountNo VARCHAR(30)";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN MobileNo VARCHAR(20)";
                arrSQLQueries.Add(strSQL);
                // IsQueued is a SMALLINT flag that starts at 0 for existing applications.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN  IsQueued SMALLINT NOT NULL DEFAULT 0";
                arrSQLQueries.Add(strSQL);
                // Rows inserted without TransDateTime take the current date and time.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD COLUMN TransDateTime DATETIME DEFAULT CURRENT_TIMESTAMP()";
                arrSQLQueries.Add(strSQL);

                // Offset lines default to 'Pending' approval and are deleted with their
                // application; when ClassCode and OtherAccount are both set, the pair must exist
                // in AccountsList.
                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".MemberLoanApplicationOffset(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
                strSQL += "LoanRefNo VARCHAR(20) NOT NULL,";
                strSQL += "OffsetType ENUM('S','L','I','O') NOT NULL,";
                strSQL += "SchemeCode VARCHAR(20),";
                strSQL += "LoanSerialNo VARCHAR(20),";
                strSQL += "OtherAccount VARCHAR(20),ClassCode VARCHAR(20),";
                strSQL += "Amount DOUBLE(15,2) NOT NULL DEFAULT 0,";
                strSQL += "ApproverUserID VARCHAR(20),";
                strSQL += "ApproverDate DATE,";
                strSQL += "ApprovalStatus ENUM('Accepted','Rejected','Pending') NOT NULL DEFAULT 'Pending',";
                strSQL += "INDEX(LoanRefNo),INDEX(ApproverUserID),INDEX(ClassCode,OtherAccount),FOREIGN KEY(ApproverUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,FOREIGN KEY(LoanRefNo) REFERENCES " + fY.DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE,FOREIGN KEY(ClassCode,OtherAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE";
                strSQL += ")ENGINE=INNODB";
                arrSQLQueries.Add(strSQL);

                // The (LoanRefNo, GuarantorMemberNo) primary key allows one row per guarantor per
                // application; GuarantorMemberNo is declared without NOT NULL, but as a
                // primary-key column MySQL treats it as NOT NULL.
                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".MemberLoanApplicationGuarantor(";
                strSQL += "LoanRefNo VARCHAR(20) NOT NULL,";
                strSQL += "GuarantorMemberNo VARCHAR(20),";
                strSQL += "RequestedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
                strSQL += "GuarantorResponse ENUM('Pending','Accepted','Rejected') DEFAULT 'Pending' NOT NULL,";
                strSQL += "AcceptedAmount DOUBLE(15,2) NOT NULL DEFAULT 0,";
                strSQL += "ResponseDate DATE,";
                strSQL += "GuarantorNotes VARCHAR(200),";
                strSQL += "PRIMARY KEY(LoanRefNo,GuarantorMemberNo),";
                strSQL += "INDEX(GuarantorMemberNo),FOREIGN KEY(GuarantorMemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "INDEX(LoanRefNo),FOREIGN KEY(LoanRefNo) REFERENCES " + fY.DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
                strSQL += ")ENGINE=INNODB";
                arrSQLQueries.Add(strSQL);
                // RequestTimeStamp is a TIMESTAMP filled with the insert time; ResponseTimeStamp
                // has no default and stays NULL until set.
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplicationGuarantor ADD COLUMN RequestTimeStamp TIMESTAMP DEFAULT CURRENT_TIMESTAMP";
                arrSQLQueries.Add(strSQL);
                strSQL = "ALTER TABLE " + fY.DBName + ".MemberLoanApplicationGuarantor ADD COLUMN ResponseTimeStamp DATETIME";
                arrSQLQueries.Add(strSQL);

                // Same shape as the guarantor table: one row per witness per application, deleted
                // with the application.
                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".MemberLoanApplicationWitnesses(";
                strSQL += "LoanRefNo VARCHAR(20) NOT NULL,";
                strSQL += "WitnessMemberNo VARCHAR(20),";
                strSQL += "WitnessResponse ENUM('Pending','Accepted','Rejected') DEFAULT 'Pending' NOT NULL,";
                strSQL += "ResponseDate DATE,";
                strSQL += "WitnessNotes VARCHAR(200),RequestDate DATETIME,";
                strSQL += "PRIMARY KEY(LoanRefNo,WitnessMemberNo),";
                strSQL += "INDEX(WitnessMemberNo),FOREIGN KEY(WitnessMemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "INDEX(LoanRefNo),FOREIGN KEY(LoanRefNo) REFERENCES " + fY.DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE";
                strSQL += ")ENGINE=INNODB";
                arrSQLQueries.Add(strSQL);

                // The documents database and table are queued only when Utils.bolIsSaccoIxberix is
                // false; otherwise nothing for documents is queued for the year.
                if (!Utils.bolIsSaccoIxberix)
                {
                    // The documents database name is DBName with every "BOSA" replaced by "MOLA",
                    // so "ABOSA1" gives "AMOLA1"; a name without "BOSA" is unchanged, and the
                    // documents table then lands in the year database itself.
                    string strDocsDBName = fY.DBName.Replace("BOSA", "MOLA");
                    strSQL = "CREATE DATABASE IF NOT EXISTS " + strDocsDBName;
                    arrSQLQueries.Add(strSQL);
                    // DocData is a MEDIUMBLOB, holding up to about 16 MB per document; the foreign
                    // key reaches across into the year database's MemberLoanApplication, so
                    // deleting an application deletes its documents.
                    strSQL = "CREATE TABLE IF NOT EXISTS " + strDocsDBName + ".MemberLoanApplicationDocs(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,LoanRefNo VARCHAR(20) NOT NULL,DocID VARCHAR(100) NOT NULL UNIQUE,DocDate DATE,DocType VARCHAR(100),Notes TEXT,FileName TEXT,DocData MEDIUMBLOB,INDEX(LoanRefNo), FOREIGN KEY(LoanRefNo) REFERENCES " + fY.DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE =INNODB";
                    arrSQLQueries.Add(strSQL);
                    // The statements from here add file metadata columns; each is rejected as a
                    // duplicate on later runs.
                    strSQL = "ALTER TABLE " + strDocsDBName + ".MemberLoanApplicationDocs CHANGE COLUMN DocType DocType VARCHAR(100)";
                    arrSQLQueries.Add(strSQL);
                    strSQL = "ALTER TABLE " + strDocsDBName + ".MemberLoanApplicationDocs ADD COLUMN FileExtension VARCHAR(20)";
                    arrSQLQueries.Add(strSQL);
                    strSQL = "ALTER TABLE " + strDocsDBName + ".MemberLoanApplicationDocs ADD COLUMN FileSize DOUBLE(15,5) NOT NULL DEFAULT 0";
                    arrSQLQueries.Add(strSQL);
                    strSQL = "ALTER TABLE " + strDocsDBName + ".MemberLoanApplicationDocs ADD COLUMN FileMimeType VARCHAR(100)";
                    arrSQLQueries.Add(strSQL);
                    strSQL = "ALTER TABLE " + strDocsDBName + ".MemberLoanApplicationDocs ADD COLUMN FileUserNotes VARCHAR(255)";
                    arrSQLQueries.Add(strSQL);
                    strSQL = "ALTER TABLE " + strDocsDBName + ".MemberLoanApplicationDocs ADD COLUMN UploadDateTime DATETIME";
                    arrSQLQueries.Add(strSQL);
                    strSQL = "ALTER TABLE " + strDocsDBName + ".MemberLoanApplicationDocs ADD COLUMN FileSavePath TEXT";
                    arrSQLQueries.Add(strSQL);
                }

                // One response per committee user per loan serial. The foreign key needs this
                // year's LoanAppraisals to exist already, as this method only alters that table.
                // The identical CREATE queued next does nothing once this one has succeeded.
                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".LoanCommitteeApproval(";
                strSQL += "LoanSerialNumber VARCHAR(20) NOT NULL,";
                strSQL += "CommitteeResponse ENUM('Approved','Rejected','Pending') NOT NULL DEFAULT 'Pending',";
                strSQL += "CommitteeResponseDate DATE NOT NULL,";
                strSQL += "CommitteeComments VARCHAR(250),";
                strSQL += "CommitteeUserID VARCHAR(20) NOT NULL,";
                strSQL += "PRIMARY KEY(LoanSerialNumber,CommitteeUserID),";
                strSQL += "INDEX(CommitteeUserID),FOREIGN KEY(CommitteeUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "INDEX(LoanSerialNumber),FOREIGN KEY(LoanSerialNumber) REFERENCES " + fY.DBName + ".LoanAppraisals(LoanSerialNumber) ON DELETE CASCADE ON UPDATE CASCADE";
                strSQL += ")ENGINE=INNODB";
                arrSQLQueries.Add(strSQL);

                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".LoanCommitteeApproval(";
                strSQL += "LoanSerialNumber VARCHAR(20) NOT NULL,";
                strSQL += "CommitteeResponse ENUM('Approved','Rejected','Pending') NOT NULL DEFAULT 'Pending',";
                strSQL += "CommitteeResponseDate DATE NOT NULL,";
                strSQL += "CommitteeComments VARCHAR(250),";
                strSQL += "CommitteeUserID VARCHAR(20) NOT NULL,";
                strSQL += "PRIMARY KEY(LoanSerialNumber,CommitteeUserID),";
                strSQL += "INDEX(CommitteeUserID),FOREIGN KEY(CommitteeUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE,";
                strSQL += "INDEX(LoanSerialNumber),FOREIGN KEY(LoanSerialNumber) REFERENCES " + fY.DBName + ".LoanAppraisals(LoanSerialNumber) ON DELETE CASCADE ON UPDATE CASCADE";
                strSQL += ")ENGINE=INNODB";
                arrSQLQueries.Add(strSQL);

                // idxPStatus is already declared in the MemberLoanApplication CREATE above, so
                // this only adds the index to tables made by an older definition and is rejected
                // on the others.
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".MemberLoanApplication ADD INDEX idxPStatus(ProcessStatus)");
                // LoanAppraisals gains a link back to the online application: OnlineApplicationNo
                // is added, indexed, then constrained to this year's
                // MemberLoanApplication.LoanRefNo; RESTRICT stops an application from being
                // deleted while an appraisal refers to it.
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD COLUMN OnlineApplicationNo VARCHAR(20)");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD COLUMN OnlineApplicationDBName VARCHAR(20)");
                // MemberAcceptance is NOT NULL DEFAULT 'Pending', so every existing appraisal
                // starts pending.
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD COLUMN MemberAcceptance ENUM('Pending','Accepted','Rejected') NOT NULL DEFAULT 'Pending'");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD COLUMN MemberAcceptanceComments VARCHAR(200)");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD COLUMN MemberAcceptanceDate DATE");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD INDEX iOLAN(OnlineApplicationNo)");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD CONSTRAINT xOLAN FOREIGN KEY(OnlineApplicationNo) REFERENCES " + fY.DBName + ".MemberLoanApplication(LoanRefNo) ON DELETE RESTRICT ON UPDATE CASCADE");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD COLUMN HRComments VARCHAR(250)");
                // HRResponse is NOT NULL DEFAULT 'Pending'; HRUserID is then indexed and tied to
                // Main.ExternalUsers, so a non-NULL value must name an existing user.
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD COLUMN HRResponse ENUM('Pending','Approved','Rejected') NOT NULL DEFAULT 'Pending' ");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD COLUMN HRResponseDate DATE");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD COLUMN HRUserID VARCHAR(250)");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD INDEX iHRID(HRUserID)");
                arrSQLQueries.Add("ALTER TABLE " + fY.DBName + ".LoanAppraisals ADD CONSTRAINT xHRID FOREIGN KEY(HRUserID) REFERENCES Main.ExternalUsers(UserID) ON DELETE RESTRICT ON UPDATE CASCADE");
            }

            // Fails just like the earlier unique key while two loan types share a LoanAccount.
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD UNIQUE KEY kyLNAC(LoanAccount)");
            // MaxCharge is placed AFTER MinCharge, so it depends on the statement before it;
            // existing charges receive 0 and 9999999 as their bounds.
            arrSQLQueries.Add("ALTER TABLE Main.ComplexCharges ADD COLUMN MinCharge DOUBLE(15,2) NOT NULL DEFAULT 0 AFTER LRange");
            arrSQLQueries.Add("ALTER TABLE Main.ComplexCharges ADD COLUMN MaxCharge DOUBLE(15,2) NOT NULL DEFAULT 9999999 AFTER MinCharge");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD COLUMN MPESAPin VARCHAR(100) DEFAULT NULL");
            // Renames DateCreate to Created as a TIMESTAMP filled by the server; once renamed, a
            // rerun fails because DateCreate no longer exists.
            arrSQLQueries.Add("ALTER TABLE Main.MPESANumbers CHANGE COLUMN DateCreate Created timestamp NOT NULL default CURRENT_TIMESTAMP");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD COLUMN ServiceName VARCHAR(100) DEFAULT NULL");
            // date_arrived already exists as a TIMESTAMP on a table made by the SMSOUTNEW CREATE
            // above, so this DATE form only lands on a table lacking the column.
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD COLUMN date_arrived DATE");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD COLUMN EmployerCode VARCHAR(20) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD COLUMN PayrollNo VARCHAR(20) DEFAULT NULL");
            // Index first, then the named foreign key; the same index and constraint names appear
            // again for Main.MPESANumbers, which lives in a different schema.
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD INDEX IdxB2CEmpCodePayNo(EmployerCode,PayrollNo)");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD CONSTRAINT fkeyB2CEmpPayNo FOREIGN KEY (EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE RESTRICT");
            arrSQLQueries.Add("ALTER TABLE Main.MPESANumbers ADD COLUMN EmployerCode VARCHAR(20) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE Main.MPESANumbers ADD COLUMN PayrollNo VARCHAR(20) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE Main.MPESANumbers ADD INDEX IdxB2CEmpCodePayNo(EmployerCode,PayrollNo)");
            arrSQLQueries.Add("ALTER TABLE Main.MPESANumbers ADD CONSTRAINT fkeyB2CEmpPayNo FOREIGN KEY (EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE RESTRICT");
            // Does nothing when the MPESATrxSettings CREATE queued earlier has already made the
            // table.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.`MPESATrxSettings` (  `AccountCode` char(2) NOT NULL DEFAULT '',  `SchemeCode` varchar(20) NOT NULL DEFAULT '',  `IsBOSA` enum('Y','N') DEFAULT 'N',  `SchemeDescription` varchar(40) NOT NULL DEFAULT '',  PRIMARY KEY (`AccountCode`),  UNIQUE KEY `SchemeCode` (`SchemeCode`)) ENGINE=InnoDB");
            // DocNum is unique, TrxID a unique auto-increment number, and AccountCode must exist
            // in MPESATrxSettings, which is created just before this. The four CHANGE COLUMN
            // statements after it redefine ClassCode, AccountNo, SchemeCode and AccountCode as
            // nullable with a NULL default.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.MPESATransactions(TrxID int auto_increment unique not null,DocDate date,DocTime time not null,ClassCode varchar(20) not null,AccountNo varchar(20) not null,AccountCode char(2) not null,SchemeCode varchar(20) not null,DocNum varchar(20) unique not null,PhoneNo varchar(20) not null,Amount double default 0,Details varchar(100) not null,index(ClassCode,AccountNo),index(DocDate),index(DocTime),index(AccountCode),FOREIGN KEY(ClassCode,AccountNo) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE,FOREIGN KEY(AccountCode) REFERENCES Main.MPESATrxSettings(AccountCode) ON UPDATE CASCADE)ENGINE=INNODB");
            arrSQLQueries.Add("ALTER TABLE Main.MPESATransactions CHANGE COLUMN ClassCode ClassCode VARCHAR(20) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE Main.MPESATransactions CHANGE COLUMN AccountNo AccountNo VARCHAR(20) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE Main.MPESATransactions CHANGE COLUMN SchemeCode SchemeCode VARCHAR(20) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE Main.MPESATransactions CHANGE COLUMN AccountCode AccountCode VARCHAR(20) DEFAULT NULL");
            // Does nothing when B2CStatus already exists; its ENGINE clause only matters if this
            // statement is the one that creates the table.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS  mpesa.`B2CStatus` (  `Service` ENUM('Y','N') NOT NULL DEFAULT 'Y',  PRIMARY KEY (`Service`)) ENGINE=MYISAM");
            // Creates a minimal B2CSettings only when no table of that name exists by now. Every
            // B2CSettings alteration queued earlier has already run by this point, so on a table
            // made here those columns appear only when the list is run again.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.B2CSettings(ClassCode VARCHAR(20) NOT NULL,B2CUtilityAcc VARCHAR(20) NOT NULL,SaccoCommissionAcc VARCHAR(20) NOT NULL,MaxAmount DOUBLE DEFAULT 0,INDEX(ClassCode,B2CUtilityAcc),INDEX(ClassCode,SaccoCommissionAcc),FOREIGN KEY(ClassCode,B2CUtilityAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE, FOREIGN KEY(ClassCode,SaccoCommissionAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE,  MNOOperatorCharge DOUBLE DEFAULT 0)ENGINE=INNODB");
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.B2CCommissionsTable(AmountFrom DOUBLE DEFAULT 0, AmountTo DOUBLE DEFAULT 0,Commission DOUBLE DEFAULT 0)ENGINE=INNODB");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD COLUMN SysCode VARCHAR(100) DEFAULT NULL");
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD INDEX xSyCd(SysCode)");
            // Links SysCode to Main.AccountsList(sysCode); InnoDB needs an index on sysCode in
            // AccountsList for this, while xSyCd, added just before, covers the local side.
            arrSQLQueries.Add("ALTER TABLE SMS.SMSOUTNEW ADD CONSTRAINT xFSyCd FOREIGN KEY (SysCode) REFERENCES Main.AccountsList(sysCode) ON UPDATE CASCADE ON DELETE RESTRICT");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN ConsiderCredits ENUM('N','Y') NOT NULL DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN CreditsNoOfMonths INT NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN CreditsPercAfterDeductions DOUBLE(15,2) NOT NULL DEFAULT 0");
            // Indexes only the first character of LoanSerialNumber, so serials 'A100' and 'A200'
            // share the entry 'A'; idxLnID2 below indexes (MemberNumber, LoanSerialNumber) in
            // full.
            arrSQLQueries.Add("CREATE INDEX idxLnID ON Main.LoansInService (LoanSerialNumber(1))");
            arrSQLQueries.Add("CREATE INDEX idxLnID1 ON Main.LoansInService (MemberNumber,LoanSerialNumber(1))");
            arrSQLQueries.Add("CREATE INDEX idxLnID2 ON Main.LoansInService (MemberNumber,LoanSerialNumber)");
            // Deleting the loan type or saving scheme deletes its rows here, while the commission
            // account is RESTRICTed; the index and constraint queued next add the account link to
            // a table made without it.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.BridgingComms(LoanTypeCode VARCHAR(20),SchemeCode VARCHAR(20),Comms DOUBLE(15,2) DEFAULT 0,CommsAcc VARCHAR(20),ClassCode VARCHAR(20),INDEX(ClassCode,CommsAcc),INDEX(LoanTypeCode),INDEX(SchemeCode),FOREIGN KEY(LoanTypeCode) REFERENCES Main.LoanTypes(LoanTypeCode) ON DELETE CASCADE ON UPDATE CASCADE,FOREIGN KEY(SchemeCode) REFERENCES Main.SavingSchemes(SchemeCode) ON DELETE CASCADE ON UPDATE CASCADE,FOREIGN KEY(ClassCode,CommsAcc) REFERENCES Main.AccountsList(ClassCode,UserCode)  ON DELETE RESTRICT ON UPDATE CASCADE)ENGINE=INNODB");
            arrSQLQueries.Add("ALTER TABLE Main.BridgingComms ADD INDEX xCommsAcc(ClassCode,CommsAcc)");
            arrSQLQueries.Add("ALTER TABLE Main.BridgingComms ADD CONSTRAINT xfkyCommsAcc FOREIGN KEY(ClassCode,CommsAcc) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE");
            // From here LoanTypes columns queued earlier are queued again; each is rejected where
            // already present, so the first successful definition stays.
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN AllowPhoneRequests ENUM('N','Y') NOT NULL DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN ConsiderCredits ENUM('N','Y') NOT NULL DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN CreditsNoOfMonths INT NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN CreditsPercAfterDeductions DOUBLE(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN MinNoOfCredits INT NOT NULL DEFAULT 1 AFTER CreditsNoOfMonths");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN IsUSSD ENUM('Y','N') DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN MaxUSSDAmount DOUBLE DEFAULT 0 ");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN MinUSSDAmount DOUBLE DEFAULT 0 ");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN AutoOffsetOtherLoans ENUM('Y','N') DEFAULT 'N' ");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN IsStaffAllowed ENUM('Y','N') DEFAULT 'Y'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN IsStaffOnly ENUM('Y','N') DEFAULT 'N' ");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN CheckAverageSalary ENUM('Y','N') DEFAULT 'Y' ");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN CheckMinimumSalary ENUM('Y','N') DEFAULT 'N' ");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN MonthsToCheckSalary INT UNSIGNED DEFAULT 1");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN AllowOnlineApplication ENUM('Y','N') NOT NULL DEFAULT 'Y'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN LimitLoanToPercentageOfScheme DOUBLE(15,2) NOT NULL DEFAULT 0");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN SendSMSReminderWhenDue ENUM('Y','N') NOT NULL DEFAULT 'N'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN RepaymentIntervalType ENUM('WEEK','DAY','MONTH','YEAR','QUARTERLY') DEFAULT 'MONTH'");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN MaxAmountIssuedWithoutGuarantors DOUBLE(15,2) NOT NULL DEFAULT 0");
            // LoansInService gains a repayment interval defaulting to 1 and interval type 'MONTH',
            // plus a reminder flag defaulting to 'N'; existing loans all take these defaults.
            arrSQLQueries.Add("ALTER TABLE Main.LoansInService ADD COLUMN RepaymentInterval INT UNSIGNED DEFAULT 1");
            arrSQLQueries.Add("ALTER TABLE Main.LoansInService ADD COLUMN RepaymentIntervalType ENUM('WEEK','DAY','MONTH','YEAR','QUARTERLY') DEFAULT 'MONTH'");
            arrSQLQueries.Add("ALTER TABLE Main.LoansInService ADD COLUMN SendReminderSMS ENUM('Y','N') DEFAULT 'N'");
            // Lists people attached to a member by (EmployerCode, PayrollNo): as created it allows
            // one row per ID number and one per PIN number within a member, and deleting the
            // member or the designation deletes the rows.
            arrSQLQueries.Add("CREATE TABLE IF NOT EXISTS Main.CompanyMembers(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,EmployerCode VARCHAR(20) NOT NULL,PayrollNo VARCHAR(20) NOT NULL,PinNo VARCHAR(20),VatNo VARCHAR(20),PhoneNo VARCHAR(20),EMail VARCHAR(100),Address VARCHAR(200),MemberName VARCHAR(200) NOT NULL,IDNumber VARCHAR(20) NOT NULL,DesignationCode VARCHAR(20),IsSignatory ENUM('Y','N') NOT NULL DEFAULT 'Y',DOB DATE,CanReceiveMessages ENUM('Y','N') NOT NULL DEFAULT 'Y',UNIQUE KEY(EmployerCode,PayrollNo,IDNumber),UNIQUE KEY(EmployerCode,PayrollNo,PinNo),INDEX(EmployerCode,PayrollNo),INDEX(IDNumber),INDEX(PinNo),INDEX(MemberName),FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON DELETE CASCADE ON UPDATE CASCADE,FOREIGN KEY(DesignationCode) REFERENCES Main.Designation(DesgCode) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB");
            // Copies phone numbers into signatories by matching ID_No to IDNumber, only where the
            // signatory has none yet, so existing numbers are never overwritten. When several
            // CompanyMembers rows share an IDNumber, the statement does not say which phone is
            // taken.
            arrSQLQueries.Add("update Main.MembersAccountsSignatories A,Main.CompanyMembers B SET A.PhoneNo=B.PhoneNo WHERE A.ID_No=B.IDNumber AND A.PhoneNo IS NULL");
            // MySQL names an unnamed key after its first column, adding _2 and _3 for later ones,
            // so on a table made by the CREATE above EmployerCode_2 is the (EmployerCode,
            // PayrollNo, PinNo) unique key; dropping it lets one member hold several people with
            // the same PinNo.
            arrSQLQueries.Add("alter table Main.CompanyMembers DROP KEY `EmployerCode_2`");
            arrSQLQueries.Add("ALTER TABLE Main.CompanyMembers ADD COLUMN CanReceiveMessages ENUM('Y','N') NOT NULL DEFAULT 'Y'");
            // Added after the column it covers, which the statement before adds to tables made
            // without it.
            arrSQLQueries.Add("ALTER TABLE Main.CompanyMembers ADD INDEX idxCanReceiveMessages(CanReceiveMessages)");
            arrSQLQueries.Add("ALTER TABLE Main.LoanTypes ADD COLUMN AllowOnlineApplication ENUM('Y','N') NOT NULL DEFAULT 'Y'");
            arrSQLQueries.Add("ALTER TABLE Main.LoansInService ADD COLUMN LastDefaultedNotificationDate DATE");

            // The sanity check stays off for the whole run and is switched back on after the last
            // statement; because ExecuteQuery drops every DAL exception, a failing statement
            // cannot leave the flag set.
            mDAL.DisableSanityCheck = true;
            // Runs the statements one at a time in list order; progress is reported before each,
            // so the last report, (count, count), comes just before the final statement runs.
            for (int i = 0; i < arrSQLQueries.Count; i++)
            {
                if (showProgress != null)
                {
                    showProgress("Executing: " + arrSQLQueries[i], i + 1, arrSQLQueries.Count);
                }
                // Every statement goes through the private wrapper rather than straight to the
                // DAL, so a failure cannot end the loop early.
                ExecuteQuery(mDAL, arrSQLQueries[i]);
            }
            // Reached only after the last statement; nothing inside the loop breaks or returns.
            mDAL.DisableSanityCheck = false;
        }

        /// <summary>
        /// Creates HRMSIntegrationData in each BOSA financial-year database that
        /// FinancialYear.GetFinancialYears returns for this DAL, turning the sanity check off only
        /// around each year's CREATE. It takes no progress callback and reports no failure; a year
        /// whose CREATE fails is skipped and the next year still runs.
        /// </summary>
        public void CreateHRMSIntegrationDataTable(DAL mDAL)
        {
            List<FinancialYear> financialYears = (new FinancialYear()).GetFinancialYears(mDAL, Utils.MODULE_BOSA, "", "", "");
            foreach (FinancialYear fY in financialYears)
            {
                string strSQL = "";
                // One row per imported item: the unique key over (ClassCode, IDNumber, TransName,
                // YearNo, MonthID, LoanSerialNumber) stops the same item being stored twice for
                // one month, except that rows with LoanSerialNumber NULL never count as duplicates
                // under a MySQL unique index. Status is one of Captured, Approved or Posted, each
                // stage with its own user and date columns.
                strSQL = "CREATE TABLE IF NOT EXISTS " + fY.DBName + ".HRMSIntegrationData(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,DataSource TEXT NOT NULL,ClassCode VARCHAR(20) NOT NULL DEFAULT 'BOSA',PayrollNo VARCHAR(20),IDNumber VARCHAR(20) NOT NULL,StaffName VARCHAR(200),TransName VARCHAR(255) NOT NULL,TransType VARCHAR(100) NOT NULL,TransAmount DECIMAL(15,2) NOT NULL DEFAULT 0.0,YearNo INT(4) NOT NULL,MonthID VARCHAR(2) NOT NULL,LoanSerialNumber VARCHAR(20) DEFAULT NULL,GLAccount VARCHAR(20) NOT NULL,SysDocNo VARCHAR(100) NOT NULL,SourceDocNo VARCHAR(100),";
                strSQL += "Status ENUM('Captured','Approved','Posted') NOT NULL,CaptureUser VARCHAR(20),CaptureDate DATETIME NOT NULL,ApproveUser VARCHAR(20),ApproveDate DATETIME,PostUser VARCHAR(20),PostDate DATETIME,";
                strSQL += "INDEX(IDNumber),INDEX(Status),INDEX(Status,YearNo,MonthID),INDEX(IDNumber,TransName,YearNo,MonthID),UNIQUE KEY(ClassCode,IDNumber,TransName,YearNo,MonthID,LoanSerialNumber),";
                strSQL += "INDEX(GLAccount),INDEX(SysDocNo),INDEX(SourceDocNo),FOREIGN KEY(ClassCode,GLAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE RESTRICT ON UPDATE CASCADE,";
                // IDNumber is a foreign key into Main.MembersMasterFile(IDNumber), so every row
                // must name an existing member ID, and that member cannot be deleted while rows
                // refer to it.
                strSQL += " FOREIGN KEY(IDNumber) REFERENCES Main.MembersMasterFile(IDNumber) ON DELETE RESTRICT ON UPDATE CASCADE)ENGINE=INNODB";
                // ExecuteQuery already drops DAL exceptions, so this catch only comes into play if
                // something else in the block throws, and it switches the sanity check back on in
                // that case too.
                try
                {
                    mDAL.DisableSanityCheck = true;
                    ExecuteQuery(mDAL, strSQL);
                    mDAL.DisableSanityCheck = false;
                }
                catch (Exception ex)
                {
                    mDAL.DisableSanityCheck = false;
                }
            }
        }

        /// <summary>
        /// Runs one statement and discards any exception the DAL throws. This is what lets the
        /// update lists be run again against a database that already has some of the changes: a
        /// CREATE of an existing table, an ADD of an existing column or key, or a statement on a
        /// missing table fails here and the caller moves on. No error reaches the caller, so
        /// whether a change took effect can only be seen in the schema itself.
        /// </summary>
        private void ExecuteQuery(DAL mDAL, string strSQL)
        {
            try
            {
                mDAL.ExecuteQuery(strSQL, "ExecuteQuery", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\MBankingDBUpdate.cs", 1333);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
