// Stand-in for the declarations of the sound card driver's sound-core type library (CTSoundCore):
// the interfaces, enums and structs the program uses, as a type-library import gives them.
using System;
using System.Runtime.InteropServices;

namespace CTSoundCore
{
    /// <summary>
    /// ISoundCore, IEventNotify and ICallback are declared here as plain interfaces. The interfaces
    /// a type-library import generates carry ComImport and Guid attributes, and these have neither.
    /// </summary>
    public interface ISoundCore
    {
        void BindHardware(ref _stHardwareInfo pHardwareInfo);
        void EnumContexts(uint dwIndex, ref _stContextInfo pContextInfo);
        void GetContext(ref _etContext pContextId);
        void SetContext(_etContext contextId, _etRestoreState restoreState);
        void GetContextInfo(_etContext contextId, ref _stContextInfo pContextInfo);
        void EnumFeatures(_etContext contextId, uint dwIndex, ref _stFeatureInfo pFeatureInfo);
        void EnumParams(_etContext contextId, uint dwIndex, _etFeature featureId, ref _stParamInfo pParamInfo);
        void GetParamInfo(_stParam param, ref _stParamInfo pParamInfo);
        void GetParamValue(_stParam param, ref _stParamValue pParamValue);
        void SetParamValue(_stParam param, _stParamValue paramValue);
        void GetParamValueEx_unsafe(_stParam param, ref _PARAM_DATA pParamData);
        void SetParamValueEx_unsafe(_stParam param, ref _PARAM_DATA pParamData);
    }

    public interface IEventNotify
    {
        void RegisterEventCallback(uint dwEventMask, ICallback pCallback);
        void UnregisterEventCallback();
    }

    public interface ICallback
    {
        void EventCallback(_stEventInfo eventInfo);
    }

    public enum _etContext
    {
        ETCONTEXT_INVALID = 0,
        ETCONTEXT_STEREO = 1,
    }

    public enum _etRestoreState
    {
        ETRESTORESTATE_DEFAULT = 0,
        ETRESTORESTATE_FACTORY = 1,
    }

    public enum _etHardwareInfoType
    {
        ETHARDWAREINFOTYPE_ENDPOINTID = 0,
    }

    [Flags]
    public enum _etEventMask
    {
        etEventMask_ParamChanged = 0x01,
        etEventMask_ContextChanged = 0x02,
        etEventMask_RequeryFeatureSupport = 0x04,
        etEventMask_DeviceReset = 0x08,
        etEventMask_DspMbrGroupChanged = 0x10,
        etEventMask_RequiredRefresh = 0x20,
        etEventMask_AlgorithmApplied = 0x40,
        SNDC_EVENT_EXTERNAL = 0x80,
    }

    public enum _etParamType
    {
        ETPARAM_TYPE_BOOLEAN = 0,
        ETPARAM_TYPE_DWORD = 1,
        ETPARAM_TYPE_FLOAT = 2,
        ETPARAM_TYPE_DATA = 3,
    }

