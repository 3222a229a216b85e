/*
 * Builds one client per backend service area, covering events, metamodels, models, processes,
 * users, tasks, app user tasks and detection. The clients draw on four base addresses named rioda,
 * riose, rioxo and riota and share one user. Addresses come from explicit arguments, one shared
 * base, built-in defaults, or a key=value configuration file. Every constructor ends in
 * InitializeDriver. Version details come from application settings.
 */
using belsaza;
using fr_ixvitor_evremex_model;
using ralnovik;
using System;
using System.Linq;
using System.Configuration;
using System.IO;
using obtaza_app;
using ralnovik_websocket;
using fr_ixvitor_gind_websocket;

namespace obtaza
{
    public class RestDriver
    {
        public static string DEFAULT_RIODA_SERVER_ADDRESS = "http://localhost:9102/r-ioda";
        public static string DEFAULT_RIOSE_SERVER_ADDRESS = "http://localhost:9110/r-iose";
        public static string DEFAULT_RIOXO_SERVER_ADDRESS = "http://localhost:9126/r-ioxo";
        public static string DEFAULT_RIOTA_SERVER_ADDRESS = "http://localhost:9108/r-iota";
        /// <summary>
        /// The fields start at the defaults, so the user-only constructor uses them unchanged.
        /// </summary>
        private string rioda_server_address = DEFAULT_RIODA_SERVER_ADDRESS;
        private string riose_server_address = DEFAULT_RIOSE_SERVER_ADDRESS;
        private string rioxo_server_address = DEFAULT_RIOXO_SERVER_ADDRESS;
        private string riota_server_address = DEFAULT_RIOTA_SERVER_ADDRESS;

        public EventsDriverClient eventDriver { get; set; }
        public MetaModelsDriverClient metaModelDriver { get; set; }
        public ModelsDriverClient modelDriver { get; set; }

        public ProcessDriverClient processDriver { get; set; }
        private UsersDriverClient usersDriver;
        private TasksDriverClient tasksDriver;
        public AppUserTaskDriverClient appUserTaskDriver { get; set; }
        public DetectDriverClient detectionDriver { get; set; }
        public RestDriver(string rioda_addr, string riose_addr, string rioxo_addr, string riota_addr, SystemUser user)
        {
            rioda_server_address = rioda_addr;
            riose_server_address = riose_addr;
            rioxo_server_address = rioxo_addr;
            riota_server_address = riota_addr;
            InitializeDriver(user);
        }

        public RestDriver(string rio_dns_address, SystemUser user)
        {
            // The same base address is used for all four services.
            rioda_server_address = rio_dns_address;
            riose_server_address = rio_dns_address;
            rioxo_server_address = rio_dns_address;
            riota_server_address = rio_dns_address;
            InitializeDriver(user);
        }

        public RestDriver(SystemUser user)
        {
            InitializeDriver(user);
        }

        /// <summary>
        /// Order matters: modelDriver is created before eventDriver, which receives it, and the
        /// users and tasks clients before the app user task client that combines them.
        /// </summary>
        private void InitializeDriver(SystemUser user)
        {
            metaModelDriver = new MetaModelsDriverClient(rioda_server_address, rioxo_server_address, user);
            modelDriver = new ModelsDriverClient(rioda_server_address, user);
            eventDriver = new EventsDriverClient(riose_server_address, user, modelDriver);
            processDriver = new ProcessDriverClient(rioda_server_address, rioxo_server_address, user);
            usersDriver = new UsersDriverClient(rioxo_server_address, user);
            tasksDriver = new TasksDriverClient(rioxo_server_address, user);
            appUserTaskDriver = new AppUserTaskDriverClient(usersDriver, tasksDriver);
            detectionDriver = new DetectDriverClient(riota_server_address, user);
        }

        /// <summary>
        /// Echoes the path and every line to the console, then reads the host and four ports.
        /// int.Parse throws on a non-numeric port, and getConfigValue throws when a key is missing.
        /// </summary>
        public static RestDriver createRestDriverFromConfigFile(string path, SystemUser user)
        {
            Console.WriteLine("read configuration file from: " + path);
            string[] lines = System.IO.File.ReadAllLines(path);
            foreach(string s in lines)
            {
                Console.WriteLine(s);
            }
            return createRestDriver(getConfigValue("host",lines), int.Parse(getConfigValue("r-ioda...port", lines)), int.Parse(getConfigValue("r-iose...port", lines)), int.Parse(getConfigValue("r-ioxo...port", lines)), int.Parse(getConfigValue("r-iota...port", lines)), user);
        }

        /// <summary>
        /// Each address is http, the host, a colon, the port and a fixed per-service path suffix
        /// (r-ioda, r-iose, r-ioxo or r-iota).
        /// </summary>
        public static RestDriver createRestDriver(string host, int rioda_port, int riose_port, int rioxo_port, int riota_port, SystemUser user)
        {
            string rioda_addr = "http://" + host + ":" + rioda_port +"/r-ioda";
            string riose_addr = "http://" + host + ":" + riose_port + "/r-iose";
            string rioxo_addr = "http://" + host + ":" + rioxo_port + "/r-ioxo";
            string riota_addr = "http://" + host + ":" + riota_port + "/r-iota";
            return new RestDriver(rioda_addr, riose_addr, rioxo_addr, riota_addr, user);
        }

        /// <summary>
        /// Returns the trimmed text after the first '=' on the first line whose trimmed key equals
        /// the name exactly. For "r-ioda...port = 9102", the key "r-ioda...port" gives "9102".
        /// Lines without '=' are skipped, and any text after a second '=' is dropped.
        /// </summary>
        private static string getConfigValue(string propertyName, string[] lines)
        {
            foreach(string s in lines)
            {
                if (s.Contains("="))
                {
                    string key = s.Split('=')[0].Trim();
                    string value = s.Split('=')[1].Trim();
                    if (key.Equals(propertyName))
                    {
                        return value;
                    }
                }
            }
            throw new Exception("Impossible to find this property in config file: " + propertyName);
        }
        /// <summary>
        /// This getter and the two below each return their application setting, or "NOT DEFINED"
        /// when the key is absent.
        /// </summary>
        public string getVersion()
        {
            string version = "NOT DEFINED";
            if (ConfigurationManager.AppSettings.Get("gind-version") != null)
            {
                version = ConfigurationManager.AppSettings.Get("gind-version");
            }
            return version;
        }

        public string getCreationDate()
        {
            string creationDate = "NOT DEFINED";
            if (ConfigurationManager.AppSettings.Get("gind-date") != null)
            {
                creationDate = ConfigurationManager.AppSettings.Get("gind-date");
            }
            return creationDate;
        }

        public string getUnityVersion()
        {
            string unityVersion = "NOT DEFINED";
            if (ConfigurationManager.AppSettings.Get("gind-unity-version") != null)
            {
                unityVersion = ConfigurationManager.AppSettings.Get("gind-unity-version");
            }
            return unityVersion;
        }
    }
}
