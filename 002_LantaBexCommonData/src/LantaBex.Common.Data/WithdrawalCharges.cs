/*
 * Reads and writes withdrawal charge rows in Main.WithdrawalCharges as SQL text run through the
 * DAL passed in, with every column value held as a string. GetRecords joins each charge to
 * Main.AccountsList to pick up an account name, keeps only rows with a positive Charge_Amount, and
 * can narrow them to one type-of-account code. Each row becomes a new instance, with DBNull turned
 * into an empty string. SaveAsNew and SaveAsEdit build an INSERT or UPDATE from the current
 * instance's properties, writing NULL for any blank value, and return the result of
 * mDAL.ExecuteQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting.Messaging;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class WithdrawalCharges
    {
        public string ChargeCode { get; set; }
        public string ChargeDescription { get; set; }
        public string ModuleName { get; set; }
        public string GL_Account { get; set; }
        public string RateType { get; set; }
        public string Charge_Amount { get; set; }
        public string TypeOfAccountCode { get; set; }
        /// <summary>
        /// Filled only by GetRecords from the joined account list; neither save method writes it
        /// back.
        /// </summary>
        public string AccountName { get; private set; }

        public WithdrawalCharges()
        {
        }

        /// <summary>
        /// Uses no state of the instance it is called on; the TypeOfAccountCode parameter hides the
        /// property of the same name inside this method.
        /// </summary>
        public List<WithdrawalCharges> GetRecords( DAL mDAL, string TypeOfAccountCode)
        {
            // The LEFT JOIN keeps a charge even when no account matches both ModuleName=ClassCode
            // and GL_Account=UserCode; AccountName then comes back as DBNull and ends up "". The
            // Charge_Amount > 0 test leaves out zero, negative and NULL amounts.
            string Query = "SELECT B.AccountName,A.ChargeCode,A.ChargeDescription,A.ModuleName,A.GL_Account,A.RateType,A.Charge_Amount,A.TypeOfAccountCode FROM Main.WithdrawalCharges A " +
                           "LEFT JOIN Main.AccountsList B ON A.ModuleName=B.ClassCode AND A.GL_Account=B.UserCode WHERE A.Charge_Amount> 0 ";
            // A null, empty or whitespace code adds no filter, so every positive charge is
            // returned.
            if (!string.IsNullOrWhiteSpace(TypeOfAccountCode))
            {
                Query += " AND TypeOfAccountCode='" + Utils.ReplaceChars(TypeOfAccountCode)+ "'"; ;
            }

            // The items hold only strings read from the rows, so disposing the table at the end of
            // the using block leaves the returned list intact.
            using (DataTable dataTable = mDAL.GetRecordsAsDataTable(Query))
            {
                List<WithdrawalCharges> myList = new List<WithdrawalCharges>();
                foreach (DataRow dtRow in dataTable.Rows)
                {
                    WithdrawalCharges Item = new WithdrawalCharges();
                    // Each column uses the same pattern: DBNull becomes "", and any other value
                    // goes through Convert.ToString, so a numeric Charge_Amount arrives as its
                    // current-culture text.
                    Item.ChargeCode = Convert.ToString(dtRow["ChargeCode"]== DBNull.Value?"":dtRow["ChargeCode"]);
                    Item.ChargeDescription = Convert.ToString(dtRow["ChargeDescription"] == DBNull.Value ? "" : dtRow["ChargeDescription"]);
                    Item.ModuleName = Convert.ToString(dtRow["ModuleName"] == DBNull.Value ? "" : dtRow["ModuleName"]);
                    Item.GL_Account = Convert.ToString(dtRow["GL_Account"] == DBNull.Value ? "" : dtRow["GL_Account"]);
                    Item.RateType = Convert.ToString(dtRow["RateType"] == DBNull.Value ? "" : dtRow["RateType"]);
                    Item.Charge_Amount = Convert.ToString(dtRow["Charge_Amount"] == DBNull.Value ? "" : dtRow["Charge_Amount"]);
                    Item.TypeOfAccountCode = Convert.ToString(dtRow["TypeOfAccountCode"] == DBNull.Value ? "" : dtRow["TypeOfAccountCode"]);
                    Item.AccountName = Convert.ToString(dtRow["AccountName"] == DBNull.Value ? "" : dtRow["AccountName"]);
                    myList.Add(Item);
                }
                return myList;
            }
        }

        /// <summary>
        /// Values must follow the order of the column list. Each value but the last ends with a
        /// comma, and the last closes the VALUES bracket.
        /// </summary>
        public int SaveAsNew(DAL mDAL )
        {
            string Query = "INSERT INTO Main.WithdrawalCharges(ChargeCode,ChargeDescription,ModuleName,GL_Account,RateType,Charge_Amount,TypeOfAccountCode)VALUES(";
            Query += string.IsNullOrWhiteSpace(ChargeCode) ? "NULL," : "'" + Utils.ReplaceChars(ChargeCode) + "',";
            Query += string.IsNullOrWhiteSpace(ChargeDescription) ? "NULL," : "'" + Utils.ReplaceChars(ChargeDescription) + "',";
            Query += string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',";
            Query += string.IsNullOrWhiteSpace(GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(GL_Account) + "',";
            Query += string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',";
            // Charge_Amount is sent as a quoted string, so the database has to convert it. A blank
            // amount is stored as NULL, which the Charge_Amount > 0 filter in GetRecords then
            // hides.
            Query += string.IsNullOrWhiteSpace(Charge_Amount) ? "NULL," : "'" + Utils.ReplaceChars(Charge_Amount) + "',";
            Query += string.IsNullOrWhiteSpace(TypeOfAccountCode) ? "NULL)" : "'" + Utils.ReplaceChars(TypeOfAccountCode) + "')";
            return mDAL.ExecuteQuery(Query);
        }

        /// <summary>
        /// Ref is the current ChargeCode of the row to change, so ChargeCode itself can be given a
        /// new value. Every column is overwritten, and blank properties become NULL. If no row
        /// matches Ref, nothing is updated.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string Ref)
        {
            string Query = " UPDATE Main.WithdrawalCharges SET ";
            Query += "ChargeCode="+(string.IsNullOrWhiteSpace(ChargeCode) ? "NULL," : "'" + Utils.ReplaceChars(ChargeCode) + "',");
            Query += "ChargeDescription=" + (string.IsNullOrWhiteSpace(ChargeDescription) ? "NULL," : "'" + Utils.ReplaceChars(ChargeDescription) + "',");
            Query += "ModuleName=" + (string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',");
            Query += "GL_Account=" + (string.IsNullOrWhiteSpace(GL_Account) ? "NULL," : "'" + Utils.ReplaceChars(GL_Account) + "',");
            Query += "RateType=" + (string.IsNullOrWhiteSpace(RateType) ? "NULL," : "'" + Utils.ReplaceChars(RateType) + "',");
            Query += "Charge_Amount=" + (string.IsNullOrWhiteSpace(Charge_Amount) ? "NULL," : "'" + Utils.ReplaceChars(Charge_Amount) + "',");
            // The last SET item has no trailing comma, so the WHERE clause can follow directly.
            Query += "TypeOfAccountCode=" + (string.IsNullOrWhiteSpace(TypeOfAccountCode) ? "NULL" : "'" + Utils.ReplaceChars(TypeOfAccountCode) + "'");
            Query += " WHERE ChargeCode='" + Utils.ReplaceChars(Ref) + "'";
            return mDAL.ExecuteQuery(Query);
        }
    }
}
