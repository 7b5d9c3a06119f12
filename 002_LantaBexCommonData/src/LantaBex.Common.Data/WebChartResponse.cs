/*
 * Reads and writes rows of WebChart.WebChartResponse through the DAL. GetRecords returns the
 * responses, optionally only those for one RefID, with NULL columns as empty strings. SaveAsNew
 * inserts every property except RecID, with blank values written as NULL. SaveAsEdit rewrites the
 * rows that match a given SubID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class WebChartResponse
    {
        public string RecID { get; set; }
        public string SubID { get; set; }
        public string ModuleName { get; set; }
        public string RefID { get; set; }
        public  string UserName { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// Unlike in WebChartMessage, this date has a public setter and is inserted from the
        /// property, so a blank value stores NULL rather than a database time.
        /// </summary>
        public string CommentDate { get; set; }
        public string RespMemberNo { get; set; }


        public WebChartResponse() { }


        /// <summary>
        /// A blank refID returns all responses; with no ORDER BY the database decides the order. A
        /// query with no matching rows gives an empty list.
        /// </summary>
        public List<WebChartResponse> GetRecords(DAL mDAL, string refID)
        {
            string _sql = "SELECT RecID,SubID,ModuleName,RefID,UserName,Comments,CommentDate,RespMemberNo FROM WebChart.WebChartResponse WHERE RecID IS NOT NULL";

            if (!Utils.StringIsNullOrWhiteSpace(refID)) { _sql += " AND RefID='" + Utils.ReplaceChars(refID) + "'"; }

            using (DataTable dt = mDAL.GetRecordsAsDataTable(_sql))
            {
                List<WebChartResponse> users = new List<WebChartResponse>();
                foreach (DataRow _row in dt.Rows)
                {
                    WebChartResponse user = new WebChartResponse();

                    // The same DBNull-to-"" mapping is applied to each column, so no loaded
                    // property is null.
                    user.RecID = Convert.ToString(_row["RecID"] == DBNull.Value ? "" : _row["RecID"]);
                    user.SubID = Convert.ToString(_row["SubID"] == DBNull.Value ? "" : _row["SubID"]);
                    user.ModuleName = Convert.ToString(_row["ModuleName"] == DBNull.Value ? "" : _row["ModuleName"]);
                    user.RefID = Convert.ToString(_row["RefID"] == DBNull.Value ? "" : _row["RefID"]);
                    user.UserName = Convert.ToString(_row["UserName"] == DBNull.Value ? "" : _row["UserName"]);                   
                    user.Comments = Convert.ToString(_row["Comments"] == DBNull.Value ? "" : _row["Comments"]);
                    user.CommentDate = Convert.ToString(_row["CommentDate"] == DBNull.Value ? "" : _row["CommentDate"]);
                    user.RespMemberNo = Convert.ToString(_row["RespMemberNo"] == DBNull.Value ? "" : _row["RespMemberNo"]);

                    users.Add(user);
                }

                return users;
            }
        }

        /// <summary>
        /// RecID is left out of the column list, so the insert never writes it. The seven values
        /// must stay in step with the seven names in the column list.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string _sql = "INSERT INTO WebChart.WebChartResponse(SubID,ModuleName,RefID,UserName,Comments,CommentDate,RespMemberNo)VALUES(";
            _sql += string.IsNullOrWhiteSpace(SubID) ? "NULL," : "'" + Utils.ReplaceChars(SubID) + "',";
            _sql += string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',";
            _sql += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            _sql += string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',";
            _sql += string.IsNullOrWhiteSpace(Comments) ? "NULL," : "'" + Utils.ReplaceChars(Comments) + "',";
            _sql += string.IsNullOrWhiteSpace(CommentDate) ? "NULL," : "'" + Utils.ReplaceChars(CommentDate) + "',";
            _sql += string.IsNullOrWhiteSpace(RespMemberNo) ? "NULL)" : "'" + Utils.ReplaceChars(RespMemberNo) + "')";

            //actual execution
            int res = mDAL.ExecuteQuery(_sql);
            return res;
        }

        /// <summary>
        /// Overwrites SubID and the six other columns (not RecID) for each row whose SubID equals
        /// RefSubID. A blank property clears its column to NULL.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefSubID)
        {
            string _sql = " UPDATE WebChart.WebChartResponse SET ";
            _sql += "SubID=" + (string.IsNullOrWhiteSpace(SubID) ? "NULL," : "'" + Utils.ReplaceChars(SubID) + "',");
            _sql += "ModuleName=" + (string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',");
            _sql += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            _sql += "UserName=" + (string.IsNullOrWhiteSpace(UserName) ? "NULL," : "'" + Utils.ReplaceChars(UserName) + "',");            
            _sql += "Comments=" + (string.IsNullOrWhiteSpace(Comments) ? "NULL," : "'" + Utils.ReplaceChars(Comments) + "',");
            _sql += "CommentDate=" + (string.IsNullOrWhiteSpace(CommentDate) ? "NULL," : "'" + Utils.ReplaceChars(CommentDate) + "',");
            _sql += "RespMemberNo=" + (string.IsNullOrWhiteSpace(RespMemberNo) ? "NULL" : "'" + Utils.ReplaceChars(RespMemberNo) + "'");
            

            // Matching on the argument rather than the SubID property lets the SubID itself be
            // changed: put the new value in SubID and pass the old one here.
            _sql += " WHERE SubID ='" + Utils.ReplaceChars(RefSubID) + "'";
            
            //actual execution
            int res = mDAL.ExecuteQuery(_sql);
            return res;
        }

    }
}
