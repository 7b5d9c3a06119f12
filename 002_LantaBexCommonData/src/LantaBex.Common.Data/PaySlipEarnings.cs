/*
 * Holds one row of Main.PaySlipEarnings, with a code, a name and a computational percentage, in
 * private fields behind plain get/set properties. It reads or writes that row with SQL text run by
 * the DAL passed in. The constructor that takes a code fills the new instance from the matching
 * row. GetAllPaySlipEarnings returns every row as a list, and SaveAsNew and SaveAsEdit send the
 * current field values back. Every value goes through Utils.ReplaceChars and is always quoted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class PaySlipEarnings
    {
        private string _EarningCode;

        private string _EarningName;

        /// <summary>
        /// Read with Convert.ToString and written back quoted, with no numeric parsing or range
        /// check in this class, so a value such as "12.5" passes through unchanged.
        /// </summary>
        private string _ComputationalPercentage;

        public PaySlipEarnings()
        { }

        /// <summary>
        /// Copies the matching row into this instance. With no match the fields stay null, and with
        /// several matches the last row read wins.
        /// </summary>
        public PaySlipEarnings(string EarningCode, DAL mDAL)
        {
            string qry = "SELECT EarningCode,EarningName,ComputationalPercentage FROM Main.PaySlipEarnings WHERE EarningCode='" + 
                Utils.ReplaceChars(EarningCode) + "'";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(qry))
            {
                foreach (DataRow row in dt.Rows)
                {
                    this._EarningCode = Convert.ToString(row["EarningCode"] == DBNull.Value ? "" : row["EarningCode"]);

                    this._EarningName = Convert.ToString(row["EarningName"] == DBNull.Value ? "" : row["EarningName"]);

                    this._ComputationalPercentage = Convert.ToString(row["ComputationalPercentage"] == DBNull.Value ? "" : row["ComputationalPercentage"]);


                }

            }

        }

        /// <summary>
        /// There is no blank-to-NULL step here; each field is wrapped in quotes, so empty strings
        /// are stored as ''.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string qry = "INSERT INTO Main.PaySlipEarnings(EarningCode,EarningName,ComputationalPercentage)VALUES(";

            qry = qry + "'" + Utils.ReplaceChars(this._EarningCode) + "',";
            qry = qry + "'" + Utils.ReplaceChars(this._EarningName) + "',";
            qry = qry + "'" + Utils.ReplaceChars(this._ComputationalPercentage) + "')";

            return mDAL.ExecuteQuery(qry, "SaveAsNew");
        }

        /// <summary>
        /// RefEarningCode finds the row to update and EarningCode becomes its new code. Saving an
        /// instance with EarningCode "E2" against reference "E1" renames E1 to E2.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefEarningCode)
        {
            string qry = " UPDATE Main.PaySlipEarnings   SET ";

            qry = qry + "EarningCode='" + Utils.ReplaceChars(this._EarningCode) + "',";
            qry = qry + "EarningName='" + Utils.ReplaceChars(this._EarningName) + "',";
            qry = qry + "ComputationalPercentage='" + Utils.ReplaceChars(this._ComputationalPercentage) + "'";

            qry = qry + " WHERE EarningCode ='" + Utils.ReplaceChars(RefEarningCode) + "'";

            return mDAL.ExecuteQuery(qry, "SaveAsEdit");
        }

        /// <summary>
        /// Reads the whole table with no filter and no ordering clause and fills each new
        /// instance's private fields directly. DBNull columns become "".
        /// </summary>
        public List<PaySlipEarnings> GetAllPaySlipEarnings(DAL mDAL)
        {
            string qry = "SELECT EarningCode,EarningName,ComputationalPercentage FROM Main.PaySlipEarnings";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(qry))
            {
                List<PaySlipEarnings> PaySlipsList = new List<PaySlipEarnings>();
                foreach (DataRow row in dt.Rows)
                {
                    PaySlipEarnings PaySlip = new PaySlipEarnings();

                    PaySlip._EarningCode = Convert.ToString(row["EarningCode"] == DBNull.Value ? "" : row["EarningCode"]);

                    PaySlip._EarningName = Convert.ToString(row["EarningName"] == DBNull.Value ? "" : row["EarningName"]);

                    PaySlip._ComputationalPercentage = Convert.ToString(row["ComputationalPercentage"] == DBNull.Value ? "" : row["ComputationalPercentage"]);

                    PaySlipsList.Add(PaySlip);
                }
                return PaySlipsList;
            }
        }
        public string EarningCode
        {
            get
            {
                return this._EarningCode;
            }
            set
            {
                this._EarningCode = value;
            }
        }

        public string EarningName
        {
            get
            {
                return this._EarningName;
            }
            set
            {
                this._EarningName = value;
            }
        }

        public string ComputationalPercentage
        {
            get
            {
                return this._ComputationalPercentage;
            }
            set
            {
                this._ComputationalPercentage = value;
            }
        }
    }
}
