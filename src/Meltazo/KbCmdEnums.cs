/*
 * Defines numeric codes and fixed-layout structures whose MarshalAs and StructLayout attributes
 * set how they are laid out when passed to or read from unmanaged code; nothing here has behavior
 * of its own. Enum member values are the numbers that cross that boundary, so renumbering or
 * reordering implicitly numbered members changes what the other side receives. Several structs
 * hold plain UInt32 or byte fields where a matching enum exists, so callers cast enum members
 * before filling them. Marshaled sizes follow the default interop rules: sequential layout, a
 * 4-byte bool, a char width set by CharSet, and IntPtr fields whose size depends on process
 * bitness.
 */
using System;
using System.Runtime.InteropServices;

namespace Meltazo
{
    public enum etPresetType
    {
        ePresetType_Standard = 0,
        ePresetType_Custom = 1,
    }

    /// <summary>
    /// The unchecked cast is required because converting the constant -1 to uint is otherwise a
    /// compile error; Invalid ends up as 0xFFFFFFFF.
    /// </summary>
    public enum etPresetSpeakerEnhancement : uint
    {
        ePresetSpeakerEnhancement_None = 0,
        ePresetSpeakerEnhancement_StereoHeadphones = 1,
        ePresetSpeakerEnhancement_Invalid = unchecked((uint)(-1)),
    }

    /// <summary>
    /// Values 19 through 99 are unassigned; the second group starts at 100, so Enum.IsDefined is
    /// false for any number in that gap.
    /// </summary>
    public enum etPresetVoiceFX
    {
        ePresetVoiceFX_None = 0,
        ePresetVoiceFX_Neutral = 1,
        ePresetVoiceFX_Female2Male = 2,
        ePresetVoiceFX_Male2Female = 3,
        ePresetVoiceFX_ScrappyKid = 4,
        ePresetVoiceFX_Elderly = 5,
        ePresetVoiceFX_Orc = 6,
        ePresetVoiceFX_Elf = 7,
        ePresetVoiceFX_Dwarf = 8,
        ePresetVoiceFX_AlienBrute = 9,
        ePresetVoiceFX_AlienInfiltrator = 10,
        ePresetVoiceFX_Robot = 11,
        ePresetVoiceFX_Marine = 12,
        ePresetVoiceFX_Emo = 13,
        ePresetVoiceFX_Unstable = 14,
        ePresetVoiceFX_FromUpNorth = 15,
        ePresetVoiceFX_DeepVoice = 16,
        ePresetVoiceFX_Munchkin = 17,
        ePresetVoiceFX_Demon = 18,

        // OEM
        ePresetVoiceFX_OEM_DeepVoice = 100,
        ePresetVoiceFX_OEM_Depressed = 101,
        ePresetVoiceFX_OEM_Distressed = 102,
        ePresetVoiceFX_OEM_Ducky = 103,
        ePresetVoiceFX_OEM_Emotional = 104,
        ePresetVoiceFX_OEM_Excited = 105,
        ePresetVoiceFX_OEM_Femaletomale = 106,
        ePresetVoiceFX_OEM_Kid = 107,
        ePresetVoiceFX_OEM_Maletofemale = 108,
        ePresetVoiceFX_OEM_Munchkin = 109,
        ePresetVoiceFX_OEM_Nasal = 110,
        ePresetVoiceFX_OEM_OldVoice = 111,
        ePresetVoiceFX_OEM_Robot = 112,
        ePresetVoiceFX_OEM_Strangeaccent1 = 113,
        ePresetVoiceFX_OEM_Strangeaccent2 = 114,
        ePresetVoiceFX_OEM_Strangeaccent3 = 115,
        ePresetVoiceFX_OEM_Strangeaccent4 = 116,
        ePresetVoiceFX_OEM_Strangeaccent5 = 117,
    }
    /// <summary>
    /// The numbered presets are offset by one from their names: PresetN has value N + 1, so Preset1
    /// is 2 and Preset10 is 11, with DM1 following at 12.
    /// </summary>
    public enum etPresetMicEQ
    {
        ePresetMicEQ_None = 0,
        ePresetMicEQ_Flat = 1,
        ePresetMicEQ_Preset1 = 2,
        ePresetMicEQ_Preset2 = 3,
        ePresetMicEQ_Preset3 = 4,
        ePresetMicEQ_Preset4 = 5,
        ePresetMicEQ_Preset5 = 6,
        ePresetMicEQ_Preset6 = 7,
        ePresetMicEQ_Preset7 = 8,
        ePresetMicEQ_Preset8 = 9,
        ePresetMicEQ_Preset9 = 10,
        ePresetMicEQ_Preset10 = 11,
        ePresetMicEQ_DM1 = 12,
    }

