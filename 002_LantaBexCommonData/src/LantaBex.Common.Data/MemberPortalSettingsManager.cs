using System;
using System.Data;
using System.Reflection;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Reads the members portal settings: the rows of Main.OtherParams named after the properties of MemberPortalSettings
    /// (ParamName, StrValue; a yes/no setting is 'Y' or 'N'). A setting without a row keeps its default.
    /// </summary>
    public class MemberPortalSettingsManager
    {
        private readonly DAL mDAL;

        public MemberPortalSettingsManager(DAL mDAL, SaccoSettings saccoSettings)
        {
            this.mDAL = mDAL;
        }

        public MemberPortalSettings GetValues()
        {
            MemberPortalSettings settings = new MemberPortalSettings();
            using (DataTable dt = mDAL.GetRecordsAsDataTable("SELECT ParamName,StrValue FROM Main.OtherParams WHERE StrValue IS NOT NULL"))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Type.GetProperty matches names case-sensitively. A ParamName with no
                    // matching public property is skipped.
                    PropertyInfo property = typeof(MemberPortalSettings).GetProperty(Convert.ToString(dr["ParamName"]));
                    if (property == null) continue;
                    string value = Convert.ToString(dr["StrValue"]);
                    // A bool is true only for "Y" in any case, and anything else gives false.
                    // Non-numeric text for an int property makes Convert.ToInt32 throw and stops
                    // the whole read.
                    if (property.PropertyType == typeof(bool))
                        property.SetValue(settings, Utils.EqualsIgnoreCase(value, "Y"));
                    else if (property.PropertyType == typeof(int))
                        property.SetValue(settings, Convert.ToInt32(value));
                    else
                        property.SetValue(settings, value);
                }
            }
            return settings;
        }
    }
}
