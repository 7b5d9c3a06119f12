/*
 * Maps rows of Main.DBYearExtensions, one per financial year of a module, to FinancialYear objects
 * and writes them back with SQL built from strings. GetFinancialYears filters by module and,
 * optionally, by database, year name and extension number; it fills every field, including two
 * extra raw-date strings. SaveAsNew inserts the current fields, and SaveAsEdit overwrites the row
 * found by a reference extension number. Every value is held as a string, and each value written
 * or filtered passes through Utils.ReplaceChars before it is wrapped in single quotes. All
 * database work goes through the DAL passed into each call, so an instance holds no connection.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
   public class FinancialYear
   {
        private string _YearExtensionNo;
        private string _YearExtension;
        private string _DBName;
        private string _UserDefinedYearName;
        private string _TimeCreated;
        private string _YearStatus;
        private string _ModuleName;
        /// <summary>
        /// After a read this holds StartDate as day/month/four-digit-year text produced by
        /// DATE_FORMAT in the query; EndDate is filled the same way.
        /// </summary>
        private string _StartDate;
        private string _EndDate;
        private string _AllowBankRecon;
        /// <summary>
        /// Only GetFinancialYears fills this, from the plain CAST text of the stored StartDate.
        /// SaveAsNew and SaveAsEdit never write it, so setting it does not change the database.
        /// </summary>
        private string _StartDateInMySQL;
        /// <summary>
        /// Filled and ignored the same way as StartDateInMySQL, from EndDate.
        /// </summary>
        private string _EndDateInMySQL;
        public FinancialYear()
        {

        }
        /// <summary>
        /// Inserts the ten stored columns in the order of the column list. Every value is always
        /// wrapped in quotes, so no field is ever written as SQL NULL. The result is whatever
        /// mDAL.ExecuteQuery returns for the statement.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string strQuery;

            // The value lines below must follow this column order, so adding a column means adding
            // a matching value line in the same position.
            strQuery = "INSERT INTO Main.DBYearExtensions(YearExtensionNo,YearExtension,DBName,UserDefinedYearName,TimeCreated,YearStatus,ModuleName,StartDate,EndDate,AllowBankRecon)VALUES(";
             
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._YearExtensionNo) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._YearExtension) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._DBName) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._UserDefinedYearName) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._TimeCreated) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._YearStatus) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._ModuleName) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._StartDate) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._EndDate) + "',";         
            strQuery = strQuery + "'" + Utils.ReplaceChars(this._AllowBankRecon) + "')";         

               return mDAL.ExecuteQuery(strQuery,"SaveAsNew");
        }
        /// <summary>
        /// Rewrites every stored column, including YearExtensionNo itself, on the row whose
        /// YearExtensionNo equals RefYearExtensionNo. Passing the old number here while the field
        /// holds a new one renumbers the year. The two raw-date fields are not written.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string RefYearExtensionNo)
        {
            string strSQL = " UPDATE Main.DBYearExtensions  SET ";
          
            strSQL = strSQL + "YearExtensionNo='" + Utils.ReplaceChars(this._YearExtensionNo) + "',";
            strSQL = strSQL + "YearExtension='" + Utils.ReplaceChars(this._YearExtension) + "',";
            strSQL = strSQL + "DBName='" + Utils.ReplaceChars(this._DBName) + "',";
            strSQL = strSQL + "UserDefinedYearName='" + Utils.ReplaceChars(this._UserDefinedYearName) + "',";
            strSQL = strSQL + "TimeCreated='" + Utils.ReplaceChars(this._TimeCreated) + "',";
            strSQL = strSQL + "YearStatus='" + Utils.ReplaceChars(this._YearStatus) + "',";
            strSQL = strSQL + "ModuleName='" + Utils.ReplaceChars(this._ModuleName) + "',";
            strSQL = strSQL + "StartDate='" + Utils.ReplaceChars(this._StartDate) + "',";
            strSQL = strSQL + "EndDate='" + Utils.ReplaceChars(this._EndDate) + "',";
            // The last SET item has no trailing comma, so the WHERE clause can follow directly.
            strSQL = strSQL + "AllowBankRecon='" + Utils.ReplaceChars(this._AllowBankRecon) + "'";

            strSQL = strSQL + " WHERE YearExtensionNo ="
            + "'" + Utils.ReplaceChars(RefYearExtensionNo) + "'";

            return mDAL.ExecuteQuery(strSQL,"SaveAsEdit");
        }
        /// <summary>
        /// Builds a SELECT with optional AND filters and maps each returned row to a new
        /// FinancialYear. An empty result gives an empty list, not null. A blank dBName, yearName
        /// or yearExtensionNo leaves that filter off. For example, passing only a module code and a
        /// dBName returns every year of that module in that database.
        /// </summary>
        public List<FinancialYear> GetFinancialYears(DAL mDAL, string classCode,string dBName = "", string yearName = "", string yearExtensionNo="")
        {
            // A blank classCode falls back to Utils.MODULE_BOSA, so the ModuleName filter below is
            // always applied. Years of all modules therefore cannot be fetched in one call.
            if (Utils.StringIsNullOrWhiteSpace(classCode)==true)
            {
                classCode = Utils.MODULE_BOSA;
            }
            string strSQL;
           // Each date column is read twice: as day/month/four-digit-year text for display, and as
           // the plain CAST text of the stored value. The base condition DBName IS NOT NULL lets
           // every filter below be appended with AND.
           strSQL = "SELECT YearExtensionNo,YearExtension,DBName,UserDefinedYearName,TimeCreated,YearStatus,ModuleName,CAST(DATE_FORMAT(StartDate,'%d/%m/%Y') AS CHAR) AS StartDate,CAST(DATE_FORMAT(EndDate,'%d/%m/%Y') AS CHAR) AS EndDate,CAST(StartDate AS CHAR) AS StartDateInMySQL,CAST(EndDate AS CHAR) AS EndDateInMySQL,AllowBankRecon FROM Main.DBYearExtensions WHERE DBName IS NOT NULL ";
           if (Utils.StringIsNullOrWhiteSpace(dBName) == false)
           {
               strSQL = strSQL + " AND DBName='" + Utils.ReplaceChars(dBName) + "'";
           }

           if (Utils.StringIsNullOrWhiteSpace(yearName) == false)
           {
               strSQL = strSQL + " AND UserDefinedYearName='" + Utils.ReplaceChars(yearName) + "'";
           }
           if (Utils.StringIsNullOrWhiteSpace(yearExtensionNo) == false)
           {
               strSQL = strSQL + " AND YearExtensionNo='" + Utils.ReplaceChars(yearExtensionNo) + "'";
           }
           if (Utils.StringIsNullOrWhiteSpace(classCode) == false)
           {
               strSQL = strSQL + " AND ModuleName='" + Utils.ReplaceChars(classCode) + "'";
           }
           // Rows come back with the highest YearExtensionNo first, and the returned list keeps
           // that order.
           strSQL = strSQL + " ORDER BY YearExtensionNo DESC ";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(strSQL,"GetFinancialYears"))
            {
                List<FinancialYear> rtnList = new List<FinancialYear>();
                foreach (DataRow dr in dt.Rows)
                {
                     FinancialYear rtn = new FinancialYear();
                    // Each column turns DBNull into an empty string, so no field of a returned
                    // object is null.
                    rtn._YearExtensionNo = Convert.ToString(dr["YearExtensionNo"] == DBNull.Value ? "" : dr["YearExtensionNo"]);
                    rtn._YearExtension = Convert.ToString(dr["YearExtension"] == DBNull.Value ? "" : dr["YearExtension"]);

                    rtn._DBName = Convert.ToString(dr["DBName"] == DBNull.Value ? "" : dr["DBName"]);
                    rtn._UserDefinedYearName = Convert.ToString(dr["UserDefinedYearName"] == DBNull.Value ? "" : dr["UserDefinedYearName"]);
                    rtn._TimeCreated = Convert.ToString(dr["TimeCreated"] == DBNull.Value ? "" : dr["TimeCreated"]);
                    rtn._YearStatus = Convert.ToString(dr["YearStatus"] == DBNull.Value ? "" : dr["YearStatus"]);
                    rtn._ModuleName = Convert.ToString(dr["ModuleName"] == DBNull.Value ? "" : dr["ModuleName"]);
                    rtn._StartDate = Convert.ToString(dr["StartDate"] == DBNull.Value ? "" : dr["StartDate"]);
                    rtn._EndDate = Convert.ToString(dr["EndDate"] == DBNull.Value ? "" : dr["EndDate"]);
                    rtn._StartDateInMySQL = Convert.ToString(dr["StartDateInMySQL"] == DBNull.Value ? "" : dr["StartDateInMySQL"]);
                    rtn._EndDateInMySQL = Convert.ToString(dr["EndDateInMySQL"] == DBNull.Value ? "" : dr["EndDateInMySQL"]);
                    rtn._AllowBankRecon = Convert.ToString(dr["AllowBankRecon"] == DBNull.Value ? "" : dr["AllowBankRecon"]);
                    rtnList.Add(rtn);
                }
                return rtnList;
            }
        }
        public string YearExtensionNo
        {
            get
            {
                return _YearExtensionNo;
            }
            set
            {
                this._YearExtensionNo = value;
            }
        }
        public string YearExtension
        {
            get
            {
                return _YearExtension;
            }
            set
            {
                this._YearExtension = value;
            }
        }
        public string DBName
        {
            get
            {
                return _DBName;
            }
            set
            {
                this._DBName = value;
            }
        }
        public string UserDefinedYearName
        {
            get
            {
                return _UserDefinedYearName;
            }
            set
            {
                this._UserDefinedYearName = value;
            }
        }
        public string TimeCreated
        {
            get
            {
                return _TimeCreated;
            }
            set
            {
                this._TimeCreated = value;
            }
        }
        public string YearStatus
        {
            get
            {
                return _YearStatus;
            }
            set
            {
                this._YearStatus = value;
            }
        }
        public string ModuleName
        {
            get
            {
                return _ModuleName;
            }
            set
            {
                this._ModuleName = value;
            }
        }
        public string StartDate
        {
            get
            {
                return _StartDate;
            }
            set
            {
                this._StartDate = value;
            }
        }
        public string EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                this._EndDate = value;
            }
        }
        public string StartDateInMySQL
        {
            get
            {
                return _StartDateInMySQL;
            }
            set
            {
                this._StartDateInMySQL = value;
            }
        }
        public string EndDateInMySQL
        {
            get
            {
                return _EndDateInMySQL;
            }
            set
            {
                this._EndDateInMySQL = value;
            }
        }
        public string AllowBankRecon
        {
            get
            {
                return _AllowBankRecon;
            }
            set
            {
                this._AllowBankRecon = value;
            }
        }
    }
}
