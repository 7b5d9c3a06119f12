/*
 * Maps loan application rows to objects and back, using SQL text built by string concatenation and
 * run through the DAL. The rows live in a table inside the database named by DBName, with lookups
 * in the Main schema. GetRecords joins each application to its loan type, its member, its manager,
 * two external users, its sub-sector and its offset rows, then fills one object per application.
 * SaveAsNew inserts the current property values as a new row. SaveAsEdit overwrites every stored
 * column of the row found by a given reference number. Blank strings become SQL NULL in both save
 * methods, with one exception on insert.
 */
using System;
using System.Data;
using System.Collections.Generic;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
  /// <summary>
  /// One instance holds one application row. Properties with private setters are filled only by
  /// GetRecords from joined tables or aggregates, and neither save method writes them.
  /// </summary>
  public class MemberLoanApplication
  {
    //MemberLoanApplication Properties
    public string LoanRefNo { get; set; }
    public string LoanTypeCode { get; set; }
    public string MemberNo { get; set; }
    /// <summary>
    /// Holds text, not a DateTime. GetRecords returns it as dd/mm/yyyy, and SaveAsEdit passes it
    /// through ConvertUserDateToMySQLIfUserDate before storing it.
    /// </summary>
    public string LoanDate { get; set; }
    /// <summary>
    /// The three amount and period values are value types, so both save methods always write them.
    /// A zero is stored as 0, never as NULL.
    /// </summary>
    public decimal RequestedAmount { get; set; }
    public int RepaymentPeriod { get; set; }
    public decimal RepaymentAmount { get; set; }
    public string ProcessStatus { get; set; }
    public string ProcessedBy { get; set; }
    public string ProcessedDate { get; set; }
    public string RejectionReason { get; set; }
    public string LoanPurpose { get; set; }
    public string Instructions { get; set; }
    public string LoanFormNo { get; set; }
    //Dynamic Properties
    public string LoanTypeName { get; private set; }
    public string MemberNames { get; private set; }

    /// <summary>
    /// SaveAsNew stores a blank value as an empty string, while SaveAsEdit stores it as NULL.
    /// Filters on this column see the two cases differently.
    /// </summary>
    public string ManagerApprovalStatus { get; set; }
    public string ManagerApprovalDate { get; set; }
    public string ManagerComments { get; set; }
    public string ManagerMemberNo { get; set; }

    public string ExternalUserID { get; set; }
    public string NorminatedExternalUserID { get; set; }
    public string ExternalUserFullNames { get; private set; }
    public string ManagerFullNames { get; private set; }
    public string NorminatedExternalUserFullNames { get; private set; }

    /// <summary>
    /// OffsetCount is the number of rows in MemberLoanApplicationOffset with this LoanRefNo, and
    /// OffsetTotal is the sum of their Amount. With no offset rows, COUNT gives 0 and SUM gives
    /// NULL, which GetRecords turns into 0.
    /// </summary>
    public int OffsetCount { get; private set; }
    public decimal OffsetTotal { get; private set; }

    public string SubSector2Code { get; set; }
    public string SubSector2Name { get; private set; }

    public string PaymentMode { get; set; }
    public string MobilePaymentType { get; set; }
    public string FOSAAccount { get; set; }
    public string ClassCode { get; set; }
    public string BankName { get; set; }
    public string BankAccountNo { get; set; }
    public string MobileNo { get; set; }

    public MemberLoanApplication()//Constructor
    {
    }

    // loanRefNo can be null, to retrieve everything
    public List<MemberLoanApplication> GetRecords(DAL mDAL, string DBName, string loanRefNo, string memberNo = null, string norminatedExternalUserID = null, string processStatus = null, string periodCode = null, string branchCode = null, string managerApprovalStatus = null, string lnTypeCode = "")
    {
      // The base condition A.LoanRefNo IS NOT NULL lets each optional filter below start with AND.
      // LEFT JOINs keep applications that have no loan type, member, manager, user, sub-sector or
      // offset. Names are built with CONCAT(Surname,' ',OtherNames), so surname X and other names
      // Y give "X Y". The whole name is NULL when either part is NULL, and it is then mapped to
      // "".
      string qryStr = "SELECT G.SubSector2Name,COUNT(H.LoanRefNo) AS OffsetCount,SUM(Amount) AS OffsetTotal,E.Fullnames AS ExternalUserFullNames,F.FullNames AS NorminatedExternalUserFullNames,CONCAT(D.Surname,' ',D.OtherNames) AS ManagerNames,CONCAT(C.Surname,' ',C.OtherNames) AS MemberNames,B.LoanTypeName,A.LoanRefNo,A.PaymentMode,A.MobilePaymentType,A.FOSAAccount,A.ClassCode,A.BankName,A.BankAccountNo,A.MobileNo,A.LoanTypeCode,A.MemberNo,CAST(DATE_FORMAT(A.LoanDate,'%d/%m/%Y') AS CHAR) AS LoanDate,A.RequestedAmount,A.RepaymentPeriod,A.RepaymentAmount,A.ProcessStatus,A.ProcessedBy,CAST(DATE_FORMAT(A.ProcessedDate,'%d/%m/%Y') AS CHAR) AS ProcessedDate,A.RejectionReason,A.LoanPurpose,A.Instructions,A.LoanFormNo,A.ManagerApprovalStatus,CAST(DATE_FORMAT(A.ManagerApprovalDate,'%d/%m/%Y') AS CHAR) AS ManagerApprovalDate,A.ManagerComments,A.ManagerMemberNo,A.ExternalUserID,A.NorminatedExternalUserID,A.SubSector2Code FROM " + DBName + ".MemberLoanApplication A LEFT JOIN Main.LoanTypes B ON A.LoanTypeCode=B.LoanTypeCode LEFT JOIN Main.MembersMasterFile C ON A.MemberNo=C.MemberNo LEFT JOIN Main.MembersMasterFile D ON A.ManagerMemberNo=D.MemberNo LEFT JOIN Main.ExternalUsers E ON A.ExternalUserID=E.UserID LEFT JOIN Main.ExternalUsers F ON A.NorminatedExternalUserID=F.UserID LEFT JOIN " + DBName + ".MemberLoanApplicationOffset H ON A.LoanRefNo=H.LoanRefNo LEFT JOIN Main.SASRASubSectors2 G ON A.SubSector2Code=G.SubSector2Code WHERE A.LoanRefNo IS NOT NULL ";
      // Each filter is added only when its argument is not blank. Passing null for everything
      // returns all applications; lnTypeCode defaults to "" for the same effect.
      if (!Utils.StringIsNullOrWhiteSpace(loanRefNo)) { qryStr += " AND A.LoanRefNo='" + Utils.ReplaceChars(loanRefNo) + "'"; }
      if (!Utils.StringIsNullOrWhiteSpace(memberNo)) { qryStr += " AND A.MemberNo='" + Utils.ReplaceChars(memberNo) + "'"; }
      if (!Utils.StringIsNullOrWhiteSpace(processStatus)) { qryStr += " AND A.ProcessStatus='" + Utils.ReplaceChars(processStatus) + "'"; }
      // periodCode is compared with the month number of LoanDate. "3" matches March applications
      // from any year.
      if (!Utils.StringIsNullOrWhiteSpace(periodCode)) { qryStr += " AND MONTH(A.LoanDate)='" + Utils.ReplaceChars(periodCode) + "'"; }
      // The branch filter tests the joined member row (C). When a branch is given, applications
      // whose MemberNo has no match in MembersMasterFile are dropped.
      if (!Utils.StringIsNullOrWhiteSpace(branchCode)) { qryStr += " AND C.BranchCode='" + Utils.ReplaceChars(branchCode) + "'"; }
      if (!Utils.StringIsNullOrWhiteSpace(managerApprovalStatus)) { qryStr += " AND A.ManagerApprovalStatus='" + Utils.ReplaceChars(managerApprovalStatus) + "'"; }
      if (!Utils.StringIsNullOrWhiteSpace(norminatedExternalUserID)) { qryStr += " AND A.NorminatedExternalUserID='" + Utils.ReplaceChars(norminatedExternalUserID) + "'"; }
      if (!Utils.StringIsNullOrWhiteSpace(lnTypeCode)) { qryStr += " AND A.LoanTypeCode='" + Utils.ReplaceChars(lnTypeCode) + "'"; }
      // Grouping by LoanRefNo collapses the rows multiplied by the offset join back to one per
      // application, so the COUNT and SUM apply per application. Sorting by RefID descending puts
      // higher RefIDs first.
      qryStr += " GROUP BY A.LoanRefNo ORDER BY A.RefID DESC ";
      // The DataTable is disposed when the block ends. The list is built and returned inside it,
      // so the returned objects do not depend on the table.
      using (DataTable dtbl = mDAL.GetRecordsAsDataTable(qryStr, "GetRecords"))
      {
        List<MemberLoanApplication> retrievedRecords = new List<MemberLoanApplication>();
        foreach (DataRow dr in dtbl.Rows)//For each record
        {
          MemberLoanApplication retProp = new MemberLoanApplication();
          // A NULL is replaced by the string "0", which Convert then parses. Non-null values are
          // converted directly from the database type.
          retProp.OffsetCount = Convert.ToInt32(dr["OffsetCount"] == DBNull.Value ? "0" : dr["OffsetCount"]);
          retProp.OffsetTotal = Convert.ToDecimal(dr["OffsetTotal"] == DBNull.Value ? "0" : dr["OffsetTotal"]);

          retProp.NorminatedExternalUserFullNames = Convert.ToString(dr["NorminatedExternalUserFullNames"] == DBNull.Value ? "" : dr["NorminatedExternalUserFullNames"]);
          // The SQL alias is ManagerNames, but the property is ManagerFullNames. Renaming the
          // alias in the query would make this lookup throw.
          retProp.ManagerFullNames = Convert.ToString(dr["ManagerNames"] == DBNull.Value ? "" : dr["ManagerNames"]);
          retProp.ExternalUserFullNames = Convert.ToString(dr["ExternalUserFullNames"] == DBNull.Value ? "" : dr["ExternalUserFullNames"]);

          retProp.NorminatedExternalUserID = Convert.ToString(dr["NorminatedExternalUserID"] == DBNull.Value ? "" : dr["NorminatedExternalUserID"]);
          retProp.ExternalUserID = Convert.ToString(dr["ExternalUserID"] == DBNull.Value ? "" : dr["ExternalUserID"]);

          retProp.LoanRefNo = Convert.ToString(dr["LoanRefNo"] == DBNull.Value ? "" : dr["LoanRefNo"]);
          retProp.LoanTypeCode = Convert.ToString(dr["LoanTypeCode"] == DBNull.Value ? "" : dr["LoanTypeCode"]);
          retProp.LoanTypeName = Convert.ToString(dr["LoanTypeName"] == DBNull.Value ? "" : dr["LoanTypeName"]);
          retProp.MemberNo = Convert.ToString(dr["MemberNo"] == DBNull.Value ? "" : dr["MemberNo"]);
          retProp.LoanDate = Convert.ToString(dr["LoanDate"] == DBNull.Value ? "" : dr["LoanDate"]);
          // Numeric columns map NULL to 0, so a stored NULL and a stored zero look the same to
          // callers.
          retProp.RequestedAmount = Convert.ToDecimal(dr["RequestedAmount"] == DBNull.Value ? 0 : dr["RequestedAmount"]);
          retProp.RepaymentPeriod = Convert.ToInt32(dr["RepaymentPeriod"] == DBNull.Value ? 0 : dr["RepaymentPeriod"]);
          retProp.RepaymentAmount = Convert.ToDecimal(dr["RepaymentAmount"] == DBNull.Value ? 0 : dr["RepaymentAmount"]);
          retProp.ProcessStatus = Convert.ToString(dr["ProcessStatus"] == DBNull.Value ? "" : dr["ProcessStatus"]);
          retProp.ProcessedBy = Convert.ToString(dr["ProcessedBy"] == DBNull.Value ? "" : dr["ProcessedBy"]);
          retProp.ProcessedDate = Convert.ToString(dr["ProcessedDate"] == DBNull.Value ? "" : dr["ProcessedDate"]);
          retProp.RejectionReason = Convert.ToString(dr["RejectionReason"] == DBNull.Value ? "" : dr["RejectionReason"]);
          retProp.LoanPurpose = Convert.ToString(dr["LoanPurpose"] == DBNull.Value ? "" : dr["LoanPurpose"]);
          retProp.Instructions = Convert.ToString(dr["Instructions"] == DBNull.Value ? "" : dr["Instructions"]);
          retProp.LoanFormNo = Convert.ToString(dr["LoanFormNo"] == DBNull.Value ? "" : dr["LoanFormNo"]);
          retProp.MemberNames = Convert.ToString(dr["MemberNames"] == DBNull.Value ? "" : dr["MemberNames"]);
          retProp.ManagerApprovalStatus = Convert.ToString(dr["ManagerApprovalStatus"] == DBNull.Value ? "" : dr["ManagerApprovalStatus"]);
          retProp.ManagerApprovalDate = Convert.ToString(dr["ManagerApprovalDate"] == DBNull.Value ? "" : dr["ManagerApprovalDate"]);
          retProp.ManagerComments = Convert.ToString(dr["ManagerComments"] == DBNull.Value ? "" : dr["ManagerComments"]);
          retProp.ManagerMemberNo = Convert.ToString(dr["ManagerMemberNo"] == DBNull.Value ? "" : dr["ManagerMemberNo"]);

          retProp.SubSector2Code = Convert.ToString(dr["SubSector2Code"] == DBNull.Value ? "" : dr["SubSector2Code"]);
          retProp.SubSector2Name = Convert.ToString(dr["SubSector2Name"] == DBNull.Value ? "" : dr["SubSector2Name"]);

          retProp.PaymentMode = Convert.ToString(dr["PaymentMode"] == DBNull.Value ? "" : dr["PaymentMode"]);
          retProp.MobilePaymentType = Convert.ToString(dr["MobilePaymentType"] == DBNull.Value ? "" : dr["MobilePaymentType"]);
          retProp.FOSAAccount = Convert.ToString(dr["FOSAAccount"] == DBNull.Value ? "" : dr["FOSAAccount"]);
          retProp.ClassCode = Convert.ToString(dr["ClassCode"] == DBNull.Value ? "" : dr["ClassCode"]);
          retProp.BankName = Convert.ToString(dr["BankName"] == DBNull.Value ? "" : dr["BankName"]);
          retProp.BankAccountNo = Convert.ToString(dr["BankAccountNo"] == DBNull.Value ? "" : dr["BankAccountNo"]);
          retProp.MobileNo = Convert.ToString(dr["MobileNo"] == DBNull.Value ? "" : dr["MobileNo"]);
          //Records
          retrievedRecords.Add(retProp);
        }
        //Return result
        return retrievedRecords;//Atleast empty list
      }
    }

    /// <summary>
    /// Inserts the current values as a new row and returns whatever mDAL.ExecuteQuery returns for
    /// the statement. LoanRefNo is written as set, and blank becomes NULL.
    /// </summary>
    public int SaveAsNew(DAL mDAL, string DBName)
    {
      // The column list and the value lines below are paired by position. Adding, removing or
      // reordering a column means changing both in the same place, or values go into the wrong
      // columns.
      string qryStr = "INSERT INTO " + DBName + ".MemberLoanApplication(LoanRefNo,PaymentMode,MobilePaymentType,FOSAAccount,ClassCode,BankName,BankAccountNo,MobileNo,LoanTypeCode,MemberNo,LoanDate,RequestedAmount,RepaymentPeriod,RepaymentAmount,ProcessStatus,ProcessedBy,ProcessedDate,RejectionReason,LoanPurpose,Instructions,LoanFormNo,ManagerApprovalStatus,ManagerApprovalDate,ManagerComments,NorminatedExternalUserID,ExternalUserID,SubSector2Code,ManagerMemberNo)VALUES(";
      qryStr += string.IsNullOrWhiteSpace(LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanRefNo) + "',";
      qryStr += string.IsNullOrWhiteSpace(PaymentMode) ? "NULL," : "'" + Utils.ReplaceChars(PaymentMode) + "',";
      qryStr += string.IsNullOrWhiteSpace(MobilePaymentType) ? "NULL," : "'" + Utils.ReplaceChars(MobilePaymentType) + "',";
      qryStr += string.IsNullOrWhiteSpace(FOSAAccount) ? "NULL," : "'" + Utils.ReplaceChars(FOSAAccount) + "',";
      qryStr += string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',";
      qryStr += string.IsNullOrWhiteSpace(BankName) ? "NULL," : "'" + Utils.ReplaceChars(BankName) + "',";
      qryStr += string.IsNullOrWhiteSpace(BankAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(BankAccountNo) + "',";
      qryStr += string.IsNullOrWhiteSpace(MobileNo) ? "NULL," : "'" + Utils.ReplaceChars(MobileNo) + "',";
      qryStr += string.IsNullOrWhiteSpace(LoanTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(LoanTypeCode) + "',";
      qryStr += string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',";
      // Dates are inserted exactly as held. Unlike SaveAsEdit, ConvertUserDateToMySQLIfUserDate is
      // not called here, so the string must already be in a form the database accepts.
      qryStr += string.IsNullOrWhiteSpace(LoanDate) ? "NULL," : "'" + Utils.ReplaceChars(LoanDate) + "',";
      // Amounts are quoted ToString() output. The database converts the quoted text to the
      // column's numeric type.
      qryStr += "'" + Utils.ReplaceChars(RequestedAmount.ToString()) + "',";
      qryStr += "'" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
      qryStr += "'" + Utils.ReplaceChars(RepaymentAmount.ToString()) + "',";
      qryStr += string.IsNullOrWhiteSpace(ProcessStatus) ? "NULL," : "'" + Utils.ReplaceChars(ProcessStatus) + "',";
      qryStr += string.IsNullOrWhiteSpace(ProcessedBy) ? "NULL," : "'" + Utils.ReplaceChars(ProcessedBy) + "',";
      qryStr += string.IsNullOrWhiteSpace(ProcessedDate) ? "NULL," : "'" + Utils.ReplaceChars(ProcessedDate) + "',";
      qryStr += string.IsNullOrWhiteSpace(RejectionReason) ? "NULL," : "'" + Utils.ReplaceChars(RejectionReason) + "',";
      qryStr += string.IsNullOrWhiteSpace(LoanPurpose) ? "NULL," : "'" + Utils.ReplaceChars(LoanPurpose) + "',";
      qryStr += string.IsNullOrWhiteSpace(Instructions) ? "NULL," : "'" + Utils.ReplaceChars(Instructions) + "',";
      qryStr += string.IsNullOrWhiteSpace(LoanFormNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanFormNo) + "',";
      // This is the only column that turns a blank value into an empty string instead of NULL.
      qryStr += string.IsNullOrWhiteSpace(ManagerApprovalStatus) ? "''," : "'" + Utils.ReplaceChars(ManagerApprovalStatus) + "',";
      qryStr += string.IsNullOrWhiteSpace(ManagerApprovalDate) ? "NULL," : "'" + Utils.ReplaceChars(ManagerApprovalDate) + "',";
      qryStr += string.IsNullOrWhiteSpace(ManagerComments) ? "NULL," : "'" + Utils.ReplaceChars(ManagerComments) + "',";
      qryStr += string.IsNullOrWhiteSpace(NorminatedExternalUserID) ? "NULL," : "'" + Utils.ReplaceChars(NorminatedExternalUserID) + "',";
      qryStr += string.IsNullOrWhiteSpace(ExternalUserID) ? "NULL," : "'" + Utils.ReplaceChars(ExternalUserID) + "',";
      qryStr += string.IsNullOrWhiteSpace(SubSector2Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector2Code) + "',";
      // This is the last value, so it closes the VALUES list with ")" instead of a trailing comma.
      qryStr += string.IsNullOrWhiteSpace(ManagerMemberNo) ? "NULL)" : "'" + Utils.ReplaceChars(ManagerMemberNo) + "')";
      return mDAL.ExecuteQuery(qryStr, "SaveAsNew");
    }

    /// <summary>
    /// Rewrites every stored column of the row or rows whose LoanRefNo equals the loanRefNo
    /// argument, and returns the result of mDAL.ExecuteQuery. Columns filled only by joins are not
    /// written.
    /// </summary>
    public int SaveAsEdit(DAL mDAL, string DBName, string loanRefNo)
    {
      string qryStr = " UPDATE " + DBName + ".MemberLoanApplication SET ";
      // The LoanRefNo property is written too, so setting it to a value other than the loanRefNo
      // argument changes the row's key. A blank property sets the key to NULL.
      qryStr += "LoanRefNo=" + (string.IsNullOrWhiteSpace(LoanRefNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanRefNo) + "',");
      qryStr += "PaymentMode=" + (string.IsNullOrWhiteSpace(PaymentMode) ? "NULL," : "'" + Utils.ReplaceChars(PaymentMode) + "',");
      qryStr += "MobilePaymentType=" + (string.IsNullOrWhiteSpace(MobilePaymentType) ? "NULL," : "'" + Utils.ReplaceChars(MobilePaymentType) + "',");
      qryStr += "FOSAAccount=" + (string.IsNullOrWhiteSpace(FOSAAccount) ? "NULL," : "'" + Utils.ReplaceChars(FOSAAccount) + "',");
      qryStr += "ClassCode=" + (string.IsNullOrWhiteSpace(ClassCode) ? "NULL," : "'" + Utils.ReplaceChars(ClassCode) + "',");
      qryStr += "BankName=" + (string.IsNullOrWhiteSpace(BankName) ? "NULL," : "'" + Utils.ReplaceChars(BankName) + "',");
      qryStr += "BankAccountNo=" + (string.IsNullOrWhiteSpace(BankAccountNo) ? "NULL," : "'" + Utils.ReplaceChars(BankAccountNo) + "',");
      qryStr += "MobileNo=" + (string.IsNullOrWhiteSpace(MobileNo) ? "NULL," : "'" + Utils.ReplaceChars(MobileNo) + "',");
      qryStr += "LoanTypeCode=" + (string.IsNullOrWhiteSpace(LoanTypeCode) ? "NULL," : "'" + Utils.ReplaceChars(LoanTypeCode) + "',");
      qryStr += "MemberNo=" + (string.IsNullOrWhiteSpace(MemberNo) ? "NULL," : "'" + Utils.ReplaceChars(MemberNo) + "',");
      // A blank LoanDate becomes the database's current date instead of NULL. A given date is
      // converted with ConvertUserDateToMySQLIfUserDate, so a dd/mm/yyyy value read back from
      // GetRecords can be saved again.
      qryStr += "LoanDate=" + (string.IsNullOrWhiteSpace(LoanDate) ? "CURRENT_DATE()," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(LoanDate)) + "',");
      qryStr += "RequestedAmount='" + Utils.ReplaceChars(RequestedAmount.ToString()) + "',";
      qryStr += "RepaymentPeriod='" + Utils.ReplaceChars(RepaymentPeriod.ToString()) + "',";
      qryStr += "RepaymentAmount='" + Utils.ReplaceChars(RepaymentAmount.ToString()) + "',";
      qryStr += "ProcessStatus=" + (string.IsNullOrWhiteSpace(ProcessStatus) ? "NULL," : "'" + Utils.ReplaceChars(ProcessStatus) + "',");
      qryStr += "ProcessedBy=" + (string.IsNullOrWhiteSpace(ProcessedBy) ? "NULL," : "'" + Utils.ReplaceChars(ProcessedBy) + "',");
      // ProcessedDate and ManagerApprovalDate use the same conversion, but a blank value becomes
      // NULL here rather than today's date.
      qryStr += "ProcessedDate=" + (string.IsNullOrWhiteSpace(ProcessedDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(ProcessedDate)) + "',");
      qryStr += "RejectionReason=" + (string.IsNullOrWhiteSpace(RejectionReason) ? "NULL," : "'" + Utils.ReplaceChars(RejectionReason) + "',");
      qryStr += "LoanPurpose=" + (string.IsNullOrWhiteSpace(LoanPurpose) ? "NULL," : "'" + Utils.ReplaceChars(LoanPurpose) + "',");
      qryStr += "Instructions=" + (string.IsNullOrWhiteSpace(Instructions) ? "NULL," : "'" + Utils.ReplaceChars(Instructions) + "',");
      qryStr += "LoanFormNo=" + (string.IsNullOrWhiteSpace(LoanFormNo) ? "NULL," : "'" + Utils.ReplaceChars(LoanFormNo) + "',");

      // A blank status becomes NULL on edit, whereas SaveAsNew writes "" for the same input.
      qryStr += "ManagerApprovalStatus=" + (string.IsNullOrWhiteSpace(ManagerApprovalStatus) ? "NULL," : "'" + Utils.ReplaceChars(ManagerApprovalStatus) + "',");
      qryStr += "ManagerApprovalDate=" + (string.IsNullOrWhiteSpace(ManagerApprovalDate) ? "NULL," : "'" + Utils.ReplaceChars(Utils.ConvertUserDateToMySQLIfUserDate(ManagerApprovalDate)) + "',");
      qryStr += "ManagerComments=" + (string.IsNullOrWhiteSpace(ManagerComments) ? "NULL," : "'" + Utils.ReplaceChars(ManagerComments) + "',");
      qryStr += "NorminatedExternalUserID=" + (string.IsNullOrWhiteSpace(NorminatedExternalUserID) ? "NULL," : "'" + Utils.ReplaceChars(NorminatedExternalUserID) + "',");
      qryStr += "ExternalUserID=" + (string.IsNullOrWhiteSpace(ExternalUserID) ? "NULL," : "'" + Utils.ReplaceChars(ExternalUserID) + "',");
      qryStr += "SubSector2Code=" + (string.IsNullOrWhiteSpace(SubSector2Code) ? "NULL," : "'" + Utils.ReplaceChars(SubSector2Code) + "',");
      // This is the last assignment, so it has no trailing comma before the WHERE clause.
      qryStr += "ManagerMemberNo=" + (string.IsNullOrWhiteSpace(ManagerMemberNo) ? "NULL" : "'" + Utils.ReplaceChars(ManagerMemberNo) + "'");
      // The row is located by the loanRefNo argument, not by the LoanRefNo property. When they are
      // equal, the key stays the same.
      qryStr += " WHERE LoanRefNo ='" + Utils.ReplaceChars(loanRefNo) + "'";
      // The value returned by ExecuteQuery is passed straight to the caller.
      return mDAL.ExecuteQuery(qryStr, "SaveAsEdit");
    }

  }
}
