/*
 * Loads rows of Main.CompanyMembers into objects and writes an object's properties back as INSERT,
 * UPDATE or DELETE statements, each query going through the DAL passed into the method. Each
 * statement is built as text: a non-blank value goes through ReplaceChars and is wrapped in single
 * quotes, and a blank one becomes SQL NULL. GetRecords, SaveAsEdit and both Delete overloads pick
 * rows by the EmployerCode and PayrollNo pair, and the second Delete also narrows by IDNumber. All
 * properties are strings, so dates and flags travel as text between the table and callers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /* 
    * 
    * CompanyMembers Table DESC;
    * 	
    * FIELD	            TYPE	    NULL    KEY 
    * MemberName	        varchar(150)	YES	 
    * IDNumber	            varchar(10)	YES	 
    * DesignationCode	    varchar(5)	YES	 
    * IsSignatory	        char(1)	YES	 
    * DOB	                date	YES	 
    * RefID	            varchar(10)     NO	 
    * EmployerCode	        varchar(15)	YES	 
    * PayrollNo	        varchar(20)	YES	 
    * PinNo	            varchar(30)	YES	 
    * VatNo	            varchar(32)	YES	 
    * PhoneNo	            varchar(20)	YES	 
    * EMail	            varchar(50)	YES	 
    * Address	            varchar(30) YES	
    */
    public class CompanyMembers
    {
        /// <summary>
        /// Private, so only GetRecords fills it. It is left out of the INSERT, and SaveAsEdit keeps
        /// the stored value when it is blank, as it is on a newly constructed object.
        /// </summary>
        private string RefID { get; set; }
        public String EmployerCode { get; set; }
        public String PayrollNo { get; set; }
        public String PinNo { get; set; }
        public String VatNo { get; set; }
        public String PhoneNo { get; set; }
        public String EMail { get; set; }
        public String Address { get; set; }
        public String MemberName { get; set; }
        public String IDNumber { get; set; }
        public String DesignationCode { get; set; }
        public String IsSignatory { get; set; }
        /// <summary>
        /// Holds the date as text. GetRecords gives it in day/month/year form, so a stored
        /// 1990-03-07 reads as "07/03/1990".
        /// </summary>
        public String DOB { get; set; }

        //Get Table Records as  CompanyMembers objects. 
        public List<CompanyMembers> GetRecords(DAL mDAL, String employerCode, String payrollNo)
        {
            //start with with a where clause so as to easily append sql query constructs
            String query = "SELECT RefID,EmployerCode,PayrollNo,PinNo,VatNo,PhoneNo,EMail,Address,MemberName,IDNumber,DesignationCode,IsSignatory,CAST(DATE_FORMAT(DOB,'%d/%m/%Y') AS CHAR) AS DOB FROM Main.CompanyMembers WHERE  PayrollNo IS NOT NULL ";
            // The fixed PayrollNo IS NOT NULL condition lets each optional filter start with AND,
            // and it also means rows without a payroll number are never returned. With both
            // arguments blank, every row that has a payroll number comes back.
            if (!employerCode.StringIsNullOrWhiteSpace()) //if passed in argument employerCode string is not NullOrWhiteSpace
            {
                query += " AND EmployerCode='" + employerCode.ReplaceChars() + "'";
            }
            if (!payrollNo.StringIsNullOrWhiteSpace()) //if passed in argument payrollNo string is not NullOrWhiteSpace
            {
                query += " AND PayrollNo='" + payrollNo.ReplaceChars() + "'";
            }
            // The DataTable is disposed when the block ends, after all rows have been copied into
            // plain objects.
            using(var dtFromDb = mDAL.GetRecordsAsDataTable(query)) //get datatable from db
            {
                // Stays empty when the query matches no rows, so callers get an empty list rather
                // than null.
                var classObjList = new List<CompanyMembers>(); // New List Of Classes
                foreach (DataRow dr in dtFromDb.Rows)
                {
                    //Let Us Map Row By Row From Table To List of Classes
                    var classObj = new CompanyMembers();
                    // Each column that is NULL in the database becomes an empty string, so no
                    // property of a returned object is null.
                    classObj.RefID = Convert.ToString(dr["RefID"] == DBNull.Value?"":dr["RefID"]);
                    classObj.EmployerCode=Convert.ToString(dr["EmployerCode"] == DBNull.Value?"":dr["EmployerCode"]);
                    classObj.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                    classObj.PinNo = Convert.ToString(dr["PinNo"] == DBNull.Value ? "" : dr["PinNo"]);
                    classObj.VatNo = Convert.ToString(dr["VatNo"] == DBNull.Value ? "" : dr["VatNo"]);
                    classObj.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
                    classObj.EMail = Convert.ToString(dr["EMail"] == DBNull.Value ? "" : dr["EMail"]);
                    classObj.Address = Convert.ToString(dr["Address"] == DBNull.Value ? "" : dr["Address"]);
                    classObj.MemberName=Convert.ToString(dr["MemberName"] == DBNull.Value?"":dr["MemberName"]);
                    classObj.IDNumber= Convert.ToString(dr["IDNumber"] == DBNull.Value ? "" : dr["IDNumber"]);
                    classObj.DesignationCode = Convert.ToString(dr["DesignationCode"] == DBNull.Value ? "" : dr["DesignationCode"]);
                    classObj.IsSignatory=Convert.ToString(dr["IsSignatory"] == DBNull.Value?"":dr["IsSignatory"]);
                    // DOB arrives already formatted by DATE_FORMAT and cast to CHAR, so it is
                    // copied as plain text.
                    classObj.DOB = Convert.ToString(dr["DOB"] == DBNull.Value ? "" : dr["DOB"]);
                    classObjList.Add(classObj);
                }
                return classObjList; //return results
            }
        }

        //SaveAsNew New CompanyMembers Method
        public int SaveAsNew(DAL mDAL)
        {
            // RefID is not among the inserted columns, so this object's RefID plays no part in an
            // insert.
            string query = "INSERT INTO Main.CompanyMembers(EmployerCode,PayrollNo,PinNo,VatNo,PhoneNo,EMail,Address,MemberName,IDNumber,DesignationCode,IsSignatory,DOB)VALUES(";
            // The order of the VALUES entries must match the column list above. Only the last
            // value closes with ")" instead of a comma.
            query += (String.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + EmployerCode.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + PayrollNo.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(PinNo) ? "NULL," : "'" + PinNo.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(VatNo) ? "NULL," : "'" + VatNo.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + PhoneNo.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + EMail.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Address.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(MemberName) ? "NULL," : "'" + MemberName.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + IDNumber.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(DesignationCode) ? "NULL," : "'" + DesignationCode.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(IsSignatory) ? "NULL," : "'" + IsSignatory.ReplaceChars() + "',");
            // DOB is inserted as given, without the Utils date conversion that SaveAsEdit applies,
            // so its text must already be in a form the database accepts.
            query += (String.IsNullOrWhiteSpace(DOB) ? "NULL)" : "'" + DOB.ReplaceChars() + "')");
            // Returns whatever ExecuteQuery reports for the statement.
            return mDAL.ExecuteQuery(query);
        }

        //SaveAsEdit Edit CompanyMembers Method
        public int SaveAsEdit(DAL mDAL, String employerCode, String payrollNo)
        {
            String query = " UPDATE Main.CompanyMembers SET ";
            // A blank RefID yields "RefID=RefID", which assigns the column to itself so the stored
            // value is kept. Every other blank field is set to NULL instead, so an edit overwrites
            // all the remaining columns.
            query += "RefID=" + (String.IsNullOrWhiteSpace(RefID) ? "RefID," : "'" + RefID.ReplaceChars() + "',");
            query += "EmployerCode=" + (String.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + EmployerCode.ReplaceChars() + "',");
            query += "PayrollNo=" + (String.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + PayrollNo.ReplaceChars() + "',");
            query += "PinNo=" + (String.IsNullOrWhiteSpace(PinNo) ? "NULL," : "'" + PinNo.ReplaceChars() + "',");
            query += "VatNo=" + (String.IsNullOrWhiteSpace(VatNo) ? "NULL," : "'" + VatNo.ReplaceChars() + "',");
            query += "PhoneNo=" + (String.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + PhoneNo.ReplaceChars() + "',");
            query += "EMail=" + (String.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + EMail.ReplaceChars() + "',");
            query += "Address=" + (String.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Address.ReplaceChars() + "',");
            query += "MemberName=" + (String.IsNullOrWhiteSpace(MemberName) ? "NULL," : "'" + MemberName.ReplaceChars() + "',");
            query += "IDNumber=" + (String.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + IDNumber.ReplaceChars() + "',");
            query += "DesignationCode=" + (String.IsNullOrWhiteSpace(DesignationCode) ? "NULL," : "'" + DesignationCode.ReplaceChars() + "',");
            query += "IsSignatory=" + (String.IsNullOrWhiteSpace(IsSignatory) ? "NULL," : "'" + IsSignatory.ReplaceChars() + "',");
            // DOB is the last assignment, so it has no trailing comma. Unlike in SaveAsNew, its
            // value passes through Utils.ConvertUserDateToMySQLIfUserDate before it is quoted.
            query += "DOB=" + (String.IsNullOrWhiteSpace(DOB) ? "NULL" : "'" + Utils.ConvertUserDateToMySQLIfUserDate(DOB).ReplaceChars() + "'");
            // The row is found by the method's arguments, not by the object's own EmployerCode and
            // PayrollNo, so an edit can change those key values. Every row matching the pair is
            // updated.
            query += " WHERE EmployerCode ='" + employerCode.ReplaceChars() + "' AND PayrollNo='" + payrollNo.ReplaceChars()+"'"  ;

            return mDAL.ExecuteQuery(query);
        }

        //Delete CompanyMembers Object using the Primary Key
        public int Delete(DAL mDAL, String employerCode, String payrollNo)
        {
            // Both keys are required. A blank one throws before any SQL is built, so the DELETE
            // never runs with a missing filter.
            if (employerCode.StringIsNullOrWhiteSpace()||payrollNo.StringIsNullOrWhiteSpace()) //if passed in argument employerCode or payrollNo string is NullOrWhiteSpace
            {
                throw new Exception("Provide a valid EmpCode/PayrollNo reference to delete CompanyMembers"); //Raise an error if it does not contain valid data
            }
            String query = "DELETE FROM Main.CompanyMembers ";
            // Removes every row with this EmployerCode and PayrollNo pair, whatever its IDNumber.
            query+=" WHERE EmployerCode ='" + employerCode.ReplaceChars() + "' AND PayrollNo='" + payrollNo.ReplaceChars() + "'";
            return mDAL.ExecuteQuery(query);
        }

        //Delete CompanyMembers Object using the Primary Key
        public int Delete(DAL mDAL, String employerCode, String payrollNo,String idNumber)
        {
            // Same check as the two-key overload, extended to IDNumber. The error message still
            // names only EmpCode and PayrollNo.
            if (employerCode.StringIsNullOrWhiteSpace() || payrollNo.StringIsNullOrWhiteSpace()||idNumber.StringIsNullOrWhiteSpace()) //if passed in argument employerCode, payrollNo or idNumber string is NullOrWhiteSpace
            {
                throw new Exception("Provide a valid EmpCode/PayrollNo reference to delete CompanyMembers"); //Raise an error if it does not contain valid data
            }
            String query = "DELETE FROM Main.CompanyMembers ";
            // Adding IDNumber to the filter deletes only members with that ID under the pair and
            // leaves others that share the same employer and payroll number.
            query += " WHERE EmployerCode ='" + employerCode.ReplaceChars() + "' AND PayrollNo='" + payrollNo.ReplaceChars() + "' AND IDNumber='"+idNumber.ReplaceChars()+"'";
            return mDAL.ExecuteQuery(query);
        }
    }
}
