/*
 * Maps rows of a DeferredLoans table to and from objects that hold all three columns as strings.
 * GetRecords builds a SELECT, runs it through the DAL it is given and copies each result row into
 * a new instance. SaveAsNew and SaveAsEdit work the other way: they take the current instance's
 * properties and build an INSERT or UPDATE that the same DAL executes. The only state is the three
 * properties, so fill them before calling either save method.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class DeferredLoans
    {

        public string LoanSerialNumber { get; set; }
        /// <summary>
        /// Holds the date as text. GetRecords fills it as day/month/four-digit-year separated by
        /// slashes, because the DATE_FORMAT in its query produces that form.
        /// </summary>
        public string DateOfDefering { get; set; }
        public string DeferringPeriod { get; set; }

        public DeferredLoans()
        {
        }

        public List<DeferredLoans> GetRecords(DAL mDAL, string DBName, string lnSerialNumber)
        {
            // The IS NOT NULL condition is always true for keyed rows and gives the optional
            // filter a WHERE clause it can join with AND. This query always reads from the Main
            // schema.
            string Query = "SELECT LoanSerialNumber,CAST(DATE_FORMAT(DateOfDefering,'%d/%m/%Y') AS CHAR) AS DateOfDefering,DeferringPeriod FROM Main.DeferredLoans WHERE LoanSerialNumber IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(lnSerialNumber))
            {
                Query = Query + " AND LoanSerialNumber='" + Utils.ReplaceChars(lnSerialNumber) + "' ";
            }

            using (DataTable dataTable = mDAL.GetRecordsAsDataTable(Query, "GetRecords", @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\DeferredLoans.cs", 21))
            {
                List<DeferredLoans> records = new List<DeferredLoans>();
                foreach (DataRow dr in dataTable.Rows)
                {
                    DeferredLoans record = new DeferredLoans();
                    // A DBNull column becomes an empty string, so no property of a loaded record
                    // is ever null.
                    record.LoanSerialNumber = Convert.ToString(dr["LoanSerialNumber"] == DBNull.Value ? "" : dr["LoanSerialNumber"]);
                    record.DateOfDefering = Convert.ToString(dr["DateOfDefering"] == DBNull.Value ? "" : dr["DateOfDefering"]);
                    record.DeferringPeriod = Convert.ToString(dr["DeferringPeriod"] == DBNull.Value ? "" : dr["DeferringPeriod"]);
                    records.Add(record);
                }

                return records;
            }
        }

        public int SaveAsNew(DAL mDAL, string DBName)
        {
                string Query = "INSERT INTO " + DBName + ".DeferredLoans(LoanSerialNumber,DateOfDefering,DeferringPeriod)VALUES(";
                // A null, empty or whitespace value is written as SQL NULL, and anything else as a
                // quoted literal. Only the last column closes the VALUES list with ')' instead of
                // ','.
                Query = Query + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(DateOfDefering) ? "NULL," : "'" + Utils.ReplaceChars(DateOfDefering) + "',");
                Query = Query + (string.IsNullOrWhiteSpace(DeferringPeriod) ? "NULL)" : "'" + Utils.ReplaceChars(DeferringPeriod) + "')");
                return mDAL.ExecuteQuery(Query, "SaveAsNew", @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\DeferredLoans.cs", 42);            
        }

        public int SaveAsEdit(DAL mDAL, string DBName, string RefLoanSerialNumber)
        {
                string Query = " UPDATE " + DBName + ".DeferredLoans SET ";
                // Every column is rewritten, so a blank property sets that column to NULL instead
                // of leaving it as it was.
                Query = Query + "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
                Query = Query + "DateOfDefering=" + (string.IsNullOrWhiteSpace(DateOfDefering) ? "NULL," : "'" + Utils.ReplaceChars(DateOfDefering) + "',");
                Query = Query + "DeferringPeriod=" + (string.IsNullOrWhiteSpace(DeferringPeriod) ? "NULL" : "'" + Utils.ReplaceChars(DeferringPeriod) + "'");
                // RefLoanSerialNumber selects the row by its existing key, so the SET above can
                // also change LoanSerialNumber itself. If that key matches several rows, all of
                // them are updated.
                Query = Query + " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(RefLoanSerialNumber) + "'";
                return mDAL.ExecuteQuery(Query, "SaveAsEdit", @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\DeferredLoans.cs", 53);            
        }
    }
}
