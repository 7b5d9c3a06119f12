/*
 * Reads, inserts and updates next-of-kin rows in the Main.NextOfKins table, one object per row.
 * GetRecords builds a SELECT with optional employer and payroll filters and joins Main.Relation to
 * fill RelationName. It then maps each row into a new instance, turning every NULL into an empty
 * string. SaveAsNew and SaveAsEdit go the other way: they write the current instance's properties
 * into SQL text, with any blank property becoming NULL, and hand that text to the DAL passed in.
 * No connection or other state is kept between calls, since each method takes its DAL as an
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    /// <summary>
    /// Every property holds its column value as text, including DOB, DateLastChanged and Ratio, so
    /// no parsing or formatting is done here and values reach the SQL exactly as set.
    /// </summary>
    public class NextOfKins
    {
        public string NokID { get; set; }
        public string EmployerCode { get; set; }
        public string PayrollNo { get; set; }
        public string TitleCode { get; set; }
        public string Names { get; set; }
        public string Gender { get; set; }
        public string IDNumber { get; set; }
        public string PhoneNo { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string DOB { get; set; }
        public string RelationCode { get; set; }
        public string DateLastChanged { get; set; }
        public string SpecialNotes { get; set; }
        public string Cellular { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Ratio { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Filled only by GetRecords from the Main.Relation join; SaveAsNew and SaveAsEdit never
        /// write it, so setting it has no effect on the table.
        /// </summary>
        public string RelationName { get; set; }

        public NextOfKins()
        {
        }

        /// <summary>
        /// Returns a new list and leaves the instance it is called on unchanged. A blank or
        /// whitespace empCode or PayNo adds no filter, so passing both blank returns every row that
        /// has a payroll number.
        /// </summary>
        public List<NextOfKins> GetRecords(DAL mDAL, string empCode, string PayNo)
        {
            // The base condition PayrollNo IS NOT NULL lets each optional filter be appended with
            // a plain AND. RelationCode is qualified as A.RelationCode because both joined tables
            // have that column. The left join keeps a next of kin whose code has no Relation row,
            // and RelationName is then empty.
            var SQL = "SELECT NokID,EmployerCode,PayrollNo,TitleCode,Names,Gender,IDNumber,PhoneNo,Address1,Address2,DOB,A.RelationCode,DateLastChanged,SpecialNotes,Cellular,Fax,Email,Ratio,Address,B.RelationName FROM Main.NextOfKins A LEFT JOIN Main.Relation B ON A.RelationCode=B.RelationCode WHERE PayrollNo IS NOT NULL ";
            // For example, empCode "E01" with PayNo blank appends only the EmployerCode condition,
            // so every next of kin of that employer is returned.
            if (!Utils.StringIsNullOrWhiteSpace(empCode))
                SQL += " AND EmployerCode='" + Utils.ReplaceChars(empCode) + "'";
            if (!Utils.StringIsNullOrWhiteSpace(PayNo))
                SQL += " AND PayrollNo='" + Utils.ReplaceChars(PayNo) + "'";

            // The table is disposed when the block ends, after all rows have been copied into
            // plain objects.
            using (DataTable dt = mDAL.GetRecordsAsDataTable(SQL))
            {
                var D = new List<NextOfKins>();
                foreach (DataRow dr in dt.Rows)
                {
                    var K = new NextOfKins();
                    // Each DBNull is mapped to an empty string, so string properties read back
                    // here are never null, and a NULL column looks the same to callers as an empty
                    // one.
                    K.NokID = Convert.ToString(dr["NokID"] == DBNull.Value ? "" : dr["NokID"]);
                    K.EmployerCode = Convert.ToString(dr["EmployerCode"] == DBNull.Value ? "" : dr["EmployerCode"]);
                    K.PayrollNo = Convert.ToString(dr["PayrollNo"] == DBNull.Value ? "" : dr["PayrollNo"]);
                    K.TitleCode = Convert.ToString(dr["TitleCode"] == DBNull.Value ? "" : dr["TitleCode"]);
                    K.Names = Convert.ToString(dr["Names"] == DBNull.Value ? "" : dr["Names"]);
                    K.Gender = Convert.ToString(dr["Gender"] == DBNull.Value ? "" : dr["Gender"]);
                    K.IDNumber = Convert.ToString(dr["IDNumber"] == DBNull.Value ? "" : dr["IDNumber"]);
                    K.PhoneNo = Convert.ToString(dr["PhoneNo"] == DBNull.Value ? "" : dr["PhoneNo"]);
                    K.Address1 = Convert.ToString(dr["Address1"] == DBNull.Value ? "" : dr["Address1"]);
                    K.Address2 = Convert.ToString(dr["Address2"] == DBNull.Value ? "" : dr["Address2"]);
                    K.DOB = Convert.ToString(dr["DOB"] == DBNull.Value ? "" : dr["DOB"]);
                    K.RelationCode = Convert.ToString(dr["RelationCode"] == DBNull.Value ? "" : dr["RelationCode"]);
                    K.DateLastChanged = Convert.ToString(dr["DateLastChanged"] == DBNull.Value ? "" : dr["DateLastChanged"]);
                    K.SpecialNotes = Convert.ToString(dr["SpecialNotes"] == DBNull.Value ? "" : dr["SpecialNotes"]);
                    K.Cellular = Convert.ToString(dr["Cellular"] == DBNull.Value ? "" : dr["Cellular"]);
                    K.Fax = Convert.ToString(dr["Fax"] == DBNull.Value ? "" : dr["Fax"]);
                    K.Email = Convert.ToString(dr["Email"] == DBNull.Value ? "" : dr["Email"]);
                    K.Ratio = Convert.ToString(dr["Ratio"] == DBNull.Value ? "" : dr["Ratio"]);
                    K.Address = Convert.ToString(dr["Address"] == DBNull.Value ? "" : dr["Address"]);
                    K.RelationName = Convert.ToString(dr["RelationName"] == DBNull.Value ? "" : dr["RelationName"]);
                    D.Add(K);
                }
                return D;
            }
        }

        /// <summary>
        /// Values are appended in the same order as the column list, so a new column must be added
        /// at the same position in both. Returns whatever mDAL.ExecuteQuery returns for the
        /// statement.
        /// </summary>
        public int SaveAsNew(DAL mDAL)
        {
            var SQL = "INSERT INTO Main.NextOfKins(NokID,EmployerCode,PayrollNo,TitleCode,Names,Gender,IDNumber,PhoneNo,Address1,Address2,DOB,RelationCode,DateLastChanged,SpecialNotes,Cellular,Fax,Email,Ratio,Address)VALUES(";
            // Null, empty or whitespace values become the SQL literal NULL, and others are wrapped
            // in single quotes after Utils.ReplaceChars. Because GetRecords turns NULL into "", a
            // record that is read and saved back keeps its NULLs.
            SQL += (string.IsNullOrWhiteSpace(NokID) ? "NULL," : ("'" + Utils.ReplaceChars(NokID) + "',"));
            SQL += (string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : ("'" + Utils.ReplaceChars(EmployerCode) + "',"));
            SQL += (string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : ("'" + Utils.ReplaceChars(PayrollNo) + "',"));
            SQL += (string.IsNullOrWhiteSpace(TitleCode) ? "NULL," : ("'" + Utils.ReplaceChars(TitleCode) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Names) ? "NULL," : ("'" + Utils.ReplaceChars(Names) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Gender) ? "NULL," : ("'" + Utils.ReplaceChars(Gender) + "',"));
            SQL += (string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : ("'" + Utils.ReplaceChars(IDNumber) + "',"));
            SQL += (string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : ("'" + Utils.ReplaceChars(PhoneNo) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Address1) ? "NULL," : ("'" + Utils.ReplaceChars(Address1) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Address2) ? "NULL," : ("'" + Utils.ReplaceChars(Address2) + "',"));
            SQL += (string.IsNullOrWhiteSpace(DOB) ? "NULL," : ("'" + Utils.ReplaceChars(DOB) + "',"));
            SQL += (string.IsNullOrWhiteSpace(RelationCode) ? "NULL," : ("'" + Utils.ReplaceChars(RelationCode) + "',"));
            SQL += (string.IsNullOrWhiteSpace(DateLastChanged) ? "NULL," : ("'" + Utils.ReplaceChars(DateLastChanged) + "',"));
            SQL += (string.IsNullOrWhiteSpace(SpecialNotes) ? "NULL," : ("'" + Utils.ReplaceChars(SpecialNotes) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Cellular) ? "NULL," : ("'" + Utils.ReplaceChars(Cellular) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Fax) ? "NULL," : ("'" + Utils.ReplaceChars(Fax) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Email) ? "NULL," : ("'" + Utils.ReplaceChars(Email) + "',"));
            SQL += (string.IsNullOrWhiteSpace(Ratio) ? "NULL," : ("'" + Utils.ReplaceChars(Ratio) + "',"));
            // The last value closes the VALUES list with a parenthesis instead of a comma; if a
            // column is added after Address, this terminator has to move.
            SQL += (string.IsNullOrWhiteSpace(Address) ? "NULL)" : ("'" + Utils.ReplaceChars(Address) + "')"));
            return mDAL.ExecuteQuery(SQL);
        }

        /// <summary>
        /// Overwrites every column of the row whose NokID equals RefNokID, NokID itself included,
        /// so the key can be changed by setting NokID to a new value and passing the old one as
        /// RefNokID. Blank properties clear their columns to NULL rather than leaving them
        /// untouched.
        /// </summary>
        public int SaveAsEdit(DAL mDAL, string RefNokID)
        {
            var SQL = " UPDATE Main.NextOfKins SET ";
            SQL += "NokID="+(string.IsNullOrWhiteSpace(NokID) ? "NULL," : ("'" + Utils.ReplaceChars(NokID) + "',"));
            SQL += "EmployerCode="+(string.IsNullOrWhiteSpace(EmployerCode) ? "NULL," : ("'" + Utils.ReplaceChars(EmployerCode) + "',"));
            SQL += "PayrollNo="+(string.IsNullOrWhiteSpace(PayrollNo) ? "NULL," : ("'" + Utils.ReplaceChars(PayrollNo) + "',"));
            SQL += "TitleCode="+(string.IsNullOrWhiteSpace(TitleCode) ? "NULL," : ("'" + Utils.ReplaceChars(TitleCode) + "',"));
            SQL += "Names="+(string.IsNullOrWhiteSpace(Names) ? "NULL," : ("'" + Utils.ReplaceChars(Names) + "',"));
            SQL += "Gender="+(string.IsNullOrWhiteSpace(Gender) ? "NULL," : ("'" + Utils.ReplaceChars(Gender) + "',"));
            SQL += "IDNumber="+(string.IsNullOrWhiteSpace(IDNumber) ? "NULL," : ("'" + Utils.ReplaceChars(IDNumber) + "',"));
            SQL += "PhoneNo="+(string.IsNullOrWhiteSpace(PhoneNo) ? "NULL," : ("'" + Utils.ReplaceChars(PhoneNo) + "',"));
            SQL += "Address1="+(string.IsNullOrWhiteSpace(Address1) ? "NULL," : ("'" + Utils.ReplaceChars(Address1) + "',"));
            SQL += "Address2="+(string.IsNullOrWhiteSpace(Address2) ? "NULL," : ("'" + Utils.ReplaceChars(Address2) + "',"));
            SQL += "DOB="+(string.IsNullOrWhiteSpace(DOB) ? "NULL," : ("'" + Utils.ReplaceChars(DOB) + "',"));
            SQL += "RelationCode="+(string.IsNullOrWhiteSpace(RelationCode) ? "NULL," : ("'" + Utils.ReplaceChars(RelationCode) + "',"));
            SQL += "DateLastChanged="+(string.IsNullOrWhiteSpace(DateLastChanged) ? "NULL," : ("'" + Utils.ReplaceChars(DateLastChanged) + "',"));
            SQL += "SpecialNotes="+(string.IsNullOrWhiteSpace(SpecialNotes) ? "NULL," : ("'" + Utils.ReplaceChars(SpecialNotes) + "',"));
            SQL += "Cellular="+(string.IsNullOrWhiteSpace(Cellular) ? "NULL," : ("'" + Utils.ReplaceChars(Cellular) + "',"));
            SQL += "Fax="+(string.IsNullOrWhiteSpace(Fax) ? "NULL," : ("'" + Utils.ReplaceChars(Fax) + "',"));
            SQL += "Email="+(string.IsNullOrWhiteSpace(Email) ? "NULL," : ("'" + Utils.ReplaceChars(Email) + "',"));
            SQL += "Ratio="+(string.IsNullOrWhiteSpace(Ratio) ? "NULL," : ("'" + Utils.ReplaceChars(Ratio) + "',"));
            // Address is the last assignment, so it has no trailing comma before the WHERE clause.
            SQL += "Address="+(string.IsNullOrWhiteSpace(Address) ? "NULL" : ("'" + Utils.ReplaceChars(Address) + "'"));
            // If no row has NokID equal to RefNokID, the statement matches nothing and no row is
            // changed.
            SQL += " WHERE NokID ='" + Utils.ReplaceChars(RefNokID) + "'";
            return mDAL.ExecuteQuery(SQL);
        }
    }
}
