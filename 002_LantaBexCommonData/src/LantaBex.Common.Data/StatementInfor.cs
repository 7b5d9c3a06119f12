/*
 * Reads and writes rows of Main.StatementInfor, which pairs a txtApplication key with a
 * UserStatement text. GetRecords lists either all rows or those with one key. SaveAsNew inserts
 * the instance's two values, SaveAsEdit overwrites the rows matching a reference key, and Delete
 * removes them. A blank property is written as SQL NULL, and NULL columns read back as "".
 */
namespace LantaBex.Common.Data {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using LantaBex.Common.Utilities;

    public class StatementInfor {
        public string txtApplication { get; set; }
        public string UserStatement { get; set; }
        
        public StatementInfor() {

        }

        /// <summary>
        /// A blank AppStr leaves out the WHERE clause, so every row is returned. The list is empty
        /// when nothing matches.
        /// </summary>
        public List<StatementInfor> GetRecords(DAL mDAL, string AppStr) {
            string Sql = "SELECT txtApplication,UserStatement FROM Main.StatementInfor";

            if (!Utils.StringIsNullOrWhiteSpace(AppStr)) {
                Sql = Sql + " WHERE txtApplication='" + Utils.ReplaceChars(AppStr) + "'";
            }

            using (DataTable mDataTable = mDAL.GetRecordsAsDataTable(Sql)) {
                List<StatementInfor> mStatementInforList = new List<StatementInfor>();

                foreach (DataRow dr in mDataTable.Rows) {
                    StatementInfor mStatementInfor = new StatementInfor();

                    mStatementInfor.txtApplication = Convert.ToString(dr["txtApplication"] == System.DBNull.Value ? "" : dr["txtApplication"]);
                    mStatementInfor.UserStatement = Convert.ToString(dr["UserStatement"] == System.DBNull.Value ? "" : dr["UserStatement"]);

                    mStatementInforList.Add(mStatementInfor);
                }

                return mStatementInforList;
            }
        }

        public int SaveAsNew(DAL mDAL) {
            string Sql = "INSERT INTO Main.StatementInfor(txtApplication,UserStatement)VALUES(";

            Sql += string.IsNullOrWhiteSpace(txtApplication) ? "NULL," : "'" + Utils.ReplaceChars(txtApplication) + "',";
            // This is the last value, so both branches close the VALUES parenthesis.
            Sql += string.IsNullOrWhiteSpace(UserStatement) ? "NULL)" : "'" + Utils.ReplaceChars(UserStatement) + "')";

            return mDAL.ExecuteQuery(Sql);
        }

        /// <summary>
        /// Rows are found by ReftxtApplication, and txtApplication is then set from the property.
        /// To keep the key unchanged, the property must hold the same value; a blank property sets
        /// the key to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string ReftxtApplication) {
            string Sql = " UPDATE Main.StatementInfor SET ";

            Sql = Sql + "txtApplication=" + (string.IsNullOrWhiteSpace(txtApplication) ? "NULL," : "'" + Utils.ReplaceChars(txtApplication) + "',");
            Sql = Sql + "UserStatement=" + (string.IsNullOrWhiteSpace(UserStatement) ? "NULL" : "'" + Utils.ReplaceChars(UserStatement) + "'");

            Sql = Sql + " WHERE txtApplication ='" + Utils.ReplaceChars(ReftxtApplication) + "'";

            return mDAL.ExecuteQuery(Sql);
        }

        /// <summary>
        /// Unlike the save methods, this discards ExecuteQuery's result. If no row has the key,
        /// nothing is removed.
        /// </summary>
        public void Delete(DAL mDAL, string ReftxtApplication) {
            string Sql = "DELETE FROM Main.StatementInfor WHERE txtApplication ='" + Utils.ReplaceChars(ReftxtApplication) + "'";
            
            mDAL.ExecuteQuery(Sql);
        }
    }
}
