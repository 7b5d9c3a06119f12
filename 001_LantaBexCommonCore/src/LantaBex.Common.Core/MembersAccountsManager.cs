/*
 * Creates, edits and reads member customer accounts in a member savings ledger, keeping each
 * member account row, its chart-of-accounts entry and its links to members in step. Every method
 * works through the DAL, settings, server clock and financial period list given to the
 * constructor, and most build SQL text with values passed through Utils.ReplaceChars.
 * CreateMemberAccount is the main path: it checks the account type, runs
 * ProcessFixedDepositResults for fixed deposit types before anything is written, then either edits
 * or inserts the account, relinks its members, may set a member's default account through
 * SetMemberDefaultAccount, and may post a funding transfer once GetCustomerAccAvailableBalance
 * shows enough money. Dates read back from stored records are in the user's format and are
 * converted to MySQL form before every SaveAsEdit. New accounts start Suspended and become usable
 * only through ChangeCustomerAccountStatus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    /// <summary>
    /// Holds no state of its own beyond the collaborators passed in; each public call loads what it
    /// needs fresh from the database, so one instance can serve many calls as long as the settings
    /// (class code, latest database and period) stay current.
    /// </summary>
    public class MembersAccountsManager
    {
        /// <summary>
        /// Supplies the ClassCode used to scope lookups and new rows, the user DateFormat for date
        /// conversion, and the latest database, period code and period name used for balances and
        /// postings.
        /// </summary>
        private SaccoSettings _saccoSettings;
        /// <summary>
        /// Source of the server's current date in MySQL form, used to stamp opening, activation and
        /// posting dates instead of the client clock.
        /// </summary>
        private ServerDateTime _serverDateTime;
        /// <summary>
        /// Shared data access object; every query, insert and update in this class goes through it.
        /// </summary>
        private DAL _mDAL;
        /// <summary>
        /// Financial periods handed on unchanged to each Accounting helper this class creates.
        /// </summary>
        private List<FinancialYearsAndMonths> _AllFinPeriods;

        /// <summary>
        /// Only stores the four collaborators; no validation or database access happens here, so a
        /// null argument surfaces only when a method first uses it.
        /// </summary>
        public MembersAccountsManager(DAL _mDAL, SaccoSettings _saccoSettings, ServerDateTime serverDateTime, List<FinancialYearsAndMonths> ListOfAllFinancialPeriods)
        {
            this._saccoSettings = _saccoSettings;
            this._serverDateTime = serverDateTime;
            this._mDAL = _mDAL;
            this._AllFinPeriods = ListOfAllFinancialPeriods;
        }

        /// <param name="AccNo"></param>
        /// <param name="member"></param>
        /// <returns>no of rows afffected</returns>
        private int SetMemberDefaultAccount(string AccNo, SaccoMember member)
        {
            // The savings check is a database lookup on the account's type, so an account number
            // that does not exist at all is rejected with the same message as one of the wrong
            // type.
            if (!this.IsSavingsCustomerAccount(AccNo))
                throw new LantaBexException(AccNo + " cannot be a default account because its not a valid  savings account type");

            // Writes the account number into SalaryAccount for the single member identified by
            // EmployerCode and PayrollNo; callers treat a result above zero as success and only
            // then write an audit entry.
            return this._mDAL.ExecuteQuery("UPDATE Main.MembersMasterFile SET SalaryAccount='" + Utils.ReplaceChars(AccNo) + "' WHERE EmployerCode='" + Utils.ReplaceChars(member.EmployerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(member.PayrollNo) + "'", System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <param name="AccNo"></param>
        /// <param name="member"></param>
        /// <returns>no of rows afffected</returns>
        private int UnSetMemberDefaultAccount(string AccNo, SaccoMember member)
        {
            // Clears SalaryAccount only when it currently equals AccNo for this member, so a
            // member whose default is a different account keeps that default untouched.
            return this._mDAL.ExecuteQuery("UPDATE Main.MembersMasterFile SET SalaryAccount=NULL WHERE SalaryAccount='" + Utils.ReplaceChars(AccNo) + "' AND EmployerCode='" + Utils.ReplaceChars(member.EmployerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(member.PayrollNo) + "'", System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// change a member account status
        /// </summary>
        /// <param name="AccountNo"></param>
        /// <param name="NewStatus"></param>
        /// <returns></returns>
        /// <param Name="Reason"></param>
        public bool ChangeCustomerAccountStatus(string AccountNo, string NewStatus, string Reason, string AuditName)
        {
            // NewStatus must be non-blank; it is matched case-insensitively below against the
            // Active, Suspended and Closed constants.
            if (Utils.StringIsNullOrWhiteSpace(NewStatus))
                throw new LantaBexException("Provide a valid account no");

            // A blank but non-null AccountNo passes this check and is caught by the lookup below,
            // which then finds no record.
            if (AccountNo == null)
                throw new LantaBexException("Account not found ");

            // SingleOrDefault returns null when no record matches and throws if the lookup returns
            // more than one row for the number.
            var memberAccount = new MemberAccount(this._saccoSettings).GetRecords(this._mDAL, AccountNo).SingleOrDefault();

            if (memberAccount == null)
                throw new LantaBexException("Account not found " + AccountNo);

            // The ledger record is found by the member account's AccountSysCode, not by its
            // account number, so both records must agree on that code for the status change to
            // reach the ledger.
            var IChartAccountRec = new AccountsList().GetRecords(this._mDAL, memberAccount.AccountSysCode).SingleOrDefault();

            // Each status branch sets the member account status and the ledger flags Transacting
            // and Active together, so the two records never disagree after a successful save.
            if (Utils.EqualsIgnoreCase(NewStatus, Utils.MemberAccountStatus_Active))
            {
                //cannot activate an account that you created
                if (memberAccount.Status == Utils.MemberAccountStatus_Suspended && Utils.EqualsIgnoreCase(memberAccount.CreatedBy, AuditName))
                    throw new LantaBexException("You cannot activate an account that you created");

                // Reaching this point means either the account was not Suspended or the caller did
                // not create it; the creator check compares Status with == and so depends on its
                // exact casing. Activation stamps the caller and the server date, and opens the
                // ledger account for postings.
                memberAccount.Status = Utils.MemberAccountStatus_Active;
                memberAccount.ActivatedBy = AuditName;
                memberAccount.ActivatedDate = this._serverDateTime.DateInMySQLFormat;
                IChartAccountRec.Transacting = true;
                IChartAccountRec.Active = true;
            }
            else if (Utils.EqualsIgnoreCase(NewStatus, Utils.MemberAccountStatus_Suspended))
            {
                // Suspension leaves ActivatedBy and ActivatedDate as they were and only blocks
                // postings on the ledger account.
                memberAccount.Status = Utils.MemberAccountStatus_Suspended;
                IChartAccountRec.Transacting = false;
                IChartAccountRec.Active = false;
            }
            else if (Utils.EqualsIgnoreCase(NewStatus, Utils.MemberAccountStatus_Closed))
            {
                //closing an account is a complicated process, not yet implemented
                memberAccount.Status = Utils.MemberAccountStatus_Closed;
                IChartAccountRec.Transacting = false;
                IChartAccountRec.Active = false;
                throw new NotImplementedException();
            }
            else
                throw new LantaBexException("Invalid new Status + " + NewStatus);

            //convert user dates back to mysqldates, prevent reversing of null values
            memberAccount.DateOfLastDeposit = Utils.ConvertUserDateToMySQL(memberAccount.DateOfLastDeposit);
            // Each stored date is converted in place; this overload takes no format argument,
            // unlike the calls in CreateMemberAccount that pass the settings' DateFormat.
            memberAccount.DateOfLastWithdrawal = Utils.ConvertUserDateToMySQL(memberAccount.DateOfLastWithdrawal);
            memberAccount.ActivatedDate = Utils.ConvertUserDateToMySQL(memberAccount.ActivatedDate);
            memberAccount.InterestStartDate = Utils.ConvertUserDateToMySQL(memberAccount.InterestStartDate);
            memberAccount.MaturityDate = Utils.ConvertUserDateToMySQL(memberAccount.MaturityDate);
            memberAccount.OpenningDate = Utils.ConvertUserDateToMySQL(memberAccount.OpenningDate);

            // The ledger record's own dates need the same conversion before it is saved back, or
            // the edit would write user-format text into those columns.
            IChartAccountRec.CreationDate = Utils.ConvertUserDateToMySQL(IChartAccountRec.CreationDate);
            IChartAccountRec.LastTrxDate = Utils.ConvertUserDateToMySQL(IChartAccountRec.LastTrxDate);

            // The member account is saved first, keyed by its number and class code, then the
            // ledger record by its system code; both saves complete before the audit entry is
            // written.
            memberAccount.SaveAsEdit(this._mDAL, memberAccount.AccountNo, memberAccount.ClassCode);
            IChartAccountRec.SaveAsEdit(this._mDAL, memberAccount.AccountSysCode);

            // The audit text records NewStatus exactly as the caller passed it, not the normalised
            // constant stored on the account.
            new AuditManager(this._mDAL, this._saccoSettings).AuditLog(AuditName, "Chart of Accounts", "EditRecs", "Changed Customer A/C Status to " + NewStatus, "", "", "");
            // There is no false return; every failure path above throws instead.
            return true;
        }

        /// <summary>
        /// calculate the results of a fixed deposit
        /// </summary>
        /// <param name="accDetails"></param>
        /// <returns></returns>
        public FixedDepositResult ProcessFixedDepositResults(CustomerAccountMgrInputs accDetails)
        {
            // Everything computed here is returned and nothing is written to the database, so
            // callers can preview a contract or feed the result into CreateMemberAccount.
            FixedDepositResult r = new FixedDepositResult();

            // The principal must be strictly positive; zero is rejected, unlike fees and tax rate
            // which may be zero.
            if (!Utils.IsPositiveDecimal(accDetails.ContractAmount))
                throw new LantaBexException("Invalid Contract Amount");
            r.InitialPrincipalRequired = Convert.ToDecimal(accDetails.ContractAmount);

            // Processing fees may be zero; a positive fee may later be waived to zero if the
            // interest cannot cover it.
            if (!Utils.IsPositiveDecimalOrZero(accDetails.ProcessingFees))
                throw new LantaBexException("Invalid Processing Fees Amount");
            r.ProcessingFees = Convert.ToDecimal(accDetails.ProcessingFees);

            // The rate is a percentage per interest period, e.g. 12 means 12 percent per
            // ContractInterestType unit, and must be above zero.
            if (!Utils.IsPositiveDecimal(accDetails.ContractInterestRate))
                throw new LantaBexException("Invalid Interest rate");
            r.InterestRate = Convert.ToDecimal(accDetails.ContractInterestRate);

            // The duration is a whole number of ContractDurationType units; decimals and zero are
            // rejected.
            if (!Utils.IsPositiveInteger(accDetails.ContractDuration))
                throw new LantaBexException("Invalid Contract Duration");
            r.InterestDuration = Convert.ToInt32(accDetails.ContractDuration);

            if (!Utils.IsPositiveDecimalOrZero(accDetails.ContractTaxRate))
                throw new LantaBexException("Invalid Contract Tax Rate");
            r.TaxRate = Convert.ToDecimal(accDetails.ContractTaxRate);
            // Together with the check above, the tax rate is held to the range 0 to 100 percent
            // inclusive.
            if (r.TaxRate > 100)
                throw new LantaBexException("Invalid tax Rate");

            // The start date must parse in the settings' DateFormat and stays in that user format
            // on the result; CreateMemberAccount converts it to MySQL form when saving.
            if (!Utils.IsValidUserDate(accDetails.ContractStartDate, this._saccoSettings.DateFormat))
                throw new LantaBexException("Invalid Contract Date");
            r.InterestStartDate = accDetails.ContractStartDate;

            if (!Utils.IsPositiveInteger(accDetails.ContractDuration))
                throw new LantaBexException("Invalid Contract Duration");
            r.InterestDuration = Convert.ToInt32(accDetails.ContractDuration);

            // Duration units are plural (YEARS, MONTHS, DAYS) and matched case-insensitively; any
            // other value stops the calculation.
            if (!Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "YEARS") && !Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "MONTHS") && !Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "DAYS"))
                throw new LantaBexException("Invalid Contract duration type. Specify Years/Months/Days");
            r.InterestDurationType = Utils.ToTitleCase(accDetails.ContractDurationType);

            // The maturity date is the start date moved forward by the duration in its unit, e.g.
            // a start date plus 6 Months, and is returned in the user date format.
            r.MaturityDate = Utils.GetFutureDate(this._saccoSettings.DateFormat, accDetails.ContractStartDate, r.InterestDuration.ToString(), r.InterestDurationType);

            // Interest units are singular (YEAR, MONTH, DAY), unlike the plural duration units
            // checked above.
            if (!Utils.EqualsIgnoreCase(accDetails.ContractInterestType, "YEAR") && !Utils.EqualsIgnoreCase(accDetails.ContractInterestType, "MONTH") && !Utils.EqualsIgnoreCase(accDetails.ContractInterestType, "DAY"))
                throw new LantaBexException("Invalid Contract Interest type. Specify Year/Month/Day");

            r.InterestIsPer = Utils.ToTitleCase(accDetails.ContractInterestType);

            if (!Utils.EqualsIgnoreCase(accDetails.ContractMethod, "simple") && !Utils.EqualsIgnoreCase(accDetails.ContractMethod, "compound"))
                throw new LantaBexException("Invalid Contract Interest Method. Specify Simple/Compound");

            // Only "simple" selects simple interest; "compound" is the only other accepted value,
            // so false here always means compound.
            r.UseSimpleInterest = Utils.EqualsIgnoreCase(accDetails.ContractMethod, "simple");

            decimal InterestComputed = 0m, AdjustedInterestIs = 0m;
            r.InterestRate = Convert.ToDecimal(accDetails.ContractInterestRate);

            // Rescales the rate from its own unit to the duration's unit so that one period equals
            // one duration unit. Example: 12 per YEAR with MONTHS gives 12 × 1/12 = 1 per month; 5
            // per MONTH with YEARS gives 60 per year. A month counts as 30 days and a year as 365
            // days when days are involved.
            if (Utils.EqualsIgnoreCase(accDetails.ContractInterestType, "YEAR"))
            {
                if (Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "YEARS"))
                    AdjustedInterestIs = r.InterestRate;

                if (Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "MONTHS"))
                    AdjustedInterestIs = r.InterestRate * ((decimal)1 / 12);

                if (Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "DAYS"))
                    AdjustedInterestIs = r.InterestRate * ((decimal)1 / 365);
            }
            else if (Utils.EqualsIgnoreCase(accDetails.ContractInterestType, "MONTH"))
            {
                if (Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "YEARS"))
                    AdjustedInterestIs = r.InterestRate * (decimal)12;

                if (Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "MONTHS"))
                    AdjustedInterestIs = r.InterestRate * (decimal)1;

                if (Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "DAYS"))
                    AdjustedInterestIs = r.InterestRate * ((decimal)1 / 30);
            }
            else if (Utils.EqualsIgnoreCase(accDetails.ContractInterestType, "DAY"))
            {
                if (Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "YEARS"))
                    AdjustedInterestIs = r.InterestRate * (decimal)365;

                if (Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "MONTHS"))
                    AdjustedInterestIs = r.InterestRate * (decimal)30;

                if (Utils.EqualsIgnoreCase(accDetails.ContractDurationType, "DAYS"))
                    AdjustedInterestIs = r.InterestRate * (decimal)1;
            }

            // Simple interest is principal × periods × adjusted rate / 100. Example: 10,000 at 12
            // per YEAR for 6 MONTHS gives an adjusted rate of 1 and interest 10,000 × 6 × 0.01 =
            // 600. Compound interest is principal × (1 + rate/100)^periods − principal, here
            // 10,000 × 1.01^6 − 10,000 ≈ 615.20, computed through double so small rounding
            // differences can appear.
            if (r.UseSimpleInterest)
                InterestComputed = (r.InitialPrincipalRequired * r.InterestDuration) * (AdjustedInterestIs / 100m);
            else
                InterestComputed = (r.InitialPrincipalRequired * Convert.ToDecimal(Math.Pow(Convert.ToDouble(1 + (AdjustedInterestIs / 100m)), Convert.ToDouble(r.InterestDuration)))) - r.InitialPrincipalRequired;

            //no negative interest
            if (InterestComputed < 0)
                InterestComputed = 0;

            // Gross interest, tax and net interest are kept separately on the result so the saved
            // account records all three.
            r.ComputedInterest = InterestComputed;
            // Tax is a straight percentage of gross interest. Example: 600 interest at a 10
            // percent tax rate gives 60 tax and 540 net.
            r.ComputedTax = InterestComputed * (r.TaxRate / 100m);
            r.ComputedNetInterest = InterestComputed - r.ComputedTax;

            // Fees are taken from net interest only when net interest is strictly larger;
            // otherwise the fee is recorded as zero. Example: net 540 with fees 100 leaves 440;
            // net 540 with fees 600, or exactly 540, leaves net 540 and fees 0.
            if (r.ComputedNetInterest > r.ProcessingFees)
                r.ComputedNetInterest -= r.ProcessingFees;
            else
                r.ProcessingFees = 0;

            // Keeps the returned net interest at zero or above whatever the inputs.
            if (r.ComputedNetInterest < 0)
                r.ComputedNetInterest = 0;

            // WithdrawalBeforeMaturityDateCharges is not set in this method, so the result carries
            // that property's default into the saved account.
            return r;
        }

        /// <summary>
        ///update or create a member account
        /// </summary>
        /// <param name="accDetails"></param>
        /// <param name="accDetails.AccountTypeCode"></param>
        /// <param name="accDetails.AccountName"></param>
        /// <param name="accDetails.AccMembersList"></param>
        /// <param name="accDetails.Status"></param>
        /// <param name="accDetails.MaturityDate"></param>
        /// <param name="accDetails.OpenningDate"></param>
        /// <param name="accDetails.ComputedInterest"></param>
        /// <param name="accDetails.ComputedNetInterest"></param>
        /// <param name="accDetails.ComputedTax"></param>
        /// <param name="accDetails.InitialPrincipalRequired"></param>
        /// <param name="accDetails.InterestDuration"></param>
        /// <param name="accDetails.InterestDurationType"></param>
        /// <param name="accDetails.InterestIsPer"></param>
        /// <param name="accDetails.InterestRate"></param>
        /// <param name="accDetails.InterestStartDate"></param>
        /// <param name="accDetails.ProcessingFees"></param>
        /// <param name="accDetails.TaxRate"></param>
        /// <param name="accDetails.UseSimpleInterest"></param>
        /// <param name="accDetails.WithdrawalBeforeMaturityDateCharges"></param>
        /// <param name="accDetails.NewAccountNo"></param>
        /// <param name="accDetails.RelatedSavingsAccount"></param>
        /// <param name="accDetails.FileNo"></param>
        /// <param name="accDetails.Instructions"></param>
        /// <param name="accDetails.IsSigned"></param>
        /// <returns></returns>
        public bool CreateMemberAccount(CustomerAccountMgrInputs accDetails, string AuditName, string BranchCode)
        {
            // The contract number is generated up front but used only for fixed deposit types: a
            // new account always takes it, while an edited account keeps any contract number it
            // already has.
            var ContractNo = "FXDC" + Utils.GenerateRandomNumber();

            // Basic input checks run before any lookup, so a missing payload or type code fails
            // without touching the database.
            if (accDetails == null)
                throw new LantaBexException("Invalid Data");

            if (accDetails.AccountTypeCode == null)
                throw new LantaBexException("Invalid Account Type");

            // TransferAmount must be given even when no transfer is wanted; only the value YES, in
            // any case, triggers the funding transfer at the end of this method.
            if (Utils.StringIsNullOrWhiteSpace(accDetails.TransferAmount))
                throw new LantaBexException("Specify if to transfer amounts");

            // One Accounting helper serves the ledger edit or creation below and the final
            // posting, so both work with the same settings and periods.
            Accounting objAccounting = new Accounting(this._mDAL, this._saccoSettings, this._serverDateTime, this._AllFinPeriods, null);

            MemberAccount mcAcc = new MemberAccount(this._saccoSettings);
            FixedDepositResult fixedDeposit = new FixedDepositResult();
            // This object is used only to remove the existing member links of an account being
            // edited.
            MembersAccountsRelationships myMemberAccount = new MembersAccountsRelationships();
            TypesOfMemberAccounts TypeOfCustomerAcc = new TypesOfMemberAccounts();

            //related sav A/C Memvers, instead of transacitng a/c's members
            MemberAccount relSavAccObj = null;
            // Stays empty for savings types; for other types it receives the members of the
            // related savings account, who are then linked to the new account as well.
            List<MembersAccountsRelationships> relMembers = new List<MembersAccountsRelationships>();

            //check the given account type is found in the lookup--req
            TypeOfCustomerAcc = new TypesOfMemberAccounts().GetRecords(this._mDAL, null, accDetails.AccountTypeCode, this._saccoSettings.ClassCode).SingleOrDefault();

            // The account type must exist for the settings' class code and carry a header
            // AccountCode, which becomes the new account's TypeOfAccountCode and ledger parent.
            if (TypeOfCustomerAcc == null)
                throw new LantaBexException("Invalid Account Type");

            if (string.IsNullOrWhiteSpace(TypeOfCustomerAcc.AccountCode))
                throw new LantaBexException("Invalid Header Account");

            // Savings accounts are linked directly to members given by the caller; every other
            // type is attached to an existing savings account and borrows its members and name.
            if (TypeOfCustomerAcc.IsSavingsAccount)
            {
                if (accDetails.AccMembersList == null)
                    throw new LantaBexException("Provide atleast one member to map to this account");

                // An empty member list is rejected the same way as a null one, so every savings
                // account ends up linked to at least one member.
                if (accDetails.AccMembersList.Count <= 0)
                    throw new LantaBexException("Provide atleast one member to map to this account");

                if (Utils.StringIsNullOrWhiteSpace(accDetails.AccountName))
                    throw new LantaBexException("Provide a valid account name");

                // The branch is required only for savings types; other types still save
                // accDetails.BranchCode on creation, blank or not.
                if (Utils.StringIsNullOrWhiteSpace(accDetails.BranchCode))
                    throw new LantaBexException("Provide a valid branch");

                //validate:account name
                if (accDetails.AccountName.Length < 3)
                    throw new LantaBexException("Provide a valid account name");
            }
            else
            {
                //related savings account is required
                if (Utils.StringIsNullOrWhiteSpace(accDetails.RelatedSavingsAccount))
                    throw new LantaBexException("A related savings account is required");

                //validate:related savings account
                relSavAccObj = new MemberAccount(this._saccoSettings).GetRecords(this._mDAL, accDetails.RelatedSavingsAccount).SingleOrDefault();

                // The related account must exist and have an account number; its status is checked
                // only later and only when a funding transfer is requested.
                if (relSavAccObj == null)
                    throw new LantaBexException("The related member account is invalid " + accDetails.RelatedSavingsAccount);

                if (Utils.StringIsNullOrWhiteSpace(relSavAccObj.AccountNo))
                    throw new LantaBexException("The related member account is invalid " + accDetails.RelatedSavingsAccount);

                // Reads every member linked to the related savings account within its class code;
                // these links are copied to the account being saved.
                relMembers = new MembersAccountsRelationships().GetRecords(this._mDAL, null, null, relSavAccObj.AccountNo, relSavAccObj.ClassCode);

                //update the customer account name.
                accDetails.AccountName = relSavAccObj.AccountName;
            }

            // Fixed deposit figures are computed before any database write, so invalid contract
            // inputs stop the call with nothing changed.
            if (TypeOfCustomerAcc.IsFixedDepositAccount)
            {
                fixedDeposit = this.ProcessFixedDepositResults(accDetails);
            }

            // A non-blank EditAccountNo selects the edit path; otherwise a new ledger account and
            // member account are created under NewAccountNo.
            if (!Utils.StringIsNullOrWhiteSpace(accDetails.EditAccountNo))
            {
                //check if its an edit
                mcAcc = mcAcc.GetRecords(this._mDAL, accDetails.EditAccountNo).SingleOrDefault();
                //check if AccoundNo(edit account No) is valid
                if (mcAcc == null)
                    throw new LantaBexException("Edit A/C: " + accDetails.EditAccountNo + " not found");

                //account type is not changeable
                if (!Utils.EqualsIgnoreCase(mcAcc.TypeOfAccountCode, accDetails.AccountTypeCode))
                    throw new LantaBexException("Cannot Change Account Type");

                // remove existing A/C on members, to pre-empht error defaultMemberAccount-->MembersMasterFile.EmployerCode,MembersMasterFile.PayrollNo is not found in the refe
                this._mDAL.ExecuteQuery("UPDATE Main.MembersMasterFile SET SalaryAccount=NULL WHERE SalaryAccount='" + Utils.ReplaceChars(accDetails.EditAccountNo) + "'", System.Reflection.MethodBase.GetCurrentMethod().Name);

                //edit chartOf accounts
                var oldAccount = new AccountsList().GetRecords(this._mDAL, null, this._saccoSettings.ClassCode, accDetails.EditAccountNo).SingleOrDefault();
                // The same ledger record is loaded twice so the edited copy can be changed while
                // the first copy keeps the old values; SaveEditedAccount receives both, and the
                // account may be renumbered to NewAccountNo.
                var newAccount = new AccountsList().GetRecords(this._mDAL, null, this._saccoSettings.ClassCode, accDetails.EditAccountNo).SingleOrDefault();
                newAccount.UserCode = accDetails.NewAccountNo;
                newAccount.AccountName = accDetails.AccountName;
                objAccounting.SaveEditedAccount(oldAccount, newAccount, AuditName);

                // The member account takes NewAccountNo too, keeping it in step with the
                // renumbered ledger account.
                mcAcc.AccountNo = accDetails.NewAccountNo;
                // A savings account points SavingsAccount at itself; any other type points it at
                // its related savings account, which is the account debited by a funding transfer.
                if (TypeOfCustomerAcc.IsSavingsAccount)
                {
                    mcAcc.SavingsAccount = accDetails.NewAccountNo;
                }
                else
                {
                    mcAcc.SavingsAccount = accDetails.RelatedSavingsAccount;
                }

                // FileNo, Instructions and IsSigned are always overwritten from the input on edit,
                // so blank input clears them.
                mcAcc.FileNo = accDetails.FileNo;

                //convert user date to mysql
                mcAcc.DateOfLastDeposit = Utils.ConvertUserDateToMySQL(mcAcc.DateOfLastDeposit, this._saccoSettings.DateFormat);
                mcAcc.DateOfLastWithdrawal = Utils.ConvertUserDateToMySQL(mcAcc.DateOfLastWithdrawal, this._saccoSettings.DateFormat);
                mcAcc.ActivatedDate = Utils.ConvertUserDateToMySQL(mcAcc.ActivatedDate, this._saccoSettings.DateFormat);
                mcAcc.InterestStartDate = Utils.ConvertUserDateToMySQL(mcAcc.InterestStartDate, this._saccoSettings.DateFormat);
                mcAcc.MaturityDate = Utils.ConvertUserDateToMySQL(mcAcc.MaturityDate, this._saccoSettings.DateFormat);
                mcAcc.OpenningDate = Utils.ConvertUserDateToMySQL(mcAcc.OpenningDate, this._saccoSettings.DateFormat);

                mcAcc.Instructions = accDetails.Instructions;
                mcAcc.IsSigned = accDetails.IsSigned;

                // On edit the fixed deposit terms are recomputed from the input and replace the
                // stored ones in full.
                if (TypeOfCustomerAcc.IsFixedDepositAccount)
                {
                    if (Utils.StringIsNullOrWhiteSpace(mcAcc.ContractNo))
                        mcAcc.ContractNo = ContractNo;

                    mcAcc.ComputedInterest = fixedDeposit.ComputedInterest;
                    mcAcc.ComputedNetInterest = fixedDeposit.ComputedNetInterest;
                    mcAcc.ComputedTax = fixedDeposit.ComputedTax;
                    mcAcc.InitialPrincipalRequired = fixedDeposit.InitialPrincipalRequired;
                    mcAcc.InterestDuration = fixedDeposit.InterestDuration;
                    mcAcc.InterestDurationType = fixedDeposit.InterestDurationType;
                    mcAcc.InterestIsPer = fixedDeposit.InterestIsPer;
                    mcAcc.InterestRate = fixedDeposit.InterestRate;

                    // The result's dates are in the user's format and are converted here,
                    // replacing the converted stored dates set above.
                    mcAcc.InterestStartDate = Utils.ConvertUserDateToMySQL(fixedDeposit.InterestStartDate, this._saccoSettings.DateFormat);
                    mcAcc.MaturityDate = Utils.ConvertUserDateToMySQL(fixedDeposit.MaturityDate, this._saccoSettings.DateFormat);

                    mcAcc.ProcessingFees = fixedDeposit.ProcessingFees;
                    mcAcc.TaxRate = fixedDeposit.TaxRate;
                    mcAcc.UseSimpleInterest = fixedDeposit.UseSimpleInterest;
                    mcAcc.WithdrawalBeforeMaturityDateCharges = fixedDeposit.WithdrawalBeforeMaturityDateCharges;
                }

                // The edit is saved under NewAccountNo and the record's own class code, after the
                // ledger account has been renamed.
                mcAcc.SaveAsEdit(this._mDAL, accDetails.NewAccountNo, mcAcc.ClassCode);

                //unlink all members, then link accounts with members
                myMemberAccount.Delete(this._mDAL, this._saccoSettings.ClassCode, mcAcc.AccountNo);

                //  if saving account link account to member, else link account to related memberaccount
                if (TypeOfCustomerAcc.IsSavingsAccount)
                {
                    // Each listed member must exist; the first unknown employer code and payroll
                    // number pair throws and no later links are written.
                    foreach (LinkAccountMembers vMem in accDetails.AccMembersList)
                    {
                        var _sMem = new SaccoMember().GetRecords(this._mDAL, vMem.EmployerCode, vMem.PayrollNo).SingleOrDefault();
                        if (_sMem == null)
                            throw new LantaBexException("Invalid member/payrollno " + vMem.PayrollNo);

                        new MembersAccountsRelationships() { ClassCode = this._saccoSettings.ClassCode, EmployerCode = _sMem.EmployerCode, PayrollNo = _sMem.PayrollNo, AccountNo = mcAcc.AccountNo }.SaveAsNew(this._mDAL);

                        //set default FOSA customer account
                        if (vMem.IsDefaultAccount && this.SetMemberDefaultAccount(mcAcc.AccountNo, _sMem) > 0)
                            new AuditManager(this._mDAL, this._saccoSettings).AuditLog(AuditName, "Masterfile", "EditRecs", "Default Account for PayrollNo " + _sMem.PayrollNo + " set to " + mcAcc.AccountNo, "", "", "");
                    }
                }
                else
                {
                    //NB: the relSavAccObj is a Children account--transacting account
                    foreach (MembersAccountsRelationships vMemRealRelationship in relMembers)
                    {
                        // Non-savings accounts mirror the related savings account's members; none
                        // of them gets a default account change.
                        var _sMem = new SaccoMember().GetRecords(this._mDAL, vMemRealRelationship.EmployerCode, vMemRealRelationship.PayrollNo).SingleOrDefault();
                        if (_sMem == null)
                            throw new LantaBexException("Invalid member/payrollno " + vMemRealRelationship.PayrollNo);

                        new MembersAccountsRelationships() { ClassCode = this._saccoSettings.ClassCode, EmployerCode = _sMem.EmployerCode, PayrollNo = _sMem.PayrollNo, AccountNo = mcAcc.AccountNo }.SaveAsNew(this._mDAL);
                    }
                }
            }
            else
            {
                //customer account doesnt exist
                //create chart of accs recs: make transferable to parent account
                objAccounting.CreateAccount(this._saccoSettings.ClassCode, accDetails.AccountTypeCode, accDetails.NewAccountNo, accDetails.AccountName, null, "NO", "NO", AccountTypeMPAEffect.ACCOUNT_MPA_EFFECT_NON, AuditName);

                //save cust A/C
                mcAcc.ContractNo = "";
                // A new account starts with no activation, the caller as creator, and the server
                // date as opening, interest start and maturity date; fixed deposits then replace
                // the interest start and maturity dates with the contract's.
                mcAcc.AccountNo = accDetails.NewAccountNo;
                mcAcc.ActivatedBy = null;
                mcAcc.ActivatedDate = null;
                mcAcc.BranchCode = accDetails.BranchCode;
                mcAcc.ClassCode = this._saccoSettings.ClassCode;
                mcAcc.CreatedBy = AuditName;
                mcAcc.OpenningDate = this._serverDateTime.DateInMySQLFormat;
                mcAcc.InterestStartDate = this._serverDateTime.DateInMySQLFormat;
                mcAcc.MaturityDate = this._serverDateTime.DateInMySQLFormat;
                mcAcc.InterestPosted = false;

                if (TypeOfCustomerAcc.IsSavingsAccount)
                {
                    //a savings account is linked to itself
                    mcAcc.SavingsAccount = accDetails.NewAccountNo;
                }
                else
                {
                    mcAcc.SavingsAccount = accDetails.RelatedSavingsAccount;
                }

                mcAcc.StatementPrintCount = 0;
                // New accounts are saved Suspended; ChangeCustomerAccountStatus must activate
                // them, and it refuses when the activating user is the creator.
                mcAcc.Status = Utils.MemberAccountStatus_Suspended;
                // The type code stored is the lookup's AccountCode, not the raw input, so its
                // casing matches the lookup table.
                mcAcc.TypeOfAccountCode = TypeOfCustomerAcc.AccountCode;
                mcAcc.MicroFinanceLevel = 0;
                mcAcc.IsSigned = accDetails.IsSigned;

                // Fixed deposit terms come from ProcessFixedDepositResults computed earlier; other
                // types keep the defaults of a fresh MemberAccount.
                if (TypeOfCustomerAcc.IsFixedDepositAccount)
                {
                    mcAcc.ContractNo = ContractNo;
                    mcAcc.ComputedInterest = fixedDeposit.ComputedInterest;
                    mcAcc.ComputedNetInterest = fixedDeposit.ComputedNetInterest;
                    mcAcc.ComputedTax = fixedDeposit.ComputedTax;
                    mcAcc.InitialPrincipalRequired = fixedDeposit.InitialPrincipalRequired;
                    mcAcc.InterestDuration = fixedDeposit.InterestDuration;
                    mcAcc.InterestDurationType = fixedDeposit.InterestDurationType;
                    mcAcc.InterestIsPer = fixedDeposit.InterestIsPer;
                    mcAcc.InterestRate = fixedDeposit.InterestRate;

                    //convert start to mysql format
                    mcAcc.InterestStartDate = Utils.ConvertUserDateToMySQL(fixedDeposit.InterestStartDate, this._saccoSettings.DateFormat);
                    mcAcc.MaturityDate = Utils.ConvertUserDateToMySQL(fixedDeposit.MaturityDate, this._saccoSettings.DateFormat);

                    mcAcc.ProcessingFees = fixedDeposit.ProcessingFees;
                    mcAcc.TaxRate = fixedDeposit.TaxRate;
                    mcAcc.UseSimpleInterest = fixedDeposit.UseSimpleInterest;
                    mcAcc.WithdrawalBeforeMaturityDateCharges = fixedDeposit.WithdrawalBeforeMaturityDateCharges;
                }

                // The member account row is inserted after the ledger account exists, and before
                // any member links or default account updates that refer to it.
                mcAcc.SaveAsNew(this._mDAL);

                //  if saving account link account to member, else link account to related memberaccount
                if (TypeOfCustomerAcc.IsSavingsAccount)
                {
                    //assign members
                    foreach (LinkAccountMembers vMem in accDetails.AccMembersList)
                    {
                        // Each listed member must exist; the first unknown pair throws, after the
                        // account row and any earlier links have already been saved.
                        var _sMem = new SaccoMember().GetRecords(this._mDAL, vMem.EmployerCode, vMem.PayrollNo).SingleOrDefault();
                        if (_sMem == null)
                            throw new LantaBexException("Invalid member/payrollno " + vMem.PayrollNo);

                        new MembersAccountsRelationships() { ClassCode = this._saccoSettings.ClassCode, EmployerCode = _sMem.EmployerCode, PayrollNo = _sMem.PayrollNo, AccountNo = mcAcc.AccountNo }.SaveAsNew(this._mDAL);

                        //set default FOSA customer account
                        if (vMem.IsDefaultAccount && this.SetMemberDefaultAccount(mcAcc.AccountNo, _sMem) > 0)
                            new AuditManager(this._mDAL, this._saccoSettings).AuditLog(AuditName, "Masterfile", "EditRecs", "Default Account for PayrollNo " + _sMem.PayrollNo + " set to " + mcAcc.AccountNo, "", "", "");
                    }
                }
                else
                {
                    //assgn members to related savings account
                    foreach (MembersAccountsRelationships vMemRealRelationship in relMembers)
                    {
                        // Copies every member of the related savings account onto the new account;
                        // if that account has no linked members, the new account gets none either.
                        var _sMem = new SaccoMember().GetRecords(this._mDAL, vMemRealRelationship.EmployerCode, vMemRealRelationship.PayrollNo).SingleOrDefault();
                        if (_sMem == null)
                            throw new LantaBexException("Invalid member/payrollno " + vMemRealRelationship.PayrollNo);

                        new MembersAccountsRelationships() { ClassCode = this._saccoSettings.ClassCode, EmployerCode = _sMem.EmployerCode, PayrollNo = _sMem.PayrollNo, AccountNo = mcAcc.AccountNo }.SaveAsNew(this._mDAL);
                    }
                }
            }

            //transfer funds to fixed deposit account
            if (TypeOfCustomerAcc.IsFixedDepositAccount && Utils.EqualsIgnoreCase(accDetails.TransferAmount, "YES"))
            {
                // The savings account's available balance must cover the principal; equal amounts
                // pass. Example: available 8,000 against a principal of 10,000 gives −2,000 and
                // throws.
                if (this.GetCustomerAccAvailableBalance(mcAcc.SavingsAccount) - fixedDeposit.InitialPrincipalRequired < 0)
                    throw new LantaBexException("Insufficient funds to transfer funds");

                // Money moves out of the linked savings account and into the fixed deposit
                // account, both looked up as ledger accounts under the settings' class code.
                Account DbAc = new Account().GetAccount(this._mDAL, mcAcc.SavingsAccount, this._saccoSettings.ClassCode);
                Account CrAc = new Account().GetAccount(this._mDAL, mcAcc.AccountNo, this._saccoSettings.ClassCode);

                //validate all accounts
                if (DbAc == null)
                    throw new LantaBexException("Invalid Debit A/C");

                if (CrAc == null)
                    throw new LantaBexException("Invalid Credit A/C");

                // After the account checks, the related savings account must be neither Closed nor
                // Suspended. The principal is then posted in the settings' latest database and
                // period, dated today on the server, with the BranchCode argument rather than
                // accDetails.BranchCode.
                if (Utils.EqualsIgnoreCase(mcAcc.Status, Utils.MemberAccountStatus_Closed))
                    throw new LantaBexException(mcAcc.AccountNo + " is invalid");

                if (Utils.EqualsIgnoreCase(relSavAccObj.Status, Utils.MemberAccountStatus_Closed) || Utils.EqualsIgnoreCase(relSavAccObj.Status, Utils.MemberAccountStatus_Suspended))
                    throw new LantaBexException(relSavAccObj.AccountNo + " is invalid");

                //post transaction
                objAccounting.PostTransaction(this._saccoSettings.LatestDB, this._saccoSettings.LatestPeriodCode, this._saccoSettings.LatestPeriodName, DbAc, CrAc, "Savings Contract", mcAcc.ContractNo, mcAcc.InitialPrincipalRequired, AuditName, null, null, "Effecting Contract No " + ContractNo, null, null, this._serverDateTime.DateInMySQLFormat, BranchCode, null);
            }

            // There is no false return; every failure path above throws instead.
            return true;
        }

        /// <param name="member"></param>
        /// <param name="NewAccountHeaderCode"></param>
        /// <param name="NewAccountCode"></param>
        /// <param name="NewAccountName"></param>
        /// <param name="NewAccountIsDefaultFOSA"></param>
        /// <returns></returns>
        /// <param Name="member.EmployerCode"></param>
        /// <param Name="member.PayrollNo"></param>
        public bool CreateMemberSavingsAccount(SaccoMember member, string NewAccountHeaderCode, string NewAccountCode, string NewAccountName, bool NewAccountIsDefaultFOSA, string AuditName)
        {
            // The caller's member object is used only for its EmployerCode and PayrollNo; the full
            // member record is reloaded from the database and replaces it.
            Accounting objAccounting = new Accounting(this._mDAL, this._saccoSettings, this._serverDateTime, this._AllFinPeriods, null);
            MemberAccount mcAcc = new MemberAccount(this._saccoSettings);

            //validate member record
            member = new SaccoMember().GetRecords(this._mDAL, member.EmployerCode, member.PayrollNo).SingleOrDefault();

            //check the given account type is found in the lookup
            TypesOfMemberAccounts TypeOfCustomerAcc = new TypesOfMemberAccounts();
            // The type lookup is limited to the savings type constant, so a non-savings header
            // code normally finds nothing and fails here with the savings-type message.
            TypeOfCustomerAcc = new TypesOfMemberAccounts().GetRecords(this._mDAL, Utils.ACC_TYPE_SAVINGS_ACCOUNTS, NewAccountHeaderCode, this._saccoSettings.ClassCode).SingleOrDefault();

            if (TypeOfCustomerAcc == null)
                throw new LantaBexException("Invalid Header Account. Select Savings account type");

            if (string.IsNullOrWhiteSpace(TypeOfCustomerAcc.AccountCode))
                throw new LantaBexException("Invalid Header Account");

            // The member check comes after the type checks, so a bad type is reported before a
            // missing member.
            if (member == null)
                throw new LantaBexException("Invalid Member Record");

            if (!TypeOfCustomerAcc.IsSavingsAccount)
                throw new LantaBexException("Please select a savings account type");

            // A member record without a payroll number cannot be linked or given a default
            // account, so it is rejected before anything is written.
            if (string.IsNullOrWhiteSpace(member.PayrollNo))
                throw new LantaBexException("Invalid Member Record");

            // The ledger account is created before the member account row, in the same order
            // CreateMemberAccount uses for new accounts.
            objAccounting.CreateAccount(this._saccoSettings.ClassCode, NewAccountHeaderCode, NewAccountCode, NewAccountName, null, "NO", "NO", AccountTypeMPAEffect.ACCOUNT_MPA_EFFECT_NON, AuditName);

            //save cust A/C
            mcAcc.AccountNo = NewAccountCode;
            // The new account takes the member's branch, not a caller-supplied branch, and has no
            // maturity date set.
            mcAcc.ActivatedBy = null;
            mcAcc.ActivatedDate = null;
            mcAcc.BranchCode = member.BranchCode;
            mcAcc.ClassCode = this._saccoSettings.ClassCode;
            mcAcc.CreatedBy = AuditName;
            mcAcc.OpenningDate = this._serverDateTime.DateInMySQLFormat;
            mcAcc.InterestStartDate = this._serverDateTime.DateInMySQLFormat;
            // As a savings account it is its own SavingsAccount.
            mcAcc.SavingsAccount = NewAccountCode;
            mcAcc.StatementPrintCount = 0;
            // Like every new account here it starts Suspended and needs activation by a user other
            // than its creator.
            mcAcc.Status = Utils.MemberAccountStatus_Suspended;
            // The header code is stored as given by the caller, not taken from the lookup record.
            mcAcc.TypeOfAccountCode = NewAccountHeaderCode;
            mcAcc.MicroFinanceLevel = 0;
            // New savings accounts created here always start unsigned.
            mcAcc.IsSigned = false;

            // Exactly one member, the one reloaded above, is linked to the new account after this
            // insert.
            mcAcc.SaveAsNew(this._mDAL);

            //assign member
            new MembersAccountsRelationships() { AccountNo = NewAccountCode, ClassCode = this._saccoSettings.ClassCode, EmployerCode = member.EmployerCode, PayrollNo = member.PayrollNo }.SaveAsNew(this._mDAL);

            //set default FOSA customer account
            if (NewAccountIsDefaultFOSA && this.SetMemberDefaultAccount(NewAccountCode, member) > 0)
                new AuditManager(this._mDAL, this._saccoSettings).AuditLog(AuditName, "Masterfile", "EditRecs", "Default Account for PayrollNo " + member.PayrollNo + " set to " + mcAcc.AccountNo, "", "", "");

            // There is no false return; every failure path above throws instead.
            return true;
        }

        /// <param name="EmployerCode"></param>
        /// <param name="PayrollNo"></param>
        /// <returns></returns>
        public object GetMemberAccounts(string EmployerCode, string PayrollNo)
        {
            // Returns one row per account linked to the member, with IsDefaultAccount 'Y' when the
            // member's SalaryAccount equals that account. LEFT JOINs keep a link even when its
            // account, type or ledger details are missing; those columns then come back null.
            return this._mDAL.GetRecordsAsList("SELECT IF(M.SalaryAccount=A.AccountNo,'Y','N') AS IsDefaultAccount,B.CreatedBy,A.AccountNo,A.EmployerCode,A.PayrollNo,B.TypeOfAccountCode AS AccTypeCode,B.Status,B.SavingsAccount,B.OpenningDate,B.BranchCode,C.AccountName AS AccountName,D.AccType,E.AccountName AS AccTypeName FROM Main.MembersAccountsRelationships A LEFT JOIN Main.MembersAccounts B ON A.ClassCode=B.ClassCode AND A.AccountNo=B.AccountNo LEFT JOIN Main.AccountsList C ON B.ClassCode=C.ClassCode AND B.AccountNo=C.UserCode LEFT JOIN Main.TypesOfMemberAccounts D ON B.ClassCode=D.ClassCode AND B.TypeOfAccountCode=D.AccountCode LEFT JOIN Main.AccountsList E ON D.AccountCode=E.UserCode AND D.ClassCode=E.ClassCode LEFT JOIN Main.MembersMasterFile M ON A.EmployerCode=M.EmployerCode AND A.PayrollNo=M.PayrollNo WHERE A.EmployerCode='" + Utils.ReplaceChars(EmployerCode) + "' AND A.PayrollNo='" + Utils.ReplaceChars(PayrollNo) + "'", System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Both arguments are required; matches are substring matches, so a short SearchValue can
        /// return many rows.
        /// </summary>
        public List<CustomerAccountSearchResult> SearchCustomerAccount(string SearchBy, string SearchValue)
        {
            if (Utils.StringIsNullOrWhiteSpace(SearchBy))
                throw new LantaBexException("Search By cannot be empty/null");

            if (Utils.StringIsNullOrWhiteSpace(SearchValue))
                throw new LantaBexException("Search Value cannot be empty/null");

            string Sql = "";

            List<CustomerAccountSearchResult> ls = new List<CustomerAccountSearchResult>();

            // The LEFT JOINs to member links and ATM cards mean an account with several members or
            // cards appears once per combination.
            Sql = @"SELECT A.AccountNo,B.EmployerCode,B.PayrollNo,C.MemberNo,C.IDNumber,D.AccountName FROM Main.MembersAccounts A LEFT JOIN Main.MembersAccountsRelationships B ON A.ClassCode=B.ClassCode AND A.AccountNo=B.AccountNo LEFT JOIN Main.MembersMasterFile C ON B.EmployerCode=C.EmployerCode AND B.PayrollNo=C.PayrollNo LEFT JOIN Main.AccountsList D ON A.ClassCode=D.ClassCode AND A.AccountNo=D.UserCode LEFT JOIN Main.AtmCardNumbers N ON A.ClassCode=N.ClassCode AND A.AccountNo=N.AccountNo WHERE A.AccountNo IS NOT NULL ";

            // Dashes are stripped from both sides before comparing, so input 01-234 matches stored
            // 01234 and 0-1234.
            if (Utils.EqualsIgnoreCase(SearchBy, "AccountNo"))
                Sql += " AND REPLACE(A.AccountNo,'-','') LIKE '%" + Utils.ReplaceChars(SearchValue.Replace("-", "")) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "PayrollNo"))
                Sql += " AND C.PayrollNo LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "MemberNo"))
                Sql += " AND C.MemberNo LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "IDNumber"))
                Sql += " AND C.IDNumber LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "AccountName"))
                Sql += " AND D.AccountName LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "AtmCardNo"))
                Sql += " AND N.AtmCardNumber LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "PhoneNo"))
                Sql += " AND ((C.PhoneNo LIKE '%" + Utils.ReplaceChars(SearchValue) + "%') OR(C.CellPhone LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'))";
            else
                throw new LantaBexException("Invalid search by value");

            // Rows are read by column name below, so the SELECT list and the result properties
            // must keep matching names.
            var mLs = this._mDAL.GetRecordsAsList(Sql, System.Reflection.MethodBase.GetCurrentMethod().Name);

            foreach (var itm in mLs)
            {
                ls.Add(new CustomerAccountSearchResult() { AccountNo = itm.AccountNo, AccountName = itm.AccountName, EmployerCode = itm.EmployerCode, PayrollNo = itm.PayrollNo, MemberNo = itm.MemberNo, IDNumber = itm.IDNumber });
            }

            return ls;
        }

        /// <summary>
        /// Same search scheme as SearchCustomerAccount but starting from members; a member with
        /// several accounts appears once per account and a member with none appears with a null
        /// AccountNo.
        /// </summary>
        public List<MemberRecordSearchResult> SearchMemberRecord(string SearchBy, string SearchValue, string EmpCode)
        {
            if (Utils.StringIsNullOrWhiteSpace(SearchBy))
                throw new LantaBexException("Search By cannot be empty/null");

            if (Utils.StringIsNullOrWhiteSpace(SearchValue))
                throw new LantaBexException("Search Value cannot be empty/null");

            string Sql = "";

            List<MemberRecordSearchResult> ls = new List<MemberRecordSearchResult>();

            Sql = "SELECT A.MemId,A.EmployerCode,A.PayrollNo,A.MemberNo,A.IDNumber,CONCAT(A.Surname,' ',A.OtherNames) AS MemberNames,B.AccountNo FROM Main.MembersMasterFile A LEFT JOIN Main.MembersAccountsRelationships B ON A.EmployerCode=B.EmployerCode AND A.PayrollNo=B.PayrollNo  WHERE A.PayrollNo IS NOT NULL ";

            if (Utils.EqualsIgnoreCase(SearchBy, "AccountNo"))
                Sql += " AND REPLACE(B.AccountNo,'-','') LIKE '%" + Utils.ReplaceChars(SearchValue.Replace("-", "")) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "PayrollNo"))
            {
                // The employer filter applies only to payroll number searches, since payroll
                // numbers are paired with an employer code elsewhere in this class.
                Sql += " AND A.PayrollNo LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'";

                if (!Utils.StringIsNullOrWhiteSpace(EmpCode))
                {
                    Sql += " AND A.EmployerCode = '" + Utils.ReplaceChars(EmpCode) + "'";
                }
            }
            else if (Utils.EqualsIgnoreCase(SearchBy, "MemberNo"))
                Sql += " AND A.MemberNo LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "IDNumber"))
                Sql += " AND A.IDNumber LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "MemberNames"))
                Sql += " AND CONCAT(A.Surname,' ',A.OtherNames) LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'";
            else if (Utils.EqualsIgnoreCase(SearchBy, "PhoneNo"))
                Sql += " AND ((A.PhoneNo LIKE '%" + Utils.ReplaceChars(SearchValue) + "%') OR(A.CellPhone LIKE '%" + Utils.ReplaceChars(SearchValue) + "%'))";
            else
                throw new LantaBexException("Invalid search by value");

            // Rows are read by column name below, so the SELECT list and the result properties
            // must keep matching names.
            var mLs = this._mDAL.GetRecordsAsList(Sql, System.Reflection.MethodBase.GetCurrentMethod().Name);

            foreach (var itm in mLs)
            {
                ls.Add(new MemberRecordSearchResult() { AccountNo = itm.AccountNo, MemberNames = itm.MemberNames, EmployerCode = itm.EmployerCode, PayrollNo = itm.PayrollNo, MemberNo = itm.MemberNo, IDNumber = itm.IDNumber, MemId = itm.MemId });
            }

            return ls;
        }

        public bool CreateNewTypeOfMemberAccounts(TypesOfMemberAccounts newType)
        {
            return false;
        }

        /// <summary>
        /// Checks is the given account nO is Savings account
        /// </summary>
        /// <param name="AccountNo"></param>
        /// <returns></returns>
        public bool IsSavingsCustomerAccount(string AccountNo)
        {
            // An account counts as savings when its type's AccType is the exact text 'Savings
            // Accounts'; an unknown account or an unknown type gives false.
            var Sql = "SELECT AccountNo FROM Main.MembersAccounts A LEFT JOIN Main.TypesOfMemberAccounts B ON A.TypeOfAccountCode=B.AccountCode WHERE B.AccType='Savings Accounts' AND A.AccountNo='" + Utils.ReplaceChars(AccountNo) + "' AND A.ClassCode='" + Utils.ReplaceChars(this._saccoSettings.ClassCode) + "'";
            // The DataTable is disposed once the row count is read.
            using (var Records = this._mDAL.GetRecordsAsDataTable(Sql, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return Records.Rows.Count > 0;
            }
        }

        /// <summary>
        /// checks if a customer account exists; can be savings fixed deposit or loaan account
        /// </summary>
        /// <param name="AccountNo"></param>
        /// <returns></returns>
        public bool IsCustomerAccount(string AccountNo)
        {
            // Matches any member account type in the settings' class code; only existence is
            // checked.
            var Sql = "SELECT AccountNo FROM Main.MembersAccounts A  WHERE A.AccountNo='" + Utils.ReplaceChars(AccountNo) + "' AND A.ClassCode='" + Utils.ReplaceChars(this._saccoSettings.ClassCode) + "'";

            using (var Records = this._mDAL.GetRecordsAsDataTable(Sql, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                return Records.Rows.Count > 0;
            }
        }

        /// <summary>
        /// gets available balance on ledger, factor in un clearred cheques and minimum balance
        /// </summary>
        /// <param name="CustomerAccount"></param>
        /// <returns></returns>
        public decimal GetCustomerAccAvailableBalance(string CustomerAccount)
        {
            // The latest period name is inserted into the SELECT as a column expression, so it
            // must name a balance column of the chart accounts table in the latest database.
            var Db = this._saccoSettings.LatestDB;
            var Yr = this._saccoSettings.LatestPeriodName;

            // Available balance = period balance − the type's minimum balance − outstanding
            // cheques, with no cheques counted as 0. Example: 5,000 − 1,000 − 500 = 3,500; the
            // result can be negative.
            var Sql = "SELECT (" + Yr + " -T.MinimumBalance-IFNULL(CQ.Cheques,0)) AS Balance FROM ";

            Sql += " Main.MembersAccounts M LEFT JOIN Main.TypesOfMemberAccounts T ON M.ClassCode=T.ClassCode AND M.TypeOfAccountCode=T.AccountCode ";
            // Outstanding cheques are summed per account number in a subquery, then joined on
            // class code and account number.
            Sql += " LEFT JOIN (SELECT ClassCode,AccountNumber,SUM(Amount) AS Cheques FROM Main.OutStandingCheques G GROUP BY G.AccountNumber) CQ  ON M.ClassCode=CQ.ClassCode AND M.AccountNo=CQ.AccountNumber ";
            Sql += " LEFT JOIN Main.AccountsList B ON M.ClassCode=B.ClassCode AND M.AccountNo=B.UserCode ";
            // The chart rows are those whose SubOf equals the account's ledger system code, found
            // through the account list by user code and class code.
            Sql += " LEFT JOIN   " + Db + ".chartAccounts A ON B.sysCode=A.SubOf WHERE B.UserCode='" + Utils.ReplaceChars(CustomerAccount) + "' AND B.ClassCode='" + this._saccoSettings.ClassCode + "'";

            decimal Bal = 0;
            //calculate balance
            using (var Records = this._mDAL.GetRecordsAsDataTable(Sql, System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                // When no row comes back the balance is 0; when several come back only the first
                // is used.
                if (Records.Rows.Count > 0)
                    Bal = Convert.ToDecimal(Records.Rows[0]["Balance"].ToString());

                return Bal;
            }
        }

        /// <param name="CustomerAccount"></param>
        /// <returns></returns>
        public decimal GetAccountUnclearedCheques(string CustomerAccount)
        {
            // SUM returns a single row even when there are no cheques, with a NULL amount that is
            // turned into 0 below.
            var Records = this._mDAL.GetRecordsAsDataTable("SELECT SUM(Amount) AS Amount FROM Main.OutStandingCheques WHERE ClassCode='" + Utils.ReplaceChars(this._saccoSettings.ClassCode) + "' AND AccountNumber='" + Utils.ReplaceChars(CustomerAccount) + "'", System.Reflection.MethodBase.GetCurrentMethod().Name);
            if (Records.Rows.Count > 0)
            {
                DataRow dr = Records.Rows[0];
                return Convert.ToDecimal(dr["Amount"] == DBNull.Value ? 0 : dr["Amount"]);
            }
            else
                return 0;
        }

        /// <summary>
        /// get all details of a customer account
        /// </summary>
        /// <param name="CustomerAccount"></param>
        /// <returns></returns>
        public DetailedCustomerAccount GetDetailedCustomerAccount(string CustomerAccount)
        {
            // Only the account number is checked here; a number with no member account still
            // returns a result whose MemberAcc is null.
            if (Utils.StringIsNullOrWhiteSpace(CustomerAccount))
                throw new LantaBexException("Invalid Customer A/C Number");

            DetailedCustomerAccount Cusacc = new DetailedCustomerAccount();
            List<SaccoMember> M = new List<SaccoMember>();

            Cusacc.MemberAcc = new MemberAccount(this._saccoSettings).GetRecords(this._mDAL, CustomerAccount).SingleOrDefault();
            // Ledger balance comes from Accounting, while available balance comes from this
            // class's query, so the two differ by minimum balance and uncleared cheques.
            Cusacc.LedgerBalance = new Accounting(this._mDAL, this._saccoSettings, this._serverDateTime, this._AllFinPeriods, null).GetAccountBalance(CustomerAccount);
            Cusacc.AvailableBalance = this.GetCustomerAccAvailableBalance(CustomerAccount);

            //get member details
            foreach (var mRel in new MembersAccountsRelationships().GetRecords(this._mDAL, null, null, CustomerAccount, this._saccoSettings.ClassCode))
            {
                M.Add(new SaccoMember().GetRecords(this._mDAL, mRel.EmployerCode, mRel.PayrollNo).SingleOrDefault());
            }

            // Signatories are fetched by account number alone.
            Cusacc.AccountSignatories = new MembersAccountsSignatory().GetRecords(this._mDAL, CustomerAccount, null);
            Cusacc.AccountMembers = M;
            return Cusacc;
        }

        /// <summary>
        /// generate new member account
        /// </summary>
        /// <param Name="CustomerAccTypeAccNo"></param>
        /// <returns></returns>
        public string GenerateNewMemberAccount(string CustomerAccTypeAccNo)
        {
            // Every failure, including the checks below, is rethrown as a single LantaBexException
            // with a fixed prefix; the original exception is not kept as an inner exception.
            try
            {
                if (string.IsNullOrWhiteSpace(CustomerAccTypeAccNo))
                    throw new LantaBexException("Invalid Type Of Customer Account");

                // The type is looked up by its code within the settings' class code, the same
                // lookup CreateMemberAccount uses.
                TypesOfMemberAccounts TypeOfCustomerAcc = new TypesOfMemberAccounts().GetRecords(this._mDAL, null, CustomerAccTypeAccNo, this._saccoSettings.ClassCode).SingleOrDefault();

                if (TypeOfCustomerAcc == null)
                    throw new LantaBexException("Invalid Type Of Customer Account");

                if (string.IsNullOrWhiteSpace(TypeOfCustomerAcc.AccountCode))
                    throw new LantaBexException("Invalid Type Of Customer Account");

                //check if the HEADER ACCOUNT is OK
                Account ChkAccount = new Account().GetAccount(this._mDAL, TypeOfCustomerAcc.AccountCode, TypeOfCustomerAcc.ClassCode);
                if (ChkAccount == null)
                    throw new LantaBexException("Invalid Header Account");

                // Number generation is handed to Accounting with the header account and the
                // settings' class code; nothing is saved here, so the number is only reserved once
                // an account is created with it.
                return new Accounting(this._mDAL, this._saccoSettings, this._serverDateTime, this._AllFinPeriods, null).GenerateNewAccountNo(ChkAccount, this._saccoSettings.ClassCode);
            }
            catch (Exception e)
            {
                throw new LantaBexException("Failed to generate NewMemberAccount: " + e.Message);
            }
        }
    }
}
