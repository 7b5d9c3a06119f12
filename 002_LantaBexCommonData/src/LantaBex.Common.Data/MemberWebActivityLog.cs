/*
 * Stores and fetches activity log rows in a MemberWebActivityLog table whose database or schema
 * name the caller supplies on each call. Each instance holds one row as twenty-six string
 * properties, dates included. GetRecords turns rows into instances and maps NULL to empty strings.
 * SaveAsNew and SaveAsEdit turn an instance's properties back into a single SQL statement, write
 * blank values as NULL, and hand the statement to the DAL passed in. RefID is the key SaveAsEdit
 * matches on, and GetRecords can filter by RefID and RequestID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using LantaBex.Common.Utilities;
using System.Security;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Resources;

namespace LantaBex.Common.Data
{
    public class MemberWebActivityLog
    {

       /// <summary>
       /// Row key: SaveAsEdit finds the row to change by the RefID value passed as RefRefID, and
       /// GetRecords can filter on it.
       /// </summary>
       public string RefID {get;set;}

       public string LogSource {get;set;}

       public string EmployerCode {get;set;}

       public string PayrollNo {get;set;}

       public string ClassCode {get;set;}

       public string AccountNo {get;set;}

       /// <summary>
       /// Held as text because GetRecords casts the date column to CHAR. The save methods write
       /// this string back in quotes, so it must be in a form the database can read as a date.
       /// </summary>
       public string AuditDate {get;set;}

       public string Activity {get;set;}

       public string Description {get;set;}

       /// <summary>
       /// Charged and Chargeable are separate string values, read and written as text; this class
       /// does not relate them to ChargedAmount.
       /// </summary>
       public string Charged {get;set;}

       /// <summary>
       /// Kept as a string and written inside quotes, so any conversion to a number happens in the
       /// database on save; nothing here checks it.
       /// </summary>
       public string ChargedAmount {get;set;}

       public string DocDate {get;set;}

       public string DocNo {get;set;}

       public string Chargeable {get;set;}

       /// <summary>
       /// The SIM fields, like all the others, are free text with no format check in this class.
       /// </summary>
       public string SIMCountryISO {get;set;}

       public string SIMOperatorName {get;set;}

       public string SIMOperatorCode {get;set;}

       public string SIMSerialNumber {get;set;}

       public string SessionID {get;set;}

       public string RemoteIP {get;set;}

       public string RemoteIPForwardedFor {get;set;}

       public string PhoneNo {get;set;}

       /// <summary>
       /// GetRecords can filter on RequestID alone or together with RefID.
       /// </summary>
       public string RequestID {get;set;}

       public string ResponseDescription {get;set;}

       public string IdentifierType {get;set;}

       public string IdentifierValue {get;set;}


public MemberWebActivityLog()
{
}
    /// <summary>
    /// DBName is placed before the table name as given and chooses which database's table is read.
    /// With requestID and refID both blank, every row with a non-null RefID comes back. Each
    /// non-blank filter adds an AND condition, so passing both returns only rows that match both.
    /// </summary>
    public List<MemberWebActivityLog> GetRecords(DAL mDAL,string DBName,string refID,string requestID)
    {
// The select list casts AuditDate and DocDate to CHAR so they arrive as text for the string
// properties; every other column is turned into a string by Convert.ToString below.
string SqlString = "SELECT RefID,LogSource,EmployerCode,PayrollNo,ClassCode,AccountNo,CAST(AuditDate AS CHAR) AS AuditDate,Activity,Description,Charged,ChargedAmount,CAST(DocDate AS CHAR) AS DocDate,DocNo,Chargeable,SIMCountryISO,SIMOperatorName,SIMOperatorCode,SIMSerialNumber,SessionID,RemoteIP,RemoteIPForwardedFor,PhoneNo,RequestID,ResponseDescription,IdentifierType,IdentifierValue FROM "+DBName+".MemberWebActivityLog WHERE RefID IS NOT NULL ";
if(!Utils.StringIsNullOrWhiteSpace(requestID)){
SqlString += " AND RequestID='"+Utils.ReplaceChars(requestID)+"'";
}
if(!Utils.StringIsNullOrWhiteSpace(refID)){
SqlString += " AND RefID='"+Utils.ReplaceChars(refID)+"'";
}
// The DataTable is disposed when the block ends, after every value has been copied into new
// instances as strings, so the returned list does not depend on it.
using (DataTable dataTable = mDAL.GetRecordsAsDataTable(SqlString,"GetRecords","D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\MemberWebActivityLog.cs",46))
{
List<MemberWebActivityLog> memberWebActivityLogList = new List<MemberWebActivityLog>();
foreach (DataRow dr in dataTable.Rows)
{
MemberWebActivityLog mMemberWebActivityLog = new MemberWebActivityLog();

// Each column maps to the property of the same name, and a NULL column gives an empty string.
mMemberWebActivityLog.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
mMemberWebActivityLog.LogSource = Convert.ToString(dr["LogSource"] == DBNull.Value ? "" : dr["LogSource"]);
mMemberWebActivityLog.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
mMemberWebActivityLog.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
mMemberWebActivityLog.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
mMemberWebActivityLog.AccountNo = Convert.ToString(dr["AccountNo"] == DBNull.Value ? "" : dr["AccountNo"]);
mMemberWebActivityLog.AuditDate = Convert.ToString(dr["AuditDate"] == DBNull.Value ? "" : dr["AuditDate"]);
mMemberWebActivityLog.Activity = Convert.ToString(dr["Activity"] == DBNull.Value ? "" : dr["Activity"]);
mMemberWebActivityLog.Description = Convert.ToString(dr["Description"] == DBNull.Value ? "" : dr["Description"]);
mMemberWebActivityLog.Charged = Convert.ToString(dr["Charged"] == DBNull.Value ? "" : dr["Charged"]);
mMemberWebActivityLog.ChargedAmount = Convert.ToString(dr["ChargedAmount"] == DBNull.Value ? "" : dr["ChargedAmount"]);
mMemberWebActivityLog.DocDate = Convert.ToString(dr["DocDate"] == DBNull.Value ? "" : dr["DocDate"]);
mMemberWebActivityLog.DocNo = Convert.ToString(dr["DocNo"] == DBNull.Value ? "" : dr["DocNo"]);
mMemberWebActivityLog.Chargeable = Convert.ToString(dr["Chargeable"] == DBNull.Value ? "" : dr["Chargeable"]);
mMemberWebActivityLog.SIMCountryISO = Convert.ToString(dr["SIMCountryISO"] == DBNull.Value ? "" : dr["SIMCountryISO"]);
mMemberWebActivityLog.SIMOperatorName = Convert.ToString(dr["SIMOperatorName"] == DBNull.Value ? "" : dr["SIMOperatorName"]);
mMemberWebActivityLog.SIMOperatorCode = Convert.ToString(dr["SIMOperatorCode"] == DBNull.Value ? "" : dr["SIMOperatorCode"]);
mMemberWebActivityLog.SIMSerialNumber = Convert.ToString(dr["SIMSerialNumber"] == DBNull.Value ? "" : dr["SIMSerialNumber"]);
mMemberWebActivityLog.SessionID = Convert.ToString(dr["SessionID"] == DBNull.Value ? "" : dr["SessionID"]);
mMemberWebActivityLog.RemoteIP = Convert.ToString(dr["RemoteIP"] == DBNull.Value ? "" : dr["RemoteIP"]);
mMemberWebActivityLog.RemoteIPForwardedFor = Convert.ToString(dr["RemoteIPForwardedFor"] == DBNull.Value ? "" : dr["RemoteIPForwardedFor"]);
mMemberWebActivityLog.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
mMemberWebActivityLog.RequestID = Convert.ToString(dr["RequestID"] == DBNull.Value ? "" : dr["RequestID"]);
mMemberWebActivityLog.ResponseDescription = Convert.ToString(dr["ResponseDescription"] == DBNull.Value ? "" : dr["ResponseDescription"]);
mMemberWebActivityLog.IdentifierType = Convert.ToString(dr["IdentifierType"] == DBNull.Value ? "" : dr["IdentifierType"]);
mMemberWebActivityLog.IdentifierValue = Convert.ToString(dr["IdentifierValue"] == DBNull.Value ? "" : dr["IdentifierValue"]);
memberWebActivityLogList.Add(mMemberWebActivityLog);
}
return memberWebActivityLogList;
}
}


        /// <summary>
        /// Builds one INSERT from all twenty-six properties, in the order of the column list, and
        /// turns blank or whitespace properties into NULL. For example, an instance with only RefID
        /// set gives NULL for the other twenty-five values. Returns whatever mDAL.ExecuteQuery
        /// returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL,string DBName)
        {
            string SqlString = "INSERT INTO "+DBName+".MemberWebActivityLog(RefID,LogSource,EmployerCode,PayrollNo,ClassCode,AccountNo,AuditDate,Activity,Description,Charged,ChargedAmount,DocDate,DocNo,Chargeable,SIMCountryISO,SIMOperatorName,SIMOperatorCode,SIMSerialNumber,SessionID,RemoteIP,RemoteIPForwardedFor,PhoneNo,RequestID,ResponseDescription,IdentifierType,IdentifierValue)VALUES(";

// Every append except the last ends with a comma. IdentifierValue, the last, closes VALUES with a
// parenthesis, so a new column must be added to the list above and the closing moved to its
// append.
SqlString += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'"+Utils.ReplaceChars(RefID)+"',";
SqlString += string.IsNullOrWhiteSpace(LogSource) ? "NULL," : "'"+Utils.ReplaceChars(LogSource)+"',";
SqlString += string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'"+Utils.ReplaceChars(EmployerCode)+"',";
SqlString += string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'"+Utils.ReplaceChars(PayrollNo)+"',";
SqlString += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'"+Utils.ReplaceChars(ClassCode)+"',";
SqlString += string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'"+Utils.ReplaceChars(AccountNo)+"',";
// AuditDate and DocDate are inserted as quoted strings like every other value, so the database
// must accept that text as a date.
SqlString += string.IsNullOrWhiteSpace(AuditDate) ? "NULL," : "'"+Utils.ReplaceChars(AuditDate)+"',";
SqlString += string.IsNullOrWhiteSpace(Activity) ? "NULL," : "'"+Utils.ReplaceChars(Activity)+"',";
SqlString += string.IsNullOrWhiteSpace(Description) ? "NULL," : "'"+Utils.ReplaceChars(Description)+"',";
SqlString += string.IsNullOrWhiteSpace(Charged) ? "NULL," : "'"+Utils.ReplaceChars(Charged)+"',";
SqlString += string.IsNullOrWhiteSpace(ChargedAmount) ? "NULL," : "'"+Utils.ReplaceChars(ChargedAmount)+"',";
SqlString += string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'"+Utils.ReplaceChars(DocDate)+"',";
SqlString += string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'"+Utils.ReplaceChars(DocNo)+"',";
SqlString += string.IsNullOrWhiteSpace(Chargeable) ? "NULL," : "'"+Utils.ReplaceChars(Chargeable)+"',";
SqlString += string.IsNullOrWhiteSpace(SIMCountryISO) ? "NULL," : "'"+Utils.ReplaceChars(SIMCountryISO)+"',";
SqlString += string.IsNullOrWhiteSpace(SIMOperatorName) ? "NULL," : "'"+Utils.ReplaceChars(SIMOperatorName)+"',";
SqlString += string.IsNullOrWhiteSpace(SIMOperatorCode) ? "NULL," : "'"+Utils.ReplaceChars(SIMOperatorCode)+"',";
SqlString += string.IsNullOrWhiteSpace(SIMSerialNumber) ? "NULL," : "'"+Utils.ReplaceChars(SIMSerialNumber)+"',";
SqlString += string.IsNullOrWhiteSpace(SessionID) ? "NULL," : "'"+Utils.ReplaceChars(SessionID)+"',";
SqlString += string.IsNullOrWhiteSpace(RemoteIP) ? "NULL," : "'"+Utils.ReplaceChars(RemoteIP)+"',";
SqlString += string.IsNullOrWhiteSpace(RemoteIPForwardedFor) ? "NULL," : "'"+Utils.ReplaceChars(RemoteIPForwardedFor)+"',";
SqlString += string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'"+Utils.ReplaceChars(PhoneNo)+"',";
SqlString += string.IsNullOrWhiteSpace(RequestID) ? "NULL," : "'"+Utils.ReplaceChars(RequestID)+"',";
SqlString += string.IsNullOrWhiteSpace(ResponseDescription) ? "NULL," : "'"+Utils.ReplaceChars(ResponseDescription)+"',";
SqlString += string.IsNullOrWhiteSpace(IdentifierType) ? "NULL," : "'"+Utils.ReplaceChars(IdentifierType)+"',";
SqlString += string.IsNullOrWhiteSpace(IdentifierValue) ? "NULL)" : "'"+Utils.ReplaceChars(IdentifierValue)+"')";

            return mDAL.ExecuteQuery(SqlString,"SaveAsNew","D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\MemberWebActivityLog.cs",113);
        }


        /// <summary>
        /// Rewrites every column of the row whose RefID equals RefRefID, RefID itself included. An
        /// instance read by GetRecords and then changed keeps its other values, but any property
        /// left blank sets its column to NULL. If no row matches, the statement changes nothing.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string RefRefID)
        {
            string SqlString = " UPDATE "+DBName+".MemberWebActivityLog SET ";
// RefID is set from the property while the row is found by RefRefID, so passing the old key as
// RefRefID with a new RefID moves the row to the new key.
SqlString += "RefID="+(string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'"+Utils.ReplaceChars(RefID)+"',");
SqlString += "LogSource="+(string.IsNullOrWhiteSpace(LogSource) ? "NULL," : "'"+Utils.ReplaceChars(LogSource)+"',");
SqlString += "EmployerCode="+(string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'"+Utils.ReplaceChars(EmployerCode)+"',");
SqlString += "PayrollNo="+(string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'"+Utils.ReplaceChars(PayrollNo)+"',");
SqlString += "ClassCode="+(string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'"+Utils.ReplaceChars(ClassCode)+"',");
SqlString += "AccountNo="+(string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'"+Utils.ReplaceChars(AccountNo)+"',");
SqlString += "AuditDate="+(string.IsNullOrWhiteSpace(AuditDate) ? "NULL," : "'"+Utils.ReplaceChars(AuditDate)+"',");
SqlString += "Activity="+(string.IsNullOrWhiteSpace(Activity) ? "NULL," : "'"+Utils.ReplaceChars(Activity)+"',");
SqlString += "Description="+(string.IsNullOrWhiteSpace(Description) ? "NULL," : "'"+Utils.ReplaceChars(Description)+"',");
SqlString += "Charged="+(string.IsNullOrWhiteSpace(Charged) ? "NULL," : "'"+Utils.ReplaceChars(Charged)+"',");
SqlString += "ChargedAmount="+(string.IsNullOrWhiteSpace(ChargedAmount) ? "NULL," : "'"+Utils.ReplaceChars(ChargedAmount)+"',");
SqlString += "DocDate="+(string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'"+Utils.ReplaceChars(DocDate)+"',");
SqlString += "DocNo="+(string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'"+Utils.ReplaceChars(DocNo)+"',");
SqlString += "Chargeable="+(string.IsNullOrWhiteSpace(Chargeable) ? "NULL," : "'"+Utils.ReplaceChars(Chargeable)+"',");
SqlString += "SIMCountryISO="+(string.IsNullOrWhiteSpace(SIMCountryISO) ? "NULL," : "'"+Utils.ReplaceChars(SIMCountryISO)+"',");
SqlString += "SIMOperatorName="+(string.IsNullOrWhiteSpace(SIMOperatorName) ? "NULL," : "'"+Utils.ReplaceChars(SIMOperatorName)+"',");
SqlString += "SIMOperatorCode="+(string.IsNullOrWhiteSpace(SIMOperatorCode) ? "NULL," : "'"+Utils.ReplaceChars(SIMOperatorCode)+"',");
SqlString += "SIMSerialNumber="+(string.IsNullOrWhiteSpace(SIMSerialNumber) ? "NULL," : "'"+Utils.ReplaceChars(SIMSerialNumber)+"',");
SqlString += "SessionID="+(string.IsNullOrWhiteSpace(SessionID) ? "NULL," : "'"+Utils.ReplaceChars(SessionID)+"',");
SqlString += "RemoteIP="+(string.IsNullOrWhiteSpace(RemoteIP) ? "NULL," : "'"+Utils.ReplaceChars(RemoteIP)+"',");
SqlString += "RemoteIPForwardedFor="+(string.IsNullOrWhiteSpace(RemoteIPForwardedFor) ? "NULL," : "'"+Utils.ReplaceChars(RemoteIPForwardedFor)+"',");
SqlString += "PhoneNo="+(string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'"+Utils.ReplaceChars(PhoneNo)+"',");
SqlString += "RequestID="+(string.IsNullOrWhiteSpace(RequestID) ? "NULL," : "'"+Utils.ReplaceChars(RequestID)+"',");
SqlString += "ResponseDescription="+(string.IsNullOrWhiteSpace(ResponseDescription) ? "NULL," : "'"+Utils.ReplaceChars(ResponseDescription)+"',");
SqlString += "IdentifierType="+(string.IsNullOrWhiteSpace(IdentifierType) ? "NULL," : "'"+Utils.ReplaceChars(IdentifierType)+"',");
// This last assignment has no trailing comma so that the WHERE clause can follow directly.
SqlString += "IdentifierValue="+(string.IsNullOrWhiteSpace(IdentifierValue) ? "NULL" : "'"+Utils.ReplaceChars(IdentifierValue)+"'");
            // Unlike the SET values, RefRefID is never turned into NULL; it is always compared as
            // quoted text.
            SqlString += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";
            // Returns whatever mDAL.ExecuteQuery returns; the method name and the other trailing
            // arguments are passed to it unchanged.
            return mDAL.ExecuteQuery(SqlString,"SaveAsEdit","D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\MemberWebActivityLog.cs",147);
        }
    }
}
