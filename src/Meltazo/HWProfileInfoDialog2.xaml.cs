/*
 * Shows a modal information dialog about the hardware profiles. ShowDialogWithInfo preselects the
 * radio button for one category before blocking. The Loaded handler fills the three labels with
 * upper-cased profile names. A click outside the inner grid, or on the close button, dismisses the
 * dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for HWProfileInfoDialog2.xaml
    /// </summary>
    public partial class HWProfileInfoDialog2 : Window
    {
        public HWProfileInfoDialog2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks the radio button for the given category, then blocks in ShowDialog until Close
        /// runs. An index that matches none of Music, Movie or Gaming leaves the radio buttons as
        /// the markup set them.
        /// </summary>
        public void ShowDialogWithInfo(uint AProfileIndex)
        {
            switch (AProfileIndex)
            {
                case (uint)etProfileCategory.Music:
                    rbtnInfoMusic.IsChecked = true;
                    break;
                case (uint)etProfileCategory.Movie:
                    rbtnInfoMovie.IsChecked = true;
                    break;
                case (uint)etProfileCategory.Gaming:
                    rbtnInfoGame.IsChecked = true;
                    break;
            }
            this.ShowDialog();
        }

        private void HWProfileInfo2Window_Loaded(object sender, RoutedEventArgs e)
        {
            lblInfoMusic.Content = MalcolmHWProfileUtil.GetHWProfileName((int)etProfileCategory.Music).ToUpper();
            lblInfoMovie.Content = MalcolmHWProfileUtil.GetHWProfileName((int)etProfileCategory.Movie).ToUpper();
            lblInfoGame.Content = MalcolmHWProfileUtil.GetHWProfileName((int)etProfileCategory.Gaming).ToUpper();
        }

        /// <summary>
        /// Marking the bubbling MouseDown as handled stops it from reaching the window handler
        /// below, so only clicks outside the grid close the dialog.
        /// </summary>
        private void gridHWProfileInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void HWProfileInfo2Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
