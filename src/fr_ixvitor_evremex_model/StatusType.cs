/*
 * UNDEFINED or PERSISTED; a node holds an array of these.
 */
namespace fr_ixvitor_evremex_model
{
    public enum statusType
    {
        UNDEFINED,
        PERSISTED
    }
}
