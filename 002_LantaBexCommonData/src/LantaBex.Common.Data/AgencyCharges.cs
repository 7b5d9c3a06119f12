/*
 * Maps Main.AgencyCharges rows to and from objects. Each row ties a class code and account number
 * to a charge type, a FromAmount and ToAmount pair, a ChargeAmount and ChargePercentage, and a
 * CommsType with agent and provider amounts. GetRecords lists the rows with a non-null RefID,
 * optionally narrowed to one charge type. SaveAsNew and SaveAsEdit turn the current property
 * values into INSERT and UPDATE text for the DAL. Text fields follow the blank-as-NULL rule, but
 * the decimal fields are always written as numbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class AgencyCharges
    {
        public string RefID { get; set; }
        public string ClassCode { get; set; }
        public string AccountNo { get; set; }
        public string ChargeType { get; set; }
        /// <summary>
        /// The six decimal fields default to 0 and are never written as NULL, because their text
        /// form is never blank.
        /// </summary>
        public decimal FromAmount { get; set; }
        public decimal ToAmount { get; set; }
        public decimal ChargeAmount { get; set; }
        public decimal ChargePercentage { get; set; }
        public string CommsType { get; set; }
        public decimal AgentComms { get; set; }
        public decimal ProviderComms { get; set; }

        public AgencyCharges()
        {
            //do nothing
        }

        /// <summary>
        /// A blank chargeType returns every row with a RefID; otherwise only rows with exactly that
        /// ChargeType, after Utils.ReplaceChars, are returned.
        /// </summary>
        public List<AgencyCharges> GetRecords(DAL mDAL, String chargeType)
        {
            string CommandText = "SELECT RefID,ClassCode,AccountNo,ChargeType,FromAmount,ToAmount,ChargeAmount,ChargePercentage,CommsType,AgentComms,ProviderComms FROM Main.AgencyCharges WHERE RefID IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(chargeType)) { CommandText += " AND ChargeType='" + Utils.ReplaceChars(chargeType) + "' "; }

            using (DataTable mTable = mDAL.GetRecordsAsDataTable(CommandText, nameof(GetRecords), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AgencyCharges.cs", 29))
            {

                List<AgencyCharges> mRs = new List<AgencyCharges>();
                foreach (DataRow mRow in mTable.Rows)
                {
                    // NULL text columns become empty strings and NULL amounts become 0, since the
                    // fallback "0" converts to decimal zero; a missing ToAmount reads as 0 instead
                    // of failing.
                    AgencyCharges mRecord = new AgencyCharges
                    {
                        RefID = Convert.ToString(mRow["RefID"] == DBNull.Value ? "" : mRow["RefID"]),
                        ClassCode = Convert.ToString(mRow["ClassCode"] == DBNull.Value ? "" : mRow["ClassCode"]),
                        AccountNo = Convert.ToString(mRow["AccountNo"] == DBNull.Value ? "" : mRow["AccountNo"]),
                        ChargeType = Convert.ToString(mRow["ChargeType"] == DBNull.Value ? "" : mRow["ChargeType"]),
                        FromAmount = Convert.ToDecimal(mRow["FromAmount"] == DBNull.Value ? "0" : mRow["FromAmount"]),
                        ToAmount = Convert.ToDecimal(mRow["ToAmount"] == DBNull.Value ? "0" : mRow["ToAmount"]),
                        ChargeAmount = Convert.ToDecimal(mRow["ChargeAmount"] == DBNull.Value ? "0" : mRow["ChargeAmount"]),
                        ChargePercentage = Convert.ToDecimal(mRow["ChargePercentage"] == DBNull.Value ? "0" : mRow["ChargePercentage"]),
                        CommsType = Convert.ToString(mRow["CommsType"] == DBNull.Value ? "" : mRow["CommsType"]),
                        AgentComms = Convert.ToDecimal(mRow["AgentComms"] == DBNull.Value ? "0" : mRow["AgentComms"]),
                        ProviderComms = Convert.ToDecimal(mRow["ProviderComms"] == DBNull.Value ? "0" : mRow["ProviderComms"])
                    };
                    mRs.Add(mRecord); //add record
                }
                return mRs;
            }
        }

        /// <summary>
        /// Every column, RefID included, is taken from the object. A blank RefID is written as
        /// NULL, and GetRecords will not return that row because it selects only non-null RefID
        /// values.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string CommandText = "INSERT INTO Main.AgencyCharges(RefID,ClassCode,AccountNo,ChargeType,FromAmount,ToAmount,ChargeAmount,ChargePercentage,CommsType,AgentComms,ProviderComms)VALUES(";
            CommandText += (string.IsNullOrWhiteSpace(RefID)) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            CommandText += (string.IsNullOrWhiteSpace(ClassCode)) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
            CommandText += (string.IsNullOrWhiteSpace(AccountNo)) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',";
            CommandText += (string.IsNullOrWhiteSpace(ChargeType)) ? "NULL," : "'" + Utils.ReplaceChars(ChargeType) + "',";
            // The IsNullOrWhiteSpace test on a decimal's ToString never succeeds, so the NULL
            // branch is never taken and an amount of 0 is written as a quoted 0, not NULL. The
            // decimal itself, not its ToString text, is what goes to Utils.ReplaceChars.
            CommandText += (string.IsNullOrWhiteSpace(FromAmount.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(FromAmount) + "',";
            CommandText += (string.IsNullOrWhiteSpace(ToAmount.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(ToAmount) + "',";
            CommandText += (string.IsNullOrWhiteSpace(ChargeAmount.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(ChargeAmount) + "',";
            CommandText += (string.IsNullOrWhiteSpace(ChargePercentage.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(ChargePercentage) + "',";
            CommandText += (string.IsNullOrWhiteSpace(CommsType)) ? "NULL," : "'" + Utils.ReplaceChars(CommsType) + "',";
            CommandText += (string.IsNullOrWhiteSpace(AgentComms.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(AgentComms) + "',";
            CommandText += (string.IsNullOrWhiteSpace(ProviderComms.ToString())) ? "NULL)" : "'" + Utils.ReplaceChars(ProviderComms) + "')";

            return mDAL.ExecuteQuery(CommandText, nameof(SaveAsNew), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AgencyCharges.cs", 66);
        }

        /// <summary>
        /// RefRefID picks the rows to change by their current RefID and the RefID property gives
        /// the new value, so the same call can rename the key; all eleven columns are rewritten.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefRefID)
        {
            string CommandText = " UPDATE Main.AgencyCharges SET ";

            CommandText += "RefID=" + ((string.IsNullOrWhiteSpace(RefID)) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            CommandText += "ClassCode=" + ((string.IsNullOrWhiteSpace(ClassCode)) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
            CommandText += "AccountNo=" + ((string.IsNullOrWhiteSpace(AccountNo)) ? "NULL," : "'" + Utils.ReplaceChars(AccountNo) + "',");
            CommandText += "ChargeType=" + ((string.IsNullOrWhiteSpace(ChargeType)) ? "NULL," : "'" + Utils.ReplaceChars(ChargeType) + "',");
            // Amounts are always written, so an edit cannot set one to NULL, and a zero in memory
            // overwrites the stored value with 0.
            CommandText += "FromAmount=" + ((string.IsNullOrWhiteSpace(FromAmount.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(FromAmount) + "',");            
            CommandText += "ToAmount=" + ((string.IsNullOrWhiteSpace(ToAmount.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(ToAmount) + "',");
            CommandText += "ChargeAmount=" + ((string.IsNullOrWhiteSpace(ChargeAmount.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(ChargeAmount) + "',");
            CommandText += "ChargePercentage=" + ((string.IsNullOrWhiteSpace(ChargePercentage.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(ChargePercentage) + "',");
            CommandText += "CommsType=" + ((string.IsNullOrWhiteSpace(CommsType)) ? "NULL," : "'" + Utils.ReplaceChars(CommsType) + "',");
            CommandText += "AgentComms=" + ((string.IsNullOrWhiteSpace(AgentComms.ToString())) ? "NULL," : "'" + Utils.ReplaceChars(AgentComms) + "',");
            // As the last SET item, this entry has no trailing comma; the WHERE clause follows
            // directly.
            CommandText += "ProviderComms=" + ((string.IsNullOrWhiteSpace(ProviderComms.ToString())) ? "NULL" : "'" + Utils.ReplaceChars(ProviderComms) + "'");

            CommandText += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";
            
            return mDAL.ExecuteQuery(CommandText, nameof(SaveAsEdit), @"D:\ELROVO\_LantaBex.NET\LantaBex.Common.Data\AgencyCharges.cs", 85);
        }
    }
}
