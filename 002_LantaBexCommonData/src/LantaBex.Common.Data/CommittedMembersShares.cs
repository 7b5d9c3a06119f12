/*
 * Reads and writes rows of Main.CommittedMembersShares, where each row links a loan serial number
 * to a guarantor member with the amounts committed and pledged. GetRecords adds the guarantor's
 * name and phone number from the member file and the loan's scheme from the loan types table, with
 * optional filters appended as AND clauses. SaveAsNew and SaveAsEdit write back only the four
 * columns of the link table; the joined values are for display. The schema name is fixed to Main.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class CommittedMembersShares
    {
        public CommittedMembersShares()
        { }

        public string LoanSerialNumber
        {
            get;
            set;
        }
        public string GuarantorMemberNumber
        {
            get;
            set;
        }
        public string GuarantorNames
        {
            get;
            set;
        }
        public string GuarantorPhoneNo
        {
            get;
            set;
        }
        public decimal AmountCommitted
        {
            get;
            set;
        }
        public decimal PledgedAmt
        {
            get;
            set;
        }
        /// <summary>
        /// Set only by GetRecords from the joined loan type, and never written back by either save
        /// method.
        /// </summary>
        public string SchemeUsed { get; private set; }

        /// <summary>
        /// Returns an empty list when nothing matches; schemeUsed defaults to null, which adds no
        /// scheme filter.
        /// </summary>
        public List<CommittedMembersShares> GetRecords(DAL mDAL, string loanSerialNumber, string guarantorMemberNumber, string schemeUsed = null)
        {
            // The loan type is found by matching the first character of the loan serial number to
            // LoanSerialIdentifier, so "A1024" joins to the type whose identifier is "A". The
            // guarantor name is Surname, a space, then OtherNames. The LEFT JOINs keep a link row
            // even when no member or loan type matches.
            string SQLString = "SELECT CONCAT(C.Surname,' ',C.OtherNames) AS GuarantorName,C.PhoneNo AS GuarantorPhoneNo,B.SchemeUsed,A.LoanSerialNumber,A.GuarantorMemberNumber,A.AmountCommitted,A.PledgedAmt FROM Main.CommittedMembersShares A LEFT JOIN Main.LoanTypes B ON LEFT(A.LoanSerialNumber,1)=B.LoanSerialIdentifier LEFT JOIN Main.MembersMasterFile C ON A.GuarantorMemberNumber=C.MemberNo WHERE A.LoanSerialNumber IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
            {
                SQLString = SQLString + " AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(guarantorMemberNumber))
            {
                SQLString = SQLString + " AND GuarantorMemberNumber='" + Utils.ReplaceChars(guarantorMemberNumber) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(schemeUsed))
            {
                SQLString = SQLString + " AND B.SchemeUsed='" + Utils.ReplaceChars(schemeUsed) + "'";
            }
            using (DataTable records = mDAL.GetRecordsAsDataTable(SQLString))
            {
                List<CommittedMembersShares> lst = new List<CommittedMembersShares>();
                foreach (DataRow dr in records.Rows)
                {
                    CommittedMembersShares obj = new CommittedMembersShares();
                    obj.LoanSerialNumber = Convert.ToString(dr["LoanSerialNumber"] == DBNull.Value ? "" : dr["LoanSerialNumber"]);
                    obj.GuarantorMemberNumber = Convert.ToString(dr["GuarantorMemberNumber"] == DBNull.Value ? "" : dr["GuarantorMemberNumber"]);
                    // The query alias is GuarantorName while the property is GuarantorNames; the
                    // string key here must match the alias.
                    obj.GuarantorNames = Convert.ToString(dr["GuarantorName"] == DBNull.Value ? "" : dr["GuarantorName"]);
                    obj.GuarantorPhoneNo = Convert.ToString(dr["GuarantorPhoneNo"] == DBNull.Value ? "" : dr["GuarantorPhoneNo"]);
                    obj.AmountCommitted = Convert.ToDecimal(dr["AmountCommitted"] == DBNull.Value ? 0 : dr["AmountCommitted"]);
                    obj.PledgedAmt = Convert.ToDecimal(dr["PledgedAmt"] == DBNull.Value ? 0 : dr["PledgedAmt"]);
                    // The fallback here is the number 0, so a loan with no matching loan type gets
                    // SchemeUsed "0" instead of an empty string.
                    obj.SchemeUsed = Convert.ToString(dr["SchemeUsed"] == DBNull.Value ? 0 : dr["SchemeUsed"]);
                    lst.Add(obj);
                }

                return lst;
            }
        }
        /// <summary>
        /// Writes only the serial number, guarantor number and the two amounts; a blank key is
        /// stored as NULL, while the amounts are always quoted text.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string SQLString = "INSERT INTO Main.CommittedMembersShares(LoanSerialNumber,GuarantorMemberNumber,AmountCommitted,PledgedAmt)VALUES(";
            SQLString = SQLString + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(GuarantorMemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(GuarantorMemberNumber) + "',");
            SQLString = SQLString + "'" + Utils.ReplaceChars(AmountCommitted.ToString()) + "',";
            SQLString = SQLString + "'" + Utils.ReplaceChars(PledgedAmt.ToString()) + "')";
            return mDAL.ExecuteQuery(SQLString);
        }
        /// <summary>
        /// The WHERE keys come from the arguments, so the row found by the old guarantor and loan
        /// serial number can be given new key values taken from the properties.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string loanSerialNumber, string guarantorMemberNumber)
        {
            string SQLString = " UPDATE Main.CommittedMembersShares SET ";
            SQLString = SQLString + "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
            SQLString = SQLString + "GuarantorMemberNumber=" + (string.IsNullOrWhiteSpace(GuarantorMemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(GuarantorMemberNumber) + "',");
            SQLString = SQLString + "AmountCommitted='" + Utils.ReplaceChars(AmountCommitted.ToString()) + "',";
            SQLString = SQLString + "PledgedAmt='" + Utils.ReplaceChars(PledgedAmt.ToString()) + "'";
            SQLString = SQLString + " WHERE GuarantorMemberNumber ='" + Utils.ReplaceChars(guarantorMemberNumber) + "' AND LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "'";
            return mDAL.ExecuteQuery(SQLString);
        }
    }
}
