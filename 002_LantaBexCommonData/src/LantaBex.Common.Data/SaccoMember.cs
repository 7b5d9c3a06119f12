/*
 * Reads, searches, validates and writes member rows of Main.MembersMasterFile through a DAL, using
 * SaccoMember both as the row model and as a search template. Every lookup overload and
 * ValidateWebMember go through GetMemberRecords. It builds a SELECT whose column list depends on
 * GetterSettings.GetDetailedData, appends an AND filter for each non-blank argument, runs the
 * query with GetRecordsAsDataTable and maps each DataRow to a new SaccoMember. The read side turns
 * NULL into empty strings or zero and YES/Y text into booleans. SaveAsNew and SaveAsEdit turn
 * blanks back into NULL and booleans into the same YES/NO or Y/N text, so both sides must keep the
 * same encodings. Rows are addressed for update and delete by EmployerCode plus PayrollNo, or by
 * MemberNo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
	/// <summary>
	/// The query and delete methods ignore the receiving instance's own fields and build new
	/// SaccoMember objects for their results. SaveAsNew and SaveAsEdit write the receiving
	/// instance's own fields.
	/// </summary>
	public class SaccoMember
	{
		/// <summary>
		/// Text form of the row's MemId; it is read back but left out of both the INSERT and the
		/// UPDATE statements.
		/// </summary>
		public string MemId { get; set; }
		/// <summary>
		/// Stored as 'YES' or 'NO'. On read only a case-insensitive 'YES' gives true, so NULL or
		/// any other text reads as false.
		/// </summary>
		public bool Transacted { get; set; }
		public string MemberTypeCode { get; set; }
		public string TitleCode { get; set; }
		public string FirstName { get; set; }
		public string Surname { get; set; }
		public string OtherNames { get; set; }
		public string PayrollNo { get; set; }
		public string EmployerCode { get; set; }
		public string BranchCode { get; set; }
		public string CategoryCode { get; set; }
		public string MemberNo { get; set; }
		public string IDNumber { get; set; }
		public string MemberGender { get; set; }
		public string HomeAddress { get; set; }
		public string HomeAddress2 { get; set; }
		public string HomeTown { get; set; }
		public string HomePostCode { get; set; }
		public string HomeDistrictCode { get; set; }
		public string HomeProvinceCode { get; set; }
		public string PresentAddress { get; set; }
		public string PresentAddress2 { get; set; }
		public string PresentTown { get; set; }
		public string PresentPostCode { get; set; }
		public string PresentDistrictCode { get; set; }
		public string PresentProvinceCode { get; set; }
		public string PhoneNo { get; set; }
		public string CellPhone { get; set; }
		public string Fax { get; set; }
		public string EMailAddress { get; set; }
		/// <summary>
		/// DOB, JoinDate and the other date strings come back from GetMemberRecords formatted as
		/// dd/mm/yyyy, while DOBInMySQL and JoinDateInMySQL keep the database's own text form.
		/// </summary>
		public string DOB { get; set; }
		public string JoinDate { get; set; }
		public string EmployDate { get; set; }
		/// <summary>
		/// RetirementAge is an int, so its ToString() is never blank and both save methods always
		/// write it as a quoted number, 0 included, never NULL.
		/// </summary>
		public int RetirementAge { get; set; }
		public string WorkStationCode { get; set; }
		public string BOSAStatusCode { get; set; }
		public string BOSAStatusDate { get; set; }
		public string BOSAStatusLogUser { get; set; }
		public string BOSAStatusComment { get; set; }
		public string FOSAStatusCode { get; set; }
		public string FOSAStatusDate { get; set; }
		public string FOSAStatusLogUser { get; set; }
		public string FOSAStatusComment { get; set; }
		public string DesignationCode { get; set; }
		public string TermsOfServCode { get; set; }
		/// <summary>
		/// AccountNo is read and saved, but no search in this class filters on it; the accountno
		/// search keyword goes to SalaryAccount instead.
		/// </summary>
		public string AccountNo { get; set; }
		public string SalaryAccount { get; set; }
		public string MainBankCode { get; set; }
		public string BankBranchCode { get; set; }
		/// <summary>
		/// The three Member_Of_ flags use 'YES'/'NO' text, while PaidEntrance and TaxExempt use
		/// 'Y'/'N'. The read mapping and both save methods must keep these spellings paired.
		/// </summary>
		public bool Member_Of_Back_Office { get; set; }
		public bool Member_Of_Front_Office { get; set; }
		public bool Member_Of_Equity { get; set; }
		public bool PaidEntrance { get; set; }
		public string GroupNo { get; set; }
		public string SMSPinNo { get; set; }
		public string AgeStatusCode { get; set; }
		public string PaidAffidavit { get; set; }
		/// <summary>
		/// Written by both save methods as a quoted number. The reduced select returns a literal 0
		/// for it, so saving an object loaded without detailed data writes 0.
		/// </summary>
		public int StatementPrintCount { get; set; }
		/// <summary>
		/// RecruitedBy and IntroducedBy start as empty strings, which the save methods turn into
		/// NULL.
		/// </summary>
		public string RecruitedBy { get; set; } = "";
		public string IntroducedBy { get; set; } = "";

		/// <summary>
		/// Age is computed by the SELECT from DOB, not stored; neither save method writes it, so
		/// assigning it has no effect on the database.
		/// </summary>
		public int Age { get; set; }
		/// <summary>
		/// Built on read from the name parts, in an order chosen by Utils flags, and never saved.
		/// As a search template, a non-blank value becomes a LIKE match on Surname and OtherNames
		/// in either order.
		/// </summary>
		public string FullNames { get; set; } = "";
		/// <summary>
		/// Defaults to INDIVIDUAL for new objects. The reduced select returns an empty string for
		/// this column, which replaces that default on read and is then saved as NULL.
		/// </summary>
		public string EntityType { get; set; } = "INDIVIDUAL";
		public string PinNo { get; set; } = "";
		public string RegNo { get; set; } = "";
		public string VatNo { get; set; } = "";
		public string CompanyRegDate { get; set; } = "";
		public string CompanyName { get; set; } = "";
		public string CompanyType { get; set; } = "";
		public string BusinessDescription { get; set; } = "";
		public bool TaxExempt { get; set; }
		public string TaxExemptStartDate { get; set; } = "";
		/// <summary>
		/// TaxExemptMonths has no NULL branch in either save method and is always written as a
		/// quoted number, 0 included.
		/// </summary>
		public int TaxExemptMonths { get; set; }
		public string TaxExemptEndDate { get; set; } = "";
		public string TaxExemptCertNo { get; set; } = "";
		public string TaxExemptReason { get; set; } = "";

		//WEB SERVICE FIELDS
		public string WebPasswordLastChange { get; private set; } = "";
		/// <summary>
		/// The web login fields have private setters, so only GetMemberRecords fills them, and
		/// neither save method writes them back.
		/// </summary>
		public bool WebPasswordChangeRequiered { get; private set; } = false;
		/// <summary>
		/// A SaccoMember built with the constructor starts with WebLoginDisabled true; only a row
		/// read back can make it false.
		/// </summary>
		public bool WebLoginDisabled { get; private set; } = true;
		public string WebLoginDisabledDate { get; private set; } = "";
		public string WebLoginDisabledReason { get; private set; } = "";
		public string WebLoginDisabledUser { get; private set; } = "";
		public int WebLoginCount { get; private set; } = 0;
		public string WebLastLoginDate { get; private set; } = "";

		/// <summary>
		/// Names looked up through the LEFT JOINs in GetMemberRecords; each is empty when its code
		/// has no matching lookup row.
		/// </summary>
		public string MainBankName { get; private set; } = "";
		public string BankBranchName { get; private set; } = "";
		/// <summary>
		/// LandLine, LandLine1, LandLine2 and Email2 have private setters, yet SaveAsNew writes
		/// them. They therefore carry values into an insert only when the object was itself loaded
		/// by GetMemberRecords with detailed data. SaveAsEdit does not update them.
		/// </summary>
		public string LandLine { get; private set; } = "";
		public string LandLine1 { get; private set; } = "";
		public string LandLine2 { get; private set; } = "";
		public string Email2 { get; private set; } = "";
		public string EmployerName { get; private set; } = "";
		public string CategoryName { get; private set; } = "";
		public string WorkStationName { get; private set; } = "";
		public string BOSAStatusName { get; private set; } = "";
		public string TermsOfServiceName { get; private set; } = "";
		/// <summary>
		/// Raw CAST of the DOB and JoinDate columns, kept beside the dd/mm/yyyy versions of the
		/// same dates.
		/// </summary>
		public string DOBInMySQL { get; private set; } = "";
		public string JoinDateInMySQL { get; private set; } = "";
		/// <summary>
		/// Whole months from JoinDate to the current date, computed by TIMESTAMPDIFF(MONTH, ...) in
		/// the select; 0 when JoinDate is NULL.
		/// </summary>
		public long MembershipDuration { get; private set; }


		/// <summary>
		/// Leaves every field at its initializer default; string properties without an initializer
		/// stay null until set.
		/// </summary>
		public SaccoMember()
		{

		}

		/// <summary>
		/// Exact lookup by MemberNo. A blank memberno adds no filter, so the call returns every
		/// member with a non-NULL payroll number.
		/// </summary>
		public List<SaccoMember> GetRecords(DAL mDAL, string memberno)
		{
			return GetMemberRecords(mDAL, memberno, null, null, null, null,null);
		}

		/// <summary>
		/// This method fetches records using employer code as well as payroll no since they make a unique entity
		/// </summary>
		/// <param name="employercode"></param>
		/// <param name="payrollno"></param>
		/// <returns></returns>
		public List<SaccoMember> GetRecords(DAL mDAL, string employercode, string payrollno)
		{
			// Both values must be non-blank for the combined filter. If only one is non-blank,
			// GetMemberRecords filters by that one alone; if both are blank, it returns every row.
			return GetMemberRecords(mDAL, null, employercode, payrollno, null, null,null);
		}


		/// <summary>
		/// This method fetches records using memeber number, identity no and salary account no since they mostly make a unique entity
		/// </summary>
		/// <param name="memid"></param>
		/// <param name="idnumber"></param>
		/// <param name="salaryaccount"></param>
		/// <returns></returns>
		public List<SaccoMember> GetRecords(DAL mDAL, int memid, string idnumber, string salaryaccount)
		{
			// memid is passed as text and filtered only when Utils.IsPositiveIntegerOrZero accepts
			// it, so a negative memid adds no MemId filter. The idnumber and salaryaccount filters
			// are ANDed with it when non-blank.
			return GetMemberRecords(mDAL, null, null, null, idnumber, salaryaccount,null, memid.ToString());
		}

		/// <summary>
		/// Single-record lookup chosen by a case-insensitive searchBy keyword. Returns null when
		/// searchBy or searchvalue is blank or nothing matches. Throws LantaBexException for an
		/// unknown keyword and, in the account, payroll and phone branches, for more than one
		/// match.
		/// </summary>
		public SaccoMember GetRecords( DAL mDAL, string searchBy, string employerCode, string searchvalue)
		{
			SaccoMember saccomember = null;

			// Both strings must contain more than whitespace. Otherwise no query runs and the
			// method returns its initial null.
			if ((!string.IsNullOrWhiteSpace(searchBy)) && (!string.IsNullOrWhiteSpace(searchvalue)))
			{
				// The memberno and idnumber branches rely on SingleOrDefault, which throws
				// InvalidOperationException rather than LantaBexException when two rows match.
				if (Utils.EqualsIgnoreCase(searchBy, "memberno"))
				{
					saccomember = GetMemberRecords(mDAL, searchvalue, null, null, null, null,null).SingleOrDefault();
				}
				else if (Utils.EqualsIgnoreCase(searchBy, "idnumber"))
				{
					saccomember = GetMemberRecords(mDAL, null, null, null, searchvalue, null,null).SingleOrDefault();
				}
				else if (Utils.EqualsIgnoreCase(searchBy, "fosaaccountno") || Utils.EqualsIgnoreCase(searchBy, "accountno"))
				{
					// Both fosaaccountno and accountno search the SalaryAccount column through
					// _SalaryAccount, matching the stored value either as written or with its
					// hyphens removed.
					List<SaccoMember> temp_sc = GetMemberRecords( mDAL, null, null, null, null, searchvalue,null);

					if (temp_sc == null || temp_sc.Count == 0)
					{
						return null;
					}

					// More than one row throws instead of returning the first, so the caller never
					// gets one member picked from several.
					if (temp_sc.Count > 1)
					{
						throw new LantaBexException("Multiple records found. Check search criteria");
					}


					saccomember = temp_sc[0];
				}
				else if (Utils.EqualsIgnoreCase(searchBy, "payrollno"))
				{
					// employerCode narrows the payroll search only when non-blank. With a blank
					// employerCode, the same payroll number under two employers gives two rows and
					// the multiple-records exception.
					List<SaccoMember> temp_sc = GetMemberRecords(mDAL, null, employerCode, searchvalue, null, null,null);

					if (temp_sc == null || temp_sc.Count == 0)
					{
						return null;
					}

					if (temp_sc.Count > 1)
					{
						throw new LantaBexException("Multiple records found. Check search criteria");
					}


					saccomember = temp_sc[0];
				}
				else if (Utils.EqualsIgnoreCase(searchBy, "phoneno"))
				{
					// searchvalue lands in the _PhoneNo parameter after seven nulls, giving an
					// exact match on PhoneNo; CellPhone is not searched.
					List<SaccoMember> temp_sc = GetMemberRecords(mDAL, null, null, null, null, null, null,null,null, searchvalue);

					if (temp_sc == null || temp_sc.Count == 0)
					{
						return null;
					}

					if (temp_sc.Count > 1)
					{
						throw new LantaBexException("Multiple records found. Check search criteria");
					}

					saccomember = temp_sc[0];
				}
				else
				{
					// Reached only for a non-blank searchBy that matches none of the keywords. A
					// blank searchBy skips the whole block and returns null.
					throw new LantaBexException("Invalid Search Creteria/identifier type");
				}
			}

			// Still null when the chosen query found no row.
			return saccomember;
		}


		/// <summary>
		/// This method search based the number of many columns inside a member object
		/// </summary>
		/// <param name="mDAL"></param>
		/// <param name="saccomember"></param>
		/// <returns></returns>
		public List<SaccoMember> GetRecords( DAL mDAL, SaccoMember saccomember)
		{
			// Every non-blank field of the template becomes an extra AND condition. The template
			// block in GetMemberRecords shows which fields match exactly and which by substring.
			return GetMemberRecords( mDAL, null, null, null, null, null, null, null, saccomember);
		}

		/// <summary>
		/// This method fetches everything from member from master file with no search criteria
		/// </summary>
		/// <param name="mDAL"></param>
		public List<SaccoMember> GetRecords( DAL mDAL)
		{
			// No filters: returns every row whose PayrollNo is not NULL, each joined with its
			// lookup names.
			return GetMemberRecords( mDAL, null, null, null, null, null,null);
		}

		/// <summary>
		/// Looks up one member by the LoginUsing keyword, then checks that PasswordWithSalt equals
		/// the hash Utils.GetMd5Hash produces from the stored WebPassword followed by Salt. Returns
		/// true with saccomember set on a match. Returns false when no member, or a member with a
		/// blank payroll number, is found. Throws LantaBexException for blank arguments, an unknown
		/// keyword, a mismatch or an empty stored WebPassword.
		/// </summary>
		public bool ValidateWebMember(DAL mDAL, string LoginUsing, string mEmployerCode, string SearchValue, string PasswordWithSalt, string Salt, out SaccoMember saccomember, out string FailReason)
		{
			SaccoMember mMember = null;

			// The out parameter starts null and is assigned only on a password match, so every
			// false or exception path leaves it null.
			saccomember = null;

			// FailReason is set once here and never changed, so callers get the same text for
			// every false result; the exceptions carry their own messages.
			FailReason = "Invalid " + LoginUsing + " or password ";

			if (Utils.StringIsNullOrWhiteSpace(LoginUsing))
			{
				throw new LantaBexException("Null Validation Search Criteria!");
			}

			if (Utils.StringIsNullOrWhiteSpace(PasswordWithSalt))
			{
				throw new LantaBexException("Null Validation Search Criteria!");
			}

			if (Utils.StringIsNullOrWhiteSpace(Salt))
			{
				throw new LantaBexException("Null Validation Search Criteria!");
			}

			// These keywords differ from the GetRecords search: this method accepts fosaaccount,
			// not fosaaccountno or accountno. SearchValue is not checked for blanks here; a blank
			// value adds no filter in GetMemberRecords.
			if (Utils.EqualsIgnoreCase(LoginUsing.ToLower(), "memberno"))
			{
				mMember = GetMemberRecords(mDAL, SearchValue, null, null, null, null,null).SingleOrDefault();
			}
			else if (Utils.EqualsIgnoreCase(LoginUsing.ToLower(), "payrollno"))
			{
				// mEmployerCode narrows the payroll lookup only when non-blank; otherwise the
				// payroll number alone is matched.
				mMember = GetMemberRecords(mDAL, null, mEmployerCode, SearchValue, null, null,null).SingleOrDefault();
			}
			else if (Utils.EqualsIgnoreCase(LoginUsing.ToLower(), "idnumber"))
			{
				mMember = GetMemberRecords(mDAL, null, null, null, SearchValue, null,null).SingleOrDefault();
			}
			else if (Utils.EqualsIgnoreCase(LoginUsing.ToLower(), "fosaaccount"))
			{
				// fosaaccount goes to the SalaryAccount filter, which matches the stored value
				// with or without its hyphens.
				mMember = GetMemberRecords(mDAL, null, null, null, null, SearchValue,null).SingleOrDefault();
			}
			else
			{
				throw new LantaBexException("Invalid Validation Search Criteria!");
			}

			if (mMember != null)
			{
				// A blank PayrollNo ends with false. The password query below keys the row by
				// EmployerCode and PayrollNo, so it needs a payroll number.
				if (!Utils.StringIsNullOrWhiteSpace(mMember.PayrollNo))
				{
					using (var md5Hash = System.Security.Cryptography.MD5.Create())
					{
						// WebPassword is read with a separate query because the mapping in
						// GetMemberRecords never copies it into the object, and the reduced select
						// returns it only as an empty string.
						string mSQL = "SELECT WebPassword FROM Main.MembersMasterFile WHERE EmployerCode='" + Utils.ReplaceChars(mMember.EmployerCode) + "' AND PayrollNo='" + Utils.ReplaceChars(mMember.PayrollNo) + "'";
						using (DataTable dt = mDAL.GetRecordsAsDataTable(mSQL))
						{
							// Rows[0] assumes the member just found still has a row under the same
							// EmployerCode and PayrollNo. A NULL WebPassword is treated as an
							// empty stored value.
							string hash = Convert.ToString(dt.Rows[0]["WebPassword"] == DBNull.Value ? "" : dt.Rows[0]["WebPassword"]);

							if (!Utils.StringIsNullOrWhiteSpace(hash))
							{
								// The stored value is joined with Salt before hashing, so the
								// caller must hash the same two strings in the same order. For a
								// stored value H and salt S, the expected input is
								// Utils.GetMd5Hash(md5Hash, H + S), compared with ordinary
								// case-sensitive string equality.
								if (PasswordWithSalt == Utils.GetMd5Hash(md5Hash, hash + Salt))
								{
									saccomember = mMember;
									return true;
								}
								else
								{
									throw new LantaBexException("Invalid Password!");
								}
							}
							else
							{
								// An empty or NULL stored WebPassword throws instead of returning
								// false, so a member with no password yet gets a different message
								// from a wrong password.
								throw new LantaBexException("Please request for password!");
							}
						}
					}
				}
				else
				{
					// Reached when the found member has a blank PayrollNo; FailReason keeps its
					// preset text.
					return false;
				}
			}
			else
			{
				// No matching member. A second match would already have made SingleOrDefault throw
				// before this point.
				return false;
			}
		}

		/// <summary>
		/// Builds one SELECT from a fixed column list, joins and the base condition PayrollNo IS
		/// NOT NULL, then appends an AND clause for each non-blank argument, so all given criteria
		/// must hold together. Each value passes through Utils.ReplaceChars before being placed
		/// inside quotes. Results are mapped to new SaccoMember objects in the order the database
		/// returns them; an empty result gives an empty list, never null.
		/// </summary>
		public List<SaccoMember> GetMemberRecords(DAL mDAL, string _MemberNo, string _EmployerCode, string _PayrollNo, string _IDNumber = null, string _SalaryAccount = null, string _WebPassword = null, string _MemId = "", SaccoMember _SaccoMember = null, string _PhoneNo = null, string _CellPhone = null,string JoinDateStartInMySQLAfter="",string JoinDateEndInMySQLAfter="",string _CategoryCode="")
		{
			StringBuilder sbSQL = new StringBuilder("");
			
			StringBuilder sbwhere = new StringBuilder("");

			// GetterSettings.GetDetailedData picks between two selects with the same column
			// aliases, so the mapping loop below works on either result. The detailed one reads
			// every column. The reduced one returns fixed blanks or zeros for the landline,
			// Email2, password, entity, tax and web login columns.
			if (GetterSettings.GetDetailedData)
			{
				// Age subtracts the birth year from the current year, then subtracts one more when
				// today's MM-DD (taken by RIGHT(...,5)) sorts before the birthday's MM-DD. With a
				// year difference of 34, today at '03-01' and a birthday at '08-15', the
				// comparison yields 1 and Age is 33.
				sbSQL.Append("SELECT tos.TermsName AS TermsOfServiceName,Wrk.WorkStationName,Sta.StatusName AS BOSAStatusName,Cat.CategoryName,Emp.EmployerName,A.LandLine,A.LandLine1,A.LandLine2,A.Email2,A.MemId,A.Transacted,A.MemberTypeCode,A.TitleCode,A.FirstName,A.Surname,A.OtherNames,A.PayrollNo,A.EmployerCode,A.BranchCode,A.CategoryCode,A.MemberNo,A.IDNumber,A.MemberGender,A.HomeAddress,A.HomeAddress2,A.HomeTown,A.HomePostCode,A.HomeDistrictCode,A.HomeProvinceCode,A.PresentAddress,A.PresentAddress2,A.PresentTown,A.PresentPostCode,A.PresentDistrictCode,A.PresentProvinceCode,A.PhoneNo,A.CellPhone,A.Fax,A.EMailAddress,CAST(A.DOB AS CHAR) AS DOBInMySQL,CAST(DATE_FORMAT(A.DOB,'%d/%m/%Y') AS CHAR) AS DOB,CAST(A.JoinDate AS CHAR) AS JoinDateInMySQL,CAST(DATE_FORMAT(A.JoinDate,'%d/%m/%Y') AS CHAR) AS JoinDate,CAST(DATE_FORMAT(EmployDate,'%d/%m/%Y') AS CHAR) AS EmployDate,A.RetirementAge,A.WorkStationCode,A.BOSAStatusCode,CAST(DATE_FORMAT(A.BOSAStatusDate,'%d/%m/%Y') AS CHAR) AS BOSAStatusDate,A.BOSAStatusLogUser,A.BOSAStatusComment,FOSAStatusCode,CAST(DATE_FORMAT(FOSAStatusDate,'%d/%m/%Y') AS CHAR) AS FOSAStatusDate,FOSAStatusLogUser,FOSAStatusComment,DesignationCode,TermsOfServCode,A.AccountNo,A.SalaryAccount,A.MainBankCode,A.BankBranchCode,Member_Of_Back_Office,Member_Of_Front_Office,Member_Of_Equity,PaidEntrance,A.GroupNo,A.SMSPinNo,AgeStatusCode,PaidAffidavit,StatementPrintCount,RecruitedBy,IntroducedBy,WebPassword,AndroPass,((YEAR(CURRENT_DATE)-YEAR(DOB))-(RIGHT(CURRENT_DATE,5)<RIGHT(DOB,5))) AS Age,TIMESTAMPDIFF(MONTH,JoinDate, CURRENT_DATE()) AS MembershipDuration,EntityType,PinNo,RegNo,VatNo,CAST(DATE_FORMAT(CompanyRegDate,'%d/%m/%Y') AS CHAR) AS CompanyRegDate,CompanyName,CompanyType,BusinessDescription,TaxExempt,CAST(DATE_FORMAT(TaxExemptStartDate,'%d/%m/%Y') AS CHAR) AS TaxExemptStartDate,TaxExemptMonths,CAST(DATE_FORMAT(TaxExemptEndDate,'%d/%m/%Y') AS CHAR) AS TaxExemptEndDate,TaxExemptCertNo,TaxExemptReason,WebPasswordLastChange,WebPasswordChangeRequiered,WebLoginDisabled,WebLoginDisabledDate,WebLoginDisabledReason,WebLoginDisabledUser,WebLoginCount,WebLastLoginDate,B.MainBankName,C.BranchName AS BankBranchName "
					+ " FROM Main.MembersMasterFile A  "
					+ " LEFT JOIN Main.Employer Emp ON A.EmployerCode=Emp.EmployerCode "
					+ " LEFT JOIN Main.MainBanks B ON A.MainBankCode=B.MainBankCode  "
					+ " LEFT JOIN Main.BankBranch C ON A.MainBankCode=C.MainBankCode AND A.BankBranchCode=C.BranchCode "
					+ " LEFT JOIN Main.MemberCategory Cat ON A.EmployerCode=Cat.EmployerCode AND A.CategoryCode=Cat.CategoryCode "
					+ " LEFT JOIN Main.WorkStations Wrk ON A.WorkStationCode=Wrk.WorkStationCode "
					+ " LEFT JOIN Main.Status Sta ON A.BOSAStatusCode=Sta.StatusCode "
					+ " LEFT JOIN Main.TermsOfServ tos ON A.TermsOfServCode=tos.TermsCode "
					+ " WHERE PayrollNo IS NOT NULL ");
			}
			else
			{
				// Uses the same joins as the detailed select. The bank-branch join uses both bank
				// and branch code, and the category join uses both employer and category code, so
				// a branch or category code is looked up only within its own bank or employer.
				sbSQL.Append("SELECT tos.TermsName AS TermsOfServiceName,Wrk.WorkStationName,Sta.StatusName AS BOSAStatusName,Cat.CategoryName,Emp.EmployerName,'' AS LandLine,'' AS LandLine1,'' AS LandLine2,'' AS Email2,A.MemId,A.Transacted,A.MemberTypeCode,A.TitleCode,A.FirstName,A.Surname,A.OtherNames,A.PayrollNo,A.EmployerCode,A.BranchCode,A.CategoryCode,A.MemberNo,A.IDNumber,A.MemberGender,A.HomeAddress,A.HomeAddress2,A.HomeTown,A.HomePostCode,A.HomeDistrictCode,A.HomeProvinceCode,A.PresentAddress,A.PresentAddress2,A.PresentTown,A.PresentPostCode,A.PresentDistrictCode,A.PresentProvinceCode,A.PhoneNo,A.CellPhone,A.Fax,A.EMailAddress,CAST(A.DOB AS CHAR) AS DOBInMySQL,CAST(DATE_FORMAT(A.DOB,'%d/%m/%Y') AS CHAR) AS DOB,CAST(A.JoinDate AS CHAR) AS JoinDateInMySQL,CAST(DATE_FORMAT(A.JoinDate,'%d/%m/%Y') AS CHAR) AS JoinDate,CAST(DATE_FORMAT(EmployDate,'%d/%m/%Y') AS CHAR) AS EmployDate,A.RetirementAge,A.WorkStationCode,A.BOSAStatusCode,CAST(DATE_FORMAT(A.BOSAStatusDate,'%d/%m/%Y') AS CHAR) AS BOSAStatusDate,A.BOSAStatusLogUser,A.BOSAStatusComment,FOSAStatusCode,CAST(DATE_FORMAT(FOSAStatusDate,'%d/%m/%Y') AS CHAR) AS FOSAStatusDate,FOSAStatusLogUser,FOSAStatusComment,DesignationCode,TermsOfServCode,A.AccountNo,A.SalaryAccount,A.MainBankCode,A.BankBranchCode,Member_Of_Back_Office,Member_Of_Front_Office,Member_Of_Equity,PaidEntrance,A.GroupNo,A.SMSPinNo,AgeStatusCode,PaidAffidavit,0 AS StatementPrintCount,RecruitedBy,IntroducedBy,'' AS WebPassword,'' AS AndroPass,((YEAR(CURRENT_DATE)-YEAR(DOB))-(RIGHT(CURRENT_DATE,5)<RIGHT(DOB,5))) AS Age,TIMESTAMPDIFF(MONTH,JoinDate, CURRENT_DATE()) AS MembershipDuration,'' AS EntityType,'' AS PinNo,'' AS RegNo,'' AS VatNo,'' AS CompanyRegDate,'' AS CompanyName,'' AS CompanyType,'' AS BusinessDescription,'' AS TaxExempt,'' AS TaxExemptStartDate,0 AS TaxExemptMonths,'' AS  TaxExemptEndDate,'' AS TaxExemptCertNo,'' AS TaxExemptReason,'' AS WebPasswordLastChange,'' AS WebPasswordChangeRequiered,'' AS WebLoginDisabled,'' AS WebLoginDisabledDate,'' AS WebLoginDisabledReason,'' AS WebLoginDisabledUser,0 AS WebLoginCount,'' AS WebLastLoginDate,B.MainBankName,C.BranchName AS BankBranchName "
					+ " FROM Main.MembersMasterFile A  "
					+ " LEFT JOIN Main.Employer Emp ON A.EmployerCode=Emp.EmployerCode "
					+ " LEFT JOIN Main.MainBanks B ON A.MainBankCode=B.MainBankCode "
					+ " LEFT JOIN Main.BankBranch C ON A.MainBankCode=C.MainBankCode AND A.BankBranchCode=C.BranchCode "
					+ " LEFT JOIN Main.MemberCategory Cat ON A.EmployerCode=Cat.EmployerCode AND A.CategoryCode=Cat.CategoryCode "
					+ " LEFT JOIN Main.WorkStations Wrk ON A.WorkStationCode=Wrk.WorkStationCode "
					+ " LEFT JOIN Main.Status Sta ON A.BOSAStatusCode=Sta.StatusCode "
					+ " LEFT JOIN Main.TermsOfServ tos ON A.TermsOfServCode=tos.TermsCode "
					+ " WHERE PayrollNo IS NOT NULL ");
			}


			// _WebPassword is compared with the stored column directly; none of the overloads in
			// this class pass a value for it.
			if (!string.IsNullOrWhiteSpace(_WebPassword))
			{
				sbwhere.Append(" AND A.WebPassword='" + Utils.ReplaceChars(_WebPassword) + "'");
			}

			// MemId defaults to an empty string, not null, and is filtered only when
			// Utils.IsPositiveIntegerOrZero accepts it. Text that fails that check is dropped, so
			// the query runs without a MemId condition rather than matching nothing.
			if ((!string.IsNullOrWhiteSpace(_MemId)) && Utils.IsPositiveIntegerOrZero(_MemId))
			{
				sbwhere.Append(" AND MemId='" + Utils.ReplaceChars(_MemId) + "'");
			}

			if (!string.IsNullOrWhiteSpace(_MemberNo))
			{
				sbwhere.Append(" AND MemberNo='" + Utils.ReplaceChars(_MemberNo) + "'");
			}

			if (!string.IsNullOrWhiteSpace(_SalaryAccount))
			{
				// Matches the stored SalaryAccount as written or with hyphens removed, so stored
				// '12-345' matches input '12345'. Hyphens in the input are not removed, so input
				// '12-345' does not match stored '12345'.
				sbwhere.Append(" AND (SalaryAccount='" + Utils.ReplaceChars(_SalaryAccount) + "' OR REPLACE(SalaryAccount,'-','')='" + Utils.ReplaceChars(_SalaryAccount) + "')");
			}

			if (!string.IsNullOrWhiteSpace(_IDNumber))
			{
				sbwhere.Append(" AND IDNumber='" + Utils.ReplaceChars(_IDNumber) + "'");
			}

			if (!string.IsNullOrWhiteSpace(_CategoryCode))
			{
				sbwhere.Append(" AND A.CategoryCode='" + Utils.ReplaceChars(_CategoryCode) + "'");
			}

			// Employer and payroll together narrow the search to one pair; either one alone
			// becomes a single filter.
			if ((!string.IsNullOrWhiteSpace(_EmployerCode)) && (!string.IsNullOrWhiteSpace(_PayrollNo)))
			{
				sbwhere.Append(" AND A.EmployerCode='" + Utils.ReplaceChars(_EmployerCode) + "' AND A.PayrollNo='" + Utils.ReplaceChars(_PayrollNo) + "'");
			}
			else if (!string.IsNullOrWhiteSpace(_PayrollNo))
			{
				sbwhere.Append(" AND A.PayrollNo='" + Utils.ReplaceChars(_PayrollNo) + "'");
			}
			else if (!string.IsNullOrWhiteSpace(_EmployerCode))
			{
				sbwhere.Append(" AND A.EmployerCode='" + Utils.ReplaceChars(_EmployerCode) + "'");
			}

			if (!Utils.StringIsNullOrWhiteSpace(_PhoneNo))
			{
				sbwhere.Append(" AND A.PhoneNo='" + Utils.ReplaceChars(_PhoneNo) + "'");
				// Clearing the template's PhoneNo keeps the template block below from adding a
				// second, substring condition on the same column. This changes the caller's
				// object, and it must happen before the template block is appended.
				if (_SaccoMember != null)
				{
					_SaccoMember.PhoneNo = string.Empty;
				}
			}

			if (!Utils.StringIsNullOrWhiteSpace(_CellPhone))
			{
				sbwhere.Append(" AND A.CellPhone='" + Utils.ReplaceChars(_CellPhone) + "'");
				// The template's CellPhone is cleared too, although the template block does not
				// filter on CellPhone.
				if (_SaccoMember != null)
				{
					_SaccoMember.CellPhone = string.Empty;
				}
			}

			if(!Utils.StringIsNullOrWhiteSpace(JoinDateStartInMySQLAfter))
			{
				// The join-date bounds are inclusive and compare the JoinDate column with the text
				// as given, without the date conversion that SaveAsEdit applies.
				sbwhere.Append(" AND A.JoinDate>='" + Utils.ReplaceChars(JoinDateStartInMySQLAfter) + "'");
			}

			if (!Utils.StringIsNullOrWhiteSpace(JoinDateEndInMySQLAfter))
			{
				sbwhere.Append(" AND A.JoinDate<='" + Utils.ReplaceChars(JoinDateEndInMySQLAfter) + "'");
			}

			// The argument filters go in before the template filters. Since all are joined with
			// AND, the order does not change the rows returned.
			sbSQL.Append(sbwhere);

			// Each non-blank template field adds a condition. Most match exactly; PhoneNo,
			// FullNames, Surname and OtherNames match any substring through LIKE '%value%'.
			// JoinDate and DOB are compared with the template text as given, without date
			// conversion.
			if (_SaccoMember!=null)
			{
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.TermsOfServCode) ? "" : " AND A.TermsOfServCode='" + Utils.ReplaceChars(_SaccoMember.TermsOfServCode) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.BOSAStatusCode) ? "" : " AND A.BOSAStatusCode='" + Utils.ReplaceChars(_SaccoMember.BOSAStatusCode) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.MemberTypeCode) ? "" : " AND A.MemberTypeCode='" + Utils.ReplaceChars(_SaccoMember.MemberTypeCode) + "' "));
				// A template PhoneNo of '123' matches any stored number containing those digits.
				// This condition is skipped when an exact _PhoneNo argument has cleared the
				// template value above.
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.PhoneNo) ? "" : " AND A.PhoneNo LIKE '%" + Utils.ReplaceChars(_SaccoMember.PhoneNo) + "%' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.JoinDate) ? "" : " AND A.JoinDate='" + Utils.ReplaceChars(_SaccoMember.JoinDate) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.DOB) ? "" : " AND A.DOB='" + Utils.ReplaceChars(_SaccoMember.DOB) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.PresentDistrictCode) ? "" : " AND A.PresentDistrictCode='" + Utils.ReplaceChars(_SaccoMember.PresentDistrictCode) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.HomeDistrictCode) ? "" : " AND A.HomeDistrictCode='" + Utils.ReplaceChars(_SaccoMember.HomeDistrictCode) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.WorkStationCode) ? "" : " AND A.WorkStationCode='" + Utils.ReplaceChars(_SaccoMember.WorkStationCode) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.TitleCode) ? "" : " AND A.TitleCode='" + Utils.ReplaceChars(_SaccoMember.TitleCode) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.MemberGender) ? "" : " AND A.MemberGender='" + Utils.ReplaceChars(_SaccoMember.MemberGender) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.BranchCode) ? "" : " AND A.BranchCode='" + Utils.ReplaceChars(_SaccoMember.BranchCode) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.CategoryCode) ? "" : " AND A.CategoryCode='" + Utils.ReplaceChars(_SaccoMember.CategoryCode) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.DesignationCode) ? "" : " AND A.DesignationCode='" + Utils.ReplaceChars(_SaccoMember.DesignationCode) + "' "));
				// Same hyphen-tolerant SalaryAccount match as the _SalaryAccount argument uses.
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.SalaryAccount) ? "" : " AND ((A.SalaryAccount='" + Utils.ReplaceChars(_SaccoMember.SalaryAccount) + "') OR (REPLACE(A.SalaryAccount,'-','')='" + Utils.ReplaceChars(_SaccoMember.SalaryAccount) + "'))"));
				// FullNames matches either 'Surname OtherNames' or 'OtherNames Surname', each
				// joined by a single space; FirstName is not part of either string.
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.FullNames) ? "" : " AND ((CONCAT(A.Surname,' ',A.OtherNames) LIKE '%" + Utils.ReplaceChars(_SaccoMember.FullNames) + "%') OR (CONCAT(A.OtherNames,' ',A.Surname) LIKE '%" + Utils.ReplaceChars(_SaccoMember.FullNames) + "%'))"));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.Surname) ? "" : " AND A.Surname LIKE '%" + Utils.ReplaceChars(_SaccoMember.Surname) + "%' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.OtherNames) ? "" : " AND A.OtherNames LIKE '%" + Utils.ReplaceChars(_SaccoMember.OtherNames) + "%' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.EmployerCode) ? "" : " AND A.EmployerCode='" + Utils.ReplaceChars(_SaccoMember.EmployerCode) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.IDNumber) ? "" : " AND A.IDNumber='" + Utils.ReplaceChars(_SaccoMember.IDNumber) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.PayrollNo) ? "" : " AND A.PayrollNo='" + Utils.ReplaceChars(_SaccoMember.PayrollNo) + "' "));
				sbSQL.Append((string.IsNullOrWhiteSpace(_SaccoMember.MemberNo) ? "" : " AND A.MemberNo='" + Utils.ReplaceChars(_SaccoMember.MemberNo) + "' "));
			}

			// The DataTable is disposed when this block ends, after every row has been copied into
			// a new SaccoMember.
			using (DataTable dt = mDAL.GetRecordsAsDataTable(sbSQL.ToString()))
			{
				List<SaccoMember> rec = new List<SaccoMember>();

				foreach (DataRow row in dt.Rows)
				{
					SaccoMember sacco = new SaccoMember();

					// Each text column maps NULL to an empty string and each numeric column maps
					// NULL to 0, so mapped objects never hold null values from the database.
					sacco.MemId = Convert.ToString(row["MemId"] == DBNull.Value ? "" : row["MemId"]);
					// Flag columns become true only for the expected text, compared without regard
					// to case; NULL becomes an empty string and so reads as false.
					sacco.Transacted = Utils.EqualsIgnoreCase(Convert.ToString(row["Transacted"] == DBNull.Value ? "" : row["Transacted"]), "YES") ? true : false;
					sacco.MemberTypeCode = Convert.ToString(row["MemberTypeCode"] == DBNull.Value ? "" : row["MemberTypeCode"]);
					sacco.TitleCode = Convert.ToString(row["TitleCode"] == DBNull.Value ? "" : row["TitleCode"]);
					sacco.FirstName = Convert.ToString(row["FirstName"] == DBNull.Value ? "" : row["FirstName"]);
					sacco.Surname = Convert.ToString(row["Surname"] == DBNull.Value ? "" : row["Surname"]);
					sacco.OtherNames = Convert.ToString(row["OtherNames"] == DBNull.Value ? "" : row["OtherNames"]);
					sacco.PayrollNo = Convert.ToString(row["PayrollNo"] == DBNull.Value ? "" : row["PayrollNo"]);
					sacco.EmployerCode = Convert.ToString(row["EmployerCode"] == DBNull.Value ? "" : row["EmployerCode"]);
					sacco.EmployerName = Convert.ToString(row["EmployerName"] == DBNull.Value ? "" : row["EmployerName"]);
					sacco.BranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]);
					sacco.CategoryCode = Convert.ToString(row["CategoryCode"] == DBNull.Value ? "" : row["CategoryCode"]);
					sacco.MemberNo = Convert.ToString(row["MemberNo"] == DBNull.Value ? "" : row["MemberNo"]);
					sacco.IDNumber = Convert.ToString(row["IDNumber"] == DBNull.Value ? "" : row["IDNumber"]);
					sacco.MemberGender = Convert.ToString(row["MemberGender"] == DBNull.Value ? "" : row["MemberGender"]);
					sacco.HomeAddress = Convert.ToString(row["HomeAddress"] == DBNull.Value ? "" : row["HomeAddress"]);
					sacco.HomeAddress2 = Convert.ToString(row["HomeAddress2"] == DBNull.Value ? "" : row["HomeAddress2"]);
					sacco.HomeTown = Convert.ToString(row["HomeTown"] == DBNull.Value ? "" : row["HomeTown"]);
					sacco.HomePostCode = Convert.ToString(row["HomePostCode"] == DBNull.Value ? "" : row["HomePostCode"]);
					sacco.HomeDistrictCode = Convert.ToString(row["HomeDistrictCode"] == DBNull.Value ? "" : row["HomeDistrictCode"]);
					sacco.HomeProvinceCode = Convert.ToString(row["HomeProvinceCode"] == DBNull.Value ? "" : row["HomeProvinceCode"]);
					sacco.PresentAddress = Convert.ToString(row["PresentAddress"] == DBNull.Value ? "" : row["PresentAddress"]);
					sacco.PresentAddress2 = Convert.ToString(row["PresentAddress2"] == DBNull.Value ? "" : row["PresentAddress2"]);
					sacco.PresentTown = Convert.ToString(row["PresentTown"] == DBNull.Value ? "" : row["PresentTown"]);
					sacco.PresentPostCode = Convert.ToString(row["PresentPostCode"] == DBNull.Value ? "" : row["PresentPostCode"]);
					sacco.PresentDistrictCode = Convert.ToString(row["PresentDistrictCode"] == DBNull.Value ? "" : row["PresentDistrictCode"]);
					sacco.PresentProvinceCode = Convert.ToString(row["PresentProvinceCode"] == DBNull.Value ? "" : row["PresentProvinceCode"]);
					sacco.PhoneNo = Convert.ToString(row["PhoneNo"] == DBNull.Value ? "" : row["PhoneNo"]);
					sacco.CellPhone = Convert.ToString(row["CellPhone"] == DBNull.Value ? "" : row["CellPhone"]);
					sacco.Fax = Convert.ToString(row["Fax"] == DBNull.Value ? "" : row["Fax"]);
					// EMailAddress is lowercased on read, so a later SaveAsEdit writes the
					// lowercased value back.
					sacco.EMailAddress = Convert.ToString(row["EMailAddress"] == DBNull.Value ? "" : row["EMailAddress"]).ToLower();
					sacco.DOB = Convert.ToString(row["DOB"] == DBNull.Value ? "" : row["DOB"]);
					sacco.DOBInMySQL = Convert.ToString(row["DOBInMySQL"] == DBNull.Value ? "" : row["DOBInMySQL"]);
					sacco.JoinDate = Convert.ToString(row["JoinDate"] == DBNull.Value ? "" : row["JoinDate"]);
					sacco.JoinDateInMySQL = Convert.ToString(row["JoinDateInMySQL"] == DBNull.Value ? "" : row["JoinDateInMySQL"]);
					sacco.EmployDate = Convert.ToString(row["EmployDate"] == DBNull.Value ? "" : row["EmployDate"]);
					// Convert.ToInt32 receives either the string '0' or the column value, and
					// throws if a non-null value cannot be converted.
					sacco.RetirementAge = Convert.ToInt32(row["RetirementAge"] == DBNull.Value ? "0" : row["RetirementAge"]);
					sacco.WorkStationCode = Convert.ToString(row["WorkStationCode"] == DBNull.Value ? "" : row["WorkStationCode"]);
					sacco.BOSAStatusCode = Convert.ToString(row["BOSAStatusCode"] == DBNull.Value ? "" : row["BOSAStatusCode"]);
					sacco.BOSAStatusDate = Convert.ToString(row["BOSAStatusDate"] == DBNull.Value ? "" : row["BOSAStatusDate"]);
					sacco.BOSAStatusLogUser = Convert.ToString(row["BOSAStatusLogUser"] == DBNull.Value ? "" : row["BOSAStatusLogUser"]);
					sacco.BOSAStatusComment = Convert.ToString(row["BOSAStatusComment"] == DBNull.Value ? "" : row["BOSAStatusComment"]);
					sacco.FOSAStatusCode = Convert.ToString(row["FOSAStatusCode"] == DBNull.Value ? "" : row["FOSAStatusCode"]);
					sacco.FOSAStatusDate = Convert.ToString(row["FOSAStatusDate"] == DBNull.Value ? "" : row["FOSAStatusDate"]);
					sacco.FOSAStatusLogUser = Convert.ToString(row["FOSAStatusLogUser"] == DBNull.Value ? "" : row["FOSAStatusLogUser"]);
					sacco.FOSAStatusComment = Convert.ToString(row["FOSAStatusComment"] == DBNull.Value ? "" : row["FOSAStatusComment"]);
					sacco.DesignationCode = Convert.ToString(row["DesignationCode"] == DBNull.Value ? "" : row["DesignationCode"]);
					sacco.TermsOfServCode = Convert.ToString(row["TermsOfServCode"] == DBNull.Value ? "" : row["TermsOfServCode"]);
					sacco.AccountNo = Convert.ToString(row["AccountNo"] == DBNull.Value ? "" : row["AccountNo"]);
					sacco.SalaryAccount = Convert.ToString(row["SalaryAccount"] == DBNull.Value ? "" : row["SalaryAccount"]);
					sacco.MainBankCode = Convert.ToString(row["MainBankCode"] == DBNull.Value ? "" : row["MainBankCode"]);
					sacco.BankBranchCode = Convert.ToString(row["BankBranchCode"] == DBNull.Value ? "" : row["BankBranchCode"]);
					sacco.Member_Of_Back_Office = Utils.EqualsIgnoreCase(Convert.ToString(row["Member_Of_Back_Office"] == DBNull.Value ? "" : row["Member_Of_Back_Office"]), "YES") ? true : false;
					sacco.Member_Of_Front_Office = Utils.EqualsIgnoreCase(Convert.ToString(row["Member_Of_Front_Office"] == DBNull.Value ? "" : row["Member_Of_Front_Office"]), "YES") ? true : false;
					sacco.Member_Of_Equity = Utils.EqualsIgnoreCase(Convert.ToString(row["Member_Of_Equity"] == DBNull.Value ? "" : row["Member_Of_Equity"]), "YES") ? true : false;
					// PaidEntrance compares against 'Y', unlike the 'YES' used by the Member_Of_
					// flags.
					sacco.PaidEntrance = Utils.EqualsIgnoreCase(Convert.ToString(row["PaidEntrance"] == DBNull.Value ? "" : row["PaidEntrance"]), "Y") ? true : false;
					sacco.GroupNo = Convert.ToString(row["GroupNo"] == DBNull.Value ? "" : row["GroupNo"]);
					sacco.SMSPinNo = Convert.ToString(row["SMSPinNo"] == DBNull.Value ? "" : row["SMSPinNo"]);
					sacco.AgeStatusCode = Convert.ToString(row["AgeStatusCode"] == DBNull.Value ? "" : row["AgeStatusCode"]);
					sacco.PaidAffidavit = Convert.ToString(row["PaidAffidavit"] == DBNull.Value ? "" : row["PaidAffidavit"]);
					sacco.StatementPrintCount = Convert.ToInt32(row["StatementPrintCount"] == DBNull.Value ? "0" : row["StatementPrintCount"]);
					sacco.RecruitedBy = Convert.ToString(row["RecruitedBy"] == DBNull.Value ? "" : row["RecruitedBy"]);
					sacco.IntroducedBy = Convert.ToString(row["IntroducedBy"] == DBNull.Value ? "" : row["IntroducedBy"]);
					// Age comes from the computed column; a NULL DOB yields NULL there and so 0
					// here.
					sacco.Age = Convert.ToInt32(row["Age"] == DBNull.Value ? "0" : row["Age"]);
					sacco.WorkStationName = Convert.ToString(row["WorkStationName"] == DBNull.Value ? "" : row["WorkStationName"]);
					sacco.CategoryName = Convert.ToString(row["CategoryName"] == DBNull.Value ? "" : row["CategoryName"]);
					sacco.BOSAStatusName = Convert.ToString(row["BOSAStatusName"] == DBNull.Value ? "" : row["BOSAStatusName"]);
					sacco.TermsOfServiceName = Convert.ToString(row["TermsOfServiceName"] == DBNull.Value ? "" : row["TermsOfServiceName"]);

					// The FullNames pattern depends on Utils flags, checked in this order. With
					// Surname 'S', FirstName 'F' and OtherNames 'O': bolIsSaccoZalledor gives 'S F
					// O', bolIsSaccoSyvevio gives 'F O S', and otherwise the result is 'S O'.
					// Empty parts still leave their separating spaces.
					if (Utils.bolIsSaccoZalledor)
					{
						sacco.FullNames = sacco.Surname + " " + sacco.FirstName + " " + sacco.OtherNames;
					}
					else if (Utils.bolIsSaccoSyvevio)
					{
						sacco.FullNames = sacco.FirstName + " " + sacco.OtherNames + " " + sacco.Surname;
					}
					else
					{
						sacco.FullNames = sacco.Surname + " " + sacco.OtherNames;
					}

                    // When detailed data is off, these entity and tax columns hold the reduced
                    // select's literal blanks, so EntityType reads as an empty string.
                    sacco.EntityType= Convert.ToString(row["EntityType"] == DBNull.Value ? "" : row["EntityType"]);
                    sacco.PinNo = Convert.ToString(row["PinNo"] == DBNull.Value ? "" : row["PinNo"]);
                    sacco.RegNo = Convert.ToString(row["RegNo"] == DBNull.Value ? "" : row["RegNo"]);
                    sacco.VatNo = Convert.ToString(row["VatNo"] == DBNull.Value ? "" : row["VatNo"]);
                    sacco.CompanyRegDate = Convert.ToString(row["CompanyRegDate"] == DBNull.Value ? "" : row["CompanyRegDate"]);
                    sacco.CompanyName = Convert.ToString(row["CompanyName"] == DBNull.Value ? "" : row["CompanyName"]);
                    sacco.CompanyType = Convert.ToString(row["CompanyType"] == DBNull.Value ? "" : row["CompanyType"]);
                    sacco.BusinessDescription = Convert.ToString(row["BusinessDescription"] == DBNull.Value ? "" : row["BusinessDescription"]);
                    // TaxExempt reads true only for 'Y'; the reduced select's empty string reads
                    // as false.
                    sacco.TaxExempt= Utils.EqualsIgnoreCase(Convert.ToString(row["TaxExempt"] == DBNull.Value ? "" : row["TaxExempt"]), "Y") ? true : false;
                    sacco.TaxExemptStartDate = Convert.ToString(row["TaxExemptStartDate"] == DBNull.Value ? "" : row["TaxExemptStartDate"]);
                    sacco.TaxExemptMonths = Convert.ToInt32(row["TaxExemptMonths"] == DBNull.Value ? "0" : row["TaxExemptMonths"]);
                    sacco.TaxExemptEndDate = Convert.ToString(row["TaxExemptEndDate"] == DBNull.Value ? "" : row["TaxExemptEndDate"]);
                    sacco.TaxExemptCertNo = Convert.ToString(row["TaxExemptCertNo"] == DBNull.Value ? "" : row["TaxExemptCertNo"]);
                    sacco.TaxExemptReason = Convert.ToString(row["TaxExemptReason"] == DBNull.Value ? "" : row["TaxExemptReason"]);
                    sacco.WebPasswordLastChange = Convert.ToString(row["WebPasswordLastChange"] == DBNull.Value ? "" : row["WebPasswordLastChange"]);
                    // For these two flags, NULL is replaced by 'Y' before the comparison, so a
                    // NULL from the detailed select reads as true. The reduced select supplies ''
                    // rather than NULL, which reads as false.
                    sacco.WebPasswordChangeRequiered= Utils.EqualsIgnoreCase(Convert.ToString(row["WebPasswordChangeRequiered"] == DBNull.Value ? "Y" : row["WebPasswordChangeRequiered"]), "Y") ? true : false;
                    sacco.WebLoginDisabled= Utils.EqualsIgnoreCase(Convert.ToString(row["WebLoginDisabled"] == DBNull.Value ? "Y" : row["WebLoginDisabled"]), "Y") ? true : false;
                    sacco.WebLoginDisabledDate = Convert.ToString(row["WebLoginDisabledDate"] == DBNull.Value ? "" : row["WebLoginDisabledDate"]);
                    sacco.WebLoginDisabledReason = Convert.ToString(row["WebLoginDisabledReason"] == DBNull.Value ? "" : row["WebLoginDisabledReason"]);
                    sacco.WebLoginDisabledUser = Convert.ToString(row["WebLoginDisabledUser"] == DBNull.Value ? "" : row["WebLoginDisabledUser"]);
                    sacco.WebLoginCount = Convert.ToInt32(row["WebLoginCount"] == DBNull.Value ? "0" : row["WebLoginCount"]);
                    sacco.WebLastLoginDate = Convert.ToString(row["WebLastLoginDate"] == DBNull.Value ? "" : row["WebLastLoginDate"]);
                    sacco.MainBankName = Convert.ToString(row["MainBankName"] == DBNull.Value ? "" : row["MainBankName"]);
                    sacco.BankBranchName = Convert.ToString(row["BankBranchName"] == DBNull.Value ? "" : row["BankBranchName"]);
                    sacco.LandLine = Convert.ToString(row["LandLine"] == DBNull.Value ? "" : row["LandLine"]);
                    sacco.LandLine1 = Convert.ToString(row["LandLine1"] == DBNull.Value ? "" : row["LandLine1"]);
                    sacco.LandLine2 = Convert.ToString(row["LandLine2"] == DBNull.Value ? "" : row["LandLine2"]);
					sacco.Email2 = Convert.ToString(row["Email2"] == DBNull.Value ? "" : row["Email2"]);
                    // When Utils.bolIsSaccoIxberix is set, PhoneNo is replaced by CellPhone after
                    // mapping, so the returned PhoneNo no longer reflects the PhoneNo column. A
                    // later SaveAsEdit writes that cell number into PhoneNo.
                    if (Utils.bolIsSaccoIxberix)
                    {
                        sacco.PhoneNo = sacco.CellPhone;
                    }
					// Convert.ToInt64 is used because MembershipDuration is a long; NULL gives 0.
					sacco.MembershipDuration=Convert.ToInt64(row["MembershipDuration"] == DBNull.Value ? "0" : row["MembershipDuration"]);

					rec.Add(sacco);
				}

				return rec;
			}
		}
		
		/// <summary>
		/// Inserts the receiving object's fields as a new row and returns the count
		/// DAL.ExecuteQuery reports. MemId and the web login fields are not written. Dates go in
		/// exactly as held, with no user-date conversion, so a dd/mm/yyyy value read by
		/// GetMemberRecords is inserted unchanged.
		/// </summary>
		public int SaveAsNew(DAL mDAL)
		{
			// The column list and the value appends below match by position. Adding or removing a
			// column means adding or removing the value line at the same place, keeping the
			// trailing comma on every value but the last.
			String strsql = "INSERT INTO Main.MembersMasterFile(LandLine,LandLine1,LandLine2,Email2,Transacted,MemberTypeCode,TitleCode,FirstName,Surname,OtherNames,PayrollNo,EmployerCode,BranchCode,CategoryCode,MemberNo,IDNumber,MemberGender,HomeAddress,HomeAddress2,HomeTown,HomePostCode,HomeDistrictCode,HomeProvinceCode,PresentAddress,PresentAddress2,PresentTown,PresentPostCode,PresentDistrictCode,PresentProvinceCode,PhoneNo,CellPhone,Fax,EMailAddress,DOB,JoinDate,EmployDate,RetirementAge,WorkStationCode,BOSAStatusCode,BOSAStatusDate,BOSAStatusLogUser,BOSAStatusComment,FOSAStatusCode,FOSAStatusDate,FOSAStatusLogUser,FOSAStatusComment,DesignationCode,TermsOfServCode,AccountNo,SalaryAccount,MainBankCode,BankBranchCode,Member_Of_Back_Office,Member_Of_Front_Office,Member_Of_Equity,PaidEntrance,GroupNo,SMSPinNo,AgeStatusCode,PaidAffidavit,StatementPrintCount,RecruitedBy,IntroducedBy,EntityType,PinNo,RegNo,VatNo,CompanyRegDate,CompanyName,CompanyType,BusinessDescription,TaxExempt,TaxExemptStartDate,TaxExemptMonths,TaxExemptEndDate,TaxExemptCertNo,TaxExemptReason)VALUES(";

			// Blank strings are written as NULL; non-blank ones pass through Utils.ReplaceChars
			// and are quoted.
			strsql += (string.IsNullOrWhiteSpace(LandLine) ? "NULL," : "'" + Utils.ReplaceChars(LandLine) + "',");
			strsql += (string.IsNullOrWhiteSpace(LandLine1) ? "NULL," : "'" + Utils.ReplaceChars(LandLine1) + "',");
			strsql += (string.IsNullOrWhiteSpace(LandLine2) ? "NULL," : "'" + Utils.ReplaceChars(LandLine2) + "',");
			strsql += (string.IsNullOrWhiteSpace(Email2) ? "NULL," : "'" + Utils.ReplaceChars(Email2) + "',");
			// Booleans are written back as 'YES'/'NO' text, the same spelling GetMemberRecords
			// compares against on read.
			strsql += (Transacted ? "'YES'," : "'NO',");
			strsql += (string.IsNullOrWhiteSpace(MemberTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(MemberTypeCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(TitleCode) ? "NULL," : "'" + Utils.ReplaceChars(TitleCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(FirstName) ? "NULL," : "'" + Utils.ReplaceChars(FirstName) + "',");
			strsql += (string.IsNullOrWhiteSpace(Surname) ? "NULL," : "'" + Utils.ReplaceChars(Surname) + "',");
			strsql += (string.IsNullOrWhiteSpace(OtherNames) ? "NULL," : "'" + Utils.ReplaceChars(OtherNames) + "',");
			strsql += (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
			strsql += (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(CategoryCode) ? "NULL," : "'" + Utils.ReplaceChars(CategoryCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");
			strsql += (string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',");
			strsql += (string.IsNullOrWhiteSpace(MemberGender) ? "NULL," : "'" + Utils.ReplaceChars(MemberGender) + "',");
			strsql += (string.IsNullOrWhiteSpace(HomeAddress) ? "NULL," : "'" + Utils.ReplaceChars(HomeAddress) + "',");
			strsql += (string.IsNullOrWhiteSpace(HomeAddress2) ? "NULL," : "'" + Utils.ReplaceChars(HomeAddress2) + "',");
			strsql += (string.IsNullOrWhiteSpace(HomeTown) ? "NULL," : "'" + Utils.ReplaceChars(HomeTown) + "',");
			strsql += (string.IsNullOrWhiteSpace(HomePostCode) ? "NULL," : "'" + Utils.ReplaceChars(HomePostCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(HomeDistrictCode) ? "NULL," : "'" + Utils.ReplaceChars(HomeDistrictCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(HomeProvinceCode) ? "NULL," : "'" + Utils.ReplaceChars(HomeProvinceCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(PresentAddress) ? "NULL," : "'" + Utils.ReplaceChars(PresentAddress) + "',");
			strsql += (string.IsNullOrWhiteSpace(PresentAddress2) ? "NULL," : "'" + Utils.ReplaceChars(PresentAddress2) + "',");
			strsql += (string.IsNullOrWhiteSpace(PresentTown) ? "NULL," : "'" + Utils.ReplaceChars(PresentTown) + "',");
			strsql += (string.IsNullOrWhiteSpace(PresentPostCode) ? "NULL," : "'" + Utils.ReplaceChars(PresentPostCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(PresentDistrictCode) ? "NULL," : "'" + Utils.ReplaceChars(PresentDistrictCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(PresentProvinceCode) ? "NULL," : "'" + Utils.ReplaceChars(PresentProvinceCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
			strsql += (string.IsNullOrWhiteSpace(CellPhone) ? "NULL," : "'" + Utils.ReplaceChars(CellPhone) + "',");
			strsql += (string.IsNullOrWhiteSpace(Fax) ? "NULL," : "'" + Utils.ReplaceChars(Fax) + "',");
			strsql += (string.IsNullOrWhiteSpace(EMailAddress) ? "NULL," : "'" + Utils.ReplaceChars(EMailAddress) + "',");
			strsql += (string.IsNullOrWhiteSpace(DOB) ? "NULL," : "'" + Utils.ReplaceChars(DOB) + "',");
			strsql += (string.IsNullOrWhiteSpace(JoinDate) ? "NULL," : "'" + Utils.ReplaceChars(JoinDate) + "',");
			strsql += (string.IsNullOrWhiteSpace(EmployDate) ? "NULL," : "'" + Utils.ReplaceChars(EmployDate) + "',");
			// An int always formats to digits, so this test never sees blank text and the NULL
			// branch cannot be taken.
			strsql += (string.IsNullOrWhiteSpace(RetirementAge.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(RetirementAge) + "',");
			strsql += (string.IsNullOrWhiteSpace(WorkStationCode) ? "NULL," : "'" + Utils.ReplaceChars(WorkStationCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(BOSAStatusCode) ? "NULL," : "'" + Utils.ReplaceChars(BOSAStatusCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(BOSAStatusDate) ? "NULL," : "'" + Utils.ReplaceChars(BOSAStatusDate) + "',");
			strsql += (string.IsNullOrWhiteSpace(BOSAStatusLogUser) ? "NULL," : "'" + Utils.ReplaceChars(BOSAStatusLogUser) + "',");
			strsql += (string.IsNullOrWhiteSpace(BOSAStatusComment) ? "NULL," : "'" + Utils.ReplaceChars(BOSAStatusComment) + "',");
			strsql += (string.IsNullOrWhiteSpace(FOSAStatusCode) ? "NULL," : "'" + Utils.ReplaceChars(FOSAStatusCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(FOSAStatusDate) ? "NULL," : "'" + Utils.ReplaceChars(FOSAStatusDate) + "',");
			strsql += (string.IsNullOrWhiteSpace(FOSAStatusLogUser) ? "NULL," : "'" + Utils.ReplaceChars(FOSAStatusLogUser) + "',");
			strsql += (string.IsNullOrWhiteSpace(FOSAStatusComment) ? "NULL," : "'" + Utils.ReplaceChars(FOSAStatusComment) + "',");
			strsql += (string.IsNullOrWhiteSpace(DesignationCode) ? "NULL," : "'" + Utils.ReplaceChars(DesignationCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(TermsOfServCode) ? "NULL," : "'" + Utils.ReplaceChars(TermsOfServCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
			strsql += (string.IsNullOrWhiteSpace(SalaryAccount) ? "NULL," : "'" + Utils.ReplaceChars(SalaryAccount) + "',");
			strsql += (string.IsNullOrWhiteSpace(MainBankCode) ? "NULL," : "'" + Utils.ReplaceChars(MainBankCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(BankBranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BankBranchCode) + "',");
			strsql += (Member_Of_Back_Office ? "'YES'," : "'NO',");
			strsql += (Member_Of_Front_Office ? "'YES'," : "'NO',");
			strsql += (Member_Of_Equity ? "'YES'," : "'NO',");
			strsql += (PaidEntrance ? "'Y'," : "'N',");
			strsql += (string.IsNullOrWhiteSpace(GroupNo) ? "NULL," : "'" + Utils.ReplaceChars(GroupNo) + "',");
			strsql += (string.IsNullOrWhiteSpace(SMSPinNo) ? "NULL," : "'" + Utils.ReplaceChars(SMSPinNo) + "',");
			strsql += (string.IsNullOrWhiteSpace(AgeStatusCode) ? "NULL," : "'" + Utils.ReplaceChars(AgeStatusCode) + "',");
			strsql += (string.IsNullOrWhiteSpace(PaidAffidavit) ? "NULL," : "'" + Utils.ReplaceChars(PaidAffidavit) + "',");
			// StatementPrintCount has no NULL branch and is always written as a quoted number.
			strsql += "'" + Utils.ReplaceChars(StatementPrintCount.ToString()) + "',";
			strsql += (string.IsNullOrWhiteSpace(RecruitedBy) ? "NULL," : "'" + Utils.ReplaceChars(RecruitedBy) + "',");
			strsql += (string.IsNullOrWhiteSpace(IntroducedBy) ? "NULL," : "'" + Utils.ReplaceChars(IntroducedBy) + "',");
			
			strsql += (string.IsNullOrWhiteSpace(EntityType) ? "NULL," : "'" + Utils.ReplaceChars(EntityType) + "',");
			strsql += (string.IsNullOrWhiteSpace(PinNo) ? "NULL," : "'" + Utils.ReplaceChars(PinNo) + "',");
			strsql += (string.IsNullOrWhiteSpace(RegNo) ? "NULL," : "'" + Utils.ReplaceChars(RegNo) + "',");
			strsql += (string.IsNullOrWhiteSpace(VatNo) ? "NULL," : "'" + Utils.ReplaceChars(VatNo) + "',");
			strsql += (string.IsNullOrWhiteSpace(CompanyRegDate) ? "NULL," : "'" + Utils.ReplaceChars(CompanyRegDate) + "',");
			strsql += (string.IsNullOrWhiteSpace(CompanyName) ? "NULL," : "'" + Utils.ReplaceChars(CompanyName) + "',");
			// A blank CompanyType is written as 'N/A' rather than NULL, here and in SaveAsEdit.
			strsql += (string.IsNullOrWhiteSpace(CompanyType) ? "'N/A'," : "'" + Utils.ReplaceChars(CompanyType) + "',");
			strsql += (string.IsNullOrWhiteSpace(BusinessDescription) ? "NULL," : "'" + Utils.ReplaceChars(BusinessDescription) + "',");
			strsql += (TaxExempt ? "'Y'," : "'N',");
			strsql += (string.IsNullOrWhiteSpace(TaxExemptStartDate) ? "NULL,":"'"+Utils.ReplaceChars(TaxExemptStartDate)+"',");
			strsql += "'" + Utils.ReplaceChars(TaxExemptMonths.ToString()) + "',";
			strsql += (string.IsNullOrWhiteSpace(TaxExemptEndDate) ? "NULL," : "'" + Utils.ReplaceChars(TaxExemptEndDate) + "',");
			strsql += (string.IsNullOrWhiteSpace(TaxExemptCertNo) ? "NULL," : "'" + Utils.ReplaceChars(TaxExemptCertNo) + "',");
			// The last value closes the VALUES list with ')' instead of a comma.
			strsql += (string.IsNullOrWhiteSpace(TaxExemptReason) ? "NULL)" : "'" + Utils.ReplaceChars(TaxExemptReason) + "')");
			return mDAL.ExecuteQuery(strsql);
		}
		
		/// <summary>
		/// Overwrites every listed column of the rows keyed by the employerCode and payrollNo
		/// arguments with this object's fields, blanks becoming NULL, and returns
		/// DAL.ExecuteQuery's count. PayrollNo and EmployerCode are also in the SET list, so
		/// passing the old key while the properties hold new values moves the row to the new key.
		/// LandLine, LandLine1, LandLine2, Email2, MemId and the web fields are left untouched.
		/// </summary>
		public int SaveAsEdit(DAL mDAL, string employerCode, string payrollNo)
		{
			// Both key arguments must be non-blank; otherwise LantaBexException is thrown before
			// any SQL is built.
			if (Utils.StringIsNullOrWhiteSpace(payrollNo))
			{
				throw new LantaBexException("Invalid Payroll no on update");
			}

			if (Utils.StringIsNullOrWhiteSpace(employerCode))
			{
				throw new LantaBexException("Invalid EmpCode on update");
			}

			string update_sql = " UPDATE Main.MembersMasterFile SET ";
			update_sql += "Transacted=" + (Transacted ? "'YES'," : "'NO',");
			update_sql += "MemberTypeCode=" + (string.IsNullOrWhiteSpace(MemberTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(MemberTypeCode) + "',");
			update_sql += "TitleCode=" + (string.IsNullOrWhiteSpace(TitleCode) ? "NULL," : "'" + Utils.ReplaceChars(TitleCode) + "',");
			update_sql += "FirstName=" + (string.IsNullOrWhiteSpace(FirstName) ? "NULL," : "'" + Utils.ReplaceChars(FirstName) + "',");
			update_sql += "Surname=" + (string.IsNullOrWhiteSpace(Surname) ? "NULL," : "'" + Utils.ReplaceChars(Surname) + "',");
			update_sql += "OtherNames=" + (string.IsNullOrWhiteSpace(OtherNames) ? "NULL," : "'" + Utils.ReplaceChars(OtherNames) + "',");
			update_sql += "PayrollNo=" + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
			update_sql += "EmployerCode=" + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
			update_sql += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
			update_sql += "CategoryCode=" + (string.IsNullOrWhiteSpace(CategoryCode) ? "NULL," : "'" + Utils.ReplaceChars(CategoryCode) + "',");
			update_sql += "MemberNo=" + (string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");
			update_sql += "IDNumber=" + (string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + Utils.ReplaceChars(IDNumber) + "',");
			update_sql += "MemberGender=" + (string.IsNullOrWhiteSpace(MemberGender) ? "NULL," : "'" + Utils.ReplaceChars(MemberGender) + "',");
			update_sql += "HomeAddress=" + (string.IsNullOrWhiteSpace(HomeAddress) ? "NULL," : "'" + Utils.ReplaceChars(HomeAddress) + "',");
			update_sql += "HomeAddress2=" + (string.IsNullOrWhiteSpace(HomeAddress2) ? "NULL," : "'" + Utils.ReplaceChars(HomeAddress2) + "',");
			update_sql += "HomeTown=" + (string.IsNullOrWhiteSpace(HomeTown) ? "NULL," : "'" + Utils.ReplaceChars(HomeTown) + "',");
			update_sql += "HomePostCode=" + (string.IsNullOrWhiteSpace(HomePostCode) ? "NULL," : "'" + Utils.ReplaceChars(HomePostCode) + "',");
			update_sql += "HomeDistrictCode=" + (string.IsNullOrWhiteSpace(HomeDistrictCode) ? "NULL," : "'" + Utils.ReplaceChars(HomeDistrictCode) + "',");
			update_sql += "HomeProvinceCode=" + (string.IsNullOrWhiteSpace(HomeProvinceCode) ? "NULL," : "'" + Utils.ReplaceChars(HomeProvinceCode) + "',");
			update_sql += "PresentAddress=" + (string.IsNullOrWhiteSpace(PresentAddress) ? "NULL," : "'" + Utils.ReplaceChars(PresentAddress) + "',");
			update_sql += "PresentAddress2=" + (string.IsNullOrWhiteSpace(PresentAddress2) ? "NULL," : "'" + Utils.ReplaceChars(PresentAddress2) + "',");
			update_sql += "PresentTown=" + (string.IsNullOrWhiteSpace(PresentTown) ? "NULL," : "'" + Utils.ReplaceChars(PresentTown) + "',");
			update_sql += "PresentPostCode=" + (string.IsNullOrWhiteSpace(PresentPostCode) ? "NULL," : "'" + Utils.ReplaceChars(PresentPostCode) + "',");
			update_sql += "PresentDistrictCode=" + (string.IsNullOrWhiteSpace(PresentDistrictCode) ? "NULL," : "'" + Utils.ReplaceChars(PresentDistrictCode) + "',");
			update_sql += "PresentProvinceCode=" + (string.IsNullOrWhiteSpace(PresentProvinceCode) ? "NULL," : "'" + Utils.ReplaceChars(PresentProvinceCode) + "',");
			update_sql += "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
			update_sql += "CellPhone=" + (string.IsNullOrWhiteSpace(CellPhone) ? "NULL," : "'" + Utils.ReplaceChars(CellPhone) + "',");
			update_sql += "Fax=" + (string.IsNullOrWhiteSpace(Fax) ? "NULL," : "'" + Utils.ReplaceChars(Fax) + "',");
			update_sql += "EMailAddress=" + (string.IsNullOrWhiteSpace(EMailAddress) ? "NULL," : "'" + Utils.ReplaceChars(EMailAddress) + "',");
			// Unlike in SaveAsNew, date fields here go through
			// Utils.ConvertUserDateToMySQLIfUserDate before quoting. GetMemberRecords returns
			// these dates as dd/mm/yyyy, so an object that was read and then edited passes that
			// form into this call.
			update_sql += "DOB=" + (string.IsNullOrWhiteSpace(DOB) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(DOB)) + "',");
			update_sql += "JoinDate=" + (string.IsNullOrWhiteSpace(JoinDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(JoinDate)) + "',");
			update_sql += "EmployDate=" + (string.IsNullOrWhiteSpace(EmployDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(EmployDate)) + "',");
			update_sql += "RetirementAge=" + (string.IsNullOrWhiteSpace(RetirementAge.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(RetirementAge) + "',");
			update_sql += "WorkStationCode=" + (string.IsNullOrWhiteSpace(WorkStationCode) ? "NULL," : "'" + Utils.ReplaceChars(WorkStationCode) + "',");

			update_sql += "BOSAStatusCode=" + (string.IsNullOrWhiteSpace(BOSAStatusCode) ? "NULL," : "'" + Utils.ReplaceChars(BOSAStatusCode) + "',");
			update_sql += "BOSAStatusDate=" + (string.IsNullOrWhiteSpace(BOSAStatusDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(BOSAStatusDate)) + "',");
			update_sql += "BOSAStatusLogUser=" + (string.IsNullOrWhiteSpace(BOSAStatusLogUser) ? "NULL," : "'" + Utils.ReplaceChars(BOSAStatusLogUser) + "',");
			update_sql += "BOSAStatusComment=" + (string.IsNullOrWhiteSpace(BOSAStatusComment) ? "NULL," : "'" + Utils.ReplaceChars(BOSAStatusComment) + "',");
			update_sql += "FOSAStatusCode=" + (string.IsNullOrWhiteSpace(FOSAStatusCode) ? "NULL," : "'" + Utils.ReplaceChars(FOSAStatusCode) + "',");
			update_sql += "FOSAStatusDate=" + (string.IsNullOrWhiteSpace(FOSAStatusDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(FOSAStatusDate)) + "',");
			update_sql += "FOSAStatusLogUser=" + (string.IsNullOrWhiteSpace(FOSAStatusLogUser) ? "NULL," : "'" + Utils.ReplaceChars(FOSAStatusLogUser) + "',");
			update_sql += "FOSAStatusComment=" + (string.IsNullOrWhiteSpace(FOSAStatusComment) ? "NULL," : "'" + Utils.ReplaceChars(FOSAStatusComment) + "',");
			update_sql += "DesignationCode=" + (string.IsNullOrWhiteSpace(DesignationCode) ? "NULL," : "'" + Utils.ReplaceChars(DesignationCode) + "',");
			update_sql += "TermsOfServCode=" + (string.IsNullOrWhiteSpace(TermsOfServCode) ? "NULL," : "'" + Utils.ReplaceChars(TermsOfServCode) + "',");
			update_sql += "AccountNo=" + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
			update_sql += "SalaryAccount=" + (string.IsNullOrWhiteSpace(SalaryAccount) ? "NULL," : "'" + Utils.ReplaceChars(SalaryAccount) + "',");
			update_sql += "MainBankCode=" + (string.IsNullOrWhiteSpace(MainBankCode) ? "NULL," : "'" + Utils.ReplaceChars(MainBankCode) + "',");
			update_sql += "BankBranchCode=" + (string.IsNullOrWhiteSpace(BankBranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BankBranchCode) + "',");
			update_sql += "Member_Of_Back_Office=" + (Member_Of_Back_Office ? "'YES'," : "'NO',");
			update_sql += "Member_Of_Front_Office=" + (Member_Of_Front_Office ? "'YES'," : "'NO',");
			update_sql += "Member_Of_Equity=" + (Member_Of_Equity ? "'YES'," : "'NO',");
			update_sql += "PaidEntrance=" + (PaidEntrance ? "'Y'," : "'N',");
			update_sql += "GroupNo=" + (string.IsNullOrWhiteSpace(GroupNo) ? "NULL," : "'" + Utils.ReplaceChars(GroupNo) + "',");
			update_sql += "SMSPinNo=" + (string.IsNullOrWhiteSpace(SMSPinNo) ? "NULL," : "'" + Utils.ReplaceChars(SMSPinNo) + "',");
			update_sql += "AgeStatusCode=" + (string.IsNullOrWhiteSpace(AgeStatusCode) ? "NULL," : "'" + Utils.ReplaceChars(AgeStatusCode) + "',");
			update_sql += "PaidAffidavit=" + (string.IsNullOrWhiteSpace(PaidAffidavit) ? "NULL," : "'" + Utils.ReplaceChars(PaidAffidavit) + "',");
			// StatementPrintCount and TaxExemptMonths are always written as quoted numbers; an
			// object loaded with the reduced select holds 0 for both.
			update_sql += "StatementPrintCount='" + Utils.ReplaceChars(StatementPrintCount.ToString()) + "',";
			update_sql += "RecruitedBy=" + (string.IsNullOrWhiteSpace(RecruitedBy) ? "NULL," : "'" + Utils.ReplaceChars(RecruitedBy) + "',");
			update_sql += "IntroducedBy=" + (string.IsNullOrWhiteSpace(IntroducedBy) ? "NULL," : "'" + Utils.ReplaceChars(IntroducedBy) + "',");

			update_sql += "EntityType=" + (string.IsNullOrWhiteSpace(EntityType) ? "NULL," : "'" + Utils.ReplaceChars(EntityType) + "',");
			update_sql += "PinNo=" + (string.IsNullOrWhiteSpace(PinNo) ? "NULL," : "'" + Utils.ReplaceChars(PinNo) + "',");
			update_sql += "RegNo=" + (string.IsNullOrWhiteSpace(RegNo) ? "NULL," : "'" + Utils.ReplaceChars(RegNo) + "',");
			update_sql += "VatNo=" + (string.IsNullOrWhiteSpace(VatNo) ? "NULL," : "'" + Utils.ReplaceChars(VatNo) + "',");
			update_sql += "CompanyRegDate=" + (string.IsNullOrWhiteSpace(CompanyRegDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(CompanyRegDate)) + "',");
			update_sql += "CompanyName=" + (string.IsNullOrWhiteSpace(CompanyName) ? "NULL," : "'" + Utils.ReplaceChars(CompanyName) + "',");
			update_sql += "CompanyType=" + (string.IsNullOrWhiteSpace(CompanyType) ? "'N/A'," : "'" + Utils.ReplaceChars(CompanyType) + "',");
			update_sql += "BusinessDescription=" + (string.IsNullOrWhiteSpace(BusinessDescription) ? "NULL," : "'" + Utils.ReplaceChars(BusinessDescription) + "',");
			update_sql += "TaxExempt=" + (TaxExempt ? "'Y'," : "'N',");
			update_sql += "TaxExemptStartDate=" + (string.IsNullOrWhiteSpace(TaxExemptStartDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(TaxExemptStartDate)) + "',");
			update_sql += "TaxExemptMonths='" + Utils.ReplaceChars(TaxExemptMonths.ToString()) + "',";
			update_sql += "TaxExemptEndDate=" + (string.IsNullOrWhiteSpace(TaxExemptEndDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(TaxExemptEndDate)) + "',");
			update_sql += "TaxExemptCertNo=" + (string.IsNullOrWhiteSpace(TaxExemptCertNo) ? "NULL," : "'" + Utils.ReplaceChars(TaxExemptCertNo) + "',");
			// The last SET item has no trailing comma because the WHERE clause follows directly.
			update_sql += "TaxExemptReason=" + (string.IsNullOrWhiteSpace(TaxExemptReason) ? "NULL" : "'" + Utils.ReplaceChars(TaxExemptReason) + "'");

			// The key comes from the method arguments, not from the object's own PayrollNo and
			// EmployerCode, and every row with that pair is updated.
			update_sql += " WHERE PayrollNo='" + Utils.ReplaceChars(payrollNo) + "' AND EmployerCode='" + Utils.ReplaceChars(employerCode) + "'";

			return mDAL.ExecuteQuery(update_sql.ToString());
		}
		
		/// <summary>
		/// Deletes by the given object's EmployerCode and PayrollNo; a null _SaccoMember throws
		/// NullReferenceException when those properties are read.
		/// </summary>
		public int DeleteRecord(DAL mDAL, SaccoMember _SaccoMember)
		{
			return DeleteRecord(mDAL, _SaccoMember.EmployerCode, _SaccoMember.PayrollNo);
		}

		public int DeleteRecord(DAL mDAL, string _EmployerCode, string _PayrollNo)
		{
			// Removes every row with this PayrollNo and EmployerCode pair and returns
			// DAL.ExecuteQuery's count. Unlike SaveAsEdit, this overload does not check its
			// arguments for blanks.
			return mDAL.ExecuteQuery("DELETE FROM Main.MembersMasterFile WHERE PayrollNo='" + Utils.ReplaceChars(_PayrollNo) + "' AND EmployerCode='" + Utils.ReplaceChars(_EmployerCode) + "'");
		}

		public int DeleteRecord(DAL mDAL, string _MemberNo)
		{
			// Removes every row whose MemberNo matches the given value exactly.
			return mDAL.ExecuteQuery("DELETE FROM Main.MembersMasterFile WHERE MemberNo='" + Utils.ReplaceChars(_MemberNo) + "'");
		}
	}
}
