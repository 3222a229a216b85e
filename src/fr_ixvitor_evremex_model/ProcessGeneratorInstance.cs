/*
 * Three strings: name, class and favorite_domains; @class escapes the keyword.
 */
namespace fr_ixvitor_evremex_model
{
    public class processGeneratorInstance
    {
        public string name { get; set; }
        public string @class { get; set; }
        public string favorite_domains { get; set; }
    }
}
