/*
 * Loads and stores per-member dividend results held in a ProcessedDividends table inside the
 * schema named by DBName. GetRecords joins each result to that schema's DividendsParameters and to
 * Main.SavingSchemes for the scheme name. It turns DBNull into empty strings or zero and builds a
 * text label for the calculation method from the parameters' EndPeriod. SaveAsNew and SaveAsEdit
 * build INSERT and UPDATE text from the instance's properties and return the DAL's integer result.
 * SchemeName, MethodUsed, Rate and TaxRate come only from the joined tables and are never written
 * back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
public class ProcessedDividends 
{ 
	    /// <summary>
	    /// MemberNo, EmployerCode, PayrollNo and SchemeCode read as empty strings when DBNull and
	    /// are written as NULL when blank.
	    /// </summary>
	    public string MemberNo { get; set;}    
public string EmployerCode  { get; set;} 
public string PayrollNo { get; set; } 
public string SchemeCode  { get; set;} 
		/// <summary>
		/// Set only by GetRecords from Main.SavingSchemes; it is empty when the scheme has no row
		/// there.
		/// </summary>
		public string SchemeName { get; private set; } 
public string Posted  { get; set;}    
/// <summary>
/// Twelve monthly amounts, read and written in calendar order from January to December; DBNull
/// reads as zero.
/// </summary>
public decimal January { get; set; }  
public decimal February { get; set; }  
public decimal March { get; set; }  
public decimal April { get; set; }  
public decimal May { get; set; }  
public decimal June { get; set; }  
public decimal July { get; set; }  
public decimal August { get; set; }  
public decimal September { get; set; }  
public decimal October { get; set; }  
public decimal November { get; set; }  
public decimal December { get; set; }  
public decimal MaximumShares { get; set; }  
public decimal TotalDeposits { get; set; }  
public decimal TotalShareContribution { get; set; }  
public decimal DividendsEarnedOnMaximumShares { get; set; }  
public decimal InterestEarnedOnDeposits { get; set; }  
/// <summary>
/// Maps to the TotalDividendsEarnedBeforeTax column.
/// </summary>
public decimal GrossAmount { get; set; }  
public decimal TotalTaxCharged { get; set; }  
public decimal DividendsAfterTaxBeforeDeductingProcessingFees { get; set; }  
public decimal ProcessingFees { get; set; }  
/// <summary>
/// Maps to the DividendsEarnedAfterTaxAndProcessingFees column.
/// </summary>
public decimal NetAmount { get; set; }  
/// <summary>
/// RateType and FixedMargin are copied as text from the result row, not from the parameters table.
/// </summary>
public string RateType  { get; set;}   
public string FixedMargin  { get; set; }  
/// <summary>
/// Written by SaveAsNew but neither selected by GetRecords nor touched by SaveAsEdit, so loaded
/// records leave it null.
/// </summary>
public string SentSMS  { get; set; }
/// <summary>
/// Read from the parameters' RateForDeposits column, and not saved by either save method.
/// </summary>
public decimal Rate { get; set; }
public decimal TaxRate { get; set; }
/// <summary>
/// A label built in GetRecords, such as "Prorata As At 3". When a matching financial period is
/// found, the period's month name replaces the number.
/// </summary>
public string MethodUsed { get; private set; }

public ProcessedDividends() 
{ 
} 

	 /// <summary>
	 /// Each non-blank filter narrows the query, and with all three blank every row with a
	 /// PayrollNo is returned. ListOfAllFinancialPeriods is optional and is only used to turn
	 /// EndPeriod into a month name.
	 /// </summary>
	 public List<ProcessedDividends> GetRecords(DAL mDAL, string DBName, string EmpCode, string PayNo, string Schemecode, bool CheckDisplayDividendsWebPortalSettings = false, List<FinancialYearsAndMonths> ListOfAllFinancialPeriods = null)
    {
		   // Both LEFT JOINs match on SchemeCode alone. A scheme with more than one
		   // DividendsParameters row in that schema therefore yields one record per parameters row
		   // for each result. A missing parameters row leaves rate, tax rate and end period at
		   // their zero defaults.
		   string SelectSQLCmd = @"SELECT B.EndPeriod,B.CalculateUsingMonthlyShares,C.SchemeName,B.TaxRate,B.RateForDeposits,A.MemberNo,A.EmployerCode,A.PayrollNo,A.SchemeCode,A.Posted,January,February,March,April,May,June,July,August,September,October,November,December,A.MaximumShares,A.TotalDeposits,A.TotalShareContribution,A.DividendsEarnedOnMaximumShares,A.InterestEarnedOnDeposits,A.TotalDividendsEarnedBeforeTax,A.TotalTaxCharged,A.DividendsAfterTaxBeforeDeductingProcessingFees,A.ProcessingFees,A.DividendsEarnedAfterTaxAndProcessingFees,A.RateType,A.FixedMargin FROM " + Utils.ReplaceChars(DBName) + ".ProcessedDividends A LEFT JOIN " + Utils.ReplaceChars(DBName) + ".DividendsParameters B ON A.SchemeCode=B.SchemeCode LEFT JOIN Main.SavingSchemes C ON A.SchemeCode=C.SchemeCode WHERE A.PayrollNo IS NOT NULL ";
        if (!Utils.StringIsNullOrWhiteSpace(EmpCode))
        {
            SelectSQLCmd = SelectSQLCmd + " AND A.EmployerCode = '" + Utils.ReplaceChars(EmpCode) + "'";
        }

		  if (!Utils.StringIsNullOrWhiteSpace(PayNo))
        {
            SelectSQLCmd = SelectSQLCmd + " AND A.PayrollNo = '" + Utils.ReplaceChars(PayNo) + "'";
        }

		if (!Utils.StringIsNullOrWhiteSpace(Schemecode))
        {
            SelectSQLCmd = SelectSQLCmd + " AND A.SchemeCode = '" + Utils.ReplaceChars(Schemecode) + "'";
        }

        if (CheckDisplayDividendsWebPortalSettings)
        {
            // This tests a column of the left-joined table in WHERE, so results whose scheme has
            // no parameters row are dropped, as NULL never equals 'Y'.
            SelectSQLCmd += " AND B.DisplayOnWebPortal = 'Y'";
        }

        // Each row becomes a new instance; the calling instance's own properties are not touched.
        using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(SelectSQLCmd, "GetRecords", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ProcessedDividends.cs", 61))
        {
            List<ProcessedDividends> records = new List<ProcessedDividends>();
            foreach (DataRow dr in mDataTable.Rows)
            {
                ProcessedDividends rec = new ProcessedDividends();

                rec.MemberNo = Convert.ToString(dr["MemberNo"] == DBNull.Value ? "" : dr["MemberNo"]);
                rec.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                rec.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                rec.SchemeCode = Convert.ToString(dr["SchemeCode"] == DBNull.Value ? "" : dr["SchemeCode"]);
                rec.SchemeName = Convert.ToString(dr["SchemeName"] == DBNull.Value ? "" : dr["SchemeName"]);
                rec.Posted = Convert.ToString(dr["Posted"] == DBNull.Value ? "" : dr["Posted"]);
                // DBNull is replaced by the string "0", which Convert.ToDecimal turns into zero.
                rec.January = Convert.ToDecimal(dr["January"] == DBNull.Value ? "0" : dr["January"]);
                rec.February = Convert.ToDecimal(dr["February"] == DBNull.Value ? "0" : dr["February"]);
                rec.March = Convert.ToDecimal(dr["March"] == DBNull.Value ? "0" : dr["March"]);
                rec.April = Convert.ToDecimal(dr["April"] == DBNull.Value ? "0" : dr["April"]);
                rec.May = Convert.ToDecimal(dr["May"] == DBNull.Value ? "0" : dr["May"]);
                rec.June = Convert.ToDecimal(dr["June"] == DBNull.Value ? "0" : dr["June"]);
                rec.July = Convert.ToDecimal(dr["July"] == DBNull.Value ? "0" : dr["July"]);
                rec.August = Convert.ToDecimal(dr["August"] == DBNull.Value ? "0" : dr["August"]);
                rec.September = Convert.ToDecimal(dr["September"] == DBNull.Value ? "0" : dr["September"]);
                rec.October = Convert.ToDecimal(dr["October"] == DBNull.Value ? "0" : dr["October"]);
                rec.November = Convert.ToDecimal(dr["November"] == DBNull.Value ? "0" : dr["November"]);
                rec.December = Convert.ToDecimal(dr["December"] == DBNull.Value ? "0" : dr["December"]);
                rec.MaximumShares = Convert.ToDecimal(dr["MaximumShares"] == DBNull.Value ? "0" : dr["MaximumShares"]);
                rec.TotalDeposits = Convert.ToDecimal(dr["TotalDeposits"] == DBNull.Value ? "0" : dr["TotalDeposits"]);
                rec.TotalShareContribution = Convert.ToDecimal(dr["TotalShareContribution"] == DBNull.Value ? "0" : dr["TotalShareContribution"]);
                rec.DividendsEarnedOnMaximumShares = Convert.ToDecimal(dr["DividendsEarnedOnMaximumShares"] == DBNull.Value ? "0" : dr["DividendsEarnedOnMaximumShares"]);
                rec.InterestEarnedOnDeposits = Convert.ToDecimal(dr["InterestEarnedOnDeposits"] == DBNull.Value ? "0" : dr["InterestEarnedOnDeposits"]);
                rec.GrossAmount = Convert.ToDecimal(dr["TotalDividendsEarnedBeforeTax"] == DBNull.Value ? "0" : dr["TotalDividendsEarnedBeforeTax"]);
                rec.TotalTaxCharged = Convert.ToDecimal(dr["TotalTaxCharged"] == DBNull.Value ? "0" : dr["TotalTaxCharged"]);
                rec.DividendsAfterTaxBeforeDeductingProcessingFees = Convert.ToDecimal(dr["DividendsAfterTaxBeforeDeductingProcessingFees"] == DBNull.Value ? "0" : dr["DividendsAfterTaxBeforeDeductingProcessingFees"]);
                rec.ProcessingFees = Convert.ToDecimal(dr["ProcessingFees"] == DBNull.Value ? "0" : dr["ProcessingFees"]);
                rec.NetAmount = Convert.ToDecimal(dr["DividendsEarnedAfterTaxAndProcessingFees"] == DBNull.Value ? "0" : dr["DividendsEarnedAfterTaxAndProcessingFees"]);
                rec.RateType = Convert.ToString(dr["RateType"] == DBNull.Value ? "" : dr["RateType"]);
                rec.FixedMargin = Convert.ToString(dr["FixedMargin"] == DBNull.Value ? "" : dr["FixedMargin"]);
                rec.Rate = Convert.ToDecimal(dr["RateForDeposits"] == DBNull.Value ? "0" : dr["RateForDeposits"]);
                rec.TaxRate = Convert.ToDecimal(dr["TaxRate"] == DBNull.Value ? "0" : dr["TaxRate"]);

                // Only a case-insensitive "Y" selects the prorata label; any other value,
                // including blank, gives the closing balance label.
                string calculateUsingMonthlyShares = Convert.ToString(dr["CalculateUsingMonthlyShares"] == DBNull.Value ? "" : dr["CalculateUsingMonthlyShares"]);

                // A null EndPeriod becomes 0, which is then padded to "00".
                int EndPeriod = Convert.ToInt32(dr["EndPeriod"] == DBNull.Value ? "0" : dr["EndPeriod"]);

                string EndMonthCode = EndPeriod.ToString();

                // Pads single digits to two so the code compared with MonthID is, for example,
                // "03" for EndPeriod 3, while 12 stays "12".
                if (EndMonthCode.Length == 1)
                {
                    EndMonthCode = "0" + EndMonthCode;
                }

                // This numeric label is the fallback kept whenever no period list is given or no
                // matching period is found.
                rec.MethodUsed = Utils.EqualsIgnoreCase(calculateUsingMonthlyShares, "Y") ? "Prorata As At " + EndPeriod.ToString() :
                    "Closing Balance As At " + EndPeriod.ToString();

                // The month-name lookup runs inside a try whose catch ignores every exception, so
                // a failed lookup still adds the record with the numeric label.
                try
                {
                    if (ListOfAllFinancialPeriods != null)
                    {
                        // A period matches when both its DBName and MonthID equal the query's
                        // schema name and padded end month, ignoring case; only the first match is
                        // used.
                        List<FinancialYearsAndMonths> FilteredPeriods = ListOfAllFinancialPeriods.
                            Where(finPeriod => Utils.EqualsIgnoreCase(finPeriod.DBName, DBName) && Utils.EqualsIgnoreCase(finPeriod.MonthID, EndMonthCode)).ToList();

                        if (FilteredPeriods != null && FilteredPeriods.Count > 0)
                        {
                            FinancialYearsAndMonths finPeriod = FilteredPeriods[0];

                            rec.MethodUsed = Utils.EqualsIgnoreCase(calculateUsingMonthlyShares, "Y") ? "Prorata As At " + finPeriod.MonthName :
                        "Closing Balance As At " + finPeriod.MonthName;
                        }
                    }
                }
                catch(Exception)
                {

                }

                records.Add(rec);
            }

            return records;
        }
    }

    /// <summary>
    /// The column list and the values appended below must stay in the same order: five text fields,
    /// twelve months, ten amounts, then RateType, FixedMargin and SentSMS, thirty in all.
    /// </summary>
    public int SaveAsNew(DAL mDAL, string DBName)
    {
        // DBName picks the schema that holds the ProcessedDividends table and passes through
        // Utils.ReplaceChars like the values do.
        string SQLString = "INSERT INTO " + Utils.ReplaceChars(DBName) + ".ProcessedDividends(MemberNo,EmployerCode,PayrollNo,SchemeCode,Posted,January,February,March,April,May,June,July,August,September,October,November,December,MaximumShares,TotalDeposits,TotalShareContribution,DividendsEarnedOnMaximumShares,InterestEarnedOnDeposits,TotalDividendsEarnedBeforeTax,TotalTaxCharged,DividendsAfterTaxBeforeDeductingProcessingFees,ProcessingFees,DividendsEarnedAfterTaxAndProcessingFees,RateType,FixedMargin,SentSMS)VALUES(";

        // Blank text fields are written as SQL NULL rather than quoted.
        SQLString += (string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");
        SQLString += (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
        SQLString += (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
        SQLString += (string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',");
        SQLString += (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");

        // Decimal amounts are always quoted, after passing through a Utils.ReplaceChars overload,
        // so their SQL text is whatever that overload returns.
        SQLString += "'" + Utils.ReplaceChars(January) + "',";
        SQLString += "'" + Utils.ReplaceChars(February) + "',";
        SQLString += "'" + Utils.ReplaceChars(March) + "',";
        SQLString += "'" + Utils.ReplaceChars(April) + "',";
        SQLString += "'" + Utils.ReplaceChars(May) + "',";
        SQLString += "'" + Utils.ReplaceChars(June) + "',";
        SQLString += "'" + Utils.ReplaceChars(July) + "',";
        SQLString += "'" + Utils.ReplaceChars(August) + "',";
        SQLString += "'" + Utils.ReplaceChars(September) + "',";
        SQLString += "'" + Utils.ReplaceChars(October) + "',";
        SQLString += "'" + Utils.ReplaceChars(November) + "',";
        SQLString += "'" + Utils.ReplaceChars(December) + "',";
        SQLString += "'" + Utils.ReplaceChars(MaximumShares) + "',";
        SQLString += "'" + Utils.ReplaceChars(TotalDeposits) + "',";
        SQLString += "'" + Utils.ReplaceChars(TotalShareContribution) + "',";
        SQLString += "'" + Utils.ReplaceChars(DividendsEarnedOnMaximumShares) + "',";
        SQLString += "'" + Utils.ReplaceChars(InterestEarnedOnDeposits) + "',";
        SQLString += "'" + Utils.ReplaceChars(GrossAmount) + "',";
        SQLString += "'" + Utils.ReplaceChars(TotalTaxCharged) + "',";
        SQLString += "'" + Utils.ReplaceChars(DividendsAfterTaxBeforeDeductingProcessingFees) + "',";
        SQLString += "'" + Utils.ReplaceChars(ProcessingFees) + "',";
        SQLString += "'" + Utils.ReplaceChars(NetAmount) + "',";
        SQLString += (string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',");
        SQLString += (string.IsNullOrWhiteSpace(FixedMargin) ? "NULL," : "'" + Utils.ReplaceChars(FixedMargin) + "',");
        // The last value closes the VALUES list.
        SQLString += (string.IsNullOrWhiteSpace(SentSMS) ? "NULL)" : "'" + Utils.ReplaceChars(SentSMS) + "')");


        return mDAL.ExecuteQuery(SQLString, "SaveAsNew", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ProcessedDividends.cs", 171);
    }

    /// <summary>
    /// Returns the DAL's result for an UPDATE of every row in the schema whose employer code,
    /// payroll number and scheme code equal the three parameters.
    /// </summary>
    public int SaveAsEdit(DAL mDAL, string DBName, string EmpCode, string PayNo, string Schemecode)
    {
        // DBName picks the schema, as in SaveAsNew.
        string SQLString = " UPDATE " + Utils.ReplaceChars(DBName) + ".ProcessedDividends SET ";
        SQLString += "MemberNo=" + (string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");
        SQLString += "EmployerCode=" + (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : "'" + Utils.ReplaceChars(EmployerCode) + "',");
        SQLString += "PayrollNo=" + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + Utils.ReplaceChars(PayrollNo) + "',");
        SQLString += "SchemeCode=" + (string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',");
        SQLString += "Posted=" + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");

        // Monthly and total amounts are always written, so an edit overwrites every stored amount
        // with this instance's values, including zeros that came from DBNull on load.
        SQLString += "January='" + Utils.ReplaceChars(January) + "',";
        SQLString += "February='" + Utils.ReplaceChars(February) + "',";
        SQLString += "March='" + Utils.ReplaceChars(March) + "',";
        SQLString += "April='" + Utils.ReplaceChars(April) + "',";
        SQLString += "May='" + Utils.ReplaceChars(May) + "',";
        SQLString += "June='" + Utils.ReplaceChars(June) + "',";
        SQLString += "July='" + Utils.ReplaceChars(July) + "',";
        SQLString += "August='" + Utils.ReplaceChars(August) + "',";
        SQLString += "September='" + Utils.ReplaceChars(September) + "',";
        SQLString += "October='" + Utils.ReplaceChars(October) + "',";
        SQLString += "November='" + Utils.ReplaceChars(November) + "',";
        SQLString += "December='" + Utils.ReplaceChars(December) + "',";

        SQLString += "MaximumShares='" + Utils.ReplaceChars(MaximumShares) + "',";
        SQLString += "TotalDeposits='" + Utils.ReplaceChars(TotalDeposits) + "',";
        SQLString += "TotalShareContribution='" + Utils.ReplaceChars(TotalShareContribution) + "',";
        SQLString += "DividendsEarnedOnMaximumShares='" + Utils.ReplaceChars(DividendsEarnedOnMaximumShares) + "',";
        SQLString += "InterestEarnedOnDeposits='" + Utils.ReplaceChars(InterestEarnedOnDeposits) + "',";
        SQLString += "TotalDividendsEarnedBeforeTax='" + Utils.ReplaceChars(GrossAmount) + "',";
        SQLString += "TotalTaxCharged='" + Utils.ReplaceChars(TotalTaxCharged) + "',";
        SQLString += "DividendsAfterTaxBeforeDeductingProcessingFees='" + Utils.ReplaceChars(DividendsAfterTaxBeforeDeductingProcessingFees) + "',";
        SQLString += "ProcessingFees='" + Utils.ReplaceChars(ProcessingFees) + "',";
        SQLString += "DividendsEarnedAfterTaxAndProcessingFees='" + Utils.ReplaceChars(NetAmount) + "',";

        // Unlike the other text columns, RateType has no NULL branch and is always written quoted.
        SQLString += "RateType='" + Utils.ReplaceChars(RateType) + "',";
        // The last assignment ends with a space instead of a comma so the WHERE clause can follow.
        // SentSMS is not updated and keeps its stored value.
        SQLString += "FixedMargin=" + (string.IsNullOrWhiteSpace(FixedMargin) ? "NULL " : "'" + Utils.ReplaceChars(FixedMargin) + "' ");
           // The keys come from parameters rather than properties, so the edit can move a row to a
           // new EmployerCode, PayrollNo or SchemeCode.
           SQLString += " WHERE EmployerCode='" + Utils.ReplaceChars(EmpCode) + "' AND PayrollNo='" + Utils.ReplaceChars(PayNo) + "' AND SchemeCode ='" + Utils.ReplaceChars(Schemecode)+"'";
        return mDAL.ExecuteQuery(SQLString, "SaveAsEdit", "D:\\XTREMES\\_LantaBex.NET\\LantaBex.Common.Data\\ProcessedDividends.cs", 209);
    }
} 
} 
