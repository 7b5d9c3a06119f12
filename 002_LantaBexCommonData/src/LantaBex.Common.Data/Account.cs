/*
 * Loads one account row from Main.AccountsList into the Account instance itself and works out its
 * account type. Both short GetAccount overloads pass through to the five-argument one. That method
 * builds the query, rejects ambiguous matches and copies the columns into properties. It then
 * returns the same instance, or null when there is no criterion or no row. With verbose set it
 * also reads the linked member and the parent account, whose code GetParentAccSysCode derives from
 * the account's own sysCode.
 */
using System;
using System.Data;
using System.Linq;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Only AccountName and UserCode have public setters, so the rest change only through
    /// GetAccount, which refills the same instance on each successful call.
    /// </summary>
    public class Account
    {
        public String LastVal { get; private set; }
        public String AccountSysCode { get; private set; }
        public String AccountName { get; set; }
        public String UserCode { get; set; }
        public String AccountShortCode { get; private set; }
        public String AccountClassCode { get; private set; }
        public Boolean Busy { get; private set; }
        public Boolean Active { get; private set; }
        public Boolean Transacting { get; private set; }
        public String MemEffect { get; private set; }
        public String RptCode { get; private set; }
        public String Clerk { get; private set; }
        /// <summary>
        /// CreationDate and LastTrxDate hold text already formatted as dd/mm/yyyy by the query, not
        /// DateTime values.
        /// </summary>
        public String CreationDate { get; private set; }
        public String CreationHour { get; private set; }
        public String LastTrxDate { get; private set; }
        public String LastTrxTime { get; private set; }
        /// <summary>
        /// MemberDetails and the three ParentAcc properties are set only on a verbose load and are
        /// never cleared, so they can keep values from an earlier call on the same instance.
        /// </summary>
        public SaccoMember MemberDetails { get; private set; }
        public String ParentAccUserCode { get; private set; }
        public String ParentAccSysCode { get; private set; }
        public String ParentAccName { get; private set; }
        public String AccountType { get; private set; }
        public Boolean IsIncomeAccount { get; private set; }
        public Boolean IsExpenditureAccount { get; private set; }
        public Boolean IsLiabilityAccount { get; private set; }
        public Boolean IsAssetAccount { get; private set; }

        public Account() { }

        public Account GetAccount(DAL mDAL, String sysCode)
        {
            return GetAccount(mDAL, false, sysCode, null, null);
        }

        /// <summary>
        /// The classCode given here replaces the "BOSA" default of the full overload, so a null or
        /// blank classCode makes the lookup return null.
        /// </summary>
        public Account GetAccount(DAL mDAL, String userCode, String classCode)
        {
            return GetAccount(mDAL, false, null, userCode, classCode);
        }

        /// <summary>
        /// Returns this instance after filling it. It returns null when no criterion is usable or
        /// no row matches, and throws when more than one row matches; the "BOSA" default applies
        /// only when a caller leaves out the last argument.
        /// </summary>
        public Account GetAccount(DAL mDAL, Boolean verbose, String sysCode, String userCode, String classCode = "BOSA")
        {
            var userCodeFilter = "";

            var SQL = "";
            SQL += "SELECT A.LastVal,A.sysCode,A.AccountName";
            SQL += "        ,A.UserCode     ,A.AccountCode,A.ClassCode,A.Busy,A.Active,A.Transacting,A.MemEffect,A.RptCode,A.Clerk,";
            SQL += "CAST(DATE_FORMAT(A.CreationDate,'%d/%m/%Y') AS CHAR) AS CreationDate,A.CreationHour,";
            SQL += "CAST(DATE_FORMAT(A.LastTrxDate,'%d/%m/%Y') AS CHAR) AS LastTrxDate,A.LastTrxTime ";
            SQL += "FROM Main.AccountsList A ";
            SQL += "WHERE A.UserCode IS NOT NULL ";

            // A non-blank sysCode takes precedence and userCode and classCode are then ignored;
            // otherwise both of them are needed, e.g. userCode "123" with a blank classCode
            // returns null without querying.
            if (!String.IsNullOrWhiteSpace(sysCode))
            {
                userCodeFilter = " AND sysCode='" + Utils.ReplaceChars(sysCode) + "'";
            }
            else if (!String.IsNullOrWhiteSpace(userCode) && !String.IsNullOrWhiteSpace(classCode))
            {
                userCodeFilter = " AND (ClassCode='" + Utils.ReplaceChars(classCode) + "' " + "AND UserCode='" + Utils.ReplaceChars(userCode) + "')";
            }
            else
            {
                return null;
            }

            SQL += userCodeFilter;
            using (DataTable accountDataTable = mDAL.GetRecordsAsDataTable(SQL))
            {
                // A match must be unique; on the zero-row path below the instance keeps whatever
                // values it held before.
                if (accountDataTable.Rows.Count > 1)
                {
                    throw new Exception("Multiple accounts found using the supplied criteria. Check arguments");
                }

                if (accountDataTable.Rows.Count == 0)
                {
                    return null;
                }

                DataRow dr = accountDataTable.Rows[0];
                UserCode = Convert.ToString(dr["UserCode"] == DBNull.Value ? "" : dr["UserCode"]);
                AccountShortCode = Convert.ToString(dr["AccountCode"] == DBNull.Value ? "" : dr["AccountCode"]);
                AccountName = Convert.ToString(dr["AccountName"] == DBNull.Value ? "" : dr["AccountName"]);
                AccountSysCode = Convert.ToString(dr["sysCode"] == DBNull.Value ? "" : dr["sysCode"]);
                AccountClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                LastVal = Convert.ToString(dr["LastVal"] == DBNull.Value ? "" : dr["LastVal"]);
                // A text flag counts as true only for "YES" in any letter case; NULL and every
                // other value give false.
                Busy = (Utils.EqualsIgnoreCase(Convert.ToString(dr["Busy"] == DBNull.Value ? "NO" : dr["Busy"]), "YES")) ? true : false;
                Active = (Utils.EqualsIgnoreCase(Convert.ToString(dr["Active"] == DBNull.Value ? "NO" : dr["Active"]), "YES")) ? true : false;
                Transacting = (Utils.EqualsIgnoreCase(Convert.ToString(dr["Transacting"] == DBNull.Value ? "NO" : dr["Transacting"]), "YES")) ? true : false;
                MemEffect = Convert.ToString(dr["MemEffect"] == DBNull.Value ? "" : dr["MemEffect"]);
                RptCode = Convert.ToString(dr["RptCode"] == DBNull.Value ? "" : dr["RptCode"]);
                Clerk = Convert.ToString(dr["Clerk"] == DBNull.Value ? "" : dr["Clerk"]);
                CreationDate = Convert.ToString(dr["CreationDate"] == DBNull.Value ? "" : dr["CreationDate"]);
                CreationHour = Convert.ToString(dr["CreationHour"] == DBNull.Value ? "" : dr["CreationHour"]);
                LastTrxDate = Convert.ToString(dr["LastTrxDate"] == DBNull.Value ? "" : dr["LastTrxDate"]);
                LastTrxTime = Convert.ToString(dr["LastTrxTime"] == DBNull.Value ? "" : dr["LastTrxTime"]);

                //Determine type of this account and assign the values on the basis of the type
                AccountType = "";
                // The type fields are reset first so a reused instance does not keep an earlier
                // account's type. The first character of sysCode then picks the type; if it
                // matches none of the four IDs, AccountType stays empty and every flag stays
                // false.
                IsAssetAccount = false;
                IsIncomeAccount = false;
                IsLiabilityAccount = false;
                IsExpenditureAccount = false;

                if (AccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID)
                {
                    IsAssetAccount = true;
                    AccountType = AccountTypeName.ACCOUNT_TYPE_ASSETS_NAME;
                }
                else if (AccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID)
                {
                    IsLiabilityAccount = true;
                    AccountType = AccountTypeName.ACCOUNT_TYPE_LIABILITY_NAME;
                }
                else if (AccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID)
                {
                    IsExpenditureAccount = true;
                    AccountType = AccountTypeName.ACCOUNT_TYPE_EXPENDITURE_NAME;
                }
                else if (AccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID)
                {
                    IsIncomeAccount = true;
                    AccountType = AccountTypeName.ACCOUNT_TYPE_INCOME_NAME;
                }

                if (verbose)
                {
                    //Get details of the member linked to this account
                    using (DataTable memDataTable = mDAL.GetRecordsAsDataTable("SELECT EmployerCode,PayrollNo FROM Main.MembersAccountsRelationships WHERE AccountNo='" + Utils.ReplaceChars(UserCode) + "' AND ClassCode='" + Utils.ReplaceChars(AccountClassCode) + "'"))
                    {
                        // With several relationship rows, each one overwrites MemberDetails and
                        // the last wins; SingleOrDefault gives null when GetRecords returns
                        // nothing and throws when it returns more than one.
                        foreach (DataRow row in memDataTable.Rows) {
                            MemberDetails = new SaccoMember().GetRecords(mDAL, Convert.ToString(row["EmployerCode"]), Convert.ToString(row["PayrollNo"])).SingleOrDefault();
                        }
                    }

                    //Details of the parent account
                    String ParentAccCodeString = GetParentAccSysCode(AccountSysCode);

                    // The parent lookup matches on sysCode only, not on class code; with several
                    // rows the last row's values stay, and with none the parent properties keep
                    // their old values.
                    if (ParentAccCodeString != null && ParentAccCodeString != "")
                    {
                        //get details of parent account
                        using (DataTable dt2 = mDAL.GetRecordsAsDataTable("SELECT AccountName,sysCode,UserCode,ClassCode FROM Main.AccountsList WHERE sysCode='" + Utils.ReplaceChars(ParentAccCodeString) + "'"))
                        {
                            foreach (DataRow dr3 in dt2.Rows)
                            {
                                ParentAccUserCode = dr3["UserCode"].ToString();
                                ParentAccName = dr3["AccountName"].ToString();
                                ParentAccSysCode = dr3["sysCode"].ToString();
                            }
                        }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Returns the prefix before the last hyphen, e.g. "1-02-005" gives "1-02" and "1-02" gives
        /// "1". A code with no hyphen, or of one character or none, gives "".
        /// </summary>
        public String GetParentAccSysCode(String ChildAccSysCode)
        {
            var length = ChildAccSysCode.Length;

            if (length == 0 || length == 1)
            {
                return "";
            }

            // The scan stops at index 1, so a hyphen at index 0 is never taken: "-5" gives "".
            for (int i = (length - 1); i > 0; --i)
            {
                if (ChildAccSysCode.Substring(i, 1) == "-")
                {
                    return ChildAccSysCode.Substring(0, i);
                }
            }
            return "";
        }
    }
}
