/*
 * Loads external entities from MBanking.ExternalEntities and writes them back, building each SQL
 * statement as text. GetRecords links each entity to an account in Main.AccountsList and, through
 * the members-accounts relationship, to a member in the members master file. From those joins it
 * copies the account number, employer code, payroll number and member phone into four extra
 * properties that only the read path fills. SaveAsNew and SaveAsEdit write the nineteen table
 * columns from the instance's current property values, turn blank values into SQL NULL, and hand
 * the finished statement to the supplied DAL to run. The only state the methods share is the
 * instance's own properties.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    #region Class ExternalEntities
    /// <summary>
    /// Represents recordset for undefined table: ExternalEntities
    /// </summary>  
    public class ExternalEntities
    {
        #region Field Declarations

        /// <summary>
        /// Every column is held as a string, timestamps and the active flag included. A value read
        /// by GetRecords can therefore be passed straight back to SaveAsEdit without any type
        /// conversion.
        /// </summary>
        private String _id;
        private String _Code;
        private String _Name;
        private String _EntityType;
        private String _EntitySubType;
        private String _Identifier;
        private String _Contact;
        private String _Address;
        private String _PhysicalAddress;
        private String _Town;
        private String _AccountSysCode;
        private String _PhoneNo;
        private String _PhoneNo2;
        private String _EmailAddress;
        private String _IsActive;
        /// <summary>
        /// Created and LastUpdated stay as text because GetRecords casts both columns to CHAR. The
        /// save methods then write them back as quoted literals.
        /// </summary>
        private String _Created;
        private String _CreatedBy;
        private String _LastUpdated;
        private String _LastUpdatedBy;

        /// <summary>
        /// These four fields come only from the joined account and member tables in GetRecords.
        /// SaveAsNew and SaveAsEdit never write them, so setting them has no effect on the stored
        /// row.
        /// </summary>
        private String _AccountNo;
        private String _EmployerCode;
        private String _PayrollNo;
        private String _MemberPhoneNo;
        #endregion

        #region Constructors

        /// <summary>
        /// Every field starts as null. The save methods treat null the same as a blank string and
        /// write NULL for it.
        /// </summary>
        public ExternalEntities()
        {
        }
        #endregion
        #region Properties
        // Properties for: id
        public String id
        {
            get { return _id; }
            set { _id = value; }
        }

        // Properties for: Code
        public String Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        // Properties for: Name
        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        // Properties for: EntityType
        public String EntityType
        {
            get { return _EntityType; }
            set { _EntityType = value; }
        }

        // Properties for: EntitySubType
        public String EntitySubType
        {
            get { return _EntitySubType; }
            set { _EntitySubType = value; }
        }

        // Properties for: Identifier
        public String Identifier
        {
            get { return _Identifier; }
            set { _Identifier = value; }
        }

        // Properties for: Contact
        public String Contact
        {
            get { return _Contact; }
            set { _Contact = value; }
        }

        // Properties for: Address
        public String Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        // Properties for: PhysicalAddress
        public String PhysicalAddress
        {
            get { return _PhysicalAddress; }
            set { _PhysicalAddress = value; }
        }

        // Properties for: Town
        public String Town
        {
            get { return _Town; }
            set { _Town = value; }
        }

        // Properties for: AccountSysCode
        public String AccountSysCode
        {
            get { return _AccountSysCode; }
            set { _AccountSysCode = value; }
        }

        // Properties for: PhoneNo
        public String PhoneNo
        {
            get { return _PhoneNo; }
            set { _PhoneNo = value; }
        }

        // Properties for: PhoneNo2
        public String PhoneNo2
        {
            get { return _PhoneNo2; }
            set { _PhoneNo2 = value; }
        }

        // Properties for: EmailAddress
        public String EmailAddress
        {
            get { return _EmailAddress; }
            set { _EmailAddress = value; }
        }

        // Properties for: IsActive
        public String IsActive
        {
            get { return _IsActive; }
            set { _IsActive = value; }
        }

        // Properties for: Created
        public String Created
        {
            get { return _Created; }
            set { _Created = value; }
        }

        // Properties for: CreatedBy
        public String CreatedBy
        {
            get { return _CreatedBy; }
            set { _CreatedBy = value; }
        }

        // Properties for: LastUpdated
        public String LastUpdated
        {
            get { return _LastUpdated; }
            set { _LastUpdated = value; }
        }

        // Properties for: LastUpdatedBy
        public String LastUpdatedBy
        {
            get { return _LastUpdatedBy; }
            set { _LastUpdatedBy = value; }
        }

        public String AccountNo { get => _AccountNo; set => _AccountNo = value; }
        public String EmployerCode { get => _EmployerCode; set => _EmployerCode = value; }
        public String PayrollNo { get => _PayrollNo; set => _PayrollNo = value; }
        public string MemberPhoneNo { get => _MemberPhoneNo; set => _MemberPhoneNo = value; }

        #endregion
        #region Methods

        /// <summary>
        /// Method to  retrieve records
        /// </summary>
        /// <param name="mDAL">An initialized  oject</param>
        /// <param name="code">A value for code to  use</param>
        /// <returns>List<ExternalEntities></returns>
        public List<ExternalEntities> GetRecords(DAL mDAL, string code)
        {
            // The base query joins entity to account on AccountSysCode, account to the
            // relationship on class code and account number, and relationship to member on
            // employer code and payroll number. Because the WHERE clause requires a non-null
            // B.SysCode and D.PayrollNo, an entity with no linked account or member is left out of
            // the result, even though the joins are LEFT JOINs.
            String mSQL = @"SELECT CONCAT(D.Surname,'',D.OtherNames) AS MemberNames,B.AccountName,D.EmployerCode,D.PayrollNo,D.PhoneNo AS MemberPhoneNo,
 A.id,A.Code,A.Name,A.EntityType,A.EntitySubType,A.Identifier,A.Contact,A.Address,A.PhysicalAddress,A.Town,A.AccountSysCode,A.PhoneNo,A.PhoneNo2,A.EmailAddress,A.IsActive,CAST(A.Created AS CHAR) AS Created,A.CreatedBy,CAST(A.LastUpdated AS CHAR) AS LastUpdated,A.LastUpdatedBy,B.UserCode AS AccountNo  
FROM MBanking.ExternalEntities A 
LEFT JOIN Main.AccountsList B ON A.AccountSysCode=B.SysCode 
LEFT JOIN Main.MembersAccountsRelationships C ON B.ClassCode=C.ClassCode AND B.UserCode=C.AccountNo 
LEFT JOIN Main.MembersMasterFile D ON C.EmployerCode=D.EmployerCode AND C.PayrollNo=D.PayrollNo  
WHERE A.Code IS NOT NULL AND B.SysCode IS NOT NULL AND D.PayrollNo IS NOT NULL ";
            // The code filter is added only when the argument has visible characters. A null,
            // empty or whitespace code returns every entity that passes the base conditions.
            if (!Utils.StringIsNullOrWhiteSpace(code))
            {
                // The value goes through Utils.ReplaceChars and is wrapped in single quotes. For
                // example, if ReplaceChars leaves "EE01" as it is, this appends " AND
                // A.Code='EE01'".
                mSQL = mSQL + " AND A.Code='" + Utils.ReplaceChars(code) + "'";
            }

            // GROUP BY must be appended after the optional AND clause, because SQL requires WHERE
            // conditions to come first. Grouping on AccountSysCode collapses the result to one row
            // per account, so an account that matches several members still yields a single
            // record.
            mSQL = mSQL + @" GROUP BY A.AccountSysCode ";

            DataTable mDataTable = mDAL.GetRecordsAsDataTable(mSQL);
            // The using block disposes the DataTable once the loop finishes. The list returned
            // from inside the block holds plain strings copied out of the rows, not the rows
            // themselves.
            using (mDataTable)
            {
                var mRecords = new List<ExternalEntities>();
                // When no rows match, the loop never runs and an empty list is returned rather
                // than null.
                foreach (DataRow dr in mDataTable.Rows)
                {
                    var record = new ExternalEntities();
                    // Every column is mapped the same way: DBNull becomes "" before
                    // Convert.ToString. As a result, no property set by this method is ever null;
                    // a member with no phone gives MemberPhoneNo = "".
                    record.AccountNo =
                        Convert.ToString(dr["AccountNo"] == DBNull.Value ? "" : dr["AccountNo"]);

                    record.MemberPhoneNo =
                        Convert.ToString(dr["MemberPhoneNo"] == DBNull.Value ? "" : dr["MemberPhoneNo"]);

                    record.EmployerCode =
                        Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);

                    record.PayrollNo =
                        Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);


                    record.id =
                        Convert.ToString(dr["id"] == DBNull.Value ? "" : dr["id"]);

                    record.Code =
                        Convert.ToString(dr["Code"] == DBNull.Value ? "" : dr["Code"]);

                    record.Name =
                        Convert.ToString(dr["Name"] == DBNull.Value ? "" : dr["Name"]);

                    record.EntityType =
                        Convert.ToString(dr["EntityType"] == DBNull.Value ? "" : dr["EntityType"]);

                    record.EntitySubType =
                        Convert.ToString(dr["EntitySubType"] == DBNull.Value ? "" : dr["EntitySubType"]);

                    record.Identifier =
                        Convert.ToString(dr["Identifier"] == DBNull.Value ? "" : dr["Identifier"]);

                    record.Contact =
                        Convert.ToString(dr["Contact"] == DBNull.Value ? "" : dr["Contact"]);

                    record.Address =
                        Convert.ToString(dr["Address"] == DBNull.Value ? "" : dr["Address"]);

                    record.PhysicalAddress =
                        Convert.ToString(dr["PhysicalAddress"] == DBNull.Value ? "" : dr["PhysicalAddress"]);

                    record.Town =
                        Convert.ToString(dr["Town"] == DBNull.Value ? "" : dr["Town"]);

                    record.AccountSysCode =
                        Convert.ToString(dr["AccountSysCode"] == DBNull.Value ? "" : dr["AccountSysCode"]);

                    record.PhoneNo =
                        Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);

                    record.PhoneNo2 =
                        Convert.ToString(dr["PhoneNo2"] == DBNull.Value ? "" : dr["PhoneNo2"]);

                    record.EmailAddress =
                        Convert.ToString(dr["EmailAddress"] == DBNull.Value ? "" : dr["EmailAddress"]);

                    record.IsActive =
                        Convert.ToString(dr["IsActive"] == DBNull.Value ? "" : dr["IsActive"]);

                    // Created and LastUpdated arrive as the database's text form of the timestamp
                    // because of the CAST AS CHAR in the query. They are stored without any
                    // parsing.
                    record.Created =
                        Convert.ToString(dr["Created"] == DBNull.Value ? "" : dr["Created"]);

                    record.CreatedBy =
                        Convert.ToString(dr["CreatedBy"] == DBNull.Value ? "" : dr["CreatedBy"]);

                    record.LastUpdated =
                        Convert.ToString(dr["LastUpdated"] == DBNull.Value ? "" : dr["LastUpdated"]);

                    record.LastUpdatedBy =
                        Convert.ToString(dr["LastUpdatedBy"] == DBNull.Value ? "" : dr["LastUpdatedBy"]);

                    mRecords.Add(record);
                }
                return mRecords;
            }
        }
        /// <summary>
        /// Method to  insert record into  table:ExternalEntities
        /// </summary>
        /// <param name="mDAL">An initialized  oject</param> 
        /// <returns>Integer</returns>
        public int SaveAsNew(DAL mDAL)
        {
            // The explicit column list sets the order in which the nineteen values below must be
            // appended. The id column is included, so the row's id comes from the id property
            // (NULL if that is blank).
            String mSQL = @"INSERT INTO MBanking.ExternalEntities(id,Code,Name,EntityType,EntitySubType,Identifier,Contact,Address,PhysicalAddress,Town,AccountSysCode,PhoneNo,PhoneNo2,EmailAddress,IsActive,Created,CreatedBy,LastUpdated,LastUpdatedBy)VALUES(";
            // Each value follows one pattern. A null, empty or whitespace property becomes the
            // literal NULL; anything else is passed through ReplaceChars and quoted. For example,
            // Name "Acme" gives "'Acme'," and Name "  " gives "NULL,".
            mSQL = mSQL + (string.IsNullOrWhiteSpace(id) ? "NULL," : "'" + id.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(Code) ? "NULL," : "'" + Code.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(Name) ? "NULL," : "'" + Name.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(EntityType) ? "NULL," : "'" + EntityType.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(EntitySubType) ? "NULL," : "'" + EntitySubType.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(Identifier) ? "NULL," : "'" + Identifier.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(Contact) ? "NULL," : "'" + Contact.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Address.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(PhysicalAddress) ? "NULL," : "'" + PhysicalAddress.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(Town) ? "NULL," : "'" + Town.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(AccountSysCode) ? "NULL," : "'" + AccountSysCode.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + PhoneNo.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(PhoneNo2) ? "NULL," : "'" + PhoneNo2.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(EmailAddress) ? "NULL," : "'" + EmailAddress.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(IsActive) ? "NULL," : "'" + IsActive.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(Created) ? "NULL," : "'" + Created.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(CreatedBy) ? "NULL," : "'" + CreatedBy.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(LastUpdated) ? "NULL," : "'" + LastUpdated.ReplaceChars() + "',");
            // The last value ends with ")" instead of a comma, which closes the VALUES list.
            // Adding a column means moving that closing bracket. The integer result is whatever
            // DAL.ExecuteQuery returns for the statement.
            mSQL = mSQL + (string.IsNullOrWhiteSpace(LastUpdatedBy) ? "NULL)" : "'" + LastUpdatedBy.ReplaceChars() + "')"); return mDAL.ExecuteQuery(mSQL);
        }

        /// <summary>
        /// Method to  update record abstract into  table:ExternalEntities
        /// </summary>
        /// <param name="mDAL">An initialized  oject</param>
        /// <param name="Refid">A value for Refid to  use</param>
        /// <returns>Integer</returns>
        public int SaveAsEdit(DAL mDAL, String Refid)
        {
            // Every column is overwritten, so any property left blank or null becomes NULL in the
            // stored row. Callers should start from a fully loaded record. The row is chosen by
            // Refid, while the id column is set from the id property, so an instance whose id
            // differs from Refid changes that row's id.
            String mSQL = " UPDATE MBanking.ExternalEntities SET ";//Start of update statement
            mSQL = mSQL + "id=" + (string.IsNullOrWhiteSpace(id) ? "NULL," : "'" + id.ReplaceChars() + "',");
            mSQL = mSQL + "Code=" + (string.IsNullOrWhiteSpace(Code) ? "NULL," : "'" + Code.ReplaceChars() + "',");
            mSQL = mSQL + "Name=" + (string.IsNullOrWhiteSpace(Name) ? "NULL," : "'" + Name.ReplaceChars() + "',");
            mSQL = mSQL + "EntityType=" + (string.IsNullOrWhiteSpace(EntityType) ? "NULL," : "'" + EntityType.ReplaceChars() + "',");
            mSQL = mSQL + "EntitySubType=" + (string.IsNullOrWhiteSpace(EntitySubType) ? "NULL," : "'" + EntitySubType.ReplaceChars() + "',");
            mSQL = mSQL + "Identifier=" + (string.IsNullOrWhiteSpace(Identifier) ? "NULL," : "'" + Identifier.ReplaceChars() + "',");
            mSQL = mSQL + "Contact=" + (string.IsNullOrWhiteSpace(Contact) ? "NULL," : "'" + Contact.ReplaceChars() + "',");
            mSQL = mSQL + "Address=" + (string.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Address.ReplaceChars() + "',");
            mSQL = mSQL + "PhysicalAddress=" + (string.IsNullOrWhiteSpace(PhysicalAddress) ? "NULL," : "'" + PhysicalAddress.ReplaceChars() + "',");
            mSQL = mSQL + "Town=" + (string.IsNullOrWhiteSpace(Town) ? "NULL," : "'" + Town.ReplaceChars() + "',");
            mSQL = mSQL + "AccountSysCode=" + (string.IsNullOrWhiteSpace(AccountSysCode) ? "NULL," : "'" + AccountSysCode.ReplaceChars() + "',");
            mSQL = mSQL + "PhoneNo=" + (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + PhoneNo.ReplaceChars() + "',");
            mSQL = mSQL + "PhoneNo2=" + (string.IsNullOrWhiteSpace(PhoneNo2) ? "NULL," : "'" + PhoneNo2.ReplaceChars() + "',");
            mSQL = mSQL + "EmailAddress=" + (string.IsNullOrWhiteSpace(EmailAddress) ? "NULL," : "'" + EmailAddress.ReplaceChars() + "',");
            mSQL = mSQL + "IsActive=" + (string.IsNullOrWhiteSpace(IsActive) ? "NULL," : "'" + IsActive.ReplaceChars() + "',");
            mSQL = mSQL + "Created=" + (string.IsNullOrWhiteSpace(Created) ? "NULL," : "'" + Created.ReplaceChars() + "',");
            mSQL = mSQL + "CreatedBy=" + (string.IsNullOrWhiteSpace(CreatedBy) ? "NULL," : "'" + CreatedBy.ReplaceChars() + "',");
            mSQL = mSQL + "LastUpdated=" + (string.IsNullOrWhiteSpace(LastUpdated) ? "NULL," : "'" + LastUpdated.ReplaceChars() + "',");
            // LastUpdatedBy is the final SET item and gets no trailing comma. The WHERE clause is
            // appended right after it.
            mSQL = mSQL + "LastUpdatedBy=" + (string.IsNullOrWhiteSpace(LastUpdatedBy) ? "NULL" : "'" + LastUpdatedBy.ReplaceChars() + "'");
            // Only the Refid argument selects the row, passed through ReplaceChars and quoted. If
            // no row has that id, the statement changes nothing.
            mSQL = mSQL + " WHERE id ='" + Refid.ReplaceChars() + "'";//End of update statement
            return mDAL.ExecuteQuery(mSQL);
        }


        #endregion

    }//End of class ExternalEntities
    #endregion
}
