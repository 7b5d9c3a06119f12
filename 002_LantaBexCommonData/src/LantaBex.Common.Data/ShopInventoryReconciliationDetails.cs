/*
 * Maps rows of the ShopInventoryReconciliationDetails table in the database named by DBName to
 * objects, and writes them back with hand-built SQL sent through a DAL. GetRecords reads rows,
 * optionally for one batch, and joins Main.ShopInventory to fill the read-only ItemName. SaveAsNew
 * inserts the current property values as a new row. SaveAsEdit overwrites every column of the row
 * found by item code and batch number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using LantaBex.Common.Utilities;
using System.Data;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One line of a reconciliation batch: the quantity the system holds for an item against the
    /// quantity a user counted, with the differences and their money values. The class computes
    /// none of these figures; callers set them before saving.
    /// </summary>
    public class ShopInventoryReconciliationDetails
    {
		public string RefID{get;set;}
		public string BatchNo{get;set;}
		public string ItemSysCode{get;set;}
		public decimal SystemQuantity{get;set;}
		public decimal UserQuantity{get;set;}
		public decimal DiffQuantity{get;set;}
		public decimal BuyingPrice{get;set;}
		public decimal SellingPrice{get;set;}
		public decimal SystemValue{get;set;}
		public decimal UserValue{get;set;}
		public decimal DiffValue{get;set;}
		public string EditUser{get;set;}
		public string Notes{get;set;}
		/// <summary>
		/// Set only by GetRecords from the joined Main.ShopInventory row; neither save method
		/// writes it, so it stays null on objects that callers build.
		/// </summary>
		public string ItemName{get;private set;}
		
		public ShopInventoryReconciliationDetails()
		{
		}

		public List<ShopInventoryReconciliationDetails> GetRecords(DAL mDAL,string DBName,string batchNo)
        {
        	// RefID IS NOT NULL is the base condition, so the optional batch filter can always be
        	// appended with AND. The LEFT JOIN keeps detail rows whose ItemSysCode has no match in
        	// Main.ShopInventory; their ItemName comes back as NULL and is mapped to an empty
        	// string below.
        	string mstrCmd = "SELECT A.RefID,A.BatchNo,A.ItemSysCode,A.SystemQuantity,A.UserQuantity,A.DiffQuantity,A.BuyingPrice,A.SellingPrice,A.SystemValue,A.UserValue,A.DiffValue,A.EditUser,A.Notes,B.ItemName FROM " + DBName + ".ShopInventoryReconciliationDetails A LEFT JOIN Main.ShopInventory B ON A.ItemSysCode=B.ItemSysCode WHERE RefID IS NOT NULL ";
			// If Utils.StringIsNullOrWhiteSpace returns true for batchNo, no filter is added and
			// every detail row with a RefID is returned, across all batches.
			if (!Utils.StringIsNullOrWhiteSpace(batchNo))
			{
				mstrCmd += " AND A.BatchNo='"+Utils.ReplaceChars(batchNo)+"'";
			}
			using (DataTable vDataTable = mDAL.GetRecordsAsDataTable(mstrCmd, "GetRecords", "ShopInventoryReconciliationDetails.cs", 32))
            {
                List<ShopInventoryReconciliationDetails> recordsList = new List<ShopInventoryReconciliationDetails>();
                foreach (DataRow dataRow in vDataTable.Rows)
                {
                    ShopInventoryReconciliationDetails mRecord = new ShopInventoryReconciliationDetails();
					// NULL columns become empty strings here, and 0 for the decimal columns below
					// (the string "0" converts to 0m).
					mRecord.RefID = Convert.ToString(dataRow["RefID"] == DBNull.Value ? "" : dataRow["RefID"]);
					mRecord.BatchNo = Convert.ToString(dataRow["BatchNo"] == DBNull.Value ? "" : dataRow["BatchNo"]);
					mRecord.ItemSysCode = Convert.ToString(dataRow["ItemSysCode"] == DBNull.Value ? "" : dataRow["ItemSysCode"]);
					mRecord.SystemQuantity = Convert.ToDecimal(dataRow["SystemQuantity"] == DBNull.Value ? "0" : dataRow["SystemQuantity"]);
					mRecord.UserQuantity = Convert.ToDecimal(dataRow["UserQuantity"] == DBNull.Value ? "0" : dataRow["UserQuantity"]);
					mRecord.DiffQuantity = Convert.ToDecimal(dataRow["DiffQuantity"] == DBNull.Value ? "0" : dataRow["DiffQuantity"]);
					mRecord.BuyingPrice = Convert.ToDecimal(dataRow["BuyingPrice"] == DBNull.Value ? "0" : dataRow["BuyingPrice"]);
					mRecord.SellingPrice = Convert.ToDecimal(dataRow["SellingPrice"] == DBNull.Value ? "0" : dataRow["SellingPrice"]);
					mRecord.SystemValue = Convert.ToDecimal(dataRow["SystemValue"] == DBNull.Value ? "0" : dataRow["SystemValue"]);
					mRecord.UserValue = Convert.ToDecimal(dataRow["UserValue"] == DBNull.Value ? "0" : dataRow["UserValue"]);
					mRecord.DiffValue = Convert.ToDecimal(dataRow["DiffValue"] == DBNull.Value ? "0" : dataRow["DiffValue"]);
					mRecord.EditUser = Convert.ToString(dataRow["EditUser"] == DBNull.Value ? "" : dataRow["EditUser"]);
					mRecord.Notes = Convert.ToString(dataRow["Notes"] == DBNull.Value ? "" : dataRow["Notes"]);
					mRecord.ItemName = Convert.ToString(dataRow["ItemName"] == DBNull.Value ? "" : dataRow["ItemName"]);
                    recordsList.Add(mRecord);
                }
                return recordsList;
            }
         }
		
		/// <summary>
		/// Inserts the current property values as a new row and returns the result of
		/// mDAL.ExecuteQuery. Blank strings are written as SQL NULL, and no check is made for an
		/// existing row with the same batch and item.
		/// </summary>
		public int SaveAsNew(DAL mDAL,string DBName)
		{
			
			string mstrCmd = "INSERT INTO " + DBName + ".ShopInventoryReconciliationDetails(RefID,BatchNo,ItemSysCode,SystemQuantity,UserQuantity,DiffQuantity,BuyingPrice,SellingPrice,SystemValue,UserValue,DiffValue,EditUser,Notes)VALUES(";
			mstrCmd += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(BatchNo) ?"NULL," : "'" + Utils.ReplaceChars(BatchNo) + "',";
			mstrCmd += string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'"  + Utils.ReplaceChars(ItemSysCode) + "',";
			// A decimal's ToString is never blank, so for the numeric columns the NULL branch is
			// never taken and the value is always written inside quotes.
			mstrCmd += string.IsNullOrWhiteSpace(SystemQuantity.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(SystemQuantity)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(UserQuantity.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(UserQuantity)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(DiffQuantity.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(DiffQuantity)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(BuyingPrice.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(BuyingPrice)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(SellingPrice.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(SellingPrice)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(SystemValue.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(SystemValue)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(UserValue.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(UserValue)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(DiffValue.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(DiffValue)+ "',";
			mstrCmd += string.IsNullOrWhiteSpace(EditUser) ? "NULL,"  : "'" + Utils.ReplaceChars(EditUser) + "',";
			// The last value closes the VALUES list with a parenthesis instead of a comma.
			mstrCmd += string.IsNullOrWhiteSpace(Notes) ? "NULL)"  : "'" + Utils.ReplaceChars(Notes) + "')";
			
			return mDAL.ExecuteQuery(mstrCmd, "SaveAsNew", "ShopInventoryReconciliationDetails.cs", 74);
		}		
		
		/// <summary>
		/// Overwrites all thirteen stored columns of every row matched by the itemSysCode and
		/// strbatchNo arguments, not by this object's own ItemSysCode and BatchNo. Those key
		/// columns can therefore be changed by passing the old values as arguments.
		/// </summary>
		public int SaveAsEdit(DAL mDAL,string DBName,string strbatchNo,string itemSysCode)
		{
			string mstrCmd = " UPDATE " + DBName + ".ShopInventoryReconciliationDetails SET ";
			mstrCmd +="RefID="+(string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
			mstrCmd +="BatchNo="+(string.IsNullOrWhiteSpace(BatchNo) ?"NULL," : "'" + Utils.ReplaceChars(BatchNo) + "',");
			mstrCmd +="ItemSysCode="+(string.IsNullOrWhiteSpace(ItemSysCode) ? "NULL," : "'"  + Utils.ReplaceChars(ItemSysCode) + "',");
			mstrCmd +="SystemQuantity="+(string.IsNullOrWhiteSpace(SystemQuantity.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(SystemQuantity)+ "',");
			mstrCmd +="UserQuantity="+(string.IsNullOrWhiteSpace(UserQuantity.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(UserQuantity)+ "',");
			mstrCmd +="DiffQuantity="+(string.IsNullOrWhiteSpace(DiffQuantity.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(DiffQuantity)+ "',");
			mstrCmd +="BuyingPrice="+(string.IsNullOrWhiteSpace(BuyingPrice.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(BuyingPrice)+ "',");
			mstrCmd +="SellingPrice="+(string.IsNullOrWhiteSpace(SellingPrice.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(SellingPrice)+ "',");
			mstrCmd +="SystemValue="+(string.IsNullOrWhiteSpace(SystemValue.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(SystemValue)+ "',");
			mstrCmd +="UserValue="+(string.IsNullOrWhiteSpace(UserValue.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(UserValue)+ "',");
			mstrCmd +="DiffValue="+(string.IsNullOrWhiteSpace(DiffValue.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(DiffValue)+ "',");
			mstrCmd +="EditUser="+(string.IsNullOrWhiteSpace(EditUser) ? "NULL,"  : "'" + Utils.ReplaceChars(EditUser) + "',");
			// Notes is the last SET item, so it has no trailing comma before the WHERE clause.
			mstrCmd +="Notes="+(string.IsNullOrWhiteSpace(Notes) ? "NULL"  : "'" + Utils.ReplaceChars(Notes) + "'");
			mstrCmd +=" WHERE ItemSysCode ='" + Utils.ReplaceChars(itemSysCode) + "' AND BatchNo='" + Utils.ReplaceChars(strbatchNo) + "'";	
			
			return mDAL.ExecuteQuery(mstrCmd, "SaveAsEdit", "ShopInventoryReconciliationDetails.cs", 95);
		}
    }
}
