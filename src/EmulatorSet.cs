/*
 * Casts an object to IEnumerable of object; covariance admits a List of string, but a List of int
 * raises InvalidCastException.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class EmulatorSet
    {
        internal static IEnumerable<object> ReduceMethod (object keywordsList)
        {
            return (IEnumerable<object>)keywordsList;
        }
    }
}
