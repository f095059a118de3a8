namespace Seldevel.Controller
{
	/// <summary>
	/// What happened to a comment.
	/// </summary>
	public enum CommentAction
	{
		Add,
		Update,
		Remove
	}
}
