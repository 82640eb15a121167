/*
 * Places a default-value marker over a slider by turning the slider's value, range and widths into
 * a left margin for a multi-binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Data;

namespace Meltazo
{
    public class SliderDefaultBtnPositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Thickness TDefaultMarkerPosition = new Thickness(0);
            // A fixed 13-pixel inset is taken off both ends of the track width and added back once
            // to the left offset.
            double DefaultBtnSizeWidth = 13;

            // A binding count other than five, a null value or a conversion exception yields a
            // zero Thickness.
            if (values.Length == 5)
            {
                if (values[0] != null)
                {
                    try
                    {
                        // values[0]:Value; values[1]:Minimum; values[2]:Maximum; values[3]:ActualWidth; values[4]:Slider thumb width
                        double HalfBtnOffSet;
                        // Adds one pixel when the value is at least half of (Maximum − Minimum).
                        if (System.Convert.ToDouble(values[0]) >= (System.Convert.ToDouble(values[2])-System.Convert.ToDouble(values[1]))/2) HalfBtnOffSet = 1;
                        else HalfBtnOffSet = 0;

                        // Example: value 50, range 0–100, width 226 and thumb 10 give 0.5 × (226 −
                        // 26) − 5 + 13 + 1 = 109.
                        TDefaultMarkerPosition.Left = (System.Convert.ToDouble(values[0]) - System.Convert.ToDouble(values[1])) / (System.Convert.ToDouble(values[2]) - System.Convert.ToDouble(values[1])) *
                                        (System.Convert.ToDouble(values[3]) - DefaultBtnSizeWidth*2) - System.Convert.ToDouble(values[4])/2 + DefaultBtnSizeWidth + HalfBtnOffSet;
                        TDefaultMarkerPosition.Top = 25;
                        TDefaultMarkerPosition.Right = 0;
                        TDefaultMarkerPosition.Bottom = 0;

                        return TDefaultMarkerPosition;
                    }
                    catch (Exception )
                    {
                        return TDefaultMarkerPosition;
                    }
                }
                else
                    return TDefaultMarkerPosition;
            }
            else
                return TDefaultMarkerPosition;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
