/*
 * Maps rows of the BOSAFinancialMonths table, in the database the caller names, to objects with
 * five string fields, and writes them back. Reads go through DAL.GetRecordsAsDataTable and writes
 * go through DAL.ExecuteQuery. The SQL text is built by concatenation, with each value passed
 * through Utils.ReplaceChars before it is quoted. Database NULLs become empty strings on read. The
 * properties at the end expose the same fields the SQL methods read and write, so callers set
 * properties and then call SaveAsNew or SaveAsEdit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class BOSAFinancialMonths
    {
        private string _MonthID;
        private string _MonthName;
        private string _Status;
        private string _CalendarYear;
        private string _DB_Extension;

        public BOSAFinancialMonths() { }

        /// <summary>
        /// Loads one month into this instance. The MonthID IS NOT NULL clause lets the optional AND
        /// filter be appended without checking whether a WHERE already exists. With a blank MonthID
        /// every row is read, and each loop pass overwrites the fields, so the object ends with the
        /// last row returned. With no rows, the fields stay null.
        /// </summary>
        public BOSAFinancialMonths(string DBName, string MonthID, DAL mDAL)
        {
            string StrComm = "SELECT MonthID,MonthName,Status,CalendarYear,DB_Extension FROM " + DBName + ".BOSAFinancialMonths WHERE MonthID IS NOT NULL ";
            if (!LantaBex.Common.Utilities.Utils.StringIsNullOrWhiteSpace(MonthID))
            {
                StrComm = StrComm + " AND MonthID='" + Utils.ReplaceChars(MonthID) + "'";
            }

            using (DataTable dt = mDAL.GetRecordsAsDataTable(StrComm))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // DBNull is swapped for an empty string before Convert.ToString, so every
                    // field loaded from a row is non-null even when its column is NULL.
                    this._MonthID = Convert.ToString(dr["MonthID"] == DBNull.Value ? "" : dr["MonthID"]);
                    this._MonthName = Convert.ToString(dr["MonthName"] == DBNull.Value ? "" : dr["MonthName"]);
                    this._Status = Convert.ToString(dr["Status"] == DBNull.Value ? "" : dr["Status"]);
                    this._CalendarYear = Convert.ToString(dr["CalendarYear"] == DBNull.Value ? "" : dr["CalendarYear"]);
                    this.DB_Extension = Convert.ToString(dr["DB_Extension"] == DBNull.Value ? "" : dr["DB_Extension"]);
                }
            }
        }

        /// <summary>
        /// Inserts the current field values as a new row. Every value, MonthID included, is written
        /// as a quoted string literal. The result is whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string StrComm = "INSERT INTO " + DBName + ".BOSAFinancialMonths(MonthID,MonthName,Status,CalendarYear,DB_Extension)" +
                             "VALUES(";
            StrComm = StrComm + "'" + Utils.ReplaceChars(this._MonthID) + "',";
            StrComm = StrComm + "'" + Utils.ReplaceChars(this._MonthName) + "',";
            StrComm = StrComm + "'" + Utils.ReplaceChars(this._Status) + "',";
            StrComm = StrComm + "'" + Utils.ReplaceChars(this._CalendarYear) + "',";
            StrComm = StrComm + "'" + Utils.ReplaceChars(this._DB_Extension) + "')";
            return mDAL.ExecuteQuery(StrComm);
        }

        /// <summary>
        /// Updates the row whose MonthID equals RefMonthID rather than the current MonthID, so the
        /// key itself can change: set MonthID to the new value and pass the old one as RefMonthID.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string RefMonthID)
        {
            string StrComm = " UPDATE " + DBName + ".BOSAFinancialMonths " +
                " SET ";
            StrComm = StrComm + "MonthID='" + Utils.ReplaceChars(this._MonthID) + "',";
            StrComm = StrComm + "MonthName='" + Utils.ReplaceChars(this._MonthName) + "',";
            StrComm = StrComm + "Status='" + Utils.ReplaceChars(this._Status) + "',";
            StrComm = StrComm + "CalendarYear='" + Utils.ReplaceChars(this._CalendarYear) + "',";
            StrComm = StrComm + "DB_Extension='" + Utils.ReplaceChars(this._DB_Extension) + "'";
            StrComm = StrComm + " WHERE MonthID ='" + Utils.ReplaceChars(RefMonthID) + "'";
            return mDAL.ExecuteQuery(StrComm);
        }

        /// <summary>
        /// Uses no instance state and builds a fresh list. CAST(MonthID AS UNSIGNED) sorts
        /// numerically, so IDs 1, 2 and 10 come back in that order instead of the text order 1, 10,
        /// 2.
        /// </summary>
        public List<BOSAFinancialMonths> GetAllBOSAFinancialMonths(DAL mDAL, string DBName)
        {
            string StrComm = "SELECT MonthID,MonthName,Status,CalendarYear,DB_Extension FROM " + DBName + ".BOSAFinancialMonths ORDER BY CAST(MonthID AS UNSIGNED) ASC ";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(StrComm))
            {
                List<BOSAFinancialMonths> BOSAFinancialMonths = new List<BOSAFinancialMonths>();
                foreach (DataRow dr in dt.Rows)
                {
                    BOSAFinancialMonths rBOSAFinancialMonths = new BOSAFinancialMonths();
                    rBOSAFinancialMonths._MonthID = Convert.ToString(dr["MonthID"] == DBNull.Value ? "" : dr["MonthID"]);
                    rBOSAFinancialMonths._MonthName = Convert.ToString(dr["MonthName"] == DBNull.Value ? "" : dr["MonthName"]);
                    rBOSAFinancialMonths._Status = Convert.ToString(dr["Status"] == DBNull.Value ? "" : dr["Status"]);
                    rBOSAFinancialMonths._CalendarYear = Convert.ToString(dr["CalendarYear"] == DBNull.Value ? "" : dr["CalendarYear"]);
                    rBOSAFinancialMonths.DB_Extension = Convert.ToString(dr["DB_Extension"] == DBNull.Value ? "" : dr["DB_Extension"]);
                    BOSAFinancialMonths.Add(rBOSAFinancialMonths);
                }
                return BOSAFinancialMonths;
            }
        }

        public string MonthID
        {
            get { return _MonthID; }
            set { _MonthID = value; }
        }

        public string MonthName
        {
            get { return _MonthName; }
            set { _MonthName = value; }
        }

        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public string CalendarYear
        {
            get { return _CalendarYear; }
            set { _CalendarYear = value; }
        }

        public string DB_Extension
        {
            get { return _DB_Extension; }
            set { _DB_Extension = value; }
        }
    }
}
