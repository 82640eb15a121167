/*
 * Tells the user a new version is available and saves whether automatic update checks stay on,
 * whichever button closes the dialog.
 */
using System.Windows;



namespace Meltazo
{
    /// <summary>
    /// Interaction logic for NewUpdateDialog.xaml
    /// </summary>
    public partial class NewUpdateDialog : System.Windows.Window
    {
        public NewUpdateDialog()
        {
            InitializeComponent();
            Title = App.AppTitle;
            tboxUpdateApp.Text = string.Format(MalcolmUtil.GetResourceString("resStrNewVersionAvailable"), App.AppTitle);
        }

        private void SetAutoCheckSoftwareUpdate()
        {
            // An unticked box keeps automatic checks on; a ticked box, or an indeterminate null
            // state, turns them off.
            bool bAutoCheckUpdate = (ckboxUpdateNotShow.IsChecked == false) ? true : false;

            CTSWUpdateLibrary.SetAutoCheckSoftwareUpdate(bAutoCheckUpdate);
        }

        private void btnUpdateClose_Click(object sender, RoutedEventArgs e)
        {
            SetAutoCheckSoftwareUpdate();                                                       // Save AutoCheckUpdate Flag
            // Closing without setting DialogResult makes ShowDialog return false.
            this.Close();
        }

        private void btnUpdateRun_Click(object sender, RoutedEventArgs e)
        {
            SetAutoCheckSoftwareUpdate();                                                       // Save AutoCheckUpdate Flag
            // Setting DialogResult closes the modal dialog and makes ShowDialog return true.
            this.DialogResult = true;
        }

        private void NewUpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ckboxUpdateNotShow.IsChecked = !CTSWUpdateLibrary.IsAutoCheckSoftwareUpdate();      // Load AutoCheckUpdate Flag
        }
    }
}
