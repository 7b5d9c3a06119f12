/*
 * Maps rows of SMS.SMSCHARGESSPECIAL to SMSCHARGESSPECIAL objects and back; each row ties a charge
 * name to an account code and a class code with an amount. GetRecords builds a SELECT with
 * optional filters and turns each row into a new instance. SaveAsNew and SaveAsEdit build INSERT
 * and UPDATE text from the instance's properties and run it through the DAL passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;


namespace LantaBex.Common.Data
{
    public class SMSCHARGESSPECIAL
    {
        public string ChargeName { get; set; }
        public decimal Amount { get; set; }
        public string ClassCode { get; set; }
        public string AccountCode { get; set; }
        public SMSCHARGESSPECIAL() { }
        /// <summary>
        /// Only rows where both AccountCode and ChargeName are non-null are returned. Each
        /// non-blank argument adds an equality filter, and AccTypeCode is matched against the
        /// AccountCode column, so passing both picks one charge for one account code.
        /// </summary>
        public List<SMSCHARGESSPECIAL> GetRecords(DAL mDAL, string chargeName, string AccTypeCode)
        {
            string SQL = "SELECT ChargeName,Amount,ClassCode,AccountCode FROM SMS.SMSCHARGESSPECIAL WHERE AccountCode IS NOT NULL AND ChargeName IS NOT NULL  ";
            if (!Utils.StringIsNullOrWhiteSpace(chargeName))
            {
                SQL = SQL + " AND ChargeName='" + Utils.ReplaceChars(chargeName) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(AccTypeCode))
            {
                SQL = SQL + " AND AccountCode='" + Utils.ReplaceChars(AccTypeCode) + "'";
            }
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(SQL))
            {
                List<SMSCHARGESSPECIAL> cList = new List<SMSCHARGESSPECIAL>();
                foreach (DataRow dr in dtbl.Rows)
                {
                    SMSCHARGESSPECIAL Subscriberscharges = new SMSCHARGESSPECIAL();
                    Subscriberscharges.ChargeName = Convert.ToString(dr["ChargeName"] == DBNull.Value ? "" : dr["ChargeName"]);
                    // A null Amount is read as 0.
                    Subscriberscharges.Amount = Convert.ToDecimal(dr["Amount"] == DBNull.Value ? "0" : dr["Amount"]);
                    Subscriberscharges.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    Subscriberscharges.AccountCode = Convert.ToString(dr["AccountCode"] == DBNull.Value ? "" : dr["AccountCode"]);
                    cList.Add(Subscriberscharges);
                }
                return cList;
            }
        }

         public int SaveAsNew(DAL mDAL)
        {
             string SQL = "INSERT INTO SMS.SMSCHARGESSPECIAL(ChargeName,Amount,ClassCode,AccountCode)VALUES(";
             SQL += string.IsNullOrWhiteSpace(ChargeName) ? "NULL," : "'" + Utils.ReplaceChars(ChargeName) + "',";             
             // Unlike the text columns, Amount is never written as NULL. It is quoted straight
             // from decimal.ToString(), which uses the current culture's number format.
             SQL = SQL + "'" + Amount.ToString() + "',";
             SQL += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
             SQL += string.IsNullOrWhiteSpace(AccountCode) ? "NULL)" : "'" + Utils.ReplaceChars(AccountCode) + "')";
            return mDAL.ExecuteQuery(SQL);
        }

        /// <summary>
        /// Rows are matched on the pair RefAccountCode and RefChargeName. Either value can be
        /// changed by setting the property and passing the old value as the matching argument.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefAccountCode,string RefChargeName)
        {
             string SQL = " UPDATE SMS.SMSCHARGESSPECIAL SET ";
             SQL = SQL + "ChargeName=" + (string.IsNullOrWhiteSpace(ChargeName) ? "NULL," : "'" + Utils.ReplaceChars(ChargeName) + "',");
             SQL = SQL + "Amount='" + Amount.ToString() + "',";
             SQL = SQL + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
             SQL = SQL + "AccountCode=" + (string.IsNullOrWhiteSpace(AccountCode) ? "NULL" : "'" + Utils.ReplaceChars(AccountCode) + "'");
             SQL = SQL + " WHERE AccountCode ='" + Utils.ReplaceChars(RefAccountCode) + "' AND ChargeName='" + Utils.ReplaceChars(RefChargeName) + "'";
            return mDAL.ExecuteQuery(SQL);
        }
    }
}