    public enum _etFeature
    {
        ETFEATURE_INVALID = 0,
        ETFEATURE_EFX_MASTER_CONTROL = 1,
        ETFEATURE_PROCESSING_3DENGINE = 2,
        ETFEATURE_PROCESSING_SIMPLESURROUND = 3,
        ETFEATURE_SPKHP_SURROUND_TYPE = 4,
        ETFEATURE_PROCESSING_CRYSTALIZER = 5,
        ETFEATURE_PROCESSING_BASSENHANCEMENT = 6,
        ETFEATURE_PROCESSING_DIALOGPLUS = 7,
        ETFEATURE_PROCESSING_SMARTVOLUME = 8,
        ETFEATURE_PROCESSING_SPEAKERENHANCEMENT = 9,
        ETFEATURE_PROCESSING_BASSMANAGEMENT = 10,
        ETFEATURE_SPKHP_PROCESSING_CONTROL = 11,
        ETFEATURE_PROCESSING_SPEAKERCALIBRATOR = 12,
        ETFEATURE_PROCESSING_PARAM_EQUALIZER = 13,
        ETFEATURE_PROCESSING_PITCHSHIFT = 14,
        ETFEATURE_PROCESSING_DDLIVEPC = 15,
        ETFEATURE_PROCESSING_INTERACTIVEPC = 16,
        ETFEATURE_PROCESSING_DOLBYDIGITAL = 17,
        ETFEATURE_PROCESSING_DOLBYTRUEHD = 18,
        ETFEATURE_PROCESSING_DTS = 19,
        ETFEATURE_PROCESSING_EAXENVIRONMENT = 20,
        ETFEATURE_PROCESSING_EXBASSCONTROL = 21,
        ETFEATURE_PROCESSING_SYSTEM_REVERB = 22,
        ETFEATURE_PROCESSING_VIP_VOICEFX = 23,
        ETFEATURE_PROCESSING_VIP_VOICEFX2 = 24,
        ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME = 25,
        ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME2 = 26,
        ETFEATURE_PROCESSING_VIP_MICEQ = 27,
        ETFEATURE_PROCESSING_VIP_MICEQ2 = 28,
        ETFEATURE_PROCESSING_VIP_NOISEREDUCTION = 29,
        ETFEATURE_PROCESSING_VIP_AEC = 30,
        ETFEATURE_PROCESSING_VIP_MICARRAY = 31,
        ETFEATURE_PROCESSING_VIP_SILENCER = 32,
        ETFEATURE_PROCESSING_REVERB = 33,
        ETFEATURE_PROCESSING_REVERIB2 = 34,
        ETFEATURE_PROCESSING_WAVETEST = 0x70000200,
        ETFEATURE_MALCOLM_CONTROL = 36,
        ETFEATURE_MALCOLM_EFFECTS_PROFILE = 37,
        ETFEATURE_SPKHP_HW_PROFILE_CONTROL = 38,
        ETFEATURE_DIRECTMONITOR_CONTROL = 39,
        ETFEATURE_MICROPHONE_CONTROL = 40,
        ETFEATURE_DEVICE_CONTROL_PERMISSION = 0x01000001,
        ETFEATURE_DEVICE_CONTROL_EXTENSION = 0x01000002,
        ETFEATURE_DEVICE_CONTROL_BLUETOOTH = 0x01000003,
        ETFEATURE_DIRECTAUDIO_LED_CONTROL = 0x01000004,
        ETFEATURE_DIRECTAUDIO_SIREN_CONTROL = 0x01000005,
        ETFEATURE_DIRECTAUDIO_MISCELLANEOUS = 0x01000006,
        ETFEATURE_PROCESSING_VIP_MICROPHONE_CONTROL = 0x01000007,
        ETFEATURE_DIRECTAUDIO_XENA2_CONTROL = 0x01000008,
        ETFEATURE_DIRECTAUDIO_BATTERY_STATUS = 0x01000009,
        ETFEATURE_DIRECTAUDIO_ANC_CONTROL = 0x0100000A,
        SoftwareVersionon = 0x010000FF,

        // The same features under the names the pages use
        Feature_THX_Surround = ETFEATURE_PROCESSING_3DENGINE,
        SCF_SBeamSurround = ETFEATURE_PROCESSING_3DENGINE,
        THX_SURROUND = ETFEATURE_PROCESSING_3DENGINE,
        CMSS3D_HEADPHONE_EXTERNAL = ETFEATURE_PROCESSING_3DENGINE,
        Feature_THX_SimpleSurround = ETFEATURE_PROCESSING_SIMPLESURROUND,
        SIMPLE_SURROUND = ETFEATURE_PROCESSING_SIMPLESURROUND,
        Feature_THX_Crystalizer = ETFEATURE_PROCESSING_CRYSTALIZER,
        SCF_SBeamCrystal = ETFEATURE_PROCESSING_CRYSTALIZER,
        THX_CRYSTAL = ETFEATURE_PROCESSING_CRYSTALIZER,
        Feature_THX_Bass = ETFEATURE_PROCESSING_BASSENHANCEMENT,
        SCF_SBeamBass = ETFEATURE_PROCESSING_BASSENHANCEMENT,
        THX_BASS = ETFEATURE_PROCESSING_BASSENHANCEMENT,
        Feature_THX_DialogPlus = ETFEATURE_PROCESSING_DIALOGPLUS,
        SCF_SBeamDialogPlus = ETFEATURE_PROCESSING_DIALOGPLUS,
        THX_DIALOGPLUS = ETFEATURE_PROCESSING_DIALOGPLUS,
        Feature_THX_SmartVolume = ETFEATURE_PROCESSING_SMARTVOLUME,
        SCF_SBeamSmartVolume = ETFEATURE_PROCESSING_SMARTVOLUME,
        THX_SMARTVOLUME = ETFEATURE_PROCESSING_SMARTVOLUME,
        Feature_SubwooferManagement = ETFEATURE_PROCESSING_BASSMANAGEMENT,
        Feature_Equalizer = ETFEATURE_PROCESSING_PARAM_EQUALIZER,
        SCF_SBeamEqualizer = ETFEATURE_PROCESSING_PARAM_EQUALIZER,
        EQ = ETFEATURE_PROCESSING_PARAM_EQUALIZER,
        ET_XFi_Encoder_DD_Audio_Format_FID = ETFEATURE_PROCESSING_DDLIVEPC,
        Feature_CinemaEffects = ETFEATURE_PROCESSING_DOLBYDIGITAL,
        Feature_EAXReverb = ETFEATURE_PROCESSING_EAXENVIRONMENT,
        Feature_EAX3 = ETFEATURE_PROCESSING_EXBASSCONTROL,
        Feature_VIP_VoiceFX = ETFEATURE_PROCESSING_VIP_VOICEFX,
        SCF_MicInputEffect = ETFEATURE_PROCESSING_VIP_VOICEFX,
        MIC_VOICE_FX = ETFEATURE_PROCESSING_VIP_VOICEFX,
        Feature_VIP_SmartVolume = ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME,
        SCF_MicInputEffect_SmartVolumeControl = ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME,
        MIC_SMARTVOLUME = ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME,
        Feature_VIP_MicEQ = ETFEATURE_PROCESSING_VIP_MICEQ,
        Feature_VIP_NoiseReduction = ETFEATURE_PROCESSING_VIP_NOISEREDUCTION,
        SCF_MicInputEffect_NoiseSuppression = ETFEATURE_PROCESSING_VIP_NOISEREDUCTION,
        MIC_ADVANCE_NOISE = ETFEATURE_PROCESSING_VIP_NOISEREDUCTION,
        etFeatureNoiseReduction = ETFEATURE_PROCESSING_VIP_NOISEREDUCTION,
        Feature_VIP_AEC = ETFEATURE_PROCESSING_VIP_AEC,
        SCF_MicInputEffect_EchoCancellation = ETFEATURE_PROCESSING_VIP_AEC,
        MIC_SBXECHO = ETFEATURE_PROCESSING_VIP_AEC,
        etFeatureEcho = ETFEATURE_PROCESSING_VIP_AEC,
        Feature_VIP_VoiceFcs = ETFEATURE_PROCESSING_VIP_MICARRAY,
        SCF_MicInputEffect_ClarityEnhancement = ETFEATURE_PROCESSING_VIP_MICARRAY,
        MIC_WHISPER_MODE = ETFEATURE_PROCESSING_VIP_MICARRAY,
        etFeatureFocus = ETFEATURE_PROCESSING_VIP_MICARRAY,
        SCF_SBeamHardwareProfile = ETFEATURE_MALCOLM_EFFECTS_PROFILE,
        SBX_BASIC = ETFEATURE_MALCOLM_EFFECTS_PROFILE,
        Mixer_DirectMonitor = ETFEATURE_DIRECTMONITOR_CONTROL,
        MicrophoneConfig = ETFEATURE_MICROPHONE_CONTROL,
    }

