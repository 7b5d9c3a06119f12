/*
 * Maps rows of Main.MembersAccountsRelationships to and from instances of this class. The table
 * has EmployerCode, PayrollNo, AccountNo and ClassCode columns. Each query method builds its SQL
 * by string concatenation and runs it with the DAL passed in. Reads also join Main.AccountsList to
 * fill AccountSysCode, while writes use only the other four properties. Every value placed into
 * the SQL first passes through Utils.ReplaceChars. The write and delete methods return whatever
 * mDAL.ExecuteQuery returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MembersAccountsRelationships
    {
        public string EmployerCode { get; set; }

        public string PayrollNo { get; set; }

        public string AccountNo { get; set; }

        /// <summary>
        /// Filled only by GetRecords, from AccountsList.sysCode; SaveAsNew and SaveAsEdit never
        /// write it.
        /// </summary>
        public string AccountSysCode { get; set; }

        public string ClassCode { get; set; }

        public MembersAccountsRelationships()
        { }

        /// <summary>
        /// Starts from every row with a non-null ClassCode and appends one equality filter for each
        /// non-blank argument, so blank arguments widen the result. For example, employerCode "E1"
        /// with the other three blank adds only AND A.EmployerCode='E1'.
        /// </summary>
        public List<MembersAccountsRelationships> GetRecords(DAL mDAL, string employerCode,
            string payrollNo, string accountNo, string classCode)
        {
            // The LEFT JOIN keeps relationship rows that have no AccountsList match on ClassCode
            // and AccountNo=UserCode. For those rows sysCode is DBNull, so AccountSysCode becomes
            // "". If several AccountsList rows match, the relationship row appears once per match.
            string query1 = "SELECT B.sysCode,A.EmployerCode,A.PayrollNo,A.AccountNo,A.ClassCode FROM Main.MembersAccountsRelationships A " +
                " LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.AccountNo=B.UserCode WHERE A.ClassCode IS NOT NULL ";
            if (!string.IsNullOrWhiteSpace(employerCode))
            {
                query1 = query1 + " AND A.EmployerCode='" + Utils.ReplaceChars(employerCode) + "'";
            }
            if (!string.IsNullOrWhiteSpace(payrollNo))
            {
                query1 = query1 + " AND A.PayrollNo='" + Utils.ReplaceChars(payrollNo) + "'";
            }
            if (!string.IsNullOrWhiteSpace(accountNo))
            {
                query1 = query1 + " AND A.AccountNo='" + Utils.ReplaceChars(accountNo) + "'";
            }
            if (!string.IsNullOrWhiteSpace(classCode))
            {
                query1 = query1 + " AND A.ClassCode='" + Utils.ReplaceChars(classCode) + "'";
            }
            using (DataTable dt = mDAL.GetRecordsAsDataTable(query1, "GetRecords"))
            {
                List<MembersAccountsRelationships> members = new List<MembersAccountsRelationships>();
                foreach (DataRow row in dt.Rows)
                {
                    MembersAccountsRelationships member = new MembersAccountsRelationships();

                    // Each DBNull column becomes "", so a NULL column and an empty column read
                    // back the same.
                    member.EmployerCode = Convert.ToString(row["EmployerCode"] == DBNull.Value ? "" : row["EmployerCode"]);
                    member.PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]);
                    member.AccountNo = Convert.ToString(row["AccountNo"] == DBNull.Value ? "" : row["AccountNo"]);
                    member.ClassCode = Convert.ToString(row["ClassCode"] == DBNull.Value ? "" : row["ClassCode"]);
                    member.AccountSysCode = Convert.ToString(row["sysCode"] == DBNull.Value ? "" : row["sysCode"]);

                    members.Add(member);
                }
                return members;
            }

        }

        /// <summary>
        /// Inserts the four relationship properties and writes SQL NULL for any that is null, empty
        /// or whitespace, so a blank PayrollNo is stored as NULL rather than ''. GetRecords skips
        /// rows whose ClassCode is NULL, so a row saved with a blank ClassCode will not be read
        /// back by it.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string insQry = "INSERT INTO Main.MembersAccountsRelationships(EmployerCode,PayrollNo,AccountNo,ClassCode)";
            insQry = insQry + "VALUES(";
            insQry = insQry + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            insQry = insQry + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL)" : "'" + Utils.ReplaceChars(ClassCode) + "')");

            return mDAL.ExecuteQuery(insQry, "SaveAsNew");
        }

        /// <summary>
        /// The classCode and accountNo arguments identify the existing rows while the properties
        /// hold the new values, so ClassCode and AccountNo themselves can be changed. The WHERE
        /// clause does not include EmployerCode or PayrollNo, so every row with that class and
        /// account pair receives the same four values.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string classCode, string accountNo)
        {
            string updQry = " UPDATE Main.MembersAccountsRelationships SET ";
            updQry = updQry + "EmployerCode=" + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
            updQry = updQry + "PayrollNo=" + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
            updQry = updQry + "AccountNo=" + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            updQry = updQry + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL" : "'" + Utils.ReplaceChars(ClassCode) + "'");
            updQry = updQry + " WHERE ClassCode ='" + Utils.ReplaceChars(classCode) + "' AND AccountNo ='" + Utils.ReplaceChars(accountNo) + "'";

            return mDAL.ExecuteQuery(updQry, "SaveAsEdit");
        }

        /// <summary>
        /// Removes every row with this class and account pair, whatever its employer and payroll
        /// number.
        /// </summary>
        public int Delete(DAL mDAL, string classCode, string accountNo)
        {
            string delQry = "DELETE FROM Main.MembersAccountsRelationships WHERE ClassCode='" + Utils.ReplaceChars(classCode) + "' AND AccountNo='" + Utils.ReplaceChars(accountNo) + "'";

            return mDAL.ExecuteQuery(delQry, "Delete");
        }

        /// <summary>
        /// Removes only the rows matching all four values. Blank arguments are compared as quoted
        /// strings rather than as NULL, so they cannot match rows stored with NULL in that column.
        /// </summary>
        public int Delete(DAL mDAL, string classCode, string accountNo, string employerCode, string payrollNo)
        {
            string delQry = "DELETE FROM Main.MembersAccountsRelationships WHERE ClassCode='" + Utils.ReplaceChars(classCode) + "' AND AccountNo='" + Utils.ReplaceChars(accountNo) +
                "' AND EmployerCode='" + Utils.ReplaceChars(employerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(payrollNo) + "'";

            return mDAL.ExecuteQuery(delQry, "Delete");
        }

        /// <summary>
        /// Takes the account number from this instance's AccountNo property rather than from a
        /// parameter. If Utils.StringIsNullOrWhiteSpace reports it empty, it throws a plain
        /// Exception before any SQL is built. The other three values come from the arguments.
        /// </summary>
        public int Delete(DAL mDAL, string classCode, string employerCode, string payrollNo)
        {
            if (Utils.StringIsNullOrWhiteSpace(AccountNo))
            {
                throw new Exception("MAR A/C no cannot be empty/null");
            }
            string delQry = " DELETE FROM Main.MembersAccountsRelationships WHERE " +
                " ClassCode='" + Utils.ReplaceChars(classCode) + "' AND AccountNo='" + Utils.ReplaceChars(AccountNo) +
                "' AND EmployerCode='" + Utils.ReplaceChars(employerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(payrollNo) + "'";

            return mDAL.ExecuteQuery(delQry, "Delete");
        }
    }
}
