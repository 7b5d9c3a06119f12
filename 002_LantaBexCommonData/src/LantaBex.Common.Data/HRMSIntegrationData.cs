/*
 * Reads and writes rows of an HRMSIntegrationData table whose database name the caller passes on
 * every call, so the same object can target whichever schema DBName names. GetRecords selects
 * every row with no filter and maps each one to an object, turning NULL text columns into empty
 * strings and a NULL TransAmount into zero. SaveAsNew inserts the current property values but
 * leaves RefID out of the column list. SaveAsEdit rewrites every column, RefID included, of the
 * row whose RefID matches its argument. Both writes turn blank strings into SQL NULL, while
 * TransAmount is always written as a number.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    #region Class HRMSIntegrationData
    /// <summary>
    /// Represents recordset for undefined table: HRMSIntegrationData
    /// </summary>  
    public class HRMSIntegrationData
    {
        #region Field Declarations

        private String _RefID;
        private String _DataSource;
        private String _ClassCode;
        private String _PayrollNo;
        private String _IDNumber;
        private String _StaffName;
        private String _TransName;
        private String _TransType;
        /// <summary>
        /// TransAmount is the only non-string field. Being a decimal, it defaults to 0 and can
        /// never be null, which is why the save methods write it without a NULL branch.
        /// </summary>
        private decimal _TransAmount;
        private String _YearNo;
        private String _MonthID;
        private String _LoanSerialNumber;
        private String _GLAccount;
        private String _Status;
        private String _CaptureUser;
        private String _CaptureDate;
        private String _ApproveUser;
        private String _ApproveDate;
        private String _PostUser;
        private String _PostDate;

        /// <summary>
        /// SysDocNo and SourceDocNo are read, inserted and updated like the other columns. They are
        /// declared apart only in layout.
        /// </summary>
        private String _SysDocNo;
        private String _SourceDocNo;
        #endregion

        #region Constructors

        /// <summary>
        /// All string fields start as null and TransAmount starts at 0. Saving a fresh instance
        /// without setting anything writes NULL for every text column and 0 for the amount.
        /// </summary>
        public HRMSIntegrationData()
        {
        }
        #endregion
        #region Properties
        // Properties for: RefID
        public String RefID
        {
            get { return _RefID; }
            set { _RefID = value; }
        }

        // Properties for: DataSource
        public String DataSource
        {
            get { return _DataSource; }
            set { _DataSource = value; }
        }

        // Properties for: ClassCode
        public String ClassCode
        {
            get { return _ClassCode; }
            set { _ClassCode = value; }
        }

        // Properties for: PayrollNo
        public String PayrollNo
        {
            get { return _PayrollNo; }
            set { _PayrollNo = value; }
        }

        // Properties for: IDNumber
        public String IDNumber
        {
            get { return _IDNumber; }
            set { _IDNumber = value; }
        }

        // Properties for: StaffName
        public String StaffName
        {
            get { return _StaffName; }
            set { _StaffName = value; }
        }

        // Properties for: TransName
        public String TransName
        {
            get { return _TransName; }
            set { _TransName = value; }
        }

        // Properties for: TransType
        public String TransType
        {
            get { return _TransType; }
            set { _TransType = value; }
        }

        // Properties for: TransAmount
        public decimal TransAmount
        {
            get { return _TransAmount; }
            set { _TransAmount = value; }
        }

        // Properties for: YearNo
        public String YearNo
        {
            get { return _YearNo; }
            set { _YearNo = value; }
        }

        // Properties for: MonthID
        public String MonthID
        {
            get { return _MonthID; }
            set { _MonthID = value; }
        }

        // Properties for: LoanSerialNumber
        public String LoanSerialNumber
        {
            get { return _LoanSerialNumber; }
            set { _LoanSerialNumber = value; }
        }

        // Properties for: GLAccount
        public String GLAccount
        {
            get { return _GLAccount; }
            set { _GLAccount = value; }
        }

        // Properties for: Status
        public String Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        // Properties for: CaptureUser
        public String CaptureUser
        {
            get { return _CaptureUser; }
            set { _CaptureUser = value; }
        }

        // Properties for: CaptureDate
        public String CaptureDate
        {
            get { return _CaptureDate; }
            set { _CaptureDate = value; }
        }

        // Properties for: ApproveUser
        public String ApproveUser
        {
            get { return _ApproveUser; }
            set { _ApproveUser = value; }
        }

        // Properties for: ApproveDate
        public String ApproveDate
        {
            get { return _ApproveDate; }
            set { _ApproveDate = value; }
        }

        // Properties for: PostUser
        public String PostUser
        {
            get { return _PostUser; }
            set { _PostUser = value; }
        }

        // Properties for: PostDate
        public String PostDate
        {
            get { return _PostDate; }
            set { _PostDate = value; }
        }

        public string SysDocNo
        {
            get { return _SysDocNo; }
            set { _SysDocNo = value; }
        }

        public string SourceDocNo
        {
            get { return _SourceDocNo; }
            set { _SourceDocNo = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Method to  retrieve records
        /// </summary>
        /// <param name="mDAL">An initialized  oject</param>
        /// <returns>List<HRMSIntegrationData></returns>
        public List<HRMSIntegrationData> GetRecords(DAL mDAL, string DBName)
        {
            // DBName is joined in as the schema prefix with no quoting. For example, "Payroll"
            // gives "FROM Payroll.HRMSIntegrationData". The query has no WHERE clause, so the
            // whole table is loaded on every call.
            String mSQL = @"SELECT RefID,DataSource,SysDocNo,SourceDocNo,ClassCode,PayrollNo,IDNumber,StaffName,TransName,TransType,TransAmount,YearNo,
                            MonthID,LoanSerialNumber,GLAccount,Status,CaptureUser,CaptureDate,ApproveUser,ApproveDate,PostUser,PostDate FROM " + DBName + ".HRMSIntegrationData";

            DataTable mDataTable = mDAL.GetRecordsAsDataTable(mSQL);
            // The DataTable is disposed when the block exits. The returned list holds values
            // already copied out of the rows.
            using (mDataTable)
            {
                var mRecords = new List<HRMSIntegrationData>();
                foreach (DataRow dr in mDataTable.Rows)
                {
                    var record = new HRMSIntegrationData();
                    // Text columns map DBNull to "" before Convert.ToString, so no string property
                    // filled here is null.
                    record.RefID =
                        Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);

                    record.DataSource =
                        Convert.ToString(dr["DataSource"] == DBNull.Value ? "" : dr["DataSource"]);

                    record.SysDocNo =
                       Convert.ToString(dr["SysDocNo"] == DBNull.Value ? "" : dr["SysDocNo"]);

                    record.SourceDocNo =
                           Convert.ToString(dr["SourceDocNo"] == DBNull.Value ? "" : dr["SourceDocNo"]);

                    record.ClassCode =
                        Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);

                    record.PayrollNo =
                        Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);

                    record.IDNumber =
                        Convert.ToString(dr["IDNumber"] == DBNull.Value ? "" : dr["IDNumber"]);

                    record.StaffName =
                        Convert.ToString(dr["StaffName"] == DBNull.Value ? "" : dr["StaffName"]);

                    record.TransName =
                        Convert.ToString(dr["TransName"] == DBNull.Value ? "" : dr["TransName"]);

                    record.TransType =
                        Convert.ToString(dr["TransType"] == DBNull.Value ? "" : dr["TransType"]);

                    // A NULL amount is replaced with the string "0", which Convert.ToDecimal turns
                    // into 0m. A non-null value is converted from whatever numeric type the column
                    // returns.
                    record.TransAmount =
                        Convert.ToDecimal(dr["TransAmount"] == DBNull.Value ? "0" : dr["TransAmount"]);

                    record.YearNo =
                        Convert.ToString(dr["YearNo"] == DBNull.Value ? "" : dr["YearNo"]);

                    record.MonthID =
                        Convert.ToString(dr["MonthID"] == DBNull.Value ? "" : dr["MonthID"]);

                    record.LoanSerialNumber =
                        Convert.ToString(dr["LoanSerialNumber"] == DBNull.Value ? "" : dr["LoanSerialNumber"]);

                    record.GLAccount =
                        Convert.ToString(dr["GLAccount"] == DBNull.Value ? "" : dr["GLAccount"]);

                    record.Status =
                        Convert.ToString(dr["Status"] == DBNull.Value ? "" : dr["Status"]);

                    record.CaptureUser =
                        Convert.ToString(dr["CaptureUser"] == DBNull.Value ? "" : dr["CaptureUser"]);

                    record.CaptureDate =
                        Convert.ToString(dr["CaptureDate"] == DBNull.Value ? "" : dr["CaptureDate"]);

                    record.ApproveUser =
                        Convert.ToString(dr["ApproveUser"] == DBNull.Value ? "" : dr["ApproveUser"]);

                    record.ApproveDate =
                        Convert.ToString(dr["ApproveDate"] == DBNull.Value ? "" : dr["ApproveDate"]);

                    record.PostUser =
                        Convert.ToString(dr["PostUser"] == DBNull.Value ? "" : dr["PostUser"]);

                    record.PostDate =
                        Convert.ToString(dr["PostDate"] == DBNull.Value ? "" : dr["PostDate"]);

                    mRecords.Add(record);
                }
                return mRecords;
            }
        }
        /// <summary>
        /// Method to  insert record into  table:HRMSIntegrationData
        /// </summary>
        /// <param name="mDAL">An initialized  oject</param>
        /// <returns>Integer</returns>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            // RefID is not in the column list, so the inserted row's RefID is never taken from
            // this object. The values below must follow exactly this order, with SysDocNo and
            // SourceDocNo right after DataSource.
            String mSQL = @"INSERT INTO " + DBName + @".HRMSIntegrationData(DataSource,SysDocNo,SourceDocNo,ClassCode,PayrollNo,IDNumber,StaffName,TransName,TransType,TransAmount,YearNo,
                            MonthID,LoanSerialNumber,GLAccount,Status,CaptureUser,CaptureDate,ApproveUser,ApproveDate,PostUser,PostDate)VALUES(";
            // Blank or null properties become NULL; others go through ReplaceChars and are quoted.
            // For example, DataSource "HR" gives "'HR',".
            mSQL = mSQL + (string.IsNullOrWhiteSpace(DataSource) ? "NULL," : "'" + DataSource.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(SysDocNo) ? "NULL," : "'" + SysDocNo.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(SourceDocNo) ? "NULL," : "'" + SourceDocNo.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + ClassCode.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + PayrollNo.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + IDNumber.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(StaffName) ? "NULL," : "'" + StaffName.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(TransName) ? "NULL," : "'" + TransName.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(TransType) ? "NULL," : "'" + TransType.ReplaceChars() + "',");
            // TransAmount is written unquoted from decimal.ToString() and is never NULL. For
            // example, 250.75m gives "250.75," and an unset amount gives "0,".
            mSQL = mSQL + TransAmount.ToString() + ",";
            mSQL = mSQL + (string.IsNullOrWhiteSpace(YearNo) ? "NULL," : "'" + YearNo.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(MonthID) ? "NULL," : "'" + MonthID.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + LoanSerialNumber.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(GLAccount) ? "NULL," : "'" + GLAccount.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Status.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(CaptureUser) ? "NULL," : "'" + CaptureUser.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(CaptureDate) ? "NULL," : "'" + CaptureDate.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(ApproveUser) ? "NULL," : "'" + ApproveUser.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(ApproveDate) ? "NULL," : "'" + ApproveDate.ReplaceChars() + "',");
            mSQL = mSQL + (string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + PostUser.ReplaceChars() + "',");
            // PostDate is the last value and closes the VALUES list with ")". The method returns
            // the integer from DAL.ExecuteQuery.
            mSQL = mSQL + (string.IsNullOrWhiteSpace(PostDate) ? "NULL)" : "'" + PostDate.ReplaceChars() + "')"); return mDAL.ExecuteQuery(mSQL);
        }

        /// <summary>
        /// Method to  update record abstract into  table:HRMSIntegrationData
        /// </summary>
        /// <param name="mDAL">An initialized  oject</param>
        /// <param name="RefID">A value for RefID to  use</param>
        /// <returns>Integer</returns>
        public int SaveAsEdit(DAL mDAL, string DBName, String RefID)
        {
            // The RefID parameter hides the property of the same name. That is why the SET list
            // uses this.RefID while the WHERE clause uses the parameter. If the two differ, the
            // matched row's RefID is changed to this.RefID, and a blank this.RefID sets it to
            // NULL.
            String mSQL = " UPDATE " + DBName + ".HRMSIntegrationData SET ";//Start of update statement
            mSQL = mSQL + "RefID=" + (string.IsNullOrWhiteSpace(this.RefID) ? "NULL," : "'" + this.RefID.ReplaceChars() + "',");
            mSQL = mSQL + "DataSource=" + (string.IsNullOrWhiteSpace(DataSource) ? "NULL," : "'" + DataSource.ReplaceChars() + "',");
            mSQL = mSQL + "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + ClassCode.ReplaceChars() + "',");
            // The SET items follow a different order from the insert's columns. UPDATE names each
            // column, so the order here has no effect on the result.
            mSQL = mSQL + "SysDocNo=" + (string.IsNullOrWhiteSpace(SysDocNo) ? "NULL," : "'" + SysDocNo.ReplaceChars() + "',");
            mSQL = mSQL + "SourceDocNo=" + (string.IsNullOrWhiteSpace(SourceDocNo) ? "NULL," : "'" + SourceDocNo.ReplaceChars() + "',");
            mSQL = mSQL + "PayrollNo=" + (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : "'" + PayrollNo.ReplaceChars() + "',");
            mSQL = mSQL + "IDNumber=" + (string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : "'" + IDNumber.ReplaceChars() + "',");
            mSQL = mSQL + "StaffName=" + (string.IsNullOrWhiteSpace(StaffName) ? "NULL," : "'" + StaffName.ReplaceChars() + "',");
            mSQL = mSQL + "TransName=" + (string.IsNullOrWhiteSpace(TransName) ? "NULL," : "'" + TransName.ReplaceChars() + "',");
            mSQL = mSQL + "TransType=" + (string.IsNullOrWhiteSpace(TransType) ? "NULL," : "'" + TransType.ReplaceChars() + "',");
            // The amount is always assigned, so an instance whose TransAmount was never set
            // overwrites the stored amount with 0.
            mSQL = mSQL + "TransAmount=" + TransAmount.ToString() + ",";
            mSQL = mSQL + "YearNo=" + (string.IsNullOrWhiteSpace(YearNo) ? "NULL," : "'" + YearNo.ReplaceChars() + "',");
            mSQL = mSQL + "MonthID=" + (string.IsNullOrWhiteSpace(MonthID) ? "NULL," : "'" + MonthID.ReplaceChars() + "',");
            mSQL = mSQL + "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + LoanSerialNumber.ReplaceChars() + "',");
            mSQL = mSQL + "GLAccount=" + (string.IsNullOrWhiteSpace(GLAccount) ? "NULL," : "'" + GLAccount.ReplaceChars() + "',");
            mSQL = mSQL + "Status=" + (string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Status.ReplaceChars() + "',");
            mSQL = mSQL + "CaptureUser=" + (string.IsNullOrWhiteSpace(CaptureUser) ? "NULL," : "'" + CaptureUser.ReplaceChars() + "',");
            mSQL = mSQL + "CaptureDate=" + (string.IsNullOrWhiteSpace(CaptureDate) ? "NULL," : "'" + CaptureDate.ReplaceChars() + "',");
            mSQL = mSQL + "ApproveUser=" + (string.IsNullOrWhiteSpace(ApproveUser) ? "NULL," : "'" + ApproveUser.ReplaceChars() + "',");
            mSQL = mSQL + "ApproveDate=" + (string.IsNullOrWhiteSpace(ApproveDate) ? "NULL," : "'" + ApproveDate.ReplaceChars() + "',");
            mSQL = mSQL + "PostUser=" + (string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + PostUser.ReplaceChars() + "',");
            // PostDate is the final assignment and has no trailing comma, because the WHERE clause
            // follows directly.
            mSQL = mSQL + "PostDate=" + (string.IsNullOrWhiteSpace(PostDate) ? "NULL" : "'" + PostDate.ReplaceChars() + "'");
            // The parameter RefID, not the property, picks the row to update. If no row matches,
            // nothing changes.
            mSQL = mSQL + " WHERE RefID ='" + RefID.ReplaceChars() + "'";//End of update statement
            return mDAL.ExecuteQuery(mSQL);
        }


        #endregion

    }//End of class HRMSIntegrationData
    #endregion
}
