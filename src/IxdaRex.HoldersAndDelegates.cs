/*
 * Declares a set of one-field holder classes, plus a group of delegate and interface signatures,
 * in the IxdaRex namespace. Each holder is a sealed class with a single internal static field
 * named currentWrapper. That field gives the assembly one process-wide slot for one object of the
 * stated type; it starts as null (array-typed slots too) and stays null until some code assigns
 * it. The holders have no methods or guards, so the order of setting and reading a slot, and any
 * use across threads, rests on the callers. The delegates and interfaces carry no implementation
 * and only fix the shapes that handlers and implementers must match.
 */
using Jint;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Seldevel.Alerts;
using Seldevel.Alerts.Actions;
using Seldevel.ExceptionManagement;
using Seldevel.Model;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Persistence;
using Seldevel.PacketGenerator;

namespace IxdaRex
{
    internal sealed class FormSetStreamSettings
    {
        /// <summary>
        /// Because the field is static rather than per instance, assigning a second PropertyInfo
        /// replaces the first for every reader at once.
        /// </summary>
        internal static System.Reflection.PropertyInfo currentWrapper;
    }

    internal sealed class FormStreamStreamSettings
    {
        internal static NodeProvider currentWrapper;
    }

    /// <summary>
    /// FunctionFactory takes nothing and returns nothing, so any parameterless void method or
    /// lambda converts to it; a combined (multicast) instance runs its targets in the order they
    /// were added.
    /// </summary>
    public delegate void FunctionFactory();



    internal sealed class FunctionTable
    {
        internal static Remoting.DeserializeFunc currentWrapper;
    }

    internal sealed class GroupLayoutStreamSettings
    {
        internal static MagHubShared.SessionSyncState.MagnetoSessionSyncState[] currentWrapper;
    }



    internal sealed class GroupStackStreamSettings
    {
        internal static AssistantDesigner currentWrapper;
    }

    /// <summary>
    /// GroupTable hands the handler an Action to run, so the handler decides when and on which
    /// thread that work happens; the signature imposes neither.
    /// </summary>
    public delegate void GroupTable(System.Action action);



    public delegate void ImageOptions(PacketInformation packet);

    internal sealed class ImageSettingsStreamSettings
    {
        /// <summary>
        /// A TaskCompletionSource can be completed only once: after SetResult, SetException or
        /// SetCanceled its Task is final. Each new awaited SelectionSite result therefore needs a
        /// fresh source stored here, and code still awaiting the old Task never sees the
        /// replacement.
        /// </summary>
        internal static TaskCompletionSource<MemoryLoader.SelectionSite> currentWrapper;
    }

    internal sealed class LineCollection
    {
        internal static Microsoft.Data.Sqlite.SqliteCommand currentWrapper;
    }

    internal sealed class LineScope
    {
        internal static SymbolHelper currentWrapper;
    }

    internal sealed class MemoryAttributeStreamSettings
    {
        internal static SMTPSetupException currentWrapper;
    }

    public delegate void MemoryEditor(Microsoft.Data.Sqlite.SqliteConnection connection);

    internal sealed class MemoryFactory
    {
        internal static ViewDictionary currentWrapper;
    }

    /// <summary>
    /// MemoryManager returns bool, and invoking a combined instance returns only the last handler's
    /// value. With two handlers answering true then false, the caller sees false and the first
    /// answer is lost.
    /// </summary>
    public delegate bool MemoryManager(IHost host, string collectorID);

    internal sealed class MemorySerializerStreamSettings
    {
        internal static FileInfo currentWrapper;
    }

    internal sealed class MemoryTypeStreamSettings
    {
        internal static SendEmail currentWrapper;
    }

    internal sealed class MenuInvoker
    {
        /// <summary>
        /// A System.Threading.Timer that nothing references can be garbage-collected and stop
        /// firing; keeping it in this static field keeps it reachable until the field is cleared.
        /// </summary>
        internal static System.Threading.Timer currentWrapper;
    }

    internal sealed class MenuItemInfoStreamSettings
    {
        internal static List<Exception> currentWrapper;
    }

