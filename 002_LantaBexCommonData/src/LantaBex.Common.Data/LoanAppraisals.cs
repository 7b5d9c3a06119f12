/*
 * Reads and writes loan appraisal rows in a per-database LoanAppraisals table using SQL text built
 * by string concatenation. GetRecords builds a SELECT that left-joins loan types, approvals and
 * rejections, and in detailed mode also external users. It appends optional AND filters, runs the
 * query through the DAL and copies each column into a new object, turning database nulls into
 * empty strings or zeros. SaveAsNew and SaveAsEdit build an INSERT or a whole-row UPDATE from the
 * current object's properties, each in one of two column layouts chosen by
 * Utils.bolIsSaccoIxberix. The private-setter properties are filled only by GetRecords, and
 * neither save method writes them.
 */
using LantaBex.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Data;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Each instance holds one appraisal row. The public settable properties map to LoanAppraisals
    /// columns, and the private-setter ones carry values from the joined tables.
    /// </summary>
    public class LoanAppraisals
    {
        public string VoucherNo { get; set; }
        /// <summary>
        /// GetRecords reads the real column only when GetterSettings.GetDetailedData is true;
        /// otherwise it is always "". The Ixberix layouts of SaveAsNew and SaveAsEdit never write
        /// it, while the other layouts always do.
        /// </summary>
        public string SubSector2Code { get; set; }
        /// <summary>
        /// GetRecords matches its first character against Main.LoanTypes.LoanSerialIdentifier, so a
        /// serial such as "X001" takes its type from the row whose identifier is "X". The full
        /// value is the key for the ApprovedLoans and RejectedLoans joins.
        /// </summary>
        public string LoanSerialNumber { get; set; }
        /// <summary>
        /// Stored as text. GetRecords fills it as dd/mm/yyyy, and the save methods put whatever
        /// string is here into the SQL unchanged. An empty value becomes CURRENT_DATE() on insert
        /// but NULL on edit.
        /// </summary>
        public string LoanDate { get; set; }
        public string AppraisalPeriod { get; set; }
        public string MemberNumber { get; set; }
        public string LoanCycle { get; set; }
        /// <summary>
        /// A null Age column reads as 0. Both save methods always write it as a quoted value, never
        /// as NULL.
        /// </summary>
        public int Age { get; set; }
        /// <summary>
        /// Like every decimal property here, this reads as 0 when the column is null and is saved
        /// as its decimal.ToString() text in quotes. As a result, no decimal column is ever set to
        /// NULL by these methods.
        /// </summary>
        public decimal RequestedAmount { get; set; }
        public decimal TotalOwnShares { get; set; }
        public decimal CommittedShares { get; set; }
        /// <summary>
        /// An empty or whitespace value is saved as '' by SaveAsNew but as NULL by SaveAsEdit.
        /// </summary>
        public string PurposeForLoan { get; set; }
        public string LoanStatus { get; set; }
        public string LoanType { get; set; }
        public string ClassCode { get; set; }
        public string CreditAccount { get; set; }
        public string AppraiseUser { get; set; }
        public string ApproveUser { get; set; }
        public string VerifyUser { get; set; }
        public string VerifyDate { get; set; }
        public string Verified { get; set; }
        public decimal BankInstallment { get; set; }
        public string RepayFormular { get; set; }
        public string PostUser { get; set; }
        public string LnIntrust { get; set; }
        public string PayEFT { get; set; }
        public string InsuranceFactor { get; set; }
        public string PaymentMode { get; set; }
        /// <summary>
        /// Follows the same empty-value rule as PurposeForLoan: '' on insert, NULL on edit.
        /// </summary>
        public string ViolationReason { get; set; }
        public decimal UpFrontCharges { get; set; }
        public string IntAdjusted { get; set; }
        public string IntTypeAdjusted { get; set; }
        public string FormularAdjusted { get; set; }
        public decimal RequestedRepayAmt { get; set; }
        public decimal HRRepayAmt { get; set; }
        public string HRApproved { get; set; }
        public string EditedAfterHR { get; set; }
        public string BranchCode { get; set; }
        /// <summary>
        /// This and the other online-application and HR columns are read only in detailed mode, and
        /// are written only by the non-Ixberix layouts.
        /// </summary>
        public string OnlineApplicationNo { get; set; }
        public string OnlineApplicationDBName { get; set; }
        /// <summary>
        /// When empty, the non-Ixberix insert stores 'Pending' instead of NULL, while an edit
        /// stores NULL.
        /// </summary>
        public string MemberAcceptance { get; set; }
        public string MemberAcceptanceComments { get; set; }
        public string MemberAcceptanceDate { get; set; }
        public string HRComments { get; set; }
        /// <summary>
        /// Has the same 'Pending' default on insert as MemberAcceptance, and also becomes NULL on
        /// edit when empty.
        /// </summary>
        public string HRResponse { get; set; }
        public string HRResponseDate { get; set; }
        public string HRUserID { get; set; }
        /// <summary>
        /// Filled only by GetRecords, from Main.ExternalUsers.FullNames matched on HRUserID in
        /// detailed mode. It is "" in the other mode or when no user matches, and it is never
        /// saved.
        /// </summary>
        public string HRFullName { get; private set; }

        //Read-Only properties...
        public string LoanTypeID { get; private set; }
        /// <summary>
        /// These three come from the Main.LoanTypes row matched on the serial's first character.
        /// Because that join is a LEFT JOIN, all three read as "" when no type matches.
        /// </summary>
        public string LoanTypeCode { get; private set; }
        public string LoanTypeName { get; private set; }
        /// <summary>
        /// Taken from LoanTypes.Percentage, read under the alias IntRate. It is 0 when no loan type
        /// matched.
        /// </summary>
        public decimal InterestRate { get; private set; }
        /// <summary>
        /// Taken from ApprovedLoans for the same serial. It is 0 when no approval row exists.
        /// </summary>
        public decimal ApprovedAmount { get; private set; }
        /// <summary>
        /// Formatted dd/mm/yyyy by the query. It is "" when there is no approval row;
        /// DateOfRejection follows the same rule for RejectedLoans.
        /// </summary>
        public string DateOfApproval { get; private set; }
        public string DateOfRejection { get; private set; }
        /// <summary>
        /// Read from RejectedLoans.ReasonStatement; the property name differs from the column name.
        /// </summary>
        public string RejectionReason { get; private set; }

        /// <summary>
        /// GetRecords calls this once per result row, and callers use it to build a record before
        /// calling SaveAsNew.
        /// </summary>
        public LoanAppraisals() { }

        /// <summary>
        /// Returns one new object per result row and reads no state from the instance it is called
        /// on. Each non-blank filter argument narrows the result with an AND clause; if all filters
        /// are blank, every appraisal whose serial is not null is returned. DBName is placed in
        /// front of the per-database table names, while the loan types and external users always
        /// come from the Main schema. A serial with several ApprovedLoans or RejectedLoans rows
        /// yields one object per joined row.
        /// </summary>
        public List<LoanAppraisals> GetRecords(DAL mDAL, string DBName, string loanSerialNumber, string onlineApplicationNo = null, 
            string lnPrefix = null, string lnStatus = null, string memberNo = "")
        {
            string strSQL = "";
            // The flag only chooses which of two SELECT texts is used. Both texts return the same
            // column names, so the mapping loop below works unchanged for either.
            if (GetterSettings.GetDetailedData)
            {
                // Detailed mode reads SubSector2Code and the online, member-acceptance and HR
                // columns, and adds the ExternalUsers join that supplies HRFullName. Every date is
                // cast to a dd/mm/yyyy string so the properties receive text rather than DateTime
                // values.
                strSQL = "SELECT CAST(DATE_FORMAT(R.DateOfRejection,'%d/%m/%Y') AS CHAR) AS DateOfRejection,R.ReasonStatement," +
                          "CAST(DATE_FORMAT(P.DateOfApproval,'%d/%m/%Y') AS CHAR) AS DateOfApproval,P.ApprovedAmount,L.Percentage AS IntRate,L.LoanSerialIdentifier AS LoanTypeID," +
                          "L.LoanTypeCode,L.LoanTypeName,A.SubSector2Code,B.FullNames AS HRFullName,A.VoucherNo,A.LoanSerialNumber,CAST(DATE_FORMAT(A.LoanDate,'%d/%m/%Y') AS CHAR) AS LoanDate," +
                          "A.AppraisalPeriod,A.MemberNumber,A.LoanCycle,A.Age,A.RequestedAmount,A.TotalOwnShares,A.CommittedShares,A.PurposeForLoan,A.LoanStatus,A.LoanType,A.ClassCode," +
                          "A.CreditAccount,A.AppraiseUser,A.ApproveUser,A.VerifyUser,CAST(DATE_FORMAT(A.VerifyDate,'%d/%m/%Y') AS CHAR) AS VerifyDate,A.Verified,A.BankInstallment,A.RepayFormular,A.PostUser,A.LnIntrust,A.PayEFT," +
                          "A.InsuranceFactor,A.PaymentMode,A.ViolationReason,A.UpFrontCharges,A.IntAdjusted,A.IntTypeAdjusted,A.FormularAdjusted,A.RequestedRepayAmt,A.HRRepayAmt," +
                          "A.HRApproved,A.EditedAfterHR,A.BranchCode,A.OnlineApplicationNo,A.OnlineApplicationDBName,A.MemberAcceptance,A.MemberAcceptanceComments,CAST(DATE_FORMAT(A.MemberAcceptanceDate,'%d/%m/%Y') AS CHAR) AS MemberAcceptanceDate,A.HRComments,A.HRResponse," +
                          "CAST(DATE_FORMAT(A.HRResponseDate,'%d/%m/%Y') AS CHAR) AS HRResponseDate,A.HRUserID " +
                          "FROM " + DBName + ".LoanAppraisals A LEFT JOIN Main.LoanTypes L ON LEFT(A.LoanSerialNumber,1)=L.LoanSerialIdentifier " +
                          "LEFT JOIN Main.ExternalUsers B ON A.HRUserID=B.UserID " +
                          "LEFT JOIN " + DBName + ".ApprovedLoans P ON A.LoanSerialNumber=P.LoanSerialNumber " +
                          "LEFT JOIN " + DBName + ".RejectedLoans R ON A.LoanSerialNumber=R.LoanSerialNumber WHERE A.LoanSerialNumber IS NOT NULL ";
            }
            else
            {
                // Summary mode replaces the detailed-only columns with '' or NULL constants under
                // the same aliases, and drops the ExternalUsers join. The mapping loop therefore
                // still finds every column, and those properties come out as "".
                strSQL = "SELECT CAST(DATE_FORMAT(R.DateOfRejection,'%d/%m/%Y') AS CHAR) AS DateOfRejection,R.ReasonStatement," +
                          "CAST(DATE_FORMAT(P.DateOfApproval,'%d/%m/%Y') AS CHAR) AS DateOfApproval,P.ApprovedAmount,L.Percentage AS IntRate,L.LoanSerialIdentifier AS LoanTypeID," +
                          "L.LoanTypeCode,L.LoanTypeName,'' AS SubSector2Code,'' AS HRFullName,A.VoucherNo,A.LoanSerialNumber,CAST(DATE_FORMAT(A.LoanDate,'%d/%m/%Y') AS CHAR) AS LoanDate," +
                          "A.AppraisalPeriod,A.MemberNumber,A.LoanCycle,A.Age,A.RequestedAmount,A.TotalOwnShares,A.CommittedShares,A.PurposeForLoan,A.LoanStatus,A.LoanType,A.ClassCode," +
                          "A.CreditAccount,A.AppraiseUser,A.ApproveUser,A.VerifyUser,CAST(DATE_FORMAT(A.VerifyDate,'%d/%m/%Y') AS CHAR) AS VerifyDate,A.Verified,A.BankInstallment,A.RepayFormular,A.PostUser,A.LnIntrust,A.PayEFT," +
                          "A.InsuranceFactor,A.PaymentMode,A.ViolationReason,A.UpFrontCharges,A.IntAdjusted,A.IntTypeAdjusted,A.FormularAdjusted,A.RequestedRepayAmt,A.HRRepayAmt," +
                          "A.HRApproved,A.EditedAfterHR,A.BranchCode,'' AS OnlineApplicationNo,'' AS OnlineApplicationDBName,'' AS MemberAcceptance,'' AS MemberAcceptanceComments,NULL AS MemberAcceptanceDate,'' AS HRComments,'' AS HRResponse," +
                          "NULL AS HRResponseDate,'' AS HRUserID " +
                          "FROM " + DBName + ".LoanAppraisals A LEFT JOIN Main.LoanTypes L ON LEFT(A.LoanSerialNumber,1)=L.LoanSerialIdentifier " +
                          "LEFT JOIN " + DBName + ".ApprovedLoans P ON A.LoanSerialNumber=P.LoanSerialNumber " +
                          "LEFT JOIN " + DBName + ".RejectedLoans R ON A.LoanSerialNumber=R.LoanSerialNumber WHERE A.LoanSerialNumber IS NOT NULL ";
            }

            // The base query already ends with a WHERE condition that always applies, so each
            // filter can simply append an AND clause. Blank, whitespace or null arguments add
            // nothing.
            if (!Utils.StringIsNullOrWhiteSpace(loanSerialNumber))
            {
                strSQL += " AND A.LoanSerialNumber='" + Utils.ReplaceChars(loanSerialNumber) + "' ";
            }
            if (!Utils.StringIsNullOrWhiteSpace(onlineApplicationNo))
            {
                strSQL += " AND A.OnlineApplicationNo='" + Utils.ReplaceChars(onlineApplicationNo) + "' ";
            }
            // Matches the first character of the serial, the same rule the LoanTypes join uses.
            // For example, lnPrefix "X" selects every serial starting with X.
            if (!Utils.StringIsNullOrWhiteSpace(lnPrefix))
            {
                strSQL += " AND LEFT(A.LoanSerialNumber,1)='" + Utils.ReplaceChars(lnPrefix) + "'";
            }
            if (!Utils.StringIsNullOrWhiteSpace(lnStatus))
            {
                strSQL += " AND A.LoanStatus='" + Utils.ReplaceChars(lnStatus) + "'";
            }
            // memberNo defaults to "", which is blank, so callers that omit it get no member
            // filter.
            if (!Utils.StringIsNullOrWhiteSpace(memberNo))
            {
                strSQL += " AND A.MemberNumber='" + Utils.ReplaceChars(memberNo) + "'";
            }
            // The using block disposes the DataTable after all rows have been copied into objects.
            // The returned list depends only on those copies, not on the table.
            using (DataTable vtbl = mDAL.GetRecordsAsDataTable(strSQL))
            {
                // The list is empty, not null, when the query returns no rows.
                List<LoanAppraisals> Items = new List<LoanAppraisals>();

                foreach (DataRow row in vtbl.Rows)
                {
                    LoanAppraisals Item = new LoanAppraisals();
                    // Each column follows the same pattern: DBNull becomes "" for strings or 0 for
                    // numbers before conversion, so no property is left null.
                    Item.VoucherNo = Convert.ToString(row["VoucherNo"] == System.DBNull.Value ? "" : row["VoucherNo"]);
                    Item.SubSector2Code = Convert.ToString(row["SubSector2Code"] == System.DBNull.Value ? "" : row["SubSector2Code"]);
                    Item.LoanSerialNumber = Convert.ToString(row["LoanSerialNumber"] == System.DBNull.Value ? "" : row["LoanSerialNumber"]);
                    Item.LoanDate = Convert.ToString(row["LoanDate"] == System.DBNull.Value ? "" : row["LoanDate"]);
                    Item.AppraisalPeriod = Convert.ToString(row["AppraisalPeriod"] == System.DBNull.Value ? "" : row["AppraisalPeriod"]);
                    Item.MemberNumber = Convert.ToString(row["MemberNumber"] == System.DBNull.Value ? "" : row["MemberNumber"]);
                    Item.LoanCycle = Convert.ToString(row["LoanCycle"] == System.DBNull.Value ? "" : row["LoanCycle"]);
                    // Where the fallback is the string "0", Convert.ToInt32 parses it to 0. A
                    // non-null column is converted from whatever type the DAL returned.
                    Item.Age = Convert.ToInt32(row["Age"] == System.DBNull.Value ? "0" : row["Age"]);
                    Item.RequestedAmount = Convert.ToDecimal(row["RequestedAmount"] == System.DBNull.Value ? 0 : row["RequestedAmount"]);
                    Item.TotalOwnShares = Convert.ToDecimal(row["TotalOwnShares"] == System.DBNull.Value ? 0 : row["TotalOwnShares"]);
                    Item.CommittedShares = Convert.ToDecimal(row["CommittedShares"] == System.DBNull.Value ? 0 : row["CommittedShares"]);
                    Item.PurposeForLoan = Convert.ToString(row["PurposeForLoan"] == System.DBNull.Value ? "" : row["PurposeForLoan"]);
                    Item.LoanStatus = Convert.ToString(row["LoanStatus"] == System.DBNull.Value ? "" : row["LoanStatus"]);
                    Item.LoanType = Convert.ToString(row["LoanType"] == System.DBNull.Value ? "" : row["LoanType"]);
                    Item.ClassCode = Convert.ToString(row["ClassCode"] == System.DBNull.Value ? "" : row["ClassCode"]);
                    Item.CreditAccount = Convert.ToString(row["CreditAccount"] == System.DBNull.Value ? "" : row["CreditAccount"]);
                    Item.AppraiseUser = Convert.ToString(row["AppraiseUser"] == System.DBNull.Value ? "" : row["AppraiseUser"]);
                    Item.ApproveUser = Convert.ToString(row["ApproveUser"] == System.DBNull.Value ? "" : row["ApproveUser"]);
                    Item.VerifyUser = Convert.ToString(row["VerifyUser"] == System.DBNull.Value ? "" : row["VerifyUser"]);
                    Item.VerifyDate = Convert.ToString(row["VerifyDate"] == System.DBNull.Value ? "" : row["VerifyDate"]);
                    // Replaces a whitespace-only date string with "", so callers can test the
                    // value for emptiness alone.
                    if (Utils.StringIsNullOrWhiteSpace(Item.VerifyDate))
                    {
                        Item.VerifyDate = "";
                    }
                    Item.Verified = Convert.ToString(row["Verified"] == System.DBNull.Value ? "" : row["Verified"]);
                    Item.BankInstallment = Convert.ToDecimal(row["BankInstallment"] == System.DBNull.Value ? 0 : row["BankInstallment"]);
                    Item.RepayFormular = Convert.ToString(row["RepayFormular"] == System.DBNull.Value ? "" : row["RepayFormular"]);
                    Item.PostUser = Convert.ToString(row["PostUser"] == System.DBNull.Value ? "" : row["PostUser"]);
                    Item.LnIntrust = Convert.ToString(row["LnIntrust"] == System.DBNull.Value ? "" : row["LnIntrust"]);
                    Item.PayEFT = Convert.ToString(row["PayEFT"] == System.DBNull.Value ? "" : row["PayEFT"]);
                    Item.InsuranceFactor = Convert.ToString(row["InsuranceFactor"] == System.DBNull.Value ? "" : row["InsuranceFactor"]);
                    Item.PaymentMode = Convert.ToString(row["PaymentMode"] == System.DBNull.Value ? "" : row["PaymentMode"]);
                    Item.ViolationReason = Convert.ToString(row["ViolationReason"] == System.DBNull.Value ? "" : row["ViolationReason"]);
                    Item.UpFrontCharges = Convert.ToDecimal(row["UpFrontCharges"] == System.DBNull.Value ? 0 : row["UpFrontCharges"]);
                    Item.IntAdjusted = Convert.ToString(row["IntAdjusted"] == System.DBNull.Value ? "" : row["IntAdjusted"]);
                    Item.IntTypeAdjusted = Convert.ToString(row["IntTypeAdjusted"] == System.DBNull.Value ? "" : row["IntTypeAdjusted"]);
                    Item.FormularAdjusted = Convert.ToString(row["FormularAdjusted"] == System.DBNull.Value ? "" : row["FormularAdjusted"]);
                    Item.RequestedRepayAmt = Convert.ToDecimal(row["RequestedRepayAmt"] == System.DBNull.Value ? 0 : row["RequestedRepayAmt"]);
                    Item.HRRepayAmt = Convert.ToDecimal(row["HRRepayAmt"] == System.DBNull.Value ? 0 : row["HRRepayAmt"]);
                    Item.HRApproved = Convert.ToString(row["HRApproved"] == System.DBNull.Value ? "" : row["HRApproved"]);
                    Item.EditedAfterHR = Convert.ToString(row["EditedAfterHR"] == System.DBNull.Value ? "" : row["EditedAfterHR"]);
                    Item.BranchCode = Convert.ToString(row["BranchCode"] == System.DBNull.Value ? "" : row["BranchCode"]);
                    Item.OnlineApplicationNo = Convert.ToString(row["OnlineApplicationNo"] == System.DBNull.Value ? "" : row["OnlineApplicationNo"]);
                    Item.OnlineApplicationDBName = Convert.ToString(row["OnlineApplicationDBName"] == System.DBNull.Value ? "" : row["OnlineApplicationDBName"]);
                    Item.MemberAcceptance = Convert.ToString(row["MemberAcceptance"] == System.DBNull.Value ? "" : row["MemberAcceptance"]);
                    Item.MemberAcceptanceComments = Convert.ToString(row["MemberAcceptanceComments"] == System.DBNull.Value ? "" : row["MemberAcceptanceComments"]);
                    Item.MemberAcceptanceDate = Convert.ToString(row["MemberAcceptanceDate"] == System.DBNull.Value ? "" : row["MemberAcceptanceDate"]);
                    Item.HRComments = Convert.ToString(row["HRComments"] == System.DBNull.Value ? "" : row["HRComments"]);
                    Item.HRResponse = Convert.ToString(row["HRResponse"] == System.DBNull.Value ? "" : row["HRResponse"]);
                    Item.HRResponseDate = Convert.ToString(row["HRResponseDate"] == System.DBNull.Value ? "" : row["HRResponseDate"]);
                    Item.HRUserID = Convert.ToString(row["HRUserID"] == System.DBNull.Value ? "" : row["HRUserID"]);
                    // In summary mode this is the '' constant, so HRFullName is "".
                    Item.HRFullName = Convert.ToString(row["HRFullName"] == System.DBNull.Value ? "" : row["HRFullName"]);

                    Item.LoanTypeID = Convert.ToString(row["LoanTypeID"] == System.DBNull.Value ? "" : row["LoanTypeID"]);
                    Item.LoanTypeCode = Convert.ToString(row["LoanTypeCode"] == System.DBNull.Value ? "" : row["LoanTypeCode"]);
                    Item.LoanTypeName = Convert.ToString(row["LoanTypeName"] == System.DBNull.Value ? "" : row["LoanTypeName"]);
                    // The fallback "0" is parsed to 0m. A null rate occurs when the LoanTypes join
                    // found no match.
                    Item.InterestRate = Convert.ToDecimal(row["IntRate"] == System.DBNull.Value ? "0" : row["IntRate"]);
                    Item.ApprovedAmount = Convert.ToDecimal(row["ApprovedAmount"] == System.DBNull.Value ? 0 : row["ApprovedAmount"]);
                    Item.DateOfApproval = Convert.ToString(row["DateOfApproval"] == System.DBNull.Value ? "" : row["DateOfApproval"]);
                    Item.DateOfRejection = Convert.ToString(row["DateOfRejection"] == System.DBNull.Value ? "" : row["DateOfRejection"]);
                    Item.RejectionReason = Convert.ToString(row["ReasonStatement"] == System.DBNull.Value ? "" : row["ReasonStatement"]);

                    // Rows are added in the order the query returns them; the SQL has no ORDER BY.
                    Items.Add(Item);
                }
                return Items;
            }
        }

        /// <summary>
        /// Builds one INSERT from the current property values and returns the int from
        /// mDAL.ExecuteQuery. Each value line must stay in the same position as its column in the
        /// list above it. For example, the Ixberix layout pairs 38 columns with 38 values, and the
        /// other layout pairs 47 with 47.
        /// </summary>
        public int SaveAsNew(DAL mDAL, string DBName)
        {
            string strSQL = "";
            // The Ixberix layout omits SubSector2Code and all online, member-acceptance and HR
            // columns, and adds SectorDescCode instead.
            if (Utils.bolIsSaccoIxberix == true)
            {
                // The column order here fixes the order of the value lines that follow. Adding or
                // removing a column means changing both lists at the same place.
                strSQL = "INSERT INTO " + DBName + ".LoanAppraisals(VoucherNo,LoanSerialNumber,LoanDate,AppraisalPeriod,MemberNumber,LoanCycle,Age,RequestedAmount,TotalOwnShares,CommittedShares,PurposeForLoan,LoanStatus," +
                     "LoanType,ClassCode,CreditAccount,AppraiseUser,ApproveUser,VerifyUser,VerifyDate,Verified,BankInstallment,RepayFormular,PostUser,LnIntrust,PayEFT," +
                     "InsuranceFactor,PaymentMode,ViolationReason,UpFrontCharges,IntAdjusted,IntTypeAdjusted,FormularAdjusted,RequestedRepayAmt,HRRepayAmt," +
                     "HRApproved,EditedAfterHR,BranchCode,SectorDescCode)VALUES(";

                // Every value line ends in a comma except the last, which closes the VALUES list
                // with ")".
                strSQL += string.IsNullOrWhiteSpace(VoucherNo) ? "NULL," : "'" + Utils.ReplaceChars(VoucherNo) + "',";
                strSQL += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',";
                // A blank LoanDate lets the database supply today's date instead of NULL.
                strSQL += string.IsNullOrWhiteSpace(LoanDate) ? "CURRENT_DATE()," : "'" + Utils.ReplaceChars(LoanDate) + "',";
                strSQL += string.IsNullOrWhiteSpace(AppraisalPeriod) ? "NULL," : "'" + Utils.ReplaceChars(AppraisalPeriod) + "',";
                strSQL += string.IsNullOrWhiteSpace(MemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(MemberNumber) + "',";
                strSQL += string.IsNullOrWhiteSpace(LoanCycle) ? "NULL," : "'" + Utils.ReplaceChars(LoanCycle) + "',";
                // Numeric properties are always quoted strings with no NULL branch; for example,
                // RequestedAmount 0 is written as '0'.
                strSQL += "'" + Utils.ReplaceChars(Age.ToString()) + "',";
                strSQL += "'" + Utils.ReplaceChars(RequestedAmount.ToString()) + "',";
                strSQL += "'" + Utils.ReplaceChars(TotalOwnShares.ToString()) + "',";
                strSQL += "'" + Utils.ReplaceChars(CommittedShares.ToString()) + "',";
                // PurposeForLoan and ViolationReason fall back to an empty string literal rather
                // than NULL.
                strSQL += string.IsNullOrWhiteSpace(PurposeForLoan) ? "''," : "'" + Utils.ReplaceChars(PurposeForLoan) + "',";
                strSQL += string.IsNullOrWhiteSpace(LoanStatus) ? "NULL," : "'" + Utils.ReplaceChars(LoanStatus) + "',";
                strSQL += string.IsNullOrWhiteSpace(LoanType) ? "NULL," : "'" + Utils.ReplaceChars(LoanType) + "',";
                strSQL += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
                strSQL += string.IsNullOrWhiteSpace(CreditAccount) ? "NULL," : "'" + Utils.ReplaceChars(CreditAccount) + "',";
                strSQL += string.IsNullOrWhiteSpace(AppraiseUser) ? "NULL," : "'" + Utils.ReplaceChars(AppraiseUser) + "',";
                strSQL += string.IsNullOrWhiteSpace(ApproveUser) ? "NULL," : "'" + Utils.ReplaceChars(ApproveUser) + "',";
                strSQL += string.IsNullOrWhiteSpace(VerifyUser) ? "NULL," : "'" + Utils.ReplaceChars(VerifyUser) + "',";
                strSQL += string.IsNullOrWhiteSpace(VerifyDate) ? "NULL," : "'" + Utils.ReplaceChars(VerifyDate) + "',";
                strSQL += string.IsNullOrWhiteSpace(Verified) ? "NULL," : "'" + Utils.ReplaceChars(Verified) + "',";
                strSQL += "'" + Utils.ReplaceChars(BankInstallment.ToString()) + "',";
                strSQL += string.IsNullOrWhiteSpace(RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(RepayFormular) + "',";
                strSQL += string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',";
                strSQL += string.IsNullOrWhiteSpace(LnIntrust) ? "NULL," : "'" + Utils.ReplaceChars(LnIntrust) + "',";
                strSQL += string.IsNullOrWhiteSpace(PayEFT) ? "NULL," : "'" + Utils.ReplaceChars(PayEFT) + "',";
                strSQL += string.IsNullOrWhiteSpace(InsuranceFactor) ? "NULL," : "'" + Utils.ReplaceChars(InsuranceFactor) + "',";
                strSQL += string.IsNullOrWhiteSpace(PaymentMode) ? "NULL," : "'" + Utils.ReplaceChars(PaymentMode) + "',";
                strSQL += string.IsNullOrWhiteSpace(ViolationReason) ? "''," : "'" + Utils.ReplaceChars(ViolationReason) + "',";
                strSQL += "'" + Utils.ReplaceChars(UpFrontCharges.ToString()) + "',";
                strSQL += string.IsNullOrWhiteSpace(IntAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(IntAdjusted) + "',";
                strSQL += string.IsNullOrWhiteSpace(IntTypeAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(IntTypeAdjusted) + "',";
                strSQL += string.IsNullOrWhiteSpace(FormularAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(FormularAdjusted) + "',";
                strSQL += "'" + Utils.ReplaceChars(RequestedRepayAmt.ToString()) + "',";
                strSQL += "'" + Utils.ReplaceChars(HRRepayAmt.ToString()) + "',";
                strSQL += string.IsNullOrWhiteSpace(HRApproved) ? "NULL," : "'" + Utils.ReplaceChars(HRApproved) + "',";
                strSQL += string.IsNullOrWhiteSpace(EditedAfterHR) ? "NULL," : "'" + Utils.ReplaceChars(EditedAfterHR) + "',";
                strSQL += string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',";
                // SectorDescCode is a local that is always "", so the next line always writes NULL
                // into that column.
                string SectorDescCode = "";
                // As the final value, this line closes the VALUES list with ")" instead of a
                // comma.
                strSQL += string.IsNullOrWhiteSpace(SectorDescCode) ? "NULL)" : "'" + Utils.ReplaceChars(SectorDescCode) + "')";
            }
            else
            {
                // This layout writes SubSector2Code and the nine online, member-acceptance and HR
                // columns. It has no SectorDescCode.
                strSQL = "INSERT INTO " + DBName + ".LoanAppraisals(VoucherNo,SubSector2Code,LoanSerialNumber,LoanDate,AppraisalPeriod,MemberNumber,LoanCycle,Age,RequestedAmount,TotalOwnShares,CommittedShares,PurposeForLoan,LoanStatus," +
                     "LoanType,ClassCode,CreditAccount,AppraiseUser,ApproveUser,VerifyUser,VerifyDate,Verified,BankInstallment,RepayFormular,PostUser,LnIntrust,PayEFT," +
                     "InsuranceFactor,PaymentMode,ViolationReason,UpFrontCharges,IntAdjusted,IntTypeAdjusted,FormularAdjusted,RequestedRepayAmt,HRRepayAmt," +
                     "HRApproved,EditedAfterHR,BranchCode,OnlineApplicationNo,OnlineApplicationDBName,MemberAcceptance,MemberAcceptanceComments,MemberAcceptanceDate,HRComments,HRResponse,HRResponseDate,HRUserID)VALUES(";

                strSQL += string.IsNullOrWhiteSpace(VoucherNo) ? "NULL," : "'" + Utils.ReplaceChars(VoucherNo) + "',";
                // Sits in second position to match SubSector2Code in this column list.
                strSQL += string.IsNullOrWhiteSpace(SubSector2Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector2Code) + "',";
                strSQL += string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',";
                strSQL += string.IsNullOrWhiteSpace(LoanDate) ? "CURRENT_DATE()," : "'" + Utils.ReplaceChars(LoanDate) + "',";
                strSQL += string.IsNullOrWhiteSpace(AppraisalPeriod) ? "NULL," : "'" + Utils.ReplaceChars(AppraisalPeriod) + "',";
                strSQL += string.IsNullOrWhiteSpace(MemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(MemberNumber) + "',";
                strSQL += string.IsNullOrWhiteSpace(LoanCycle) ? "NULL," : "'" + Utils.ReplaceChars(LoanCycle) + "',";
                strSQL += "'" + Utils.ReplaceChars(Age.ToString()) + "',";
                strSQL += "'" + Utils.ReplaceChars(RequestedAmount.ToString()) + "',";
                strSQL += "'" + Utils.ReplaceChars(TotalOwnShares.ToString()) + "',";
                strSQL += "'" + Utils.ReplaceChars(CommittedShares.ToString()) + "',";
                strSQL += string.IsNullOrWhiteSpace(PurposeForLoan) ? "''," : "'" + Utils.ReplaceChars(PurposeForLoan) + "',";
                strSQL += string.IsNullOrWhiteSpace(LoanStatus) ? "NULL," : "'" + Utils.ReplaceChars(LoanStatus) + "',";
                strSQL += string.IsNullOrWhiteSpace(LoanType) ? "NULL," : "'" + Utils.ReplaceChars(LoanType) + "',";
                strSQL += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
                strSQL += string.IsNullOrWhiteSpace(CreditAccount) ? "NULL," : "'" + Utils.ReplaceChars(CreditAccount) + "',";
                strSQL += string.IsNullOrWhiteSpace(AppraiseUser) ? "NULL," : "'" + Utils.ReplaceChars(AppraiseUser) + "',";
                strSQL += string.IsNullOrWhiteSpace(ApproveUser) ? "NULL," : "'" + Utils.ReplaceChars(ApproveUser) + "',";
                strSQL += string.IsNullOrWhiteSpace(VerifyUser) ? "NULL," : "'" + Utils.ReplaceChars(VerifyUser) + "',";
                strSQL += string.IsNullOrWhiteSpace(VerifyDate) ? "NULL," : "'" + Utils.ReplaceChars(VerifyDate) + "',";
                strSQL += string.IsNullOrWhiteSpace(Verified) ? "NULL," : "'" + Utils.ReplaceChars(Verified) + "',";
                strSQL += "'" + Utils.ReplaceChars(BankInstallment.ToString()) + "',";
                strSQL += string.IsNullOrWhiteSpace(RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(RepayFormular) + "',";
                strSQL += string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',";
                strSQL += string.IsNullOrWhiteSpace(LnIntrust) ? "NULL," : "'" + Utils.ReplaceChars(LnIntrust) + "',";
                strSQL += string.IsNullOrWhiteSpace(PayEFT) ? "NULL," : "'" + Utils.ReplaceChars(PayEFT) + "',";
                strSQL += string.IsNullOrWhiteSpace(InsuranceFactor) ? "NULL," : "'" + Utils.ReplaceChars(InsuranceFactor) + "',";
                strSQL += string.IsNullOrWhiteSpace(PaymentMode) ? "NULL," : "'" + Utils.ReplaceChars(PaymentMode) + "',";
                strSQL += string.IsNullOrWhiteSpace(ViolationReason) ? "''," : "'" + Utils.ReplaceChars(ViolationReason) + "',";
                strSQL += "'" + Utils.ReplaceChars(UpFrontCharges.ToString()) + "',";
                strSQL += string.IsNullOrWhiteSpace(IntAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(IntAdjusted) + "',";
                strSQL += string.IsNullOrWhiteSpace(IntTypeAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(IntTypeAdjusted) + "',";
                strSQL += string.IsNullOrWhiteSpace(FormularAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(FormularAdjusted) + "',";
                strSQL += "'" + Utils.ReplaceChars(RequestedRepayAmt.ToString()) + "',";
                strSQL += "'" + Utils.ReplaceChars(HRRepayAmt.ToString()) + "',";
                strSQL += string.IsNullOrWhiteSpace(HRApproved) ? "NULL," : "'" + Utils.ReplaceChars(HRApproved) + "',";
                strSQL += string.IsNullOrWhiteSpace(EditedAfterHR) ? "NULL," : "'" + Utils.ReplaceChars(EditedAfterHR) + "',";
                strSQL += string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',";
                strSQL += string.IsNullOrWhiteSpace(OnlineApplicationNo) ? "NULL," : "'" + Utils.ReplaceChars(OnlineApplicationNo) + "',";
                strSQL += string.IsNullOrWhiteSpace(OnlineApplicationDBName) ? "NULL," : "'" + Utils.ReplaceChars(OnlineApplicationDBName) + "',";
                // MemberAcceptance and HRResponse default to 'Pending' when blank, so a new row
                // never holds NULL in those two columns through this path.
                strSQL += string.IsNullOrWhiteSpace(MemberAcceptance) ? "'Pending'," : "'" + Utils.ReplaceChars(MemberAcceptance) + "',";
                strSQL += string.IsNullOrWhiteSpace(MemberAcceptanceComments) ? "NULL," : "'" + Utils.ReplaceChars(MemberAcceptanceComments) + "',";
                strSQL += string.IsNullOrWhiteSpace(MemberAcceptanceDate) ? "NULL," : "'" + Utils.ReplaceChars(MemberAcceptanceDate) + "',";
                strSQL += string.IsNullOrWhiteSpace(HRComments) ? "NULL," : "'" + Utils.ReplaceChars(HRComments) + "',";
                strSQL += string.IsNullOrWhiteSpace(HRResponse) ? "'Pending'," : "'" + Utils.ReplaceChars(HRResponse) + "',";
                strSQL += string.IsNullOrWhiteSpace(HRResponseDate) ? "NULL," : "'" + Utils.ReplaceChars(HRResponseDate) + "',";
                // HRUserID is the last column, so its value closes the list with ")".
                strSQL += string.IsNullOrWhiteSpace(HRUserID) ? "NULL)" : "'" + Utils.ReplaceChars(HRUserID) + "')";
            }
            // Both layouts run through the same DAL call; any failure in the database is left to
            // mDAL.ExecuteQuery to report.
            return mDAL.ExecuteQuery(strSQL);
        }

        /// <summary>
        /// Rewrites every mapped column of the row whose serial equals the loanSerialNumber
        /// argument, using the current property values, and returns the int from mDAL.ExecuteQuery.
        /// Any blank string becomes NULL here, with no 'Pending', '' or CURRENT_DATE() defaults. An
        /// object loaded while GetDetailedData was false carries "" in SubSector2Code and the
        /// online and HR fields, so saving it through the non-Ixberix layout writes NULL into those
        /// columns.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string DBName, string loanSerialNumber)
        {
            string strSQL = "";
            // Uses the same layout switch as SaveAsNew. The two methods must agree on which
            // columns each layout has.
            if (Utils.bolIsSaccoIxberix == true)
            {
                strSQL += " UPDATE " + DBName + ".LoanAppraisals SET ";
                strSQL += "VoucherNo=" + (string.IsNullOrWhiteSpace(VoucherNo) ? "NULL," : "'" + Utils.ReplaceChars(VoucherNo) + "',");
                strSQL += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
                // Unlike the insert, a blank LoanDate is set to NULL rather than to the current
                // date.
                strSQL += "LoanDate=" + (string.IsNullOrWhiteSpace(LoanDate) ? "NULL," : "'" + Utils.ReplaceChars(LoanDate) + "',");
                strSQL += "AppraisalPeriod=" + (string.IsNullOrWhiteSpace(AppraisalPeriod) ? "NULL," : "'" + Utils.ReplaceChars(AppraisalPeriod) + "',");
                strSQL += "MemberNumber=" + (string.IsNullOrWhiteSpace(MemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(MemberNumber) + "',");
                strSQL += "LoanCycle=" + (string.IsNullOrWhiteSpace(LoanCycle) ? "NULL," : "'" + Utils.ReplaceChars(LoanCycle) + "',");
                // Age is passed to Utils.ReplaceChars directly rather than through ToString(), and
                // the result is quoted like the other numbers.
                strSQL += "Age='" + Utils.ReplaceChars(Age) + "',";
                strSQL += "RequestedAmount='" + Utils.ReplaceChars(RequestedAmount.ToString()) + "',";
                strSQL += "TotalOwnShares='" + Utils.ReplaceChars(TotalOwnShares.ToString()) + "',";
                strSQL += "CommittedShares='" + Utils.ReplaceChars(CommittedShares.ToString()) + "',";
                // On edit, a blank PurposeForLoan becomes NULL, not the '' used on insert.
                strSQL += "PurposeForLoan=" + (string.IsNullOrWhiteSpace(PurposeForLoan) ? "NULL," : "'" + Utils.ReplaceChars(PurposeForLoan) + "',");
                strSQL += "LoanStatus=" + (string.IsNullOrWhiteSpace(LoanStatus) ? "NULL," : "'" + Utils.ReplaceChars(LoanStatus) + "',");
                strSQL += "LoanType=" + (string.IsNullOrWhiteSpace(LoanType) ? "NULL," : "'" + Utils.ReplaceChars(LoanType) + "',");
                strSQL += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
                strSQL += "CreditAccount=" + (string.IsNullOrWhiteSpace(CreditAccount) ? "NULL," : "'" + Utils.ReplaceChars(CreditAccount) + "',");
                strSQL += "AppraiseUser=" + (string.IsNullOrWhiteSpace(AppraiseUser) ? "NULL," : "'" + Utils.ReplaceChars(AppraiseUser) + "',");
                strSQL += "ApproveUser=" + (string.IsNullOrWhiteSpace(ApproveUser) ? "NULL," : "'" + Utils.ReplaceChars(ApproveUser) + "',");
                strSQL += "VerifyUser=" + (string.IsNullOrWhiteSpace(VerifyUser) ? "NULL," : "'" + Utils.ReplaceChars(VerifyUser) + "',");
                strSQL += "VerifyDate=" + (string.IsNullOrWhiteSpace(VerifyDate) ? "NULL," : "'" + Utils.ReplaceChars(VerifyDate) + "',");
                strSQL += "Verified=" + (string.IsNullOrWhiteSpace(Verified) ? "NULL," : "'" + Utils.ReplaceChars(Verified) + "',");
                strSQL += "BankInstallment='" + Utils.ReplaceChars(BankInstallment.ToString()) + "',";
                strSQL += "RepayFormular=" + (string.IsNullOrWhiteSpace(RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(RepayFormular) + "',");
                strSQL += "PostUser=" + (string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',");
                strSQL += "LnIntrust=" + (string.IsNullOrWhiteSpace(LnIntrust) ? "NULL," : "'" + Utils.ReplaceChars(LnIntrust) + "',");
                strSQL += "PayEFT=" + (string.IsNullOrWhiteSpace(PayEFT) ? "NULL," : "'" + Utils.ReplaceChars(PayEFT) + "',");
                strSQL += "InsuranceFactor=" + (string.IsNullOrWhiteSpace(InsuranceFactor) ? "NULL," : "'" + Utils.ReplaceChars(InsuranceFactor) + "',");
                strSQL += "PaymentMode=" + (string.IsNullOrWhiteSpace(PaymentMode) ? "NULL," : "'" + Utils.ReplaceChars(PaymentMode) + "',");
                strSQL += "ViolationReason=" + (string.IsNullOrWhiteSpace(ViolationReason) ? "NULL," : "'" + Utils.ReplaceChars(ViolationReason) + "',");
                strSQL += "UpFrontCharges='" + Utils.ReplaceChars(UpFrontCharges.ToString()) + "',";
                strSQL += "IntAdjusted=" + (string.IsNullOrWhiteSpace(IntAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(IntAdjusted) + "',");
                strSQL += "IntTypeAdjusted=" + (string.IsNullOrWhiteSpace(IntTypeAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(IntTypeAdjusted) + "',");
                strSQL += "FormularAdjusted=" + (string.IsNullOrWhiteSpace(FormularAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(FormularAdjusted) + "',");
                strSQL += "RequestedRepayAmt='" + Utils.ReplaceChars(RequestedRepayAmt.ToString()) + "',";
                strSQL += "HRRepayAmt='" + Utils.ReplaceChars(HRRepayAmt.ToString()) + "',";
                strSQL += "HRApproved=" + (string.IsNullOrWhiteSpace(HRApproved) ? "NULL," : "'" + Utils.ReplaceChars(HRApproved) + "',");
                strSQL += "EditedAfterHR=" + (string.IsNullOrWhiteSpace(EditedAfterHR) ? "NULL," : "'" + Utils.ReplaceChars(EditedAfterHR) + "',");
                strSQL += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
                // Always "", so every Ixberix edit sets SectorDescCode to NULL.
                string SectorDescCode = "";
                // As the last SET item this has no trailing comma, because the WHERE clause
                // follows directly.
                strSQL += "SectorDescCode=" + (string.IsNullOrWhiteSpace(SectorDescCode) ? "NULL" : "'" + Utils.ReplaceChars(SectorDescCode) + "'");
                // The row is located by the argument, not by the LoanSerialNumber property.
                // Setting the property to a different value therefore changes the row's serial. An
                // empty argument compares LoanSerialNumber against ''.
                strSQL += " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(loanSerialNumber) + "'";
            }
            else
            {
                // The leading space in this string has no effect on the statement; the SET list
                // that follows must end without a comma before WHERE.
                strSQL += " UPDATE " + DBName + ".LoanAppraisals SET ";
                strSQL += "VoucherNo=" + (string.IsNullOrWhiteSpace(VoucherNo) ? "NULL," : "'" + Utils.ReplaceChars(VoucherNo) + "',");
                // Written only in this layout, matching the non-Ixberix insert.
                strSQL += "SubSector2Code=" + (string.IsNullOrWhiteSpace(SubSector2Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector2Code) + "',");
                strSQL += "LoanSerialNumber=" + (string.IsNullOrWhiteSpace(LoanSerialNumber) ? "NULL," : "'" + Utils.ReplaceChars(LoanSerialNumber) + "',");
                strSQL += "LoanDate=" + (string.IsNullOrWhiteSpace(LoanDate) ? "NULL," : "'" + Utils.ReplaceChars(LoanDate) + "',");
                strSQL += "AppraisalPeriod=" + (string.IsNullOrWhiteSpace(AppraisalPeriod) ? "NULL," : "'" + Utils.ReplaceChars(AppraisalPeriod) + "',");
                strSQL += "MemberNumber=" + (string.IsNullOrWhiteSpace(MemberNumber) ? "NULL," : "'" + Utils.ReplaceChars(MemberNumber) + "',");
                strSQL += "LoanCycle=" + (string.IsNullOrWhiteSpace(LoanCycle) ? "NULL," : "'" + Utils.ReplaceChars(LoanCycle) + "',");
                strSQL += "Age='" + Utils.ReplaceChars(Age) + "',";
                strSQL += "RequestedAmount='" + Utils.ReplaceChars(RequestedAmount.ToString()) + "',";
                strSQL += "TotalOwnShares='" + Utils.ReplaceChars(TotalOwnShares.ToString()) + "',";
                strSQL += "CommittedShares='" + Utils.ReplaceChars(CommittedShares.ToString()) + "',";
                strSQL += "PurposeForLoan=" + (string.IsNullOrWhiteSpace(PurposeForLoan) ? "NULL," : "'" + Utils.ReplaceChars(PurposeForLoan) + "',");
                strSQL += "LoanStatus=" + (string.IsNullOrWhiteSpace(LoanStatus) ? "NULL," : "'" + Utils.ReplaceChars(LoanStatus) + "',");
                strSQL += "LoanType=" + (string.IsNullOrWhiteSpace(LoanType) ? "NULL," : "'" + Utils.ReplaceChars(LoanType) + "',");
                strSQL += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
                strSQL += "CreditAccount=" + (string.IsNullOrWhiteSpace(CreditAccount) ? "NULL," : "'" + Utils.ReplaceChars(CreditAccount) + "',");
                strSQL += "AppraiseUser=" + (string.IsNullOrWhiteSpace(AppraiseUser) ? "NULL," : "'" + Utils.ReplaceChars(AppraiseUser) + "',");
                strSQL += "ApproveUser=" + (string.IsNullOrWhiteSpace(ApproveUser) ? "NULL," : "'" + Utils.ReplaceChars(ApproveUser) + "',");
                strSQL += "VerifyUser=" + (string.IsNullOrWhiteSpace(VerifyUser) ? "NULL," : "'" + Utils.ReplaceChars(VerifyUser) + "',");
                strSQL += "VerifyDate=" + (string.IsNullOrWhiteSpace(VerifyDate) ? "NULL," : "'" + Utils.ReplaceChars(VerifyDate) + "',");
                strSQL += "Verified=" + (string.IsNullOrWhiteSpace(Verified) ? "NULL," : "'" + Utils.ReplaceChars(Verified) + "',");
                strSQL += "BankInstallment='" + Utils.ReplaceChars(BankInstallment.ToString()) + "',";
                strSQL += "RepayFormular=" + (string.IsNullOrWhiteSpace(RepayFormular) ? "NULL," : "'" + Utils.ReplaceChars(RepayFormular) + "',");
                strSQL += "PostUser=" + (string.IsNullOrWhiteSpace(PostUser) ? "NULL," : "'" + Utils.ReplaceChars(PostUser) + "',");
                strSQL += "LnIntrust=" + (string.IsNullOrWhiteSpace(LnIntrust) ? "NULL," : "'" + Utils.ReplaceChars(LnIntrust) + "',");
                strSQL += "PayEFT=" + (string.IsNullOrWhiteSpace(PayEFT) ? "NULL," : "'" + Utils.ReplaceChars(PayEFT) + "',");
                strSQL += "InsuranceFactor=" + (string.IsNullOrWhiteSpace(InsuranceFactor) ? "NULL," : "'" + Utils.ReplaceChars(InsuranceFactor) + "',");
                strSQL += "PaymentMode=" + (string.IsNullOrWhiteSpace(PaymentMode) ? "NULL," : "'" + Utils.ReplaceChars(PaymentMode) + "',");
                strSQL += "ViolationReason=" + (string.IsNullOrWhiteSpace(ViolationReason) ? "NULL," : "'" + Utils.ReplaceChars(ViolationReason) + "',");
                strSQL += "UpFrontCharges='" + Utils.ReplaceChars(UpFrontCharges.ToString()) + "',";
                strSQL += "IntAdjusted=" + (string.IsNullOrWhiteSpace(IntAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(IntAdjusted) + "',");
                strSQL += "IntTypeAdjusted=" + (string.IsNullOrWhiteSpace(IntTypeAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(IntTypeAdjusted) + "',");
                strSQL += "FormularAdjusted=" + (string.IsNullOrWhiteSpace(FormularAdjusted) ? "NULL," : "'" + Utils.ReplaceChars(FormularAdjusted) + "',");
                strSQL += "RequestedRepayAmt='" + Utils.ReplaceChars(RequestedRepayAmt.ToString()) + "',";
                strSQL += "HRRepayAmt='" + Utils.ReplaceChars(HRRepayAmt.ToString()) + "',";
                strSQL += "HRApproved=" + (string.IsNullOrWhiteSpace(HRApproved) ? "NULL," : "'" + Utils.ReplaceChars(HRApproved) + "',");
                strSQL += "EditedAfterHR=" + (string.IsNullOrWhiteSpace(EditedAfterHR) ? "NULL," : "'" + Utils.ReplaceChars(EditedAfterHR) + "',");
                strSQL += "BranchCode=" + (string.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
                strSQL += "OnlineApplicationNo=" + (string.IsNullOrWhiteSpace(OnlineApplicationNo) ? "NULL," : "'" + Utils.ReplaceChars(OnlineApplicationNo) + "',");
                strSQL += "OnlineApplicationDBName=" + (string.IsNullOrWhiteSpace(OnlineApplicationDBName) ? "NULL," : "'" + Utils.ReplaceChars(OnlineApplicationDBName) + "',");
                // On edit, a blank MemberAcceptance or HRResponse is stored as NULL, not 'Pending'
                // as on insert.
                strSQL += "MemberAcceptance=" + (string.IsNullOrWhiteSpace(MemberAcceptance) ? "NULL," : "'" + Utils.ReplaceChars(MemberAcceptance) + "',");
                strSQL += "MemberAcceptanceComments=" + (string.IsNullOrWhiteSpace(MemberAcceptanceComments) ? "NULL," : "'" + Utils.ReplaceChars(MemberAcceptanceComments) + "',");
                strSQL += "MemberAcceptanceDate=" + (string.IsNullOrWhiteSpace(MemberAcceptanceDate) ? "NULL," : "'" + Utils.ReplaceChars(MemberAcceptanceDate) + "',");
                strSQL += "HRComments=" + (string.IsNullOrWhiteSpace(HRComments) ? "NULL," : "'" + Utils.ReplaceChars(HRComments) + "',");
                strSQL += "HRResponse=" + (string.IsNullOrWhiteSpace(HRResponse) ? "NULL," : "'" + Utils.ReplaceChars(HRResponse) + "',");
                strSQL += "HRResponseDate=" + (string.IsNullOrWhiteSpace(HRResponseDate) ? "NULL," : "'" + Utils.ReplaceChars(HRResponseDate) + "',");
                // HRUserID is the final SET item, so its fallback is NULL with no comma.
                strSQL += "HRUserID=" + (string.IsNullOrWhiteSpace(HRUserID) ? "NULL" : "'" + Utils.ReplaceChars(HRUserID) + "'");
                // Uses the same lookup as the Ixberix branch: the argument selects the row, while
                // the property's value is what gets written.
                strSQL += " WHERE LoanSerialNumber ='" + Utils.ReplaceChars(loanSerialNumber) + "'";
            }
            // Both layouts share this single call. The returned int is passed back to the caller
            // unchanged.
            return mDAL.ExecuteQuery(strSQL);
        }
    }
}
