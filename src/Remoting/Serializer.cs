/*
 * Converts objects to protobuf-net bytes plus a wire type name, and back, using a type model that
 * each instance builds in its constructor from one version's type list. The constructor registers
 * each listed type's Member-tagged properties by ID, its callback methods, an optional subtype and
 * an optional surrogate, and records which concrete types travel under a base name. Serialize
 * picks the name, then uses a matching custom serializer before falling back to the model.
 * Deserialize resolves the name through the versioned registry, then a restricted Type.GetType
 * lookup, then the custom types. Custom serializers are static and shared by every instance.
 */
namespace Remoting
{
    using ProtoBuf;
    using ProtoBuf.Meta;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Text;

    public class Serializer
    {
        RuntimeTypeModel typeModel;
        /// <summary>
        /// Maps a concrete type to the base or contract type whose short name is sent in its place;
        /// filled by the constructor and by TryGetContractType.
        /// </summary>
        Dictionary<Type, Type> baseTypes;
        /// <summary>
        /// Keyed by the version number followed by the short type name, for example "2Order" for
        /// Order in version 2.
        /// </summary>
        Dictionary<string, Type> registeredTypes;

        static Dictionary<Type, SerializeFunc> customSerializers = new Dictionary<Type, SerializeFunc>();
        static Dictionary<Type, DeserializeFunc> customDeserializers = new Dictionary<Type, DeserializeFunc>();
        static Dictionary<string, Type> customTypes = new Dictionary<string, Type>();

        /// <summary>
        /// Maps a type to its surrogate so Serialize can name and look up the surrogate instead of
        /// the original type.
        /// </summary>
        Dictionary<Type, Type> surrogates = new Dictionary<Type, Type>();

        /// <summary>
        /// Prefix used for every registry lookup that this instance makes.
        /// </summary>
        public int Version;

        public Serializer(VersionInfo versionInfo, Dictionary<Type, Type> subTypes,
            Dictionary<string, Type> registerdTypes, IEnumerable<Type> surrogateTypes)
        {
            registeredTypes = registerdTypes;

            this.typeModel = TypeModel.Create();
            this.typeModel.AllowParseableTypes = true;

            this.baseTypes = new Dictionary<Type, Type>();

            this.Version = versionInfo.Version;

            foreach (var type in versionInfo.Types)
            {
                // Passing true applies the model's default member handling before the explicit
                // Member IDs are added below.
                var metaType = this.typeModel.Add(type, true);
                ApplySurrogate(type, metaType);

                // Only the first public method marked BeforeSerialize is used; null leaves the
                // callback unset.
                var beforeSerialize = type.GetTypeInfo().GetMethods().FirstOrDefault(m => m.IsDefined(typeof(BeforeSerialize), false));
                metaType.Callbacks.BeforeSerialize = beforeSerialize;

                var afterDeserialize = type.GetTypeInfo().GetMethods().FirstOrDefault(m => m.IsDefined(typeof(AfterDeserialize), false));
                metaType.Callbacks.AfterDeserialize = afterDeserialize;

                Type subType = null;
                subTypes.TryGetValue(type, out subType);

                // check whether this type has subtype and we do not need to serialize base class
                if (subType != null)
                {
                    // Field number 1000 carries the subtype's data, so the Member IDs of the base
                    // type must not use 1000.
                    metaType.AddSubType(1000, subType);
                    // Serialize reads this entry to send the subtype under the base type's name;
                    // Dictionary.Add throws if the same subtype is listed for two base types.
                    this.baseTypes.Add(subType, type);
                }
                else if (type.GetTypeInfo().IsInterface)
                {
                    // An interface with no registered subtype gives the model no concrete type to
                    // create on deserialization, so construction fails at once.
                    throw new Exception(string.Concat("Cannot deserialize interface '", type.Name, "' - serializer does not know actual type."));
                }

                var query = from property in type.GetTypeInfo().GetProperties()
                            where property.IsDefined(typeof(Member), false)
                            select property;

                foreach (var property in query)
                {
                    var atr = property.GetCustomAttribute<Member>();
                    // The attribute's MemberID becomes the protobuf field number, so the number
                    // has to stay stable for old data to read back.
                    metaType.Add(atr.MemberID, property.Name);
                }
            }

            foreach (var type in surrogateTypes)
            {
                // set surrogate for all classes with proper attribute
                if (this.typeModel.IsDefined(type) == false)
                {
                    // Types that appear only as surrogate holders and are outside the version list
                    // are added without default member handling; the surrogate supplies their wire
                    // shape.
                    var metaType = this.typeModel.Add(type, false);
                    ApplySurrogate(type, metaType);
                }
            }
        }

