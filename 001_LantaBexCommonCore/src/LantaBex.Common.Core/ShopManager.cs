/*
 * Provides stock and invoice balances for the shop, makes zero-padded document numbers, and moves
 * dairy deduction rows into the shop ledger. Balances are sums over movement or statement rows.
 * Numbers come from a table's highest RefID or suffix plus one, and are then checked against
 * existing rows. Dairy data flows in two steps. ImportDairyData copies rows already marked posted
 * in a dairy database into a DeductionsFromDairy table as unposted, and must run inside a
 * transaction the caller opened on the shop DAL. PostDairyDeductionsData then posts each unposted
 * row as a customer statement credit plus an accounting entry, opening and committing its own
 * transaction per row. The settings, server date, DAL and financial periods given to the
 * constructor are shared by all these methods.
 */
using System;
using System.Collections.Generic;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System.Data;
using System.Linq;

namespace LantaBex.Common.Core
{
    public partial class ShopManager
    {
        /// <summary>
        /// Supplies LatestDB, LatestPeriodCode, LatestPeriodName and ClassCode, which pick the
        /// database, the period and the accounts that queries and postings use.
        /// </summary>
        private SaccoSettings _saccoSettings;
        /// <summary>
        /// Supplies the Year and MonthID that are embedded in the generated transaction numbers.
        /// </summary>
        private ServerDateTime _serverDateTime;
        /// <summary>
        /// Default data access for most methods; the balance methods that take a DAL argument query
        /// through that argument instead.
        /// </summary>
        private DAL _mDAL;
        /// <summary>
        /// Handed to each Accounting instance created while posting dairy deductions.
        /// </summary>
        private List<FinancialYearsAndMonths> _AllFinPeriods = new List<FinancialYearsAndMonths>();
        /// <summary>
        /// Only stores the references it is given; no query runs until a method is called.
        /// </summary>
        public ShopManager(DAL _mDAL, SaccoSettings _saccoSettings, ServerDateTime serverDateTime, List<FinancialYearsAndMonths> ListOfAllFinancialPeriods)
        {
            this._saccoSettings = _saccoSettings;
            _serverDateTime = serverDateTime;
            this._mDAL = _mDAL;
            _AllFinPeriods = ListOfAllFinancialPeriods;
        }

        /// <summary>
        /// Sums QuantityIn minus QuantityOut in ShopInventoryMovement of LatestDB for one item. A
        /// blank branch code sums across all branches. A blank item code returns zero without
        /// querying, unlike GetShopItemQuantityOnHand, which then sums every item.
        /// </summary>
        public decimal GetItemQuantityAtHand(string itemSysCode, string branchCode)
        {
            if (Utils.StringIsNullOrWhiteSpace(itemSysCode))
            {
                return decimal.Zero;
            }

            var balance = _mDAL.GetTableCellValue(
                "SELECT SUM(QuantityIn-QuantityOut) as Balance FROM " + _saccoSettings.LatestDB + ".ShopInventoryMovement " +
                " WHERE ItemSysCode='" + Utils.ReplaceChars(itemSysCode) + "' " +
                (Utils.StringIsNullOrWhiteSpace(branchCode) ? "" : " AND BranchCode='" + Utils.ReplaceChars(branchCode) + "' "));
            // An empty cell, as when no movement rows match, counts as zero. Any other non-numeric
            // text would reach Convert.ToDecimal and throw FormatException.
            if (balance == "")
            {
                balance = "0";
            }
            return Convert.ToDecimal(balance);
        }


