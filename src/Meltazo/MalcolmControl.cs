/*
 * Keeps one sound-core object per bound endpoint in two dictionaries keyed by endpoint ID, one for
 * playback and one for recording, plus a selected object of each kind that the control calls act
 * on. A bind call must run before the matching select call can point a selection at the new
 * object; rebinding an ID that is already selected moves the selection to the replacement.
 * Parameter, preset and list calls use the recording object for three microphone-related groups
 * and the playback object for all others, and return false when that selection is empty. Events
 * from each bound object are mapped back to control IDs through a lookup built on first use and
 * raised through MalcolmCallback.
 */
using System;
using System.Collections.Generic;
using CTSoundCore;

namespace Meltazo
{
    public class MalcolmControl
    {
        public const int MaxPresetChars = 32;

        /// <summary>
        /// An entry exists only after a successful bind, or after any bind in internal test mode,
        /// and is dropped by RemoveEndpoint.
        /// </summary>
        private Dictionary<string, SoundCoreObject> PlaybackObjectList = new Dictionary<string, SoundCoreObject>();
        private Dictionary<string, SoundCoreObject> RecordingObjectList = new Dictionary<string, SoundCoreObject>();
        /// <summary>
        /// Each selection is null or a value of its dictionary; it is cleared when that entry is
        /// removed.
        /// </summary>
        private SoundCoreObject PlaybackObject = null;
        private SoundCoreObject RecordingObject = null;
        /// <summary>
        /// Reverse map from packed feature and param IDs to control IDs; built on the first
        /// callback that finds a selected object and kept afterwards, ClearAllEndpoints included.
        /// </summary>
        private Dictionary<long, MalcolmControlID> ParamControlIDList = null;

        /// <summary>
        /// Copied into each object at bind time, so a later SetSupportedBluetoothConnectedDevice
        /// affects only objects bound after it.
        /// </summary>
        private bool bCheckBTDevice = false;
        private uint dwSupportedBTDeviceVID = 0;
        private uint dwSupportedBTDevicePID = 0;

        public event MalcolmCallbackHandler MalcolmCallback;

        public MalcolmControl()
        {
        }

        #region Endpoints

        public MalCtrlInitResult BindPlaybackEndpoint(string ACLSID, string AEndpointID)
        {
            return BindEndpoint(PlaybackObjectList, ACLSID, AEndpointID);
        }

        public MalCtrlInitResult BindRecordingEndpoint(string ACLSID, string AEndpointID)
        {
            return BindEndpoint(RecordingObjectList, ACLSID, AEndpointID);
        }

        private MalCtrlInitResult BindEndpoint(Dictionary<string, SoundCoreObject> AObjectList, string ACLSID, string AEndpointID)
        {
            // Any object already bound to this ID is unhooked and uninitialized first, so no
            // selection is left pointing at an uninitialized object.
            SoundCoreObject OldObject = RemoveEndpoint(AObjectList, AEndpointID);
            // Both selections are checked, whichever dictionary the old object came from.
            bool bWasPlayback = (OldObject != null) && (OldObject == PlaybackObject);
            bool bWasRecording = (OldObject != null) && (OldObject == RecordingObject);
            if (bWasPlayback)
                PlaybackObject = null;
            if (bWasRecording)
                RecordingObject = null;

            SoundCoreObject SndCoreObject = new SoundCoreObject(ACLSID, AEndpointID, bCheckBTDevice, dwSupportedBTDeviceVID, dwSupportedBTDevicePID);
            // In internal test mode an object that failed to initialize is still registered;
            // otherwise the result tells a hardware bind failure from a later context failure, the
            // object is uninitialized, and the cleared selection stays null.
            if (!SndCoreObject.IsInitialized && !MalcolmUtil.IsInternalTest())
            {
                Util.PrintDebug("Bind endpoint fail: " + AEndpointID);
                MalCtrlInitResult Result = SndCoreObject.BindHardwareSuccess ? MalCtrlInitResult.GetContextFail : MalCtrlInitResult.BindHardwareFail;
                SndCoreObject.Uninitialize();
                return Result;
            }

            // The handler is attached only to registered objects, matching the detach in
            // RemoveEndpoint.
            SndCoreObject.evtSoundCoreCallbackHandler += new SoundCoreCallbackHandler(OnSoundCoreCallback);
            AObjectList[AEndpointID] = SndCoreObject;
            // On success the replacement takes over the selection the old object held, so
            // rebinding the selected ID needs no new select call.
            if (bWasPlayback)
                PlaybackObject = SndCoreObject;
            if (bWasRecording)
                RecordingObject = SndCoreObject;
            return MalCtrlInitResult.Success;
        }

