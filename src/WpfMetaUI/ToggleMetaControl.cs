/*
 * Shows a boolean or option setting as a CheckBox or a RadioButton, chosen by Type. No toggle is
 * created for any other type. Sync reads the setting into IsChecked, and the Checked handler
 * writes the user's choice back and runs the change script. A CheckBox listens to both Checked and
 * Unchecked, while a RadioButton listens only to Checked, because it is unchecked when another
 * button in its group is picked.
 */
using MetaUI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WpfMetaUI {
	public class ToggleMetaControl : WPFMetaControl {
		private ToggleButton _toggle;

		public ToggleMetaControl () {}

		public override FrameworkElement CreateWPFControl () {
			if(this.Type == MetaUI.ControlType.Checkbox) {
				var checkBox = new CheckBox();
				_toggle = checkBox;
				// Sync runs before the handlers attach, so loading the initial state neither
				// writes back nor runs scripts.
				this.Sync();
				checkBox.Checked += checkbox_checked;
				checkBox.Unchecked += checkbox_checked;
				checkBox.Content = this.Label;
				checkBox.ToolTip = this.Hint;
			}
			else if(this.Type == MetaUI.ControlType.RadioButton) {
				var radio = new RadioButton();
				_toggle = radio;
				this.Sync();
				radio.Content = this.Label;
				radio.ToolTip = this.Hint;
				// Radio buttons that share the Group attribute are mutually exclusive.
				radio.GroupName = this.GetAttribute<string>("Group");
				radio.Checked += checkbox_checked;
				radio.HorizontalAlignment = HorizontalAlignment.Left;
				radio.VerticalAlignment = VerticalAlignment.Center;
			}
			this.Element = _toggle;
			this.PlaceElementOnPanel();
			return _toggle;
		}

		public override object GetControlValue () {
			if(_toggle == null) {
				return false;
			}
			// IsChecked is a nullable bool, so an indeterminate state comes back as null.
			return _toggle.IsChecked;
		}

		public override void SetControlValue (object newValue) {
			if(_toggle == null) {
				return;
			}
			// Checked and Unchecked are detached around the assignment so setting the value from code does not
			// run checkbox_checked or the change script.
			_toggle.Checked -= checkbox_checked;
			_toggle.Unchecked -= checkbox_checked;
			_toggle.IsChecked = Convert.ToBoolean(newValue);
			_toggle.Checked += checkbox_checked;
			// Unchecked is reattached only for a CheckBox, matching the handlers wired in
			// CreateWPFControl.
			if(this.Type == MetaUI.ControlType.Checkbox) {
				_toggle.Unchecked += checkbox_checked;
			}
		}

		public override void Sync () {
			base.Sync();
			if(this.Type == MetaUI.ControlType.Checkbox) {
				_toggle.IsChecked = this.GetValue<bool>();
				return;
			}
			if(this.Type == MetaUI.ControlType.RadioButton) {
				if(this.GetAttribute("Value") != null) {
					if(this.Setting != null) {
						var optionValue = this.Setting.StringToValueType(this.GetAttribute<string>("Value"), MetaUI.DisplayFormat.NotSpecified);
						if(this.Value is int && (int)this.Value >= 0 && (int)optionValue == 0) {
							_toggle.IsChecked = true;
							return;
						}
						_toggle.IsChecked = object.Equals(this.Value, optionValue);
						return;
					}
				}
				else {
					// Without a Value attribute, the radio mirrors the setting directly: true, or
					// an int above zero, checks it. Other value types leave the state unchanged.
					if(this.Value is bool) {
						_toggle.IsChecked = object.Equals(this.Value, true);
						return;
					}
					if(this.Value is int) {
						_toggle.IsChecked = (int)this.Value > 0;
					}
				}
			}
		}

		private void checkbox_checked (object sender, RoutedEventArgs e) {
			var optionValue = this.GetAttribute<string>("Value");
			// With no Value attribute, the checked state itself becomes the value, inverted when
			// NotValue is set.
			if(optionValue == null) {
				if(this.NotValue) {
					this.Value = _toggle.IsChecked != true;
				}
				else {
					this.Value = _toggle.IsChecked == true;
				}
			}
			else {
				var isChecked = _toggle.IsChecked == true;
				// With a Value attribute, the option string is stored only when the effective
				// state is true. That means on checking normally, or on unchecking when NotValue
				// is set; in the other case nothing is written.
				if(this.NotValue ? !isChecked : isChecked) {
					this.Setting.SetValueFromString(optionValue);
				}
			}
			this.WPFTree.InvokeScript(this, MetaUI.ScriptType.OnChangedValue);
		}
	}
} // ns
