/*
 * Pairs a userId string with a task.
 */
namespace fr_ixvitor_evremex_model
{
    public class toDo
    {
        public string userId { get; set; }
        public task task { get; set; }
    }
}
