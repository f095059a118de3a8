/*
 * Collects small static helpers, one per class, and each helper performs a single typed operation
 * so callers can route that step through a method. The operations are hard casts, which throw on a
 * mismatch, and as casts, which yield null instead. Others fetch the RuntimeTypeHandle of a fixed
 * type, reset a ref struct or nullable to its default, read an array length as nuint, allocate an
 * array of a given size, compare two values, or scale a vector. No class holds state and no helper
 * calls another, so they can be used in any order.
 */
using System;

namespace IxdaRex
{
    class SymbolDeviceStream
    {
        /// <summary>
        /// Returns the handle of one fixed type; Type.GetTypeFromHandle turns it back into a Type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(ScriptEditor.CustomCommands).TypeHandle;
        }
    }

    class SymbolDictionary
    {
        /// <summary>
        /// Yields null instead of throwing when the object is anything other than a
        /// ConditionAttribute.
        /// </summary>
        internal static ConditionAttribute ReduceMethod(object keywordsList)
        {
            return keywordsList as ConditionAttribute;
        }
    }

    class SymbolEventArgs
    {
        /// <summary>
        /// Throws InvalidCastException for any object that is not a MethodInfo; a null argument
        /// comes back as null.
        /// </summary>
        internal static System.Reflection.MethodInfo ReduceMethod(object keywordsList)
        {
            return (System.Reflection.MethodInfo)keywordsList;
        }
    }

    class SymbolInvokerDeviceStream
    {
        /// <summary>
        /// A hard cast, so a non-editor object throws InvalidCastException while null passes
        /// through unchanged.
        /// </summary>
        internal static ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor ReduceMethod(object keywordsList)
        {
            return (ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor)keywordsList;
        }
    }

    class SymbolManager
    {
        /// <summary>
        /// Replaces the caller's segment with the default one, whose Array is null and whose Offset
        /// and Count are both 0.
        /// </summary>
        internal static void ReduceMethod(ref ArraySegment<MenuList> keywordsList)
        {
            keywordsList = new ArraySegment<MenuList>();
        }
    }

    class SymbolProviderDeviceStream
    {
        /// <summary>
        /// Overwrites the caller's awaiter with the default value, which refers to no task.
        /// </summary>
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.ExceptionManagement.ExceptionBundle> keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.TaskAwaiter<Seldevel.ExceptionManagement.ExceptionBundle>();
        }
    }

    class SymbolQueue
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static DeviceDictionary ReduceMethod(object keywordsList)
        {
            return (DeviceDictionary)keywordsList;
        }
    }

    class SymbolResolver
    {
        /// <summary>
        /// A hard cast: an object of any other type throws InvalidCastException, and null comes
        /// back as null.
        /// </summary>
        internal static Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair ReduceMethod(object keywordsList)
        {
            return (Org.BouncyCastle.Crypto.AsymmetricCipherKeyPair)keywordsList;
        }
    }

    class SymbolSerializer
    {
        /// <summary>
        /// Compares the raw pointer values, so two IntPtr.Zero arguments give true.
        /// </summary>
        internal static bool ReduceMethod(IntPtr keywordsList, IntPtr pathHandle)
        {
            return keywordsList == pathHandle;
        }
    }

    class SymbolSite
    {
        /// <summary>
        /// A hard cast, so an expression of any other node kind throws InvalidCastException.
        /// </summary>
        internal static System.Linq.Expressions.MemberExpression ReduceMethod(object keywordsList)
        {
            return (System.Linq.Expressions.MemberExpression)keywordsList;
        }
    }

    class SymbolTokenDeviceStream
    {
        /// <summary>
        /// Throws InvalidCastException for any object that is not a PropertyGrid; null passes
        /// through unchanged.
        /// </summary>
        internal static ActiproSoftware.Windows.Controls.PropertyGrid.PropertyGrid ReduceMethod(object keywordsList)
        {
            return (ActiproSoftware.Windows.Controls.PropertyGrid.PropertyGrid)keywordsList;
        }
    }

    class TemplateConverter
    {
        /// <summary>
        /// A hard cast: any other control type throws InvalidCastException, and null comes back as
        /// null.
        /// </summary>
        internal static System.Windows.Controls.ComboBox ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.ComboBox)keywordsList;
        }
    }

    class TemplateInvoker
    {
        /// <summary>
        /// Resets the caller's variable to a zero-length interval, the same value as TimeSpan.Zero.
        /// </summary>
        internal static void ReduceMethod(ref TimeSpan keywordsList)
        {
            keywordsList = new TimeSpan();
        }
    }

    class TemplateLayout
    {
        /// <summary>
        /// Clears the caller's variable through the ref parameter, so the caller sees null after
        /// the call returns.
        /// </summary>
        internal static void ReduceMethod(ref PathScope? keywordsList)
        {
            keywordsList = null;
        }
    }

    class TemplateList
    {
        /// <summary>
        /// Yields null, not an exception, when the object is anything other than a SocketException.
        /// </summary>
        internal static System.Net.Sockets.SocketException ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Net.Sockets.SocketException;
        }
    }

    class TemplateLoaderDeviceStream
    {
        /// <summary>
        /// Overwrites the caller's configured awaiter with the default value, which refers to no
        /// task.
        /// </summary>
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.ConfiguredTaskAwaitable<System.Net.IPAddress[]>.ConfiguredTaskAwaiter keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.ConfiguredTaskAwaitable<System.Net.IPAddress[]>.ConfiguredTaskAwaiter();
        }
    }

    class TemplateSerializer
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static ServerOptions ReduceMethod(object keywordsList)
        {
            return (ServerOptions)keywordsList;
        }
    }

    class TemplateSet
    {
        /// <summary>
        /// Returns the element count as nuint; an int Length is never negative, so the conversion
        /// keeps the value, and a null array throws NullReferenceException.
        /// </summary>
        internal static nuint ReduceMethod(AngleSharp.Dom.INode[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class TemplateSettings
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static ProjectDesigner ReduceMethod(object keywordsList)
        {
            return (ProjectDesigner)keywordsList;
        }
    }

    class TemplateSite
    {
        /// <summary>
        /// Yields null for any other exception type, which lets a caller test and convert in one
        /// step.
        /// </summary>
        internal static OperationCanceledException ReduceMethod(object keywordsList)
        {
            return keywordsList as OperationCanceledException;
        }
    }

    class TemplateStreamDeviceStream
    {
        /// <summary>
        /// Resets the caller's configured string awaiter to its default value, which refers to no
        /// task.
        /// </summary>
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter();
        }
    }

    class TemplateToken
    {
        /// <summary>
        /// Returns the handle of one fixed type; Type.GetTypeFromHandle turns it back into a Type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(TreeNodeType).TypeHandle;
        }
    }

    class TextFileContext
    {
        /// <summary>
        /// Accepts any object that implements the non-generic IList and throws InvalidCastException
        /// for any other; null passes through.
        /// </summary>
        internal static System.Collections.IList ReduceMethod(object keywordsList)
        {
            return (System.Collections.IList)keywordsList;
        }
    }

    class TextFileDeviceStream
    {
        /// <summary>
        /// Clears the caller's variable, so HasValue reads false afterwards.
        /// </summary>
        internal static void ReduceMethod(ref Nullable<TimeSpan> keywordsList)
        {
            keywordsList = null;
        }
    }

    class TextFileHelper
    {
        /// <summary>
        /// Returns the count of configurations as nuint; for example, three elements give 3, and an
        /// empty array gives 0.
        /// </summary>
        internal static nuint ReduceMethod(Seldevel.Settings.IBaseConfiguration[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class TextFileInfoDeviceStream
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static PackageFactory ReduceMethod(object keywordsList)
        {
            return (PackageFactory)keywordsList;
        }
    }

    class TextFileLayoutDeviceStream
    {
        /// <summary>
        /// Overwrites the caller's awaiter with the default value, which refers to no task.
        /// </summary>
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Model.ISentinelConnectionInfo> keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Model.ISentinelConnectionInfo>();
        }
    }

    class TextFileManager
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a string array; null comes back as
        /// null.
        /// </summary>
        internal static string[] ReduceMethod(object keywordsList)
        {
            return (string[])keywordsList;
        }
    }

    class TextFileProviderDeviceStream
    {
        /// <summary>
        /// Resets the caller's handshake awaiter to its default value, which refers to no task.
        /// </summary>
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<Remoting.HandshakeResponse> keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.TaskAwaiter<Remoting.HandshakeResponse>();
        }
    }

    class TextFileSetDeviceStream
    {
        /// <summary>
        /// Overwrites the caller's WebSocket awaiter with the default value, which refers to no
        /// task.
        /// </summary>
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<System.Net.WebSockets.WebSocket> keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.TaskAwaiter<System.Net.WebSockets.WebSocket>();
        }
    }

    class TextFileStreamDeviceStream
    {
        /// <summary>
        /// Returns the number of interfaces as nuint; a null array throws NullReferenceException.
        /// </summary>
        internal static nuint ReduceMethod(System.Net.NetworkInformation.NetworkInterface[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class TextFileTree
    {
        /// <summary>
        /// Returns the handle of the framework's AggregateException type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(AggregateException).TypeHandle;
        }
    }

    class ToolbarResolver
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static StoreProvider ReduceMethod(object keywordsList)
        {
            return (StoreProvider)keywordsList;
        }
    }

    class ToolbarToken
    {
        /// <summary>
        /// Returns the handle of the built-in char type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(char).TypeHandle;
        }
    }

    class Toolbox
    {
        /// <summary>
        /// Returns the handle of the built-in byte type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(byte).TypeHandle;
        }
    }

    class ToolboxDesignerDeviceStream
    {
        /// <summary>
        /// Returns the handle of one fixed Remoting type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(Remoting.HasSurrogateType).TypeHandle;
        }
    }

    class ToolboxDictionary
    {
        /// <summary>
        /// Yields null when the object is not sample-set message data.
        /// </summary>
        internal static MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData ReduceMethod(object keywordsList)
        {
            return keywordsList as MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData;
        }
    }

    class ToolboxEditor
    {
        /// <summary>
        /// Unlike the as-based SocketException helper, this one throws InvalidCastException on a
        /// mismatch; null still passes through.
        /// </summary>
        internal static System.Net.Sockets.SocketException ReduceMethod(object keywordsList)
        {
            return (System.Net.Sockets.SocketException)keywordsList;
        }
    }

    class ToolboxOptions
    {
        /// <summary>
        /// Returns the handle of the WPF GridViewColumnHeader type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Windows.Controls.GridViewColumnHeader).TypeHandle;
        }
    }

    class ToolboxQueueDeviceStream
    {
        /// <summary>
        /// Returns the handle of one fixed Remoting type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(Remoting.Contract).TypeHandle;
        }
    }

    class ToolboxStream
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static DirectoryConverter ReduceMethod(object keywordsList)
        {
            return (DirectoryConverter)keywordsList;
        }
    }

    class ToolboxTokenDeviceStream
    {
        /// <summary>
        /// Returns the handle of one fixed type; Type.GetTypeFromHandle turns it back into a Type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(IxdaRex.WPF.Helpers.WINDOWPLACEMENT).TypeHandle;
        }
    }

    class TreeNodeConverter
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a delegate assignable to this Action
        /// type; a null delegate comes back as null.
        /// </summary>
        internal static Action<Seldevel.ScriptedDOMPage.CheckableControlHtmlElement> ReduceMethod(object keywordsList)
        {
            return (Action<Seldevel.ScriptedDOMPage.CheckableControlHtmlElement>)keywordsList;
        }
    }

    class TreeNodeEditor
    {
        /// <summary>
        /// Returns the count of snapshots as nuint; an empty array gives 0.
        /// </summary>
        internal static nuint ReduceMethod(Seldevel.Persistence.ISessionSnapshot[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class TreeNodeInvoker
    {
        /// <summary>
        /// Through array covariance, this also accepts arrays whose elements derive from
        /// CommentMessageData, and it yields null for anything else.
        /// </summary>
        internal static MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData[] ReduceMethod(object keywordsList)
        {
            return keywordsList as MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData[];
        }
    }

    class TreeNodeList
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static FormSite ReduceMethod(object keywordsList)
        {
            return (FormSite)keywordsList;
        }
    }

    class TreeNodeResolver
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static DriveSettings ReduceMethod(object keywordsList)
        {
            return (DriveSettings)keywordsList;
        }
    }

    class TreeNodeTable
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static MenuContext ReduceMethod(object keywordsList)
        {
            return (MenuContext)keywordsList;
        }
    }

    class VectorCollection
    {
        /// <summary>
        /// Returns the handle of one fixed attribute type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(Seldevel.Settings.SettingAttribute).TypeHandle;
        }
    }

    class VectorEditor
    {
        /// <summary>
        /// Yields null when the object is not an AlertSystem.
        /// </summary>
        internal static Seldevel.Alerts.AlertSystem ReduceMethod(object keywordsList)
        {
            return keywordsList as Seldevel.Alerts.AlertSystem;
        }
    }

    class VectorFactory
    {
        /// <summary>
        /// Returns the handle of the closed generic List of string; List of any other element type
        /// has a different handle.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Collections.Generic.List<string>).TypeHandle;
        }
    }

    class VectorInfo
    {
        /// <summary>
        /// True when the two differ; two null arguments count as equal and give false.
        /// </summary>
        internal static bool ReduceMethod(System.Reflection.MethodInfo keywordsList, System.Reflection.MethodInfo pathHandle)
        {
            return keywordsList != pathHandle;
        }
    }

    class VectorQueue
    {
        /// <summary>
        /// Throws InvalidCastException for any object that is not a ScrollViewer; null passes
        /// through.
        /// </summary>
        internal static System.Windows.Controls.ScrollViewer ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.ScrollViewer)keywordsList;
        }
    }

    class VectorResolver
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static ToolboxCollection ReduceMethod(object keywordsList)
        {
            return (ToolboxCollection)keywordsList;
        }
    }

    class VectorSerializer
    {
        /// <summary>
        /// A hard cast: any other control type throws InvalidCastException.
        /// </summary>
        internal static ActiproSoftware.Windows.Controls.Editors.PartEditBox ReduceMethod(object keywordsList)
        {
            return (ActiproSoftware.Windows.Controls.Editors.PartEditBox)keywordsList;
        }
    }

    class VectorSet
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a delegate assignable to
        /// MessageReceivedHandler.
        /// </summary>
        internal static Remoting.MessageReceivedHandler ReduceMethod(object keywordsList)
        {
            return (Remoting.MessageReceivedHandler)keywordsList;
        }
    }

    class VectorSettings
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a delegate assignable to this Action
        /// type; null passes through.
        /// </summary>
        internal static Action<string, bool> ReduceMethod(object keywordsList)
        {
            return (Action<string, bool>)keywordsList;
        }
    }

    class VectorStack
    {
        /// <summary>
        /// Scales both components by the factor; for example, (2, 3) times 1.5 gives (3, 4.5), a
        /// factor of 0 gives the zero vector, and a negative factor reverses the direction.
        /// </summary>
        internal static System.Windows.Vector ReduceMethod(System.Windows.Vector keywordsList, double pathHandle)
        {
            return keywordsList * pathHandle;
        }
    }

    class VectorStream
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a delegate assignable to this
        /// two-argument Action type.
        /// </summary>
        internal static Action<Seldevel.ScriptedDOMPage.RangeControlHtmlElement, float> ReduceMethod(object keywordsList)
        {
            return (Action<Seldevel.ScriptedDOMPage.RangeControlHtmlElement, float>)keywordsList;
        }
    }

    class VectorTable
    {
        /// <summary>
        /// Yields null when the object is not a sample-set message data array; through covariance,
        /// arrays of derived elements also pass.
        /// </summary>
        internal static MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData[] ReduceMethod(object keywordsList)
        {
            return keywordsList as MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData[];
        }
    }

    class VectorToken
    {
        /// <summary>
        /// Returns the handle of the DateTimeOffset type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(DateTimeOffset).TypeHandle;
        }
    }

    class VectorTreeDeviceStream
    {
        /// <summary>
        /// Yields null when the object is not a FormLayout.
        /// </summary>
        internal static FormLayout ReduceMethod(object keywordsList)
        {
            return keywordsList as FormLayout;
        }
    }

    class ViewContext
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a delegate assignable to this
        /// three-argument Action type.
        /// </summary>
        internal static Action<Seldevel.ScriptedDOMPage.ControlHtmlElement, global::AngleSharp.Html.Dom.IHtmlElement, string> ReduceMethod(object keywordsList)
        {
            return (Action<Seldevel.ScriptedDOMPage.ControlHtmlElement, global::AngleSharp.Html.Dom.IHtmlElement, string>)keywordsList;
        }
    }

    class ViewDictionary
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static TreeNodeType ReduceMethod(object keywordsList)
        {
            return (TreeNodeType)keywordsList;
        }
    }

    class ViewEventArgs
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static ProjectConverter ReduceMethod(object keywordsList)
        {
            return (ProjectConverter)keywordsList;
        }
    }

    class ViewHelper
    {
        /// <summary>
        /// Yields null for any other element type, so a caller can check the result instead of
        /// catching an exception.
        /// </summary>
        internal static System.Windows.Controls.TreeViewItem ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Windows.Controls.TreeViewItem;
        }
    }

    class ViewInvoker
    {
        /// <summary>
        /// True when the two fields differ; two null arguments give false.
        /// </summary>
        internal static bool ReduceMethod(System.Reflection.FieldInfo keywordsList, System.Reflection.FieldInfo pathHandle)
        {
            return keywordsList != pathHandle;
        }
    }

    class ViewListDeviceStream
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static Stub ReduceMethod(object keywordsList)
        {
            return (Stub)keywordsList;
        }
    }

    class ViewOptions
    {
        /// <summary>
        /// Returns the count of menu lists as nuint; a null array throws NullReferenceException.
        /// </summary>
        internal static nuint ReduceMethod(MenuList[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class ViewQueue
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a delegate assignable to this Action
        /// type.
        /// </summary>
        internal static Action<ComponentOptions[]> ReduceMethod(object keywordsList)
        {
            return (Action<ComponentOptions[]>)keywordsList;
        }
    }

    class ViewSerializerDeviceStream
    {
        /// <summary>
        /// Returns the count of image types as nuint; an empty array gives 0.
        /// </summary>
        internal static nuint ReduceMethod(ImageType[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class ViewService
    {
        /// <summary>
        /// Returns the count of comment messages as nuint; for example, five elements give 5.
        /// </summary>
        internal static nuint ReduceMethod(MagHubShared.Messaging.Messages.SentinelMessages.CommentMessageData[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class ViewSet
    {
        /// <summary>
        /// Yields null when the object is not a Storyboard.
        /// </summary>
        internal static System.Windows.Media.Animation.Storyboard ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Windows.Media.Animation.Storyboard;
        }
    }

    class ViewSettingsDeviceStream
    {
        /// <summary>
        /// Returns the count of address entries as nuint; a null array throws
        /// NullReferenceException.
        /// </summary>
        internal static nuint ReduceMethod(System.Net.NetworkInformation.UnicastIPAddressInformation[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class ViewType
    {
        /// <summary>
        /// Allocates an array of the requested length, with every slot holding the default value; 0
        /// gives an empty array and a negative length throws OverflowException.
        /// </summary>
        internal static DriveLoader[] ReduceMethod(int keywordsList)
        {
            return new DriveLoader[keywordsList];
        }
    }

    class WindowAttribute
    {
        /// <summary>
        /// Yields null when the object does not implement IDisposable, so a caller can dispose it
        /// only when it is non-null.
        /// </summary>
        internal static System.IDisposable ReduceMethod(object keywordsList)
        {
            return keywordsList as System.IDisposable;
        }
    }

    class WindowEventArgs
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a delegate assignable to this Action
        /// type.
        /// </summary>
        internal static Action<MagHubShared.Messaging.Messages.MagnetoMessages.CloseMessage> ReduceMethod(object keywordsList)
        {
            return (Action<MagHubShared.Messaging.Messages.MagnetoMessages.CloseMessage>)keywordsList;
        }
    }

    class WindowHelper
    {
        /// <summary>
        /// Returns the handle of the DescriptionAttribute type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.ComponentModel.DescriptionAttribute).TypeHandle;
        }
    }

    class WindowInfoDeviceStream
    {
        /// <summary>
        /// Overwrites the caller's MemoryStream awaiter with the default value, which refers to no
        /// task.
        /// </summary>
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<System.IO.MemoryStream> keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.TaskAwaiter<System.IO.MemoryStream>();
        }
    }

    class WindowLoader
    {
        /// <summary>
        /// Throws InvalidCastException when the object holds any other type.
        /// </summary>
        internal static Seldevel.Utils.Enumeration ReduceMethod(object keywordsList)
        {
            return (Seldevel.Utils.Enumeration)keywordsList;
        }
    }

    class WindowOptions
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a delegate assignable to this
        /// EventHandler type.
        /// </summary>
        internal static EventHandler<TreeNodeEventArgs> ReduceMethod(object keywordsList)
        {
            return (EventHandler<TreeNodeEventArgs>)keywordsList;
        }
    }

    class WindowSet
    {
        /// <summary>
        /// Yields null when the object is not a DescriptionAttribute, for example when it is some
        /// other attribute.
        /// </summary>
        internal static System.ComponentModel.DescriptionAttribute ReduceMethod(object keywordsList)
        {
            return keywordsList as System.ComponentModel.DescriptionAttribute;
        }
    }

    class WindowStack
    {
        /// <summary>
        /// Returns the count of events as nuint; an empty array gives 0.
        /// </summary>
        internal static nuint ReduceMethod(System.Reflection.EventInfo[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class WindowStream
    {
        /// <summary>
        /// Uses whatever equality ControlElementPosition defines for the == operator.
        /// </summary>
        internal static bool ReduceMethod(Seldevel.ScriptedDOMPage.ControlElementPosition keywordsList, Seldevel.ScriptedDOMPage.ControlElementPosition pathHandle)
        {
            return keywordsList == pathHandle;
        }
    }

    class WindowTreeDeviceStream
    {
        /// <summary>
        /// Resets the caller's address awaiter to its default value, which refers to no task.
        /// </summary>
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<System.Net.IPAddress> keywordsList)
        {
            keywordsList = new System.Runtime.CompilerServices.TaskAwaiter<System.Net.IPAddress>();
        }
    }

    class WindowType
    {
        /// <summary>
        /// A hard cast: any other element throws InvalidCastException, and null comes back as null.
        /// </summary>
        internal static System.Windows.Controls.Primitives.StatusBarItem ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.Primitives.StatusBarItem)keywordsList;
        }
    }

    class XmlFileAttribute
    {
        /// <summary>
        /// Throws InvalidCastException for any object that is not a ListView; null passes through.
        /// </summary>
        internal static System.Windows.Controls.ListView ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.ListView)keywordsList;
        }
    }

    class XmlFileFactory
    {
        /// <summary>
        /// Allocates the requested number of slots, each one null until it is filled; a negative
        /// length throws OverflowException.
        /// </summary>
        internal static Func<string>[] ReduceMethod(int keywordsList)
        {
            return new Func<string>[keywordsList];
        }
    }

    class XmlFileLoaderDeviceStream
    {
        /// <summary>
        /// Yields null when the object is not an IPAddress.
        /// </summary>
        internal static System.Net.IPAddress ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Net.IPAddress;
        }
    }

    class XmlFileManager
    {
        /// <summary>
        /// Returns the handle of the TargetInvocationException type.
        /// </summary>
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Reflection.TargetInvocationException).TypeHandle;
        }
    }


    class XmlFileQueue
    {
        /// <summary>
        /// Returns the count of IL-to-native map entries as nuint; a null array throws
        /// NullReferenceException.
        /// </summary>
        internal static nuint ReduceMethod(Microsoft.Diagnostics.Runtime.ILToNativeMap[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }

    class XmlFileSerializer
    {
        /// <summary>
        /// Yields null when the object is not a TextBlock.
        /// </summary>
        internal static System.Windows.Controls.TextBlock ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Windows.Controls.TextBlock;
        }
    }

    class XmlFileServiceDeviceStream
    {
        /// <summary>
        /// Throws InvalidCastException unless the object is a delegate assignable to this Action
        /// type.
        /// </summary>
        internal static Action<Seldevel.Persistence.ISessionSnapshot> ReduceMethod(object keywordsList)
        {
            return (Action<Seldevel.Persistence.ISessionSnapshot>)keywordsList;
        }
    }

    class XmlFileStack
    {
        /// <summary>
        /// Throws InvalidCastException for any object that is not a Button; null passes through.
        /// </summary>
        internal static System.Windows.Controls.Button ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.Button)keywordsList;
        }
    }

    class XmlFileTable
    {
        /// <summary>
        /// Resets the caller's rectangle to position (0, 0) with zero width and height, a value
        /// that differs from Rect.Empty.
        /// </summary>
        internal static void ReduceMethod(ref System.Windows.Rect keywordsList)
        {
            keywordsList = new System.Windows.Rect();
        }
    }

    class XmlFileTree
    {
        /// <summary>
        /// Yields null when the object is not a HopRow.
        /// </summary>
        internal static IxdaRex.WPF.HopRow ReduceMethod(object keywordsList)
        {
            return keywordsList as IxdaRex.WPF.HopRow;
        }
    }

    class XmlFileType
    {
        /// <summary>
        /// Allocates the requested number of converter slots, each one null; 0 gives an empty array
        /// and a negative length throws OverflowException.
        /// </summary>
        internal static Newtonsoft.Json.JsonConverter[] ReduceMethod(int keywordsList)
        {
            return new Newtonsoft.Json.JsonConverter[keywordsList];
        }
    }
}
