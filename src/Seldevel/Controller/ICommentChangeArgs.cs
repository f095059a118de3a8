/*
 * Reports a comment change: the comment and the CommentAction applied.
 */
namespace Seldevel.Controller
{
	using Model;
	using Remoting;
	using System;

	[Contract ( 1 )]
	public interface ICommentChangeArgs
	{
		[Member ( 1 )]
		IComment Comment { get; set; }

		[Member ( 2 )]
		CommentAction Action { get; set; }
	}
}
