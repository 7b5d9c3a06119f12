using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using static LantaBex.Common.Utilities.Utils;

namespace LantaBex.Common.Core
{
    public class DBDataHelper
    {
        private LantaBex.Common.Data.SaccoSettings _saccoSettings;
        DAL mDAL;
        public DBDataHelper(DAL _mDAL, LantaBex.Common.Data.SaccoSettings _saccoSettings)

        {
            this._saccoSettings = _saccoSettings;
            this.mDAL = _mDAL;
        }

        // database, table and column names go into the SQL text unquoted, so they may only hold the characters MySQL allows in unquoted names
        private static string SqlObjectName(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;
            foreach (char c in name)
            {
                bool allowed = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_' || c == '$' || c >= '\u0080';
                if (!allowed) throw new ArgumentException("Invalid database object name: " + name);
            }
            return name;
        }

        public bool IsOwnAccount(string acc1, string acc2)
        {
            if (StringIsNullOrWhiteSpace(acc1) || StringIsNullOrWhiteSpace(acc2)) return false;
            string strSQL = "SELECT A.EmployerCode,A.PayrollNo,A.AccountNo AS Acc1,B.AccountNo AS Acc2 FROM Main.MembersAccountsRelationships A LEFT JOIN (SELECT * FROM Main.MembersAccountsRelationships B WHERE AccountNo IS NOT NULL AND AccountNo='" + ReplaceChars(acc1) + "') B ON A.EmployerCode=B.EmployerCode AND A.PayrollNo=B.PayrollNo WHERE A.AccountNo IS NOT NULL AND B.AccountNo IS NOT NULL AND A.AccountNo='" + ReplaceChars(acc2) + "' AND B.PayrollNo IS NOT NULL";
            
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                if (rst.Rows.Count > 0) return true;
            }
            return false;
        }

        public bool ExciseDutyChargeableOnComms(string strCommsName) 
        {
            string strSQL = "SELECT Chargable FROM Main.ExciseDutyComms WHERE Chargable='Y' AND CommsName='" + ReplaceChars(strCommsName) + "'";
            return !StringIsNullOrWhiteSpace(mDAL.GetTableCellValue(strSQL));
        }
        
        public bool SasraClassificationAdd1ToMonthsElapsed()
        {
            string strSQL = "SELECT Value FROM Main.OptionalSettings WHERE Setting='SasraClassificationAdd1ToMonthsElapsed' AND Value='Y'";
            return !StringIsNullOrWhiteSpace(mDAL.GetTableCellValue(strSQL));
        }
        
        public SavingScheme GetShareCapitalScheme()
        {
            string strSQL = "SELECT SchemeCode FROM Main.SavingSchemes WHERE ISCapital='Y' LIMIT 1";
            string stds = mDAL.GetTableCellValue(strSQL);
            if(!StringIsNullOrWhiteSpace(stds)) return new SavingScheme().GetRecords(mDAL, stds).SingleOrDefault();
            return null;
        }

        public decimal GetTotalStandingOrdersPaidToAccount(string strDebitAccountSysCode, string strCreditAccountUserCode, string strDBName, string strPeriodCode, string strLoanSerialNo, string stoDocNum, bool considerSTODocNum, string WeekStartDate = null, string WeekEndDate = null)
        {
            strDBName = SqlObjectName(strDBName);
            strPeriodCode = SqlObjectName(strPeriodCode);
            string strSQL = "SELECT SUM(Debit) AS AmountPaid FROM " + strDBName + ".Transactions" + strPeriodCode + " WHERE (Activity = 'STO' OR Activity = 'AUTO STANDING ORDER' OR Activity = 'STANDING ORDER'  OR Activity = 'AUTO STO') AND SysCode = '" + ReplaceChars(strDebitAccountSysCode) + "' AND UserCode = '" + ReplaceChars(strCreditAccountUserCode) + "' ";
            if (considerSTODocNum && !StringIsNullOrWhiteSpace(stoDocNum)) strSQL += " AND (Document_no='" + ReplaceChars(stoDocNum) + "' OR ForeignDocNo='" + ReplaceChars(stoDocNum) + "' OR ForeignAcc='" + ReplaceChars(stoDocNum) + "' ) ";
            if (!StringIsNullOrWhiteSpace(strLoanSerialNo)) strSQL += " AND Document_Ref_no='" + ReplaceChars(strLoanSerialNo) + "' ";
            if (!StringIsNullOrWhiteSpace(WeekStartDate) && !StringIsNullOrWhiteSpace(WeekEndDate)) strSQL +=" AND ( Document_Date BETWEEN '" + ReplaceChars(WeekStartDate)+"' AND '" + ReplaceChars(WeekEndDate) + "' )";

            string amntPaid = mDAL.GetTableCellValue(strSQL);
            decimal dblAmntPaid = 0;
            if (IsPositiveDecimal(amntPaid)) dblAmntPaid = Convert.ToDecimal(amntPaid);
            if (dblAmntPaid < 0M) dblAmntPaid = 0M; // just in case some numbers has gone negative!, don't panic!
            if (dblAmntPaid > 0M) IsDebugMode(); // give the programmer a breakpoint for investigating, in case they want to!
            return dblAmntPaid;
        }

        public decimal GetAccountBalance(string UserCode, string DBName = "", string PeriodCode = "", string ModuleName = "BOSA")
        {
            DBName = StringIsNullOrWhiteSpace(DBName) ? _saccoSettings.LatestDB : DBName;
            PeriodCode = StringIsNullOrWhiteSpace(PeriodCode) ? _saccoSettings.LatestPeriodCode : PeriodCode;
            DBName = SqlObjectName(DBName);
            string strMonthName = SqlObjectName(PeriodManager.GetMonthNameFromID(mDAL, PeriodCode, DBName));

            string strSQL = "SELECT Tbl1." + strMonthName + " AS Balance FROM " + DBName + ".chartAccounts AS Tbl1 INNER JOIN Main.AccountsList AS Tbl2 ON Tbl1.SubOf = Tbl2.sysCode WHERE Tbl2.ClassCode = '" + ReplaceChars(ModuleName) + "' AND Tbl2.UserCode = '" + ReplaceChars(UserCode.Trim()) + "'";
            string dt = mDAL.GetTableCellValue(strSQL);
            if (!IsNumber(dt)) dt = "0";
            return (Convert.ToDecimal(dt));
        }

        public decimal GetTotalStandingOrdersPaidToScheme(string SchemeCode, string DBName, string PeriodCode, string stoDocNum, string WeekStartDate = null, string WeekEndDate = null)
        {
            DBName = StringIsNullOrWhiteSpace(DBName) ? _saccoSettings.LatestDB : DBName;
            PeriodCode = StringIsNullOrWhiteSpace(PeriodCode) ? _saccoSettings.LatestPeriodCode : PeriodCode;
            DBName = SqlObjectName(DBName);
            PeriodCode = SqlObjectName(PeriodCode);

            string strSQL = "SELECT SUM(Share_Cr) AS AmountPaid FROM " + DBName + ".MEM_STATEMENT" + PeriodCode + " WHERE(ActivityRef = 'AUTO STO' OR ActivityRef = 'STO' OR ActivityRef = 'AUTO STANDING ORDER' OR ActivityRef = 'STANDING ORDER'  OR ActivityRef = 'AUTO STO') AND Scheme = '" + ReplaceChars(SchemeCode) + "' AND Document_Number = '" + ReplaceChars(stoDocNum) + "' AND Share_Cr>0 ";
            if (!StringIsNullOrWhiteSpace(WeekStartDate) && !StringIsNullOrWhiteSpace(WeekEndDate)) strSQL += " AND ( Document_Date BETWEEN '" + ReplaceChars(WeekStartDate) + "' AND '" + ReplaceChars(WeekEndDate) + "' )";

            string amntPaid = mDAL.GetTableCellValue(strSQL);
            decimal dblAmntPaid = 0;
            if (IsPositiveDecimal(amntPaid)) dblAmntPaid = Convert.ToDecimal(amntPaid);
            if (dblAmntPaid < 0M) dblAmntPaid = 0M; // just in case some numbers has gone negative!, don't panic!
            if (dblAmntPaid > 0M) IsDebugMode(); // give the programmer a breakpoint for investigating, in case they want to!
            return dblAmntPaid;
        }

        public decimal GetTotalStandingOrdersPaidToLoanAndInterest(string strLoanSerial, string strDBName, string strPeriodCode, string stoDocNum, string WeekStartDate = null, string WeekEndDate = null)
        {
            strDBName = SqlObjectName(strDBName);
            strPeriodCode = SqlObjectName(strPeriodCode);
            string strSQL = "SELECT SUM(Loan_Cr+Interest_Cr) AS AmountPaid FROM " + strDBName + ".MEM_STATEMENT" + strPeriodCode + " WHERE(ActivityRef = 'STO' OR ActivityRef = 'AUTO STANDING ORDER' OR ActivityRef = 'STANDING ORDER'  OR ActivityRef = 'AUTO STO') AND Reference_Code = '" + ReplaceChars(strLoanSerial) + "' AND Document_Number = '" + ReplaceChars(stoDocNum) + "' AND (Loan_Cr>0 OR Interest_Cr>0) ";
            if (!StringIsNullOrWhiteSpace(WeekStartDate) && !StringIsNullOrWhiteSpace(WeekEndDate)) strSQL += " AND ( Document_Date BETWEEN '" + ReplaceChars(WeekStartDate) + "' AND '" + ReplaceChars(WeekEndDate) + "' )";
            string amntPaid = mDAL.GetTableCellValue(strSQL);
            decimal dblAmntPaid = 0;
            if (IsPositiveDecimal(amntPaid)) dblAmntPaid = Convert.ToDecimal(amntPaid);
            if (dblAmntPaid < 0M) dblAmntPaid = 0M; // just in case some numbers has gone negative!, don't panic!
            if (dblAmntPaid > 0M) IsDebugMode(); // give the programmer a breakpoint for investigating, in case they want to!
            return dblAmntPaid;
        }

        public bool IsLoanInterestAccount(string AccCode)
        {
            string strSQL = "SELECT InterestAccount FROM Main.LoanTypes WHERE InterestAccount='" + ReplaceChars(AccCode) + "'";
            if (!StringIsNullOrWhiteSpace(mDAL.GetTableCellValue(strSQL))) return true;
            return false;
        }

        public bool IsLoanAccount(string AccCode)
        {
            string strSQL = "SELECT LoanAccount FROM Main.LoanTypes WHERE LoanAccount='" + ReplaceChars(AccCode) + "'";
            if (!StringIsNullOrWhiteSpace(mDAL.GetTableCellValue(strSQL))) return true;
            return false;
        }

        public decimal GetSTOTotals(string customerAcc, string recoveryPoint = "")
        {
            string strSQL = "SELECT SUM(Amount) AS TotalAmount FROM Main.StandingOrder WHERE DebitAcc = '" + ReplaceChars(customerAcc) + "'";
            if(!StringIsNullOrWhiteSpace(recoveryPoint)) strSQL += " AND RecoveryPoint = '" + ReplaceChars(recoveryPoint) + "' ";
            string ds = mDAL.GetTableCellValue(strSQL);
            return Convert.ToDecimal(StringIsNullOrWhiteSpace(ds)?"0": ds);
        }

        public Account GetParamAsAccount(string ParamName)
        {
            string strUserCode = mDAL.GetTableCellValue("SELECT UserCode from Main.OtherParams WHERE ParamName='" + ReplaceChars(ParamName) + "'");
            if (!StringIsNullOrWhiteSpace(strUserCode)) return new Account().GetAccount(mDAL, false, null, strUserCode);
            return null;
        }

