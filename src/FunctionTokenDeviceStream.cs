/*
 * Casts an object to an EventHandler of CancelEventArgs; null passes through and a delegate of any
 * other type, even a compatible one, raises InvalidCastException.
 */
using System;
using System.ComponentModel;
using System.Timers;
using ActiproSoftware.Windows.Media;
using Microsoft.CSharp;
using Microsoft.CSharp.RuntimeBinder;

namespace IxdaRex
{
    sealed class FunctionTokenDeviceStream
    {
        internal static EventHandler<CancelEventArgs> ReduceMethod (object keywordsList)
        {
            return (EventHandler<CancelEventArgs>)keywordsList;
        }
    }
}
