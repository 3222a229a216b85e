namespace fr_ixvitor_evremex_model
{
    public class updateTask
    {
        public string userId { get; set; }
        public string collaborationName { get; set; }
        public string knowledgeSpaceName { get; set; }
        public task task { get; set; }
        public StatusType2 status { get; set; }
    }
}
