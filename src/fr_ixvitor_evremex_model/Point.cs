/*
 * Latitude, longitude and altitude, each with a Specified flag; when XmlSerializer writes it, a
 * value appears only if its flag is true.
 */
namespace fr_ixvitor_evremex_model
{
    public class point
    {
        public double latitude { get; set; }
        public bool latitudeSpecified { get; set; }
        public double longitude { get; set; }
        public bool longitudeSpecified { get; set; }
        public double altitude { get; set; }
        public bool altitudeSpecified { get; set; }
    }
}
