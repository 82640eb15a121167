/*
 * Shows a modal dialog asking whether to reset a hardware profile to its last saved state or to
 * defaults, and returns the choice as an int. ShowAs sets up the radio buttons and title, then
 * blocks in ShowDialog. Once that returns, it hands back ResetFlag, which the OK and Cancel
 * handlers set before closing the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for ResetHWProfileDialog.xaml
    /// </summary>
    public partial class ResetHWProfileDialog : Window
    {
        /// <summary>
        /// 0 means cancelled or closed without a button, 1 means last saved and 2 means default; it
        /// starts at 0, so closing the window any other way yields 0.
        /// </summary>
        int ResetFlag = 0;

        public ResetHWProfileDialog()
        {
            InitializeComponent();
        }
        public int ShowAs(string ADialogText, bool AEnableLastSaved)
        {
            // When last-saved is unavailable its button is disabled and default is preselected, so
            // OK can only yield 2.
            if (AEnableLastSaved)
            {
                rbtnResetToLastSaved.IsEnabled = true;
                rbtnResetToLastSaved.IsChecked = true;
            }
            else
            {
                rbtnResetToLastSaved.IsEnabled = false;
                rbtnResetToDefault.IsChecked = true;
            }

            ResetHWProfileTitle.Text = ADialogText;
            // If ShowDialog throws, the exception is caught and ResetFlag is returned as it
            // stands, normally 0.
            try
            {
                ShowDialog();
            }
            catch
            {
                //Temp ignore a exception
            }
            return ResetFlag;
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?, hence the comparison with true; unchecked and null both map to
            // 2.
            ResetFlag = (rbtnResetToLastSaved.IsChecked == true) ? 1 : 2;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ResetFlag = 0;
            Close();
        }

        private void ShowDialogStoryboard_Completed(object sender, EventArgs e)
        {

        }

        private void ResetHWProfileWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void gridDragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks start DragMove, so a double-click on the drag area is ignored.
            if (e.ClickCount <= 1)
                DragWindow(sender, e);
            
        }
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
