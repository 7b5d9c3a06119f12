/*
 * Loads and saves teller end-of-day cash reconciliations kept in a table inside the database named
 * by the caller, with teller account names taken from Main.AccountsList. GetRecords builds one
 * SELECT, appends an AND clause for each filter that was given, and turns every returned row into
 * an object, using "" for NULL text and 0 for NULL amounts. SaveAsNew writes the current property
 * values as a new row. SaveAsEdit overwrites all sixteen stored columns of the row found by teller
 * account, module name and date. In both save methods a blank text property is written as SQL NULL
 * rather than as an empty string.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    #region Main
    /// <summary>
    /// One object holds one teller's figures for one end-of-day date and module, and also carries
    /// the methods that read and write such rows.
    /// </summary>
    public class EODTellerReconciliation
    {
        #region GetSet 
        public string TellerName { get; set; }
        public string TellerAccount { get; set; }
        /// <summary>
        /// Kept as text: GetRecords fills it in dd/mm/yyyy form, already formatted by MySQL, while
        /// both save methods send it to the database exactly as it is set.
        /// </summary>
        public string EOD_Date { get; set; }
        public decimal Bal_BF { get; set; }
        public decimal TotalReceipts { get; set; }
        public decimal TotalPayments { get; set; }
        public decimal SystemCIH { get; set; }
        public decimal ActualCIH { get; set; }
        /// <summary>
        /// Read and written like every other amount; no method here computes it from the other cash
        /// figures.
        /// </summary>
        public decimal Difference { get; set; }
        public decimal BAl_CD { get; set; }
        public string DocNo { get; set; }
        public string ModuleName { get; set; }
        public string Posted { get; set; }
        public string PostedBy { get; set; }
        public string ShortageAccCode { get; set; }
        public string SurplusAccCode { get; set; }
        /// <summary>
        /// Filled only from the joined AccountsList row in GetRecords and never written back, so
        /// only that method can set it.
        /// </summary>
        public string TellerAccountName { get; private set; }

        #endregion GetSet

        #region Constructors 
        public EODTellerReconciliation() { }
        #endregion Constructors
        #region Getters 
        /// <summary>
        /// A blank DBName returns an empty list without querying, because the table name needs the
        /// database prefix. Each null or blank filter argument is skipped, so passing nothing but
        /// DBName returns every row that has a TellerAccount.
        /// </summary>
        public List<EODTellerReconciliation> GetRecords(DAL mDAL, string DBName, string tellerAccount, string classCode, string PeriodCode, string eOD_Date_InUser, string tellerName, string PostedStatus) {
            if(string.IsNullOrWhiteSpace(DBName)) { return new List<EODTellerReconciliation>(); }
            // The LEFT JOIN keeps reconciliation rows that have no matching account, whose
            // AccountName then comes back NULL and ends up "". The always-true TellerAccount IS
            // NOT NULL condition lets every later filter begin with AND.
            string strQry = "SELECT B.AccountName,A.TellerName,A.TellerAccount,CAST(DATE_FORMAT(A.EOD_Date,'%d/%m/%Y') AS CHAR) AS EOD_Date,A.Bal_BF,A.TotalReceipts,A.TotalPayments,A.SystemCIH,A.ActualCIH,A.Difference,A.BAl_CD,A.DocNo,A.ModuleName,A.Posted,A.PostedBy,A.ShortageAccCode,A.SurplusAccCode FROM " + DBName + ".EODTellerReconciliation A LEFT JOIN Main.AccountsList B ON A.ModuleName=B.ClassCode AND A.TellerAccount=B.UserCode WHERE TellerAccount IS NOT NULL ";
            if (!string.IsNullOrWhiteSpace(tellerAccount)) {
                strQry += " AND TellerAccount='" + Utils.ReplaceChars(tellerAccount) + "'";
            }
            if(!string.IsNullOrWhiteSpace(tellerName)) {
                strQry += " AND TellerName='" + Utils.ReplaceChars(tellerName) + "'";
            }
            if(!string.IsNullOrWhiteSpace(classCode)) {
                strQry += " AND ModuleName='" + Utils.ReplaceChars(classCode) + "'";
            }
            // Matching ignores case: "Posted" or "YES" keeps rows with Posted='YES', "Unposted" or
            // "NO" keeps rows with Posted='NO', and any other value adds no filter at all.
            if (!string.IsNullOrWhiteSpace(PostedStatus)) {
                if (Utils.EqualsIgnoreCase(PostedStatus, "Posted")) {
                    strQry += " AND Posted='YES'";
                } else if (Utils.EqualsIgnoreCase(PostedStatus, "Unposted")) {
                    strQry += " AND Posted='NO'";
                } else if (Utils.EqualsIgnoreCase(PostedStatus, "NO")) {
                    strQry += " AND Posted='NO'";
                }
                else if (Utils.EqualsIgnoreCase(PostedStatus, "YES"))
                {
                    strQry += " AND Posted='YES'";
                }
            }
            // The date arrives in the user's format and is converted to MySQL form before it is
            // compared with the stored column.
            if (!string.IsNullOrWhiteSpace(eOD_Date_InUser) && !Utils.StringIsNullOrWhiteSpace(eOD_Date_InUser)) {
                strQry += " AND EOD_Date='" + Utils.ConvertUserDateToMySQL(Utils.ReplaceChars(eOD_Date_InUser)) + "'";
            }
            // Compared with MONTH(EOD_Date), so this is a month number and the year is not
            // restricted: "3" matches March rows from every year.
            if(!string.IsNullOrWhiteSpace(PeriodCode)) { strQry += " AND MONTH(EOD_Date)='" + Utils.ReplaceChars(PeriodCode) + "' "; }
            // The using block disposes the DataTable once the list has been built, so the objects
            // that are returned hold only copied values.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strQry)) {
                List<EODTellerReconciliation> list = new List<EODTellerReconciliation>();
                foreach (DataRow dr in dt.Rows) {
                    EODTellerReconciliation record = new EODTellerReconciliation();
                    record.TellerName = System.Convert.ToString(dr["TellerName"] == DBNull.Value ? "" : dr["TellerName"]);
                    record.TellerAccount = System.Convert.ToString(dr["TellerAccount"] == DBNull.Value ? "" : dr["TellerAccount"]);
                    record.EOD_Date = System.Convert.ToString(dr["EOD_Date"] == DBNull.Value ? "" : dr["EOD_Date"]);
                    // A NULL amount is replaced by the string "0", which Convert.ToDecimal turns
                    // into 0m.
                    record.Bal_BF = System.Convert.ToDecimal(dr["Bal_BF"] == DBNull.Value ? "0" : dr["Bal_BF"]);
                    record.TotalReceipts = System.Convert.ToDecimal(dr["TotalReceipts"] == DBNull.Value ? "0" : dr["TotalReceipts"]);
                    record.TotalPayments = System.Convert.ToDecimal(dr["TotalPayments"] == DBNull.Value ? "0" : dr["TotalPayments"]);
                    record.SystemCIH = System.Convert.ToDecimal(dr["SystemCIH"] == DBNull.Value ? "0" : dr["SystemCIH"]);
                    record.ActualCIH = System.Convert.ToDecimal(dr["ActualCIH"] == DBNull.Value ? "0" : dr["ActualCIH"]);
                    record.Difference = System.Convert.ToDecimal(dr["Difference"] == DBNull.Value ? "0" : dr["Difference"]);
                    record.BAl_CD = System.Convert.ToDecimal(dr["BAl_CD"] == DBNull.Value ? "0" : dr["BAl_CD"]);
                    record.DocNo = System.Convert.ToString(dr["DocNo"] == DBNull.Value ? "" : dr["DocNo"]);
                    record.ModuleName = System.Convert.ToString(dr["ModuleName"] == DBNull.Value ? "" : dr["ModuleName"]);
                    record.Posted = System.Convert.ToString(dr["Posted"] == DBNull.Value ? "" : dr["Posted"]);
                    record.PostedBy = System.Convert.ToString(dr["PostedBy"] == DBNull.Value ? "" : dr["PostedBy"]);
                    record.ShortageAccCode = System.Convert.ToString(dr["ShortageAccCode"] == DBNull.Value ? "" : dr["ShortageAccCode"]);
                    record.SurplusAccCode = System.Convert.ToString(dr["SurplusAccCode"] == DBNull.Value ? "" : dr["SurplusAccCode"]);
                    record.TellerAccountName = System.Convert.ToString(dr["AccountName"] == DBNull.Value ? "" : dr["AccountName"]);
                    list.Add(record);
                }
                return list;
            }

        }
        #endregion Getters

        #region Setters
        /// <summary>
        /// Each value is appended in the same order as the column list, and the last one closes the
        /// VALUES parenthesis. Amounts use the invariant culture, so 1234.5 is always written as
        /// 1234.5, whatever the machine's regional settings.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName) {
            string strQry = "INSERT INTO " + DBName + ".EODTellerReconciliation(TellerName,TellerAccount,EOD_Date,Bal_BF,TotalReceipts,TotalPayments,SystemCIH,ActualCIH,Difference,BAl_CD,DocNo,ModuleName,Posted,PostedBy,ShortageAccCode,SurplusAccCode)VALUES(";
            strQry += string.IsNullOrWhiteSpace(TellerName) ? "NULL," : "'" + Utils.ReplaceChars(TellerName) + "',";
            strQry += string.IsNullOrWhiteSpace(TellerAccount) ? "NULL," : "'" + Utils.ReplaceChars(TellerAccount) + "',";
            strQry += string.IsNullOrWhiteSpace(EOD_Date) ? "NULL," : "'" + Utils.ReplaceChars(EOD_Date) + "',";
            strQry += Bal_BF.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strQry += TotalReceipts.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strQry += TotalPayments.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strQry += SystemCIH.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strQry += ActualCIH.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strQry += Difference.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strQry += BAl_CD.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
            strQry += string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',";
            strQry += string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',";
            strQry += string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',";
            strQry += string.IsNullOrWhiteSpace(PostedBy) ? "NULL," : "'" + Utils.ReplaceChars(PostedBy) + "',";
            strQry += string.IsNullOrWhiteSpace(ShortageAccCode) ? "NULL," : "'" + Utils.ReplaceChars(ShortageAccCode) + "',";
            strQry += string.IsNullOrWhiteSpace(SurplusAccCode) ? "NULL)" : "'" + Utils.ReplaceChars(SurplusAccCode) + "')";
            return mDAL.ExecuteQuery(strQry);
        }

        /// <summary>
        /// The row is found through the three arguments, not through the properties, so setting new
        /// TellerAccount, ModuleName or EOD_Date values and passing the old ones moves the row to a
        /// new key. The date argument goes in unconverted and must already be in MySQL form.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string tellerAccount, string classCode, string eOD_Date_InMYSQL) {
            string strQry = " UPDATE " + DBName + ".EODTellerReconciliation SET ";
            strQry += "TellerName=" + (string.IsNullOrWhiteSpace(TellerName) ? "NULL," : "'" + Utils.ReplaceChars(TellerName) + "',");
            strQry += "TellerAccount=" + (string.IsNullOrWhiteSpace(TellerAccount) ? "NULL," : "'" + Utils.ReplaceChars(TellerAccount) + "',");
            strQry += "EOD_Date=" + (string.IsNullOrWhiteSpace(EOD_Date) ? "NULL," : "'" + Utils.ReplaceChars(EOD_Date) + "',");
            // Unlike in SaveAsNew, these amounts are formatted with plain ToString(), which uses
            // the current culture, and are wrapped in quotes.
            strQry += "Bal_BF='" + Bal_BF.ToString() + "',";
            strQry += "TotalReceipts='" + TotalReceipts.ToString() + "',";
            strQry += "TotalPayments='" + TotalPayments.ToString() + "',";
            strQry += "SystemCIH='" + SystemCIH.ToString() + "',";
            strQry += "ActualCIH='" + ActualCIH.ToString() + "',";
            strQry += "Difference='" + Difference.ToString() + "',";
            strQry += "BAl_CD='" + BAl_CD.ToString() + "',";
            strQry += "DocNo=" + (string.IsNullOrWhiteSpace(DocNo) ? "NULL," : "'" + Utils.ReplaceChars(DocNo) + "',");
            strQry += "ModuleName=" + (string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',");
            strQry += "Posted=" + (string.IsNullOrWhiteSpace(Posted) ? "NULL," : "'" + Utils.ReplaceChars(Posted) + "',");
            strQry += "PostedBy=" + (string.IsNullOrWhiteSpace(PostedBy) ? "NULL," : "'" + Utils.ReplaceChars(PostedBy) + "',");
            strQry += "ShortageAccCode=" + (string.IsNullOrWhiteSpace(ShortageAccCode) ? "NULL," : "'" + Utils.ReplaceChars(ShortageAccCode) + "',");
            // This last assignment has no trailing comma, so the WHERE clause can follow it
            // directly.
            strQry += "SurplusAccCode=" + (string.IsNullOrWhiteSpace(SurplusAccCode) ? "NULL" : "'" + Utils.ReplaceChars(SurplusAccCode) + "'");
            strQry += " WHERE TellerAccount ='" + Utils.ReplaceChars(tellerAccount) + "' AND ModuleName='" + Utils.ReplaceChars(classCode) + "' AND EOD_Date='" + Utils.ReplaceChars(eOD_Date_InMYSQL) + "'";
            return mDAL.ExecuteQuery(strQry);
        }

        #endregion Setters

    }
    #endregion Main


}
