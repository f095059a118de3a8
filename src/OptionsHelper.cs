/*
 * Builds, once at type initialization, read-only tables that link message identifiers to CLR types
 * by reflecting over the assembly containing VitalPool. Each type carrying a TextFileInfo
 * attribute is registered under its (MessageType, MessageSubType) pair, along with a serializer.
 * The accessors index these tables and throw KeyNotFoundException for unregistered keys or types.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace IxdaRex;

public static class OptionsHelper
{
    /// <summary>
    /// dataType is the first generic argument of the message's base class, or null when that base
    /// class is not generic.
    /// </summary>
    public static readonly ReadOnlyDictionary<(MagHubShared.MagHubMessageRootType root, byte sub),
        (Type msgType, Type? dataType)> Lookup;

    public static readonly ReadOnlyDictionary<Type, ViewSerializer> MsgTypeSerializer;

    public static readonly ReadOnlyDictionary<Type, byte> SubMessageTypes;

    static OptionsHelper()
    {
        var possibleTypes = typeof(VitalPool).GetTypeInfo().Assembly.GetTypes()
            .Select(t => new PathTable<Type, TextFileInfo>(t,
                t.GetTypeInfo().GetCustomAttribute<TextFileInfo>())).Where(t => t.Attribute != null);

        // These locals shadow the static fields, so the final assignments must qualify the fields
        // with OptionsHelper.
        var Lookup = new Dictionary<(MagHubShared.MagHubMessageRootType root, byte sub), (Type msgType, Type? dataType)
        >();

        var MsgTypeSerializer = new Dictionary<Type, ViewSerializer>();

        var mTypes = new Dictionary<Type, byte>();

        foreach (var type in possibleTypes)
        {
            var dataMap = (type.Type, (Type?)null);

            var ti = type.Type.GetTypeInfo().BaseType!.GetTypeInfo();
            if (ti.IsGenericType)
            {
                dataMap.Item2 = ti.GenericTypeArguments[0];
                // When two message types share one payload type, the one enumerated later
                // overwrites this entry.
                mTypes[dataMap.Item2] = type.Attribute.MessageSubType;
            }

            // A repeated (root, sub) pair keeps the last type seen instead of throwing.
            Lookup[(type.Attribute.MessageType, type.Attribute.MessageSubType)] = dataMap;
            MsgTypeSerializer.Add(type.Type, new ViewSerializer(type.Attribute.MessageType, type.Attribute.MessageSubType));
        }

        OptionsHelper.Lookup = new ReadOnlyDictionary<(MagHubShared.MagHubMessageRootType root, byte sub), (Type msgType, Type? dataType)>(Lookup);
        OptionsHelper.MsgTypeSerializer = new ReadOnlyDictionary<Type, ViewSerializer>(MsgTypeSerializer);

        OptionsHelper.SubMessageTypes = new ReadOnlyDictionary<Type, byte>(mTypes);
    }

    public static Type Type(MagHubShared.MagHubMessageRootType root, byte sub)
    {
        return Lookup[(root, sub)].msgType;
    }

    public static Type? DataType(MagHubShared.MagHubMessageRootType root, byte sub)
    {
        return Lookup[(root, sub)].dataType;
    }

    public static ViewSerializer TypeSerializer<T>()
    {
        return MsgTypeSerializer[typeof(T)];
    }

    /// <summary>
    /// Uses the runtime type, so a subclass that is not itself registered is not found.
    /// </summary>
    public static ViewSerializer TypeSerializer(object self)
    {
        return MsgTypeSerializer[self.GetType()];
    }
}