    /// <summary>
    /// None is 0 while Default is 8, so a zero-initialized field means None, not Default.
    /// </summary>
    public enum etPresetMicReverb
    {
        ePresetMicReverb_None = 0,
        ePresetMicReverb_Auditorium = 1,
        ePresetMicReverb_BallPark = 2,
        ePresetMicReverb_Bathroom = 3,
        ePresetMicReverb_Cathedral = 4,
        ePresetMicReverb_Chapel = 5,
        ePresetMicReverb_Church = 6,
        ePresetMicReverb_ConcertHall = 7,
        ePresetMicReverb_Default = 8,
        ePresetMicReverb_Garage = 9,
        ePresetMicReverb_HauntedCavern = 10,
        ePresetMicReverb_IndoorArena = 11,
        ePresetMicReverb_JazzClub = 12,
        ePresetMicReverb_LivingRoom = 13,
        ePresetMicReverb_OperaHouse = 14,
        ePresetMicReverb_Psychotic = 15,
        ePresetMicReverb_RecordingStudio = 16,
        ePresetMicReverb_SmallRoom = 17,
        ePresetMicReverb_Theater = 18,
        ePresetMicReverb_Underwater = 19,
    }

    public enum etPresetEAX3
    {
        ePresetEAX3_None = 0,
        ePresetEAX3_Amphitheater = 1,
        ePresetEAX3_JazzClub = 2,
        ePresetEAX3_OperaHall = 3,
        ePresetEAX3_OrchestraPit = 4,
        ePresetEAX3_RecitalHall = 5,
        ePresetEAX3_RoyalHall = 6,
        ePresetEAX3_StoneHall = 7,
        ePresetEAX3_Theater = 8,
    }

    public enum etPresetGraphicEQ
    {
        ePresetGraphicEQ_None = 0,
        ePresetGraphicEQ_Flat = 1,
        ePresetGraphicEQ_Acoustic = 2,
        ePresetGraphicEQ_Classical = 3,
        ePresetGraphicEQ_Country = 4,
        ePresetGraphicEQ_Dance = 5,
        ePresetGraphicEQ_Jazz = 6,
        ePresetGraphicEQ_NewAge = 7,
        ePresetGraphicEQ_Pop = 8,
        ePresetGraphicEQ_Rock = 9,
        ePresetGraphicEQ_Vocal = 10,
    }

