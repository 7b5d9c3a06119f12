/*
 * A process-wide flag that any code can change, defaulting to true.
 */
namespace LantaBex.Common.Data
{
    public static class GetterSettings
    {
        public static bool GetDetailedData = true;
    }
}
