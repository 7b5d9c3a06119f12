/*
 * Builds an account statement from period-numbered transaction tables and returns it as
 * BankStatementItem rows with a running balance, alongside small containers that pair a list of
 * items with the account or member it belongs to. GetBankStatement first resolves the account,
 * then composes one UNION ALL query over every period from StartPeriod to EndPeriod. It wraps that
 * query with joins to branch, account and member master data, and wraps it again so MySQL
 * accumulates the balance row by row. Each result row is copied into an item whose debit and
 * credit account columns are chosen by which side of the entry is non-zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Pairs a statement's item list with the Account the statement was produced for.
    /// </summary>
    public class BankStatementDetails
    {
        public List<BankStatementItem> StatementItems;
        public Account StatementAccount;
    }
    /// <summary>
    /// Same pairing for member statements: the item list and the SaccoMember it covers.
    /// </summary>
    public class BOSAStatementDetails
    {
        public List<BOSAStatementGen> StatementItems;
        public SaccoMember StatementMember;
    }
    public class MemberDividendsDetails
    {
        public List<ProcessedDividends> DividendsItems;
        public SaccoMember MemberDetails;
    }
    /// <summary>
    /// Setters are private, so items are filled only by GetBankStatement inside this class, and
    /// callers get them read-only.
    /// </summary>
    public class BankStatementItem
    {
        public int RowNo { get; private set; }
        public int Trx { get; private set; }
        public string SysCode { get; private set; }
        public string Class_code { get; private set; }
        public string UserCode { get; private set; }
        public string Activity { get; private set; }
        public string Emp_code { get; private set; }
        public string Payroll_No { get; private set; }
        public string Document_no { get; private set; }
        public string Document_Date { get; private set; }
        public decimal Debit { get; private set; }
        public decimal Credit { get; private set; }
        public string Description { get; private set; }
        public string BranchCD { get; private set; }
        public string CLERK { get; private set; }
        public string TransDay { get; private set; }
        public string TransTime { get; private set; }
        /// <summary>
        /// Running balance after this row, with the sign adjusted for asset and expenditure
        /// accounts.
        /// </summary>
        public decimal RunBal { get; private set; }
        public string BranchName { get; private set; }
        public string DebitAccountCode { get; private set; }
        public string DebitAccountName { get; private set; }
        public string CreditAccountCode { get; private set; }
        public string CreditAccountName { get; private set; }
        public string MemberNo { get; private set; }
        public string MemberNames { get; private set; }
        public string transaction_date_time { get; private set; }
        /// <summary>
        /// Document date as text in day, abbreviated month name and four-digit year form, taken
        /// from the SKWDFMT column.
        /// </summary>
        public string Doc_Date_In_SKY { get; private set; }
        
        
        public List<BankStatementItem> GetBankStatement(DAL mDAL, string DBName, string StartPeriod, string EndPeriod, string AccountNo, string classCode)
        {
            string sqlFrag = "";
            string filter = System.Environment.NewLine;
            // The account is looked up by number and class code, and an unknown account stops the
            // statement with an exception before any SQL is built.
            Account Acc = new Account().GetAccount(mDAL, AccountNo, classCode);
            if(Acc == null)
            {
                throw new Exception("GetBankStatement: Invalid Account");
            }
            // StartPeriod and EndPeriod must parse as integers; each value from the first to the
            // last selects one pair of tables.
            for (int i = Convert.ToInt32(StartPeriod); i <= Convert.ToInt32(EndPeriod); i++)
            {
                sqlFrag = i.ToString();
                // Periods are padded to two digits to form the table suffix: period 3 reads
                // Transactions03 and OtherTransactions03, while period 12 stays 12.
                if (sqlFrag.Length < 2) { sqlFrag = "0" + sqlFrag; }
                filter = filter + "SELECT  0 AS RowOrder,Trx,CAST(DATE_FORMAT(Document_Date,'%d %b %Y') AS CHAR) AS SKWDFMT,SysCode,Class_code,UserCode,Activity,Period,Emp_code,Payroll_No,Document_no,Cheque_no,Document_Ref_no,ForeignDocNo,ForeignDocDate,Document_Date,CONCAT(CAST(Document_Date AS CHAR),' ',CAST(currTIME AS CHAR)) AS transaction_date_time,Cheque_date,Debit,Credit,Description,ForeignAcc,BranchCD,Posted,CLERK,Authoriser,Day AS TransDay,currTIME AS TransTime FROM " + DBName + ".Transactions" + sqlFrag + " K WHERE SysCode='" + Utils.ReplaceChars(Acc.AccountSysCode) + "' " + System.Environment.NewLine;
                // Rows from OtherTransactions get RowOrder 1 when their AccountName is the
                // brought-forward balance text, marking the opening balance; ordinary transactions
                // get 0.
                filter = filter + "UNION ALL SELECT IF(O.AccountName='BALANCE BROUGHT FORWARD (b/f)',1,0) AS RowOrder,Trx,CAST(DATE_FORMAT(Document_Date,'%d %b %Y') AS CHAR) AS SKWDFMT,SysCode,Class_code,UserCode,Activity,Period,Emp_code,Payroll_No,Document_no,Cheque_no,Document_Ref_no,ForeignDocNo,ForeignDocDate,Document_Date,CONCAT(CAST(Document_Date AS CHAR),' ',CAST(currTIME AS CHAR)) AS transaction_date_time,Cheque_date,Debit,Credit,Description,ForeignAcc,BranchCD,Posted,CLERK,Authoriser,Day AS TransDay,currTIME AS TransTime FROM " + DBName + ".OtherTransactions" + sqlFrag + " O WHERE SysCode='" + Utils.ReplaceChars(Acc.AccountSysCode) + "' " + System.Environment.NewLine;
                // For every period after the first, brought-forward rows are dropped from the
                // OtherTransactions select, so the opening balance is counted once, from
                // StartPeriod only. With periods 3 to 4, OtherTransactions03 keeps its b/f row and
                // OtherTransactions04 loses it.
                filter = filter + ((i > Convert.ToInt32(StartPeriod)) ? " AND O.AccountName<>'BALANCE BROUGHT FORWARD (b/f)'" : "") + System.Environment.NewLine;
                // UNION ALL links each period to the next and none follows the last, so periods 3
                // to 4 give four selects joined by three UNION ALLs.
                filter = filter + ((i < Convert.ToInt32(EndPeriod)) ? " UNION ALL " : "") + System.Environment.NewLine;
            }
            filter = filter + System.Environment.NewLine;
            // The union becomes derived table Q, and LEFT JOINs keep every transaction even when
            // no branch, account or member matches, leaving those columns NULL. This account is
            // matched by SysCode, the contra account by class code plus user code, and the member
            // by employer code plus payroll number. Document_Date is reformatted to day/month/year
            // text while TrxDateInMySQL keeps the raw date. Rows are ordered by date, time and
            // Trx, the order the running balance follows.
            filter = "SELECT CONCAT(E.Surname,' ',E.OtherNames) AS MemberNames,E.MemberNo,B.BranchName,C.UserCode AS ThisAccountUserCode,C.AccountName AS ThisAccountName,D.UserCode AS ContraAccountUserCode,D.AccountName AS ContraAccountName,Q.Trx,Q.SKWDFMT,Q.SysCode,Q.Class_code,Q.UserCode,Q.Activity,Q.Period,Q.Emp_code,Q.Payroll_No,Q.Document_no,Q.Cheque_no,Q.Document_Ref_no,Q.ForeignDocNo,Q.ForeignDocDate,Document_Date AS TrxDateInMySQL,CAST(DATE_FORMAT(Q.Document_Date,'%d/%m/%Y') AS CHAR) AS Document_Date,Q.transaction_date_time,Q.Cheque_date,Q.Debit,Q.Credit,Q.Description,Q.ForeignAcc,Q.BranchCD,Q.Posted,Q.CLERK,Q.Authoriser,TransDay AS TransDayInMySQL,CAST(DATE_FORMAT(Q.TransDay,'%d/%m/%Y') AS CHAR) AS TransDay,Q.TransTime FROM (" + filter + ") Q LEFT JOIN Main.Branches B ON Q.BranchCD=B.BranchCode LEFT JOIN Main.AccountsList C ON Q.SysCode=C.sysCode LEFT JOIN Main.AccountsList D ON Q.Class_code=D.ClassCode AND Q.UserCode=D.UserCode LEFT JOIN Main.MembersMasterFile E ON Q.Emp_code=E.EmployerCode AND Q.Payroll_No=E.PayrollNo  ORDER BY Q.Document_Date ASC,Q.TransTime ASC,Q.Trx ASC";
            mDAL.ExecuteQuery(filter, "GetBankStatement");

            // The user variable @bal is reset to 0 in the inner select and each row adds Credit
            // minus Debit, so a credit of 100 followed by a debit of 30 gives balances 100 and 70.
            filter = "SELECT *,(@bal:=@bal+Credit-Debit) as TheBalance from (SELECT *,@bal:=0  FROM (" + filter + ") as Tab1) as Tab2";
            List<BankStatementItem> mList = new List<BankStatementItem>();
            using (DataTable dt = mDAL.GetRecordsAsDataTable(filter, "GetBankStatement"))
            {
                int jj = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    BankStatementItem DM = new BankStatementItem();

                    // RowNo counts from 1 in the order the rows come back.
                    jj += 1;
                    DM.RowNo = jj;

                    DM.Trx = Convert.ToInt32(dr["Trx"] == DBNull.Value ? "0" : dr["Trx"]);
                    DM.Doc_Date_In_SKY = Convert.ToString(dr["SKWDFMT"] == DBNull.Value ? "" : dr["SKWDFMT"]);
                    DM.SysCode = Convert.ToString(dr["SysCode"] == DBNull.Value ? "" : dr["SysCode"]);
                    DM.Class_code = Convert.ToString(dr["Class_code"] == DBNull.Value ? "" : dr["Class_code"]);
                    DM.UserCode = Convert.ToString(dr["UserCode"] == DBNull.Value ? "" : dr["UserCode"]);
                    DM.Activity = Convert.ToString(dr["Activity"] == DBNull.Value ? "" : dr["Activity"]);
                    DM.Emp_code = Convert.ToString(dr["Emp_code"] == DBNull.Value ? "" : dr["Emp_code"]);
                    // The query names this column Payroll_No; DataRow lookup falls back to a
                    // case-insensitive match, so Payroll_no still finds it.
                    DM.Payroll_No = Convert.ToString(dr["Payroll_no"] == DBNull.Value ? "" : dr["Payroll_no"]);
                    DM.Document_no = Convert.ToString(dr["Document_no"] == DBNull.Value ? "" : dr["Document_no"]);
                    DM.Document_Date = Convert.ToString(dr["Document_Date"] == DBNull.Value ? "" : dr["Document_Date"]);

                    // NULL amounts become 0, so the side test below treats a missing amount as no
                    // entry on that side.
                    DM.Debit = Convert.ToDecimal(dr["Debit"] == DBNull.Value ? 0 : dr["Debit"]);
                    DM.Credit = Convert.ToDecimal(dr["Credit"] == DBNull.Value ? 0 : dr["Credit"]);
                    DM.Description = Convert.ToString(dr["Description"] == DBNull.Value ? "" : dr["Description"]);
                    DM.BranchCD = Convert.ToString(dr["BranchCD"] == DBNull.Value ? "" : dr["BranchCD"]);
                    DM.CLERK = Convert.ToString(dr["CLERK"] == DBNull.Value ? "" : dr["CLERK"]);
                    DM.TransDay = Convert.ToString(dr["TransDay"] == DBNull.Value ? "" : dr["TransDay"]);
                    DM.TransTime = Convert.ToString(dr["TransTime"] == DBNull.Value ? "" : dr["TransTime"]);
                    DM.transaction_date_time = Convert.ToString(dr["transaction_date_time"] == DBNull.Value ? "" : dr["transaction_date_time"]);
                    DM.RunBal = Convert.ToDecimal(dr["TheBalance"] == DBNull.Value ? 0 : dr["TheBalance"]);

                    if (Acc.IsAssetAccount || Acc.IsExpenditureAccount)
                    {
                        // For asset and expenditure accounts the sign is flipped so the balance
                        // reads as debits minus credits: the 70 above becomes -70.
                        DM.RunBal = (-1) * DM.RunBal;
                    }

                    DM.BranchName = Convert.ToString(dr["BranchName"] == DBNull.Value ? "" : dr["BranchName"]);
                    DM.MemberNo = Convert.ToString(dr["MemberNo"] == DBNull.Value ? "" : dr["MemberNo"]);
                    DM.MemberNames = Convert.ToString(dr["MemberNames"] == DBNull.Value ? "" : dr["MemberNames"]);

                    string _thisUserCode = Convert.ToString(dr["ThisAccountUserCode"] == DBNull.Value ? "" : dr["ThisAccountUserCode"]);
                    string _thisAccName = Convert.ToString(dr["ThisAccountName"] == DBNull.Value ? "" : dr["ThisAccountName"]);
                    string _contraAccUserCode = Convert.ToString(dr["ContraAccountUserCode"] == DBNull.Value ? "" : dr["ContraAccountUserCode"]);
                    string _contraAccName = Convert.ToString(dr["ContraAccountName"] == DBNull.Value ? "" : dr["ContraAccountName"]);

                    // All four account fields start empty and stay empty when both Debit and
                    // Credit are zero.
                    DM.CreditAccountCode = string.Empty;
                    DM.CreditAccountName = string.Empty;
                    DM.DebitAccountCode = string.Empty;
                    DM.DebitAccountName = string.Empty;

                    // A credit means this account is the credit side and the contra account the
                    // debit side, while a debit reverses the roles. Credit is tested first, so a
                    // row with both sides non-zero is treated as a credit.
                    if (DM.Credit > 0)
                    {
                        DM.CreditAccountCode = _thisUserCode;
                        DM.CreditAccountName = _thisAccName;
                        DM.DebitAccountCode = _contraAccUserCode;
                        DM.DebitAccountName = _contraAccName;
                    }
                    else if (DM.Debit > 0)
                    {
                        DM.CreditAccountCode = _contraAccUserCode;
                        DM.CreditAccountName = _contraAccName;
                        DM.DebitAccountCode = _thisUserCode;
                        DM.DebitAccountName = _thisAccName;
                    }
                    mList.Add(DM);
                }
            }
            return mList;
        }
    }
}
