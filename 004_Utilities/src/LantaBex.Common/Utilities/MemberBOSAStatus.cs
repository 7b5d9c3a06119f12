/*
 * Member status codes kept as three-digit strings, which keeps their leading zeros.
 */
namespace LantaBex.Common.Utilities
{
    //StatusCode of Main.Status
    public static class MemberBOSAStatus
    {
        public static readonly string
          MEMBER_STATUS_NONO = "001",
          MEMBER_STATUS_WITHDRAWN = "005",
          MEMBER_STATUS_DECEASED = "006";
    }
}
