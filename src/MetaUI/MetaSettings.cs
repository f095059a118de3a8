/*
 * Mirrors an object graph as a tree of named settings that can be edited, stored as JSON and
 * written back to objects. Load walks an object by reflection and turns each writable property,
 * list item or dictionary entry into a child node, remembering the object it came from. Save walks
 * the same tree the other way and creates missing objects from the stored type names. Each value
 * is held both as a typed object and as a string; JSON carries only the string, and Init rebuilds
 * the typed value and the Parent and Tree links. Every value change notifies the node, each of its
 * ancestors and the owning tree.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Collections;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Dynamic;
using Seldevel.Utils;
using Newtonsoft.Json.Linq;

namespace MetaUI
{
    /// <summary>
    /// Only Name, Value (through ValueStr), Type, ComplexType and Children reach JSON. Tree,
    /// Parent, BackingObject and the typed value stay at runtime, so the parent/child cycle never
    /// reaches the serializer.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class MetaSetting
    {
        [JsonProperty("Name", NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }


        /// <summary>
        /// String form of the value, written by SetValue. After deserialization it is the only copy
        /// of the value until Init parses it back.
        /// </summary>
        [JsonProperty("Value", NullValueHandling = NullValueHandling.Ignore)]
        public string ValueStr { get; private set; }

        [JsonProperty("Type", NullValueHandling = NullValueHandling.Ignore)]
        public MetaSettingType ValueType { get; set; }

        /// <summary>
        /// Assembly-qualified type name of the loaded object. Save passes it to Type.GetType and
        /// Activator to recreate an object that is null on the target.
        /// </summary>
        [JsonProperty("ComplexType", NullValueHandling = NullValueHandling.Ignore)]
        public string ComplexType { get; set; }

        [JsonProperty("Children", NullValueHandling = NullValueHandling.Ignore)]
        public List<MetaSetting> Children { get; set; }

        /// <summary>
        /// Owning tree, set by Init; change events are forwarded to it.
        /// </summary>
        public MetaSettings Tree { get; set; }

        /// <summary>
        /// Typed value, coerced to ValueTypeType by SetValue; it is null until set, or until Init
        /// parses ValueStr.
        /// </summary>
        private object _value { get; set; }
        public object Value { get => GetValue(); set => SetValue(value); }

        public MetaSetting Parent { get; set; }

        /// <summary>
        /// Object this node reads from and writes to. For a primitive it is the object that owns
        /// the property, taken from the parent; for a complex value it is the value itself.
        /// </summary>
        public object BackingObject { get; set; }

        public event SettingChangedHandler OnChange;

        /// <summary>
        /// Resolves a name, a full path or an indexed list entry anywhere in this subtree.
        /// </summary>
        public MetaSetting this[string setting]
        {
            get
            {
                return GetSetting(setting);
            }
        }

        /// <summary>
        /// Depth-first search where the first match wins. A node matches on its Name, on its full
        /// Path, or through a bracketed list index. Returns null when nothing matches.
        /// </summary>
        public MetaSetting GetSetting(string name)
        {
            if (Name == name || Path == name)
            {
                return this;
            }
            // This node is a list item. It matches when the number between the last '[' and the
            // first ']' equals its position in the parent's Children, so with items named Point,
            // "Point[1]" matches only the second item.
            if (Name != null && name.StartsWith(Name) && Parent != null && Parent.ValueType == MetaSettingType.List)
            {
                int bracket = name.LastIndexOf('[');
                int end = name.IndexOf(']');
                if (bracket >= 0 && end >= 0)
                {
                    string indexstr = name.Substring(bracket + 1, end - bracket - 1);
                    int index = 0;
                    if (Int32.TryParse(indexstr, out index) && Parent.Children.IndexOf(this) == index)
                    {
                        return this;
                    }
                }
            }
            else if (Name != null && name.StartsWith(Name) && ValueType == MetaSettingType.List)
            {
                // This node is itself a list. On a list named Items, "Items[2]" returns the third
                // child when there are at least three.
                int bracket = name.LastIndexOf('[');
                int end = name.IndexOf(']');
                if (bracket >= 0 && end >= 0)
                {
                    string indexstr = name.Substring(bracket + 1, end - bracket - 1);
                    int index = 0;
                    if (Int32.TryParse(indexstr, out index) && Children.Count > index)
                    {
                        return Children[index];
                    }
                }
            }

            // No direct match, so the search recurses into each child and a bare name finds a node
            // at any depth.
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    MetaSetting found = child.GetSetting(name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        string _path;

        /// <summary>
        /// Dotted path from the root: a root Config with child Db and grandchild Port gives
        /// "Config.Db.Port". The path is cached once non-empty, so renaming or moving the node
        /// later keeps the old path.
        /// </summary>
        public string Path
        {
            get
            {
                if (String.IsNullOrEmpty(_path))
                {
                    if (Parent != null)
                    {
                        // When the parent's path is null or empty, the check below falls back to
                        // Name alone.
                        _path += this.Parent.Path;
                    }
                    if (String.IsNullOrEmpty(_path))
                    {
                        _path = this.Name;
                    }
                    else
                    {
                        _path += "." + this.Name;
                    }
                }
                return _path;
            }
        }

        /// <summary>
        /// Deep-copies this subtree and attaches the copy under parent. With useBackingObject, each
        /// copy is bound to the matching property of parent's backing object, and objects that are
        /// null there are created and assigned.
        /// </summary>
        public MetaSetting Copy(MetaSetting parent, bool useBackingObject = false)
        {
            MetaSetting child = new MetaSetting();

            child.Name = Name;
            child.ValueType = ValueType;
            // ValueTypeType isn't set on the new node yet, so the value is stored without
            // conversion. No handlers fire, because the copy has no parent, tree or subscribers.
            child.SetValue(Value);
            child.ComplexType = ComplexType;

            //copy values from object
            if (BackingObject != null && useBackingObject)
            {
                if (parent.BackingObject != null)
                {
                    var prop = parent.BackingObject.GetType().GetProperty(child.Name);
                    if (prop != null)
                    {
                        // A primitive property lives on the parent object, so the copy shares that
                        // object and reads its current value from it. ValueStr keeps the copied
                        // string and no event fires.
                        if (IsPrimitive(prop.PropertyType))
                        {
                            child.BackingObject = parent.BackingObject;
                            child._value = prop.GetValue(parent.BackingObject);
                        }
                        else
                        {
                            // A complex property gets its own object. A null one is replaced by a
                            // new instance of this node's backing type and stored on the parent
                            // object.
                            child.BackingObject = prop.GetValue(parent.BackingObject);
                            if (child.BackingObject == null)
                            {
                                child.BackingObject = Activator.CreateInstance(BackingObject.GetType());
                                prop.SetValue(parent.BackingObject, child.BackingObject);
                            }
                        }
                    }
                }
                // With no matching property or no parent object, the copy gets a fresh instance
                // that isn't attached to anything.
                if (child.BackingObject == null)
                {
                    child.BackingObject = Activator.CreateInstance(BackingObject.GetType());
                }
            }

            //copy children
            if (Children != null)
            {
                // Each child copy attaches itself to the new node. The new node has no Tree yet;
                // the Tree reaches these children when the new node is itself added below.
                foreach (MetaSetting childSetting in Children)
                {
                    childSetting.Copy(child, useBackingObject);
                }
            }

            // AddChild runs Init with the parent's Tree, which sets Tree on every node of the
            // copied subtree.
            if (parent != null)
            {
                child.Parent = parent;
                parent.AddChild(child);
            }

            return child;
        }

        /// <summary>
        /// Links setting to this node and initialises its subtree with this node's Tree. Duplicate
        /// names aren't checked here.
        /// </summary>
        public void AddChild(MetaSetting setting)
        {
            if (Children == null)
            {
                Children = new List<MetaSetting>();
            }
            setting.Parent = this;
            Children.Add(setting);

            setting.Init(Tree);
        }

        /// <summary>
        /// Merges by Name. With overwrite, a same-named child is removed and newSetting is
        /// appended, so it moves to the end. Without overwrite, the existing child keeps its value
        /// and only newSetting's children are merged into it, recursively.
        /// </summary>
        public void AddWithChildren(MetaSetting newSetting, bool overwrite)
        {
            MetaSetting setting = null;
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    if (child.Name == newSetting.Name)
                    {
                        setting = child;
                        break;
                    }
                }
            }
            if (setting != null)
            {
                if (overwrite)
                {
                    Children.Remove(setting);
                    AddChild(newSetting);
                }
                else
                {
                    if (newSetting.Children != null)
                    {
                        foreach (var sub in newSetting.Children)
                        {
                            setting.AddWithChildren(sub, overwrite);
                        }
                    }
                }
            }
            else
            {
                AddChild(newSetting);
            }
        }

        /// <summary>
        /// Only generic IList types such as List&lt;T&gt; count; arrays aren't generic, so Load
        /// handles them by property.
        /// </summary>
        static bool IsList(Type type, object value) => type.GetTypeInfo().IsGenericType && value is IList;

        /// <summary>
        /// Types stored as one value rather than a subtree; enums are included and become Int32 in
        /// SetType.
        /// </summary>
        static bool IsPrimitive(Type type) =>
            type.GetTypeInfo().IsPrimitive ||
            type == typeof(decimal) ||
            type == typeof(string) ||
            type == typeof(TimeSpan) ||
            type == typeof(DateTime) ||
            type == typeof(System.Guid) ||
            type.GetTypeInfo().IsEnum;

        /// <summary>
        /// Rebuilds this node from value, and the runtime type of a non-null value overrides type.
        /// Primitive nodes need Parent set, because they bind to the parent's backing object.
        /// </summary>
        public void Load(Type type, object value)
        {
            if (value != null)
            {
                type = value.GetType();
            }

            // The type is set first so that SetValue coerces to it.
            if (IsPrimitive(type))
            {
                BackingObject = Parent.BackingObject;
                SetType(type);
                SetValue(value);
                return;
            }
            // A null complex value leaves Children null, which Save writes back as a null property
            // or entry.
            if (value == null)
            {
                return;
            }
            else
            {
                BackingObject = value;
            }
            Children = new List<MetaSetting>();

            ComplexType = type.AssemblyQualifiedName;

            // Children are named after each item's runtime type, and null items are skipped. A
            // list [a, null, b] yields two children, and Save writes back a two-item list.
            if (IsList(type, value))
            {
                ValueType = MetaSettingType.List;

                var enumerator = ((IEnumerable) value).GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    if (item != null) { 
                        MetaSetting child = new MetaSetting();

                        child.Name = item.GetType().Name;
                        child.Parent = this;
                        child.Load(item.GetType(), item);

                        Children.Add(child);
                    }
                }
            }
            else if (type == typeof(ExpandoObject)) //process as a dictionary
            {
                // A null entry is kept as a child with no type or value.
                foreach(KeyValuePair<string, object> kv in (ExpandoObject)value)
                {
                    var item = kv.Value;
                    MetaSetting child = new MetaSetting();

                    child.Name = kv.Key;
                    child.Parent = this;
                    if (item != null)
                    {
                        child.Load(item.GetType(), item);
                    }
                    Children.Add(child);
                }
            }
            else if (value is Enumeration)
            {
                // The setting stores the Value as Int32, and Save rebuilds the object through
                // GetFromValue. On a new node ValueTypeType is still unset when SetValue runs, so
                // the raw Value is stored as it is.
                SetValue((value as Enumeration).Value);
                SetType(typeof(int));
                BackingObject = value;
            }
            else //complex object, process by property
            {
                // With no MetaSettingOptionAttribute the mode is OptOut: every writable public
                // instance property is included unless it is marked MetaSettingIgnore. Under any
                // other mode, only properties marked MetaSettingSerialize are included. Read-only
                // properties are always skipped.
                var att = type.GetTypeInfo().GetCustomAttribute<MetaSettingOptionAttribute>();
                MemberInclusion inclusionMode = (att?.MemberInclusion ?? MemberInclusion.OptOut);

                foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (prop.CanWrite) {
                        if (inclusionMode == MemberInclusion.OptOut || prop.GetCustomAttributes<MetaSettingSerializeAttribute>(true).Count() > 0)
                        {
                            if (inclusionMode != MemberInclusion.OptOut || prop.GetCustomAttributes<MetaSettingIgnoreAttribute>(true).Count() <= 0)
                            {
                                object childvalue = prop.GetValue(value);

                                MetaSetting child = new MetaSetting();

                                child.Name = prop.Name;
                                child.Parent = this;

                                child.Load(prop.PropertyType, childvalue);

                                Children.Add(child);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes this subtree into target, the reverse of Load. Lists are refilled by position;
        /// other objects are matched by property or key name. Outside the list case, Children must
        /// not be null.
        /// </summary>
        public void Save(object target)
        {
            if (target == null)
            {
                return;
            }

            Type type = target.GetType();
            if (IsList(type, target))
            {
                // The element type is read from the indexer, for example int for List<int>.
                Type itemType = type.GetProperty("Item").PropertyType;

                IList list = (IList)target;
                if (Children == null)
                {
                    list.Clear();
                }
                if (Children != null)
                {
                    // Items are trimmed from the end so that the list ends with one item per
                    // child.
                    while (list.Count > Children.Count)
                    {
                        list.RemoveAt(list.Count - 1);
                    }
                    for (int k = 0; k < Children.Count; k++)
                    {
                        MetaSetting child = Children[k];

                        // This check comes first because a primitive item's BackingObject is the
                        // list itself, since Load binds primitives to the parent's object.
                        if (IsPrimitive(itemType))
                        {
                            object value = child.GetValue();
                            if (list.Count <= k)
                            {
                                list.Add(value);
                            }
                            else
                            {
                                list[k] = value;
                            }
                        }
                        else if (child.BackingObject != null)
                        {
                            // An item loaded from this list carries its own object, which is
                            // filled in place and put back at position k.
                            child.Save(child.BackingObject);
                            object item = child.BackingObject;
                            if (list.Count <= k)
                            {
                                list.Add(item);
                            }
                            else
                            {
                                list[k] = item;
                            }
                        }
                        else
                        {
                            // An item with no bound object, such as one from deserialization,
                            // reuses the existing entry only if its type is exactly ComplexType.
                            Type childtype = Type.GetType(child.ComplexType);
                            object item;
                            if (list.Count <= k)
                            {
                                item = Activator.CreateInstance(childtype);
                                list.Add(item);
                            }
                            else if (list[k].GetType() == childtype)
                            {
                                item = list[k];
                            }
                            else
                            {
                                item = Activator.CreateInstance(childtype);
                                list[k] = item;
                            }
                            child.Save(item);
                        }
                    }
                }
            }
            else
            {
                var propertyInfos = type.GetProperties();

                // For an ExpandoObject, a primitive is stored under Name and a child without
                // children stores null. Anything else fills the existing entry, or a new instance
                // of ComplexType.
                foreach (var child in Children)
                {
                    if (type == typeof(ExpandoObject))
                    {
                        var dic = target as IDictionary<string, object>;

                        if (child._value != null && IsPrimitive(child._value.GetType()))
                        {
                            dic[child.Name] = child._value;
                        }
                        else if (child.Children == null)
                        {
                            dic[child.Name] = null;
                        }
                        else
                        {
                            object childValue = null;
                            dic.TryGetValue(child.Name, out childValue);
                            if (childValue == null)
                            {
                                childValue = Activator.CreateInstance(Type.GetType(child.ComplexType));
                                dic[child.Name] = childValue;
                            }

                            child.Save(childValue);
                        }
                    }

                    // Names match exactly and case-sensitively; children with no matching property
                    // are ignored.
                    PropertyInfo prop = propertyInfos.FirstOrDefault(p => p.Name == child.Name);
                    if (prop != null)
                    {
                        if (IsPrimitive(prop.PropertyType))
                        {
                            prop.SetValue(target, child.Value);
                        }
                        else if (prop.PropertyType.GetTypeInfo().IsSubclassOf(typeof(Enumeration)))
                        {
                            // The stored number is turned back into an Enumeration through
                            // GetFromValue. The type passed as target to Invoke is ignored when
                            // that method is static.
                            MethodInfo method = prop.PropertyType.GetMethod("GetFromValue");
                            if (method == null)
                            {
                                throw new Exception("No GetFromValue method for enumeration " + prop.PropertyType.Name);
                            }
                            else
                            {
                                object enumValue = method.Invoke(prop.PropertyType, new object[] { child.Value });
                                prop.SetValue(target, enumValue);
                            }
                        }
                        else if(child.Children == null)
                        {
                            // A complex child with no children, as Load leaves for a null value,
                            // clears the property.
                            prop.SetValue(target, null);
                        }
                        else
                        {
                            // An existing object is updated in place; only a null property gets a
                            // new instance.
                            object propValue = prop.GetValue(target);
                            if (propValue == null)
                            {
                                propValue = Activator.CreateInstance(Type.GetType(child.ComplexType));
                                prop.SetValue(target, propValue);
                            }
                            child.Save(propValue);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Enums map to Int32. Types not listed here, such as char or sbyte, leave ValueType as it
        /// was.
        /// </summary>
        public void SetType(Type type)
        {
            if (type == typeof(string))
            {
                ValueType = MetaSettingType.String;
            }
            else if (type == typeof(Int16))
            {
                ValueType = MetaSettingType.Int16;
            }
            else if (type == typeof(Int32))
            {
                ValueType = MetaSettingType.Int32;
            }
            else if (type == typeof(Int64))
            {
                ValueType = MetaSettingType.Int64;
            }
            else if (type == typeof(UInt16))
            {
                ValueType = MetaSettingType.UInt16;
            }
            else if (type == typeof(UInt32))
            {
                ValueType = MetaSettingType.UInt32;
            }
            else if (type == typeof(UInt64))
            {
                ValueType = MetaSettingType.UInt64;
            }
            else if (type.GetTypeInfo().IsEnum)
            {
                ValueType = MetaSettingType.Int32;
            }
            else if (type == typeof(float))
            {
                ValueType = MetaSettingType.Float;
            }
            else if (type == typeof(Boolean))
            {
                ValueType = MetaSettingType.Bool;
            }
            else if (type == typeof(Double))
            {
                ValueType = MetaSettingType.Double;
            }
            else if (type == typeof(Decimal))
            {
                ValueType = MetaSettingType.Decimal;
            }
            else if (type == typeof(TimeSpan))
            {
                ValueType = MetaSettingType.Timespan;
            }
            else if (type == typeof(DateTime))
            {
                ValueType = MetaSettingType.DateTime;
            }
            else if (type == typeof(System.Guid))
            {
                ValueType = MetaSettingType.Guid;
            }
            else if (type == typeof(Byte))
            {
                ValueType = MetaSettingType.Byte;
            };

            SetValueTypeType();
        }

        /// <summary>
        /// CLR type that SetValue coerces to; it is null for None and unset after JSON until Init.
        /// </summary>
        Type ValueTypeType;

        /// <summary>
        /// On an Int32 setting, "42" and 42L both become 42, "abc" throws FormatException and
        /// 3000000000L throws OverflowException. A null value gives an empty ValueStr.
        /// </summary>
        public void SetValue(object value)
        {
            //make sure the value can be converted to it's type
            if(ValueTypeType != null && value != null)
            {
                _value = Convert.ChangeType(value, ValueTypeType);
            }
            else
            {
                _value = value;
            }

            ValueStr = (_value == null ? String.Empty : _value.ToString());
            
            FireSettingChanged();
        }

        /// <summary>
        /// OnChange is raised on this node with itself, then on each ancestor with that ancestor,
        /// then on the tree with the changed node.
        /// </summary>
        public void FireSettingChanged()
        {
            if (OnChange != null)
            {
                OnChange(this);
            }
            MetaSetting setting = Parent;
            while (setting != null)
            {
                if (setting.OnChange != null)
                {
                    setting.OnChange(setting);
                }
                setting = setting.Parent;
            }
            if (Tree != null)
            {
                Tree.FireSettingChanged(this);
            }
        }

        /// <summary>
        /// Also writes the uncoerced value to the BackingObject property named Name. For a
        /// primitive from Load, that property is on the owning object.
        /// </summary>
        public void SetValueAndPersist(object value)
        {
            SetValue(value);

            if (BackingObject != null)
            {
                PropertyInfo prop = BackingObject.GetType().GetProperty(Name);
                if (prop != null)
                {
                    prop.SetValue(BackingObject, value);
                }
            }
        }

        /// <summary>
        /// Unboxing needs the exact stored type: on an Int32 setting GetValue&lt;int&gt;() works,
        /// but GetValue&lt;long&gt;() throws InvalidCastException.
        /// </summary>
        public T GetValue<T>()
        {
            if (_value == null) return default(T);
            return (T)GetValue(typeof(T));
        }

        public object GetValue()
        {
            return _value;
        }

        /// <summary>
        /// With no value set, this returns the type's default, for example 0 for int.
        /// </summary>
        public object GetValue(Type type)
        {
            return Value ?? GetDefault(type);
        }

        static object GetDefault(Type type)
        {
            if (type.GetTypeInfo().IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        /// <summary>
        /// Failed parses give the type's default instead of an error, so "abc" on an Int32 setting
        /// gives 0. An unlisted ValueType, including None, gives null.
        /// </summary>
        public object StringToValueType(string value, DisplayFormat format = DisplayFormat.NotSpecified)
        {
            object result = null; 
            switch (ValueType)
            {
                case MetaSettingType.String:
                    result = value;
                    break;

                case MetaSettingType.Timespan:
                    // A whole number is expected, so "1500" gives 1.5 seconds. A parse failure
                    // here leaves the result null.
                    if (format == DisplayFormat.Milliseconds)
                    {
                        long ms = 0;
                        if (Int64.TryParse(value, out ms))
                        {
                            result = TimeSpan.FromMilliseconds(ms);
                        }
                    }
                    else
                    if (format == DisplayFormat.DisplayTime)
                    {
                        result = TimeSpanParser.TimeSpanFromString(value);
                    }
                    else
                    {
                        TimeSpan val = new TimeSpan();
                        TimeSpan.TryParse(value, out val);
                        result = val;
                    }
                    break;

                case MetaSettingType.DateTime:
                    DateTime date = new DateTime();
                    DateTime.TryParse(value, out date);
                    result = date;
                    break;

                case MetaSettingType.Double:
                    Double num = 0;
                    Double.TryParse(value, out num);
                    result = num;
                    break;

                case MetaSettingType.Decimal:
                    Decimal num1 = 0;
                    Decimal.TryParse(value, out num1);
                    result = num1;
                    break;

                case MetaSettingType.Float:
                    float num2 = 0;
                    float.TryParse(value, out num2);
                    result = num2;
                    break;
                
                case MetaSettingType.Int16:
                    Int16 num3 = 0;
                    Int16.TryParse(value, out num3);
                    result = num3;
                    break;
                
                case MetaSettingType.Int32:
                    Int32 num4 = 0;
                    Int32.TryParse(value, out num4);
                    result = num4;
                    break;

                case MetaSettingType.Int64:
                    Int64 num5 = 0;
                    Int64.TryParse(value, out num5);
                    result = num5;
                    break;

                case MetaSettingType.UInt16:
                    UInt16 num6 = 0;
                    UInt16.TryParse(value, out num6);
                    result = num6;
                    break;

                case MetaSettingType.UInt32:
                    uint num7 = 0;
                    UInt32.TryParse(value, out num7);
                    result = num7;
                    break;

                case MetaSettingType.UInt64:
                    UInt64 num8 = 0;
                    UInt64.TryParse(value, out num8);
                    result = num8;
                    break;

                case MetaSettingType.Bool:
                    Boolean bvalue;
                    Boolean.TryParse(value, out bvalue);
                    result = bvalue;
                    break;

                case MetaSettingType.Guid:
                    System.Guid guid;
                    System.Guid.TryParse(value, out guid);
                    result = guid;
                    break;

                case MetaSettingType.Byte:
                    Byte num9 = 0;
                    Byte.TryParse(value, out num9);
                    result = num9;
                    break;
            }

            return result;
        }

        public void SetValueFromString(string value)
        {
            SetValue(StringToValueType(value, DisplayFormat.NotSpecified));
        }

        /// <summary>
        /// A ValueType missing from this switch keeps the previous ValueTypeType.
        /// </summary>
        void SetValueTypeType()
        {
            switch (ValueType)
            {
                case MetaSettingType.None:
                    ValueTypeType = null;
                    break;

                case MetaSettingType.String:
                    ValueTypeType = typeof(string);
                    break;

                case MetaSettingType.Timespan:
                    ValueTypeType = typeof(TimeSpan);
                    break;

                case MetaSettingType.DateTime:
                    ValueTypeType = typeof(DateTime);
                    break;

                case MetaSettingType.Double:
                    ValueTypeType = typeof(Double);
                    break;

                case MetaSettingType.Decimal:
                    ValueTypeType = typeof(Decimal);
                    break;

                case MetaSettingType.Float:
                    ValueTypeType = typeof(float);
                    break;

                case MetaSettingType.Int16:
                    ValueTypeType = typeof(Int16);
                    break;

                case MetaSettingType.Int32:
                    ValueTypeType = typeof(Int32);
                    break;

                case MetaSettingType.Int64:
                    ValueTypeType = typeof(Int64);
                    break;

                case MetaSettingType.UInt16:
                    ValueTypeType = typeof(UInt16);
                    break;

                case MetaSettingType.UInt32:
                    ValueTypeType = typeof(UInt32);
                    break;

                case MetaSettingType.UInt64:
                    ValueTypeType = typeof(UInt64);
                    break;

                case MetaSettingType.Bool:
                    ValueTypeType = typeof(Boolean);
                    break;

                case MetaSettingType.Guid:
                    ValueTypeType = typeof(System.Guid);
                    break;

                case MetaSettingType.Byte:
                    ValueTypeType = typeof(Byte);
                    break;
            }
        }

        /// <summary>
        /// Sets Tree, restores the type mapping, parses ValueStr into a typed value and relinks
        /// each child to its parent, recursively. The parse fires change events, including the
        /// tree's.
        /// </summary>
        public void Init(MetaSettings tree)
        {
            Tree = tree;

            if (ValueType != MetaSettingType.None)
            {
                SetValueTypeType();
                // A value that is already present, such as one set by Copy, is kept as it is.
                if (Value == null && ValueStr != null)
                {
                    SetValueFromString(ValueStr);
                }
            }
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    child.Parent = this;
                    child.Init(tree);
                }
            }
        }
    }

    /// <summary>
    /// Placed on a class to choose which of its properties Load turns into settings.
    /// </summary>
    public class MetaSettingOptionAttribute : System.Attribute
    {
        public MetaSettingOptionAttribute(MemberInclusion inclusion)
        {
            MemberInclusion = inclusion;
        }

        public MemberInclusion MemberInclusion { get; private set; }
    }

    /// <summary>
    /// Includes a property when the class's mode isn't OptOut.
    /// </summary>
    public class MetaSettingSerializeAttribute : System.Attribute
    {
    }

    /// <summary>
    /// Skips a property under the default OptOut mode.
    /// </summary>
    public class MetaSettingIgnoreAttribute : System.Attribute
    {
    }
}