    public enum _etParam { ETPARAM_INVALID = -1 }

    public enum _etParamEfxMasterControl { ETPARAM_EFX_ON_OFF, ETPARAM_EFX_SCOUT_ON_OFF, ETPARAM_EFX_MIC_ON_OFF, ETPARAM_EFX_SBX_ON_OFF }
    public enum _etParamCMSS3D { ETPARAM_3DENGINE_ENABLE, ETPARAM_3DENGINE_VALUE }
    public enum _etParamSimpleSurround { ETPARAM_SIMPLESURROUND_ENABLE, ETPARAM_SIMPLESURROUND_VALUE }
    public enum _etParamSurroundType { ETPARAM_SURROUND_TYPE_ACTIVE }
    public enum _etParamCrystalizer { ETPARAM_CRYSTALIZER_ENABLE, ETPARAM_CRYSTALIZER_VALUE }
    public enum _etParamXBass { ETPARAM_XBASS_ENABLE, ETPARAM_XBASS_VALUE, ETPARAM_XBASS_FREQUENCY }
    public enum _etParamDialogPlus { ETPARAM_DIALOGPLUS_ENABLE, ETPARAM_DIALOGPLUS_VALUE }
    public enum _etParamSmartVolume { ETPARAM_SMARTVOLUME_ENABLE, ETPARAM_SMARTVOLUME_VALUE, ETPARAM_SMARTVOLUME_MODE }
    public enum _etParamSpeakerEnhancement { ETPARAM_SPKHP_SE, ETPARAM_SPKHP_ENUM_SEPRESET, ETPARAM_SPKHP_SEPRESET }
    public enum _etParamBassManagement { ETPARAM_BASSMGR_ENABLE, ETPARAM_BASSMGR_CROSSOVER_FREQUENCY, ETPARAM_BASSMGR_SUB_WOOFER_BOOST }
    public enum _etParamPitchShift { ETPARAM_PITCH_SHIFT_PITCH_SEMITONE }
    public enum _etParamDDLive { ETPARAM_DDLIVEPC_ENABLE }
    public enum _etParamDTSInteractive { ETPARAM_INTERACTIVEPC_ENABLE, ETPARAM_INTERACTIVEPC_NEOPC_ENABLE, ETPARAM_INTERACTIVEPC_NEOPC_MODE, ETPARAM_INTERACTIVEPC_NEOPC_LEVEL }
    public enum _etParamDolbyDigital { ETPARAM_DD_DRC_MODE, ETPARAM_DD_DPL_MODE, ETPARAM_DD_DDEX_MODE }
    public enum _etParamEAXEnvironment { ETPARAM_EAXENVIRONMENT_ENABLE, ETPARAM_EAXENVIRONMENT_VALUE }
    public enum _etParamEAX3 { ETPARAM_EAX3_ENUM_PRESET, ETPARAM_EAX3_ACTIVE_PRESET }
    public enum _etParamVIP_VoiceFX { ETPARAM_VIP_VOICEFZ_ENABLE, ETPARAM_VIP_VOICEFZ_ENUM_PRESET, ETPARAM_VIP_VOICEFZ_ACTIVE_PRESET, ETPARAM_VIP_VOICEFZ_SAVE_PRESET, ETPARAM_VIP_VOICEFZ_REMOVE_PRESET }
    public enum _etParamVIP_MicSmartVolume { ETPARAM_VIP_MICSMARTVOLUME_ENABLE, ETPARAM_VIP_MICSMARTVOLUME_VALUE }
    public enum _etParamVIP_NoiseReduction { ETPARAM_VIP_NR_ENABLE, ETPARAM_VIP_NR_LEVEL }
    public enum _etParamVIP_AEC { ETPARAM_VIP_AEC_ENABLE }
    public enum _etParamVIP_MicArray { ETPARAM_VIP_MICARRAY_ENABLE, ETPARAM_VIP_MICARRAY_VALUE }
    public enum _etParamDeviceMicrophoneControl { ETPARAM_VIP_MICROPHONE_MASTER_MUTE = 0, ETPARAM_VIP_MICROPHONE_BOOST = 1 }
    public enum _etParamSystemMicrophoneConfig { ETPARAM_MICROPHONE_ENUM_SOURCE, ETPARAM_MICROPHONE_ENUM_TYPE, ETPARAM_MICROPHONE_MIC1_TYPE, ETPARAM_MICROPHONE_MIC2_TYPE }
    public enum _etParamWaveTest { ETPARAM_WAVETEST_WHITENOISE }
    public enum _etParamANC { ETPARAM_ANC_ENABLE }
    public enum _etParamLEDControl { ETPARAM_LED_ONOFF }
    public enum _etParamSirenControl { ETPARAM_SIREN_CONTROL }
    public enum _etParamMiscellaneous { ETPARAM_MISCELLANEOUS_SINGLE_COMMAND, ETPARAM_MISCELLANEOUS_MULTIPLE_COMMANDS }
    public enum _etParamUSBPowerOverdrive { ETPARAM_USB_POWER_OVERDRIVE }
    public enum _etParamBluetoothAutoConnect { ETPARAM_BLUETOOTH_AUTOCONNECT }
    public enum _etParamDeviceControlPermission { ETPARAM_DEVICE_CONTROL_PERMISSION_STATE }
    public enum _etParamBattery { ETPARAM_BATTERY_DEVICE_INFO, ETPARAM_BATTERY_LEVEL, ETPARAM_BATTERY_STATUS }

