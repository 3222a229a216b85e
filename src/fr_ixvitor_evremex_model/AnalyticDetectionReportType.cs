/*
 * Plain holder pairing a double score with a text description.
 */
namespace fr_ixvitor_evremex_model
{
    public class AnalyticDetectionReportType
    {
        public double score { get; set; }
        public string description { get; set; }
    }
}
