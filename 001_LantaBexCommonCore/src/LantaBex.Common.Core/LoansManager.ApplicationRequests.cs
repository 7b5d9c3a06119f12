using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public partial class LoansManager
    {

        public bool AddGuarantorToMemberLoanApplication(string DBName, string LoanApplicationNo, SaccoMember Guarantor, decimal RequestedAmount, bool allowZeroRequestedAmount=false)
        {

            if(!allowZeroRequestedAmount && RequestedAmount==decimal.Zero)//this is a mandatory field
            {
                throw new LantaBexException("Requested Amount cannot be zero");
            }

            if (RequestedAmount <0)//this is a mandatory field
            {
                throw new LantaBexException("Requested Amount cannot be less than zero");
            }
            if (Guarantor == null)
            {
                throw new LantaBexException("Invalid Guarantor Record");
            }
            if (Utils.StringIsNullOrWhiteSpace(Guarantor.MemberNo))
            {
                throw new LantaBexException("Invalid Guarantor Member No");
            }
            if (Utils.StringIsNullOrWhiteSpace(LoanApplicationNo))
            {
                throw new LantaBexException("Invalid Loan Application Number");
            }

            MemberLoanApplication memberLoanApplication = new MemberLoanApplication().GetRecords(mDAL, DBName, LoanApplicationNo).SingleOrDefault();
            if (memberLoanApplication == null)
            {
                throw new LantaBexException("Loan Application not found");
            }

            if (!Utils.EqualsIgnoreCase(memberLoanApplication.ProcessStatus, "Pending"))
            {
                throw new LantaBexException("Cannot modify the guarantors for this loan. Loan Status = " + memberLoanApplication.ProcessStatus);
            }

            LoanAppraisals appraisals = new LoanAppraisals().GetRecords(mDAL, DBName, null, LoanApplicationNo).SingleOrDefault();
            if (appraisals != null)//loan is already appraised. Modifications cannot be done
            {
                throw new LantaBexException("Loan has already been appraised at the Sacco");
            }

            if (Utils.EqualsIgnoreCase(Guarantor.MemberNo, memberLoanApplication.MemberNo))
            {
                throw new LantaBexException("You cannot add yourself to your own loan as a guarantor");
            }

            MemberLoanApplicationGuarantor existingGuarantor = new MemberLoanApplicationGuarantor().GetRecords(mDAL, DBName, LoanApplicationNo, Guarantor.MemberNo).SingleOrDefault();
            if (existingGuarantor != null)
            {
                throw new LantaBexException("Guarantor already exists for this loan application");
            }

            SaccoMember OriginalLoanee = new SaccoMember().GetRecords(mDAL, memberLoanApplication.MemberNo).SingleOrDefault();

            MemberLoanApplicationGuarantor newGuarantor = new MemberLoanApplicationGuarantor
            {
                AcceptedAmount = 0,
                GuarantorMemberNo = Guarantor.MemberNo,
                GuarantorNotes = "",
                GuarantorResponse = "Pending",
                LoanRefNo = LoanApplicationNo,
                RequestedAmount = RequestedAmount,
                RequestTimeStamp = mDAL.GetServerDateTime().DateTimeStampInMySQLFormat,
                ResponseDate = ""
            };

            newGuarantor.SaveAsNew(mDAL, DBName);

            CommsManager comms = new CommsManager(mDAL, _saccoSettings, mDAL.GetServerDateTime());
            MemberPortalSettings memberPortalSettings = new MemberPortalSettingsManager(mDAL, _saccoSettings).GetValues();
            string SMSMessage = "Dear " + Utils.ToTitleCase(Guarantor.FullNames) + ", You have a loan application guarantorship request from " + OriginalLoanee.FullNames + " for Ksh. " + Utils.FormatPesa(newGuarantor.RequestedAmount) + ". \nPlease access the members portal at " + memberPortalSettings.MembersPortalURL + " to accept or reject the request";

            if (Guarantor.PhoneNo.Length > 6)
            {
                comms.SendSMS(Guarantor.PhoneNo, SMSMessage, OriginalLoanee, "Guarantorship Request");
            }
            if (Guarantor.EMailAddress.Length > 5)
            {
                comms.SendEMail(Guarantor.EMailAddress, "Guarantorship Request", SMSMessage);
            }

            return true;

        }

        public bool AddWitnessToMemberLoanApplication(string DBName, string LoanApplicationNo, string WitnessMemberNo)
        {

            if (Utils.StringIsNullOrWhiteSpace(WitnessMemberNo))
            {
                throw new LantaBexException("Witness member no is missing");
            }

            SaccoMember witness = new SaccoMember().GetRecords(mDAL, WitnessMemberNo).SingleOrDefault();
            if (witness == null)
            {
                throw new LantaBexException("Invalid Witness Record");
            }

            if (witness.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_WITHDRAWN)
            {
                throw new LantaBexException("Witness Status is 'WITHDRAWN'");
            }

            if (witness.BOSAStatusCode == MemberBOSAStatus.MEMBER_STATUS_DECEASED)
            {
                throw new LantaBexException("Witness Status is 'DECEASED'");
            }

            if (Utils.StringIsNullOrWhiteSpace(LoanApplicationNo))
            {
                throw new LantaBexException("Invalid Loan Application Number");
            }

            MemberLoanApplication memberLoanApplication = new MemberLoanApplication().GetRecords(mDAL, DBName, LoanApplicationNo).SingleOrDefault();
            if (memberLoanApplication == null)
            {
                throw new LantaBexException("Loan Application not found");
            }

            if (!Utils.EqualsIgnoreCase(memberLoanApplication.ProcessStatus, "Pending"))
            {
                throw new LantaBexException("Cannot modify the witnesses for this loan. Loan Status = " + memberLoanApplication.ProcessStatus);
            }

            LoanAppraisals appraisals = new LoanAppraisals().GetRecords(mDAL, DBName, null, LoanApplicationNo).SingleOrDefault();
            if (appraisals != null)//loan is already appraised. Modifications cannot be done
            {
                throw new LantaBexException("Loan has already been appraised at the Sacco");
            }

            if (Utils.EqualsIgnoreCase(witness.MemberNo, memberLoanApplication.MemberNo))
            {
                throw new LantaBexException("You cannot add yourself to your own loan as a witness");
            }

            MemberLoanApplicationWitnesses existingWitness = new MemberLoanApplicationWitnesses().GetRecords(mDAL, DBName, LoanApplicationNo, witness.MemberNo).SingleOrDefault();
            if (existingWitness != null)
            {
                throw new LantaBexException("Witness already exists for this loan application");
            }

            SaccoMember OriginalLoanee = new SaccoMember().GetRecords(mDAL, memberLoanApplication.MemberNo).SingleOrDefault();

            MemberLoanApplicationWitnesses newWitness = new MemberLoanApplicationWitnesses
            {
                WitnessMemberNo = witness.MemberNo,
                WitnessResponse = "Pending",
                LoanRefNo = LoanApplicationNo
            };

            newWitness.SaveAsNew(mDAL, DBName);

            CommsManager comms = new CommsManager(mDAL, _saccoSettings, mDAL.GetServerDateTime());
            MemberPortalSettings memberPortalSettings = new MemberPortalSettingsManager(mDAL, _saccoSettings).GetValues();
            string SMSMessage = "Dear " + Utils.ToTitleCase(witness.FullNames) + ", You have a loan application witness request from Member No " + OriginalLoanee.MemberNo + " , Name: " + OriginalLoanee.FullNames + ". Loan Amount is Ksh. " + Utils.FormatPesa(memberLoanApplication.RequestedAmount) + ". \nPlease access the members portal at " + memberPortalSettings.MembersPortalURL + " to accept or reject the request";

            if (witness.PhoneNo.Length > 6)
            {
                comms.SendSMS(witness.PhoneNo, SMSMessage, OriginalLoanee, "Loan Witness Request");

            }
            if (witness.EMailAddress.Length > 5)
            {
                comms.SendEMail(witness.EMailAddress, "Loan Witness Request", SMSMessage);
            }

            return true;
        }

        public MemberLoanApplicationDetails SaveOffsetApproval(List<MemberLoanApplicationOffset> OffsetList, string DBName, string ApprvUserID)
        {


            string loanRefNo = "";
            List<Action> pendingSaves = new List<Action>();

            foreach (MemberLoanApplicationOffset offset in OffsetList)
            {
                if (Utils.StringIsNullOrWhiteSpace(offset.ApprovalStatus))
                {
                    throw new LantaBexException("Invalid Approval Respone Status. Expected: Accepted/Rejected");
                }

                if (!Utils.EqualsIgnoreCase(offset.ApprovalStatus, "Accepted") && !Utils.EqualsIgnoreCase(offset.ApprovalStatus, "Rejected"))
                {
                    throw new LantaBexException("Invalid Approval Response Status. Expected: Accepted/Rejected");
                }

                MemberLoanApplicationOffset existing = new MemberLoanApplicationOffset().GetRecords(mDAL, DBName, offset.LoanRefNo, offset.LoanSerialNo, offset.OffsetType).SingleOrDefault();

                if (existing == null)
                {
                    throw new LantaBexException("Loan Offset not found");
                }

                loanRefNo = existing.LoanRefNo;

                existing.ApproverUserID = ApprvUserID;
                existing.ApproverDate = _serverDateTime.DateInMySQLFormat;
                existing.ApprovalStatus = offset.ApprovalStatus;
                pendingSaves.Add(() => existing.SaveAsEdit(mDAL, DBName, offset.LoanRefNo, offset.SchemeCode, offset.LoanSerialNo, offset.OtherAccount, offset.OffsetType));


            }

            if (Utils.StringIsNullOrWhiteSpace(loanRefNo))
            {
                throw new LantaBexException("Invalid Loan Application Number");
            }

            LoanAppraisals appraisals = new LoanAppraisals().GetRecords(mDAL, DBName, null, loanRefNo).SingleOrDefault();
            if (appraisals != null)//loan is already appraised. Modifications cannot be done
            {
                throw new LantaBexException("Loan is already appraised. Cannot modify offsets after loan is appraised");
            }


            MemberLoanApplicationDetails fullDetails = GetMemberLoanApplicationDetails(DBName, loanRefNo);
            if (fullDetails == null)
            {
                throw new Exception("Loan not found");
            }

            if (!Utils.EqualsIgnoreCase(fullDetails.memberLoanApplication.ManagerApprovalStatus, "accepted"))
            {
                throw new LantaBexException("Loan Application must be approved by Unit Head prior to approving offsets");
            }

            foreach (Action save in pendingSaves)
            {
                save();
            }
            fullDetails = GetMemberLoanApplicationDetails(DBName, loanRefNo);






            return fullDetails;

        }


        public bool ProcessManagerApprovalResponse(string DBName, string LoanRefNo, string ManagerResponse, SaccoMember Manager, ExternalUser externalUser, string Notes)
        {

            bool isSaccoManager = false;
            LoanAppraisals appraisals = new LoanAppraisals().GetRecords(mDAL, DBName, null, LoanRefNo).SingleOrDefault();
            if (appraisals != null && !Utils.StringIsNullOrWhiteSpace(appraisals.LoanSerialNumber))
            {
                throw new LantaBexException("Loan already appraised at sacco");
            }


            if (Manager == null && externalUser == null)
            {
                throw new LantaBexException("Invalid Manager/External User Details");
            }

            if (Manager != null)
            {
                if (Utils.StringIsNullOrWhiteSpace(Manager.MemberNo))
                {
                    throw new LantaBexException("Invalid Manager Details");
                }
                UserManager userManager = new UserManager(mDAL, _saccoSettings.ClassCode, _serverDateTime);
                bool isManager = userManager.UserIsManager(Manager.MemberNo);

                if (!isManager)
                {
                    throw new LantaBexException("Invalid Manager Details");
                }
                isSaccoManager = true;
            }
            else if (externalUser != null)
            {
                if (Utils.StringIsNullOrWhiteSpace(externalUser.UserID))
                {
                    throw new LantaBexException("Invalid External User Details");
                }
                isSaccoManager = false;
            }





            MemberLoanApplication applicationInDB = new MemberLoanApplication().GetRecords(mDAL, DBName, LoanRefNo).SingleOrDefault();

            if (applicationInDB == null)
            {
                throw new LantaBexException("Member Loan Application not found");
            }

            if (Utils.StringIsNullOrWhiteSpace(applicationInDB.LoanRefNo))
            {
                throw new LantaBexException("Member Loan Application not found");
            }

            if (Utils.EqualsIgnoreCase(applicationInDB.ProcessStatus, "UserCancelled"))
            {
                throw new LantaBexException("Member cancelled the loan application");
            }

            if (!Utils.EqualsIgnoreCase(applicationInDB.ProcessStatus, "Pending"))
            {
                throw new LantaBexException("Invalid Loan Status");
            }

            if (!Utils.EqualsIgnoreCase(applicationInDB.ManagerApprovalStatus, "Pending"))
            {
                throw new LantaBexException("Invalid Loan Status");
            }

            if (!isSaccoManager && !Utils.EqualsIgnoreCase(applicationInDB.NorminatedExternalUserID, externalUser.UserID))
            {
                throw new LantaBexException("Invalid External User Details");
            }

            if (Utils.EqualsIgnoreCase(ManagerResponse, "Accepted") || Utils.EqualsIgnoreCase(ManagerResponse, "Rejected"))
            {


                if (isSaccoManager)
                {
                    applicationInDB.ExternalUserID = "";
                    applicationInDB.ManagerMemberNo = Manager.MemberNo;
                }
                else
                {
                    applicationInDB.ManagerMemberNo = "";
                    applicationInDB.ExternalUserID = externalUser.UserID;
                }

                applicationInDB.ManagerApprovalDate = _serverDateTime.DateInMySQLFormat;
                applicationInDB.ManagerComments = Notes;
                applicationInDB.ManagerApprovalStatus = ManagerResponse;


                applicationInDB.LoanDate = Utils.ConvertUserDateToMySQL(applicationInDB.LoanDate);
                applicationInDB.ProcessedDate = _serverDateTime.DateInMySQLFormat;
                applicationInDB.SaveAsEdit(mDAL, DBName, LoanRefNo);

            }
            else
            {
                throw new LantaBexException("Invalid Manager Response");
            }


            return true;

        }

        public List<MemberLoanApplication> GetManagerLoanRequests(string DBName, SaccoMember Manager, string ManagerResponseStatus)
        {
            if (Manager == null)
            {
                throw new LantaBexException("Invalid Manager Details");
            }
            if (Utils.StringIsNullOrWhiteSpace(Manager.MemberNo))
            {
                throw new LantaBexException("Invalid Manager Details");
            }
            if (Utils.StringIsNullOrWhiteSpace(Manager.BranchCode))
            {
                throw new LantaBexException("Invalid Manager Branch Details");
            }

            UserManager userManager = new UserManager(mDAL, _saccoSettings.ClassCode, null);
            bool isManager = userManager.UserIsManager(Manager.MemberNo);

            if (!isManager)
            {
                throw new LantaBexException("Invalid Manager Details");
            }




            return new MemberLoanApplication().GetRecords(mDAL, DBName, null, null, null, null, null, Manager.BranchCode, ManagerResponseStatus);

        }

        public List<MemberLoanApplication> GetExternalUserLoanRequests(string DBName, ExternalUser externalUser, string LoanApplicationStatus, string NormineeID)
        {
            if (externalUser == null)
            {
                throw new LantaBexException("Invalid External User Details");
            }


            return new MemberLoanApplication().GetRecords(mDAL, DBName, null, null, externalUser.UserID, LoanApplicationStatus).Where(c => c.ProcessStatus != "UserCancelled").ToList();

        
        }

        public void SubmitMemberLoanApplication(string DBName, string loanRefNo)
        {
            if (Utils.StringIsNullOrWhiteSpace(loanRefNo))
            {
                throw new LantaBexException("Invalid Loan Selected for Submitting");
            }

            MemberLoanApplication existingApplication = new MemberLoanApplication().GetRecords(mDAL, DBName, loanRefNo).SingleOrDefault();
            if (existingApplication == null)
            {
                throw new LantaBexException("Loan Not Found");
            }


            if (Utils.EqualsIgnoreCase(existingApplication.ProcessStatus, "Appraised"))
            {
                throw new LantaBexException("Loan Already Appraised");
            }

            if (Utils.EqualsIgnoreCase(existingApplication.ProcessStatus, "UserCancelled"))
            {
                throw new LantaBexException("Loanee cancelled loan request");
            }

            if (Utils.EqualsIgnoreCase(existingApplication.ProcessStatus, "Rejected"))
            {
                throw new LantaBexException("Loan is rejected");
            }

            if (Utils.EqualsIgnoreCase(existingApplication.ProcessStatus, "Submitted"))
            {
                throw new LantaBexException("Loan is already Submitted");
            }


            if (!Utils.EqualsIgnoreCase(existingApplication.ProcessStatus, "Pending"))
            {
                throw new LantaBexException("Loan Application must be in the 'Pending' Status");
            }



            List<MemberLoanApplicationGuarantor> loanGuarantors = new MemberLoanApplicationGuarantor().GetRecords(mDAL, DBName, loanRefNo);
            
            List<MemberLoanApplicationGuarantor> pendingResponse = loanGuarantors.Where(resp => Utils.EqualsIgnoreCase(resp.GuarantorResponse, "Pending")).ToList();
            if (pendingResponse != null && pendingResponse.Count > 0)
            {
                throw new LantaBexException("Submission Failed. There are " + pendingResponse.Count + " guarantor(s) yet to respond to your request. Delete their requests and try again");
            }

            List<MemberLoanApplicationGuarantor> rejectedResponse = loanGuarantors.Where(resp => Utils.EqualsIgnoreCase(resp.GuarantorResponse, "Rejected")).ToList();
            if (rejectedResponse != null && rejectedResponse.Count > 0)
            {
                throw new LantaBexException("Submission Failed. There are " + rejectedResponse.Count + " guarantor(s) who rejected your request. Delete their requests and try again");
            }




            List<MemberLoanApplicationWitnesses> loanWitnesses = new MemberLoanApplicationWitnesses().GetRecords(mDAL, DBName, loanRefNo);
            if (loanWitnesses == null)
            {
                throw new LantaBexException("Specify atleast one witness");
            }
            if (loanWitnesses.Count == 0)
            {
                throw new LantaBexException("Specify atleast one witness");
            }            

            List<MemberLoanApplicationWitnesses> pendingWitnessResponse = loanWitnesses.Where(resp => Utils.EqualsIgnoreCase(resp.WitnessResponse, "Pending")).ToList();
            if (pendingWitnessResponse != null && pendingWitnessResponse.Count > 0)
            {
                throw new LantaBexException("Submission Failed. There are " + pendingWitnessResponse.Count + " witness(es) yet to respond to your request. Delete their requests and try again");
            }

            List<MemberLoanApplicationWitnesses> rejectedWitnessResponse = loanWitnesses.Where(resp => Utils.EqualsIgnoreCase(resp.WitnessResponse, "Rejected")).ToList();
            if (rejectedWitnessResponse != null && rejectedWitnessResponse.Count > 0)
            {
                throw new LantaBexException("Submission Failed. There are " + rejectedWitnessResponse.Count + " witness(es) who rejected your request. Delete their requests and try again");
            }

            foreach (MemberLoanApplicationWitnesses W in loanWitnesses)
            {
                if (Utils.StringIsNullOrWhiteSpace(W.WitnessMemberNo))
                {
                    throw new LantaBexException("Witness must have a valid membership number");
                }

                SaccoMember witness = new SaccoMember().GetRecords(mDAL, W.WitnessMemberNo).SingleOrDefault();
                if (witness == null)
                {
                    throw new LantaBexException("Invalid Witness Details for Member No " + W.WitnessMemberNo);
                }

                if (Utils.EqualsIgnoreCase(witness.BOSAStatusCode, Utils.MemberBOSAStatus_Withdrawn))
                {
                    throw new LantaBexException("Witness is withdrawn. Member No " + W.WitnessMemberNo);
                }

                if (Utils.EqualsIgnoreCase(witness.BOSAStatusCode, Utils.MemberBOSAStatus_Deseased))
                {
                    throw new LantaBexException("Witness is Deceased. Member No " + W.WitnessMemberNo);
                }

                if (Utils.StringIsNullOrWhiteSpace(witness.PhoneNo) || Utils.StringIsNullOrWhiteSpace(witness.EMailAddress))
                {
                    throw new LantaBexException("Failed to contact witness. Member No " + W.WitnessMemberNo);
                }

            }

            string sqlSubmit = "UPDATE " + DBName + ".MemberLoanApplication SET SubmissionDate=CURRENT_TIMESTAMP(),ProcessStatus='Submitted' WHERE LoanRefNo='" + Utils.ReplaceChars(loanRefNo) + "' AND ProcessStatus='Pending'";
            if (mDAL.ExecuteQuery(sqlSubmit) != 1)
            {
                throw new LantaBexException("Loan Application Submission failed. Check Loan Status");
            }

        }


    }

    
}
