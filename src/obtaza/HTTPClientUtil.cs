/*
 * Prepares a shared HttpClient's default headers for one user: a Basic Authorization header
 * carrying the user's token, a JSON Accept header, a fixed User-Agent and an infinite timeout.
 */
using ralnovik;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace obtaza
{
    public class HTTPClientUtil
    {
        public static void setHTTPHeader(HttpClient client, SystemUser user)
        {
            lock (client)
            {
                // If the client already carries this user's token, the headers are taken as set
                // and nothing is rebuilt; a different token rebuilds all of them under the lock.
                if (client.DefaultRequestHeaders.Authorization != null && client.DefaultRequestHeaders.Authorization.Parameter == user.getToken())
                {
                    return;
                }
                if (client.Timeout != TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite))
                {
                    client.Timeout = TimeSpan.FromMilliseconds(System.Threading.Timeout.Infinite);
                }
                // Accept is cleared and User-Agent removed before each is added again, so repeated
                // rebuilds never stack duplicate values.
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", user.getToken());
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Remove("User-Agent");
                client.DefaultRequestHeaders.Add("User-Agent", "Gind");
            }
        }
    }
}
