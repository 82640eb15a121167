/*
 * Shows one hardware profile as a selectable avatar button with an info area. AssignHWProfile is
 * the entry point: it shows or hides the button, sets the title from the profile's indexes, and
 * sets AvatarID, which picks a named button style from resources. CurrentAvatarState keeps the
 * button's checked state, its Tag and the info images in step. A click on the avatar updates the
 * state and then raises ProfileAvatarMouseClick through the dispatcher. The info area consumes its
 * own mouse presses and raises ProfileAvatarInfoClick on release.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;


namespace Meltazo
{
    /// <summary>
    /// Interaction logic for CTProfileAvatar.xaml
    /// </summary>    

    public partial class CTProfileAvatar : UserControl
    {
        #region event handling stuff
        /// <summary>
        /// Raised with this control as its argument, after an avatar click has updated
        /// CurrentAvatarState.
        /// </summary>
        public event ProfileAvatarEventHandler ProfileAvatarMouseClick;

        /// <summary>
        /// Raised with this control when the mouse is released over the info area.
        /// </summary>
        public event ProfileAvatarEventHandler ProfileAvatarInfoClick;
        #endregion


        #region public enums
        /// <summary>
        /// Both selected states check the button and differ only in the Tag string they set.
        /// </summary>
        public enum AvatarState { SelectedWithSBXOn, SelectedWithSBXOff, Unselected };
        #endregion


        #region member variables
        /// <summary>
        /// Profile last passed to AssignHWProfile; null when none is shown.
        /// </summary>
        private HWProfileObject HWProObject;

        private AvatarState _currentavatarstate = AvatarState.Unselected;
        /// <summary>
        /// Starts at 0, so setting AvatarID to 0 first loads no style.
        /// </summary>
        private int _avatarid = 0;
        #endregion


        #region properties
        public string ProfileName
        {
            get { return TitleText.Text; }
            set { TitleText.Text = value; }
        }
        /// <summary>
        /// A new value maps 1 to 16 to a style name and anything else to "Default", then loads the
        /// resource keyed "AvatarStyle" plus that name; for example 7 loads
        /// "AvatarStyleBoomingBass". Setting the current value again does nothing.
        /// </summary>
        public int AvatarID
        {
            get { return _avatarid; }
            set 
            {
                String namestr = "";

                if (value != _avatarid)
                {
                    _avatarid = value;
                    switch (_avatarid)
                    {
                        case 1: namestr = "DynamicBoost"; break;
                        case 2: namestr = "VolumeEqualizer"; break;
                        case 3: namestr = "VolumeAmplifier"; break;
                        case 4: namestr = "ClearDialog"; break;
                        case 5: namestr = "WarmSound"; break;
                        case 6: namestr = "VocalPurity"; break;
                        case 7: namestr = "BoomingBass"; break;
                        case 8: namestr = "AdaptiveVolume"; break;
                        case 9: namestr = "PositionalAudio"; break;
                        case 10: namestr = "CinematicAction"; break;
                        case 11: namestr = "StadiumSurround"; break;
                        case 12: namestr = "ClearComms"; break;
                        case 13: namestr = "VoiceCall"; break;
                        case 14: namestr = "NoiseElimination"; break;
                        case 15: namestr = "SpeechToText"; break;
                        case 16: namestr = "VoiceMorph"; break;

                        default: namestr = "Default"; break;
                    }
                    LoadAvatarStyle(namestr);
                }
            }
        }
        
        /// <summary>
        /// The setter has no change check, so assigning the current value reapplies IsChecked, Tag
        /// and the info images; the click handler relies on this.
        /// </summary>
        public AvatarState CurrentAvatarState
        {
            get { return _currentavatarstate; }
            set 
            {
                _currentavatarstate = value;
                switch (value)
                {
                    case AvatarState.SelectedWithSBXOn:
                        AvatarButton.IsChecked = true;                         
                        AvatarButton.Tag = "SBX_ON";                        
                        break;

                    case AvatarState.SelectedWithSBXOff:
                        AvatarButton.IsChecked = true;                        
                        AvatarButton.Tag = "SBX_OFF";                                                
                        break;

                    case AvatarState.Unselected:
                        AvatarButton.IsChecked = false;                         
                        AvatarButton.Tag = "";                          
                        break;
                }

                LoadInfoImageSource((value != AvatarState.Unselected));
            }
        }

        public HWProfileObject HWProfile { get { return HWProObject; } }
        #endregion


        #region private methods
        /// <summary>
        /// A missing key, or a resource that is not a Style, throws and is caught, leaving the
        /// button's current style in place.
        /// </summary>
        private void LoadAvatarStyle(string AAvatarName)
        {
            string str = "AvatarStyle" + AAvatarName;
                
            try
            {
                AvatarButton.Style = (Style)this.FindResource(str);
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// An exception from the image helper is ignored, so any image not yet replaced keeps its
        /// previous source.
        /// </summary>
        private void LoadInfoImageSource(bool ASelected)
        {
            if (ASelected)
            {
                try
                {
                ImageInfoOver.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileSelectedIOver");
                ImageInfoPress.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileSelectedIPress");
                }

                catch { }
            }

            else
            {
                try
                {
                    ImageInfoOver.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileNotSelectedIOver");
                    ImageInfoPress.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileNotSelectedIPress");
                }
                catch { }
            }
              
        }
        #endregion


        #region public methods
        public CTProfileAvatar()
        {
            InitializeComponent();
            ImageInfoOver.Visibility = Visibility.Hidden;
            ImageInfoPress.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Passing null hides the avatar and clears the name and ID; CurrentAvatarState is left
        /// unchanged.
        /// </summary>
        public void AssignHWProfile(HWProfileObject AHWProfile)
        {
            HWProObject = AHWProfile;
            if (HWProObject != null)
            {
                AvatarButton.Visibility = Visibility.Visible;

                ProfileName = MalcolmHWProfileUtil.GetHWProfileName(HWProObject.MainIndex, HWProObject.SubIndex);
                AvatarID = HWProObject.AvatarID;
            }

            else
            {
                AvatarButton.Visibility = Visibility.Hidden;
                ProfileName = "";
                AvatarID = 0;
            }
        }
        #endregion


        #region event handling
        private void AvatarButton_Click(object sender, RoutedEventArgs e)
        {

            // An unselected avatar becomes SelectedWithSBXOn. A selected one is given its own
            // state again, which reapplies IsChecked and Tag, so it stays checked after the click.
            if (CurrentAvatarState == AvatarState.Unselected)
                CurrentAvatarState = AvatarState.SelectedWithSBXOn;
            else CurrentAvatarState = _currentavatarstate;

            // Invoke runs the handler at Render priority and waits for it, so queued work of that
            // priority or higher can be processed before subscribers are called.
            Dispatcher.Invoke(DispatcherPriority.Render, new RoutedEventHandler(HandleAvatarButtonClick), sender, e);            
        }

        private void HandleAvatarButtonClick(object sender, RoutedEventArgs e)
        {
            if (ProfileAvatarMouseClick != null) ProfileAvatarMouseClick(this);

        }

        /// <summary>
        /// Marking the preview press handled hides it from ordinary MouseDown handlers further
        /// along the route.
        /// </summary>
        private void gridInfoButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;            
        }

        /// <summary>
        /// The info event fires on release, and the release is also marked handled.
        /// </summary>
        private void gridInfoButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (ProfileAvatarInfoClick != null) ProfileAvatarInfoClick(this);
        }

        private void gridInfoButton_MouseLeave(object sender, MouseEventArgs e)
        {
            ImageInfoPress.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Hovering toggles only the press image: it shows while the pointer is over the info area
        /// and hides again on leave.
        /// </summary>
        private void gridInfoButton_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageInfoPress.Visibility = Visibility.Visible;
        }
        #endregion
    }

}
