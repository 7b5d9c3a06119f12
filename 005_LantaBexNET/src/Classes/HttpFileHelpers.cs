/*
 * Checks files uploaded over HTTP and stores them, either as binary columns through ODBC commands
 * on the connection from the passed DAL or on disk. It also reads a stored member photo or
 * signature back into a temporary web file and returns that file's URL. Validation failures are
 * thrown as LantaBexException, the type CustomWebApiExceptionFilter answers with a 400 and the
 * message. Each upload method checks extension and size before it writes anything, so a rejected
 * file never reaches the database or the disk.
 */
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using LantaBex.Common.Reports;
using LantaBex.Common.DocumentHandlers;

namespace LantaBex.WEB
{
    class HttpFileHelpers
    {
        /// <summary>
        /// Stores a member photo when ImageIsMemberPhoto is true, or a signature otherwise, by
        /// updating the existing row keyed by EmployerCode and PayrollNo. It returns true only if
        /// at least one row changed. A member with no row in the picture or signature table gets
        /// false, and nothing is inserted.
        /// </summary>
        public bool SaveMemberImages(DAL mDAL, HttpPostedFile postedFile, bool ImageIsMemberPhoto, SaccoMember saccoMember)
        {
            bool SAVE_FILES_TO_DB = true;
            int FILE_SIZE = postedFile.ContentLength;
            string dataExt = Path.GetExtension(postedFile.FileName).Replace(".", String.Empty);
            // The comparison ignores case and the leading dot was stripped above, so "Photo.JPG"
            // is matched as "JPG" and passes.
            List<string> eValidExtensions = new List<string> { "jpg", "pdf", "tiff", "tif" };
            if (!eValidExtensions.Contains(dataExt, StringComparer.OrdinalIgnoreCase))
            {
                throw new LantaBexException("Invalid File Extension");
            }
            if (Utils.StringIsNullOrWhiteSpace(dataExt))
            {
                throw new LantaBexException("Invalid File Extension");
            }
            // 1024 * 1024 * 5 = 5,242,880 bytes. A file of exactly that size passes, because the
            // check uses strictly greater than.
            int eMaxFileSize = 1024 * 1024 * 5;//5MB
            if (FILE_SIZE > eMaxFileSize)
            {
                throw new LantaBexException("File size should not exceed 5 MB");
            }
            
            if (!SAVE_FILES_TO_DB)
            {
                //save files to folder
                var folderName = "uploads";
                var pathToSave = HttpContext.Current.Server.MapPath($"~/{folderName}");
                if (!Directory.Exists(pathToSave))
                {
                    Directory.CreateDirectory(pathToSave);
                } 
                var fullPath = Path.Combine(pathToSave, postedFile.FileName);
                postedFile.SaveAs(fullPath);
                return true;
            }
            Byte[] MemberPicture;
            using (BufferedStream reader = new BufferedStream(postedFile.InputStream))
            {
                using (BinaryReader binReader = new BinaryReader(reader))
                {
                    // Reads the whole upload into one array sized by the stream length. The 5 MB
                    // check above keeps that length well inside the int range needed for the cast.
                    MemberPicture = binReader.ReadBytes((int)reader.Length);
                }
            }

            bool result;
            if (ImageIsMemberPhoto)
            {
                // The photo row always gets the literal extension "jpg", whatever was uploaded,
                // while the signature branch stores the real extension. GetMemberImageUrl later
                // names its temporary file from this column.
                using (OdbcCommand odbcCommand = new OdbcCommand("UPDATE Main.PictureFile SET MemberPicture=?,PictureExt=? WHERE EmployerCode=? AND PayrollNo=?", mDAL.GetConnection()))
                {
                    // ODBC binds ? placeholders by position, so the order of these AddWithValue
                    // calls decides which value fills which placeholder, not the "@p" names.
                    odbcCommand.Parameters.AddWithValue("@p1", MemberPicture);
                    odbcCommand.Parameters.AddWithValue("@p2", "jpg");
                    odbcCommand.Parameters.AddWithValue("@p3", saccoMember.EmployerCode);
                    odbcCommand.Parameters.AddWithValue("@p4", saccoMember.PayrollNo);
                    result = odbcCommand.ExecuteNonQuery() > 0;
                }
            }
            else
            {
                using (OdbcCommand odbcCommand = new OdbcCommand("UPDATE Main.SignatureFile SET Membersignature=?,PictureExt=? WHERE EmployerCode=? AND PayrollNo=?", mDAL.GetConnection()))
                {
                    odbcCommand.Parameters.AddWithValue("@p1", MemberPicture);
                    odbcCommand.Parameters.AddWithValue("@p2", dataExt);
                    odbcCommand.Parameters.AddWithValue("@p3", saccoMember.EmployerCode);
                    odbcCommand.Parameters.AddWithValue("@p4", saccoMember.PayrollNo);
                    result = odbcCommand.ExecuteNonQuery() > 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Requires only some extension and a size of at most 10,485,760 bytes (10 MB). It then
        /// writes the upload to the path the caller chose and returns that same path. Any extension
        /// is accepted here, unlike the image and loan document uploads.
        /// </summary>
        public string SaveSalaryFile(DAL mDAL, HttpPostedFile postedFile, string FullFilePath)
        {
            int FILE_SIZE = postedFile.ContentLength;
            string dataExt = Path.GetExtension(postedFile.FileName);
            if (Utils.StringIsNullOrWhiteSpace(dataExt))
            {
                throw new LantaBexException("Invalid File Extension");
            }
            int eMaxFileSize = 1024 * 1024 * 10;//10MB
            if (FILE_SIZE > eMaxFileSize)
            {
                throw new LantaBexException("File size should not exceed 10 MB");
            }
            postedFile.SaveAs(FullFilePath);
            return FullFilePath;
        }

        /// <summary>
        /// Returns a URL to a freshly written copy of the member's stored photo (RetrievePhoto
        /// true) or signature. It returns an empty string when there is no row, when the image
        /// column is null, or when any exception is raised in the method, so callers cannot tell a
        /// failure from a missing image.
        /// </summary>
        public string GetMemberImageUrl(DAL mDAL, SaccoMember saccoMember, bool RetrievePhoto)
        {
            try
            {
                string PhotoType = "", SQLStr = "";
                if (RetrievePhoto)
                {
                    PhotoType = "Photo";
                    SQLStr = @"SELECT MemberPicture AS thePic,PictureExt FROM Main.PictureFile WHERE EmployerCode=? AND PayrollNo=?";
                }
                else
                {
                    PhotoType = "Signature";
                    SQLStr = @"SELECT Membersignature AS thePic,PictureExt FROM Main.SignatureFile WHERE EmployerCode=? AND PayrollNo=?";
                }
                string MembersPhotoDirName = "TempPhotosAndSignatures";
                // The folder sits under the application root, so the URL built below, which
                // appends the same folder name to the application path, points at the written
                // file.
                string sWebRootFolder = Path.Combine(HostingEnvironment.MapPath("~/"), MembersPhotoDirName);
                if (!Directory.Exists(sWebRootFolder))
                {
                    Directory.CreateDirectory(sWebRootFolder);
                }
                using (DataTable dataDT = new DataTable())
                {
                    using (OdbcCommand odbcCommand = new OdbcCommand(SQLStr, mDAL.GetConnection()))
                    {
                        // Null codes are bound as empty strings instead of nulls.
                        odbcCommand.Parameters.AddWithValue("@p1", saccoMember.EmployerCode ?? String.Empty);
                        odbcCommand.Parameters.AddWithValue("@p2", saccoMember.PayrollNo ?? String.Empty);
                        using (OdbcDataAdapter dataAdapter = new OdbcDataAdapter(odbcCommand))
                        {
                            dataAdapter.Fill(dataDT);
                        }
                    }
                    if (dataDT.Rows.Count > 0)
                    {
                        string imageExtension = "JPG";
                        DataRow dataRow = dataDT.Rows[0];
                        string DataExt = dataRow["PictureExt"] == DBNull.Value ? imageExtension : dataRow["PictureExt"].ToString();
                        DataExt = Utils.StringIsNullOrWhiteSpace(DataExt) ? imageExtension : DataExt;
                        // For MemId 42 with extension jpg, a photo becomes "PhotoMemIdPhoto42.jpg"
                        // and a signature "SignatureMemIdSignature42.jpg". The name depends only
                        // on the member, the type and the extension, so each call replaces the
                        // member's previous copy.
                        PhotoType = PhotoType + "MemId" + PhotoType + saccoMember.MemId + "." + DataExt;
                        string fullPath = sWebRootFolder + "\\" + PhotoType;
                        // Only the first row is used. A null image returns an empty string before
                        // any file is touched.
                        if (dataRow["thePic"] == DBNull.Value)
                        {
                            return "";
                        }
                        Byte[] img = (Byte[])dataRow["thePic"];
                        // Deleting first matters because OpenOrCreate does not truncate. Writing a
                        // shorter image over a longer old file would otherwise leave its trailing
                        // bytes.
                        if (File.Exists(fullPath))
                        {
                            File.Delete(fullPath);
                        }
                        using (FileStream file = new FileStream(fullPath, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            using (BinaryWriter bw = new BinaryWriter(file))
                            {
                                bw.Write(img);
                            }
                        }

                        // The base is the scheme, host and port of the current request plus the
                        // application's virtual path. A root path "/" already ends in a slash,
                        // while a sub-application path such as "/app" gets one added below.
                        string urlz = HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + HttpRuntime.AppDomainAppVirtualPath;

                        if (!(urlz.EndsWith("\\") || urlz.EndsWith("/")))
                        {
                            urlz = urlz + "/";
                        }

                        urlz = urlz + MembersPhotoDirName + "/" + PhotoType;
                        return urlz;
                    }
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Saves one supporting document for an online loan application as a row in
        /// MemberLoanApplicationDocs of a companion database. Configuration decides whether the
        /// bytes go into DocData or only a disk path is recorded. The disk branch returns true
        /// without looking at the insert's row count. The database branch returns whether the
        /// insert affected a row.
        /// </summary>
        public bool SaveMemberOnlineLoanApplicationDocs(string DBName, string LoanRefNo, DAL mDAL, HttpPostedFile postedFile, SaccoMember saccoMember)
        {
            // Debug mode always forces database storage, whatever the configuration says.
            bool SAVE_FILES_TO_DB = Utils.SAVE_MEMBER_LOAN_APPLICATION_FILES_TO_DB;
            if (Utils.IsDebugMode())
            {
                SAVE_FILES_TO_DB = true;
            }
            bool IsDebugMode = Utils.IsDebugMode();
            // Every "BOSA" is replaced with case-sensitive matching, so "ABC_BOSA" becomes
            // "ABC_MOLA" but "abc_bosa" stays unchanged.
            string MOLA_DBName = DBName.Replace("BOSA", "MOLA");
            string dataExt = Path.GetExtension(postedFile.FileName).Replace(".", String.Empty);
            if (Utils.StringIsNullOrWhiteSpace(dataExt))
            {
                throw new LantaBexException("Invalid File Extension");
            }
            List<string> eValidExtensions = new List<string> { "jpg", "pdf" };
            if (!eValidExtensions.Contains(dataExt, StringComparer.OrdinalIgnoreCase))
            {
                throw new LantaBexException("Invalid File Extension");
            }
            string DocID = null;
            // A new GUID plus the extension keeps uploads with the same original name from
            // colliding on disk. MimeMapping then derives the MIME type from that extension, so
            // "pdf" gives "application/pdf".
            DocID = (Guid.NewGuid()).ToString();
            DocID = DocID + "." + dataExt;
            string DocMimeType = MimeMapping.GetMimeMapping(DocID);

            // DocDate and UploadDateTime come from the database server's clock, not the web
            // server's.
            ServerDateTime serverDateTime = mDAL.GetServerDateTime();
            if (Utils.StringIsNullOrWhiteSpace(postedFile.FileName))
            {
                throw new LantaBexException("Invalid File Name");
            }
            // The 100-character limit applies to the name as the client sent it, which is what
            // goes into the FileName column.
            int maxFileNameLength = 100;
            if (postedFile.FileName.Length > maxFileNameLength)
            {
                throw new LantaBexException("File Name too long. Max characters in file name should not be more that " + maxFileNameLength);
            }
            int FILE_SIZE = postedFile.ContentLength;
            int eMaxFileSize = 1024 * 1024 * 5;//5MB
            if (FILE_SIZE > eMaxFileSize)
            {
                throw new LantaBexException("File size should not exceed 5 MB");
            }
            if (!SAVE_FILES_TO_DB)
            {
                //save files to folder
                var PathToSave = Utils.PATH_TO_SAVE_MEM_LOAN_APPLICATION_FILES;
                // The configured folder must already exist. Unlike the image upload, it is not
                // created on demand.
                if (Utils.StringIsNullOrWhiteSpace(PathToSave))
                {
                    throw new LantaBexException("Invalid Path provided to save member files");
                }
                if (!Directory.Exists(PathToSave))
                {
                    throw new LantaBexException("Invalid Path '" + PathToSave + "' provided to save member files");
                }
                var fullPath = Path.Combine(PathToSave, DocID);
                // The file is written before its row is inserted, so a failing insert leaves the
                // file on disk with no record.
                postedFile.SaveAs(fullPath);

                using (OdbcCommand odbcCommand = new OdbcCommand("INSERT INTO " + MOLA_DBName + ".MemberLoanApplicationDocs(LoanRefNo,DocID,DocDate,FileName,DocType,FileExtension,UploadDateTime,FileSavePath,FileSize,FileMimeType)" +
                        "VALUES(?,?,?,?,?,?,?,?,?,?)", mDAL.GetConnection()))
                {
                    odbcCommand.Parameters.AddWithValue("@p1", LoanRefNo);
                    odbcCommand.Parameters.AddWithValue("@p2", DocID);
                    odbcCommand.Parameters.AddWithValue("@p3", serverDateTime.DateInMySQLFormat);
                    odbcCommand.Parameters.AddWithValue("@p4", postedFile.FileName);
                    odbcCommand.Parameters.AddWithValue("@p5", "LoanApplSupportDoc");
                    odbcCommand.Parameters.AddWithValue("@p6", dataExt);
                    odbcCommand.Parameters.AddWithValue("@p7", serverDateTime.DateTimeStampInMySQLFormat);
                    odbcCommand.Parameters.AddWithValue("@p8", fullPath);
                    odbcCommand.Parameters.AddWithValue("@p9", FILE_SIZE);
                    odbcCommand.Parameters.AddWithValue("@p10", DocMimeType);
                    odbcCommand.ExecuteNonQuery();//Record should be saved succesfully
                }
                return true;
            }
            Byte[] MemberPicture;
            using (BufferedStream reader = new BufferedStream(postedFile.InputStream))
            {
                using (BinaryReader binReader = new BinaryReader(reader))
                {
                    MemberPicture = binReader.ReadBytes((int)reader.Length);
                }
            }

            // Uses the same columns plus DocData, and stores the marker "DB" in FileSavePath where
            // the disk branch stores the full path.
            using (OdbcCommand odbcCommand = new OdbcCommand("INSERT INTO " + MOLA_DBName + ".MemberLoanApplicationDocs(LoanRefNo,DocID,DocDate,FileName,DocData,DocType,FileExtension,UploadDateTime,FileSavePath,FileSize,FileMimeType)" +
                "VALUES(?,?,?,?,?,?,?,?,?,?,?)", mDAL.GetConnection()))
            {
                odbcCommand.Parameters.AddWithValue("@p1", LoanRefNo);
                odbcCommand.Parameters.AddWithValue("@p2", DocID);
                odbcCommand.Parameters.AddWithValue("@p3", serverDateTime.DateInMySQLFormat);
                odbcCommand.Parameters.AddWithValue("@p4", postedFile.FileName);
                odbcCommand.Parameters.AddWithValue("@p5", MemberPicture);
                odbcCommand.Parameters.AddWithValue("@p6", "LoanApplSupportDoc");
                odbcCommand.Parameters.AddWithValue("@p7", dataExt);
                odbcCommand.Parameters.AddWithValue("@p8", serverDateTime.DateTimeStampInMySQLFormat);
                odbcCommand.Parameters.AddWithValue("@p9", "DB");
                odbcCommand.Parameters.AddWithValue("@p10", FILE_SIZE);
                odbcCommand.Parameters.AddWithValue("@p11", DocMimeType);
                return odbcCommand.ExecuteNonQuery() > 0;
            }
        }
    }
}
