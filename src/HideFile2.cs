/*
 * Most classes here are sealed holders, each with a single static field named queryPosition. Such
 * a field starts as null, or as default for its type, and keeps whatever was last stored, so every
 * caller in the process reads and replaces the same slot. Nothing shown locks these fields or
 * disposes the objects they hold. The rest are contracts with no bodies: a typed collection-change
 * delegate, a delegate marshaled as a stdcall native callback, a uint-backed enum, an interface
 * with one async method and a generic interface of connection callbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;
using System.Windows.Controls;
using System.Net;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ActionScopePackageStack
    {
        /// <summary>
        /// WebSocketReceiveResult carries MessageType, Count, EndOfMessage and CloseStatus, so
        /// keeping the last one lets later code check how the previous receive ended.
        /// </summary>
        internal static global::System.Net.WebSockets.WebSocketReceiveResult queryPosition;

    }

    internal sealed class ActionSerializerPackageStack
    {
        internal static global::System.Reflection.FieldInfo[] queryPosition;

    }

    internal sealed class ActivityQueuePackageStack
    {
        internal static OutlineSerializer queryPosition;

    }

    internal sealed class AspectInvokerPackageStack
    {
        internal static global::Microsoft.Data.Sqlite.SqliteCommand queryPosition;

    }

    internal sealed class AssistantCollectionPackageStack
    {
        /// <summary>
        /// Process is IDisposable. Overwriting or clearing this field does not dispose the previous
        /// instance, so whoever replaces the value must dispose the old one first.
        /// </summary>
        internal static global::System.Diagnostics.Process queryPosition;

    }

    internal sealed class AssistantPackageStack
    {
        /// <summary>
        /// A stored enumerator keeps its position between uses. Current is only meaningful after
        /// MoveNext has returned true, and the enumerator should be disposed once iteration is
        /// done.
        /// </summary>
        internal static global::System.Collections.Generic.IEnumerator<string> queryPosition;

    }

    internal sealed class BuilderLayoutPackageStack
    {
        internal static ContextSettings queryPosition;

    }

    internal sealed class CommandSetPackageStack
    {
        internal static PaneProvider.DataGridDeviceRow[] queryPosition;

    }

    internal sealed class CommandSitePackageStack
    {
        internal static ImageEditor queryPosition;

    }

    /// <summary>
    /// Handlers get the NotifyCollectionChangedAction together with the affected items as a typed
    /// IList&lt;T&gt;, so they can react to Add, Remove, Replace, Move or Reset without casting the
    /// untyped lists of NotifyCollectionChangedEventArgs.
    /// </summary>
    public delegate void ComponentToken<T>(System.Collections.Specialized.NotifyCollectionChangedAction action, global::System.Collections.Generic.IList<T> items);

    public interface ConfigConverter
    {
        /// <summary>
        /// Implementers report a failure through the returned task, so callers see exceptions when
        /// they await it, not when they call the method.
        /// </summary>
        global::System.Threading.Tasks.Task<DialogCollection> HideFile(RegistryLayout layout);

    }

    internal sealed class ConfigSettingsPackageStack
    {
        internal static ToolboxDictionary queryPosition;

    }

    internal sealed class ConfigTreePackageStack
    {
        internal static global::System.Collections.Generic.IEnumerator<global::System.Exception> queryPosition;

    }

    internal sealed class ConnectionConverterPackageStack
    {
        internal static global::System.Collections.ObjectModel.ReadOnlyCollection<Assistant> queryPosition;

    }

    internal sealed class ConnectionSetPackageStack
    {
        /// <summary>
        /// A TPL Dataflow BufferBlock hands items to consumers in the order they were posted.
        /// Holding it in a static field lets producers posting SsdpDevice items and consumers
        /// calling ReceiveAsync share one queue.
        /// </summary>
        internal static global::System.Threading.Tasks.Dataflow.BufferBlock<global::SsdpRadar.SsdpDevice> queryPosition;

    }

    internal sealed class ContextScopePackageStack
    {
        internal static global::System.Threading.Tasks.Dataflow.BufferBlock<XmlFileToken> queryPosition;

    }

    internal sealed class ControlConverterPackageStack
    {
        internal static global::ActiproSoftware.Text.Lexing.Implementation.LexicalScopeBase queryPosition;

    }

    internal sealed class ControlScopePackageStack
    {
        internal static FormCollection queryPosition;

    }

    internal sealed class DatabaseCollection
    {
        internal static FunctionSerializer queryPosition;

    }

    /// <summary>
    /// The attribute marshals instances of this delegate as stdcall function pointers. The delegate
    /// object must stay reachable for as long as native code may call back, or the garbage
    /// collector can reclaim it. nint gives a pointer-sized argument on both 32-bit and 64-bit
    /// processes.
    /// </summary>
    [global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
    internal delegate void DatabaseEditor(uint apcContext, nint ioStatusBlock, uint reserved);

    internal sealed class DatabaseEditorPackageStack
    {
        internal static global::Seldevel.Controller.ClientSentinelInfo queryPosition;

    }

    internal sealed class DatabaseHelperPackageStack
    {
        internal static global::System.Collections.Generic.IEnumerator<global::Seldevel.Alerts.Actions.SendEmail.TemplateVariableNode> queryPosition;

    }

    internal sealed class DatabaseSettingsPackageStack
    {
        internal static DialogDictionary queryPosition;

    }

    internal sealed class DatabaseSitePackageStack
    {
        internal static global::System.Threading.Tasks.Task<global::System.Linq.ILookup<string, string>> queryPosition;

    }

    internal sealed class DatabaseTokenPackageStack
    {
        internal static global::System.Collections.Generic.IEnumerator<AddinEventArgs.ProjectEventArgs> queryPosition;

    }

    internal sealed class DeploymentAttributePackageStack
    {
        internal static global::System.Windows.Controls.Grid queryPosition;

    }

    internal sealed class DeploymentFactoryPackageStack
    {
        internal static global::System.Windows.DependencyObject queryPosition;

    }

    internal sealed class DeviceHelperPackageStack
    {
        internal static ImageQueue[] queryPosition;

    }

    internal sealed class DeviceInfoPackageStack
    {
        internal static SymbolAttribute queryPosition;

    }

    internal sealed class DeviceServicePackageStack
    {
        internal static MailKit.ITransferProgress queryPosition;

    }

    public interface DeviceStack<TConnection>
    where TConnection : global::System.Data.IDbConnection
    {
        /// <summary>
        /// Passing false to ObsoleteAttribute turns each call into a compiler warning, not an
        /// error, so existing callers still build.
        /// </summary>
        [global::System.ObsoleteAttribute("For legacy code only. We should be returning a value immediately from a read, not manipulating state while the connection is open.", false)]
        void HideFile(global::System.Action<TConnection> action);

        /// <summary>
        /// The constraint means implementers hand the callback a connection typed as TConnection,
        /// an IDbConnection. The Action overload returns nothing, while the Func overload below
        /// returns whatever the callback produces.
        /// </summary>
        void ClearActivator(global::System.Action<TConnection> action);

        T0 ClearActivator<T0>(global::System.Func<TConnection, T0> func);

        /// <summary>
        /// The same Action/Func pair as ClearActivator, so overload resolution picks the Func form
        /// when the lambda returns a value.
        /// </summary>
        T0 AttachProject<T0>(global::System.Func<TConnection, T0> func);

        void AttachProject(global::System.Action<TConnection> action);
    }

    internal sealed class DialogAttributePackageStack
    {
        /// <summary>
        /// Dictionary is not safe for concurrent writes, so a static instance written from several
        /// threads needs outside locking.
        /// </summary>
        internal static global::System.Collections.Generic.Dictionary<int, ConnectionContext> queryPosition;

    }

    internal sealed class DirectoryEditorPackageStack
    {
        internal static global::MacAddressVendorLookup.MacVendorBinaryReader queryPosition;

    }

    internal sealed class DiskSetPackageStack
    {
        internal static global::Seldevel.Controller.MagHubClientSettings queryPosition;

    }

    internal sealed class DiskStreamPackageStack
    {
        internal static global::Seldevel.Persistence.Squad queryPosition;

    }

    internal sealed class DiskTokenPackageStack
    {
        /// <summary>
        /// An AggregateException can nest further AggregateExceptions; Flatten collapses them into
        /// one level of inner exceptions.
        /// </summary>
        internal static global::System.AggregateException queryPosition;

    }

    /// <summary>
    /// The values share bits. 192 is 128 plus 64, and 258 is 256 plus 2, so a bitwise test against
    /// 128 also matches currentAddress.
    /// </summary>
    internal enum DockingPaneInfo : uint
    {
        queryPosition = 128u,
        currentAddress = 192u,
        /// <summary>
        /// Zero is also default(DockingPaneInfo), so a field of this enum type that was never
        /// assigned reads as lastNode.
        /// </summary>
        lastNode = 0u,
        currentOptions = 258u,
        /// <summary>
        /// uint.MaxValue is 4294967295 with all 32 bits set, so a bitwise AND with it keeps every
        /// bit of any other member.
        /// </summary>
        rootContainer = uint.MaxValue,
    }

    internal sealed class DockingPaneInfoPackageStack
    {
        internal static global::MailKit.Net.Smtp.SmtpClient queryPosition;

    }

    internal sealed class DockingPaneTokenPackageStack
    {
        internal static global::NGraphics.ImageSourceImage queryPosition;

    }

    internal sealed class DomainServicePackageStack
    {
        internal static global::System.Collections.Generic.List<Assistant> queryPosition;

    }

    internal sealed class EditorInfoPackageStack
    {
        internal static global::Seldevel.Persistence.ISessionSnapshot[] queryPosition;

    }

    internal sealed class EditorSettingsPackageStack
    {
        internal static global::IxdaRex.WPF.WpfScreenshot queryPosition;

    }

    internal sealed class FileEditorPackageStack
    {
        internal static global::System.Threading.Tasks.Task<global::Seldevel.Licensing.ILicense> queryPosition;

    }

    internal sealed class FileEventArgsPackageStack
    {
        internal static PackageLayout queryPosition;

    }

    internal sealed class FileSettings
    {
        internal static Remoting.EventHandlers queryPosition;

    }

    internal sealed class FormManagerPackageStack
    {
        /// <summary>
        /// JObject is mutable. Every reader of this field sees changes that any other code makes to
        /// the shared instance.
        /// </summary>
        internal static JObject queryPosition;

    }

    internal sealed class FormResolverPackageStack
    {
        internal static global::System.Collections.Generic.List<global::System.Tuple<Seldevel.Alerts.Alert, global::IxdaRex.WPF.LegacyMigrations.LegacyAlertSettings.Alert>> queryPosition;

    }

    internal sealed class FormSitePackageStack
    {
        internal static global::Topshelf.HostControl queryPosition;

    }

    internal sealed class FunctionManagerPackageStack
    {
        internal static global::System.Text.EncodingInfo[] queryPosition;

    }

    internal sealed class FunctionSettingsPackageStack
    {
        internal static global::System.Collections.Generic.IEnumerator<NodeTable> queryPosition;

    }

    internal sealed class FunctionTreePackageStack
    {
        internal static ConnectionContext[] queryPosition;

    }

    internal sealed class IconContextPackageStack
    {
        internal static global::System.IO.FileInfo queryPosition;

    }

    internal sealed class IconDictionaryPackageStack
    {
        /// <summary>
        /// A WebClient supports one operation at a time, so concurrent calls through this one
        /// shared instance throw NotSupportedException.
        /// </summary>
        internal static global::System.Net.WebClient queryPosition;

    }

    internal sealed class ImageQueuePackageStack
    {
        internal static global::Jint.Engine queryPosition;

    }

    internal sealed class LineInvokerPackageStack
    {
        internal static global::System.Collections.Generic.List<global::System.Exception> queryPosition;

    }

    internal sealed class LineLayoutPackageStack
    {
        internal static ViewAttribute queryPosition;

    }

    internal sealed class LineStackPackageStack
    {
        /// <summary>
        /// HttpClient is built for reuse across many requests, so a single stored instance can
        /// serve concurrent calls, unlike WebClient above.
        /// </summary>
        internal static global::System.Net.Http.HttpClient queryPosition;

    }

    internal sealed class LineTreePackageStack
    {
        internal static global::NGraphics.DrawingVisualImageCanvas queryPosition;

    }

    internal sealed class MethodSettingsPackageStack
    {
        internal static global::System.Collections.Generic.IEnumerator<IPAddress> queryPosition;

    }

    internal sealed class NetworkOptionsPackageStack
    {
        internal static object[] queryPosition;

    }

    internal sealed class NetworkQueuePackageStack
    {
        internal static global::Seldevel.ExceptionManagement.ExceptionBundle queryPosition;

    }

    internal sealed class NetworkScopePackageStack
    {
        /// <summary>
        /// A data reader moves forward only. Once Read has moved past a row, that row cannot be
        /// revisited through this field.
        /// </summary>
        internal static global::Microsoft.Data.Sqlite.SqliteDataReader queryPosition;

    }

    internal sealed class NetworkSetPackageStack
    {
        internal static global::System.Collections.Generic.IEnumerator<TemplateQueue> queryPosition;

    }

    internal sealed class NetworkTokenPackageStack
    {
        internal static global::System.Collections.Generic.IEnumerator<StubLoader> queryPosition;

    }

    internal sealed class OutlineListPackageStack
    {
        /// <summary>
        /// System.Net.WebSockets allows only one outstanding send and one outstanding receive at a
        /// time on a socket, so users of this shared field must not overlap ReceiveAsync calls.
        /// </summary>
        internal static global::System.Net.WebSockets.WebSocket queryPosition;

    }

    internal sealed class PackageLayoutPackageStack
    {
        internal static global::MagHubShared.SessionSyncState.MagnetoSessionSyncState[] queryPosition;

    }

    internal sealed class PackagePackageStack
    {
        internal static DirectoryCollection queryPosition;

    }

    internal sealed class PageListPackageStack
    {
        internal static global::IxdaRex.WPF.SessionManagement.SessionModel queryPosition;

    }

    internal sealed class PartitionPackageStack
    {
        internal static global::Seldevel.Controller.SentinelInfoWithSessionCounts queryPosition;

    }

    internal sealed class PathProviderPackageStack
    {
        /// <summary>
        /// List&lt;T&gt; is not thread-safe, so tasks should be added from one thread before the
        /// list is passed to Task.WhenAll.
        /// </summary>
        internal static global::System.Collections.Generic.List<global::System.Threading.Tasks.Task<BookmarkScope>> queryPosition;

    }

    internal sealed class PathSitePackageStack
    {
        internal static MenuItemCollection queryPosition;

    }

    internal sealed class PcitureConverterPackageStack
    {
        internal static global::Seldevel.Licensing.ILicense queryPosition;

    }

    internal sealed class PcitureEditorPackageStack
    {
        internal static XmlFileToken queryPosition;

    }

    internal sealed class PcitureHelperPackageStack
    {
        internal static global::Seldevel.Controller.ClientSentinelInfo[] queryPosition;

    }

    internal sealed class PluginEventArgsPackageStack
    {
        internal static global::System.IO.StreamWriter queryPosition;

    }

    internal sealed class ProcessLayoutPackageStack
    {
        /// <summary>
        /// A NamedPipeClientStream must have completed Connect or ConnectAsync before it can be
        /// read from or written to.
        /// </summary>
        internal static global::System.IO.Pipes.NamedPipeClientStream queryPosition;

    }

    internal sealed class ProcessResolverPackageStack
    {
        internal static BookmarkScope queryPosition;

    }

    internal sealed class ProcessSerializerPackageStack
    {
        internal static global::System.Collections.Generic.IEnumerator<global::IxdaRex.WPF.SessionManagement.SessionModel> queryPosition;

    }

    internal sealed class ProjectEditorPackageStack
    {
        internal static DeploymentManager queryPosition;

    }

    internal sealed class ProjectServicePackageStack
    {
        internal static global::System.Net.NetworkInformation.NetworkInterface[] queryPosition;

    }

    internal sealed class QueueScopePackageStack
    {
        internal static PaneProvider queryPosition;

    }

    internal sealed class ReferenceLayoutPackageStack
    {
        internal static global::System.Net.NetworkInformation.UnicastIPAddressInformation[] queryPosition;

    }

    internal sealed class ReferenceQueuePackageStack
    {
        internal static global::Seldevel.Controller.ICollectorSessionData[] queryPosition;

    }

    internal sealed class ResourceContextPackageStack
    {
        internal static ResourceContext queryPosition;

    }

    internal sealed class ResourceConverterPackageStack
    {
        internal static global::System.Collections.Generic.IEnumerator<global::MagHubShared.Messaging.Messages.SentinelMessages.BatchUpdateMessage> queryPosition;

    }

    internal sealed class ResourceQueuePackageStack
    {
        internal static global::Seldevel.PacketGenerator.PacketInformation[] queryPosition;

    }

    internal sealed class ResourceResolverPackageStack
    {
        /// <summary>
        /// An IEnumerable may be lazy, so each enumeration can rerun the query behind it;
        /// materialize it with ToList if it must be read more than once.
        /// </summary>
        internal static global::System.Collections.Generic.IEnumerable<global::Seldevel.Alerts.SmtpAttachment> queryPosition;

    }

    internal sealed class SelectionDictionaryPackageStack
    {
        internal static global::ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor queryPosition;

    }

    internal sealed class SelectionEditorPackageStack
    {
        /// <summary>
        /// Each element produces its string only when invoked. A slot left null throws
        /// NullReferenceException when called.
        /// </summary>
        internal static global::System.Func<string>[] queryPosition;

    }
}
