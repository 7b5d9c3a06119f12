using System.Reflection;
using System.Resources;
using System.Runtime.Versioning;
using System.Security;

[assembly: System.Reflection.AssemblyVersion("2.0.0.0")]
[assembly: System.Reflection.AssemblyFileVersion("16.01.03.01")]
[assembly: System.Reflection.AssemblyConfiguration("")]
[assembly: System.Reflection.AssemblyCompany("Galtaro Technologies")]
[assembly: System.Reflection.AssemblyCopyright("Copyright © Galtaro Technologies 2015")]
[assembly: System.Reflection.AssemblyProduct("LantaBex.Common.Data")]
[assembly: System.Reflection.AssemblyTitle("LantaBex.Common.Data")]
[assembly: System.Security.SecurityRules(System.Security.SecurityRuleSet.Level1, SkipVerificationInFullTrust = true)]

namespace LantaBex.Common.Data
{
    public class AssemblyInfo
    {
        public AssemblyInfo()
        {
        }
    }
}