        public void SelectPlaybackEndpoint(string AEndpointID)
        {
            // TryGetValue writes the field directly, so an unknown ID sets the selection to null
            // instead of keeping the previous one.
            PlaybackObjectList.TryGetValue(AEndpointID, out PlaybackObject);
        }

        public void SelectRecordingEndpoint(string AEndpointID)
        {
            RecordingObjectList.TryGetValue(AEndpointID, out RecordingObject);
        }

        public void RemovePlaybackEndpoint(string AEndpointID)
        {
            // The selection is cleared only when the removed object is the selected one.
            if (RemoveEndpoint(PlaybackObjectList, AEndpointID) == PlaybackObject)
                PlaybackObject = null;
        }

        public void RemoveRecordingEndpoint(string AEndpointID)
        {
            if (RemoveEndpoint(RecordingObjectList, AEndpointID) == RecordingObject)
                RecordingObject = null;
        }

        private SoundCoreObject RemoveEndpoint(Dictionary<string, SoundCoreObject> AObjectList, string AEndpointID)
        {
            SoundCoreObject SndCoreObject;
            // A null or unbound ID returns null without changing anything.
            if (AEndpointID == null || !AObjectList.TryGetValue(AEndpointID, out SndCoreObject))
                return null;

            // A new delegate instance detaches the handler because delegates compare equal by
            // target and method; detaching comes before the object is uninitialized.
            SndCoreObject.evtSoundCoreCallbackHandler -= new SoundCoreCallbackHandler(OnSoundCoreCallback);
            SndCoreObject.Uninitialize();
            AObjectList.Remove(AEndpointID);
            return SndCoreObject;
        }

        public void ClearAllEndpoints()
        {
            // The keys are copied into a list first because removing entries while enumerating a
            // dictionary's key collection throws InvalidOperationException.
            foreach (string EndpointID in new List<string>(PlaybackObjectList.Keys))
                RemovePlaybackEndpoint(EndpointID);
            foreach (string EndpointID in new List<string>(RecordingObjectList.Keys))
                RemoveRecordingEndpoint(EndpointID);
        }

        public SoundCoreObject GetCurrentPlaybackSoundcoreObject()
        {
            return PlaybackObject;
        }

        public SoundCoreObject GetCurrentRecordingSoundcoreObject()
        {
            return RecordingObject;
        }

        public string GetCurrentPlaybackEndpointID()
        {
            return (PlaybackObject != null) ? PlaybackObject.GetEndpointID : "";
        }

        public string GetCurrentRecordingEndpointID()
        {
            return (RecordingObject != null) ? RecordingObject.GetEndpointID : "";
        }

        public void SetSupportedBluetoothConnectedDevice(bool ACheckBTDevice, uint ASupportedBTDeviceVID, uint ASupportedBTDevicePID)
        {
            bCheckBTDevice = ACheckBTDevice;
            dwSupportedBTDeviceVID = ASupportedBTDeviceVID;
            dwSupportedBTDevicePID = ASupportedBTDevicePID;
        }

