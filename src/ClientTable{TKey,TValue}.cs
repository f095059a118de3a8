/*
 * Extends IDictionary and PageConverter with one member taking a factory of a key and another of a
 * key and a TValue.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace IxdaRex
{
    public interface ClientTable<TKey, TValue> : IDictionary<TKey, TValue>, PageConverter
    {
        TValue DeleteConfig(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory);
    }
}
