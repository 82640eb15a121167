/*
 * Shows a settings page of device options and keeps each control in step with a MalcolmControl
 * parameter, both ways. The page fills itself once, from the Loaded event or from ResetPage(true).
 * InitializePage first decides which feature groups are visible (the Initialize* methods) and then
 * reads current values into them (the Update* methods). Until that has run, bFirstLaunch makes
 * UpdateFeature ignore change notices. The S/PDIF-source checkbox works either as a real device
 * parameter or, when the device lacks it, by starting and stopping a stereo-mix encoder through
 * EncoderManager, whose status event keeps the box in sync.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static MalcolmLegacy;
using CTSoundCore;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    public partial class AdvanceFeaturesPage : MalcolmPage
    {
        /// <summary>
        /// While true, the page has not been filled: UpdateFeature returns at once and the Loaded
        /// handler runs InitializePage. ResetPage(false) sets it back so the next Loaded rebuilds
        /// the page.
        /// </summary>
        private bool            bFirstLaunch = true;
        private MalcolmControl  MalCtrl;
        private CTAudioLibrary  AudioLibrary;
        /// <summary>
        /// Profile slot used by the save and load button. InitializeHWProfileTHX sets it to 1 when
        /// the device reports at least one slot; otherwise it keeps its earlier value, which starts
        /// at 0.
        /// </summary>
        uint CurrentHWProfileIndex = 0;

        // "dsp_spdifoutsrc" now is a UI event but not a real device parameter in DSP.
        // Inorder to merge it into the Malcolm architecture, use stub functions to emulate a
        // device parameter.
        private EncoderManager  EncMgr;
        /// <summary>
        /// True when the S/PDIF-source checkbox drives the stereo-mix encoder instead of writing
        /// the AdvSpdifOutSource parameter. InitializeDeviceControls decides it.
        /// </summary>
        private bool            bUseSoftwarePlayStereoMix = false;

        public AdvanceFeaturesPage(MalcolmControl ACtrl, CTAudioLibrary AudioLib, EncoderManager AEncoderMgr)
        {
            InitializeComponent();

            MalCtrl = ACtrl;
            AudioLibrary = AudioLib;
            EncMgr = AEncoderMgr;
            // The handler runs on every encoder status change but only changes the checkbox when
            // bUseSoftwarePlayStereoMix is set.
            EncMgr.EncoderStatusChanged += new EncoderStatusChangedEventHandle (OnEncoderStatusChangeCallback);
        }

        //
        // Member functions from base MalcolmPage.
        //
        public override void ResetPage(bool AUpdateNow)
        {
            // True rebuilds the page now and marks it as loaded. False only marks it as not
            // loaded, so the rebuild waits for the next Loaded event.
            if (AUpdateNow)
            {
                bFirstLaunch = false;
                InitializePage();
            }
            else
            {
                bFirstLaunch = true;
            }
        }

        //
        // This function will be called when any control in MalcolmControl has been updated,
        // and also be used to synchronize status between pages.
        //
        public override void UpdateFeature (MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            // Group visibility has not been decided yet, so updating values now would be wasted;
            // InitializePage will read everything later.
            if (bFirstLaunch)
            {
                Util.PrintDebug("AdvanceFeaturesPage: Do not need to update");
                return;       //need not update.
            }
            // Do not need to update if the group is neither Advance nor Speaker/Headphone.
            if (AGroupID != MalcolmGroupID.Advance && AGroupID != MalcolmGroupID.SpeakerHeadphone)
                return;

            // Each control ID refreshes only the part of the page that depends on it.
            switch (AID)
            {
                case MalcolmControlID.AdvBitMatch:
                case MalcolmControlID.AdvSpdifOutSource:
                    UpdateDeviceControls();
                    break;
                // The combo items depend on the slot count and on whether the stored slot is
                // valid, so either change rebuilds the whole list.
                case MalcolmControlID.AdvNumHWProfileTHX:
                case MalcolmControlID.AdvSaveHWProfileTHXValid:
                    InitializeHWProfileTHX();
                    break;
                // Validating first re-decides the group's visibility; the update that follows only
                // writes the checkbox when the group is visible.
                case MalcolmControlID.AdvUSBPowerOverdrive:
                    InitializeUSBPowerOverdrive();
                    UpdateUSBPowerOverdrive();      //just for safe-guard
                    break;
                case MalcolmControlID.AdvBluetoothAutoConnect:
                    InitializeBluetoothAutoConnect();
                    UpdateBluetoothAutoConnect();   //just for safe-guard
                    break;
                case MalcolmControlID.AdvLEDOnOff:
                    UpdateLEDControl();
                    break;
                case MalcolmControlID.AdvSirenCtrlEnable:
                    UpdateSirenControl();
                    break;
                // The update method tells these two IDs apart: a change to the output list
                // rebuilds the buttons, while a change to the selection only re-checks one.
                case MalcolmControlID.SpkEnumMultiplexOutputs:
                case MalcolmControlID.SpkMultiplexOutput:
                    UpdateInputOutputMultiplex(AID);
                    break;
                // button controls :
                case MalcolmControlID.AdvSaveHWProfileTHX:
                case MalcolmControlID.AdvLoadHWProfileTHX:
                default:
                    break;
            }

            //After updating each features, 
            //we will remain only one separator in this page depending on the Visibility of gridAdvHWProfileTHX and gridAdvUSBPower.
            //Priority will be HWProfileTHX > USBPower.
            HideSeparator();
        }

        //
        // Loaded event handler.
        //
        private void AdvanceFeaturesPg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        /// <summary>
        /// Hides at most one separator and never shows one again. If the USB group is visible,
        /// nothing changes. If USB is hidden but the profile group is visible, the profile
        /// separator is hidden. If both are hidden and the device group is visible, the device
        /// separator is hidden.
        /// </summary>
        private void HideSeparator()
        {
            if (gridAdvUSBPower.Visibility != Visibility.Visible)
            {
                if (gridAdvHWProfileTHX.Visibility != Visibility.Visible)
                {
                    if (gridAdvDevCtrls.Visibility == Visibility.Visible)
                        imgAdvDevCtrlsSep.Visibility = Visibility.Collapsed;
                }
                else
                    imgAdvHWProfileSep.Visibility = Visibility.Collapsed;    //hide it
            }
        }

        //
        // Initializes the contents.
        //
        private void InitializePage()
        {
            // init and show UI controls
            InitializeControls();

            // init and update UI controls with device parameter value
            UpdateControls();

            // Setup BTAutoConnect notice
            if (gridAdvBTAutoConnect.Visibility == Visibility.Visible)
            {
                // The resource string is a format string; the adapter name fills its placeholder.
                // It is only set when the Bluetooth group is visible.
                tboxAdvBTAutoConnect.Text = string.Format(MalcolmUtil.GetResourceString("resStrBluetoothAutoConnectNote"), AudioLibrary.AdapterName);
            }
        }

        /// <summary>
        /// Must run before UpdateControls, because every Update* method checks the Visibility that
        /// these Initialize* calls set.
        /// </summary>
        private void InitializeControls()
        {
            InitializeDeviceControls();
            InitializeHWProfileTHX();
            InitializeUSBPowerOverdrive();
            InitializeBluetoothAutoConnect();
            InitializeLEDControl();
            InitializeSirenControl();
            InitializeInputOutputMultiplex();

            //Check all features validation and hide the separator if it's needed
            HideSeparator();
        }

        /// <summary>
        /// Reads device values only into controls left visible by InitializeControls.
        /// </summary>
        private void UpdateControls()
        {
            UpdateDeviceControls();
            UpdateUSBPowerOverdrive();
            UpdateBluetoothAutoConnect();
            UpdateLEDControl();
            UpdateSirenControl();
            // Passing the list ID rather than the selection ID makes the multiplex update both
            // rebuild the buttons and select the current one.
            UpdateInputOutputMultiplex(MalcolmControlID.SpkEnumMultiplexOutputs);
        }

        private void InitializeDeviceControls()
        {
            // Sets the bit-match checkbox's visibility, which the group test below reads.
            MalcolmUtil.InitializeCheckbox(MalcolmControlID.AdvBitMatch, ckboxAdvBitMatched);

            // SPDIF Source not found in device.
            if (!MalCtrl.ValidateParamInfo(MalcolmControlID.AdvSpdifOutSource))
            {
                // The device has no S/PDIF-source parameter, so the checkbox is offered only when
                // the default encoder is supported, and then it works through the encoder.
                bUseSoftwarePlayStereoMix = EncoderManager.DefaultEncoderSupported();
                ckboxAdvSpdifOutSrc.Visibility = (bUseSoftwarePlayStereoMix) ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                // The device parameter exists, so the checkbox always shows and writes that
                // parameter directly.
                bUseSoftwarePlayStereoMix = false;
                ckboxAdvSpdifOutSrc.Visibility = Visibility.Visible;
            }

            // The group is shown when at least one of its two checkboxes is visible.
            if ( (ckboxAdvBitMatched.Visibility == Visibility.Visible) || 
                 (ckboxAdvSpdifOutSrc.Visibility == Visibility.Visible) )
                gridAdvDevCtrls.Visibility = Visibility.Visible;
            else
                gridAdvDevCtrls.Visibility = Visibility.Collapsed;
        }

        private void OnEncoderStatusChangeCallback()
        {
            UpdateSoftwarePlayStereoMix();
        }

        private void UpdateSoftwarePlayStereoMix()
        {
            // Checked exactly when the encoder state is Encoder_Default. Any other state,
            // including NoEncoder, unchecks it. In device-parameter mode this does nothing.
            if (bUseSoftwarePlayStereoMix)
                ckboxAdvSpdifOutSrc.IsChecked = (EncMgr.GetCurrentEncoderState() == EncoderManager.EncoderState.Encoder_Default);
        }
        
        private void InitializeHWProfileTHX()
        {
            // Validate/Hide
            MalcolmUtil.ValidateControl(MalcolmControlID.AdvNumHWProfileTHX, gridAdvHWProfileTHX);
            // The combo is only rebuilt when the validation left the group visible.
            if(gridAdvHWProfileTHX.Visibility == System.Windows.Visibility.Visible)
            {
                // Clearing first stops repeated calls, such as those from UpdateFeature, from
                // adding the same items twice.
                cboxAdvHWProfileTHX.Items.Clear();

                //Get current HWProfileTHXNumber.
                UInt32 uiHWProfileIndex;

                // The parameter holds the number of profile slots. If the read fails, the combo
                // stays empty.
                if (MalCtrl.GetParamInt(MalcolmControlID.AdvNumHWProfileTHX, out uiHWProfileIndex))
                {
                    //Get ComboBox prepared. At least one item will be shewn within ComboBox.
                    if (uiHWProfileIndex >= 1)
                    {
                        // Index to write
                        CurrentHWProfileIndex = 1;
                        
                        // Show option "Export to device" only if the stored profile is valid.
                        stProfileEfxParamData data = new stProfileEfxParamData();
                        data.index = (int)CurrentHWProfileIndex;
                        // The export item is added only when the query succeeds and slot 1 is
                        // valid. With two slots and a valid slot 1 the list is Export, Import; if
                        // slot 1 is not valid it is Import alone.
                        if (MalCtrl.GetProfileEfxParamData(MalcolmControlID.AdvSaveHWProfileTHXValid, ref data) == true)
                        {
                            if (data.bIsValid)
                                cboxAdvHWProfileTHX.Items.Add(MalcolmUtil.GetResourceString("resStrExportToDevice"));
                        }

                        //Finalize with "Import Factory EFX"
                        cboxAdvHWProfileTHX.Items.Add(MalcolmUtil.GetResourceString("resStrImportFromDevice"));
                    }
                    else if(MalcolmUtil.IsInternalTest())
                    {
                        // For internal tests both items are offered even with no slots, while
                        // CurrentHWProfileIndex keeps whatever value it had.
                        cboxAdvHWProfileTHX.Items.Add(MalcolmUtil.GetResourceString("resStrExportToDevice"));
                        cboxAdvHWProfileTHX.Items.Add(MalcolmUtil.GetResourceString("resStrImportFromDevice"));
                    }
                }

                // Selects the first item, which is export when it was added and import otherwise.
                cboxAdvHWProfileTHX.SelectedIndex = 0;      //default selection
            }
        }

        private void InitializeUSBPowerOverdrive()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.AdvUSBPowerOverdrive, gridAdvUSBPower);
        }
        
        private void InitializeBluetoothAutoConnect()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.AdvBluetoothAutoConnect, gridAdvBTAutoConnect);
        }

        private void InitializeLEDControl()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.AdvLEDOnOff, gridAdvLEDControl);
        }

        private void InitializeSirenControl()
        {
            MalcolmUtil.ValidateControl(MalcolmControlID.AdvSirenCtrlEnable, gridAdvSirenControl);
        }

        private void InitializeInputOutputMultiplex()
        {
            // Without a control object the group keeps its XAML visibility.
            if (MalCtrl == null) return;

            // The headphone/mic switch is shown only when the output list includes mic-in.
            if (MalCtrl.HasMultiplexOutputs(MalcolmControlID.SpkEnumMultiplexOutputs, etMultiplexOutputs.eMultiplexOutput_MicIn))
                gridAdvHpMicSwitch.Visibility = Visibility.Visible;
            else
                gridAdvHpMicSwitch.Visibility = Visibility.Collapsed;
        }

        //
        // Force to update Malcolm UI to reflect the current HW status.
        //
        private void UpdateDeviceControls()
        {
            // Hidden checkboxes are skipped, so parameters the device lacks are never read.
            if (ckboxAdvBitMatched.Visibility == Visibility.Visible)
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.AdvBitMatch, ckboxAdvBitMatched);

            if (ckboxAdvSpdifOutSrc.Visibility == Visibility.Visible)
            {
                if (bUseSoftwarePlayStereoMix)
                    UpdateSoftwarePlayStereoMix();
                else
                {
                    UInt32 uvalue;
                    // A value of 1 checks the box and any other value unchecks it. If the read
                    // fails, the box is unchecked and disabled.
                    if (MalCtrl.GetParamInt(MalcolmControlID.AdvSpdifOutSource, out uvalue))
                    {
                        ckboxAdvSpdifOutSrc.IsEnabled = true;
                        ckboxAdvSpdifOutSrc.IsChecked = (uvalue == 1);
                    }
                    else
                    {
                        ckboxAdvSpdifOutSrc.IsEnabled = false;
                        ckboxAdvSpdifOutSrc.IsChecked = false;
                    }
                }
            }
        }

        private void UpdateUSBPowerOverdrive()
        {
            if (gridAdvUSBPower.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.AdvUSBPowerOverdrive, ckboxAdvUSBPower);
            }
        }

        private void UpdateBluetoothAutoConnect()
        {
            if (gridAdvBTAutoConnect.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.AdvBluetoothAutoConnect, ckboxAdvBTAutoConnect);
            }
        }

        private void UpdateLEDControl()
        {
            if (gridAdvLEDControl.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.AdvLEDOnOff, ckboxAdvLEDOnOff);
            }
        }
        private void UpdateSirenControl()
        {
            if (gridAdvSirenControl.Visibility == Visibility.Visible)
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.AdvSirenCtrlEnable, ckboxAdvSirenCtrl);
            }
        }
        private void UpdateInputOutputMultiplex(MalcolmControlID AID)
        {
            // Only runs while the group is visible; any ID other than these two does nothing.
            if (gridAdvHpMicSwitch.Visibility == Visibility.Visible)
                switch (AID)
                {
                    case MalcolmControlID.SpkEnumMultiplexOutputs:
                        UpdateHpMicSwitch();
                        SelectCurrentHpMicSwitch();
                        break;
                    case MalcolmControlID.SpkMultiplexOutput:
                        SelectCurrentHpMicSwitch();
                        break;
                    default:
                        break;
                }
        }

        private void UpdateHpMicSwitch()
        {
            // Filled by GetMultiplexOutputsList; this method reads it only when that call returns
            // true.
            List<_stEnumMultiplexOutputsItemsData> MultiplexList = new List<_stEnumMultiplexOutputsItemsData>();
            if (MalCtrl.GetMultiplexOutputsList(MalcolmControlID.SpkEnumMultiplexOutputs, MultiplexList))
            {
                // Both buttons are hidden first, and then only the outputs found in the list are
                // shown. For example, a list holding only mic-in shows just the mic button.
                rbtnAdvSwitchHp.Visibility = Visibility.Collapsed;
                rbtnAdvSwitchMic.Visibility = Visibility.Collapsed;
                for (int i = 0; i < MultiplexList.Count; i++)
                {
                    if (MultiplexList[i].dwItem == (uint)CTSoundCore.etMultiplexOutputs.eMultiplexOutput_HFSpeaker)
                        rbtnAdvSwitchHp.Visibility = Visibility.Visible;

                    if (MultiplexList[i].dwItem == (uint)CTSoundCore.etMultiplexOutputs.eMultiplexOutput_MicIn)
                        rbtnAdvSwitchMic.Visibility = Visibility.Visible;
                }
            }
            else if (!MalcolmUtil.IsInternalTest())
            {
                // When the list cannot be read, both buttons are hidden, except in internal tests,
                // where they keep their current visibility.
                rbtnAdvSwitchHp.Visibility = Visibility.Collapsed;
                rbtnAdvSwitchMic.Visibility = Visibility.Collapsed;
            }
        }

        private void SelectCurrentHpMicSwitch()
        {
            uint CurValue;
            // Checks only the button that matches the current output. Any other value, or a failed
            // read, leaves both buttons as they are.
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkMultiplexOutput, out CurValue))
            {
                if (CurValue == (uint)CTSoundCore.etMultiplexOutputs.eMultiplexOutput_HFSpeaker)
                    rbtnAdvSwitchHp.IsChecked = true;
                if (CurValue == (uint)CTSoundCore.etMultiplexOutputs.eMultiplexOutput_MicIn)
                    rbtnAdvSwitchMic.IsChecked = true;
            }
        }
        
        //
        // Click event handler
        //
        private void ckboxBitMatched_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; comparing with true turns an indeterminate state into
            // false.
            MalCtrl.SetParamBool (MalcolmControlID.AdvBitMatch, ckboxAdvBitMatched.IsChecked == true);
        }

        private void ckboxSpdifOutSrc_Click (object sender, RoutedEventArgs e)
        {
            // In encoder mode, checking the box starts the stereo-mix encoder and unchecking it
            // stops the encoder. In device mode the box writes 1 or 0 to the S/PDIF-source
            // parameter.
            if (bUseSoftwarePlayStereoMix)
            {
                if (ckboxAdvSpdifOutSrc.IsChecked == true)
                {
                    // Another encoder may be running; if the user declines to stop it, the box
                    // goes back to unchecked and nothing starts.
                    if (CheckAndStopOtherMonitoring())
                    {
                        CTAUDENDPOINTRESULT result = EncMgr.StartPlayStereoMixEncoder(MalCtrl);
                        // On any result other than success, the box is unchecked and the result is
                        // reported together with the encoder's destination endpoint.
                        if (result != CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                        {
                            ckboxAdvSpdifOutSrc.IsChecked = false;
                            // Show message to warn user that another process has already occupy the encoder.
                            MalLgcyLib.ShowEncoderErrMessage(result, EncMgr.DestEndpointID, CTAUDENCODING_Default);
                        }
                    }
                    else
                        ckboxAdvSpdifOutSrc.IsChecked = false;
                }
                else 
                    EncMgr.StopEncoder(MalCtrl);
			}
			else
			// dsp_spdifoutsrc
	            MalCtrl.SetParamInt (MalcolmControlID.AdvSpdifOutSource, (uint)((ckboxAdvSpdifOutSrc.IsChecked == true) ? 1 : 0));
        }

        /// <summary>
        /// Returns true when no other encoder is active (state NoEncoder or Encoder_Default) or
        /// when the user presses OK in the prompt. Cancel returns false.
        /// </summary>
        private bool CheckAndStopOtherMonitoring()
        {
            EncoderManager.EncoderState  curEncoderState = EncMgr.GetCurrentEncoderState();
            if (curEncoderState == EncoderManager.EncoderState.Encoder_Default ||
                curEncoderState == EncoderManager.EncoderState.NoEncoder)
                return true;

            string message;
            // The two named encoder states get a message naming that encoder; every other state
            // gets a general message.
            if (curEncoderState == EncoderManager.EncoderState.Encoder_DolbyDigitalLive)
                message = string.Format(MalcolmUtil.GetResourceString("resStrTurnOffEncoderByStereoMix"), MalcolmUtil.GetResourceString("resStrDolbyDigitalLive"));
            else if (curEncoderState == EncoderManager.EncoderState.Encoder_DTSInteractive)
                message = string.Format(MalcolmUtil.GetResourceString("resStrTurnOffEncoderByStereoMix"), MalcolmUtil.GetResourceString("resStrDTSConnect"));
            else
                message = MalcolmUtil.GetResourceString("resStrTurnOffAnyEncoderByStereoMix");

            if (MessageBox.Show(message, App.AppTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK) 
                return true;
            return false;
        }
        
        private void btnAdvHWProfileTHX_Click(object sender, RoutedEventArgs e)
        {
            // The action is chosen by comparing the selected text with the resource strings, so
            // the item text must match what InitializeHWProfileTHX added. With no selection,
            // neither branch runs.
            string item = (string)cboxAdvHWProfileTHX.SelectedItem;
            if (item == MalcolmUtil.GetResourceString("resStrExportToDevice"))
            {
                // The export dialog is shown only after the save write succeeds.
                if(MalCtrl.SetParamInt(MalcolmControlID.AdvSaveHWProfileTHX, CurrentHWProfileIndex))
                    ShowExportToDeviceDialog(CurrentHWProfileIndex);
            }
            else if (item == MalcolmUtil.GetResourceString("resStrImportFromDevice"))
            {
                MalCtrl.SetParamInt(MalcolmControlID.AdvLoadHWProfileTHX, CurrentHWProfileIndex);
            }
        }

        /// <summary>
        /// Queries the saved profile for the given slot and shows the export dialog only when the
        /// query returns a non-zero ProfileEfx value.
        /// </summary>
        public void ShowExportToDeviceDialog(uint AProfileIndex)
        {
            uint ProfileEfx = 0;
            // Slot 0 is never queried, so ProfileEfx stays 0 and no dialog appears.
            if (AProfileIndex >= 1)
            {
                stProfileEfxParamData data = default(stProfileEfxParamData);
                data.index = (int)AProfileIndex;
                if (MalCtrl.GetProfileEfxParamData(MalcolmControlID.AdvQueryHWProfileTHX, ref data))
                {
                    ProfileEfx = data.ProfileEfx;
                }
            }

            if (ProfileEfx != 0)
            {
                // Any exception from creating or showing the dialog is caught and dropped, so the
                // click handler carries on.
                try
                {
                    ExportToDeviceDialog dialog = new ExportToDeviceDialog();
                    dialog.Owner = Application.Current.MainWindow; 
                    dialog.ShowDialogWith(ProfileEfx);
                }
                catch { }
            }
        }

        private void ckboxAdvUSBPower_Click(object sender, RoutedEventArgs e)
        {
            // Writes the checkbox state straight to the device; the displayed value is read back
            // only through UpdateFeature.
            MalCtrl.SetParamBool (MalcolmControlID.AdvUSBPowerOverdrive, ckboxAdvUSBPower.IsChecked == true);
        }

        private void ckboxBTAutoConnect_Click(object sender, RoutedEventArgs e)
        {
            // Writes the Bluetooth auto-connect setting in the same way, treating an indeterminate
            // state as false.
            MalCtrl.SetParamBool (MalcolmControlID.AdvBluetoothAutoConnect, ckboxAdvBTAutoConnect.IsChecked == true);
        }

        private void ckboxAdvLEDOnOff_Click(object sender, RoutedEventArgs e)
        {
            // Writes the LED on/off state in the same way.
            MalCtrl.SetParamBool (MalcolmControlID.AdvLEDOnOff, ckboxAdvLEDOnOff.IsChecked == true);
        }

        private void ckboxAdvSirenCtrl_Click(object sender, RoutedEventArgs e)
        {
            // Writes the siren-control setting in the same way.
            MalCtrl.SetParamBool (MalcolmControlID.AdvSirenCtrlEnable, ckboxAdvSirenCtrl.IsChecked == true);
        }

        private void rbtnAdvHpMicSwitchClick(object sender, RoutedEventArgs e)
        {
            // Any sender other than the headphone button is treated as the mic button.
            etMultiplexOutputs MultiplexOuput = (sender == rbtnAdvSwitchHp) ? etMultiplexOutputs.eMultiplexOutput_HFSpeaker : etMultiplexOutputs.eMultiplexOutput_MicIn;
            UInt32 CurValue;
            // Writes only when the current value can be read and differs from the choice, so
            // clicking the already active output sends nothing.
            if (MalCtrl.GetParamInt(MalcolmControlID.SpkMultiplexOutput, out CurValue))
                if (CurValue != (uint)MultiplexOuput)
                    MalCtrl.SetParamInt(MalcolmControlID.SpkMultiplexOutput, (uint)MultiplexOuput);
        }
    }
}
