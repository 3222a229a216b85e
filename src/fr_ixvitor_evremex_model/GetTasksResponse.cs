namespace fr_ixvitor_evremex_model
{
    public class getTasksResponse
    {
        /// <summary>
        /// taskWithStatus is null rather than empty when nothing is set.
        /// </summary>
        public getTasksResponseTaskWithStatus[] taskWithStatus { get; set; }
    }
}
