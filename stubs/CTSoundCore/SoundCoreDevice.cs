// Stand-in for the sound card driver's sound-core COM server (the CTSoundCore coclass): a plain in-memory device.
// Its hardware state is kept per endpoint ID, so every object bound to an endpoint sees the same device. One context
// (stereo); the features and parameters the program's MalcolmControlIDs map to; presets, lists and profiles exchanged
// through _PARAM_DATA blobs laid out as the program's structs (KbCmdEnums.cs); a ParamChanged event to the callback of
// every object bound to the endpoint whenever a value is set. A capture endpoint is the card's recording side: it holds the
// microphone profiles and takes the microphone values of a multiple command sent to the playback side.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using F = CTSoundCore._etFeature;

namespace CTSoundCore
{
    [Guid("98FA7FFD-0EAA-4B49-9BD9-DBC2A4A61502")]
    public class SoundCoreDevice : ISoundCore, IEventNotify
    {
        internal const int E_FAIL = unchecked((int)0x80004005), E_INVALIDARG = unchecked((int)0x80070057);
        internal const int E_NOMOREITEMS = unchecked((int)0x80070103);

        static readonly Dictionary<string, DeviceState> Devices = new Dictionary<string, DeviceState>();

        // The hardware state of an endpoint: tests read it or put the device in a state here
        public static DeviceState Endpoint(string AEndpointID)
        {
            lock (Devices)
            {
                DeviceState dev;
                if (!Devices.TryGetValue(AEndpointID, out dev))
                    Devices[AEndpointID] = dev = new DeviceState(AEndpointID);
                return dev;
            }
        }

        internal static List<string> EndpointIDs()
        {
            lock (Devices) return new List<string>(Devices.Keys);
        }

        internal static DeviceState CardRecording;     // the card's recording endpoint: the one bound last
        DeviceState Dev;
        internal ICallback Callback;
        internal uint EventMask;

        internal static COMException Error(int AResult)
        {
            return new COMException("Sound core error", AResult);
        }

        DeviceState Bound()
        {
            if (Dev == null) throw Error(E_FAIL);
            return Dev;
        }

        void CheckContext(_etContext AContext)
        {
            if (AContext != _etContext.ETCONTEXT_STEREO) throw Error(E_INVALIDARG);
        }

        internal static ushort[] Wide(string AText, int ALength)
        {
            ushort[] result = new ushort[ALength];
            for (int i = 0; i < AText.Length && i < ALength - 1; i++) result[i] = AText[i];
            return result;
        }

        public void BindHardware(ref _stHardwareInfo pHardwareInfo)
        {
            StringBuilder id = new StringBuilder();
            foreach (ushort c in pHardwareInfo.info.endpointId ?? new ushort[0])
            {
                if (c == 0) break;
                id.Append((char)c);
            }
            if (pHardwareInfo.infoType != _etHardwareInfoType.ETHARDWAREINFOTYPE_ENDPOINTID || id.Length == 0)
                throw Error(E_INVALIDARG);
            Dev = Endpoint(id.ToString());
            if (Dev.Recording) CardRecording = Dev;
        }

        public void EnumContexts(uint dwIndex, ref _stContextInfo pContextInfo)
        {
            Bound();
            if (dwIndex > 0) throw Error(E_NOMOREITEMS);
            GetContextInfo(_etContext.ETCONTEXT_STEREO, ref pContextInfo);
        }

        public void GetContext(ref _etContext pContextId)
        {
            lock (Bound())
            {
                if (Dev.Context == _etContext.ETCONTEXT_INVALID) throw Error(E_FAIL);
                pContextId = Dev.Context;
            }
        }

        public void SetContext(_etContext contextId, _etRestoreState restoreState)
        {
            lock (Bound())
            {
                CheckContext(contextId);
                Dev.Context = contextId;
                if (restoreState == _etRestoreState.ETRESTORESTATE_FACTORY)
                    Dev.RestoreFactory();
            }
        }

        public void GetContextInfo(_etContext contextId, ref _stContextInfo pContextInfo)
        {
            Bound();
            CheckContext(contextId);
            pContextInfo.contextId = contextId;
            pContextInfo.szDescription = Wide("Stereo", 64);
        }

        public void EnumFeatures(_etContext contextId, uint dwIndex, ref _stFeatureInfo pFeatureInfo)
        {
            Bound();
            CheckContext(contextId);
            if (dwIndex >= ParamDef.Features.Count) throw Error(E_NOMOREITEMS);
            pFeatureInfo.featureId = ParamDef.Features[(int)dwIndex];
            pFeatureInfo.szDescription = Wide(pFeatureInfo.featureId.ToString(), 64);
        }

        public void EnumParams(_etContext contextId, uint dwIndex, _etFeature featureId, ref _stParamInfo pParamInfo)
        {
            Bound();
            if (contextId != _etContext.ETCONTEXT_INVALID) CheckContext(contextId);
            List<ParamDef> list;
            if (!ParamDef.ByFeature.TryGetValue(featureId, out list)) throw Error(E_INVALIDARG);
            if (dwIndex >= list.Count) throw Error(E_NOMOREITEMS);
            pParamInfo = list[(int)dwIndex].Info();
        }

        public void GetParamInfo(_stParam param, ref _stParamInfo pParamInfo)
        {
            Bound();
            pParamInfo = ParamDef.Of(param).Info();
        }

        public void GetParamValue(_stParam param, ref _stParamValue pParamValue)
        {
            lock (Bound())
            {
                ParamDef def = ParamDef.Of(param);
                if (def.Type == _etParamType.ETPARAM_TYPE_DATA) throw Error(E_INVALIDARG);
                pParamValue = Dev.Read(def);
            }
        }

        public void SetParamValue(_stParam param, _stParamValue paramValue)
        {
            lock (Bound()) Dev.SetTyped(ParamDef.Of(param), paramValue);
        }

        public void GetParamValueEx_unsafe(_stParam param, ref _PARAM_DATA pParamData)
        {
            lock (Bound()) Dev.GetData(ParamDef.Of(param), ref pParamData);
        }

        public void SetParamValueEx_unsafe(_stParam param, ref _PARAM_DATA pParamData)
        {
            lock (Bound()) Dev.SetData(ParamDef.Of(param), ref pParamData);
        }

        public void RegisterEventCallback(uint dwEventMask, ICallback pCallback)
        {
            lock (Bound())
            {
                Callback = pCallback;
                EventMask = dwEventMask;
                if (!Dev.Listeners.Contains(this)) Dev.Listeners.Add(this);
            }
        }

        public void UnregisterEventCallback()
        {
            lock (Bound())
            {
                Dev.Listeners.Remove(this);
                Callback = null;
            }
        }
    }

    // One parameter of the device: its type, default and range, the miscellaneous-command param type that sets it
    // (param type | source << 16) and its effect ID in the hardware profiles (group << 8 | effect)
    class ParamDef
    {
        public F Feature;
        public int Id;
        public string Name;
        public _etParamType Type;
        public double Def, Min, Max, Step;
        public int Misc = -1, Efx = -1;

        public static readonly List<ParamDef> All = new List<ParamDef>();
        public static readonly List<F> Features = new List<F>();
        public static readonly Dictionary<F, List<ParamDef>> ByFeature = new Dictionary<F, List<ParamDef>>();
        static readonly Dictionary<long, ParamDef> ByKey = new Dictionary<long, ParamDef>();
        public static readonly Dictionary<int, ParamDef> ByMisc = new Dictionary<int, ParamDef>();

        public static long Key(F AFeature, int AId)
        {
            return ((long)AFeature << 32) | (uint)AId;
        }

        public static ParamDef Of(F AFeature, int AId)
        {
            ParamDef def;
            if (!ByKey.TryGetValue(Key(AFeature, AId), out def)) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
            return def;
        }

        public static ParamDef Of(_stParam AParam)
        {
            return Of(AParam.featureId, (int)AParam.paramId.paramIdInvalid);
        }

        static void Add(F AFeature, Enum AParam, _etParamType AType, double ADef, double AMin, double AMax, double AStep, int AMisc, int AEfx)
        {
            ParamDef def = new ParamDef { Feature = AFeature, Id = Convert.ToInt32(AParam), Name = AParam.ToString(), Type = AType,
                Def = ADef, Min = AMin, Max = AMax, Step = AStep, Misc = AMisc, Efx = AEfx };
            if (!ByFeature.ContainsKey(AFeature))
            {
                Features.Add(AFeature);
                ByFeature[AFeature] = new List<ParamDef>();
            }
            ByFeature[AFeature].Add(def);
            All.Add(def);
            ByKey[Key(AFeature, def.Id)] = def;
            if (AMisc >= 0) ByMisc[AMisc] = def;
        }

