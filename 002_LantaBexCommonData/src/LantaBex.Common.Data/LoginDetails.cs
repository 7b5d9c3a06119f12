/*
 * Holds who is logged in and how: staff details, member details, session data and flags for the
 * kind of login. Every value is a plain settable property except LoginIsRoot, which is worked out
 * from UserName.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class LoginDetails
    {
        public string MemberOTPInfo { get; set; }
        public string ExternalUserID { get; set; }
        public string ModuleName { get; set; }
        public string BranchCode { get; set; }
        public string StaffFullNames { get; set; }
        public string StaffAddress { get; set; }
        public string StaffPhoneNo { get; set; }
        public string StaffLastLogin { get; set; }
        public string StaffMemberNo { get; set; }
        public string StaffIDNumber { get; set; }
        public bool LoginIsStaff { get; set; }
        public bool LoginIsMember { get; set; }
        public bool LoginIsExternalUser { get; set; }
        public bool LoginIsPayroll { get; set; }
        /// <summary>
        /// Computed on each read rather than stored: true when UserName matches "root" through
        /// Utils.EqualsIgnoreCase, so it follows any later change to UserName.
        /// </summary>
        public bool LoginIsRoot { get { return Utils.EqualsIgnoreCase(UserName, "root"); } }



        public string Member_MemId { get; set; }
        public string Member_PayrollNo { get; set; }
        public string Member_EmployerCode { get; set; }
        public string Member_IDNo { get; set; }
        public string Member_FullName { get; set; }

        public string SessionID { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string UserName { get; set; } = "";

        public bool MemberLoginVerificationRequired { get; set; }

    }
}
