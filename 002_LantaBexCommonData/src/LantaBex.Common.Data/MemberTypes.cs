/*
 * Reads and writes Main.MemberTypes rows, each holding a type code, a name and three text settings
 * as strings. The DAL passed to each method runs the SQL built here. The instance's properties are
 * the values that SaveAsNew and SaveAsEdit save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Reflection;
using LantaBex.Common.Utilities;
using System.Security;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Resources;

namespace LantaBex.Common.Data
{
    public class MemberTypes
    {

       public string TypeCode {get;set;}

       public string TypeName {get;set;}

       public string UsesPayrollNumber {get;set;}

       public string UsesMemberNumber {get;set;}

       public string GeneratedPayroll {get;set;}


public MemberTypes()
{
}
    /// <summary>
    /// Returns one MemberTypes per row with a non-null TypeCode, narrowed to a single code when
    /// typeCode is not blank. NULL columns become empty strings, so reading a row and then saving
    /// it writes those columns back as NULL.
    /// </summary>
    public List<MemberTypes> GetRecords(DAL mDAL,string typeCode = null)
    {
string SqlString = "SELECT TypeCode,TypeName,UsesPayrollNumber,UsesMemberNumber,GeneratedPayroll FROM Main.MemberTypes WHERE TypeCode IS NOT NULL ";
if(!Utils.StringIsNullOrWhiteSpace(typeCode)){
SqlString += " AND TypeCode='"+Utils.ReplaceChars(typeCode)+"'";
}
using (DataTable dataTable = mDAL.GetRecordsAsDataTable(SqlString,"GetRecords","D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\MemberTypes.cs",24))
{
List<MemberTypes> memberTypesList = new List<MemberTypes>();
foreach (DataRow dr in dataTable.Rows)
{
MemberTypes mMemberTypes = new MemberTypes();

mMemberTypes.TypeCode = Convert.ToString(dr["TypeCode"] == DBNull.Value ? "" : dr["TypeCode"]);
mMemberTypes.TypeName = Convert.ToString(dr["TypeName"] == DBNull.Value ? "" : dr["TypeName"]);
mMemberTypes.UsesPayrollNumber = Convert.ToString(dr["UsesPayrollNumber"] == DBNull.Value ? "" : dr["UsesPayrollNumber"]);
mMemberTypes.UsesMemberNumber = Convert.ToString(dr["UsesMemberNumber"] == DBNull.Value ? "" : dr["UsesMemberNumber"]);
mMemberTypes.GeneratedPayroll = Convert.ToString(dr["GeneratedPayroll"] == DBNull.Value ? "" : dr["GeneratedPayroll"]);
memberTypesList.Add(mMemberTypes);
}
return memberTypesList;
}
}


        public int SaveAsNew(DAL mDAL)
        {
            // The column list and the five appends below must stay in the same order. Each append
            // ends with a comma except the last, which closes VALUES. Adding a column means adding
            // it here and moving the closing parenthesis to the new last append.
            string SqlString = "INSERT INTO Main.MemberTypes(TypeCode,TypeName,UsesPayrollNumber,UsesMemberNumber,GeneratedPayroll)VALUES(";

SqlString += string.IsNullOrWhiteSpace(TypeCode) ? "NULL," : "'"+Utils.ReplaceChars(TypeCode)+"',";
SqlString += string.IsNullOrWhiteSpace(TypeName) ? "NULL," : "'"+Utils.ReplaceChars(TypeName)+"',";
SqlString += string.IsNullOrWhiteSpace(UsesPayrollNumber) ? "NULL," : "'"+Utils.ReplaceChars(UsesPayrollNumber)+"',";
SqlString += string.IsNullOrWhiteSpace(UsesMemberNumber) ? "NULL," : "'"+Utils.ReplaceChars(UsesMemberNumber)+"',";
SqlString += string.IsNullOrWhiteSpace(GeneratedPayroll) ? "NULL)" : "'"+Utils.ReplaceChars(GeneratedPayroll)+"')";

            return mDAL.ExecuteQuery(SqlString,"SaveAsNew","D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\MemberTypes.cs",49);
        }


        public int SaveAsEdit(DAL mDAL, string RefTypeCode)
        {
            // Every column, TypeCode included, is overwritten, so a property left blank clears its
            // column to NULL rather than keeping the stored value. RefTypeCode selects the row by
            // its code as it was before the change.
            string SqlString = " UPDATE Main.MemberTypes SET ";
SqlString += "TypeCode="+(string.IsNullOrWhiteSpace(TypeCode) ? "NULL," : "'"+Utils.ReplaceChars(TypeCode)+"',");
SqlString += "TypeName="+(string.IsNullOrWhiteSpace(TypeName) ? "NULL," : "'"+Utils.ReplaceChars(TypeName)+"',");
SqlString += "UsesPayrollNumber="+(string.IsNullOrWhiteSpace(UsesPayrollNumber) ? "NULL," : "'"+Utils.ReplaceChars(UsesPayrollNumber)+"',");
SqlString += "UsesMemberNumber="+(string.IsNullOrWhiteSpace(UsesMemberNumber) ? "NULL," : "'"+Utils.ReplaceChars(UsesMemberNumber)+"',");
SqlString += "GeneratedPayroll="+(string.IsNullOrWhiteSpace(GeneratedPayroll) ? "NULL" : "'"+Utils.ReplaceChars(GeneratedPayroll)+"'");
            SqlString += " WHERE TypeCode ='" + Utils.ReplaceChars(RefTypeCode) + "'";
            // Returns whatever mDAL.ExecuteQuery returns for the update.
            return mDAL.ExecuteQuery(SqlString,"SaveAsEdit","D:\\ELROVO\\_LantaBex.NET\\LantaBex.Common.Data\\MemberTypes.cs",62);
        }
    }
}