    public enum _etParamGraphicEQ
    {
        ETPARAM_GEQ_ENABLE, ETPARAM_GEQ_ENUM_PRESET, ETPARAM_GEQ_ACTIVE_PRESET, ETPARAM_GEQ_SAVE_PRESET, ETPARAM_GEQ_REMOVE_PRESET,
        ETPARAM_GEQ_PREAMP_GAIN, ETPARAM_GEQ_FILTER_GAIN_BAND1, ETPARAM_GEQ_FILTER_GAIN_BAND2, ETPARAM_GEQ_FILTER_GAIN_BAND3,
        ETPARAM_GEQ_FILTER_GAIN_BAND4, ETPARAM_GEQ_FILTER_GAIN_BAND5, ETPARAM_GEQ_FILTER_GAIN_BAND6, ETPARAM_GEQ_FILTER_GAIN_BAND7,
        ETPARAM_GEQ_FILTER_GAIN_BAND8, ETPARAM_GEQ_FILTER_GAIN_BAND9, ETPARAM_GEQ_FILTER_GAIN_BAND10,
    }

    public enum _etParamVIP_MicEQ
    {
        ETPARAM_VIP_MICEQ_ENABLE, ETPARAM_VIP_MICEQ_ENUM_PRESET, ETPARAM_VIP_MICEQ_ACTIVE_PRESET, ETPARAM_VIP_MICEQ_SAVE_PRESET,
        ETPARAM_VIP_MICEQ_REMOVE_PRESET, ETPARAM_VIP_MICEQ_PREAMP_GAIN, ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND1, ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND2,
        ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND3, ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND4, ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND5,
        ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND6, ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND7, ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND8,
    }

