/*
 * Reads and writes named shop settings in Main.ShopParams, locating rows by ParamName in every
 * filter, update and delete. GetRecords returns all settings or only those with one name.
 * SaveAsNew first removes any rows with the current ParamName through Delete and then inserts, so
 * it replaces a setting rather than adding a duplicate. SaveAsEdit rewrites the rows found by a
 * given name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LantaBex.Common.Utilities;
using System.Data;

namespace LantaBex.Common.Data
{
    public class ShopParams
    {
		public string RefID{get;set;}
		public string ParamName{get;set;}
		public string ParamValue{get;set;}
		public string ClassCode{get;set;}
		public string AccountNo{get;set;}
		
		
		public ShopParams()
		{
		}

		public List<ShopParams> GetRecords(DAL mDAL,string paramName)
        {
        	string mstrCmd = "SELECT RefID,ParamName,ParamValue,ClassCode,AccountNo FROM Main.ShopParams WHERE ParamName IS NOT NULL ";
			// If Utils.StringIsNullOrWhiteSpace returns true for paramName, only the ParamName IS
			// NOT NULL condition remains and every named setting is returned.
			mstrCmd +=  Utils.StringIsNullOrWhiteSpace(paramName) ? "" : " AND ParamName='" + Utils.ReplaceChars(paramName) + "'";

			using (DataTable vDataTable = mDAL.GetRecordsAsDataTable(mstrCmd, "GetRecords", "ShopParams.cs", 23))
            {
                List<ShopParams> recordsList = new List<ShopParams>();
                foreach (DataRow dataRow in vDataTable.Rows)
                {
                    ShopParams mRecord = new ShopParams();
					mRecord.RefID = Convert.ToString(dataRow["RefID"] == DBNull.Value ? "" : dataRow["RefID"]);
					mRecord.ParamName = Convert.ToString(dataRow["ParamName"] == DBNull.Value ? "" : dataRow["ParamName"]);
					mRecord.ParamValue = Convert.ToString(dataRow["ParamValue"] == DBNull.Value ? "" : dataRow["ParamValue"]);
					mRecord.ClassCode = Convert.ToString(dataRow["ClassCode"] == DBNull.Value ? "" : dataRow["ClassCode"]);
					mRecord.AccountNo = Convert.ToString(dataRow["AccountNo"] == DBNull.Value ? "" : dataRow["AccountNo"]);
                    recordsList.Add(mRecord);
                }
                return recordsList;
            }
         }
		
		public int SaveAsNew(DAL mDAL)
		{
			// Deleting any rows with the same ParamName first makes the insert replace an existing
			// setting instead of adding a second row with that name; the return value of Delete is
			// ignored.
			Delete(mDAL,ParamName);
			// RefID is not in the column list, so whatever value the object holds for it is not
			// saved.
			string mstrCmd = "INSERT INTO Main.ShopParams(ParamName,ParamValue,ClassCode,AccountNo)VALUES(";
			mstrCmd += string.IsNullOrWhiteSpace(ParamName) ? "NULL," : "'" + Utils.ReplaceChars(ParamName) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(ParamValue) ? "NULL," : "'" + Utils.ReplaceChars(ParamValue) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(ClassCode) ? "NULL,"  : "'" + Utils.ReplaceChars(ClassCode) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(AccountNo) ? "NULL)"  : "'" + Utils.ReplaceChars(AccountNo) + "')";
						
						
			return mDAL.ExecuteQuery(mstrCmd, "SaveAsNew", "ShopParams.cs", 48);
		}		
		
		/// <summary>
		/// Updates every row whose ParamName equals RefParamName, so a setting can be renamed by
		/// passing its old name while the ParamName property holds the new one. Blank properties
		/// are stored as NULL.
		/// </summary>
		public int SaveAsEdit(DAL mDAL,string RefParamName)
		{
			string mstrCmd = " UPDATE Main.ShopParams SET ";
			mstrCmd +="ParamName="+(string.IsNullOrWhiteSpace(ParamName) ? "NULL," : "'" + Utils.ReplaceChars(ParamName) + "',");
			mstrCmd +="ParamValue="+(string.IsNullOrWhiteSpace(ParamValue) ? "NULL," : "'" + Utils.ReplaceChars(ParamValue) + "',");
			mstrCmd +="ClassCode="+(string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
			mstrCmd +="AccountNo="+(string.IsNullOrWhiteSpace(AccountNo) ? "NULL"  : "'" + Utils.ReplaceChars(AccountNo) + "'");
			mstrCmd +=" WHERE ParamName ='" + Utils.ReplaceChars(RefParamName) + "'";	
				
						
			return mDAL.ExecuteQuery(mstrCmd, "SaveAsEdit", "ShopParams.cs", 60);
		}
		
		/// <summary>
		/// The ParamName parameter shadows the property of the same name, so rows are deleted by
		/// the argument, not by this object's state. Returns whatever mDAL.ExecuteQuery returns.
		/// </summary>
		public int Delete(DAL mDAL, string ParamName)
        {
			return mDAL.ExecuteQuery("DELETE FROM Main.ShopParams WHERE ParamName ='" + Utils.ReplaceChars(ParamName)+ "'","Delete", "ShopParams.cs", 65); 
		}
    }
}