        /// <summary>
        /// Runs once per process, before first use; registering a type that already has a
        /// serializer here or later throws from Dictionary.Add.
        /// </summary>
        static Serializer()
        {
            // you can register custom serializers here
            RegisterCustomSerializer<IPAddress>(new SerializeFunc((obj) => ((IPAddress) obj).GetAddressBytes()),
                (type, bytes) => new IPAddress(bytes));
            RegisterCustomSerializer<Uri>(new SerializeFunc((obj) => Encoding.UTF8.GetBytes(obj.ToString())),
                (type, bytes) => new Uri(Encoding.UTF8.GetString(bytes)));
            // Exception reports travel as the JSON the exception log keeps them in.
            RegisterCustomSerializer<Seldevel.ExceptionManagement.ExceptionBundle>(new SerializeFunc((obj) => Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(obj))),
                (type, bytes) => Newtonsoft.Json.JsonConvert.DeserializeObject(Encoding.UTF8.GetString(bytes), type));
            // Settings edited on a settings screen go to the service as their JSON.
            RegisterCustomSerializer<MetaUI.MetaSettings>(new SerializeFunc((obj) => Encoding.UTF8.GetBytes(((MetaUI.MetaSettings) obj).Serialize(false))),
                (type, bytes) => MetaUI.MetaSettings.Deserialize(Encoding.UTF8.GetString(bytes)));
            // Alerts saved through the alert system go to the service as their JSON, each trigger as its value.
            var alertJson = new Newtonsoft.Json.JsonSerializerSettings { Converters = { new Seldevel.Utils.EnumerationConverter() } };
            // Lookup is by exact runtime type, so this entry matches only a List of that element
            // type, not arrays or other collections of it.
            RegisterCustomSerializer<List<Seldevel.Alerts.AlertComponentConfigBundle>>(new SerializeFunc((obj) => Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(obj, alertJson))),
                (type, bytes) => Newtonsoft.Json.JsonConvert.DeserializeObject(Encoding.UTF8.GetString(bytes), type, alertJson));
        }

        void ApplySurrogate(Type type, MetaType metaType)
        {
            // Types without the HasSurrogateType attribute are left unchanged.
            var surrogateAttribute = type.GetTypeInfo().GetCustomAttribute<HasSurrogateType>();
            if (surrogateAttribute == null)
                return;

            // The surrogate is added only once, even when several types share it.
            if (this.typeModel.IsDefined(surrogateAttribute.SurrogateType) == false)
            {
                this.typeModel.Add(surrogateAttribute.SurrogateType, true);
            }

            metaType.SetSurrogate(surrogateAttribute.SurrogateType);

            this.surrogates.Add(type, surrogateAttribute.SurrogateType);
        }

        // return type which belongs to given version or null if not found
        public Type GetVersionType(string typeName, int version)
        {
            // Replace for remoting
            int index = typeName.IndexOf("+Remote+Client");
            // The marker must come after at least one character; a name that starts with it is
            // looked up unchanged and never turned into an array type.
            if (index > 0)
            {
                typeName = typeName.Replace("+Remote+Client", "");
            }

            // Example: version 1 and name "Foo" give the key "1Foo"; a missing key leaves type
            // null.
            string key = string.Concat(version.ToString(), typeName);
            Type type = null;
            registeredTypes.TryGetValue(key, out type);

            // Replace for remoting
            if (index > 0)
            {
                if (type != null)
                {
                    // A "+Remote+Client" name maps to an array of the registered element type, so
                    // "Foo+Remote+Client" under version 1 yields Foo[] from key "1Foo".
                    type = Array.CreateInstance(type, 0).GetType();
                }
            }

            return type;
        }

        public Type TryGetContractType(Type objType)
        {
            // The first interface carrying the Contract attribute wins, and it is recorded so that
            // later Serialize calls send the contract's name. A second call for the same objType
            // throws from Dictionary.Add.
            var typeInterfaces = objType.GetTypeInfo().GetInterfaces();
            foreach (var contractType in typeInterfaces.Where(t => t.GetTypeInfo().IsDefined(typeof(Contract), false)))
            {
                baseTypes.Add(objType, contractType);
                return contractType;
            }
            return null;
        }

        // serializes given object
        // out param type: name of the serialized type (without version info)
        public byte[] Serialize(object obj, out string typeName)
        {
            // A null obj returns null with this empty name.
            typeName = string.Empty;

            if (obj != null)
            {
                var objType = obj.GetType();
                Type surrogateType;

                // The surrogate is substituted first, so the base-type lookup, the naming and the
                // custom serializer lookup below all use the surrogate type.
                if (surrogates.TryGetValue(objType, out surrogateType))
                {
                    objType = surrogateType;
                }

                Type baseType = null;
                // Name choice, in order: a recorded base or contract name; the short name when the
                // current version's registry maps it back to this exact type (Foo under key "1Foo"
                // sends "Foo"); otherwise the full name, which Deserialize can resolve through
                // Type.GetType or the custom types.
                if (baseTypes.TryGetValue(objType, out baseType))
                {
                    typeName = baseType.Name;
                }
                else if (GetVersionType(objType.Name, Version) == objType)
                {
                    typeName = objType.Name;  // we are sending current type
                }
                else
                {
                    typeName = objType.FullName; // sending unknown type
                }

                SerializeFunc serialize = null;
                // Custom serializers take priority over the model, but only for an exact type
                // match.
                if (customSerializers.TryGetValue(objType, out serialize))
                {
                    return serialize(obj);
                }

                byte[] result;
                using (var stream = new MemoryStream())
                {
                    // The original object is passed even when a surrogate exists, because the
                    // model applies the surrogate conversion it was given with SetSurrogate.
                    this.typeModel.Serialize(stream, obj);
                    result = stream.ToArray();
                }
                return result;
            }
            else
                return null;
        }

        public byte[] Serialize(object obj)
        {
            string typeName = string.Empty;
            // The wire type name is discarded; only the bytes are returned.
            return Serialize(obj, out typeName);
        }

        // throws exception if deserialization is not possible
        public object Deserialize(string typeName, byte[] bytes)
        {
            // The versioned registry is tried first, so a short name sent by Serialize resolves to
            // the type registered for this instance's version.
            var type = GetVersionType(typeName, Version);

            if (type == null) // if not found current version, try type with full name
            {
                // A full name without assembly qualification is found only in the calling assembly
                // or the core library. The custom-type lookup below covers registered types from
                // other assemblies.
                type = Type.GetType(typeName);

                // A type found by name is accepted only when this serializer can handle it.
                if (type != null && !IsKnownType(type))
                {
                    type = null;
                }

                if (type == null)
                {
                    customTypes.TryGetValue(typeName, out type);
                }
            }

            if (type != null)
                return Deserialize(type, bytes);
            else
                throw new TypeDeserializationException(typeName);
        }

        // returns true if the type is handled by this serializer's model or is built from such types
        private bool IsKnownType(Type type)
        {
            // Checks model-defined, protobuf basic, custom and enum types first. Arrays and
            // generics are then decided recursively by their parts: List<int> is known because int
            // is basic, and Dictionary<string, Foo> is known only if Foo is.
            if (this.typeModel.IsDefined(type) || this.typeModel.CanSerializeBasicType(type)
                || customTypes.ContainsValue(type) || type.GetTypeInfo().IsEnum)
                return true;
            if (type.IsArray)
                return IsKnownType(type.GetElementType());
            var typeInfo = type.GetTypeInfo();
            // Any generic type from the List<> namespace qualifies, Dictionary included, along
            // with Nullable<>.
            if (typeInfo.IsGenericType && (type.Namespace == typeof(List<>).Namespace || type.GetGenericTypeDefinition() == typeof(Nullable<>)))
                return typeInfo.GenericTypeArguments.All(IsKnownType);
            return false;
        }

        // formally can throw exception if deserialization is not possible
        public object Deserialize(Type type, byte[] bytes)
        {
            // A null type or null bytes yields null instead of an exception.
            if (type == null || bytes == null)
                return null;

            DeserializeFunc deserialize = null;
            // Custom deserializers are looked up by the exact requested type, mirroring Serialize.
            if (customDeserializers.TryGetValue(type, out deserialize))
            {
                return deserialize(type, bytes);
            }

            object result;
            using (var stream = new MemoryStream(bytes))
            {
                // A null existing instance makes the model create a new object of the given type.
                result = this.typeModel.Deserialize(stream, null, type);
            }
            return result;
        }

        // registers custom serializer for given type
        public static void RegisterCustomSerializer<T>(SerializeFunc serialize, DeserializeFunc deserialize)
        {
            RegisterCustomSerializer(typeof(T), serialize, deserialize);
        }

        // registers custom serializer for given type
        public static void RegisterCustomSerializer(Type type, SerializeFunc serialize, DeserializeFunc deserialize)
        {
            // All three maps must stay in step. Deserialize finds the type by its full name in
            // customTypes and then looks up its functions by type.
            customSerializers.Add(type, serialize);
            customDeserializers.Add(type, deserialize);
            customTypes.Add(type.FullName, type);
        }
    }
}
