/*
 * Builds a text entry bound to a setting, on one line or several. CreateWPFControl makes the
 * TextBox with an optional leading label and an optional trailing postfix label. Sync pushes the
 * stored value and the enabled state into the box, and losing focus writes the typed text back to
 * the setting and runs the change script. A dependency setting can disable the box, and when that
 * dependency targets this control's own setting it also blanks the box. The TextBox field stays
 * null until CreateWPFControl runs, and Sync, SetControlValue and OnDependencyChanged do nothing
 * before then.
 */
using MetaUI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WpfMetaUI
{
    public class TextBoxMetaControl : WPFMetaControl
    {
        private TextBox _textBox;

        public TextBoxMetaControl()
        {
        }

        public override FrameworkElement CreateWPFControl()
        {
            var elements = new List<FrameworkElement>();
            _textBox = new TextBox();
            // Sync runs after the field is assigned because it returns early while the TextBox is
            // null.
            this.Sync();
            _textBox.LostFocus += OnLostFocus;
            this.SizeControlFromMaxChars(_textBox);
            _textBox.ToolTip = this.Hint;
            elements.Add(_textBox);
            // The label is inserted first and the postfix appended, so the row reads label, box,
            // postfix. With neither, the box alone becomes Element.
            if (!string.IsNullOrEmpty(this.Label))
            {
                this.LabelCtrl = new Label();
                this.LabelCtrl.Padding = new Thickness(0);
                this.LabelCtrl.Content = this.Label;
                this.LabelCtrl.ToolTip = this.Hint;
                elements.Insert(0, this.LabelCtrl);
            }
            var postfix = this.GetAttribute<string>("postfix");
            if (!string.IsNullOrEmpty(postfix))
            {
                this.PostLabel = new Label();
                this.PostLabel.Padding = new Thickness(0);
                this.PostLabel.Content = postfix;
                this.PostLabel.ToolTip = this.Hint;
                elements.Add(this.PostLabel);
            }
            // A TextArea keeps the same MaxChars width sizing but accepts Enter and wraps its
            // text.
            if (this.Type == MetaUI.ControlType.TextArea)
            {
                _textBox.AcceptsReturn = true;
                _textBox.TextWrapping = TextWrapping.Wrap;
                _textBox.ToolTip = this.Hint;
            }
            this.PlaceElementsOnPanel(elements);
            return this.Element;
        }

        public override void OnDependencyChanged(MetaUI.DependencySetting dependency)
        {
            if (_textBox != null)
            {
                // When the dependency turns true, the box is re-enabled, its current text is
                // stored and it takes focus. The base SetSettingValue is called, so the text is
                // not redrawn here.
                if (dependency.IsTrue)
                {
                    _textBox.IsEnabled = this.Enabled;
                    base.SetSettingValue();
                    _textBox.Focus();
                    return;
                }
                _textBox.IsEnabled = false;
            }
        }

        public override object GetControlValue()
        {
            if (this.Setting != null)
            {
                // With a setting, the text is converted using the control's Format. Without one,
                // the raw text is returned, or "" before the box exists.
                return this.Setting.StringToValueType(_textBox.Text, this.Format);
            }
            return _textBox?.Text ?? "";
        }

        public override void SetControlValue(object newValue)
        {
            if (_textBox != null)
            {
                _textBox.Text = newValue.ToString();
            }
        }

        public override void Sync()
        {
            base.Sync();
            if (_textBox == null)
            {
                return;
            }
            if (_dependencySetting != null)
            {
                if (_dependencySetting.IsTrue)
                {
                    _textBox.IsEnabled = this.Enabled;
                }
                else
                {
                    _textBox.IsEnabled = false;
                    // If the dependency points at this control's own setting, the box is cleared
                    // and the display text is skipped.
                    if (ReferenceEquals(_dependencySetting.Setting, this.Setting))
                    {
                        _textBox.Text = string.Empty;
                        return;
                    }
                }
            }
            else
            {
                _textBox.IsEnabled = this.Enabled;
            }
            _textBox.Text = this.GetValueDisplayText();
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box empty while Value equals the dependency's true value keeps the
            // setting unchanged and runs no script.
            if (_dependencySetting != null && string.IsNullOrEmpty(_textBox.Text) && object.Equals(_dependencySetting.TrueValue, this.Value))
            {
                return;
            }
            if (this.Setting != null)
            {
                this.SetSettingValue();
            }
            this.Tree.InvokeScript(this, MetaUI.ScriptType.OnChangedValue);
        }

        public override void SetSettingValue()
        {
            base.SetSettingValue();
            // Redraws the box from the stored value, so it shows the formatted form rather than
            // exactly what was typed.
            _textBox.Text = this.GetValueDisplayText();
        }
    }
}
