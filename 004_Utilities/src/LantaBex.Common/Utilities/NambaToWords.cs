/*
 * Turns an int into English words by splitting off billions, millions and thousands, spelling each
 * group's count with the same routine, then adding hundreds and the last two digits.
 */
namespace LantaBex.Common.Utilities
{
    /// <summary>
    /// Writes a whole number in English words, as amounts are written on letters (1250 = One Thousand Two Hundred And Fifty).
    /// </summary>
    public static class NambaToWords
    {
        private static readonly string[] Units = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten",
            "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
        private static readonly string[] Tens = { "", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };

        public static string ToWords(int number)
        {
            if (number == 0) return Units[0];
            // Widening to long before negating keeps int.MinValue from overflowing: -2147483648
            // becomes 2147483648, which an int cannot hold.
            if (number < 0) return "Minus " + ToWords(-(long)number);
            return ToWords((long)number);
        }

        private static string ToWords(long number)
        {
            string words = "";
            // Each scale's count is spelled by recursion; 1250 gives "One Thousand", leaving 250
            // for the steps below.
            foreach (var scale in new[] { new { Size = 1000000000L, Name = "Billion" }, new { Size = 1000000L, Name = "Million" }, new { Size = 1000L, Name = "Thousand" } })
            {
                if (number / scale.Size > 0)
                {
                    words += ToWords(number / scale.Size) + " " + scale.Name + " ";
                    number %= scale.Size;
                }
            }
            if (number / 100 > 0)
            {
                words += Units[number / 100] + " Hundred ";
                number %= 100;
            }
            if (number > 0)
            {
                // "And" is added only after earlier words, so 50 is "Fifty" but 105 is "One
                // Hundred And Five".
                if (words != "") words += "And ";
                words += number < 20 ? Units[number] : Tens[number / 10] + (number % 10 > 0 ? " " + Units[number % 10] : "");
            }
            return words.Trim();
        }
    }
}
