/*
 * Wraps a WPF Slider (MainSlider) in a user control that passes range, value, orientation and step
 * settings straight to it. It adds a button that moves the slider to a stored default value, and a
 * value label whose format type is copied into the label's Tag. The slider's ValueChanged event is
 * raised again with this control as sender. While the label's configured visibility is Hidden, the
 * label shows only when the control has focus or the mouse is over it. Two multi-value converters
 * build label text from a type, a value and a divisor, and a top margin from four numbers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Input;

namespace Meltazo
{

    /// <summary>
    /// This is a custom UserControl implemented based on Slider control.
    /// </summary>
    public partial class CTSlider : UserControl
    {
        /// <summary>
        /// Written into the slider by DefaultButton_Click and copied into DefaultButton.Tag by the
        /// DefaultValue setter.
        /// </summary>
        double _defaultval = 0;
        CTSliderValueType _slidervaluetype = CTSliderValueType.CTSliderNone;
        /// <summary>
        /// Configured label visibility: ShowLabel changes the label on hover or focus only while
        /// this is Hidden, so Visible keeps the label shown and Collapsed keeps it gone.
        /// </summary>
        Visibility _valuelabelvisibility = Visibility.Hidden;

        /// <summary>
        /// the default value when DefaultButton is clicked.
        /// </summary>
        public double DefaultValue
        {
            get { return _defaultval; }
            // DefaultButton comes from the XAML; if it does not exist yet, only the field is
            // updated and the Tag stays unset.
            set { _defaultval = value;if (DefaultButton != null)DefaultButton.Tag = _defaultval; }
        }


        /// <summary>
        /// the current value of the slider, you can set this value to pre assign one value.
        /// </summary>
        public double Value
        {
            // Reads and writes MainSlider directly, so a written value is held inside
            // Minimum..Maximum by the slider and raises ValueChanged just as a drag does.
            get { return this.MainSlider.Value; }
            set { this.MainSlider.Value = value; }
        }

        /// <summary>
        /// the minimum value of the slider.
        /// </summary>
        public double MinValue
        {
            get { return this.MainSlider.Minimum ; }
            set { this.MainSlider.Minimum = value; }
        }

        /// <summary>
        /// the maximum value of the slider.
        /// </summary>
        public double MaxValue
        {
            // StepSize reads Maximum, so set MaxValue before StepSize or the step rules below use
            // the old maximum.
            get { return this.MainSlider.Maximum; }
            set { this.MainSlider.Maximum = value; }
        }


        /// <summary>
        /// the step size of the slider.
        /// </summary>
        /// <remarks>
        /// the step size defines SmallChange value, LargeChange value and TickFrequency.
        /// if the StepSize is 0, the argument is ignored.
        /// </remarks>
        public double StepSize
        {
            // Returns TickFrequency, which can differ from the last value set when Maximum is at
            // most 1.
            get { return this.MainSlider.TickFrequency; }
            set {
                // Zero leaves the previous tick, small-change and large-change settings as they
                // were.
                if (value == 0)
                    return;
                
                if ( MainSlider.Maximum <= 1)
                {
                        // Ticks are never finer than one hundredth of Maximum: with Maximum 1 and
                        // value 0.001, TickFrequency and SmallChange both become 0.01.
                        MainSlider.TickFrequency = Math.Max(MainSlider.Maximum/100,value);
                        MainSlider.SmallChange = MainSlider.TickFrequency;
                }
                else
                {
                    MainSlider.SmallChange = value;
                    MainSlider.TickFrequency = value;
                }

                // LargeChange is ten ticks only when at least 100 ticks fit under Maximum: Maximum
                // 100 with step 1 gives 10, and step 2 gives 200 > 100, so LargeChange is 2.
                if (MainSlider.TickFrequency * 100 <= MainSlider.Maximum)
                    MainSlider.LargeChange = MainSlider.TickFrequency * 10;
                else
                    MainSlider.LargeChange = MainSlider.TickFrequency;
            }
        }

        /// <summary>
        /// set the orientation of the slider
        /// </summary>
        public Orientation Orientation
        {
            get { return this.MainSlider.Orientation; }
            set { this.MainSlider.Orientation = value; }
        }

        /// <summary>
        /// whether show the value type.
        /// </summary>
        /// <remarks>
        /// it can show the value in forms of percentage, Hz, dB, etc.
        /// </remarks>
        public CTSliderValueType SliderValueType
        {
            get { return _slidervaluetype; }
            set 
            { 
                _slidervaluetype = value;
                // Only stores the type and copies it to the label's Tag; nothing here reformats
                // the label text.
                ValueLabel.Tag = _slidervaluetype;          
            }
        }

        /// <summary>
        /// show or hide the value label
        /// </summary>
        public Visibility ValueLabelVisibility
        {
            get { return _valuelabelvisibility; }
            set
            {
                _valuelabelvisibility = value;
                // Writes both the field and the label; later hover or focus changes take effect
                // only if the field is Hidden.
                ValueLabel.Visibility = value;
            }
        }

        /// <summary>
        /// the width of the value label
        /// </summary>
        public double ValueLabelWidth
        {
            get
            {
                // Returns the rendered width, which is 0 before layout and may differ from the
                // Width last set.
                return ValueLabel.ActualWidth;
            }
            set
            {
                ValueLabel.Width = value;
            }
        }

        /// <summary>
        /// show or hide the default button
        /// </summary>
        public Visibility DefaultButtonVisibility
        {
            get { return DefaultButton.Visibility; }
            set
            {
                DefaultButton.Visibility = value; 
            }
        }

        /// <summary>
        /// the margin of the value label.
        /// </summary>
        /// <remarks>
        /// e.g. ValueLabelMargin ="0 0 210 0"
        /// </remarks>
        public Thickness ValueLabelMargin
        {
            get
            {
                return ValueLabel.Margin;
            }
            set
            {
                ValueLabel.Margin = value;
            }
        }

        /// <summary>
        /// Raised from MainSlider_ValueChanged with this control as sender and the slider's own
        /// event arguments.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        public CTSlider()
        {
            InitializeComponent();
        }

        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            // Going through the slider keeps the default within the range and raises ValueChanged,
            // so listeners also see resets.
            this.MainSlider.Value= _defaultval;
        }

        private void MainSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>
        /// Does nothing unless the configured visibility is Hidden, so an explicit Visible or
        /// Collapsed setting is never overridden.
        /// </summary>
        private void ShowLabel(bool AShow)
        {
            if (this._valuelabelvisibility == Visibility.Hidden)
            {
                if (AShow)
                {
                    ValueLabel.Visibility = Visibility.Visible;
                }
                else
                {
                    ValueLabel.Visibility = Visibility.Hidden;
                }
            }
        }

        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            ShowLabel(true);
        }

        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            ShowLabel(false);
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            ShowLabel(true);
        }

        /// <summary>
        /// Focus and mouse events share ShowLabel, so leaving with the mouse hides the label even
        /// while the control still has focus.
        /// </summary>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            ShowLabel(false);
        }
    }



    /// <summary>
    /// Expects three values: a CTSliderValueType, the value, and a divisor used only for
    /// percentages; any other count, or any null, gives empty text.
    /// </summary>
    public class SliderLabelValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {

            if (values.Length == 3)
            {
                for (int i = 0; i < values.Length;i++ )
                {
                    if (values[i] == null)
                        return "";
                }

                try
                {
                    switch ((CTSliderValueType)values[0])
                    {
                        case CTSliderValueType.CTSliderValuePercentage:
                            // The value is divided by the third item and rounded to a whole
                            // percent: 25 and 50 give 0.5, shown as "50%".
                            return String.Format("{0:0%}", System.Convert.ToDouble(values[1]) / System.Convert.ToDouble(values[2]));
               
                        case CTSliderValueType.CTSliderValueHz:
                            // Convert.ToInt32 rounds half to even, so 12.5 shows as "12Hz" and
                            // 13.5 as "14Hz".
                            return System.Convert.ToInt32(values[1]) + "Hz";

                        case CTSliderValueType.CTSliderValuedB:
                            return System.Convert.ToInt32(values[1]) + "dB";
                        case CTSliderValueType.CTSliderValuePlusdB:
                            int val = System.Convert.ToInt32(values[1]);
                            // Only positive values get a plus sign: 3 gives "+3dB", 0 gives "0dB",
                            // -2 gives "-2dB".
                            if (val > 0)
                                return "+" + val + "dB";
                            else
                                return val + "dB";
                        case CTSliderValueType.CTSliderValueDegree:
                            return System.Convert.ToInt32(values[1]) + "°";
                        case CTSliderValueType.CTSliderNone:
                        default:
                            // Returns a boxed int rather than a string, unlike the other cases.
                            return System.Convert.ToInt32(values[1]);
                    }
                }
                catch (Exception)
                {
                    // A failed cast of the first item or a failed number conversion gives empty
                    // text.
                    return "";
                }
            }
            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; a binding that tries to write back gets NotSupportedException.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Builds a Thickness in which only Top is set, from four numeric values.
    /// </summary>
    public class ZeroLabelPositionValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Thickness zeroLabelStyle = new Thickness(0);
            if (values.Length == 4)
            {
                try
                {
                    zeroLabelStyle.Left = 0;
                    // Top = (v0 - v1) * v2 / (v2 - v3): with 100, 20, 10 and -10 this is 80 * 10 /
                    // 20 = 40.
                    zeroLabelStyle.Top = (System.Convert.ToDouble(values[0]) - System.Convert.ToDouble(values[1])) * System.Convert.ToDouble(values[2]) / (System.Convert.ToDouble(values[2]) - System.Convert.ToDouble(values[3]));
                    zeroLabelStyle.Right = 0;
                    zeroLabelStyle.Bottom = 0;
                    return zeroLabelStyle;
                }
                catch (Exception)
                {
                    // Any conversion failure, or a count other than four, gives a zero margin.
                    return zeroLabelStyle;
                }
            }
            return zeroLabelStyle;
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
