namespace fr_ixvitor_evremex_model
{
    public class task
    {
        /// <summary>
        /// Only taskId is carried; it stays null until assigned.
        /// </summary>
        public string taskId { get; set; }
    }
}
