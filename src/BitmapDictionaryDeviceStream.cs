/*
 * Casts an object to a WPF ComboBoxItem with as; anything else, including null, yields null.
 */
using MessagePack;
using Remoting;
using System.Net.Sockets;
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class BitmapDictionaryDeviceStream
    {
        internal static ComboBoxItem ReduceMethod(object keywordsList)
        {
            return keywordsList as ComboBoxItem;
        }
    }
}
