/*
 * Reads and writes Main.ControlAccountsConfiguration rows, in which each Activity carries a
 * processing fee amount and two account codes for a module. GetRecords joins Main.AccountsList
 * twice, matching ModuleName to ClassCode and each account code to UserCode, to add the system
 * codes of the fee account and the control account. The save methods write only the table's own
 * five columns. Queries are built as text and sent through the DAL, with blank values sent as NULL
 * and other values quoted after ReplaceChars.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class ControlAccountsConfiguration
    {

        public String Activity{get;set;}
        public Decimal ProcessingFeeAmount{get;set;}
        public String ProcessingFeeAccount{get;set;}
        /// <summary>
        /// The private setter means only GetRecords fills it, from the joined account list. Neither
        /// SaveAsNew nor SaveAsEdit writes it back.
        /// </summary>
        public String ProcessingFeeAccountSysCode{get;private set;}
        public String ControlAccount{get;set;}
        /// <summary>
        /// Like ProcessingFeeAccountSysCode, this comes from the join and is not saved.
        /// </summary>
        public String ControlAccountSysCode {get;set;}
        public String ModuleName { get; set; }

        //Get Table Records as  ControlAccountsConfiguration objects. 
        public List<ControlAccountsConfiguration> GetRecords(DAL mDAL, String creditName, bool groupByActivity = true)
        {

            //start with with a where clause so as to easily append sql query constructs
            string query = "SELECT A.Activity,A.ProcessingFeeAmount,A.ProcessingFeeAccount,B.sysCode AS ProcessingFeeAccountSysCode,A.ControlAccount,C.sysCode AS ControlAccountSysCode,A.ModuleName FROM Main.ControlAccountsConfiguration A LEFT JOIN Main.AccountsList B ON A.ModuleName=B.ClassCode AND A.ProcessingFeeAccount=B.UserCode LEFT JOIN Main.AccountsList C ON A.ModuleName=C.ClassCode AND A.ControlAccount=C.UserCode WHERE A.Activity IS NOT NULL ";
            // creditName is matched against Activity. If it is left blank, all activities are
            // returned.
            if (!creditName.StringIsNullOrWhiteSpace()) //if passed in argument creditName string is not NullOrWhiteSpace
            {
                query += " AND A.Activity='" + creditName.ReplaceChars() + "'";
            }
            // By default the rows collapse to one per Activity, which matters when the joins match
            // several AccountsList rows for the same code. Pass false to get every joined row.
            if (groupByActivity)
            {
                query += " GROUP BY A.Activity ";
            }
            using (var dtFromDb = mDAL.GetRecordsAsDataTable(query)) //get datatable from db
            {
                var classObjList = new List<ControlAccountsConfiguration>(); // New List Of Classes
                foreach (DataRow dr in dtFromDb.Rows)
                {
                    //Let Us Map Row By Row From Table To List of Classes
                    var classObj = new ControlAccountsConfiguration();
                    classObj.Activity = Convert.ToString(dr["Activity"] == DBNull.Value ? "" : dr["Activity"]);
                    // A NULL fee amount is read as 0 by converting the string "0".
                    classObj.ProcessingFeeAmount = Convert.ToDecimal(dr["ProcessingFeeAmount"] == DBNull.Value ? "0" : dr["ProcessingFeeAmount"]);
                    classObj.ProcessingFeeAccount = Convert.ToString(dr["ProcessingFeeAccount"] == DBNull.Value ? "" : dr["ProcessingFeeAccount"]);
                    classObj.ControlAccount = Convert.ToString(dr["ControlAccount"] == DBNull.Value ? "" : dr["ControlAccount"]);
                    classObj.ModuleName = Convert.ToString(dr["ModuleName"] == DBNull.Value ? "" : dr["ModuleName"]);
                    // Empty when the LEFT JOIN finds no account with this module and user code.
                    classObj.ProcessingFeeAccountSysCode = Convert.ToString(dr["ProcessingFeeAccountSysCode"] == DBNull.Value ? "" : dr["ProcessingFeeAccountSysCode"]);
                    classObj.ControlAccountSysCode = Convert.ToString(dr["ControlAccountSysCode"] == DBNull.Value ? "" : dr["ControlAccountSysCode"]);
                    classObjList.Add(classObj);
                }
                return classObjList; //return results
            }
        }

        //SaveAsNew New ControlAccountsConfiguration Method
        public int SaveAsNew(DAL mDAL)
        {
            string query = "INSERT INTO Main.ControlAccountsConfiguration(Activity,ProcessingFeeAmount,ProcessingFeeAccount,ControlAccount,ModuleName)VALUES(";
            query += (String.IsNullOrWhiteSpace(Activity) ? "NULL," : "'" + Activity.ReplaceChars() + "',");
            // A decimal's text is never blank, so the amount always takes the quoted branch and is
            // written as a quoted string.
            query += (String.IsNullOrWhiteSpace(ProcessingFeeAmount.ToString()) ? "NULL," : "'" + ProcessingFeeAmount.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(ProcessingFeeAccount) ? "NULL," : "'" + ProcessingFeeAccount.ReplaceChars() + "',");
            query += (String.IsNullOrWhiteSpace(ControlAccount) ? "NULL," : "'" + ControlAccount.ReplaceChars() + "',");
            // ModuleName is the last value, so it closes the VALUES list.
            query += (String.IsNullOrWhiteSpace(ModuleName) ? "NULL)" : "'" + ModuleName.ReplaceChars() + "')");
            return mDAL.ExecuteQuery(query);
        }

        //SaveAsEdit Edit ControlAccountsConfiguration Method
        public int SaveAsEdit(DAL mDAL, string activity)
        {
            string query = " UPDATE Main.ControlAccountsConfiguration SET ";
            query += "Activity=" + (String.IsNullOrWhiteSpace(Activity) ? "NULL," : "'" + Activity.ReplaceChars() + "',");
            query += "ProcessingFeeAmount=" + (String.IsNullOrWhiteSpace(ProcessingFeeAmount.ToString()) ? "NULL," : "'" + ProcessingFeeAmount.ReplaceChars() + "',");
            query += "ProcessingFeeAccount=" + (String.IsNullOrWhiteSpace(ProcessingFeeAccount) ? "NULL," : "'" + ProcessingFeeAccount.ReplaceChars() + "',");
            query += "ControlAccount=" + (String.IsNullOrWhiteSpace(ControlAccount) ? "NULL," : "'" + ControlAccount.ReplaceChars() + "',");
            query += "ModuleName=" + (String.IsNullOrWhiteSpace(ModuleName) ? "NULL" : "'" + ModuleName.ReplaceChars() + "'");
            // The row to change is chosen by the activity argument, so the object's own Activity
            // can rename it. Every column, including the fee amount, is overwritten.
            query += " WHERE  Activity='" + activity.ReplaceChars() + "'";

            return mDAL.ExecuteQuery(query);
        }

    }
}
