/*
 * Maps rows of Main.MemberCategory to objects and back, using SQL text built by joining each value
 * to the query after passing it through Utils.ReplaceChars. The constructor that takes a code
 * loads one category. SaveAsNew inserts the four current fields, SaveAsEdit overwrites the row
 * found by a separately given code, and GetAllMemberCategory reads every row into new instances.
 * All four columns are held as strings in private fields behind plain properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using LantaBex.Common.Utilities;
using System.ComponentModel.DataAnnotations;


namespace LantaBex.Common.Data
{
    using System;
    using System.Collections.Generic;

    public class MemberCategory
    {

        #region Constructors

        public MemberCategory()
        {
        }
        /// <summary>
        /// When no row has the code, all four fields stay null. When several rows match, each one
        /// overwrites the fields in turn, so the last row read wins.
        /// </summary>
        public MemberCategory(string CategoryCode, DAL mDAL)
        {
            string SQL = "SELECT EmployerCode,CategoryCode,CategoryName,EfDate FROM Main.MemberCategory WHERE CategoryCode='" + Utils.ReplaceChars(CategoryCode) + "'";
            using (DataTable oDT = mDAL.GetRecordsAsDataTable(SQL))
            { 
                foreach (DataRow oRW in oDT.Rows)
                {
                   // DBNull becomes an empty string, so a loaded instance never holds null fields,
                   // unlike one made with the empty constructor.
                   _EmployerCode=Convert.ToString(oRW["EmployerCode"] == DBNull.Value ? "" : oRW["EmployerCode"]);_CategoryCode=Convert.ToString(oRW["CategoryCode"] == DBNull.Value ? "" : oRW["CategoryCode"]);_CategoryName=Convert.ToString(oRW["CategoryName"] == DBNull.Value ? "" : oRW["CategoryName"]);_EfDate=Convert.ToString(oRW["EfDate"] == DBNull.Value ? "" : oRW["EfDate"]);
                }
            }
        }
        #endregion Constructors
        
        #region Methods

        public int SaveAsNew(DAL mDAL)
        {
            string SQL = "INSERT INTO Main.MemberCategory(EmployerCode,CategoryCode,CategoryName,EfDate)VALUES(";
            // The values must stay in the same order as the column list on the INSERT line. Each
            // value is quoted as text, EfDate included.
            SQL = SQL + "'" + Utils.ReplaceChars(_EmployerCode) + "',";SQL = SQL + "'" + Utils.ReplaceChars(_CategoryCode) + "',";SQL = SQL + "'" + Utils.ReplaceChars(_CategoryName) + "',";SQL = SQL + "'" + Utils.ReplaceChars(_EfDate) + "')";
            return mDAL.ExecuteQuery(SQL);
        }

        public int SaveAsEdit(DAL mDAL, string RefCategoryCode)
        {
            string SQL = " UPDATE Main.MemberCategory   SET ";
            SQL = SQL + "EmployerCode='" + Utils.ReplaceChars(_EmployerCode) + "',";SQL = SQL + "CategoryCode='" + Utils.ReplaceChars(_CategoryCode) + "',";SQL = SQL + "CategoryName='" + Utils.ReplaceChars(_CategoryName) + "',";SQL = SQL + "EfDate='" + Utils.ReplaceChars(_EfDate) + "'";
            // The match uses RefCategoryCode, not the new _CategoryCode, so the code itself can be
            // changed. Every row with the old code gets the same four values, and a code that
            // matches nothing updates nothing.
            SQL = SQL + " WHERE CategoryCode ='"+ Utils.ReplaceChars(RefCategoryCode) +"'";
            return mDAL.ExecuteQuery(SQL);
        }

        /// <summary>
        /// The method reads no state of this instance, so any instance can call it, even an empty
        /// one. It returns an empty list when the table has no rows.
        /// </summary>
        public List<MemberCategory> GetAllMemberCategory(DAL mDAL)
        {
            using (DataTable oDT = mDAL.GetRecordsAsDataTable("SELECT EmployerCode,CategoryCode,CategoryName,EfDate FROM Main.MemberCategory"))
            {
                List<MemberCategory> retList = new List<MemberCategory>();
                foreach (DataRow oRW in oDT.Rows)
                {
                    MemberCategory xData = new MemberCategory();
                    xData._EmployerCode=Convert.ToString(oRW["EmployerCode"] == DBNull.Value ? "" : oRW["EmployerCode"]);xData._CategoryCode=Convert.ToString(oRW["CategoryCode"] == DBNull.Value ? "" : oRW["CategoryCode"]);xData._CategoryName=Convert.ToString(oRW["CategoryName"] == DBNull.Value ? "" : oRW["CategoryName"]);xData._EfDate=Convert.ToString(oRW["EfDate"] == DBNull.Value ? "" : oRW["EfDate"]);
                    retList.Add(xData);
                }
                return retList;
            }
        }
        #endregion Methods
            
        #region Properties
        public string EmployerCode
        {
            get
            {
                   return _EmployerCode;}
            set
            {
                _EmployerCode = value;}
        }
        public string CategoryCode
        {
            get
            {
                   return _CategoryCode;}
            set
            {
                _CategoryCode = value;}
        }
        public string CategoryName
        {
            get
            {
                   return _CategoryName;}
            set
            {
                _CategoryName = value;}
        }
        public string EfDate
        {
            get
            {
                   return _EfDate;}
            set
            {
                _EfDate = value;}
        }
        #endregion Properties
    
        #region Fields
        /// <summary>
        /// These stay null until they are set through the properties or loaded.
        /// </summary>
        private string _EmployerCode;private string _CategoryCode;private string _CategoryName;private string _EfDate;
        #endregion Fields
    }
}
