/*
 * Two modes, REAL and SIMULATION; REAL is the default value zero.
 */
namespace fr_ixvitor_evremex_model
{
    public enum ModeType
    {
        REAL,
        SIMULATION
    }
}
