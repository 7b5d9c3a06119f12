/*
 * Writes field-level audit rows for the BOSA module into a per-period table, and works out which
 * public properties differ between two copies of an object. GetModifiedFields turns an old/new
 * pair into AuditTrailParams. The list overload of AuditLog passes each entry to the single-row
 * AuditLog, which checks its input, adds the terminal name and inserts the row through the DAL
 * given to the constructor. The database name, period code and module class code are read from the
 * stored SaccoSettings on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public class AuditManager
    {
        private SaccoSettings _saccoSettings = null;
        private DAL _mDAL = null;

        /// <param name="_mDAL"></param>
        /// <param name="_saccoSettings"></param>
        public AuditManager(DAL _mDAL, SaccoSettings _saccoSettings)
        {
            // Settings are required because each single-row AuditLog call reads the database name,
            // period code and class code from them; the DAL is stored without a check.
            if (_saccoSettings == null) throw new LantaBexException("AuditManager Error. Sacco Settings cannot be null");

            this._saccoSettings = _saccoSettings;
            this._mDAL = _mDAL;
        }

        public void AuditLog(DAL mDAL, SaccoSettings saccoSettings, string UserName, string Log_Type, string Log_Action, string DescriptionPrefix, List<AuditTrailParams> auditTrailParams, string ComputerName = "")
        {
            // The terminal name is resolved once here, so every row written for this list carries
            // the same name.
            ComputerName = (Utils.StringIsNullOrWhiteSpace(ComputerName)) ? Utils.CurrentComputerName : ComputerName;

            foreach (AuditTrailParams auditTrailParam in auditTrailParams)
            {
                // One space separates the prefix from the field name, e.g. prefix "Member Edit"
                // and field "PhoneNo" give "Member Edit PhoneNo".
                AuditLog(UserName, Log_Type, Log_Action, DescriptionPrefix + " " + auditTrailParam.FieldName, auditTrailParam.OldValue, auditTrailParam.NewValue, ComputerName);
            }
        }


        public List<AuditTrailParams> GetModifiedFields<T>(T OldT, T NewT, params string[] ignore) where T : class
        {
            List<AuditTrailParams> returnList = new List<AuditTrailParams>();
            // If either object is null, nothing is compared and an empty list comes back;
            // properties come from OldT's runtime type.
            if (OldT != null && NewT != null)
            {
                Type type = OldT.GetType();
                List<string> ignoreList = new List<string>(ignore);
                foreach (PropertyInfo propertyInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Ignored names are matched with List.Contains, so the match is exact and
                    // case-sensitive.
                    if (!ignoreList.Contains(propertyInfo.Name))
                    {
                        string oldValue = Utils.ToStringNullSafe(type.GetProperty(propertyInfo.Name).GetValue(OldT, null));
                        string newValue = Utils.ToStringNullSafe(type.GetProperty(propertyInfo.Name).GetValue(NewT, null));
                        // Values are compared as text without regard to case, so "abc" against
                        // "ABC" is not recorded as a change.
                        if (!Utils.EqualsIgnoreCase(oldValue, newValue))
                        {
                            returnList.Add(new AuditTrailParams() { FieldName = propertyInfo.Name, OldValue = oldValue, NewValue = newValue });
                        }
                    }
                }

            }
            return returnList;
        }



        public void AuditLog(string UserName, string Log_AccessType,
                             string Log_Action, string ActionDescription,
                             string OldValue = "", string NewValue = "",
                             string ComputerName = "")
        {
            if (Utils.StringIsNullOrWhiteSpace(OldValue)) OldValue = "";
            if (Utils.StringIsNullOrWhiteSpace(NewValue)) NewValue = "";

            if (Utils.StringIsNullOrWhiteSpace(ActionDescription))
                throw new LantaBexException("Audit description is required");

            if (Utils.StringIsNullOrWhiteSpace(UserName))
                throw new LantaBexException("Audit username is required");

            var LatestDB = _saccoSettings.LatestDB;
            var LatestPeriodCode = _saccoSettings.LatestPeriodCode;

            ComputerName = (Utils.StringIsNullOrWhiteSpace(ComputerName)) ? Utils.CurrentComputerName : ComputerName;
            // For example, "Login" on terminal PC07 becomes "Login: Terminal = PC07"; if no name
            // can be found, the description is left unchanged.
            if (!Utils.StringIsNullOrWhiteSpace(ComputerName)) ActionDescription = ActionDescription + ": Terminal = " + ComputerName;


            // Any class code other than BOSA throws after validation, so nothing is written.
            if (Utils.EqualsIgnoreCase(_saccoSettings.ClassCode, Utils.MODULE_BOSA))
            {
                // With LatestDB "acct" and LatestPeriodCode "P3", the row goes to
                // acct.BosaAuditTrailP3.
                string insertQuery = "INSERT INTO " + LatestDB + ".BosaAuditTrail" + LatestPeriodCode +
                         "(Date,Time,Username,Type,Action,ActionDescription,OldValue,NewValue)VALUES(";

                // Date and time come from the database server's clock, and each text value passes
                // through Utils.ReplaceChars before it is quoted.
                insertQuery += "CURRENT_DATE(),CURRENT_TIME(),";
                insertQuery += ("'" + Utils.ReplaceChars(UserName) + "',");
                insertQuery += ("'" + Utils.ReplaceChars(Log_AccessType) + "',");
                insertQuery += ("'" + Utils.ReplaceChars(Log_Action) + "',");
                insertQuery += ("'" + Utils.ReplaceChars(ActionDescription) + "',");
                insertQuery += ("'" + Utils.ReplaceChars(OldValue) + "',");
                insertQuery += ("'" + Utils.ReplaceChars(NewValue) + "')");

                _mDAL.ExecuteQuery(insertQuery);
            }
            else
            {
                throw new LantaBexException("AuditLog Error:Provided Module is not supported!");
            }
        }
    }
}
