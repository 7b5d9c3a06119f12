/*
 * Handles responses from guarantors and witnesses on pending member loan applications, reports
 * guarantorship links on loans that still have a balance, and provides loan helpers:
 * reference-number generation, guarantee counting, sub-sector back-filling and arrears
 * classification. Both response methods need an open transaction on mDAL. Each checks its inputs
 * and the application's status, looks up the loanee and the responding member, saves the response,
 * then texts and emails the loanee. UpdateWitnessResponse writes through that same transaction, so
 * it is only reached after the caller's check has passed. The read methods build SQL against the
 * Main schema or against databases named in _saccoSettings, and map NULL columns to empty strings
 * or zero.
 */
using System.Collections.Generic; 
using System.Linq;
using System.Data; 
using System;
using LantaBex.Common.Data; 
using LantaBex.Common.Utilities;
using System.Net.Mail; 
using System.Net.Mime;

namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {
        /// <summary>
        /// Processes a guarantor's response to a guarantor request. Available responses are Accepted or Rejected
        /// </summary>
        /// <param name="DBName">DB Name of loan record</param>
        /// <param name="loanRefNo">The Loan Ref No </param>
        /// <param name="guarantorReponse">Response.Accepted or Rejected</param>
        /// <param name="acceptedAmount">The Guaranteed amount. Override requested amount</param>
        /// <param name="guarantorMemberNo">The guarantors MemberNo</param>
        /// <param name="notes">Any notes FOC</param>
        public void ProcessMemberLoanApplicationGuarantorResponse(string DBName, string loanRefNo, string guarantorReponse, string acceptedAmount, string guarantorMemberNo, string notes)
        {
            
            // The response is saved and notifications are sent inside the caller's transaction, so
            // this method refuses to run without one; the caller decides whether to commit or roll
            // back.
            if (mDAL.GetTransaction() == null)
                throw new LantaBexException("'ProcessMemberLoanApplicationGuarantorResponse' must be called in SQL Transaction");

            // This numeric check runs before the response type is known, so even a rejection must
            // supply a numeric amount (for example "0"), although a rejection later replaces it
            // with "0".
            if (!Utils.IsNumber(acceptedAmount))
            {
                throw new LantaBexException("Invalid Amount");
            }

            if (Utils.StringIsNullOrWhiteSpace(guarantorReponse))
            {
                throw new LantaBexException("Invalid Guarantor Response");
            }

            if (Utils.StringIsNullOrWhiteSpace(loanRefNo))
            {
                throw new LantaBexException("Invalid Loan Ref No");
            }

            if (Utils.StringIsNullOrWhiteSpace(guarantorMemberNo))
            {
                throw new LantaBexException("Invalid Guarantor Member No");
            }
             
            MemberLoanApplication member_loan_application = (new MemberLoanApplication()).GetRecords(mDAL, DBName, loanRefNo).SingleOrDefault();
            if (member_loan_application == null) throw new LantaBexException("Loan Not Found");

            // Status checks run in a fixed order, so a specific message is shown for Appraised,
            // UserCancelled and Rejected. Any status other than Pending, compared
            // case-insensitively, is then refused with the generic message.
            if (Utils.EqualsIgnoreCase(member_loan_application.ProcessStatus,"Appraised"))
            {
                throw new LantaBexException("Loan Already Appraised");
            }
            if (Utils.EqualsIgnoreCase(member_loan_application.ProcessStatus,"UserCancelled"))
            {
                throw new LantaBexException("Loanee cancelled loan request");
            }
            if (Utils.EqualsIgnoreCase(member_loan_application.ProcessStatus,"Rejected"))
            {
                throw new LantaBexException("Loan is rejected");
            }
            if (!Utils.EqualsIgnoreCase(member_loan_application.ProcessStatus,"Pending"))
            {
                throw new LantaBexException("Cannot modify the guarantors for this loan. Loan Status = " + member_loan_application.ProcessStatus);
            }

            SaccoMember loanee = (new SaccoMember()).GetRecords(mDAL, member_loan_application.MemberNo).SingleOrDefault();
              
            // Only the guarantor is checked for existence; the loanee record is used later for
            // names and contact details.
            SaccoMember guarantor = (new SaccoMember()).GetRecords(mDAL, guarantorMemberNo).SingleOrDefault();
            if (guarantor == null)
            {
                throw new LantaBexException("Invalid Guarantor Record");
            }
            CommsManager comms = new CommsManager(mDAL, _saccoSettings, this.mDAL.GetServerDateTime(),"","","");

            // The guarantor must already have a request row for this loan in the given database;
            // its RequestedAmount and RequestTimeStamp are carried into the saved response.
            MemberLoanApplicationGuarantor guarantorloanrecord = (new MemberLoanApplicationGuarantor()).GetRecords(mDAL, DBName, loanRefNo, guarantorMemberNo).SingleOrDefault();

            if (guarantorloanrecord == null) throw new LantaBexException("Loan Not Found");
            string submsg = "";

            // Responses are matched case-insensitively, but the raw string as passed is what gets
            // stored in GuarantorResponse.
            if (Utils.EqualsIgnoreCase(guarantorReponse, "Accepted"))
            {
                // An accepted amount must be positive and no larger than the amount requested from
                // this guarantor. For example, with 50,000 requested, 60,000 is refused and 30,000
                // goes on to the balance check.
                if (!Utils.IsPositiveDecimal(acceptedAmount)) throw new LantaBexException("Invalid Accepted Amount");
                decimal am = Convert.ToDecimal(acceptedAmount);

                if (am > guarantorloanrecord.RequestedAmount)
                {
                    throw new LantaBexException("Accepted Amount cannot be more than requested amount");
                }

                LoanTypes lt = (new LoanTypes()).GetRecords(mDAL, guarantorloanrecord.LoanTypeCode).SingleOrDefault();
                string schemeUsed = lt.SchemeUsed;

                // The balance check runs only when the loan type names a savings scheme; otherwise
                // any positive amount up to the requested one is accepted.
                if (!Utils.StringIsNullOrWhiteSpace(schemeUsed))
                {

 
 
                    // Both figures are computed up front, but only one of them decides the
                    // outcome, depending on the bolIsSaccoZalledor flag.
                    decimal check = (new DBDataHelper(this.mDAL,this._saccoSettings)).GetMemberAvailableShares(lt, guarantor);
 
                    SavingScheme s = (new SavingScheme()).GetRecords(mDAL, schemeUsed, false).SingleOrDefault();
                    decimal sch = (new DBDataHelper(this.mDAL,this._saccoSettings)).GetMemberBOSASchemeBalance(schemeUsed,
                    this._saccoSettings.LatestDB, this._saccoSettings.LatestPeriodCode, guarantor);

                    // With the flag set, the limit is the guarantor's available shares for this
                    // loan type. Without it, the limit is the guarantor's balance in the loan
                    // type's scheme for the latest database and period. With a balance of 20,000
                    // and an accepted amount of 30,000, the acceptance fails and the message
                    // quotes 20,000.
                    if (Utils.bolIsSaccoZalledor)
                    {
                        if (check < am)
                        {
                            throw new LantaBexException("Dear member, Your guarantorship acceptance failed because the maximum amount (available balance) you can guarantee is " + Utils.FormatPesa(check));
                        }
                    }
                    else
                    {
                        if (sch < am )
                        {
                            throw new LantaBexException("Dear member, Your guarantorship acceptance failed because your balance for scheme " + s.SchemeName + " is " + Utils.FormatPesa(sch));
                        }
                    }

                    if (guarantorloanrecord.RequestedAmount < am)
                    {
                        throw new LantaBexException("You cannot guarantee more than was requested");
                    }

                    
                }

                submsg = "Dear member " + Utils.ToTitleCase(loanee.FullNames) + ", Your guarantorship request sent to " + guarantor.FullNames + " has been ACCEPTED. Amount guaranteed is Ksh " + Utils.FormatPesa(Convert.ToDecimal(acceptedAmount));
            }
            else if (Utils.EqualsIgnoreCase(guarantorReponse, "Rejected"))
            {
              
                submsg = "Dear member " + Utils.ToTitleCase(loanee.FullNames) + ", Your guarantorship request sent to " + guarantor.FullNames + " has been REJECTED.";
                // A rejection stores an accepted amount of zero whatever amount was supplied.
                acceptedAmount = "0";
                   
                
            }
            else
            {

                throw new LantaBexException("Invalid Guarantor Response");
            }

            // Server time, not local machine time, stamps the response date and timestamp in the
            // database's expected format.
            ServerDateTime def_dte=this.mDAL.GetServerDateTime();

            (new MemberLoanApplicationGuarantor()
            {
                LoanRefNo = loanRefNo,
                GuarantorMemberNo = guarantorMemberNo,
                RequestedAmount = guarantorloanrecord.RequestedAmount,
                RequestTimeStamp = guarantorloanrecord.RequestTimeStamp,
                GuarantorResponse = guarantorReponse,
                AcceptedAmount = Convert.ToDecimal(acceptedAmount),
                ResponseDate = def_dte.DateInMySQLFormat,
                ResponseTimeStamp = def_dte.DateTimeStampInMySQLFormat,
                GuarantorNotes = notes 
            }).SaveAsEdit(mDAL, DBName, loanRefNo, guarantorMemberNo);

            // An SMS is attempted only when the phone number is longer than six characters, and an
            // email only when the address passes validation. A loanee may get both, one or
            // neither.
            if (loanee.PhoneNo.Length > 6)
            {
                comms.SendSMS(loanee.PhoneNo, submsg, loanee, "Guarantorship Request Response", "200");
            }

            if (Utils.IsValidEMailAddress(loanee.EMailAddress))
            {
                comms.SendEMail(loanee.EMailAddress, "Guarantorship Request Response", submsg);
            }
 
        }

        /// <summary>
        /// Processes a loanee's witnesses reponse to loan request. Available responses are Accepted or Rejected
        /// </summary>
        /// <param name="DBName">DB Name of loan record</param>
        /// <param name="loanRefNo">The Loan Ref No</param>
        /// <param name="witnessReponse">Response.Accepted or Rejected</param>
        /// <param name="witnessMemberNo">The witness's MemberNo</param>
        /// <param name="notes">Any notes FOC</param>
        public void ProcessMemberLoanApplicationWitnessResponse(string DBName, string loanRefNo, string witnessReponse,
            string witnessMemberNo, string notes)
        {

            // Like the guarantor path, this requires an open transaction, which
            // UpdateWitnessResponse also relies on for its direct SQL update.
            if (mDAL.GetTransaction() == null)
                throw new LantaBexException("'ProcessMemberLoanApplicationWitnessResponse' must be called in SQL Transaction");

            //Check input parameters first
            if (Utils.StringIsNullOrWhiteSpace(witnessReponse))
            {
                throw new LantaBexException("Invalid Witness Response");
            }

            if (Utils.StringIsNullOrWhiteSpace(loanRefNo))
            {
                throw new LantaBexException("Invalid Loan Ref No");
            }

            if (Utils.StringIsNullOrWhiteSpace(witnessMemberNo))
            {
                throw new LantaBexException("Invalid Witness Member No");
            }


            // The same status checks as for guarantors apply: only a Pending application can take
            // a witness response.
            MemberLoanApplication member_loan_application = (new MemberLoanApplication()).GetRecords(mDAL, DBName, loanRefNo).SingleOrDefault();
            if (member_loan_application == null) throw new LantaBexException("Loan Not Found");

            if (Utils.EqualsIgnoreCase(member_loan_application.ProcessStatus, "Appraised"))
            {
                throw new LantaBexException("Loan Already Appraised");
            }
            if (Utils.EqualsIgnoreCase(member_loan_application.ProcessStatus, "UserCancelled"))
            {
                throw new LantaBexException("Loanee cancelled loan request");
            }
            if (Utils.EqualsIgnoreCase(member_loan_application.ProcessStatus, "Rejected"))
            {
                throw new LantaBexException("Loan is rejected");
            }
            if (!Utils.EqualsIgnoreCase(member_loan_application.ProcessStatus, "Pending"))
            {
                throw new LantaBexException("Cannot modify the witnesses for this loan. Loan Status = " + member_loan_application.ProcessStatus);
            }

            SaccoMember loanee = (new SaccoMember()).GetRecords(mDAL, member_loan_application.MemberNo).SingleOrDefault();
 
            SaccoMember guarantor = (new SaccoMember()).GetRecords(mDAL, witnessMemberNo).SingleOrDefault();
            if (guarantor == null)
            {
                throw new LantaBexException("Invalid Guarantor Record");
            }
            CommsManager comms = new CommsManager(mDAL, _saccoSettings, this.mDAL.GetServerDateTime(), "", "", "");

            // The witness must have an existing request row for this loan; the update below only
            // changes that row and never inserts one.
            MemberLoanApplicationWitnesses witness_loan_application = (new MemberLoanApplicationWitnesses()).GetRecords(mDAL, DBName, loanRefNo, witnessMemberNo).SingleOrDefault();

            if (witness_loan_application == null) throw new LantaBexException("Loan witness request record Not Found");

            string submsg = "";

            // The response is matched case-insensitively, and the canonical "Accepted" or
            // "Rejected" spelling is what gets written, unlike the guarantor path.
            if (Utils.EqualsIgnoreCase(witnessReponse, "Accepted"))
            {
                submsg = "Dear member " + Utils.ToTitleCase(loanee.FullNames) + ", Your loan application witness request sent to " +
                    guarantor.FullNames + ", Member No " + witnessMemberNo + " , has been ACCEPTED.";
                UpdateWitnessResponse(DBName, "Accepted", notes, loanRefNo, witnessMemberNo);
            }
            else if (Utils.EqualsIgnoreCase(witnessReponse, "Rejected"))
            {

                submsg = "Dear member " + Utils.ToTitleCase(loanee.FullNames) + ", Your  loan application witness request sent to " +
                    guarantor.FullNames + ", Member No " + witnessMemberNo + " , has been REJECTED.";
                UpdateWitnessResponse(DBName, "Rejected", notes, loanRefNo, witnessMemberNo);

            }
            else
            {

                throw new LantaBexException("Invalid Guarantor Response");
            }

            // Notification rules match the guarantor path: SMS for phone numbers longer than six
            // characters, email for addresses that pass validation.
            if (loanee.PhoneNo.Length > 6)
            {
                comms.SendSMS(loanee.PhoneNo, submsg, loanee, "Witness Request Response", "200");
            }

            if (Utils.IsValidEMailAddress(loanee.EMailAddress))
            {
                comms.SendEMail(loanee.EMailAddress, "Witness Request Response", submsg);
            }
            
        }


        /// <summary>
        /// Writes a witness's response straight to the MemberLoanApplicationWitnesses table of the
        /// given database, using the transaction already open on mDAL.
        /// </summary>
        private void UpdateWitnessResponse(string DBName, string response, string notes, string loanRefNo, string witnessMemberNo)
        {
            // The transaction's own connection is used and attached to the command, so the update
            // commits or rolls back together with the rest of the caller's work.
            IDbTransaction tx = (IDbTransaction)mDAL.GetTransaction();
            using (IDbCommand cmd = tx.Connection.CreateCommand())
            {
                cmd.Transaction = tx;
                // The database name cannot be a parameter, so it is placed in backtick quotes with
                // any embedded backtick doubled. The response date comes from the database
                // server's CURRENT_DATE().
                cmd.CommandText = "UPDATE `" + DBName.Replace("`", "``") + "`.MemberLoanApplicationWitnesses SET WitnessResponse=?"
                    + ",ResponseDate=CURRENT_DATE(),WitnessNotes=?"
                    + " WHERE LoanRefNo=? AND WitnessMemberNo=?";
                // The placeholders are positional question marks, so parameters must be added in
                // the same order they appear in the SQL: response, notes, loan ref, member number.
                // Null notes are stored as an empty string.
                AddCommandParameter(cmd, "@response", response);
                AddCommandParameter(cmd, "@notes", notes ?? "");
                AddCommandParameter(cmd, "@loanRefNo", loanRefNo);
                AddCommandParameter(cmd, "@witnessMemberNo", witnessMemberNo);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds one parameter to a command and turns a null value into DBNull.Value, so that a
        /// database NULL is sent.
        /// </summary>
        private static void AddCommandParameter(IDbCommand cmd, string name, object value)
        {
            IDbDataParameter p = cmd.CreateParameter();
            p.ParameterName = name;
            p.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(p);
        }

        /// <summary>
        /// Lists the active loans that the given member guarantees for other members, one entry per
        /// guarantee commitment, newest issue date first.
        /// </summary>
        public List<GuarantorInfo> GetLoansGuaranteedByMe(SaccoMember Me)
        {
            
            List<GuarantorInfo> Past = new List<GuarantorInfo>();

            // The loan type is found by matching the first character of the loan serial number to
            // LoanSerialIdentifier. Only loans with a positive balance and a known borrower are
            // kept, and a member guaranteeing their own loan is excluded. Issue dates come back as
            // text in two formats, and the expected end date is the start date plus the repayment
            // period in months.
            string query = "SELECT A.GuarantorMemberNumber,A.LoanSerialNumber,A.AmountCommitted,A.PledgedAmt,"
                            + "CONCAT(B.Surname,' ',B.OtherNames) GuarantorName,B.PhoneNo AS GuarantorPhoneNo,"
                            + "C.MemberNumber AS LoaneeMemberNo,C.LoanAmount,C.LoanBalance,"
                            + "CAST(DATE_FORMAT(C.IssueDate,'%d/%m/%Y') AS CHAR)  AS IssueDate,"
                            + "CAST(DATE_FORMAT(C.IssueDate,'%d %b %Y') AS CHAR)  AS SKWDFMT,"
                            + "CONCAT(D.Surname,' ',D.OtherNames) AS LoaneeName,D.PhoneNo AS LoaneePhoneNo,"
                            + "E.LoanTypeCode,E.LoanTypeName,"
                            + "CAST(DATE_FORMAT( DATE_ADD(C.StartDate, INTERVAL C.RepaymentPeriod MONTH),'%d/%m/%Y') AS CHAR)"
                            + " AS ExpectedEndDate FROM Main.CommittedMembersShares A "
                            + "LEFT JOIN Main.MembersMasterFile B ON A.GuarantorMemberNumber=B.MemberNo "
                            + "LEFT JOIN Main.LoansInService C ON A.LoanSerialNumber=C.LoanSerialNumber "
                            + "LEFT JOIN Main.MembersMasterFile D ON C.MemberNumber=D.MemberNo "
                            + "LEFT JOIN Main.LoanTypes E ON LEFT(A.LoanSerialNumber,1)=E.LoanSerialIdentifier WHERE C.LoanBalance>0 "
                            + "AND A.GuarantorMemberNumber='" + Utils.ReplaceChars(Me.MemberNo) + "' AND"
                            + "(A.GuarantorMemberNumber<>C.MemberNumber) AND C.MemberNumber IS NOT NULL "
                            + "ORDER BY C.IssueDate DESC,A.LoanSerialNumber";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(query))
            {

                // Every column is read with a NULL guard: text fields become "" and amounts become
                // 0, so callers never see DBNull.
                foreach (DataRow dr in dt.Rows)
                {
                    Past.Add(new GuarantorInfo()
                    {
                        LoanSerialNumber = Convert.ToString(dr["LoanSerialNumber"] == DBNull.Value ? "" : dr["LoanSerialNumber"]),
                        LoaneeMemberNo = Convert.ToString(dr["LoaneeMemberNo"] == DBNull.Value ? "" : dr["LoaneeMemberNo"]),
                        LoaneeName = Convert.ToString(dr["LoaneeName"] == DBNull.Value ? "" : dr["LoaneeName"]),
                        GuarantorName = Convert.ToString(dr["GuarantorName"] == DBNull.Value ? "" : dr["GuarantorName"]),
                        GuarantorMemberNo = Convert.ToString(dr["GuarantorMemberNumber"] == DBNull.Value ? "" : dr["GuarantorMemberNumber"]),
                        LoaneePhoneNo = Convert.ToString(dr["LoaneePhoneNo"] == DBNull.Value ? "" : dr["LoaneePhoneNo"]),
                        GuarantorPhoneNo = Convert.ToString(dr["GuarantorPhoneNo"] == DBNull.Value ? "" : dr["GuarantorPhoneNo"]),
                        LoanTypeCode = Convert.ToString(dr["LoanTypeCode"] == DBNull.Value ? "" : dr["LoanTypeCode"]),
                        LoanTypeName = Convert.ToString(dr["LoanTypeName"] == DBNull.Value ? "" : dr["LoanTypeName"]),
                        IssueDate = Convert.ToString(dr["IssueDate"] == DBNull.Value ? "" : dr["IssueDate"]),
                        IssueDateInSKYFormat = Convert.ToString(dr["SKWDFMT"] == DBNull.Value ? "" : dr["SKWDFMT"]),
                        LoanAmount = Convert.ToDecimal(dr["LoanAmount"] == DBNull.Value ? 0 : dr["LoanAmount"]),
                        LoanBalance = Convert.ToDecimal(dr["LoanBalance"] == DBNull.Value ? 0 : dr["LoanBalance"]),
                        CommittedAmount = Convert.ToDecimal(dr["AmountCommitted"] == DBNull.Value ? 0 : dr["AmountCommitted"]),
                        PledgedAmt = Convert.ToDecimal(dr["PledgedAmt"] == DBNull.Value ? 0 : dr["PledgedAmt"]),
                        ExpectedEndDate = Convert.ToString(dr["ExpectedEndDate"] == DBNull.Value ? "" : dr["ExpectedEndDate"])
                    });
                }
            }

            return Past;
        }

        /// <summary>
        /// Lists the guarantors on the given member's own loans that still have a balance: one
        /// entry per guarantor per loan, ordered by loan serial number.
        /// </summary>
        public List<GuarantorInfo> GetLoansGuaranteedToMe(SaccoMember Me)
        {
            
            List<GuarantorInfo> Past = new List<GuarantorInfo>();

            // Rows with no guarantor commitment, or where the borrower appears as their own
            // guarantor, are filtered out. Only the slash-formatted issue date is selected, so
            // IssueDateInSKYFormat is left unset in these results.
            string query = "SELECT A.LoanSerialNumber,A.LoanAmount,A.LoanBalance,"
                            + "CAST(DATE_FORMAT(A.IssueDate,'%d/%m/%Y') AS CHAR)  AS IssueDate,"
                            + "A.MemberNumber AS LoaneeMemberNo,CONCAT(B.Surname,' ',B.OtherNames) AS LoaneeName,B.PhoneNo AS LoaneePhoneNo,"
                            + "C.LoanTypeName,C.LoanTypeCode,D.GuarantorMemberNumber,D.AmountCommitted,D.PledgedAmt,"
                            + "CONCAT(E.Surname,' ',E.OtherNames) AS GuarantorName,E.PhoneNo AS GuarantorPhoneNo,"
                            + "CAST(DATE_FORMAT( DATE_ADD(A.StartDate, INTERVAL A.RepaymentPeriod MONTH),'%d/%m/%Y') AS CHAR) "
                            + "AS ExpectedEndDate FROM "
                            + " Main.LoansInService A "
                            + "LEFT JOIN Main.MembersMasterFile B ON A.MemberNumber=B.MemberNo "
                            + "LEFt JOIN Main.LoanTypes C ON LEFT(A.LoanSerialNumber,1)=C.LoanSerialIdentifier  "
                            + "LEFT JOIN Main.CommittedMembersShares D ON A.LoanSerialNumber=D.LoanSerialNumber "
                            + "LEFT JOIN Main.MembersMasterFile E ON D.GuarantorMemberNumber=E.MemberNo "
                            + "WHERE A.LoanBalance>0 AND A.MemberNumber='" + Utils.ReplaceChars(Me.MemberNo) + "'"
                            + " AND D.GuarantorMemberNumber IS NOT NULL "
                            + " AND (D.GuarantorMemberNumber<>A.MemberNumber) ORDER BY A.LoanSerialNumber";
            using (DataTable dt = mDAL.GetRecordsAsDataTable(query))
            {

                foreach (DataRow dr in dt.Rows)
                {
                    Past.Add(new GuarantorInfo()
                    {
                        LoanSerialNumber = Convert.ToString(dr["LoanSerialNumber"] == DBNull.Value ? "" : dr["LoanSerialNumber"]),
                        LoaneeMemberNo = Convert.ToString(dr["LoaneeMemberNo"] == DBNull.Value ? "" : dr["LoaneeMemberNo"]),
                        LoaneeName = Convert.ToString(dr["LoaneeName"] == DBNull.Value ? "" : dr["LoaneeName"]),
                        GuarantorName = Convert.ToString(dr["GuarantorName"] == DBNull.Value ? "" : dr["GuarantorName"]),
                        GuarantorMemberNo = Convert.ToString(dr["GuarantorMemberNumber"] == DBNull.Value ? "" : dr["GuarantorMemberNumber"]),
                        LoaneePhoneNo = Convert.ToString(dr["LoaneePhoneNo"] == DBNull.Value ? "" : dr["LoaneePhoneNo"]),
                        GuarantorPhoneNo = Convert.ToString(dr["GuarantorPhoneNo"] == DBNull.Value ? "" : dr["GuarantorPhoneNo"]),
                        LoanTypeCode = Convert.ToString(dr["LoanTypeCode"] == DBNull.Value ? "" : dr["LoanTypeCode"]),
                        LoanTypeName = Convert.ToString(dr["LoanTypeName"] == DBNull.Value ? "" : dr["LoanTypeName"]),
                        IssueDate = Convert.ToString(dr["IssueDate"] == DBNull.Value ? "" : dr["IssueDate"]),
                        LoanAmount = Convert.ToDecimal(dr["LoanAmount"] == DBNull.Value ? 0 : dr["LoanAmount"]),
                        LoanBalance = Convert.ToDecimal(dr["LoanBalance"] == DBNull.Value ? 0 : dr["LoanBalance"]),
                        CommittedAmount = Convert.ToDecimal(dr["AmountCommitted"] == DBNull.Value ? 0 : dr["AmountCommitted"]),
                        PledgedAmt = Convert.ToDecimal(dr["PledgedAmt"] == DBNull.Value ? 0 : dr["PledgedAmt"]),
                        ExpectedEndDate = Convert.ToString(dr["ExpectedEndDate"] == DBNull.Value ? "" : dr["ExpectedEndDate"])
                    });
                }
            }

            return Past;
        }


 
        /// <summary>
        /// Builds the next reference number for an online loan application from the highest RefID
        /// in the latest database, and moves forward until it finds one not already in use.
        /// </summary>
        private string GenerateMemberOnlineLoanApplicationRefNo()
        {

            string loanRefNo = "";
            int i = 0;
            string s = "";
 
            // An empty table gives a NULL maximum, which becomes 0, so the first number generated
            // is 1.
            using (DataTable dt = mDAL.GetRecordsAsDataTable("SELECT MAX(RefID) AS LastID FROM " + _saccoSettings.LatestDB + ".MemberLoanApplication"
                ))
            {
                if (dt.Rows.Count > 0)
                {
                    i = Convert.ToInt32(dt.Rows[0]["LastID"] == DBNull.Value ? 0 : dt.Rows[0]["LastID"]);
                }
            }
            i++;

            s = i.ToString();

            // The counter is left-padded with zeros to six digits: a maximum RefID of 41 gives 42,
            // then "000042". Values of seven or more digits are used unpadded.
            while (s.Length < 6)
            {
                s = "0" + s;
            }

            string myyr = PeriodManager.GetActualSaccoYearNoFromMonthName(mDAL, _saccoSettings.LatestDB, _saccoSettings.LatestPeriodName);

            // The reference is "LA", then the two characters Utils.Right takes from the sacco year
            // value, then the padded counter.
            loanRefNo = "LA" + Utils.Right(myyr, 2)+ s;

            // If that reference already exists, the counter is increased and the reference rebuilt
            // until no matching application is found. For example, if 000042 is taken, 000043 is
            // tried next.
            while ((new MemberLoanApplication()).GetRecords(mDAL, this._saccoSettings.LatestDB, loanRefNo, null, null, null, null, null, null, "").SingleOrDefault() != null)
            {
                i++;
                s = i.ToString();

                while (s.Length < 6)
                {
                    s = "0" + s;
                }
                loanRefNo = "LA" + Utils.Right(myyr, 2) + s;
            }

            return loanRefNo;
        }
 
        
 
        /// <summary>
        /// Counts the commitment records returned for this guarantor whose committed amount is
        /// greater than zero; records committing zero are not counted.
        /// </summary>
        public int GetNumberOfTimesGuaranteed(string GuarantorMemberNo)
        { 
            return (new CommittedMembersShares()).GetRecords(mDAL, null, GuarantorMemberNo).Where(c=> c.AmountCommitted > 0).ToList().Count;
        }
  
        /// <summary>
        /// Copies SubSector2Code from the given database's LoanAppraisals into Main.LoansInService
        /// for matching loan serial numbers. It only fills codes that are still NULL and only from
        /// non-NULL sources, so existing codes are never overwritten.
        /// </summary>
        private void UpdateSectorialClassification(string DBName)
        {
            // Any exception from the update is caught and discarded, so callers get no signal if
            // the update did not run.
            try{
            string query = "UPDATE Main.LoansInService A," + DBName + ".LoanAppraisals B SET A.SubSector2Code=B.SubSector2Code "
                            + "WHERE A.LoanSerialNumber=B.LoanSerialNumber "
                            + "AND A.SubSector2Code IS NULL AND B.SubSector2Code IS NOT NULL";
            mDAL.ExecuteQuery(query);
            }catch(Exception)
            {
                
            }
        }
  
        /// <summary>
        /// Maps a number of days in default to an upper-case arrears class, using the day ceilings
        /// read from Main.LoanProvisioningRates.
        /// </summary>
        public string GetSasraLoanClassification(long intDaysDefaulted)
        {
 

            // Every ceiling starts at zero, so a class whose row is missing from the table acts as
            // a ceiling of zero days in the comparisons below.
            int PerformingCeilDays=0;
            int WatchCeilDays = 0;
            int SubstandardCeilDays = 0;
            int DoubtfulCeilDays = 0;
            int LossCeilDays = 0;

            decimal PerformingHRate=0.0M;
            decimal WatchHRate = 0.0M;
            decimal SubstandardHRate = 0.0M;
            decimal DoubtfulHRate = 0.0M;
            decimal LossHRate = 0.0M;



            using (DataTable dt = mDAL.GetRecordsAsDataTable("SELECT * FROM Main.LoanProvisioningRates"))
            {

                // Rows are matched to classes by RangeName, ignoring case. If two rows share a
                // name, the later row's values replace the earlier ones.
                foreach (DataRow dr in dt.Rows)
                {

                    string compName = Convert.ToString(dr["RangeName"]);

                    if (Utils.EqualsIgnoreCase(compName,"Perfoming"))
                    {
                        PerformingCeilDays = Convert.ToInt32(dr["CeilDays"]);
                        PerformingHRate = Convert.ToInt32(dr["HRate"]);
                    }

                    if (Utils.EqualsIgnoreCase(compName, "Watch"))
                    {
                        WatchCeilDays = Convert.ToInt32(dr["CeilDays"]);
                        WatchHRate = Convert.ToInt32(dr["HRate"]);
                    }

                    if (Utils.EqualsIgnoreCase(compName, "Substandard"))
                    {
                        SubstandardCeilDays = Convert.ToInt32(dr["CeilDays"]);
                        SubstandardHRate = Convert.ToInt32(dr["HRate"]);
                    }

                    if (Utils.EqualsIgnoreCase(compName, "Doubtful"))
                    {
                        DoubtfulCeilDays = Convert.ToInt32(dr["CeilDays"]);
                        DoubtfulHRate = Convert.ToInt32(dr["HRate"]);
                    }

                    if (Utils.EqualsIgnoreCase(compName, "Loss"))
                    {
                        LossCeilDays = Convert.ToInt32(dr["CeilDays"]);
                        LossHRate = Convert.ToInt32(dr["HRate"]);
                    }
                        
                }
            }

            // Ceilings are checked from lowest to highest, and the first one the days fit under
            // wins. With ceilings of 30, 60, 90 and 180, 45 days gives WATCH, 90 gives
            // SUBSTANDARD, and 200 falls through to BAD.
            if (intDaysDefaulted <= PerformingCeilDays)
            {
                return "Performing".ToUpper();
            }
            else if (intDaysDefaulted <= WatchCeilDays)
            {
                return "Watch".ToUpper();
            }
            else if (intDaysDefaulted <= SubstandardCeilDays)
            {
                return "Substandard".ToUpper();
            }
            else if (intDaysDefaulted <= DoubtfulCeilDays)
            {
                return "Doubtful".ToUpper();
            } 
            else
            {
                // Every value above the Doubtful ceiling falls through to this return; the Loss
                // ceiling read from the table plays no part in the comparisons.
                return "BAD".ToUpper();
            }
        }  
    }
}
