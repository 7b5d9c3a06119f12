/*
 * Maps rows of the AutoLnDistribution table to objects and back. The table sits in a database
 * whose name the caller supplies. GetRecords builds a SELECT over the nine stored columns,
 * optionally narrowed to one loan serial number, and turns each returned row into a new instance,
 * reading DBNull as an empty string or zero. SaveAsNew writes the current instance's nine values
 * as one INSERT and sends blank strings as SQL NULL. Both methods use a DAL and database name
 * passed in by the caller, so the class keeps no connection state of its own.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

#endregion

namespace LantaBex.Common.Data
{
    public class AutoLnDistribution
    {
        public string LoanSerialNumber { get; set; }

        public string TransType { get; set; }

        public string AccCr { get; set; }

        public string Scheme { get; set; }

        public string ClearLoanCode { get; set; }

        public string OffsetInt { get; set; }

        /// <summary>
        /// A NULL in the table is read back as 0, so a stored NULL and a stored zero look the same
        /// here.
        /// </summary>
        public decimal AutoAmt { get; set; }

        public string OtherNarration { get; set; }

        public string Posted { get; set; }

        /// <summary>
        /// Every distribution of a loan is a credit (AccCr) taken from the loan amount.
        /// </summary>
        public string TransMaintype { get { return "CR"; } }

        public AutoLnDistribution()
        {
        }

        /// <summary>
        /// Uses none of the instance's own values, so any instance can run it, such as one made
        /// with the empty constructor. The result is one new object per row, or an empty list when
        /// nothing matches.
        /// </summary>
        public List<AutoLnDistribution> GetRecords(DAL mDAL, string DBName, string loanSerialNumber)
        {
            // The IS NOT NULL condition gives a base WHERE clause, so the serial-number filter can
            // always be appended with AND. Rows with a null serial number are never returned.
            string p = "SELECT LoanSerialNumber,TransType,AccCr,Scheme,ClearLoanCode,OffsetInt,AutoAmt,OtherNarration,Posted FROM " +
                DBName + ".AutoLnDistribution WHERE LoanSerialNumber IS NOT NULL ";

            // A null, empty or whitespace serial number skips the filter, and then every
            // distribution row that has a serial number comes back.
            if (!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
            {
                p += " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
            }

            // The using block disposes the DataTable once the list is built and returned.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(p))
            {
                List<AutoLnDistribution> mData = new List<AutoLnDistribution>();
                foreach (DataRow dr in dt.Rows)
                {
                    AutoLnDistribution mix = new AutoLnDistribution();
                    mix.LoanSerialNumber = Convert.ToString(dr["LoanSerialNumber"] == DBNull.Value ? "" : dr["LoanSerialNumber"]);
                    mix.TransType = Convert.ToString(dr["TransType"] == DBNull.Value ? "" : dr["TransType"]);
                    mix.AccCr = Convert.ToString(dr["AccCr"] == DBNull.Value ? "" : dr["AccCr"]);
                    mix.Scheme = Convert.ToString(dr["Scheme"] == DBNull.Value ? "" : dr["Scheme"]);
                    mix.ClearLoanCode = Convert.ToString(dr["ClearLoanCode"] == DBNull.Value ? "" : dr["ClearLoanCode"]);
                    mix.OffsetInt = Convert.ToString(dr["OffsetInt"] == DBNull.Value ? "" : dr["OffsetInt"]);
                    // The DBNull case passes the int 0, which Convert.ToDecimal turns into 0m.
                    mix.AutoAmt = Convert.ToDecimal(dr["AutoAmt"] == DBNull.Value ? 0 : dr["AutoAmt"]);
                    mix.OtherNarration = Convert.ToString(dr["OtherNarration"] == DBNull.Value ? "" : dr["OtherNarration"]);
                    mix.Posted = Convert.ToString(dr["Posted"] == DBNull.Value ? "" : dr["Posted"]);
                    mData.Add(mix);
                }
                return mData;
            }
        }

        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string p = "INSERT INTO " + DBName + ".AutoLnDistribution(LoanSerialNumber,TransType,AccCr,Scheme,ClearLoanCode,OffsetInt,AutoAmt,OtherNarration,Posted)VALUES(";

            p += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',";
            p += string.IsNullOrWhiteSpace(TransType) ? "NULL," : "'" + Utils.ReplaceChars(TransType) + "',";
            p += string.IsNullOrWhiteSpace(AccCr) ? "NULL," : "'" + Utils.ReplaceChars(AccCr) + "',";
            p += string.IsNullOrWhiteSpace(Scheme) ? "NULL," : "'" + Utils.ReplaceChars(Scheme) + "',";
            p += string.IsNullOrWhiteSpace(ClearLoanCode) ? "NULL," : "'" + Utils.ReplaceChars(ClearLoanCode) + "',";
            p += string.IsNullOrWhiteSpace(OffsetInt) ? "NULL," : "'" + Utils.ReplaceChars(OffsetInt) + "',";
            // AutoAmt is never sent as NULL. It is always written as quoted text from
            // decimal.ToString(), so zero goes in as '0'.
            p += "'" + Utils.ReplaceChars(AutoAmt.ToString()) + "',";
            p += string.IsNullOrWhiteSpace(OtherNarration) ? "NULL," : "'" + Utils.ReplaceChars(OtherNarration) + "',";
            // The last value closes the VALUES list, which is why it ends with ")" instead of ",".
            p += string.IsNullOrWhiteSpace(Posted) ? "NULL)" : "'" + Utils.ReplaceChars(Posted) + "')";

            // Returns whatever mDAL.ExecuteQuery reports for the INSERT.
            return mDAL.ExecuteQuery(p);
        }
    }
}
