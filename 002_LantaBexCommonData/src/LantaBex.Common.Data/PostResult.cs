/*
 * Carries a posting outcome as a document number, error description and success flag, with no
 * logic.
 */
using LantaBex.Common.Utilities;

namespace LantaBex.Common.Data
{
    public class PostResult
    {
        public string DocNo { get; set; }
        public string ErrorDescription { get; set; }
        public bool PostSuccess { get; set; }
       
        public PostResult()
        {
        }
    }
}
