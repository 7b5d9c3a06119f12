/*
 * Posts monthly loan interest as 'ICH' rows into a member statement table named by database and
 * period, inside the caller's open SQL transaction. ChargeBOSALoanInterest first settles the
 * charge date: today for the latest period, otherwise the last valid day of the period's month. It
 * then sums loan movements from the earlier monthly statement tables of the same database, or of
 * the previous database when charging the first period. After removing the period's existing ICH
 * rows, it inserts interest on each balance. A second pass charges loans that started in the
 * charged month itself, and deletions driven by flags and settings trim the result.
 * FinalizeChargeBOSLoanInterest runs last and removes charges dated on or after a deceased or
 * withdrawn member's status date.
 */
using System;
using System.Data;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        public void ChargeBOSALoanInterest(DAL mDAL, string DBName, string PeriodCode, string MemberNo = "", bool bolCallSysnLoanBals = false, bool bolIgnoreIfAlreadyChargedForToday = false)
        {
            // Every statement below is a separate ExecuteQuery call, so the deletes and inserts
            // only form one unit through the caller's transaction.
            if (mDAL.GetTransaction() == null)
            {
                throw new LantaBexException($"'{nameof(ChargeBOSALoanInterest)}' must be called in SQL Transaction");
            }

            string sql, strDBName, TodaysMySQLDate, MonthDate, strLatestDB, strLatestPeriodCode, TodayUserDate, strSelect, strDocumentDate, MonthDateUserDate, strTimeInMySQLFormat;
            int tmpYear, intInt;
            string strPP;

            ServerDateTime serverDateTime = mDAL.GetServerDateTime();
            int intYear = Convert.ToInt32(serverDateTime.Year);
            int intMonthID = Convert.ToInt32(serverDateTime.MonthID);

            MonthDate = "";
            MonthDateUserDate = "";
            TodaysMySQLDate = serverDateTime.DateInMySQLFormat;
            TodayUserDate = serverDateTime.DateInUserFormat;
            strTimeInMySQLFormat = serverDateTime.TimeInMySQLFormat;

            // The period and the database must both match the latest ones in settings for the
            // charge to be dated today. Any other pairing is treated as an earlier period and
            // dated at its month end.
            if (Utils.EqualsIgnoreCase(PeriodCode, _saccoSettings.LatestPeriodCode) && Utils.EqualsIgnoreCase(DBName, _saccoSettings.LatestDB))
            {
                strDBName = DBName;
                strPP = PeriodCode;

                // Single-digit period codes get a leading zero. strPP is parsed back to an integer
                // at the decrement below.
                if (strPP.Length < 2)
                {
                    strPP = "0" + strPP;
                }

                MonthDate = serverDateTime.DateInMySQLFormat;
                MonthDateUserDate = serverDateTime.DateInUserFormat;

                // Looks for any ICH row in this period's table whose Document_Date is the
                // database's current date. Finding one ends the call before anything is deleted or
                // inserted, so a second run on the same day changes nothing.
                if (bolIgnoreIfAlreadyChargedForToday)
                {
                    sql = "SELECT SysCode FROM " + strDBName + ".MEM_STATEMENT" + PeriodCode + " WHERE ActivityRef='ICH' AND Document_Date=CURRENT_DATE() LIMIT 1";

                    if (!Utils.StringIsNullOrWhiteSpace(mDAL.GetTableCellValue(sql,nameof(ChargeBOSALoanInterest))))
                    {
                        return; // ALREADY PROCESSED
                    }
                }
            }
            else // OPEN PERIOD
            {
                strDBName = DBName;
                strPP = PeriodCode;

                // Here tmpYear is a day counter, not a year. It starts at 31 and steps down until
                // the built day/period/year string passes validation in the configured date
                // format.
                tmpYear = 31;

                intInt = Convert.ToInt32(PeriodManager.GetCalenderYearFromPeriodAndDB(mDAL, PeriodCode, strDBName));

                // Example: for period 02 in a year whose February has 28 days, 31, 30 and 29 fail
                // and 28 passes, so the loop leaves tmpYear at 27.
                while (!Utils.IsValidUserDate(MonthDateUserDate, _saccoSettings.DateFormat) && tmpYear > -1)
                {
                    MonthDateUserDate = (tmpYear < 10 ? "0" + tmpYear : tmpYear.ToString()) + "/" + PeriodCode + "/" + intInt;
                    tmpYear--;
                }

                // tmpYear only drops below zero when every day from 31 down to 00 failed
                // validation, for example when the configured format does not match the
                // day/month/year layout built above.
                if (tmpYear < 0)
                {
                    throw new LantaBexException("Failed to generate Last Month Date");
                }

                MonthDate = Utils.ConvertUserDateToMySQL(MonthDateUserDate, _saccoSettings.DateFormat);
            }

            sql = "";
            // strPP becomes the last period before the one being charged, and its statement tables
            // supply the balances. Example: PeriodCode 05 gives 4, so tables 01 to 04 are read.
            strPP = (Convert.ToInt32(strPP) - 1).ToString();

            // Charging the first period reads all twelve tables of the previous database instead.
            // When there is no previous database, the call returns before any delete, leaving
            // existing charges as they are.
            if (Convert.ToInt32(strPP) == 0)
            {
                strPP = (12).ToString();
                strDBName = Utils.GetPrevDBName(Utils.MODULE_BOSA, strDBName);

                if (Utils.StringIsNullOrWhiteSpace(strDBName))
                {
                    strPP = PeriodCode;
                    strDBName = DBName;
                    return;
                }
            }

            // tmpYear is reused as the month counter. Each pass adds one SELECT over one monthly
            // table, joined to its loan by Reference_Code and to its member by employer code and
            // payroll number. Rows without a matching member, or whose loan starts after
            // MonthDate, drop out.
            for (tmpYear = 1; tmpYear <= Convert.ToInt32(strPP); tmpYear++)
            {
                strSelect = tmpYear < 10 ? "0" + tmpYear.ToString() : tmpYear.ToString();

                sql += " SELECT B.LoanAmount,B.InterestType,B.Interest,B.MemberNumber AS MemberNo,B.LoanSerialNumber,Employer_Code AS EmployerCode,Payroll_No AS PayrollNo,Reference_Code,(Loan_Dr-Loan_Cr) AS LoanDiff FROM " + strDBName + ".MEM_STATEMENT"
                + strSelect + " A LEFT JOIN " +
                "Main.LoansInService B ON A.Reference_Code=B.LoanSerialNumber LEFT JOIN " +
                "Main.MembersMasterFile M ON A.Employer_Code=M.EmployerCode AND A.Payroll_No=M.PayrollNo WHERE M.PayrollNo IS NOT NULL AND (TO_DAYS('" + MonthDate +
                "')>= TO_DAYS(B.StartDate)) " + (Utils.StringIsNullOrWhiteSpace(MemberNo) ? "" : " AND  B.MemberNumber='" + Utils.ReplaceChars(MemberNo) + "'") + System.Environment.NewLine;

                sql += " AND B.ChargeAllInterestOnPost<>'Y' ";

                // UNION ALL goes only between branches and never after the last one, so the
                // combined text stays a valid query.
                if (tmpYear < Convert.ToInt32(strPP))
                {
                    sql += " UNION ALL ";
                }
            }

            sql += System.Environment.NewLine;

            // Summing Loan_Dr minus Loan_Cr across all months for each loan gives its balance at
            // the end of the previous period.
            sql = "SELECT EmployerCode,PayrollNo,MemberNo,Interest,InterestType,LoanAmount,LoanSerialNumber,SUM(LoanDiff) AS LoanBalance FROM (" + sql + ") C  GROUP BY EmployerCode,PayrollNo,LoanSerialNumber";

            // Reducing-balance loans are charged on that balance and others on the original
            // amount. Example at Interest 1.5: a balance of 40,000 gives 600, while a loan of
            // 100,000 gives 1,500 whatever its balance. Balances of 1 or less get no charge.
            sql = "SELECT EmployerCode,PayrollNo,MemberNo,InterestType,LoanBalance,Interest,IF(InterestType='Reducing Balance',(LoanBalance*Interest/100),(LoanAmount*Interest/100)) AS InterestCharged,LoanAmount,LoanSerialNumber FROM (" + sql + ") D WHERE LoanBalance>1 ";

            // Every row this call inserts shares this value, so one run's charges can be found by
            // Document_Number. Separators are stripped from the time, e.g. 14:05:09 becomes
            // 140509.
            string strTransactionCode = TodaysMySQLDate + "_" + strTimeInMySQLFormat.Replace("-", "").Replace(":", "").Replace("\\", "");

            string strInsert = "";

            SaccoMember saccoMember = null;

            // With a member number, only that member's ICH rows in the target table are removed,
            // matched by employer code and payroll number. If no member record is found, nothing
            // is deleted. Without a member number, every ICH row in the table goes.
            if (!Utils.StringIsNullOrWhiteSpace(MemberNo))
            {
                saccoMember = new SaccoMember().GetRecords(mDAL, MemberNo).SingleOrDefault();

                if (saccoMember != null)
                {
                    mDAL.ExecuteQuery("DELETE FROM  " + DBName + ".MEM_STATEMENT" + PeriodCode + " WHERE ActivityRef='ICH' AND Employer_Code='" + Utils.ReplaceChars(saccoMember.EmployerCode) + "' AND Payroll_No='" + Utils.ReplaceChars(saccoMember.PayrollNo) + "'",nameof(ChargeBOSALoanInterest));
                }
            }
            else
            {
                mDAL.ExecuteQuery("DELETE FROM  " + DBName + ".MEM_STATEMENT" + PeriodCode + " WHERE ActivityRef='ICH'", nameof(ChargeBOSALoanInterest));
            }

            // The bolIsSaccoPrinonor flag suppresses the insert for periods 1 to 9 of BOSA000001,
            // while the delete above still runs.
            bool bolExecute = true;
            if (Utils.EqualsIgnoreCase(DBName, "BOSA000001") && Convert.ToInt32(PeriodCode) < 10 && Utils.bolIsSaccoPrinonor)
            {
                bolExecute = false;
            }

            if (bolExecute)
            {
                strInsert = "INSERT INTO " + DBName + ".MEM_STATEMENT" + PeriodCode + "(Employer_Code,Payroll_No,Reference_Code,Document_Number,Document_Date,ActivityRef,Reference_Name,Period,Trans_Date,Interest_Dr,EntryTime)";

                strInsert += " SELECT EmployerCode,PayrollNo,LoanSerialNumber,'" + strTransactionCode + "','" + MonthDate + "','ICH','Interest Charged " + PeriodManager.GetMonthNameFromID(mDAL, PeriodCode, DBName) + "','" + PeriodCode + "','" + TodaysMySQLDate + "',InterestCharged,'" + strTimeInMySQLFormat + "' FROM (" + sql + ") S ";

                mDAL.ExecuteQuery(strInsert, nameof(ChargeBOSALoanInterest));
                // Rounding covers all ICH rows of the table, not only the rows just inserted.
                mDAL.ExecuteQuery("UPDATE " + DBName + ".MEM_STATEMENT" + PeriodCode + " SET Interest_Dr=ROUND(Interest_Dr) WHERE ActivityRef='ICH'", nameof(ChargeBOSALoanInterest));
            }

            string strYear = "";
            string strPeriodCode = "";
            // Loans issued and started within the charged month have no movements in the earlier
            // monthly tables, so the first pass finds no balance for them. This pass charges them
            // LoanAmount times Interest/100 whatever their InterestType.
            strYear = PeriodManager.GetCalenderYearFromPeriodAndDB(mDAL, PeriodCode, DBName);
            strPeriodCode = PeriodCode;

            //---CHARGING INTEREST ON INCURRED MONTH IN THE CASE THERE IS SOME AMOUNT LEFT TO BE CHARGED

            sql = "SELECT M.EmployerCode,M.PayrollNo,M.MemberNo,InterestType,A.IssueDate,A.StartDate,A.LoanAmount,LoanBalance,Interest,(LoanAmount*(Interest/100)) AS InterestCharged,LoanSerialNumber FROM Main.LoansInService A LEFT JOIN Main.MembersMasterFile M ON A.MemberNumber=M.MemberNo WHERE " +
            " (YEAR(StartDate)=YEAR(IssueDate)) AND (MONTH(StartDate)=MONTH(IssueDate)) AND (TO_DAYS(CURRENT_DATE())>=TO_DAYS(StartDate))  AND (TO_DAYS(StartDate)>=TO_DAYS(IssueDate)) AND MONTH(StartDate)='" +
            strPeriodCode + "' AND YEAR(StartDate)='" + strYear + "' AND LoanAmount>1 " + (Utils.StringIsNullOrWhiteSpace(MemberNo) ? " " : " AND A.MemberNumber='" + Utils.ReplaceChars(saccoMember == null ? MemberNo : saccoMember.MemberNo) + "' ");

            // This pass skips loans flagged ChargeAllInterestOnPost only under the
            // bolIsSaccoMeltabex flag, whereas the first pass skips them unconditionally.
            if (Utils.bolIsSaccoMeltabex)
            {
                sql += " AND A.ChargeAllInterestOnPost<>'Y' ";
            }

            // A loan qualifies only if it already has some row in the target period table. At
            // insert time, the NOT IN filter skips loans that the first pass already charged.
            sql += " AND LoanSerialNumber IN ( SELECT Reference_Code FROM " + DBName + ".MEM_STATEMENT" + PeriodCode + " )";

            bolExecute = true;

            // Same suppression as for the first pass, so under this flag neither pass inserts for
            // periods 1 to 9 of BOSA000001.
            if (Utils.EqualsIgnoreCase(DBName, "BOSA000001") && Convert.ToInt32(PeriodCode) < 10 && Utils.bolIsSaccoPrinonor)
            {
                bolExecute = false;
            }

            if (bolExecute)
            {
                strInsert = "INSERT INTO " + DBName + ".MEM_STATEMENT" + PeriodCode + "(Employer_Code,Payroll_No,Reference_Code,Document_Number,Document_Date,ActivityRef,Reference_Name,Period,Trans_Date,Interest_Dr,EntryTime)";

                strInsert += " SELECT EmployerCode,PayrollNo,LoanSerialNumber,'" + strTransactionCode + "','" + MonthDate + "','ICH','Interest Charged " + PeriodManager.GetMonthNameFromID(mDAL, PeriodCode, DBName) + "','" + PeriodCode + "','" + TodaysMySQLDate + "',InterestCharged,'" + strTimeInMySQLFormat +
                    "' FROM (" + sql + ") S WHERE LoanSerialNumber NOT IN (SELECT Reference_Code FROM  " + DBName + ".MEM_STATEMENT" + PeriodCode + " WHERE ActivityRef='ICH') ";

                mDAL.ExecuteQuery(strInsert, nameof(ChargeBOSALoanInterest));
                mDAL.ExecuteQuery("UPDATE " + DBName + ".MEM_STATEMENT" + PeriodCode + " SET Interest_Dr=ROUND(Interest_Dr) WHERE ActivityRef='ICH'", nameof(ChargeBOSALoanInterest));
            }

            // Under the bolIsSaccoMEO flag, ICH rows are cleared from periods 01 to 04 of
            // BOSA000001 whatever period was charged.
            if (Utils.bolIsSaccoMEO && Utils.EqualsIgnoreCase(DBName, "BOSA000001"))
            {
                mDAL.ExecuteQuery("DELETE FROM BOSA000001.MEM_STATEMENT01 WHERE ActivityRef='ICH'", nameof(ChargeBOSALoanInterest));
                mDAL.ExecuteQuery("DELETE FROM BOSA000001.MEM_STATEMENT02 WHERE ActivityRef='ICH'", nameof(ChargeBOSALoanInterest));
                mDAL.ExecuteQuery("DELETE FROM BOSA000001.MEM_STATEMENT03 WHERE ActivityRef='ICH'", nameof(ChargeBOSALoanInterest));
                mDAL.ExecuteQuery("DELETE FROM BOSA000001.MEM_STATEMENT04 WHERE ActivityRef='ICH'", nameof(ChargeBOSALoanInterest));
            }

            // These limits apply only when charging the latest period. The first removes charges
            // on loans whose InterestBalance exceeds LoanAmount, the second on loans whose
            // InterestBalance exceeds LoanBalance. Loans with a LoanBalance of 0.1 or less are
            // left alone by both.
            if (Utils.EqualsIgnoreCase(DBName, _saccoSettings.LatestDB) && Utils.EqualsIgnoreCase(PeriodCode, _saccoSettings.LatestPeriodCode))
            {
                if (new DBDataHelper(mDAL, _saccoSettings).StopChargingInterestWhenInterestAccruredIsMoreThanLoanPrinciple())
                {
                    mDAL.ExecuteQuery("DELETE FROM " + DBName + ".MEM_STATEMENT" + PeriodCode + "  WHERE ActivityRef='ICH' AND Reference_Code IN (SELECT LoanSerialNumber FROM Main.LoansInService WHERE (InterestBalance>LoanAmount) AND LoanBalance>0.1)", "ChargeBOSALoanInterest");
                }

                if (new DBDataHelper(mDAL, _saccoSettings).StopChargingInterestWhenInterestAccruredIsMoreThanLoanBalance())
                {
                    mDAL.ExecuteQuery("DELETE FROM " + DBName + ".MEM_STATEMENT" + PeriodCode + "  WHERE ActivityRef='ICH' AND Reference_Code IN (SELECT LoanSerialNumber FROM Main.LoansInService WHERE (InterestBalance>LoanBalance) AND LoanBalance>0.1)", "ChargeBOSALoanInterest");
                }
            }

            // Runs after both insert passes, so charges for departed members are removed whichever
            // rows were added above.
            FinalizeChargeBOSLoanInterest(mDAL, DBName, PeriodCode, MemberNo);
        }

        /// <summary>
        /// Removes ICH and FCH rows in the given period table for members whose BOSA status is
        /// deceased or withdrawn, limited to one member when strMemberNo is set.
        /// </summary>
        private void FinalizeChargeBOSLoanInterest(DAL mDAL,string strDBName, string strPeriod, string strMemberNo = "")
        {
            string strDate = PeriodManager.GetCalenderYearFromPeriodAndDB(mDAL, strPeriod, strDBName) +"-"+ strPeriod + "-28";
            string strEmployerCode, strPayrollNo, strMemberNo1, BOSAStatusDate;

            using (DataTable myDt = mDAL.GetRecordsAsDataTable("SELECT EmployerCode,PayrollNo,MemberNo,CAST(BOSAStatusDate AS CHAR) AS BOSAStatusDate FROM Main.MembersMasterFile WHERE (BOSAStatusCode='" + Utils.MemberBOSAStatus_Deseased + "' OR BOSAStatusCode='" + Utils.MemberBOSAStatus_Withdrawn + "') " + (Utils.StringIsNullOrWhiteSpace(strMemberNo) ? "" : " AND MemberNo='" + Utils.ReplaceChars(strMemberNo) + "'"), nameof(FinalizeChargeBOSLoanInterest)))
            {
                foreach (DataRow myRow in myDt.Rows)
                {
                    // Null columns become empty strings so that the blank check and the
                    // ReplaceChars calls below receive a value.
                    strEmployerCode = Convert.ToString(myRow["EmployerCode"] == DBNull.Value ? "" : myRow["EmployerCode"]);
                    strPayrollNo = Convert.ToString(myRow["PayrollNo"] == DBNull.Value ? "" : myRow["PayrollNo"]);
                    strMemberNo1 = Convert.ToString(myRow["MemberNo"] == DBNull.Value ? "" : myRow["MemberNo"]);
                    BOSAStatusDate = Convert.ToString(myRow["BOSAStatusDate"] == DBNull.Value ? "" : myRow["BOSAStatusDate"]);

                    // Members without a status date keep their rows. Otherwise only rows with
                    // Document_Date on or after the status date are removed, so charges posted
                    // before the member left stay. Example: a mid-month status date deletes a
                    // charge dated at month end.
                    if (!Utils.StringIsNullOrWhiteSpace(BOSAStatusDate))
                    {
                        mDAL.ExecuteQuery("DELETE FROM " + strDBName + ".MEM_STATEMENT" + strPeriod + " WHERE (ActivityRef='ICH' OR ActivityRef='FCH') AND (TO_DAYS(Document_Date)>=TO_DAYS('" + BOSAStatusDate +
                            "')) AND Employer_Code='" + Utils.ReplaceChars(strEmployerCode) + "' AND Payroll_No='" + Utils.ReplaceChars(strPayrollNo) + "'", nameof(FinalizeChargeBOSLoanInterest));
                    }
                }
            }
        }

        public bool UpdateTBBals(string TB_Module, string TB_DBName, string TB_StartPeriodCode, string TB_EndPeriodCode, bool ReOpenPeriod)
        {
            throw new LantaBexException("No Code tested here!!!!!");
        }
    }
}
