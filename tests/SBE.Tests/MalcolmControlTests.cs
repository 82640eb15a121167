/*
 * Checks MalcolmControl against endpoints bound through StandIn. The checks cover which endpoint
 * becomes current, how binding fails, how typed parameter calls reach the playback or recording
 * device, and what the preset and configuration lists return. Most tests call BindBoth first,
 * drive the control with its SetParam and GetParam calls, then read the value straight from
 * SoundCoreDevice.Endpoint, so each assertion compares what the control reports with what the
 * device holds. The last two tests go the other way: a value changed on the device should arrive
 * as a MalcolmCallback, and the permission state decides whether it arrives at all.
 */
using System.Collections.Generic;
using CTSoundCore;
using Meltazo;
using Xunit;

namespace SBE.Tests
{
    public class MalcolmControlTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each test gets two fresh
        /// endpoint IDs and its own MalcolmControl, and nothing bound in one test is seen by
        /// another.
        /// </summary>
        private readonly string PlaybackID = StandIn.NewEndpointID();
        private readonly string RecordingID = StandIn.NewEndpointID();
        private readonly MalcolmControl MalCtrl = new MalcolmControl();

        /// <summary>
        /// Binds both fresh endpoints to MalCtrl. Tests that need a bound control call this first,
        /// while BindWithoutDeviceOrContextFails skips it and binds by hand.
        /// </summary>
        private void BindBoth()
        {
            StandIn.Bind(MalCtrl, PlaybackID, RecordingID);
        }

        [Fact]
        public void BoundEndpointsBecomeTheCurrentOnes()
        {
            BindBoth();

            Assert.Equal(PlaybackID, MalCtrl.GetCurrentPlaybackEndpointID());
            Assert.Equal(RecordingID, MalCtrl.GetCurrentRecordingSoundcoreObject().GetEndpointID);
            // Right after binding, the mode is expected to read stereo.
            Assert.Equal(_etContext.ETCONTEXT_STEREO, MalCtrl.GetCurrentModeID());

            // Binding the already bound playback endpoint again still returns Success.
            Assert.Equal(MalCtrlInitResult.Success, MalCtrl.BindPlaybackEndpoint(StandIn.SoundCoreCLSID, PlaybackID));

            // Once the endpoints are cleared there is no current playback object, and a setter
            // returns false instead of reaching a device.
            MalCtrl.ClearAllEndpoints();
            Assert.Null(MalCtrl.GetCurrentPlaybackSoundcoreObject());
            Assert.False(MalCtrl.SetParamBool(MalcolmControlID.THXMasterOnOff, true));
        }

        [Fact]
        public void BindWithoutDeviceOrContextFails()
        {
            // The context is made invalid before the bind, so BindPlaybackEndpoint is expected to
            // stop at the context step with GetContextFail.
            SoundCoreDevice.Endpoint(PlaybackID).Context = _etContext.ETCONTEXT_INVALID;

            Assert.Equal(MalCtrlInitResult.GetContextFail, MalCtrl.BindPlaybackEndpoint(StandIn.SoundCoreCLSID, PlaybackID));
            // With no sound core class ID, the recording bind is expected to fail at the hardware
            // step.
            Assert.Equal(MalCtrlInitResult.BindHardwareFail, MalCtrl.BindRecordingEndpoint("", RecordingID));
        }

        [Fact]
        public void SliderValueSetAsDoubleIsKeptAsFloatOnTheDevice()
        {
            BindBoth();
            double value;

            // 0.75 is exactly representable as a float, so the same number can be compared with no
            // tolerance both as the double read back and as the float the device holds.
            MalCtrl.SetParamDouble(MalcolmControlID.THXCrystalValue, 0.75);

            Assert.True(MalCtrl.GetParamDouble(MalcolmControlID.THXCrystalValue, out value));
            Assert.Equal(0.75, value);
            Assert.Equal(0.75f, SoundCoreDevice.Endpoint(PlaybackID).GetValue(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, (int)_etParamCrystalizer.ETPARAM_CRYSTALIZER_VALUE));
        }

        [Fact]
        public void MicrophoneControlGoesToTheRecordingDevice()
        {
            BindBoth();

            // Mic noise reduction is expected on the recording endpoint only; the playback
            // endpoint keeps false for the same feature.
            MalCtrl.SetParamBool(MalcolmControlID.MicNoiseEnable, true);

            Assert.Equal(true, SoundCoreDevice.Endpoint(RecordingID).GetValue(_etFeature.ETFEATURE_PROCESSING_VIP_NOISEREDUCTION, (int)_etParamVIP_NoiseReduction.ETPARAM_VIP_NR_ENABLE));
            Assert.Equal(false, SoundCoreDevice.Endpoint(PlaybackID).GetValue(_etFeature.ETFEATURE_PROCESSING_VIP_NOISEREDUCTION, (int)_etParamVIP_NoiseReduction.ETPARAM_VIP_NR_ENABLE));
        }

        [Fact]
        public void SwitchingStereoSurroundOnTurnsVirtualSurroundOff()
        {
            BindBoth();
            bool enable;
            uint type;

            // THXSurroundEnable is switched on first, so turning on THXSimpleSurroundEnable has
            // something to turn off.
            MalCtrl.SetParamBool(MalcolmControlID.THXSurroundEnable, true);
            MalCtrl.SetParamBool(MalcolmControlID.THXSimpleSurroundEnable, true);

            // The && keeps the read's success and the off state in one assertion; the active
            // surround type then reads 2.
            Assert.True(MalCtrl.GetParamBool(MalcolmControlID.THXSurroundEnable, out enable) && !enable);
            Assert.True(MalCtrl.GetParamInt(MalcolmControlID.THXSurroundActiveType, out type));
            Assert.Equal(2u, type);
        }

