/*
 * Runs an encoding path that taps an adapter's WhatUHear input endpoint and sends it to the Spdif
 * output endpoint through the MalcolmLegacy native API, and tracks which encoding is active.
 * InitializeEncoder must run first. It finds both endpoint IDs, sets the static capability flags,
 * registers a native change callback and reads the current state. The Start methods switch the
 * input endpoint to a 48000 Hz encoding format and set the speaker configuration the encoders
 * need. Before changing anything, they save the earlier settings as per-user registry values under
 * the hardware ID, and the stop path reads those records back to restore them. CurrentEncoderState
 * is refreshed only by InitializeEncoder and the change callback, never by Start or Stop directly.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    public class EncoderManager
    {
        /// <summary>
        /// Values mirror the format string that GetEncoderState reads back; an unrecognised string
        /// or a failed query maps to NoEncoder.
        /// </summary>
        public enum EncoderState
        {
            NoEncoder = 0, // No Encoder in use and Stereo Mix is NOT selected.
            Encoder_DolbyDigitalLive = 1, // DDL Encoder is in use.
            Encoder_DTSInteractive = 2, // DTS-C Encoder is in use.
            Encoder_Default = 3, // Stereo Mix is selected in Playback tab.
        } // enum EncoderState

        // Filter driver shared between applications
        // Make it static so different EncoderManager will only get feedback from filter driver once.
        static private bool bDolbyDigitalLiveSupported = false;
        static private bool bDTSConnectSupported = false;
        static private bool bDefaultEncoderSupported = false;

        /// <summary>
        /// Also selects the registry location for every restore record; each registry helper below
        /// does nothing while this equals the empty string.
        /// </summary>
        private string CurrentHardwareID; // hardware id for current device

        /// <summary>
        /// Value names written under the per-hardware settings key: each RestoreX value is a flag
        /// ("1"/"0", or 0/1/2 for the speaker format) and the LastX values hold the settings to put
        /// back.
        /// </summary>
        private string RegStrRestoreSpeakerConfig = "RestoreSpeakerConfig";
        private string RegStrLastSpeakerConfig = "LastSpeakerConfig";
        private string RegStrRestoreWUHFormat = "RestoreWUHFormat";
        private string RegStrLastWUHSamplesPerSec = "LastWUHSamplesPerSec";
        private string RegStrLastWUHBitsPerSample = "LastWUHBitsPerSample";
        private string RegStrLastWUHChannels = "LastWUHChannels";
        private string RegStrLastWUHChannelMask = "LastWUHChannelMask";
        private string RegStrRestoreSpeakerFormat = "RestoreSpeakerFormat";
        private string RegStrLastSpeakerSamplesPerSec = "LastSpeakerSamplesPerSec";
        private string RegStrLastSpeakerBitsPerSample = "LastSpeakerBitsPerSample";

        // The following items will be initialized from EncoderManager.InitializeEncoder()
        private string AdapterName = ""; // adapter name used for installation process, unique for each audio device.
        private string SpdifOutEndpointID = ""; // Spdif output endpoint of this adapter
        private string WhatUHearEndpointID = ""; // WhatUHear endpoint of this adapter
        /// <summary>
        /// Cached result of GetEncoderState, assigned only in InitializeEncoder and
        /// CallEncoderStatusChanged, so right after StartEncoder or StopEncoder it still holds the
        /// previous state until a change callback arrives.
        /// </summary>
        private EncoderState CurrentEncoderState = EncoderState.NoEncoder;
        // Hold the Call back handle and proc.
        MalcolmLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC EncoderChangeCallbackProc;
        /// <summary>
        /// Zero means not registered; the register and unregister methods use it as the guard
        /// against registering twice or unregistering nothing.
        /// </summary>
        private IntPtr EncoderChangeCallbackHandle = IntPtr.Zero; // Callback handle

        // Status change event
        public event EncoderStatusChangedEventHandle EncoderStatusChanged;

        /// <summary>
        /// These accessors read the static flags, so the answer reflects whichever instance last
        /// ran InitializeEncoder with a new adapter name; all three stay false until then.
        /// </summary>
        public static bool DolbyDigitalLiveSupported()
        {
            return bDolbyDigitalLiveSupported;
        }
        public static bool DTSConnectSupported()
        {
            return bDTSConnectSupported;
        }
        public static bool DefaultEncoderSupported()
        {
            return bDefaultEncoderSupported;
        }

        /// <summary>
        /// The delegate is created once and kept in a field so it stays reachable for as long as
        /// native code may call it; a temporary delegate could be reclaimed by the garbage
        /// collector while still registered.
        /// </summary>
        public EncoderManager()
        {
            // Construct the callback handler
            EncoderChangeCallbackProc = new MalcolmLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC(OnEncoderChangeCallback);
        }

        // Initialize encoder manager. This will get capabilities of the encoder filer driver.
        // It will also register call back for future events.
        public void InitializeEncoder(string AAdapterName, string AHardwareID)
        {
            // Returns with nothing changed, the capability flags included, when the product
            // supports neither a hardware encoder nor software Stereo Mix playback.
            if (!ProductInfo.SupportEncoder() && !ProductInfo.SupportSoftwarePlayStereoMix())
                return;
            // Only a different adapter name triggers work: calling again with the same name, or
            // with the empty string before any adapter is set, does nothing and does not refresh
            // the state.
            if (AAdapterName != AdapterName)
            {
                // This is a new adapter
                AdapterName = AAdapterName;
                CurrentHardwareID = AHardwareID;

                // The flags are static, so clearing them here affects every instance before they
                // are recomputed for this adapter.
                bDolbyDigitalLiveSupported = false;
                bDTSConnectSupported = false;
                bDefaultEncoderSupported = false;

                // Fills both endpoint ID fields; when it returns false all three flags stay false
                // and the callback is unregistered below.
                bool bEncoderEndpoint = MalcolmUtil.GetEncoderEndpointID(AdapterName, ref SpdifOutEndpointID, ref WhatUHearEndpointID);
                if (bEncoderEndpoint)
                {
                    // Software Stereo Mix support depends only on the product once the endpoints
                    // exist, while the hardware encoders are found by querying the WhatUHear
                    // endpoint.
                    bDefaultEncoderSupported = ProductInfo.SupportSoftwarePlayStereoMix();
                    CheckEncoderSupported(WhatUHearEndpointID, ref bDolbyDigitalLiveSupported, ref bDTSConnectSupported);
                }

                // RegisterEncoderChangeCallback registers at most once per instance because of its
                // handle check; its return value is not used here.
                if (bDolbyDigitalLiveSupported || bDTSConnectSupported || bDefaultEncoderSupported)
                {
                    // Encoder is supported, register for event.
                    RegisterEncoderChangeCallback(EncoderChangeCallbackProc);
                }
                else
                {
                    // Not supported, unregister stuff.
                    UnregisterEncoderChangeCallback();
                }

                // Get current state of the encoder
                CurrentEncoderState = GetEncoderState();
                Util.PrintDebug(AdapterName + " Encoder Supported: DDL=" + bDolbyDigitalLiveSupported + " DTS=" + bDTSConnectSupported + " StereoMix=" + bDefaultEncoderSupported);
            }
        }

        // Check encoder capability
        public bool CheckEncoderSupported(string AAudEndpointID, ref bool ADDLSupported, ref bool ADTSSupported)
        {
            // Both outputs are reset first, so a failed query or an empty collection reports false
            // for each.
            ADDLSupported = false;
            ADTSSupported = false;

            // The native call fills this collection, and its dwCount bounds the loop below.
            MalcolmLegacy.CTAUDENCODERCOLLECTION AudEncoderCollection = new MalcolmLegacy.CTAUDENCODERCOLLECTION();

            // Check if the audio endpoint supports Dolby Digital Live and DTS Connect encoder
            if (MalcolmLegacy.CSCTGetAvailableAudioEncodersByEndpoint(AAudEndpointID, ref AudEncoderCollection) == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                if (AudEncoderCollection.dwCount != 0)
                {
                    for (int i = 0; i < (int)AudEncoderCollection.dwCount; i++)
                    {
                        try
                        {
                            // Each GUID is compared through its string form against the
                            // CTAUDENCODING constants; an exception while reading one entry skips
                            // only that entry, and a duplicate entry just sets the same flag
                            // again.
                            string EncoderGUID = AudEncoderCollection.guidCTAudEncoderArray[i].ToString();
                            if (EncoderGUID == MalcolmLegacy.CTAUDENCODING_DolbyDigitalLive)
                                ADDLSupported = true;
                            else if (EncoderGUID == MalcolmLegacy.CTAUDENCODING_DTSInteractive)
                                ADTSSupported = true;
                        }
                        catch { }
                    }
                }
            }

            // True when at least one of the two hardware encodings was found; the default encoding
            // is not part of this check.
            return (ADDLSupported || ADTSSupported);
        }

        // Get the name of the destination endpoint
        // @ret the full name of endpoint e.g. "Speakers (Realtek High Definition Audio)"
        public string GetDestEndpointName()
        {
            // Looks up the display name for the Spdif output endpoint ID that InitializeEncoder
            // found.
            return MalLgcyLib.GetEndpointFullName(SpdifOutEndpointID);
        }
        /// <summary>
        /// Empty until InitializeEncoder finds the endpoints of an adapter.
        /// </summary>
        public string DestEndpointID
        {
            get
            {
                return SpdifOutEndpointID;
            }
        }

        // Start encoder
        public MalcolmLegacy.CTAUDENDPOINTRESULT StartDolbyDigitalLiveEncoder(MalcolmControl AMalCtrl)
        {
            // Each Start wrapper returns OperationFailed without touching any endpoint when its
            // static flag is false, which is also the case before InitializeEncoder has found
            // support.
            if (bDolbyDigitalLiveSupported)
                return StartEncoder(AMalCtrl, MalcolmLegacy.CTAUDENCODING_DolbyDigitalLive);
            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_OperationFailed;
        }
        public MalcolmLegacy.CTAUDENDPOINTRESULT StartDTSInteractiveEncoder(MalcolmControl AMalCtrl)
        {
            if (bDTSConnectSupported)
                return StartEncoder(AMalCtrl, MalcolmLegacy.CTAUDENCODING_DTSInteractive);
            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_OperationFailed;
        }
        public MalcolmLegacy.CTAUDENDPOINTRESULT StartPlayStereoMixEncoder(MalcolmControl AMalCtrl)
        {
            if (bDefaultEncoderSupported)
                return StartDefaultEncoder(AMalCtrl);
            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_OperationFailed;
        }

        private EncoderState GetEncoderState()
        {
            string EncoderFormat;
            // Queries the native monitor for the WhatUHear-to-Spdif pair and maps the returned
            // format string onto EncoderState; a false return means NoEncoder whatever the string
            // holds.
            if (MalLgcyLib.GetGlobalMonitorAudioInputEndpointStatus(WhatUHearEndpointID, SpdifOutEndpointID, out EncoderFormat))
            {
                if (EncoderFormat == MalcolmLegacy.CTAUDENCODING_DolbyDigitalLive)
                    return EncoderState.Encoder_DolbyDigitalLive;
                else if (EncoderFormat == MalcolmLegacy.CTAUDENCODING_DTSInteractive)
                    return EncoderState.Encoder_DTSInteractive;
                else if (EncoderFormat == MalcolmLegacy.CTAUDENCODING_Default)
                    return EncoderState.Encoder_Default;                    
                else
                    return EncoderState.NoEncoder;
            }
            else
                return EncoderState.NoEncoder;
        }
        /// <summary>
        /// Returns the cached value rather than querying the native monitor again.
        /// </summary>
        public EncoderState GetCurrentEncoderState()
        {
            return this.CurrentEncoderState;
        }

        // Start Encoder
        public MalcolmLegacy.CTAUDENDPOINTRESULT StartEncoder(MalcolmControl AMalCtrl, string AEncoderFormat)
        {
            // Remember if encoder was running before we start the new encoder
            EncoderState PreState = CurrentEncoderState;

            // Stop any encoder that may already running
            if (CurrentEncoderState != EncoderState.NoEncoder)
                MalLgcyLib.StopGlobalMonitorAudioInputEndpoint(WhatUHearEndpointID, SpdifOutEndpointID);

            // Switching between the two hardware encoders skips saving the WhatUHear format, so
            // the record made when encoding first began survives until stop. Passing false to
            // SetSpkConfigForEncoder likewise keeps the earlier speaker-config record. Example:
            // with config X, starting DDL records (1, X) and sets 258111. Switching to DTS finds
            // 258111 already set and writes nothing, so a later stop still restores X. Coming from
            // NoEncoder, the format is saved against 6 channels and mask 0. Coming from
            // Encoder_Default, the record saved by StartDefaultEncoder is kept.
            if (PreState == EncoderState.Encoder_DolbyDigitalLive || PreState == EncoderState.Encoder_DTSInteractive)
            {
                // If we switch from DTSC to DDL, first turn off DTS enable and Neo PC
                if (PreState == EncoderState.Encoder_DTSInteractive)
                    TurnOffMalCtrlEncoderDTS(AMalCtrl);
                // Set speaker config to use Atmos if needed.
                SetSpkConfigForEncoder(AMalCtrl, false);
            }
            else
            {
                // Encoder was not running before, let's save the format of WhatUHear for later restoration
                if (PreState != EncoderState.Encoder_Default)
                    SaveAudioEngineDeviceFormatOfInputEndpoint(WhatUHearEndpointID, 6, 0);

                // Set speaker config to use Atmos if needed.
                SetSpkConfigForEncoder(AMalCtrl, true);
            }

            // Set WhatUHear 48K 6ch to prepare encoding process.
            MalLgcyLib.ForceEnableEndpointID(WhatUHearEndpointID);
            // The endpoint is force-enabled before its format is set to 48000 Hz, 24 bit (16 bit
            // if 24 is refused), 6 channels and mask 0. The encoder starts only if that step
            // succeeds; otherwise its failure code is returned.
            MalcolmLegacy.CTAUDENDPOINTRESULT r = SetAudioEngineDeviceFormatOfInputEndpointForEncoding(WhatUHearEndpointID, 6, 0);

            // Start the encoder
            if (r == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                r = MalLgcyLib.StartGlobalMonitorAudioInputEndpoint(WhatUHearEndpointID, SpdifOutEndpointID, AEncoderFormat,
                                                        MalcolmLegacy.CTAUDOUTPUTMONITORINGFLAG.CTAUDOUTPUTMONITORINGFLAG_ReturnErrorEvenThoughFailureMayBeRecoverable);
            // Once the DTS encoder has started, enable DTS in the control.
            if (r == 0 && AEncoderFormat == MalcolmLegacy.CTAUDENCODING_DTSInteractive)
                AMalCtrl.SetParamBool(MalcolmControlID.CineEncDTSEnable, true);

            // Returns the code of the format step when that failed, otherwise the code of the
            // start call; the DTS enable parameter is set only after a DTS start.
            return r;
        }

        // Start the software guid for default format to tap WUH for software based encoding
        public MalcolmLegacy.CTAUDENDPOINTRESULT StartDefaultEncoder(MalcolmControl AMalCtrl)
        {
            // Uses 2 channels with mask 3 instead of the 6-channel, mask 0 format of StartEncoder,
            // and never calls SetSpkConfigForEncoder, so the speaker configuration stays as it is.
            Util.PrintDebug("Start Software Input Monitoring for Play Stereo Mix");

            // Remember if encoder was running before we start the new encoder
            EncoderState PreState = CurrentEncoderState;
            // From NoEncoder, the current WhatUHear format is saved for later restore. From a
            // running encoder, the private StopEncoder overload stops it, turns off DTS and
            // restores the speaker config. That overload skips the WhatUHear restore, so the
            // format record saved at the first start remains for the final stop.
            if (PreState == EncoderState.NoEncoder)
                SaveAudioEngineDeviceFormatOfInputEndpoint(WhatUHearEndpointID, 2, 3);
            else
                this.StopEncoder(AMalCtrl, false); // Stop any encoder that may already running

            // Set WhatUHear 48K 2ch to prepare encoding process.
            MalLgcyLib.ForceEnableEndpointID(WhatUHearEndpointID);
            // Same 48000 Hz preparation as StartEncoder, after which monitoring starts with the
            // CTAUDENCODING_Default format string.
            MalcolmLegacy.CTAUDENDPOINTRESULT r = SetAudioEngineDeviceFormatOfInputEndpointForEncoding(WhatUHearEndpointID, 2, 3);

            // Start the encoder
            if (r == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                r = MalLgcyLib.StartGlobalMonitorAudioInputEndpoint(WhatUHearEndpointID, SpdifOutEndpointID, MalcolmLegacy.CTAUDENCODING_Default,
                                                        MalcolmLegacy.CTAUDOUTPUTMONITORINGFLAG.CTAUDOUTPUTMONITORINGFLAG_ReturnErrorEvenThoughFailureMayBeRecoverable);

            return r;
        }

        // Stop encoder
        public void StopEncoder(MalcolmControl AMalCtrl)
        {
            // Because CurrentEncoderState is cached, a stop requested before a change callback has
            // reported the start does nothing.
            if (CurrentEncoderState == EncoderState.NoEncoder)
                return; // There is no encoder running, no need to switch to another encoder
            this.StopEncoder(AMalCtrl, true);
        }
        /// <summary>
        /// Stops monitoring, turns off DTS controls when DTS was active, optionally restores the
        /// saved WhatUHear format, and always runs ResetSpkConfig. The channel layout passed for
        /// the restore follows the stopped encoder (6/0 for the hardware encoders, 2/3 otherwise).
        /// The restore only happens when the endpoint still has exactly that layout.
        /// </summary>
        private void StopEncoder(MalcolmControl AMalCtrl, bool AResetWhatUHearFormat)
        {
            EncoderState TempState = CurrentEncoderState;
            MalLgcyLib.StopGlobalMonitorAudioInputEndpoint(WhatUHearEndpointID, SpdifOutEndpointID);

            if (TempState == EncoderState.Encoder_DTSInteractive)
                TurnOffMalCtrlEncoderDTS(AMalCtrl);

            // Restore WhatUHear format if needed
            if (AResetWhatUHearFormat)
            {
                if (TempState == EncoderState.Encoder_DolbyDigitalLive || TempState == EncoderState.Encoder_DTSInteractive)
                    ResetAudioEngineDeviceFormatOfInputEndpoint(WhatUHearEndpointID, 6, 0);
                else
                    ResetAudioEngineDeviceFormatOfInputEndpoint(WhatUHearEndpointID, 2, 3);
            }

            ResetSpkConfig(AMalCtrl);
        }

        /// <summary>
        /// NeoPC is turned off before DTS itself, and only when the parameter read succeeds and
        /// reports true, so its flag-2 output format record is restored only when it was on.
        /// </summary>
        private void TurnOffMalCtrlEncoderDTS(MalcolmControl AMalCtrl)
        {
            bool bDTSNeoPCEnable = false;
            if (AMalCtrl.GetParamBool(MalcolmControlID.CineEncDTSNeoPCEnable, out bDTSNeoPCEnable))
            {
                if (bDTSNeoPCEnable == true)
                    this.EnableEncoderDTSNeoPC(AMalCtrl, false);
            }
            AMalCtrl.SetParamBool(MalcolmControlID.CineEncDTSEnable, false);
        }

        // Enable/Disable DTS Neo PC
        public void EnableEncoderDTSNeoPC(MalcolmControl AMalCtrl, bool AEnable)
        {
            // Enabling saves the playback endpoint's format under flag 2 before forcing 48000 Hz,
            // 24 bit, and sets the parameter last; disabling clears the parameter first and then
            // restores only if a flag-2 record exists.
            if (AEnable)
            {
                // Switch to 48K 24bit as needed
                SaveAudioEngineDeviceFormatOfOutputEndpoint(AMalCtrl.GetCurrentPlaybackEndpointID(), true);
                SetAudioEngineDeviceFormatOfOutputEndpointForEncoding(AMalCtrl.GetCurrentPlaybackEndpointID());
                AMalCtrl.SetParamBool(MalcolmControlID.CineEncDTSNeoPCEnable, true);
            }
            else
            {
                // Do not turn off DTS encoder, because only the state of Neo PC can change.
                AMalCtrl.SetParamBool(MalcolmControlID.CineEncDTSNeoPCEnable, false);
                ResetAudioEngineDeviceFormatOfOutputEndpoint(AMalCtrl.GetCurrentPlaybackEndpointID(), true);
            }
        }

        // Register call back for encoder change.
        private bool RegisterEncoderChangeCallback(MalcolmLegacy.PFNCTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC AEncoderChangeCallbackProc)
        {
            // Only register for once.
            if (EncoderChangeCallbackHandle == IntPtr.Zero)
                return MalcolmLegacy.CSCTRegisterAudioEndpointMonitoringChangeCallback(null, null, AEncoderChangeCallbackProc, 0, ref EncoderChangeCallbackHandle) == 
                            MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
            else
                return true;
        }
        // Unregister call back for encoder change.
        public void UnregisterEncoderChangeCallback()
        {
            // Zeroing the handle after unregistering lets a later InitializeEncoder register
            // again.
            if (EncoderChangeCallbackHandle != IntPtr.Zero)
            {
                MalcolmLegacy.CSCTUnregisterAudioEndpointMonitoringChangeCallback(EncoderChangeCallbackHandle);
                EncoderChangeCallbackHandle = IntPtr.Zero;
            }
        }
        // Encoder change callback and where we process the state change.
        private MalcolmLegacy.CTAUDENDPOINTRESULT OnEncoderChangeCallback(IntPtr pCTRegisterAudioEndpointMonitoringChangeProcData, int lparamUserData)
        {
            // The native data pointer is copied into a managed struct and only its fOutput field
            // is read. Output-side changes are ignored and input-side changes trigger a re-query;
            // both cases return Success.
            MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA AudioEndpointMonitoringChangeProcData = new MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA();
            AudioEndpointMonitoringChangeProcData = (MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA)Marshal.PtrToStructure(pCTRegisterAudioEndpointMonitoringChangeProcData, 
                                                                                     typeof(MalcolmLegacy.CTREGISTERAUDIOENDPOINTMONITORINGCHANGEPROC_DATA));
            if (AudioEndpointMonitoringChangeProcData.fOutput == true)
            {
                // Output is not interesting
                return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
            }
            else
            {
                // Input encoder state has changed
                CallEncoderStatusChanged();
            }

            return MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;
        }
        // Update the state. Will call event based on current status
        private void CallEncoderStatusChanged()
        {
            // Remember the state before the change
            EncoderState PreState = CurrentEncoderState;

            // Get the new state
            CurrentEncoderState = GetEncoderState();

            // If state is changed, fire a status changed event
            if (CurrentEncoderState != PreState)
            {
                // The event fires only when the re-queried state differs, so repeated callbacks
                // with no real change stay silent. The new state is stored before handlers run, so
                // GetCurrentEncoderState inside a handler already sees it.
                if (EncoderStatusChanged != null)
                    EncoderStatusChanged();
            }
        }

        // Save and set proper speaker configuration for Atmos encoder
        private void SetSpkConfigForEncoder(MalcolmControl AMalCtrl, bool AClearFlag)
        {
            // True only when this call actually changed the speaker configuration.
            bool bSetSpkConfig = false;
            uint LastSpkConfig = 0;
            uint SpkConfig;
            if (AMalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out SpkConfig))
            {
                LastSpkConfig = SpkConfig;
                // When the config is already 258111, nothing is saved or changed. Otherwise the
                // playback format is saved under flag 1 before the change, so ResetSpkConfig can
                // put it back.
                if (SpkConfig != 258111)
                {
                    // 258111 = Atmos v2 speaker confg
                    SaveAudioEngineDeviceFormatOfOutputEndpoint(AMalCtrl.GetCurrentPlaybackEndpointID(), false);
                    bSetSpkConfig = AMalCtrl.SetParamInt(MalcolmControlID.SpkConfig, 258111);
                }
            }
            // With AClearFlag true the record is always rewritten, so an unchanged config stores
            // (false, value) and drops any stale restore request. With false, it is written only
            // after an actual change, which keeps the earlier record.
            if (AClearFlag || bSetSpkConfig)
                SetRestoreSpkConfig(bSetSpkConfig, LastSpkConfig);
        }

        // Clear record for restoring speaker configuration
        public void ClearRestoreSpkConfig()
        {
            // Writes (false, 0), so a later ResetSpkConfig leaves the speaker configuration alone.
            SetRestoreSpkConfig(false, 0);
        }

        // Check current speaker configuration and reset if needed.
        private void ResetSpkConfig(MalcolmControl AMalCtrl)
        {
            bool bRestoreSpkConfig = false;
            uint LastSpkConfig = 0;
            // Does nothing when no hardware ID is set or when the record asks for no restore.
            if (GetRestoreSpkConfig(ref bRestoreSpkConfig, ref LastSpkConfig))
            {
                if (bRestoreSpkConfig)
                {
                    uint CurrentSpkConfig;
                    if (AMalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out CurrentSpkConfig))
                    {
                        // Restores only while the configuration still holds the encoder value, and
                        // puts back the flag-1 output format along with it.
                        if (CurrentSpkConfig == 258111)
                        {
                            AMalCtrl.SetParamInt(MalcolmControlID.SpkConfig, LastSpkConfig);
                            ResetAudioEngineDeviceFormatOfOutputEndpoint(AMalCtrl.GetCurrentPlaybackEndpointID(), false);
                        }
                        else
                        {
                            // Speaker config was changed by somebody other than our software.
                            // Perhaps the user changed it in control panel.
                            // We shouldn't set it back to previous value.
                            SetRestoreSpeakerFormat(0, 0, 0);
                        }
                    }
                    // The record is cleared once read, even if reading the current config failed,
                    // so a restore is attempted at most once per record.
                    SetRestoreSpkConfig(false, 0);
                }
            }
        }

        private string GetRegistrySpkConfigKey()
        {
            // Every restore record lives under the settings path of CurrentHardwareID, so each
            // device keeps its own.
            return MalcolmUtil.GetRegistrySettingsPath(CurrentHardwareID);
        }
        private void SetRestoreSpkConfig(bool ASetSpkConfig, uint ACurrentSpkConfig)
        {
            // Skipped entirely while CurrentHardwareID is empty.
            if (CurrentHardwareID != "")
            {
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrRestoreSpeakerConfig, ASetSpkConfig ? "1" : "0");
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastSpeakerConfig, ACurrentSpkConfig.ToString());
            }
        }
        private bool GetRestoreSpkConfig(ref bool ASetSpkConfig, ref uint ALastSpkConfig)
        {
            if (CurrentHardwareID != "")
            {
                string strSetSpkConfig = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrRestoreSpeakerConfig, "0");
                // Any stored text other than "1" means no restore, and an unparsable last config
                // becomes 0; the method returns true whenever a hardware ID is set, even if only
                // defaults were read.
                ASetSpkConfig = (strSetSpkConfig == "1" ? true : false);
                string strLastSpkConfig = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastSpeakerConfig, "0");
                try
                {
                    ALastSpkConfig = Convert.ToUInt32(strLastSpkConfig);
                }
                catch
                {
                    ALastSpkConfig = 0;
                }
                return true;
            }
            else
                return false;
        }
        private void SetRestoreWhatUHearFormat(bool ASetWUHFormat, uint ASamplesPerSec, ushort ABitsPerSample,
                                               ushort AChannels, uint AChannelMask)
        {
            if (CurrentHardwareID != "")
            {
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrRestoreWUHFormat, ASetWUHFormat ? "1" : "0");
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastWUHSamplesPerSec, ASamplesPerSec.ToString());
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastWUHBitsPerSample, ABitsPerSample.ToString());
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastWUHChannels, AChannels.ToString());
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastWUHChannelMask, AChannelMask.ToString());
            }
        }
        private bool GetRestoreWhatUHearFormat(ref bool ASetWUHFormat, ref uint ASamplesPerSec, ref ushort ABitsPerSample,
                                               ref ushort AChannels, ref uint AChannelMask)
        {
            if (CurrentHardwareID != "")
            {
                string strValue = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrRestoreWUHFormat, "0");
                ASetWUHFormat = (strValue == "1" ? true : false);
                // Values are read only when the flag is set, with 48000 and 24 as defaults for
                // missing rate and bits. A value that fails to parse turns the flag off, but the
                // remaining values are still read. Callers therefore check the flag rather than
                // the return value.
                if (ASetWUHFormat)
                {
                    strValue = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastWUHSamplesPerSec, "48000");
                    try
                    {
                        ASamplesPerSec = Convert.ToUInt32(strValue);
                    }
                    catch
                    {
                        ASetWUHFormat = false;
                    }
                    strValue = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastWUHBitsPerSample, "24");
                    try
                    {
                        ABitsPerSample = Convert.ToUInt16(strValue);
                    }
                    catch
                    {
                        ASetWUHFormat = false;
                    }
                    strValue = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastWUHChannels, "0");
                    try
                    {
                        AChannels = Convert.ToUInt16(strValue);
                    }
                    catch
                    {
                        ASetWUHFormat = false;
                    }
                    strValue = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastWUHChannelMask, "0");
                    try
                    {
                        AChannelMask = Convert.ToUInt32(strValue);
                    }
                    catch
                    {
                        ASetWUHFormat = false;
                    }
                }
                return true;
            }
            else
                return false;
        }
        private void SetRestoreSpeakerFormat(int ASetSpeakerFormat, uint ASamplesPerSec, ushort ABitsPerSample)
        {
            if (CurrentHardwareID != "")
            {
                // The flag holds 0 for no record, 1 for a save by SetSpkConfigForEncoder and 2 for
                // a save by EnableEncoderDTSNeoPC; both paths share these three values, so a newer
                // save replaces an older one.
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrRestoreSpeakerFormat, ASetSpeakerFormat.ToString());
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastSpeakerSamplesPerSec, ASamplesPerSec.ToString());
                MalcolmUtil.SetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastSpeakerBitsPerSample, ABitsPerSample.ToString());
            }
        }
        private bool GetRestoreSpeakerFormat(ref int ASetSpeakerFormat, ref uint ASamplesPerSec, ref ushort ABitsPerSample)
        {
            if (CurrentHardwareID != "")
            {
                string strValue = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrRestoreSpeakerFormat, "0");
                try
                {
                    ASetSpeakerFormat = Convert.ToInt32(strValue);
                }
                catch
                {
                    ASetSpeakerFormat = 0;
                }
                // A flag that fails to parse reads as 0. When the flag is nonzero, a bad rate or
                // bit depth also drops it to 0, and missing values default to 48000 and 24.
                if (ASetSpeakerFormat != 0)
                {
                    strValue = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastSpeakerSamplesPerSec, "48000");
                    try
                    {
                        ASamplesPerSec = Convert.ToUInt32(strValue);
                    }
                    catch
                    {
                        ASetSpeakerFormat = 0;
                    }
                    strValue = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistrySpkConfigKey(), RegStrLastSpeakerBitsPerSample, "24");
                    try
                    {
                        ABitsPerSample = Convert.ToUInt16(strValue);
                    }
                    catch
                    {
                        ASetSpeakerFormat = 0;
                    }
                }
                return true;
            }
            else
                return false;
        }

        // Save the current format of the input endpoint so it can be restored later
        private MalcolmLegacy.CTAUDENDPOINTRESULT SaveAudioEngineDeviceFormatOfInputEndpoint(string AEndpointID, ushort AChannels, uint AChannelMask)
        {
            uint LastSamplesPerSec = 0;
            ushort LastBitsPerSample = 0;
            ushort LastChannels = 0;
            uint LastChannelMask = 0;
            MalcolmLegacy.CTAUDENDPOINTRESULT r = MalcolmLegacy.CSCTGetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(AEndpointID,
                                                        ref LastSamplesPerSec, ref LastBitsPerSample, ref LastChannels, ref LastChannelMask);
            if (r == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                // Saves only when the current format differs from the encoding target (48000 Hz,
                // 24 bit, the given channels and mask). If it already matches, nothing is written
                // and any existing record stays. Example: a 44100 Hz, 16-bit, 2-channel, mask 3
                // input before a 6-channel start is recorded, so stop can return to it.
                if (LastSamplesPerSec != 48000 || LastBitsPerSample != 24 ||
                        LastChannels != AChannels || LastChannelMask != AChannelMask)
                {
                    SetRestoreWhatUHearFormat(true, LastSamplesPerSec, LastBitsPerSample, LastChannels, LastChannelMask);
                }
            }
            else
            {
                Util.PrintDebug("Encoder Error: Failed to save the required format for input endpoint");
            }
            return r;
        }

        // Reset the format of the input endpoint
        private void ResetAudioEngineDeviceFormatOfInputEndpoint(string AEndpointID, ushort AChannels, uint AChannelMask)
        {
            uint LastSamplesPerSec = 0;
            ushort LastBitsPerSample = 0;
            ushort LastChannels = 0;
            uint LastChannelMask = 0;
            bool bRestoreWUHFormat = false;
            // Returns with no change when there is no hardware ID or no restore record.
            if (GetRestoreWhatUHearFormat(ref bRestoreWUHFormat, ref LastSamplesPerSec, ref LastBitsPerSample, ref LastChannels, ref LastChannelMask))
            {
                // Restore WhatUHear format as needed.
                if (bRestoreWUHFormat)
                {
                    uint TempSamplesPerSec = 0;
                    ushort TempBitsPerSample = 0;
                    ushort TempChannels = 0;
                    uint TempChannelMask = 0;
                    MalcolmLegacy.CTAUDENDPOINTRESULT r = MalcolmLegacy.CSCTGetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(AEndpointID,
                                                                ref TempSamplesPerSec, ref TempBitsPerSample, ref TempChannels, ref TempChannelMask);
                    if (r == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    {
                        // The saved format is written back only if the endpoint still has the
                        // exact encoding format this caller expects; if it was changed meanwhile,
                        // it is left alone, and the record is cleared either way.
                        if (TempSamplesPerSec == 48000 && TempBitsPerSample == 24 &&
                            TempChannels == AChannels && TempChannelMask == AChannelMask)
                        {
                            r = MalcolmLegacy.CSCTSetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(AEndpointID, LastSamplesPerSec,
                                                                                    LastBitsPerSample, LastChannels, LastChannelMask);
                        }
                    }
                    else
                    {
                        Util.PrintDebug("Encoder Error: Failed to get the required format for input endpoint");
                    }
                    SetRestoreWhatUHearFormat(false, 0, 0, 0, 0);
                }
            }
        }

        // Set the input endpoint for encoding
        private MalcolmLegacy.CTAUDENDPOINTRESULT SetAudioEngineDeviceFormatOfInputEndpointForEncoding(string AEndpointID, 
																		ushort AChannels, uint AChannelMask)
        {
            uint InputSamplesPerSec = 0;
            ushort InputBitsPerSample = 0;
            ushort InputChannels = 0;
            uint InputChannelMask = 0;
            MalcolmLegacy.CTAUDENDPOINTRESULT r = MalcolmLegacy.CSCTGetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(AEndpointID, 
                ref InputSamplesPerSec, ref InputBitsPerSample, ref InputChannels, ref InputChannelMask);
            if (r == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                // Returns Success without setting anything when the format already matches;
                // otherwise 24 bit is tried first and 16 bit on failure, both at 48000 Hz with the
                // requested channels and mask.
                if (InputSamplesPerSec != 48000 || InputBitsPerSample != 24 ||
                        InputChannels != AChannels || InputChannelMask != AChannelMask)
                {
                    r = MalcolmLegacy.CSCTSetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(AEndpointID, 48000, 24, AChannels, AChannelMask);
                    if (r != MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    {
                        // Try 16bit as fall back
                        r = MalcolmLegacy.CSCTSetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(AEndpointID, 48000, 16, AChannels, AChannelMask);
                    }
                }
            }
            else
            {
                Util.PrintDebug("Encoder Error: Failed to set the required format for input endpoint");
            }
            return r;
        }

        // Save the current format of the output endpoint so it can be restored later
        private MalcolmLegacy.CTAUDENDPOINTRESULT SaveAudioEngineDeviceFormatOfOutputEndpoint(string AEndpointID, bool ANeoPC)
        {
            uint SamplesPerSec = 0;
            ushort BitsPerSample = 0;
            // The setup GUID is read with the format and passed back unchanged whenever this
            // endpoint is set, so only rate and bit depth change.
            Guid SetupGuid = Guid.Empty;
            MalcolmLegacy.CTAUDENDPOINTRESULT r = MalcolmLegacy.CSCTGetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(AEndpointID, 
                ref SamplesPerSec, ref BitsPerSample, ref SetupGuid);
            if (r == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                // Only a playback format other than 48000 Hz, 24 bit is recorded, tagged 2 for the
                // NeoPC path or 1 for the speaker-config path.
                if (SamplesPerSec != 48000 || BitsPerSample != 24)
                {
                    SetRestoreSpeakerFormat(ANeoPC ? 2 : 1, SamplesPerSec, BitsPerSample);
                }
            }
            else
            {
                Util.PrintDebug("Encoder Error: Failed to save the required format for output endpoint");
            }
            return r;
        }

        // Restore the format of the output endpoint
        private void ResetAudioEngineDeviceFormatOfOutputEndpoint(string AEndpointID, bool AIsNeoPC)
        {
            uint LastSamplesPerSec = 0;
            ushort LastBitsPerSample = 0;
            int LastFlag = 0;
            if (GetRestoreSpeakerFormat(ref LastFlag, ref LastSamplesPerSec, ref LastBitsPerSample))
            {
                // Only a record made by the same path is restored, flag 2 for NeoPC callers and
                // flag 1 for others; a record from the other path is left in place.
                if (AIsNeoPC ? LastFlag == 2 : LastFlag == 1)
                {
                    uint TempSamplesPerSec = 0;
                    ushort TempBitsPerSample = 0;
                    Guid TempSetupGuid = Guid.Empty;
                    MalcolmLegacy.CTAUDENDPOINTRESULT r = MalcolmLegacy.CSCTGetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(AEndpointID,
                                                            ref TempSamplesPerSec, ref TempBitsPerSample, ref TempSetupGuid);
                    if (r == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    {
                        // Restored only while the endpoint is still at 48000 Hz, 24 bit; the
                        // record is cleared after the attempt, even when reading the current
                        // format failed.
                        if (TempSamplesPerSec == 48000 && TempBitsPerSample == 24)
                        {
                            r = MalcolmLegacy.CSCTSetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(AEndpointID, LastSamplesPerSec,
                                                                                                LastBitsPerSample, TempSetupGuid);
                        }
                    }
                    else
                    {
                        Util.PrintDebug("Encoder Error: Failed to get the required format for output endpoint");
                    }
                    SetRestoreSpeakerFormat(0, 0, 0);
                }
            }
        }

        // Set the format of the output endpoint for encoding
        public MalcolmLegacy.CTAUDENDPOINTRESULT SetAudioEngineDeviceFormatOfOutputEndpointForEncoding(string AEndpointID)
        {
            uint SamplesPerSec = 0;
            ushort BitsPerSample = 0;
            Guid SetupGuid = Guid.Empty;
            MalcolmLegacy.CTAUDENDPOINTRESULT r = MalcolmLegacy.CSCTGetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(AEndpointID, 
                                                    ref SamplesPerSec, ref BitsPerSample, ref SetupGuid);
            if (r == MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
            {
                // Same 24-then-16-bit fallback as the input version; an endpoint already at 48000
                // Hz, 24 bit is left untouched and Success is returned.
                if (SamplesPerSec != 48000 || BitsPerSample != 24)
                {
                    r = MalcolmLegacy.CSCTSetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(AEndpointID, 48000, 24, SetupGuid);
                    if (r != MalcolmLegacy.CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success)
                    {
                        // Try 16bit as fall back
                        r = MalcolmLegacy.CSCTSetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(AEndpointID, 48000, 16, SetupGuid);
                    }
                }
            }
            else
            {
                Util.PrintDebug("Encoder Error: Failed to set the required format for output endpoint");
            }
            return r;
        }

    } // class EncoderManager
}
