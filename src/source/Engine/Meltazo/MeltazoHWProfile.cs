using System;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections;

namespace Meltazo
{
    public class MeltazoHWProfile
    {
        //
        //Event
        //

        private MeltazoHWProfileStatusChangedEventHandler _statusChangedHandler;

        public event MeltazoHWProfileStatusChangedEventHandler MeltazoHWProfileStatusChanged
        {
             add
             {
                  MeltazoHWProfileStatusChangedEventHandler prevHandler;
                  MeltazoHWProfileStatusChangedEventHandler newHandler = this._statusChangedHandler;
                  do
                  {
                       prevHandler = newHandler;
                       newHandler = System.Threading.Interlocked.CompareExchange<MeltazoHWProfileStatusChangedEventHandler>(ref this._statusChangedHandler, prevHandler + value, prevHandler);

                  } while (newHandler != prevHandler);
             }
             remove
             {
                  MeltazoHWProfileStatusChangedEventHandler prevHandler;
                  MeltazoHWProfileStatusChangedEventHandler newHandler = this._statusChangedHandler;
                  do
                  {
                       prevHandler = newHandler;
                       newHandler = System.Threading.Interlocked.CompareExchange<MeltazoHWProfileStatusChangedEventHandler>(ref this._statusChangedHandler, prevHandler - value, prevHandler);

                  } while (newHandler != prevHandler);
             }
        }

        public HWProfileObject CurrentHWProfile
        {
            get
            {
                return ((CurrentHWProfileIndex >= 0) && (CurrentHWProfileIndex < HWProfileList.Count)) ? HWProfileList[CurrentHWProfileIndex] : null;
            }
        }

        public string CurrentHWProfileName
        {
            get
            {
                if ((CurrentHWProfileIndex >= 0) && (CurrentHWProfileIndex < HWProfileList.Count))
                {
                    uint mainIndex = HWProfileList[CurrentHWProfileIndex].MainIndex;
                    uint subIndex = HWProfileList[CurrentHWProfileIndex].SubIndex;
                    return MeltazoHWProfileUtil.GetHWProfileName(mainIndex, subIndex);
                }
                return "";
            }
        }

        public ImageSource CurrentHWProfileAvatar
        {
            get
            {
                return null;

            }
        }

        private int CurrentHWProfileIndex
        {
            get { return _currenthwprofileindex; }
            set
            {
                if (_currenthwprofileindex != value)
                {
                    _currenthwprofileindex = value;
                    CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileSelectedChanged, false);
                }
            }
        }

        public int HWProfileCount
        {
            get
            {
                return HWProfileList.Count;
            }
        }

        public bool HasHWProfile
        {
            get
            {
                return HWProfileList.Count > 0;
            }
        }

        public SoundCoreObject GetSoundCoreObject()
        {
            return SndCoreObject;
        }

        #region Fields

        private SoundCoreObject SndCoreObject;

        private List<HWProfileObject> HWProfileList = null;

        private int _currenthwprofileindex = -1;

        #endregion

        #region Methods

        public MeltazoHWProfile()
        {
            HWProfileList = new List<HWProfileObject>();
        }

        public void InitializeProfileList(SoundCoreObject ASndCoreCtrl)
        {
            ClearCurrentValueList();
            HWProfileList.Clear();

            if ( (ASndCoreCtrl != null) && ASndCoreCtrl.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamHardwareProfile) )
                SndCoreObject = ASndCoreCtrl;
            else
                SndCoreObject = null;

