/*
 * Reads and writes audit rows in per-period tables whose names are built at run time as the
 * database name, then .BosaAuditTrail, then the period code. Both name parts go through
 * SafeIdentifier, which strips them down to letters, digits, underscores and dollar signs before
 * they are joined into the SQL text. Column values are quoted after Utils.ReplaceChars. GetRecords
 * returns a period's whole table as objects of eight string fields, and SaveAsNew appends one row
 * built from the current instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
     /// <summary>
     /// Each instance holds one audit row. All eight fields are plain strings, with no type
     /// conversion on read or write.
     /// </summary>
     public class BosaAuditTrail
    {
           /// <summary>
           /// Date and Time are stored, read and written as text exactly as held, unlike the date
           /// handling elsewhere that reformats values.
           /// </summary>
           public String Date { get; set; }
           public String Time { get; set; }
           public String Username { get; set; }
           public String Type { get; set; }
           public String Action { get; set; }
           public String ActionDescription { get; set; }
           public String OldValue { get; set; }
           public String NewValue { get; set; }

        public BosaAuditTrail()
         {


             }

          /// <summary>
          /// There is no WHERE clause, so every row of the chosen period's table is returned; the
          /// list is empty when the table has no rows.
          /// </summary>
          public List< BosaAuditTrail> GetRecords(DAL mDAL, string DBName,string periodCode)
          {
                    // For example, DBName 'main' and periodCode 'P 01' give FROM
                    // main.BosaAuditTrailP01, because the space is stripped. A null part comes
                    // back from SafeIdentifier as null and concatenates as an empty string.
                    string sSQL = "SELECT Date,Time,Username,Type,Action,ActionDescription,OldValue,NewValue FROM " + SafeIdentifier(DBName) + ".BosaAuditTrail" +  SafeIdentifier(periodCode);
                    
                    // The table is disposed after the loop; the list holds copied strings only.
                    using (DataTable ssTable = mDAL.GetRecordsAsDataTable(sSQL, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\BosaAuditTrail.cs", 27))
                    { 
                
                       List<BosaAuditTrail> ssList = new List<BosaAuditTrail>();
                   
                       foreach (DataRow row in ssTable.Rows)
                       {
                                  BosaAuditTrail ss = new BosaAuditTrail();
                                  // DBNull becomes an empty string in every field, so returned
                                  // values are never null.
                                  ss.Date =Convert.ToString((row["Date"] == DBNull.Value) ? "" : row["Date"]);
				            ss.Time =Convert.ToString((row["Time"] == DBNull.Value) ? "" : row["Time"]);
				            ss.Username =Convert.ToString((row["Username"] == DBNull.Value) ? "" : row["Username"]);
				            ss.Type =Convert.ToString((row["Type"] == DBNull.Value) ? "" : row["Type"]);
				            ss.Action =Convert.ToString((row["Action"] == DBNull.Value) ? "" : row["Action"]);
				            ss.ActionDescription =Convert.ToString((row["ActionDescription"] == DBNull.Value) ? "" : row["ActionDescription"]);
				            ss.OldValue =Convert.ToString((row["OldValue"] == DBNull.Value) ? "" : row["OldValue"]);
				            ss.NewValue =Convert.ToString((row["NewValue"] == DBNull.Value) ? "" : row["NewValue"]);
                 
                                  ssList.Add(ss);
                        }
                            
                            return ssList;  
                     }

                }


              public int SaveAsNew(DAL mDAL, string DBName, string periodCode)
              {
                                       // Same table naming as GetRecords. Eight values follow in
                                       // the listed column order, and the last one closes the
                                       // parenthesis.
                                       string sSQL = "INSERT INTO " + SafeIdentifier(DBName) + ".BosaAuditTrail" + SafeIdentifier(periodCode) + "(Date,Time,Username,Type,Action,ActionDescription,OldValue,NewValue)VALUES(";
					     // A blank value becomes unquoted NULL; any other value is quoted after
					     // Utils.ReplaceChars.
					     sSQL += string.IsNullOrWhiteSpace(Date) ? "NULL," : "'" + Utils.ReplaceChars(Date) + "',";
					     sSQL += string.IsNullOrWhiteSpace(Time) ? "NULL," : "'" + Utils.ReplaceChars(Time) + "',";
					     sSQL += string.IsNullOrWhiteSpace(Username) ? "NULL," : "'" + Utils.ReplaceChars(Username) + "',";
					     sSQL += string.IsNullOrWhiteSpace(Type) ? "NULL," : "'" + Utils.ReplaceChars(Type) + "',";
					     sSQL += string.IsNullOrWhiteSpace(Action) ? "NULL," : "'" + Utils.ReplaceChars(Action) + "',";
					     sSQL += string.IsNullOrWhiteSpace(ActionDescription) ? "NULL," : "'" + Utils.ReplaceChars(ActionDescription) + "',";
					     sSQL += string.IsNullOrWhiteSpace(OldValue) ? "NULL," : "'" + Utils.ReplaceChars(OldValue) + "',";
					     sSQL += string.IsNullOrWhiteSpace(NewValue) ? "NULL)" : "'" + Utils.ReplaceChars(NewValue) + "')";
                     
                                // Returns the int that mDAL.ExecuteQuery gives for the insert.
                                return mDAL.ExecuteQuery(sSQL, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\BosaAuditTrail.cs", 58);

                  }

                /// <summary>
                /// Rewrites all eight columns from the properties in the table chosen by DBName and
                /// periodCode; blank properties become NULL.
                /// </summary>
                public int SaveAsEdit(DAL mDAL,string DBName,string periodCode, string Ref)
                {
                                      string sSQL = " UPDATE " + SafeIdentifier(DBName) + ".BosaAuditTrail" + SafeIdentifier(periodCode) + " SET ";
                                      sSQL = sSQL + "Date="+(string.IsNullOrWhiteSpace(Date) ? "NULL," : "'" + Utils.ReplaceChars(Date) + "',");
					    sSQL = sSQL + "Time="+(string.IsNullOrWhiteSpace(Time) ? "NULL," : "'" + Utils.ReplaceChars(Time) + "',");
					    sSQL = sSQL + "Username="+(string.IsNullOrWhiteSpace(Username) ? "NULL," : "'" + Utils.ReplaceChars(Username) + "',");
					    sSQL = sSQL + "Type="+(string.IsNullOrWhiteSpace(Type) ? "NULL," : "'" + Utils.ReplaceChars(Type) + "',");
					    sSQL = sSQL + "Action="+(string.IsNullOrWhiteSpace(Action) ? "NULL," : "'" + Utils.ReplaceChars(Action) + "',");
					    sSQL = sSQL + "ActionDescription="+(string.IsNullOrWhiteSpace(ActionDescription) ? "NULL," : "'" + Utils.ReplaceChars(ActionDescription) + "',");
					    sSQL = sSQL + "OldValue="+(string.IsNullOrWhiteSpace(OldValue) ? "NULL," : "'" + Utils.ReplaceChars(OldValue) + "',");
					    sSQL = sSQL + "NewValue="+(string.IsNullOrWhiteSpace(NewValue) ? "NULL" : "'" + Utils.ReplaceChars(NewValue) + "'");
					    sSQL = sSQL + " WHERE  ='" + Utils.ReplaceChars(Ref) +"'";

                                 return mDAL.ExecuteQuery(sSQL, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\BosaAuditTrail.cs", 74);

                                 
                  
                }

                /// <summary>
                /// Keeps only ASCII letters, digits, underscore and dollar, so 'db-1.x' becomes
                /// 'db1x', and null stays null. Because characters are removed rather than
                /// rejected, different inputs such as 'a-b' and 'ab' map to the same table name.
                /// </summary>
                private static string SafeIdentifier(string name)
                {
                                      return name == null ? null : Regex.Replace(name, @"[^A-Za-z0-9_$]", "");
                }
        }
}
