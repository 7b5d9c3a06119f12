/*
 * Loads, inserts, updates and deletes rows of the DividendsParameters table, one row of settings
 * per scheme code, with every setting held as a string. GetRecords and Delete act on the schema
 * named by DBName, while SaveAsNew and SaveAsEdit always write to Main.DividendsParameters. The
 * reads map NULL to an empty string, except DisplayOnWebPortal, which becomes "Y". The writes map
 * blank strings back to NULL, again except DisplayOnWebPortal, which is written as 'Y'. The flag
 * therefore never reads or writes as empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Each instance mirrors one scheme's row. SchemeCode is the key that SaveAsEdit and Delete
    /// match on.
    /// </summary>
    public class DividendsParameters
    {
        public String DisplayOnWebPortal { get; set; }
        public String CalculateUsingMonthlyShares { get; set; }
        public String UseBothSharesAndDeposits { get; set; }
        public String MaximumShares { get; set; }
        public String AmountPerShare { get; set; }
        public String RatePerShare { get; set; }
        public String RateForDeposits { get; set; }
        public String ProcessingFees { get; set; }
        public String TaxRate { get; set; }
        public String ProcessingFeesGL_Acc { get; set; }
        public String TaxGL_Acc { get; set; }
        public String CreditSharesForNet { get; set; }
        public String AmountToCreditShares { get; set; }
        public String DoNotChargeProcessingFees { get; set; }
        public String NetAmountNotToChargeProcessingFees { get; set; }
        public String SchemeCode { get; set; }
        public String MinimumMembership { get; set; }
        public String RateType { get; set; }
        public String FixedMargin { get; set; }
        public String Capitalize { get; set; }
        public String CapitalizeRate { get; set; }
        public String CapitalizeToScheme { get; set; }
        public String EndPeriod { get; set; }

        public DividendsParameters() { }

        /// <summary>
        /// Returns every row with a scheme code, or only the rows for schemeCode when it is
        /// non-blank. Each row becomes a new object, and no match gives an empty list.
        /// </summary>
        public List<DividendsParameters> GetRecords(DAL mDAL,String DBName,String schemeCode)
        {
            // Rows with a NULL SchemeCode are never returned, since nothing else could select
            // them.
            String query = "SELECT DisplayOnWebPortal,CalculateUsingMonthlyShares,UseBothSharesAndDeposits,MaximumShares,AmountPerShare,RatePerShare,RateForDeposits,ProcessingFees,TaxRate,ProcessingFeesGL_Acc,TaxGL_Acc,CreditSharesForNet,AmountToCreditShares,DoNotChargeProcessingFees,NetAmountNotToChargeProcessingFees,SchemeCode,MinimumMembership,RateType,FixedMargin,Capitalize,CapitalizeRate,CapitalizeToScheme,EndPeriod FROM " + Utils.ReplaceChars(DBName) + ".DividendsParameters WHERE SchemeCode IS NOT NULL ";

            if (Utils.StringIsNullOrWhiteSpace(schemeCode) == false)
            {
                query = query + " AND SchemeCode='" + Utils.ReplaceChars(schemeCode) + "'";
            }

            // The DataTable is disposed when the block ends. The returned objects hold only copied
            // strings and do not depend on it.
            using (DataTable dataTable = mDAL.GetRecordsAsDataTable(query))
            {
                List<DividendsParameters> records = new List<DividendsParameters>();
                foreach(DataRow dataRow in dataTable.Rows)
                {
                    DividendsParameters record = new DividendsParameters();
                    // A NULL DisplayOnWebPortal reads as "Y", the same default SaveAsNew and
                    // SaveAsEdit write for a blank value. An unset flag therefore behaves as "Y"
                    // throughout.
                    record.DisplayOnWebPortal = Convert.ToString(dataRow["DisplayOnWebPortal"] == DBNull.Value ? "Y" : dataRow["DisplayOnWebPortal"]);
                    record.CalculateUsingMonthlyShares = Convert.ToString(dataRow["CalculateUsingMonthlyShares"] == DBNull.Value ? "" : dataRow["CalculateUsingMonthlyShares"]);
                    record.UseBothSharesAndDeposits = Convert.ToString(dataRow["UseBothSharesAndDeposits"] == DBNull.Value ? "" : dataRow["UseBothSharesAndDeposits"]);
                    record.MaximumShares = Convert.ToString(dataRow["MaximumShares"] == DBNull.Value ? "" : dataRow["MaximumShares"]);
                    record.AmountPerShare = Convert.ToString(dataRow["AmountPerShare"] == DBNull.Value ? "" : dataRow["AmountPerShare"]);
                    record.RatePerShare = Convert.ToString(dataRow["RatePerShare"] == DBNull.Value ? "" : dataRow["RatePerShare"]);
                    record.RateForDeposits = Convert.ToString(dataRow["RateForDeposits"] == DBNull.Value ? "" : dataRow["RateForDeposits"]);
                    record.ProcessingFees = Convert.ToString(dataRow["ProcessingFees"] == DBNull.Value ? "" : dataRow["ProcessingFees"]);
                    record.TaxRate = Convert.ToString(dataRow["TaxRate"] == DBNull.Value ? "" : dataRow["TaxRate"]);
                    record.ProcessingFeesGL_Acc = Convert.ToString(dataRow["ProcessingFeesGL_Acc"] == DBNull.Value ? "" : dataRow["ProcessingFeesGL_Acc"]);
                    record.TaxGL_Acc = Convert.ToString(dataRow["TaxGL_Acc"] == DBNull.Value ? "" : dataRow["TaxGL_Acc"]);
                    record.CreditSharesForNet = Convert.ToString(dataRow["CreditSharesForNet"] == DBNull.Value ? "" : dataRow["CreditSharesForNet"]);
                    record.AmountToCreditShares = Convert.ToString(dataRow["AmountToCreditShares"] == DBNull.Value ? "" : dataRow["AmountToCreditShares"]);
                    record.DoNotChargeProcessingFees = Convert.ToString(dataRow["DoNotChargeProcessingFees"] == DBNull.Value ? "" : dataRow["DoNotChargeProcessingFees"]);
                    record.NetAmountNotToChargeProcessingFees = Convert.ToString(dataRow["NetAmountNotToChargeProcessingFees"] == DBNull.Value ? "" : dataRow["NetAmountNotToChargeProcessingFees"]);
                    record.SchemeCode = Convert.ToString(dataRow["SchemeCode"] == DBNull.Value ? "" : dataRow["SchemeCode"]);
                    record.MinimumMembership = Convert.ToString(dataRow["MinimumMembership"] == DBNull.Value ? "" : dataRow["MinimumMembership"]);
                    record.RateType = Convert.ToString(dataRow["RateType"] == DBNull.Value ? "" : dataRow["RateType"]);
                    record.FixedMargin = Convert.ToString(dataRow["FixedMargin"] == DBNull.Value ? "" : dataRow["FixedMargin"]);
                    record.Capitalize = Convert.ToString(dataRow["Capitalize"] == DBNull.Value ? "" : dataRow["Capitalize"]);
                    record.CapitalizeRate = Convert.ToString(dataRow["CapitalizeRate"] == DBNull.Value ? "" : dataRow["CapitalizeRate"]);
                    record.CapitalizeToScheme = Convert.ToString(dataRow["CapitalizeToScheme"] == DBNull.Value ? "" : dataRow["CapitalizeToScheme"]);
                    record.EndPeriod = Convert.ToString(dataRow["EndPeriod"] == DBNull.Value ? "" : dataRow["EndPeriod"]);

                    records.Add(record);
                }
                return records;
            }
        }

        /// <summary>
        /// Inserts this object as a new row and returns the result of mDAL.ExecuteQuery. Unlike
        /// GetRecords there is no DBName argument, so the row always goes into the Main schema.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // The column list starts with CalculateUsingMonthlyShares and then DisplayOnWebPortal,
            // the reverse of the SELECT order. The value lines below follow this list, not the
            // property order.
            String query = "INSERT INTO Main.DividendsParameters"
                          + "(CalculateUsingMonthlyShares,DisplayOnWebPortal,UseBothSharesAndDeposits,MaximumShares,AmountPerShare,RatePerShare,RateForDeposits,ProcessingFees,TaxRate,ProcessingFeesGL_Acc,TaxGL_Acc,CreditSharesForNet,AmountToCreditShares,DoNotChargeProcessingFees,NetAmountNotToChargeProcessingFees,SchemeCode,MinimumMembership,RateType,FixedMargin,Capitalize,CapitalizeRate,CapitalizeToScheme,EndPeriod)"
                          + "VALUES(";

            query += string.IsNullOrWhiteSpace(CalculateUsingMonthlyShares) ? "NULL," : "'" + Utils.ReplaceChars(CalculateUsingMonthlyShares) + "',";
            // A blank flag is written as 'Y' instead of NULL, so a new row never leaves
            // DisplayOnWebPortal empty.
            query += string.IsNullOrWhiteSpace(DisplayOnWebPortal) ? "'Y'," : "'" + Utils.ReplaceChars(DisplayOnWebPortal) + "',";
            query += string.IsNullOrWhiteSpace(UseBothSharesAndDeposits) ? "NULL," : "'" + Utils.ReplaceChars(UseBothSharesAndDeposits) + "',";
            query += string.IsNullOrWhiteSpace(MaximumShares) ? "NULL," : "'" + Utils.ReplaceChars(MaximumShares) + "',";
            query += string.IsNullOrWhiteSpace(AmountPerShare) ? "NULL," : "'" + Utils.ReplaceChars(AmountPerShare) + "',";
            query += string.IsNullOrWhiteSpace(RatePerShare) ? "NULL," : "'" + Utils.ReplaceChars(RatePerShare) + "',";
            query += string.IsNullOrWhiteSpace(RateForDeposits) ? "NULL," : "'" + Utils.ReplaceChars(RateForDeposits) + "',";
            query += string.IsNullOrWhiteSpace(ProcessingFees) ? "NULL," : "'" + Utils.ReplaceChars(ProcessingFees) + "',";
            query += string.IsNullOrWhiteSpace(TaxRate) ? "NULL," : "'" + Utils.ReplaceChars(TaxRate) + "',";
            query += string.IsNullOrWhiteSpace(ProcessingFeesGL_Acc) ? "NULL," : "'" + Utils.ReplaceChars(ProcessingFeesGL_Acc) + "',";
            query += string.IsNullOrWhiteSpace(TaxGL_Acc) ? "NULL," : "'" + Utils.ReplaceChars(TaxGL_Acc) + "',";
            query += string.IsNullOrWhiteSpace(CreditSharesForNet) ? "NULL," : "'" + Utils.ReplaceChars(CreditSharesForNet) + "',";
            query += string.IsNullOrWhiteSpace(AmountToCreditShares) ? "NULL," : "'" + Utils.ReplaceChars(AmountToCreditShares) + "',";
            query += string.IsNullOrWhiteSpace(DoNotChargeProcessingFees) ? "NULL," : "'" + Utils.ReplaceChars(DoNotChargeProcessingFees) + "',";
            query += string.IsNullOrWhiteSpace(NetAmountNotToChargeProcessingFees) ? "NULL," : "'" + Utils.ReplaceChars(NetAmountNotToChargeProcessingFees) + "',";
            query += string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',";
            query += string.IsNullOrWhiteSpace(MinimumMembership) ? "NULL," : "'" + Utils.ReplaceChars(MinimumMembership) + "',";
            query += string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',";
            query += string.IsNullOrWhiteSpace(FixedMargin) ? "NULL," : "'" + Utils.ReplaceChars(FixedMargin) + "',";
            query += string.IsNullOrWhiteSpace(Capitalize) ? "NULL," : "'" + Utils.ReplaceChars(Capitalize) + "',";
            query += string.IsNullOrWhiteSpace(CapitalizeRate) ? "NULL," : "'" + Utils.ReplaceChars(CapitalizeRate) + "',";
            query += string.IsNullOrWhiteSpace(CapitalizeToScheme) ? "NULL," : "'" + Utils.ReplaceChars(CapitalizeToScheme) + "',";
            // The final value closes the VALUES parenthesis, and every other value ends with a
            // comma.
            query += string.IsNullOrWhiteSpace(EndPeriod) ? "NULL)" : "'" + Utils.ReplaceChars(EndPeriod) + "')";

            return mDAL.ExecuteQuery(query);
        }

        /// <summary>
        /// Rewrites every setting of the Main row or rows whose SchemeCode equals RefSchemeCode. A
        /// blank property clears its column to NULL rather than leaving the stored value.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,String RefSchemeCode)
        {
            String query = " UPDATE Main.DividendsParameters SET ";

            query = query + "CalculateUsingMonthlyShares=" + (string.IsNullOrWhiteSpace(CalculateUsingMonthlyShares) ? "NULL," : "'" + Utils.ReplaceChars(CalculateUsingMonthlyShares) + "',");
            // The same 'Y' default as SaveAsNew applies here, so editing a record whose flag is
            // blank sets it to 'Y'.
            query = query + "DisplayOnWebPortal=" + (string.IsNullOrWhiteSpace(DisplayOnWebPortal) ? "'Y'," : "'" + Utils.ReplaceChars(DisplayOnWebPortal) + "',");
            query = query + "UseBothSharesAndDeposits=" + (string.IsNullOrWhiteSpace(UseBothSharesAndDeposits) ? "NULL," : "'" + Utils.ReplaceChars(UseBothSharesAndDeposits) + "',");
            query = query + "MaximumShares=" + (string.IsNullOrWhiteSpace(MaximumShares) ? "NULL," : "'" + Utils.ReplaceChars(MaximumShares) + "',");
            query = query + "AmountPerShare=" + (string.IsNullOrWhiteSpace(AmountPerShare) ? "NULL," : "'" + Utils.ReplaceChars(AmountPerShare) + "',");
            query = query + "RatePerShare=" + (string.IsNullOrWhiteSpace(RatePerShare) ? "NULL," : "'" + Utils.ReplaceChars(RatePerShare) + "',");
            query = query + "RateForDeposits=" + (string.IsNullOrWhiteSpace(RateForDeposits) ? "NULL," : "'" + Utils.ReplaceChars(RateForDeposits) + "',");
            query = query + "ProcessingFees=" + (string.IsNullOrWhiteSpace(ProcessingFees) ? "NULL," : "'" + Utils.ReplaceChars(ProcessingFees) + "',");
            query = query + "TaxRate=" + (string.IsNullOrWhiteSpace(TaxRate) ? "NULL," : "'" + Utils.ReplaceChars(TaxRate) + "',");
            query = query + "ProcessingFeesGL_Acc=" + (string.IsNullOrWhiteSpace(ProcessingFeesGL_Acc) ? "NULL," : "'" + Utils.ReplaceChars(ProcessingFeesGL_Acc) + "',");
            query = query + "TaxGL_Acc=" + (string.IsNullOrWhiteSpace(TaxGL_Acc) ? "NULL," : "'" + Utils.ReplaceChars(TaxGL_Acc) + "',");
            query = query + "CreditSharesForNet=" + (string.IsNullOrWhiteSpace(CreditSharesForNet) ? "NULL," : "'" + Utils.ReplaceChars(CreditSharesForNet) + "',");
            query = query + "AmountToCreditShares=" + (string.IsNullOrWhiteSpace(AmountToCreditShares) ? "NULL," : "'" + Utils.ReplaceChars(AmountToCreditShares) + "',");
            query = query + "DoNotChargeProcessingFees=" + (string.IsNullOrWhiteSpace(DoNotChargeProcessingFees) ? "NULL," : "'" + Utils.ReplaceChars(DoNotChargeProcessingFees) + "',");
            query = query + "NetAmountNotToChargeProcessingFees=" + (string.IsNullOrWhiteSpace(NetAmountNotToChargeProcessingFees) ? "NULL," : "'" + Utils.ReplaceChars(NetAmountNotToChargeProcessingFees) + "',");
            // SchemeCode is set from the property while the row is found by RefSchemeCode. Passing
            // the old code as RefSchemeCode and a new one in SchemeCode renames the scheme.
            query = query + "SchemeCode=" + (string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',");
            query = query + "MinimumMembership=" + (string.IsNullOrWhiteSpace(MinimumMembership) ? "NULL," : "'" + Utils.ReplaceChars(MinimumMembership) + "',");
            query = query + "RateType=" + (string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',");
            query = query + "FixedMargin=" + (string.IsNullOrWhiteSpace(FixedMargin) ? "NULL," : "'" + Utils.ReplaceChars(FixedMargin) + "',");
            query = query + "Capitalize=" + (string.IsNullOrWhiteSpace(Capitalize) ? "NULL," : "'" + Utils.ReplaceChars(Capitalize) + "',");
            query = query + "CapitalizeRate=" + (string.IsNullOrWhiteSpace(CapitalizeRate) ? "NULL," : "'" + Utils.ReplaceChars(CapitalizeRate) + "',");
            query = query + "CapitalizeToScheme=" + (string.IsNullOrWhiteSpace(CapitalizeToScheme) ? "NULL," : "'" + Utils.ReplaceChars(CapitalizeToScheme) + "',");
            query = query + "EndPeriod=" + (string.IsNullOrWhiteSpace(EndPeriod) ? "NULL" : "'" + Utils.ReplaceChars(EndPeriod) + "'");
            
            // RefSchemeCode is not checked for blank here, unlike the guard in Delete.
            query = query + " WHERE SchemeCode='" + Utils.ReplaceChars(RefSchemeCode) + "'";

            return mDAL.ExecuteQuery(query);
        }

        /// <summary>
        /// Removes every DividendsParameters row for one scheme in the DBName schema and returns
        /// the result of mDAL.ExecuteQuery.
        /// </summary>
        public int Delete(DAL mDAL, String DBName, String schemeCode)
        {
            // A null, empty or whitespace-only scheme code throws before any SQL is built, so this
            // method always deletes by a given code.
            if (Utils.StringIsNullOrWhiteSpace(schemeCode))
            {
                throw new Exception("Scheme Code must be specified");
            }

            String query = "DELETE FROM " + Utils.ReplaceChars(DBName) + ".DividendsParameters WHERE SchemeCode='" + Utils.ReplaceChars(schemeCode) + "'";
            return mDAL.ExecuteQuery(query);
        }
    }
}
