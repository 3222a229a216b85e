/*
 * Enum with one value, Synchronous, which is also the default.
 */
namespace fr_ixvitor_evremex_model
{
    public enum ExecType
    {
        Synchronous
    }
}
