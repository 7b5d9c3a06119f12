using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class GeneralTransactions 
    {
        public string RefID { get; set; } 
        public string ClassCode { get; set; } 
        public string PeriodCode { get; set; }
        public string DateIn { get; set; } 
        public string Amount { get; set; } 
        public string DocumentType { get; set; } 
        public string DocumentNo { get; set; } 
        public string DocumentDate { get; set; } 
        public string DrTransType { get; set; } 
        public string CrTransType { get; set; } 
        public string DrAccount { get; set; } 
        public string CrAccount { get; set; } 
        public string DrSchemeCode { get; set; } 
        public string CrSchemeCode { get; set; } 
        public string DrLoanTypeCode { get; set; } 
        public string CrLoanTypeCode { get; set; } 
        public string DrLoanSerialNumber { get; set; }
        public string CrLoanSerialNumber { get; set; }
        public string DrEmpCode { get; set; }
        public string DrPayrollNo { get; set; }
        public string CrEmpCode { get; set; }
        public string CrPayrollNo { get; set; }
        public string Description { get; set; } 
        public string AppraisalUser { get; set; } 
        public string ApprovalUser { get; set; } 
        public string PostUser { get; set; } 
        public string AppraisalDate { get; set; } 
        public string ApprovalDate { get; set; } 
        public string PostDate { get; set; } 
        public string Status { get; set; }
        public string Posted { get; set; }
        public string ChequeNo { get; set; }
        public string UserDocNo { get; set; } 
        public string BranchCode { get; set; }

        public string DrSchemeName { get; private set; }
        public string CrSchemeName { get; private set; }
        public string DrLoanTypeName { get; private set; }
        public string CrLoanTypeName { get; private set; }

        public string DrMemberNo { get; set; }
        public string CrMemberNo { get; set; }

        public string DrMemberNames { get; private set; }
        public string CrMemberNames { get; private set; }

        public string CrAccName { get; private set; }
        public string DrAccName { get; private set; }

        public string DrAccSysCode { get; private set; }
        public string CrAccSysCode { get; private set; }

        public GeneralTransactions() 
        {
          
        }

        
   public List<GeneralTransactions> GetRecords(DAL mDAL, string DBName, string RefID)
       {
           return GetGeneralTransactionRecords(mDAL, DBName, null,null,null, RefID, null, null);
       }
        public List<GeneralTransactions> GetRecords(DAL mDAL, string DBName, string PeriodCode, string DocumentType)
        {
            return GetGeneralTransactionRecords(mDAL, DBName, PeriodCode, DocumentType, null, null, null, null);
        }
        public List<GeneralTransactions> GetRecords(DAL mDAL, string DBName, string PeriodCode, string DocumentType,string DocumentNo)
        {
            return GetGeneralTransactionRecords(mDAL, DBName, PeriodCode, DocumentType, DocumentNo, null, null, null);
        }

        public int SaveAsNew(DAL mDAL, string DBName)
        {

            string HQry = "INSERT INTO " + DBName + ".GeneralTransactions(ClassCode,PeriodCode,DateIn,Amount,DocumentType,DocumentNo,DocumentDate,DrTransType,CrTransType,DrAccount,CrAccount,DrSchemeCode,CrSchemeCode,DrLoanTypeCode,CrLoanTypeCode,DrLoanSerialNumber,CrLoanSerialNumber,DrEmpCode,DrPayrollNo,CrEmpCode,CrPayrollNo,Description,AppraisalUser,ApprovalUser,PostUser,AppraisalDate,ApprovalDate,PostDate,Status,Posted,ChequeNo,UserDocNo,BranchCode)VALUES(";
            HQry += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            HQry += string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "',";
            HQry += string.IsNullOrWhiteSpace(DateIn) ? "NULL," : "'" + Utils.ReplaceChars(DateIn) + "',";
            HQry += string.IsNullOrWhiteSpace(Amount) ? "NULL," : "'" + Utils.ReplaceChars(Amount) + "',";
            HQry += string.IsNullOrWhiteSpace(DocumentType) ? "NULL," : "'" + Utils.ReplaceChars(DocumentType) + "',";
            HQry += string.IsNullOrWhiteSpace(DocumentNo) ? "NULL," : "'" + Utils.ReplaceChars(DocumentNo) + "',";
            HQry += string.IsNullOrWhiteSpace(DocumentDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQL(DocumentDate)) + "',";
            HQry += string.IsNullOrWhiteSpace(DrTransType) ? "NULL," : "'" + Utils.ReplaceChars(DrTransType) + "',";
            HQry += string.IsNullOrWhiteSpace(CrTransType) ? "NULL," : "'" + Utils.ReplaceChars(CrTransType) + "',";
            HQry += string.IsNullOrWhiteSpace(DrAccount) ? "NULL," : "'" + Utils.ReplaceChars(DrAccount) + "',";
            HQry += string.IsNullOrWhiteSpace(CrAccount) ? "NULL," : "'" + Utils.ReplaceChars(CrAccount) + "',";
            HQry += string.IsNullOrWhiteSpace(DrSchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(DrSchemeCode) + "',";
            HQry += string.IsNullOrWhiteSpace(CrSchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(CrSchemeCode) + "',";
            HQry += string.IsNullOrWhiteSpace(DrLoanTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(DrLoanTypeCode) + "',";
            HQry += string.IsNullOrWhiteSpace(CrLoanTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(CrLoanTypeCode) + "',";
            HQry += string.IsNullOrWhiteSpace(DrLoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(DrLoanSerialNumber) + "',";
            HQry += string.IsNullOrWhiteSpace(CrLoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(CrLoanSerialNumber) + "',";
            HQry += string.IsNullOrWhiteSpace(DrEmpCode) ? "NULL," : "'" + Utils.ReplaceChars(DrEmpCode) + "',";
            HQry += string.IsNullOrWhiteSpace(DrPayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(DrPayrollNo) + "',";
            HQry += string.IsNullOrWhiteSpace(CrEmpCode) ? "NULL," : "'" + Utils.ReplaceChars(CrEmpCode) + "',";
            HQry += string.IsNullOrWhiteSpace(CrPayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(CrPayrollNo) + "',";
            HQry += string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',";
            HQry += string.IsNullOrWhiteSpace(AppraisalUser) ? "NULL," : "'" + Utils.ReplaceChars(AppraisalUser) + "',";
            HQry += string.IsNullOrWhiteSpace(ApprovalUser) ? "NULL," : "'" + Utils.ReplaceChars(ApprovalUser) + "',";
            HQry += string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',";
            HQry += "CURRENT_DATE(),";
            HQry += "CURRENT_DATE(),";
            HQry += string.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',";
            HQry += string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',";
            HQry += string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',";
            HQry += string.IsNullOrWhiteSpace(ChequeNo) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNo) + "',";
            HQry += string.IsNullOrWhiteSpace(UserDocNo) ? "NULL," : "'" + Utils.ReplaceChars(UserDocNo) + "',";
            HQry += string.IsNullOrWhiteSpace(BranchCode) ? "NULL)" : "'" + Utils.ReplaceChars(BranchCode) + "')";

            return mDAL.ExecuteQuery(HQry);
        }
        public int SaveAsEdit(DAL mDAL, string DBName, string RefRefID)
        {
            string HQry = " UPDATE " + DBName + ".GeneralTransactions SET ";
            HQry += "RefID='" + Utils.ReplaceChars(RefID) + "',";
            HQry += "ClassCode='" + Utils.ReplaceChars(ClassCode) + "',";
            HQry += "PeriodCode='" + Utils.ReplaceChars(PeriodCode) + "',";
            HQry += "DateIn='" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DateIn)) + "',";
            HQry += "Amount='" + Utils.ReplaceChars(Amount) + "',";
            HQry += "DocumentType='" + Utils.ReplaceChars(DocumentType) + "',";
            HQry += "DocumentNo='" + Utils.ReplaceChars(DocumentNo) + "',";
            HQry += string.IsNullOrWhiteSpace(DocumentDate) ? "DocumentDate=NULL," : "DocumentDate='" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQL(DocumentDate)) + "',";
            HQry += "DrTransType='" + Utils.ReplaceChars(DrTransType) + "',";
            HQry += "CrTransType='" + Utils.ReplaceChars(CrTransType) + "',";
            HQry += "DrAccount='" + Utils.ReplaceChars(DrAccount) + "',";
            HQry += "CrAccount='" + Utils.ReplaceChars(CrAccount) + "',";
            HQry += string.IsNullOrWhiteSpace(DrSchemeCode) ? "DrSchemeCode=NULL," : "DrSchemeCode='" + Utils.ReplaceChars(DrSchemeCode) + "',";
            HQry += string.IsNullOrWhiteSpace(CrSchemeCode) ? "CrSchemeCode=NULL," : "CrSchemeCode='" + Utils.ReplaceChars(CrSchemeCode) + "',";
            HQry += string.IsNullOrWhiteSpace(DrLoanTypeCode) ? "DrLoanTypeCode=NULL," : "DrLoanTypeCode='" + Utils.ReplaceChars(DrLoanTypeCode) + "',";
            HQry += string.IsNullOrWhiteSpace(CrLoanTypeCode) ? "CrLoanTypeCode=NULL," : "CrLoanTypeCode='" + Utils.ReplaceChars(CrLoanTypeCode) + "',";
            HQry += "DrLoanSerialNumber='" + Utils.ReplaceChars(DrLoanSerialNumber) + "',";
            HQry += "CrLoanSerialNumber='" + Utils.ReplaceChars(CrLoanSerialNumber) + "',";
            HQry += string.IsNullOrWhiteSpace(DrEmpCode) ? "DrEmpCode=NULL," : "DrEmpCode='" + Utils.ReplaceChars(DrEmpCode) + "',";
            HQry += string.IsNullOrWhiteSpace(DrPayrollNo) ? "DrPayrollNo=NULL," : "DrPayrollNo='" + Utils.ReplaceChars(DrPayrollNo) + "',";
            HQry += string.IsNullOrWhiteSpace(CrEmpCode) ? "CrEmpCode=NULL," : "CrEmpCode='" + Utils.ReplaceChars(CrEmpCode) + "',";
            HQry += string.IsNullOrWhiteSpace(CrPayrollNo) ? "CrPayrollNo=NULL," : "CrPayrollNo='" + Utils.ReplaceChars(CrPayrollNo) + "',";
            HQry += "Description='" + Utils.ReplaceChars(Description) + "',";
            HQry += "AppraisalUser='" + Utils.ReplaceChars(AppraisalUser) + "',";
            HQry += "ApprovalUser='" + Utils.ReplaceChars(ApprovalUser) + "',";
            HQry += "PostUser='" + Utils.ReplaceChars(PostUser) + "',";
            HQry += string.IsNullOrWhiteSpace(AppraisalDate) ? "AppraisalDate=NULL," : "AppraisalDate='" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQL(AppraisalDate)) + "',";
            HQry += string.IsNullOrWhiteSpace(ApprovalDate) ? "ApprovalDate=NULL," : "ApprovalDate='" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQL(ApprovalDate)) + "',";
            HQry += string.IsNullOrWhiteSpace(PostDate) ? "PostDate=NULL," : "PostDate='" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQL(PostDate)) + "',";
            HQry += "Status='" + Utils.ReplaceChars(Status) + "',";
            HQry += "Posted='" + Utils.ReplaceChars(Posted) + "',";
            HQry += "ChequeNo='" + Utils.ReplaceChars(ChequeNo) + "',";
            HQry += "UserDocNo='" + Utils.ReplaceChars(UserDocNo) + "',";
            HQry += "BranchCode='" + Utils.ReplaceChars(BranchCode) + "'";
            HQry += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";

            return mDAL.ExecuteQuery(HQry);
        }


        List<GeneralTransactions> GetGeneralTransactionRecords(DAL mDAL, string DBName, string PeriodCode, string DocumentType, string DocumentNo, string RefID, string BranchCode, string PostedStatus)
        {
            string HQry = "SELECT H.sysCode AS DrAccSysCode,H.AccountName AS DrAccName,I.sysCode AS CrAccSysCode,I.AccountName AS CrAccName,F.MemberNo AS DrMemberNo,CONCAT(F.Surname,' ',F.OtherNames) AS DrMemberNames,G.MemberNo AS CrMemberNo,CONCAT(G.Surname,' ',G.OtherNames) AS CrMemberNames,D.LoanTypeName AS DrLoanTypeName,E.LoanTypeName AS CrLoanTypeName,B.SchemeName AS DrSchemeName,C.SchemeName AS CrSchemeName,A.RefID,A.ClassCode,A.PeriodCode,CAST(DATE_FORMAT(DateIn,'%d/%m/%Y') AS CHAR) AS DateIn,A.Amount,A.DocumentType,A.DocumentNo,CAST(DATE_FORMAT(DocumentDate,'%d/%m/%Y') AS CHAR) AS DocumentDate,A.DrTransType,A.CrTransType,A.DrAccount,A.CrAccount,A.DrSchemeCode,A.CrSchemeCode,A.DrLoanTypeCode,A.CrLoanTypeCode,A.DrLoanSerialNumber,A.CrLoanSerialNumber,A.DrEmpCode,A.DrPayrollNo,A.CrEmpCode,A.CrPayrollNo,A.Description,A.AppraisalUser,A.ApprovalUser,A.PostUser,CAST(DATE_FORMAT(AppraisalDate,'%d/%m/%Y') AS CHAR) AS AppraisalDate,CAST(DATE_FORMAT(ApprovalDate,'%d/%m/%Y') AS CHAR) AS ApprovalDate,CAST(DATE_FORMAT(PostDate,'%d/%m/%Y') AS CHAR) AS PostDate,A.Status,A.Posted,A.ChequeNo,A.UserDocNo,A.BranchCode FROM " + DBName + ".GeneralTransactions A ";
            HQry += " LEFT JOIN Main.SavingSchemes B ON A.DrSchemeCode=B.SchemeCode ";
            HQry += " LEFT JOIN Main.SavingSchemes C ON A.CrSchemeCode=C.SchemeCode ";
            HQry += " LEFT JOIN Main.LoanTypes D ON A.DrLoanTypeCode=D.LoanTypeCode ";
            HQry += " LEFT JOIN Main.LoanTypes E ON A.CrLoanTypeCode=E.LoanTypeCode ";
            HQry += " LEFT JOIN Main.MembersMasterFile F ON A.DrEmpCode=F.EmployerCode AND A.DrPayrollNo=F.PayrollNo ";
            HQry += " LEFT JOIN Main.MembersMasterFile G ON A.CrEmpCode=G.EmployerCode AND A.CrPayrollNo=G.PayrollNo ";
            HQry += " LEFT JOIN Main.AccountsList H ON A.DrAccount=H.UserCode AND A.ClassCode=H.ClassCode ";
            HQry += " LEFT JOIN Main.AccountsList I ON A.CrAccount=I.UserCode AND A.ClassCode=I.ClassCode ";
            HQry += "WHERE RefID IS NOT NULL ";
            if (!string.IsNullOrEmpty(PeriodCode))
            {
                HQry += " AND A.PeriodCode='" + Utils.ReplaceChars(PeriodCode) + "'";
            }
            if (!string.IsNullOrEmpty(DocumentType))
            {
                HQry += " AND A.DocumentType='" + Utils.ReplaceChars(DocumentType) + "'";
            }
            if (!string.IsNullOrEmpty(DocumentNo))
            {
                HQry += " AND A.DocumentNo='" + Utils.ReplaceChars(DocumentNo) + "'";
            }
            if (!string.IsNullOrEmpty(RefID))
            {
                HQry += " AND A.RefID='" + Utils.ReplaceChars(RefID) + "'";
            }
            if (!string.IsNullOrEmpty(BranchCode))
            {
                HQry += " AND A.BranchCode='" + Utils.ReplaceChars(BranchCode) + "'";
            }
            if (!string.IsNullOrEmpty(PostedStatus))
            {
                HQry += " AND A.PostedStatus='" + Utils.ReplaceChars(PostedStatus) + "'";
            }

            using (DataTable dt = mDAL.GetRecordsAsDataTable(HQry))
            {
                List<GeneralTransactions> ret = new List<GeneralTransactions>();
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dRow in dt.Rows)
                    {
                        GeneralTransactions item = new GeneralTransactions();
                        item.RefID = Convert.ToString(dRow["RefID"] == DBNull.Value ? "" : dRow["RefID"]);
                        item.ClassCode = Convert.ToString(dRow["ClassCode"] == DBNull.Value ? "" : dRow["ClassCode"]);
                        item.PeriodCode = Convert.ToString(dRow["PeriodCode"] == DBNull.Value ? "" : dRow["PeriodCode"]);
                        item.DateIn = Convert.ToString(dRow["DateIn"] == DBNull.Value ? "" : dRow["DateIn"]);
                        item.Amount = Convert.ToString(dRow["Amount"] == DBNull.Value ? "" : dRow["Amount"]);
                        item.DocumentType = Convert.ToString(dRow["DocumentType"] == DBNull.Value ? "" : dRow["DocumentType"]);
                        item.DocumentNo = Convert.ToString(dRow["DocumentNo"] == DBNull.Value ? "" : dRow["DocumentNo"]);
                        item.DocumentDate = Convert.ToString(dRow["DocumentDate"] == DBNull.Value ? "" : dRow["DocumentDate"]);
                        item.DrTransType = Convert.ToString(dRow["DrTransType"] == DBNull.Value ? "" : dRow["DrTransType"]);
                        item.CrTransType = Convert.ToString(dRow["CrTransType"] == DBNull.Value ? "" : dRow["CrTransType"]);
                        item.DrAccount = Convert.ToString(dRow["DrAccount"] == DBNull.Value ? "" : dRow["DrAccount"]);
                        item.CrAccount = Convert.ToString(dRow["CrAccount"] == DBNull.Value ? "" : dRow["CrAccount"]);
                        item.DrSchemeCode = Convert.ToString(dRow["DrSchemeCode"] == DBNull.Value ? "" : dRow["DrSchemeCode"]);
                        item.CrSchemeCode = Convert.ToString(dRow["CrSchemeCode"] == DBNull.Value ? "" : dRow["CrSchemeCode"]);
                        item.DrLoanTypeCode = Convert.ToString(dRow["DrLoanTypeCode"] == DBNull.Value ? "" : dRow["DrLoanTypeCode"]);
                        item.CrLoanTypeCode = Convert.ToString(dRow["CrLoanTypeCode"] == DBNull.Value ? "" : dRow["CrLoanTypeCode"]);
                        item.DrLoanSerialNumber = Convert.ToString(dRow["DrLoanSerialNumber"] == DBNull.Value ? "" : dRow["DrLoanSerialNumber"]);
                        item.CrLoanSerialNumber = Convert.ToString(dRow["CrLoanSerialNumber"] == DBNull.Value ? "" : dRow["CrLoanSerialNumber"]);
                        item.DrEmpCode = Convert.ToString(dRow["DrEmpCode"] == DBNull.Value ? "" : dRow["DrEmpCode"]);
                        item.DrPayrollNo = Convert.ToString(dRow["DrPayrollNo"] == DBNull.Value ? "" : dRow["DrPayrollNo"]);
                        item.CrEmpCode = Convert.ToString(dRow["CrEmpCode"] == DBNull.Value ? "" : dRow["CrEmpCode"]);
                        item.CrPayrollNo = Convert.ToString(dRow["CrPayrollNo"] == DBNull.Value ? "" : dRow["CrPayrollNo"]);
                        item.Description = Convert.ToString(dRow["Description"] == DBNull.Value ? "" : dRow["Description"]);
                        item.AppraisalUser = Convert.ToString(dRow["AppraisalUser"] == DBNull.Value ? "" : dRow["AppraisalUser"]);
                        item.ApprovalUser = Convert.ToString(dRow["ApprovalUser"] == DBNull.Value ? "" : dRow["ApprovalUser"]);
                        item.PostUser = Convert.ToString(dRow["PostUser"] == DBNull.Value ? "" : dRow["PostUser"]);
                        item.AppraisalDate = Convert.ToString(dRow["AppraisalDate"] == DBNull.Value ? "" : dRow["AppraisalDate"]);
                        item.ApprovalDate = Convert.ToString(dRow["ApprovalDate"] == DBNull.Value ? "" : dRow["ApprovalDate"]);
                        item.PostDate = Convert.ToString(dRow["PostDate"] == DBNull.Value ? "" : dRow["PostDate"]);
                        item.Status = Convert.ToString(dRow["Status"] == DBNull.Value ? "" : dRow["Status"]);
                        item.Posted = Convert.ToString(dRow["Posted"] == DBNull.Value ? "" : dRow["Posted"]);
                        item.ChequeNo = Convert.ToString(dRow["ChequeNo"] == DBNull.Value ? "" : dRow["ChequeNo"]);
                        item.UserDocNo = Convert.ToString(dRow["UserDocNo"] == DBNull.Value ? "" : dRow["UserDocNo"]);
                        item.BranchCode = Convert.ToString(dRow["BranchCode"] == DBNull.Value ? "" : dRow["BranchCode"]);

                        item.DrSchemeName = Convert.ToString(dRow["DrSchemeName"] == DBNull.Value ? "" : dRow["DrSchemeName"]);
                        item.CrSchemeName = Convert.ToString(dRow["CrSchemeName"] == DBNull.Value ? "" : dRow["CrSchemeName"]);
                        item.DrLoanTypeName = Convert.ToString(dRow["DrLoanTypeName"] == DBNull.Value ? "" : dRow["DrLoanTypeName"]);
                        item.CrLoanTypeName = Convert.ToString(dRow["CrLoanTypeName"] == DBNull.Value ? "" : dRow["CrLoanTypeName"]);

                        item.DrMemberNo = Convert.ToString(dRow["DrMemberNo"] == DBNull.Value ? "" : dRow["DrMemberNo"]);
                        item.CrMemberNo = Convert.ToString(dRow["CrMemberNo"] == DBNull.Value ? "" : dRow["CrMemberNo"]);

                        item.DrMemberNames = Convert.ToString(dRow["DrMemberNames"] == DBNull.Value ? "" : dRow["DrMemberNames"]);
                        item.CrMemberNames = Convert.ToString(dRow["CrMemberNames"] == DBNull.Value ? "" : dRow["CrMemberNames"]);

                        item.DrAccName = Convert.ToString(dRow["DrAccName"] == DBNull.Value ? "" : dRow["DrAccName"]);
                        item.CrAccName = Convert.ToString(dRow["CrAccName"] == DBNull.Value ? "" : dRow["CrAccName"]);

                        item.DrAccSysCode = Convert.ToString(dRow["DrAccSysCode"] == DBNull.Value ? "" : dRow["DrAccSysCode"]);
                        item.CrAccSysCode = Convert.ToString(dRow["CrAccSysCode"] == DBNull.Value ? "" : dRow["CrAccSysCode"]);

                        ret.Add(item);
                    }
                }
                return ret;
            }
        }
    }
}