        [Fact]
        public void SpeakerPageFindsTheCurrentConfigurationAndTheHeadphoneOutputListed()
        {
            BindBoth();
            List<_stEnumSpeakerConfigData> configs = new List<_stEnumSpeakerConfigData>();
            uint current;

            // The current mask from SpkConfig must be one of the masks in the enumerated list.
            Assert.True(MalCtrl.GetSpkConfigList(MalcolmControlID.SpkEnumSpkConfig, configs));
            Assert.True(MalCtrl.GetParamInt(MalcolmControlID.SpkConfig, out current));

            Assert.Contains(configs, c => c.speakerMask == current);
            Assert.True(MalCtrl.HasMultiplexOutputs(MalcolmControlID.SpkEnumMultiplexOutputs, Meltazo.etMultiplexOutputs.eMultiplexOutput_FrontPanel_Headphone));
        }

        [Fact]
        public void EqualizerPresetSavedIsListedAndCanBeMadeActive()
        {
            BindBoth();
            List<stEnumPresetData> presets = new List<stEnumPresetData>();
            uint active;

            // Band 3 is changed before saving, so the new preset carries a changed band.
            MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand3, 6.0);
            Assert.True(MalCtrl.SavePreset(MalcolmControlID.EqualizerSavePreset, "Late Night"));
            MalCtrl.GetPresetList(MalcolmControlID.EqualizerEnumPreset, presets);
            // Preset names are converted with Util.ConvertToUnicodeString before comparing; the
            // nonzero ID check confirms that the saved preset was found and was given an ID.
            stEnumPresetData saved = presets.Find(p => Util.ConvertToUnicodeString(p.presetInfo.presetName) == "Late Night");
            Assert.NotEqual(0, saved.presetInfo.presetId);

            // Switching to the first listed preset and then to the saved one makes the final read
            // reflect the second call, not a preset that was already active after saving.
            MalCtrl.SetActivePreset(MalcolmControlID.EqualizerActivePreset, (uint)presets[0].presetInfo.presetId);
            MalCtrl.SetActivePreset(MalcolmControlID.EqualizerActivePreset, (uint)saved.presetInfo.presetId);

            Assert.True(MalCtrl.GetActivePreset(MalcolmControlID.EqualizerActivePreset, out active));
            Assert.Equal((uint)saved.presetInfo.presetId, active);
        }

        [Fact]
        public void DeviceChangeArrivesAsMalcolmCallback()
        {
            BindBoth();
            List<MalcolmControlID> ids = new List<MalcolmControlID>();
            List<string> endpoints = new List<string>();
            // The handler records only the control ID and the endpoint of each callback; the mask
            // and parameter are ignored.
            MalCtrl.MalcolmCallback += (mask, id, param, endpoint) => { ids.Add(id); endpoints.Add(endpoint); };

            // The value is changed on the device itself, not through MalCtrl, so the only way it
            // can reach the lists is the callback.
            SoundCoreDevice.Endpoint(RecordingID).SetValue(_etFeature.ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME, (int)_etParamVIP_MicSmartVolume.ETPARAM_VIP_MICSMARTVOLUME_ENABLE, true);

            // Exactly one callback is expected, naming the mic smart volume control and the
            // recording endpoint it came from.
            Assert.Equal(new[] { MalcolmControlID.MicSmrtVolEnable }, ids);
            Assert.Equal(new[] { RecordingID }, endpoints);
        }

        [Fact]
        public void RevokedPermissionStopsCallbacksUntilPermittedAgain()
        {
            BindBoth();
            List<MalcolmControlID> ids = new List<MalcolmControlID>();
            MalCtrl.MalcolmCallback += (mask, id, param, endpoint) => ids.Add(id);

            // Granting permission raises no callback of its own.
            Assert.True(MalCtrl.SetDeviceControlPermissionState(true));
            Assert.Empty(ids);

            // Another program takes the device: the permission lost is reported, then nothing more
            SoundCoreDevice.Endpoint(PlaybackID).SetValue(_etFeature.ETFEATURE_DEVICE_CONTROL_PERMISSION, (int)_etParamDeviceControlPermission.ETPARAM_DEVICE_CONTROL_PERMISSION_STATE, false);
            Assert.Equal(new[] { MalcolmControlID.DeviceControlPermissionState }, ids);
            // Once revoked, the control reports no permission, and the crystalizer change below
            // adds nothing to the list.
            MalCtrl.RevokeDeviceControlPermissionState();
            Assert.False(MalCtrl.GetDeviceControlPermitted());
            SoundCoreDevice.Endpoint(PlaybackID).SetValue(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, (int)_etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE, true);
            Assert.Single(ids);

            // Granting again resumes callbacks: the next device change becomes the second entry,
            // mapped to THXCrystalEnable.
            Assert.True(MalCtrl.SetDeviceControlPermissionState(true));
            Assert.True(MalCtrl.GetDeviceControlPermitted());
            SoundCoreDevice.Endpoint(PlaybackID).SetValue(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, (int)_etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE, false);
            Assert.Equal(MalcolmControlID.THXCrystalEnable, ids[1]);
        }
    }
}
