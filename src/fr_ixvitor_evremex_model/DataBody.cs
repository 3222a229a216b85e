/*
 * Holds an int heart rate and a double temperature reading.
 */
namespace fr_ixvitor_evremex_model
{
    public class dataBody
    {
        public int heartRate { get; set; }
        public double temperature { get; set; }
    }
}
