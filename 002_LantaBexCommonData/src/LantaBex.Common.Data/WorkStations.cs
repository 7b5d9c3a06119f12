/*
 * Loads and saves rows of Main.WorkStations, holding the four columns in private fields that the
 * public properties at the end wrap directly. GetWorkStation fills the instance it is called on
 * from the row with a given code and returns that same instance. GetAllWorkStations returns new
 * instances, optionally for one code. SaveAsNew and SaveAsEdit send the fields as quoted SQL
 * values through the DAL and return mDAL.ExecuteQuery's result. Unlike the charge classes, these
 * writes never turn a blank value into NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class WorkStations
    {
        private string _WorkStationCode;
        private string _InsideAdministrativeUnit;
        private string _WorkStationName;
        private string _WorkStationAddress;

        public WorkStations()
        {
        }

        /// <summary>
        /// The result is this instance, not a new one. If no row matches, the loop does not run and
        /// the fields keep whatever they held before. If several rows match, the last one read
        /// wins.
        /// </summary>
        public WorkStations GetWorkStation(string WorkStationCode, DAL mDAL)
        {
            string Query = "SELECT WorkStationCode,InsideAdministrativeUnit,WorkStationName,WorkStationAddress FROM Main.WorkStations WHERE WorkStationCode='" + Utils.ReplaceChars(WorkStationCode) + "'";
            using (DataTable dataTable = mDAL.GetRecordsAsDataTable(Query))
            {
                foreach (DataRow dtRow in dataTable.Rows)
                {
                    // DBNull becomes "", and anything else goes through Convert.ToString, the same
                    // mapping GetAllWorkStations uses.
                    this._WorkStationCode = Convert.ToString(dtRow["WorkStationCode"] == DBNull.Value ? "" : dtRow["WorkStationCode"]);
                    this._InsideAdministrativeUnit = Convert.ToString(dtRow["InsideAdministrativeUnit"] == DBNull.Value ? "" : dtRow["InsideAdministrativeUnit"]);
                    this._WorkStationName = Convert.ToString(dtRow["WorkStationName"] == DBNull.Value ? "" : dtRow["WorkStationName"]);
                    this._WorkStationAddress = Convert.ToString(dtRow["WorkStationAddress"] == DBNull.Value ? "" : dtRow["WorkStationAddress"]);
                }
            }
            return this;
        }



        /// <summary>
        /// No blank check is made: each field is passed through Utils.ReplaceChars and always
        /// wrapped in quotes, in the same order as the column list.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string Query = "INSERT INTO Main.WorkStations(WorkStationCode,InsideAdministrativeUnit,WorkStationName,WorkStationAddress)VALUES(";
            Query += "'" + Utils.ReplaceChars(this._WorkStationCode) + "',";
            Query += "'" + Utils.ReplaceChars(this._InsideAdministrativeUnit) + "',";
            Query += "'" + Utils.ReplaceChars(this._WorkStationName) + "',";
            Query += "'" + Utils.ReplaceChars(this._WorkStationAddress) + "')";
            return mDAL.ExecuteQuery(Query);
        }

        /// <summary>
        /// RefWorkStationCode names the row to change. WorkStationCode is also in the SET list, so
        /// the code can be renamed in the same statement. Every column is overwritten with the
        /// current fields.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefWorkStationCode)
        {
            string Query = " UPDATE Main.WorkStations    SET ";
            Query += "WorkStationCode='" + Utils.ReplaceChars(this._WorkStationCode) + "',";
            Query += "InsideAdministrativeUnit='" + Utils.ReplaceChars(this._InsideAdministrativeUnit) + "',";
            Query += "WorkStationName='" + Utils.ReplaceChars(this._WorkStationName) + "',";
            Query += "WorkStationAddress='" + Utils.ReplaceChars(this._WorkStationAddress) + "'";
            // If RefWorkStationCode matches no row, nothing is updated.
            Query += " WHERE WorkStationCode ='" + Utils.ReplaceChars(RefWorkStationCode) + "'";
            return mDAL.ExecuteQuery(Query);
        }

        /// <summary>
        /// With no argument the query has no WHERE and returns every work station. A code that
        /// passes the Utils.StringIsNullOrWhiteSpace check adds an exact match on WorkStationCode.
        /// </summary>
        public List<WorkStations> GetAllWorkStations(DAL mDAL, string workStationCode="")
        {
            string Query = "SELECT WorkStationCode,InsideAdministrativeUnit,WorkStationName,WorkStationAddress FROM Main.WorkStations ";
            if (!Utils.StringIsNullOrWhiteSpace(workStationCode))
            {
                Query+= " WHERE WorkStationCode='" + Utils.ReplaceChars(workStationCode) + "'";
            }
            using (DataTable dataTable = mDAL.GetRecordsAsDataTable(Query))
            {
                List<WorkStations> myList = new List<WorkStations>();
                foreach (DataRow dtRow in dataTable.Rows)
                {
                    // Each row gets its own new instance, so calling this leaves the fields of the
                    // instance it is called on untouched.
                    WorkStations Item = new WorkStations();
                    Item._WorkStationCode = Convert.ToString(dtRow["WorkStationCode"] == DBNull.Value ? "" : dtRow["WorkStationCode"]);
                    Item._InsideAdministrativeUnit = Convert.ToString(dtRow["InsideAdministrativeUnit"] == DBNull.Value ? "" : dtRow["InsideAdministrativeUnit"]);
                    Item._WorkStationName = Convert.ToString(dtRow["WorkStationName"] == DBNull.Value ? "" : dtRow["WorkStationName"]);
                    Item._WorkStationAddress = Convert.ToString(dtRow["WorkStationAddress"] == DBNull.Value ? "" : dtRow["WorkStationAddress"]);
                    myList.Add(Item);
                }
                return myList;
            }
        }
        #region Public Properties
        /// <summary>
        /// These properties only get and set the backing fields. The data methods read and write
        /// those fields directly, so anything added to a property body is skipped by the loads and
        /// saves.
        /// </summary>
        public string WorkStationCode
        {
            get
            {
                return _WorkStationCode;
            }

            set
            {
                _WorkStationCode = value;
            }
        }

        public string InsideAdministrativeUnit
        {
            get
            {
                return _InsideAdministrativeUnit;
            }

            set
            {
                _InsideAdministrativeUnit = value;
            }
        }

        public string WorkStationName
        {
            get
            {
                return _WorkStationName;
            }

            set
            {
                _WorkStationName = value;
            }
        }

        public string WorkStationAddress
        {
            get
            {
                return _WorkStationAddress;
            }

            set
            {
                _WorkStationAddress = value;
            }
        }


        #endregion Public Properties
    }
}
