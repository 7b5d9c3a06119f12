/*
 * Maps rows of Main.MPESAWithdrawals to MPESAWithdrawals objects and back through a
 * caller-supplied DAL. GetRecords narrows the SELECT with up to three optional filters and returns
 * dates and times as text. NULL text columns become "" and NULL numbers become 0. SaveAsNew
 * inserts every column from the properties, and SaveAsEdit rewrites every column of the row named
 * by a reference id. Blank string properties are stored as NULL, while TrxID and Amount are always
 * written because they are value types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MPESAWithdrawals
    {
        public int TrxID { get; set; }
        public string DocDate { get; set; }
        public string DocTime { get; set; }
        public decimal Amount { get; set; }
        public string ClassCode { get; set; }
        public string AccountNo { get; set; }
        public string Posted { get; set; }
        public string Processed { get; set; }
        public string TransStatus { get; set; }
        public string StatusReason { get; set; }
        public string MPESAID { get; set; }
        public string PhoneNo { get; set; }
        public string IsUSSD { get; set; }
        public string MNOComm { get; set; }
        public string SaccoComm { get; set; }
        public string Reason { get; set; }
        public MPESAWithdrawals() { }
        /// <summary>
        /// A blank accountNo, phoneNo or processed adds no condition, and processed defaults to
        /// empty. Passing blanks for all three therefore returns every row.
        /// </summary>
        public List<MPESAWithdrawals> GetRecords(DAL mDAL, string accountNo,string phoneNo,string processed="")
        {
            // DATE_FORMAT with '%d/%m/%Y' returns DocDate as day/month/four-digit-year text, and
            // DocTime is cast to text, so both properties hold strings rather than date values.
            // The TrxID IS NOT NULL condition gives the optional filters below something to join
            // with AND.
            string sqlStmt = "SELECT TrxID,CAST(DATE_FORMAT(DocDate,'%d/%m/%Y') AS CHAR) AS DocDate,CAST(DocTime AS CHAR) AS DocTime,Amount,ClassCode,AccountNo,Posted,Processed,TransStatus,StatusReason,MPESAID,PhoneNo,IsUSSD,MNOComm,SaccoComm,Reason FROM Main.MPESAWithdrawals WHERE TrxID IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(accountNo))
            {
                sqlStmt = sqlStmt + " AND AccountNo='" + Utils.ReplaceChars(accountNo) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(processed))
            {
                sqlStmt = sqlStmt + " AND Processed='" + Utils.ReplaceChars(processed) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(phoneNo))
            {
                sqlStmt = sqlStmt + " AND PhoneNo='" + Utils.ReplaceChars(phoneNo) + "'";
            }
           
            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(sqlStmt))
            {
                List<MPESAWithdrawals> lstRecords = new List<MPESAWithdrawals>();
                foreach (DataRow drw in dtbl.Rows)
                {
                    MPESAWithdrawals mRecord = new MPESAWithdrawals();

                    // A NULL numeric column is replaced with "0" before conversion, so TrxID and
                    // Amount read as 0 instead of failing on DBNull.
                    mRecord.TrxID = Convert.ToInt32(drw["TrxID"] == DBNull.Value ? "0" : drw["TrxID"]);
                    // DocDate arrives here in the day/month/year form made by the query above.
                    // SaveAsEdit recognises that form by its "/" and converts it back.
                    mRecord.DocDate = Convert.ToString(drw["DocDate"] == DBNull.Value ? "" : drw["DocDate"]);
                    mRecord.DocTime = Convert.ToString(drw["DocTime"] == DBNull.Value ? "" : drw["DocTime"]);
                    mRecord.Amount = Convert.ToDecimal(drw["Amount"] == DBNull.Value ? "0" : drw["Amount"]);
                    mRecord.ClassCode = Convert.ToString(drw["ClassCode"] == DBNull.Value ? "" : drw["ClassCode"]);
                    mRecord.AccountNo = Convert.ToString(drw["AccountNo"] == DBNull.Value ? "" : drw["AccountNo"]);
                    mRecord.Posted = Convert.ToString(drw["Posted"] == DBNull.Value ? "" : drw["Posted"]);
                    mRecord.Processed = Convert.ToString(drw["Processed"] == DBNull.Value ? "" : drw["Processed"]);
                    mRecord.TransStatus = Convert.ToString(drw["TransStatus"] == DBNull.Value ? "" : drw["TransStatus"]);
                    mRecord.StatusReason = Convert.ToString(drw["StatusReason"] == DBNull.Value ? "" : drw["StatusReason"]);
                    mRecord.MPESAID = Convert.ToString(drw["MPESAID"] == DBNull.Value ? "" : drw["MPESAID"]);
                    mRecord.PhoneNo = Convert.ToString(drw["PhoneNo"] == DBNull.Value ? "" : drw["PhoneNo"]);
                    mRecord.IsUSSD = Convert.ToString(drw["IsUSSD"] == DBNull.Value ? "" : drw["IsUSSD"]);
                    mRecord.MNOComm = Convert.ToString(drw["MNOComm"] == DBNull.Value ? "" : drw["MNOComm"]);
                    mRecord.SaccoComm = Convert.ToString(drw["SaccoComm"] == DBNull.Value ? "" : drw["SaccoComm"]);
                    mRecord.Reason = Convert.ToString(drw["Reason"] == DBNull.Value ? "" : drw["Reason"]);
                    
                    lstRecords.Add(mRecord);
                }

                return lstRecords;
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
            string sqlStmt = "INSERT INTO Main.MPESAWithdrawals(TrxID,DocDate,DocTime,Amount,ClassCode,AccountNo,Posted,Processed,TransStatus,StatusReason,MPESAID,PhoneNo,IsUSSD,MNOComm,SaccoComm,Reason)VALUES(" ;
           
            // TrxID is supplied explicitly and quoted. An object that has not been given an id
            // inserts TrxID 0.
            sqlStmt = sqlStmt + "'" + TrxID.ToString() + "',";
            // DocDate is inserted as the text given, with no STR_TO_DATE conversion, so it must
            // already be in a form the database accepts as a date. The day/month/year text
            // returned by GetRecords is converted only by SaveAsEdit.
            sqlStmt += string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(DocTime) ? "NULL," : "'" + Utils.ReplaceChars(DocTime) + "',";
            // decimal.ToString() with no arguments follows the current thread culture, so the
            // decimal separator in the written Amount comes from that culture.
            sqlStmt = sqlStmt + "'" + Amount.ToString() + "',";
            sqlStmt += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(Processed) ? "NULL," : "'" + Utils.ReplaceChars(Processed) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(TransStatus) ? "NULL," : "'" + Utils.ReplaceChars(TransStatus) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(StatusReason) ? "NULL," : "'" + Utils.ReplaceChars(StatusReason) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(MPESAID) ? "NULL," : "'" + Utils.ReplaceChars(MPESAID) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(IsUSSD) ? "NULL," : "'" + Utils.ReplaceChars(IsUSSD) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(MNOComm) ? "NULL," : "'" + Utils.ReplaceChars(MNOComm) + "',";
            sqlStmt += string.IsNullOrWhiteSpace(SaccoComm) ? "NULL," : "'" + Utils.ReplaceChars(SaccoComm) + "',";
            // The final column closes the VALUES list instead of adding a comma.
            sqlStmt += string.IsNullOrWhiteSpace(Reason) ? "NULL)" : "'" + Utils.ReplaceChars(Reason) + "')";
          
            return mDAL.ExecuteQuery(sqlStmt);
        }

        public int SaveAsEdit(DAL mDAL, string RefTrxID)
        {
            string sqlStmt = " UPDATE Main.MPESAWithdrawals SET ";
            // Every column is rewritten, TrxID included, so a row can take a new id. The row is
            // chosen by RefTrxID, not by the TrxID property.
            sqlStmt = sqlStmt + "TrxID='" +TrxID.ToString() + "',";
            // A DocDate containing "/" is treated as the day/month/year text GetRecords produces
            // and parsed with STR_TO_DATE. Any other non-blank text is written as a plain quoted
            // literal, and blank text is written as NULL.
            sqlStmt = sqlStmt + "DocDate=" + (string.IsNullOrWhiteSpace(DocDate) ? "NULL," : DocDate.Contains("/") ? "STR_TO_DATE('" + Utils.ReplaceChars(DocDate) + "','%d/%m/%Y')," : "'" + Utils.ReplaceChars(DocDate) + "',");
            sqlStmt = sqlStmt + "DocTime=" + (string.IsNullOrWhiteSpace(DocTime) ? "NULL," : "'" + Utils.ReplaceChars(DocTime) + "',");
            // Amount is always written. It uses the same culture-dependent ToString as SaveAsNew.
            sqlStmt = sqlStmt + "Amount='" + Amount.ToString() + "',";
            sqlStmt = sqlStmt + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            sqlStmt = sqlStmt + "AccountNo=" + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            sqlStmt = sqlStmt + "Posted=" + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
            sqlStmt = sqlStmt + "Processed=" + (string.IsNullOrWhiteSpace(Processed) ? "NULL," : "'" + Utils.ReplaceChars(Processed) + "',");
            sqlStmt = sqlStmt + "TransStatus=" + (string.IsNullOrWhiteSpace(TransStatus) ? "NULL," : "'" + Utils.ReplaceChars(TransStatus) + "',");
            sqlStmt = sqlStmt + "StatusReason=" + (string.IsNullOrWhiteSpace(StatusReason) ? "NULL," : "'" + Utils.ReplaceChars(StatusReason) + "',");
            sqlStmt = sqlStmt + "MPESAID=" + (string.IsNullOrWhiteSpace(MPESAID) ? "NULL," : "'" + Utils.ReplaceChars(MPESAID) + "',");
            sqlStmt = sqlStmt + "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
            sqlStmt = sqlStmt + "IsUSSD=" + (string.IsNullOrWhiteSpace(IsUSSD) ? "NULL," : "'" + Utils.ReplaceChars(IsUSSD) + "',");
            sqlStmt = sqlStmt + "MNOComm=" + (string.IsNullOrWhiteSpace(MNOComm) ? "NULL," : "'" + Utils.ReplaceChars(MNOComm) + "',");
            sqlStmt = sqlStmt + "SaccoComm=" + (string.IsNullOrWhiteSpace(SaccoComm) ? "NULL," : "'" + Utils.ReplaceChars(SaccoComm) + "',");
            // The last assignment has no trailing comma, so the WHERE clause can follow directly.
            sqlStmt = sqlStmt + "Reason=" + (string.IsNullOrWhiteSpace(Reason) ? "NULL" : "'" + Utils.ReplaceChars(Reason) + "'");

            // RefTrxID is a string and is quoted like the other values. If no row matches it, the
            // statement changes nothing.
            sqlStmt = sqlStmt + " WHERE TrxID ='" + Utils.ReplaceChars(RefTrxID) + "'";

            return mDAL.ExecuteQuery(sqlStmt);
        }
    }
}
