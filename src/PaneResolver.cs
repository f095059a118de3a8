/*
 * Holds one assembly-wide static list of WPF GridLength values, which is null until some code
 * assigns a list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.NetworkInformation;
using System.Windows;

namespace IxdaRex
{
    internal sealed class PaneResolver
    {
        internal static System.Collections.Generic.List<System.Windows.GridLength> keywordsList;
    }
}
