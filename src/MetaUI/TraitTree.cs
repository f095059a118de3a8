/*
 * Holds a trait tree (a root Trait plus lists of reference and script names) and a settings tree.
 * The settings tree owns the root MetaSetting, resolves dotted paths through prefix aliases and
 * relays every value change to its subscribers. Settings are built from an object with Load,
 * written back with Save, and round-tripped as JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Xml.Serialization;

namespace MetaUI
{
    public class TraitTree
    {
        /// <summary>
        /// XmlSerializer skips this field, but Json.NET still writes it.
        /// </summary>
        [XmlIgnore]
        public MetaSettings Settings;

        [XmlElement("References")]
        public List<String> References = new List<string>();

        public List<string> Javascripts = new List<string>();

        public TraitTree()
        {

        }

        public Trait Root { get; set; }

        [XmlIgnore]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Moves other's top-level traits under newParent, or under Root when newParent is null.
        /// They remain in other's list too, but their Parent now points into this tree.
        /// </summary>
        public void MergeTraits(TraitTree other, Trait newParent, bool includeNewRoot)
        {
            if(newParent == null)
            {
                newParent = Root;
            }
            foreach (var child in other.Root.Children)
            {
                newParent.AddChild(child);
            }
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class MetaSettings
    {
        public MetaSetting Root { get; set; }

        public event SettingChangedHandler SettingChangedEvent;

        /// <summary>
        /// Forwards to SettingChangedEvent, so handlers added through either name are raised
        /// together.
        /// </summary>
        public event SettingChangedHandler OnChange
        {
            add
            {
                SettingChangedEvent += value;
            }
            remove
            {
                SettingChangedEvent -= value;
            }
        }

        /// <summary>
        /// Prefix rewrites applied to absolute lookups, for example "db" to "Config.Database".
        /// </summary>
        public Dictionary<string, string> Aliases = new Dictionary<string, string>();

        public MetaSettings()
        {
            Root = new MetaSetting();
        }

        public MetaSettings(object source)
        {
            Root = new MetaSetting();
            Load(source);
        }

        /// <summary>
        /// Renames the root after the source's type and rebuilds it. Load doesn't set Tree, so
        /// changes reach SettingChangedEvent only after Init.
        /// </summary>
        public void Load(object source)
        {
            if (source != null)
            {
                Root.Children = null;
                Root.Name = source.GetType().Name;
                Root.Load(source.GetType(), source);
            }
        }

        public void Rename(string name, string newName)
        {
            
        }

        public void FireSettingChanged(MetaSetting setting)
        {
            if (SettingChangedEvent != null)
            {
                SettingChangedEvent(setting);
            }
        }

        public void Init()
        {
            Root.Init(this);
        }

        /// <summary>
        /// A tree that was never loaded has no children and leaves target untouched.
        /// </summary>
        public void Save(object target)
        {
            if (Root.Children != null)
            {
                Root.Save(target);
            }
        }

        public MetaSetting this[string path]
        {
            get
            {
                return GetSetting(path);
            }
        }

        /// <summary>
        /// Raises no change event. The path must resolve and the index must be in range.
        /// </summary>
        public void DeleteAtIndex(string path, int index)
        {
            var target = GetSetting(path);
            target.Children.RemoveAt(index);
        }

        /// <summary>
        /// Without relativeTo, the first alias in dictionary order that prefixes path, ignoring
        /// case, is rewritten. Each dot segment is then searched depth-first from the current node,
        /// itself included. With "db" mapped to "Config.Database", "db.Port" becomes
        /// "Config.Database.Port". Returns null if any segment fails.
        /// </summary>
        public MetaSetting GetSetting(string path, MetaSetting relativeTo = null)
        {
            if (relativeTo == null)
            {
                foreach (var kv in Aliases)
                {
                    if (path.StartsWith(kv.Key, StringComparison.InvariantCultureIgnoreCase))
                    {
                        path = kv.Value + path.Substring(kv.Key.Length);
                        break;
                    }
                }
            }
            MetaSetting setting = null;
            string[] names = path.Split('.');
            MetaSetting current = (relativeTo == null ? Root : relativeTo);
            for (int k = 0; k < names.Length; k++)
            {
                string name = names[k];
                current = current.GetSetting(name);
                if (current == null)
                {
                    break;
                }
                if (k == names.Length - 1)
                {
                    setting = current;
                }
            }
            return setting;
        }

        /// <summary>
        /// Appends without merging by name and without resetting Parent or Tree, so the added nodes
        /// point at other until Init runs.
        /// </summary>
        public void Merge(MetaSettings other)
        {
            if (other.Root == null || other.Root.Children == null)
            {
                return;
            }
            if (Root.Children == null)
            {
                Root.Children = new List<MetaSetting>();
            }
            foreach (var child in other.Root.Children)
            {
                Root.Children.Add(child);
            }
        }

        /// <summary>
        /// Writes Root and Aliases; events aren't serialized.
        /// </summary>
        public string Serialize(bool formatted = false)
        {
            return JsonConvert.SerializeObject(this, formatted ? Formatting.Indented : Formatting.None);
        }

        public static string Serialize(object source, bool includeDefaults = true, bool formatted = false)
        {
            MetaSettings settings = new MetaSettings(source);
            return settings.Serialize(formatted);
        }

        /// <summary>
        /// Init must run after deserialization to restore parent links, the tree reference and
        /// typed values.
        /// </summary>
        /// <summary>
        /// Settings with an empty tree, for a request that carries none.
        /// </summary>
        public static MetaSettings Empty()
        {
            return new MetaSettings();
        }

        public static MetaSettings Deserialize(string json)
        {
            var settings = JsonConvert.DeserializeObject<MetaSettings>(json);
            settings.Init();
            return settings;
        }
    }
}
