using System;

namespace LantaBex.Common.Utilities
{
    /// <summary>
    /// An error whose message is meant for the user: a rule of the application refused the request.
    /// </summary>
    [Serializable]
    public class LantaBexException : Exception
    {
        public LantaBexException(string message) : base(message)
        {
        }

        public LantaBexException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
