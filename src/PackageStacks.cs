/*
 * Groups small static helpers, each named HideFile, of four kinds: resetting a by-ref task awaiter
 * or nullable to default, returning a type handle, converting an object to a given type, and
 * sizing arrays either by allocating one or by reading Length as nuint. Casts throw
 * InvalidCastException on a mismatch, while as returns null instead; Length reads throw
 * NullReferenceException on null arrays.
 */
using System;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    internal sealed class ActivatorEventArgsPackageStack
    {
        /// <summary>
        /// Yields null when the object is not a TabControl.
        /// </summary>
        internal static System.Windows.Controls.TabControl HideFile(object queryPosition) => queryPosition as System.Windows.Controls.TabControl;
    }

    internal sealed class ActivatorInfoPackageStack
    {
        /// <summary>
        /// Returns the runtime type handle of PaneSite.
        /// </summary>
        internal static RuntimeTypeHandle HideFile() => typeof(PaneSite).TypeHandle;
    }

    internal sealed class AspectInfoPackageStack
    {
        /// <summary>
        /// Resets the caller's ImageQueue task awaiter to default.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<ImageQueue> queryPosition) => queryPosition = default;
    }

    internal sealed class AspectLayoutPackageStack
    {
        /// <summary>
        /// Yields null unless the object is a SqliteException, derived types included.
        /// </summary>
        internal static Microsoft.Data.Sqlite.SqliteException HideFile(object queryPosition) => queryPosition as Microsoft.Data.Sqlite.SqliteException;
    }

    internal sealed class AspectSerializer
    {
        /// <summary>
        /// Allocates an Assembly array; negative lengths throw OverflowException.
        /// </summary>
        internal static System.Reflection.Assembly[] HideFile(int queryPosition) => new System.Reflection.Assembly[queryPosition];
    }

    internal sealed class AspectSettingsPackageStack
    {
        /// <summary>
        /// Resets the caller's ServerConnection task awaiter to default; the connection is not
        /// closed.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<Seldevel.Controller.ServerConnection> queryPosition) => queryPosition = default;
    }

    internal sealed class AssistantFactoryPackageStack
    {
        /// <summary>
        /// Resets the caller's ConfigList task awaiter to default.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<ConfigList> queryPosition) => queryPosition = default;
    }

    internal sealed class BitmapDesignerPackageStack
    {
        /// <summary>
        /// Returns the TraceWindow array's length as nuint.
        /// </summary>
        internal static nuint HideFile(IxdaRex.WPF.TraceWindow[] queryPosition) => (nuint)queryPosition.Length;
    }

    internal sealed class BitmapEventArgsPackageStack
    {
        /// <summary>
        /// Resets the caller's RemoteLicense task awaiter to default.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<Seldevel.Licensing.RemoteLicense> queryPosition) => queryPosition = default;
    }

    internal sealed class BitmapResolverPackageStack
    {
        /// <summary>
        /// Resets the caller's ClientHelper task awaiter to default.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<ClientHelper> queryPosition) => queryPosition = default;
    }

    internal sealed class BitmapSitePackageStack
    {
        /// <summary>
        /// Returns the IconStack array's length as nuint.
        /// </summary>
        internal static nuint HideFile(ClientFactory.IconStack[] queryPosition) => (nuint)queryPosition.Length;
    }

    internal sealed class BitmapStackPackageStack
    {
        /// <summary>
        /// Casts to a CancelEventArgs handler; null passes through unchanged.
        /// </summary>
        internal static EventHandler<System.ComponentModel.CancelEventArgs> HideFile(object queryPosition) => (EventHandler<System.ComponentModel.CancelEventArgs>)queryPosition;
    }

    internal sealed class BookmarkCollectionPackageStack
    {
        /// <summary>
        /// Resets the caller's ExceptionBundle task awaiter to default.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<Seldevel.ExceptionManagement.ExceptionBundle> queryPosition) => queryPosition = default;
    }

    internal sealed class BookmarkFactoryPackageStack
    {
        /// <summary>
        /// Converts the snapshot range into a plain TextRange through the cast.
        /// </summary>
        internal static ActiproSoftware.Text.TextRange HideFile(ActiproSoftware.Text.TextSnapshotRange queryPosition) => (ActiproSoftware.Text.TextRange)queryPosition;
    }

    internal sealed class BuilderSettingsPackageStack
    {
        /// <summary>
        /// Returns the object instance typed as a JsValue.
        /// </summary>
        internal static Jint.Native.JsValue HideFile(Jint.Native.Object.ObjectInstance queryPosition) => (Jint.Native.JsValue)queryPosition;
    }

    internal sealed class ClientCollectionPackageStack
    {
        /// <summary>
        /// Resets the caller's ClientSentinelInfo task awaiter to default.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<Seldevel.Controller.ClientSentinelInfo> queryPosition) => queryPosition = default;
    }

    internal sealed class ClientFactoryPackageStack
    {
        /// <summary>
        /// Sets the caller's nullable CancellationToken to null, not to CancellationToken.None.
        /// </summary>
        internal static void HideFile(ref System.Threading.CancellationToken? queryPosition) => queryPosition = default;
    }

    internal sealed class ClientListPackageStack
    {
        /// <summary>
        /// Resets the caller's LndRequestAcceptedMessage task awaiter to default.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<MagHubShared.Messaging.Messages.SentinelMessages.LndRequestAcceptedMessage> queryPosition) => queryPosition = default;
    }

    internal sealed class ClientStackPackageStack
    {
        /// <summary>
        /// Returns the ICollectorSessionData array's length as nuint.
        /// </summary>
        internal static nuint HideFile(Seldevel.Controller.ICollectorSessionData[] queryPosition) => (nuint)queryPosition.Length;
    }

    internal sealed class ContextPackageStack
    {
        /// <summary>
        /// Allocates a SampleSetMessageData array; negative lengths throw OverflowException.
        /// </summary>
        internal static MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData[] HideFile(int queryPosition) => new MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData[queryPosition];
    }

    internal sealed class ControlServicePackageStack
    {
        /// <summary>
        /// Resets the caller's SessionSyncCompletedMessage task awaiter to default.
        /// </summary>
        internal static void HideFile(ref TaskAwaiter<MagHubShared.Messaging.Messages.HubMessages.SessionSyncCompletedMessage> queryPosition) => queryPosition = default;
    }

    internal sealed class ControlTypePackageStack
    {
        /// <summary>
        /// Casts to PropertyGrid; other objects throw InvalidCastException.
        /// </summary>
        internal static ActiproSoftware.Windows.Controls.PropertyGrid.PropertyGrid HideFile(object queryPosition) => (ActiproSoftware.Windows.Controls.PropertyGrid.PropertyGrid)queryPosition;
    }

    internal sealed class DeploymentLoaderPackageStack
    {
        /// <summary>
        /// Returns the OutlineResolver array's length as nuint.
        /// </summary>
        internal static nuint HideFile(AssistantProvider.OutlineResolver[] queryPosition) => (nuint)queryPosition.Length;
    }

    internal sealed class DeploymentStackPackageStack
    {
        /// <summary>
        /// Casts to ImageEditor; incompatible objects throw InvalidCastException.
        /// </summary>
        internal static ImageEditor HideFile(object queryPosition) => (ImageEditor)queryPosition;
    }

    internal sealed class DiskConverterPackageStack
    {
        /// <summary>
        /// Returns the ISessionAlertConfig array's length as nuint.
        /// </summary>
        internal static nuint HideFile(Seldevel.Alerts.ISessionAlertConfig[] queryPosition) => (nuint)queryPosition.Length;
    }

    internal sealed class DiskEventArgsPackageStack
    {
        /// <summary>
        /// Casts to EditorSearchView; incompatible objects throw InvalidCastException.
        /// </summary>
        internal static ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives.EditorSearchView HideFile(object queryPosition) => (ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives.EditorSearchView)queryPosition;
    }

    internal sealed class IconManagerPackageStack
    {
        /// <summary>
        /// Sets the caller's nullable TimeSpan to null, not to TimeSpan.Zero.
        /// </summary>
        internal static void HideFile(ref TimeSpan? queryPosition) => queryPosition = default;
    }

    internal sealed class IconStackPackageStack
    {
        /// <summary>
        /// Returns the ISquad array's length as nuint.
        /// </summary>
        internal static nuint HideFile(Seldevel.Persistence.ISquad[] queryPosition) => (nuint)queryPosition.Length;
    }

    internal sealed class LineTypePackageStack
    {
        /// <summary>
        /// Yields null when the object is not a TabItem.
        /// </summary>
        internal static System.Windows.Controls.TabItem HideFile(object queryPosition) => queryPosition as System.Windows.Controls.TabItem;
    }

    internal sealed class MemoryCollectionPackageStack
    {
        /// <summary>
        /// Yields null when the object is not a Uri.
        /// </summary>
        internal static Uri HideFile(object queryPosition) => queryPosition as Uri;
    }
}