    /// <summary>
    /// Members 0 through 154 are contiguous with no gaps, so an integer loop from 0 up to the end
    /// marker visits every real parameter exactly once.
    /// </summary>
    public enum etMiscellaneousSingleCommandParamType : uint
    {
        ParamType_AECEnable = 0,
        ParamType_AECReferenceDelay = 1,
        ParamType_AECSystemReferenceDelay = 2,
        ParamType_AECAutoReferenceDelayEnable = 3,
        ParamType_NoiseReductionEnable = 4,
        ParamType_NoiseReductionStrength = 5,
        ParamType_VoiceFocusEnable = 6,
        ParamType_VoiceFocusMicDistance = 7,
        ParamType_VoiceFocusWedgeAngle = 8,
        ParamType_VoiceFocusSourceAngle = 9,
        ParamType_VoiceFXEnable = 10,
        ParamType_VoiceFXFormant1Freq = 11,
        ParamType_VoiceFXFormant2Freq = 12,
        ParamType_VoiceFXFormant3Freq = 13,
        ParamType_VoiceFXPitchModulation = 14,
        ParamType_VoiceFXEnvelopeModulation = 15,
        ParamType_VoiceFXPitchVariability = 16,
        ParamType_VoiceFXQuiverDepth = 17,
        ParamType_VoiceFXContourDepth = 18,
        ParamType_MicEQEnable = 19,
        ParamType_MicEQGain0 = 20,
        ParamType_MicEQGain1 = 21,
        ParamType_MicEQGain2 = 22,
        ParamType_MicEQGain3 = 23,
        ParamType_MicEQGain4 = 24,
        ParamType_MicEQGain5 = 25,
        ParamType_MicEQGain6 = 26,
        ParamType_MicEQGain7 = 27,
        ParamType_MicEQCenterFreq0 = 28,
        ParamType_MicEQCenterFreq1 = 29,
        ParamType_MicEQCenterFreq2 = 30,
        ParamType_MicEQCenterFreq3 = 31,
        ParamType_MicEQCenterFreq4 = 32,
        ParamType_MicEQCenterFreq5 = 33,
        ParamType_MicEQCenterFreq6 = 34,
        ParamType_MicEQCenterFreq7 = 35,
        ParamType_MicEQBandwidth0 = 36,
        ParamType_MicEQBandwidth1 = 37,
        ParamType_MicEQBandwidth2 = 38,
        ParamType_MicEQBandwidth3 = 39,
        ParamType_MicEQBandwidth4 = 40,
        ParamType_MicEQBandwidth5 = 41,
        ParamType_MicEQBandwidth6 = 42,
        ParamType_MicEQBandwidth7 = 43,
        ParamType_MicSVMEnable = 44,
        ParamType_MicSVMStrength = 45,
        ParamType_MicReverbEnable = 46,
        ParamType_MicReverbPreset = 47,
        ParamType_MicReverbLevelMic1 = 48,
        ParamType_MicReverbLevelMic2 = 49,
        ParamType_MicReverbPanMic1 = 50,
        ParamType_MicReverbPanMic2 = 51,
        ParamType_MicReverbEffectSendMic1 = 52,
        ParamType_MicReverbEffectSendMic2 = 53,
        ParamType_DualMicEndFiringEnable = 54,
        ParamType_MonoMicSelect = 55,
        ParamType_MicReverbRoomLevel = 56,
        ParamType_MicReverbRoomHF = 57,
        ParamType_MicReverbRoomLF = 58,
        ParamType_MicReverbDecayTime = 59,
        ParamType_MicReverbHFDecayRatio = 60,
        ParamType_MicReverbLFDecayRatio = 61,
        ParamType_MicReverbReflectLevel = 62,
        ParamType_MicReverbReflectDelay = 63,
        ParamType_MicReverbReverbLevel = 64,
        ParamType_MicReverbReverbDelay = 65,
        ParamType_MicReverbSize = 66,
        ParamType_MicReverbDiffusion = 67,
        ParamType_MicReverbAirAbsorptionHF = 68,
        ParamType_MicReverbDecayTimeScale = 69,
        ParamType_MicReverbDecayHFLimit = 70,
        ParamType_MicReverbReflectLevelScale = 71,
        ParamType_MicReverbReflectDelayScale = 72,
        ParamType_MicReverbReverbScale = 73,
        ParamType_MicReverbReverbDelayScale = 74,
        ParamType_MicReverbHFCutoff = 75,
        ParamType_MicReverbLFCutoff = 76,
        ParamType_MicReverbDetuneRate = 77,
        ParamType_MicReverbDetuneDepth = 78,
        ParamType_MicReverbEchoDepth = 79,
        ParamType_MicReverbEchoRate = 80,
        ParamType_MicReverbDetuneRateScale = 81,
        ParamType_MicReverbEchoRateScale = 82,
        ParamType_MicReverbReflectPanAzimuth = 83,
        ParamType_MicReverbReflectPanDiverge = 84,
        ParamType_MicReverbReverbPanAzimuth = 85,
        ParamType_MicReverbReverbPanDivert = 86,
        ParamType_CMSS3DEnable = 87,
        ParamType_CMSS3DImmersion = 88,
        ParamType_DialogPlusEnable = 89,
        ParamType_DialogPlusStrength = 90,
        ParamType_SVMEnable = 91,
        ParamType_SVMStrength = 92,
        ParamType_SVMMode = 93,
        ParamType_CrystalizerEnable = 94,
        ParamType_CrystalizerLevel = 95,
        ParamType_GraphicEQEnable = 96,
        ParamType_GraphicEQPreampGain = 97,
        ParamType_GraphicEQBand0Gain = 98,
        ParamType_GraphicEQBand1Gain = 99,
        ParamType_GraphicEQBand2Gain = 100,
        ParamType_GraphicEQBand3Gain = 101,
        ParamType_GraphicEQBand4Gain = 102,
        ParamType_GraphicEQBand5Gain = 103,
        ParamType_GraphicEQBand6Gain = 104,
        ParamType_GraphicEQBand7Gain = 105,
        ParamType_GraphicEQBand8Gain = 106,
        ParamType_GraphicEQBand9Gain = 107,
        ParamType_BassManagementEnable = 108,
        ParamType_BassManagementCrossoverFrequency = 109,
        ParamType_XBassCrossoverFrequency = 110,
        ParamType_XBassEnable = 111,
        ParamType_XBassStrength = 112,
        ParamType_BassManagementSpeakerSizeFrontLeftAndFrontRight = 113,
        ParamType_BassManagementSpeakerSizeFrontCenterAndLFE = 114,
        ParamType_BassManagementSpeakerSizeRearLeftAndRearRight = 115,
        ParamType_BassManagementSpeakerSizeSideLeftAndSideRight = 116,
        ParamType_SubWooferBoost = 117,
        ParamType_SpeakerEQEnable = 118,
        ParamType_CalibratorCenterEQEnable = 119,
        ParamType_CalibratorChannelLevelLeft = 120,
        ParamType_CalibratorChannelLevelRight = 121,
        ParamType_CalibratorChannelLevelCenter = 122,
        ParamType_CalibratorChannelLevelSubwoofer = 123,
        ParamType_CalibratorChannelLevelRearLeft = 124,
        ParamType_CalibratorChannelLevelRearRight = 125,
        ParamType_CalibratorChannelLevelSideLeft = 126,
        ParamType_CalibratorChannelLevelSideRight = 127,
        ParamType_CalibratorChannelInverseLeft = 128,
        ParamType_CalibratorChannelInverseRight = 129,
        ParamType_CalibratorChannelInverseCenter = 130,
        ParamType_CalibratorChannelInverseSubwoofer = 131,
        ParamType_CalibratorChannelInverseRearLeft = 132,
        ParamType_CalibratorChannelInverseRearRight = 133,
        ParamType_CalibratorChannelInverseSideLeft = 134,
        ParamType_CalibratorChannelInverseSideRight = 135,
        ParamType_CalibratorChannelDelayLeft = 136,
        ParamType_CalibratorChannelDelayRight = 137,
        ParamType_CalibratorChannelDelayCenter = 138,
        ParamType_CalibratorChannelDelaySubwoofer = 139,
        ParamType_CalibratorChannelDelayRearLeft = 140,
        ParamType_CalibratorChannelDelayRearRight = 141,
        ParamType_CalibratorChannelDelaySideLeft = 142,
        ParamType_CalibratorChannelDelaySideRight = 143,
        ParamType_MasterVolume = 144,
        ParamType_MasterMute = 145,
        ParamType_SpeakerEQBypassGain = 146,
        ParamType_CalibratorHeadroom = 147,
        ParamType_SpeakerConfiguration = 148,
        ParamType_LineNoiseReductionEnable = 149,
        ParamType_DolbyDigitalDecoderDynamicRange = 150,
        ParamType_OptionalSpeakerConfig = 151,

