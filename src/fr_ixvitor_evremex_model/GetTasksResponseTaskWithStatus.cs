namespace fr_ixvitor_evremex_model
{
    public class getTasksResponseTaskWithStatus
    {
        public task task { get; set; }
        public StatusType2 status { get; set; }
    }
}
