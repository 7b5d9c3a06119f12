/*
 * Reads and writes employer records in the Main.Employer table, with every column held as text.
 * GetRecords returns either all employers or just the one whose code is given. SaveAsNew inserts
 * the current property values. SaveAsEdit overwrites every column of the row found by a reference
 * code, so it can also change the employer code. Blank properties are stored as NULL, and NULL
 * columns read back as "".
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    #region Main
    public class Employer
    {
        #region GetSet 
        public string EmployerCode { get; set; }
        public string EmployerName { get; set; }
        public string EmployerAddress { get; set; }
        /// <summary>
        /// Stored and read as text, not as a number; a blank value is saved as NULL.
        /// </summary>
        public string RetirementAge { get; set; }
        public string PrdAccount { get; set; }
        public string ContactMan { get; set; }
        public string Phone { get; set; }
        public string Town { get; set; }
        public string PhysicalAddress { get; set; }
        public string EmailAddress { get; set; }
        public string Salaried { get; set; }

        #endregion GetSet

        #region Constructors 
        public Employer() { }
        #endregion Constructors
        #region Getters 
        /// <summary>
        /// When employerCode is null or blank, every employer is returned. The IS NOT NULL
        /// condition is always true for real rows and lets the optional filter be appended with
        /// AND.
        /// </summary>
        public List<Employer> GetRecords(DAL mDAL, string employerCode = null) {
            string strQry = "SELECT EmployerCode,EmployerName,EmployerAddress,RetirementAge,PrdAccount,ContactMan,Phone,Town,PhysicalAddress,EmailAddress,Salaried FROM Main.Employer WHERE EmployerCode IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(employerCode)) {
                strQry += " AND EmployerCode='" + Utils.ReplaceChars(employerCode) + "'";
            }
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry)) {
                List<Employer> list = new List<Employer>();
                foreach (DataRow dr in dt.Rows) {
                    Employer record = new Employer();
                    // Every column is text, so each NULL becomes "" and no numeric conversion can
                    // fail here.
                    record.EmployerCode = System.Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    record.EmployerName = System.Convert.ToString(dr["EmployerName"] == DBNull.Value ? "" : dr["EmployerName"]);
                    record.EmployerAddress = System.Convert.ToString(dr["EmployerAddress"] == DBNull.Value ? "" : dr["EmployerAddress"]);
                    record.RetirementAge = System.Convert.ToString(dr["RetirementAge"] == DBNull.Value ? "" : dr["RetirementAge"]);
                    record.PrdAccount = System.Convert.ToString(dr["PrdAccount"] == DBNull.Value ? "" : dr["PrdAccount"]);
                    record.ContactMan = System.Convert.ToString(dr["ContactMan"] == DBNull.Value ? "" : dr["ContactMan"]);
                    record.Phone = System.Convert.ToString(dr["Phone"] == DBNull.Value ? "" : dr["Phone"]);
                    record.Town = System.Convert.ToString(dr["Town"] == DBNull.Value ? "" : dr["Town"]);
                    record.PhysicalAddress = System.Convert.ToString(dr["PhysicalAddress"] == DBNull.Value ? "" : dr["PhysicalAddress"]);
                    record.EmailAddress = System.Convert.ToString(dr["EmailAddress"] == DBNull.Value ? "" : dr["EmailAddress"]);
                    record.Salaried = System.Convert.ToString(dr["Salaried"] == DBNull.Value ? "" : dr["Salaried"]);
                    list.Add(record);
                }
                return list;
            }

        }
        #endregion Getters

        #region Setters
        /// <summary>
        /// The order of the values must follow the column list exactly, and the Salaried value
        /// closes the parenthesis. A blank EmployerCode is inserted as NULL, and GetRecords does
        /// not return rows whose code is NULL.
        /// </summary>
        public int SaveAsNew(DAL mDAL) {
            string strQry = "INSERT INTO Main.Employer(EmployerCode,EmployerName,EmployerAddress,RetirementAge,PrdAccount,ContactMan,Phone,Town,PhysicalAddress,EmailAddress,Salaried)VALUES(";
            strQry += string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',";
            strQry += string.IsNullOrWhiteSpace(EmployerName) ? "NULL," : "'" + Utils.ReplaceChars(EmployerName) + "',";
            strQry += string.IsNullOrWhiteSpace(EmployerAddress) ? "NULL," : "'" + Utils.ReplaceChars(EmployerAddress) + "',";
            strQry += string.IsNullOrWhiteSpace(RetirementAge) ? "NULL," : "'" + Utils.ReplaceChars(RetirementAge) + "',";
            strQry += string.IsNullOrWhiteSpace(PrdAccount) ? "NULL," : "'" + Utils.ReplaceChars(PrdAccount) + "',";
            strQry += string.IsNullOrWhiteSpace(ContactMan) ? "NULL," : "'" + Utils.ReplaceChars(ContactMan) + "',";
            strQry += string.IsNullOrWhiteSpace(Phone) ? "NULL," : "'" + Utils.ReplaceChars(Phone) + "',";
            strQry += string.IsNullOrWhiteSpace(Town) ? "NULL," : "'" + Utils.ReplaceChars(Town) + "',";
            strQry += string.IsNullOrWhiteSpace(PhysicalAddress) ? "NULL," : "'" + Utils.ReplaceChars(PhysicalAddress) + "',";
            strQry += string.IsNullOrWhiteSpace(EmailAddress) ? "NULL," : "'" + Utils.ReplaceChars(EmailAddress) + "',";
            strQry += string.IsNullOrWhiteSpace(Salaried) ? "NULL)" : "'" + Utils.ReplaceChars(Salaried) + "')";
            return mDAL.ExecuteQuery(strQry);
        }

        /// <summary>
        /// RefEmployerCode identifies the existing row, while the EmployerCode property is written
        /// as its new value. To rename an employer, set the property to the new code and pass the
        /// old code here. A blank property sets the code to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefEmployerCode) {
            string strQry = " UPDATE Main.Employer SET ";
            strQry += "EmployerCode=" + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
            strQry += "EmployerName=" + (string.IsNullOrWhiteSpace(EmployerName) ? "NULL," : "'" + Utils.ReplaceChars(EmployerName) + "',");
            strQry += "EmployerAddress=" + (string.IsNullOrWhiteSpace(EmployerAddress) ? "NULL," : "'" + Utils.ReplaceChars(EmployerAddress) + "',");
            strQry += "RetirementAge=" + (string.IsNullOrWhiteSpace(RetirementAge) ? "NULL," : "'" + Utils.ReplaceChars(RetirementAge) + "',");
            strQry += "PrdAccount=" + (string.IsNullOrWhiteSpace(PrdAccount) ? "NULL," : "'" + Utils.ReplaceChars(PrdAccount) + "',");
            strQry += "ContactMan=" + (string.IsNullOrWhiteSpace(ContactMan) ? "NULL," : "'" + Utils.ReplaceChars(ContactMan) + "',");
            strQry += "Phone=" + (string.IsNullOrWhiteSpace(Phone) ? "NULL," : "'" + Utils.ReplaceChars(Phone) + "',");
            strQry += "Town=" + (string.IsNullOrWhiteSpace(Town) ? "NULL," : "'" + Utils.ReplaceChars(Town) + "',");
            strQry += "PhysicalAddress=" + (string.IsNullOrWhiteSpace(PhysicalAddress) ? "NULL," : "'" + Utils.ReplaceChars(PhysicalAddress) + "',");
            strQry += "EmailAddress=" + (string.IsNullOrWhiteSpace(EmailAddress) ? "NULL," : "'" + Utils.ReplaceChars(EmailAddress) + "',");
            strQry += "Salaried=" + (string.IsNullOrWhiteSpace(Salaried) ? "NULL" : "'" + Utils.ReplaceChars(Salaried) + "'");
            // Only rows whose code equals RefEmployerCode are changed.
            strQry += " WHERE EmployerCode ='" + Utils.ReplaceChars(RefEmployerCode) + "'";
            return mDAL.ExecuteQuery(strQry);
        }

        #endregion Setters

    }
    #endregion Main


}
