/*
 * Holds a SQL statement alongside a description, both freely settable after construction.
 */
namespace LantaBex.Common.Data
{
    public class SQLDDL
    {
        public SQLDDL()
        {
        }

        public string Description { get; set; }
        public string SQL { get; set; }
    }

}
