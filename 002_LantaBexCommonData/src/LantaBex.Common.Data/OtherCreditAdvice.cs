/*
 * Reads and inserts credit-advice rows, which are kept in a separate table per period named from a
 * database name, then OtherCreditAdvice, then the period code. GetRecords requires a period and
 * joins the account list and member master file to add AccountName and PhoneNo. It then applies
 * the optional filters and maps each row into a new instance, replacing NULLs with empty strings
 * or zero. SaveAsNew writes the current instance's properties to the same per-period table and can
 * skip duplicates. Each method receives its DAL and database name as arguments and keeps no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class OtherCreditAdvice
    {
        public string RefID { get; set; }
        public string TransNo { get; set; }
        public string BatchNo { get; set; }
        public string Period { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string AccountNo { get; set; }
        public decimal Amount { get; set; }
        public string PaymentType { get; set; }
        public string Posted { get; set; }
        public string CaptureUser { get; set; }
        public string CaptureDate { get; set; }
        public string PostUser { get; set; }
        public string PostDate { get; set; }
        /// <summary>
        /// AccountName and PhoneNo have private setters and are filled only by GetRecords from the
        /// joined tables; SaveAsNew does not write them.
        /// </summary>
        public string AccountName { get; private set; }
        public string PhoneNo { get; private set; }
        public string CategoryCode { get; set; }

        public OtherCreditAdvice()
        {
        }

        /// <summary>
        /// Returns a new list and leaves the instance it is called on unchanged. Blank filters are
        /// omitted, so only periodCode is required.
        /// </summary>
        public List<OtherCreditAdvice> GetRecords(DAL mDAL, string dBName, string periodCode, string paymentType, string batchNo, string posted, string employerCode,
            string categoryCode)
        {
            // periodCode is part of the table name, so a blank or whitespace value throws
            // LantaBexException before any SQL runs.
            if (Utils.StringIsNullOrWhiteSpace(periodCode)) throw new LantaBexException("Invalid Period Code");

            // For example, dBName "X" and periodCode "P1" read from X.OtherCreditAdviceP1. The
            // ClassCode='BOSA' test is on the joined AccountsList table, so rows whose AccountNo
            // has no BOSA account are left out even though the join is a LEFT JOIN. Both dates
            // come back as dd/mm/yyyy text.
            var SQL = "SELECT MMF.PhoneNo,B.AccountName,A.RefID,A.TransNo,A.BatchNo,A.Period,A.EmployerCode,A.PayrollNo,A.AccountNo,A.Amount,A.PaymentType,A.Posted,A.CaptureUser,CAST(DATE_FORMAT(A.CaptureDate,'%d/%m/%Y') AS CHAR) AS CaptureDate,A.PostUser,CAST(DATE_FORMAT(A.PostDate,'%d/%m/%Y') AS CHAR) AS PostDate FROM " + dBName + ".OtherCreditAdvice" + periodCode + " A LEFT JOIN Main.AccountsList B ON A.AccountNo=B.UserCode LEFT JOIN Main.MembersMasterFile MMF ON A.EmployerCode=MMF.EmployerCode AND A.PayrollNo=MMF.PayrollNo WHERE B.ClassCode='BOSA' AND RefID IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(paymentType))
                SQL += " AND A.PaymentType='" + Utils.ReplaceChars(paymentType) + "'";
            if (!Utils.StringIsNullOrWhiteSpace(batchNo))
                SQL += " AND A.BatchNo='" + Utils.ReplaceChars(batchNo) + "'";
            if (!Utils.StringIsNullOrWhiteSpace(posted))
                SQL += " AND A.Posted='" + Utils.ReplaceChars(posted) + "'";
            if (!Utils.StringIsNullOrWhiteSpace(employerCode))
                SQL += " AND A.EmployerCode='" + Utils.ReplaceChars(employerCode) + "'";
            // categoryCode filters on the member's CategoryCode from MembersMasterFile, so advices
            // with no matching member are dropped when this filter is set.
            if (!Utils.StringIsNullOrWhiteSpace(categoryCode))
                SQL += " AND MMF.CategoryCode='" + Utils.ReplaceChars(categoryCode) + "'";
            // GROUP BY A.RefID keeps one row per RefID, so a member matched more than once in
            // MembersMasterFile does not repeat the advice.
            SQL += " GROUP BY A.RefID ";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(SQL))
            {
                var D = new List<OtherCreditAdvice>();
                foreach (DataRow dr in dt.Rows)
                {
                    var K = new OtherCreditAdvice();
                    K.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    K.TransNo = Convert.ToString(dr["TransNo"] == DBNull.Value ? "" : dr["TransNo"]);
                    K.BatchNo = Convert.ToString(dr["BatchNo"] == DBNull.Value ? "" : dr["BatchNo"]);
                    K.Period = Convert.ToString(dr["Period"] == DBNull.Value ? "" : dr["Period"]);
                    K.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    K.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                    K.AccountNo = Convert.ToString(dr["AccountNo"] == DBNull.Value ? "" : dr["AccountNo"]);
                    // A NULL Amount becomes the string "0", which Convert.ToDecimal turns into 0m.
                    K.Amount = Convert.ToDecimal(dr["Amount"] == DBNull.Value ? "0" : dr["Amount"]);
                    K.PaymentType = Convert.ToString(dr["PaymentType"] == DBNull.Value ? "" : dr["PaymentType"]);
                    K.Posted = Convert.ToString(dr["Posted"] == DBNull.Value ? "" : dr["Posted"]);
                    K.CaptureUser = Convert.ToString(dr["CaptureUser"] == DBNull.Value ? "" : dr["CaptureUser"]);
                    K.CaptureDate = Convert.ToString(dr["CaptureDate"] == DBNull.Value ? "" : dr["CaptureDate"]);
                    K.PostUser = Convert.ToString(dr["PostUser"] == DBNull.Value ? "" : dr["PostUser"]);
                    K.PostDate = Convert.ToString(dr["PostDate"] == DBNull.Value ? "" : dr["PostDate"]);
                    K.AccountName = Convert.ToString(dr["AccountName"] == DBNull.Value ? "" : dr["AccountName"]);
                    K.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
                    D.Add(K);
                }
                return D;
            }
        }

        /// <summary>
        /// Inserts into dbName.OtherCreditAdvice plus periodCode, while Period is written from the
        /// property independently of periodCode. With bolIgnoreDuplicates the statement becomes
        /// INSERT IGNORE, so MySQL skips a row that clashes with a unique key instead of raising an
        /// error. Returns whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string dbName, string periodCode, bool bolIgnoreDuplicates)
        {
            if (Utils.StringIsNullOrWhiteSpace(periodCode)) throw new LantaBexException("Invalid Period");

            var SQL = "INSERT " + (bolIgnoreDuplicates ? "IGNORE" : "") + " INTO " + dbName + ".OtherCreditAdvice" + periodCode + "(RefID,TransNo,BatchNo,Period,EmployerCode,PayrollNo,AccountNo,Amount,PaymentType,Posted,CaptureUser,CaptureDate,PostUser,PostDate)VALUES(";
            // Blank string properties become NULL and the rest are quoted after
            // Utils.ReplaceChars, in the same order as the column list.
            SQL += (string.IsNullOrWhiteSpace(RefID) ? "NULL," : ("'" + Utils.ReplaceChars(RefID) + "',"));
            SQL += (string.IsNullOrWhiteSpace(TransNo) ? "NULL," : ("'" + Utils.ReplaceChars(TransNo) + "',"));
            SQL += (string.IsNullOrWhiteSpace(BatchNo) ? "NULL," : ("'" + Utils.ReplaceChars(BatchNo) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Period) ? "NULL," : ("'" + Utils.ReplaceChars(Period) + "',"));
            SQL += (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : ("'" + Utils.ReplaceChars(EmployerCode) + "',"));
            SQL += (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : ("'" + Utils.ReplaceChars(PayrollNo) + "',"));
            SQL += (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : ("'" + Utils.ReplaceChars(AccountNo) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Amount.ToString()) ? "NULL," : ("'" + Utils.ReplaceChars(Amount) + "',"));
            SQL += (string.IsNullOrWhiteSpace(PaymentType) ? "NULL," : ("'" + Utils.ReplaceChars(PaymentType) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Posted) ? "NULL," : ("'" + Utils.ReplaceChars(Posted) + "',"));
            SQL += (string.IsNullOrWhiteSpace(CaptureUser) ? "NULL," : ("'" + Utils.ReplaceChars(CaptureUser) + "',"));
            SQL += (string.IsNullOrWhiteSpace(CaptureDate) ? "NULL," : ("'" + Utils.ReplaceChars(CaptureDate) + "',"));
            SQL += (string.IsNullOrWhiteSpace(PostUser) ? "NULL," : ("'" + Utils.ReplaceChars(PostUser) + "',"));
            // PostDate closes the VALUES list, so it ends with a parenthesis instead of a comma.
            SQL += (string.IsNullOrWhiteSpace(PostDate) ? "NULL)" : ("'" + Utils.ReplaceChars(PostDate) + "')"));
            return mDAL.ExecuteQuery(SQL);
        }

        public int SaveAsEdit(DAL mDAL, string dbName, string periodCode, string RefPeriod)
        {
            throw new LantaBexException("Method not tested/valid");
        }
    }
}
