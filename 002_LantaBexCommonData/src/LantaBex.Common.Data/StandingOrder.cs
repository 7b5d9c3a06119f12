/*
 * Maps rows of Main.StandingOrder to StandingOrder objects and writes an object's fields back as
 * an INSERT or an UPDATE. GetRecords builds one SELECT, joins Main.AccountsList twice to add each
 * account's system code and name, and turns every row into a new object, replacing DBNull with
 * empty strings, zeros or false. SaveAsNew and SaveAsEdit read the instance's own properties and
 * build the SQL text by concatenation. Both hand that text to DAL.ExecuteQuery and return its
 * result. Yes/no fields are stored as 'Y'/'N' text, and the read and write sides agree on that
 * encoding.
 */
namespace LantaBex.Common.Data {
    using System;
    using System.Collections.Generic;
    using System.Data;

    using LantaBex.Common.Utilities;

    public class StandingOrder {
        public int TransNum { get; set; }
        public string ClassCode { get; set; }
        public string DocDate { get; set; }
        public string DocNum { get; set; }
        public string Details { get; set; }
        public string CategoryCode { get; set; }

        public string DebitAcc { get; set; }
        public string CreditAcc { get; set; }
        public decimal Amount { get; set; }
        public decimal Comm { get; set; }
        /// <summary>
        /// The bool properties from here to OverDraw are stored as 'Y' or 'N' text. GetRecords maps
        /// only "Y", in any case, to true.
        /// </summary>
        public bool IsGoingBOSA { get; set; }
        public string RecoveryPoint { get; set; }
        public bool IsRecurrent { get; set; }
        public bool IsPenalized { get; set; }
        public int NumOfMonths { get; set; }
        public int WhichDayOf { get; set; }
        public int MonthsRemaining { get; set; }
        public bool IsStopped { get; set; }
        public string LastDeducted { get; set; }
        public bool OverDraw { get; set; }
        public decimal Penalty { get; set; }

        /// <summary>
        /// These four are filled only from the AccountsList join in GetRecords. Neither save method
        /// writes them, so setting them has no effect on the database.
        /// </summary>
        public string DebitAccSysCode { get; private set; }
        public string CreditAccSysCode { get; private set; }
        public string DebitAccountName { get; private set; }
        public string CreditAccountName { get; private set; }

        /// <summary>
        /// Read by GetRecords but left out of both the INSERT and the UPDATE column lists. A new
        /// row gets whatever the table supplies for these columns, and an edit leaves their stored
        /// values unchanged.
        /// </summary>
        public string Frequency { get; private set; }
        public int STODayOfWeek { get; private set; }
        public int STOHourOfDay { get; private set; }

        public StandingOrder() {

        }

