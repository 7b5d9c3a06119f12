/*
 * Holds an agent's code and name as a plain pair, set through the properties or through the
 * two-argument constructor.
 */
#region


#endregion

namespace LantaBex.Common.Data
{
    public class BankAgent
    {
        public string AgentName { get; set; }

        public string AgentCode { get; set; }

        public BankAgent()
        {
        }

        public BankAgent(string sAgentCode, string sAgentName)
        {
            AgentCode = sAgentCode;
            AgentName = sAgentName;
        }
    }
}
