/*
 * Maps rows of the Main.BridgingComms table (loan type code, scheme code, commission amount,
 * commission account, class code) to and from this class by building SQL text and running it
 * through the DAL passed in. The loading constructor fills the private fields from one matching
 * row. SaveAsNew and SaveAsEdit write those fields back, and GetAllBridgingComms builds a fresh
 * object for every row. Every method takes the DAL as an argument, so an instance holds no
 * connection. The properties at the bottom are how callers set the fields before saving.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LantaBex.Common.Data
{
    public class BridgingComms
    {
        public string Description = "";


        /// <summary>
        /// These backing fields stay null, and _Comms stays zero, until the loading constructor
        /// finds a row or the properties are set.
        /// </summary>
        private string _LoanTypeCode;
        private string _SchemeCode;
        private decimal _Comms;
        private string _CommsAcc;
        private string _ClassCode;

        /// <summary>
        /// BridgingComms Constructor
        /// </summary>
        public BridgingComms() { }

        /// <summary>
        /// BridgingComms Constructor
        /// </summary>
        public BridgingComms(string LoanCode, string SchemeCode, DAL mDAL)
        {
            // LoanCode takes precedence: SchemeCode is used only when LoanCode is null. With both
            // null, the query returns the rows whose loan type code equals their own scheme code.
            string sql = "";
            if (LoanCode != null)
            {
                sql = "SELECT LoanTypeCode,SchemeCode,Comms,CommsAcc,ClassCode FROM Main.BridgingComms WHERE LoanTypeCode='" + Utilities.Utils.ReplaceChars(LoanCode) + "'";
            }
            else if (SchemeCode != null)
            {
                sql = "SELECT LoanTypeCode,SchemeCode,Comms,CommsAcc,ClassCode FROM Main.BridgingComms WHERE SchemeCode='" + Utilities.Utils.ReplaceChars(SchemeCode) + "'";
            }
            else
            {
                sql = "SELECT LoanTypeCode,SchemeCode,Comms,CommsAcc,ClassCode FROM Main.BridgingComms WHERE LoanTypeCode=SchemeCode";
            }
            using (DataTable dt = mDAL.GetRecordsAsDataTable(sql))
            {
                // Each row overwrites the fields, so with several matches the last row read wins.
                // With no match the fields keep their defaults.
                foreach (DataRow dr in dt.Rows)
                {
                    this._LoanTypeCode = Convert.ToString(dr["LoanTypeCode"] == DBNull.Value ? "" : dr["LoanTypeCode"]);
                    this._SchemeCode = Convert.ToString(dr["SchemeCode"] == DBNull.Value ? "" : dr["SchemeCode"]);
                    // A NULL commission becomes the string "0", which Convert.ToDecimal turns into
                    // 0.
                    this._Comms = Convert.ToDecimal(dr["Comms"] == DBNull.Value ? "0" : dr["Comms"]);
                    this._CommsAcc = Convert.ToString(dr["CommsAcc"] == DBNull.Value ? "" : dr["CommsAcc"]);
                    this._ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                }
            }
        }

        /// <summary>
        /// Save Record
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string sql = "INSERT INTO Main.BridgingComms(LoanTypeCode,SchemeCode,Comms,CommsAcc,ClassCode)VALUES(";
            sql = sql + "'" + Utilities.Utils.ReplaceChars(this._LoanTypeCode) + "',";
            sql = sql + "'" + Utilities.Utils.ReplaceChars(this._SchemeCode) + "',";
            // Comms is written as a quoted string, the same way as the text columns.
            sql = sql + "'" + Utilities.Utils.ReplaceChars(this._Comms.ToString()) + "',";
            sql = sql + "'" + Utilities.Utils.ReplaceChars(this._CommsAcc) + "',";
            sql = sql + "'" + Utilities.Utils.ReplaceChars(this._ClassCode) + "')";
            return mDAL.ExecuteQuery(sql);
        }

        /// <summary>
        /// Save Edited Record
        /// </summary>
        public int SaveAsEdit(DAL mDAL,string Ref)
        {
            string sql = " UPDATE Main.BridgingComms SET ";
            sql = sql + "LoanTypeCode='" + Utilities.Utils.ReplaceChars(this._LoanTypeCode) + "',";
            sql = sql + "SchemeCode='" + Utilities.Utils.ReplaceChars(this._SchemeCode) + "',";
            sql = sql + "Comms='" + Utilities.Utils.ReplaceChars(this._Comms.ToString()) + "',";
            sql = sql + "CommsAcc='" + Utilities.Utils.ReplaceChars(this._CommsAcc) + "',";
            sql = sql + "ClassCode='" + Utilities.Utils.ReplaceChars(this._ClassCode) + "'";
            // Ref is the loan type code the row had before editing, so setting LoanTypeCode to a
            // new value and passing the old one as Ref changes the row's key. The return value is
            // whatever ExecuteQuery reports for the statement.
            sql = sql + " WHERE LoanTypeCode='" + Utilities.Utils.ReplaceChars(Ref) + "'";
            return mDAL.ExecuteQuery(sql);
        }
        /// <summary>
        /// Get Records
        /// </summary>
        public List<BridgingComms> GetAllBridgingComms(DAL mDAL)
        {
            // Reads every row with no filter or ordering. The calling instance's own fields are
            // neither used nor changed.
            string sql = "SELECT LoanTypeCode,SchemeCode,Comms,CommsAcc,ClassCode FROM Main.BridgingComms ";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(sql))
            {
                List<BridgingComms> list = new List<BridgingComms>();
                foreach (DataRow dr in dt.Rows)
                {
                    BridgingComms xBridgingComms = new BridgingComms();
                    // The same NULL-to-default rules as the loading constructor apply, but to a
                    // new object for each row.
                    xBridgingComms._LoanTypeCode = Convert.ToString(dr["LoanTypeCode"] == DBNull.Value ? "" : dr["LoanTypeCode"]);
                    xBridgingComms._SchemeCode = Convert.ToString(dr["SchemeCode"] == DBNull.Value ? "" : dr["SchemeCode"]);
                    xBridgingComms._Comms = Convert.ToDecimal(dr["Comms"] == DBNull.Value ? "0" : dr["Comms"]);
                    xBridgingComms._CommsAcc = Convert.ToString(dr["CommsAcc"] == DBNull.Value ? "" : dr["CommsAcc"]);
                    xBridgingComms._ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
                    list.Add(xBridgingComms);
                }
                return list;
            }
        }

        public string LoanTypeCode { get { return this._LoanTypeCode; } set { this._LoanTypeCode = value; } }
        public string SchemeCode { get { return this._SchemeCode; } set { this._SchemeCode = value; } }
        public decimal Comms { get { return this._Comms; } set { this._Comms = value; } }
        public string CommsAcc { get { return this._CommsAcc; } set { this._CommsAcc = value; } }
        public string ClassCode { get { return this._ClassCode; } set { this._ClassCode = value; } }
    }
}