        /// <summary>
        /// Uses no state of the instance it is called on and returns a fresh list, which is empty
        /// when no row matches. A non-blank CustomQueryForProcessing replaces the whole query, and
        /// DocNo, DrAcc and CrAcc are then ignored. That query must still return every column read
        /// below, because the DataRow indexer throws ArgumentException for a missing column.
        /// Otherwise each non-blank filter adds an AND condition. With all three blank, every row
        /// whose TransNum is not null is returned.
        /// </summary>
        public List<StandingOrder> GetRecords(DAL mDAL, string DocNo, string DrAcc, string CrAcc, string CustomQueryForProcessing = "") {
            string Sql = "";

            if (!Utils.StringIsNullOrWhiteSpace(CustomQueryForProcessing)) {
                Sql = CustomQueryForProcessing;
            } else {
                // The joins match on ClassCode as well as the account code. Because they are LEFT
                // JOINs, an order whose account is missing from AccountsList is still returned,
                // with an empty system code and name. The fixed WHERE clause gives the optional
                // filters below something to append "AND" to.
                Sql = "SELECT A.Frequency,A.STODayOfWeek,A.STOHourOfDay,B.SysCode as DebitAccSysCode,C.SysCode as CreditAccSysCode,B.AccountName AS DebitAccountName,C.AccountName AS CreditAccountName,A.TransNum,A.ClassCode,A.DocDate,A.DocNum,A.Details,A.CategoryCode,A.DebitAcc,A.CreditAcc,A.Amount,A.Comm,A.IsGoingBOSA,A.RecoveryPoint,A.IsRecurrent,A.IsPenalized,A.NumOfMonths,A.WhichDayOf,A.MonthsRemaining,A.IsStopped,A.LastDeducted,A.OverDraw,A.Penalty FROM Main.StandingOrder A LEFT JOIN Main.AccountsList B on A.DebitAcc = B.UserCode and A.ClassCode=B.ClassCode LEFT JOIN Main.AccountsList C on A.ClassCode = C.ClassCode and A.CreditAcc = C.UserCode WHERE A.TransNum IS NOT NULL  ";

                if (!Utils.StringIsNullOrWhiteSpace(DocNo)) {
                    Sql = Sql + " AND A.DocNum='" + Utils.ReplaceChars(DocNo) + "'";
                }

                if (!Utils.StringIsNullOrWhiteSpace(DrAcc)) {
                    Sql = Sql + " AND A.DebitAcc='" + Utils.ReplaceChars(DrAcc) + "'";
                }

                if (!Utils.StringIsNullOrWhiteSpace(CrAcc)) {
                    Sql = Sql + " AND A.CreditAcc='" + Utils.ReplaceChars(CrAcc) + "'";
                }
            }

            // The using block disposes the DataTable once the list has been built and returned.
            using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(Sql)) {
                List<StandingOrder> mStandingOrders = new List<StandingOrder>();
                
                foreach (DataRow dr in mDataTable.Rows) {
                    StandingOrder mStandingOrder = new StandingOrder();
          
                    // DBNull is swapped for "0" before conversion, so a null TransNum becomes 0. A
                    // non-numeric value would make Convert.ToInt32 throw FormatException.
                    mStandingOrder.TransNum = Convert.ToInt32(dr["TransNum"] == System.DBNull.Value ? "0" : dr["TransNum"]);
                    mStandingOrder.ClassCode = Convert.ToString(dr["ClassCode"] == System.DBNull.Value ? "" : dr["ClassCode"]);
                    // Kept as text. If the column is a date type, Convert.ToString formats it with
                    // the current culture.
                    mStandingOrder.DocDate = Convert.ToString(dr["DocDate"] == System.DBNull.Value ? "" : dr["DocDate"]);
                    mStandingOrder.DocNum = Convert.ToString(dr["DocNum"] == System.DBNull.Value ? "" : dr["DocNum"]);
                    mStandingOrder.Details = Convert.ToString(dr["Details"] == System.DBNull.Value ? "" : dr["Details"]);
                    mStandingOrder.CategoryCode = Convert.ToString(dr["CategoryCode"] == System.DBNull.Value ? "" : dr["CategoryCode"]);

                    mStandingOrder.DebitAcc = Convert.ToString(dr["DebitAcc"] == System.DBNull.Value ? "" : dr["DebitAcc"]);
                    mStandingOrder.CreditAcc = Convert.ToString(dr["CreditAcc"] == System.DBNull.Value ? "" : dr["CreditAcc"]);
                    mStandingOrder.Amount = Convert.ToDecimal(dr["Amount"] == System.DBNull.Value ? "0" : dr["Amount"]);

                    mStandingOrder.Comm = Convert.ToDecimal(dr["Comm"] == System.DBNull.Value ? "0" : dr["Comm"]);

                    // A null column reads as "N". Any stored value other than "Y" or "y", for
                    // example "1", also gives false.
                    mStandingOrder.IsGoingBOSA = Utils.EqualsIgnoreCase(Convert.ToString(dr["IsGoingBOSA"] == System.DBNull.Value ? "N" : dr["IsGoingBOSA"]), "Y") ? true : false;

                    mStandingOrder.RecoveryPoint = Convert.ToString(dr["RecoveryPoint"] == System.DBNull.Value ? "" : dr["RecoveryPoint"]);

                    mStandingOrder.IsRecurrent = Utils.EqualsIgnoreCase(Convert.ToString(dr["IsRecurrent"] == System.DBNull.Value ? "N" : dr["IsRecurrent"]), "Y") ? true : false;

                    mStandingOrder.IsPenalized = Utils.EqualsIgnoreCase(Convert.ToString(dr["IsPenalized"] == System.DBNull.Value ? "N" : dr["IsPenalized"]), "Y") ? true : false;

                    mStandingOrder.NumOfMonths = Convert.ToInt32(dr["NumOfMonths"] == System.DBNull.Value ? "0" : dr["NumOfMonths"]);
                    mStandingOrder.WhichDayOf = Convert.ToInt32(dr["WhichDayOf"] == System.DBNull.Value ? "0" : dr["WhichDayOf"]);
                    mStandingOrder.MonthsRemaining = Convert.ToInt32(dr["MonthsRemaining"] == System.DBNull.Value ? "0" : dr["MonthsRemaining"]);

                    mStandingOrder.IsStopped = Utils.EqualsIgnoreCase(Convert.ToString(dr["IsStopped"] == System.DBNull.Value ? "N" : dr["IsStopped"]), "Y") ? true : false;

                    mStandingOrder.LastDeducted = Convert.ToString(dr["LastDeducted"] == System.DBNull.Value ? "" : dr["LastDeducted"]);

                    mStandingOrder.OverDraw = Utils.EqualsIgnoreCase(Convert.ToString(dr["OverDraw"] == System.DBNull.Value ? "N" : dr["OverDraw"]), "Y") ? true : false;

                    mStandingOrder.Penalty = Convert.ToDecimal(dr["Penalty"] == System.DBNull.Value ? "0" : dr["Penalty"]);

                    // Frequency is kept as raw text. The hour and day-of-week values below become
                    // 0 when null.
                    mStandingOrder.Frequency = Convert.ToString(dr["Frequency"] == System.DBNull.Value ? "" : dr["Frequency"]);
                    mStandingOrder.STOHourOfDay = Convert.ToInt32(dr["STOHourOfDay"] == System.DBNull.Value ? "0" : dr["STOHourOfDay"]);
                    mStandingOrder.STODayOfWeek = Convert.ToInt32(dr["STODayOfWeek"] == System.DBNull.Value ? "0" : dr["STODayOfWeek"]);

                    mStandingOrder.DebitAccSysCode = Convert.ToString(dr["DebitAccSysCode"] == System.DBNull.Value ? "" : dr["DebitAccSysCode"]);
                    mStandingOrder.CreditAccSysCode = Convert.ToString(dr["CreditAccSysCode"] == System.DBNull.Value ? "" : dr["CreditAccSysCode"]);
                    mStandingOrder.DebitAccountName = Convert.ToString(dr["DebitAccountName"] == System.DBNull.Value ? "" : dr["DebitAccountName"]);
                    mStandingOrder.CreditAccountName = Convert.ToString(dr["CreditAccountName"] == System.DBNull.Value ? "" : dr["CreditAccountName"]);

                    mStandingOrders.Add(mStandingOrder);
                }

                return mStandingOrders;
            }
        }

