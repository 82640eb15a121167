/*
 * Modal info dialog with five radio buttons, one per SBXInfoIndex bit. ShowDialogWithInfo checks
 * the button for the chosen topic, hides the ones absent from the mask and then blocks until the
 * dialog closes. A click on the window outside the info grid or on the close button closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for SBXInfoDialog.xaml
    /// </summary>
    public partial class SBXInfoDialog : Window
    {
        public enum SBXInfoIndex
        {
            SBXInfoIndex_Surround = 0x1,
            SBXInfoIndex_Crystalizer = 0x2,
            SBXInfoIndex_Bass = 0x4,
            SBXInfoIndex_SmartVolume = 0x8,
            SBXInfoIndex_DialogPlus = 0x10,
        };

        public SBXInfoDialog()
        {
            InitializeComponent();
        }

        public void ShowDialogWithInfo(SBXInfoIndex AIndex, int AInfoIndexMask)
        {
            RadioButton[] rbtnInfos = { rbtnInfoSurround, rbtnInfoCrystalizer, rbtnInfoBass, rbtnInfoSV, rbtnInfoDP };
            for (int i = 0; i < rbtnInfos.Length; i++)
            {
                // Bit i of the enum pairs with array slot i, so array order must follow the enum:
                // SmartVolume 0x8 is i = 3, rbtnInfoSV.
                rbtnInfos[i].IsChecked = ((int)AIndex == (1 << i));
                rbtnInfos[i].Visibility = ((AInfoIndexMask & (1 << i)) != 0) ? Visibility.Visible : Visibility.Collapsed;
            }

            ShowDialog();
        }

        private void SBXInfoWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void gridSBXInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled keeps it from bubbling up to the window's MouseDown
            // handler, so clicks inside the grid leave the dialog open.
            e.Handled = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
