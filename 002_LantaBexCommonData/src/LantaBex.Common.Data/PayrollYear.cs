/*
 * Reads and writes the list of payroll years in Payroll.ExistingYears, one integer YearNo per row.
 * The one-argument GetRecords hands off to the two-argument form with no filter. SaveAsNew inserts
 * the current YearNo, and SaveAsEdit replaces an existing year value with it.
 */
using System;
using System.Collections.Generic;
using System.Data;


using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class PayrollYear
    {
        public int YearNo { get; set; }

        public PayrollYear() { }

        public List<PayrollYear> GetRecords(DAL mDAL)
        {
            
            // A null filter makes the overload below skip the YearNo condition and return every
            // non-null year.
            return GetRecords(mDAL, null);
        }

        public List<PayrollYear> GetRecords(DAL mDAL, string strYearNo)
        {
            string sqlQuery;
            // The IS NOT NULL clause supplies a WHERE to which the optional AND condition can be
            // appended.
            sqlQuery = "SELECT YearNo FROM Payroll.ExistingYears WHERE YearNo IS NOT NULL ";
            if (Utils.StringIsNullOrWhiteSpace(strYearNo) == false)
            {
                sqlQuery = sqlQuery + " AND YearNo='" + Utils.ReplaceChars(strYearNo) + "'";
            }

            using (DataTable recordsTbl = mDAL.GetRecordsAsDataTable(sqlQuery))
            {
                List<PayrollYear> standingOrderMandates = new List<PayrollYear>();
                foreach (DataRow aRow in recordsTbl.Rows)
                {
                    PayrollYear standingOrderMandate = new PayrollYear();

                    // A NULL YearNo would become 0, although the WHERE clause already excludes
                    // such rows.
                    standingOrderMandate.YearNo = Convert.ToInt32(aRow["YearNo"] == DBNull.Value ? "0" : aRow["YearNo"]);
                    standingOrderMandates.Add(standingOrderMandate);
                }
                return standingOrderMandates;
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
            
            string sqlQuery; 
            sqlQuery = "INSERT INTO Payroll.ExistingYears(YearNo)VALUES(";
            // YearNo is always written quoted, so an object whose YearNo was never set inserts
            // '0'.
            sqlQuery = sqlQuery + "'" + YearNo.ToString() + "')";
            return mDAL.ExecuteQuery(sqlQuery);
        }

        public int SaveAsEdit(DAL mDAL, string YearToEdit)
        {
            // A blank YearToEdit throws before any SQL is built, so an UPDATE with an empty key is
            // never sent.
            if (Utils.StringIsNullOrWhiteSpace(YearToEdit))
            {
                throw new System.Exception("Edit account SysCode Cannot be null");
            }
            string sqlQuery;
            sqlQuery = " UPDATE Payroll.ExistingYears SET ";
            
            sqlQuery = sqlQuery + "YearNo='" + Utils.ReplaceChars(this.YearNo) + "'";

            sqlQuery = sqlQuery + " WHERE YearNo ='" + Utils.ReplaceChars(YearToEdit) + "'";

            return mDAL.ExecuteQuery(sqlQuery);
        }
    }
}
