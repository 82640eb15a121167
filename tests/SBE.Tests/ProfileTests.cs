/*
 * Checks the two profile systems against bound endpoints. ApplicationProfileTests points
 * XDG_DATA_HOME at a private folder, binds a playback and a recording endpoint, and builds
 * MalcolmProfile over MalcolmControl and CTAudioLibrary. Each test then changes controls, saves,
 * switches, imports, exports or deletes profiles, and reads the device to see what was applied.
 * Profile indexes there are 1-based into GetProfileList: 1 is the factory profile, and 0 means the
 * loaded profile was modified. HardwareProfileTests binds only playback and drives
 * MalcolmHWProfile and MalcolmHybridProfile, whose lists come from the device; the managers are
 * kept in step by feeding them every MalcolmCallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CTSoundCore;
using Meltazo;
using Xunit;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace SBE.Tests
{
    // Application profiles: XML files (the factory ones beside the exe, the user's under the local application data)
    public class ApplicationProfileTests : IDisposable
    {
        private readonly string PlaybackID = StandIn.NewEndpointID();
        private readonly string RecordingID = "{0.0.1.00000000}.{" + Guid.NewGuid() + "}";
        private readonly MalcolmControl MalCtrl = new MalcolmControl();
        private readonly MalcolmProfile ProfileMgr;
        private readonly CTAudioLibrary CTAudLib = new CTAudioLibrary();
        /// <summary>
        /// On Linux .NET resolves local application data from XDG_DATA_HOME, so pointing that
        /// variable at this per-instance temp folder keeps the profiles the tests save inside it.
        /// </summary>
        private readonly string DataHome = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This field initializer runs before the constructor body changes the variable, so Dispose
        /// can put back the starting value; a null here removes the variable again.
        /// </summary>
        private readonly string OldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public ApplicationProfileTests()
        {
            // The folder is created before the variable points to it.
            Directory.CreateDirectory(DataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            // The constructor stops the test here if the product file does not load.
            Assert.True(ProductInfo.LoadProductInfo());
            StandIn.Bind(MalCtrl, PlaybackID, RecordingID);

            // The hardware ID is read from StandIn's shared playback endpoint, while the library's
            // playback endpoint is this instance's PlaybackID.
            CTAudLib.HardwareID = MalLgcyLib.GetHardwareID(StandIn.PlaybackEndpointID);
            CTAudLib.PlaybackEndpointID = PlaybackID;
            // The profile manager is created only after CTAudLib has both IDs, and ReloadProfile
            // fills the list from the factory and data folders before any test body runs.
            ProfileMgr = new MalcolmProfile(MalCtrl, CTAudLib, new EncoderManager());
            ProfileMgr.ReloadProfile();
        }

        public void Dispose()
        {
            // Undoes the constructor: the library is shut down, the variable is restored, and the
            // folder is deleted with everything saved in it.
            CTAudLib.ShutDown();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", OldDataHome);
            Directory.Delete(DataHome, true);
        }

        /// <summary>
        /// Reads a playback endpoint value. Convert.ToInt32 turns any enum member passed as AParam
        /// into its integer value, so callers pass enum members without a cast.
        /// </summary>
        private object Device(_etFeature AFeature, object AParam)
        {
            return SoundCoreDevice.Endpoint(PlaybackID).GetValue(AFeature, Convert.ToInt32(AParam));
        }

        [Fact]
        public void SavedProfileLoadedBackAppliesItsValuesToTheDevice()
        {
            MalCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, true);
            MalCtrl.SetParamFloat(MalcolmControlID.THXCrystalValue, 80);
            MalCtrl.SetParamFloat(MalcolmControlID.THXBassValue, 25);
            MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand3, 6.0);
            // Saving makes the new profile the loaded one; its index is 1-based, hence saved - 1
            // into the list.
            Assert.True(ProfileMgr.SaveAsProfile("Evening"));
            int saved = ProfileMgr.GetProfileIndex();
            Assert.Equal("Evening", ProfileMgr.GetProfileList()[saved - 1].DisplayName);

            // Loading profile 1 turns the crystalizer off, and the values are then moved away from
            // the saved ones so that loading Evening back is visible on the device.
            ProfileMgr.SetProfileIndex(1);
            Assert.Equal(false, Device(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, _etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE));
            MalCtrl.SetParamFloat(MalcolmControlID.THXCrystalValue, 20);
            MalCtrl.SetParamFloat(MalcolmControlID.THXBassValue, 90);
            MalCtrl.SetParamDouble(MalcolmControlID.EqualizerBand3, 0.0);

            ProfileMgr.SetProfileIndex(saved);

            Assert.Equal(true, Device(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, _etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE));
            // Values set as floats come back from the device as floats, so 80 reads as 80f.
            Assert.Equal(80f, Device(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, _etParamCrystalizer.ETPARAM_CRYSTALIZER_VALUE));
            Assert.Equal(25f, Device(_etFeature.ETFEATURE_PROCESSING_BASSENHANCEMENT, _etParamXBass.ETPARAM_XBASS_VALUE));
            Assert.Equal(6f, Device(_etFeature.ETFEATURE_PROCESSING_PARAM_EQUALIZER, _etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND3));
            // Applying the profile does not count as a modification, so the index stays on the
            // saved profile.
            Assert.Equal(saved, ProfileMgr.GetProfileIndex());
        }

        [Fact]
        public void SavedMicrophoneValueIsRestoredOnTheRecordingDevice()
        {
            MalCtrl.SetParamBool(MalcolmControlID.MicNoiseEnable, true);
            Assert.True(ProfileMgr.SaveAsProfile("Evening"));
            int saved = ProfileMgr.GetProfileIndex();
            // Turned off again, so loading the profile has a change to make on the recording
            // endpoint.
            MalCtrl.SetParamBool(MalcolmControlID.MicNoiseEnable, false);
            List<MalcolmControlID> changed = new List<MalcolmControlID>();
            MalCtrl.MalcolmCallback += (mask, id, param, endpoint) => changed.Add(id);

            ProfileMgr.SetProfileIndex(saved);
            // Every control changed by the load is passed to CheckModified, as a callback handler
            // would do. The index staying on saved shows that those changes are recognised as the
            // profile's own.
            changed.ForEach(ProfileMgr.CheckModified);

            Assert.Equal(true, SoundCoreDevice.Endpoint(RecordingID).GetValue(_etFeature.ETFEATURE_PROCESSING_VIP_NOISEREDUCTION, (int)_etParamVIP_NoiseReduction.ETPARAM_VIP_NR_ENABLE));
            Assert.Equal(saved, ProfileMgr.GetProfileIndex());
        }

        [Fact]
        public void DefaultProfileSetsMicrophoneAndEaxBackToTheirFactoryValues()
        {
            MalCtrl.SetParamBool(MalcolmControlID.MicNoiseEnable, true);
            // Both values are moved away from their factory ones before the default profile is
            // loaded: noise reduction on, EAX3 preset 3.
            MalCtrl.SetActivePreset(MalcolmControlID.EAX3ActivePreset, 3);

            ProfileMgr.SetProfileIndex(1);

            Assert.Equal(false, SoundCoreDevice.Endpoint(RecordingID).GetValue(_etFeature.ETFEATURE_PROCESSING_VIP_NOISEREDUCTION, (int)_etParamVIP_NoiseReduction.ETPARAM_VIP_NR_ENABLE));
            // After the factory profile loads, the EAX3 active preset reads 1 on the playback
            // endpoint.
            Assert.Equal(1u, Device(_etFeature.ETFEATURE_PROCESSING_EXBASSCONTROL, _etParamEAX3.ETPARAM_EAX3_ACTIVE_PRESET));
        }

        [Fact]
        public void CorruptedProfileIsNotAppliedAndLeftOutOfTheList()
        {
            MalCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, true);
            Assert.True(ProfileMgr.SaveAsProfile("Evening"));
            int saved = ProfileMgr.GetProfileIndex();
            string file = ProfileMgr.GetProfileList()[saved - 1].ProfileFileName;
            // The saved file is overwritten with truncated XML, which MalcolmProfile must refuse
            // to load.
            File.WriteAllText(file, "<profile><info><profile_name>Evening");
            MalCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, false);

            // Loading the unreadable profile leaves the device as it was, with the crystalizer
            // still off.
            ProfileMgr.SetProfileIndex(saved);
            Assert.Equal(false, Device(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, _etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE));

            // Only a reload rebuilds the list, and the unreadable file is dropped from it.
            ProfileMgr.ReloadProfile();
            Assert.DoesNotContain(ProfileMgr.GetProfileList(), p => p.ProfileFileName == file);
        }

        [Fact]
        public void ExportedProfileImportedIsListedAndApplies()
        {
            // The export target lies in the test's data folder, so Dispose removes it too.
            string file = Path.Combine(DataHome, "Party.xml");
            MalCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, true);
            ProfileMgr.ExportProfile(file);
            MalCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, false);

            // The imported profile is listed as custom under the name Party, with a file name
            // different from the one that was imported.
            ProfileMgr.ImportProfile(file);
            List<NorvoniaProfileInfo> profiles = ProfileMgr.GetProfileList();
            int imported = profiles.FindIndex(p => p.DisplayName == "Party");
            Assert.Equal(NorvoniaProfileType.ProfileTypeCustom, profiles[imported].ProfileType);
            Assert.NotEqual(file, profiles[imported].ProfileFileName);
            // FindIndex is 0-based and profile indexes are 1-based, hence imported + 1.
            ProfileMgr.SetProfileIndex(imported + 1);

            Assert.Equal(true, Device(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, _etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE));
        }

        [Fact]
        public void DeletedProfileIsGoneButTheFactoryOneCannotBeDeleted()
        {
            Assert.True(ProfileMgr.SaveAsProfile("Evening"));
            int saved = ProfileMgr.GetProfileIndex();
            string file = ProfileMgr.GetProfileList()[saved - 1].ProfileFileName;

            // The saved profile is deleted. The call for index 1 must leave the factory profile
            // and its file in place.
            ProfileMgr.DeleteProfileIndex(saved);
            ProfileMgr.DeleteProfileIndex(1);

            Assert.False(File.Exists(file));
            Assert.Single(ProfileMgr.GetProfileList());
            Assert.Equal(NorvoniaProfileType.ProfileTypeStandard, ProfileMgr.GetProfileList()[0].ProfileType);
            Assert.True(File.Exists(ProfileMgr.GetProfileList()[0].ProfileFileName));
        }

        [Fact]
        public void LoadedProfileReadsModifiedOnlyOnceAValueInItChanges()
        {
            // Saved with the crystalizer on; profile 1 is then loaded so that loading Evening
            // afterwards makes real changes.
            MalCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, true);
            Assert.True(ProfileMgr.SaveAsProfile("Evening"));
            int saved = ProfileMgr.GetProfileIndex();
            ProfileMgr.SetProfileIndex(1);
            List<MalcolmControlID> changed = new List<MalcolmControlID>();
            MalCtrl.MalcolmCallback += (mask, id, param, endpoint) => changed.Add(id);

            ProfileMgr.SetProfileIndex(saved);
            changed.ForEach(ProfileMgr.CheckModified);
            Assert.Equal(saved, ProfileMgr.GetProfileIndex());

            // A change that no profile load caused makes CheckModified drop the index to 0.
            MalCtrl.SetParamFloat(MalcolmControlID.THXCrystalValue, 20);
            ProfileMgr.CheckModified(MalcolmControlID.THXCrystalValue);
            Assert.Equal(0, ProfileMgr.GetProfileIndex());
        }
    }

    // Hardware and hybrid profiles: kept on the device, selected and saved through the sound core
    public class HardwareProfileTests
    {
        private readonly string PlaybackID = StandIn.NewEndpointID();
        private readonly MalcolmControl MalCtrl = new MalcolmControl();

        public HardwareProfileTests()
        {
            // Only the playback endpoint is bound, because the hardware and hybrid profiles are
            // read from it.
            StandIn.Bind(MalCtrl, PlaybackID);
        }

        /// <summary>
        /// Fills the list from the current playback object and routes every MalcolmCallback to
        /// UpdateHWProfile. That is how the manager learns of device changes and can report the
        /// current profile as modified.
        /// </summary>
        private MalcolmHWProfile NewHWProfileMgr()
        {
            MalcolmHWProfile mgr = new MalcolmHWProfile();
            mgr.InitializeProfileList(MalCtrl.GetCurrentPlaybackSoundcoreObject());
            MalCtrl.MalcolmCallback += (mask, id, param, endpoint) => mgr.UpdateHWProfile(id, param, endpoint, true);
            return mgr;
        }

        private object CrystalValue()
        {
            return SoundCoreDevice.Endpoint(PlaybackID).GetValue(_etFeature.ETFEATURE_PROCESSING_CRYSTALIZER, (int)_etParamCrystalizer.ETPARAM_CRYSTALIZER_VALUE);
        }

        [Fact]
        public void SavedHardwareProfileIsRestoredWhenLoadedAgain()
        {
            MalcolmHWProfile mgr = NewHWProfileMgr();
            List<HWProfileObject> profiles = mgr.GetHWProfileList();
            // The device offers four profiles, and the first is current after initialization.
            Assert.Equal(4, profiles.Count);
            Assert.Same(profiles[0], mgr.CurrentHWProfile);

            Assert.True(mgr.SelectHWProfile(profiles[2]));
            Assert.Same(profiles[2], mgr.CurrentHWProfile);
            // Set after selecting profile 2, so the save writes 80 into that profile and it stops
            // being a factory default.
            MalCtrl.SetParamFloat(MalcolmControlID.THXCrystalValue, 80);
            Assert.True(mgr.SaveCurrentHWProfile());
            Assert.False(profiles[2].IsFactoryDefault);

            // Loading profile 1 puts its crystalizer value, 50, on the device; loading profile 2
            // again brings back the saved 80.
            mgr.SelectHWProfile(profiles[1]);
            Assert.Equal(50f, CrystalValue());
            mgr.SelectHWProfile(profiles[2]);
            Assert.Equal(80f, CrystalValue());
        }

        [Fact]
        public void ProfileReadsModifiedOnlyWhileTheDeviceDiffersFromIt()
        {
            MalcolmHWProfile mgr = NewHWProfileMgr();
            mgr.SelectHWProfile(mgr.GetHWProfileList()[1]);
            // Just after loading, the device and the profile agree.
            Assert.False(mgr.IfCurrentProfileModified());

            MalCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, true);
            Assert.True(mgr.IfCurrentProfileModified());
            // Setting the value back makes the device match the profile again, so it reads
            // unmodified without a save.
            MalCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, false);
            Assert.False(mgr.IfCurrentProfileModified());

            // A user preset's ID (above 1000) does not fit in a byte
            Assert.True(MalCtrl.SavePreset(MalcolmControlID.EqualizerSavePreset, "Mine"));
            Assert.True(mgr.IfCurrentProfileModified());
            // Saving takes the new preset ID into the profile, after which it reads unmodified.
            Assert.True(mgr.SaveCurrentHWProfile());
            Assert.False(mgr.IfCurrentProfileModified());
        }

        [Fact]
        public void RestoredProfileReadsUnmodifiedWhenLoadedAgain()
        {
            MalcolmHWProfile mgr = NewHWProfileMgr();
            HWProfileObject profile = mgr.GetHWProfileList()[2];
            mgr.SelectHWProfile(profile);
            MalCtrl.SetParamFloat(MalcolmControlID.THXCrystalValue, 80);
            Assert.True(mgr.SaveCurrentHWProfile());
            Assert.False(mgr.IfCurrentProfileModified());

            // as ResetCurrentHWProfile restores the profile and loads it
            Assert.True(MalCtrl.SetParamInt(MalcolmControlID.ProfileRestore, profile.ProfileIndex));
            mgr.SelectHWProfile(profile);

            // After the restore the profile is a factory default again, the crystalizer is back at
            // 50, and the profile matches the device.
            Assert.True(profile.IsFactoryDefault);
            Assert.Equal(50f, CrystalValue());
            Assert.False(mgr.IfCurrentProfileModified());
        }

        [Fact]
        public void SelectedHybridProfileBecomesTheActiveOne()
        {
            MalcolmHybridProfile mgr = new MalcolmHybridProfile();
            mgr.InitializeProfileList(MalCtrl.GetCurrentPlaybackSoundcoreObject());
            // Hybrid updates are fed from MalcolmCallback in the same way as hardware ones.
            MalCtrl.MalcolmCallback += (mask, id, param, endpoint) => mgr.UpdateHybridProfile(id, param, endpoint, true);

            Assert.True(mgr.SelectHybridProfile(3));

            Assert.Same(mgr.GetHybridProfileList()[3], mgr.CurrentHybridProfile);
            // A second manager initialized from the same device finds index 3 active, so the
            // selection is held on the device, not in the manager that made it.
            MalcolmHybridProfile fresh = new MalcolmHybridProfile();
            fresh.InitializeProfileList(MalCtrl.GetCurrentPlaybackSoundcoreObject());
            Assert.Equal(3, fresh.GetEnumIndexOfCurrentActiveProfile());
        }
    }
}
