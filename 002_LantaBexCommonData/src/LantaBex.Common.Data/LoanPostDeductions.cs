/*
 * Maps rows of Main.LoanPostDeductions to objects and writes them back with SQL built as text.
 * GetRecords reads rows under optional charge code and loan code filters. The
 * GetterSettings.GetDetailedData flag decides whether the two debit-scheme columns are read from
 * the table or filled with fixed values. SaveAsNew inserts the current property values as one row,
 * and SaveAsEdit overwrites every row with a given charge code. Each method runs its statement
 * through the DAL the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Data;

using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class LoanPostDeductions
    {
        public string LoanCode { get; set; }
        public string ChargeCode { get; set; }
        public string ChargeName { get; set; }
        public string RateType { get; set; }
        /// <summary>
        /// The decimal and int properties cannot be null. A NULL column is read as 0 and both saves
        /// always write the number, so after a read and a save a stored NULL becomes 0.
        /// </summary>
        public decimal ChargeAmt { get; set; }

        public decimal MinAmt { get; set; }
        public string SysCode { get; set; }
        /// <summary>
        /// Text columns such as OutStandingOnly, ReduceLoan and ForViolation are read as strings. A
        /// NULL comes back as an empty string, and an empty or whitespace value is saved as NULL.
        /// </summary>
        public string OutStandingOnly { get; set; }
        public string ReduceLoan { get; set; }
        public string ForViolation { get; set; }
        /// <summary>
        /// MFormular and ComplexUses are written into the SQL unquoted, as plain integers.
        /// </summary>
        public int MFormular { get; set; }
        public int ComplexUses { get; set; }
        public string DebitScheme { get; set; }
        public string DebitSchemeCode { get; set; }
        public decimal MaxAmt { get; set; }

        public LoanPostDeductions()
        {
        }

        /// <summary>
        /// Both branches run the same filters and the same mapping loop. Their SELECT lists differ
        /// only in DebitScheme and DebitSchemeCode.
        /// </summary>
        public List<LoanPostDeductions> GetRecords(DAL mDAL, string chargeCode, string loanCode)
        {
            // When GetDetailedData is true, DebitScheme and DebitSchemeCode come from the table.
            // Otherwise the query returns fixed literals for them and the table columns are not
            // read at all.
            if (GetterSettings.GetDetailedData)
            {
                string SQL = "";
                SQL = "SELECT LoanCode,ChargeCode,ChargeName,RateType,ChargeAmt,MinAmt,SysCode,OutStandingOnly,ReduceLoan,ForViolation,MFormular,ComplexUses,DebitScheme,DebitSchemeCode,MaxAmt FROM Main.LoanPostDeductions WHERE ChargeCode IS NOT NULL ";

                // A filter is added only for an argument with non-whitespace text. With neither
                // argument given, every row with a non-null ChargeCode is returned, and with both
                // given, only rows matching both codes are returned.
                if (!Utilities.Utils.StringIsNullOrWhiteSpace(chargeCode))
                {
                    SQL += " AND ChargeCode='" + Utilities.Utils.ReplaceChars(chargeCode) + "' ";
                }

                if (!Utilities.Utils.StringIsNullOrWhiteSpace(loanCode))
                {
                    SQL += " AND LoanCode='" + Utilities.Utils.ReplaceChars(loanCode) + "' ";
                }

                using (DataTable mdt = mDAL.GetRecordsAsDataTable(SQL, UtilityMeths.GetOwnMethodName(), UtilityMeths.GetOwnFilename(), UtilityMeths.GetOwnLineNumber()))
                {
                    List<LoanPostDeductions> mList = new List<LoanPostDeductions>();

                    foreach (DataRow dr in mdt.Rows)
                    {
                        LoanPostDeductions destobj = new LoanPostDeductions();
                        destobj.LoanCode = Convert.ToString(dr["LoanCode"] == DBNull.Value ? "" : dr["LoanCode"]);
                        destobj.ChargeCode = Convert.ToString(dr["ChargeCode"] == DBNull.Value ? "" : dr["ChargeCode"]);
                        destobj.ChargeName = Convert.ToString(dr["ChargeName"] == DBNull.Value ? "" : dr["ChargeName"]);
                        destobj.RateType = Convert.ToString(dr["RateType"] == DBNull.Value ? "" : dr["RateType"]);
                        // On NULL the int 0 is passed, and Convert.ToDecimal turns it into 0m.
                        destobj.ChargeAmt = Convert.ToDecimal(dr["ChargeAmt"] == DBNull.Value ? 0 : dr["ChargeAmt"]);
                        destobj.MinAmt = Convert.ToDecimal(dr["MinAmt"] == DBNull.Value ? 0 : dr["MinAmt"]);
                        destobj.SysCode = Convert.ToString(dr["SysCode"] == DBNull.Value ? "" : dr["SysCode"]);
                        destobj.OutStandingOnly = Convert.ToString(dr["OutStandingOnly"] == DBNull.Value ? "" : dr["OutStandingOnly"]);
                        destobj.ReduceLoan = Convert.ToString(dr["ReduceLoan"] == DBNull.Value ? "" : dr["ReduceLoan"]);
                        destobj.ForViolation = Convert.ToString(dr["ForViolation"] == DBNull.Value ? "" : dr["ForViolation"]);
                        // On NULL the string "0" is passed, and Convert.ToInt32 parses it to 0.
                        destobj.MFormular = Convert.ToInt32(dr["MFormular"] == DBNull.Value ? "0" : dr["MFormular"]);
                        destobj.ComplexUses = Convert.ToInt32(dr["ComplexUses"] == DBNull.Value ? "0" : dr["ComplexUses"]);
                        destobj.DebitScheme = Convert.ToString(dr["DebitScheme"] == DBNull.Value ? "" : dr["DebitScheme"]);
                        destobj.DebitSchemeCode = Convert.ToString(dr["DebitSchemeCode"] == DBNull.Value ? "" : dr["DebitSchemeCode"]);
                        destobj.MaxAmt = Convert.ToDecimal(dr["MaxAmt"] == DBNull.Value ? 0 : dr["MaxAmt"]);

                        mList.Add(destobj);
                    }

                    return mList;
                }
            }
            else
            {
                string SQL = "";
                // The aliases 'N' AS DebitScheme and '' AS DebitSchemeCode keep the column names
                // the same as in the detailed query, so the mapping loop below can read the same
                // names. The '' is an empty string, not DBNull.
                SQL = "SELECT LoanCode,ChargeCode,ChargeName,RateType,ChargeAmt,MinAmt,SysCode,OutStandingOnly,ReduceLoan,ForViolation,MFormular,ComplexUses,'N' AS DebitScheme,'' AS DebitSchemeCode,MaxAmt FROM Main.LoanPostDeductions WHERE ChargeCode IS NOT NULL ";

                if (!Utilities.Utils.StringIsNullOrWhiteSpace(chargeCode))
                {
                    SQL += " AND ChargeCode='" + Utilities.Utils.ReplaceChars(chargeCode) + "' ";
                }

                if (!Utilities.Utils.StringIsNullOrWhiteSpace(loanCode))
                {
                    SQL += " AND LoanCode='" + Utilities.Utils.ReplaceChars(loanCode) + "' ";
                }

                using (DataTable mdt = mDAL.GetRecordsAsDataTable(SQL, UtilityMeths.GetOwnMethodName(), UtilityMeths.GetOwnFilename(), UtilityMeths.GetOwnLineNumber()))
                {
                    List<LoanPostDeductions> mList = new List<LoanPostDeductions>();

                    foreach (DataRow dr in mdt.Rows)
                    {
                        LoanPostDeductions destobj = new LoanPostDeductions();
                        destobj.LoanCode = Convert.ToString(dr["LoanCode"] == DBNull.Value ? "" : dr["LoanCode"]);
                        destobj.ChargeCode = Convert.ToString(dr["ChargeCode"] == DBNull.Value ? "" : dr["ChargeCode"]);
                        destobj.ChargeName = Convert.ToString(dr["ChargeName"] == DBNull.Value ? "" : dr["ChargeName"]);
                        destobj.RateType = Convert.ToString(dr["RateType"] == DBNull.Value ? "" : dr["RateType"]);
                        destobj.ChargeAmt = Convert.ToDecimal(dr["ChargeAmt"] == DBNull.Value ? 0 : dr["ChargeAmt"]);
                        destobj.MinAmt = Convert.ToDecimal(dr["MinAmt"] == DBNull.Value ? 0 : dr["MinAmt"]);
                        destobj.SysCode = Convert.ToString(dr["SysCode"] == DBNull.Value ? "" : dr["SysCode"]);
                        destobj.OutStandingOnly = Convert.ToString(dr["OutStandingOnly"] == DBNull.Value ? "" : dr["OutStandingOnly"]);
                        destobj.ReduceLoan = Convert.ToString(dr["ReduceLoan"] == DBNull.Value ? "" : dr["ReduceLoan"]);
                        destobj.ForViolation = Convert.ToString(dr["ForViolation"] == DBNull.Value ? "" : dr["ForViolation"]);
                        destobj.MFormular = Convert.ToInt32(dr["MFormular"] == DBNull.Value ? "0" : dr["MFormular"]);
                        destobj.ComplexUses = Convert.ToInt32(dr["ComplexUses"] == DBNull.Value ? "0" : dr["ComplexUses"]);
                        // In this branch DebitScheme is always "N" and DebitSchemeCode is always
                        // empty. Saving such an object with SaveAsEdit writes 'N' and NULL over
                        // whatever the table held in those columns.
                        destobj.DebitScheme = Convert.ToString(dr["DebitScheme"] == DBNull.Value ? "" : dr["DebitScheme"]);
                        destobj.DebitSchemeCode = Convert.ToString(dr["DebitSchemeCode"] == DBNull.Value ? "" : dr["DebitSchemeCode"]);
                        destobj.MaxAmt = Convert.ToDecimal(dr["MaxAmt"] == DBNull.Value ? 0 : dr["MaxAmt"]);

                        mList.Add(destobj);
                    }

                    return mList;
                }
            }
        }

        /// <summary>
        /// Writes all fifteen columns, and each value must keep its position in the column list.
        /// Blank strings become NULL. Decimals are always written as quoted text from
        /// decimal.ToString() under the current culture: for example, a ChargeAmt of 250.5m gives
        /// '250.5' where the decimal separator is a period.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string SQL = "INSERT INTO Main.LoanPostDeductions(LoanCode,ChargeCode,ChargeName,RateType,ChargeAmt,MinAmt,SysCode,OutStandingOnly,ReduceLoan,ForViolation,MFormular,ComplexUses,DebitScheme,DebitSchemeCode,MaxAmt)VALUES(";

            SQL += string.IsNullOrWhiteSpace(LoanCode) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(LoanCode) + "',";
            SQL += string.IsNullOrWhiteSpace(ChargeCode) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(ChargeCode) + "',";
            SQL += string.IsNullOrWhiteSpace(ChargeName) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(ChargeName) + "',";
            SQL += string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(RateType) + "',";
            SQL += "'" + Utilities.Utils.ReplaceChars(ChargeAmt.ToString()) + "',";
            SQL += "'" + Utilities.Utils.ReplaceChars(MinAmt.ToString()) + "',";
            SQL += string.IsNullOrWhiteSpace(SysCode) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(SysCode) + "',";
            SQL += string.IsNullOrWhiteSpace(OutStandingOnly) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(OutStandingOnly) + "',";
            SQL += string.IsNullOrWhiteSpace(ReduceLoan) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(ReduceLoan) + "',";
            SQL += string.IsNullOrWhiteSpace(ForViolation) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(ForViolation) + "',";
            SQL += MFormular.ToString() + ",";
            SQL += ComplexUses.ToString() + ",";
            SQL += string.IsNullOrWhiteSpace(DebitScheme) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(DebitScheme) + "',";
            SQL += string.IsNullOrWhiteSpace(DebitSchemeCode) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(DebitSchemeCode) + "',";
            // MaxAmt is the last value, so it closes the VALUES list with ')' instead of a comma.
            SQL += "'" + Utilities.Utils.ReplaceChars(MaxAmt.ToString()) + "')";

            return mDAL.ExecuteQuery(SQL, UtilityMeths.GetOwnMethodName(), UtilityMeths.GetOwnFilename(), UtilityMeths.GetOwnLineNumber());
        }

        /// <summary>
        /// The WHERE clause matches on ChargeCode alone, so every row with that code gets these
        /// values, whatever its LoanCode was. This includes LoanCode itself, which all those rows
        /// end up sharing. The new ChargeCode comes from the property, so passing the old code as
        /// the argument renames the charge.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string chargeCode)
        {
            string SQL = " UPDATE Main.LoanPostDeductions SET ";

            SQL += "LoanCode=" + (string.IsNullOrWhiteSpace(LoanCode) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(LoanCode) + "',");
            SQL += "ChargeCode=" + (string.IsNullOrWhiteSpace(ChargeCode) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(ChargeCode) + "',");
            SQL += "ChargeName=" + (string.IsNullOrWhiteSpace(ChargeName) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(ChargeName) + "',");
            SQL += "RateType=" + (string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(RateType) + "',");
            SQL += "ChargeAmt='" + Utilities.Utils.ReplaceChars(ChargeAmt.ToString()) + "',";
            SQL += "MinAmt='" + Utilities.Utils.ReplaceChars(MinAmt.ToString()) + "',";
            SQL += "SysCode=" + (string.IsNullOrWhiteSpace(SysCode) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(SysCode) + "',");
            SQL += "OutStandingOnly=" + (string.IsNullOrWhiteSpace(OutStandingOnly) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(OutStandingOnly) + "',");
            SQL += "ReduceLoan=" + (string.IsNullOrWhiteSpace(ReduceLoan) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(ReduceLoan) + "',");
            SQL += "ForViolation=" + (string.IsNullOrWhiteSpace(ForViolation) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(ForViolation) + "',");
            SQL += "MFormular=" + MFormular.ToString() + ",";
            SQL += "ComplexUses=" + ComplexUses.ToString() + ",";
            SQL += "DebitScheme=" + (string.IsNullOrWhiteSpace(DebitScheme) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(DebitScheme) + "',");
            SQL += "DebitSchemeCode=" + (string.IsNullOrWhiteSpace(DebitSchemeCode) ? "NULL," : "'" + Utilities.Utils.ReplaceChars(DebitSchemeCode) + "',");
            // MaxAmt is the last assignment, so it has no trailing comma before WHERE.
            SQL += "MaxAmt='" + Utilities.Utils.ReplaceChars(MaxAmt.ToString()) + "'";

            SQL += " WHERE ChargeCode ='" + Utilities.Utils.ReplaceChars(chargeCode) + "'";

            // Returns the int that DAL.ExecuteQuery reports for the UPDATE.
            return mDAL.ExecuteQuery(SQL, UtilityMeths.GetOwnMethodName(), UtilityMeths.GetOwnFilename(), UtilityMeths.GetOwnLineNumber());
        }
    }
}
