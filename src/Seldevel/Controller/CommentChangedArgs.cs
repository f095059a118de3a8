/*
 * Carries a comment together with the action that changed it.
 */
using Seldevel.Controller;
using Seldevel.Model;

namespace Seldevel.Controller;

[Remoting.ConstructClass(Remoting.ConstructType.All)]
public class CommentChangedArgs : ICommentChangeArgs
{
	public IComment Comment { get; set; }

	public CommentAction Action { get; set; }
}
