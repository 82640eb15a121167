/*
 * Shows a modal dialog of per-feature labels, collapsing each label whose flag bit is missing from
 * a hardware profile mask before the window opens. The window closes from its OK button and can be
 * dragged by a grid.
 */
using System.Collections.Concurrent;
using System.IO.IsolatedStorage;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Meltazo;
namespace Meltazo
{
    /// <summary>
    /// Interaction logic for ExportToDeviceDialog.xaml
    /// </summary>
    public partial class ExportToDeviceDialog : Window
    {
        public ExportToDeviceDialog()
        {
            InitializeComponent();
        }

       /// <summary>
       /// Visibility has to be set before ShowDialog, because ShowDialog blocks until the window
       /// closes.
       /// </summary>
       public void ShowDialogWith(uint AProfileEfx)
        {
            HideFeautureCheckbox(AProfileEfx);
            ShowDialog();
        }

        private Visibility GetHWProfileTHXVisibility(uint AHWProfileEfx, uint AFeature)
        {
            // Visible only when every bit of AFeature is set in the mask: with mask 41 (32+8+1),
            // feature 8 gives Visible and feature 4 gives Collapsed.
            return ((AHWProfileEfx & AFeature) == AFeature) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Each label is tied to one single-bit flag, so with mask 41 only the Surround,
        /// Crystalizer and Bass labels stay visible.
        /// </summary>
        public void HideFeautureCheckbox(uint AProfileEfx)
        {
            lblExpSurround.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 1);
            lblExpCrystalizer.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 8);
            lblExpBass.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 32);
            lblExpSmartVolume.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 4);
            lblExpDialogPlus.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 2);
            lblExpBassMgt.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 64);
            lblExpEqualizer.Visibility = GetHWProfileTHXVisibility(AProfileEfx, 16);
        }

        private void btnExportOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void gridDragMove_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double click returns here without starting a drag, so only single presses move the
            // window.
            if (e.ClickCount > 1)
                return;

            this.DragWindow(sender, e);
        }

        private void DragWindow(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