    internal sealed class MenuItemLoaderStreamSettings
    {
        internal static Dictionary<int, FunctionDesigner> currentWrapper;
    }

    internal sealed class MenuLoader
    {
        internal static FunctionDesigner currentWrapper;
    }

    internal sealed class MenuStackStreamSettings
    {
        internal static System.Net.WebSockets.WebSocketReceiveResult currentWrapper;
    }

    internal sealed class MethodSerializer
    {
        internal static ICSharpCode.SharpZipLib.Zip.ZipFile currentWrapper;
    }

    internal sealed class MethodSetStreamSettings
    {
        internal static WPF.SummaryWindow currentWrapper;
    }

    public delegate void MethodSite();

    internal sealed class MethodTypeStreamSettings
    {
        internal static ClientSentinelInfo[] currentWrapper;
    }

    internal sealed class NodeSiteStreamSettings
    {
        internal static System.Threading.Tasks.Dataflow.BufferBlock<SsdpRadar.SsdpDevice> currentWrapper;
    }

    internal sealed class NodeTokenStreamSettings
    {
        internal static ExceptionBundle currentWrapper;
    }

    internal sealed class NodeTreeStreamSettings
    {
        internal static VectorCollection currentWrapper;
    }

    internal sealed class OutlineScopeStreamSettings
    {
        internal static ImageType currentWrapper;
    }

    internal sealed class OutlineSet
    {
        internal static RouteHosts currentWrapper;
    }

    internal sealed class OutlineSiteStreamSettings
    {
        /// <summary>
        /// An IEnumerator keeps its own position, so every reader of this shared slot advances the
        /// same cursor; MoveNext must return true before Current is read.
        /// </summary>
        internal static System.Collections.Generic.IEnumerator<SolutionTree> currentWrapper;
    }

    internal sealed class PackageTokenStreamSettings
    {
        internal static ICollectorSessionData currentWrapper;
    }

    internal sealed class PageConverterStreamSettings
    {
        internal static Topshelf.HostControl currentWrapper;
    }

    internal sealed class PageEventArgsStreamSettings
    {
        internal static ConfigSet currentWrapper;
    }

    internal sealed class PageFactory
    {
        internal static MetaUI.Trait currentWrapper;
    }

    internal sealed class PaneQueueStreamSettings
    {
        internal static System.IO.StreamWriter currentWrapper;
    }

    internal sealed class PartitionInfoStreamSettings
    {
        internal static ILicense currentWrapper;
    }

    public delegate void PartitionQueue(INextTraceStartedEventArgs args);

    internal sealed class PathStream
    {
        /// <summary>
        /// A CancellationTokenSource signals cancellation only once, and tokens taken from it stay
        /// cancelled afterwards, so restartable work needs a new source stored in this slot.
        /// </summary>
        internal static System.Threading.CancellationTokenSource currentWrapper;
    }

    internal sealed class PathTreeStreamSettings
    {
        internal static System.Net.WebSockets.WebSocket currentWrapper;
    }

    internal sealed class PcitureStackStreamSettings
    {
        internal static System.Windows.Controls.Grid currentWrapper;
    }

    internal sealed class PluginEditorStreamSettings
    {
        internal static System.IO.FileStream currentWrapper;
    }

    internal sealed class PluginFactory
    {
        internal static System.Windows.Controls.TextBlock currentWrapper;
    }

    internal sealed class PluginHelper
    {
        internal static DirectoryQueue currentWrapper;
    }

    public delegate void PluginOptions(IAggregationProcessState args);

    internal sealed class ProcessLayout
    {
        internal static BitmapQueue currentWrapper;
    }

    internal sealed class ProcessManager
    {
        internal static IRouteHostStats currentWrapper;
    }

    internal sealed class ProcessOptionsStreamSettings
    {
        internal static ToolboxHelper[] currentWrapper;
    }

    internal sealed class ProcessServiceStreamSettings
    {
        internal static Task<System.Linq.ILookup<string, string>> currentWrapper;
    }

