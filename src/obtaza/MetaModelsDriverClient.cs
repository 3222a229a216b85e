/*
 * Loads predefined use-case definitions and turns one into a project and a use-case context for
 * the user. Definitions, projects and effective domains come from rioda_address, while
 * rioxo_address is only handed to each new UsecaseContext. Definitions are fetched once and cached
 * until a caller asks for an update. loadUsecase posts a definition only when no project with its
 * name exists in the collaboration or when reload is set. It then calls getUsecaseContext, which
 * looks the project up again, fetches its effective domain and registers the resulting context
 * with the user.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using fr_ixvitor_evremex_model;
using ralnovik;
using System.Net.Http.Headers;
using System.Text;
using belsaza;

namespace obtaza 
{
    public class MetaModelsDriverClient : IMetaModels
    {
        private readonly HttpClient client = new HttpClient();

        private String rioda_address;
        private String rioxo_address;
        private SystemUser user;
        /// <summary>
        /// Cache filled by getPredefinedUsecaseDefinitions; null means nothing has been fetched
        /// yet.
        /// </summary>
        private List<completeUsecaseDefinition> predefinedUsecaseDefinitions;

        public MetaModelsDriverClient(String rioda_address, String rioxo_address, SystemUser user)
        {
            if (rioda_address == null)
            {
                throw new Exception("rioda_address cannot be null !!!");
            }
            if (rioxo_address == null)
            {
                throw new Exception("rioxo_address cannot be null !!!");
            }
            if (user == null)
            {
                throw new Exception("user cannot be null !!!");
            }
            this.rioda_address = rioda_address;
            this.rioxo_address = rioxo_address;
            this.user = user;
        }

        /// <summary>
        /// Fetches the application context and unmarshals each element of its usecases array into a
        /// definition. On update the list is replaced, not merged, and an empty array leaves an
        /// empty list.
        /// </summary>
        public async Task<List<completeUsecaseDefinition>> getPredefinedUsecaseDefinitions(bool update = false)
        {
            if (predefinedUsecaseDefinitions == null || update)
            {
                HTTPClientUtil.setHTTPHeader(client, user);

                try
                {
                    String url = rioda_address + "/generic-application/context/applicationContext";
                    HttpResponseMessage response = await client.GetAsync(url);
                    String responseString = await response.Content.ReadAsStringAsync();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(response.StatusCode.ToString() + ": " + responseString);
                    }

                    JObject applicationContext = JObject.Parse(responseString);       
                    JArray predefinedUsecaseDefinitionString = (JArray)applicationContext["usecases"];
                    predefinedUsecaseDefinitions = new List<completeUsecaseDefinition>();
                    if (predefinedUsecaseDefinitionString.Count > 0)
                    {
                        foreach (JObject n in predefinedUsecaseDefinitionString)
                        {
                            completeUsecaseDefinition nt = JSONMarshaller.unmarshall<completeUsecaseDefinition>(n.ToString());
                            predefinedUsecaseDefinitions.Add(nt);
                        }
                    }
                } 
                catch (Exception e)
                {
                    throw e;
                }                          
            }

            return predefinedUsecaseDefinitions;
        }

        /// <summary>
        /// Uses an exact, case-sensitive name match; the first match wins and null means none. The
        /// list is fetched first only when nothing is cached.
        /// </summary>
        public async Task<completeUsecaseDefinition> findPredefinedUsecaseDefinitionByName(String name)
        {
            if (predefinedUsecaseDefinitions == null)
            {
                predefinedUsecaseDefinitions = await getPredefinedUsecaseDefinitions();
            }
            foreach (completeUsecaseDefinition cucd in predefinedUsecaseDefinitions)
            {
                if (cucd.name == name)
                {
                    return cucd;
                }
            }
            return null;
        }

        /// <summary>
        /// The definition's name doubles as the knowledge-space and project name. A null
        /// collaboration name throws before any request.
        /// </summary>
        public async Task<UsecaseContext> loadUsecase(completeUsecaseDefinition ucDef, String collaborationName, bool reload = false)
        {
            String knowledgeSpaceName = ucDef.name;

            if (collaborationName == null)
            {
                throw new Exception("Collaboration of user cannot be null !!!");
            }

            // The existence check is skipped when reload is true, so a reload always posts the
            // definition again.
            if (reload || !await isAlreadyLoadedUsecase(ucDef, collaborationName)) 
            {
                HTTPClientUtil.setHTTPHeader(client, user);

                StringContent httpContent = new StringContent(JSONMarshaller.marshall<completeUsecaseDefinition>(ucDef), Encoding.UTF8, "application/json");

                try
                {
                    HttpResponseMessage response = await client.PostAsync(rioda_address + "/r-ioga/projects/loadProjectFromUsecase", httpContent);
                    String responseString = await response.Content.ReadAsStringAsync();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(response.StatusCode.ToString() + ": " + responseString);
                    }

                    JObject patchDataResult = JObject.Parse(responseString);
                    String projectId = (String)patchDataResult["projectId"];
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    throw e;
                }
            }
            // Whether or not a load was posted, the context is built from a fresh project lookup.
            return await getUsecaseContext(knowledgeSpaceName, collaborationName);
        }

        /// <summary>
        /// A project with the definition's name in the collaboration counts as loaded; nothing else
        /// about the project is compared.
        /// </summary>
        public async Task<bool> isAlreadyLoadedUsecase(completeUsecaseDefinition ucDef, String collaborationName)
        {
            String knowledgeSpaceName = ucDef.name;

            node project = await getProjectByNameInCollaboration(knowledgeSpaceName, collaborationName);
            if (project != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws when the project does not exist. Otherwise it bundles the names, the rioxo
        /// address, the project and its effective domain into a new context. That context is passed
        /// to user.addUsecaseContext before being returned, on every call.
        /// </summary>
        public async Task<UsecaseContext> getUsecaseContext(String knowledgeSpaceName, String collaborationName)
        {
            // to force project refresh
            node project = await getProjectByNameInCollaboration(knowledgeSpaceName, collaborationName);
            if (project == null)
            {
                throw new Exception("No project " + knowledgeSpaceName + " in collaboration " + collaborationName + " !!!");
            }
            effectiveDomain effectiveDomain = await getEffectiveDomain(project);
                        
            UsecaseContext usecaseContext =  new UsecaseContext(knowledgeSpaceName, collaborationName, rioxo_address, project, effectiveDomain);
            user.addUsecaseContext(usecaseContext);
            return usecaseContext;
        }

        private async Task<node> getProjectByNameInCollaboration(String knowledgeSpaceName, String collaborationName)
        {        
            node project = null;

            HTTPClientUtil.setHTTPHeader(client, user);

            try
            {
                // Both names go through Uri.EscapeDataString, so an ampersand or space stays
                // inside its parameter; a name "A&B" is sent as A%26B.
                String url = rioda_address + "/r-ioga/projects/getProjectByNameInCollaboration" +
                    "?" + "projectName" + "=" + Uri.EscapeDataString(knowledgeSpaceName) +
                    "&" + "collaborationName" + "=" + Uri.EscapeDataString(collaborationName);
                HttpResponseMessage response = await client.GetAsync(url);
                // A 204 reply means no such project and returns null before the body is read.
                // Callers treat null as not loaded.
                if (response.StatusCode == HttpStatusCode.NoContent) 
                {
                    // No Content !!!
                    return null;
                }
                String responseString = await response.Content.ReadAsStringAsync();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new Exception(response.StatusCode.ToString() + ": " + responseString);
                }

                // This parse makes a reply that is not JSON throw. Its result is discarded and the
                // same string is unmarshalled into a node.
                JObject.Parse(responseString);
                project = JSONMarshaller.unmarshall<node>(responseString);
            }
            catch (Exception e)
            {
                throw e;
            }
            return project;
        }

        private async Task<effectiveDomain> getEffectiveDomain(node project, bool forceToRefresh = false)
        {            
            HTTPClientUtil.setHTTPHeader(client, user);

            // forceToRefresh is sent through bool.ToString, so the value is True or False.
            // getUsecaseContext always uses the default false.
            String url = rioda_address + "/r-ioga/projects/findEffectiveDomainByProjectId" +
                "?" + "projectId" + "=" + project.id +
                "&" + "forceToRefresh" + "=" + forceToRefresh.ToString();
            HttpResponseMessage response = await client.GetAsync(url);

            String responseString = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseString);
            }

            JObject o = JObject.Parse(responseString);

            // The raw JSON goes through PatchMetaModelHelper.convertAndPatchEffectiveDomain
            // instead of the marshaller.
            return PatchMetaModelHelper.convertAndPatchEffectiveDomain(o);
        }

        /// <summary>
        /// Needs a current use-case context whose project has a mode property. The mode is changed
        /// on the local project node first and then the whole node is sent with PUT, so the local
        /// copy holds the new value even if the request fails. isSimulation in the events client
        /// reads this same property.
        /// </summary>
        public async Task setProjectMode(ProjectMode mode)
        {
            HTTPClientUtil.setHTTPHeader(client, user);

            node project = user.getUsecaseContext().getProject();
            PropertyUtil.findPropertyByName("mode", project.property, false).value = mode.ToString();
            StringContent httpContent = new StringContent(JSONMarshaller.marshall<node>(project), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PutAsync(rioda_address + "/r-ioga/projects/projects", httpContent);
            String responseString = await response.Content.ReadAsStringAsync();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseString);
            }
        }
    }
}
