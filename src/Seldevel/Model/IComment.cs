using System;

namespace Seldevel.Model
{
	public interface IComment
	{
		int DbID { get; set; }
		long CommentID { get; set; }
		DateTime Date { get; set; }
		string Contents { get; set; }
		long UpdateNumber { get; set; }
		bool Deleted { get; set; }
	}
}
