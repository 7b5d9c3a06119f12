/*
 * Maps rows of the CustomerCashTransfers table in a caller-named database to and from instances of
 * this class, using SQL text built by string concatenation and run through a DAL object.
 * GetRecords reads matching rows and copies each column into a new instance, turning database
 * NULLs into empty strings or zero amounts. SaveAsNew inserts the current instance's values, and
 * SaveAsEdit overwrites every column of one row, chosen by a separate key argument. On the way
 * out, blank strings become SQL NULL, so a record read, changed and saved back keeps its NULL text
 * columns as NULL.
 */
using System;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Each instance holds one transfer row; the same type also carries the load and save methods,
    /// so callers fill or read the properties and then call SaveAsNew or SaveAsEdit on that
    /// instance.
    /// </summary>
    public class CustomerCashTransfers
    {
        public string RefID { get; set; }
        public string AccType { get; set; }
        public string SIMCountry { get; set; }
        public string SIMOperator { get; set; }
        public string SIMSerial { get; set; }
        public string PhoneNo { get; set; }
        public string ClassCode { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string IDNumber { get; set; }
        /// <summary>
        /// These four default to empty strings while the other text properties default to null;
        /// both turn into NULL on insert and update, because the save methods test with
        /// String.IsNullOrWhiteSpace.
        /// </summary>
        public string SourceAccNo { get; set; } = "";
        public string SourceAccNoName { get; set; } = "";
        public string DestAccNo { get; set; } = "";
        public string DestAccNoAccName { get; set; } = "";
        /// <summary>
        /// Dates and times are kept as text: GetRecords gets them as CAST(... AS CHAR) strings and
        /// the save methods write back whatever string is held, quoted.
        /// </summary>
        public string RequestDate { get; set; }
        public string RequestTime { get; set; }
        /// <summary>
        /// Money values are decimals, so they avoid binary rounding; a NULL database amount is read
        /// back as 0.
        /// </summary>
        public decimal TransferAmount { get; set; }
        public decimal CommsAmt { get; set; }
        public decimal ExiseDuty { get; set; }
        public decimal VendorComms { get; set; }
        public string DocNo { get; set; }
        public string RefNo { get; set; }
        public string RejectedBy { get; set; }
        public string RejectReasons { get; set; }
        public string RejectDate { get; set; }
        public string RejectTime { get; set; }
        public string ReversedBy { get; set; }
        public string ReverseReasons { get; set; }
        public string ReverseDate { get; set; }
        public string ReverseTime { get; set; }
        public string TransferStatus { get; set; }
        public string Notes { get; set; }
        public string PostDate { get; set; }
        public string PostTime { get; set; }
        public string PostedBy { get; set; }
        public string LoginType { get; set; }
        public string ExternalSysRefNo { get; set; }
        public string ExternalAccountNo { get; set; }
        public string ExternalRegNo { get; set; }
        public string ExternalBeneficiaryName { get; set; }
        public string ExternalInstitutionName { get; set; }
        public string SessionID { get; set; }
        public string DeviceSignature { get; set; }
        public string TransType { get; set; }
        public string SysNotes { get; set; }
        public string SchemeCode { get; set; }
        public string LoanSerialNo { get; set; }
        public string LoanSerialIdentifier { get; set; }
        public decimal AmtToLoan { get; set; }
        public decimal AmtToInterest { get; set; }
        public string MobileTransferType { get; set; }
        public string MobileTransferBeneficiaryPhoneNo { get; set; }
        public string UtilityPaymentType { get; set; }
        public string UtilityPaymentAccountNo { get; set; }
        public string TransTypeDescription { get; set; }
        public string TransDateTime { get; set; }
        /// <summary>
        /// Held as a string, not a number, so it is quoted on save and becomes NULL when blank,
        /// like the other text columns.
        /// </summary>
        public string RetryCount { get; set; }
        public string LastRetryDateTime { get; set; }
        public string RequestID { get; set; }
        public string RequestDestAcc { get; set; }
        public string ResponseDescription { get; set; }
        /// <summary>
        /// Returns every row that has a non-null RefID and matches each filter that is given; blank
        /// or null filters are skipped, so passing three blanks returns all such rows. For example,
        /// docNo "D1" with empty refID and requestID gives "... WHERE RefID IS NOT NULL  AND
        /// DocNo='D1' ". The list is empty, not null, when nothing matches.
        /// </summary>
        public List<CustomerCashTransfers> GetRecords(DAL mDAL, string DBName, string refID, string docNo, string requestID)
        {
            // The WHERE clause starts with an always-present condition so that each optional
            // filter below can be appended with a leading AND, whichever of them are used. Date
            // and time columns are cast to CHAR so they come back as strings; in MySQL a DATE cast
            // gives text like "2024-03-05".
            string strSQL = @"SELECT RefID,SIMCountry,SIMOperator,SIMSerial,PhoneNo,ClassCode,EmployerCode,PayrollNo,IDNumber,SourceAccNo,DestAccNo,CAST(DATE_FORMAT(RequestDate,'%d/%m/%Y') AS CHAR) AS RequestDateInUser,CAST(RequestDate AS CHAR) AS RequestDate,CAST(RequestTime AS CHAR) AS RequestTime,TransferAmount,CommsAmt,ExiseDuty,VendorComms,DocNo,RefNo,RejectedBy,RejectReasons,CAST(RejectDate AS CHAR) AS RejectDate,CAST(DATE_FORMAT(RejectDate,'%d/%m/%Y') AS CHAR) AS RejectDateInUser,CAST(RejectTime AS CHAR) AS RejectTime,ReversedBy,ReverseReasons,CAST(DATE_FORMAT( ReverseDate,'%d/%m/%Y') AS CHAR) AS  ReverseDateInUser,CAST(ReverseDate AS CHAR) AS  ReverseDate,CAST(ReverseTime AS CHAR) AS ReverseTime,TransferStatus,Notes,CAST(DATE_FORMAT( PostDate,'%d/%m/%Y') AS CHAR) AS  PostDateInUser,CAST(PostDate AS CHAR) AS  PostDate,CAST(PostTime AS CHAR) AS PostTime,PostedBy,LoginType,ExternalSysRefNo,ExternalAccountNo,ExternalRegNo,ExternalBeneficiaryName,ExternalInstitutionName,SessionID,DeviceSignature,TransType,SysNotes,SchemeCode,LoanSerialNo,LoanSerialIdentifier,AmtToLoan,AmtToInterest,MobileTransferType,MobileTransferBeneficiaryPhoneNo,UtilityPaymentType,UtilityPaymentAccountNo,TransTypeDescription,CAST(TransDateTime AS CHAR) AS TransDateTime,RetryCount,CAST(LastRetryDateTime AS CHAR) AS LastRetryDateTime,RequestID,RequestDestAcc,ResponseDescription FROM " + DBName + @".CustomerCashTransfers WHERE RefID IS NOT NULL ";

            // Filters are added in the order DocNo, RequestID, RefID, and each value goes through
            // Utils.ReplaceChars before being placed between single quotes. The RefID clause comes
            // last because it ends without a trailing space.
            if (!Utils.StringIsNullOrWhiteSpace(docNo)) { strSQL += " AND DocNo='" + Utils.ReplaceChars(docNo) + "' "; }
            if (!Utils.StringIsNullOrWhiteSpace(requestID)) { strSQL += " AND RequestID='" + Utils.ReplaceChars(requestID) + "' "; }
            if (!Utils.StringIsNullOrWhiteSpace(refID)) { strSQL += " AND RefID='" + Utils.ReplaceChars(refID) + "'"; }

            // The DataTable is disposed when the using block ends; the rows are copied into plain
            // objects first, so the returned list does not depend on it.
            using (System.Data.DataTable dt = mDAL.GetRecordsAsDataTable(strSQL, "GetRecords", @"D:\XTREMES\_LantaBex.NET\LantaBex.Common.Data\CustomerCashTransfers.cs", 83))
            {
                // A new list is built on every call, so callers own the result and changes to it
                // do not affect other calls.
                List<CustomerCashTransfers> Data = new List<CustomerCashTransfers>();
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // A fresh instance per row keeps rows independent; reusing one object would
                    // make every list entry point to the last row.
                    CustomerCashTransfers dataToAdd = new CustomerCashTransfers();
                    // Each text column is tested for DBNull before conversion, so a NULL in the
                    // database becomes "" instead of the DBNull object's own string form; this ""
                    // is what SaveAsEdit turns back into NULL.
                    dataToAdd.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    dataToAdd.SIMCountry = Convert.ToString(dr["SIMCountry"] == DBNull.Value ? "" : dr["SIMCountry"]);
                    dataToAdd.SIMOperator = Convert.ToString(dr["SIMOperator"] == DBNull.Value ? "" : dr["SIMOperator"]);
                    dataToAdd.SIMSerial = Convert.ToString(dr["SIMSerial"] == DBNull.Value ? "" : dr["SIMSerial"]);
                    dataToAdd.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
                    dataToAdd.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    dataToAdd.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    dataToAdd.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                    dataToAdd.IDNumber = Convert.ToString(dr["IDNumber"] == DBNull.Value ? "" : dr["IDNumber"]);
                    dataToAdd.SourceAccNo = Convert.ToString(dr["SourceAccNo"] == DBNull.Value ? "" : dr["SourceAccNo"]);
                    dataToAdd.DestAccNo = Convert.ToString(dr["DestAccNo"] == DBNull.Value ? "" : dr["DestAccNo"]);
                    // RequestDate gets the CAST(RequestDate AS CHAR) text, not the day/month/year
                    // RequestDateInUser column, so the value keeps the database's own date layout
                    // and can be written back unchanged.
                    dataToAdd.RequestDate = Convert.ToString(dr["RequestDate"] == DBNull.Value ? "" : dr["RequestDate"]);
                    dataToAdd.RequestTime = Convert.ToString(dr["RequestTime"] == DBNull.Value ? "" : dr["RequestTime"]);
                    // A NULL amount is replaced with the string "0" before Convert.ToDecimal,
                    // which then gives 0m; a non-null value is converted from the provider's
                    // numeric value.
                    dataToAdd.TransferAmount = Convert.ToDecimal(dr["TransferAmount"] == DBNull.Value ? "0" : dr["TransferAmount"]);
                    dataToAdd.CommsAmt = Convert.ToDecimal(dr["CommsAmt"] == DBNull.Value ? "0" : dr["CommsAmt"]);
                    dataToAdd.ExiseDuty = Convert.ToDecimal(dr["ExiseDuty"] == DBNull.Value ? "0" : dr["ExiseDuty"]);
                    dataToAdd.VendorComms = Convert.ToDecimal(dr["VendorComms"] == DBNull.Value ? "0" : dr["VendorComms"]);
                    dataToAdd.DocNo = Convert.ToString(dr["DocNo"] == DBNull.Value ? "" : dr["DocNo"]);
                    dataToAdd.RefNo = Convert.ToString(dr["RefNo"] == DBNull.Value ? "" : dr["RefNo"]);
                    dataToAdd.RejectedBy = Convert.ToString(dr["RejectedBy"] == DBNull.Value ? "" : dr["RejectedBy"]);
                    dataToAdd.RejectReasons = Convert.ToString(dr["RejectReasons"] == DBNull.Value ? "" : dr["RejectReasons"]);
                    dataToAdd.RejectDate = Convert.ToString(dr["RejectDate"] == DBNull.Value ? "" : dr["RejectDate"]);
                    dataToAdd.RejectTime = Convert.ToString(dr["RejectTime"] == DBNull.Value ? "" : dr["RejectTime"]);
                    dataToAdd.ReversedBy = Convert.ToString(dr["ReversedBy"] == DBNull.Value ? "" : dr["ReversedBy"]);
                    dataToAdd.ReverseReasons = Convert.ToString(dr["ReverseReasons"] == DBNull.Value ? "" : dr["ReverseReasons"]);
                    dataToAdd.ReverseDate = Convert.ToString(dr["ReverseDate"] == DBNull.Value ? "" : dr["ReverseDate"]);
                    dataToAdd.ReverseTime = Convert.ToString(dr["ReverseTime"] == DBNull.Value ? "" : dr["ReverseTime"]);
                    dataToAdd.TransferStatus = Convert.ToString(dr["TransferStatus"] == DBNull.Value ? "" : dr["TransferStatus"]);
                    dataToAdd.Notes = Convert.ToString(dr["Notes"] == DBNull.Value ? "" : dr["Notes"]);
                    dataToAdd.PostDate = Convert.ToString(dr["PostDate"] == DBNull.Value ? "" : dr["PostDate"]);
                    dataToAdd.PostTime = Convert.ToString(dr["PostTime"] == DBNull.Value ? "" : dr["PostTime"]);
                    dataToAdd.PostedBy = Convert.ToString(dr["PostedBy"] == DBNull.Value ? "" : dr["PostedBy"]);
                    dataToAdd.LoginType = Convert.ToString(dr["LoginType"] == DBNull.Value ? "" : dr["LoginType"]);
                    dataToAdd.ExternalSysRefNo = Convert.ToString(dr["ExternalSysRefNo"] == DBNull.Value ? "" : dr["ExternalSysRefNo"]);
                    dataToAdd.ExternalAccountNo = Convert.ToString(dr["ExternalAccountNo"] == DBNull.Value ? "" : dr["ExternalAccountNo"]);
                    dataToAdd.ExternalRegNo = Convert.ToString(dr["ExternalRegNo"] == DBNull.Value ? "" : dr["ExternalRegNo"]);
                    dataToAdd.ExternalBeneficiaryName = Convert.ToString(dr["ExternalBeneficiaryName"] == DBNull.Value ? "" : dr["ExternalBeneficiaryName"]);
                    dataToAdd.ExternalInstitutionName = Convert.ToString(dr["ExternalInstitutionName"] == DBNull.Value ? "" : dr["ExternalInstitutionName"]);
                    dataToAdd.SessionID = Convert.ToString(dr["SessionID"] == DBNull.Value ? "" : dr["SessionID"]);
                    dataToAdd.DeviceSignature = Convert.ToString(dr["DeviceSignature"] == DBNull.Value ? "" : dr["DeviceSignature"]);
                    dataToAdd.TransType = Convert.ToString(dr["TransType"] == DBNull.Value ? "" : dr["TransType"]);
                    dataToAdd.SysNotes = Convert.ToString(dr["SysNotes"] == DBNull.Value ? "" : dr["SysNotes"]);
                    dataToAdd.SchemeCode = Convert.ToString(dr["SchemeCode"] == DBNull.Value ? "" : dr["SchemeCode"]);
                    dataToAdd.LoanSerialNo = Convert.ToString(dr["LoanSerialNo"] == DBNull.Value ? "" : dr["LoanSerialNo"]);
                    dataToAdd.LoanSerialIdentifier = Convert.ToString(dr["LoanSerialIdentifier"] == DBNull.Value ? "" : dr["LoanSerialIdentifier"]);
                    // The two loan split amounts use the same NULL-to-zero rule as the four
                    // transfer amounts above.
                    dataToAdd.AmtToLoan = Convert.ToDecimal(dr["AmtToLoan"] == DBNull.Value ? "0" : dr["AmtToLoan"]);
                    dataToAdd.AmtToInterest = Convert.ToDecimal(dr["AmtToInterest"] == DBNull.Value ? "0" : dr["AmtToInterest"]);
                    dataToAdd.MobileTransferType = Convert.ToString(dr["MobileTransferType"] == DBNull.Value ? "" : dr["MobileTransferType"]);
                    dataToAdd.MobileTransferBeneficiaryPhoneNo = Convert.ToString(dr["MobileTransferBeneficiaryPhoneNo"] == DBNull.Value ? "" : dr["MobileTransferBeneficiaryPhoneNo"]);
                    dataToAdd.UtilityPaymentType = Convert.ToString(dr["UtilityPaymentType"] == DBNull.Value ? "" : dr["UtilityPaymentType"]);
                    dataToAdd.UtilityPaymentAccountNo = Convert.ToString(dr["UtilityPaymentAccountNo"] == DBNull.Value ? "" : dr["UtilityPaymentAccountNo"]);
                    dataToAdd.TransTypeDescription = Convert.ToString(dr["TransTypeDescription"] == DBNull.Value ? "" : dr["TransTypeDescription"]);
                    dataToAdd.TransDateTime = Convert.ToString(dr["TransDateTime"] == DBNull.Value ? "" : dr["TransDateTime"]);
                    dataToAdd.RetryCount = Convert.ToString(dr["RetryCount"] == DBNull.Value ? "" : dr["RetryCount"]);
                    dataToAdd.LastRetryDateTime = Convert.ToString(dr["LastRetryDateTime"] == DBNull.Value ? "" : dr["LastRetryDateTime"]);
                    dataToAdd.RequestID = Convert.ToString(dr["RequestID"] == DBNull.Value ? "" : dr["RequestID"]);
                    dataToAdd.RequestDestAcc = Convert.ToString(dr["RequestDestAcc"] == DBNull.Value ? "" : dr["RequestDestAcc"]);
                    dataToAdd.ResponseDescription = Convert.ToString(dr["ResponseDescription"] == DBNull.Value ? "" : dr["ResponseDescription"]);
                    // The row is added only after every property is set; if a conversion throws,
                    // the exception leaves the method and no partial list is returned.
                    Data.Add(dataToAdd);
                }
                return Data;
            }
        }
        /// <summary>
        /// Inserts the current property values as one new row in DBName.CustomerCashTransfers and
        /// returns the Int32 that mDAL.ExecuteQuery gives back. No key is generated here; RefID is
        /// written as held, or as NULL when blank.
        /// </summary>
        public Int32 SaveAsNew(DAL mDAL, string DBName)
        {
            // The column list and the VALUES built below must stay in the same order and count;
            // adding a column means adding it both here and at the matching place in the value
            // chain.
            string strSQL = @"INSERT INTO " + DBName + @".CustomerCashTransfers(RefID,SIMCountry,SIMOperator,SIMSerial,PhoneNo,ClassCode,EmployerCode,PayrollNo,IDNumber,SourceAccNo,DestAccNo,RequestDate,RequestTime,TransferAmount,CommsAmt,ExiseDuty,VendorComms,DocNo,RefNo,RejectedBy,RejectReasons,RejectDate,RejectTime,ReversedBy,ReverseReasons,ReverseDate,ReverseTime,TransferStatus,Notes,PostDate,PostTime,PostedBy,LoginType,ExternalSysRefNo,ExternalAccountNo,ExternalRegNo,ExternalBeneficiaryName,ExternalInstitutionName,SessionID,DeviceSignature,TransType,SysNotes,SchemeCode,LoanSerialNo,LoanSerialIdentifier,AmtToLoan,AmtToInterest,MobileTransferType,MobileTransferBeneficiaryPhoneNo,UtilityPaymentType,UtilityPaymentAccountNo,TransTypeDescription,TransDateTime,RetryCount,LastRetryDateTime,RequestID,RequestDestAcc,ResponseDescription)VALUES(";

            // Every text value becomes NULL when null, empty or whitespace, and otherwise becomes
            // a quoted string after Utils.ReplaceChars; each piece ends with its own comma.
            strSQL += String.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            strSQL += String.IsNullOrWhiteSpace(SIMCountry) ? "NULL," : "'" + Utils.ReplaceChars(SIMCountry) + "',";
            strSQL += String.IsNullOrWhiteSpace(SIMOperator) ? "NULL," : "'" + Utils.ReplaceChars(SIMOperator) + "',";
            strSQL += String.IsNullOrWhiteSpace(SIMSerial) ? "NULL," : "'" + Utils.ReplaceChars(SIMSerial) + "',";
            strSQL += String.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            strSQL += String.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',";
            strSQL += String.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',";
            strSQL += String.IsNullOrWhiteSpace(SourceAccNo) ? "NULL," : "'" + Utils.ReplaceChars(SourceAccNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(DestAccNo) ? "NULL," : "'" + Utils.ReplaceChars(DestAccNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(RequestDate) ? "NULL," : "'" + Utils.ReplaceChars(RequestDate) + "',";
            strSQL += String.IsNullOrWhiteSpace(RequestTime) ? "NULL," : "'" + Utils.ReplaceChars(RequestTime) + "',";
            // The amounts are written unquoted using the invariant culture, so the decimal point
            // is always '.'; for example, 1500.5m is emitted as 1500.5 whatever the thread's
            // culture is.
            strSQL += TransferAmount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strSQL += CommsAmt.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strSQL += ExiseDuty.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strSQL += VendorComms.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strSQL += String.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(RefNo) ? "NULL," : "'" + Utils.ReplaceChars(RefNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(RejectedBy) ? "NULL," : "'" + Utils.ReplaceChars(RejectedBy) + "',";
            strSQL += String.IsNullOrWhiteSpace(RejectReasons) ? "NULL," : "'" + Utils.ReplaceChars(RejectReasons) + "',";
            strSQL += String.IsNullOrWhiteSpace(RejectDate) ? "NULL," : "'" + Utils.ReplaceChars(RejectDate) + "',";
            strSQL += String.IsNullOrWhiteSpace(RejectTime) ? "NULL," : "'" + Utils.ReplaceChars(RejectTime) + "',";
            strSQL += String.IsNullOrWhiteSpace(ReversedBy) ? "NULL," : "'" + Utils.ReplaceChars(ReversedBy) + "',";
            strSQL += String.IsNullOrWhiteSpace(ReverseReasons) ? "NULL," : "'" + Utils.ReplaceChars(ReverseReasons) + "',";
            strSQL += String.IsNullOrWhiteSpace(ReverseDate) ? "NULL," : "'" + Utils.ReplaceChars(ReverseDate) + "',";
            strSQL += String.IsNullOrWhiteSpace(ReverseTime) ? "NULL," : "'" + Utils.ReplaceChars(ReverseTime) + "',";
            strSQL += String.IsNullOrWhiteSpace(TransferStatus) ? "NULL," : "'" + Utils.ReplaceChars(TransferStatus) + "',";
            strSQL += String.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',";
            strSQL += String.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',";
            strSQL += String.IsNullOrWhiteSpace(PostTime) ? "NULL," : "'" + Utils.ReplaceChars(PostTime) + "',";
            strSQL += String.IsNullOrWhiteSpace(PostedBy) ? "NULL," : "'" + Utils.ReplaceChars(PostedBy) + "',";
            strSQL += String.IsNullOrWhiteSpace(LoginType) ? "NULL," : "'" + Utils.ReplaceChars(LoginType) + "',";
            strSQL += String.IsNullOrWhiteSpace(ExternalSysRefNo) ? "NULL," : "'" + Utils.ReplaceChars(ExternalSysRefNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(ExternalAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(ExternalAccountNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(ExternalRegNo) ? "NULL," : "'" + Utils.ReplaceChars(ExternalRegNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(ExternalBeneficiaryName) ? "NULL," : "'" + Utils.ReplaceChars(ExternalBeneficiaryName) + "',";
            strSQL += String.IsNullOrWhiteSpace(ExternalInstitutionName) ? "NULL," : "'" + Utils.ReplaceChars(ExternalInstitutionName) + "',";
            strSQL += String.IsNullOrWhiteSpace(SessionID) ? "NULL," : "'" + Utils.ReplaceChars(SessionID) + "',";
            strSQL += String.IsNullOrWhiteSpace(DeviceSignature) ? "NULL," : "'" + Utils.ReplaceChars(DeviceSignature) + "',";
            strSQL += String.IsNullOrWhiteSpace(TransType) ? "NULL," : "'" + Utils.ReplaceChars(TransType) + "',";
            strSQL += String.IsNullOrWhiteSpace(SysNotes) ? "NULL," : "'" + Utils.ReplaceChars(SysNotes) + "',";
            strSQL += String.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',";
            strSQL += String.IsNullOrWhiteSpace(LoanSerialNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(LoanSerialIdentifier) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialIdentifier) + "',";
            // These two amounts are also written unquoted, so a zero split is stored as 0 rather
            // than NULL.
            strSQL += AmtToLoan.ToString() + ",";
            strSQL += AmtToInterest.ToString() + ",";
            strSQL += String.IsNullOrWhiteSpace(MobileTransferType) ? "NULL," : "'" + Utils.ReplaceChars(MobileTransferType) + "',";
            strSQL += String.IsNullOrWhiteSpace(MobileTransferBeneficiaryPhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(MobileTransferBeneficiaryPhoneNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(UtilityPaymentType) ? "NULL," : "'" + Utils.ReplaceChars(UtilityPaymentType) + "',";
            strSQL += String.IsNullOrWhiteSpace(UtilityPaymentAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(UtilityPaymentAccountNo) + "',";
            strSQL += String.IsNullOrWhiteSpace(TransTypeDescription) ? "NULL," : "'" + Utils.ReplaceChars(TransTypeDescription) + "',";
            strSQL += String.IsNullOrWhiteSpace(TransDateTime) ? "NULL," : "'" + Utils.ReplaceChars(TransDateTime) + "',";
            strSQL += String.IsNullOrWhiteSpace(RetryCount) ? "NULL," : "'" + Utils.ReplaceChars(RetryCount) + "',";
            strSQL += String.IsNullOrWhiteSpace(LastRetryDateTime) ? "NULL," : "'" + Utils.ReplaceChars(LastRetryDateTime) + "',";
            strSQL += String.IsNullOrWhiteSpace(RequestID) ? "NULL," : "'" + Utils.ReplaceChars(RequestID) + "',";
            strSQL += String.IsNullOrWhiteSpace(RequestDestAcc) ? "NULL," : "'" + Utils.ReplaceChars(RequestDestAcc) + "',";
            // The last value closes the VALUES list with ")" in place of a comma, on both the NULL
            // and the quoted branch; any column added after it must move that closing bracket.
            strSQL += String.IsNullOrWhiteSpace(ResponseDescription) ? "NULL)" : "'" + Utils.ReplaceChars(ResponseDescription) + "')";

            // The method name and the path and number arguments go to the DAL call along with the
            // SQL; what DAL does with them is not shown here.
            return mDAL.ExecuteQuery(strSQL, "SaveAsNew", @"D:\XTREMES\_LantaBex.NET\LantaBex.Common.Data\CustomerCashTransfers.cs", 214);
        }
        /// <summary>
        /// Overwrites all columns of the row whose current RefID equals RefRefID with this
        /// instance's values. RefRefID is separate from RefID so that the key itself can change: to
        /// rename a row from A to B, set RefID to "B" and pass "A". A blank property clears its
        /// column to NULL, so the instance should first be filled from GetRecords and then edited;
        /// otherwise unset fields wipe stored data.
        /// </summary>
        public Int32 SaveAsEdit(DAL mDAL, string DBName, string RefRefID)
        {
            // The SET list names each column once; its order need not match any other statement,
            // but every assignment except the last must end with a comma.
            string strSQL = " UPDATE " + DBName + @".CustomerCashTransfers SET ";

            // RefID is updated along with the rest, so passing a different RefID than RefRefID
            // moves the row to a new key.
            strSQL += "RefID=" + (String.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            strSQL += "SIMCountry=" + (String.IsNullOrWhiteSpace(SIMCountry) ? "NULL," : "'" + Utils.ReplaceChars(SIMCountry) + "',");
            strSQL += "SIMOperator=" + (String.IsNullOrWhiteSpace(SIMOperator) ? "NULL," : "'" + Utils.ReplaceChars(SIMOperator) + "',");
            strSQL += "SIMSerial=" + (String.IsNullOrWhiteSpace(SIMSerial) ? "NULL," : "'" + Utils.ReplaceChars(SIMSerial) + "',");
            strSQL += "PhoneNo=" + (String.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
            strSQL += "ClassCode=" + (String.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            strSQL += "EmployerCode=" + (String.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
            strSQL += "PayrollNo=" + (String.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
            strSQL += "IDNumber=" + (String.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',");
            strSQL += "SourceAccNo=" + (String.IsNullOrWhiteSpace(SourceAccNo) ? "NULL," : "'" + Utils.ReplaceChars(SourceAccNo) + "',");
            strSQL += "DestAccNo=" + (String.IsNullOrWhiteSpace(DestAccNo) ? "NULL," : "'" + Utils.ReplaceChars(DestAccNo) + "',");
            strSQL += "RequestDate=" + (String.IsNullOrWhiteSpace(RequestDate) ? "NULL," : "'" + Utils.ReplaceChars(RequestDate) + "',");
            strSQL += "RequestTime=" + (String.IsNullOrWhiteSpace(RequestTime) ? "NULL," : "'" + Utils.ReplaceChars(RequestTime) + "',");
            strSQL += "TransferAmount=" + (String.IsNullOrWhiteSpace(TransferAmount.ToString()) ? "0," : "'" + Utils.ReplaceChars(TransferAmount) + "',");
            strSQL += "CommsAmt=" + (String.IsNullOrWhiteSpace(CommsAmt.ToString()) ? "0," : "'" + Utils.ReplaceChars(CommsAmt) + "',");
            strSQL += "ExiseDuty=" + (String.IsNullOrWhiteSpace(ExiseDuty.ToString()) ? "0," : "'" + Utils.ReplaceChars(ExiseDuty) + "',");
            strSQL += "VendorComms=" + (String.IsNullOrWhiteSpace(VendorComms.ToString()) ? "0," : "'" + Utils.ReplaceChars(VendorComms) + "',");
            strSQL += "DocNo=" + (String.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
            strSQL += "RefNo=" + (String.IsNullOrWhiteSpace(RefNo) ? "NULL," : "'" + Utils.ReplaceChars(RefNo) + "',");
            strSQL += "RejectedBy=" + (String.IsNullOrWhiteSpace(RejectedBy) ? "NULL," : "'" + Utils.ReplaceChars(RejectedBy) + "',");
            strSQL += "RejectReasons=" + (String.IsNullOrWhiteSpace(RejectReasons) ? "NULL," : "'" + Utils.ReplaceChars(RejectReasons) + "',");
            strSQL += "RejectDate=" + (String.IsNullOrWhiteSpace(RejectDate) ? "NULL," : "'" + Utils.ReplaceChars(RejectDate) + "',");
            strSQL += "RejectTime=" + (String.IsNullOrWhiteSpace(RejectTime) ? "NULL," : "'" + Utils.ReplaceChars(RejectTime) + "',");
            strSQL += "ReversedBy=" + (String.IsNullOrWhiteSpace(ReversedBy) ? "NULL," : "'" + Utils.ReplaceChars(ReversedBy) + "',");
            strSQL += "ReverseReasons=" + (String.IsNullOrWhiteSpace(ReverseReasons) ? "NULL," : "'" + Utils.ReplaceChars(ReverseReasons) + "',");
            strSQL += "ReverseDate=" + (String.IsNullOrWhiteSpace(ReverseDate) ? "NULL," : "'" + Utils.ReplaceChars(ReverseDate) + "',");
            strSQL += "ReverseTime=" + (String.IsNullOrWhiteSpace(ReverseTime) ? "NULL," : "'" + Utils.ReplaceChars(ReverseTime) + "',");
            strSQL += "TransferStatus=" + (String.IsNullOrWhiteSpace(TransferStatus) ? "NULL," : "'" + Utils.ReplaceChars(TransferStatus) + "',");
            strSQL += "Notes=" + (String.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',");
            strSQL += "PostDate=" + (String.IsNullOrWhiteSpace(PostDate) ? "NULL," : "'" + Utils.ReplaceChars(PostDate) + "',");
            strSQL += "PostTime=" + (String.IsNullOrWhiteSpace(PostTime) ? "NULL," : "'" + Utils.ReplaceChars(PostTime) + "',");
            strSQL += "PostedBy=" + (String.IsNullOrWhiteSpace(PostedBy) ? "NULL," : "'" + Utils.ReplaceChars(PostedBy) + "',");
            strSQL += "LoginType=" + (String.IsNullOrWhiteSpace(LoginType) ? "NULL," : "'" + Utils.ReplaceChars(LoginType) + "',");
            strSQL += "ExternalSysRefNo=" + (String.IsNullOrWhiteSpace(ExternalSysRefNo) ? "NULL," : "'" + Utils.ReplaceChars(ExternalSysRefNo) + "',");
            strSQL += "ExternalAccountNo=" + (String.IsNullOrWhiteSpace(ExternalAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(ExternalAccountNo) + "',");
            strSQL += "ExternalRegNo=" + (String.IsNullOrWhiteSpace(ExternalRegNo) ? "NULL," : "'" + Utils.ReplaceChars(ExternalRegNo) + "',");
            strSQL += "ExternalBeneficiaryName=" + (String.IsNullOrWhiteSpace(ExternalBeneficiaryName) ? "NULL," : "'" + Utils.ReplaceChars(ExternalBeneficiaryName) + "',");
            strSQL += "ExternalInstitutionName=" + (String.IsNullOrWhiteSpace(ExternalInstitutionName) ? "NULL," : "'" + Utils.ReplaceChars(ExternalInstitutionName) + "',");
            strSQL += "SessionID=" + (String.IsNullOrWhiteSpace(SessionID) ? "NULL," : "'" + Utils.ReplaceChars(SessionID) + "',");
            strSQL += "DeviceSignature=" + (String.IsNullOrWhiteSpace(DeviceSignature) ? "NULL," : "'" + Utils.ReplaceChars(DeviceSignature) + "',");
            strSQL += "TransType=" + (String.IsNullOrWhiteSpace(TransType) ? "NULL," : "'" + Utils.ReplaceChars(TransType) + "',");
            strSQL += "SysNotes=" + (String.IsNullOrWhiteSpace(SysNotes) ? "NULL," : "'" + Utils.ReplaceChars(SysNotes) + "',");
            strSQL += "SchemeCode=" + (String.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',");
            strSQL += "LoanSerialNo=" + (String.IsNullOrWhiteSpace(LoanSerialNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNo) + "',");
            strSQL += "LoanSerialIdentifier=" + (String.IsNullOrWhiteSpace(LoanSerialIdentifier) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialIdentifier) + "',");
            strSQL += "AmtToLoan=" + (String.IsNullOrWhiteSpace(AmtToLoan.ToString()) ? "0," : "'" + Utils.ReplaceChars(AmtToLoan) + "',");
            strSQL += "AmtToInterest=" + (String.IsNullOrWhiteSpace(AmtToInterest.ToString()) ? "0," : "'" + Utils.ReplaceChars(AmtToInterest) + "',");
            strSQL += "MobileTransferType=" + (String.IsNullOrWhiteSpace(MobileTransferType) ? "NULL," : "'" + Utils.ReplaceChars(MobileTransferType) + "',");
            strSQL += "MobileTransferBeneficiaryPhoneNo=" + (String.IsNullOrWhiteSpace(MobileTransferBeneficiaryPhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(MobileTransferBeneficiaryPhoneNo) + "',");
            strSQL += "UtilityPaymentType=" + (String.IsNullOrWhiteSpace(UtilityPaymentType) ? "NULL," : "'" + Utils.ReplaceChars(UtilityPaymentType) + "',");
            strSQL += "UtilityPaymentAccountNo=" + (String.IsNullOrWhiteSpace(UtilityPaymentAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(UtilityPaymentAccountNo) + "',");
            strSQL += "TransTypeDescription=" + (String.IsNullOrWhiteSpace(TransTypeDescription) ? "NULL," : "'" + Utils.ReplaceChars(TransTypeDescription) + "',");
            strSQL += "TransDateTime=" + (String.IsNullOrWhiteSpace(TransDateTime) ? "NULL," : "'" + Utils.ReplaceChars(TransDateTime) + "',");
            strSQL += "RetryCount=" + (String.IsNullOrWhiteSpace(RetryCount) ? "NULL," : "'" + Utils.ReplaceChars(RetryCount) + "',");
            strSQL += "LastRetryDateTime=" + (String.IsNullOrWhiteSpace(LastRetryDateTime) ? "NULL," : "'" + Utils.ReplaceChars(LastRetryDateTime) + "',");
            strSQL += "RequestID=" + (String.IsNullOrWhiteSpace(RequestID) ? "NULL," : "'" + Utils.ReplaceChars(RequestID) + "',");
            strSQL += "RequestDestAcc=" + (String.IsNullOrWhiteSpace(RequestDestAcc) ? "NULL," : "'" + Utils.ReplaceChars(RequestDestAcc) + "',");
            // As the last assignment, ResponseDescription has no trailing comma, so the WHERE
            // clause can follow directly.
            strSQL += "ResponseDescription=" + (String.IsNullOrWhiteSpace(ResponseDescription) ? "NULL" : "'" + Utils.ReplaceChars(ResponseDescription) + "'");
            // RefRefID is not checked for blanks, unlike the filters in GetRecords, so the WHERE
            // clause is always present and a value that matches nothing updates no rows.
            strSQL += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";

            // Returns the DAL's result for the UPDATE unchanged.
            return mDAL.ExecuteQuery(strSQL, "SaveAsEdit", @"D:\XTREMES\_LantaBex.NET\LantaBex.Common.Data\CustomerCashTransfers.cs", 280);
        }
    }

}
