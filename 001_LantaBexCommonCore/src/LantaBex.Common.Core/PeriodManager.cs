using System;
using System.Data;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public static class PeriodManager
    {
        /// <summary>
        /// Wraps a name in backticks and doubles any embedded backtick, so the name is read as a
        /// single identifier. For example, a`b becomes `a``b`. Null is treated as an empty name.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "`" + (name ?? "").Replace("`", "``") + "`";
        }

        #region Id INformation from Date

        public static string GetSaccoMonthCodeFromDate(DAL mDAL, string dateInUserFormat, string DBName)
        {
            // The input must be exactly dd/MM/yyyy, or ParseExact throws FormatException. The
            // invariant culture makes the month name English, so any day in March gives "March".
            DateTime inputDate = DateTime.ParseExact(dateInUserFormat, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            string userDateAsMonthName = Utils.ToTitleCase(inputDate.ToString("MMMM"));//January
            if (Utils.StringIsNullOrWhiteSpace(userDateAsMonthName)){ return ""; }//we cannot proceed

            // Both sides are upper-cased, so the casing stored in MonthName does not affect the
            // match.
            string periodnCode = mDAL.GetTableCellValue("SELECT MonthID FROM " + QuoteIdentifier(DBName) + ".BOSAFinancialMonths WHERE UPPER(MonthName)='" + Utils.ReplaceChars(userDateAsMonthName.ToUpper()) + "'");

            // An empty result means no BOSAFinancialMonths row carries this month name.
            if(Utils.StringIsNullOrWhiteSpace(periodnCode)) { return ""; }//we are unable to find Sacco period

            return periodnCode;
        }

        /// <summary>
        /// Find out if a date passed in is within the acceptable year-range.
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="dateInUserFormat"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public static bool DateIsInYear(DAL mDAL, string dateInUserFormat, string DBName)
        {
            string dateInMySQL = Utils.ConvertUserDateToMySQL(dateInUserFormat);
            // BETWEEN includes both ends, so dates equal to StartDate or EndDate count as inside
            // the year.
            string strQry = "SELECT DBName FROM Main.DBYearExtensions WHERE DBName='" + Utils.ReplaceChars(DBName) + "' AND ('" + Utils.ReplaceChars(dateInMySQL) + "' BETWEEN StartDate AND EndDate)";//don't actually need MONTHID, JUST THE DBNAME
            string strYearExtID = mDAL.GetTableCellValue(strQry);

            // A missing DBName row and an out-of-range date both return false.
            if (Utils.StringIsNullOrWhiteSpace(strYearExtID)) { return false; }
            
            return true;
        }

        /// <summary>
        /// Returns empty values for the previous DBName and PeriodCode.
        /// </summary>
        /// <param name="theDBName"></param>
        /// <param name="thePeriodCode"></param>
        /// <returns></returns>
        public static (string previousdbname, string previousperiodcode) GetPreviousDBAndPeriodCode(string theDBName, string thePeriodCode)
        {
            string previousdbname = "", previousperiodcode = "";
            return (previousdbname, previousperiodcode);
        }

        /// <summary>
        /// Find out if a date passed in is within the acceptable Sacco Period range.
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="dateInUserFormat"></param>
        /// <param name="DBName"></param>
        /// <param name="PeriodCode"></param>
        /// <returns></returns>
        public static bool DateIsInSaccoPeriod(DAL mDAL, string dateInUserFormat, string DBName, string PeriodCode)
        {
            // An out-of-year date returns false here, before GetMonthNameFromID runs. That method
            // throws when PeriodCode has no month name.
            if (DateIsInYear(mDAL, dateInUserFormat, DBName) == false) { return false; }

            string dateInMySQL = Utils.ConvertUserDateToMySQL(dateInUserFormat);
            string expectedMonthName = GetMonthNameFromID(mDAL, PeriodCode, DBName);
            // The server's MONTHNAME supplies the date's month. Only month names are compared,
            // ignoring case; the year is covered by the check above.
            string userDateMonthName = mDAL.GetTableCellValue("SELECT CAST(MONTHNAME('" + Utils.ReplaceChars(dateInMySQL) + "') AS CHAR) AS MonthName");

            return Utils.EqualsIgnoreCase(expectedMonthName, userDateMonthName);
        }


        /// <summary>
        /// Find out if a date passed in is within the acceptable Sacco Period range.
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="dateInUserFormat"></param>
        /// <param name="sakoSettings"></param>
        /// <returns></returns>
        public static bool DateIsInSaccoPeriod(DAL mDAL, string dateInUserFormat, SaccoSettings sakoSettings)
        {
            // Checks against the latest DB and period code held in the settings.
            return DateIsInSaccoPeriod(mDAL, dateInUserFormat, sakoSettings.LatestDB, sakoSettings.LatestPeriodCode);
        }

        /// <summary>
        /// Get the month name from user date.
        /// </summary>
        /// <param name="dateInUserFormat"></param>
        /// <returns></returns>
        public static string GetMonthNameFromDate(string dateInUserFormat)
        {
            // The same parsing rules apply as in GetSaccoMonthCodeFromDate, so any other format
            // throws.
            DateTime inputDate = DateTime.ParseExact(dateInUserFormat, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            return Utils.ToTitleCase(inputDate.ToString("MMMM"));//January
        }
        #endregion

        #region Sacco Period CURD

        /// <summary>
        /// Is the Sacco Period Open
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="DBName"></param>
        /// <param name="PeriodCode"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static bool IsPeriodOpen(DAL mDAL, string DBName, string PeriodCode, string ClassCode)
        {
            // The table name is built as ClassCode + "FinancialMonths", so ClassCode BOSA reads
            // BOSAFinancialMonths. Status must be exactly OPENED.
            string strQry = "SELECT MonthID FROM " + QuoteIdentifier(DBName) + "." + QuoteIdentifier(ClassCode + "FinancialMonths") + " WHERE MonthID='" + Utils.ReplaceChars(PeriodCode) + "' AND Status='OPENED'";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                return (dt.Rows.Count > 0);
            }
        }

        /// <summary>
        /// Is the Sacco Period Locked
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="DBName"></param>
        /// <param name="PeriodCode"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static bool IsPeriodClosed(DAL mDAL, string DBName, string PeriodCode, string ClassCode)
        {
            // True only for Status exactly CLOSED. An unknown PeriodCode returns false, not an
            // error.
            string strQry = "SELECT MonthID FROM " + QuoteIdentifier(DBName) + "." + QuoteIdentifier(ClassCode + "FinancialMonths") + " WHERE MonthID='" + Utils.ReplaceChars(PeriodCode) + "' AND Status='CLOSED'";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                return (dt.Rows.Count > 0);
            }
        }

        /// <summary>
        /// Is the Sacco Period Not Open
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="DBName"></param>
        /// <param name="PeriodCode"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static bool IsPeriodNotOpened(DAL mDAL, string DBName, string PeriodCode, string ClassCode)
        {
            // True only for Status exactly NOT OPENED. Any other status, or no row at all, returns
            // false.
            string strQry = "SELECT MonthID FROM " + QuoteIdentifier(DBName) + "." + QuoteIdentifier(ClassCode + "FinancialMonths") + " WHERE MonthID='" + Utils.ReplaceChars(PeriodCode) + "' AND Status='NOT OPENED'";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                return (dt.Rows.Count > 0);
            }
        }

        /// <summary>
        /// Is the Sacco Period either Opened or Closed.
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="DBName"></param>
        /// <param name="PeriodCode"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static bool IsPeriodOpenedOrClosed(DAL mDAL, string DBName, string PeriodCode, string ClassCode)
        {
            // Any other status value, or a missing period, returns false.
            string strQry = "SELECT MonthID FROM " + QuoteIdentifier(DBName) + "." + QuoteIdentifier(ClassCode + "FinancialMonths") + " WHERE MonthID='" + Utils.ReplaceChars(PeriodCode) + "' AND (Status='OPENED' OR Status='CLOSED')";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                return (dt.Rows.Count > 0);
            }
        }

        /// <summary>
        /// Core Method which determines if the currently passed DB, and PeriodsCode, are the current.
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="DBName"></param>
        /// <param name="PeriodCode"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static bool IsCurrentPeriod(DAL mDAL, string DBName, string PeriodCode, string ClassCode)
        {
            //1. get the current DB from the DBYearExtensions
            string currentDBName = "", currentPeriodCode = "";
            // Blank input returns false before any query runs.
            if (string.IsNullOrWhiteSpace(DBName) || string.IsNullOrWhiteSpace(PeriodCode) || string.IsNullOrWhiteSpace(ClassCode)) { return false; }

            // The row with the highest YearExtensionNo for the module is taken as the current
            // database.
            string strQry = "SELECT DBName FROM Main.DBYearExtensions WHERE ModuleName='" + Utils.ReplaceChars(ClassCode) + "' ORDER BY YearExtensionNo DESC";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    currentDBName = (dt.Rows[0]["DBName"] == DBNull.Value) ? "XXXXX" : dt.Rows[0]["DBName"].ToString();
                }
            }

            //2. get the current PeriodCode from the Settings table
            strQry = "SELECT AccountFormats,CurrentFinancialMonth FROM " + QuoteIdentifier(currentDBName) + "." + QuoteIdentifier(ClassCode + "Settings");
            // The current period is read from the first row of the ClassCode + "Settings" table in
            // that database.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    currentPeriodCode = (dt.Rows[0]["CurrentFinancialMonth"] == DBNull.Value) ? "" : dt.Rows[0]["CurrentFinancialMonth"].ToString();
                }
            }

            //3. compare 
            return (Utils.EqualsIgnoreCase(DBName, currentDBName) && Utils.EqualsIgnoreCase(PeriodCode,currentPeriodCode));

        }

        /// <summary>
        /// Get The Latest DB Name
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static string GetLatestDBName(DAL mDAL, string ClassCode)
        {
            string strDBName = "";
            // A blank ClassCode, or no extension row for the module, returns an empty string.
            if (string.IsNullOrWhiteSpace(ClassCode)) { return ""; }

            string strQry = "SELECT DBName FROM Main.DBYearExtensions WHERE ModuleName='"+ Utils.ReplaceChars(ClassCode) + "' ORDER BY YearExtensionNo DESC";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    // A null DBName yields "XXXXX" here. GetDBNameFromYearName and the date
                    // lookups yield "" instead.
                    strDBName = (dt.Rows[0]["DBName"] == DBNull.Value) ? "XXXXX" : dt.Rows[0]["DBName"].ToString();
                }
            }
            return strDBName;
        }

        /// <summary>
        /// Get The Corresponding DB Name from the Year Name
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="YearName"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static string GetDBNameFromYearName(DAL mDAL, string YearName, string ClassCode)
        {
            string strDBName = "";
            if (string.IsNullOrWhiteSpace(ClassCode)) { return ""; }

            // Only the first matching row is used, and a null DBName gives "".
            string strQry = "SELECT DBName FROM Main.DBYearExtensions WHERE ModuleName='" + Utils.ReplaceChars(ClassCode) + "' AND UserDefinedYearName='" + Utils.ReplaceChars(YearName) + "'";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    strDBName = (dt.Rows[0]["DBName"] == DBNull.Value) ? "" : dt.Rows[0]["DBName"].ToString();
                }
            }
            return strDBName;
        }

        /// <summary>
        /// Get The Corresponding DB Name from the Date Range
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="start_date_in_mysql"></param>
        /// <param name="end_date_in_mysql"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static string GetDBNameFromDateRange(DAL mDAL, string start_date_in_mysql, string end_date_in_mysql, string ClassCode)
        {
            string strDBName = "";
            if (string.IsNullOrWhiteSpace(ClassCode)) { return ""; }

            // The whole extension range must lie inside the given start and end dates. An
            // extension that only overlaps the range is not returned. If several fit, the first
            // row returned is used, with no ordering applied.
            string strQry = "SELECT DBName FROM Main.DBYearExtensions WHERE ModuleName='" + Utils.ReplaceChars(ClassCode) + "' AND StartDate>='" + Utils.ReplaceChars(start_date_in_mysql) + "'" +
                                                                     "AND EndDate<='" + Utils.ReplaceChars(end_date_in_mysql) + "'";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    strDBName = (dt.Rows[0]["DBName"] == DBNull.Value) ? "" : dt.Rows[0]["DBName"].ToString();
                }
            }
            return strDBName;
        }

        /// <summary>
        /// Get The Corresponding DB Name, based on the Range that the Date falls into 
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="date_in_mysql"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static string GetDBNameFromDate(DAL mDAL, string date_in_mysql, string ClassCode)
        {
            string strDBName = "";
            if (string.IsNullOrWhiteSpace(ClassCode)) { return ""; }

            // DATE() drops time parts on both sides, so any time on StartDate or EndDate still
            // matches. Both bounds are inclusive.
            string strQry = "SELECT DBName FROM Main.DBYearExtensions WHERE ModuleName='" + Utils.ReplaceChars(ClassCode) + "' AND (DATE('" + Utils.ReplaceChars(date_in_mysql) + "') BETWEEN DATE(StartDate) AND DATE(EndDate)) ";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    strDBName = (dt.Rows[0]["DBName"] == DBNull.Value) ? "" : dt.Rows[0]["DBName"].ToString();
                }
            }
            return strDBName;
        }


        /// <summary>
        /// Get The Latest Period Code
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="ClassCode"></param>
        /// <returns></returns>
        public static string GetLatestPeriodCode(DAL mDAL, string ClassCode)
        {
            string strDBName = "";
            // A blank ClassCode returns "" before any query runs.
            if (string.IsNullOrWhiteSpace(ClassCode)) { return ""; }

            //1. get the current DB from the DBYearExtensions

            string strQry = "SELECT DBName FROM Main.DBYearExtensions WHERE ModuleName='"+ Utils.ReplaceChars(ClassCode) + "' ORDER BY YearExtensionNo DESC";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    strDBName = (dt.Rows[0]["DBName"] == DBNull.Value) ? "XXXXX" : dt.Rows[0]["DBName"].ToString();
                }
            }
            //2. get the current PeriodCode from the Settings table
            string latestCode = "";
            strQry = "SELECT CurrentFinancialMonth FROM " + QuoteIdentifier(strDBName) + "." + QuoteIdentifier(ClassCode + "Settings");
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    // A null CurrentFinancialMonth, or an empty settings table, returns "".
                    latestCode = (dt.Rows[0]["CurrentFinancialMonth"] == DBNull.Value) ? "" : dt.Rows[0]["CurrentFinancialMonth"].ToString();
                }
            }
            return latestCode;
        }

        //*** Accepts MONTH ID
        //*** Converts it to Actual Calender Month NO
        public static string GetCaledarMonthCodeFromMonthID(DAL mDAL, string strMonthID, string strDBName)
        {
            //Function Calls

            //*** Gets the monthname.. e.g October
            string strMonthName = GetMonthNameFromID(mDAL, strMonthID, strDBName);
            //*** converts the above month name to equivalent MonthNo(Calender month)
            return GetActualCalenderMonthCodeFromMonthName(mDAL, strMonthName);//returns Actual Calender Month no. e.g 10(for October)
        }

        public static string GetFirstCalenderDateOfFinPeriodInUser(DAL mDAL, string strSaccoPeriodCode, string strDBName)
        {
            // Builds a dd/MM/yyyy string. A period whose month name is October and CalendarYear is
            // 2013 gives "01/10/2013".
            string dd = "01";
            //*** Month
            string MM = GetCaledarMonthCodeFromMonthID(mDAL, strSaccoPeriodCode, strDBName);
            // Throws LantaBexException if the period has no CalendarYear row. The month lookup
            // above throws the same way if the period has no month name.
            string yy = GetCalenderYearFromPeriodAndDB(mDAL, strSaccoPeriodCode, strDBName);
            return dd + "/" + MM + "/" + yy;
        }

        //***************************
        // BOSAFinancialMonths ids
        //*** Gets the monthName as in BOSAFinancialMonths
        public static string GetMonthNameFromID(DAL mDAL, string strMonthID, string strDBName)
        {
            //*** search & retrieve month name
            string strQry = "SELECT MonthName FROM " + QuoteIdentifier(strDBName) + ".BOSAFinancialMonths WHERE MonthID='" + Utils.ReplaceChars(strMonthID) + "'";
            // Only the first cell is taken, so MonthID is expected to pick out one month.
            string monthName = mDAL.GetTableCellValue(strQry);
            // An empty or whitespace month name is treated as failure, not returned.
            if (Utils.StringIsNullOrWhiteSpace(monthName)) { throw new LantaBexException("Failed to GetMonthNameFromID"); }

            //*** return month name
            return monthName;
        }

        //***********************
        //*** ////////////////// YEAR?////////////////
        //*** usage example: select year from BOSAFinancialMonths  where monthid = 47, in Y08.. gives 2013
        //*** Accepts MonthName from BOSAFinancialMonths
        //*** Converts it to YearNo from BOSAFinancialMonths
        //*** PARAM:ANY MONTHNAME
        public static string GetActualSaccoYearNoFromMonthName(DAL mDAL, string strDBName, string strMonthName)
        {
            //Get the YearNo From BosaFinancialMonths from Month name passed in
            string strQry = "SELECT CalendarYear  FROM " + QuoteIdentifier(strDBName) + ".BOSAFinancialMonths WHERE MonthName='" + Utils.ReplaceChars(strMonthName) + "'";
            string calendarYear = mDAL.GetTableCellValue(strQry);
            // Only null triggers the exception. An empty string is returned as it is, unlike
            // GetMonthNameFromID, which also rejects blanks.
            if (calendarYear == null) { throw new LantaBexException("Failed to GetActualSaccoYearNoFromMonthName"); }
            return calendarYear;
        }

        public static string GetCalenderYearFromPeriodAndDB(DAL mDAL, string strPeriodCode, string strDBName)
        {
            //Get the YearNo(CalendarYear) From BosaFinancialMonths from Month name passed in
            string strQry = "SELECT CalendarYear  FROM " + QuoteIdentifier(strDBName) + ".BOSAFinancialMonths WHERE MonthID='" + Utils.ReplaceChars(strPeriodCode) + "'";
            string calendarYear = mDAL.GetTableCellValue(strQry);
            // Only null is rejected here too; an empty CalendarYear is passed on to the caller.
            if (calendarYear == null) { throw new LantaBexException("Failed to GetCalenderYearFromPeriodAndDB"); }
            return calendarYear;
        }

        /// <summary>
        /// Converts selected month NAME into monthCODE(calendar)
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="strMonthName"></param>
        /// <returns></returns>
        public static string GetActualCalenderMonthCodeFromMonthName(DAL mDAL, string strMonthName)
        {
            //*** lowercase so that switch can work nicely.
            //*** Case sensitive.. we need to transform our kasoa to lower so as to find it!]
            strMonthName = strMonthName.ToLower();

            string monthCode;
            // Only English month names are recognised. A null name throws at ToLower before the
            // switch is reached.
            switch (strMonthName.ToLower())
            {
                case "january": monthCode = "01"; break;
                case "february": monthCode = "02"; break;
                case "march": monthCode = "03"; break;
                case "april": monthCode = "04"; break;
                case "may": monthCode = "05"; break;
                case "june": monthCode = "06"; break;
                case "july": monthCode = "07"; break;
                case "august": monthCode = "08"; break;
                case "september": monthCode = "09"; break;
                case "october": monthCode = "10"; break;
                case "november": monthCode = "11"; break;
                case "december": monthCode = "12"; break;
                // An unrecognised name gives "", which leaves the month part of
                // GetFirstCalenderDateOfFinPeriodInUser empty.
                default: monthCode = ""; break;
            }
            return monthCode;
        }

        #endregion

        #region GetFirstAndLastDateOfWeek

        /// <summary>
        /// Get The First and Last Date of the week for a given date 
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="bolReturnDatesInMySQLFormat"></param>
        /// <param name="strDateInMySQL"></param>
        /// <param name="WeekStartDate"></param>
        /// <param name="WeekEndDate"></param>
        public static void GetFirstAndLastDateOfWeek(DAL mDAL,bool bolReturnDatesInMySQLFormat, string strDateInMySQL,out string WeekStartDate,out string WeekEndDate)
        { 
            string strQry = "";
            // Both outputs start empty so every path assigns them, and they stay empty if the
            // query returns no row.
            WeekStartDate = ""; WeekEndDate = "";
            string dateValue = Utils.ReplaceChars(strDateInMySQL);

            // WEEKDAY returns 0 for Monday, so subtracting it lands on Monday, and adding 6 days
            // gives Sunday. A Wednesday has WEEKDAY 2, so the week starts 2 days earlier.
            strQry = "select  date_add('"+ dateValue + "', interval  -WEEKDAY('"+ dateValue + "') day) FirstDayOfWeek, date_add(date_add('" + dateValue + "', interval  -WEEKDAY('" + dateValue + "') day), interval 6 day) LastDayOfWeek,    week(curdate()) CurrentWeekNumber";

            if (bolReturnDatesInMySQLFormat)
            {
                // CAST AS CHAR returns the server's yyyy-MM-dd text unchanged.
                strQry = "SELECT DAYNAME(FirstDayOfWeek) as FirstDayName,CAST(FirstDayOfWeek AS CHAR) AS FirstDayOfWeek,DAYNAME(LastDayOfWeek) as LastDayName,CAST(LastDayOfWeek AS CHAR) AS LastDayOfWeek FROM (" + strQry + ") F";
            }
            else
            {
                // DATETIME values are turned into text by the value's ToString, not by the server.
                strQry = "SELECT DAYNAME(FirstDayOfWeek) as FirstDayName,CAST(FirstDayOfWeek AS DATETIME) AS FirstDayOfWeek,DAYNAME(LastDayOfWeek) as LastDayName,CAST(LastDayOfWeek AS DATETIME) AS LastDayOfWeek FROM (" + strQry + ") F";
            }

            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry))
            {
                if (dt.Rows.Count > 0)
                {
                    // A null column gives "" for that output only; the other output is still read.
                    WeekStartDate =  (dt.Rows[0]["FirstDayOfWeek"] == DBNull.Value) ? "" : dt.Rows[0]["FirstDayOfWeek"].ToString();
                    WeekEndDate =  (dt.Rows[0]["LastDayOfWeek"] == DBNull.Value) ? "" : dt.Rows[0]["LastDayOfWeek"].ToString();
                }
            }
        }

        #endregion
    }
}
