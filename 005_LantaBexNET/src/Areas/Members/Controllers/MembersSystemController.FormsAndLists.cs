/*
 * Each POST action first builds its page through the parameterless action of the same name, then
 * puts a result or message into ViewBag. The controller's shared fields (loansManager, mDAL,
 * saccoMember, saccoSettings, financialYears) supply the manager, the connection and the signed-in
 * member. The three request answers go through Answer, which wraps the call in one transaction.
 * The child actions render the lists those pages embed.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using LantaBex.Common.Core;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.WEB.Areas.Members.Controllers
{
    /// <summary>
    /// What the portal's pages send back: the loan calculators, the change of password and the answers to guarantor,
    /// witness and manager requests, each through the LoansManager or UserManager call that holds its rules, after the
    /// page's own checks; and the lists those pages show.
    /// </summary>
    public partial class MembersSystemController
    {
        [HttpPost]
        public ActionResult MemberLoanCalculatorSimple(string LoanTypeCode, decimal? RequestedAmount, int? RepaymentPeriod)
        {
            // The page is built before the calculation. If it is a view result, ViewBag values set
            // afterwards still reach it, because it shares the controller's ViewData and renders
            // only after the action returns.
            ActionResult page = MemberLoanCalculatorSimple();
            try
            {
                // A blank amount or period arrives as null and is passed as 0. A LantaBexException
                // from the calculation becomes the message, and the page still renders.
                ViewBag.RepaymentAmount = loansManager.CalculateLoanRepaymentAmountForPortalCalculator(saccoMember, LoanTypeCode, RequestedAmount ?? 0, 0, RepaymentPeriod ?? 0);
            }
            catch (LantaBexException ex)
            {
                ViewBag.Message = ex.Message;
            }
            return page;
        }

        [HttpPost]
        public ActionResult MemberLoanCalculatorAdvanced(string LoanTypeCode, decimal? RequestedAmount, decimal? Salary, int? RepaymentPeriod)
        {
            ActionResult page = MemberLoanCalculatorAdvanced();
            try
            {
                // Blank RequestedAmount, Salary or RepaymentPeriod values are passed as 0, in the
                // same way as the simple calculator.
                ViewBag.Result = loansManager.CalculateMemberQualifingLoanAmountForPortalCalculator(saccoMember, LoanTypeCode, RequestedAmount ?? 0, Salary ?? 0, RepaymentPeriod ?? 0);
            }
            catch (LantaBexException ex)
            {
                ViewBag.Message = ex.Message;
            }
            return page;
        }

        /// <summary>
        /// NenoSiri and Salt prove the current password as at sign-in; NewPassword is the MD5 of the new one, made by the page.
        /// </summary>
        [HttpPost]
        public ActionResult MemberChangePassword(string NenoSiri, string Salt, string NewPassword)
        {
            SaccoMember member;
            string errorMsg;
            try
            {
                // The signed-in member's EmployerCode and PayrollNo identify the account. A true
                // result shows "Password changed", and a false one shows the errorMsg that the
                // call returns.
                ViewBag.Message = new UserManager(mDAL, saccoSettings.ClassCode, serverDateTime)
                    .ChangeMemberPassword(saccoSettings, saccoMember.EmployerCode, saccoMember.PayrollNo, NenoSiri, Salt, NewPassword, out member, out errorMsg)
                    ? "Password changed" : errorMsg;
            }
            catch (LantaBexException ex)
            {
                ViewBag.Message = ex.Message;
            }
            return View("MemberChangePassword");
        }

        [HttpPost]
        public ActionResult GuarantorsRequest(string DBName, string LoanRefNo, string Response, string AcceptedAmount, string Notes)
        {
            ActionResult page = GuarantorsRequest();
            // Because the call sits in a lambda, ValidateDB checks the posted DBName against
            // financialYears inside Answer, after BeginTrans, so its LantaBexException is also
            // shown as the message. The answering member is always the signed-in one, never a form
            // value.
            return Answer(page, () => loansManager.ProcessMemberLoanApplicationGuarantorResponse(WebValidator.ValidateDB(DBName, financialYears),
                LoanRefNo, Response, AcceptedAmount, saccoMember.MemberNo, Notes));
        }

        [HttpPost]
        public ActionResult WitnessRequest(string DBName, string LoanRefNo, string Response, string Notes)
        {
            ActionResult page = WitnessRequest();
            return Answer(page, () => loansManager.ProcessMemberLoanApplicationWitnessResponse(WebValidator.ValidateDB(DBName, financialYears),
                LoanRefNo, Response, saccoMember.MemberNo, Notes));
        }

        [HttpPost]
        public ActionResult ManagerApproval(string DBName, string LoanRefNo, string Response, string Notes)
        {
            ActionResult page = ManagerApproval();
            return Answer(page, () => loansManager.ProcessManagerApprovalResponse(WebValidator.ValidateDB(DBName, financialYears),
                LoanRefNo, Response, saccoMember, null, Notes));
        }

        /// <summary>
        /// Runs respond between BeginTrans and CommitTrans so that one answer's writes commit
        /// together. The saved message is set only after the commit; a LantaBexException skips the
        /// commit and shows its own message.
        /// </summary>
        private ActionResult Answer(ActionResult page, System.Action respond)
        {
            try
            {
                mDAL.BeginTrans();
                respond();
                mDAL.CommitTrans();
                ViewBag.Message = "Your response has been saved";
            }
            catch (LantaBexException ex)
            {
                ViewBag.Message = ex.Message;
            }
            return page;
        }

        /// <summary>
        /// ChildActionOnly lets this render only from inside another view, never from a direct
        /// request.
        /// </summary>
        [ChildActionOnly]
        public ActionResult LoanTypeList()
        {
            return PartialView("_LoanTypes", new LoanTypes().GetRecords(mDAL));
        }

        [ChildActionOnly]
        public ActionResult GuarantorRequestList()
        {
            // Requests are read only from saccoSettings.LatestDB and filtered to the signed-in
            // member's number.
            return PartialView("_GuarantorRequests", new MemberLoanApplicationGuarantor().GetRecords(mDAL, saccoSettings.LatestDB, null, saccoMember.MemberNo));
        }

        [ChildActionOnly]
        public ActionResult WitnessRequestList()
        {
            return PartialView("_WitnessRequests", new MemberLoanApplicationWitnesses().GetRecords(mDAL, saccoSettings.LatestDB, null, saccoMember.MemberNo));
        }

        [ChildActionOnly]
        public ActionResult ManagerRequestList()
        {
            List<MemberLoanApplication> requests = loansManager.GetManagerLoanRequests(saccoSettings.LatestDB, saccoMember, null);
            return PartialView("_ManagerRequests", requests);
        }
    }
}
