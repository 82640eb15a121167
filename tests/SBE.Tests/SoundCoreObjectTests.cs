/*
 * Checks SoundCoreObject against a device bound to a new endpoint from StandIn.NewEndpointID in
 * every test, because the device keeps state per endpoint for the whole process and reused
 * endpoints would let one test's values show through in another. The tests cover typed set and
 * read-back, refusal of a value of the wrong type, saving, listing and removing an equalizer
 * preset, checks for controls the device lacks, the callback raised by changes made on the device,
 * and an empty CLSID.
 */
using System.Collections.Generic;
using CTSoundCore;
using Meltazo;
using Xunit;

namespace SBE.Tests
{
    public class SoundCoreObjectTests
    {
        [Fact]
        public void ValueSetIsReadBackPerType()
        {
            SoundCoreObject sc = new SoundCoreObject(StandIn.SoundCoreCLSID, StandIn.NewEndpointID());
            // The object must report initialized here; otherwise the Set and Get calls below fail.
            Assert.True(sc.IsInitialized);

            Assert.True(sc.SetParamBool(MalcolmControlID.THXSurroundEnable, true));
            Assert.True(sc.SetParamInt(MalcolmControlID.SpkConfig, 0x3F));
            Assert.True(sc.SetParamFloat(MalcolmControlID.THXSurroundValue, 0.25f));

            bool enable; uint config; float level;
            // The && also checks the value read back: a true return alone would not show that true
            // was stored.
            Assert.True(sc.GetParamBool(MalcolmControlID.THXSurroundEnable, out enable) && enable);
            Assert.True(sc.GetParamInt(MalcolmControlID.SpkConfig, out config));
            Assert.Equal(0x3Fu, config);
            Assert.True(sc.GetParamFloat(MalcolmControlID.THXSurroundValue, out level));
            Assert.Equal(0.25f, level);
        }

        [Fact]
        public void ValueOfTheWrongTypeIsRefused()
        {
            SoundCoreObject sc = new SoundCoreObject(StandIn.SoundCoreCLSID, StandIn.NewEndpointID());
            uint value;

            // EqualizerBand1 is not held as an int, so both directions return false instead of
            // converting the value.
            Assert.False(sc.SetParamInt(MalcolmControlID.EqualizerBand1, 3));
            Assert.False(sc.GetParamInt(MalcolmControlID.EqualizerBand1, out value));
        }

        [Fact]
        public void EqualizerPresetSavedIsListedAndGoneAfterRemove()
        {
            SoundCoreObject sc = new SoundCoreObject(StandIn.SoundCoreCLSID, StandIn.NewEndpointID());
            List<stEnumPresetData> presets = new List<stEnumPresetData>();
            // factoryCount is taken before saving, so the later counts compare against whatever
            // presets the device already lists.
            Assert.True(sc.GetPresetList(MalcolmControlID.EqualizerEnumPreset, presets));
            int factoryCount = presets.Count;

            Assert.True(sc.SavePreset(MalcolmControlID.EqualizerSavePreset, "My Room"));
            // The same list is filled again, so the count checks rely on each call leaving only
            // the current presets in it.
            sc.GetPresetList(MalcolmControlID.EqualizerEnumPreset, presets);
            // Preset names come back as a byte buffer, and ConvertToUnicodeString cuts it at the
            // first NUL before the comparison.
            stEnumPresetData saved = presets.Find(p => Util.ConvertToUnicodeString(p.presetInfo.presetName) == "My Room");
            Assert.Equal(factoryCount + 1, presets.Count);

            // Removal goes by presetId, not by name.
            Assert.True(sc.RemovePreset(MalcolmControlID.EqualizerRemovePreset, saved.presetInfo.presetId));
            sc.GetPresetList(MalcolmControlID.EqualizerEnumPreset, presets);
            Assert.Equal(factoryCount, presets.Count);
        }

        [Fact]
        public void ControlTheDeviceLacksFailsValidation()
        {
            SoundCoreObject sc = new SoundCoreObject(StandIn.SoundCoreCLSID, StandIn.NewEndpointID());

            // ValidateParamInfo and HasMalcolmControlID agree on both a control the device has and
            // one it lacks.
            Assert.True(sc.ValidateParamInfo(MalcolmControlID.THXSurroundEnable));
            Assert.True(sc.HasMalcolmControlID(MalcolmControlID.THXSurroundEnable));
            Assert.False(sc.ValidateParamInfo(MalcolmControlID.MixerUpdate));
            Assert.False(sc.HasMalcolmControlID(MalcolmControlID.MixerUpdate));
        }

        [Fact]
        public void ValueSetOnTheDeviceRaisesTheCallback()
        {
            string endpoint = StandIn.NewEndpointID();
            SoundCoreObject sc = new SoundCoreObject(StandIn.SoundCoreCLSID, endpoint);
            List<_stEventInfo> events = new List<_stEventInfo>();
            // The handler also checks that the endpoint ID passed to it is the one this object was
            // created with.
            sc.evtSoundCoreCallbackHandler += (id, info) => { Assert.Equal(endpoint, id); events.Add(info); };

            // The change is made on the device side, not through sc, so only the callback can
            // carry it into events.
            SoundCoreDevice.Endpoint(endpoint).SetValue(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, (int)_etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE, true);

            Assert.Single(events);
            Assert.Equal(_etEventMask.etEventMask_ParamChanged, events[0].@event);
            Assert.Equal((int)_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, events[0].eventData.callbackParam.featureId);

            // After Uninitialize a second change on the device must add no event, so the list
            // still holds one entry.
            sc.Uninitialize();
            SoundCoreDevice.Endpoint(endpoint).SetValue(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, (int)_etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE, false);
            Assert.Single(events);
        }

        [Fact]
        public void EmptyClsidOutsideInternalTestLeavesTheObjectUninitialized()
        {
            // With an empty CLSID the object neither initializes nor binds, and reads return
            // false.
            SoundCoreObject sc = new SoundCoreObject("", StandIn.NewEndpointID());
            bool enable;

            Assert.False(sc.IsInitialized);
            Assert.False(sc.BindHardwareSuccess);
            Assert.False(sc.GetParamBool(MalcolmControlID.THXSurroundEnable, out enable));
        }
    }
}
