/*
 * Builds a member's BOSA statement by unioning the per-period tables MEM_STATEMENT01,
 * MEM_STATEMENT02 and so on up to the given end period. One union branch carries share movements
 * and another carries loan and interest movements. Share rows take their labels from
 * Main.SavingSchemes, and loan rows from Main.LoanTypes, matched on the first character of the
 * loan reference. Both public methods require a member with a non-blank PayrollNo, send a single
 * SQL string through DAL.GetRecordsAsDataTable, and copy each result row into a new
 * BOSAStatementGen whose private setters only these methods fill. GetBOSAStatementWithRunningBals
 * also filters by scheme or loan and computes running balances in SQL with MySQL session
 * variables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class BOSAStatementGen
    {
        /// <summary>
        /// 1-based position of the row in the returned list, following the query's sort order.
        /// </summary>
        public int RowNo { get; private set; }

        public int trx_id { get; private set; }
        public string Doc_Date_In_SKY { get; private set; }
       
        public string DocDate { get; private set; }

        public string DocDateInMySQL { get; private set; }

        public string TransDate { get; private set; }
       
        public string DocNo { get; private set; }
       
        public string Period { get; private set; }
       
        public string RefCode { get; private set; }
       
        public string RefName { get; private set; }

        public string BalType { get; private set; }
        public string EntryTime { get; private set; }
        public string StatRef { get; private set; }

        public string Description { get; private set; }
        public string ActivityRef { get; private set; }

        public decimal Debit { get; private set; }

        public decimal Credit { get; private set; }

        /// <summary>
        /// In GetBOSAStatementWithRunningBals, Balance holds the running balance within the row's
        /// StatRef group, and TransValue holds the signed movement of that row alone.
        /// GetBOSAStatement leaves both at zero.
        /// </summary>
        public decimal Balance { get; private set; }

        public decimal IntDebit { get; private set; }
        public decimal IntCredit { get; private set; }
        public decimal IntBalance { get; private set; }
        /// <summary>
        /// Number of the MEM_STATEMENT table the row came from, e.g. 3 for MEM_STATEMENT03.
        /// </summary>
        public int RptPeriodCode { get; private set; }
        public decimal TransValue { get; private set; }
        public decimal InterestTransValue { get; private set; }
        public string transaction_date_time { get; private set; }

        public BOSAStatementGen() { }

        /// <summary>
        /// Returns share and loan movements without balances: savings (StatPriority 1) come before
        /// loans (2), then rows sort by RefCode and Document_Date. A null member and a blank
        /// PayrollNo raise the same generic Exception.
        /// </summary>
        public List<BOSAStatementGen> GetBOSAStatement(string DBName, string StatementFormat, string EndPeriod, string SearchBy, string SearchValue, string EmpCode, DAL mDAL, SaccoMember saccoMember)
        {
            if (saccoMember == null)
            {
                throw new Exception("Member Not Found");
            }
            if (string.IsNullOrWhiteSpace(saccoMember.PayrollNo))
            {
                throw new Exception("Member Not Found");
            }
            string sqlComm = "";
            string sqlComm2 = "";
            string sqlComm3 = "";
            string strFilter = "";
            int totPeriods = 0;

            // EndPeriod must be an integer string, because Convert.ToInt32 throws FormatException
            // otherwise. Periods always start at 1.
            totPeriods = Convert.ToInt32(EndPeriod);
            for (int x = 1; x <= totPeriods; x++)
            {
                // Table suffixes are two digits: x = 3 gives MEM_STATEMENT03 and x = 12 gives
                // MEM_STATEMENT12.
                strFilter = Convert.ToString(x);
                if (strFilter.Length < 2)
                {
                    strFilter = "0" + strFilter;
                }
                           
                // Share rows are kept only when the share debit or credit is non-zero. Their
                // interest columns are fixed at 0 so both branches line up column for column in
                // the final UNION ALL.
                sqlComm = sqlComm + " SELECT 1 AS StatPriority,Document_Date,Trans_Date,Document_Number,Period,Scheme,Share_Dr AS Debit,Share_Cr AS Credit,0 AS IntDebit,0 AS IntCredit,Reference_Name FROM " + DBName + ".MEM_STATEMENT" + strFilter + " WHERE Employer_Code='" + Utils.ReplaceChars(saccoMember.EmployerCode) + "' AND Payroll_No='" + Utils.ReplaceChars(saccoMember.PayrollNo) + "' " +
                   " AND (Share_Dr<>0 OR Share_Cr<>0) ";
                // UNION ALL goes only between branches, so with totPeriods = 2 the text is SELECT
                // … 01 … UNION ALL SELECT … 02, with nothing trailing.
                if (x < totPeriods)
                {
                    sqlComm = sqlComm + " UNION ALL";
                }
                sqlComm2 = sqlComm2 +
                        " SELECT 2 AS StatPriority,Document_Date,Trans_Date,Document_Number,Period,Reference_Code,Loan_Dr AS Debit,Loan_Cr AS Credit,Interest_Dr AS IntDebit,Interest_Cr AS IntCredit,Reference_Name" +
                        " FROM " + DBName + ".MEM_STATEMENT" + strFilter + " WHERE Employer_Code='" + Utils.ReplaceChars(saccoMember.EmployerCode) + "'" +
                        " AND Payroll_No='" + Utils.ReplaceChars(saccoMember.PayrollNo) + "' AND (Loan_Dr<>0 OR Loan_Cr<>0 OR Interest_Dr<>0 OR Interest_Cr<>0) ";
                if (x < totPeriods)
                {
                    sqlComm2 = sqlComm2 + " UNION ALL";
                }
            }
            // StatRef is 'S' plus the scheme code, so each savings scheme forms its own group. The
            // LEFT JOIN keeps rows whose Scheme has no match, with null RefCode and RefName.
            sqlComm = "SELECT StatPriority, CONCAT('S',S.SchemeCode) AS StatRef,Document_Date,Trans_Date,Document_Number,Period,S.SchemeCode AS RefCode,S.SchemeName AS RefName,Debit,Credit,IntDebit,IntCredit,Reference_Name FROM (" + sqlComm + ") T LEFT JOIN Main.SavingSchemes S ON T.Scheme=S.SchemeCode";
            // With groupbyloantype, all loans of one type roll into one group because RefCode and
            // StatRef use LoanTypeCode. Otherwise each loan reference stays separate: RefCode is
            // the full Reference_Code and only the type name comes from the join. In both cases
            // the type is found by comparing the first character of Reference_Code with
            // LoanSerialIdentifier; for example, a reference starting with 'A' maps to the type
            // whose identifier is 'A'.
            if (StatementFormat == "groupbyloantype")
            {
                sqlComm2 = "SELECT StatPriority,CONCAT('L',L.LoanTypeCode) AS StatRef,Document_Date,Trans_Date,Document_Number,Period,L.LoanTypeCode AS RefCode,L.LoanTypeName AS RefName,Debit,Credit,IntDebit,IntCredit,Reference_Name FROM (" + sqlComm2 + ") K LEFT JOIN Main.LoanTypes L ON LEFT(Reference_Code,1)= L.LoanSerialIdentifier ";
            }
            else
            {
                sqlComm2 = "SELECT StatPriority,CONCAT('L',Reference_Code) AS StatRef,Document_Date,Trans_Date,Document_Number,Period,Reference_Code AS RefCode,L.LoanTypeName AS RefName,Debit,Credit,IntDebit,IntCredit,Reference_Name FROM (" + sqlComm2 + ") K LEFT JOIN Main.LoanTypes L ON LEFT(Reference_Code,1)= L.LoanSerialIdentifier ";
            }
           
            // Dates are also formatted here as dd/mm/yyyy text, while the raw Document_Date drives
            // the sort.
            sqlComm3 = "SELECT StatPriority,StatRef,CAST(DATE_FORMAT(Document_Date,'%d/%m/%Y') AS CHAR) AS DocDate,CAST(DATE_FORMAT(Trans_Date,'%d/%m/%Y') AS CHAR) AS TransDate,Document_Date,Trans_Date,Document_Number,Period,RefCode,RefName,Debit,Credit,IntDebit,IntCredit,Reference_Name FROM " +
                " ( " + sqlComm + " UNION ALL " + sqlComm2 + ") F ORDER BY StatPriority ASC,RefCode ASC,Document_Date ASC";
            List<BOSAStatementGen> gLnTypes2 = new List<BOSAStatementGen>();
           
            using (DataTable dt = mDAL.GetRecordsAsDataTable(sqlComm3))
            {
                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    i = i + 1;

                    BOSAStatementGen statgenitem = new BOSAStatementGen();
                    statgenitem.RowNo = i;
                    statgenitem.DocDate = Convert.ToString(dr["Document_Date"] == DBNull.Value ? "" : dr["DocDate"]);
                    statgenitem.TransDate = Convert.ToString(dr["Trans_Date"] == DBNull.Value ? "" : dr["Trans_Date"]);
                    statgenitem.DocNo = Convert.ToString(dr["Document_Number"] == DBNull.Value ? "" : dr["Document_Number"]);
                    statgenitem.Period = Convert.ToString(dr["Period"] == DBNull.Value ? "" : dr["Period"]);
                    statgenitem.RefCode = Convert.ToString(dr["RefCode"] == DBNull.Value ? "" : dr["RefCode"]);
                    statgenitem.RefName = Convert.ToString(dr["RefName"] == DBNull.Value ? "" : dr["RefName"]);
                    statgenitem.Description = Convert.ToString(dr["Reference_Name"] == DBNull.Value ? "" : dr["Reference_Name"]);
                    // A NULL amount becomes the string "0", which Convert.ToDecimal parses to 0.
                    statgenitem.Debit = Convert.ToDecimal(dr["Debit"] == DBNull.Value ? "0" : dr["Debit"]);
                    statgenitem.Credit = Convert.ToDecimal(dr["Credit"] == DBNull.Value ? "0" : dr["Credit"]);
                    statgenitem.IntDebit = Convert.ToDecimal(dr["IntDebit"] == DBNull.Value ? "0" : dr["IntDebit"]);
                    statgenitem.IntCredit = Convert.ToDecimal(dr["IntCredit"] == DBNull.Value ? "0" : dr["IntCredit"]);
                    statgenitem.StatRef = Convert.ToString(dr["StatRef"] == DBNull.Value ? "" : dr["StatRef"]);
                    gLnTypes2.Add(statgenitem);
                }
            }
            return gLnTypes2;
        }

        /// <summary>
        /// Runs the same union as GetBOSAStatement, but each row also carries its signed movement
        /// and a running balance that restarts for every StatRef. schemeCode limits share rows to
        /// one scheme, LnSerialId limits loans to references starting with that character,
        /// LnSerialNo limits loans to one exact reference, and LnTypeCode limits loans to one type
        /// after the join. isLoansOnly wins over isSchemeOnly when both are true. The rows cover
        /// periods 1 through EndPeriod.
        /// </summary>
        public List<BOSAStatementGen> GetBOSAStatementWithRunningBals(DAL mDAL, SaccoMember saccoMember, string DBName, string StatementFormat, string StartPeriod, string EndPeriod, bool isLoansOnly = false, bool isSchemeOnly = false,string schemeCode="",string LnSerialId = "", string LnTypeCode = "", string LnSerialNo="")
        {
            if (saccoMember == null)
            {
                throw new Exception("Member Not Found");
            }
            if (string.IsNullOrWhiteSpace(saccoMember.PayrollNo))
            {
                throw new Exception("Member Not Found");
            }
            string sqlComm = "";
            string sqlComm2 = "";
            string sqlComm3 = "";
            string strFilter = "";
            int totPeriods = 0;

            totPeriods = Convert.ToInt32(EndPeriod);

            for (int x = 1; x <= totPeriods; x++)
            {
                strFilter = Convert.ToString(x);
                if (strFilter.Length < 2)
                {
                    strFilter = "0" + strFilter;
                }
                // This variant adds SysCode as TrxID, a day, short-month-name and year date
                // (SKWDFMT), Document_Date joined with EntryTime, BalType 'S', and the loop index
                // as RptPeriodCode.
                sqlComm = sqlComm + " SELECT ActivityRef,SysCode AS TrxID,CAST(DATE_FORMAT(Document_Date,'%d %b %Y') AS CHAR) AS SKWDFMT,CAST(CONCAT(Document_Date,' ',EntryTime) AS CHAR) AS transaction_date_time,'S' AS BalType,CAST(EntryTime AS CHAR) AS EntryTime," + x.ToString() + " AS RptPeriodCode, 1 AS StatPriority,Document_Date,Trans_Date,Document_Number,Period,Scheme,Share_Dr AS Debit,Share_Cr AS Credit,0 AS IntDebit,0 AS IntCredit,Reference_Name FROM " + DBName + ".MEM_STATEMENT" + strFilter + " WHERE Employer_Code='" + Utils.ReplaceChars(saccoMember.EmployerCode) + "' AND Payroll_No='" + Utils.ReplaceChars(saccoMember.PayrollNo) + "' " +
                    " AND (Share_Dr<>0 OR Share_Cr<>0) ";
                // The scheme filter is appended inside each period's branch, before that branch's
                // UNION ALL, so it applies to every table.
                if (!Utils.StringIsNullOrWhiteSpace(schemeCode))
                {
                    sqlComm = sqlComm + " AND Scheme='" + Utils.ReplaceChars(schemeCode) + "' ";
                }
                if (x < totPeriods)
                {
                    sqlComm = sqlComm + " UNION ALL";
                }
                sqlComm2 = sqlComm2 + " SELECT ActivityRef,SysCode AS TrxID,CAST(DATE_FORMAT(Document_Date,'%d %b %Y') AS CHAR) AS SKWDFMT,CAST(CONCAT(Document_Date,' ',EntryTime) AS CHAR) AS transaction_date_time,'L' AS BalType,CAST(EntryTime AS CHAR) AS EntryTime," + x.ToString() + " AS RptPeriodCode,2 AS StatPriority,Document_Date,Trans_Date,Document_Number,Period,Reference_Code,Loan_Dr AS Debit,Loan_Cr AS Credit,Interest_Dr AS IntDebit,Interest_Cr AS IntCredit,Reference_Name" +
                        " FROM " + DBName + ".MEM_STATEMENT" + strFilter + " WHERE Employer_Code='" + Utils.ReplaceChars(saccoMember.EmployerCode) + "'" +
                        " AND Payroll_No='" + Utils.ReplaceChars(saccoMember.PayrollNo) + "' AND (Loan_Dr<>0 OR Loan_Cr<>0 OR Interest_Dr<>0 OR Interest_Cr<>0) ";

                // LEFT(Reference_Code,1) uses the same first-character rule as the LoanTypes join
                // below.
                if (!Utils.StringIsNullOrWhiteSpace(LnSerialId))
                {
                    sqlComm2 = sqlComm2 + " AND LEFT(Reference_Code,1)='" + Utils.ReplaceChars(LnSerialId) + "'";
                }
                if (!Utils.StringIsNullOrWhiteSpace(LnSerialNo))
                {
                    sqlComm2 = sqlComm2 + " AND Reference_Code='" + Utils.ReplaceChars(LnSerialNo) + "'";
                }
                if (x < totPeriods)
                {
                    sqlComm2 = sqlComm2 + " UNION ALL";
                }
                
            }
            // Savings movements are signed Credit − Debit, so deposits raise the balance: a credit
            // of 100 gives +100 and a debit of 30 gives −30. Savings carry no interest, so
            // IntBalance is 0.
            sqlComm = "SELECT ActivityRef,TrxID,SKWDFMT,transaction_date_time,BalType,EntryTime,RptPeriodCode,StatPriority, CONCAT('S',S.SchemeCode) AS StatRef,Document_Date,Trans_Date,Document_Number,Period,S.SchemeCode AS RefCode,S.SchemeName AS RefName,Debit,Credit,(Credit-Debit) AS Balance,IntDebit,IntCredit,0 AS IntBalance,Reference_Name FROM (" + sqlComm + ") T LEFT JOIN Main.SavingSchemes S ON T.Scheme=S.SchemeCode";
            if (StatementFormat == "groupbyloantype")
            {
                // Loans are signed the other way, Debit − Credit, so disbursements raise the
                // amount owed and repayments lower it; interest follows the same sign. The
                // LnTypeCode WHERE applies after the join, so it also works when grouping by
                // individual loan reference.
                sqlComm2 = "SELECT ActivityRef,TrxID,SKWDFMT,transaction_date_time,BalType,EntryTime,RptPeriodCode,StatPriority,CONCAT('L',L.LoanTypeCode) AS StatRef,Document_Date,Trans_Date,Document_Number,Period,L.LoanTypeCode AS RefCode,L.LoanTypeName AS RefName,Debit,Credit,(Debit-Credit) AS Balance,IntDebit,IntCredit,(IntDebit-IntCredit) AS IntBalance,Reference_Name FROM (" + sqlComm2 + ") K LEFT JOIN Main.LoanTypes L ON LEFT(Reference_Code,1)= L.LoanSerialIdentifier  "+ (Utils.StringIsNullOrWhiteSpace(LnTypeCode)?"":" WHERE L.LoanTypeCode='"+Utils.ReplaceChars(LnTypeCode)+"'");
            }
            else
            {
                sqlComm2 = "SELECT ActivityRef,TrxID,SKWDFMT,transaction_date_time,BalType,EntryTime,RptPeriodCode,StatPriority,CONCAT('L',Reference_Code) AS StatRef,Document_Date,Trans_Date,Document_Number,Period,Reference_Code AS RefCode,L.LoanTypeName AS RefName,Debit,Credit,(Debit-Credit) AS Balance,IntDebit,IntCredit,(IntDebit-IntCredit) AS IntBalance,Reference_Name FROM (" + sqlComm2 + ") K LEFT JOIN Main.LoanTypes L ON LEFT(Reference_Code,1)= L.LoanSerialIdentifier  "+ (Utils.StringIsNullOrWhiteSpace(LnTypeCode)?"":" WHERE L.LoanTypeCode='"+Utils.ReplaceChars(LnTypeCode)+"'");
            }

            // Chooses which branches go into the final query. isLoansOnly is checked first.
            if (isLoansOnly)
            {
                sqlComm3 = sqlComm2;
            }else if (isSchemeOnly)
            {
                sqlComm3 = sqlComm;
            }else
            {
                sqlComm3 = sqlComm + " UNION ALL " + sqlComm2;
            }
            // Running balances use MySQL user variables. For each row, RunBal adds Balance to @bal
            // when StatRef equals the previous row's StatRef (@statRef) and otherwise starts from
            // 0; only then is @statRef set to this row's StatRef. For example, a group S01 with
            // movements +100, +50 and −30 gets RunBal 100, 150 and 120, and the next group's first
            // row restarts from 0. This relies on rows being evaluated in ORDER BY sequence and on
            // @statRef being assigned after RunBal and IntRunBal in the select list.
            sqlComm3 = "SELECT ActivityRef,TrxID,SKWDFMT,transaction_date_time,BalType,EntryTime,RptPeriodCode,StatPriority,StatRef,CAST(DATE_FORMAT(Document_Date,'%d/%m/%Y') AS CHAR) AS DocDate,CAST(DATE_FORMAT(Trans_Date,'%d/%m/%Y') AS CHAR) AS TransDate,CAST(Document_Date AS CHAR) AS Document_Date_InMySQL,Trans_Date,Document_Number,Period,RefCode,RefName,Debit,Credit,IntDebit,IntCredit,Reference_Name,(@bal:=IF(@statRef=StatRef,@bal,0) + Balance) AS RunBal," +
                "(@intbal:=IF(@statRef=StatRef,@intbal,0) + IntBalance) AS IntRunBal,@statRef:=StatRef,Balance AS TransValue,IntBalance as IntTransValue FROM " +
                " ( " + sqlComm3 + ") F CROSS JOIN (select @statRef := 'INIT_STATE_REF', @bal := 0,@intbal:=0) AS InitVars ORDER BY StatPriority ASC,RefCode ASC,Document_Date ASC,EntryTime ASC";
            List<BOSAStatementGen> gLnTypes2 = new List<BOSAStatementGen>();

            using (DataTable dt = mDAL.GetRecordsAsDataTable(sqlComm3))
            {
                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {

                    BOSAStatementGen statgenitem = new BOSAStatementGen();
                    i = i + 1;
                    statgenitem.RowNo = i;
                    // TrxID comes from SysCode, and a NULL becomes 0 through the string "0".
                    statgenitem.trx_id = Convert.ToInt32(dr["TrxID"] == DBNull.Value ? "0" : dr["TrxID"]);
                    statgenitem.Doc_Date_In_SKY = Convert.ToString(dr["SKWDFMT"] == DBNull.Value ? "" : dr["SKWDFMT"]);
                    statgenitem.ActivityRef = Convert.ToString(dr["ActivityRef"] == DBNull.Value ? "" : dr["ActivityRef"]);

                    statgenitem.DocDate = Convert.ToString(dr["DocDate"] == DBNull.Value ? "" : dr["DocDate"]);
                    statgenitem.DocDateInMySQL = Convert.ToString(dr["Document_Date_InMySQL"] == DBNull.Value ? "" : dr["Document_Date_InMySQL"]);
                    statgenitem.TransDate = Convert.ToString(dr["Trans_Date"] == DBNull.Value ? "" : dr["Trans_Date"]);
                    statgenitem.DocNo = Convert.ToString(dr["Document_Number"] == DBNull.Value ? "" : dr["Document_Number"]);
                    statgenitem.Period = Convert.ToString(dr["Period"] == DBNull.Value ? "" : dr["Period"]);
                    statgenitem.RefCode = Convert.ToString(dr["RefCode"] == DBNull.Value ? "" : dr["RefCode"]);
                    statgenitem.RefName = Convert.ToString(dr["RefName"] == DBNull.Value ? "" : dr["RefName"]);
                    statgenitem.Description = Convert.ToString(dr["Reference_Name"] == DBNull.Value ? "" : dr["Reference_Name"]);
                    statgenitem.Debit = Convert.ToDecimal(dr["Debit"] == DBNull.Value ? "0" : dr["Debit"]);
                    statgenitem.Credit = Convert.ToDecimal(dr["Credit"] == DBNull.Value ? "0" : dr["Credit"]);
                    statgenitem.IntDebit = Convert.ToDecimal(dr["IntDebit"] == DBNull.Value ? "0" : dr["IntDebit"]);
                    statgenitem.IntCredit = Convert.ToDecimal(dr["IntCredit"] == DBNull.Value ? "0" : dr["IntCredit"]);
                    statgenitem.StatRef = Convert.ToString(dr["StatRef"] == DBNull.Value ? "" : dr["StatRef"]);
                    // Balance and IntBalance receive the running totals RunBal and IntRunBal,
                    // while TransValue and InterestTransValue receive the row's own signed
                    // movement.
                    statgenitem.IntBalance = Convert.ToDecimal(dr["IntRunBal"] == DBNull.Value ? "0" : dr["IntRunBal"]);
                    statgenitem.Balance = Convert.ToDecimal(dr["RunBal"] == DBNull.Value ? "0" : dr["RunBal"]);
                    statgenitem.BalType = Convert.ToString(dr["BalType"] == DBNull.Value ? "" : dr["BalType"]);
                    statgenitem.EntryTime = Convert.ToString(dr["EntryTime"] == DBNull.Value ? "" : dr["EntryTime"]);

                    statgenitem.RptPeriodCode = Convert.ToInt32(dr["RptPeriodCode"] == DBNull.Value ? "0" : dr["RptPeriodCode"]);

                    statgenitem.TransValue = Convert.ToDecimal(dr["TransValue"] == DBNull.Value ? "0" : dr["TransValue"]);
                    statgenitem.InterestTransValue = Convert.ToDecimal(dr["IntTransValue"] == DBNull.Value ? "0" : dr["IntTransValue"]);
                    statgenitem.transaction_date_time = Convert.ToString(dr["transaction_date_time"] == DBNull.Value ? "" : dr["transaction_date_time"]);
                    gLnTypes2.Add(statgenitem);
                }
            }
            return gLnTypes2;
        }
    }
}
