/*
 * Asynchronous contract for user login with a callback address, logout, and listing all users.
 */
using fr_ixvitor_evremex_model;
using System;
using System.Threading.Tasks;

namespace obtaza
{
    public interface IUsers
    {
        Task<Boolean> login(user user, String callbackAddress);
        Task<Boolean> logout(user user);

        Task<user[]> getUsers();

    }
}
