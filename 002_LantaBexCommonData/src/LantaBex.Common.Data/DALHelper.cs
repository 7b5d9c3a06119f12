/*
 * Loads and saves database connection settings for each ERP system as JSON files in a settings
 * directory, and reads and writes rows of a DividendsInstructions table through a DAL object using
 * SQL text built by string concatenation. DBSettingsManager maps an ERP system name to a fixed
 * file name under the directory it was constructed with. It reads that file into DAL_Settings,
 * replaces null strings with empty ones, stamps in its own directory paths and decrypts the stored
 * password. Saving maps settings.ERPSystem to a file the same way and writes the object back, and
 * both methods log failures to LogDirPath and rethrow. DividendsInstructions is both a row object
 * and its own data access: GetRecords builds a list from a query result, while SaveAsNew and
 * SaveAsEdit turn the instance's current property values into an INSERT or UPDATE.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using LantaBex.Common.Utilities;

#pragma warning disable CS8600, CS8602, CS8603, CA2200, CS8601

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Connection settings as stored in each JSON config file; GetConnectionDetailsFromFile
    /// overwrites the two path properties from the manager, so values for them in the file are not
    /// kept.
    /// </summary>
    [Serializable]
    public class DAL_Settings
    {
        public string ERPSystem { get; set; }
        public string ServerUserName { get; set; }
        public string ServerPassword { get; set; }
        public string ServerIP { get; set; }
        public string ServerPort { get; set; }
        public string DriverName { get; set; }
        public string DBSettingsDirPath { get; set; }
        public string LogDirPath { get; set; }
    }

    public class DBSettingsManager
    {
        /// <summary>
        /// Full paths of the config files, one per ERP system; both public methods rebuild them
        /// from DBSettingsDirPath on every call before choosing one.
        /// </summary>
        string DBSettingsFile_MAIN = "";
        string DBSettingsFile_HOUSING = "";
        string DBSettingsFile_AGROVET = "";
        string DBSettingsFile_HAY_AND_FOLIGE = "";
        string DBSettingsFile_AI = "";
        string DBSettingsFile_SHOP = "";
        string DBSettingsFile_TESTSYS = "";
        /// <summary>
        /// Path chosen by the most recent call; each call resets it to empty first, so a choice
        /// never carries over between calls.
        /// </summary>
        string CurrDBConfFile = "";
        string DBSettingsDirPath = "";
        string LogDirPath = "";
        /// <summary>
        /// Only stores the two directories; no file is touched until a read or save is called.
        /// </summary>
        public DBSettingsManager(string DBSettingsDirPath, string LogDirPath)
        {
            this.DBSettingsDirPath = DBSettingsDirPath;
            this.LogDirPath = LogDirPath;
        }
        /// <summary>
        /// Returns settings for ERPSystemName, defaulting to MAIN; an unknown system, a missing
        /// file, or a read or decrypt failure is logged to LogDirPath and rethrown. For example, a
        /// name equal, ignoring case, to ERPSystems.HOUSING reads HOUSING_DBConfig.json from the
        /// settings directory.
        /// </summary>
        public DAL_Settings GetConnectionDetailsFromFile(string ERPSystemName = "MAIN")
        {
            
            DAL_Settings settings = new DAL_Settings();

            try
            {
                CurrDBConfFile = string.Empty;
                DBSettingsFile_MAIN = Path.Combine(DBSettingsDirPath,"DBConfig.json");
                DBSettingsFile_HOUSING = Path.Combine(DBSettingsDirPath, "HOUSING_DBConfig.json");
                DBSettingsFile_AGROVET = Path.Combine(DBSettingsDirPath, "AGROVET_DBConfig.json");
                DBSettingsFile_HAY_AND_FOLIGE = Path.Combine(DBSettingsDirPath, "HAY_AND_FOLIGE_DBConfig.json");
                DBSettingsFile_AI = Path.Combine(DBSettingsDirPath, "AI_DBConfig.json");
                DBSettingsFile_SHOP = Path.Combine(DBSettingsDirPath, "SHOP_DBConfig.json");
                DBSettingsFile_TESTSYS = Path.Combine(DBSettingsDirPath, "TESTSYS_DBConfig.json");

                // The checks are independent ifs rather than else-ifs, so if two ERPSystems
                // constants shared a value the later match would win; an empty name also selects
                // the MAIN file.
                if (Utils.EqualsIgnoreCase(ERPSystemName, ERPSystems.MAIN) || ERPSystemName == string.Empty) {
                    CurrDBConfFile = DBSettingsFile_MAIN;
                }
                if (Utils.EqualsIgnoreCase(ERPSystemName, ERPSystems.HOUSING)) {
                    CurrDBConfFile = DBSettingsFile_HOUSING;
                }
                if (Utils.EqualsIgnoreCase(ERPSystemName, ERPSystems.AGROVET)) {
                    CurrDBConfFile = DBSettingsFile_AGROVET;
                }
                if (Utils.EqualsIgnoreCase(ERPSystemName, ERPSystems.HAY_AND_FOLIGE)) {
                    CurrDBConfFile = DBSettingsFile_HAY_AND_FOLIGE;
                }
                if (Utils.EqualsIgnoreCase(ERPSystemName, ERPSystems.AI)) {
                    CurrDBConfFile = DBSettingsFile_AI;
                }
                if (Utils.EqualsIgnoreCase(ERPSystemName, ERPSystems.SHOP)) {
                    CurrDBConfFile = DBSettingsFile_SHOP;
                }
                if (Utils.EqualsIgnoreCase(ERPSystemName, ERPSystems.TESTSYS)) {
                    CurrDBConfFile = DBSettingsFile_TESTSYS;
                }
                // When no constant matched but a name was given, this combines the directory with
                // the still-empty path, which yields the directory itself; the result is then
                // non-empty, so such a name passes the check below and is rejected by the
                // File.Exists test instead.
                if (Utils.StringIsNullOrWhiteSpace(CurrDBConfFile) && (!Utils.StringIsNullOrWhiteSpace(ERPSystemName))) {
                    CurrDBConfFile = Path.Combine(DBSettingsDirPath,CurrDBConfFile);
                }
                // An empty path here means no system matched and the name was blank, e.g. "   ",
                // which skips the block above, or the settings directory itself is empty.
                if (CurrDBConfFile == string.Empty) {
                    throw new Exception("Failed to determine db settings file for the specified ERP System " + ERPSystemName);
                }

                if (!File.Exists(CurrDBConfFile)) {
                    throw new Exception("File not Found. Failed to get connection info from " + CurrDBConfFile);
                }

                settings = ObjectToFile.ReadFromJsonFile<DAL_Settings>(CurrDBConfFile);
                // A file that deserializes to null yields a fresh DAL_Settings whose strings are
                // all null, skipping the normalization, path stamping and decryption below.
                if (settings == null) {
                    return new DAL_Settings();
                }

                #region Validate settings objects and assign values
                // Turns each missing string property into empty so callers can use them without
                // null checks.
                if (settings.DriverName == null) {
                    settings.DriverName = string.Empty;
                }
                if (settings.ServerPassword == null) {
                    settings.ServerPassword = string.Empty;
                }
                if (settings.ServerIP == null) {
                    settings.ServerIP = string.Empty;
                }
                if (settings.ServerPort == null) {
                    settings.ServerPort = string.Empty;
                }
                if (settings.ServerUserName == null) {
                    settings.ServerUserName = string.Empty;
                }
                if (settings.ERPSystem == null) {
                    settings.ERPSystem = string.Empty;
                }
                // The paths always come from this manager, not the file, so a copied config file
                // picks up the directories of whichever manager reads it.
                settings.LogDirPath = LogDirPath;
                settings.DBSettingsDirPath = DBSettingsDirPath;
                #endregion

                #region DECRYPT password

                // The file holds the password encrypted; it is decrypted with the key and vector
                // from Utils only when present, so an empty password stays empty instead of being
                // passed to the decryptor.
                if (!Utils.StringIsNullOrWhiteSpace(settings.ServerPassword))
                {
                    settings.ServerPassword = new SimpleAES(Utils.DB_PASS_ENCRYPT_KEY, Utils.DB_PASS_ENCRYPT_VECTOR).DecryptString(settings.ServerPassword);
                }
                else
                {
                    settings.ServerPassword = string.Empty;
                }
                #endregion

            }
            catch (Exception ex)
            {
                QuickLogger.LogToDefaultLogfFile(LogDirPath, "Func: GetConnectionDetailsFromFile. Error " + ex.Message);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            return settings;
        }

        /// <summary>
        /// Writes settings to the file for settings.ERPSystem and returns true; on any failure it
        /// logs and rethrows, so false is never returned. The object is written as given, so the
        /// caller decides whether ServerPassword is already in the encrypted form the read path
        /// expects.
        /// </summary>
        public bool SaveConnectionDetailsToFile(DAL_Settings settings)
        {
            try
            {
                CurrDBConfFile = string.Empty;
                DBSettingsFile_MAIN = Path.Combine(DBSettingsDirPath, "DBConfig.json");
                DBSettingsFile_HOUSING = Path.Combine(DBSettingsDirPath, "HOUSING_DBConfig.json");
                DBSettingsFile_AGROVET = Path.Combine(DBSettingsDirPath, "AGROVET_DBConfig.json");
                DBSettingsFile_HAY_AND_FOLIGE = Path.Combine(DBSettingsDirPath, "HAY_AND_FOLIGE_DBConfig.json");
                DBSettingsFile_AI = Path.Combine(DBSettingsDirPath, "AI_DBConfig.json");
                DBSettingsFile_SHOP = Path.Combine(DBSettingsDirPath, "SHOP_DBConfig.json");
                DBSettingsFile_TESTSYS = Path.Combine(DBSettingsDirPath, "TESTSYS_DBConfig.json");

                // Unlike the read path, an empty ERPSystem does not fall back to MAIN and an
                // unknown name gets no directory fallback, so both end in the exception below.
                if (Utils.EqualsIgnoreCase(settings.ERPSystem,ERPSystems.MAIN)) { 
                    CurrDBConfFile = DBSettingsFile_MAIN; 
                }
                if (Utils.EqualsIgnoreCase(settings.ERPSystem, ERPSystems.HOUSING)) { 
                    CurrDBConfFile = DBSettingsFile_HOUSING; 
                }
                if (Utils.EqualsIgnoreCase(settings.ERPSystem, ERPSystems.AGROVET)) {
                    CurrDBConfFile = DBSettingsFile_AGROVET; 
                }
                if (Utils.EqualsIgnoreCase(settings.ERPSystem, ERPSystems.HAY_AND_FOLIGE)) { 
                    CurrDBConfFile = DBSettingsFile_HAY_AND_FOLIGE; 
                }
                if (Utils.EqualsIgnoreCase(settings.ERPSystem,ERPSystems.AI)) { 
                    CurrDBConfFile = DBSettingsFile_AI; 
                }
                if (Utils.EqualsIgnoreCase(settings.ERPSystem, ERPSystems.SHOP)) { 
                    CurrDBConfFile = DBSettingsFile_SHOP; 
                }
                if (Utils.EqualsIgnoreCase(settings.ERPSystem, ERPSystems.TESTSYS)) { 
                    CurrDBConfFile = DBSettingsFile_TESTSYS; 
                }
              
                if (CurrDBConfFile == string.Empty) {
                    throw new Exception("Failed to determine db settings file for the specified ERP System " + settings.ERPSystem);
                }

                ObjectToFile.WriteToJsonFile<DAL_Settings>(CurrDBConfFile, settings, false);

            }
            catch (Exception ex)
            {
                QuickLogger.LogToDefaultLogfFile(LogDirPath, "Func: SaveConnectionDetailsToFile. Error : " + ex.Message);
                throw;
            }
            return true;
        }
    }

   
    /// <summary>
    /// Row object for DividendsInstructions records that also holds the SQL for reading, inserting
    /// and updating them; Description is not part of any of the three statements, so it is never
    /// loaded or saved.
    /// </summary>
    public class DividendsInstructions
    {
        public string RefID { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string SchemeCode { get; set; }
        public string BPType { get; set; }
        public string LoanSerialNumber { get; set; }
        public decimal Amount { get; set; }
        public string CaptureUser { get; set; }
        public string PostUser { get; set; }
        public string Posted { get; set; }
        public string BatchDate { get; set; }
        public string PostDate { get; set; }
        public string GroupNo { get; set; }
        public string Description { get; set; }




        public DividendsInstructions()
        {

        }

        /// <summary>
        /// Returns rows with a positive Amount from the table in database DBName, optionally
        /// narrowed to one employer and one payroll number. A null or whitespace filter is ignored,
        /// so passing both blank returns all positive-amount rows; inputs pass through ReplaceChars
        /// before being placed in the SQL text.
        /// </summary>
        public List<DividendsInstructions> GetRecords(DAL mDAL, string DBName, 
            string empCode, string payrollNo)
        {
            string strSql = "SELECT RefID,EmployerCode,PayrollNo,SchemeCode,BPType,LoanSerialNumber,Amount,CaptureUser,PostUser,Posted,BatchDate,PostDate,GroupNo FROM " + DBName.ReplaceChars() + ".DividendsInstructions WHERE Amount > 0 ";

            if (!String.IsNullOrWhiteSpace(empCode))
            {
                strSql += " AND EmployerCode='" + empCode.ReplaceChars() + "'";
            }

            if (!string.IsNullOrWhiteSpace(payrollNo))
            {
                strSql += " AND PayrollNo='" + payrollNo.ReplaceChars() + "' ";
            }


            // The DataTable is disposed once the list is built; each DBNull becomes an empty
            // string, or zero for Amount, so Description is the only property left null.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(strSql))
            {
                List<DividendsInstructions> mList = new List<DividendsInstructions>();
                foreach (DataRow dr1 in dt.Rows)
                {
                    DividendsInstructions mInput = new DividendsInstructions();
                    mInput.RefID = Convert.ToString(dr1["RefID"] == DBNull.Value ? "" : dr1["RefID"]);
                    mInput.EmployerCode = Convert.ToString(dr1["EmployerCode"] == DBNull.Value ? "" : dr1["EmployerCode"]);
                    mInput.PayrollNo = Convert.ToString(dr1["PayrollNo"] == DBNull.Value ? "" : dr1["PayrollNo"]);
                    mInput.SchemeCode = Convert.ToString(dr1["SchemeCode"] == DBNull.Value ? "" : dr1["SchemeCode"]);
                    mInput.BPType = Convert.ToString(dr1["BPType"] == DBNull.Value ? "" : dr1["BPType"]);
                    mInput.LoanSerialNumber = Convert.ToString(dr1["LoanSerialNumber"] == DBNull.Value ? "" : dr1["LoanSerialNumber"]);
                    // The "0" string fallback converts to 0m, so a null amount reads as zero.
                    mInput.Amount = Convert.ToDecimal(dr1["Amount"] == DBNull.Value ? "0" : dr1["Amount"]);
                    mInput.CaptureUser = Convert.ToString(dr1["CaptureUser"] == DBNull.Value ? "" : dr1["CaptureUser"]);
                    mInput.PostUser = Convert.ToString(dr1["PostUser"] == DBNull.Value ? "" : dr1["PostUser"]);
                    mInput.Posted = Convert.ToString(dr1["Posted"] == DBNull.Value ? "" : dr1["Posted"]);
                    mInput.BatchDate = Convert.ToString(dr1["BatchDate"] == DBNull.Value ? "" : dr1["BatchDate"]);
                    mInput.PostDate = Convert.ToString(dr1["PostDate"] == DBNull.Value ? "" : dr1["PostDate"]);
                    mInput.GroupNo = Convert.ToString(dr1["GroupNo"] == DBNull.Value ? "" : dr1["GroupNo"]);

                    mList.Add(mInput);
                }
                return mList;
            }
        }

        /// <summary>
        /// Inserts the current property values as a new row and returns the result of ExecuteQuery.
        /// Each null or whitespace string becomes SQL NULL and every other value is quoted after
        /// ReplaceChars; for example, a PayrollNo of "  " is stored as NULL, not as spaces.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string str = "INSERT INTO " + DBName + ".DividendsInstructions(RefID,EmployerCode,PayrollNo,SchemeCode,BPType,LoanSerialNumber,Amount,CaptureUser,PostUser,Posted,BatchDate,PostDate,GroupNo)VALUES(";
            str += String.IsNullOrWhiteSpace(RefID) == true ? "NULL," : "'" + RefID.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(EmployerCode) == true ? "NULL," : "'" + EmployerCode.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(PayrollNo) == true ? "NULL," : "'" + PayrollNo.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(SchemeCode) == true ? "NULL," : "'" + SchemeCode.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(BPType) == true ? "NULL," : "'" + BPType.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(LoanSerialNumber) == true ? "NULL," : "'" + LoanSerialNumber.ReplaceChars() + "',";
            // Amount.ToString() of a decimal is never blank, so Amount is always written as a
            // quoted value and never as NULL.
            str += String.IsNullOrWhiteSpace(Amount.ToString()) == true ? "NULL," : "'" + Amount.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(CaptureUser) == true ? "NULL," : "'" + CaptureUser.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(PostUser) == true ? "NULL," : "'" + PostUser.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(Posted) == true ? "NULL," : "'" + Posted.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(BatchDate) == true ? "NULL," : "'" + BatchDate.ReplaceChars() + "',";
            str += String.IsNullOrWhiteSpace(PostDate) == true ? "NULL," : "'" + PostDate.ReplaceChars() + "',";
            // The last column closes the VALUES list, so both its NULL and quoted forms end with )
            // instead of a comma.
            str += String.IsNullOrWhiteSpace(GroupNo) == true ? "NULL)" : "'" + GroupNo.ReplaceChars() + "')";
            return mDAL.ExecuteQuery(str);
        }

        /// <summary>
        /// Updates the row whose RefID equals RefRefID, overwriting every listed column, RefID
        /// included, with the current property values; blank strings again become NULL. For
        /// example, RefRefID 42 with RefID "43" changes that row's key to 43.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, int RefRefID, string DBName)
        {
            string strl = " UPDATE " + DBName + ".DividendsInstructions SET ";
            strl += "RefID=" + (String.IsNullOrWhiteSpace(RefID) == true ? "NULL," : "'" + RefID.ReplaceChars() + "',");
            strl += "EmployerCode=" + (String.IsNullOrWhiteSpace(EmployerCode) == true ? "NULL," : "'" + EmployerCode.ReplaceChars() + "',");
            strl += "PayrollNo=" + (String.IsNullOrWhiteSpace(PayrollNo) == true ? "NULL," : "'" + PayrollNo.ReplaceChars() + "',");
            strl += "SchemeCode=" + (String.IsNullOrWhiteSpace(SchemeCode) == true ? "NULL," : "'" + SchemeCode.ReplaceChars() + "',");
            strl += "BPType=" + (String.IsNullOrWhiteSpace(BPType) == true ? "NULL," : "'" + BPType.ReplaceChars() + "',");
            strl += "LoanSerialNumber=" + (String.IsNullOrWhiteSpace(LoanSerialNumber) == true ? "NULL," : "'" + LoanSerialNumber.ReplaceChars() + "',");
            strl += "Amount=" + (String.IsNullOrWhiteSpace(Amount.ToString()) == true ? "NULL," : "'" + Amount.ReplaceChars() + "',");
            strl += "CaptureUser=" + (String.IsNullOrWhiteSpace(CaptureUser) == true ? "NULL," : "'" + CaptureUser.ReplaceChars() + "',");
            strl += "PostUser=" + (String.IsNullOrWhiteSpace(PostUser) == true ? "NULL," : "'" + PostUser.ReplaceChars() + "',");
            strl += "Posted=" + (String.IsNullOrWhiteSpace(Posted) == true ? "NULL," : "'" + Posted.ReplaceChars() + "',");
            strl += "BatchDate=" + (String.IsNullOrWhiteSpace(BatchDate) == true ? "NULL," : "'" + BatchDate.ReplaceChars() + "',");
            strl += "PostDate=" + (String.IsNullOrWhiteSpace(PostDate) == true ? "NULL," : "'" + PostDate.ReplaceChars() + "',");
            // No trailing comma here, since WHERE follows directly.
            strl += "GroupNo=" + (String.IsNullOrWhiteSpace(GroupNo) == true ? "NULL" : "'" + GroupNo.ReplaceChars() + "'");
            // The integer key is written into the condition as a quoted string.
            strl += " WHERE RefID ='" + RefRefID.ToString().ReplaceChars() + "'";
            return mDAL.ExecuteQuery(strl);
        }
    }
}
