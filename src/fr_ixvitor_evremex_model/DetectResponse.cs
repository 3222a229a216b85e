/*
 * Wraps an array of detectionReport items, each a name plus an object.
 */
namespace fr_ixvitor_evremex_model
{
    public class detectResponse
    {
        public detectionReport[] detectionReports { get; set; }
    }
}
