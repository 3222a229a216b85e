/*
 * Two states, SUCCESS and CLOSED, with SUCCESS the default.
 */
namespace fr_ixvitor_evremex_model
{
    public enum StatusType1
    {
        SUCCESS,
        CLOSED
    }
}
