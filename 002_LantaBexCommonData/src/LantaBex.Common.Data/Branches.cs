/*
 * Reads and writes the Main.Branches table, which holds a branch code, name and IP. GetRecords and
 * GetRecordsAsync build the same query: a blank branchCode returns every branch, and any other
 * value returns only the matching one. The two differ only in calling the synchronous or the
 * awaited DAL method. The save methods turn blank properties into SQL NULL and other values into
 * quoted literals after Utils.ReplaceChars, and every write returns what DAL.ExecuteQuery returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class Branches
    {
        public string BranchCode
        {
            get;
            set;
        }
      
        public string BranchName
        {
            get;
            set;
        }
       
        /// <summary>
        /// Starts as an empty string. Because the save methods map blank values to NULL, a new
        /// Branches saved without setting BranchIP stores NULL.
        /// </summary>
        public string BranchIP
        {
            get;
            set;
        } = "";

        public Branches() { }

        /// <summary>
        /// Ignores this instance's properties and returns a fresh list. NULL columns become empty
        /// strings, so a stored NULL BranchIP reads back as "".
        /// </summary>
        public List<Branches> GetRecords(DAL mDAL, string branchCode = null)
        {
            string StrComm = "SELECT BranchCode,BranchName,BranchIP FROM Main.Branches";
            if (!string.IsNullOrWhiteSpace(branchCode))
            {
                StrComm = StrComm + " WHERE BranchCode='" + Utils.ReplaceChars(branchCode) + "'";
            }

            using (DataTable mTbl = mDAL.GetRecordsAsDataTable(StrComm))
            {
                List<Branches> myLn = new List<Branches>();

                foreach (DataRow dr in mTbl.Rows)
                {
                    Branches rLn = new Branches();

                    rLn.BranchCode = Convert.ToString(dr["BranchCode"] == DBNull.Value ? "" : dr["BranchCode"]);
                    rLn.BranchName = Convert.ToString(dr["BranchName"] == DBNull.Value ? "" : dr["BranchName"]);
                    rLn.BranchIP = Convert.ToString(dr["BranchIP"] == DBNull.Value ? "" : dr["BranchIP"]);
                    myLn.Add(rLn);
                }
                return myLn;
            }
        }

        /// <summary>
        /// Async twin of GetRecords. branchCode has no default here, so callers must pass it
        /// explicitly, using null or blank to list every branch.
        /// </summary>
        public async Task<List<Branches>> GetRecordsAsync(DAL mDAL, string branchCode)
        {
            string StrComm = "SELECT BranchCode,BranchName,BranchIP FROM Main.Branches";
            if (!string.IsNullOrWhiteSpace(branchCode))
            {
                StrComm = StrComm + " WHERE BranchCode='" + Utils.ReplaceChars(branchCode) + "'";
            }

            using (DataTable mTbl = await mDAL.GetRecordsAsDataTableAsync(StrComm))
            {
                List<Branches> myLn = new List<Branches>();

                foreach (DataRow dr in mTbl.Rows)
                {
                    Branches rLn = new Branches();

                    rLn.BranchCode = Convert.ToString(dr["BranchCode"] == DBNull.Value ? "" : dr["BranchCode"]);
                    rLn.BranchName = Convert.ToString(dr["BranchName"] == DBNull.Value ? "" : dr["BranchName"]);
                    rLn.BranchIP = Convert.ToString(dr["BranchIP"] == DBNull.Value ? "" : dr["BranchIP"]);
                    myLn.Add(rLn);
                }
                return myLn;
            }
        }

        public int SaveAsNew(DAL mDAL)
        {
            string StrComm = "INSERT INTO Main.Branches(BranchCode,BranchName,BranchIP)VALUES(";
            // string.IsNullOrWhiteSpace maps null, empty and whitespace-only values to NULL; for
            // example, a BranchName of "  " is stored as NULL.
            StrComm = StrComm + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            StrComm = StrComm + (string.IsNullOrWhiteSpace(BranchName) ? "NULL," : "'" + Utils.ReplaceChars(BranchName) + "',");
            StrComm = StrComm + (string.IsNullOrWhiteSpace(BranchIP) ? "NULL)" : "'" + Utils.ReplaceChars(BranchIP) + "')");
            return mDAL.ExecuteQuery(StrComm);
        }

        /// <summary>
        /// Targets the row by RefBranchCode rather than the BranchCode property, so setting
        /// BranchCode to a new value and passing the old one renames the branch key.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefBranchCode)
        {
            string StrComm = " UPDATE Main.Branches " +
                " SET ";
            StrComm = StrComm + "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            StrComm = StrComm + "BranchName=" + (string.IsNullOrWhiteSpace(BranchName) ? "NULL," : "'" + Utils.ReplaceChars(BranchName) + "',");
            StrComm = StrComm + "BranchIP=" + (string.IsNullOrWhiteSpace(BranchIP) ? "NULL" : "'" + Utils.ReplaceChars(BranchIP) + "'");
            StrComm = StrComm + " WHERE BranchCode ='" + Utils.ReplaceChars(RefBranchCode) + "'";
            return mDAL.ExecuteQuery(StrComm);
        }

        public int Delete(DAL mDAL, string RefBranchCode)
        {
            // Deletes the rows whose BranchCode equals RefBranchCode.
            return mDAL.ExecuteQuery("DELETE FROM Main.Branches WHERE BranchCode='" + Utils.ReplaceChars(RefBranchCode) + "'");
        }
    }
}
