/*
 * Reads and writes Main.SMSSubscribers rows, each linking an employer code and payroll number to a
 * service name and member number. GetRecords loads the whole table into new instances. SaveAsNew
 * and SaveAsEdit build INSERT and UPDATE text from the current instance's properties, store blank
 * strings as NULL, and run the text through the DAL passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class SMSSubscribers
    {
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string ServiceName { get; set; }
        public string MemberNo { get; set; }
        public SMSSubscribers(){}
       
        /// <summary>
        /// Returns every row with no filter; null columns come back as empty strings.
        /// </summary>
        public List<SMSSubscribers> GetRecords(DAL mDAL,string DBName)
        {
            string SQL;

            SQL = "SELECT EmployerCode,PayrollNo,ServiceName,MemberNo FROM Main.SMSSubscribers";
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(SQL))
            {
                List<SMSSubscribers> cList = new List<SMSSubscribers>();
                foreach (DataRow dr in dtbl.Rows)
                {
                    SMSSubscribers SMSSubscribers = new SMSSubscribers();
                    SMSSubscribers.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    SMSSubscribers.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                    SMSSubscribers.ServiceName = Convert.ToString(dr["ServiceName"] == DBNull.Value ? "" : dr["ServiceName"]);
                    SMSSubscribers.MemberNo = Convert.ToString(dr["MemberNo"] == DBNull.Value ? "" : dr["MemberNo"]);
                    cList.Add(SMSSubscribers);
                }
                return cList;
            }
        }
        public int SaveAsNew(DAL mDAL)
        {
             string SQL = "INSERT INTO Main.SMSSubscribers(EmployerCode,PayrollNo,ServiceName,MemberNo)VALUES(";
             SQL += string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',";
             SQL += string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',";
             SQL += string.IsNullOrWhiteSpace(ServiceName) ? "NULL," : "'" + Utils.ReplaceChars(ServiceName) + "',";
             SQL += string.IsNullOrWhiteSpace(MemberNo) ? "NULL)" : "'" + Utils.ReplaceChars(MemberNo) + "')";
            return mDAL.ExecuteQuery(SQL);
        }

        /// <summary>
        /// Updates the rows matched by RefServiceName together with the instance's own EmployerCode
        /// and PayrollNo.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string RefServiceName)
        {
            string SQL = " UPDATE Main.SMSSubscribers SET ";
            SQL = SQL + "EmployerCode=" + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
            SQL = SQL + "PayrollNo=" + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
            SQL = SQL + "ServiceName=" + (string.IsNullOrWhiteSpace(ServiceName) ? "NULL," : "'" + Utils.ReplaceChars(ServiceName) + "',");
            SQL = SQL + "MemberNo=" + (string.IsNullOrWhiteSpace(MemberNo) ? "NULL" : "'" + Utils.ReplaceChars(MemberNo) + "'");
            // EmployerCode and PayrollNo appear both in SET and in this WHERE with the same
            // values, so this call cannot move a subscription to another employer or payroll
            // number. Only ServiceName and MemberNo can change, for example from an old service
            // name passed as RefServiceName to the new one held in ServiceName.
            SQL = SQL + " WHERE ServiceName ='" + Utils.ReplaceChars(RefServiceName)  + "' AND EmployerCode='" + Utils.ReplaceChars(EmployerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(PayrollNo) + "'";
            return mDAL.ExecuteQuery(SQL);
        }
        
    }
}
