/*
 * Defines a dictionary contract that also inherits BuilderEventArgs and adds one method taking a
 * key and two value factories.
 */
using System;
using System.Collections.Concurrent;

namespace IxdaRex
{
	public interface MemoryDictionary<TKey, TValue> : System.Collections.Generic.IDictionary<TKey, TValue>, BuilderEventArgs
	{
		TValue PublishProject(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory);
	}
}
