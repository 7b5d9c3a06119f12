/*
 * Builds one flat, ordered list of the financial months across all year databases of a module,
 * then filters it to the periods from a reference month onward. GetAll reads the module's years
 * from Main.DBYearExtensions in YearExtensionNo order. For each year it then reads that year
 * database's month table and numbers every month with a counter that runs across all years.
 * GetRemainingPeriods finds the reference month in that list by DBName and MonthID, then keeps the
 * months whose running number is higher. The overload without a list calls GetAll first.
 * Properties have private setters, so only GetAll fills them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class FinancialYearsAndMonths
    {
        public string DBName { get; private set; }
        public string YearName { get; private set; }
        public string MonthID { get; private set; }
        public string MonthName { get; private set; }
        public string MonthStatus { get; private set; }
        public string MonthYearNo { get; private set; }//for sorting purposes and other 
        public int CummulativePeriodNo { get; private set; }//for sorting purposes and other 

        public FinancialYearsAndMonths()
        {
        }

        /// <summary>
        /// ClassCode serves two purposes: it filters ModuleName and it prefixes the month table
        /// name. For example, ClassCode "X" reads "&lt;DBName&gt;.XFinancialMonths".
        /// </summary>
        public List<FinancialYearsAndMonths> GetAll(DAL mDAL, string ClassCode)
        {
            // This counter is not reset per year. If the first year has 12 months, they get 1 to
            // 12, and the next year's first month gets 13.
            int PeriodNoCount = 0;
            List<FinancialYearsAndMonths> DataItems = new List<FinancialYearsAndMonths>();

             string SQL = "SELECT YearExtensionNo,YearExtension,DBName,UserDefinedYearName,TimeCreated,YearStatus,ModuleName,StartDate"+
                        " ,EndDate,AllowBankRecon FROM Main.DBYearExtensions WHERE ModuleName='" + ClassCode +"' ORDER BY YearExtensionNo ASC";
            DataTable dtYEARS = mDAL.GetRecordsAsDataTable(SQL, "GetAll");
            //loop through each financial year 
            foreach (DataRow rowYear in dtYEARS.Rows)
            {
                string dbname = Convert.ToString(rowYear["DBName"]==DBNull.Value?"":rowYear["DBName"]);
                string YearName = Convert.ToString(rowYear["UserDefinedYearName"]==DBNull.Value?"":rowYear["UserDefinedYearName"]);
                // Casting MonthID to UNSIGNED sorts it numerically, so "10" comes after "9" rather
                // than after "1" as it would in a text sort.
                string SQL2 = "SELECT MonthID,MonthName,Status,CalendarYear FROM "+dbname +"."+ClassCode+"FinancialMonths ORDER BY CAST(MonthID AS UNSIGNED) ASC";
                DataTable dtt2 = mDAL.GetRecordsAsDataTable(SQL2, "GetAll");

                foreach (DataRow rowMonth in dtt2.Rows)
                {
                    //increment row count
                    PeriodNoCount++;

                    FinancialYearsAndMonths objMonth = new FinancialYearsAndMonths();
                    objMonth.DBName = dbname;
                    objMonth.YearName = YearName;
                    objMonth.MonthID = Convert.ToString(rowMonth["MonthID"] == DBNull.Value ? "" : rowMonth["MonthID"]);
                    objMonth.MonthName = Convert.ToString(rowMonth["MonthName"] == DBNull.Value?"":rowMonth["MonthName"]);
                    objMonth.MonthStatus = Convert.ToString(rowMonth["Status"] == DBNull.Value?"":rowMonth["Status"]);
                    objMonth.MonthYearNo = Convert.ToString(rowMonth["CalendarYear"] == DBNull.Value?"":rowMonth["CalendarYear"]);
                    objMonth.CummulativePeriodNo = PeriodNoCount;
                    DataItems.Add(objMonth);
                }
            }

            return DataItems;
        }

        /// <summary>
        /// The reference month must match exactly one entry, compared case-insensitively on both
        /// DBName and MonthID. For example, if it has running number 14, IncludeCurrent false
        /// returns 15 onward and true returns 14 onward.
        /// </summary>
        public List<FinancialYearsAndMonths> GetRemainingPeriods(DAL mDAL, string ClassCode, string RefDBName, string RefMonthCode, bool IncludeCurrent, List<FinancialYearsAndMonths> CurrAllFinPeriods,bool DO_NOT_RETURN_NOT_OPENED_PERIODS=true)
        {
            //we will fetch using the passed period and return those higher than that value
             
            List<FinancialYearsAndMonths> FinancialPeriods = CurrAllFinPeriods;

            //get the row with this month
            List<FinancialYearsAndMonths> rows = FinancialPeriods.FindAll(objFinPeriod => Utils.EqualsIgnoreCase(objFinPeriod.DBName, RefDBName) && Utils.EqualsIgnoreCase(objFinPeriod.MonthID, RefMonthCode));
            // An unknown period with zero matches and a duplicated one with several matches both
            // end here.
            if (rows.Count != 1) throw new Exception("Invalid DBName or Period while fetching future period");

            //first get the current row 
            int currRow = rows.SingleOrDefault().CummulativePeriodNo;

            //then return to future rows
            List<FinancialYearsAndMonths> FuturePeriods=null;

            if (IncludeCurrent)
            {
                FuturePeriods = CurrAllFinPeriods.FindAll(objFinPeriod => objFinPeriod.CummulativePeriodNo >= currRow);
            }
            else
            {
                FuturePeriods = CurrAllFinPeriods.FindAll(objFinPeriod => objFinPeriod.CummulativePeriodNo > currRow);
            }

            //omit those with NOT OPENED
            if (DO_NOT_RETURN_NOT_OPENED_PERIODS)
            {
                // This comparison is exact and case-sensitive, unlike the case-insensitive lookup
                // above. A status stored as "Not Opened" would therefore be kept.
                FuturePeriods = FuturePeriods.FindAll(objFinPeriod => objFinPeriod.MonthStatus != "NOT OPENED");
            }

            return FuturePeriods;
        }

        /// <summary>
        /// Each call runs GetAll again: one query for the years plus one per year. Callers doing
        /// repeated lookups can pass a cached list to the other overload.
        /// </summary>
        public List<FinancialYearsAndMonths> GetRemainingPeriods(DAL mDAL, string ClassCode,string RefDBName, string RefMonthCode, bool IncludeCurrent, bool DO_NOT_RETURN_NOT_OPENED_PERIODS=true)
        {
            //we will fetch using the passed period and return those higher than that value
            return GetRemainingPeriods(mDAL,ClassCode, RefDBName, RefMonthCode, IncludeCurrent, GetAll(mDAL,ClassCode),DO_NOT_RETURN_NOT_OPENED_PERIODS);
        }
    }
}
