/*
 * Four process states; RUNNING is first, so it is the default.
 */
namespace fr_ixvitor_evremex_model
{
    public enum ProcessStatusType
    {
        RUNNING,
        PAUSED,
        ENDED,
        CANCELLED
    }
}
