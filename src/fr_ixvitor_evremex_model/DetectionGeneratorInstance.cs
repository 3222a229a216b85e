/*
 * Holds five strings: clazz, name, description, inputNgClickFunction and outputNgClickFunction.
 */
namespace fr_ixvitor_evremex_model
{
    public class detectionGeneratorInstance
    {
        public string clazz { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string inputNgClickFunction { get; set; }
        public string outputNgClickFunction { get; set; }
    }
}