        public void OpenFinancialYear(string PrevYearDBName, string NewYearDBName, string NewYearBFDate)
        {
        }
        /// <summary>
        /// Takes the highest RefID in Main.ShopInventory, adds one, pads it to six digits and
        /// prefixes "S". For example, highest RefID 41 gives "S000042" and an empty table gives
        /// "S000001". The result is not checked against existing item codes.
        /// </summary>
        public string GenerateNewItemSysCode()
        {
            string NewTranNo = "";
            string LastVal = _mDAL.GetTableCellValue(
                "SELECT MAX(RefID) AS LastVal FROM Main.ShopInventory"
                );

            if (LastVal == "")
            {
                LastVal = "0";
            }

            // Convert.ToInt32 limits the counter to the Int32 range.
            LastVal = (Convert.ToInt32(LastVal) + 1).ToString();
            // Left-pads with zeros to six characters; counters of seven or more digits stay
            // unpadded, so the code just gets longer.
            while (LastVal.Length < 6)
            {
                LastVal = "0" + LastVal;
            }

            NewTranNo = "S" + LastVal;
            return NewTranNo;
        }
        /// <summary>
        /// Uses the same RefID-plus-one scheme as GenerateNewItemSysCode, but on
        /// ShopInventoryReconciliation in the given database and with the prefix "RECON". For
        /// example, highest RefID 7 gives "RECON000008".
        /// </summary>
        public string GenerateNewShopInventoryReconciliationBatchNo(String dBName)
        {
            string NewTranNo = "";
            string LastVal = _mDAL.GetTableCellValue(
                "SELECT MAX(RefID) AS LastVal FROM " + dBName + ".ShopInventoryReconciliation"
                );

            if (LastVal == "")
            {
                LastVal = "0";
            }

            LastVal = (Convert.ToInt32(LastVal) + 1).ToString();
            while (LastVal.Length < 6)
            {
                LastVal = "0" + LastVal;
            }

            NewTranNo = "RECON" + LastVal;
            return NewTranNo;
        }

        /// <summary>
        /// Resolves the database through PeriodManager.GetLatestDBName rather than
        /// _saccoSettings.LatestDB and queries through the mDAL argument. Suppliers are owed
        /// credits, so the balance is Credit minus Debit for that supplier and invoice. Empty or
        /// non-numeric results yield zero.
        /// </summary>
        public decimal GetSupplierInvoiceBalance(DAL mDAL, string SupplierCode, string InvoiceNo)
        {
            string DBName = PeriodManager.GetLatestDBName(mDAL, _saccoSettings.ClassCode);
            decimal nBalance = default(decimal);
            string sSQL = "SELECT SUM(Credit-Debit) AS Balance FROM " + DBName + ".ShopInvoiceStatement WHERE SupplierCode='" + Utils.ReplaceChars(SupplierCode) + "' AND InvoiceNo='" + Utils.ReplaceChars(InvoiceNo) + "'";
            string result = mDAL.GetTableCellValue(sSQL);
            if (Utils.IsNumber(result))
            {
                nBalance = Convert.ToDecimal(result);
            }

            return nBalance;
        }

        /// <summary>
        /// Mirrors GetSupplierInvoiceBalance from the customer side, as Debit minus Credit. For
        /// example, a 500 debit and a 200 credit give 300 still owed. PostDairyDeductionsData
        /// lowers this figure by writing credits.
        /// </summary>
        public decimal GetCustomerInvoiceBalance(DAL mDAL, string CustomerCode, string InvoiceNo)
        {
            string DBName = PeriodManager.GetLatestDBName(mDAL, _saccoSettings.ClassCode);
            decimal nBalance = default(decimal);
            string sSQL = "SELECT SUM(Debit-Credit) AS Balance FROM " + DBName + ".ShopInvoiceStatement WHERE CustomerCode='" + Utils.ReplaceChars(CustomerCode) + "' AND InvoiceNo='" + Utils.ReplaceChars(InvoiceNo) + "'";
            string result = mDAL.GetTableCellValue(sSQL);
            if (Utils.IsNumber(result))
            {
                nBalance = Convert.ToDecimal(result);
            }

            return nBalance;
        }

        #region POST BANKED FILES

