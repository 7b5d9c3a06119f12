/*
 * Manages salary and other credit batches for member accounts. It creates batch control records,
 * reads uploaded Excel sheets into validated lines, saves those lines as unposted credit advice
 * rows, and posts them to the ledger. A batch normally goes through CreateNewSalaryBatch, then
 * SaveSalaryFile or SaveSalaryEntry, then PostSalaryBatches; GetSalariesBatchesSummary,
 * GetSalariesBatchTransactions and the delete methods inspect or undo unposted work along the way.
 * The file and posting methods open a DAL of their own from DAL_Settings and swap it into the
 * shared mDAL field, so that helpers such as GenerateTransNo run on that connection and inside its
 * transactions, and they put the caller's DAL back in a finally block. The single-entry, delete
 * and create methods work on whatever mDAL holds and refuse to run unless the caller has already
 * begun a transaction on it.
 */
namespace LantaBex.Common.Core
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using LantaBex.Common.Data;
    using LantaBex.Common.Utilities;

    /// <summary>
    /// Implements IShowProgress with empty bodies, so an instance can be handed to other managers
    /// as a progress reporter that discards every update. Apart from that, all state lives in the
    /// four fields set by the constructor and in the mDAL swap done by the file and posting
    /// methods.
    /// </summary>
    public class SalariesManager :  IShowProgress
    {
        /// <summary>
        /// The DAL that every query in this class goes through. PostSalaryBatches, SaveSalaryFile
        /// and ProcessSalaryExcelFile point it at a DAL of their own for the length of the call and
        /// restore the earlier instance in finally. The other public methods use whatever it holds
        /// at the time, which is normally the constructor's instance.
        /// </summary>
        DAL mDAL;
        string appBaseURL = "";
        /// <summary>
        /// Sacco-wide settings: the date format and class code used when a batch is created, and
        /// the LatestDB, LatestPeriodCode and LatestPeriodName that posting writes its ledger
        /// entries to.
        /// </summary>
        SaccoSettings saccoSettings;
        /// <summary>
        /// Server time captured when the manager is built. The CommsManager in PostSalaryBatches
        /// receives this value, while the ledger postings use a time read fresh from the batch DAL.
        /// </summary>
        ServerDateTime serverDateTime;

        /// <summary>
        /// Only stores the references; no query runs until a method is called, and the DAL passed
        /// here is the one restored after each file or posting call.
        /// </summary>
        public SalariesManager(DAL dAL, SaccoSettings saccoSetting, ServerDateTime serverDateAndTime)
        {
            mDAL = dAL;
            saccoSettings = saccoSetting;
            serverDateTime = serverDateAndTime;
        }

        public List<SalaryFileReadResults> ProcessSalaryTextFile(DAL_Settings dalSettings, string SalaryFileType,  string FullPathToFile, string workSheetName, IShowProgress processReport)
        {
           
            List<SalaryFileReadResults> list = new List<SalaryFileReadResults>();
            return list;
        }

        /// <summary>
        /// Posts the unposted rows of each listed batch, one member row per database transaction,
        /// and returns one result per attempted row, with Error empty on success. Missing
        /// arguments, a missing batch control record or a missing control account configuration
        /// throw and end the whole run. A failing row is rolled back and reported with its message,
        /// and the loop goes on to the next row. Rows committed in earlier batches stay posted when
        /// a later batch throws.
        /// </summary>
        public List<SalaryFileReadResults> PostSalaryBatches(DAL_Settings dalSettings,string dbName, string periodCode, List<OtherCreditAdvice> batches, string UserName,  bool showFinishedStatus, string BranchCode, IShowProgress progress)
        {
            if (progress != null)
            {
                progress.ProcessingStarting(null);
            }

            // These checks run after ProcessingStarting, so a reporter already shows the start
            // even when the call is rejected here.
            if (Utils.StringIsNullOrWhiteSpace(dbName)) throw new LantaBexException("DBName is missing");
            if (Utils.StringIsNullOrWhiteSpace(periodCode)) throw new LantaBexException("periodCode is missing");
          
            if (batches == null || batches.Count == 0) throw new LantaBexException("no batches specified for posting");

            if (progress != null)
            {
                progress.ShowProgressMessage("Loading Data...");
            }
            List<SalaryFileReadResults> results = new List<SalaryFileReadResults>();

            if (progress != null)
            {
                progress.ProcessingStarting(null);
            }
            int errorCount = 0;
            // Kept so the finally block can point mDAL back at the caller's DAL once the batch DAL
            // is finished.
            DAL callerDAL = mDAL;

            try
            {
                // A DAL built from dalSettings. Assigning it to mDAL makes the shared field,
                // GenerateTransNo, and every manager constructed below use this connection and its
                // transactions for the rest of the run.
                using (mDAL = new DAL(dalSettings))
                {
                    // One server time for the whole run, given to Accounting and LoansManager and
                    // to the loan recovery and standing order calls for every row of every batch.
                    ServerDateTime serverDateAndTime = mDAL.GetServerDateTime();

                    List<BOSACreditTypesLinkAdvances> allCredits = new BOSACreditTypesLinkAdvances().GetRecords(mDAL);

                    Accounting accounting = new Accounting(mDAL, saccoSettings, serverDateAndTime, GlobalVariables.ListOfAllFinancialPeriods , null);

                    // LoansManager gets this instance as its progress reporter, so whatever it
                    // reports lands in the empty IShowProgress methods at the end of the class and
                    // is dropped.
                    LoansManager loansManager = new LoansManager(mDAL, saccoSettings, serverDateAndTime, GlobalVariables.ListOfAllFinancialPeriods, this);

                    // The first excise settings record, or null when there are none; a null value
                    // or a zero rate skips the excise posting for every row.
                    ExciseDutySettings exciseGlobal = new ExciseDutySettings().GetRecords(mDAL).FirstOrDefault();
                       
                    // Built once for the run with the server time stored at construction, not the
                    // one read from the batch DAL a few lines above.
                    CommsManager comms = new CommsManager(mDAL, saccoSettings, serverDateTime, "", "","" );

                    foreach (OtherCreditAdvice batch in batches)
                    {
                        if (progress != null)
                        {
                            progress.ProcessingStarting(null);
                        }
                        if (progress != null)
                        {
                            progress.ShowProgressMessage("Getting Batch Control Details for Batch No " + batch.BatchNo + " Payment Type is " + batch.PaymentType);
                        }
                        // SingleOrDefault returns null when no control record matches batch
                        // number, payment type and period, and throws when more than one does.
                        // Either way the whole run stops, not just this batch.
                        OtherCreditAdviceControl batchControl = new OtherCreditAdviceControl().GetRecords(mDAL, dbName, batch.BatchNo, batch.PaymentType, periodCode).SingleOrDefault();
                        if (batchControl == null)
                        {
                            throw new LantaBexException("Batch Details not found");
                        }
                        if (progress != null)
                        {
                            progress.ShowProgressMessage("Getting Batch Transactions for Batch No " + batch.BatchNo + " Payment Type is " + batch.PaymentType + " Employer " + batch.EmployerCode + " Category " + batch.CategoryCode);
                        }
                        //posting only not yet posted, captured by other users
                        List<OtherCreditAdvice> batchTransactions = new OtherCreditAdvice().GetRecords(mDAL, dbName, periodCode, batch.PaymentType, batch.BatchNo, "N" , batch.EmployerCode, batch.CategoryCode);
                        if (progress != null)
                        {
                            progress.ShowProgressMessage("Found " + batchTransactions.Count.ToString() + " record(s) to post. Filtering by user...!!");
                        }

                        // Maker-checker rule: rows captured by the posting user are dropped,
                        // compared without regard to case, so nobody posts their own capture, and
                        // Posted is checked again as N. Example: 10 unposted rows of which 3 were
                        // captured by UserName leaves 7 to post, and those 3 stay unposted for
                        // another user.
                        batchTransactions = batchTransactions.Where(b => !b.CaptureUser.EqualsIgnoreCase(UserName) && b.Posted.EqualsIgnoreCase("N")).ToList();

                        if (progress != null)
                        {
                            progress.ShowProgressMessage("Found " + batchTransactions.Count.ToString() + " record(s) to post. Check maker checker!!");
                        }

                        List<BOSACreditTypesLinkAdvances> allLinkedCredits = allCredits.Where(crt => crt.CreditName.EqualsIgnoreCase(batch.PaymentType)).ToList();

                        // The control account configuration for the payment type supplies the
                        // account the credit is drawn from and the processing fee amount and
                        // account. Without it the run stops before any row of this batch is
                        // touched.
                        ControlAccountsConfiguration controlAccountConfig = new ControlAccountsConfiguration().GetRecords(mDAL, batch.PaymentType,true).SingleOrDefault();
                        if (controlAccountConfig == null)
                        {
                            throw new LantaBexException("Failed to get ControlAccountsConfiguration for " + batch.PaymentType);
                        }

                        // Reference shared by every ledger entry of this batch: BatchNo 12 gives
                        // PYBTC12, and the same string is passed to loan recovery and standing
                        // order processing, tying all of a row's entries to the batch.
                        string refTypeOtherType = "PYBTC" + batch.BatchNo;

                        // Example: payment type SALARY, cheque number 4471 and batch 12 give
                        // "SALARY <year> <month name> ChqNo:4471 BatchNo:12", where year and month
                        // name come from PeriodManager for periodCode and dbName. A blank ChqNo
                        // drops the whole ChqNo part.
                        string narration = batch.PaymentType + " " + PeriodManager.GetCalenderYearFromPeriodAndDB(mDAL,periodCode,dbName) + " " + PeriodManager.GetMonthNameFromID(mDAL,periodCode,dbName) + (Utils.StringIsNullOrWhiteSpace(batchControl.ChqNo) ? "" : " ChqNo:" + batchControl.ChqNo) + " BatchNo:" + batch.BatchNo;

                        // Read once per batch, so every row of the batch carries the same
                        // transaction date.
                        string transdatetime = mDAL.GetServerDateTime().DateInUserFormat;

                        if (progress != null)
                        {
                            progress.ProcessingStarting(null);
                        }


                        // The row count is fixed before the loop; results for this batch are
                        // appended in the same order as the filtered rows.
                        for (int i = 0, ln = batchTransactions.Count; i < ln; i++)
                        {
                            // Reset for each row; it only becomes true under the
                            // Utils.bolIsSaccoZenvivel small-amount rule below.
                            bool isFreeAccount = false;
                            OtherCreditAdvice transaction = batchTransactions[i];
                            if (progress != null)
                            {
                                progress.ShowProgress(batchTransactions.Count, i + 1);
                            }
                            // Per row, in this order: credit the member from the control account,
                            // take the processing fee and its excise, recover loans, run standing
                            // orders, send the SMS, then mark the advice row posted. Any throw
                            // along the way lands in the catch and undoes this row only.
                            try
                            {
                                // Each row gets its own transaction. Ledger entries go to
                                // saccoSettings.LatestDB, LatestPeriodCode and LatestPeriodName,
                                // whereas dbName and periodCode only locate the advice rows that
                                // are read and marked.
                                mDAL.BeginTrans();

                                // Looks the account up in the BOSA module together with the row's
                                // EmployerCode and PayrollNo; a missing account throws into the
                                // row catch and is reported as Account not found.
                                MemberAccount memberAccount = new MemberAccount(saccoSettings).GetRecords(mDAL, transaction.AccountNo, Utils.MODULE_BOSA, true, transaction.EmployerCode, transaction.PayrollNo).SingleOrDefault();
                                if (memberAccount == null)
                                {
                                    throw new Exception("Account not found");
                                }

                                //add to Account Cr (Account) deps
                                accounting.PostTransaction(saccoSettings.LatestDB, saccoSettings.LatestPeriodCode, saccoSettings.LatestPeriodName, controlAccountConfig.ControlAccount, controlAccountConfig.ControlAccountSysCode,
                                    memberAccount.AccountNo, memberAccount.AccountSysCode, batch.PaymentType, refTypeOtherType, transaction.Amount, UserName, null, null, narration, null, null, null, null, transdatetime, BranchCode, batchControl.ChqNo,"");


                                //processing fee
                                if (controlAccountConfig.ProcessingFeeAmount > 0)
                                {
                                    // With the Utils.bolIsSaccoZenvivel flag set, a credit of 200
                                    // or less pays no processing fee and no excise: 200.00 is
                                    // free, 200.01 pays the full fee. Without the flag every row
                                    // pays whenever ProcessingFeeAmount is above zero.
                                    if (transaction.Amount <= Convert.ToDecimal(200.0) && Utils.bolIsSaccoZenvivel)
                                    {
                                        isFreeAccount = true;
                                    }

                                    // The fee posting lists the member account first and the fee
                                    // account second, the reverse of the deposit posting, which
                                    // takes the flat ProcessingFeeAmount out of the member
                                    // account. The fee does not depend on the credit amount.
                                    if (!isFreeAccount)
                                    {
                                        //recover processing fee from account
                                        accounting.PostTransaction(saccoSettings.LatestDB, saccoSettings.LatestPeriodCode, saccoSettings.LatestPeriodName, memberAccount.AccountNo, memberAccount.AccountSysCode,
                                            controlAccountConfig.ProcessingFeeAccount, controlAccountConfig.ProcessingFeeAccountSysCode,
                                            batch.PaymentType + " Processing Fee", refTypeOtherType, controlAccountConfig.ProcessingFeeAmount, UserName, null, null, narration + " Processing Fee", null, null, null, null, transdatetime, BranchCode, batchControl.ChqNo,"");

                                        //excise on processing fee
                                        if (exciseGlobal != null && exciseGlobal.ExciseDutyRate > 0)
                                        {
                                            // Excise is a percentage of the fee, not of the
                                            // credit: a rate of 20 on a fee of 50 gives 20 * 50 /
                                            // 100 = 10, taken from the member account into
                                            // ExciseDutyAccount. The next check skips a posting
                                            // that rounds down to nothing.
                                            decimal entryFees = exciseGlobal.ExciseDutyRate * controlAccountConfig.ProcessingFeeAmount / 100;
                                            if (entryFees > 0)
                                            {
                                                //recover excise duty from account
                                                accounting.PostTransaction(saccoSettings.LatestDB, saccoSettings.LatestPeriodCode, saccoSettings.LatestPeriodName, memberAccount.AccountNo, memberAccount.AccountSysCode,
                                                    exciseGlobal.ExciseDutyAccount, exciseGlobal.ExciseDutyAccountSysCode,
                                                    "Excise Duty: " + batch.PaymentType + " Processing Fee", refTypeOtherType, entryFees, UserName, null, null, "Excise Duty: " + narration + " Processing Fee", null, null, null, null, transdatetime, BranchCode, batchControl.ChqNo,"");
                                            }
                                        }

                                    }

                                }

                                //recover from other credits
                                if (Utils.bolIsSaccoValvinix)
                                {
                                    throw new Exception("Change recovery order for Valvinix... see Varden code for valvinix salary sto recovery");
                                }

                                //recover loans
                                loansManager.RecoverLoansFromCredit(memberAccount.AccountNo, memberAccount.AccountSysCode, transaction.EmployerCode, transaction.PayrollNo, serverDateAndTime.DateInUserFormat,
                                    serverDateAndTime, transaction.PaymentType, saccoSettings.LatestDB, saccoSettings.LatestPeriodCode, saccoSettings.LatestPeriodName, UserName, BranchCode,true,
                                    refTypeOtherType,false);

                                //sto
                                accounting.ProcessStandingOrdersFromSalary(STORecoveryType.AllSTO, transaction.EmployerCode, transaction.PayrollNo, memberAccount,
                                    saccoSettings.LatestPeriodCode, serverDateAndTime.DateInMySQLFormat, serverDateAndTime.DateInUserFormat, serverDateAndTime.TimeInMySQLFormat, refTypeOtherType, UserName);

                                //SMS
                                if (transaction.PhoneNo.Length > 6)
                                {
                                    // Only phone numbers longer than 6 characters get an SMS. The
                                    // account is read again at this point because loans and
                                    // standing orders have already run in this transaction, so the
                                    // message shows the balance left after those deductions.
                                    memberAccount = new MemberAccount(saccoSettings).GetRecords(mDAL, memberAccount.AccountNo).SingleOrDefault();

                                    // The amount and balance are formatted through
                                    // Utils.FormatPesa; the balance is AvailableBalance from the
                                    // re-read record.
                                    string trans = transaction.PaymentType + " Credited to your account. Amount Ksh " + Utils.FormatPesa(transaction.Amount) + " . Your available balance is Ksh " + Utils.FormatPesa(memberAccount.AvailableBalance) + " . Dial *555# for mbanking. Thank you.";



                                    comms.SendSMS(transaction.PhoneNo, trans, null,"Salary Credit Alert" , "200", memberAccount.AccountSysCode);
                                }

                                //mark as entered
                                if (mDAL.ExecuteQuery("UPDATE " + dbName + ".OtherCreditAdvice" + periodCode + " SET PostUser='" + Utils.ReplaceChars(UserName) + "',PostDate=CURRENT_DATE(),Posted='Y' WHERE Posted='N' AND RefID='" + transaction.RefID + "'") == 0)
                                {
                                    // The update matches only rows still marked N, so a row that
                                    // some other run has posted in the meantime updates nothing.
                                    // Throwing here rolls back this row's deposit, fee, excise,
                                    // loan and standing order entries.
                                    throw new LantaBexException("Record not found or is already posted");
                                }

                                // The success result is added just before the commit; if
                                // CommitTrans throws, the catch adds a second result for the same
                                // row that carries the error.
                                results.Add(new SalaryFileReadResults { AccountNo = transaction.AccountNo, AccountName = transaction.AccountName, Error = "" });

                                // The commit makes this row's postings and its Posted=Y flag
                                // permanent together.
                                mDAL.CommitTrans();
                            }
                            catch (Exception e)
                            {
                                //rollback automatically if open
                                if (mDAL.GetTransaction() != null)
                                {
                                    // GetTransaction is checked first so the rollback runs only
                                    // while a transaction is still open on the batch DAL.
                                    mDAL.RollBackTrans();
                                }
                                // The row is reported with the exception message and the loop
                                // continues with the next row of the same batch.
                                results.Add(new SalaryFileReadResults { AccountNo = transaction.AccountNo, AccountName = transaction.AccountName, Error = e.Message });
                                errorCount++;
                            }

                        }
                        
                    }
                }
            }
            catch (Exception e)
            {
                if (progress != null)
                {
                    // Only batch-level failures reach this point; they are shown on the reporter
                    // and then rethrown unchanged.
                    progress.ShowProgressMessage("ERROR: " + e.Message);
                }
                throw;
            }
            finally
            {
                try
                {
                    // The using block has already disposed the batch DAL; any exception from this
                    // Dispose is swallowed so that execution reaches the line that restores mDAL.
                    mDAL.Dispose();
                }
                catch (Exception) { }
                // From here on, the class works on the caller's DAL again.
                mDAL = callerDAL;
            }
            

            return results;
        }

        /// <summary>
        /// Reads and validates the worksheet, then stores each valid line as an unposted advice row
        /// in batchNo for creditType, each line in its own transaction. Returns the read results,
        /// with Error filled in for lines that failed either validation or saving. All seven string
        /// arguments must be non-blank, and the checks run before any file is opened.
        /// </summary>
        public List<SalaryFileReadResults> SaveSalaryFile(DAL_Settings dalSettings, string FullPathToFile, string dbName, string periodCode, 
            string batchNo, string creditType, string SalaryFileType, string WorkSheetName, 
            string UserName, bool showFinishedStatus, IShowProgress progress)
        {
            if (Utils.StringIsNullOrWhiteSpace(dbName)) throw new LantaBexException("DBName is missing");
            if (Utils.StringIsNullOrWhiteSpace(periodCode)) throw new LantaBexException("periodCode is missing");
            if (Utils.StringIsNullOrWhiteSpace(batchNo)) throw new LantaBexException("batchNo is missing");
            if (Utils.StringIsNullOrWhiteSpace(creditType)) throw new LantaBexException("creditType is missing");
            if (Utils.StringIsNullOrWhiteSpace(SalaryFileType)) throw new LantaBexException("SalaryFileType is missing");
            if (Utils.StringIsNullOrWhiteSpace(WorkSheetName)) throw new LantaBexException("WorkSheetName is missing");
            if (Utils.StringIsNullOrWhiteSpace(FullPathToFile)) throw new LantaBexException("FilePath is missing");

            if (progress != null)
            {
                progress.ShowProgressMessage("Loading Data...");
            }

            // The file is read before the DAL swap. ProcessSalaryExcelFile opens and restores a
            // DAL of its own, and showFinishedStatus false stops it from reporting completion, so
            // the caller hears about completion only once, at the end of this method.
            List<SalaryFileReadResults> results =  ProcessSalaryExcelFile(dalSettings, SalaryFileType, FullPathToFile, WorkSheetName, false, progress);

            if (progress != null)
            {
                progress.ProcessingStarting(null);
            }

            // Counts only lines rejected while reading; a line whose save fails has its Error set
            // in the catch below without changing this count.
            int errorCount = 0;

            // Kept so the finally block can hand mDAL back to the caller.
            DAL callerDAL = mDAL;
            try
            {
            using (mDAL = new DAL(dalSettings))
            {
                // The whole upload is refused when no control record exists for batchNo,
                // creditType and periodCode; this check happens before any line is written.
                List<OtherCreditAdviceControl> theControl = new OtherCreditAdviceControl().GetRecords(mDAL, dbName, batchNo, creditType, periodCode);
                if (theControl == null || theControl.Count == 0) throw new LantaBexException("Batch Details not found");

                for (int i = 0; i < results.Count; i++)
                {
                    SalaryFileReadResults line = results[i];

                    if (progress != null)
                    {
                        progress.ShowProgress(results.Count, i + 1);
                    }

                    // Lines that already carry an Error from reading are skipped and only counted.
                    if (Utils.StringIsNullOrWhiteSpace(line.Error))
                    {
                         mDAL.BeginTrans();

                        // The unposted row with the same batch, period, type, account, employer
                        // and payroll number is deleted first, so uploading a corrected sheet
                        // replaces amounts instead of adding duplicates. Rows already posted are
                        // left alone.
                        try
                        {
                            //delete prev
                            mDAL.ExecuteQuery("DELETE FROM " + dbName + ".OtherCreditAdvice" + periodCode + " WHERE Posted='N' " +
                                        " AND BatchNo='" + Utils.ReplaceChars(batchNo) + "' AND Period='" + Utils.ReplaceChars(periodCode) + "'  AND PaymentType='" + Utils.ReplaceChars(creditType) + "' AND AccountNo='" + Utils.ReplaceChars(line.AccountNo) + "' " +
                                        " AND EmployerCode='" + Utils.ReplaceChars(line.EmployerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(line.PayrollNo) + "' ");

                            // TransNo is worked out inside the same transaction, after the delete,
                            // as one more than the batch's current highest. Amount is converted
                            // from the rounded text produced while reading, for example "1500.5"
                            // becomes 1500.5m.
                            new OtherCreditAdvice
                            {
                                TransNo = GenerateTransNo(dbName, periodCode, batchNo),
                                BatchNo = batchNo,
                                Period = periodCode,
                                EmployerCode = line.EmployerCode,
                                PayrollNo = line.PayrollNo,
                                AccountNo = line.AccountNo,
                                Amount = Convert.ToDecimal(line.Amount),
                                PaymentType = creditType,
                                Posted = "N",
                                CaptureUser = UserName,
                                CaptureDate = mDAL.GetServerDateTime().DateInMySQLFormat
                            }.SaveAsNew(mDAL, dbName, periodCode, true);

                            // Committing per line means lines saved before a failure remain saved.
                            mDAL.CommitTrans();

                        }
                        catch (Exception e)
                        {
                            // Rolls back only the current line and copies the exception message
                            // onto its result.
                            mDAL.RollBackTrans();
                            results[i].Error = e.Message;

                        }

                        

                    }
                    else
                    {
                        errorCount++;
                    }
                }
            }
            }
            finally
            {
                // Restores the caller's DAL; the batch DAL was already disposed by the using
                // block.
                mDAL = callerDAL;
            }

            // The completion report carries the total number of lines and the count of lines
            // rejected while reading.
            if (showFinishedStatus)
            {
                if (progress != null)
                {
                    progress.ProcessingComplete(new { lines = results.Count, errors = errorCount });
                }
            }

            return results;
        }

        /// <summary>
        /// Reads the named worksheet into one SalaryFileReadResults per row, resolving each row to
        /// a member account by the lookup that SalaryFileType names, and counts the rows that end
        /// with an Error. Nothing is written to the database. The four layouts differ in their key
        /// columns and member lookup; amount rounding, the closed-account rule and the amount check
        /// are the same in each. An unknown file type throws.
        /// </summary>
        public List<SalaryFileReadResults> ProcessSalaryExcelFile(DAL_Settings dalSettings, string SalaryFileType, string FullPathToFile,  string workSheetName, bool showFinishedStatus, IShowProgress processReport)
        {
            int errorCount = 0;

            if (Utils.StringIsNullOrWhiteSpace(SalaryFileType)) throw new LantaBexException("Salary File Type is missing");
            if (Utils.StringIsNullOrWhiteSpace(FullPathToFile)) throw new LantaBexException("Path to File is missing");
            if (dalSettings==null ) throw new LantaBexException("DAL Settings is missing");
            if (Utils.StringIsNullOrWhiteSpace(workSheetName)) throw new LantaBexException("WorkSheet Name is missing");

            // Kept so the finally block can restore the caller's DAL after the lookups.
            DAL callerDAL = mDAL;
            try
            {
                List<SalaryFileReadResults> results = new List<SalaryFileReadResults>();

                if (processReport != null)
                {
                    processReport.ProcessingStarting(null);
                }

                // All member and account lookups in every branch go through this DAL by way of
                // mDAL.
                using (mDAL = new DAL(dalSettings))
                {
                    // Expects columns AccountNo, AccountName and Amount, with the account found
                    // directly by its number.
                    if (SalaryFileType.EqualsIgnoreCase("ExcelFile_UsingAccountNumbers"))
                    {
                        {
                            if (processReport != null)
                            {
                                processReport.ShowProgressMessage("Converting File to DataTable...");
                            }

                            using (DataTable table = new ExcelFileHelpers().ReadExcelFileToDataTable(FullPathToFile, workSheetName))
                            {
                                if (processReport != null)
                                {
                                    processReport.ShowProgressMessage("Processing rows");
                                }
                                for (int j = 0, ln = table.Rows.Count; j < ln; j++)
                                {
                                    DataRow row = table.Rows[j];
                                    if (processReport != null)
                                    {
                                        processReport.ShowProgress(ln, j + 1);
                                    }

                                    SalaryFileReadResults line = new SalaryFileReadResults();

                                    

                                    // Empty cells become empty strings; an empty Amount becomes
                                    // "0" in this layout but "" in the other three.
                                    string AccountNo = Convert.ToString(row["AccountNo"] == DBNull.Value ? "" : row["AccountNo"]);
                                    string AccountName = Convert.ToString(row["AccountName"] == DBNull.Value ? "" : row["AccountName"]);
                                    string Amount = Convert.ToString(row["Amount"] == DBNull.Value ? "0" : row["Amount"]);
                                    // Amounts are rounded to 2 places before the check. Math.Round
                                    // on a decimal rounds a midpoint to even, so 2.345 becomes
                                    // 2.34 and 2.355 becomes 2.36. Text that fails
                                    // Utils.IsPositiveDecimalOrZero is kept exactly as typed.
                                    if (Utils.IsPositiveDecimalOrZero(Amount))
                                    {
                                        decimal A = Convert.ToDecimal(Amount);
                                        A = Math.Round(A, 2);
                                        Amount = A.ToString();
                                    }

                                    line.Error = "";
                                    line.AccountName = AccountName;
                                    line.AccountNo = AccountNo;
                                    line.Amount = Amount;

                                    if (Utils.StringIsNullOrWhiteSpace(AccountNo))
                                    {
                                        line.Error = "Invalid Account No";
                                    }
                                    else
                                    {
                                        // Looks up by account number alone; SingleOrDefault throws
                                        // if the number matches more than one record, which ends
                                        // the whole read rather than marking one row.
                                        MemberAccount account = new MemberAccount(saccoSettings).GetRecords(mDAL, AccountNo).SingleOrDefault();

                                        if (account == null)
                                        {
                                            line.Error = "Account Not Found";
                                        }
                                        else if (account.Status.EqualsIgnoreCase(Utils.MemberAccountStatus_Closed))
                                        {
                                            // A closed account is still filled in with its stored
                                            // number, name, employer and payroll, so the user can
                                            // see whose account was refused.
                                            line.Error = "Account is Closed";
                                            line.AccountNo = account.AccountNo;
                                            line.AccountName = account.AccountName;
                                            line.EmployerCode = account.EmployerCode;
                                            line.PayrollNo = account.PayrollNo;
                                        }
                                        else
                                        {
                                            // Stored values replace what the sheet gave, and
                                            // EmployerCode and PayrollNo come from the account
                                            // record; SaveSalaryFile keys both its delete and its
                                            // insert on them.
                                            line.AccountNo = account.AccountNo;
                                            line.AccountName = account.AccountName;
                                            line.EmployerCode = account.EmployerCode;
                                            line.PayrollNo = account.PayrollNo;
                                        }

                                    }

                                    // Runs after the account checks and overwrites any earlier
                                    // Error, so a row with both a bad account and a bad amount
                                    // reports only Invalid Amount.
                                    if (!Utils.IsPositiveDecimal(Amount))
                                    {
                                        line.Error = "Invalid Amount";
                                    }


                                    if (!Utils.StringIsNullOrWhiteSpace(line.Error))
                                    {
                                        errorCount++;
                                    }

                                    // Every row is returned, valid or not, in sheet order, so the
                                    // caller can show an error against each line.
                                    results.Add(line);
                                }

                                {
                                    if (processReport != null)
                                    {
                                        processReport.ShowProgressMessage("Finished Processing File.");
                                    }
                                }
                            }
                        }


                        // Completion is reported only when the caller asks for it; SaveSalaryFile
                        // passes false here.
                        if (showFinishedStatus)
                        {
                            if (processReport != null)
                            {
                                processReport.ProcessingComplete(new { lines = results.Count, errors = errorCount });
                            }
                        }

                        return results;
                    }
                    else if (SalaryFileType.EqualsIgnoreCase("ExcelFile_UsingPayrollNoAndEmployerCode"))
                    {
                        if (processReport != null)
                        {
                            processReport.ShowProgressMessage("Converting File to DataTable...");
                        }

                        using (DataTable table = new ExcelFileHelpers().ReadExcelFileToDataTable(FullPathToFile, workSheetName))
                        {
                            if (processReport != null)
                            {
                                processReport.ShowProgressMessage("Processing rows");
                            }

                            for (int j = 0, ln = table.Rows.Count; j < ln; j++)
                            {
                                DataRow row = table.Rows[j];
                                if (processReport != null)
                                {
                                    processReport.ShowProgress(ln, j + 1);
                                }

                                SalaryFileReadResults line = new SalaryFileReadResults();

                                string EmployerCode = Convert.ToString(row["EmployerCode"] == DBNull.Value ? "" : row["EmployerCode"]);
                                string PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]);
                                string MemberNames = Convert.ToString(row["MemberNames"] == DBNull.Value ? "" : row["MemberNames"]);
                                string Amount = Convert.ToString(row["Amount"] == DBNull.Value ? "" : row["Amount"]);
                                if (Utils.IsPositiveDecimalOrZero(Amount))
                                {
                                    decimal A = Convert.ToDecimal(Amount);
                                    A = Math.Round(A, 2);
                                    Amount = A.ToString();
                                }

                                line.Error = "";
                                line.EmployerCode = EmployerCode;
                                line.PayrollNo = PayrollNo;
                                line.MemberNames = MemberNames;
                                // AccountName and AccountNo start empty and are filled only once a
                                // salary account is found.
                                line.AccountName = "";
                                line.AccountNo = "";
                                line.Amount = Amount;

                                string salaryAccount = "";

                                // Both the employer code and the payroll number are needed; either
                                // one blank skips the lookup.
                                if (Utils.StringIsNullOrWhiteSpace(EmployerCode) || Utils.StringIsNullOrWhiteSpace(PayrollNo))
                                {
                                    line.Error = "Invalid EmployerCode or PayrollNo";
                                }
                                else
                                {
                                    // SingleOrDefault throws if the pair matches more than one
                                    // member, ending the whole read.
                                    SaccoMember member = new SaccoMember().GetRecords(mDAL, EmployerCode, PayrollNo).SingleOrDefault();

                                    if (member == null)
                                    {
                                        line.Error = "Member Record not found";
                                    }
                                    else
                                    {
                                        // The credit goes to the account named in the member's
                                        // SalaryAccount, not to an account given in the sheet.
                                        salaryAccount = member.SalaryAccount;

                                        // IDNumber is copied as soon as the member is found, even
                                        // when the account checks that follow fail.
                                        line.IDNumber = member.IDNumber;

                                        if (Utils.StringIsNullOrWhiteSpace(salaryAccount))
                                        {
                                            line.Error = "Invalid Account No";
                                        }
                                        else
                                        {
                                            MemberAccount account = new MemberAccount(saccoSettings).GetRecords(mDAL, salaryAccount).SingleOrDefault();

                                            if (account == null)
                                            {
                                                line.Error = "Account Not Found";
                                            }
                                            else if (account.Status.EqualsIgnoreCase(Utils.MemberAccountStatus_Closed))
                                            {
                                                line.Error = "Account is Closed";
                                                line.AccountNo = account.AccountNo;
                                                line.AccountName = account.AccountName;
                                                // EmployerCode and PayrollNo are taken from the
                                                // account record, replacing the values read from the
                                                // sheet.
                                                line.EmployerCode = account.EmployerCode;
                                                line.PayrollNo = account.PayrollNo;
                                            }
                                            else
                                            {
                                                line.AccountNo = account.AccountNo;
                                                line.AccountName = account.AccountName;
                                                line.EmployerCode = account.EmployerCode;
                                                line.PayrollNo = account.PayrollNo;
                                            }

                                        }
                                    }

                                }

                                if (!Utils.IsPositiveDecimal(Amount))
                                {
                                    line.Error = "Invalid Amount";
                                }

                                if (!Utils.StringIsNullOrWhiteSpace(line.Error))
                                {
                                    errorCount++;
                                }

                                results.Add(line);
                            }
                        }

                        if (processReport != null)
                        {
                            processReport.ShowProgressMessage("Finished Processing File.");
                        }
                      

                        if (showFinishedStatus)
                        {
                            if (processReport != null)
                            {
                                processReport.ProcessingComplete(new { lines = results.Count, errors = errorCount });
                            }
                        }

                        return results;
                    }
                    else if (SalaryFileType.EqualsIgnoreCase("ExcelFile_UsingPayrollNoWithoutEmployerCode"))
                    {
                        if (processReport !=null)
                        {
                            processReport.ShowProgressMessage("Converting File to DataTable...");
                        }

                        using (DataTable table = new ExcelFileHelpers().ReadExcelFileToDataTable(FullPathToFile, workSheetName))
                        {

                            if (processReport != null)
                            {
                                processReport.ShowProgressMessage("Processing rows");
                            }

                            for (int j = 0, ln = table.Rows.Count; j < ln; j++)
                            {

                                DataRow row = table.Rows[j];

                                if (processReport != null)
                                {
                                    processReport.ShowProgress(ln, j + 1);
                                }

                                SalaryFileReadResults line = new SalaryFileReadResults();

                                string PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]);
                                string MemberNames = Convert.ToString(row["MemberNames"] == DBNull.Value ? "" : row["MemberNames"]);
                                string Amount = Convert.ToString(row["Amount"] == DBNull.Value ? "" : row["Amount"]);
                                if (Utils.IsPositiveDecimalOrZero(Amount))
                                {
                                    decimal A = Convert.ToDecimal(Amount);
                                    A = Math.Round(A, 2);
                                    Amount = A.ToString();
                                }

                                line.Error = "";
                                line.PayrollNo = PayrollNo;
                                line.MemberNames = MemberNames;
                                line.AccountName = "";
                                line.AccountNo = "";
                                line.Amount = Amount;

                                string salaryAccount = "";

                                if (Utils.StringIsNullOrWhiteSpace(PayrollNo))
                                {
                                    line.Error = "Invalid PayrollNo";
                                }
                                else
                                {
                                    // null is passed for the employer code, and the row is
                                    // accepted only when exactly one member comes back.
                                    List<SaccoMember> mems = new SaccoMember().GetRecords(mDAL, null, PayrollNo);

                                    if (mems == null || mems.Count == 0)
                                    {
                                        line.Error = "Member Record not found";
                                    }
                                    else if (mems.Count > 1)
                                    {
                                        // Two members sharing payroll number 1001 under different
                                        // employers give Multiple records found, and neither
                                        // member is credited.
                                        line.Error = "Multiple records found";
                                    }
                                    else
                                    {
                                        SaccoMember member = mems[0];

                                        salaryAccount = member.SalaryAccount;

                                        // The employer code is taken from the member record, since
                                        // the sheet does not carry one.
                                        line.EmployerCode = member.EmployerCode;

                                        line.IDNumber = member.IDNumber;

                                        if (Utils.StringIsNullOrWhiteSpace(salaryAccount))
                                        {
                                            line.Error = "Invalid Account No";
                                        }
                                        else
                                        {
                                            MemberAccount account = new MemberAccount(saccoSettings).GetRecords(mDAL, salaryAccount).SingleOrDefault();

                                            if (account == null)
                                            {
                                                line.Error = "Account Not Found";
                                            }
                                            else if (account.Status.EqualsIgnoreCase(Utils.MemberAccountStatus_Closed))
                                            {
                                                line.Error = "Account is Closed";
                                                line.AccountNo = account.AccountNo;
                                                line.AccountName = account.AccountName;
                                                line.EmployerCode = account.EmployerCode;
                                                line.PayrollNo = account.PayrollNo;
                                            }
                                            else
                                            {
                                                line.AccountNo = account.AccountNo;
                                                line.AccountName = account.AccountName;
                                                line.EmployerCode = account.EmployerCode;
                                                // As in the other layouts, the account's own
                                                // EmployerCode and PayrollNo become the values
                                                // SaveSalaryFile writes.
                                                line.PayrollNo = account.PayrollNo;
                                            }

                                        }
                                    }

                                }

                                if (!Utils.IsPositiveDecimal(Amount))
                                {
                                    line.Error = "Invalid Amount";
                                }

                                if (!Utils.StringIsNullOrWhiteSpace(line.Error))
                                {
                                    errorCount++;
                                }

                                results.Add(line);
                            }
                        }

                        if (processReport != null)
                        {
                            processReport.ShowProgressMessage("Finished Processing File.");
                        }
                       

                        if (showFinishedStatus)
                        {
                            if (processReport != null)
                            {
                                processReport.ProcessingComplete(new { lines = results.Count, errors = errorCount });
                            }
                        }

                        return results;
                    }
                    else if (SalaryFileType.EqualsIgnoreCase("ExcelFile_UsingIDNumbers"))
                    {
                        {
                            using (DataTable table = new ExcelFileHelpers().ReadExcelFileToDataTable(FullPathToFile, workSheetName))
                            {

                                if (processReport != null)
                                {
                                    processReport.ShowProgressMessage("Processing rows");
                                }

                                for (int j = 0, ln = table.Rows.Count; j < ln; j++)
                                {

                                    DataRow row = table.Rows[j];

                                    if (processReport != null)
                                    {
                                        processReport.ShowProgress(ln, j + 1);
                                    }

                                    SalaryFileReadResults line = new SalaryFileReadResults();


                                    string IDNumber = Convert.ToString(row["IDNumber"] == DBNull.Value ? "" : row["IDNumber"]);
                                    string MemberNames = Convert.ToString(row["MemberNames"] == DBNull.Value ? "" : row["MemberNames"]);
                                    string Amount = Convert.ToString(row["Amount"] == DBNull.Value ? "" : row["Amount"]);
                                    if (Utils.IsPositiveDecimalOrZero(Amount))
                                    {
                                        decimal A = Convert.ToDecimal(Amount);
                                        A = Math.Round(A, 2);
                                        Amount = A.ToString();
                                    }

                                    line.Error = "";
                                    line.IDNumber = IDNumber;
                                    line.MemberNames = MemberNames;
                                    line.AccountName = "";
                                    line.AccountNo = "";
                                    line.Amount = Amount;

                                    string salaryAccount = "";

                                    if (Utils.StringIsNullOrWhiteSpace(IDNumber))
                                    {
                                        line.Error = "Invalid ID Number";
                                    }
                                    else
                                    {
                                        // GetMemberRecords is given only the ID number;
                                        // SingleOrDefault throws if more than one member comes
                                        // back, ending the whole read.
                                        SaccoMember member = new SaccoMember().GetMemberRecords(mDAL, null, null, null, IDNumber).SingleOrDefault();

                                        if (member == null)
                                        {
                                            line.Error = "Member Record not found";
                                        }
                                        else
                                        {
                                            salaryAccount = member.SalaryAccount;

                                            // The member's stored IDNumber, EmployerCode and
                                            // PayrollNo replace the sheet value, before the salary
                                            // account is checked.
                                            line.IDNumber = member.IDNumber;
                                            line.EmployerCode = member.EmployerCode;
                                            line.PayrollNo = member.PayrollNo;

                                            if (Utils.StringIsNullOrWhiteSpace(salaryAccount))
                                            {
                                                line.Error = "Invalid Account No";
                                            }
                                            else
                                            {
                                                MemberAccount account = new MemberAccount(saccoSettings).GetRecords(mDAL, salaryAccount).SingleOrDefault();

                                                if (account == null)
                                                {
                                                    line.Error = "Account Not Found";
                                                }
                                                else if (account.Status.EqualsIgnoreCase(Utils.MemberAccountStatus_Closed))
                                                {
                                                    line.Error = "Account is Closed";
                                                    line.AccountNo = account.AccountNo;
                                                    line.AccountName = account.AccountName;
                                                    line.EmployerCode = account.EmployerCode;
                                                    line.PayrollNo = account.PayrollNo;
                                                }
                                                else
                                                {
                                                    line.AccountNo = account.AccountNo;
                                                    line.AccountName = account.AccountName;
                                                    line.EmployerCode = account.EmployerCode;
                                                    line.PayrollNo = account.PayrollNo;
                                                }

                                            }
                                        }

                                    }

                                    // Same rule as the other layouts: an amount failing
                                    // Utils.IsPositiveDecimal overwrites any account error.
                                    if (!Utils.IsPositiveDecimal(Amount))
                                    {
                                        line.Error = "Invalid Amount";
                                    }

                                    if (!Utils.StringIsNullOrWhiteSpace(line.Error))
                                    {
                                        errorCount++;
                                    }

                                    results.Add(line);
                                }
                            }
                        }

                        if (processReport != null)
                        {
                            processReport.ShowProgressMessage("Finished Processing File.");
                        }
                       

                        if (showFinishedStatus)
                        {
                            if (processReport != null)
                            {
                                processReport.ProcessingComplete(new { lines = results.Count, errors = errorCount });
                            }
                        }

                        return results;
                    }
                    else
                    {
                        // Any other SalaryFileType stops before a worksheet is opened.
                        throw new Exception("Unknown file type specified");
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged; the finally block still restores mDAL.
                throw;
            }
            finally
            {
                // Restores the caller's DAL after every branch, including the returns inside the
                // using block.
                mDAL = callerDAL;
            }


        }

        /// <summary>
        /// Lists the distinct non-null batch numbers in dbName's control table for periodCode,
        /// using the DAL currently in mDAL. Blank dbName or periodCode throws before any query
        /// runs.
        /// </summary>
        public List<string> GetDistinctSalariesBatchNumbers(string dbName, string periodCode)
        {
            if (Utils.StringIsNullOrWhiteSpace(dbName))
            {
                throw new LantaBexException("Invalid DB provided");
            }

            if (Utils.StringIsNullOrWhiteSpace(periodCode))
            {
                throw new LantaBexException("Invalid Period provided");
            }

            // DISTINCT leaves one entry per batch number, even when a batch has control rows for
            // more than one payment type.
            string sql = "SELECT DISTINCT(BatchNo) AS BatchNo FROM " + dbName + ".OtherCreditAdviceControl WHERE Period='"+Utils.ReplaceChars(periodCode)+"' AND BatchNo IS NOT NULL ";

            using (DataTable table = mDAL.GetRecordsAsDataTable(sql))
            {
                List<string> results = new List<string>();

                foreach (DataRow row in table.Rows)
                {
                    // A null BatchNo cannot come back because of the IS NOT NULL filter, but the
                    // DBNull guard turns one into an empty string anyway.
                    results.Add(Convert.ToString(row["BatchNo"] == DBNull.Value ? "" : row["BatchNo"]));
                }
                return results;
            }
        }

        /// <summary>
        /// Returns a batch's advice rows for any employer and category; postedStatus is passed
        /// through as the posted filter, and an empty string is what the caller gets by default.
        /// </summary>
        public List<OtherCreditAdvice> GetSalariesBatchTransactions(string dbName, string periodCode, string batchNo, string creditType, string branchCode = "", string postedStatus = "")
        {
            return new OtherCreditAdvice().GetRecords(mDAL, dbName, periodCode, creditType, batchNo, postedStatus, null, null);
        }

        /// <summary>
        /// Builds per-batch totals for a period, optionally narrowed by branch, credit type and
        /// posted status, using the DAL in mDAL. Blank dbName or periodCode throws.
        /// </summary>
        public List<SalaryBatchSummary> GetSalariesBatchesSummary(string dbName, string periodCode, string branchCode = "", string creditType = "", string postedStatus = "")
        {
            if (Utils.StringIsNullOrWhiteSpace(dbName))
            {
                throw new LantaBexException("Invalid DB provided");
            }

            if (Utils.StringIsNullOrWhiteSpace(periodCode))
            {
                throw new LantaBexException("Invalid Period provided");
            }

            // Joins each control row to its advice rows in the period table, to
            // Main.MembersMasterFile for the category and to Main.Branches for the branch name.
            // B.Amount>0 keeps only control rows with at least one positive advice row, so a batch
            // with no captured lines does not appear.
            string SQL = "SELECT Br.BranchCode,Br.BranchName,A.PaymentDescription,A.BatchNo,CAST(DATE_FORMAT(A.BatchDate,'%d/%m/%Y') AS CHAR) AS BatchDate,B.Posted,A.ChqNo,A.PaymentType,B.EmployerCode,C.CategoryCode,SUM(Amount) AS NetAmount,COUNT(*) AS TransCount " +
                " FROM " + dbName + ".OtherCreditAdviceControl A LEFT JOIN " + dbName + ".OtherCreditAdvice" + periodCode + " B ON A.Period=B.Period AND A.BatchNo=B.BatchNo LEFT JOIN Main.MembersMasterFile C ON B.EmployerCode=C.EmployerCode AND B.PayrollNo=C.PayrollNo LEFT JOIN Main.Branches Br ON A.BranchCode=Br.BranchCode " +
                " WHERE A.Period='" + Utils.ReplaceChars(periodCode) + "' AND B.Amount>0 ";

            // Each optional filter is added only when its argument is non-blank; blank means no
            // restriction on that column.
            if (!Utils.StringIsNullOrWhiteSpace(branchCode))
            {
                SQL += " AND Br.BranchCode='" + Utils.ReplaceChars(branchCode) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(creditType))
            {
                SQL += " AND B.PaymentType='" + Utils.ReplaceChars(creditType) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(postedStatus))
            {
                SQL += " AND B.Posted='" + Utils.ReplaceChars(postedStatus) + "' ";
            }
            // One batch can give several summary rows. Example: batch 7 with four posted and two
            // unposted rows for one employer and category gives a Posted Y row with TransCount 4
            // and a Posted N row with TransCount 2, each with its own NetAmount.
            SQL += " GROUP BY A.PaymentType,A.BatchNo,B.Posted,B.EmployerCode,C.CategoryCode ";

            // The grouped query is wrapped only so that the final result can be ordered by
            // BatchNo.
            SQL = "SELECT * FROM (" + SQL + ") J ORDER BY BatchNo ASC";

            using (DataTable table = mDAL.GetRecordsAsDataTable(SQL))
            {
                List<SalaryBatchSummary> results = new List<SalaryBatchSummary>();

                foreach (DataRow row in table.Rows)
                {
                    SalaryBatchSummary summary = new SalaryBatchSummary();
                    summary.BatchDate = Convert.ToString(row["BatchDate"] == DBNull.Value ? "" : row["BatchDate"]);
                    summary.BatchNo = Convert.ToString(row["BatchNo"] == DBNull.Value ? "" : row["BatchNo"]);
                    summary.BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]);
                    summary.BranchName = Convert.ToString(row["BranchName"] == DBNull.Value ? "" : row["BranchName"]);
                    summary.Category = Convert.ToString(row["CategoryCode"] == DBNull.Value ? "" : row["CategoryCode"]);
                    summary.ChequeNo = Convert.ToString(row["ChqNo"] == DBNull.Value ? "" : row["ChqNo"]);
                    summary.CreditType = Convert.ToString(row["PaymentType"] == DBNull.Value ? "" : row["PaymentType"]);
                    summary.Description = Convert.ToString(row["PaymentDescription"] == DBNull.Value ? "" : row["PaymentDescription"]);
                    summary.EmpCode = Convert.ToString(row["EmployerCode"] == DBNull.Value ? "" : row["EmployerCode"]);
                    summary.Posted = Convert.ToString(row["Posted"] == DBNull.Value ? "" : row["Posted"]);
                    // A null sum or count is read as 0, and null text columns become empty
                    // strings.
                    summary.Totals = Convert.ToDecimal(row["NetAmount"] == DBNull.Value ? "0" : row["NetAmount"]);
                    summary.TransCount = Convert.ToInt32(row["TransCount"] == DBNull.Value ? "0" : row["TransCount"]);
                    results.Add(summary);
                }

                return results;
            }
        }

        /// <summary>
        /// Tells whether a control record exists for batchNo in periodCode. A blank dbName,
        /// periodCode or batchNo throws.
        /// </summary>
        public bool SalaryBatchNoExists(string dbName, string periodCode, string creditType, string batchNo)
        {
            if (Utils.StringIsNullOrWhiteSpace(dbName))
            {
                throw new LantaBexException("Invalid DB provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(periodCode))
            {
                throw new LantaBexException("Invalid Period provided");
            }

            if (Utils.StringIsNullOrWhiteSpace(batchNo))
            {
                throw new LantaBexException("Invalid BatchNo provided");
            }

            string sql = "SELECT BatchNo FROM " + dbName + ".OtherCreditAdviceControl WHERE Period='" + Utils.ReplaceChars(periodCode) + "' AND BatchNo='" + Utils.ReplaceChars(batchNo) + "' ";

            // A blank creditType checks the batch number under any payment type;
            // GenerateNewSalaryBatchNo passes null so that a new number clashes with no type in
            // the period.
            if (!Utils.StringIsNullOrWhiteSpace(creditType))
            {
                sql += " AND PaymentType='" + Utils.ReplaceChars(creditType) + "' ";
            }

            // True when the first cell of the result is non-blank, that is, at least one matching
            // control record exists.
            return !Utils.StringIsNullOrWhiteSpace(mDAL.GetTableCellValue(sql));
        }

        /// <summary>
        /// Captures or replaces one member's unposted credit in a batch and returns the resolved
        /// account. The caller must have begun a transaction on mDAL and owns its commit or
        /// rollback; amounts of zero or less are refused.
        /// </summary>
        public MemberAccount SaveSalaryEntry(string dbName, string periodCode, string accountNo, decimal amount, string creditType, string batchNo, string UserName)
        {
            // The delete and the insert below must commit or roll back together, so the method
            // refuses to run outside a transaction.
            if (mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            if (Utils.StringIsNullOrWhiteSpace(dbName))
            {
                throw new LantaBexException("Invalid DB provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(periodCode))
            {
                throw new LantaBexException("Invalid Period provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(batchNo))
            {
                throw new LantaBexException("Invalid BatchNo provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(creditType))
            {
                throw new LantaBexException("Invalid Credit provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(accountNo))
            {
                throw new LantaBexException("Invalid Account No. provided");
            }
            if (amount <= 0)
            {
                throw new LantaBexException("Invalid amount provided");
            }

            // BOSA lookup with blank employer and payroll filters. The account's EmployerCode and
            // PayrollNo then key both the delete and the new row.
            MemberAccount account = new MemberAccount(saccoSettings).GetRecords(mDAL, accountNo, Utils.MODULE_BOSA, true, "", "").SingleOrDefault();
            if (account == null)
            {
                throw new Exception("Invalid Account No " + accountNo);
            }

            // Removes this account's unposted row in the batch first, so saving the same account
            // twice leaves one row holding the latest amount; posted rows are kept.
            mDAL.ExecuteQuery("DELETE FROM " + dbName + ".OtherCreditAdvice" + periodCode + " WHERE BatchNo='" + Utils.ReplaceChars(batchNo) + "' AND Period='" + Utils.ReplaceChars(periodCode) + "' AND AccountNo='" + Utils.ReplaceChars(accountNo) + "' AND EmployerCode='" + Utils.ReplaceChars(account.EmployerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(account.PayrollNo) + "' AND PaymentType='" + Utils.ReplaceChars(creditType) + "' AND Posted='N'");

            // CaptureDate here is the full timestamp, whereas SaveSalaryFile stores
            // DateInMySQLFormat.
            new OtherCreditAdvice
            {
                CaptureDate = mDAL.GetServerDateTime().DateTimeStampInMySQLFormat,
                CaptureUser = UserName,
                AccountNo = accountNo,
                Amount = amount,
                BatchNo = batchNo,
                EmployerCode = account.EmployerCode,
                PaymentType = creditType,
                PayrollNo = account.PayrollNo,
                Period = periodCode,
                Posted = "N",
                TransNo = GenerateTransNo(dbName, periodCode,batchNo)

            }.SaveAsNew(mDAL, dbName, periodCode ,true);

            // Returned so the caller can show the account that was resolved and credited.
            return account;
        }

        /// <summary>
        /// Removes one account's unposted credit from a batch inside the caller's transaction and
        /// returns the account. Throws when nothing is removed.
        /// </summary>
        public MemberAccount DeleteSalaryEntry(string dbName, string periodCode, string accountNo, string creditType, string batchNo, string UserName)
        {
            if (mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            if (Utils.StringIsNullOrWhiteSpace(dbName))
            {
                throw new LantaBexException("Invalid DB provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(periodCode))
            {
                throw new LantaBexException("Invalid Period provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(batchNo))
            {
                throw new LantaBexException("Invalid BatchNo provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(creditType))
            {
                throw new LantaBexException("Invalid Credit provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(accountNo))
            {
                throw new LantaBexException("Invalid Account No. provided");
            }


            // The account lookup confirms that the account exists and supplies the return value;
            // the delete below filters on account, batch, period and type, not on employer or
            // payroll.
            MemberAccount account = new MemberAccount(saccoSettings).GetRecords(mDAL, accountNo, Utils.MODULE_BOSA, true, "", "").SingleOrDefault();
            if (account == null)
            {
                throw new Exception("Invalid Account No " + accountNo);
            }

            if (mDAL.ExecuteQuery("DELETE FROM " + dbName + ".OtherCreditAdvice" + periodCode + " WHERE BatchNo='" + Utils.ReplaceChars(batchNo) + "' AND Period='" + Utils.ReplaceChars(periodCode) + "' AND AccountNo='" + Utils.ReplaceChars(accountNo) + "' AND PaymentType='" + Utils.ReplaceChars(creditType) + "' AND Posted='N'") > 0)
            {
                // The audit entry is written only when at least one row was removed.
                new AuditManager(mDAL, saccoSettings).AuditLog(UserName, "Payments", "DeleteRecs", "Deleted Account " + accountNo + " from Salary/Fosa Credits Batch No " + batchNo + " Payment Type: " + creditType + " Db " + dbName + " Period " + periodCode, "", "", "");
            }
            else
            {
                // Zero rows deleted means the entry is already posted or was never captured; the
                // throw leaves rollback to the caller.
                throw new LantaBexException("Nothing deleted. Transaction might already be posted");
            }

            return account;
        }

        /// <summary>
        /// Deletes a batch's unposted rows and then its control record, inside the caller's
        /// transaction. Throws when the control record survives.
        /// </summary>
        public void DeleteSalaryBatch(string dbName, string periodCode, string creditType, string batchNo, string UserName)
        {
            // The two deletes below must be undone together when the second one removes nothing,
            // which only the caller's transaction can do.
            if (mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL Transaction");
            }

            if (Utils.StringIsNullOrWhiteSpace(dbName))
            {
                throw new LantaBexException("Invalid DB provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(periodCode))
            {
                throw new LantaBexException("Invalid Period provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(batchNo))
            {
                throw new LantaBexException("Invalid BatchNo provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(creditType))
            {
                throw new LantaBexException("Invalid Credit provided");
            }

            //delete unposted transactions
            mDAL.ExecuteQuery("DELETE FROM " + dbName + ".OtherCreditAdvice" + periodCode + " WHERE BatchNo='" + Utils.ReplaceChars(batchNo) + "' AND Period='" + Utils.ReplaceChars(periodCode) + "' AND PaymentType='" + Utils.ReplaceChars(creditType) + "' AND Posted='N'");

            //delete control for nonexisting transactions
            if (mDAL.ExecuteQuery("DELETE FROM " + dbName + ".OtherCreditAdviceControl WHERE BatchNo='" + Utils.ReplaceChars(batchNo) + "' AND Period='" + Utils.ReplaceChars(periodCode) + "' AND PaymentType='" + Utils.ReplaceChars(creditType) + "' AND BatchNo NOT IN (SELECT BatchNo FROM " + dbName + ".OtherCreditAdvice" + periodCode + " WHERE BatchNo='" + Utils.ReplaceChars(batchNo) + "' AND Period='" + Utils.ReplaceChars(periodCode) + "' AND PaymentType='" + Utils.ReplaceChars(creditType) + "' AND Posted='Y')") > 0)
            {
                // The control record is removed only when no posted rows remain for the batch, and
                // only then is the audit entry written.
                new AuditManager(mDAL, saccoSettings).AuditLog(UserName, "Payments", "DeleteRecs", "Deleted Salary/Other Credits Batch No " + batchNo + " Payment Type: " + creditType + " Db " + dbName + " Period " + periodCode, "", "", ""); 
            }
            else
            {
                // With posted rows present, the control record stays and this throw lets the
                // caller roll back the unposted deletes made a step earlier. Example: batch 5 with
                // 3 posted and 2 unposted rows keeps all five if the caller rolls back.
                throw new LantaBexException("Nothing deleted. Transactions might already be posted");
            }
        }

        /// <summary>
        /// Opens a new batch control record inside the caller's transaction and returns its
        /// generated batch number. The credit type must exist, and the batch date must be a valid
        /// user date that falls in the selected period, which must still be open.
        /// </summary>
        public string CreateNewSalaryBatch(string dbName, string periodCode, string creditType, string batchDate, string Description, string ChequeNo, string UserName, string BranchCode)
        {
            if (mDAL.GetTransaction() == null)
            {
                throw new LantaBexException("Must be called in SQL transaction");
            }

            if (Utils.StringIsNullOrWhiteSpace(dbName))
            {
                throw new LantaBexException("Invalid DB provided");
            }
            if (Utils.StringIsNullOrWhiteSpace(periodCode))
            {
                throw new LantaBexException("Invalid Period provided");
            }

            if (Utils.StringIsNullOrWhiteSpace(batchDate))
            {
                throw new LantaBexException("Invalid Batch Date provided");
            }

            if (Utils.StringIsNullOrWhiteSpace(creditType))
            {
                throw new LantaBexException("Invalid Credit Type provided");
            }

            // SingleOrDefault returns null for an unknown credit type and throws when several
            // records match.
            BOSACreditTypes ct = new BOSACreditTypes().GetRecords(mDAL, creditType).SingleOrDefault();
            if (ct == null)
            {
                throw new LantaBexException("Invalid Credit Type provided");
            }

            // Checked in order: date format, then whether the date falls in the period, then
            // whether the period is open; the first failure throws.
            if (!Utils.IsValidUserDate(batchDate, saccoSettings.DateFormat))
            {
                throw new Exception("Invalid Date");
            }
            if (!PeriodManager.DateIsInSaccoPeriod(mDAL, batchDate, dbName, periodCode))
            {
                throw new LantaBexException("Date not in Selected Year/Period");
            }
            if (!PeriodManager.IsPeriodOpen(mDAL, dbName, periodCode, saccoSettings.ClassCode))
            {
                throw new LantaBexException("Period Not Open");
            }

            // Numbered only after every check passes, so a rejected request generates no number.
            string newBatchNo = GenerateNewSalaryBatchNo(dbName, periodCode);

            new OtherCreditAdviceControl
            {
                // The user-format date is converted before it is stored on the control record.
                BatchDate = Utils.ConvertUserDateToMySQL(batchDate),
                BranchCode = BranchCode,
                BatchNo = newBatchNo,
                ChqNo = ChequeNo,
                PaymentDescription = Description,
                PaymentType = creditType,
                Period = periodCode
            
            }.SaveAsNew(mDAL, dbName);


            return newBatchNo;
        }

        /// <summary>
        /// Produces the next free batch number for the period by starting above the highest number
        /// in the control table.
        /// </summary>
        string GenerateNewSalaryBatchNo(string dbName,string periodCode)
        {
            string batchNo = "";
            int f = 0;

            // MAX runs over the whole control table, across every period and payment type.
            string sql = "SELECT MAX(BatchNo) AS theLastNo FROM " + dbName + ".OtherCreditAdviceControl";

            batchNo = mDAL.GetTableCellValue(sql);

            // An empty table starts from "0", so the first batch ever created gets "1".
            if (Utils.StringIsNullOrWhiteSpace(batchNo))
            {
                batchNo = "0";
            }

            // Keeps incrementing until SalaryBatchNoExists reports the number free in this period.
            // Example: MAX gives "41", so "42" is tried; if 42 is already there, "43" is returned.
            do
            {
                // Convert.ToInt32 throws when the stored value is not an integer, which aborts
                // batch creation.
                f = Convert.ToInt32(batchNo) + 1;

                batchNo = f.ToString();
            }
            while (SalaryBatchNoExists(dbName, periodCode, null, batchNo));

            return batchNo;
        }

        /// <summary>
        /// Returns the next transaction number within one batch and period, running on mDAL inside
        /// the caller's transaction.
        /// </summary>
        string GenerateTransNo(string dbName, string periodCode, string batchNo)
        {
            string transNo = "";
            int f = 0;

            // Takes the highest TransNo within this batch and period only, so numbering starts at
            // 1 again for each batch.
            string sql = "SELECT MAX(TransNo) as LastNo FROM " + dbName + ".OtherCreditAdvice" + Utils.ReplaceChars(periodCode) + " WHERE BatchNo='" + Utils.ReplaceChars(batchNo) + "' AND Period='" + Utils.ReplaceChars(periodCode) + "'";

            transNo = mDAL.GetTableCellValue(sql);


            // With no rows yet, the value starts at "0".
            if (Utils.StringIsNullOrWhiteSpace(transNo))
            {
                transNo = "0";
            }

            // Example: a highest TransNo of "5" gives "6"; an empty batch gives "1".
            f = Convert.ToInt32(transNo) + 1;

            transNo = f.ToString();

            return transNo;
        }
        
        /// <summary>
        /// These four IShowProgress members do nothing, so progress sent to this instance, as
        /// LoansManager does in PostSalaryBatches, is discarded.
        /// </summary>
        public void ShowProgress(int Max, int current)
        {
        }

        public void ShowProgressMessage(string strMessage)
        {
        }

        public void ProcessingComplete(object T)
        {
        }

        public void ProcessingStarting(object T)
        {
        }
    }
}
