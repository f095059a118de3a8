/*
 * Wraps a slider for a numeric or Timespan setting, with its range taken from the MinValue and
 * MaxValue attributes. Timespan values are shown as seconds. Each change writes the setting, runs
 * the OnChangedValue script and refreshes the label.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfMetaUI
{
    public class SliderMetaControl : WPFMetaControl
    {
        #region Constructors

        public SliderMetaControl()
        { }

        #endregion

        #region Fields

        private Slider _slider;

        #endregion

        #region Public Methods

         public override FrameworkElement CreateWPFControl()
        {
            _slider = new Slider();
            _slider.lbLabel.Content = Label;
            _slider.lbLabel.ToolTip = Hint;
            _slider.slider.Minimum = this.GetAttribute<float>("MinValue");
            _slider.slider.Maximum = this.GetAttribute<float>("MaxValue");
            // The value is set before ValueChanged is attached, so the initial position does not
            // write back.
            _slider.slider.Value = GetValue();
            _slider.slider.ToolTip = Hint;
            _slider.UpdateLabel();
            _slider.slider.ValueChanged += OnValueChanged;
            Element = _slider;
            PlaceElementOnPanel();
            return _slider;
        }

        #endregion

        #region Private Methods

        private void SetValue()
        {}

        private double GetValue()
        {
            // A Timespan becomes total seconds, so 1:30 maps to 90.
            if (ValueType == MetaUI.MetaSettingType.Timespan)
                return GetValue<TimeSpan>().TotalSeconds;
            else
                return GetValue<float>();
        }

        public override object GetControlValue()
        {
            // Converts back to the setting's form: 90 gives a 90-second TimeSpan. Other types
            // return the slider's double.
            if(ValueType == MetaUI.MetaSettingType.Timespan)
                return TimeSpan.FromSeconds(_slider.slider.Value);
            else
                return _slider.slider.Value;
        }

        public void OnValueChanged(object sender, RoutedEventArgs e)
        {
            SetSettingValue();
            Tree.InvokeScript(this, MetaUI.ScriptType.OnChangedValue);
            _slider.UpdateLabel();
        }

        #endregion
    }
}
