/*
 * Describes one detection strategy through fixed strings: a display name, a description, a fully
 * qualified class name and the client-side function expression that opens its output form. It
 * supplies no data and no input function, returning null for both.
 */
namespace obtaza
{ 
    public class FScoreStrategy : DetectionStrategy
    {
        public string getName()
        {
            return "F-Score detection";
        }

        public string getDescription()
        {
            return "Calcul a simple deviation of models based on F-Score methodology";
        }

        public fr_ixvitor_evremex_model.data2 getData()
        {
            return null;
        }

        public string getClass()
        {
            return "fr.ixvitor.gind.monitoring.detection.FScoreDetection";
        }

        public string getInputJavascriptFunctionToCall()
        {
            return null;
        }

        public string getOutputJavascriptFunctionToCall()
        {
            return "this.createFScoreStrategyDetectionFormDialog(options)";
        }
    }
}