    /// <summary>
    /// ProjectInfo pairs IDisposable with one asynchronous operation. That operation takes a source
    /// and a target IPAddress, two single bytes, a count, a payload array and a CancellationToken,
    /// and yields a ConfigSet. Holders of an implementation are expected to call Dispose when done,
    /// per the IDisposable convention.
    /// </summary>
    internal interface ProjectInfo : IDisposable
    {
        Task<ConfigSet> ClearTextFile(System.Net.IPAddress sourceAddress, System.Net.IPAddress targetAddress, byte firstByte, byte secondByte, int count, byte[] payload, System.Threading.CancellationToken cancellationToken);
    }

    /// <summary>
    /// ProjectQueue is public, so implementations may come from outside this assembly. It pairs a
    /// method returning a byte array with one accepting a byte array, plus a read-only string
    /// property.
    /// </summary>
    public interface ProjectQueue
    {
        byte[] ClearTextFile();
        void CopyPciture(byte[] data);
        string EncryptionKey { get; }

    }

    internal sealed class ProjectStreamSettings
    {
        internal static System.Text.EncodingInfo[] currentWrapper;
    }

    public delegate void ReferenceTable(List<string> sessionIDs);

    internal sealed class ReferenceTypeStreamSettings
    {
        internal static Microsoft.Data.Sqlite.SqliteDataReader currentWrapper;
    }

    internal sealed class RegistryType
    {
        /// <summary>
        /// An Object slot accepts any reference or boxed value, so readers must cast it back, and a
        /// cast to the wrong type throws InvalidCastException.
        /// </summary>
        internal static Object currentWrapper;
    }

    public delegate void ResourceDesigner(ICollectorStatusEventArgs status);

    internal sealed class ResourceLoaderStreamSettings
    {
        internal static MemoryQueue currentWrapper;
    }

    public delegate void ResourceResolver(IMagnetoSentinelOnlineStatusChangedArgs args);

    internal sealed class ServerHelperStreamSettings
    {
        internal static List<Tuple<Seldevel.Alerts.Alert, WPF.LegacyMigrations.LegacyAlertSettings.Alert>> currentWrapper;
    }

    internal sealed class SolutionOptionsStreamSettings
    {
        internal static Task<ILicense> currentWrapper;
    }

    internal sealed class SolutionScope
    {
        internal static ActiproSoftware.Windows.Controls.Docking.Serialization.XmlDockSiteLayout currentWrapper;
    }

    internal sealed class SolutionSerializerStreamSettings
    {
        internal static List<Task<ActionScope>> currentWrapper;
    }

    internal sealed class SolutionStackStreamSettings
    {
        /// <summary>
        /// Each element is a separate Func&lt;string&gt; invoked on its own to produce a string;
        /// the array slot itself is null until assigned, so reading Length first throws
        /// NullReferenceException.
        /// </summary>
        internal static Func<string>[] currentWrapper;
    }

    public delegate void SolutionStream(ITraceEventArgs args);

    internal sealed class StoreDesignerStreamSettings
    {
        internal static FunctionService currentWrapper;
    }

    internal sealed class StoreHelperStreamSettings
    {
        internal static System.Net.NetworkInformation.UnicastIPAddressInformation[] currentWrapper;
    }

    internal sealed class StoreLayout
    {
        internal static DeploymentManager currentWrapper;
    }

    public delegate void StubConverter(ILicense license);

    internal sealed class StubEditor
    {
        internal static System.Windows.Media.Imaging.BitmapPalette currentWrapper;
    }

    internal sealed class StubHelperStreamSettings
    {
        internal static System.Diagnostics.Process currentWrapper;
    }

    internal sealed class StubQueueStreamSettings
    {
        internal static Object[] currentWrapper;
    }

    internal sealed class StubResolverStreamSettings
    {
        /// <summary>
        /// Like the SolutionTree enumerator slot, this IPAddress enumerator is one shared cursor,
        /// and once MoveNext returns false it yields nothing more without Reset.
        /// </summary>
        internal static IEnumerator<IPAddress> currentWrapper;
    }

    internal sealed class StubStack
    {
        internal static Dictionary<int, ClientLayout> currentWrapper;
    }

    internal sealed class SymbolInfo
    {
        internal static Remoting.WaitableMessageBase currentWrapper;
    }

