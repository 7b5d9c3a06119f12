/*
 * Reads and writes the payment records of shop transactions in a ShopTransactionsPayments table
 * under the schema passed as DBName. GetRecords joins Main.AccountsList twice, once for the debit
 * account and once for the credit account, so each payment comes back with both account names. The
 * results can be filtered by transaction. SaveAsNew and SaveAsEdit build INSERT and UPDATE text
 * from the object's properties, sending blank strings as NULL and Amount in invariant-culture
 * form. RefID and the two account names are only ever read, never written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
using System.ComponentModel.DataAnnotations.Schema;

namespace LantaBex.Common.Data
{
    public class ShopTransactionsPayments
    {
        /// <summary>
        /// Has a private setter and is filled only by GetRecords. SaveAsEdit matches rows on its
        /// RefRefID argument, not on this property.
        /// </summary>
        public string RefID { get; private set; }
        public string PeriodCode { get; set; }
        public string SysTransNo { get; set; }
        public string PaymentType { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Held as a string and written as quoted text, so its format is whatever the caller
        /// supplies.
        /// </summary>
        public string PaymentDate { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Used in both account lookups in GetRecords. A name is found only when the account code
        /// and ClassCode match the same AccountsList row.
        /// </summary>
        public string ClassCode { get; set; }
        public string DebitAccount { get; set; }
        public string CreditAccount { get; set; }
        public string DocNo { get; set; }
        public string ReferenceNo { get; set; }
        public string ChequeNo { get; set; }       
        public string DebitAccountName { get; set; }
        /// <summary>
        /// Spelled CreditAcountName here, while the query column is CreditAccountName. GetRecords
        /// maps one to the other.
        /// </summary>
        public string CreditAcountName { get; set; }        

        public List<ShopTransactionsPayments> GetRecords(DAL mDAL, string DBName, string TransSysNo)
        {            
            // Alias B supplies the debit account name and alias C the credit account name. Because
            // both are LEFT JOINs, a payment whose accounts are missing from AccountsList is still
            // returned, with empty names.
            string sSQLCmd = "SELECT A.RefID,C.AccountName AS CreditAccountName,B.AccountName AS DebitAccountName,A.PeriodCode,A.SysTransNo,A.PaymentType,A.Description,A.PaymentDate,A.Amount,A.ClassCode,A.DebitAccount,A.CreditAccount,A.DocNo,A.ReferenceNo,A.ChequeNo FROM " + DBName + ".ShopTransactionsPayments A LEFT JOIN Main.AccountsList B ON A.DebitAccount=B.UserCode AND A.ClassCode=B.ClassCode LEFT JOIN Main.AccountsList C ON A.CreditAccount=C.UserCode AND A.ClassCode=C.ClassCode WHERE A.RefID IS NOT NULL ";

            // A blank TransSysNo returns the payments of every transaction. There is no ORDER BY,
            // so the row order is left to the database.
            if (!Utils.StringIsNullOrWhiteSpace(TransSysNo))
            {
                sSQLCmd = sSQLCmd + " AND A.SysTransNo='" + Utils.ReplaceChars(TransSysNo) + "'";
            }

            using (DataTable dtbl = mDAL.GetRecordsAsDataTable(sSQLCmd))
            {
                List<ShopTransactionsPayments> DataRecords = new List<ShopTransactionsPayments>();

                foreach(DataRow dr in dtbl.Rows)
                {
                    ShopTransactionsPayments ClassItem = new ShopTransactionsPayments();

                    ClassItem.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    ClassItem.PeriodCode = Convert.ToString(dr["PeriodCode"] == DBNull.Value ? "" : dr["PeriodCode"]);
                    ClassItem.SysTransNo = Convert.ToString(dr["SysTransNo"] == DBNull.Value ? "" : dr["SysTransNo"]);
                    ClassItem.PaymentType = Convert.ToString(dr["PaymentType"] == DBNull.Value ? "" : dr["PaymentType"]);
                    ClassItem.Description = Convert.ToString(dr["Description"] == DBNull.Value ? "" : dr["Description"]);
                    ClassItem.PaymentDate = Convert.ToString(dr["PaymentDate"] == DBNull.Value ? "" : dr["PaymentDate"]);
                    // A null Amount becomes 0, and null text columns become empty strings.
                    ClassItem.Amount = Convert.ToDecimal(dr["Amount"] == DBNull.Value ? "0" : dr["Amount"]);
                    ClassItem.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    ClassItem.DebitAccount = Convert.ToString(dr["DebitAccount"] == DBNull.Value ? "" : dr["DebitAccount"]);
                    ClassItem.CreditAccount = Convert.ToString(dr["CreditAccount"] == DBNull.Value ? "" : dr["CreditAccount"]);
                    ClassItem.DocNo = Convert.ToString(dr["DocNo"] == DBNull.Value ? "" : dr["DocNo"]);
                    ClassItem.ReferenceNo = Convert.ToString(dr["ReferenceNo"] == DBNull.Value ? "" : dr["ReferenceNo"]);
                    ClassItem.ChequeNo = Convert.ToString(dr["ChequeNo"] == DBNull.Value ? "" : dr["ChequeNo"]);                
                    ClassItem.DebitAccountName = Convert.ToString(dr["DebitAccountName"] == DBNull.Value ? "" : dr["DebitAccountName"]);
                    // The CreditAccountName column from alias C is stored in the CreditAcountName
                    // property.
                    ClassItem.CreditAcountName = Convert.ToString(dr["CreditAccountName"] == DBNull.Value ? "" : dr["CreditAccountName"]);                

                    DataRecords.Add(ClassItem);
                }

                return DataRecords;
            }
        }
                
        public Int32 SaveAsNew(DAL mDAL,string DBName)
        {
            // The column list and the VALUES list must stay in the same order, from PeriodCode
            // first to ChequeNo last.
            string sSQLCmd = "INSERT INTO "+DBName+".ShopTransactionsPayments(PeriodCode,SysTransNo,PaymentType,Description,PaymentDate,Amount,ClassCode,DebitAccount,CreditAccount,DocNo,ReferenceNo,ChequeNo)VALUES(";

            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(PaymentType) ? "NULL," : "'" + Utils.ReplaceChars(PaymentType) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(PaymentDate) ? "NULL," : "'" + Utils.ReplaceChars(PaymentDate) + "'" + ",");
            // InvariantCulture always uses '.' as the decimal separator. For example, 1250.5 is
            // written as '1250.5' whatever the machine's regional settings are.
            sSQLCmd = sSQLCmd + "'" + Amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + "'" + ",";
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(DebitAccount) ? "NULL," : "'" + Utils.ReplaceChars(DebitAccount) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(CreditAccount) ? "NULL," : "'" + Utils.ReplaceChars(CreditAccount) + "'" + ",");
            // Unlike the other text columns, a blank DocNo is inserted as the literal 'N/A'
            // instead of NULL.
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(DocNo) ? "'N/A'," : "'" + Utils.ReplaceChars(DocNo) + "'" + ",");
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(ReferenceNo) ? "NULL," : "'" + Utils.ReplaceChars(ReferenceNo) + "'" + ",");
            // ChequeNo is the last value, so both branches close the VALUES list with ')'.
            sSQLCmd = sSQLCmd + (string.IsNullOrWhiteSpace(ChequeNo) ? "NULL)" : "'" + Utils.ReplaceChars(ChequeNo) + "'" + ")");

            return mDAL.ExecuteQuery(sSQLCmd);
        }

        /// <summary>
        /// Overwrites every payment column of the row whose RefID equals RefRefID. A blank property
        /// clears its column to NULL.
        /// </summary>
        public Int32 SaveAsEdit(DAL mDAL,string DBName,string RefRefID)
        {
            string sSQLCmd = " UPDATE "+DBName+".ShopTransactionsPayments SET ";
            sSQLCmd = sSQLCmd + "PeriodCode=" + (string.IsNullOrWhiteSpace(PeriodCode) ? "NULL," : "'" + Utils.ReplaceChars(PeriodCode) + "'" + ",");
            sSQLCmd = sSQLCmd + "SysTransNo=" + (string.IsNullOrWhiteSpace(SysTransNo) ? "NULL," : "'" + Utils.ReplaceChars(SysTransNo) + "'" + ",");
            sSQLCmd = sSQLCmd + "PaymentType=" + (string.IsNullOrWhiteSpace(PaymentType) ? "NULL," : "'" + Utils.ReplaceChars(PaymentType) + "'" + ",");
            sSQLCmd = sSQLCmd + "Description=" + (string.IsNullOrWhiteSpace(Description) ? "NULL," : "'" + Utils.ReplaceChars(Description) + "'" + ",");
            sSQLCmd = sSQLCmd + "PaymentDate=" + (string.IsNullOrWhiteSpace(PaymentDate) ? "NULL," : "'" + Utils.ReplaceChars(PaymentDate) + "'" + ",");
            // Written in invariant-culture form, the same as in SaveAsNew.
            sSQLCmd = sSQLCmd + "Amount='" + Amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + "',";
            sSQLCmd = sSQLCmd + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "'" + ",");
            sSQLCmd = sSQLCmd + "DebitAccount=" + (string.IsNullOrWhiteSpace(DebitAccount) ? "NULL," : "'" + Utils.ReplaceChars(DebitAccount) + "'" + ",");
            sSQLCmd = sSQLCmd + "CreditAccount=" + (string.IsNullOrWhiteSpace(CreditAccount) ? "NULL," : "'" + Utils.ReplaceChars(CreditAccount) + "'" + ",");
            // On edit, a blank DocNo becomes NULL, not the 'N/A' that SaveAsNew writes.
            sSQLCmd = sSQLCmd + "DocNo=" + (string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "'" + ",");
            sSQLCmd = sSQLCmd + "ReferenceNo=" + (string.IsNullOrWhiteSpace(ReferenceNo) ? "NULL," : "'" + Utils.ReplaceChars(ReferenceNo) + "'" + ",");
            // ChequeNo is the last SET item, so no comma comes before the WHERE clause.
            sSQLCmd = sSQLCmd + "ChequeNo=" + (string.IsNullOrWhiteSpace(ChequeNo) ? "NULL" : "'" + Utils.ReplaceChars(ChequeNo) + "'" + "");
            sSQLCmd = sSQLCmd + " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";

            return mDAL.ExecuteQuery(sSQLCmd);
        }
    }
}
