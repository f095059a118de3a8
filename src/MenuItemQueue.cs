/*
 * Allocates a DateTime array of the given length, each element DateTime.MinValue, the type's
 * default.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using PacketDotNet;

namespace IxdaRex
{
    sealed class MenuItemQueue
    {
        internal static System.DateTime[] ReduceMethod (int keywordsList)
        {
            return new System.DateTime[keywordsList];
        }
    }
}