    public enum _etParamReverb
    {
        ETPARAM_REVERB_ENABLE, ETPARAM_REVERB_ENUM_PRESET, ETPARAM_REVERB_ACTIVE_PRESET, ETPARAM_REVERB_SAVE_PRESET, ETPARAM_REVERB_REMOVE_PRESET,
        ETPARAM_REVERB_ROOM_LEVEL, ETPARAM_REVERB_ROOM_HF, ETPARAM_REVERB_ROOM_LF, ETPARAM_REVERB_DECAY_TIME, ETPARAM_REVERB_DECAY_HF_RATIO,
        ETPARAM_REVERB_DECAY_LF_RATIO, ETPARAM_REVERB_REFLECTIONS_LEVEL, ETPARAM_REVERB_REFLECTIONS_DELAY, ETPARAM_REVERB_REVERB_LEVEL,
        ETPARAM_REVERB_REVERB_DELAY, ETPARAM_REVERB_SIZE, ETPARAM_REVERB_DIFFUSION, ETPARAM_REVERB_AIR_ABSORPTION_HF,
        ETPARAM_REVERB_DECAY_TIME_SCALE, ETPARAM_REVERB_DECAY_HF_LIMIT, ETPARAM_REVERB_REFLECTIONS_LEVEL_SCALE,
        ETPARAM_REVERB_REFLECTIONS_DELAY_SCALE, ETPARAM_REVERB_REVERB_LEVEL_SCALE, ETPARAM_REVERB_REVERB_DELAY_SCALE,
        ETPARAM_REVERB_HF_CUTOFF, ETPARAM_REVERB_LF_CUTOFF, ETPARAM_REVERB_DETUNE_RATE, ETPARAM_REVERB_DETUNE_DEPTH,
        ETPARAM_REVERB_ECHO_DEPTH, ETPARAM_REVERB_ECHO_RATE, ETPARAM_REVERB_DETUNE_RATE_SCALE, ETPARAM_REVERB_ECHO_RATE_SCALE,
        ETPARAM_REVERB_REFLECTIONS_PAN_AZIMUTH, ETPARAM_REVERB_REFLECTIONS_PAN_DIVERGE, ETPARAM_REVERB_REVERB_PAN_AZIMUTH,
        ETPARAM_REVERB_REVERB_PAN_DIVERGE,
    }

    public enum _etParamSpeakerCalibrator
    {
        ETPARAM_SPEAKERCALIBRATOR_CENTER_EQ,
        ETPARAM_SPEAKERCALIBRATOR_FRONT_LEFT_LEVEL, ETPARAM_SPEAKERCALIBRATOR_FRONT_RIGHT_LEVEL, ETPARAM_SPEAKERCALIBRATOR_FRONT_CENTER_LEVEL,
        ETPARAM_SPEAKERCALIBRATOR_LFE_LEVEL, ETPARAM_SPEAKERCALIBRATOR_REAR_LEFT_LEVEL, ETPARAM_SPEAKERCALIBRATOR_REAR_RIGHT_LEVEL,
        ETPARAM_SPEAKERCALIBRATOR_SURROUND_LEFT_LEVEL, ETPARAM_SPEAKERCALIBRATOR_SURROUND_RIGHT_LEVEL,
        ETPARAM_SPEAKERCALIBRATOR_FRONT_LEFT_INVERT, ETPARAM_SPEAKERCALIBRATOR_FRONT_RIGHT_INVERT, ETPARAM_SPEAKERCALIBRATOR_FRONT_CENTER_INVERT,
        ETPARAM_SPEAKERCALIBRATOR_LFE_INVERT, ETPARAM_SPEAKERCALIBRATOR_REAR_LEFT_INVERT, ETPARAM_SPEAKERCALIBRATOR_REAR_RIGHT_INVERT,
        ETPARAM_SPEAKERCALIBRATOR_SURROUND_LEFT_INVERT, ETPARAM_SPEAKERCALIBRATOR_SURROUND_RIGHT_INVERT,
        ETPARAM_SPEAKERCALIBRATOR_FRONT_LEFT_DELAY, ETPARAM_SPEAKERCALIBRATOR_FRONT_RIGHT_DELAY, ETPARAM_SPEAKERCALIBRATOR_FRONT_CENTER_DELAY,
        ETPARAM_SPEAKERCALIBRATOR_LFE_DELAY, ETPARAM_SPEAKERCALIBRATOR_REAR_LEFT_DELAY, ETPARAM_SPEAKERCALIBRATOR_REAR_RIGHT_DELAY,
        ETPARAM_SPEAKERCALIBRATOR_SURROUND_LEFT_DELAY, ETPARAM_SPEAKERCALIBRATOR_SURROUND_RIGHT_DELAY,
        ETPARAM_SPEAKERCALIBRATOR_MASTER_VOLUME, ETPARAM_SPEAKERCALIBRATOR_MUTE, ETPARAM_SPEAKERCALIBRATOR_MAX_SPEAKER_DISTANCE,
    }

