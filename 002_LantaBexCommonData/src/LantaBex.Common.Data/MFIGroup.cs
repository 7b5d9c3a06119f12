/*
 * Declares an empty MFIGroup class with only a parameterless constructor.
 */
namespace LantaBex.Common.Data
{
    public class MFIGroup
    {
        public MFIGroup()
        {
            
        }
    }
}