        /// <summary>
        /// Posts every unposted row of the period's DeductionsFromDairy table. Each row gets its
        /// own transaction and adds one PostResult, with DocNo set to the row's invoice number.
        /// Rows that fail validation, or that are found already posted, are rolled back
        /// individually so the rest of the batch continues.
        /// </summary>
        public List<PostResult> PostDairyDeductionsData(string OriginDB, string SourceDB, string SourcePeriod, string PostUser, string BranchCode, IShowProgress progressHandler)
        {
            // The method begins and commits one transaction per row itself, so it refuses to start
            // while the DAL already holds an open transaction.
            if (_mDAL.GetTransaction() != null)
            {
                throw new LantaBexException("Must not be called in transaction");
            }

            List<PostResult> postResultList = new List<PostResult>();

            string LatestDBName = _saccoSettings.LatestDB;
            string LatestPeriodCode = _saccoSettings.LatestPeriodCode;
            string LatestPeriodName = _saccoSettings.LatestPeriodName;

            // The receivables account comes from the preset-accounts table. SingleOrDefault throws
            // if more than one preset record matches, and a missing preset or missing account
            // stops the run before any row is read.
            PresetAccounts mPresetAccs = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Default_Shop_Receivables_Acc).SingleOrDefault();
            if (mPresetAccs == null)
            {
                throw new LantaBexException("Invalid Receivables Preset Account");
            }
            Account receivablesAcc = new Account().GetAccount(_mDAL, mPresetAccs.AccountNo, _saccoSettings.ClassCode);

            if (receivablesAcc == null)
            {
                throw new LantaBexException("Invalid Receivables Account");
            }

            // The dairy control account is the second account in each posted accounting entry.
            mPresetAccs = new PresetAccounts().GetRecords(_mDAL, PresetAccountsConstants.Dairy_Control_Account).SingleOrDefault();
            if (mPresetAccs == null)
            {
                throw new LantaBexException("Invalid Dairy Preset Account");
            }
            Account paymentsAccount = new Account().GetAccount(_mDAL, mPresetAccs.AccountNo, _saccoSettings.ClassCode);

            if (paymentsAccount == null)
            {
                throw new LantaBexException("Invalid Dairy Account");
            }

            // One random document number is shared by every row posted in this call and fills
            // DocNo, SysTransNo and ReceiptNo on each statement line.
            string TransactionDocNo = Utils.GenerateRandomNumber();
            // Date and time are read once, so every row in the batch carries the same transaction
            // and post stamps.
            string CurrentDate = _mDAL.GetServerDateTime().DateInMySQLFormat;
            string CurrentTime = _mDAL.GetServerDateTime().TimeInMySQLFormat;

