/*
 * Reads and writes guarantor rows for loan applications in the MemberLoanApplicationGuarantor
 * table of a caller-named database. GetRecords builds one SELECT that joins each guarantor row to
 * the guarantor's member record, the loan application, the borrower's member record and the loan
 * type. It then adds an AND filter for each non-blank argument and copies every result row into a
 * new instance. SaveAsNew, SaveAsEdit and Delete build INSERT, UPDATE and DELETE text from the
 * instance's publicly settable properties or from key arguments, and pass it to the DAL. The DAL
 * and database name are supplied on every call, and the object holds no connection of its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
    public class MemberLoanApplicationGuarantor
    {
        #region "SetGetMethods"
        /// <summary>
        /// LoanRefNo through GuarantorNotes, plus the two timestamps, are the table's own columns.
        /// These are the only values SaveAsNew and SaveAsEdit write.
        /// </summary>
        public string LoanRefNo { get; set; }
        public string GuarantorMemberNo { get; set; }
        public decimal RequestedAmount { get; set; }
        public string GuarantorResponse { get; set; }
        public decimal AcceptedAmount { get; set; }
        /// <summary>
        /// GetRecords fills this as dd/mm/yyyy text, and the save methods write it back exactly as
        /// held. A record that is loaded and saved unchanged therefore sends that text form to the
        /// database.
        /// </summary>
        public string ResponseDate { get; set; }
        public string GuarantorNotes { get; set; }
        /// <summary>
        /// GuarantorName through LoanRequestedAmount have private setters. Only GetRecords fills
        /// them, from the joined member, application and loan type rows, and no save method writes
        /// them.
        /// </summary>
        public string GuarantorName { get; private set; }
        public string GuarantorEmployerCode { get; private set; }
        public string GuarantorPayrollNo { get; private set; }
        public string LoanTypeCode { get; private set; }
        public string LoanTypePrefix { get; private set; }
        public string LoanTypeName { get; private set; }
        public string LoaneeFullNames { get; private set; }
        public string LoaneeMemberNo { get; private set; }
        public string LoaneeEmpCode { get; private set; }
        public string LoaneePayrollNo { get; private set; }
        public string LoaneePhoneNo { get; private set; }
        public string LoanProcessStatus { get; private set; }
        public string LoanApplicationDate { get; private set; }
        public decimal LoanRequestedAmount { get; private set; }
        /// <summary>
        /// Both timestamps are read through CAST AS CHAR, so they arrive as text. When saved they
        /// are quoted, or become NULL if blank.
        /// </summary>
        public string RequestTimeStamp { get; set; }
        public string ResponseTimeStamp { get; set; } 
        #endregion

        #region "Constructors"
        public MemberLoanApplicationGuarantor()
        {

        }
        #endregion

        #region "GetRecords"
        /// <summary>
        /// Every filter, loanRefNo included, applies only when Utils.StringIsNullOrWhiteSpace
        /// reports it as not blank, so null or empty arguments mean no restriction. For example,
        /// loanRefNo "L1" with guarantorResponse "R" appends AND A.LoanRefNo='L1' and AND
        /// A.GuarantorResponse='R'. The result is always a new list, which is empty when nothing
        /// matches.
        /// </summary>
        public List<MemberLoanApplicationGuarantor> GetRecords(DAL mDAL,string DBName,string loanRefNo,string guarantorMemberNo = null,string guarantorResponse = null,string loaneeMemberNo = null,string loanProcessStatus="")
        {
            // The LEFT JOINs keep a guarantor row even when its member, application or loan type
            // row is absent; those columns come back NULL and are mapped to "" or 0 below. The
            // fixed WHERE A.LoanRefNo IS NOT NULL gives every optional filter a condition to
            // follow with AND. Dates are formatted to dd/mm/yyyy text in SQL.
            String sqlSelect = "SELECT CAST(RequestTimeStamp AS CHAR) AS RequestTimeStamp,CAST(ResponseTimeStamp AS CHAR) AS ResponseTimeStamp,E.LoanTypeName,E.LoanSerialIdentifier,CONCAT(D.Surname,' ',D.OtherNames) AS LoaneeFullNames,D.EmployerCode AS LoaneeEmployerCode,D.PayrollNo AS LoaneePayrollNo,D.PhoneNo AS LoaneePhoneNo,C.ProcessStatus,C.LoanTypeCode,C.RequestedAmount AS LoanRequestedAmount,C.MemberNo AS LoaneeMemberNo,CAST(DATE_FORMAT(C.LoanDate,'%d/%m/%Y') AS CHAR) AS LoanDate,B.EmployerCode AS GuarantorEmployerCode,B.PayrollNo AS GuarantorPayrollNo,CONCAT(B.Surname,' ',B.OtherNames) AS GuarantorName,A.LoanRefNo,A.GuarantorMemberNo,A.RequestedAmount,A.GuarantorResponse,A.AcceptedAmount,CAST(DATE_FORMAT(A.ResponseDate,'%d/%m/%Y') AS CHAR) AS ResponseDate,A.GuarantorNotes FROM " + DBName + ".MemberLoanApplicationGuarantor A LEFT JOIN Main.MembersMasterFile B ON A.GuarantorMemberNo=B.MemberNo LEFT JOIN " + DBName + ".MemberLoanApplication C ON A.LoanRefNo=C.LoanRefNo LEFT JOIN Main.MembersMasterFile D ON C.MemberNo=D.MemberNo LEFT JOIN Main.LoanTypes E ON C.LoanTypeCode=E.LoanTypeCode WHERE A.LoanRefNo IS NOT NULL ";

            if(!Utils.StringIsNullOrWhiteSpace(loanRefNo))
            {
                sqlSelect = sqlSelect + " AND A.LoanRefNo='" + Utils.ReplaceChars(loanRefNo) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(guarantorMemberNo))
            {
                sqlSelect = sqlSelect + " AND A.GuarantorMemberNo='" + Utils.ReplaceChars(guarantorMemberNo) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(guarantorResponse))
            {
                sqlSelect = sqlSelect + " AND A.GuarantorResponse='" + Utils.ReplaceChars(guarantorResponse)+ "'";
            }

            // The loanee and process status filters test the joined application row C, not the
            // guarantor row. If either is given, a guarantor row with no matching application is
            // dropped.
            if (!Utils.StringIsNullOrWhiteSpace(loaneeMemberNo))
            {
                sqlSelect = sqlSelect + " AND C.MemberNo='" + Utils.ReplaceChars(loaneeMemberNo) + "'";
            }

            if (!Utils.StringIsNullOrWhiteSpace(loanProcessStatus))
            {
                sqlSelect = sqlSelect + " AND C.ProcessStatus='" + Utils.ReplaceChars(loanProcessStatus) + "'";
            }

            // The DataTable is disposed when the block ends, so the returned objects hold only the
            // values copied out of it.
            using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(sqlSelect))
            {
                List<MemberLoanApplicationGuarantor> mList = new List<MemberLoanApplicationGuarantor>();

                foreach (DataRow row in mDataTable.Rows)
                {
                    MemberLoanApplicationGuarantor mData = new MemberLoanApplicationGuarantor();
                    // For each column, DBNull is swapped for "" (text) or 0 (amounts) before
                    // conversion. Without this swap, Convert.ToDecimal would throw on a NULL
                    // amount.
                    mData.LoanRefNo = Convert.ToString(row["LoanRefNo"] == DBNull.Value ? "" : row["LoanRefNo"]);
                    mData.GuarantorMemberNo = Convert.ToString(row["GuarantorMemberNo"] == DBNull.Value ? "" : row["GuarantorMemberNo"]);
                    mData.GuarantorName = Convert.ToString(row["GuarantorName"] == DBNull.Value ? "" : row["GuarantorName"]);
                    mData.RequestedAmount = Convert.ToDecimal(row["RequestedAmount"] == DBNull.Value ? 0 : row["RequestedAmount"]);
                    mData.GuarantorResponse = Convert.ToString(row["GuarantorResponse"] == DBNull.Value ? "" : row["GuarantorResponse"]);
                    mData.AcceptedAmount = Convert.ToDecimal(row["AcceptedAmount"] == DBNull.Value ? 0 : row["AcceptedAmount"]);
                    mData.ResponseDate = Convert.ToString(row["ResponseDate"] == DBNull.Value ? "" : row["ResponseDate"]);
                    mData.GuarantorNotes = Convert.ToString(row["GuarantorNotes"] == DBNull.Value ? "" : row["GuarantorNotes"]);
                    mData.GuarantorEmployerCode = Convert.ToString(row["GuarantorEmployerCode"] == DBNull.Value ? "" : row["GuarantorEmployerCode"]);
                    mData.GuarantorPayrollNo = Convert.ToString(row["GuarantorPayrollNo"] == DBNull.Value ? "" : row["GuarantorPayrollNo"]);
                    mData.LoanTypeCode = Convert.ToString(row["LoanTypeCode"] == DBNull.Value ? "" : row["LoanTypeCode"]);
                    // LoanTypePrefix comes from the loan type's LoanSerialIdentifier column,
                    // reached through the application's LoanTypeCode.
                    mData.LoanTypePrefix = Convert.ToString(row["LoanSerialIdentifier"] == DBNull.Value ? "" : row["LoanSerialIdentifier"]);
                    mData.LoanTypeName = Convert.ToString(row["LoanTypeName"] == DBNull.Value ? "" : row["LoanTypeName"]);
                    mData.LoaneeFullNames = Convert.ToString(row["LoaneeFullNames"] == DBNull.Value ? "" : row["LoaneeFullNames"]);
                    mData.LoaneeMemberNo = Convert.ToString(row["LoaneeMemberNo"] == DBNull.Value ? "" : row["LoaneeMemberNo"]);
                    mData.LoaneeEmpCode = Convert.ToString(row["LoaneeEmployerCode"] == DBNull.Value ? "" : row["LoaneeEmployerCode"]);
                    mData.LoaneePayrollNo = Convert.ToString(row["LoaneePayrollNo"] == DBNull.Value ? "" : row["LoaneePayrollNo"]);
                    mData.LoaneePhoneNo = Convert.ToString(row["LoaneePhoneNo"] == DBNull.Value ? "" : row["LoaneePhoneNo"]);
                    mData.LoanProcessStatus = Convert.ToString(row["ProcessStatus"] == DBNull.Value ? "" : row["ProcessStatus"]);
                    mData.LoanApplicationDate = Convert.ToString(row["LoanDate"] == DBNull.Value ? "" : row["LoanDate"]);
                    // The string "0" converts to 0m, the same result as the boxed 0 used for the
                    // other amounts.
                    mData.LoanRequestedAmount = Convert.ToDecimal(row["LoanRequestedAmount"] == DBNull.Value ? "0" : row["LoanRequestedAmount"]);
                    mData.RequestTimeStamp = Convert.ToString(row["RequestTimeStamp"] == DBNull.Value ? "" : row["RequestTimeStamp"]);
                    mData.ResponseTimeStamp = Convert.ToString(row["ResponseTimeStamp"] == DBNull.Value ? "" : row["ResponseTimeStamp"]);
                    mList.Add(mData);
                }

                return mList;
            }
        }
        #endregion

        #region"SaveAsNew"
        /// <summary>
        /// Values are appended in the same order as the column list, so adding or moving a column
        /// means changing both. Blank text becomes SQL NULL. Both amounts are always written
        /// quoted, as 0 when never set. The method returns whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL,string DBName)
        {
            String sqlInsert = "INSERT INTO " + DBName + ".MemberLoanApplicationGuarantor(LoanRefNo,RequestTimeStamp,ResponseTimeStamp,GuarantorMemberNo,RequestedAmount,GuarantorResponse,AcceptedAmount,ResponseDate,GuarantorNotes)VALUES(";
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanRefNo) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(RequestTimeStamp) ? "NULL," : "'" + Utils.ReplaceChars(RequestTimeStamp) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(ResponseTimeStamp) ? "NULL," : "'" + Utils.ReplaceChars(ResponseTimeStamp) + "',");
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(GuarantorMemberNo) ? "NULL," : "'" + Utils.ReplaceChars(GuarantorMemberNo) + "',");
            sqlInsert = sqlInsert + "'" + Utils.ReplaceChars(RequestedAmount.ToString()) + "',";
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(GuarantorResponse) ? "NULL," : "'" + Utils.ReplaceChars(GuarantorResponse) + "',");
            sqlInsert = sqlInsert + "'" + Utils.ReplaceChars(AcceptedAmount.ToString()) + "',";
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(ResponseDate) ? "NULL," : "'" + Utils.ReplaceChars(ResponseDate) + "',");
            // The last value closes the VALUES list with ")" instead of a trailing comma.
            sqlInsert = sqlInsert + (string.IsNullOrWhiteSpace(GuarantorNotes) ? "NULL)" : "'" + Utils.ReplaceChars(GuarantorNotes) + "')");

            return mDAL.ExecuteQuery(sqlInsert);
        } 
        #endregion

        #region"SaveEdit"
        /// <summary>
        /// SET takes values from the properties, while WHERE matches the two arguments. The row
        /// found by the old loanRefNo and guarantorMemberNo can therefore be given a new key. The
        /// arguments are not checked for blank before use.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string DBName,string loanRefNo,string guarantorMemberNo)
        {
            String sqlUpdate = "UPDATE " + DBName + ".MemberLoanApplicationGuarantor SET ";
            sqlUpdate = sqlUpdate + "LoanRefNo=" + (string.IsNullOrWhiteSpace(LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanRefNo) + "',");
            sqlUpdate = sqlUpdate + "RequestTimeStamp=" + (string.IsNullOrWhiteSpace(RequestTimeStamp) ? "NULL," : "'" + Utils.ReplaceChars(RequestTimeStamp) + "',");
            sqlUpdate = sqlUpdate + "ResponseTimeStamp=" + (string.IsNullOrWhiteSpace(ResponseTimeStamp) ? "NULL," : "'" + Utils.ReplaceChars(ResponseTimeStamp) + "',");
            sqlUpdate = sqlUpdate + "GuarantorMemberNo=" + (string.IsNullOrWhiteSpace(GuarantorMemberNo) ? "NULL," : "'" + Utils.ReplaceChars(GuarantorMemberNo) + "',");
            sqlUpdate = sqlUpdate + "RequestedAmount='" + Utils.ReplaceChars(RequestedAmount.ToString()) + "',";
            sqlUpdate = sqlUpdate + "GuarantorResponse=" + (string.IsNullOrWhiteSpace(GuarantorResponse) ? "NULL," : "'" + Utils.ReplaceChars(GuarantorResponse) + "',");
            sqlUpdate = sqlUpdate + "AcceptedAmount='" + Utils.ReplaceChars(AcceptedAmount.ToString()) + "',";
            sqlUpdate = sqlUpdate + "ResponseDate=" + (string.IsNullOrWhiteSpace(ResponseDate) ? "NULL," : "'" + Utils.ReplaceChars(ResponseDate) + "',");
            // This is the last SET item, so it has no trailing comma before the WHERE clause.
            sqlUpdate = sqlUpdate + "GuarantorNotes=" + (string.IsNullOrWhiteSpace(GuarantorNotes) ? "NULL" : "'" + Utils.ReplaceChars(GuarantorNotes) + "'");
            sqlUpdate = sqlUpdate + " WHERE GuarantorMemberNo ='" + Utils.ReplaceChars(guarantorMemberNo) + "' AND LoanRefNo='" + Utils.ReplaceChars(loanRefNo) + "'";

            return mDAL.ExecuteQuery(sqlUpdate);
        }
        #endregion

        #region"Delete"
        /// <summary>
        /// Delete matches on both key arguments together, so it targets one guarantor on one
        /// application.
        /// </summary>
        public int Delete(DAL mDAL,string DBName,string loanRefNo,string guarantorMemberNo)
        {
            String sqlDelete = "DELETE FROM " + DBName + ".MemberLoanApplicationGuarantor  ";
            sqlDelete = sqlDelete + " WHERE GuarantorMemberNo ='" + Utils.ReplaceChars(guarantorMemberNo) + "' AND LoanRefNo='" + Utils.ReplaceChars(loanRefNo) + "'";
            
            return mDAL.ExecuteQuery(sqlDelete);
        }
        #endregion
    }
}
