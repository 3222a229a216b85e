/*
 * Bundles collaboration and knowledge space names, a detectionGeneratorInstance, property data, a
 * models comparison string and a process instance id.
 */
namespace fr_ixvitor_evremex_model
{
    public class detect
    {
        public string currentCollaborationName { get; set; }
        public string currentKnowledgeSpaceName { get; set; }
        public detectionGeneratorInstance detectionGeneratorInstance { get; set; }
        public property[] data { get; set; }
        public string modelsComparison { get; set; }
        public string processInstanceId { get; set; }
    }
}
