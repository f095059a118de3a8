/*
 * Declares a static holder for an exception log state, plus two delegates: one takes a window and
 * one filters context menus.
 */
namespace IxdaRex
{
	internal sealed class BuilderFactory
	{
		internal static Seldevel.ExceptionManagement.ExceptionLogState Value;
	}

	public delegate void WindowHandler(MenuContext window);

	public delegate bool ContextMenuFilter(System.Windows.Controls.ContextMenu menu);
}
