using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using LantaBex.Common.Utilities;
using LantaBex.Common.Data;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        #region PostMemberTransaction

        /// <summary>
        /// postMemberTransaction method that adds a record to the member statement
        /// and also updates the loan balance for loan movements outside loan activity
        /// it also checks for pre-conditions
        /// </summary>
        /// <param name="SchemeCode">
        /// This is the ActivityReference
        /// ex
        /// repay_loan
        /// load_loan
        /// save_shares
        /// save_fosa_deposit
        /// withdraw_loan
        /// etc....
        /// </param>
        /// <param name="Reference_Code">
        /// This is the referencecode
        /// for loans:loan number
        /// for savings:the savings number
        /// </param>
        /// <param name="DocDateInMySQL">
        /// If posting back date, post back date in Mysql Format
        /// including the 'YYYY-MM-DD'
        /// else donnot pass anything.
        /// The value will default to CURRENT_DATE()
        /// To make sure the correct data is stored,
        /// make sure your system time is correct.
        /// </param>
        public bool PostMemberTransaction(string DBName, string PeriodCode, string Employer_Code, string Payroll_No,
            string SchemeCode, string Reference_Code, string Document_Number, string ActivityRef, string Reference_Name,
            decimal Share_Dr, decimal Share_Cr, decimal Loan_Dr = 0, decimal Loan_Cr = 0,
            decimal Interest_Dr = 0, decimal Interest_Cr = 0, string DocDateInMySQL = "")
        {
            //-----------------------------------------------------
            //check for some pre-conditions
            if (this._mDAL.GetTransaction() == null)
            {
                // The statement row and the loan balance update must commit or roll back together,
                // hence the required open transaction.
                throw new LantaBexException("PostMemberTransaction must be called within SQL transaction");
            }
            if ((Loan_Dr < 0) || (Loan_Cr < 0) ||
                (Interest_Dr < 0) || (Interest_Cr < 0) ||
                (Share_Dr < 0) || (Share_Cr < 0))
            {
                throw new LantaBexException("MPA: Negative amount error");
            }

            // Any loan or interest movement must name a loan through Reference_Code; share
            // movements instead need a scheme.
            if (Loan_Dr != 0 || Loan_Cr != 0 || Interest_Dr != 0 || Interest_Cr != 0)
            {
                if (Utils.StringIsNullOrWhiteSpace(Reference_Code))
                {
                    throw new LantaBexException("MPA: Loan Serial number missing");
                }
            }

            if (Share_Dr != 0 || Share_Cr != 0)
            {
                if (Utils.StringIsNullOrWhiteSpace(SchemeCode))
                {
                    throw new LantaBexException("MPA: Scheme Code missing");
                }
            }

            // Null and empty both end up written as SQL NULL below; a whitespace-only value is
            // still quoted and stored.
            if (SchemeCode==null)
            {
                SchemeCode="";
            }

            if (Reference_Code==null)
            {
                Reference_Code="";
            }



            //construct sql query
            string strPostQuery = "" +
                "INSERT INTO " + DBName + ".MEM_STATEMENT" + PeriodCode + "" +
                "(" +
                "Employer_Code,Payroll_No,Scheme,Reference_Code,Document_Number,Document_Date," +
                "ActivityRef,Reference_Name,Period,Trans_Date," +
                "Share_Dr,Share_Cr,Loan_Dr,Loan_Cr,Interest_Dr,Interest_Cr,EntryTime" +
                ")" +
                "VALUES(";
                // String values are passed through ReplaceChars before quoting; the numeric
                // amounts are not.
                strPostQuery += "'" + Utils.ReplaceChars(Employer_Code) + "',"; 
                strPostQuery += "'" + Utils.ReplaceChars(Payroll_No) + "',";
                // An empty scheme or reference is stored as NULL rather than an empty string.
                strPostQuery += SchemeCode == "" ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',";
                strPostQuery += Reference_Code == "" ? "NULL," : "'" + Utils.ReplaceChars(Reference_Code) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(Document_Number) + "',"; 
                // An empty DocDateInMySQL becomes CURRENT_DATE(); any other value is inserted as
                // given, so it must already be YYYY-MM-DD.
                strPostQuery += Utils.StringIsNullOrWhiteSpace(DocDateInMySQL) ? "CURRENT_DATE()," : "'" + Utils.ReplaceChars(DocDateInMySQL) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(ActivityRef) + "',"; 
                strPostQuery += "'" + Utils.ReplaceChars(Reference_Name) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(PeriodCode) + "',";
                // Trans_Date is always today, whatever the document date.
                strPostQuery += "CURRENT_DATE(),";
                // Amounts are written as quoted text via Convert.ToString, so the current culture
                // decides the decimal separator.
                strPostQuery += "'" + Convert.ToString(Share_Dr) + "',"; 
                strPostQuery += "'" + Convert.ToString(Share_Cr) + "',"; 
                strPostQuery += "'" + Convert.ToString(Loan_Dr) + "',"; 
                strPostQuery += "'" + Convert.ToString(Loan_Cr) + "',"; 
                strPostQuery += "'" + Convert.ToString(Interest_Dr) + "',"; 
                strPostQuery += "'" + Convert.ToString(Interest_Cr) + "',"; 
                strPostQuery += "NOW())";
            _mDAL.ExecuteQuery(strPostQuery);
            
            //upate loan balance for non-loan activity
            if (Loan_Dr > 0 || Loan_Cr > 0)
            {
                // Postings with ActivityRef LN, compared case-insensitively, leave LoansInService
                // untouched; every other activity adjusts the balance here. A null ActivityRef
                // throws at this point, after the statement row is inserted.
                if (ActivityRef.ToUpper() != "LN".ToUpper())
                {
                    // When both amounts are positive, only the debit is applied to the balance.
                    if (Loan_Dr > 0)
                    {
                        // A loan debit raises the outstanding balance and a loan credit lowers it.
                        strPostQuery = "UPDATE Main.LoansInService SET LoanBalance=LoanBalance+'" + Convert.ToString(Loan_Dr) + "' WHERE LoanSerialNumber='" + Utils.ReplaceChars(Reference_Code) + "'";
                        _mDAL.ExecuteQuery(strPostQuery);
                    }
                    else if (Loan_Cr > 0)
                    {
                        strPostQuery = "UPDATE Main.LoansInService SET LoanBalance=LoanBalance-'" + Convert.ToString(Loan_Cr) + "' WHERE LoanSerialNumber='" + Utils.ReplaceChars(Reference_Code) + "'";
                        _mDAL.ExecuteQuery(strPostQuery);
                    }
                }
            }
            // Always true; every failure surfaces as an exception instead.
            return true;
        }
        
        #endregion

        #region PostTransaction

        /// <summary>
        /// Post transaction into the transactions table
        /// </summary>
        public bool PostTransaction(string DBName, string PeriodCode, string PeriodName,
            Account DebitAccount, Account CreditAccount, string Activity, string DocNo, decimal Amount,
            string CLERK, string DebitDocument_Ref_no, string CreditDocument_Ref_no, string Description,
            SaccoMember DebitMember, SaccoMember CreditMember, string DocDateinMySQL,
            string BranchCode, string ChequeNo = "",string foreignDocNo="")
        {
            // A null member becomes null employer and payroll codes, which are stored as NULL. The
            // account objects themselves must not be null.
            return PostTransaction(
                DBName, PeriodCode, PeriodName,
                DebitAccount.UserCode, DebitAccount.AccountSysCode,
                CreditAccount.UserCode, CreditAccount.AccountSysCode,
                Activity, DocNo, Amount, CLERK,
                DebitDocument_Ref_no, CreditDocument_Ref_no, Description,
                DebitMember == null ? null : DebitMember.EmployerCode,
                DebitMember == null ? null : DebitMember.PayrollNo,
                CreditMember == null ? null : CreditMember.EmployerCode,
                CreditMember == null ? null : CreditMember.PayrollNo,
                DocDateinMySQL, BranchCode, ChequeNo, foreignDocNo
                );
        }


        /// <summary>
        /// Post transaction into the transactions table
        /// </summary>
        /// <param name="DebitMemberEmployerCode">
        /// Pass null if debit account is not a member
        /// </param>
        /// <param name="DebitMemberPayrollNo">
        /// Pass null if debit account is not a member
        /// </param>
        /// <param name="CreditMemberEmployerCode">
        /// Pass null if credit account is not a member
        /// </param>
        /// <param name="CreditMemberPayrollNo">
        /// Pass null if credit account is not a member
        /// </param>
        /// <param name="DocDateInUser">
        /// This can be null, in which case the current date is used
        /// whether its in MySQL or User format
        /// eg MySQL format:  YYYY-MM-DD
        /// eg User Format:   DD-MM-YYYY
        /// </param>
        public bool PostTransaction(
            string DBName, string PeriodCode, string PeriodName,
            string DebitUserCode, string DebitAccountSysCode,
            string CreditUserCode, string CreditAccountSysCode,
            string Activity, string DocNo, decimal Amount,
            string CLERK, string DebitDocument_Ref_no, string CreditDocument_Ref_no,
            string Description, string DebitMemberEmployerCode,
            string DebitMemberPayrollNo, string CreditMemberEmployerCode,
            string CreditMemberPayrollNo, string DocDateInUser,
            string BranchCode, string ChequeNo = "",string foreignDocNo = ""
            )
        {
            //converst the date in user code to MySQL format for further use
            string DocDateinMySQL = "";
            if (!Utils.StringIsNullOrWhiteSpace(DocDateInUser))
            {
                //convert user date to mysql format
                if (Utils.IsNumber(new string(DocDateInUser.Take(4).ToArray())))
                {
                    DocDateinMySQL = DocDateInUser;
                }
                else
                {
                    DocDateinMySQL = Utils.ConvertUserDateToMySQL(DocDateInUser);
                }
            }
            
            //check for some pre-conditions
            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("'PostTransaction' must be called within SQL Transaction");
            }
            
            //check for negative amounts
            if (Amount < 0)
            {
                throw new LantaBexException("Error_PostTransaction :Transaction amount cannot be negative!!");
            }
            // Zero is rejected here, although PostMemberTransaction accepts all-zero amounts.
            if (Amount == 0)
            {
                throw new LantaBexException("Error_PostTransaction :Transaction amount cannot be zero");
            }

            //we need to ensure there is a description
            //also important for reporting and audit trail
            if (Utils.StringIsNullOrWhiteSpace(Description))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid Description");
            }

            //confirm that the accounts being passed are valid
            if (Utils.StringIsNullOrWhiteSpace(DebitAccountSysCode))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid Debit A/C SysCode");
            }
            if (Utils.StringIsNullOrWhiteSpace(DebitUserCode))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid Debit A/C User Code");
            }
            if (Utils.StringIsNullOrWhiteSpace(CreditAccountSysCode))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid Credit A/C SysCode");
            }
            if (Utils.StringIsNullOrWhiteSpace(CreditUserCode))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid Credit A/C User Code");
            }
            
            if (Utils.StringIsNullOrWhiteSpace(DocNo))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid DocNo");
            }
            if (Utils.StringIsNullOrWhiteSpace(CLERK))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid Post User Name");
            }
            if (Utils.StringIsNullOrWhiteSpace(Activity))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid Post User Name");
            }
            if (Utils.StringIsNullOrWhiteSpace(PeriodCode))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid PeriodCode");
            }
            if (Utils.StringIsNullOrWhiteSpace(PeriodName))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid PeriodName");
            }

            // Every row is stamped with ClassCode and periods are looked up by it, so it must be
            // set before anything is written.
            if (Utils.StringIsNullOrWhiteSpace(this._saccoSettings.ClassCode))
            {
                throw new LantaBexException("Error_PostTransaction :Invalid ClassCode");
            }


            //Validation to check whether the posting period is closed.. added 11-Jul-2014
            FinancialYearsAndMonths objFinancialYearsMonth = new FinancialYearsAndMonths();
            // The list must contain the posting period itself; it is also reused below to drive
            // the future-period updates.
            List<FinancialYearsAndMonths> RemainingPeriods = objFinancialYearsMonth.GetRemainingPeriods(_mDAL, _saccoSettings.ClassCode,
                DBName, PeriodCode, true, false);

            FinancialYearsAndMonths objActiveYearMonth = RemainingPeriods.Find((FinancialYearsAndMonths objFinPeriod) =>
            {
                return objFinPeriod.DBName == DBName && objFinPeriod.MonthID == PeriodCode;
            });

            if (objActiveYearMonth == null)
            {
                throw new LantaBexException("Invalid Post Period");
            }

            // Only a period whose status reads OPENED, in any letter case, accepts postings.
            if (!Utils.EqualsIgnoreCase(objActiveYearMonth.MonthStatus, "OPENED"))
            {
                throw new LantaBexException("Invalid Post Period. Status is " + objActiveYearMonth.MonthStatus);
            }

            //lets create ur transaction queries
            if (this._mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Error_PostTransaction :PostTransaction must be called within SQL transaction");
            }

            string strPostQuery = "" +
                "INSERT INTO " + DBName + ".Transactions" + PeriodCode + "" +
                "(" +
                "SysCode,Class_code,UserCode,Activity,Period,Document_no,Cheque_no,Document_Ref_no,ForeignDocNo," +
                "Document_Date,Debit,Credit,Description,CLERK," +
                "Day,currTIME,Emp_code,Payroll_No,BranchCD" +
                ")" +
                "VALUES(";
                strPostQuery += "'" + Utils.ReplaceChars(DebitAccountSysCode) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(this._saccoSettings.ClassCode) + "',";
                // Each row's UserCode holds the other side's user code, so the debit row names the
                // credit account and the credit row below names the debit account.
                strPostQuery += "'" + Utils.ReplaceChars(CreditUserCode) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(Activity) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(PeriodCode) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(DocNo) + "',";
                strPostQuery += String.IsNullOrWhiteSpace(ChequeNo) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNo) + "',";
                strPostQuery += String.IsNullOrWhiteSpace(DebitDocument_Ref_no) ? "NULL," : "'" + Utils.ReplaceChars(DebitDocument_Ref_no) + "',";
                strPostQuery += String.IsNullOrWhiteSpace(foreignDocNo) ? "NULL," : "'" + Utils.ReplaceChars(foreignDocNo) + "',";
                // An empty document date falls back to the database's current date, while
                // Day/currTIME below always record the actual posting moment.
                strPostQuery += Utils.StringIsNullOrWhiteSpace(DocDateinMySQL) ? "CURRENT_DATE()," : "'" + Utils.ReplaceChars(DocDateinMySQL) + "',";
                // The debit row carries the amount in Debit and 0 in Credit; the credit row below
                // is the mirror image.
                strPostQuery += "'" + Convert.ToString(Amount) + "',";
                strPostQuery += "'0',";
                strPostQuery += "'" + Utils.ReplaceChars(Description) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(CLERK) + "',";
                strPostQuery += "CURRENT_DATE(),";
                strPostQuery += "CURRENT_TIME()," ;
                strPostQuery += String.IsNullOrWhiteSpace(DebitMemberEmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(DebitMemberEmployerCode) + "',";
                strPostQuery += String.IsNullOrWhiteSpace(DebitMemberPayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(DebitMemberPayrollNo) + "',";
                // BranchCD is the last column, so this value has no trailing comma.
                strPostQuery += String.IsNullOrWhiteSpace(BranchCode) ? "NULL" : "'" + Utils.ReplaceChars(BranchCode) + "'";
                strPostQuery += ")";
            
            //now we post
            this._mDAL.ExecuteQuery(strPostQuery);

            //we need the date posted for auditing
            this._mDAL.ExecuteQuery("UPDATE Main.AccountsList SET LastTrxDate=DATE(NOW()),LastTrxTime=TIME(NOW()) WHERE sysCode='" + Utils.ReplaceChars(DebitAccountSysCode) + "'");

            //now post the credit
            strPostQuery = "" +
                "INSERT INTO " + DBName + ".Transactions" + PeriodCode + "" +
                "(" +
                "SysCode,Class_code,UserCode,Activity,Period,Document_no,Cheque_no,Document_Ref_no,ForeignDocNo," +
                "Document_Date,Debit,Credit,Description,CLERK,Day,currTIME," +
                "Emp_code,Payroll_No,BranchCD" +
                ")" +
                "VALUES(";
                strPostQuery += "'" + Utils.ReplaceChars(CreditAccountSysCode) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(this._saccoSettings.ClassCode) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(DebitUserCode) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(Activity) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(PeriodCode) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(DocNo) + "',";
                strPostQuery += String.IsNullOrWhiteSpace(ChequeNo) ? "NULL," : "'" + Utils.ReplaceChars(ChequeNo) + "',";
                strPostQuery += String.IsNullOrWhiteSpace(CreditDocument_Ref_no) ? "NULL," : "'" + Utils.ReplaceChars(CreditDocument_Ref_no) + "',";
                strPostQuery += String.IsNullOrWhiteSpace(foreignDocNo) ? "NULL," : "'" + Utils.ReplaceChars(foreignDocNo) + "',";
                strPostQuery += Utils.StringIsNullOrWhiteSpace(DocDateinMySQL) ? "CURRENT_DATE()," : "'" + Utils.ReplaceChars(DocDateinMySQL) + "',";
                strPostQuery += "'0',";
                strPostQuery += "'" + Convert.ToString(Amount) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(Description) + "',";
                strPostQuery += "'" + Utils.ReplaceChars(CLERK) + "',";
                strPostQuery += "CURRENT_DATE(),";
                strPostQuery += "CURRENT_TIME()," ;
                strPostQuery += String.IsNullOrWhiteSpace(CreditMemberEmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(CreditMemberEmployerCode) + "',";
                strPostQuery += String.IsNullOrWhiteSpace(CreditMemberPayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(CreditMemberPayrollNo) + "',";
                strPostQuery += String.IsNullOrWhiteSpace(BranchCode) ? "NULL" : "'" + Utils.ReplaceChars(BranchCode) + "'";
                strPostQuery += ")";
            //post the credit
            this._mDAL.ExecuteQuery(strPostQuery);
            //we need the date posted for auditing
            this._mDAL.ExecuteQuery("UPDATE Main.AccountsList SET LastTrxDate=DATE(NOW()),LastTrxTime=TIME(NOW()) WHERE sysCode='" + Utils.ReplaceChars(CreditAccountSysCode) + "'");

            //get the account components and then push the updates to the chartaccounts
            //note the debit summaries will update towards + and Credit towards -

            strPostQuery = "";
            string strOr = "";
            // The first character of the SysCode selects the account type. A debit lowers
            // liability and income balances and raises asset and expenditure balances; a debit of
            // 100 to an asset adds 100 to the period column of the account and all its parents.
            if ((DebitAccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID)
                || (DebitAccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID))
            {
                strOr = GetAccParentsHierachyORClause(DebitAccountSysCode);
                // PeriodName is used as the chartAccounts column holding that month's balance.
                strPostQuery = "UPDATE " + DBName + ".chartAccounts SET " + PeriodName + "=" + PeriodName
                    + "-" + Convert.ToString(Amount) + " WHERE (" + strOr + ")";
                _mDAL.ExecuteQuery(strPostQuery);
            }
            else if ((DebitAccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID)
                || (DebitAccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID))
            {
                strOr = GetAccParentsHierachyORClause(DebitAccountSysCode);
                strPostQuery = "UPDATE " + DBName + ".chartAccounts SET " + PeriodName + "=" + PeriodName
                    + "+" + Convert.ToString(Amount) + " WHERE (" + strOr + ")";
                _mDAL.ExecuteQuery(strPostQuery);
            }
            else
            {
                // This throws after both transaction rows are written; the surrounding SQL
                // transaction is what lets the caller roll them back.
                throw new LantaBexException("Invalid Sys Code");
            }

            strPostQuery = "";
            // Credits apply the opposite sign to the debit side above, so the two updates together
            // keep the chart balanced.
            if ((CreditAccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID)
                || (CreditAccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID))
            {
                strOr = GetAccParentsHierachyORClause(CreditAccountSysCode);
                strPostQuery = "UPDATE " + DBName + ".chartAccounts SET " + PeriodName + "=" + PeriodName
                    + "+" + Convert.ToString(Amount) + " WHERE (" + strOr + ")";
                _mDAL.ExecuteQuery(strPostQuery);
            }
            else if ((CreditAccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID)
                || (CreditAccountSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID))
            {
                strOr = GetAccParentsHierachyORClause(CreditAccountSysCode);
                strPostQuery = "UPDATE " + DBName + ".chartAccounts SET " + PeriodName + "=" + PeriodName
                    + "-" + Convert.ToString(Amount) + " WHERE (" + strOr + ")";
                _mDAL.ExecuteQuery(strPostQuery);
            }
            else
            {
                throw new LantaBexException("Invalid Sys Code");
            }

            //Now that transaction has been posted, we need to update Future periods for the affected COA
            if (RemainingPeriods.Count > 1)
            {//notice Count = 1 means only current period.., if Count > 1 it means future periods exist
                
                // Runs only when periods after the posting one exist. The debit side is passed
                // true and the credit side false so each branch picks the right sign.
                UpdateFuturePeriods(DebitAccountSysCode, DBName, PeriodCode, Amount, true, RemainingPeriods);
                UpdateFuturePeriods(CreditAccountSysCode, DBName, PeriodCode, Amount, false, RemainingPeriods);
            }

            //we are done, all went well to let us signal success by returning true
            //as no exceptions were throw up to this point

            return true;
        }

        /// <summary>
        /// The function will update future periods for the Credit or Debit account as specified
        /// otherwise throw an exception
        /// INTERESTING FACT TO REMEMBER ABOUT BF:
        /// Balances in the chartOfAccounts are denormalized - they are basically
        /// duplicated data which is directly related to what exists in
        /// the other sub account tables.
        /// </summary>
        /// <param name="IsDebitTransaction">
        /// indicates if the transaction that has been posted is a debit 
        /// transaction or a cridit transaction, this is necessary only when
        /// we are posting a transaction against a liability or asset balances
        /// </param>
        private void UpdateFuturePeriods(string strAccSysCode, string strPostDBName, string strPostPeriodCode,
                                        decimal TransAmount, bool IsDebitTransaction,
                                        List<FinancialYearsAndMonths> FuturePeriods)
        {
            string strQuery = "";
            string strPostMonthName = FuturePeriods.Find((FinancialYearsAndMonths objFinPeriod) =>
            {
                return objFinPeriod.DBName == strPostDBName && objFinPeriod.MonthID == strPostPeriodCode;
            }).MonthName;

            //period 2 is the immediate period after the current period
            //we need to update all future BF balances for the posting period on income and expense accounts
            //we need also to update all future balances in the current year of the posting period on asset or liability accounts

            for (int Loop = 1; Loop <= (FuturePeriods.Count - 1); Loop++)
            {
                // Element 0 is the posting period and each later element the next period in order,
                // so every iteration pairs a period with the one just before it.
                FinancialYearsAndMonths objCurrFinPeriod = FuturePeriods[Loop];
                FinancialYearsAndMonths objPrevFinPeriod = FuturePeriods[Loop - 1];

                if ((strAccSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_INCOME_SYSID)
                    || (strAccSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_EXPENDITURE_SYSID))
                {
                    // Income and expenditure balances roll into the surplus/loss account in later
                    // periods, so that account must be configured before any future period can be
                    // touched.
                    if (Utils.StringIsNullOrWhiteSpace(strSurplusOrLossAccSysCode))
                    {
                        throw new LantaBexException("Profit Or Loss Brought Forward Account Not Set (Appropriation Account)");
                    }

                    // This hierarchy is the surplus/loss account's, not strAccSysCode's, so later
                    // periods move the appropriation balances rather than the income or expense
                    // lines.
                    string strOr = GetAccParentsHierachyORClause(strSurplusOrLossAccSysCode);

                    //yes, nw we start updating all the required databases and their tables
                    //there is no deletion from one year to another

                    //we start with the current period to the next
                    if (Loop == 1)
                    {
                        //not for profit or loss account
                        //we need to clear the previous profit balance brought forward
                        decimal decMonthProfitOrLoss = GetMonthProfitOrLoss(mDAL: this._mDAL, DBName: objPrevFinPeriod.DBName,
                            PeriodCode: objPrevFinPeriod.MonthID, PeriodName: objPrevFinPeriod.MonthName);
                        //the query first!!
                        strQuery = "UPDATE " + objCurrFinPeriod.DBName + ".OtherTransactions" + objCurrFinPeriod.MonthID + " AS B SET ";
                        // Debit/Credit are split by sign of the posting period's profit. A result
                        // of -250 gives Debit 250, Credit 0; a result of 400 gives Debit 0, Credit
                        // 400.
                        strQuery += "B.Debit = IF(" + decMonthProfitOrLoss.ToString() + "<0,0-" + decMonthProfitOrLoss.ToString() + ",'0.00'),";
                        strQuery += "B.Credit = IF(" + decMonthProfitOrLoss.ToString() + "<0,'0.00'," + decMonthProfitOrLoss.ToString() + ") ";
                        // The hierarchy clause is written against chartAccounts.SubOf; the
                        // OtherTransactions row is keyed by SysCode, hence the column swap.
                        strQuery += "WHERE (" + strOr.Replace("SubOf", "SysCode") + ") AND B.AccountName = 'PROFIT OR LOSS BROUGHT FORWARD (b/f)'";
                        // Exactly one P/L b/f row must change; zero or several matching rows abort
                        // the whole posting.
                        if (_mDAL.ExecuteQuery(strQuery) != 1)
                        {
                            throw new LantaBexException("Failed to update P/L for " + objCurrFinPeriod.MonthName);
                        }
                        //update the chartaccounts too
                        strQuery = "UPDATE " + objCurrFinPeriod.DBName + ".chartAccounts SET " + objCurrFinPeriod.MonthName + " = " + objCurrFinPeriod.MonthName + " " +
                            (IsDebitTransaction ? "-" : "+") + TransAmount.ToString() + " WHERE " + strOr;
                        if (_mDAL.ExecuteQuery(strQuery) == 0)
                        {
                            throw new LantaBexException("Failed to update COA for " + objCurrFinPeriod.MonthName);
                        }
                    }
                    else if (Loop > 1)
                    {
                        // For Loop > 1 the previous period's chartAccounts column was already
                        // adjusted by the prior iteration. The B/F row therefore picks up the
                        // posted amount, so iterations must run in list order.
                        strQuery = "UPDATE " + objPrevFinPeriod.DBName + ".chartAccounts AS A LEFT JOIN ";
                        strQuery += objCurrFinPeriod.DBName + ".OtherTransactions" + objCurrFinPeriod.MonthID + " AS B ON A.SubOf = B.SysCode AND ";
                        strQuery += "B.AccountName = '" + "BALANCE BROUGHT FORWARD (b/f)" + "' SET ";
                        // For liabilities a negative closing balance becomes a debit b/f. A
                        // closing balance of -80 gives Debit 80, Credit 0, while 120 gives Credit
                        // 120, Debit 0.
                        strQuery += "B.Debit = IF(A." + objPrevFinPeriod.MonthName + "<0,0-A." + objPrevFinPeriod.MonthName + ",'0.00'),";
                        strQuery += "B.Credit = IF(A." + objPrevFinPeriod.MonthName + "<0,'0.00',A." + objPrevFinPeriod.MonthName + ") ";
                        strQuery += "WHERE " + strOr;
                        if (_mDAL.ExecuteQuery(strQuery) == 0)
                        {
                            throw new LantaBexException("Failed to update B/F for " + objCurrFinPeriod.MonthName);
                        }

                        //you should also update the chartaccounts
                        strQuery = "UPDATE " + objCurrFinPeriod.DBName + ".chartAccounts SET " + objCurrFinPeriod.MonthName + " = " + objCurrFinPeriod.MonthName + " " +
                            (IsDebitTransaction ? "-" : "+") + TransAmount.ToString() + " WHERE " + strOr;
                        if (_mDAL.ExecuteQuery(strQuery) == 0)
                        {
                            throw new LantaBexException("Failed to update COA for " + objCurrFinPeriod.MonthName);
                        }
                    }
                }
                else
                {
                    //now equity and liabilities and assets accounts are a little simplier
                    //but think carefully about that debit account and credit account swapping on creditor and debtor accounts

                    if (strAccSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_LIABILITY_SYSID)
                    {
                        string strOr = GetAccParentsHierachyORClause(strAccSysCode);

                        strQuery = "UPDATE " + objPrevFinPeriod.DBName + ".chartAccounts AS A LEFT JOIN ";
                        strQuery += objCurrFinPeriod.DBName + ".OtherTransactions" + objCurrFinPeriod.MonthID + " AS B ON ";
                        strQuery += "A.SubOf = B.SysCode AND B.AccountName = 'BALANCE BROUGHT FORWARD (b/f)' SET ";
                        strQuery += "B.Debit = IF(A." + objPrevFinPeriod.MonthName + "<0,0-A." + objPrevFinPeriod.MonthName + ",'0.00'),";
                        strQuery += "B.Credit = IF(A." + objPrevFinPeriod.MonthName + "<0,'0.00',A." + objPrevFinPeriod.MonthName + ") ";
                        strQuery += "WHERE " + strOr;
                        if (_mDAL.ExecuteQuery(strQuery) == 0)
                        {
                            throw new LantaBexException("Failed to update B/F for " + objCurrFinPeriod.MonthName);
                        }

                        //you should also update the chartaccounts
                        strQuery = "UPDATE " + objCurrFinPeriod.DBName + ".chartAccounts SET " + objCurrFinPeriod.MonthName + " = " + objCurrFinPeriod.MonthName + " " +
                            (IsDebitTransaction ? "-" : "+") + TransAmount.ToString() + " WHERE " + strOr;
                        if (_mDAL.ExecuteQuery(strQuery) == 0)
                        {
                            throw new LantaBexException("Failed to update COA for " + objCurrFinPeriod.MonthName);
                        }
                    }

                    if (strAccSysCode.Substring(0, 1) == AccountTypeSysID.ACCOUNT_TYPE_ASSETS_SYSID)
                    {
                        string strOr = GetAccParentsHierachyORClause(strAccSysCode);

                        strQuery = "UPDATE " + objPrevFinPeriod.DBName + ".chartAccounts AS A LEFT JOIN ";
                        strQuery += objCurrFinPeriod.DBName + ".OtherTransactions" + objCurrFinPeriod.MonthID + " AS B ON ";
                        strQuery += "A.SubOf = B.SysCode AND B.AccountName = 'BALANCE BROUGHT FORWARD (b/f)' SET ";
                        // Assets mirror liabilities: a positive closing balance of 120 becomes
                        // Debit 120, and -80 becomes Credit 80.
                        strQuery += "B.Credit = IF(A." + objPrevFinPeriod.MonthName + "<0,0-A." + objPrevFinPeriod.MonthName + ",'0.00'),";
                        strQuery += "B.Debit = IF(A." + objPrevFinPeriod.MonthName + "<0,'0.00',A." + objPrevFinPeriod.MonthName + ") ";
                        strQuery += "WHERE " + strOr;

                        if (_mDAL.ExecuteQuery(strQuery) == 0)
                        {
                            throw new LantaBexException("Failed to update B/F for " + objCurrFinPeriod.MonthName);
                        }

                        //you should also update the chartaccounts
                        strQuery = "UPDATE " + objCurrFinPeriod.DBName + ".chartAccounts SET " + objCurrFinPeriod.MonthName + " = " + objCurrFinPeriod.MonthName + " " +
                            (IsDebitTransaction ? "+" : "-") + TransAmount.ToString() + " WHERE " + strOr;
                        if (_mDAL.ExecuteQuery(strQuery) == 0)
                        {
                            throw new LantaBexException("Failed to update COA for " + objCurrFinPeriod.MonthName);
                        }
                    }
                }
            }

        }

        #endregion

        #region GetMonthProfitOrLoss

        public decimal GetMonthProfitOrLoss(DAL mDAL, string DBName, string PeriodCode, string PeriodName)
        {
            // Income minus expense taken from the two major-account rows; income 5000 and expense
            // 3200 give 1800.
            string strExpense = GetModuleAccMajorExpenseSysCode(_saccoSettings.ClassCode);
            string strIncome = GetModuleAccMajorIncomeSysCode(_saccoSettings.ClassCode);

            // The join pairs every income row with every expense row under those parents, and only
            // the first pairing is read.
            string strQ = "SELECT Inc." + PeriodName + " - Exp." + PeriodName + " AS Balance " +
                          "FROM " + DBName + ".chartAccounts AS Inc INNER JOIN " + DBName + ".chartAccounts AS Exp " +
                          "ON Inc.SubOf = '" + strIncome + "' AND Exp.SubOf = '" + strExpense + "'";

            decimal decProfitOrLoss = new decimal();
            using (DataTable odt = _mDAL.GetRecordsAsDataTable(strQ))
            {
                // No row or a NULL balance yields 0.
                if (odt.Rows.Count > 0) decProfitOrLoss = Convert.ToDecimal(odt.Rows[0]["Balance"] == DBNull.Value ? 0 : odt.Rows[0]["Balance"]);
            }

            return decProfitOrLoss;
        }


        #endregion

    }//eoc
}
