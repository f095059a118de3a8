/*
 * This file holds three pieces: static helpers over the shared MvvmLight Messenger.Default, a
 * dictionary wrapper that exposes values to WPF, and visual-tree lookup extensions.
 * ObservableConcurrentTaggedList keeps all of its state in an inner
 * ObservableConcurrentDictionary. It re-raises that dictionary's collection events with the
 * key/value pairs reduced to their values, so bound lists see only the values. The FindElement and
 * FindParent extensions look up elements by name or by walking up the visual tree.
 */
using GalaSoft.MvvmLight.Messaging;
using IxdaRex.WPF;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace IxdaRex
{
	/// <summary>
	/// Every call goes through the single Messenger.Default instance, so every sender and recipient
	/// in the process shares the same registrations.
	/// </summary>
	public class ToolboxList
	{
		public static void Send<TClass>
			(TClass msg) where TClass : MessageBase =>
				Messenger.Default.Send<TClass>(msg);

		public static void Register<TClass>
			(object recipient, Action<TClass> action) where TClass : MessageBase =>
				Messenger.Default.Register<TClass>(recipient, action);

		/// <summary>
		/// Unregister removes every message registration held by the recipient, not only the ones
		/// for a single message type.
		/// </summary>
		public static void Unregister(object recipient) => 
			Messenger.Default.Unregister(recipient);
	}
}

namespace IxdaRex.WPF.WpfUtilities
{
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;

	/// <summary>
	/// Tagged values are stored by key but presented as a list of values. Enumerating through
	/// IEnumerable or IEnumerable&lt;TValue&gt;, as an ItemsSource binding does, yields the values.
	/// A foreach on the concrete type picks the public GetEnumerator instead and yields key/value
	/// pairs.
	/// </summary>
	public class ObservableConcurrentTaggedList<TTag, TValue>
		: IEnumerable<TValue>, IDictionary<TTag, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
	{
		private readonly ObservableConcurrentDictionary<TTag, TValue> _innerDictionary
			= new ObservableConcurrentDictionary<TTag, TValue>();

		public ObservableConcurrentTaggedList()
		{
			this._innerDictionary.CollectionChanged += this.InnerDictionaryCollectionChanged;
		}
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// The incoming event arguments describe KeyValuePair items. For Add and Remove, new
		/// arguments carrying only the values are built. Other actions, such as Reset, are
		/// forwarded unchanged.
		/// </summary>
		private void InnerDictionaryCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var newArgs = e;

			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// The pattern test succeeds whenever NewItems is non-null. The cast only runs
					// when ToList enumerates the items.
					if (e.NewItems?.Cast<KeyValuePair<TTag, TValue>>() is IEnumerable<KeyValuePair<TTag, TValue>> newItems)
					{
						newArgs = new NotifyCollectionChangedEventArgs(
							e.Action, newItems.Select(x => x.Value).ToList());
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					if (e.OldItems?.Cast<KeyValuePair<TTag, TValue>>() is IEnumerable<KeyValuePair<TTag, TValue>> oldItem)
					{
						newArgs = new NotifyCollectionChangedEventArgs(
							e.Action, oldItem.Select(x => x.Value).ToList());
					}
					break;
			}

			// The sender passed on is the inner dictionary, not this wrapper.
			this.CollectionChanged?.Invoke(sender, newArgs);
		}

