namespace LantaBex.Common.Utilities
{
    /// <summary>
    /// The members of Utils that callers also use as extension methods ("x".ReplaceChars()). They stand apart from Utils
    /// because the files that import Utils with "using static" call the same names as plain methods, which C# does not
    /// allow for extension methods.
    /// </summary>
    public static class UtilsExtensions
    {
        public static string ReplaceChars(this string value) => Utils.ReplaceChars(value);

        public static string ReplaceChars(this decimal value) => Utils.ReplaceChars(value);

        public static bool StringIsNullOrWhiteSpace(this string value) => Utils.StringIsNullOrWhiteSpace(value);

        public static bool EqualsIgnoreCase(this string value, string other) => Utils.EqualsIgnoreCase(value, other);

        public static bool IsPositiveDecimal(this string value) => Utils.IsPositiveDecimal(value);

        public static bool IsValidISODate(this string isoDate) => Utils.IsValidISODate(isoDate);

        public static string ConvertUserDateToMySQL(this string userDate) => Utils.ConvertUserDateToMySQL(userDate);
    }
}
