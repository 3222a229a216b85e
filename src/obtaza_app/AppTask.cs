/*
 * Wraps one driver task together with its owning AppUser and a status. updateTask sends the status
 * currently set on the property through the task driver taken from that user, so status must be
 * assigned before updateTask is called.
 */
using obtaza;
using fr_ixvitor_evremex_model;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using belsaza;

namespace obtaza_app
{
    public class AppTask
    {

        private task task;
        private ITasks driverTasks;
        public StatusType2 status { get; set; }
        public AppUser user {get ;}

        public AppTask(task task, AppUser user)
        {
            this.task = task;
            this.user = user;
            // The driver is read from the user once here; AppUser exposes driverTask with a getter
            // only, so it cannot change afterwards.
            this.driverTasks = user.driverTask;
        }
       
        public String getId()
        {
            return task.taskId;
        }

        public String getUserId()
        {
            return user.user.userId;
        }

        public task getTask()
        {
            return task;
        }
      
        public async Task updateTask()
        {
            // Sends whatever value the status property holds at this moment, together with the
            // owning user's id.
            await driverTasks.updateTask(task, user.getId(), status);
            this.status = status;
        }
    }
}