        ParamType_SVMPlusMode = 152,
        ParamType_CMSS3DMode = 153,
        ParamType_GraphicEQMode = 154,

        /// <summary>
        /// Equals the count of real parameter types (155 entries numbered 0–154), so it works as an
        /// exclusive upper bound rather than as a parameter.
        /// </summary>
        ParamType_ReservedAsMarkerForEndOfParamType = 155,
        /// <summary>
        /// Sits far outside the contiguous range, so range checks against the end marker reject it
        /// as well.
        /// </summary>
        ParamType_Unknown = 0xFFFFFFFF,
    }

    /// <summary>
    /// NotApplicable, Playback and Mic1 all share 0, so the value alone cannot tell them apart,
    /// ToString may return any of the three names, and a switch with two of them as separate case
    /// labels fails to compile.
    /// </summary>
    public enum etMiscellaneousSingleCommandSourceID : uint
    {
        SourceID_NotApplicable = 0,
        SourceID_Playback = 0,
        SourceID_Mic1 = 0,
        SourceID_Mic2 = 1,

        SourceID_Unknown = 0xFFFFFFFF,
    }

    /// <summary>
    /// Three 4-byte fields give a 12-byte layout; paramType and paramSrcID are raw UInt32, so enum
    /// members from the two enums above are cast to uint when filled.
    /// </summary>
    public struct stMiscellaneousSingleCommand
    {
        public UInt32 paramType;
        public UInt32 paramSrcID;
        public float flValue;
    }

    /// <summary>
    /// The struct carries only a count and an address, not the elements; the memory behind the
    /// IntPtr is allocated and released elsewhere and must stay valid for as long as the other side
    /// reads it. Layout is 12 bytes in a 32-bit process and 16 in a 64-bit one.
    /// </summary>
    public struct stMiscellaneousMultipleCommands
    {
        public UInt32 dwReserved;
        public UInt32 dwCount;
        public IntPtr ptMiscellaneousSingleCommandArray;
    }

