using LantaBex.Common.Utilities;


namespace LantaBex.Common.Data
{
    /// <summary>
    /// Holds the current date and time of the selected database in several formats.
    /// </summary>
    public class ServerDateTime
    {
        /// <summary>
        /// All values are held as preformatted strings. This class does no formatting or parsing
        /// itself.
        /// </summary>
        public string DateInMySQLFormat { get; set; }
        public string DateTimeStampInMySQLFormat { get; set; }
        public string DateInUserFormat { get; set; }
        public string TimeInMySQLFormat { get; set; }
        public string Year { get; set; }
        public string MonthID { get; set; }
        public string Day { get; set; }


        public ServerDateTime()
        {
        }
    }
}
