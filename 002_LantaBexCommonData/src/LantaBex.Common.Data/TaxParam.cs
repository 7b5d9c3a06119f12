/*
 * Keeps tax definitions in Main.TaxParam, each linked through TaxSysCode to an account in
 * Main.AccountsList. GetRecords returns the taxes whose account is in a given class, with the
 * account's user code and name attached, optionally narrowed to one tax code. SaveAsNew,
 * SaveAsEdit and Delete write single rows, storing TaxActive as 'Y' or 'N'. The account code and
 * name are filled only when reading and are never saved.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class TaxParam
    {
        public TaxParam()
        { }

        public string TaxCode
        {
            get;
            set;
        }
        public string TaxName
        {
            get;
            set;
        }
        public string RateType
        {
            get;
            set;
        }
        public decimal TaxRate
        {
            get;
            set;
        }
        public bool TaxActive
        {
            get;
            set;
        }
        public string TaxAccountSysCode
        {
            get;
            set;
        }
        /// <summary>
        /// Both account display values have private setters and are filled only by GetRecords from
        /// the joined account row.
        /// </summary>
        public string TaxAccountUserCode { get; private set; }
        public string TaxAccountAccountName { get; private set; }

        /// <summary>
        /// Returns an empty list when nothing matches; ClassCode is always applied, while a blank
        /// taxCode adds no filter.
        /// </summary>
        public List<TaxParam> GetRecords(DAL mDAL, string taxCode, string ClassCode)
        {
            // Because the ClassCode test is in WHERE, a tax whose TaxSysCode matches no account
            // has a NULL B.ClassCode and is left out, even though the join is a LEFT JOIN. The
            // base string ends in a space so the appended AND joins cleanly.
            string SQLString = "SELECT B.UserCode,B.AccountName,TaxCode,TaxName,RateType,TaxRate,TaxActive,TaxSysCode FROM Main.TaxParam A LEFT JOIN Main.AccountsList B ON A.TaxSysCode=B.sysCode WHERE TaxCode IS NOT NULL AND B.ClassCode='" + Utils.ReplaceChars(ClassCode) + "' ";
            SQLString += Utils.StringIsNullOrWhiteSpace(taxCode) ? "" : "AND TaxCode='" + Utils.ReplaceChars(taxCode) + "'";
            using (DataTable records = mDAL.GetRecordsAsDataTable(SQLString))
            {
                List<TaxParam> lst = new List<TaxParam>();
                foreach (DataRow dr in records.Rows)
                {
                    TaxParam obj = new TaxParam();
                    obj.TaxCode = Convert.ToString(dr["TaxCode"] == DBNull.Value ? "" : dr["TaxCode"]);
                    obj.TaxName = Convert.ToString(dr["TaxName"] == DBNull.Value ? "" : dr["TaxName"]);
                    obj.RateType = Convert.ToString(dr["RateType"] == DBNull.Value ? "" : dr["RateType"]);
                    obj.TaxRate = Convert.ToDecimal(dr["TaxRate"] == DBNull.Value ? "0" : dr["TaxRate"]);
                    // Only "Y", in either case, gives true; "N", any other text or NULL gives
                    // false.
                    obj.TaxActive = Utils.EqualsIgnoreCase(Convert.ToString(dr["TaxActive"] == DBNull.Value ? "" : dr["TaxActive"]), "Y");
                    obj.TaxAccountSysCode = Convert.ToString(dr["TaxSysCode"] == DBNull.Value ? "" : dr["TaxSysCode"]);
                    obj.TaxAccountUserCode = Convert.ToString(dr["UserCode"] == DBNull.Value ? "" : dr["UserCode"]);
                    obj.TaxAccountAccountName = Convert.ToString(dr["AccountName"] == DBNull.Value ? "" : dr["AccountName"]);
                    lst.Add(obj);
                }

                return lst;
            }
        }
        /// <summary>
        /// TaxRate is put straight into quotes without ReplaceChars, and TaxActive always writes
        /// 'Y' or 'N', never NULL.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string SQLString = "INSERT INTO Main.TaxParam(TaxCode,TaxName,RateType,TaxRate,TaxActive,TaxSysCode)VALUES(";
            SQLString = SQLString + (string.IsNullOrWhiteSpace(TaxCode) ? "NULL," : "'" + Utils.ReplaceChars(TaxCode) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(TaxName) ? "NULL," : "'" + Utils.ReplaceChars(TaxName) + "',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',");
            SQLString = SQLString + "'" + TaxRate.ToString() + "',";
            SQLString = SQLString + (TaxActive ? "'Y'," : "'N',");
            SQLString = SQLString + (string.IsNullOrWhiteSpace(TaxAccountSysCode) ? "NULL)" : "'" + Utils.ReplaceChars(TaxAccountSysCode) + "')");
            return mDAL.ExecuteQuery(SQLString);
        }
        /// <summary>
        /// RefTaxCode picks the row and the TaxCode property supplies its new code, so a tax can be
        /// renamed; a blank TaxCode sets it to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefTaxCode, string ClassCode)
        {
            string SQLString = " UPDATE Main.TaxParam SET ";
            SQLString = SQLString + "TaxCode=" + (string.IsNullOrWhiteSpace(TaxCode) ? "NULL," : "'" + Utils.ReplaceChars(TaxCode) + "',");
            SQLString = SQLString + "TaxName=" + (string.IsNullOrWhiteSpace(TaxName) ? "NULL," : "'" + Utils.ReplaceChars(TaxName) + "',");
            SQLString = SQLString + "RateType=" + (string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',");
            SQLString = SQLString + "TaxRate='" + TaxRate.ToString() + "',";
            SQLString = SQLString + "TaxActive=" + (TaxActive ? "'Y'," : "'N',");
            SQLString = SQLString + "TaxSysCode=" + (string.IsNullOrWhiteSpace(TaxAccountSysCode) ? "NULL" : "'" + Utils.ReplaceChars(TaxAccountSysCode) + "'");
            SQLString = SQLString + " WHERE TaxCode ='" + Utils.ReplaceChars(RefTaxCode) + "'";
            return mDAL.ExecuteQuery(SQLString);
        }
        /// <summary>
        /// Removes every row with the given code and returns whatever mDAL.ExecuteQuery returns for
        /// the statement.
        /// </summary>
        public int Delete(DAL mDAL, string RefTaxCode)
        {
            string SQLString = " DELETE FROM Main.TaxParam WHERE TaxCode ='" + Utils.ReplaceChars(RefTaxCode) + "'";
            return mDAL.ExecuteQuery(SQLString);
        }
    }
}
