/*
 * Reads M-PESA account settings and resolves an incoming transaction's beneficiary account to a
 * destination record. C2BAccount.GetRecords picks one of two settings tables by a global flag. It
 * returns each settings row as an object holding the user code and system code of the control,
 * commission and disbursement accounts. C2BDestinationAccount is built once with a DAL and
 * settings. ProcessDestination then runs a chain of lookups on transaction.beneficiary_account and
 * stops at the first hit. It stores what it found in its own properties and returns the same
 * instance, so callers read DestinationFound, the found records and ErrorMessage from the returned
 * object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LantaBex.Common.Data
{
    public class C2BAccount
    {
        public string C2BControlAccUserCode { get; set; } = "";
        public string C2BControlAccSysCode { get; set; } = "";
        public string CommsAccUserCode { get; set; } = "";
        public string CommsAccSysCode { get; set; } = "";
        public string C2BDisbursementAccUserCode { get; set; } = "";
        public string C2BDisbursementAccSysCode { get; set; } = "";
        public string PaybillNo { get; set; } = "";
        public C2BAccount() { }

        public List<C2BAccount> GetRecords(DAL mDAL, string paybillNo)
        {
            string sql = "";
            // When the flag is false, settings come from Main.MPESASettings, joined three times to
            // Main.AccountsList on class code plus user code. This gives each of the control
            // (SaccoAcc), commission (SoalAcc) and disbursement account codes its system code. A
            // LEFT JOIN with no matching account leaves the system code NULL, which is read later
            // as "".
            if (!Utilities.Utils.bolIsSaccoPrinonor)
            {
                sql = "select PaybillNo,SaccoAcc as MPESAControlAcc,B.SysCode as MPESAControlSysCode,SoalAcc as MPESACommissionAcc,C.SysCode as MPESACommissionSysCode,A.DisbursementAcc AS DisbursementAccUserCode,D.SysCode AS DisbursementAccSysCode  FROM Main.MPESASettings A left join Main.AccountsList B on A.ClassCode = B.ClassCode AND A.SaccoAcc = B.UserCode LEFT JOIN Main.AccountsList C on A.ClassCode = C.ClassCode AND A.SoalAcc = C.UserCode LEFT JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.DisbursementAcc=D.UserCode WHERE A.PaybillNo IS NOT NULL ";
                // A null or blank paybillNo skips the filter and returns every paybill. The GROUP
                // BY then collapses rows that share a paybill number into one.
                if (!Utilities.Utils.StringIsNullOrWhiteSpace(paybillNo))
                {
                    sql += " AND A.PaybillNo='" + Utilities.Utils.ReplaceChars(paybillNo) + "' ";
                }
                sql += " GROUP BY A.PaybillNo ";
                sql += " ORDER BY RowID ASC ";
            }
            else
            {
                // This table has no paybill or disbursement account, so those columns are selected
                // as empty literals. The aliases match the first query's, so one mapping loop
                // reads both. paybillNo is not applied here, and rows are grouped by control
                // account with no ordering.
                sql = "SELECT '' AS PaybillNo,A.ClassCode,A.ControlAccount AS MPESAControlAcc,B.SysCode AS MPESAControlSysCode,A.CommissionAccount AS MPESACommissionAcc,C.SysCode AS MPESACommissionSysCode,'' AS DisbursementAccUserCode,'' AS DisbursementAccSysCode FROM Main.MBankingSettings A LEFT JOIN Main.AccountsList B ON A.ClassCode=B.ClassCode AND A.ControlAccount=B.UserCode LEFT JOIN Main.AccountsList C ON A.ClassCode=C.ClassCode AND A.CommissionAccount=C.UserCode WHERE ControlAccount IS NOT NULL GROUP BY A.ControlAccount ";

            }
            using (DataTable dt = mDAL.GetRecordsAsDataTable(sql))
            {
                List<C2BAccount> list = new List<C2BAccount>();
                foreach (DataRow dr in dt.Rows)
                {
                    C2BAccount xC2BAcc = new C2BAccount();
                    // Column aliases such as MPESAControlAcc map onto the differently named
                    // properties. NULLs become empty strings, matching the properties' defaults.
                    xC2BAcc.C2BControlAccUserCode = Convert.ToString(dr["MPESAControlAcc"] == DBNull.Value ? "" : dr["MPESAControlAcc"]);
                    xC2BAcc.C2BControlAccSysCode = Convert.ToString(dr["MPESAControlSysCode"] == DBNull.Value ? "" : dr["MPESAControlSysCode"]);
                    xC2BAcc.CommsAccUserCode = Convert.ToString(dr["MPESACommissionAcc"] == DBNull.Value ? "" : dr["MPESACommissionAcc"]);
                    xC2BAcc.CommsAccSysCode = Convert.ToString(dr["MPESACommissionSysCode"] == DBNull.Value ? "" : dr["MPESACommissionSysCode"]);
                    xC2BAcc.C2BDisbursementAccUserCode = Convert.ToString(dr["DisbursementAccUserCode"] == DBNull.Value ? "" : dr["DisbursementAccUserCode"]);
                    xC2BAcc.C2BDisbursementAccSysCode = Convert.ToString(dr["DisbursementAccSysCode"] == DBNull.Value ? "" : dr["DisbursementAccSysCode"]);
                    xC2BAcc.PaybillNo = Convert.ToString(dr["PaybillNo"] == DBNull.Value ? "" : dr["PaybillNo"]);
                    list.Add(xC2BAcc);
                }
                return list;
            }
        }
    }
    public class C2BDestinationAccount
    {
        /// <summary>
        /// False until a lookup in ProcessDestination succeeds, and reset at the start of every
        /// call.
        /// </summary>
        public bool DestinationFound { get; private set; }
        /// <summary>
        /// Destination member Record
        /// </summary>
        public SaccoMember DestinationMember { get; private set; }
        /// <summary>
        /// Loan in service Record
        /// </summary>
        public LoansInService LoanInService { get; set; }
        /// <summary>
        /// Destination Savings Scheme
        /// </summary>
        public SavingScheme BOSAScheme { get; set; }
        /// <summary>
        /// FOSA Account Record
        /// </summary>
        public MemberAccount FOSAAccount { get; set; }
        /// <summary>
        /// Destination account short code Record
        /// </summary>
        public CustomerAccountsShortCode ShortCode { get; set; }
        /// <summary>
        /// Beneficiary member Record
        /// </summary>
        public SaccoMember BeneficiaryMemRec { get; set; }
        /// <summary>
        /// Set only by the catch in ProcessDestination and not cleared between calls. devMessage
        /// appends the stack trace with no separator.
        /// </summary>
        public string ErrorMessage { get; private set; } = "";
        public string devMessage { get; private set; } = "";
        private string OrigiBeneficiaryAcc { get; set; } = "";
        private string Description { get; set; } = "";

        private string UserDescription = "";

        private SaccoSettings saccoSettings;
        private DAL mDAL;
        /// <summary>
        /// Points at this instance, so every return in ProcessDestination hands back the object
        /// whose properties it just set.
        /// </summary>
        private C2BDestinationAccount destination;

        public C2BDestinationAccount(DAL MDAL, SaccoSettings _saccoSettings)
        {
            this.saccoSettings = _saccoSettings;
            this.mDAL = MDAL;
            this.destination = this;
        }

        /// <summary>
        /// Tries these lookups in order: a loan in service keyed by the beneficiary account; a
        /// customer short code; for values containing '#', the part before the first '#' as a short
        /// code and then as a member account; the whole value as a member account, first with the
        /// seventh lookup argument false and then true; and finally the '#' part again with both
        /// argument values. The first hit sets DestinationFound and returns. Only DestinationFound
        /// is reset per call, so the other properties keep values from earlier calls on the same
        /// instance.
        /// </summary>
        public C2BDestinationAccount ProcessDestination(mbanking_transactions transaction)
        {
            try
            {
                SaccoMember memRec = null;
                MemberAccount memberAccount = null;
                //Destination accounts is the member FundsTransfer Account or SaccoAccount
                string DestinationAccount = transaction.beneficiary_account;
                DestinationFound = false;

                // A null or blank beneficiary returns at once with DestinationFound false.
                if (Utilities.Utils.StringIsNullOrWhiteSpace(transaction.beneficiary_account))
                {
                    return destination;
                }
                //Check Loans Deposit if Exists
                var memberLoanExists = new LoansInService().GetRecords(mDAL, transaction.beneficiary_account).SingleOrDefault();
                if (memberLoanExists != null)
                {
                    DestinationFound = true;
                    // The member is found by the loan's member number, not by the beneficiary
                    // value.
                    memRec = new SaccoMember().GetRecords(mDAL, memberLoanExists.MemberNumber).SingleOrDefault();
                    this.LoanInService = memberLoanExists;
                    this.DestinationMember = memRec;
                    return destination;
                }

                CustomerAccountsShortCode accountShortCode = new CustomerAccountsShortCode().GetRecords(mDAL, DestinationAccount, "").SingleOrDefault();
                if (accountShortCode != null)
                {
                    DestinationFound = true;
                    // The short code's AccountNo is looked up, not the beneficiary value.
                    // DestinationFound is already true here, even if no account or member is
                    // found, which leaves FOSAAccount or DestinationMember null.
                    memberAccount = new MemberAccount(this.saccoSettings).GetRecords(mDAL, accountShortCode.AccountNo, Utilities.Utils.MODULE_BOSA, true, "", "", true, "").SingleOrDefault();
                    this.ShortCode = accountShortCode;
                    this.FOSAAccount = memberAccount;
                    if (memberAccount != null)
                    {
                        this.DestinationMember = new SaccoMember().GetMemberRecords(mDAL, "", memberAccount.EmployerCode, memberAccount.PayrollNo).SingleOrDefault();
                    }
                    return destination;
                }
                //Check whether Destination is FOSA
                else if (!DestinationFound && DestinationAccount.Contains("#"))
                {
                    // For "12345#rent", strAccount is "12345" and Description becomes "rent". Text
                    // after a second '#' is dropped. Index 1 always exists because the value
                    // contains '#'.
                    string[] strDescription = DestinationAccount.Split('#');
                    string strAccount = strDescription[0];
                    // An empty part before '#', as in "#rent", ends the search with nothing found.
                    if (Utilities.Utils.StringIsNullOrWhiteSpace(strAccount))
                    {
                        return destination;
                    }
                    Description = strDescription[1];
                    CustomerAccountsShortCode accountShortCode2 = new CustomerAccountsShortCode().GetRecords(mDAL, strAccount, "").SingleOrDefault();
                    if (accountShortCode2 != null)
                    {
                        DestinationFound = true;
                        // This lookup uses the account number alone, unlike the filtered overload
                        // in the plain short-code branch above.
                        FOSAAccount = new MemberAccount(this.saccoSettings).GetRecords(mDAL, accountShortCode2.AccountNo).SingleOrDefault();
                        this.ShortCode = accountShortCode2;
                        if (FOSAAccount != null)
                        {
                            this.DestinationMember = new SaccoMember().GetMemberRecords(mDAL, "", FOSAAccount.EmployerCode, FOSAAccount.PayrollNo).SingleOrDefault();
                        }
                        return destination;
                    }
                    if (!DestinationFound)
                    {
                        memberAccount = new MemberAccount(this.saccoSettings).GetRecords(mDAL, strAccount, Utilities.Utils.MODULE_BOSA, true, "", "", true, "").SingleOrDefault();
                        if (memberAccount != null)
                        {
                            DestinationFound = true;
                            this.FOSAAccount = memberAccount;
                            this.DestinationMember = new SaccoMember().GetMemberRecords(mDAL, "", memberAccount.EmployerCode, memberAccount.PayrollNo).SingleOrDefault();
                            return destination;
                        }
                    }
                }
                // A match here sets DestinationMember but leaves FOSAAccount unset. The next
                // lookup differs only in passing true as the seventh argument, and it does set
                // FOSAAccount.
                memberAccount = new MemberAccount(this.saccoSettings).GetRecords(mDAL, transaction.beneficiary_account, Utilities.Utils.MODULE_BOSA, true, "", "", false, "").SingleOrDefault();
                if (memberAccount != null)
                {
                    DestinationFound = true;
                    this.DestinationMember = new SaccoMember().GetMemberRecords(mDAL, "", memberAccount.EmployerCode, memberAccount.PayrollNo).SingleOrDefault();
                    return destination;
                }
                if (memberAccount == null)//fundstransfer
                {
                    memberAccount = new MemberAccount(this.saccoSettings).GetRecords(mDAL, transaction.beneficiary_account, Utilities.Utils.MODULE_BOSA, true, "", "", true, "").SingleOrDefault();
                    if (memberAccount != null)
                    {
                        DestinationFound = true;
                        this.FOSAAccount = memberAccount;
                        this.DestinationMember = new SaccoMember().GetMemberRecords(mDAL, "", memberAccount.EmployerCode, memberAccount.PayrollNo).SingleOrDefault();
                        return destination;
                    }
                }
                // Reached only when the '#' branch above found neither a short code nor an account
                // with the true flag. This block retries the part before '#' with the false flag
                // and then with true again.
                if (!DestinationFound && transaction.beneficiary_account.Contains("#"))
                {
                    string[] strDescription = transaction.beneficiary_account.Split('#');
                    string strAccount = strDescription[0];
                    this.Description = strDescription[1];
                    if (Utilities.Utils.StringIsNullOrWhiteSpace(strAccount))
                    {
                        return null;
                    }
                    memberAccount = new MemberAccount(this.saccoSettings).GetRecords(mDAL, strAccount, Utilities.Utils.MODULE_BOSA, true, "", "", false, "").SingleOrDefault();
                    if (memberAccount != null)
                    {
                        DestinationFound = true;
                        this.FOSAAccount = memberAccount;
                        this.DestinationMember = new SaccoMember().GetMemberRecords(mDAL, "", memberAccount.EmployerCode, memberAccount.PayrollNo).SingleOrDefault();
                        return destination;
                    }
                    if (!DestinationFound)
                    {
                        memberAccount = new MemberAccount(this.saccoSettings).GetRecords(mDAL, strAccount, Utilities.Utils.MODULE_BOSA, true, "", "", true, "").SingleOrDefault();
                        if (memberAccount != null)
                        {
                            DestinationFound = true;
                            this.FOSAAccount = memberAccount;
                            this.DestinationMember = new SaccoMember().GetMemberRecords(mDAL, "", memberAccount.EmployerCode, memberAccount.PayrollNo).SingleOrDefault();
                            return destination;
                        }
                    }
                }
                return destination;
            }
            catch (Exception ex)
            {
                // Errors are recorded rather than thrown. DestinationFound and any properties set
                // before the failure keep their values, so a non-empty ErrorMessage is what marks
                // the failed call.
                destination.ErrorMessage = ex.Message;
                destination.devMessage = ex.Message + ex.StackTrace?.ToString();
                return destination;
            }
        }

    }
}