    /// <summary>
    /// Values 0–18 match the same-named entries in etMiscellaneousSingleCommandParamType, and 44/45
    /// match MicSVMEnable/MicSVMStrength there, so a numeric cast between the enums keeps those
    /// meanings; numbers 19–43 are not defined here.
    /// </summary>
    public enum etModuleCommandVIP
    {
        eSC_ModVIPMgr_AECEnable = 0,
        eSC_ModVIPMgr_AECRefDelayMs = 1,
        eSC_ModVIPMgr_AECSysRefDelayMs = 2,
        eSC_ModVIPMgr_AECAutoRefDelayEnable = 3,
        eSC_ModVIPMgr_NoiseRedEnable = 4,
        eSC_ModVIPMgr_NoiseRedStrength = 5,
        eSC_ModVIPMgr_MicBeamPlusEnable = 6,
        eSC_ModVIPMgr_MicBeamPlusMicDistance = 7,
        eSC_ModVIPMgr_MicBeamPlusWedgeAngle = 8,
        eSC_ModVIPMgr_MicBeamPlusSourceAngle = 9,
        eSC_ModVIPMgr_VoiceFXEnable = 10,
        eSC_ModVIPMgr_VoiceFXFormant1Freq = 11,
        eSC_ModVIPMgr_VoiceFXFormant2Freq = 12,
        eSC_ModVIPMgr_VoiceFXFormant3Freq = 13,
        eSC_ModVIPMgr_VoiceFXPitchMod = 14,
        eSC_ModVIPMgr_VoiceFXEnvelopeMod = 15,
        eSC_ModVIPMgr_VoiceFXPitchVar = 16,
        eSC_ModVIPMgr_VoiceFXQuiverDepth = 17,
        eSC_ModVIPMgr_VoiceFXContourDepth = 18,
        eSC_ModVIPMgr_SVMEnable = 44,
        eSC_ModVIPMgr_SVMStrength = 45,

        /// <summary>
        /// 255 has no counterpart in the parameter-type enum, so it cannot be converted by a plain
        /// cast.
        /// </summary>
        eSC_ModVIPMgr_VoiceFXPreset = 255,
    };

    /// <summary>
    /// Each value here equals its same-named parameter-type value minus 87: for example
    /// GraphicEQBand3Gain is 101 there and 101 − 87 = 14 here, and XBassStrength is 112 − 87 = 25.
    /// </summary>
    public enum etModuleCommandPlay
    {
        eSC_ModPlayMgr_CMSS3DEnable = 0,
        eSC_ModPlayMgr_CMSS3DImmersion = 1,
        eSC_ModPlayMgr_DialogPlusEnable = 2,
        eSC_ModPlayMgr_DialogPlusStrength = 3,
        eSC_ModPlayMgr_SVMEnable = 4,
        eSC_ModPlayMgr_SVMStrength = 5,
        eSC_ModPlayMgr_SVMMode = 6,
        eSC_ModPlayMgr_CrystalizerEnable = 7,
        eSC_ModPlayMgr_CrystalizerLevel = 8,
        eSC_ModPlayMgr_GraphicEQEnable = 9,
        eSC_ModPlayMgr_GraphicEQPreampGain = 10,
        eSC_ModPlayMgr_GraphicEQBand0Gain = 11,
        eSC_ModPlayMgr_GraphicEQBand1Gain = 12,
        eSC_ModPlayMgr_GraphicEQBand2Gain = 13,
        eSC_ModPlayMgr_GraphicEQBand3Gain = 14,
        eSC_ModPlayMgr_GraphicEQBand4Gain = 15,
        eSC_ModPlayMgr_GraphicEQBand5Gain = 16,
        eSC_ModPlayMgr_GraphicEQBand6Gain = 17,
        eSC_ModPlayMgr_GraphicEQBand7Gain = 18,
        eSC_ModPlayMgr_GraphicEQBand8Gain = 19,
        eSC_ModPlayMgr_GraphicEQBand9Gain = 20,
        eSC_ModPlayMgr_BassMgtEnable = 21,
        eSC_ModPlayMgr_BassMgtCrossoverFreq = 22,
        eSC_ModPlayMgr_XBassCrossoverFreq = 23,
        eSC_ModPlayMgr_XBassEnable = 24,
        eSC_ModPlayMgr_XBassStrength = 25,

        /// <summary>
        /// 255 lies outside the 0–25 run, so the minus-87 relation does not hold for it.
        /// </summary>
        eSC_ModPlayMgr_GraphicEQPreset = 255,
    };

