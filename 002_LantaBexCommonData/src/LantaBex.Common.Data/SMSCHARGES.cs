/*
 * Maps rows of the SMS.SMSCHARGES table to SMSCHARGES objects and writes them back, using SQL text
 * built by string concatenation and run through the DAL passed in. GetRecords reads rows into new
 * instances, while SaveAsNew and SaveAsEdit turn the current instance's properties into an INSERT
 * or an UPDATE.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;


namespace LantaBex.Common.Data
{
    public class SMSCHARGES
    {
        public string ChargeID { get; set; }
        public string ChargeName { get; set; }
        public decimal Amount { get; set; }
        public string Active { get; set; }      
        public SMSCHARGES() { }
        /// <summary>
        /// Returns every charge with a non-null ChargeName. A non-blank chargeName narrows the
        /// result to rows with exactly that name, and an empty table gives an empty list.
        /// </summary>
        public List<SMSCHARGES> GetRecords(DAL mDAL, string chargeName)
        {
            string SQL = "SELECT ChargeID,ChargeName,Amount,Active FROM SMS.SMSCHARGES WHERE ChargeName IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(chargeName))
            {
                SQL = SQL + " AND ChargeName='" + Utils.ReplaceChars(chargeName) + "'";
            }
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(SQL))
            {
                List<SMSCHARGES> cList = new List<SMSCHARGES>();
                foreach (DataRow dr in dtbl.Rows)
                {
                    SMSCHARGES SMSCharges = new SMSCHARGES();
                    // Null columns become empty strings, and a null Amount becomes 0 through the
                    // "0" string.
                    SMSCharges.ChargeID = Convert.ToString(dr["ChargeID"] == DBNull.Value ? "" : dr["ChargeID"]);
                    SMSCharges.ChargeName = Convert.ToString(dr["ChargeName"] == DBNull.Value ? "" : dr["ChargeName"]);
                    SMSCharges.Amount = Convert.ToDecimal(dr["Amount"] == DBNull.Value ? "0" : dr["Amount"]);
                    SMSCharges.Active = Convert.ToString(dr["Active"] == DBNull.Value ? "" : dr["Active"]);
                    cList.Add(SMSCharges);
                }
                return cList;
            }
        }
        public int SaveAsNew(DAL mDAL)
        {
             string SQL = "INSERT INTO SMS.SMSCHARGES(ChargeID,ChargeName,Amount,Active)VALUES(";
             // Each blank string property is written as SQL NULL; otherwise its value, passed
             // through Utils.ReplaceChars, is put in single quotes.
             SQL += string.IsNullOrWhiteSpace(ChargeID) ? "NULL," : "'" + Utils.ReplaceChars(ChargeID) + "',";
             SQL += string.IsNullOrWhiteSpace(ChargeName) ? "NULL," : "'" + Utils.ReplaceChars(ChargeName) + "',";
             // A decimal's text is never blank, so Amount is always written as a quoted value.
             SQL += string.IsNullOrWhiteSpace(Amount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(Amount) + "',";
             SQL += string.IsNullOrWhiteSpace(Active) ? "NULL)" : "'" + Utils.ReplaceChars(Active) + "')";
            return mDAL.ExecuteQuery(SQL);
        }

        /// <summary>
        /// Sets all four columns on every row whose ChargeName equals RefChargeName. To rename a
        /// charge, set ChargeName to the new name and pass the old one here.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string RefChargeName)
        {
             string SQL = " UPDATE SMS.SMSCHARGES SET ";
             SQL = SQL + "ChargeID=" + (string.IsNullOrWhiteSpace(ChargeID) ? "NULL," : "'" + Utils.ReplaceChars(ChargeID) + "',");
             SQL = SQL + "ChargeName=" + (string.IsNullOrWhiteSpace(ChargeName) ? "NULL," : "'" + Utils.ReplaceChars(ChargeName) + "',");
             SQL = SQL + "Amount=" + (string.IsNullOrWhiteSpace(Amount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(Amount) + "',");
             // The last column has no trailing comma because the WHERE clause follows directly.
             SQL = SQL + "Active=" + (string.IsNullOrWhiteSpace(Active) ? "NULL" : "'" + Utils.ReplaceChars(Active) + "'");
             SQL = SQL + " WHERE ChargeName ='" + Utils.ReplaceChars(RefChargeName) + "'";
            return mDAL.ExecuteQuery(SQL);
        }
    }
}
