/*
 * Builds a list of settings models from the legacy configuration files by reading a bundled route
 * file, overlaying a saved copy when one exists, and turning each INI section into a model through
 * CreateSection. ParseRouteSettings then trims the models using the Workspace, Settings and
 * Scripting sections, and compares each script's saved state with the default that FindScripts
 * reads from the script files. When the alert file exists, ParseAlerts builds Alert models from
 * its numbered sections, links them to masks from the AlertTargets model already parsed, and
 * attaches event sections to latency alerts. The two variable tables are filled once, when the
 * type is initialized. Entries whose value is null are reported as unsupported wherever they
 * appear in migrated text, and entries with a value are substituted by ViewResource and
 * CheckTextFile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using IniParser;
using IniParser.Model;
using IniParser.Model.Configuration;
using IniParser.Parser;
using IxdaRex.WPF.LegacyMigrations;
using IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos;
using static IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings;

namespace IxdaRex
{
    /// <summary>
    /// Imports settings, script states and alerts from the legacy configuration files.
    /// </summary>
    internal static class ReferenceStack
    {
        // ReSharper disable All
        private static readonly Regex comparisonNoise = new Regex(StoreTree.ClearTextFile(173408), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// DecodeStoredSecret passes these two arrays, in this order, to the two
        /// QueueService.BatchBuildPage calls.
        /// </summary>
        private static readonly byte[] decodeKeyFirst = { 0x00 };
        private static readonly byte[] decodeKeySecond = { 0x00 };
        // ReSharper restore All
        
        private static readonly Dictionary<string, string> routeVariables = new Dictionary<string, string>()
        {
            {StoreTree.ClearTextFile(173419), null},
            {StoreTree.ClearTextFile(173437), null},
            {StoreTree.ClearTextFile(173456), null},
            {StoreTree.ClearTextFile(173467), null},
            {StoreTree.ClearTextFile(173480), null},
            {StoreTree.ClearTextFile(173489), null},
            {StoreTree.ClearTextFile(173508), null},
            {StoreTree.ClearTextFile(173519), null},
            {StoreTree.ClearTextFile(173534), null},
            {StoreTree.ClearTextFile(173549), null},
            {StoreTree.ClearTextFile(173572), DateTime.Now.ToString(FormProperties.FormLoader(74).mi())},
            {StoreTree.ClearTextFile(173587), DateTime.Now.ToString(SeekFlags.Backward.OpenSelection())},
            {StoreTree.ClearTextFile(173602), DateTime.Now.ToString(WindowManager.GroupScope(39).ff())},
            {StoreTree.ClearTextFile(173621), DateTime.Now.ToString(StoreTree.ClearTextFile(173646))},
            {StoreTree.ClearTextFile(173651), DateTime.Now.ToString(NodeOptions.ConnectionInvoker(8).RebuildMenuItem())},
        };
        
        /// <summary>
        /// Static initializers run once, so the Guid and the window values here and the
        /// DateTime.Now strings in routeVariables are fixed when the type is first used, not at
        /// each substitution. A null value marks a name that ReportUnsupportedVariables flags, and
        /// a non-null value is what CheckTextFile inserts.
        /// </summary>
        private static readonly Dictionary<string, string> emailVariables = new Dictionary<string, string>()
        {
            {StoreTree.ClearTextFile(173672), null},
            {StoreTree.ClearTextFile(173702), null},
            {StoreTree.ClearTextFile(173747), null},
            {StoreTree.ClearTextFile(173776), null},
            {StoreTree.ClearTextFile(173796), null},
            {StoreTree.ClearTextFile(173837), Guid.NewGuid().ToString()},
            {StoreTree.ClearTextFile(173852), Program.State.WindowSize.ToString()},
            {StoreTree.ClearTextFile(173862), Program.State.WindowPosition.ToString()},
        };
                
        /// <summary>
        /// One script file found by FindScripts, as its file name without extension and whether its
        /// text contains the default-enabled marker.
        /// </summary>
        private class ConditionScope
        {   
            public string Name { get; set; }
            public bool DefaultEnabled { get; set; }
        }
        ///<summary>Collects settings as a list</summary>
        public static IEnumerable<RegistryEventArgs> ClearTextFile()
        {
            // Add all the parsed settings pocos as we find the correct types:
            var parsedDataTypes = new List<RegistryEventArgs>();

            // Read in list of scripts and their default states:
            var allScriptConfigs = FindScripts();
            // Read in the Route config sections, and setup expected object
            // list model as we parse those sections.
            var configSectionsParsed = ParseRouteSettings(LoadRouteSettings(), allScriptConfigs);
            // Add all of the parsed settings
            parsedDataTypes.AddRange(configSectionsParsed);

            // Now iterate through the Alerts, this list may be empty
            var alertSettings = LoadAlertSettings();
            // LoadAlertSettings returns null when the alert file is absent, and in that case only
            // the route models are returned.
            if(null != alertSettings) 
            {
                // Runs after the route models are added because ParseAlerts looks up the
                // AlertTargets model in this list to link masks to alert numbers.
                var alertSettingsModels = ParseAlerts(alertSettings, parsedDataTypes);
                parsedDataTypes.AddRange(alertSettingsModels);
            }

            // Route models come first, followed by Alert models in the order their sections appear
            // in the alert file.
            return parsedDataTypes;
        }

        /// <summary>
        /// Parses the bundled default file and then merges the saved file over it, so a key found
        /// in both takes the saved value and keys found only in the default are kept.
        /// </summary>
        private static IniData LoadRouteSettings()
        {
            // Duplicate keys and sections are allowed so that a repeated entry in either file is
            // accepted by the parser rather than stopping the import.
            var parser = new IniDataParser(new IniParserConfiguration
            {
                AllowDuplicateKeys = true, //We only use this so that we can parse duplicate config item values (rare, but can happen.)
                AllowDuplicateSections = true, //We only use this so that sections present in both files can be parsed.
            });
            
            //Load the bundled default configuration:
            var defaultversion = File.ReadAllText(Path.Combine(QueueTree.PrintBitmap, StoreTree.ClearTextFile(112498)));
            // The bundled file is required, and File.ReadAllText throws if it is missing; nothing
            // in this class catches that exception.
            var vSettings = parser.Parse(defaultversion);
            //See if we have a saved version at this location: (system/machine specific default location)
            var legacySaveDefault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StoreTree.ClearTextFile(90446), StoreTree.ClearTextFile(112498));
            // With no saved file, the defaults alone are returned.
            if (File.Exists(legacySaveDefault))
            {

                //Load the current configuration settings
                var route = File.ReadAllText(legacySaveDefault);
                // The same parser and configuration are reused, so the saved file is read under
                // the same duplicate rules as the default.
                var savedData = parser.Parse(route);
                //Merge with the default data: (and current data configuration winning the merge)
                vSettings.Merge(savedData);
            }


            return vSettings;
        }

        /// <summary>
        /// Reads the optional alert file with a default parser configuration, unlike the route
        /// parser, and returns null when the file does not exist.
        /// </summary>
        private static IniData LoadAlertSettings()
        {
            var parser = new IniDataParser(new IniParserConfiguration());

            var alertData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StoreTree.ClearTextFile(90446), StoreTree.ClearTextFile(112529));
            if (!File.Exists(alertData))
            {
                // A null result tells ClearTextFile to skip alert parsing altogether.
                return null;
            }
            //Load the current alert file from this location
            var route = File.ReadAllText(alertData);
            return parser.Parse(route);
        }
        /// <summary>
        /// Lists the script files in one folder under QueueTree.PrintBitmap, without recursing into
        /// subfolders, and records whether each file's text contains the default-enabled marker.
        /// </summary>
        private static List<ConditionScope> FindScripts()
        {
            //List of script data flags (shared by scripts)
            var flags = new List<ConditionScope>();

            //Iterate through all the scripts.
            //Check to see if the script is valid. (try, catch)
            var scripts = Directory.GetFiles(Path.Combine(QueueTree.PrintBitmap, StoreTree.ClearTextFile(112550)), StoreTree.ClearTextFile(112565), SearchOption.TopDirectoryOnly);
            // The files are taken in the order Directory.GetFiles returns them, and that order
            // carries into the Scripting messages.
            for (int i = 0; i < scripts.Length; i++)
            {
                var script = scripts[i];
                try
                {
                    //Check whether the script is enabled by default
                    var isDefault = File.ReadAllText(script).Contains(StoreTree.ClearTextFile(112576));
                    // The extensionless file name is the key that is later matched against
                    // Scripting.IgnoreWhitelist and the saved enabled and disabled lists.
                    flags.Add(new ConditionScope() { Name = Path.GetFileNameWithoutExtension(script), DefaultEnabled = isDefault });
                }
                catch { }
            }

            // A file that cannot be read is dropped by the empty catch, so it has no entry here
            // and its saved state is never compared.
            return flags;
        }

        /// <summary>
        /// Deletes every match of comparisonNoise from both strings and then compares them
        /// case-insensitively under the invariant culture, so values that differ only in letter
        /// case or in text the pattern matches are treated as equal. Regex.Replace throws on a null
        /// input, and the call at the event-type lookup passes empty strings in place of null for
        /// that reason.
        /// </summary>
        private static bool EqualsIgnoringPattern(string first, string second)
        {
            //Remove the ignored text from both values before comparing.
            return string.Equals(comparisonNoise.Replace(first, string.Empty), comparisonNoise.Replace(second, string.Empty), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Runs in three passes: it builds one model per section, then adjusts the Workspace model
        /// and drops configurations beyond the configured count, and finally builds or removes the
        /// Scripting model according to how the saved script states compare with the defaults.
        /// </summary>
        private static IEnumerable<RegistryEventArgs> ParseRouteSettings(IniData routeData, IEnumerable<ConditionScope> scriptConfigs)
        {
            //For sections we will use legacy class settings:
            var dataModelList = new List<RegistryEventArgs>();
            
            //This goes in order, so we can fix missing values at the end...
            var sections = LoadRouteSettings();
            // The sections are walked in file order, so the model list keeps the order of the
            // merged INI data.
            foreach(SectionData section in sections.Sections) 
            {
                FormLoader data;
                try {
                    //Adds the proper section based on its type:
                    data = CreateSection(section);

                    foreach (KeyData kv in section.Keys)
                    {
                        // Every key still left in the section is copied into the model. Sections
                        // whose keys CreateSection cleared contribute nothing here, and keys that
                        // CreateSection rewrote, such as decoded Base64 values, arrive in their
                        // rewritten form.
                        data.CopyPciture(kv.KeyName, kv.Value);
                    }
                    
                }
                catch(Exception ex) 
                {
                    //The file could be corrupt (or hold bad settings)
                    var d = new UnknownSection(section.SectionName) {  };
                    // A failure in CreateSection or in any key copy discards the partly filled
                    // model and records an UnknownSection under the same name, with the exception
                    // message as the description.
                    d.ClearTextFile.Add(new FormService() { Name = StoreTree.ClearTextFile(112609), Description = ex.Message, Level = ComponentOptions.node });
                    //A crash invalidates the current data item saved:
                    dataModelList.Add(d); // --- adds dataModelList item;
                    // Skips the normal Add so the failed section is recorded only once.
                    continue;
                }
                //Add result from "CreateSection":
                dataModelList.Add(data); // --- adds dataModelList item;
                
            }

            
            //Configurations:
            var workspace = ProjectOptions.ClearTextFile<Workspace>(dataModelList);
            // Workspace handling applies only when a Workspace section was parsed and that model
            // asks for the import.
            if(workspace != null && workspace.ShouldImportWorkspace()) 
            {
                var workspaceReadable = false;
                // The workspace check runs only when NodeService.OpenSelection returns true, and
                // workspaceData is its output.
                if(NodeService.OpenSelection(workspace.CurrentWorkspace, out var workspaceData)) 
                {
                    // An exception from EditorSettings.ClearTextFile or from the prefix test
                    // leaves workspaceReadable false, so it is reported the same way as an
                    // unrecognised format.
                    try {
                        EditorSettings.ClearTextFile(workspaceData);
                        //Check the selected workspace format
                        workspaceReadable = workspaceData.StartsWith(StoreTree.ClearTextFile(112672));
                    }
                    catch {}

                    if(!workspaceReadable) {
                        //Let people know we imported incorrectly (possibly)
                        workspace.UnreadableFormat = true;
                        var messages = workspace.ClearTextFile;
                        // Existing messages are cleared first, so the unreadable-format message is
                        // the only one left on the Workspace model.
                        messages.Clear();
                        
                        messages.Add(new FormService(){ Name = StoreTree.ClearTextFile(112683), Level = ComponentOptions.node, Link = StoreTree.ClearTextFile(112774)});
                        
                    }
                }
            }

            //Number of configurations from Settings, or default (1)
            var configCount = ProjectOptions.ClearTextFile<Settings>(dataModelList)?.ConfigCount ?? 1;
            // Without a Settings model the count defaults to 1, which keeps only configuration
            // index 0. With ConfigCount 3, indexes 0 to 2 are kept and index 3 and above are
            // removed. ToList takes a snapshot so that models can be removed from dataModelList
            // while the loop runs.
            dataModelList.OfType<NamedConfiguration>().ToList()
            //Remove configs that are outside of the valid part of the index
            .ForEach(config =>
            {
                if (config.Index >= configCount)
                {
                    dataModelList.Remove(config);
                }                    
            });

            //Scripting config is special:
            {
                // When no scripting section was saved, an empty Scripting model is created, so the
                // comparison below treats every script as having empty enabled and disabled lists.
                var c = ProjectOptions.ClearTextFile<Scripting>(dataModelList);
                if (c == null)
                {
                    //Create a default config list
                    c = new Scripting();
                    dataModelList.Add(c); // --- adds dataModelList item;
                }

                foreach(var s in scriptConfigs)
                {
                    // Scripts named in IgnoreWhitelist produce no message, whatever their state.
                    if(Scripting.IgnoreWhitelist.Contains(s.Name))
                    {
                        //Listed purposefully because it can be ignored
                        continue;
                    }

                   
                    // Only the list opposite the default matters. A default-enabled script counts
                    // as changed only if it appears in DisabledScripts, so listing it in
                    // EnabledScripts alone changes nothing.
                    if (s.DefaultEnabled && !c.DisabledScripts.Contains(s.Name))
                    {
                        //State matches the default
                        continue;
                    }

                    // For example, a script that is disabled by default and missing from
                    // EnabledScripts matches its default, but the same script listed in
                    // EnabledScripts reaches the message below.
                    if (!s.DefaultEnabled && !c.EnabledScripts.Contains(s.Name))
                    {
                        //State matches the default
                        continue;
                    }

                    //State differs from the default:
                    c.ClearTextFile.Add(new FormService { Level = ComponentOptions.node, Name = s.Name });
                }
                //Remove it now if it doesn't have any "reasons to exist"
                if(!c.ClearTextFile.Any())
                {
                    // The Scripting model is kept only when its message list is not empty, for
                    // example when at least one script differs from its default.
                    dataModelList.Remove(c);
                }
            }
            

            return dataModelList;
        }

        /// <summary>
        /// Builds one Alert for each section whose name parses as an integer, giving it a latency
        /// or unsupported type based on its logic key, and links it to every mask in AlertTargets
        /// that lists its number. It then reads the numbered event sections of each latency alert
        /// and adds them to that alert.
        /// </summary>
        private static IEnumerable<RegistryEventArgs> ParseAlerts(IniData alertData, List<RegistryEventArgs> parsedSettings)
        {
            var Alerts = new List<Alert>();

            //load the target association map (ignore if not found, it just means the user didn't configure a destination yet...)
            var TargetMap = ProjectOptions.ClearTextFile<AlertTargets>(parsedSettings);

            //Enumerate "Section Name"s of the alert configuration:
            foreach(SectionData section in alertData.Sections)
            {
                //Try to get an INT from the section header
                if (int.TryParse(section.SectionName, NumberStyles.Integer, CultureInfo.InvariantCulture, out var alertNumber)) 
                {
                    //Cast and add pocos as needed:
                    Alert alert;
                    // The alert is a latency alert only when the logic key was found and its value
                    // equals the latency text once case and pattern matches are ignored. Any other
                    // value, or a missing key, gives an unsupported alert.
                    if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(112799), out var logicString) && EqualsIgnoringPattern(logicString, StoreTree.ClearTextFile(112826)))
                    {
                        alert = new AlertWithLatencyCondition();
                    }
                    else
                    {
                        //Not latency, so some other data type:
                        logicString = logicString ?? StoreTree.ClearTextFile(112893);
                        // A missing logic value is replaced with fixed text, so the value stored
                        // on the alert below is never null.
                        alert = new AlertWithUnsupportedCondition();
                    }

                    //Insert Away!
                    alert.CopyPciture(StoreTree.ClearTextFile(112799), logicString);
                    // The number comes from the section header, so it always matches the integer
                    // that the section name parsed to.
                    alert.Number = alertNumber;

                    //All Keys of Alert type
                    foreach (KeyData alertKV in section.Keys)
                    {
                        alert.CopyPciture(alertKV.KeyName, alertKV.Value);
                    }

                    //Add target if found:
                    if(TargetMap != null) {
                        // Collects every mask whose association lists this alert number. For
                        // example, if mask A lists 1 and 3 and mask B lists 3, alert 3 gets A and
                        // B while alert 2 gets nothing.
                        var mask = TargetMap.MaskAssociations.Where(association => association.AlertNumbers.Any(obj => obj == alertNumber)).Select(association => association.Mask).ToList();
                        if(mask.Any()) {
                            alert.GlobalMaskAssociations.AddRange(mask);
                        }
                    }
              
                    // Sections whose names do not parse as integers, including the event sections,
                    // are skipped here and looked up by name in the next loop.
                    Alerts.Add(alert);
                }
            }
            //Add alerts under the latency alert data types
            foreach (AlertWithLatencyCondition latencyAlert in Alerts.OfType<AlertWithLatencyCondition>())
            {
                //Events are numbered from 1 in the order they were saved.
                for (int eventNumber = 1; eventNumber <= latencyAlert.EventCount; eventNumber++)
                {
                    //filter down to the section of this alert and event index
                    var event_Section = alertData.Sections.FirstOrDefault(candidate => candidate.SectionName.Equals(string.Format(StoreTree.ClearTextFile(173228), latencyAlert.Number, eventNumber), StringComparison.InvariantCultureIgnoreCase));
                    // Event sections are found by a name built from the alert number and the event
                    // number (1 to EventCount, inclusive). A missing section is skipped without a
                    // message, and an EventCount of 0 adds no events.
                    if(event_Section!=null) 
                    {
                        // eventTypeMask receives the event type text from the section and is null
                        // when the key is missing.
                        var TypeMaskValue = TreeNodeManager.CopyPciture(event_Section, StoreTree.ClearTextFile(112938), out var eventTypeMask);

                        // Get the Enum values
                        var values = Enum.GetValues(typeof(EventType)).Cast<EventType>();
                                                                        
                        // Get the name in the description attribute if it exists
                        var eventType = values.FirstOrDefault(candidate => 
                        {

                            // Reads the Description attribute of each EventType value through
                            // reflection and compares it with the saved type text. When nothing
                            // matches, FirstOrDefault yields default(EventType), and
                            // CreateAlertEvent dispatches that value like any other.
                            var fi = candidate.GetType().GetMember(candidate.ToString());
                            return ReferenceStack.EqualsIgnoringPattern(fi[0].GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty, eventTypeMask ?? string.Empty);     
                        });

                        AlertEvent alertEvent = CreateAlertEvent(eventType, event_Section);

                        // The raw text from the file is kept as the display name, with fixed
                        // fallback text when the key was missing.
                        alertEvent.EventTypeName = eventTypeMask ?? StoreTree.ClearTextFile(112957);

                        alertEvent.CopyPciture(StoreTree.ClearTextFile(112938), eventType);

                        // EventNotMigrated and EventUnsupported each add one message to the parent
                        // alert that names the event type.
                        if(alertEvent is EventNotMigrated)
                        {
                            latencyAlert.ClearTextFile.Add(new FormService() { Level = ComponentOptions.node, Name = string.Format(StoreTree.ClearTextFile(112994), alertEvent.EventTypeName) }); ;
                        } else if(alertEvent is EventUnsupported) 
                        {
                            latencyAlert.ClearTextFile.Add(new FormService() { Level = ComponentOptions.node, Name = string.Format(StoreTree.ClearTextFile(113059), alertEvent.EventTypeName) }); ;
                        }

                        // Only node-level messages that are not marked Ignored are copied up to
                        // the alert, each formatted with its level, the event type name and the
                        // original name.
                        foreach (var nested in alertEvent.ClearTextFile.Where(message => message.Level == ComponentOptions.node && !message.Ignored)) 
                        {
                            latencyAlert.ClearTextFile.Add(new FormService() { Level = ComponentOptions.node, Name = string.Format(StoreTree.ClearTextFile(113118), nested.Level, alertEvent.EventTypeName, nested.Name) }); ;
                        }

                        // Events are added in event-number order, with gaps left wherever a
                        // section was missing.
                        latencyAlert.Events.Add(alertEvent);
                    }
                }
            }
            // Only Alert models are returned; events live inside their latency alerts rather than
            // in this list.
            return Alerts;
        }
        
        /// <summary>
        /// Creates the event model that matches eventType and copies every key of the section into
        /// it through copyKeys. Some cases decode Base64 values in the section before the copy,
        /// which changes the shared alert INI data, and some check text fields for unsupported
        /// variables after the copy.
        /// </summary>
        private static AlertEvent CreateAlertEvent(EventType eventType, SectionData section)
        {
           
            string s;
            EventTrayNotification eventTrayNotification;
            // Copies every key as it stands when the closure is called, so rewrites made to
            // section.Keys before the call are included.
            Action<FormLoader> copyKeys = target =>
            {
                //Fill the rest with generic data:
                foreach (KeyData kv in section.Keys)
                {
                    target.CopyPciture(kv.KeyName, kv.Value);
                }
            };


            // Any value without its own case, including a failed description match, produces an
            // EventUnsupported.
            switch (eventType)
            {
                case EventType.AddTimeGraphComment:
                    var AddTimeGraphComment = new EventTimegraphComment();
               copyKeys(AddTimeGraphComment);
                    
                    return AddTimeGraphComment;

                case EventType.AddToSummary:
                    var addToSummaryEvent = new EventSummaryAdd();
                    copyKeys(addToSummaryEvent);
                    return addToSummaryEvent;

                case EventType.RemoveFromSummary:
                    var removeSummaryEvent = new EventSummaryRemove();
                    copyKeys(removeSummaryEvent);
                    return removeSummaryEvent;

                case EventType.LaunchExecutable:
                    var launchExeEvent = new EventLaunchExecutable();
                    copyKeys(launchExeEvent);
                    return launchExeEvent;

                case EventType.LogToFile:
                    var logToFileEvent = new EventLogToFile();

                    var LogToFileEventLogFileNameMask_value = TreeNodeManager.ClearTextFile(section, StoreTree.ClearTextFile(113191), out var LogToFileEventLogFileNameMask);
                    LogToFileEventLogFileNameMask=LogToFileEventLogFileNameMask??logToFileEvent.LogFileNameMask;

                    // The handlerInitialized-level message is added before the keys are copied, so
                    // it is always present on a log-to-file event.
                    logToFileEvent.ClearTextFile.Add(new FormService() { Name = StoreTree.ClearTextFile(113222), Level = ComponentOptions.handlerInitialized, Link = StoreTree.ClearTextFile(113307) });
                    copyKeys(logToFileEvent);
                                        
                    // Runs after copyKeys, so it checks the value that the copied keys left in
                    // LogFileNameMask.
                    ReportUnsupportedVariables(routeVariables, logToFileEvent, logToFileEvent.LogFileNameMask);

                    return logToFileEvent;

                case EventType.PlaySound:
                    var soundEvent = new EventPlaySound();
                    copyKeys(soundEvent);
                    return soundEvent;

                case EventType.RestCall:
                    var restEvent = new EventRestCall();


                    // The stored body is Base64 text, and it is replaced with its UTF-8 decoding
                    // before the copy. Invalid Base64 throws FormatException, and no caller
                    // between here and ClearTextFile catches it.
                    if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(113338), out s))
                    {
                        section.Keys[StoreTree.ClearTextFile(113338)] = Encoding.UTF8.GetString(Convert.FromBase64String(s));
                    }
                    
                    copyKeys(restEvent);
                    
                    // Both the body and the address are checked against the route variable set.
                    ReportUnsupportedVariables(routeVariables, restEvent, restEvent.RESTBody);
                    ReportUnsupportedVariables(routeVariables, restEvent, restEvent.RESTAddress);

                    return restEvent;

                case EventType.SendEmail:
                    var emailEvent = new EventSendEmail();


                    // The two keys of this event are decoded from Base64 separately, and each is
                    // decoded only when it is present.
                    if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(113355), out s))
                    {
                        section.Keys[StoreTree.ClearTextFile(113355)] = Encoding.UTF8.GetString(Convert.FromBase64String(s));
                    }
                    
                    
                    if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(113374), out s))
                    {
                        section.Keys[StoreTree.ClearTextFile(113374)] = Encoding.UTF8.GetString(Convert.FromBase64String(s));
                    }
                    
                    copyKeys(emailEvent);

                    // The subject is checked against the route variables, while the plain and HTML
                    // bodies are checked against the email variables.
                    ReportUnsupportedVariables(routeVariables, emailEvent, emailEvent.EMailSubject);
                   ReportUnsupportedVariables(emailVariables, emailEvent, emailEvent.EMailBody);
                    ReportUnsupportedVariables(emailVariables, emailEvent, emailEvent.EMailHTML);
                    return emailEvent;

                case EventType.TrayNotification:
                     eventTrayNotification = new EventTrayNotification();
                    copyKeys(eventTrayNotification);

                    ReportUnsupportedVariables(routeVariables, eventTrayNotification, eventTrayNotification.PopupText);

                    return eventTrayNotification;

                default:
                    var unsupported = new EventUnsupported();
                    copyKeys(unsupported);
                    return unsupported;
            }
        }


        /// <summary>
        /// Adds one node-level message to target for each variable name with a null value that
        /// LineLoader.ClearTextFile finds in text. Names with a value are never reported, and
        /// nothing is added when no null-valued name is found.
        /// </summary>
        private static void ReportUnsupportedVariables(Dictionary<string, string> variables, RegistryEventArgs target, string text)
        {
            var badNames = variables.Where(variable => variable.Value == null).Select(variable => variable.Key).Where(name => LineLoader.ClearTextFile(text, name)).ToList();
            //NOTE: Only "When present" in the text.
            if(badNames.Count > 0)
            {
                foreach(var badName in badNames) 
                {
                    target.ClearTextFile.Add(new FormService() { Name = string.Format(StoreTree.ClearTextFile(113393), badName), Level = ComponentOptions.node, Link = StoreTree.ClearTextFile(113440) });
                }
            }
        }

        public static string ViewResource(string text)
        {
            // Substitutes only the entries that have a value, one after another, each through
            // LineLoader.CopyPciture, with the time strings fixed when the type was initialized.
            foreach (var s in routeVariables.Where(variable => variable.Value != null) )
            {
                text = LineLoader.CopyPciture(text, s.Key, s.Value);
                
            }
            return text;
        }

        public static string CheckTextFile(string text)
        {
            // Works like ViewResource but uses the email variables, so the Guid and window values
            // inserted are the same on every call within a run.
            foreach (var s in emailVariables.Where(variable => variable.Value != null))
            {
                text = LineLoader.CopyPciture(text, s.Key, s.Value);
            }
            return text;
        }

        
        /// <summary>
        /// Decodes the value from Base64, applies QueueService.BatchBuildPage with the first key,
        /// QueueService.OpenSelection and BatchBuildPage with the second key, in that order, and
        /// reads the result as UTF-8. Invalid Base64 throws FormatException, which
        /// ParseRouteSettings turns into an UnknownSection.
        /// </summary>
        private static string DecodeStoredSecret(string value)
        {
            // Decodes an encrypted settings value
            var decoded = QueueService.BatchBuildPage(QueueService.OpenSelection(QueueService.BatchBuildPage(Convert.FromBase64String(value), decodeKeyFirst)), decodeKeySecond);
            
            return Encoding.UTF8.GetString(decoded);
        }

        /// <summary>
        /// Splits a list value on its separator, strips double quotes from both ends of each item,
        /// and drops items that end up empty. For example, three items where the middle one is just
        /// a pair of quotes give two entries.
        /// </summary>
        public static string[] AddNode(string value)
        {
            var stringList = new List<string>();

            var comparisonList = value.Split(new[] { StoreTree.ClearTextFile(113477) }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < comparisonList.Length; i++)
            {
                
                var stringItem = comparisonList[i].Trim('"');
                //Write string settings item
                if (!string.IsNullOrEmpty(stringItem))
                {
                    stringList.Add(stringItem);
                }
                
            }
            return stringList.ToArray();
        }

        /// <summary>
        /// Lower-cases the section name and compares it with fixed names to pick the model type.
        /// Some branches read, rewrite or clear keys before ParseRouteSettings copies whatever keys
        /// remain, and names that match nothing become an UnknownSection under the original
        /// spelling.
        /// </summary>
        private static FormLoader CreateSection(SectionData section)
        {
            //Normalize section names:
            var secionName=section.SectionName.ToLowerInvariant();

            if (secionName == StoreTree.ClearTextFile(113482))
            {
                var history = new History();
                // History holds a count key and numbered item keys from 0 to count - 1. Missing
                // items are skipped, so a count of 3 with item 1 absent gives two entries.
                if (TreeNodeManager.CopyPciture<int>(section, StoreTree.ClearTextFile(113794), out var itemCount))
                {
                    var items = new List<string>();
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (TreeNodeManager.CopyPciture(section, DomainLayout.ClearTextFile(StoreTree.ClearTextFile(113805), i), out string item))
                        {
                            items.Add(item);
                        }
                    }
                    // The raw keys are cleared so ParseRouteSettings does not copy them again on
                    // top of the list set below.
                    section.ClearKeyData();
                    history.CopyPciture(StoreTree.ClearTextFile(113814), items);
                }
                return history;
            }

            if (secionName == StoreTree.ClearTextFile(113497))
                return new Advanced();

            if (secionName == StoreTree.ClearTextFile(113514))
                return new Position();

            if (secionName == StoreTree.ClearTextFile(113531))
                return new Internet();

            if (secionName == StoreTree.ClearTextFile(113548))
                return new Graph();

            if (secionName == StoreTree.ClearTextFile(113559))
                return new Summary();

            if (secionName == StoreTree.ClearTextFile(113574))
            {
                var httpServer = new HTTPServer();
                // The stored secret is decoded and set on the model only when the key is present.
                if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(85256), out var httpSecret))
                {
                    httpServer.CopyPciture(StoreTree.ClearTextFile(85256), DecodeStoredSecret(httpSecret));
                }
                return httpServer;
            }

            if (secionName == StoreTree.ClearTextFile(85286))
            {
                var email = new EMail();
                if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(113825), out var emailSecret))
                {
                    email.CopyPciture(StoreTree.ClearTextFile(113825), DecodeStoredSecret(emailSecret));
                }
                return email;
            }

            if (secionName == StoreTree.ClearTextFile(83625))
                return new Samples();

            if (secionName == StoreTree.ClearTextFile(113595))
                return new Workspace();

            if (secionName == StoreTree.ClearTextFile(87958))
                return new Settings();

            if (secionName == StoreTree.ClearTextFile(113614))
                return new HTTPServerMapping();

            if (secionName == StoreTree.ClearTextFile(113649))
            {
                var ti = new TimeGraphIntervals();
                // The saved intervals are discarded rather than copied, and only the message below
                // records them.
                section.ClearKeyData();

                ti.ClearTextFile.Add(new FormService() { Level = ComponentOptions.node, Name = StoreTree.ClearTextFile(113850) });
               
                return ti;
            }

            if (secionName == StoreTree.ClearTextFile(113686))
            {
                var script = new Scripting();
                // Both lists are filled through AddNode, and either one stays empty when its key
                // is missing.
                if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(113905), out var enables))
                {
                    //Add to list
                    script.EnabledScripts.AddRange(AddNode(enables));
                }

                //Disabled list
                if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(113934), out var disables))
                {
                    //Add to list
                    script.DisabledScripts.AddRange(AddNode(disables));
                }

                return script;
            }

            if (secionName == StoreTree.ClearTextFile(113705))
            {
                var targets = new AlertTargets();
                //Map alert numbers from the value to mask
                foreach(KeyData KV in section.Keys)
                {
                    // Each key is a mask and its value is a comma-separated list of alert numbers,
                    // and numbers of 0 or below are dropped. For example, "3,0,5" gives [3, 5]. A
                    // value that is not an integer makes int.Parse throw, and the whole section
                    // then becomes an UnknownSection.
                    var item = new AlertTargets.MaskAssociation
                    {
                        Mask = KV.KeyName,
                        AlertNumbers = KV.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(number => int.Parse(number)).Where(number => number > 0).ToList()
                    };

                    //Only add maps pointing to valid alert numbers
                    if(item.AlertNumbers.Any())
                    {
                        targets.MaskAssociations.Add(item);
                    }
                }

                // The mask keys are cleared so they are not copied as ordinary settings.
                section.ClearKeyData();
                return targets;
            }

            // These three sections lose their keys, then fall through to the prefix check and,
            // unless it matches, become an UnknownSection with no keys.
            if (secionName == StoreTree.ClearTextFile(113730) || secionName == StoreTree.ClearTextFile(113779) || secionName == StoreTree.ClearTextFile(7720))
            {
                section.ClearKeyData();
            }

            //Try each case where the section name starts with a specific value:
            if (secionName.StartsWith(StoreTree.ClearTextFile(113965)))
            {
                // Everything after the first six characters is parsed as the configuration index,
                // and a suffix that is not an integer throws, which ParseRouteSettings turns into
                // an UnknownSection.
                var configNumber = int.Parse(secionName.Substring(6, secionName.Length - 6), NumberStyles.Integer, CultureInfo.InvariantCulture);
                var event2 = new NamedConfiguration()
                {
                    Index = configNumber
                };

                //Fill Initial hop value for target
                if (TreeNodeManager.CopyPciture<int>(section, StoreTree.ClearTextFile(113978), out var intNumber))
                {
                    // A value of -1 adds a message, but it is still stored as StartingHop.
                    if (intNumber == -1)
                    {
                        event2.ClearTextFile.Add(new FormService() { Name = StoreTree.ClearTextFile(114001), Level = ComponentOptions.node });
                    }
                    event2.StartingHop = intNumber;
                }


                //Fill file data
                if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(114048), out var logFilePath))
                {
                    // The decoded path is written back into the section so that the key copy in
                    // ParseRouteSettings passes the readable path.
                    var filename = Encoding.UTF8.GetString(Convert.FromBase64String(logFilePath));
                    //Update dictionary with file path
                    section.Keys[StoreTree.ClearTextFile(114048)] = filename;
                }


                if (TreeNodeManager.CopyPciture(section, StoreTree.ClearTextFile(114071), out var postString) && LineLoader.ClearTextFile(postString, StoreTree.ClearTextFile(83625)))
                {
                    section.Keys[StoreTree.ClearTextFile(114071)] = postString;
                }

                //Add Target type:
                if (TreeNodeManager.CopyPciture<int>(section, StoreTree.ClearTextFile(114094), out int targetType) )
                {
                    var fs = new FormService() { Name = StoreTree.ClearTextFile(114125) };
                    // A target type of 2 adds a note-level message with the first name. Any other
                    // value adds a node-level message with a different name and a link, and the
                    // type is stored in both cases.
                    if (targetType == 2)
                    {
                        //Show as a note
                        fs.Level = ComponentOptions.currentWrapper;
                    }
                    else
                    {
                        fs.Level = ComponentOptions.node;
                        //Show as warning:
                        fs.Name = StoreTree.ClearTextFile(114168);
                        fs.Link = StoreTree.ClearTextFile(114217);
                    }
                    event2.ClearTextFile.Add(fs);
                    event2.PacketCargoType = targetType;
                }

                return event2;


            }

            // Names that match none of the checks above keep their original case here.
            return new UnknownSection(section.SectionName);
        }
    }
}
