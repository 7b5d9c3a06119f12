/*
 * Reads the current date from the database server through the DAL and keeps its day, month name,
 * month number and year as strings. It returns these in a day/month/year form and a year-month-day
 * form. All the work happens once in the CurrDate constructor, and the properties only read the
 * stored fields, so a kept instance does not advance. xDate is a separate settable holder with no
 * logic.
 */
using System;
using LantaBex.Common.Data;
using System.Data;

namespace LantaBex.Common.Core
{
    public class CurrDate
    {
        private string _DayNo;
        private string _FullDate;
        private string _MonthName;
        private string _MonthNo;
        private string _YearNo;

        public CurrDate(DAL mDAL)
        {
            // Every column comes from the single CurrDate value of derived table W, and the CHAR
            // casts return the full date and the month name as text.
            string msqlx = "SELECT CAST(DATE(CurrDate)  AS CHAR)AS FullDate,DAY(CurrDate) AS DayNo,CAST(MONTHNAME(CurrDate) AS CHAR) AS mName,MONTH(CurrDate) AS mNo,YEAR(CurrDate) AS mYearNo " +
                "FROM (SELECT CURRENT_DATE() AS CurrDate) W ";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(msqlx))
            {
                // The query yields one row. If none came back, the fields would stay null and
                // DateInUser would return just two slashes.
                foreach (DataRow dr in dt.Rows)
                {
                    _DayNo = Convert.ToString((dr["DayNo"] == DBNull.Value ? "" : dr["DayNo"]));
                    _FullDate = Convert.ToString((dr["FullDate"] == DBNull.Value ? "" : dr["FullDate"]));
                    _MonthName = Convert.ToString((dr["mName"] == DBNull.Value ? "" : dr["mName"]));
                    _MonthNo = Convert.ToString((dr["mNo"] == DBNull.Value ? "" : dr["mNo"]));
                    _YearNo = Convert.ToString((dr["mYearNo"] == DBNull.Value ? "" : dr["mYearNo"]));

                    // Only the month is zero-padded. For example, day 5 in month 3 gives DayNo 5
                    // and MonthNo 03, so DateInMySQL ends in -03-5 with an unpadded day.
                    if (_MonthNo.Length == 1)
                    {
                        _MonthNo = "0" + _MonthNo;
                    }
                }
            }
        }

        public string DayNo
        {
            get
            {
                return _DayNo;
            }
        }
        public string FullDate
        {
            get
            {
                return _FullDate;
            }
        }
        public string MonthName
        {
            get
            {
                return _MonthName;
            }
        }
        public string MonthNo
        {
            get
            {
                return _MonthNo;
            }
        }
        public string YearNo
        {
            get
            {
                return _YearNo;
            }
        }
        public string DateInUser
        {
            get
            {
                return _DayNo + "/" + _MonthNo + "/" + _YearNo;
            }
        }

        public string DateInMySQL
        {
            get
            {
                return _YearNo + "-" + _MonthNo + "-" + _DayNo;
            }
        }
    }


    public class xDate
    {
        public string DayNo { get; set; }
        public string MonthNo { get; set; }
        public string MonthName { get; set; }
        public string YearNo { get; set; }
        public string FullDateInMySQL { get; set; }
        public string FullDateInUser { get; set; }
    }
}
