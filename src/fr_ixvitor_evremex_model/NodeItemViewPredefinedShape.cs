/*
 * Nothing is declared in this class, so instances carry no values.
 */
namespace fr_ixvitor_evremex_model
{
    public class nodeItemViewPredefinedShape
    {
    }
}
