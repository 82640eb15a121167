/*
 * Checks the helpers that turn device values into display names, plus two converters. The list
 * tests bind a MalcolmControl, fetch speaker, jack, input, preset and speaker EQ lists from it,
 * and map each entry through MalcolmUtil. The remaining tests call MalcolmUtil, HotKeyInfo and
 * VolSliderLabelValueConverter directly with fixed numbers. A value with no name maps to an empty
 * string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CTSoundCore;
using Meltazo;
using Xunit;

namespace SBE.Tests
{
    // The names the pages show for what the device lists (on Linux a resource string is its key)
    public class RulesTests
    {
        private readonly MalcolmControl MalCtrl = new MalcolmControl();

        /// <summary>
        /// Each test gets a control bound to two newly made endpoint IDs; only the list tests use
        /// it.
        /// </summary>
        public RulesTests()
        {
            StandIn.Bind(MalCtrl, StandIn.NewEndpointID(), StandIn.NewEndpointID());
        }

        [Fact]
        public void DeviceConfigurationListsShowUnderTheirNames()
        {
            List<_stEnumSpeakerConfigData> speakers = new List<_stEnumSpeakerConfigData>();
            List<stEnumDeviceConfigurationData> jacks = new List<stEnumDeviceConfigurationData>();
            List<_stEnumMultiplexInputItemsData> inputs = new List<_stEnumMultiplexInputItemsData>();

            Assert.True(MalCtrl.GetSpkConfigList(MalcolmControlID.SpkEnumSpkConfig, speakers));
            Assert.True(MalCtrl.GetJackDeviceConfigList(MalcolmControlID.JackEnumDeviceConfig, jacks));
            Assert.True(MalCtrl.GetMultiplexInputsList(MalcolmControlID.MixerEnumMultiplexInputs, inputs));

            // Names follow the order in which the device lists the entries, and every entry has a
            // name, so no entry is dropped.
            Assert.Equal(new[] { "resStrStereo", "resStrQuadraphonic", "resStr51Surround", "resStr71Surround", "resStrHeadphones" },
                speakers.Select(s => MalcolmUtil.GetSpeakerConfigStr(s.speakerMask)));
            Assert.Equal(new[] { "resStrStereoAndMic", "resStrHpAndMic" }, jacks.Select(j => MalcolmUtil.GetDeviceConfigStr(j.jackUsageConfig)));
            Assert.Equal(new[] { "resStrMic", "resStrLineIn" }, inputs.Select(i => MalcolmUtil.GetMultiplexInputsName(i.dwItem)));
        }

        [Fact]
        public void SpeakerMaskReadsHeadphoneBitAndPseudo71BeforeTheSpeakerBits()
        {
            // bit 31: headphones without speaker bits, else built-in speakers
            Assert.Equal(MalcolmUtil.SpeakerConfig.SpkConfigHp, MalcolmUtil.GetSpeakerConfig(0x80000000));
            // 0x80000003 sets bit 31 together with speaker bits 0 and 1, so it reads as built-in
            // speakers, not headphones.
            Assert.Equal(MalcolmUtil.SpeakerConfig.SpkConfigBuildInSpk, MalcolmUtil.GetSpeakerConfig(0x80000003));
            // pseudo 7.1 before the speaker bits (0x63F, which alone is 7.1)
            Assert.Equal(MalcolmUtil.SpeakerConfig.SpkConfig71EX, MalcolmUtil.GetSpeakerConfig(0x103F63F));
            // physical speaker bits (12-23) of a speaker model do not count
            Assert.Equal(MalcolmUtil.SpeakerConfig.SpkConfigStereo, MalcolmUtil.GetSpeakerConfig(0x3003));
            Assert.Equal("resStr71EXSurround", MalcolmUtil.GetSpeakerConfigStr(0x103F63F));
            Assert.Equal("resStrHeadphones", MalcolmUtil.GetSpeakerConfigStr(0x80000000));
        }

        [Fact]
        public void WhatHasNoNameIsLeftOutOfTheLists()
        {
            // 0x7 matches no configuration, so it is Unknown and its name is empty.
            Assert.Equal(MalcolmUtil.SpeakerConfig.Unknown, MalcolmUtil.GetSpeakerConfig(0x7));
            Assert.Equal("", MalcolmUtil.GetSpeakerConfigStr(0x7));
            Assert.Equal("", MalcolmUtil.GetDeviceConfigStr(0x3));
            // The INVALID input and factory preset 0 have no name either.
            Assert.Equal("", MalcolmUtil.GetMultiplexInputsName((uint)etMultiplexInputs.eMultiplexInputs_INVALID));
            Assert.Equal("", MalcolmUtil.GetEqualizerFactoryPresetName(0));
            // an unknown speaker EQ shows the device's own name
            Assert.Equal("", MalcolmUtil.GetSpeakerEQPresetName(2));
        }

        [Fact]
        public void FactoryPresetsShowUnderTheirOwnNames()
        {
            List<stEnumPresetData> presets = new List<stEnumPresetData>();
            List<_stEnumSpeakerEnhancementPresetV2> speakerEQs = new List<_stEnumSpeakerEnhancementPresetV2>();

            Assert.True(MalCtrl.GetPresetList(MalcolmControlID.EqualizerEnumPreset, presets));
            // 0x3003 is the stereo mask with physical speaker bits set, as in the mask test above.
            Assert.True(MalCtrl.GetSpeakerEQList(MalcolmControlID.SpkEnumSpeakerEQ, 0x3003, speakerEQs));

            // Ten factory presets are listed, and each name key is resStrPreset followed by the
            // device's preset name with its spaces removed.
            Assert.Equal(10, presets.Count);
            foreach (stEnumPresetData preset in presets)
                Assert.Equal("resStrPreset" + Util.ConvertToUnicodeString(preset.presetInfo.presetName).Replace(" ", ""),
                    MalcolmUtil.GetEqualizerFactoryPresetName(preset.presetInfo.presetId));
            Assert.Equal(new[] { "resStrPresetNone", "resStrPresetStereoHeadphones" },
                speakerEQs.Select(p => MalcolmUtil.GetSpeakerEQPresetName(p.presetId)));
        }

        [Fact]
        public void HotKeyShowsModifiersInOrderThenTheKey()
        {
            // ModifierKey 1 alone shows Alt, so bits 2 and 4 supply Ctrl and Shift. The text
            // orders them Ctrl, Shift, Alt whatever their bit values, then gives the key name.
            HotKeyInfo all = new HotKeyInfo { ModifierKey = 1 | 2 | 4, InputKey = (uint)Key.S };
            HotKeyInfo altOnly = new HotKeyInfo { ModifierKey = 1 };

            Assert.Equal("resStrKeyCtrl + resStrKeyShift + resStrKeyAlt + S", all.KeySequence);
            // With InputKey left at 0, the key part is empty and the text ends after the
            // separator.
            Assert.Equal("resStrKeyAlt + ", altOnly.KeySequence);
        }

        [Fact]
        public void MasterVolumeLabelIsTheShareOfTheSliderMaximum()
        {
            VolSliderLabelValueConverter label = new VolSliderLabelValueConverter();

            // The first value is divided by the second: 3.333 of 10 gives 33.33 and shows as 33%.
            // Fewer than two values give an empty string.
            Assert.Equal("50%", label.Convert(new object[] { 0.5, 1.0 }, typeof(object), null, null));
            Assert.Equal("33%", label.Convert(new object[] { 3.333, 10.0 }, typeof(object), null, null));
            Assert.Equal("", label.Convert(new object[] { 0.5 }, typeof(object), null, null));
        }
    }
}
