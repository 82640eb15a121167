/*
 * Maps a numeric value to an opacity for a WPF binding. The opacity fades in linearly between 33
 * and 67, unless the shared static surround type is Simple, in which case the result is full
 * opacity.
 */
using System;
using System.Dynamic;
using System.Windows.Controls;
using System.Xml.Serialization;
using CTSoundCore;

namespace Meltazo
{
    public class ApolloEightConstant
    {
        public const double EQdbByApolloEight = 4.0;
    }

    public class DoubleToCMSSFrontCenterSpkOpacityValueConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Static, so it is shared by every converter instance and read again on each Convert call.
        /// </summary>
        private static CTEffectCtrlSurroundType _surroundtype = CTEffectCtrlSurroundType.SurroundType_CMSS;
        public static CTEffectCtrlSurroundType SurroundType
        {
            get { return DoubleToCMSSFrontCenterSpkOpacityValueConverter._surroundtype; }
            set { DoubleToCMSSFrontCenterSpkOpacityValueConverter._surroundtype = value; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (_surroundtype == CTEffectCtrlSurroundType.SurroundType_Simple)
                    return 1.0;

                double iValue = System.Convert.ToDouble(value);

                // For example, 50 gives (50 - 33) / 34 = 0.5. Values above 100 fall through to
                // 0.0.
                if (iValue <= 33)
                    return 0.0;
                else if (iValue <= 67)
                    return (iValue - 33) / 34;
                else if (iValue <= 100)
                    return 1.0;

                return 0.0;
            }
            catch (System.Exception)
            {
                // Values that cannot be converted to a double, such as non-numeric strings, yield
                // 0.0.
                return 0.0;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter only supports one-way bindings.
            throw new NotSupportedException();
        }
    }

}
