/*
 * Narrows an object to List<EditorInfo>; a list with another element type yields null, and so does
 * a null input.
 */
using System.Windows;
using System.Collections.Generic;
using ScriptEditor;
using Seldevel.Controller;

namespace IxdaRex
{
    internal sealed class ToolbarSettingsComponentEventArgs
    {
        internal static List<EditorInfo> PublishIcon(object nameID)
        {
            return nameID as List<EditorInfo>;
        }
    }
}
