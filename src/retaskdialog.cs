/*
 * Modal window that lists the available multiplex inputs as radio buttons and returns the one the
 * user picks. ShowGetRestaskID fills the panel through UpdateMultiplexInputs, which also records
 * the currently active input. It then shows the dialog and reads back the Tag of the checked
 * button. It reports true only when OK closed the dialog and the choice differs from the active
 * input.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.Generic;

using CTSoundCore;


namespace Meltazo
{   
    public partial class RetaskDialog : Window
    {
        /// <summary>
        /// Set only when a listed input matches the device's current one. Otherwise it stays 0, the
        /// same value returned when no button is checked.
        /// </summary>
        private uint AInitialInputID = 0;

        public RetaskDialog()
        {
            InitializeComponent();
        }

        public bool ShowGetRestaskID(MalcolmControl MalCtrl, out uint AIuputID)
        {
             AIuputID = 0;

             if (MalCtrl == null)
                return false;

            UpdateMultiplexInputs(MalCtrl);

            // Only btnRetaskOK sets DialogResult to true, so closing the dialog any other way
            // returns false with AIuputID left at 0.
            if (ShowDialog() == true) {
                for (int i = 0; i < spnlRetaskCtrl.Children.Count; i++)
                {
                    // Each child is expected to be a RadioButton built by AddRadioButton, whose
                    // Tag holds a boxed uint.
                    if ((spnlRetaskCtrl.Children[i] as RadioButton).IsChecked == true)
                    {
                        AIuputID = (uint)((spnlRetaskCtrl.Children[i] as RadioButton).Tag);
                        break;
                    }
                }

                return (AInitialInputID != AIuputID);
            }

            return false;
        }

        private void UpdateMultiplexInputs(MalcolmControl MalCtrl)
        {
            // Earlier buttons are removed first, so the panel shows only the result of this query.
            spnlRetaskCtrl.Children.Clear();

            List<_stEnumMultiplexInputItemsData> sInputMultiplexPinList = new List<_stEnumMultiplexInputItemsData>();

            if (MalCtrl.GetMultiplexInputsList(MalcolmControlID.MixerEnumMultiplexInputs, sInputMultiplexPinList) == true) {
                uint CurrentInputID;
                // If the current input can't be read, no buttons are added at all.
                if (MalCtrl.GetParamInt(MalcolmControlID.MixerMultiplexInput, out CurrentInputID) == true)
                {
                    for (int j = 0; j < sInputMultiplexPinList.Count; j++)
                    {
                        string InputName = MalcolmUtil.GetMultiplexInputsName(sInputMultiplexPinList[j].dwItem);
                        // Inputs without a display name are skipped.
                        if (InputName != "")
                        {
                            RadioButton rb = AddRadioButton(spnlRetaskCtrl, sInputMultiplexPinList[j].dwItem, InputName);

                            if (sInputMultiplexPinList[j].dwItem == CurrentInputID) {
                                AInitialInputID = CurrentInputID;
                                rb.IsChecked = true;
                            }
                        }
                    }
                }
            }
            else if (MalcolmUtil.IsInternalTest() == true) {
                // Under internal test, when enumeration fails, one button is added per enum value
                // from the first mic entry through the INVALID entry inclusive, and none is
                // pre-checked.
                for (etMultiplexInputs InputIDx = etMultiplexInputs.eMultiplexInputs_BackPanel_Mic1; InputIDx <= etMultiplexInputs.eMultiplexInputs_INVALID; InputIDx += 1)
                {
                    AddRadioButton(spnlRetaskCtrl, (uint)InputIDx, MalcolmUtil.GetMultiplexInputsName((uint)InputIDx));
                }
            }
        }

        private RadioButton AddRadioButton(Panel AParentPanel, uint AMultiplexInputID, string AContent)
        {
            RadioButton rb = new RadioButton();
            rb.Style = MalcolmUtil.GetResourceStyle("PageRadioButtonStyle");
            rb.Height = 30;
            rb.Content = AContent;
            rb.Tag = AMultiplexInputID;
            AParentPanel.Children.Add(rb);

            return rb;
        }

        private void gridDragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click does not start a drag.
            if (e.ClickCount <= 1)
                DragWindow(sender, e);
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnRetaskOK_Click(object sender, RoutedEventArgs e)
        {
           DialogResult = true;   
        }
    }
}
