/*
 * Builds a WPF ComboBox for a meta setting. Items come from an Items attribute such as
 * "Low<1>|High<3>". The item whose value matches the current value is preselected, optional
 * leading and postfix labels are added, and a selection is written back to the setting before the
 * OnChangedValue script runs. AlignmentGroup records label sizes across controls so labels can
 * share a right edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfMetaUI
{
    public class AlignmentGroup
    {
        public double LabelX;
        public double Right;
        public double ControlX;
        public double Width;
        public List<WPFMetaControl> _controls = new List<WPFMetaControl>();

        public AlignmentGroup() {}

        /// <summary>
        /// Each control is counted once. Width becomes the widest label, Right the furthest label
        /// edge, and LabelX = Right - Width. Labels 80 wide at margin 10 and 60 wide at margin 40
        /// give Width 80, Right 100 and LabelX 20. ActualWidth is only meaningful after WPF has
        /// measured the label.
        /// </summary>
        public void SetLabelWidth(WPFMetaControl meta)
        {
            if (_controls.Contains(meta))
                return;

            _controls.Add(meta);

            if (Width < meta.LabelCtrl.ActualWidth)
                Width = meta.LabelCtrl.ActualWidth;

            double r = meta.LabelCtrl.Margin.Left + meta.LabelCtrl.ActualWidth;
            if (Right < r)
                Right = r;

            LabelX = Right - Width;
        }

        public void ResetLayouts()
        {
            foreach (var c in _controls) {
                c.ResetLayout();
            }
        }
    }

    public class ComboMetaControl : WPFMetaControl
    {
        #region Constructors

        public ComboMetaControl()
        { }

        #endregion

        #region Fields

        private ComboBox _combo;

        #endregion

        #region Public Methods

         public override FrameworkElement CreateWPFControl()
        {
            List<FrameworkElement> elements = new List<FrameworkElement>();

            // The raw Value attribute seeds a new setting and is matched against explicit item
            // values.
            string val = this.GetAttribute<string>("Value");
            if (Setting == null) {
                Setting = new MetaUI.MetaSetting();
                Setting.ValueType = MetaUI.MetaSettingType.Int32;
                Setting.SetValueFromString(val);
            }

            _combo = new ComboBox();
            SizeControlFromMaxChars(_combo); // for editable combobox it will size the textbox only, so the up/down box will be larger

            _combo.ToolTip = Hint;
            if (Type == MetaUI.ControlType.ComboboxEdit)
                _combo.IsEditable = true;
            elements.Add(_combo);

            var items = this.GetAttribute<string>("Items");
            if (items != null) {
                foreach (var x in items.Split('|')) {
                    ComboItem item = null;
                    
                    int startQ = x.IndexOf("<");
                    int endQ = x.IndexOf(">");
                    string strVal = null;
                    // "High<3>" gives name "High" and value "3". The name is not trimmed here, and
                    // text after '>' is dropped. A '<' at index 0 fails the startQ > 0 test, so
                    // the whole trimmed text becomes the name.
                    if (startQ > 0 && endQ > startQ){
                        int qLength = (endQ - startQ) - 1;
                        strVal = x.Substring(startQ + 1, qLength);
                        item = new ComboItem(x.Substring(0, startQ), strVal);
                    } else {
                        item = new ComboItem(x.Trim(), null);
                    }

                    _combo.Items.Add(item);

                    // An explicit value is compared as a string with the Value attribute.
                    // Otherwise the item's value, which defaults to its name, is converted with
                    // Format and compared to Value. A later match overwrites an earlier one.
                    if (Setting != null) {
                        if (strVal != null && val != null) {
                            if (strVal.Equals(val)) {
                                _combo.SelectedItem = item;
                            }
                        } else if (Equals(Setting.StringToValueType(item.Value, Format), Value)) {
                            _combo.SelectedItem = item;
                        }
                    }
                }
            }

            // An editable combo with no matching item shows the setting's display text instead.
            if (Setting != null && _combo.IsEditable) {
                if (_combo.SelectedItem == null) {
                    _combo.Text = Setting.GetDisplayText(Format);
                }
            }

            // The handlers are attached after the initial selection, so preselecting an item
            // neither writes back nor runs the script.
            _combo.SelectionChanged += combobox_SelectionChanged;
            _combo.LostFocus += OnLostFocus;

            if (!string.IsNullOrEmpty(Label)) {
                LabelCtrl = new Label();
                LabelCtrl.Padding = new Thickness(0);
                LabelCtrl.Content = Label;
                LabelCtrl.ToolTip = Hint;
                // The label goes before the combo, and the postfix label after it.
                elements.Insert(0, LabelCtrl);
            }

            string postLabelStr = this.GetAttribute<string>("postfix");
            if (!string.IsNullOrEmpty(postLabelStr)) {
                PostLabel = new Label();
                PostLabel.Padding = new Thickness(0);
                PostLabel.Content = postLabelStr;
                PostLabel.ToolTip = Hint;
                elements.Add(PostLabel);
            }

            PlaceElementsOnPanel(elements);
            return Element;
        }

        #endregion

        #region Private Methods

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes that clear the selection are ignored.
            if (_combo.SelectedItem != null) {
                SetSettingValue();
                Tree.InvokeScript(this, MetaUI.ScriptType.OnChangedValue);
            }
        }

        public override void SetSettingValue()
        {
            base.SetSettingValue();
            // After the base method stores the value, an editable combo with nothing selected
            // shows the setting's display text.
            if (_combo.IsEditable) {
                if (_combo.SelectedItem == null) {
                    _combo.Text = Setting.GetDisplayText(Format);
                }
            }
        }

        /// <summary>
        /// Always returns a string. It is the selected item's value when there is one, or the typed
        /// text otherwise. The constructor already defaults Value to Name.
        /// </summary>
        public override object GetControlValue()
        {
            var item = _combo.SelectedItem as ComboItem;
            string val;
            if (item != null) {
                if (item.Value != null)
                    val = item.Value;
                else
                    val = item.Name;
            } else
                val = _combo.Text;

            return val;
        }

        #endregion
    }

    /// <summary>
    /// ComboBox shows an item's ToString, so the user sees Name while Value is what gets stored.
    /// </summary>
    public class ComboItem
    {
        public string Name;
        public string Value;

        public ComboItem(string name, string value)
        {
            Name = name;
            if (value == null)
                Value = Name;
            else
                Value = value;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
