/*
 * A ConnexionModeType, PERSIST by default, plus publishOptions flags.
 */
namespace fr_ixvitor_evremex_model
{
    public class optionalParametersPublication
    {
        public ConnexionModeType mode { get; set; }
        public publishOptions publishOptions { get; set; }
    }
}
