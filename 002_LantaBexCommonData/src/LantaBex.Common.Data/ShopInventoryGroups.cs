/*
 * Reads, inserts, renames and deletes rows of Main.ShopInventoryGroups through the DAL, building
 * each SQL statement as text. Every statement that targets existing rows finds them by GroupName.
 * RefID is only read, never written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    // Class object for ShopInventoryGroups table
    public class ShopInventoryGroups
    {
        public string RefID { get; set; }
        public string GroupName { get; set; }
        public ShopInventoryGroups()
        {
        }

        /// <summary>
        /// getting all the records of the table
        /// </summary>
        public List<ShopInventoryGroups> GetRecords(DAL mDAL, string groupName)
        {
            // A blank groupName adds no condition, so all groups are returned; otherwise only rows
            // with that exact name match. DBNull values become empty strings.
            string _mysqlQuery = "SELECT RefID,GroupName FROM Main.ShopInventoryGroups WHERE RefID IS NOT NULL ";
            _mysqlQuery += Utils.StringIsNullOrWhiteSpace(groupName) ? "" : " AND GroupName='" + Utils.ReplaceChars(groupName) + "'";
            using (DataTable _mysqlDataTable = mDAL.GetRecordsAsDataTable(_mysqlQuery))
            {
                List<ShopInventoryGroups> _mysqlGetRecords = new List<ShopInventoryGroups>();
                foreach (DataRow _mysqlDataRow in _mysqlDataTable.Rows)
                {
                    ShopInventoryGroups _mysqlGetRecord = new ShopInventoryGroups();
                    _mysqlGetRecord.RefID = Convert.ToString(_mysqlDataRow["RefID"] == DBNull.Value ? "" : _mysqlDataRow["RefID"]);
                    _mysqlGetRecord.GroupName = Convert.ToString(_mysqlDataRow["GroupName"] == DBNull.Value ? "" : _mysqlDataRow["GroupName"]);
                    _mysqlGetRecords.Add(_mysqlGetRecord);
                }
                return _mysqlGetRecords;
            }
        }


        /// <summary>
        /// Below function run's insert query
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            // RefID is not in the column list, so only GroupName is inserted; a blank name is
            // stored as NULL.
            string _mysqlQuery = "INSERT INTO Main.ShopInventoryGroups(GroupName)VALUES(";
            _mysqlQuery += string.IsNullOrWhiteSpace(GroupName) ? "NULL)" : "'" + Utils.ReplaceChars(GroupName) + "')";
            return mDAL.ExecuteQuery(_mysqlQuery);
        }
        /// <summary>
        /// Below function run's edit query
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefGroupName)
        {
            string _mysqlQuery = " UPDATE Main.ShopInventoryGroups SET ";
            // Every row named RefGroupName takes the new name; a blank new name sets it to NULL.
            _mysqlQuery += "GroupName=" + (string.IsNullOrWhiteSpace(GroupName) ? "NULL" : "'" + Utils.ReplaceChars(GroupName) + "'");
            _mysqlQuery += " WHERE GroupName ='" + Utils.ReplaceChars(RefGroupName) + "'";
            return mDAL.ExecuteQuery(_mysqlQuery);
        }
        /// <summary>
        /// Below function run's delete query
        /// </summary>
        public int Delete(DAL mDAL, string RefGroupName)
        {
            // Removes every row with that name and returns what mDAL.ExecuteQuery reports.
            return mDAL.ExecuteQuery("DELETE FROM Main.ShopInventoryGroups WHERE GroupName='" + Utils.ReplaceChars(RefGroupName) + "'");
        }
    }
}