        public bool CheckBluetoothConnectedToCorrectDevice()
        {
            // False when no playback object is selected; otherwise the object does the check.
            return (PlaybackObject != null) && PlaybackObject.CheckBluetoothConnectedToCorrectDevice();
        }

        #endregion

        #region Device control permission

        public bool GetDeviceControlPermitted()
        {
            // Needs at least one selection, and every selected object must hold the permitted
            // flag; playback permitted with no recording selection gives true, while no selection
            // at all gives false.
            return (PlaybackObject != null || RecordingObject != null) &&
                (PlaybackObject == null || PlaybackObject.DeviceControlPermitted) &&
                (RecordingObject == null || RecordingObject.DeviceControlPermitted);
        }

        public bool SetDeviceControlPermissionState(bool APermit)
        {
            bool bResult = (PlaybackObject != null || RecordingObject != null);
            // &= evaluates both calls, so the recording object is still updated after the playback
            // one fails; with no selection the result is false.
            if (PlaybackObject != null)
                bResult &= SetDeviceControlPermissionState(PlaybackObject, APermit);
            if (RecordingObject != null)
                bResult &= SetDeviceControlPermissionState(RecordingObject, APermit);
            return bResult;
        }

        public bool SetDeviceControlPermissionState(SoundCoreObject ASndCoreObject, bool APermit)
        {
            if (ASndCoreObject == null)
                return false;

            bool bPermitted = APermit;
            // Without the permission control the request is only recorded locally; with it the
            // value is written and read back, and a failed write or read records false.
            if (ASndCoreObject.HasMalcolmControlID(MalcolmControlID.DeviceControlPermissionState))
            {
                if (!ASndCoreObject.SetParamBool(MalcolmControlID.DeviceControlPermissionState, APermit) ||
                    !ASndCoreObject.GetParamBool(MalcolmControlID.DeviceControlPermissionState, out bPermitted))
                    bPermitted = false;
            }
            ASndCoreObject.DeviceControlPermitted = bPermitted;
            // True when the recorded state equals the request, so a revoke returns true even if
            // the device call failed, because the recorded value is then false as requested.
            return bPermitted == APermit;
        }

        public void RevokeDeviceControlPermissionState()
        {
            // Only the local flags change; no device call is made.
            if (PlaybackObject != null)
                PlaybackObject.DeviceControlPermitted = false;
            if (RecordingObject != null)
                RecordingObject.DeviceControlPermitted = false;
        }

        #endregion

        #region Context

        public _etContext GetCurrentModeID()
        {
            // The mode comes from the playback object only; without one the result is
            // ETCONTEXT_INVALID.
            return (PlaybackObject != null) ? PlaybackObject.CurrentContextID : _etContext.ETCONTEXT_INVALID;
        }

        public bool ChangeContext(_etContext AContext, bool ARestoreFactory)
        {
            // ARestoreFactory picks the factory restore state, otherwise the default one.
            return (PlaybackObject != null) && PlaybackObject.SetContext(AContext,
                ARestoreFactory ? _etRestoreState.ETRESTORESTATE_FACTORY : _etRestoreState.ETRESTORESTATE_DEFAULT);
        }

        public bool RefreshContext()
        {
            // |= still refreshes the recording object after the playback refresh succeeds, and the
            // result is true if either refresh succeeds; with no playback selection the first part
            // is false.
            bool bResult = RefreshContext(PlaybackObject);
            if (RecordingObject != null)
                bResult |= RefreshContext(RecordingObject);
            return bResult;
        }

        public bool RefreshContext(SoundCoreObject ASndCoreObject)
        {
            return (ASndCoreObject != null) && ASndCoreObject.RefreshContext();
        }

        public bool RestoreDefault()
        {
            // The recording object is restored even when the playback selection is null, because
            // &= evaluates its right side, but the result is then false.
            bool bResult = (PlaybackObject != null) && PlaybackObject.RestoreDefault();
            if (RecordingObject != null)
                bResult &= RecordingObject.RestoreDefault();
            return bResult;
        }

