/*
 * Extension methods that check a user-supplied database name and period code against fixed sets.
 * On a match they return the canonical value. Otherwise they throw LantaBexException, with one
 * message for every kind of failure within each method.
 */
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.WEB
{
    static class WebValidator
    {
        public static string ValidateDB(this string DBName, List<FinancialYear> years)
        {
            if (years == null)
            {
                throw new LantaBexException("Invalid Database Name");
            }

            if (Utils.StringIsNullOrWhiteSpace(DBName))
            {
                throw new LantaBexException("Invalid Database Name");
            }
            FinancialYear dbRecord = years.Find(delegate (FinancialYear objdb)
            {
                // Matching trims and ignores case, so " abc_bosa " finds "ABC_BOSA". The list's
                // own spelling is returned, not the input.
                return objdb.DBName.ToUpper().Trim() == DBName.ToUpper().Trim();
            });
            if (dbRecord == null)
            {
                throw new LantaBexException("Invalid Database Name");
            }
            return dbRecord.DBName;
        }

        public static string ValidatePeriod(this string PeriodCode)
        {
            if (Utils.StringIsNullOrWhiteSpace(PeriodCode))
            {
                throw new LantaBexException("Invalid Period Code");
            }
            // Builds "01" to "12". The match is exact, so "1", "13" and " 01" are all rejected.
            var PerMonths = Enumerable.Range(1, 12).Select(x => (x < 10) ? "0" + x.ToString() : x.ToString()).ToList();
            string validmID = PerMonths.Find(delegate (string mID)
            {
                return mID == PeriodCode;
            });

            if (Utils.StringIsNullOrWhiteSpace(validmID))
            {
                throw new LantaBexException("Invalid Period Code");
            }
            return validmID;
        }
    }
}