    /// <summary>
    /// The byte base type matches the byte bControl field below; Start gets 1 implicitly from
    /// following Stop.
    /// </summary>
    public enum etSpeakerWhiteNoiseTestControls_Playback : byte
    {
        SetWhiteNoise_ControlPlayStop = 0,
        SetWhiteNoise_ControlPlayStart,
    };

    /// <summary>
    /// Each member is a single bit, so channels combine with bitwise OR: front left plus front
    /// right is 0x3 and all six is 0x3F. Without a Flags attribute, ToString prints a combined
    /// value as a plain number.
    /// </summary>
    public enum etSpeakerWhiteNoiseTestControls_ChannelMask : UInt32
    {
        SetWhiteNoise_ChannelMaskFrontLeft = 0x1,
        SetWhiteNoise_ChannelMaskFrontRight = 0x2,
        SetWhiteNoise_ChannelMaskFrontCentre = 0x4,
        SetWhiteNoise_ChannelMaskSubwoofer = 0x8,
        SetWhiteNoise_ChannelMaskRearLeft = 0x10,
        SetWhiteNoise_ChannelMaskRearRight = 0x20,
    };

    /// <summary>
    /// Implicit numbering gives Cinema 0 and Music 1.
    /// </summary>
    public enum etNeoPCMode
    {
        eNeoPCMode_Cinema,
        eNeoPCMode_Music,
    }

    /// <summary>
    /// Each bool marshals as a 4-byte value by default, so this marshals to six 4-byte fields, 24
    /// bytes, even though its managed size is smaller.
    /// </summary>
    public struct stProfileInfo
    {
        public UInt32 ProfileIndex;
        public UInt32 ProfileMainID;
        public UInt32 ProfileSubID;
        public bool IsDefault;
        public bool IsCustomizable;
        public bool IsAutoSave;
    };

    /// <summary>
    /// Three Int32 fields marshal to 12 bytes in this order; nothing here checks that MinLevel is
    /// at most MaxLevel or that StepSize is nonzero, so any code dividing by StepSize has to handle
    /// zero.
    /// </summary>
    public struct stBatteryInfo
    {
        public int MaxLevel;
        public int MinLevel;
        public int StepSize;
    };

    /// <summary>
    /// A UInt32 followed by one byte gives 8 bytes with three bytes of trailing padding; every
    /// etProfileAvatarID value (0–20) fits in the byte, so casting one in loses nothing.
    /// </summary>
    public struct stProfileAvatarID
    {
        public UInt32 index;
        public byte AvatarID;
    }