            string sSQL = "";
            // The source table name is SourceDB plus "DeductionsFromDairy" plus the SourcePeriod
            // suffix, and only rows still flagged Posted='N' are selected.
            sSQL = "SELECT RefID,InvoiceNo,IDNumber,EmployerCode,PayrollNo,CustomerName,"
                    + "InvoiceAmount,RepaymentAmount,AmountDeducted,Posted "
                    + "FROM " + SourceDB + ".DeductionsFromDairy" + SourcePeriod + " WHERE Posted='N'";
            try
            {
                using (DataTable dataSet = _mDAL.GetRecordsAsDataTable(sSQL))
                {
                    string InvoiceNo = "";
                    string IDNumber = "";
                    string EmployerCode = "";
                    string PayrollNo = "";
                    string CustomerName = "";
                    decimal InvoiceAmount = default(decimal);
                    decimal RepaymentAmount = default(decimal);
                    decimal AmountDeducted = default(decimal);
                    string RefID = "";

                    foreach (System.Data.DataRow rw in dataSet.Rows)
                    {
                        // A transaction is opened before any check, so every early exit below must
                        // roll it back before continue to avoid leaving it open for the next row.
                        _mDAL.BeginTrans();
                        var result = new PostResult();
                        // DBNull text columns become empty strings and DBNull amounts become zero,
                        // so a missing amount takes the zero-deduction path.
                        RefID = Convert.ToString(rw["RefID"] == System.DBNull.Value ? "" : rw["RefID"]);
                        InvoiceNo = Convert.ToString(rw["InvoiceNo"] == System.DBNull.Value ? "" : rw["InvoiceNo"]);
                        IDNumber = Convert.ToString(rw["IDNumber"] == System.DBNull.Value ? "" : rw["IDNumber"]);
                        EmployerCode = Convert.ToString(rw["EmployerCode"] == System.DBNull.Value ? "" : rw["EmployerCode"]);
                        PayrollNo = Convert.ToString(rw["PayrollNo"] == System.DBNull.Value ? "" : rw["PayrollNo"]);
                        CustomerName = Convert.ToString(rw["CustomerName"] == System.DBNull.Value ? "" : rw["CustomerName"]);
                        InvoiceAmount = Convert.ToDecimal(rw["InvoiceAmount"] == System.DBNull.Value ? "0" : rw["InvoiceAmount"]);
                        RepaymentAmount = Convert.ToDecimal(rw["RepaymentAmount"] == System.DBNull.Value ? "0" : rw["RepaymentAmount"]);
                        AmountDeducted = Convert.ToDecimal(rw["AmountDeducted"] == System.DBNull.Value ? "0" : rw["AmountDeducted"]);

                        if (progressHandler != null)
                        {
                            // The row index is zero-based, so the first message reads "Posting 0
                            // of N".
                            progressHandler.ShowProgress(dataSet.Rows.Count, dataSet.Rows.IndexOf(rw));
                            progressHandler.ShowProgressMessage(
                                "Posting " +
                                dataSet.Rows.IndexOf(rw).ToString() + " of " + dataSet.Rows.Count.ToString() +
                                " " + CustomerName + " Id " + IDNumber);
                        }

                        ShopCustomers customer;
                        // A blank ID number fails the row before any customer lookup.
                        if (Utils.StringIsNullOrWhiteSpace(IDNumber))
                        {
                            result.ErrorDescription = ("Invalid Customer ID No");
                            result.PostSuccess = false;
                            result.DocNo = InvoiceNo;
                            postResultList.Add(result);
                            _mDAL.RollBackTrans();
                            continue;
                        }

                     
                        // Customers are matched by ID number only. If several customers share the
                        // ID, SingleOrDefault throws, the catch rolls back and rethrows, and the
                        // whole batch stops.
                        customer = new ShopCustomers().GetRecords(_mDAL, "", IDNumber).SingleOrDefault();
                        // A zero deduction is reported as success but nothing is written and the
                        // row keeps Posted='N', so later runs select it again. This check runs
                        // before the customer check, so a zero row with an unknown customer still
                        // counts as success.
                        if (AmountDeducted == decimal.Zero)
                        {
                            result.ErrorDescription = ("");
                            result.PostSuccess = true;
                            result.DocNo = InvoiceNo;
                            postResultList.Add(result);
                            _mDAL.RollBackTrans();
                            continue;
                        }
                        // A customer record without a CustomerCode is treated the same as no
                        // match.
                        if (customer == null || Utils.StringIsNullOrWhiteSpace(customer.CustomerCode))
                        {
                            result.ErrorDescription = ("Invalid Customer ID No");
                            result.PostSuccess = false;
                            result.DocNo = InvoiceNo;
                            postResultList.Add(result);
                            _mDAL.RollBackTrans();
                            continue;
                        }

                        // The statement line is a credit for the deducted amount against the
                        // invoice, tagged as a dairy deduction and stamped with the latest period.
                        ShopInvoiceStatement statement = new ShopInvoiceStatement();
                        statement.CustomerCode = customer.CustomerCode;
                        statement.Credit = AmountDeducted;
                        statement.Debit = default(decimal);
                        statement.InvoiceNo = InvoiceNo;
                        statement.TransactionType = ShopTransactionTypes.DAIRY_DEDUCTIONS;
                        statement.TransDate = CurrentDate;
                        statement.ActivityRef = ShopTransactionTypes.DAIRY_DEDUCTIONS;
                        statement.Description = ("Dairy Deduction, Invoice No " + InvoiceNo + " Doc No " + TransactionDocNo);
                        statement.DocNo = TransactionDocNo;
                        statement.BranchCode = BranchCode;
                        statement.PostDate = CurrentDate;
                        statement.SysTransNo = TransactionDocNo;
                        statement.PeriodCode = LatestPeriodCode;
                        statement.TransTime = CurrentTime;
                        statement.ReceiptNo = TransactionDocNo;
                        statement.SaveAsNew(_mDAL, LatestDBName);

                        //Post The Accounting Entries
                        Accounting accManager = new Accounting(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods, null);
                        // Writes the ledger entry for the same amount between the dairy control
                        // and receivables accounts inside the row's transaction, so a rollback
                        // below also undoes it.
                        accManager.PostTransaction(LatestDBName, LatestPeriodCode,
                            LatestPeriodName,
                            paymentsAccount, receivablesAcc, ShopTransactionTypes.DAIRY_DEDUCTIONS,
                            TransactionDocNo, AmountDeducted, PostUser, null, InvoiceNo, ("Dairy Deduction, Invoice No " + InvoiceNo + " Doc No " + TransactionDocNo + " Cust. " + CustomerName + " id " + customer.IDNo),
                            null, null, CurrentDate, BranchCode, "", "");

                        // The update only matches while the row is still 'N'. Exactly one affected
                        // row commits the statement and ledger entries. Zero means the row was
                        // flagged posted after it was read, and the rollback discards both
                        // entries.
                        if (_mDAL.ExecuteQuery(
                            "UPDATE " + SourceDB + ".DeductionsFromDairy" + SourcePeriod + " SET Posted='Y' WHERE Posted='N' AND RefID=" + RefID
                            ) == 1)
                        {
                            // Commits the statement line, the ledger entry and the posted flag
                            // together.
                            _mDAL.CommitTrans();
                            result.ErrorDescription = ("");
                            result.PostSuccess = true;
                            result.DocNo = InvoiceNo;
                            postResultList.Add(result);
                        }
                        else
                        {
                            _mDAL.RollBackTrans();
                            result.ErrorDescription = ("Transaction is already posted");
                            result.PostSuccess = false;
                            result.DocNo = InvoiceNo;
                            postResultList.Add(result);
                        }
                        //Update Post Details For The Posted Transactions

                        _mDAL.ExecuteQuery(
                            "UPDATE " + SourceDB + ".DeductionsFromDairy" +
                            SourcePeriod + " SET SourceDB='" + Utils.ReplaceChars(OriginDB) +
                            "',PostUser='" + Utils.ReplaceChars(PostUser) +
                            "',PostDate=CURRENT_DATE() " + " WHERE RefID=" + RefID
                            );
                    }
                }

            }
            catch (Exception ex)
            {
                // Rolls back only the row in progress; rows committed earlier in the loop stay
                // posted when the exception is rethrown.
                if (_mDAL.GetTransaction() != null)
                {
                    _mDAL.RollBackTrans();
                }
                throw ex;
            }

