using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace LantaBex.Common.Utilities
{
    public static class Utils
    {
        public static readonly string MODULE_BOSA = "BOSA";

        //DBConfig.json's ServerPassword is encrypted with these; a deployment sets its own in LANTABEX_DB_PASS_KEY (32 characters) and LANTABEX_DB_PASS_VECTOR (16)
        public static readonly byte[] DB_PASS_ENCRYPT_KEY = Encoding.ASCII.GetBytes(Environment.GetEnvironmentVariable("LANTABEX_DB_PASS_KEY") ?? "LantaBexDBPassEncryptKey2019SACC");
        public static readonly byte[] DB_PASS_ENCRYPT_VECTOR = Encoding.ASCII.GetBytes(Environment.GetEnvironmentVariable("LANTABEX_DB_PASS_VECTOR") ?? "LantaBexDBVector");

        public static readonly string
          ACC_TYPE_SAVINGS_ACCOUNTS = "Savings Accounts",
          ACC_TYPE_FIXED_DEPOSITS_ACCOUNTS = "Fixed Deposits Accounts",
          ACC_TYPE_CALL_ON_DEPOSITS_ACCOUNTS = "Call On Deposits Accounts",
          ACC_TYPE_MICRO_FINANANCE_ACCOUNTS = "Micro Finance Accounts";

        public static readonly string
          MemberAccountStatus_Active = "ACTIVE",
          MemberAccountStatus_Closed = "CLOSED",
          MemberAccountStatus_Dormant = "DORMANT",
          MemberAccountStatus_Suspended = "SUSPENDED";

        //codes of Main.Status
        public static readonly string
          MemberBOSAStatus_Active = "002",
          MemberBOSAStatus_Withdrawn = "005",
          MemberBOSAStatus_Deseased = "006";

        //InterfaceName values of Main.AccountsInterface
        public static readonly string
          AI_Standing_Order_Commission_Account = "Standing Order Commission Account",
          AI_Banks = "Banks",
          AI_Cash_In_Hand = "Cash_On_Hand",
          AI_Uncleared_Cheques_Account = "Uncleared Cheques Account";

        //CommsName of Main.ExciseDutyComms
        public static readonly string strExciseDutyCommsName_StandingOrderComms = "Standing Order Comms";

        public static readonly string PATH_TO_SAVE_MEM_LOAN_APPLICATION_FILES = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LantaBex", "MemberLoanApplicationFiles");
        public static readonly bool SAVE_MEMBER_LOAN_APPLICATION_FILES_TO_DB = true;

        public static readonly string MySQLDefaultDate = "0000-00-00";

        private const string DEFAULT_USER_DATE_FORMAT = "dd/MM/yyyy";

        //Client specific switches, set from the company name (see GlobalVariables)
        public static bool bolIsSaccoBalozi, bolIsSaccoBoresha, bolIsSaccoBunge, bolIsSaccoCosmo, bolIsSaccoFenmeza,
            bolIsSaccoImarisha, bolIsSaccoIxberix, bolIsSaccoIxnoVex, bolIsSaccoIxtatec, bolIsSaccoJalvarex,
            bolIsSaccoJumuika, bolIsSaccoKiambaa, bolIsSaccoKitui, bolIsSaccoMEO, bolIsSaccoMeltabex,
            bolIsSaccoNdegeChai, bolIsSaccoPrinonor, bolIsSaccoRaltanor, bolIsSaccoSavannah, bolIsSaccoSuluhu,
            bolIsSaccoSyvevio, bolIsSaccoThamani, bolIsSaccoValvinix, bolIsSaccoZalledor, bolIsSaccoZendavio,
            bolIsSaccoZenvivel;

        #region strings and values

        /// <summary>
        /// Escapes a value for use inside the single quoted strings of the SQL the data classes build.
        /// </summary>
        public static string ReplaceChars(string value)
        {
            if (value == null) return string.Empty;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        public static string ReplaceChars(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static bool StringIsNullOrWhiteSpace(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool EqualsIgnoreCase(string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool NotEqualsIgnoreCase(string value, string other)
        {
            return !EqualsIgnoreCase(value, other);
        }

        public static string ToStringNullSafe(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string GetStringValue(object value)
        {
            return ToStringNullSafe(value).Trim();
        }

        public static string ToTitleCase(string value)
        {
            if (value == null) return string.Empty;
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(value.ToLowerInvariant());
        }

        public static string Left(string value, int length)
        {
            if (value == null) return string.Empty;
            return value.Length <= length ? value : value.Substring(0, Math.Max(length, 0));
        }

        public static string Right(string value, int length)
        {
            if (value == null) return string.Empty;
            return value.Length <= length ? value : value.Substring(value.Length - Math.Max(length, 0));
        }

        public static string FormatPesa(decimal amount)
        {
            return amount.ToString("#,##0.00", CultureInfo.InvariantCulture);
        }

        public static bool IsNumber(string value)
        {
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out _);
        }

        public static bool IsPositiveDecimal(string value)
        {
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) && d > 0M;
        }

        public static bool IsPositiveDecimalOrZero(string value)
        {
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) && d >= 0M;
        }

        public static bool IsPositiveInteger(string value)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) && i > 0;
        }

        public static bool IsPositiveIntegerOrZero(string value)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) && i >= 0;
        }

        public static bool AmountHasDecimals(decimal amount)
        {
            return decimal.Truncate(amount) != amount;
        }

        public static bool IsValidEMailAddress(string eMailAddress)
        {
            if (string.IsNullOrWhiteSpace(eMailAddress)) return false;
            try
            {
                MailAddress address = new MailAddress(eMailAddress.Trim());
                return address.Address == eMailAddress.Trim() && address.Host.Contains(".");
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns a Kenyan phone number (07.., 7.., +254.., 254..) into 254XXXXXXXXX; empty if it is not one.
        /// </summary>
        public static string ConvertPhoneNoTo254(string phoneNo, bool throwIfInvalid)
        {
            string digits = new string(ToStringNullSafe(phoneNo).Where(char.IsDigit).ToArray());
            if (digits.StartsWith("0")) digits = digits.Substring(1);
            if (digits.Length == 9) digits = "254" + digits;
            if (digits.Length == 12 && digits.StartsWith("254")) return digits;
            if (throwIfInvalid) throw new LantaBexException("Invalid Phone No " + phoneNo);
            return string.Empty;
        }

        public static string PhoneNoToInternational(string phoneNo)
        {
            string strPhoneNo = ConvertPhoneNoTo254(phoneNo, false);
            return strPhoneNo.Length == 0 ? string.Empty : "+" + strPhoneNo;
        }

        public static string GeneratePassword()
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
            byte[] bytes = new byte[8];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return new string(bytes.Select(b => chars[b % chars.Length]).ToArray());
        }

        public static string GenerateGuid()
        {
            return Guid.NewGuid().ToString();
        }

        public static string GenerateRandomNumber()
        {
            return GenerateRandomSecureNumber(10);
        }

        public static string GenerateRandomSecureNumber(int length)
        {
            byte[] bytes = new byte[length];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return new string(bytes.Select(b => (char)('0' + b % 10)).ToArray());
        }

        public static string GetMd5Hash(MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
            StringBuilder sBuilder = new StringBuilder();
            foreach (byte b in data) sBuilder.Append(b.ToString("x2"));
            return sBuilder.ToString();
        }

        public static List<TKey> FindDuplicates<T, TKey>(IEnumerable<T> items, Func<T, TKey> keySelector)
        {
            return items.GroupBy(keySelector).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
        }

        #endregion

        #region dates

        private static bool TryParseUserDate(string userDate, string userDateFormat, out DateTime date)
        {
            string format = string.IsNullOrWhiteSpace(userDateFormat) ? DEFAULT_USER_DATE_FORMAT : userDateFormat;
            string[] formats = { format, format.Replace("dd", "d").Replace("MM", "M") };
            return DateTime.TryParseExact(ToStringNullSafe(userDate).Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        private static DateTime ParseUserDate(string userDate, string userDateFormat)
        {
            if (!TryParseUserDate(userDate, userDateFormat, out DateTime date)) throw new LantaBexException("Invalid Date " + userDate);
            return date;
        }

        /// <summary>
        /// Converts a date in the user's format (dd/MM/yyyy) to yyyy-MM-dd; MySQLDefaultDate if it is not a date.
        /// </summary>
        public static string ConvertUserDateToMySQL(string userDate, string userDateFormat = DEFAULT_USER_DATE_FORMAT)
        {
            return TryParseUserDate(userDate, userDateFormat, out DateTime date) ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : MySQLDefaultDate;
        }

        /// <summary>
        /// Converts a date in the user's format (dd/MM/yyyy) to yyyy-MM-dd; other text, such as a date already in yyyy-MM-dd, is returned as it is.
        /// </summary>
        public static string ConvertUserDateToMySQLIfUserDate(string date)
        {
            return TryParseUserDate(date, DEFAULT_USER_DATE_FORMAT, out DateTime parsed) ? parsed.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : date;
        }

        public static string ConvertUserDateToCustomFormat(string userDate, string userDateFormat, string customFormat)
        {
            return ParseUserDate(userDate, userDateFormat).ToString(customFormat, CultureInfo.InvariantCulture);
        }

        public static DateTime ConvertISODateToDateType(string isoDate)
        {
            return DateTime.Parse(isoDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        public static string ConvertISODateToUserFormatDateOnly(DateTime date, string userDateFormat)
        {
            return date.ToString(string.IsNullOrWhiteSpace(userDateFormat) ? DEFAULT_USER_DATE_FORMAT : userDateFormat, CultureInfo.InvariantCulture);
        }

        public static bool IsValidUserDate(string userDate, string userDateFormat)
        {
            return TryParseUserDate(userDate, userDateFormat, out _);
        }

        public static bool IsValidISODate(string isoDate)
        {
            return DateTime.TryParse(isoDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out _)
                && ToStringNullSafe(isoDate).Length >= 10 && isoDate[4] == '-' && isoDate[7] == '-';
        }

        /// <summary>
        /// True when dateToCheck is later than referenceDate (both in the user's format).
        /// </summary>
        public static bool IsFutureDate(string referenceDate, string dateToCheck, string userDateFormat)
        {
            return ParseUserDate(dateToCheck, userDateFormat) > ParseUserDate(referenceDate, userDateFormat);
        }

        /// <summary>
        /// True when dateToCheck is earlier than referenceDate (both in the user's format).
        /// </summary>
        public static bool IsPastDate(string referenceDate, string dateToCheck, string userDateFormat)
        {
            return ParseUserDate(dateToCheck, userDateFormat) < ParseUserDate(referenceDate, userDateFormat);
        }

        /// <summary>
        /// The date that lies duration units (Years, Months, Weeks or Days) after startDate, in the user's format.
        /// </summary>
        public static string GetFutureDate(string userDateFormat, string startDate, string duration, string durationType)
        {
            DateTime date = ParseUserDate(startDate, userDateFormat);
            int intDuration = Convert.ToInt32(Convert.ToDecimal(duration, CultureInfo.InvariantCulture));
            string type = ToStringNullSafe(durationType).Trim().ToUpperInvariant();
            if (type.StartsWith("Y")) date = date.AddYears(intDuration);
            else if (type.StartsWith("M")) date = date.AddMonths(intDuration);
            else if (type.StartsWith("W")) date = date.AddDays(7 * intDuration);
            else if (type.StartsWith("D")) date = date.AddDays(intDuration);
            else throw new LantaBexException("Invalid Duration Type " + durationType);
            return ConvertISODateToUserFormatDateOnly(date, userDateFormat);
        }

        public static string GetLastDateOfMonth(string userDate, string userDateFormat)
        {
            DateTime date = ParseUserDate(userDate, userDateFormat);
            return ConvertISODateToUserFormatDateOnly(new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month)), userDateFormat);
        }

        /// <summary>
        /// The name of the previous financial year's database: the module's database names end in the year's number
        /// (BOSA2024 -> BOSA2023). Empty where there is no previous one.
        /// </summary>
        public static string GetPrevDBName(string moduleName, string dbName)
        {
            string name = ToStringNullSafe(dbName);
            string digits = new string(name.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            if (digits.Length == 0 || !name.StartsWith(ToStringNullSafe(moduleName), StringComparison.OrdinalIgnoreCase)) return string.Empty;
            long prev = long.Parse(digits, CultureInfo.InvariantCulture) - 1;
            if (prev < 1) return string.Empty;
            return name.Substring(0, name.Length - digits.Length) + prev.ToString(CultureInfo.InvariantCulture).PadLeft(digits.Length, '0');
        }

        #endregion

        #region environment

        public static bool IsDebugMode()
        {
#if DEBUG
            return true;
#else
            return false;
#endif
        }

        public static string CurrentComputerName
        {
            get { return Environment.MachineName; }
        }

        public static int GetLineNumber([CallerLineNumber] int lineNumber = 0)
        {
            return lineNumber;
        }

        public static string GetSourcePath([CallerFilePath] string sourceFilePath = "")
        {
            return sourceFilePath;
        }

        #endregion
    }
}
