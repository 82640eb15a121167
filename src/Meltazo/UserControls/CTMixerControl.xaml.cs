/*
 * A WPF control for one mixer channel strip: title and subtitle labels, a main slider, a mute
 * toggle and a settings toggle. Many properties read or write the child elements directly, so that
 * state lives in the XAML controls. The rest are plain fields that the host sets and reads back,
 * such as endpoint type and id, monitoring handle, capability flags and control id. Slider
 * changes, mute clicks and settings clicks are raised again as this control's own events, with the
 * control itself as sender, so a handler can read its properties to tell which channel changed.
 */
using CTSoundCore;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Meltazo
{
    public partial class CTMixerControl : UserControl
    {
        // define Mixer control type
        public enum CTMixerControlType
        {
            CTMixerPlayback,
            CTMixerRecording,
            CTMixerOutVolOfAudioInput,
            /// <summary>
            /// Turns the strip into a header row that shows only its labels.
            /// </summary>
            CTMixerTitle
        }

        private CTMixerControlType _mixercontroltype = CTMixerControlType.CTMixerPlayback;
        public CTMixerControlType MixerControlType
        {
            get
            {
                return _mixercontroltype;
            }
            set
            {
                _mixercontroltype = value;
                // Only the last two types change layout. Setting Playback or Recording afterwards
                // leaves the earlier margin and grid visibility as they were.
                if (_mixercontroltype == CTMixerControlType.CTMixerOutVolOfAudioInput)
                    this.Margin = new Thickness(30, 0, 0, 0);
                else if (_mixercontroltype == CTMixerControlType.CTMixerTitle)
                {
                    this.Margin = new Thickness(15, 0, 0, 0);
                    // Hidden keeps the grid's layout space, unlike the Collapsed state used for
                    // the buttons, so a title row keeps the same height as a full strip.
                    gridControl.Visibility = Visibility.Hidden;
                }
            }
        }

        private int _mixerendpointtype = 0;
        public int MixerEndpointType
        {
            get
            {
                return _mixerendpointtype;
            }
            set
            {
                _mixerendpointtype = value;
            }
        }

        private string _mixerendpointid;
        public string MixerEndpointID
        {
            get
            {
                return _mixerendpointid;
            }
            set
            {
                _mixerendpointid = value;
            }
        }

        public string MixerTitle
        {
            get
            {
                // Returns null when no content has been set, and the cast throws if the label was
                // given non-string content elsewhere.
                return (string)lblMixerTitle.Content;
            }
            set
            {
                lblMixerTitle.Content = value;
            }
        }

        /// <summary>
        /// Write-only: the subtitle is never read back through this control.
        /// </summary>
        public string MixerSubTitle
        {
            set
            {
                lblMixerSubTitle.Content = value;
            }
        }

        /// <summary>
        /// IntPtr.Zero means no handle has been assigned. The value is only stored and returned
        /// here.
        /// </summary>
        private IntPtr _monitoringhandle = IntPtr.Zero;
        public IntPtr MonitoringHandle
        {
            get
            {
                return _monitoringhandle;
            }
            set
            {
                _monitoringhandle = value;
            }
        }

        public double MasterVolume
        {
            get
            {
                // The slider clamps values to its Minimum and Maximum, so a value read back can
                // differ from the one assigned.
                return MainSlider.Value;
            }
            set
            {
                // Assigning a different value raises MainSlider_ValueChanged, so code-driven
                // changes reach ValueChanged subscribers just like drags do.
                MainSlider.Value = value;
            }
        }

        public bool IsMute
        {
            get
            {
                // IsChecked is a nullable bool; comparing with true maps both unchecked and
                // indeterminate to false.
                return MixerMuteButton.IsChecked == true;
            }
            set
            {
                // Setting IsChecked does not raise Click, so MuteButtonClick fires only for user
                // clicks.
                MixerMuteButton.IsChecked = value;
            }
        }

        public bool ShowMuteButton
        {
            get
            {
                return MixerMuteButton.Visibility == Visibility.Visible;
            }
            set
            {
                // Collapsed removes the button from layout instead of leaving an empty gap.
                MixerMuteButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        public bool IsMixerSelected
        {
            get
            {
                // Same nullable mapping as IsMute: only a definite checked state counts as
                // selected.
                return btnMixerSettings.IsChecked == true;
            }
            set
            {
                btnMixerSettings.IsChecked = value;
            }
        }

        public bool EnableMixerSettings
        {
            get
            {
                return btnMixerSettings.Visibility == Visibility.Visible;
            }
            set
            {
                btnMixerSettings.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        // define CTMixer Support Capability Flag
        // define Mixer Balance enable/disable flag
        public enum CTMixerSupportFlag
        {
            /// <summary>
            /// Unknown is the starting value of every flag of this type until the host probes the
            /// device and sets it.
            /// </summary>
            CTMixerUnknown,
            CTMixerSupported,
            CTMixerNotSupported
        }
        private CTMixerSupportFlag _MixerBalance = CTMixerSupportFlag.CTMixerUnknown;
        public CTMixerSupportFlag MixerBalance
        {
            get
            {
                return _MixerBalance;
            }
            set
            {
                _MixerBalance = value;
            }
        }

        private CTMixerSupportFlag _MixerMicBoost = CTMixerSupportFlag.CTMixerUnknown;
        public CTMixerSupportFlag MixerMicBoost
        {
            get
            {
                return _MixerMicBoost;
            }
            set
            {
                _MixerMicBoost = value;
            }
        }

        private CTMixerSupportFlag _MixerMicAGC = CTMixerSupportFlag.CTMixerUnknown;
        public CTMixerSupportFlag MixerMicAGC
        {
            get
            {
                return _MixerMicAGC;
            }
            set
            {
                _MixerMicAGC = value;
            }
        }

        public enum CTMixerListenToDeviceFlag
        {
            /// <summary>
            /// Starting value of MixerListenToDevice before the host reports a monitoring mode.
            /// </summary>
            CTMixerUnknown,
            CTMixerHardwareMonitoring,
            CTMixerSoftwareMonitoring,
            CTMixerSoundcoreMonitoring,
            CTMixerNotSupported
        }
        private CTMixerListenToDeviceFlag _MixerListenToDevice = CTMixerListenToDeviceFlag.CTMixerUnknown;
        public CTMixerListenToDeviceFlag MixerListenToDevice
        {
            get
            {
                return _MixerListenToDevice;
            }
            set
            {
                _MixerListenToDevice = value;
            }
        }

        private CTMixerSupportFlag _MixerDeviceRetask = CTMixerSupportFlag.CTMixerUnknown;
        public CTMixerSupportFlag MixerDeviceRetask
        {
            get
            {
                return _MixerDeviceRetask;
            }
            set
            {
                _MixerDeviceRetask = value;
            }
        }

        /// <summary>
        /// Starts as Invalid until the host assigns an id.
        /// </summary>
        private MalcolmControlID _MalControlID = MalcolmControlID.Invalid;
        public MalcolmControlID MalControlID
        {
            get
            {
                return _MalControlID;
            }
            set
            {
                _MalControlID = value;
            }
        }

        public CTMixerControl()
        {
            // Creates the named child elements. Property accessors that touch them would throw
            // before this call.
            InitializeComponent();
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        private void MainSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The null check skips raising when nothing is subscribed. The slider's old and new
            // values pass through unchanged, but the sender becomes this control.
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        public event RoutedEventHandler MuteButtonClick;

        private void MixerMuteButton_Click(object sender, RoutedEventArgs e)
        {
            // Fires after the toggle has already flipped, so handlers that read IsMute see the new
            // state.
            if (MuteButtonClick != null)
                MuteButtonClick(this, e);
        }

        public event RoutedEventHandler SettingsButtonClick;
        private void btnMixerSettings_Click(object sender, RoutedEventArgs e)
        {
            // Handlers that read IsMixerSelected see the toggle state after the click.
            if (SettingsButtonClick != null)
                SettingsButtonClick(this, e);
        }
    }
}
