/*
 * Connects to a REST backend configured by a file beside the executable, loads a predefined use
 * case into a named knowledge space, pushes one new data-source node and reads it back by id, then
 * prints the application users. Each step is awaited in turn, so an exception ends Main before the
 * later steps run.
 */
using fr_ixvitor_evremex_model;
using obtaza;
using obtaza_app;
using ralnovik;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace backend_example
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            // The credential text is passed Base64-encoded from its UTF-8 bytes rather than as
            // plain text.
            SystemUser user = new SystemUser(Convert.ToBase64String(Encoding.UTF8.GetBytes("driver:secret")), "u1");
            RestDriver driver = RestDriver.createRestDriverFromConfigFile(Path.Combine(AppContext.BaseDirectory, "gind.config"), user);
            Console.WriteLine("driver version: " + driver.getVersion());

            completeUsecaseDefinition flood = await driver.metaModelDriver.findPredefinedUsecaseDefinitionByName("Flood");
            UsecaseContext context = await driver.metaModelDriver.loadUsecase(flood, "example");
            Console.WriteLine("use case " + context.getKnowledgeSpaceName() + " loaded, domain " + context.getEffectiveDomain().name);

            // The id is a new GUID in "N" format, 32 hex digits with no hyphens, so each run adds
            // a distinct node; the same id drives the lookup below.
            node gauge = new node
            {
                id = Guid.NewGuid().ToString("N"),
                type = new XmlQualifiedName("Data_Source", "http://fr.ixvitor.evremex/core-model"),
                property = new[] { new property { name = "name", value = "river gauge" }, new property { name = "protocol", value = "JSON Connector" } }
            };
            // The count printed comes from the model the call returns, not from the one-node model
            // sent.
            genericModel model = await driver.modelDriver.pushpull(new genericModel { node = new[] { gauge } });
            Console.WriteLine("model holds " + model.node.Length + " node(s)");
            node stored = await driver.modelDriver.getNodeById(gauge.id);
            // Name is the local part of the qualified type, without its namespace URI.
            Console.WriteLine("read back: " + PropertyUtil.findPropertyByName("name", stored.property).value + " (" + stored.type.Name + ")");

            foreach (AppUser appUser in await driver.appUserTaskDriver.refreshUsers())
            {
                Console.WriteLine("user " + appUser.getId() + ": " + appUser.getUserName());
            }
        }
    }
}
