/*
 * Plain data holder for a teller end-of-day report: posting details, system balance, denomination
 * lines, their total and the difference between them, mostly as strings.
 */
using System.Collections.Generic;

namespace LantaBex.Common.Data
{
    public class TellerEODReport{

        public string EODDate { get; set; }
        public string TellerName { get; set; }
        public string TellerAccount { get; set; }
        public string PostedBy { get; set; }
        public string PostDay { get; set; }
        public string SysBal { get; set; }
        public List<Denominations> EODDenominations = new List<Denominations>();
        public string DenominationTotal { get; set; }
        public string SysBalDenominationDiff { get; set; }
}
}
