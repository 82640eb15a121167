/*
 * Keeps a list of hardware profiles read from a sound-core object, tracks which one is active, and
 * reports every change through one status event. InitializeProfileList fills the list from device
 * queries and then reads the active index. UpdateHWProfile takes parameter-change notifications
 * for the matching endpoint and sends them to handlers that refresh the index, re-read profile
 * info, mark profiles for reload, or update cached live values. A profile's effect list is loaded
 * lazily by InitializeHWProfile and loaded again once its HasInitialized flag is cleared.
 * IfCurrentProfileModified compares those stored effect values, as strings, with a cache of live
 * values. Select, save, restore and reset write a profile's device index back to the sound core,
 * and reset asks the user first.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Collections;

namespace Meltazo
{
    /// <summary>
    /// Only event subscription is guarded against concurrent access. The profile list, the index
    /// and the value cache are read and written without locking.
    /// </summary>
    public class MalcolmHWProfile
    {
        //
        //Event
        //

        private MalcolmHWProfileStatusChangedEventHandler _statusChangedHandler;

        /// <summary>
        /// The custom accessors use a compare-exchange loop so that concurrent subscribe and
        /// unsubscribe calls do not lose handlers. Each attempt builds a new delegate from the
        /// value it read. That delegate is stored only if the field still holds the same value;
        /// otherwise the loop retries with the newer value.
        /// </summary>
        public event MalcolmHWProfileStatusChangedEventHandler MalcolmHWProfileStatusChanged
        {
             add
             {
                  MalcolmHWProfileStatusChangedEventHandler prevHandler;
                  MalcolmHWProfileStatusChangedEventHandler newHandler = this._statusChangedHandler;
                  do
                  {
                       prevHandler = newHandler;
                       // CompareExchange returns the value that was in the field. If that differs
                       // from prevHandler, another thread changed the field in between, nothing
                       // was stored, and the loop runs again.
                       newHandler = System.Threading.Interlocked.CompareExchange<MalcolmHWProfileStatusChangedEventHandler>(ref this._statusChangedHandler, prevHandler + value, prevHandler);

                  } while (newHandler != prevHandler);
             }
             remove
             {
                  MalcolmHWProfileStatusChangedEventHandler prevHandler;
                  MalcolmHWProfileStatusChangedEventHandler newHandler = this._statusChangedHandler;
                  do
                  {
                       prevHandler = newHandler;
                       // The same loop is used for removal. Removing a handler that is not
                       // subscribed yields the same delegate, so the exchange succeeds without
                       // changing anything.
                       newHandler = System.Threading.Interlocked.CompareExchange<MalcolmHWProfileStatusChangedEventHandler>(ref this._statusChangedHandler, prevHandler - value, prevHandler);

                  } while (newHandler != prevHandler);
             }
        }

        /// <summary>
        /// Yields null whenever the index is -1 or lies outside the list. For example, if the
        /// device reports active index 5 but only 3 profiles were read, the result is null.
        /// </summary>
        public HWProfileObject CurrentHWProfile
        {
            get
            {
                return ((CurrentHWProfileIndex >= 0) && (CurrentHWProfileIndex < HWProfileList.Count)) ? HWProfileList[CurrentHWProfileIndex] : null;
            }
        }

        /// <summary>
        /// The name is built each time from the profile's main and sub IDs by MalcolmHWProfileUtil
        /// rather than stored. It is an empty string when there is no current profile.
        /// </summary>
        public string CurrentHWProfileName
        {
            get
            {
                if ((CurrentHWProfileIndex >= 0) && (CurrentHWProfileIndex < HWProfileList.Count))
                {
                    uint mainIndex = HWProfileList[CurrentHWProfileIndex].MainIndex;
                    uint subIndex = HWProfileList[CurrentHWProfileIndex].SubIndex;
                    return MalcolmHWProfileUtil.GetHWProfileName(mainIndex, subIndex);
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

        /// <summary>
        /// The setter raises ProfileSelectedChanged, with the detail flag false, only when the
        /// value actually changes. UpdateCurrentHWProfileIndex writes the backing field directly
        /// instead, so it always raises the event.
        /// </summary>
        private int CurrentHWProfileIndex
        {
            get { return _currenthwprofileindex; }
            set
            {
                if (_currenthwprofileindex != value)
                {
                    _currenthwprofileindex = value;
                    CallMeltazoHWProfileStatusChanged(MalcolmHWProfileStatusID.ProfileSelectedChanged, false);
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

        /// <summary>
        /// Returns the sound core stored by InitializeProfileList. This is null when that call got
        /// null or a core without the hardware-profile feature.
        /// </summary>
        public SoundCoreObject GetSoundCoreObject()
        {
            return SndCoreObject;
        }

        #region Fields

        /// <summary>
        /// Assigned only in InitializeProfileList. While it is null, most methods here return false
        /// or do nothing, and UpdateHWProfile ignores every notification.
        /// </summary>
        private SoundCoreObject SndCoreObject;

        /// <summary>
        /// Created once in the constructor and afterwards only cleared and refilled, so it is never
        /// null. GetHWProfileList hands out this same instance.
        /// </summary>
        private List<HWProfileObject> HWProfileList = null;

        /// <summary>
        /// A value of -1 means there is no active profile. Otherwise it is used as a position in
        /// HWProfileList.
        /// </summary>
        private int _currenthwprofileindex = -1;

        #endregion

        #region Methods

        public MalcolmHWProfile()
        {
            HWProfileList = new List<HWProfileObject>();
        }

        /// <summary>
        /// Rebuilds all state from the given sound core. The value cache and the list are cleared
        /// first, so an unsupported, absent or control-denied device ends with an empty list and
        /// index -1. Only profiles whose info query succeeds are added, so the list can hold fewer
        /// entries than ProfileNum reports.
        /// </summary>
        public void InitializeProfileList(SoundCoreObject ASndCoreCtrl)
        {
            // InitializeCurrentValue fills the cache only while it is empty. Clearing it here
            // makes the next modification check re-read every live value for the new device.
            ClearCurrentValueList();
            HWProfileList.Clear();

            if ( (ASndCoreCtrl != null) && ASndCoreCtrl.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamHardwareProfile) )
                SndCoreObject = ASndCoreCtrl;
            else
                SndCoreObject = null;

            // If DeviceControlPermitted is false, the sound core is kept but the list stays empty.
            if ( (SndCoreObject != null) && SndCoreObject.DeviceControlPermitted ) 
            {
                //Get Count
                uint profileCount;

                if (SndCoreObject.GetParamInt(MalcolmControlID.ProfileNum, out profileCount))
                {
                    // Avatar-ID support is checked once before the loop. Profiles therefore get
                    // AvatarID 0 when the parameter is unsupported, as well as when an individual
                    // query fails.
                    bool AllowAvatarIDQuery = SndCoreObject.ValidateParamInfo(MalcolmControlID.ProfileAvatarID);

                    for (int i = 0; i < profileCount; i++)
                    {
                        //Get profile info
                        stProfileInfo curProfileInfo = new stProfileInfo();
                        // Only ProfileIndex is set before the call. GetProfileInfo takes the
                        // struct by ref and fills in the rest for that device index.
                        curProfileInfo.ProfileIndex = (uint)i;

                        if (SndCoreObject.GetProfileInfo(MalcolmControlID.ProfileInfo, ref curProfileInfo))
                        {
                            HWProfileObject curProfile = new HWProfileObject();
                            curProfile.ProfileIndex = curProfileInfo.ProfileIndex;
                            curProfile.MainIndex = curProfileInfo.ProfileMainID;
                            curProfile.SubIndex = curProfileInfo.ProfileSubID;
                            curProfile.IsFactoryDefault = curProfileInfo.IsDefault;
                            curProfile.IsCustomizable = curProfileInfo.IsCustomizable;
                            curProfile.IsAutoSave = curProfileInfo.IsAutoSave;

                            stProfileAvatarID curProfileAvatarID = new stProfileAvatarID();
                            // The avatar query is keyed by the same device index as the info
                            // query.
                            curProfileAvatarID.index = (uint)i;

                            if (AllowAvatarIDQuery && SndCoreObject.GetProfileAvatarID(MalcolmControlID.ProfileAvatarID, ref curProfileAvatarID))
                            {
                                curProfile.AvatarID = curProfileAvatarID.AvatarID;
                            }
                            else
                                curProfile.AvatarID = 0;

                            HWProfileList.Add(curProfile);
                        }
                    }

                    // Passing true raises ProfileSelectedChanged with the detail flag set. It is
                    // raised even when the active index equals the previous one.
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
            // Reads the active profile from the device into the backing field, bypassing the
            // property setter. The event below is therefore raised exactly once, carrying the
            // caller's detail flag, whether or not the index changed. A missing sound core or a
            // failed read both leave the index at -1.
            if (SndCoreObject != null)
            {
                stActiveProfile activeProfile = new stActiveProfile();

                if (SndCoreObject.GetActiveProfile(MalcolmControlID.ProfileActive, ref activeProfile))
                {
                    // The device's profile index is used directly as a list position.
                    // CurrentHWProfile turns any value outside the list into null.
                    _currenthwprofileindex = (int)(activeProfile.ProfileIndex);
                }
                else
                    _currenthwprofileindex = -1;
            }
            else
                _currenthwprofileindex = -1;

            CallMeltazoHWProfileStatusChanged(MalcolmHWProfileStatusID.ProfileSelectedChanged, AUpdateProfileDetailNow);
        }

        //Call it when the "active profile's parameters have been modified"
        private void UpdateHWProfileInfo(int AProfileIndex, bool AUpdateProfileDetailNow)
        {
            // Out-of-range indices are ignored silently. Only IsFactoryDefault is refreshed from
            // the re-read info; the other fields from InitializeProfileList are kept.
            // ProfileInfoChanged is raised only when the read succeeds.
            if ((AProfileIndex >= 0) && (AProfileIndex < HWProfileList.Count))
            {
                if (SndCoreObject != null)
                {
                    stProfileInfo curProfileInfo = new stProfileInfo();
                    curProfileInfo.ProfileIndex = (uint)AProfileIndex;

                    if (SndCoreObject.GetProfileInfo(MalcolmControlID.ProfileInfo, ref curProfileInfo))
                    {
                        HWProfileList[AProfileIndex].IsFactoryDefault = curProfileInfo.IsDefault;
                        CallMeltazoHWProfileStatusChanged(MalcolmHWProfileStatusID.ProfileInfoChanged, AUpdateProfileDetailNow);
                    }
                }
            }
        }

        //Call it when the "Reset button has been clicked"
        private void ResetHWProfileIndex(int AProfileIndex, bool AUpdateProfileDetailNow)
        {            
            if ((AProfileIndex >= 0) && (AProfileIndex < HWProfileList.Count))
            {
                // Clearing the flag makes the next InitializeHWProfile call reload this profile's
                // effect list from the device instead of using the stored one.
                HWProfileList[AProfileIndex].HasInitialized = false;
                CallMeltazoHWProfileStatusChanged(MalcolmHWProfileStatusID.ProfileDetailChanged, AUpdateProfileDetailNow);
            }
        }

        public List<HWProfileObject> GetHWProfileList()
        {
            // Returns the live internal list, not a copy. InitializeProfileList clears and refills
            // this same instance, so callers that hold it see those changes.
            return HWProfileList;
        }

        #region Event handler
        private void CallMeltazoHWProfileStatusChanged(MalcolmHWProfileStatusID AID, bool AUpdateProfileDetailNow)
        {
          // Handlers receive this instance, the status ID and the caller's detail flag.
          if (_statusChangedHandler != null)
            _statusChangedHandler(this, AID, AUpdateProfileDetailNow);
        }

        #endregion

        #region Utility

        /// <summary>
        /// Loads a profile's effect list at most once until something clears HasInitialized. The
        /// flag is set before the device is queried, so the method returns true even when
        /// SndCoreObject is null and the list stays empty. It returns false only for a null
        /// profile.
        /// </summary>
        public bool InitializeHWProfile(HWProfileObject AHWProfile)
        {
            if (AHWProfile == null)
                return false;

            if (!AHWProfile.HasInitialized)
            {
                AHWProfile.HasInitialized = true;
                // Clearing first keeps a reload from appending duplicates to entries left by an
                // earlier load.
                AHWProfile.EffectItemList.Clear();

                if (SndCoreObject != null)
                {
                    List<stEffectsParamDetail> curList = new List<stEffectsParamDetail>();
                    // The device fills curList with the stored effects of this profile's device
                    // index. Each entry's group and parameter IDs are mapped by
                    // GetEffectMeltazoID, and entries that map to Invalid are not added.
                    SndCoreObject.GetProfileEffectList(MalcolmControlID.ProfileDetail, AHWProfile.ProfileIndex, curList);

                    //Try to add all of the effects and parameters...
                    for (int i = 0; i < curList.Count; i++)
                    {
                        //Get the correct MalcolmControlID ...
                        MalcolmControlID curMalCtrlID = GetEffectMeltazoID(curList[i].ProfileEffectID, curList[i].ProfileEffectParamID);

                        //If it is a valid MalcolmControlID, then, add it... Note that some features do not show up in the Hardware Profile...
                        if (curMalCtrlID != MalcolmControlID.Invalid)
                            AHWProfile.AddHWProfileEffect(curMalCtrlID, curList[i]);

                    }//for (int i = 0; i < curList.Count; i++)
                }
            }

            return AHWProfile.HasInitialized;
        }
        
        /// <summary>
        /// Notifications for another endpoint are ignored. For this endpoint, the whole list is
        /// rebuilt from the same sound core, and that rebuild can set SndCoreObject to null. After
        /// that, only an outside call to InitializeProfileList restores it.
        /// </summary>
        public void HandleFeatureRequery(string AEndpointID)
        {
            if (SndCoreObject != null)
            {
                if (SndCoreObject.GetEndpointID != AEndpointID)
                    return;

                InitializeProfileList(SndCoreObject);
            }
        }
        /// <summary>
        /// Routes one device notification. Notifications for another endpoint are dropped, as are
        /// all notifications while SndCoreObject is null. AProfileIndex is used only by the
        /// ProfileInfo, ProfileDetail and ProfileRestore cases. In the default unchecked context,
        /// values above int.MaxValue become negative there and are then ignored by the range
        /// checks.
        /// </summary>
        public void UpdateHWProfile(MalcolmControlID AID, UInt32 AProfileIndex, string AEndpointID, bool AUpdateProfileDetailNow)
        {
            if (SndCoreObject != null)
            {
                if (SndCoreObject.GetEndpointID != AEndpointID)
                    return;

                switch (AID)
                {
                    case MalcolmControlID.SBXMasterOnOff:
                        // A change of the master on/off switch is passed on to listeners only as
                        // an avatar change.
                        UpdateCurrentAvatarMasterOnOff(AUpdateProfileDetailNow);
                        break;

                    case MalcolmControlID.EqualizerRemovePreset:
                        UpdateHWProfileForEqualizerRemovePreset();
                        break;

                    case MalcolmControlID.EqualizerSavePreset:
                        UpdateHWProfileForEqualizerSavePreset();
                        break;

                    case MalcolmControlID.ProfileActive:
                        UpdateCurrentHWProfileIndex(AUpdateProfileDetailNow);
                        break;

                    case MalcolmControlID.ProfileInfo:
                        UpdateHWProfileInfo((int)AProfileIndex, AUpdateProfileDetailNow);
                        break;

                    case MalcolmControlID.ProfileDetail:
                    // A change to a profile's stored details and a restore of that profile both
                    // just mark it for reload.
                    case MalcolmControlID.ProfileRestore:
                        ResetHWProfileIndex((int)AProfileIndex, AUpdateProfileDetailNow);
                        break;

                    case MalcolmControlID.ProfileLoadComplete:
                        // Load completion is always reported with the detail flag false.
                        CallMeltazoHWProfileStatusChanged(MalcolmHWProfileStatusID.ProfileLoadCompleted, false);
                        break;

                    default:
                        // Any other ID is treated as a live value. An event is raised only if the
                        // ID is already in the cache and its re-read succeeds, so nothing is
                        // raised before the cache is filled or for IDs it never holds.
                        if (UpdateCurrentValue(AID))
                        {
                            CallMeltazoHWProfileStatusChanged(MalcolmHWProfileStatusID.MalcolmFeatureChanged, AUpdateProfileDetailNow);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Checks only profiles whose effects are already loaded; unloaded profiles read fresh data
        /// anyway. A profile whose stored active equalizer preset is above
        /// MAP_Equalizer_PresetUserMin is marked so its effects are read again from the device.
        /// </summary>
        private void UpdateHWProfileForEqualizerRemovePreset()
        {
            for (int i = 0; i < HWProfileList.Count; i++)
            {
                if (HWProfileList[i].HasInitialized)
                {
                    string sPresetIndex = "";

                    if (HWProfileList[i].GetHWProfileEffectValueAsString(MalcolmControlID.EqualizerActivePreset, ref sPresetIndex))
                    {
                        int iPresetIndex = Util.ConvertStringToInt(sPresetIndex);

                        // The comparison is strict. A stored preset of MAP_Equalizer_PresetUserMin
                        // + 1 triggers a reload, while one equal to MAP_Equalizer_PresetUserMin
                        // does not.
                        if (iPresetIndex > (uint)CTSoundCore._etMAP.MAP_Equalizer_PresetUserMin)
                        {
                            HWProfileList[i].HasInitialized = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as the remove handler. Here a profile is also marked for reload when its
        /// stored preset is exactly MAP_Equalizer_PresetCustom.
        /// </summary>
        private void UpdateHWProfileForEqualizerSavePreset()
        {
            for (int i = 0; i < HWProfileList.Count; i++)
            {
                if (HWProfileList[i].HasInitialized)
                {
                    string sPresetIndex = "";

                    if (HWProfileList[i].GetHWProfileEffectValueAsString(MalcolmControlID.EqualizerActivePreset, ref sPresetIndex))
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
            CallMeltazoHWProfileStatusChanged(MalcolmHWProfileStatusID.ProfileAvatarChanged, AUpdateProfileDetailNow);
        }

        /// <summary>
        /// ProfileLoadStarted is raised before the load is written, so listeners see a start even
        /// if SetParamInt returns false. The return value is only the write's result.
        /// ProfileLoadCompleted is raised later, when a ProfileLoadComplete notification reaches
        /// UpdateHWProfile.
        /// </summary>
        public bool SelectHWProfile(HWProfileObject AHWProfile)
        {
            if (AHWProfile == null)
                return false;

            if (SndCoreObject != null)
            {
                CallMeltazoHWProfileStatusChanged(MalcolmHWProfileStatusID.ProfileLoadStarted, false);
                return SndCoreObject.SetParamInt(MalcolmControlID.ProfileLoad, AHWProfile.ProfileIndex);

            }

            return false;
        }

        /// <summary>
        /// The ProfileLoadCompleted status is raised only from a ProfileLoadComplete notification.
        /// This reports whether the device supports that parameter at all.
        /// </summary>
        public bool SupportShowBusyCursor()
        {
            if (SndCoreObject != null)
            {
                return SndCoreObject.ValidateParamInfo(MalcolmControlID.ProfileLoadComplete);
            }

            return false;
        }

        /// <summary>
        /// Returns false when there is no current profile.
        /// </summary>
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
                // Writes the profile's device index, not its position in the list.
                return SndCoreObject.SetParamInt(MalcolmControlID.ProfileSave, AHWProfile.ProfileIndex);
            }

            return false;
        }

        private bool RestoreHWProfile(HWProfileObject AHWProfile)
        {
            if (AHWProfile == null)
                return false;

            if (SndCoreObject != null)
            {
                // A restore that succeeds should come back as a ProfileRestore notification, which
                // marks the profile for reload.
                return SndCoreObject.SetParamInt(MalcolmControlID.ProfileRestore, AHWProfile.ProfileIndex);
            }

            return false;
        }
        /// <summary>
        /// Asks the user and turns the answer into iMsgBoxResult: 0 does nothing, 1 selects the
        /// profile again, and 2 restores it and then selects it. Auto-save profiles get an
        /// OK/Cancel box, which can give only 0 or 2. Other profiles use ResetHWProfileDialog,
        /// whose ShowAs result is used as it is. Returns false when there is no current profile or
        /// when nothing is done.
        /// </summary>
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
                    // A separate message is used when the only profile has a main ID at or above
                    // HWPMainID_CVProfileTypeMin.
                    if (HWProfileCount == 1 && curHWProfile.MainIndex >= (uint)CTSoundCore._etHWPMainID.HWPMainID_CVProfileTypeMin)
                        sMsg = MalcolmUtil.GetResourceString("resStrConfirmToRestoreCVProfile");
                    else
                        sMsg = string.Format(MalcolmUtil.GetResourceString("resStrConfirmToRestoreProfile"), MalcolmHWProfileUtil.GetHWProfileName(curHWProfile.MainIndex, curHWProfile.SubIndex)); ;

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
                        // Any exception while preparing or showing the dialog is only logged.
                        // iMsgBoxResult then stays 0 and the profile is left untouched.
                        curBox.Owner = Application.Current.MainWindow;

                        if (HWProfileCount == 1 && curHWProfile.MainIndex >= (uint)CTSoundCore._etHWPMainID.HWPMainID_CVProfileTypeMin)
                            sMsg = MalcolmUtil.GetResourceString("resStrResetCVProfile");
                        else
                            sMsg = string.Format(MalcolmUtil.GetResourceString("resStrResetProfile"), MalcolmHWProfileUtil.GetHWProfileName(curHWProfile.MainIndex, curHWProfile.SubIndex)); ;


                        iMsgBoxResult = curBox.ShowAs(sMsg, !(curHWProfile.IsFactoryDefault) && IsProfileModified); //If it is FactoryDefault, it is always "Reset" instead of "Restore"...
                    }
                    catch (Exception ex)
                    {
                        Util.PrintDebug(ex.Message);
                    }
                }

                // In the restore branch the non-short-circuit & runs SelectHWProfile even when
                // RestoreHWProfile fails. Success requires both calls to return true.
                if (iMsgBoxResult > 0)
                {
                    if (iMsgBoxResult == 1)
                    {
                        // Reloads the profile's stored settings without restoring it first.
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

        /// <summary>
        /// Maps a device (group, parameter) pair from a profile's detail list to a control ID.
        /// Group 150 selects the _etSBeamFeature table and group 149 the _etMicInputEffectFeature
        /// table. Any other group, or an unlisted parameter, gives Invalid, and InitializeHWProfile
        /// then drops that entry.
        /// </summary>
        private MalcolmControlID GetEffectMeltazoID(UInt32 AGroupID, UInt32 AEffectID)
        {
            if (AGroupID == 150)
            {
                switch ((CTSoundCore._etSBeamFeature)AEffectID)
                {
                    case CTSoundCore._etSBeamFeature.SBF_ToggleState:
                        return MalcolmControlID.THXSurroundEnable;

                    case CTSoundCore._etSBeamFeature.SBF_WidthControl:
                        return MalcolmControlID.THXSurroundValue;

                    case CTSoundCore._etSBeamFeature.SBF_DialogControlWB_toggleRear:
                        return MalcolmControlID.THXDlgPlusEnable;

                    case CTSoundCore._etSBeamFeature.SBF_DialogControlWB_sliderGainRear:
                        return MalcolmControlID.THXDlgPlusValue;

                    case CTSoundCore._etSBeamFeature.SBF_Smartvolume:
                        return MalcolmControlID.THXSmrtVolEnable;

                    case CTSoundCore._etSBeamFeature.SBF_Smartvolume_Slider:
                        return MalcolmControlID.THXSmrtVolValue;

                    case CTSoundCore._etSBeamFeature.SBF_Smartvolume_Calibration:
                        return MalcolmControlID.THXSmrtVolMode;

                    case CTSoundCore._etSBeamFeature.SBF_TruVolumeControl:
                        return MalcolmControlID.THXCrystalEnable;

                    case CTSoundCore._etSBeamFeature.SBF_TruVolumeControl_SWB_Slider:
                        return MalcolmControlID.THXCrystalValue;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer:
                        return MalcolmControlID.EqualizerEnable;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Preamp:
                        return MalcolmControlID.EqualizerPreamp;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band1:
                        return MalcolmControlID.EqualizerBand1;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band2:
                        return MalcolmControlID.EqualizerBand2;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band3:
                        return MalcolmControlID.EqualizerBand3;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band4:
                        return MalcolmControlID.EqualizerBand4;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band5:
                        return MalcolmControlID.EqualizerBand5;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band6:
                        return MalcolmControlID.EqualizerBand6;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band7:
                        return MalcolmControlID.EqualizerBand7;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band8:
                        return MalcolmControlID.EqualizerBand8;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band9:
                        return MalcolmControlID.EqualizerBand9;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_Band10:
                        return MalcolmControlID.EqualizerBand10;

                    case CTSoundCore._etSBeamFeature.SBF_SpeakerSWFcutoffFreq_Toggle:
                        // The two speaker cutoff IDs are mapped here but never put into the
                        // live-value cache. IfCurrentProfileModified therefore gets "Invalid" for
                        // them and skips them.
                        return MalcolmControlID.SpkSwfMgtEnable;

                    case CTSoundCore._etSBeamFeature.SBF_SpeakerSWFcutoffFreq_Slider:
                        return MalcolmControlID.SpkSwfMgtFreqValue;

                    case CTSoundCore._etSBeamFeature.SBF_WDDRC_FreqControl_LFcross:
                        return MalcolmControlID.THXBassFreqValue;

                    case CTSoundCore._etSBeamFeature.SBF_WDDRC_ArmControl_toggle:
                        return MalcolmControlID.THXBassEnable;

                    case CTSoundCore._etSBeamFeature.SBF_WDDRC_ArmControl_value:
                        return MalcolmControlID.THXBassValue;

                    case CTSoundCore._etSBeamFeature.SBF_Equalizer_PresetActiveIndex:
                        // The active preset is compared through the preset-string form that the
                        // cache stores for EqualizerActivePreset.
                        return MalcolmControlID.EqualizerActivePreset;

                    default:
                        return MalcolmControlID.Invalid;
                }
            }
            else if (AGroupID == 149)
            {
                switch ((CTSoundCore._etMicInputEffectFeature)AEffectID)
                {
                    case CTSoundCore._etMicInputEffectFeature.FMID_EchoCancellation_ToggleState:
                        return MalcolmControlID.MicEchoEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_NoiseSuppression_ToggleState:
                        return MalcolmControlID.MicNoiseEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_NoiseSuppression_Slider:
                        return MalcolmControlID.MicNoiseLevel;

                    case CTSoundCore._etMicInputEffectFeature.FMID_ClarityEnhancement_Toggle:
                        return MalcolmControlID.MicVoiceFcsEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_ClarityEnhancement_Slider:
                        return MalcolmControlID.MicVoiceFcsValue;

                    case CTSoundCore._etMicInputEffectFeature.FMID_VoiceFX_Enable:
                        return MalcolmControlID.MicVoiceFXEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_SmartVolumeControl_Toggle:
                        return MalcolmControlID.MicSmrtVolEnable;

                    case CTSoundCore._etMicInputEffectFeature.FMID_SmartVolumeControl_Slider:
                        return MalcolmControlID.MicSmrtVolValue;

                    case CTSoundCore._etMicInputEffectFeature.FMID_VoiceFX_PresetActiveIndex:
                        return MalcolmControlID.MicVoiceFXActivePreset;

                    default:
                        return MalcolmControlID.Invalid;
                }
            }

            return MalcolmControlID.Invalid;
        }

        /// <summary>
        /// Defaults to on. It reports off only when the device supports SBXMasterOnOff and a read
        /// of it succeeds with false.
        /// </summary>
        private bool IsSBXMasterOn()
        {
            bool isOn = true;

            if (SndCoreObject != null)
            {
                if (SndCoreObject.ValidateParamInfo(MalcolmControlID.SBXMasterOnOff))
                {
                    bool bMasterResult;

                    if (SndCoreObject.GetParamBool(MalcolmControlID.SBXMasterOnOff, out bMasterResult))
                    {
                        isOn = bMasterResult;
                    }
                }
            }

            return isOn;
        }

        #endregion

        #region Managing current value

        /// <summary>
        /// Maps a control ID to its live value, held in the same string form as a profile's
        /// ParamDetailString, so comparisons are textual. InitializeCurrentValue fills it in one
        /// pass while it is empty, UpdateCurrentValue replaces single entries, and
        /// InitializeProfileList clears it.
        /// </summary>
        private Hashtable CurrentValueList = new Hashtable();

        private void ClearCurrentValueList()
        {
            CurrentValueList.Clear();
        }

        /// <summary>
        /// Loads the current profile's effects if needed and fills the cache if it is empty. It
        /// returns true at the first effect whose cached live value differs as text from the stored
        /// value. For example, a stored "1" against a live "0" returns true. It returns false when
        /// there is no current profile or every compared value matches.
        /// </summary>
        public bool IfCurrentProfileModified()
        {
            HWProfileObject curHWProfile = CurrentHWProfile;

            if (InitializeHWProfile(curHWProfile))
            {
                InitializeCurrentValue();

                for (int i = 0; i < curHWProfile.EffectItemList.Count; i++)
                {
                    MalcolmControlID curID = curHWProfile.EffectItemList[i].MalCtrlID;

                    string sCurrentValue = GetCurrentValueAsString(curID);

                    // IDs that are not in the cache come back as "Invalid" and take no part in the
                    // comparison.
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

        private string GetCurrentValueAsString(MalcolmControlID AID)
        {
            if (CurrentValueList.ContainsKey(AID))
                return (string)CurrentValueList[AID];

            return "Invalid";
        }

        /// <summary>
        /// Runs only while the cache is empty. It adds each ID whose feature the device reports;
        /// the two active-preset IDs are read in preset-string form. If the device reports none of
        /// these features, the cache stays empty and the fill is tried again on the next check.
        /// </summary>
        private void InitializeCurrentValue()
        {
            if (CurrentValueList.Count == 0)
            {
                SoundCoreObject curSndCore = GetSoundCoreObject();
                if (curSndCore != null)
                {
                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamSurround))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXSurroundEnable);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXSurroundValue);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamCrystal))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXCrystalEnable);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXCrystalValue);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamBass))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXBassEnable);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXBassValue);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXBassFreqValue);
                    }


                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamSmartVolume))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXSmrtVolEnable);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXSmrtVolValue);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXSmrtVolMode);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamDialogPlus))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXDlgPlusEnable);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.THXDlgPlusValue);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamEqualizer))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerEnable);

                        AddCurrentValueListWithPresetString(curSndCore, MalcolmControlID.EqualizerActivePreset);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerPreamp);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand1);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand2);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand3);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand4);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand5);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand6);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand7);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand8);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand9);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.EqualizerBand10);
                    }


                    //Microphone Effect
                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.MicVoiceFXEnable);

                        AddCurrentValueListWithPresetString(curSndCore, MalcolmControlID.MicVoiceFXActivePreset);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect_SmartVolumeControl)) 
                    { 
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.MicSmrtVolEnable);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.MicSmrtVolValue); 
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect_NoiseSuppression))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.MicNoiseEnable);

                        // The noise level is added only when the device also has that control ID,
                        // not just the noise-suppression feature.
                        if (curSndCore.HasMalcolmControlID(MalcolmControlID.MicNoiseLevel))
                            AddCurrentValueListWithString(curSndCore, MalcolmControlID.MicNoiseLevel);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect_EchoCancellation))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.MicEchoEnable);
                    }

                    if (curSndCore.HasFeatureID(CTSoundCore._etFeature.SCF_MicInputEffect_ClarityEnhancement))
                    {
                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.MicVoiceFcsEnable);

                        AddCurrentValueListWithString(curSndCore, MalcolmControlID.MicVoiceFcsValue);
                    }
                }
            }
        }

        /// <summary>
        /// A failed read stores "0" so the ID still takes part in the comparison. Hashtable.Add
        /// throws on an existing key, and this is only called while InitializeCurrentValue fills an
        /// empty cache, where each ID appears once.
        /// </summary>
        private void AddCurrentValueListWithString(SoundCoreObject AScObject, MalcolmControlID AID)
        {
            string sValue;

            if (AScObject.GetParamAsHWProfileString(AID, out sValue))
                CurrentValueList.Add(AID, sValue);
            else
                CurrentValueList.Add(AID, "0");
        }

        private void AddCurrentValueListWithPresetString(SoundCoreObject AScObject, MalcolmControlID AID)
        {
            string sValue;

            if (AScObject.GetActivePresetAsString(AID, out sValue))
                CurrentValueList.Add(AID, sValue);
            else
                CurrentValueList.Add(AID, "0");
        }

        /// <summary>
        /// Refreshes only IDs already in the cache. The two active-preset IDs are read through
        /// GetActivePresetAsString so they keep the form they were first stored in. Returns true
        /// only when a new value is stored; a failed read leaves the old value and returns false.
        /// </summary>
        private bool UpdateCurrentValue(MalcolmControlID AID)
        {
            if (CurrentValueList.ContainsKey(AID))
            {
                SoundCoreObject curSndCoreObj = GetSoundCoreObject();

                if (curSndCoreObj != null)
                {
                    string sValue;

                    if ((AID == MalcolmControlID.EqualizerActivePreset) || (AID == MalcolmControlID.MicVoiceFXActivePreset))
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
