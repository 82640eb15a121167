/*
 * Shows a device as a clickable tile with a main title, a subtitle, a logo and a highlight image
 * marking the selected device. The titles are kept only in their text blocks, the logo in a
 * dependency property, and the selection in a field whose setter also switches the highlight on or
 * off. A click on the inner button is passed on through DeviceButtonClick, with this control as
 * the sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace Meltazo
{
    public partial class CTDeviceButton : UserControl
    {
        /// <summary>
        /// Registered so that XAML can bind to the logo; the DeviceLogo wrapper only reads and
        /// writes this stored value.
        /// </summary>
        public static readonly DependencyProperty DeviceLogoProperty = DependencyProperty.Register("DeviceLogo", typeof(ImageSource), typeof(CTDeviceButton));

        private bool _currentselected = false;
        /// <summary>
        /// There is no backing field, so reading the title returns whatever the text block
        /// currently holds.
        /// </summary>
        public string DeviceMainTitle
        {
            set { MainTitleTextBlock.Text = value; }
            get { return MainTitleTextBlock.Text; }
        }

        public string DeviceSubTitle
        {
            set { SubTitleTextBlock.Text = value; }
            get { return SubTitleTextBlock.Text; }
        }

        public ImageSource DeviceLogo
        {
            set { SetValue(DeviceLogoProperty, value); }
            get { return (ImageSource)GetValue(DeviceLogoProperty); }
        }

        /// <summary>
        /// Setting true makes the highlight visible and false collapses it; the getter reads only
        /// the field.
        /// </summary>
        public bool CurrentSelected
        {
            set { _currentselected = value; 
                ImageHighlight.Visibility = (value == true) ? Visibility.Visible: Visibility.Collapsed;}
            get { return _currentselected; }
        }

        public CTDeviceButton()
        {
            InitializeComponent();
            gridTextBlock.Visibility = Visibility.Collapsed;
            // Collapsed here so the highlight matches the field's initial value of false.
            ImageHighlight.Visibility = Visibility.Collapsed;

        }

        private RoutedEventHandler _deviceButtonClick;
        /// <summary>
        /// Each accessor runs with MethodImplOptions.Synchronized, which locks on this instance, so
        /// concurrent subscribe and unsubscribe calls cannot lose a handler.
        /// </summary>
        public event RoutedEventHandler DeviceButtonClick
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { _deviceButtonClick = (RoutedEventHandler)System.Delegate.Combine(_deviceButtonClick, value); }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { _deviceButtonClick = (RoutedEventHandler)System.Delegate.Remove(_deviceButtonClick, value); }
        }


        private void MainButton_Click(object sender, RoutedEventArgs e)
        {
            // Raises the event with this control as the sender and the original event args; with
            // no subscribers, nothing happens.
            if (_deviceButtonClick != null) _deviceButtonClick(this, e);
        }

    }
}
