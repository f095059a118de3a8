using System;
using System.Collections.Generic;
using System.Linq;
using Remoting;
using Seldevel.Model;

namespace IxdaRex
{
	/// <summary>
	/// A comment entry.
	/// </summary>
	[ConstructClass(ConstructType.All)]
	public class PaneHelper : IComment
	{
		/// <summary>
		/// Database row ID
		/// </summary>
		public int DbID { get; set; }
		/// <summary>
		/// Globally unique ID
		/// </summary>
		public long CommentID { get; set; }
		/// <summary>
		/// When the comment was recorded
		/// </summary>
		public DateTime Date { get; set; }
		/// <summary>
		/// Message
		/// </summary>
		public string Contents { get; set; }
		/// <summary>
		/// Arbitrary number indicating when the comment was last changed. Used to catch up.
		/// </summary>
		public long UpdateNumber { get; set; }
		/// <summary>
		/// True if deleted
		/// </summary>
		public bool Deleted { get; set; }

		/// <summary>
		/// Initializes a new instance of 'IxdaRex.PaneHelper'.
		/// </summary>
		public PaneHelper()
		{
		}

		/// <summary>
		/// New comment
		/// </summary>
		public PaneHelper(DateTime d, string m)
		{
			Date = d;
			Contents = m;
		}

		/// <summary>
		/// Load from comment object
		/// </summary>
		/// <param name="c"></param>
		public PaneHelper(IComment c)
		{
			// UpdateNumber and Deleted are not copied, so a copy starts at update 0 and counts as
			// not deleted.
			DbID = c.DbID;
			Date = c.Date;
			Contents = c.Contents;
			CommentID = c.CommentID;
		}
	}

	/// <summary>
	/// Contains the list of comments
	/// </summary>
	public class RegistryScope
	{
		readonly List<PaneHelper> _comments = new List<PaneHelper>();
		readonly List<PaneHelper> _deleted = new List<PaneHelper>();
		long _updateNumberCounter;
		long _commentIdCounter;

		/// <summary>
		/// This is incremented each time a comment changes.
		/// </summary>
		public long ReduceMethod => _updateNumberCounter;
		/// <summary>
		/// Increments and returns update number
		/// </summary>
		public long UncheckGroup()
		{
			return System.Threading.Interlocked.Increment(ref _updateNumberCounter);
		}

		/// <summary>
		/// This is incremented each time a comment is added
		/// </summary>
		public long UpdateMemory => _commentIdCounter;
		/// <summary>
		/// Returns the next comment id
		/// </summary>
		public long LoadPackage()
		{
			return System.Threading.Interlocked.Increment(ref _commentIdCounter);
		}

		/// <summary>
		/// Gets all the comments
		/// </summary>
		public PaneHelper[] ClearOutline()
		{
			lock (_comments)
				return _comments.ToArray();
		}

		/// <summary>
		/// Determines if a comment with the given comment ID exists.
		/// </summary>
		public bool ClearTemplate(long id)
		{
			lock (_comments)
				return _comments.Any(c => c.CommentID == id);
		}

		/// <summary>
		/// Gets all comments matching the predicate.
		/// </summary>
		public System.Collections.Generic.IList<PaneHelper> IncreaseActivity(Func<PaneHelper, bool> predicate)
		{
			lock (_comments)
				return _comments.Where(predicate).ToList();
		}

		/// <summary>
		/// Gets all comments matching the predicate, cast to the given type. The predicate runs under the lock, so be careful doing too much there.
		/// </summary>
		public IList<I> IncreaseActivity<I>(Func<PaneHelper, bool> predicate) where I : IComment
		{
			lock (_comments)
				return _comments.Where(predicate).Cast<I>().ToList();
		}

		/// <summary>
		/// Runs a custom search over the comments. The function runs under the lock, so be careful doing too much there.
		/// </summary>
		/// <param name="search"></param>
		/// <returns></returns>
		public PaneHelper UnregisterView(Func<List<PaneHelper>, PaneHelper> search)
		{
			lock (_comments)
				return search(_comments);
		}

		/// <summary>
		/// Adds an existing comment and advances the counters past it.
		/// </summary>
		public void HidePage(PaneHelper e)
		{
			lock (_comments)
			{
				// The counters are raised past loaded values, so comments created later never
				// reuse a loaded ID or update number. For example, after loading CommentID 40, the
				// next new ID is 41.
				if (e.UpdateNumber > _updateNumberCounter)
					_updateNumberCounter = e.UpdateNumber;
				if (e.CommentID > _commentIdCounter)
					_commentIdCounter = e.CommentID;
				_comments.Add(e);
			}
		}

		/// <summary>
		/// Creates a new comment
		/// </summary>
		public PaneHelper TestDirectory(DateTime d, string m)
		{
			PaneHelper c;
			lock (_comments)
			{
				c = LoadBitmap(d, m);
				_comments.Add(c);
			}
			return c;
		}

		/// <summary>
		/// Creates a comment. Doesn't add to container.
		/// </summary>
		public PaneHelper LoadBitmap(DateTime d, string m)
		{
			// Both counters use Interlocked, so IDs stay unique even when this runs outside the
			// list lock.
			lock (_comments)
				return new PaneHelper() { CommentID = LoadPackage(), UpdateNumber = UncheckGroup(), Date = d, Contents = m };
		}

		/// <summary>
		/// Removes the comment, returns null if not found.
		/// </summary>
		public PaneHelper SplitClient(long id)
		{
			PaneHelper comment;
			lock (_comments)
			{
				comment = _comments.FirstOrDefault(c => c.CommentID == id);
				if (comment == null)
					return null;
				// Deletion takes a new update number before the comment leaves the list, and the
				// removed instance is returned to the caller.
				comment.UpdateNumber = UncheckGroup();
				comment.Deleted = true;
				_comments.Remove(comment);
				_deleted.Add(comment);
			}
			return comment;
		}

		/// <summary>
		/// Updates the comment. Returns null if comment not found.
		/// </summary>
		public PaneHelper ReducePlugin(long id, string m)
		{
			PaneHelper comment;
			lock (_comments)
			{
				comment = _comments.FirstOrDefault(c => c.CommentID == id);
				if (comment == null)
					return null;
				comment.UpdateNumber = UncheckGroup();
				comment.Contents = m;
			}
			return comment;
		}

		/// <summary>
		/// Counts comments.
		/// </summary>
		public int IncreaseAddin => _comments.Count;

		/// <summary>
		/// Returns the list of comments between the given start exclusive and our latest update number inclusive, ordered by update number, or null if none.
		/// </summary>
		public PaneHelper[] DisconnectLine(long begin)
		{
			// The end bound is read before the lock. Changes made after this read are left for the
			// next call, which passes this end as its begin.
			var end = _updateNumberCounter;
			var comments = new List<PaneHelper>();
			lock (_comments)
			{
				foreach (var c in _comments)
					if (c.UpdateNumber > begin && c.UpdateNumber <= end)
						comments.Add(c);
				foreach (var c in _deleted)
					if (c.UpdateNumber > begin && c.UpdateNumber <= end)
						comments.Add(c);
			}
			// The list is never null, so an empty array comes back when nothing changed. Deleted
			// comments are reported from the deleted list, flagged as deleted.
			return comments?.OrderBy(c => c.UpdateNumber).ToArray();
		}
	}
}
