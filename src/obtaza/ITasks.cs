/*
 * Contract for a task service: its address, a user's to-do list with statuses, and task status
 * updates.
 */
using fr_ixvitor_evremex_model;
using System;
using System.Threading.Tasks;

namespace obtaza
{
    public interface ITasks
    {
        String getRioxoAddress();

        Task<getTasksResponseTaskWithStatus[]> getTodoList(user user);

        Task<bool> updateTask(task task, String userId, StatusType2 statusTask);

    }
}
