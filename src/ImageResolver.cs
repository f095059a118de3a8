/*
 * Casts an object to ConnectionChangedHandler; an object of any other type raises
 * InvalidCastException.
 */
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Controls;
using Remoting;
using Seldevel.Persistence;
using Seldevel.Controller;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class ImageResolver
    {
        internal static ConnectionChangedHandler ReduceMethod (object keywordsList)
        {
            return (ConnectionChangedHandler)keywordsList;
        }
    }
}
