/*
 * Reads and updates a user's to-do tasks through the connector at rioxo_address. getTodoList posts
 * a user id and returns the tasks with their status, typed through the getTodoListResponse alias.
 * updateTask posts a task and a new status, together with the collaboration and knowledge-space
 * names of the system user's current use-case context. Both throw an exception carrying the status
 * and reply text for any non-OK answer.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using fr_ixvitor_evremex_model;
using ralnovik;
using System.Net.Http.Headers;
using System.Text;
using System.Xml.Serialization;
using belsaza;
using getTodoListResponse = fr_ixvitor_evremex_model.getTasksResponseTaskWithStatus;


/*
 * Rioxo TodoList Connector Driver
 *  
 */

namespace obtaza 
{
    public class TasksDriverClient : ITasks
    {
        private readonly HttpClient client = new HttpClient();

        private String rioxo_address;
        private SystemUser user;

        public TasksDriverClient(String rioxo_address, SystemUser user)
        {           
            if (rioxo_address == null)
            {
                throw new Exception("rioxo_address cannot be null !!!");
            }
            if (user == null)
            {
                throw new Exception("user cannot be null !!!");
            }
            this.rioxo_address = rioxo_address;
            this.user = user;
        }

        public String getRioxoAddress()
        {
            return rioxo_address;
        }

        /// <summary>
        /// The user parameter shadows the field: its userId goes into the request, while this.user
        /// is what gets passed to setHTTPHeader.
        /// </summary>
        public async Task<getTodoListResponse[]> getTodoList(user user)
        {
            getTasks getTasks = new getTasks
            {
                userId = user.userId
            };

            HTTPClientUtil.setHTTPHeader(client, this.user);
            StringContent httpContent = new StringContent(JSONMarshaller.marshall<getTasks>(getTasks), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(rioxo_address + "/connector/todolist/getTasks", httpContent);
            String responseString = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseString);
            }       
            getTasksResponse getTasksResponse = JSONMarshaller.unmarshall<getTasksResponse>(responseString);
	        // Only the taskWithStatus array of the reply is returned.
	        return getTasksResponse.taskWithStatus;
        }

        /// <summary>
        /// userId is used as given, not taken from the system user, whose current context supplies
        /// only the collaboration and knowledge-space names.
        /// </summary>
        public async Task<bool> updateTask(task task, string userId, StatusType2 statusTask)
        {      
            updateTask updateTask = new updateTask
            {
                userId = userId,
                collaborationName = user.getUsecaseContext().getCollaborationName(),
                knowledgeSpaceName = user.getUsecaseContext().getKnowledgeSpaceName(),
                task = task,
                status = statusTask
            };

            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent httpContent = new StringContent(JSONMarshaller.marshall<updateTask>(updateTask), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(rioxo_address + "/connector/todolist/updateTask", httpContent);
            String responseString = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseString);
            }
            // The reply is unmarshalled only as a check and then discarded. True therefore means a
            // 200 reply that parsed, and every failure throws instead of returning false.
            JSONMarshaller.unmarshall<updateTaskResponse>(responseString);
            return true;
        }
    }
}
