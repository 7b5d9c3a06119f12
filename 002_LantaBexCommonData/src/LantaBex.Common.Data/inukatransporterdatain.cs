/*
 * Holds one transporter collection record. Every field, including the date, weight and time, is a
 * string, so callers must parse and validate the values themselves.
 */
namespace LantaBex.Common.Data
{
    public class ZalreniaTransporterDataIn
    {
        public string Transporter_no { get; set; }
        public string Transporter_Name { get; set; }
        public string Collections_Date { get; set; }
        public string Kg_Collected { get; set; }
        public string Route { get; set; }
        public string Collection_time { get; set; }
        public string Colling_Plant { get; set; }
        public string Collection_Number { get; set; }

        public ZalreniaTransporterDataIn()
        {
        }
    }
}