        #endregion

        #region Features and controls

        private SoundCoreObject GetSoundCoreObject(MalcolmControlID AID)
        {
            // The group is the control ID divided by 100 with the remainder dropped, so an ID
            // value of 1207 falls in group 12; only the three listed groups go to the recording
            // object, and the returned object can be null.
            switch ((MalcolmGroupID)((int)AID / 100))
            {
                case MalcolmGroupID.MicrophoneLineIn:
                case MalcolmGroupID.MicrophoneLineIn2:
                case MalcolmGroupID.MicReverb:
                    return RecordingObject;
            }
            return PlaybackObject;
        }

        public bool HasFeatureID(_etFeature AFeatureID)
        {
            // One selected object having the feature is enough; || stops at the first match.
            return ((PlaybackObject != null) && PlaybackObject.HasFeatureID(AFeatureID)) ||
                ((RecordingObject != null) && RecordingObject.HasFeatureID(AFeatureID));
        }

        public bool ValidateFeature(_etFeature AFeatureID)
        {
            return ((PlaybackObject != null) && PlaybackObject.ValidateFeature(AFeatureID)) ||
                ((RecordingObject != null) && RecordingObject.ValidateFeature(AFeatureID));
        }

        public bool HasMalcolmControlID(MalcolmControlID AID)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.HasMalcolmControlID(AID);
        }

