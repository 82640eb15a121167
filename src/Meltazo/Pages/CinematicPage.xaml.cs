/*
 * Runs a settings page that shows which encoder and decoder controls the device supports, loads
 * their current values from MalCtrl and EncMgr into radio buttons, check boxes and a slider, and
 * writes the user's changes back. The first Loaded event, or ResetPage(true), calls
 * InitializePage. That method first sets visibility through the Initialize* methods and then fills
 * values through the Update* methods, and the Update* methods decide what to read from that
 * visibility. UpdateFeature refreshes one control group when notified, and EncMgr's status event
 * re-selects the encoder buttons. The bUpdateUI flag is shared by all of these so programmatic
 * slider changes are not written back. A native endpoint-monitoring callback is registered while
 * the XAudio row is shown and released by UnloadPage or when the row is hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;


using Meltazo;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for CinematicPage.xaml
    /// </summary>
    public partial class CinematicPage : MalcolmPage
    {
        /// <summary>
        /// Parameter store for this page: Get* reads current values, Set* writes user choices, and
        /// it also answers feature-ID checks and the current playback endpoint.
        /// </summary>
        private MalcolmControl MalCtrl;
        private CTAudioLibrary AudioLibrary;
        /// <summary>
        /// Starts and stops the encoders on the non-sound-core path and reports their state; its
        /// status event is handled by OnEncoderStatusChangeCallback.
        /// </summary>
        private EncoderManager EncMgr;

        /// <summary>
        /// True while the page itself is writing control values; only
        /// sldrCineEncDTSMusic_ValueChanged reads it, because ValueChanged also fires when code
        /// assigns Slider.Value.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// True until the controls have been filled; while true, UpdateFeature ignores
        /// notifications and the next Loaded event runs InitializePage.
        /// </summary>
        private bool bFirstLaunch = true;
        /// <summary>
        /// Chooses how the encoder radio buttons act: true reads and writes the CineEncDDLEnable
        /// parameter on MalCtrl, false goes through EncMgr. Only InitializeEncoder sets it.
        /// </summary>
        private bool bUseSoundCoreEncoderDDL = false;

        // Windows 7/ 8 XAudio workaround for CR 604332
        private bool bWASAPILoopbackSupportAPOEffects = false;
        /// <summary>
        /// IntPtr.Zero whenever no native monitoring callback is registered; register and
        /// unregister both test it, so either can be called repeatedly.
        /// </summary>
        private IntPtr MonitoringChangeCallbackHandle = IntPtr.Zero;
        /// <summary>
        /// Kept in a field so the delegate stays reachable while native code holds it; if a
        /// delegate passed to unmanaged code were garbage-collected, the native side would call
        /// into freed memory.
        /// </summary>
        private MalcolmLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC AudioEndpointMonitoringChangeCallbackProc;

        /// <summary>
        /// Only stores the dependencies and wires the event; no control value is read until Loaded
        /// or ResetPage(true).
        /// </summary>
        public CinematicPage(MalcolmControl ACtrl, CTAudioLibrary AudioLib, EncoderManager AEncoderMgr)
        {
            InitializeComponent();

            MalCtrl = ACtrl;
            AudioLibrary = AudioLib;
            EncMgr = AEncoderMgr;

            // Every encoder state change reported by EncMgr re-selects the encoder radio buttons,
            // whichever encoder path is active.
            EncMgr.EncoderStatusChanged += new EncoderStatusChangedEventHandle(this.OnEncoderStatusChangeCallback);

            // Windows 7/ 8 XAudio workaround for CR 604332
            AudioEndpointMonitoringChangeCallbackProc = new MalcolmLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC(OnAudioEndpointMonitoringChangeCallback);
        }

        /// <summary>
        /// With true, the page is rebuilt now. With false, only bFirstLaunch is set, so the rebuild
        /// waits for the next Loaded event and UpdateFeature does nothing until then.
        /// </summary>
        public override void ResetPage(bool AUpdateNow)
        {
            if (AUpdateNow)
            {
                bFirstLaunch = false;
                InitializePage();
            }
            else
                bFirstLaunch = true;
        }

        /// <summary>
        /// Releases the native monitoring callback; control state and the EncMgr subscription are
        /// left as they are.
        /// </summary>
        public override void UnloadPage()
        {
            UnregisterAudioEndpointMonitoringChangeCallback(); // Windows 7/ 8 XAudio workaround for CR 604332
        }

        /// <summary>
        /// Refreshes only the controls tied to AID, and only for the Cinematic group.
        /// </summary>
        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            if (AGroupID != MalcolmGroupID.Cinematic)
                return;

            // The full load that follows will read every current value anyway, so a partial
            // refresh before it would be wasted.
            if (bFirstLaunch)
            {
                Util.PrintDebug("CinematicPage: Do not need to update");
                return;
            }

            // Raised around the switch so a slider value loaded here is not sent back to MalCtrl
            // as a user change.
            bUpdateUI = true;

            // IDs not listed have no effect. Each case re-runs the matching Initialize* before
            // Update* because visibility can change with the parameter and Update* skips hidden
            // rows.
            switch (AID)
            {
                case MalcolmControlID.CineEncDDLEnable:
                    // Returns at once unless the sound-core path is active.
                    UpdateSoundCoreEncoderSelection();
                    break;

                case MalcolmControlID.CineEncDTSNeoPCEnable:
                case MalcolmControlID.CineEncDTSNeoPCMode:
                case MalcolmControlID.CineEncDTSNeoPCLevel:
                    InitializeEncoderDTSNeoPC();
                    UpdateEncoderDTSNeoPC();
                    break;

                case MalcolmControlID.CineDecDRCMode:
                case MalcolmControlID.CineDecDPLMode:
                case MalcolmControlID.CineDecDDExMode:
                    InitializeDecoder();
                    UpdateDecoder();
                    break;
            };

            bUpdateUI = false;
        }

        /// <summary>
        /// Uses the manager's current state, not any argument, so each event leaves the buttons
        /// matching what EncMgr reports.
        /// </summary>
        void OnEncoderStatusChangeCallback()
        {
            UpdateEncoderSelection(EncMgr.GetCurrentEncoderState());
        }


        /// <summary>
        /// Loaded can fire more than once for a WPF element, for example when it is shown again;
        /// the flag limits InitializePage to the first Loaded after construction or after
        /// ResetPage(false).
        /// </summary>
        private void CinematicPg_Loaded(object sender, RoutedEventArgs e)
        {
            if (bFirstLaunch)
            {
                bFirstLaunch = false;
                InitializePage();
            }
        }

        /// <summary>
        /// Order matters: InitializeControls sets visibility and bUseSoundCoreEncoderDDL, and
        /// UpdateControls depends on both.
        /// </summary>
        private void InitializePage()
        {
            InitializeControls();
            UpdateControls();
            // The encoder radio button is checked after every initialization, even when
            // InitializeControls has just disabled it.
            rbtnCineEncoder.IsChecked = true;
        }

        /// <summary>
        /// Layout outcome by case: both parts visible gives a 5-unit top margin on the encoder,
        /// both tab buttons enabled and gridCineDecDD hidden; with only the encoder, its button is
        /// disabled; with no encoder, the decoder button is disabled. In the one-part cases,
        /// ReadjustPosition centers what is left.
        /// </summary>
        private void InitializeControls()
        {
            bUpdateUI = true;

            // Encoder
            InitializeEncoder();

            // Decoder
            InitializeDecoder();

            // Readjust Layout
            if (gridCineEncoder.Visibility == Visibility.Visible)
            {
                // Relies on InitializeDecoder having already set gridCineDecoder's visibility; it
                // runs just before this check.
                if (gridCineDecoder.Visibility == Visibility.Visible)
                {
                    // CR 601603: Adjust the position of encoder and decoder for better UI
                    gridCineEncoder.Margin = new Thickness(0, 5, 0, 0);

                    rbtnCineEncoder.IsEnabled = true;
                    rbtnCineDecoder.IsEnabled = true;

                    gridCineDecDD.Visibility = Visibility.Hidden;
                }
                else
                {
                    rbtnCineEncoder.IsEnabled = false;
                    // ReadjustPosition acts only when one of the two parts is not visible.
                    ReadjustPosition();
                }
            }
            else
            {
                rbtnCineDecoder.IsEnabled = false;
                ReadjustPosition();
            }

            bUpdateUI = false;
        }

        /// <summary>
        /// Each Update* method checks visibility itself, so calling both is harmless when a part is
        /// hidden.
        /// </summary>
        private void UpdateControls()
        {
            bUpdateUI = true;

            // Encoder
            UpdateEncoder();

            // Decoder
            UpdateDecoder();

            bUpdateUI = false;
        }

        /// <summary>
        /// Three outcomes: the EncMgr path, the sound-core path, or the whole encoder grid hidden.
        /// The last is skipped in internal test builds.
        /// </summary>
        private void InitializeEncoder()
        {
            // The EncMgr path wins whenever either encoder is supported there, even if the
            // sound-core feature ID is also present.
            if (EncoderManager.DolbyDigitalLiveSupported() || EncoderManager.DTSConnectSupported())
            {
                bUseSoundCoreEncoderDDL = false;

                // Both grids are made visible here, because UpdateEncoder and the layout code test
                // gridCineEncoder.
                gridCineEncoder.Visibility = Visibility.Visible;
                gridCineEncCtrls.Visibility = Visibility.Visible;

                // 1. Text messages
                InitializeTextMessages(EncoderManager.DolbyDigitalLiveSupported(), EncoderManager.DTSConnectSupported());

                // 2. Encoders
                gridCineEncDDLive.Visibility = (EncoderManager.DolbyDigitalLiveSupported()) ? Visibility.Visible : Visibility.Collapsed;
                // Collapsed removes the row from layout. InitializeEncoderDTSNeoPC and
                // UpdateEncoderDTSNeoPC both require gridCineEncDTS to be Visible, so the DTSNeoPC
                // controls are skipped when it is collapsed.
                gridCineEncDTS.Visibility = (EncoderManager.DTSConnectSupported()) ? Visibility.Visible : Visibility.Collapsed;

                // DTS Neo:PC
                InitializeEncoderDTSNeoPC();
            }
            else if (MalCtrl.HasFeatureID(CTSoundCore._etFeature.ET_XFi_Encoder_DD_Audio_Format_FID))
            {
                // Only one encoder radio button is backed here, by the CineEncDDLEnable parameter
                // read and written through MalCtrl.
                bUseSoundCoreEncoderDDL = true;

                gridCineEncoder.Visibility = Visibility.Visible;
                gridCineEncCtrls.Visibility = Visibility.Visible;

                // Text message
                InitializeTextMessages(false, false);

                // Encoder
                MalcolmUtil.ValidateControl(MalcolmControlID.CineEncDDLEnable, gridCineEncDDLive);

                // Hidden here so the DTSNeoPC init and update steps skip their controls on this
                // path.
                gridCineEncDTS.Visibility = Visibility.Hidden;
            }
            else if (!MalcolmUtil.IsInternalTest())
                gridCineEncoder.Visibility = Visibility.Hidden;

            // Runs on all three branches and depends on gridCineEncDDLive's visibility as the
            // branch above left it.
            InitializeXAudioWorkaround();
        }

        /// <summary>
        /// Also called from UpdateFeature, so visibility follows parameter validity each time it
        /// runs.
        /// </summary>
        private void InitializeEncoderDTSNeoPC()
        {
            if (gridCineEncDTS.Visibility == Visibility.Visible)
            {
                MalcolmUtil.ValidateControl(MalcolmControlID.CineEncDTSNeoPCEnable, gridCineEncDTSNeoPC);
                MalcolmUtil.ValidateControl(MalcolmControlID.CineEncDTSNeoPCMode, gridCineDTSNeoPCMode);

                // The level slider is set up only when the mode row is shown, because the level
                // belongs to that row.
                if(gridCineDTSNeoPCMode.Visibility==Visibility.Visible)
                    MalcolmUtil.InitializeSlider(MalcolmControlID.CineEncDTSNeoPCLevel, sldrCineEncDTSMusic);
            }
        }

        /// <summary>
        /// Picks note strings for the supported encoders. When exactly one is supported, the note
        /// block is indented 30 on the left; with both it gets no indent; with neither it is
        /// hidden.
        /// </summary>
        private void InitializeTextMessages(bool ADDLSupported, bool ADTSSupported)
        {
            if (ADDLSupported || ADTSSupported)
            {
                gridCineEncNote.Visibility = Visibility.Visible;

                // An empty string means no note; the checks below clear the text boxes in that
                // case.
                string strSpdifOutNote = "";
                string strSpeakersNote = "";
                Thickness margin = new Thickness(0, 0, 0, 0);

                if (ADDLSupported && ADTSSupported)
                {
                    strSpdifOutNote = MalcolmUtil.GetResourceString("resStrDDLDTSSpdifOutNote");
                    strSpeakersNote = MalcolmUtil.GetResourceString("resStrDDLDTSSpeakersNote");
                }
                else if (ADDLSupported)
                {
                    strSpdifOutNote = MalcolmUtil.GetResourceString("resStrDDLSpdifOutNote");
                    strSpeakersNote = MalcolmUtil.GetResourceString("resStrDDLSpeakersNote");

                    // With only one encoder row visible, the indent lines the note up under the
                    // remaining row.
                    margin.Left = 30;
                }
                else if (ADTSSupported)
                {
                    strSpdifOutNote = MalcolmUtil.GetResourceString("resStrDTSSpdifOutNote");
                    strSpeakersNote = MalcolmUtil.GetResourceString("resStrDTSSpeakersNote");

                    margin.Left = 30;
                }

                // The resource string's placeholder is filled by string.Format with EncMgr's
                // destination endpoint name.
                if (strSpdifOutNote != "")
                    tboxCineEncNote1.Text = string.Format(strSpdifOutNote, EncMgr.GetDestEndpointName());
                else
                    tboxCineEncNote1.Text = "";

                // This note names the current playback endpoint through its full name from
                // MalLgcyLib.
                if (strSpeakersNote != "")
                    tboxCineEncNote2.Text = string.Format(strSpeakersNote, MalLgcyLib.GetEndpointFullName(MalCtrl.GetCurrentPlaybackEndpointID()));
                else
                    tboxCineEncNote2.Text = "";

                // The margin is always reassigned, so an indent from an earlier call is cleared
                // when both encoders are supported.
                gridCineEncNote.Margin = margin;
            }
            else
                gridCineEncNote.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shown only when the DDLive row is visible and XAudioMonitorAOEMgr is initialized;
        /// otherwise the row is hidden and the native callback released.
        /// </summary>
        private void InitializeXAudioWorkaround()
        {
            if((gridCineEncDDLive.Visibility == Visibility.Visible) && XAudioMonitorAOEMgr.HasInitialized())
            {
                gridCineEncXAudio.Visibility = Visibility.Visible;
                tboxCineEncXAudio.Text = string.Format(MalcolmUtil.GetResourceString("resStrXAudioDDL"), MalLgcyLib.GetEndpointFullName(MalCtrl.GetCurrentPlaybackEndpointID()));

                // Windows 7/ 8 XAudio workaround for CR 604332
                if (MalcolmLegacy.CSCTCheckWhetherWASAPILoopbackRecordingSupportAPOEffects(ref bWASAPILoopbackSupportAPOEffects) != MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    bWASAPILoopbackSupportAPOEffects = false;
                // The note is shown only when the native check succeeded and reported true; a
                // failed call forces the flag false first.
                tboxCineEncXAudioNote.Visibility = bWASAPILoopbackSupportAPOEffects ? Visibility.Visible : Visibility.Collapsed;

                // Windows 7/ 8 XAudio workaround for CR 604332
                RegisterAudioEndpointMonitoringChangeCallback(AudioEndpointMonitoringChangeCallbackProc);
            }
            else
            {
                // Unregistering when the row is hidden stops endpoint changes from driving
                // UpdateXAudioWorkaround for a row nobody sees.
                UnregisterAudioEndpointMonitoringChangeCallback();
                gridCineEncXAudio.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Registers only when no handle is held and returns the native result. An existing handle
        /// counts as success. The caller ignores the return value.
        /// </summary>
        private bool RegisterAudioEndpointMonitoringChangeCallback(MalcolmLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC AEncoderChangeCallbackProc)
        {
	        //Register XAudioChangeCallbackProc to listen the default endpoint
            if(MonitoringChangeCallbackHandle==IntPtr.Zero)
                return (MalcolmLegacy.CSCTRegisterAudioEndpointMonitoringChangeCallback(null, null, AEncoderChangeCallbackProc, 0, ref MonitoringChangeCallbackHandle) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success);
            else
                return true;
        }

        /// <summary>
        /// Zeroing the handle after release lets a later InitializeXAudioWorkaround register again,
        /// and makes a second unregister a no-op.
        /// </summary>
        public void UnregisterAudioEndpointMonitoringChangeCallback()
        {
	        //Unregister XAudioChangeCallbackProc
            if (MonitoringChangeCallbackHandle != IntPtr.Zero)
            {
                MalcolmLegacy.CSCTUnregisterAudioEndpointMonitoringChangeCallback(MonitoringChangeCallbackHandle);
                MonitoringChangeCallbackHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Called by native code with a pointer to the change data. Only output-endpoint changes
        /// refresh the page, and success is returned on every path.
        /// </summary>
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnAudioEndpointMonitoringChangeCallback(IntPtr pCTRegisterAudioEndpointMonitoringChangeProcData, Int32 lparamUserData)
        {
            MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA MonitoringChangeProcData = new MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA();
            // PtrToStructure copies the native data into a new managed struct, replacing the empty
            // instance created just above.
            MonitoringChangeProcData = (MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA)(Marshal.PtrToStructure(pCTRegisterAudioEndpointMonitoringChangeProcData, typeof(MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA)));

            if (MonitoringChangeProcData.fOutput)
            {
                // Update XAudio workaround because the default output endpoint has changed
                this.UpdateXAudioWorkaround();
            }

            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// Syncs the XAudio check box and the controls it locks with the global monitor's state. It
        /// does nothing while the XAudio row is not Visible.
        /// </summary>
        private void UpdateXAudioWorkaround()
        {
            if (gridCineEncXAudio.Visibility == Visibility.Visible)
            {
                string strAuidoEncoding;

                // The same encoding choice is made in ckboxCineEncXAudio_Click, so the status is
                // queried under the encoding the monitor was started with.
                if (bWASAPILoopbackSupportAPOEffects)
                    strAuidoEncoding = MalcolmLegacy.CTAUDENCODING_DolbyDigitalLive;
                else
                    strAuidoEncoding = MalcolmLegacy.CTAUDENCODING_Default;

                ckboxCineEncXAudio.IsChecked = XAudioMonitorAOEMgr.GetGlobalMonitorAudioOutputEndpointStatus(strAuidoEncoding);
                if (bWASAPILoopbackSupportAPOEffects)
                {
                    // With the loopback flag true and the box checked, the Off button and the
                    // DDLive row are disabled; an unchecked or null box re-enables them. With the
                    // flag false they are always enabled.
                    rbtnCineEncOff.IsEnabled = !(ckboxCineEncXAudio.IsChecked ?? false);
                    gridCineEncDDLive.IsEnabled = !(ckboxCineEncXAudio.IsChecked ?? false);
                }
                else
                {
                    rbtnCineEncOff.IsEnabled = true;
                    gridCineEncDDLive.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Each decoder row is shown only if MalCtrl validates its parameter; the decoder section
        /// is shown if at least one row is.
        /// </summary>
        private void InitializeDecoder()
        {
            if (MalCtrl.ValidateParamInfo(MalcolmControlID.CineDecDRCMode))
                gridCineDecDRC.Visibility = Visibility.Visible;
            else
                gridCineDecDRC.Visibility = Visibility.Hidden;

            if (MalCtrl.ValidateParamInfo(MalcolmControlID.CineDecDPLMode))
                gridCineDecDPL.Visibility = Visibility.Visible;
            else
                gridCineDecDPL.Visibility = Visibility.Hidden;

            if (MalCtrl.ValidateParamInfo(MalcolmControlID.CineDecDDExMode))
                gridCineDecDDEx.Visibility = Visibility.Visible;
            else
                gridCineDecDDEx.Visibility = Visibility.Hidden;

            if ((gridCineDecDRC.Visibility == Visibility.Visible) || (gridCineDecDPL.Visibility == Visibility.Visible) || (gridCineDecDDEx.Visibility == Visibility.Visible))
            {
                // Decoder
                gridCineDecoder.Visibility = Visibility.Visible;

                // Separator 1 follows the DRC row. Separator 2 appears when either later row is
                // visible, so with only DRC shown, only separator 1 is visible.
                imgCineDecSep1.Visibility = gridCineDecDRC.Visibility;
                if((gridCineDecDPL.Visibility == Visibility.Visible) || (gridCineDecDDEx.Visibility == Visibility.Visible))
                    imgCineDecSep2.Visibility = Visibility.Visible;
                else
                    imgCineDecSep2.Visibility = Visibility.Hidden;
            }
            else
                gridCineDecoder.Visibility = Visibility.Hidden;
            // Forces a synchronous layout pass so the ActualHeight values read by ReadjustPosition
            // match the new visibility.
            gridCineDecoder.UpdateLayout();
        }

        /// <summary>
        /// Skipped entirely when the encoder grid is not Visible.
        /// </summary>
        private void UpdateEncoder()
        {
            if (gridCineEncoder.Visibility != Visibility.Visible)
                return;

            // Selection comes from the CineEncDDLEnable parameter on the sound-core path, and from
            // EncMgr's state otherwise.
            if (bUseSoundCoreEncoderDDL)
            {
                UpdateSoundCoreEncoderSelection();
            }
            else
                UpdateEncoderSelection(EncMgr.GetCurrentEncoderState());

            // These two run on both paths; each checks its own row's visibility before touching
            // controls.
            UpdateEncoderDTSNeoPC();
            UpdateXAudioWorkaround();
        }


        /// <summary>
        /// Runs only when both the DTS row and its DTSNeoPC row are Visible. If the mode read
        /// fails, both mode buttons are disabled and the slider is left as it was.
        /// </summary>
        private void UpdateEncoderDTSNeoPC()
        {
            if ((gridCineEncDTS.Visibility == Visibility.Visible) && (gridCineEncDTSNeoPC.Visibility==Visibility.Visible))
            {
                MalcolmUtil.UpdateCheckboxValue(MalcolmControlID.CineEncDTSNeoPCEnable, ckboxCineEncDTSNeoPC);

                UInt32 nValue;
                if (MalCtrl.GetParamInt(MalcolmControlID.CineEncDTSNeoPCMode, out nValue))
                {
                    rbtnCineEncDTSCine.IsEnabled = true;
                    rbtnCineEncDTSMusic.IsEnabled = true;

                    // 0 selects Cine and any other value selects Music, matching the 0/1 written
                    // by rbtnCineEncDTSCineMode_Click.
                    if (nValue == 0) /*CineEncDTSNeoPCMode_cine*/
                        rbtnCineEncDTSCine.IsChecked = true;
                    else
                        rbtnCineEncDTSMusic.IsChecked = true;

                    double fValue;
                    // Only read after a successful mode read. Callers hold bUpdateUI true, so this
                    // assignment is not written back.
                    if (MalCtrl.GetParamDouble(MalcolmControlID.CineEncDTSNeoPCLevel, out fValue))
                        sldrCineEncDTSMusic.Value = fValue;
                }
                else
                {
                    rbtnCineEncDTSCine.IsEnabled = false;
                    rbtnCineEncDTSMusic.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Maps an EncMgr state to one radio button, falling back to Off when the state's encoder
        /// is not supported. The encoder click handler also calls it to undo a selection after a
        /// cancel or failure.
        /// </summary>
        private void UpdateEncoderSelection(EncoderManager.EncoderState AEncState)
        {
            switch (AEncState)
            {
                case EncoderManager.EncoderState.Encoder_DolbyDigitalLive:
                    if (EncoderManager.DolbyDigitalLiveSupported())
                        rbtnCineEncDDLive.IsChecked = true;
                    else
                        rbtnCineEncOff.IsChecked = true;
                    break;

                case EncoderManager.EncoderState.Encoder_DTSInteractive:
                    if (EncoderManager.DTSConnectSupported())
                        rboxCineEncDTS.IsChecked = true;
                    else
                        rbtnCineEncOff.IsChecked = true;
                    break;

                default:
                    rbtnCineEncOff.IsChecked = true;
                    break;
            }

            // The note block is enabled only while an encoder button is checked; a null IsChecked
            // counts as unchecked.
            gridCineEncNote.IsEnabled = ((rbtnCineEncDDLive.IsChecked ?? false) || (rboxCineEncDTS.IsChecked ?? false));
        }

        /// <summary>
        /// Only acts on the sound-core path. A hidden DDLive row forces Off, and a failed read
        /// leaves the buttons unchanged.
        /// </summary>
        private void UpdateSoundCoreEncoderSelection()
        {
            if (!bUseSoundCoreEncoderDDL)
                return;

            if (gridCineEncDDLive.Visibility == Visibility.Visible)
            {
                bool bEnable;
                if (MalCtrl.GetParamBool(MalcolmControlID.CineEncDDLEnable, out bEnable))
                {
                    if (bEnable)
                        rbtnCineEncDDLive.IsChecked = true;
                    else
                        rbtnCineEncOff.IsChecked = true;
                }
            }
            else
                rbtnCineEncOff.IsChecked = true;
        }

        /// <summary>
        /// Each row is read separately. A failed read disables that row except in internal test
        /// builds, and leaves its buttons as they were.
        /// </summary>
        private void UpdateDecoder()
        {
            // Hidden is not Collapsed, so this check does not return when InitializeDecoder hid
            // the section.
            if (gridCineDecoder.Visibility == Visibility.Collapsed)
                return;

            // DRC
            UInt32 nValue;
            if (MalCtrl.GetParamInt(MalcolmControlID.CineDecDRCMode, out nValue))
            {
                // update decoder
                gridCineDecDRC.IsEnabled = true;

                // Value 2 selects Normal and 3 selects Night; 1 and any unknown value select the
                // Full button, which rbtnCineDecDRCMode_Click writes back as 1.
                switch (nValue)
                {
                    case 2: // Normal
                        rbtnCineDecDRCNor.IsChecked = true;
                        break;

                    case 3: // Night
                        rbtnCineDecDRCNgt.IsChecked = true;
                        break;

                    case 1: // Off
                    default:
                        rbtnCineDecDRCFull.IsChecked = true;
                        break;
                }
            }
            else
                gridCineDecDRC.IsEnabled = MalcolmUtil.IsInternalTest();


            // DPL
            if (MalCtrl.GetParamInt(MalcolmControlID.CineDecDPLMode, out nValue))
            {
                // update decoder
                gridCineDecDPL.IsEnabled = true;

                // 0 selects Off and 1 selects On; 2 and any unknown value select Auto.
                switch (nValue)
                {
                    case 0: // Off
                        rbtnCineDecDPLOff.IsChecked = true;
                        break;

                    case 1: // On
                        rbtnCineDecDPLOn.IsChecked = true;
                        break;

                    case 2: // Auto
                    default:
                        rbtnCineDecDPLAuto.IsChecked = true;
                        break;
                }
            }
            else
                gridCineDecDPL.IsEnabled = MalcolmUtil.IsInternalTest();


            // DDEx
            if (MalCtrl.GetParamInt(MalcolmControlID.CineDecDDExMode, out nValue))
            {
                // update decoder
                gridCineDecDDEx.IsEnabled = true;

                // Same mapping as the DPL row: 0 Off, 1 On, anything else Auto.
                switch (nValue)
                {
                    case 0: // Off
                        rbtnCineDecDDExOff.IsChecked = true;
                        break;

                    case 1: // On
                        rbtnCineDecDDExOn.IsChecked = true;
                        break;

                    case 2: // Auto
                    default:
                        rbtnCineDecDDExAuto.IsChecked = true;
                        break;
                }
            }
            else
                gridCineDecDDEx.IsEnabled = MalcolmUtil.IsInternalTest();
        }

        /// <summary>
        /// Shows an OK/Cancel prompt naming the encoder and returns true only for OK; nothing else
        /// is done here.
        /// </summary>
        private bool CheckAndStopPlayStereoMix(String AEncoder)
        {
            String strText = string.Format(MalcolmUtil.GetResourceString("resStrTurnOffStereoMixByEncoder"), AEncoder);
            MessageBoxResult rt = MessageBox.Show(strText, App.AppTitle, MessageBoxButton.OKCancel);

            if (rt == MessageBoxResult.OK)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Shared by the encoder radio buttons; whichever is checked after the click decides the
        /// action.
        /// </summary>
        private void rbtnCineEncoderMode_Click(object sender, RoutedEventArgs e)
        {
            if (bUseSoundCoreEncoderDDL)
            {
                // Stays false when the DDLive button is hidden or the read fails, so choosing
                // DDLive then writes true.
                bool bEnable=false;

                if (rbtnCineEncDDLive.Visibility == Visibility.Visible)
                    MalCtrl.GetParamBool(MalcolmControlID.CineEncDDLEnable, out bEnable);

                // Writes only when the checked button differs from the stored value, so a second
                // click on the same button changes nothing.
                if (rbtnCineEncDDLive.IsChecked ?? false)
                {
                    if (!bEnable)
                        MalCtrl.SetParamBool(MalcolmControlID.CineEncDDLEnable, true);
                }
                else if (rbtnCineEncOff.IsChecked ?? false)
                {
                    if (bEnable)
                        MalCtrl.SetParamBool(MalcolmControlID.CineEncDDLEnable, false);
                }
            }
            else
            {
                // Read before acting so each branch can compare with it and use it to revert the
                // buttons.
                EncoderManager.EncoderState CurrentEncState = EncMgr.GetCurrentEncoderState();

                if (rbtnCineEncDDLive.IsChecked ?? false)
                {
                    if (CurrentEncState != EncoderManager.EncoderState.Encoder_DolbyDigitalLive)
                    {
                        // The prompt appears only when leaving Encoder_Default; switching between
                        // the two encoders goes straight to the start call.
                        if (CurrentEncState == EncoderManager.EncoderState.Encoder_Default)
                        {
                            if (!CheckAndStopPlayStereoMix(MalcolmUtil.GetResourceString("resStrDolbyDigitalLive")))
                            {
                                // Cancel restores the buttons to the state that was current before
                                // the click.
                                UpdateEncoderSelection(CurrentEncState);
                                return;
                            }
                        }
                        // On failure StartDolbyDigitalLiveEncoder has already shown the error, so
                        // only the buttons are reverted here.
                        if (!StartDolbyDigitalLiveEncoder())
                        {
                            UpdateEncoderSelection(CurrentEncState);
                        }
                    }
                }
                else if (rboxCineEncDTS.IsChecked ?? false)
                {
                    if (CurrentEncState != EncoderManager.EncoderState.Encoder_DTSInteractive)
                    {
                        if (CurrentEncState == EncoderManager.EncoderState.Encoder_Default)
                        {
                            if (!CheckAndStopPlayStereoMix(MalcolmUtil.GetResourceString("resStrDTSConnect")))
                            {
                                UpdateEncoderSelection(CurrentEncState);
                                return;
                            }
                        }
                        if (!StartDTSInteractiveEncoder())
                        {
                            UpdateEncoderSelection(CurrentEncState);
                        }
                    }
                }
                else if (rbtnCineEncOff.IsChecked ?? false)
                {
                    // Choosing Off in Encoder_Default does nothing, and in NoEncoder there is
                    // nothing to stop; any other state is stopped through EncMgr.
                    if (CurrentEncState == EncoderManager.EncoderState.Encoder_Default)
                        return;

                    if (CurrentEncState != EncoderManager.EncoderState.NoEncoder)
                        StopEncoder();
                }
            }
        }

        /// <summary>
        /// Enabling and disabling go through EncMgr, which receives MalCtrl, rather than a direct
        /// parameter write.
        /// </summary>
        private void ckboxCineEncDTSNeoPC_Click(object sender, RoutedEventArgs e)
        {
            EncMgr.EnableEncoderDTSNeoPC(MalCtrl, ckboxCineEncDTSNeoPC.IsChecked ?? false);
        }

        private void rbtnCineEncDTSCineMode_Click(object sender, RoutedEventArgs e)
        {
            // Writes 0 when Cine is checked and 1 otherwise, the values UpdateEncoderDTSNeoPC
            // reads back.
            MalCtrl.SetParamInt(MalcolmControlID.CineEncDTSNeoPCMode, (uint)((rbtnCineEncDTSCine.IsChecked ?? false) ? 0 : 1)); /*CineEncDTSNeoPCMode_cine : CineEncDTSNeoPCMode_music*/
        }

        /// <summary>
        /// Writes only user moves; loads done with bUpdateUI true are ignored.
        /// </summary>
        private void sldrCineEncDTSMusic_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bUpdateUI)
                MalCtrl.SetParamDouble(MalcolmControlID.CineEncDTSNeoPCLevel, sldrCineEncDTSMusic.Value);
        }

        /// <summary>
        /// Full writes 1, Normal writes 2, and any other checked state writes 3, matching
        /// UpdateDecoder's mapping.
        /// </summary>
        private void rbtnCineDecDRCMode_Click(object sender, RoutedEventArgs e)
        {
            UInt32 nDecDRCMode = 1;

            if (rbtnCineDecDRCFull.IsChecked ?? false)
                nDecDRCMode = 1; // Off
            else if (rbtnCineDecDRCNor.IsChecked ?? false)
                nDecDRCMode = 2; // Normal
            else
                nDecDRCMode = 3; // Night

            MalCtrl.SetParamInt(MalcolmControlID.CineDecDRCMode, nDecDRCMode);
        }

        /// <summary>
        /// Off writes 0, On writes 1, otherwise Auto writes 2.
        /// </summary>
        private void rbtnCineDecDPLMode_Click(object sender, RoutedEventArgs e)
        {
            UInt32 nDecDPLMode = 1;

            if (rbtnCineDecDPLOff.IsChecked ?? false)
                nDecDPLMode = 0; // Off
            else if (rbtnCineDecDPLOn.IsChecked ?? false)
                nDecDPLMode = 1; // On
            else
                nDecDPLMode = 2; // Auto

            MalCtrl.SetParamInt(MalcolmControlID.CineDecDPLMode, nDecDPLMode);
        }

        /// <summary>
        /// Off writes 0, On writes 1, otherwise Auto writes 2.
        /// </summary>
        private void rbtnCineDecDDExMode_Click(object sender, RoutedEventArgs e)
        {
            UInt32 nDecDDExMode = 1;

            if (rbtnCineDecDDExOff.IsChecked ?? false)
                nDecDDExMode = 0; // Off
            else if (rbtnCineDecDDExOn.IsChecked ?? false)
                nDecDDExMode = 1; // On
            else
                nDecDDExMode = 2; // Auto 

            MalCtrl.SetParamInt(MalcolmControlID.CineDecDDExMode, nDecDDExMode);
        }

        /// <summary>
        /// On a non-success result, the error is shown through MalLgcyLib with EncMgr's destination
        /// endpoint and the encoding. The method returns whether the start succeeded.
        /// </summary>
        bool StartDolbyDigitalLiveEncoder()
        {
            MalcolmLegacy.CTAUDENDPOINTRESULT CtrlRtn = EncMgr.StartDolbyDigitalLiveEncoder(MalCtrl);
            if (CtrlRtn != MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                MalLgcyLib.ShowEncoderErrMessage(CtrlRtn, EncMgr.DestEndpointID, MalcolmLegacy.CTAUDENCODING_DolbyDigitalLive);

            return CtrlRtn == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        /// <summary>
        /// Same pattern as StartDolbyDigitalLiveEncoder, passing the DTSInteractive encoding to the
        /// error message.
        /// </summary>
        bool StartDTSInteractiveEncoder()
        {
            MalcolmLegacy.CTAUDENDPOINTRESULT CtrlRtn = EncMgr.StartDTSInteractiveEncoder(MalCtrl);
            if (CtrlRtn != MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                MalLgcyLib.ShowEncoderErrMessage(CtrlRtn, EncMgr.DestEndpointID, MalcolmLegacy.CTAUDENCODING_DTSInteractive);

            return CtrlRtn == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }

        void StopEncoder()
        {
            EncMgr.StopEncoder(MalCtrl);
        }

        /// <summary>
        /// Re-centers content whenever the main grid's size changes.
        /// </summary>
        private void gridCineMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReadjustPosition();
        }

        /// <summary>
        /// Splits the unused height evenly above and below. For example, a Height of 400 with
        /// encoder and decoder ActualHeight of 180 and 100 gives (400 - 180 - 100) / 2 = 60 on top
        /// and bottom. A Hidden part still occupies layout space, so its ActualHeight counts.
        /// </summary>
        private void ReadjustPosition()
        {
            if((gridCineEncoder.Visibility != Visibility.Visible) || (gridCineDecoder.Visibility != Visibility.Visible))
            {
                double dPadding = (this.Height - gridCineEncoder.ActualHeight - gridCineDecoder.ActualHeight) / 2;
                // The cast truncates, so 60.5 becomes 60.
                int nPadding = (int)dPadding;

                gridCineMain.Margin = new Thickness(0, nPadding, 0, nPadding);
            }
        }

        /// <summary>
        /// Builds a Yes/No prompt naming the playback endpoint. The middle paragraph depends on the
        /// loopback flag: two paragraphs when it is true, one when false. The prompt ends with a
        /// closing question.
        /// </summary>
        bool ConfirmEnableXAudioWorkaround()
        {
            string strPlaybackEndpointName = MalLgcyLib.GetEndpointFullName(MalCtrl.GetCurrentPlaybackEndpointID());
            string strMsg = string.Format(MalcolmUtil.GetResourceString("resStrXAudioDDLNote"), strPlaybackEndpointName);
            if(bWASAPILoopbackSupportAPOEffects)
            {
                strMsg += Environment.NewLine + Environment.NewLine + string.Format(MalcolmUtil.GetResourceString("resStrXAudioDDLNoteWin8A"), strPlaybackEndpointName) +
                    Environment.NewLine + Environment.NewLine + MalcolmUtil.GetResourceString("resStrXAudioDDLNoteWin8B");
            }
            else
            {
                strMsg += Environment.NewLine + Environment.NewLine + string.Format(MalcolmUtil.GetResourceString("resStrXAudioDDLNoteWin7"), strPlaybackEndpointName);
            }
            strMsg +=  Environment.NewLine + Environment.NewLine + MalcolmUtil.GetResourceString("resStrAreYouSureToEnableOption");

            // Only Yes confirms; closing the box counts as No.
            MessageBoxResult Result = MessageBox.Show(strMsg, App.AppTitle, MessageBoxButton.YesNo);

            return (Result == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Checking asks for confirmation and starts the global monitor with the encoding chosen by
        /// the loopback flag; declining unchecks the box. If the start fails, only a debug message
        /// is printed and the box stays checked. Unchecking stops the monitor.
        /// </summary>
        private void ckboxCineEncXAudio_Click(object sender, RoutedEventArgs e)
        {
            if (ckboxCineEncXAudio.IsChecked ?? false)
            {
                if(ConfirmEnableXAudioWorkaround())
                {
                    string strAuidoEncoding;

                    if (bWASAPILoopbackSupportAPOEffects)
                        strAuidoEncoding = MalcolmLegacy.CTAUDENCODING_DolbyDigitalLive;
                    else
                        strAuidoEncoding = MalcolmLegacy.CTAUDENCODING_Default;

                    if (!XAudioMonitorAOEMgr.StartGlobalMonitorAudioOutputEndpoint(MalCtrl, strAuidoEncoding))
                        Util.PrintDebug("Fail to start global Monitor audio output endpoint");
                }
                else
                    ckboxCineEncXAudio.IsChecked = false;
            }
            else
            {
                XAudioMonitorAOEMgr.StopGlobalMonitorAudioOutputEndpoint(MalCtrl);
            }
        }
    }
}
