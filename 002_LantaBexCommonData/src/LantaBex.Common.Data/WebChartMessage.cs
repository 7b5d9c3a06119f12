/*
 * Reads and writes rows of WebChart.WebChartMessage through the DAL, one WebChartMessage object
 * per row. GetRecords can filter by member number and maps NULL columns to empty strings.
 * SaveAsNew inserts the properties, with blanks as NULL and CommentDate taken from the database's
 * NOW(). SaveAsEdit rewrites every column of the rows that share a RefID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class WebChartMessage
    {
        public string RecID { get; set; }
        public string RefID { get; set; }
        public string ModuleName { get; set; }
        public string MemberNo { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// The setter is private, so outside code cannot set this value; only GetRecords fills it
        /// from the database, and a new object holds null.
        /// </summary>
        public string CommentDate { get; private set; }
        public string Audience { get; set; }
        public string Status { get; set; }
        public string StatusBy { get; set; }
        public string StatusDate { get; set; }


        public WebChartMessage() { }
        
        /// <summary>
        /// Returns every message when memberNo is blank, otherwise only those whose MemberNo equals
        /// it. The query has no ORDER BY, so the database decides the order of the list.
        /// </summary>
        public List<WebChartMessage> GetRecords(DAL mDAL, string memberNo)
        {
            // The RecID IS NOT NULL condition lets the member filter be added with a leading AND.
            string _sql = "SELECT RecID,RefID,ModuleName,MemberNo,Comments,CommentDate,Audience,Status,StatusBy,StatusDate FROM WebChart.WebChartMessage WHERE RecID IS NOT NULL ";

            if (!Utils.StringIsNullOrWhiteSpace(memberNo)) { _sql += " AND MemberNo='" + Utils.ReplaceChars(memberNo) + "'"; }

            using (DataTable dt = mDAL.GetRecordsAsDataTable(_sql))
            {
                List<WebChartMessage> users = new List<WebChartMessage>();
                // Each column goes through the same DBNull-to-"" mapping, so no loaded property is
                // null and an empty result gives an empty list.
                foreach (DataRow _row in dt.Rows)
                {
                    WebChartMessage user = new WebChartMessage();

                    user.RecID = Convert.ToString(_row["RecID"] == DBNull.Value ? "" : _row["RecID"]);
                    user.RefID = Convert.ToString(_row["RefID"] == DBNull.Value ? "" : _row["RefID"]);
                    user.ModuleName = Convert.ToString(_row["ModuleName"] == DBNull.Value ? "" : _row["ModuleName"]);
                    user.MemberNo = Convert.ToString(_row["MemberNo"] == DBNull.Value ? "" : _row["MemberNo"]);                    
                    user.Comments = Convert.ToString(_row["Comments"] == DBNull.Value ? "" : _row["Comments"]);
                    user.CommentDate = Convert.ToString(_row["CommentDate"] == DBNull.Value ? "" : _row["CommentDate"]);
                    user.Audience = Convert.ToString(_row["Audience"] == DBNull.Value ? "" : _row["Audience"]);
                    user.Status = Convert.ToString(_row["Status"] == DBNull.Value ? "" : _row["Status"]);
                    user.StatusBy = Convert.ToString(_row["StatusBy"] == DBNull.Value ? "" : _row["StatusBy"]);
                    user.StatusDate = Convert.ToString(_row["StatusDate"] == DBNull.Value ? "" : _row["StatusDate"]);

                    users.Add(user);
                }

                return users;
            }
        }

        /// <summary>
        /// Unlike the user and response inserts, RecID is in the column list here, so the caller's
        /// RecID is written, or NULL when it is blank. The ten values must follow the order of the
        /// ten column names.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            string _sql = "INSERT INTO WebChart.WebChartMessage(RecID,RefID,ModuleName,MemberNo,Comments,CommentDate,Audience,Status,StatusBy,StatusDate)VALUES(";
            _sql += string.IsNullOrWhiteSpace(RecID) ? "NULL," : "'" + Utils.ReplaceChars(RecID) + "',";
            _sql += string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',";
            _sql += string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',";
            _sql += string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',";
            _sql += string.IsNullOrWhiteSpace(Comments) ? "NULL," : "'" + Utils.ReplaceChars(Comments) + "',";
            // CommentDate is not taken from the property; the database's NOW() supplies it at
            // insert time.
            _sql += "NOW()," ;      
            _sql += string.IsNullOrWhiteSpace(Audience) ? "NULL," : "'" + Utils.ReplaceChars(Audience) + "',";
            _sql += string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',";
            _sql += string.IsNullOrWhiteSpace(StatusBy) ? "NULL," : "'" + Utils.ReplaceChars(StatusBy) + "',";
            _sql += string.IsNullOrWhiteSpace(StatusDate) ? "NULL)" : "'" + Utils.ReplaceChars(StatusDate) + "')";
            

            //actual execution
            int res = mDAL.ExecuteQuery(_sql);
            return res;
        }

        /// <summary>
        /// Sets all ten columns, RecID and RefID included, from the current properties, and matches
        /// rows on the RefRefID argument. Every row with that RefID receives the same values.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefRefID)
        {
            string _sql = " UPDATE WebChart.WebChartMessage SET ";
            _sql += "RecID=" + (string.IsNullOrWhiteSpace(RecID) ? "NULL," : "'" + Utils.ReplaceChars(RecID) + "',");
            _sql += "RefID=" + (string.IsNullOrWhiteSpace(RefID) ? "NULL," : "'" + Utils.ReplaceChars(RefID) + "',");
            _sql += "ModuleName=" + (string.IsNullOrWhiteSpace(ModuleName) ? "NULL," : "'" + Utils.ReplaceChars(ModuleName) + "',");
            _sql += "MemberNo=" + (string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");            
            _sql += "Comments=" + (string.IsNullOrWhiteSpace(Comments) ? "NULL," : "'" + Utils.ReplaceChars(Comments) + "',");
            // Because CommentDate can only be filled by GetRecords, calling this on an object
            // built by hand writes NULL here; an object loaded first keeps its date as the text it
            // was read as.
            _sql += "CommentDate=" + (string.IsNullOrWhiteSpace(CommentDate) ? "NULL," : "'" + Utils.ReplaceChars(CommentDate) + "',");           
            _sql += "Audience=" + (string.IsNullOrWhiteSpace(Audience) ? "NULL," : "'" + Utils.ReplaceChars(Audience) + "',");
            _sql += "Status=" + (string.IsNullOrWhiteSpace(Status) ? "NULL," : "'" + Utils.ReplaceChars(Status) + "',");
            _sql += "StatusBy=" + (string.IsNullOrWhiteSpace(StatusBy) ? "NULL," : "'" + Utils.ReplaceChars(StatusBy) + "',");
            _sql += "StatusDate=" + (string.IsNullOrWhiteSpace(StatusDate) ? "NULL" : "'" + Utils.ReplaceChars(StatusDate) + "'");

            // The key comes from the argument, so changing the RefID property moves the matched
            // rows to the new RefID.
            _sql += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";
            
            //actual execution
            int res = mDAL.ExecuteQuery(_sql);
            return res;
        }

    }
}
