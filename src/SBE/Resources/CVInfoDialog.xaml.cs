/*
 * A modal window that shows feature information, with one radio button checked and only the
 * buttons whose bits are set in a caller-supplied mask left visible. The caller picks the starting
 * button and the mask, and ShowDialogWithInfo then blocks until the window closes. A mouse press
 * on the window or a click on the close button closes it, while presses inside the grid are marked
 * handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for CVInfoDialog.xaml
    /// </summary>
    public partial class CVInfoDialog : Window
    {
        /// <summary>
        /// Each value is a single bit, and it equals the bit that ShowDialogWithInfo tests to show
        /// that feature's radio button. For example, AEC is 0x10.
        /// </summary>
        public enum CVInfoIndex
        {
            CVInfoIndex_FX = 0x1,
            CVInfoIndex_SmartVolume = 0x2,
            CVInfoIndex_NoiseReduction = 0x4,
            CVInfoIndex_IncomingCall = 0x8,
            CVInfoIndex_AEC = 0x10,
            CVInfoIndex_Focus = 0x20,
            CVInfoIndex_ANC = 0x40,
        };

        /// <summary>
        /// This uses the same one-bit-per-feature layout as CVInfoIndex.
        /// </summary>
        public enum CVInfoStatus
        {
            CVInfoStatus_FX = 0x1,
            CVInfoStatus_SmrtVol = 0x2,
            CVInfoStatus_NoiseReduct = 0x4,
            CVInfoStatus_IncomingCall = 0x8,
            CVInfoStatus_AEC = 0x10,
            CVInfoStatus_Focus = 0x20,
            CVInfoStatus_ANC = 0x40,
        };

        public CVInfoDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An AIndex that matches no case leaves every button unchecked. Checking and visibility
        /// are set independently, so the checked button is collapsed if its bit is clear in the
        /// mask. For example, a mask of 0x15 (0x1|0x4|0x10) leaves FX, NR and AEC visible.
        /// </summary>
        public void ShowDialogWithInfo(CVInfoIndex AIndex, int AInfoIndexMask)
        {
            switch (AIndex)
            {
                case CVInfoIndex.CVInfoIndex_FX:
                    rbtnInfoFX.IsChecked = true;
                    break;
                case CVInfoIndex.CVInfoIndex_SmartVolume:
                    rbtnInfoSV.IsChecked = true;
                    break;
                case CVInfoIndex.CVInfoIndex_NoiseReduction:
                    rbtnInfoNR.IsChecked = true;
                    break;
                case CVInfoIndex.CVInfoIndex_IncomingCall:
                    rbtnInfoICNR.IsChecked = true;
                    break;
                case CVInfoIndex.CVInfoIndex_AEC:
                    rbtnInfoAEC.IsChecked = true;
                    break;
                case CVInfoIndex.CVInfoIndex_Focus:
                    rbtnInfoFocus.IsChecked = true;
                    break;
                case CVInfoIndex.CVInfoIndex_ANC:
                    rbtnInfoANC.IsChecked = true;
                    break;
            }
            rbtnInfoFX.Visibility = ((AInfoIndexMask & 0x1) == 0x1) ? Visibility.Visible : Visibility.Collapsed;
            rbtnInfoSV.Visibility = ((AInfoIndexMask & 0x2) == 0x2) ? Visibility.Visible : Visibility.Collapsed;
            rbtnInfoNR.Visibility = ((AInfoIndexMask & 0x4) == 0x4) ? Visibility.Visible : Visibility.Collapsed;
            rbtnInfoICNR.Visibility = ((AInfoIndexMask & 0x8) == 0x8) ? Visibility.Visible : Visibility.Collapsed;
            rbtnInfoAEC.Visibility = ((AInfoIndexMask & 0x10) == 0x10) ? Visibility.Visible : Visibility.Collapsed;
            rbtnInfoFocus.Visibility = ((AInfoIndexMask & 0x20) == 0x20) ? Visibility.Visible : Visibility.Collapsed;
            rbtnInfoANC.Visibility = ((AInfoIndexMask & 0x40) == 0x40) ? Visibility.Visible : Visibility.Collapsed;

            // ShowDialog is modal, so this method returns only after the window is closed.
            ShowDialog();
        }

        private void CVInfoWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void gridCVInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops it from bubbling further, so a press inside the
            // content does not reach the window's close-on-press handler.
            e.Handled = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
