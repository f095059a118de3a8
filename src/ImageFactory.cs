/*
 * Allocates an AlertTarget array of the given length, every element at its default value; a
 * negative length throws OverflowException.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Markup;
using Seldevel.Alerts;
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    sealed class ImageFactory
    {
        internal static AlertTarget[] ReduceMethod (int keywordsList)
        {
            return new AlertTarget[keywordsList];
        }
    }
}