    public enum _etParamProcessingControl
    {
        ETPARAM_PROCESSING_CONTROL_VIRTUALSPEAKER, ETPARAM_PROCESSING_CONTROL_SPEAKER, ETPARAM_PROCESSING_CONTROL_SPEAKERMASK,
        ETPARAM_PROCESSING_RETURN_SPEAKERMASK, ETPARAM_PROCESSING_CONTROL_7_1_SPEAKER_DIRECT, ETPARAM_PROCESSING_STEREO_SPEAKER_DIRECT_MODE,
        ETPARAM_PROCESSING_CONTROL_SPDIF_IN_PASSTHROUGH, ETPARAM_PROCESSING_CONTROL_SPDIF_OUT_PASSTHROUGH,
        ETPARAM_PROCESSING_CONTROL_HP_THROUGH_AMPLIFIER, ETPARAM_PROCESSING_CONTROL_SPEAKER_MODEL_ID,
        ETPARAM_PROCESSING_CONTROL_ENUM_SPEAKER_MODEL_INFO, ETPARAM_PROCESSING_CONTROL_SPEAKER_MODEL_INFO,
        ETPARAM_PROCESSING_CONTROL_ENUM_SPEAKER_MODEL_SPEAKER_PRESET, ETPARAM_PROCESSING_CONTROL_SPEAKER_MODEL_SPEAKER_PRESET,
        ETPARAM_PROCESSING_CONTROL_ENUM_VIP_SOURCE, ETPARAM_PROCESSING_CONTROL_VIP_SOURCE,
    }

    public enum _etParamMalcolmDeviceControl
    {
        ETPARAM_ENUM_MULTIPLEX_OUTPUTS, ETPARAM_MULTIPLEX_OUTPUT, ETPARAM_HEADPHONE_LOAD_SETTINGS, ETPARAM_RETAIN_HP_LOAD_SETTINGS,
        ETPARAM_ENUM_MULTIPLEX_INPUT, ETPARAM_MULTIPLEX_INPUT, ETPARAM_ENUM_ASSOCIATED_DEVICE, ETPARAM_MIC1_LINEIN_CONFIG,
        ETPARAM_MIC2_LINEIN_CONFIG, ETPARAM_JACK_ENUM_DEVICECONFIG, ETPARAM_JACK_DEVICECONFIG, ETPARAM_LINE_OUT_CONFIG,
        ETPARAM_JACK_STATUS, ETPARAM_JACK_INFO, ETPARAM_BITMATCH, ETPARAM_SPDIF_OUT_SOURCE, ETPARAM_BT_DEVICE_INFO,
    }

    public enum _etParamDirectMonitorControl
    {
        ETPARAM_DIRECTMONITOR_ENUM_SOURCE, ETPARAM_DIRECTMONITOR_LINEIN1_ENABLE, ETPARAM_DIRECTMONITOR_LINEIN2_ENABLE,
        ETPARAM_DIRECTMONITOR_MIC1_ENABLE, ETPARAM_DIRECTMONITOR_MIC2_ENABLE, ETPARAM_DIRECTMONITOR_FPMIC1_ENABLE,
        ETPARAM_DIRECTMONITOR_FPAUX1_ENABLE, ETPARAM_DIRECTMONITOR_MASTERMIC_ENABLE, ETPARAM_DIRECTMONITOR_MIC1_LEVEL,
        ETPARAM_DIRECTMONITOR_MIC2_LEVEL,
    }

    public enum _etParamHWProfileControl
    {
        ETPARAM_NUM_HW_PROFILE, ETPARAM_SAVE_HW_PROFILE, ETPARAM_SAVE_HW_PROFILE_VALID, ETPARAM_LOAD_HW_PROFILE, ETPARAM_QUERY_HW_PROFILE,
    }

    public enum _etParamEffectsProfile
    {
        ETPARAM_EFFECTS_PROFILE_NUM, ETPARAM_EFFECTS_PROFILE_INFO, ETPARAM_EFFECTS_PROFILE_SAVE, ETPARAM_EFFECTS_PROFILE_LOAD,
        ETPARAM_EFFECTS_PROFILE_ACTIVE, ETPARAM_EFFECTS_PROFILE_DETAIL, ETPARAM_EFFECTS_PROFILE_AVATARID,
        ETPARAM_EFFECTS_PROFILE_RESTORE, ETPARAM_EFFECTS_PROFILE_LOAD_COMPLETE,
    }

    public enum _etParamXena2Control
    {
        ETPARAM_XENA2_CONTROL_SLOTCARD_STATUS, ETPARAM_XENA2_CONTROL_HEADSET_STATUS, ETPARAM_XENA2_PULSATION, ETPARAM_XENA2_INTENSITY,
        ETPARAM_XENA2_BATTERY_LEVEL, ETPARAM_XENA2_BATTERY_LEVEL_STEPSIZE, ETPARAM_XENA2_BATTERY_CHARGING_STATUS,
        ETPARAM_XENA2_LOW_BATT_STATUS, ETPARAM_XENA2_USB_POWERED, ETPARAM_XENA2_POLLING_INTERVAL, ETPARAM_XENA2_TX_VERSION,
        ETPARAM_XENA2_RX_VERSION,
    }

