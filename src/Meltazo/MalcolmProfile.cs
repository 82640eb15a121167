/*
 * Keeps named sound-setting profiles for the current audio device. Profile XML files are parsed
 * into Hashtables keyed by MalcolmControlID and compared with live values read through
 * MalcolmControl. They can be written back to the device, and saved, imported, exported or
 * deleted. LoadLastProfile must run first: it picks the hardware and endpoint, builds the folder
 * paths, reads the last profile path from the registry and sets HasModified by comparison.
 * GetProfileList then fills the sorted MalcolmProfileList lazily, and the index, save, import,
 * export and delete methods return early until it has. CheckModified receives per-control changes,
 * and state or list changes raise MalcolmProfileStatusChanged.
 */
using System;
using System.Text;
using System.Windows;
using System.IO;
using System.Xml;
using System.Collections;
using System.Security.Principal;
using System.Globalization;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using CTSoundCore;

namespace Meltazo
{
    public class MalcolmProfile
    {
        /// <summary>
        /// Backing delegate for the event below. CallMalcolmProfileStatusChanged invokes it only
        /// when it is non-null. Subscribers receive ProfileChanged when the selection or modified
        /// state changes, and ProfileListChanged when entries are added to or removed from
        /// MalcolmProfileList.
        /// </summary>
        MalcolmProfileStatusChangedEventHandler<MalcolmProfileStatusID> StatusChangedHandler;
		public event MalcolmProfileStatusChangedEventHandler<MalcolmProfileStatusID> MalcolmProfileStatusChanged
        {
            add { StatusChangedHandler += value; }
            remove { StatusChangedHandler -= value; }
        }

		/// <summary>
		/// The only channel to the device. GetParam* and GetParamAsString read live values,
		/// SetParam*, SetActivePreset and SetMiscellaneousMultipleCommand write them, and
		/// HasFeatureID decides which XML sections are saved.
		/// </summary>
		MalcolmControl                   MalCtrl;
		/// <summary>
		/// Read only by ReloadProfile, which takes HardwareID and PlaybackEndpointID from it.
		/// </summary>
		CTAudioLibrary                   AudioLibrary;
        
        /// <summary>
        /// Empty when ProductInfo.SupportAppProfile rejects the hardware. While empty, no registry
        /// values are written, SaveProfileToXML refuses to save, and ProfileSupported is false
        /// outside internal tests.
        /// </summary>
        string                           CurrentHardwareID;
        /// <summary>
        /// Used as the registry key suffix instead of the hardware ID when
        /// ProductInfo.SaveTHXProfileOnly is true.
        /// </summary>
        string                           CurrentEndpointID;
        string                           ProfileSaveFolder;
        string                           ProfileFactoryFolder;
		/// <summary>
		/// Entries are ordered standard first, then custom, each group by DisplayName. The position
		/// plus one is the profile index used by GetProfileIndex, SetProfileIndex and
		/// DeleteProfileIndex. SaveAsProfile, ImportProfile and DeleteProfileIndex also edit it in
		/// place after it is built.
		/// </summary>
		List<NorvoniaProfileInfo>        MalcolmProfileList;        // This list is updated once only when GetProfileList is called.
		/// <summary>
		/// Set to true only by GetProfileList. It is reset by LoadLastProfile and ClearAllProfiles.
		/// While it is false, the index, save, import, export and delete methods do nothing.
		/// </summary>
		bool                             HasInitialized = false;
		/// <summary>
		/// True when live device values are not known to match the current profile. GetProfileIndex
		/// then returns 0 and GetProfileDisplayName falls back to the custom preset name.
		/// </summary>
		bool                             HasModified = false;

		/// <summary>
		/// Taken from ProductInfo.SupportAppProfileSync for each hardware. It enables the search
		/// for a matching profile in LoadLastProfile and the full re-comparison in
		/// RevertProfileModified. It also decides whether list entries get their keys converted to
		/// MalcolmControlID.
		/// </summary>
		bool                             SupportProfileSync = false;

        /// <summary>
        /// Contents of the current profile. Info entries stay under string keys such as
        /// info_avatar. Settings entries are re-keyed to MalcolmControlID by
        /// UpdateXMLListToMalcolmID; any settings_ key that no rule matches stays a string.
        /// </summary>
        Hashtable MalXMLList = new Hashtable();
        /// <summary>
        /// Cache of live values as strings, filled lazily by GetCurrentValue. CheckModified evicts
        /// one ID before re-reading it. LoadLastProfile clears it all, so a long session can
        /// compare against values cached earlier.
        /// </summary>
        Hashtable CurrentValueList = new Hashtable();           // to store all current driver settings once until next checkmodified is called
		/// <summary>
		/// Avatar path of the loaded or saved profile. CheckAvatarModified compares it
		/// case-insensitively with Avatar to detect an avatar-only change.
		/// </summary>
		string                           CurrentProfileAvatar = "";
		/// <summary>
		/// When false, CheckModified ignores THXSurroundEnable and THXSurroundValue changes.
		/// PauseUpdateForTHXSurround sets it directly, so passing true resumes checking.
		/// </summary>
		bool                             UpdateCallbackForTHXSurround = true;            // This is for hiding the TruStudio button when it is fired.
		/// <summary>
		/// Set once in the constructor. When true, equalizer preamp and band values are written
		/// only if the stored string differs from the device's current string.
		/// </summary>
		bool                             CheckPresetValueBeforeApply = false;

        string                           _CurrentProfileFullName = "";
        /// <summary>
        /// An empty hardware ID means the device has no profile support, except in an internal test
        /// build where profiles stay available.
        /// </summary>
        public bool                 ProfileSupported
        {
            get 
            {
                return CurrentHardwareID != "" || MalcolmUtil.IsInternalTest();
            }
        }
		/// <summary>
		/// The setter also stores the path in the registry value "Profile", which LoadLastProfile
		/// reads on the next start. Code that writes _CurrentProfileFullName directly, such as
		/// ClearAllProfiles and LoadLastProfile, leaves the registry untouched.
		/// </summary>
		string                           CurrentProfileFullName
        {
            get 
            { 
                return _CurrentProfileFullName; 
            }
            set 
            { 
                _CurrentProfileFullName = value;
                if (CurrentHardwareID != "") MalcolmUtil.SetCurrentUserRegistryKey(GetRegistryProfileKey(), "Profile", _CurrentProfileFullName);
            }
        }

        string                           _Avatar = "";
        /// <summary>
        /// The setter acts only when the value differs. SetAvatar may normalize the value, so
        /// Avatar can read back differently: a bare name becomes a full path, and a missing file
        /// becomes "". The modified state is then re-evaluated against CurrentProfileAvatar.
        /// </summary>
        public string                    Avatar
        {
            get 
            { 
                return _Avatar; 
            }
            set
            {
                if (value != _Avatar)
                {
                    SetAvatar(value);
                    if (CheckAvatarModified()) SetProfileModified(true);
                    else RevertProfileModified();       // Had modification before unless when initialization, always call revert
                }
            }
        }
        /// <summary>
        /// Normalizes an avatar reference and persists it. A name without a directory is resolved
        /// inside the avatar folder, which is created if needed. For example, "cat.png" becomes
        /// AvatarDialog.GetAvatarFullname("cat.png"). Any path that does not exist on disk is
        /// stored as "".
        /// </summary>
        void SetAvatar(string ANewAvatar)
        {
            if (ANewAvatar != "")
            {
                // Path.GetDirectoryName returns "" for a plain file name, which is how profiles
                // store avatars (see SaveProfileToXML).
                if (Path.GetDirectoryName(ANewAvatar) == "")
                {
                    AvatarDialog.CheckAndCreateAvatarFolder();
                    ANewAvatar = AvatarDialog.GetAvatarFullname(ANewAvatar);
                }
                if (File.Exists(ANewAvatar))
                {
                    _Avatar = ANewAvatar;
                }
                else _Avatar = "";
            }
            else _Avatar = "";
       
            // Stored per device under the same registry key as "Profile", so LoadLastProfile can
            // restore the avatar even when no profile matches.
            if (CurrentHardwareID != "") MalcolmUtil.SetCurrentUserRegistryKey(GetRegistryProfileKey(), "Avatar", _Avatar);
        }
        /// <summary>
        /// Written into every saved file. CheckVersionCompatiblity rejects prompted loads of files
        /// whose version is higher, and UpdateXMLListToMalcolmID treats "1.0" files as using the
        /// legacy thx_ element names.
        /// </summary>
        string CurrentXMLVersion = "2.0";

        /// <summary>
        /// Root, info and settings element names. GetInfoKey and GetSettingsKey join these with "_"
        /// to form the Hashtable keys the parser output is looked up by.
        /// </summary>
        string strXMLHeader = "profile";
        string strXMLInfo = "info";
        string strXMLAvatar = "avatar";
        string strXMLDeviceID = "device_id";
        string strXMLProfileID = "profile_id";
        string strXMLProfileName = "profile_name";
        string strXMLVersion = "version";

        string strXMLSettings = "settings";

        #region Trustudio XML tags
        /// <summary>
        /// Attribute names within each settings element. The Hashtable key for an attribute is
        /// settings_&lt;element&gt;_&lt;attribute&gt;, for example settings_graphic_eq_band0.
        /// </summary>
        string strXMLEnable = "enable";
        string strXMLLevel = "level";
        string strXMLCrossoverFreq = "cross_freq";
        string strXMLMode = "mode";
        string strXMLPreset = "preset";
        string strXMLBand1 = "band0";
        string strXMLBand2 = "band1";
        string strXMLBand3 = "band2";
        string strXMLBand4 = "band3";
        string strXMLBand5 = "band4";
        string strXMLBand6 = "band5";
        string strXMLBand7 = "band6";
        string strXMLBand8 = "band7";
        string strXMLBand9 = "band8";
        string strXMLBand10 = "band9";
        string strXMLGain = "gain";
        string strXMLPhySpkCfg = "phy_spk";
        string strXMLSpkSize = "spk_sz";
        string strXMLPreamp = "preamp";

        string strXMLTrue = "true";
        string strXMLFalse = "false";

        /// <summary>
        /// Element names read only from version "1.0" files by UpdateXMLListToMalcolmID. Saving
        /// writes the unprefixed names that follow.
        /// </summary>
        string strXMLTHXSurround = "thx_surround";
        string strXMLTHXCrystalizer = "thx_crystalizer";
        string strXMLTHXBass = "thx_bass";
        string strXMLTHXSmartVolume = "thx_svm";
        string strXMLTHXDialogPlus = "thx_dlgplus";

        string strXMLSurround = "surround";
        string strXMLCrystalizer = "crystalizer";
        string strXMLBass = "bass";
        string strXMLSmartVolume = "svm";
        string strXMLDialogPlus = "dlgplus";
        string strXMLSimpleSurround = "stereo_surround";
        
        string strXMLVoiceFX = "voicefx";
        string strXMLVIPSmartVolume = "vip_svm";
        string strXMLNoiseReduction = "noise_reduction";
        string strXMLAEC = "aec";
        string strXMLMicEQ = "mic_eq";
        string strXMLVoiceFcs = "voice_fcs";

        string strXMLSpkCfg = "spkcfg";
        string strXMLSwfMgt = "swf_mgt";
        string strXMLEqualizer = "graphic_eq";

        string strXMLDecDRC = "dolby_drc";
        string strXMLDecDPL = "dolby_dpl";
        string strXMLDecDDEx = "dolby_ex";

        string strXMLEAXEnv = "eax_effects";

        #endregion

        /// <summary>
        /// Only stores the collaborators and creates an empty list. No hardware is selected and no
        /// folders are set until LoadLastProfile runs.
        /// </summary>
        public MalcolmProfile(MalcolmControl ACtrl, CTAudioLibrary AudioLib, EncoderManager AEncoderMgr)
        {
            CheckPresetValueBeforeApply = ProductInfo.IsMalcolmCardProduct();
			MalCtrl = ACtrl;
			AudioLibrary = AudioLib;
			MalcolmProfileList = new List<NorvoniaProfileInfo>();
	    }

		/// <summary>
		/// Passing false suppresses modification checks for the two surround controls; passing true
		/// restores them.
		/// </summary>
		public void PauseUpdateForTHXSurround(bool AEnable)
		{
			UpdateCallbackForTHXSurround = AEnable;
		}

