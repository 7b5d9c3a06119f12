/*
 * Reads and writes rows of Main.AccountsList, an account table holding codes, YES/NO flags, dates
 * and times. Each GetRecords overload ends in one query that filters by whichever of sysCode,
 * ClassCode and UserCode is non-blank. That query returns dates as day/month/year text and times
 * as plain text. SaveAsNew inserts the object's values as a new row, and SaveAsEdit overwrites the
 * row whose sysCode matches a given key; both return DAL.ExecuteQuery's integer. The three flags
 * are bools in memory and YES or NO text in the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AccountsList
    {
        public int Id { get; set; }
        public int LastVal { get; set; }
        public string sysCode { get; set; }
        public string AccountName { get; set; }
        public string UserCode { get; set; }
        public string AccountCode { get; set; }
        public string ClassCode { get; set; }
        /// <summary>
        /// Busy, Active and Transacting are stored in the table as 'YES' or 'NO'; GetRecords
        /// decides how other or missing values are read.
        /// </summary>
        public Boolean Busy { get; set; }
        public Boolean Active { get; set; }
        public Boolean Transacting { get; set; }
        public string MemEffect { get; set; } 
        public string RptCode { get; set; }
        public string Clerk { get; set; }
        /// <summary>
        /// Date and time fields are plain strings: GetRecords fills them with text already
        /// formatted by the query, and SaveAsEdit converts the dates before writing.
        /// </summary>
        public string CreationDate { get; set; }
        public string CreationHour { get; set; }
        public string LastTrxDate { get; set; }
        public string LastTrxTime { get; set; }
        public string ActivityName { get; set; }

        public AccountsList()
        {
        }

        /// <summary>
        /// Looks up by sysCode only; the class and user code filters are left null, so they add no
        /// condition.
        /// </summary>
        public List<AccountsList> GetRecords(DAL mDAL, string systemCode)
        {
            return GetRecords(mDAL, systemCode, null, null);
        }

        /// <summary>
        /// Filters by class code and user code, and either may be blank to drop that condition;
        /// with both blank, every account with a UserCode is returned.
        /// </summary>
        public List<AccountsList> GetRecords(DAL mDAL, string classCode, String userCode)
        {
            return GetRecords(mDAL, null, classCode, userCode);
        }

        public List<AccountsList> GetRecords(DAL mDAL, string systemCode, string classCode, String userCode)
        {
            // The fixed UserCode IS NOT NULL condition leaves out accounts without a user code and
            // gives each optional filter an existing WHERE to append AND to. Dates come back as
            // text through DATE_FORMAT with '%d/%m/%Y', which gives a two-digit day and month and
            // a four-digit year separated by slashes.
            string CommandText = "SELECT Id,LastVal,sysCode,AccountName,UserCode,AccountCode,ClassCode,Busy,Active,Transacting,MemEffect,RptCode,Clerk,CAST(DATE_FORMAT(CreationDate,'%d/%m/%Y') AS CHAR) AS CreationDate ,CAST(CreationHour AS CHAR) AS CreationHour,CAST(DATE_FORMAT(LastTrxDate,'%d/%m/%Y') AS CHAR) AS LastTrxDate,CAST(LastTrxTime AS CHAR) AS LastTrxTime,ActivityName FROM Main.AccountsList WHERE UserCode IS NOT NULL ";
            // Each filter is added only when its argument is non-blank, so passing all three as
            // null returns every row that has a UserCode.
            if (!Utils.StringIsNullOrWhiteSpace(systemCode)) { CommandText += " AND sysCode='" + Utils.ReplaceChars(systemCode) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(classCode)) { CommandText += " AND ClassCode='" + Utils.ReplaceChars(classCode) + "'"; }
            if (!Utils.StringIsNullOrWhiteSpace(userCode)) { CommandText += " AND UserCode='" + Utils.ReplaceChars(userCode) + "'"; }

            using (DataTable mTable = mDAL.GetRecordsAsDataTable(CommandText, nameof(GetRecords), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AccountsList.cs", 47))
            {
                List<AccountsList> mRs = new List<AccountsList>();
                foreach (DataRow mRow in mTable.Rows)
                {
                    // A NULL Id or LastVal becomes 0, and NULL text becomes an empty string. For
                    // the flags, NULL reads as true, "YES" in any letter case reads as true, and
                    // anything else, such as "NO" or "N", reads as false.
                    AccountsList mRecord = new AccountsList
                    {
                        Id = Convert.ToInt32(mRow["Id"] != DBNull.Value ? mRow["Id"] : "0"),
                        LastVal = Convert.ToInt32(mRow["LastVal"] != DBNull.Value ? mRow["LastVal"] : "0"),
                        sysCode = Convert.ToString(mRow["sysCode"] != DBNull.Value ? mRow["sysCode"] : ""),
                        AccountName = Convert.ToString(mRow["AccountName"] != DBNull.Value ? mRow["AccountName"] : ""),
                        UserCode = Convert.ToString(mRow["UserCode"] != DBNull.Value ? mRow["UserCode"] : ""),
                        AccountCode = Convert.ToString(mRow["AccountCode"] != DBNull.Value ? mRow["AccountCode"] : ""),
                        ClassCode = Convert.ToString(mRow["ClassCode"] != DBNull.Value ? mRow["ClassCode"] : ""),
                        Busy = mRow["Busy"] != DBNull.Value ? Utils.EqualsIgnoreCase(mRow["Busy"].ToString() , "YES") ? true : false : true,
                        Active = mRow["Active"] != DBNull.Value ? Utils.EqualsIgnoreCase(mRow["Active"].ToString(), "YES") ? true : false : true,
                        Transacting = mRow["Transacting"] != DBNull.Value ? Utils.EqualsIgnoreCase(mRow["Transacting"].ToString(), "YES") ? true : false : true,
                        MemEffect = Convert.ToString(mRow["MemEffect"] != DBNull.Value ? mRow["MemEffect"] : ""),
                        RptCode = Convert.ToString(mRow["RptCode"] != DBNull.Value ? mRow["RptCode"] : ""),
                        Clerk = Convert.ToString(mRow["Clerk"] != DBNull.Value ? mRow["Clerk"] : ""),
                        CreationDate = Convert.ToString(mRow["CreationDate"] != DBNull.Value ? mRow["CreationDate"] : ""),
                        CreationHour = Convert.ToString(mRow["CreationHour"] != DBNull.Value ? mRow["CreationHour"] : ""),
                        LastTrxDate = Convert.ToString(mRow["LastTrxDate"] != DBNull.Value ? mRow["LastTrxDate"] : ""),
                        LastTrxTime = Convert.ToString(mRow["LastTrxTime"] != DBNull.Value ? mRow["LastTrxTime"] : ""),
                        ActivityName = Convert.ToString(mRow["ActivityName"] != DBNull.Value ? mRow["ActivityName"] : "")                        
                    };
                    mRs.Add(mRecord); //add record
                }
                return mRs;
            }
        }

        /// <summary>
        /// Writes every column except Id, so the Id held on the object is not sent. Blank strings
        /// become NULL, flags become 'YES' or 'NO', and LastVal is always written as quoted text,
        /// so 7 becomes '7'. Date strings are written as given, without the conversion SaveAsEdit
        /// applies.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string CommandText = "INSERT INTO Main.AccountsList(LastVal,sysCode,AccountName,UserCode,AccountCode,ClassCode,Busy,Active,Transacting,MemEffect,RptCode,Clerk,CreationDate,CreationHour,LastTrxDate,LastTrxTime,ActivityName)VALUES(";
            CommandText += "'" + LastVal.ToString() + "',";
            CommandText += (string.IsNullOrWhiteSpace(sysCode)) ? "NULL," : "'" + Utils.ReplaceChars(sysCode) + "',";
            CommandText += (string.IsNullOrWhiteSpace(AccountName)) ? "NULL," : "'" + Utils.ReplaceChars(AccountName) + "',";
            CommandText += (string.IsNullOrWhiteSpace(UserCode)) ? "NULL," : "'" + Utils.ReplaceChars(UserCode) + "',";
            CommandText += (string.IsNullOrWhiteSpace(AccountCode)) ? "NULL," : "'" + Utils.ReplaceChars(AccountCode) + "',";
            CommandText += (string.IsNullOrWhiteSpace(ClassCode)) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            CommandText += (Busy) ? "'YES'," : "'NO',";
            CommandText += (Active) ? "'YES'," : "'NO',";
            CommandText += (Transacting) ? "'YES'," : "'NO',";
            CommandText += (string.IsNullOrWhiteSpace(MemEffect)) ? "NULL," : "'" + Utils.ReplaceChars(MemEffect) + "',";
            CommandText += (string.IsNullOrWhiteSpace(RptCode)) ? "NULL," : "'" + Utils.ReplaceChars(RptCode) + "',";
            CommandText += (string.IsNullOrWhiteSpace(Clerk)) ? "NULL," : "'" + Utils.ReplaceChars(Clerk) + "',";
            CommandText += (string.IsNullOrWhiteSpace(CreationDate)) ? "NULL," : "'" + Utils.ReplaceChars(CreationDate) + "',";
            CommandText += (string.IsNullOrWhiteSpace(CreationHour)) ? "NULL," : "'" + Utils.ReplaceChars(CreationHour) + "',";
            CommandText += (string.IsNullOrWhiteSpace(LastTrxDate)) ? "NULL," : "'" + Utils.ReplaceChars(LastTrxDate) + "',";
            CommandText += (string.IsNullOrWhiteSpace(LastTrxTime)) ? "NULL," : "'" + Utils.ReplaceChars(LastTrxTime) + "',";
            CommandText += (string.IsNullOrWhiteSpace(ActivityName)) ? "NULL)" : "'" + Utils.ReplaceChars(ActivityName) + "')";

            return mDAL.ExecuteQuery(CommandText, nameof(SaveAsNew), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AccountsList.cs", 98);
        }

        /// <summary>
        /// Throws before building any SQL when AccSysCode is null or blank, so the UPDATE always
        /// carries a sysCode condition. AccSysCode picks the existing row and the sysCode property
        /// is the value written, so the two may differ in order to change the key.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, String AccSysCode)
        {
            if (Utils.StringIsNullOrWhiteSpace(AccSysCode)) { throw new Exception("Edit account SysCode Cannot be null"); }

            string CommandText = " UPDATE Main.AccountsList SET ";

            // Every column but Id is overwritten, so a property left blank clears that column to
            // NULL instead of keeping the stored value.
            CommandText += "LastVal='" + Utils.ReplaceChars(LastVal.ToString()) + "',";
            CommandText += "sysCode=" + ((string.IsNullOrWhiteSpace(sysCode)) ? "NULL," : "'" + Utils.ReplaceChars(sysCode) + "',");
            CommandText += "AccountName=" + ((string.IsNullOrWhiteSpace(AccountName)) ? "NULL," : "'" + Utils.ReplaceChars(AccountName) + "',");
            CommandText += "UserCode=" + ((string.IsNullOrWhiteSpace(UserCode)) ? "NULL," : "'" + Utils.ReplaceChars(UserCode) + "',");
            CommandText += "AccountCode=" + ((string.IsNullOrWhiteSpace(AccountCode)) ? "NULL," : "'" + Utils.ReplaceChars(AccountCode) + "',");
            CommandText += "ClassCode=" + ((string.IsNullOrWhiteSpace(ClassCode)) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            CommandText += "Busy=" + ((Busy) ? "'YES'," : "'NO',");
            CommandText += "Transacting=" + ((Transacting) ? "'YES'," : "'NO',");
            CommandText += "Active=" + ((Active) ? "'YES'," : "'NO',");
            CommandText += "MemEffect=" + ((string.IsNullOrWhiteSpace(MemEffect)) ? "NULL," : "'" + Utils.ReplaceChars(MemEffect) + "',");
            CommandText += "RptCode=" + ((string.IsNullOrWhiteSpace(RptCode)) ? "NULL," : "'" + Utils.ReplaceChars(RptCode) + "',");
            CommandText += "Clerk=" + ((string.IsNullOrWhiteSpace(Clerk)) ? "NULL," : "'" + Utils.ReplaceChars(Clerk) + "',");
            // Dates go through Utils.ConvertUserDateToMySQLIfUserDate before quoting, so text in
            // the day/month/year form that GetRecords returns passes through that helper before it
            // is stored.
            CommandText += "CreationDate=" + ((string.IsNullOrWhiteSpace(CreationDate)) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(CreationDate)) + "',");
            CommandText += "CreationHour=" + ((string.IsNullOrWhiteSpace(CreationHour)) ? "NULL," : "'" + Utils.ReplaceChars(CreationHour) + "',");
            CommandText += "LastTrxDate=" + ((string.IsNullOrWhiteSpace(LastTrxDate)) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(LastTrxDate)) + "',");
            CommandText += "LastTrxTime=" + ((string.IsNullOrWhiteSpace(LastTrxTime)) ? "NULL," : "'" + Utils.ReplaceChars(LastTrxTime) + "',");
            // The last SET entry has no trailing comma, so a column added after it has to move the
            // comma.
            CommandText += "ActivityName=" + ((string.IsNullOrWhiteSpace(ActivityName)) ? "NULL" : "'" + Utils.ReplaceChars(ActivityName) + "'");

            CommandText += " WHERE sysCode ='" + Utils.ReplaceChars(AccSysCode) + "'";

            return mDAL.ExecuteQuery(CommandText, nameof(SaveAsEdit), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AccountsList.cs", 124);
        }
    }
}
