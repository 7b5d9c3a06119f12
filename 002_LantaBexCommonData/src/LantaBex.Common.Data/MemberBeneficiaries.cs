/*
 * Reads and writes rows of Main.MemberBeneficiaries by building SQL text and handing it to DAL.
 * GetRecords runs a SELECT, optionally narrowed to one member number, and copies each DataRow into
 * a new instance. SaveAsNew and SaveAsEdit take the values from the instance's own properties.
 * Every property value they splice in passes through Utils.ReplaceChars and is quoted, and any
 * blank one becomes SQL NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    //this class mantains record of Beneficiaries under a Member

    public class MemberBeneficiaries
    {
        public string RefID { get; set; }
        public string MemberNo { get; set; }
        public string BeneficiaryName { get; set; }
        public string BeneficiaryID { get; set; }
        /// <summary>
        /// Kept as text: it is read with Convert.ToString and written back quoted, and the code
        /// does no numeric checks.
        /// </summary>
        public string BeneficiaryPercentage { get; set; }
        public string Notes { get; set; }
        public string Contacts { get; set; }


        #region "SERVER_SIDE-CODE"
        public MemberBeneficiaries() { }


        /// <summary>
        /// With memberNo "M001" the filter becomes WHERE RefID IS NOT NULL AND MemberNo='M001'. A
        /// null or blank memberNo returns every row with a non-null RefID. The method ignores its
        /// own instance's properties.
        /// </summary>
        public List<MemberBeneficiaries> GetRecords(DAL mDAL, string memberNo)
        {
            // The fixed RefID IS NOT NULL condition lets each later filter simply start with AND.
            string sqlCommand = "SELECT RefID,A.MemberNo,A.BeneficiaryName,A.BeneficiaryID,A.BeneficiaryPercentage,A.Notes,A.Contacts FROM Main.MemberBeneficiaries A  WHERE RefID IS NOT NULL ";
            if (Utils.StringIsNullOrWhiteSpace(memberNo) == false)
            {
                sqlCommand += " AND MemberNo='" + Utils.ReplaceChars(memberNo) + "'";                  
            }

            // The list holds strings copied out of the rows, so it is still valid after the using
            // block disposes the DataTable.
            using (var dt = mDAL.GetRecordsAsDataTable(sqlCommand, nameof(GetRecords), Utils.GetSourcePath(), Utils.GetLineNumber()))
            {
                var lstObj = new List<MemberBeneficiaries>();
                foreach (DataRow _r in dt.Rows)
                {
                    MemberBeneficiaries mObj = new MemberBeneficiaries();
                    // DBNull maps to "", so properties are never null after a read. A NULL column
                    // and an empty one therefore look the same.
                    mObj.RefID = Convert.ToString(_r["RefID"] == DBNull.Value ? "" : _r["RefID"]);
                    mObj.MemberNo = Convert.ToString(_r["MemberNo"] == DBNull.Value ? "" : _r["MemberNo"]);  
                    mObj.BeneficiaryName = Convert.ToString(_r["BeneficiaryName"] == DBNull.Value ? "" : _r["BeneficiaryName"]);  
                    mObj.BeneficiaryID = Convert.ToString(_r["BeneficiaryID"] == DBNull.Value ? "" : _r["BeneficiaryID"]);  
                    mObj.BeneficiaryPercentage = Convert.ToString(_r["BeneficiaryPercentage"] == DBNull.Value ? "" : _r["BeneficiaryPercentage"]);  
                    mObj.Notes = Convert.ToString(_r["Notes"] == DBNull.Value ? "" : _r["Notes"]);  
                    mObj.Contacts = Convert.ToString(_r["Contacts"] == DBNull.Value ? "" : _r["Contacts"]);

                    lstObj.Add(mObj);
                }
                return lstObj;
            }

        }

        /// <summary>
        /// Blank or whitespace properties are written as NULL, so an "" read back from a NULL
        /// column stays NULL on re-save. Returns the int from ExecuteQuery.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string sqlCommand = "INSERT INTO Main.MemberBeneficiaries(RefID,MemberNo,BeneficiaryName,BeneficiaryID,BeneficiaryPercentage,Notes,Contacts)VALUES(";

            sqlCommand += string.IsNullOrWhiteSpace(this.RefID) ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(this.MemberNo) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.BeneficiaryName) ? "NULL," : "'" + Utils.ReplaceChars(this.BeneficiaryName) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.BeneficiaryID) ? "NULL," : "'" + Utils.ReplaceChars(this.BeneficiaryID) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.BeneficiaryPercentage) ? "NULL," : "'" + Utils.ReplaceChars(this.BeneficiaryPercentage) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.Notes) ? "NULL," : "'" + Utils.ReplaceChars(this.Notes) + "',";
            // The last value closes the VALUES list with ")" instead of a comma.
            sqlCommand += string.IsNullOrWhiteSpace(this.Contacts) ? "NULL)" : "'" + Utils.ReplaceChars(this.Contacts) + "')";


            return mDAL.ExecuteQuery(sqlCommand, nameof(SaveAsNew), Utils.GetSourcePath(),Utils.GetLineNumber());
        }

        /// <summary>
        /// All seven columns are set, including BeneficiaryID itself. The target row is picked by
        /// the RefBeneficiaryID argument, so a caller can pass the old ID while the property holds
        /// a new one. Every row with that BeneficiaryID gets the same values.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefBeneficiaryID)
        {
            string sqlCommand = " UPDATE Main.MemberBeneficiaries SET ";
            
            sqlCommand += "RefID=" + (string.IsNullOrWhiteSpace(this.RefID) ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',");
            sqlCommand += "MemberNo=" + (string.IsNullOrWhiteSpace(this.MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(this.MemberNo) + "',");
            sqlCommand += "BeneficiaryName=" + (string.IsNullOrWhiteSpace(this.BeneficiaryName) ? "NULL," : "'" + Utils.ReplaceChars(this.BeneficiaryName) + "',");
            sqlCommand += "BeneficiaryID=" + (string.IsNullOrWhiteSpace(this.BeneficiaryID) ? "NULL," : "'" + Utils.ReplaceChars(this.BeneficiaryID) + "',");
            sqlCommand += "BeneficiaryPercentage=" + (string.IsNullOrWhiteSpace(this.BeneficiaryPercentage) ? "NULL," : "'" + Utils.ReplaceChars(this.BeneficiaryPercentage) + "',");
            sqlCommand += "Notes=" + (string.IsNullOrWhiteSpace(this.Notes) ? "NULL," : "'" + Utils.ReplaceChars(this.Notes) + "',");
            // This is the only assignment without a trailing comma, because the WHERE clause
            // follows it.
            sqlCommand += "Contacts=" + (string.IsNullOrWhiteSpace(this.Contacts) ? "NULL" : "'" + Utils.ReplaceChars(this.Contacts) + "'");
           
            sqlCommand += " WHERE BeneficiaryID ='" + Utils.ReplaceChars(RefBeneficiaryID) + "'";

            return mDAL.ExecuteQuery(sqlCommand, nameof(SaveAsEdit), Utils.GetSourcePath(),Utils.GetLineNumber());
        }


        #endregion
    }
}