            if ( (SndCoreObject != null) && SndCoreObject.DeviceControlPermitted ) 
            {
                //Get Count
                uint profileCount;

                if (SndCoreObject.GetParamInt(MeltazoControlID.ProfileNum, out profileCount))
                {
                    bool AllowAvatarIDQuery = SndCoreObject.ValidateParamInfo(MeltazoControlID.ProfileAvatarID);

                    for (int i = 0; i < profileCount; i++)
                    {
                        //Get profile info
                        stProfileInfo curProfileInfo = new stProfileInfo();
                        curProfileInfo.ProfileIndex = (uint)i;

                        if (SndCoreObject.GetProfileInfo(MeltazoControlID.ProfileInfo, ref curProfileInfo))
                        {
                            HWProfileObject curProfile = new HWProfileObject();
                            curProfile.ProfileIndex = curProfileInfo.ProfileIndex;
                            curProfile.MainIndex = curProfileInfo.ProfileMainID;
                            curProfile.SubIndex = curProfileInfo.ProfileSubID;
                            curProfile.IsFactoryDefault = curProfileInfo.IsDefault;
                            curProfile.IsCustomizable = curProfileInfo.IsCustomizable;
                            curProfile.IsAutoSave = curProfileInfo.IsAutoSave;

                            stProfileAvatarID curProfileAvatarID = new stProfileAvatarID();
                            curProfileAvatarID.index = (uint)i;

                            if (AllowAvatarIDQuery && SndCoreObject.GetProfileAvatarID(MeltazoControlID.ProfileAvatarID, ref curProfileAvatarID))
                            {
                                curProfile.AvatarID = curProfileAvatarID.AvatarID;
                            }
                            else
                                curProfile.AvatarID = 0;

                            HWProfileList.Add(curProfile);
                        }
                    }

                    UpdateCurrentHWProfileIndex(true);
                }
                else
                    CurrentHWProfileIndex = -1;

                    
            }
            else
                CurrentHWProfileIndex = -1;


        }

        //Call it when the "active profile has been modified"
        public void UpdateCurrentHWProfileIndex(bool AUpdateProfileDetailNow)
        {
            if (SndCoreObject != null)
            {
                stActiveProfile activeProfile = new stActiveProfile();

                if (SndCoreObject.GetActiveProfile(MeltazoControlID.ProfileActive, ref activeProfile))
                {
                    _currenthwprofileindex = (int)(activeProfile.ProfileIndex);
                }
                else
                    _currenthwprofileindex = -1;
            }
            else
                _currenthwprofileindex = -1;

            CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileSelectedChanged, AUpdateProfileDetailNow);
        }

        //Call it when the "active profile's parameters have been modified"
        private void UpdateHWProfileInfo(int AProfileIndex, bool AUpdateProfileDetailNow)
        {
            if ((AProfileIndex >= 0) && (AProfileIndex < HWProfileList.Count))
            {
                if (SndCoreObject != null)
                {
                    stProfileInfo curProfileInfo = new stProfileInfo();
                    curProfileInfo.ProfileIndex = (uint)AProfileIndex;

                    if (SndCoreObject.GetProfileInfo(MeltazoControlID.ProfileInfo, ref curProfileInfo))
                    {
                        HWProfileList[AProfileIndex].IsFactoryDefault = curProfileInfo.IsDefault;
                        CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileInfoChanged, AUpdateProfileDetailNow);
                    }
                }
            }
        }

        //Call it when the "Reset button has been clicked"
        private void ResetHWProfileIndex(int AProfileIndex, bool AUpdateProfileDetailNow)
        {            
            if ((AProfileIndex >= 0) && (AProfileIndex < HWProfileList.Count))
            {
                HWProfileList[AProfileIndex].HasInitialized = false;
                CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileDetailChanged, AUpdateProfileDetailNow);
            }
        }

        public List<HWProfileObject> GetHWProfileList()
        {
            return HWProfileList;
        }

        #region Event handler
        private void CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID AID, bool AUpdateProfileDetailNow)
        {
          if (_statusChangedHandler != null)
            _statusChangedHandler(this, AID, AUpdateProfileDetailNow);
        }

        #endregion

        #region Utility

        public bool InitializeHWProfile(HWProfileObject AHWProfile)
        {
            if (AHWProfile == null)
                return false;

            if (!AHWProfile.HasInitialized)
            {
                AHWProfile.HasInitialized = true;
                AHWProfile.EffectItemList.Clear();

                if (SndCoreObject != null)
                {
                    List<stEffectsParamDetail> curList = new List<stEffectsParamDetail>();
                    SndCoreObject.GetProfileEffectList(MeltazoControlID.ProfileDetail, AHWProfile.ProfileIndex, curList);

                    //Try to add all of the effects and parameters...
                    for (int i = 0; i < curList.Count; i++)
                    {
                        //Get the correct MeltazoControlID ...
                        MeltazoControlID curMalCtrlID = GetEffectMeltazoID(curList[i].ProfileEffectID, curList[i].ProfileEffectParamID);

                        //If it is a valid MeltazoControlID, then, add it... Note that some features do not show up in the Hardware Profile...
                        if (curMalCtrlID != MeltazoControlID.Invalid)
                            AHWProfile.AddHWProfileEffect(curMalCtrlID, curList[i]);

                    }//for (int i = 0; i < curList.Count; i++)
                }
            }

            return AHWProfile.HasInitialized;
        }
        
        public void HandleFeatureRequery(string AEndpointID)
        {
            if (SndCoreObject != null)
            {
                if (SndCoreObject.GetEndpointID != AEndpointID)
                    return;

                InitializeProfileList(SndCoreObject);
            }
        }
        public void UpdateHWProfile(MeltazoControlID AID, UInt32 AProfileIndex, string AEndpointID, bool AUpdateProfileDetailNow)
        {
            if (SndCoreObject != null)
            {
                if (SndCoreObject.GetEndpointID != AEndpointID)
                    return;

                switch (AID)
                {
                    case MeltazoControlID.SBXMasterOnOff:
                        UpdateCurrentAvatarMasterOnOff(AUpdateProfileDetailNow);
                        break;

                    case MeltazoControlID.EqualizerRemovePreset:
                        UpdateHWProfileForEqualizerRemovePreset();
                        break;

                    case MeltazoControlID.EqualizerSavePreset:
                        UpdateHWProfileForEqualizerSavePreset();
                        break;

                    case MeltazoControlID.ProfileActive:
                        UpdateCurrentHWProfileIndex(AUpdateProfileDetailNow);
                        break;

                    case MeltazoControlID.ProfileInfo:
                        UpdateHWProfileInfo((int)AProfileIndex, AUpdateProfileDetailNow);
                        break;

                    case MeltazoControlID.ProfileDetail:
                    case MeltazoControlID.ProfileRestore:
                        ResetHWProfileIndex((int)AProfileIndex, AUpdateProfileDetailNow);
                        break;

                    case MeltazoControlID.ProfileLoadComplete:
                        CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileLoadCompleted, false);
                        break;

                    default:
                        if (UpdateCurrentValue(AID))
                        {
                            CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.MeltazoFeatureChanged, AUpdateProfileDetailNow);
                        }
                        break;
                }
            }
        }

        private void UpdateHWProfileForEqualizerRemovePreset()
        {
            for (int i = 0; i < HWProfileList.Count; i++)
            {
                if (HWProfileList[i].HasInitialized)
                {
                    string sPresetIndex = "";

                    if (HWProfileList[i].GetHWProfileEffectValueAsString(MeltazoControlID.EqualizerActivePreset, ref sPresetIndex))
                    {
                        int iPresetIndex = Util.ConvertStringToInt(sPresetIndex);

                        if (iPresetIndex > (uint)CTSoundCore._etMAP.MAP_Equalizer_PresetUserMin)
                        {
                            HWProfileList[i].HasInitialized = false;
                        }
                    }
                }
            }
        }

        private void UpdateHWProfileForEqualizerSavePreset()
        {
            for (int i = 0; i < HWProfileList.Count; i++)
            {
                if (HWProfileList[i].HasInitialized)
                {
                    string sPresetIndex = "";

                    if (HWProfileList[i].GetHWProfileEffectValueAsString(MeltazoControlID.EqualizerActivePreset, ref sPresetIndex))
                    {
                        int iPresetIndex = Util.ConvertStringToInt(sPresetIndex);

                        if (iPresetIndex == (uint)CTSoundCore._etMAP.MAP_Equalizer_PresetCustom || iPresetIndex > (uint)CTSoundCore._etMAP.MAP_Equalizer_PresetUserMin)
                        {
                            HWProfileList[i].HasInitialized = false;
                        }
                    }
                }
            }
        }

        private void UpdateCurrentAvatarMasterOnOff(bool AUpdateProfileDetailNow)
        {            
            CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileAvatarChanged, AUpdateProfileDetailNow);
        }

        public bool SelectHWProfile(HWProfileObject AHWProfile)
        {
            if (AHWProfile == null)
                return false;

            if (SndCoreObject != null)
            {
                CallMeltazoHWProfileStatusChanged(MeltazoHWProfileStatusID.ProfileLoadStarted, false);
                return SndCoreObject.SetParamInt(MeltazoControlID.ProfileLoad, AHWProfile.ProfileIndex);

            }

            return false;
        }

        public bool SupportShowBusyCursor()
        {
            if (SndCoreObject != null)
            {
                return SndCoreObject.ValidateParamInfo(MeltazoControlID.ProfileLoadComplete);
            }

            return false;
        }

        public bool SaveCurrentHWProfile()
        {
            return SaveHWProfile(CurrentHWProfile);
        }

        private bool SaveHWProfile(HWProfileObject AHWProfile)
        {
            if (AHWProfile == null)
                return false;

            if (SndCoreObject != null)
            {
                return SndCoreObject.SetParamInt(MeltazoControlID.ProfileSave, AHWProfile.ProfileIndex);
            }

            return false;
        }

        private bool RestoreHWProfile(HWProfileObject AHWProfile)
        {
            if (AHWProfile == null)
                return false;

            if (SndCoreObject != null)
            {
                return SndCoreObject.SetParamInt(MeltazoControlID.ProfileRestore, AHWProfile.ProfileIndex);
            }

            return false;
        }
        public bool ResetCurrentHWProfile(bool IsProfileModified)
        {
            bool IsSucceed = false;

            HWProfileObject curHWProfile = CurrentHWProfile;

            if (curHWProfile != null)
            {
                int iMsgBoxResult = 0;

                string sMsg;

                if (curHWProfile.IsAutoSave)
                {
                    if (HWProfileCount == 1 && curHWProfile.MainIndex >= (uint)CTSoundCore._etHWPMainID.HWPMainID_CVProfileTypeMin)
                        sMsg = MeltazoUtil.GetResourceString("resStrConfirmToRestoreCVProfile");
                    else
                        sMsg = string.Format(MeltazoUtil.GetResourceString("resStrConfirmToRestoreProfile"), MeltazoHWProfileUtil.GetHWProfileName(curHWProfile.MainIndex, curHWProfile.SubIndex)); ;

                    //
                    //Reset HW Profile: when the profile is showing "<profile name>(Modified)"
                    //
                    if (MessageBox.Show(sMsg, App.AppTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        iMsgBoxResult = 2;
                    }
                }
                else
                {
                    ResetHWProfileDialog curBox = new ResetHWProfileDialog();

                    try
                    {
                        curBox.Owner = Application.Current.MainWindow;

                        if (HWProfileCount == 1 && curHWProfile.MainIndex >= (uint)CTSoundCore._etHWPMainID.HWPMainID_CVProfileTypeMin)
                            sMsg = MeltazoUtil.GetResourceString("resStrResetCVProfile");
                        else
                            sMsg = string.Format(MeltazoUtil.GetResourceString("resStrResetProfile"), MeltazoHWProfileUtil.GetHWProfileName(curHWProfile.MainIndex, curHWProfile.SubIndex)); ;


                        iMsgBoxResult = curBox.ShowAs(sMsg, !(curHWProfile.IsFactoryDefault) && IsProfileModified); //If it is FactoryDefault, it is always "Reset" instead of "Restore"...
                    }
                    catch (Exception ex)
                    {
                        Util.PrintDebug(ex.Message);
                    }
                }

                if (iMsgBoxResult > 0)
                {
                    if (iMsgBoxResult == 1)
                    {
                        IsSucceed = SelectHWProfile(curHWProfile);
                    }
                    else if (iMsgBoxResult == 2)
                    {
                            //
                            //Reset HW Profile: when the profile is "customized"
                            //
                            IsSucceed = RestoreHWProfile(curHWProfile) & SelectHWProfile(curHWProfile); 
                    }
                }
            }

            return IsSucceed;
        }

        private MeltazoControlID GetEffectMeltazoID(UInt32 AGroupID, UInt32 AEffectID)
        {
            if (AGroupID == 150)
            {
                switch ((CTSoundCore._etSBeamFeature)AEffectID)
                {
                    case CTSoundCore._etSBeamFeature.SBF_ToggleState:
                        return MeltazoControlID.THXSurroundEnable;

                    case CTSoundCore._etSBeamFeature.SBF_WidthControl:
                        return MeltazoControlID.THXSurroundValue;

                    case CTSoundCore._etSBeamFeature.SBF_DialogControlWB_toggleRear:
                        return MeltazoControlID.THXDlgPlusEnable;

                    case CTSoundCore._etSBeamFeature.SBF_DialogControlWB_sliderGainRear:
                        return MeltazoControlID.THXDlgPlusValue;

                    case CTSoundCore._etSBeamFeature.SBF_Smartvolume:
                        return MeltazoControlID.THXSmrtVolEnable;

                    case CTSoundCore._etSBeamFeature.SBF_Smartvolume_Slider:
                        return MeltazoControlID.THXSmrtVolValue;

                    case CTSoundCore._etSBeamFeature.SBF_Smartvolume_Calibration:
                        return MeltazoControlID.THXSmrtVolMode;

                    case CTSoundCore._etSBeamFeature.SBF_TruVolumeControl:
                        return MeltazoControlID.THXCrystalEnable;

                    case CTSoundCore._etSBeamFeature.SBF_TruVolumeControl_SWB_Slider:
                        return MeltazoControlID.THXCrystalValue;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer:
                        return MeltazoControlID.EqualizerEnable;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Preamp:
                        return MeltazoControlID.EqualizerPreamp;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band1:
                        return MeltazoControlID.EqualizerBand1;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band2:
                        return MeltazoControlID.EqualizerBand2;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band3:
                        return MeltazoControlID.EqualizerBand3;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band4:
                        return MeltazoControlID.EqualizerBand4;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band5:
                        return MeltazoControlID.EqualizerBand5;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band6:
                        return MeltazoControlID.EqualizerBand6;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band7:
                        return MeltazoControlID.EqualizerBand7;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band8:
                        return MeltazoControlID.EqualizerBand8;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band9:
                        return MeltazoControlID.EqualizerBand9;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band10:
                        return MeltazoControlID.EqualizerBand10;

                    case CTSoundCore._etSBeamFeature.SBF_SpeakerSWFcutoffFreq_Toggle:
                        return MeltazoControlID.SpkSwfMgtEnable;

                    case CTSoundCore._etSBeamFeature.SBF_SpeakerSWFcutoffFreq_Slider:
                        return MeltazoControlID.SpkSwfMgtFreqValue;

                    case CTSoundCore._etSBeamFeature.SBF_WDDRC_FreqControl_LFcross:
                        return MeltazoControlID.THXBassFreqValue;

                    case CTSoundCore._etSBeamFeature.SBF_WDDRC_ArmControl_toggle:
                        return MeltazoControlID.THXBassEnable;

                    case CTSoundCore._etSBeamFeature.SBF_WDDRC_ArmControl_value:
                        return MeltazoControlID.THXBassValue;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_PresetActiveIndex:
                        return MeltazoControlID.EqualizerActivePreset;

                    default:
                        return MeltazoControlID.Invalid;
                }
            }
            else if (AGroupID == 149)
            {
                switch ((CTSoundCore._etMicInputEffectFeature)AEffectID)
                {
                    case CTSoundCore._etMicInputEffectFeature.FMID_EchoCancellation_ToggleState:
                        return MeltazoControlID.MicEchoEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_NoiseSuppression_ToggleState:
                        return MeltazoControlID.MicNoiseEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_NoiseSuppression_Slider:
                        return MeltazoControlID.MicNoiseLevel;

                    case CTSoundCore._etMicInputEffectFeature.FMID_ClarityEnhancement_Toggle:
                        return MeltazoControlID.MicVoiceFcsEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_ClarityEnhancement_Slider:
                        return MeltazoControlID.MicVoiceFcsValue;

                    case CTSoundCore._etMicInputEffectFeature.FMID_VoiceFX_Enable:
                        return MeltazoControlID.MicVoiceFXEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_SmartVolumeControl_Toggle:
                        return MeltazoControlID.MicSmrtVolEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_SmartVolumeControl_Slider:
                        return MeltazoControlID.MicSmrtVolValue;

                    case CTSoundCore._etMicInputEffectFeature.FMID_VoiceFX_PresetActiveIndex:
                        return MeltazoControlID.MicVoiceFXActivePreset;

                    default:
                        return MeltazoControlID.Invalid;
                }
            }

            return MeltazoControlID.Invalid;
        }

        private bool IsSBXMasterOn()
        {
            bool isOn = true;

            if (SndCoreObject != null)
            {
                if (SndCoreObject.ValidateParamInfo(MeltazoControlID.SBXMasterOnOff))
                {
                    bool bMasterResult;

                    if (SndCoreObject.GetParamBool(MeltazoControlID.SBXMasterOnOff, out bMasterResult))
                    {
                        isOn = bMasterResult;
                    }
                }
            }

            return isOn;
        }

        #endregion

        #region Managing current value

        private Hashtable CurrentValueList = new Hashtable();

        private void ClearCurrentValueList()
        {
            CurrentValueList.Clear();
        }

        public bool IfCurrentProfileModified()
        {
            HWProfileObject curHWProfile = CurrentHWProfile;

            if (InitializeHWProfile(curHWProfile))
            {
                InitializeCurrentValue();

                for (int i = 0; i < curHWProfile.EffectItemList.Count; i++)
                {
                    MeltazoControlID curID = curHWProfile.EffectItemList[i].MalCtrlID;

                    string sCurrentValue = GetCurrentValueAsString(curID);

                    if (sCurrentValue != "Invalid")
                    {
                        string sProfileValue = curHWProfile.EffectItemList[i].ParamDetailString;

                        Util.PrintDebug("sProfileValue " + sProfileValue + ", sCurrent " + sCurrentValue);

                        if (sCurrentValue != sProfileValue)
                        {
                            Util.PrintDebug("Profile has modified: " + curID.ToString() + " P: " + sProfileValue + " C: " + sCurrentValue);

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private string GetCurrentValueAsString(MeltazoControlID AID)
        {
            if (CurrentValueList.ContainsKey(AID))
                return (string)CurrentValueList[AID];

            return "Invalid";
        }

        private void InitializeCurrentValue()
        {
            if (CurrentValueList.Count == 0)
            {
                SoundCoreObject curSndCore = GetSoundCoreObject();
                if (curSndCore != null)
                {
                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamSurround))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXSurroundEnable);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXSurroundValue);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamCrystal))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXCrystalEnable);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXCrystalValue);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamBass))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXBassEnable);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXBassValue);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXBassFreqValue);
                    }


                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamSmartVolume))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXSmrtVolEnable);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXSmrtVolValue);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXSmrtVolMode);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamDialogPlus))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXDlgPlusEnable);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.THXDlgPlusValue);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamEqualizer))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerEnable);

                        AddCurrentValueListWithPresetString(curSndCore, MeltazoControlID.EqualizerActivePreset);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerPreamp);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand1);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand2);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand3);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand4);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand5);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand6);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand7);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand8);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand9);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.EqualizerBand10);
                    }


                    //Microphone Effect
                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.MicVoiceFXEnable);

                        AddCurrentValueListWithPresetString(curSndCore, MeltazoControlID.MicVoiceFXActivePreset);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect_SmartVolumeControl)) 
                    { 
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.MicSmrtVolEnable);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.MicSmrtVolValue); 
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect_NoiseSuppression))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.MicNoiseEnable);

                        if (curSndCore.HasMeltazoControlID(MeltazoControlID.MicNoiseLevel))
                            AddCurrentValueListWithString(curSndCore, MeltazoControlID.MicNoiseLevel);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect_EchoCancellation))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.MicEchoEnable);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect_ClarityEnhancement))
                    {
                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.MicVoiceFcsEnable);

                        AddCurrentValueListWithString(curSndCore, MeltazoControlID.MicVoiceFcsValue);
                    }
                }
            }
        }

        private void AddCurrentValueListWithString(SoundCoreObject AScObject, MeltazoControlID AID)
        {
            string sValue;

            if (AScObject.GetParamAsHWProfileString(AID, out sValue))
                CurrentValueList.Add(AID, sValue);
            else
                CurrentValueList.Add(AID, "0");
        }

        private void AddCurrentValueListWithPresetString(SoundCoreObject AScObject, MeltazoControlID AID)
        {
            string sValue;

            if (AScObject.GetActivePresetAsString(AID, out sValue))
                CurrentValueList.Add(AID, sValue);
            else
                CurrentValueList.Add(AID, "0");
        }

        private bool UpdateCurrentValue(MeltazoControlID AID)
        {
            if (CurrentValueList.ContainsKey(AID))
            {
                SoundCoreObject curSndCoreObj = GetSoundCoreObject();

                if (curSndCoreObj != null)
                {
                    string sValue;

                    if ((AID == MeltazoControlID.EqualizerActivePreset) || (AID == MeltazoControlID.MicVoiceFXActivePreset))
                    {
                        if (curSndCoreObj.GetActivePresetAsString(AID, out sValue))
                        {
                            CurrentValueList[AID] = sValue;
                            return true;
                        }
                    }
                    else
                    {
                        if (curSndCoreObj.GetParamAsHWProfileString(AID, out sValue))
                        {
                            CurrentValueList[AID] = sValue;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        #endregion
    }

}//namespace Meltazo
