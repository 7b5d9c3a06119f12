/*
 * Maps rows of a per-period transactions table to Transactions objects and writes them back.
 * GetRecords builds a SELECT against DBName.Transactions<period>, optionally filtered by document
 * number and activity, and copies each row into a new instance, turning database nulls into empty
 * strings or zero. SaveAsNew and SaveAsEdit go the other way: they read the instance's own
 * properties and emit an INSERT, or an UPDATE keyed by a given Trx, turning blank strings into SQL
 * NULL. Every statement is built as text, with each identifier and value passed through
 * Utils.ReplaceChars, and then run through the supplied DAL.
 */
using System;
using System.Collections.Generic;
using LantaBex.Common.Utilities;
using System.Data;
using System.Globalization;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One transaction line. Each property name matches a column name used in the SELECT, INSERT
    /// and UPDATE text below, so renaming a property means changing the SQL strings with it.
    /// </summary>
    public class Transactions
    {

        public string Trx { get; set; }
        public string SysCode { get; set; }
        public string Class_code { get; set; }
        public string UserCode { get; set; }
        public string Activity { get; set; }
        public string Period { get; set; }
        public string Emp_code { get; set; }
        public string Payroll_No { get; set; }
        public string Document_no { get; set; }
        public string Cheque_no { get; set; }
        public string Document_Ref_no { get; set; }
        public string ForeignDocNo { get; set; }
        public string ForeignDocDate { get; set; }
        /// <summary>
        /// Document_Date, Cheque_date and Day are held as text. GetRecords fills them in dd/mm/yyyy
        /// form, and the save methods pass them through Utils.ConvertUserDateToMySQLIfUserDate
        /// before quoting. ForeignDocDate gets neither treatment and travels as stored.
        /// </summary>
        public string Document_Date { get; set; }
        public string Cheque_date { get; set; }
        /// <summary>
        /// Debit and Credit are the only numeric fields. A database null reads as 0, and both are
        /// always written as a value, never as NULL.
        /// </summary>
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string Description { get; set; }
        public string ForeignAcc { get; set; }
        public string BranchCD { get; set; }
        public string Posted { get; set; }
        public string CLERK { get; set; }
        public string Authoriser { get; set; }
        public string Day { get; set; }
        public string currTIME { get; set; }
        public string Recon { get; set; }
        public string TransType { get; set; }
        /// <summary>
        /// SMSCharged and BranchReportCode are selected as constant empty strings, so GetRecords
        /// never fills them from the table, yet both save methods write them.
        /// </summary>
        public string SMSCharged { get; set; }
        public string BranchReportCode { get; set; }

        /// <summary>
        /// Leaves all text properties null and the amounts zero. If saved unchanged, every text
        /// column is written as NULL.
        /// </summary>
        public Transactions() { }

        /// <summary>
        /// Returns one new instance per matching row, or an empty list when none match. The table
        /// name joins DBName, a dot, "Transactions" and period: DBName "acc" with period "P01"
        /// reads acc.TransactionsP01. So period picks the table rather than filtering rows.
        /// </summary>
        public List<Transactions> GetRecords(DAL mDAL, string DBName, string period, string docNo, string activity)
        {
            string mSQL = "";
            // Both branches build identical text, so GetterSettings.GetDetailedData does not
            // change the query here.
            if (GetterSettings.GetDetailedData)
            {
                // Dates come back as dd/mm/yyyy text. The constant WHERE Trx IS NOT NULL lets each
                // optional filter below be appended with a leading AND, without tracking which
                // condition comes first.
                mSQL = "SELECT Trx,SysCode,Class_code,UserCode,Activity,Period,Emp_code,Payroll_No,Document_no,Cheque_no,Document_Ref_no,ForeignDocNo,ForeignDocDate,"
                    + "CAST(DATE_FORMAT(Document_Date,'%d/%m/%Y') AS CHAR) AS Document_Date,CAST(DATE_FORMAT(Cheque_date,'%d/%m/%Y') AS CHAR) AS Cheque_date,"
                    + "Debit,Credit,Description,ForeignAcc,BranchCD,Posted,CLERK,Authoriser,CAST(DATE_FORMAT(Day,'%d/%m/%Y') AS CHAR) AS Day,currTIME,Recon,TransType,'' AS SMSCharged,'' AS BranchReportCode" +
                   " FROM " + Utils.ReplaceChars(DBName) + ".Transactions" + Utils.ReplaceChars(period) + " WHERE Trx IS NOT NULL ";
            }
            else {
                mSQL = "SELECT Trx,SysCode,Class_code,UserCode,Activity,Period,Emp_code,Payroll_No,Document_no,Cheque_no,Document_Ref_no,ForeignDocNo,ForeignDocDate,"
                    + "CAST(DATE_FORMAT(Document_Date,'%d/%m/%Y') AS CHAR) AS Document_Date,CAST(DATE_FORMAT(Cheque_date,'%d/%m/%Y') AS CHAR) AS Cheque_date,"
                    + "Debit,Credit,Description,ForeignAcc,BranchCD,Posted,CLERK,Authoriser,CAST(DATE_FORMAT(Day,'%d/%m/%Y') AS CHAR) AS Day,currTIME,Recon,TransType,'' AS SMSCharged,'' AS BranchReportCode" +
                   " FROM " + Utils.ReplaceChars(DBName) + ".Transactions" + Utils.ReplaceChars(period) + " WHERE Trx IS NOT NULL ";
            }

            // A null, empty or whitespace docNo leaves this filter off. With both filters off,
            // every row that has a Trx is returned.
            if (!Utils.StringIsNullOrWhiteSpace(docNo))
            {
                mSQL += " AND Document_no='" + Utils.ReplaceChars(docNo) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(activity))
            {
                mSQL += " AND Activity='" + Utils.ReplaceChars(activity) + "'";
            }

            // The DataTable is disposed on leaving this block. The returned objects hold values
            // copied out of it and do not depend on it.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(mSQL))
            {
                List<Transactions> pSearchModels = new List<Transactions>();
                foreach (DataRow dr in dt.Rows)
                {
                    Transactions mTransactions = new Transactions();
                    // Each column is tested for DBNull before conversion, so callers get "" rather
                    // than null in every text property.
                    mTransactions.Trx = Convert.ToString(dr["Trx"] == DBNull.Value ? "" : dr["Trx"]);
                    mTransactions.SysCode = Convert.ToString(dr["SysCode"] == DBNull.Value ? "" : dr["SysCode"]);
                    mTransactions.Class_code = Convert.ToString(dr["Class_code"] == DBNull.Value ? "" : dr["Class_code"]);
                    mTransactions.UserCode = Convert.ToString(dr["UserCode"] == DBNull.Value ? "" : dr["UserCode"]);
                    mTransactions.Activity = Convert.ToString(dr["Activity"] == DBNull.Value ? "" : dr["Activity"]);
                    mTransactions.Period = Convert.ToString(dr["Period"] == DBNull.Value ? "" : dr["Period"]);
                    mTransactions.Emp_code = Convert.ToString(dr["Emp_code"] == DBNull.Value ? "" : dr["Emp_code"]);
                    mTransactions.Payroll_No = Convert.ToString(dr["Payroll_No"] == DBNull.Value ? "" : dr["Payroll_No"]);
                    mTransactions.Document_no = Convert.ToString(dr["Document_no"] == DBNull.Value ? "" : dr["Document_no"]);
                    mTransactions.Cheque_no = Convert.ToString(dr["Cheque_no"] == DBNull.Value ? "" : dr["Cheque_no"]);
                    mTransactions.Document_Ref_no = Convert.ToString(dr["Document_Ref_no"] == DBNull.Value ? "" : dr["Document_Ref_no"]);
                    mTransactions.ForeignDocNo = Convert.ToString(dr["ForeignDocNo"] == DBNull.Value ? "" : dr["ForeignDocNo"]);
                    mTransactions.ForeignDocDate = Convert.ToString(dr["ForeignDocDate"] == DBNull.Value ? "" : dr["ForeignDocDate"]);
                    mTransactions.Document_Date = Convert.ToString(dr["Document_Date"] == DBNull.Value ? "" : dr["Document_Date"]);
                    mTransactions.Cheque_date = Convert.ToString(dr["Cheque_date"] == DBNull.Value ? "" : dr["Cheque_date"]);
                    // A null amount is replaced by the string "0", which Convert.ToDecimal turns
                    // into 0m.
                    mTransactions.Debit = Convert.ToDecimal(dr["Debit"] == DBNull.Value ? "0" : dr["Debit"]);
                    mTransactions.Credit = Convert.ToDecimal(dr["Credit"] == DBNull.Value ? "0" : dr["Credit"]);
                    mTransactions.Description = Convert.ToString(dr["Description"] == DBNull.Value ? "" : dr["Description"]);
                    mTransactions.ForeignAcc = Convert.ToString(dr["ForeignAcc"] == DBNull.Value ? "" : dr["ForeignAcc"]);
                    mTransactions.BranchCD = Convert.ToString(dr["BranchCD"] == DBNull.Value ? "" : dr["BranchCD"]);
                    mTransactions.Posted = Convert.ToString(dr["Posted"] == DBNull.Value ? "" : dr["Posted"]);
                    mTransactions.CLERK = Convert.ToString(dr["CLERK"] == DBNull.Value ? "" : dr["CLERK"]);
                    mTransactions.Authoriser = Convert.ToString(dr["Authoriser"] == DBNull.Value ? "" : dr["Authoriser"]);
                    mTransactions.Day = Convert.ToString(dr["Day"] == DBNull.Value ? "" : dr["Day"]);
                    mTransactions.currTIME = Convert.ToString(dr["currTIME"] == DBNull.Value ? "" : dr["currTIME"]);
                    mTransactions.Recon = Convert.ToString(dr["Recon"] == DBNull.Value ? "" : dr["Recon"]);
                    mTransactions.TransType = Convert.ToString(dr["TransType"] == DBNull.Value ? "" : dr["TransType"]);
                    // Always empty here, since the query selects '' for this column.
                    mTransactions.SMSCharged = Convert.ToString(dr["SMSCharged"] == DBNull.Value ? "" : dr["SMSCharged"]);
                    mTransactions.BranchReportCode = Convert.ToString(dr["BranchReportCode"] == DBNull.Value ? "" : dr["BranchReportCode"]);
                    pSearchModels.Add(mTransactions);
                }

                return pSearchModels;
            }
        }

        /// <summary>
        /// Inserts the current property values as one new row in
        /// DBName.Transactions&lt;periodCode&gt; and returns whatever mDAL.ExecuteQuery returns.
        /// The column list and the VALUES list must stay in the same order, 29 entries each, so
        /// adding a column means adding it in both places.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName, string periodCode)
        {
            string mSQL = "INSERT INTO " + Utils.ReplaceChars(DBName) + ".Transactions" + Utils.ReplaceChars(periodCode) + "(Trx,SysCode,Class_code,UserCode,Activity,Period,Emp_code,Payroll_No,Document_no,Cheque_no,Document_Ref_no,ForeignDocNo,ForeignDocDate,"
                    + "Document_Date,Cheque_date,"
                    + "Debit,Credit,Description,ForeignAcc,BranchCD,Posted,CLERK,Authoriser,Day,currTIME,Recon,TransType,SMSCharged,BranchReportCode)VALUES(";

            // Null, empty or whitespace text is written as SQL NULL rather than ''. A field that
            // GetRecords read back as "" is therefore stored as NULL on save.
            mSQL += string.IsNullOrWhiteSpace(Trx) ? "NULL," : "'" + Utils.ReplaceChars(Trx) + "',";
            mSQL += string.IsNullOrWhiteSpace(SysCode) ? "NULL," : "'" + Utils.ReplaceChars(SysCode) + "',";
            mSQL += string.IsNullOrWhiteSpace(Class_code) ? "NULL," : "'" + Utils.ReplaceChars(Class_code) + "',";
            mSQL += string.IsNullOrWhiteSpace(UserCode) ? "NULL," : "'" + Utils.ReplaceChars(UserCode) + "',";
            mSQL += string.IsNullOrWhiteSpace(Activity) ? "NULL," : "'" + Utils.ReplaceChars(Activity) + "',";
            mSQL += string.IsNullOrWhiteSpace(Period) ? "NULL," : "'" + Utils.ReplaceChars(Period) + "',";
            mSQL += string.IsNullOrWhiteSpace(Emp_code) ? "NULL," : "'" + Utils.ReplaceChars(Emp_code) + "',";
            mSQL += string.IsNullOrWhiteSpace(Payroll_No) ? "NULL," : "'" + Utils.ReplaceChars(Payroll_No) + "',";
            mSQL += string.IsNullOrWhiteSpace(Document_no) ? "NULL," : "'" + Utils.ReplaceChars(Document_no) + "',";
            mSQL += string.IsNullOrWhiteSpace(Cheque_no) ? "NULL," : "'" + Utils.ReplaceChars(Cheque_no) + "',";
            mSQL += string.IsNullOrWhiteSpace(Document_Ref_no) ? "NULL," : "'" + Utils.ReplaceChars(Document_Ref_no) + "',";
            mSQL += string.IsNullOrWhiteSpace(ForeignDocNo) ? "NULL," : "'" + Utils.ReplaceChars(ForeignDocNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(ForeignDocDate) ? "NULL," : "'" + Utils.ReplaceChars(ForeignDocDate) + "',";
            // Date fields go through ConvertUserDateToMySQLIfUserDate first and are escaped and
            // quoted afterwards.
            mSQL += string.IsNullOrWhiteSpace(Document_Date) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(Document_Date)) + "',";
            mSQL += string.IsNullOrWhiteSpace(Cheque_date) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(Cheque_date)) + "',";
            // Amounts are formatted with the invariant culture, so the decimal separator is a dot
            // on any locale. For example, 1234.5m is written as '1234.5'.
            mSQL += "'" + Debit.ToString(CultureInfo.InvariantCulture) + "',";
            mSQL += "'" + Credit.ToString(CultureInfo.InvariantCulture) + "',";
            mSQL += string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',";
            mSQL += string.IsNullOrWhiteSpace(ForeignAcc) ? "NULL," : "'" + Utils.ReplaceChars(ForeignAcc) + "',";
            mSQL += string.IsNullOrWhiteSpace(BranchCD) ? "NULL," : "'" + Utils.ReplaceChars(BranchCD) + "',";
            mSQL += string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',";
            mSQL += string.IsNullOrWhiteSpace(CLERK) ? "NULL," : "'" + Utils.ReplaceChars(CLERK) + "',";
            mSQL += string.IsNullOrWhiteSpace(Authoriser) ? "NULL," : "'" + Utils.ReplaceChars(Authoriser) + "',";
            mSQL += string.IsNullOrWhiteSpace(Day) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(Day)) + "',";
            mSQL += string.IsNullOrWhiteSpace(currTIME) ? "NULL," : "'" + Utils.ReplaceChars(currTIME) + "',";
            mSQL += string.IsNullOrWhiteSpace(Recon) ? "NULL," : "'" + Utils.ReplaceChars(Recon) + "',";
            mSQL += string.IsNullOrWhiteSpace(TransType) ? "NULL," : "'" + Utils.ReplaceChars(TransType) + "',";
            mSQL += string.IsNullOrWhiteSpace(SMSCharged) ? "NULL," : "'" + Utils.ReplaceChars(SMSCharged) + "',";
            // The last value closes the list with ')' instead of a trailing comma, which keeps the
            // statement well formed.
            mSQL += string.IsNullOrWhiteSpace(BranchReportCode) ? "NULL)" : "'" + Utils.ReplaceChars(BranchReportCode) + "')";


            return mDAL.ExecuteQuery(mSQL);
        }


        /// <summary>
        /// Overwrites every column of the row whose Trx equals RefTrx with this instance's
        /// properties, Trx included. RefTrx locates the row while Trx supplies its new key, so the
        /// two may differ. Because blanks become NULL, a partly filled instance clears every column
        /// it leaves empty.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string periodCode, string RefTrx)
        {
            // Uses the same table naming as SaveAsNew: DBName, a dot, "Transactions", then
            // periodCode.
            string mSQL = " UPDATE " + Utils.ReplaceChars(DBName) + ".Transactions" + Utils.ReplaceChars(periodCode) + " SET ";

            mSQL += "Trx=" + (string.IsNullOrWhiteSpace(Trx) ? "NULL," : "'" + Utils.ReplaceChars(Trx) + "',");
            mSQL += "SysCode=" + (string.IsNullOrWhiteSpace(SysCode) ? "NULL," : "'" + Utils.ReplaceChars(SysCode) + "',");
            mSQL += "Class_code=" + (string.IsNullOrWhiteSpace(Class_code) ? "NULL," : "'" + Utils.ReplaceChars(Class_code) + "',");
            mSQL += "UserCode=" + (string.IsNullOrWhiteSpace(UserCode) ? "NULL," : "'" + Utils.ReplaceChars(UserCode) + "',");
            mSQL += "Activity=" + (string.IsNullOrWhiteSpace(Activity) ? "NULL," : "'" + Utils.ReplaceChars(Activity) + "',");
            mSQL += "Period=" + (string.IsNullOrWhiteSpace(Period) ? "NULL," : "'" + Utils.ReplaceChars(Period) + "',");
            mSQL += "Emp_code=" + (string.IsNullOrWhiteSpace(Emp_code) ? "NULL," : "'" + Utils.ReplaceChars(Emp_code) + "',");
            mSQL += "Payroll_No=" + (string.IsNullOrWhiteSpace(Payroll_No) ? "NULL," : "'" + Utils.ReplaceChars(Payroll_No) + "',");
            mSQL += "Document_no=" + (string.IsNullOrWhiteSpace(Document_no) ? "NULL," : "'" + Utils.ReplaceChars(Document_no) + "',");
            mSQL += "Cheque_no=" + (string.IsNullOrWhiteSpace(Cheque_no) ? "NULL," : "'" + Utils.ReplaceChars(Cheque_no) + "',");
            mSQL += "Document_Ref_no=" + (string.IsNullOrWhiteSpace(Document_Ref_no) ? "NULL," : "'" + Utils.ReplaceChars(Document_Ref_no) + "',");
            mSQL += "ForeignDocNo=" + (string.IsNullOrWhiteSpace(ForeignDocNo) ? "NULL," : "'" + Utils.ReplaceChars(ForeignDocNo) + "',");
            mSQL += "ForeignDocDate=" + (string.IsNullOrWhiteSpace(ForeignDocDate) ? "NULL," : "'" + Utils.ReplaceChars(ForeignDocDate) + "',");
            mSQL += "Document_Date=" + (string.IsNullOrWhiteSpace(Document_Date) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(Document_Date)) + "',");
            mSQL += "Cheque_date=" + (string.IsNullOrWhiteSpace(Cheque_date) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(Cheque_date)) + "',");
            // Amounts use the invariant culture here too, so the value written matches what
            // SaveAsNew would store.
            mSQL += "Debit='" + Debit.ToString(CultureInfo.InvariantCulture) + "',";
            mSQL += "Credit='" + Credit.ToString(CultureInfo.InvariantCulture) + "',";
            mSQL += "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "',");
            mSQL += "ForeignAcc=" + (string.IsNullOrWhiteSpace(ForeignAcc) ? "NULL," : "'" + Utils.ReplaceChars(ForeignAcc) + "',");
            mSQL += "BranchCD=" + (string.IsNullOrWhiteSpace(BranchCD) ? "NULL," : "'" + Utils.ReplaceChars(BranchCD) + "',");
            mSQL += "Posted=" + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
            mSQL += "CLERK=" + (string.IsNullOrWhiteSpace(CLERK) ? "NULL," : "'" + Utils.ReplaceChars(CLERK) + "',");
            mSQL += "Authoriser=" + (string.IsNullOrWhiteSpace(Authoriser) ? "NULL," : "'" + Utils.ReplaceChars(Authoriser) + "',");
            mSQL += "Day=" + (string.IsNullOrWhiteSpace(Day) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(Day)) + "',");
            mSQL += "currTIME=" + (string.IsNullOrWhiteSpace(currTIME) ? "NULL," : "'" + Utils.ReplaceChars(currTIME) + "',");
            mSQL += "Recon=" + (string.IsNullOrWhiteSpace(Recon) ? "NULL," : "'" + Utils.ReplaceChars(Recon) + "',");
            mSQL += "TransType=" + (string.IsNullOrWhiteSpace(TransType) ? "NULL," : "'" + Utils.ReplaceChars(TransType) + "',");
            mSQL += "SMSCharged=" + (string.IsNullOrWhiteSpace(SMSCharged) ? "NULL," : "'" + Utils.ReplaceChars(SMSCharged) + "',");
            // The last assignment has no trailing comma because the WHERE clause follows directly.
            mSQL += "BranchReportCode=" + (string.IsNullOrWhiteSpace(BranchReportCode) ? "NULL" : "'" + Utils.ReplaceChars(BranchReportCode) + "'");

            // Every row whose Trx equals RefTrx is updated. When none matches, nothing is changed
            // and no row is added.
            mSQL += " WHERE Trx ='" + Utils.ReplaceChars(RefTrx) + "'";

            return mDAL.ExecuteQuery(mSQL);
        }

    }
}
