/*
 * Lists users and logs them in and out by posting JSON to to-do list connector paths under the
 * given address. Each call reapplies the headers of the SystemUser given at construction to a
 * shared HttpClient. Any status other than 200 OK becomes an Exception carrying the status and
 * body; otherwise the reply is unmarshalled into its response type.
 */
using fr_ixvitor_evremex_model;
using obtaza_listeners;
using belsaza;
using ralnovik;
using ralnovik_websocket;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace obtaza
{
    public class UsersDriverClient : IUsers
    {
        /// <summary>
        /// Shared by all three calls; headers are reapplied before each request.
        /// </summary>
        private readonly HttpClient client = new HttpClient();

        private string address;

        private SystemUser user;

        /// <summary>
        /// A null address or user throws a plain Exception; empty values are accepted.
        /// </summary>
        public UsersDriverClient(string address, SystemUser user)
        {
            if (address == null)
            {
                throw new Exception("address cannot be null !!!");
            }

            if (user == null)
            {
                throw new Exception("user cannot be null !!!");
            }

            this.address = address;
            this.user = user;
        }

        /// <summary>
        /// Posts an empty getUsers request and returns the user array from getUsersResponse.
        /// </summary>
        public async Task<user[]> getUsers()
        {
            getUsers getUsers = new getUsers();

            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent httpContent = new StringContent(JSONMarshaller.marshall(getUsers), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage httpResponse = await client.PostAsync(address + "/connector/todolist/getUsers", httpContent);
            string responseString = await httpResponse.Content.ReadAsStringAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(httpResponse.StatusCode.ToString() + ": " + responseString);
            }

            return JSONMarshaller.unmarshall<getUsersResponse>(responseString).user;

        }



        /// <summary>
        /// The user parameter only supplies the userId sent in the body; headers come from the
        /// SystemUser field, hence this.user below.
        /// </summary>
        public async Task<bool> login(user user, string callbackAddress)
        {
            login login = new login();

            login.userId = user.userId;
            login.callbackAddress = callbackAddress;

            HTTPClientUtil.setHTTPHeader(client, this.user);

            StringContent httpContent = new StringContent(JSONMarshaller.marshall(login), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage httpResponse = await client.PostAsync(address + "/connector/todolist/login", httpContent);
            string responseString = await httpResponse.Content.ReadAsStringAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(httpResponse.StatusCode.ToString() + ": " + responseString);
            }

            // The parsed result is discarded; true means the reply was OK.
            JSONMarshaller.unmarshall<loginResponse>(responseString);

            return true;
        }

        /// <summary>
        /// Sends only the userId; as in login, headers come from this.user rather than the
        /// parameter.
        /// </summary>
        public async Task<bool> logout(user user)
        {
            logout logout = new logout();

            logout.userId = user.userId;

            HTTPClientUtil.setHTTPHeader(client, this.user);



            StringContent httpContent = new StringContent(JSONMarshaller.marshall(logout), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage httpResponse = await client.PostAsync(address + "/connector/todolist/logout", httpContent);
            string responseString = await httpResponse.Content.ReadAsStringAsync();
            if (httpResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(httpResponse.StatusCode.ToString() + ": " + responseString);
            }

            JSONMarshaller.unmarshall<logoutResponse>(responseString);

            return true;
        }


    }
}
