/*
 * Maps rows of a Coinage table, in a schema whose name the caller passes in, to Coinage objects
 * and writes them back with SQL text built by string concatenation. GetRecords starts from a base
 * SELECT and appends one AND clause for each non-blank filter, then turns each DataRow into a new
 * object, replacing database NULLs with empty strings or zero. SaveAsNew inserts the object's
 * current property values as a new row. SaveAsEdit overwrites the single row picked by teller,
 * date and document number. Every text value goes through Utils.ReplaceChars before it is put
 * between quotes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class Coinage
    {
        public Coinage()
        { }

        public string TransDescription
        {
            get;
            set;
        }
        public string CoinDate
        {
            get;
            set;
        }
        public string TellerName
        {
            get;
            set;
        }
        public string DocNo
        {
            get;
            set;
        }
        public decimal Denomination
        {
            get;
            set;
        }
        public int DenominationCount
        {
            get;
            set;
        }
        public decimal BadCoinage
        {
            get;
            set;
        }
        /// <summary>
        /// Returns an empty list, not null, when no row matches; a blank or whitespace filter
        /// argument adds no condition, so passing all blanks returns every row with a TellerName.
        /// </summary>
        public List<Coinage> GetRecords(DAL mDAL, string DBName, string coinDateInUser, string tellerName, string docNo,string transDescription)
        {
            // The fixed "TellerName IS NOT NULL" gives the WHERE clause a first condition, so each
            // optional filter can start with AND; rows with a NULL TellerName are never returned.
            // CoinDate comes back as day/month/year text, e.g. "05/03/2021".
            string SQLString = "SELECT TransDescription,CAST(DATE_FORMAT(CoinDate,'%d/%m/%Y') AS CHAR) AS CoinDate,TellerName,DocNo,Denomination,DenominationCount,BadCoinage FROM " + DBName + ".Coinage WHERE TellerName IS NOT NULL ";
            if (!string.IsNullOrWhiteSpace(tellerName))
            {
                SQLString = SQLString + " AND TellerName='" + Utils.ReplaceChars(tellerName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(docNo))
            {
                SQLString = SQLString + " AND DocNo='" + Utils.ReplaceChars(docNo) + "'";
            }
            // The date filter runs only when both blank checks pass, and the user-entered date
            // goes through ConvertUserDateToMySQL before it is compared with CoinDate.
            if (!string.IsNullOrWhiteSpace(coinDateInUser) && !Utils.StringIsNullOrWhiteSpace(coinDateInUser))
            {
                SQLString = SQLString + " AND CoinDate='" + Utils.ConvertUserDateToMySQL(Utils.ReplaceChars(coinDateInUser)) + "'";
            }
            if (!string.IsNullOrWhiteSpace(transDescription))
            {
                SQLString = SQLString + " AND TransDescription='" + Utils.ReplaceChars(transDescription) + "'";
            }
            // The using block disposes the DataTable once the loop has copied every value into
            // plain objects, so the returned list does not depend on the table.
            using (DataTable records = mDAL.GetRecordsAsDataTable(SQLString))
            {
                List<Coinage> lst = new List<Coinage>();
                foreach (DataRow dr in records.Rows)
                {
                    Coinage obj = new Coinage();
                    // A NULL column becomes "" for text and 0 for numbers, so callers cannot tell
                    // a stored NULL apart from an empty or zero value.
                    obj.TransDescription = Convert.ToString(dr["TransDescription"] == DBNull.Value ? "" : dr["TransDescription"]);
                    obj.CoinDate = Convert.ToString(dr["CoinDate"] == DBNull.Value ? "" : dr["CoinDate"]);
                    obj.TellerName = Convert.ToString(dr["TellerName"] == DBNull.Value ? "" : dr["TellerName"]);
                    obj.DocNo = Convert.ToString(dr["DocNo"] == DBNull.Value ? "" : dr["DocNo"]);
                    obj.Denomination = Convert.ToDecimal(dr["Denomination"] == DBNull.Value ? 0 : dr["Denomination"]);
                    obj.DenominationCount = Convert.ToInt32(dr["DenominationCount"] == DBNull.Value ? 0 : dr["DenominationCount"]);
                    // BadCoinage falls back to the string "0", which Convert.ToDecimal parses to
                    // 0, the same result as the numeric fallbacks above.
                    obj.BadCoinage = Convert.ToDecimal(dr["BadCoinage"] == DBNull.Value ? "0" : dr["BadCoinage"]);
                    lst.Add(obj);
                }

                return lst;
            }
        }
        /// <summary>
        /// The VALUES list follows the column list one for one, so adding a column means adding a
        /// matching line in the same place.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string SQLString = "INSERT INTO " + DBName + ".Coinage(TransDescription,CoinDate,TellerName,DocNo,Denomination,DenominationCount,BadCoinage)VALUES(";
            SQLString = SQLString + (string.IsNullOrWhiteSpace(TransDescription) ? "NULL," : "'" + Utils.ReplaceChars(TransDescription) + "',");
            // CoinDate is written exactly as held, with no date conversion, unlike SaveAsEdit.
            SQLString = SQLString + (string.IsNullOrWhiteSpace(CoinDate) ? "NULL," : "'" + Utils.ReplaceChars(CoinDate) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(TellerName) ? "NULL," : "'" + Utils.ReplaceChars(TellerName) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
            // The three numbers are always written as quoted text and never as NULL;
            // decimal.ToString uses the current culture, so the decimal separator depends on the
            // machine's settings.
            SQLString = SQLString + "'" + Utils.ReplaceChars(Denomination.ToString()) + "',";
            SQLString = SQLString + "'" + Utils.ReplaceChars(DenominationCount.ToString()) + "',";
            SQLString = SQLString + "'" + Utils.ReplaceChars(BadCoinage.ToString()) + "')";
            return mDAL.ExecuteQuery(SQLString);
        }
        /// <summary>
        /// Overwrites every column of the matching row with this object's values; the WHERE keys
        /// come from the arguments, not from the properties, so teller, date and document number
        /// can themselves be changed.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string tellerName, string coinDateInMySQL, string docNo)
        {
            string SQLString = " UPDATE " + DBName + ".Coinage SET ";
            SQLString = SQLString + "TransDescription=" + (string.IsNullOrWhiteSpace(TransDescription) ? "NULL," : "'" + Utils.ReplaceChars(TransDescription) + "',");
            // CoinDate passes through ConvertUserDateToMySQLIfUserDate before quoting, while the
            // coinDateInMySQL key in the WHERE clause is used as given.
            SQLString = SQLString + "CoinDate=" + (string.IsNullOrWhiteSpace(CoinDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(CoinDate)) + "',");
            SQLString = SQLString + "TellerName=" + (string.IsNullOrWhiteSpace(TellerName) ? "NULL," : "'" + Utils.ReplaceChars(TellerName) + "',");
            SQLString = SQLString + "DocNo=" + (string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
            SQLString = SQLString + "Denomination='" + Utils.ReplaceChars(Denomination.ToString()) + "',";
            SQLString = SQLString + "DenominationCount='" + Utils.ReplaceChars(DenominationCount.ToString()) + "',";
            SQLString = SQLString + "BadCoinage='" + Utils.ReplaceChars(BadCoinage.ToString()) + "' ";
            SQLString = SQLString + " WHERE TellerName ='" + Utils.ReplaceChars(tellerName) + "' AND CoinDate='" + Utils.ReplaceChars(coinDateInMySQL) + "' AND DocNo='" + Utils.ReplaceChars(docNo) + "' ";
            return mDAL.ExecuteQuery(SQLString);
        }
    }
}
