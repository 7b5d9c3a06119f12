/*
 * Maps rows of Main.BOSACreditTypes to objects and writes them back using SQL text built by string
 * concatenation. GetRecords reads rows into new instances, optionally narrowed to one CreditName.
 * SaveAsNew inserts the current instance's seven properties as a new row. SaveAsEdit overwrites
 * every column of the row whose CreditName matches a given key. All three run through the DAL
 * passed in, so the caller owns the connection and the class keeps no state beyond its own
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
     /// <summary>
     /// Each instance stands for one row. String properties left null or whitespace are written as
     /// SQL NULL by both save methods.
     /// </summary>
     public class BOSACreditTypes
    {
           public String CreditName { get; set; }
           public String RecoverSTO { get; set; }
           public String CrSysCode { get; set; }
           /// <summary>
           /// As a decimal it is never null, so an unset instance holds 0 and that 0 is what the
           /// save methods write.
           /// </summary>
           public Decimal RetainedAmt { get; set; }
           public String IsLinkedToStaffPayrollSystem { get; set; }
           public String NoDoublePostingPerMonth { get; set; }
           public String AllowUSSD { get; set; }

        public BOSACreditTypes()
         {


             }

          /// <summary>
          /// Returns an empty list when no row matches. Only CreditName and RecoverSTO are
          /// selected, so CrSysCode, the three flag strings and RetainedAmt stay null or 0 on the
          /// returned objects. Passing such an object to SaveAsEdit writes NULL and 0 into those
          /// columns.
          /// </summary>
          public List< BOSACreditTypes> GetRecords(DAL mDAL, String creditName)
          {
                    string sSQL = "SELECT CreditName,RecoverSTO FROM Main.BOSACreditTypes WHERE CreditName IS NOT NULL ";
                    // A null or whitespace creditName leaves the filter off, so every row with a
                    // non-null CreditName comes back.
                    if (!Utils.StringIsNullOrWhiteSpace(creditName))
                    {
                              sSQL = sSQL + " AND CreditName='" + Utils.ReplaceChars(creditName) + "'"; 
                    }
                
                    // The using block disposes the table once the list is built; the list keeps
                    // only strings copied out of the rows.
                    using (DataTable ssTable = mDAL.GetRecordsAsDataTable(sSQL, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\BOSACreditTypes.cs", 26))
                      { 
                                 List<BOSACreditTypes> ssList = new List<BOSACreditTypes>();
                   
                                  foreach (DataRow row in ssTable.Rows)
                                  {
                                            BOSACreditTypes ss = new BOSACreditTypes();
                                            // DBNull is mapped to an empty string, so these two
                                            // properties are never null on returned objects.
                                            ss.CreditName =Convert.ToString((row["CreditName"] == DBNull.Value) ? "" : row["CreditName"]);
                                            ss.RecoverSTO =Convert.ToString((row["RecoverSTO"] == DBNull.Value) ? "" : row["RecoverSTO"]);
                
                                            ssList.Add(ss);
                                      }
                            
                            return ssList;
                       }
      
                  }
       

                 public int SaveAsNew(DAL mDAL)
                 {
                                       // The pieces appended below must follow this column order
                                       // one for one; the last piece closes the VALUES
                                       // parenthesis.
                                       string sSQL = "INSERT INTO Main.BOSACreditTypes(CreditName,RecoverSTO,CrSysCode,RetainedAmt,IsLinkedToStaffPayrollSystem,NoDoublePostingPerMonth,AllowUSSD)VALUES(";
					     // A null or whitespace value becomes the unquoted keyword NULL; any other
					     // value passes through Utils.ReplaceChars and is wrapped in single
					     // quotes.
					     sSQL += string.IsNullOrWhiteSpace(CreditName) ? "NULL," : "'" + Utils.ReplaceChars(CreditName) + "',";
					     sSQL += string.IsNullOrWhiteSpace(RecoverSTO) ? "NULL," : "'" + Utils.ReplaceChars(RecoverSTO) + "',";
					     sSQL += string.IsNullOrWhiteSpace(CrSysCode) ? "NULL," : "'" + Utils.ReplaceChars(CrSysCode) + "',";
					     // A decimal's ToString() is never empty, so this always writes a quoted
					     // number: 12.50 becomes '12.50' and an unset amount becomes '0'.
					     sSQL += string.IsNullOrWhiteSpace(RetainedAmt.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(RetainedAmt) + "',";
					     sSQL += string.IsNullOrWhiteSpace(IsLinkedToStaffPayrollSystem) ? "NULL," : "'" + Utils.ReplaceChars(IsLinkedToStaffPayrollSystem) + "',";
					     sSQL += string.IsNullOrWhiteSpace(NoDoublePostingPerMonth) ? "NULL," : "'" + Utils.ReplaceChars(NoDoublePostingPerMonth) + "',";
					     sSQL += string.IsNullOrWhiteSpace(AllowUSSD) ? "NULL)" : "'" + Utils.ReplaceChars(AllowUSSD) + "')";
                     
                                // Returns whatever int mDAL.ExecuteQuery gives back for the
                                // statement.
                                return mDAL.ExecuteQuery(sSQL, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\BOSACreditTypes.cs", 57);

                  }

                /// <summary>
                /// Every column is set from the current properties, so a blank property clears its
                /// column to NULL. The creditName argument picks the row, while the CreditName
                /// property supplies its new value. For example, key 'Loan A' with CreditName 'Loan
                /// B' renames the row.
                /// </summary>
                public int SaveAsEdit(DAL mDAL,String creditName)
                {
                                      string sSQL = " UPDATE Main.BOSACreditTypes SET ";
                                      sSQL = sSQL + "CreditName="+(string.IsNullOrWhiteSpace(CreditName) ? "NULL," : "'" + Utils.ReplaceChars(CreditName) + "',");
					     sSQL = sSQL + "RecoverSTO="+(string.IsNullOrWhiteSpace(RecoverSTO) ? "NULL," : "'" + Utils.ReplaceChars(RecoverSTO) + "',");
					     sSQL = sSQL + "CrSysCode="+(string.IsNullOrWhiteSpace(CrSysCode) ? "NULL," : "'" + Utils.ReplaceChars(CrSysCode) + "',");
					     sSQL = sSQL + "RetainedAmt="+(string.IsNullOrWhiteSpace(RetainedAmt.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(RetainedAmt) + "',");
					     sSQL = sSQL + "IsLinkedToStaffPayrollSystem="+(string.IsNullOrWhiteSpace(IsLinkedToStaffPayrollSystem) ? "NULL," : "'" + Utils.ReplaceChars(IsLinkedToStaffPayrollSystem) + "',");
					     sSQL = sSQL + "NoDoublePostingPerMonth="+(string.IsNullOrWhiteSpace(NoDoublePostingPerMonth) ? "NULL," : "'" + Utils.ReplaceChars(NoDoublePostingPerMonth) + "',");
					     // This last assignment has no trailing comma because the WHERE clause
					     // follows directly.
					     sSQL = sSQL + "AllowUSSD="+(string.IsNullOrWhiteSpace(AllowUSSD) ? "NULL" : "'" + Utils.ReplaceChars(AllowUSSD) + "'");
					     // Every row whose CreditName equals the creditName argument is updated.
					     sSQL = sSQL + " WHERE CreditName ='" + Utils.ReplaceChars(creditName) +"'";

                                 return mDAL.ExecuteQuery(sSQL, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\BOSACreditTypes.cs", 72);

                                 
                  
                }
        }
}