    // Effect IDs of the hardware profile details (group 150: playback effects, group 149: microphone effects)
    public enum _etSBeamFeature
    {
        SBF_ToggleState = 0, SBF_WidthControl = 1, SBF_DialogControlWB_toggleRear = 2, SBF_DialogControlWB_sliderGainRear = 3,
        SBF_Smartvolume = 4, SBF_Smartvolume_Slider = 5, SBF_Smartvolume_Calibration = 6, SBF_TruVolumeControl = 7,
        SBF_TruVolumeControl_SWB_Slider = 8, SBF_Equalizer = 9, SBF_Equalizer_Preamp = 10, SBF_Equalizer_Band1 = 11,
        SBF_Equalizer_Band2 = 12, SBF_Equalizer_Band3 = 13, SBF_Equalizer_Band4 = 14, SBF_Equalizer_Band5 = 15, SBF_Equalizer_Band6 = 16,
        SBF_Equalizer_Band7 = 17, SBF_Equalizer_Band8 = 18, SBF_Equalizer_Band9 = 19, SBF_Equalizer_Band10 = 20,
        SBF_SpeakerSWFcutoffFreq_Toggle = 21, SBF_SpeakerSWFcutoffFreq_Slider = 22, SBF_WDDRC_FreqControl_LFcross = 23,
        SBF_WDDRC_ArmControl_toggle = 24, SBF_WDDRC_ArmControl_value = 25, SBF_Equalizer_PresetActiveIndex = 255,
    }

    public enum _etMicInputEffectFeature
    {
        FMID_EchoCancellation_ToggleState = 0, FMID_NoiseSuppression_ToggleState = 4, FMID_NoiseSuppression_Slider = 5,
        FMID_ClarityEnhancement_Toggle = 6, FMID_ClarityEnhancement_Slider = 8, FMID_VoiceFX_Enable = 10,
        FMID_SmartVolumeControl_Toggle = 44, FMID_SmartVolumeControl_Slider = 45, FMID_VoiceFX_PresetActiveIndex = 255,
    }

    public enum _etHWPMainID { HWPMainID_CVProfileTypeMin = 65 }

    public enum _etMAP { MAP_Equalizer_PresetCustom = 0, MAP_Equalizer_PresetUserMin = 1000 }

    public enum _etDirectMonitorInputSource
    {
        DirectMonitorInputSource_MasterMicrophone, DirectMonitorInputSource_Microphone1, DirectMonitorInputSource_Microphone2,
        DirectMonitorInputSource_LineIn1,
    }

    public enum _etMicrophoneConfigSource { MicrophoneConfigSource_Microphone1, MicrophoneConfigSource_Microphone2 }

    public enum etMultiplexOutputs { eMultiplexOutput_MicIn = 3, eMultiplexOutput_HFSpeaker = 4 }

    public enum Speaker : uint
    {
        SPEAKER_FRONT_LEFT = 0x1, SPEAKER_FRONT_RIGHT = 0x2, SPEAKER_FRONT_CENTER = 0x4, SPEAKER_LOW_FREQUENCY = 0x8,
        SPEAKER_REAR_LEFT = 0x10, SPEAKER_REAR_RIGHT = 0x20,
    }

