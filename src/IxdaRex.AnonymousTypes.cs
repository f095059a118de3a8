/*
 * Provides two small immutable value holders, a lock-guarded list wrapper, a cast helper and a
 * delegate type. QueueList and PaneStack keep their constructor arguments in readonly fields and
 * base equality, hashing and text on those fields, so two instances with equal fields act as equal
 * keys. ConditionLayout<T> owns one List<T>, and each public method goes through a single
 * ReaderWriterLockSlim: reads take the read lock and changes take the write lock. Callers receive
 * either copies or callbacks that run while the lock is held. PcitureTree.AllocateMenu casts an
 * object to RowDefinition, and FunctionTree describes a four-argument function whose last argument
 * is passed by ref.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Collections;
using System.Threading;
using System.Net.Mail;
using System.Windows.Controls;
using System.Windows;
namespace IxdaRex
{
    /// <summary>
    /// Holds three values that are fixed at construction, and compares and hashes by value.
    /// </summary>
    internal sealed class QueueList<TSubject, TTextBody, THtmlBody>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TSubject subject;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TTextBody textBody;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly THtmlBody htmlBody;

		[DebuggerHidden]
        public QueueList(TSubject Subject, TTextBody TextBody, THtmlBody HtmlBody)
        {
            this.subject = Subject;
            this.textBody = TextBody;
            this.htmlBody = HtmlBody;
        }

        public TSubject Subject
        {
            [DebuggerHidden]
            get
            {
                return this.subject;
            }
        }

        public TTextBody TextBody
        {
            [DebuggerHidden]
            get
            {
                return this.textBody;
            }
        }

        public THtmlBody HtmlBody
        {
            [DebuggerHidden]
            get
            {
                return this.htmlBody;
            }
        }

        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            // The as cast gives null for a null argument or for any other type, including a
            // QueueList with different type arguments, so Equals returns false in those cases.
            QueueList<TSubject, TTextBody, THtmlBody> other = obj as QueueList<TSubject, TTextBody, THtmlBody>;
            return ((other != null)
                && EqualityComparer<TSubject>.Default.Equals(this.subject, other.subject)
                && EqualityComparer<TTextBody>.Default.Equals(this.textBody, other.textBody)
                && EqualityComparer<THtmlBody>.Default.Equals(this.htmlBody, other.htmlBody));
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Starts from a seed multiplied by a constant, then for each field in order multiplies
            // the running value by that constant and adds the field's default-comparer hash, so
            // the field order affects the result.
            return ((unchecked(1368727663 * -1521134295) + EqualityComparer<TSubject>.Default.GetHashCode(this.subject)) * -1521134295 + EqualityComparer<TTextBody>.Default.GetHashCode(this.textBody)) * -1521134295 + EqualityComparer<THtmlBody>.Default.GetHashCode(this.htmlBody);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            // The format string comes from ResourceService.AllocateMenu(1) and receives the three
            // field texts in order as arguments; a null field is passed as a null argument.
            return string.Format(null, ResourceService.AllocateMenu(1), new object[] { (this.subject == null) ? null : this.subject.ToString(), (this.textBody == null) ? null : this.textBody.ToString(), (this.htmlBody == null) ? null : this.htmlBody.ToString() });
        }
    }

    /// <summary>
    /// Pairs a value with an index, fixed at construction, and compares and hashes by both.
    /// </summary>
    internal sealed class PaneStack<TValue, TIndex>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TValue value;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TIndex position;

		[DebuggerHidden]
        public PaneStack(TValue val, TIndex index)
        {
            this.value = val;
            this.position = index;
        }

        public TValue val
        {
            [DebuggerHidden]
            get
            {
                return this.value;
            }
        }

        public TIndex index
        {
            [DebuggerHidden]
            get
            {
                return this.position;
            }
        }

        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            PaneStack<TValue, TIndex> other = obj as PaneStack<TValue, TIndex>;
            return ((other != null)
                && EqualityComparer<TValue>.Default.Equals(this.value, other.value)
                && EqualityComparer<TIndex>.Default.Equals(this.position, other.position));
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            return (unchecked(92315885 * -1521134295) + EqualityComparer<TValue>.Default.GetHashCode(this.value)) * -1521134295 + EqualityComparer<TIndex>.Default.GetHashCode(this.position);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            // Works like QueueList.ToString, but takes its format from key 104 and passes two
            // arguments.
            return string.Format(null, ResourceService.AllocateMenu(104), new object[] { (this.value == null) ? null : this.value.ToString(), (this.position == null) ? null : this.position.ToString() });
        }
    }

	public class ConditionLayout<T>
	{
		protected List<T> activeHandler;

		/// <summary>
		/// NoRecursion means a callback passed to any method here must not call back into the same
		/// instance on that thread, or the lock throws LockRecursionException.
		/// </summary>
		private ReaderWriterLockSlim listLock;

		public ConditionLayout()
		{
			this.activeHandler = new List<T>();
			this.listLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
		}

		/// <summary>
		/// Returns a snapshot copy, so later changes to the list do not affect the result and the
		/// caller can use it without the lock.
		/// </summary>
		public List<T> AllocateMenu()
		{
			List<T> result;
			this.listLock.EnterReadLock();
			result = this.activeHandler.ToList<T>();
			this.listLock.ExitReadLock();
			return result;
		}
		/// <summary>
		/// The action receives the live list under the write lock; any reference to it kept after
		/// the call is no longer protected.
		/// </summary>
		public void JoinClient(Action<List<T>> action)
		{
			this.listLock.EnterWriteLock();
			try
			{
				action(this.activeHandler);
			}
			finally
			{
				this.listLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The read-only view wraps the live list and is guarded only while the action runs.
		/// </summary>
		public void ClearMemory(Action<IReadOnlyCollection<T>> action)
		{
			this.listLock.EnterReadLock();
			try
			{
				action(this.activeHandler.AsReadOnly());
			}
			finally
			{
				this.listLock.ExitReadLock();
			}
		}
		/// <summary>
		/// Removes every item that matches the predicate in one pass under the write lock.
		/// </summary>
		public void SaveComponent(Func<T, bool> predicate)
		{
			this.listLock.EnterWriteLock();
			try
			{
				this.activeHandler.RemoveAll(delegate(T i)
				{
					return predicate(i);
				});
			}
			finally
			{
				this.listLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Removes only the first item that is equal to item; if no item matches, nothing happens.
		/// </summary>
		public void AddNode(T item)
		{
			this.listLock.EnterWriteLock();
			this.activeHandler.Remove(item);
			this.listLock.ExitWriteLock();
		}

		public T FindTemplate(Func<T, bool> predicate)
		{
			this.listLock.EnterReadLock();
			T result;
			try
			{
				result = this.activeHandler.FirstOrDefault(predicate);
			}
			finally
			{
				this.listLock.ExitReadLock();
			}
			return result;
		}

		/// <summary>
		/// Unlike FindTemplate, this throws InvalidOperationException when more than one item
		/// matches, and the lock is still released by the finally block.
		/// </summary>
		public T RebuildSymbol(Func<T, bool> predicate)
		{
			this.listLock.EnterReadLock();
			T result;
			try
			{
				result = this.activeHandler.SingleOrDefault(predicate);
			}
			finally
			{
				this.listLock.ExitReadLock();
			}
			return result;
		}
		public bool ListEmulator(Func<T, bool> predicate)
		{
			this.listLock.EnterReadLock();
			bool result;
			try
			{
				result = this.activeHandler.Any(predicate);
			}
			finally
			{
				this.listLock.ExitReadLock();
			}
			return result;
		}
		public void IncreaseReference(T item)
		{
			this.listLock.EnterWriteLock();
			this.activeHandler.Add(item);
			this.listLock.ExitWriteLock();
		}

		public List<T> IncreaseFunction(Func<T, bool> predicate)
		{
			this.listLock.EnterReadLock();
			List<T> result;
			try
			{
				result = (from i in this.activeHandler
				where predicate(i)
				select i).ToList<T>();
			}
			finally
			{
				this.listLock.ExitReadLock();
			}
			return result;
		}

		/// <summary>
		/// The action runs once per item in list order while the read lock is held, so other
		/// readers can run at the same time but writers wait.
		/// </summary>
		public void ToggleForm(Action<T> action)
		{
			this.listLock.EnterReadLock();
			try
			{
				this.activeHandler.ForEach(delegate(T i)
				{
					action(i);
				});
			}
			finally
			{
				this.listLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Sorts in place; a null comparer uses Comparer&lt;T&gt;.Default.
		/// </summary>
		public void ReduceDomain(IComparer<T> comparer)
		{
			this.listLock.EnterWriteLock();
			try
			{
				this.activeHandler.Sort(comparer);
			}
			finally
			{
				this.listLock.ExitWriteLock();
			}
		}

		public float ProcessSymbol(Func<T, float> selector)
		{
			this.listLock.EnterReadLock();
			float result;
			try
			{
				// Max on an empty sequence throws, so an empty list yields NaN instead; for
				// example, values 1.5 and 3 give 3.
				result = this.activeHandler.Any<T>() ? this.activeHandler.Max(selector) : float.NaN;
			}
			finally
			{
				this.listLock.ExitReadLock();
			}
			return result;
		}
	}
	internal sealed class PcitureTree
	{
		/// <summary>
		/// A null argument returns null, and a non-RowDefinition argument throws
		/// InvalidCastException.
		/// </summary>
		internal static RowDefinition AllocateMenu(object s)
		{
			return (RowDefinition)s;
		}
	}
	/// <summary>
	/// The fourth argument is passed by ref, so the callee can replace the caller's variable.
	/// </summary>
	internal delegate TResult FunctionTree<T1, T2, T3, T4, TResult>(T1 p0, T2 p1, T3 p2, ref T4 p3);
}
