/*
 * Sets up a module's ledger skeleton and creates and reads chart accounts for the accounting
 * class. SetUpModuleMainAccounts adds a module column to Main.MainAccount when needed and uses
 * GenerateMajorAccSysCode to find four free major sysCodes. It records them in MainAccount,
 * AccountsList, AccountTittles and the latest year's chart and budget tables. The four major-code
 * readers return the stored code for one account type, and the setup method uses them to skip
 * modules already configured. CreateAccount numbers a new child under a header account and adds
 * its rows to every financial year, while GetAccountBalance reads the latest period's balance
 * column.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        /**<summary>Class used to respresent Accounting module</summary>
         * 
         * 
         */

        public bool SetUpModuleMainAccounts(String ModuleName, String AssetAccUserCode, String AssetShortCode, String LiabilityAccUserCode, String LiabilityAccShortCode, String IncomeAccUserCode, String IncomeAccShortCode, String ExpeditureAccUserCode, String ExpenditureAccShortCode)
        {
            /**Detail: Method to setup new financial application module/sub-ledger and the corresponding accounts(CALL ONLY withinn SQL TRANSACTION)

            @param ModuleName: module name
            @param AssetAccUserCode: asset user account number
            @param AssetShortCode: account name
            @param LiabilityAccUserCode: liability user account number
            @param LiabilityAccShortCode: account name
            @param IncomeAccUserCode: income user account number
            @param IncomeAccShortCode: account name
            @param ExpeditureAccUserCode: expediture user account number
            @param ExpenditureAccShortCode: account name
            @return: true if successful,false if fails to execute
            */

            bool bExists = false;

            // The try's catch rewraps every failure, including the validation exceptions below, as
            // a LantaBexException prefixed with the method name. The finally always switches the
            // sanity check back on.
            try

            {
                if (Utils.StringIsNullOrWhiteSpace(ModuleName))
                {
                    throw new LantaBexException("Invalid module name specified");
                }

                // A transaction must already be open on _mDAL, so every insert and update below
                // joins the caller's transaction.
                if (_mDAL.GetTransaction() is null)
                {
                    throw new LantaBexException("Must be called within SQL transaction");
                }

                // All four user codes must pass IsAccountNumberValid before anything in the
                // database is changed.
                if (!IsAccountNumberValid(AssetAccUserCode))
                {
                    throw new LantaBexException("Invalid Asset Account No");
                }

                if (!IsAccountNumberValid(LiabilityAccUserCode))
                {
                    throw new LantaBexException("Invalid Liability Account No");
                }

                if (!IsAccountNumberValid(IncomeAccUserCode))
                {
                    throw new LantaBexException("Invalid Income Account No");
                }

                if (!IsAccountNumberValid(ExpeditureAccUserCode))
                {
                    throw new LantaBexException("Invalid Expediture Account No");
                }

                // The Main database must exist; this is checked before the sanity check is
                // disabled.
                if (!_mDAL.DatabaseExists("Main", false))
                {
                    throw new LantaBexException("Main DB not setup");
                }

                // The sanity check is switched off for the schema changes and inserts below. Both
                // the normal return path and the finally restore it.
                _mDAL.DisableSanityCheck = true;

                // When the module has no column yet, MainAccount is first copied into a backup
                // table. The column is then added as a non-null string named after the module, and
                // a TransStatus row is created for it.
                if (!_mDAL.ColumnExists("Main", "MainAccount", ModuleName, false))
                {
                    _mDAL.ExecuteQuery("DROP TABLE IF EXISTS Main.MainAccountBacKUp");

                    _mDAL.ExecuteQuery("CREATE TABLE Main.MainAccountBacKUp engine=innodb SELECT * FROM  Main.MainAccount");

                    _mDAL.ExecuteQuery("ALTER TABLE Main.MainAccount ADD COLUMN " + QuoteIdentifier(ModuleName) + " VARCHAR(20) NOT NULL");

                    _mDAL.ExecuteQuery("INSERT INTO Main.TransStatus(ClassCode)values('" + Utils.ReplaceChars(ModuleName) + "')");
                }

                // The four stored major codes are read back. If any is non-blank, the module
                // counts as set up and the method returns true without creating accounts. A NULL
                // cell is read back as "0", which also counts as non-blank.
                string strMajorAssetCode = GetModuleAccMajorAssetSysCode(ModuleName);

                string strMajorLiabilityCode = GetModuleMajorLiabilityAcc(ModuleName);

                string strMajorIncomeCode = GetModuleAccMajorIncomeSysCode(ModuleName);

                string strMajorExpenseCode = GetModuleAccMajorExpenseSysCode(ModuleName);

                if (!(Utils.StringIsNullOrWhiteSpace(strMajorAssetCode))
                    | !(Utils.StringIsNullOrWhiteSpace(strMajorLiabilityCode))
                    | !(Utils.StringIsNullOrWhiteSpace(strMajorIncomeCode))
                    | !(Utils.StringIsNullOrWhiteSpace(strMajorExpenseCode)))
                {
                    bExists = true;
                }

                if (bExists)
                {
                    return true;
                }

                // Each type gets the first free "<type id>-n" sysCode, probing n upward from 1.
                string strNewMajorAssetAccountNo = GenerateMajorAccSysCode(ModuleName, AccountTypeName.ACCOUNT_TYPE_ASSETS_NAME);

                string strNewMajorLiabilityAccountNo = GenerateMajorAccSysCode(ModuleName, AccountTypeName.ACCOUNT_TYPE_LIABILITY_NAME);

                string strNewMajorIncomeAccountNo = GenerateMajorAccSysCode(ModuleName, AccountTypeName.ACCOUNT_TYPE_INCOME_NAME);

                string strNewMajorExpeditureAccountNo = GenerateMajorAccSysCode(ModuleName, AccountTypeName.ACCOUNT_TYPE_EXPENDITURE_NAME);

                // Each major code is stored in the module's column of the MainAccount row whose
                // code is that type's id, which is where the major-code readers look it up.
                _mDAL.ExecuteQuery("UPDATE Main.MainAccount SET " + QuoteIdentifier(ModuleName) + " = '" + strNewMajorAssetAccountNo + "' WHERE code = '" + AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID + "'");

                _mDAL.ExecuteQuery("UPDATE Main.MainAccount SET " + QuoteIdentifier(ModuleName) + " = '" + strNewMajorLiabilityAccountNo + "' WHERE code = '" + AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID + "'");

                _mDAL.ExecuteQuery("UPDATE Main.MainAccount SET " + QuoteIdentifier(ModuleName) + " = '" + strNewMajorIncomeAccountNo + "' WHERE code = '" + AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID + "'");

                _mDAL.ExecuteQuery("UPDATE Main.MainAccount SET " + QuoteIdentifier(ModuleName) + " = '" + strNewMajorExpeditureAccountNo + "' WHERE code = '" + AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID + "'");

                string strLastValTmp0 = "";
                // LastVal is the part after the first dash. Example: for "X-3", IndexOf gives 1,
                // so Right takes 3 - 2 = 1 character, giving "3".
                strLastValTmp0 = Utils.Right(strNewMajorAssetAccountNo, strNewMajorAssetAccountNo.Length - (strNewMajorAssetAccountNo.IndexOf("-") + 1));

                _mDAL.ExecuteQuery("INSERT INTO Main.AccountsList (LastVal,sysCode,AccountName,UserCode,AccountCode,ClassCode,Clerk,CreationDate,CreationHour,LastTrxDate,LastTrxTime) VALUES (" + strLastValTmp0 + ",'" + strNewMajorAssetAccountNo + "','ASSETS','" + Utils.ReplaceChars(AssetAccUserCode) + "','" + Utils.ReplaceChars(AssetShortCode) + "','" + Utils.ReplaceChars(ModuleName) + "','SYSTEM',CURRENT_DATE(),CURRENT_TIME(),CURRENT_DATE(),CURRENT_TIME())");
                strLastValTmp0 = "";
                strLastValTmp0 = Utils.Right(strNewMajorLiabilityAccountNo, strNewMajorLiabilityAccountNo.Length - (strNewMajorLiabilityAccountNo.IndexOf("-") + 1));
                _mDAL.ExecuteQuery("INSERT INTO Main.AccountsList (LastVal,sysCode,AccountName,UserCode,AccountCode,ClassCode,Clerk,CreationDate,CreationHour,LastTrxDate,LastTrxTime) VALUES (" + strLastValTmp0 + ",'" + strNewMajorLiabilityAccountNo + "','LIABILITIES','" + Utils.ReplaceChars(LiabilityAccUserCode) + "','" + Utils.ReplaceChars(LiabilityAccShortCode) + "','" + Utils.ReplaceChars(ModuleName) + "','SYSTEM',CURRENT_DATE(),CURRENT_TIME(),CURRENT_DATE(),CURRENT_TIME())");
                strLastValTmp0 = "";
                strLastValTmp0 = Utils.Right(strNewMajorIncomeAccountNo, strNewMajorIncomeAccountNo.Length - (strNewMajorIncomeAccountNo.IndexOf("-") + 1));
                _mDAL.ExecuteQuery("INSERT INTO Main.AccountsList (LastVal,sysCode,AccountName,UserCode,AccountCode,ClassCode,Clerk,CreationDate,CreationHour,LastTrxDate,LastTrxTime) VALUES (" + strLastValTmp0 + ",'" + strNewMajorIncomeAccountNo + "','INCOME','" + Utils.ReplaceChars(IncomeAccUserCode) + "','" + Utils.ReplaceChars(IncomeAccShortCode) + "','" + Utils.ReplaceChars(ModuleName) + "','SYSTEM',CURRENT_DATE(),CURRENT_TIME(),CURRENT_DATE(),CURRENT_TIME())");
                strLastValTmp0 = "";
                strLastValTmp0 = Utils.Right(strNewMajorExpeditureAccountNo, strNewMajorExpeditureAccountNo.Length - (strNewMajorExpeditureAccountNo.IndexOf("-") + 1));
                _mDAL.ExecuteQuery("INSERT INTO Main.AccountsList (LastVal,sysCode,AccountName,UserCode,AccountCode,ClassCode,Clerk,CreationDate,CreationHour,LastTrxDate,LastTrxTime) VALUES (" + strLastValTmp0 + ",'" + strNewMajorExpeditureAccountNo + "','EXPENSE','" + Utils.ReplaceChars(ExpeditureAccUserCode) + "','" + Utils.ReplaceChars(ExpenditureAccShortCode) + "','" + Utils.ReplaceChars(ModuleName) + "','SYSTEM',CURRENT_DATE(),CURRENT_TIME(),CURRENT_DATE(),CURRENT_TIME())");
                // Chart rows are added only in the latest financial year's database, whereas
                // CreateAccount adds them to every year.
                string strCurrDB = _saccoSettings.LatestDB;
                _mDAL.ExecuteQuery("INSERT INTO " + strCurrDB + ".chartAccounts (SubOf) values ('" + strNewMajorAssetAccountNo + "')");
                _mDAL.ExecuteQuery("INSERT INTO " + strCurrDB + ".chartAccounts (SubOf) values ('" + strNewMajorLiabilityAccountNo + "')");
                _mDAL.ExecuteQuery("INSERT INTO " + strCurrDB + ".chartAccounts (SubOf) values ('" + strNewMajorIncomeAccountNo + "')");
                _mDAL.ExecuteQuery("INSERT INTO " + strCurrDB + ".chartAccounts (SubOf) values ('" + strNewMajorExpeditureAccountNo + "')");
                _mDAL.ExecuteQuery("INSERT INTO Main.AccountTittles(sysCode,Tittle,ClassCode)values('" + strNewMajorAssetAccountNo + "','ASSETS','" + Utils.ReplaceChars(ModuleName) + "')");
                _mDAL.ExecuteQuery("INSERT INTO Main.AccountTittles(sysCode,Tittle,ClassCode)values('" + strNewMajorLiabilityAccountNo + "','LIABILITIES','" + Utils.ReplaceChars(ModuleName) + "')");
                _mDAL.ExecuteQuery("INSERT INTO Main.AccountTittles(sysCode,Tittle,ClassCode)values('" + strNewMajorIncomeAccountNo + "','INCOME','" + Utils.ReplaceChars(ModuleName) + "')");
                _mDAL.ExecuteQuery("INSERT INTO Main.AccountTittles(sysCode,Tittle,ClassCode)values('" + strNewMajorExpeditureAccountNo + "','EXPENSE','" + Utils.ReplaceChars(ModuleName) + "')");
                // Budget rows are created only for the income and expense major accounts.
                _mDAL.ExecuteQuery("INSERT INTO " + strCurrDB + ".FinalBudget(sysCode)VALUES('" + strNewMajorIncomeAccountNo + "')");
                _mDAL.ExecuteQuery("INSERT INTO " + strCurrDB + ".FinalBudget(sysCode)VALUES('" + strNewMajorExpeditureAccountNo + "')");
                _mDAL.ExecuteQuery("INSERT INTO " + strCurrDB + ".SupplimentBudget(sysCode)VALUES('" + strNewMajorIncomeAccountNo + "')");
                _mDAL.ExecuteQuery("INSERT INTO " + strCurrDB + ".SupplimentBudget(sysCode)VALUES('" + strNewMajorExpeditureAccountNo + "')");
                _mDAL.DisableSanityCheck = false;
                return true;
            }
            catch (System.Exception ex)
            {
                // The original exception type and stack are replaced; only its message is carried
                // into the new exception.
                throw new LantaBexException("SetUpModuleMainAccounts failed with the following Error : " + ex.Message);
            }
            finally
            {
                _mDAL.DisableSanityCheck = false;
            }
        }

        /// <summary>
        /// Maps AccType to its type id and returns the first "&lt;id&gt;-n" sysCode, counting n
        /// from 1, for which GetAccount finds no account. Example: if "&lt;id&gt;-1" and
        /// "&lt;id&gt;-2" exist, "&lt;id&gt;-3" is returned. An AccType that matches none of the
        /// four names leaves the id empty, giving "-1", "-2" and so on.
        /// </summary>
        private string GenerateMajorAccSysCode(String ModuleName,
        String AccType)

        {
            /**Detail: Method to generate the next free major account system number

            @param ModuleName: module name
            @param AccType: account type (use AccountTypeName class for the available types
            @return: Successively generated major account system number
            */

            string strMajorCode = "";
            int intLastVal = 1;
            string strNewMajorAccNo = "";

            if (Utils.EqualsIgnoreCase(AccType, AccountTypeName.ACCOUNT_TYPE_ASSETS_NAME))
            {
                strMajorCode = AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID;
            }

            if (Utils.EqualsIgnoreCase(AccType, AccountTypeName.ACCOUNT_TYPE_LIABILITY_NAME))
            {
                strMajorCode = AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID;
            }

            if (Utils.EqualsIgnoreCase(AccType, AccountTypeName.ACCOUNT_TYPE_INCOME_NAME))
            {
                strMajorCode = AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID;
            }

            if (Utils.EqualsIgnoreCase(AccType, AccountTypeName.ACCOUNT_TYPE_EXPENDITURE_NAME))
            {
                strMajorCode = AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID;
            }

            strNewMajorAccNo = strMajorCode + "-" + intLastVal;
            Account objAccount = new Account().GetAccount(_mDAL, strNewMajorAccNo);
            while (!(objAccount is null))
            {
                intLastVal += 1;
                strNewMajorAccNo = strMajorCode + "-" + intLastVal;
                objAccount = new Account().GetAccount(_mDAL, strNewMajorAccNo);
            }

            return strNewMajorAccNo;
        }

        /// <summary>
        /// Wraps a name in MySQL backticks and doubles any backtick inside it, so a`b becomes
        /// `a``b` and is read as one identifier.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }

        /// <summary>
        /// Adds a new child account under the header that HeaderCode names within ClassCode. The
        /// header must exist and have a sysCode, the new code and name must be non-blank, and the
        /// code must not already exist in ClassCode. The code must also pass IsAccountNumberValid.
        /// </summary>
        public Account CreateAccount(String ClassCode,
        String HeaderCode,
        String NewAccountCode,
        String NewAccountName,
        String RptCode,
        String IsTransacting,
        String IsActive,
        String MemEffect,
        String AuditName)
        {
            /**Detail: Create a new account(Note: always uses the system asscounts DB NOT the selected fiscal year)
            @param ClassCode: Sub/Module Name i.e SACCO
            @param HeaderCode: Header/Parent Account i.e 1040101
            @param NewAccountCode: New account number
            @param NewAccountName: Account Name
            @param RptCode: Report Code
            @param IsTransacting: YES/NO
            @param IsActive: YES/NO
            @param MemEffect: 
            @param AuditName: Clerk Name
            @return: the new Account object
            */

            Account objHeaderAccount = new Account().GetAccount(_mDAL, HeaderCode, ClassCode);

            if (objHeaderAccount is null)
            {
                throw new LantaBexException("Invalid header account");
            }

            if (string.IsNullOrWhiteSpace(objHeaderAccount.AccountSysCode))
            {
                throw new LantaBexException("Invalid header account");
            }

            if (string.IsNullOrWhiteSpace(NewAccountCode))
            {
                throw new LantaBexException("Invalid new account number");
            }

            if (string.IsNullOrWhiteSpace(NewAccountName))
            {
                throw new LantaBexException("Invalid new account name");
            }

            // The name is trimmed and title-cased and the code trimmed and upper-cased, so the
            // existence check and the insert both use the normalised code.
            NewAccountName = Utils.ToTitleCase(NewAccountName.Trim());
            NewAccountCode = NewAccountCode.Trim().ToUpper();

            Account objAccountExisting = new Account().GetAccount(_mDAL, NewAccountCode, ClassCode);

            if (!(objAccountExisting is null))
            {
                throw new LantaBexException("Account Code " + NewAccountCode + " Exists");
            }

            // A direct child has exactly one more dash than its header. Filtering on that count
            // keeps grandchildren out of the numbering.
            int intHeaderCodeNumDashes = countSysCodeDashes(objHeaderAccount.AccountSysCode);

            int intNewAccNumDashes = intHeaderCodeNumDashes + 1;

            if (!IsAccountNumberValid(NewAccountCode))
            {
                throw new LantaBexException("Invalid account number format " + NewAccountCode);
            }

            string strSQLTmp1 = "";
            // Example: header "1-2" has one dash, so only sysCodes with two dashes count. With
            // children "1-2-1" and "1-2-5" and grandchild "1-2-5-3", REPLACE leaves "1" and "5",
            // the maximum is 5, and the new sysCode becomes "1-2-6". With no children the result
            // is NULL, read as 0.
            strSQLTmp1 = "SELECT MAX(CAST(REPLACE(sysCode,'" + Utils.ReplaceChars(objHeaderAccount.AccountSysCode) + "-','') AS UNSIGNED)) AS LastNum FROM Main.AccountsList WHERE sysCode LIKE '" + Utils.ReplaceChars(objHeaderAccount.AccountSysCode) + "-%' AND ((LENGTH(sysCode)-LENGTH(REPLACE(sysCode,'-','')))=" + intNewAccNumDashes + ")";
            string strNewLastValue = "0";

            using (System.Data.DataTable dtbRecords = _mDAL.GetRecordsAsDataTable(strSQLTmp1))
            {
                if (dtbRecords.Rows.Count > 0)
                {
                    strNewLastValue = Convert.ToString(dtbRecords.Rows[0]["LastNum"] == DBNull.Value ? "0" : dtbRecords.Rows[0]["LastNum"]);
                }
                else
                {
                    strNewLastValue = "0";
                }
            }

            strNewLastValue = (Convert.ToInt32(strNewLastValue) + 1).ToString();
            string strNewSysCode = objHeaderAccount.AccountSysCode + "-" + strNewLastValue;
            strSQLTmp1 = "INSERT INTO Main.AccountsList(LastVal,sysCode,AccountName,UserCode,AccountCode,ClassCode,Busy,Active,Transacting,MemEffect,RptCode,Clerk,CreationDate,CreationHour,LastTrxDate,LastTrxTime)VALUES(";
            strSQLTmp1 += "'" + Utils.ReplaceChars(strNewLastValue) + "',";
            strSQLTmp1 += "'" + Utils.ReplaceChars(strNewSysCode) + "',";
            strSQLTmp1 += "'" + Utils.ReplaceChars(NewAccountName) + "',";
            strSQLTmp1 += "'" + Utils.ReplaceChars(NewAccountCode) + "',";

            // AccountCode is stored empty and Busy as 'NO' for every account created here. A blank
            // RptCode is written as SQL NULL.
            strSQLTmp1 += "'',";

            strSQLTmp1 += "'" + Utils.ReplaceChars(ClassCode) + "',";
            strSQLTmp1 += "'NO',";
            strSQLTmp1 += "'" + Utils.ReplaceChars(IsActive) + "',";
            strSQLTmp1 += "'" + Utils.ReplaceChars(IsTransacting) + "',";
            strSQLTmp1 += "'" + Utils.ReplaceChars(MemEffect) + "',";
            strSQLTmp1 += string.IsNullOrWhiteSpace(RptCode) ? "NULL," : "'" + Utils.ReplaceChars(RptCode) + "',";
            strSQLTmp1 += "'" + Utils.ReplaceChars(AuditName) + "',";
            strSQLTmp1 += "CURRENT_DATE()" + ",";
            strSQLTmp1 += "CURRENT_TIME()" + ",";
            strSQLTmp1 += "CURRENT_DATE()" + ",";
            strSQLTmp1 += "CURRENT_TIME()";
            strSQLTmp1 += ")";
            _mDAL.ExecuteQuery(strSQLTmp1);

            //Add required rows in chartAccounts to all financial years

            List<LantaBex.Common.Data.FinancialYear> objLstFinYears = new FinancialYear().GetFinancialYears(_mDAL, _saccoSettings.ClassCode, "", "", "");

            // Every financial year listed for the settings' class code gets a chartAccounts row.
            // Accounts whose sysCode starts with the income or expenditure type id also get
            // FinalBudget and SupplimentBudget rows.
            for (int i = 0; i <= objLstFinYears.Count - 1; i++)
            {
                _mDAL.ExecuteQuery("INSERT INTO " + objLstFinYears[i].DBName + ".chartAccounts(SubOf)VALUES('" + Utils.ReplaceChars(strNewSysCode) + "')");

                if (strNewSysCode.Substring(0, 1).ToUpper().Trim() == AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID.ToUpper().Trim() || strNewSysCode.Substring(0, 1).ToUpper().Trim() == AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID.ToUpper().Trim())
                {
                    _mDAL.ExecuteQuery("INSERT INTO " + objLstFinYears[i].DBName + ".FinalBudget(sysCode)VALUES('" + Utils.ReplaceChars(strNewSysCode) + "')");
                    _mDAL.ExecuteQuery("INSERT INTO " + objLstFinYears[i].DBName + ".SupplimentBudget(sysCode)VALUES('" + Utils.ReplaceChars(strNewSysCode) + "')");
                };
            }

            // One AddRecs audit entry records the new code and name under the supplied clerk name.
            new AuditManager(_mDAL, _saccoSettings).AuditLog(AuditName, "Chart of Accounts", "AddRecs", "Created new Account", NewAccountCode + " " + NewAccountName, "", "");

            // The account is returned as re-read by its new sysCode, so it reflects what the
            // insert stored.
            return new LantaBex.Common.Data.Account().GetAccount(_mDAL, strNewSysCode);
        }

        /// <summary>
        /// Looks up the balance of the account with the given user code in the latest financial
        /// year. The column read is named by the latest period name, so chartAccounts holds one
        /// balance column per period. A blank number or no matching row gives zero, and with
        /// several rows only the first is used.
        /// </summary>
        public decimal GetAccountBalance(String AccountNo)
        /**Detail:Fetches account balance i.e LatestAccBalance,LatestPeriodName

        @param AccountNo - account number
        @return - balance value
        */
        {
            if (Utils.StringIsNullOrWhiteSpace(AccountNo))
            {
                return decimal.Zero;
            }

            string strLatestDB = _saccoSettings.LatestDB;
            string strPeriodName = _saccoSettings.LatestPeriodName;

            // Only the latest database and period name from settings are used, so no other
            // period's balance can be read through this method.
            string strSQLTmp = "SELECT " + strPeriodName + " AS Balance FROM " + strLatestDB + ".chartAccounts A LEFT JOIN Main.AccountsList B ON A.SubOf=B.sysCode WHERE B.UserCode='" + Utils.ReplaceChars(AccountNo) + "'";

            decimal dblBalance = default;

            using (System.Data.DataTable dtbRecords = _mDAL.GetRecordsAsDataTable(strSQLTmp))
            {
                if (dtbRecords.Rows.Count > 0)
                {
                    dblBalance = Convert.ToDecimal(dtbRecords.Rows[0]["Balance"].ToString());
                }

                return dblBalance;
            }
        }

        public string GetModuleAccMajorExpenseSysCode(string ClassCode)
        /**Detail:Fetches the module major expense account
        @param ClassCode - module Name e.g SACCO,PAYROLL,FACTORY etc
        */

        {
            // Selects the module's column from the MainAccount row for the expenditure type. No
            // row gives "", a NULL cell gives "0", and otherwise the stored major sysCode is
            // returned.
            string strSQLTmp0 = "SELECT " + QuoteIdentifier(ClassCode) + " FROM " + "Main.MainAccount WHERE code= '" + AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID + "'";
            string strMajorCode = "";

            using (System.Data.DataTable dtbTrxRecords = _mDAL.GetRecordsAsDataTable(strSQLTmp0))
            {
                if (dtbTrxRecords.Rows.Count > 0)
                {
                    // The cell is read by ClassCode because the column comes back under the module
                    // name; the backticks added by QuoteIdentifier are not part of it.
                    strMajorCode = Convert.ToString(dtbTrxRecords.Rows[0][ClassCode] == DBNull.Value ? 0 : dtbTrxRecords.Rows[0][ClassCode]);
                };
            }

            return strMajorCode;
        }

        public string GetModuleAccMajorIncomeSysCode(string ClassCode)
        /**Detail:Fetches the module major income account
        @param ClassCode - module Name e.g SACCO,PAYROLL,FACTORY etc
        */
        {

            // Same lookup as the expense reader, but for the income type's row, with the same ""
            // and "0" results for a missing row or NULL cell.
            string strSQLTmp1 = "SELECT " + QuoteIdentifier(ClassCode) + " FROM " + "Main.MainAccount WHERE code= '" + AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID + "'";

            string strMajorCode = "";

            using (System.Data.DataTable dtbTrxRecords = _mDAL.GetRecordsAsDataTable(strSQLTmp1))
            {
                if (dtbTrxRecords.Rows.Count > 0)
                {
                    strMajorCode = Convert.ToString(dtbTrxRecords.Rows[0][ClassCode] == DBNull.Value ? 0 : dtbTrxRecords.Rows[0][ClassCode]);
                };
            }

            return strMajorCode;
        }

        public string GetModuleAccMajorAssetSysCode(string ClassCode)
        /**Detail:Fetches the module major asset account
        @param ClassCode - module Name e.g SACCO,PAYROLL,FACTORY etc
        */
        {
            // Same lookup for the asset type's row; the setup method calls this reader first when
            // deciding whether a module already exists.
            string strSQLTmp0 = "SELECT " + QuoteIdentifier(ClassCode) + " FROM " + "Main.MainAccount WHERE code= '" + AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID + "'";

            string strMajorCode = "";

            using (System.Data.DataTable dtbTrxRecords = _mDAL.GetRecordsAsDataTable(strSQLTmp0))
            {
                if (dtbTrxRecords.Rows.Count > 0)
                {
                    strMajorCode = Convert.ToString(dtbTrxRecords.Rows[0][ClassCode] == DBNull.Value ? 0 : dtbTrxRecords.Rows[0][ClassCode]);
                }
            }

            return strMajorCode;
        }

        public string GetModuleMajorLiabilityAcc(string ClassCode)
        /**Detail:Fetches the module major liability account
        @param ClassCode - module Name e.g SACCO,PAYROLL,FACTORY etc
        */
        {

            // Same lookup for the liability type's row, returning "", "0" or the stored major
            // sysCode.
            string strSQLTmp0 = "SELECT " + QuoteIdentifier(ClassCode) + " FROM " + "Main.MainAccount WHERE code= '" + AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID + "'";

            string strMajorCode = "";

            using (System.Data.DataTable dtbTrxRecords = _mDAL.GetRecordsAsDataTable(strSQLTmp0))
            {
                if (dtbTrxRecords.Rows.Count > 0)
                {
                    strMajorCode = Convert.ToString(dtbTrxRecords.Rows[0][ClassCode] == DBNull.Value ? 0 : dtbTrxRecords.Rows[0][ClassCode]);
                }
            }

            return strMajorCode;
        }
    }
}
