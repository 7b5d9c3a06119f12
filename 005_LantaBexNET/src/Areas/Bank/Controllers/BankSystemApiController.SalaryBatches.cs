/*
 * Validates a salary-posting request, checks the caller's posting privilege, then starts the
 * posting on a background task and returns at once. The task opens its own DAL and passes the
 * batches to SalariesManager, with this controller as the progress sink. It splits the results by
 * whether Error is blank, writes one Excel file per group under the salaries directory, and
 * reports their URLs and counts through ProcessingComplete. Failures inside the task go to
 * ShowProgressMessage, not into the HTTP response.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Web;
using System.Net;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using LantaBex.Common.Reports;
using LantaBex.Common.Utilities;
using LantaBex.Common.Data;
using LantaBex.Common.Core;
using System.Dynamic;

namespace LantaBex.WEB.Areas.Bank.Controllers
{
    public partial class BankSystemApiController : ApiController, IShowProgress
    {
        #region Post Salaries
        [HttpPost]
        public HttpResponseMessage PostSalaryBatches(JObject inData)
        {
            dynamic data = inData;
            string dbName = (string)inData["DBName"];
            string periodCode = (string)inData["PeriodCode"];
            string password = (string)inData["Password"];
            // Salt is the only credential field with no blank check; it is passed to the privilege
            // check as is.
            string salt = (string)inData["Salt"];

            if (Utils.StringIsNullOrWhiteSpace(dbName)) throw new LantaBexException("DB not specified");
            if (Utils.StringIsNullOrWhiteSpace(periodCode)) throw new LantaBexException("Period not specified");
            if (Utils.StringIsNullOrWhiteSpace(password)) throw new LantaBexException("Password not specified");

            // Stored on the controller instance before the task starts, so the task's later
            // progress calls run on the same instance that holds it.
            signalR_ClientID = (string)inData["SignalR_ID"];

            if (Utils.StringIsNullOrWhiteSpace(signalR_ClientID)) throw new LantaBexException("signalrID is missing");

            JArray batchesList = null;

            List<OtherCreditAdvice> BatchList = null;

            // Casting to JArray throws if BatchesList is present but not a JSON array.
            batchesList = (JArray)data["BatchesList"];
            if (batchesList != null)
            {
                BatchList = batchesList.ToObject<List<OtherCreditAdvice>>();
            }

            // A missing BatchesList key and an empty array are both rejected here.
            if ((BatchList == null) || (BatchList.Count == 0)) throw new LantaBexException("No batches specified");

            // Re-checks the logged-in UserName against the supplied password and salt before
            // anything is posted.
            if (userManager.UserHasPrivilege(UserName, password, salt, UserPrivilege.PRIV_Post_Salaries) == false)
            {
                throw new LantaBexException("Permission denied. Invalid Password or insufficient privileges");
            }

            try
            {
                // The returned task is not awaited, so the HTTP response goes out before posting
                // finishes. The outer catches only see errors raised while scheduling.
                Task.Factory.StartNew(async () =>
                {
                    DAL dalObj = null;

                    try
                    {
                        dalObj = new DAL(DBConnectionSettings, true, false);
                        List<SalaryFileReadResults> lst = new SalariesManager(dalObj,
                            saccoSettings, dalObj.GetServerDateTime()).PostSalaryBatches(DBConnectionSettings,
                            dbName, periodCode, BatchList, UserName, false, loginDetails.BranchCode, this);
                        // Disposed again in finally. The empty catch there absorbs any error from
                        // that second call, or from a null dalObj if the DAL constructor threw.
                        dalObj.Dispose();
                        // A row counts as a success when Error is null or whitespace. For example,
                        // 10 rows with 2 errors give successCount 8 and failCount 2.
                        List<SalaryFileReadResults> successLst = lst.Where(rows => Utils.StringIsNullOrWhiteSpace(rows.Error)).ToList();
                        List<SalaryFileReadResults> failLst = lst.Where(rows => !Utils.StringIsNullOrWhiteSpace(rows.Error)).ToList();

                        int successCount = successLst.Count;
                        int failCount = failLst.Count;

                        string excelfileExt = ".xlsx";

                        // One GUID prefixes both files, which pairs them and keeps each run's
                        // files apart.
                        string newGUID = Guid.NewGuid().ToString();

                        string successFileName = newGUID + "Success" + excelfileExt;
                        string failFileName = newGUID + "Failure" + excelfileExt;

                        string successFilePath = Path.Combine(SALARIES_DIR_FULL_PATH, successFileName);
                        string failFilePath = Path.Combine(SALARIES_DIR_FULL_PATH, failFileName);

                        // Both files are written even when a list is empty.
                        new ExcelFileHelpers().SaveListToExcelFile(successLst, successFilePath, "SucessPost");
                        new ExcelFileHelpers().SaveListToExcelFile(failLst, failFilePath, "FailedPost");

                        dynamic result = new ExpandoObject();

                        result.IsSalaryPostingResult = true;
                        // URLs use the directory name, while the files were saved under the full
                        // disk path.
                        result.SuccessFilePathUrl = SALARIES_DIR_NAME + "/" + successFileName;
                        result.FailureFilePathUrl = SALARIES_DIR_NAME + "/" + failFileName;

                        result.SuccessCount = successCount.ToString();
                        result.FailCount = failCount.ToString();

                        result.SuccessFileName = successFileName;

                        // Only reached when posting and both file writes succeeded.
                        ProcessingComplete(result);
                    }
                    catch (AggregateException agex)
                    {
                        ShowProgressMessage("Error " + agex.Message + " " + agex.InnerException);
                    }
                    catch (LantaBexException vcex)
                    {
                        ShowProgressMessage("Error " + vcex.Message);
                    }
                    catch (Exception ex)
                    {
                        ShowProgressMessage("Error " + ex.Message);
                    }
                    finally
                    {
                        try
                        {
                            dalObj.Dispose();
                        }
                        catch (Exception)
                        { }
                    }
                });
            }
            catch (AggregateException agex)
            {
                ShowProgressMessage("Error " + agex.Message + " " + agex.InnerException);
            }
            catch (LantaBexException vcex)
            {
                ShowProgressMessage("Error " + vcex.Message);
            }
            catch (Exception ex)
            {
                ShowProgressMessage("Error " + ex.Message);
            }

            // Reports how many batches were queued, not how many posted. For example, 3 batches
            // give "Posting 3 Batch(es)".
            return Request.CreateResponse(HttpStatusCode.OK, "Posting " + BatchList.Count.ToString() + " Batch(es)");
        }
        #endregion
    }
}
