/*
 * Keeps company fixed-asset records in a MySQL database and runs their monthly depreciation. It
 * generates unique asset and document codes, saves new and edited assets with date conversion and
 * audit logging, and deletes assets that have not transacted. Depreciation runs in two steps.
 * ProcessDepreciation rebuilds the unposted rows of a per-period DepreciationDetails table and
 * computes each charge. PostDepreciation then totals those rows by asset group and branch,
 * optionally posts ledger entries, writes credit lines to CompanyAssetsTransactions and marks the
 * rows posted. Depreciation tables are named by database name plus a period-code suffix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public class AssetsManager
    {
        SaccoSettings _saccoSettings = null;
        ServerDateTime _serverDateTime = null;
        DAL _mDAL = null;
        /// <summary>
        /// Built once in the constructor over the same DAL and settings, and used by
        /// ProcessDepreciation to read the CreditAssetAccOnDepreciation parameter.
        /// </summary>
        DBDataHelper dbDataHelper;

        public AssetsManager(DAL _mDAL, SaccoSettings _saccoSettings, ServerDateTime serverDateTime)
        {
            this._saccoSettings = _saccoSettings;
            _serverDateTime = serverDateTime;
            this._mDAL = _mDAL;

            dbDataHelper = new DBDataHelper(_mDAL, _saccoSettings);
        }

        /// <summary>
        /// Takes MAX(RefID) from Main.CompanyAssets, adds one, pads it to six digits and prefixes
        /// "A", so a maximum of 41 gives "A000042". If that code is already taken, the numeric part
        /// is bumped until a free code is found.
        /// </summary>
        public string GenerateNewAssetCode()
        {
            string strLastItemNo = _mDAL.GetTableCellValue("SELECT MAX(RefID)  AS LastItemNo FROM Main.CompanyAssets", "GenerateNewAssetCode");
            // An empty cell value is read as an empty table, so numbering starts at 1.
            if (strLastItemNo == "")
            {
                strLastItemNo = "1";
            }
            else
            {
                strLastItemNo = (Convert.ToInt32(strLastItemNo) + 1).ToString();
            }
            // Padding only lengthens shorter numbers; a value with six or more digits is kept as
            // it is.
            while (strLastItemNo.Length < 6)
            {
                strLastItemNo = "0" + strLastItemNo;
            }
            string strAssetCode = "A" + strLastItemNo;

            // Codes derived from RefID can still clash with stored AssetCode values, hence the
            // lookup. Retried codes are rebuilt without padding: a clash on "A000042" strips every
            // "A", parses 42 and tries "A43".
            while (AssetCodeExists(strAssetCode))
            {
                strAssetCode = "A" + (Convert.ToUInt32(strAssetCode.Replace("A", "")) + 1);
            }

            return strAssetCode;
        }

        /// <summary>
        /// Starts from MAX(RefID) in AssetsDocuments.Documents and increments before the first
        /// check, so a maximum of 5 first tries "DOC000006". An empty or "0" result becomes 1, so
        /// the first candidate is "DOC000002". Each candidate is looked up through AssetDocuments
        /// until none matches.
        /// </summary>
        public string GenerateNewFileDocumentCode()
        {
            string strLastItemNo = _mDAL.GetTableCellValue("SELECT MAX(RefID)  AS LastItemNo FROM AssetsDocuments.Documents", "GenerateNewFileDocumentCode");
            if (strLastItemNo == "" || strLastItemNo == "0")
            {
                strLastItemNo = "1";
            }

            string strAssetCode;
            AssetDocuments document;
            do
            {
                // The padded string from the previous pass parses back to its number, so "000006"
                // becomes 7 and is padded again to "DOC000007".
                strLastItemNo = (Convert.ToInt32(strLastItemNo) + 1).ToString();
                while (strLastItemNo.Length < 6)
                {
                    strLastItemNo = "0" + strLastItemNo;
                }
                strAssetCode = "DOC" + strLastItemNo;
                // SingleOrDefault throws if more than one document already carries the candidate
                // code.
                document = new AssetDocuments().GetRecords(_mDAL, null, strAssetCode).SingleOrDefault();
            } while (document != null);

            return strAssetCode;
        }

        /// <summary>
        /// Returns true when the lookup yields any non-null, non-empty cell, meaning at least one
        /// asset already uses the code.
        /// </summary>
        private bool AssetCodeExists(string assetCode)
        {
            string strFileCountStr = "";

            // The code is passed through Utils.ReplaceChars before being placed inside the quoted
            // SQL literal.
            string strSQLAssetCode = @"SELECT AssetCode FROM Main.CompanyAssets WHERE AssetCode='" + Utils.ReplaceChars(assetCode) + "'";


            strFileCountStr = _mDAL.GetTableCellValue(strSQLAssetCode, "AssetCodeExists");


            if ((strFileCountStr != null) && (strFileCountStr != String.Empty))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Saves through the DAL passed in, while the statement line and the audit use the stored
        /// field and the DAL argument. The asset must hold user-format dates on entry, because each
        /// is converted once here.
        /// </summary>
        public bool SaveNewAsset(DAL mDAL, CompanyAssets asset, string UserName)
        {
            // Eight date fields are rewritten from the user's format to MySQL format before the
            // save, so the caller's object holds converted dates afterwards.
            asset.AcquisitionDate = Utils.ConvertUserDateToMySQL(asset.AcquisitionDate);
            asset.CheckInDate = Utils.ConvertUserDateToMySQL(asset.CheckInDate);
            asset.CheckOutDate = Utils.ConvertUserDateToMySQL(asset.CheckOutDate);
            asset.StartValueDate = Utils.ConvertUserDateToMySQL(asset.StartValueDate);
            asset.CurrentValueDate = Utils.ConvertUserDateToMySQL(asset.CurrentValueDate);
            asset.InvoiceDate = Utils.ConvertUserDateToMySQL(asset.InvoiceDate);
            asset.DateCreated = Utils.ConvertUserDateToMySQL(asset.DateCreated);
            asset.LastModifiedDate = Utils.ConvertUserDateToMySQL(asset.LastModifiedDate);

            // New assets start untransacted; DeleteAsset refuses only assets flagged "Y".
            asset.HasTransacted = "N";
            asset.SaveAsNew(mDAL);

           
            // Writes the opening statement line in the latest database and period, dated today for
            // both transaction and document date. StartValue goes in as the debit with zero
            // credit, already posted. Its Activity "New Asset" is the value DeleteAsset later
            // removes.
            UpdateCompanyAssetStatement(mDAL, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodCode, asset.AssetCode, mDAL.GetServerDateTime().DateInMySQLFormat, mDAL.GetServerDateTime().DateInMySQLFormat, "New Asset", "New Asset", "New Asset", "New Asset", UserName, Convert.ToDecimal(asset.StartValue), 0, "Y");



            AuditManager auditManager = new AuditManager(_mDAL, _saccoSettings);
            var oldAsset = new CompanyAssets();
            // Diffing against a blank CompanyAssets makes every populated field of the new asset
            // appear as a change in the audit entry.
            List<AuditTrailParams> auditTrailParams = auditManager.GetModifiedFields(oldAsset, asset);
            auditManager.AuditLog(_mDAL, _saccoSettings, UserName, "Parameters", "EditRecs", "New Asset Added: ", auditTrailParams, "");


            return true;
            
        }

        /// <summary>
        /// Throws LantaBexException when RefID is null or whitespace. The audit entry is written
        /// before the save, so it exists even if SaveAsEdit then fails.
        /// </summary>
        public bool SaveEditedAsset(DAL mDAL, CompanyAssets asset, string RefID, CompanyAssets oldAsset, string UserName)
        {
            if (Utils.StringIsNullOrWhiteSpace(RefID))
            {
                throw new LantaBexException("Missing parameter for asset RefID");
            }
            AuditManager auditManager = new AuditManager(_mDAL, _saccoSettings);
            // Compares old and new values in their incoming formats, before any date conversion,
            // and leaves RefID out of the diff.
            List<AuditTrailParams> auditTrailParams = auditManager.GetModifiedFields(oldAsset, asset, "RefID");
            auditManager.AuditLog(_mDAL, _saccoSettings, UserName, "Parameters", "EditRecs", "Asset Ref " + RefID + " Changed: ", auditTrailParams, "");


            asset.AcquisitionDate = Utils.ConvertUserDateToMySQL(asset.AcquisitionDate);
            asset.CheckInDate = Utils.ConvertUserDateToMySQL(asset.CheckInDate);
            asset.CheckOutDate = Utils.ConvertUserDateToMySQL(asset.CheckOutDate);
            asset.StartValueDate = Utils.ConvertUserDateToMySQL(asset.StartValueDate);
            asset.CurrentValueDate = Utils.ConvertUserDateToMySQL(asset.CurrentValueDate);
            asset.InvoiceDate = Utils.ConvertUserDateToMySQL(asset.InvoiceDate);
            asset.DateCreated = Utils.ConvertUserDateToMySQL(asset.DateCreated);
            asset.LastModifiedDate = Utils.ConvertUserDateToMySQL(asset.LastModifiedDate);
            // Carries the stored HasTransacted flag over, so an edit cannot reset it and reopen
            // the asset for deletion.
            asset.HasTransacted = oldAsset.HasTransacted;
            asset.SaveAsEdit(mDAL, RefID);

            return true;
        }

        /// <summary>
        /// Fills DBName.DepreciationDetails&lt;PeriodCode&gt; with one row per active asset and
        /// computes a monthly DepreciationAmount for each. PostDepreciation later reads these rows.
        /// progressHandler may be null, in which case no progress is reported.
        /// </summary>
        public List<string> ProcessDepreciation(string DBName, string PeriodCode, string BranchCode, string AssetGroupCode, string UserName, IShowProgress progressHandler)
        {
            List<string> listResults = new List<string>();


            if (progressHandler != null)
            {
                progressHandler.ShowProgressMessage("Getting Records");
            }

            // Defaults to "Y" when the parameter is unset. It is upper-cased and stamped onto
            // every inserted row.
            string strCreditAssetAccOnDepreciationParam = dbDataHelper.GetParamAsString("CreditAssetAccOnDepreciation", "Y");


            // Clears only unposted rows, narrowed by branch and group when those are given, so
            // rows that are already posted survive a rerun.
            string strSQL = @"DELETE FROM " + DBName + ".DepreciationDetails" + PeriodCode + " WHERE Posted='N' ";
            if (!Utils.StringIsNullOrWhiteSpace(BranchCode))
            {
                strSQL = strSQL + " AND BranchCode='" + Utils.ReplaceChars(BranchCode) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(AssetGroupCode))
            {
                strSQL = strSQL + " AND GroupCode='" + Utils.ReplaceChars(AssetGroupCode) + "'";
            }

            _mDAL.ExecuteQuery(strSQL, "ProcessDepreciation");
            // INSERT IGNORE skips any row that would violate a unique key on the table. The SELECT
            // takes every ACTIVE asset regardless of the branch and group arguments.
            strSQL = "INSERT IGNORE INTO " + DBName + ".DepreciationDetails" + PeriodCode + "(AssetCode,GroupCode,PeriodCode,TransDate,DocDate,AssetCost,AssetValue,SalvageValue,ChargedAt,Rate,RateType,BranchCode,Posted,ChargeUser,AssetDepreciates,CreditAssetAccountOnDepreciation) ";
            // AssetCost comes from BuyingPrice and AssetValue starts at 0 until the update below.
            // The group's ChargedAtCost flag picks COST or VALUE. With the LEFT JOIN, an asset
            // without a matching group gets null rate fields.
            strSQL = strSQL + " SELECT A.AssetCode,A.GroupCode,'" + PeriodCode + "',CURRENT_DATE(),CURRENT_DATE(),BuyingPrice,0,SalvageValue,IF(B.ChargedAtCost='Y','COST','VALUE'),B.Rate,B.RateType,A.BranchCode,'N','" + Utils.ReplaceChars(UserName) + "',B.AssetDepreciates,'" + strCreditAssetAccOnDepreciationParam.ToUpper() + "' AS CreditAssetAccountOnDepreciation ";
            strSQL = strSQL + " FROM Main.CompanyAssets A LEFT JOIN Main.AssetGroups B ON A.GroupCode=B.GroupCode WHERE AssetStatus='ACTIVE' ";
            _mDAL.ExecuteQuery(strSQL, "ProcessDepreciation");

            // Copies the class and the asset, debit and credit accounts from the group and branch
            // mapping onto the unposted rows. Rows with no mapping keep their accounts empty.
            strSQL = "UPDATE " + DBName + ".DepreciationDetails" + PeriodCode + " A,Main.CompanyAssetsGroupsBranchAccountsMapping B SET A.ClassCode=B.ClassCode,A.AssetAccount=B.AssetAccount,A.DebitAccount=B.DepreciationDrAcc,A.CreditAccount=B.DepreciationCrAcc WHERE A.GroupCode=B.GroupCode AND A.BranchCode=B.BranchCode AND A.Posted='N' ";
            _mDAL.ExecuteQuery(strSQL, "ProcessDepreciation");

            string strTransTableStr = "";
            // Convert.ToInt32 throws on a non-numeric period code.
            if (Convert.ToInt32(PeriodCode) == 1)
            {
                // For period 1, the opening value is only the 'BAL B/F' lines of period '01'.
                strTransTableStr = "SELECT AssetCode,SUM(Debit-Credit) AS AssetValue FROM " + DBName + ".CompanyAssetsTransactions WHERE PeriodCode='01' AND Activity='BAL B/F' GROUP BY AssetCode";
            }
            else
            {
                // For later periods, the value is Debit minus Credit over all earlier periods, so
                // PeriodCode "04" sums periods 1 to 3.
                strTransTableStr = "SELECT AssetCode,SUM(Debit-Credit) AS AssetValue FROM " + DBName + ".CompanyAssetsTransactions WHERE CAST(PeriodCode AS UNSIGNED)<" + Convert.ToInt32(PeriodCode).ToString() + " GROUP BY AssetCode";
            }

            // Assets with no matching transactions keep AssetValue 0.
            strSQL = "UPDATE " + DBName + ".DepreciationDetails" + PeriodCode + " A,(" + strTransTableStr + ")B SET A.AssetValue=B.AssetValue WHERE A.AssetCode=B.AssetCode";
            _mDAL.ExecuteQuery(strSQL, "ProcessDepreciation");

            if (progressHandler != null)
            {
                progressHandler.ShowProgressMessage("Processing Depreciation");
            }

            // Rate is an annual percentage charged monthly: a Rate of 12 on a value of 10,000
            // gives (12/12/100)*10,000 = 100.
            strSQL = "UPDATE " + DBName + ".DepreciationDetails" + PeriodCode + " SET DepreciationAmount=(((Rate/12)/100)*AssetValue) WHERE RateType='PERCENTAGE' AND AssetDepreciates='Y' AND ChargedAt='VALUE'";
            _mDAL.ExecuteQuery(strSQL, "ProcessDepreciation");
            // Same formula applied to the purchase cost for groups charged at cost.
            strSQL = "UPDATE " + DBName + ".DepreciationDetails" + PeriodCode + " SET DepreciationAmount=(((Rate/12)/100)*AssetCost) WHERE RateType='PERCENTAGE' AND AssetDepreciates='Y' AND ChargedAt='COST'";
            _mDAL.ExecuteQuery(strSQL, "ProcessDepreciation");

            // For fixed-amount groups, the asset's annual AmortizedAmount is copied into Rate and
            // one twelfth is charged, so 6,000 gives 500.
            strSQL = "UPDATE " + DBName + ".DepreciationDetails" + PeriodCode + " A,Main.CompanyAssets B SET A.Rate=B.AmortizedAmount,DepreciationAmount=(B.AmortizedAmount/12) WHERE RateType='AMOUNT' AND AssetDepreciates='Y' AND A.AssetCode=B.AssetCode";
            _mDAL.ExecuteQuery(strSQL, "ProcessDepreciation");

            // The whole charge is zeroed rather than capped when it would take the value below
            // salvage. With a value of 1,000, salvage of 950 and a charge of 100, the result 900 <
            // 950 gives 0.
            strSQL = "UPDATE " + DBName + ".DepreciationDetails" + PeriodCode + " SET DepreciationAmount=0 WHERE DepreciationAmount<0 OR ((AssetValue-DepreciationAmount)<SalvageValue)";
            _mDAL.ExecuteQuery(strSQL, "ProcessDepreciation");

            listResults.Add("String 1");
            listResults.Add("String2");


            return listResults;
        }

        /// <summary>
        /// Consumes the unposted rows built by ProcessDepreciation. The asset statement lines
        /// always use the processed period, while ledger entries may go to a different target
        /// period.
        /// </summary>
        public bool PostDepreciation(string DBName, string PeriodCode, string BranchCode, string AssetGroupCode, string UserName, bool bolPostToLedgers, bool bolNoBackDating, IShowProgress progressHandler)
        {
            string strSQL = "";

            string strToDBName = "";
            string strToPeriodCode = "";
            string strPostDate = "";
            string strReferenceNo = "";

            string postingPeriodMonthName = PeriodManager.GetMonthNameFromID(_mDAL, PeriodCode, DBName);
            string postingPeriodYearNo = PeriodManager.GetActualSaccoYearNoFromMonthName(_mDAL, DBName, postingPeriodMonthName);
            // The document date is the last day of the processed month, built from
            // "01/PeriodCode/year" and read using the configured date format.
            string assetPostingDocDate = Utils.ConvertUserDateToMySQL(Utils.GetLastDateOfMonth("01" + "/" + PeriodCode + "/" + postingPeriodYearNo, _saccoSettings.DateFormat));
            
            // With no backdating, the ledger posts to the latest database and period, dated today.
            // Otherwise it stays in the processed period, dated today if that is the latest period
            // and the month's last day if not.
            if (bolNoBackDating)
            {
                strPostDate = Utils.ConvertUserDateToMySQL(_mDAL.GetServerDateTime().DateInUserFormat);
                strToDBName = _saccoSettings.LatestDB;
                strToPeriodCode = _saccoSettings.LatestPeriodCode;
            }
            else
            {

                if (Utils.EqualsIgnoreCase(_saccoSettings.LatestDB,DBName) && Utils.EqualsIgnoreCase(_saccoSettings.LatestPeriodCode,PeriodCode))
                {
                    //The posting is for the current period
                    strToDBName = DBName;
                    strToPeriodCode = PeriodCode;
                    strPostDate = Utils.ConvertUserDateToMySQL(_mDAL.GetServerDateTime().DateInUserFormat);
                }
                else
                {
                    //The posting is for previous period
                    strToDBName = DBName;
                    strToPeriodCode = PeriodCode;
                    strPostDate = Utils.ConvertUserDateToMySQL(Utils.GetLastDateOfMonth("01" + "/" + strToPeriodCode + "/" + postingPeriodYearNo, _saccoSettings.DateFormat));
                }

            }

            string strToPeriodMonthNameStr = PeriodManager.GetMonthNameFromID(_mDAL,strToPeriodCode,strToDBName);

            // One reference number per call is shared by every group's ledger entry and asset
            // statement line.
            strReferenceNo = "DPRC" + Utils.GenerateRandomNumber();

            // The cross join gives every group-and-branch pair a mapping row with class 'BOSA'.
            // IGNORE keeps existing mappings, and new rows have no accounts, which triggers the
            // setup errors below when posting to ledgers.
            _mDAL.ExecuteQuery("INSERT IGNORE INTO Main.CompanyAssetsGroupsBranchAccountsMapping(GroupCode,BranchCode,ClassCode) SELECT GroupCode,BranchCode,'BOSA' FROM Main.AssetGroups,Main.Branches ", "PostDepreciation");

            // Totals the unposted charges per group and branch. FOR UPDATE locks the selected rows
            // when this runs inside a transaction.
            strSQL = "SELECT B.ClassCode,B.AssetAccount,B.DepreciationCrAcc,B.DepreciationDrAcc,SUM(A.DepreciationAmount) AS DepreciationAmount,A.BranchCode,A.GRoupCode FROM " + DBName + ".DepreciationDetails" + PeriodCode + " A LEFT JOIN Main.CompanyAssetsGroupsBranchAccountsMapping B ON A.GroupCode=B.GroupCode AND A.BranchCode=B.BranchCode WHERE A.AssetCode IS NOT NULL ";
            if (!Utils.StringIsNullOrWhiteSpace(BranchCode))
            {
                strSQL = strSQL + " AND A.BranchCode='" + Utils.ReplaceChars(BranchCode) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(AssetGroupCode))
            {
                strSQL = strSQL + " AND A.GroupCode='" + Utils.ReplaceChars(AssetGroupCode) + "'";
            }
            strSQL = strSQL + " AND Posted='N' ";
            strSQL = strSQL + " GROUP BY A.GroupCode,A.BranchCode FOR UPDATE ";

            using (DataTable dtDepr = _mDAL.GetRecordsAsDataTable(strSQL, "PostDepreciation"))
            {

                for (int i = 0; i < dtDepr.Rows.Count; i++)
                {
                    DataRow row = dtDepr.Rows[i];

                    string strDebitAccount = Convert.ToString(row["DepreciationDrAcc"] == DBNull.Value ? "" : row["DepreciationDrAcc"]);
                    string strCreditAccount = Convert.ToString(row["DepreciationCrAcc"] == DBNull.Value ? "" : row["DepreciationCrAcc"]);
                    string strAssetAccount = Convert.ToString(row["AssetAccount"] == DBNull.Value ? "" : row["AssetAccount"]);
                    string strBranchCode = Convert.ToString(row["BranchCode"] == DBNull.Value ? "" : row["BranchCode"]);
                    string strGRoupCode = Convert.ToString(row["GroupCode"] == DBNull.Value ? "" : row["GroupCode"]);
                    // A null total is read as zero.
                    decimal decDepreciationAmount = Convert.ToDecimal(row["DepreciationAmount"] == DBNull.Value ? "0" : row["DepreciationAmount"]);

                    Branches objBranch = new Branches().GetRecords(_mDAL,strBranchCode).SingleOrDefault();
                    AssetGroups objAssetGroup = new AssetGroups().GetRecords(_mDAL,strGRoupCode).SingleOrDefault();

                    // Ledger posting is optional; the statement lines and the posted marking below
                    // happen either way.
                    if (bolPostToLedgers)
                    {

                        if (progressHandler != null)
                        {
                            progressHandler.ShowProgress(dtDepr.Rows.Count, i);
                            progressHandler.ShowProgressMessage("Posting To Ledgers " + i + " of " + dtDepr.Rows.Count + " " + objBranch.BranchName + " , " + objAssetGroup.GroupName);
                        }

                        // A group and branch without configured accounts stops the run with a
                        // message naming both.
                        if (Utils.StringIsNullOrWhiteSpace(strDebitAccount))
                        {
                            throw new LantaBexException("Setup Debit Account For Branch: " + objBranch.BranchName + " Group : " + objAssetGroup.GroupName);
                        }
                        if (Utils.StringIsNullOrWhiteSpace(strCreditAccount))
                        {
                            throw new LantaBexException("Setup Credit Account For Branch: " + objBranch.BranchName + " Group : " + objAssetGroup.GroupName);
                        }
                        if (Utils.StringIsNullOrWhiteSpace(strAssetAccount))
                        {
                            throw new LantaBexException("Setup Asset Account For Branch: " + objBranch.BranchName + " Group : " + objAssetGroup.GroupName);
                        }

                        // All three accounts are resolved under the "BOSA" class.
                        Account debitAccount = new Account().GetAccount(_mDAL, false, null, strDebitAccount, "BOSA");
                        Account creditAccount = new Account().GetAccount(_mDAL, false, null, strCreditAccount, "BOSA");
                        Account assetAccount = new Account().GetAccount(_mDAL, false, null, strAssetAccount, "BOSA");

                        Accounting accounting = new Accounting(_mDAL, _saccoSettings, _mDAL.GetServerDateTime(), GlobalVariables.ListOfAllFinancialPeriods, null);
                        // Zero totals skip the ledger entry, but the rows still get statement
                        // lines and are marked posted.
                        if (decDepreciationAmount > 0)
                        {
                            accounting.PostTransaction(strToDBName, strToPeriodCode, strToPeriodMonthNameStr, debitAccount, creditAccount, "ASSET DEPRECIATION", strReferenceNo, decDepreciationAmount, UserName, "", "", "Asset Depreciation for " + postingPeriodMonthName + " " + postingPeriodYearNo + " Branch " + Utils.ReplaceChars(objBranch.BranchName) + " Group " + Utils.ReplaceChars(objAssetGroup.GroupName), null, null, strPostDate, objBranch.BranchCode,null,"");
                        }

                        // Records on the unposted rows the account codes that were actually used
                        // for posting.
                        _mDAL.ExecuteQuery("UPDATE " + DBName + ".DepreciationDetails" + PeriodCode + " SET AssetAccount='" + Utils.ReplaceChars(assetAccount.UserCode) + "',DebitAccount='" + Utils.ReplaceChars(debitAccount.UserCode) + "',CreditAccount='" + Utils.ReplaceChars(creditAccount.UserCode) + "' WHERE BranchCode='" + Utils.ReplaceChars(objBranch.BranchCode) + "' AND GroupCode='" + Utils.ReplaceChars(objAssetGroup.GroupCode) + "' AND Posted='N' ", "PostDepreciation");

                    }

                    // Writes one credit line per asset row, with TransDate today, DocDate at the
                    // period end and the processed PeriodCode, already flagged posted.
                    strSQL = "INSERT INTO " + DBName + ".CompanyAssetsTransactions(ClassCode,AssetCode,TransDate,DocDate,DocNo,SysTransNo,Activity,Description,UserName,PeriodCode,Credit,Posted) ";
                    strSQL = strSQL + " SELECT 'BOSA',A.AssetCode,CURRENT_DATE(),'" + assetPostingDocDate + "','" + strReferenceNo + "','" + strReferenceNo + "','ASSET DEPRECIATION','Asset Depreciation for " + postingPeriodMonthName + " " + postingPeriodYearNo + " Branch " + Utils.ReplaceChars(objBranch.BranchName) + " Group " + Utils.ReplaceChars(objAssetGroup.GroupName) + "','" + Utils.ReplaceChars(UserName) + "','" + PeriodCode + "',A.DepreciationAmount,'Y' FROM " + DBName + ".DepreciationDetails" + PeriodCode + " A WHERE A.BranchCode='" + Utils.ReplaceChars(objBranch.BranchCode) + "' AND A.GroupCode='" + Utils.ReplaceChars(objAssetGroup.GroupCode) + "' AND A.Posted='N' ";
                    _mDAL.ExecuteQuery(strSQL, "PostDepreciation");

                    //Mark as complete and posted

                    int rowsModified = _mDAL.ExecuteQuery("UPDATE " + DBName + ".DepreciationDetails" + PeriodCode + " SET Posted='Y',PosteUser='" + Utils.ReplaceChars(UserName) + "',PostDate=CURRENT_DATE() WHERE BranchCode='" + Utils.ReplaceChars(objBranch.BranchCode) + "' AND GroupCode='" + Utils.ReplaceChars(objAssetGroup.GroupCode) + "' AND Posted='N' AND PosteUser IS NULL", "PostDepreciation");
                    // Zero rows updated means another run already posted them, so this run throws
                    // instead of going on.
                    if (rowsModified == 0)
                    {
                        throw new LantaBexException("Items appear at already have been posted");
                    }
                }
            }


            return true;
        }

        /// <summary>
        /// Refuses assets flagged as transacted. Otherwise it removes only the 'New Asset' opening
        /// line from the asset's own database, then the asset record, and writes a delete audit
        /// entry.
        /// </summary>
        public bool DeleteAsset(CompanyAssets asset, string UserName)
        {
            if (Utils.EqualsIgnoreCase(asset.HasTransacted,"Y"))
            {
                throw new LantaBexException("Asset has transacted. Cannot be deleted");
            }

            _mDAL.ExecuteQuery("DELETE FROM " + asset.DBName + ".CompanyAssetsTransactions WHERE AssetCode='" + Utils.ReplaceChars(asset.AssetCode) + "' AND Activity='New Asset'", "DeleteAsset");
            asset.Delete(_mDAL,asset);



            AuditManager auditManager = new AuditManager(_mDAL, _saccoSettings);
            auditManager.AuditLog(UserName, "Parameters", "DeleteRecs", "Deleted Company Asset Code " + asset.AssetCode + " " + asset.AssetName, "", "", "");

            return true;

        }

        /// <summary>
        /// Builds one asset statement row with ReversalStatus "NA" and the MODULE_BOSA class, and
        /// returns whatever SaveAsNew reports. The _mDAL parameter shadows the field, so the row is
        /// saved through the caller's DAL.
        /// </summary>
        public int UpdateCompanyAssetStatement(DAL _mDAL, string DBName, string periodCode, string assetCode, string strTransDateInMySQL, string strDocDateInMySQL, string strDocNo, string strSysTransNo, string strActivity, string strDesription, string strUserName, decimal DebitAmount, decimal CreditAmount, string strPosted)
        {

            CompanyAssetsTransactions transactions = new CompanyAssetsTransactions();
            transactions.ReversalStatus = "NA";
            transactions.ClassCode = Utils.MODULE_BOSA;
            transactions.PeriodCode = periodCode;
            transactions.AssetCode = assetCode;
            transactions.TransDate = strTransDateInMySQL;
            transactions.DocDate = strDocDateInMySQL;
            transactions.DocNo = strDocNo;
            transactions.SysTransNo = strSysTransNo;
            transactions.Activity = strActivity;
            transactions.Description = strDesription;
            transactions.UserName = strUserName;

            transactions.Debit = DebitAmount;
            transactions.Credit = CreditAmount;
            transactions.Posted = strPosted;


            return transactions.SaveAsNew(_mDAL, DBName);
            
        }

    }

    /// <summary>
    /// Holds one changed field with its old and new values, as produced by
    /// AuditManager.GetModifiedFields and passed to AuditLog.
    /// </summary>
    public class AuditTrailParams
    {
        public string FieldName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }


        public AuditTrailParams()
        {

        }
    }

}
