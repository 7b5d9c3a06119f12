/*
 * Provides chart-of-accounts lookups for the current module (ClassCode from _saccoSettings) by
 * building SQL strings against Main.AccountsList and related tables and running them through
 * _mDAL. The account hierarchy lives in sysCode as dash-separated segments: a child's sysCode
 * starts with its parent's sysCode followed by '-'. ProcessChartOfAccountsHeaders fills a per-user
 * header table, and GetChartOfAccounts left-joins that same table to set AccIsTitle, so the first
 * must run before the second for the flag to reflect current data. The remaining methods test an
 * account's role (loan, interest or scheme control account), look for its transactions across
 * financial-year databases, and check account-number format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Utilities;
using LantaBex.Common.Data;


namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        #region Methods

        /// <summary>
        /// Returns true when the account with this UserCode in the current ClassCode has at least
        /// one descendant, i.e. another row whose sysCode begins with its sysCode plus '-'; for
        /// example "1-2" is a header if "1-2-5" exists.
        /// </summary>
        public bool AccountIsHeader(string UserCode)
        
        {
            string strSQL = "SELECT SysCode from Main.AccountsList A WHERE EXISTS (SELECT 1 FROM Main.AccountsList B WHERE B.sysCode LIKE CONCAT(A.sysCode,'-%')) AND UserCode = '" + Utils.ReplaceChars(UserCode) + "' AND ClassCode = '" + Utils.ReplaceChars(_saccoSettings.ClassCode) + "'";

            using (DataTable strDT = _mDAL.GetRecordsAsDataTable(strSQL))
            {

                return strDT.Rows.Count > 0;
            }
        } 


        /// <summary>
        /// Rebuilds the per-user table Main.&lt;ClassCode&gt;Headers&lt;UsrId&gt; so it lists the
        /// parents of the current module's accounts, returning true once the inserts finish; any
        /// failure is rethrown to the caller.
        /// </summary>
        public bool ProcessChartOfAccountsHeaders(string strLoginUserName)
        {

            try
            {

                // The name joins ClassCode, "Headers" and the staff UsrId so each user works on a
                // separate copy; GetChartOfAccounts derives the name the same way, and the two
                // must stay identical.
                string tableName = _saccoSettings.ClassCode + "Headers" + new SaccoStaff(strLoginUserName, _mDAL).UsrId;

                //purge table
                _mDAL.DisableSanityCheck = true;
                // The sanity check is switched off only around this DROP statement and switched
                // back on straight after it.
                _mDAL.ExecuteQuery("DROP TABLE IF EXISTS Main." + tableName);
                _mDAL.DisableSanityCheck = false;

                //create primary table
                _mDAL.ExecuteQuery("CREATE TABLE IF NOT EXISTS Main." + tableName
                + "(SysCode VARCHAR(200) NOT NULL PRIMARY KEY NOT NULL,"
                + "UserCode VARCHAR(20) NOT NULL," + "ClassCode VARCHAR(10) NOT NULL DEFAULT '" + _saccoSettings.ClassCode + "',"
                + "AccountName VARCHAR(200)," + "UNIQUE KEY(ClassCode,UserCode),"
                + "FOREIGN KEY(SysCode) REFERENCES Main.AccountsList(sysCode) ON DELETE CASCADE ON UPDATE CASCADE,"
                + "FOREIGN KEY(ClassCode,UserCode) REFERENCES Main.AccountsList(ClassCode,UserCode) ON DELETE CASCADE ON UPDATE CASCADE)ENGINE=INNODB");

                //copy data from secondary table
                _mDAL.ExecuteQuery("DELETE FROM Main." + tableName);
                // Parent is the sysCode with its last dash segment removed: for "1-2-5", REVERSE
                // gives "5-2-1", LOCATE finds '-' at 2, MID from 3 gives "2-1", and reversing
                // yields "1-2". A code with no dash, such as "1", gets LOCATE 0 and comes back as
                // itself. The WHERE on D discards parents with no matching account, GROUP BY keeps
                // one row per parent, and INSERT IGNORE skips rows that clash with the keys.
                string sql = "INSERT IGNORE INTO Main." + tableName + "(SysCode,UserCode,ClassCode,AccountName) SELECT C.Parent AS SysCode,D.UserCode,'" + _saccoSettings.ClassCode + "',D.AccountName "
                          + "FROM (SELECT REVERSE(MID(REVERSE(sysCode),LOCATE('-',REVERSE(sysCode))+1,(LENGTH(sysCode)-LOCATE('-',REVERSE(sysCode))+1))) AS Parent "
                          + "FROM Main.AccountsList WHERE ClassCode='" + _saccoSettings.ClassCode + "') C  LEFT JOIN Main.AccountsList D ON C.Parent=D.sysCode WHERE LENGTH(D.UserCode)>1 "
                          + "AND D.ClassCode='" + _saccoSettings.ClassCode + "' GROUP BY Parent";
                _mDAL.ExecuteQuery(sql);

                return true;

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Returns the module's accounts ordered by sysCode with a title flag, nesting depth,
        /// dd/mm/yyyy dates and the balance from the latest period, leaving out anything beneath a
        /// bulk account.
        /// </summary>
        public DataTable GetChartOfAccounts(string strLoginUserName)
        {

            try
            {

                string strTableName = _saccoSettings.ClassCode + "Headers" + new SaccoStaff(strLoginUserName, _mDAL).UsrId;
                string strQuery2 = "";
                string strQuery3 = "";

                // Each BulkAccounts sysCode appends NOT LIKE 'code-%', which hides that account's
                // descendants but not the account itself; "2-1" hides "2-1-3" and keeps "2-1".
                using (DataTable strDTWriteOffAccounts = _mDAL.GetRecordsAsDataTable("SELECT Syscode,SetBy,ShowStatus FROM Main.BulkAccounts"))
                {
                    foreach (DataRow strDRWriteOff in strDTWriteOffAccounts.Rows)
                    {
                        strQuery2 = strQuery2 + " AND A.SysCode NOT LIKE '" + Utils.ReplaceChars(strDRWriteOff["Syscode"].ToString()) + "-%' ";
                    }
                }

                // AccIsTitle is 'Y' only when the account appears in the per-user header table.
                // DashCount counts '-' characters, so "1-2-5" gives 2. The Balance column name
                // comes from LatestPeriodName, and its table comes from the LatestDB database.
                strQuery3 = "SELECT IF(IFNULL(C.sysCode,'N')='N','N','Y') AS AccIsTitle,(LENGTH(A.sysCode) - LENGTH(REPLACE(A.sysCode, '-', ''))) AS DashCount,A.sysCode,A.AccountName,A.UserCode,"
                            + "IFNULL(A.AccountCode,'') AS AccountCode,A.Busy,A.Active,A.Transacting,A.MemEffect,A.RptCode,A.Clerk,"
                            + "CAST(DATE_FORMAT(A.CreationDate,'%d/%m/%Y') AS CHAR) AS CreationDate,A.CreationHour,CAST(DATE_FORMAT(A.LastTrxDate,'%d/%m/%Y') AS CHAR) AS LastTrxDate,A.LastTrxTime,"
                            + "B." + _saccoSettings.LatestPeriodName + " AS Balance "
                            + "FROM Main.AccountsList A LEFT JOIN "
                            + _saccoSettings.LatestDB + ".chartAccounts B ON A.sysCode=B.SubOf LEFT JOIN "
                            + "Main." + strTableName + " C ON A.sysCode=C.sysCode "
                            + "WHERE A.ClassCode='" + _saccoSettings.ClassCode + "' " + strQuery2 + " ";

                // Sorting on the sysCode string places each parent before its children, because a
                // child's code is the parent's code with more text appended.
                strQuery3 = strQuery3 + " ORDER BY A.sysCode";

                DataTable dt = _mDAL.GetRecordsAsDataTable(strQuery3);

                return dt;

            }
            catch (Exception ex)
            {

                throw ex;

            }

        }

        /// <summary>
        /// Returns the value in the MainAccount column named after the current ClassCode for the
        /// row whose code matches. It returns null when there is no such row, and Convert.ToString
        /// turns a DBNull cell into an empty string.
        /// </summary>
        public string GetMajorAccountSysCode(string AccTypeSysID)
        {
            // Gets the sysCode of major account types e.g 5000 -  i.e Income
            string strSQL = "SELECT " + _saccoSettings.ClassCode + " FROM Main.MainAccount WHERE " + " code = '" + Utils.ReplaceChars(AccTypeSysID) + "'";

            DataTable strGLAccountsDT = _mDAL.GetRecordsAsDataTable(strSQL);

            if (strGLAccountsDT.Rows.Count > 0)
            {
                return Convert.ToString(strGLAccountsDT.Rows[0][_saccoSettings.ClassCode] == null ? "" : strGLAccountsDT.Rows[0][_saccoSettings.ClassCode]);
            }

            return null;
        }

        /// <summary>
        /// Selects accounts in the given ClassCode that have no MembersAccounts row with the same
        /// UserCode and ClassCode; this is the LEFT JOIN with B.AccountNo IS NULL. The account type
        /// is taken from the first character of sysCode. AccTypeName is matched after trimming and
        /// ignoring case, and a name that matches none of the four types adds no filter, so every
        /// type is returned. Any exception is rethrown as a LantaBexException that carries only the
        /// original message.
        /// </summary>
        public List<AccountSummarized> GetGLAccounts(string AccTypeName, bool TransactingOnly, string ClassCode)
        {
            /*
            Gets GL Accounts that are not linked to member accounts.
            These are all the available GL accounts.
            */

            try
            {

                string strSQL = "SELECT A.UserCode,A.AccountName,";
                strSQL += " (CASE LEFT(A.sysCode,1) ";
                strSQL += " WHEN '" + AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID + "' THEN '" + AccountTypeName.ACCOUNT_TYPE_ASSETS_NAME + "' ";
                strSQL += " WHEN '" + AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID + "' THEN '" + AccountTypeName.ACCOUNT_TYPE_LIABILITY_NAME + "' ";
                strSQL += " WHEN '" + AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID + "' THEN '" + AccountTypeName.ACCOUNT_TYPE_EXPENDITURE_NAME + "' ";
                strSQL += " WHEN '" + AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID + "' THEN '" + AccountTypeName.ACCOUNT_TYPE_INCOME_NAME + "' ";
                // Any first character outside the four known type IDs is labelled
                // 'ACCOUNTTYPEUNKNOWN' rather than being dropped.
                strSQL += " ELSE 'ACCOUNTTYPEUNKNOWN' END) AS AccountType ";
                strSQL += " FROM Main.AccountsList A LEFT JOIN Main.MembersAccounts B ON A.UserCode=B.AccountNo AND A.ClassCode=B.ClassCode WHERE B.AccountNo IS NULL " + " AND A.ClassCode='" + Utils.ReplaceChars(ClassCode) + "' ";
                strSQL += TransactingOnly ? " AND A.Transacting='YES' " : "";

                if (!Utils.StringIsNullOrWhiteSpace(AccTypeName))
                {
                    if (AccTypeName.ToUpper().Trim() == AccountTypeName.ACCOUNT_TYPE_ASSETS_NAME.ToUpper().Trim())
                    {
                        strSQL = strSQL + " AND LEFT(A.sysCode,1) = '" + AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID + "'"; // Assets
                    }
                    else if (AccTypeName.ToUpper().Trim() == AccountTypeName.ACCOUNT_TYPE_LIABILITY_NAME.ToUpper().Trim())
                    {
                        strSQL = strSQL + " AND LEFT(A.sysCode,1) = '" + AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID + "'"; // LIABILITIES or DEPOSITS
                    }
                    else if (AccTypeName.ToUpper().Trim() == AccountTypeName.ACCOUNT_TYPE_EXPENDITURE_NAME.ToUpper().Trim())
                    {
                        strSQL = strSQL + " AND LEFT(A.sysCode,1) = '" + AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID + "'"; // Expenditure
                    }
                    else if (AccTypeName.ToUpper().Trim() == AccountTypeName.ACCOUNT_TYPE_INCOME_NAME.ToUpper().Trim())
                    {
                        strSQL = strSQL + " AND LEFT(A.sysCode,1) = '" + AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID + "'"; // Income
                    }
                }

                strSQL = strSQL + " AND A.ClassCode='" + Utils.ReplaceChars(ClassCode) + "'";

                // Excludes descendants of bulk accounts in the same way as GetChartOfAccounts.
                using (DataTable strDTWriteOffAccounts = _mDAL.GetRecordsAsDataTable("SELECT Syscode,SetBy,ShowStatus FROM Main.BulkAccounts"))
                {
                    foreach (DataRow strDRWriteOff in strDTWriteOffAccounts.Rows)
                    {
                        strSQL = strSQL + " AND A.SysCode NOT LIKE '" + Utils.ReplaceChars(strDRWriteOff["Syscode"].ToString()) + "-%' ";
                    }
                }

                var dbEntity = _mDAL.GetRecordsAsListOfObject<AccountSummarized>(strSQL);

                return dbEntity;

            }
            catch (Exception ex)
            {

                throw new LantaBexException(ex.Message.ToString());

            }

        }

        /// <summary>
        /// Builds an OR clause that matches SubOf against the sysCode and against every prefix that
        /// ends just before a dash; "1-2-5" gives "SubOf='1-2-5' OR SubOf='1' OR SubOf='1-2'". A
        /// null sysCode throws when Length is read.
        /// </summary>
        public string GetAccParentsHierachyORClause(string sysCode)
        {
            // Returns list of sys codes of an account and all its parents
            string strSysCode = sysCode;
            string strQry = "SubOf='" + sysCode + "'";
            int strI = 0;
            string strParentAccSysCode = "";

            for (strI = 0; strI <= strSysCode.Length - 1; strI++)
            {
                if (strSysCode.Substring(strI, 1) == "-")
                {
                    strParentAccSysCode = strSysCode.Substring(0, strI);
                    strQry = strQry + " OR SubOf='" + strParentAccSysCode + "'";
                }
            }
            return strQry;
        }

        /// <summary>
        /// Returns true if the current module has at least one active account; LIMIT 1 stops the
        /// query after the first match.
        /// </summary>
        public bool IsChartOfAccountsSet()

        {
            string strSQL = "SELECT sysCode from Main.AccountsList WHERE ClassCode = '" + Utils.ReplaceChars(_saccoSettings.ClassCode) + "' AND Active = 'YES' limit 1";

            using (DataTable strDT = _mDAL.GetRecordsAsDataTable(strSQL))
            {

                return strDT.Rows.Count > 0;

            }

        }

        /// <summary>
        /// Returns true if any loan type in the current module uses AccountNo as its LoanAccount,
        /// compared exactly as stored.
        /// </summary>
        public bool IsLoanControlAccount(string AccountNo)
        {
            string strSQL = "SELECT LoanTypeCode FROM Main.LoanTypes A " + " WHERE A.LoanAccount='" + Utils.ReplaceChars(AccountNo) + "' AND A.ClassCode='" + Utils.ReplaceChars(_saccoSettings.ClassCode) + "'";

            using (DataTable strDT = _mDAL.GetRecordsAsDataTable(strSQL))
            {

                return strDT.Rows.Count > 0;

            }

        }

        /// <summary>
        /// Same test as IsLoanControlAccount, but against each loan type's InterestAccount.
        /// </summary>
        public bool IsLoanInterestControlAccount(string AccountNo)
        {
            string strSQL = "SELECT LoanTypeCode FROM Main.LoanTypes A " + " WHERE A.InterestAccount='" + Utils.ReplaceChars(AccountNo) + "' AND A.ClassCode='" + Utils.ReplaceChars(_saccoSettings.ClassCode) + "'";

            using (DataTable strDT = _mDAL.GetRecordsAsDataTable(strSQL))
            {

                return strDT.Rows.Count > 0;

            }


        }
        public bool IsSchemeControlAccount(string AccountNo)
        {

            // SchemeAcc holds a sysCode, so the join to AccountsList lets the test compare by
            // UserCode. There is no ClassCode filter, so a match in any module counts, and schemes
            // with no matching account drop out because of the WHERE on B.
            string strSQL = "SELECT SchemeCode FROM Main.SavingSchemes A LEFT JOIN Main.AccountsList B ON A.SchemeAcc=B.sysCode " + " WHERE B.UserCode='" + Utils.ReplaceChars(AccountNo) + "'";

            using (DataTable strDT = _mDAL.GetRecordsAsDataTable(strSQL))
            {

                return strDT.Rows.Count > 0;

            }
        }

        public bool IsModuleAccountsSet()
        // Tests if control accounts for this Module are set
        {

            // The MainAccount column named after the ClassCode is the same column
            // GetMajorAccountSysCode reads, so a missing column means this module has no control
            // accounts.
            return _mDAL.ColumnExists("Main", "MainAccount", _saccoSettings.ClassCode, false);

        }

        /// <summary>
        /// If an account has performed at least one transacion then it can not be deleted.
        /// Use this method to test if an account has performed or not before deletion of an account
        /// </summary>
        /// <param name="AccountCode"></param>
        /// <param name="ModuleName"></param>
        /// <returns></returns>
        public bool AccountHasTransacted(string AccountCode, string ModuleName)
        {
            // The account is resolved first because its sysCode, not AccountCode, is what the
            // ledger tables store; an unknown account throws.
            Account mAccount = new Account().GetAccount(_mDAL, AccountCode, ModuleName);
            if (mAccount == null)
                throw new LantaBexException("AccountHasTransacted: Invalid account no " + (AccountCode == null ? "" : "Acc " + AccountCode) + " " + (ModuleName == null ? "" : " ClassCode : " + ModuleName));

            string strOFSCode = "";

            List<FinancialYear> mFinancialYearsList = new FinancialYear().GetFinancialYears(_mDAL, ModuleName, "", "", "");//gets only i.e 2 years, previous and current. VERY IMPORTANT AS IT SIGNIFIES CLOSED AND UNCLOSED PERIODS

            int j = 1;
            string strSQLNew = "";
            for (j = 0; j < mFinancialYearsList.Count; j++)
            {

                // Loop for OFS DBs
                string strSQLDBName = mFinancialYearsList[j].DBName;

                // Adds one SELECT from Transactions01 to Transactions12 and one from
                // OtherTransactions01 to OtherTransactions12 in each year's database, with the
                // month number zero-padded to two digits.
                for (int mCtr = 1; mCtr <= 12; mCtr++)
                {

                    // Loop for OFS Months
                    strOFSCode = mCtr < 10 ? "0" + mCtr.ToString() : mCtr.ToString();

                    strSQLNew = strSQLNew + " SELECT Debit,Credit FROM " + strSQLDBName + ".Transactions" + strOFSCode + " A WHERE SysCode='" + Utils.ReplaceChars(mAccount.AccountSysCode) + "'";
                    strSQLNew += " UNION ALL ";
                    // Brought-forward and opening-balance rows are excluded so that a carried
                    // balance does not count as the account having transacted.
                    strSQLNew = strSQLNew + " SELECT Debit,Credit FROM " + strSQLDBName + ".OtherTransactions" + strOFSCode + " A WHERE SysCode='" + Utils.ReplaceChars(mAccount.AccountSysCode) + "' " + "AND (A.AccountName<>'BALANCE BROUGHT FORWARD (b/f)' AND A.Activity<>'BAL B/F' AND A.Activity<>'Opening Balance')";

                    // UNION ALL follows every month except month 12 of the last year, so the query
                    // never ends with a dangling UNION ALL; two years give 48 SELECTs joined by 47
                    // UNION ALLs.
                    if (j < mFinancialYearsList.Count - 1)
                    {
                        strSQLNew += " UNION ALL ";
                    }
                    else if (j == mFinancialYearsList.Count - 1)
                    {
                        if (mCtr < 12)
                        {
                            strSQLNew += " UNION ALL ";
                        }
                    }

                }
            }

            // The query is empty only when no financial years were returned, and in that case the
            // account is treated as never having transacted.
            if (!Utils.StringIsNullOrWhiteSpace(strSQLNew))
            {
                using (DataTable dtLedger = _mDAL.GetRecordsAsDataTable(strSQLNew))
                {

                    return dtLedger.Rows.Count > 0;

                }
            }
            else
            {
                return false;
            }

        }

        ///<summary>
        /// Determines validity of an account number based on the format set by a sacco
        /// </summary>
        /// <param name="AccountNo"></param>
        /// <returns></returns>
        public bool IsAccountNumberValid(string AccountNo)
        {
            // Null, empty or all-whitespace input is rejected before anything is compared with
            // AccountFormat.
            if (string.IsNullOrWhiteSpace(AccountNo))
            {
                return false;
            }

            //1. Check if account number is shorter or longer than stipulated
            if (AccountNo.Trim().Length != _saccoSettings.AccountFormat.Trim().Length)
            {
                return false;
            }

            //2. Check if account number has _ symbols
            if (AccountNo.Contains("_"))
            {
                return false;
            }

            //3. Check if account number has spaces
            if (AccountNo.Contains(" "))
            {
                return false;
            }

            //4. Check if account number has other whitespace charactors e.g \t , \r, \n etc
            if (AccountNo.Any(x => char.IsWhiteSpace(x)))
            {
                return false;
            }

            //5. Check what's allowed
            if (!AccountNo.All(x => char.IsLetterOrDigit(x) || x == '-'))
            {
                return false;
            }

            //6. Check if account number has other whitespace
            System.Text.RegularExpressions.Regex mRegex = new System.Text.RegularExpressions.Regex(@"\s");

            if (mRegex.IsMatch(AccountNo))
            {
                return false;
            }

            //7. Check if account number length is same as that of the stipulated format
            if (_saccoSettings.AccountFormat.Length != AccountNo.Length)
            {
                return false;
            }

            //8. Check if separators in account number format is at same positions as that stipulated
            for (int i = 0; i < _saccoSettings.AccountFormat.Length; i++)
            {
                // Each '-' in AccountFormat must have a '-' at the same index in AccountNo; with
                // format "XX-XXXX", "AB-1234" passes and "AB1-234" fails at index 2. Positions
                // without '-' in the format accept any letter, digit or dash, because the earlier
                // check already limited the characters to these.
                if (_saccoSettings.AccountFormat[i].ToString() == "-")
                {
                    if (AccountNo[i].ToString() != "-")
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        #endregion
    }
}
