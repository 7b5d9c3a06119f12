/*
 * Holds one payroll transaction for a staff member as a flat set of settable properties, with only
 * the amount typed as decimal.
 */
namespace LantaBex.Common.Data
{
    public class HRMSPayrollEntity
    {
        #region Properties

        public string PayrollNo { get; set; }
        public string IDNumber { get; set; }
        public string StaffName { get; set; }
        public string TransName { get; set; }
        public string TransType { get; set; }
        public decimal TransAmount { get; set; }
        /// <summary>
        /// Year and month are strings, so no numeric range is enforced here.
        /// </summary>
        public string YearNo { get; set; }
        public string MonthID { get; set; }
        public string LoanSerialNumber { get; set; }
        public string GLAccount { get; set; }
        public string BranchCode { get; set; }
        #endregion
    }
}
