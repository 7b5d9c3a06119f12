/*
 * Groups what is gathered about one customer account: its members, signatories, account record,
 * photo and signature paths, and four balance figures. The lists and the account start as null,
 * the paths as empty strings and the balances as zero.
 */
using System;
using System.Collections.Generic;




using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
    [Serializable]
    public class DetailedCustomerAccount
    {
        //this is an aggregate of all information regarding the customer


        public List<SaccoMember> AccountMembers=null;
        public List<MembersAccountsSignatory> AccountSignatories=null;
        public MemberAccount MemberAcc=null;

        public string PhotoPath = "";
        public string SignaturePath="";

        public decimal LedgerBalance=0;
        public decimal AvailableBalance=0;
        public decimal UnclearedCheques=0;
        public decimal MinimumBalance=0;


    }


}
