/*
 * Holds a document number paired with a plain result string.
 */
namespace LantaBex.Common.Data
{
    public class TransactionsPostResults
    {

        public string DocNo { get; set; }
        public string Result { get; set; }

        public TransactionsPostResults() { }


    }
}