            // Holds one result per row handled before the loop ended, whether it succeeded or
            // failed.
            return postResultList;
        }


        /// <summary>
        /// Copies deduction rows already marked Posted='Y' in the dairy database into the shop's
        /// DeductionsFromDairy table for the destination period. It reads through DAIRY_DAL and
        /// writes through SHOP_DAL inside the caller's open transaction, leaving commit or rollback
        /// to the caller.
        /// </summary>
        public void ImportDairyData(string ShopType, DAL SHOP_DAL, DAL DAIRY_DAL, string SourceDB, string SourcePeriod, string DestinationDB, string DestinationPeriod, IShowProgress progressHandler)
        {
            if (SHOP_DAL.GetTransaction() == null)
            {
                throw new LantaBexException("Import data must be called in SQL tansaction");
            }
            string sSQL = "";
            string TableName = "";
            // The shop type picks the source table name. An unrecognised type throws before any
            // query runs.
            if (Utils.EqualsIgnoreCase(ShopType, ShopTypesConstants.SHOP_TYPE_AGROVET))
            {
                TableName = "AgrovetDeductions";
            }
            else if (Utils.EqualsIgnoreCase(ShopType, ShopTypesConstants.SHOP_TYPE_AI))
            {
                TableName = "AIDeductions";
            }
            else if (Utils.EqualsIgnoreCase(ShopType, ShopTypesConstants.SHOP_TYPE_HAY_AND_FOLIGE))
            {
                TableName = "HayDeductions";
            }
            else
            {
                throw new LantaBexException("UnKnown Shop Type");
            }

            // The source table is SourceDB plus the chosen table name plus the SourcePeriod
            // suffix; only rows the dairy side marked posted are copied.
            sSQL = "SELECT InvoiceNo,IDNumber,EmployerCode,PayrollNo,CustomerName,"
                   + "InvoiceAmount,RepaymentAmount,AmountDeducted,Posted "
                   + "FROM " + SourceDB + "." + TableName + SourcePeriod + " WHERE Posted='Y'";
            using (DataTable dataSet = DAIRY_DAL.GetRecordsAsDataTable(sSQL))
            {
                var CrGlBranches = new List<Branches>();
                string InvoiceNo = "";
                string IDNumber = "";
                string EmployerCode = "";
                string PayrollNo = "";
                string CustomerName = "";
                decimal InvoiceAmount = default(decimal);
                decimal RepaymentAmount = default(decimal);
                decimal AmountDeducted = default(decimal);
                foreach (System.Data.DataRow rw in dataSet.Rows)
                {
                    InvoiceNo = Convert.ToString(rw["InvoiceNo"] == System.DBNull.Value ? "" : rw["InvoiceNo"]);
                    IDNumber = Convert.ToString(rw["IDNumber"] == System.DBNull.Value ? "" : rw["IDNumber"]);
                    EmployerCode = Convert.ToString(rw["EmployerCode"] == System.DBNull.Value ? "" : rw["EmployerCode"]);
                    PayrollNo = Convert.ToString(rw["PayrollNo"] == System.DBNull.Value ? "" : rw["PayrollNo"]);
                    CustomerName = Convert.ToString(rw["CustomerName"] == System.DBNull.Value ? "" : rw["CustomerName"]);
                    InvoiceAmount = Convert.ToDecimal(rw["InvoiceAmount"] == System.DBNull.Value ? "0" : rw["InvoiceAmount"]);
                    RepaymentAmount = Convert.ToDecimal(rw["RepaymentAmount"] == System.DBNull.Value ? "0" : rw["RepaymentAmount"]);
                    AmountDeducted = Convert.ToDecimal(rw["AmountDeducted"] == System.DBNull.Value ? "0" : rw["AmountDeducted"]);

                    // Shows a zero-based progress count, the same as in PostDairyDeductionsData.
                    if (progressHandler != null)
                    {
                        progressHandler.ShowProgress(dataSet.Rows.Count, dataSet.Rows.IndexOf(rw));
                        progressHandler.ShowProgressMessage(
                            "Importing " +
                            dataSet.Rows.IndexOf(rw).ToString() + " of " + dataSet.Rows.Count.ToString() +
                            " " + CustomerName + " Id " + IDNumber);
                    }

                    // INSERT IGNORE makes MySQL skip a row that would break a unique key in the
                    // destination table instead of raising an error inside the transaction.
                    sSQL = (" INSERT IGNORE INTO " + DestinationDB + ".DeductionsFromDairy" + DestinationPeriod + "(InvoiceNo,"
                        + "IDNumber,EmployerCode,PayrollNo,CustomerName,"
                        + "InvoiceAmount,RepaymentAmount,AmountDeducted,Posted,SourceDB)VALUES(");

                    sSQL += ("'" + Utils.ReplaceChars(InvoiceNo) + "',");
                    sSQL += ("'" + Utils.ReplaceChars(IDNumber) + "',");
                    sSQL += ("'" + Utils.ReplaceChars(EmployerCode) + "',");
                    sSQL += ("'" + Utils.ReplaceChars(PayrollNo) + "',");
                    sSQL += ("'" + Utils.ReplaceChars(CustomerName) + "',");
                    sSQL += ("'" + Utils.ReplaceChars(InvoiceAmount.ToString()) + "',");
                    sSQL += ("'" + Utils.ReplaceChars(RepaymentAmount.ToString()) + "',");
                    sSQL += ("'" + Utils.ReplaceChars(AmountDeducted.ToString()) + "',");
                    // New rows are stored as Posted='N' so PostDairyDeductionsData selects them.
                    // SourceDB records which dairy database they came from.
                    sSQL += "'N',";
                    sSQL += ("'" + Utils.ReplaceChars(SourceDB) + "')");

                    // Each row is inserted with its own statement, and nothing is committed here.
                    SHOP_DAL.ExecuteQuery(sSQL);
                }
            }
        }

