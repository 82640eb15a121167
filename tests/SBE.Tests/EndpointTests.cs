/*
 * Checks endpoint lookup, Windows volume, microphone controls and S/PDIF encoding against the
 * endpoints named by StandIn and the fixed IDs below. Several tests change shared device state,
 * such as which endpoints are enabled, volume, mute, boost, AGC and monitoring. Each of these
 * tests puts that state back in a finally block, so later tests see the playback and recording
 * endpoints active and at known levels. Each CTAudioLibrary is shut down in finally. The two
 * encoder tests share StopEncoding for teardown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CTSoundCore;
using Meltazo;
using Xunit;
using static MalcolmLegacy;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace SBE.Tests
{
    public class EndpointTests
    {
        /// <summary>
        /// Adapter name that the endpoint lookups are expected to report. The encoder tests also
        /// pass it to InitializeEncoder.
        /// </summary>
        private const string AdapterName = "Sound Blaster Stand-in";
        /// <summary>
        /// Hardware ID expected for the playback endpoint. It is passed with AdapterName so
        /// InitializeEncoder can pick the destination endpoint.
        /// </summary>
        private const string HardwareID = "USB_VID_041E_PID_3EB0";
        /// <summary>
        /// Endpoint that InitializeEncoder is expected to choose as DestEndpointID, and the second
        /// default endpoint in the volume-follow test.
        /// </summary>
        private const string SpdifOutID = "{0.0.0.00000000}.{5be0a003-0000-4000-8000-0000000003eb}";
        /// <summary>
        /// Input endpoint that a started encoder monitors into SpdifOutID. StopEncoding disables it
        /// again.
        /// </summary>
        private const string WhatUHearID = "{0.0.1.00000000}.{5be0a004-0000-4000-8000-0000000003eb}";
        private const CTAUDENDPOINTRESULT Success = CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_Success;

        [Fact]
        public void LastEndpointOfTheAppBindsMalcolmControlToTheSoundCore()
        {
            // These start empty and are filled through ref by GetLastEndpointID.
            string playback = "", recording = "", adapter = "";
            ProductInfo.LoadProductInfo();

            // Looks up the last playback, recording and adapter recorded for App.AppID. The
            // hardware ID and CLSID below are then read from the returned playback ID.
            Assert.True(MalLgcyLib.GetLastEndpointID(App.AppID, ref playback, ref recording, ref adapter));
            Assert.Equal(StandIn.PlaybackEndpointID, playback);
            Assert.Equal(StandIn.RecordingEndpointID, recording);
            Assert.Equal(AdapterName, adapter);
            Assert.Equal(HardwareID, MalLgcyLib.GetHardwareID(playback));
            string clsid = MalLgcyLib.GetMalcolmCLSID(playback);
            Assert.Equal(StandIn.SoundCoreCLSID, clsid);

            MalcolmControl malCtrl = new MalcolmControl();
            // The CLSID read for the playback endpoint is the one that binds MalcolmControl to it.
            // ClearAllEndpoints then releases that binding.
            Assert.Equal(MalCtrlInitResult.Success, malCtrl.BindPlaybackEndpoint(clsid, playback));
            malCtrl.ClearAllEndpoints();
        }

        [Fact]
        public void AdapterCentricProductFindsTheEndpointsOfTheLastAdapter()
        {
            string playback = "", active = "", recording = "", adapter = "";

            // Adapter-centric lookup also returns an active playback ID. Here it equals the last
            // playback ID, because that endpoint is enabled.
            Assert.True(MalLgcyLib.GetLastAdapterEndpointID(App.AppID, ref playback, ref active, ref recording, ref adapter));
            Assert.Equal(AdapterName, adapter);
            Assert.Equal(StandIn.PlaybackEndpointID, playback);
            Assert.Equal(StandIn.PlaybackEndpointID, active);
            Assert.Equal(StandIn.RecordingEndpointID, recording);
        }

        [Fact]
        public void EndpointThatIsNotActiveIsNotChosen()
        {
            string playback = "", recording = "", adapter = "";
            // Disabling playback makes GetLastEndpointID return false, so an inactive playback
            // endpoint cannot be chosen.
            CSCTEnableAudioEndpoint(StandIn.PlaybackEndpointID, false);
            try
            {
                Assert.False(MalLgcyLib.IsEndpointActive(StandIn.PlaybackEndpointID));
                Assert.Equal(" (Disabled)", MalLgcyLib.GetEndpointIDStateStr(StandIn.PlaybackEndpointID));
                Assert.False(MalLgcyLib.GetLastEndpointID(App.AppID, ref playback, ref recording, ref adapter));
                // ForceEnableEndpointID turns the endpoint back on, which the following
                // IsEndpointActive check confirms.
                Assert.True(MalLgcyLib.ForceEnableEndpointID(StandIn.PlaybackEndpointID));
                Assert.True(MalLgcyLib.IsEndpointActive(StandIn.PlaybackEndpointID));

                // With only recording disabled, the lookup still succeeds but returns "" for
                // recording. Only the playback endpoint has to be active.
                CSCTEnableAudioEndpoint(StandIn.RecordingEndpointID, false);
                Assert.True(MalLgcyLib.GetLastEndpointID(App.AppID, ref playback, ref recording, ref adapter));
                Assert.Equal(StandIn.PlaybackEndpointID, playback);
                Assert.Equal("", recording);
            }
            finally
            {
                // Both endpoints are re-enabled even after a failed assertion. Other tests assert
                // that GetLastEndpointID succeeds, and that only holds while playback is active.
                CSCTEnableAudioEndpoint(StandIn.PlaybackEndpointID, true);
                CSCTEnableAudioEndpoint(StandIn.RecordingEndpointID, true);
            }
        }

        [Fact]
        public void UnknownOrUnfitEndpointGivesNothing()
        {
            // A freshly generated ID that no lookup knows. Every string getter returns "" for it
            // rather than failing.
            string unknown = StandIn.NewEndpointID();
            CTAudioLibrary audioLib = new CTAudioLibrary();
            IntPtr handle = IntPtr.Zero;
            try
            {
                Assert.Equal("", MalLgcyLib.GetEndpointName(unknown));
                Assert.Equal("", MalLgcyLib.GetEndpointFullName(unknown));
                Assert.Equal("", MalLgcyLib.GetEndpointAdapterName(unknown));
                Assert.Equal("", MalLgcyLib.GetMalcolmCLSID(unknown));
                Assert.Equal("", MalLgcyLib.GetHardwareID(unknown));
                Assert.Equal("", MalLgcyLib.GetJackLocationStr(unknown));
                Assert.False(MalLgcyLib.IsEndpointActive(unknown));
                Assert.False(MalLgcyLib.IsEndpointInfo(unknown, AdapterName, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render));
                // A known endpoint still fails IsEndpointInfo when the data flow does not match.
                // The playback endpoint is Render, so asking for Capture gives false.
                Assert.False(MalLgcyLib.IsEndpointInfo(StandIn.PlaybackEndpointID, AdapterName, CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture));
                // Registration is expected to return false for the playback endpoint and for the
                // unknown ID. The handle is never filled, so nothing needs unregistering.
                Assert.False(audioLib.RegisterMicBoostCallback(StandIn.PlaybackEndpointID, null, ref handle));
                Assert.False(audioLib.RegisterMicAGCCallback(unknown, null, ref handle));
            }
            finally
            {
                audioLib.ShutDown();
            }
        }

        [Fact]
        public void WindowsMasterVolumeAndMuteAreReadBackAndReachTheHandler()
        {
            CTAudioLibrary audioLib = new CTAudioLibrary();
            List<(double, bool)> heard = new List<(double, bool)>();
            try
            {
                // The handler gets one (volume, mute) pair per change. Setting 0.25 then muting
                // yields (0.25, false) followed by (0.25, true).
                Assert.True(audioLib.RegisterPlaybackMasterVolumeCallback((volume, mute) => heard.Add((volume, mute))));
                audioLib.SetWindowsPlaybackVolume(0.25);
                audioLib.SetWindowsPlaybackMute(true);

                Assert.Equal(0.25, audioLib.GetWindowsPlaybackVolume());
                Assert.True(audioLib.GetWindowsPlaybackMute());
                // The Windows playback volume is the master level of StandIn.PlaybackEndpointID,
                // so reading that endpoint returns the same 0.25.
                Assert.Equal(0.25f, audioLib.GetMasterVolumeLevel(StandIn.PlaybackEndpointID));
                Assert.Equal(new[] { (0.25, false), (0.25, true) }, heard);
            }
            finally
            {
                // Restores 0.5 and unmutes, so later tests start from known levels.
                audioLib.SetWindowsPlaybackVolume(0.5);
                audioLib.SetWindowsPlaybackMute(false);
                audioLib.ShutDown();
            }
        }

        [Fact]
        public void MasterVolumeHandlerFollowsTheWindowsDefaultEndpoint()
        {
            CTAudioLibrary audioLib = new CTAudioLibrary();
            List<(double, bool)> heard = new List<(double, bool)>();
            bool registered = false;
            try
            {
                audioLib.RegisterPlaybackMasterVolumeCallback((volume, mute) => heard.Add((volume, mute)));
                // Switching to a new ID returns true and sets registered. Repeating the same ID
                // returns false because nothing changed.
                Assert.True(audioLib.UpdateWindowsPlaybackEndptID(SpdifOutID, ref registered) && registered);
                Assert.False(audioLib.UpdateWindowsPlaybackEndptID(SpdifOutID, ref registered));

                // After the switch, changing the old endpoint's level raises no callback. Only the
                // 0.75 set on SpdifOutID is heard, as (0.75, false).
                audioLib.SetMasterVolumeLevel(StandIn.PlaybackEndpointID, 0.25f);
                audioLib.SetWindowsPlaybackVolume(0.75);
                Assert.Equal(new[] { (0.75, false) }, heard);
                Assert.Equal(0.75f, audioLib.GetMasterVolumeLevel(SpdifOutID));

                // Passing "" still counts as a change and clears registered. With no endpoint
                // followed, GetWindowsPlaybackVolume returns -1.0.
                Assert.True(audioLib.UpdateWindowsPlaybackEndptID("", ref registered));
                Assert.False(registered);
                Assert.Equal(-1.0, audioLib.GetWindowsPlaybackVolume());
            }
            finally
            {
                // Both endpoints that took a level in this test are reset to 0.5.
                audioLib.SetMasterVolumeLevel(StandIn.PlaybackEndpointID, 0.5f);
                audioLib.SetMasterVolumeLevel(SpdifOutID, 0.5f);
                audioLib.ShutDown();
            }
        }

        [Fact]
        public void MicrophoneBoostAndAgcAreReadBackAndReported()
        {
            CTAudioLibrary audioLib = new CTAudioLibrary();
            List<CTPARTSUBTYPE> changes = new List<CTPARTSUBTYPE>();
            // Reads the native data block behind the pointer and records which control part
            // changed. It returns Success to the caller.
            PFNCTREGISTERCONTROLCHANGEPROC onChange = (data, user) =>
            {
                changes.Add(Marshal.PtrToStructure<CTREGISTERCONTROLCHANGEPROC_DATA>(data).subtypePart);
                return Success;
            };
            IntPtr boost = IntPtr.Zero, agc = IntPtr.Zero;
            float min = 0, max = 0, step = 0;
            try
            {
                Assert.True(audioLib.RegisterMicBoostCallback(StandIn.RecordingEndpointID, onChange, ref boost));
                Assert.True(audioLib.RegisterMicAGCCallback(StandIn.RecordingEndpointID, onChange, ref agc));
                Assert.True(audioLib.GetMicBoostInfo(boost, ref min, ref max, ref step));
                // Boost range max is 30, so the 20 set below lies inside it.
                Assert.Equal(30f, max);

                Assert.True(audioLib.SetMicBoostValue(boost, 20f));
                Assert.True(audioLib.SetMicAGCValue(agc, true));

                Assert.Equal(20f, audioLib.GetMicBoostValue(boost));
                Assert.True(audioLib.GetMicAGCState(agc));
                // Change reports arrive in the order the values were set: the boost change reports
                // the endpoint volume subtype, then the AGC change reports the auto-gain subtype.
                Assert.Equal(new[] { CTPARTSUBTYPE.CTPARTSUBTYPE_VolumeOfAudioEndpoint, CTPARTSUBTYPE.CTPARTSUBTYPE_AutoGainControlOfAudioEndpoint }, changes);
            }
            finally
            {
                // Puts boost back to 10 and AGC off before unregistering both handles.
                audioLib.SetMicBoostValue(boost, 10f);
                audioLib.SetMicAGCValue(agc, false);
                audioLib.UnregisterMicBoostCallback(boost);
                audioLib.UnregisterMicAGCCallback(agc);
                audioLib.ShutDown();
                // Keeps the delegate reachable until both callbacks are unregistered, so the
                // garbage collector cannot reclaim it while the native registrations still refer
                // to it.
                GC.KeepAlive(onChange);
            }
        }

        /// <summary>
        /// Teardown for the encoder tests. It runs even after StopEncoder already succeeded, so
        /// monitoring from WhatUHearID into SpdifOutID is stopped and WhatUHearID is disabled in
        /// every case.
        /// </summary>
        private static void StopEncoding(EncoderManager AEncoderMgr)
        {
            AEncoderMgr.UnregisterEncoderChangeCallback();
            MalLgcyLib.StopGlobalMonitorAudioInputEndpoint(WhatUHearID, SpdifOutID);
            CSCTEnableAudioEndpoint(WhatUHearID, false);
        }

        /// <summary>
        /// Each encoder test gets its own control, bound through StandIn.Bind to a freshly
        /// generated endpoint ID.
        /// </summary>
        private static MalcolmControl NewMalcolmControl()
        {
            MalcolmControl malCtrl = new MalcolmControl();
            StandIn.Bind(malCtrl, StandIn.NewEndpointID());
            return malCtrl;
        }

        [Fact]
        public void DolbyDigitalLiveEncoderStartsAndStopsOnTheSpdifOutput()
        {
            ProductInfo.LoadProductInfo();
            MalcolmControl malCtrl = NewMalcolmControl();
            EncoderManager encoderMgr = new EncoderManager();
            int changes = 0;
            // Counts status events. The test expects one for the start and one for the stop,
            // giving 2.
            encoderMgr.EncoderStatusChanged += () => changes++;
            string encoding;
            try
            {
                // Initializing with this adapter and hardware ID enables encoder support and picks
                // SpdifOutID as destination.
                encoderMgr.InitializeEncoder(AdapterName, HardwareID);
                Assert.True(EncoderManager.DolbyDigitalLiveSupported());
                Assert.Equal(SpdifOutID, encoderMgr.DestEndpointID);

                Assert.Equal(Success, encoderMgr.StartDolbyDigitalLiveEncoder(malCtrl));
                Assert.Equal(EncoderManager.EncoderState.Encoder_DolbyDigitalLive, encoderMgr.GetCurrentEncoderState());
                // Starting the encoder sets up monitoring from WhatUHearID into SpdifOutID with
                // the matching encoding. After the stop, the same query returns false.
                Assert.True(MalLgcyLib.GetGlobalMonitorAudioInputEndpointStatus(WhatUHearID, SpdifOutID, out encoding));
                Assert.Equal(CTAUDENCODING_DolbyDigitalLive, encoding);

                encoderMgr.StopEncoder(malCtrl);
                Assert.Equal(EncoderManager.EncoderState.NoEncoder, encoderMgr.GetCurrentEncoderState());
                Assert.False(MalLgcyLib.GetGlobalMonitorAudioInputEndpointStatus(WhatUHearID, SpdifOutID, out encoding));
                Assert.Equal(2, changes);
            }
            finally
            {
                StopEncoding(encoderMgr);
            }
        }

        [Fact]
        public void SwitchingToDtsStopsDolbyDigitalLiveAndTurnsDtsOnTheDevice()
        {
            ProductInfo.LoadProductInfo();
            MalcolmControl malCtrl = NewMalcolmControl();
            EncoderManager encoderMgr = new EncoderManager();
            EncoderManager noEncoderMgr = new EncoderManager();
            bool dts;
            try
            {
                encoderMgr.InitializeEncoder(AdapterName, HardwareID);
                encoderMgr.StartDolbyDigitalLiveEncoder(malCtrl);

                // Starting the DTS encoder while the other one runs switches the state directly.
                // It also sets CineEncDTSEnable on the bound control.
                Assert.Equal(Success, encoderMgr.StartDTSInteractiveEncoder(malCtrl));
                Assert.Equal(EncoderManager.EncoderState.Encoder_DTSInteractive, encoderMgr.GetCurrentEncoderState());
                Assert.True(malCtrl.GetParamBool(MalcolmControlID.CineEncDTSEnable, out dts) && dts);

                encoderMgr.StopEncoder(malCtrl);
                // StopEncoder clears CineEncDTSEnable on the control as well as stopping the
                // encoder.
                Assert.True(malCtrl.GetParamBool(MalcolmControlID.CineEncDTSEnable, out dts) && !dts);

                // An adapter without S/PDIF output and What U Hear offers no encoder
                noEncoderMgr.InitializeEncoder("Speakers (USB Audio)", "");
                // DolbyDigitalLiveSupported is static and reflects the most recent
                // InitializeEncoder call. It was true after encoderMgr's call and is false after
                // this one.
                Assert.False(EncoderManager.DolbyDigitalLiveSupported());
                Assert.Equal(CTAUDENDPOINTRESULT.CTAUDENDPOINTRESULT_OperationFailed, noEncoderMgr.StartDolbyDigitalLiveEncoder(malCtrl));
            }
            finally
            {
                // Only encoderMgr needs teardown, since noEncoderMgr never started an encoder.
                StopEncoding(encoderMgr);
            }
        }
    }
}