        /// <summary>
        /// Values are appended in the same order as the column list, and each piece ends with a
        /// comma except the last. Blank string properties are written as SQL NULL instead of an
        /// empty string. Numbers are passed through Utils.ReplaceChars and quoted as literals.
        /// </summary>
        public int SaveAsNew(DAL mDAL) {
            string Sql = "INSERT INTO Main.StandingOrder(TransNum,ClassCode,DocDate,DocNum,Details,CategoryCode,DebitAcc,CreditAcc,Amount,Comm,IsGoingBOSA,RecoveryPoint,IsRecurrent,IsPenalized,NumOfMonths,WhichDayOf,MonthsRemaining,IsStopped,LastDeducted,OverDraw,Penalty)VALUES(";

            // TransNum is always written, even when it is 0, which is its value on a new instance.
            Sql = Sql + "'" + Utils.ReplaceChars(TransNum) + "',";

            Sql += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            Sql += string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',";
            Sql += string.IsNullOrWhiteSpace(DocNum) ? "NULL," : "'" + Utils.ReplaceChars(DocNum) + "',";
            Sql += string.IsNullOrWhiteSpace(Details) ? "NULL," : "'" + Utils.ReplaceChars(Details) + "',";
            Sql += string.IsNullOrWhiteSpace(CategoryCode) ? "NULL," : "'" + Utils.ReplaceChars(CategoryCode) + "',";

            Sql += string.IsNullOrWhiteSpace(DebitAcc) ? "NULL," : "'" + Utils.ReplaceChars(DebitAcc) + "',";
            Sql += string.IsNullOrWhiteSpace(CreditAcc) ? "NULL," : "'" + Utils.ReplaceChars(CreditAcc) + "',";

            Sql = Sql + "'" + Utils.ReplaceChars(Amount) + "',";


            Sql = Sql + "'" + Utils.ReplaceChars(Comm) + "',";

            // Booleans are written as 'Y'/'N', the same values GetRecords turns back into true and
            // false.
            Sql += IsGoingBOSA ? "'Y'," : "'N',";

            Sql += string.IsNullOrWhiteSpace(RecoveryPoint) ? "NULL," : "'" + Utils.ReplaceChars(RecoveryPoint) + "',";

            Sql += IsRecurrent ? "'Y'," : "'N',";
            Sql += IsPenalized ? "'Y'," : "'N',";

            Sql = Sql + "'" + Utils.ReplaceChars(NumOfMonths) + "',";
            Sql = Sql + "'" + Utils.ReplaceChars(WhichDayOf) + "',";

            Sql = Sql + "'" + Utils.ReplaceChars(MonthsRemaining) + "',";

            Sql += IsStopped ? "'Y'," : "'N',";

            Sql += string.IsNullOrWhiteSpace(LastDeducted) ? "NULL," : "'" + Utils.ReplaceChars(LastDeducted) + "',";

            Sql += OverDraw ? "'Y'," : "'N',";

            // Penalty is the last value and also closes the VALUES list. A new column added after
            // it must take over the closing ")".
            Sql = Sql + "'" + Utils.ReplaceChars(Penalty) + "')";

            return mDAL.ExecuteQuery(Sql);
        }

