/*
 * Builds the list of migrated settings objects (QueueAttribute items) from an older program's INI
 * files and script folder. ReduceMethod loads the script files first, then turns each section of
 * the merged settings INI into a typed object through CreateSection and feeds it that section's
 * keys. It then applies workspace, configuration-count and script-state rules across the resulting
 * list. If an alerts INI exists, it adds alert objects whose events come from numbered
 * sub-sections. Problems found along the way are recorded as ActivatorResolver notices on the
 * object they concern, not thrown.
 */
using IniParser;
using IniParser.Model;
using IniParser.Model.Configuration;
using IniParser.Parser;
using static IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings;
using static IxdaRex.WPF.LegacyMigrations.LegacySettingsPocos;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace IxdaRex
{
	internal static class ProjectLoader
	{
		/// <summary>
		/// Per-script record from LoadScripts: the file name without extension, and whether the
		/// file text marks the script as on by default.
		/// </summary>
		private class ScriptInfo
		{
			private string name;
			private bool defaultEnabled;
			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}
			public bool DefaultEnabled
			{
				get
				{
					return defaultEnabled;
				}
				set
				{
					defaultEnabled = value;
				}
			}
		}
		/// <summary>
		/// Used only by NamesMatch: matches of this pattern are deleted from both names before they
		/// are compared.
		/// </summary>
		private static readonly Regex NameNoisePattern = new Regex(StoreTree.ClearTextFile(173408), RegexOptions.IgnoreCase | RegexOptions.Compiled);
		// The variable names of the earlier version's texts are hidden strings, and so are the
		// formats of their values: no variable is known here.
		private static readonly Dictionary<string, string> TextVariables = new Dictionary<string, string>();
		private static readonly Dictionary<string, string> BodyVariables = new Dictionary<string, string>();
		private static readonly byte[] FirstKey;
		private static readonly byte[] SecondKey;
		/// <summary>
		/// Alerts are parsed last because ParseAlerts looks up the AlertTargets object among the
		/// settings items already built. When LoadAlertsIni returns null, the result holds the
		/// settings items only.
		/// </summary>
		public static IEnumerable<QueueAttribute> ReduceMethod()
		{
			List<QueueAttribute> items = new List<QueueAttribute>();

			List<ScriptInfo> scripts = LoadScripts();
			IEnumerable<QueueAttribute> settingsItems = ParseSettings(LoadSettingsIni(), scripts);
			items.AddRange(settingsItems);

			IniData alertsIni = LoadAlertsIni();
			if (alertsIni != null)
			{
				IEnumerable<QueueAttribute> alertItems = ParseAlerts(alertsIni, items);
				items.AddRange(alertItems);
			}
			return items;
		}
		private static IniData LoadSettingsIni()
		{
			// Duplicate keys and sections are allowed so that a repeated entry in either file does
			// not make Parse throw.
			IniDataParser parser = new IniDataParser(new IniParserConfiguration
			{
				AllowDuplicateKeys = true,
				AllowDuplicateSections = true
			});

			string defaultText = File.ReadAllText(Path.Combine(ImageSite.UpdateMemory, ImageStream.ReduceMethod(112484)));
			IniData settings = parser.Parse(defaultText);

			// The per-user file lives in a sub-folder of the roaming application-data folder. When
			// present, its keys are merged over the defaults read above, so both files' sections
			// appear in the result.
			string userPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ImageStream.ReduceMethod(90446), ImageStream.ReduceMethod(112484));
			if (File.Exists(userPath))
			{
				string userText = File.ReadAllText(userPath);
				IniData userSettings = parser.Parse(userText);
				settings.Merge(userSettings);
			}
			return settings;
		}
		private static IniData LoadAlertsIni()
		{
			IniDataParser parser = new IniDataParser(new IniParserConfiguration());

			// A missing alerts file gives null rather than an empty IniData, and the caller treats
			// null as "no alerts to migrate".
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ImageStream.ReduceMethod(90446), ImageStream.ReduceMethod(112515));
			if (File.Exists(path))
			{
				string text = File.ReadAllText(path);
				return parser.Parse(text);
			}
			return null;
		}
		private static List<ScriptInfo> LoadScripts()
		{
			List<ScriptInfo> scripts = new List<ScriptInfo>();

			// Only the top level of the scripts folder is searched. A file is on by default when
			// its text contains a fixed marker string. A file that cannot be read is silently
			// skipped and gets no ScriptInfo.
			string[] files = Directory.GetFiles(Path.Combine(ImageSite.UpdateMemory, ImageStream.ReduceMethod(112536)), ImageStream.ReduceMethod(112551), SearchOption.TopDirectoryOnly);
			for (int i = 0; i < (int)MenuConverter.ReduceMethod(files); i++)
			{
				string text = files[i];
				try
				{
					bool isDefaultEnabled = File.ReadAllText(text).Contains(ImageStream.ReduceMethod(112562));
					scripts.Add(new ScriptInfo
					{
						Name = Path.GetFileNameWithoutExtension(text),
						DefaultEnabled = isDefaultEnabled
					});
				}
				catch
				{
				}
			}
			return scripts;
		}
		private static bool NamesMatch(string first, string second)
		{
			// Both names have the noise pattern removed, then they are compared ignoring case with
			// invariant culture, so names that differ only in case or in the removed text count as
			// equal.
			return string.Equals(NameNoisePattern.Replace(first, string.Empty), NameNoisePattern.Replace(second, string.Empty), StringComparison.InvariantCultureIgnoreCase);
		}
		private static IEnumerable<QueueAttribute> ParseSettings(IniData settingsIni, IEnumerable<ScriptInfo> scripts)
		{
			// Each section becomes one item, even when it fails. Any exception from CreateSection
			// or from applying a key turns the section into an UnknownSection carrying a notice
			// with the exception message, so one bad section never stops the rest.
			List<QueueAttribute> sections = new List<QueueAttribute>();
			foreach (SectionData current in LoadSettingsIni().Sections)
			{
				QueueAttribute item;
				try
				{
					item = CreateSection(current);
					foreach (KeyData keyData in current.Keys)
					{
						FormLayoutDeviceStream.ReduceMethod(item).UncheckGroup(keyData.KeyName, keyData.Value);
					}
				}
				catch (Exception ex)
				{
					item = new UnknownSection(current.SectionName);
					AssemblyOptionsDeviceStream.ReduceMethod(item.ReduceMethod).Add(new ActivatorResolver
					{
						Name = ImageStream.ReduceMethod(112595),
						Description = ex.Message,
						Level = ActionEditor.versionLength
					});
				}
				sections.Add(item);
			}
			Workspace workspace = ImageToken.ReduceMethod<Workspace>(sections);
			// The current workspace is marked unreadable when its format cannot be obtained, when
			// the TreeNodeType call throws, or when the format lacks the expected prefix. The
			// workspace's earlier notices are then cleared, so the single notice added here is the
			// only one it shows.
			if (workspace != null && workspace.ShouldImportWorkspace())
			{
				bool readable = false;
				string format;
				if (PcitureScope.IncreaseActivity(workspace.CurrentWorkspace, out format))
				{
					try
					{
						TreeNodeType.ReduceMethod(format);
						readable = format.StartsWith(ImageStream.ReduceMethod(112658));
					}
					catch
					{
					}
					if (!readable)
					{
						workspace.UnreadableFormat = true;
						List<ActivatorResolver> notices = AssemblyOptionsDeviceStream.ReduceMethod(workspace.ReduceMethod);
						notices.Clear();
						notices.Add(new ActivatorResolver
						{
							Name = ImageStream.ReduceMethod(112669),
							Level = ActionEditor.versionLength,
							Link = ImageStream.ReduceMethod(112760)
						});
					}
				}
			}
			Settings settings = ImageToken.ReduceMethod<Settings>(sections);
			// The count comes from the Settings section when there is one, otherwise from
			// PluginService. A null result falls back to 1.
			int? configCount = default(int?);
			if (settings == null)
			{
				PluginService.ReduceMethod(ref configCount);
			}
			else
			{
				configCount = settings.ConfigCount;
			}
			int maxConfigs = configCount ?? 1;
			// Configurations are kept only when Index is below the count. For example, a count of
			// 3 keeps indices 0, 1 and 2 and drops 3 and up. The ToList copy lets the lambda
			// remove from sections without changing the list being enumerated, which would throw.
			sections.OfType<NamedConfiguration>().ToList().ForEach(config =>
			{
				if (config.Index >= maxConfigs)
				{
					sections.Remove(config);
				}
			});
			// An empty Scripting object is created when none was parsed, so the script loop below
			// always has lists to check.
			Scripting scripting = ImageToken.ReduceMethod<Scripting>(sections);
			if (scripting == null)
			{
				scripting = new Scripting();
				sections.Add(scripting);
			}
			foreach (ScriptInfo script in scripts)
			{
				if (!Scripting.IgnoreWhitelist.Contains(script.Name))
				{
					// Together with the next test, this adds a notice only when the saved choice
					// differs from the script's default. Examples: a default-on script listed as
					// disabled, or a default-off script listed as enabled. Whitelisted names are
					// never reported.
					if (!script.DefaultEnabled || scripting.DisabledScripts.Contains(script.Name))
					{
						if (script.DefaultEnabled || scripting.EnabledScripts.Contains(script.Name))
						{
							AssemblyOptionsDeviceStream.ReduceMethod(scripting.ReduceMethod).Add(new ActivatorResolver
							{
								Level = ActionEditor.versionLength,
								Name = script.Name
							});
						}
					}
				}
			}
			// Scripting is dropped again when it ended up with no notices.
			if (!scripting.ReduceMethod.Any())
			{
				sections.Remove(scripting);
			}
			return sections;
		}
		private static IEnumerable<QueueAttribute> ParseAlerts(IniData alertsIni, List<QueueAttribute> items)
		{
			List<Alert> list = new List<Alert>();
			AlertTargets alertTargets = ImageToken.ReduceMethod<AlertTargets>(items);
			foreach (SectionData current in alertsIni.Sections)
			{
				int number;
				// Only sections whose whole name parses as an integer are alerts; that number
				// becomes Alert.Number. Other sections, such as the per-event ones, are skipped
				// here and read in the second pass.
				if (int.TryParse(current.SectionName, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				{
					string text;
					Alert alert;
					// A latency alert is chosen only when the condition key exists and matches one
					// known name through NamesMatch. Otherwise the alert is unsupported, and a
					// missing condition gets a fallback text.
					if (WindowContext.UncheckGroup(current, ImageStream.ReduceMethod(112785), out text) && NamesMatch(text, ImageStream.ReduceMethod(112812)))
					{
						alert = new AlertWithLatencyCondition();
					}
					else
					{
						text = (text ?? ImageStream.ReduceMethod(112879));
						alert = new AlertWithUnsupportedCondition();
					}
					// The condition key is set before the section's keys are applied, so the
					// fallback text is present even when the section has no such key.
					alert.UncheckGroup(ImageStream.ReduceMethod(112785), text);
					alert.Number = number;
					foreach (KeyData keyData in current.Keys)
					{
						alert.UncheckGroup(keyData.KeyName, keyData.Value);
					}
					if (alertTargets != null)
					{
						// Attaches every AlertTargets mask whose number list contains this alert's
						// number. Alerts with no matching mask get none.
						IEnumerable<string> source = alertTargets.MaskAssociations
							.Where(assoc => assoc.AlertNumbers.Any(alertNumber => alertNumber == number))
							.Select(assoc => assoc.Mask);
						if (source.Any())
						{
							alert.GlobalMaskAssociations.AddRange(source);
						}
					}
					list.Add(alert);
				}
			}
			foreach (AlertWithLatencyCondition latencyAlert in list.OfType<AlertWithLatencyCondition>())
			{
				// Events are looked up by a section name built from the alert number and the event
				// number, from 1 to EventCount, compared ignoring case. A missing event section is
				// skipped without a notice.
				for (int eventNumber = 1; eventNumber <= latencyAlert.EventCount; eventNumber++)
				{
					SectionData sectionData = alertsIni.Sections.FirstOrDefault(section => section.SectionName.Equals(string.Format(ImageStream.ReduceMethod(173214), latencyAlert.Number, eventNumber), StringComparison.InvariantCultureIgnoreCase));
					if (sectionData != null)
					{
						string eventTypeName;
						WindowContext.UncheckGroup(sectionData, ImageStream.ReduceMethod(112924), out eventTypeName);
						// The event type is the first EventType member whose Description attribute
						// matches the stored name. With no match, FirstOrDefault gives the enum's
						// zero value. A missing name is compared as empty, so it matches the first
						// member with no or empty description.
						EventType eventType = Enum.GetValues(typeof(EventType)).Cast<EventType>().FirstOrDefault(type =>
						{
							DescriptionAttribute attribute = type.GetType().GetMember(type.ToString())[0].GetCustomAttribute<DescriptionAttribute>();
							string description = (attribute == null ? null : attribute.Description) ?? "";
							return NamesMatch(description, eventTypeName ?? "");
						});
						AlertEvent alertEvent = CreateAlertEvent(eventType, sectionData);
						alertEvent.EventTypeName = (eventTypeName ?? ImageStream.ReduceMethod(112943));
						alertEvent.UncheckGroup(ImageStream.ReduceMethod(112924), eventType);
						if (alertEvent is EventNotMigrated)
						{
							AssemblyOptionsDeviceStream.ReduceMethod(latencyAlert.ReduceMethod).Add(new ActivatorResolver
							{
								Level = ActionEditor.versionLength,
								Name = string.Format(ImageStream.ReduceMethod(112980), alertEvent.EventTypeName)
							});
						}
						else if (alertEvent is EventUnsupported)
						{
							AssemblyOptionsDeviceStream.ReduceMethod(latencyAlert.ReduceMethod).Add(new ActivatorResolver
							{
								Level = ActionEditor.versionLength,
								Name = string.Format(ImageStream.ReduceMethod(113045), alertEvent.EventTypeName)
							});
						}
						// The event's notices at the versionLength level that are not marked
						// ignored are copied to the parent alert. Each copy's name combines the
						// level, the event type name and the original notice name, so they show
						// where the alert is listed.
						IEnumerable<ActivatorResolver> enumerable = alertEvent.ReduceMethod.Where(notice => notice.Level == ActionEditor.versionLength && !notice.Ignored);
						foreach (ActivatorResolver notice in enumerable)
						{
							AssemblyOptionsDeviceStream.ReduceMethod(latencyAlert.ReduceMethod).Add(new ActivatorResolver
							{
								Level = ActionEditor.versionLength,
								Name = string.Format(ImageStream.ReduceMethod(113104), notice.Level, alertEvent.EventTypeName, notice.Name)
							});
						}
						latencyAlert.Events.Add(alertEvent);
					}
				}
			}
			return list;
		}
		private static AlertEvent CreateAlertEvent(EventType eventType, SectionData section)
		{
			// Copies every key of the event's section onto the new object. Each branch calls it
			// after any in-place fix-up of the section keys, so the target receives the fixed
			// values.
			Action<DriveSet> action = target =>
			{
				foreach (KeyData keyData in section.Keys)
				{
					target.UncheckGroup(keyData.KeyName, keyData.Value);
				}
			};
			switch (eventType)
			{
			case EventType.AddTimeGraphComment:
				{
					EventTimegraphComment eventTimegraphComment = new EventTimegraphComment();
					action(eventTimegraphComment);
					return eventTimegraphComment;
				}
			case EventType.AddToSummary:
				{
					EventSummaryAdd eventSummaryAdd = new EventSummaryAdd();
					action(eventSummaryAdd);
					return eventSummaryAdd;
				}
			case EventType.RemoveFromSummary:
				{
					EventSummaryRemove eventSummaryRemove = new EventSummaryRemove();
					action(eventSummaryRemove);
					return eventSummaryRemove;
				}
			case EventType.LaunchExecutable:
				{
					EventLaunchExecutable eventLaunchExecutable = new EventLaunchExecutable();
					action(eventLaunchExecutable);
					return eventLaunchExecutable;
				}
			case EventType.LogToFile:
				{
					EventLogToFile eventLogToFile = new EventLogToFile();
					string format;
					// The log-to-file event always gets a pathHandle-level notice with a link,
					// whatever its keys hold.
					WindowContext.ReduceMethod(section, ImageStream.ReduceMethod(113177), out format);
					AssemblyOptionsDeviceStream.ReduceMethod(eventLogToFile.ReduceMethod).Add(new ActivatorResolver
					{
						Name = ImageStream.ReduceMethod(113208),
						Level = ActionEditor.pathHandle,
						Link = ImageStream.ReduceMethod(113293)
					});
					action(eventLogToFile);
					// Only the file-name mask is checked for variables from TextVariables.
					AddUnsupportedVariableNotices(TextVariables, eventLogToFile, eventLogToFile.LogFileNameMask);
					return eventLogToFile;
				}
			case EventType.PlaySound:
				{
					EventPlaySound eventPlaySound = new EventPlaySound();
					action(eventPlaySound);
					return eventPlaySound;
				}
			case EventType.RestCall:
				{
					EventRestCall eventRestCall = new EventRestCall();
					string base64EncodedSectionBody;
					// This key is stored Base64-encoded as UTF-8. It is decoded back into the
					// section before the keys are copied. Invalid Base64 makes
					// Convert.FromBase64String throw, and nothing here catches it.
					if (WindowContext.UncheckGroup(section, ImageStream.ReduceMethod(113324), out base64EncodedSectionBody))
					{
						section.Keys[ImageStream.ReduceMethod(113324)] = Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedSectionBody));
					}
					action(eventRestCall);
					AddUnsupportedVariableNotices(TextVariables, eventRestCall, eventRestCall.RESTBody);
					AddUnsupportedVariableNotices(TextVariables, eventRestCall, eventRestCall.RESTAddress);
					return eventRestCall;
				}
			case EventType.SendEmail:
				{
					EventSendEmail eventSendEmail = new EventSendEmail();
					string base64EncodedSectionBody;
					// Both e-mail keys are Base64-decoded in place like the REST body. Afterwards,
					// the subject is checked against TextVariables and both body forms against
					// BodyVariables.
					if (WindowContext.UncheckGroup(section, ImageStream.ReduceMethod(113341), out base64EncodedSectionBody))
					{
						section.Keys[ImageStream.ReduceMethod(113341)] = Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedSectionBody));
					}
					string base64EncodedSectionBody2;
					if (WindowContext.UncheckGroup(section, ImageStream.ReduceMethod(113360), out base64EncodedSectionBody2))
					{
						section.Keys[ImageStream.ReduceMethod(113360)] = Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedSectionBody2));
					}
					action(eventSendEmail);
					AddUnsupportedVariableNotices(TextVariables, eventSendEmail, eventSendEmail.EMailSubject);
					AddUnsupportedVariableNotices(BodyVariables, eventSendEmail, eventSendEmail.EMailBody);
					AddUnsupportedVariableNotices(BodyVariables, eventSendEmail, eventSendEmail.EMailHTML);
					return eventSendEmail;
				}
			case EventType.TrayNotification:
				{
					EventTrayNotification eventTrayNotification = new EventTrayNotification();
					action(eventTrayNotification);
					AddUnsupportedVariableNotices(TextVariables, eventTrayNotification, eventTrayNotification.PopupText);
					return eventTrayNotification;
				}
			default:
				{
					// Any event type without its own branch still gets its keys copied, and
					// ParseAlerts then adds an unsupported notice for it.
					EventUnsupported eventUnsupported = new EventUnsupported();
					action(eventUnsupported);
					return eventUnsupported;
				}
			}
		}
		/// <summary>
		/// Adds one notice for each variable whose value is null, meaning it has no replacement,
		/// that appears in text.
		/// </summary>
		private static void AddUnsupportedVariableNotices(Dictionary<string, string> variables, QueueAttribute target, string text)
		{
			// Each key is tested against the text through DriveInfo.ReduceMethod. Every
			// unsupported variable found adds one notice with the same link.
			List<string> unsupported = variables
				.Where(pair => pair.Value == null)
				.Select(pair => pair.Key)
				.Where(key => DriveInfo.ReduceMethod(text, key))
				.ToList();
			if (unsupported.Count > 0)
			{
				foreach (string current in unsupported)
				{
					AssemblyOptionsDeviceStream.ReduceMethod(target.ReduceMethod).Add(new ActivatorResolver
					{
						Name = string.Format(ImageStream.ReduceMethod(113379), current),
						Level = ActionEditor.versionLength,
						Link = ImageStream.ReduceMethod(113426)
					});
				}
			}
		}
		/// <summary>
		/// Applies each TextVariables pair with a non-null value through DriveInfo.UncheckGroup, in
		/// dictionary order. Pairs with null values are left in the text; these are the ones
		/// AddUnsupportedVariableNotices reports.
		/// </summary>
		public static string TestDirectory(string text)
		{
			foreach (KeyValuePair<string, string> current in TextVariables)
			{
				if (current.Value != null)
				{
					text = DriveInfo.UncheckGroup(text, current.Key, current.Value);
				}
			}
			return text;
		}
		/// <summary>
		/// Does the same as TestDirectory, but with BodyVariables, the set used for e-mail bodies.
		/// </summary>
		public static string LoadBitmap(string text)
		{
			foreach (KeyValuePair<string, string> current in BodyVariables)
			{
				if (current.Value != null)
				{
					text = DriveInfo.UncheckGroup(text, current.Key, current.Value);
				}
			}
			return text;
		}
		private static string DecryptValue(string encryptedValue)
		{
			// The stored value is Base64-decoded, passed through ClearTemplate with FirstKey, then
			// IncreaseActivity, then ClearTemplate with SecondKey. The resulting bytes are read as
			// UTF-8.
			byte[] bytes = ActivityConverter.ClearTemplate(ActivityConverter.IncreaseActivity(ActivityConverter.ClearTemplate(Convert.FromBase64String(encryptedValue), FirstKey)), SecondKey);
			return Encoding.UTF8.GetString(bytes);
		}
		public static string[] ReducePlugin(string value)
		{
			List<string> names = new List<string>();
			string[] separators = TreeNodeQueue.ReduceMethod(1);
			separators[0] = ImageStream.ReduceMethod(113463);
			// The value is split on a single separator string, with empty pieces dropped. Each
			// piece has surrounding double quotes trimmed. A piece that is empty after trimming,
			// such as "" on its own, is also dropped.
			string[] parts = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < (int)MenuConverter.ReduceMethod(parts); i++)
			{
				string part = parts[i];
				char[] quotes = DiskCollection.ReduceMethod(1);
				quotes[0] = '"';
				string text = part.Trim(quotes);
				if (!string.IsNullOrEmpty(text))
				{
					names.Add(text);
				}
			}
			return names.ToArray();
		}
		private static DriveSet CreateSection(SectionData section)
		{
			// The name is lowercased once, so every AspectTable comparison below is against the
			// lowercase form.
			string text = section.SectionName.ToLowerInvariant();
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113468)))
			{
				History history = new History();
				int capacity;
				// History is read only when its count key exists. Entries 0 to count-1 are read
				// from keys built by ReferenceLoader, and missing ones are skipped. The keys are
				// then cleared, so ParseSettings applies none of the raw entries and History gets
				// only the gathered list.
				if (WindowContext.UncheckGroup<int>(section, ImageStream.ReduceMethod(113780), out capacity))
				{
					List<string> list = new List<string>();
					for (int i = 0; i < capacity; i++)
					{
						string entry;
						if (WindowContext.UncheckGroup(section, ReferenceLoader.ReduceMethod(ImageStream.ReduceMethod(113791), i), out entry))
						{
							list.Add(entry);
						}
					}
					section.ClearKeyData();
					history.UncheckGroup(ImageStream.ReduceMethod(113800), list);
				}
				return history;
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113483)))
			{
				return new Advanced();
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113500)))
			{
				return new Position();
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113517)))
			{
				return new Internet();
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113534)))
			{
				return new Graph();
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113545)))
			{
				return new Summary();
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113560)))
			{
				HTTPServer httpserver = new HTTPServer();
				string encryptedPassword;
				// The stored password is passed through DecryptValue, and the plain text is set on
				// the object. The EMail branch below does the same with its own key.
				if (WindowContext.UncheckGroup(section, ImageStream.ReduceMethod(85256), out encryptedPassword))
				{
					httpserver.UncheckGroup(ImageStream.ReduceMethod(85256), DecryptValue(encryptedPassword));
				}
				return httpserver;
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(85286)))
			{
				EMail eMail = new EMail();
				string encryptedPassword;
				if (WindowContext.UncheckGroup(section, ImageStream.ReduceMethod(113811), out encryptedPassword))
				{
					eMail.UncheckGroup(ImageStream.ReduceMethod(113811), DecryptValue(encryptedPassword));
				}
				return eMail;
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(83625)))
			{
				return new Samples();
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113581)))
			{
				return new Workspace();
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(87958)))
			{
				return new Settings();
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113600)))
			{
				return new HTTPServerMapping();
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113635)))
			{
				TimeGraphIntervals timeGraphIntervals = new TimeGraphIntervals();
				// Time graph intervals are not carried over. The keys are cleared, so nothing is
				// applied, and a notice records the loss.
				section.ClearKeyData();
				AssemblyOptionsDeviceStream.ReduceMethod(timeGraphIntervals.ReduceMethod).Add(new ActivatorResolver
				{
					Level = ActionEditor.versionLength,
					Name = ImageStream.ReduceMethod(113836)
				});
				return timeGraphIntervals;
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113672)))
			{
				Scripting scripting = new Scripting();
				string value;
				if (WindowContext.UncheckGroup(section, ImageStream.ReduceMethod(113891), out value))
				{
					scripting.EnabledScripts.AddRange(ReducePlugin(value));
				}
				string value2;
				if (WindowContext.UncheckGroup(section, ImageStream.ReduceMethod(113920), out value2))
				{
					scripting.DisabledScripts.AddRange(ReducePlugin(value2));
				}
				return scripting;
			}
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113691)))
			{
				AlertTargets alertTargets = new AlertTargets();
				foreach (KeyData current in section.Keys)
				{
					AlertTargets.MaskAssociation maskAssociation = new AlertTargets.MaskAssociation
					{
						Mask = current.KeyName
					};
					string numbers = current.Value;
					char[] separators = DiskCollection.ReduceMethod(1);
					separators[0] = ',';
					// Each key is a mask, and its value is a comma list of alert numbers. Empty
					// pieces and numbers of 0 or less are dropped, so "3,,0,7" gives [3, 7]. A
					// non-numeric piece makes int.Parse throw, which ParseSettings turns into an
					// UnknownSection. Masks left with no numbers are discarded.
					maskAssociation.AlertNumbers = numbers.Split(separators, StringSplitOptions.RemoveEmptyEntries)
						.Select(number => int.Parse(number))
						.Where(number => number > 0)
						.ToList();
					if (maskAssociation.AlertNumbers.Any())
					{
						alertTargets.MaskAssociations.Add(maskAssociation);
					}
				}
				section.ClearKeyData();
				return alertTargets;
			}
			// These three sections have their keys cleared but are not returned here. Unless the
			// name also starts with the configuration prefix, they fall through to UnknownSection
			// with no keys.
			if (AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113716))
				|| AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(113765))
				|| AspectTable.ReduceMethod(text, ImageStream.ReduceMethod(7720)))
			{
				section.ClearKeyData();
			}
			if (text.StartsWith(ImageStream.ReduceMethod(113951)))
			{
				// The index is the text after the first six characters, parsed as an invariant
				// integer; a name with the prefix followed by "2" gives Index 2. A non-integer
				// suffix throws, and ParseSettings catches it.
				int num = int.Parse(text.Substring(6, text.Length - 6), NumberStyles.Integer, CultureInfo.InvariantCulture);
				NamedConfiguration namedConfiguration = new NamedConfiguration
				{
					Index = num
				};
				int startingHopNumber;
				if (WindowContext.UncheckGroup<int>(section, ImageStream.ReduceMethod(113964), out startingHopNumber))
				{
					// A starting hop of -1 still becomes StartingHop, but it also adds a notice.
					if (startingHopNumber == -1)
					{
						AssemblyOptionsDeviceStream.ReduceMethod(namedConfiguration.ReduceMethod).Add(new ActivatorResolver
						{
							Name = ImageStream.ReduceMethod(113987),
							Level = ActionEditor.versionLength
						});
					}
					namedConfiguration.StartingHop = new int?(startingHopNumber);
				}
				string text3;
				// This key is Base64-decoded back into the section so the decoded text is what
				// ParseSettings applies.
				if (WindowContext.UncheckGroup(section, ImageStream.ReduceMethod(114034), out text3))
				{
					string value = Encoding.UTF8.GetString(Convert.FromBase64String(text3));
					section.Keys[ImageStream.ReduceMethod(114034)] = value;
				}
				string text4;
				if (WindowContext.UncheckGroup(section, ImageStream.ReduceMethod(114057), out text4) && DriveInfo.ReduceMethod(text4, ImageStream.ReduceMethod(83625)))
				{
					section.Keys[ImageStream.ReduceMethod(114057)] = text4;
				}
				int packetCargoType;
				if (WindowContext.UncheckGroup<int>(section, ImageStream.ReduceMethod(114080), out packetCargoType))
				{
					ActivatorResolver notice = new ActivatorResolver
					{
						Name = ImageStream.ReduceMethod(114111)
					};
					// Any cargo type other than 2 gets a versionLength notice with a different
					// name and a link. Type 2 keeps the first name at the keywordsList level. In
					// both cases the type is stored.
					if (packetCargoType != 2)
					{
						notice.Level = ActionEditor.versionLength;
						notice.Name = ImageStream.ReduceMethod(114154);
						notice.Link = ImageStream.ReduceMethod(114203);
					}
					else
					{
						notice.Level = ActionEditor.keywordsList;
					}
					AssemblyOptionsDeviceStream.ReduceMethod(namedConfiguration.ReduceMethod).Add(notice);
					namedConfiguration.PacketCargoType = new int?(packetCargoType);
				}
				return namedConfiguration;
			}
			// Any name that matches none of the tests above is kept as an UnknownSection under its
			// original, not lowercased, name.
			return new UnknownSection(section.SectionName);
		}
	}
}
