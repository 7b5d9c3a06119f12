/*
 * Maps rows of the Main.MainBanks table to objects and writes objects back, building SQL text that
 * is run through the given DAL. GetRecords reads rows into a list, SaveAsNew inserts the current
 * property values, and SaveAsEdit updates the row picked by a reference code. Each value passes
 * through Utils.ReplaceChars before it is put inside quotes, and blank properties are written as
 * NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;
namespace LantaBex.Common.Data
{
	public class MainBanks
	{
		public string MainBankCode { get; set; }
		public string MainBankName { get; set; }
		public string MainBankShortName { get; set; }

		public MainBanks()
		{
		}


		/// <summary>
		/// Returns every bank when mainBankCode is null or whitespace, otherwise only rows with
		/// that code; an unknown code gives an empty list, not null.
		/// </summary>
		public List<MainBanks> GetRecords(DAL mDAL, string mainBankCode)
		{
			// The IS NOT NULL condition starts a WHERE clause, so the optional filter can always
			// be added with AND.
			string sql="SELECT MainBankCode,MainBankName,MainBankShortName FROM Main.MainBanks WHERE MainBankCode IS NOT NULL ";
			if(!Utils.StringIsNullOrWhiteSpace (mainBankCode )){
			    sql +=" AND MainBankCode='" + Utils.ReplaceChars(mainBankCode) + "' ";
			}
			DataTable dt = mDAL.GetRecordsAsDataTable(sql);
			List<MainBanks> MainBanksList = new List<MainBanks>();
			foreach (DataRow dr in dt.Rows)
			{
				MainBanks rec = new MainBanks();
				
				// DBNull columns become "" so the string properties never hold DBNull.
				rec.MainBankCode =Convert.ToString( dr["MainBankCode"]==DBNull.Value?"":dr["MainBankCode"]);
				rec.MainBankName =Convert.ToString( dr["MainBankName"]==DBNull.Value?"":dr["MainBankName"]);
				rec.MainBankShortName =Convert.ToString( dr["MainBankShortName"]==DBNull.Value?"":dr["MainBankShortName"]);
				MainBanksList.Add(rec);
			}
			dt.Dispose();
			return MainBanksList;
		}
		
		public int SaveAsNew(DAL mDAL)
		{
			string sql = "INSERT INTO Main.MainBanks(MainBankCode,MainBankName,MainBankShortName)VALUES(";
			

			sql +=(string.IsNullOrWhiteSpace(MainBankCode)?"NULL,":"'" + Utils.ReplaceChars(MainBankCode) + "',") ;
            sql +=(string.IsNullOrWhiteSpace(MainBankName)?"NULL,":"'" + Utils.ReplaceChars(MainBankName) + "',") ;
            // The last column closes the VALUES list with ")" instead of ",", so these three lines
            // must stay in the same order as the column list.
            sql +=(string.IsNullOrWhiteSpace(MainBankShortName)?"NULL)":"'" + Utils.ReplaceChars(MainBankShortName) + "')") ;
			return mDAL.ExecuteQuery(sql);
		}
		
		/// <summary>
		/// RefMainBankCode picks the row, apart from MainBankCode, so a code can be changed:
		/// RefMainBankCode "01" with MainBankCode "02" moves that bank to code 02.
		/// </summary>
		public int SaveAsEdit(DAL mDAL, string RefMainBankCode)
		{
			string sql = " UPDATE Main.MainBanks SET ";
			
			sql +="MainBankCode="+ (string.IsNullOrWhiteSpace(MainBankCode)?"NULL,":"'" + Utils.ReplaceChars(MainBankCode) + "',");
            sql +="MainBankName="+ (string.IsNullOrWhiteSpace(MainBankName)?"NULL,":"'" + Utils.ReplaceChars(MainBankName) + "',");
            // No trailing comma here, since the WHERE clause follows directly.
            sql +="MainBankShortName="+ (string.IsNullOrWhiteSpace(MainBankShortName)?"NULL":"'" + Utils.ReplaceChars(MainBankShortName) + "'");
			sql+=" WHERE MainBankCode ='" + Utils.ReplaceChars(RefMainBankCode)+ "'";;
			return mDAL.ExecuteQuery(sql);
		}
		
		
	}
}
