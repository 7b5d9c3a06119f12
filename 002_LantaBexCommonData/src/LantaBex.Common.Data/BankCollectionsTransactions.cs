/*
 * Reads and writes bank collection records in the BankCollectionsTransactions table of a schema
 * named by the caller, building each SQL statement as text and running it through the supplied
 * DAL. GetRecords turns result rows into objects, optionally filtered by source document number.
 * SaveAsNew inserts a record stamped with the database server's current time. SaveAsEdit rewrites
 * every column except SysDateTime on the row identified by a reference RefID. Text values go
 * through Utils.ReplaceChars, and null or whitespace values become SQL NULL, while Amount is
 * always written as a quoted number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
    public class BankCollectionsTransactions
    {
        #region FIELDS
       public string RefID { get; set; }
        public string BankName { get; set; }
        public string ClassCode { get; set; }
        public string MemberAccNo { get; set; }
        public string ContraAccNo { get; set; }
        /// <summary>
        /// Date and time values are held as text: they are read with Convert.ToString and written
        /// back between quotes, so their format is whatever the database returns or the caller
        /// supplies.
        /// </summary>
        public string SourceDateTime { get; set; }
        /// <summary>
        /// SysDateTime is filled only on read; inserts take the server clock and edits leave the
        /// column unchanged.
        /// </summary>
        public string SysDateTime { get; set; }
        public string SourceDocNo { get; set; }
        public string SysDocNo { get; set; }
        /// <summary>
        /// Amount is the only numeric field, and a NULL in the database is read as 0.
        /// </summary>
        public decimal Amount { get; set; }
        public string PayerName { get; set; }
        public string PayerPhoneNo { get; set; }
        public string PayerIDNumber { get; set; }
        public string PaymentMode { get; set; }
        public string SourceCollectionsAccount { get; set; }
        public string SourceTrxNarration { get; set; }
        public string TransType { get; set; }
        #endregion


        #region INIT
        public BankCollectionsTransactions()
        {

        }
        #endregion
        #region GET RECORD
        /// <summary>
        /// DBName becomes the schema prefix of the table, so the same code serves any schema
        /// holding this table. Without sourceDocNo every row with a non-null RefID is returned; the
        /// fixed IS NOT NULL clause is what lets the optional filter be appended with AND.
        /// </summary>
        public List<BankCollectionsTransactions> GetRecords(DAL mDAL, string DBName, string sourceDocNo)
        {
            string filter = "";
            List<BankCollectionsTransactions> mList = new List<BankCollectionsTransactions>();; 
            filter = "SELECT RefID,BankName,ClassCode,MemberAccNo,ContraAccNo,SourceDateTime,SysDateTime,SourceDocNo,SysDocNo"
                + ",Amount,PayerName,PayerPhoneNo,PayerIDNumber,PaymentMode,SourceCollectionsAccount,SourceTrxNarration,"
                + "TransType FROM " + DBName + ".BankCollectionsTransactions WHERE RefID IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(sourceDocNo))
            {
                filter = filter + " AND SourceDocNo='" + Utils.ReplaceChars(sourceDocNo) + "'";
            }
            // The DataTable is disposed when the block ends, after all rows have been copied into
            // the list.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(filter, "GetRecords"))
            {
                mList = new List<BankCollectionsTransactions>();
                foreach(DataRow dr in dt.Rows)
                {
                    BankCollectionsTransactions BankCollectionsTransactions = new BankCollectionsTransactions();
                    BankCollectionsTransactions.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    BankCollectionsTransactions.BankName = Convert.ToString(dr["BankName"] == DBNull.Value ? "" : dr["BankName"]);
                    BankCollectionsTransactions.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    BankCollectionsTransactions.MemberAccNo = Convert.ToString(dr["MemberAccNo"] == DBNull.Value ? "" : dr["MemberAccNo"]);
                    BankCollectionsTransactions.ContraAccNo = Convert.ToString(dr["ContraAccNo"] == DBNull.Value ? "" : dr["ContraAccNo"]);
                    BankCollectionsTransactions.SourceDateTime = Convert.ToString(dr["SourceDateTime"] == DBNull.Value ? "" : dr["SourceDateTime"]);
                    BankCollectionsTransactions.SysDateTime = Convert.ToString(dr["SysDateTime"] == DBNull.Value ? "" : dr["SysDateTime"]);
                    BankCollectionsTransactions.SourceDocNo = Convert.ToString(dr["SourceDocNo"] == DBNull.Value ? "" : dr["SourceDocNo"]);
                    BankCollectionsTransactions.SysDocNo = Convert.ToString(dr["SysDocNo"] == DBNull.Value ? "" : dr["SysDocNo"]);
                    // A NULL Amount is replaced by the string "0", which Convert.ToDecimal turns
                    // into 0; any other value is converted from whatever type the column returns.
                    BankCollectionsTransactions.Amount = Convert.ToDecimal(dr["Amount"] == DBNull.Value ? "0" : dr["Amount"]);
                    BankCollectionsTransactions.PayerName = Convert.ToString(dr["PayerName"] == DBNull.Value ? "" : dr["PayerName"]);
                    BankCollectionsTransactions.PayerPhoneNo = Convert.ToString(dr["PayerPhoneNo"] == DBNull.Value ? "" : dr["PayerPhoneNo"]);
                    BankCollectionsTransactions.PayerIDNumber = Convert.ToString(dr["PayerIDNumber"] == DBNull.Value ? "" : dr["PayerIDNumber"]);
                    BankCollectionsTransactions.PaymentMode = Convert.ToString(dr["PaymentMode"] == DBNull.Value ? "" : dr["PaymentMode"]);
                    BankCollectionsTransactions.SourceCollectionsAccount = Convert.ToString(dr["SourceCollectionsAccount"] == DBNull.Value ? "" : dr["SourceCollectionsAccount"]);
                    BankCollectionsTransactions.SourceTrxNarration = Convert.ToString(dr["SourceTrxNarration"] == DBNull.Value ? "" : dr["SourceTrxNarration"]);
                    BankCollectionsTransactions.TransType = Convert.ToString(dr["TransType"] == DBNull.Value ? "" : dr["TransType"]);
                    mList.Add(BankCollectionsTransactions);
                }
                return mList;
            }
        }
        #endregion
        #region SAVE
        /// <summary>
        /// RefID is not among the inserted columns. Each appended value must keep the position of
        /// its column: SourceDocNo comes before SysDateTime here, matching the column list above.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string myStr = "INSERT INTO " + DBName + ".BankCollectionsTransactions(BankName,ClassCode,MemberAccNo,ContraAccNo,SourceDateTime,"
                + "SourceDocNo,SysDateTime,SysDocNo,Amount,PayerName,PayerPhoneNo,PayerIDNumber,PaymentMode,SourceCollectionsAccount,"
                + "SourceTrxNarration,TransType)VALUES(";

            // Whitespace-only text counts as missing, so a name made only of spaces is stored as
            // NULL.
            myStr += (string.IsNullOrWhiteSpace(BankName)) ? "NULL," : "'" + Utils.ReplaceChars(BankName) + "',";
            myStr += (string.IsNullOrWhiteSpace(ClassCode)) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            myStr += (string.IsNullOrWhiteSpace(MemberAccNo)) ? "NULL," : "'" + Utils.ReplaceChars(MemberAccNo) + "',";
            myStr += (string.IsNullOrWhiteSpace(ContraAccNo)) ? "NULL," : "'" + Utils.ReplaceChars(ContraAccNo) + "',";
            myStr += (string.IsNullOrWhiteSpace(SourceDateTime)) ? "NULL," : "'" + Utils.ReplaceChars(SourceDateTime) + "',";
            myStr += (string.IsNullOrWhiteSpace(SourceDocNo)) ? "NULL," : "'" + Utils.ReplaceChars(SourceDocNo) + "',";
            // SysDateTime ignores the property and takes the database server's CURRENT_TIMESTAMP()
            // at insert time.
            myStr += "CURRENT_TIMESTAMP(),";
            myStr += (string.IsNullOrWhiteSpace(SysDocNo)) ? "NULL," : "'" + Utils.ReplaceChars(SysDocNo) + "',";
            // A decimal's string form is never empty, so this branch always writes a quoted value
            // formatted by ToString under the current culture; for example 1500.5 becomes
            // '1500.5'.
            myStr += (string.IsNullOrWhiteSpace(Amount.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(Amount.ToString()) + "',";
            myStr += (string.IsNullOrWhiteSpace(PayerName)) ? "NULL," : "'" + Utils.ReplaceChars(PayerName) + "',";
            myStr += (string.IsNullOrWhiteSpace(PayerPhoneNo)) ? "NULL," : "'" + Utils.ReplaceChars(PayerPhoneNo) + "',";
            myStr += (string.IsNullOrWhiteSpace(PayerIDNumber)) ? "NULL," : "'" + Utils.ReplaceChars(PayerIDNumber) + "',";
            myStr += (string.IsNullOrWhiteSpace(PaymentMode)) ? "NULL," : "'" + Utils.ReplaceChars(PaymentMode) + "',";
            myStr += (string.IsNullOrWhiteSpace(SourceCollectionsAccount)) ? "NULL," : "'" + Utils.ReplaceChars(SourceCollectionsAccount) + "',";
            myStr += (string.IsNullOrWhiteSpace(SourceTrxNarration)) ? "NULL," : "'" + Utils.ReplaceChars(SourceTrxNarration) + "',";
            // The final value has no trailing comma and closes the VALUES parenthesis.
            myStr += (string.IsNullOrWhiteSpace(TransType)) ? "NULL)" : "'" + Utils.ReplaceChars(TransType) + "')";
            return mDAL.ExecuteQuery(myStr, "SaveAsNew");
        }
        /// <summary>
        /// RefID itself is overwritten too, so the row is located by RefRefID, and RefID changes
        /// when the property holds a new value; a null or whitespace RefID sets it to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string RefRefID)
        { 
            string myStr = " UPDATE " + DBName + ".BankCollectionsTransactions SET ";
            myStr += "RefID=" + ((string.IsNullOrWhiteSpace(RefID)) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            myStr += "BankName=" + ((string.IsNullOrWhiteSpace(BankName)) ? "NULL," : "'" + Utils.ReplaceChars(BankName) + "',");
            myStr += "ClassCode=" + ((string.IsNullOrWhiteSpace(ClassCode)) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            myStr += "MemberAccNo=" + ((string.IsNullOrWhiteSpace(MemberAccNo)) ? "NULL," : "'" + Utils.ReplaceChars(MemberAccNo) + "',");
            myStr += "ContraAccNo=" + ((string.IsNullOrWhiteSpace(ContraAccNo)) ? "NULL," : "'" + Utils.ReplaceChars(ContraAccNo) + "',");
            myStr += "SourceDateTime=" + ((string.IsNullOrWhiteSpace(SourceDateTime)) ? "NULL," : "'" + Utils.ReplaceChars(SourceDateTime) + "',");
            myStr += "SourceDocNo=" + ((string.IsNullOrWhiteSpace(SourceDocNo)) ? "NULL," : "'" + Utils.ReplaceChars(SourceDocNo) + "',");
            myStr += "SysDocNo=" + ((string.IsNullOrWhiteSpace(SysDocNo)) ? "NULL," : "'" + Utils.ReplaceChars(SysDocNo) + "',");
            myStr += "Amount=" + ((string.IsNullOrWhiteSpace(Amount.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(Amount.ToString()) + "',");
            myStr += "PayerName=" + ((string.IsNullOrWhiteSpace(PayerName)) ? "NULL," : "'" + Utils.ReplaceChars(PayerName) + "',");
            myStr += "PayerPhoneNo=" + ((string.IsNullOrWhiteSpace(PayerPhoneNo)) ? "NULL," : "'" + Utils.ReplaceChars(PayerPhoneNo) + "',");
            myStr += "PayerIDNumber=" + ((string.IsNullOrWhiteSpace(PayerIDNumber)) ? "NULL," : "'" + Utils.ReplaceChars(PayerIDNumber) + "',");
            myStr += "PaymentMode=" + ((string.IsNullOrWhiteSpace(PaymentMode)) ? "NULL," : "'" + Utils.ReplaceChars(PaymentMode) + "',");
            myStr += "SourceCollectionsAccount=" + ((string.IsNullOrWhiteSpace(SourceCollectionsAccount)) ? "NULL," : "'" + Utils.ReplaceChars(SourceCollectionsAccount) + "',");
            myStr += "SourceTrxNarration=" + ((string.IsNullOrWhiteSpace(SourceTrxNarration)) ? "NULL," : "'" + Utils.ReplaceChars(SourceTrxNarration) + "',");
            myStr += "TransType=" + ((string.IsNullOrWhiteSpace(TransType)) ? "NULL" : "'" + Utils.ReplaceChars(TransType) + "'");
            // Only rows whose RefID equals RefRefID are changed; the return value is whatever
            // mDAL.ExecuteQuery reports for the statement.
            myStr += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";
            return mDAL.ExecuteQuery(myStr, "SaveAsEdit");
        }
        #endregion
    }
}