        /// <summary>
        /// Chooses where read-only factory profiles live under the application folder: "thxprofile"
        /// in THX-only mode, "profile\&lt;hardware id&gt;" when ProductInfo loads factory profiles
        /// by hardware, and otherwise plain "profile".
        /// </summary>
        void SetProfileFactoryFolder(string AHardwareID)
        {
			if (ProductInfo.SaveTHXProfileOnly())
				ProfileFactoryFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "thxprofile");
			else if (ProductInfo.LoadFactoryProfileByHardwareID())
				ProfileFactoryFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "profile\\" + AHardwareID);
			else
				ProfileFactoryFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "profile");
        }
        /// <summary>
        /// Builds the per-user save folder under LocalApplicationData. In THX-only mode one shared
        /// "thxprofile" folder is used; otherwise each hardware ID gets its own folder, so saved
        /// profiles from one device are not listed for another.
        /// </summary>
        void SetProfileSaveFolder(string AHardwareID)
        {
			string strSubSubPath;
			if (ProductInfo.SaveTHXProfileOnly())
				strSubSubPath = "Fabrikam\\" + ProductInfo.GetAppDataFolderName() + "\\thxprofile\\";
			else
				strSubSubPath = "Fabrikam\\" + ProductInfo.GetAppDataFolderName() + "\\profile\\" + AHardwareID;

            ProfileSaveFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), strSubSubPath);
        }

		/// <summary>
		/// Registry subkey shared by the "Profile" and "Avatar" values. It is keyed by endpoint in
		/// THX-only mode and by hardware ID otherwise, so each device remembers its own last
		/// profile.
		/// </summary>
		public string GetRegistryProfileKey()
		{
			if (ProductInfo.SaveTHXProfileOnly())
				return "Settings\\" + CurrentEndpointID;
			else
				return "Settings\\" + CurrentHardwareID;
		}

        /// <summary>
        /// Drops the device binding and the list without touching MalXMLList or the avatar. The
        /// name field is cleared directly, so the registry still holds the last profile path.
        /// </summary>
        public void ClearAllProfiles()
        {
            HasInitialized = false;
            MalcolmProfileList.Clear();
            CurrentHardwareID = "";
            CurrentEndpointID = "";
            _CurrentProfileFullName = "";
            CallMalcolmProfileStatusChanged(MalcolmProfileStatusID.ProfileChanged);
        }
        /// <summary>
        /// Called for each changed control. Only IDs that exist in the current profile are
        /// considered, and EqualizerActivePreset is skipped. With no current profile nothing
        /// happens, so HasModified keeps its value.
        /// </summary>
        public void CheckModified(MalcolmControlID AID)                        // only compare the xml for settings that include in that xml only
        {
            if (CurrentProfileFullName != "")
            {
				if (!UpdateCallbackForTHXSurround && (AID == MalcolmControlID.THXSurroundEnable || AID == MalcolmControlID.THXSurroundValue))
					return;

                if (AID == MalcolmControlID.EqualizerActivePreset) return;

                if (MalXMLList.ContainsKey(AID))
                {
					// Evicts the cached value so the comparison below reads the value that has
					// just changed, instead of the one cached before the change.
					RemoveCurrentValue(AID);

                    // A difference marks the profile modified. A match only clears the flag after
                    // RevertProfileModified has re-checked every compared control, because a
                    // different control may still differ.
                    if (CheckIDModified(MalXMLList, AID)) { SetProfileModified(true); }
                    else RevertProfileModified();       // Had modification before unless when initialization, always call revert
                }
            }
        }

        /// <summary>
        /// Clears HasModified only when all of these hold: the profile was modified, sync is
        /// supported, the avatar is unchanged, and every compared control matches. Without sync
        /// support a modified profile stays modified until another profile is loaded, saved or
        /// selected.
        /// </summary>
        void RevertProfileModified()                       // Only called when profile was modified, then check if it is back to the original
        {
			if (HasModified && SupportProfileSync && !CheckAvatarModified())
			{
				if (CompareMalcolmSettings(MalXMLList))
				{
					SetProfileModified(false);
				}
			}
        }
		/// <summary>
		/// The comparison is case-insensitive because file paths on this platform are. It returns
		/// true for any mismatch, including one path being empty.
		/// </summary>
		bool CheckAvatarModified()
		{
			if (CurrentProfileAvatar.ToLower() == Avatar.ToLower()) return false;
			else
			{
				Util.PrintDebug("Profile settings mismatch: Avatar P: " + CurrentProfileAvatar + " C: " + Avatar);
				return true;
			}
		}
		/// <summary>
		/// A control counts as modified only if it is in the list, the device value can be read,
		/// and the two strings differ exactly. A missing ID or a failed read counts as unchanged.
		/// Strings are compared as text, so "0.5" and "0.50" differ.
		/// </summary>
		bool CheckIDModified(Hashtable AHashList, MalcolmControlID AID)
		{
			if (AHashList.ContainsKey(AID))
			{
				string strCurrentValue;
				if (GetCurrentValue(AID, out strCurrentValue))
				{
					if ((string)AHashList[AID] != strCurrentValue)
					{
						Util.PrintDebug("Profile settings mismatch: " + AID + " P: " + (string)AHashList[AID] + " C: " + strCurrentValue);
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Returns the cached string or reads and caches it. A failed read is not cached, so the
		/// next call asks the device again.
		/// </summary>
		bool GetCurrentValue(MalcolmControlID AID, out string AStrValue)
		{
			if (!CurrentValueList.ContainsKey(AID))
			{
				string strValue;
				if (MalCtrl.GetParamAsString(AID, out strValue)) {
					CurrentValueList.Add(AID, strValue);
				}
				else {
					AStrValue = "";
					return false;
				}
			}

			AStrValue = (string)CurrentValueList[AID];
			return true;
		}

		bool RemoveCurrentValue(MalcolmControlID AID)
		{
			if (CurrentValueList.ContainsKey(AID)) 
			{
				CurrentValueList.Remove(AID);
				return true;
			}
			else
				return false;
		}
        #region profile list

        /// <summary>
        /// Raises ProfileChanged even when the flag does not change, so listeners refresh on every
        /// call.
        /// </summary>
        void SetProfileModified(bool AModified)
        {
            HasModified = AModified;
            CallMalcolmProfileStatusChanged(MalcolmProfileStatusID.ProfileChanged);
        }

        /// <summary>
        /// Reads DefaultProfile from the [Settings] section of Profile.ini in the factory folder
        /// and returns it joined to that folder. It returns "" when the ini file or the entry is
        /// missing.
        /// </summary>
        string GetFactoryDefaultProfileName()
        {
            string res = "";

            string strIniFile = Path.Combine(ProfileFactoryFolder, "Profile.ini");

            if (File.Exists(strIniFile))
            {
	            string ProfileName = Util.GetIniFileString(strIniFile, "Settings", "DefaultProfile", res);
	            if (ProfileName != "") 
					return Path.Combine(ProfileFactoryFolder, ProfileName);
	            else
					return res;
            }
			else
				return res;
        }

		bool CheckHardwareIDSupported(string AHardwareID)
		{
			return ProductInfo.SupportAppProfile(AHardwareID);
		}

		/// <summary>
		/// Binds to a device and decides which profile is current. First it tries the registry's
		/// last profile, which must still match the device values. Next, when sync is supported, it
		/// takes the first list entry whose values match. Otherwise the state is left modified with
		/// the avatar restored from the registry. ProfileChanged is raised at the end in every
		/// case.
		/// </summary>
		public void LoadLastProfile(string AHardwareID, string AEndpointID)
        {
            HasInitialized = false;
			// Folders below are still built from AHardwareID, so an unsupported device gets paths
			// even though CurrentHardwareID is empty.
			if (CheckHardwareIDSupported(AHardwareID)) CurrentHardwareID = AHardwareID;
            else CurrentHardwareID = "";
            CurrentEndpointID = AEndpointID;

            SetProfileFactoryFolder(AHardwareID);
            SetProfileSaveFolder(AHardwareID);

            bool LoadRegSucceed = false;
            // Written to the field, not the property, so the registry value is not overwritten
            // before it is read below.
            _CurrentProfileFullName = "";
			ClearCurrentValueList();

			SupportProfileSync = ProductInfo.SupportAppProfileSync(AHardwareID);

            if (AHardwareID != "")
            {
            
				// The factory default path is the fallback when the registry has no "Profile"
				// value, so a first run starts from the default profile.
				string LastFullName = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistryProfileKey(), 
																			"Profile",
																			GetFactoryDefaultProfileName());
				
               if (LastFullName != "" && File.Exists(LastFullName))
               {

                   // No hardware check is made here because the path came from this device's own
                   // registry key. Keys are converted so the comparison below can look up
                   // MalcolmControlID entries.
                   if (LoadProfileFromXML(LastFullName, MalXMLList, false, false, true))
                   {
                       _CurrentProfileFullName = LastFullName;
                       
					   SetCurrentProfileAvatar();

                       // A profile is accepted only if the device still holds its values. If
                       // another tool changed settings, the name is kept but the state falls
                       // through as modified.
                       if (CompareMalcolmSettings(MalXMLList))
                       {
                           HasModified = false;
                           LoadRegSucceed = true;
                       }
                   }
               }

				if (!LoadRegSucceed && SupportProfileSync)              // Search from the list if having settings matched
				{
					// SearchMatchingProfile calls GetProfileList, so HasInitialized becomes true
					// here as a side effect.
					NorvoniaProfileInfo AProfileInfo = SearchMatchingProfile();
					// SearchMatchingProfile returns default(NorvoniaProfileInfo) when nothing
					// matches, so equality with default means no match.
					if (!AProfileInfo.Equals(default(NorvoniaProfileInfo)))
					{
						// The property setter records the new path in the registry. The Hashtable
						// is copied so later edits to MalXMLList leave the list entry's content
						// unchanged.
						CurrentProfileFullName = AProfileInfo.ProfileFileName;
						MalXMLList = new Hashtable(AProfileInfo.ContentXMLList);
						SetCurrentProfileAvatar();
						HasModified = false;
						LoadRegSucceed = true;
					}
				}
            }

            // _CurrentProfileFullName may still hold the registry path if that file loaded but no
            // longer matched. GetProfileDisplayName and GetProfileIndex ignore it while
            // HasModified is true.
            if (!LoadRegSucceed)
            {
                HasModified = true;
				string strAvatar = "";
				if (CurrentHardwareID != "") strAvatar = MalcolmUtil.GetCurrentUserRegistryKey(GetRegistryProfileKey(), "Avatar", "");
				SetAvatar(strAvatar);
            }

            CallMalcolmProfileStatusChanged(MalcolmProfileStatusID.ProfileChanged);
        }
		void ClearCurrentValueList()
		{
			CurrentValueList.Clear();
		}
		/// <summary>
		/// A linear scan in list order, so a standard profile wins over a custom one with identical
		/// values. Each comparison reads device values through the cache, so only the first profile
		/// compared triggers real reads.
		/// </summary>
		NorvoniaProfileInfo SearchMatchingProfile()
		{
			int idx = -1;

			Util.PrintDebug("Searching for matching profile");
			
			List<NorvoniaProfileInfo> AProfileList = GetProfileList();
			
			for (int i = 0; i < AProfileList.Count; i++) 
			{
				NorvoniaProfileInfo AMalProfileInfo = AProfileList[i];

				if (CompareMalcolmSettings(AMalProfileInfo.ContentXMLList)) 
				{
					idx = i;
					break;
				}
			}

			Util.PrintDebug("Searching profile completed");
			
			if (idx >= 0) return AProfileList[idx];
			else return default(NorvoniaProfileInfo);
		}

        /// <summary>
        /// Makes the factory default the current profile without writing its values to the device;
        /// SetProfileIndex is the method that applies values. HasModified is cleared whether or not
        /// the load succeeds. When no default is configured, the name becomes "".
        /// </summary>
        public void RestoreDefault()
        {
            CurrentProfileFullName = GetFactoryDefaultProfileName();
            LoadProfileFromXML(CurrentProfileFullName, MalXMLList, false, false, true);

            SetCurrentProfileAvatar();
            HasModified = false;
            CallMalcolmProfileStatusChanged(MalcolmProfileStatusID.ProfileChanged);
        }

        /// <summary>
        /// Takes the avatar from the profile's info_avatar entry, falling back to "" when the entry
        /// is missing or not a string. It then copies the normalized Avatar into
        /// CurrentProfileAvatar so CheckAvatarModified reports no change.
        /// </summary>
        void SetCurrentProfileAvatar()
        {
            string AvatarName = "";
            string strEachKey = GetInfoKey(strXMLAvatar);
            if (MalXMLList.ContainsKey(strEachKey))
            {
                try
                {
                    AvatarName = (string)MalXMLList[strEachKey];
                }
                catch { }
            }
            SetAvatar(AvatarName);
			CurrentProfileAvatar = Avatar;
        }
        #endregion

        #region Display name for preset index
        /// <summary>
        /// With an unmodified named profile, the name comes from MalXMLList before the list is
        /// built, and from the matching list entry afterwards; if no entry matches, the custom name
        /// stays. A modified or unnamed state yields the custom preset name. Unsupported hardware
        /// yields "".
        /// </summary>
        public string GetProfileDisplayName()
        {
			string strRes = MalcolmUtil.GetCustomPresetName();

			if (!HasModified && CurrentProfileFullName != "")
            {
				if (!HasInitialized) 
				{
	                strRes = GetProfileName(MalXMLList);				// This is for loaded last time
				}
				else 
				{
					// Paths are compared case-insensitively. If two entries match, the later one
					// wins because the loop does not stop.
					string strFileNameLower = CurrentProfileFullName.ToLower();
					for (int i=0; i<MalcolmProfileList.Count; i++) 
						if (MalcolmProfileList[i].ProfileFileName.ToLower() == strFileNameLower) 
							strRes = MalcolmProfileList[i].DisplayName;
				}
            }
			else if (CurrentHardwareID == "") strRes = "";

			return strRes;
        }
        #endregion
      
        #region profile related
        /// <summary>
        /// Orders standard profiles before custom ones, and by DisplayName within a type. For
        /// example, standard "Movie" sorts before custom "Alpha", and custom "Alpha" before custom
        /// "Beta". CompareTo is culture-sensitive.
        /// </summary>
        int ProfileComparisonFunction(NorvoniaProfileInfo p1, NorvoniaProfileInfo p2)
        {
            if (p1.ProfileType == p2.ProfileType) return p1.DisplayName.CompareTo(p2.DisplayName);
			else if (p1.ProfileType == NorvoniaProfileType.ProfileTypeStandard) return -1;
            else return 1;
        }
      
		/// <summary>
		/// Inserts before the first entry that sorts after the new one, so entries with equal keys
		/// go after existing ones. This keeps the list sorted without a full Sort. Later entries
		/// shift up by one, which changes their profile indices.
		/// </summary>
		void InsertProfileToProfileList(List<NorvoniaProfileInfo> AProfileList, NorvoniaProfileInfo AProfileInfo)
		{
			int idx = AProfileList.Count;
			for (int i=0; i<AProfileList.Count; i++) 
			{
				if (ProfileComparisonFunction(AProfileList[i], AProfileInfo) > 0) 
				{
					idx = i;
					break;
				}
			}
			AProfileList.Insert(idx, AProfileInfo);
		}

		/// <summary>
		/// Factory entries are loaded before saved ones, then the whole list is sorted. List.Sort
		/// is not stable, so entries with the same type and name may end up in either order.
		/// </summary>
		void InitializeProfileList()
		{
			// Call the method only when GetProfileList() = null
			MalcolmProfileList.Clear();

			LoadProfileList(ProfileFactoryFolder, MalcolmProfileList, true);
			LoadProfileList(ProfileSaveFolder, MalcolmProfileList, false);

			MalcolmProfileList.Sort(ProfileComparisonFunction);
		}

		/// <summary>
		/// Builds the list once per device binding. The returned reference is the live list, so
		/// callers see later inserts and removals.
		/// </summary>
		public List<NorvoniaProfileInfo> GetProfileList()
		{
			if (!HasInitialized)
			{
				HasInitialized = true;
				InitializeProfileList();
			}

			return MalcolmProfileList;
		}

		/// <summary>
		/// Adds each valid .xml file in the folder, matching the extension case-insensitively, and
		/// skips invalid files silently. A missing folder adds nothing. An exception while scanning
		/// ends the scan but keeps the entries already added.
		/// </summary>
		void LoadProfileList(string AProfileFolder, List<NorvoniaProfileInfo> AList, bool AFactory)
		{
			NorvoniaProfileInfo AProfileInfo;

			if (!Directory.Exists(AProfileFolder)) return;

			try 
			{
				string[] strFileEntries = Directory.GetFiles(AProfileFolder);
				for(int i=0; i<strFileEntries.Length; i++)
				{
					string strExt = Path.GetExtension(strFileEntries[i]);
					if (strExt.ToLower() == ".xml")
					{
						string DisplayName="";
						string AvatarFileName="";
                        
                        Hashtable xmlHashList = new Hashtable();

						// Factory files skip the hardware-ID check, because their folder is
						// already chosen per product. Saved files must match the current device.
						// APromptError is false, so problems only go to the debug log.
						if (CheckValidProfileXML(strFileEntries[i], xmlHashList, AFactory, false, ref DisplayName, ref AvatarFileName)) 
						{

                            AProfileInfo = new NorvoniaProfileInfo();
							AProfileInfo.ProfileFileName = strFileEntries[i];
							AProfileInfo.DisplayName = DisplayName;
                            AProfileInfo.ContentXMLList = xmlHashList;
							AProfileInfo.AvatarFileName = AvatarFileName;
							
                            if (AFactory) AProfileInfo.ProfileType = NorvoniaProfileType.ProfileTypeStandard;
							else AProfileInfo.ProfileType = NorvoniaProfileType.ProfileTypeCustom;

							AList.Add(AProfileInfo);
						}
					}
				}
			}
			catch 
			{
			}
   		}

		/// <summary>
		/// A file is valid when it parses, passes the hardware check for non-factory files, and
		/// yields a non-empty display name. The avatar path is resolved like SetAvatar resolves it,
		/// and a missing avatar file gives "". Key conversion follows SupportProfileSync, so list
		/// entries can be compared only when sync is on.
		/// </summary>
		bool CheckValidProfileXML(string AFilename, Hashtable AHashList, bool AFactory, bool APromptError, ref string ADisplayName, ref string AAvatarFileName)
		{
			if (LoadProfileFromXML(AFilename, AHashList, !AFactory, APromptError, SupportProfileSync))
			{
				// Retrieving the Avatar FileName as user is allowed to change the name of the avatar file individually and
				// the application need to point correctly to the right avatar file.
				AAvatarFileName = "";
				string strInfoKey = GetInfoKey(strXMLAvatar);
				if (AHashList.ContainsKey(strInfoKey)) {
					AAvatarFileName = (string)AHashList[strInfoKey];

					// This scenario happens when SupportProfileSync = false, the AvatarName stored in the profile was only the sort filename.
					// This change is made for the purpose of maintain backward compatibility.
					if (Path.GetDirectoryName(AAvatarFileName) == "") {
						AvatarDialog.CheckAndCreateAvatarFolder();
						AAvatarFileName = AvatarDialog.GetAvatarFullname(AAvatarFileName);
					}

					if (!File.Exists(AAvatarFileName)) {
						AAvatarFileName = "";
					}
				}


				ADisplayName = GetProfileName(AHashList);
				// A file without a usable profile_id or profile_name is treated as corrupted even
				// though it parsed.
				if (ADisplayName != "") return true;

				// Imports show a message box; list scans only log.
				if (APromptError) MessageBox.Show(MalcolmUtil.GetResourceString("resStrErrProfileCorrupted"), App.AppTitle);
				else Util.PrintDebug(MalcolmUtil.GetResourceString("resStrErrProfileCorrupted") + ": " + AFilename);
			} 
		
			return false;
		}

		/// <summary>
		/// Factory files carry a numeric profile_id instead of a name so the display name can be
		/// localized. IDs "1" to "9" map to resource strings; any other ID gives "".
		/// </summary>
		string GetFactoryProfileName(string AProfileID)
		{
			switch (AProfileID) {
			case "1": 
				return MalcolmUtil.GetResourceString("resStrProfileMusic");
			case "2": 
				return MalcolmUtil.GetResourceString("resStrProfileMovie");
			case "3": 
				return MalcolmUtil.GetResourceString("resStrProfileGame");
			case "4": 
				return MalcolmUtil.GetResourceString("resStrProfileAdventureAndAction");
			case "5": 
				return MalcolmUtil.GetResourceString("resStrProfileDrivingSimulation");
			case "6": 
				return MalcolmUtil.GetResourceString("resStrProfileChampion");
			case "7": 
				return MalcolmUtil.GetResourceString("resStrProfileFirstPersonShooter");
			case "8": 
				return MalcolmUtil.GetResourceString("resStrProfileRealTimeStrategy");
			case "9": 
				return MalcolmUtil.GetResourceString("resStrPresetDefault");
			default: 
				return "";
			}
		}

		/// <summary>
		/// Prefers the localized factory name from profile_id and falls back to profile_name. For
		/// example, profile_id "2" gives the resStrProfileMovie text. A profile_id of "42" with
		/// profile_name "Mine" gives "Mine". With neither entry the result is "".
		/// </summary>
		string GetProfileName(Hashtable AContentList)
		{
			string res = "";

			string strProfileIDKey = GetInfoKey(strXMLProfileID);
			if (AContentList.ContainsKey(strProfileIDKey)) 
			{
				try 
				{
					string strProfileID = (string)AContentList[strProfileIDKey];
					res = GetFactoryProfileName(strProfileID);
				}
				catch {}
			}

			if (res == "") 
			{
				string strProfileNameKey = GetInfoKey(strXMLProfileName);
				if (AContentList.ContainsKey(strProfileNameKey)) 
				{
					try 
					{
						res = (string)AContentList[strProfileNameKey];
					}
					catch {}
				}
			}
			return res;
		}
        /// <summary>
        /// For example, "avatar" becomes "info_avatar".
        /// </summary>
        string GetInfoKey(string AKey)
        {
            return strXMLInfo + "_" + AKey;
        }
        /// <summary>
        /// For example, "bass_level" becomes "settings_bass_level", the form the rename helpers
        /// look up.
        /// </summary>
        string GetSettingsKey(string AKey)
        {
            return strXMLSettings + "_" + AKey;
        }
		#endregion

		#region Index
		/// <summary>
		/// Returns the 1-based position of the current profile in MalcolmProfileList. It returns 0
		/// before the list is built, while modified, with no current profile, or when no entry
		/// matches. If the current path is the third entry, the result is 3.
		/// </summary>
		public int GetProfileIndex()
		{
			int res = 0;
			if (!HasInitialized) return res;		// index = 0

			if (!HasModified && CurrentProfileFullName != "") 
			{
				string strFileNameLower = CurrentProfileFullName.ToLower();
				for (int i=0; i<MalcolmProfileList.Count; i++) 
				{
					if (MalcolmProfileList[i].ProfileFileName.ToLower() == strFileNameLower)
						res = i+1;
				}
				return res;
			}
			else
				return 0;
		}
		/// <summary>
		/// Converts a 1-based index to a list position; 0 or below gives "". Callers must keep the
		/// index within the list count, or List indexing throws.
		/// </summary>
		string GetProfileFullName(int AIndex)
		{
			AIndex--;
			if (AIndex < 0) return "";

			return MalcolmProfileList[AIndex].ProfileFileName;
		}
		/// <summary>
		/// Loads the selected profile file and pushes its values to the device. It then records it
		/// as current, which also writes the registry, and syncs the avatar. If the load fails, the
		/// previous profile stays current, but ProfileChanged is still raised.
		/// </summary>
		public void SetProfileIndex(int AIndex)
		{
			if (!HasInitialized) return;

			string strFileName = GetProfileFullName(AIndex);
			if (strFileName != "") 
			{
				if (LoadProfileFromXML(strFileName, MalXMLList, false, false, true))
				{
					// HasModified stays true while values are written and is cleared only after
					// the name and avatar are in place.
					HasModified = true;							// To make sure that recent settings will be applied
					ApplyMalcolmSettings(MalXMLList);
					
					CurrentProfileFullName = strFileName;
					SetCurrentProfileAvatar();					// also set CurrentProfileAvatar, which should equal to Avatar, to prevent not hitting the modify setting

					HasModified = false;
				}
			}

			CallMalcolmProfileStatusChanged(MalcolmProfileStatusID.ProfileChanged);
		}
		#endregion

		/// <summary>
		/// Saves live device values as a new custom profile under a fresh GUID file name. The entry
		/// is inserted into the sorted list and made current. It returns false before
		/// initialization, when the user declines to overwrite a same-named custom profile, or when
		/// writing fails.
		/// </summary>
		public bool SaveAsProfile(string AName)
		{
			bool ARes = false;
			if (!HasInitialized) return ARes;

			// only single language should be used, else change it to make more efficient
			string strAvatar = Avatar;
			// If the user agrees to overwrite, this call deletes the old entry. When that entry is
			// the current profile, the deletion also clears Avatar.
			if (CheckDuplicatedProfileName(AName))
			{
				// Restores the avatar captured before the duplicate check, so an overwrite keeps
				// the user's avatar.
				SetAvatar(strAvatar);
				if (!Directory.Exists(ProfileSaveFolder)) Directory.CreateDirectory(ProfileSaveFolder);
				// The file name is created inside ProfileSaveFolder, so the folder must exist
				// first.
				string GUID_FullName = Util.GetSaveGuidFullName(ProfileSaveFolder, ".xml");

				// Saving fails when CurrentHardwareID is empty, so unsupported devices cannot
				// create profiles.
				if (SaveProfileToXML(GUID_FullName, AName, false))
				{
					// The new file is read back so MalXMLList holds converted keys that match what
					// CheckModified and CompareMalcolmSettings look up. The list entry gets its
					// own copy of the table.
					LoadProfileFromXML(GUID_FullName, MalXMLList, false, false, true);

					NorvoniaProfileInfo AProfileInfo = new NorvoniaProfileInfo();
					AProfileInfo.ProfileFileName = GUID_FullName;
					AProfileInfo.DisplayName = AName;
					AProfileInfo.AvatarFileName = Avatar;   
					AProfileInfo.ProfileType = NorvoniaProfileType.ProfileTypeCustom;
                    AProfileInfo.ContentXMLList = new Hashtable(MalXMLList);

					InsertProfileToProfileList(MalcolmProfileList, AProfileInfo);

					CurrentProfileFullName = GUID_FullName;
					CurrentProfileAvatar = Avatar;

					HasModified = false;

					ARes = true;
					CallMalcolmProfileStatusChanged(MalcolmProfileStatusID.ProfileListChanged);
				}
			}
			
			return ARes;
		}
		/// <summary>
		/// Deletes a custom profile by its 1-based index. Standard entries and out-of-range indices
		/// are ignored. The list is changed only after the file is gone. Deleting the current
		/// profile clears its name, registry entry and avatar; the Avatar setter then re-evaluates
		/// the modified state.
		/// </summary>
		public void DeleteProfileIndex(int AIndex)
		{
			if (!HasInitialized) return;

			AIndex--;
			if (AIndex >= 0 && AIndex < MalcolmProfileList.Count)
			{
				if (MalcolmProfileList[AIndex].ProfileType == NorvoniaProfileType.ProfileTypeStandard) return;				// Cannot delete factory profile

				string strFullName = MalcolmProfileList[AIndex].ProfileFileName;
				if (strFullName != "")
				{
					// File.Delete throws on I/O or permission errors, and that exception reaches
					// the caller.
					File.Delete(strFullName);
					if (!File.Exists(strFullName))
					{
						MalcolmProfileList.RemoveAt(AIndex);
						if (CurrentProfileFullName.ToLower() == strFullName.ToLower()) 
						{
							CurrentProfileFullName = "";
							CurrentProfileAvatar = "";
							Avatar = "";
						}
						CallMalcolmProfileStatusChanged(MalcolmProfileStatusID.ProfileListChanged);
					}
				}
			}
		}

        /// <summary>
        /// Raises the event synchronously on the caller's thread.
        /// </summary>
        public void CallMalcolmProfileStatusChanged(MalcolmProfileStatusID AID)
        {
            if (StatusChangedHandler != null) StatusChangedHandler(AID);
        }

        /// <summary>
        /// Draws random GUIDs as 32 lowercase hex digits without dashes until the file name is not
        /// already taken in ProfileSaveFolder.
        /// </summary>
        string GetProfileSaveFullName()
        {
            string GUID_FileName = Guid.NewGuid().ToString().ToLower().Replace("-", "");
            string GUID_FullName = ProfileSaveFolder + GUID_FileName + ".xml";

            while (File.Exists(GUID_FullName))
            {
                GUID_FileName = Guid.NewGuid().ToString().ToLower().Replace("-", "");
                GUID_FullName = ProfileSaveFolder + GUID_FileName + ".xml";
            }

            return GUID_FullName;
        }
        /// <summary>
        /// Validates the external file with message-box errors: it must parse, match the current
        /// device, and not have a newer version. The file is copied byte for byte under a new GUID
        /// name and inserted into the list. The current profile is not changed.
        /// </summary>
        public void ImportProfile(string AFilename)
        {
			if (!HasInitialized) return;

			string strProfileName="";
			string strAvatarFileName="";
            Hashtable xmlHashList = new Hashtable();

			if(CheckValidProfileXML(AFilename, xmlHashList, false, true, ref strProfileName, ref strAvatarFileName))
			{
				// The profile's own name is used for the duplicate check, so importing a file
				// whose name matches a custom profile asks to overwrite it.
				if (CheckDuplicatedProfileName(strProfileName))
				{
					if (!Directory.Exists(ProfileSaveFolder)) Directory.CreateDirectory(ProfileSaveFolder);
					string GUID_FullName = Util.GetSaveGuidFullName(ProfileSaveFolder, ".xml");

					File.Copy(AFilename, GUID_FullName, true);
					if (File.Exists(GUID_FullName))
					{
						NorvoniaProfileInfo apfiProfileInfo = new NorvoniaProfileInfo();
						apfiProfileInfo.ProfileFileName = GUID_FullName;
						apfiProfileInfo.DisplayName = strProfileName;
                        apfiProfileInfo.ProfileType = NorvoniaProfileType.ProfileTypeCustom;
                        apfiProfileInfo.ContentXMLList = xmlHashList;
						apfiProfileInfo.AvatarFileName = strAvatarFileName;

						InsertProfileToProfileList(MalcolmProfileList, apfiProfileInfo);
						CallMalcolmProfileStatusChanged(MalcolmProfileStatusID.ProfileListChanged);
					}
				}
			}
        }
		/// <summary>
		/// Matches names case-insensitively, and only against custom profiles, so a custom profile
		/// may share a factory profile's name. It returns true when there is no clash or when the
		/// user confirms the overwrite, and false when the user declines.
		/// </summary>
		bool CheckDuplicatedProfileName(string ANewName)
		{
			int idx = -1;
			for (int i=0; i<MalcolmProfileList.Count; i++) 
			{
				if (MalcolmProfileList[i].DisplayName.ToLower() == ANewName.ToLower() && MalcolmProfileList[i].ProfileType == NorvoniaProfileType.ProfileTypeCustom)
				{
					idx = i;
					break;
				}
			}

			if (idx >= 0)
			{
				if (MessageBox.Show(MalcolmUtil.GetResourceString("resStrConfirmOverwriteProfile"), App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					// DeleteProfileIndex takes a 1-based index, hence idx+1.
					DeleteProfileIndex(idx+1);
					return true;
				}
				else
					return false;
			}
			else 
				return true;
		}

		/// <summary>
		/// Writes live device values to any path, using the file name without its extension as the
		/// profile name. The avatar is left out because avatars are local files. The result of the
		/// write is not reported.
		/// </summary>
		public void ExportProfile(string AFilename)
		{
			if (!HasInitialized) return;

			SaveProfileToXML(AFilename, Path.GetFileNameWithoutExtension(AFilename), true);
		}

		/// <summary>
		/// The text node stores the raw value, and XmlDocument escapes it on save, so names
		/// containing characters such as &amp; are written correctly.
		/// </summary>
		static XmlElement CreateChildTextNode(XmlDocument AxmlDoc, string ATitle, string AValue)
		{
			XmlElement ANode = AxmlDoc.CreateElement(ATitle);
			XmlText ANodeContent = AxmlDoc.CreateTextNode("");
			ANodeContent.Value = AValue;
			ANode.AppendChild(ANodeContent);

			return ANode;
		}
		/// <summary>
		/// Writes &lt;profile&gt; with an &lt;info&gt; section (avatar, device_id, profile_name,
		/// version) and a &lt;settings&gt; section built from live device values. Any existing file
		/// is deleted first. Any exception returns false with a debug message, and by then the old
		/// file is already gone.
		/// </summary>
		bool SaveProfileToXML(string AFilename, string AProfileName, bool AExport)
		{
			if (CurrentHardwareID == "") return false;

			bool ARes = false;
			try
			{
				// Delete if file is present

				if (File.Exists(AFilename)) File.Delete(AFilename);

				// Open the document
				XmlDocument xmlDoc = new XmlDocument();

				try 
				{
					// After the delete, Load throws FileNotFoundException, so the catch below
					// always builds a fresh file with only the root element.
					xmlDoc.Load(AFilename);
				}
				catch (FileNotFoundException)
				{
					XmlTextWriter xmlWriter = new XmlTextWriter(AFilename, System.Text.Encoding.UTF8);

	                xmlWriter.Formatting = Formatting.Indented;

					xmlWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
	                xmlWriter.WriteStartElement(strXMLHeader);

					xmlWriter.Close();

					xmlDoc.Load(AFilename);
				}

				XmlNode root = xmlDoc.DocumentElement;

				XmlElement eleInfo = xmlDoc.CreateElement(strXMLInfo);
				root.AppendChild(eleInfo);

				if (!AExport)
					eleInfo.AppendChild(CreateChildTextNode(xmlDoc, strXMLAvatar, Path.GetFileName(Avatar)));

				eleInfo.AppendChild(CreateChildTextNode(xmlDoc, strXMLDeviceID, CurrentHardwareID));
				eleInfo.AppendChild(CreateChildTextNode(xmlDoc, strXMLProfileName, AProfileName));
				eleInfo.AppendChild(CreateChildTextNode(xmlDoc, strXMLVersion, CurrentXMLVersion));


				XmlElement eleSettings = xmlDoc.CreateElement(strXMLSettings);
				root.AppendChild(eleSettings);
				InsertMalcolmSettings(xmlDoc, eleSettings);
					
				// Save the document to a file and auto-indent the output.
				xmlDoc.Save(AFilename);

				ARes = true;
			}
			catch
			{
				Util.PrintDebug("Error in saving profile name: " + AFilename);
			}
			return ARes;
		}

		/// <summary>
		/// Parses a file into AHashList. ACheckHardwareID enforces device_id compatibility, except
		/// in THX-only mode. APromptError chooses message boxes over debug logging and also turns
		/// on the version check. AConvertToMalcolmID re-keys settings to MalcolmControlID. It
		/// returns false on parse failure or incompatibility.
		/// </summary>
		bool LoadProfileFromXML(string AFilename, Hashtable AHashList, bool ACheckHardwareID, bool APromptError, bool AConvertToMalcolmID)
		{
			if(XmlParserUtil.LoadXmlFile(AFilename, AHashList))
			{
				if (ACheckHardwareID && !ProductInfo.SaveTHXProfileOnly())
				{
					string strDeviceIDKey = GetInfoKey(strXMLDeviceID);
					string strVersionKey = GetInfoKey(strXMLVersion);

					// A file with no device_id fails the hardware check. The version check runs
					// only when prompting, and a file without a version passes it.
					if (!AHashList.Contains(strDeviceIDKey) || !CheckCompatiblity((string) AHashList[strDeviceIDKey])
						|| (APromptError && AHashList.Contains(strVersionKey) && !CheckVersionCompatiblity((string) AHashList[strVersionKey])))
					{
						if (APromptError) MessageBox.Show(MalcolmUtil.GetResourceString("resStrErrProfileIncompatible"), App.AppTitle);
						else Util.PrintDebug(MalcolmUtil.GetResourceString("resStrErrProfileIncompatible") + ": " + AFilename);
						return false;
					}				
				}

				if (AConvertToMalcolmID) UpdateXMLListToMalcolmID(AHashList);

				return true;
			}
			else
			{
				if (APromptError) MessageBox.Show(MalcolmUtil.GetResourceString("resStrErrProfileCorrupted"), App.AppTitle);
				else Util.PrintDebug(MalcolmUtil.GetResourceString("resStrErrProfileCorrupted") + ": " + AFilename);
				return false;
			}
		}

		/// <summary>
		/// USB IDs must match the current ID exactly, ignoring case. HDAUDIO and PCI IDs are
		/// compared only up to the last "SUBSYS_", so "PCI\X&amp;SUBSYS_1" and "PCI\X&amp;SUBSYS_2"
		/// are compatible. StartsWith is case-sensitive, and any other prefix is accepted.
		/// </summary>
		bool CheckCompatiblity(string ADeviceID)
		{
			if (ADeviceID.StartsWith("USB"))
				return ADeviceID.ToUpper() == CurrentHardwareID.ToUpper();
			else if (ADeviceID.StartsWith("HDAUDIO") || ADeviceID.StartsWith("PCI"))
			{
				int nIdx = ADeviceID.LastIndexOf("SUBSYS_");
				int nCurrentIdx = CurrentHardwareID.LastIndexOf("SUBSYS_");
				string strFirstHalf = nIdx >= 0 ? ADeviceID.Remove(nIdx) : ADeviceID;
				string strCurrentFirstHalf = nCurrentIdx >= 0 ? CurrentHardwareID.Remove(nCurrentIdx) : CurrentHardwareID;
				return strFirstHalf.ToUpper() == strCurrentFirstHalf.ToUpper();
			}		
			else 
				return true;			// Unknown devices, just go through.
		}

		/// <summary>
		/// Uses System.Version ordering. With current version "2.0", files marked "1.0" or "2.0"
		/// pass and "2.1" fails. A string that is not a valid version makes the Version constructor
		/// throw.
		/// </summary>
		bool CheckVersionCompatiblity(string AVersion)
		{
			Version ALevel1 = new Version(AVersion);
			Version ALevel2 = new Version(CurrentXMLVersion);

			return ALevel2 >= ALevel1;
		}

		/// <summary>
		/// Re-keys one settings attribute to a control ID. The value is rewritten through float
		/// parsing and invariant formatting, so "0.50" becomes "0.5". Hashtable.Add throws if the
		/// new key is already present, so each control ID must be produced by only one rename.
		/// </summary>
		void ReplaceHashListKeyWithDecimalCheck(Hashtable AHashList, string AOriginalKey, MalcolmControlID ANewKey)
		{
			AOriginalKey = GetSettingsKey(AOriginalKey);
			if (AHashList.ContainsKey(AOriginalKey)) 
			{
				string strValue = (string)AHashList[AOriginalKey];
				float AVal = Util.ConvertStringToFloat(strValue);

				AHashList.Add(ANewKey, AVal.ToString(CultureInfo.InvariantCulture));
				AHashList.Remove(AOriginalKey);
			}
		}
		/// <summary>
		/// Like the decimal variant, but values above 1 are treated as percentages. "75" becomes
		/// 0.75, while "0.75" and "1" stay unchanged. The result is a fraction of the control's
		/// range, as SetMalcolmValueAsPercentage expects.
		/// </summary>
		void ReplaceHashListKeyWithPercentageCheck(Hashtable AHashList, string AOriginalKey, MalcolmControlID ANewKey)
		{
			AOriginalKey = GetSettingsKey(AOriginalKey);
			if (AHashList.ContainsKey(AOriginalKey)) 
			{
				string strValue = (string)AHashList[AOriginalKey];
				float AVal = Util.ConvertStringToFloat(strValue);
				if (AVal > 1) AVal = AVal / 100;

				AHashList.Add(ANewKey, AVal.ToString(CultureInfo.InvariantCulture));
				AHashList.Remove(AOriginalKey);
			}
		}
		/// <summary>
		/// Renames a settings attribute to a control ID and keeps the value text as it is. Missing
		/// attributes are skipped.
		/// </summary>
		void ReplaceHashListKey(Hashtable AHashList, string AOriginalKey, MalcolmControlID ANewKey)
		{
			AOriginalKey = GetSettingsKey(AOriginalKey);
			if (AHashList.ContainsKey(AOriginalKey)) 
			{
				AHashList.Add(ANewKey, (string)AHashList[AOriginalKey]);
				AHashList.Remove(AOriginalKey);
			}
		}
		/// <summary>
		/// String-to-string variant: both names get the settings_ prefix, so the value stays under
		/// a string key.
		/// </summary>
		void ReplaceHashListKey(Hashtable AHashList, string AOriginalKey, string ANewKey)
		{
			AOriginalKey = GetSettingsKey(AOriginalKey);
			ANewKey = GetSettingsKey(ANewKey);
			if (AHashList.ContainsKey(AOriginalKey)) 
			{
				AHashList.Add(ANewKey, (string)AHashList[AOriginalKey]);
				AHashList.Remove(AOriginalKey);
			}
		}
		/// <summary>
		/// Maps XML attribute keys to control IDs. Version "1.0" files use the thx_ element names
		/// and store bass level as a plain decimal. Other files, including ones with no version,
		/// use the unprefixed names and store bass level as a percentage or fraction.
		/// </summary>
		void UpdateXMLListToMalcolmID(Hashtable AHashList)
		{
			if (AHashList.Contains(GetInfoKey(strXMLVersion)) && (string)AHashList[GetInfoKey(strXMLVersion)] == "1.0")
			{
				ReplaceHashListKey(AHashList,		strXMLTHXSurround + "_" + strXMLEnable,			MalcolmControlID.THXSurroundEnable);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLTHXSurround + "_" + strXMLLevel,			MalcolmControlID.THXSurroundValue);

				ReplaceHashListKey(AHashList,		strXMLTHXCrystalizer + "_" + strXMLEnable,		MalcolmControlID.THXCrystalEnable);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLTHXCrystalizer + "_" + strXMLLevel,		MalcolmControlID.THXCrystalValue);

				ReplaceHashListKey(AHashList,		strXMLTHXBass + "_" + strXMLEnable,				MalcolmControlID.THXBassEnable);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLTHXBass + "_" + strXMLLevel,				MalcolmControlID.THXBassValue);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLTHXBass + "_" + strXMLCrossoverFreq,		MalcolmControlID.THXBassFreqValue);

				ReplaceHashListKey(AHashList,		strXMLTHXSmartVolume + "_" + strXMLEnable,		MalcolmControlID.THXSmrtVolEnable);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLTHXSmartVolume + "_" + strXMLLevel,		MalcolmControlID.THXSmrtVolValue);
				ReplaceHashListKey(AHashList,		strXMLTHXSmartVolume + "_" + strXMLMode,		MalcolmControlID.THXSmrtVolMode);

				ReplaceHashListKey(AHashList,		strXMLTHXDialogPlus + "_" + strXMLEnable,		MalcolmControlID.THXDlgPlusEnable);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLTHXDialogPlus + "_" + strXMLLevel,		MalcolmControlID.THXDlgPlusValue);
			}
			else
			{
				ReplaceHashListKey(AHashList,		strXMLSurround + "_" + strXMLEnable,			MalcolmControlID.THXSurroundEnable);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLSurround + "_" + strXMLLevel,				MalcolmControlID.THXSurroundValue);

				ReplaceHashListKey(AHashList,		strXMLSimpleSurround + "_" + strXMLEnable,		MalcolmControlID.THXSimpleSurroundEnable);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLSimpleSurround + "_" + strXMLLevel,		MalcolmControlID.THXSimpleSurroundValue);

				ReplaceHashListKey(AHashList,		strXMLCrystalizer + "_" + strXMLEnable,			MalcolmControlID.THXCrystalEnable);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLCrystalizer + "_" + strXMLLevel,			MalcolmControlID.THXCrystalValue);

                ReplaceHashListKey(AHashList,		strXMLBass + "_" + strXMLEnable,				MalcolmControlID.THXBassEnable);
                ReplaceHashListKeyWithPercentageCheck(AHashList,	strXMLBass + "_" + strXMLLevel,					MalcolmControlID.THXBassValue);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLBass + "_" + strXMLCrossoverFreq,			MalcolmControlID.THXBassFreqValue);

				ReplaceHashListKey(AHashList,		strXMLSmartVolume + "_" + strXMLEnable,			MalcolmControlID.THXSmrtVolEnable);
                ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLSmartVolume + "_" + strXMLLevel,			MalcolmControlID.THXSmrtVolValue);
				ReplaceHashListKey(AHashList,		strXMLSmartVolume + "_" + strXMLMode,			MalcolmControlID.THXSmrtVolMode);

				ReplaceHashListKey(AHashList,		strXMLDialogPlus + "_" + strXMLEnable,			MalcolmControlID.THXDlgPlusEnable);
				ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLDialogPlus + "_" + strXMLLevel,			MalcolmControlID.THXDlgPlusValue);
			}

			// In THX-only mode the remaining sections stay under their settings_ string keys and
			// are ignored by comparison and apply.
			if (ProductInfo.SaveTHXProfileOnly())
				return;			// Done with one profile only

			ReplaceHashListKey(AHashList,		strXMLVoiceFX + "_" + strXMLEnable,				MalcolmControlID.MicVoiceFXEnable);
			ReplaceHashListKey(AHashList,		strXMLVoiceFX + "_" + strXMLPreset,				MalcolmControlID.MicVoiceFXActivePreset);

			ReplaceHashListKey(AHashList,		strXMLVIPSmartVolume + "_" + strXMLEnable,		MalcolmControlID.MicSmrtVolEnable);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLVIPSmartVolume + "_" + strXMLLevel,		MalcolmControlID.MicSmrtVolValue);

			ReplaceHashListKey(AHashList,		strXMLNoiseReduction + "_" + strXMLEnable,		MalcolmControlID.MicNoiseEnable);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLNoiseReduction + "_" + strXMLLevel,		MalcolmControlID.MicNoiseLevel);

			ReplaceHashListKey(AHashList,		strXMLAEC + "_" + strXMLEnable,					MalcolmControlID.MicEchoEnable);

			ReplaceHashListKey(AHashList,		strXMLVoiceFcs + "_" + strXMLEnable,				MalcolmControlID.MicVoiceFcsEnable);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLVoiceFcs + "_" + strXMLLevel,				MalcolmControlID.MicVoiceFcsValue);

			ReplaceHashListKey(AHashList,		strXMLMicEQ + "_" + strXMLEnable,				MalcolmControlID.MicEQEnable);
			ReplaceHashListKey(AHashList,		strXMLMicEQ + "_" + strXMLPreset,				MalcolmControlID.MicEQActivePreset);

			ReplaceHashListKey(AHashList,		strXMLSpkCfg + "_" + strXMLMode,				MalcolmControlID.SpkConfig);
			ReplaceHashListKey(AHashList,		strXMLSpkCfg + "_" + strXMLPhySpkCfg,			MalcolmControlID.SpkPhysicalSpkConfig);
			ReplaceHashListKey(AHashList,		strXMLSpkCfg + "_" + strXMLSpkSize,				MalcolmControlID.SpkSizeSpkConfig);

			ReplaceHashListKey(AHashList,		strXMLSwfMgt + "_" + strXMLEnable,				MalcolmControlID.SpkSwfMgtEnable);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLSwfMgt + "_" + strXMLCrossoverFreq,		MalcolmControlID.SpkSwfMgtFreqValue);
			ReplaceHashListKey(AHashList,		strXMLSwfMgt + "_" + strXMLGain,				MalcolmControlID.SpkSwfBoostEnable);

			ReplaceHashListKey(AHashList,		strXMLDecDRC + "_" + strXMLMode,				MalcolmControlID.CineDecDRCMode);
			ReplaceHashListKey(AHashList,		strXMLDecDPL + "_" + strXMLMode,				MalcolmControlID.CineDecDPLMode);
			ReplaceHashListKey(AHashList,		strXMLDecDDEx + "_" + strXMLMode,				MalcolmControlID.CineDecDDExMode);

			ReplaceHashListKey(AHashList,		strXMLEqualizer + "_" + strXMLEnable,			MalcolmControlID.EqualizerEnable);
			ReplaceHashListKey(AHashList,		strXMLEqualizer + "_" + strXMLPreset,			MalcolmControlID.EqualizerActivePreset);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLPreamp,			MalcolmControlID.EqualizerPreamp);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand1,			MalcolmControlID.EqualizerBand1);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand2,			MalcolmControlID.EqualizerBand2);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand3,			MalcolmControlID.EqualizerBand3);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand4,			MalcolmControlID.EqualizerBand4);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand5,			MalcolmControlID.EqualizerBand5);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand6,			MalcolmControlID.EqualizerBand6);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand7,			MalcolmControlID.EqualizerBand7);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand8,			MalcolmControlID.EqualizerBand8);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand9,			MalcolmControlID.EqualizerBand9);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEqualizer + "_" + strXMLBand10,			MalcolmControlID.EqualizerBand10);

			ReplaceHashListKey(AHashList,		strXMLEAXEnv + "_" + strXMLEnable,				MalcolmControlID.EAXEnvEnable);
			ReplaceHashListKeyWithDecimalCheck(AHashList,		strXMLEAXEnv + "_" + strXMLLevel,				MalcolmControlID.EAXEnvValue);
			ReplaceHashListKey(AHashList,		strXMLEAXEnv + "_" + strXMLPreset,				MalcolmControlID.EAX3ActivePreset);
		}

		/// <summary>
		/// Returns true when no compared control differs from the device. Controls missing from the
		/// list or unreadable on the device count as equal, so an empty list matches any state.
		/// SpkConfig, SpkPhysicalSpkConfig, SpkSizeSpkConfig and EqualizerActivePreset are not part
		/// of this comparison.
		/// </summary>
		bool CompareMalcolmSettings(Hashtable AHashList)
		{	
			#region THX TruStudio comparison

			if (CheckIDModified(AHashList, MalcolmControlID.THXSurroundEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.THXSurroundValue)) return false;
            if (CheckIDModified(AHashList, MalcolmControlID.THXSimpleSurroundEnable)) return false;
            if (CheckIDModified(AHashList, MalcolmControlID.THXSimpleSurroundValue)) return false;

			if (CheckIDModified(AHashList, MalcolmControlID.THXCrystalEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.THXCrystalValue)) return false;

			if (CheckIDModified(AHashList, MalcolmControlID.THXBassEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.THXBassValue)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.THXBassFreqValue)) return false;

			if (CheckIDModified(AHashList, MalcolmControlID.THXSmrtVolEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.THXSmrtVolValue)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.THXSmrtVolMode)) return false;

			if (CheckIDModified(AHashList, MalcolmControlID.THXDlgPlusEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.THXDlgPlusValue)) return false;

			#endregion

			// THX-only products compare just the group above.
			if (ProductInfo.SaveTHXProfileOnly())
				return true;

			#region VIP comparison

			if (CheckIDModified(AHashList, MalcolmControlID.MicVoiceFXEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.MicVoiceFXActivePreset)) return false;

			if (CheckIDModified(AHashList, MalcolmControlID.MicSmrtVolEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.MicSmrtVolValue)) return false;

			if (CheckIDModified(AHashList, MalcolmControlID.MicNoiseEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.MicNoiseLevel)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.MicEchoEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.MicVoiceFcsEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.MicVoiceFcsValue)) return false;

			if (CheckIDModified(AHashList, MalcolmControlID.MicEQEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.MicEQActivePreset)) return false;

			#endregion

			#region Speaker comparison

			if (CheckIDModified(AHashList, MalcolmControlID.SpkSwfMgtEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.SpkSwfMgtFreqValue)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.SpkSwfBoostEnable)) return false;
			#endregion

			#region Cinematic comparison

			if (CheckIDModified(AHashList, MalcolmControlID.CineDecDRCMode)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.CineDecDPLMode)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.CineDecDDExMode)) return false;

			#endregion

			#region Equalizer comparison

			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerEnable)) return false;

			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerPreamp)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand1)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand2)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand3)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand4)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand5)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand6)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand7)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand8)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand9)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EqualizerBand10)) return false;

			#endregion

			#region EAX Reverb comparison
			if (CheckIDModified(AHashList, MalcolmControlID.EAXEnvEnable)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EAXEnvValue)) return false;
			if (CheckIDModified(AHashList, MalcolmControlID.EAX3ActivePreset)) return false;
 
			#endregion

			return true;
		}

		/// <summary>
		/// Only "true", in any case, gives true; any other text, including "1", gives false.
		/// </summary>
		bool StringToBool(string AValue)
		{
			return (AValue.ToLower() == "true" ? true : false);
		}

		/// <summary>
		/// Any text that Convert.ToUInt32 rejects, such as "-1", "3.0" or "abc", becomes 0.
		/// </summary>
		uint StringToUInt(string AValue)
		{
			try
			{
				return Convert.ToUInt32(AValue);
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Each SetMalcolmValueAs helper writes only when the control is in the list, so profiles
		/// missing a section leave the device's current values alone.
		/// </summary>
		void SetMalcolmValueAsBool(Hashtable AHashList, MalcolmControlID AID)
		{
			if (AHashList.ContainsKey(AID)) 
			{
				string strValue = (string)AHashList[AID];
				bool bVal = StringToBool(strValue);
				MalCtrl.SetParamBool(AID, bVal);
			}
		}

		void SetMalcolmValueAsInt(Hashtable AHashList, MalcolmControlID AID)
		{
			if (AHashList.ContainsKey(AID)) 
			{
				string strValue = (string)AHashList[AID];
				uint nVal = StringToUInt(strValue);
				MalCtrl.SetParamInt(AID, nVal);
			}
		}

		/// <summary>
		/// Presets are written through SetActivePreset rather than as a plain integer parameter.
		/// </summary>
		void SetMalcolmValueAsPreset(Hashtable AHashList, MalcolmControlID AID)
		{
			if (AHashList.ContainsKey(AID)) 
			{
				string strValue = (string)AHashList[AID];
				uint nVal = StringToUInt(strValue);
				MalCtrl.SetActivePreset(AID, nVal);
			}
		}

		void SetMalcolmValueAsFloat(Hashtable AHashList, MalcolmControlID AID)
		{
			if (AHashList.ContainsKey(AID)) 
			{
				string strValue = (string)AHashList[AID];
				float AValue = Util.ConvertStringToFloat(strValue);
				MalCtrl.SetParamFloat(AID, AValue);
			}
		}

		/// <summary>
		/// Stored values are fractions of the control's range and are scaled back by max − min. For
		/// example, 0.75 on a 0–100 range writes 75. If the range cannot be read, nothing is
		/// written. GetParamPercentage does the inverse when saving.
		/// </summary>
		void SetMalcolmValueAsPercentage(Hashtable AHashList, MalcolmControlID AID)
		{
			if (AHashList.ContainsKey(AID)) 
			{
				string strValue = (string)AHashList[AID];
				float AValue = Util.ConvertStringToFloat(strValue);

				double nMin;
				double nDefault;
				double nMax;
				double nStep;
				uint nAttribute;

				if (MalCtrl.GetParamInfoRange(AID, out nDefault, out nMin, out nMax, out nStep, out nAttribute)) {
					MalCtrl.SetParamFloat(AID, AValue * (float)(nMax - nMin));
				}
			}
		}

		/// <summary>
		/// Writes only when the device's current string differs from the stored one. Nothing is
		/// written if the current value cannot be read.
		/// </summary>
		void CheckAndSetMalcolmValueAsFloat(Hashtable AHashList, MalcolmControlID AID)
		{
            if (AHashList.ContainsKey(AID))
            {
                string strValue = (string)AHashList[AID];
                string currValue;
                if (MalCtrl.GetParamAsString(AID, out currValue))
                {
                    if (currValue != strValue)
                    {
				        float AValue = Util.ConvertStringToFloat(strValue);
				        MalCtrl.SetParamFloat(AID, AValue);
                    }
                }
            }
        }

		/// <summary>
		/// Devices that support AdvMiscellaneousMultipleCommands get most values in one batched
		/// call; others get one call per control. Speaker settings come first, then the THX group.
		/// THX-only products stop there. Some controls are written directly while the batch is
		/// built, so they reach the device before the batch.
		/// </summary>
		void ApplyMalcolmSettings(Hashtable AHashList)
		{
			bool bSupportMultipleCommand = MalCtrl.HasMalcolmControlID(MalcolmControlID.AdvMiscellaneousMultipleCommands);

			if (bSupportMultipleCommand)
			{
				List<stMiscellaneousSingleCommand> AMiscellaneousList = new List<stMiscellaneousSingleCommand>();

				if (!ProductInfo.SaveTHXProfileOnly())
				{
					ApplySpeakerSettings_MiscellaneousCommand(AHashList, ref AMiscellaneousList);
				}
                ApplyTHXTruStudioSettings_MiscellaneousCommand(AHashList, ref AMiscellaneousList);

				if (ProductInfo.SaveTHXProfileOnly())
				{
					MalCtrl.SetMiscellaneousMultipleCommand(ref AMiscellaneousList);
					return;											// Applying only settings on the above line
				}

				ApplyVIPSettings_MiscellaneousCommand(AHashList, ref AMiscellaneousList);
				ApplyCinematicSettings_MiscellaneousCommand(AHashList, ref AMiscellaneousList);
				ApplyEqualizerSettings_MiscellaneousCommand(AHashList, ref AMiscellaneousList);
				ApplyEAXReverbSettings_MiscellaneousCommand(AHashList, ref AMiscellaneousList);

				MalCtrl.SetMiscellaneousMultipleCommand(ref AMiscellaneousList);
			}
			else 
			{
				if (!ProductInfo.SaveTHXProfileOnly())
				{
					ApplySpeakerSettings(AHashList);
				}

				ApplyTHXTruStudioSettings(AHashList);			

				if (ProductInfo.SaveTHXProfileOnly())
				{
					return;				
				}

				ApplyVIPSettings(AHashList);
				ApplyCinematicSettings(AHashList);
				ApplyEqualizerSettings(AHashList);
				ApplyEAXReverbSettings(AHashList);
			}
		}

		/// <summary>
		/// Each enable flag is written before its level. Bass level is scaled from a fraction of
		/// the range; the other levels are written as stored.
		/// </summary>
		void ApplyTHXTruStudioSettings(Hashtable AHashList)
		{
			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.THXSurroundEnable);
			SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.THXSurroundValue);

            SetMalcolmValueAsBool(AHashList,	MalcolmControlID.THXSimpleSurroundEnable);
            SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.THXSimpleSurroundValue);

			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.THXCrystalEnable);
			SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.THXCrystalValue);

			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.THXBassEnable);
            SetMalcolmValueAsPercentage(AHashList,	MalcolmControlID.THXBassValue);
                SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.THXBassFreqValue);

			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.THXSmrtVolEnable);
			SetMalcolmValueAsInt(AHashList,		MalcolmControlID.THXSmrtVolMode);
            SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.THXSmrtVolValue);

			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.THXDlgPlusEnable);
			SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.THXDlgPlusValue);
		}

		void ApplyVIPSettings(Hashtable AHashList)
		{
			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.MicVoiceFXEnable);
			SetMalcolmValueAsPreset(AHashList,	MalcolmControlID.MicVoiceFXActivePreset);

			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.MicSmrtVolEnable);
			SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.MicSmrtVolValue);

			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.MicNoiseEnable);
			SetMalcolmValueAsPercentage(AHashList,	MalcolmControlID.MicNoiseLevel);
			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.MicEchoEnable);
			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.MicVoiceFcsEnable);
			SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.MicVoiceFcsValue);

			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.MicEQEnable);
			SetMalcolmValueAsPreset(AHashList,	MalcolmControlID.MicEQActivePreset);
		}

		/// <summary>
		/// Writes ScoutModeOnOff as a bool when the list has it.
		/// </summary>
		void ApplyScoutModeSettings(Hashtable AHashList)
		{
			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.ScoutModeOnOff);
		}

		void ApplySpeakerSettings(Hashtable AHashList)
		{
			SetMalcolmValueAsInt(AHashList,		MalcolmControlID.SpkConfig);
			SetMalcolmValueAsInt(AHashList,		MalcolmControlID.SpkPhysicalSpkConfig);
			SetMalcolmValueAsInt(AHashList,		MalcolmControlID.SpkSizeSpkConfig);

			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.SpkSwfMgtEnable);
			SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.SpkSwfMgtFreqValue);
            SetMalcolmValueAsBool(AHashList,	MalcolmControlID.SpkSwfBoostEnable);
        }

		void ApplyCinematicSettings(Hashtable AHashList)
		{
			SetMalcolmValueAsInt(AHashList, MalcolmControlID.CineDecDRCMode);
			SetMalcolmValueAsInt(AHashList, MalcolmControlID.CineDecDPLMode);
			SetMalcolmValueAsInt(AHashList, MalcolmControlID.CineDecDDExMode);
		}

		/// <summary>
		/// Enable and preset are written before the preamp and bands, so the band values stored in
		/// the profile are written after the preset is selected.
		/// </summary>
		void ApplyEqualizerSettings(Hashtable AHashList)
		{
			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.EqualizerEnable);
			SetMalcolmValueAsPreset(AHashList,	MalcolmControlID.EqualizerActivePreset);

			if(CheckPresetValueBeforeApply)
			{
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerPreamp);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand1);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand2);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand3);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand4);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand5);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand6);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand7);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand8);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand9);
				CheckAndSetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand10);
			}
			else
			{
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerPreamp);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand1);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand2);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand3);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand4);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand5);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand6);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand7);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand8);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand9);
				SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EqualizerBand10);
			}
        }

		void ApplyEAXReverbSettings(Hashtable AHashList)
		{
			SetMalcolmValueAsBool(AHashList,	MalcolmControlID.EAXEnvEnable);
            SetMalcolmValueAsFloat(AHashList,	MalcolmControlID.EAXEnvValue);
            SetMalcolmValueAsPreset(AHashList,	MalcolmControlID.EAX3ActivePreset);
        }

        /// <summary>
        /// Asks MalcolmControl for the control's parameter type and source ID. A control whose type
        /// is unknown is not added, and the method returns false. Every command carries its value
        /// as a float, whatever the control's native type.
        /// </summary>
        public bool AddMiscellaneousSingleCommandToList(MalcolmControlID AID, float AFloat, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            bool ARes = false;

            etMiscellaneousSingleCommandParamType AParamType = etMiscellaneousSingleCommandParamType.ParamType_Unknown;
            etMiscellaneousSingleCommandSourceID ASourceID = etMiscellaneousSingleCommandSourceID.SourceID_Unknown;
            MalCtrl.GetMiscellaneousCommandParamType(AID, ref AParamType, ref ASourceID);
            if (AParamType != etMiscellaneousSingleCommandParamType.ParamType_Unknown)
            {
                stMiscellaneousSingleCommand AMiscellaneousCommand = new stMiscellaneousSingleCommand();
                AMiscellaneousCommand.paramType = (uint)AParamType;
                AMiscellaneousCommand.paramSrcID = (uint)ASourceID;
                AMiscellaneousCommand.flValue = AFloat;
                AMiscellaneousCommandList.Add(AMiscellaneousCommand);
                ARes = true;
            }
            return ARes;
        }

        /// <summary>
        /// Converts the stored string to a float: "true" gives 1, "false" gives 0, and anything
        /// else is parsed, so a mode "3" becomes 3.0. Controls missing from the list add nothing.
        /// </summary>
        public bool PrepareMiscellaneousSingleCommand(Hashtable AHashList, MalcolmControlID AID, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            bool ARes = false;
            if (AHashList.ContainsKey(AID))
            {
                string strValue = (string)AHashList[AID];
                float AFloat = 0.0f;
                if (strValue.ToLower() == "true")
                {
                    AFloat = 1;
                }
                else if (strValue.ToLower() == "false")
                {
                    AFloat = 0;
                }
                else
                {
                    AFloat = Util.ConvertStringToFloat(strValue);
                }
                ARes = AddMiscellaneousSingleCommandToList(AID, AFloat, ref AMiscellaneousCommandList);
            }
            return ARes;
        }

        /// <summary>
        /// Same scaling as SetMalcolmValueAsPercentage; nothing is added when the range cannot be
        /// read.
        /// </summary>
        private bool PrepareMiscellaneousSingleCommand_AsPercentage(Hashtable AHashList, MalcolmControlID AID, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            bool ARes = false;
            if (AHashList.ContainsKey(AID))
            {
                string strValue = (string)AHashList[AID];
                float AValue = Util.ConvertStringToFloat(strValue);

                double nMin;
                double nDefault;
                double nMax;
                double nStep;
                uint nAttribute;

                if (MalCtrl.GetParamInfoRange(AID, out nDefault, out nMin, out nMax, out nStep, out nAttribute))
                {
                    float value = AValue * (float)(nMax - nMin);
                    ARes = AddMiscellaneousSingleCommandToList(AID, value, ref AMiscellaneousCommandList);
                }
            }
            return ARes;
        }

        /// <summary>
        /// Adds a command only when the device's current string differs from the stored one,
        /// mirroring CheckAndSetMalcolmValueAsFloat.
        /// </summary>
        private bool CheckAndPrepareMiscellaneousSingleCommand_AsFloat(Hashtable AHashList, MalcolmControlID AID, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            bool ARes = false;
            if (AHashList.ContainsKey(AID))
            {
                string strValue = (string)AHashList[AID];
                string currValue;
                if (MalCtrl.GetParamAsString(AID, out currValue))
                {
                    if (currValue != strValue)
                    {
                        float AValue = Util.ConvertStringToFloat(strValue);
                        ARes = AddMiscellaneousSingleCommandToList(AID, AValue, ref AMiscellaneousCommandList);
                    }
                }
            }
            return ARes;
        }

        /// <summary>
        /// All speaker controls, including the configuration modes, go into the batch.
        /// </summary>
        public void ApplySpeakerSettings_MiscellaneousCommand(Hashtable AHashList, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.SpkConfig, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.SpkPhysicalSpkConfig, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.SpkSizeSpkConfig, ref AMiscellaneousCommandList);

            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.SpkSwfMgtEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.SpkSwfMgtFreqValue, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.SpkSwfBoostEnable, ref AMiscellaneousCommandList);
        }

        private void ApplyTHXTruStudioSettings_MiscellaneousCommand(Hashtable AHashList, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
			PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXSurroundEnable, ref AMiscellaneousCommandList);
			PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXSurroundValue, ref AMiscellaneousCommandList);

            // The simple-surround pair is written directly instead of being batched, so it reaches
            // the device before the batch is sent.
            SetMalcolmValueAsBool(AHashList, MalcolmControlID.THXSimpleSurroundEnable);
            SetMalcolmValueAsFloat(AHashList, MalcolmControlID.THXSimpleSurroundValue);

            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXCrystalEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXCrystalValue, ref AMiscellaneousCommandList);

            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXBassEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand_AsPercentage(AHashList, MalcolmControlID.THXBassValue, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXBassFreqValue, ref AMiscellaneousCommandList);

            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXSmrtVolEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXSmrtVolMode, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXSmrtVolValue, ref AMiscellaneousCommandList);

            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXDlgPlusEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.THXDlgPlusValue, ref AMiscellaneousCommandList);
        }

        private void ApplyVIPSettings_MiscellaneousCommand(Hashtable AHashList, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.MicVoiceFXEnable, ref AMiscellaneousCommandList);
            // Presets have no batch form here, so voice and mic EQ presets are set directly while
            // the batch is being built.
            SetMalcolmValueAsPreset(AHashList, MalcolmControlID.MicVoiceFXActivePreset);

            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.MicSmrtVolEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.MicSmrtVolValue, ref AMiscellaneousCommandList);

            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.MicNoiseEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand_AsPercentage(AHashList, MalcolmControlID.MicNoiseLevel, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.MicEchoEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.MicVoiceFcsEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.MicVoiceFcsValue, ref AMiscellaneousCommandList);

            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.MicEQEnable, ref AMiscellaneousCommandList);
            SetMalcolmValueAsPreset(AHashList, MalcolmControlID.MicEQActivePreset);
        }

        private void ApplyCinematicSettings_MiscellaneousCommand(Hashtable AHashList, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.CineDecDRCMode, ref AMiscellaneousCommandList);
            // Only the DRC mode is batched; the DPL and DDEx modes are written directly.
            SetMalcolmValueAsInt(AHashList, MalcolmControlID.CineDecDPLMode);
            SetMalcolmValueAsInt(AHashList, MalcolmControlID.CineDecDDExMode);
        }

        private void ApplyEqualizerSettings_MiscellaneousCommand(Hashtable AHashList, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerEnable, ref AMiscellaneousCommandList);
            // Sets the equalizer preset directly, ahead of the batch that carries the enable flag
            // and band values.
            SetMalcolmValueAsPreset(AHashList, MalcolmControlID.EqualizerActivePreset);

            if (CheckPresetValueBeforeApply)
            {
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerPreamp, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand1, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand2, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand3, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand4, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand5, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand6, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand7, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand8, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand9, ref AMiscellaneousCommandList);
                CheckAndPrepareMiscellaneousSingleCommand_AsFloat(AHashList, MalcolmControlID.EqualizerBand10, ref AMiscellaneousCommandList);
            }
            else
            {
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerPreamp, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand1, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand2, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand3, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand4, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand5, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand6, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand7, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand8, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand9, ref AMiscellaneousCommandList);
                PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EqualizerBand10, ref AMiscellaneousCommandList);
            }
        }

        private void ApplyEAXReverbSettings_MiscellaneousCommand(Hashtable AHashList, ref List<stMiscellaneousSingleCommand> AMiscellaneousCommandList)
        {
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EAXEnvEnable, ref AMiscellaneousCommandList);
            PrepareMiscellaneousSingleCommand(AHashList, MalcolmControlID.EAXEnvValue, ref AMiscellaneousCommandList);
            // The reverb preset is set directly; the enable flag and level are batched.
            SetMalcolmValueAsPreset(AHashList, MalcolmControlID.EAX3ActivePreset);
        }

        /// <summary>
        /// THX elements are always written first. For THX-only products nothing else is saved,
        /// which matches what UpdateXMLListToMalcolmID and CompareMalcolmSettings expect to find.
        /// </summary>
        void InsertMalcolmSettings(XmlDocument xmlDoc, XmlElement xmlEle)
		{
			InsertTHXTruStudioSettings(xmlDoc, xmlEle);
			if (ProductInfo.SaveTHXProfileOnly()) return;

			InsertVIPSettings(xmlDoc, xmlEle);
			InsertSpeakerSettings(xmlDoc, xmlEle);
			InsertCinematicSettings(xmlDoc, xmlEle);
			InsertEqualizerSettings(xmlDoc, xmlEle);
			InsertEAXReverbSettings(xmlDoc, xmlEle);
		}

		/// <summary>
		/// Reads a control and expresses it as a fraction of its range. For example, 75 on a 0–100
		/// range gives 0.75. It returns false with AValue 0 when either the value or the range
		/// cannot be read.
		/// </summary>
		bool GetParamPercentage(MalcolmControlID AID, out float AValue)
		{
			AValue = 0;
			float AParamValue;
			if (MalCtrl.GetParamFloat(AID, out AParamValue))
			{
				double nMin;
				double nDefault;
				double nMax;
				double nStep;
				uint nAttribute;
				if (MalCtrl.GetParamInfoRange(AID, out nDefault, out nMin, out nMax, out nStep, out nAttribute))
				{
					AValue = AParamValue / (float)(nMax - nMin);
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Each element is written only when the device has the feature. An attribute is added only
		/// when its read succeeds, so an element can be saved with no attributes. Bass level is
		/// saved as a fraction and crossover frequency as a raw float, both in invariant culture.
		/// </summary>
		void InsertTHXTruStudioSettings(XmlDocument xmlDoc, XmlElement xmlEle)
		{
			bool bBool;
			float fFloat;
			uint uiVal;

			XmlElement eleSettings;

			if (MalCtrl.HasFeatureID(_etFeature.Feature_THX_Surround))
			{
				eleSettings = xmlDoc.CreateElement(strXMLSurround);
				if (MalCtrl.GetParamBool(MalcolmControlID.THXSurroundEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (MalCtrl.GetParamFloat(MalcolmControlID.THXSurroundValue, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));
				xmlEle.AppendChild(eleSettings); 
			}

            if (MalCtrl.HasFeatureID(_etFeature.Feature_THX_SimpleSurround))
            {
                eleSettings = xmlDoc.CreateElement(strXMLSimpleSurround);
                if (MalCtrl.GetParamBool(MalcolmControlID.THXSimpleSurroundEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
                if (MalCtrl.GetParamFloat(MalcolmControlID.THXSimpleSurroundValue, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));
                xmlEle.AppendChild(eleSettings); 
            }

			if (MalCtrl.HasFeatureID(_etFeature.Feature_THX_Crystalizer))
			{
				eleSettings = xmlDoc.CreateElement(strXMLCrystalizer);
				if (MalCtrl.GetParamBool(MalcolmControlID.THXCrystalEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (MalCtrl.GetParamFloat(MalcolmControlID.THXCrystalValue, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));
				xmlEle.AppendChild(eleSettings); 
			}

			if (MalCtrl.HasFeatureID(_etFeature.Feature_THX_Bass))
			{
				eleSettings = xmlDoc.CreateElement(strXMLBass);
				if (MalCtrl.GetParamBool(MalcolmControlID.THXBassEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (GetParamPercentage(MalcolmControlID.THXBassValue, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.THXBassFreqValue, out fFloat)) eleSettings.SetAttribute(strXMLCrossoverFreq, fFloat.ToString(CultureInfo.InvariantCulture));
				xmlEle.AppendChild(eleSettings); 
			}

			if (MalCtrl.HasFeatureID(_etFeature.Feature_THX_SmartVolume))
			{
				eleSettings = xmlDoc.CreateElement(strXMLSmartVolume);
				if (MalCtrl.GetParamBool(MalcolmControlID.THXSmrtVolEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
                if (MalCtrl.GetParamFloat(MalcolmControlID.THXSmrtVolValue, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamInt(MalcolmControlID.THXSmrtVolMode, out uiVal)) eleSettings.SetAttribute(strXMLMode, uiVal.ToString());
				xmlEle.AppendChild(eleSettings); 
			}

			if (MalCtrl.HasFeatureID(_etFeature.Feature_THX_DialogPlus))
			{
				eleSettings = xmlDoc.CreateElement(strXMLDialogPlus);
				if (MalCtrl.GetParamBool(MalcolmControlID.THXDlgPlusEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (MalCtrl.GetParamFloat(MalcolmControlID.THXDlgPlusValue, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));
				xmlEle.AppendChild(eleSettings); 
			}
		}

		/// <summary>
		/// Presets are saved as their unsigned index from GetActivePreset, and noise reduction
		/// level as a fraction of its range.
		/// </summary>
		void InsertVIPSettings(XmlDocument xmlDoc, XmlElement xmlEle)
		{
			bool bBool;
			float fFloat;
			uint uiVal;

			XmlElement eleSettings;

			if (MalCtrl.HasFeatureID(_etFeature.Feature_VIP_VoiceFX))
			{
				eleSettings = xmlDoc.CreateElement(strXMLVoiceFX);
				if (MalCtrl.GetParamBool(MalcolmControlID.MicVoiceFXEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (MalCtrl.GetActivePreset(MalcolmControlID.MicVoiceFXActivePreset, out uiVal)) eleSettings.SetAttribute(strXMLPreset, uiVal.ToString());
				xmlEle.AppendChild(eleSettings); 
			}

			if (MalCtrl.HasFeatureID(_etFeature.Feature_VIP_SmartVolume))
			{
				eleSettings = xmlDoc.CreateElement(strXMLVIPSmartVolume);
				if (MalCtrl.GetParamBool(MalcolmControlID.MicSmrtVolEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (MalCtrl.GetParamFloat(MalcolmControlID.MicSmrtVolValue, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));
				xmlEle.AppendChild(eleSettings); 
			}

			if (MalCtrl.HasFeatureID(_etFeature.Feature_VIP_NoiseReduction))
			{
				eleSettings = xmlDoc.CreateElement(strXMLNoiseReduction);
				if (MalCtrl.GetParamBool(MalcolmControlID.MicNoiseEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (GetParamPercentage(MalcolmControlID.MicNoiseLevel, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));
				xmlEle.AppendChild(eleSettings); 
			}

			if (MalCtrl.HasFeatureID(_etFeature.Feature_VIP_AEC))
			{
				eleSettings = xmlDoc.CreateElement(strXMLAEC);
				if (MalCtrl.GetParamBool(MalcolmControlID.MicEchoEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				xmlEle.AppendChild(eleSettings); 
			}

			if (MalCtrl.HasFeatureID(_etFeature.Feature_VIP_VoiceFcs))
			{
				eleSettings = xmlDoc.CreateElement(strXMLVoiceFcs);
				if (MalCtrl.GetParamBool(MalcolmControlID.MicVoiceFcsEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (MalCtrl.GetParamFloat(MalcolmControlID.MicVoiceFcsValue, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));
				xmlEle.AppendChild(eleSettings); 
			}

			if (MalCtrl.HasFeatureID(_etFeature.Feature_VIP_MicEQ))
			{
				eleSettings = xmlDoc.CreateElement(strXMLMicEQ);
				if (MalCtrl.GetParamBool(MalcolmControlID.MicEQEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (MalCtrl.GetActivePreset(MalcolmControlID.MicEQActivePreset, out uiVal)) eleSettings.SetAttribute(strXMLPreset, uiVal.ToString());
				xmlEle.AppendChild(eleSettings); 
			}
		}

		/// <summary>
		/// Saves only the subwoofer element, and only when the product ID is not U1 and subwoofer
		/// management is present. No spkcfg element is written here.
		/// </summary>
		void InsertSpeakerSettings(XmlDocument xmlDoc, XmlElement xmlEle)
		{
			if (ProductInfo.GetMalcolmProductID() != MalcolmProductID.U1)
			{
				if (MalCtrl.HasFeatureID(_etFeature.Feature_SubwooferManagement))
				{
					bool bBool;
					float fFloat;

					XmlElement eleSettings;

					eleSettings = xmlDoc.CreateElement(strXMLSwfMgt);
					if (MalCtrl.GetParamBool(MalcolmControlID.SpkSwfMgtEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
					if (MalCtrl.GetParamFloat(MalcolmControlID.SpkSwfMgtFreqValue, out fFloat)) eleSettings.SetAttribute(strXMLCrossoverFreq, fFloat.ToString(CultureInfo.InvariantCulture));
					if (MalCtrl.GetParamBool(MalcolmControlID.SpkSwfBoostEnable, out bBool)) eleSettings.SetAttribute(strXMLGain, bBool ? strXMLTrue : strXMLFalse);
					xmlEle.AppendChild(eleSettings); 
				}
			}
		}

		/// <summary>
		/// Each decoder mode is written as its own element only when its value can be read.
		/// </summary>
		void InsertCinematicSettings(XmlDocument xmlDoc, XmlElement xmlEle)
		{
			if (MalCtrl.HasFeatureID(_etFeature.Feature_CinemaEffects))
			{
				uint uiVal;
				XmlElement eleSettings;

				if (MalCtrl.GetParamInt(MalcolmControlID.CineDecDRCMode, out uiVal))
				{
					eleSettings = xmlDoc.CreateElement(strXMLDecDRC);
					eleSettings.SetAttribute(strXMLMode, uiVal.ToString());
					xmlEle.AppendChild(eleSettings); 
				}

				if (MalCtrl.GetParamInt(MalcolmControlID.CineDecDPLMode, out uiVal))
				{
					eleSettings =  xmlDoc.CreateElement(strXMLDecDPL);
					eleSettings.SetAttribute(strXMLMode, uiVal.ToString());
					xmlEle.AppendChild(eleSettings); 
				}

				if (MalCtrl.GetParamInt(MalcolmControlID.CineDecDDExMode, out uiVal))
				{
					eleSettings =  xmlDoc.CreateElement(strXMLDecDDEx);
					eleSettings.SetAttribute(strXMLMode, uiVal.ToString());
					xmlEle.AppendChild(eleSettings); 
				}
			}
		}

		/// <summary>
		/// One graphic_eq element holds the enable flag, preset index, preamp and all ten bands,
		/// the bands under the attribute names band0 to band9.
		/// </summary>
		void InsertEqualizerSettings(XmlDocument xmlDoc, XmlElement xmlEle)
		{
			if (MalCtrl.HasFeatureID(_etFeature.Feature_Equalizer))
			{
				bool bBool;
				float fFloat;
				uint uiVal;

				XmlElement eleSettings;

				eleSettings = xmlDoc.CreateElement(strXMLEqualizer);
				if (MalCtrl.GetParamBool(MalcolmControlID.EqualizerEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (MalCtrl.GetActivePreset(MalcolmControlID.EqualizerActivePreset, out uiVal)) eleSettings.SetAttribute(strXMLPreset, uiVal.ToString());
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerPreamp, out fFloat)) eleSettings.SetAttribute(strXMLPreamp, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand1, out fFloat)) eleSettings.SetAttribute(strXMLBand1, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand2, out fFloat)) eleSettings.SetAttribute(strXMLBand2, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand3, out fFloat)) eleSettings.SetAttribute(strXMLBand3, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand4, out fFloat)) eleSettings.SetAttribute(strXMLBand4, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand5, out fFloat)) eleSettings.SetAttribute(strXMLBand5, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand6, out fFloat)) eleSettings.SetAttribute(strXMLBand6, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand7, out fFloat)) eleSettings.SetAttribute(strXMLBand7, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand8, out fFloat)) eleSettings.SetAttribute(strXMLBand8, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand9, out fFloat)) eleSettings.SetAttribute(strXMLBand9, fFloat.ToString(CultureInfo.InvariantCulture));
				if (MalCtrl.GetParamFloat(MalcolmControlID.EqualizerBand10, out fFloat)) eleSettings.SetAttribute(strXMLBand10, fFloat.ToString(CultureInfo.InvariantCulture));
				xmlEle.AppendChild(eleSettings); 
			}
		}

		/// <summary>
		/// The preset attribute is added only when the device also has the EAX3 feature.
		/// </summary>
		void InsertEAXReverbSettings(XmlDocument xmlDoc, XmlElement xmlEle)
		{
			if (MalCtrl.HasFeatureID(_etFeature.Feature_EAXReverb))
			{
				bool bBool;
				float fFloat;
				uint uiVal;

				XmlElement eleSettings;

				eleSettings = xmlDoc.CreateElement(strXMLEAXEnv);
				if (MalCtrl.GetParamBool(MalcolmControlID.EAXEnvEnable, out bBool)) eleSettings.SetAttribute(strXMLEnable, bBool ? strXMLTrue : strXMLFalse);
				if (MalCtrl.GetParamFloat(MalcolmControlID.EAXEnvValue, out fFloat)) eleSettings.SetAttribute(strXMLLevel, fFloat.ToString(CultureInfo.InvariantCulture));

				//EAX 3.0
				if (MalCtrl.HasFeatureID(_etFeature.Feature_EAX3))
				{
					if (MalCtrl.GetActivePreset(MalcolmControlID.EAX3ActivePreset, out uiVal)) eleSettings.SetAttribute(strXMLPreset, uiVal.ToString());
				}

				xmlEle.AppendChild(eleSettings); 
			}
		}

		/// <summary>
		/// Returns "" when the bound hardware lacks profile support.
		/// </summary>
		public string GetCurrentHardwareID()
		{
			return CurrentHardwareID;
		}

		/// <summary>
		/// Rebinds to the audio library's current playback device and then builds the profile list.
		/// LoadLastProfile resets HasInitialized first, so GetProfileList reloads from the folders.
		/// </summary>
		public void ReloadProfile()
		{
			LoadLastProfile(this.AudioLibrary.HardwareID, this.AudioLibrary.PlaybackEndpointID);
			GetProfileList();
		}
	}
}
