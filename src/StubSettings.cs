/*
 * Casts an object to an Action that takes a WPF GridViewColumn; a null input returns null, and
 * delegates of other types throw.
 */
using System;
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class StubSettings
    {
        internal static Action<GridViewColumn> ReduceMethod(object keywordsList)
        {
            return (Action<GridViewColumn>)keywordsList;
        }
    }
}
