/*
 * Reads and writes rows of the Main.PresetAccounts table, which groups account numbers and class
 * codes under a preset name. GetRecords maps each returned row to a new instance. SaveAsNew,
 * SaveAsEdit and Delete build SQL text from the instance's properties, hand it to the DAL and
 * return its integer result. Rows are addressed by PresetName rather than RefID, so every write
 * touches all rows that share a preset name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;


namespace LantaBex.Common.Data
{
public class PresetAccounts 
{ 
public string RefID  { get; set;} 
public string PresetName  { get; set;} 
public string ClassCode  { get; set;} 
public string AccountNo  { get; set;} 


public PresetAccounts() 
{ 
} 

    /// <summary>
    /// A blank presetName returns every row with a non-null PresetName, and any DBNull column
    /// becomes an empty string.
    /// </summary>
    public List<PresetAccounts> GetRecords(DAL mDAL, string presetName)
    {
        string SelectSQLCmd = "SELECT RefID,PresetName,ClassCode,AccountNo FROM Main.PresetAccounts WHERE PresetName IS NOT NULL ";

        SelectSQLCmd += Utils.StringIsNullOrWhiteSpace(presetName) ? "" : " AND PresetName='" + Utils.ReplaceChars(presetName) + "'";

        using (DataTable mDataTable =mDAL.GetRecordsAsDataTable(SelectSQLCmd,"GetRecords","D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\PresetAccounts.cs",22))
        {
            List<PresetAccounts> records = new List<PresetAccounts>();
            foreach (DataRow dr in mDataTable.Rows)
            {
                PresetAccounts rec = new PresetAccounts();

                rec.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                rec.PresetName = Convert.ToString(dr["PresetName"] == DBNull.Value ? "" : dr["PresetName"]);
                rec.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                rec.AccountNo = Convert.ToString(dr["AccountNo"] == DBNull.Value ? "" : dr["AccountNo"]);

                records.Add(rec);
            }

            return records;
        }
    }

    public int SaveAsNew(DAL mDAL)
    {
        // Deleting every row with this PresetName first makes a save replace the preset rather
        // than add a second row for it; the DAL result of the delete is discarded.
        Delete(mDAL, PresetName);

        string SQLString = "INSERT INTO Main.PresetAccounts(RefID,PresetName,ClassCode,AccountNo)VALUES(";

        // Blank text values are written as SQL NULL, and the last value also closes the VALUES
        // list.
        SQLString += (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
        SQLString += (string.IsNullOrWhiteSpace(PresetName) ? "NULL," : "'" + Utils.ReplaceChars(PresetName) + "',");
        SQLString += (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
        SQLString += (string.IsNullOrWhiteSpace(AccountNo) ? "NULL)" : "'" + Utils.ReplaceChars(AccountNo) + "')");


        return mDAL.ExecuteQuery(SQLString,"SaveAsNew","D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\PresetAccounts.cs",46);
    }

    public int SaveAsEdit(DAL mDAL, string RefPresetName)
    {
        string SQLString = " UPDATE Main.PresetAccounts SET ";
        SQLString += "PresetName=" + (string.IsNullOrWhiteSpace(PresetName) ? "NULL," : "'" + Utils.ReplaceChars(PresetName) + "',");
        SQLString += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
        SQLString += "AccountNo=" + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL" : "'" + Utils.ReplaceChars(AccountNo) + "'");

     
        // RefPresetName is the name before the edit, so PresetName itself can be renamed; RefID is
        // left unchanged and every row with the old name is updated.
        SQLString += " WHERE PresetName ='" + Utils.ReplaceChars(RefPresetName) + "'";
        return mDAL.ExecuteQuery(SQLString,"SaveAsEdit","D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\PresetAccounts.cs",57);
    }

    public int Delete(DAL mDAL, string presetName)
    {
        string SQLString = "DELETE FROM Main.PresetAccounts WHERE PresetName ='" + Utils.ReplaceChars(presetName) + "'";
        return mDAL.ExecuteQuery(SQLString, "Delete", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\PresetAccounts.cs", 62); 
    }
} 
} 
