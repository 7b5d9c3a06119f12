/*
 * Loads a set of institution settings for one module class code from the database, all inside the
 * constructor. It first reads Main.DBYearExtensions to find the newest year database for the
 * module. It then uses that database name to read the module's settings and financial-month
 * tables, and finally reads Main.CompanySettings. The steps must run in this order because each
 * later query is built from values set by an earlier one. Every property has a private setter, so
 * picking up changed settings needs a new instance.
 */
using System;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SaccoSettings
    {
        public bool UseShaAndMd5ForPassword { get; private set; }
        public string CompanyName { get; private set; }
        public string CompanyAddress { get; private set; }
        public string CompanyBranchCode { get; private set; }
        public string LatestDB { get; private set; }
        public string LatestPeriodCode { get; private set; }
        public string LatestPeriodName { get; private set; }
        public string AccountFormat { get; private set; }
        public string WebAccountFormat { get; private set; }
        public string DateFormat { get; private set; }
        public string CurrencySymbol { get; private set; }
        public string ClassCode { get; private set; }
        public string DefaultCurrDateInUserFormat { get; private set; }
        public string DateMask { get; private set; }
        public char DatePromptChar { get; private set; }
        public string CompanyLicenceCode { get; private set; }
        public SaccoSettings(DAL mDAL, string classCode)
        {
            if (String.IsNullOrWhiteSpace(classCode))
            {
                // A blank or whitespace class code falls back to BOSA, which then prefixes the
                // table names, as in BOSASettings and BOSAFinancialMonths.
                classCode = "BOSA";
            }
            ClassCode = classCode;
            if (String.IsNullOrWhiteSpace(classCode))
            {
               throw new Exception("Invalid Class Code Set");
            }
            // The mask and prompt character are fixed here and match the day/month/four-digit-year
            // text produced for DefaultCurrDateInUserFormat.
            DateMask = "00/00/0000";
            DatePromptChar = '_';


            // Sorting by YearExtensionNo descending makes row 0 the highest extension for the
            // module. An empty result or a null DBName throws, so construction fails instead of
            // leaving LatestDB unset for the queries below.
            using (DataTable dt = mDAL.GetRecordsAsDataTable("SELECT CAST(DATE_FORMAT(CURRENT_DATE(),'%d/%m/%Y') AS CHAR)"
                +" AS DefaultCurrDateInUserFormat,DBName FROM "
                + "Main.DBYearExtensions WHERE ModuleName='" + Utils.ReplaceChars(classCode) + "'"
                +" ORDER BY YearExtensionNo DESC"))
            {
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["DBName"]==DBNull.Value)
                    {
                        throw new Exception("Value of Curr DB cannot be null");
                    }
                    LatestDB = Convert.ToString(dt.Rows[0]["DBName"]);
                    DefaultCurrDateInUserFormat = Convert.ToString(dt.Rows[0]["DefaultCurrDateInUserFormat"]);
                }
                else
                {
                    throw new Exception("Value of Curr DB id missing");
                }
            }
            // The table name is joined from LatestDB and the class code; for example, LatestDB db1
            // and class BOSA read db1.BOSASettings. If this table has no rows, LatestPeriodCode,
            // AccountFormat and WebAccountFormat stay null.
            using (DataTable dt = mDAL.GetRecordsAsDataTable("SELECT AccountFormats,CurrentFinancialMonth FROM " + LatestDB + "." + classCode + "Settings"))
            {
                if (dt.Rows.Count > 0)
                {
                    LatestPeriodCode = Convert.ToString(dt.Rows[0]["CurrentFinancialMonth"] == DBNull.Value ? "" : dt.Rows[0]["CurrentFinancialMonth"]);

                    AccountFormat = Convert.ToString(dt.Rows[0]["AccountFormats"] == DBNull.Value ? "" : dt.Rows[0]["AccountFormats"]);
                    // Every A in the account format becomes *, so AAAA-00 becomes ****-00.
                    WebAccountFormat = AccountFormat.Replace("A", "*");
                    
                }
            }
            // This must follow the settings read, because the month is looked up by the
            // LatestPeriodCode set there.
            LatestPeriodName = mDAL.GetTableCellValue("SELECT MonthName FROM " + LatestDB + "." + classCode + "FinancialMonths WHERE MonthID='" + Utils.ReplaceChars(LatestPeriodCode) + "'");
            using (DataTable dt = mDAL.GetRecordsAsDataTable("SELECT CompanyName,Address1,BranchCode,DateFormat,CompanyLicenceCode,CAST(DATE_FORMAT(CURRENT_DATE(),'%d/%m/%Y') AS CHAR) AS DateInUser"
                + ", CAST(DATE_FORMAT(CURRENT_DATE(),'%Y-%m-%d') AS CHAR) AS DateInMySQL"
                + ", CAST(CURRENT_TIME() AS CHAR) AS cTime,CurrencySymbol"
                 + " FROM Main.CompanySettings"))
            {
                // Each row overwrites the company fields, so with several rows the last row's
                // values remain. The password flag is set if any row matches and is never reset to
                // false.
                foreach (DataRow row in dt.Rows)
                {
                    CompanyName = Convert.ToString(row["CompanyName"] == DBNull.Value ? "" : row["CompanyName"]);
                    CompanyAddress = Convert.ToString(row["Address1"] == DBNull.Value ? "" : row["Address1"]);
                    CompanyBranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]);
                    DateFormat = Convert.ToString(row["DateFormat"] == DBNull.Value ? "" : row["DateFormat"]);
                    CurrencySymbol = Convert.ToString(row["CurrencySymbol"] == DBNull.Value ? "" : row["CurrencySymbol"]);
                    CompanyLicenceCode = Convert.ToString(row["CompanyLicenceCode"] == DBNull.Value ? "" : row["CompanyLicenceCode"]);
                    // Both sides are upper-cased, so the name match ignores case.
                    if (CompanyName.ToUpper().Contains("IXBERIX".ToUpper()))
                    {
                        //Used in generating password
                        UseShaAndMd5ForPassword = true;
                    }
                    
                }
            }





        }

    }
}
