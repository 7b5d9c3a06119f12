/*
 * Loads and stores document rows for a loan in a MemberLoanApplicationDocs table. The table's
 * database or schema prefix is supplied by the caller and is first normalised by every method.
 * GetRecords can narrow by loan number and document ID. It is the only place that fills DocData,
 * including the binary column. SaveAsNew and SaveAsEdit build INSERT and UPDATE text from the
 * instance's properties, sending blank strings as NULL, and return the int from DAL.ExecuteQuery.
 * Neither save method writes DocData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class MemberLoanApplicationDocs
    {
        public string RefID { get; set; }
        public string LoanRefNo { get; set; }
        public string DocID { get; set; }
        public string DocDate { get; set; }
        public string DocType { get; set; }
        public string Notes { get; set; }
        public string FileName { get; set; }
        public string FileExtension { get; set; }
        public long FileSize { get; set; }
        public string FileMimeType { get; set; }
        public string FileSavePath { get; set; }
        public string FileUserNotes { get; set; }
        public string UploadDateTime { get; set; }
        /// <summary>
        /// The private setter means only GetRecords assigns this. It stays null when the column is
        /// NULL, and neither save statement includes it.
        /// </summary>
        public byte[] DocData { get; private set; }


        #region "SERVER_SIDE-CODE"
        public MemberLoanApplicationDocs() { }


        /// <summary>
        /// docID defaults to "", which adds no DocID filter. A blank loanNo returns every row with
        /// a non-null LoanRefNo.
        /// </summary>
        public List<MemberLoanApplicationDocs> GetRecords(DAL mDAL,string DBName,string loanNo,string docID="")
        {
            // The whole name is upper-cased, then BOSA is swapped for MOLA: "lbbosa" becomes
            // "LBMOLA" and "main" becomes "MAIN". A null DBName throws NullReferenceException
            // here. SaveAsNew and SaveAsEdit repeat this step.
            DBName = DBName.ToUpper().Replace("BOSA".ToUpper(), "MOLA".ToUpper());

            string sqlCommand = "SELECT RefID,LoanRefNo,DocData,DocID,DocDate,DocType,Notes,FileName,FileExtension,FileSize,FileMimeType,FileSavePath,FileUserNotes,UploadDateTime FROM " + DBName + ".MemberLoanApplicationDocs WHERE LoanRefNo IS NOT NULL ";
            if (Utils.StringIsNullOrWhiteSpace(loanNo) == false)
            {
                sqlCommand += " AND LoanRefNo='" + Utils.ReplaceChars(loanNo) + "'";                  
            }

            if(!Utils.StringIsNullOrWhiteSpace(docID))
            {
                sqlCommand += " AND DocID='" + Utils.ReplaceChars(docID) + "' ";
            }
            using (var dt = mDAL.GetRecordsAsDataTable(sqlCommand, nameof(GetRecords), Utils.GetSourcePath(),Utils.GetLineNumber()))
            {
                var lstObj = new List<MemberLoanApplicationDocs>();
                foreach (DataRow _r in dt.Rows)
                {
                    MemberLoanApplicationDocs mObj = new MemberLoanApplicationDocs();
                    mObj.RefID = Convert.ToString(_r["RefID"] == DBNull.Value ? "" : _r["RefID"]);
                    mObj.LoanRefNo = Convert.ToString(_r["LoanRefNo"] == DBNull.Value ? "" : _r["LoanRefNo"]);  
                    mObj.DocID = Convert.ToString(_r["DocID"] == DBNull.Value ? "" : _r["DocID"]);  
                    mObj.DocDate = Convert.ToString(_r["DocDate"] == DBNull.Value ? "" : _r["DocDate"]);  
                    mObj.DocType = Convert.ToString(_r["DocType"] == DBNull.Value ? "" : _r["DocType"]);

                    // DocData is only assigned for a non-null column. The cast assumes the
                    // provider returns the column as a byte array.
                    if(_r["DocData"] != DBNull.Value)
                    {
                        mObj.DocData = (byte[])_r["DocData"];
                    }                   
                    mObj.Notes = Convert.ToString(_r["Notes"] == DBNull.Value ? "" : _r["Notes"]);

                    mObj.FileName = Convert.ToString(_r["FileName"] == DBNull.Value ? "" : _r["FileName"]);
                    mObj.FileExtension = Convert.ToString(_r["FileExtension"] == DBNull.Value ? "" : _r["FileExtension"]);
                    // NULL becomes "0", which gives 0. A value is converted to UInt32 and then
                    // widened to long, so a negative value or one above 4,294,967,295 throws
                    // OverflowException.
                    mObj.FileSize = Convert.ToUInt32(_r["FileSize"] == DBNull.Value ? "0" : _r["FileSize"]);
                    mObj.FileMimeType = Convert.ToString(_r["FileMimeType"] == DBNull.Value ? "" : _r["FileMimeType"]);
                    mObj.FileSavePath = Convert.ToString(_r["FileSavePath"] == DBNull.Value ? "" : _r["FileSavePath"]);
                    mObj.FileUserNotes = Convert.ToString(_r["FileUserNotes"] == DBNull.Value ? "" : _r["FileUserNotes"]);
                    mObj.UploadDateTime = Convert.ToString(_r["UploadDateTime"] == DBNull.Value ? "" : _r["UploadDateTime"]);

                    lstObj.Add(mObj);
                }
                return lstObj;
            }

        }

        /// <summary>
        /// Thirteen columns are written in the order of this list, and each appended value must
        /// keep that order. RefID is taken from the instance, not generated here.
        /// </summary>
        public int SaveAsNew(DAL mDAL,string DBName)
        {
            DBName = DBName.ToUpper().Replace("BOSA".ToUpper(), "MOLA".ToUpper());

            string sqlCommand = "INSERT INTO " + DBName + ".MemberLoanApplicationDocs(RefID,LoanRefNo,DocID,DocDate,DocType,Notes,FileName,FileExtension,FileSize,FileMimeType,FileSavePath,FileUserNotes,UploadDateTime)VALUES(";

            sqlCommand += string.IsNullOrWhiteSpace(this.RefID) ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanRefNo) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.DocID) ? "NULL," : "'" + Utils.ReplaceChars(this.DocID) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.DocDate) ? "NULL," : "'" + Utils.ReplaceChars(this.DocDate) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.DocType) ? "NULL," : "'" + Utils.ReplaceChars(this.DocType) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.Notes) ? "NULL," : "'" + Utils.ReplaceChars(this.Notes) + "',";

            sqlCommand += string.IsNullOrWhiteSpace(this.FileName) ? "NULL," : "'" + Utils.ReplaceChars(this.FileName) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.FileExtension) ? "NULL," : "'" + Utils.ReplaceChars(this.FileExtension) + "',";
            // A long's ToString is never blank, so the NULL branch is never taken. A FileSize of 0
            // is written as '0'.
            sqlCommand += string.IsNullOrWhiteSpace(this.FileSize.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.FileSize.ToString()) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.FileMimeType) ? "NULL," : "'" + Utils.ReplaceChars(this.FileMimeType) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.FileSavePath) ? "NULL," : "'" + Utils.ReplaceChars(this.FileSavePath) + "',";
            sqlCommand += string.IsNullOrWhiteSpace(this.FileUserNotes) ? "NULL," : "'" + Utils.ReplaceChars(this.FileUserNotes) + "',";
            // The last value closes the VALUES list.
            sqlCommand += string.IsNullOrWhiteSpace(this.UploadDateTime) ? "NULL)" : "'" + Utils.ReplaceChars(this.UploadDateTime) + "')";

            return mDAL.ExecuteQuery(sqlCommand, nameof(SaveAsNew), Utils.GetSourcePath(),Utils.GetLineNumber());
        }

        /// <summary>
        /// The row is matched on RefID through RefRefID, while RefID itself is also overwritten
        /// from the property. This lets a caller change the key by passing the old value.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string RefRefID)
        {
            DBName = DBName.ToUpper().Replace("BOSA".ToUpper(), "MOLA".ToUpper());

            string sqlCommand = " UPDATE " + DBName + ".MemberLoanApplicationDocs SET ";
            
            sqlCommand += "RefID=" + (string.IsNullOrWhiteSpace(this.RefID) ? "NULL," : "'" + Utils.ReplaceChars(this.RefID) + "',");
            sqlCommand += "LoanRefNo=" + (string.IsNullOrWhiteSpace(this.LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(this.LoanRefNo) + "',");
            sqlCommand += "DocID=" + (string.IsNullOrWhiteSpace(this.DocID) ? "NULL," : "'" + Utils.ReplaceChars(this.DocID) + "',");
            sqlCommand += "DocDate=" + (string.IsNullOrWhiteSpace(this.DocDate) ? "NULL," : "'" + Utils.ReplaceChars(this.DocDate) + "',");
            sqlCommand += "DocType=" + (string.IsNullOrWhiteSpace(this.DocType) ? "NULL," : "'" + Utils.ReplaceChars(this.DocType) + "',");
            sqlCommand += "Notes=" + (string.IsNullOrWhiteSpace(this.Notes) ? "NULL," : "'" + Utils.ReplaceChars(this.Notes) + "',");

            sqlCommand += "FileName=" + (string.IsNullOrWhiteSpace(this.FileName) ? "NULL," : "'" + Utils.ReplaceChars(this.FileName) + "',");
            sqlCommand += "FileExtension=" + (string.IsNullOrWhiteSpace(this.FileExtension) ? "NULL," : "'" + Utils.ReplaceChars(this.FileExtension) + "',");
            // As in the insert, FileSize always takes the quoted branch because its string form is
            // never blank.
            sqlCommand += "FileSize=" + (string.IsNullOrWhiteSpace(this.FileSize.ToString()) ? "NULL," : "'" + Utils.ReplaceChars(this.FileSize) + "',");
            sqlCommand += "FileMimeType=" + (string.IsNullOrWhiteSpace(this.FileMimeType) ? "NULL," : "'" + Utils.ReplaceChars(this.FileMimeType) + "',");
            sqlCommand += "FileUserNotes=" + (string.IsNullOrWhiteSpace(this.FileUserNotes) ? "NULL," : "'" + Utils.ReplaceChars(this.FileUserNotes) + "',");
            // No trailing comma here, because the WHERE clause is appended next.
            sqlCommand += "UploadDateTime=" + (string.IsNullOrWhiteSpace(this.UploadDateTime) ? "NULL" : "'" + Utils.ReplaceChars(this.UploadDateTime) + "'");
           
            sqlCommand += " WHERE RefID ='" + Utils.ReplaceChars(RefRefID) + "'";

            return mDAL.ExecuteQuery(sqlCommand, nameof(SaveAsEdit), Utils.GetSourcePath(),Utils.GetLineNumber());
        }


        #endregion
    }
}
