/*
 * Shows a profile entry as a clickable button with a main title, an optional subtitle, an avatar
 * image and two indicator images. SettingsSelected shows the highlight image and raises
 * SettingsSelectionChanged only when its value changes. CurrentSelected toggles the active image
 * without raising any event. Clicks on the inner button are passed on through ProfileButtonClick,
 * with this control as sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for CTProfileButton.xaml
    /// </summary>    
    public partial class CTProfileButton : UserControl
    {
        #region dependency properties      
        public string ProfileMainTitle
        {
            get { return MainTitleTextBlock.Text; }
            set { MainTitleTextBlock.Text = value; }
        }


        public string ProfileSubTitle
        {
            get { return SubTitleTextBlock.Text; }
            set 
            {
                SubTitleTextBlock.Text = value;
                // An empty subtitle is collapsed so it takes no layout space.
                SubTitleTextBlock.Visibility = (SubTitleTextBlock.Text == "") ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Unlike the text properties, this is a dependency property, so it can be set by binding
        /// or style.
        /// </summary>
        public ImageSource ProfileAvatar
        {
            get { return (ImageSource)GetValue(ProfileAvatarProperty); }
            set { SetValue(ProfileAvatarProperty, value); }
        }
        public static readonly DependencyProperty ProfileAvatarProperty =
            DependencyProperty.Register("ProfileAvatar", typeof(ImageSource), typeof(CTProfileButton));


        public bool SettingsSelected
        {
            get { return _settingsselected; }
            set 
            {
                // Assigning the same value again neither changes the highlight nor raises the
                // event.
                if (_settingsselected != value)
                {
                    _settingsselected = value;
                    ImageHighlight.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
                    if (SettingsSelectionChanged != null) SettingsSelectionChanged(this);                    
                }                
            }
        }       

        public bool CurrentSelected
        {
            get { return _currentselected;}
            set 
            { 
                // There is no change check, so every assignment updates the active image.
                _currentselected = value;
                ImageActive.Visibility = (value) ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        public MalcolmFeaturesID FeaturesID
        {
            get { return _featuresid; }
            set { _featuresid = value; }
        }
        #endregion


        #region member variables
        private bool _settingsselected = false;
        private bool _currentselected = false;
        private MalcolmFeaturesID _featuresid = MalcolmFeaturesID.THXTruStudioPro;
        #endregion


        #region event handling stuff
        public event RoutedEventHandler ProfileButtonClick;       

        public event CTProfileButtonSelectionChangedEventHandler SettingsSelectionChanged;
        #endregion


        #region public methods
        public CTProfileButton()
        {
            InitializeComponent();           
            ProfileSubTitle = "";
            CurrentSelected = false;
            // Hidden keeps the images' layout space, unlike Collapsed. Here it overrides the
            // Collapsed that CurrentSelected has just set.
            ImageActive.Visibility = Visibility.Hidden;
            ImageHighlight.Visibility = Visibility.Hidden;
        }
        #endregion


        #region event handling
        /// <summary>
        /// Forwards the original routed arguments, with this control rather than the inner button
        /// as sender.
        /// </summary>
        private void MainButton_Click(object sender, RoutedEventArgs e)
        {            
            if (ProfileButtonClick != null) ProfileButtonClick(this, e);            
        }
        #endregion
    }




}
