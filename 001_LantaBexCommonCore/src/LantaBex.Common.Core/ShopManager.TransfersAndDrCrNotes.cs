/*
 * Posts two kinds of shop documents inside the caller's open database transaction: stock transfers
 * between two items at one branch, and debit/credit notes that move an amount between two ledger
 * accounts. A transfer first writes one header row under a newly generated system transaction
 * number. It then writes one outgoing and one incoming inventory movement that carry that same
 * number as DocNo. Notes are looked up by RefID. Posting sends each note to the general ledger
 * through Accounting, adds customer or supplier invoice statement lines and marks it Posted, while
 * rejecting changes only notes still in Captured status.
 */
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public partial class ShopManager
    {
        /// <summary>
        /// Requires an open transaction on _mDAL and checks every argument before anything is
        /// written, so a failed check leaves no rows behind. Only the source stock level is
        /// checked. DestinationQuantity is recorded as given and need not equal SourceQuantity, so
        /// for example one unit out can be booked as several units in.
        /// </summary>
        public void PostItemTransferToSubItems(ShopInventory SourceItem,ShopInventory DestinationItem,decimal SourceQuantity,decimal DestinationQuantity,string UserDocNo, string BranchCode, string UserName)
        {
            if (_mDAL.GetTransaction() == null)
                throw new LantaBexException("Must be called in SQL Transaction");

            if (Utils.StringIsNullOrWhiteSpace(UserName))
                throw new LantaBexException("Invalid username");

            if (Utils.StringIsNullOrWhiteSpace(BranchCode))
                throw new LantaBexException("Invalid Branch Code");

            if (SourceItem == null)
                throw new LantaBexException("Invalid Source Item");

            if (DestinationItem== null)
                throw new LantaBexException("Destination Source Item");

            // The comparison ignores case, so codes that differ only in letter case count as the
            // same item.
            if (Utils.EqualsIgnoreCase(SourceItem.ItemSysCode,DestinationItem.ItemSysCode))
                throw new LantaBexException("Source and Destination are the same");

            // Quantity at hand is read for the given branch only, so stock held at other branches
            // does not count toward the transfer.
            decimal SourceQAH = GetItemQuantityAtHand(SourceItem.ItemSysCode,BranchCode);

            // Taking the whole balance is allowed. With 10 at hand, moving 10 leaves 0 and passes,
            // while moving 12 gives -2 and throws.
            if ((SourceQAH-SourceQuantity) < 0)
                throw new LantaBexException("ItemName: " + SourceItem.ItemUserCode + " (" + SourceItem.ItemName + ") , Quantity: " + SourceQuantity.ToString() + " Transaction will result to negative Quantity at Hand for Branch Code " + BranchCode+". Current QAH is "+SourceQAH.ToString());

            // This number is the DocNo and SysTransNo of the header and the DocNo of both
            // movements, which is what ties the three rows together.
            string SysTransNo = GenerateShopSysTranNo(_saccoSettings.LatestDB, ShopTransactionTypes.SUB_ITEMS_TRANSFER);

            ShopTransactions shopTrans = new ShopTransactions();
            shopTrans.BranchCode = BranchCode;
            shopTrans.CaptureUser = UserName;
            shopTrans.Description = "Transfer of items to sub Items " + UserDocNo;
            shopTrans.DocNo = SysTransNo;
            shopTrans.DocStatus = "Posted";
            // The header carries no money value because the transfer only moves quantities.
            shopTrans.NetAmount = 0;
            shopTrans.PeriodCode = _saccoSettings.LatestPeriodCode;
            // Header dates and time come from fresh server calls, while the movement rows below
            // take their dates from the _serverDateTime field held by this manager.
            shopTrans.PostDate = _mDAL.GetServerDateTime().DateInMySQLFormat;
            shopTrans.Posted = "Y";
            shopTrans.PostUser = UserName;
            shopTrans.RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat;
            shopTrans.RefDate = shopTrans.PostDate;
            shopTrans.SysTransNo = SysTransNo;
            shopTrans.TransactionType = ShopTransactionTypes.SUB_ITEMS_TRANSFER;
            shopTrans.TransDate = shopTrans.PostDate;
            shopTrans.TransTime = _mDAL.GetServerDateTime().TimeInMySQLFormat;
            shopTrans.SaveAsNew(_mDAL, _saccoSettings.LatestDB);

            // Outgoing side: only QuantityOut is set on the source item's movement.
            ShopInventoryMovement invSource = new ShopInventoryMovement();
            invSource.AuditUser = UserName;
            invSource.BranchCode = BranchCode;
            invSource.Description = "Transfer of items to sub items " + SourceItem.ItemName + " to " + DestinationItem.ItemName;
            invSource.DocDate = _serverDateTime.DateInMySQLFormat;
            invSource.DocNo = SysTransNo;
            invSource.ItemSysCode = SourceItem.ItemSysCode;
            invSource.PeriodCode = _saccoSettings.LatestPeriodCode;
            invSource.QuantityOut = SourceQuantity;
            invSource.TransDate = _serverDateTime.DateInMySQLFormat;
            invSource.TransType = ShopTransactionTypes.SUB_ITEMS_TRANSFER;
            invSource.SaveAsNew(_mDAL, _saccoSettings.LatestDB);
            
            // Incoming side: the destination item receives DestinationQuantity as QuantityIn under
            // the same DocNo and branch.
            ShopInventoryMovement invDestAccount= new ShopInventoryMovement();
            invDestAccount.AuditUser = UserName;
            invDestAccount.BranchCode = BranchCode;
            invDestAccount.Description = "Transfer of items to sub items " + SourceItem.ItemName + " to " + DestinationItem.ItemName;
            invDestAccount.DocDate = _serverDateTime.DateInMySQLFormat;
            invDestAccount.DocNo = SysTransNo;
            invDestAccount.ItemSysCode = DestinationItem.ItemSysCode;
            invDestAccount.PeriodCode = _saccoSettings.LatestPeriodCode;
            invDestAccount.QuantityIn = DestinationQuantity;
            invDestAccount.TransDate = _serverDateTime.DateInMySQLFormat;
            invDestAccount.TransType = ShopTransactionTypes.SUB_ITEMS_TRANSFER;
            invDestAccount.SaveAsNew(_mDAL, _saccoSettings.LatestDB);
        }

        /// <summary>
        /// Runs one UPDATE per RefID. Because of the Status='Captured' condition, notes that are
        /// already posted or rejected are left unchanged without an error. The method returns true
        /// whatever the row counts were, and it does not check for an open transaction.
        /// </summary>
        public bool RejectShopDrCrNotes(string DBName, List<string> DocRefIDs, string UserName, string RejectReason)
        {
            foreach (string DocRefID in DocRefIDs)
            {
                // RejectDate is taken from the database server's CURRENT_DATE(), not from the
                // application clock.
                _mDAL.ExecuteQuery("UPDATE " + DBName + ".ShopDrCrNotes SET Status='Rejected',RejectReason='" + Utils.ReplaceChars(RejectReason) + "',RejectDate=CURRENT_DATE() WHERE RefID='" + Utils.ReplaceChars(DocRefID) + "' AND Status='Captured'");
            }
            return true;
        }

        /// <summary>
        /// Requires an open transaction. Every ledger entry, statement line and status change for
        /// every RefID is written inside it, and an exception on any note stops the loop at that
        /// note.
        /// </summary>
        public bool PostShopDrCrNotes(string DBName, List<string> DocRefIDs, string UserName, string ClassCode, string PostPeriod, string BranchCode)
        {
            if (_mDAL.GetTransaction() == null)
                throw new LantaBexException("Must be called in SQL Transaction");

            if (Utils.StringIsNullOrWhiteSpace(UserName))
                throw new LantaBexException("Invalid username");

            // One Accounting instance and one month name, looked up from PostPeriod, are shared by
            // every note in the loop.
            Accounting mAccounting = new Accounting(_mDAL, _saccoSettings, _serverDateTime, _AllFinPeriods, null);
            string MonthName = PeriodManager.GetMonthNameFromID(_mDAL, PostPeriod, DBName);

            foreach (string DocRefID in DocRefIDs)
            {
                ShopDrCrNotes mRecord = (new ShopDrCrNotes().GetRecords(_mDAL, DBName, "", DocRefID)).SingleOrDefault();

                // A note captured by the same user who is posting is skipped silently. It is
                // neither posted nor reported, and it keeps its current status.
                if (Utils.EqualsIgnoreCase(mRecord.CaptureUser, UserName))
                    continue;

                Account DrAccount = new Account().GetAccount(_mDAL, mRecord.DrAccNo, ClassCode);
                Account CrAccount = new Account().GetAccount(_mDAL, mRecord.CrAccNo, ClassCode);

                // Each party lookup runs only when its code is filled in. A blank code leaves the
                // party null, which the checks below accept as long as the matching invoice number
                // is also blank.
                ShopCustomers DrCustomer = Utils.StringIsNullOrWhiteSpace(mRecord.DrCustomerCode) ? null : (new ShopCustomers().GetRecords(_mDAL, mRecord.DrCustomerCode, "")).SingleOrDefault();
                ShopCustomers CrCustomer = Utils.StringIsNullOrWhiteSpace(mRecord.CrCustomerCode) ? null : (new ShopCustomers().GetRecords(_mDAL, mRecord.CrCustomerCode, "")).SingleOrDefault();
                ShopSuppliers DrSupplier = Utils.StringIsNullOrWhiteSpace(mRecord.DrSupplierCode) ? null : (new ShopSuppliers().GetRecords(_mDAL, mRecord.DrSupplierCode)).SingleOrDefault();
                ShopSuppliers CrSupplier = Utils.StringIsNullOrWhiteSpace(mRecord.CrSupplierCode) ? null : (new ShopSuppliers().GetRecords(_mDAL, mRecord.CrSupplierCode)).SingleOrDefault();

                // The ledger posting runs before the party checks, so a note that then fails a
                // check throws after its entries were already written within the transaction.
                mAccounting.PostTransaction(DBName, PostPeriod, MonthName, DrAccount, CrAccount, "ShopDrCrNote", mRecord.SysTransNo, mRecord.Amount, UserName, mRecord.DrInvoiceNo, mRecord.CrInvoiceNo, mRecord.Description, null, null, mRecord.DocDate, BranchCode,"","");

                // For customer notes, a filled DrInvoiceNo adds a debit line against DrCustomer's
                // invoice and a filled CrInvoiceNo adds a credit line against CrCustomer's
                // invoice, each for the full note amount. For example, Amount 500 with both
                // invoices set gives one line with Debit 500 and one with Credit 500.
                if (Utils.EqualsIgnoreCase(mRecord.DocType, "Customer") == true)
                {
                    // An invoice number without a customer found for it is an error, while a
                    // customer without an invoice number simply produces no line.
                    if (DrCustomer == null && Utils.StringIsNullOrWhiteSpace(mRecord.DrInvoiceNo) == false)
                        throw new LantaBexException("Missing Customer Details posting Dr/Cr No " + mRecord.SysTransNo + " Ref " + DocRefID);
                    else
                    {
                        if (Utils.StringIsNullOrWhiteSpace(mRecord.DrInvoiceNo) == false)
                        {
                            ShopInvoiceStatement invStatement = new ShopInvoiceStatement();
                            invStatement.CustomerCode = DrCustomer.CustomerCode;
                            invStatement.InvoiceNo = mRecord.DrInvoiceNo;
                            invStatement.BranchCode = BranchCode;
                            invStatement.Debit = mRecord.Amount;
                            invStatement.Credit = 0;
                            invStatement.RefUser = UserName;
                            invStatement.RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat;
                            invStatement.PostDate = _mDAL.GetServerDateTime().DateInMySQLFormat;
                            // DocDate is held in the user date format and is converted for the
                            // statement's TransDate, whereas PostDate is the server date.
                            invStatement.TransDate = Utils.ConvertUserDateToMySQL(mRecord.DocDate);
                            invStatement.SysTransNo = mRecord.SysTransNo;
                            invStatement.TransTime = _mDAL.GetServerDateTime().TimeInMySQLFormat;
                            invStatement.TransactionType = "Shop_DR_CR_Note";
                            invStatement.PeriodCode = PostPeriod;
                            invStatement.ActivityRef = "Shop_DR_CR_Note";
                            invStatement.Description = mRecord.Description;
                            invStatement.DocNo = mRecord.SysTransNo;
                            invStatement.SaveAsNew(_mDAL, DBName);
                        }

                        // The credit side is checked only after the debit line has been saved, so
                        // a missing CrCustomer throws with that debit line already written.
                        if (CrCustomer == null && Utils.StringIsNullOrWhiteSpace(mRecord.CrInvoiceNo) == false)
                            throw new LantaBexException("Missing Customer Details posting Dr/Cr No " + mRecord.SysTransNo + " Ref " + DocRefID);
                        else
                        {
                            if (Utils.StringIsNullOrWhiteSpace(mRecord.CrInvoiceNo) == false)
                            {
                                ShopInvoiceStatement invStatement = new ShopInvoiceStatement();
                                invStatement.CustomerCode = CrCustomer.CustomerCode;
                                invStatement.InvoiceNo = mRecord.CrInvoiceNo;
                                invStatement.BranchCode = BranchCode;
                                invStatement.Debit = 0;
                                invStatement.Credit = mRecord.Amount;
                                invStatement.RefUser = UserName;
                                invStatement.RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat;
                                invStatement.PostDate = _mDAL.GetServerDateTime().DateInMySQLFormat;
                                invStatement.TransDate = Utils.ConvertUserDateToMySQL(mRecord.DocDate);
                                invStatement.SysTransNo = mRecord.SysTransNo;
                                invStatement.TransTime = _mDAL.GetServerDateTime().TimeInMySQLFormat;
                                invStatement.TransactionType = "Shop_DR_CR_Note";
                                invStatement.PeriodCode = PostPeriod;
                                invStatement.ActivityRef = "Shop_DR_CR_Note";
                                invStatement.Description = mRecord.Description;
                                invStatement.DocNo = mRecord.SysTransNo;
                                invStatement.SaveAsNew(_mDAL, DBName);
                            }
                        }
                    }
                }

                // Supplier notes mirror the customer branch but fill SupplierCode instead of
                // CustomerCode. A DocType other than Customer or Supplier (compared ignoring case)
                // gets the ledger posting but no statement lines.
                if (Utils.EqualsIgnoreCase(mRecord.DocType, "Supplier") == true)
                {
                    if (DrSupplier == null && Utils.StringIsNullOrWhiteSpace(mRecord.DrInvoiceNo) == false)
                        throw new LantaBexException("Missing Supplier Details posting Dr/Cr No " + mRecord.SysTransNo + " Ref " + DocRefID);
                    else
                    {
                        if (Utils.StringIsNullOrWhiteSpace(mRecord.DrInvoiceNo) == false)
                        {
                            ShopInvoiceStatement invStatement = new ShopInvoiceStatement();
                            invStatement.SupplierCode = DrSupplier.SupplierCode;
                            invStatement.InvoiceNo = mRecord.DrInvoiceNo;
                            invStatement.BranchCode = BranchCode;
                            invStatement.Debit = mRecord.Amount;
                            invStatement.Credit = 0;
                            invStatement.RefUser = UserName;
                            invStatement.RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat;
                            invStatement.PostDate = _mDAL.GetServerDateTime().DateInMySQLFormat;
                            invStatement.TransDate = Utils.ConvertUserDateToMySQL(mRecord.DocDate);
                            invStatement.SysTransNo = mRecord.SysTransNo;
                            invStatement.TransTime = _mDAL.GetServerDateTime().TimeInMySQLFormat;
                            invStatement.TransactionType = "Shop_DR_CR_Note";
                            invStatement.PeriodCode = PostPeriod;
                            invStatement.ActivityRef = "Shop_DR_CR_Note";
                            invStatement.Description = mRecord.Description;
                            invStatement.DocNo = mRecord.SysTransNo;
                            invStatement.SaveAsNew(_mDAL, DBName);
                        }

                        if (CrSupplier == null && Utils.StringIsNullOrWhiteSpace(mRecord.CrInvoiceNo) == false)
                            throw new LantaBexException("Missing Supplier Details posting Dr/Cr No " + mRecord.SysTransNo + " Ref " + DocRefID);
                        else
                        {
                            if (Utils.StringIsNullOrWhiteSpace(mRecord.CrInvoiceNo) == false)
                            {
                                ShopInvoiceStatement invStatement = new ShopInvoiceStatement();
                                invStatement.SupplierCode = CrSupplier.SupplierCode;
                                invStatement.InvoiceNo = mRecord.CrInvoiceNo;
                                invStatement.BranchCode = BranchCode;
                                invStatement.Debit = 0;
                                invStatement.Credit = mRecord.Amount;
                                invStatement.RefUser = UserName;
                                invStatement.RecAuditDate = _mDAL.GetServerDateTime().DateTimeStampInMySQLFormat;
                                invStatement.PostDate = _mDAL.GetServerDateTime().DateInMySQLFormat;
                                invStatement.TransDate = Utils.ConvertUserDateToMySQL(mRecord.DocDate);
                                invStatement.SysTransNo = mRecord.SysTransNo;
                                invStatement.TransTime = _mDAL.GetServerDateTime().TimeInMySQLFormat;
                                invStatement.TransactionType = "Shop_DR_CR_Note";
                                invStatement.PeriodCode = PostPeriod;
                                invStatement.ActivityRef = "Shop_DR_CR_Note";
                                invStatement.Description = mRecord.Description;
                                invStatement.DocNo = mRecord.SysTransNo;
                                invStatement.SaveAsNew(_mDAL, DBName);
                            }
                        }
                    }
                }


               // The status change must touch exactly one row. Zero rows means the RefID was not
               // found or was already Posted, and the method then throws and stops the batch.
               if (_mDAL.ExecuteQuery("UPDATE " + DBName + ".ShopDrCrNotes SET Status='Posted' WHERE RefID='" + Utils.ReplaceChars(DocRefID) + "' AND Status<>'Posted'") != 1)
               {
                   throw new LantaBexException("Document is missing or already posted. DocNo " + mRecord.SysTransNo + " Ref " + DocRefID);
               }
               // PostUser and PostDate are written only after the status change succeeded, and
               // PostDate comes from the database's CURRENT_DATE().
               _mDAL.ExecuteQuery("UPDATE " + DBName + ".ShopDrCrNotes SET PostUser='" + Utils.ReplaceChars(UserName) + "',PostDate=CURRENT_DATE() WHERE RefID='" + Utils.ReplaceChars(DocRefID) + "'");
            }

            return true;
        }

    }
}
