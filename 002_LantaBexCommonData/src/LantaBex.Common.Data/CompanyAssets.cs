/*
 * Reads and writes rows of the Main.CompanyAssets table by building SQL text as strings and
 * passing it to a caller-supplied DAL. Reads go through the widest GetRecords overload, which the
 * three shorter overloads call with nulls for the filters they don't use. That query LEFT JOINs
 * lookup tables to fill the display-name properties, which only GetRecords can set. SaveAsNew and
 * SaveAsEdit write the current instance's properties, turning blank text into NULL. Delete refuses
 * an asset whose HasTransacted flag is "Y". Nothing is kept between calls apart from the
 * properties of the instance being saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// One instance serves two roles: it is a single asset record, and it is the object you call
    /// the query methods on. GetRecords builds fresh instances and never changes the one it is
    /// called on.
    /// </summary>
    public class CompanyAssets
    {
        /// <summary>
        /// SaveAsNew leaves this column out of its INSERT, so a value set here is ignored on
        /// insert. SaveAsEdit (through EditRefID) and Delete use it as the row key, and GetRecords
        /// skips rows where it is NULL.
        /// </summary>
        public String RefID { get; set; }
        public String AssetCode { get; set; }
        public String AssetName { get; set; }
        public String GroupCode { get; set; }
        public String Barcode { get; set; }
        public String ManufacturerCode { get; set; }
        public String PartNo { get; set; }
        public String ModelNo { get; set; }
        public String SerialNo { get; set; }
        /// <summary>
        /// Free text with no fixed set of values checked here. It is written as NULL when blank and
        /// read back as "" when NULL.
        /// </summary>
        public String AssetStatus { get; set; }

        public String Notes { get; set; }
        public String RegistrationNo { get; set; }
        public String BranchCode { get; set; }
        public String LocationName { get; set; }
        public String Personnel { get; set; }
        /// <summary>
        /// Dates are kept as text. On load they are whatever Convert.ToString makes of the database
        /// value, and on save that text is sent back quoted, so its format must be one the database
        /// accepts.
        /// </summary>
        public String CheckInDate { get; set; }
        public String CheckOutDate { get; set; }

        public String AssetCondition { get; set; }
        public String AcquisitionDate { get; set; }
        public String SupplierCode { get; set; }
        public String PONo { get; set; }
        public String ContractNo { get; set; }
        public String InvoiceNo { get; set; }
        public String InvoiceDate { get; set; }
        /// <summary>
        /// Money fields are decimals. A NULL column loads as 0, and on save the value is always
        /// written as a quoted number, never as NULL.
        /// </summary>
        public decimal BuyingPrice { get; set; }
        public String Warranty { get; set; }
        public decimal AmortizedAmount { get; set; }
        public decimal StartValue { get; set; }
        public String StartValueDate { get; set; }
        public decimal TotalDepreciation { get; set; }
        public decimal SalvageValue { get; set; }
        public decimal CurrentValue { get; set; }
        public String CurrentValueDate { get; set; }
        public String CreatedBy { get; set; }
        public String DateCreated { get; set; }
        public String LastModifiedBy { get; set; }
        public String LastModifiedDate { get; set; }
        public string DBName { get; set; }
        /// <summary>
        /// The name properties below have private setters. Only GetRecords fills them, from joined
        /// lookup tables, and neither SaveAsNew nor SaveAsEdit writes them back.
        /// </summary>
        public string GroupName { get; private set; }
        public string ManufacturerName { get; private set; }
        public string SupplierName { get; private set; }
        public string BranchName { get; private set; }
        /// <summary>
        /// Built by the query as Surname, a space, then OtherNames. It is reached through
        /// DirectorsAndStaff and then MembersMasterFile, so it loads as "" when either link is
        /// missing.
        /// </summary>
        public string PersonnelName { get; private set; }
        /// <summary>
        /// Delete compares this flag with "Y" and refuses to delete on a match. Any other value,
        /// including "", allows the delete.
        /// </summary>
        public string HasTransacted { get; set; }

        /// <summary>
        /// Leaves every string null and every decimal 0. GetRecords creates one of these per row
        /// and fills it column by column.
        /// </summary>
        public CompanyAssets()
        {
            
        }

        /// <summary>
        /// Exact lookup by RefID. A blank refID adds no filter, so the call returns every asset
        /// with a non-null RefID.
        /// </summary>
        public List<CompanyAssets> GetRecords(DAL mDAL,String refID)
        {
            return GetRecords(mDAL, false, refID, null, null, null, null, null, null, null, null, null, null, null);
        }

        /// <summary>
        /// Exact match on RefID and AssetCode together. Either one, when blank, is simply left out
        /// of the WHERE clause.
        /// </summary>
        public List<CompanyAssets> GetRecords(DAL mDAL, String refID,String assetCode)
        {
            return GetRecords(mDAL, false, refID, assetCode, null, null, null, null, null, null, null, null, null, null);
        }

        /// <summary>
        /// The arguments are passed on in a different order from this signature: notes fills the
        /// big overload's notes slot and barCode its barCode slot, both after supplierCode. When
        /// IsSearching is false, these filters become exact matches instead of substring matches.
        /// </summary>
        public List<CompanyAssets> GetRecords(DAL mDAL, Boolean IsSearching,String assetCode, String assetName,String barCode,String notes)
        {
            return GetRecords(mDAL, IsSearching, null, assetCode, assetName, null, null, null, null, null, null, notes, barCode, null);
        }

        /// <summary>
        /// Builds one SELECT and, for each non-blank filter, appends an AND condition. Blank or
        /// whitespace filters are ignored, so with every filter null the method returns all assets.
        /// bolIsSearching picks between equality and substring LIKE for every filter at once.
        /// </summary>
        public List<CompanyAssets> GetRecords(DAL mDAL,Boolean bolIsSearching,String refID, String assetCode, String assetName,String branchCode,
            String groupCode, String manufacturerCode, String personnelPayrollNo,String LocationName,
            String supplierCode,String notes,String barCode,String personnelNames)
        {
            // The column aliases here are the names the row mapping below reads. PersonnelNames is
            // the alias for the concatenated name, which goes into PersonnelName.
            String stQueryString = "SELECT A.HasTransacted,A.DBName,B.BranchName,C.GroupName,D.LocationName,E.ManufacturerName,F.SupplierName,CONCAT(H.Surname,' ',H.OtherNames) AS PersonnelNames,A.RefID,A.AssetCode,A.AssetName,A.GroupCode,A.Barcode,A.ManufacturerCode,A.PartNo,A.ModelNo,A.SerialNo,A.AssetStatus,A.AssetCondition,A.Notes,A.RegistrationNo,A.BranchCode,A.LocationName,A.Personnel,A.CheckInDate,A.CheckOutDate,A.AcquisitionDate,A.SupplierCode,A.PONo,A.ContractNo,A.InvoiceNo,A.InvoiceDate,A.BuyingPrice,A.Warranty,A.AmortizedAmount,A.StartValue,A.StartValueDate,A.TotalDepreciation,A.SalvageValue,A.CurrentValue,A.CurrentValueDate,A.CreatedBy,A.DateCreated,A.LastModifiedBy,A.LastModifiedDate FROM Main.CompanyAssets A ";
            // LEFT JOINs keep an asset even when its branch, group, location, manufacturer or
            // supplier has no matching row. In that case the joined name comes back NULL and loads
            // as "". Locations are joined on LocationName, not on a code.
            stQueryString += " LEFT JOIN Main.Branches B ON A.BranchCode=B.BranchCode LEFT JOIN Main.AssetGroups C ON A.GroupCode=C.GroupCode LEFT JOIN Main.AssetLocations D ON A.LocationName=D.LocationName LEFT JOIN Main.AssetManufacturers E ON A.ManufacturerCode=E.ManufacturerCode LEFT JOIN Main.Suppliers F ON A.SupplierCode=F.SupplierCode ";
            // The member record H is joined through the staff table G. If A.Personnel has no G
            // row, then H is also NULL for that asset.
            stQueryString += " LEFT JOIN Main.DirectorsAndStaff G ON A.Personnel=G.MemberNo LEFT JOIN Main.MembersMasterFile H ON G.MemberNo=H.MemberNo ";
            // This always-true base condition lets every later filter start with AND. It also
            // drops any row whose RefID is NULL.
            stQueryString += " WHERE A.RefID IS NOT NULL ";
            // Exact mode. Each given filter adds an equality test, and all of them must hold. For
            // example, assetCode "A01" with branchCode "HQ" appends " AND A.AssetCode='A01' AND
            // A.BranchCode='HQ'".
            if (!bolIsSearching)
            {
                if (!String.IsNullOrWhiteSpace(refID))
                {
                    // Every filter value goes through Utils.ReplaceChars before it is placed
                    // between single quotes. New filters should follow the same pattern.
                    stQueryString += " AND A.RefID='" + Utils.ReplaceChars(refID) + "'";
                }
                if (!String.IsNullOrWhiteSpace(assetCode))
                {
                    stQueryString += " AND A.AssetCode='" + Utils.ReplaceChars(assetCode) + "'";
                }
                if (!String.IsNullOrWhiteSpace(assetName))
                {
                    stQueryString += " AND A.AssetName='" + Utils.ReplaceChars(assetName) + "'";
                }
                if (!String.IsNullOrWhiteSpace(branchCode))
                {
                    stQueryString += " AND A.BranchCode='" + Utils.ReplaceChars(branchCode) + "'";
                }
                if (!String.IsNullOrWhiteSpace(groupCode))
                {
                    stQueryString += " AND A.GroupCode='" + Utils.ReplaceChars(groupCode) + "'";
                }
                if (!String.IsNullOrWhiteSpace(manufacturerCode))
                {
                    stQueryString += " AND A.ManufacturerCode='" + Utils.ReplaceChars(manufacturerCode) + "'";
                }
                if (!String.IsNullOrWhiteSpace(LocationName))
                {
                    stQueryString += " AND A.LocationName='" + Utils.ReplaceChars(LocationName) + "'";
                }
                if (!String.IsNullOrWhiteSpace(supplierCode))
                {
                    stQueryString += " AND A.SupplierCode='" + Utils.ReplaceChars(supplierCode) + "'";
                }
                if (!String.IsNullOrWhiteSpace(personnelPayrollNo))
                {
                    // Filters on H.MemberNo rather than A.Personnel. An asset whose personnel has
                    // no joined member row can't match, even if A.Personnel holds that number.
                    stQueryString += " AND H.MemberNo='" + Utils.ReplaceChars(personnelPayrollNo) + "'";
                }
                if (!String.IsNullOrWhiteSpace(personnelNames))
                {
                    // Compares against the same concatenation used in the SELECT. The caller must
                    // pass the name as Surname, one space, then OtherNames.
                    stQueryString += " AND CONCAT(H.Surname,' ',H.OtherNames)='" + Utils.ReplaceChars(personnelNames) + "'";
                }
                if (!String.IsNullOrWhiteSpace(notes))
                {
                    stQueryString += " AND A.Notes='" + Utils.ReplaceChars(notes) + "'";
                }
                if (!String.IsNullOrWhiteSpace(barCode))
                {
                    stQueryString += " AND A.Barcode='" + Utils.ReplaceChars(barCode) + "'";
                }
            }
            else
            {
                // Search mode. Each given filter is wrapped in % wildcards, so it matches anywhere
                // in the column. For example, assetName "apt" becomes LIKE '%apt%' and matches
                // "Laptop", while several filters must all match.
                if (!String.IsNullOrWhiteSpace(refID))
                {
                    stQueryString += " AND A.RefID LIKE '%" + Utils.ReplaceChars(refID) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(assetCode))
                {
                    stQueryString += " AND A.AssetCode LIKE '%" + Utils.ReplaceChars(assetCode) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(assetName))
                {
                    stQueryString += " AND A.AssetName LIKE '%" + Utils.ReplaceChars(assetName) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(branchCode))
                {
                    stQueryString += " AND A.BranchCode LIKE '%" + Utils.ReplaceChars(branchCode) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(groupCode))
                {
                    stQueryString += " AND A.GroupCode LIKE '%" + Utils.ReplaceChars(groupCode) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(manufacturerCode))
                {
                    stQueryString += " AND A.ManufacturerCode LIKE '%" + Utils.ReplaceChars(manufacturerCode) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(LocationName))
                {
                    stQueryString += " AND A.LocationName LIKE '%" + Utils.ReplaceChars(LocationName) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(supplierCode))
                {
                    stQueryString += " AND A.SupplierCode LIKE '%" + Utils.ReplaceChars(supplierCode) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(personnelPayrollNo))
                {
                    stQueryString += " AND H.MemberNo LIKE '%" + Utils.ReplaceChars(personnelPayrollNo) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(personnelNames))
                {
                    stQueryString += " AND CONCAT(H.Surname,' ',H.OtherNames) LIKE '%" + Utils.ReplaceChars(personnelNames) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(notes))
                {
                    stQueryString += " AND A.Notes LIKE '%" + Utils.ReplaceChars(notes) + "%'";
                }
                if (!String.IsNullOrWhiteSpace(barCode))
                {
                    stQueryString += " AND A.Barcode LIKE '%" + Utils.ReplaceChars(barCode) + "%'";
                }
            }

            // The using block disposes the DataTable after the loop, once its values have been
            // copied into new objects. An empty result gives an empty list, not null.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(stQueryString))
            {
                List<CompanyAssets> assets = new List<CompanyAssets>();
                foreach (DataRow dr in dt.Rows)
                {
                    CompanyAssets asset = new CompanyAssets();
                    // Each column is tested for DBNull before conversion. As a result, every
                    // string property of a loaded asset is "" rather than null when the column is
                    // empty.
                    asset.RefID = Convert.ToString(dr["RefID"] == DBNull.Value ? "" : dr["RefID"]);
                    asset.AssetCode = Convert.ToString(dr["AssetCode"] == DBNull.Value ? "" : dr["AssetCode"]);
                    asset.AssetName = Convert.ToString(dr["AssetName"] == DBNull.Value ? "" : dr["AssetName"]);
                    asset.GroupCode = Convert.ToString(dr["GroupCode"] == DBNull.Value ? "" : dr["GroupCode"]);
                    asset.Barcode = Convert.ToString(dr["Barcode"] == DBNull.Value ? "" : dr["Barcode"]);
                    asset.ManufacturerCode = Convert.ToString(dr["ManufacturerCode"] == DBNull.Value ? "" : dr["ManufacturerCode"]);
                    asset.PartNo = Convert.ToString(dr["PartNo"] == DBNull.Value ? "" : dr["PartNo"]);
                    asset.ModelNo = Convert.ToString(dr["ModelNo"] == DBNull.Value ? "" : dr["ModelNo"]);
                    asset.SerialNo = Convert.ToString(dr["SerialNo"] == DBNull.Value ? "" : dr["SerialNo"]);
                    asset.AssetStatus = Convert.ToString(dr["AssetStatus"] == DBNull.Value ? "" : dr["AssetStatus"]);
                    asset.AssetCondition = Convert.ToString(dr["AssetCondition"] == DBNull.Value ? "" : dr["AssetCondition"]);
                    asset.Notes = Convert.ToString(dr["Notes"] == DBNull.Value ? "" : dr["Notes"]);
                    asset.RegistrationNo = Convert.ToString(dr["RegistrationNo"] == DBNull.Value ? "" : dr["RegistrationNo"]);
                    asset.BranchCode = Convert.ToString(dr["BranchCode"] == DBNull.Value ? "" : dr["BranchCode"]);
                    asset.LocationName = Convert.ToString(dr["LocationName"] == DBNull.Value ? "" : dr["LocationName"]);
                    asset.Personnel = Convert.ToString(dr["Personnel"] == DBNull.Value ? "" : dr["Personnel"]);
                    asset.CheckInDate = Convert.ToString(dr["CheckInDate"] == DBNull.Value ? "" : dr["CheckInDate"]);
                    asset.CheckOutDate = Convert.ToString(dr["CheckOutDate"] == DBNull.Value ? "" : dr["CheckOutDate"]);
                    asset.AcquisitionDate = Convert.ToString(dr["AcquisitionDate"] == DBNull.Value ? "" : dr["AcquisitionDate"]);
                    asset.SupplierCode = Convert.ToString(dr["SupplierCode"] == DBNull.Value ? "" : dr["SupplierCode"]);
                    asset.PONo = Convert.ToString(dr["PONo"] == DBNull.Value ? "" : dr["PONo"]);
                    asset.ContractNo = Convert.ToString(dr["ContractNo"] == DBNull.Value ? "" : dr["ContractNo"]);
                    asset.InvoiceNo = Convert.ToString(dr["InvoiceNo"] == DBNull.Value ? "" : dr["InvoiceNo"]);
                    asset.InvoiceDate = Convert.ToString(dr["InvoiceDate"] == DBNull.Value ? "" : dr["InvoiceDate"]);
                    // A NULL decimal column is replaced by the string "0", which Convert.ToDecimal
                    // turns into 0. A loaded asset therefore never carries a missing amount, only
                    // zero.
                    asset.BuyingPrice = Convert.ToDecimal(dr["BuyingPrice"] == DBNull.Value ? "0" : dr["BuyingPrice"]);
                    asset.Warranty = Convert.ToString(dr["Warranty"] == DBNull.Value ? "" : dr["Warranty"]);
                    asset.AmortizedAmount = Convert.ToDecimal(dr["AmortizedAmount"] == DBNull.Value ? "0" : dr["AmortizedAmount"]);
                    asset.StartValue = Convert.ToDecimal(dr["StartValue"] == DBNull.Value ? "0" : dr["StartValue"]);
                    asset.StartValueDate = Convert.ToString(dr["StartValueDate"] == DBNull.Value ? "" : dr["StartValueDate"]);
                    asset.TotalDepreciation = Convert.ToDecimal(dr["TotalDepreciation"] == DBNull.Value ? "0" : dr["TotalDepreciation"]);
                    asset.SalvageValue = Convert.ToDecimal(dr["SalvageValue"] == DBNull.Value ? "0" : dr["SalvageValue"]);
                    asset.CurrentValue = Convert.ToDecimal(dr["CurrentValue"] == DBNull.Value ? "0" : dr["CurrentValue"]);
                    asset.CurrentValueDate =Convert.ToString(dr["CurrentValueDate"] == DBNull.Value ? "" : dr["CurrentValueDate"]);
                    asset.CreatedBy = Convert.ToString(dr["CreatedBy"] == DBNull.Value ? "" : dr["CreatedBy"]);
                    asset.DateCreated = Convert.ToString(dr["DateCreated"] == DBNull.Value ? "" : dr["DateCreated"]);
                    asset.LastModifiedBy = Convert.ToString(dr["LastModifiedBy"] == DBNull.Value ? "" : dr["LastModifiedBy"]);
                    asset.LastModifiedDate =Convert.ToString(dr["LastModifiedDate"] == DBNull.Value ? "" : dr["LastModifiedDate"]);
                    asset.DBName= Convert.ToString(dr["DBName"] == DBNull.Value ? "" : dr["DBName"]);
                    asset.GroupName = Convert.ToString(dr["GroupName"] == DBNull.Value ? "" : dr["GroupName"]);
                    asset.ManufacturerName = Convert.ToString(dr["ManufacturerName"] == DBNull.Value ? "" : dr["ManufacturerName"]);
                    asset.SupplierName = Convert.ToString(dr["SupplierName"] == DBNull.Value ? "" : dr["SupplierName"]);
                    asset.BranchName =Convert. ToString(dr["BranchName"] == DBNull.Value ? "" : dr["BranchName"]);
                    // Reads the query's PersonnelNames alias into the singular PersonnelName
                    // property.
                    asset.PersonnelName = Convert.ToString(dr["PersonnelNames"] == DBNull.Value ? "" : dr["PersonnelNames"]);
                    asset.HasTransacted = Convert.ToString(dr["HasTransacted"] == DBNull.Value ? "" : dr["HasTransacted"]);
                    assets.Add(asset);
                }
                return assets;
            }
        }

        /// <summary>
        /// Inserts the current instance as a new row and returns the int from mDAL.ExecuteQuery.
        /// The column list and the appended values must stay in the same order and count, so adding
        /// a column means changing both. Text that is null, empty or whitespace is written as NULL;
        /// any other text goes through Utils.ReplaceChars and is quoted.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            String stQueryString = "INSERT INTO Main.CompanyAssets(AssetCode,AssetName,GroupCode,Barcode,ManufacturerCode,PartNo,ModelNo,SerialNo,AssetStatus,AssetCondition,Notes,RegistrationNo,BranchCode,LocationName,Personnel,CheckInDate,CheckOutDate,AcquisitionDate,SupplierCode,PONo,ContractNo,InvoiceNo,InvoiceDate,BuyingPrice,Warranty,AmortizedAmount,StartValue,StartValueDate,TotalDepreciation,SalvageValue,CurrentValue,CurrentValueDate,DBName,CreatedBy,DateCreated,LastModifiedBy,LastModifiedDate,HasTransacted)VALUES(";

            // Each value ends with its own comma, and only the final HasTransacted value closes
            // the list instead.
            stQueryString += (String.IsNullOrWhiteSpace(AssetCode) ? "NULL," : "'" + Utils.ReplaceChars(AssetCode) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(AssetName) ? "NULL," : "'" + Utils.ReplaceChars(AssetName) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(GroupCode) ? "NULL," : "'" + Utils.ReplaceChars(GroupCode) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(Barcode) ? "NULL," : "'" + Utils.ReplaceChars(Barcode) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(ManufacturerCode) ? "NULL," : "'" + Utils.ReplaceChars(ManufacturerCode) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(PartNo) ? "NULL," : "'" + Utils.ReplaceChars(PartNo) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(ModelNo) ? "NULL," : "'" + Utils.ReplaceChars(ModelNo) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(SerialNo) ? "NULL," : "'" + Utils.ReplaceChars(SerialNo) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(AssetStatus) ? "NULL," : "'" + Utils.ReplaceChars(AssetStatus) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(AssetCondition) ? "NULL," : "'" + Utils.ReplaceChars(AssetCondition) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(RegistrationNo) ? "NULL," : "'" + Utils.ReplaceChars(RegistrationNo) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(LocationName) ? "NULL," : "'" + Utils.ReplaceChars(LocationName) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(Personnel) ? "NULL," : "'" + Utils.ReplaceChars(Personnel) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(CheckInDate) ? "NULL," : "'" + Utils.ReplaceChars(CheckInDate) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(CheckOutDate) ? "NULL," : "'" + Utils.ReplaceChars(CheckOutDate) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(AcquisitionDate) ? "NULL," : "'" + Utils.ReplaceChars(AcquisitionDate) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(PONo) ? "NULL," : "'" + Utils.ReplaceChars(PONo) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(ContractNo) ? "NULL," : "'" + Utils.ReplaceChars(ContractNo) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(InvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(InvoiceNo) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(InvoiceDate) ? "NULL," : "'" + Utils.ReplaceChars(InvoiceDate) + "',");
            // The decimal is written with decimal.ToString(), which follows the current culture's
            // number format. For example, 1500.50 is sent as '1500.50' when the decimal separator
            // is a period.
            stQueryString += "'" + BuyingPrice.ToString() + "',";
            stQueryString += (String.IsNullOrWhiteSpace(Warranty) ? "NULL," : "'" + Utils.ReplaceChars(Warranty) + "',");
            stQueryString += "'" + AmortizedAmount.ToString() + "',";
            stQueryString += "'" + StartValue.ToString() + "',";
            stQueryString += (String.IsNullOrWhiteSpace(StartValueDate) ? "NULL," : "'" + Utils.ReplaceChars(StartValueDate) + "',");
            stQueryString += "'" + TotalDepreciation.ToString() + "',";
            stQueryString += "'" + SalvageValue.ToString() + "',";
            stQueryString += "'" + CurrentValue.ToString() + "',";
            stQueryString += (String.IsNullOrWhiteSpace(CurrentValueDate) ? "NULL," : "'" + Utils.ReplaceChars(CurrentValueDate) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(DBName) ? "NULL," : "'" + Utils.ReplaceChars(DBName) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(CreatedBy) ? "NULL," : "'" + Utils.ReplaceChars(CreatedBy) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(DateCreated) ? "NULL," : "'" + Utils.ReplaceChars(DateCreated) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(LastModifiedBy) ? "NULL," : "'" + Utils.ReplaceChars(LastModifiedBy) + "',");
            stQueryString += (String.IsNullOrWhiteSpace(LastModifiedDate) ? "NULL," : "'" + Utils.ReplaceChars(LastModifiedDate) + "',");
            // The last value ends with ")" rather than ",", which closes the VALUES list.
            stQueryString += (String.IsNullOrWhiteSpace(HasTransacted) ? "NULL)" : "'" + Utils.ReplaceChars(HasTransacted) + "')");
            return mDAL.ExecuteQuery(stQueryString);
        }

        /// <summary>
        /// Overwrites every listed column of the row whose RefID equals EditRefID, using the RefID
        /// argument rather than the RefID property. Blank properties become NULL, and that includes
        /// CreatedBy and DateCreated. An instance not filled from an existing record, for example
        /// by GetRecords, will therefore clear those columns. If no row matches EditRefID, nothing
        /// changes.
        /// </summary>
        public int SaveAsEdit(DAL mDAL,String EditRefID)
        {
            String stQueryString = " UPDATE Main.CompanyAssets SET ";
            stQueryString += "AssetCode=" + (String.IsNullOrWhiteSpace(AssetCode) ? "NULL," : "'" + Utils.ReplaceChars(AssetCode) + "',");
            stQueryString += "AssetName=" + (String.IsNullOrWhiteSpace(AssetName) ? "NULL," : "'" + Utils.ReplaceChars(AssetName) + "',");
            stQueryString += "GroupCode=" + (String.IsNullOrWhiteSpace(GroupCode) ? "NULL," : "'" + Utils.ReplaceChars(GroupCode) + "',");
            stQueryString += "Barcode=" + (String.IsNullOrWhiteSpace(Barcode) ? "NULL," : "'" + Utils.ReplaceChars(Barcode) + "',");
            stQueryString += "ManufacturerCode=" + (String.IsNullOrWhiteSpace(ManufacturerCode) ? "NULL," : "'" + Utils.ReplaceChars(ManufacturerCode) + "',");
            stQueryString += "PartNo=" + (String.IsNullOrWhiteSpace(PartNo) ? "NULL," : "'" + Utils.ReplaceChars(PartNo) + "',");
            stQueryString += "ModelNo=" + (String.IsNullOrWhiteSpace(ModelNo) ? "NULL," : "'" + Utils.ReplaceChars(ModelNo) + "',");
            stQueryString += "SerialNo=" + (String.IsNullOrWhiteSpace(SerialNo) ? "NULL," : "'" + Utils.ReplaceChars(SerialNo) + "',");
            stQueryString += "AssetStatus=" + (String.IsNullOrWhiteSpace(AssetStatus) ? "NULL," : "'" + Utils.ReplaceChars(AssetStatus) + "',");
            stQueryString += "AssetCondition=" + (String.IsNullOrWhiteSpace(AssetCondition) ? "NULL," : "'" + Utils.ReplaceChars(AssetCondition) + "',");
            stQueryString += "Notes=" + (String.IsNullOrWhiteSpace(Notes) ? "NULL," : "'" + Utils.ReplaceChars(Notes) + "',");
            stQueryString += "RegistrationNo=" + (String.IsNullOrWhiteSpace(RegistrationNo) ? "NULL," : "'" + Utils.ReplaceChars(RegistrationNo) + "',");
            stQueryString += "BranchCode=" + (String.IsNullOrWhiteSpace(BranchCode) ? "NULL," : "'" + Utils.ReplaceChars(BranchCode) + "',");
            stQueryString += "LocationName=" + (String.IsNullOrWhiteSpace(LocationName) ? "NULL," : "'" + Utils.ReplaceChars(LocationName) + "',");
            stQueryString += "Personnel=" + (String.IsNullOrWhiteSpace(Personnel) ? "NULL," : "'" + Utils.ReplaceChars(Personnel) + "',");
            stQueryString += "CheckInDate=" + (String.IsNullOrWhiteSpace(CheckInDate) ? "NULL," : "'" + Utils.ReplaceChars(CheckInDate) + "',");
            stQueryString += "CheckOutDate=" + (String.IsNullOrWhiteSpace(CheckOutDate) ? "NULL," : "'" + Utils.ReplaceChars(CheckOutDate) + "',");
            stQueryString += "AcquisitionDate=" + (String.IsNullOrWhiteSpace(AcquisitionDate) ? "NULL," : "'" + Utils.ReplaceChars(AcquisitionDate) + "',");
            stQueryString += "SupplierCode=" + (String.IsNullOrWhiteSpace(SupplierCode) ? "NULL," : "'" + Utils.ReplaceChars(SupplierCode) + "',");
            stQueryString += "PONo=" + (String.IsNullOrWhiteSpace(PONo) ? "NULL," : "'" + Utils.ReplaceChars(PONo) + "',");
            stQueryString += "ContractNo=" + (String.IsNullOrWhiteSpace(ContractNo) ? "NULL," : "'" + Utils.ReplaceChars(ContractNo) + "',");
            stQueryString += "InvoiceNo=" + (String.IsNullOrWhiteSpace(InvoiceNo) ? "NULL," : "'" + Utils.ReplaceChars(InvoiceNo) + "',");
            stQueryString += "InvoiceDate=" + (String.IsNullOrWhiteSpace(InvoiceDate) ? "NULL," : "'" + Utils.ReplaceChars(InvoiceDate) + "',");
            // Money columns are always set to the quoted decimal text, so a property left at its
            // default writes 0.
            stQueryString += "BuyingPrice='" + BuyingPrice.ToString() + "',";
            stQueryString += "Warranty=" + (String.IsNullOrWhiteSpace(Warranty) ? "NULL," : "'" + Utils.ReplaceChars(Warranty) + "',");
            stQueryString += "AmortizedAmount='" + AmortizedAmount.ToString() + "',";
            stQueryString += "StartValue='" + StartValue.ToString() + "',";
            stQueryString += "StartValueDate=" + (String.IsNullOrWhiteSpace(StartValueDate) ? "NULL," : "'" + Utils.ReplaceChars(StartValueDate) + "',");
            stQueryString += "TotalDepreciation='" + TotalDepreciation.ToString() + "',";
            stQueryString += "SalvageValue='" + SalvageValue.ToString() + "',";
            stQueryString += "CurrentValue='" + CurrentValue.ToString() + "',";
            stQueryString += "CurrentValueDate=" + (String.IsNullOrWhiteSpace(CurrentValueDate) ? "NULL," : "'" + Utils.ReplaceChars(CurrentValueDate) + "',");
            stQueryString += "DBName=" + (String.IsNullOrWhiteSpace(DBName) ? "NULL," : "'" + Utils.ReplaceChars(DBName) + "',");
            stQueryString += "CreatedBy=" + (String.IsNullOrWhiteSpace(CreatedBy) ? "NULL," : "'" + Utils.ReplaceChars(CreatedBy) + "',");
            stQueryString += "DateCreated=" + (String.IsNullOrWhiteSpace(DateCreated) ? "NULL," : "'" + Utils.ReplaceChars(DateCreated) + "',");
            stQueryString += "LastModifiedBy=" + (String.IsNullOrWhiteSpace(LastModifiedBy) ? "NULL," : "'" + Utils.ReplaceChars(LastModifiedBy) + "',");
            // HasTransacted is set here, just before LastModifiedDate. That keeps LastModifiedDate
            // as the final assignment, the one written without a trailing comma.
            stQueryString += "HasTransacted=" + (String.IsNullOrWhiteSpace(HasTransacted) ? "NULL," : "'" + Utils.ReplaceChars(HasTransacted) + "',");
            stQueryString += "LastModifiedDate=" + (String.IsNullOrWhiteSpace(LastModifiedDate) ? "NULL" : "'" + Utils.ReplaceChars(LastModifiedDate) + "'");
            // The key comes from the EditRefID parameter, passed through Utils.ReplaceChars and
            // quoted like the other values.
            stQueryString += " WHERE RefID ='" + Utils.ReplaceChars(EditRefID) + "'";
            return mDAL.ExecuteQuery(stQueryString);
        }

        /// <summary>
        /// Acts on the asset argument, not on the instance the method is called on. The
        /// HasTransacted check reads that object's in-memory value, not the table, so the object
        /// must carry the current flag.
        /// </summary>
        public int Delete(DAL mDAL,CompanyAssets asset)
        {
            // The comparison goes through Utils.EqualsIgnoreCase with the literal "Y". Only when
            // it reports a match is the delete refused.
            if(Utils.EqualsIgnoreCase(asset.HasTransacted,"Y"))
            {
                // Throws a plain Exception instead of returning a count, so callers that allow
                // deletion must catch it to report the refusal.
                throw new Exception("Asset has transacted. Cannot delete");
            }
            else
            {
                // Removes the row whose RefID matches the asset's RefID and returns the int from
                // mDAL.ExecuteQuery.
                return mDAL.ExecuteQuery("DELETE FROM Main.CompanyAssets WHERE RefID='" + Utils.ReplaceChars(asset.RefID) + "'");
            }
            
        }
    }
}
