/*
 * Loads and stores beneficiary records in Main.Beneficiaries, together with the claimant details
 * kept on the same row. GetRecords joins Main.Relation twice, once for the beneficiary's relation
 * code and once for the claimant's, so each returned object also carries two readable relation
 * names. It also returns both dates as day/month/year text. SaveAsNew and SaveAsEdit write the
 * fourteen stored columns back as SQL text, first sending both date properties through
 * Utils.ConvertUserDateToMySQLIfUserDate. The two relation names can only be set inside the class
 * and are never written back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
        public class Beneficiaries
        {
                  /// <summary>
                  /// Identifies the row. GetRecords returns only rows where it is not null, and
                  /// SaveAsEdit finds its target by a separately passed trxID value rather than by
                  /// this property.
                  /// </summary>
                  public String trxID { get; set; }
                  public String MemberNo { get; set; }
                  public String theNames { get; set; }
                  public String IDNumber { get; set; }
                  public String RelationCode { get; set; }
                 /// <summary>
                 /// Held as text rather than a date: GetRecords fills it as
                 /// day/month/four-digit-year, and both save methods convert it before writing.
                 /// </summary>
                 public string DOB { get; set; }
                 public String Sex { get; set; }
                /// <summary>
                /// Same text form and conversion as DOB.
                /// </summary>
                public string DateRegistered { get; set; }
                  public String Email { get; set; }
                  public String PhoneNo { get; set; }
                  public String ClaimantName { get; set; }
                  public String ClaimantID { get; set; }
                  public String ClaimantPhone { get; set; }
                  public String ClaimantRelationCode { get; set; }

                  /// <summary>
                  /// Set only by GetRecords, from the claimant's LEFT JOIN to Main.Relation. It is
                  /// an empty string when ClaimantRelationCode matches no relation row.
                  /// </summary>
                  public string ClaimantRelationName { get; private set; }

                 /// <summary>
                 /// Set only by GetRecords, from the beneficiary's own LEFT JOIN to Main.Relation.
                 /// It is empty when RelationCode matches nothing.
                 /// </summary>
                 public string RelationName { get; private set; }

                public Beneficiaries()
                {


                }

                 /// <summary>
                 /// With a blank memberNo this returns every beneficiary with a non-null trxID;
                 /// otherwise it returns only that member's beneficiaries. The list is empty when
                 /// none match.
                 /// </summary>
                 public List<Beneficiaries> GetRecords(DAL mDAL, String memberNo)
                 {
                           // The LEFT JOINs keep beneficiaries whose codes match no Main.Relation
                           // row, giving them NULL names that the loop turns into empty strings.
                           // Aliasing the same table as B and C lets one query resolve both codes.
                           // DATE_FORMAT with '%d/%m/%Y' renders each stored date as two-digit
                           // day, two-digit month and four-digit year separated by slashes, and
                           // the CAST to CHAR keeps the column a string.
                           string sSQL = "SELECT B.RelationName,C.RelationName AS ClaimantRelationName,A.trxID,A.MemberNo,A.theNames,A.IDNumber,A.RelationCode,CAST(DATE_FORMAT(A.DOB,'%d/%m/%Y') AS CHAR) AS DOB,A.Sex,CAST(DATE_FORMAT(A.DateRegistered,'%d/%m/%Y') AS CHAR) AS DateRegistered,A.Email,A.PhoneNo,A.ClaimantName,A.ClaimantID,A.ClaimantPhone,A.ClaimantRelationCode FROM Main.Beneficiaries A LEFT JOIN Main.Relation B ON A.RelationCode=B.RelationCode LEFT JOIN Main.Relation C ON A.ClaimantRelationCode=C.RelationCode WHERE trxID IS NOT NULL ";
                           if (!Utils.StringIsNullOrWhiteSpace(memberNo))
                           {
                                     sSQL = sSQL + " AND MemberNo='" + Utils.ReplaceChars(memberNo) + "'"; 
                           }
                
                           // The table is disposed after the loop; the returned objects hold only
                           // copied strings.
                           using (DataTable ssTable = mDAL.GetRecordsAsDataTable(sSQL, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\Beneficiaries.cs", 35))
                              { 
                                 List<Beneficiaries> ssList = new List<Beneficiaries>();
                   
                                  foreach (DataRow row in ssTable.Rows)
                                  {
                                            Beneficiaries ss = new Beneficiaries();
                                            ss.trxID = Convert.ToString((row["trxID"] == DBNull.Value) ? "" : row["trxID"]);
				                    ss.MemberNo = Convert.ToString((row["MemberNo"] == DBNull.Value) ? "" : row["MemberNo"]);
				                    // Names pass through Utils.ToTitleCase on read only. The
				                    // returned spelling can therefore differ from the stored one,
				                    // and saving the object back writes that converted spelling.
				                    ss.theNames = Utils.ToTitleCase(Convert.ToString((row["theNames"] == DBNull.Value) ? "" : row["theNames"]));
				                    ss.IDNumber = Convert.ToString((row["IDNumber"] == DBNull.Value) ? "" : row["IDNumber"]);
				                    ss.RelationCode = Convert.ToString((row["RelationCode"] == DBNull.Value) ? "" : row["RelationCode"]);
				                    // DOB and DateRegistered arrive already formatted as text by
				                    // the query, so no date parsing happens here.
				                    ss.DOB = Convert.ToString((row["DOB"] == DBNull.Value) ? "" : row["DOB"]);
				                    ss.Sex = Convert.ToString((row["Sex"] == DBNull.Value) ? "" : row["Sex"]);
				                    ss.DateRegistered = Convert.ToString((row["DateRegistered"] == DBNull.Value) ? "" : row["DateRegistered"]);
				                    ss.Email = Convert.ToString((row["Email"] == DBNull.Value) ? "" : row["Email"]);
				                    ss.PhoneNo = Convert.ToString((row["PhoneNo"] == DBNull.Value) ? "" : row["PhoneNo"]);
				                    // ClaimantName gets the same title-case treatment as theNames.
				                    ss.ClaimantName = Utils.ToTitleCase(Convert.ToString((row["ClaimantName"] == DBNull.Value) ? "" : row["ClaimantName"]));
				                    ss.ClaimantID = Convert.ToString((row["ClaimantID"] == DBNull.Value) ? "" : row["ClaimantID"]);
				                    ss.ClaimantPhone = Convert.ToString((row["ClaimantPhone"] == DBNull.Value) ? "" : row["ClaimantPhone"]);
				                    ss.ClaimantRelationCode = Convert.ToString((row["ClaimantRelationCode"] == DBNull.Value) ? "" : row["ClaimantRelationCode"]);
                                            // These two values come from the joined relation rows,
                                            // not from Main.Beneficiaries itself.
                                            ss.RelationName = Convert.ToString((row["RelationName"] == DBNull.Value) ? "" : row["RelationName"]);
                                            ss.ClaimantRelationName = Convert.ToString((row["ClaimantRelationName"] == DBNull.Value) ? "" : row["ClaimantRelationName"]);

                                            ssList.Add(ss);
                                      }
                            
                                  return ssList;
                             }
      
                  }
                    

                  /// <summary>
                  /// Inserts the fourteen stored columns in the listed order; the relation names
                  /// are not part of the statement. Returns the int from mDAL.ExecuteQuery.
                  /// </summary>
                  public int SaveAsNew(DAL mDAL)
                  {
                                       string sSQL = "INSERT INTO Main.Beneficiaries(trxID,MemberNo,theNames,IDNumber,RelationCode,DOB,Sex,DateRegistered,Email,PhoneNo,ClaimantName,ClaimantID,ClaimantPhone,ClaimantRelationCode)VALUES(";
					                     // trxID is taken from the property as it stands. A blank
					                     // one is written as NULL, and GetRecords then skips that
					                     // row because it requires a non-null trxID.
					                     sSQL += string.IsNullOrWhiteSpace(trxID) ? "NULL," : "'" + Utils.ReplaceChars(trxID) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(theNames) ? "NULL," : "'" + Utils.ReplaceChars(theNames) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(RelationCode) ? "NULL," : "'" + Utils.ReplaceChars(RelationCode) + "',";
					                     // Dates go through Utils.ConvertUserDateToMySQLIfUserDate
					                     // before Utils.ReplaceChars and quoting. When an object
					                     // read by GetRecords is saved unchanged, the conversion
					                     // receives the day/month/year text that the query
					                     // produced.
					                     sSQL += string.IsNullOrWhiteSpace(DOB) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DOB)) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(Sex) ? "NULL," : "'" + Utils.ReplaceChars(Sex) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(DateRegistered) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DateRegistered)) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(Email) ? "NULL," : "'" + Utils.ReplaceChars(Email) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(ClaimantName) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantName) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(ClaimantID) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantID) + "',";
					                     sSQL += string.IsNullOrWhiteSpace(ClaimantPhone) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantPhone) + "',";
					                     // The last value closes the VALUES parenthesis.
					                     sSQL += string.IsNullOrWhiteSpace(ClaimantRelationCode) ? "NULL)" : "'" + Utils.ReplaceChars(ClaimantRelationCode) + "')";
                     
                                return mDAL.ExecuteQuery(sSQL, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\Beneficiaries.cs", 81);

                  }

                 /// <summary>
                 /// Overwrites all fourteen columns of each row whose trxID equals ReftrxID, and
                 /// blank properties clear their columns to NULL. If the trxID property differs
                 /// from ReftrxID, the row takes the new key in the same statement.
                 /// </summary>
                 public int SaveAsEdit(DAL mDAL, string ReftrxID)
                 {
                                      string sSQL = " UPDATE Main.Beneficiaries SET ";
                                      sSQL = sSQL + "trxID="+(string.IsNullOrWhiteSpace(trxID) ? "NULL," : "'" + Utils.ReplaceChars(trxID) + "',");
					                    sSQL = sSQL + "MemberNo="+(string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");
					                    sSQL = sSQL + "theNames="+(string.IsNullOrWhiteSpace(theNames) ? "NULL," : "'" + Utils.ReplaceChars(theNames) + "',");
					                    sSQL = sSQL + "IDNumber="+(string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',");
					                    sSQL = sSQL + "RelationCode="+(string.IsNullOrWhiteSpace(RelationCode) ? "NULL," : "'" + Utils.ReplaceChars(RelationCode) + "',");
					                    // Both dates are converted the same way as in SaveAsNew
					                    // before quoting.
					                    sSQL = sSQL + "DOB="+(string.IsNullOrWhiteSpace(DOB) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DOB)) + "',");
					                    sSQL = sSQL + "Sex="+(string.IsNullOrWhiteSpace(Sex) ? "NULL," : "'" + Utils.ReplaceChars(Sex) + "',");
					                    sSQL = sSQL + "DateRegistered="+(string.IsNullOrWhiteSpace(DateRegistered) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DateRegistered)) + "',");
					                    sSQL = sSQL + "Email="+(string.IsNullOrWhiteSpace(Email) ? "NULL," : "'" + Utils.ReplaceChars(Email) + "',");
					                    sSQL = sSQL + "PhoneNo="+(string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
					                    sSQL = sSQL + "ClaimantName="+(string.IsNullOrWhiteSpace(ClaimantName) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantName) + "',");
					                    sSQL = sSQL + "ClaimantID="+(string.IsNullOrWhiteSpace(ClaimantID) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantID) + "',");
					                    sSQL = sSQL + "ClaimantPhone="+(string.IsNullOrWhiteSpace(ClaimantPhone) ? "NULL," : "'" + Utils.ReplaceChars(ClaimantPhone) + "',");
					                    sSQL = sSQL + "ClaimantRelationCode="+(string.IsNullOrWhiteSpace(ClaimantRelationCode) ? "NULL" : "'" + Utils.ReplaceChars(ClaimantRelationCode) + "'");
					                    // ReftrxID, not the trxID property, selects the row.
					                    sSQL = sSQL + " WHERE trxID ='" + Utils.ReplaceChars(ReftrxID) +"'";

                                 // Returns the int that mDAL.ExecuteQuery gives for the update.
                                 return mDAL.ExecuteQuery(sSQL, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\Beneficiaries.cs", 103);

                                 
                  
                }
        }
}
