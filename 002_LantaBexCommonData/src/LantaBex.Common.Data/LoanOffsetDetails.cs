/*
 * Lists how amounts of loans are distributed, read from a year database's AutoLnDistribution
 * table. The query is one UNION ALL of four SELECTs, one for each TransType value 'S', 'L', 'I'
 * and 'O'. Each branch resolves OffsetRefCode and OffsetRefName from a different source, but all
 * four return the same column names in the same order, so the rows line up. Rows with any other
 * TransType are not returned. The merged rows are then mapped to objects, with DBNull turned into
 * empty strings or zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class LoanOffsetDetails
    {
        public string LoanSerialNumber { get; set; }
        public string TransType { get; set; }
        public string CreditAccount { get; set; }
        public string CreditAccountSysCode { get; set; }
        public string CreditAccountName { get; set; }
        public string OffsetRefCode { get; set; }
        public string OffsetRefName { get; set; }
        public decimal Amount { get; set; }
        public string Narration { get; set; }
        public string Posted { get; set; }

        public List<LoanOffsetDetails> GetLoanOffsetDetails(DAL mDAL, string DBName, string lnSerialNumber)
        {
            string SQL = "";
            // DBName is inserted as the schema prefix as given. A blank lnSerialNumber adds no
            // loan filter to any branch, so distributions for all loans are returned. The 'S'
            // branch takes its offset name from Main.SavingSchemes by scheme code.
            SQL += "SELECT A.LoanSerialNumber,A.TransType,B.UserCode AS CreditAccount,A.AccCr AS CreditAccountSysCode,B.AccountName AS CreditAccountName,A.Scheme AS OffsetRefCode,C.SchemeName AS OffsetRefName,A.AutoAmt AS Amount,A.OtherNarration AS Narration,A.Posted FROM " + DBName + ".AutoLnDistribution A LEFT JOIN Main.AccountsList B ON A.AccCr=B.sysCode LEFT JOIN Main.SavingSchemes C ON A.Scheme=C.SchemeCode WHERE A.TransType='S'" + (Utils.StringIsNullOrWhiteSpace(lnSerialNumber)? "" :"AND A.LoanSerialNumber='"+Utils.ReplaceChars(lnSerialNumber)+"'");
            SQL += " UNION ALL ";
            // The loan type is found from the first character of ClearLoanCode. For example,
            // ClearLoanCode "N0123" joins to the LoanTypes row whose LOanSerialIdentifier is "N".
            SQL += "SELECT A.LoanSerialNumber,A.TransType,B.UserCode AS CreditAccount,A.AccCr AS CreditAccountSysCode,B.AccountName AS CreditAccountName,A.ClearLoanCode AS OffsetRefCode,C.LoanTypeName AS OffsetRefName,A.AutoAmt AS Amount,A.OtherNarration AS Narration,A.Posted FROM " + DBName + ".AutoLnDistribution A LEFT JOIN Main.AccountsList B ON A.AccCr=B.sysCode LEFT JOIN Main.LoanTypes C ON LEFT(A.ClearLoanCode,1)=C.LOanSerialIdentifier WHERE A.TransType='L'" +(Utils.StringIsNullOrWhiteSpace(lnSerialNumber)? "" :"AND A.LoanSerialNumber='"+Utils.ReplaceChars(lnSerialNumber)+"'");
            SQL += " UNION ALL ";
            // The offset name is the loan type name followed by " INTEREST". If no loan type
            // matches, MySQL CONCAT returns NULL for a NULL argument, and the mapping below turns
            // that into an empty string.
            SQL += "SELECT A.LoanSerialNumber,A.TransType,B.UserCode AS CreditAccount,A.AccCr AS CreditAccountSysCode,B.AccountName AS CreditAccountName,A.OffsetInt AS OffsetRefCode,CONCAT(C.LoanTypeName,' ','INTEREST') AS OffsetRefName,A.AutoAmt AS Amount,A.OtherNarration AS Narration,A.Posted FROM " + DBName + ".AutoLnDistribution A LEFT JOIN Main.AccountsList B ON A.AccCr=B.sysCode LEFT JOIN Main.LoanTypes C ON LEFT(A.OffsetInt,1)=C.LOanSerialIdentifier WHERE A.TransType='I'" + (Utils.StringIsNullOrWhiteSpace(lnSerialNumber) ? "" : "AND A.LoanSerialNumber='" + Utils.ReplaceChars(lnSerialNumber) + "'");
            SQL += " UNION ALL ";
            // In this branch the offset code and name repeat the credit account's own UserCode and
            // AccountName.
            SQL += "SELECT A.LoanSerialNumber,A.TransType,B.UserCode AS CreditAccount,A.AccCr AS CreditAccountSysCode,B.AccountName AS CreditAccountName,B.UserCode AS OffsetRefCode,B.AccountName AS OffsetRefName,A.AutoAmt AS Amount,A.OtherNarration AS Narration,A.Posted FROM " + DBName + ".AutoLnDistribution A LEFT JOIN Main.AccountsList B ON A.AccCr=B.sysCode LEFT JOIN Main.LoanTypes C ON LEFT(A.OffsetInt,1)=C.LOanSerialIdentifier WHERE A.TransType='O'" + (Utils.StringIsNullOrWhiteSpace(lnSerialNumber) ? "" : "AND A.LoanSerialNumber='" + Utils.ReplaceChars(lnSerialNumber) + "'");

            // Because the account and scheme joins are LEFT JOINs, a missing account or scheme
            // still returns the row, with empty name fields after mapping.
            DataTable dtt = mDAL.GetRecordsAsDataTable(SQL, "GetLoanOffsetDetails");

            List<LoanOffsetDetails> lists = new List<LoanOffsetDetails>();

            foreach (DataRow row in dtt.Rows)
            {
                LoanOffsetDetails mLoanOffsetDetail = new LoanOffsetDetails();

                mLoanOffsetDetail.LoanSerialNumber = Convert.ToString(row["LoanSerialNumber"] == DBNull.Value ? "" : row["LoanSerialNumber"]);
                mLoanOffsetDetail.Narration = Convert.ToString(row["Narration"] == DBNull.Value ? "" : row["Narration"]);
                mLoanOffsetDetail.OffsetRefCode = Convert.ToString(row["OffsetRefCode"] == DBNull.Value ? "" : row["OffsetRefCode"]);
                mLoanOffsetDetail.OffsetRefName = Convert.ToString(row["OffsetRefName"] == DBNull.Value ? "" : row["OffsetRefName"]);
                mLoanOffsetDetail.Posted = Convert.ToString(row["Posted"] == DBNull.Value ? "" : row["Posted"]);
                mLoanOffsetDetail.TransType = Convert.ToString(row["TransType"] == DBNull.Value ? "" : row["TransType"]);
                // A NULL amount becomes the string "0", which Convert.ToDecimal turns into 0m.
                mLoanOffsetDetail.Amount = Convert.ToDecimal(row["Amount"] == DBNull.Value ? "0" : row["Amount"]);
                mLoanOffsetDetail.CreditAccount = Convert.ToString(row["CreditAccount"] == DBNull.Value ? "" : row["CreditAccount"]);
                mLoanOffsetDetail.CreditAccountName = Convert.ToString(row["CreditAccountName"] == DBNull.Value ? "" : row["CreditAccountName"]);
                mLoanOffsetDetail.CreditAccountSysCode = Convert.ToString(row["CreditAccountSysCode"] == DBNull.Value ? "" : row["CreditAccountSysCode"]);
                

                lists.Add(mLoanOffsetDetail);
            }

            return lists;
        }
    }
}
