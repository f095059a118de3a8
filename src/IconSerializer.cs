/*
 * Reports whether two ControlElementPosition values differ, as judged by the != operator that C#
 * applies to that type; equal positions give false.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Seldevel.ScriptedDOMPage;
using System.Xml.Serialization;

namespace IxdaRex
{
    sealed class IconSerializer
    {
        internal static bool ReduceMethod (Seldevel.ScriptedDOMPage.ControlElementPosition keywordsList, Seldevel.ScriptedDOMPage.ControlElementPosition pathHandle)
        {
            return keywordsList != pathHandle;
        }
    }
}
