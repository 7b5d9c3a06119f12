/*
 * Posts debit/credit journal batches and maintains account records for the accounting class,
 * working through the shared data-access object _mDAL and the settings in _saccoSettings. The two
 * DR/CR save methods give a whole batch one document number. They resolve each entry's member,
 * loan, interest and scheme sides into ledger accounts, then pass each entry to
 * SaveGeneralTransaction. The number generators read the highest stored value and probe upward
 * until they find an unused one. Other methods rewrite an edited account and audit the changed
 * fields, and move petty cash rows through approval or rejection, requiring each update to touch
 * exactly one row.
 */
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
        /// <summary>
        /// Returns the first stored excise duty settings record. It returns null when the lookup
        /// gives null or an empty list, and any further records are ignored.
        /// </summary>
        public ExciseDutySettings GetExciseDutySettings()
	    {
		    List<ExciseDutySettings> _eds=(new ExciseDutySettings().GetRecords(_mDAL));
		    if(_eds==null) return null;
		    if(_eds.Count==0) return null;
		    return _eds[0];
	    }//end GetExciseDutySettings

        /// <summary>
        /// Builds the next customer cash transfer reference: "CCT", then the two year digits, then
        /// the next RefID padded to six digits. It starts from the highest RefID in dbName's
        /// CustomerCashTransfers and probes upward until no transfer carries that reference.
        /// Example: a highest RefID of 41 gives candidate 42, padded to "000042"; if that reference
        /// is taken, 43 is tried next.
        /// </summary>
        public string GenerateCustomerTransferDocNo(string dbName,string YearLast2Digits)
        {
            string LatestRefID = _mDAL.GetTableCellValue("SELECT MAX(RefID) AS LastVal FROM " + dbName + ".CustomerCashTransfers");

            // An empty cell value is treated as zero, so numbering starts at 1.
            if (LatestRefID == "")
                LatestRefID = "0";

            // Convert.ToInt32 throws if the stored maximum is not a whole number within int range.
            int LatestValue = Convert.ToInt32(LatestRefID) + 1; 
            string refNo="";

            while (true)
            {
                refNo = LatestValue.ToString();
                // Padding only adds zeros, so a value with more than six digits is kept whole and
                // the reference simply grows longer.
                while (refNo.Length < 6)
                    refNo = "0" + refNo;

                refNo = "CCT" + YearLast2Digits.ToString() + refNo; //CCT=Cutomer Cash Transfer code

                // The loop ends only when no stored transfer carries this reference. Otherwise the
                // numeric part is bumped and the whole reference is rebuilt from scratch.
                if ((new CustomerCashTransfers().GetRecords(_mDAL, dbName, "", refNo, "").SingleOrDefault()) == null)
                    break;

                LatestValue++;
            }

            return refNo;
        }

        /// <summary>
        /// Saves a batch of debit/credit entries under one document number. All four string
        /// arguments must be non-blank, or a LantaBexException is thrown. Each entry is resolved
        /// and then saved on its own through SaveGeneralTransaction. A failure on a later entry is
        /// therefore raised after earlier entries have already been passed to the save.
        /// </summary>
        public bool SaveDrCrWin(string DBName,string PeriodCode,string BranchCode, string UserName, List<GeneralTransactions> PostEntries)
        {
            if (Utils.StringIsNullOrWhiteSpace(DBName))
                throw new LantaBexException("Invalid DB Supplied");
            if (Utils.StringIsNullOrWhiteSpace(PeriodCode))
                throw new LantaBexException("Invalid Period Code Supplied");

            if (Utils.StringIsNullOrWhiteSpace(BranchCode))
                throw new LantaBexException("Invalid Branch Code Supplied");

            if (Utils.StringIsNullOrWhiteSpace(UserName))
                throw new LantaBexException("Invalid User Name Supplied");

            string LatestDB=_saccoSettings.LatestDB;
            string LatestPeriodCode=_saccoSettings.LatestPeriodCode;
            string LatestPeriodName=_saccoSettings.LatestPeriodName;
            // Only these four type codes are recognised. A side with any other code goes through
            // the member lookup but gets no loan, interest or scheme mapping.
            string TRANSTYP_SCH="S";
            string TRANSTYP_LNS="L";
            string TRANSTYP_INT="I";
            string TRANSTYP_OTH="O";

            // One number is generated for the whole batch from the first entry's DocumentType, so
            // every entry shares it. Because the first element is read without a count check, an
            // empty PostEntries throws an index error here.
            string DocumentNo=GenerateMemberTransDocNo(PostEntries[0].DocumentType,DBName);
            string Narration="DR/CR: " + DocumentNo;

            for (int i = 0; i < PostEntries.Count; i++)
            {
                GeneralTransactions _tr = new GeneralTransactions();
                _tr = PostEntries[i];

                _tr.AppraisalUser = UserName;
                _tr.DocumentNo = DocumentNo;
                // Scheme and loan fields are cleared first, so only values derived below survive.
                // A side that resolves to neither keeps them null.
                _tr.DrSchemeCode = null;
                _tr.CrSchemeCode = null;
                _tr.DrLoanSerialNumber = null;
                _tr.DrLoanTypeCode = null;
                _tr.CrLoanSerialNumber = null;
                _tr.CrLoanTypeCode = null;
                _tr.BranchCode = BranchCode;

                // Every side whose type is not "O" is a member side. Its PayrollNo must match one
                // member, or SingleOrDefault throws on several matches. No match, or a match with
                // a blank PayrollNo, raises the DR error. Otherwise the member's employer code and
                // stored payroll number replace the supplied values.
                if (!Utils.EqualsIgnoreCase(_tr.DrTransType,TRANSTYP_OTH))
                {
                    SaccoMember _dm = (new SaccoMember().GetRecords(_mDAL, _tr.DrPayrollNo)).SingleOrDefault();
                    if(_dm == null || string.IsNullOrWhiteSpace(_dm.PayrollNo))
                        throw new LantaBexException("Invalid Member DR record");
                    
                    _tr.DrEmpCode = _dm.EmployerCode;
                    _tr.DrPayrollNo = _dm.PayrollNo;
                }

                if (!Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_OTH))
                {
                    SaccoMember _cm = (new SaccoMember().GetRecords(_mDAL, _tr.CrPayrollNo)).SingleOrDefault();
                    if (_cm == null || string.IsNullOrWhiteSpace(_cm.PayrollNo))
                        throw new LantaBexException("Invalid Member CR record");

                    _tr.CrEmpCode = _cm.EmployerCode;
                    _tr.CrPayrollNo = _cm.PayrollNo;
                }


                // For loan ("L") and interest ("I") sides, the account field arrives holding the
                // loan serial number, and its first character selects the loan type. Example:
                // DrAccount "A123" with type "L" looks up loan type "A" and stores "A123" as
                // DrLoanSerialNumber. DrAccount is then replaced with that type's LoanAccount;
                // with type "I" it gets InterestAccount instead. An empty account string makes
                // Substring throw.
                if (Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_INT) || Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_LNS))
                {
                    LoanTypes linterestdr = new LoanTypes().GetRecords(_mDAL,null,_tr.DrAccount.Substring(0, 1)).SingleOrDefault();
                    if (linterestdr == null || string.IsNullOrWhiteSpace(linterestdr.LoanTypeCode))
                        throw new LantaBexException("Invalid DR Loan Type");

                    _tr.DrLoanTypeCode = linterestdr.LoanTypeCode;

                    if (Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_LNS))
                    {
                        _tr.DrLoanSerialNumber = _tr.DrAccount;
                        _tr.DrLoanTypeCode = linterestdr.LoanTypeCode;
                        _tr.DrAccount = linterestdr.LoanAccount;
                    }
                    if (Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_INT))
                    {
                        _tr.DrLoanSerialNumber = _tr.DrAccount;
                        _tr.DrLoanTypeCode = linterestdr.LoanTypeCode;
                        _tr.DrAccount = linterestdr.InterestAccount;
                    }
                }
                // The credit side uses the same first-character loan type lookup and
                // serial/account swap as the debit side.
                if (Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_INT) || Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_LNS))
                {
                    LoanTypes linterestcr = new LoanTypes().GetRecords(_mDAL,null,_tr.CrAccount.Substring(0, 1)).SingleOrDefault();
                    if (linterestcr == null || string.IsNullOrWhiteSpace(linterestcr.LoanTypeCode))
                        throw new LantaBexException("Invalid CR Loan Type");

                    _tr.CrLoanTypeCode = linterestcr.LoanTypeCode;
                    if (Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_LNS))
                    {
                        _tr.CrLoanSerialNumber = _tr.CrAccount;
                        _tr.CrLoanTypeCode = linterestcr.LoanTypeCode;
                        _tr.CrAccount = linterestcr.LoanAccount;
                    }
                    if (Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_INT))
                    {
                        _tr.CrLoanSerialNumber = _tr.CrAccount;
                        _tr.CrLoanTypeCode = linterestcr.LoanTypeCode;
                        _tr.CrAccount = linterestcr.InterestAccount;
                    }
                }

                // The class code is always taken from the current settings, whatever the entry
                // carried.
                _tr.ClassCode = _saccoSettings.ClassCode;
          
                // For scheme ("S") sides, the account field holds the value SavingScheme is looked
                // up by. It is replaced by the scheme's ledger account, and the scheme code is
                // kept. This step never overlaps the loan step, since a side has only one type
                // code.
                if (Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_SCH))
                {
                    SavingScheme sd = new SavingScheme().GetRecords(_mDAL, _tr.DrAccount).SingleOrDefault();
                    if (sd == null)
                        throw new LantaBexException("Invalid DR Scheme");

                    _tr.DrAccount = sd.SchemeAccount;
                    _tr.DrSchemeCode = sd.SchemeCode;
                }

                if (Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_SCH))
                {
                    SavingScheme sc = new SavingScheme().GetRecords(_mDAL,_tr.CrAccount).SingleOrDefault();
                    if (sc == null)
                        throw new LantaBexException("Invalid CR Scheme");

                    _tr.CrAccount = sc.SchemeAccount;
                    _tr.CrSchemeCode = sc.SchemeCode;
                }

                // Each entry is saved into DBName as soon as it is resolved.
                SaveGeneralTransaction(_tr, DBName);
            }

            // True is returned whenever the loop completes; failures surface only as exceptions.
            return true;
        }//end SaveDrCrWin

        /// <summary>
        /// Performs the same validation, document numbering and per-entry resolution as
        /// SaveDrCrWin, step for step, saving each entry into DBName. A change to the mapping rules
        /// in one of the two methods would make them behave differently.
        /// </summary>
        public bool SaveDrCr(string DBName,string PeriodCode,string BranchCode, string UserName, List<GeneralTransactions> PostEntries)
        {
            if (Utils.StringIsNullOrWhiteSpace(DBName))
                throw new LantaBexException("Invalid DB Supplied");
            if (Utils.StringIsNullOrWhiteSpace(PeriodCode))
                throw new LantaBexException("Invalid Period Code Supplied");

            if (Utils.StringIsNullOrWhiteSpace(BranchCode))
                throw new LantaBexException("Invalid Branch Code Supplied");

            if (Utils.StringIsNullOrWhiteSpace(UserName))
                throw new LantaBexException("Invalid User Name Supplied");

            string LatestDB = _saccoSettings.LatestDB;
            string LatestPeriodCode = _saccoSettings.LatestPeriodCode;
            string LatestPeriodName = _saccoSettings.LatestPeriodName;
            string TRANSTYP_SCH = "S";
            string TRANSTYP_LNS = "L";
            string TRANSTYP_INT = "I";
            string TRANSTYP_OTH = "O";

            // The first entry is read without a count check, so an empty PostEntries throws here.
            string DocumentNo = GenerateMemberTransDocNo(PostEntries[0].DocumentType, DBName);
            string Narration="DR/CR: " + DocumentNo;

            for (int i = 0; i < PostEntries.Count; i++)
            {
                GeneralTransactions _tr = new GeneralTransactions();
                _tr = PostEntries[i];

                _tr.AppraisalUser = UserName;
                _tr.DocumentNo = DocumentNo;
                _tr.DrSchemeCode = null;
                _tr.CrSchemeCode = null;
                _tr.DrLoanSerialNumber = null;
                _tr.DrLoanTypeCode = null;
                _tr.CrLoanSerialNumber = null;
                _tr.CrLoanTypeCode = null;
                _tr.BranchCode = BranchCode;

                // A non-"O" side must resolve to a single member, and that member's employer code
                // and payroll number overwrite the supplied ones.
                if (!Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_OTH))
                {
                    SaccoMember _dm = (new SaccoMember().GetRecords(_mDAL, _tr.DrPayrollNo)).SingleOrDefault();
                    if (_dm == null || string.IsNullOrWhiteSpace(_dm.PayrollNo))
                        throw new LantaBexException("Invalid Member DR record");
                    
                    _tr.DrEmpCode = _dm.EmployerCode;
                    _tr.DrPayrollNo = _dm.PayrollNo;
                }

                if (!Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_OTH))
                {
                    SaccoMember _cm = (new SaccoMember().GetRecords(_mDAL, _tr.CrPayrollNo)).SingleOrDefault();
                    if (_cm == null || string.IsNullOrWhiteSpace(_cm.PayrollNo))
                        throw new LantaBexException("Invalid Member CR record");

                    _tr.CrEmpCode = _cm.EmployerCode;
                    _tr.CrPayrollNo = _cm.PayrollNo;
                }


                if (Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_INT) || Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_LNS))
                {
                    // The first character of the supplied account picks the loan type. The full
                    // value is kept as the loan serial number before the account is swapped for
                    // the loan or interest ledger account.
                    LoanTypes linterestdr = new LoanTypes().GetRecords(_mDAL,null,_tr.DrAccount.Substring(0, 1)).SingleOrDefault();
                    if (linterestdr == null || string.IsNullOrWhiteSpace(linterestdr.LoanTypeCode))
                        throw new LantaBexException("Invalid DR Loan Type");

                    _tr.DrLoanTypeCode = linterestdr.LoanTypeCode;

                    if (Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_LNS))
                    {
                        _tr.DrLoanSerialNumber = _tr.DrAccount;
                        _tr.DrLoanTypeCode = linterestdr.LoanTypeCode;
                        _tr.DrAccount = linterestdr.LoanAccount;
                    }
                    if (Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_INT))
                    {
                        _tr.DrLoanSerialNumber = _tr.DrAccount;
                        _tr.DrLoanTypeCode = linterestdr.LoanTypeCode;
                        _tr.DrAccount = linterestdr.InterestAccount;
                    }
                }
                if (Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_INT) || Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_LNS))
                {
                    // Credit loan and interest sides follow the same lookup and swap as the debit
                    // side.
                    LoanTypes linterestcr = new LoanTypes().GetRecords(_mDAL,null,_tr.CrAccount.Substring(0, 1)).SingleOrDefault();
                    if (linterestcr == null || string.IsNullOrWhiteSpace(linterestcr.LoanTypeCode))
                        throw new LantaBexException("Invalid CR Loan Type");

                    _tr.CrLoanTypeCode = linterestcr.LoanTypeCode;
                    if (Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_LNS))
                    {
                        _tr.CrLoanSerialNumber = _tr.CrAccount;
                        _tr.CrLoanTypeCode = linterestcr.LoanTypeCode;
                        _tr.CrAccount = linterestcr.LoanAccount;
                    }
                    if (Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_INT))
                    {
                        _tr.CrLoanSerialNumber = _tr.CrAccount;
                        _tr.CrLoanTypeCode = linterestcr.LoanTypeCode;
                        _tr.CrAccount = linterestcr.InterestAccount;
                    }
                }

                _tr.ClassCode = _saccoSettings.ClassCode;
          
                // A scheme side's account value is replaced with the scheme's ledger account, and
                // an unknown scheme throws.
                if (Utils.EqualsIgnoreCase(_tr.DrTransType, TRANSTYP_SCH))
                {
                    SavingScheme sd = new SavingScheme().GetRecords(_mDAL, _tr.DrAccount).SingleOrDefault();
                    if (sd == null)
                        throw new LantaBexException("Invalid DR Scheme");

                    _tr.DrAccount = sd.SchemeAccount;
                    _tr.DrSchemeCode = sd.SchemeCode;
                }

                if (Utils.EqualsIgnoreCase(_tr.CrTransType, TRANSTYP_SCH))
                {
                    SavingScheme sc = new SavingScheme().GetRecords(_mDAL,_tr.CrAccount).SingleOrDefault();
                    if (sc == null)
                        throw new LantaBexException("Invalid CR Scheme");

                    _tr.CrAccount = sc.SchemeAccount;
                    _tr.CrSchemeCode = sc.SchemeCode;
                }

                SaveGeneralTransaction(_tr, DBName);
            }

            return true;
        }//end SaveDrCr

        /// <summary>
        /// Rewrites an existing chart account and audits what changed. The old record must carry a
        /// sysCode, the new user code must pass IsAccountNumberValid, and the new name must be
        /// non-blank. A null NewAccount fails on its first property read. Both dates are converted
        /// to the MySQL form before the save.
        /// </summary>
        public bool SaveEditedAccount(AccountsList OldAccount, AccountsList NewAccount, string AuditName)
        {
            if (OldAccount == null)
                throw new LantaBexException("Invalid old A/C details");

            if (Utils.StringIsNullOrWhiteSpace(OldAccount.sysCode))
                throw new LantaBexException("Invalid old A/C details");
            // The old sysCode is captured first because the record is both written and re-read by
            // this key.
            string OldAccountCode=OldAccount.sysCode;
            if (!IsAccountNumberValid(NewAccount.UserCode))
                throw new LantaBexException("Invalid New Account Number " + NewAccount.UserCode);

            if (Utils.StringIsNullOrWhiteSpace(NewAccount.AccountName))
                throw new LantaBexException("Invalid New Account Name for " + NewAccount.UserCode);

            NewAccount.LastTrxDate = Utils.ConvertUserDateToMySQL(NewAccount.LastTrxDate);
            NewAccount.CreationDate = Utils.ConvertUserDateToMySQL(NewAccount.CreationDate);

            // update record
            NewAccount.SaveAsEdit(_mDAL, OldAccount.sysCode);
            // The record is re-read after the save, so the audit compares the old object against
            // what the database now holds rather than the submitted object.
            NewAccount = new AccountsList().GetRecords(_mDAL, OldAccountCode).SingleOrDefault();

            AuditManager _audit = new AuditManager(_mDAL, _saccoSettings);
            // The old and reloaded records are compared, with the two listed field names passed to
            // GetModifiedFields. The resulting list is written as one Masterfile EditRecs audit
            // entry.
            List<AuditTrailParams> mAuditParams = _audit.GetModifiedFields<AccountsList>(OldAccount, NewAccount, "WebPassword", "AndroPass");

            _audit.AuditLog(_mDAL, _saccoSettings, AuditName, "Masterfile", "EditRecs", "Account " + OldAccount.UserCode + " Changed: ", mAuditParams);

            return true;
        }//end SaveEditedAccount

        /// <summary>
        /// Generates a user code for a new account under HeaderAccount by replacing a numeric slice
        /// of the header's own user code. It works only when ClassCode is the BOSA module, the
        /// AutoGenerateSavingsAcc option is 'Y', and an 'ASAU' parameter row exists. Every other
        /// case throws the same "not set" error.
        /// </summary>
        public string GenerateNewAccountNo(Account HeaderAccount, string ClassCode)
        {
            int UserCodeFirstDigitEndsAt = 0;
            int UserCodeSecondDigitStartsAt = 0;

            if (HeaderAccount == null)
                throw new LantaBexException("Header Account is null while generating new account no");

            if (ClassCode == Utils.MODULE_BOSA)
            {
                using (DataTable dtOption = _mDAL.GetRecordsAsDataTable("SELECT Value FROM Main.OptionalSettings WHERE Setting = 'AutoGenerateSavingsAcc' AND Value='Y'"))
                {
                    if (dtOption.Rows.Count > 0)
                    {
                        using (DataTable _dtNoDigits = _mDAL.GetRecordsAsDataTable("SELECT MinDrAmt,DrRate FROM Main.ChequeWdrBeforeMatutity WHERE ParamType = 'ASAU'"))
                        {
                            if (_dtNoDigits.Rows.Count <= 0)
                                throw new LantaBexException("Parameters to generate account numbers not set");
                            else
                            {
                                // The MinDrAmt and DrRate columns of the 'ASAU' row are used as
                                // 1-based positions. The numeric slice starts at the first and
                                // ends just before the second, so its width is their difference.
                                UserCodeFirstDigitEndsAt = Convert.ToInt32(_dtNoDigits.Rows[0]["MinDrAmt"]);
                                UserCodeSecondDigitStartsAt = Convert.ToInt32(_dtNoDigits.Rows[0]["DrRate"]);
                            }
                        }
                    }
                    else
                        throw new LantaBexException("Parameters to generate account numbers not set");
                }
            }
            else
                throw new LantaBexException("Parameters to generate account numbers not set");

            int counter = 0;
            // Finds the highest number already in that slice among accounts whose sysCode starts
            // with the header's sysCode and a dash. This match includes deeper descendants as well
            // as direct children.
            string sql="SELECT MAX(CAST(MID(UserCode," + UserCodeFirstDigitEndsAt + "," + (UserCodeSecondDigitStartsAt - UserCodeFirstDigitEndsAt) + ") AS UNSIGNED)) AS LastNo FROM Main.AccountsList WHERE sysCode LIKE '" + HeaderAccount.AccountSysCode + "-%'";
            using (DataTable dtr = _mDAL.GetRecordsAsDataTable(sql))
            {
                string unext = "0";

                // With no matching accounts the maximum is NULL and the count starts from 0, so
                // the first code uses 1.
                if (dtr.Rows.Count > 0)
                    if (dtr.Rows[0]["LastNo"] != DBNull.Value)
                        unext = Convert.ToString(dtr.Rows[0]["LastNo"]);

                // Example with positions 4 and 7 and header user code "ABC000XY": the width is 3,
                // and a stored maximum of 12 gives 13, padded to "013". The prefix is Substring(0,
                // 3) = "ABC" and the suffix is Substring(6, 2) = "XY", so the result is
                // "ABC013XY".
                while (true)
                {
                    unext = (Convert.ToInt32(unext) + 1).ToString();
                    string opunext = unext;

                    //pad the numeric part with zeros so that it's the same size as the digits to replae
                    while (unext.Length < UserCodeSecondDigitStartsAt - UserCodeFirstDigitEndsAt)
                        unext = "0" + unext;

                    unext = HeaderAccount.UserCode.Substring(0, UserCodeFirstDigitEndsAt - 1) + unext +
                        HeaderAccount.UserCode.Substring(UserCodeSecondDigitStartsAt - 1, HeaderAccount.UserCode.Length - (UserCodeSecondDigitStartsAt - 1));


                    //lets make sure the generated user code doesnt exist
                    if (counter < 10 && new Account().GetAccount(_mDAL, unext, _saccoSettings.ClassCode) != null)
                    {
                        opunext = (Convert.ToInt32(opunext) + 1).ToString();
                        unext = opunext;
                        counter++;
                        continue;
                    }

                    break;
                }

                // After the retries run out, the last candidate is checked once more, and the
                // method throws rather than return a code that is already taken.
                if (new Account().GetAccount(_mDAL, unext, _saccoSettings.ClassCode) != null)
                    throw new LantaBexException("Failed to Generate Account");

                return unext;
            }
        }//end GenerateNewAccountNo

        /// <summary>
        /// Approves or rejects petty cash documents in DBName. Each supplied item contributes only
        /// its DocNo; the stored rows with that number are reloaded and each is updated by its
        /// RefID. An empty list, or a DocNo with no stored rows, changes nothing and raises no
        /// error, not even for an unknown action.
        /// </summary>
        public void ApproveRejectPettyCash(string DBName, List<PettyCash> lPettyCash,
             string UserName, string ApproveRejectAction, string RejectReason)
        {
            foreach (PettyCash _p in lPettyCash)
            {
                List<PettyCash> _Resultset;
                _Resultset = new PettyCash().GetRecords(_mDAL, DBName, null, _p.DocNo, null, null, null, null, null, false);
                foreach(PettyCash pCash in _Resultset)
                {
                    if (Utils.EqualsIgnoreCase(ApproveRejectAction, "Approve"))
                    {
                        pCash.Status = "Approved";
                        pCash.ApprovalDate = _serverDateTime.DateInMySQLFormat;
                        pCash.ApprovalUser = UserName;
                        pCash.RejectionReason = "";

                        //make sure approval user is not the capture user
                        if (_mDAL.ExecuteQuery("UPDATE " + DBName + ".PettyCash SET Status='" + Utils.ReplaceChars(pCash.Status) + "'," +
                            "ApprovalDate='" + Utils.ReplaceChars(pCash.ApprovalDate) + "'," +
                            "ApprovalUser='" + Utils.ReplaceChars(pCash.ApprovalUser) + "' " +
                            "WHERE CaptureUser<>'" + Utils.ReplaceChars(pCash.ApprovalUser) + "' AND Posted<>'Y' AND (Status='Appraised' OR Status='Approved' OR Status='Rejected') AND RefID='" + Utils.ReplaceChars(pCash.RefID) + "'") != 1)
                            throw new LantaBexException("Failed to Change Petty Cash  Status for DocNo " + pCash.DocNo + ", Ref ID " + pCash.RefID + ". Check maker/checker or Transaction might be already posted");

                    }//end approved

                    else if (Utils.EqualsIgnoreCase(ApproveRejectAction, "Reject"))
                    {
                        // Rejection accepts only one supplied document. This is checked on the
                        // first stored row, before any rejection is written.
                        if (lPettyCash.Count > 1)
                            throw new LantaBexException("Specify one document at a time to reject");
                        
                        pCash.Status = "Rejected";
                        pCash.ApprovalDate = _serverDateTime.DateInMySQLFormat;
                        pCash.ApprovalUser = UserName;
                        pCash.RejectionReason = RejectReason;

                        // The reject UPDATE also writes RejectionReason. It keeps the posted and
                        // status guards but does not compare CaptureUser.
                        if (_mDAL.ExecuteQuery("UPDATE " + DBName + ".PettyCash SET Status='" + Utils.ReplaceChars(pCash.Status) + "'," +
                            "ApprovalDate='" + Utils.ReplaceChars(pCash.ApprovalDate) + "'," +
                            "ApprovalUser='" + Utils.ReplaceChars(pCash.ApprovalUser) + "',RejectionReason='" + Utils.ReplaceChars(pCash.RejectionReason) + "' " +
                            "WHERE Posted<>'Y' AND (Status='Appraised' OR Status='Approved' OR Status='Rejected') AND RefID='" + Utils.ReplaceChars(pCash.RefID) + "'") != 1)
                            throw new LantaBexException("Failed to Change Petty Cash  Status for DocNo " + pCash.DocNo + ", Ref ID " + pCash.RefID + ". Transaction might be already posted");
                    }//end rejected
                    else
                        throw new LantaBexException("Invalid Approve/Reject Action");
                }//for each petty cash
            }//end for each

            return;
        }//end ApproveRejectPettyCash
    }//end of class
}
