/*
 * Carries the schema name, period code, document number, type, date text and amount of a teller
 * transaction, with no logic of its own.
 */
using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
    public class TellerTransactionResult
    {
       public string DBName { get; set; }
       public string PeriodCode { get; set; }
        public string DocNo { get; set; }
        public string TransType { get; set; }
        public string TransDate { get; set; }
        public decimal TransAmount { get; set; }

        public TellerTransactionResult() 
        { 
        } 
    }
}
