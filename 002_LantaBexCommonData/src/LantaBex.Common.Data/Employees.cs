/*
 * Maps rows of the Payroll.Employees table to and from Employee objects through a DAL instance,
 * building every statement as a SQL string. GetRecords runs one SELECT and turns each DataRow into
 * a new Employee, replacing DBNull with empty strings, zero or false and deriving FullNames.
 * SaveAsNew inserts the current instance as a new row, and SaveAsEdit overwrites every persisted
 * column of the row found by a reference payroll number. The three methods share one convention:
 * dates travel as dd/mm/yyyy text on the object, the flags Pension, ExemptedFromNSSF,
 * ExemptedFromNHIF and IsHoused are stored as YES/NO, and Provident and IsContract are stored as
 * Y/N.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
    /// <summary>
    /// One employee record, used both as a plain data holder and as the entry point for the load
    /// and save methods below; FullNames is the only property that is not written back by either
    /// save method.
    /// </summary>
    public class Employee
    {
        /// <summary>
        /// Key of the row; GetRecords filters on it and SaveAsEdit locates the row by a separate
        /// reference value, so this property may hold a new key during an edit.
        /// </summary>
        public string PayrollNo { get; set; }
        public string IDNo { get; set; }
        public string BankAccountNumber { get; set; }
        public string Surname { get; set; }
        public string OtherNames { get; set; }
        /// <summary>
        /// Holds the date as text; when loaded by GetRecords it is already formatted as dd/mm/yyyy
        /// by the query, e.g. a stored 2020-03-05 arrives as "05/03/2020".
        /// </summary>
        public string EmploymentDate { get; set; }
        /// <summary>
        /// Kept as text and written back quoted, so no numeric check happens on the way in or out.
        /// </summary>
        public string RetirementAge { get; set; }
        public string DOB { get; set; }
        public string Address { get; set; }
        public string Sex { get; set; }
        public string NSSF_No { get; set; }
        public string NHIF_No { get; set; }
        public string Mode_Of_Pay { get; set; }
        /// <summary>
        /// Stored in the table as YES or NO; any other stored value, or NULL, loads as false.
        /// </summary>
        public bool Pension { get; set; }
        public string BankCode { get; set; }
        public string BranchCode { get; set; }
        public string JobGroupCode { get; set; }
        public string DepartmentCode { get; set; }
        public string SectionCode { get; set; }
        public string MaritalStatus { get; set; }
        public bool ExemptedFromNSSF { get; set; }
        public bool ExemptedFromNHIF { get; set; }
        /// <summary>
        /// One of several decimal amounts whose NULL column value loads as 0 and which are always
        /// written back quoted, never as NULL.
        /// </summary>
        public decimal PensionSelfBF { get; set; }
        public decimal PensionCompanyBF { get; set; }
        public decimal PensionSelf { get; set; }
        public decimal PensionCompany { get; set; }
        public string EmployeePIN { get; set; }
        public decimal NSSFSelf { get; set; }
        public decimal NSSFCompany { get; set; }
        public string Status { get; set; }
        public decimal NSSFSelfBF { get; set; }
        public decimal NSSFCompanyBF { get; set; }
        public string DeductPensionSelfAs { get; set; }
        public bool IsHoused { get; set; }
        public string PensionNo { get; set; }
        public string CoopNo { get; set; }
        public string DeductPensionCompanyAs { get; set; }
        public string ProvidentSelfMode { get; set; }
        public string ProvidentCompanyMode { get; set; }
        /// <summary>
        /// Unlike Pension, this flag is stored as Y or N rather than YES or NO.
        /// </summary>
        public bool Provident { get; set; }
        public decimal ProvidentSelfBF { get; set; }
        public decimal ProvidentCompanyBF { get; set; }
        public decimal ProvidentCompany { get; set; }
        public decimal ProvidentSelf { get; set; }
        public string StaffType { get; set; }
        /// <summary>
        /// Stored as Y or N, with the same NULL-to-false rule as Provident.
        /// </summary>
        public bool IsContract { get; set; }
        public string ContractDuration { get; set; }
        /// <summary>
        /// Contract dates follow the same dd/mm/yyyy text form as EmploymentDate when loaded.
        /// </summary>
        public string ContractStartDate { get; set; }
        public string ContractEndDate { get; set; }
        /// <summary>
        /// Kept as free text, not as a bool, and written back without any date or flag conversion.
        /// </summary>
        public string ContractExpired { get; set; }
        /// <summary>
        /// Derived in GetRecords as Surname, a space, then OtherNames; not part of any INSERT or
        /// UPDATE, so setting it has no effect on the database.
        /// </summary>
        public string FullNames { get; set; }

        /// <summary>
        /// Returns a fresh list of Employee objects built from the query result; the instance it is
        /// called on is neither read nor changed, so it can be called on any throwaway Employee. A
        /// null, empty or whitespace payrollNo returns every row whose PayrollNo is not NULL;
        /// otherwise only rows matching that number, usually zero or one.
        /// </summary>
        public List<Employee> GetRecords(DAL mDAL,string payrollNo)
        {
            // Date columns are formatted in SQL with DATE_FORMAT '%d/%m/%Y' and cast to CHAR so
            // the DataRow holds text, not a date type; the aliases keep the original column names
            // so the row lookups below still match.
            string qry = "SELECT A.PayrollNo,A.IDNo,A.BankAccountNumber,A.Surname,A.OtherNames,CAST(DATE_FORMAT(A.EmploymentDate,'%d/%m/%Y') AS CHAR) AS EmploymentDate,A.RetirementAge,CAST(DATE_FORMAT(A.DOB,'%d/%m/%Y') AS CHAR) AS DOB,A.Address,A.Sex,A.NSSF_No,A.NHIF_No,A.Mode_Of_Pay,A.Pension,A.BankCode,A.BranchCode,A.JobGroupCode,A.DepartmentCode,A.SectionCode,A.MaritalStatus,A.ExemptedFromNSSF,A.ExemptedFromNHIF,A.PensionSelfBF,A.PensionCompanyBF,A.PensionSelf,A.PensionCompany,A.EmployeePIN,A.NSSFSelf,A.NSSFCompany,A.Status,A.NSSFSelfBF,A.NSSFCompanyBF,A.DeductPensionSelfAs,A.IsHoused,A.PensionNo,A.CoopNo,A.DeductPensionCompanyAs,A.ProvidentSelfMode,A.ProvidentCompanyMode,A.Provident,A.ProvidentSelfBF,A.ProvidentCompanyBF,A.ProvidentCompany,A.ProvidentSelf,A.StaffType,A.IsContract,A.ContractDuration,CAST(DATE_FORMAT(A.ContractStartDate,'%d/%m/%Y') AS CHAR) AS ContractStartDate,CAST(DATE_FORMAT(A.ContractEndDate,'%d/%m/%Y') AS CHAR) AS ContractEndDate,A.ContractExpired FROM Payroll.Employees A WHERE A.PayrollNo IS NOT NULL ";
            // The base query already ends in a WHERE clause with a trailing space, so the filter
            // can be appended with AND without checking whether a WHERE is present.
            if (!string.IsNullOrWhiteSpace(payrollNo))
            {
                // The payroll number is passed through Utils.ReplaceChars and then wrapped in
                // single quotes; e.g. "P001" appends " AND A.PayrollNo='...'" with the processed
                // value between the quotes.
                qry += " AND A.PayrollNo='" + Utils.ReplaceChars(payrollNo) + "'";
            }
            // The DataTable is disposed when the block exits, after the list has been fully built,
            // so returning from inside the using is fine.
            using (DataTable mTable = mDAL.GetRecordsAsDataTable(qry))
            {
                List<Employee> mList = new List<Employee>();
                foreach (DataRow mRow in mTable.Rows)
                {
                    Employee mEmployee = new Employee();
                    // Each text column maps DBNull to an empty string before Convert.ToString, so
                    // string properties are never null after loading.
                    mEmployee.PayrollNo = Convert.ToString(mRow["PayrollNo"] == DBNull.Value ? "" : mRow["PayrollNo"]);
                    mEmployee.IDNo = Convert.ToString(mRow["IDNo"] == DBNull.Value ? "" : mRow["IDNo"]);
                    mEmployee.BankAccountNumber = Convert.ToString(mRow["BankAccountNumber"] == DBNull.Value ? "" : mRow["BankAccountNumber"]);
                    mEmployee.Surname = Convert.ToString(mRow["Surname"] == DBNull.Value ? "" : mRow["Surname"]);
                    mEmployee.OtherNames = Convert.ToString(mRow["OtherNames"] == DBNull.Value ? "" : mRow["OtherNames"]);
                    mEmployee.EmploymentDate = Convert.ToString(mRow["EmploymentDate"] == DBNull.Value ? "" : mRow["EmploymentDate"]);
                    mEmployee.RetirementAge = Convert.ToString(mRow["RetirementAge"] == DBNull.Value ? "" : mRow["RetirementAge"]);
                    mEmployee.DOB = Convert.ToString(mRow["DOB"] == DBNull.Value ? "" : mRow["DOB"]);
                    mEmployee.Address = Convert.ToString(mRow["Address"] == DBNull.Value ? "" : mRow["Address"]);
                    mEmployee.Sex = Convert.ToString(mRow["Sex"] == DBNull.Value ? "" : mRow["Sex"]);
                    mEmployee.NSSF_No = Convert.ToString(mRow["NSSF_No"] == DBNull.Value ? "" : mRow["NSSF_No"]);
                    mEmployee.NHIF_No = Convert.ToString(mRow["NHIF_No"] == DBNull.Value ? "" : mRow["NHIF_No"]);
                    mEmployee.Mode_Of_Pay = Convert.ToString(mRow["Mode_Of_Pay"] == DBNull.Value ? "" : mRow["Mode_Of_Pay"]);
                    // The boolean columns map DBNull to "NO" first, then compare with "YES" via
                    // EqualsIgnoreCase; e.g. a stored "yes" or "YES" gives true, while NULL, "NO"
                    // or "Y" give false.
                    mEmployee.Pension = Convert.ToString(mRow["Pension"] == DBNull.Value ? "NO" : mRow["Pension"]).EqualsIgnoreCase("YES") ? true : false;
                    mEmployee.BankCode = Convert.ToString(mRow["BankCode"] == DBNull.Value ? "" : mRow["BankCode"]);
                    mEmployee.BranchCode = Convert.ToString(mRow["BranchCode"] == DBNull.Value ? "" : mRow["BranchCode"]);
                    mEmployee.JobGroupCode = Convert.ToString(mRow["JobGroupCode"] == DBNull.Value ? "" : mRow["JobGroupCode"]);
                    mEmployee.DepartmentCode = Convert.ToString(mRow["DepartmentCode"] == DBNull.Value ? "" : mRow["DepartmentCode"]);
                    mEmployee.SectionCode = Convert.ToString(mRow["SectionCode"] == DBNull.Value ? "" : mRow["SectionCode"]);
                    mEmployee.MaritalStatus = Convert.ToString(mRow["MaritalStatus"] == DBNull.Value ? "" : mRow["MaritalStatus"]);
                    mEmployee.ExemptedFromNSSF = Convert.ToString(mRow["ExemptedFromNSSF"] == DBNull.Value ? "NO" : mRow["ExemptedFromNSSF"]).EqualsIgnoreCase("YES") ? true : false;
                    mEmployee.ExemptedFromNHIF = Convert.ToString(mRow["ExemptedFromNHIF"] == DBNull.Value ? "NO" : mRow["ExemptedFromNHIF"]).EqualsIgnoreCase("YES") ? true : false;
                    // Decimal columns map DBNull to the string "0", which Convert.ToDecimal turns
                    // into 0; a non-null value is converted from whatever type the provider
                    // returned.
                    mEmployee.PensionSelfBF = Convert.ToDecimal(mRow["PensionSelfBF"] == DBNull.Value ? "0" : mRow["PensionSelfBF"]);
                    mEmployee.PensionCompanyBF = Convert.ToDecimal(mRow["PensionCompanyBF"] == DBNull.Value ? "0" : mRow["PensionCompanyBF"]);
                    mEmployee.PensionSelf = Convert.ToDecimal(mRow["PensionSelf"] == DBNull.Value ? "0" : mRow["PensionSelf"]);
                    mEmployee.PensionCompany = Convert.ToDecimal(mRow["PensionCompany"] == DBNull.Value ? "0" : mRow["PensionCompany"]);
                    mEmployee.EmployeePIN = Convert.ToString(mRow["EmployeePIN"] == DBNull.Value ? "" : mRow["EmployeePIN"]);
                    mEmployee.NSSFSelf = Convert.ToDecimal(mRow["NSSFSelf"] == DBNull.Value ? "0" : mRow["NSSFSelf"]);
                    mEmployee.NSSFCompany = Convert.ToDecimal(mRow["NSSFCompany"] == DBNull.Value ? "0" : mRow["NSSFCompany"]);
                    mEmployee.Status = Convert.ToString(mRow["Status"] == DBNull.Value ? "" : mRow["Status"]);
                    mEmployee.NSSFSelfBF = Convert.ToDecimal(mRow["NSSFSelfBF"] == DBNull.Value ? "0" : mRow["NSSFSelfBF"]);
                    mEmployee.NSSFCompanyBF = Convert.ToDecimal(mRow["NSSFCompanyBF"] == DBNull.Value ? "0" : mRow["NSSFCompanyBF"]);
                    mEmployee.DeductPensionSelfAs = Convert.ToString(mRow["DeductPensionSelfAs"] == DBNull.Value ? "" : mRow["DeductPensionSelfAs"]);
                    mEmployee.IsHoused = Convert.ToString(mRow["IsHoused"] == DBNull.Value ? "NO" : mRow["IsHoused"]).EqualsIgnoreCase("YES") ? true : false;
                    mEmployee.PensionNo = Convert.ToString(mRow["PensionNo"] == DBNull.Value ? "" : mRow["PensionNo"]);
                    mEmployee.CoopNo = Convert.ToString(mRow["CoopNo"] == DBNull.Value ? "" : mRow["CoopNo"]);
                    mEmployee.DeductPensionCompanyAs = Convert.ToString(mRow["DeductPensionCompanyAs"] == DBNull.Value ? "" : mRow["DeductPensionCompanyAs"]);
                    mEmployee.ProvidentSelfMode = Convert.ToString(mRow["ProvidentSelfMode"] == DBNull.Value ? "" : mRow["ProvidentSelfMode"]);
                    mEmployee.ProvidentCompanyMode = Convert.ToString(mRow["ProvidentCompanyMode"] == DBNull.Value ? "" : mRow["ProvidentCompanyMode"]);
                    // Provident uses the Y/N convention, so DBNull maps to "N" and only a value
                    // matching "Y" gives true; a stored "YES" here would load as false.
                    mEmployee.Provident = Convert.ToString(mRow["Provident"] == DBNull.Value ? "N" : mRow["Provident"]).EqualsIgnoreCase("Y") ? true : false;
                    mEmployee.ProvidentSelfBF = Convert.ToDecimal(mRow["ProvidentSelfBF"] == DBNull.Value ? "0" : mRow["ProvidentSelfBF"]);
                    mEmployee.ProvidentCompanyBF = Convert.ToDecimal(mRow["ProvidentCompanyBF"] == DBNull.Value ? "0" : mRow["ProvidentCompanyBF"]);
                    mEmployee.ProvidentCompany = Convert.ToDecimal(mRow["ProvidentCompany"] == DBNull.Value ? "0" : mRow["ProvidentCompany"]);
                    mEmployee.ProvidentSelf = Convert.ToDecimal(mRow["ProvidentSelf"] == DBNull.Value ? "0" : mRow["ProvidentSelf"]);
                    mEmployee.StaffType = Convert.ToString(mRow["StaffType"] == DBNull.Value ? "" : mRow["StaffType"]);
                    // Same Y/N rule as Provident: NULL loads as false.
                    mEmployee.IsContract = Convert.ToString(mRow["IsContract"] == DBNull.Value ? "N" : mRow["IsContract"]).EqualsIgnoreCase("Y") ? true : false;
                    mEmployee.ContractDuration = Convert.ToString(mRow["ContractDuration"] == DBNull.Value ? "" : mRow["ContractDuration"]);
                    // Contract dates come back already formatted by the query, so an empty string
                    // means the column was NULL.
                    mEmployee.ContractStartDate = Convert.ToString(mRow["ContractStartDate"] == DBNull.Value ? "" : mRow["ContractStartDate"]);
                    mEmployee.ContractEndDate = Convert.ToString(mRow["ContractEndDate"] == DBNull.Value ? "" : mRow["ContractEndDate"]);
                    mEmployee.ContractExpired = Convert.ToString(mRow["ContractExpired"] == DBNull.Value ? "" : mRow["ContractExpired"]);

                    // Built after both name parts are loaded; with Surname "A" and OtherNames "B"
                    // this gives "A B", and if Surname was NULL the result starts with a space,
                    // e.g. " B".
                    mEmployee.FullNames = mEmployee.Surname + " " + mEmployee.OtherNames;
                    mList.Add(mEmployee);
                }
                return mList;
            }
        }



        /// <summary>
        /// Inserts this instance as a new row and returns the value from mDAL.ExecuteQuery. The
        /// column list and the VALUES list must stay in exactly the same order: 50 columns, one
        /// appended value per column, so adding or moving a property means editing both places
        /// together.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // The column list ends without FullNames; the VALUES part is opened here and each
            // following line appends one value followed by a comma, except the last, which closes
            // the bracket.
            string qry = "INSERT INTO Payroll.Employees(PayrollNo,IDNo,BankAccountNumber,Surname,OtherNames,EmploymentDate,RetirementAge,DOB,Address,Sex,NSSF_No,NHIF_No,Mode_Of_Pay,Pension,BankCode,BranchCode,JobGroupCode,DepartmentCode,SectionCode,MaritalStatus,ExemptedFromNSSF,ExemptedFromNHIF,PensionSelfBF,PensionCompanyBF,PensionSelf,PensionCompany,EmployeePIN,NSSFSelf,NSSFCompany,Status,NSSFSelfBF,NSSFCompanyBF,DeductPensionSelfAs,IsHoused,PensionNo,CoopNo,DeductPensionCompanyAs,ProvidentSelfMode,ProvidentCompanyMode,Provident,ProvidentSelfBF,ProvidentCompanyBF,ProvidentCompany,ProvidentSelf,StaffType,IsContract,ContractDuration,ContractStartDate,ContractEndDate,ContractExpired)VALUES(";
            // Text properties that are null, empty or whitespace become SQL NULL; otherwise the
            // value goes through Utils.ReplaceChars and is wrapped in single quotes, e.g. "  "
            // becomes NULL.
            qry += string.IsNullOrWhiteSpace(this.PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PayrollNo) + "',";
            qry += string.IsNullOrWhiteSpace(this.IDNo) ? "NULL," : "'" + Utils.ReplaceChars(this.IDNo) + "',";
            qry += string.IsNullOrWhiteSpace(this.BankAccountNumber) ? "NULL," : "'" + Utils.ReplaceChars(this.BankAccountNumber) + "',";
            qry += string.IsNullOrWhiteSpace(this.Surname) ? "NULL," : "'" + Utils.ReplaceChars(this.Surname) + "',";
            qry += string.IsNullOrWhiteSpace(this.OtherNames) ? "NULL," : "'" + Utils.ReplaceChars(this.OtherNames) + "',";
            // Date strings are inserted as given, without the ConvertUserDateToMySQLIfUserDate
            // step that SaveAsEdit applies, so the string must already be in a form the column
            // accepts.
            qry += string.IsNullOrWhiteSpace(this.EmploymentDate) ? "NULL," : "'" + Utils.ReplaceChars(this.EmploymentDate) + "',";
            qry += string.IsNullOrWhiteSpace(this.RetirementAge) ? "NULL," : "'" + Utils.ReplaceChars(this.RetirementAge) + "',";
            qry += string.IsNullOrWhiteSpace(this.DOB) ? "NULL," : "'" + Utils.ReplaceChars(this.DOB) + "',";
            qry += string.IsNullOrWhiteSpace(this.Address) ? "NULL," : "'" + Utils.ReplaceChars(this.Address) + "',";
            qry += string.IsNullOrWhiteSpace(this.Sex) ? "NULL," : "'" + Utils.ReplaceChars(this.Sex) + "',";
            qry += string.IsNullOrWhiteSpace(this.NSSF_No) ? "NULL," : "'" + Utils.ReplaceChars(this.NSSF_No) + "',";
            qry += string.IsNullOrWhiteSpace(this.NHIF_No) ? "NULL," : "'" + Utils.ReplaceChars(this.NHIF_No) + "',";
            qry += string.IsNullOrWhiteSpace(this.Mode_Of_Pay) ? "NULL," : "'" + Utils.ReplaceChars(this.Mode_Of_Pay) + "',";
            // Booleans are written as the quoted literals 'YES' or 'NO', matching what GetRecords
            // reads back for this column.
            qry += this.Pension ? "'YES'," : "'NO',";
            qry += string.IsNullOrWhiteSpace(this.BankCode) ? "NULL," : "'" + Utils.ReplaceChars(this.BankCode) + "',";
            qry += string.IsNullOrWhiteSpace(this.BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(this.BranchCode) + "',";
            qry += string.IsNullOrWhiteSpace(this.JobGroupCode) ? "NULL," : "'" + Utils.ReplaceChars(this.JobGroupCode) + "',";
            qry += string.IsNullOrWhiteSpace(this.DepartmentCode) ? "NULL," : "'" + Utils.ReplaceChars(this.DepartmentCode) + "',";
            qry += string.IsNullOrWhiteSpace(this.SectionCode) ? "NULL," : "'" + Utils.ReplaceChars(this.SectionCode) + "',";
            qry += string.IsNullOrWhiteSpace(this.MaritalStatus) ? "NULL," : "'" + Utils.ReplaceChars(this.MaritalStatus) + "',";
            qry += this.ExemptedFromNSSF ? "'YES'," : "'NO',";
            qry += this.ExemptedFromNHIF ? "'YES'," : "'NO',";
            // Decimal values are never NULL; they use the decimal's default ToString, which
            // follows the current culture, and are sent as quoted strings, e.g. 1500.50 becomes
            // '1500.50' under a culture that uses a dot separator.
            qry += "'" + this.PensionSelfBF.ToString() + "',";
            qry += "'" + this.PensionCompanyBF.ToString() + "',";
            qry += "'" + this.PensionSelf.ToString() + "',";
            qry += "'" + this.PensionCompany.ToString() + "',";
            qry += string.IsNullOrWhiteSpace(this.EmployeePIN) ? "NULL," : "'" + Utils.ReplaceChars(this.EmployeePIN) + "',";
            qry += "'" + this.NSSFSelf.ToString() + "',";
            qry += "'" + this.NSSFCompany.ToString() + "',";
            qry += string.IsNullOrWhiteSpace(this.Status) ? "NULL," : "'" + Utils.ReplaceChars(this.Status) + "',";
            qry += "'" + this.NSSFSelfBF.ToString() + "',";
            qry += "'" + this.NSSFCompanyBF.ToString() + "',";
            qry += string.IsNullOrWhiteSpace(this.DeductPensionSelfAs) ? "NULL," : "'" + Utils.ReplaceChars(this.DeductPensionSelfAs) + "',";
            qry += this.IsHoused ? "'YES'," : "'NO',";
            qry += string.IsNullOrWhiteSpace(this.PensionNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PensionNo) + "',";
            qry += string.IsNullOrWhiteSpace(this.CoopNo) ? "NULL," : "'" + Utils.ReplaceChars(this.CoopNo) + "',";
            qry += string.IsNullOrWhiteSpace(this.DeductPensionCompanyAs) ? "NULL," : "'" + Utils.ReplaceChars(this.DeductPensionCompanyAs) + "',";
            qry += string.IsNullOrWhiteSpace(this.ProvidentSelfMode) ? "NULL," : "'" + Utils.ReplaceChars(this.ProvidentSelfMode) + "',";
            qry += string.IsNullOrWhiteSpace(this.ProvidentCompanyMode) ? "NULL," : "'" + Utils.ReplaceChars(this.ProvidentCompanyMode) + "',";
            // Provident is written as 'Y' or 'N', the short form GetRecords expects for this
            // column.
            qry += this.Provident ? "'Y'," : "'N',";
            qry += "'" + this.ProvidentSelfBF.ToString() + "',";
            qry += "'" + this.ProvidentCompanyBF.ToString() + "',";
            qry += "'" + this.ProvidentCompany.ToString() + "',";
            qry += "'" + this.ProvidentSelf.ToString() + "',";
            qry += string.IsNullOrWhiteSpace(this.StaffType) ? "NULL," : "'" + Utils.ReplaceChars(this.StaffType) + "',";
            // IsContract also uses the 'Y'/'N' form.
            qry += this.IsContract ? "'Y'," : "'N',";
            qry += string.IsNullOrWhiteSpace(this.ContractDuration) ? "NULL," : "'" + Utils.ReplaceChars(this.ContractDuration) + "',";
            // Contract dates are inserted as given here too, with no date conversion.
            qry += string.IsNullOrWhiteSpace(this.ContractStartDate) ? "NULL," : "'" + Utils.ReplaceChars(this.ContractStartDate) + "',";
            qry += string.IsNullOrWhiteSpace(this.ContractEndDate) ? "NULL," : "'" + Utils.ReplaceChars(this.ContractEndDate) + "',";
            // The last value closes the VALUES bracket instead of adding a comma; an empty
            // ContractExpired becomes NULL followed by the bracket.
            qry += string.IsNullOrWhiteSpace(this.ContractExpired) ? "NULL)" : "'" + Utils.ReplaceChars(this.ContractExpired)  + "')";
            return mDAL.ExecuteQuery(qry);
        }

        /// <summary>
        /// Rewrites every persisted column of the row whose PayrollNo equals RefPayrollNo and
        /// returns the value from mDAL.ExecuteQuery. Because PayrollNo itself is in the SET list,
        /// passing RefPayrollNo "P001" with this.PayrollNo "P002" changes the row's key; passing
        /// the same value for both leaves it in place. There is no partial update: a property left
        /// blank overwrites the stored value with NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string RefPayrollNo)
        {
            // Each following line appends one "Column=value," assignment; the last assignment has
            // no trailing comma so the WHERE clause can follow directly.
            string qry = " UPDATE Payroll.Employees SET ";
            // A blank PayrollNo would set the key column to NULL, and such a row is then excluded
            // by the IS NOT NULL condition in GetRecords.
            qry += "PayrollNo=" + (string.IsNullOrWhiteSpace(this.PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PayrollNo) + "',");
            qry += "IDNo=" + (string.IsNullOrWhiteSpace(this.IDNo) ? "NULL," : "'" + Utils.ReplaceChars(this.IDNo) + "',");
            qry += "BankAccountNumber=" + (string.IsNullOrWhiteSpace(this.BankAccountNumber) ? "NULL," : "'" + Utils.ReplaceChars(this.BankAccountNumber) + "',");
            qry += "Surname=" + (string.IsNullOrWhiteSpace(this.Surname) ? "NULL," : "'" + Utils.ReplaceChars(this.Surname) + "',");
            qry += "OtherNames=" + (string.IsNullOrWhiteSpace(this.OtherNames) ? "NULL," : "'" + Utils.ReplaceChars(this.OtherNames) + "',");
            // Date properties pass through Utils.ConvertUserDateToMySQLIfUserDate before
            // Utils.ReplaceChars, so a dd/mm/yyyy string as returned by GetRecords can be written
            // back; a blank date becomes NULL.
            qry += "EmploymentDate=" + (string.IsNullOrWhiteSpace(this.EmploymentDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(this.EmploymentDate)) + "',");
            qry += "RetirementAge=" + (string.IsNullOrWhiteSpace(this.RetirementAge) ? "NULL," : "'" + Utils.ReplaceChars(this.RetirementAge) + "',");
            // DOB gets the same conversion as EmploymentDate.
            qry += "DOB=" + (string.IsNullOrWhiteSpace(this.DOB) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(this.DOB)) + "',");
            qry += "Address=" + (string.IsNullOrWhiteSpace(this.Address) ? "NULL," : "'" + Utils.ReplaceChars(this.Address) + "',");
            qry += "Sex=" + (string.IsNullOrWhiteSpace(this.Sex) ? "NULL," : "'" + Utils.ReplaceChars(this.Sex) + "',");
            qry += "NSSF_No=" + (string.IsNullOrWhiteSpace(this.NSSF_No) ? "NULL," : "'" + Utils.ReplaceChars(this.NSSF_No) + "',");
            qry += "NHIF_No=" + (string.IsNullOrWhiteSpace(this.NHIF_No) ? "NULL," : "'" + Utils.ReplaceChars(this.NHIF_No) + "',");
            qry += "Mode_Of_Pay=" + (string.IsNullOrWhiteSpace(this.Mode_Of_Pay) ? "NULL," : "'" + Utils.ReplaceChars(this.Mode_Of_Pay) + "',");
            // Same YES/NO literals as in SaveAsNew, so a loaded and re-saved record keeps its
            // stored form.
            qry += "Pension=" + (this.Pension ? "'YES'," : "'NO',");
            qry += "BankCode=" + (string.IsNullOrWhiteSpace(this.BankCode) ? "NULL," : "'" + Utils.ReplaceChars(this.BankCode) + "',");
            qry += "BranchCode=" + (string.IsNullOrWhiteSpace(this.BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(this.BranchCode) + "',");
            qry += "JobGroupCode=" + (string.IsNullOrWhiteSpace(this.JobGroupCode) ? "NULL," : "'" + Utils.ReplaceChars(this.JobGroupCode) + "',");
            qry += "DepartmentCode=" + (string.IsNullOrWhiteSpace(this.DepartmentCode) ? "NULL," : "'" + Utils.ReplaceChars(this.DepartmentCode) + "',");
            qry += "SectionCode=" + (string.IsNullOrWhiteSpace(this.SectionCode) ? "NULL," : "'" + Utils.ReplaceChars(this.SectionCode) + "',");
            qry += "MaritalStatus=" + (string.IsNullOrWhiteSpace(this.MaritalStatus) ? "NULL," : "'" + Utils.ReplaceChars(this.MaritalStatus) + "',");
            qry += "ExemptedFromNSSF=" + (this.ExemptedFromNSSF ? "'YES'," : "'NO',");
            qry += "ExemptedFromNHIF=" + (this.ExemptedFromNHIF ? "'YES'," : "'NO',");
            // Decimal assignments are quoted and always present, so an amount of 0 overwrites the
            // stored value with '0' rather than NULL.
            qry += "PensionSelfBF='" + this.PensionSelfBF.ToString() + "',";
            qry += "PensionCompanyBF='" + this.PensionCompanyBF.ToString() + "',";
            qry += "PensionSelf='" + this.PensionSelf.ToString() + "',";
            qry += "PensionCompany='" + this.PensionCompany.ToString() + "',";
            qry += "EmployeePIN=" + (string.IsNullOrWhiteSpace(this.EmployeePIN) ? "NULL," : "'" + Utils.ReplaceChars(this.EmployeePIN) + "',");
            qry += "NSSFSelf='" + this.NSSFSelf.ToString() + "',";
            qry += "NSSFCompany='" + this.NSSFCompany.ToString() + "',";
            qry += "Status=" + (string.IsNullOrWhiteSpace(this.Status) ? "NULL," : "'" + Utils.ReplaceChars(this.Status) + "',");
            qry += "NSSFSelfBF='" + this.NSSFSelfBF.ToString() + "',";
            qry += "NSSFCompanyBF='" + this.NSSFCompanyBF.ToString() + "',";
            qry += "DeductPensionSelfAs=" + (string.IsNullOrWhiteSpace(this.DeductPensionSelfAs) ? "NULL," : "'" + Utils.ReplaceChars(this.DeductPensionSelfAs) + "',");
            qry += "IsHoused=" + (this.IsHoused ? "'YES'," : "'NO',");
            qry += "PensionNo=" + (string.IsNullOrWhiteSpace(this.PensionNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PensionNo) + "',");
            qry += "CoopNo=" + (string.IsNullOrWhiteSpace(this.CoopNo) ? "NULL," : "'" + Utils.ReplaceChars(this.CoopNo) + "',");
            qry += "DeductPensionCompanyAs=" + (string.IsNullOrWhiteSpace(this.DeductPensionCompanyAs) ? "NULL," : "'" + Utils.ReplaceChars(this.DeductPensionCompanyAs) + "',");
            qry += "ProvidentSelfMode=" + (string.IsNullOrWhiteSpace(this.ProvidentSelfMode) ? "NULL," : "'" + Utils.ReplaceChars(this.ProvidentSelfMode) + "',");
            qry += "ProvidentCompanyMode=" + (string.IsNullOrWhiteSpace(this.ProvidentCompanyMode) ? "NULL," : "'" + Utils.ReplaceChars(this.ProvidentCompanyMode) + "',");
            // Provident keeps the Y/N convention here as well.
            qry += "Provident=" + (this.Provident ? "'Y'," : "'N',");
            qry += "ProvidentSelfBF='" + this.ProvidentSelfBF.ToString() + "',";
            qry += "ProvidentCompanyBF='" + this.ProvidentCompanyBF.ToString() + "',";
            qry += "ProvidentCompany='" + this.ProvidentCompany.ToString() + "',";
            qry += "ProvidentSelf='" + this.ProvidentSelf.ToString() + "',";
            qry += "StaffType=" + (string.IsNullOrWhiteSpace(this.StaffType) ? "NULL," : "'" + Utils.ReplaceChars(this.StaffType) + "',");
            // IsContract is written as 'Y' or 'N'.
            qry += "IsContract=" + (this.IsContract ? "'Y'," : "'N',");
            qry += "ContractDuration=" + (string.IsNullOrWhiteSpace(this.ContractDuration) ? "NULL," : "'" + Utils.ReplaceChars(this.ContractDuration) + "',");
            // Both contract dates are converted with ConvertUserDateToMySQLIfUserDate, unlike in
            // SaveAsNew.
            qry += "ContractStartDate=" + (string.IsNullOrWhiteSpace(this.ContractStartDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(this.ContractStartDate)) + "',");
            qry += "ContractEndDate=" + (string.IsNullOrWhiteSpace(this.ContractEndDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(this.ContractEndDate)) + "',");
            // Last SET assignment, written without a trailing comma; ContractExpired is stored as
            // text with no conversion.
            qry += "ContractExpired=" + (string.IsNullOrWhiteSpace(this.ContractExpired) ? "NULL" : "'" + Utils.ReplaceChars(this.ContractExpired) + "'");
            // The row is matched on RefPayrollNo, not on this.PayrollNo, so callers must pass the
            // number the row had when it was loaded; if no row matches, nothing is changed.
            qry += " WHERE PayrollNo ='" + Utils.ReplaceChars(RefPayrollNo) + "'";
            // Runs the assembled UPDATE through the DAL; the returned int is passed straight to
            // the caller without being checked here.
            return mDAL.ExecuteQuery(qry);
        }
    }
}
