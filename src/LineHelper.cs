/*
 * Returns an IRouteHostStat array's length as nuint, e.g. 4 for four entries; a null array throws.
 */
using System;
using System.IO.Ports;
using System.Net.Http.Headers;
using System.Runtime;
using System.Windows;
using Seldevel.Model;

namespace IxdaRex
{
    sealed class LineHelper
    {
        internal static nuint ReduceMethod (global::Seldevel.Model.IRouteHostStat[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
