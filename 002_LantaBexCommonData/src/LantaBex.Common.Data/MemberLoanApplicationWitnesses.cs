/*
 * Reads, inserts, updates and deletes witness rows for member loan applications. Each method
 * builds its SQL statement as text and hands it to the DAL object passed in. The witness and loan
 * application tables live in the database named per call by DBName, while member names and loan
 * types always come from the Main database. GetRecords fills every property, including the
 * private-set ones that describe the loan and the loanee. SaveAsNew and SaveAsEdit write only the
 * six witness columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MemberLoanApplicationWitnesses
    {
        public string LoanRefNo { get; set; }
        /// <summary>
        /// Properties with a private setter are filled only by GetRecords from the joined tables,
        /// and the save methods never write them back.
        /// </summary>
        public string LoanTypeName { get; private set; }
        public string LoanDate { get; private set; }
        public string WitnessMemberNo { get; set; }
        public string WitnessNames { get; private set; }
        public string WitnessResponse { get; set; }
        public string ResponseDate { get; set; }
        public string WitnessNotes { get; set; }
        /// <summary>
        /// SaveAsNew ignores this property and stamps the server's NOW(). SaveAsEdit writes it
        /// back, so a blank value there clears the stored date to NULL.
        /// </summary>
        public string RequestDate { get; set; }
        /// <summary>
        /// Holds text produced by the server's CAST(... AS CHAR), whereas RequestDate holds
        /// whatever Convert.ToString makes of the value the provider returns.
        /// </summary>
        public string RequestDateInMySQL { get; private set; }
        public string ResponseDateInMySQL { get; private set; }
        public string LoaneeNames { get; private set; }
        public string LoaneeMemberNo { get; private set; }
        public string LoaneePhoneNo { get; private set; }
        public string LoaneeEMailAddress { get; private set; }
        public decimal RequestedAmount { get; private set; }
        public decimal RepaymentAmount { get; private set; }
        public string LoanProcessStatus { get; private set; }

        public MemberLoanApplicationWitnesses()
        {
        }

        /// <summary>
        /// A null, empty or whitespace-only filter argument adds no condition, so calling with all
        /// blanks returns every witness row that has a loan reference and a resolvable loanee.
        /// Non-blank filters are ANDed: loanRefNo "L1" with witnessMemberNo "M2" keeps only that
        /// witness's rows for that loan.
        /// </summary>
        public List<MemberLoanApplicationWitnesses> GetRecords(DAL mDAL, string DBName, string loanRefNo, string witnessMemberNo = null, string witnessResponse = null, string loaneeMemberNo = null, string loanProcessStatus = "")
        {
            // The D.MemberNo IS NOT NULL test drops witness rows whose loan application or
            // applicant member is absent, so those LEFT JOINs act as required matches. The join to
            // B stays optional, and because MySQL CONCAT yields NULL when any part is NULL,
            // WitnessNames ends up empty for an unknown witness or a missing name part.
            string mSQL = "SELECT C.ProcessStatus,C.LoanDate,E.LoanTypeName,C.RequestedAmount,C.RepaymentAmount,"
                + "CONCAT(D.Surname,' ',D.OtherNames) AS LoaneeNames,D.PhoneNo AS LoaneePhoneNo,D.MemberNo AS LoaneeMemberNo,D.EMailAddress AS LoaneeEMailAddress,"
                + "A.LoanRefNo,A.WitnessMemberNo,A.WitnessResponse,A.ResponseDate, CAST(A.ResponseDate AS CHAR) AS ResponseDateInMySQL,"
                + "A.WitnessNotes,A.RequestDate, CAST(A.RequestDate AS CHAR) AS RequestDateInMySQL,"
                + "CONCAT(B.Surname,' ',B.OtherNames) AS WitnessNames "
                + "FROM " + DBName + ".MemberLoanApplicationWitnesses A "
                + "LEFT JOIN Main.MembersMasterFile B ON A.WitnessMemberNo=B.MemberNo "
                + "LEFT JOIN " + DBName + ".MemberLoanApplication C ON A.LoanRefNo=C.LoanRefNo "
                + "LEFT JOIN Main.MembersMasterFile D ON C.MemberNo=D.MemberNo "
                + "LEFT JOIN Main.LoanTypes E ON C.LoanTypeCode=E.LoanTypeCode "
                + "WHERE A.LoanRefNo IS NOT NULL AND D.MemberNo IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(loanRefNo))
            {
                mSQL = mSQL + " AND A.LoanRefNo='" + Utils.ReplaceChars(loanRefNo) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(witnessMemberNo))
            {
                mSQL = mSQL + " AND A.WitnessMemberNo='" + Utils.ReplaceChars(witnessMemberNo) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(witnessResponse))
            {
                mSQL = mSQL + " AND A.WitnessResponse='" + Utils.ReplaceChars(witnessResponse) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(loaneeMemberNo))
            {
                mSQL = mSQL + " AND D.MemberNo='" + Utils.ReplaceChars(loaneeMemberNo) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(loanProcessStatus))
            {
                mSQL = mSQL + " AND C.ProcessStatus='" + Utils.ReplaceChars(loanProcessStatus) + "'";
            }
            //---------------------------
            using (DataTable mDT = mDAL.GetRecordsAsDataTable(mSQL))
            {
                List<MemberLoanApplicationWitnesses> mRecords = new List<MemberLoanApplicationWitnesses>();
                foreach (DataRow Rw in mDT.Rows)
                {
                    MemberLoanApplicationWitnesses mRecord = new MemberLoanApplicationWitnesses();
                    // Every text column follows the same pattern: DBNull becomes an empty string,
                    // so these string properties are not left null by this mapping.
                    mRecord.LoanRefNo = Convert.ToString(Rw["LoanRefNo"] == DBNull.Value ? "" : Rw["LoanRefNo"]);
                    mRecord.LoanTypeName = Convert.ToString(Rw["LoanTypeName"] == DBNull.Value ? "" : Rw["LoanTypeName"]);
                    mRecord.LoanDate = Convert.ToString(Rw["LoanDate"] == DBNull.Value ? "" : Rw["LoanDate"]);
                    mRecord.WitnessMemberNo = Convert.ToString(Rw["WitnessMemberNo"] == DBNull.Value ? "" : Rw["WitnessMemberNo"]);
                    mRecord.WitnessNames = Convert.ToString(Rw["WitnessNames"] == DBNull.Value ? "" : Rw["WitnessNames"]);
                    mRecord.WitnessResponse = Convert.ToString(Rw["WitnessResponse"] == DBNull.Value ? "" : Rw["WitnessResponse"]);
                    mRecord.ResponseDate = Convert.ToString(Rw["ResponseDate"] == DBNull.Value ? "" : Rw["ResponseDate"]);
                    mRecord.WitnessNotes = Convert.ToString(Rw["WitnessNotes"] == DBNull.Value ? "" : Rw["WitnessNotes"]);
                    mRecord.RequestDate = Convert.ToString(Rw["RequestDate"] == DBNull.Value ? "" : Rw["RequestDate"]);
                    mRecord.RequestDateInMySQL = Convert.ToString(Rw["RequestDateInMySQL"] == DBNull.Value ? "" : Rw["RequestDateInMySQL"]);
                    mRecord.ResponseDateInMySQL = Convert.ToString(Rw["ResponseDateInMySQL"] == DBNull.Value ? "" : Rw["ResponseDateInMySQL"]);
                    mRecord.LoaneeNames = Convert.ToString(Rw["LoaneeNames"] == DBNull.Value ? "" : Rw["LoaneeNames"]);
                    mRecord.LoaneeMemberNo = Convert.ToString(Rw["LoaneeMemberNo"] == DBNull.Value ? "" : Rw["LoaneeMemberNo"]);
                    mRecord.LoaneePhoneNo = Convert.ToString(Rw["LoaneePhoneNo"] == DBNull.Value ? "" : Rw["LoaneePhoneNo"]);
                    mRecord.LoaneeEMailAddress = Convert.ToString(Rw["LoaneeEMailAddress"] == DBNull.Value ? "" : Rw["LoaneeEMailAddress"]);
                    // Amounts pass through a string. DBNull becomes 0, then "0", then 0m. A
                    // non-null value is formatted and reparsed by Convert under the same current
                    // culture.
                    mRecord.RequestedAmount = Convert.ToDecimal(Convert.ToString(Rw["RequestedAmount"] == DBNull.Value ? (object)0 : Rw["RequestedAmount"]));
                    mRecord.RepaymentAmount = Convert.ToDecimal(Convert.ToString(Rw["RepaymentAmount"] == DBNull.Value ? (object)0 : Rw["RepaymentAmount"]));
                    mRecord.LoanProcessStatus = Convert.ToString(Rw["ProcessStatus"] == DBNull.Value ? "" : Rw["ProcessStatus"]);
                    mRecords.Add(mRecord);
                }
                return mRecords;
            }
        }

        /// <summary>
        /// Witness fields that are null, empty or whitespace are written as SQL NULL, and the value
        /// from mDAL.ExecuteQuery is returned unchanged.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string mSQL = "INSERT INTO " + DBName + ".MemberLoanApplicationWitnesses(LoanRefNo,WitnessMemberNo,WitnessResponse,ResponseDate,WitnessNotes,RequestDate)VALUES(";
            mSQL += string.IsNullOrWhiteSpace(LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanRefNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(WitnessMemberNo) ? "NULL," : "'" + Utils.ReplaceChars(WitnessMemberNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(WitnessResponse) ? "NULL," : "'" + Utils.ReplaceChars(WitnessResponse) + "',";
            mSQL += string.IsNullOrWhiteSpace(ResponseDate) ? "NULL," : "'" + Utils.ReplaceChars(ResponseDate) + "',";
            mSQL += string.IsNullOrWhiteSpace(WitnessNotes) ? "NULL," : "'" + Utils.ReplaceChars(WitnessNotes) + "',";
            mSQL += "NOW())";
            return mDAL.ExecuteQuery(mSQL);
        }

        /// <summary>
        /// The row is found by its old key pair, so LoanRefNo and WitnessMemberNo can themselves be
        /// changed. The arguments come witness number first, the reverse of Delete.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string RefWitnessMemberNo, string RefLoanRefNo)
        {
            string mSQL = " UPDATE " + DBName + ".MemberLoanApplicationWitnesses SET ";
            mSQL = mSQL + "LoanRefNo=" + (string.IsNullOrWhiteSpace(LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanRefNo) + "',");
            mSQL = mSQL + "WitnessMemberNo=" + (string.IsNullOrWhiteSpace(WitnessMemberNo) ? "NULL," : "'" + Utils.ReplaceChars(WitnessMemberNo) + "',");
            mSQL = mSQL + "WitnessResponse=" + (string.IsNullOrWhiteSpace(WitnessResponse) ? "NULL," : "'" + Utils.ReplaceChars(WitnessResponse) + "',");
            mSQL = mSQL + "ResponseDate=" + (string.IsNullOrWhiteSpace(ResponseDate) ? "NULL," : "'" + Utils.ReplaceChars(ResponseDate) + "',");
            mSQL = mSQL + "WitnessNotes=" + (string.IsNullOrWhiteSpace(WitnessNotes) ? "NULL," : "'" + Utils.ReplaceChars(WitnessNotes) + "',");
            // This is the last SET item, so it has no trailing comma before the WHERE clause.
            mSQL = mSQL + "RequestDate=" + (string.IsNullOrWhiteSpace(RequestDate) ? "NULL" : "'" + Utils.ReplaceChars(RequestDate) + "'");
            mSQL = mSQL + " WHERE LoanRefNo='" + Utils.ReplaceChars(RefLoanRefNo) + "' AND WitnessMemberNo ='" + Utils.ReplaceChars(RefWitnessMemberNo) + "'";
            return mDAL.ExecuteQuery(mSQL);
        }

        /// <summary>
        /// Removes rows matching both the loan reference and the witness member number, with the
        /// loan reference passed first.
        /// </summary>
        public int Delete(DAL mDAL, string DBName, string RefLoanRefNo, string RefWitnessMemberNo)
        {
            string mSQL = "DELETE FROM " + DBName + ".MemberLoanApplicationWitnesses WHERE LoanRefNo='" + Utils.ReplaceChars(RefLoanRefNo) + "' AND WitnessMemberNo ='" + Utils.ReplaceChars(RefWitnessMemberNo) + "'";
            return mDAL.ExecuteQuery(mSQL);
        }
    }
}
