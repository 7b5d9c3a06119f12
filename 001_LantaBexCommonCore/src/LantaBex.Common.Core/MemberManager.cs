/*
 * Manages SACCO member records: it issues the next member and payroll numbers, validates a
 * submitted member, and saves new or edited members together with their company directors and
 * audit entries. CreateNewMember and SaveEditedMember both call ValidateMember first, while dates
 * are still in the user's format, and only then convert them to MySQL format and write through the
 * shared DAL. Company members also have their director rows replaced. Each save reloads the stored
 * member and records the changed fields, except WebPassword and AndroPass, in the audit trail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public class MemberManager
    {
        /// <summary>
        /// Supplies the user date format and the current date that every date check in
        /// ValidateMember is measured against.
        /// </summary>
        SaccoSettings _saccoSettings;
        /// <summary>
        /// Supplies the server-side date stamped onto new members and onto status changes.
        /// </summary>
        ServerDateTime _serverDateTime;
        /// <summary>
        /// Data access layer shared by the number queries, every save and delete, and the
        /// AuditManager instances created here.
        /// </summary>
        DAL _mDAL;
        public MemberManager(DAL mDAL, SaccoSettings saccoSettings, ServerDateTime serverDateTime)
        {
            _saccoSettings = saccoSettings;
            _serverDateTime = serverDateTime;
            _mDAL = mDAL;
        }

        /// <summary>
        /// Returns the largest numeric member number plus one, left-padded with zeros to five
        /// characters: a maximum of 41 gives "00042".
        /// </summary>
        public string GenerateMemberNo()
        {
            try
            {
                long min = 1;
                string last_no = min.ToString();
                // CAST AS UNSIGNED makes MAX compare numerically, so "00042" counts as 42. The
                // LENGTH filter only counts numbers shorter than six characters, such as the
                // padded ones this method produces.
                using (System.Data.DataTable dt = _mDAL.GetRecordsAsDataTable("SELECT MAX(CAST(MemberNo AS UNSIGNED)) AS LastNo FROM Main.MembersMasterFile WHERE LENGTH(MemberNo)<6"))
                {
                    if (dt.Rows.Count > 0)
                    {
                        System.Data.DataRow dr = dt.Rows[0];
                        // When no member number qualifies, MAX returns NULL and the start value 1
                        // is used, so the result is "00002".
                        last_no = Convert.ToString(dr["LastNo"] == DBNull.Value ? min.ToString() : dr["LastNo"]);
                    }
                }
                last_no = (Convert.ToInt64(last_no) + 1).ToString();
                // Only pads; a result of six or more digits, such as 100000 from a maximum of
                // 99999, is returned unchanged.
                while (last_no.Length < 5)
                    last_no = "0" + last_no;

                return last_no;
            }
            catch (Exception ex)
            {
                // Any database or conversion error surfaces as a LantaBexException carrying the
                // underlying message.
                throw new LantaBexException("Failed to generate MemberNo: " + ex.Message);
            }
        }	//GenerateMemberNo

        /// <summary>
        /// Same scheme as GenerateMemberNo, applied to the payroll numbers in the same master file.
        /// </summary>
        public string GeneratePayrollNo()
        {
            try
            {
                long min = 1;
                string last_no = min.ToString();
                using (System.Data.DataTable dt = _mDAL.GetRecordsAsDataTable("SELECT MAX(CAST(PayrollNo AS UNSIGNED)) AS LastNo FROM Main.MembersMasterFile WHERE LENGTH(PayrollNo)<6"))
                {
                    if (dt.Rows.Count > 0)
                    {
                        System.Data.DataRow dr = dt.Rows[0];
                        last_no = Convert.ToString(dr["LastNo"] == DBNull.Value ? min.ToString() : dr["LastNo"]);
                    }
                    last_no = (Convert.ToInt64(last_no) + 1).ToString();
                    while (last_no.Length < 5)
                        last_no = "0" + last_no;
                }

                return last_no;
            }
            catch (Exception ex)
            {
                throw new LantaBexException("Failed to generate PayrollNo: " + ex.Message);
            }
        }	//GeneratePayrollNo	

        /// <summary>
        /// Throws a LantaBexException at the first failed check and otherwise returns true, so
        /// callers rely on the exception rather than the result. IsEditting does not change which
        /// checks run.
        /// </summary>
        public bool ValidateMember(SaccoMember member, bool IsEditting)
        {
            if (member == null) throw new LantaBexException("Invalid member details");
            if (Utils.StringIsNullOrWhiteSpace(member.EntityType)) throw new LantaBexException("Specify entity type");

            if (Utils.EqualsIgnoreCase(member.EntityType, "COMPANY"))
            {
                if (Utils.StringIsNullOrWhiteSpace(member.CompanyType)) throw new LantaBexException("Specify Company Type");
                if (Utils.StringIsNullOrWhiteSpace(member.RegNo)) throw new LantaBexException("Provide a unique reg number for the group/company");
                // For companies the registration number becomes the payroll number on the caller's
                // object, before the payroll-number check below and before any save uses it.
                member.PayrollNo = member.RegNo;
            }

            if (Utils.StringIsNullOrWhiteSpace(member.PayrollNo)) throw new LantaBexException("Payroll No is required");
            if (Utils.StringIsNullOrWhiteSpace(member.MemberNo)) throw new LantaBexException("Member No is required");
            if (Utils.StringIsNullOrWhiteSpace(member.Surname)) throw new LantaBexException("Surname is required");
            if (Utils.StringIsNullOrWhiteSpace(member.OtherNames)) throw new LantaBexException("Other names required");
            if (Utils.StringIsNullOrWhiteSpace(member.MemberGender)) throw new LantaBexException("Gender is required");
            if (Utils.StringIsNullOrWhiteSpace(member.IDNumber)) throw new LantaBexException("ID is required");
            if (Utils.StringIsNullOrWhiteSpace(member.WorkStationCode)) throw new LantaBexException("WorkStation is required");
            if (Utils.StringIsNullOrWhiteSpace(member.CategoryCode)) throw new LantaBexException("Category is required");
            if (Utils.StringIsNullOrWhiteSpace(member.PresentAddress)) throw new LantaBexException("Present Address is required");

            // Dates must still be in the configured user format here; CreateNewMember and
            // SaveEditedMember convert them to MySQL format only after this method returns.
            if (!Utils.IsValidUserDate(member.JoinDate, _saccoSettings.DateFormat)) throw new LantaBexException("Invalid Join Date");
            if (!Utils.IsValidUserDate(member.DOB, _saccoSettings.DateFormat)) throw new LantaBexException("Invalid DOB Date");
            if (!Utils.IsValidUserDate(member.EmployDate, _saccoSettings.DateFormat)) throw new LantaBexException("Invalid Employ Date");

            if (Utils.EqualsIgnoreCase(member.EntityType, "COMPANY"))
            {
                if (!Utils.IsValidUserDate(member.CompanyRegDate, _saccoSettings.DateFormat)) throw new LantaBexException("Invalid Reg. Date");
                if (Utils.IsFutureDate(_saccoSettings.DefaultCurrDateInUserFormat, member.CompanyRegDate, _saccoSettings.DateFormat)) throw new LantaBexException("Invalid Reg. Date");
            }

            // Each IsFutureDate call measures the second date against the first, both read in the
            // user format. These three compare against today's date from the settings.
            if (Utils.IsFutureDate(_saccoSettings.DefaultCurrDateInUserFormat, member.DOB, _saccoSettings.DateFormat)) throw new LantaBexException("Date of birth cannot be in the future");
            if (Utils.IsFutureDate(_saccoSettings.DefaultCurrDateInUserFormat, member.JoinDate, _saccoSettings.DateFormat)) throw new LantaBexException("Join Date cannot be in the future");
            if (Utils.IsFutureDate(_saccoSettings.DefaultCurrDateInUserFormat, member.EmployDate, _saccoSettings.DateFormat)) throw new LantaBexException("Employ Date cannot be in the future");
            // These two compare the birth date against the join and employment dates, not against
            // today.
            if (Utils.IsFutureDate(member.JoinDate, member.DOB, _saccoSettings.DateFormat)) throw new LantaBexException("Invalid Join Date/DOB");
            if (Utils.IsFutureDate(member.EmployDate, member.DOB, _saccoSettings.DateFormat)) throw new LantaBexException("Invalid Employ Date/DOB");

            return true;
        }

        /// <summary>
        /// Validates the member, resets its status and bookkeeping fields to new-member defaults,
        /// converts its dates, and saves the member. Company members then get their director rows,
        /// and every member gets one picture record and one signature record keyed by employer code
        /// and payroll number.
        /// </summary>
        public bool CreateNewMember(SaccoMember member, List<CompanyMembers> CompanyDirectors, string AuditName)
        {
            // Stays blank, so the audit diff against the saved record lists every populated field
            // as a change.
            SaccoMember OldMember = new SaccoMember();

            ValidateMember(member, false);

            if (Utils.StringIsNullOrWhiteSpace(member.EntityType))
                throw new LantaBexException("Specify Entity Type");
            if (Utils.StringIsNullOrWhiteSpace(member.EmployerCode))
                throw new LantaBexException("Specify EmployerCode");
            if (Utils.StringIsNullOrWhiteSpace(member.PayrollNo))
                throw new LantaBexException("Specify PayrollNo");

            // Upper-casing here lets later equality checks and stored values use one form of the
            // entity type.
            member.EntityType = member.EntityType.ToUpper();
            member.PaidAffidavit = "NO";
            member.StatementPrintCount = 0;
            member.PaidEntrance = false;
            member.Transacted = false;
            member.BOSAStatusCode = MemberBOSAStatus.MEMBER_STATUS_NONO;
            member.FOSAStatusCode = MemberBOSAStatus.MEMBER_STATUS_NONO;
            member.BOSAStatusComment = "New Member";
            member.FOSAStatusComment = "New Member";
            member.BOSAStatusDate = _serverDateTime.DateInMySQLFormat;
            member.FOSAStatusDate = _serverDateTime.DateInMySQLFormat;
            member.CompanyRegDate = Utils.ConvertUserDateToMySQL(member.CompanyRegDate);
            member.DOB = Utils.ConvertUserDateToMySQL(member.DOB);
            member.JoinDate = Utils.ConvertUserDateToMySQL(member.JoinDate);
            member.EmployDate = Utils.ConvertUserDateToMySQL(member.EmployDate);
            member.CompanyRegDate = Utils.ConvertUserDateToMySQL(member.CompanyRegDate);
            // A null director list is refused here, before anything is saved; an empty list passes
            // this check.
            if (Utils.EqualsIgnoreCase(member.EntityType, "COMPANY") && CompanyDirectors == null) throw new LantaBexException("Provide atleast 1 director/member");
            member.SaveAsNew(_mDAL);

            if (Utils.EqualsIgnoreCase(member.EntityType, "COMPANY"))
            {
                foreach (CompanyMembers cm in CompanyDirectors)
                {
                    cm.EmployerCode = member.EmployerCode;
                    cm.PayrollNo = member.PayrollNo;
                    if (Utils.StringIsNullOrWhiteSpace(cm.IDNumber)) throw new LantaBexException("Invalid ID Number for director/member");
                    if (Utils.StringIsNullOrWhiteSpace(cm.MemberName)) throw new LantaBexException("Invalid Names for director/member");

                    cm.DOB = Utils.ConvertUserDateToMySQL(cm.DOB);
                    // Deleting by employer code, payroll number and ID before inserting means a
                    // director repeated in the list replaces the earlier row instead of adding a
                    // duplicate.
                    cm.Delete(_mDAL, cm.EmployerCode, cm.PayrollNo, cm.IDNumber);
                    cm.SaveAsNew(_mDAL);
                }
            }
            else
            {
                member.CompanyType = "N/A";
            }

            // Default picture-file values for a new member: guarantees enabled, statement
            // unrestricted, and zero shares, old-deduction and sinking-fund amounts.
            PictureFile pf = new PictureFile
            {
                EmployerCode = member.EmployerCode,
                PayrollNo = member.PayrollNo,
                Guarantees = true,
                DateOfChange = _serverDateTime.DateInMySQLFormat,
                OldDeduction = decimal.Zero,
                RestrictedStatement = false,
                SharesDeduction = decimal.Zero,
                SinkingFund = decimal.Zero
            }; pf.SaveAsNew(_mDAL);

            SignatureFile sf = new SignatureFile
            {
                EmployerCode = member.EmployerCode,
                PayrollNo = member.PayrollNo,
            }; sf.SaveAsNew(_mDAL);

            // Reloads the member as stored, so the audit compares database values rather than the
            // submitted object.
            member = new SaccoMember().GetRecords(_mDAL, member.EmployerCode, member.PayrollNo).SingleOrDefault();
            AuditManager am = new AuditManager(_mDAL, _saccoSettings);
            // WebPassword and AndroPass are excluded from the audit diff.
            List<AuditTrailParams> mods = am.GetModifiedFields(OldMember, member, "WebPassword", "AndroPass");
            am.AuditLog(_mDAL, _saccoSettings, AuditName, "Masterfile", "EditRecs", "New Member Added: ", mods, "");

            return true;
        }

        /// <summary>
        /// EditEmployerCode and EditPayrollNo are passed to SaveAsEdit, while the existing director
        /// rows are found through OldMember's keys. After the save the member is reloaded by
        /// NewMember's keys.
        /// </summary>
        public bool SaveEditedMember(SaccoMember NewMember, SaccoMember OldMember, List<CompanyMembers> CompanyDirectors, string EditEmployerCode, string EditPayrollNo, string AuditName)
        {
            if (OldMember == null) throw new LantaBexException("Invalid Editted member details");

            ValidateMember(NewMember, true);

            if (Utils.StringIsNullOrWhiteSpace(NewMember.EntityType))
                throw new LantaBexException("Specify Entity Type");
            if (Utils.StringIsNullOrWhiteSpace(NewMember.EmployerCode))
                throw new LantaBexException("Specify EmployerCode");
            if (Utils.StringIsNullOrWhiteSpace(NewMember.PayrollNo))
                throw new LantaBexException("Specify PayrollNo");

            NewMember.EntityType = NewMember.EntityType.ToUpper();

            NewMember.DOB = Utils.ConvertUserDateToMySQL(NewMember.DOB);
            NewMember.JoinDate = Utils.ConvertUserDateToMySQL(NewMember.JoinDate);
            NewMember.EmployDate = Utils.ConvertUserDateToMySQL(NewMember.EmployDate);
            NewMember.CompanyRegDate = Utils.ConvertUserDateToMySQL(NewMember.CompanyRegDate);

            // The stored status dates are passed through the same user-to-MySQL conversion as the
            // form dates.
            NewMember.BOSAStatusDate = Utils.ConvertUserDateToMySQL(OldMember.BOSAStatusDate);
            NewMember.FOSAStatusDate = Utils.ConvertUserDateToMySQL(OldMember.FOSAStatusDate);

            // Status, print-count, payment and comment fields are copied from the stored record,
            // so an edit cannot change them. BOSAStatusCode is the one status field taken from the
            // edited member.
            NewMember.FOSAStatusLogUser = OldMember.FOSAStatusLogUser;
            NewMember.BOSAStatusLogUser = OldMember.BOSAStatusLogUser;
            NewMember.FOSAStatusCode = OldMember.FOSAStatusCode;

            NewMember.PaidAffidavit = OldMember.PaidAffidavit;
            NewMember.StatementPrintCount = OldMember.StatementPrintCount;
            NewMember.PaidEntrance = OldMember.PaidEntrance;
            NewMember.Transacted = OldMember.Transacted;
            NewMember.BOSAStatusComment = OldMember.BOSAStatusComment;
            NewMember.FOSAStatusComment = OldMember.FOSAStatusComment;
            NewMember.FirstName = "";

            // A changed BOSA status is stamped with the server date and the auditing user. An
            // unchanged one keeps the old date and user copied above.
            if (!Utils.EqualsIgnoreCase(NewMember.BOSAStatusCode, OldMember.BOSAStatusCode))
            {
                NewMember.BOSAStatusDate = _serverDateTime.DateInMySQLFormat;
                NewMember.BOSAStatusLogUser = AuditName;
            }

            if (Utils.EqualsIgnoreCase(NewMember.EntityType, "COMPANY"))
            {
                // Editing requires a non-null, non-empty director list for companies; creation
                // checks only for null.
                if (CompanyDirectors == null) throw new LantaBexException("Provide atleast 1 director/member");
                if (CompanyDirectors.Count == 0) throw new LantaBexException("Provide atleast 1 director/member");
            }
            else
                NewMember.CompanyType = "N/A";

            // Removes every director row under the old keys, so the list passed in fully replaces
            // the previous directors.
            new CompanyMembers().Delete(_mDAL, OldMember.EmployerCode, OldMember.PayrollNo);

            NewMember.SaveAsEdit(_mDAL, EditEmployerCode, EditPayrollNo);
            NewMember = new SaccoMember().GetRecords(_mDAL, NewMember.EmployerCode, NewMember.PayrollNo).SingleOrDefault();


            if (Utils.EqualsIgnoreCase(NewMember.EntityType, "COMPANY"))
            {
                // Directors are attached to the reloaded member's keys, which follow the edited
                // employer code and payroll number.
                foreach (CompanyMembers cm in CompanyDirectors)
                {
                    cm.EmployerCode = NewMember.EmployerCode;
                    cm.PayrollNo = NewMember.PayrollNo;
                    if (Utils.StringIsNullOrWhiteSpace(cm.IDNumber)) throw new LantaBexException("Invalid ID Number for director/member");
                    if (Utils.StringIsNullOrWhiteSpace(cm.MemberName)) throw new LantaBexException("Invalid Names for director/member");

                    cm.DOB = Utils.ConvertUserDateToMySQL(cm.DOB);
                    // Same delete-then-insert as in CreateNewMember, so a director repeated in the
                    // list ends up saved once.
                    cm.Delete(_mDAL, cm.EmployerCode, cm.PayrollNo, cm.IDNumber);
                    cm.SaveAsNew(_mDAL);
                }

            }

            AuditManager am = new AuditManager(_mDAL, _saccoSettings);
            List<AuditTrailParams> mods = am.GetModifiedFields(OldMember, NewMember, "WebPassword", "AndroPass");
            // The audit message names the member by OldMember.MemId and lists the fields that
            // differ from the reloaded record.
            am.AuditLog(_mDAL, _saccoSettings, AuditName, "Masterfile", "EditRecs", "Mem ID " + OldMember.MemId + " Changed: ", mods, "");

            return true;
        }
    }
}
