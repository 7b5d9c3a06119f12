/*
 * Maps rows of Main.BankBranch to BankBranch objects and writes them back with SQL text built by
 * concatenation, each value passed through Utils.ReplaceChars and run through the DAL the caller
 * supplies. GetRecords reads rows with optional bank and branch filters, SaveAsNew inserts the
 * current property values, and SaveAsEdit overwrites the rows matched by a reference branch code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
    public class BankBranch
    {
        #region FIELDS
        public string MainBankCode { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public string BranchAddress { get; set; }
        #endregion


        #region INIT
        public BankBranch()
        {

        }
        #endregion
        #region GET RECORD
        /// <summary>
        /// Both filters are optional, and a null or whitespace value skips its condition, so with
        /// neither given every row with a non-null MainBankCode is returned. The fixed IS NOT NULL
        /// clause is what lets each filter be appended with AND. No matching rows yields an empty
        /// list.
        /// </summary>
        public List<BankBranch> GetRecords(DAL mDAL, string mainBankCode, string branchCode)
        {
            string filter = "";
            List<BankBranch> mList = new List<BankBranch>();; 
            filter = "SELECT MainBankCode,BranchCode,BranchName,BranchAddress FROM Main.BankBranch WHERE MainBankCode IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(mainBankCode))
            {
                filter = filter + " AND MainBankCode='" + Utils.ReplaceChars(mainBankCode) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(branchCode))
            {
                filter = filter + " AND BranchCode='" + Utils.ReplaceChars(branchCode) + "' ";
            }
            using (DataTable dt = mDAL.GetRecordsAsDataTable(filter, "GetRecords"))
            {
                mList = new List<BankBranch>();
                foreach(DataRow dr in dt.Rows)
                {
                    BankBranch BankBranch = new BankBranch();
                    // Database NULLs become empty strings, so callers never see null from these
                    // properties after a read.
                    BankBranch.MainBankCode = Convert.ToString(dr["MainBankCode"] == DBNull.Value ? "" : dr["MainBankCode"]);
                    BankBranch.BranchCode = Convert.ToString(dr["BranchCode"] == DBNull.Value ? "" : dr["BranchCode"]);
                    BankBranch.BranchName = Convert.ToString(dr["BranchName"] == DBNull.Value ? "" : dr["BranchName"]);
                    BankBranch.BranchAddress = Convert.ToString(dr["BranchAddress"] == DBNull.Value ? "" : dr["BranchAddress"]);
                    mList.Add(BankBranch);
                }
                return mList;
            }
        }
        #endregion
        #region SAVE
        public int SaveAsNew(DAL mDAL)
        {
            string myStr = "INSERT INTO Main.BankBranch(MainBankCode,BranchCode,BranchName,BranchAddress)VALUES(";
            // Null, empty or whitespace properties are written as SQL NULL rather than as an empty
            // string, and the last value closes the VALUES list.
            myStr += (string.IsNullOrWhiteSpace(MainBankCode)) ? "NULL," : "'" + Utils.ReplaceChars(MainBankCode) + "',";
            myStr += (string.IsNullOrWhiteSpace(BranchCode)) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',";
            myStr += (string.IsNullOrWhiteSpace(BranchName)) ? "NULL," : "'" + Utils.ReplaceChars(BranchName) + "',";
            myStr += (string.IsNullOrWhiteSpace(BranchAddress)) ? "NULL)" : "'" + Utils.ReplaceChars(BranchAddress) + "')";
            return mDAL.ExecuteQuery(myStr, "SaveAsNew");
        }
        public int SaveAsEdit(DAL mDAL, string RefBranchCode)
        { 
            string myStr = " UPDATE Main.BankBranch SET ";
            myStr += "MainBankCode=" + ((string.IsNullOrWhiteSpace(MainBankCode)) ? "NULL," : "'" + Utils.ReplaceChars(MainBankCode) + "',");
            myStr += "BranchCode=" + ((string.IsNullOrWhiteSpace(BranchCode)) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            myStr += "BranchName=" + ((string.IsNullOrWhiteSpace(BranchName)) ? "NULL," : "'" + Utils.ReplaceChars(BranchName) + "',");
            myStr += "BranchAddress=" + ((string.IsNullOrWhiteSpace(BranchAddress)) ? "NULL" : "'" + Utils.ReplaceChars(BranchAddress) + "'");
            // Rows are found by RefBranchCode alone, so BranchCode itself can be changed here, and
            // every row sharing that branch code is updated whatever its MainBankCode.
            myStr += " WHERE BranchCode ='" + Utils.ReplaceChars(RefBranchCode) + "'";
            return mDAL.ExecuteQuery(myStr, "SaveAsEdit");
        }
        #endregion

    }
}