		/// <summary>
		/// Handlers are attached directly to the inner dictionary, so its property notifications,
		/// such as a changed Count, reach subscribers without being wrapped.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add => this._innerDictionary.PropertyChanged += value;
			remove => this._innerDictionary.PropertyChanged -= value;
		}

		IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator() =>
			((IDictionary<TTag, TValue>) this._innerDictionary).Values.GetEnumerator();

		/// <summary>
		/// В случае, если ключ <paramref name="tag">tag &lt; TTag &gt;</paramref>
		/// уже существует, вызывает метод делегата <see cref="Func{TTag, TValue, TValue}"/>
		/// с результирующим значением <see cref="TValue"/>; иначе добавляет значение.
		/// </summary>
		/// <param name="tag">Key of type <see cref="TTag"/>.</param>
		/// <param name="value">Value of type <see cref="TValue"/></param>
		/// <param name="update">Метод на случай, если значение ключа уже существует.
		/// <para>Результирующий тип - <see cref="TValue"/></para>
		/// </param>
		public void AddOrUpdate(TTag tag, TValue value, Func<TTag, TValue, TValue> update)
		{
			// When the key exists, the value argument is ignored and update receives the stored
			// value. For example, a stored 5 with update (k, v) => v + 1 becomes 6. When the key
			// is absent, value is added and update is never called.
			if (this._innerDictionary.ContainsKey(tag))
			{
				var result = update(tag, this._innerDictionary[tag]);
				this._innerDictionary[tag] = result;
			}
			else
			{
				this._innerDictionary.Add(tag, value);
			}
		}
		public TValue this[TTag key]
		{
			get => this._innerDictionary[key];
			set => this._innerDictionary[key] = value;
		}

		public int Count => ((IDictionary<TTag, TValue>) this._innerDictionary).Count;
		public bool IsReadOnly => ((IDictionary<TTag, TValue>) this._innerDictionary).IsReadOnly;
		public ICollection<TTag> Keys => this._innerDictionary.Keys;
		public ICollection<TValue> Values => this._innerDictionary.Values;

		public void Add(KeyValuePair<TTag, TValue> item) =>
			((IDictionary<TTag, TValue>) this._innerDictionary).Add(item);
		public void Add(TTag key, TValue value) =>
			this._innerDictionary.Add(key, value);
		public void Clear() =>
			((IDictionary<TTag, TValue>) this._innerDictionary).Clear();
		public bool Contains(KeyValuePair<TTag, TValue> item) =>
			((IDictionary<TTag, TValue>) this._innerDictionary).Contains(item);
		public bool ContainsKey(TTag key) =>
			this._innerDictionary.ContainsKey(key);
		public void CopyTo(KeyValuePair<TTag, TValue>[] array, int arrayIndex) =>
			((IDictionary<TTag, TValue>) this._innerDictionary).CopyTo(array, arrayIndex);
		public IEnumerator<KeyValuePair<TTag, TValue>> GetEnumerator() =>
			((IDictionary<TTag, TValue>) this._innerDictionary).GetEnumerator();
		public bool Remove(KeyValuePair<TTag, TValue> item) =>
			((IDictionary<TTag, TValue>) this._innerDictionary).Remove(item);
		public bool Remove(TTag key) =>
			this._innerDictionary.Remove(key);
		public bool TryGetValue(TTag key, out TValue value) =>
			this._innerDictionary.TryGetValue(key, out value);

		/// <summary>
		/// The non-generic enumerator also yields values, which matches what WPF bindings iterate.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator() =>
			((IDictionary<TTag, TValue>) this._innerDictionary).Values.GetEnumerator();
	}
}

namespace IxdaRex
{
	public static class DriveConverter
	{
		/// <summary>
		/// FindName returns null when no element has that name, and the cast then yields null. A
		/// found element of another type throws InvalidCastException.
		/// </summary>
		public static T FindElement<T>(this FrameworkElement a, string x) 
			where T : Visual => 
				(T)a.FindName(x);

		/// <summary>
		/// The walk starts at the child's parent, so the child itself is never returned. It yields
		/// the nearest ancestor of type TChild, or null once the root is passed. For example, a
		/// Button inside a StackPanel inside a Grid reaches the Grid after two steps.
		/// </summary>
		public static TChild FindParent<TChild>
			(this DependencyObject child) where TChild : DependencyObject {
			TChild parent = null;
			var parentObject = child;

			do {
				parentObject = VisualTreeHelper.GetParent(parentObject);

				if (parentObject == null) break;

				if (parentObject is TChild) {
					parent = (TChild)parentObject;
				}
			} while (parent == null);

			return parent;
		}
	}
}
