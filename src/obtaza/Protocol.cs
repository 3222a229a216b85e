/*
 * Sensor protocols accepted by findSensorsByProtocol, plus an UNDEFINED value.
 */
namespace obtaza
{
    public enum Protocol
    {

        WSN,
        TWITTER,
        JSON_Connector,
        UNDEFINED
    }
}