        #endregion


        /// <summary>
        /// Starts from a WHERE clause that is always true for stored items, so the item and branch
        /// filters can each be appended with AND or omitted. A blank item code sums stock across
        /// all items, and a blank branch sums across all branches. The database comes from
        /// PeriodManager, and empty or non-numeric results give zero.
        /// </summary>
        public decimal GetShopItemQuantityOnHand(DAL mDAL, string ItemSysCode, string BranchCode)
        {
            var DBName = PeriodManager.GetLatestDBName(mDAL, _saccoSettings.ClassCode);
            decimal nBalance = default(decimal);
            string sSQL = "SELECT SUM(QuantityIn-QuantityOut) AS Balance FROM " + DBName + ".ShopInventoryMovement WHERE ItemSysCode IS NOT NULL";
            if (!Utils.StringIsNullOrWhiteSpace(ItemSysCode))
            {
                sSQL += " AND ItemSysCode='" + Utils.ReplaceChars(ItemSysCode) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(BranchCode))
            {
                sSQL += " AND BranchCode='" + Utils.ReplaceChars(BranchCode) + "'";
            }
            string result = mDAL.GetTableCellValue(sSQL);
            if (Utils.IsNumber(result))
            {
                nBalance = Convert.ToDecimal(result);
            }

            return nBalance;

        }

