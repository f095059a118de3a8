/*
 * Wires an editable combo box so that committed text goes through a caller-supplied callback, and
 * any non-null text it returns replaces the combo's text and is fully selected. Text counts as
 * committed when it is picked from the list or with the arrow keys, when focus leaves after an
 * edit, or when Return or Escape is released. The handlers share two captured locals: the last key
 * released and the text held when focus arrived.
 */
using IxdaRex.WPF;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxdaRex
{
    internal static class AddinEventArgs
    {
        public delegate string XmlFileList(string newContent, bool reset = false);

        public static void CreateEvents(this ComboBox combo, XmlFileList subscript)
        {
            Action<string, bool> action = (newContent, reset) =>
            {
                // The callback's return decides everything: null leaves the combo untouched, and
                // any other string becomes its text.
                var text = subscript(newContent, false);
                if (text != null)
                {
                    combo.Text = text;

                    if (SymbolInfo.TextBoxSite == null)
                    {
                        // The dynamic member-access site is built once and cached in a static
                        // field, so every combo wired here reuses it.
                        SymbolInfo.TextBoxSite = System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, object, object>>.Create(Microsoft.CSharp.RuntimeBinder.Binder.GetMember(0, ImageStream.ReduceMethod(165635), System.Type.GetTypeFromHandle(XmlFileOptionsDeviceStream.ReduceMethod()), new[] { Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null) }));
                    }
                    // The member is read through an exposed-object wrapper of the combo, and the
                    // result is taken as its editable text box.
                    var _TextBox = SymbolInfo.TextBoxSite.Target(SymbolInfo.TextBoxSite, (object)ExposedObject.Exposed.From(combo)) as TextBox;

                    _TextBox.SelectAll();
                }
            };

            Key key = Key.None;

            combo.SelectionChanged += (s, e) =>
            {
                // Arrow keys are accepted because every key press closes the dropdown, so
                // arrow-key selection happens with the list shut.
                if (combo.IsDropDownOpen || key == Key.Up || key == Key.Down)
                {
                    if (e.AddedItems.Count > 0)
                    {
                        // Only the first added item is used, and its Content as a string becomes
                        // the candidate text.
                        var item = BitmapDictionaryDeviceStream.ReduceMethod(e.AddedItems[0]);

                        var text = item.Content.ToString();

                        action(text, false);
                    }
                }
            };

            string oldContent = string.Empty;
            combo.GotKeyboardFocus += (s, e) =>
            {
                // This snapshot is what the focus-loss handler compares against, so each edit is
                // judged from the moment focus arrived.
                oldContent = combo.Text;
            };

            combo.LostKeyboardFocus += (s, e) =>
            {
                if (!combo.IsFocused)
                {
					// The callback runs only when this comparison of the snapshot with the current
					// text returns true.
					if (ContextTree.ReduceMethod(oldContent, combo.Text))
					{
						action(combo.Text, false);
					}
                }
            };


            combo.PreviewKeyUp += (s, e) =>
            {
                // The key is stored on release, so it stays in effect for selection changes until
                // another key is released.
                key = e.Key;
            };

            combo.PreviewKeyDown += (s, e) =>
            {
                combo.IsDropDownOpen = false;
            };

            combo.KeyUp += (s, e) =>
            {
                if (e.Key == Key.Return)
                {
                    action(combo.Text, true);
                    return;
                }

                // Escape commits the current text exactly as Return does; it does not restore the
                // snapshot.
                if (e.Key == Key.Escape)
                {
                    action(combo.Text, true);
                    return;
                }                
            };
        }
        
        /// <summary>
        /// Holds the call site shared by all combos that CreateEvents wires.
        /// </summary>
        private static class SymbolInfo
        {
            public static System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, object, object>> TextBoxSite;
        }
    }
}
