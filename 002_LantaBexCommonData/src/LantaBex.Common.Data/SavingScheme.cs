/*
 * Maps rows of Main.SavingSchemes, joined to Main.AccountsList for the account's user code, to and
 * from SavingScheme objects. The second GetRecords overload does all the reading: it builds one of
 * two SELECT shapes depending on GetterSettings.GetDetailedData, adds optional filters, runs the
 * query through the DAL passed in and copies each row into a new object. The first overload turns
 * an account user code and class code into a scheme code and then hands off to the second.
 * SaveAsNew and SaveAsEdit go the other way, writing the current property values as an INSERT, or
 * as an UPDATE keyed on a given scheme code. Nothing is kept between calls; each method builds its
 * SQL text and runs it at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LantaBex.Common.Utilities;
using System.Data;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// This class provides mechanism for fetching and updating records from the table eg Main.SavingSchemes
    /// </summary>
    public class SavingScheme
    {
        /// <summary>
        /// Every column value, flags and amounts included, is held as a string. GetRecords turns a
        /// database NULL into an empty string, and both save methods turn an empty or whitespace
        /// value back into NULL, so NULL columns stay NULL through a load and save.
        /// </summary>
        public string SchemeCode { set; get; }
        public string SchemeName { set; get; }
        public string SchemeUsed { set; get; }
        /// <summary>
        /// Holds the SchemeAcc column, the sysCode that links to Main.AccountsList; SchemeAccount
        /// below holds that row's UserCode instead.
        /// </summary>
        public string SchemeAccSysCode { set; get; }
        public string IsWelfare { set; get; }
        public string NoSavingsRqd { set; get; }
        public string PrdCd { set; get; }
        public string Contribution { set; get; }
        public string ISCapital { set; get; }
        public string EarnsDividend { set; get; }
        public string MiscDed { set; get; }
        public string Refundable { set; get; }
        public string Mandatory { set; get; }
        public string MaxContribution { set; get; }
        public string IsPriority { set; get; }
        public string PriorityPct { set; get; }
        public string IsMFI { set; get; }
        public string IsEquity { set; get; }
        public string IsVoluntaryDairySavings { set; get; }
        /// <summary>
        /// Both are filled only by GetRecords, from the joined account row and from the
        /// mobile-contribution column or its substitute; neither save method writes them back.
        /// </summary>
        public string SchemeAccount { get; private set; }
        public bool AllowMobileContribution { get; private set; }

        public SavingScheme()
        {
        }

        /// <summary>
        /// Finds the scheme whose account has user code schemeAcc within class classCode and
        /// returns that scheme's records from the other overload. Because the WHERE tests
        /// B.UserCode and B.ClassCode, schemes with no matching account row never match despite the
        /// LEFT JOIN. The value read back is used as a scheme code, and A.SchemeCode is the first
        /// selected column.
        /// </summary>
        public List<SavingScheme> GetRecords(string classCode, DAL mDAL, string schemeAcc)
        {
            // Starts empty so the caller gets an empty list, not null, when no scheme matches.
            List<SavingScheme> mData = new List<SavingScheme>();
            string strqry = "SELECT A.SchemeCode,B.UserCode AS SchemeAccount,A.SchemeName,A.SchemeUsed,A.SchemeAcc ";
            strqry += " FROM Main.SavingSchemes A LEFT JOIN Main.AccountsList B ON A.SchemeAcc=B.sysCode WHERE SchemeCode IS NOT NULL AND B.UserCode='" + Utils.ReplaceChars(schemeAcc) + "' AND B.ClassCode='" + Utils.ReplaceChars(classCode) + "' ";
            string strSchemeCode = mDAL.GetTableCellValue(strqry);
            // A null, empty or whitespace result means no match, so the second query is skipped.
            if(!Utils.StringIsNullOrWhiteSpace(strSchemeCode))
            {
                // allowMobileContribution stays at its default of false, so the
                // mobile-contribution filter is never added on this path.
                mData = GetRecords(mDAL, strSchemeCode);
            }
            return mData;
        }

        /// <summary>
        /// Returns every scheme with a non-null SchemeCode, or only the one named by schemeCode
        /// when that is non-blank. Both SELECT shapes produce the same column names, so the mapping
        /// loop below reads either one unchanged.
        /// </summary>
        public List<SavingScheme> GetRecords(DAL mDAL, string schemeCode,bool allowMobileContribution=false)
        {
            string strSqlSelect = "";
            // Detailed mode reads IsEquity and IsVoluntaryDairySavings from the table, and
            // AllowMobileContribution too unless one of the two settings below is on.
            if (GetterSettings.GetDetailedData)
            {
                strSqlSelect = "SELECT B.UserCode AS SchemeAccount,A.SchemeCode,A.SchemeName,A.SchemeUsed,A.SchemeAcc,A.IsWelfare,A.NoSavingsRqd,A.PrdCd,A.Contribution,A.ISCapital,A.EarnsDividend,A.MiscDed,A.Refundable,A.Mandatory,A.MaxContribution,A.IsPriority,A.PriorityPct,A.IsMFI,A.IsEquity,A.IsVoluntaryDairySavings,";
                // For these two settings the column is not read; every scheme is reported as
                // allowing mobile contributions.
                if (Utils.bolIsSaccoZendavio || Utils.bolIsSaccoSyvevio)
                {
                    strSqlSelect += " 'Y' AS AllowMobileContribution ";
                } else {
                    strSqlSelect += " A.AllowMobileContribution ";
                }
                strSqlSelect += " FROM Main.SavingSchemes A LEFT JOIN Main.AccountsList B ON A.SchemeAcc=B.sysCode WHERE SchemeCode IS NOT NULL ";
            }
            else
            {
                // Summary mode replaces IsEquity and IsVoluntaryDairySavings with the constant 'N'
                // and AllowMobileContribution with 'Y', so those columns are never read here.
                strSqlSelect = "SELECT B.UserCode AS SchemeAccount,A.SchemeCode,A.SchemeName,A.SchemeUsed,A.SchemeAcc,A.IsWelfare,A.NoSavingsRqd,A.PrdCd,A.Contribution,A.ISCapital,A.EarnsDividend,A.MiscDed,A.Refundable,A.Mandatory,A.MaxContribution,A.IsPriority,A.PriorityPct,A.IsMFI,'N' AS IsEquity,'N' AS IsVoluntaryDairySavings,";
                strSqlSelect += " 'Y' AS AllowMobileContribution";
                strSqlSelect += " FROM Main.SavingSchemes A LEFT JOIN Main.AccountsList B ON A.SchemeAcc=B.sysCode WHERE SchemeCode IS NOT NULL ";
            }

            // A blank schemeCode leaves the query unfiltered and returns all schemes.
            if (!Utils.StringIsNullOrWhiteSpace(schemeCode))
            {
                strSqlSelect = strSqlSelect + " AND A.SchemeCode='" + Utils.ReplaceChars(schemeCode) + "'";
            }
            // Only when Utils.bolIsSaccoPrinonor is set and the caller asks for it are schemes
            // limited to those whose stored AllowMobileContribution is 'Y'. The condition names
            // the table column, so it filters on stored data even in summary mode, where the
            // selected value is the constant 'Y'.
            if (Utils.bolIsSaccoPrinonor && allowMobileContribution)
            {
                strSqlSelect += " AND A.AllowMobileContribution='Y'";
            }

            // The using block disposes the DataTable after the list is built; the returned objects
            // hold only copied strings.
            using (DataTable dtData = mDAL.GetRecordsAsDataTable(strSqlSelect))
            {
                List<SavingScheme> mData = new List<SavingScheme>();
                foreach (DataRow dRow in dtData.Rows)
                {
                    SavingScheme mSave = new SavingScheme();
                    // Each DBNull column becomes an empty string before Convert.ToString, so no
                    // string property ends up null.
                    mSave.SchemeCode = Convert.ToString(dRow["SchemeCode"] == DBNull.Value ? "" : dRow["SchemeCode"]);
                    mSave.SchemeName = Convert.ToString(dRow["SchemeName"] == DBNull.Value ? "" : dRow["SchemeName"]);
                    mSave.SchemeUsed = Convert.ToString(dRow["SchemeUsed"] == DBNull.Value ? "" : dRow["SchemeUsed"]);
                    mSave.SchemeAccSysCode = Convert.ToString(dRow["SchemeAcc"] == DBNull.Value ? "" : dRow["SchemeAcc"]);
                    mSave.IsWelfare = Convert.ToString(dRow["IsWelfare"] == DBNull.Value ? "" : dRow["IsWelfare"]);
                    mSave.NoSavingsRqd = Convert.ToString(dRow["NoSavingsRqd"] == DBNull.Value ? "" : dRow["NoSavingsRqd"]);
                    mSave.PrdCd = Convert.ToString(dRow["PrdCd"] == DBNull.Value ? "" : dRow["PrdCd"]);
                    mSave.Contribution = Convert.ToString(dRow["Contribution"] == DBNull.Value ? "" : dRow["Contribution"]);
                    mSave.ISCapital = Convert.ToString(dRow["ISCapital"] == DBNull.Value ? "" : dRow["ISCapital"]);
                    mSave.EarnsDividend = Convert.ToString(dRow["EarnsDividend"] == DBNull.Value ? "" : dRow["EarnsDividend"]);
                    mSave.MiscDed = Convert.ToString(dRow["MiscDed"] == DBNull.Value ? "" : dRow["MiscDed"]);
                    mSave.Refundable = Convert.ToString(dRow["Refundable"] == DBNull.Value ? "" : dRow["Refundable"]);
                    mSave.Mandatory = Convert.ToString(dRow["Mandatory"] == DBNull.Value ? "" : dRow["Mandatory"]);
                    mSave.MaxContribution = Convert.ToString(dRow["MaxContribution"] == DBNull.Value ? "" : dRow["MaxContribution"]);
                    mSave.IsPriority = Convert.ToString(dRow["IsPriority"] == DBNull.Value ? "" : dRow["IsPriority"]);
                    mSave.PriorityPct = Convert.ToString(dRow["PriorityPct"] == DBNull.Value ? "" : dRow["PriorityPct"]);
                    mSave.IsMFI = Convert.ToString(dRow["IsMFI"] == DBNull.Value ? "" : dRow["IsMFI"]);
                    mSave.IsEquity = Convert.ToString(dRow["IsEquity"] == DBNull.Value ? "" : dRow["IsEquity"]);
                    mSave.IsVoluntaryDairySavings = Convert.ToString(dRow["IsVoluntaryDairySavings"] == DBNull.Value ? "" : dRow["IsVoluntaryDairySavings"]);
                    mSave.SchemeAccount = Convert.ToString(dRow["SchemeAccount"] == DBNull.Value ? "" : dRow["SchemeAccount"]);
                    // Unlike the string columns, a NULL here defaults to "Y" and so to true.
                    // Examples: NULL gives "Y" and true; 'N' gives false.
                    mSave.AllowMobileContribution = Utils.EqualsIgnoreCase(Convert.ToString(dRow["AllowMobileContribution"] == DBNull.Value ? "Y": dRow["AllowMobileContribution"]), "Y");

                    mData.Add(mSave);
                }
                return mData;
            }
        }

        /// <summary>
        /// Inserts the current values as a new row. Each blank or whitespace property is written as
        /// NULL, and any other is quoted after passing through Utils.ReplaceChars. The column list
        /// and the value chain must stay in the same order, and only the last value closes the list
        /// with a bracket instead of a comma. AllowMobileContribution and SchemeAccount are not
        /// written. Returns what DAL.ExecuteQuery returns.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string strSqlSaveAsNewRecord = "INSERT INTO Main.SavingSchemes(SchemeCode,SchemeName,SchemeUsed,SchemeAcc,IsWelfare,NoSavingsRqd,PrdCd,Contribution,ISCapital,EarnsDividend,MiscDed,Refundable,Mandatory,MaxContribution,IsPriority,PriorityPct,IsMFI,IsEquity,IsVoluntaryDairySavings)VALUES(" +
                                             (string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',") +
                                             (string.IsNullOrWhiteSpace(SchemeName) ? "NULL," : "'" + Utils.ReplaceChars(SchemeName) + "',") +
                                             (string.IsNullOrWhiteSpace(SchemeUsed) ? "NULL," : "'" + Utils.ReplaceChars(SchemeUsed) + "',") +
                                             (string.IsNullOrWhiteSpace(SchemeAccSysCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeAccSysCode) + "',") +
                                             (string.IsNullOrWhiteSpace(IsWelfare) ? "NULL," : "'" + Utils.ReplaceChars(IsWelfare) + "',") +
                                             (string.IsNullOrWhiteSpace(NoSavingsRqd) ? "NULL," : "'" + Utils.ReplaceChars(NoSavingsRqd) + "',") +
                                             (string.IsNullOrWhiteSpace(PrdCd) ? "NULL," : "'" + Utils.ReplaceChars(PrdCd) + "',") +
                                             (string.IsNullOrWhiteSpace(Contribution) ? "NULL," : "'" + Utils.ReplaceChars(Contribution) + "',") +
                                             (string.IsNullOrWhiteSpace(ISCapital) ? "NULL," : "'" + Utils.ReplaceChars(ISCapital) + "',") +
                                             (string.IsNullOrWhiteSpace(EarnsDividend) ? "NULL," : "'" + Utils.ReplaceChars(EarnsDividend) + "',") +
                                             (string.IsNullOrWhiteSpace(MiscDed) ? "NULL," : "'" + Utils.ReplaceChars(MiscDed) + "',") +
                                             (string.IsNullOrWhiteSpace(Refundable) ? "NULL," : "'" + Utils.ReplaceChars(Refundable) + "',") +
                                             (string.IsNullOrWhiteSpace(Mandatory) ? "NULL," : "'" + Utils.ReplaceChars(Mandatory) + "',") +
                                             (string.IsNullOrWhiteSpace(MaxContribution) ? "NULL," : "'" + Utils.ReplaceChars(MaxContribution) + "',") +
                                             (string.IsNullOrWhiteSpace(IsPriority) ? "NULL," : "'" + Utils.ReplaceChars(IsPriority) + "',") +
                                             (string.IsNullOrWhiteSpace(PriorityPct) ? "NULL," : "'" + Utils.ReplaceChars(PriorityPct) + "',") +
                                             (string.IsNullOrWhiteSpace(IsMFI) ? "NULL," : "'" + Utils.ReplaceChars(IsMFI) + "',") +
                                             (string.IsNullOrWhiteSpace(IsEquity) ? "NULL," : "'" + Utils.ReplaceChars(IsEquity) + "',") +
                                             (string.IsNullOrWhiteSpace(IsVoluntaryDairySavings) ? "NULL)" : "'" + Utils.ReplaceChars(IsVoluntaryDairySavings) + "')");
            return mDAL.ExecuteQuery(strSqlSaveAsNewRecord);
        }

        /// <summary>
        /// Overwrites every stored column of the row whose SchemeCode equals RefSchemeCode.
        /// SchemeCode itself is in the SET list, so giving the object a new code and passing the
        /// old one as RefSchemeCode renames the scheme. Any blank property sets its column to NULL,
        /// so the object must hold all current values, as one from GetRecords does. Example: a
        /// SchemeName of "  " writes SchemeName=NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefSchemeCode)
        {
            string strSqlSaveAsEditRecord = " UPDATE Main.SavingSchemes SET " +
                                                "SchemeCode=" + (string.IsNullOrWhiteSpace(SchemeCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeCode) + "',") +
                                                "SchemeName=" + (string.IsNullOrWhiteSpace(SchemeName) ? "NULL," : "'" + Utils.ReplaceChars(SchemeName) + "',") +
                                                "SchemeUsed=" + (string.IsNullOrWhiteSpace(SchemeUsed) ? "NULL," : "'" + Utils.ReplaceChars(SchemeUsed) + "',") +
                                                "SchemeAcc=" + (string.IsNullOrWhiteSpace(SchemeAccSysCode) ? "NULL," : "'" + Utils.ReplaceChars(SchemeAccSysCode) + "',") +
                                                "IsWelfare=" + (string.IsNullOrWhiteSpace(IsWelfare) ? "NULL," : "'" + Utils.ReplaceChars(IsWelfare) + "',") +
                                                "NoSavingsRqd=" + (string.IsNullOrWhiteSpace(NoSavingsRqd) ? "NULL," : "'" + Utils.ReplaceChars(NoSavingsRqd) + "',") +
                                                "PrdCd=" + (string.IsNullOrWhiteSpace(PrdCd) ? "NULL," : "'" + Utils.ReplaceChars(PrdCd) + "',") +
                                                "Contribution=" + (string.IsNullOrWhiteSpace(Contribution) ? "NULL," : "'" + Utils.ReplaceChars(Contribution) + "',") +
                                                "ISCapital=" + (string.IsNullOrWhiteSpace(ISCapital) ? "NULL," : "'" + Utils.ReplaceChars(ISCapital) + "',") +
                                                "EarnsDividend=" + (string.IsNullOrWhiteSpace(EarnsDividend) ? "NULL," : "'" + Utils.ReplaceChars(EarnsDividend) + "',") +
                                                "MiscDed=" + (string.IsNullOrWhiteSpace(MiscDed) ? "NULL," : "'" + Utils.ReplaceChars(MiscDed) + "',") +
                                                "Refundable=" + (string.IsNullOrWhiteSpace(Refundable) ? "NULL," : "'" + Utils.ReplaceChars(Refundable) + "',") +
                                                "Mandatory=" + (string.IsNullOrWhiteSpace(Mandatory) ? "NULL," : "'" + Utils.ReplaceChars(Mandatory) + "',") +
                                                "MaxContribution=" + (string.IsNullOrWhiteSpace(MaxContribution) ? "NULL," : "'" + Utils.ReplaceChars(MaxContribution) + "',") +
                                                "IsPriority=" + (string.IsNullOrWhiteSpace(IsPriority) ? "NULL," : "'" + Utils.ReplaceChars(IsPriority) + "',") +
                                                "PriorityPct=" + (string.IsNullOrWhiteSpace(PriorityPct) ? "NULL," : "'" + Utils.ReplaceChars(PriorityPct) + "',") +
                                                "IsMFI=" + (string.IsNullOrWhiteSpace(IsMFI) ? "NULL," : "'" + Utils.ReplaceChars(IsMFI) + "',") +
                                                "IsEquity=" + (string.IsNullOrWhiteSpace(IsEquity) ? "NULL," : "'" + Utils.ReplaceChars(IsEquity) + "',") +
                                                "IsVoluntaryDairySavings=" + (string.IsNullOrWhiteSpace(IsVoluntaryDairySavings) ? "NULL" : "'" + Utils.ReplaceChars(IsVoluntaryDairySavings) + "'") +
                                             " WHERE SchemeCode ='" + Utils.ReplaceChars(RefSchemeCode) + "'";
            // Only the last assignment ends without a comma, so the WHERE clause follows it
            // directly. Returns what DAL.ExecuteQuery returns.
            return mDAL.ExecuteQuery(strSqlSaveAsEditRecord);
        }
    }
}
