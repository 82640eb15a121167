/*
 * Declares the shared vocabulary of the Meltazo namespace: numeric enums for controls, control
 * groups, features, products, player and session states, jack pin fields and device modes, plus
 * callback delegate signatures and plain data structs. Nothing here runs. Its effect comes from
 * the numbers the enums assign and from how the structs lay out and copy their fields. Many enums
 * leave their values implicit, so inserting a member shifts every later value. Others pin values
 * explicitly with gaps, so casting an arbitrary integer can give an unnamed value.
 */
namespace Meltazo
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    public delegate void ActivePlaybackEndpointChangedNotify();

    /// <summary>
    /// Values run 0 to 3 in declaration order, so Default is 3, not zero, and
    /// default(ApolloEightSpeakerType) is Headphones.
    /// </summary>
    public enum ApolloEightSpeakerType
    {
        Headphones,
        BuiltInSpeakers,
        ExternalSpeakers,
        Default
    }

    /// <summary>
    /// The channel array is passed by reference, so a handler that writes its elements changes the
    /// array the caller holds.
    /// </summary>
    public delegate void AudioLibAVolumeCallbackHandle(MalcolmLegacy.CTREGISTERVOLUMEPROC_DATA AData, float[] AflChannelVolumesArray);

    public delegate void AudioLibDeviceNotifyCallbackHandle(MalcolmLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MalcolmLegacy.CTREGISTERNOTIFYPROC_DATA AData);

    public delegate void AudioLibMasterVolumeCallbackHandle(double AVolume, bool AMute);

    /// <summary>
    /// The numbering differs from ctSurroundType below: here Simple is 0 and CMSS is 1, while
    /// ctSurroundType has CMSS3D = 1 and SimpleSurround = 2. A value cast straight from one enum to
    /// the other therefore lands on the wrong member.
    /// </summary>
    public enum CTEffectCtrlSurroundType : uint
    {
        SurroundType_Simple,
        SurroundType_CMSS
    }

    /// <summary>
    /// Implicit values 0 to 6, so an uninitialized state field reads as CTMFPLAYERSTATE_Closed.
    /// </summary>
    public enum CTMFPLAYERSTATE
    {
        CTMFPLAYERSTATE_Closed, 
        CTMFPLAYERSTATE_Ready, 
        CTMFPLAYERSTATE_OpenPending, 
        CTMFPLAYERSTATE_Started, 
        CTMFPLAYERSTATE_Paused, 
        CTMFPLAYERSTATE_Stopped, 
        CTMFPLAYERSTATE_Closing
    }

    /// <summary>
    /// Messages 0 to 6 are pinned explicitly. Unknown sits at uint.MaxValue (4294967295), well
    /// above them, so values added after 6 never collide with it.
    /// </summary>
    public enum CTMFSESSIONPROCMSG : uint
    {
        CTMFSESSIONPROCMSG_MESessionStarted = 0,
        CTMFSESSIONPROCMSG_MESessionEnded = 1,
        CTMFSESSIONPROCMSG_MESessionPaused = 2,
        CTMFSESSIONPROCMSG_MESessionStopped = 3,
        CTMFSESSIONPROCMSG_MESessionClosed = 4,
        CTMFSESSIONPROCMSG_MEAudioSessionVolumeChanged = 5,
        CTMFSESSIONPROCMSG_MEAudioSessionDeviceRemoved = 6,
        CTMFSESSIONPROCMSG_Unknown = uint.MaxValue
    }

    public delegate void CTProfileButtonSelectionChangedEventHandler(object sender);

    public enum CTSliderValueType
    {
        CTSliderNone,
        CTSliderValuePercentage,
        CTSliderValueHz,
        CTSliderValuedB,
        CTSliderValuePlusdB,
        CTSliderValueDegree
    }

    /// <summary>
    /// A default instance has ID 0 and IsFactory false.
    /// </summary>
    public struct CustomComboboxTag
    {
        public int ID;
        public bool IsFactory;
    }

    public delegate void EncoderStatusChangedEventHandle();

    public delegate void EventCallbackHandler(CTSoundCore._stEventInfo eventInfo);

    /// <summary>
    /// Has the same three fields as HybridProfileEffectItem, but the two are distinct structs with
    /// no conversion between them.
    /// </summary>
    public struct HWProfileEffectItem
    {
        public MalcolmControlID MalCtrlID;
        public stEffectsParamDetail ParamDetail;
        public string ParamDetailString;
    }

    public delegate void HideFeatureEventHandler(object sender, bool done);

    public delegate void HotKeyStatusChangedEventHandle(string AEndpointID);

    /// <summary>
    /// No member is 0, so default(HotKeyTask) has no name.
    /// </summary>
    public enum HotKeyTask : uint
    {
        ScoutModeOn = 1,
        ScoutModeOff = 2
    }

    public struct HybridProfileEffectItem
    {
        public MalcolmControlID MalCtrlID;
        public stEffectsParamDetail ParamDetail;
        public string ParamDetailString;
    }

    public enum JackConfigExInfoType
    {
        configExHPComboJackInfo,
        configExDuplicateJackLocationInfo,
        configExMultiJackLinkInfo
    }

    /// <summary>
    /// Config is a nested struct, so copying a JackStatus copies its pin fields as well. Changing
    /// the copy leaves the original untouched.
    /// </summary>
    public struct JackStatus
    {
        public int JackID;
        public bool Connected;
        public PinConfig Config;
        public int ConfigExOrder;
        public int ConfigExCustomJack;
        public int ConfigExDupLocation;
    }

    public delegate void MalCTMediaPlayerEventDelegate(MalCTMediaPlayerEventType eventType);

    public enum MalCTMediaPlayerEventType
    {
        PlaybackStarted,
        PlaybackStopped,
        PlaybackPaused,
        PlaybackCompleted,
        PlaybackProgress,
        AudioSessionDeviceRemoved,
        Unknown
    }

    /// <summary>
    /// Success is 0, so a result field that was never assigned reads as Success.
    /// </summary>
    public enum MalCtrlInitResult
    {
        Success,
        BindHardwareFail,
        GetContextFail,
        Unknown
    }

    public delegate void MalcolmCallbackHandler(CTSoundCore._etEventMask AEventMask, MalcolmControlID AID, uint AParam, string AEndpointID);

    /// <summary>
    /// Values fall in blocks of a hundred that line up with MalcolmGroupID. For example, Mixer is
    /// group 4 and the Mixer IDs run from 0x191 (401) to 0x19e (414). Hex and decimal literals are
    /// mixed, so compare values numerically when adding a member.
    /// </summary>
    public enum MalcolmControlID
    {
        /// <summary>
        /// THXMasterOnOff is 100, the one block entry ending in 00. The rest of this block runs
        /// from 0x65 (101) to 0x74 (116) for group 1.
        /// </summary>
        THXMasterOnOff = 100,
        THXSurroundEnable = 0x65,
        THXSurroundValue = 0x66,
        THXSimpleSurroundEnable = 0x67,
        THXSimpleSurroundValue = 0x68,
        THXSurroundActiveType = 0x69,
        THXCrystalEnable = 0x6a,
        THXCrystalValue = 0x6b,
        THXBassEnable = 0x6c,
        THXBassValue = 0x6d,
        /// <summary>
        /// Written in decimal: 110 sits between THXBassValue 0x6d (109) and THXDlgPlusEnable 0x6f
        /// (111), keeping the run contiguous.
        /// </summary>
        THXBassFreqValue = 110,
        THXDlgPlusEnable = 0x6f,
        THXDlgPlusValue = 0x70,
        THXSmrtVolEnable = 0x71,
        THXSmrtVolValue = 0x72,
        THXSmrtVolMode = 0x73,
        THXSpeakerEQ = 0x74,
        /// <summary>
        /// The SpeakerHeadphone block (group 2) starts at 0xc9 (201). The decimal 210 and 220 below
        /// fall in the same contiguous run.
        /// </summary>
        SpkSwfMgtEnable = 0xc9,
        SpkSwfMgtFreqValue = 0xca,
        SpkSwfBoostEnable = 0xcb,
        SpkConfig = 0xcc,
        SpkPhysicalSpkConfig = 0xcd,
        SpkSizeSpkConfig = 0xce,
        SpkEnumSpkConfig = 0xcf,
        SpkEnumMultiplexOutputs = 0xd0,
        SpkMultiplexOutput = 0xd1,
        SpkHpLoadSettings = 210,
        SpkRetainHpLoadSettings = 0xd3,
        SpkEnumSpeakerEQ = 0xd4,
        SpkEQ = 0xd5,
        SpkDirectMode = 0xd6,
        SpkStereoDirectMode = 0xd7,
        SpkSPDIFInPassThrough = 0xd8,
        SpkSPDIFOutPassThrough = 0xd9,
        SpkHighPowerAmplifier = 0xda,
        SpkEnumSpeakerModelInfo = 0xdb,
        SpkSpeakerModelInfo = 220,
        SpkCurrentSpeakerModel = 0xdd,
        SpkEnumSpeakerModelSpeakerPreset = 0xde,
        SpkCurrentSpeakerModelSpeakerPreset = 0xdf,
        /// <summary>
        /// The SpeakerCalibrator block (group 3) runs from 0x12d (301) to 0x148 (328).
        /// </summary>
        SpkCalibratorCenterEQ = 0x12d,
        SpkCalibratorFrontLeftLevel = 0x12e,
        SpkCalibratorFrontRightLevel = 0x12f,
        SpkCalibratorFrontCenterLevel = 0x130,
        SpkCalibratorLFELevel = 0x131,
        SpkCalibratorRearLeftLevel = 0x132,
        SpkCalibratorRearRightLevel = 0x133,
        SpkCalibratorSurroundLeftLevel = 0x134,
        SpkCalibratorSurroundRightLevel = 0x135,
        SpkCalibratorFrontLeftInvert = 310,
        SpkCalibratorFrontRightInvert = 0x137,
        SpkCalibratorFrontCenterInvert = 0x138,
        SpkCalibratorLFEInvert = 0x139,
        SpkCalibratorRearLeftInvert = 0x13a,
        SpkCalibratorRearRightInvert = 0x13b,
        SpkCalibratorSurroundLeftInvert = 0x13c,
        SpkCalibratorSurroundRightInvert = 0x13d,
        SpkCalibratorFrontLeftDelay = 0x13e,
        SpkCalibratorFrontRightDelay = 0x13f,
        SpkCalibratorFrontCenterDelay = 320,
        SpkCalibratorLFEDelay = 0x141,
        SpkCalibratorRearLeftDelay = 0x142,
        SpkCalibratorRearRightDelay = 0x143,
        SpkCalibratorSurroundLeftDelay = 0x144,
        SpkCalibratorSurroundRightDelay = 0x145,
        SpkCalibratorMasterVolume = 0x146,
        SpkCalibratorMute = 0x147,
        SpkCalibratorMaxSpeakerDistance = 0x148,
        /// <summary>
        /// The Mixer block starts at 0x191 (401), matching MalcolmGroupID.Mixer = 4.
        /// </summary>
        MixerUpdate = 0x191,
        MixerEnumMultiplexInputs = 0x192,
        MixerMultiplexInput = 0x193,
        MixerEnumDirectMonitorSource = 0x194,
        MixerDirectMonitorLineIn1Enable = 0x195,
        MixerDirectMonitorLineIn2Enable = 0x196,
        MixerDirectMonitorMic1Enable = 0x197,
        MixerDirectMonitorMic2Enable = 0x198,
        MixerDirectMonitorFPMic1Enable = 0x199,
        MixerDirectMonitorFPAux1Enable = 410,
        MixerDirectMonitorMasterMicEnable = 0x19b,
        MixerDirectMonitorMic1Level = 0x19c,
        MixerDirectMonitorMic2Level = 0x19d,
        MixerEnumAssociatedDeviceData = 0x19e,
        /// <summary>
        /// The Equalizer block (group 5) runs from 0x1f5 (501) to 0x204 (516). EqualizerBand4 is
        /// written in decimal as 510.
        /// </summary>
        EqualizerEnable = 0x1f5,
        EqualizerActivePreset = 0x1f6,
        EqualizerEnumPreset = 0x1f7,
        EqualizerSavePreset = 0x1f8,
        EqualizerRemovePreset = 0x1f9,
        EqualizerPreamp = 0x1fa,
        EqualizerBand1 = 0x1fb,
        EqualizerBand2 = 0x1fc,
        EqualizerBand3 = 0x1fd,
        EqualizerBand4 = 510,
        EqualizerBand5 = 0x1ff,
        EqualizerBand6 = 0x200,
        EqualizerBand7 = 0x201,
        EqualizerBand8 = 0x202,
        EqualizerBand9 = 0x203,
        EqualizerBand10 = 0x204,
        /// <summary>
        /// PitchShiftFactor, at 0x259 (601), is the only member in the 600 range, which matches
        /// MalcolmGroupID.Karaoke = 6.
        /// </summary>
        PitchShiftFactor = 0x259,
        CineEncDDLEnable = 0x2bd,
        CineEncDTSEnable = 0x2be,
        CineEncDTSNeoPCEnable = 0x2bf,
        CineEncDTSNeoPCMode = 0x2c0,
        CineEncDTSNeoPCLevel = 0x2c1,
        CineDecDRCMode = 0x2c2,
        CineDecDPLMode = 0x2c3,
        CineDecDDExMode = 0x2c4,
        JackEnumDeviceConfig = 0x321,
        JackDeviceConfig = 0x322,
        JackLineOutConfig = 0x323,
        JackStatus = 0x324,
        JackInfo = 0x325,
        /// <summary>
        /// The Advance block (group 9) runs from 0x385 (901) to 0x392 (914). No member falls
        /// between 1000 and 1100, where MalcolmGroupID.Reserved = 10 would sit.
        /// </summary>
        AdvBitMatch = 0x385,
        AdvSpdifOutSource = 0x386,
        AdvUSBPowerOverdrive = 0x387,
        AdvBluetoothAutoConnect = 0x388,
        AdvNumHWProfileTHX = 0x389,
        AdvSaveHWProfileTHX = 0x38a,
        AdvSaveHWProfileTHXValid = 0x38b,
        AdvLoadHWProfileTHX = 0x38c,
        AdvQueryHWProfileTHX = 0x38d,
        AdvLEDOnOff = 910,
        AdvSirenCtrlEnable = 0x38f,
        AdvBluetoothDeviceInfo = 0x390,
        AdvMiscellaneousSingleCommand = 0x391,
        AdvMiscellaneousMultipleCommands = 0x392,
        EAXEnvEnable = 0x44d,
        EAXEnvValue = 0x44e,
        EAX3ActivePreset = 0x44f,
        EAX3EnumPreset = 0x450,
        ScoutModeOnOff = 0x4b1,
        ProfileNum = 0x515,
        ProfileInfo = 0x516,
        ProfileSave = 0x517,
        ProfileLoad = 0x518,
        ProfileActive = 0x519,
        ProfileDetail = 0x51a,
        ProfileAvatarID = 0x51b,
        ProfileRestore = 0x51c,
        ProfileLoadComplete = 0x51d,
        /// <summary>
        /// At 0x51e (1310), SBXMasterOnOff falls inside the 1300 block with the profile IDs (group
        /// 13).
        /// </summary>
        SBXMasterOnOff = 0x51e,
        DeviceControlPermissionState = 0x579,
        Xena2ControlSlotcardStatus = 0x5dd,
        Xena2ControlHeadsetStatus = 0x5de,
        Xena2ControlPulsation = 0x5df,
        Xena2ControlIntensity = 0x5e0,
        Xena2ControlBatteryLevel = 0x5e1,
        Xena2ControlBatteryLevelStepSize = 0x5e2,
        Xena2ControlBatteryChargingStatus = 0x5e3,
        Xena2ControlLowBattStatus = 0x5e4,
        Xena2ControlUSBPowered = 0x5e5,
        Xena2ControlPollingInterval = 0x5e6,
        Xena2ControlTxVersion = 0x5e7,
        Xena2ControlRxVersion = 0x5e8,
        BatteryInfo = 0x641,
        BatteryLevel = 0x642,
        BatteryStatus = 0x643,
        /// <summary>
        /// ANCEnable, at 0x6a5 (1701), lines up with MalcolmGroupID.DeviceFeature = 17.
        /// </summary>
        ANCEnable = 0x6a5,
        WaveTest = 0x709,
        /// <summary>
        /// Microphone IDs move to five digits: 0x2775 is 10101, matching
        /// MalcolmGroupID.MicrophoneLineIn = 0x65 (101).
        /// </summary>
        MicMasterOnOff = 0x2775,
        MicVoiceFXEnable = 0x2776,
        MicVoiceFXActivePreset = 0x2777,
        MicVoiceFXEnumPreset = 0x2778,
        MicVoiceFXSavePreset = 0x2779,
        MicVoiceFXRemovePreset = 0x277a,
        MicSmrtVolEnable = 0x277b,
        MicSmrtVolValue = 0x277c,
        MicEQEnable = 0x277d,
        MicEQActivePreset = 0x277e,
        MicEQEnumPreset = 0x277f,
        MicEQSavePreset = 0x2780,
        MicEQRemovePreset = 0x2781,
        MicEQPreampGain = 0x2782,
        MicEQBand1 = 0x2783,
        MicEQBand2 = 0x2784,
        MicEQBand3 = 0x2785,
        MicEQBand4 = 0x2786,
        MicEQBand5 = 0x2787,
        MicEQBand6 = 0x2788,
        MicEQBand7 = 0x2789,
        MicEQBand8 = 0x278a,
        MicNoiseEnable = 0x278b,
        MicNoiseLevel = 0x278c,
        MicEchoEnable = 0x278d,
        MicVoiceFcsEnable = 0x278e,
        MicVoiceFcsValue = 0x278f,
        MicReverbEnable = 0x2790,
        MicReverbActivePreset = 0x2791,
        MicReverbEnumPreset = 0x2792,
        MicReverbSavePreset = 0x2793,
        MicReverbRemovePreset = 0x2794,
        MicrophoneMasterMute = 0x2795,
        MicrophoneBoost = 0x2796,
        MicrophoneConfigEnumSource = 0x2797,
        MicrophoneConfigEnumType = 0x2798,
        MicrophoneConfigMic1Type = 0x2799,
        MicrophoneConfigMic2Type = 0x279a,
        MicLineMic1Config = 0x279b,
        MicLineMic2Config = 0x279c,
        MicEnumVIPSource = 0x279d,
        MicVIPSourceSelect = 0x279e,
        MicWindowsDefault = 0x279f,
        /// <summary>
        /// The Mic2 block starts at 0x27d9 (10201), matching MicrophoneLineIn2 = 102, and ends with
        /// Mic2ReverbEnable at 0x27ee (10222).
        /// </summary>
        Mic2VoiceFXEnable = 0x27d9,
        Mic2VoiceFXActivePreset = 0x27da,
        Mic2VoiceFXEnumPreset = 0x27db,
        Mic2VoiceFXSavePreset = 0x27dc,
        Mic2VoiceFXRemovePreset = 0x27dd,
        Mic2SmrtVolEnable = 0x27de,
        Mic2SmrtVolValue = 0x27df,
        Mic2EQEnable = 0x27e0,
        Mic2EQActivePreset = 0x27e1,
        Mic2EQEnumPreset = 0x27e2,
        Mic2EQSavePreset = 0x27e3,
        Mic2EQRemovePreset = 0x27e4,
        Mic2EQPreampGain = 0x27e5,
        Mic2EQBand1 = 0x27e6,
        Mic2EQBand2 = 0x27e7,
        Mic2EQBand3 = 0x27e8,
        Mic2EQBand4 = 0x27e9,
        Mic2EQBand5 = 0x27ea,
        Mic2EQBand6 = 0x27eb,
        Mic2EQBand7 = 0x27ec,
        Mic2EQBand8 = 0x27ed,
        Mic2ReverbEnable = 0x27ee,
        /// <summary>
        /// The MicReverb block runs from 0x283d (10301) to 0x285b (10331), matching
        /// MalcolmGroupID.MicReverb = 0x67 (103).
        /// </summary>
        MicReverbRoomLevel = 0x283d,
        MicReverbRoomHF = 0x283e,
        MicReverbRoomLF = 0x283f,
        MicReverbDecayTime = 0x2840,
        MicReverbDecayHFRatio = 0x2841,
        MicReverbDecayLFRatio = 0x2842,
        MicReverbReflectionsLevel = 0x2843,
        MicReverbReflectionsDelay = 0x2844,
        MicReverbReverbLevel = 0x2845,
        MicReverbReverbDelay = 0x2846,
        MicReverbSize = 0x2847,
        MicReverbDiffusion = 0x2848,
        MicReverbAirAbsorptionHF = 0x2849,
        MicReverbDecayTimeScale = 0x284a,
        MicReverbDecayHFLimit = 0x284b,
        MicReverbReflectionsLevelScale = 0x284c,
        MicReverbReflectionsDelayScale = 0x284d,
        MicReverbReverbLevelScale = 0x284e,
        MicReverbReverbDelayScale = 0x284f,
        MicReverbHFCutOff = 0x2850,
        MicReverbLFCutOff = 0x2851,
        MicReverbDetuneRate = 0x2852,
        MicReverbDetuneDepth = 0x2853,
        MicReverbEchoDepth = 0x2854,
        MicReverbEchoRate = 0x2855,
        MicReverbDetuneRateScale = 0x2856,
        MicReverbEchoRateScale = 0x2857,
        MicReverbReflectionsPanAzimuth = 0x2858,
        MicReverbReflectionsPanDiverge = 0x2859,
        MicReverbReverbPanAzimuth = 0x285a,
        MicReverbReverbPanDiverge = 0x285b,
        /// <summary>
        /// Invalid is -1, the only negative member, so it can't collide with any block value.
        /// </summary>
        Invalid = -1
    }

    public delegate void MalcolmControlValueChangedNotify(MalcolmControlID AID);

    /// <summary>
    /// Implicit values start at 0 and don't match MalcolmGroupID. For example, Mixer is 7 here but
    /// 4 in MalcolmGroupID, so the two enums can't be cast into each other.
    /// </summary>
    public enum MalcolmFeaturesID
    {
        THXTruStudioPro,
        MicLineIn,
        ScoutMode,
        SpeakerHeadphone,
        SpeakerModel,
        Headphone,
        Cinematic,
        Mixer,
        Equalizer,
        Karaoke,
        JackSetup,
        EAXReverb,
        AdvanceFeatures,
        SBUpgradePage,
        SBGamingPage,
        THXDemoPage,
        CrystalVoiceDemoPage,
        HWSpkProfile,
        HWMicProfile,
        SBXEqualizer,
        ProductPage,
        Profile,
        HybridProfile
    }

    public enum MalcolmFeaturesListType
    {
        PlaybackFeaturesList,
        RecordingFeaturesList,
        DeviceFeaturesList,
        AllFeaturesList
    }

    /// <summary>
    /// Groups 1 to 18 are consecutive and the microphone groups jump to 101 through 103. The mix of
    /// hex (0x65, 0x67) and decimal (102) literals still forms one run.
    /// </summary>
    public enum MalcolmGroupID
    {
        THXTruStudioPro = 1,
        SpeakerHeadphone = 2,
        SpeakerCalibrator = 3,
        Mixer = 4,
        Equalizer = 5,
        Karaoke = 6,
        Cinematic = 7,
        JackSetup = 8,
        Advance = 9,
        Reserved = 10,
        EAXReverb = 11,
        ScoutMode = 12,
        EffectsProfile = 13,
        DeviceControlPermission = 14,
        Xena2Control = 15,
        Battery = 16,
        DeviceFeature = 17,
        WaveTest = 18,
        MicrophoneLineIn = 0x65,
        MicrophoneLineIn2 = 102,
        MicReverb = 0x67
    }

    public delegate void MalcolmHWProfileStatusChangedEventHandler(object sender, MalcolmHWProfileStatusID AID, bool AUpdateProfileDetailNow);

    /// <summary>
    /// Has the same member names in the same order as MalcolmHybridProfileStatusID, so both use
    /// values 0 to 7 and a numeric cast maps each name to its twin.
    /// </summary>
    public enum MalcolmHWProfileStatusID
    {
        ProfileNameChanged,
        ProfileAvatarChanged,
        ProfileInfoChanged,
        ProfileDetailChanged,
        ProfileSelectedChanged,
        MalcolmFeatureChanged,
        ProfileLoadStarted,
        ProfileLoadCompleted
    }

    public delegate void MalcolmHybridProfileStatusChangedEventHandler(object sender, MalcolmHybridProfileStatusID AID, bool AUpdateProfileDetailNow);

    public enum MalcolmHybridProfileStatusID
    {
        ProfileNameChanged,
        ProfileAvatarChanged,
        ProfileInfoChanged,
        ProfileDetailChanged,
        ProfileSelectedChanged,
        MalcolmFeatureChanged,
        ProfileLoadStarted,
        ProfileLoadCompleted
    }

    public delegate void MalcolmPageChangedNotify();

    /// <summary>
    /// Implicit values run from MORB = 0 to Malcolm = 26. Inserting a member before Malcolm would
    /// move it to 27 and shift every later value.
    /// </summary>
    public enum MalcolmProductID
    {
        MORB,
        Saturn,
        SaturnSBX,
        Mercury,
        SBReconi,
        SBReconiSBX,
        Mars,
        Ironman,
        IronmanSBX,
        SW20,
        Zeta,
        U2,
        Uoke,
        C4,
        ESeries,
        RSeries,
        GSeries,
        Ace,
        U1,
        SBX50,
        Vortex,
        ZxRi,
        Trumpet,
        Apollo8,
        Apollo18,
        Apollo28,
        Malcolm
    }

    /// <summary>
    /// T appears nowhere in the signature, yet each T still yields a separate delegate type. A
    /// handler for one T can't be assigned to another even though the parameters match.
    /// </summary>
    public delegate void MalcolmProfileStatusChangedEventHandler<T>(MalcolmProfileStatusID AID);

    public enum MalcolmProfileStatusID
    {
        ProfileChanged,
        ProfileListChanged
    }

    /// <summary>
    /// ContentXMLList is a reference, so copying this struct gives both copies the same Hashtable.
    /// Edits through either copy are seen by both.
    /// </summary>
    public struct NorvoniaProfileInfo
    {
        public NorvoniaProfileType ProfileType;
        public string ProfileFileName;
        public string DisplayName;
        public Hashtable ContentXMLList;
        public string AvatarFileName;
    }

    public enum NorvoniaProfileType
    {
        ProfileTypeStandard,
        ProfileTypeCustom
    }

    public enum MicrophoneID
    {
        Mic1,
        Mic2
    }

    public enum MiniviewFeaturesId
    {
        THX,
        MicSetting,
        Profile
    }

    public enum MiniviewTHXSetting
    {
        Surround,
        Crystalizer,
        Bass,
        SmartVolume,
        DialogPlus
    }

    /// <summary>
    /// Copying the struct duplicates the IntPtr values, not anything they point to. Both copies
    /// hold the same handle numbers, and clearing one copy's field leaves the other's unchanged.
    /// </summary>
    public struct MixerCtrlData
    {
        public string EndpointID;
        public Meltazo.CTMixerControl MixerSlider;
        public MixerCtrlDataType CtrlDataType;
        public IntPtr CallbackHandle;
        public IntPtr MonitoringHandle;
        public IntPtr VolumeChangeHandle;
        public IntPtr MuteChangeHandle;
    }

    public enum MixerCtrlDataType
    {
        MasterVolumeCtrl,
        OutVolOfAudioInputCtrl,
        None
    }

    public enum Mode_DolbyDigital_DolbyPrologic
    {
        DOLBYDIGITAL_PROLOGIC_CFG_OFF,
        DOLBYDIGITAL_PROLOGIC_CFG_ON,
        DOLBYDIGITAL_PROLOGIC_CFG_AUTO
    }

    /// <summary>
    /// Numbering starts at 1 (FULL = 1, NORMAL = 2, NIGHT = 3), so a zero value has no name.
    /// </summary>
    public enum Mode_DolbyDigital_DynamicRange
    {
        DOLBYDIGITAL_DYNAMICRANGE_MODE_FULL = 1,
        DOLBYDIGITAL_DYNAMICRANGE_MODE_NORMAL,
        DOLBYDIGITAL_DYNAMICRANGE_MODE_NIGHT
    }

    /// <summary>
    /// Takes the session message plus two int arguments and returns an int. The message type is
    /// uint-based, so Unknown passes as 4294967295.
    /// </summary>
    public delegate int PFNCTMFSESSIONPROC(Meltazo.CTMFSESSIONPROCMSG msgCTMFSessionProc, int lParam, int lparamUserData);

    /// <summary>
    /// Each field is a separate enum or uint, not packed bits. A default PinConfig has
    /// DefAssociation 0, which PinAssociation does not name.
    /// </summary>
    public struct PinConfig
    {
        public Meltazo.PinSequence Sequence;
        public Meltazo.PinAssociation DefAssociation;
        public uint Misc;
        public Meltazo.PinColor Color;
        public Meltazo.PinConnType ConnType;
        public Meltazo.PinDefaultDevice DefDevice;
        public Meltazo.PinLocation03 Location1;
        public Meltazo.PinLocation45 Location2;
        public Meltazo.PinConnectivity Connectivity;
    }

    /// <summary>
    /// Only 1 and 15 are named, so any other association value read into this enum prints as a
    /// number.
    /// </summary>
    public enum PinAssociation
    {
        Group = 1,
        Standalone = 15
    }

    /// <summary>
    /// Sixteen members with implicit values 0 to 15, from Unknown to Other.
    /// </summary>
    public enum PinColor
    {
        Unknown,
        Black,
        Grey,
        Blue,
        Green,
        Red,
        Orange,
        Yellow,
        Purple,
        Pink,
        Gold,
        Reserved2,
        Reserved3,
        Reserved4,
        White,
        Other
    }

    /// <summary>
    /// Sixteen implicit values, 0 to 15. Unknown is 0, so a default value reads as Unknown.
    /// </summary>
    public enum PinConnType
    {
        Unknown,
        stmo1of8,
        stmo1of4,
        ATAPIInternal,
        RCA,
        Optical,
        OtherDigital,
        OtherAnalog,
        MultichDIN,
        XLRPro,
        RJ11,
        Combination,
        Other1,
        Other2,
        Other3,
        Other4
    }

    public enum PinConnectivity
    {
        Jack,
        NotPhysical,
        FixedIntegrated,
        JackInternal
    }

    /// <summary>
    /// Sixteen implicit values, 0 to 15, with LineOut at 0 as the default.
    /// </summary>
    public enum PinDefaultDevice
    {
        LineOut,
        Speaker,
        HPOut,
        CD,
        SPDIFOut,
        DigitalOtherOut,
        ModemLineSide,
        ModemHandsetSide,
        LineIn,
        AUX,
        MicIn,
        Telephony,
        SPDIFIn,
        DigitalOtherIn,
        Reserved,
        Other
    }

    /// <summary>
    /// Ten values, 0 to 9. PinLocation45 below has four, 0 to 3, and both default to their first
    /// member.
    /// </summary>
    public enum PinLocation03
    {
        NA,
        Rear,
        Front,
        Left,
        Right,
        Top,
        Bottom,
        RearPanel,
        DriveBay,
        ATAPI
    }

    public enum PinLocation45
    {
        External,
        Internal,
        SeperateChassis,
        Other
    }

    /// <summary>
    /// FrontSpk is 0 and CenterSub 1, then the named values jump to 4, 6 and 15. A sequence value
    /// of 2, 3, 5 or 7 to 14 has no name.
    /// </summary>
    public enum PinSequence
    {
        FrontSpk,
        CenterSub = 1,
        RearSpk = 4,
        SideSpk = 6,
        HP = 15
    }

    public delegate void PitchShiftValueChangedNotify(int ANewValue);

    public enum PolarityTestModeID
    {
        PolarityTestNone,
        PolarityTestFrontPair,
        PolarityTestRearPair,
        PolarityTestFrontRearPair,
        PolarityTestFrontCenter,
        PolarityTestSubwoofer
    }

    public delegate void ProfileAvatarEventHandler(object sender);

    public delegate void RecordingEndpointChangedNotify(string AEndpointID);

    public delegate void SoundCoreCallbackHandler(string AEndpintID, CTSoundCore._stEventInfo AEventInfo);

    public enum SpeakerTestModeID
    {
        SpeakerGeneralTest,
        SpeakerCalibrationTest,
        SpeakerPolarityTest
    }

    /// <summary>
    /// Same pattern as MalcolmProfileStatusChangedEventHandler: T is not in the parameters, but
    /// each T gives its own delegate type.
    /// </summary>
    public delegate void SpeakerTestStatusChangedEventHandler<T>(SpeakerTestStatusID AID);

    public enum SpeakerTestStatusID
    {
        SpeakerTestEnable,
        SpeakerTestDisable,
        SpeakerTestReady,
        SpeakerTestStarted,
        SpeakerTestEnded
    }

    public delegate void SpeakerTestingFunction(bool ASpeakerTestStart);

    public enum THX_DynamX_SVM_MODE
    {
        THX_DynamX_SVM_MODE_NORMAL,
        THX_DynamX_SVM_MODE_LOUD,
        THX_DynamX_SVM_MODE_NIGHT
    }

    /// <summary>
    /// All fields overlay the same four bytes, so setting one rewrites the others. On a
    /// little-endian machine, EffectInt = 1 leaves EffectByte1 = 1 and the other three bytes 0.
    /// EffectFloat then holds those bits read as a float, not 1.0.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct UnionBytesEffect
    {
        [FieldOffset(0)]
        public byte EffectByte1;
        [FieldOffset(1)]
        public byte EffectByte2;
        [FieldOffset(2)]
        public byte EffectByte3;
        [FieldOffset(3)]
        public byte EffectByte4;
        [FieldOffset(0)]
        public float EffectFloat;
        [FieldOffset(0)]
        public int EffectInt;
    }

    /// <summary>
    /// No member is 0, and there is no Flags attribute. A value of 3, with both bits set, has no
    /// name and prints as 3.
    /// </summary>
    public enum ctBatteryStatus
    {
        BatteryStatus_LowBatt = 1,
        BatteryStatus_Charging = 2
    }

    public enum ctMicrophoneConfigType
    {
        MicrophoneConfigType_Vocal = 1,
        MicrophoneConfigType_Instrument = 2
    }

    public enum ctSurroundType
    {
        SurroundType_CMSS3D = 1,
        SurroundType_SimpleSurround = 2
    }

    /// <summary>
    /// Three consecutive values, 0x95 (149), 150 and 0x97 (151), with GlobalModuleEnd one past
    /// PlaybackMgr.
    /// </summary>
    public enum etCommonModule
    {
        eSC_ModuleVIPMgr = 0x95,
        eSC_ModulePlaybackMgr = 150,
        eSC_GlobalModuleEnd = 0x97
    }

    public enum etDirectMode
    {
        eDirectMode_Off,
        eDirectMode_On
    }

    /// <summary>
    /// The values are single bits (1, 2, 4, 8). With no Flags attribute, a combination such as 5
    /// (Front plus SideLeft) prints as the number 5, not as names.
    /// </summary>
    public enum etDuplicateJackLocationInfo
    {
        eDuplicateJack_Front = 1,
        eDuplicateJack_Rear = 2,
        eDuplicateJack_SideLeft = 4,
        eDuplicateJack_SideRight = 8
    }

    public enum etEnumHeadphoneLoadSelect
    {
        eEnumHeadphoneLoadSelect_300Ohms,
        eEnumHeadphoneLoadSelect_600Ohms
    }

    /// <summary>
    /// Values 0 to 2 are contiguous and NeedExpansion jumps to 15, so 3 to 14 have no name.
    /// </summary>
    public enum etHeadphoneExMode
    {
        eHeadphoneExMode_Normal = 0,
        eHeadphoneExMode_Iphone = 1,
        eHeadphoneExMode_Phone = 2,
        eHeadphoneExMode_NeedExpansion = 15
    }

    public enum etHighPowerAmplifier
    {
        eHighPowerAmplifier_Off,
        eHighPowerAmplifier_On
    }

    public enum etLineMicConfig
    {
        eLineMicConfig_Mic,
        eLineMicConfig_Line
    }

    /// <summary>
    /// MultiChannel_Pseudo71 is 2, after StereoDualHP at 1. Inserting a member before it would
    /// renumber it.
    /// </summary>
    public enum etLineOutConfig
    {
        eLineOutConfig_MultiChannel,
        eLineOutConfig_StereoDualHP,
        eLineOutConfig_MultiChannel_Pseudo71
    }
}
