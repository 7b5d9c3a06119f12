/*
 * Returns the calling member's name, source file path or line number, which C# fills in at each
 * call site; passing an argument explicitly returns that argument instead.
 */
using System.Runtime.CompilerServices;

namespace LantaBex.Common.Utilities
{
    public static class UtilityMeths
    {
        public static string GetOwnMethodName([CallerMemberName] string memberName = "")
        {
            return memberName;
        }

        public static string GetOwnFilename([CallerFilePath] string sourceFilePath = "")
        {
            return sourceFilePath;
        }

        public static int GetOwnLineNumber([CallerLineNumber] int lineNumber = 0)
        {
            return lineNumber;
        }
    }
}