        static void Bool(F AFeature, Enum AParam, bool ADef, int AMisc = -1, int AEfx = -1)
        {
            Add(AFeature, AParam, _etParamType.ETPARAM_TYPE_BOOLEAN, ADef ? 1 : 0, 0, 1, 1, AMisc, AEfx);
        }

        static void Dword(F AFeature, Enum AParam, uint ADef, int AMisc = -1)
        {
            Add(AFeature, AParam, _etParamType.ETPARAM_TYPE_DWORD, ADef, 0, uint.MaxValue, 1, AMisc, -1);
        }

        static void Float(F AFeature, Enum AParam, double AMin, double AMax, double ADef, double AStep, int AMisc = -1, int AEfx = -1)
        {
            Add(AFeature, AParam, _etParamType.ETPARAM_TYPE_FLOAT, ADef, AMin, AMax, AStep, AMisc, AEfx);
        }

        static void Data(F AFeature, Enum AParam, int AEfx = -1)
        {
            Add(AFeature, AParam, _etParamType.ETPARAM_TYPE_DATA, 0, 0, 0, 0, -1, AEfx);
        }

        public _stParamValue Value(double AValue, bool AClamp = true)
        {
            _stParamValue v = new _stParamValue();
            v.paramType = Type;
            if (Type == _etParamType.ETPARAM_TYPE_BOOLEAN) v.paramVal.boolVal = (byte)(AValue != 0 ? 1 : 0);
            else if (Type == _etParamType.ETPARAM_TYPE_DWORD) v.paramVal.dwordVal = (uint)AValue;
            else v.paramVal.floatVal = (float)(AClamp ? Math.Max(Min, Math.Min(Max, AValue)) : AValue);
            return v;
        }

        public _stParamInfo Info()
        {
            _stParamInfo info = new _stParamInfo();
            info.paramId.contextId = _etContext.ETCONTEXT_STEREO;
            info.paramId.featureId = Feature;
            info.paramId.paramId.paramIdInvalid = (_etParam)Id;
            info.szDescription = SoundCoreDevice.Wide(Name, 64);
            info.paramType = Type;
            if (Type != _etParamType.ETPARAM_TYPE_DATA)
            {
                info.defaultVal = Value(Def);
                info.minVal = Value(Min);
                info.maxVal = Value(Max);
                info.stepSize = Value(Step, false);
            }
            return info;
        }

        const int SB = 150 << 8, MI = 149 << 8, MIC2 = 1 << 16;

