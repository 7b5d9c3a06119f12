/*
 * Maps rows of the MBankingCharges table to and from this class. GetRecords reads rows into new
 * instances, while SaveAsNew and SaveAsEdit write the current instance's properties back. All
 * three build SQL text by concatenation, pass each value through Utils.ReplaceChars, and hand the
 * statement to the supplied DAL object. The static flag Utils.bolIsSaccoPrinonor decides whether
 * the SecondPartyCommission, MNOChargeRecoverFrom and CustomNarration columns take part. When the
 * flag is false, reads supply fixed values for those three columns and writes leave them out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

#pragma warning disable CS0168
#pragma warning disable CS0219
#pragma warning disable CS0414
#pragma warning disable CS8073

namespace LantaBex.Common.Data
{
	public class MBankingCharges
    {
        public int TransactionType { get; set; }
        public string TransactionName { get; set; }
        public string Narration { get; set; }
        public decimal Commission { get; set; }
        public decimal VendorCommission { get; set; }
        public string IntrOnly { get; set; }
        public string MBankingCommType { get; set; }
        public decimal MNOCharge { get; set; }
        public string MNOChargeType { get; set; }
        public decimal MinPerSession { get; set; }
        public decimal MaxPerSession { get; set; }
        public decimal MaxPerDay { get; set; }
        /// <summary>
        /// Kept as text rather than a bool; a new instance starts as "1", which SaveAsNew writes as
        /// '1' unless it is changed.
        /// </summary>
        public string IsActive { get; set; } = "1";
        /// <summary>
        /// Read and written against the table only when Utils.bolIsSaccoPrinonor is true; otherwise
        /// GetRecords sets it to 0.
        /// </summary>
        public decimal SecondPartyCommission { get; set; } = 0.00m;
        /// <summary>
        /// A new instance starts empty, which the save methods write as NULL, whereas GetRecords
        /// fills "1" when the column is NULL or not in the table.
        /// </summary>
        public string MNOChargeRecoverFrom { get; set; } = "";  
        public string CustomNarration { get; set; } = "";

        

        private void TestNullParam2(DAL mDAL, string transactionName, int? TransactionTypeCode = null)
        {

        }

        /// <summary>
        /// Returns one new instance per row whose TransactionName is not NULL, optionally narrowed
        /// to a single name; the list is empty when nothing matches.
        /// </summary>
        public List<MBankingCharges> GetRecords(DAL mDAL, string transactionName)
        {
            
            string sQry = "";

            // Both branches yield the same column names, so the mapping loop reads them the same
            // way; without the flag the last three columns come from the literals 0.00, '1' and ''
            // instead of the table.
            if(Utils.bolIsSaccoPrinonor==true)
            {
                sQry = "SELECT TransactionType,TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,MaxPerDay,IsActive,SecondPartyCommission,MNOChargeRecoverFrom,CustomNarration FROM MBanking.MBankingCharges WHERE TransactionName IS NOT NULL ";
            }
            else
            {
                sQry = "SELECT TransactionType,TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,MaxPerDay,IsActive,0.00 AS SecondPartyCommission,'1' AS MNOChargeRecoverFrom,'' AS CustomNarration FROM mbanking.MBankingCharges WHERE TransactionName IS NOT NULL ";
            }

            

            // A null, empty or whitespace name adds no filter, so every row with a TransactionName
            // is returned.
            if (!Utils.StringIsNullOrWhiteSpace(transactionName))
            {
                sQry += " AND TransactionName='" + Utils.ReplaceChars(transactionName) + "' ";
            }

            // The data table is disposed when the block exits, after the list has been filled.
            using (var dtTable = mDAL.GetRecordsAsDataTable(sQry))
            {
                List<MBankingCharges> listModel = new List<MBankingCharges>();
                // Each DBNull is swapped for a default before conversion: numbers become 0 and
                // text becomes empty; for example, a row whose Commission is NULL yields
                // Commission 0m.
                foreach (DataRow drRow in dtTable.Rows)
                {
                    MBankingCharges mClass = new MBankingCharges();
                    mClass.TransactionType = Convert.ToInt32(drRow["TransactionType"] == DBNull.Value ? "0" : drRow["TransactionType"]);
                    mClass.TransactionName = Convert.ToString(drRow["TransactionName"] == DBNull.Value ? "" : drRow["TransactionName"]);
                    mClass.Narration = Convert.ToString(drRow["Narration"] == DBNull.Value ? "" : drRow["Narration"]);
                    mClass.Commission = Convert.ToDecimal(drRow["Commission"] == DBNull.Value ? "0" : drRow["Commission"]);
                    mClass.VendorCommission = Convert.ToDecimal(drRow["VendorCommission"] == DBNull.Value ? "0" : drRow["VendorCommission"]);
                    mClass.IntrOnly = Convert.ToString(drRow["IntrOnly"] == DBNull.Value ? "" : drRow["IntrOnly"]);
                    mClass.MBankingCommType = Convert.ToString(drRow["MBankingCommType"] == DBNull.Value ? "" : drRow["MBankingCommType"]);
                    mClass.MNOCharge = Convert.ToDecimal(drRow["MNOCharge"] == DBNull.Value ? "0" : drRow["MNOCharge"]);
                    mClass.MNOChargeType = Convert.ToString(drRow["MNOChargeType"] == DBNull.Value ? "" : drRow["MNOChargeType"]);
                    mClass.MinPerSession = Convert.ToDecimal(drRow["MinPerSession"] == DBNull.Value ? "0" : drRow["MinPerSession"]);
                    mClass.MaxPerSession = Convert.ToDecimal(drRow["MaxPerSession"] == DBNull.Value ? "0" : drRow["MaxPerSession"]);
                    mClass.MaxPerDay = Convert.ToDecimal(drRow["MaxPerDay"] == DBNull.Value ? "0" : drRow["MaxPerDay"]);
                    mClass.IsActive = Convert.ToString(drRow["IsActive"] == DBNull.Value ? "" : drRow["IsActive"]);
                    mClass.SecondPartyCommission = Convert.ToDecimal(drRow["SecondPartyCommission"] == DBNull.Value ? "0" : drRow["SecondPartyCommission"]);
                    // Falls back to "1" rather than empty, the same value the non-flag query
                    // supplies, so both paths give the same value when it is missing.
                    mClass.MNOChargeRecoverFrom = Convert.ToString(drRow["MNOChargeRecoverFrom"] == DBNull.Value ? "1" : drRow["MNOChargeRecoverFrom"]);
                    mClass.CustomNarration = Convert.ToString(drRow["CustomNarration"] == DBNull.Value ? "" : drRow["CustomNarration"]);
                    listModel.Add(mClass);
                }
                return listModel;
            }

        }

        /// <summary>
        /// Inserts the current property values as one new row and returns what mDAL.ExecuteQuery
        /// returns for that statement.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // The column list here and the values appended below must stay in the same order; the
            // three extra columns are named only under the flag, matching the block that appends
            // their values.
            string sQry = "INSERT INTO mbanking.MBankingCharges" +
                          "(TransactionType,TransactionName,Narration,Commission,VendorCommission,IntrOnly,MBankingCommType,MNOCharge,MNOChargeType,MinPerSession,MaxPerSession,MaxPerDay,IsActive" +
                          (Utils.bolIsSaccoPrinonor == true ? ",SecondPartyCommission,MNOChargeRecoverFrom,CustomNarration" : "") + ")" +
                          "VALUES(";
            // Each value is placed in single quotes after Utils.ReplaceChars; a text property that
            // is null, empty or whitespace is written as the keyword NULL instead.
            sQry += string.IsNullOrWhiteSpace(TransactionType.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(TransactionType) + "',";
            sQry += string.IsNullOrWhiteSpace(TransactionName) ? "NULL," : "'" + Utils.ReplaceChars(TransactionName) + "',";
            sQry += string.IsNullOrWhiteSpace(Narration) ? "NULL," : "'" + Utils.ReplaceChars(Narration) + "',";
            sQry += string.IsNullOrWhiteSpace(Commission.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(Commission) + "',";
            sQry += string.IsNullOrWhiteSpace(VendorCommission.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(VendorCommission) + "',";
            sQry += string.IsNullOrWhiteSpace(IntrOnly) ? "NULL," : "'" + Utils.ReplaceChars(IntrOnly) + "',";
            sQry += string.IsNullOrWhiteSpace(MBankingCommType) ? "NULL," : "'" + Utils.ReplaceChars(MBankingCommType) + "',";
            sQry += string.IsNullOrWhiteSpace(MNOCharge.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(MNOCharge) + "',";
            sQry += string.IsNullOrWhiteSpace(MNOChargeType) ? "NULL," : "'" + Utils.ReplaceChars(MNOChargeType) + "',";
            sQry += string.IsNullOrWhiteSpace(MinPerSession.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(MinPerSession) + "',";
            sQry += string.IsNullOrWhiteSpace(MaxPerSession.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(MaxPerSession) + "',";
            sQry += string.IsNullOrWhiteSpace(MaxPerDay.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(MaxPerDay) + "',";
            // IsActive carries no trailing comma because it ends the value list when the flag is
            // off; the optional values below therefore begin with their own comma.
            sQry += string.IsNullOrWhiteSpace(IsActive) ? "NULL" : "'" + Utils.ReplaceChars(IsActive) + "'";
            // This check must match the one in the column list above, or the column and value
            // counts differ and the insert fails.
            if (Utils.bolIsSaccoPrinonor == true)
            {
                sQry += string.IsNullOrWhiteSpace(SecondPartyCommission.ToString()) ? ",NULL" : ",'" + Utils.ReplaceChars(SecondPartyCommission) + "'";
                sQry += string.IsNullOrWhiteSpace(MNOChargeRecoverFrom) ? ",NULL" : ",'" + Utils.ReplaceChars(MNOChargeRecoverFrom) + "'";
                sQry += string.IsNullOrWhiteSpace(CustomNarration) ? ",NULL" : ",'" + Utils.ReplaceChars(CustomNarration) + "'";
            }
            sQry += ")";

            return mDAL.ExecuteQuery(sQry);
        }

        /// <summary>
        /// Rewrites every column from this instance for rows whose TransactionType equals
        /// RefTransactionType. Because the key comes from the parameter rather than the property,
        /// the TransactionType property can hold a new value for the same row. Returns the
        /// mDAL.ExecuteQuery result.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefTransactionType)
        {
            string sQry = " UPDATE mbanking.MBankingCharges SET ";
            sQry += "TransactionType=" + (string.IsNullOrWhiteSpace(TransactionType.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(TransactionType) + "',");
            sQry += "TransactionName=" + (string.IsNullOrWhiteSpace(TransactionName) ? "NULL," : "'" + Utils.ReplaceChars(TransactionName) + "',");
            sQry += "Narration=" + (string.IsNullOrWhiteSpace(Narration) ? "NULL," : "'" + Utils.ReplaceChars(Narration) + "',");
            sQry += "Commission=" + (string.IsNullOrWhiteSpace(Commission.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(Commission) + "',");
            sQry += "VendorCommission=" + (string.IsNullOrWhiteSpace(VendorCommission.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(VendorCommission) + "',");
            sQry += "IntrOnly=" + (string.IsNullOrWhiteSpace(IntrOnly) ? "NULL," : "'" + Utils.ReplaceChars(IntrOnly) + "',");
            sQry += "MBankingCommType=" + (string.IsNullOrWhiteSpace(MBankingCommType) ? "NULL," : "'" + Utils.ReplaceChars(MBankingCommType) + "',");
            sQry += "MNOCharge=" + (string.IsNullOrWhiteSpace(MNOCharge.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(MNOCharge) + "',");
            sQry += "MNOChargeType=" + (string.IsNullOrWhiteSpace(MNOChargeType) ? "NULL," : "'" + Utils.ReplaceChars(MNOChargeType) + "',");
            sQry += "MinPerSession=" + (string.IsNullOrWhiteSpace(MinPerSession.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(MinPerSession) + "',");
            sQry += "MaxPerSession=" + (string.IsNullOrWhiteSpace(MaxPerSession.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(MaxPerSession) + "',");
            sQry += "MaxPerDay=" + (string.IsNullOrWhiteSpace(MaxPerDay.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(MaxPerDay) + "',");
            // As in SaveAsNew, the last unconditional assignment has no comma, and each optional
            // assignment below starts with one.
            sQry += "IsActive=" + (string.IsNullOrWhiteSpace(IsActive) ? "NULL" : "'" + Utils.ReplaceChars(IsActive) + "'");
            // Without the flag these three columns are left unchanged in the table, whatever this
            // instance holds.
            if (Utils.bolIsSaccoPrinonor == true)
            {
                sQry += ",SecondPartyCommission=" + (string.IsNullOrWhiteSpace(SecondPartyCommission.ToString()) ? "NULL" : "'" + Utils.ReplaceChars(SecondPartyCommission) + "'");
                sQry += ",MNOChargeRecoverFrom=" + (string.IsNullOrWhiteSpace(MNOChargeRecoverFrom) ? "NULL" : "'" + Utils.ReplaceChars(MNOChargeRecoverFrom) + "'");
                sQry += ",CustomNarration=" + (string.IsNullOrWhiteSpace(CustomNarration) ? "NULL" : "'" + Utils.ReplaceChars(CustomNarration) + "'");
            }
            // Every row matching RefTransactionType receives the same values; when no row matches,
            // the statement changes nothing.
            sQry = sQry + " WHERE TransactionType ='" + Utils.ReplaceChars(RefTransactionType) + "'";

            return mDAL.ExecuteQuery(sQry);
        }


    }
}
