/*
 * A date, a sensor id, a sensor type (BODYSENSOR by default) and a position.
 */
using System;

namespace fr_ixvitor_evremex_model
{
    public class sensorEvent
    {
        public DateTime date { get; set; }
        public string sensorId { get; set; }
        public SensorType sensorType { get; set; }
        public position1 position { get; set; }
    }
}
