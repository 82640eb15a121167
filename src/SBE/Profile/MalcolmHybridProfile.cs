/*
 * Keeps a local list of the device's hybrid profiles and raises MalcolmHybridProfileStatusChanged
 * when the active profile, a profile's info, or a tracked effect value changes.
 * InitializeProfileList binds a SoundCoreObject only if it reports SBX_BASIC, reads ProfileNum
 * entries, then reads the active index. Device change notifications arrive through
 * UpdateHybridProfile, which drops those meant for another endpoint. Each profile's effect list
 * loads lazily in InitializeHybridProfile and is cached behind HasInitialized, so clearing that
 * flag forces a reload. IfCurrentProfileModified compares the cached effect strings against a
 * lazily built snapshot of live values held in CurrentValueList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CTSoundCore;
using Meltazo;
using CT_SndCore_Feature = CTSoundCore._etFeature;

namespace Meltazo
{
	public class MalcolmHybridProfile
	{
		/// <summary>
		/// Null when no device is bound or the device lacks SBX_BASIC; every device call in this
		/// class checks for null first.
		/// </summary>
		private SoundCoreObject SndCoreObject = null;
		
		/// <summary>
		/// Holds only the profiles whose info query succeeded, in query order. Other methods index
		/// this list directly with the device's profile index, so they rely on list position
		/// matching it.
		/// </summary>
		private List<HybridProfileObject> HybridProfileList = null;
		/// <summary>
		/// -1 means no active profile. Writing this field directly, instead of through the
		/// property, skips the setter's ProfileSelectedChanged event.
		/// </summary>
		private int _currentHybridProfileindex = -1;                                        //2014.03.31 have individual variable to avoid calling property CurrentHybridProfileIndex.set

		//2014.02.25 Add as HydirdProfileList
		public event MalcolmHybridProfileStatusChangedEventHandler MalcolmHybridProfileStatusChanged;

		/// <summary>
		/// Returns null while the index is -1 or past the end of the list, for example after the
		/// list has been rebuilt shorter.
		/// </summary>
		public HybridProfileObject CurrentHybridProfile
		{
			get
			{
				if (CurrentHybridProfileIndex >= 0 && CurrentHybridProfileIndex < HybridProfileList.Count)
				{
					return HybridProfileList[CurrentHybridProfileIndex];
				}
				else
					return null;
			}
		}

		/// <summary>
		/// Returns an empty string in the same no-profile cases where CurrentHybridProfile returns
		/// null.
		/// </summary>
		public string CurrentHybridProfileName
		{
			get
			{
				if (CurrentHybridProfileIndex >= 0 && CurrentHybridProfileIndex < HybridProfileList.Count)
				{
					uint nMainIndex = HybridProfileList[CurrentHybridProfileIndex].MainIndex;
					uint nSubIndex = HybridProfileList[CurrentHybridProfileIndex].SubIndex;
					return MalcolmHybridProfileUtil.GetHybridProfileName(nMainIndex, nSubIndex);
				}
				else
					return "";
			}
		}

		public ImageSource CurrentHybridProfileAvatar
		{
			get
			{
				if (CurrentHybridProfileIndex >= 0 && CurrentHybridProfileIndex < HybridProfileList.Count)
				{
					return MalcolmHybridProfileUtil.GetHybridProfileAvatarImageSource(HybridProfileList[CurrentHybridProfileIndex].AvatarID);
				}
				else
					return null;
			}
		}

		private int CurrentHybridProfileIndex
		{
			get
			{
				return _currentHybridProfileindex;
			}
			
			set
			{
				// The event fires only on a real change. Setting -1 when the index is already -1
				// raises nothing, and the event always carries false for "update detail now".
				if (_currentHybridProfileindex != value)
				{
					_currentHybridProfileindex = value;
					CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID.ProfileSelectedChanged, false);
				}
			}
		}

		public int HybridProfileCount
		{
			get
			{
				return HybridProfileList.Count;
			}
		}

		public bool HasHybridProfile			//2014.05.16 HasHybridProfile property.
		{
			get 
			{ 
				return HybridProfileList.Count > 0; 
			}
		}

		public SoundCoreObject GetSoundCoreObject()
		{
			return SndCoreObject;
		}

		/// <summary>
		/// True only when the device exposes the ProfileLoadComplete parameter. That notification
		/// is what ends a load begun by SelectHybridProfile, through the ProfileLoadCompleted
		/// event.
		/// </summary>
		public bool SupportShowBusyCursor()
		{
			if (SndCoreObject != null)
				return SndCoreObject.ValidateParamInfo(MalcolmControlID.ProfileLoadComplete);
			else
				return false;
		}

		public MalcolmHybridProfile()
		{
            HybridProfileList = new List<HybridProfileObject>();
		}


        #region X-GUI Hybrid Profile

		public void InitializeProfileList(SoundCoreObject ASndCoreCtrl)
		{
			// The snapshot and the list are cleared first, so re-binding, including from
			// HandleFeatureRequery, never mixes values or entries from an earlier device.
			ClearCurrentValueList();
            HybridProfileList.Clear();

			if (ASndCoreCtrl != null && ASndCoreCtrl.HasFeatureID(CT_SndCore_Feature.SBX_BASIC))
				SndCoreObject = ASndCoreCtrl;
			else
				SndCoreObject = null;

			if (SndCoreObject != null && SndCoreObject.DeviceControlPermitted)
			{
				uint nProfileCount;
				if (SndCoreObject.GetParamInt(MalcolmControlID.ProfileNum, out nProfileCount))
				{
					bool hasAvatarList = SndCoreObject.ValidateParamInfo(MalcolmControlID.ProfileAvatarID);      //2013.09.12 UI hard code, have to query if support AvatarList. 
				
					// Profile slots are queried as 0 to nProfileCount-1. A slot whose info query
					// fails is skipped, which leaves the list shorter than nProfileCount.
					for (int j = 0; j < nProfileCount; j++)
					{
						stProfileInfo profileInfo = new stProfileInfo();
						profileInfo.ProfileIndex = (uint)j;

						if (SndCoreObject.GetProfileInfo(MalcolmControlID.ProfileInfo, ref profileInfo))
						{
							HybridProfileObject pItem = new HybridProfileObject();

							pItem.ProfileIndex = profileInfo.ProfileIndex;
							pItem.MainIndex = profileInfo.ProfileMainID;
							pItem.SubIndex = profileInfo.ProfileSubID;
							pItem.IsFactoryDefault = profileInfo.IsDefault;
							pItem.IsCustomizable = profileInfo.IsCustomizable;
							pItem.IsAutoSave = profileInfo.IsAutoSave;

							stProfileAvatarID pAvatarID = new stProfileAvatarID();
							pAvatarID.index = (uint)j;
							//2013.09.30 the avatar is derived from the profile index instead of being queried from the device
							pItem.AvatarID = (int)MalcolmHybridProfileUtil.GetHybridProfileAvatarIDFromProfileIndex(pItem.MainIndex, pItem.SubIndex);

							HybridProfileList.Add(pItem);
						}
					}

					// Runs after the list is built, so listeners that receive
					// ProfileSelectedChanged can already resolve the new index against the filled
					// list.
					UpdateCurrentHybridProfileIndex(true);
				}
				else
					CurrentHybridProfileIndex = -1;
			}
			else
				CurrentHybridProfileIndex = -1;
		}

        /// <summary>
        /// Sets the field directly so that the event fires exactly once, with the caller's flag,
        /// even when the index is unchanged. The index becomes -1 when there is no device or the
        /// active-profile query fails.
        /// </summary>
        public void UpdateCurrentHybridProfileIndex(bool AUpdateProfileDetailNow)
        {
            if (SndCoreObject != null)
            {
                stActiveProfile stProfile = new stActiveProfile();
                if (SndCoreObject.GetActiveProfile(MalcolmControlID.ProfileActive, ref stProfile))
                {
					_currentHybridProfileindex = (int)stProfile.ProfileIndex;
                }
                else
					_currentHybridProfileindex = -1;
            }
            else
				_currentHybridProfileindex = -1;

            CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID.ProfileSelectedChanged, AUpdateProfileDetailNow);
        }

        private void UpdateHybridProfileInfo(int AProfileIndex, bool AUpdateProfileDetailNow)	//2014.03.31 remove ref from parameter
        {
            // An out-of-range index or a failed query leaves the entry untouched and raises no
            // event.
            if (AProfileIndex >= 0 && AProfileIndex < HybridProfileList.Count)	//2014.03.31 it's better to use Count instead of HybridProfileCount property
			{
				if (SndCoreObject != null)
				{
					stProfileInfo profileInfo = new stProfileInfo();
					profileInfo.ProfileIndex = (uint)AProfileIndex;

					if (SndCoreObject.GetProfileInfo(MalcolmControlID.ProfileInfo, ref profileInfo))         
					{
						HybridProfileList[AProfileIndex].ProfileIndex = profileInfo.ProfileIndex;									//Merged from 1.0.0.134
						HybridProfileList[AProfileIndex].MainIndex = profileInfo.ProfileMainID;
						HybridProfileList[AProfileIndex].SubIndex = profileInfo.ProfileSubID;
						HybridProfileList[AProfileIndex].IsFactoryDefault = profileInfo.IsDefault;
						HybridProfileList[AProfileIndex].IsCustomizable = profileInfo.IsCustomizable;
						HybridProfileList[AProfileIndex].IsAutoSave = profileInfo.IsAutoSave;
						// The avatar is recomputed from the refreshed main and sub IDs, so it
						// follows any change in those values.
						HybridProfileList[AProfileIndex].AvatarID = (int)MalcolmHybridProfileUtil.GetHybridProfileAvatarIDFromProfileIndex(profileInfo.ProfileMainID, profileInfo.ProfileSubID);
						
						CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID.ProfileInfoChanged, AUpdateProfileDetailNow);
					}
				}
            }
        }

        /// <summary>
        /// Clearing HasInitialized makes the next InitializeHybridProfile call re-read this
        /// profile's effects from the device; nothing is read here.
        /// </summary>
        private void ResetHybridProfileIndex(int AProfileIndex, bool AUpdateProfileDetailNow)	//2014.03.31 remove ref from parameter
        {
            if (AProfileIndex >= 0 && AProfileIndex < HybridProfileList.Count)	//2014.03.31 it's better to use Count instead of HybridProfileCount property
			{
				HybridProfileList[AProfileIndex].HasInitialized = false;
                CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID.ProfileDetailChanged, AUpdateProfileDetailNow);
            }
        }

        public List<HybridProfileObject> GetHybridProfileList()					//2014.03.31 return list instead of Ref
        {
			// Returns the live list rather than a copy, so changes made by a caller affect this
			// object's state directly.
			return HybridProfileList;
        }
		
		//2014.02.25 Add as HydirdProfileList
        private void CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID AID, bool AUpdateProfileDetailNow)
        {
            // The null check covers the case where nothing has subscribed to the event.
            if (MalcolmHybridProfileStatusChanged != null)
                MalcolmHybridProfileStatusChanged(this, AID, AUpdateProfileDetailNow);
        }

        /// <summary>
        /// The flag is set before the effects load, so a profile with no bound device ends up
        /// initialized with an empty effect list. The method returns false only for null input; any
        /// other profile returns true.
        /// </summary>
        public bool InitializeHybridProfile(HybridProfileObject AHybridProfile)
        {
            if (AHybridProfile == null)
                return false;
            else
            {
                if (!AHybridProfile.HasInitialized)
                {
                    AHybridProfile.HasInitialized = true;
                    AHybridProfile.EffectItemList.Clear();

                    if (SndCoreObject != null)
                    {
                        List<stEffectsParamDetail> pEffectParamList = new List<stEffectsParamDetail>();
                        // Effects are read by the profile's device index, not by its list
                        // position.
                        SndCoreObject.GetProfileEffectList(MalcolmControlID.ProfileDetail, AHybridProfile.ProfileIndex, pEffectParamList);
                        for (int i = 0; i < pEffectParamList.Count; i++)
                        {
                            // Entries whose group and parameter IDs have no mapping come back as
                            // Invalid and are dropped, so the cached list can be shorter than the
                            // device's list.
                            MalcolmControlID aID = GetEffectMalcolmID(pEffectParamList[i].ProfileEffectID, pEffectParamList[i].ProfileEffectParamID);
							if (aID != MalcolmControlID.Invalid)
								AHybridProfile.AddHybridProfileEffect(aID, pEffectParamList[i]);
						}
					}
				}
                return AHybridProfile.HasInitialized;
            }
        }

        /// <summary>
        /// Ignored unless the notification's endpoint matches the bound one. The rebind re-checks
        /// SBX_BASIC and can leave SndCoreObject null.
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
		/// Dispatches device change notifications. AProfileIndex is used only by the ProfileInfo,
		/// ProfileDetail and ProfileRestore cases, where it is cast to int and treated as a list
		/// position.
		/// </summary>
		public void UpdateHybridProfile(MalcolmControlID AID, uint AProfileIndex, string AEndpointID, bool AUpdateProfileDetailNow)
		{
			if (SndCoreObject != null) {
				if (SndCoreObject.GetEndpointID != AEndpointID)
					return;

				switch (AID)
				{
					case MalcolmControlID.SBXMasterOnOff:
						UpdateCurrentAvatarMasterOnOff(AUpdateProfileDetailNow);
						break;

					case MalcolmControlID.EqualizerRemovePreset:		//2014.02.25 in Profile, if remove Preset, current Profile preset will be not Custom
						UpdateHybridProfileForEqualizerRemovePreset();
						break;

					case MalcolmControlID.EqualizerSavePreset:		//2014.02.25 in PRofile if save Preset, current Profile preset must be Custom
						UpdateHybridProfileForEqualizerSavePreset();
						break;

					case MalcolmControlID.ProfileActive:
						UpdateCurrentHybridProfileIndex(AUpdateProfileDetailNow);
						break;

					case MalcolmControlID.ProfileInfo:
						UpdateHybridProfileInfo((int)AProfileIndex, AUpdateProfileDetailNow);
						break;

					case MalcolmControlID.ProfileDetail:
					case MalcolmControlID.ProfileRestore:
						ResetHybridProfileIndex((int)AProfileIndex, AUpdateProfileDetailNow);
						break;

					case MalcolmControlID.ProfileLoadComplete:
						CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID.ProfileLoadCompleted, false);
						break;

					default:
						// Only IDs already present in the snapshot are refreshed and reported.
						// Before the first IfCurrentProfileModified call the snapshot is empty, so
						// this branch raises nothing.
						if (UpdateCurrentValue(AID))
						{
							CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID.MalcolmFeatureChanged, AUpdateProfileDetailNow);
						}
						break;
				}
			}
		}

		private void UpdateHybridProfileForEqualizerRemovePreset()
		{
			// Only profiles whose effects are already cached are checked. Each cached
			// EqualizerActivePreset string is converted to a number: "12" resets that profile,
			// while "3" leaves it alone.
			for (int i = 0; i < HybridProfileList.Count; i++)
			{
					if (HybridProfileList[i].HasInitialized)
					{
						string szPreset = "";
						if (HybridProfileList[i].GetHybridProfileEffectValueAsString(MalcolmControlID.EqualizerActivePreset, ref szPreset))
						{
							int nPreset = Util.ConvertStringToInt(szPreset);
							if (nPreset > 10)
							{
								//2014.02.25 Reset profile to false, if will change profile, inform HWUI to reset Equalizer, if call profile load directly,
								//HWUI will not reset Custom value to profile value
								HybridProfileList[i].HasInitialized = false;		
							}
						}
					}
			}
		}

		private void UpdateHybridProfileForEqualizerSavePreset()
		{
			// Same as the remove case, except that a cached preset value of 0 also resets the
			// profile, so "0" and "12" both reset it while "5" does not.
			for (int i = 0; i < HybridProfileList.Count; i++)
			{
					if (HybridProfileList[i].HasInitialized)
					{
						string szPreset = "";
						if (HybridProfileList[i].GetHybridProfileEffectValueAsString(MalcolmControlID.EqualizerActivePreset, ref szPreset))
						{
							int nPreset = Util.ConvertStringToInt(szPreset);
							if (nPreset == 0 || nPreset > 10)
							{
								//2014.02.25 Reset profile to false, if will change profile, inform HWUI to reset Equalizer, if call profile load directly,
								//HWUI will not reset Custom value to profile value
								HybridProfileList[i].HasInitialized = false;	
							}
						}
					}
			}
		}

		/// <summary>
		/// Reads nothing from the device; it only tells listeners to refresh the avatar.
		/// </summary>
		private void UpdateCurrentAvatarMasterOnOff(bool AUpdateProfileDetailNow)
		{
			CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID.ProfileAvatarChanged, AUpdateProfileDetailNow);
		}

        /// <summary>
        /// ProfileLoadStarted is raised before the write and whether or not the write succeeds. The
        /// return value is only the write result; completion arrives later as a ProfileLoadComplete
        /// notification.
        /// </summary>
        public bool SelectHybridProfile(HybridProfileObject AHybridProfile)
        {
            if (AHybridProfile == null)
                return false;
            else
            {
                if (SndCoreObject != null)	//2014.03.31 SndCoreObject is more efficient in run-time then DeviceState
                {
                    CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID.ProfileLoadStarted, false);
                    return SndCoreObject.SetParamInt(MalcolmControlID.ProfileLoad, AHybridProfile.ProfileIndex);
                }
                else
                    return false;
            }
        }

		public bool SelectHybridProfile(int AIndex)
		{
			bool hasSelected = false;
			// AIndex is a list position. When it is out of range, or no device is bound, the
			// method returns false and raises no event.
			if (AIndex >= 0 && AIndex < HybridProfileList.Count)	//2014.03.31 it's better to use Count instead of HybridProfileCount property
			{
				if (SndCoreObject != null)
				{
					CallMalcolmHybridProfileStatusChanged(MalcolmHybridProfileStatusID.ProfileLoadStarted, false);
					return SndCoreObject.SetParamInt(MalcolmControlID.ProfileLoad, HybridProfileList[AIndex].ProfileIndex);
				}
			}
			return hasSelected;
		}
		
        public bool SaveCurrentHybridProfile()
        {
			// Returns false when there is no current profile, because SaveHybridProfile rejects
			// null.
			return SaveHybridProfile(CurrentHybridProfile);
        }

		private bool SaveHybridProfile(HybridProfileObject AHybridProfile)
        {
            if (AHybridProfile == null)
                return false;
            else
            {
                if (SndCoreObject != null)	//2014.03.31 SndCoreObject is more efficient in run-time then DeviceState
                {
                    return SndCoreObject.SetParamInt(MalcolmControlID.ProfileSave, AHybridProfile.ProfileIndex);
                }
                else
                    return false;
            }
        }

		private bool RestoreHybridProfile(HybridProfileObject AHybridProfile)
        {
            if (AHybridProfile == null)
                return false;
            else
            {
                if (SndCoreObject != null)	//2014.03.31 SndCoreObject is more efficient in run-time then DeviceState
                {
                    return SndCoreObject.SetParamInt(MalcolmControlID.ProfileRestore, AHybridProfile.ProfileIndex);
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Acts only on an auto-save current profile, and only after the user confirms with OK.
        /// Otherwise it returns false without touching the device.
        /// </summary>
        public bool ResetCurrentHybridProfile(bool IsProfileModified)
		{
            bool rtn = false;
			HybridProfileObject cItem = CurrentHybridProfile;
			if (cItem != null) {
				int nUI = 0;

				if (cItem.IsAutoSave) {
					string szResourceString;
					// When there is a single profile with MainIndex of 65 or more, a fixed message
					// is used; otherwise the profile's name is formatted into the general restore
					// message.
					if (HybridProfileCount == 1 && cItem.MainIndex >= 65)		//2014.03.17 only CV
						szResourceString = MalcolmUtil.GetResourceString("resStrConfirmToRestoreCVProfile");
					else
						szResourceString = string.Format(MalcolmUtil.GetResourceString("resStrConfirmToRestoreProfile"), MalcolmHybridProfileUtil.GetHybridProfileName(cItem.MainIndex, cItem.SubIndex));

					if (MessageBox.Show(szResourceString, App.AppTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
						// defect#851 2011.03.04 - If modified and auto save, need to show MsgBox for confirming restoring
						nUI = 2;
					}
				}

				if (nUI > 0) {
					if (nUI == 1) {
						// for User custom_2(auto-save) profile only; without def#784 fix
						rtn = SelectHybridProfile(cItem);
					} else if (nUI == 2) {
						// The non-short-circuit & means the select runs even when the restore
						// fails. The method returns true only when both calls succeed.
						rtn = RestoreHybridProfile(cItem) & SelectHybridProfile(cItem);
					}
				}
			}
            return rtn;
        }

        /// <summary>
        /// Maps a device (group, parameter) pair to a control ID, and returns Invalid for any pair
        /// not listed. For example, (0x96, 12) gives EqualizerBand2 and (0x95, 1) gives Invalid. In
        /// each group, parameter 255 is the active preset.
        /// </summary>
        private MalcolmControlID GetEffectMalcolmID(uint AGroupID, uint AEffectID)
        {
			if (AGroupID == 0x96)
			{
				switch (AEffectID)
				{
					case 0:		return MalcolmControlID.THXSurroundEnable;
					case 1:		return MalcolmControlID.THXSurroundValue;
					case 2:		return MalcolmControlID.THXDlgPlusEnable;
					case 3:		return MalcolmControlID.THXDlgPlusValue;
					case 4:		return MalcolmControlID.THXSmrtVolEnable;
					case 5:		return MalcolmControlID.THXSmrtVolValue;
					case 6:		return MalcolmControlID.THXSmrtVolMode;
					case 7:		return MalcolmControlID.THXCrystalEnable;
					case 8:		return MalcolmControlID.THXCrystalValue;

					case 9:		return MalcolmControlID.EqualizerEnable;
					case 10:	return MalcolmControlID.EqualizerPreamp;
					case 11:	return MalcolmControlID.EqualizerBand1;
					case 12:	return MalcolmControlID.EqualizerBand2;
					case 13:	return MalcolmControlID.EqualizerBand3;
					case 14:	return MalcolmControlID.EqualizerBand4;
					case 15:	return MalcolmControlID.EqualizerBand5;
					case 16:	return MalcolmControlID.EqualizerBand6;
					case 17:	return MalcolmControlID.EqualizerBand7;
					case 18:	return MalcolmControlID.EqualizerBand8;
					case 19:	return MalcolmControlID.EqualizerBand9;
					case 20:	return MalcolmControlID.EqualizerBand10;

					case 21:	return MalcolmControlID.SpkSwfMgtEnable;
					case 22:	return MalcolmControlID.SpkSwfMgtFreqValue;
					case 23:	return MalcolmControlID.THXBassFreqValue;
					case 24:	return MalcolmControlID.THXBassEnable;
					case 25:	return MalcolmControlID.THXBassValue;

					case 255:	return MalcolmControlID.EqualizerActivePreset;
				}
			}
			else if (AGroupID == 0x95)
			{
				switch (AEffectID)
				{
					case 0:		return MalcolmControlID.MicEchoEnable ;

					case 4:		return MalcolmControlID.MicNoiseEnable;
					case 5:		return MalcolmControlID.MicNoiseLevel;

					case 6:		return MalcolmControlID.MicVoiceFcsEnable;
					case 8:		return MalcolmControlID.MicVoiceFcsValue;

					case 10:	return MalcolmControlID.MicVoiceFXEnable;

					case 44:	return MalcolmControlID.MicSmrtVolEnable;
					case 45:	return MalcolmControlID.MicSmrtVolValue;

					case 255:	return MalcolmControlID.MicVoiceFXActivePreset;
				}
			}

			return MalcolmControlID.Invalid;
        }

		private bool IsSBXMasterOn()
		{
			// Defaults to on when there is no device, the parameter is unsupported, or the read
			// fails.
			bool isOn = true;
			if (SndCoreObject != null) {
				if (SndCoreObject.ValidateParamInfo(MalcolmControlID.SBXMasterOnOff))
				{
					bool tempv;
					if (SndCoreObject.GetParamBool(MalcolmControlID.SBXMasterOnOff, out tempv))
					{
						isOn = tempv;
					}
				}
			}
			return isOn;
		}

		#region "Profile Modification detection"
		/// <summary>
		/// Maps each MalcolmControlID to its live value, stored as a string in the same format as
		/// the profile's ParamDetailString so the two compare directly. It is filled once, lazily,
		/// and emptied by InitializeProfileList.
		/// </summary>
		Hashtable CurrentValueList = new Hashtable();

		private void ClearCurrentValueList() 
		{
			CurrentValueList.Clear();
		}

		/// <summary>
		/// Returns false when there is no current profile. Otherwise it builds the snapshot if
		/// needed and returns true at the first effect whose live string differs exactly from the
		/// profile's string, for example "1" against "0". Effects with no live value are skipped.
		/// </summary>
		public bool IfCurrentProfileModified()
		{
			HybridProfileObject cProfile = CurrentHybridProfile;
			if (InitializeHybridProfile(cProfile))
			{
				InitializeCurrentValue();
				for (int i = 0; i < cProfile.EffectItemList.Count; i++)
				{
					MalcolmControlID aID = cProfile.EffectItemList[i].MalCtrlID;
					string current = GetCurrentValueAsString(aID); 
					if (current != "Invalid")
					{
						string sProfileValue = cProfile.EffectItemList[i].ParamDetailString;
						Util.PrintDebug("sProfileValue " + sProfileValue + ", sCurrent " + current);
						if (current != sProfileValue)
						{
							Util.PrintDebug("Profile has modified: " + aID +" P: "+sProfileValue+" C: "+current);
							return true;
						}
					}
				}
			}
			return false;
		}

		public string GetProfileNameByMainSubIndex(uint AMainIndex, uint ASubIndex)
		{
			return MalcolmHybridProfileUtil.GetHybridProfileName(AMainIndex, ASubIndex);
		}
		
		public ImageSource GetProfileAvatarByEnumIndex(int AIndex)
		{
			// AIndex must be a valid list position; outside 0 to Count-1 the List indexer throws
			// ArgumentOutOfRangeException.
			int nAvatarID = HybridProfileList[AIndex].AvatarID;							//Merged from 1.0.0.134
			return MalcolmHybridProfileUtil.GetHybridProfileAvatarImageSource(nAvatarID);
		}

		public int GetEnumIndexOfCurrentActiveProfile()
		{
			return CurrentHybridProfileIndex;
		}

		private string GetCurrentValueAsString(MalcolmControlID AID) 
		{
			if (CurrentValueList.ContainsKey(AID))
				return (string)CurrentValueList[AID];

			// "Invalid" marks an ID with no live value, and IfCurrentProfileModified skips those
			// IDs.
			return "Invalid";
		}

		private void InitializeCurrentValue()
		{
			// Builds the snapshot only while it is empty; after that, individual entries are kept
			// current by UpdateCurrentValue. Only controls of features the device reports are
			// added.
			if (CurrentValueList.Count == 0)
			{
				SoundCoreObject aScObject = GetSoundCoreObject();
				if (aScObject != null)
				{
					if (aScObject.HasFeatureID(CT_SndCore_Feature.THX_SURROUND)) {	//THX TruStudio - Surround
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXSurroundEnable);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXSurroundValue);
					}
					if (aScObject.HasFeatureID(CT_SndCore_Feature.THX_CRYSTAL)) {		//THX TruStudio - Crystalizer
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXCrystalEnable);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXCrystalValue);
					}
					if (aScObject.HasFeatureID(CT_SndCore_Feature.THX_BASS)) {	//THX TruStudio - Bass
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXBassEnable);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXBassValue);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXBassFreqValue);
					}
					if (aScObject.HasFeatureID(CT_SndCore_Feature.THX_SMARTVOLUME)) {	//THX TruStudio - SmartVolume
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXSmrtVolEnable);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXSmrtVolValue);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXSmrtVolMode);
					}
					if (aScObject.HasFeatureID(CT_SndCore_Feature.THX_DIALOGPLUS)) {	//THX TruStudio - DialogPlus
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXDlgPlusEnable);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.THXDlgPlusValue);
					}

					//eqeffect_new
					if (aScObject.HasFeatureID(CT_SndCore_Feature.EQ)) {				//Access Family - Equalizer
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerEnable);
						// Active presets are read with the preset getter rather than the generic
						// string getter, and UpdateCurrentValue must read them the same way.
						AddCurrentValueListWithPresetString(aScObject, MalcolmControlID.EqualizerActivePreset);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerPreamp);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand1);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand2);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand3);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand4);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand5);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand6);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand7);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand8);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand9);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.EqualizerBand10);
					}

					//vleffect_new
					if (aScObject.HasFeatureID(CT_SndCore_Feature.MIC_VOICE_FX)) {		//Access Family - Voice Effect
						AddCurrentValueListWithString(aScObject, MalcolmControlID.MicVoiceFXEnable);
						AddCurrentValueListWithPresetString(aScObject, MalcolmControlID.MicVoiceFXActivePreset);
					}

					//voice_eff_fl_ctl_new
					if (aScObject.HasFeatureID(CT_SndCore_Feature.MIC_SMARTVOLUME)) {	//Access Family - Mic Smart Volume
						AddCurrentValueListWithString(aScObject, MalcolmControlID.MicSmrtVolEnable);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.MicSmrtVolValue);
					}

					//adv_vavg
					if (aScObject.HasFeatureID(CT_SndCore_Feature.MIC_ADVANCE_NOISE)) {	//Access Family - Advance Noise
						AddCurrentValueListWithString(aScObject, MalcolmControlID.MicNoiseEnable);
						// MicNoiseLevel needs its own presence check beyond the feature flag.
						if (aScObject.HasMalcolmControlID(MalcolmControlID.MicNoiseLevel)) 
							AddCurrentValueListWithString(aScObject, MalcolmControlID.MicNoiseLevel);
					}

					//micechoeff set
					if (aScObject.HasFeatureID(CT_SndCore_Feature.MIC_SBXECHO)) {	//Access Family - Echo Canceller
						AddCurrentValueListWithString(aScObject, MalcolmControlID.MicEchoEnable);
					}
					
					//mic_rfs_vafc
					if (aScObject.HasFeatureID(CT_SndCore_Feature.MIC_WHISPER_MODE)) {	//Access Family - Voice Focus
						AddCurrentValueListWithString(aScObject, MalcolmControlID.MicVoiceFcsEnable);
						AddCurrentValueListWithString(aScObject, MalcolmControlID.MicVoiceFcsValue);
					}
				}					  
			}
		}

		private void AddCurrentValueListWithString(SoundCoreObject AScObject, MalcolmControlID AID)
		{
			string szValue; 
			// A failed read stores "0", so the ID is still tracked and compares as that value.
			// Hashtable.Add throws on a duplicate key, and each ID is added only once per fill.
			if (AScObject.GetParamAsHWProfileString(AID, out szValue))
				CurrentValueList.Add(AID, szValue);	
			else
				CurrentValueList.Add(AID, "0");			
		}
		
		private void AddCurrentValueListWithPresetString(SoundCoreObject AScObject, MalcolmControlID AID)
		{
			string szValue; 
			if (AScObject.GetActivePresetAsString(AID, out szValue)) 
				CurrentValueList.Add(AID, szValue);
			else
				CurrentValueList.Add(AID, "0");			
		}

		//update current item if in the control item list. Just update specified maclcom ID value not all of them.
		private bool UpdateCurrentValue(MalcolmControlID AID)
		{
			// Only IDs already in the snapshot are refreshed, using the same getter they were
			// added with. A failed read keeps the old value and returns false, so no event is
			// raised.
			if (CurrentValueList.ContainsKey(AID))
			{
				SoundCoreObject aScObject = GetSoundCoreObject();
				if (aScObject != null)
				{
					string szValue;
					if (AID == MalcolmControlID.EqualizerActivePreset || AID == MalcolmControlID.MicVoiceFXActivePreset)
					{
						if (aScObject.GetActivePresetAsString(AID, out szValue)) {
							CurrentValueList[AID] = szValue;
							return true;
						}
					}
					else 
					{
						if (aScObject.GetParamAsHWProfileString(AID, out szValue)) {
							CurrentValueList[AID] = szValue;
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
}