        /// <summary>
        /// Any non-empty first cell from the lookup counts as the number already existing in
        /// ShopTransactions.
        /// </summary>
        private bool ShopSysTranNoExists(string DBName, string TransNo)
        {
            string sht_sys_trans_no = "";
            string SQLString = "SELECT SysTransNo FROM " + DBName + ".ShopTransactions WHERE SysTransNo='" + Utils.ReplaceChars(TransNo) + "'";
            sht_sys_trans_no = _mDAL.GetTableCellValue(SQLString);
            if (sht_sys_trans_no != null && sht_sys_trans_no != string.Empty)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same existence test as ShopSysTranNoExists, but against ShopDrCrNotes.
        /// </summary>
        private bool ShopDrCrNoteSysTranNoExists(string DBName, string TransNo)
        {
            string sht_sys_trans_no = "";
            string SQLString = "SELECT SysTransNo FROM " + DBName + ".ShopDrCrNotes WHERE SysTransNo='" + Utils.ReplaceChars(TransNo) + "'";
            sht_sys_trans_no = _mDAL.GetTableCellValue(SQLString);
            if (sht_sys_trans_no != null && sht_sys_trans_no != string.Empty)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds numbers as "SDCN" plus MonthID plus a six-digit counter. The query strips the
        /// prefix of the current month from matching SysTransNo values and takes the largest
        /// remaining suffix, so the counter restarts when MonthID changes. For example, if the last
        /// suffix this month is 000012, the next number ends in 000013.
        /// </summary>
        public string GenerateShopDrCrNotesSysTranNo(string DBName)
        {
            string NewTranNo = "";
            string SQLString = "SELECT MAX(REPLACE(SysTransNo,'SDCN" + _serverDateTime.MonthID + "','')) AS LastVal FROM " + DBName + ".ShopDrCrNotes WHERE SysTransNo LIKE 'SDCN" + _serverDateTime.MonthID + "%'";
            string LastVal = _mDAL.GetTableCellValue(SQLString);
            if (LastVal == "")
            {
                LastVal = "0";
            }

            LastVal = (Convert.ToInt32(LastVal) + 1).ToString();
            // Probes candidate numbers upward until one is not found in ShopDrCrNotes, so gaps or
            // duplicates in the MAX result never produce a number that is already used.
            while (true)
            {
                // Round-tripping through Int64 drops the zero padding before the number is padded
                // again, so each retry is formatted the same way.
                LastVal = Convert.ToInt64(LastVal).ToString();
                while (LastVal.Length < 6)
                {
                    LastVal = "0" + LastVal;
                }
                NewTranNo = "SDCN" + _serverDateTime.MonthID + LastVal;
                if (ShopDrCrNoteSysTranNoExists(DBName, NewTranNo))
                {
                    LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                    continue;
                }
                else
                {
                    break;
                }
            }
            return NewTranNo;
        }

        /// <summary>
        /// Numbers are a type prefix plus Year, MonthID and a six-digit counter. The counter starts
        /// from the highest RefID among ShopTransactions rows of the given type plus one, not from
        /// earlier numbers, so each candidate is probed and bumped until it is free. For example,
        /// if the highest SALES RefID is 122, the first candidate is "SL" plus Year plus MonthID
        /// plus "000123".
        /// </summary>
        public string GenerateShopSysTranNo(string DBName, string TransactionType)
        {
            string NewTranNo = "";
            string SQLString = "SELECT MAX(RefID) AS LastVal FROM " + DBName + ".ShopTransactions WHERE TransactionType='" + Utils.ReplaceChars(TransactionType) + "'";
            string LastVal = _mDAL.GetTableCellValue(SQLString);
            if (LastVal == "")
            {
                LastVal = "0";
            }

            LastVal = (Convert.ToInt32(LastVal) + 1).ToString();
            while (true)
            {
                LastVal = Convert.ToInt64(LastVal).ToString();
                while (LastVal.Length < 6)
                {
                    LastVal = "0" + LastVal;
                }

                // The type comparison ignores case, and the branches are tried in order.
                if (Utils.EqualsIgnoreCase(TransactionType, ShopTransactionTypes.SALES))
                {
                    // Sales numbers must also be free as invoice numbers: the same digits with
                    // "INV" in place of "SL" must not match any existing ShopInvoices record.
                    NewTranNo = "SL" + _serverDateTime.Year + _serverDateTime.MonthID + LastVal;

                    if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else if (new ShopInvoices().GetRecords(_mDAL, false, false, null, null, NewTranNo.Replace("SL", "INV"), "", "").Count > 0)
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (Utils.EqualsIgnoreCase(TransactionType, ShopTransactionTypes.PURCHASES))
                {
                    // Purchase numbers are also checked against invoices, using "PINV" in place of
                    // "PC".
                    NewTranNo = "PC" + _serverDateTime.Year + _serverDateTime.MonthID + LastVal;
                    if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else if (new ShopInvoices().GetRecords(_mDAL, false, false, null, null, NewTranNo.Replace("PC", "PINV"), "", "").Count > 0)
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (Utils.EqualsIgnoreCase(TransactionType, ShopTransactionTypes.PURCHASE_ORDER))
                {
                    // From here on, each type only checks its candidate against ShopTransactions
                    // before accepting it.
                    NewTranNo = "PODR" + _serverDateTime.Year + _serverDateTime.MonthID + LastVal;
                    if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (Utils.EqualsIgnoreCase(TransactionType, ShopReceiptTypes.CUSTOMER_RECEIPT))
                {
                    // Receipt and payment types come from ShopReceiptTypes, yet they draw their
                    // counter from ShopTransactions rows with the same TransactionType.
                    NewTranNo = "REC" + _serverDateTime.Year + _serverDateTime.MonthID + LastVal;
                    if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (Utils.EqualsIgnoreCase(TransactionType, ShopReceiptTypes.SUPPLIER_PAYMENT))
                {
                    NewTranNo = "PAY" + _serverDateTime.Year + _serverDateTime.MonthID + LastVal;
                    if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (Utils.EqualsIgnoreCase(TransactionType, ShopTransactionTypes.TRANSFER_TO_BRANCH))
                {
                    NewTranNo = "TRNS" + _serverDateTime.Year + _serverDateTime.MonthID + LastVal;
                    if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (Utils.EqualsIgnoreCase(TransactionType, ShopTransactionTypes.STOCK_REQUISITION))
                {
                    NewTranNo = "SRQ" + _serverDateTime.Year + _serverDateTime.MonthID + LastVal;
                    if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (Utils.EqualsIgnoreCase(TransactionType, ShopTransactionTypes.RECEIVE_FROM_BRANCH))
                {
                    NewTranNo = "BRREC" + _serverDateTime.Year + _serverDateTime.MonthID + LastVal;
                    if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (Utils.EqualsIgnoreCase(TransactionType, ShopTransactionTypes.SUB_ITEMS_TRANSFER))
                {
                    NewTranNo = "SIT" + _serverDateTime.Year + _serverDateTime.MonthID + LastVal;
                    if (ShopSysTranNoExists(DBName, NewTranNo))
                    {
                        LastVal = Convert.ToString(Convert.ToInt64(LastVal) + 1);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                // Reached only when the type matches no branch; NewTranNo stays empty and the
                // check below throws.
                break;
            }
            // An empty result means the transaction type is not supported, and an exception is
            // raised instead of returning a blank number.
            if (NewTranNo == "")
            {
                throw new LantaBexException("Failed to Generate Doc No no for " + TransactionType);
            }
            return NewTranNo;
        }
        public void InitShopInventoryMovement(DAL mDAL)
        {
        }
    }
}