        public bool ValidateParamInfo(MalcolmControlID AID)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.ValidateParamInfo(AID);
        }

        public bool GetParamInfoRange(MalcolmControlID AID, out double ADefValue, out double AMinValue, out double AMaxValue, out double AStepSize, out uint AParamAttribute)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            if (SndCoreObject != null)
                return SndCoreObject.GetParamInfoRange(AID, out ADefValue, out AMinValue, out AMaxValue, out AStepSize, out AParamAttribute);

            // Every output is zeroed when no object serves the ID, so callers get defined values
            // along with false.
            ADefValue = AMinValue = AMaxValue = AStepSize = 0.0;
            AParamAttribute = 0;
            return false;
        }

        #endregion

        #region Parameters

        // the profiles keep these levels as a share of their range
        public bool GetParamAsString(MalcolmControlID AID, out string AStrValue)
        {
            AStrValue = "";
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            if (SndCoreObject == null)
                return false;
            // Only these two IDs use the percentage form; every other ID uses the object's plain
            // string form.
            if (AID == MalcolmControlID.THXBassValue || AID == MalcolmControlID.MicNoiseLevel)
                return SndCoreObject.GetParamAsPercentageString(AID, out AStrValue);
            return SndCoreObject.GetParamAsString(AID, out AStrValue);
        }

        public bool GetParamBool(MalcolmControlID AID, out bool AEnable)
        {
            AEnable = false;
            // AEnable is set before the lookup, so it is false whenever no object serves the ID.
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetParamBool(AID, out AEnable);
        }

        public bool SetParamBool(MalcolmControlID AID, bool AEnable)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.SetParamBool(AID, AEnable);
        }

        public bool GetParamInt(MalcolmControlID AID, out uint AValue)
        {
            AValue = 0;
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetParamInt(AID, out AValue);
        }

        public bool SetParamInt(MalcolmControlID AID, uint AValue)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.SetParamInt(AID, AValue);
        }

        public bool SetParamInt(MalcolmControlID AID, int AValue)
        {
            // The cast keeps the bits in the default unchecked context, so -1 arrives as
            // 4294967295.
            return SetParamInt(AID, (uint)AValue);
        }

        public bool GetParamFloat(MalcolmControlID AID, out float AValue)
        {
            AValue = 0.0f;
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetParamFloat(AID, out AValue);
        }

        public bool SetParamFloat(MalcolmControlID AID, float AValue)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.SetParamFloat(AID, AValue);
        }

        public bool GetParamDouble(MalcolmControlID AID, out double AValue)
        {
            float flValue;
            // Values travel as float, so a double is rounded on the way in and widened on the way
            // out; 0.1 stored this way reads back as 0.10000000149011612.
            bool bResult = GetParamFloat(AID, out flValue);
            AValue = flValue;
            return bResult;
        }

        public bool SetParamDouble(MalcolmControlID AID, double AValue)
        {
            return SetParamFloat(AID, (float)AValue);
        }

        public bool SetMiscellaneousMultipleCommand(ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            // The command list always goes to the playback object, whatever source the commands
            // name.
            return (PlaybackObject != null) && PlaybackObject.SetMiscellaneousMultipleCommand(ref AMiscellaneousCommandList);
        }

        public void GetMiscellaneousCommandParamType(MalcolmControlID AID, ref etMiscellaneousSingleCommandParamType AParamType, ref etMiscellaneousSingleCommandSourceID ASourceID)
        {
            // An unmapped ID ends with type Unknown; the source starts as Playback and changes
            // only in the default branch.
            AParamType = etMiscellaneousSingleCommandParamType.ParamType_Unknown;
            ASourceID = etMiscellaneousSingleCommandSourceID.SourceID_Playback;
            switch (AID)
            {
                case MalcolmControlID.THXSurroundEnable:    AParamType = etMiscellaneousSingleCommandParamType.ParamType_CMSS3DEnable; break;
                case MalcolmControlID.THXSurroundValue:     AParamType = etMiscellaneousSingleCommandParamType.ParamType_CMSS3DImmersion; break;
                case MalcolmControlID.THXCrystalEnable:     AParamType = etMiscellaneousSingleCommandParamType.ParamType_CrystalizerEnable; break;
                case MalcolmControlID.THXCrystalValue:      AParamType = etMiscellaneousSingleCommandParamType.ParamType_CrystalizerLevel; break;
                case MalcolmControlID.THXBassEnable:        AParamType = etMiscellaneousSingleCommandParamType.ParamType_XBassEnable; break;
                case MalcolmControlID.THXBassValue:         AParamType = etMiscellaneousSingleCommandParamType.ParamType_XBassStrength; break;
                case MalcolmControlID.THXBassFreqValue:     AParamType = etMiscellaneousSingleCommandParamType.ParamType_XBassCrossoverFrequency; break;
                case MalcolmControlID.THXSmrtVolEnable:     AParamType = etMiscellaneousSingleCommandParamType.ParamType_SVMEnable; break;
                case MalcolmControlID.THXSmrtVolValue:      AParamType = etMiscellaneousSingleCommandParamType.ParamType_SVMStrength; break;
                case MalcolmControlID.THXSmrtVolMode:       AParamType = etMiscellaneousSingleCommandParamType.ParamType_SVMMode; break;
                case MalcolmControlID.THXDlgPlusEnable:     AParamType = etMiscellaneousSingleCommandParamType.ParamType_DialogPlusEnable; break;
                case MalcolmControlID.THXDlgPlusValue:      AParamType = etMiscellaneousSingleCommandParamType.ParamType_DialogPlusStrength; break;
                case MalcolmControlID.SpkConfig:            AParamType = etMiscellaneousSingleCommandParamType.ParamType_SpeakerConfiguration; break;
                case MalcolmControlID.SpkPhysicalSpkConfig: AParamType = etMiscellaneousSingleCommandParamType.ParamType_OptionalSpeakerConfig; break;
                case MalcolmControlID.SpkSwfMgtEnable:      AParamType = etMiscellaneousSingleCommandParamType.ParamType_BassManagementEnable; break;
                case MalcolmControlID.SpkSwfMgtFreqValue:   AParamType = etMiscellaneousSingleCommandParamType.ParamType_BassManagementCrossoverFrequency; break;
                case MalcolmControlID.SpkSwfBoostEnable:    AParamType = etMiscellaneousSingleCommandParamType.ParamType_SubWooferBoost; break;
                case MalcolmControlID.CineDecDRCMode:       AParamType = etMiscellaneousSingleCommandParamType.ParamType_DolbyDigitalDecoderDynamicRange; break;
                case MalcolmControlID.EqualizerEnable:      AParamType = etMiscellaneousSingleCommandParamType.ParamType_GraphicEQEnable; break;
                case MalcolmControlID.EqualizerPreamp:      AParamType = etMiscellaneousSingleCommandParamType.ParamType_GraphicEQPreampGain; break;
                case MalcolmControlID.MicVoiceFXEnable:     AParamType = etMiscellaneousSingleCommandParamType.ParamType_VoiceFXEnable; break;
                case MalcolmControlID.MicSmrtVolEnable:     AParamType = etMiscellaneousSingleCommandParamType.ParamType_MicSVMEnable; break;
                case MalcolmControlID.MicSmrtVolValue:      AParamType = etMiscellaneousSingleCommandParamType.ParamType_MicSVMStrength; break;
                case MalcolmControlID.MicNoiseEnable:       AParamType = etMiscellaneousSingleCommandParamType.ParamType_NoiseReductionEnable; break;
                case MalcolmControlID.MicNoiseLevel:        AParamType = etMiscellaneousSingleCommandParamType.ParamType_NoiseReductionStrength; break;
                case MalcolmControlID.MicEchoEnable:        AParamType = etMiscellaneousSingleCommandParamType.ParamType_AECEnable; break;
                case MalcolmControlID.MicVoiceFcsEnable:    AParamType = etMiscellaneousSingleCommandParamType.ParamType_VoiceFocusEnable; break;
                case MalcolmControlID.MicVoiceFcsValue:     AParamType = etMiscellaneousSingleCommandParamType.ParamType_VoiceFocusWedgeAngle; break;
                case MalcolmControlID.MicEQEnable:          AParamType = etMiscellaneousSingleCommandParamType.ParamType_MicEQEnable; break;
                default:
                    // The ten equalizer bands map by offset from the first band, so EqualizerBand3
                    // becomes GraphicEQBand0Gain plus 2; any other unlisted ID sets the source to
                    // Unknown.
                    if (AID >= MalcolmControlID.EqualizerBand1 && AID <= MalcolmControlID.EqualizerBand10)
                        AParamType = etMiscellaneousSingleCommandParamType.ParamType_GraphicEQBand0Gain + (uint)(AID - MalcolmControlID.EqualizerBand1);
                    else
                        ASourceID = etMiscellaneousSingleCommandSourceID.SourceID_Unknown;
                    break;
            }
        }

        #endregion

        #region Presets

        /// <summary>
        /// Preset calls route through GetSoundCoreObject like the parameter calls, so an ID in a
        /// microphone group needs a recording selection.
        /// </summary>
        public bool GetActivePreset(MalcolmControlID AID, out uint AIndex)
        {
            AIndex = 0;
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetActivePreset(AID, out AIndex);
        }

        public bool SetActivePreset(MalcolmControlID AID, uint AIndex)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.SetActivePreset(AID, AIndex);
        }

        public bool GetPresetList(MalcolmControlID AID, List<stEnumPresetData> APresetList)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetPresetList(AID, APresetList);
        }

        public bool SavePreset(MalcolmControlID AID, string AName)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.SavePreset(AID, AName);
        }

        public bool RemovePreset(MalcolmControlID AID, int APresetID)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.RemovePreset(AID, APresetID);
        }

        public bool GetCurrentSpeakerEQ(MalcolmControlID AID, uint ASpeakerConfig, ref uint ASpeakerEQIndex)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetCurrentSpeakerEQ(AID, ASpeakerConfig, ref ASpeakerEQIndex);
        }

        public bool SetCurrentSpeakerEQ(MalcolmControlID AID, uint ASpeakerConfig, uint ASpeakerEQIndex)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.SetCurrentSpeakerEQ(AID, ASpeakerConfig, ASpeakerEQIndex);
        }

        #endregion

        #region Lists

        /// <summary>
        /// List calls fill the caller's list through the object chosen for AID and return false
        /// without touching it when there is none.
        /// </summary>
        public bool GetSpeakerEQList(MalcolmControlID AID, uint ASpeakerConfig, List<_stEnumSpeakerEnhancementPresetV2> ASpeakerEQList)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetSpeakerEQList(AID, ASpeakerConfig, ASpeakerEQList);
        }

        public bool GetSpkConfigList(MalcolmControlID AID, List<_stEnumSpeakerConfigData> ASpkConfigList)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetSpkConfigList(AID, ASpkConfigList);
        }

        public bool GetMultiplexOutputsList(MalcolmControlID AID, List<_stEnumMultiplexOutputsItemsData> AMultiOutputsList)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            // Passes true as the last argument of the object's list call.
            return (SndCoreObject != null) && SndCoreObject.GetMultiplexOutputsList(AID, AMultiOutputsList, true);
        }

        public bool HasMultiplexOutputs(MalcolmControlID AID, etMultiplexOutputs AMultiplexOutputs)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.HasMultiplexOutputs(AID, AMultiplexOutputs);
        }

        public bool GetMultiplexInputsList(MalcolmControlID AID, List<_stEnumMultiplexInputItemsData> AMultiInputsList)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetMultiplexInputsList(AID, AMultiInputsList);
        }

        public bool GetVIPSourceList(MalcolmControlID AID, List<stVIPInputSourceInfo> AVIPSourceList)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetVIPSourceList(AID, AVIPSourceList);
        }

        public bool GetJackInfoList(List<JackStatus> AJackInfoList)
        {
            // Jack information is always read from the playback object.
            return (PlaybackObject != null) && PlaybackObject.GetJackInfoList(AJackInfoList);
        }

        public bool GetJackDeviceConfigList(MalcolmControlID AID, List<stEnumDeviceConfigurationData> ADeviceConfigList)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetJackDeviceConfigList(AID, ADeviceConfigList);
        }

        public bool GetDirectMonitorInputSourceList(MalcolmControlID AID, List<_stDirectMonitorInputSourceInfo> ADirectMonitorList)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetDirectMonitorInputSourceList(AID, ADirectMonitorList);
        }

        public bool GetMicrophoneConfigSourceList(MalcolmControlID AID, List<_stMicrophoneConfigSourceInfo> AMicrophoneConfigSrcList)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetMicrophoneConfigSourceList(AID, AMicrophoneConfigSrcList);
        }

        public bool GetMicrophoneConfigTypeBitmask(MalcolmControlID AID, _etMicrophoneConfigSource ASourceID, ref uint ATypeBitmask)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetMicrophoneConfigTypeBitmask(AID, ASourceID, ref ATypeBitmask);
        }

        public bool GetBatteryInfo(MalcolmControlID AID, ref stBatteryInfo ABatteryInfo)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetBatteryInfo(AID, ref ABatteryInfo);
        }

        public bool GetProfileEfxParamData(MalcolmControlID AID, ref stProfileEfxParamData AProfileData)
        {
            SoundCoreObject SndCoreObject = GetSoundCoreObject(AID);
            return (SndCoreObject != null) && SndCoreObject.GetProfileEfxParamData(AID, ref AProfileData);
        }

        #endregion

        #region White noise test

        public bool PlayWhiteNoise(etSpeakerWhiteNoiseTestControls_ChannelMask AChannelMask, ushort ADuration)
        {
            // Starts the white-noise test on the channels in the mask, passing ADuration through
            // unchanged.
            return (PlaybackObject != null) && PlaybackObject.SetWhiteNoiseTestControl(
                etSpeakerWhiteNoiseTestControls_Playback.SetWhiteNoise_ControlPlayStart, AChannelMask, ADuration);
        }

        public bool StopWhiteNoise(etSpeakerWhiteNoiseTestControls_ChannelMask AChannelMask)
        {
            // Stopping uses the same control with a duration of 0.
            return (PlaybackObject != null) && PlaybackObject.SetWhiteNoiseTestControl(
                etSpeakerWhiteNoiseTestControls_Playback.SetWhiteNoise_ControlPlayStop, AChannelMask, 0);
        }

        #endregion

        #region Callback

        private void OnSoundCoreCallback(string AEndpointID, _stEventInfo AEventInfo)
        {
            // Translates the event's feature and param IDs into a control ID, which is Invalid
            // when no mapping exists.
            MalcolmControlID AID = GetMalcolmControlID((_etFeature)AEventInfo.eventData.callbackParam.featureId, AEventInfo.eventData.callbackParam.paramId);
            // A permission-state event is dropped while the device reports control permitted, so
            // listeners see it only when the state reads false, cannot be read, or the endpoint is
            // not bound.
            if (AID == MalcolmControlID.DeviceControlPermissionState && GetDeviceControlPermittedOnDevice(AEndpointID))
                return;

            // Listeners receive the event kind, the mapped ID, the raw parameter value and the
            // source endpoint ID.
            if (MalcolmCallback != null)
                MalcolmCallback(AEventInfo.@event, AID, AEventInfo.eventData.callbackParam.param, AEndpointID);
        }

        private bool GetDeviceControlPermittedOnDevice(string AEndpointID)
        {
            SoundCoreObject SndCoreObject;
            bool bPermitted;
            // Searches every bound object, not only the selected ones, with the playback
            // dictionary first.
            if (!PlaybackObjectList.TryGetValue(AEndpointID, out SndCoreObject) && !RecordingObjectList.TryGetValue(AEndpointID, out SndCoreObject))
                return false;
            return SndCoreObject.GetParamBool(MalcolmControlID.DeviceControlPermissionState, out bPermitted) && bPermitted;
        }

        private MalcolmControlID GetMalcolmControlID(_etFeature AFeatureID, uint AParamID)
        {
            // The map is built from the selected object, preferring playback; with no selection
            // the call returns Invalid and leaves the map unbuilt, so a later callback can build
            // it.
            if (ParamControlIDList == null)
            {
                SoundCoreObject SndCoreObject = (PlaybackObject != null) ? PlaybackObject : RecordingObject;
                if (SndCoreObject == null)
                    return MalcolmControlID.Invalid;

                ParamControlIDList = new Dictionary<long, MalcolmControlID>();
                foreach (MalcolmControlID AID in Enum.GetValues(typeof(MalcolmControlID)))
                {
                    _stParam AParam = SndCoreObject.NewParamID(AID);
                    // The feature ID goes in the high 32 bits and the param ID, read through
                    // paramIdInvalid, in the low 32; feature 5 with param 7 gives
                    // 0x0000000500000007.
                    long Key = ((long)AParam.featureId << 32) | (uint)AParam.paramId.paramIdInvalid;
                    // Invalid features are skipped, and the first control ID seen for a key, in
                    // Enum.GetValues order, wins over later duplicates.
                    if (AParam.featureId != _etFeature.ETFEATURE_INVALID && !ParamControlIDList.ContainsKey(Key))
                        ParamControlIDList.Add(Key, AID);
                }
            }

            MalcolmControlID Result;
            // The callback's values are packed the same way; an unknown pair yields Invalid.
            if (!ParamControlIDList.TryGetValue(((long)AFeatureID << 32) | AParamID, out Result))
                Result = MalcolmControlID.Invalid;
            return Result;
        }

        #endregion
    }
}
