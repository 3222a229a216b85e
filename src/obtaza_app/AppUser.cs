/*
 * Client-side user holding the remote user record, its user and task drivers, and a local to-do
 * list of AppTask objects. Websocket functions are attached with affectTaskBehaviours; a
 * subscribing login then builds a channel on the task service address keyed by user id, registers
 * those functions on it, starts it and logs in through the user driver. refreshTodoList and
 * incoming to-do messages both merge tasks into the list by task id, and logout stops the channel
 * and logs out.
 */
using obtaza;
using fr_ixvitor_evremex_model;
using System;
using System.Collections.Generic;
using ralnovik_websocket;
using System.Threading.Tasks;

namespace obtaza_app
{
    public class AppUser
    {
        /// <summary>
        /// Handlers bound to this user; affectTaskBehaviours replaces the whole list, and login
        /// registers its contents on the channel.
        /// </summary>
        List<AppWSockUserFunction> userFunctions = new List<AppWSockUserFunction>();

        /// <summary>
        /// Created by the first subscribing login and reset to null by logout, so the next
        /// subscribing login builds a fresh channel.
        /// </summary>
        private WSockListenerManager userWsockChannel;

        public user user { get; set; }

        public IUsers driverUser { get; }
        public ITasks driverTask { get; }

        /// <summary>
        /// Local to-do cache merged by task id through addOrReplaceInTodoList; this class never
        /// removes entries from it.
        /// </summary>
        public List<AppTask> todoList{get; } = new List<AppTask>();


        public AppUser(user user, IUsers driverUser, ITasks driverTask)
        {
            this.user = user;
            this.driverUser = driverUser;
            this.driverTask = driverTask;
        }

        public String getId()
        {
            return user.userId;
        }

        public String getUserName()
        {
            return user.userName;
        }

        public userManagedOrganisation[] getManagedOrganisations()
        {
            return user.managedOrganisation;
        }

        /// <summary>
        /// Stores the list and binds this user to each function, so their message handlers can
        /// reach this user's to-do list; call it before a subscribing login.
        /// </summary>
        public void affectTaskBehaviours(List<AppWSockUserFunction> userFunctions)
        {
            this.userFunctions = userFunctions;
            foreach (AppWSockUserFunction function in this.userFunctions)
            {
                function.affectUser(this);
            }
        }

        public Task<bool> login(bool subscribeOnTask = true)
        {


            // Without subscription the channel step is skipped and only the driver login runs.
            if (subscribeOnTask)
            {

                // A null or empty function list throws before any channel is created or any login
                // is attempted.
                if (userFunctions == null || userFunctions.Count == 0)
                {
                    throw new Exception("No user function set");
                }

                //1 Create websocket channel
                if (userWsockChannel == null)
                {
                    String wsProtocol = "ws";
                    if (driverTask.getRioxoAddress().Contains("https://"))
                    {
                        wsProtocol = "wss";
                    }
                    String wsockAddress = wsProtocol + "://" + driverTask.getRioxoAddress().Replace("https://", "").Replace("http://", "").Replace("/r-ioxo", "") + "/ws/pubsub/rioxo" + "/" + user.userId;
                    userWsockChannel = new WSockListenerManager(wsockAddress, null);

                    // Each AppWSockUserFunction derives from WSockFunction, so the handlers can be
                    // registered directly.
                    foreach (WSockFunction function in userFunctions)
                    {
                        userWsockChannel.addFunction(function);
                    }

                    //1.2 -> start channel
                    userWsockChannel.startAsync();

                }


                //2 Login user
                return driverUser.login(user, null);

            }
            else
            {
                // Same driver login as in the subscribing branch; both pass a null callback
                // address.
                return driverUser.login(user, null);
            }
        }

        public Task<bool> logout()
        {
            // Close user channel
            if (userWsockChannel != null)
            {
                // Stops the channel and clears the field so that the next subscribing login
                // recreates it.
                userWsockChannel.stop();
                userWsockChannel = null;
            }

            // The driver logout runs whether or not a channel was open.
            return driverUser.logout(user);
        }

        public async Task<List<AppTask>> refreshTodoList()
        {
            getTasksResponseTaskWithStatus[] driverTodoList = await driverTask.getTodoList(user);
            // A null or empty result leaves the local list unchanged.
            if (driverTodoList != null && driverTodoList.Length > 0)
            {
                // Inside the loop, driverTask names the response entry and shadows the task driver
                // property.
                foreach (getTasksResponseTaskWithStatus driverTask in driverTodoList)
                {
                    // test if task already in the list .. if not add it
                    AppTask newTask = new AppTask(driverTask.task, this);
                    newTask.status = driverTask.status;
                    addOrReplaceInTodoList(newTask);
                }
            }
            // Returns the live list itself, so callers see later changes; local tasks absent from
            // the remote result are kept.
            return todoList;
        }

        public void addOrReplaceInTodoList(AppTask task)
        {

            // Matching by task id means a task received twice replaces the earlier object instead
            // of appearing twice.
            AppTask oldTask = findTaskById(task.getId());
            
            if (oldTask != null) {

                // FindIndex compares by reference, so it locates the slot of the object found
                // above and keeps the list order.
                this.todoList[todoList.FindIndex(t => t == oldTask )] = task;
            }
            else
            {
                todoList.Add(task);
            }

        }

        /// <summary>
        /// Linear search that returns the first task whose id equals taskId, or null when none
        /// does.
        /// </summary>
        public AppTask findTaskById(string taskId)
        {
            foreach(AppTask task in todoList)
            {
                if (task.getId().Equals(taskId))
                {
                    return task;
                }
            }

            return null;
                
            
        }

        /// <summary>
        /// Unlike AppTask.updateTask, the status is passed in explicitly and the AppTask's own
        /// status property is left unchanged.
        /// </summary>
        public Task<bool> updateTask(AppTask task, StatusType2 status)
        {
            return driverTask.updateTask(task.getTask(), user.userId, status);
        }
    }
}
