/*
 * Shows one hardware profile as a styled radio button with an info button. AssignHWProfile stores
 * the profile and sets the button's uppercase name and its avatar type from the profile's
 * MainIndex. The avatar type loads a named style resource, and AvatarPosition swaps the normal and
 * checked background images. Radio button clicks are raised as ProfileAvatarMouseClick through the
 * dispatcher, and info clicks as ProfileAvatarInfoClick, both with this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Meltazo
{
    /// <summary>
    /// This is the Usercontrol implemented for big radio buttons representing a hardware profile.
    /// </summary>
    public partial class CTProfileAvatarBig : UserControl
    {
        public enum ProfileAvatarType
        {
            Music,
            Movie,
            Gaming,
        }

        public enum ProfileAvatarPosition
        {
            Top,
            Middle,
            Bottom,
        }

        /// <summary>
        /// Set only by AssignHWProfile; null marks an empty slot.
        /// </summary>
        HWProfileObject HWProObject;

        #region Event Registers
        public event RoutedEventHandler ProfileAvatarMouseClick;
        public event RoutedEventHandler ProfileAvatarInfoClick;
        #endregion

        #region Properties

        public string ProfileName
        {
            // Write-only; it sets the radio button's content.
            set { MainRadioButton.Content = value; }
        }

        ProfileAvatarType _avatartype = ProfileAvatarType.Music;
        public ProfileAvatarType AvatarType
        {
            get { return _avatartype; }
            set
            {

                _avatartype = value;
                // Each type picks a style-name prefix; Gaming uses "Game", so it looks up
                // "GameAvatarRadioButtonStyle".
                switch (_avatartype)
                {
                    case ProfileAvatarType.Music:
                        LoadAvatarStyle("Music");
                        break;
                    case ProfileAvatarType.Movie:
                        LoadAvatarStyle("Movie");
                        break;
                    case ProfileAvatarType.Gaming:
                        LoadAvatarStyle("Game");
                        break;
                }
            }
        }

        private void LoadAvatarStyle(string AAvatarName)
        {
            string stylename = AAvatarName + "AvatarRadioButtonStyle";
        
            try
            {
                // FindResource throws when no resource has that name; the exception is swallowed
                // and the current style stays.
                MainRadioButton.Style = (Style)FindResource(stylename);
            }
            catch (Exception)
            {
            }
        }

        ProfileAvatarPosition _avatarposition = ProfileAvatarPosition.Top;

        public ProfileAvatarPosition AvatarPosition
        {
            get { return _avatarposition; }
            set { 
                _avatarposition = value;
                // Top, Middle and Bottom choose image resources with the suffixes 1, 2 and 3.
                switch (_avatarposition)
                {
                    case ProfileAvatarPosition.Top:
                        ImageNormal.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileBkgndNormal1");
                        ImageChecked.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileBkgndActive1");
                        break;
                    case ProfileAvatarPosition.Middle:
                        ImageNormal.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileBkgndNormal2");
                        ImageChecked.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileBkgndActive2");
                        break;
                    case ProfileAvatarPosition.Bottom:
                        ImageNormal.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileBkgndNormal3");
                        ImageChecked.Source = MalcolmUtil.GetResourceImageBrush("ImageProfileBkgndActive3");
                        break;
                }
            }
        }

        public HWProfileObject HWProfile { get { return HWProObject; } }

        #endregion

        public CTProfileAvatarBig()
        {
            InitializeComponent();
        }


        public void AssignHWProfile(HWProfileObject AHWProfile)
        {
            HWProObject = AHWProfile;
            // Without a profile, the button collapses, the name is blanked and the Music style is
            // restored, and HWProfile then returns null.
            if (HWProObject != null)
            {             
                MainRadioButton.Visibility = Visibility.Visible;
                // The display name is looked up from both MainIndex and SubIndex, then uppercased.
                ProfileName = MalcolmHWProfileUtil.GetHWProfileName(HWProObject.MainIndex, HWProObject.SubIndex).ToUpper();
                AvatarType = GetProfileAvatarType(HWProObject.MainIndex);
            }
            else
            {
                MainRadioButton.Visibility = Visibility.Collapsed;
                ProfileName = "";
                AvatarType = ProfileAvatarType.Music;
            }
        }

        /// <summary>
        /// MainIndex 1 maps to Movie, 2 to Music, 3 to Gaming, and any other value to Music.
        /// </summary>
        private ProfileAvatarType GetProfileAvatarType(uint AIndex)
        {
            switch (AIndex)
            {
                case 2:
                    return ProfileAvatarType.Music;      
                case 1:
                    return ProfileAvatarType.Movie;
                case 3:
                    return ProfileAvatarType.Gaming;
                default:
                    return ProfileAvatarType.Music;
            }
        }

        private void MainRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Invoke is synchronous: the click handler returns only after
            // HandleMainRadioButtonClick has run at Render priority, so queued dispatcher work of
            // higher priority runs first.
            this.Dispatcher.Invoke(DispatcherPriority.Render, new RoutedEventHandler(HandleMainRadioButtonClick), sender, e);
        }

        private void HandleMainRadioButtonClick(object sender, RoutedEventArgs e)
        {
            if (ProfileAvatarMouseClick != null)
                ProfileAvatarMouseClick(this, e);
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            // Raised directly, without the dispatcher step the radio button click uses.
            if (ProfileAvatarInfoClick != null)
                ProfileAvatarInfoClick(this, e);
        }
    }

   
}
