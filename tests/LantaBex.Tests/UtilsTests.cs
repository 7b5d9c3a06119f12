/*
 * Unit tests for the shared helpers in Utils, SimpleAES and NambaToWords, each Fact pinning
 * concrete inputs to concrete outputs without touching the database. They fix the user date format
 * as dd/MM/yyyy, the phone number forms and how amounts are written, so a change to any of those
 * helpers shows up here first.
 */
using LantaBex.Common.Utilities;
using Xunit;

namespace LantaBex.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void ReplaceChars_KeepsValuesInsideTheirSqlString()
        {
            // Single quotes and backslashes are both doubled: O'Brien \' x becomes O''Brien \\''
            // x, and null comes back as an empty string.
            Assert.Equal("O''Brien \\\\'' x", Utils.ReplaceChars("O'Brien \\' x"));
            Assert.Equal("", Utils.ReplaceChars((string)null));
            // The decimal overload keeps two decimals, so 1234.50M gives "1234.50".
            Assert.Equal("1234.50", 1234.50M.ReplaceChars());
        }

        [Fact]
        public void UserDates_ConvertAndValidateInTheUsersFormat()
        {
            Assert.Equal("2024-02-29", Utils.ConvertUserDateToMySQL("29/02/2024"));
            // Day and month may each be written with a single digit, so 5/3/2024 still converts to
            // 2024-03-05.
            Assert.Equal("2024-03-05", "5/3/2024".ConvertUserDateToMySQL());
            Assert.Equal(Utils.MySQLDefaultDate, Utils.ConvertUserDateToMySQL(""));
            // A date that doesn't exist (31 February) and an ISO date are both rejected when
            // dd/MM/yyyy is expected.
            Assert.False(Utils.IsValidUserDate("31/02/2024", "dd/MM/yyyy"));
            Assert.False(Utils.IsValidUserDate("2024-02-01", "dd/MM/yyyy"));
            Assert.Equal("Feb-2024", Utils.ConvertUserDateToCustomFormat("29/02/2024", "dd/MM/yyyy", "MMM-yyyy"));
            Assert.True("2024-02-29".IsValidISODate());
            Assert.False("29/02/2024".IsValidISODate());
        }

        [Fact]
        public void DateComparisons_LookFromTheReferenceDate()
        {
            // The first date is the reference. A later second date counts as future, and the same
            // day counts as neither.
            Assert.True(Utils.IsFutureDate("10/12/2026", "11/12/2026", "dd/MM/yyyy"));
            Assert.False(Utils.IsFutureDate("10/12/2026", "10/12/2026", "dd/MM/yyyy"));
            Assert.True(Utils.IsPastDate("10/12/2026", "09/12/2026", "dd/MM/yyyy"));
            // An unparseable date throws LantaBexException rather than returning false.
            Assert.Throws<LantaBexException>(() => Utils.IsPastDate("10/12/2026", "not a date", "dd/MM/yyyy"));
        }

        [Fact]
        public void FutureAndMonthEndDates_FollowTheCalendar()
        {
            // Adding a month to 31 January clamps to the last day of February (the 29th in 2024),
            // and adding a year to 29 February 2024 lands on the 28th. The unit is accepted as
            // MONTH, Years or Days.
            Assert.Equal("29/02/2024", Utils.GetFutureDate("dd/MM/yyyy", "31/01/2024", "1", "MONTH"));
            Assert.Equal("28/02/2025", Utils.GetFutureDate("dd/MM/yyyy", "29/02/2024", "1", "Years"));
            Assert.Equal("10/01/2024", Utils.GetFutureDate("dd/MM/yyyy", "31/12/2023", "10", "Days"));
            Assert.Equal("29/02/2024", Utils.GetLastDateOfMonth("01/02/2024", "dd/MM/yyyy"));
            Assert.Equal("28/02/2023", Utils.GetLastDateOfMonth("01/02/2023", "dd/MM/yyyy"));
        }

        [Fact]
        public void Amounts_AreFormattedAndCheckedAsShillings()
        {
            // Output has thousands separators and two decimals.
            Assert.Equal("1,234,567.50", Utils.FormatPesa(1234567.5M));
            Assert.True(Utils.IsPositiveDecimal("0.01"));
            Assert.False(Utils.IsPositiveDecimal("0"));
            Assert.True(Utils.IsPositiveDecimalOrZero("0"));
            Assert.False(Utils.IsPositiveDecimalOrZero("-1"));
            Assert.False(Utils.IsPositiveInteger("2.5"));
            Assert.True(Utils.AmountHasDecimals(100.50M));
            // 100.00M counts as having no decimals because its fractional value is zero, even
            // though the literal carries two decimal places.
            Assert.False(Utils.AmountHasDecimals(100.00M));
        }

        [Fact]
        public void PhoneNumbers_BecomeKenyanInternationalNumbers()
        {
            // Spaces and a leading 0 or + are removed and 254 is prefixed. The same input given to
            // PhoneNoToInternational gets +254, and a number too short for either helper gives ""
            // there but throws here.
            Assert.Equal("254712345678", Utils.ConvertPhoneNoTo254("0712 345 678", true));
            Assert.Equal("254712345678", Utils.ConvertPhoneNoTo254("+254712345678", true));
            Assert.Equal("+254712345678", Utils.PhoneNoToInternational("712345678"));
            Assert.Equal("", Utils.PhoneNoToInternational("12345"));
            Assert.Throws<LantaBexException>(() => Utils.ConvertPhoneNoTo254("12345", true));
        }

        [Fact]
        public void PrevDBName_StepsBackOneFinancialYear()
        {
            // The trailing year keeps its digit count: 2026 steps to 2025, and 10 steps to 09. A
            // single-digit suffix gives "".
            Assert.Equal("BOSA2025", Utils.GetPrevDBName("BOSA", "BOSA2026"));
            Assert.Equal("BOSA09", Utils.GetPrevDBName("BOSA", "BOSA10"));
            Assert.Equal("", Utils.GetPrevDBName("BOSA", "BOSA1"));
        }

        [Fact]
        public void SimpleAES_DecryptsWhatItEncrypts()
        {
            // Uses the same key and vector as the database password stored in DBConfig.json.
            SimpleAES aes = new SimpleAES(Utils.DB_PASS_ENCRYPT_KEY, Utils.DB_PASS_ENCRYPT_VECTOR);
            string encrypted = aes.EncryptString("s3cret'pass");
            Assert.NotEqual("s3cret'pass", encrypted);
            Assert.Equal("s3cret'pass", aes.DecryptString(encrypted));
        }

        [Fact]
        public void NambaToWords_WritesAmountsInWords()
        {
            Assert.Equal("Zero", NambaToWords.ToWords(0));
            Assert.Equal("Fifteen", NambaToWords.ToWords(15));
            Assert.Equal("One Hundred And Five", NambaToWords.ToWords(105));
            Assert.Equal("One Thousand Two Hundred And Fifty", NambaToWords.ToWords(1250));
            // "And" appears only before the part below one hundred, and no hyphens are used.
            Assert.Equal("Two Million Thirty Thousand And Forty Two", NambaToWords.ToWords(2030042));
        }
    }
}
