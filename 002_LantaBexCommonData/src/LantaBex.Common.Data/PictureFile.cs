/*
 * Maps rows of Main.PictureFile, keyed by EmployerCode and PayrollNo, to and from objects of this
 * class. GetRecords builds a SELECT with optional employer and payroll filters and converts each
 * row, turning Y/N text flags into booleans. SaveAsNew and SaveAsEdit write those booleans back as
 * 'Y' or 'N'. MemberPicture appears in none of the queries, so it stays null on loaded objects and
 * these methods never save it.
 */
using System;
using System.Collections.Generic;
using System.Data;

using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class PictureFile
    {
        public string EmployerCode {get;set;}
        public string PayrollNo {get;set;}
        public string MemberPicture {get;set;}
        public string PictureExt {get;set;}
        public decimal SinkingFund {get;set;}
        public decimal SharesDeduction {get;set;}
        public decimal OldDeduction {get;set;} 
        public bool Guarantees {get;set;}
        public bool RestrictedStatement {get;set;}
        public string DateOfChange {get;set;}

        public PictureFile() { }

        public List<PictureFile> GetRecords(DAL mDAL, string EmpCode, string PayNo)
        {
            string sqlQuery;
            // MemberPicture is left out of the column list, so loaded objects carry only the
            // picture extension. The PayrollNo IS NOT NULL clause supplies a WHERE to which each
            // optional filter can be appended with AND.
            sqlQuery = "SELECT EmployerCode,PayrollNo,PictureExt,SinkingFund,SharesDeduction,OldDeduction,Guarantees,RestrictedStatement,DateOfChange FROM Main.PictureFile WHERE PayrollNo IS NOT NULL ";
            // Blank filters are skipped, so passing null for both returns every row that has a
            // payroll number. Passing only PayNo matches that number under any employer.
            if (Utils.StringIsNullOrWhiteSpace(EmpCode) == false)
            {
                sqlQuery = sqlQuery + " AND EmployerCode='" + Utils.ReplaceChars(EmpCode) + "'";
            }
            if (Utils.StringIsNullOrWhiteSpace(PayNo) == false)
            {
                sqlQuery = sqlQuery + " AND PayrollNo='" + Utils.ReplaceChars(PayNo) + "'";
            }
            using (DataTable recordsTbl = mDAL.GetRecordsAsDataTable(sqlQuery))
            {
                List<PictureFile> PictureFileRecords = new List<PictureFile>();
                foreach (DataRow aRow in recordsTbl.Rows)
                {
                    PictureFile PictureFileRecord = new PictureFile();

                    PictureFileRecord.EmployerCode = Convert.ToString(aRow["EmployerCode"] == DBNull.Value ? "" : aRow["EmployerCode"]);
                    PictureFileRecord.PayrollNo = Convert.ToString(aRow["PayrollNo"] == DBNull.Value ? "" : aRow["PayrollNo"]);
                    PictureFileRecord.PictureExt = Convert.ToString(aRow["PictureExt"] == DBNull.Value ? "" : aRow["PictureExt"]);
                    PictureFileRecord.SinkingFund = Convert.ToDecimal(aRow["SinkingFund"] == DBNull.Value ? "0" : aRow["SinkingFund"]);
                    PictureFileRecord.SharesDeduction = Convert.ToDecimal(aRow["SharesDeduction"] == DBNull.Value ? "0" : aRow["SharesDeduction"]);
                    PictureFileRecord.OldDeduction = Convert.ToDecimal(aRow["OldDeduction"] == DBNull.Value ? "0" : aRow["OldDeduction"]);

                    // A NULL Guarantees counts as "Y" and becomes true, while a NULL
                    // RestrictedStatement counts as "N" and becomes false. Any text other than Y,
                    // compared without regard to case, gives false.
                    PictureFileRecord.Guarantees = Utils.EqualsIgnoreCase(Convert.ToString(aRow["Guarantees"] == DBNull.Value ? "Y" : aRow["Guarantees"]), "Y") ? true : false;
                    PictureFileRecord.RestrictedStatement = Utils.EqualsIgnoreCase(Convert.ToString(aRow["RestrictedStatement"] == DBNull.Value ? "N" : aRow["RestrictedStatement"]), "Y") ? true : false;
                    // DateOfChange stays in the column's string form and is not parsed as a date.
                    PictureFileRecord.DateOfChange = Convert.ToString(aRow["DateOfChange"] == DBNull.Value ? "" : aRow["DateOfChange"]);

                    PictureFileRecords.Add(PictureFileRecord);
                }
                return PictureFileRecords;
            }

        }


        public int SaveAsNew(DAL mDAL)
        {
            string sqlQuery;
            sqlQuery = "INSERT INTO Main.PictureFile(EmployerCode,PayrollNo,PictureExt,SinkingFund,SharesDeduction,OldDeduction,Guarantees,RestrictedStatement,DateOfChange)VALUES(";
            sqlQuery += string.IsNullOrWhiteSpace(this.EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(this.EmployerCode) + "',";
            sqlQuery += string.IsNullOrWhiteSpace(this.PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PayrollNo) + "',";
            // A blank PictureExt is stored as an empty string, not NULL, unlike the key columns
            // before it.
            sqlQuery += string.IsNullOrWhiteSpace(this.PictureExt) ? "''," : "'" + Utils.ReplaceChars(this.PictureExt) + "',";
            // The three amounts have no NULL branch and are always written quoted, so a new object
            // writes 0 for each.
            sqlQuery = sqlQuery + "'" + Utils.ReplaceChars(this.SinkingFund) + "',";
            sqlQuery = sqlQuery + "'" + Utils.ReplaceChars(this.SharesDeduction) + "',";
            sqlQuery = sqlQuery + "'" + Utils.ReplaceChars(this.OldDeduction) + "',";
            // Booleans go back as 'Y' or 'N'. A row read with a NULL Guarantees therefore comes
            // back as 'Y' once it is saved again.
            sqlQuery += Guarantees ? "'Y'," : "'N',";
            sqlQuery += RestrictedStatement ? "'Y'," : "'N',";
            // This value closes the VALUES list, which is why both branches end with a
            // parenthesis.
            sqlQuery += string.IsNullOrWhiteSpace(this.DateOfChange) ? "NULL)" : "'" + Utils.ReplaceChars(this.DateOfChange) + "')";

            return mDAL.ExecuteQuery(sqlQuery);

        }


        /// <summary>
        /// RefEmployerCode and RefPayrollNo identify the existing row, and both must match. Because
        /// of this, the SET list can change the key columns themselves.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string RefEmployerCode,string RefPayrollNo)
        {
            string sqlQuery;
            sqlQuery = "UPDATE Main.PictureFile SET ";
            sqlQuery = sqlQuery + "EmployerCode=" + (string.IsNullOrWhiteSpace(this.EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(this.EmployerCode) + "',");
            sqlQuery = sqlQuery + "PayrollNo=" + (string.IsNullOrWhiteSpace(this.PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(this.PayrollNo) + "',");
            sqlQuery = sqlQuery + "PictureExt=" + (string.IsNullOrWhiteSpace(this.PictureExt) ? "''," : "'" + Utils.ReplaceChars(this.PictureExt) + "',");
            sqlQuery = sqlQuery + "SinkingFund='" + Utils.ReplaceChars(this.SinkingFund) + "',";
            sqlQuery = sqlQuery + "SharesDeduction='" + Utils.ReplaceChars(this.SharesDeduction) + "',";
            sqlQuery = sqlQuery + "OldDeduction='" + Utils.ReplaceChars(this.OldDeduction) + "',";
            sqlQuery = sqlQuery + "Guarantees=" + (this.Guarantees ? "'Y'," : "'N',");
            sqlQuery = sqlQuery + "RestrictedStatement=" + (this.RestrictedStatement ? "'Y'," : "'N',");
            // The last SET item has no trailing comma because the WHERE clause follows directly.
            sqlQuery = sqlQuery + "DateOfChange=" + (string.IsNullOrWhiteSpace(this.DateOfChange) ? "NULL" : "'" + Utils.ReplaceChars(this.DateOfChange) + "'");

            sqlQuery = sqlQuery + " WHERE EmployerCode='" + Utils.ReplaceChars(RefEmployerCode) + "' AND PayrollNo ='" + Utils.ReplaceChars(RefPayrollNo) + "'";

            return mDAL.ExecuteQuery(sqlQuery);

        }
    }
}
