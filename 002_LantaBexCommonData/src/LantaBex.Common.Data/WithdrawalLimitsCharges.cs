/*
 * Reads and writes rows of Main.WithdrawalLimitsCharges through the DAL passed in, keeping every
 * column as a string. Each row holds an amount range (FromAmount, ToAmount), fixed and percentage
 * charges with and without notice, a ClassCode, and a RecID key. GetRecords returns new instances
 * for rows that have an AccNo, optionally only one AccNo, and turns DBNull into "". SaveAsNew
 * inserts the current instance. SaveAsEdit rewrites the row whose RecID matches the reference it
 * is given. Both write NULL for blank properties and return mDAL.ExecuteQuery's result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting.Messaging;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class WithdrawalLimitsCharges
    {
        public string AccNo  { get; set; }
        public string FromAmount { get; set; }
        public string ToAmount { get; set; }
        public string FixedWithoutNotice { get; set; }
        public string PercentageWithoutNotice { get; set; }
        public string FixedWithNotice { get; set; }
        public string PercentageWithNotice { get; set; }
        public string ClassCode { get; set; }
        /// <summary>
        /// SaveAsEdit finds rows by this column. SaveAsNew inserts it explicitly rather than
        /// leaving it to the database.
        /// </summary>
        public string RecID { get; set; }

        public WithdrawalLimitsCharges()
        {
        }

        /// <summary>
        /// Despite its name, the TypeOfAccountCode parameter is compared with the AccNo column, not
        /// with any type code. The method uses no state of the instance it is called on.
        /// </summary>
        public List<WithdrawalLimitsCharges> GetRecords(DAL mDAL, string TypeOfAccountCode)
        {
            // AccNo IS NOT NULL drops rows without an account number. It also gives the optional
            // filter below an existing WHERE to append its AND to.
            string Query = "SELECT AccNo,FromAmount,ToAmount,FixedWithoutNotice,PercentageWithoutNotice,FixedWithNotice,PercentageWithNotice,ClassCode,RecID FROM Main.WithdrawalLimitsCharges " +
                           "WHERE AccNo IS NOT NULL ";
            // A null, empty or whitespace argument returns all rows that have an AccNo.
            if (!string.IsNullOrWhiteSpace(TypeOfAccountCode))
            {
                Query += " AND AccNo='" + Utils.ReplaceChars(TypeOfAccountCode) + "'"; ;
            }

            using (DataTable dataTable = mDAL.GetRecordsAsDataTable(Query))
            {
                List<WithdrawalLimitsCharges> myList = new List<WithdrawalLimitsCharges>();
                // One new instance per row. Each column maps DBNull to "" and anything else
                // through Convert.ToString, so numeric amounts come back as current-culture text.
                foreach (DataRow dtRow in dataTable.Rows)
                {
                    WithdrawalLimitsCharges Item = new WithdrawalLimitsCharges();
                    Item.AccNo = Convert.ToString(dtRow["AccNo"] == DBNull.Value ? "" : dtRow["AccNo"]);
                    Item.FromAmount = Convert.ToString(dtRow["FromAmount"] == DBNull.Value ? "" : dtRow["FromAmount"]);
                    Item.ToAmount = Convert.ToString(dtRow["ToAmount"] == DBNull.Value ? "" : dtRow["ToAmount"]);
                    Item.FixedWithoutNotice = Convert.ToString(dtRow["FixedWithoutNotice"] == DBNull.Value ? "" : dtRow["FixedWithoutNotice"]);
                    Item.PercentageWithoutNotice = Convert.ToString(dtRow["PercentageWithoutNotice"] == DBNull.Value ? "" : dtRow["PercentageWithoutNotice"]);
                    Item.FixedWithNotice = Convert.ToString(dtRow["FixedWithNotice"] == DBNull.Value ? "" : dtRow["FixedWithNotice"]);
                    Item.PercentageWithNotice = Convert.ToString(dtRow["PercentageWithNotice"] == DBNull.Value ? "" : dtRow["PercentageWithNotice"]);
                    Item.ClassCode = Convert.ToString(dtRow["ClassCode"] == DBNull.Value ? "" : dtRow["ClassCode"]);
                    Item.RecID = Convert.ToString(dtRow["RecID"] == DBNull.Value ? "" : dtRow["RecID"]);
                    myList.Add(Item);
                }
                return myList;
            }
        }

        /// <summary>
        /// The values follow the column list in order, each quoted and passed through
        /// Utils.ReplaceChars, or written as NULL when blank. The last value closes the bracket
        /// instead of adding a comma.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string Query = "INSERT INTO Main.WithdrawalLimitsCharges(AccNo,FromAmount,ToAmount,FixedWithoutNotice,PercentageWithoutNotice,FixedWithNotice,PercentageWithNotice,ClassCode,RecID)VALUES(";
            Query += string.IsNullOrWhiteSpace(AccNo) ? "NULL," : "'" + Utils.ReplaceChars(AccNo) + "',";
            Query += string.IsNullOrWhiteSpace(FromAmount) ? "NULL," : "'" + Utils.ReplaceChars(FromAmount) + "',";
            Query += string.IsNullOrWhiteSpace(ToAmount) ? "NULL," : "'" + Utils.ReplaceChars(ToAmount) + "',";
            Query += string.IsNullOrWhiteSpace(FixedWithoutNotice) ? "NULL," : "'" + Utils.ReplaceChars(FixedWithoutNotice) + "',";
            Query += string.IsNullOrWhiteSpace(PercentageWithoutNotice) ? "NULL," : "'" + Utils.ReplaceChars(PercentageWithoutNotice) + "',";
            Query += string.IsNullOrWhiteSpace(FixedWithNotice) ? "NULL," : "'" + Utils.ReplaceChars(FixedWithNotice) + "',";
            Query += string.IsNullOrWhiteSpace(PercentageWithNotice) ? "NULL," : "'" + Utils.ReplaceChars(PercentageWithNotice) + "',";
            Query += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            // A blank RecID is inserted as NULL. SaveAsEdit can never reach such a row, because
            // its RecID = '...' comparison never matches NULL.
            Query += string.IsNullOrWhiteSpace(RecID) ? "NULL)" : "'" + Utils.ReplaceChars(RecID) + "')";
            return mDAL.ExecuteQuery(Query);
        }

        /// <summary>
        /// RefRecID picks the existing row. RecID is also in the SET list, so the key can be
        /// changed, or set to NULL if the property is blank. All other columns are overwritten too,
        /// and blank ones become NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefRecID)
        {
            string Query = " UPDATE Main.WithdrawalLimitsCharges SET ";
            Query += "AccNo=" + (string.IsNullOrWhiteSpace(AccNo) ? "NULL," : "'" + Utils.ReplaceChars(AccNo) + "',");
            Query += "FromAmount=" + (string.IsNullOrWhiteSpace(FromAmount) ? "NULL," : "'" + Utils.ReplaceChars(FromAmount) + "',");
            Query += "ToAmount=" + (string.IsNullOrWhiteSpace(ToAmount) ? "NULL," : "'" + Utils.ReplaceChars(ToAmount) + "',");
            Query += "FixedWithoutNotice=" + (string.IsNullOrWhiteSpace(FixedWithoutNotice) ? "NULL," : "'" + Utils.ReplaceChars(FixedWithoutNotice) + "',");
            Query += "PercentageWithoutNotice=" + (string.IsNullOrWhiteSpace(PercentageWithoutNotice) ? "NULL," : "'" + Utils.ReplaceChars(PercentageWithoutNotice) + "',");
            Query += "FixedWithNotice=" + (string.IsNullOrWhiteSpace(FixedWithNotice) ? "NULL," : "'" + Utils.ReplaceChars(FixedWithNotice) + "',");
            Query += "PercentageWithNotice=" + (string.IsNullOrWhiteSpace(PercentageWithNotice) ? "NULL," : "'" + Utils.ReplaceChars(PercentageWithNotice) + "',");
            Query += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            Query += "RecID=" + (string.IsNullOrWhiteSpace(RecID) ? "NULL" : "'" + Utils.ReplaceChars(RecID) + "'");
            // If RefRecID matches no row, the UPDATE changes nothing. If several rows share that
            // RecID, all of them get the same values.
            Query += " WHERE RecID ='" + Utils.ReplaceChars(RefRecID) + "'";
            return mDAL.ExecuteQuery(Query);
        }
    }
}
