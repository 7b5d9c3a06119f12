/*
 * Supplies progress reporting for CreateTables, plus a yearly inventory table method that always
 * throws. The private ShowProgress and ShowProgressMessage helpers, and the explicit
 * IShowProgress.ShowProgressMessage, pass the call on to progressReporter only when it is
 * non-null. With no reporter attached, calling them does nothing.
 */
using System;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public partial class CreateTables : IShowProgress
    {
        /// <summary>
        /// Every call raises an Exception before doing any work, so no tables are created and
        /// callers must not expect it to return.
        /// </summary>
        public void CreateINVENTORYYearlyTables(DAL mDAL, string DBName, ModuleInitSettings moduleInitSettings)
        {


            throw new Exception("Method no longer used. Inventory and BOSA to share Same Server and DBs");

        }
       
        void ShowProgress(int Max, int current)
        {
                if (progressReporter != null)
            {
                progressReporter.ShowProgress(Max, current);
            }
        }
        private void ShowProgressMessage(string strMessage)
        {
                if (progressReporter != null)
            {
                progressReporter.ShowProgressMessage(strMessage);
            }
        }

        #region IShowProgress Members

        void IShowProgress.ProcessingComplete(object T)
        {
            
        }

        void IShowProgress.ProcessingStarting(object T)
        {
            

        }
        void IShowProgress.ShowProgress(int Max, int current)
        {
            
        }
        void IShowProgress.ShowProgressMessage(string strMessage)
        {
         
            if (progressReporter != null)
            {
                progressReporter.ShowProgressMessage(strMessage);
            }
        }
        #endregion
    }
}
