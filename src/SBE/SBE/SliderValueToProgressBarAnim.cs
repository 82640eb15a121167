/*
 * Maps a slider value to a progress bar value. Non-negative inputs become value*0.25+75, so 0
 * gives 75, 40 gives 85 and 100 gives 100, while inputs above 100 go past 100. Negative inputs
 * give 75, and a value that is not a double gives 0.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Meltazo
{
    public class SliderValueToProgressBarAnim : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if ((double)value >= 0.0)
                {
                    return ((double)value * 25.0 / 100.0) + 75.0;
                }
                else if ((double)value > 100.0)
                {
                    return 100;
                }
                else
                { 
                    return 75;
                }
            }
            catch (Exception)
            { 
            return 0;
            }
        }

        /// <summary>
        /// One-way only: converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