        static ParamDef()
        {
            Bool(F.ETFEATURE_EFX_MASTER_CONTROL, _etParamEfxMasterControl.ETPARAM_EFX_ON_OFF, true);
            Bool(F.ETFEATURE_EFX_MASTER_CONTROL, _etParamEfxMasterControl.ETPARAM_EFX_SCOUT_ON_OFF, false);
            Bool(F.ETFEATURE_EFX_MASTER_CONTROL, _etParamEfxMasterControl.ETPARAM_EFX_MIC_ON_OFF, true);
            Bool(F.ETFEATURE_EFX_MASTER_CONTROL, _etParamEfxMasterControl.ETPARAM_EFX_SBX_ON_OFF, true);
            Bool(F.ETFEATURE_PROCESSING_3DENGINE, _etParamCMSS3D.ETPARAM_3DENGINE_ENABLE, false, 87, SB | 0);
            Float(F.ETFEATURE_PROCESSING_3DENGINE, _etParamCMSS3D.ETPARAM_3DENGINE_VALUE, 0, 100, 50, 1, 88, SB | 1);
            Bool(F.ETFEATURE_PROCESSING_SIMPLESURROUND, _etParamSimpleSurround.ETPARAM_SIMPLESURROUND_ENABLE, false);
            Float(F.ETFEATURE_PROCESSING_SIMPLESURROUND, _etParamSimpleSurround.ETPARAM_SIMPLESURROUND_VALUE, 0, 100, 50, 1);
            Dword(F.ETFEATURE_SPKHP_SURROUND_TYPE, _etParamSurroundType.ETPARAM_SURROUND_TYPE_ACTIVE, 1);
            Bool(F.ETFEATURE_PROCESSING_CRYSTALIZER, _etParamCrystalizer.ETPARAM_CRYSTALIZER_ENABLE, false, 94, SB | 7);
            Float(F.ETFEATURE_PROCESSING_CRYSTALIZER, _etParamCrystalizer.ETPARAM_CRYSTALIZER_VALUE, 0, 100, 50, 1, 95, SB | 8);
            Bool(F.ETFEATURE_PROCESSING_BASSENHANCEMENT, _etParamXBass.ETPARAM_XBASS_ENABLE, false, 111, SB | 24);
            Float(F.ETFEATURE_PROCESSING_BASSENHANCEMENT, _etParamXBass.ETPARAM_XBASS_VALUE, 0, 100, 50, 1, 112, SB | 25);
            Float(F.ETFEATURE_PROCESSING_BASSENHANCEMENT, _etParamXBass.ETPARAM_XBASS_FREQUENCY, 50, 250, 80, 10, 110, SB | 23);
            Bool(F.ETFEATURE_PROCESSING_DIALOGPLUS, _etParamDialogPlus.ETPARAM_DIALOGPLUS_ENABLE, false, 89, SB | 2);
            Float(F.ETFEATURE_PROCESSING_DIALOGPLUS, _etParamDialogPlus.ETPARAM_DIALOGPLUS_VALUE, 0, 100, 50, 1, 90, SB | 3);
            Bool(F.ETFEATURE_PROCESSING_SMARTVOLUME, _etParamSmartVolume.ETPARAM_SMARTVOLUME_ENABLE, false, 91, SB | 4);
            Float(F.ETFEATURE_PROCESSING_SMARTVOLUME, _etParamSmartVolume.ETPARAM_SMARTVOLUME_VALUE, 0, 100, 50, 1, 92, SB | 5);
            Add(F.ETFEATURE_PROCESSING_SMARTVOLUME, _etParamSmartVolume.ETPARAM_SMARTVOLUME_MODE, _etParamType.ETPARAM_TYPE_DWORD, 0, 0, 2, 1, 93, SB | 6);
            Bool(F.ETFEATURE_PROCESSING_SPEAKERENHANCEMENT, _etParamSpeakerEnhancement.ETPARAM_SPKHP_SE, false, 118);
            Data(F.ETFEATURE_PROCESSING_SPEAKERENHANCEMENT, _etParamSpeakerEnhancement.ETPARAM_SPKHP_ENUM_SEPRESET);
            Data(F.ETFEATURE_PROCESSING_SPEAKERENHANCEMENT, _etParamSpeakerEnhancement.ETPARAM_SPKHP_SEPRESET);
            Bool(F.ETFEATURE_PROCESSING_BASSMANAGEMENT, _etParamBassManagement.ETPARAM_BASSMGR_ENABLE, false, 108, SB | 21);
            Float(F.ETFEATURE_PROCESSING_BASSMANAGEMENT, _etParamBassManagement.ETPARAM_BASSMGR_CROSSOVER_FREQUENCY, 50, 250, 80, 10, 109, SB | 22);
            Bool(F.ETFEATURE_PROCESSING_BASSMANAGEMENT, _etParamBassManagement.ETPARAM_BASSMGR_SUB_WOOFER_BOOST, false, 117);

            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_VIRTUALSPEAKER, DeviceState.SpeakerConfigs[0], 148);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKER, 0x3);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKERMASK, 0);
            Data(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_RETURN_SPEAKERMASK);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_7_1_SPEAKER_DIRECT, 0);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_STEREO_SPEAKER_DIRECT_MODE, 0);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPDIF_IN_PASSTHROUGH, 0);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPDIF_OUT_PASSTHROUGH, 0);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_HP_THROUGH_AMPLIFIER, 0);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKER_MODEL_ID, 0);
            Data(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_ENUM_SPEAKER_MODEL_INFO);
            Data(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKER_MODEL_INFO);
            Data(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_ENUM_SPEAKER_MODEL_SPEAKER_PRESET);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_SPEAKER_MODEL_SPEAKER_PRESET, 0);
            Data(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_ENUM_VIP_SOURCE);
            Dword(F.ETFEATURE_SPKHP_PROCESSING_CONTROL, _etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_VIP_SOURCE, 1);

            Bool(F.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR, _etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_CENTER_EQ, false, 119);
            for (int i = 0; i < 8; i++)
            {
                Float(F.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR, _etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_LEFT_LEVEL + i, -20, 20, 0, 0.5, 120 + i);
                Bool(F.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR, _etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_LEFT_INVERT + i, false, 128 + i);
                Float(F.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR, _etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_FRONT_LEFT_DELAY + i, 0, 0.03, 0, 0.0001, 136 + i);
            }
            Float(F.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR, _etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_MASTER_VOLUME, 0, 1, 1, 0.01, 144);
            Bool(F.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR, _etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_MUTE, false, 145);
            Dword(F.ETFEATURE_PROCESSING_SPEAKERCALIBRATOR, _etParamSpeakerCalibrator.ETPARAM_SPEAKERCALIBRATOR_MAX_SPEAKER_DISTANCE, 250);

            Bool(F.ETFEATURE_PROCESSING_PARAM_EQUALIZER, _etParamGraphicEQ.ETPARAM_GEQ_ENABLE, false, 96, SB | 9);
            Data(F.ETFEATURE_PROCESSING_PARAM_EQUALIZER, _etParamGraphicEQ.ETPARAM_GEQ_ENUM_PRESET);
            Data(F.ETFEATURE_PROCESSING_PARAM_EQUALIZER, _etParamGraphicEQ.ETPARAM_GEQ_ACTIVE_PRESET, SB | 255);
            Data(F.ETFEATURE_PROCESSING_PARAM_EQUALIZER, _etParamGraphicEQ.ETPARAM_GEQ_SAVE_PRESET);
            Data(F.ETFEATURE_PROCESSING_PARAM_EQUALIZER, _etParamGraphicEQ.ETPARAM_GEQ_REMOVE_PRESET);
            Float(F.ETFEATURE_PROCESSING_PARAM_EQUALIZER, _etParamGraphicEQ.ETPARAM_GEQ_PREAMP_GAIN, -12, 12, 0, 0.5, 97, SB | 10);
            for (int i = 0; i < 10; i++)
                Float(F.ETFEATURE_PROCESSING_PARAM_EQUALIZER, _etParamGraphicEQ.ETPARAM_GEQ_FILTER_GAIN_BAND1 + i, -12, 12, 0, 0.5, 98 + i, SB | (11 + i));

            Float(F.ETFEATURE_PROCESSING_PITCHSHIFT, _etParamPitchShift.ETPARAM_PITCH_SHIFT_PITCH_SEMITONE, -12, 12, 0, 1);
            Bool(F.ETFEATURE_PROCESSING_DDLIVEPC, _etParamDDLive.ETPARAM_DDLIVEPC_ENABLE, false);
            Bool(F.ETFEATURE_PROCESSING_INTERACTIVEPC, _etParamDTSInteractive.ETPARAM_INTERACTIVEPC_ENABLE, false);
            Bool(F.ETFEATURE_PROCESSING_INTERACTIVEPC, _etParamDTSInteractive.ETPARAM_INTERACTIVEPC_NEOPC_ENABLE, false);
            Dword(F.ETFEATURE_PROCESSING_INTERACTIVEPC, _etParamDTSInteractive.ETPARAM_INTERACTIVEPC_NEOPC_MODE, 0);
            Float(F.ETFEATURE_PROCESSING_INTERACTIVEPC, _etParamDTSInteractive.ETPARAM_INTERACTIVEPC_NEOPC_LEVEL, 0, 100, 50, 1);
            Dword(F.ETFEATURE_PROCESSING_DOLBYDIGITAL, _etParamDolbyDigital.ETPARAM_DD_DRC_MODE, 0, 150);
            Dword(F.ETFEATURE_PROCESSING_DOLBYDIGITAL, _etParamDolbyDigital.ETPARAM_DD_DPL_MODE, 0);
            Dword(F.ETFEATURE_PROCESSING_DOLBYDIGITAL, _etParamDolbyDigital.ETPARAM_DD_DDEX_MODE, 0);
            Bool(F.ETFEATURE_PROCESSING_EAXENVIRONMENT, _etParamEAXEnvironment.ETPARAM_EAXENVIRONMENT_ENABLE, false);
            Float(F.ETFEATURE_PROCESSING_EAXENVIRONMENT, _etParamEAXEnvironment.ETPARAM_EAXENVIRONMENT_VALUE, 0, 100, 50, 1);
            Data(F.ETFEATURE_PROCESSING_EXBASSCONTROL, _etParamEAX3.ETPARAM_EAX3_ENUM_PRESET);
            Data(F.ETFEATURE_PROCESSING_EXBASSCONTROL, _etParamEAX3.ETPARAM_EAX3_ACTIVE_PRESET);

            for (int m = 0; m < 2; m++)
            {
                int mic2 = m * MIC2;
                F voiceFX = (m == 0) ? F.ETFEATURE_PROCESSING_VIP_VOICEFX : F.ETFEATURE_PROCESSING_VIP_VOICEFX2;
                F smartVolume = (m == 0) ? F.ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME : F.ETFEATURE_PROCESSING_VIP_MICSMARTVOLUME2;
                F micEQ = (m == 0) ? F.ETFEATURE_PROCESSING_VIP_MICEQ : F.ETFEATURE_PROCESSING_VIP_MICEQ2;
                Bool(voiceFX, _etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ENABLE, false, 10 | mic2, m == 0 ? MI | 10 : -1);
                Data(voiceFX, _etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ENUM_PRESET);
                Data(voiceFX, _etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ACTIVE_PRESET, m == 0 ? MI | 255 : -1);
                Data(voiceFX, _etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_SAVE_PRESET);
                Data(voiceFX, _etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_REMOVE_PRESET);
                Bool(smartVolume, _etParamVIP_MicSmartVolume.ETPARAM_VIP_MICSMARTVOLUME_ENABLE, false, 44 | mic2, m == 0 ? MI | 44 : -1);
                Float(smartVolume, _etParamVIP_MicSmartVolume.ETPARAM_VIP_MICSMARTVOLUME_VALUE, 0, 100, 50, 1, 45 | mic2, m == 0 ? MI | 45 : -1);
                Bool(micEQ, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ENABLE, false, 19 | mic2);
                Data(micEQ, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ENUM_PRESET);
                Data(micEQ, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ACTIVE_PRESET);
                Data(micEQ, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_SAVE_PRESET);
                Data(micEQ, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_REMOVE_PRESET);
                Float(micEQ, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_PREAMP_GAIN, -12, 12, 0, 0.5);
                for (int i = 0; i < 8; i++)
                    Float(micEQ, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_FILTER_GAIN_BAND1 + i, -12, 12, 0, 0.5, (20 + i) | mic2);
            }
            Bool(F.ETFEATURE_PROCESSING_VIP_NOISEREDUCTION, _etParamVIP_NoiseReduction.ETPARAM_VIP_NR_ENABLE, false, 4, MI | 4);
            Float(F.ETFEATURE_PROCESSING_VIP_NOISEREDUCTION, _etParamVIP_NoiseReduction.ETPARAM_VIP_NR_LEVEL, 0, 100, 50, 1, 5, MI | 5);
            Bool(F.ETFEATURE_PROCESSING_VIP_AEC, _etParamVIP_AEC.ETPARAM_VIP_AEC_ENABLE, false, 0, MI | 0);
            Bool(F.ETFEATURE_PROCESSING_VIP_MICARRAY, _etParamVIP_MicArray.ETPARAM_VIP_MICARRAY_ENABLE, false, 6, MI | 6);
            Float(F.ETFEATURE_PROCESSING_VIP_MICARRAY, _etParamVIP_MicArray.ETPARAM_VIP_MICARRAY_VALUE, 30, 180, 90, 1, 8, MI | 8);
            Bool(F.ETFEATURE_PROCESSING_VIP_MICROPHONE_CONTROL, _etParamDeviceMicrophoneControl.ETPARAM_VIP_MICROPHONE_MASTER_MUTE, false);
            Float(F.ETFEATURE_PROCESSING_VIP_MICROPHONE_CONTROL, _etParamDeviceMicrophoneControl.ETPARAM_VIP_MICROPHONE_BOOST, 0, 30, 0, 10);
            Data(F.ETFEATURE_MICROPHONE_CONTROL, _etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_ENUM_SOURCE);
            Data(F.ETFEATURE_MICROPHONE_CONTROL, _etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_ENUM_TYPE);
            Dword(F.ETFEATURE_MICROPHONE_CONTROL, _etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_MIC1_TYPE, 1);
            Dword(F.ETFEATURE_MICROPHONE_CONTROL, _etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_MIC2_TYPE, 1);

            // Microphone reverb: EAX reverb properties (min, max, default, step), then the second microphone's switch
            Bool(F.ETFEATURE_PROCESSING_REVERB, _etParamReverb.ETPARAM_REVERB_ENABLE, false, 46);
            Data(F.ETFEATURE_PROCESSING_REVERB, _etParamReverb.ETPARAM_REVERB_ENUM_PRESET);
            Data(F.ETFEATURE_PROCESSING_REVERB, _etParamReverb.ETPARAM_REVERB_ACTIVE_PRESET);
            Data(F.ETFEATURE_PROCESSING_REVERB, _etParamReverb.ETPARAM_REVERB_SAVE_PRESET);
            Data(F.ETFEATURE_PROCESSING_REVERB, _etParamReverb.ETPARAM_REVERB_REMOVE_PRESET);
            double[,] reverb = {
                { -10000, 0, -1000, 1 }, { -10000, 0, -100, 1 }, { -10000, 0, 0, 1 }, { 0.1, 20, 1.49, 0.01 }, { 0.1, 2, 0.83, 0.01 },
                { 0.1, 2, 1, 0.01 }, { -10000, 1000, -2602, 1 }, { 0, 0.3, 0.007, 0.001 }, { -10000, 2000, 200, 1 }, { 0, 0.1, 0.011, 0.001 },
                { 1, 100, 7.5, 0.1 }, { 0, 1, 1, 0.01 }, { -100, 0, -5, 0.1 }, { 0, 1, 1, 1 }, { 0, 1, 1, 1 }, { 0, 1, 1, 1 }, { 0, 1, 1, 1 },
                { 0, 1, 1, 1 }, { 0, 1, 1, 1 }, { 1000, 20000, 5000, 1 }, { 20, 1000, 250, 1 }, { 0.04, 4, 0.25, 0.01 }, { 0, 1, 0, 0.01 },
                { 0, 1, 0, 0.01 }, { 0.075, 0.25, 0.25, 0.001 }, { 0, 1, 1, 1 }, { 0, 1, 1, 1 }, { -180, 180, 0, 1 }, { 0, 1, 0, 0.01 },
                { -180, 180, 0, 1 }, { 0, 1, 0, 0.01 } };
            for (int i = 0; i < 31; i++)
                Float(F.ETFEATURE_PROCESSING_REVERB, _etParamReverb.ETPARAM_REVERB_ROOM_LEVEL + i, reverb[i, 0], reverb[i, 1], reverb[i, 2], reverb[i, 3], 56 + i);
            Bool(F.ETFEATURE_PROCESSING_REVERIB2, _etParamReverb.ETPARAM_REVERB_ENABLE, false, 46 | MIC2);

            Data(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_ENUM_MULTIPLEX_OUTPUTS);
            Dword(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_MULTIPLEX_OUTPUT, 1);
            Dword(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_HEADPHONE_LOAD_SETTINGS, 0);
            Bool(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_RETAIN_HP_LOAD_SETTINGS, false);
            Data(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_ENUM_MULTIPLEX_INPUT);
            Dword(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_MULTIPLEX_INPUT, 4);
            Data(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_ENUM_ASSOCIATED_DEVICE);
            Dword(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_MIC1_LINEIN_CONFIG, 0);
            Dword(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_MIC2_LINEIN_CONFIG, 0);
            Data(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_JACK_ENUM_DEVICECONFIG);
            Dword(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_JACK_DEVICECONFIG, DeviceState.JackConfigs[0]);
            Dword(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_LINE_OUT_CONFIG, 0);
            Dword(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_JACK_STATUS, 0x00030001);
            Data(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_JACK_INFO);
            Bool(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_BITMATCH, false);
            Dword(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_SPDIF_OUT_SOURCE, 0);
            Data(F.ETFEATURE_MALCOLM_CONTROL, _etParamMalcolmDeviceControl.ETPARAM_BT_DEVICE_INFO);
            Data(F.ETFEATURE_DIRECTMONITOR_CONTROL, _etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_ENUM_SOURCE);
            for (int i = 0; i < 7; i++)
                Dword(F.ETFEATURE_DIRECTMONITOR_CONTROL, _etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_LINEIN1_ENABLE + i, 0);
            Float(F.ETFEATURE_DIRECTMONITOR_CONTROL, _etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_MIC1_LEVEL, 0, 100, 50, 1);
            Float(F.ETFEATURE_DIRECTMONITOR_CONTROL, _etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_MIC2_LEVEL, 0, 100, 50, 1);

            Dword(F.ETFEATURE_SPKHP_HW_PROFILE_CONTROL, _etParamHWProfileControl.ETPARAM_NUM_HW_PROFILE, 1);
            Dword(F.ETFEATURE_SPKHP_HW_PROFILE_CONTROL, _etParamHWProfileControl.ETPARAM_SAVE_HW_PROFILE, 0);
            Data(F.ETFEATURE_SPKHP_HW_PROFILE_CONTROL, _etParamHWProfileControl.ETPARAM_SAVE_HW_PROFILE_VALID);
            Dword(F.ETFEATURE_SPKHP_HW_PROFILE_CONTROL, _etParamHWProfileControl.ETPARAM_LOAD_HW_PROFILE, 0);
            Data(F.ETFEATURE_SPKHP_HW_PROFILE_CONTROL, _etParamHWProfileControl.ETPARAM_QUERY_HW_PROFILE);
            Dword(F.ETFEATURE_MALCOLM_EFFECTS_PROFILE, _etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_NUM, (uint)DeviceState.FactoryProfiles.GetLength(0));
            Data(F.ETFEATURE_MALCOLM_EFFECTS_PROFILE, _etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_INFO);
            Dword(F.ETFEATURE_MALCOLM_EFFECTS_PROFILE, _etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_SAVE, 0);
            Dword(F.ETFEATURE_MALCOLM_EFFECTS_PROFILE, _etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_LOAD, 0);
            Data(F.ETFEATURE_MALCOLM_EFFECTS_PROFILE, _etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_ACTIVE);
            Data(F.ETFEATURE_MALCOLM_EFFECTS_PROFILE, _etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_DETAIL);
            Data(F.ETFEATURE_MALCOLM_EFFECTS_PROFILE, _etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_AVATARID);
            Dword(F.ETFEATURE_MALCOLM_EFFECTS_PROFILE, _etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_RESTORE, 0);
            Dword(F.ETFEATURE_MALCOLM_EFFECTS_PROFILE, _etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_LOAD_COMPLETE, 0);

            Bool(F.ETFEATURE_DEVICE_CONTROL_PERMISSION, _etParamDeviceControlPermission.ETPARAM_DEVICE_CONTROL_PERMISSION_STATE, true);
            Bool(F.ETFEATURE_DEVICE_CONTROL_EXTENSION, _etParamUSBPowerOverdrive.ETPARAM_USB_POWER_OVERDRIVE, false);
            Bool(F.ETFEATURE_DEVICE_CONTROL_BLUETOOTH, _etParamBluetoothAutoConnect.ETPARAM_BLUETOOTH_AUTOCONNECT, false);
            Bool(F.ETFEATURE_DIRECTAUDIO_LED_CONTROL, _etParamLEDControl.ETPARAM_LED_ONOFF, true);
            Bool(F.ETFEATURE_DIRECTAUDIO_SIREN_CONTROL, _etParamSirenControl.ETPARAM_SIREN_CONTROL, false);
            Data(F.ETFEATURE_DIRECTAUDIO_MISCELLANEOUS, _etParamMiscellaneous.ETPARAM_MISCELLANEOUS_SINGLE_COMMAND);
            Data(F.ETFEATURE_DIRECTAUDIO_MISCELLANEOUS, _etParamMiscellaneous.ETPARAM_MISCELLANEOUS_MULTIPLE_COMMANDS);
            uint[] xena2 = { 1, 1, 0, 0, 100, 10, 0, 0, 1, 1000, 0x100, 0x100 };
            for (int i = 0; i < xena2.Length; i++)
                Dword(F.ETFEATURE_DIRECTAUDIO_XENA2_CONTROL, _etParamXena2Control.ETPARAM_XENA2_CONTROL_SLOTCARD_STATUS + i, xena2[i]);
            Data(F.ETFEATURE_DIRECTAUDIO_BATTERY_STATUS, _etParamBattery.ETPARAM_BATTERY_DEVICE_INFO);
            Dword(F.ETFEATURE_DIRECTAUDIO_BATTERY_STATUS, _etParamBattery.ETPARAM_BATTERY_LEVEL, 100);
            Dword(F.ETFEATURE_DIRECTAUDIO_BATTERY_STATUS, _etParamBattery.ETPARAM_BATTERY_STATUS, 0);
            Bool(F.ETFEATURE_DIRECTAUDIO_ANC_CONTROL, _etParamANC.ETPARAM_ANC_ENABLE, false);
            Data(F.ETFEATURE_PROCESSING_WAVETEST, _etParamWaveTest.ETPARAM_WAVETEST_WHITENOISE);
        }
    }

    // The presets of a feature: the factory ones (IDs 1..n) and the user's (IDs above MAP_Equalizer_PresetUserMin);
    // a preset holds the feature's FLOAT parameters
    class PresetGroup
    {
        public int Enum, Active, Save = -1, Remove = -1;
        public string[] Names;

        public static readonly Dictionary<F, PresetGroup> Of = new Dictionary<F, PresetGroup>();

        static void Add(F AFeature, Enum AEnum, Enum AActive, Enum ASave, Enum ARemove, string ANames)
        {
            Of[AFeature] = new PresetGroup { Enum = Convert.ToInt32(AEnum), Active = Convert.ToInt32(AActive),
                Save = ASave == null ? -1 : Convert.ToInt32(ASave), Remove = ARemove == null ? -1 : Convert.ToInt32(ARemove), Names = ANames.Split(',') };
        }

        static PresetGroup()
        {
            Add(F.ETFEATURE_PROCESSING_PARAM_EQUALIZER, _etParamGraphicEQ.ETPARAM_GEQ_ENUM_PRESET, _etParamGraphicEQ.ETPARAM_GEQ_ACTIVE_PRESET,
                _etParamGraphicEQ.ETPARAM_GEQ_SAVE_PRESET, _etParamGraphicEQ.ETPARAM_GEQ_REMOVE_PRESET,
                "Flat,Acoustic,Classical,Country,Dance,Jazz,New Age,Pop,Rock,Vocal");
            foreach (F micEQ in new F[] { F.ETFEATURE_PROCESSING_VIP_MICEQ, F.ETFEATURE_PROCESSING_VIP_MICEQ2 })
                Add(micEQ, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ENUM_PRESET, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_ACTIVE_PRESET,
                    _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_SAVE_PRESET, _etParamVIP_MicEQ.ETPARAM_VIP_MICEQ_REMOVE_PRESET,
                    "Flat,Preset 1,Preset 2,Preset 3,Preset 4,Preset 5,Preset 6,Preset 7,Preset 8,Preset 9,Preset 10,DM1");
            foreach (F voiceFX in new F[] { F.ETFEATURE_PROCESSING_VIP_VOICEFX, F.ETFEATURE_PROCESSING_VIP_VOICEFX2 })
                Add(voiceFX, _etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ENUM_PRESET, _etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_ACTIVE_PRESET,
                    _etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_SAVE_PRESET, _etParamVIP_VoiceFX.ETPARAM_VIP_VOICEFZ_REMOVE_PRESET,
                    "Neutral,Female to Male,Male to Female,Scrappy Kid,Elderly,Orc,Elf,Dwarf,Alien Brute,Alien Infiltrator,Robot," +
                    "Marine,Emo,Unstable,From Up North,Deep Voice,Munchkin,Demon");
            Add(F.ETFEATURE_PROCESSING_REVERB, _etParamReverb.ETPARAM_REVERB_ENUM_PRESET, _etParamReverb.ETPARAM_REVERB_ACTIVE_PRESET,
                _etParamReverb.ETPARAM_REVERB_SAVE_PRESET, _etParamReverb.ETPARAM_REVERB_REMOVE_PRESET,
                "Auditorium,Ball Park,Bathroom,Cathedral,Chapel,Church,Concert Hall,Default,Garage,Haunted Cavern,Indoor Arena," +
                "Jazz Club,Living Room,Opera House,Psychotic,Recording Studio,Small Room,Theater,Underwater");
            Add(F.ETFEATURE_PROCESSING_EXBASSCONTROL, _etParamEAX3.ETPARAM_EAX3_ENUM_PRESET, _etParamEAX3.ETPARAM_EAX3_ACTIVE_PRESET, null, null,
                "Amphitheater,Jazz Club,Opera Hall,Orchestra Pit,Recital Hall,Royal Hall,Stone Hall,Theater");
        }
    }

    class UserPreset
    {
        public uint Id;
        public byte[] Name;
        public Dictionary<ParamDef, _stParamValue> Values;
    }

    class PresetState
    {
        public uint Active = 1;
        public List<UserPreset> User = new List<UserPreset>();
    }

    class EffectsProfile
    {
        public uint MainID, SubID;
        public byte AvatarID;
        public bool IsDefault = true;
        public Dictionary<ParamDef, _stParamValue> Values;
    }

    public class DeviceState
    {
        public readonly string EndpointID;
        internal readonly bool Recording;   // a capture endpoint's ID starts with {0.0.1.
        public _etContext Context;

        // speakers in bits 0-11, the physical speakers in bits 12-23; headphones are bit 31 alone
        internal static readonly uint[] SpeakerConfigs = { 0x3003, 0x33033, 0x3F03F, 0x63F63F, 0x80000000 };
        internal static readonly string[] SpeakerEQNames = { "None", "Stereo Headphones" };
        internal static readonly uint[] MultiplexOutputs = { 0, 1 };   // front-panel headphones, speakers
        internal static readonly uint[] MultiplexInputs = { 4, 5 };
        internal static readonly string[] DirectMonitorSources = { "Master Microphone", "Microphone 1", "Microphone 2", "Line In 1" };
        internal static readonly string[] VIPSources = { "Line/Mic 1", "Line/Mic 2" };
        internal static readonly uint[] JackConfigs = { 196610u, 2147483650u };
        internal static readonly uint[] JackPinConfigs = { 0x01014010, 0x01A19010 };
        internal static readonly string[] JackNames = { "Line Out", "Microphone" };
        internal static readonly uint[,] FactoryProfiles = { { 1, 1, 1 }, { 2, 1, 5 }, { 3, 1, 9 }, { 65, 1, 13 } };
        static readonly uint[,] MicProfiles = { { 66, 1, 0 }, { 66, 2, 0 }, { 66, 3, 0 }, { 66, 4, 0 } };   // Karaoke, Chat, Broadcast, Recording
        static readonly Dictionary<F, uint> ThxFeatures = new Dictionary<F, uint> {
            { F.ETFEATURE_PROCESSING_3DENGINE, 1 }, { F.ETFEATURE_PROCESSING_DIALOGPLUS, 2 }, { F.ETFEATURE_PROCESSING_SMARTVOLUME, 4 },
            { F.ETFEATURE_PROCESSING_CRYSTALIZER, 8 }, { F.ETFEATURE_PROCESSING_PARAM_EQUALIZER, 16 },
            { F.ETFEATURE_PROCESSING_BASSENHANCEMENT, 32 }, { F.ETFEATURE_PROCESSING_BASSMANAGEMENT, 64 } };

        internal readonly List<SoundCoreDevice> Listeners = new List<SoundCoreDevice>();
        Dictionary<ParamDef, _stParamValue> Values;
        Dictionary<F, PresetState> Presets;
        Dictionary<uint, uint> SpeakerEQ;
        Dictionary<uint, Dictionary<ParamDef, _stParamValue>> ThxSlots;
        List<EffectsProfile> Profiles;
        uint ActiveProfile;
        bool ProfileDirty, Loading;

        internal DeviceState(string AEndpointID)
        {
            EndpointID = AEndpointID;
            Recording = AEndpointID.StartsWith("{0.0.1.");
            Reset();
        }

        // Back to the state the device left the factory in (no events)
        public void Reset()
        {
            lock (this)
            {
                Context = _etContext.ETCONTEXT_STEREO;
                Values = Factory(def => def.Type != _etParamType.ETPARAM_TYPE_DATA);
                Presets = new Dictionary<F, PresetState>();
                foreach (F feature in PresetGroup.Of.Keys) Presets[feature] = new PresetState();
                SpeakerEQ = new Dictionary<uint, uint>();
                ThxSlots = new Dictionary<uint, Dictionary<ParamDef, _stParamValue>>();
                Profiles = new List<EffectsProfile>();
                uint[,] factory = Recording ? MicProfiles : FactoryProfiles;
                for (int i = 0; i < factory.GetLength(0); i++)
                    Profiles.Add(new EffectsProfile { MainID = factory[i, 0], SubID = factory[i, 1],
                        AvatarID = (byte)factory[i, 2], Values = Factory(def => def.Efx >= 0) });
                ActiveProfile = 0;
                ProfileDirty = false;
            }
        }

        // A parameter's value: bool, uint (DWORD, or the active preset ID) or float
        public object GetValue(_etFeature AFeature, int AParamID)
        {
            lock (this)
            {
                _stParamValue v = Read(ParamDef.Of(AFeature, AParamID));
                if (v.paramType == _etParamType.ETPARAM_TYPE_BOOLEAN) return v.paramVal.boolVal != 0;
                if (v.paramType == _etParamType.ETPARAM_TYPE_DWORD) return v.paramVal.dwordVal;
                return v.paramVal.floatVal;
            }
        }

        // Sets a value as the hardware would (the bound objects get ParamChanged)
        public void SetValue(_etFeature AFeature, int AParamID, object AValue)
        {
            lock (this)
            {
                ParamDef def = ParamDef.Of(AFeature, AParamID);
                _stParamValue v = IsActivePreset(def) ? Dword(Convert.ToUInt32(AValue)) : def.Value(Convert.ToDouble(AValue));
                Write(def, v);
            }
        }

        static _stParamValue Dword(uint AValue)
        {
            _stParamValue v = new _stParamValue();
            v.paramType = _etParamType.ETPARAM_TYPE_DWORD;
            v.paramVal.dwordVal = AValue;
            return v;
        }

        static bool IsActivePreset(ParamDef ADef)
        {
            PresetGroup g;
            return PresetGroup.Of.TryGetValue(ADef.Feature, out g) && g.Active == ADef.Id;
        }

        static Dictionary<ParamDef, _stParamValue> Factory(Predicate<ParamDef> AWhich)
        {
            Dictionary<ParamDef, _stParamValue> result = new Dictionary<ParamDef, _stParamValue>();
            foreach (ParamDef def in ParamDef.All)
                if (AWhich(def)) result[def] = IsActivePreset(def) ? Dword(1) : def.Value(def.Def);
            return result;
        }

        Dictionary<ParamDef, _stParamValue> Snapshot(Predicate<ParamDef> AWhich)
        {
            Dictionary<ParamDef, _stParamValue> result = new Dictionary<ParamDef, _stParamValue>();
            foreach (ParamDef def in ParamDef.All)
                if (AWhich(def)) result[def] = Read(def);
            return result;
        }

        // Active preset IDs go last: setting a preset's parameters makes the preset "custom"
        void Apply(Dictionary<ParamDef, _stParamValue> AValues)
        {
            foreach (bool activePresets in new bool[] { false, true })
                foreach (KeyValuePair<ParamDef, _stParamValue> item in AValues)
                    if (IsActivePreset(item.Key) == activePresets) Write(item.Key, item.Value);
        }

        internal _stParamValue Read(ParamDef ADef)
        {
            if (IsActivePreset(ADef)) return Dword(Presets[ADef.Feature].Active);
            if (ADef.Type == _etParamType.ETPARAM_TYPE_DATA) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
            return Values[ADef];
        }

        void Write(ParamDef ADef, _stParamValue AValue, uint AParam = 0)
        {
            PresetGroup g;
            PresetGroup.Of.TryGetValue(ADef.Feature, out g);
            if (g != null && g.Active == ADef.Id)
                Presets[ADef.Feature].Active = AValue.paramVal.dwordVal;
            else
            {
                Values[ADef] = AValue;
                if (g != null && ADef.Type == _etParamType.ETPARAM_TYPE_FLOAT && Presets[ADef.Feature].Active != 0)
                {
                    Presets[ADef.Feature].Active = 0;
                    Fire(ADef.Feature, g.Active);
                }
            }
            if (ADef.Efx >= 0 && !Loading) ProfileDirty = true;
            Fire(ADef.Feature, ADef.Id, AParam);

            // One surround type is active: switching virtual (type 1) or stereo surround (type 2) on switches the other off
            int surround = Array.IndexOf(new[] { F.ETFEATURE_PROCESSING_3DENGINE, F.ETFEATURE_PROCESSING_SIMPLESURROUND }, ADef.Feature);
            if (surround >= 0 && ADef.Id == 0 && AValue.paramVal.boolVal != 0)
            {
                ParamDef other = ParamDef.Of(surround == 0 ? F.ETFEATURE_PROCESSING_SIMPLESURROUND : F.ETFEATURE_PROCESSING_3DENGINE, 0);
                Write(other, other.Value(0));
                Write(ParamDef.Of(F.ETFEATURE_SPKHP_SURROUND_TYPE, (int)_etParamSurroundType.ETPARAM_SURROUND_TYPE_ACTIVE), Dword((uint)surround + 1));
            }
        }

        internal void Fire(F AFeature, int AParamId, uint AParam = 0)
        {
            _stEventInfo info = new _stEventInfo();
            info.@event = _etEventMask.etEventMask_ParamChanged;
            info.eventData.callbackParam.featureId = (int)AFeature;
            info.eventData.callbackParam.paramId = (uint)AParamId;
            info.eventData.callbackParam.param = AParam;
            foreach (SoundCoreDevice listener in Listeners.ToArray())
                if (listener.Callback != null && (listener.EventMask & (uint)_etEventMask.etEventMask_ParamChanged) != 0)
                    listener.Callback.EventCallback(info);
        }

        internal void RestoreFactory()
        {
            Apply(Factory(def => def.Type != _etParamType.ETPARAM_TYPE_DATA || IsActivePreset(def)));
        }

        internal void SetTyped(ParamDef ADef, _stParamValue AValue)
        {
            if (ADef.Type == _etParamType.ETPARAM_TYPE_DATA || AValue.paramType != ADef.Type) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
            if (ADef.Type == _etParamType.ETPARAM_TYPE_FLOAT) AValue = ADef.Value(AValue.paramVal.floatVal);
            uint index = AValue.paramVal.dwordVal;
            switch (ADef.Name)
            {
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_SAVE):
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_LOAD):
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_RESTORE):
                    if (index >= Profiles.Count) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
                    break;
                case nameof(_etParamHWProfileControl.ETPARAM_SAVE_HW_PROFILE):
                case nameof(_etParamHWProfileControl.ETPARAM_LOAD_HW_PROFILE):
                    if (!IsThxSlot(index)) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
                    break;
            }
            // a restore reports the restored profile's index
            Write(ADef, AValue, ADef.Name == nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_RESTORE) ? index : 0);

            // The THX hardware profile slots hold the settings of the THX effects, bass management and equalizer
            Predicate<ParamDef> thx = def => ThxFeatures.ContainsKey(def.Feature) && def.Type != _etParamType.ETPARAM_TYPE_DATA;
            switch (ADef.Name)
            {
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_SAVE):
                    Profiles[(int)index].Values = Snapshot(def => def.Efx >= 0);
                    Profiles[(int)index].IsDefault = false;
                    Fire(ADef.Feature, (int)_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_INFO, index);
                    Fire(ADef.Feature, (int)_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_DETAIL, index);
                    break;
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_RESTORE):
                    Profiles[(int)index].Values = Factory(def => def.Efx >= 0);
                    Profiles[(int)index].IsDefault = true;
                    Fire(ADef.Feature, (int)_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_INFO, index);
                    break;
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_LOAD):
                    Loading = true;
                    try { Apply(Profiles[(int)index].Values); }
                    finally { Loading = false; }
                    ActiveProfile = index;
                    ProfileDirty = false;
                    Fire(ADef.Feature, (int)_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_ACTIVE);
                    Fire(ADef.Feature, (int)_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_LOAD_COMPLETE);
                    break;
                case nameof(_etParamHWProfileControl.ETPARAM_SAVE_HW_PROFILE):
                    ThxSlots[index] = Snapshot(thx);
                    Fire(ADef.Feature, (int)_etParamHWProfileControl.ETPARAM_SAVE_HW_PROFILE_VALID);
                    break;
                case nameof(_etParamHWProfileControl.ETPARAM_LOAD_HW_PROFILE):
                    Apply(ThxSlots.ContainsKey(index) ? ThxSlots[index] : Factory(thx));
                    break;
            }
        }

        // The THX hardware profile slots are 1 to NUM_HW_PROFILE
        bool IsThxSlot(uint AIndex)
        {
            return AIndex >= 1 && AIndex <= Values[ParamDef.Of(F.ETFEATURE_SPKHP_HW_PROFILE_CONTROL, (int)_etParamHWProfileControl.ETPARAM_NUM_HW_PROFILE)].paramVal.dwordVal;
        }

        static void Need(ref _PARAM_DATA AData, int ASize)
        {
            if (AData.paramData == IntPtr.Zero || AData.paramSize < ASize) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
        }

        static T Take<T>(ref _PARAM_DATA AData)
        {
            Need(ref AData, Marshal.SizeOf<T>());
            return Marshal.PtrToStructure<T>(AData.paramData);
        }

        static void Put<T>(ref _PARAM_DATA AData, T AValue)
        {
            Need(ref AData, Marshal.SizeOf<T>());
            Marshal.StructureToPtr(AValue, AData.paramData, false);
        }

        // The index, ID or mask a request carries in its first field; an index past the list ends the enumeration
        static int Item(ref _PARAM_DATA AData, int ASize, int ACount)
        {
            Need(ref AData, ASize);
            int index = Marshal.ReadInt32(AData.paramData);
            if (index < 0 || index >= ACount) throw SoundCoreDevice.Error(SoundCoreDevice.E_NOMOREITEMS);
            return index;
        }

        static void PutText(IntPtr AData, int AOffset, string AText, int AChars, bool AWide)
        {
            byte[] text = (AWide ? Encoding.Unicode : Encoding.ASCII).GetBytes(AText);
            byte[] field = new byte[AChars * (AWide ? 2 : 1)];
            Array.Copy(text, field, Math.Min(text.Length, field.Length - (AWide ? 2 : 1)));
            Marshal.Copy(field, 0, AData + AOffset, field.Length);
        }

        internal void GetData(ParamDef ADef, ref _PARAM_DATA AData)
        {
            IntPtr p = AData.paramData;
            PresetGroup g;
            int i;
            if (PresetGroup.Of.TryGetValue(ADef.Feature, out g) && ADef.Id == g.Enum)
            {
                // stEnumPresetData: index, presetInfo { presetType, presetId, presetName[64] }
                PresetState presets = Presets[ADef.Feature];
                i = Item(ref AData, 76, g.Names.Length + presets.User.Count);
                bool factory = (i < g.Names.Length);
                Marshal.WriteInt32(p, 4, factory ? 0 : 1);
                Marshal.WriteInt32(p, 8, factory ? i + 1 : (int)presets.User[i - g.Names.Length].Id);
                if (factory) PutText(p, 12, g.Names[i], 32, true);
                else Marshal.Copy(presets.User[i - g.Names.Length].Name, 0, p + 12, 64);
                return;
            }
            if (g != null && ADef.Id == g.Active)
            {
                Need(ref AData, 4);
                Marshal.WriteInt32(p, (int)Presets[ADef.Feature].Active);
                return;
            }
            switch (ADef.Name)
            {
                case nameof(_etParamProcessingControl.ETPARAM_PROCESSING_RETURN_SPEAKERMASK):
                    i = Item(ref AData, 8, SpeakerConfigs.Length);
                    Put(ref AData, new _stEnumSpeakerConfigData { index = i, speakerMask = SpeakerConfigs[i] });
                    break;
                case nameof(_etParamSpeakerEnhancement.ETPARAM_SPKHP_ENUM_SEPRESET):
                    _stEnumSpeakerEnhancementPresetV2 sePreset = Take<_stEnumSpeakerEnhancementPresetV2>(ref AData);
                    if (sePreset.SEPreset.index >= SpeakerEQNames.Length || Array.IndexOf(SpeakerConfigs, sePreset.SEPreset.speakerConfig) < 0)
                        throw SoundCoreDevice.Error(SoundCoreDevice.E_NOMOREITEMS);
                    sePreset.presetId = (int)sePreset.SEPreset.index;
                    sePreset.displayName = SoundCoreDevice.Wide(SpeakerEQNames[sePreset.presetId], 64);
                    sePreset.imageFile = new ushort[260];
                    Put(ref AData, sePreset);
                    break;
                case nameof(_etParamSpeakerEnhancement.ETPARAM_SPKHP_SEPRESET):
                    _stSpeakerEnhancementPreset current = Take<_stSpeakerEnhancementPreset>(ref AData);
                    uint index;
                    SpeakerEQ.TryGetValue(current.speakerConfig, out index);
                    current.index = index;
                    Put(ref AData, current);
                    break;
                case nameof(_etParamMalcolmDeviceControl.ETPARAM_ENUM_MULTIPLEX_OUTPUTS):
                    i = Item(ref AData, 8, MultiplexOutputs.Length);
                    Put(ref AData, new _stEnumMultiplexOutputsItemsData { index = i, dwItem = MultiplexOutputs[i] });
                    break;
                case nameof(_etParamMalcolmDeviceControl.ETPARAM_ENUM_MULTIPLEX_INPUT):
                    i = Item(ref AData, 8, MultiplexInputs.Length);
                    Put(ref AData, new _stEnumMultiplexInputItemsData { index = i, dwItem = MultiplexInputs[i] });
                    break;
                case nameof(_etParamDirectMonitorControl.ETPARAM_DIRECTMONITOR_ENUM_SOURCE):
                    i = Item(ref AData, 8, DirectMonitorSources.Length);
                    Put(ref AData, new _stDirectMonitorInputSourceInfo { index = i, source = (_etDirectMonitorInputSource)i,
                        DeviceName = SoundCoreDevice.Wide(DirectMonitorSources[i], 64), deviceId = SoundCoreDevice.Wide(EndpointID, 260) });
                    break;
                case nameof(_etParamMalcolmDeviceControl.ETPARAM_ENUM_ASSOCIATED_DEVICE):
                    List<string> others = SoundCoreDevice.EndpointIDs();
                    others.Remove(EndpointID);
                    i = Item(ref AData, 8, others.Count);
                    Put(ref AData, new _stAssociatedDeviceInfo { index = i, DeviceName = SoundCoreDevice.Wide(others[i], 64),
                        deviceId = SoundCoreDevice.Wide(others[i], 260) });
                    break;
                case nameof(_etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_ENUM_SOURCE):
                    i = Item(ref AData, 8, 2);
                    Put(ref AData, new _stMicrophoneConfigSourceInfo { index = i, source = (_etMicrophoneConfigSource)i });
                    break;
                case nameof(_etParamSystemMicrophoneConfig.ETPARAM_MICROPHONE_ENUM_TYPE):
                    _stMicrophoneConfigTypeInfo types = Take<_stMicrophoneConfigTypeInfo>(ref AData);
                    if ((int)types.source < 0 || (int)types.source > 1) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
                    types.type = 0x3;   // vocal and instrument microphones
                    Put(ref AData, types);
                    break;
                case nameof(_etParamProcessingControl.ETPARAM_PROCESSING_CONTROL_ENUM_VIP_SOURCE):
                    // stVIPInputSourceInfo: index, source, DeviceName[32], deviceId[260] (UTF-16)
                    i = Item(ref AData, 592, VIPSources.Length);
                    Marshal.WriteInt32(p, 4, i + 1);
                    PutText(p, 8, VIPSources[i], 32, true);
                    PutText(p, 72, EndpointID, 260, true);
                    break;
                case nameof(_etParamMalcolmDeviceControl.ETPARAM_JACK_ENUM_DEVICECONFIG):
                    // stEnumDeviceConfigurationData: index, jackUsageConfig
                    i = Item(ref AData, 8, JackConfigs.Length);
                    Marshal.WriteInt32(p, 4, (int)JackConfigs[i]);
                    break;
                case nameof(_etParamMalcolmDeviceControl.ETPARAM_JACK_INFO):
                    // stJackInfo: jack (mask), jackCaps, jackConfig, DeviceName[64] (ANSI), jackConfigEx
                    Need(ref AData, 80);
                    i = Array.IndexOf(new uint[] { 1, 2 }, (uint)Marshal.ReadInt32(p));
                    if (i < 0) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
                    Marshal.WriteInt32(p, 4, 0);
                    Marshal.WriteInt32(p, 8, (int)JackPinConfigs[i]);
                    PutText(p, 12, JackNames[i], 64, false);
                    Marshal.WriteInt32(p, 76, i);
                    break;
                case nameof(_etParamMalcolmDeviceControl.ETPARAM_BT_DEVICE_INFO):
                    // stBluetoothDeviceInfo: VendorID, ProductID, BluetoothBroadcastName[257] (UTF-16); no Bluetooth device is connected
                    Need(ref AData, 524);
                    Marshal.WriteInt32(p, 0, 0);
                    Marshal.WriteInt32(p, 4, 0);
                    PutText(p, 8, "", 257, true);
                    break;
                case nameof(_etParamBattery.ETPARAM_BATTERY_DEVICE_INFO):
                    // stBatteryInfo: MaxLevel, MinLevel, StepSize
                    Need(ref AData, 12);
                    Marshal.WriteInt32(p, 0, 100);
                    Marshal.WriteInt32(p, 4, 0);
                    Marshal.WriteInt32(p, 8, 10);
                    break;
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_INFO):
                    // stProfileInfo: ProfileIndex, ProfileMainID, ProfileSubID, IsDefault, IsCustomizable, IsAutoSave (4-byte BOOLs)
                    i = Item(ref AData, 24, Profiles.Count);
                    Marshal.WriteInt32(p, 4, (int)Profiles[i].MainID);
                    Marshal.WriteInt32(p, 8, (int)Profiles[i].SubID);
                    Marshal.WriteInt32(p, 12, Profiles[i].IsDefault ? 1 : 0);
                    Marshal.WriteInt32(p, 16, 1);
                    Marshal.WriteInt32(p, 20, 0);
                    break;
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_ACTIVE):
                    // stActiveProfile: ProfileIndex, IsDirty
                    Need(ref AData, 8);
                    Marshal.WriteInt32(p, 0, (int)ActiveProfile);
                    Marshal.WriteInt32(p, 4, ProfileDirty ? 1 : 0);
                    break;
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_AVATARID):
                    // stProfileAvatarID: index, AvatarID (byte)
                    i = Item(ref AData, 8, Profiles.Count);
                    Marshal.WriteByte(p, 4, Profiles[i].AvatarID);
                    break;
                case nameof(_etParamEffectsProfile.ETPARAM_EFFECTS_PROFILE_DETAIL):
                    // stProfileEffectsDetail: ProfileIndex, NumEffectsParam, EffectsParamDetail (CoTaskMem array of
                    // stEffectsParamDetail: ProfileEffectID, ProfileEffectParamID, ParamValue[4], ParamType; 12 bytes)
                    i = Item(ref AData, 16, Profiles.Count);
                    Dictionary<ParamDef, _stParamValue> values = Profiles[i].Values;
                    IntPtr items = Marshal.AllocCoTaskMem(12 * values.Count), item = items;
                    foreach (KeyValuePair<ParamDef, _stParamValue> value in values)
                    {
                        Marshal.WriteByte(item, 0, (byte)(value.Key.Efx >> 8));
                        Marshal.WriteByte(item, 1, (byte)value.Key.Efx);
                        Marshal.WriteInt32(item, 2, (value.Value.paramType == _etParamType.ETPARAM_TYPE_BOOLEAN) ? value.Value.paramVal.boolVal : (int)value.Value.paramVal.dwordVal);
                        Marshal.WriteInt32(item, 8, (int)value.Value.paramType);
                        item += 12;
                    }
                    Marshal.WriteInt32(p, 4, values.Count);
                    Marshal.WriteIntPtr(p, 8, items);
                    break;
                case nameof(_etParamHWProfileControl.ETPARAM_SAVE_HW_PROFILE_VALID):
                case nameof(_etParamHWProfileControl.ETPARAM_QUERY_HW_PROFILE):
                    // stProfileEfxParamData: index, then bIsValid (BOOL, every slot) or ProfileEfx (the effects switched on in the slot)
                    Need(ref AData, 8);
                    Dictionary<ParamDef, _stParamValue> slot;
                    uint slotIndex = (uint)Marshal.ReadInt32(p);
                    ThxSlots.TryGetValue(slotIndex, out slot);
                    uint efx = 0;   // the ENABLE parameter of each of these features has ID 0
                    if (slot != null)
                        foreach (KeyValuePair<ParamDef, _stParamValue> value in slot)
                            if (value.Key.Id == 0 && value.Value.paramVal.boolVal != 0) efx |= ThxFeatures[value.Key.Feature];
                    Marshal.WriteInt32(p, 4, ADef.Name == nameof(_etParamHWProfileControl.ETPARAM_QUERY_HW_PROFILE) ? (int)efx : (IsThxSlot(slotIndex) ? 1 : 0));
                    break;
                default:
                    throw SoundCoreDevice.Error(SoundCoreDevice.E_NOMOREITEMS);
            }
        }

        internal void SetData(ParamDef ADef, ref _PARAM_DATA AData)
        {
            IntPtr p = AData.paramData;
            PresetGroup g;
            PresetGroup.Of.TryGetValue(ADef.Feature, out g);
            if (g != null && (ADef.Id == g.Active || ADef.Id == g.Save || ADef.Id == g.Remove))
            {
                PresetState presets = Presets[ADef.Feature];
                Need(ref AData, (ADef.Id == g.Save) ? 64 : 4);
                uint id = (uint)Marshal.ReadInt32(p);
                UserPreset user = presets.User.Find(u => u.Id == id);
                Predicate<ParamDef> members = def => def.Feature == ADef.Feature && def.Type == _etParamType.ETPARAM_TYPE_FLOAT;
                if (ADef.Id == g.Save)
                {
                    // stSavePresetData: presetName[64] (UTF-16); the new preset becomes the active one
                    user = new UserPreset { Id = (uint)_etMAP.MAP_Equalizer_PresetUserMin + 1, Name = new byte[64], Values = Snapshot(members) };
                    foreach (UserPreset u in presets.User) user.Id = Math.Max(user.Id, u.Id + 1);
                    Marshal.Copy(p, user.Name, 0, 64);
                    presets.User.Add(user);
                    presets.Active = user.Id;
                }
                else if (ADef.Id == g.Remove)
                {
                    if (user == null) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
                    presets.User.Remove(user);
                    if (presets.Active == id) presets.Active = 0;
                }
                else
                {
                    if (user == null && id > g.Names.Length) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
                    if (id != 0) Apply(user != null ? user.Values : Factory(members));
                    presets.Active = id;
                }
                if (ADef.Id != g.Active) Fire(ADef.Feature, g.Active);
            }
            else switch (ADef.Name)
            {
                case nameof(_etParamSpeakerEnhancement.ETPARAM_SPKHP_SEPRESET):
                    _stSpeakerEnhancementPreset sePreset = Take<_stSpeakerEnhancementPreset>(ref AData);
                    if (sePreset.index >= SpeakerEQNames.Length) throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
                    SpeakerEQ[sePreset.speakerConfig] = sePreset.index;
                    break;
                case nameof(_etParamMiscellaneous.ETPARAM_MISCELLANEOUS_SINGLE_COMMAND):
                    Need(ref AData, 12);
                    Command(p);
                    break;
                case nameof(_etParamMiscellaneous.ETPARAM_MISCELLANEOUS_MULTIPLE_COMMANDS):
                    // stMiscellaneousMultipleCommands: dwReserved, dwCount, ptMiscellaneousSingleCommandArray
                    Need(ref AData, 16);
                    IntPtr command = Marshal.ReadIntPtr(p, 8);
                    for (int i = 0; i < Marshal.ReadInt32(p, 4); i++, command += 12)
                        Command(command);
                    break;
                case nameof(_etParamWaveTest.ETPARAM_WAVETEST_WHITENOISE):
                    // stSpeakerWhiteNoiseTestControls: bControl (byte), dwChannelMask, usDurationInSeconds; nothing plays here
                    Need(ref AData, 12);
                    break;
                default:
                    throw SoundCoreDevice.Error(SoundCoreDevice.E_INVALIDARG);
            }
            Fire(ADef.Feature, ADef.Id);
        }

        // stMiscellaneousSingleCommand: paramType, paramSrcID, flValue; commands for parameters the device lacks are ignored.
        // The microphone's (param types below 87, ParamType_CMSS3DEnable) go to the card's recording endpoint.
        void Command(IntPtr ACommand)
        {
            ParamDef def;
            if (!ParamDef.ByMisc.TryGetValue(Marshal.ReadInt32(ACommand, 0) | (Marshal.ReadInt32(ACommand, 4) << 16), out def))
                return;
            DeviceState dev = ((def.Misc & 0xFFFF) < 87 && SoundCoreDevice.CardRecording != null) ? SoundCoreDevice.CardRecording : this;
            lock (dev) dev.Write(def, def.Value(BitConverter.Int32BitsToSingle(Marshal.ReadInt32(ACommand, 8))));
        }
    }
}
