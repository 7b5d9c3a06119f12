/*
 * Maps named interface accounts to ledger codes through the Main.AccountsInterface table, keyed in
 * practice by interface name and module. Each instance mirrors one row. GetRecords builds a list
 * of instances from an optionally filtered query, and SaveAsNew inserts the current property
 * values as a new row. SaveAsEdit overwrites the row found by a name and module pair, and the
 * string constants supply interface names for that key and for the filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AccountsInterface
    {
        public String RecID { get; set; }
        public String InterfaceName { get; set; }
        public String ModuleName { get; set; }
        public String UserCode { get; set; }
        public String SysCode { get; set; }

        /// <summary>
        /// The constant's value, not its member name, is compared with the InterfaceName column, so
        /// values such as "Cash_On_Hand" and "Treasur_Account" are matched character for character.
        /// </summary>
        public const String AccountsInterface_Cash_On_Hand = "Cash_On_Hand";
        public const String AccountsInterface_Petty_Cash = "Petty Cash";
        public const String AccountsInterface_Share_Capital = "Share Capital";
        public const String AccountsInterface_Remitances_To_Non_Members = "Remitances To Non Members";
        public const String AccountsInterface_Dividends_Payable = "Dividends Payable";
        public const String AccountsInterface_Interest_On_Deposit = "Interest On Deposit";
        public const String AccountsInterface_Suspence = "Suspence";
        public const String AccountsInterface_Surplus_And_Loss_BF = "Surplus And Loss BF";
        public const String AccountsInterface_Banks = "Banks";
        public const String AccountsInterface_PRD_Receivables = "PRD Receivables";
        public const String AccountsInterface_Shares_From_Members = "Shares From Members";
        public const String AccountsInterface_Commission_On_Withdrawal = "Commission On Withdrawal";
        public const String AccountsInterface_Commission_On_Lost_Card_Account = "Commission On Lost Card Account";
        public const String AccountsInterface_Entrance_Fee_Account = "Entrance Fee Account";
        public const String AccountsInterface_Commission_on_EFT_Transactions = "Commission on EFT Transactions";
        public const String AccountsInterface_Accrued_Charged_Interest = "Accrued Charged Interest";
        public const String AccountsInterface_Default_Bank_Account = "Default Bank Account";
        public const String AccountsInterface_Insurance_Receivable_Account = "Insurance Receivable Account";
        public const String AccountsInterface_Commission_on_Auto_loan_Bridging = "Commission on Auto loan/ Bridging";
        public const String AccountsInterface_Salary_Credit_Advice_Control_Account = "Salary Credit Advice Control Account";
        public const String AccountsInterface_FOSA_Default_Bank = "FOSA Default Bank";
        public const String AccountsInterface_Treasury_Account = "Treasur_Account";
        public const String AccountsInterface_Standing_Order_Commission_Account = "Standing Order Commission Account";
        public const String AccountsInterface_Customers_Loan_Control_Account = "Customers Loan Control Account";
        public const String AccountsInterface_Uncleared_Cheques_Account = "Uncleared Cheques Account";
        public const String AccountsInterface_Foreign_Cash_Deposit_Commission_Account = "Foreign Cash Deposit Commission Account";
        public const String AccountsInterface_Default_Loan_Disbursement_Account = "Default Loan Disbursement Account";
        public const String AccountsInterface_PRD_Reconciliation_Account = "PRD Reconciliation Account";
        public const String AccountsInterface_Commission_on_Share_top_up_by_loan = "Commission on Share top-up by loan";
        public const String AccountsInterface_Commission_on_Loan_Re_Schedule = "Commission on Loan Re - Schedule";
        public const String AccountsInterface_Micro_Finance_Receivables = "Micro Finance Receivables";
        public const String AccountsInterface_Cheque_Bankings_Control_AC = "Cheque Bankings Control A/C";
        
        public AccountsInterface() { }

        
        /// <summary>
        /// Both filters are optional: a blank argument adds no condition, so two blanks return
        /// every row with a non-null InterfaceName. _ClassCode is matched against the ModuleName
        /// column, and an empty list, not null, comes back when nothing matches.
        /// </summary>
        public List<AccountsInterface> GetRecords(DAL mDAL, string _InterfaceName, string _ClassCode)
        {
            var SQL = "SELECT RecID,InterfaceName,ModuleName,UserCode,SysCode FROM Main.AccountsInterface WHERE InterfaceName IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(_InterfaceName))
            {
                SQL += " AND InterfaceName='" + Utils.ReplaceChars(_InterfaceName) + "' ";
            }

            if (!Utils.StringIsNullOrWhiteSpace(_ClassCode))
            {
                SQL += " AND ModuleName='" + Utils.ReplaceChars(_ClassCode) + "' ";
            }

            using (DataTable accountsInterfacedataTable = mDAL.GetRecordsAsDataTable(SQL))
            {
                List<AccountsInterface> accountsInterfaceList = new List<AccountsInterface>();
                // NULL columns become empty strings, so a property reads "" rather than null for a
                // missing value.
                foreach (DataRow dr in accountsInterfacedataTable.Rows)
                {
                    AccountsInterface accountsInterface = new AccountsInterface();
                    accountsInterface.RecID = Convert.ToString(dr["RecID"] == DBNull.Value ? "" : dr["RecID"]);
                    accountsInterface.InterfaceName = Convert.ToString(dr["InterfaceName"] == DBNull.Value ? "" : dr["InterfaceName"]);
                    accountsInterface.ModuleName = Convert.ToString(dr["ModuleName"] == DBNull.Value ? "" : dr["ModuleName"]);
                    accountsInterface.UserCode = Convert.ToString(dr["UserCode"] == DBNull.Value ? "" : dr["UserCode"]);
                    accountsInterface.SysCode = Convert.ToString(dr["SysCode"] == DBNull.Value ? "" : dr["SysCode"]);
                    accountsInterfaceList.Add(accountsInterface);
                }

                return accountsInterfaceList;
            }
        }

        /// <summary>
        /// RecID is left out of the insert, so the instance's RecID is ignored and not updated
        /// afterwards. A blank or whitespace property is written as SQL NULL, e.g. a ModuleName of
        /// "  " becomes NULL. The method returns whatever mDAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL) {


            var querySave = "INSERT INTO Main.AccountsInterface(InterfaceName,ModuleName,UserCode,SysCode)VALUES(";
            querySave += String.IsNullOrWhiteSpace(InterfaceName) ? "NULL," : ("'" + Utils.ReplaceChars(InterfaceName) + "',");
            querySave += String.IsNullOrWhiteSpace(ModuleName) ? "NULL," : ("'" + Utils.ReplaceChars(ModuleName) + "',") ;
            querySave += String.IsNullOrWhiteSpace(UserCode) ? "NULL," : ("'" + Utils.ReplaceChars(UserCode) + "',");
            // The last value closes the VALUES list with a parenthesis instead of a comma.
            querySave += (String.IsNullOrWhiteSpace(SysCode) ? "NULL)" : "'" + Utils.ReplaceChars(SysCode) + "')");
            
            return mDAL.ExecuteQuery(querySave);
        }

        /// <summary>
        /// The target row is chosen by _InterfaceName and by _ClassCode matched to ModuleName, not
        /// by RecID. All five columns are overwritten from the properties, so an edit can also
        /// change the key itself, and every row sharing that pair is updated.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string _InterfaceName, string _ClassCode) {


            var queryEdit = " UPDATE Main.AccountsInterface SET ";
            // RecID is written too, so a blank RecID property sets that column to NULL. Each
            // assignment except SysCode ends in a comma to join the SET list, e.g. InterfaceName
            // "Banks" with a blank ModuleName gives InterfaceName='Banks',ModuleName=NULL,.
            queryEdit += "RecID=" +(String.IsNullOrWhiteSpace(RecID) ? "NULL," :("'" +  Utils.ReplaceChars(RecID) + "',")) ;
            queryEdit += "InterfaceName=" + (String.IsNullOrWhiteSpace(InterfaceName) ? "NULL," : ("'" + Utils.ReplaceChars(InterfaceName) + "',")) ;
            queryEdit += "ModuleName=" + (String.IsNullOrWhiteSpace(ModuleName) ? "NULL," : ("'" + Utils.ReplaceChars(ModuleName) + "',")) ;
            queryEdit += "UserCode=" + (String.IsNullOrWhiteSpace(UserCode) ? "NULL," : ("'" + Utils.ReplaceChars(UserCode) + "',")) ;
            queryEdit += "SysCode=" +(String.IsNullOrWhiteSpace(SysCode) ? "NULL" : ("'" + Utils.ReplaceChars(SysCode) + "'"));
            queryEdit += " WHERE InterfaceName ='" + Utils.ReplaceChars(_InterfaceName) + "' AND ModuleName='" + Utils.ReplaceChars(_ClassCode) + "'";

            return mDAL.ExecuteQuery(queryEdit);



        }


        }
}
