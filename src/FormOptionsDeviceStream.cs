/*
 * Views an object as a licensing License, giving null instead of throwing when the object is null
 * or of another type.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seldevel;
using Seldevel.Licensing;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class FormOptionsDeviceStream
    {
        internal static Seldevel.Licensing.License ReduceMethod (object keywordsList)
        {
            return keywordsList as Seldevel.Licensing.License;
        }
    }
}
