/*
 * Supplies a fixed, in-code list of company type labels, each wrapped in an MMFCompanyTypes object
 * whose only state is the one label string exposed through MMFCompanyType.
 */
using System.Collections.Generic;
using System.Data.Sql;
using LantaBex.Common.Utilities;
using System.Security;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Resources;

namespace LantaBex.Common.Data
{
    public class MMFCompanyTypes
    {
        /// <summary>
        /// Null until it is set by the second constructor, by the property or by an object
        /// initializer inside this class.
        /// </summary>
        string _MMFCompanyType;

        public MMFCompanyTypes()
        {
        }

        public MMFCompanyTypes(string mMFCompanyType)
        {
            _MMFCompanyType = mMFCompanyType;
        }

        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. It holds fourteen
        /// entries in the order written. The instance it is called on is not read, so any instance
        /// gives the same result, even one made with the empty constructor.
        /// </summary>
        public List<MMFCompanyTypes> GetAllMMFCompanyTypes(){
            return  new List<MMFCompanyTypes>(){
                new MMFCompanyTypes{_MMFCompanyType="COMPANY"},
                new MMFCompanyTypes{_MMFCompanyType="GROUP"},
                new MMFCompanyTypes{_MMFCompanyType="PARTNERSHIP"},
                new MMFCompanyTypes{_MMFCompanyType="PRIMARY SCHOOL"},
                new MMFCompanyTypes{_MMFCompanyType="ACADEMY"},
                new MMFCompanyTypes{_MMFCompanyType="SECONDARY SCHOOL"},
                new MMFCompanyTypes{_MMFCompanyType="COLLEGE"},
                new MMFCompanyTypes{_MMFCompanyType="UNIVERSITY"},
                new MMFCompanyTypes{_MMFCompanyType="SACCO"},
                new MMFCompanyTypes{_MMFCompanyType="BANK"},
                new MMFCompanyTypes{_MMFCompanyType="FOUNDATION"},
                new MMFCompanyTypes{_MMFCompanyType="SME"},
                new MMFCompanyTypes{_MMFCompanyType="NGO"},
                new MMFCompanyTypes{_MMFCompanyType="PARASTATAL"}
            };
        }

        public string MMFCompanyType
        {
            get { return _MMFCompanyType; }
            set { _MMFCompanyType = value; }
        }
    }
}
