/*
 * Loads and stores shop-wide settings kept in the Main.ShopSettings table, which is always
 * addressed in the Main schema. GetRecords reads at most one row and turns the Y/N flag columns
 * into booleans. SaveAsNew calls Delete to clear the table and then inserts the current values, so
 * after a successful insert only this row remains; SaveAsEdit rewrites the row matching a given
 * RefID. Blank strings are written as SQL NULL and flags as 'Y' or 'N', the form GetRecords reads
 * back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using System.Data;
using System.Web;


using LantaBex.Common.Utilities;
using LantaBex.Common.Data;

namespace LantaBex.Common.Data
{
	public class ShopSettings
	{
		#region = prop =
		public string RefID { get; set; }
		public string ShopName { get; set; }
		public string Address { get; set; }
		public string PhoneNo { get; set; }
		public string PINNo { get; set; }
		public string VATNo { get; set; }
		public string Location { get; set; }
		public string SaleMethod { get; set; }
		public string EMail { get; set; }
		public string WebSite { get; set; }
		public string Country { get; set; }
		public string Fax { get; set; }
		public string RegNo { get; set; }
		public string ShopType { get; set; }
		/// <summary>
		/// Stored as 'Y' or 'N' text; GetRecords sets true only when the column matches "Y" through
		/// Utils.EqualsIgnoreCase. PricesInclusiveTax is handled the same way.
		/// </summary>
		public bool TellerAccountsForCashTransactions { get; set; }
		public bool PricesInclusiveTax { get; set; }
		#endregion prop

		#region = constr =
		public ShopSettings()
		{
		}
		#endregion constr

		#region = methods =
		/// <summary>
		/// LIMIT 1 makes the list hold zero or one item, and it is empty when no settings row
		/// exists.
		/// </summary>
		public List<ShopSettings> GetRecords(DAL mDAL)
		{
			String strSQL = "SELECT RefID,ShopName,Address,PhoneNo,PINNo,VATNo,Location,SaleMethod,EMail,WebSite,Country,Fax,RegNo,ShopType,TellerAccountsForCashTransactions,PricesInclusiveTax FROM Main.ShopSettings LIMIT 1";
		
			using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(strSQL))
			{
				List<ShopSettings> mRecords = new List<ShopSettings>();
				foreach (DataRow mDataRow in mDataTable.Rows)
				{
					ShopSettings mShopSettings = new ShopSettings();
					mShopSettings.RefID = Convert.ToString(mDataRow["RefID"] == DBNull.Value ? "" : mDataRow["RefID"]);
					mShopSettings.ShopName = Convert.ToString(mDataRow["ShopName"] == DBNull.Value ? "" : mDataRow["ShopName"]);
					mShopSettings.Address = Convert.ToString(mDataRow["Address"] == DBNull.Value ? "" : mDataRow["Address"]);
					mShopSettings.PhoneNo = Convert.ToString(mDataRow["PhoneNo"] == DBNull.Value ? "" : mDataRow["PhoneNo"]);
					mShopSettings.PINNo = Convert.ToString(mDataRow["PINNo"] == DBNull.Value ? "" : mDataRow["PINNo"]);
					mShopSettings.VATNo = Convert.ToString(mDataRow["VATNo"] == DBNull.Value ? "" : mDataRow["VATNo"]);
					mShopSettings.Location = Convert.ToString(mDataRow["Location"] == DBNull.Value ? "" : mDataRow["Location"]);
					mShopSettings.SaleMethod = Convert.ToString(mDataRow["SaleMethod"] == DBNull.Value ? "" : mDataRow["SaleMethod"]);
					mShopSettings.EMail = Convert.ToString(mDataRow["EMail"] == DBNull.Value ? "" : mDataRow["EMail"]);
					mShopSettings.WebSite = Convert.ToString(mDataRow["WebSite"] == DBNull.Value ? "" : mDataRow["WebSite"]);
					mShopSettings.Country = Convert.ToString(mDataRow["Country"] == DBNull.Value ? "" : mDataRow["Country"]);
					mShopSettings.Fax = Convert.ToString(mDataRow["Fax"] == DBNull.Value ? "" : mDataRow["Fax"]);
					mShopSettings.RegNo = Convert.ToString(mDataRow["RegNo"] == DBNull.Value ? "" : mDataRow["RegNo"]);
					mShopSettings.ShopType = Convert.ToString(mDataRow["ShopType"] == DBNull.Value ? "" : mDataRow["ShopType"]);
					// The column value is passed through Utils.ToStringNullSafe before the
					// comparison with "Y"; a match gives true, and 'N', other text or a missing
					// value gives false.
					mShopSettings.TellerAccountsForCashTransactions = LantaBex.Common.Utilities.Utils.EqualsIgnoreCase(LantaBex.Common.Utilities.Utils.ToStringNullSafe(mDataRow["TellerAccountsForCashTransactions"]), "Y") ? true : false;
					mShopSettings.PricesInclusiveTax = LantaBex.Common.Utilities.Utils.EqualsIgnoreCase(LantaBex.Common.Utilities.Utils.ToStringNullSafe(mDataRow["PricesInclusiveTax"]), "Y") ? true : false;
				
					
					mRecords.Add(mShopSettings);
				}
				return mRecords;
			}
		}
		/// <summary>
		/// Delete runs first and removes every settings row, so this replaces the stored settings
		/// rather than adding another row. The Delete result is discarded and only the insert's
		/// result is returned. RefID is not in the column list, so the property is ignored here.
		/// </summary>
		public int SaveAsNew(DAL mDAL)
		{
			Delete(mDAL);
			String strSQL = "INSERT INTO Main.ShopSettings(ShopName,Address,PhoneNo,PINNo,VATNo,Location,SaleMethod,EMail,WebSite,Country,Fax,RegNo,ShopType,PricesInclusiveTax,TellerAccountsForCashTransactions)VALUES(";
			strSQL = strSQL + (String.IsNullOrWhiteSpace(ShopName) ? "NULL," : "'" + Utils.ReplaceChars(ShopName) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(PINNo) ? "NULL," : "'" + Utils.ReplaceChars(PINNo) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(VATNo) ? "NULL," : "'" + Utils.ReplaceChars(VATNo) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(Location) ? "NULL," : "'" + Utils.ReplaceChars(Location) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(SaleMethod) ? "NULL," : "'" + Utils.ReplaceChars(SaleMethod) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + Utils.ReplaceChars(EMail) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(WebSite) ? "NULL," : "'" + Utils.ReplaceChars(WebSite) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(Country) ? "NULL," : "'" + Utils.ReplaceChars(Country) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(Fax) ? "NULL," : "'" + Utils.ReplaceChars(Fax) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(RegNo) ? "NULL," : "'" + Utils.ReplaceChars(RegNo) + "',");
			strSQL = strSQL + (String.IsNullOrWhiteSpace(ShopType) ? "NULL," : "'" + Utils.ReplaceChars(ShopType) + "',");
			// The flags are appended PricesInclusiveTax first, then
			// TellerAccountsForCashTransactions, matching the column list, which is the reverse of
			// the property order. The last fragment closes VALUES.
			strSQL = strSQL + (PricesInclusiveTax ? "'Y'," : "'N',");
			strSQL = strSQL + (TellerAccountsForCashTransactions ? "'Y')" : "'N')");
			
			return mDAL.ExecuteQuery(strSQL);
		}
		/// <summary>
		/// Rewrites every column, RefID included, on the row whose RefID equals RefRefID; blank
		/// string properties become NULL and flags become 'Y' or 'N'.
		/// </summary>
		public int SaveAsEdit(DAL mDAL, string RefRefID)
		{
			String strSQL = " UPDATE Main.ShopSettings SET ";
			strSQL = strSQL + "RefID=" + (String.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
			strSQL = strSQL + "ShopName=" + (String.IsNullOrWhiteSpace(ShopName) ? "NULL," : "'" + Utils.ReplaceChars(ShopName) + "',");
			strSQL = strSQL + "Address=" + (String.IsNullOrWhiteSpace(Address) ? "NULL," : "'" + Utils.ReplaceChars(Address) + "',");
			strSQL = strSQL + "PhoneNo=" + (String.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : "'" + Utils.ReplaceChars(PhoneNo) + "',");
			strSQL = strSQL + "PINNo=" + (String.IsNullOrWhiteSpace(PINNo) ? "NULL," : "'" + Utils.ReplaceChars(PINNo) + "',");
			strSQL = strSQL + "VATNo=" + (String.IsNullOrWhiteSpace(VATNo) ? "NULL," : "'" + Utils.ReplaceChars(VATNo) + "',");
			strSQL = strSQL + "Location=" + (String.IsNullOrWhiteSpace(Location) ? "NULL," : "'" + Utils.ReplaceChars(Location) + "',");
			strSQL = strSQL + "SaleMethod=" + (String.IsNullOrWhiteSpace(SaleMethod) ? "NULL," : "'" + Utils.ReplaceChars(SaleMethod) + "',");
			strSQL = strSQL + "EMail=" + (String.IsNullOrWhiteSpace(EMail) ? "NULL," : "'" + Utils.ReplaceChars(EMail) + "',");
			strSQL = strSQL + "WebSite=" + (String.IsNullOrWhiteSpace(WebSite) ? "NULL," : "'" + Utils.ReplaceChars(WebSite) + "',");
			strSQL = strSQL + "Country=" + (String.IsNullOrWhiteSpace(Country) ? "NULL," : "'" + Utils.ReplaceChars(Country) + "',");
			strSQL = strSQL + "Fax=" + (String.IsNullOrWhiteSpace(Fax) ? "NULL," : "'" + Utils.ReplaceChars(Fax) + "',");
			strSQL = strSQL + "RegNo=" + (String.IsNullOrWhiteSpace(RegNo) ? "NULL," : "'" + Utils.ReplaceChars(RegNo) + "',");
			strSQL = strSQL + "ShopType=" + (String.IsNullOrWhiteSpace(ShopType) ? "NULL," : "'" + Utils.ReplaceChars(ShopType) + "',");
			strSQL = strSQL + "PricesInclusiveTax=" + (PricesInclusiveTax ? "'Y'," : "'N',");
			strSQL = strSQL + "TellerAccountsForCashTransactions=" + (TellerAccountsForCashTransactions ? "'Y'" : "'N'");			
			strSQL = strSQL + " WHERE RefID ='" +  Utils.ReplaceChars(RefRefID) + "'";
			
			return mDAL.ExecuteQuery(strSQL);
		}
		/// <summary>
		/// No WHERE clause, so every row in Main.ShopSettings is removed; SaveAsNew relies on this
		/// to keep a single settings row.
		/// </summary>
		public int Delete(DAL mDAL)
		{
			String strSQL = "DELETE FROM Main.ShopSettings";

			return mDAL.ExecuteQuery(strSQL);
		}
		#endregion methods
	}
}
