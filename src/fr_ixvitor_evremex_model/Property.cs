/*
 * Named entry with two string slots, value and bigValue; PropertyUtil looks entries up by name.
 */
namespace fr_ixvitor_evremex_model
{
    public class property
    {
        public string name { get; set; }
        public string value { get; set; }
        public string bigValue { get; set; }
    }
}
