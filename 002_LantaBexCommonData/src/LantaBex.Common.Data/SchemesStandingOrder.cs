/*
 * Maps Main.SchemesStandingOrder rows to objects and back, covering string, integer and decimal
 * columns, through SQL text built by concatenation and run by the caller's DAL. GetRecords can
 * narrow the result to one DocNum and fills new instances with defaults for missing values.
 * SaveAsNew and SaveAsEdit read the current instance's eleven properties, so those must be set
 * before a save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SchemesStandingOrder
    {
        //Fields/Properties
        public int TransNum { get; set; }
        public string DocNum { get; set; }
        public string SchemeType { get; set; }
        public string SchemeCode { get; set; }
        public string SchemeName { get; set; }
        public decimal RequiredAmount { get; set; }
        public decimal SetAmount { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string BosaAccount { get; set; }
        public string DistributeToInterestAndLoan { get; set; }
        
        public SchemesStandingOrder() { }


        /// <summary>
        /// With a blank docNo, every row with a non-null TransNum is returned. Otherwise only rows
        /// whose DocNum matches come back, as a list, since any number of rows can match one
        /// DocNum.
        /// </summary>
        public List<SchemesStandingOrder> GetRecords(DAL mDAL, string docNo)
        {
            string sqlString = "SELECT TransNum,DocNum,SchemeType,SchemeCode,SchemeName,RequiredAmount,SetAmount,EmployerCode,PayrollNo,BosaAccount,DistributeToInterestAndLoan FROM Main.SchemesStandingOrder" +
                " WHERE TransNum IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(docNo))
                sqlString += " AND DocNum='" + Utils.ReplaceChars(docNo) + "'";


            using (DataTable dt = mDAL.GetRecordsAsDataTable(sqlString, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SchemesStandingOrder.cs", 30))
            {
                List<SchemesStandingOrder> rows = new List<SchemesStandingOrder>();
                foreach (DataRow dr in dt.Rows)
                {
                    SchemesStandingOrder row = new SchemesStandingOrder();
                    // Numeric DBNull values are replaced by the string "0", which Convert.ToInt32
                    // and Convert.ToDecimal turn into 0. A missing TransNum, RequiredAmount or
                    // SetAmount therefore reads as zero.
                    row.TransNum = Convert.ToInt32((dr["TransNum"] == System.DBNull.Value) ? "0" : dr["TransNum"]);
                    row.DocNum = Convert.ToString((dr["DocNum"] == System.DBNull.Value) ? "" : dr["DocNum"]);
                    row.SchemeType = Convert.ToString((dr["SchemeType"] == System.DBNull.Value) ? "" : dr["SchemeType"]);
                    row.SchemeCode = Convert.ToString((dr["SchemeCode"] == System.DBNull.Value) ? "" : dr["SchemeCode"]);
                    row.SchemeName = Convert.ToString((dr["SchemeName"] == System.DBNull.Value) ? "" : dr["SchemeName"]);
                    row.RequiredAmount = Convert.ToDecimal((dr["RequiredAmount"] == System.DBNull.Value) ? "0" : dr["RequiredAmount"]);
                    row.SetAmount = Convert.ToDecimal((dr["SetAmount"] == System.DBNull.Value) ? "0" : dr["SetAmount"]);
                    row.EmployerCode = Convert.ToString((dr["EmployerCode"] == System.DBNull.Value) ? "" : dr["EmployerCode"]);
                    row.PayrollNo = Convert.ToString((dr["PayrollNo"] == System.DBNull.Value) ? "" : dr["PayrollNo"]);
                    row.BosaAccount = Convert.ToString((dr["BosaAccount"] == System.DBNull.Value) ? "" : dr["BosaAccount"]);
                    // A missing DistributeToInterestAndLoan reads as "N" rather than "", unlike
                    // the other string columns.
                    row.DistributeToInterestAndLoan = Convert.ToString((dr["DistributeToInterestAndLoan"] == System.DBNull.Value) ? "N" : dr["DistributeToInterestAndLoan"]);

                    rows.Add(row);
                }
                return rows;

            }
        }
        public int SaveAsNew(DAL mDAL)
        {
            string sqlString = "INSERT INTO Main.SchemesStandingOrder(TransNum,DocNum,SchemeType,SchemeCode,SchemeName,RequiredAmount,SetAmount,EmployerCode,PayrollNo,BosaAccount,DistributeToInterestAndLoan)VALUES(";
            // TransNum, RequiredAmount and SetAmount are value types and can't be blank, so they
            // are always quoted and never written as NULL.
            sqlString += "'" + Utils.ReplaceChars(TransNum) + "',";
            sqlString += string.IsNullOrWhiteSpace(DocNum) ? "NULL," : "'" + Utils.ReplaceChars(DocNum) + "',";
            sqlString += string.IsNullOrWhiteSpace(SchemeType) ? "NULL," : "'" + Utils.ReplaceChars(SchemeType) + "',";
            sqlString += string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',";
            sqlString += string.IsNullOrWhiteSpace(SchemeName) ? "NULL," : "'" + Utils.ReplaceChars(SchemeName) + "',";
            sqlString += "'" + Utils.ReplaceChars(RequiredAmount) + "',";
            sqlString += "'" + Utils.ReplaceChars(SetAmount) + "',";
            sqlString += string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',";
            sqlString += string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',";
            sqlString += string.IsNullOrWhiteSpace(BosaAccount) ? "NULL," : "'" + Utils.ReplaceChars(BosaAccount) + "',";

            // The final value closes the VALUES list, so a blank DistributeToInterestAndLoan gives
            // "NULL)" and is stored as NULL, which GetRecords later reads back as "N".
            sqlString += string.IsNullOrWhiteSpace(DistributeToInterestAndLoan) ? "NULL)" : "'" + Utils.ReplaceChars(DistributeToInterestAndLoan) + "')";
            return mDAL.ExecuteQuery(sqlString, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SchemesStandingOrder.cs", 68);
        }
        /// <summary>
        /// RefTransNum picks the rows to update, while TransNum itself is written in the SET list,
        /// so the key can be changed by passing the old value here. Every row whose TransNum equals
        /// the reference receives the same values.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefTransNum)
        {
            string sqlString = " UPDATE Main.SchemesStandingOrder SET ";
            // TransNum is always set, so an instance loaded through GetRecords keeps its key
            // unless the property was changed.
            sqlString += "TransNum='" + Utils.ReplaceChars(TransNum) + "',";
            sqlString += "DocNum=" + (string.IsNullOrWhiteSpace(DocNum) ? "NULL," : "'" + Utils.ReplaceChars(DocNum) + "',");
            sqlString += "SchemeType=" + (string.IsNullOrWhiteSpace(SchemeType) ? "NULL," : "'" + Utils.ReplaceChars(SchemeType) + "',");
            sqlString += "SchemeCode=" + (string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',");
            sqlString += "SchemeName=" + (string.IsNullOrWhiteSpace(SchemeName) ? "NULL," : "'" + Utils.ReplaceChars(SchemeName) + "',");
            sqlString += "RequiredAmount='" + Utils.ReplaceChars(RequiredAmount) + "',";
            sqlString += "SetAmount='" + Utils.ReplaceChars(SetAmount) + "',";
            sqlString += "EmployerCode=" + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
            sqlString += "PayrollNo=" + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
            sqlString += "BosaAccount=" + (string.IsNullOrWhiteSpace(BosaAccount) ? "NULL," : "'" + Utils.ReplaceChars(BosaAccount) + "',");
            // This is the last SET item, so it has no comma. The WHERE text starts with its own
            // space, which keeps the clause separated in both branches.
            sqlString += "DistributeToInterestAndLoan=" + (string.IsNullOrWhiteSpace(DistributeToInterestAndLoan) ? "NULL" : "'" + Utils.ReplaceChars(DistributeToInterestAndLoan) + "' ");
            

            sqlString += " WHERE TransNum ='" + Utils.ReplaceChars(RefTransNum) + "'";


            return mDAL.ExecuteQuery(sqlString, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\SchemesStandingOrder.cs", 87);
        }
    }
}
