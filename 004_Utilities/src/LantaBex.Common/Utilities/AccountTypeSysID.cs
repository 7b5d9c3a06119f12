namespace LantaBex.Common.Utilities
{
    //code of Main.MainAccount: the first character of an account's system code
    public static class AccountTypeSysID
    {
        public static readonly string
          ACCOUNT_TYPE_LIABILITY_SYSID = "1",
          ACCOUNT_TYPE_ASSETS_SYSID = "2",
          ACCOUNT_TYPE_EXPENDITURE_SYSID = "3",
          ACCOUNT_TYPE_INCOME_SYSID = "4";
    }
}
