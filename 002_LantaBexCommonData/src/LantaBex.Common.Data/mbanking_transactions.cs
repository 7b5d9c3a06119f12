/*
 * Maps rows of the MySQL table mbanking.mbanking_transactions to and from objects of one class.
 * Each SQL statement is built as a string and handed to a DAL instance. Reads go through
 * GetRecords: three short overloads fill in fixed arguments and forward to the full overload. The
 * full overload appends one AND clause per supplied filter, runs the query and turns each row into
 * a new object. Writes go through SaveAsNew, which inserts the current property values, and
 * SaveAsEdit, which overwrites the listed columns of rows matching a transaction reference. Blank
 * strings and NULL columns are treated as the same thing in both directions, so a loaded object
 * can be written back without turning NULLs into empty text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One instance holds one row, and the same class also carries the data-access methods. An
    /// instance is therefore needed to call GetRecords, even though that method reads none of the
    /// caller's properties and returns fresh objects.
    /// </summary>
    public class mbanking_transactions
    {
        /// <summary>
        /// Read from the table by GetRecords but never written by SaveAsNew or SaveAsEdit. Its
        /// value on a new object is ignored, and the table decides it.
        /// </summary>
        public String ref_id { get; set; }
        /// <summary>
        /// Filled from a CAST to CHAR, so it holds MySQL's text for the timestamp rather than a
        /// formatted DateTime. Like ref_id, it is absent from the INSERT and UPDATE column lists.
        /// The on-or-after date filter in GetRecords compares against this column.
        /// </summary>
        public String trans_timestamp { get; set; }
        public String phone_no { get; set; }
        public String api_request_id { get; set; }
        public String class_code { get; set; }
        public String account_no { get; set; }
        /// <summary>
        /// A NULL amount loads as 0. On save, the decimal's text is never blank, so a zero amount
        /// is written as a value and never as NULL.
        /// </summary>
        public Decimal amount { get; set; }
        public String device_identifier_type { get; set; }
        public String device_identifier { get; set; }
        /// <summary>
        /// The key SaveAsEdit matches on and the first filter GetRecords applies. It is also among
        /// the columns SaveAsEdit overwrites, so an edit can change it.
        /// </summary>
        public String transaction_reference { get; set; }
        public String doc_no { get; set; }
        /// <summary>
        /// Written by SaveAsNew but absent from SaveAsEdit's SET list, so an edit never changes it.
        /// GetRecords measures a row's age in whole days from this column when BackLogMaxDays is
        /// above zero.
        /// </summary>
        public String request_date { get; set; }
        public String category { get; set; }
        public String trans_type { get; set; }
        public String transaction_description { get; set; }
        public String transaction_status { get; set; }
        public String notes { get; set; }
        public String loan_type_id { get; set; }
        public String reversed { get; set; }
        /// <summary>
        /// Both commission fields load as 0 when their column is NULL. Like amount, they are always
        /// written as a value on save.
        /// </summary>
        public Decimal mnocomms { get; set; }
        public Decimal saccocomms { get; set; }
        public String employer_code { get; set; }
        public String payroll_no { get; set; }
        public String source_reference { get; set; }
        public String request_application { get; set; }
        public String source_application { get; set; }
        public String ift_account_no { get; set; }
        public String ift_scheme_code { get; set; }
        public String ift_loan_serial_no { get; set; }
        public String loan_request_sys_refno { get; set; }
        public String dbname { get; set; }
        public String period_code { get; set; }
        public String mpesa_doc_no { get; set; }
        public String destination_reference { get; set; }
        public String sender_identifier_type { get; set; }
        public String sender_identifier { get; set; }
        public String sender_account { get; set; }
        public String sender_name { get; set; }
        public String sender_other_details { get; set; }
        public String receiver_identifier_type { get; set; }
        public String receiver_identifier { get; set; }
        public String receiver_account { get; set; }
        public String receiver_name { get; set; }
        public String receiver_other_details { get; set; }
        public String beneficiary_account { get; set; }
        public String beneficiary_identifier_type { get; set; }
        public String beneficiary_identifier { get; set; }
        public String beneficiary_name { get; set; }
        public String beneficiary_other_details { get; set; }
        /// <summary>
        /// The setter is private, so only code in this class sets it. GetRecords copies the stored
        /// flag into each loaded object. An object built elsewhere keeps false and is saved as 'N'.
        /// Both save methods write 'Y' or 'N' here, never NULL.
        /// </summary>
        public Boolean C2BPostedToDisbursementAcc { get; private set; }
        /// <summary>
        /// Also selected through a CAST to CHAR, so it holds MySQL's own text for the value. It is
        /// written back as that same text by both save methods.
        /// </summary>
        public String transaction_date_time { get; set; }
        public String originator_id { get; set; }
        public String product_id { get; set; }
        public String command { get; set; }

        /// <summary>
        /// Looks up by transaction reference alone. BackLogMaxDays is passed as 0, which switches
        /// off the 20-day limit that the full overload's default would apply, and every other
        /// filter is left blank. If Utils.StringIsNullOrWhiteSpace treats the reference as blank,
        /// no filter is added at all, and every row with a non-null ref_id comes back.
        /// </summary>
        public List<mbanking_transactions> GetRecords(DAL mDAL, String trans_reference)
        {
            return GetRecords(mDAL, trans_reference, null, null, 0, String.Empty, String.Empty, String.Empty, false, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
        }
        /// <summary>
        /// Same as the reference-only lookup, with no age limit, but also narrows to one
        /// originator_id. The doc number filters keep their empty defaults and add nothing.
        /// </summary>
        public List<mbanking_transactions> GetRecords(DAL mDAL, String trans_reference, String trans_originator_id)
        {
            return GetRecords(mDAL, trans_reference, null, null, 0, String.Empty, String.Empty, String.Empty, false, String.Empty, String.Empty, trans_originator_id);
        }
        /// <summary>
        /// Adds exact matches on doc_no and mpesa_doc_no to the reference and originator filters,
        /// again with no age limit. Any argument left blank simply drops its clause, so passing
        /// only docNo finds rows by doc number regardless of reference.
        /// </summary>
        public List<mbanking_transactions> GetRecords(DAL mDAL, String trans_reference, String trans_originator_id, String docNo, String mpesaDocNo)
        {
            return GetRecords(mDAL, trans_reference, null, null, 0, String.Empty, String.Empty, String.Empty, false, String.Empty, String.Empty, trans_originator_id, docNo, mpesaDocNo);
        }
        /// <summary>
        /// Builds a SELECT whose conditions are ANDed together, one per supplied argument, then
        /// maps the result. A string is skipped when Utils.StringIsNullOrWhiteSpace reports it
        /// blank. BackLogMaxDays is skipped when zero or negative, and the boolean adds its clause
        /// only when true. A direct call with just mDAL and a reference still applies the default
        /// 20-day limit, unlike the shorter overloads. Nothing matching yields an empty list. No
        /// ORDER BY is added, so rows come back in whatever order the database returns them.
        /// </summary>
        public List<mbanking_transactions> GetRecords(DAL mDAL, String trans_reference, String transType, String transStatus,
                                                        Int32 BackLogMaxDays = 20, String PhoneNo = "", String empCode = "",
                                                        String payrollNo = "", Boolean OnlyGetRecordsPostedToDisbursementAcc = false, String TransDateInMySQLOnORAfter = "",
                                                        String BeneficiaryAcc = "", String str_originator_id = "",String docno="",String mpesadocno="")
        {
            // The dates are CAST to CHAR so the string properties receive MySQL's text instead of
            // a DateTime passed through Convert.ToString. The condition ref_id IS NOT NULL gives
            // the WHERE clause a first term. Because of that, each later filter can be appended as
            // " AND ..." without checking whether it comes first.
            String cSQL = "SELECT A.ref_id,TIMESTAMPDIFF(DAY,request_date,CURRENT_TIMESTAMP()) AS DaysDiff,CAST(A.trans_timestamp AS CHAR) AS trans_timestamp,A.phone_no,A.api_request_id,A.class_code,A.account_no,A.amount,A.device_identifier_type,A.device_identifier,A.transaction_reference,A.doc_no,CAST(A.request_date AS CHAR) AS request_date,A.category,A.trans_type,A.transaction_description,A.transaction_status,A.notes,A.loan_type_id,A.reversed,A.mnocomms,A.saccocomms,A.employer_code,A.payroll_no,A.source_reference,A.request_application,A.source_application,A.ift_account_no,A.ift_scheme_code,A.ift_loan_serial_no,A.loan_request_sys_refno,A.dbname,A.period_code,A.mpesa_doc_no,A.destination_reference,A.sender_identifier_type,A.sender_identifier,A.sender_account,A.sender_name,A.sender_other_details,A.receiver_identifier_type,A.receiver_identifier,A.receiver_account,A.receiver_name,A.receiver_other_details,A.beneficiary_account,A.beneficiary_identifier_type,A.beneficiary_identifier,A.beneficiary_name,A.beneficiary_other_details,A.C2BPostedToDisbursementAcc,A.originator_id,CAST(A.transaction_date_time AS CHAR) AS transaction_date_time,A.product_id,A.command FROM mbanking.mbanking_transactions A WHERE ref_id IS NOT NULL ";

            // Each text filter goes through Utils.ReplaceChars before it is placed between single
            // quotes. Filters combine with AND, so every supplied value must match the same row.
            if (!Utils.StringIsNullOrWhiteSpace(trans_reference))
            {
                cSQL += " AND A.transaction_reference='" + Utils.ReplaceChars(trans_reference) + "'";
            }
            if(!Utils.StringIsNullOrWhiteSpace(transType))
            {
                cSQL += " AND A.trans_type='" + Utils.ReplaceChars(transType) + "'";
            }
            // transType and transStatus are exact matches on trans_type and transaction_status.
            // Null, as the short overloads pass, adds no clause.
            if(!Utils.StringIsNullOrWhiteSpace(transStatus))
            {
                cSQL += " AND A.transaction_status='" + Utils.ReplaceChars(transStatus) + "'";
            }
            // Keeps rows whose request_date lies at most BackLogMaxDays whole days before now.
            // With the default 20, a row requested 20 days ago is kept and one requested 21 days
            // ago is dropped. TIMESTAMPDIFF counts whole days, so 20 days and some hours still
            // counts as 20.
            if (BackLogMaxDays > 0)
            {
                cSQL += " AND TIMESTAMPDIFF(DAY,A.request_date,CURRENT_TIMESTAMP())<='" + BackLogMaxDays.ToString() + "' ";
            }

            // The phone, employer and payroll filters each compare their column for exact equality
            // with the given text.
            if (!Utils.StringIsNullOrWhiteSpace(PhoneNo))
            {
                cSQL += " AND A.phone_no='" + Utils.ReplaceChars(PhoneNo) + "'";
            }

            if (!Utils.StringIsNullOrWhiteSpace(empCode))
            {
                cSQL += " AND A.employer_code='" + Utils.ReplaceChars(empCode) + "'";
            }

            if (!Utils.StringIsNullOrWhiteSpace(payrollNo))
            {
                cSQL += " AND A.payroll_no='" + Utils.ReplaceChars(payrollNo) + "'";
            }


            // When true, only rows whose stored flag is 'Y' are returned. False does not restrict
            // the result to 'N' rows; it leaves the flag unfiltered.
            if (OnlyGetRecordsPostedToDisbursementAcc)
            {
                cSQL += " AND A.C2BPostedToDisbursementAcc='Y' ";
            }


            // DATE() on both sides drops the time of day, so a transaction stamped late on the
            // given day still counts as on or after it. The argument must be text that MySQL's
            // DATE() can read as a date.
            if (!Utils.StringIsNullOrWhiteSpace(TransDateInMySQLOnORAfter))
            {
                cSQL += " AND (DATE(A.trans_timestamp)>=DATE('" + Utils.ReplaceChars(TransDateInMySQLOnORAfter) + "')) ";
            }

            // Exact match on beneficiary_account. The sender and receiver accounts cannot be
            // filtered by this method.
            if (!Utils.StringIsNullOrWhiteSpace(BeneficiaryAcc))
            {
                cSQL += " AND A.beneficiary_account='" + Utils.ReplaceChars(BeneficiaryAcc) + "'";
            }


            // Restricts results to one originator_id. This is the extra argument the second and
            // third overloads pass through.
            if (!Utils.StringIsNullOrWhiteSpace(str_originator_id))
            {
                cSQL += " AND A.originator_id='" + Utils.ReplaceChars(str_originator_id) + "'";
            }
             // The doc_no and mpesa_doc_no filters are used by the third overload. Both are exact
             // matches and are independent of each other.
             if (!Utils.StringIsNullOrWhiteSpace(docno))
            {
                cSQL += " AND A.doc_no='" + Utils.ReplaceChars(docno) + "'";
            }
             if (!Utils.StringIsNullOrWhiteSpace(mpesadocno))
            {
                cSQL += " AND A.mpesa_doc_no='" + Utils.ReplaceChars(mpesadocno) + "'";
            }

            // The DataTable is disposed when this block ends. That happens only after every row
            // has been copied into plain objects, so the returned list does not depend on it.
            using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(cSQL))
            {
                List<mbanking_transactions> mlist = new List<mbanking_transactions>();

                foreach (DataRow row in mDataTable.Rows)
                {
                    // A new object is created for each row, and the instance this method was
                    // called on is left untouched.
                    mbanking_transactions mentity = new mbanking_transactions();
                    // Every string column maps DBNull to an empty string, so callers see "" rather
                    // than null for missing values. SaveAsNew and SaveAsEdit turn "" back into
                    // NULL, so a load-and-save round trip keeps NULLs as NULLs.
                    mentity.ref_id = Convert.ToString(row["ref_id"] == DBNull.Value ? "" : row["ref_id"]);
                    mentity.trans_timestamp = Convert.ToString(row["trans_timestamp"] == DBNull.Value ? "" : row["trans_timestamp"]);
                    mentity.phone_no = Convert.ToString(row["phone_no"] == DBNull.Value ? "" : row["phone_no"]);
                    mentity.api_request_id = Convert.ToString(row["api_request_id"] == DBNull.Value ? "" : row["api_request_id"]);
                    mentity.class_code = Convert.ToString(row["class_code"] == DBNull.Value ? "" : row["class_code"]);
                    mentity.account_no = Convert.ToString(row["account_no"] == DBNull.Value ? "" : row["account_no"]);
                    // Decimal columns map DBNull to the text "0", which Convert.ToDecimal turns
                    // into 0. A non-null value is converted from whatever type the DAL put in the
                    // row.
                    mentity.amount = Convert.ToDecimal(row["amount"] == DBNull.Value ? "0" : row["amount"]);
                    mentity.device_identifier_type = Convert.ToString(row["device_identifier_type"] == DBNull.Value ? "" : row["device_identifier_type"]);
                    mentity.device_identifier = Convert.ToString(row["device_identifier"] == DBNull.Value ? "" : row["device_identifier"]);
                    mentity.transaction_reference = Convert.ToString(row["transaction_reference"] == DBNull.Value ? "" : row["transaction_reference"]);
                    mentity.doc_no = Convert.ToString(row["doc_no"] == DBNull.Value ? "" : row["doc_no"]);
                    // request_date arrives as the CAST text, so it can be written back by
                    // SaveAsNew as the same string.
                    mentity.request_date = Convert.ToString(row["request_date"] == DBNull.Value ? "" : row["request_date"]);
                    mentity.category = Convert.ToString(row["category"] == DBNull.Value ? "" : row["category"]);
                    mentity.trans_type = Convert.ToString(row["trans_type"] == DBNull.Value ? "" : row["trans_type"]);
                    mentity.transaction_description = Convert.ToString(row["transaction_description"] == DBNull.Value ? "" : row["transaction_description"]);
                    mentity.transaction_status = Convert.ToString(row["transaction_status"] == DBNull.Value ? "" : row["transaction_status"]);
                    mentity.notes = Convert.ToString(row["notes"] == DBNull.Value ? "" : row["notes"]);
                    mentity.loan_type_id = Convert.ToString(row["loan_type_id"] == DBNull.Value ? "" : row["loan_type_id"]);
                    mentity.reversed = Convert.ToString(row["reversed"] == DBNull.Value ? "" : row["reversed"]);
                    mentity.mnocomms = Convert.ToDecimal(row["mnocomms"] == DBNull.Value ? "0" : row["mnocomms"]);
                    mentity.saccocomms = Convert.ToDecimal(row["saccocomms"] == DBNull.Value ? "0" : row["saccocomms"]);
                    mentity.employer_code = Convert.ToString(row["employer_code"] == DBNull.Value ? "" : row["employer_code"]);
                    mentity.payroll_no = Convert.ToString(row["payroll_no"] == DBNull.Value ? "" : row["payroll_no"]);
                    mentity.source_reference = Convert.ToString(row["source_reference"] == DBNull.Value ? "" : row["source_reference"]);
                    mentity.request_application = Convert.ToString(row["request_application"] == DBNull.Value ? "" : row["request_application"]);
                    mentity.source_application = Convert.ToString(row["source_application"] == DBNull.Value ? "" : row["source_application"]);
                    mentity.ift_account_no = Convert.ToString(row["ift_account_no"] == DBNull.Value ? "" : row["ift_account_no"]);
                    mentity.ift_scheme_code = Convert.ToString(row["ift_scheme_code"] == DBNull.Value ? "" : row["ift_scheme_code"]);
                    mentity.ift_loan_serial_no = Convert.ToString(row["ift_loan_serial_no"] == DBNull.Value ? "" : row["ift_loan_serial_no"]);
                    mentity.loan_request_sys_refno = Convert.ToString(row["loan_request_sys_refno"] == DBNull.Value ? "" : row["loan_request_sys_refno"]);
                    mentity.dbname = Convert.ToString(row["dbname"] == DBNull.Value ? "" : row["dbname"]);
                    mentity.period_code = Convert.ToString(row["period_code"] == DBNull.Value ? "" : row["period_code"]);
                    mentity.mpesa_doc_no = Convert.ToString(row["mpesa_doc_no"] == DBNull.Value ? "" : row["mpesa_doc_no"]);
                    mentity.destination_reference = Convert.ToString(row["destination_reference"] == DBNull.Value ? "" : row["destination_reference"]);
                    mentity.sender_identifier_type = Convert.ToString(row["sender_identifier_type"] == DBNull.Value ? "" : row["sender_identifier_type"]);
                    mentity.sender_identifier = Convert.ToString(row["sender_identifier"] == DBNull.Value ? "" : row["sender_identifier"]);
                    mentity.sender_account = Convert.ToString(row["sender_account"] == DBNull.Value ? "" : row["sender_account"]);
                    mentity.sender_name = Convert.ToString(row["sender_name"] == DBNull.Value ? "" : row["sender_name"]);
                    mentity.sender_other_details = Convert.ToString(row["sender_other_details"] == DBNull.Value ? "" : row["sender_other_details"]);
                    mentity.receiver_identifier_type = Convert.ToString(row["receiver_identifier_type"] == DBNull.Value ? "" : row["receiver_identifier_type"]);
                    mentity.receiver_identifier = Convert.ToString(row["receiver_identifier"] == DBNull.Value ? "" : row["receiver_identifier"]);
                    mentity.receiver_account = Convert.ToString(row["receiver_account"] == DBNull.Value ? "" : row["receiver_account"]);
                    mentity.receiver_name = Convert.ToString(row["receiver_name"] == DBNull.Value ? "" : row["receiver_name"]);
                    mentity.receiver_other_details = Convert.ToString(row["receiver_other_details"] == DBNull.Value ? "" : row["receiver_other_details"]);
                    mentity.beneficiary_account = Convert.ToString(row["beneficiary_account"] == DBNull.Value ? "" : row["beneficiary_account"]);
                    mentity.beneficiary_identifier_type = Convert.ToString(row["beneficiary_identifier_type"] == DBNull.Value ? "" : row["beneficiary_identifier_type"]);
                    mentity.beneficiary_identifier = Convert.ToString(row["beneficiary_identifier"] == DBNull.Value ? "" : row["beneficiary_identifier"]);
                    mentity.beneficiary_name = Convert.ToString(row["beneficiary_name"] == DBNull.Value ? "" : row["beneficiary_name"]);
                    mentity.beneficiary_other_details = Convert.ToString(row["beneficiary_other_details"] == DBNull.Value ? "" : row["beneficiary_other_details"]);
                    // NULL counts as "N". Any other value becomes true only when
                    // Utils.EqualsIgnoreCase matches it with "Y", so unexpected values load as
                    // false.
                    mentity.C2BPostedToDisbursementAcc = Utils.EqualsIgnoreCase(Convert.ToString(row["C2BPostedToDisbursementAcc"] == DBNull.Value ? "N" : row["C2BPostedToDisbursementAcc"]), "Y") ? true : false;
                    mentity.originator_id = Convert.ToString(row["originator_id"] == DBNull.Value ? "" : row["originator_id"]);
                    mentity.transaction_date_time = Convert.ToString(row["transaction_date_time"] == DBNull.Value ? "" : row["transaction_date_time"]);
                    mentity.product_id = Convert.ToString(row["product_id"] == DBNull.Value ? "" : row["product_id"]);
                    mentity.command = Convert.ToString(row["command"] == DBNull.Value ? "" : row["command"]);
                    mlist.Add(mentity);
                }

                // The list holds one object per returned row, in the table's row order.
                return mlist;
            }
        }

        /// <summary>
        /// Saves object as new
        /// </summary>
        /// <returns></returns>
        public Int32 SaveAsNew(DAL mDAL)
        {
            // The column list and the values appended below must stay in the same order, one value
            // per column. The beneficiary columns come last here, after command, unlike their
            // place among the properties. ref_id and trans_timestamp are not listed, so the
            // table's own defaults decide them.
            String cSQL = "INSERT INTO mbanking.mbanking_transactions(phone_no,api_request_id,class_code,account_no,amount,device_identifier_type,device_identifier,transaction_reference,doc_no,request_date,category,trans_type,transaction_description,transaction_status,notes,loan_type_id,reversed,mnocomms,saccocomms,employer_code,payroll_no,source_reference,request_application,source_application,ift_account_no,ift_scheme_code,ift_loan_serial_no,loan_request_sys_refno,dbname,period_code,mpesa_doc_no,destination_reference,sender_identifier_type,sender_identifier,sender_account,sender_name,sender_other_details,receiver_identifier_type,receiver_identifier,receiver_account,receiver_name,receiver_other_details,C2BPostedToDisbursementAcc,originator_id,transaction_date_time,product_id,command,beneficiary_identifier_type,beneficiary_identifier,beneficiary_name,beneficiary_other_details,beneficiary_account)VALUES(";
            // Each text value becomes NULL when it is null, empty or whitespace. Otherwise it goes
            // through Utils.ReplaceChars, is wrapped in single quotes and is followed by a comma.
            cSQL += String.IsNullOrWhiteSpace(phone_no) ? "NULL," : "'" + Utils.ReplaceChars(phone_no) + "',";
            cSQL += String.IsNullOrWhiteSpace(api_request_id) ? "NULL," : "'" + Utils.ReplaceChars(api_request_id) + "',";
            cSQL += String.IsNullOrWhiteSpace(class_code) ? "NULL," : "'" + Utils.ReplaceChars(class_code) + "',";
            cSQL += String.IsNullOrWhiteSpace(account_no) ? "NULL," : "'" + Utils.ReplaceChars(account_no) + "',";
            // A decimal's text is never blank, so this branch always writes
            // Utils.ReplaceChars(amount) in quotes, and 0 is stored as 0.
            cSQL += String.IsNullOrWhiteSpace(amount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(amount) + "',";
            cSQL += String.IsNullOrWhiteSpace(device_identifier_type) ? "NULL," : "'" + Utils.ReplaceChars(device_identifier_type) + "',";
            cSQL += String.IsNullOrWhiteSpace(device_identifier) ? "NULL," : "'" + Utils.ReplaceChars(device_identifier) + "',";
            cSQL += String.IsNullOrWhiteSpace(transaction_reference) ? "NULL," : "'" + Utils.ReplaceChars(transaction_reference) + "',";
            cSQL += String.IsNullOrWhiteSpace(doc_no) ? "NULL," : "'" + Utils.ReplaceChars(doc_no) + "',";
            // request_date is stored as the given text; only this method ever writes it.
            cSQL += String.IsNullOrWhiteSpace(request_date) ? "NULL," : "'" + Utils.ReplaceChars(request_date) + "',";
            cSQL += String.IsNullOrWhiteSpace(category) ? "NULL," : "'" + Utils.ReplaceChars(category) + "',";
            cSQL += String.IsNullOrWhiteSpace(trans_type) ? "NULL," : "'" + Utils.ReplaceChars(trans_type) + "',";
            cSQL += String.IsNullOrWhiteSpace(transaction_description) ? "NULL," : "'" + Utils.ReplaceChars(transaction_description) + "',";
            cSQL += String.IsNullOrWhiteSpace(transaction_status) ? "NULL," : "'" + Utils.ReplaceChars(transaction_status) + "',";
            cSQL += String.IsNullOrWhiteSpace(notes) ? "NULL," : "'" + Utils.ReplaceChars(notes) + "',";
            cSQL += String.IsNullOrWhiteSpace(loan_type_id) ? "NULL," : "'" + Utils.ReplaceChars(loan_type_id) + "',";
            cSQL += String.IsNullOrWhiteSpace(reversed) ? "NULL," : "'" + Utils.ReplaceChars(reversed) + "',";
            // The commissions follow the same rule as amount and are never written as NULL.
            cSQL += String.IsNullOrWhiteSpace(mnocomms.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(mnocomms) + "',";
            cSQL += String.IsNullOrWhiteSpace(saccocomms.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(saccocomms) + "',";
            cSQL += String.IsNullOrWhiteSpace(employer_code) ? "NULL," : "'" + Utils.ReplaceChars(employer_code) + "',";
            cSQL += String.IsNullOrWhiteSpace(payroll_no) ? "NULL," : "'" + Utils.ReplaceChars(payroll_no) + "',";
            cSQL += String.IsNullOrWhiteSpace(source_reference) ? "NULL," : "'" + Utils.ReplaceChars(source_reference) + "',";
            cSQL += String.IsNullOrWhiteSpace(request_application) ? "NULL," : "'" + Utils.ReplaceChars(request_application) + "',";
            cSQL += String.IsNullOrWhiteSpace(source_application) ? "NULL," : "'" + Utils.ReplaceChars(source_application) + "',";
            cSQL += String.IsNullOrWhiteSpace(ift_account_no) ? "NULL," : "'" + Utils.ReplaceChars(ift_account_no) + "',";
            cSQL += String.IsNullOrWhiteSpace(ift_scheme_code) ? "NULL," : "'" + Utils.ReplaceChars(ift_scheme_code) + "',";
            cSQL += String.IsNullOrWhiteSpace(ift_loan_serial_no) ? "NULL," : "'" + Utils.ReplaceChars(ift_loan_serial_no) + "',";
            cSQL += String.IsNullOrWhiteSpace(loan_request_sys_refno) ? "NULL," : "'" + Utils.ReplaceChars(loan_request_sys_refno) + "',";
            cSQL += String.IsNullOrWhiteSpace(dbname) ? "NULL," : "'" + Utils.ReplaceChars(dbname) + "',";
            cSQL += String.IsNullOrWhiteSpace(period_code) ? "NULL," : "'" + Utils.ReplaceChars(period_code) + "',";
            cSQL += String.IsNullOrWhiteSpace(mpesa_doc_no) ? "NULL," : "'" + Utils.ReplaceChars(mpesa_doc_no) + "',";
            cSQL += String.IsNullOrWhiteSpace(destination_reference) ? "NULL," : "'" + Utils.ReplaceChars(destination_reference) + "',";
            cSQL += String.IsNullOrWhiteSpace(sender_identifier_type) ? "NULL," : "'" + Utils.ReplaceChars(sender_identifier_type) + "',";
            cSQL += String.IsNullOrWhiteSpace(sender_identifier) ? "NULL," : "'" + Utils.ReplaceChars(sender_identifier) + "',";
            cSQL += String.IsNullOrWhiteSpace(sender_account) ? "NULL," : "'" + Utils.ReplaceChars(sender_account) + "',";
            cSQL += String.IsNullOrWhiteSpace(sender_name) ? "NULL," : "'" + Utils.ReplaceChars(sender_name) + "',";
            cSQL += String.IsNullOrWhiteSpace(sender_other_details) ? "NULL," : "'" + Utils.ReplaceChars(sender_other_details) + "',";
            cSQL += String.IsNullOrWhiteSpace(receiver_identifier_type) ? "NULL," : "'" + Utils.ReplaceChars(receiver_identifier_type) + "',";
            cSQL += String.IsNullOrWhiteSpace(receiver_identifier) ? "NULL," : "'" + Utils.ReplaceChars(receiver_identifier) + "',";
            cSQL += String.IsNullOrWhiteSpace(receiver_account) ? "NULL," : "'" + Utils.ReplaceChars(receiver_account) + "',";
            cSQL += String.IsNullOrWhiteSpace(receiver_name) ? "NULL," : "'" + Utils.ReplaceChars(receiver_name) + "',";
            cSQL += String.IsNullOrWhiteSpace(receiver_other_details) ? "NULL," : "'" + Utils.ReplaceChars(receiver_other_details) + "',";
            // The flag is written as 'Y' or 'N', never NULL, matching the 'N' default GetRecords
            // uses for a NULL column.
            cSQL += this.C2BPostedToDisbursementAcc ? "'Y'," : "'N',";
            cSQL += String.IsNullOrWhiteSpace(originator_id) ? "NULL," : "'" + Utils.ReplaceChars(originator_id) + "',";
            cSQL += String.IsNullOrWhiteSpace(transaction_date_time) ? "NULL," : "'" + Utils.ReplaceChars(transaction_date_time) + "',";
            cSQL += String.IsNullOrWhiteSpace(product_id) ? "NULL," : "'" + Utils.ReplaceChars(product_id) + "',";
            cSQL += String.IsNullOrWhiteSpace(command) ? "NULL," : "'" + Utils.ReplaceChars(command) + "',";
            // These four beneficiary values sit here because the column list names them after
            // command.
            cSQL += String.IsNullOrWhiteSpace(beneficiary_identifier_type) ? "NULL," : "'" + Utils.ReplaceChars(beneficiary_identifier_type) + "',";
            cSQL += String.IsNullOrWhiteSpace(beneficiary_identifier) ? "NULL," : "'" + Utils.ReplaceChars(beneficiary_identifier) + "',";
            cSQL += String.IsNullOrWhiteSpace(beneficiary_name) ? "NULL," : "'" + Utils.ReplaceChars(beneficiary_name) + "',";
            cSQL += String.IsNullOrWhiteSpace(beneficiary_other_details) ? "NULL," : "'" + Utils.ReplaceChars(beneficiary_other_details) + "',";
            // The last value closes the VALUES list with ")" instead of a comma. A column added to
            // the statement must go before this line, or the closing parenthesis must move with
            // it.
            cSQL += String.IsNullOrWhiteSpace(beneficiary_account) ? "NULL)" : "'" + Utils.ReplaceChars(beneficiary_account) + "')";

            // Returns whatever mDAL.ExecuteQuery returns for the statement; nothing here checks
            // that a row was written.
            return mDAL.ExecuteQuery(cSQL);
        }

        /// <summary>
        /// Saves object as edit
        /// </summary>
        /// <param name="trans_ref_no"></param>
        /// <returns></returns>
        public Int32 SaveAsEdit(DAL mDAL, String trans_ref_no)
        {
            // Overwrites each listed column of every row whose transaction_reference equals
            // trans_ref_no. A blank property clears its column to NULL instead of leaving it as it
            // was, so changing only some fields needs the row loaded with GetRecords first.
            // request_date, ref_id and trans_timestamp are not in the SET list and are never
            // changed here.
            String cSQL = " UPDATE mbanking.mbanking_transactions SET ";
            cSQL += "phone_no=" + (String.IsNullOrWhiteSpace(phone_no) ? "NULL," : "'" + Utils.ReplaceChars(phone_no) + "',");
            cSQL += "api_request_id=" + (String.IsNullOrWhiteSpace(api_request_id) ? "NULL," : "'" + Utils.ReplaceChars(api_request_id) + "',");
            cSQL += "class_code=" + (String.IsNullOrWhiteSpace(class_code) ? "NULL," : "'" + Utils.ReplaceChars(class_code) + "',");
            cSQL += "account_no=" + (String.IsNullOrWhiteSpace(account_no) ? "NULL," : "'" + Utils.ReplaceChars(account_no) + "',");
            // As in SaveAsNew, amount and the commissions are always written as values, so 0
            // overwrites any stored figure.
            cSQL += "amount=" + (String.IsNullOrWhiteSpace(amount.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(amount) + "',");
            cSQL += "device_identifier_type=" + (String.IsNullOrWhiteSpace(device_identifier_type) ? "NULL," : "'" + Utils.ReplaceChars(device_identifier_type) + "',");
            cSQL += "device_identifier=" + (String.IsNullOrWhiteSpace(device_identifier) ? "NULL," : "'" + Utils.ReplaceChars(device_identifier) + "',");
            // transaction_reference is itself overwritten. If the property differs from
            // trans_ref_no, the matched rows move to the new reference, and later edits must use
            // that new value.
            cSQL += "transaction_reference=" + (String.IsNullOrWhiteSpace(transaction_reference) ? "NULL," : "'" + Utils.ReplaceChars(transaction_reference) + "',");
            cSQL += "doc_no=" + (String.IsNullOrWhiteSpace(doc_no) ? "NULL," : "'" + Utils.ReplaceChars(doc_no) + "',");
            cSQL += "category=" + (String.IsNullOrWhiteSpace(category) ? "NULL," : "'" + Utils.ReplaceChars(category) + "',");
            cSQL += "trans_type=" + (String.IsNullOrWhiteSpace(trans_type) ? "NULL," : "'" + Utils.ReplaceChars(trans_type) + "',");
            cSQL += "transaction_description=" + (String.IsNullOrWhiteSpace(transaction_description) ? "NULL," : "'" + Utils.ReplaceChars(transaction_description) + "',");
            cSQL += "transaction_status=" + (String.IsNullOrWhiteSpace(transaction_status) ? "NULL," : "'" + Utils.ReplaceChars(transaction_status) + "',");
            cSQL += "notes=" + (String.IsNullOrWhiteSpace(notes) ? "NULL," : "'" + Utils.ReplaceChars(notes) + "',");
            cSQL += "loan_type_id=" + (String.IsNullOrWhiteSpace(loan_type_id) ? "NULL," : "'" + Utils.ReplaceChars(loan_type_id) + "',");
            cSQL += "reversed=" + (String.IsNullOrWhiteSpace(reversed) ? "NULL," : "'" + Utils.ReplaceChars(reversed) + "',");
            cSQL += "mnocomms=" + (String.IsNullOrWhiteSpace(mnocomms.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(mnocomms) + "',");
            cSQL += "saccocomms=" + (String.IsNullOrWhiteSpace(saccocomms.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(saccocomms) + "',");
            cSQL += "employer_code=" + (String.IsNullOrWhiteSpace(employer_code) ? "NULL," : "'" + Utils.ReplaceChars(employer_code) + "',");
            cSQL += "payroll_no=" + (String.IsNullOrWhiteSpace(payroll_no) ? "NULL," : "'" + Utils.ReplaceChars(payroll_no) + "',");
            cSQL += "source_reference=" + (String.IsNullOrWhiteSpace(source_reference) ? "NULL," : "'" + Utils.ReplaceChars(source_reference) + "',");
            cSQL += "request_application=" + (String.IsNullOrWhiteSpace(request_application) ? "NULL," : "'" + Utils.ReplaceChars(request_application) + "',");
            cSQL += "source_application=" + (String.IsNullOrWhiteSpace(source_application) ? "NULL," : "'" + Utils.ReplaceChars(source_application) + "',");
            cSQL += "ift_account_no=" + (String.IsNullOrWhiteSpace(ift_account_no) ? "NULL," : "'" + Utils.ReplaceChars(ift_account_no) + "',");
            cSQL += "ift_scheme_code=" + (String.IsNullOrWhiteSpace(ift_scheme_code) ? "NULL," : "'" + Utils.ReplaceChars(ift_scheme_code) + "',");
            cSQL += "ift_loan_serial_no=" + (String.IsNullOrWhiteSpace(ift_loan_serial_no) ? "NULL," : "'" + Utils.ReplaceChars(ift_loan_serial_no) + "',");
            cSQL += "loan_request_sys_refno=" + (String.IsNullOrWhiteSpace(loan_request_sys_refno) ? "NULL," : "'" + Utils.ReplaceChars(loan_request_sys_refno) + "',");
            cSQL += "dbname=" + (String.IsNullOrWhiteSpace(dbname) ? "NULL," : "'" + Utils.ReplaceChars(dbname) + "',");
            cSQL += "period_code=" + (String.IsNullOrWhiteSpace(period_code) ? "NULL," : "'" + Utils.ReplaceChars(period_code) + "',");
            cSQL += "mpesa_doc_no=" + (String.IsNullOrWhiteSpace(mpesa_doc_no) ? "NULL," : "'" + Utils.ReplaceChars(mpesa_doc_no) + "',");
            cSQL += "destination_reference=" + (String.IsNullOrWhiteSpace(destination_reference) ? "NULL," : "'" + Utils.ReplaceChars(destination_reference) + "',");
            cSQL += "sender_identifier_type=" + (String.IsNullOrWhiteSpace(sender_identifier_type) ? "NULL," : "'" + Utils.ReplaceChars(sender_identifier_type) + "',");
            cSQL += "sender_identifier=" + (String.IsNullOrWhiteSpace(sender_identifier) ? "NULL," : "'" + Utils.ReplaceChars(sender_identifier) + "',");
            cSQL += "sender_account=" + (String.IsNullOrWhiteSpace(sender_account) ? "NULL," : "'" + Utils.ReplaceChars(sender_account) + "',");
            cSQL += "sender_name=" + (String.IsNullOrWhiteSpace(sender_name) ? "NULL," : "'" + Utils.ReplaceChars(sender_name) + "',");
            cSQL += "sender_other_details=" + (String.IsNullOrWhiteSpace(sender_other_details) ? "NULL," : "'" + Utils.ReplaceChars(sender_other_details) + "',");
            cSQL += "receiver_identifier_type=" + (String.IsNullOrWhiteSpace(receiver_identifier_type) ? "NULL," : "'" + Utils.ReplaceChars(receiver_identifier_type) + "',");
            cSQL += "receiver_identifier=" + (String.IsNullOrWhiteSpace(receiver_identifier) ? "NULL," : "'" + Utils.ReplaceChars(receiver_identifier) + "',");
            cSQL += "receiver_account=" + (String.IsNullOrWhiteSpace(receiver_account) ? "NULL," : "'" + Utils.ReplaceChars(receiver_account) + "',");
            cSQL += "receiver_name=" + (String.IsNullOrWhiteSpace(receiver_name) ? "NULL," : "'" + Utils.ReplaceChars(receiver_name) + "',");
            cSQL += "receiver_other_details=" + (String.IsNullOrWhiteSpace(receiver_other_details) ? "NULL," : "'" + Utils.ReplaceChars(receiver_other_details) + "',");
            // An object built outside GetRecords has this flag false, so saving it here resets the
            // stored flag to 'N'.
            cSQL += "C2BPostedToDisbursementAcc=" + (this.C2BPostedToDisbursementAcc ? "'Y'," : "'N',");
            cSQL += "originator_id=" + (String.IsNullOrWhiteSpace(originator_id) ? "NULL," : "'" + Utils.ReplaceChars(originator_id) + "',");
            cSQL += "transaction_date_time=" + (String.IsNullOrWhiteSpace(transaction_date_time) ? "NULL," : "'" + Utils.ReplaceChars(transaction_date_time) + "',");
            cSQL += "product_id=" + (String.IsNullOrWhiteSpace(product_id) ? "NULL," : "'" + Utils.ReplaceChars(product_id) + "',");
            cSQL += "command=" + (String.IsNullOrWhiteSpace(command) ? "NULL," : "'" + Utils.ReplaceChars(command) + "',");
            cSQL += "beneficiary_identifier_type=" + (String.IsNullOrWhiteSpace(beneficiary_identifier_type) ? "NULL," : "'" + Utils.ReplaceChars(beneficiary_identifier_type) + "',");
            cSQL += "beneficiary_identifier=" + (String.IsNullOrWhiteSpace(beneficiary_identifier) ? "NULL," : "'" + Utils.ReplaceChars(beneficiary_identifier) + "',");
            cSQL += "beneficiary_name=" + (String.IsNullOrWhiteSpace(beneficiary_name) ? "NULL," : "'" + Utils.ReplaceChars(beneficiary_name) + "',");
            cSQL += "beneficiary_other_details=" + (String.IsNullOrWhiteSpace(beneficiary_other_details) ? "NULL," : "'" + Utils.ReplaceChars(beneficiary_other_details) + "',");
            // The last assignment has no trailing comma, because the WHERE clause follows
            // directly.
            cSQL += "beneficiary_account=" + (String.IsNullOrWhiteSpace(beneficiary_account) ? "NULL" : "'" + Utils.ReplaceChars(beneficiary_account) + "'");
            // Matches every row carrying this reference, not just one. If none carry it, the
            // statement changes nothing.
            cSQL += " WHERE transaction_reference ='" + Utils.ReplaceChars(trans_ref_no) + "'";

            // Passes back whatever mDAL.ExecuteQuery returns; the caller decides what that value
            // means.
            return mDAL.ExecuteQuery(cSQL);
        }
    }
}
