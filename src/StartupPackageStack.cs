/*
 * Declares fourteen sealed holder classes, each with one internal static field named queryPosition
 * of a different type, giving code in the assembly one shared slot per class. The fields start as
 * null and nothing here assigns them, so a writer must run before any reader, and no lock guards
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;

namespace IxdaRex
{
	internal sealed class ServerEventArgsPackageStack
	{
		/// <summary>
		/// Code awaiting this source's Task resumes only once another caller completes it.
		/// </summary>
		internal static TaskCompletionSource<AssistantAttribute.PathAttribute> queryPosition;
	}
	internal sealed class SolutionTypePackageStack
	{
		internal static MemoryStream queryPosition;
	}
	internal sealed class StubEventArgsPackageStack
	{
		internal static StoreResolver queryPosition;
	}
	internal sealed class SymbolHelperPackageStack
	{
		internal static Seldevel.ScriptedDOMPage.ControlHtmlElement queryPosition;
	}
	internal sealed class SymbolScopePackageStack
	{
		internal static Seldevel.Controller.ICollectorSessionData queryPosition;
	}
	internal sealed class SymbolServicePackageStack
	{
		internal static DatabaseStream queryPosition;
	}
	internal sealed class SymbolTree
	{
		internal static ControlHelper queryPosition;
	}
	internal sealed class TextFilePackageStack
	{
		internal static FileAttribute queryPosition;
	}
	internal sealed class TreeNodeLoaderPackageStack
	{
		/// <summary>
		/// Every reader shares one stream instance, so its Position moves for all of them.
		/// </summary>
		internal static FileStream queryPosition;
	}
	internal sealed class TreeNodeSettingsPackageStack
	{
		internal static IList<IxdaRex.WPF.SessionManagement.SessionModel> queryPosition;
	}
	internal sealed class VectorOptionsPackageStack
	{
		internal static TemplateQueue[] queryPosition;
	}
	internal sealed class ViewServicePackageStack
	{
		internal static Seldevel.Model.IHostStatDef[] queryPosition;
	}
	internal sealed class XmlFileStackPackageStack
	{
		internal static Task<bool> queryPosition;
	}
	internal sealed class XmlFileTokenPackageStack
	{
		internal static ConditionStack queryPosition;
	}
}
