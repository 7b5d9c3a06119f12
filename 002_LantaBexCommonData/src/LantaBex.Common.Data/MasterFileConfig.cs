/*
 * Gathers in one constructor call the lookup lists a member master file needs: titles, categories,
 * districts, employers, banks and bank branches, member types, designations, terms of service,
 * branches, statuses, genders, workstations, member account types and company types. Most lists
 * are read through the given DAL with null or empty filters. Genders come from a fixed list. The
 * fields stay null until the constructor runs, and an exception from any loader propagates out of
 * it.
 */
using System.Collections.Generic;
using System.Linq;

using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MasterFileConfig
    {
        public List<MMFCompanyTypes> CompanyTypes;

        public List<Employer> EmployerList;
        public List<MemberCategory> CategoryList;
        public List<Districts> DistrictList;
        public List<MemberTitle> TitleList;
        public List<MemberTypes> MemberTypesList;
        public List<MainBanks> MainBanksList;
        public List<BankBranch> BankBranchList;
        public List<WorkStations> WorkStationsList;
        public List<Designation> DesignationList;

        public List<TermsOfServ> TermsOfServList;

        public List<Branches> BranchesList;

        public List<MemberStatus> StatusList;

        public List<Gender> GenderList;

        List<TypesOfMemberAccounts> TypesOfMemberAccounts;
        /// <summary>
        /// A list of anonymous objects with AccountCode and AccountName. It is typed dynamic
        /// because an anonymous type cannot be named, so member access is resolved at run time.
        /// </summary>
        public dynamic MemberAccTypes;

        public MasterFileConfig(DAL mDAL, string ClassCode)
        {
            this.TitleList = new MemberTitle().GetRecords(mDAL, null);
            this.CategoryList = new MemberCategory().GetAllMemberCategory(mDAL);
            this.DistrictList = new Districts().GetAllDistricts(mDAL);
            this.EmployerList = new Employer().GetRecords(mDAL, null);
            this.MainBanksList = new MainBanks().GetRecords(mDAL, null);
            this.MemberTypesList = new MemberTypes().GetRecords(mDAL, null);
            this.DesignationList = new Designation().GetAllDesignation(mDAL, null);
            this.TermsOfServList = new TermsOfServ().GetAllTermsOfServ(mDAL, "");
            this.BranchesList = new Branches().GetRecords(mDAL, null);
            this.StatusList = new MemberStatus().GetRecords(mDAL, null);
            this.BankBranchList = new BankBranch().GetRecords(mDAL, null, null);
            this.GenderList = new Gender().GetAllGenders();
            this.WorkStationsList = new WorkStations().GetAllWorkStations(mDAL, "");
            // ClassCode filters only this query, together with Utils.ACC_TYPE_SAVINGS_ACCOUNTS. It
            // must run before the projection below, which reads the field it sets.
            this.TypesOfMemberAccounts = new TypesOfMemberAccounts().GetRecords(mDAL, Utils.ACC_TYPE_SAVINGS_ACCOUNTS, null, ClassCode);
            this.MemberAccTypes = TypesOfMemberAccounts.Select(tm => new { tm.AccountCode, tm.AccountName }).ToList();
            this.CompanyTypes = new MMFCompanyTypes().GetAllMMFCompanyTypes();
        }

    }
}
