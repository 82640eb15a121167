/*
 * A volume slider user control that wraps MainSlider, MuteButton and ValueLabel and exposes their
 * values as properties. It re-raises slider value changes and mute clicks as its own events. It
 * shows the label on focus or mouse enter and hides it on focus loss or mouse leave.
 * VolSliderLabelValueConverter formats the label text as a percentage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Meltazo
{

    /// <summary>
    /// Divides values[0] by values[1] and formats the result as a whole percent: 0.5 and 1 give
    /// "50%". A wrong number of values or a failed conversion gives "".
    /// </summary>
    public class VolSliderLabelValueConverter : IMultiValueConverter
    {    
        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (values.Length == 2)            
            {
                try
                {
                    return String.Format("{0:0%}", System.Convert.ToDouble(values[0]) / System.Convert.ToDouble(values[1]));                    
                }
                catch (Exception)
                {
                    return "";
                }
            }
            else
            {
                return "";
            }                
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The converter is one-way only.
            throw new NotSupportedException();
        }
    }
    
    public partial class CTVolumeSlider : UserControl
    {        
        public double VolumeValue
        {
            get { return MainSlider.Value; }
            set { MainSlider.Value = value; }
        }       
             
        /// <summary>
        /// Write-only; it sets the slider minimum directly.
        /// </summary>
        public double MinVolumeValue
        {
            set { MainSlider.Minimum = value; }
        }
        
        public double MaxVolumeValue
        {
            set 
            {
                MainSlider.Maximum = value;
                
                // Only a 0-1 range gets steps of 0.1 and 0.01; any other maximum keeps the
                // slider's existing step settings.
                if (value == 1)
                {
                  MainSlider.LargeChange = 0.1;
                  MainSlider.SmallChange = .01;
                  MainSlider.TickFrequency = .01;
                }
            }
        }
                
        public bool IsMute
        {
          // IsChecked is nullable, and null counts as not muted.
          get { return MuteButton.IsChecked == true; }
          set { MuteButton.IsChecked = value; }
        } 
                
        public CTVolumeSlider()
        {
            InitializeComponent();                     
        }

                  
        public event RoutedEventHandler MuteButtonClicked;        
        private void MuteButton_Click(object sender, RoutedEventArgs e)
        {
          // Re-raised with this control as the sender instead of the inner button.
          if (MuteButtonClicked != null) MuteButtonClicked(this, e); 
        }                
        
        //ValueChanged
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;                
        void MainSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {          
          // Subscribers get this control as the sender, along with the slider's old and new
          // values.
          if (ValueChanged != null) ValueChanged(this, e); 
        }

        private void ShowLabel(bool AShow)
        {
          if (AShow)
            ValueLabel.Visibility = Visibility.Visible;
          else
          {
            // Only Visible is switched to Hidden, so a label set to Collapsed stays Collapsed.
            if (ValueLabel.Visibility == Visibility.Visible) ValueLabel.Visibility = Visibility.Hidden;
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

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
          ShowLabel(false);
        }
    }
}