        /// <summary>
        /// Rows are matched on RefDocNum, not on the DocNum property. To renumber an order, pass
        /// the old number as RefDocNum and put the new one in DocNum. Every row sharing that DocNum
        /// is overwritten, and if none matches, nothing changes. All listed columns are rewritten,
        /// so an object that was not loaded first overwrites stored values with its defaults.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefDocNum) {
            string Sql = " UPDATE Main.StandingOrder SET ";

            Sql = Sql + "TransNum='" + Utils.ReplaceChars(TransNum) + "',";
            // A blank string property clears the column to NULL rather than leaving it unchanged.
            Sql = Sql + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            Sql = Sql + "DocDate=" + (string.IsNullOrWhiteSpace(DocDate) ? "NULL," : "'" + Utils.ReplaceChars(DocDate) + "',");
            Sql = Sql + "DocNum=" + (string.IsNullOrWhiteSpace(DocNum) ? "NULL," : "'" + Utils.ReplaceChars(DocNum) + "',");
            Sql = Sql + "Details=" + (string.IsNullOrWhiteSpace(Details) ? "NULL," : "'" + Utils.ReplaceChars(Details) + "',");
            Sql = Sql + "CategoryCode=" + (string.IsNullOrWhiteSpace(CategoryCode) ? "NULL," : "'" + Utils.ReplaceChars(CategoryCode) + "',");

            Sql = Sql + "DebitAcc=" + (string.IsNullOrWhiteSpace(DebitAcc) ? "NULL," : "'" + Utils.ReplaceChars(DebitAcc) + "',");
            Sql = Sql + "CreditAcc=" + (string.IsNullOrWhiteSpace(CreditAcc) ? "NULL," : "'" + Utils.ReplaceChars(CreditAcc) + "',");

            Sql = Sql + "Amount='" + Utils.ReplaceChars(Amount) + "',";


            Sql = Sql + "Comm='" + Utils.ReplaceChars(Comm) + "',";

            Sql = Sql + "IsGoingBOSA=" + (IsGoingBOSA ? "'Y'," : "'N',");

            Sql = Sql + "RecoveryPoint=" + (string.IsNullOrWhiteSpace(RecoveryPoint) ? "NULL," : "'" + Utils.ReplaceChars(RecoveryPoint) + "',");

            Sql = Sql + "IsRecurrent=" + (IsRecurrent ? "'Y'," : "'N',");
            Sql = Sql + "IsPenalized=" + (IsPenalized ? "'Y'," : "'N',");

            Sql = Sql + "NumOfMonths='" + Utils.ReplaceChars(NumOfMonths) + "',";
            Sql = Sql + "WhichDayOf='" + Utils.ReplaceChars(WhichDayOf) + "',";

            Sql = Sql + "MonthsRemaining='" + Utils.ReplaceChars(MonthsRemaining) + "',";

            Sql = Sql + "IsStopped=" + (IsStopped ? "'Y'," : "'N',");

            Sql = Sql + "LastDeducted=" + (string.IsNullOrWhiteSpace(LastDeducted) ? "NULL," : "'" + Utils.ReplaceChars(LastDeducted) + "',");

            Sql = Sql + "OverDraw=" + (OverDraw ? "'Y'," : "'N',");

            // The last SET item has no trailing comma because the WHERE clause follows directly.
            Sql = Sql + "Penalty='" + Utils.ReplaceChars(Penalty) + "'";


            Sql = Sql + " WHERE DocNum ='" + Utils.ReplaceChars(RefDocNum) + "'";

            return mDAL.ExecuteQuery(Sql);
        }
    }
}