        public void SetParamAsAccount(string ParamName,string strUserCode)
        {
            string nullValue = StringIsNullOrWhiteSpace(strUserCode) ? "NULL" : "'" + ReplaceChars(strUserCode) + "'";

            string strSQL = "INSERT INTO Main.OtherParams(ParamName,UserCode)VALUES('" + ReplaceChars(ParamName) + "'," + nullValue + ") ON DUPLICATE KEY UPDATE UserCode="+ nullValue;
            mDAL.ExecuteQuery(strSQL);
        }
        public AccountTransactionSummary GetAccountTransactionSummary(string AccountNo, string DBName, string end_period, string start_date = "", string end_date = "")
        {
            AccountTransactionSummary dt = new AccountTransactionSummary();
            string strMonth = "";
            string strSQL = "";
            if (StringIsNullOrWhiteSpace(AccountNo)) throw new LantaBexException("Invalid Account No");
            Account account = new Account().GetAccount(mDAL, AccountNo, MODULE_BOSA);
            if (account == null) throw new LantaBexException("Account " + AccountNo + " not found");
            DBName = SqlObjectName(DBName);
            for (int k = 1; k <= Convert.ToInt32(end_period); k += 1)
            {
                strMonth = k < 10 ? "0" + k : k.ToString();
                strSQL = strSQL + "SELECT SysCode,Debit,Credit FROM " + DBName + ".Transactions" + strMonth + " WHERE SysCode='" + ReplaceChars(account.AccountSysCode) + "' " + (!EqualsIgnoreCase(strMonth, "01") ? " AND Activity<>'BAL B/F' AND Activity<>'Openning Balance' " : "");
                strSQL += " UNION ALL ";
                strSQL = strSQL + "SELECT SysCode,Debit,Credit FROM " + DBName + ".OtherTransactions" + strMonth + " WHERE SysCode='" + ReplaceChars(account.AccountSysCode) + "' " + (!EqualsIgnoreCase(strMonth, "01") ? " AND Activity<>'BAL B/F' AND Activity<>'Openning Balance' " : "");
                if (k < Convert.ToInt32(end_period))
                {
                    strSQL = strSQL + " UNION ALL " + Environment.NewLine;
                }
            }
            strSQL = "SELECT COUNT(*) AS TransCount,SUM(Debit) AS Debits,SUM(Credit) AS Credits FROM (" + strSQL + ") tbl1 GROUP BY SysCode ";
            using(DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                if (rst != null && rst.Rows.Count > 0)
                {
                    DataRow row = rst.Rows[0];
                    dt.total_credits = Convert.ToDecimal(row["Credits"] == DBNull.Value ? "0" : row["Credits"]);
                    dt.total_debits = Convert.ToDecimal(row["Debits"] == DBNull.Value ? "0" : row["Debits"]);
                    dt.transcount = Convert.ToInt32(row["TransCount"] == DBNull.Value ? "0" : row["TransCount"]);
                }
            }

            return dt;
        }
        public AccountTransactionSummary GetSchemeTransactionSummary(string EmployerCode, string PayrollNo, string SchemeCode, string DBName, string end_period, string start_date = "", string end_date = "")
        {
            AccountTransactionSummary dt = new AccountTransactionSummary();
            string strMonth = "";
            string strSQL = "";
            if (StringIsNullOrWhiteSpace(SchemeCode)) throw new LantaBexException("Invalid SchemeCode");
            DBName = SqlObjectName(DBName);
            if (StringIsNullOrWhiteSpace(EmployerCode)) throw new LantaBexException("Invalid EmployerCode");
            if (StringIsNullOrWhiteSpace(PayrollNo)) throw new LantaBexException("Invalid PayrollNo");
            for (int k = 1; k <= Convert.ToInt32(end_period); k += 1)
            {
                strMonth = k < 10 ? "0" + k : k.ToString();
                strSQL = strSQL + "SELECT Scheme,Share_Dr,Share_Cr FROM " + DBName + ".MEM_STATEMENT" + strMonth + " WHERE Employer_Code='" + ReplaceChars(EmployerCode) + "' AND Payroll_No='" + ReplaceChars(PayrollNo) + "' AND Scheme='" + ReplaceChars(SchemeCode) + "' AND (Share_Cr>0 OR Share_Dr>0) ";
                if (k < Convert.ToInt32(end_period))
                {
                    strSQL += " UNION ALL ";
                }
            }
            strSQL = "SELECT COUNT(*) AS TransCount,SUM(Share_Dr) AS Debits,SUM(Share_Cr) AS Credits FROM (" + strSQL + ") tbl1 GROUP BY Scheme ";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                if (rst != null && rst.Rows.Count > 0)
                {
                    DataRow row = rst.Rows[0];
                    dt.total_credits = Convert.ToDecimal(row["Credits"] == DBNull.Value ? "0" : row["Credits"]);
                    dt.total_debits = Convert.ToDecimal(row["Debits"] == DBNull.Value ? "0" : row["Debits"]);
                    dt.transcount = Convert.ToInt32(row["TransCount"] == DBNull.Value ? "0" : row["TransCount"]);
                }
            }
            return dt;
        }
        public AccountTransactionSummary GetLoanTransactionSummary(string EmployerCode, string PayrollNo, string LoanSerialNo, string DBName, string end_period, string start_date = "", string end_date = "")
        {
            AccountTransactionSummary dt = new AccountTransactionSummary();
            string strMonth = "";
            string strSQL = "";
            if (StringIsNullOrWhiteSpace(LoanSerialNo)) throw new LantaBexException("Invalid Loan No");
            DBName = SqlObjectName(DBName);
            if (StringIsNullOrWhiteSpace(EmployerCode)) throw new LantaBexException("Invalid EmployerCode");
            if (StringIsNullOrWhiteSpace(PayrollNo)) throw new LantaBexException("Invalid PayrollNo");
            for (int k = 1; k <= Convert.ToInt32(end_period); k += 1)
            {
                strMonth = k < 10 ? "0" + k : k.ToString();
                strSQL = strSQL + "SELECT Reference_Code,Loan_Dr,Loan_Cr FROM " + DBName + ".MEM_STATEMENT" + strMonth + " WHERE Employer_Code='" + ReplaceChars(EmployerCode) + "' AND Payroll_No='" + ReplaceChars(PayrollNo) + "' AND Reference_Code='" + ReplaceChars(LoanSerialNo) + "' AND (Loan_Cr>0 OR Loan_Dr>0 OR Interest_Cr>0 OR Interest_Dr>0) ";
                if (k < Convert.ToInt32(end_period))
                {
                    strSQL += " UNION ALL ";
                }
            }
            strSQL = "SELECT COUNT(*) AS TransCount,SUM(Loan_Dr) AS Debits,SUM(Loan_Cr) AS Credits FROM (" + strSQL + ") tbl1 GROUP BY Reference_Code ";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                if (rst != null && rst.Rows.Count > 0)
                {
                    DataRow row = rst.Rows[0];
                    dt.total_credits = Convert.ToDecimal(row["Credits"]== DBNull.Value?"0": row["Credits"]);
                    dt.total_debits = Convert.ToDecimal(row["Debits"] == DBNull.Value ? "0" : row["Debits"]);
                    dt.transcount = Convert.ToInt32(row["TransCount"] == DBNull.Value ? "0" : row["TransCount"]);
                }
            }
            return dt;
        }

        public MemberBalancesSummary GetMemberBalancesSummary(string SearchBy, string EmpCode, string SearchValue, string IncludeNegativeLoansBalances, bool BOSABalsOnly = false, bool GroupLoansByType = false, bool OmitLoansWithZeroBalanceIrrespectiveOfInterestBalance = true)
        {
            string DBName = _saccoSettings.LatestDB;
            string PeriodCode = _saccoSettings.LatestPeriodCode;
            string periodName =  _saccoSettings.LatestPeriodName;
            SaccoMember sMem = null;
            string strSQL = "";
            string shareBalancesSQL = "";
            string loanBalancesSQL = "";
            string interestBalancesSQL = "";
            string strMonth = "";
            int j = 0;
            bool INConegativeLoansBals = IncludeNegativeLoansBalances.ToLower().Trim() == "Y".ToLower().Trim() ? true : false;
            sMem = new SaccoMember().GetRecords(mDAL, SearchBy, EmpCode, SearchValue);
            if (sMem == null) throw new Exception("Member not found");
            if (string.IsNullOrWhiteSpace(sMem.PayrollNo)) throw new Exception("Member not found");
            if (!BOSABalsOnly)
            {
                strSQL = "SELECT " + periodName + " AS ActualBalance,T.AccType,T.AccountCode AS AccTypeCode,listAcctype.AccountName AS AccTypeName,M.Status AS AccountStatus,'' AS SchemeUsed,'F' AS BalClass,B.AccountName AS BalName,CONCAT('FOSA A/C: ', M.AccountNo,': ',B.AccountName) AS Description,B.UserCode AS RefCode,B.UserCode AS DocID,IF((" + periodName + " -T.MinimumBalance-IFNULL(CQ.Cheques,0))<0,0,(" + periodName + " -T.MinimumBalance-IFNULL(CQ.Cheques,0))) AS Bal FROM ";
                strSQL += "Main.MembersAccounts M LEFT JOIN Main.TypesOfMemberAccounts T ON M.ClassCode=T.ClassCode AND M.TypeOfAccountCode=T.AccountCode ";
                strSQL += "LEFT JOIN Main.MembersAccountsRelationships R ON M.ClassCode=R.ClassCode AND M.AccountNo=R.AccountNo LEFT JOIN (SELECT ClassCode,AccountNumber,SUM(Amount) AS Cheques FROM Main.OutStandingCheques G GROUP BY G.AccountNumber) CQ  ON M.ClassCode=CQ.ClassCode AND M.AccountNo=CQ.AccountNumber ";
                strSQL += "LEFT JOIN Main.MembersMasterFile S ON R.EmployerCode=S.EmployerCode AND R.PayrollNo=S.PayrollNo ";
                strSQL += "LEFT JOIN Main.AccountsList B ON M.ClassCode=B.ClassCode AND M.AccountNo=B.UserCode ";
                strSQL += "LEFT JOIN  " + DBName + ".chartAccounts A ON B.sysCode=A.SubOf ";
                strSQL += "LEFT JOIN Main.AccountsList listAcctype ON T.ClassCode=listAcctype.ClassCode AND T.AccountCode=listAcctype.UserCode ";
                strSQL += " WHERE  M.Status<>'CLOSED' AND S.EmployerCode='" + ReplaceChars(sMem.EmployerCode) + "' AND S.PayrollNo='" + ReplaceChars(sMem.PayrollNo) + "' ";
                strSQL += " GROUP BY B.ClassCode,B.UserCode ";
            }

            j = 0;
            shareBalancesSQL = "";
            for (j = 1; j <= Convert.ToInt32(PeriodCode); j += 1)
            {
                strMonth = j < 10 ? "0" + Convert.ToString(j) : Convert.ToString(j);
                shareBalancesSQL = shareBalancesSQL + " SELECT Employer_Code,Payroll_No,Scheme,(Share_Cr-Share_Dr) AS Balance FROM  " + DBName + ".MEM_STATEMENT" + strMonth + "  WHERE Employer_Code='" + ReplaceChars(sMem.EmployerCode) + "' AND Payroll_No='" + ReplaceChars(sMem.PayrollNo) + "' AND (Share_Dr>0 OR Share_Cr>0)";
                if (j < Convert.ToInt32(PeriodCode))
                {
                    shareBalancesSQL += " UNION ALL ";
                }
            }
            shareBalancesSQL = "SELECT SUM(B.Balance) AS ActualBalance,'SCHEME' AS AccType,A.SchemeCode AS AccTypeCode,A.SchemeName AS AccTypeName,'' AS AccountStatus,'' AS SchemeUsed,'S' AS BalClass,A.SchemeName AS BalName,CONCAT('SCHEME: ',' ',A.SchemeName) AS Description,A.SchemeCode AS RefCode,A.SchemeCode AS DocID,SUM(B.Balance) AS Bal FROM Main.SavingSchemes A LEFT JOIN  (" + shareBalancesSQL + ") B ON A.SchemeCode=B.Scheme WHERE A.SchemeCode IS NOT NULL GROUP BY B.Employer_Code,B.Payroll_No,A.SchemeCode";
            j = 0;
            loanBalancesSQL = "";
            for (j = 1; j <= Convert.ToInt32(PeriodCode); j += 1)
            {
                strMonth = j < 10 ? "0" + Convert.ToString(j) : Convert.ToString(j);
                loanBalancesSQL = loanBalancesSQL + " SELECT Employer_Code,Payroll_No,Reference_Code AS DocID,Reference_Code AS LoanSerialNumber,(Loan_Dr-Loan_Cr) AS Balance FROM " + DBName + ".MEM_STATEMENT" + strMonth + " WHERE Employer_Code='" + ReplaceChars(sMem.EmployerCode) + "' AND Payroll_No='" + ReplaceChars(sMem.PayrollNo) + "' AND (Loan_Dr>0 OR Loan_Cr>0)";
                if (j < Convert.ToInt32(PeriodCode))
                {
                    loanBalancesSQL += " UNION ALL ";
                }
            }

            if (GroupLoansByType)
            {
                loanBalancesSQL = "SELECT B.SchemeUsed,'L' AS BalClass,B.LoanTypeName AS BalName,CONCAT('LOAN: ',' ',B.LoanTypeName) AS Description,B.LoanTypeCode AS RefCode,LEFT(DocID,1) AS DocID,SUM(Balance) AS Bal FROM (" + loanBalancesSQL + ") A LEFT JOIN Main.LoanTypes B ON LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier WHERE B.LoanTypeCode IS NOT NULL  GROUP BY Employer_Code,Payroll_No,LEFT(LoanSerialNumber,1)";
            }
            else
            {
                loanBalancesSQL = "SELECT B.SchemeUsed,'L' AS BalClass,B.LoanTypeName AS BalName,CONCAT('LOAN: ',' ',B.LoanTypeName) AS Description,B.LoanTypeCode AS RefCode,DocID,SUM(Balance) AS Bal FROM (" + loanBalancesSQL + ") A LEFT JOIN Main.LoanTypes B ON LEFT(A.DocID,1)=B.LoanSerialIdentifier WHERE B.LoanTypeCode IS NOT NULL  GROUP BY Employer_Code,Payroll_No,DocID";
            }
            loanBalancesSQL = "SELECT Bal AS ActualBalance,'LOAN' AS AccType,DocID AS AccTypeCode,BalName AS AccTypeName,'' AS AccountStatus,SchemeUsed,BalClass,BalName,Description,RefCode,DocID,Bal FROM (" + loanBalancesSQL + ") LL " + (INConegativeLoansBals ? "" : " WHERE Bal>0");

            j = 0;
            interestBalancesSQL = "";
            for (j = 1; j <= Convert.ToInt32(PeriodCode); j += 1)
            {
                strMonth = j < 10 ? "0" + Convert.ToString(j) : Convert.ToString(j);
                interestBalancesSQL = interestBalancesSQL + " SELECT Employer_Code,Payroll_No,Reference_Code AS DocID,(Interest_Dr-Interest_Cr) AS Balance FROM " + DBName + ".MEM_STATEMENT" + strMonth + " WHERE Employer_Code='" + ReplaceChars(sMem.EmployerCode) + "' AND Payroll_No='" + ReplaceChars(sMem.PayrollNo) + "' AND (Interest_Dr>0 OR Interest_Cr>0)";
                if (j < Convert.ToInt32(PeriodCode))
                {
                    interestBalancesSQL += "UNION ALL ";
                }
            }

            if (GroupLoansByType)
            {
                interestBalancesSQL = "SELECT B.SchemeUsed,'I' AS BalClass,B.LoanTypeName AS BalName,CONCAT('INTEREST: ',' ',B.LoanTypeName) AS Description,B.LoanTypeCode AS RefCode,LEFT(DocID,1) AS DocID,SUM(Balance) AS Bal FROM (" + interestBalancesSQL + ") A LEFT JOIN Main.LoanTypes B ON LEFT(A.DocID,1)=B.LoanSerialIdentifier WHERE B.LoanTypeCode IS NOT NULL  GROUP BY Employer_Code,Payroll_No,LEFT(DocID,1)";
            }
            else
            {
                interestBalancesSQL = "SELECT B.SchemeUsed,'I' AS BalClass,B.LoanTypeName AS BalName,CONCAT('INTEREST: ',' ',B.LoanTypeName) AS Description,B.LoanTypeCode AS RefCode,DocID,SUM(Balance) AS Bal FROM (" + interestBalancesSQL + ") A LEFT JOIN Main.LoanTypes B ON LEFT(A.DocID,1)=B.LoanSerialIdentifier WHERE B.LoanTypeCode IS NOT NULL  GROUP BY Employer_Code,Payroll_No,DocID";
            }
            interestBalancesSQL = "SELECT  Bal AS ActualBalance,'' AS AccType,'' AS AccTypeCode,'' AS AccTypeName,'' AS AccountStatus,SchemeUsed,BalClass,BalName,Description,RefCode,DocID,Bal FROM (" + interestBalancesSQL + ") LT " + (INConegativeLoansBals ? "" : " WHERE Bal>0");

            if (!BOSABalsOnly)
            {
                strSQL = strSQL + " UNION ALL " + shareBalancesSQL + " UNION ALL " + loanBalancesSQL + " UNION ALL " + interestBalancesSQL;
            }
            else
            {
                strSQL = shareBalancesSQL + " UNION ALL " + loanBalancesSQL + " UNION ALL " + interestBalancesSQL;
            }

            strSQL = "SELECT ActualBalance,AccType,AccTypeCode,AccTypeName,AccountStatus,SchemeUsed,BalClass,BalName,Description,RefCode,DocID,IFNULL(Bal,0) AS Bal FROM (" + strSQL + ") K ORDER BY BalClass DESC,RefCode ASC ";
            MemberBalancesSummary memBalSummary = new MemberBalancesSummary();
            System.Collections.Generic.List<MemberBalance> BalanceList = new System.Collections.Generic.List<MemberBalance>();
            memBalSummary.MemberDetails = sMem;//update member details
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)//update balances
                {
                    MemberBalance memBal = new MemberBalance();
                    memBal.BalAmount = Convert.ToDecimal(row["Bal"] == DBNull.Value ? "0" : row["Bal"]);
                    memBal.Description = Convert.ToString(row["Description"] == DBNull.Value ? "" : row["Description"]);
                    memBal.BalName = Convert.ToString(row["BalName"] == DBNull.Value ? "" : row["BalName"]);
                    memBal.BalCode = Convert.ToString(row["DocID"] == DBNull.Value ? "" : row["DocID"]);
                    memBal.BalType = Convert.ToString(row["BalClass"] == DBNull.Value ? "0" : row["BalClass"]);
                    memBal.SchemeUsed = Convert.ToString(row["SchemeUsed"] == DBNull.Value ? "" : row["SchemeUsed"]);
                    memBal.AccountActualBalance = Convert.ToDecimal(row["ActualBalance"] == DBNull.Value ? "0" : row["ActualBalance"]);
                    memBal.AccountType = Convert.ToString(row["AccType"] == DBNull.Value ? "" : row["AccType"]);
                    memBal.AccountTypeCode = Convert.ToString(row["AccTypeCode"] == DBNull.Value ? "" : row["AccTypeCode"]);
                    memBal.AccountTypeName = Convert.ToString(row["AccTypeName"] == DBNull.Value ? "" : row["AccTypeName"]);
                    memBal.AccountStatus = Convert.ToString(row["AccountStatus"] == DBNull.Value ? "" : row["AccountStatus"]);
                    BalanceList.Add(memBal);
                }
            }

            for (int e = 0; e < BalanceList.Count; ++e)//update interest balances
            {
                if (EqualsIgnoreCase(BalanceList[e].BalType, "L"))
                {
                    MemberBalance interestBalObj = BalanceList.Where(item => EqualsIgnoreCase(item.BalType, "I") && EqualsIgnoreCase(item.BalCode, BalanceList[e].BalCode)).SingleOrDefault();
                    if (interestBalObj != null)
                    {
                        BalanceList[e].InterestBalance = interestBalObj.BalAmount;
                    }
                }
            }

            if (OmitLoansWithZeroBalanceIrrespectiveOfInterestBalance && BalanceList.Count > 0)
            {
                List<MemberBalance> iBalances = BalanceList.Where(item => EqualsIgnoreCase(item.BalType, "I")).ToList();
                List<MemberBalance> zeroLoanBalances = new List<MemberBalance>();
                MemberBalance loanBal = null;
                foreach (MemberBalance memBal in iBalances)
                {
                    loanBal = BalanceList.Where(item => EqualsIgnoreCase(item.BalType, "L") && EqualsIgnoreCase(item.BalCode, memBal.BalCode)).FirstOrDefault();
                    if (loanBal == null)
                    {
                        zeroLoanBalances.Add(memBal);//loan balance missing
                    }
                    else if (loanBal.BalAmount < 1 && loanBal.BalAmount > -1) zeroLoanBalances.Add(memBal);
                }
                bool removedOne = true;
                while (removedOne && zeroLoanBalances.Count > 0 && BalanceList.Count > 0)
                {
                    removedOne = false;
                    foreach (MemberBalance memBal in zeroLoanBalances)
                    {
                        //remove the interest balance
                        for (int i = 0; i < BalanceList.Count; ++i)
                        {
                            if (EqualsIgnoreCase(BalanceList[i].BalCode, memBal.BalCode) && EqualsIgnoreCase(BalanceList[i].BalType, "I"))
                            {
                                BalanceList.RemoveAt(i);
                                removedOne = true;
                                break;
                            }
                        }
                        if (removedOne) break;
                    }
                }
            }

            //update totals
            memBalSummary.TotalLoanBalance = BalanceList.Where(balItem => EqualsIgnoreCase(balItem.BalType, "L")).Sum(pItem => Convert.ToDecimal(pItem.BalAmount));
            memBalSummary.MemberBals = BalanceList;
            return memBalSummary;
        }

        public System.Collections.Generic.List<Account> GetCashAccounts()
        {
            System.Collections.Generic.List<Account> lstAccounts = new System.Collections.Generic.List<Account>();
            string parentCashAccount = GetAIAccount(AI_Cash_In_Hand).AccountSysCode;
            if (StringIsNullOrWhiteSpace(parentCashAccount)) return lstAccounts;
            string strSQL = "SELECT UserCode FROM Main.AccountsList WHERE sysCode LIKE '" + ReplaceChars(parentCashAccount) + "-%'";
            using(DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach(DataRow row in rst.Rows)
                {
                    string userCode = Convert.ToString(row["UserCode"]== DBNull.Value?"" : row["UserCode"]);
                    lstAccounts.Add(new Account().GetAccount(mDAL, userCode, _saccoSettings.ClassCode));
                }
            }
            return lstAccounts;
        }
        public decimal GetComplexChargeAmt(LantaBex.Common.Data.DAL _mDAL, string strModule, decimal dblAmtToDetermine, string strSubMode, string strSubMinorMode, decimal dblAMTForMonths = 0)
        {
            decimal retVal = 0;
            if(StringIsNullOrWhiteSpace(strModule)) throw new ArgumentNullException(nameof(strModule));
            if (dblAmtToDetermine <= 0M) throw new ArgumentOutOfRangeException(nameof(dblAmtToDetermine));
            if (StringIsNullOrWhiteSpace(strSubMode)) throw new ArgumentNullException(nameof(strSubMode));

            List<LantaBex.Common.Data.ComplexCharges> cmpsCharges = new ComplexCharges().GetRecords(_mDAL);
            cmpsCharges = cmpsCharges.Where(
                x => EqualsIgnoreCase(x.Module, strModule) && EqualsIgnoreCase(x.ItemCode, strSubMode) 
                && EqualsIgnoreCase(x.SubItemCode, strSubMinorMode) 
                && x.FRange <= dblAmtToDetermine && x.LRange >= dblAmtToDetermine
                ).ToList();
            if (cmpsCharges == null) return (0);
            if(cmpsCharges.Count == 0 && StringIsNullOrWhiteSpace(strSubMinorMode))
            {
                cmpsCharges = new ComplexCharges().GetRecords(_mDAL);
                cmpsCharges = cmpsCharges.Where(
                x => EqualsIgnoreCase(x.Module, strModule) && EqualsIgnoreCase(x.ItemCode, strSubMode)
                && x.FRange <= dblAmtToDetermine && x.LRange >= dblAmtToDetermine
                ).ToList();
            }
            if (cmpsCharges == null) return (0);
            ComplexCharges row = cmpsCharges.FirstOrDefault();
            if (row == null) return (0);

            if (dblAMTForMonths != 0)
            {
                if (EqualsIgnoreCase(row.ChrgMod, "P"))
                {
                    retVal = dblAMTForMonths * (row.ChrgAmt / 100M);
                }
                else
                {
                    retVal = row.ChrgAmt;
                }
            }
            else if (EqualsIgnoreCase(row.ChrgMod, "P"))
            {
                retVal = dblAmtToDetermine * (row.ChrgAmt / 100M);
            }
            else
            {
                retVal = row.ChrgAmt;
            }

            return retVal;
        }

        public decimal GetChargedAmtFromFormular(decimal dblPrincipal, int dblPeriod, int lngFormular)
        {
            // get the installment charge formulae
            decimal retVal = 0;
            if (lngFormular == 0) // 0.7% per month on reducing balance
            {
                retVal = dblPrincipal * 0.7M * dblPeriod / 1000M;
            }
            else if (lngFormular == 1) // ==> 0.69 % per month on reducing balance
            {
                retVal = (dblPrincipal * 0.69M * dblPeriod) / 1000M;
            }
            else if (lngFormular == 2) // ==> Ksh 1.00 / 1000 or Part thereof = 1.00%
            {
                retVal = dblPrincipal / 1000M * dblPeriod;
            }
            else if (lngFormular == 3) // ==> Special needs loan
            {
                retVal = ((0.0022M * dblPrincipal) + (0.0008M * dblPrincipal)) * ((decimal)dblPeriod / 12M) + (0.0045M * (0.0008M * dblPrincipal * ((decimal)dblPeriod / 12M)));
            }
            else if (lngFormular == 4) // ==> 0.75% on reducing balance per month
            {
                retVal = dblPrincipal * 0.75M * dblPeriod / 1000M;
            }
            else if (lngFormular == 5) // ==> ((5.03% x Number of months per duration)+ 33.3 / 12) x amount(consolidated loan)
            {
                retVal = ((5.03M * (decimal)dblPeriod) + 3.3M) * dblPrincipal / 6000M;
            }
            else if (lngFormular == 6) // ==> 1% per month on reducing balance
            {
                retVal = dblPrincipal * 0.01M * dblPeriod;
            }
            else if (lngFormular == 7) // ==> 0.25% per month on reducing balance
            {
                retVal = dblPrincipal * 0.25M * dblPeriod / 1000M;
            }
            else if(lngFormular == 8) // ==> 0.8% per month on reducing balance
            {
                retVal = dblPrincipal * 0.8M * dblPeriod / 1000M;
            }
            else if(lngFormular == 9) // ==> (((21.5% / 100) + (5.03 % x no.of months / 100)) / 12) * amount (January 2023)
            {
                retVal = dblPrincipal * (21.5M + (5.03M * dblPeriod)) / 6000M;
            }
            else
            {
                throw new Exception("Invalid Loan Charge Formula");
            }

            return retVal;
        }

        public System.Collections.Generic.List<Account> GetBankAccounts(string AccNo="")
        {
            System.Collections.Generic.List<Account> lstAccounts = new System.Collections.Generic.List<Account>();
            string parentBankAccount = GetAIAccount(AI_Banks).AccountSysCode;
            if (StringIsNullOrWhiteSpace(parentBankAccount)) return lstAccounts;
            string strSQL = "SELECT UserCode FROM Main.AccountsList WHERE sysCode LIKE '" + ReplaceChars(parentBankAccount) + "-%'";
            if(AccNo != null && !StringIsNullOrWhiteSpace(AccNo))strSQL += " AND UserCode='" + ReplaceChars(AccNo) + "'";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    string userCode = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"]);
                    lstAccounts.Add(new Account().GetAccount(mDAL, userCode, _saccoSettings.ClassCode));
                }
            }
            return lstAccounts;
        }

        public System.Collections.Generic.List<Account> GetBankAndCashAccounts()
        {
            System.Collections.Generic.List<Account> bankAccs = new System.Collections.Generic.List<Account>();
            bankAccs = GetBankAccounts("");//get all
            System.Collections.Generic.List<Account> cashAccs = GetCashAccounts();
            return bankAccs.Union(cashAccs).ToList();
        }
        public object getSTOPenalty()
        {
            string strSQL = "select SOPenaltyAccNo,SOPenalty,SysCode from Main.MiscCharges A left join Main.AccountsList B on A.ClassCode=B.ClassCode and A.SOPenaltyAccNo=B.UserCode";
            dynamic mdynObj = new System.Dynamic.ExpandoObject();
            mdynObj.STOPenaltyAccUserCode = "";
            mdynObj.STOPenaltyAccSysCode = "";
            mdynObj.STOPenaltyAmount = "";

            using (DataTable rst2 = mDAL.GetRecordsAsDataTable(strSQL))
            {
                if (rst2.Rows.Count > 0)
                {
                    DataRow row = rst2.Rows[0];
                    mdynObj.STOPenaltyAccUserCode = Convert.ToString(row["SOPenaltyAccNo"] == DBNull.Value ? "" : row["SOPenaltyAccNo"]);
                    mdynObj.STOPenaltyAccSysCode = Convert.ToString(row["SysCode"] == DBNull.Value ? "" : row["SysCode"]);
                    mdynObj.STOPenaltyAmount = Convert.ToString(row["SOPenalty"] == DBNull.Value ? "0" : row["SOPenalty"]);
                }
            }
            return mdynObj;
        }

        public Account GetAIAccount(string AI_NAME)
        {
            string strLedgerAccount = "";
            string strSQL;
            strSQL = "SELECT UserCode FROM Main.AccountsInterface WHERE InterfaceName='" + ReplaceChars(AI_NAME) + "' AND ModuleName='" + ReplaceChars(_saccoSettings.ClassCode) + "'";
            Account mAccount = new Account();
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {

                if (rst.Rows.Count > 0)
                {
                    strLedgerAccount = Convert.ToString(rst.Rows[0]["UserCode"] == DBNull.Value ? "" : rst.Rows[0]["UserCode"]);
                    if (string.IsNullOrWhiteSpace(strLedgerAccount)) return mAccount;
                    mAccount = new Account().GetAccount(mDAL, strLedgerAccount, _saccoSettings.ClassCode);

                }
                return mAccount;
            }
        }

        public string GetParamAsString(string ParamName, string DefaultValue = "")
        {
            string strValue = mDAL.GetTableCellValue("SELECT StrValue from Main.OtherParams WHERE ParamName='" + ReplaceChars(ParamName) + "'");
            if (!StringIsNullOrWhiteSpace(strValue)) return (strValue);
            mDAL.ExecuteQuery("INSERT INTO Main.OtherParams(ParamName, StrValue) VALUES('" + ReplaceChars(ParamName) + "','" + ReplaceChars(DefaultValue) + "') ON DUPLICATE KEY UPDATE ParamName=ParamName,StrValue=StrValue");
            return DefaultValue;
        }

        public void SetParamAsString(string ParamName, string ParamValue)
        {
            string nowVal = GetParamAsString(ParamName);
            mDAL.ExecuteQuery("UPDATE Main.OtherParams SET strValue='" + ReplaceChars(ParamValue) + "' WHERE ParamName='" + ReplaceChars(ParamName) + "'");
        }
        
        public DataTable GetMemberLoansInProgress(string DBName, string LoanStatus, SaccoMember saccoMember)
        {
            if (saccoMember == null) throw new Exception("Invalid Member Record");
            if (StringIsNullOrWhiteSpace(saccoMember.MemberNo)) throw new Exception("invalid Member Number");
            DBName = SqlObjectName(DBName);
            string strSQL = "SELECT D.LoanTypeName,A.MemberNumber,A.LoanSerialNumber,CAST(DATE_FORMAT(A.LoanDate,'%d/%m/%Y') AS CHAR) LoanDate,A.RequestedAmount,A.LoanStatus,IFNULL(A.OnlineApplicationNo,'N/A') AS OnlineApplicationNo,A.MemberAcceptance,A.MemberAcceptanceComments,A.MemberAcceptanceDate,";
            strSQL += "IFNULL(B.RecommendedAmount,0) AS RecommendedAmount,IFNULL(C.ApprovedAmount,0) AS ApprovedAmount FROM " + DBName + ".LoanAppraisals A LEFT JOIN " + DBName + ".AppraisalReport B ON A.LoanSerialNumber=B.LoanSerialNumber  LEFT JOIN " + DBName + ".ApprovedLoans C ON A.LoanSerialNumber=C.LoanSerialNumber LEFT JOIN Main.LoanTypes D ON LEFT(A.LoanSerialNumber,1)=D.LoanSerialIdentifier";
            strSQL +=" WHERE A.LoanSerialNumber IS NOT NULL AND A.MemberNumber='"+ ReplaceChars(saccoMember.MemberNo) + "' ";
            if (!StringIsNullOrWhiteSpace(LoanStatus)) strSQL += " AND A.LoanStatus='" + ReplaceChars(LoanStatus)+ "'";
            using(DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                return rst;
            }
        }

        public decimal GetBOSASchemeContributionForTheYear(string SchemeCode, string BalDB, string BalPeriod ,SaccoMember Member)
        {
            string DBName = StringIsNullOrWhiteSpace(BalDB) ? _saccoSettings.LatestDB : BalDB;
            string PeriodCode = StringIsNullOrWhiteSpace(BalPeriod) ? _saccoSettings.LatestPeriodCode : BalPeriod;

            string strSQL = "";
            string strMonth = "";
            int j = 0;
            if (Member == null) throw new Exception("Sacco Member in 'GetBOSASchemeContributionForTheYear' is null");
            if (StringIsNullOrWhiteSpace(SchemeCode)) throw new LantaBexException("Error in GetBOSASchemeContributionForTheYear, No Scheme Specified");
            DBName = SqlObjectName(DBName);
            strSQL = "";
            j = 1;
            for (; j <= Convert.ToInt32(PeriodCode); j += 1)
            {
                strMonth = j < 10 ? "0" + Convert.ToString(j) : Convert.ToString(j);
                strSQL = strSQL + " SELECT Employer_Code,Payroll_No,Scheme,(Share_Cr-Share_Dr) AS Balance FROM  " + DBName + ".MEM_STATEMENT" + strMonth + "  WHERE Employer_Code='" + ReplaceChars(Member.EmployerCode) + "' AND Payroll_No='" + ReplaceChars(Member.PayrollNo) + "' AND (Share_Dr>0 OR Share_Cr>0) AND Scheme='" + ReplaceChars(SchemeCode) + "' ";
                strSQL += " AND ActivityRef<>'B/F' AND ActivityRef<>'BAL B/F' AND Reference_Name<>'Opening Bal.' ";
                if (j < Convert.ToInt32(PeriodCode))
                {
                    strSQL += " UNION ALL ";
                }
            }
            strSQL = "SELECT SUM(B.Balance) AS Bal FROM  (" + strSQL + ") B WHERE Scheme IS NOT NULL GROUP BY Employer_Code,Payroll_No,Scheme";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                if (rst.Rows.Count > 0)
                {
                    return Convert.ToDecimal(rst.Rows[0]["Bal"] == DBNull.Value ? "0" : rst.Rows[0]["Bal"]);
                }
                return 0M;
            }
        }

        public decimal GetMemberBOSASchemeBalance(string SchemeCode, string BalDB, string BalPeriod, SaccoMember Member)
        {
            string DBName = StringIsNullOrWhiteSpace(BalDB) ? _saccoSettings.LatestDB : BalDB;
            string PeriodCode = StringIsNullOrWhiteSpace(BalPeriod) ? _saccoSettings.LatestPeriodCode : BalPeriod;

            string strSQL = "";
            string strMonth = "";
            int j = 0;
            if (Member == null) throw new Exception("Sacco Member in 'GetMemberBOSASchemeBalance' is null");
            if (StringIsNullOrWhiteSpace(SchemeCode)) throw new LantaBexException("Error in GetMemberBOSASchemeBalance, No Scheme Specified");
            DBName = SqlObjectName(DBName);
            strSQL = "";
            j = 1;
            for (; j <= Convert.ToInt32(PeriodCode); j += 1)
            {
                strMonth = j < 10 ? "0" + Convert.ToString(j) : Convert.ToString(j);
                strSQL = strSQL + " SELECT Employer_Code,Payroll_No,Scheme,(Share_Cr-Share_Dr) AS Balance FROM  " + DBName + ".MEM_STATEMENT" + strMonth + "  WHERE Employer_Code='" + ReplaceChars(Member.EmployerCode) + "' AND Payroll_No='" + ReplaceChars(Member.PayrollNo) + "' AND (Share_Dr>0 OR Share_Cr>0) AND Scheme='" + ReplaceChars(SchemeCode) + "' ";
                if (j < Convert.ToInt32(PeriodCode))
                {
                    strSQL += " UNION ALL ";
                }
            }
            strSQL = "SELECT SUM(B.Balance) AS Bal FROM  (" + strSQL + ") B WHERE Scheme IS NOT NULL GROUP BY Employer_Code,Payroll_No,Scheme";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                if (rst.Rows.Count > 0)
                {
                    return Convert.ToDecimal(rst.Rows[0]["Bal"] == DBNull.Value ? "0" : rst.Rows[0]["Bal"]);
                }
                return 0M;
            }
        }

        public DataTable GetBOSASchemeBalances(string SchemeCode, string BalDB, string BalPeriod, bool AnyBal=true, decimal BalIsMoreThanOrEqualTo=0, decimal BalIsLessThanOrEqualTo=0)
        {
            string DBName = StringIsNullOrWhiteSpace(BalDB) ? _saccoSettings.LatestDB : BalDB;
            string PeriodCode = StringIsNullOrWhiteSpace(BalPeriod) ? _saccoSettings.LatestPeriodCode : BalPeriod;

            string strSQL = "";
            string strMonth = "";
            int j = 0;
            if (StringIsNullOrWhiteSpace(SchemeCode)) throw new LantaBexException("Error in GetBOSASchemeBalances, No Scheme Specified");
            DBName = SqlObjectName(DBName);
            strSQL = "";
            j = 1;
            for (; j <= Convert.ToInt32(PeriodCode); j += 1)
            {
                strMonth = j < 10 ? "0" + Convert.ToString(j) : Convert.ToString(j);
                strSQL = strSQL + " SELECT Employer_Code,Payroll_No,Scheme,(Share_Cr-Share_Dr) AS Bal FROM  " + DBName + ".MEM_STATEMENT" + strMonth + "  WHERE  (Share_Dr>0 OR Share_Cr>0) AND Scheme='" + ReplaceChars(SchemeCode) + "' ";
                if (j < Convert.ToInt32(PeriodCode))
                {
                    strSQL += " UNION ALL ";
                }
            }
            strSQL = "SELECT Employer_Code AS EmployerCode,Payroll_No AS PayrollNo,SUM(B.Bal) AS Balance,H.Surname,H.OtherNames,H.IDNumber,H.PhoneNo,H.MemberNo,H.SalaryAccount,H.BranchCode FROM  (" + strSQL + ") B LEFT JOIN Main.MembersMasterFile H ON B.Employer_Code=H.EmployerCode AND B.Payroll_No=H.PayrollNo WHERE Scheme IS NOT NULL AND Employer_Code IS NOT NULL AND Payroll_No IS NOT NULL GROUP BY Employer_Code,Payroll_No,Scheme";
            if(!AnyBal)
            {
                if (BalIsMoreThanOrEqualTo > 0) strSQL = "SELECT G.* FROM (" + strSQL + ") G WHERE Balance>=" + Convert.ToString(BalIsMoreThanOrEqualTo);
                if (BalIsLessThanOrEqualTo < 0) strSQL = "SELECT G.* FROM (" + strSQL + ") G WHERE Balance<=" + Convert.ToString(BalIsLessThanOrEqualTo);
            }
            
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                return rst;
            }
        }
        public decimal GetMemberAvailableShares(LoanTypes loanType, SaccoMember Member, string BalDB="", string BalPeriod="")
        {
            string DBName = StringIsNullOrWhiteSpace(BalDB) ? _saccoSettings.LatestDB : BalDB;
            string PeriodCode = StringIsNullOrWhiteSpace(BalPeriod) ? _saccoSettings.LatestPeriodCode : BalPeriod;
            if (Member == null) throw new Exception("Sacco Member in 'GetMemberAvailableShares' is null");
            if (StringIsNullOrWhiteSpace(Member.MemberNo)) throw new Exception("'Member.MemberNo' in 'GetMemberAvailableShares' is empty");
            if (StringIsNullOrWhiteSpace(loanType.SchemeUsed)) return 0M;//nothing to do
            decimal memShareBal = GetMemberBOSASchemeBalance(loanType.SchemeUsed, DBName, PeriodCode, Member);
            decimal committedSharesBal = GetMemberCommittedShares(loanType.SchemeUsed, Member);
            if (committedSharesBal < 0) committedSharesBal = 0;//just in case
            decimal availableShares = 0;
            if(bolIsSaccoZalledor) availableShares = (memShareBal * (decimal)loanType.LoanNumOfTimesShares) - committedSharesBal;
            else availableShares = memShareBal - committedSharesBal;
            if(availableShares<0 ) availableShares = 0;
            return availableShares;
        }

        public decimal GetMemberCommittedShares(string schemeCode , SaccoMember Member)
        {
            if (Member == null) throw new Exception("Sacco Member in 'GetMemberCommittedShares' is null");            
            decimal memShareBal = GetMemberBOSASchemeBalance(schemeCode, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, Member);
            //committed values
            List<CommittedMembersShares> lstCommittedShares = new CommittedMembersShares().GetRecords(mDAL, null, Member.MemberNo, schemeCode);
            return (from x in lstCommittedShares select x.AmountCommitted).Sum();
        }
        public decimal GetMemberBOSALoanBalance(string LoanTypeCode, string LoanTypeID, string LoanSerialNumber, string BalDB, string BalPeriod, SaccoMember Member)
        {
            if (Member == null) throw new LantaBexException("Member is null in 'GetMemberBOSALoanBalance'");
            string DBName = SqlObjectName(StringIsNullOrWhiteSpace(BalDB) ? _saccoSettings.LatestDB : BalDB);
            string PeriodCode = StringIsNullOrWhiteSpace(BalPeriod) ? _saccoSettings.LatestPeriodCode : BalPeriod;
            string strSQL = "";

            string strMonth = "";
            int j = 0;
            strSQL = "";
            j = 1;
            for (; j <= Convert.ToInt32(PeriodCode); j += 1)
            {
                strMonth = j < 10 ? "0" + Convert.ToString(j) : Convert.ToString(j);
                strSQL = strSQL + " SELECT Employer_Code,Payroll_No,Reference_Code,(Loan_Dr-Loan_Cr) AS Balance FROM  " + DBName + ".MEM_STATEMENT" + strMonth + " A LEFT JOIN Main.LoanTypes B ON LEFT(A.Reference_Code,1)=B.LoanSerialIdentifier WHERE (Loan_Dr>0 OR Loan_Cr>0) ";
                if (Member != null) strSQL += " AND Employer_Code = '" + ReplaceChars(Member.EmployerCode) + "'";
                if (Member != null) strSQL += " AND Payroll_No = '" + ReplaceChars(Member.PayrollNo) + "'";
                if (LoanTypeCode != null && !StringIsNullOrWhiteSpace(LoanTypeCode)) strSQL += " AND B.LoanTypeCode='" + ReplaceChars(LoanTypeCode) + "' ";
                if (LoanTypeID != null && !StringIsNullOrWhiteSpace(LoanTypeID)) strSQL += " AND LEFT(A.Reference_Code,1)='" + ReplaceChars(LoanTypeID) + "' ";
                if (LoanSerialNumber != null && !StringIsNullOrWhiteSpace(LoanSerialNumber)) strSQL += " AND A.Reference_Code='" + ReplaceChars(LoanSerialNumber) + "' ";
                if (j < Convert.ToInt32(PeriodCode))
                {
                    strSQL += " UNION ALL ";
                }
            }
            strSQL = "SELECT SUM(B.Balance) AS Bal FROM  (" + strSQL + ") B WHERE Reference_Code IS NOT NULL GROUP BY Employer_Code,Payroll_No ";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                if (rst.Rows.Count > 0)
                {
                    return Convert.ToDecimal(rst.Rows[0]["Bal"] == DBNull.Value ? "0" : rst.Rows[0]["Bal"]);
                }
                return 0M;
            }
        }
        public decimal GetMemberBOSAInterestBalance(string LoanTypeCode, string LoanTypeID, string LoanSerialNumber, string BalDB, string BalPeriod, SaccoMember Member)
        {
            if (Member == null) throw new LantaBexException("Member is null in 'GetMemberBOSAInterestBalance'");
            string DBName = SqlObjectName(StringIsNullOrWhiteSpace(BalDB) ? _saccoSettings.LatestDB : BalDB);
            string PeriodCode = StringIsNullOrWhiteSpace(BalPeriod) ? _saccoSettings.LatestPeriodCode : BalPeriod;
            string strSQL = "";

            string strMonth = "";
            int j = 0;
            strSQL = "";
            j = 1;
            for (; j <= Convert.ToInt32(PeriodCode); j += 1)
            {
                strMonth = j < 10 ? "0" + Convert.ToString(j) : Convert.ToString(j);
                strSQL = strSQL + " SELECT Employer_Code,Payroll_No,Reference_Code,(Interest_Dr-Interest_Cr) AS Balance FROM  " + DBName + ".MEM_STATEMENT" + strMonth + " A LEFT JOIN Main.LoanTypes B ON LEFT(A.Reference_Code,1)=B.LoanSerialIdentifier WHERE (Interest_Dr>0 OR Interest_Cr>0) ";
                if (Member != null) strSQL += " AND Employer_Code = '" + ReplaceChars(Member.EmployerCode) + "'";
                if (Member != null) strSQL += " AND Payroll_No = '" + ReplaceChars(Member.PayrollNo) + "'";
                if (LoanTypeCode != null) strSQL += " AND B.LoanTypeCode='" + ReplaceChars(LoanTypeCode) + "' ";
                if (LoanTypeID != null) strSQL += " AND LEFT(A.Reference_Code,1)='" + ReplaceChars(LoanTypeID) + "' ";
                if (LoanSerialNumber != null) strSQL += " AND A.Reference_Code='" + ReplaceChars(LoanSerialNumber) + "' ";
                if (j < Convert.ToInt32(PeriodCode))
                {
                    strSQL += " UNION ALL ";
                }
            }
            strSQL = "SELECT SUM(B.Balance) AS Bal FROM  (" + strSQL + ") B WHERE Reference_Code IS NOT NULL GROUP BY Employer_Code,Payroll_No ";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                if (rst.Rows.Count > 0)
                {
                    return Convert.ToDecimal(rst.Rows[0]["Bal"] == DBNull.Value ? "0" : rst.Rows[0]["Bal"]);
                }
                return 0M;
            }
        }

        public int GetMemberBOSALoanCountByType(string LoanTypeCode, string LoanTypeID, string LoanSerialNumber, string BalDB, string BalPeriod, SaccoMember Member, bool LoanMustBeGreatorThanOne=true)
        {
            if (Member == null) throw new LantaBexException("Member is null in 'GetMemberBOSALoanCountByType'");
            string DBName = SqlObjectName(StringIsNullOrWhiteSpace(BalDB) ? _saccoSettings.LatestDB : BalDB);
            string PeriodCode = StringIsNullOrWhiteSpace(BalPeriod) ? _saccoSettings.LatestPeriodCode : BalPeriod;
            string strSQL = "";

            string strMonth = "";
            int j = 0;
            strSQL = "";
            j = 1;
            for (; j <= Convert.ToInt32(PeriodCode); j += 1)
            {
                strMonth = j < 10 ? "0" + Convert.ToString(j) : Convert.ToString(j);
                strSQL = strSQL + " SELECT Employer_Code,Payroll_No,Reference_Code,(Loan_Dr-Loan_Cr) AS Balance FROM  " + DBName + ".MEM_STATEMENT" + strMonth + " A LEFT JOIN Main.LoanTypes B ON LEFT(A.Reference_Code,1)=B.LoanSerialIdentifier WHERE Employer_Code='" + ReplaceChars(Member.EmployerCode) + "' AND Payroll_No='" + ReplaceChars(Member.PayrollNo) + "' AND (Loan_Dr>0 OR Loan_Cr>0) ";
                if (LoanTypeCode != null) strSQL += " AND B.LoanTypeCode='" + ReplaceChars(LoanTypeCode) + "' ";
                if (LoanTypeID != null) strSQL += " AND LEFT(A.Reference_Code,1)='" + ReplaceChars(LoanTypeID) + "' ";
                if (LoanSerialNumber != null) strSQL += " AND LEFT(A.Reference_Code,1)='" + ReplaceChars(LoanSerialNumber.Substring(0, 1)) + "' ";
                if (j < Convert.ToInt32(PeriodCode))
                {
                    strSQL += " UNION ALL ";
                }
            }
            if(LoanMustBeGreatorThanOne) strSQL = "SELECT COUNT(*) AS LoanCount FROM (SELECT Reference_Code,SUM(B.Balance) AS Bal FROM  (" + strSQL + ") B WHERE Reference_Code IS NOT NULL GROUP BY Employer_Code,Payroll_No,Reference_Code) C WHERE Bal>1 ";
            else strSQL = "SELECT COUNT(*) AS LoanCount FROM (SELECT Reference_Code,SUM(B.Balance) AS Bal FROM  (" + strSQL + ") B WHERE Reference_Code IS NOT NULL GROUP BY Employer_Code,Payroll_No,Reference_Code) C WHERE Bal>0 ";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    return Convert.ToInt32(row["LoanCount"] == DBNull.Value ? "0" : row["LoanCount"]);
                }
                return 0;
            }
        }
        
        public DataTable GetLoanListings(string EmpCode, string SearchBy, string SearchValue,string LoanTypeCode, string LoanDate, string LoanStatus, string BranchCode, string AppraisalUser, string DBName,  string LoanPeriod, string HRApprovedStatus)
        {
            try
            {
                SaccoMember sMem = null;
                if (StringIsNullOrWhiteSpace(BranchCode)) BranchCode = "";
                if (StringIsNullOrWhiteSpace(LoanPeriod)) throw new Exception("Specify Loan Period to get Report");
                if (StringIsNullOrWhiteSpace(DBName)) throw new Exception("Specify Year to get Report");
                DBName = SqlObjectName(DBName);
                if (StringIsNullOrWhiteSpace(LoanStatus)) throw new Exception("Specify Loan Status to get Report");
                sMem = new SaccoMember().GetRecords(mDAL, SearchBy, EmpCode, SearchValue);
                string strSQL = "";
                if (EqualsIgnoreCase(LoanStatus, "appraisedloans"))
                {
                    strSQL = "SELECT A.HRResponse,A.HRResponseDate,A.HRComments,A.HRRepayAmt,A.HRApproved,CONCAT(C.Surname,' ',C.OtherNames) AS MemNames,C.MemberNo,C.EmployerCode,C.PayrollNo,D.RecommendedAmount,D.InstallmentAmount,D.RepaymentPeriod,D.SharesMultiplied,B.LoanTypeCode,B.LoanTypeName,B.LoanSerialIdentifier,A.LoanSerialNumber,CAST(DATE_FORMAT(A.LoanDate,'%d/%m/%Y') AS CHAR) AS LoanDate,A.RequestedAmount,A.AppraiseUser AS AppraisalUser,A.CreditAccount,A.LoanStatus,D.Reasons FROM " + DBName + ".LoanAppraisals A LEFT JOIN Main.LoanTypes B ON LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier LEFT JOIN Main.MembersMasterFile C ON A.MemberNumber=C.MemberNo LEFT JOIN " + DBName + ".AppraisalReport D ON A.LoanSerialNumber=D.LoanSerialNumber LEFT JOIN Main.UManUsers U ON A.AppraiseUser=U.UserName WHERE A.LoanStatus='Appraised' AND MONTH(LoanDate)='" + ReplaceChars(LoanPeriod) + "'";
                    if (!string.IsNullOrWhiteSpace(LoanTypeCode)) strSQL += " AND B.LoanTypeCode='" + ReplaceChars(LoanTypeCode) + "'";
                    if (sMem != null) strSQL += " AND C.MemberNo='" + ReplaceChars(sMem.MemberNo) + "'";
                    if (!StringIsNullOrWhiteSpace(BranchCode)) strSQL += " AND A.BranchCode='" + ReplaceChars(BranchCode) + "'";
                    if (!StringIsNullOrWhiteSpace(HRApprovedStatus)) strSQL += " AND A.HRApproved='" + ReplaceChars(HRApprovedStatus) + "'";
                    strSQL += " GROUP BY  A.LoanSerialNumber ";
                }
                else if (EqualsIgnoreCase(LoanStatus, "approvedloans"))
                {
                    strSQL = "SELECT A.HRResponse,A.HRResponseDate,A.HRComments,A.HRRepayAmt,A.HRApproved,CONCAT(C.Surname,' ',C.OtherNames) AS MemNames,C.MemberNo,C.EmployerCode,C.PayrollNo,D.RecommendedAmount,E.InstallmentAmount,E.RepaymentPeriod,E.ApprovedAmount,CAST(DATE_FORMAT(E.DateOfApproval,'%d/%m/%Y') AS CHAR) AS DateOfApproval,D.SharesMultiplied,B.LoanTypeCode,B.LoanTypeName,B.LoanSerialIdentifier,A.LoanSerialNumber,CAST(DATE_FORMAT(A.LoanDate,'%d/%m/%Y') AS CHAR) AS LoanDate,A.RequestedAmount,A.AppraiseUser AS AppraisalUser,A.ApproveUser AS ApprovalUser,A.CreditAccount,A.LoanStatus,D.Reasons FROM " + DBName + ".LoanAppraisals A LEFT JOIN Main.LoanTypes B ON LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier LEFT JOIN Main.MembersMasterFile C ON A.MemberNumber=C.MemberNo LEFT JOIN " + DBName + ".AppraisalReport D ON A.LoanSerialNumber=D.LoanSerialNumber LEFT JOIN " + DBName + ".ApprovedLoans E ON A.LoanSerialNumber=E.LoanSerialNumber LEFT JOIN Main.UManUsers U ON A.AppraiseUser=U.UserName  WHERE A.LoanStatus='Approved' ";
                    if (!string.IsNullOrWhiteSpace(LoanTypeCode)) strSQL += " AND B.LoanTypeCode='" + ReplaceChars(LoanTypeCode) + "'";
                    if (sMem != null) strSQL += " AND C.MemberNo='" + ReplaceChars(sMem.MemberNo) + "'";
                    if (!StringIsNullOrWhiteSpace(BranchCode)) strSQL += " AND A.BranchCode='" + ReplaceChars(BranchCode) + "'";
                    if (!StringIsNullOrWhiteSpace(HRApprovedStatus)) strSQL += " AND A.HRApproved='" + ReplaceChars(HRApprovedStatus) + "'";
                    strSQL += " GROUP BY  A.LoanSerialNumber ";
                }
                else if (EqualsIgnoreCase(LoanStatus, "postedloans"))
                {
                    strSQL = "SELECT A.HRResponse,A.HRResponseDate,A.HRComments,A.HRRepayAmt,A.HRApproved,CONCAT(C.Surname,' ',C.OtherNames) AS MemNames,C.MemberNo,C.EmployerCode,C.PayrollNo,B.LoanTypeCode,B.LoanTypeName,B.LoanSerialIdentifier,A.LoanSerialNumber,CAST(DATE_FORMAT(A.LoanDate,'%d/%m/%Y') AS CHAR) AS LoanDate,A.RequestedAmount,A.AppraiseUser AS AppraisalUser,A.PostUser,A.ApproveUser,A.CreditAccount,A.LoanStatus,D.RecommendedAmount,E.PostedAmount,CAST(DATE_FORMAT(E.DateOfPosting,'%d/%m/%Y') AS CHAR) AS DateOfPosting,E.InstallmentAmount,E.RepaymentPeriod,E.StartPeriod,E.StartMonthName,E.StartYear,E.ChequeNo FROM " + DBName + ".LoanAppraisals A LEFT JOIN Main.LoanTypes B ON LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier LEFT JOIN Main.MembersMasterFile C ON A.MemberNumber=C.MemberNo LEFT JOIN " + DBName + ".AppraisalReport D ON A.LoanSerialNumber=D.LoanSerialNumber LEFT JOIN " + DBName + ".PostedLoans E ON A.LoanSerialNumber=E.LoanSerialNumber  LEFT JOIN Main.UManUsers U ON A.AppraiseUser=U.UserName  WHERE A.LoanStatus='In-Service' ";
                    if (!string.IsNullOrWhiteSpace(LoanTypeCode)) strSQL += " AND B.LoanTypeCode='" + ReplaceChars(LoanTypeCode) + "'";
                    if (sMem != null) strSQL += " AND C.MemberNo='" + ReplaceChars(sMem.MemberNo) + "'";
                    strSQL += " AND MONTH(E.DateOfPosting)='" + ReplaceChars(LoanPeriod) + "' ";
                    if (!StringIsNullOrWhiteSpace(BranchCode)) strSQL += " AND A.BranchCode='" + ReplaceChars(BranchCode) + "'";
                    if (!StringIsNullOrWhiteSpace(HRApprovedStatus)) strSQL += " AND A.HRApproved='" + ReplaceChars(HRApprovedStatus) + "'";
                    strSQL += " GROUP BY A.LoanSerialNumber  ORDER BY E.DateOfPosting";
                }
                else if (EqualsIgnoreCase(LoanStatus, "rejectedloans"))
                {
                    strSQL = "SELECT A.HRResponse,A.HRResponseDate,A.HRComments,A.HRRepayAmt,A.HRApproved,CONCAT(C.Surname,' ',C.OtherNames) AS MemNames,C.MemberNo,C.EmployerCode,C.PayrollNo,B.LoanTypeCode,B.LoanTypeName,B.LoanSerialIdentifier,A.LoanSerialNumber,CAST(DATE_FORMAT(A.LoanDate,'%d/%m/%Y') AS CHAR) AS LoanDate,A.RequestedAmount,A.AppraiseUser AS AppraisalUser,A.CreditAccount,A.LoanStatus,D.ReasonStatement,CAST(DATE_FORMAT(D.DateOfRejection,'%d/%m/%Y') AS CHAR) AS DateOfRejection FROM " + DBName + ".LoanAppraisals A LEFT JOIN Main.LoanTypes B ON LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier LEFT JOIN Main.MembersMasterFile C ON A.MemberNumber=C.MemberNo  LEFT JOIN " + DBName + ".RejectedLoans D ON A.LoanSerialNumber=D.LoanSerialNumber  LEFT JOIN Main.UManUsers U ON A.AppraiseUser=U.UserName   WHERE A.LoanStatus='Rejected' ";
                    if (!string.IsNullOrWhiteSpace(LoanTypeCode)) strSQL += " AND B.LoanTypeCode='" + ReplaceChars(LoanTypeCode) + "'";
                    if (sMem != null) strSQL += " AND C.MemberNo='" + ReplaceChars(sMem.MemberNo) + "'";
                    if (!StringIsNullOrWhiteSpace(BranchCode)) strSQL += " AND A.BranchCode='" + ReplaceChars(BranchCode) + "'";
                    if (!StringIsNullOrWhiteSpace(HRApprovedStatus)) strSQL += " AND A.HRApproved='" + ReplaceChars(HRApprovedStatus) + "'";
                    strSQL += " AND MONTH(D.DateOfRejection)='" + ReplaceChars(LoanPeriod) + "' ";
                    strSQL += " GROUP BY  A.LoanSerialNumber ";
                }
                else if (EqualsIgnoreCase(LoanStatus, "defferedloans"))
                {
                    strSQL = "SELECT A.HRResponse,A.HRResponseDate,A.HRComments,A.HRRepayAmt,A.HRApproved,CONCAT(C.Surname,' ',C.OtherNames) AS MemNames,C.MemberNo,C.EmployerCode,C.PayrollNo,D.RecommendedAmount,D.InstallmentAmount,D.RepaymentPeriod,D.SharesMultiplied,B.LoanTypeCode,B.LoanTypeName,B.LoanSerialIdentifier,A.LoanSerialNumber,CAST(DATE_FORMAT(A.LoanDate,'%d/%m/%Y') AS CHAR) AS LoanDate,A.RequestedAmount,A.AppraiseUser AS AppraisalUser,A.CreditAccount,A.LoanStatus,D.Reasons FROM " + DBName + ".LoanAppraisals A LEFT JOIN Main.LoanTypes B ON LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier LEFT JOIN Main.MembersMasterFile C ON A.MemberNumber=C.MemberNo LEFT JOIN " + DBName + ".AppraisalReport D ON A.LoanSerialNumber=D.LoanSerialNumber WHERE A.LoanStatus='Deffered' ";
                    if (LoanTypeCode != null && LoanTypeCode != "") strSQL += " AND B.LoanTypeCode='" + ReplaceChars(LoanTypeCode) + "'";
                    if (sMem != null) strSQL += " AND C.MemberNo='" + ReplaceChars(sMem.MemberNo) + "'";
                    if (!StringIsNullOrWhiteSpace(BranchCode)) strSQL += " AND A.BranchCode='" + ReplaceChars(BranchCode) + "'";
                    if (!StringIsNullOrWhiteSpace(HRApprovedStatus)) strSQL += " AND A.HRApproved='" + ReplaceChars(HRApprovedStatus) + "'";
                    strSQL += " GROUP BY  A.LoanSerialNumber ";
                }
                else
                {
                    throw new Exception("Invalid Loan Status param supplied");
                }
                return mDAL.GetRecordsAsDataTable(strSQL);
            }
            catch (Exception mex)
            {
                throw new Exception("LoanListing Error: " + mex.Message);
            }
        }

        public TellerTransactionSlip GetTellerTransactionSlip(string DBName, string PeriodCode, string DocNo, string TransactionType)
        {
            TellerTransactionSlip tSlip = new TellerTransactionSlip();
            tSlip.SlipSummary.CompanyName = _saccoSettings.CompanyName;
            tSlip.SlipSummary.CompanyAddress = _saccoSettings.CompanyAddress;
            tSlip.SlipSummary.ReportDate = mDAL.GetServerDateTime().DateInUserFormat;
            DBName = SqlObjectName(DBName);
            PeriodCode = SqlObjectName(PeriodCode);
            
            DataRow row;
            if (EqualsIgnoreCase(TransactionType, "Cash Withdrawal"))
            {
                string strSQL = "SELECT C.MemId,A.Amount,E.BranchCD,F.BranchName,D.AccountName,A.TellerAccountCode,A.TellerName,A.Narration,CAST(DATE_FORMAT(A.TransDate,'%d/%m/%Y') AS CHAR) AS TransDate,A.TransTime,A.DebitAccount,A.OldBal,A.NewBal,C.EmployerCode,C.PayrollNo,C.IDNumber,C.MemberNo,CONCAT(C.Surname,' ',C.OtherNames) AS MemberNames FROM " + DBName + ".TellerTransactions" + PeriodCode + " A LEFT JOIN Main.MembersAccountsRelationships B ON A.ModuleName=B.ClassCode AND A.DebitAccount=B.AccountNo LEFT JOIN Main.MembersMasterFile C ON B.EmployerCode=C.EmployerCode AND B.PayrollNo=C.PayrollNo LEFT JOIN Main.AccountsList D ON A.ModuleName=D.ClassCode AND A.DebitAccount=D.UserCode LEFT JOIN " + DBName + ".Transactions" + PeriodCode + " E ON A.DocNo=E.Document_no AND A.TransName=E.Activity AND A.TellerName=E.CLERK LEFT JOIN Main.Branches F ON E.BranchCD=F.BranchCode WHERE A.TransName='Cash Withdrawal' AND A.DocNo='" + ReplaceChars(DocNo) + "'";
                using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
                {
                    if (rst.Rows.Count > 0)
                    {
                        row = rst.Rows[0];
                        tSlip.SlipSummary.ReportTitle = "Cash Withdrawal Slip";
                        tSlip.SlipSummary.TransactionType = "Cash Withdrawal";
                        tSlip.SlipSummary.DocNo = DocNo;
                        tSlip.SlipSummary.TransactionAmount =  Convert.ToDecimal(row["Amount"]== DBNull.Value?"0": row["Amount"]);
                        tSlip.SlipSummary.AccountNo = Convert.ToString(row["DebitAccount"] == DBNull.Value ? "" : row["DebitAccount"]);
                        tSlip.SlipSummary.TellerAccount = Convert.ToString(row["TellerAccountCode"] == DBNull.Value ? "" : row["TellerAccountCode"]);
                        tSlip.SlipSummary.BranchCode = Convert.ToString(row["BranchCD"] == DBNull.Value ? "" : row["BranchCD"]);
                        tSlip.SlipSummary.BranchName = Convert.ToString(row["BranchName"] == DBNull.Value ? "" : row["BranchName"]);
                        tSlip.SlipSummary.AccountName = Convert.ToString(row["AccountName"] == DBNull.Value ? "" : row["AccountName"]);
                        tSlip.SlipSummary.NewBalance = Convert.ToDecimal(row["NewBal"] == DBNull.Value ? "0" : row["NewBal"]);
                        tSlip.SlipSummary.OldBalance = Convert.ToDecimal(row["OldBal"] == DBNull.Value ? "0" : row["OldBal"]);
                        tSlip.SlipSummary.Narration = Convert.ToString(row["Narration"] == DBNull.Value ? "" : row["Narration"]);
                        tSlip.SlipSummary.TellerName = Convert.ToString(row["TellerName"] == DBNull.Value ? "" : row["TellerName"]);
                        tSlip.SlipSummary.DocDate = Convert.ToString(row["TransDate"] == DBNull.Value ? "" : row["TransDate"]);
                        tSlip.SlipSummary.DocTime = Convert.ToString(row["TransTime"] == DBNull.Value ? "" : row["TransTime"]);
                        DataView dv = new DataView(rst);
                        DataTable memberJoint = dv.ToTable(true, new string[] { "MemId", "PayrollNo", "EmployerCode", "IDNumber", "MemberNo", "MemberNames" });
                        if (memberJoint.Rows.Count == 1)
                        {
                            row = memberJoint.Rows[0];
                            tSlip.SlipSummary.PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]);
                            tSlip.SlipSummary.EmployerCode = Convert.ToString(row["EmployerCode"] == DBNull.Value ? "" : row["EmployerCode"]);
                            tSlip.SlipSummary.IDNumber = Convert.ToString(row["IDNumber"] == DBNull.Value ? "" : row["IDNumber"]);
                            tSlip.SlipSummary.MemberNo = Convert.ToString(row["MemberNo"] == DBNull.Value ? "" : row["MemberNo"]);
                            tSlip.SlipSummary.MemberNames = Convert.ToString(row["MemberNames"] == DBNull.Value ? "" : row["MemberNames"]);
                        }
                    }
                }
                using (DataTable rst = mDAL.GetRecordsAsDataTable("SELECT CreditAccount,Amount,Details FROM " + DBName + ".TellerTransactions" + PeriodCode + " WHERE TransName='" + ReplaceChars(TransactionType) + "' AND DocNo='" + ReplaceChars(DocNo) + "'"))
                {
                    if (rst.Rows.Count > 0)
                    {
                        row = rst.Rows[0];
                        decimal totalAmnt = 0;
                        foreach (DataRow row2 in rst.Rows)
                        {
                            tSlip.TransactionChargeDetail.Add(new LantaBex.Common.Data.TransactionChargeDetail() { AccountNo = Convert.ToString(row2["CreditAccount"] == DBNull.Value ? "" : row2["CreditAccount"]), AccountName = "", Description = Convert.ToString(row2["Details"] == DBNull.Value ? "" : row2["Details"]), Amount = Convert.ToDecimal(row2["Amount"] == DBNull.Value ? "0" : row2["Amount"]) });
                            totalAmnt += Convert.ToDecimal(row2["Amount"] == DBNull.Value ? "0" : row2["Amount"]);//obvious that transaction column name is amount
                        }
                        tSlip.SlipSummary.TotalAmount = totalAmnt;
                    }
                }
            }
            else if (EqualsIgnoreCase(TransactionType, "Cash Deposit"))
            {
                string strSQL = "SELECT C.MemId,A.Amount,E.BranchCD,F.BranchName,D.AccountName,A.TellerAccountCode,A.TellerName,A.Narration,CAST(DATE_FORMAT(A.TransDate,'%d/%m/%Y') AS CHAR) AS TransDate,A.TransTime,A.CreditAccount,A.OldBal,A.NewBal,C.EmployerCode,C.PayrollNo,C.IDNumber,C.MemberNo,CONCAT(C.Surname,' ',C.OtherNames) AS MemberNames FROM " +
                    DBName + ".TellerTransactions" + PeriodCode + " A LEFT JOIN Main.MembersAccountsRelationships B ON A.ModuleName=B.ClassCode AND A.CreditAccount=B.AccountNo LEFT JOIN Main.MembersMasterFile C ON B.EmployerCode=C.EmployerCode AND B.PayrollNo=C.PayrollNo LEFT JOIN Main.AccountsList D ON A.ModuleName=D.ClassCode AND A.CreditAccount=D.UserCode LEFT JOIN " +
                    DBName + ".Transactions" + PeriodCode + " E ON A.DocNo=E.Document_no AND A.TransName=E.Activity AND A.TellerName=E.CLERK LEFT JOIN Main.Branches F ON E.BranchCD=F.BranchCode WHERE A.TransName='Cash Deposit' AND A.DocNo='" + ReplaceChars(DocNo) + "'";
                using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
                {
                    if (rst.Rows.Count > 0)
                    {
                        row = rst.Rows[0];
                        tSlip.SlipSummary.ReportTitle = "Cash Deposit Slip";
                        tSlip.SlipSummary.TransactionType = "Cash Deposit";
                        tSlip.SlipSummary.DocNo = DocNo;
                        tSlip.SlipSummary.TransactionAmount = Convert.ToDecimal(row["Amount"] == DBNull.Value ? "0" : row["Amount"]);
                        tSlip.SlipSummary.AccountNo = Convert.ToString(row["CreditAccount"] == DBNull.Value ? "" : row["CreditAccount"]);
                        tSlip.SlipSummary.TellerAccount = Convert.ToString(row["TellerAccountCode"] == DBNull.Value ? "" : row["TellerAccountCode"]);
                        tSlip.SlipSummary.BranchCode = Convert.ToString(row["BranchCD"] == DBNull.Value ? "" : row["BranchCD"]);
                        tSlip.SlipSummary.BranchName = Convert.ToString(row["BranchName"] == DBNull.Value ? "" : row["BranchName"]);
                        tSlip.SlipSummary.AccountName = Convert.ToString(row["AccountName"] == DBNull.Value ? "" : row["AccountName"]);
                        tSlip.SlipSummary.NewBalance = Convert.ToDecimal(row["NewBal"] == DBNull.Value ? "0" : row["NewBal"]);
                        tSlip.SlipSummary.OldBalance = Convert.ToDecimal(row["OldBal"] == DBNull.Value ? "0" : row["OldBal"]);
                        tSlip.SlipSummary.Narration = Convert.ToString(row["Narration"] == DBNull.Value ? "" : row["Narration"]);
                        tSlip.SlipSummary.TellerName = Convert.ToString(row["TellerName"] == DBNull.Value ? "" : row["TellerName"]);
                        tSlip.SlipSummary.DocDate = Convert.ToString(row["TransDate"] == DBNull.Value ? "" : row["TransDate"]);
                        tSlip.SlipSummary.DocTime = Convert.ToString(row["TransTime"] == DBNull.Value ? "" : row["TransTime"]);
                        DataView dv = new DataView(rst);
                        DataTable memberJoint = dv.ToTable(true, new string[] { "MemId", "PayrollNo", "EmployerCode", "IDNumber", "MemberNo", "MemberNames" });
                        if (memberJoint.Rows.Count == 1)
                        {
                            row = memberJoint.Rows[0];
                            tSlip.SlipSummary.PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]);
                            tSlip.SlipSummary.EmployerCode = Convert.ToString(row["EmployerCode"] == DBNull.Value ? "" : row["EmployerCode"]);
                            tSlip.SlipSummary.IDNumber = Convert.ToString(row["IDNumber"] == DBNull.Value ? "" : row["IDNumber"]);
                            tSlip.SlipSummary.MemberNo = Convert.ToString(row["MemberNo"] == DBNull.Value ? "" : row["MemberNo"]);
                            tSlip.SlipSummary.MemberNames = Convert.ToString(row["MemberNames"] == DBNull.Value ? "" : row["MemberNames"]);
                        }
                    }
                }
                using (DataTable rst = mDAL.GetRecordsAsDataTable("SELECT CreditAccount,Amount,Details FROM " + DBName + ".TellerTransactions" + PeriodCode + " WHERE TransName='" + ReplaceChars(TransactionType) + "' AND DocNo='" + ReplaceChars(DocNo) + "'"))
                {
                    if (rst.Rows.Count > 0)
                    {
                        row = rst.Rows[0];
                        decimal totalAmnt = tSlip.SlipSummary.TransactionAmount + tSlip.SlipSummary.TransactionAmount;
                        foreach (DataRow row2 in rst.Rows)
                        {
                            tSlip.TransactionChargeDetail.Add(new LantaBex.Common.Data.TransactionChargeDetail() { AccountNo = Convert.ToString(row2["CreditAccount"] == DBNull.Value ? "" : row2["CreditAccount"]), AccountName = "", Description = Convert.ToString(row2["Details"] == DBNull.Value ? "" : row2["Details"]), Amount = Convert.ToDecimal(row2["Amount"] == DBNull.Value ? "0" : row2["Amount"]) });
                            totalAmnt -= Convert.ToDecimal(row2["Amount"] == DBNull.Value ? "0" : row2["Amount"]);
                        }
                        tSlip.SlipSummary.TotalAmount = totalAmnt;
                    }
                }
            }

            return tSlip;
        }

        public DataTable GetTellersTransactionLog(string TellerAccount, string DBName, string PeriodCode, string UserDate)
        {
            DBName = SqlObjectName(DBName);
            PeriodCode = SqlObjectName(PeriodCode);
            string strSQL = "SELECT A.ModuleName AS ClassCode,A.TransName,A.TellerName,A.TellerAccountCode,CAST(DATE_FORMAT(A.TransDate,'%d/%m/%Y') AS CHAR) AS TransDate,CAST(TransTime AS TIME) AS TransTime,A.DebitAccount,A.CreditAccount,IF(A.TellerAccountCode=A.DebitAccount,A.CreditAccount,A.DebitAccount) AS ContraAcc,SUM(A.Amount) AS Amount,A.DocNo FROM " + DBName + ".TellerTransactions" + PeriodCode + " A ";
            strSQL +=" WHERE Amount IS NOT NULL ";
            strSQL +=" AND ((A.TellerAccountCode=A.DebitAccount) OR (A.TellerAccountCode=A.CreditAccount))";
            if (!StringIsNullOrWhiteSpace(TellerAccount)) strSQL += " AND A.TellerAccountCode='" + ReplaceChars(TellerAccount) + "'";
            string strDate = ConvertUserDateToMySQL(UserDate);
            if (strDate != MySQLDefaultDate) strSQL += " AND A.TransDate='" + ReplaceChars(strDate) + "'";
            strSQL +=" GROUP BY A.DocNo,A.TellerName,A.TransDate,A.TransTime ORDER BY A.TransDate ASC,CAST(A.TransTime AS TIME) ASC,A.EntryStamp ASC ";
            strSQL = "SELECT R.*,S.AccountName AS ContraAccName FROM (" + strSQL + ") R LEFT JOIN Main.AccountsList S ON R.ClassCode=S.ClassCode AND R.ContraAcc=S.UserCode";
            return mDAL.GetRecordsAsDataTable(strSQL);
        }
        public bool IsStaffAccount(string AccNo)
        {
            try
            {
                if (StringIsNullOrWhiteSpace(AccNo)) return false;
                string strSQL = "SELECT SalaryAccount FROM Main.MembersMasterFile mf inner JOIN Payroll.Employees e ON mf.MemberNo = e.CoopNo  WHERE SalaryAccount = '" + ReplaceChars(AccNo) + "' AND e.CoopNo IS NOT NULL ";
                using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
                {
                    if (rst.Rows.Count > 0) return true;
                }
            }
            catch
            {
            }

            return false;
        }
        public bool IsStaff(string MemberNo, bool UsePayrollSystem=true)
        {
            try
            {
                if (StringIsNullOrWhiteSpace(MemberNo)) return false;
                string strSQL = "";
                if (UsePayrollSystem)
                {
                    strSQL = "SELECT MemberNo FROM Main.MembersMasterFile mf inner JOIN Payroll.Employees e ON mf.MemberNo = e.CoopNo  WHERE mf.MemberNo = '" + ReplaceChars(MemberNo) + "' AND e.CoopNo IS NOT NULL ";
                }
                else
                {
                    strSQL = "SELECT A.MemberNo FROM Main.DirectorsAndStaff A WHERE MemberNo='" + ReplaceChars(MemberNo) + "' AND A.Category='STAFF'";
                }
                using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
                {
                    if (rst.Rows.Count > 0) return true;
                }
            }
            catch
            {
            }

            return false;
        }
        public bool IsStaff(string EmployerCode, string PayrollNo, bool UsePayrollSystem = true)
        {
            try
            {
                if(StringIsNullOrWhiteSpace(EmployerCode) || StringIsNullOrWhiteSpace(PayrollNo)) return false;
                string strSQL = "";
                if (UsePayrollSystem)
                {
                    strSQL = "SELECT MemberNo FROM Main.MembersMasterFile mf inner JOIN Payroll.Employees e ON mf.MemberNo = e.CoopNo  WHERE mf.EmployerCode = '" + ReplaceChars(EmployerCode) + "' AND mf.PayrollNo = '" + ReplaceChars(PayrollNo) + "' AND e.CoopNo IS NOT NULL ";
                }
                else
                {
                    strSQL = "SELECT A.MemberNo FROM Main.DirectorsAndStaff A LEFT JOIN Main.MembersMasterFile B ON A.MemberNo=B.MemberNo WHERE B.EmployerCode='" + ReplaceChars(EmployerCode) + "' AND B.PayrollNo='" + ReplaceChars(PayrollNo) + "' AND A.Category='STAFF'";
                }
                using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
                {
                    if (rst.Rows.Count > 0) return true;
                }
            }
            catch
            {
            }

            return false;
        }

        public bool IsDirector(string MemberNo)
        {
            try
            {
                if (StringIsNullOrWhiteSpace(MemberNo)) return false;
                string strSQL;
                strSQL = "SELECT A.MemberNo FROM Main.DirectorsAndStaff A WHERE MemberNo='" + ReplaceChars(MemberNo) + "' AND A.Category='DIRECTORS'";
                using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
                {
                    if (rst.Rows.Count > 0) return true;
                }
            }
            catch
            {
            }
            return false;
        }
        public bool IsDirector(string EmployerCode, string PayrollNo)
        {
            try
            {
                if (StringIsNullOrWhiteSpace(EmployerCode) || StringIsNullOrWhiteSpace(PayrollNo)) return false;
                string strSQL;
                strSQL = "SELECT A.MemberNo FROM Main.DirectorsAndStaff A LEFT JOIN Main.MembersMasterFile B ON A.MemberNo=B.MemberNo WHERE B.EmployerCode='" + ReplaceChars(EmployerCode) + "' AND B.PayrollNo='" + ReplaceChars(PayrollNo) + "' AND A.Category='DIRECTORS'";
                using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
                {
                    if (rst.Rows.Count > 0) return true;
                }
            }
            catch
            {
            }

            return false;
        }

        public System.Collections.Generic.List<string> GetFXDMPASchemeCodes()
        {
            System.Collections.Generic.List<string> schList = new System.Collections.Generic.List<string>();
            if(bolIsSaccoZalledor)
            {
                schList.Add("0005");//amana
                schList.Add("0007");//mima
            }
            return schList;
        }

        public List<decimal> GetSalaryPreviousMonths(List<FinancialYearsAndMonths> allFinancialYearsAndMonths, int NoOfMonthsToConsider, bool IncludeCurrentMonth,string EmpCode, string PayNo, bool  IsStaff, string CustomerAcc = null)
        {
            List<decimal> retList = new List<decimal>();
            if (StringIsNullOrWhiteSpace(EmpCode) || StringIsNullOrWhiteSpace(PayNo)) return retList;
            if (NoOfMonthsToConsider == 0) return retList;//nothing to do
            if (NoOfMonthsToConsider > allFinancialYearsAndMonths.Count) return retList;//just to take care of anything not expected
            string strSQL = "";

            List<FinancialYearsAndMonths> fnyrs = allFinancialYearsAndMonths;
            FinancialYearsAndMonths endMonth = fnyrs.Where(p => EqualsIgnoreCase(p.DBName, _saccoSettings.LatestDB) && EqualsIgnoreCase(p.MonthID, _saccoSettings.LatestPeriodCode)).SingleOrDefault();
            if (endMonth == null) return retList;
            int endMonthCummulativeNo = endMonth.CummulativePeriodNo;
            if (!IncludeCurrentMonth) endMonthCummulativeNo = endMonthCummulativeNo - 1;

            //get totals for the past x months

            for (int j = 1; j <= NoOfMonthsToConsider; ++j)
            {

                FinancialYearsAndMonths desiredMonth = fnyrs.Where(m => m.CummulativePeriodNo == endMonthCummulativeNo).SingleOrDefault();
                if (desiredMonth == null) break;
                SqlObjectName(desiredMonth.DBName);
                SqlObjectName(desiredMonth.MonthID);
                if (IsStaff)
                {
                    strSQL = strSQL + "SELECT '" + desiredMonth.MonthID + "' AS PeriodCode,Credit AS Amount FROM " + desiredMonth.DBName + ".Transactions" + desiredMonth.MonthID + " WHERE Emp_code='" + ReplaceChars(EmpCode) + "' AND Payroll_No='" + ReplaceChars(PayNo) + "' AND (Activity='SALARY' OR Activity='STAFF SALARY' OR Activity='SALARY-STAFF') AND Credit>0 ";
                }
                else
                {
                    strSQL = strSQL + "SELECT '" + desiredMonth.MonthID + "' AS PeriodCode,Amount FROM " + desiredMonth.DBName + ".OtherCreditAdvice" + desiredMonth.MonthID + " WHERE EmployerCode='" + ReplaceChars(EmpCode) + "' AND PayrollNo='" + ReplaceChars(PayNo) + "' AND Posted='Y' AND Amount>0 ";
                    
                    //additional source of value Payouts
                    if(bolIsSaccoMeltabex && !StringIsNullOrWhiteSpace(CustomerAcc))
                    {
                        strSQL += " UNION ALL ";
                        strSQL = strSQL + "SELECT '" + desiredMonth.MonthID + "' AS PeriodCode,Amount FROM " + desiredMonth.DBName + ".PayoutBatchDetails WHERE CustomerAcc='" + ReplaceChars(CustomerAcc) + "' AND PeriodCode='" + ReplaceChars(desiredMonth.MonthID) + "' AND Posted='Y' AND Amount>0 ";
                    }
                }
                if (j < NoOfMonthsToConsider && fnyrs.Any(m => m.CummulativePeriodNo == endMonthCummulativeNo - 1))
                {
                    strSQL += " UNION ALL ";
                }
                //decrement The endmonth
                endMonthCummulativeNo -= 1;
            }

            //combine query
            if (StringIsNullOrWhiteSpace(strSQL)) return retList;
            strSQL = "SELECT PeriodCode,SUM(Amount) AS Amount FROM (" + strSQL + ") V GROUP BY PeriodCode";

            //query results
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    decimal amt = Convert.ToDecimal(row["Amount"] == DBNull.Value ? "0" : row["Amount"]);
                    if (amt > 0.0M) retList.Add(amt);
                }
            }
            return retList;
        }

        public List<decimal> GetSavingSchemePreviousMonths(string schemeCode, List<FinancialYearsAndMonths> allFinancialYearsAndMonths, int NoOfMonthsToConsider, bool IncludeCurrentMonth, string EmpCode, string PayNo)
        {
            List<decimal> retList = new List<decimal>();
            if (StringIsNullOrWhiteSpace(EmpCode) || StringIsNullOrWhiteSpace(PayNo)) return retList;
            if (NoOfMonthsToConsider == 0) return retList;//nothing to do
            if (NoOfMonthsToConsider > allFinancialYearsAndMonths.Count) return retList;//just to take care of anything not expected
            string strSQL = "";
            if (StringIsNullOrWhiteSpace(schemeCode)) throw new Exception("No Scheme Code Specified in 'GetSavingSchemePreviousMonths'");
            List<FinancialYearsAndMonths> fnyrs = allFinancialYearsAndMonths;
            FinancialYearsAndMonths endMonth = fnyrs.Where(p => EqualsIgnoreCase(p.DBName, _saccoSettings.LatestDB) && EqualsIgnoreCase(p.MonthID, _saccoSettings.LatestPeriodCode)).SingleOrDefault();
            if (endMonth == null) return retList;
            int endMonthCummulativeNo = endMonth.CummulativePeriodNo;
            if (!IncludeCurrentMonth) endMonthCummulativeNo = endMonthCummulativeNo - 1;

            //get totals for the past x months
            for (int j = 1; j <= NoOfMonthsToConsider; ++j)
            {
                FinancialYearsAndMonths desiredMonth = fnyrs.Where(m => m.CummulativePeriodNo == endMonthCummulativeNo).SingleOrDefault();
                if (desiredMonth != null)
                {
                    SqlObjectName(desiredMonth.DBName);
                    SqlObjectName(desiredMonth.MonthID);
                    strSQL = strSQL + "SELECT '" + desiredMonth.MonthID + "' AS PeriodCode,SUM(Share_Cr-Share_Dr) AS Contribution FROM " + desiredMonth.DBName + ".MEM_STATEMENT" + desiredMonth.MonthID + " WHERE Employer_Code='" + ReplaceChars(EmpCode) + "' AND Payroll_No='" + ReplaceChars(PayNo) + "' AND (ActivityRef<>'B/F' AND ActivityRef<>'BAL B/F' AND Reference_Name<>'Opening Bal.') AND (Share_Cr>0 OR Share_Dr>0) AND Scheme='" + ReplaceChars(schemeCode) + "' ";
                    if (j < NoOfMonthsToConsider && (endMonthCummulativeNo - 1) > 0)
                    {
                        strSQL += " UNION ALL ";
                    }
                }
                //decrement The endmonth
                endMonthCummulativeNo -= 1;
            }

            //combine query
            strSQL = "SELECT PeriodCode,SUM(IFNULL(Contribution,0)) AS Contribution FROM (" + strSQL + ") V GROUP BY PeriodCode";

            //query results
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    retList.Add(Convert.ToDecimal(row["Contribution"] == DBNull.Value ? "0" : row["Contribution"]));
                }
            }
            return retList;
        }


        public List<PensionReportItem> GetPayrollPensionContribution(string YearNo, string PayrollNo)
        {
            int theYear = Convert.ToInt32(YearNo);
            string strSQL = "";
            int i = 0;
            string s = "";
            decimal previousCompanyContrib = 0;
            decimal previousSelfContrib = 0;
            Employee theEmployee = new Employee().GetRecords(mDAL, PayrollNo).SingleOrDefault();
            if (theEmployee == null) throw new Exception("Employee record not found for Payroll No " + PayrollNo);
            decimal bf_company = theEmployee.PensionCompanyBF;
            decimal bf_self = theEmployee.PensionSelfBF;

            List<PensionReportItem> retLst = new List<PensionReportItem>();
            retLst.Add(new PensionReportItem() { Description = "Balance B/F", YearNo = "", PeriodCode = "", PensionCompany = theEmployee.PensionCompanyBF, PensionSelf = theEmployee.PensionSelfBF, PensionTotal = (theEmployee.PensionCompanyBF + theEmployee.PensionSelfBF) });
            List<PayrollYear> yrsList = new PayrollYear().GetRecords(mDAL);
            strSQL = string.Empty;
            foreach (PayrollYear yrs in yrsList)
            {
                if (yrs.YearNo < theYear)
                {
                    i = 1;
                    for (; i <= 12; ++i)
                    {
                        s = i < 10 ? "0" + i.ToString() : i.ToString();
                        strSQL = strSQL + " SELECT PayrollNo,PensionSelf,PensionCompany FROM Pay" + (yrs.YearNo).ToString() + ".ProcessedPension" + s + " WHERE PayrollNo='" + ReplaceChars(PayrollNo) + "'";
                        if (yrs.YearNo < theYear)
                        {
                            strSQL = strSQL + " UNION ALL ";
                        }
                    }
                }
                i = 0;
            }

            if(strSQL.Length>8 && strSQL.EndsWith(" UNION ALL ",StringComparison.CurrentCultureIgnoreCase))
            {
                strSQL = strSQL.Substring(1, strSQL.Length - (" UNION ALL ").Length);
            }
            if(strSQL!=string.Empty) strSQL = "SELECT SUM(PensionSelf) AS PensionSelf,SUM(PensionCompany) AS PensionCompany FROM (" + strSQL + ") W GROUP BY PayrollNo ";
            if (strSQL != string.Empty)
            {
                using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
                {
                    if (rst.Rows.Count > 0)
                    {
                        previousCompanyContrib = Convert.ToDecimal(rst.Rows[0]["PensionCompany"] == DBNull.Value ? "0" : rst.Rows[0]["PensionCompany"]);
                        previousSelfContrib = Convert.ToDecimal(rst.Rows[0]["PensionSelf"] == DBNull.Value ? "0" : rst.Rows[0]["PensionSelf"]);
                    }
                }
            }
            retLst.Add(new PensionReportItem() { Description = "Previous Periods Contributions", YearNo = "", PeriodCode = "", PensionCompany = previousCompanyContrib, PensionSelf = previousSelfContrib, PensionTotal = (previousCompanyContrib + previousSelfContrib) });

            //reset
            strSQL = string.Empty;
            i = 1;
            for (; i <= 12; ++i)
            {
                s = i < 10 ? "0" + i.ToString() : i.ToString();
                strSQL = strSQL + " SELECT MONTHNAME(CONCAT('" + YearNo.ToString() + "','-','" + s + "','-','" + s + "')) AS PeriodName,'" + YearNo.ToString() + "' AS YearNo,'" + s + "' AS Period,PensionSelf,PensionCompany FROM Pay" + YearNo + ".ProcessedPension" + s + " WHERE PayrollNo='" + ReplaceChars(PayrollNo) + "'";
                if (i < 12)
                {
                    strSQL = strSQL + " UNION ALL ";
                }
            }
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    decimal thisSelfPension = Convert.ToDecimal(row["PensionSelf"] == DBNull.Value ? "0" : row["PensionSelf"]);
                    decimal thisCompanyPension = Convert.ToDecimal(row["PensionCompany"] == DBNull.Value ? "0" : row["PensionCompany"]);
                    string finYearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]);
                    string thisPeriodCode = Convert.ToString(row["Period"] == DBNull.Value ? "" : row["Period"]);
                    string thisPeriodName = Convert.ToString(row["PeriodName"] == DBNull.Value ? "" : row["PeriodName"]);
                    string descr = "Contribution for " + thisPeriodName + " " + finYearNo;
                    retLst.Add(new PensionReportItem() { Description = descr, YearNo = finYearNo, PeriodCode = thisPeriodCode, PensionCompany = thisCompanyPension, PensionSelf = thisSelfPension, PensionTotal = (thisCompanyPension + thisSelfPension) });
                }
            }

            return retLst;
        }
        public void SyncCustomerAccountBalances()
        {
            try
            {
                string strPeriodCode =_saccoSettings.LatestPeriodCode;
                string strPeriodName = _saccoSettings.LatestPeriodName;
                string strDBName = _saccoSettings.LatestDB.ToUpper();

                string strSQL = "";
                string strSQL2 = "";
                mDAL.ExecuteQuery("CREATE TABLE IF NOT EXISTS Main.LastTellerCustomerAccSync(LastDate DATE)ENGINE=INNODB");

                if (StringIsNullOrWhiteSpace(mDAL.GetTableCellValue("SELECT * FROM Main.LastTellerCustomerAccSync WHERE DATE(LastDate)=DATE(CURRENT_DATE())")))
                {
                    mDAL.BeginTrans();
                    strSQL2 = "SELECT W.SysCode,SUM(W.Credit-W.Debit) AS Balance FROM (SELECT T1.SysCode,T1.Credit,T1.Debit FROM " + strDBName + ".OtherTransactions" + strPeriodCode + " T1 LEFT JOIN Main.AccountsList AL1 ON T1.SysCode=AL1.sysCode LEFT JOIN Main.MembersAccounts MA1 ON AL1.ClassCode=MA1.ClassCode AND AL1.UserCode=MA1.AccountNo WHERE MA1.AccountNo IS NOT NULL " +
                        " UNION ALL " +
                        " SELECT T2.SysCode,T2.Credit,T2.Debit FROM " + strDBName + ".Transactions" + strPeriodCode + " T2 LEFT JOIN Main.AccountsList AL2 ON T2.SysCode=AL2.sysCode LEFT JOIN Main.MembersAccounts MA2 ON AL2.ClassCode=MA2.ClassCode AND AL2.UserCode=MA2.AccountNo WHERE MA2.AccountNo IS NOT NULL" +
                        ") W GROUP BY SysCode";
                    strSQL = "UPDATE " + strDBName + ".chartAccounts A," + "(" + strSQL2 + ") B SET A." + strPeriodName + " = B.Balance WHERE A.SubOf=B.SysCode ";
                    mDAL.ExecuteQuery(strSQL);
                    mDAL.ExecuteQuery("DELETE FROM Main.LastTellerCustomerAccSync");
                    mDAL.ExecuteQuery("INSERT INTO Main.LastTellerCustomerAccSync(LastDate)VALUES(CURRENT_DATE())");
                    mDAL.CommitTrans();
                }
            }
            catch (Exception)
            {
                if (mDAL != null && mDAL.GetTransaction() != null) mDAL.RollBackTrans();
            }
        }

        public string GetAccountSysCode(DAL mDAL, string AccNo, string ModuleName = "BOSA")
        {
            string strSQL = "SELECT sysCode FROM Main.AccountsList WHERE ClassCode='" + ReplaceChars(ModuleName) + "' AND UserCode='" + ReplaceChars(AccNo) + "'";
            return mDAL.GetTableCellValue(strSQL);
        }

        public void SyncCustomerAccountBalancesSingle(string AccountNo, string ClassCode)
        {
            if (StringIsNullOrWhiteSpace(ClassCode) || StringIsNullOrWhiteSpace(AccountNo)) throw new LantaBexException("Function SyncCustomerAccountBalancesSingle,ClassCode or AccountNo is null");
            string AccSysCode = GetAccountSysCode(mDAL, AccountNo, ClassCode);
            SyncCustomerAccountBalancesSingle(AccSysCode);
        }
        public void SyncCustomerAccountBalancesSingle(MemberAccount memAcc)
        {
            if (memAcc == null) throw new LantaBexException("Function SyncCustomerAccountBalancesSingle,memAcc is null");
            SyncCustomerAccountBalancesSingle(memAcc.AccountSysCode);
        }
        public void SyncCustomerAccountBalancesSingle(string AccSysCode)
        {
            string strPeriodCode = _saccoSettings.LatestPeriodCode;
            string strPeriodName = _saccoSettings.LatestPeriodName;
            string strDBName = _saccoSettings.LatestDB.ToUpper();

            string strSQL = "";
            string strSQL2 = "";
            bool hasParentTransaction = false;
            try
            {
                if (mDAL.GetTransaction() != null) hasParentTransaction = true;
                else
                {
                    hasParentTransaction = false;
                    mDAL.BeginTrans();
                }
                if (StringIsNullOrWhiteSpace(AccSysCode)) throw new Exception("SyncCustomerAccountBalancesSingle - AccSysCode is null");
                strSQL2 = "SELECT W.SysCode,SUM(W.Credit-W.Debit) AS Balance FROM (SELECT T1.SysCode,T1.Credit,T1.Debit FROM " + strDBName + ".OtherTransactions" + strPeriodCode + " T1 LEFT JOIN Main.AccountsList AL1 ON T1.SysCode=AL1.sysCode LEFT JOIN Main.MembersAccounts MA1 ON AL1.ClassCode=MA1.ClassCode AND AL1.UserCode=MA1.AccountNo WHERE MA1.AccountNo IS NOT NULL AND T1.SysCode='" + ReplaceChars(AccSysCode) +
                    "' " +
                    " UNION ALL " +
                    " SELECT T2.SysCode,T2.Credit,T2.Debit FROM " + strDBName + ".Transactions" + strPeriodCode + " T2 LEFT JOIN Main.AccountsList AL2 ON T2.SysCode=AL2.sysCode LEFT JOIN Main.MembersAccounts MA2 ON AL2.ClassCode=MA2.ClassCode AND AL2.UserCode=MA2.AccountNo WHERE MA2.AccountNo IS NOT NULL" +
                    " AND T2.SysCode='" + ReplaceChars(AccSysCode) + "' " +
                    ") W WHERE W.SysCode='" + ReplaceChars(AccSysCode) + "' " +
                    "GROUP BY SysCode ";
                strSQL = "UPDATE " + strDBName + ".chartAccounts A," + "(" + strSQL2 + ") B SET A." + strPeriodName + " = B.Balance WHERE A.SubOf=B.SysCode AND A.SubOf='" + ReplaceChars(AccSysCode) + "' ";
                mDAL.ExecuteQuery(strSQL);
                if (!hasParentTransaction) mDAL.CommitTrans();
            }
            catch (Exception mex)
            {
                if (mDAL != null && !hasParentTransaction && mDAL.GetTransaction() != null) mDAL.RollBackTrans();
                throw mex;
            }
        }

        public bool StopChargingInterestWhenInterestAccruredIsMoreThanLoanBalance()
        {
            //StopIntChargingIfIntBalMoreThanLoanBalance
            if (!StringIsNullOrWhiteSpace(mDAL.GetTableCellValue("SELECT Value FROM Main.OptionalSettings WHERE Setting='StopICHIfIntBalMoreLnBal' AND Value='Y'"))) return true;
            return false;
        }

        public bool StopChargingInterestWhenInterestAccruredIsMoreThanLoanPrinciple()
        {
            if (!StringIsNullOrWhiteSpace(mDAL.GetTableCellValue("SELECT Value FROM Main.OptionalSettings WHERE Setting='StopICHIfIntBalMoreLnAmt' AND Value='N'"))) return false;
            return true;
        }

        public void SyncBOSALoanBalances(SaccoMember saccoMember = null)
        {
            bool hasParentTransaction = false;
            if (mDAL.GetTransaction() != null) hasParentTransaction = true;
            else hasParentTransaction = false;
            try
            {
                string strMemberNo = "";
                if(saccoMember != null)
                {
                    strMemberNo = saccoMember.MemberNo;
                    if (StringIsNullOrWhiteSpace(strMemberNo)) return; //nothing to do
                }
                string strDBName = _saccoSettings.LatestDB.ToUpper();
                string strSQL = "";
                
                if (!hasParentTransaction) mDAL.BeginTrans();

                strSQL = "";
                for (int j = 1; j <= 12; ++j)
                {
                    string strMonth = j < 10 ? "0" + j.ToString() : j.ToString();
                    strSQL = strSQL + " SELECT B.MemberNo,Employer_Code AS EmployerCode,Payroll_No AS PayrollNo,Reference_Code AS LoanSerialNo,(Loan_Dr-Loan_Cr) AS LoanBal,(Interest_Dr-Interest_Cr) AS InterestBal FROM " + strDBName + ".MEM_STATEMENT" + strMonth + " A LEFT JOIN Main.MembersMasterFile B ON A.Employer_Code=B.EmployerCode AND A.Payroll_No=B.PayrollNo WHERE A.Reference_Code IS NOT NULL AND (Loan_Dr>0 OR Loan_Cr>0 OR Interest_Dr>0 OR Interest_Cr>0) "+ (StringIsNullOrWhiteSpace(strMemberNo)?"": " AND B.MemberNo='"+ReplaceChars(strMemberNo)+"'");
                    if (j < 12) strSQL += " UNION ALL ";
                }
                if (bolIsSaccoSyvevio) strSQL = "SELECT SUM(LoanBal) AS LoanBal,SUM(InterestBal) AS InterestBal,MemberNo,EmployerCode,PayrollNo,LoanSerialNo FROM (" + strSQL + ") Q GROUP BY MemberNo,EmployerCode,PayrollNo,LoanSerialNo";//Due to accommodate multiple months entry for the mobile processing which creates 2 entries
                else strSQL = "SELECT SUM(LoanBal) AS LoanBal,SUM(InterestBal) AS InterestBal,MemberNo,EmployerCode,PayrollNo,LoanSerialNo FROM (" + strSQL + ") Q GROUP BY EmployerCode,PayrollNo,LoanSerialNo";
                strSQL = "UPDATE Main.LoansInService A,(" + strSQL + ") B SET A.LoanBalance=B.LoanBal,A.InterestBalance=B.InterestBal WHERE A.MemberNumber=B.MemberNo AND A.LoanSerialNumber=B.LoanSerialNo " + (StringIsNullOrWhiteSpace(strMemberNo) ? "" : " AND A.MemberNumber='" + ReplaceChars(strMemberNo) + "'");
                mDAL.ExecuteQuery(strSQL);
                strSQL = "UPDATE Main.LoansInService A SET BalanceToCalculateInterest=LoanBalance WHERE A.LoanSerialNumber IS NOT NULL " + (StringIsNullOrWhiteSpace(strMemberNo) ? "" : " AND A.MemberNumber = '" + ReplaceChars(strMemberNo) + "'"); //4-4-2018
                mDAL.ExecuteQuery(strSQL);
                if (!hasParentTransaction) mDAL.CommitTrans();
                return;
            }
            catch (Exception mex)
            {
                if (mDAL != null && mDAL != null && !hasParentTransaction && mDAL.GetTransaction() != null) mDAL.RollBackTrans();
                throw mex;
            }
            finally
            {
                if (mDAL != null && !hasParentTransaction && mDAL.GetTransaction() != null) mDAL.RollBackTrans();
            }
        }

        public object GetPayrollEntriesDetails(string YearNo, string MonthID)
        {
            List<HRMSPayrollEntity> originalRecords = new List<HRMSPayrollEntity>();
            SqlObjectName(YearNo);
            SqlObjectName(MonthID);
            string strSQL = "";
            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,P1.EarningCode,P1.EarningName,'" + ReplaceChars(YearNo) + "' AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID,";
            strSQL += " P2.GaltaroSysCode,P3.AccountName,P3.UserCode,NULL,'N',P4.EarningAmount AS TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, '')) AS StaffName";
            strSQL += " FROM Payroll.GeneralEarnings AS P1";
            strSQL += " LEFT JOIN Payroll.GaltaroEarningInterface AS P2 ON P1.EarningCode = P2.EarningCode ";
            strSQL += " LEFT JOIN Main.AccountsList AS P3 ON P2.GaltaroSysCode = P3.sysCode ";
            strSQL += " LEFT JOIN Pay" + ReplaceChars(YearNo) + ".ProcessedEarnings" + ReplaceChars(MonthID) + " AS P4 ON P2.EarningCode = P4.EarningCode ";
            strSQL += " LEFT JOIN Payroll.Employees AS P5 ON P4.PayrollNo = P5.PayrollNo ";
            strSQL += " WHERE P2.EarningCode IS NOT NULL AND P4.EarningAmount IS NOT NULL AND P5.PayrollNo IS NOT NULL";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = "",
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["EarningName"] == DBNull.Value ? "" : row["EarningName"]),
                        TransType = "Earning",
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"]),
                        GLAccount = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"])
                    });
                }
            }

            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,P1.DeductionCode,P1.DeductionName,IF(P1.IsSaccoSaving = 'Y', P2.XSchemeCode, P2.XSchemeCode) AS LoanCode, IF(P1.IsSaccoLoan = 'Y', 'L', IF(P1.IsSaccoSaving = 'Y', 'S', 'O')) AS MemEff, ";
            strSQL = strSQL + "'" + ReplaceChars(YearNo) + "' AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID, ";
            strSQL += "P2.GaltaroSysCode,P3.AccountName,P3.UserCode,NULL,'N',IF(P1.IsLoanDeduction = 'YES', P4.DeductionAmount, P4.DeductionAmount) As TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, '')) AS StaffName ";
            strSQL += "FROM Payroll.GeneralDeductions AS P1 ";
            strSQL += "LEFT JOIN Payroll.GaltaroDeductionInterface AS P2 ON P1.DeductionCode = P2.DeductionCode ";
            strSQL += "LEFT JOIN Main.AccountsList AS P3 ON P2.GaltaroSysCode = P3.sysCode ";
            strSQL += "LEFT JOIN Pay" + ReplaceChars(YearNo) + ".ProcessedDeductions" + ReplaceChars(MonthID) + " AS P4 ON P2.DeductionCode = P4.DeductionCode ";
            strSQL += "LEFT JOIN Payroll.Employees AS P5 ON P4.PayrollNo = P5.PayrollNo ";
            strSQL += "WHERE P2.DeductionCode IS NOT NULL AND P1.IsLoanDeduction = 'NO' AND P5.PayrollNo IS NOT NULL; ";
            using(DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = "",
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransType = "Deduction",
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"]),
                        GLAccount = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"])
                    });
                }
            }

            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,P1.DeductionCode,P1.DeductionName,IF(P1.IsSaccoSaving = 'Y', P2.XSchemeCode, P4.LoanCode) AS LoanCode, IF(P1.IsSaccoLoan = 'Y', 'L', IF(P1.IsSaccoSaving = 'Y', 'S', 'O')) AS MemEff,";
            strSQL = strSQL + "'" + ReplaceChars(YearNo) + "' AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID, ";
            strSQL += "P2.GaltaroSysCode,P3.AccountName,P3.UserCode,NULL,'N',P6.DeductionAmount AS TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, '')) AS StaffName ";
            strSQL += "FROM Payroll.GeneralDeductions AS P1 ";
            strSQL += "LEFT JOIN Payroll.GaltaroDeductionInterface AS P2 ON P1.DeductionCode = P2.DeductionCode ";
            strSQL += "LEFT JOIN Main.AccountsList AS P3 ON P2.GaltaroSysCode = P3.sysCode ";
            strSQL += "LEFT JOIN Pay" + ReplaceChars(YearNo) + ".StaffDeductions" + ReplaceChars(MonthID) + " AS P4 ON P2.DeductionCode = P4.DeductionCode ";
            strSQL = strSQL + "LEFT JOIN Payroll.Employees AS P5 ON P4.PayrollNo = P5.PayrollNo LEFT JOIN Pay" + ReplaceChars(YearNo) + ".ProcessedDeductions" + ReplaceChars(MonthID) + " AS P6 ON P4.DeductionCode = P6.DeductionCode AND P4.PayrollNo = P6.PayrollNo AND P4.LoanCode = P6.LoanCode ";//29-06-2023
            strSQL += "WHERE P2.DeductionCode IS NOT NULL AND P6.DeductionCode IS NOT NULL AND P1.IsLoanDeduction = 'YES' AND P5.PayrollNo IS NOT NULL AND P6.DeductionAmount > 0 ";
            using(DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = Convert.ToString(row["LoanCode"] == DBNull.Value ? "" : row["LoanCode"]),
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransType = "LoanDeduction",
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"]),
                        GLAccount = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"])
                    });
                }
            }

            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,P1.DeductionCode,P1.DeductionName,P4.LoanCode,'I' AS MemEff, ";
            strSQL = strSQL + "'" + ReplaceChars(YearNo) + "' AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID, ";
            strSQL += " P2.GaltaroSysCode,P3.AccountName,P3.UserCode,NULL,'N',P4.InterestAmount AS TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, '')) AS StaffName ";
            strSQL += " FROM Payroll.GeneralDeductions AS P1 ";
            strSQL += " LEFT JOIN Payroll.GaltaroDeductionInterface AS P2 ON P1.DeductionCode = P2.DeductionCode ";
            strSQL += " LEFT JOIN Main.AccountsList AS P3 ON P2.GaltaroSysCode = P3.sysCode ";
            strSQL += " LEFT JOIN Pay" + ReplaceChars(YearNo) + ".ProcessedLoanInterest" + ReplaceChars(MonthID) + " AS P4 ON P2.DeductionCode = P4.DeductionCode ";
            strSQL += " LEFT JOIN Payroll.Employees AS P5 ON P4.PayrollNo = P5.PayrollNo ";
            strSQL += " WHERE P2.DeductionCode IS NOT NULL AND P5.PayrollNo IS NOT NULL AND LoanCode LIKE '%:%:%:%' ";
            using(DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = Convert.ToString(row["LoanCode"] == DBNull.Value ? "" : row["LoanCode"]),
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransType = "LoanInterestDeduction",
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"]),
                        GLAccount = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"])
                    });
                }
            }

            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,";
            strSQL = strSQL + "'" + ReplaceChars(YearNo) + "' AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID, 'PAYE' AS TransType,'PAYE' AS DeductionName,";
            strSQL += "P2.GaltaroSysCode,P3.AccountName,P3.UserCode,NULL,'N',P1.PayeAmount AS TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, '')) As StaffName ";
            strSQL += "FROM Pay" + ReplaceChars(YearNo) + ".ProcessedPAYE" + ReplaceChars(MonthID) + " AS P1 ";
            strSQL += "LEFT JOIN Payroll.Employees AS P5 ON P1.PayrollNo = P5.PayrollNo ";
            strSQL += "LEFT JOIN Payroll.GaltaroComplDedInterface AS P2 ON 'PAYE' = P2.DeductionCode ";
            strSQL += "LEFT JOIN Main.AccountsList AS P3 ON P2.GaltaroSysCode = P3.sysCode ";
            strSQL += "WHERE P2.DeductionCode IS NOT NULL AND P5.PayrollNo IS NOT NULL;";
            using(DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = "",
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransType = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"]),
                        GLAccount = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"])
                    });
                }
            }

            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,";
            strSQL = strSQL + "'" + ReplaceChars(YearNo) + "' AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID, 'NHIF' AS TransType,'NHIF' AS DeductionName,";
            strSQL += "P2.GaltaroSysCode,P3.AccountName,P3.UserCode,NULL,'N',P1.NHIFAmount AS TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, '')) As StaffName ";
            strSQL += "FROM Pay" + ReplaceChars(YearNo) + ".ProcessedNHIF" + ReplaceChars(MonthID) + " AS P1 ";
            strSQL += "LEFT JOIN Payroll.Employees AS P5 ON P1.PayrollNo = P5.PayrollNo ";
            strSQL += "LEFT JOIN Payroll.GaltaroComplDedInterface AS P2 ON 'NHIF' = P2.DeductionCode ";
            strSQL += "LEFT JOIN Main.AccountsList AS P3 ON P2.GaltaroSysCode = P3.sysCode ";
            strSQL += "WHERE P2.DeductionCode IS NOT NULL AND P5.PayrollNo IS NOT NULL;";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = "",
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransType = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"]),
                        GLAccount = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"])
                    });
                }
            }

            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,";
            strSQL = strSQL + "'" + ReplaceChars(YearNo) + "' AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID, 'NSSF' AS TransType,'NSSF' AS DeductionName,";
            strSQL += "P2.GaltaroSysCode,P3.AccountName,P3.UserCode,NULL,'N',P1.NSSFSelf AS TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, '')) As StaffName ";
            strSQL += "FROM Pay" + ReplaceChars(YearNo) + ".ProcessedNSSF" + ReplaceChars(MonthID) + " AS P1 ";
            strSQL += "LEFT JOIN Payroll.Employees AS P5 ON P1.PayrollNo = P5.PayrollNo ";
            strSQL += "LEFT JOIN Payroll.GaltaroComplDedInterface AS P2 ON 'NSSF' = P2.DeductionCode ";
            strSQL += "LEFT JOIN Main.AccountsList AS P3 ON P2.GaltaroSysCode = P3.sysCode ";
            strSQL += "WHERE P2.DeductionCode IS NOT NULL AND P5.PayrollNo IS NOT NULL;";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = "",
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransType = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"]),
                        GLAccount = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"])
                    });
                }
            }

            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,";
            strSQL = strSQL + "'" + ReplaceChars(YearNo) + "' AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID, 'PENSION' AS TransType,'PENSION' AS DeductionName,";
            strSQL += "P2.GaltaroSysCode,P3.AccountName,P3.UserCode,NULL,'N',P1.PensionSelf AS TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, '')) As StaffName ";
            strSQL += "FROM Pay" + ReplaceChars(YearNo) + ".ProcessedPension" + ReplaceChars(MonthID) + " AS P1 ";
            strSQL += "LEFT JOIN Payroll.Employees AS P5 ON P1.PayrollNo = P5.PayrollNo ";
            strSQL += "LEFT JOIN Payroll.GaltaroComplDedInterface AS P2 ON 'NSSF' = P2.DeductionCode ";
            strSQL += "LEFT JOIN Main.AccountsList AS P3 ON P2.GaltaroSysCode = P3.sysCode ";
            strSQL += "WHERE P2.DeductionCode IS NOT NULL AND P5.PayrollNo IS NOT NULL;";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = "",
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransType = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"]),
                        GLAccount = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"])
                    });
                }
            }

            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,";
            strSQL = strSQL + "'" + ReplaceChars(YearNo) + "' AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID, 'PROVIDENT' AS TransType,'PROVIDENT' AS DeductionName,";
            strSQL += "P2.GaltaroSysCode,P3.AccountName,P3.UserCode,NULL,'N',P1.ProvidentSelf AS TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, '')) As StaffName ";
            strSQL += "FROM Pay" + ReplaceChars(YearNo) + ".ProcessedProvident" + ReplaceChars(MonthID) + " AS P1 ";
            strSQL += "LEFT JOIN Payroll.Employees AS P5 ON P1.PayrollNo = P5.PayrollNo ";
            strSQL += "LEFT JOIN Payroll.GaltaroComplDedInterface AS P2 ON 'NSSF' = P2.DeductionCode ";
            strSQL += "LEFT JOIN Main.AccountsList AS P3 ON P2.GaltaroSysCode = P3.sysCode ";
            strSQL += "WHERE P2.DeductionCode IS NOT NULL AND P5.PayrollNo IS NOT NULL;";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = "",
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransType = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]),
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"]),
                        GLAccount = Convert.ToString(row["UserCode"] == DBNull.Value ? "" : row["UserCode"])
                    });
                }
            }

            strSQL = "SELECT P5.BranchCode,P5.IDNo,P5.PayrollNo,P5.CoopNo,'NET PAY' AS TransType,'NET PAY' AS TransType,";
            strSQL = strSQL + "'" + ReplaceChars(YearNo) + "'  AS YearNo,'" + ReplaceChars(MonthID) + "' AS MonthID,";
            strSQL += "NULL, NULL,'N',P1.NetPay AS TransAmount,CONCAT(IFNULL(P5.OtherNames, ''), ' ', IFNULL(P5.Surname, ''))  As StaffName ";
            strSQL += "FROM Pay" + ReplaceChars(YearNo) + ".NetPay" + ReplaceChars(MonthID) + " AS P1 ";
            strSQL += "LEFT JOIN Payroll.Employees AS P5 ON P1.PayrollNo = P5.PayrollNo ";
            strSQL += "WHERE P5.PayrollNo IS NOT NULL;";
            using (DataTable rst = mDAL.GetRecordsAsDataTable(strSQL))
            {
                foreach (DataRow row in rst.Rows)
                {
                    originalRecords.Add(new HRMSPayrollEntity()
                    {
                        LoanSerialNumber = "",
                        PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]),
                        IDNumber = Convert.ToString(row["IDNo"] == DBNull.Value ? "" : row["IDNo"]),
                        BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]),
                        StaffName = Convert.ToString(row["StaffName"] == DBNull.Value ? "" : row["StaffName"]),
                        TransName = Convert.ToString(row["TransType"] == DBNull.Value ? "" : row["TransType"]),
                        TransType = Convert.ToString(row["TransType"] == DBNull.Value ? "" : row["TransType"]),
                        TransAmount = Convert.ToDecimal(row["TransAmount"] == DBNull.Value ? "0" : row["TransAmount"]),
                        YearNo = Convert.ToString(row["YearNo"] == DBNull.Value ? "" : row["YearNo"]),
                        MonthID = Convert.ToString(row["MonthID"] == DBNull.Value ? "" : row["MonthID"])
                    });
                }
            }
            return originalRecords;
        }
    }
}
