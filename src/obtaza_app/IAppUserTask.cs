/*
 * Contract for refreshing the application's user list and returning it asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace obtaza_app
{
    public interface IAppUserTask
    {
        Task<List<AppUser>> refreshUsers();
    }
}
