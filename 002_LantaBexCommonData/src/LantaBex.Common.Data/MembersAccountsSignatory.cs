/*
 * Reads, inserts and updates account signatory rows in the Main.MembersAccountsSignatories table.
 * Each method builds SQL text and passes it to the DAL object it is given, and the table location
 * is fixed rather than passed in. GetRecords returns one object per row, mapping nulls to empty
 * strings or zero. SaveAsNew and SaveAsEdit write all nine columns from the properties, and an
 * update finds its row by the pair of ID number and account number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MembersAccountsSignatory
    {
        public string ID_No { get; set; }
        public string AccountNo { get; set; }
        public string ClassCode { get; set; }
        public string MemberNames { get; set; }
        public string MandateStartDate { get; set; }
        public int MandatePeriod { get; set; }
        public string MandateExpiriryDate { get; set; }
        public decimal MaxMandateAmt { get; set; }
        public string SignType { get; set; }

        public MembersAccountsSignatory()
        {
        }

        /// <summary>
        /// Both filters are optional: a blank accountNo or idNumber adds no condition, so two
        /// blanks return every row with a non-null AccountNo. With accountNo "A1" and a blank
        /// idNumber, only the AccountNo condition is added, and every signatory of that account is
        /// returned.
        /// </summary>
        public List<MembersAccountsSignatory> GetRecords(DAL mDAL, string accountNo, string idNumber)
        {
            string mSQL = "SELECT ID_No,AccountNo,ClassCode,MemberNames,MandateStartDate,MandatePeriod,MandateExpiriryDate,MaxMandateAmt,SignType "
                + "FROM Main.MembersAccountsSignatories WHERE AccountNo IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(accountNo))
            {
                mSQL = mSQL + " AND AccountNo='" + Utils.ReplaceChars(accountNo) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(idNumber))
            {
                mSQL = mSQL + " AND ID_No='" + Utils.ReplaceChars(idNumber) + "'";
            }
            //---------------------------
            using (DataTable mDT = mDAL.GetRecordsAsDataTable(mSQL))
            {
                List<MembersAccountsSignatory> mRecords = new List<MembersAccountsSignatory>();
                foreach (DataRow Rw in mDT.Rows)
                {
                    MembersAccountsSignatory mRecord = new MembersAccountsSignatory();
                    mRecord.ID_No = Convert.ToString(Rw["ID_No"] == DBNull.Value ? "" : Rw["ID_No"]);
                    mRecord.AccountNo = Convert.ToString(Rw["AccountNo"] == DBNull.Value ? "" : Rw["AccountNo"]);
                    mRecord.ClassCode = Convert.ToString(Rw["ClassCode"] == DBNull.Value ? "" : Rw["ClassCode"]);
                    mRecord.MemberNames = Convert.ToString(Rw["MemberNames"] == DBNull.Value ? "" : Rw["MemberNames"]);
                    mRecord.MandateStartDate = Convert.ToString(Rw["MandateStartDate"] == DBNull.Value ? "" : Rw["MandateStartDate"]);
                    // For DBNull the string "0" is passed, which Convert.ToInt32 parses to 0. Any
                    // other value is converted from its own type, so a null period reads as 0
                    // rather than as missing.
                    mRecord.MandatePeriod = Convert.ToInt32(Rw["MandatePeriod"] == DBNull.Value ? "0" : Rw["MandatePeriod"]);
                    mRecord.MandateExpiriryDate = Convert.ToString(Rw["MandateExpiriryDate"] == DBNull.Value ? "" : Rw["MandateExpiriryDate"]);
                    // MaxMandateAmt follows the same pattern and becomes 0m for DBNull.
                    mRecord.MaxMandateAmt = Convert.ToDecimal(Rw["MaxMandateAmt"] == DBNull.Value ? "0" : Rw["MaxMandateAmt"]);
                    mRecord.SignType = Convert.ToString(Rw["SignType"] == DBNull.Value ? "" : Rw["SignType"]);
                    mRecords.Add(mRecord);
                }
                return mRecords;
            }
        }

        /// <summary>
        /// String properties that are null, empty or whitespace are written as SQL NULL. The column
        /// list and the value order must stay in step, nine of each.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string mSQL = "INSERT INTO Main.MembersAccountsSignatories(ID_No,AccountNo,ClassCode,MemberNames,MandateStartDate,MandatePeriod,MandateExpiriryDate,MaxMandateAmt,SignType)VALUES(";
            mSQL += string.IsNullOrWhiteSpace(ID_No) ? "NULL," : "'" + Utils.ReplaceChars(ID_No) + "',";
            mSQL += string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',";
            mSQL += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            mSQL += string.IsNullOrWhiteSpace(MemberNames) ? "NULL," : "'" + Utils.ReplaceChars(MemberNames) + "',";
            mSQL += string.IsNullOrWhiteSpace(MandateStartDate) ? "NULL," : "'" + Utils.ReplaceChars(MandateStartDate) + "',";
            // MandatePeriod is a value type, so it is always written as a quoted literal and never
            // as NULL, which stores an unset period as 0.
            mSQL = mSQL + "'" + Utils.ReplaceChars(MandatePeriod) + "',";
            mSQL += string.IsNullOrWhiteSpace(MandateExpiriryDate) ? "NULL," : "'" + Utils.ReplaceChars(MandateExpiriryDate) + "',";
            // MaxMandateAmt is likewise always quoted, with 0 for an unset amount.
            mSQL = mSQL + "'" + Utils.ReplaceChars(MaxMandateAmt) + "',";
            // The final value also closes the VALUES list, in both the NULL branch and the quoted
            // branch.
            mSQL += string.IsNullOrWhiteSpace(SignType) ? "NULL)" : "'" + Utils.ReplaceChars(SignType) + "')";
            return mDAL.ExecuteQuery(mSQL);
        }

        /// <summary>
        /// idno and accno are the row's current key values, so ID_No and AccountNo can themselves
        /// be changed by this update. Every column is overwritten, and blank strings become NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string idno, string accno)
        {
            string mSQL = " UPDATE Main.MembersAccountsSignatories SET ";
            mSQL = mSQL + "ID_No=" + (string.IsNullOrWhiteSpace(ID_No) ? "NULL," : "'" + Utils.ReplaceChars(ID_No) + "',");
            mSQL = mSQL + "AccountNo=" + (string.IsNullOrWhiteSpace(AccountNo) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            mSQL = mSQL + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            mSQL = mSQL + "MemberNames=" + (string.IsNullOrWhiteSpace(MemberNames) ? "NULL," : "'" + Utils.ReplaceChars(MemberNames) + "',");
            mSQL = mSQL + "MandateStartDate=" + (string.IsNullOrWhiteSpace(MandateStartDate) ? "NULL," : "'" + Utils.ReplaceChars(MandateStartDate) + "',");
            mSQL = mSQL + "MandatePeriod='" + Utils.ReplaceChars(MandatePeriod) + "',";
            mSQL = mSQL + "MandateExpiriryDate=" + (string.IsNullOrWhiteSpace(MandateExpiriryDate) ? "NULL," : "'" + Utils.ReplaceChars(MandateExpiriryDate) + "',");
            mSQL = mSQL + "MaxMandateAmt='" + Utils.ReplaceChars(MaxMandateAmt) + "',";
            mSQL = mSQL + "SignType=" + (string.IsNullOrWhiteSpace(SignType) ? "NULL" : "'" + Utils.ReplaceChars(SignType) + "'");
            // Both key parts must match. If no row matches, the statement changes nothing.
            mSQL = mSQL + " WHERE ID_No ='" + Utils.ReplaceChars(idno) + "' AND AccountNo='" + Utils.ReplaceChars(accno) + "'";
            return mDAL.ExecuteQuery(mSQL);
        }
    }
}
