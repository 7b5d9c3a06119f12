/*
 * Reads and writes rows of Main.BOSACreditTypesLinkAdvances, each pairing a CreditName with a
 * LoanTypeCode and a ClassCode. GetRecords turns the selected rows into new instances. SaveAsNew
 * inserts the current instance, and SaveAsEdit overwrites the row picked by a credit name and loan
 * type code pair. The SQL is assembled as text and run through the DAL the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
     public class BOSACreditTypesLinkAdvances
    {
           public String CreditName { get; set; }
           public String LoanTypeCode { get; set; }
           public String ClassCode { get; set; }

        public BOSACreditTypesLinkAdvances()
         {


             }

          /// <summary>
          /// creditName defaults to null, so calling with only the DAL returns every link with a
          /// non-null CreditName. An empty list comes back when nothing matches.
          /// </summary>
          public List< BOSACreditTypesLinkAdvances> GetRecords(DAL mDAL, String creditName = null)
          {
                    string sSQL = "SELECT CreditName,LoanTypeCode,ClassCode FROM Main.BOSACreditTypesLinkAdvances WHERE CreditName IS NOT NULL ";
                    if (!Utils.StringIsNullOrWhiteSpace(creditName))
                    {
                              sSQL = sSQL + " AND CreditName='" + Utils.ReplaceChars(creditName) + "'"; 
                    }
                
                    // The table is disposed when the block ends; the list holds only copied
                    // strings.
                    using (DataTable ssTable = mDAL.GetRecordsAsDataTable(sSQL, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\BOSACreditTypesLinkAdvances.cs", 21))
                      { 
                                 List<BOSACreditTypesLinkAdvances> ssList = new List<BOSACreditTypesLinkAdvances>();
                   
                                  foreach (DataRow row in ssTable.Rows)
                                  {
                                            BOSACreditTypesLinkAdvances ss = new BOSACreditTypesLinkAdvances();
                                            // DBNull becomes an empty string for each of the three
                                            // columns, so returned properties are never null.
                                            ss.CreditName =Convert.ToString((row["CreditName"] == DBNull.Value) ? "" : row["CreditName"]);
                                            ss.LoanTypeCode =Convert.ToString((row["LoanTypeCode"] == DBNull.Value) ? "" : row["LoanTypeCode"]);
                                            ss.ClassCode =Convert.ToString((row["ClassCode"] == DBNull.Value) ? "" : row["ClassCode"]);
                
                                            ssList.Add(ss);
                                      }
                            
                            return ssList;
                       }
      
                  }
       

                 public int SaveAsNew(DAL mDAL)
                 {
                                       // Values follow the listed column order. Blank properties
                                       // are written as NULL, others are quoted after
                                       // Utils.ReplaceChars.
                                       string sSQL = "INSERT INTO Main.BOSACreditTypesLinkAdvances(CreditName,LoanTypeCode,ClassCode)VALUES(";
					     sSQL += string.IsNullOrWhiteSpace(CreditName) ? "NULL," : "'" + Utils.ReplaceChars(CreditName) + "',";
					     sSQL += string.IsNullOrWhiteSpace(LoanTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(LoanTypeCode) + "',";
					     // ClassCode's piece closes the VALUES parenthesis, whether it is NULL or
					     // a quoted value.
					     sSQL += string.IsNullOrWhiteSpace(ClassCode) ? "NULL)" : "'" + Utils.ReplaceChars(ClassCode) + "')";
                     
                                // Returns the int that mDAL.ExecuteQuery gives for the insert.
                                return mDAL.ExecuteQuery(sSQL, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\BOSACreditTypesLinkAdvances.cs", 42);

                  }

                /// <summary>
                /// The row is located by creditName and loanTypeCode together, while all three
                /// columns, including both key columns, are overwritten from the properties. A
                /// blank property sets its column to NULL, and differing key properties move the
                /// link to new keys.
                /// </summary>
                public int SaveAsEdit(DAL mDAL,String creditName,String loanTypeCode)
                {
                                      string sSQL = " UPDATE Main.BOSACreditTypesLinkAdvances SET ";
                                      sSQL = sSQL + "CreditName="+(string.IsNullOrWhiteSpace(CreditName) ? "NULL," : "'" + Utils.ReplaceChars(CreditName) + "',");
					     sSQL = sSQL + "LoanTypeCode="+(string.IsNullOrWhiteSpace(LoanTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(LoanTypeCode) + "',");
					     sSQL = sSQL + "ClassCode="+(string.IsNullOrWhiteSpace(ClassCode) ? "NULL" : "'" + Utils.ReplaceChars(ClassCode) + "'");
					     // A row must match on both key arguments to be updated.
					     sSQL = sSQL + " WHERE CreditName='" + Utils.ReplaceChars(creditName) + "' AND LoanTypeCode ='" + Utils.ReplaceChars(loanTypeCode) +"'";

                                 return mDAL.ExecuteQuery(sSQL, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\BOSACreditTypesLinkAdvances.cs", 53);

                                 
                  
                }
        }
}
