using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /* 
    * 
    * COPY OF TABLE Main.ComplexCharges;
    * 	
    * FIELD	        TYPE	        NULL	KEY	DEFAULT	EXTRA
    * Module	    varchar(20)	    YES		        NULL	
    * ItemCode	    varchar(5)	    YES		        NULL	
    * SubItemCode	varchar(10)	    YES		        NULL	
    * Sign	        char(1)	        YES		        NULL	
    * ChrgMod	    varchar(10)	    YES		        NULL	
    * ChrgAmt	    double(9,4)	    YES		        NULL	
    * FRange	        double(9,4)	    YES		        NULL
    * LRange	        double(9,4)	    YES		        NULL
    * TABLE COPY ENDS
    */
    public class ComplexCharges
    {
    
        public String Module{get;set;}
        public String ItemCode{get;set;}
        public String SubItemCode{get;set;}
        public String Sign{get;set;}
        public String ChrgMod{get;set;}
        public Decimal ChrgAmt{get;set;}
        public Decimal FRange{get;set;}
        public Decimal LRange{get;set;}

        //Get Table Records as  ComplexCharges objects. 
        public List<ComplexCharges> GetRecords(DAL mDAL)
        {
            // Null filters are skipped, so this returns every row whose Module is set.
            return GetRecords(mDAL, null, null, null);
        }

        //Get Table Records as  ComplexCharges objects. 
        public List<ComplexCharges> GetRecords(DAL mDAL, string ChargeModuleName, string ChargeItemCode, string ChargeItemSubItem)
        {
            string query = "";
            // The fixed Module IS NOT NULL condition lets each filter below start with AND; rows
            // with no Module are never returned.
            query = "SELECT Module,ItemCode,SubItemCode,Sign,ChrgMod,ChrgAmt,FRange,LRange FROM Main.ComplexCharges WHERE Module IS NOT NULL ";
            // A null, empty or whitespace argument adds no condition for that column.
            if (!ChargeModuleName.StringIsNullOrWhiteSpace()) //if passed in argument ChargeModuleName string is not NullOrWhiteSpace
            {
                query += " AND Module='" + ChargeModuleName.ReplaceChars() + "'";
            }
            if (!ChargeItemCode.StringIsNullOrWhiteSpace()) //if passed in argument ChargeItemCode string is not NullOrWhiteSpace
            {
                query += " AND ItemCode='" + ChargeItemCode.ReplaceChars() + "'";
            }
            if (!ChargeItemSubItem.StringIsNullOrWhiteSpace()) //if passed in argument ChargeItemSubItem string is not NullOrWhiteSpace
            {
                query += " AND SubItemCode='" + ChargeItemSubItem.ReplaceChars() + "'";
            }
 
            // The table is disposed when this block ends, so every row is copied into new objects
            // before returning.
            using (var dtFromDb = mDAL.GetRecordsAsDataTable(query)) //get datatable from db
            {
                var classObjList = new List<ComplexCharges>(); // New List Of Classes
                foreach (DataRow dr in dtFromDb.Rows)
                {
                    //Let Us Map Row By Row From Table To List of Classes
                    var classObj = new ComplexCharges();
                    // A database NULL becomes an empty string, so string properties loaded here
                    // are never null.
                    classObj.Module=Convert.ToString(dr["Module"] == DBNull.Value?"":dr["Module"]);
                    classObj.ItemCode = Convert.ToString(dr["ItemCode"] == DBNull.Value ? "" : dr["ItemCode"]);
                    classObj.SubItemCode = Convert.ToString(dr["SubItemCode"] == DBNull.Value ? "" : dr["SubItemCode"]);
                    classObj.Sign = Convert.ToString(dr["Sign"] == DBNull.Value ? "" : dr["Sign"]);
                    classObj.ChrgMod = Convert.ToString(dr["ChrgMod"] == DBNull.Value ? "" : dr["ChrgMod"]);
                    // NULL amounts and ranges load as 0, so a stored NULL and a stored 0 look the
                    // same to callers.
                    classObj.ChrgAmt = Convert.ToDecimal(dr["ChrgAmt"] == DBNull.Value ? "0" : dr["ChrgAmt"]);
                    classObj.FRange = Convert.ToDecimal(dr["FRange"] == DBNull.Value ? "0" : dr["FRange"]);
                    classObj.LRange = Convert.ToDecimal(dr["LRange"] == DBNull.Value ? "0" : dr["LRange"]);
                classObjList.Add(classObj);
                }
                return classObjList; //return results
            }
        }

        //SaveAsNew New ComplexCharges Method
        public int SaveAsNew(DAL mDAL)
        {
            // Values below are appended in the same order as this column list; keep both in step.
            string query = "INSERT INTO Main.ComplexCharges(Module,ItemCode,SubItemCode,Sign,ChrgMod,ChrgAmt,FRange,LRange)VALUES(";
            // Blank or whitespace strings are stored as NULL, which GetRecords reads back as an
            // empty string.
            query+= (String.IsNullOrWhiteSpace(Module)?"NULL,":"'"+Module.ReplaceChars()+"',");
            query+= (String.IsNullOrWhiteSpace(ItemCode)?"NULL,":"'"+ItemCode.ReplaceChars()+"',");
            query+= (String.IsNullOrWhiteSpace(SubItemCode)?"NULL,":"'"+SubItemCode.ReplaceChars()+"',");
            query+= (String.IsNullOrWhiteSpace(Sign)?"NULL,":"'"+Sign.ReplaceChars()+"',");
            query+= (String.IsNullOrWhiteSpace(ChrgMod)?"NULL,":"'"+ChrgMod.ReplaceChars()+"',");
            // Decimals go in unquoted and always as a value, so these three columns are never set
            // to NULL here; an unset property writes 0.
            query+=ChrgAmt.ToString()+",";
            query+=FRange.ToString()+",";
            query+=LRange.ToString()+")";
            return mDAL.ExecuteQuery(query);
        }

        //SaveAsEdit Edit ComplexCharges Method
        public int SaveAsEdit(DAL mDAL, string Ref)
        {
            // Every column is overwritten from the current properties, with the same blank-to-NULL
            // rule as SaveAsNew.
            string query = " UPDATE Main.ComplexCharges SET ";
            query+= "Module=" + (String.IsNullOrWhiteSpace(Module)?"NULL,":"'"+Module.ReplaceChars()+"',");
            query+= "ItemCode=" + (String.IsNullOrWhiteSpace(ItemCode)?"NULL,":"'"+ItemCode.ReplaceChars()+"',");
            query+= "SubItemCode=" + (String.IsNullOrWhiteSpace(SubItemCode)?"NULL,":"'"+SubItemCode.ReplaceChars()+"',");
            query+= "Sign=" + (String.IsNullOrWhiteSpace(Sign)?"NULL,":"'"+Sign.ReplaceChars()+"',");
            query+= "ChrgMod=" + (String.IsNullOrWhiteSpace(ChrgMod)?"NULL,":"'"+ChrgMod.ReplaceChars()+"',");
            query+="ChrgAmt=" + ChrgAmt.ToString()+",";
            query+="FRange=" + FRange.ToString()+",";
            query+="LRange=" + LRange.ToString();
            query+=" WHERE  ='"+Ref.ReplaceChars()+"'" ;

            return mDAL.ExecuteQuery(query);
        }

    }
}
