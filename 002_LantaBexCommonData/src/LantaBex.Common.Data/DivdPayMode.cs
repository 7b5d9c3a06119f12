/*
 * Reads and writes rows of the DivdPayMode table in the schema named by the caller, mapping each
 * row to a DivdPayMode object whose twelve columns are all held as strings. GetRecords builds a
 * SELECT with optional filters on employer, payroll number and scheme, and turns database NULLs
 * into empty strings. SaveAsNew and SaveAsEdit go the other way, turning blank properties back
 * into NULL, so a record loaded and saved unchanged keeps its NULL columns. Each method builds its
 * SQL text by concatenation and hands it to the caller's DAL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Amounts such as AmountEarned and AmountToPay are strings here and are written as quoted
    /// literals, so any numeric conversion is left to the database or the caller.
    /// </summary>
    public class DivdPayMode
    {
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string AmountEarned { get; set; }
        public string PayMode { get; set; }
        public string GeneralPayMode { get; set; }
        public string LoanSerialNumber { get; set; }
        public string AmountToPay { get; set; }
        public string SchemeCode { get; set; }
        public string FOSA_Account { get; set; }
        public string ClassCode { get; set; }
        public string Posted { get; set; }
        public string PostToSchemeCode { get; set; }

        public DivdPayMode() { }

        /// <summary>
        /// Returns a fresh list with one object per matching row, or an empty list when nothing
        /// matches. Passing all three filters blank returns every row that has a payroll number.
        /// </summary>
        public List<DivdPayMode> GetRecords(DAL mDAL, String DBName, String EmpCode, String PayNo,String Schemecode)
        {
            // The base filter drops any row whose PayrollNo is NULL, so those rows are never
            // loaded through this method.
            String query = "SELECT EmployerCode,PayrollNo,AmountEarned,PayMode,GeneralPayMode,LoanSerialNumber,AmountToPay,SchemeCode,FOSA_Account,ClassCode,Posted,PostToSchemeCode FROM " + Utils.ReplaceChars(DBName) + ".DivdPayMode WHERE PayrollNo IS NOT NULL ";

            // Each filter is appended only when its argument is non-blank. For example, EmpCode
            // "E1" with PayNo and Schemecode empty yields a single EmployerCode condition.
            if (Utils.StringIsNullOrWhiteSpace(EmpCode) == false)
            {
                query = query + " AND EmployerCode = '" + Utils.ReplaceChars(EmpCode) + "'";
            }
            if (Utils.StringIsNullOrWhiteSpace(PayNo) == false)
            {
                query = query + " AND PayrollNo = '" + Utils.ReplaceChars(PayNo) + "'";
            }
            if (Utils.StringIsNullOrWhiteSpace(Schemecode) == false)
            {
                query = query + " AND SchemeCode = '" + Utils.ReplaceChars(Schemecode) + "'";
            }
            using (DataTable dataTable = mDAL.GetRecordsAsDataTable(query))
            {
                List<DivdPayMode> records = new List<DivdPayMode>();
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    DivdPayMode record = new DivdPayMode();
                    // DBNull becomes "" rather than null, which lets SaveAsEdit's blank check map
                    // it back to NULL on the next write.
                    record.EmployerCode = Convert.ToString(dataRow["EmployerCode"] == DBNull.Value ? "" : dataRow["EmployerCode"]);
                    record.PayrollNo = Convert.ToString(dataRow["PayrollNo"] == DBNull.Value ? "" : dataRow["PayrollNo"]);
                    record.AmountEarned = Convert.ToString(dataRow["AmountEarned"] == DBNull.Value ? "" : dataRow["AmountEarned"]);
                    record.PayMode = Convert.ToString(dataRow["PayMode"] == DBNull.Value ? "" : dataRow["PayMode"]);
                    record.GeneralPayMode = Convert.ToString(dataRow["GeneralPayMode"] == DBNull.Value ? "" : dataRow["GeneralPayMode"]);
                    record.LoanSerialNumber = Convert.ToString(dataRow["LoanSerialNumber"] == DBNull.Value ? "" : dataRow["LoanSerialNumber"]);
                    record.AmountToPay = Convert.ToString(dataRow["AmountToPay"] == DBNull.Value ? "" : dataRow["AmountToPay"]);
                    record.SchemeCode = Convert.ToString(dataRow["SchemeCode"] == DBNull.Value ? "" : dataRow["SchemeCode"]);
                    record.FOSA_Account = Convert.ToString(dataRow["FOSA_Account"] == DBNull.Value ? "" : dataRow["FOSA_Account"]);
                    record.ClassCode = Convert.ToString(dataRow["ClassCode"] == DBNull.Value ? "" : dataRow["ClassCode"]);
                    record.Posted = Convert.ToString(dataRow["Posted"] == DBNull.Value ? "" : dataRow["Posted"]);
                    record.PostToSchemeCode = Convert.ToString(dataRow["PostToSchemeCode"] == DBNull.Value ? "" : dataRow["PostToSchemeCode"]);

                    records.Add(record);
                }
                return records;
            }
        }

        /// <summary>
        /// Inserts the current property values as one new row and returns whatever
        /// mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL, String DBName)
        {
            String query = "INSERT INTO " + Utils.ReplaceChars(DBName) + ".DivdPayMode"
                          + "(EmployerCode,PayrollNo,AmountEarned,PayMode,GeneralPayMode,LoanSerialNumber,AmountToPay,SchemeCode,FOSA_Account,ClassCode,Posted,PostToSchemeCode)"
                          + "VALUES(";

            // Values must stay in the same order as the column list above. A null, empty or
            // whitespace-only property is written as NULL.
            query += string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',";
            query += string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',";
            query += string.IsNullOrWhiteSpace(AmountEarned) ? "NULL," : "'" + Utils.ReplaceChars(AmountEarned) + "',";
            query += string.IsNullOrWhiteSpace(PayMode) ? "NULL," : "'" + Utils.ReplaceChars(PayMode) + "',";
            query += string.IsNullOrWhiteSpace(GeneralPayMode) ? "NULL," : "'" + Utils.ReplaceChars(GeneralPayMode) + "',";
            query += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',";
            query += string.IsNullOrWhiteSpace(AmountToPay) ? "NULL," : "'" + Utils.ReplaceChars(AmountToPay) + "',";
            query += string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',";
            query += string.IsNullOrWhiteSpace(FOSA_Account) ? "NULL," : "'" + Utils.ReplaceChars(FOSA_Account) + "',";
            query += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            query += string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',";
            // The last value closes the VALUES parenthesis, so a column added after it must move
            // this ")" along.
            query += string.IsNullOrWhiteSpace(PostToSchemeCode) ? "NULL)" : "'" + Utils.ReplaceChars(PostToSchemeCode) + "')";

            return mDAL.ExecuteQuery(query);
        }

        /// <summary>
        /// Overwrites all twelve columns of every row matching the three key arguments with this
        /// object's properties. The keys come from the arguments rather than the properties, so the
        /// row can be given a new employer, payroll number or scheme.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, String DBName,String EmpCode,String PayNo,String Schemecode)
        {
            String query = " UPDATE " + Utils.ReplaceChars(DBName) + ".DivdPayMode SET ";

            query = query + "EmployerCode=" + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
            query = query + "PayrollNo=" + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
            query = query + "AmountEarned=" + (string.IsNullOrWhiteSpace(AmountEarned) ? "NULL," : "'" + Utils.ReplaceChars(AmountEarned) + "',");
            query = query + "PayMode=" + (string.IsNullOrWhiteSpace(PayMode) ? "NULL," : "'" + Utils.ReplaceChars(PayMode) + "',");
            query = query + "GeneralPayMode=" + (string.IsNullOrWhiteSpace(GeneralPayMode) ? "NULL," : "'" + Utils.ReplaceChars(GeneralPayMode) + "',");
            query = query + "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
            query = query + "AmountToPay=" + (string.IsNullOrWhiteSpace(AmountToPay) ? "NULL," : "'" + Utils.ReplaceChars(AmountToPay) + "',");
            query = query + "SchemeCode=" + (string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',");
            query = query + "FOSA_Account=" + (string.IsNullOrWhiteSpace(FOSA_Account) ? "NULL," : "'" + Utils.ReplaceChars(FOSA_Account) + "',");
            query = query + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            query = query + "Posted=" + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
            query = query + "PostToSchemeCode=" + (string.IsNullOrWhiteSpace(PostToSchemeCode) ? "NULL" : "'" + Utils.ReplaceChars(PostToSchemeCode) + "'");
            
            // Unlike GetRecords, all three key conditions are always present here, whether or not
            // the arguments are blank.
            query = query + " WHERE EmployerCode='" + Utils.ReplaceChars(EmpCode) + "' AND PayrollNo='" + Utils.ReplaceChars(PayNo) + "' AND SchemeCode ='" + Utils.ReplaceChars(Schemecode) + "'";

            return mDAL.ExecuteQuery(query);
        }
    }
}
