/*
 * Three sensor kinds; BODYSENSOR is first and the default.
 */
namespace fr_ixvitor_evremex_model
{
    public enum SensorType
    {
        BODYSENSOR,
        PRESENCESENSOR,
        SMOKESENSOR
    }
}