    internal sealed class SymbolTreeStreamSettings
    {
        internal static Squad currentWrapper;
    }

    internal sealed class TemplateContext
    {
        internal static ProjectHelper currentWrapper;
    }

    public delegate void TextFileLayout(string message);

    internal sealed class TextFileScope
    {
        internal static Microsoft.AspNetCore.Hosting.IWebHost currentWrapper;
    }

    internal sealed class TextFileSettings
    {
        internal static IAggregationProcessState currentWrapper;
    }

    /// <summary>
    /// TextFileTable extends NGraphics.IImage, so an implementer must supply every IImage member as
    /// well as the two added here; Save writes to a Stream supplied by the caller rather than to a
    /// path.
    /// </summary>
    public interface TextFileTable : NGraphics.IImage
    {
        void EnableInterlacing(bool enable);

        void Save(Stream target);
    }

    public delegate void ToolbarEventArgs(ITargetHostChangedArgs args);

    internal sealed class ToolboxCollectionStreamSettings
    {
        internal static MemoryStream currentWrapper;
    }

    internal sealed class ToolboxInvoker
    {
        /// <summary>
        /// A SqliteConnection opened and kept in this static slot stays open until it is closed or
        /// disposed; commands and readers created from it work only while it is open.
        /// </summary>
        internal static Microsoft.Data.Sqlite.SqliteConnection currentWrapper;
    }

    internal sealed class TreeNodeContext
    {
        internal static TextFileProvider currentWrapper;
    }

    internal sealed class TreeNodeDesignerStreamSettings
    {
        internal static CollectorProxy currentWrapper;
    }

    internal sealed class TreeNodeLoader
    {
        internal static IHostEvents currentWrapper;
    }

    public delegate void TreeNodeOptions(IProgressChangedEventArgs args);

    /// <summary>
    /// The timeout parameter defaults to default(TimeSpan), which is TimeSpan.Zero. C# fills in an
    /// omitted optional argument at each call site, so a handler gets zero whenever the caller
    /// leaves it out and cannot tell that apart from an explicit zero.
    /// </summary>
    public delegate void VectorAttribute(System.Action action, TimeSpan timeout = default);

    internal sealed class VectorAttributeStreamSettings
    {
        internal static System.IO.Pipes.NamedPipeClientStream currentWrapper;
    }

    internal sealed class VectorDictionary
    {
        internal static IFormatProvider currentWrapper;
    }

    internal sealed class VectorScope
    {
        /// <summary>
        /// Action&lt;Exception&gt; takes the exception as its only input and returns nothing, so a
        /// callback stored here can observe or record a failure but cannot report a result back
        /// through this delegate.
        /// </summary>
        internal static Action<Exception> currentWrapper;
    }



    internal sealed class WindowEventArgsStreamSettings
    {
        internal static System.Net.Http.HttpClient currentWrapper;
    }

    internal sealed class WindowScope
    {
        internal static ICollector currentWrapper;
    }

    internal sealed class WindowSettingsStreamSettings
    {
        internal static ICollectorSessionData[] currentWrapper;
    }

    /// <summary>
    /// WindowSettings is generic in TItem and pairs a NotifyCollectionChangedAction with the
    /// affected items, the same two pieces NotifyCollectionChangedEventArgs carries; each closed
    /// form, such as WindowSettings&lt;string&gt;, is a distinct delegate type and does not convert
    /// to another.
    /// </summary>
    public delegate void WindowSettings<TItem>(NotifyCollectionChangedAction action, IList<TItem> items);

    /// <summary>
    /// XmlFileInvoker delivers an Exception together with a collectorID string, the same parameter
    /// name MemoryManager uses alongside an IHost.
    /// </summary>
    public delegate void XmlFileInvoker(Exception exception, string collectorID);

    internal sealed class XmlFileSettingsStreamSettings
    {
        /// <summary>
        /// WebClient implements IDisposable, so an instance stored here keeps its resources until
        /// it is disposed, and clearing the slot alone does not release them.
        /// </summary>
        internal static System.Net.WebClient currentWrapper;
    }
}
