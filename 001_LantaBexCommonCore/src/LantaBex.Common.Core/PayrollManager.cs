using LantaBex.Common.Data;
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Core
{
    public class PayrollManager
    {
        //Our Class-wide Variables
        SaccoSettings _saccoSettings;//our settings are here
        ServerDateTime _serverDateTime;
        DAL _mDAL;

        #region Constructors

        /// <summary>
        /// Creates the global PayrollManager object used in this class. CALL THIS FIRST, BEFORE CALLING ANY OTHER METHODS!
        /// </summary>
        /// <param name="mDAL"></param>
        /// <param name="saccoSettings"></param>
        /// <param name="serverDateTime"></param>
        public PayrollManager(DAL mDAL, SaccoSettings saccoSettings, ServerDateTime serverDateTime)
        {
            // Only stores the three references, without null checks, so a null argument goes
            // unnoticed here.
            _saccoSettings = saccoSettings;
            _serverDateTime = serverDateTime;
            _mDAL = mDAL;
        }
        #endregion
    }
}
