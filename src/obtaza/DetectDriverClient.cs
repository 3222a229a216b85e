/*
 * Sends one detection request for a strategy and process instance to a remote service and returns
 * the parsed reply. The constructor fixes the base address and the system user. detect builds a
 * generator description from the strategy and adds the collaboration and knowledge-space names
 * from the user's current use-case context. It then posts the request as JSON and turns any non-OK
 * status into an exception.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using fr_ixvitor_evremex_model;
using ralnovik;
using belsaza;

namespace obtaza
{
    public class DetectDriverClient : IDetect
    {
        /// <summary>
        /// A single HttpClient is reused for every request from this instance, and it is passed
        /// with the user to HTTPClientUtil.setHTTPHeader before each request.
        /// </summary>
        private readonly HttpClient client = new HttpClient();

        private String address;
        private SystemUser user;

        /// <summary>
        /// Both arguments are required, and a null for either throws before any field is set, so
        /// later calls can use address and user without checks.
        /// </summary>
        public DetectDriverClient(String address, SystemUser user)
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

        public async Task<detectResponse> detect(DetectionStrategy strat, String processInstanceId)
        {
            DetectionStrategy strategy = null;
            if (strat != null)
            {
                if (strategy == null)
                {
                    strategy = strat;
                }
                else
                {
                    throw new Exception("Strategy alreday defined !!!");
                }
            }

            // A null strat ends here with an exception, before anything is built or sent.
            if (strategy == null)
            {
                throw new Exception("None strategy defined");
            }

            // Copies the strategy's class, name, description and its input and output JavaScript
            // function names into the request's generator instance.
            detectionGeneratorInstance detectionGeneratorInstance = new detectionGeneratorInstance
            {
                clazz = strategy.getClass(),
                name = strategy.getName(),
                description = strategy.getDescription(),
                inputNgClickFunction = strategy.getInputJavascriptFunctionToCall(),
                outputNgClickFunction = strategy.getOutputJavascriptFunctionToCall()
            };

            detect detectAction = new detect();
            detectAction.currentCollaborationName = user.getUsecaseContext().getCollaborationName();
            detectAction.currentKnowledgeSpaceName = user.getUsecaseContext().getKnowledgeSpaceName();
            detectAction.detectionGeneratorInstance = detectionGeneratorInstance;
            // Only the entry part of the strategy data is sent, and when getData returns null the
            // field is left null.
            detectAction.data = (strategy.getData() != null? strategy.getData().entry : null);
            detectAction.modelsComparison = null;
            detectAction.processInstanceId = processInstanceId;

            HTTPClientUtil.setHTTPHeader(client, user);
            StringContent httpContent = new StringContent(JSONMarshaller.marshall<detect>(detectAction), Encoding.UTF8, "application/json");

            // The body is read before the status check so the failure message can carry the
            // server's reply text. Any status other than 200 throws, including other 2xx codes.
            HttpResponseMessage response = await client.PostAsync(address + "/r-iota/detection/detect", httpContent);
            String responseString = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseString);
            }
            // The unmarshalled reply is returned as is, with no further checks.
            detectResponse detectResponse = JSONMarshaller.unmarshall<detectResponse>(responseString);
            return detectResponse;
        }
    }
}
