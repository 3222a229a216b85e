/*
 * Selects real or simulated operation, the value passed to setProjectMode.
 */
namespace obtaza
{
    public enum ProjectMode
    {
        Real,
        Simulate
    }
}
