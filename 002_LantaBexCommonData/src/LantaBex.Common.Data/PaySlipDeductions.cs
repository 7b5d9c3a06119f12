/*
 * Holds one row of Main.PaySlipDeductions in three private fields behind plain properties and
 * moves it to and from the database with SQL built from strings. The constructor that takes a code
 * loads a single row into the new instance. GetAllPaySlipDeductions loads every row into a list.
 * SaveAsNew and SaveAsEdit write the current field values back through the given DAL. Each value
 * passes through Utils.ReplaceChars and is always quoted, so blank values are never turned into
 * NULL here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class PaySlipDeductions
    {
        private string _DeductionCode;

        private string _DeductionName;

        private string _IsStatutory;

        public PaySlipDeductions()
        { }

        /// <summary>
        /// Loads the row with the given code into this instance. With no match the fields stay
        /// null. If more than one row matches, the loop overwrites the fields each time, so the
        /// last row wins. This uses the GetRecordsAsDataTable overload without a label argument.
        /// </summary>
        public PaySlipDeductions(string DeductionCode, DAL mDAL)
        {
            string qry = "SELECT DeductionCode,DeductionName,IsStatutory FROM Main.PaySlipDeductions WHERE DeductionCode='" + 
                Utils.ReplaceChars(DeductionCode) + "'";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(qry))
            {
                foreach (DataRow row in dt.Rows)
                {
                    this._DeductionCode = Convert.ToString(row["DeductionCode"] == DBNull.Value ? "" : row["DeductionCode"]);
                    this._DeductionName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]);
                    this._IsStatutory = Convert.ToString(row["IsStatutory"] == DBNull.Value ? "" : row["IsStatutory"]);

                }

            }

        }

        /// <summary>
        /// Every field is quoted, so an empty DeductionName is stored as '' rather than NULL.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string qry = "INSERT INTO Main.PaySlipDeductions(DeductionCode,DeductionName,IsStatutory)VALUES(";

            qry = qry + "'" + Utils.ReplaceChars(this._DeductionCode) + "',";
            qry = qry + "'" + Utils.ReplaceChars(this._DeductionName) + "',";
            qry = qry + "'" + Utils.ReplaceChars(this._IsStatutory) + "')";

            return mDAL.ExecuteQuery(qry, "SaveAsNew");
        }

        /// <summary>
        /// RefDeductionCode selects the row and DeductionCode supplies its new code, so a code can
        /// be changed by saving with the old code as the reference.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefDeductionCode)
        {
            string qry = " UPDATE Main.PaySlipDeductions  SET ";

            qry = qry + "DeductionCode='" + Utils.ReplaceChars(this._DeductionCode) + "',";
            qry = qry + "DeductionName='" + Utils.ReplaceChars(this._DeductionName) + "',";
            qry = qry + "IsStatutory='" + Utils.ReplaceChars(this._IsStatutory) + "' ";
            
            qry = qry + " WHERE DeductionCode ='" + Utils.ReplaceChars(RefDeductionCode) + "'";

            return mDAL.ExecuteQuery(qry, "SaveAsEdit");
        }

        /// <summary>
        /// Returns every deduction without a filter. It writes the private fields of each new
        /// instance directly, which C# allows inside the same class, so the results carry the same
        /// values the loading constructor would give.
        /// </summary>
        public List<PaySlipDeductions> GetAllPaySlipDeductions(DAL mDAL)
        {
            string qry = "SELECT DeductionCode,DeductionName,IsStatutory FROM Main.PaySlipDeductions";

            using (DataTable dt = mDAL.GetRecordsAsDataTable(qry))
            {
                List<PaySlipDeductions> PaySlipsList = new List<PaySlipDeductions>();

                foreach (DataRow row in dt.Rows)
                {
                    PaySlipDeductions PaySlip = new PaySlipDeductions();

                    PaySlip._DeductionCode = Convert.ToString(row["DeductionCode"] == DBNull.Value ? "" : row["DeductionCode"]);
                    PaySlip._DeductionName = Convert.ToString(row["DeductionName"] == DBNull.Value ? "" : row["DeductionName"]);
                    PaySlip._IsStatutory = Convert.ToString(row["IsStatutory"] == DBNull.Value ? "" : row["IsStatutory"]);

                    PaySlipsList.Add(PaySlip);
                }
                return PaySlipsList;
            }
        }

        public string DeductionCode
        {
            get
            {
                return this._DeductionCode;
            }
            set
            {
                this._DeductionCode = value;
            }
        }

        public string DeductionName
        {
            get
            {
                return this._DeductionName;
            }
            set
            {
                this._DeductionName = value;
            }
        }

        public string IsStatutory
        {
            get
            {
                return this._IsStatutory;
            }
            set
            {
                this._IsStatutory = value;
            }
        }
    }
}
