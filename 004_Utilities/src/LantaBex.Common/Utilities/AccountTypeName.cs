/*
 * Names of the four main account types; each matches by suffix a code in AccountTypeSysID, and the
 * EXPENDITURE field holds "EXPENSE".
 */
namespace LantaBex.Common.Utilities
{
    //name of Main.MainAccount
    public static class AccountTypeName
    {
        public static readonly string
          ACCOUNT_TYPE_LIABILITY_NAME = "LIABILITY",
          ACCOUNT_TYPE_ASSETS_NAME = "ASSETS",
          ACCOUNT_TYPE_EXPENDITURE_NAME = "EXPENSE",
          ACCOUNT_TYPE_INCOME_NAME = "INCOME";
    }
}
