/*
 * A dialog for the automatic software-update check. It loads the current setting when the window
 * loads, saves the checkbox state on OK, and closes without saving on Cancel.
 */
using System.Windows;
using System.Windows.Input;

namespace Meltazo
{
  /// <summary>
  /// Interaction logic for OptionDialog.xaml
  /// </summary>
  public partial class OptionDialog : Window
  {
    public OptionDialog()
    {
      InitializeComponent();

      // Both resource strings are format templates that receive the application title as argument
      // {0}.
      tboxOptAutoUpdateTitle.Text = string.Format(
        MalcolmUtil.GetResourceString("resStrAutoUpdateTitle"), App.AppTitle);
      tboxOptAutoUpdate.Text = string.Format(
        MalcolmUtil.GetResourceString("resStrAutoUpdateOption"), App.AppTitle);
    }

    private void gridDragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Only single clicks start a drag, so a double click on the drag area does nothing.
      if (e.ClickCount <= 1) {
        DragWindow(sender, e);
      }
    }

    private void DragWindow(object sender, MouseButtonEventArgs e)
    {
      DragMove();
    }

    private void OptionWindow_Loaded(object sender, RoutedEventArgs e)
    {
      ckboxOptAutoUpdate.IsChecked = CTSWUpdateLibrary.IsAutoCheckSoftwareUpdate();
    }

    private void btnOptCancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void btnOptOK_Click(object sender, RoutedEventArgs e)
    {
      CTSWUpdateLibrary.SetAutoCheckSoftwareUpdate(ckboxOptAutoUpdate.IsChecked == true);
      // Setting DialogResult closes a window that was opened with ShowDialog; the setting has
      // already been written before this line.
      DialogResult = true;
    }

  }
}
