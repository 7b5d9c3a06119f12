/*
 * Captures and posts petty cash documents, and recovers BOSA standing orders from a member's
 * savings account, all through the shared data layer _mDAL and the class's PostTransaction and
 * PostMemberTransaction helpers. New petty cash lines are saved as Appraised under one generated
 * PT document number. The two posting methods later re-read Approved records for a document and
 * claim each one with a conditional UPDATE that must affect exactly one row. Only after that claim
 * do they post the ledger entry. RecoverBOSASTO walks the schemes of one standing order, trims
 * each set amount by what was already paid, by outstanding balances and by the available balance,
 * and returns the total it posted. It refuses to run outside an open SQL transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Utilities;
using LantaBex.Common.Data;
using System.Data.SqlClient;

namespace LantaBex.Common.Core
{
    public partial class Accounting
    {
        /// <summary>
        /// Posts customer-paid petty cash: for each document it validates the expense and customer
        /// accounts, claims the record in the database, then posts expense against customer account
        /// in the latest period. Each record is claimed and posted before the next is read, so an
        /// exception on a later record stops the loop with earlier records already handled.
        /// </summary>
        public void PostNonTellerPettyCash(string DBName, List<PettyCash> lPettyCash
            , string UserName, string BranchCode)
        {
            // Each input item contributes only its DocNo; amounts, accounts and RefIDs all come
            // from the records read back from DBName.
            foreach (var myPettyCash in lPettyCash)
            {
                // The filter arguments are Approved, N and CUSTOMER. A document that was already
                // posted by an earlier pass, including a DocNo repeated in the input list, matches
                // the UPDATE below no more.
                var tmpPettyCash = new PettyCash().GetRecords(_mDAL, DBName, null, myPettyCash.DocNo, null
                    , "Approved", "N", "CUSTOMER", null);
                foreach (var myTmpPettyCash in tmpPettyCash)
                {
                    // The expense account must exist, carry a system code, and be both transacting
                    // and active; each failure has its own message.
                    var expAcc = new Account().GetAccount(_mDAL, myTmpPettyCash.ExpenseAcc, _saccoSettings.ClassCode);
                    if (expAcc == null) { throw new LantaBexException("Invalid Debit/Exp Account"); }
                    if (Utils.StringIsNullOrWhiteSpace(expAcc.AccountSysCode)) { throw new LantaBexException("Invalid Debit/Exp Account"); }
                    if (!expAcc.Transacting) { throw new LantaBexException("Debit/Exp account is not transacting"); }
                    if (!expAcc.Active) { throw new LantaBexException("Debit/Exp account is not active"); }
                    // PayMode is checked again on the record itself; any value other than
                    // CUSTOMER, compared case-insensitively, stops the run.
                    if (Utils.EqualsIgnoreCase(myTmpPettyCash.PayMode, "CUSTOMER"))
                    {
                        // The customer side needs both a ledger account, checked like the expense
                        // account, and a member account record, checked below.
                        var custAcc = new Account().GetAccount(_mDAL, myTmpPettyCash.CustomerAcc, _saccoSettings.ClassCode);
                        if (custAcc == null) { throw new LantaBexException("Invalid Customer Account"); }
                        if (Utils.StringIsNullOrWhiteSpace(custAcc.AccountSysCode)) { throw new LantaBexException("Invalid Customer Account"); }
                        if (!custAcc.Transacting) { throw new LantaBexException("Customer account is not transacting"); }
                        if (!custAcc.Active) { throw new LantaBexException("Customer account is not active"); }
                        //MEMBER ACCOUNT
                        var mAcc = new MemberAccount(_saccoSettings).GetRecords(_mDAL, myTmpPettyCash.CustomerAcc).SingleOrDefault();
                        // The lookup above uses SingleOrDefault, so two or more member account
                        // records throw InvalidOperationException, and none gives null, which is
                        // rejected here.
                        if (mAcc == null) { throw new LantaBexException("Invalid Customer Acc"); }
                        // Only a savings-type member account whose status is active may be
                        // credited.
                        if (!Utils.EqualsIgnoreCase(mAcc.AccountType, Utils.ACC_TYPE_SAVINGS_ACCOUNTS))
                        { throw new LantaBexException("Customer Account must be savings account"); }
                        if (!Utils.EqualsIgnoreCase(mAcc.Status, Utils.MemberAccountStatus_Active))
                        { throw new LantaBexException("Invalid Customer Account Status: " + mAcc.Status); }
                        //UPDATE THIS RECORD FIRST TO AVOID ANOTHER SIMALUTANEOUS ATTEMPTS TO POST
                        //WE USE DIRECT SQL BECAUSE WE NEED TO USE A QUERY THAT RETURN THE NUMBER OF ROWS AFFECTED
                        myTmpPettyCash.PostDate = _serverDateTime.DateInMySQLFormat;
                        // These in-memory fields mirror what the UPDATE writes; the database row
                        // is changed only by the statement below.
                        myTmpPettyCash.Posted = "Y";
                        myTmpPettyCash.PostUser = UserName;
                        myTmpPettyCash.Status = "Posted";
                        // The WHERE clause is the claim and the maker/checker rule in one step:
                        // the row must still be Approved and unposted, and its ApprovalUser must
                        // differ from the posting user. Values are passed through
                        // Utils.ReplaceChars before being placed in the text.
                        var strSQL = "UPDATE "
                            + "" + DBName + ".PettyCash "
                            + "SET "
                            + "Status='" + Utils.ReplaceChars(myTmpPettyCash.Status) + "'"
                            + ",Posted='Y'"
                            + ",PostDate='" + Utils.ReplaceChars(myTmpPettyCash.PostDate) + "'"
                            + ",PostUser='" + Utils.ReplaceChars(myTmpPettyCash.PostUser) + "'"
                            + " "
                            + "WHERE "
                            + "Status='Approved'"
                            + " AND "
                            + "Posted='N'"
                            + " AND "
                            + "ApprovalUser<>'" + Utils.ReplaceChars(UserName) + "'"
                            + " AND "
                            + "RefID='" + Utils.ReplaceChars(myTmpPettyCash.RefID) + "'"
                            + "";
                        // One affected row means this call owns the record. Zero rows means
                        // another poster got there first, the status changed, or the poster is the
                        // approver.
                        if (_mDAL.ExecuteQuery(strSQL) == 1)
                        {
                            // The expense account goes first and the customer account second,
                            // dated with the server date and tagged PETTY CASH with the document
                            // number.
                            PostTransaction(DBName, _saccoSettings.LatestPeriodCode
                            , _saccoSettings.LatestPeriodName, expAcc, custAcc
                            , "PETTY CASH", myTmpPettyCash.DocNo, myTmpPettyCash.Amount
                            , UserName, null, null, myTmpPettyCash.Description, null, null
                            , _serverDateTime.DateInMySQLFormat, BranchCode, null, "");
                        }
                        else
                        {
                            // The message names both DocNo and RefID, so the one failing line of a
                            // multi-line document can be identified.
                            throw new LantaBexException("Transaction might be already posted or check maker/checker policy. DocNo='" + myTmpPettyCash.DocNo + "' RefID='" + myTmpPettyCash.RefID + "'");
                        }
                    }
                    else
                    {
                        // Reached when a record returned for the document has a PayMode other than
                        // CUSTOMER.
                        throw new LantaBexException("Invalid PayMode while posting Customer Petty Cash");
                    }
                }
            }
        }
        /// <summary>
        /// Posts every Approved, unposted TELLER line of one document against the teller's till
        /// account. It records a teller daily transaction per line, then checks the till balance,
        /// then bumps the teller's document counter once.
        /// </summary>
        public void PostTellerPettyCash(string DBName, string DocNo, Teller teller, string BranchCode)
        {
            // The teller and its account code are checked first, before the document number is
            // looked at.
            if (teller == null) { throw new LantaBexException("Invalid Teller"); }
            if (Utils.StringIsNullOrWhiteSpace(teller.AccountCode))
            { throw new LantaBexException("Invalid Teller Account"); }
            // The teller account must be both transacting and active; one combined message covers
            // either failure.
            var tellerAcc = new Account().GetAccount(_mDAL, teller.AccountCode, _saccoSettings.ClassCode);
            if (!tellerAcc.Transacting || !tellerAcc.Active)
            { throw new LantaBexException("Teller account is not active/transacting"); }
            // The details text and transaction name are fixed per call and reused for every line
            // written to the teller transaction table.
            decimal tellerTotalAmount = default(decimal); string strTellerDetails = "PETTY CASH - " + DocNo;
            string strTellerTransName = "PETTY CASH";
            if (Utils.StringIsNullOrWhiteSpace(DocNo)) { throw new LantaBexException("Invalid Doc No"); }
            // An empty result, whether null or a zero count, is reported as Document Not Found
            // rather than silently doing nothing.
            var allPettyCashRecs = new PettyCash().GetRecords(_mDAL, DBName, null, DocNo, null
                , "Approved", "N", "TELLER", null);
            if (allPettyCashRecs == null) { throw new LantaBexException("Document Not Found"); }
            if (allPettyCashRecs.Count == 0) { throw new LantaBexException("Document Not Found"); }
            foreach (var myPettyCash in allPettyCashRecs)
            {
                // Each line's expense account must pass the same four checks used by the customer
                // posting path.
                var expAcc = new Account().GetAccount(_mDAL, myPettyCash.ExpenseAcc, _saccoSettings.ClassCode);
                if (expAcc == null) { throw new LantaBexException("Invalid Debit/Exp Account"); }
                if (Utils.StringIsNullOrWhiteSpace(expAcc.AccountSysCode)) { throw new LantaBexException("Invalid Debit/Exp Account"); }
                if (!expAcc.Transacting) { throw new LantaBexException("Debit/Exp account is not transacting"); }
                if (!expAcc.Active) { throw new LantaBexException("Debit/Exp account is not active"); }
                // Every line of the document must be TELLER; one line with another PayMode aborts
                // at that point.
                if (Utils.EqualsIgnoreCase(myPettyCash.PayMode, "TELLER"))
                {
                    //UPDATE FIRST TO AVOID OTHER THREADS FROM TRYING TO PROCESS AT THE SAME TIME
                    myPettyCash.PostDate = _serverDateTime.DateInMySQLFormat;
                    myPettyCash.Posted = "Y";
                    myPettyCash.PostUser = teller.UserName;
                    myPettyCash.Status = "Posted";
                    myPettyCash.TellerAcc = teller.AccountCode;
                    // Besides the claim columns, this UPDATE stamps the teller's account code on
                    // the row. The ApprovalUser test compares with the teller's user name, so a
                    // teller cannot post a document they approved.
                    var strSQL = "UPDATE "
                            + "" + DBName + ".PettyCash "
                            + "SET "
                            + "TellerAcc='" + Utils.ReplaceChars(teller.AccountCode) + "'"
                            + ","
                            + "Status='" + Utils.ReplaceChars(myPettyCash.Status) + "'"
                            + ",Posted='Y'"
                            + ",PostDate='" + Utils.ReplaceChars(myPettyCash.PostDate) + "'"
                            + ",PostUser='" + Utils.ReplaceChars(teller.UserName) + "'"
                            + " "
                            + "WHERE "
                            + "Status='Approved'"
                            + " AND "
                            + "Posted='N'"
                            + " AND "
                            + "ApprovalUser<>'" + Utils.ReplaceChars(teller.UserName) + "'"
                            + " AND "
                            + "RefID='" + Utils.ReplaceChars(myPettyCash.RefID) + "'"
                            + "";
                    var numOfRowsUpdated = _mDAL.ExecuteQuery(strSQL);
                    // Only a successful one-row claim leads to posting and to a teller
                    // transaction; anything else throws.
                    if (numOfRowsUpdated == 1)
                    {
                        // Posts expense account against the teller account with the teller's user
                        // name as poster, in the latest period.
                        PostTransaction(DBName, _saccoSettings.LatestPeriodCode
                        , _saccoSettings.LatestPeriodName, expAcc, tellerAcc
                        , "PETTY CASH", myPettyCash.DocNo, myPettyCash.Amount
                        , teller.UserName, null, null, myPettyCash.Description, null, null
                        , _serverDateTime.DateInMySQLFormat, BranchCode, null, "");

                        //SAVE TELLER DAILY TRANSACTION
                        var tellersManager = new TellersManager(_mDAL, _saccoSettings, _serverDateTime
                            , _AllFinPeriods);
                        // The entry number is generated against the latest database and period,
                        // not against DBName, and is scoped to this teller's user name.
                        var strTellerEntryNum = tellersManager.GenerateNewTellerEntryNo(_saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, teller.UserName);
                        // DebitAccount holds the expense account's user code and CreditAccount the
                        // teller's account. The DebitAmount, CreditAmount, OldBal and NewBal
                        // fields are written as zero, and the amount sits in Amount only.
                        var tellerTransaction = new TellerTransaction()
                        {
                            EntryNumber = strTellerEntryNum,
                            TransName = strTellerTransName,
                            Details = strTellerDetails,
                            TellerName = teller.UserName,
                            TellerAccountCode = teller.AccountCode,
                            TransDate = _serverDateTime.DateInMySQLFormat,
                            TransTime = _serverDateTime.TimeInMySQLFormat,
                            DebitAccount = expAcc.UserCode,
                            CreditAccount = teller.AccountCode,
                            Amount = myPettyCash.Amount,
                            DocNo = DocNo,
                            ID_Number = null,
                            ModuleName = _saccoSettings.ClassCode,
                            DebitAmount = 0.00M,
                            CreditAmount = 0.00M,
                            OldBal = 0.00M,
                            NewBal = 0.00M,
                            ATPno = null,
                            Narration = myPettyCash.Description
                        };
                        // The teller transaction is saved to the latest database and period, the
                        // same place the entry number came from.
                        tellerTransaction.SaveAsNew(_mDAL, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode);
                    }
                    else
                    {
                        // Same claim failure as in the customer path; the teller transaction above
                        // is written only when the claim succeeds.
                        throw new LantaBexException("Transaction might be already posted or check maker/checker policy. DocNo='" + myPettyCash.DocNo + "' RefID='" + myPettyCash.RefID + "'");
                    }
                    tellerTotalAmount += myPettyCash.Amount;
                }
                else
                {
                    throw new LantaBexException("Invalid PayMode while posting Teller Petty Cash");
                }
            }
            // The balance is read after all lines were posted, so it already includes these
            // payments.
            var currentTellerBalance = GetAccountBalance(teller.AccountCode);

            // A negative balance raises an exception after the postings above have already run for
            // every line.
            if (currentTellerBalance < 0)
            {
                throw new LantaBexException("Transaction will result to your balance being less than Zero");
            }
            // Example: if the till is at 4000 after posting and ReplenishingLevel is 5000, this
            // throws with "less than 5000".
            if (currentTellerBalance < teller.ReplenishingLevel)
            {
                throw new LantaBexException("Transaction will result to your balance being less than " + teller.ReplenishingLevel);
            }

            //SAVE A NEW TELLER DOCUMENT NUMBER
            var strSQLx = "UPDATE "
                    + "Main.Cashiers "
                    + "SET "
                    + "DocLastValue=DocLastValue+1 "
                    + "WHERE "
                    + "UserName='" + Utils.ReplaceChars(teller.UserName) + "'"
                    + "";
            // Runs once per call, whatever the number of lines: the teller's DocLastValue in
            // Main.Cashiers goes up by one.
            _mDAL.ExecuteQuery(strSQLx);
        }
        /// <summary>
        /// Validates and saves a list of new petty cash lines under one shared document number,
        /// each as Appraised and unposted.
        /// </summary>
        public void SaveNewAutoPettyCash(List<PettyCash> lPettyCash, string UserName, string BranchCode)
        {
            // The number is taken once before the loop, so every line in the list gets the same
            // DocNo. For an empty list a number is still generated but nothing is saved.
            var docNo = GeneratePettyCashDocNo(_saccoSettings.LatestDB);
            foreach (var myPettyCash in lPettyCash)
            {
                // acc is reused: it first holds the expense account, then, for CUSTOMER or OTHER,
                // the account named in CustomerAcc.
                Account acc = null;
                acc = new Account().GetAccount(_mDAL, myPettyCash.ExpenseAcc, _saccoSettings.ClassCode);
                if (acc == null) { throw new LantaBexException("Invalid Debit/Exp Account"); }
                if (Utils.StringIsNullOrWhiteSpace(acc.AccountSysCode)) { throw new LantaBexException("Invalid Debit/Exp Account"); }
                if (!acc.Transacting) { throw new LantaBexException("Debit/Exp account is not transacting"); }
                if (!acc.Active) { throw new LantaBexException("Debit/Exp account is not active"); }
                // TELLER lines need no second account here, only a payee name and an ID number.
                if (Utils.EqualsIgnoreCase(myPettyCash.PayMode, "TELLER"))
                {
                    if (Utils.StringIsNullOrWhiteSpace(myPettyCash.PaidTo)) { throw new LantaBexException("Invalid Payee"); }
                    if (Utils.StringIsNullOrWhiteSpace(myPettyCash.IDNumber)) { throw new LantaBexException("Invalid ID Number"); }
                }
                else if (Utils.EqualsIgnoreCase(myPettyCash.PayMode, "CUSTOMER"))
                {
                    // CUSTOMER lines need a valid ledger account plus a single savings-type member
                    // account with active status, the same rules the customer posting path
                    // applies.
                    acc = new Account().GetAccount(_mDAL, myPettyCash.CustomerAcc, _saccoSettings.ClassCode);
                    if (acc == null) { throw new LantaBexException("Invalid Customer Account"); }
                    if (Utils.StringIsNullOrWhiteSpace(acc.AccountSysCode)) { throw new LantaBexException("Invalid Customer Account"); }
                    if (!acc.Transacting) { throw new LantaBexException("Customer account is not transacting"); }
                    if (!acc.Active) { throw new LantaBexException("Customer account is not active"); }
                    //MEMBER ACCOUNT
                    var mAcc = new MemberAccount(_saccoSettings).GetRecords(_mDAL, myPettyCash.CustomerAcc).SingleOrDefault();
                    if (mAcc == null) { throw new LantaBexException("Invalid Customer Acc"); }
                    if (!Utils.EqualsIgnoreCase(mAcc.AccountType, Utils.ACC_TYPE_SAVINGS_ACCOUNTS))
                    { throw new LantaBexException("Customer Account must be savings account"); }
                    if (!Utils.EqualsIgnoreCase(mAcc.Status, Utils.MemberAccountStatus_Active))
                    { throw new LantaBexException("Invalid Customer Account Status: " + mAcc.Status); }
                }
                else if (Utils.EqualsIgnoreCase(myPettyCash.PayMode, "OTHER"))
                {
                    // OTHER lines read their credit account from CustomerAcc and need only the
                    // ledger account checks, with no member account lookup.
                    acc = new Account().GetAccount(_mDAL, myPettyCash.CustomerAcc, _saccoSettings.ClassCode);
                    if (acc == null) { throw new LantaBexException("Invalid Credit/Other Account"); }
                    if (Utils.StringIsNullOrWhiteSpace(acc.AccountSysCode)) { throw new LantaBexException("Invalid Credit/Other Account"); }
                    if (!acc.Transacting) { throw new LantaBexException("Credit/Other account is not transacting"); }
                    if (!acc.Active) { throw new LantaBexException("Credit/Other account is not active"); }
                }
                else
                {
                    // Any PayMode outside TELLER, CUSTOMER and OTHER stops the loop; lines saved
                    // before it stay saved.
                    throw new LantaBexException("Invalid PayMode");
                }

                // Capture fields are overwritten whatever the caller set: server date, capture
                // user, class and branch codes, and the shared document number.
                myPettyCash.TransDate = _serverDateTime.DateInMySQLFormat;
                // The posting methods' UPDATE only matches Status 'Approved', so a line saved as
                // Appraised cannot be posted until that status is changed.
                myPettyCash.Status = "Appraised";
                myPettyCash.Posted = "N";
                // Post and approval dates are set to Utils.MySQLDefaultDate because the line is
                // neither approved nor posted yet.
                myPettyCash.PostDate = Utils.MySQLDefaultDate;
                myPettyCash.CaptureUser = UserName;
                myPettyCash.ClassCode = _saccoSettings.ClassCode;
                myPettyCash.BranchCode = BranchCode;
                myPettyCash.ApprovalDate = Utils.MySQLDefaultDate;
                myPettyCash.DocNo = docNo;
                // Each line is written to the latest database as soon as it passes validation, so
                // a failing later line leaves earlier lines saved.
                myPettyCash.SaveAsNew(_mDAL, _saccoSettings.LatestDB);
            }
        }
        /// <summary>
        /// Builds the next petty cash document number as "PT" followed by a six-digit zero-padded
        /// counter, one above the highest counter found in the table.
        /// </summary>
        private string GeneratePettyCashDocNo(string DBName)
        {
            string strDocNo = "";
            int intDocNo = 0;
            // MID(DocNo,3,6) takes the six characters after the two-letter prefix. Because the
            // digits are zero-padded to equal width, the text MAX matches the numeric maximum.
            var strSQL = ""
                    + "SELECT "
                    + "MAX(MID(DocNo,3,6)) AS LastNo "
                    + "FROM "
                    + "" + DBName + ".PettyCash"
                    + "";
            using (var dt = _mDAL.GetRecordsAsDataTable(strSQL))
            {
                strDocNo = "PT";
                // An aggregate query returns one row, so in practice an empty table arrives as a
                // NULL LastNo, handled below.
                if (dt.Rows.Count == 0)
                {
                    intDocNo = 1;
                }
                else
                {
                    // A NULL LastNo becomes 1 and then 2 after the increment, so the first number
                    // in an empty table is "PT000002". Otherwise "PT000041" gives LastNo "000041",
                    // then 41.
                    intDocNo = Convert.ToInt32((dt.Rows[0]["LastNo"] == DBNull.Value) ? 1 : dt.Rows[0]["LastNo"]);
                }
                intDocNo += 1;
                // Continuing the example, 41 becomes 42 and is padded to "PT000042".
                strDocNo += intDocNo.ToString().PadLeft(6, '0');
                return strDocNo;
            }
        }
        /// <summary>
        /// Recovers one standing order for a member: each loan scheme is paid interest first, then
        /// principal, and each saving scheme gets a deposit. Amounts are limited by what was
        /// already paid, by balances owed and by the debit account's available balance. The method
        /// returns the total posted and reports through boolSTOHasFailed whether nothing was
        /// posted.
        /// </summary>
        public decimal RecoverBOSASTO(DBDataHelper dbDataHelper, string strCallerEmpCode, string strCallerPayNo
                    , string strDocNum, string sysDocNo, string strActivityName, string strDebitAcc, string strDebitAccSysCode, string strMysqlDate
                    , string strSystemDate, string strSystemTime, string strThePeriod, out bool boolSTOHasFailed
                    , out bool boolHasOverDrawn, bool boolOverDrawAccount, string strRecoveryIsFromAutoOrSalary
                    , string strPostUser, string strPostUserBranchCode, string strFrequency,string WeekStartDate = null,string WeekEndDate = null)
        {
            // Running total of every interest, loan and scheme amount posted; this is the return
            // value.
            decimal decRecovery = default(decimal);
            // Every posting below goes through the same _mDAL, which must already carry an open
            // transaction.
            if (_mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("'RecoverBOSASTO' must be called in SQL Transaction");
            }
            if (Utils.StringIsNullOrWhiteSpace(strDocNum))
            {
                throw new LantaBexException("RecoverBOSASTO. Error:Doc num is missng");
            }
            // boolSTOHasFailed starts true and is cleared as soon as any amount is posted.
            // boolHasOverDrawn is set to false here and is not changed again below.
            boolSTOHasFailed = true;
            boolHasOverDrawn = false;
            string strSQL = "";
            SaccoMember caller = null;
            // Both caller values are cleared, so the condition below is always true. The employer
            // code and payroll number therefore always come from the standing order tables rather
            // than from the arguments.
            strCallerEmpCode = "";
            strCallerPayNo = "";
            if (Utils.StringIsNullOrWhiteSpace(strCallerEmpCode) || Utils.StringIsNullOrWhiteSpace(strCallerPayNo))
            {
                // The member is identified by joining the standing order to its schemes on DocNum,
                // filtered by both debit account and document number.
                strSQL = ""
                        + "SELECT "
                            + "EmployerCode,PayrollNo "
                            + "FROM "
                            + "Main.StandingOrder A LEFT JOIN Main.SchemesStandingOrder B "
                            + "ON A.DocNum=B.DocNum "
                            + "WHERE "
                            + "A.DebitAcc='" + Utils.ReplaceChars(strDebitAcc) + "' "
                            + "AND "
                            + "B.DocNum='" + Utils.ReplaceChars(strDocNum) + "'"
                            + "";
                using (var dt = _mDAL.GetRecordsAsDataTable(strSQL))
                {
                    // No matching standing order row means the member cannot be found and the run
                    // stops for this document.
                    if (dt.Rows.Count == 0)
                    {
                        throw new LantaBexException("Failed to determine Member Details while processing BOSA STO " + strDocNum);
                    }
                    // Only the first row is used; NULL columns become empty strings and are
                    // rejected by the check below.
                    var dr = dt.Rows[0];
                    strCallerEmpCode = Convert.ToString((dr["EmployerCode"] == DBNull.Value) ? "" : dr["EmployerCode"]);
                    strCallerPayNo = Convert.ToString((dr["PayrollNo"] == DBNull.Value) ? "" : dr["PayrollNo"]);
                }
            }
            if (Utils.StringIsNullOrWhiteSpace(strCallerEmpCode) || Utils.StringIsNullOrWhiteSpace(strCallerPayNo))
            {
                throw new LantaBexException("Failed to determine Member Details while processing BOSA STO");
            }
            //DETERMINE THE CALLER
            caller = new SaccoMember().GetMemberRecords(_mDAL, null, strCallerEmpCode
                , strCallerPayNo, null, null, null, null, null, null, null).SingleOrDefault();
            // The member lookup uses SingleOrDefault, so the employer code and payroll number must
            // identify at most one member.
            if (caller == null) { throw new LantaBexException("STO Processing Error. Failed to determined member details for Doc No " + strDocNum); }
            // A null scheme list returns zero without posting; boolSTOHasFailed stays true.
            var allStoSchemes = new SchemesStandingOrder().GetRecords(_mDAL, strDocNum);
            if (allStoSchemes == null) { return 0.00M; }
            decimal decSetAmount = 0.00M; decimal decOrgAvailableBal = 0.00M;
            foreach (var sto in allStoSchemes)
            {
                decSetAmount = sto.SetAmount;
                // The member account and its available balance are read again for each scheme, and
                // a negative balance counts as zero.
                var memAcc = new MemberAccount(_saccoSettings).GetRecords(_mDAL, strDebitAcc).SingleOrDefault();
                decOrgAvailableBal = memAcc.AvailableBalance;
                if (decOrgAvailableBal < 0) { decOrgAvailableBal = 0; }
                // Loan schemes use SchemeCode as the loan identifier.
                if (Utils.EqualsIgnoreCase(sto.SchemeType, "L"))
                {
                    var memLoan = new LoansInService().GetRecords(_mDAL, sto.SchemeCode).SingleOrDefault();
                    if (memLoan == null)
                    {
                        // The message repeats SchemeCode in both places, so the standing order
                        // document number is not part of it.
                        throw new LantaBexException("RecoverBOSASTO Error. Loan Not found " + sto.SchemeCode + " For Doc No " + sto.SchemeCode);
                    }
                    // What this standing order already paid to the loan and interest, as reported
                    // by the helper for this period and the optional week range, is taken off the
                    // set amount. Example: set 1000, already paid 200, leaves 800.
                    var decTotalStandingOrderPutAwayForThisLoanAndInterest = dbDataHelper.GetTotalStandingOrdersPaidToLoanAndInterest(sto.SchemeCode, _saccoSettings.LatestDB
                        , _saccoSettings.LatestPeriodCode, sto.DocNum,WeekStartDate,WeekEndDate);
                    sto.SetAmount = (sto.SetAmount - decTotalStandingOrderPutAwayForThisLoanAndInterest);
                    if (sto.SetAmount < 0) { sto.SetAmount = 0.00M; }
                    // Loan and interest balances are read for this loan's serial number and this
                    // member.
                    var decLN_Balance = dbDataHelper.GetMemberBOSALoanBalance(null, null, memLoan.LoanSerialNumber, null, null, caller);
                    var decINT_Balance = dbDataHelper.GetMemberBOSAInterestBalance(null, null, memLoan.LoanSerialNumber, null, null, caller);
                    // Nothing is recovered unless some set amount remains, the loan's start date
                    // is in the past, and a loan balance is still owed.
                    if (sto.SetAmount > 0.00M && Utils.IsPastDate(_serverDateTime.DateInUserFormat, memLoan.StartDate, _saccoSettings.DateFormat)
                        && decLN_Balance > 0.00M)
                    {
                        decimal curInterestDeductable = default(decimal);
                        if (Utils.EqualsIgnoreCase(memLoan.InterestType, "Reducing Balance"))
                        {
                            curInterestDeductable = decLN_Balance * (memLoan.Interest / 100.00M);
                        }
                        else
                        {
                            curInterestDeductable = memLoan.LoanAmount * (memLoan.Interest / 100.00M);
                        }
                        // DistributeToInterestAndLoan "N" sends nothing to interest, and "A"
                        // offers the whole remaining set amount to interest. Any other value keeps
                        // the real interest balance.
                        if (!Utils.StringIsNullOrWhiteSpace(sto.DistributeToInterestAndLoan))
                        {
                            if (Utils.EqualsIgnoreCase(sto.DistributeToInterestAndLoan, "N"))
                            {
                                decINT_Balance = 0.00M;
                            }
                            if (Utils.EqualsIgnoreCase(sto.DistributeToInterestAndLoan, "A"))
                            {
                                decINT_Balance = sto.SetAmount;
                            }
                        }
                        // Interest is taken first and can never exceed the remaining set amount.
                        if (decINT_Balance < 0) { decINT_Balance = 0.00M; }
                        if (sto.SetAmount > 0)
                        {
                            //START...IN CASE THE STO RECOVERY IN INTEREST IS GREATER THAN THE SET VALUE
                            if (decINT_Balance > sto.SetAmount)
                            {
                                decINT_Balance = sto.SetAmount;
                            }
                            // If interest exceeds the available balance, it is cut to that balance
                            // unless overdrawing is allowed. When Utils.bolIsSaccoJalvarex is set,
                            // a director is also exempt from the cut.
                            if (decINT_Balance > decOrgAvailableBal || boolOverDrawAccount)
                            {
                                if (Utils.bolIsSaccoJalvarex)
                                {
                                    if (!dbDataHelper.IsDirector(caller.EmployerCode, caller.PayrollNo) && !boolOverDrawAccount)
                                    {
                                        decINT_Balance = decOrgAvailableBal;
                                    }
                                }
                                else
                                {
                                    if (!boolOverDrawAccount)
                                    {
                                        decINT_Balance = decOrgAvailableBal;
                                    }
                                }
                            }
                            //END...IN CASE THE STO RECOVERY IN INTEREST IS GREATER THAN THE SET VALUE
                            if (decINT_Balance > 0.00M)
                            {
                                // Example continued: 800 set, interest balance 150, available 500
                                // gives 150 posted to interest, leaving 650 set and 350 available.
                                boolSTOHasFailed = false;
                                sto.SetAmount = (sto.SetAmount - decINT_Balance);
                                decOrgAvailableBal = decOrgAvailableBal - decINT_Balance;
                                #region INTERESTCUTING 15TH SEPT AFTER INTERESTCHARGETRANSFERING LOANS INTEREST
                                // Interest is posted from the member's account to the loan's
                                // interest account, narrated with the scheme name, document and
                                // system document numbers.
                                Account intAcc = new Account().GetAccount(_mDAL, memLoan.InterestAccount, _saccoSettings.ClassCode);
                                if (decINT_Balance > 0.00M)
                                {
                                    PostTransaction(_saccoSettings.LatestDB,_saccoSettings.LatestPeriodCode
                                    , _saccoSettings.LatestPeriodName, memAcc.AccountNo, memAcc.AccountSysCode
                                    , intAcc.UserCode,intAcc.AccountSysCode
                                    , strActivityName, sto.DocNum, decINT_Balance, strPostUser,sto.SchemeCode
                                    , sto.SchemeCode, "STO: " + sto.SchemeName + " INTEREST " + sto.DocNum + " (" + sysDocNo + ")"
                                    , caller.EmployerCode, caller.PayrollNo, caller.EmployerCode, caller.PayrollNo
                                    , _serverDateTime.DateInUserFormat, strPostUserBranchCode,"",sysDocNo);
                                }
                                if (decINT_Balance > 0.00M)
                                {
                                    // The member ledger gets the interest in the last amount
                                    // position, with the loan code in the second code position.
                                    PostMemberTransaction(_saccoSettings.LatestDB
                                    , _saccoSettings.LatestPeriodCode
                                    , caller.EmployerCode, caller.PayrollNo
                                    , "", sto.SchemeCode, sto.DocNum, strActivityName
                                    , "Standing Order No " + sto.DocNum + " (" + sysDocNo + ")", 0.00M, 0.00M, 0.00M, 0.00M, 0.00M
                                    , decINT_Balance);
                                }
                                decRecovery = decRecovery + decINT_Balance;
                                #endregion
                            }
                            //PROCESS THE LOAN
                            if (decOrgAvailableBal < 0)
                            {
                                // After interest is taken the available balance is floored at zero
                                // again before the loan share is sized.
                                decOrgAvailableBal = 0.00M;
                            }
                            //START...IN CASE THE STO RECOVERY IN LOAN IS GREATER THAN THE SET VALUE
                            if (sto.SetAmount > decLN_Balance)
                            {
                                // The principal share cannot exceed the loan balance, so an
                                // overpaid loan receives only what it still owes.
                                sto.SetAmount = decLN_Balance;
                            }
                            // The same overdraw rule as for interest caps the principal at the
                            // available balance. Example continued: 650 set, 350 available gives
                            // 350 posted to the loan, for a total recovery of 500.
                            if (sto.SetAmount >= decOrgAvailableBal || boolOverDrawAccount)
                            {
                                if (Utils.bolIsSaccoJalvarex)
                                {
                                    if (!dbDataHelper.IsDirector(caller.EmployerCode, caller.PayrollNo) && !boolOverDrawAccount)
                                    {
                                        sto.SetAmount = decOrgAvailableBal;
                                    }
                                }
                                else
                                {
                                    if (!boolOverDrawAccount)
                                    {
                                        sto.SetAmount = decOrgAvailableBal;
                                    }
                                }
                            }
                            //END...IN CASE THE STO RECOVERY IN LOAN IS GREATER THAN THE SET VALUE
                            if (sto.SetAmount > 0.00M)
                            {
                                boolSTOHasFailed = false;
                                // Principal goes from the member's account to the loan's
                                // LoanToMembersAccount.
                                Account loanAcc = new Account().GetAccount(_mDAL, memLoan.LoanToMembersAccount, _saccoSettings.ClassCode);
                                if (sto.SetAmount > 0.00M)
                                {
                                    PostTransaction(_saccoSettings.LatestDB
                                    , _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName
                                    , memAcc.AccountNo, memAcc.AccountSysCode, loanAcc.UserCode
                                    , loanAcc.AccountSysCode, strActivityName, sto.DocNum, sto.SetAmount
                                    , strPostUser,sto.SchemeCode, sto.SchemeCode
                                    , "STO: " + sto.SchemeName + " (" + sysDocNo + ")"
                                    , caller.EmployerCode, caller.PayrollNo, caller.EmployerCode, caller.PayrollNo
                                    , _serverDateTime.DateInUserFormat, strPostUserBranchCode,"",sysDocNo);
                                }
                                if (sto.SetAmount > 0.00M)
                                {
                                    // For the principal posting, the member ledger carries the
                                    // amount in the fourth amount position instead of the last.
                                    PostMemberTransaction(_saccoSettings.LatestDB
                                    , _saccoSettings.LatestPeriodCode
                                    , caller.EmployerCode, caller.PayrollNo
                                    , "", sto.SchemeCode, sto.DocNum, strActivityName
                                    , "Standing Order(" + sysDocNo + ")", 0.00M, 0.00M, 0.00M, sto.SetAmount, 0.00M, 0.00M);
                                }
                                decRecovery = decRecovery + sto.SetAmount;
                            }
                        }
                    }
                }
                else if (Utils.EqualsIgnoreCase(sto.SchemeType, "S"))
                {
                    // Saving schemes have no overdraw or director exemption: the deposit is always
                    // capped at the available balance.
                    if (decOrgAvailableBal < 0)
                    {
                        decOrgAvailableBal = 0.00M;
                    }
                    // When Utils.bolIsSaccoJalvarex is set, scheme "0003" is capped at a total of
                    // 7200. Example: balance 7000 with set amount 500 becomes 200, and a balance
                    // of 7200 or more gives 0.
                    if (Utils.bolIsSaccoJalvarex)
                    {
                        if (Utils.EqualsIgnoreCase(sto.SchemeCode,"0003"))
                        {
                            //DO NOT RECOVER PAST 7200
                            var decMemberBalInScheme = dbDataHelper.GetMemberBOSASchemeBalance(sto.SchemeCode, _saccoSettings.LatestDB
                                , _saccoSettings.LatestPeriodCode, caller);
                            if (decMemberBalInScheme >= 7200)
                            {
                                sto.SetAmount = 0.00M;
                            }
                            else if ((sto.SetAmount + decMemberBalInScheme) > 7200)
                            {
                                sto.SetAmount = 7200 - decMemberBalInScheme;
                            }
                        }
                    }
                    // The 7200 cap is applied before this step, and what this standing order
                    // already paid to the scheme is then subtracted and floored at zero.
                    var decTotalStandingOrderPutAwayForThisScheme = dbDataHelper.GetTotalStandingOrdersPaidToScheme(sto.SchemeCode, _saccoSettings.LatestDB
                        , _saccoSettings.LatestPeriodCode, sto.DocNum, WeekStartDate, WeekEndDate);
                    sto.SetAmount = (sto.SetAmount - decTotalStandingOrderPutAwayForThisScheme);
                    if (sto.SetAmount < 0) { sto.SetAmount = 0.00M; }
                    // Example: 600 left after the deductions with 400 available gives a 400
                    // deposit.
                    if (sto.SetAmount > decOrgAvailableBal)
                    {
                        sto.SetAmount = decOrgAvailableBal;
                    }
                    if (sto.SetAmount > 0.00M)
                    {
                        //FIND THE SCHEME ACCOUNT
                        var memScheme = new SavingScheme().GetRecords(_mDAL, sto.SchemeCode, false).SingleOrDefault();
                        // A deposit goes ahead only when the saving scheme and its ledger account
                        // can be resolved from the scheme code.
                        if (memScheme == null)
                        {
                            throw new LantaBexException("STO Error. Failed to determine scheme from code " + sto.SchemeCode + " doc no " + sto.DocNum);
                        }
                        boolSTOHasFailed = false;
                        // The deposit moves from the member's account to the scheme's own account,
                        // with the scheme name upper-cased in the narration.
                        PostTransaction(_saccoSettings.LatestDB
                        , _saccoSettings.LatestPeriodCode, _saccoSettings.LatestPeriodName, memAcc.AccountNo
                        , memAcc.AccountSysCode, memScheme.SchemeAccount, memScheme.SchemeAccSysCode
                        , strActivityName, sto.DocNum, sto.SetAmount
                        , strPostUser,sto.SchemeCode, sto.SchemeCode
                        , "STO: " + sto.SchemeName.ToUpper() + " (" + sysDocNo + ")"
                        , caller.EmployerCode, caller.PayrollNo, caller.EmployerCode, caller.PayrollNo
                        , _serverDateTime.DateInUserFormat, strPostUserBranchCode,"",sysDocNo);
                        // For schemes the code goes in the first code position and the amount in
                        // the second amount position, unlike the loan entries.
                        PostMemberTransaction(_saccoSettings.LatestDB
                        , _saccoSettings.LatestPeriodCode
                        , caller.EmployerCode, caller.PayrollNo,
                        sto.SchemeCode,"", sto.DocNum, strActivityName
                        , "Standing Order(" + sysDocNo + ")", 0, sto.SetAmount, 0, 0, 0, 0);
                        decRecovery = decRecovery + sto.SetAmount;
                    }
                }
                else if (Utils.EqualsIgnoreCase(sto.SchemeType, "I"))
                {
                    throw new LantaBexException("STO Type 'I' not supported");
                }
            }
            return decRecovery;
        }
    }
}