    /// <summary>
    /// Values come in runs of four: 1–4, 5–8, 9–12 and 13–16 follow the sub-index enums below, so
    /// for those groups the avatar equals 4 × groupPosition + subIndex, e.g. Music VocalPurity is 4
    /// + 2 = 6.
    /// </summary>
    public enum etProfileAvatarID
    {
        AvatarIDUndefined = 0,
        AvatarIDMovieDynamicBoost = 1,
        AvatarIDMovieNightMode = 2,
        AvatarIDMovieLoudMode = 3,
        AvatarIDMovieClearDialog = 4,
        AvatarIDMusicWarmSound = 5,
        AvatarIDMusicVocalPurity = 6,
        AvatarIDMusicExplosiveBass = 7,
        AvatarIDMusicSmartVolume = 8,
        AvatarIDGamingScoutMode = 9,
        AvatarIDGamingCinematicAction = 10,
        AvatarIDGamingStadiumSurround = 11,
        AvatarIDGamingClearComms = 12,
        AvatarIDCommunicationGroupChat = 13,
        AvatarIDCommunicationVoiceFocus = 14,
        AvatarIDCommunicationVoiceRecognition = 15,
        AvatarIDCommunicationVoiceFX = 16,
        /// <summary>
        /// The device-profile run is ordered ActionAndAdventure, DrivingSimulation,
        /// FirstPersonShooter, RealTimeStrategy, unlike etProfileCategory where RealTimeStrategy
        /// (6) comes before FirstPersonShooter (7), so no fixed offset maps one onto the other.
        /// </summary>
        AvatarIDDeviceProfileActionAndAdventure = 17,
        AvatarIDDeviceProfileDrivingSimulation = 18,
        AvatarIDDeviceProfileFirstPersonShooter = 19,
        AvatarIDDeviceProfileRealTimeStrategy = 20

    };
    /// <summary>
    /// With CharSet.Unicode each char marshals as two bytes: 4 + 4 + 32×2 + 260×2 = 592 bytes. The
    /// char arrays must hold at least SizeConst elements when marshaled out, and new
    /// string(deviceId) keeps any trailing '\0' chars.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct stVIPInputSourceInfo
    {
        public Int32 index;
        public etVIPInputSource source;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] DeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public char[] deviceId;
    };

    /// <summary>
    /// Marshals as 8 bytes of IDs plus 257 two-byte chars (514 bytes), rounded up to 4-byte
    /// alignment: 524 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct stBluetoothDeviceInfo
    {
        public UInt32 VendorID;
        public UInt32 ProductID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 257)]
        public char[] BluetoothBroadcastName;
    };

    /// <summary>
    /// Values 8–64 are unassigned; the last three categories start at 65, so a category cannot be
    /// used directly as an array index.
    /// </summary>
    public enum etProfileCategory : uint
    {
        Movie = 1,
        Music = 2,
        Gaming = 3,
        DeviceProfile_ActionAndAdventure = 4, //ActionAndAdventure 
        DeviceProfile_DrivingSimulation = 5, //DrivingSimulation 
        DeviceProfile_RealTimeStrategy = 6, //RealTimeStrategy 
        DeviceProfile_FirstPersonShooter = 7, //FirstPersonShooter 
        Communication = 65,
        Karaoke = 66,
        Device = 67 // Device 
    };
    /// <summary>
    /// Each sub-category enum reserves 0 for Undefined and numbers the real entries 1–4.
    /// </summary>
    public enum etProfileMovieIndex : uint
    {
        MovieSubCategoryUndefined = 0,
        MovieSubCategoryDynamicBoost = 1,
        MovieSubCategoryNightMode = 2,
        MovieSubCategoryLoudMode = 3,
        MovieSubCategoryClearDialog = 4,
    };
    public enum etProfileMusicIndex : uint
    {
        MusicSubCategoryUndefined = 0,
        MusicSubCategoryWarmSound = 1,
        MusicSubCategoryVocalPurity = 2,
        MusicSubCategoryExplosiveBass = 3,
        MusicSubCategorySmartVolume = 4,
    };
    public enum etProfileGameIndex : uint
    {
        GamingSubCategoryUndefined = 0,
        GamingSubCategoryScoutMode = 1,
        GamingSubCategoryCinematicAction = 2,
        GamingSubCategoryStadiumSurround = 3,
        GamingSubCategoryClearComms = 4,
    };
    public enum etProfileCommIndex : uint
    {
        CommunicationSubCategoryUndefined = 0,
        CommunicationSubCategoryGroupChat = 1,
        CommunicationSubCategoryVoiceFocus = 2,
        CommunicationSubCategoryVoiceRecognition = 3,
        CommunicationSubCategoryVoiceFX = 4,
    };
    public enum etProfileKaraokeIndex : uint
    {
        KaraokeSubCategoryUndefined = 0,
        KaraokeSubCategorySing = 1,
        KaraokeSubCategoryChat = 2,
        KaraokeSubCategoryBroadcast = 3,
        KaraokeSubCategoryRecording = 4,
    };
    
    /// <summary>
    /// The enum field marshals as 4 bytes, so the layout is 4 + 4 + 64 = 72 bytes; presetName is
    /// raw bytes, so its text encoding is decided by the code that fills or reads it.
    /// </summary>
    public struct stPresetInfo
    {
        public etPresetType presetType;
        public Int32 presetId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] presetName;
    };

    public struct stSavePresetData
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] presetName;
    }

    /// <summary>
    /// presetId is UInt32 here but Int32 in stPresetInfo, so moving an id between them needs a
    /// cast.
    /// </summary>
    public struct stPresetData
    {
        public UInt32 presetId;
    };

    /// <summary>
    /// The nested struct is laid out inline, giving 4 + 72 = 76 bytes.
    /// </summary>
    public struct stEnumPresetData
    {
        public Int32 index;
        public stPresetInfo presetInfo;
    };

    public struct stEnumDeviceConfigurationData
    {
        public Int32 index;
        public uint jackUsageConfig;
    };

    /// <summary>
    /// Off is 0 and On is 1, so the value maps directly to a 0/1 flag; the same holds for the next
    /// two enums.
    /// </summary>
    public enum etSPDIFInPassThrough
    {
        eSPDIFInPassThrough_Off,
        eSPDIFInPassThrough_On,
    };

    public enum etSPDIFOutPassThrough
    {
        eSPDIFOutPassThrough_Off,
        eSPDIFOutPassThrough_On,
    };

    public enum etStereoDirectMode
    {
        eStereoDirectMode_Off,
        eStereoDirectMode_On,
    };

    /// <summary>
    /// Implicit numbering gives 0, 1, 2, 3 for the first four; FrontPanel_Speakers and
    /// FrontPanel_Speaker are then set to 1, the same as BackPanel_CenterLFE, and HFSpeaker to 4.
    /// These three names share one value, so ToString and switch statements cannot distinguish
    /// them.
    /// </summary>
    public enum etMultiplexOutputs
    {
        eMultiplexOutput_FrontPanel_Headphone,
        eMultiplexOutput_BackPanel_CenterLFE,
        eMultiplexOutput_Headphone,
        eMultiplexOutput_MicIn,
        eMultiplexOutput_FrontPanel_Speakers = 1,
        eMultiplexOutput_FrontPanel_Speaker = 1,
        eMultiplexOutput_HFSpeaker = 4,
    };

    /// <summary>
    /// All members are implicitly numbered 0–7, so INVALID is 7, and inserting a member before it
    /// shifts INVALID and every later value.
    /// </summary>
    public enum etMultiplexInputs
    {
        eMultiplexInputs_BackPanel_Mic1,
        eMultiplexInputs_FrontPanel_Aux,
        eMultiplexInputs_FrontPanel_Microphone,
        eMultiplexInputs_BackPanel_LineIn1,
        eMultiplexInputs_MicIn,
        eMultiplexInputs_LineIn,
        eMultiplexInputs_Aux,
        eMultiplexInputs_INVALID,
    };

    /// <summary>
    /// Mic entries are 1 and 2 here but 0 and 1 in etMiscellaneousSingleCommandSourceID, so a plain
    /// cast between the two enums is off by one.
    /// </summary>
    public enum etVIPInputSource
    {
        eVIPInputSource_None,
        eVIPInputSource_LineMic1,
        eVIPInputSource_LineMic2,
    };

    /// <summary>
    /// The bool marshals as 4 bytes, so the layout is 8 bytes.
    /// </summary>
    public struct stActiveProfile
    {
        public UInt32 ProfileIndex;
        public bool IsDirty;
    }

    /// <summary>
    /// No CharSet is given, so the default Ansi applies and each char in DeviceName marshals as one
    /// byte: 12 + 64 + 4 = 80 bytes.
    /// </summary>
    internal struct stJackInfo
    {
        public uint jack;
        public uint jackCaps;
        public uint jackConfig;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] DeviceName;
        public uint jackConfigEx;
    }

    /// <summary>
    /// Again no CharSet, so ProfileName marshals as 30 one-byte chars; 4 + 30 rounds up to 36
    /// bytes.
    /// </summary>
    public struct stProfileName
    {
        public UInt32 index;
        [MarshalAs(UnmanagedType.ByValArray,SizeConst = 30)]
        public char[] ProfileName;
    };

    /// <summary>
    /// Layout is two bytes, four raw value bytes at offsets 2–5, two padding bytes, then ParamType
    /// at offset 8, 12 bytes in all. Turning ParamValue into a number with BitConverter uses the
    /// machine's byte order.
    /// </summary>
    public struct stEffectsParamDetail
    {
        public byte ProfileEffectID;
        public byte ProfileEffectParamID;
        [MarshalAs(UnmanagedType.ByValArray,SizeConst = 4)]
        public byte[] ParamValue;
        public UInt32 ParamType;
    };

    /// <summary>
    /// When the pointer addresses consecutive stEffectsParamDetail entries, entry i starts at i ×
    /// 12 bytes. As with the command list, the struct is 12 bytes in a 32-bit process and 16 in a
    /// 64-bit one.
    /// </summary>
    public struct stProfileEffectsDetail
    {
        public UInt32 ProfileIndex;
        public UInt32 NumEffectsParam;
        public IntPtr EffectsParamDetail;
    };

    /// <summary>
    /// bIsValid and ProfileEfx share the four bytes at offset 4, so writing either one overwrites
    /// the other; the struct is 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct stProfileEfxParamData
    {
        [FieldOffset(0)]
        public Int32 index;
        [FieldOffset(4)]
        public bool bIsValid;
        [FieldOffset(4)]
        public UInt32 ProfileEfx;
    };

    /// <summary>
    /// Sequential layout puts bControl at 0, three padding bytes, dwChannelMask at 4 and
    /// usDurationInSeconds at 8, padded to 12 bytes; bControl takes the byte-based playback enum
    /// and dwChannelMask an OR of channel bits.
    /// </summary>
    public struct stSpeakerWhiteNoiseTestControls
    {
        public byte bControl;
        public UInt32 dwChannelMask;
        public UInt16 usDurationInSeconds;
    }
}
