/*
 * Each sealed class wraps one static HideFile member that does a single typed step: resetting a
 * by-ref awaiter, token or enumerator to its default, converting an object with `as` or a hard
 * cast, allocating an array of a given length, turning an array's length into nuint, fetching a
 * type handle, or comparing two versions. None of the classes holds state or calls another, so
 * callers may use them in any order and from any thread. The two conversion styles differ on a
 * mismatch. The `as` helpers return null, while the cast helpers throw InvalidCastException, and
 * both pass a null input through as null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxdaRex
{
    internal sealed class MethodManagerPackageStack
    {
        /// <summary>
        /// Assigning default writes through the ref into the caller's own variable, leaving an
        /// awaiter with no task, so that variable stops referencing the WebSocket receive task once
        /// its result has been taken.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<WebSocketReceiveResult> value) => value = default;

    }

    internal sealed class NetworkLayoutPackageStack
    {
        /// <summary>
        /// default(CancellationToken) is the same as CancellationToken.None, which can never be
        /// canceled, so after this call the caller's token no longer observes its original source.
        /// </summary>
        internal static void HideFile(ref CancellationToken value) => value = default;

    }

    internal sealed class NetworkListPackageStack
    {
        /// <summary>
        /// Relies on Newtonsoft's explicit conversion from JToken to int?. A null reference or a
        /// JSON null gives null, while an object or array token throws instead of yielding null.
        /// </summary>
        internal static int? HideFile(global::Newtonsoft.Json.Linq.JToken value) => (int?)value;

    }

    internal sealed class NetworkServicePackageStack
    {
        /// <summary>
        /// The result is null both when value is null and when it is some other exception type, so
        /// callers branch on null rather than catching an exception.
        /// </summary>
        internal static WebException HideFile(object value) => value as WebException;

    }

    internal sealed class NodeHelperPackageStack
    {
        /// <summary>
        /// This hard cast throws InvalidCastException for any object of another type, so the caller
        /// must already know the type; a null input comes back as null.
        /// </summary>
        internal static Seldevel.ScriptedDOMPage.RadioControlHtmlElement HideFile(object value) => (Seldevel.ScriptedDOMPage.RadioControlHtmlElement)value;

    }

    internal sealed class NodeLayout
    {
        internal static OutlineManager HideFile(object value) => value as OutlineManager;

    }

    internal sealed class NodeLoaderPackageStack
    {
        /// <summary>
        /// Only allocates. Every slot starts as (null, null) until the caller fills it, zero gives
        /// an empty array, and a negative length throws OverflowException.
        /// </summary>
        internal static (string, object)[] HideFile(int length) => new (string, object)[length];

    }

    internal sealed class NodeSetPackageStack
    {
        /// <summary>
        /// The same reset as the other awaiter helpers, used once the awaited result has been read
        /// so the caller's awaiter no longer holds the finished task.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<Seldevel.Controller.SentinelInfoWithSessionCounts> value) => value = default;

    }

    internal sealed class OptionsTablePackageStack
    {
        internal static global::Seldevel.Licensing.License HideFile(object value) => value as global::Seldevel.Licensing.License;

    }

    internal sealed class OutlineDesignerPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<XmlFileToken> value) => value = default;

    }

    internal sealed class OutlineSetPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<Seldevel.Model.IMagnetoConnectionInfo> value) => value = default;

    }

    internal sealed class OutlineSettingsPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<string[]> value) => value = default;

    }

    internal sealed class OutlineStackPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<Seldevel.Licensing.ILicense> value) => value = default;

    }

    internal sealed class PackageDesignerPackageStack
    {
        /// <summary>
        /// typeof(...).TypeHandle is resolved without creating an instance, and
        /// Type.GetTypeFromHandle can turn the returned handle back into the Type.
        /// </summary>
        internal static RuntimeTypeHandle HideFile() => typeof(Remoting.HasSurrogateType).TypeHandle;

    }

    internal sealed class PackageDictionaryPackageStack
    {
        /// <summary>
        /// An array length is a non-negative int, so casting it to uint keeps its value before the
        /// widening to nuint; 5 fields give 5. A null array throws NullReferenceException when
        /// Length is read.
        /// </summary>
        internal static nuint HideFile(FieldInfo[] value) => (uint)value.Length;

    }

    internal sealed class PackageSetPackageStack
    {
        /// <summary>
        /// Returns null for a null input or for any object that is neither this lexer type nor
        /// derived from it.
        /// </summary>
        internal static ActiproSoftware.Text.Lexing.Implementation.DynamicLexer HideFile(object value) => value as ActiproSoftware.Text.Lexing.Implementation.DynamicLexer;

    }

    internal sealed class PackageSettingsPackageStack
    {
        internal static global::Seldevel.ViewModel.TraceWindowDetails HideFile(object value) => value as global::Seldevel.ViewModel.TraceWindowDetails;

    }

    internal sealed class PackageStackPackageStack
    {
        internal static RuntimeTypeHandle HideFile() => typeof(WPF.Helpers.WINDOWPLACEMENT).TypeHandle;

    }

    internal sealed class PageFactoryPackageStack
    {
        /// <summary>
        /// The cast succeeds only for a List&lt;String&gt; or null. A string[] or another
        /// IList&lt;string&gt; implementation throws InvalidCastException even though it holds
        /// strings.
        /// </summary>
        internal static List<String> HideFile(object value) => (List<String>)value;

    }

    internal sealed class PageTypePackageStack
    {
        /// <summary>
        /// Slots hold default values until assigned, so the caller must fill every index before the
        /// array is read or passed on.
        /// </summary>
        internal static Jint.Native.JsValue[] HideFile(int length) => new Jint.Native.JsValue[length];

    }

    internal sealed class PaneTokenPackageStack
    {
        /// <summary>
        /// ConfiguredTaskAwaiter is a struct like TaskAwaiter, so the default assignment likewise
        /// clears the task reference held in the caller's variable.
        /// </summary>
        internal static void HideFile(ref ConfiguredTaskAwaitable<Seldevel.Model.IHostStatDef[]>.ConfiguredTaskAwaiter value) => value = default;

    }

    internal sealed class PartitionEditorPackageStack
    {
        internal static ItemsControl HideFile(object value) => value as ItemsControl;

    }

    internal sealed class PartitionInfoPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<long> value) => value = default;

    }

    internal sealed class PathServicePackageStack
    {
        /// <summary>
        /// Resetting a List&lt;T&gt;.Enumerator to default detaches it from its list. The caller
        /// should not call MoveNext or Current on it again after this.
        /// </summary>
        internal static void HideFile(ref List<Seldevel.Controller.ICollector>.Enumerator value) => value = default;

    }

    internal sealed class Pciture
    {
        /// <summary>
        /// Hard cast: any non-Hyperlink object throws here rather than yielding null.
        /// </summary>
        internal static Hyperlink HideFile(object value) => (Hyperlink)value;

    }

    internal sealed class PcitureListPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<Zeroconf.IZeroconfHost> value) => value = default;

    }

    internal sealed class PcitureProviderPackageStack
    {
        internal static void HideFile(ref List<MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData>.Enumerator value) => value = default;

    }

    internal sealed class PcitureResolverPackageStack
    {
        internal static MenuDesigner HideFile(object value) => value as MenuDesigner;

    }

    internal sealed class PcitureStreamPackageStack
    {
        internal static StoreResolver HideFile(object value) => value as StoreResolver;

    }

    internal sealed class PluginCollectionPackageStack
    {
        /// <summary>
        /// Same length conversion as the FieldInfo[] overload: an empty MethodInfo[] yields 0, and
        /// a null array throws.
        /// </summary>
        internal static nuint HideFile(MethodInfo[] value) => (uint)value.Length;

    }

    internal sealed class ProcessInvokerPackageStack
    {
        internal static MethodInfo HideFile(object value) => value as MethodInfo;

    }

    internal sealed class ProcessLoaderPackageStack
    {
        internal static global::Seldevel.ViewModel.SummaryWindowDetails HideFile(object value) => value as global::Seldevel.ViewModel.SummaryWindowDetails;

    }

    internal sealed class ProcessQueuePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<Seldevel.Controller.ClientSentinelInfo[]> value) => value = default;

    }

    internal sealed class ProcessScopePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<IEnumerable<DeploymentManager>> value) => value = default;

    }

    internal sealed class ProjectFactoryPackageStack
    {
        internal static ComboBoxItem HideFile(object value) => value as ComboBoxItem;

    }

    internal sealed class ProjectHelperPackageStack
    {
        internal static AspectConverter HideFile(object value) => (AspectConverter)value;

    }

    internal sealed class ProjectLoaderPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<PathService> value) => value = default;

    }

    internal sealed class ProjectOptionsPackageStack
    {
        /// <summary>
        /// Every slot is null until a task is stored in it. Task.WhenAll throws ArgumentException
        /// for a null element, so an array with any slot left unfilled can't be awaited that way.
        /// </summary>
        internal static Task<string>[] HideFile(int length) => new Task<string>[length];

    }

    internal sealed class ProjectSettingsPackageStack
    {
        internal static IxdaRex.WPF.Alerts.AlertLogEntryModel[] HideFile(int length) => new IxdaRex.WPF.Alerts.AlertLogEntryModel[length];

    }

    internal sealed class QueueOptions
    {
        internal static XPathNavigator HideFile(object value) => (XPathNavigator)value;

    }

    internal sealed class QueueStreamPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<byte[]> value) => value = default;

    }

    internal sealed class QueueTokenPackageStack
    {
        internal static global::Jint.Runtime.Interop.IObjectWrapper HideFile(object value) => value as global::Jint.Runtime.Interop.IObjectWrapper;

    }

    internal sealed class QueueTypePackageStack
    {
        /// <summary>
        /// Returns the interface count as nuint; a machine reporting no interfaces gives 0.
        /// </summary>
        internal static nuint HideFile(NetworkInterface[] value) => (uint)value.Length;

    }

    internal sealed class RegistryEditorPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<BookmarkScope> value) => value = default;

    }

    internal sealed class ResourceEditorPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<IxdaRex.WPF.WpfScreenshot> value) => value = default;

    }

    internal sealed class ResourceSerializerPackageStack
    {
        internal static ServerEventArgs HideFile(object value) => value as ServerEventArgs;

    }

    internal sealed class SelectionEventArgsPackageStack
    {
        /// <summary>
        /// The result counts elements, not bytes or bits: an array of 3 flags yields 3.
        /// </summary>
        internal static nuint HideFile(bool[] value) => (uint)value.Length;

    }

    internal sealed class SelectionScopePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<ImageQueue[]> value) => value = default;

    }

    internal sealed class ServerAttributePackageStack
    {
        internal static ActiproSoftware.Text.IEditorDocument HideFile(object value) => value as ActiproSoftware.Text.IEditorDocument;

    }

    internal sealed class SolutionCollectionPackageStack
    {
        internal static FormLoader HideFile(object value) => (FormLoader)value;

    }

    internal sealed class SolutionInfoPackageStack
    {
        internal static RuntimeTypeHandle HideFile() => typeof(Remoting.AfterDeserialize).TypeHandle;

    }

    internal sealed class SolutionResolverPackageStack
    {
        internal static ActiproSoftware.Text.Lexing.IMergableToken HideFile(object value) => value as ActiproSoftware.Text.Lexing.IMergableToken;

    }

    internal sealed class StoreHelperPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<bool[]> value) => value = default;

    }

    internal sealed class StubConverterPackageStack
    {
        internal static ConditionEditor HideFile(object value) => (ConditionEditor)value;

    }

    internal sealed class StubQueuePackageStack
    {
        /// <summary>
        /// Throws InvalidCastException when handed any exception other than a SqliteException, so
        /// the caller must have checked the type beforehand, for example with a catch filter.
        /// </summary>
        internal static Microsoft.Data.Sqlite.SqliteException HideFile(object value) => (Microsoft.Data.Sqlite.SqliteException)value;

    }

    internal sealed class StubScopePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<Seldevel.PacketGenerator.PacketInformation> value) => value = default;

    }

    internal sealed class StubSettingsPackageStack
    {
        internal static AssistantAttribute HideFile(object value) => (AssistantAttribute)value;

    }

    internal sealed class StubTablePackageStack
    {
        internal static RuntimeTypeHandle HideFile() => typeof(Seldevel.PacketGenerator.JavascriptPacketGen).TypeHandle;

    }

    internal sealed class StubTreePackageStack
    {
        internal static RuntimeTypeHandle HideFile() => typeof(Remoting.BeforeSerialize).TypeHandle;

    }

    internal sealed class SymbolListPackageStack
    {
        internal static MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData[] HideFile(int length) => new MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData[length];

    }

    internal sealed class TemplateContextPackageStack
    {
        /// <summary>
        /// The non-generic TaskAwaiter reset serves awaits that produce no result value.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter value) => value = default;

    }

    internal sealed class TemplateInfo
    {
        /// <summary>
        /// A delegate cast succeeds only for this exact delegate type; a delegate of another type
        /// with a matching signature still throws InvalidCastException.
        /// </summary>
        internal static NotifyCollectionChangedEventHandler HideFile(object value) => (NotifyCollectionChangedEventHandler)value;

    }

    internal sealed class TemplateResolverPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<Seldevel.Persistence.SessionPersistenceMode> value) => value = default;

    }

    internal sealed class TemplateServicePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<IxdaRex.WPF.LegacyMigrations.MigrationResult> value) => value = default;

    }

    internal sealed class TextFileLayoutPackageStack
    {
        /// <summary>
        /// Clearing the awaiter drops its reference to the task that carries the tuple result. The
        /// MemoryStream inside that result is not disposed by this call.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<(WebSocketReceiveResult ReceiveResult, MemoryStream Stream)> value) => value = default;

    }


    internal sealed class TextFileTreePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<ImageOptions> value) => value = default;

    }

    internal sealed class ToolbarQueuePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<(bool Value, string Source)> value) => value = default;

    }

    internal sealed class ToolboxDictionaryPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<Seldevel.Model.ISentinelConnectionInfo> value) => value = default;

    }

    internal sealed class ToolboxInfoPackageStack
    {
        internal static ListView HideFile(object value) => value as ListView;

    }

    internal sealed class TreeNodeLayoutPackageStack
    {
        internal static NGraphics.ImageSourceImage HideFile(object value) => value as NGraphics.ImageSourceImage;

    }

    internal sealed class VectorDictionaryPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<System.Linq.ILookup<string, string>> value) => value = default;

    }

    internal sealed class VectorInfoPackageStack
    {
        /// <summary>
        /// Allocates length null slots; a negative length throws OverflowException.
        /// </summary>
        internal static PartitionSet[] HideFile(int length) => new PartitionSet[length];

    }

    internal sealed class VectorPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<IPHostEntry> value) => value = default;

    }

    internal sealed class VectorSettingsPackageStack
    {
        internal static MagHubShared.Messaging.Messages.SentinelMessages.HostMessageData[] HideFile(int length) => new MagHubShared.Messaging.Messages.SentinelMessages.HostMessageData[length];

    }

    internal sealed class VectorTypePackageStack
    {
        /// <summary>
        /// Returns null for exceptions that are not Win32Exception or derived from it, and for
        /// null.
        /// </summary>
        internal static Win32Exception HideFile(object value) => value as Win32Exception;

    }

    internal sealed class ViewAttributePackageStack
    {
        internal static void HideFile(ref TaskAwaiter<Seldevel.Controller.OpenSquadResult> value) => value = default;

    }

    internal sealed class XmlFileListPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<DatabaseScope> value) => value = default;

    }

    internal sealed class XmlFileSerializerPackageStack
    {
        internal static FileAttribute HideFile(object value) => value as FileAttribute;

    }

    internal sealed class XmlFileSet
    {
        /// <summary>
        /// Version compares its fields numerically, so 1.10 &gt; 1.2 is true, and 1.2 &gt; 1.2.0 is
        /// false because an unset build number counts as -1, below 0. Equal versions return false.
        /// </summary>
        internal static bool HideFile(Version version, Version other) => version > other;

    }
}
