/*
 * Persists a squad's docking layout as JSON, one file per squad, and restores it by scanning the
 * files for the matching squad id. Save and Export both build the state through Create and
 * serialize it with embedded type names. Loading goes through FromJson, which checks every $type
 * entry against an allow-list before deserializing. Export also packs the SavePP2 data of each
 * collector session into a zip archive.
 */
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Persistence;

namespace IxdaRex.WPF
{
    // SERIALIZABLE!
    public partial class WorkspaceState
    {
        public WorkspaceState() { }

        public string SquadGuid { get; set; }

        public string SquadDescription { get; set; }

        public XmlDockSiteLayout Layout { get; set; }

        /// <summary>
        /// This is the Workspaces subfolder of the user-data path, and it is evaluated again on
        /// every access.
        /// </summary>
        private static string WorskpaceDirectory => Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.userData), "Workspaces");

        public static void Save(ISquad squad, XmlDockSiteLayout layout)
        {
            Create(squad, layout).Save();
        }

        private void Save()
        {
            var json = ToJson();

            // The file name depends only on the squad id, so saving the same squad again
            // overwrites its file.
            var file = Path.Combine(WorskpaceDirectory, $"Squad_{SquadGuid}.json");

            Directory.CreateDirectory(WorskpaceDirectory);

            File.WriteAllText(file, json);
        }

        private static WorkspaceState FromJson(string json)
        {
            // The check must run first, because TypeNameHandling.Auto would otherwise create
            // whatever type the JSON names.
            EnsureLayoutTypes(json);
            var workspaceState = JsonConvert.DeserializeObject<WorkspaceState>(json, new JsonSerializerSettings {TypeNameHandling = TypeNameHandling.Auto});
            return workspaceState;
        }

        private static void EnsureLayoutTypes(string json)
        {
            var layoutAssembly = typeof(XmlDockSiteLayout).Assembly;

            foreach (var property in JObject.Parse(json).Descendants().OfType<JProperty>().Where(p => p.Name == "$type")) {
                // A name that cannot be resolved yields null and is rejected in the same way as a
                // type that is not allowed.
                var type = Type.GetType((string)property.Value, false);

                if (type == null || !IsLayoutType(type, layoutAssembly)) {
                    throw new JsonSerializationException($"Type '{property.Value}' is not permitted in a workspace.");
                }
            }
        }

        /// <summary>
        /// Allows types from the layout assembly, primitives, string, and arrays of allowed types.
        /// It also allows generics whose definition is in the layout assembly or in
        /// System.Collections.Generic of the core library, as long as every type argument is
        /// allowed. For example, List&lt;string&gt; passes, while Dictionary&lt;string, object&gt;
        /// fails on object.
        /// </summary>
        private static bool IsLayoutType(Type type, Assembly layoutAssembly)
        {
            if (type.IsArray) {
                return IsLayoutType(type.GetElementType(), layoutAssembly);
            }

            if (type.IsGenericType) {
                var definition = type.GetGenericTypeDefinition();
                var knownDefinition = definition.Assembly == layoutAssembly
                    || (definition.Assembly == typeof(object).Assembly && definition.Namespace == "System.Collections.Generic");

                return knownDefinition && type.GetGenericArguments().All(a => IsLayoutType(a, layoutAssembly));
            }

            return type.Assembly == layoutAssembly || type.IsPrimitive || type == typeof(string);
        }

        private string ToJson()
        {
            var json = JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto});

            return json;
        }

        public static WorkspaceState Create(ISquad squad, XmlDockSiteLayout layout)
        {
            var workspaceState = new WorkspaceState
            {
                SquadGuid = squad.Guid.ToString(),
                SquadDescription = squad.Description,
                Layout = layout
            };

            return workspaceState;
        }

        public static WorkspaceState FindForSquad(ISquad squad)
        {
            // A null squad, or a missing folder, leaves nothing to restore.
            if (!Directory.Exists(WorskpaceDirectory) || squad == null) {
                    return null;
            }

            var files = Directory.GetFiles(WorskpaceDirectory);

            for (var i = 0; i < files.Length; i++) {
                    var file = files[i];

                    try {
                            // Files are parsed one by one, including those of other squads, until
                            // a match is found; the first match wins.
                            var workspaceState = FromJson(File.ReadAllText(file));

                            if (workspaceState?.SquadGuid == squad.Guid.ToString()) {
                                    return workspaceState;
                            }
                    } catch (Exception ex) {
                            // A file that cannot be read or is rejected is reported and skipped,
                            // so the search continues.
                            MethodQueue.ExceptionHandler?.TestDirectory(ex);
                    }
            }

            return null;
        }

        public static async Task Export(IPingServer pingServer, ISquad squad, XmlDockSiteLayout dockSiteLayout, string exportFile, ILicense license)
        {
            // The archive is finished only when the using block ends, after all awaited fetches
            // have completed.
            using (var zip = ZipFile.Create(exportFile)) {
                var state = Create(squad, dockSiteLayout).ToJson();
                ZipFileExtensions.WriteEntry(zip, "PPPlusWorkspace.json", state);

                var collectorsInfo = pingServer.GetCollectorSessionData();

                foreach (var i in collectorsInfo) {
                    // Collectors are fetched one after another, and each result becomes an entry
                    // named after its session id.
                    var pp2 = await pingServer.SavePP2(i.CollectorID, default(DateTime), default(DateTime), -1, license);
                    ZipFileExtensions.WriteEntry(zip, $"{i.SessionID}.pp2", pp2);
                }
            }
        }
    }
}
