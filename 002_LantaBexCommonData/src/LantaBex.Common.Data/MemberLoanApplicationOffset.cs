/*
 * Reads and writes offset rows tied to loan applications by LoanRefNo, in the
 * MemberLoanApplicationOffset table of a caller-named database. GetRecords joins each row to the
 * approving external user, to the in-service loan with the same serial number, and to the loan
 * type chosen by the serial's first character. It adds an AND filter for each non-blank argument
 * and copies every row into a new instance. SaveAsNew inserts the publicly settable properties.
 * SaveAsEdit overwrites them on rows matched by loanRefNo and any non-blank narrowing arguments.
 * The DAL and database name are passed in on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
    public class MemberLoanApplicationOffset
    {
        #region"SetGetMethods"
        public string LoanRefNo { get; set; }
        public string OffsetType { get;set; }
        public string SchemeCode { get;set; }
        public string LoanSerialNo { get;set; }
        public string OtherAccount { get; set; }
        public string ClassCode { get; set; }
        public decimal Amount { get; set; }
        public string ApproverUserID { get; set; }
        public string ApproverDate { get; set; }
        /// <summary>
        /// ApproverNames and the LN_ properties have private setters, so only GetRecords fills
        /// them, from joined tables. Neither save method writes them.
        /// </summary>
        public string ApproverNames { get; private set; }
        public string ApprovalStatus { get; set; }
        public decimal LN_RepaymentPeriod { get; private set; }
        public string LN_LoanTypeName { get; private set; }
        public decimal LN_LoanAmount { get; private set; }
        public string LN_IssueDate { get; private set; }
        public decimal LN_LoanBalance { get; private set; }
        /// <summary>
        /// This is the number of whole months between the loan's issue date and the database's
        /// current time, as computed by TIMESTAMPDIFF in GetRecords.
        /// </summary>
        public decimal LN_ElapsedMonths { get; private set; }
        #endregion

        #region"Constructor"
        public MemberLoanApplicationOffset()
        {

        }
        #endregion

        #region"GetRecords"
        /// <summary>
        /// Each of the four filters applies only when not blank, so omitting all of them, with a
        /// blank loanRefNo, returns every offset row. The result is a new list, which is empty when
        /// nothing matches.
        /// </summary>
        public List<MemberLoanApplicationOffset> GetRecords(DAL mDAL,string DBName,string loanRefNo,string loanSerialNumber = null,string offsetType = null,string schemeCode = null)
        {
            // TIMESTAMPDIFF(MONTH, ...) counts completed months; a loan issued on the 20th reads
            // as 2 on the 19th of the third month after. The loan type is found by the serial's
            // first character: serial "X123" joins the type whose LoanSerialIdentifier is "X".
            // Because all joins are LEFT JOINs, an offset row is still returned when no approver,
            // loan or type matches.
            String sqlSelect = "SELECT TIMESTAMPDIFF(MONTH,C.IssueDate,NOW()) AS ElapsedMonths,E.LoanTypeName,C.RepaymentPeriod,C.LoanAmount,CAST(DATE_FORMAT(C.IssueDate,'%d/%m/%Y') AS CHAR) AS IssueDate,C.LoanBalance,B.FullNames,A.LoanRefNo,A.OffsetType,A.SchemeCode,A.LoanSerialNo,A.OtherAccount,A.ClassCode,A.Amount,A.ApproverUserID,CAST(DATE_FORMAT(A.ApproverDate,'%d/%m/%Y') AS CHAR) AS ApproverDate,A.ApprovalStatus FROM " + DBName + ".MemberLoanApplicationOffset A LEFT JOIN Main.ExternalUsers B ON A.ApproverUserID=B.UserID LEFT JOIN Main.LoansInService C ON A.LoanSerialNo=C.LoanSerialNumber LEFT JOIN Main.LoansAdvise D ON A.LoanSerialNo=D.LoanSerialNumber LEFT JOIN Main.LoanTypes E ON LEFT(A.LoanSerialNo,1)=E.LoanSerialIdentifier WHERE A.LoanRefNo IS NOT NULL ";

            // These filters use bare column names after the fixed WHERE base, each starting with
            // AND.
            if (!Utils.StringIsNullOrWhiteSpace(loanRefNo))
            {
                sqlSelect = sqlSelect + " AND LoanRefNo='" + Utils.ReplaceChars(loanRefNo) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(offsetType))
            {
                sqlSelect = sqlSelect + " AND OffsetType='" + Utils.ReplaceChars(offsetType) + "' ";
            }
            
            if (!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
            {
                sqlSelect = sqlSelect + " AND LoanSerialNo='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
            }
            
            if (!Utils.StringIsNullOrWhiteSpace(schemeCode))
            {
                sqlSelect = sqlSelect + " AND SchemeCode='" + Utils.ReplaceChars(schemeCode) + "' ";
            }

            // The DataTable is disposed after the loop, and the returned objects keep only copied
            // values.
            using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(sqlSelect))
            {
                List<MemberLoanApplicationOffset> mList = new List<MemberLoanApplicationOffset>();

                foreach (DataRow row in mDataTable.Rows)
                {
                    MemberLoanApplicationOffset mData = new MemberLoanApplicationOffset();
                    // DBNull is replaced with "" for text or 0 for numbers before conversion, so a
                    // missing joined row yields empty fields instead of an exception.
                    mData.LoanRefNo = Convert.ToString(row["LoanRefNo"] == DBNull.Value ? "" : row["LoanRefNo"]);
                    mData.OffsetType = Convert.ToString(row["OffsetType"] == DBNull.Value ? "" : row["OffsetType"]);
                    mData.SchemeCode = Convert.ToString(row["SchemeCode"] == DBNull.Value ? "" : row["SchemeCode"]);
                    mData.LoanSerialNo = Convert.ToString(row["LoanSerialNo"] == DBNull.Value ? "" : row["LoanSerialNo"]);
                    mData.OtherAccount = Convert.ToString(row["OtherAccount"] == DBNull.Value ? "" : row["OtherAccount"]);
                    mData.ClassCode = Convert.ToString(row["ClassCode"] == DBNull.Value ? "" : row["ClassCode"]);
                    mData.Amount = Convert.ToDecimal(row["Amount"] == DBNull.Value ? 0 : row["Amount"]);
                    mData.ApproverUserID = Convert.ToString(row["ApproverUserID"] == DBNull.Value ? "" : row["ApproverUserID"]);
                    mData.ApproverDate = Convert.ToString(row["ApproverDate"] == DBNull.Value ? "" : row["ApproverDate"]);
                    // ApproverNames is the joined user's FullNames, or "" when ApproverUserID
                    // matches no user.
                    mData.ApproverNames = Convert.ToString(row["FullNames"] == DBNull.Value ? "" : row["FullNames"]);
                    mData.ApprovalStatus = Convert.ToString(row["ApprovalStatus"] == DBNull.Value ? "" : row["ApprovalStatus"]);
                    mData.LN_RepaymentPeriod = Convert.ToDecimal(row["RepaymentPeriod"] == DBNull.Value ? "0" : row["RepaymentPeriod"]);
                    mData.LN_LoanTypeName = Convert.ToString(row["LoanTypeName"] == DBNull.Value ? "" : row["LoanTypeName"]);
                    mData.LN_LoanAmount = Convert.ToDecimal(row["LoanAmount"] == DBNull.Value ? "0" : row["LoanAmount"]);
                    mData.LN_IssueDate = Convert.ToString(row["IssueDate"] == DBNull.Value ? "" : row["IssueDate"]);
                    mData.LN_LoanBalance = Convert.ToDecimal(row["LoanBalance"] == DBNull.Value ? "0" : row["LoanBalance"]);
                    // ElapsedMonths is NULL when no in-service loan matched or IssueDate is NULL,
                    // and then becomes 0 here.
                    mData.LN_ElapsedMonths = Convert.ToDecimal(row["ElapsedMonths"] == DBNull.Value ? "0" : row["ElapsedMonths"]);
                    mList.Add(mData);
                }

                return mList;
            }
        }
        #endregion

        #region"SaveAsNew"
        /// <summary>
        /// The values follow the column list order, with ClassCode and Amount last, so the two
        /// lists must change together. Blank text becomes NULL, and Amount is always written
        /// quoted, as 0 when unset. The method returns whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL,string DBName)
        {
            String sqlInsert = "INSERT INTO " + DBName + ".MemberLoanApplicationOffset(LoanRefNo,OffsetType,SchemeCode,LoanSerialNo,OtherAccount,ApproverUserID,ApproverDate,ApprovalStatus,ClassCode,Amount)VALUES(";
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(LoanRefNo)?"NULL,":"'" + Utils.ReplaceChars(LoanRefNo) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(OffsetType)?"NULL,":"'" + Utils.ReplaceChars(OffsetType) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(SchemeCode)?"NULL,":"'" + Utils.ReplaceChars(SchemeCode) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(LoanSerialNo)?"NULL,":"'" + Utils.ReplaceChars(LoanSerialNo) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(OtherAccount)?"NULL,":"'" + Utils.ReplaceChars(OtherAccount) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(ApproverUserID)?"NULL,":"'" + Utils.ReplaceChars(ApproverUserID) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(ApproverDate)?"NULL,":"'" + Utils.ReplaceChars(ApproverDate) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(ApprovalStatus)?"NULL,":"'" + Utils.ReplaceChars(ApprovalStatus) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(ClassCode)?"NULL,":"'" + Utils.ReplaceChars(ClassCode) + "',");
            sqlInsert = sqlInsert + "'" + Utils.ReplaceChars(Amount.ToString()) + "')";
            return mDAL.ExecuteQuery(sqlInsert);
        }
        #endregion

        #region"SaveEdit"
        /// <summary>
        /// WHERE always contains LoanRefNo equal to the argument, even if it is blank. Each other
        /// argument narrows the match only when non-blank. With only loanRefNo given, every offset
        /// row of that application receives the same SET values.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string DBName,string loanRefNo,string schemeCode,string loanSerialNo,string otherAcc,string offsetType)
        {
            String sqlUpdate = " UPDATE " + DBName + ".MemberLoanApplicationOffset SET ";
            sqlUpdate = sqlUpdate + "LoanRefNo=" + (string.IsNullOrWhiteSpace(LoanRefNo) ? "NULL," :"'" + Utils.ReplaceChars(LoanRefNo) + "',");
            sqlUpdate = sqlUpdate + "OffsetType=" + (string.IsNullOrWhiteSpace(OffsetType) ? "NULL," :"'" + Utils.ReplaceChars(OffsetType) + "',");
            sqlUpdate = sqlUpdate + "SchemeCode=" + (string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," :"'" + Utils.ReplaceChars(SchemeCode) + "',");
            sqlUpdate = sqlUpdate + "LoanSerialNo=" + (string.IsNullOrWhiteSpace(LoanSerialNo) ? "NULL," :"'" + Utils.ReplaceChars(LoanSerialNo) + "',");
            sqlUpdate = sqlUpdate + "OtherAccount=" + (string.IsNullOrWhiteSpace(OtherAccount) ? "NULL," :"'" + Utils.ReplaceChars(OtherAccount) + "',");
            sqlUpdate = sqlUpdate + "ApproverUserID=" + (string.IsNullOrWhiteSpace(ApproverUserID) ? "NULL," :"'" + Utils.ReplaceChars(ApproverUserID) + "',");
            sqlUpdate = sqlUpdate + "ApproverDate=" + (string.IsNullOrWhiteSpace(ApproverDate) ? "NULL," :"'" + Utils.ReplaceChars(ApproverDate) + "',");
            sqlUpdate = sqlUpdate + "ApprovalStatus=" + (string.IsNullOrWhiteSpace(ApprovalStatus) ? "NULL," :"'" + Utils.ReplaceChars(ApprovalStatus) + "',");
            sqlUpdate = sqlUpdate + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," :"'" + Utils.ReplaceChars(ClassCode) + "',");
            // Amount is the last SET item, so it has no trailing comma before the WHERE clause.
            sqlUpdate = sqlUpdate + "Amount='" + Utils.ReplaceChars(Amount.ToString()) + "'";
            sqlUpdate = sqlUpdate + " WHERE LoanRefNo='" + Utils.ReplaceChars(loanRefNo) + "' ";
            
            // Each non-blank argument adds an AND condition, matching the row's current values
            // rather than the properties being written.
            if(!Utils.StringIsNullOrWhiteSpace(schemeCode))
            {
                sqlUpdate = sqlUpdate + " AND SchemeCode='" + Utils.ReplaceChars(schemeCode) + "' ";
            }
            
            if(!Utils.StringIsNullOrWhiteSpace(loanSerialNo))
            {
                sqlUpdate = sqlUpdate + " AND LoanSerialNo='" + Utils.ReplaceChars(loanSerialNo) + "' ";
            }
            
            if (!Utils.StringIsNullOrWhiteSpace(otherAcc))
            {
                sqlUpdate = sqlUpdate + " AND OtherAccount='" + Utils.ReplaceChars(otherAcc) + "' ";
            }
            
            if (!Utils.StringIsNullOrWhiteSpace(offsetType))
            {
                sqlUpdate = sqlUpdate + " AND OffsetType='" + Utils.ReplaceChars(offsetType) + "' ";
            }

            return mDAL.ExecuteQuery(sqlUpdate);
        } 
        #endregion
    }
}
