/*
 * Static helpers shared by the user interface pages. Most feature and control methods go through
 * one MalcolmControl held in a static field, which SetMalcolmControl must set first;
 * ValidateFeature, HasAnyControl and parts of HasFeaturesPage check it for null, while the others
 * use it directly. Other helpers read switches from an ini file beside the executable and look up
 * theme resources with fallbacks. They also read and write per-user registry values under the
 * application's key, fill and select preset combo boxes, turn configuration values into localized
 * text, and query audio endpoints through the legacy library.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Win32;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    public class MalcolmUtil
    {
        /// <summary>
        /// Result of GetSpeakerConfig; Unknown covers any value it does not match.
        /// </summary>
        public enum SpeakerConfig
        {
            Unknown,
            SpkConfigHp,
            SpkConfigBuildInSpk,
            SpkConfigStereo,
            SpkConfigQuad,
            SpkConfig51,
            SpkConfig71,
            SpkConfig71EX
        }

        // custom jack of an HP combo jack (jack config ex bits 12-15, 0 is the default HP)
        public enum CustomJackType
        {
            /// <summary>
            /// Declaration order gives Headphone the value 0, which the comment above names the
            /// default, iPhone 1 and Phone 2.
            /// </summary>
            Headphone,
            iPhone,
            Phone
        }

        // line-out configuration that leaves the line-out jacks not multichannel
        public enum LineOutConfig
        {
            SevenPointOne = 1
        }

        public const string MalThemeBlue = "Blue";
        public const string MalThemeRed = "Red";
        public const string MalThemeGamma = "Gamma";
        public const string MalThemeEpsilon = "Epsilon";
        public const string MalThemeEpsilonGame = "EpsilonGame";
        public const string MalThemeDigamma = "Digamma";

        /// <summary>
        /// These are the nine characters Windows forbids in file names; callers can pass them to
        /// GetPresetSaveName.
        /// </summary>
        public static readonly char[] InvalidNameChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        private const string AppRegistryKey = @"Software\Creative\";
        private const string RegKeyShowJackConfigDlg = "ShowJackConfigDlg";
        /// <summary>
        /// Compared with ==, so an attribute holding this bit plus any other bit does not count as
        /// read-only.
        /// </summary>
        private const uint ParamAttribReadOnly = 1;

        /// <summary>
        /// Null until SetMalcolmControl runs; methods that dereference it without a check need it
        /// set first.
        /// </summary>
        private static MalcolmControl MalCtrl = null;
        /// <summary>
        /// Both flags stay false until SetInternalTest or SetThemeTest reads the ini file once.
        /// </summary>
        private static bool bInternalTest = false;
        private static bool bThemeTest = false;

        #region Settings

        public static void SetMalcolmControl(MalcolmControl ACtrl)
        {
            // Passing null makes the feature and page checks that test for null report nothing
            // available.
            MalCtrl = ACtrl;
        }

        // switches in the [Settings] section of Malcolm.ini beside the exe
        private static bool GetIniSwitch(string AName)
        {
            // The path uses the application base directory, so the working directory does not
            // matter.
            string FullName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Malcolm.ini");
            // A missing file or key falls back to "0"; only the exact text "1" turns a switch on,
            // so "true" or "yes" reads as off.
            return File.Exists(FullName) && (Util.GetIniFileString(FullName, "Settings", AName, "0") == "1");
        }

        public static void SetInternalTest()
        {
            bInternalTest = GetIniSwitch("InternalTest");
        }

        public static bool IsInternalTest()
        {
            return bInternalTest;
        }

        public static void SetThemeTest()
        {
            bThemeTest = GetIniSwitch("ThemeTest");
        }

        public static bool IsThemeTest()
        {
            return bThemeTest;
        }

        public static bool SupportUIGeneration2()
        {
            // Unlike the two cached test flags, this method and AddMalcolmMORBCard read the file
            // on every call.
            return GetIniSwitch("UIGeneration2");
        }

        public static bool AddMalcolmMORBCard()
        {
            return GetIniSwitch("AddMORBCard");
        }

        public static string GetTheme(string AHardwareID)
        {
            return ProductInfo.GetDefaultTheme();
        }

        public static string GetMenuTextRunAtStartup()
        {
            return GetResourceString("resStrRunAtStartup");
        }

        public static void ProcessStart(string AFileName)
        {
            try
            {
                // Shell execution lets a document or URL open with its associated program; a
                // failure is logged and not rethrown.
                Process.Start(new ProcessStartInfo(AFileName) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                Util.PrintDebug("ProcessStart fail: " + AFileName + " " + e.Message);
            }
        }

        #endregion

        #region Resources

        private static object GetResource(string AKey)
        {
            try
            {
                // TryFindResource returns null for a missing key, and the catch turns any other
                // failure into null too, so callers see one result for both.
                return Application.Current.TryFindResource(AKey);
            }
            catch (Exception)
            {
                Util.PrintDebug("Resource not found: " + AKey);
                return null;
            }
        }

        // a missing string gives its key
        public static string GetResourceString(string AKey)
        {
            string Value = GetResource(AKey) as string;
            // A resource that exists but is not a string also falls back to the key. For example,
            // a missing "resStrCustom" shows as "resStrCustom".
            return (Value != null) ? Value : AKey;
        }

        public static double GetResourceDouble(string AKey)
        {
            object Value = GetResource(AKey);
            // A missing resource or one that is not a double gives 0.
            return (Value is double) ? (double)Value : 0;
        }

        public static ImageSource GetResourceImageBrush(string AKey)
        {
            object Value = GetResource(AKey);
            // Accepts either an ImageBrush, whose ImageSource is unwrapped, or a plain
            // ImageSource; anything else gives null.
            if (Value is ImageBrush)
                return ((ImageBrush)Value).ImageSource;
            return Value as ImageSource;
        }

        public static Style GetResourceStyle(string AKey)
        {
            return GetResource(AKey) as Style;
        }

        public static SolidColorBrush GetResourceSolidColorBrush(string AKey)
        {
            return GetResource(AKey) as SolidColorBrush;
        }

        public static SolidColorBrush GetAlertTextColor()
        {
            return GetResourceSolidColorBrush("AlertTextBrush");
        }

        public static Brush GetComboboxTextColor()
        {
            return GetResource("ComboboxTextBrush") as Brush;
        }

        public static Brush GetStandardPresetTextColor()
        {
            return GetResource("StandardPresetTextBrush") as Brush;
        }

        public static Brush GetStandardSelectedPresetTextColor()
        {
            return GetResource("StandardSelectedPresetTextBrush") as Brush;
        }

        public static Brush GetCustomPresetTextColor()
        {
            return GetResource("CustomPresetTextBrush") as Brush;
        }

        public static Brush GetCustomSelectedPresetTextColor()
        {
            return GetResource("CustomSelectedPresetTextBrush") as Brush;
        }

        #endregion

        #region Registry

        private static string GetAppRegistryPath(string ASubKey)
        {
            // App.AppID must be set before any registry call, since it forms the last part of the
            // path. An empty subkey gives the application key itself; otherwise the subkey is
            // appended after a backslash.
            string RegPath = AppRegistryKey + App.AppID;
            return (ASubKey != "") ? (RegPath + "\\" + ASubKey) : RegPath;
        }

        public static string GetRegistrySettingsPath(string AHardwareID)
        {
            // The result is relative, with no leading backslash, so it fits as the ASubKey
            // argument of the methods in this region.
            return "Settings\\" + AHardwareID;
        }

        public static string GetCurrentUserRegistryKey(string ASubKey, string AName, string ADefault)
        {
            return Util.GetRegistryValue(Registry.CurrentUser, GetAppRegistryPath(ASubKey), AName, ADefault);
        }

        public static void SetCurrentUserRegistryKey(string ASubKey, string AName, string AValue)
        {
            try
            {
                // CreateSubKey opens the key or creates the whole path. Values are written as
                // strings, and any failure, such as denied access, is only logged.
                using (RegistryKey Key = Registry.CurrentUser.CreateSubKey(GetAppRegistryPath(ASubKey)))
                {
                    Key.SetValue(AName, AValue);
                }
            }
            catch (Exception e)
            {
                Util.PrintDebug("SetCurrentUserRegistryKey fail: " + AName + " " + e.Message);
            }
        }

        public static string GetHKLMAppRegistryKey(string AName)
        {
            // Reads from the application key itself in the local-machine hive, with no subkey.
            return Util.GetHKLMRegistryKey(GetAppRegistryPath(""), AName);
        }

        #endregion

        #region Jack Setup

        public static bool? GetShowJackConfigDlgFromReg()
        {
            // The default "1" means the dialog is shown when no value has been stored yet; any
            // stored value other than "1" gives false.
            return (GetCurrentUserRegistryKey("", RegKeyShowJackConfigDlg, "1") == "1");
        }

        public static void SetShowJackConfigDlg(bool AShow)
        {
            SetCurrentUserRegistryKey("", RegKeyShowJackConfigDlg, AShow ? "1" : "0");
        }

        public static void RestoreShowJackConfigDlg()
        {
            SetShowJackConfigDlg(true);
            // Writes first and then refreshes the main window, so the restored setting shows at
            // once.
            UpdateJackConfigPopUpDlg();
        }

        public static void RunJackSetupDialog()
        {
            Util.PrintDebug("RunJackSetupDialog: no jack setup pop-up in this build");
        }

        public static void UpdateJackConfigPopUpDlg()
        {
            MainWindow MainWnd = Application.Current.MainWindow as MainWindow;
            // The cast gives null when no main window is set or it is another window type; in that
            // case nothing happens.
            if (MainWnd != null)
                MainWnd.UpdateShowJackSetup();
        }

        #endregion

        #region Features

        private static bool HasAnyControl(params MalcolmControlID[] AIDs)
        {
            foreach (MalcolmControlID AID in AIDs)
            {
                // Stops at the first validated ID. An empty list or a null MalcolmControl gives
                // false, since ValidateFeature checks for null.
                if (ValidateFeature(AID))
                    return true;
            }
            return false;
        }

        private static bool HasHWProfile(SoundCoreObject ASndCoreObj)
        {
            // A null sound core object counts as having no hardware profile.
            return (ASndCoreObj != null) && ASndCoreObj.HasFeatureID(CTSoundCore._etFeature.SCF_SBeamHardwareProfile);
        }

        public static bool HasFeaturesPage(MalcolmFeaturesID AID)
        {
            // bDevice guards the cases that call MalCtrl directly. HasAnyControl cases are covered
            // by ValidateFeature's own null check, and ProductInfo cases need no device at all.
            bool bDevice = (MalCtrl != null);

            switch (AID)
            {
                case MalcolmFeaturesID.THXTruStudioPro:         return HasAnyControl(MalcolmControlID.THXSurroundEnable, MalcolmControlID.THXSimpleSurroundEnable);
                // An empty endpoint ID means there is no current recording endpoint, so the page
                // is hidden.
                case MalcolmFeaturesID.MicLineIn:               return bDevice && (MalCtrl.GetCurrentRecordingEndpointID() != "");
                case MalcolmFeaturesID.ScoutMode:               return HasAnyControl(MalcolmControlID.ScoutModeOnOff);
                case MalcolmFeaturesID.SpeakerHeadphone:        return bDevice && (MalCtrl.GetCurrentPlaybackEndpointID() != "");
                case MalcolmFeaturesID.SpeakerModel:            return HasAnyControl(MalcolmControlID.SpkEnumSpeakerModelInfo);
                case MalcolmFeaturesID.Headphone:               return HasAnyControl(MalcolmControlID.SpkHpLoadSettings, MalcolmControlID.SpkEnumSpeakerEQ);
                case MalcolmFeaturesID.Cinematic:
                    // Encoder support alone shows the page, even when no device is set.
                    return ProductInfo.SupportEncoder() || HasAnyControl(MalcolmControlID.CineEncDDLEnable, MalcolmControlID.CineEncDTSNeoPCEnable,
                        MalcolmControlID.CineDecDRCMode, MalcolmControlID.CineDecDPLMode, MalcolmControlID.CineDecDDExMode);
                case MalcolmFeaturesID.Mixer:                   return ProductInfo.SupportMixerPage();
                case MalcolmFeaturesID.Equalizer:               return HasAnyControl(MalcolmControlID.EqualizerEnable);
                case MalcolmFeaturesID.Karaoke:                 return HasAnyControl(MalcolmControlID.MicReverbEnable, MalcolmControlID.PitchShiftFactor);
                // Needs both product support and the device's jack configuration control.
                case MalcolmFeaturesID.JackSetup:               return ProductInfo.SupportJackSetupDialog() && HasAnyControl(MalcolmControlID.JackEnumDeviceConfig);
                case MalcolmFeaturesID.EAXReverb:               return HasAnyControl(MalcolmControlID.EAXEnvEnable);
                case MalcolmFeaturesID.AdvanceFeatures:
                    return HasAnyControl(MalcolmControlID.AdvBitMatch, MalcolmControlID.AdvSpdifOutSource, MalcolmControlID.AdvUSBPowerOverdrive,
                        MalcolmControlID.AdvBluetoothAutoConnect, MalcolmControlID.AdvNumHWProfileTHX, MalcolmControlID.AdvLEDOnOff, MalcolmControlID.AdvSirenCtrlEnable);
                case MalcolmFeaturesID.SBUpgradePage:
                case MalcolmFeaturesID.THXDemoPage:
                // The three page IDs above fall through to this one shared product check.
                case MalcolmFeaturesID.CrystalVoiceDemoPage:    return (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Apollo8);
                case MalcolmFeaturesID.SBGamingPage:            return ProductInfo.SupportSBGamingPage() || (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Apollo8);
                case MalcolmFeaturesID.HWSpkProfile:            return bDevice && HasHWProfile(MalCtrl.GetCurrentPlaybackSoundcoreObject());
                case MalcolmFeaturesID.HWMicProfile:            return bDevice && HasHWProfile(MalCtrl.GetCurrentRecordingSoundcoreObject());
                case MalcolmFeaturesID.SBXEqualizer:            return HasAnyControl(MalcolmControlID.SBXMasterOnOff);
                case MalcolmFeaturesID.ProductPage:             return ProductInfo.ShowProductPage();
                case MalcolmFeaturesID.Profile:                 return ProductInfo.SupportAppProfile();
                case MalcolmFeaturesID.HybridProfile:           return ProductInfo.SupportHybridProfile();
            }
            // Any ID not listed above gives false.
            return false;
        }

        public static bool HasBatterySupport()
        {
            // Unlike ValidateFeature, this uses MalCtrl without a null check, so SetMalcolmControl
            // must have run.
            return MalCtrl.HasMalcolmControlID(MalcolmControlID.BatteryInfo);
        }

        #endregion

        #region Controls

        public static bool ValidateFeature(MalcolmControlID AID)
        {
            return (MalCtrl != null) && MalCtrl.ValidateParamInfo(AID);
        }

        public static void ValidateControl(MalcolmControlID AID, UIElement AControl)
        {
            // Collapsed, unlike Hidden, also frees the layout space the control would take.
            AControl.Visibility = ValidateFeature(AID) ? Visibility.Visible : Visibility.Collapsed;
        }

        public static bool ValidateMiniControl(MalcolmControlID AID, ToggleButton AButton)
        {
            ValidateControl(AID, AButton);
            // Returns the validation result, read back from the button's visibility, so the caller
            // can act on it.
            return (AButton.Visibility == Visibility.Visible);
        }

        public static void ValidateDisplayOnlyControl(CTSoundCore._etFeature AFeatureID, Grid AGrid)
        {
            // Checks a sound core feature ID rather than a control ID, and uses MalCtrl without a
            // null check.
            AGrid.Visibility = MalCtrl.ValidateFeature(AFeatureID) ? Visibility.Visible : Visibility.Collapsed;
        }

        public static bool CheckControlAttribute(MalcolmControlID AID, ref uint AAttribute)
        {
            // The playback object is asked first. The recording object is consulted only when
            // there is no playback object or it lacks the ID; when the playback object has the ID,
            // its answer is final even if false.
            SoundCoreObject SndCoreObj = MalCtrl.GetCurrentPlaybackSoundcoreObject();
            if (SndCoreObj != null && SndCoreObj.HasMalcolmControlID(AID))
                return SndCoreObj.ValidateParamInfo(AID, ref AAttribute);

            SndCoreObj = MalCtrl.GetCurrentRecordingSoundcoreObject();
            return (SndCoreObj != null) && SndCoreObj.ValidateParamInfo(AID, ref AAttribute);
        }

        public static void InitializeCheckbox(MalcolmControlID AID, CheckBox ACheckBox)
        {
            // A checkbox is only shown or collapsed here; its value comes from
            // UpdateCheckboxValue.
            ValidateControl(AID, ACheckBox);
        }

        public static void InitializeSlider(MalcolmControlID AID, CTSlider ASlider)
        {
            double DefValue, MinValue, MaxValue, StepSize;
            uint Attribute;
            // When the range query fails, the slider keeps whatever range it had.
            if (MalCtrl.GetParamInfoRange(AID, out DefValue, out MinValue, out MaxValue, out StepSize, out Attribute))
            {
                ASlider.MinValue = MinValue;
                ASlider.MaxValue = MaxValue;
                ASlider.StepSize = StepSize;
                ASlider.DefaultValue = DefValue;
            }
        }

        public static void InitializeSlider(MalcolmControlID AID, CTVerticalSlider ASlider)
        {
            double DefValue, MinValue, MaxValue, StepSize;
            uint Attribute;
            if (MalCtrl.GetParamInfoRange(AID, out DefValue, out MinValue, out MaxValue, out StepSize, out Attribute))
            {
                // The vertical slider receives only the minimum and maximum; its step size and
                // default stay as they were.
                ASlider.MinValue = MinValue;
                ASlider.MaxValue = MaxValue;
            }
        }

        // a read-only value shows in the label instead of the slider
        public static void InitializeSlider(MalcolmControlID AID, CTSlider ASlider, Label ALabel)
        {
            uint Attribute = 0;
            InitializeSlider(AID, ASlider);
            // Example: attribute 1 collapses the slider and shows the label. Attribute 0, or no
            // object exposing the ID, shows the slider and hides the label. The range is set first
            // either way.
            bool bReadOnly = CheckControlAttribute(AID, ref Attribute) && (Attribute == ParamAttribReadOnly);
            ASlider.Visibility = bReadOnly ? Visibility.Collapsed : Visibility.Visible;
            ALabel.Visibility = bReadOnly ? Visibility.Visible : Visibility.Collapsed;
        }

        public static void UpdateCheckboxValue(MalcolmControlID AID, CheckBox ACheckBox)
        {
            bool bValue;
            // A failed read disables the checkbox and leaves it unchecked, whatever bValue holds.
            ACheckBox.IsEnabled = MalCtrl.GetParamBool(AID, out bValue);
            ACheckBox.IsChecked = ACheckBox.IsEnabled && bValue;
        }

        public static void UpdateCheckboxValue(MalcolmControlID AID, CTGraphicCheckBox ACheckBox)
        {
            bool bValue;
            ACheckBox.IsEnabled = MalCtrl.GetParamBool(AID, out bValue);
            // The graphic checkbox follows the same rule: a failed read disables and unchecks it.
            ACheckBox.IsChecked = ACheckBox.IsEnabled && bValue;
        }

        public static void UpdateToggleButtonValue(MalcolmControlID AID, ToggleButton AButton)
        {
            bool bValue;
            // A failed read unchecks the button but leaves its enabled state untouched, unlike the
            // checkbox versions.
            AButton.IsChecked = MalCtrl.GetParamBool(AID, out bValue) && bValue;
        }

        public static bool UpdateFeatureValue(MalcolmControlID AID, Button AButton)
        {
            bool bValue;
            // True only when the read succeeds and the value is true.
            return MalCtrl.GetParamBool(AID, out bValue) && bValue;
        }

        #endregion

        #region Presets

        public static void AddComboBoxItem(ComboBox AComboBox, string AContent, uint ATag)
        {
            ComboBoxItem Item = new ComboBoxItem();
            // Items get the combo box text brush, and ATag is stored boxed as a uint.
            Item.Foreground = GetComboboxTextColor();
            Item.Content = AContent;
            Item.Tag = ATag;
            AComboBox.Items.Add(Item);
        }

        // items: Content the preset name, Tag the preset ID (int), Foreground standard or custom
        private static bool InitializePresetComboBox(ComboBox AComboBox, MalcolmControlID AID)
        {
            // The selection is cleared before the items so no stale index remains. When the list
            // query fails, the box is left empty and false is returned.
            AComboBox.SelectedIndex = -1;
            AComboBox.Items.Clear();

            List<stEnumPresetData> PresetList = new List<stEnumPresetData>();
            if (!MalCtrl.GetPresetList(AID, PresetList))
                return false;

            foreach (stEnumPresetData Preset in PresetList)
            {
                ComboBoxItem Item = new ComboBoxItem();
                // The stored name goes through Util.ConvertToUnicodeString before display.
                Item.Content = Util.ConvertToUnicodeString(Preset.presetInfo.presetName);
                Item.Tag = Preset.presetInfo.presetId;
                // Any preset type other than standard gets the custom color.
                Item.Foreground = (Preset.presetInfo.presetType == etPresetType.ePresetType_Standard) ? GetStandardPresetTextColor() : GetCustomPresetTextColor();
                AComboBox.Items.Add(Item);
            }
            return true;
        }

        // selects the active preset, none when the settings are custom
        private static void GetCurrentPreset(ComboBox AComboBox, MalcolmControlID AID)
        {
            uint ActivePresetID;
            // Reset first, so a failed query or an ID with no matching item leaves nothing
            // selected.
            AComboBox.SelectedIndex = -1;
            if (MalCtrl.GetActivePreset(AID, out ActivePresetID))
            {
                for (int i = 0; i < AComboBox.Items.Count; i++)
                {
                    // The first item whose tag matches wins. Example: active ID 3 matching the
                    // third item gives SelectedIndex 2.
                    if ((int)((ComboBoxItem)AComboBox.Items[i]).Tag == ActivePresetID)
                    {
                        AComboBox.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public static bool InitializeMicEQPresetComboBox(ComboBox AComboBox, MalcolmControlID AID)
        {
            // The three initialize wrappers and the three selection wrappers below behave the
            // same; only the control ID the caller passes differs.
            return InitializePresetComboBox(AComboBox, AID);
        }

        public static bool InitializeMicReverbPresetComboBox(ComboBox AComboBox, MalcolmControlID AID)
        {
            return InitializePresetComboBox(AComboBox, AID);
        }

        public static bool InitializeVoiceFXPresetComboBox(ComboBox AComboBox, MalcolmControlID AID)
        {
            return InitializePresetComboBox(AComboBox, AID);
        }

        public static void GetCurrentMicEQPreset(ComboBox AComboBox, MalcolmControlID AID)
        {
            GetCurrentPreset(AComboBox, AID);
        }

        public static void GetCurrentMicReverbPreset(ComboBox AComboBox, MalcolmControlID AID)
        {
            GetCurrentPreset(AComboBox, AID);
        }

        public static void GetCurrentVoiceFXPreset(ComboBox AComboBox, MalcolmControlID AID)
        {
            GetCurrentPreset(AComboBox, AID);
        }

        // factory presets first by ID, then custom presets by name
        public static int PresetComboBoxComparisonFunction(ComboBoxItem AItem1, ComboBoxItem AItem2)
        {
            // Both items must carry a CustomComboboxTag in Tag and a string in Content; otherwise
            // the casts throw InvalidCastException.
            CustomComboboxTag Tag1 = (CustomComboboxTag)AItem1.Tag;
            CustomComboboxTag Tag2 = (CustomComboboxTag)AItem2.Tag;

            // A factory item sorts before a custom one, whatever their IDs or names.
            if (Tag1.IsFactory != Tag2.IsFactory)
                return Tag1.IsFactory ? -1 : 1;
            if (Tag1.IsFactory)
                return Tag1.ID.CompareTo(Tag2.ID);
            // Custom names compare case-insensitively in the current culture, so "Bass" and "bass"
            // tie with 0.
            return String.Compare((string)AItem1.Content, (string)AItem2.Content, StringComparison.CurrentCultureIgnoreCase);
        }

        public static string GetCustomPresetName()
        {
            return GetResourceString("resStrCustom");
        }

        public static string GetEqualizerFactoryPresetName(int APresetID)
        {
            // The int is cast to the enum; an ID with no case here returns an empty string, not a
            // resource key.
            switch ((etPresetGraphicEQ)APresetID)
            {
                case etPresetGraphicEQ.ePresetGraphicEQ_Flat:       return GetResourceString("resStrPresetFlat");
                case etPresetGraphicEQ.ePresetGraphicEQ_Acoustic:   return GetResourceString("resStrPresetAcoustic");
                case etPresetGraphicEQ.ePresetGraphicEQ_Classical:  return GetResourceString("resStrPresetClassical");
                case etPresetGraphicEQ.ePresetGraphicEQ_Country:    return GetResourceString("resStrPresetCountry");
                case etPresetGraphicEQ.ePresetGraphicEQ_Dance:      return GetResourceString("resStrPresetDance");
                case etPresetGraphicEQ.ePresetGraphicEQ_Jazz:       return GetResourceString("resStrPresetJazz");
                case etPresetGraphicEQ.ePresetGraphicEQ_NewAge:     return GetResourceString("resStrPresetNewAge");
                case etPresetGraphicEQ.ePresetGraphicEQ_Pop:        return GetResourceString("resStrPresetPop");
                case etPresetGraphicEQ.ePresetGraphicEQ_Rock:       return GetResourceString("resStrPresetRock");
                case etPresetGraphicEQ.ePresetGraphicEQ_Vocal:      return GetResourceString("resStrPresetVocal");
            }
            return "";
        }

        public static string GetSpeakerEQPresetName(int APresetID)
        {
            switch ((etPresetSpeakerEnhancement)APresetID)
            {
                case etPresetSpeakerEnhancement.ePresetSpeakerEnhancement_None:             return GetResourceString("resStrPresetNone");
                case etPresetSpeakerEnhancement.ePresetSpeakerEnhancement_StereoHeadphones: return GetResourceString("resStrPresetStereoHeadphones");
            }
            return "";
        }

        public static bool GetPresetSaveName(double ALeft, double ATop, int AMaxChars, char[] AInvalidChars, ref string AName)
        {
            SavePresetDialog SaveDlg = new SavePresetDialog();
            // The dialog is owned by the current main window and placed at the given Left and Top.
            // AName is passed by reference to ShowAsSaveDialog along with the length limit and the
            // forbidden characters.
            SaveDlg.Owner = Application.Current.MainWindow;
            SaveDlg.Left = ALeft;
            SaveDlg.Top = ATop;
            return SaveDlg.ShowAsSaveDialog(AMaxChars, AInvalidChars, ref AName);
        }

        #endregion

        #region Configuration names

        // speaker configuration (see Milestone.h): bits 0-11 speakers, bits 12-23 physical speakers,
        // 0x103F63F pseudo 7.1, bit 31 loudspeaker or headphones (headphones without speaker bits)
        public static SpeakerConfig GetSpeakerConfig(uint ASpeakerConfig)
        {
            // Bit 31 is tested first. Example: 0x80000000 has no speaker bits and gives
            // headphones; 0x80000003 has speaker bits and gives built-in speakers.
            if ((ASpeakerConfig & 0x80000000) == 0x80000000)
                return ((ASpeakerConfig & 0x0fff) == 0) ? SpeakerConfig.SpkConfigHp : SpeakerConfig.SpkConfigBuildInSpk;
            // Matched as a whole value before masking, because its low 12 bits, 0x63F, would
            // otherwise give plain 7.1.
            if (ASpeakerConfig == 0x103f63f)
                return SpeakerConfig.SpkConfig71EX;

            // Only bits 0-11 count here. Example: 0x0003003F masks to 0x03F and gives 5.1,
            // whatever the physical speaker bits hold.
            switch (ASpeakerConfig & 0x0fff)
            {
                case 0x003: return SpeakerConfig.SpkConfigStereo;
                case 0x033: return SpeakerConfig.SpkConfigQuad;
                case 0x03f: return SpeakerConfig.SpkConfig51;
                case 0x63f: return SpeakerConfig.SpkConfig71;
            }
            // Any other speaker set, such as 0x007, is Unknown.
            return SpeakerConfig.Unknown;
        }

        public static string GetSpeakerConfigStr(uint ASpeakerConfig)
        {
            switch (GetSpeakerConfig(ASpeakerConfig))
            {
                case SpeakerConfig.SpkConfigHp:         return GetResourceString("resStrHeadphones");
                case SpeakerConfig.SpkConfigBuildInSpk: return GetResourceString("resStrBuildInSpeakers");
                case SpeakerConfig.SpkConfigStereo:     return GetResourceString("resStrStereo");
                case SpeakerConfig.SpkConfigQuad:       return GetResourceString("resStrQuadraphonic");
                case SpeakerConfig.SpkConfig51:         return GetResourceString("resStr51Surround");
                case SpeakerConfig.SpkConfig71:         return GetResourceString("resStr71Surround");
                case SpeakerConfig.SpkConfig71EX:       return GetResourceString("resStr71EXSurround");
            }
            // Unknown gives an empty string.
            return "";
        }

        // jack usage configurations of the jack setup page
        public static string GetDeviceConfigStr(uint ADeviceConfig)
        {
            // Matched as exact whole values with no masking; any value not listed gives an empty
            // string.
            switch (ADeviceConfig)
            {
                case 104796160u:    return GetResourceString("resStr71EXSurround");
                case 4128768u:      return GetResourceString("resStr51Surround");
                case 3342336u:      return GetResourceString("resStrQuadraphonic");
                case 4128769u:      return GetResourceString("resStr51SurroundLineIn");
                case 4128770u:      return GetResourceString("resStr51SurroundMic");
                case 196609u:       return GetResourceString("resStrStereoAndLineIn");
                case 196610u:       return GetResourceString("resStrStereoAndMic");
                case 2147483649u:   return GetResourceString("resStrHpAndLineIn");
                case 2147483650u:   return GetResourceString("resStrHpAndMic");
                case 229380u:       return GetResourceString("resStrStereoAndMicIn");
                case 2147516420u:   return GetResourceString("resStrHpAndMicIn");
                case 2147524611u:   return GetResourceString("resStriPhoneAndLineIn");
                case 2147524612u:   return GetResourceString("resStriPhoneAndMicIn");
                case 2147532803u:   return GetResourceString("resStrPhoneAndLineIn");
                case 2147532804u:   return GetResourceString("resStrPhoneAndMicIn");
                case 2147516416u:   return GetResourceString("resStrHpAndHp");
                case 2147532800u:   return GetResourceString("resStrPhoneAndHp");
            }
            return "";
        }

        public static string GetMultiplexInputsName(uint AInputID)
        {
            // The input ID is cast to the enum; unlisted inputs give an empty string.
            switch ((etMultiplexInputs)AInputID)
            {
                case etMultiplexInputs.eMultiplexInputs_BackPanel_Mic1:         return GetResourceString("resStrRearMic");
                case etMultiplexInputs.eMultiplexInputs_FrontPanel_Aux:         return GetResourceString("resStrFrontAuxiliary");
                case etMultiplexInputs.eMultiplexInputs_FrontPanel_Microphone:  return GetResourceString("resStrFrontMic");
                case etMultiplexInputs.eMultiplexInputs_BackPanel_LineIn1:      return GetResourceString("resStrRearLineIn");
                case etMultiplexInputs.eMultiplexInputs_MicIn:                  return GetResourceString("resStrMic");
                case etMultiplexInputs.eMultiplexInputs_LineIn:                 return GetResourceString("resStrLineIn");
                case etMultiplexInputs.eMultiplexInputs_Aux:                    return GetResourceString("resStrAuxiliary");
            }
            return "";
        }

        #endregion

        #region Endpoints

        public static bool GetMalcolmEndpointList(string AAdapterName, List<MalcolmLegacy.CTAUDENDPOINT> AEndpointList, MalcolmLegacy.CTAUDENDPOINTSTATE AState)
        {
            // Cleared first, so the list holds only this call's results; true means at least one
            // endpoint matched.
            AEndpointList.Clear();
            // Asks for every data flow, type and manufacturer in the given state, then keeps only
            // endpoints whose adapter friendly name equals AAdapterName exactly, case included.
            AEndpointList.AddRange(MalLgcyLib.GetEndpointList(AAdapterName, MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_All, MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_MASK_All,
                (uint)MalcolmLegacy.CTAUDMANUFACTURER.CTAUDMANUFACTURER_All, AState).FindAll(E => E.lpwszAudioAdapterFriendlyName == AAdapterName));
            return (AEndpointList.Count > 0);
        }

        // S/PDIF out and What U Hear endpoints of the adapter
        public static bool GetEncoderEndpointID(string AAdapterName, ref string ASpdifOutEndpointID, ref string AWhatUHearEndpointID)
        {
            // The S/PDIF ID comes straight from the library; the What U Hear ID starts empty and
            // is found by scanning.
            ASpdifOutEndpointID = MalLgcyLib.GetSpdifOutEndpointID(AAdapterName);
            AWhatUHearEndpointID = "";

            List<MalcolmLegacy.CTAUDENDPOINT> EndpointList = new List<MalcolmLegacy.CTAUDENDPOINT>();
            // Uses the all-states mask, so endpoints in any state are scanned.
            GetMalcolmEndpointList(AAdapterName, EndpointList, MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_MASK_All);
            foreach (MalcolmLegacy.CTAUDENDPOINT AudEndpoint in EndpointList)
            {
                // A capture endpoint whose friendly name contains "What U Hear", case ignored, is
                // taken. The loop does not stop, so the last such endpoint wins.
                if (AudEndpoint.dataflowAudEndpoint == MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture &&
                    AudEndpoint.lpwszFriendlyName.IndexOf("What U Hear", StringComparison.OrdinalIgnoreCase) >= 0)
                    AWhatUHearEndpointID = AudEndpoint.lpwszID;
            }
            // True only when both IDs are non-empty.
            return (ASpdifOutEndpointID != "" && AWhatUHearEndpointID != "");
        }

        public static bool CheckIfAssociatedDevice(string AEndpointID)
        {
            List<CTSoundCore._stAssociatedDeviceInfo> DeviceList = new List<CTSoundCore._stAssociatedDeviceInfo>();
            SoundCoreObject SndCoreObj = MalCtrl.GetCurrentPlaybackSoundcoreObject();

            // Only the current playback object's associated devices are searched; with no playback
            // object or a failed query the result is false.
            if (SndCoreObj != null && SndCoreObj.GetAssociatedDeviceList(MalcolmControlID.MixerEnumAssociatedDeviceData, DeviceList))
            {
                foreach (CTSoundCore._stAssociatedDeviceInfo Device in DeviceList)
                {
                    // Device IDs are converted to strings and compared exactly with the endpoint
                    // ID.
                    if (Util.ConvertToString(Device.deviceId) == AEndpointID)
                        return true;
                }
            }
            return false;
        }

        public static bool CheckHasMalcolmControlFeature(string AEndpointID, MalcolmControlID AID)
        {
            bool bResult = false;
            try
            {
                // A temporary sound core object is built for the given endpoint, queried and
                // uninitialized; any exception gives false.
                SoundCoreObject SndCoreObj = new SoundCoreObject(MalLgcyLib.GetMalcolmCLSID(AEndpointID), AEndpointID);
                bResult = SndCoreObj.HasMalcolmControlID(AID);
                SndCoreObj.Uninitialize();
            }
            catch (Exception e)
            {
                Util.PrintDebug("CheckHasMalcolmControlFeature fail: " + e.Message);
            }
            return bResult;
        }

        // direct monitoring of the sound core whose source is the given recording endpoint
        public static bool CheckIfSoundcoreProprietryInputMonitoringSupported(string AEndpointID, ref MalcolmControlID AID)
        {
            List<CTSoundCore._stDirectMonitorInputSourceInfo> SourceList = new List<CTSoundCore._stDirectMonitorInputSourceInfo>();

            // Entries for other endpoints are skipped, as are matching entries of a source kind
            // not handled below. The first matching entry of a handled kind sets AID and returns
            // true; AID stays unchanged when false is returned.
            if (MalCtrl.GetDirectMonitorInputSourceList(MalcolmControlID.MixerEnumDirectMonitorSource, SourceList))
            {
                foreach (CTSoundCore._stDirectMonitorInputSourceInfo Source in SourceList)
                {
                    if (Util.ConvertToString(Source.deviceId) != AEndpointID)
                        continue;

                    switch (Source.source)
                    {
                        case CTSoundCore._etDirectMonitorInputSource.DirectMonitorInputSource_MasterMicrophone:
                            AID = MalcolmControlID.MixerDirectMonitorMasterMicEnable;
                            return true;
                        case CTSoundCore._etDirectMonitorInputSource.DirectMonitorInputSource_Microphone1:
                            AID = MalcolmControlID.MixerDirectMonitorMic1Enable;
                            return true;
                        case CTSoundCore._etDirectMonitorInputSource.DirectMonitorInputSource_Microphone2:
                            AID = MalcolmControlID.MixerDirectMonitorMic2Enable;
                            return true;
                        case CTSoundCore._etDirectMonitorInputSource.DirectMonitorInputSource_LineIn1:
                            AID = MalcolmControlID.MixerDirectMonitorLineIn1Enable;
                            return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
