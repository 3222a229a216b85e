/*
 * Keeps a local list of AppUser objects in step with the remote users returned by the user driver.
 * refreshUsers matches remote users to local ones by userId, swaps in the new record for known
 * users, and creates new AppUsers that share this client's user and task drivers for unknown ones.
 */
using fr_ixvitor_evremex_model;
using obtaza;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace obtaza_app
{
    public class AppUserTaskDriverClient : IAppUserTask
    {
        private static readonly HttpClient client = new HttpClient();

        IUsers driverUsers;
        ITasks driverTasks;

        /// <summary>
        /// Only refreshUsers adds to this list, and users missing from the remote result are kept.
        /// </summary>
        List<AppUser> users = new List<AppUser>();

        public AppUserTaskDriverClient(IUsers driverUsers, ITasks driverTasks)
        {
            this.driverUsers = driverUsers;
            this.driverTasks = driverTasks;
        }

        public async Task<List<AppUser>> refreshUsers()
        {
            user[] usersOnRemote = await driverUsers.getUsers();
            // Each remote user is matched by userId against the users already held locally.
            foreach (user user in usersOnRemote)
            {

                AppUser oldAppUser = findUserById(user.userId);
                if (oldAppUser != null)
                {
                    // The existing AppUser is kept and only its record is replaced, so its
                    // channel, functions and to-do list survive a refresh.
                    oldAppUser.user = user;
                }
                else
                {
                    AppUser appUser = new AppUser(user, driverUsers, driverTasks);
                    users.Add(appUser);
                }

            }

            return users;
        }

        /// <summary>
        /// Linear search that returns the first user whose id equals userId, or null when none
        /// does.
        /// </summary>
        public AppUser findUserById(string userId)
        {
            foreach (AppUser user in users)
            {
                if (user.getId().Equals(userId))
                {
                    return user;
                }
            }

            return null;
        }

    }
}
