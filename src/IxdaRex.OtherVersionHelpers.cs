/*
 * Provides small static conversion, allocation and reset routines, plus static storage slots,
 * inside the IxdaRex namespace; every sealed class holds exactly one member, either a SplitSymbol
 * method or a field named wrapperCount. The methods follow a few shapes. Some allocate a typed
 * array of a requested length. Some convert an object either by a hard cast that throws or by an
 * as-conversion that yields null. Others reset an awaiter, enumerator or nullable passed by ref to
 * its default, return an array's Length as nuint, or return the RuntimeTypeHandle of a fixed type.
 * The methods touch no shared state and need no call order, while the static fields keep whatever
 * was last assigned. A struct, two enums, three interfaces and four delegate types sit among the
 * fields.
 */
using System;
using System.Data;
namespace IxdaRex
{
	internal sealed class PaneCollectionVectorSettings
	{
		/// <summary>
		/// Writes default into the caller's variable through the ref, so that variable ends up
		/// holding an awaiter wrapping no task. The other ref-taking SplitSymbol methods below
		/// repeat this reset for their own awaiter, enumerator or nullable types.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<OutlineStream> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<OutlineStream>);
		}
	}
	internal sealed class PaneEventArgsVectorSettings
	{
		/// <summary>
		/// Allocates a fresh array of wrapperCount elements, each holding the element type's
		/// default. A count of zero yields an empty array, and a negative count makes the runtime
		/// throw OverflowException before anything is returned.
		/// </summary>
		internal static MagHubShared.Messaging.Messages.SentinelMessages.HostMessageData[] SplitSymbol(int wrapperCount)
		{
			return new MagHubShared.Messaging.Messages.SentinelMessages.HostMessageData[wrapperCount];
		}
	}
	internal sealed class PaneTypeVectorSettings
	{
		/// <summary>
		/// Same allocation rule as above: SplitSymbol(4) returns four default entries, and a
		/// negative count throws OverflowException.
		/// </summary>
		internal static AssistantLoader[] SplitSymbol(int wrapperCount)
		{
			return new AssistantLoader[wrapperCount];
		}
	}
	internal sealed class PathDesignerVectorSettings
	{
		/// <summary>
		/// Resets the caller's TaskAwaiter&lt;EditorOptions&gt; to default through the ref
		/// parameter.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<EditorOptions> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<EditorOptions>);
		}
	}
	internal sealed class PathEditorVectorSettings
	{
		/// <summary>
		/// A hard cast: an object whose runtime type is not TreeNodeSerializer makes this throw
		/// InvalidCastException. The as-based methods further on return null in that case instead.
		/// </summary>
		internal static TreeNodeSerializer SplitSymbol(object wrapperCount)
		{
			return (TreeNodeSerializer)wrapperCount;
		}
	}
	internal sealed class PcitureLayoutVectorSettings
	{
		/// <summary>
		/// Resets a ConfiguredTaskAwaiter, the awaiter produced by ConfigureAwait on a
		/// Task&lt;FileCollection&gt;, to its default value through the ref.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.ConfiguredTaskAwaitable<FileCollection>.ConfiguredTaskAwaiter wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.ConfiguredTaskAwaitable<FileCollection>.ConfiguredTaskAwaiter);
		}
	}
	internal sealed class PcitureSetVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a WebSocketReceiveResult task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<System.Net.WebSockets.WebSocketReceiveResult> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<System.Net.WebSockets.WebSocketReceiveResult>);
		}
	}
	internal sealed class PcitureStackVectorSettings
	{
		/// <summary>
		/// Takes the handle straight from typeof, so no DataGridCell instance is created.
		/// Type.GetTypeFromHandle turns the handle back into the Type.
		/// </summary>
		internal static System.RuntimeTypeHandle SplitSymbol()
		{
			return typeof(System.Windows.Controls.DataGridCell).TypeHandle;
		}
	}
	internal sealed class PcitureStream
	{
		/// <summary>
		/// The new entries each equal DateTime.MinValue, which is default(DateTime), until they are
		/// assigned.
		/// </summary>
		internal static System.DateTime[] SplitSymbol(int wrapperCount)
		{
			return new System.DateTime[wrapperCount];
		}
	}
	internal sealed class PluginLoaderVectorSettings
	{
		/// <summary>
		/// Length is a non-negative int, so the widening to nuint keeps its value: an array of 5
		/// gives 5. A null array throws NullReferenceException when Length is read.
		/// </summary>
		internal static nuint SplitSymbol(AssistantLoader[] wrapperCount)
		{
			return (nuint)wrapperCount.Length;
		}
	}
	internal sealed class PluginProvider
	{
		/// <summary>
		/// Relies on the implicit StringValues-to-string conversion. No values gives null, one
		/// value gives that value, and several are joined with commas, so values "a" and "b" come
		/// back as "a,b".
		/// </summary>
		internal static string SplitSymbol(Microsoft.Extensions.Primitives.StringValues wrapperCount)
		{
			return wrapperCount;
		}
	}
	internal sealed class PluginResolver
	{
		/// <summary>
		/// Every element of the new short array starts at 0, and a negative count throws
		/// OverflowException.
		/// </summary>
		internal static short[] SplitSymbol(int wrapperCount)
		{
			return new short[wrapperCount];
		}
	}
	internal sealed class ProcessQueueVectorSettings
	{
		/// <summary>
		/// Returns null both for null input and for any object that is not a WebException, so
		/// callers have to check the result before using it.
		/// </summary>
		internal static System.Net.WebException SplitSymbol(object wrapperCount)
		{
			return wrapperCount as System.Net.WebException;
		}
	}
	internal sealed class ProcessStream
	{
		/// <summary>
		/// Yields the object as a ServiceNotFoundException when its runtime type matches, and null
		/// otherwise.
		/// </summary>
		internal static Remoting.ServiceNotFoundException SplitSymbol(object wrapperCount)
		{
			return wrapperCount as Remoting.ServiceNotFoundException;
		}
	}
	internal sealed class ProjectDictionaryVectorSettings
	{
		/// <summary>
		/// Throws InvalidCastException when the object is not a NetworkConverter.
		/// </summary>
		internal static NetworkConverter SplitSymbol(object wrapperCount)
		{
			return (NetworkConverter)wrapperCount;
		}
	}
	internal sealed class ProjectLoaderVectorSettings
	{
		/// <summary>
		/// Only an actual Uri instance passes. A string holding an address text is not a Uri, so it
		/// comes back as null and is not parsed.
		/// </summary>
		internal static Uri SplitSymbol(object wrapperCount)
		{
			return wrapperCount as Uri;
		}
	}
	internal sealed class ProjectScopeVectorSettings
	{
		/// <summary>
		/// Widens the array's Length to nuint, so an empty TraceWindow array gives 0.
		/// </summary>
		internal static nuint SplitSymbol(global::IxdaRex.WPF.TraceWindow[] wrapperCount)
		{
			return (nuint)wrapperCount.Length;
		}
	}
	internal sealed class QueueContext
	{
		/// <summary>
		/// Delegate types are distinct even when their signatures match. A custom delegate taking
		/// SessionPersistenceMode therefore fails this cast with InvalidCastException, and only an
		/// Action&lt;SessionPersistenceMode&gt; succeeds.
		/// </summary>
		internal static Action<Seldevel.Persistence.SessionPersistenceMode> SplitSymbol(object wrapperCount)
		{
			return (Action<Seldevel.Persistence.SessionPersistenceMode>)wrapperCount;
		}
	}
	internal sealed class QueueFactoryVectorSettings
	{
		/// <summary>
		/// Hard cast to StreamSerializer, which throws on a mismatched runtime type.
		/// </summary>
		internal static StreamSerializer SplitSymbol(object wrapperCount)
		{
			return (StreamSerializer)wrapperCount;
		}
	}
	internal sealed class ReferenceDesignerVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a SentinelInfoWithSessionCounts task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.SentinelInfoWithSessionCounts> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Controller.SentinelInfoWithSessionCounts>);
		}
	}
	internal sealed class ReferenceEventArgsVectorSettings
	{
		/// <summary>
		/// The array's entries start as null Task&lt;string&gt; references, so each slot must be
		/// filled before it is awaited.
		/// </summary>
		internal static System.Threading.Tasks.Task<string>[] SplitSymbol(int wrapperCount)
		{
			return new System.Threading.Tasks.Task<string>[wrapperCount];
		}
	}
	internal sealed class ReferenceInvoker
	{
		/// <summary>
		/// Hard cast to QueueHelper, which throws InvalidCastException on mismatch.
		/// </summary>
		internal static QueueHelper SplitSymbol(object wrapperCount)
		{
			return (QueueHelper)wrapperCount;
		}
	}
	internal sealed class ReferenceResolver
	{
		/// <summary>
		/// Sets the nullable to null, so HasValue becomes false. This is distinct from holding
		/// Guid.Empty.
		/// </summary>
		internal static void SplitSymbol(ref Guid? wrapperCount)
		{
			wrapperCount = default(Guid?);
		}
	}
	internal sealed class ReferenceScopeVectorSettings
	{
		/// <summary>
		/// Widens the Length of a DeviceInfoColumnType array to nuint.
		/// </summary>
		internal static nuint SplitSymbol(Seldevel.NetworkDiscovery.DeviceInfoColumnType[] wrapperCount)
		{
			return (nuint)wrapperCount.Length;
		}
	}
	internal sealed class RegistryCollectionVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a WpfScreenshot task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<global::IxdaRex.WPF.WpfScreenshot> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<global::IxdaRex.WPF.WpfScreenshot>);
		}
	}
	internal sealed class RegistryContext
	{
		/// <summary>
		/// The target is an interface, so the cast succeeds for any object whose class implements
		/// IHtmlSelectElement and throws for everything else.
		/// </summary>
		internal static AngleSharp.Html.Dom.IHtmlSelectElement SplitSymbol(object wrapperCount)
		{
			return (AngleSharp.Html.Dom.IHtmlSelectElement)wrapperCount;
		}
	}
	internal sealed class RegistryManagerVectorSettings
	{
		/// <summary>
		/// Hard cast to AddinType, which throws InvalidCastException when the runtime type differs.
		/// </summary>
		internal static AddinType SplitSymbol(object wrapperCount)
		{
			return (AddinType)wrapperCount;
		}
	}
	internal sealed class RegistryOptions
	{
		/// <summary>
		/// Succeeds only for an Action&lt;ServerDictionary&gt; instance, since a delegate of any
		/// other type with the same signature is rejected.
		/// </summary>
		internal static Action<ServerDictionary> SplitSymbol(object wrapperCount)
		{
			return (Action<ServerDictionary>)wrapperCount;
		}
	}
	internal sealed class ResourceQueueVectorSettings
	{
		/// <summary>
		/// Returns null instead of throwing when the object is not a SummaryWindowDetails.
		/// </summary>
		internal static Seldevel.ViewModel.SummaryWindowDetails SplitSymbol(object wrapperCount)
		{
			return wrapperCount as Seldevel.ViewModel.SummaryWindowDetails;
		}
	}
	internal sealed class ResourceTreeVectorSettings
	{
		/// <summary>
		/// Returns null instead of throwing when the object is not a ToolboxInfo.
		/// </summary>
		internal static ToolboxInfo SplitSymbol(object wrapperCount)
		{
			return wrapperCount as ToolboxInfo;
		}
	}
	internal sealed class SelectionFactoryVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for an HttpResponseMessage task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<System.Net.Http.HttpResponseMessage> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<System.Net.Http.HttpResponseMessage>);
		}
	}
	internal sealed class SelectionInvoker
	{
		/// <summary>
		/// Instances of classes derived from RangeControlHtmlElement also pass the as-conversion,
		/// and unrelated objects give null.
		/// </summary>
		internal static Seldevel.ScriptedDOMPage.RangeControlHtmlElement SplitSymbol(object wrapperCount)
		{
			return wrapperCount as Seldevel.ScriptedDOMPage.RangeControlHtmlElement;
		}
	}
	internal sealed class SelectionSettingsVectorSettings
	{
		/// <summary>
		/// Widens the Length of a ToolboxScope array to nuint.
		/// </summary>
		internal static nuint SplitSymbol(DialogTree.ToolboxScope[] wrapperCount)
		{
			return (nuint)wrapperCount.Length;
		}
	}
	internal sealed class ServerCollection
	{
		/// <summary>
		/// Throws InvalidCastException when the object is not a DeviceInvoker.
		/// </summary>
		internal static DeviceInvoker SplitSymbol(object wrapperCount)
		{
			return (DeviceInvoker)wrapperCount;
		}
	}
	internal sealed class ServerHelperVectorSettings
	{
		/// <summary>
		/// Allocates a FileProvider array whose slots hold default values until assigned.
		/// </summary>
		internal static FileProvider[] SplitSymbol(int wrapperCount)
		{
			return new FileProvider[wrapperCount];
		}
	}
	internal sealed class ServerLayoutVectorSettings
	{
		/// <summary>
		/// Resets a List&lt;FileCollection&gt;.Enumerator struct to default. After this the
		/// enumerator is not attached to any list.
		/// </summary>
		internal static void SplitSymbol(ref System.Collections.Generic.List<FileCollection>.Enumerator wrapperCount)
		{
			wrapperCount = default(System.Collections.Generic.List<FileCollection>.Enumerator);
		}
	}
	internal sealed class ServerManager
	{
		/// <summary>
		/// The return type EventHandler and the global-qualified cast target name the same
		/// System.EventHandler type, so no further conversion happens.
		/// </summary>
		internal static EventHandler SplitSymbol(object wrapperCount)
		{
			return (global::System.EventHandler)wrapperCount;
		}
	}
	internal sealed class ServerResolverVectorSettings
	{
		/// <summary>
		/// Allocates an AlertLogEntryModel array of the requested length, and a negative length
		/// throws OverflowException.
		/// </summary>
		internal static global::IxdaRex.WPF.Alerts.AlertLogEntryModel[] SplitSymbol(int wrapperCount)
		{
			return new global::IxdaRex.WPF.Alerts.AlertLogEntryModel[wrapperCount];
		}
	}
	internal sealed class SolutionDictionary
	{
		/// <summary>
		/// Hard cast to System.Windows.Style, for example a value read from a resource lookup. A
		/// non-Style object throws InvalidCastException.
		/// </summary>
		internal static System.Windows.Style SplitSymbol(object wrapperCount)
		{
			return (System.Windows.Style)wrapperCount;
		}
	}
	internal sealed class SolutionEditorVectorSettings
	{
		/// <summary>
		/// Throws InvalidCastException when the object is not a SolutionContext.
		/// </summary>
		internal static SolutionContext SplitSymbol(object wrapperCount)
		{
			return (SolutionContext)wrapperCount;
		}
	}
	internal sealed class SolutionTreeVectorSettings
	{
		/// <summary>
		/// Yields null for anything that is not a DataGridRow, including other DataGrid parts such
		/// as a DataGridCell.
		/// </summary>
		internal static System.Windows.Controls.DataGridRow SplitSymbol(object wrapperCount)
		{
			return wrapperCount as System.Windows.Controls.DataGridRow;
		}
	}
	internal sealed class StoreCollectionVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a HandshakeResponse task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<Remoting.HandshakeResponse> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<Remoting.HandshakeResponse>);
		}
	}
	internal sealed class StoreHelperVectorSettings
	{
		/// <summary>
		/// Demands the concrete List&lt;string&gt;. A string[] or another IList&lt;string&gt;
		/// implementation throws InvalidCastException even though it holds strings.
		/// </summary>
		internal static System.Collections.Generic.List<string> SplitSymbol(object wrapperCount)
		{
			return (System.Collections.Generic.List<string>)wrapperCount;
		}
	}
	internal sealed class StoreLayoutVectorSettings
	{
		/// <summary>
		/// The global-qualified array type here is the same as the declared return type, so the new
		/// array is returned unchanged.
		/// </summary>
		internal static Seldevel.NetworkDiscovery.DeviceInfoColumnType[] SplitSymbol(int wrapperCount)
		{
			return new global::Seldevel.NetworkDiscovery.DeviceInfoColumnType[wrapperCount];
		}
	}
	internal sealed class StoreSiteVectorSettings
	{
		/// <summary>
		/// Yields the object as an IPAddress or null. A string containing an address is not parsed
		/// and gives null.
		/// </summary>
		internal static global::System.Net.IPAddress SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::System.Net.IPAddress;
		}
	}
	internal sealed class StoreStreamVectorSettings
	{
		/// <summary>
		/// Widens the Length of a NetworkInterface array to nuint, so an empty array gives 0.
		/// </summary>
		internal static nuint SplitSymbol(System.Net.NetworkInformation.NetworkInterface[] wrapperCount)
		{
			return (nuint)wrapperCount.Length;
		}
	}
	internal sealed class StreamDesignerVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a DockingPaneType task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<DockingPaneType> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<DockingPaneType>);
		}
	}
	internal sealed class StreamEditorVectorSettings
	{
		/// <summary>
		/// Allocates a NetworkDictionary array with default-valued slots.
		/// </summary>
		internal static NetworkDictionary[] SplitSymbol(int wrapperCount)
		{
			return new NetworkDictionary[wrapperCount];
		}
	}
	internal sealed class StreamLoader
	{
		/// <summary>
		/// Returns the same object typed as IDisposable when it implements the interface, and null
		/// otherwise, so a caller can dispose it only when that is possible.
		/// </summary>
		internal static global::System.IDisposable SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::System.IDisposable;
		}
	}
	internal sealed class StreamProviderVectorSettings
	{
		/// <summary>
		/// Widens the Length of a ClientSentinelInfo array to nuint.
		/// </summary>
		internal static nuint SplitSymbol(global::Seldevel.Controller.ClientSentinelInfo[] wrapperCount)
		{
			return (nuint)wrapperCount.Length;
		}
	}
	internal sealed class StreamSetVectorSettings
	{
		/// <summary>
		/// Interface as-conversion: any implementer of IEditorDocument passes, and other objects
		/// give null.
		/// </summary>
		internal static global::ActiproSoftware.Text.IEditorDocument SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::ActiproSoftware.Text.IEditorDocument;
		}
	}
	internal sealed class StubAttributeVectorSettings
	{
		/// <summary>
		/// Resets a List&lt;ICollector&gt;.Enumerator struct to its default, unattached state.
		/// </summary>
		internal static void SplitSymbol(ref System.Collections.Generic.List<global::Seldevel.Controller.ICollector>.Enumerator wrapperCount)
		{
			wrapperCount = default(System.Collections.Generic.List<global::Seldevel.Controller.ICollector>.Enumerator);
		}
	}
	internal sealed class StubQueueVectorSettings
	{
		/// <summary>
		/// Gives the object as a SqliteException, or null for other exceptions, so Sqlite failures
		/// can be told apart from the rest.
		/// </summary>
		internal static global::Microsoft.Data.Sqlite.SqliteException SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::Microsoft.Data.Sqlite.SqliteException;
		}
	}
	internal sealed class SymbolStackVectorSettings
	{
		/// <summary>
		/// Returns the handle of Remoting.ConstructClass taken from typeof, without creating an
		/// instance.
		/// </summary>
		internal static System.RuntimeTypeHandle SplitSymbol()
		{
			return typeof(global::Remoting.ConstructClass).TypeHandle;
		}
	}
	internal sealed class TemplateEventArgsVectorSettings
	{
		/// <summary>
		/// Yields the object as an IObjectWrapper when it implements that interface, and null
		/// otherwise.
		/// </summary>
		internal static global::Jint.Runtime.Interop.IObjectWrapper SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::Jint.Runtime.Interop.IObjectWrapper;
		}
	}
	internal sealed class TemplateManagerVectorSettings
	{
		/// <summary>
		/// Returns the type handle of AddinTable.
		/// </summary>
		internal static System.RuntimeTypeHandle SplitSymbol()
		{
			return typeof(AddinTable).TypeHandle;
		}
	}
	internal sealed class TemplateVectorSettings
	{
		/// <summary>
		/// Resets a List&lt;ISummaryItem&gt;.Enumerator struct to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Collections.Generic.List<global::Seldevel.Model.ISummaryItem>.Enumerator wrapperCount)
		{
			wrapperCount = default(System.Collections.Generic.List<global::Seldevel.Model.ISummaryItem>.Enumerator);
		}
	}
	internal sealed class TextFileDesignerVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a task producing a (bool, string) tuple to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<global::System.ValueTuple<bool, string>> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<global::System.ValueTuple<bool, string>>);
		}
	}
	internal sealed class TextFileService
	{
		/// <summary>
		/// Returns the type handle of OptionsStack.
		/// </summary>
		internal static System.RuntimeTypeHandle SplitSymbol()
		{
			return typeof(OptionsStack).TypeHandle;
		}
	}
	internal sealed class TextFileSiteVectorSettings
	{
		/// <summary>
		/// Returns the type handle of DeviceInfoColumnType, the same element type as the arrays
		/// sized and allocated above.
		/// </summary>
		internal static System.RuntimeTypeHandle SplitSymbol()
		{
			return typeof(global::Seldevel.NetworkDiscovery.DeviceInfoColumnType).TypeHandle;
		}
	}
	internal sealed class TextFileTokenVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a bool[] task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<bool[]> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<bool[]>);
		}
	}
	internal sealed class ToolbarContextVectorSettings
	{
		/// <summary>
		/// Leaves the nullable empty, so HasValue is false. This differs from TimeSpan.Zero.
		/// </summary>
		internal static void SplitSymbol(ref TimeSpan? wrapperCount)
		{
			wrapperCount = default(System.TimeSpan?);
		}
	}
	internal sealed class ToolbarDesignerVectorSettings
	{
		/// <summary>
		/// Returns the type handle of Remoting.HasSurrogateType.
		/// </summary>
		internal static global::System.RuntimeTypeHandle SplitSymbol()
		{
			return typeof(global::Remoting.HasSurrogateType).TypeHandle;
		}
	}
	internal sealed class ToolbarHelper
	{
		/// <summary>
		/// Yields the object as a RemoteError, or null.
		/// </summary>
		internal static global::Remoting.RemoteError SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::Remoting.RemoteError;
		}
	}
	internal sealed class ToolbarLayout
	{
		/// <summary>
		/// typeof(bool) is System.Boolean, so this handle equals typeof(System.Boolean).TypeHandle.
		/// </summary>
		internal static global::System.RuntimeTypeHandle SplitSymbol()
		{
			return typeof(bool).TypeHandle;
		}
	}
	internal sealed class ToolboxCollectionVectorSettings
	{
		/// <summary>
		/// Derived controls such as TabControl or ListBox also pass this as-conversion because they
		/// inherit from ItemsControl.
		/// </summary>
		internal static global::System.Windows.Controls.ItemsControl SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::System.Windows.Controls.ItemsControl;
		}
	}
	internal sealed class ToolboxDictionaryVectorSettings
	{
		/// <summary>
		/// Narrower than the ItemsControl conversion above: only TabControl and its subclasses
		/// pass, and other items controls give null.
		/// </summary>
		internal static global::System.Windows.Controls.TabControl SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::System.Windows.Controls.TabControl;
		}
	}
	internal sealed class ToolboxEventArgs
	{
		/// <summary>
		/// Array covariance does not apply in this direction. An object[] whose elements are all
		/// strings still throws InvalidCastException, because its runtime type is object[].
		/// </summary>
		internal static string[] SplitSymbol(object wrapperCount)
		{
			return (string[])wrapperCount;
		}
	}
	internal sealed class ToolboxInvokerVectorSettings
	{
		/// <summary>
		/// Allocates a SampleSetMessageData array with default-valued slots.
		/// </summary>
		internal static global::MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData[] SplitSymbol(int wrapperCount)
		{
			return new global::MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData[wrapperCount];
		}
	}
	internal sealed class ToolboxResolverVectorSettings
	{
		/// <summary>
		/// Requires a ListCollectionView. Other CollectionView kinds throw InvalidCastException.
		/// </summary>
		internal static global::System.Windows.Data.ListCollectionView SplitSymbol(object wrapperCount)
		{
			return (global::System.Windows.Data.ListCollectionView)wrapperCount;
		}
	}
	internal sealed class TreeNodeLoaderVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for an ILookup&lt;string, string&gt; task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<global::System.Linq.ILookup<string, string>> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<global::System.Linq.ILookup<string, string>>);
		}
	}
	internal sealed class TreeNodeSet
	{
		/// <summary>
		/// ArgumentNullException and ArgumentOutOfRangeException derive from ArgumentException, so
		/// they pass the as-conversion too, and other exceptions give null.
		/// </summary>
		internal static ArgumentException SplitSymbol(object wrapperCount)
		{
			return wrapperCount as ArgumentException;
		}
	}
	internal sealed class VectorDesignerVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a DockingPaneResolver task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<DockingPaneResolver> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<DockingPaneResolver>);
		}
	}
	internal sealed class VectorEventArgs
	{
		/// <summary>
		/// Throws InvalidCastException when the object is not an EmulatorList.
		/// </summary>
		internal static EmulatorList SplitSymbol(object wrapperCount)
		{
			return (EmulatorList)wrapperCount;
		}
	}
	internal sealed class VectorInvokerVectorSettings
	{
		/// <summary>
		/// Widens the Length of an EncodingInfo array to nuint.
		/// </summary>
		internal static nuint SplitSymbol(global::System.Text.EncodingInfo[] wrapperCount)
		{
			return (nuint)wrapperCount.Length;
		}
	}
	internal sealed class VectorQueueVectorSettings
	{
		/// <summary>
		/// Resets the caller's TaskAwaiter&lt;object&gt; to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<object> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<object>);
		}
	}
	internal sealed class VectorSettingsVectorSettings
	{
		/// <summary>
		/// Throws InvalidCastException when the object is not a ClientManager.
		/// </summary>
		internal static ClientManager SplitSymbol(object wrapperCount)
		{
			return (ClientManager)wrapperCount;
		}
	}
	internal sealed class ViewSerializerVectorSettings
	{
		/// <summary>
		/// Gives the object as an ExceptionBundle, or null.
		/// </summary>
		internal static global::Seldevel.ExceptionManagement.ExceptionBundle SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::Seldevel.ExceptionManagement.ExceptionBundle;
		}
	}
	internal sealed class ViewToken
	{
		/// <summary>
		/// Throws InvalidCastException when the object is not a MethodQueue.
		/// </summary>
		internal static MethodQueue SplitSymbol(object wrapperCount)
		{
			return (MethodQueue)wrapperCount;
		}
	}
	internal sealed class ViewTree
	{
		/// <summary>
		/// Returns the type handle of TextFileFactory.
		/// </summary>
		internal static System.RuntimeTypeHandle SplitSymbol()
		{
			return typeof(TextFileFactory).TypeHandle;
		}
	}
	internal sealed class WindowDesignerVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a CollectorStatus task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<global::Seldevel.Controller.CollectorStatus> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<global::Seldevel.Controller.CollectorStatus>);
		}
	}
	internal sealed class WindowTable
	{
		/// <summary>
		/// A ConstructorInfo is a MethodBase but not a MethodInfo, so passing one makes this cast
		/// throw InvalidCastException.
		/// </summary>
		internal static global::System.Reflection.MethodInfo SplitSymbol(object wrapperCount)
		{
			return (global::System.Reflection.MethodInfo)wrapperCount;
		}
	}
	internal sealed class WindowTree
	{
		/// <summary>
		/// Subtracts the span and keeps the DateTime's Kind. For example, 10:30 minus a 45-minute
		/// span gives 09:45 on the same day. If the result would fall before DateTime.MinValue,
		/// ArgumentOutOfRangeException is thrown.
		/// </summary>
		internal static DateTime SplitSymbol(DateTime wrapperCount, TimeSpan addressAvailable)
		{
			return wrapperCount - addressAvailable;
		}
	}
	internal sealed class XmlFileHelper
	{
		/// <summary>
		/// Version compares component by component as numbers, so 1.2 &lt; 1.10 is true. An unset
		/// build counts as -1, so Version(1,2) &lt; Version(1,2,0) is also true.
		/// </summary>
		internal static bool SplitSymbol(System.Version wrapperCount, System.Version addressAvailable)
		{
			return wrapperCount < addressAvailable;
		}
	}
	internal sealed class XmlFileListVectorSettings
	{
		/// <summary>
		/// Any object implementing IList&lt;ProcessConnectionModel&gt; passes, whether it is an
		/// array, a List or an observable collection. Other objects throw.
		/// </summary>
		internal static System.Collections.Generic.IList<global::IxdaRex.WPF.ProcessWindow.ProcessConnectionModel> SplitSymbol(object wrapperCount)
		{
			return (System.Collections.Generic.IList<global::IxdaRex.WPF.ProcessWindow.ProcessConnectionModel>)wrapperCount;
		}
	}
	internal sealed class XmlFileLoaderVectorSettings
	{
		/// <summary>
		/// Requires the concrete List&lt;NodeInvoker&gt;. Other sequences, or null, give null.
		/// </summary>
		internal static global::System.Collections.Generic.List<NodeInvoker> SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::System.Collections.Generic.List<NodeInvoker>;
		}
	}
	internal sealed class XmlFileProviderVectorSettings
	{
		/// <summary>
		/// Gives null for other column types such as template or checkbox columns.
		/// </summary>
		internal static global::System.Windows.Controls.DataGridTextColumn SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::System.Windows.Controls.DataGridTextColumn;
		}
	}
	internal sealed class XmlFileService
	{
		/// <summary>
		/// Gives the object as a CloseMessage, or null for any other message type.
		/// </summary>
		internal static global::MagHubShared.Messaging.Messages.MagnetoMessages.CloseMessage SplitSymbol(object wrapperCount)
		{
			return wrapperCount as global::MagHubShared.Messaging.Messages.MagnetoMessages.CloseMessage;
		}
	}
	internal sealed class XmlFileSetVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for an ICollector task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<global::Seldevel.Controller.ICollector> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<global::Seldevel.Controller.ICollector>);
		}
	}
	internal sealed class XmlFileStackVectorSettings
	{
		/// <summary>
		/// Resets the caller's awaiter for a FileStream task to default.
		/// </summary>
		internal static void SplitSymbol(ref System.Runtime.CompilerServices.TaskAwaiter<global::System.IO.FileStream> wrapperCount)
		{
			wrapperCount = default(System.Runtime.CompilerServices.TaskAwaiter<global::System.IO.FileStream>);
		}
	}
	internal sealed class ActionProviderVectorSettings
	{
		/// <summary>
		/// A static slot that starts null. It keeps the last WebClient assigned to it, and that
		/// instance is visible to all code in the process until it is overwritten.
		/// </summary>
		internal static global::System.Net.WebClient wrapperCount;
	}
	internal sealed class ActionVectorSettings
	{
		internal static MethodLayout wrapperCount;
	}
	internal sealed class ActivatorEditor
	{
		internal static global::ScreenService.IScreenResponse wrapperCount;
	}
	internal sealed class ActivatorToken
	{
		internal static AssistantInvoker wrapperCount;
	}
	internal sealed class ActivityListVectorSettings
	{
		/// <summary>
		/// Starts null and holds whatever AggregateException was last stored in it.
		/// </summary>
		internal static AggregateException wrapperCount;
	}
	internal sealed class ActivityToken
	{
		internal static global::System.IFormatProvider wrapperCount;
	}

	/// <summary>
	/// Holds pointer fields, so any code that reads or writes them must be compiled with unsafe
	/// enabled. Copying the struct duplicates the pointer values, not the memory they point to.
	/// </summary>
	public struct AddinAttribute
	{
		/// <summary>
		/// An untyped pointer, which must be cast to a typed pointer before it can be dereferenced.
		/// </summary>
		public unsafe void* wrapperCount;

		public uint alg;

		public unsafe SolutionStream* alh;

		public int ali;

		/// <summary>
		/// nint is pointer-sized, so this field is 4 bytes in a 32-bit process and 8 bytes in a
		/// 64-bit one.
		/// </summary>
		public nint alj;

		public int addressAvailable;

		public int lockDisposed;
	}

	internal sealed class AspectEditorVectorSettings
	{
		internal static IxdaRex.WPF.LegacyMigrations.MigrationResult wrapperCount;
	}

	/// <summary>
	/// Members take the implicit values 0, 1 and 2 in declaration order, and default(AssemblyInfo)
	/// equals the first member.
	/// </summary>
	public enum AssemblyInfo
	{
		wrapperCount,
		addressAvailable,
		lockDisposed
	}

	internal sealed class AssistantInvokerVectorSettings
	{
		internal static DockingPaneType wrapperCount;
	}
	internal sealed class AssistantTreeVectorSettings
	{
		internal static global::System.Windows.Controls.Grid wrapperCount;
	}
	/// <summary>
	/// The type parameter is constrained to IDbConnection, so implementers hand the callbacks a
	/// connection object. Each Func overload returns the callback's T0 result to the caller, while
	/// the Action overloads return nothing.
	/// </summary>
	public interface BitmapInfo<wrapperCount> where wrapperCount : IDbConnection
	{
		void SplitSymbol(Action<wrapperCount> p0);

		void LoadConnection(Action<wrapperCount> p0);

		T0 LoadConnection<T0>(Func<wrapperCount, T0> p0);

		T0 RegisterIcon<T0>(Func<wrapperCount, T0> p0);

		void RegisterIcon(Action<wrapperCount> p0);
	}

	internal sealed class BitmapSiteVectorSettings
	{
		internal static global::IxdaRex.WPF.WpfScreenshot wrapperCount;
	}

	/// <summary>
	/// Extends IDisposable, so an implementer can be placed in a using block. The method maps one
	/// string to an array of IPAddress values.
	/// </summary>
	public interface BitmapTable : global::System.IDisposable
	{
		global::System.Net.IPAddress[] SplitSymbol(string wrapperCount);
	}

	internal sealed class BookmarkOptionsVectorSettings
	{
		internal static System.Collections.Generic.IEnumerator<AssistantSite> wrapperCount;
	}

	internal sealed class BookmarkScopeVectorSettings
	{
		internal static global::Topshelf.HostControl wrapperCount;
	}

	internal sealed class BookmarkSite
	{
		internal static Toolbar wrapperCount;
	}

	internal sealed class BuilderCollectionVectorSettings
	{
		internal static BitmapManager wrapperCount;
	}

	internal sealed class BuilderEditor
	{
		internal static ActivityTree wrapperCount;
	}

	internal sealed class BuilderInfoVectorSettings
	{
		internal static ClientSet wrapperCount;
	}

	internal sealed class BuilderLoaderVectorSettings
	{
		internal static global::Seldevel.Controller.CollectorProxy wrapperCount;
	}

	internal sealed class ClientDesignerVectorSettings
	{
		internal static global::IxdaRex.WPF.SessionManagement.SessionModel wrapperCount;
	}

	internal sealed class ClientListVectorSettings
	{
		internal static System.Collections.Generic.IList<global::IxdaRex.WPF.SessionManagement.SessionModel> wrapperCount;
	}

	/// <summary>
	/// Two members, with values 0 and 1; the first member is the default.
	/// </summary>
	public enum ComponentList
	{
		wrapperCount,
		addressAvailable
	}

	internal sealed class ConditionSiteVectorSettings
	{
		internal static System.Net.WebSockets.WebSocket wrapperCount;
	}
	/// <summary>
	/// Inherits AssemblyContext, and its type argument must derive from or implement
	/// ToolbarResolver. LoadConnection takes a ProjectType and resolves asynchronously to that
	/// argument type.
	/// </summary>
	public interface ConditionToken<wrapperCount> : AssemblyContext where wrapperCount : ToolbarResolver
	{
		global::System.Threading.Tasks.Task<wrapperCount> LoadConnection(ProjectType p0);
	}
	internal sealed class ConfigEditorVectorSettings
	{
		/// <summary>
		/// Holds an IHostStatDef array reference that starts null.
		/// </summary>
		internal static global::Seldevel.Model.IHostStatDef[] wrapperCount;
	}

	internal sealed class ConfigOptionsVectorSettings
	{
		internal static ToolboxCollection wrapperCount;
	}
	internal sealed class ConnectionDesignerVectorSettings
	{
		internal static global::Seldevel.Controller.MagHubClientSettings wrapperCount;
	}

	/// <summary>
	/// A void callback type taking an ISentinelLndDeviceDataArgs.
	/// </summary>
	public delegate void ConnectionHelper(global::Seldevel.Controller.ISentinelLndDeviceDataArgs args);
	internal sealed class ConnectionLoaderVectorSettings
	{
		internal static System.Collections.Generic.List<FileCollection> wrapperCount;
	}

	internal sealed class ContextLayout
	{
		internal static global::Seldevel.Settings.ReadResourceFileDelegate wrapperCount;
	}

	internal sealed class ControlContextVectorSettings
	{
		internal static System.Net.NetworkInformation.NetworkInterface[] wrapperCount;
	}

	/// <summary>
	/// A void callback type taking one session identifier string.
	/// </summary>
	public delegate void ControlConverter(string sessionID);
	internal sealed class ControlInvoker
	{
		internal static MenuItemSite wrapperCount;
	}
	internal sealed class DatabaseTreeVectorSettings
	{
		internal static LineToken wrapperCount;
	}
	internal sealed class DeploymentFactoryVectorSettings
	{
		internal static NGraphics.IImage wrapperCount;
	}

	internal sealed class DeploymentProviderVectorSettings
	{
		internal static PartitionDesigner wrapperCount;
	}

	internal sealed class DeviceTokenVectorSettings
	{
		internal static global::System.IO.Pipes.NamedPipeClientStream wrapperCount;
	}

	internal sealed class DialogVectorSettings
	{
		internal static global::System.Net.Http.HttpClient wrapperCount;
	}

	internal sealed class DiskContextVectorSettings
	{
		internal static global::System.Windows.DependencyObject wrapperCount;
	}

	internal sealed class DiskVectorSettings
	{
		/// <summary>
		/// Holds a Task&lt;bool&gt;, starting null, whose result can be awaited by any code that
		/// reads the slot.
		/// </summary>
		internal static global::System.Threading.Tasks.Task<bool> wrapperCount;
	}

	internal sealed class DockingPaneAttributeVectorSettings
	{
		internal static global::ActiproSoftware.Text.Lexing.Implementation.LexicalScopeBase wrapperCount;
	}

	internal sealed class DockingPaneConverterVectorSettings
	{
		internal static global::IxdaRex.WPF.SummaryWindow wrapperCount;
	}

	internal sealed class DockingPaneQueueVectorSettings
	{
		internal static GroupResolver wrapperCount;
	}

	internal sealed class DomainHelperVectorSettings
	{
		internal static MenuSite[] wrapperCount;
	}

	internal sealed class DomainInvoker
	{
		internal static global::System.Windows.SizeChangedEventArgs wrapperCount;
	}

	internal sealed class DriveLoaderVectorSettings
	{
		internal static global::System.Collections.Generic.IEnumerator<string> wrapperCount;
	}

	internal sealed class DriveSetVectorSettings
	{
		internal static NetworkDictionary wrapperCount;
	}

	internal sealed class EmulatorEventArgsVectorSettings
	{
		internal static global::System.Net.WebSockets.WebSocketReceiveResult wrapperCount;
	}

	internal sealed class EmulatorServiceVectorSettings
	{
		internal static global::System.Collections.Generic.IEnumerator<global::System.Linq.IGrouping<string, string>> wrapperCount;
	}

	internal sealed class FileEventArgsVectorSettings
	{
		internal static NetworkProvider wrapperCount;
	}

	internal sealed class FileQueue
	{
		internal static global::Mustache.FormatCompiler wrapperCount;
	}

	internal sealed class FormDesignerVectorSettings
	{
		internal static global::System.Text.EncodingInfo[] wrapperCount;
	}

	internal sealed class FormHelper
	{
		internal static int[] wrapperCount;
	}
	/// <summary>
	/// Returns a Task per invocation. When several handlers are combined into one FunctionLoader,
	/// invoking it returns only the last handler's Task.
	/// </summary>
	public delegate global::System.Threading.Tasks.Task FunctionLoader(global::Seldevel.ExceptionManagement.ExceptionBundle exBundle);
	internal sealed class FunctionServiceVectorSettings
	{
		internal static global::System.Collections.Generic.IEnumerator<global::System.Net.IPAddress> wrapperCount;
	}

	internal sealed class FunctionStackVectorSettings
	{
		internal static global::System.Collections.Generic.IEnumerator<MenuSite> wrapperCount;
	}

	internal sealed class GroupInfoVectorSettings
	{
		internal static global::Seldevel.Controller.ICollectorSessionData wrapperCount;
	}

	internal sealed class IconInvoker
	{
		internal static global::Remoting.DeserializeFunc wrapperCount;
	}

	internal sealed class IconListVectorSettings
	{
		internal static global::System.Func<string>[] wrapperCount;
	}

	internal sealed class ImageCollectionVectorSettings
	{
		internal static global::Seldevel.PacketGenerator.PacketInformation[] wrapperCount;
	}

	internal sealed class ImageInvokerVectorSettings
	{
		internal static global::Seldevel.Controller.ICollectorSessionData[] wrapperCount;
	}

	internal sealed class ImageStreamVectorSettings
	{
		internal static AssemblyStream wrapperCount;
	}

	internal sealed class LineTreeVectorSettings
	{
		internal static global::Seldevel.Controller.ClientSentinelInfo wrapperCount;
	}

	internal sealed class LineVectorSettings
	{
		internal static System.Collections.Generic.IEnumerator<TemplateDictionary> wrapperCount;
	}

	internal sealed class MemoryEditorVectorSettings
	{
		internal static DirectoryResolver wrapperCount;
	}

	internal sealed class MemoryLayoutVectorSettings
	{
		internal static global::System.Windows.Controls.MenuItem wrapperCount;
	}

	internal sealed class MenuItemQueueVectorSettings
	{
		internal static System.Collections.Generic.IEnumerator<global::System.Exception> wrapperCount;
	}

	internal sealed class MenuItemSettingsVectorSettings
	{
		internal static AssemblyResolver wrapperCount;
	}

	internal sealed class MenuItemTypeVectorSettings
	{
		internal static global::System.Threading.Tasks.Task<global::System.Linq.ILookup<string, string>> wrapperCount;
	}

	internal sealed class MenuSerializerVectorSettings
	{
		internal static FunctionSite wrapperCount;
	}

	internal sealed class NodeContext
	{
		/// <summary>
		/// Holds a DeflateStream reference that starts null.
		/// </summary>
		internal static global::System.IO.Compression.DeflateStream wrapperCount;
	}

	internal sealed class NodeHelperVectorSettings
	{
		internal static global::MacAddressVendorLookup.MacVendorBinaryReader wrapperCount;
	}

	internal sealed class OutlineEditor
	{
		internal static ToolboxResolver wrapperCount;
	}

	internal sealed class OutlineInvokerVectorSettings
	{
		internal static global::Microsoft.Data.Sqlite.SqliteDataReader wrapperCount;
	}

	internal sealed class OutlineStackVectorSettings
	{
		internal static ServerDictionary wrapperCount;
	}

	internal sealed class PackageListVectorSettings
	{
		internal static global::Seldevel.Persistence.Squad wrapperCount;
	}

	internal sealed class PackageTableVectorSettings
	{
		internal static global::MagHubShared.SessionSyncState.MagnetoSessionSyncState[] wrapperCount;
	}

	internal sealed class PageTokenVectorSettings
	{
		internal static System.Collections.Generic.List<global::System.Threading.Tasks.Task<GroupResolver>> wrapperCount;
	}
	/// <summary>
	/// A generic callback reporting a NotifyCollectionChangedAction together with the affected
	/// items as an IList of the type argument.
	/// </summary>
	public delegate void PageToken<wrapperCount>(System.Collections.Specialized.NotifyCollectionChangedAction action, System.Collections.Generic.IList<wrapperCount> items);
	internal sealed class PaneHelperVectorSettings
	{
		internal static global::System.Net.NetworkInformation.UnicastIPAddressInformation[] wrapperCount;
	}
	internal sealed class PaneProviderVectorSettings
	{
		internal static System.Collections.Generic.List<global::System.Exception> wrapperCount;
	}
}