    public struct _PARAM_DATA
    {
        public uint paramSize;
        public IntPtr paramData;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct _utParamId
    {
        [FieldOffset(0)] public _etParam paramIdInvalid;
        [FieldOffset(0)] public _etParamEfxMasterControl paramIdEfxMasterControl;
        [FieldOffset(0)] public _etParamCMSS3D paramIdCMSS3D;
        [FieldOffset(0)] public _etParamSimpleSurround paramIdSimpleSurround;
        [FieldOffset(0)] public _etParamSurroundType paramIdSurroundType;
        [FieldOffset(0)] public _etParamCrystalizer paramIdCrystalizer;
        [FieldOffset(0)] public _etParamXBass paramIdXBass;
        [FieldOffset(0)] public _etParamDialogPlus paramIdDialogPlus;
        [FieldOffset(0)] public _etParamSmartVolume paramIdSmartVolume;
        [FieldOffset(0)] public _etParamSpeakerEnhancement paramIdSpeakerEnhancement;
        [FieldOffset(0)] public _etParamBassManagement paramIdBassManagement;
        [FieldOffset(0)] public _etParamProcessingControl paramIdProcessingControl;
        [FieldOffset(0)] public _etParamSpeakerCalibrator paramIdSpeakerCalibrator;
        [FieldOffset(0)] public _etParamGraphicEQ paramIdGraphicEQ;
        [FieldOffset(0)] public _etParamPitchShift paramIdPitchShift;
        [FieldOffset(0)] public _etParamDDLive paramIdDDLive;
        [FieldOffset(0)] public _etParamDTSInteractive paramIdDTSInteractive;
        [FieldOffset(0)] public _etParamDolbyDigital paramIdDolbyDigital;
        [FieldOffset(0)] public int paramIdDolbyTrueHD;
        [FieldOffset(0)] public int paramIdDTS;
        [FieldOffset(0)] public _etParamEAXEnvironment paramIdEAXEnvironment;
        [FieldOffset(0)] public _etParamEAX3 paramIdEAX3;
        [FieldOffset(0)] public _etParamVIP_VoiceFX paramIdVIP_VoiceFX;
        [FieldOffset(0)] public _etParamVIP_MicSmartVolume paramIdVIP_MicSmartVolume;
        [FieldOffset(0)] public _etParamVIP_MicEQ paramIdVIP_MicEQ;
        [FieldOffset(0)] public _etParamVIP_NoiseReduction paramIdVIP_NoiseReduction;
        [FieldOffset(0)] public _etParamVIP_AEC paramIdVIP_AEC;
        [FieldOffset(0)] public _etParamVIP_MicArray paramIdVIP_MicArray;
        [FieldOffset(0)] public int paramIdVIP_Silencer;
        [FieldOffset(0)] public _etParamDeviceMicrophoneControl paramIdDeviceMicrophoneControl;
        [FieldOffset(0)] public _etParamSystemMicrophoneConfig paramIdSystemMicrophoneConfig;
        [FieldOffset(0)] public _etParamReverb paramIdReverb;
        [FieldOffset(0)] public _etParamWaveTest paramIdWaveTest;
        [FieldOffset(0)] public _etParamMalcolmDeviceControl paramIdMalcolmDeviceControl;
        [FieldOffset(0)] public _etParamEffectsProfile paramIdEffectsProfile;
        [FieldOffset(0)] public _etParamHWProfileControl paramIdHWProfileControl;
        [FieldOffset(0)] public _etParamDirectMonitorControl paramIdDirectMonitorControl;
        [FieldOffset(0)] public _etParamDeviceControlPermission paramIdDeviceControlPermission;
        [FieldOffset(0)] public _etParamUSBPowerOverdrive paramIdUSBPowerOverdrive;
        [FieldOffset(0)] public _etParamBluetoothAutoConnect paramIdBluetoothAutoConnect;
        [FieldOffset(0)] public _etParamLEDControl paramIdLEDControl;
        [FieldOffset(0)] public _etParamSirenControl paramIdSirenControl;
        [FieldOffset(0)] public _etParamMiscellaneous paramIdMiscellaneous;
        [FieldOffset(0)] public _etParamXena2Control paramIdXena2Control;
        [FieldOffset(0)] public _etParamBattery paramIdBattery;
        [FieldOffset(0)] public _etParamANC paramIdANC;
    }

    public struct _stParam
    {
        public _etContext contextId;
        public _etFeature featureId;
        public _utParamId paramId;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct _utParamVal
    {
        [FieldOffset(0)] public byte boolVal;
        [FieldOffset(0)] public uint dwordVal;
        [FieldOffset(0)] public float floatVal;
    }

    public struct _stParamValue
    {
        public _etParamType paramType;
        public _utParamVal paramVal;
    }

    public struct _stParamInfo
    {
        public _stParam paramId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ushort[] szDescription;
        public _etParamType paramType;
        public uint paramAttrib;
        public _stParamValue defaultVal;
        public _stParamValue minVal;
        public _stParamValue maxVal;
        public _stParamValue stepSize;
    }

    public struct _stContextInfo
    {
        public _etContext contextId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ushort[] szDescription;
    }

    public struct _stFeatureInfo
    {
        public _etFeature featureId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ushort[] szDescription;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct _utInfo
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public ushort[] endpointId;
    }

    public struct _stHardwareInfo
    {
        public _etHardwareInfoType infoType;
        public _utInfo info;
    }

    public struct _stCallbackParam
    {
        public int featureId;
        public uint paramId;
        public uint param;
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct _utEventData
    {
        [FieldOffset(0)] public _stCallbackParam callbackParam;
    }

    public struct _stEventInfo
    {
        public _etEventMask @event;
        public _utEventData eventData;
    }

    public struct _stEnumSpeakerConfigData
    {
        public int index;
        public uint speakerMask;
    }

    public struct _stSpeakerEnhancementPreset
    {
        public uint index;
        public uint speakerConfig;
    }

    public struct _stEnumSpeakerEnhancementPresetV2
    {
        public _stSpeakerEnhancementPreset SEPreset;
        public int presetId;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ushort[] displayName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public ushort[] imageFile;
    }

    public struct _stEnumMultiplexOutputsItemsData
    {
        public int index;
        public uint dwItem;
    }

    public struct _stEnumMultiplexInputItemsData
    {
        public int index;
        public uint dwItem;
    }

    public struct _stDirectMonitorInputSourceInfo
    {
        public int index;
        public _etDirectMonitorInputSource source;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ushort[] DeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public ushort[] deviceId;
    }

    public struct _stAssociatedDeviceInfo
    {
        public int index;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ushort[] DeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public ushort[] deviceId;
    }

    public struct _stMicrophoneConfigSourceInfo
    {
        public int index;
        public _etMicrophoneConfigSource source;
    }

    public struct _stMicrophoneConfigTypeInfo
    {
        public _etMicrophoneConfigSource source;
        public uint type;
    }
}
