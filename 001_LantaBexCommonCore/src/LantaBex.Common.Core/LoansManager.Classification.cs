/*
 * Builds a loan arrears classification for one financial database and period, and returns one
 * enriched row per outstanding loan. Loan and interest balances are summed from the monthly
 * MEM_STATEMENT tables. Member, sector, branch, guarantor and loan-term data are then layered on
 * through a long series of UPDATEs against a uniquely named work table. Next it derives an
 * expected balance and months in arrears, buckets each loan by the day ceilings and provision
 * rates in Main.LoanProvisioningRates, and writes a five-row summary table. Most of the work runs
 * inside one mDAL transaction with DisableSanityCheck raised, and the order of the UPDATEs matters
 * because later statements read columns that earlier ones fill. When requested for the latest
 * period, it also queues defaulter SMS rows before returning the detail rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using ClosedXML.Excel;

namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {
        /// <summary>
        /// Returns the detail rows of the work table, not the summary table.
        /// SasraFilterLoanTypeCode narrows only the summary counts and sums, never the returned
        /// rows. AuditUserName is used only as the log user on queued SMS rows. bolUseOrignalValues
        /// decides whether the Origi* columns come from the first posting in finYears or are reset
        /// to the current loan terms. SendDefaultersSMS skips the last-payment and NetPosted
        /// refresh inside the year loop and enables the SMS stage at the end. finYears supplies the
        /// databases searched for posting history.
        /// </summary>
        public DataTable GetAllLoansSASRAClassifications(string DBName, string PeriodCode, string AuditUserName, List<FinancialYear> finYears, string strFilterIssueDateInUser, string IssueDateCondtion, string SasraFilterLoanTypeCode = "", bool SendDefaultersSMS = false, bool bolReturnDataTable = false, bool bolUseOrignalValues = true)
        {

            // Checks before anything is created: a positive count of loans without a CrAccount
            // throws with that count in the message. No work table or transaction exists yet, so
            // nothing needs undoing.
            string sCountMissingCrAccounts = mDAL.GetTableCellValue("SELECT COUNT(*) as count FROM Main.LoansInService WHERE CrAccount IS NULL");
            if (Utils.IsPositiveInteger(sCountMissingCrAccounts) == true)
            {
                throw new LantaBex.Common.Utilities.LantaBexException("GetAllLoansSASRAClassifications Error. There are " + sCountMissingCrAccounts+" Loans with missing Cr Accounts");
            }
            DataTable resultsTable = new DataTable();
            string strSql = "";
            //Initialize to all counts
            decimal performingAmt = 0.00m;
            int performingCount = 0;
            decimal watchAmt = 0.00m;
            int watchCount = 0;
            decimal substandardAmt = 0.00m;
            int substandardCount = 0;
            decimal doubtfulAmt = 0.00m;
            int doubtfulCount = 0;
            decimal badAmt = 0.00m;
            int badCount = 0;
            int loop = 0;
            // PeriodCode must be numeric, or Convert.ToInt32 throws before the try block. It is
            // the last month suffix to read, so "03" gives 3 and the statement unions cover
            // MEM_STATEMENT01 to MEM_STATEMENT03.
            int maxMonth = Convert.ToInt32(PeriodCode);

            // Stays raised for the whole run and is lowered again only just before the return or
            // in the catch block.
            mDAL.DisableSanityCheck = true;
            // Takes the last 10 characters of a dash-free GUID and appends "tblTmp", so each call
            // gets its own set of work tables in DBName and concurrent runs do not drop each
            // other's data.
            string sessionUniqueID = Utils.Right(Utils.GenerateGuid().Replace("-", "").ToString(), 10) + "tblTmp";
            string tblSaccoClassification = DBName + ".SasraLoanClassification" + sessionUniqueID;
            string tblnLNBalssarsa = DBName + ".tmpLNBalsSarsa" + sessionUniqueID;
            string tblLoanClassification = DBName + ".LoanClassifications" + sessionUniqueID;
            // In debug mode the detail and summary tables get fixed names so they can be inspected
            // after a run; the balance table keeps its unique name. The final drops are also
            // skipped in debug mode.
            if (Utils.IsDebugMode()) { tblSaccoClassification = DBName + ".SasraLoanClassificationDebug1"; }
            if (Utils.IsDebugMode()) { tblLoanClassification = DBName + ".LoanClassificationsDebug1"; }
            // Clears leftovers from an earlier debug run before the CREATE statements; with unique
            // names these drops normally find nothing.
            mDAL.ExecuteQuery("DROP TABLE IF EXISTS " + tblSaccoClassification);
            mDAL.ExecuteQuery("DROP TABLE IF EXISTS " + tblLoanClassification);

            try
            {
                // The foreign keys tie every inserted row to an existing member, employer/payroll
                // pair, loan type and branch in Main, with cascade on update and delete. A row
                // whose keys have no match in those tables makes its INSERT or UPDATE fail rather
                // than being skipped. Most numeric columns are NOT NULL with zero defaults, so
                // later arithmetic starts from 0 rather than NULL.
                strSql = "CREATE TABLE " + tblSaccoClassification + "(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,";
                strSql += "MemberNo VARCHAR(20) NOT NULL,EmployerCode VARCHAR(20) NOT NULL,MemberAge INT DEFAULT 0,PayrollNo VARCHAR(20) NOT NULL,MemberNames VARCHAR(100),PhoneNo VARCHAR(100),LoanSerialNumber VARCHAR(20) NOT NULL,LoanTypeCode VARCHAR(20) NOT NULL,LoanTypeName VARCHAR(100) NOT NULL,LoanSerialIdentifier VARCHAR(5),";
                strSql += "GracePeriod INT NOT NULL DEFAULT 0,IssueDate DATE,StartDate DATE,MonthsElapsed INT NOT NULL DEFAULT 0,DaysElapsed INT NOT NULL DEFAULT 0,LoanAmount DECIMAL(15,2) NOT NULL DEFAULT 0,NetPosted DECIMAL(15,2) NOT NULL DEFAULT 0,RepaymentPeriod INT NOT NULL DEFAULT 1,RepaymentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,InterestRate DECIMAL(15,2) NOT NULL DEFAULT 0,";
                strSql += "OrigiIssueDate DATE,OrigiStartDate DATE,OrigiLoanAmount DECIMAL(15,2) NOT NULL DEFAULT 0,OrigiRepaymentPeriod INT NOT NULL DEFAULT 1,OrigiRepaymentAmount DECIMAL(15,2) NOT NULL DEFAULT 0,OrigiInterestRate DECIMAL(15,2) NOT NULL DEFAULT 0,";
                strSql += "IsReducingBalance ENUM('Y','N') NOT NULL DEFAULT 'Y',IsAmortized ENUM('Y','N') NOT NULL DEFAULT 'N',LnRecheduled ENUM('Y','N') DEFAULT 'N',ReportReferenceDate DATE,RepayFormular VARCHAR(2),ConstantInt ENUM('Y','N') DEFAULT 'N', ConstantAmt DECIMAL(15,2) NOT NULL DEFAULT 0,";
                strSql += "AdvicedDate DATE,Advice DECIMAL(15,2),LastCrAmount DECIMAL(15,2) NOT NULL DEFAULT 0,DateLastPaid DATE,DaysSinceLastPaid INT NOT NULL DEFAULT 0,MonthsSinceLastPaid INT NOT NULL DEFAULT 0,";
                strSql += "CrAccount VARCHAR(20),ClassCode VARCHAR(20),CrAccSysCode VARCHAR(100),BranchCode VARCHAR(20),BranchName VARCHAR(200),IsThirdPartyLoan ENUM('Y','N')  NOT NULL DEFAULT 'N',";
                strSql += "RepaymentDay INT NOT NULL DEFAULT 1,LoanBalance DECIMAL(15,2) NOT NULL DEFAULT 0,InterestBalance DECIMAL(15,2) NOT NULL DEFAULT 0,ExpectedLoanBalance DECIMAL(15,2) NOT NULL DEFAULT 0,ExpectedEndDate DATE,DefaultedLoanAmount DECIMAL(15,2) NOT NULL DEFAULT 0,DaysDefaulted INT NOT NULL DEFAULT 0,MonthsDefaulted INT NOT NULL DEFAULT 0,";
                strSql += "SasraClassification VARCHAR(20),SasraProvisionPercentage DECIMAL(15,2) NOT NULL DEFAULT 1,SasraProvisionAmount DECIMAL(15,2) NOT NULL DEFAULT 0,";
                strSql += "ApproveUser VARCHAR(20),NoOfGuarantors INT,AmountGuaranteed DECIMAL(15,2),FirstCrDate DATE,Gender VARCHAR(10),GuarantorsMemberNoList TEXT,GuarantorsMemberNamesList TEXT,GuarantorsMemberPhoneList TEXT,Salutation VARCHAR(100),WorkStationCode VARCHAR(20),WorkStationName VARCHAR(100),DateOfBirth DATE,Address1 VARCHAR(10),Address2 VARCHAR(20),JoinDate DATE,EntityType VARCHAR(200),IDNo VARCHAR(50),AppraisalUser VARCHAR(20),PostUser VARCHAR(20),EmploymentDate DATE,EMailAddress VARCHAR(200),SchemeUsed VARCHAR(20),SchemeName VARCHAR(200),SchemeBalanceUsed DECIMAL(15,2) NOT NULL DEFAULT 0,SchemeBalanceCurrent DECIMAL(15,2) NOT NULL DEFAULT 0,OtherCollaterals DECIMAL(15,2) NOT NULL DEFAULT 0,TypeOfSecurity VARCHAR(100),PaymentFrequency VARCHAR(20) DEFAULT '1',PinNo VARCHAR(200),IsJointAccount VARCHAR(2) DEFAULT 'N',Surname VARCHAR(50),OtherNames VARCHAR(100),SendDefaulterSMS ENUM('Y','N') NOT NULL DEFAULT 'N',";
                strSql += "SubSector1Code VARCHAR(10),SubSector1Name VARCHAR(200),SubSector2Code VARCHAR(10),SubSector2Name VARCHAR(200),MainSectorCode VARCHAR(10),MainSectorName VARCHAR(200),EmployerName VARCHAR(200),DTCBal DECIMAL(15,2) NOT NULL DEFAULT 0,TotalDue DECIMAL(15,2) NOT NULL DEFAULT 0,TotalDueFormatted VARCHAR(50) NOT NULL DEFAULT '',ShareCapitalBalance DECIMAL(15,2) NOT NULL DEFAULT 0,DepositsBalance DECIMAL(15,2) NOT NULL DEFAULT 0,";
                strSql += "INDEX(SubSector1Code),INDEX(SubSector2Code),INDEX(MainSectorCode),INDEX(IsThirdPartyLoan),INDEX (MemberNo),INDEX(EmployerCode,PayrollNo),INDEX(ReportReferenceDate),INDEX(LoanSerialNumber,ReportReferenceDate),INDEX(EmployerCode,PayrollNo,LoanSerialNumber),INDEX(LoanSerialNumber,MemberNo),INDEX(LoanSerialNumber),INDEX(LoanTypeCode),INDEX(LoanSerialIdentifier),INDEX(IsReducingBalance),INDEX(IsAmortized),INDEX(ClassCode,CrAccount),INDEX(BranchCode),INDEX(IsAmortized),INDEX(EntityType),INDEX(EmployerCode),INDEX(CrAccSysCode),";
                strSql += "FOREIGN KEY(MemberNo) REFERENCES Main.MembersMasterFile(MemberNo) ON UPDATE CASCADE ON DELETE CASCADE,";
                strSql += "FOREIGN KEY(EmployerCode,PayrollNo) REFERENCES Main.MembersMasterFile(EmployerCode,PayrollNo) ON UPDATE CASCADE ON DELETE CASCADE,";
                strSql += "FOREIGN KEY(ClassCode,CrAccount) REFERENCES Main.AccountsList(ClassCode,UserCode) ON UPDATE CASCADE ON DELETE CASCADE,";
                strSql += "FOREIGN KEY(BranchCode) REFERENCES Main.MembersMasterFile(BranchCode) ON UPDATE CASCADE ON DELETE CASCADE,";
                strSql += "FOREIGN KEY(LoanTypeCode) REFERENCES Main.LoanTypes(LoanTypeCode) ON UPDATE CASCADE ON DELETE CASCADE,FOREIGN KEY(CrAccSysCode) REFERENCES Main.AccountsList(SysCode) ON UPDATE CASCADE ON DELETE CASCADE";
                strSql += ")ENGINE=INNODB ";
                mDAL.ExecuteQuery("DROP TABLE IF EXISTS " + tblSaccoClassification);
                mDAL.ExecuteQuery(strSql);
                strSql = "";
                string strDateFmtMySQL = "";
                string strRefDateInUser = "";

                // Picks the report reference date. For the latest database and period it is the
                // server's current date. For any other period it is the last calendar day of the
                // month holding the period's first date, so an older period is measured at its
                // month end.
                if (Utils.EqualsIgnoreCase(DBName, _saccoSettings.LatestDB) && Utils.EqualsIgnoreCase(PeriodCode, _saccoSettings.LatestPeriodCode))
                {
                    strRefDateInUser = mDAL.GetServerDateTime().DateInUserFormat;
                }
                else
                {
                    strRefDateInUser = PeriodManager.GetFirstCalenderDateOfFinPeriodInUser(mDAL, PeriodCode, DBName);
                    strRefDateInUser = Utils.GetLastDateOfMonth(strRefDateInUser, _saccoSettings.DateFormat);
                }

                // Fails before any loan data is touched if either path produced a string that does
                // not parse in the configured user date format.
                if (Utils.IsValidUserDate(strRefDateInUser, _saccoSettings.DateFormat) == false)
                {
                    throw new LantaBexException("Failed to generate a valid Ref Date");
                }

                UpdateSectorialClassification(DBName);
                strDateFmtMySQL = Utils.ConvertUserDateToMySQL(strRefDateInUser);
                // Loads every provisioning range and throws when the table is empty. Each row is
                // matched against the five range names, and a later row with the same name
                // overwrites an earlier one.
                using (DataTable rates = mDAL.GetRecordsAsDataTable("SELECT * FROM Main.LoanProvisioningRates"))
                {
                    if (rates.Rows.Count == 0)
                    {
                        throw new LantaBex.Common.Utilities.LantaBexException("Setup Sasra Parameters");
                    }
                    foreach (DataRow row in rates.Rows)
                    {
                        // The comparison ignores case but otherwise needs the literal text shown,
                        // including "Perfoming"; a RangeName spelled any other way matches no
                        // branch and is ignored.
                        if ((Utils.EqualsIgnoreCase(row["RangeName"].ToString(), "Perfoming")))
                        {

                            performingAmt = Convert.ToDecimal(row["HRate"]);
                            performingCount = Convert.ToInt32(row["CeilDays"]);
                        }
                        if ((Utils.EqualsIgnoreCase(row["RangeName"].ToString(), "Watch")))
                        {

                            watchAmt = Convert.ToDecimal(row["HRate"]);
                            watchCount = Convert.ToInt32(row["CeilDays"]);
                        }
                        if ((Utils.EqualsIgnoreCase(row["RangeName"].ToString(), "Substandard")))
                        {

                            substandardAmt = Convert.ToDecimal(row["HRate"]);
                            substandardCount = Convert.ToInt32(row["CeilDays"]);
                        }
                        if ((Utils.EqualsIgnoreCase(row["RangeName"].ToString(), "Doubtful")))
                        {

                            doubtfulAmt = Convert.ToDecimal(row["HRate"]);
                            doubtfulCount = Convert.ToInt32(row["CeilDays"]);
                        }
                        if ((Utils.EqualsIgnoreCase(row["RangeName"].ToString(), "Loss")))
                        {

                            badAmt = Convert.ToDecimal(row["HRate"]);
                            badCount = Convert.ToInt32(row["CeilDays"]);
                        }
                        
                    }
                }
                ShowProgressMessage("Preparing Data. Please wait....");
                mDAL.ExecuteQuery("DROP TABLE IF EXISTS " + tblnLNBalssarsa);
                // The primary key on (EmployerCode, PayrollNo, LoanSerialNumber) lets the grouped
                // INSERT below place exactly one balance row per loan per payroll identity. Its
                // columns use DOUBLE where the detail table uses DECIMAL.
                mDAL.ExecuteQuery("CREATE TABLE IF NOT EXISTS " + tblnLNBalssarsa +
                 "(LoanSerialNumber VARCHAR(20) NOT NULL,EmployerCode VARCHAR(50),PayrollNo VARCHAR(20),LoanBalance DOUBLE(15,2) NOT NULL DEFAULT 0,InterestBalance DOUBLE(15,2) NOT NULL DEFAULT 0,IsAmortized ENUM('Y','N') NOT NULL DEFAULT 'N',INDEX(LoanSerialNumber),INDEX(EmployerCode,PayrollNo),INDEX(IsAmortized),INDEX(LoanBalance),INDEX(InterestBalance),PRIMARY KEY(EmployerCode,PayrollNo,LoanSerialNumber))ENGINE=INNODB");
                mDAL.ExecuteQuery("DELETE FROM " + tblnLNBalssarsa);
                // Opens the transaction that covers the balance build, the writes to
                // Main.LoansInService and the detail UPDATEs. It is committed after the cleanup of
                // credit accounts, and the catch block rolls it back if it is still open.
                mDAL.BeginTrans();
                // Normalizes Main.LoansInService in place: a zero StartDate takes the IssueDate,
                // and a NULL IsAmortized becomes 'N', so the copied terms and the later
                // IsAmortized filters see defined values.
                mDAL.ExecuteQuery("UPDATE Main.LoansInService SET StartDate=IssueDate WHERE StartDate='0000-00-00'");
                mDAL.ExecuteQuery("UPDATE Main.LoansInService SET IsAmortized='N' WHERE IsAmortized IS NULL ");
                string strSqlModDBs = "";
                strSql = "";
                strSqlModDBs = "";
                // Builds one UNION ALL of the monthly statement tables up to maxMonth, keeping
                // only rows that move loan or interest. For maxMonth 2 this yields a SELECT on
                // MEM_STATEMENT01, then UNION ALL, then one on MEM_STATEMENT02. A PeriodCode below
                // 1 leaves strSql empty and the INSERT that wraps it fails.
                for (loop = 1; loop <= maxMonth; loop++)
                {
                    strSqlModDBs = (loop < 10) ? "0" + loop.ToString() : loop.ToString();
                    strSql += " SELECT Employer_Code,Payroll_No,Reference_Code,Loan_Dr,Loan_Cr,Interest_Dr,Interest_Cr FROM " + DBName + ".MEM_STATEMENT" + strSqlModDBs + " WHERE (Loan_Dr<>0 OR Loan_Cr<>0 OR Interest_Dr<>0 OR Interest_Cr<>0 )";
                    if (loop < (maxMonth))
                    {
                        strSql = strSql + " UNION ALL ";
                    }
                }
                mDAL.ExecuteQuery("DELETE FROM " + tblnLNBalssarsa);
                // Sums debits minus credits per employer, payroll and reference code to give each
                // loan's closing loan and interest balance at the period. Reference codes with no
                // LoansInService row keep a NULL IsAmortized from the LEFT JOIN.
                mDAL.ExecuteQuery("INSERT INTO " + tblnLNBalssarsa + "(LoanSerialNumber,EmployerCode,PayrollNo,LoanBalance,InterestBalance,IsAmortized) SELECT M.Reference_Code,M.Employer_Code,M.Payroll_No,SUM(M.Loan_Dr-M.Loan_Cr),SUM(M.Interest_Dr-M.Interest_Cr),L.IsAmortized FROM (" + strSql + ") M LEFT JOIN Main.LoansInService L ON M.Reference_Code=L.LoanSerialNumber GROUP BY M.Employer_Code,M.Payroll_No,M.Reference_Code");
                // Drops settled loans from the balance table. An amortized loan counts as settled
                // only when both loan and interest lie within ±0.01. A non-amortized loan needs
                // only its loan balance within that band, since its interest is added to TotalDue
                // separately. Rows with NULL IsAmortized pass both deletes.
                mDAL.ExecuteQuery("DELETE FROM " + tblnLNBalssarsa + " WHERE (LoanBalance>-0.01 AND LoanBalance<0.01) AND (InterestBalance>-0.01 AND InterestBalance<0.01) AND IsAmortized='Y'");
                mDAL.ExecuteQuery("DELETE FROM " + tblnLNBalssarsa + " WHERE (LoanBalance>-0.01 AND LoanBalance<0.01) AND IsAmortized='N'");
                // MemberAge subtracts the birth year from the current year, then subtracts one
                // more when today's MM-DD text sorts before the birth MM-DD. A birthday not yet
                // reached this year therefore gives one year less.
                strSql = " SELECT '" + strDateFmtMySQL + "' AS ReportReferenceDate,A.MemberNo,((YEAR(CURRENT_DATE)-YEAR(DOB))-(RIGHT(CURRENT_DATE,5)<RIGHT(DOB,5))) AS MemberAge,A.EmployerCode,A.PayrollNo,CONCAT(A.Surname,' ',A.OtherNames) AS MemberNames,A.PhoneNo,B.LoanSerialNumber,C.LoanTypeCode,C.LoanTypeName,C.LoanSerialIdentifier,B.LoanBalance,B.InterestBalance,T.TitleName AS Salutation,A.MemberGender AS Gender,W.WorkStationCode,W.WorkStationName,CAST(A.DOB AS CHAR) AS DateOfBirth,A.PresentAddress AS Address1,A.PresentAddress2 AS Address2,CAST(A.JoinDate AS CHAR) AS JoinDate,A.CompanyType,A.IDNumber as IDNo,A.EmployDate AS EmploymentDate,A.EMailAddress,A.Surname,A.OtherNames,Br.BranchName,A.PinNo FROM Main.MembersMasterFile A LEFT JOIN Main.Branches Br ON A.BranchCode=Br.BranchCode LEFT JOIN Main.Title T ON A.TitleCode=T.TitleCode LEFT JOIN Main.WorkStations W ON A.WorkStationCode=W.WorkStationCode ";
                // Loan type is found from the first character of the serial number against
                // LoanSerialIdentifier. The WHERE clause removes members with no balance row (the
                // LEFT JOIN gives NULLs) and serials whose first character matches no loan type.
                strSql = strSql + " LEFT JOIN " + tblnLNBalssarsa + " B ON A.EmployerCode=B.EmployerCode AND A.PayrollNo=B.PayrollNo LEFT JOIN Main.LoanTypes C ON LEFT(B.LoanSerialNumber,1)=C.LoanSerialIdentifier WHERE C.LoanTypeCode IS NOT NULL;";
                mDAL.ExecuteQuery("DELETE FROM " + tblSaccoClassification);
                strSql = "INSERT INTO " + tblSaccoClassification + "(ReportReferenceDate,MemberNo,MemberAge,EmployerCode,PayrollNo,MemberNames,PhoneNo,LoanSerialNumber,LoanTypeCode,LoanTypeName,LoanSerialIdentifier,LoanBalance,InterestBalance,Salutation,Gender,WorkStationCode,WorkStationName,DateOfBirth,Address1,Address2,JoinDate,EntityType,IDNo,EmploymentDate,EMailAddress,Surname,OtherNames,BranchName,PinNo) " + strSql;
                mDAL.ExecuteQuery(strSql);
                mDAL.ExecuteQuery("DELETE FROM " + tblSaccoClassification + " WHERE (LoanBalance>-0.01 AND LoanBalance<0.01) AND (InterestBalance>-0.01 AND InterestBalance<0.01) AND IsAmortized='Y'");
                mDAL.ExecuteQuery("DELETE FROM " + tblSaccoClassification + " WHERE (LoanBalance>-0.01 AND LoanBalance<0.01) AND IsAmortized='N'");
                // Every update keyed on LoanSerialNumber only changes rows present in both tables;
                // loans absent from Main.LoansInService keep the column defaults.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.LoansInService B SET A.RepaymentDay=B.RepaymentDay WHERE A.LoanSerialNumber=B.LoanSerialNumber ");

                //Reset Client Sector with Loan Sector 
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.LoansInService B SET A.SubSector2Code=B.SubSector2Code WHERE A.LoanSerialNumber=B.LoanSerialNumber AND B.SubSector2Code IS NOT NULL ");

                // These three updates must stay in this order: each one fills the code that the
                // next one joins on, walking from SubSector2 to SubSector1 to MainSector.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.SASRASubSectors2 B SET A.SubSector2Name=B.SubSector2Name,A.SubSector1Code=B.SubSector1Code WHERE A.SubSector2Code=B.SubSector2Code");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.SASRASubSectors1 B SET A.SubSector1Name=B.SubSector1Name,A.MainSectorCode=B.MainSectorCode WHERE A.SubSector1Code=B.SubSector1Code");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.SASRAMainSectors B SET A.MainSectorName=B.MainSectorName WHERE A.MainSectorCode=B.MainSectorCode");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.Employer B SET A.EmployerName=B.EmployerName WHERE A.EmployerCode=B.EmployerCode");
                // Copies the loan terms into both the working columns and their Origi* twins. The
                // Origi* set can later be replaced by first-posting history while the working set
                // keeps the current terms. The join also requires the member number to agree.
                // IsReducingBalance is 'Y' only when InterestType reads exactly 'Reducing
                // Balance'.
                strSql = "UPDATE " + tblSaccoClassification + " A,Main.LoansInService B SET A.AdvicedDate=B.StartDate,A.IssueDate=B.IssueDate,A.OrigiIssueDate=B.IssueDate,A.StartDate=B.StartDate,A.OrigiStartDate=B.StartDate,A.LoanAmount=B.LoanAmount,A.OrigiLoanAmount=B.LoanAmount,A.RepaymentPeriod=B.RepaymentPeriod,A.OrigiRepaymentPeriod=B.RepaymentPeriod,A.RepaymentAmount=B.InstallmentAmount,A.OrigiRepaymentAmount=B.InstallmentAmount,A.ClassCode=B.ClassCode,A.CrAccount=B.CrAccount,A.InterestRate=B.Interest,A.OrigiInterestRate=B.Interest,A.RepayFormular=B.RepayFormular,A.ConstantInt=B.ConstantInt,A.ConstantAmt=B.ConstantAmt,A.IsAmortized=B.IsAmortized,A.BranchCode=B.BranchCode,A.LnRecheduled=B.LnRecheduled,A.IsReducingBalance=IF(B.InterestType='Reducing Balance','Y','N') WHERE A.LoanSerialNumber=B.LoanSerialNumber AND A.MemberNo=B.MemberNumber";
                mDAL.ExecuteQuery(strSql);
                // Resolves the system code of the credit account from the class and user code just
                // copied. It must run after the loan-term copy, which supplies ClassCode and
                // CrAccount.
                strSql = "UPDATE " + tblSaccoClassification + " A,Main.AccountsList B SET A.CrAccSysCode=B.sysCode WHERE A.ClassCode=B.ClassCode AND A.CrAccount=B.UserCode ";
                mDAL.ExecuteQuery(strSql);
                // Blank, 'N/A' or NULL entity types become 'INDIVIDUAL', and joint-account status
                // is then cleared for anything that is not an individual.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET EntityType='INDIVIDUAL' WHERE EntityType='N/A' OR TRIM(EntityType)='' OR EntityType IS NULL");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET IsJointAccount='N' WHERE EntityType<>'INDIVIDUAL'");
                // Falls back to the loan type's IsAmortized only where the copied value is an
                // empty string; 'Y' and 'N' are left as they are.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.LoanTypes B SET A.IsAmortized=B.IsAmortized WHERE A.LoanTypeCode=B.LoanTypeCode AND A.IsAmortized=''");
                //DTC
                if (Utils.bolIsSaccoZenvivel == true && Utils.bolIsSaccoZenvivel == true)
                {
                    strSql = "";
                    strSqlModDBs = "";
                    for (loop = 1; loop <= maxMonth; loop++)
                    {
                        strSqlModDBs = (loop < 10) ? "0" + loop.ToString() : loop.ToString();
                        strSql += " SELECT Employer_Code,Payroll_No,(Share_Cr-Share_Dr) AS Bal FROM " + DBName + ".MEM_STATEMENT" + strSqlModDBs + " WHERE (Share_Dr<>0 OR Share_Cr<>0 ) AND Scheme='0008' ";
                        if (loop < (maxMonth))
                        {
                            strSql = strSql + " UNION ALL ";
                        }
                    }
                    strSql = "SELECT Employer_Code,Payroll_No,SUM(Bal) AS Balance FROM (" + strSql + ") F GROUP BY Employer_Code,Payroll_No ";
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,(" + strSql + ") H SET A.DTCBal=H.Balance WHERE A.EmployerCode=H.Employer_Code AND A.PayrollNo=H.Payroll_No");
                }
                //On Re-run of SASRA, If Origianl loan amount are used, and loan reductions done in front office.
                if (bolUseOrignalValues == false)
                {
                    // Applies the latest advice later than the start date to non-amortized loans:
                    // the advice date becomes the start, and the advised amount becomes the
                    // installment. RepaymentPeriod is recomputed as LoanAmount divided by the
                    // advice, so 12000 with an advice of 1500 gives 8 periods.
                    strSql = "UPDATE " + tblSaccoClassification + " A,Main.LoansAdvise B SET A.StartDate=B.AdvicedDate,A.RepaymentAmount=B.Advice,A.RepaymentPeriod=(A.LoanAmount/B.Advice),A.AdvicedDate=B.AdvicedDate,A.Advice=B.Advice WHERE A.LoanSerialNumber=B.LoanSerialNumber AND A.EmployerCode=B.EmployerNo AND A.PayrollNo=B.PayrollNo AND B.Advice>0 AND A.LoanAmount>0 AND (B.AdvicedDate>A.StartDate) AND A.IsAmortized='N'";
                    mDAL.ExecuteQuery(strSql);
                }
                //Issue Date
                foreach (FinancialYear fyear in finYears)
                {
                    if (bolUseOrignalValues == true)
                    {
                        //First Issue Dates and Actual Principal/Repayment Period
                        mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A," + fyear.DBName + ".PostedLoans B SET A.OrigiIssueDate=B.DateOfPosting,A.OrigiRepaymentPeriod=B.RepaymentPeriod WHERE A.LoanSerialNumber=B.LoanSerialNumber AND B.DateOfPosting NOT LIKE '%0000-%'");
                    }
                    //First Actual Principal
                    strSqlModDBs = "";
                    // Builds month suffixes 01 through 11 for the year's statement tables.
                    for (loop = 1; loop < 12; loop++)
                    {
                        strSqlModDBs = (loop < 10) ? "0" + loop.ToString() : loop.ToString();
                        //First Actual Principal
                        if (bolUseOrignalValues == true)
                        {
                            // Sets the original principal to the sum of loan debits of the listed
                            // activity types posted on the original issue date. Serial numbers
                            // ending in "2001" are excluded, and loans with no debit on that date
                            // keep the copied LoanAmount.
                            mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,(SELECT Reference_Code AS LoanSerialNumber,SUM(Loan_Dr) AS LoanAmount,Document_Date FROM " + fyear.DBName + ".MEM_STATEMENT" + strSqlModDBs + " WHERE Loan_Dr>0 AND (ActivityRef='LN' OR ActivityRef='CHG' OR ActivityRef='PAY' OR ActivityRef='LNBRG') GROUP BY Reference_Code,Document_Date) B SET A.OrigiLoanAmount=B.LoanAmount WHERE A.LoanSerialNumber=B.LoanSerialNumber AND A.OrigiIssueDate=B.Document_Date AND A.LoanSerialNumber NOT LIKE '%2001'");
                        }
                        if (SendDefaultersSMS == false)
                        {
                            //Last Credit Date and Amounts
                            mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A," + fyear.DBName + ".MEM_STATEMENT" + strSqlModDBs + " B SET A.LastCrAmount=B.Loan_Cr,A.DateLastPaid=B.Document_Date WHERE B.Loan_Cr>0 AND (A.DateLastPaid IS NULL OR A.DateLastPaid<B.Document_Date) AND A.LoanSerialNumber=B.Reference_Code AND B.Document_Date<=A.ReportReferenceDate");
                        }
                        if (SendDefaultersSMS == false)
                        {
                            //Reset Net Posted using Posting Statement instead of posting Loans
                            mDAL.ExecuteQuery("UPDATE Main.LoansInService A," + fyear.DBName + ".MEM_STATEMENT" + strSqlModDBs + " B SET A.NetPosted=B.Loan_Dr WHERE (A.LoanSerialNumber=B.Reference_Code) AND B.ActivityRef='LN'");
                        }
                    }
                    //GracePeriod
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A," + DBName + ".AppraisalParameters B SET A.GracePeriod=B.GracePeriod WHERE A.LoanSerialNumber=B.LoanSerialNumber AND A.LoanSerialNumber NOT LIKE '%2001'");
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A," + DBName + ".LoanAppraisals B SET A.BranchCode=B.BranchCode WHERE A.LoanSerialNumber=B.LoanSerialNumber AND A.BranchCode IS NULL AND B.BranchCode IS NOT NULL ");
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A," + DBName + ".LoanAppraisals B SET A.AppraisalUser=B.AppraiseUser,A.ApproveUser=B.ApproveUser,A.PostUser=B.PostUser WHERE A.LoanSerialNumber=B.LoanSerialNumber ");
                    //Reset NetPosted For Non Rescheduled loans and where the loan object does not record net posted
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.LoansInService B SET A.NetPosted=B.NetPosted WHERE A.NetPosted=0 AND A.LoanSerialNumber=B.LoanSerialNumber");
                    //GuarantorsMemberPhoneList
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,(SELECT GROUP_CONCAT(GuarantorMemberNumber SEPARATOR ', ') AS GuarantorsMemNos,GROUP_CONCAT(CONCAT(MMF.Surname,' ',MMF.OtherNames) SEPARATOR ', ') AS GuarantorsNames,GROUP_CONCAT(MMF.PhoneNo SEPARATOR ',') AS GuarantorsContacts,COUNT(GuarantorMemberNumber)  AS GuarCount,SUM(PledgedAmt) AS AmountGuaranteed,LoanSerialNumber FROM Main.CommittedMembersShares CMS LEFT JOIN Main.MembersMasterFile MMF ON CMS.GuarantorMemberNumber=MMF.MemberNo GROUP BY LoanSerialNumber) B SET A.NoOfGuarantors=B.GuarCount,A.AmountGuaranteed=B.AmountGuaranteed,A.GuarantorsMemberPhoneList=B.GuarantorsContacts,A.GuarantorsMemberNoList=B.GuarantorsMemNos,A.GuarantorsMemberNamesList=B.GuarantorsNames WHERE A.LoanSerialNumber=B.LoanSerialNumber AND B.GuarCount<>0 AND B.GuarCount IS NOT NULL");
                    //Grace based on loans issued 
                    if (Utils.bolIsSaccoZendavio == true)
                    {
                        // Gives a one-month grace to loans with no grace set, based on the issue
                        // day. Under bolIsSaccoZendavio the cut-off is after day 8. Otherwise,
                        // unless bolIsSaccoSavannah is set, it is after day 20. A loan issued on
                        // day 21 with GracePeriod 0 therefore starts one month after issue.
                        mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET GracePeriod=1 WHERE DAY(IssueDate)>8 AND GracePeriod=0");
                    }
                    else if (Utils.bolIsSaccoSavannah == false)
                    {
                        mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET GracePeriod=1 WHERE DAY(IssueDate)>20 AND GracePeriod=0");
                    }
                }
                // Takes the branch from the member account behind the credit account. With
                // bolIsSaccoPrinonor it only fills branches still NULL; otherwise it overwrites
                // the branch taken from the loan or appraisal. The branch name is then refreshed
                // to match.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.MembersAccounts B SET A.BranchCode=B.BranchCode WHERE A.ClassCode=B.ClassCode AND A.CrAccount=B.AccountNo AND B.BranchCode IS NOT NULL " + (Utils.bolIsSaccoPrinonor ? " AND A.BranchCode IS NULL " : ""));
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.Branches B SET A.BranchName=B.BranchName WHERE A.BranchCode=B.BranchCode");
                if (Utils.bolIsSaccoMeltabex)
                {
                    // Under bolIsSaccoMeltabex the original repayment period is replaced by the
                    // loan type's maximum duration, found by the first character of the serial.
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.LoanTypes B SET A.OrigiRepaymentPeriod=B.LoanMaxDuration WHERE LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier");
                }
                //Clear the actual variables on calss rerun
                if (bolUseOrignalValues == false)
                {
                    // On a re-run the Origi* columns are reset to the current terms, so arrears
                    // are measured against the possibly advised schedule. For non-amortized loans
                    // the installment becomes LoanAmount over RepaymentPeriod, for example 12000
                    // over 8 giving 1500.
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentPeriod=RepaymentPeriod");
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiIssueDate=IssueDate");
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiStartDate=StartDate");
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiLoanAmount=LoanAmount");
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentAmount=(LoanAmount/RepaymentPeriod) WHERE RepaymentPeriod>0 AND IsAmortized='N' ");
                }
                else
                {
                    // When original values are used, the working LoanAmount is raised to the
                    // first-posted principal if that is larger. The expected-balance formulas,
                    // which start from LoanAmount, then use the bigger figure.
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET A.LoanAmount=A.OrigiLoanAmount WHERE A.OrigiLoanAmount>A.LoanAmount");
                }
                //Filter
                if (Utils.StringIsNullOrWhiteSpace(strFilterIssueDateInUser) == false && Utils.IsValidUserDate(strFilterIssueDateInUser, _saccoSettings.DateFormat) == true)
                {
                    string strDateIssuedFmtMySQL = Utils.ConvertUserDateToMySQL(strFilterIssueDateInUser);
                    if (bolUseOrignalValues == true)
                    {
                        if (Utils.EqualsIgnoreCase(IssueDateCondtion, "AFTER"))
                        {
                            mDAL.ExecuteQuery("DELETE FROM " + tblSaccoClassification + " WHERE OrigiIssueDate<'" + strDateIssuedFmtMySQL + "' ");
                        }
                        else if (Utils.EqualsIgnoreCase(IssueDateCondtion, "BEFORE"))
                        {
                            mDAL.ExecuteQuery("DELETE FROM " + tblSaccoClassification + " WHERE OrigiIssueDate>'" + strDateIssuedFmtMySQL + "' ");
                        }
                    }
                    else
                    {
                        if (Utils.EqualsIgnoreCase(IssueDateCondtion, "AFTER"))
                        {
                            mDAL.ExecuteQuery("DELETE FROM " + tblSaccoClassification + " WHERE IssueDate<'" + strDateIssuedFmtMySQL + "' ");
                        }
                        else if (Utils.EqualsIgnoreCase(IssueDateCondtion, "BEFORE"))
                        {
                            mDAL.ExecuteQuery("DELETE FROM " + tblSaccoClassification + " WHERE IssueDate>'" + strDateIssuedFmtMySQL + "' ");
                        }
                    }

                }
                //Consistency Check
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentPeriod=1 WHERE OrigiRepaymentPeriod<1");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentAmount=OrigiLoanAmount WHERE OrigiRepaymentAmount<=0");
                // After this statement every row holds principal over period, so the two filtered
                // repeats that follow leave the values unchanged. As an example, 12000 over 12
                // months gives 1000 per month.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentAmount=(OrigiLoanAmount/OrigiRepaymentPeriod) ");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentAmount=(OrigiLoanAmount/OrigiRepaymentPeriod) WHERE (IsAmortized='N')");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentAmount=(OrigiLoanAmount/OrigiRepaymentPeriod) WHERE (IsReducingBalance='N')");
                    // Flat-rate amortized loans add an even share of one period's interest: 12000
                    // over 12 at rate 1 gives 1000 + (12000×1/100)/12 = 1010.
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentAmount=OrigiRepaymentAmount + (((OrigiLoanAmount*InterestRate)/100)/OrigiRepaymentPeriod) WHERE (IsReducingBalance='N' AND IsAmortized='Y')");
                    // Amortized reducing-balance loans with a positive rate get the annuity
                    // installment P·r/(1−(1+r)^−n), with r the rate over 100. For 12000, rate 1
                    // and 12 periods, r = 0.01, (1.01)^−12 ≈ 0.887449, and the installment is
                    // 12000×0.01/0.112551 ≈ 1066.19.
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentAmount=(OrigiLoanAmount * ((OrigiInterestRate/100) / (1 - (POW((1 + (OrigiInterestRate/100)) , (-1 * OrigiRepaymentPeriod)))))) WHERE OrigiLoanAmount>0 AND ((OrigiInterestRate/100)>0) AND OrigiRepaymentPeriod>0 AND IsAmortized='Y' AND IsReducingBalance='Y'");
                    // A single-period loan is due in full, overriding any installment computed
                    // above.
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET OrigiRepaymentAmount=OrigiLoanAmount WHERE OrigiRepaymentPeriod=1");
                //Start and EndDates
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET A.OrigiStartDate=DATE_ADD(A.OrigiIssueDate, INTERVAL GracePeriod MONTH)");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET A.StartDate=DATE_ADD(A.IssueDate, INTERVAL GracePeriod MONTH)");
                //Expected Loan Bal
                if (dbDataHelper.SasraClassificationAdd1ToMonthsElapsed() == true)
                {
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedEndDate=DATE_ADD(OrigiStartDate,Interval OrigiRepaymentPeriod-1 MONTH) ");
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsElapsed=1+(TIMESTAMPDIFF(MONTH,A.OrigiStartDate,ReportReferenceDate)),DaysElapsed=(TIMESTAMPDIFF(DAY,A.OrigiStartDate,ReportReferenceDate)),MonthsSinceLastPaid=(TIMESTAMPDIFF(MONTH,A.DateLastPaid,ReportReferenceDate)),DaysSinceLastPaid=(TIMESTAMPDIFF(DAY,A.DateLastPaid,ReportReferenceDate))");
                }
                else
                {
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedEndDate=DATE_ADD(OrigiStartDate,Interval OrigiRepaymentPeriod MONTH) ");
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsElapsed=(TIMESTAMPDIFF(MONTH,A.OrigiStartDate,ReportReferenceDate)),DaysElapsed=(TIMESTAMPDIFF(DAY,A.OrigiStartDate,ReportReferenceDate)),MonthsSinceLastPaid=(TIMESTAMPDIFF(MONTH,A.DateLastPaid,ReportReferenceDate)),DaysSinceLastPaid=(TIMESTAMPDIFF(DAY,A.DateLastPaid,ReportReferenceDate))");

                }
                // No installment is treated as due yet when the start falls in the reference month
                // or on or after the reference date. The day count is also floored at zero.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsElapsed=0 WHERE ((MONTH(OrigiStartDate)=MONTH(ReportReferenceDate)) AND (YEAR(OrigiStartDate)=YEAR(ReportReferenceDate)))");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsElapsed=0 WHERE TO_DAYS(ReportReferenceDate)<=TO_DAYS(OrigiStartDate)");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET DaysElapsed=0 WHERE DaysElapsed<=0");

                // For non-amortized loans, and any loan at zero rate, the expected balance is
                // LoanAmount less installments times months elapsed: 12000 − 1000×4 = 8000.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedLoanBalance=(LoanAmount-(A.OrigiRepaymentAmount*MonthsElapsed)) WHERE (IsAmortized='N' AND IsReducingBalance='Y')");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedLoanBalance=(LoanAmount-(A.OrigiRepaymentAmount*MonthsElapsed)) WHERE (IsAmortized='N')");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedLoanBalance=(LoanAmount-(A.OrigiRepaymentAmount*MonthsElapsed)) WHERE (OrigiInterestRate=0)");
                string strXtraInt = "";

                // The remaining balance of an annuity after n payments: P(1+r)^n − (A/r)((1+r)^n −
                // 1). For 12000 at r = 0.01 with A = 1066.19 after 3 months: 12363.61 −
                // 106619×0.030301 ≈ 9132.95.
                strXtraInt = " ((OrigiLoanAmount * (POW((1 + (OrigiInterestRate/100)) , MonthsElapsed ))) - ( (OrigiRepaymentAmount/(OrigiInterestRate/100)) * ((POW((1+(OrigiInterestRate/100)),MonthsElapsed )) -1 ))) ";
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedLoanBalance=" + strXtraInt + " WHERE IsAmortized='Y' AND IsReducingBalance='Y' AND OrigiInterestRate>0");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedLoanBalance=LoanAmount-(MonthsElapsed*OrigiRepaymentAmount) WHERE IsAmortized='N' AND IsReducingBalance='N'");
                // Flat-rate amortized loans count only the part of each installment left after
                // deducting rate percent of it. With a 1010 installment at rate 1 that is 999.90,
                // so 3 months give LoanAmount − 2999.70.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedLoanBalance=LoanAmount-(MonthsElapsed*(OrigiRepaymentAmount-(OrigiRepaymentAmount*(OrigiInterestRate/100)))) WHERE IsAmortized='Y' AND IsReducingBalance='N'");
                // A zero or negative original rate overrides every branch above with the plain
                // linear schedule. Any negative expected balance from overpaying the schedule is
                // then floored at zero.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedLoanBalance=LoanAmount-(OrigiRepaymentAmount*MonthsElapsed) WHERE OrigiInterestRate<=0");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET ExpectedLoanBalance=0 WHERE ExpectedLoanBalance<=0");
                //Now Calculate defaulted Amount                           
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET DefaultedLoanAmount=0");
                // Arrears are the actual loan balance above the expected one: a balance of 9500
                // against an expected 8000 gives 1500. Amortized loans then add positive unpaid
                // interest, and a non-positive loan balance clears the arrears.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET DefaultedLoanAmount=LoanBalance-ExpectedLoanBalance WHERE (LoanBalance>ExpectedLoanBalance) ");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET DefaultedLoanAmount=DefaultedLoanAmount+InterestBalance WHERE ((LoanBalance+InterestBalance)>ExpectedLoanBalance) AND InterestBalance>0 AND IsAmortized='Y'");

                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET DefaultedLoanAmount=0 WHERE LoanBalance<=0");

                // Converts arrears into missed installments: 1500 against a 1000 installment is
                // 1.5, which the INT column rounds to 2. Amortized loans are converted only when
                // arrears are positive.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsDefaulted=(DefaultedLoanAmount/OrigiRepaymentAmount) WHERE OrigiRepaymentAmount<>0 AND IsAmortized='N'");

                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsDefaulted=((DefaultedLoanAmount+0)/OrigiRepaymentAmount) WHERE OrigiRepaymentAmount<>0 AND IsAmortized='Y' AND DefaultedLoanAmount>0");

                // A loan expected to be fully repaid but still owing, or one past its expected end
                // date, is instead counted as every month since its original start. This makes an
                // overdue loan age with the calendar rather than with its arrears amount.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsDefaulted=(TIMESTAMPDIFF(MONTH,OrigiStartDate,ReportReferenceDate)) WHERE LoanBalance>0 AND ExpectedLoanBalance=0 AND DefaultedLoanAmount>0");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsDefaulted=(TIMESTAMPDIFF(MONTH,OrigiStartDate,ReportReferenceDate)) WHERE LoanBalance>0 AND DefaultedLoanAmount>0 AND (TO_DAYS(ReportReferenceDate)>TO_DAYS(ExpectedEndDate))");
                // A loan past its end date, still owing and in arrears, but whose month count came
                // out as 0, is set to 24 months.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsDefaulted=24 WHERE MonthsDefaulted=0 AND LoanBalance>0 AND ExpectedLoanBalance=0 AND DefaultedLoanAmount>0 AND (TO_DAYS(ReportReferenceDate)>TO_DAYS(ExpectedEndDate))");
                // A loan whose first installment is not yet due has its arrears cleared and its
                // expected balance set to its actual balance, so it can only classify at zero
                // days.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET MonthsDefaulted=0,DefaultedLoanAmount=0,ExpectedLoanBalance=LoanBalance WHERE MonthsElapsed=0");
                // Days in arrears are months times 30, so 2 missed months give 60 days; the
                // classification ceilings are compared against this figure.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET DaysDefaulted=(MonthsDefaulted*30)");
                mDAL.ExecuteQuery("DELETE FROM " + tblSaccoClassification + " WHERE LoanBalance=0.00 AND InterestBalance=0.00 AND IsAmortized='Y'");
                mDAL.ExecuteQuery("DELETE FROM " + tblSaccoClassification + " WHERE LoanBalance=0.00 AND IsAmortized='N'");
                //Add Checks of Grace for Additional Grace Loans

                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " SET DaysDefaulted=0 WHERE LoanSerialNumber IN (SELECT LoanSerialNumber FROM Main.AdditionalLoanGracePeriod WHERE '" + strDateFmtMySQL + "'<NewStartDate) ");

                // Classes are applied in rising order of ceiling, and each statement touches only
                // rows still unclassified, so a loan takes the first range whose ceiling its days
                // do not exceed. If the ceilings were 30 and 90, a loan at 60 days would skip
                // Perfoming and land in WATCH. The provision is the loan balance times the rate
                // over 100, so 10000 at 25 gives 2500.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET SasraClassification='PERFORMING LOANS',SasraProvisionPercentage=" + performingAmt + ",SasraProvisionAmount=LoanBalance * (" + (performingAmt/100) +") WHERE DaysDefaulted<=" + performingCount + " AND SasraClassification IS NULL ");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET SasraClassification='WATCH LOANS',SasraProvisionPercentage=" + watchAmt + ",SasraProvisionAmount=LoanBalance * (" + (watchAmt/100) + ") WHERE DaysDefaulted<=" + watchCount + " AND SasraClassification IS NULL ");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET SasraClassification='SUBSTANDARD LOANS',SasraProvisionPercentage=" + substandardAmt + ",SasraProvisionAmount=LoanBalance * (" + (substandardAmt/100) + ") WHERE DaysDefaulted<=" + substandardCount + " AND SasraClassification IS NULL ");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET SasraClassification='DOUBTFUL LOANS',SasraProvisionPercentage=" + doubtfulAmt + ",SasraProvisionAmount=LoanBalance * (" + (doubtfulAmt/100) + ") WHERE DaysDefaulted<=" + doubtfulCount + " AND SasraClassification IS NULL ");
                // BAD takes only still-unclassified loans whose days exceed the Loss ceiling.
                // Negative provisions, from negative loan balances, are then set to zero.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET SasraClassification='BAD LOANS',SasraProvisionPercentage=" + badAmt + ",SasraProvisionAmount=LoanBalance * (" + (badAmt/100) + ") WHERE DaysDefaulted>" + badCount + " AND SasraClassification IS NULL ");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET SasraProvisionAmount=0 WHERE SasraProvisionAmount<0");
                // The amount due is arrears, plus positive interest for non-amortized loans, minus
                // DTCBal. As an example, 1500 + 200 − 300 = 1400, which FORMAT renders with no
                // decimals and comma grouping as "1,400" for the SMS text.
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " SET TotalDue=DefaultedLoanAmount");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " SET TotalDue=TotalDue+InterestBalance WHERE InterestBalance>0 AND IsAmortized='N'");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " SET TotalDue=TotalDue+(DTCBal*-1)");
                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " SET TotalDueFormatted=FORMAT(TotalDue,0,'en_US')");

                string strShareCapSchemeCode = "";
                string strDepositsSchemeCode = "";
                // The share-capital scheme code comes from the configured scheme, or under
                // bolIsSaccoMeltabex falls back to "0002" when none is set. With neither, the
                // share capital balance stays at its zero default. The deposits code is fixed, so
                // deposit balances are always summed.
                strShareCapSchemeCode = dbDataHelper.GetShareCapitalScheme()?.SchemeCode;
                strDepositsSchemeCode = "0001";
                strSql = "";
                if (Utils.StringIsNullOrWhiteSpace(strShareCapSchemeCode) && Utils.bolIsSaccoMeltabex)
                {
                    strShareCapSchemeCode = "0002";
                }
                // Both balances use the same month union as the loan balances: share credits minus
                // debits per employer and payroll number for one scheme code, then written to
                // every loan row of that member.
                if (Utils.StringIsNullOrWhiteSpace(strShareCapSchemeCode) == false)
                {
                    for (loop = 1; loop <= maxMonth; loop++)
                    {
                        strSqlModDBs = (loop < 10) ? "0" + loop.ToString() : loop.ToString();
                        strSql += "SELECT (Share_Cr-Share_Dr) AS Balance,Employer_Code,Payroll_No FROM " + DBName + ".MEM_STATEMENT" + strSqlModDBs + " WHERE (Share_Cr>0 OR Share_Dr>0) AND Scheme='" + strShareCapSchemeCode + "'";
                        if (loop < (maxMonth))
                        {
                            strSql = strSql + " UNION ALL ";
                        }
                    }
                    strSql = "SELECT SUM(Balance) AS Bal,Employer_Code,Payroll_No FROM (" + strSql + ") S GROUP BY Employer_Code,Payroll_No ";
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,(" + strSql + ") B SET A.ShareCapitalBalance=B.Bal WHERE A.EmployerCode=B.Employer_Code AND A.PayrollNo=B.Payroll_No");
                }

                //Deposits Balance
                strSql = "";
                if (Utils.StringIsNullOrWhiteSpace(strDepositsSchemeCode) == false)
                {
                    for (loop = 1; loop <= maxMonth; loop++)
                    {
                        strSqlModDBs = (loop < 10) ? "0" + loop.ToString() : loop.ToString();
                        strSql += "SELECT (Share_Cr-Share_Dr) AS Balance,Employer_Code,Payroll_No FROM " + DBName + ".MEM_STATEMENT" + strSqlModDBs + " WHERE (Share_Cr>0 OR Share_Dr>0) AND Scheme='" + strDepositsSchemeCode + "'";
                        if (loop < (maxMonth))
                        {
                            strSql = strSql + " UNION ALL ";
                        }
                    }
                    strSql = "SELECT SUM(Balance) AS Bal,Employer_Code,Payroll_No FROM (" + strSql + ") S GROUP BY Employer_Code,Payroll_No ";
                    mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,(" + strSql + ") B SET A.DepositsBalance=B.Bal WHERE A.EmployerCode=B.Employer_Code AND A.PayrollNo=B.Payroll_No");
                }
                //tblLoanClassification
                mDAL.ExecuteQuery("DROP TABLE IF EXISTS " + tblLoanClassification);
                // The primary key on Classification allows one summary row per class name, so each
                // INSERT below must use a distinct Classification value.
                mDAL.ExecuteQuery("CREATE TABLE IF NOT EXISTS " +
                    tblLoanClassification +
                 "(RefID INT NOT NULL UNIQUE AUTO_INCREMENT,Description VARCHAR(50),LoanTypeName VARCHAR(200) NOT NULL,Amount DOUBLE(15,2) DEFAULT 0 NOT NULL,GrossAmount DOUBLE(15,2) DEFAULT 0 NOT NULL,NetCount INT NOT NULL DEFAULT 0,GrossCount INT NOT NULL DEFAULT 0,AmtPercentage DOUBLE(15,2) NOT NULL DEFAULT 0,CountPercentage DOUBLE(15,2) NOT NULL DEFAULT 0,Classification VARCHAR(50) NOT NULL,ProvisionPercentage DOUBLE(15,2) NOT NULL DEFAULT 0,ProvisionAmount DOUBLE(15,2) NOT NULL DEFAULT 0,PRIMARY KEY(Classification))ENGINE=INNODB");
                mDAL.ExecuteQuery("DELETE FROM " + tblLoanClassification);
                {
                    // The flag and nkCode split every class by SubSector2Code. The first set of
                    // queries appends a filter excluding nkCode, and the second set appends one
                    // keeping only nkCode. With the flag false no filter is appended, and the
                    // _RESCHEDULED summary rows are not inserted.
                    bool bolCheckNKDemoApproach = false;
                    int gross_total_loans = 0;
                    decimal grossLoanBal;
                    grossLoanBal = 0m;
                    int performingLoanCount = 0;
                    decimal performingLoanBal;
                    performingLoanBal = 0m;
                    int watchLoanCount = 0;
                    decimal watchLoanBal;
                    watchLoanBal = 0m;
                    int substandardLoanCount = 0;
                    decimal substandardLoanBal;
                    substandardLoanBal = 0m;
                    int doubtfulLoanCount = 0;
                    decimal doubtfulLoanBal;
                    doubtfulLoanBal = 0m;
                    int badLoanCount = 0;
                    decimal badLoanBal;
                    badLoanBal = 0m;
                    int grossLoanperformingCount = 0;
                    decimal nk_resched_loanperformingBal;
                    nk_resched_loanperformingBal = 0m;
                    int grossLoanwatchCount = 0;
                    decimal nk_resched_loanwatchBal;
                    nk_resched_loanwatchBal = 0m;
                    int grossLoansubCount = 0;
                    decimal nk_resched_loansubBal;
                    nk_resched_loansubBal = 0m;
                    int grossLoandoubCount = 0;
                    decimal nk_resched_loandoubBal;
                    nk_resched_loandoubBal = 0m;
                    int grossLoanlossCount = 0;
                    decimal nk_resched_loanlossBal;
                    nk_resched_loanlossBal = 0m;
                    string nkCode = "0000";
                    {
                        string strTmp = "";
                        // Gross count and balance respect the optional loan type filter, with the
                        // code passed through Utils.ReplaceChars before being quoted.
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " WHERE RefID IS NOT NULL " + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' "));
                        gross_total_loans = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        // A zero total is replaced by 1 so the percentage divisions below cannot
                        // divide by zero; with no loans every percentage then comes out as 0.
                        if (gross_total_loans == 0) { gross_total_loans = 1; }
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE RefID IS NOT NULL " + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' "));
                        grossLoanBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        if (grossLoanBal == 0) { grossLoanBal = 1; }
                        // Each class gets a count and a balance sum under the same loan-type
                        // filter. An empty result string, as when no loan falls in the class,
                        // becomes 0.
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " A WHERE SasraClassification='PERFORMING LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        performingLoanCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='PERFORMING LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        performingLoanBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " WHERE SasraClassification='WATCH LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        watchLoanCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='WATCH LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        watchLoanBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " WHERE SasraClassification='SUBSTANDARD LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        substandardLoanCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='SUBSTANDARD LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        substandardLoanBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " WHERE SasraClassification='DOUBTFUL LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        doubtfulLoanCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='DOUBTFUL LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        doubtfulLoanBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " WHERE SasraClassification='BAD LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        badLoanCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='BAD LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND (SubSector2Code<>'" + nkCode + "' OR SubSector2Code IS NULL)" : ""));
                        badLoanBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " A WHERE SasraClassification='PERFORMING LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        grossLoanperformingCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='PERFORMING LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        nk_resched_loanperformingBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " WHERE SasraClassification='WATCH LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        grossLoanwatchCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='WATCH LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        nk_resched_loanwatchBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " WHERE SasraClassification='SUBSTANDARD LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        grossLoansubCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='SUBSTANDARD LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        nk_resched_loansubBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " WHERE SasraClassification='DOUBTFUL LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        grossLoandoubCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='DOUBTFUL LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        nk_resched_loandoubBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT COUNT(*) AS AllCount FROM " + tblSaccoClassification + " WHERE SasraClassification='BAD LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        grossLoanlossCount = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToInt32(strTmp);
                        strTmp = mDAL.GetTableCellValue("SELECT SUM(LoanBalance) AS GrossLoanBal FROM " + tblSaccoClassification + " WHERE SasraClassification='BAD LOANS'" + (Utils.StringIsNullOrWhiteSpace(SasraFilterLoanTypeCode) ? "" : " AND LoanTypeCode='" + Utils.ReplaceChars(SasraFilterLoanTypeCode) + "' ") + (bolCheckNKDemoApproach == true ? " AND SubSector2Code='" + nkCode + "'" : ""));
                        nk_resched_loanlossBal = Utils.StringIsNullOrWhiteSpace(strTmp) ? 0 : Convert.ToDecimal(strTmp);
                        strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                        // Percentages are share of gross balance and share of gross count, times
                        // 100. A performing balance of 750000 out of 1000000 gives 75. The count
                        // is cast to decimal so that 80 of 100 gives 80 rather than the integer
                        // result 0. The description text uses the range's day ceiling.
                        strSql = strSql + "'LESS THAN " + performingCount + " DAYS','PERFORMING LOANS','ALL LOANS'," + performingLoanBal + "," + grossLoanBal + "," + performingLoanCount + "," + gross_total_loans + "," + ((performingLoanBal/grossLoanBal)*100) + "," + ((performingLoanCount/(decimal)gross_total_loans)*100) + "," + performingAmt + ")";
                        mDAL.ExecuteQuery(strSql);
                        strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                        strSql = strSql + "'LESS THAN " + watchCount + " DAYS','WATCH LOANS','ALL LOANS'," + watchLoanBal + "," + grossLoanBal + "," + watchLoanCount + "," + gross_total_loans + "," + ((watchLoanBal/grossLoanBal)*100) + "," + ((watchLoanCount/(decimal)gross_total_loans)*100) + "," + watchAmt + ")";
                        mDAL.ExecuteQuery(strSql);
                        strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                        strSql = strSql + "'LESS THAN " + substandardCount + " DAYS','SUBSTANDARD LOANS','ALL LOANS'," + substandardLoanBal + "," + grossLoanBal + "," + substandardLoanCount + "," + gross_total_loans + "," + ((substandardLoanBal/grossLoanBal)*100) + "," + ((substandardLoanCount/(decimal)gross_total_loans)*100) + "," + substandardAmt + ")";
                        mDAL.ExecuteQuery(strSql);
                        strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                        strSql = strSql + "'LESS THAN " + doubtfulCount + " DAYS','DOUBTFUL LOANS','ALL LOANS'," + doubtfulLoanBal + "," + grossLoanBal + "," + doubtfulLoanCount + "," + gross_total_loans + "," + ((doubtfulLoanBal/grossLoanBal)*100) + "," + ((doubtfulLoanCount/(decimal)gross_total_loans)*100) + "," + doubtfulAmt + ")";
                        mDAL.ExecuteQuery(strSql);
                        strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                        strSql = strSql + "'OVER " + badCount + " DAYS','BAD LOANS','ALL LOANS'," + badLoanBal + "," + grossLoanBal + "," + badLoanCount + "," + gross_total_loans + "," + ((badLoanBal/grossLoanBal)*100) + "," + ((badLoanCount/(decimal)gross_total_loans)*100) + "," + badAmt + ")";
                        mDAL.ExecuteQuery(strSql);
                        if (bolCheckNKDemoApproach == true)
                        {
                            strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                            strSql = strSql + "'LESS THAN " + performingCount + " DAYS','PERFORMING LOANS_RESCHEDULED','ALL LOANS'," + nk_resched_loanperformingBal + "," + grossLoanBal + "," + grossLoanperformingCount + "," + gross_total_loans + "," + ((nk_resched_loanperformingBal/grossLoanBal)*100) + "," + ((grossLoanperformingCount/(decimal)gross_total_loans)*100) + "," + performingAmt + ")";
                            mDAL.ExecuteQuery(strSql);
                            strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                            strSql = strSql + "'LESS THAN " + watchCount + " DAYS','WATCH LOANS_RESCHEDULED','ALL LOANS'," + nk_resched_loanwatchBal + "," + grossLoanBal + "," + grossLoanwatchCount + "," + gross_total_loans + "," + ((nk_resched_loanwatchBal/grossLoanBal)*100) + "," + ((grossLoanwatchCount/(decimal)gross_total_loans)*100) + "," + watchAmt + ")";
                            mDAL.ExecuteQuery(strSql);
                            strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                            strSql = strSql + "'LESS THAN " + substandardCount + " DAYS','SUBSTANDARD_RESCHEDULED LOANS','ALL LOANS'," + nk_resched_loansubBal + "," + grossLoanBal + "," + grossLoansubCount + "," + gross_total_loans + "," + ((nk_resched_loansubBal/grossLoanBal)*100) + "," + ((grossLoansubCount/(decimal)gross_total_loans)*100) + "," + substandardAmt + ")";
                            mDAL.ExecuteQuery(strSql);
                            strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                            strSql = strSql + "'LESS THAN " + doubtfulCount + " DAYS','DOUBTFUL LOANS_RESCHEDULED','ALL LOANS'," + nk_resched_loandoubBal + "," + grossLoanBal + "," + grossLoandoubCount + "," + gross_total_loans + "," + ((nk_resched_loandoubBal/grossLoanBal)*100) + "," + ((grossLoandoubCount/(decimal)gross_total_loans)*100) + "," + doubtfulAmt + ")";
                            mDAL.ExecuteQuery(strSql);
                            strSql = "INSERT INTO " + tblLoanClassification + "(Description,Classification,LoanTypeName,Amount,GrossAmount,NetCount,GrossCount,AmtPercentage,CountPercentage,ProvisionPercentage)VALUES(";
                            strSql = strSql + "'OVER " + badCount + " DAYS','BAD LOANS_RESCHEDULED','ALL LOANS'," + nk_resched_loanlossBal + "," + grossLoanBal + "," + grossLoanlossCount + "," + gross_total_loans + "," + ((nk_resched_loanlossBal/grossLoanBal)*100) + "," + ((grossLoanlossCount/(decimal)gross_total_loans)*100) + "," + badAmt + ")";
                            mDAL.ExecuteQuery(strSql);
                        }
                        // The summary provision is each class balance times its rate over 100,
                        // applied after all class rows are in place.
                        mDAL.ExecuteQuery("UPDATE " + tblLoanClassification + " SET ProvisionAmount=(Amount*ProvisionPercentage)/100");
                        //Cleanup Dangling Pointers
                        mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " SET CrAccount=NULL,CrAccSysCode=NULL WHERE CrAccount NOT IN (SELECT AccountNo FROM Main.MembersAccounts WHERE AccountNo IS NOT NULL)");
                        mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.MembersMasterFile B,Main.AccountsList C SET A.CrAccount=B.SalaryAccount,A.CrAccSysCode=C.SysCode WHERE A.MemberNo=B.MemberNo AND B.SalaryAccount IS NOT NULL AND A.CrAccount IS NULL AND B.SalaryAccount=C.UserCode AND C.ClassCode='BOSA'");
                        // Commits the classification work, including the Main.LoansInService
                        // changes. A failure from here on can roll back only the SMS transaction
                        // opened below.
                        mDAL.CommitTrans();
                        // SMS
                        if (SendDefaultersSMS == true && Utils.EqualsIgnoreCase(DBName, _saccoSettings.LatestDB) && Utils.EqualsIgnoreCase(PeriodCode, _saccoSettings.LatestPeriodCode))
                        {
                            mDAL.BeginTrans();
                            mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " SET SendDefaulterSMS = 'N'");
                            // Only SUBSTANDARD, DOUBTFUL and BAD loans are flagged. Under
                            // bolIsSaccoZendavio, loans under employer codes 'PJD' and 'PJ' are
                            // unflagged.
                            mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " SET SendDefaulterSMS = 'Y' WHERE SasraClassification IN('BAD LOANS', 'DOUBTFUL LOANS', 'SUBSTANDARD LOANS')");

                            //Do not send to those with balances less than 300
                            mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A SET A.SendDefaulterSMS='N' WHERE TotalDue<300");
                            if (Utils.bolIsSaccoZendavio == true)
                            {
                                mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " SET SendDefaulterSMS = 'N' WHERE EmployerCode IN ('PJD','PJ')");
                            }

                            //Stop duplicate SMSs for 2 weeks
                            mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A, Main.LoansInService B SET A.SendDefaulterSMS='N' WHERE A.LoanSerialNumber=B.LoanSerialNumber AND ( TIMESTAMPDIFF(DAY,LastDefaultedNotificationDate,CURRENT_DATE())<14 )");
                            //Now update Loans Serivice
                            mDAL.ExecuteQuery("UPDATE Main.LoansInService A," + tblSaccoClassification + " B SET B.SendDefaulterSMS='N' WHERE A.LastDefaultedNotificationDate=CURRENT_DATE() AND A.LoanSerialNumber=B.LoanSerialNumber");
                            mDAL.ExecuteQuery("UPDATE Main.LoansInService A," + tblSaccoClassification + " B SET A.LastDefaultedNotificationDate=CURRENT_DATE() WHERE A.LoanSerialNumber=B.LoanSerialNumber AND B.SendDefaulterSMS='Y'");

                            //No send SMS For Deseased If any is shown as Defaulting
                            mDAL.ExecuteQuery("UPDATE " + tblSaccoClassification + " A,Main.MembersMasterFile B SET A.SendDefaulterSMS='N' WHERE A.EmployerCode=B.EmployerCode AND A.PayrollNo=B.PayrollNo AND B.BOSAStatusCode='" + Utils.MemberBOSAStatus_Deseased + "'");

                            string strSendDefaultVer = "";
                            string SMSSenderID = "";
                            string SMSProductID = "";
                            // Each setting is read through a fresh DBDataHelper, with "V1" as the
                            // default engine version and empty defaults for the sender and product
                            // IDs.
                            strSendDefaultVer = new DBDataHelper(mDAL, _saccoSettings).GetParamAsString("SMSEngineVersion", "V1");
                            SMSSenderID = new DBDataHelper(mDAL, _saccoSettings).GetParamAsString("SMS_SENDER_ID", "");
                            SMSProductID = new DBDataHelper(mDAL, _saccoSettings).GetParamAsString("SMS_PRODUCT_ID", "");
                            // A SQL expression, not a C# string, so the greeting, loan type,
                            // serial and formatted amount are filled per row inside the INSERT.
                            string phoneMessage = "CONCAT('Dear ',UCASE(A.Surname),', Member Number ',MemberNo,'. Your ',UCASE(A.LoanTypeName), ' Ref. No ',LoanSerialNumber,' is in default. Please Pay Ksh ', TotalDueFormatted,' to avoid further actions to you and your guarantors.') ";
                            string messageSubject = "Loan Defaulters Alert";
                            string messageTrackerID = "200";
                            // Only engine "V3" queues messages. It throws when the sender or
                            // product ID is blank, and that exception reaches the catch, which
                            // rolls back the SMS transaction.
                            if (Utils.EqualsIgnoreCase(strSendDefaultVer, "V3"))
                            {
                                if (Utils.StringIsNullOrWhiteSpace(SMSSenderID))
                                {
                                    throw new LantaBexException("Send Defaulter SMS Failed. Invalid SMS_Sender_ID");
                                }

                                if (Utils.StringIsNullOrWhiteSpace(SMSProductID))
                                {
                                    throw new LantaBexException("Send Defaulter SMS Failed. Invalid SMS_Product_ID");
                                }
                                

                                strSql = "  INSERT INTO mbanking.msg_log (originator_id, msg_id, server_id, msg_product_id, msg_provider_code,";
                                strSql += " msg_charge, msg_charge_applied, msg_status_code, msg_status_description, msg_status_date, ";
                                strSql += " sender, receiver, msg, msg_format, msg_type, msg_command, msg_sensitivity, msg_category, ";
                                strSql += " msg_priority, msg_source_reference, msg_destination_reference, msg_xml_data, msg_send_count, ";
                                strSql += " schedule_msg, date_scheduled, msg_send_integrity_hash, msg_response_description, ";
                                strSql += " msg_response_xml_data, msg_response_date, msg_response_integrity_hash, msg_result_description, ";
                                strSql += " msg_result_xml_data, msg_result_date, msg_result_integrity_hash, msg_result_submit_count, ";
                                strSql += " msg_result_submit_status, msg_result_submit_description, msg_result_submit_date, msg_general_flag, ";
                                strSql += " transaction_date, date_created,LoaneeMemberNo,debit_acc_syscode,log_username) ";
                                strSql = strSql + " SELECT CONCAT('GALTARO:',UUID()), null, null, '" + Utils.ReplaceChars(SMSProductID) + "', null, '', null, 10, 'New MSG', NOW(),";
                                strSql = strSql + " '" + Utils.ReplaceChars(SMSSenderID) + "', A.PhoneNo, " + phoneMessage + ", ";
                                strSql = strSql + " 'TEXT', 'MT', 'BulkSMS', 'PERSONAL', '" + messageSubject + "','" + messageTrackerID + "' , UUID(), null, ";
                                strSql += " '<OTHER_DETAILS/>', 0, 'NO', NOW(), '', null, null, null, null, null, null, null, null, null, ";
                                strSql = strSql + " 'PENDING', null, null, '', NOW(), NOW(),A.MemberNo,A.CrAccSysCode,'" + Utils.ReplaceChars(AuditUserName) + "'";
                                // Queues one 'PENDING' row per flagged loan whose phone number is
                                // longer than 6 characters, tagging it with the member number,
                                // credit account system code and audit user. The sender and
                                // product IDs pass through Utils.ReplaceChars before quoting.
                                strSql = strSql + " FROM " + tblSaccoClassification + " A WHERE A.SendDefaulterSMS='Y' AND LENGTH(A.PhoneNo)>6 ";
                                mDAL.ExecuteQuery(strSql);
                                mDAL.CommitTrans();

                            }
                            else if (Utils.EqualsIgnoreCase(strSendDefaultVer, "V2"))
                            {
                                // For "V2" or any version other than "V3", the call throws after
                                // the classification has been committed and the SMS flags set. The
                                // catch then rolls back the SMS transaction and no rows are
                                // returned.
                                throw new Common.Utilities.LantaBexException("Send Defaulters SMS not supported");
                            }
                            else
                            {
                                strSql = "";
                                throw new NotImplementedException("Send SMS Default Version not implemented ");

                            }
                        }

                        // The detail rows are read before the work tables are dropped. In debug
                        // mode all three tables are kept for inspection.
                        using (DataTable tblResults = mDAL.GetRecordsAsDataTable("SELECT * FROM " + tblSaccoClassification))
                        {
                            if (!Utils.IsDebugMode())
                            {
                                mDAL.ExecuteQuery("DROP TABLE IF EXISTS " + tblSaccoClassification);
                                mDAL.ExecuteQuery("DROP TABLE IF EXISTS " + tblnLNBalssarsa);
                                mDAL.ExecuteQuery("DROP TABLE IF EXISTS " + tblLoanClassification);
                            }

                            // Lowers the sanity-check flag raised at the start before handing back
                            // the detail rows.
                            mDAL.DisableSanityCheck = false;
                            return tblResults;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rolls back whichever transaction is still open, either the main build or the SMS
                // stage, lowers the sanity-check flag, and rethrows the original exception
                // unchanged.
                if (mDAL.GetTransaction() != null) { mDAL.RollBackTrans(); }
                mDAL.DisableSanityCheck = false;
                throw;
            }
        }
    }
}
