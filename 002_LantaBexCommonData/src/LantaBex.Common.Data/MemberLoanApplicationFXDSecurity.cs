using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MemberLoanApplicationFXDSecurity
    {

        public string LoanRefNo { get; set; }

        public string FXDType { get; set; }

        public string SchemeCode { get; set; }

        public string FXDAccountNo { get; set; }

        public string ClassCode { get; set; }

        public decimal Balance { get; set; }

        public decimal AmountToUse { get; set; }

        #region "SERVER_SIDE-CODE"
        public MemberLoanApplicationFXDSecurity() { }


        public List<MemberLoanApplicationFXDSecurity> GetRecords(DAL mDAL,string DBName,string loanRefNo)
        {
            string sqlCommand = "SELECT LoanRefNo,FXDType,SchemeCode,FXDAccountNo,ClassCode,Balance,AmountToUse FROM " + DBName + ".MemberLoanApplicationFXDSecurity WHERE LoanRefNo IS NOT NULL ";
            if (Utils.StringIsNullOrWhiteSpace(loanRefNo) == false)
            {
                sqlCommand += " AND LoanRefNo='" + Utils.ReplaceChars(loanRefNo) + "'";                  
            }

            using (var dt = mDAL.GetRecordsAsDataTable(sqlCommand, nameof(GetRecords), Utils.GetSourcePath(),Utils.GetLineNumber()))
            {
                var lstObj = new List<MemberLoanApplicationFXDSecurity>();
                foreach (DataRow _r in dt.Rows)
                {
                    MemberLoanApplicationFXDSecurity mObj = new MemberLoanApplicationFXDSecurity();
                    mObj.LoanRefNo = Convert.ToString(_r["LoanRefNo"] == DBNull.Value ? "" : _r["LoanRefNo"]);  
                    mObj.FXDType = Convert.ToString(_r["FXDType"] == DBNull.Value ? "" : _r["FXDType"]);  
                    mObj.SchemeCode = Convert.ToString(_r["SchemeCode"] == DBNull.Value ? "" : _r["SchemeCode"]);  
                    mObj.FXDAccountNo = Convert.ToString(_r["FXDAccountNo"] == DBNull.Value ? "" : _r["FXDAccountNo"]);  
                    mObj.ClassCode = Convert.ToString(_r["ClassCode"] == DBNull.Value ? "" : _r["ClassCode"]);
                    mObj.Balance = Convert.ToDecimal(_r["Balance"] == DBNull.Value ? "0" : _r["Balance"]);
                    mObj.AmountToUse = Convert.ToDecimal(_r["AmountToUse"] == DBNull.Value ? "0" : _r["AmountToUse"]);

                    lstObj.Add(mObj);
                }
                return lstObj;
            }

        }

        public int SaveAsNew(DAL mDAL,string DBName)
        {
            string sqlCommand = "INSERT INTO " + DBName + ".MemberLoanApplicationFXDSecurity(LoanRefNo,FXDType,SchemeCode,FXDAccountNo,ClassCode,Balance,AmountToUse)VALUES(";

            sqlCommand += string.IsNullOrWhiteSpace(this.LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanRefNo) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.FXDType) ? "NULL," : "'" + Utils.ReplaceChars(this.FXDType) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(this.SchemeCode) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.FXDAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(this.FXDAccountNo) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(this.ClassCode) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.Balance.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.Balance) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.AmountToUse.ToString()) ? "NULL)" : "'" + Utils.ReplaceChars(this.AmountToUse) + "')";

            return mDAL.ExecuteQuery(sqlCommand, nameof(SaveAsNew), Utils.GetSourcePath(),Utils.GetLineNumber());
        }

        public int SaveAsEdit(DAL mDAL, string DBName, string Ref)
        {
            string sqlCommand = " UPDATE " + DBName + ".MemberLoanApplicationFXDSecurity SET ";
            
            sqlCommand += "LoanRefNo=" + (string.IsNullOrWhiteSpace(this.LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanRefNo) + "',");
            sqlCommand += "FXDType=" + (string.IsNullOrWhiteSpace(this.FXDType) ? "NULL," : "'" + Utils.ReplaceChars(this.FXDType) + "',");
            sqlCommand += "SchemeCode=" + (string.IsNullOrWhiteSpace(this.SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(this.SchemeCode) + "',");
            sqlCommand += "FXDAccountNo=" + (string.IsNullOrWhiteSpace(this.FXDAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(this.FXDAccountNo) + "',");
            sqlCommand += "ClassCode=" + (string.IsNullOrWhiteSpace(this.ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(this.ClassCode) + "',");
            sqlCommand += "Balance=" + (string.IsNullOrWhiteSpace(this.Balance.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.Balance) + "',");
            sqlCommand += "AmountToUse=" + (string.IsNullOrWhiteSpace(this.AmountToUse.ToString()) ? "NULL" : "'" + Utils.ReplaceChars(this.AmountToUse) + "'");
           
            sqlCommand += " WHERE  LoanRefNo='" + Utils.ReplaceChars(Ref) + "'";

            return mDAL.ExecuteQuery(sqlCommand, nameof(SaveAsEdit), Utils.GetSourcePath(),Utils.GetLineNumber());
        }


        #endregion
    }
}
