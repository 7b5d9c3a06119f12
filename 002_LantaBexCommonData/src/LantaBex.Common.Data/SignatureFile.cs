/*
 * Reads and writes Main.SignatureFile rows keyed by employer code and payroll number, with a
 * picture extension per row. GetRecords loads EmployerCode, PayrollNo and PictureExt for the whole
 * table into new instances. SaveAsNew and SaveAsEdit build INSERT and UPDATE text from the
 * instance's properties and run it through the DAL passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SignatureFile
    {
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string Membersignature { get; set; }
        public string PictureExt { get; set; }
        public SignatureFile() { }

        /// <summary>
        /// Returns every row unfiltered; null columns become empty strings.
        /// </summary>
        public List<SignatureFile> GetRecords(DAL mDAL)
        {
            string SQL;

            SQL = "SELECT EmployerCode,PayrollNo,PictureExt FROM Main.SignatureFile";

            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(SQL))
            {
                List<SignatureFile> cList = new List<SignatureFile>();
                foreach (DataRow dr in dtbl.Rows)
                {
                    SignatureFile SignatureFile = new SignatureFile();
                    SignatureFile.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    SignatureFile.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                    SignatureFile.PictureExt = Convert.ToString(dr["PictureExt"] == DBNull.Value ? "" : dr["PictureExt"]);
                    cList.Add(SignatureFile);
                }
                return cList;
            }
        }

         public int SaveAsNew(DAL mDAL)
        {
            string SQL = "INSERT INTO Main.SignatureFile(EmployerCode,PayrollNo,PictureExt)VALUES(";
            SQL += string.IsNullOrWhiteSpace(EmployerCode)  ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',";
            SQL += string.IsNullOrWhiteSpace(PayrollNo)  ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',";
            // A blank PictureExt is stored as an empty string rather than NULL, unlike the two key
            // columns.
            SQL += string.IsNullOrWhiteSpace(PictureExt)  ? "'')" : "'" + Utils.ReplaceChars(PictureExt) + "')";
            return mDAL.ExecuteQuery(SQL);
        }

        /// <summary>
        /// The row is found by RefEmployerCode and RefPayrollNo. The key columns can be changed by
        /// setting the properties to new values and passing the old ones here.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string RefEmployerCode,string RefPayrollNo)
        {
            string SQL = " UPDATE Main.SignatureFile SET ";
            SQL = SQL + "EmployerCode=" + (string.IsNullOrWhiteSpace(EmployerCode)  ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
            SQL = SQL + "PayrollNo=" + (string.IsNullOrWhiteSpace(PayrollNo)  ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
            // The same empty-string rule as in SaveAsNew applies to PictureExt here.
            SQL = SQL + "PictureExt=" + (string.IsNullOrWhiteSpace(PictureExt)  ? "''" : "'" + Utils.ReplaceChars(PictureExt) + "'");
            SQL = SQL + " WHERE EmployerCode='" + Utils.ReplaceChars(RefEmployerCode) + "' AND PayrollNo ='" + Utils.ReplaceChars(RefPayrollNo) + "'";
            return mDAL.ExecuteQuery(SQL);
        }
    }
}
