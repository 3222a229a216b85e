/*
 * Two values, out and fault; the @ lets the keyword out be a member name.
 */
namespace fr_ixvitor_evremex_model
{
    public enum ItemChoiceType5
    {
        @out,
        fault
    }
}
