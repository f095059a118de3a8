/*
 * Each internal sealed class here exposes one static method, ClearTextFile, and each performs a
 * single small operation. The operations are reference or conversion casts (throwing or
 * null-returning), array allocation of a requested size, resetting a variable passed by ref to its
 * default, returning the RuntimeTypeHandle of a fixed type, reading an array length as nuint,
 * scaling a vector, comparing versions, and one 32-bit FNV-1a string hash. The classes share no
 * state and none calls another, so the helpers can be used in any order. Wrapping a one-line
 * operation this way gives each a callable method identified by its declaring class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Net;
using System.Net.WebSockets;
using System.Reactive.Subjects;
using System.Security.Principal;
using System.Threading.Tasks;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Text.Languages.JavaScript.Implementation;
using ActiproSoftware.Text.Languages.Xml.Implementation;
using ActiproSoftware.Text.Lexing;
using ActiproSoftware.Text.Lexing.Implementation;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using Jint.Runtime.Interop;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Data.Sqlite;
using PacketDotNet;
using SsdpRadar;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using IxdaRex.WPF.Alerts;

#pragma warning disable 828, 1522, 618
namespace IxdaRex
{
	internal sealed class DatabaseLoader
	{
		/// <summary>
		/// Hashes the string with 32-bit FNV-1a, working on UTF-16 code units rather than encoded
		/// bytes, so the result can differ from FNV-1a run over the string's UTF-8 bytes.
		/// </summary>
		internal static uint ClearTextFile(string currentWrapper)
		{
			// A null input skips the loop and yields 0, while an empty string yields the offset
			// basis 2166136261; callers can therefore tell null from empty by the result.
			uint hash = default(uint);
			if (currentWrapper != null)
			{
				// This is the standard FNV offset basis, which must be set before the loop so that
				// the first character mixes into a non-zero state.
				hash = 2166136261u;
				for (var i = 0; i < currentWrapper.Length; i++)
				{
					// XOR comes before the multiply, which is what makes this FNV-1a rather than
					// FNV-1; swapping the order changes every hash. The product wraps modulo 2^32
					// when the build uses the default unchecked arithmetic.
					hash = (currentWrapper[i] ^ hash) * 16777619u;
				}
			}
			// Example: "a" (0x61) gives 0x811C9DC5 ^ 0x61 = 0x811C9DA4, and multiplying by
			// 16777619 modulo 2^32 gives 0xE40C292C (3826002220).
			return hash;
		}
	}
	internal sealed class ActionAttribute
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			// The handle can be turned back into a Type with Type.GetTypeFromHandle; it identifies
			// DocumentWindow itself, not any instance.
			return typeof(DocumentWindow).TypeHandle;
		}
	}
	internal sealed class ActionLayoutStreamSettings
	{
		internal static AlertLogEntryModel[] ClearTextFile(int currentWrapper)
		{
			// A zero size gives an empty array and a negative size throws OverflowException; each
			// slot starts as null.
			return new AlertLogEntryModel[currentWrapper];
		}
	}
	internal sealed class ActionLoaderStreamSettings
	{
		internal static DeploymentAttribute ClearTextFile(object currentWrapper)
		{
			// A direct cast passes null through as null but throws InvalidCastException when the
			// object is some other type.
			return (DeploymentAttribute)currentWrapper;
		}
	}
	internal sealed class ActionResolverStreamSettings
	{
		internal static void ClearTextFile(ref TimeSpan? currentWrapper)
		{
			// Assigning null leaves the caller's variable with HasValue false; any previous
			// duration is discarded.
			currentWrapper = null;
		}
	}
	internal sealed class ActionService
	{
		internal static ParameterExpression[] ClearTextFile(int currentWrapper)
		{
			return new ParameterExpression[currentWrapper];
		}
	}
	internal sealed class ActionTypeStreamSettings
	{
		internal static TextRange ClearTextFile(TextSnapshotRange currentWrapper)
		{
			// These are two distinct types, so this calls a conversion operator supplied by the
			// text library rather than doing a reference cast.
			return (TextRange)currentWrapper;
		}
	}
	internal sealed class ActivatorDictionary
	{
		internal static Newtonsoft.Json.Linq.JToken ClearTextFile(string currentWrapper)
		{
			// A string is not a JToken, so this goes through the conversion operator that JToken
			// defines for string, creating a token that wraps the text.
			return (Newtonsoft.Json.Linq.JToken)currentWrapper;
		}
	}
	internal sealed class ActivatorHelper
	{
		internal static Remoting.Remotable ClearTextFile(object currentWrapper)
		{
			// The as operator returns null for both a null input and an object of another type, so
			// callers must check the result instead of catching an exception.
			return currentWrapper as Remoting.Remotable;
		}
	}
	internal sealed class ActivatorInvoker
	{
		internal static Label ClearTextFile(object currentWrapper)
		{
			return (Label)currentWrapper;
		}
	}
	internal sealed class ActivatorLayout
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			return typeof(MagHubShared.Messaging.Messages.SentinelMessages.ExceptionBundleMessageData).TypeHandle;
		}
	}
	internal sealed class ActivatorList
	{
		internal static void ClearTextFile(ref Guid? currentWrapper)
		{
			currentWrapper = null;
		}
	}
	internal sealed class ActivatorProviderStreamSettings
	{
		internal static nuint ClearTextFile(bool[] currentWrapper)
		{
			// Length is never negative, so the cast to nuint keeps its value; a null array throws
			// NullReferenceException here.
			return (nuint)currentWrapper.Length;
		}
	}
	internal sealed class ActivatorResolverStreamSettings
	{
		internal static FormLoader ClearTextFile(object currentWrapper)
		{
			return currentWrapper as FormLoader;
		}
	}
	internal sealed class ActivatorServiceStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<Seldevel.Persistence.SessionPersistenceMode?> currentWrapper)
		{
			// Resetting the awaiter to default drops its reference to the awaited task, so this
			// variable no longer keeps that task reachable.
			currentWrapper = default(TaskAwaiter<Seldevel.Persistence.SessionPersistenceMode?>);
		}
	}
	internal sealed class ActivatorSet
	{
		internal static EventHandler<MouseButtonEventArgs> ClearTextFile(object currentWrapper)
		{
			// A delegate of a different signature is not convertible and throws
			// InvalidCastException, even if its parameter types are compatible.
			return (EventHandler<MouseButtonEventArgs>)currentWrapper;
		}
	}
	internal sealed class ActivatorStack
	{
		internal static Seldevel.Model.IComment ClearTextFile(object currentWrapper)
		{
			return (Seldevel.Model.IComment)currentWrapper;
		}
	}
	internal sealed class ActivityAttributeStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<Task> currentWrapper)
		{
			// Same reset as the other awaiter helpers, here for an awaiter whose result is itself
			// a Task.
			currentWrapper = default(TaskAwaiter<Task>);
		}
	}
	internal sealed class ActivityInfo
	{
		internal static Action<ImageType> ClearTextFile(object currentWrapper)
		{
			return (Action<ImageType>)currentWrapper;
		}
	}
	internal sealed class ActivityLayoutStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<GroupManager> currentWrapper)
		{
			currentWrapper = default(TaskAwaiter<GroupManager>);
		}
	}
	internal sealed class ActivityResolverStreamSettings
	{
		internal static ListCollectionView ClearTextFile(object currentWrapper)
		{
			// Throws InvalidCastException for other collection views, for example one not backed
			// by a list.
			return (ListCollectionView)currentWrapper;
		}
	}
	internal sealed class ActivitySerializer
	{
		internal static MagHubShared.SessionSyncState.SentinelSessionSyncState ClearTextFile(object currentWrapper)
		{
			return (MagHubShared.SessionSyncState.SentinelSessionSyncState)currentWrapper;
		}
	}
	internal sealed class ActivitySetStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<ValueTuple<WebSocketReceiveResult, MagHubShared.Messaging.Messages.HubMessages.SentinelConnectionHandshakeResponse>> currentWrapper)
		{
			// The awaiter's result would be a tuple of the receive result and the parsed handshake
			// response; the reset clears only the awaiter, not any tuple already taken from it.
			currentWrapper = default(TaskAwaiter<ValueTuple<WebSocketReceiveResult, MagHubShared.Messaging.Messages.HubMessages.SentinelConnectionHandshakeResponse>>);
		}
	}
	internal sealed class ActivitySiteStreamSettings
	{
		internal static ListView ClearTextFile(object currentWrapper)
		{
			// Null for any object that is not a ListView or a subclass of it.
			return currentWrapper as ListView;
		}
	}
	internal sealed class AddinAttributeStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<ActionConverter> currentWrapper)
		{
			currentWrapper = default(TaskAwaiter<ActionConverter>);
		}
	}
	internal sealed class AddinContextStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SentinelConnectionHandshakeResponse> currentWrapper)
		{
			currentWrapper = default(TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SentinelConnectionHandshakeResponse>);
		}
	}
	internal sealed class AddinDictionary
	{
		internal static ListBox ClearTextFile(object currentWrapper)
		{
			return (ListBox)currentWrapper;
		}
	}
	internal sealed class AddinScopeStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SessionSyncCompletedMessage> currentWrapper)
		{
			currentWrapper = default(TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SessionSyncCompletedMessage>);
		}
	}
	internal sealed class AddinStreamStreamSettings
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			// This is the open generic definition with no type argument, so the handle differs
			// from that of any closed form such as Nullable<int>.
			return typeof(Nullable<>).TypeHandle;
		}
	}
	internal sealed class AddinTreeStreamSettings
	{
		internal static IObjectWrapper ClearTextFile(object currentWrapper)
		{
			return currentWrapper as IObjectWrapper;
		}
	}
	internal sealed class AspectFactoryStreamSettings
	{
		internal static void ClearTextFile(ref List<GroupManager>.Enumerator currentWrapper)
		{
			// A default List enumerator refers to no list, so after the reset it no longer keeps
			// the enumerated list reachable.
			currentWrapper = default(List<GroupManager>.Enumerator);
		}
	}
	internal sealed class AspectInvokerStreamSettings
	{
		internal static SqliteException ClearTextFile(object currentWrapper)
		{
			return currentWrapper as SqliteException;
		}
	}
	internal sealed class AspectQueueStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<IPAddress> currentWrapper)
		{
			currentWrapper = default(TaskAwaiter<IPAddress>);
		}
	}
	internal sealed class AspectResolver
	{
		internal static Seldevel.ScriptedDOMPage.TextBoxControlHtmlElement ClearTextFile(object currentWrapper)
		{
			return currentWrapper as Seldevel.ScriptedDOMPage.TextBoxControlHtmlElement;
		}
	}
	internal sealed class AspectSetStreamSettings
	{
		internal static EventHandler<CancelEventArgs> ClearTextFile(object currentWrapper)
		{
			return (EventHandler<CancelEventArgs>)currentWrapper;
		}
	}
	internal sealed class AspectSettings
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			return typeof(StackTrace).TypeHandle;
		}
	}
	internal sealed class AspectStream
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			return typeof(sbyte).TypeHandle;
		}
	}
	internal sealed class AspectStreamSettings
	{
		internal static Seldevel.Alerts.Actions.RegistrySerializer ClearTextFile(object currentWrapper)
		{
			return (Seldevel.Alerts.Actions.RegistrySerializer)currentWrapper;
		}
	}
	internal sealed class AssemblyDictionaryStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<ValueTuple<WebSocketReceiveResult, MemoryStream>> currentWrapper)
		{
			currentWrapper = default(TaskAwaiter<ValueTuple<WebSocketReceiveResult, MemoryStream>>);
		}
	}
	internal sealed class AssemblyList
	{
		internal static void ClearTextFile(ref ArraySegment<ToolboxHelper> currentWrapper)
		{
			// The default segment has a null backing array and Count 0.
			currentWrapper = default(ArraySegment<ToolboxHelper>);
		}
	}
	internal sealed class AssemblyResolver
	{
		internal static Seldevel.Alerts.AlertTarget[] ClearTextFile(int currentWrapper)
		{
			return new Seldevel.Alerts.AlertTarget[currentWrapper];
		}
	}
	internal sealed class AssemblySerializer
	{
		internal static Vector ClearTextFile(Vector currentWrapper, double handlerInitialized)
		{
			// Both X and Y are multiplied by the factor; for example (2, 3) with 0.5 gives (1,
			// 1.5), and a negative factor reverses the direction.
			return currentWrapper * handlerInitialized;
		}
	}
	internal sealed class AssemblySettings
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			return typeof(WPF.TraceCommands).TypeHandle;
		}
	}
	internal sealed class AssemblyStream
	{
		internal static IOException ClearTextFile(object currentWrapper)
		{
			// Matches IOException and its subclasses, and returns null for other exception types.
			return currentWrapper as IOException;
		}
	}
	internal sealed class AssistantAttribute
	{
		internal static Action<string> ClearTextFile(object currentWrapper)
		{
			return (Action<string>)currentWrapper;
		}
	}
	internal sealed class AssistantCollectionStreamSettings
	{
		internal static void ClearTextFile(ref TaskAwaiter<SsdpDevice> currentWrapper)
		{
			currentWrapper = default(TaskAwaiter<SsdpDevice>);
		}
	}
	internal sealed class AssistantEditorStreamSettings
	{
		internal static PaneHelper ClearTextFile(object currentWrapper)
		{
			return currentWrapper as PaneHelper;
		}
	}
	internal sealed class AssistantScopeStreamSettings
	{
		internal static Seldevel.NetworkDiscovery.DeviceInfoColumnType[] ClearTextFile(int currentWrapper)
		{
			return new Seldevel.NetworkDiscovery.DeviceInfoColumnType[currentWrapper];
		}
	}
	internal sealed class AssistantSet
	{
		internal static MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData[] ClearTextFile(object currentWrapper)
		{
			// Array covariance lets this also match an array whose element type derives from the
			// target element type; anything else gives null.
			return currentWrapper as MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData[];
		}
	}
	internal sealed class AssistantTree
	{
		internal static RadioButton ClearTextFile(object currentWrapper)
		{
			return (RadioButton)currentWrapper;
		}
	}
	internal sealed class BitmapFactory
	{
		internal static CSharpArgumentInfo[] ClearTextFile(int currentWrapper)
		{
			return new CSharpArgumentInfo[currentWrapper];
		}
	}
	internal sealed class BitmapInfoStreamSettings
	{
		internal static AsyncSubject<Seldevel.Model.ITraceEventArgs> ClearTextFile(object currentWrapper)
		{
			return (AsyncSubject<Seldevel.Model.ITraceEventArgs>)currentWrapper;
		}
	}
	internal sealed class BitmapStream
	{
		internal static ActionConverter ClearTextFile(object currentWrapper)
		{
			return (ActionConverter)currentWrapper;
		}
	}
	internal sealed class BookmarkAttribute
	{
		internal static RowDefinition ClearTextFile(object currentWrapper)
		{
			return (RowDefinition)currentWrapper;
		}
	}
	internal sealed class BookmarkConverter
	{
		internal static ButtonBase ClearTextFile(object currentWrapper)
		{
			return currentWrapper as ButtonBase;
		}
	}
	internal sealed class BuilderLoader
	{
		internal static Seldevel.PacketGenerator.PacketInformation[] ClearTextFile(int currentWrapper)
		{
			return new Seldevel.PacketGenerator.PacketInformation[currentWrapper];
		}
	}
	internal sealed class BuilderManager
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			// Returns the handle of System.Object, the root of every reference type.
			return typeof(object).TypeHandle;
		}
	}
	internal sealed class BuilderResolver
	{
		internal static Action<MagHubShared.Messaging.Messages.MagnetoMessages.LndRequestMessage> ClearTextFile(object currentWrapper)
		{
			return (Action<MagHubShared.Messaging.Messages.MagnetoMessages.LndRequestMessage>)currentWrapper;
		}
	}
	internal sealed class BuilderTable
	{
		/// <summary>
		/// As with the other length helpers, a null array throws instead of returning 0.
		/// </summary>
		internal static nuint ClearTextFile(Seldevel.Persistence.ISessionSnapshot[] currentWrapper)
		{
			return (nuint)currentWrapper.Length;
		}
	}
	internal sealed class BuilderType
	{
		internal static nuint ClearTextFile(MagHubShared.Messaging.Messages.SentinelMessages.LndDeviceData[] currentWrapper)
		{
			return (nuint)currentWrapper.Length;
		}
	}
	internal sealed class ClientLayoutStreamSettings
	{
		internal static nuint ClearTextFile(Seldevel.Alerts.ISessionAlertConfig[] currentWrapper)
		{
			return (nuint)currentWrapper.Length;
		}
	}
	internal sealed class ClientProvider
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			// The handle is for the security identifier type itself and carries no account
			// information.
			return typeof(SecurityIdentifier).TypeHandle;
		}
	}
	internal sealed class ClientResolver
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			return typeof(Seldevel.Alerts.AlertTemplateDataSource).TypeHandle;
		}
	}
	internal sealed class ClientSerializer
	{
		internal static bool ClearTextFile(Version currentWrapper, Version handlerInitialized)
		{
			// Components are compared numerically, so 1.2 >= 1.10 is false because 2 < 10. A
			// version without a build number ranks below one with it, so 1.2 >= 1.2.0 is also
			// false.
			return currentWrapper >= handlerInitialized;
		}
	}
	internal sealed class ClientTableStreamSettings
	{
		internal static Seldevel.Licensing.License ClearTextFile(object currentWrapper)
		{
			return currentWrapper as Seldevel.Licensing.License;
		}
	}
	internal sealed class ClientToken
	{
		internal static IcmpV6Packet ClearTextFile(object currentWrapper)
		{
			// A packet of any other protocol type yields null rather than throwing.
			return currentWrapper as IcmpV6Packet;
		}
	}
	internal sealed class ClientTree
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			return typeof(AngleSharp.Configuration).TypeHandle;
		}
	}
	internal sealed class CommandContext
	{
		internal static SplitContainer ClearTextFile(object currentWrapper)
		{
			return (SplitContainer)currentWrapper;
		}
	}
	internal sealed class CommandDictionaryStreamSettings
	{
		internal static void ClearTextFile(ref ConfiguredTaskAwaitable<Seldevel.Controller.ICollector>.ConfiguredTaskAwaiter currentWrapper)
		{
			// Resets a configured awaiter whose result is the collector interface, the same way
			// the plain task awaiters are reset.
			currentWrapper = default(ConfiguredTaskAwaitable<Seldevel.Controller.ICollector>.ConfiguredTaskAwaiter);
		}
	}
	internal sealed class CommandStack
	{
		internal static MagHubShared.Messaging.Messages.MagnetoMessages.StartMessage ClearTextFile(object currentWrapper)
		{
			return currentWrapper as MagHubShared.Messaging.Messages.MagnetoMessages.StartMessage;
		}
	}
	internal sealed class CommandTree
	{
		internal static Action<Seldevel.ScriptedDOMPage.ControlHtmlElement> ClearTextFile(object currentWrapper)
		{
			return (Action<Seldevel.ScriptedDOMPage.ControlHtmlElement>)currentWrapper;
		}
	}
	internal sealed class ComponentEventArgs
	{
		internal static Action<ConnectionConverter> ClearTextFile(object currentWrapper)
		{
			return (Action<ConnectionConverter>)currentWrapper;
		}
	}
	internal sealed class ComponentQueueStreamSettings
	{
		internal static MagHubShared.Messaging.Messages.SentinelMessages.ExceptionBundleMessageData[] ClearTextFile(int currentWrapper)
		{
			// A zero size gives an empty array and a negative size throws OverflowException.
			return new MagHubShared.Messaging.Messages.SentinelMessages.ExceptionBundleMessageData[currentWrapper];
		}
	}
	internal sealed class ComponentSettings
	{
		internal static SelectionSettings ClearTextFile(object currentWrapper)
		{
			// A null input passes through as null; any object of another type throws
			// InvalidCastException.
			return (SelectionSettings)currentWrapper;
		}
	}
	internal sealed class ComponentStreamSettings
	{
		internal static RuntimeTypeHandle ClearTextFile()
		{
			// Like the other handle helpers, this takes no input and always returns the same
			// handle.
			return typeof(Remoting.AfterDeserialize).TypeHandle;
		}
	}
}
