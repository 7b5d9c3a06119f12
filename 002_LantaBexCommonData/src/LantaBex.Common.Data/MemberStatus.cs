/*
 * Reads and writes rows of the Main.Status table, each held as a MemberStatus with a code and a
 * name. All SQL is built as text and run through the DAL passed to each method, so no connection
 * state lives in this class.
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
    public class MemberStatus
    {

       public string StatusCode {get;set;}

       public string StatusName {get;set;}


public MemberStatus()
{
}
    /// <summary>
    /// When statusCode is blank by Utils.StringIsNullOrWhiteSpace, every row with a non-null
    /// StatusCode is returned; otherwise only the rows matching that code are. The fixed IS NOT
    /// NULL condition lets the optional filter start with AND. Database NULLs become empty strings,
    /// and an empty table gives an empty list.
    /// </summary>
    public List<MemberStatus> GetRecords(DAL mDAL,string statusCode = null)
    {
string SqlString = "SELECT StatusCode,StatusName FROM Main.Status WHERE StatusCode IS NOT NULL ";
if(!Utils.StringIsNullOrWhiteSpace(statusCode)){
SqlString += " AND StatusCode='"+Utils.ReplaceChars(statusCode)+"'";
}
using (DataTable dataTable = mDAL.GetRecordsAsDataTable(SqlString,"GetRecords","D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\MemberStatus.cs",20))
{
List<MemberStatus> memberStatusList = new List<MemberStatus>();
foreach (DataRow dr in dataTable.Rows)
{
MemberStatus mMemberStatus = new MemberStatus();

mMemberStatus.StatusCode = Convert.ToString(dr["StatusCode"] == DBNull.Value ? "" : dr["StatusCode"]);
mMemberStatus.StatusName = Convert.ToString(dr["StatusName"] == DBNull.Value ? "" : dr["StatusName"]);
memberStatusList.Add(mMemberStatus);
}
return memberStatusList;
}
}


        public int SaveAsNew(DAL mDAL)
        {
            string SqlString = "INSERT INTO Main.Status(StatusCode,StatusName)VALUES(";

// Blank or whitespace values are written as SQL NULL, not as empty text, so with both properties
// blank the statement ends VALUES(NULL,NULL). Only this last value closes the parenthesis.
SqlString += string.IsNullOrWhiteSpace(StatusCode) ? "NULL," : "'"+Utils.ReplaceChars(StatusCode)+"',";
SqlString += string.IsNullOrWhiteSpace(StatusName) ? "NULL)" : "'"+Utils.ReplaceChars(StatusName)+"')";

            return mDAL.ExecuteQuery(SqlString,"SaveAsNew","D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\MemberStatus.cs",39);
        }


        public int SaveAsEdit(DAL mDAL, string RefStatusCode)
        {
            // StatusCode is in the SET list too, so an edit can rename the key. RefStatusCode
            // picks the row by its current code.
            string SqlString = " UPDATE Main.Status SET ";
SqlString += "StatusCode="+(string.IsNullOrWhiteSpace(StatusCode) ? "NULL," : "'"+Utils.ReplaceChars(StatusCode)+"',");
SqlString += "StatusName="+(string.IsNullOrWhiteSpace(StatusName) ? "NULL" : "'"+Utils.ReplaceChars(StatusName)+"'");
            SqlString += " WHERE StatusCode ='" + Utils.ReplaceChars(RefStatusCode) + "'";
            return mDAL.ExecuteQuery(SqlString,"SaveAsEdit","D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\MemberStatus.cs",49);
        }
    }
}
