/*
 * Builds the observable item collection behind the features page list box and animates its items
 * in and out. MalcolmFeaturesNameList fills a static table of localised titles once, and that
 * table must exist before any item is created. MalcolmFeaturesList picks one of its fixed ID
 * arrays through FeaturesListType. InitializeFeatures or RefreshList then turn the IDs accepted by
 * MalcolmUtil.HasFeaturesPage into MalcolmFeaturesObject items, ordered by their position in that
 * array. Each item carries a title, normal and hover logos and two visibility values for bindings,
 * and a 50 ms DispatcherTimer reveals items front to back or collapses them back to front, one per
 * tick.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Threading;

namespace Meltazo
{
    //************************************************************
    //  Class for Features Page List Box.
    //************************************************************
    public class MalcolmFeaturesObject : System.ComponentModel.INotifyPropertyChanged
    {

        private MalcolmFeaturesID _featureid;
        /// <summary>
        /// The ID's position in the owning list's active ID array when the item was created;
        /// AddMalcolmObject relies on it to keep items sorted.
        /// </summary>
        private int _listindex;
        private string _title;
        private ImageSource _logoimagesource;
        private ImageSource _logooverimagesource;
        private Visibility _featurevisibility;
        /// <summary>
        /// Starts collapsed; MalcolmFeaturesList.SetGroupSelected switches it for every existing
        /// item at once.
        /// </summary>
        private Visibility _groupselectedvisibility = Visibility.Collapsed;

        /// <summary>
        /// Fields are set directly rather than through the properties, so no PropertyChanged is
        /// raised during construction; the logos are resolved from the ID last.
        /// </summary>
        public MalcolmFeaturesObject(MalcolmFeaturesID AID, int AListIndex, string ATitle, Visibility AInitialVisibility)
        {
            _featureid = AID;
            _listindex = AListIndex;
            _title = ATitle;
            _featurevisibility = AInitialVisibility;

            AssignLogoImage(_featureid);
        }

        private void AssignLogoImage(MalcolmFeaturesID AID)
        {
            // Without the generation 3 UI no logos are loaded at all, whatever the ID.
            if (ProductInfo.IsUIGeneration3() == false) {
                _logoimagesource = null;
                _logooverimagesource = null;

                return;
            }

            // Each handled ID loads a normal and a hover image as a pair. IDs with no case here,
            // such as Karaoke or EAXReverb, get null for both.
            switch (AID) {
                case MalcolmFeaturesID.THXTruStudioPro:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconSBXNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconSBXOver");
                     break;

                case MalcolmFeaturesID.MicLineIn:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconCVNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconCVOver");
                     break;

                case MalcolmFeaturesID.ScoutMode:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconScoutNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconScoutOver");
                     break;

                case MalcolmFeaturesID.SpeakerHeadphone:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconSpkrsNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconSpkrsOver");
                    break;

                case MalcolmFeaturesID.SpeakerModel:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconSpkrModelNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconSpkrModelOver");
                    break;

                case MalcolmFeaturesID.Headphone:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconHPNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconHPOver");
                    break;

                case MalcolmFeaturesID.Cinematic:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconCinematicsNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconCinematicsOver");
                    break;

                case MalcolmFeaturesID.Mixer:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconMixerNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconMixerOver");
                    break;

                case MalcolmFeaturesID.Equalizer:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconEQNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconEQOver");
                    break;

                case MalcolmFeaturesID.JackSetup:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconJackNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconJackOver");
                    break;

                case MalcolmFeaturesID.AdvanceFeatures:
                    _logoimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconAdvanceNormal");
                    _logooverimagesource = MalcolmUtil.GetResourceImageBrush("ImageFeatureIconAdvanceOver");
                    break;

                default:
                    _logoimagesource = null;
                    _logooverimagesource = null;
                    break;   
            }
        }

        public MalcolmFeaturesID ID
        {
             get
	         {
		            return _featureid;
	          }
        }

        public int ListIndex
        {
             get
	         {
		            return _listindex;
	          }
             // Unlike the other setters this raises no PropertyChanged, so a bound view won't see
             // a changed ListIndex.
             set
             {
                   _listindex = value;
             }
        }

        public string Title
        {
             get
	         {
		            return _title;
	          }
             set
             {
                   _title = value;
                   OnPropertyChanged("Title");
             }
        }

        public ImageSource LogoImageSource
        {
             get
	         {
		            return _logoimagesource;
	          }
             set
             {
                 _logoimagesource = value;
                 OnPropertyChanged("LogoImageSource");
             }
        }
 
        public ImageSource LogoOverImageSource
        {
             get
	         {
		            return _logooverimagesource;
	          }
             set
             {
                 _logooverimagesource = value;
                 OnPropertyChanged("LogoOverImageSource");
             }
        }

        public Visibility FeatureVisibility
        {
             get
	         {
		            return _featurevisibility;
	          }
             set
             {
                 _featurevisibility = value;
                 OnPropertyChanged("FeatureVisibility");
             }
        }

        public Visibility GroupSelectedVisibility
        {
            get
            {
                return _groupselectedvisibility;
            }
            set
            {
                _groupselectedvisibility = value;
                OnPropertyChanged("GroupSelectedVisibility");
            }
        }
 
        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the property name so bindings re-read just that property;
        /// nothing happens when there are no subscribers.
        /// </summary>
        private void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }

    public class MalcolmFeaturesNameList
    {

        #region FeaturesList
        
        /// <summary>
        /// Makes the table build only once per process. Later calls return at once even if AIsUpper
        /// differs, so the casing chosen by the first call sticks.
        /// </summary>
        private static bool HasInitialized = false;
        private static string[] FeatureNameList;

        public static void InitializeFeatureNameList(bool AIsUpper)
        {
            if (HasInitialized == true)
                return;
            HasInitialized = true;

             // Sized by the number of names in MalcolmFeaturesID, while slots are written by fixed
             // position up to 22. The enum therefore needs at least 23 names, and each ID's
             // integer value must equal its slot for GetFeatureName to return the right title.
             FeatureNameList = new string[MalcolmFeaturesList.TotalMalcolmFeaturesPage];

             FeatureNameList[0] = MalcolmUtil.GetResourceString("resStrFtTHXTruStudioPro");
             FeatureNameList[1] = MalcolmUtil.GetResourceString("resStrFtMicLineIn");
             FeatureNameList[2] = MalcolmUtil.GetResourceString("resStrFtScoutMode");
             // Slot 3 gets the headphones title on headset products and the speaker/headphone
             // title on all others.
             if (ProductInfo.IsHeadsetProduct() == true)
                 FeatureNameList[3] = MalcolmUtil.GetResourceString("resStrHeadphones");
             else
                 FeatureNameList[3] = MalcolmUtil.GetResourceString("resStrFtSpeakerHp");
             FeatureNameList[4] = MalcolmUtil.GetResourceString("resStrFtSpeaker");
             FeatureNameList[5] = MalcolmUtil.GetResourceString("resStrFtHeadphone");
             FeatureNameList[6] = MalcolmUtil.GetResourceString("resStrFtCinematic");
             FeatureNameList[7] = MalcolmUtil.GetResourceString("resStrFtMixer");
             FeatureNameList[8] = MalcolmUtil.GetResourceString("resStrFtEqualizer");
             FeatureNameList[9] = MalcolmUtil.GetResourceString("resStrFtKaraoke");
             FeatureNameList[10] = MalcolmUtil.GetResourceString("resStrFtJackSetup");
             FeatureNameList[11] = MalcolmUtil.GetResourceString("resStrFtEAXEffects");
             FeatureNameList[12] = MalcolmUtil.GetResourceString("resStrFtAdvance");
             FeatureNameList[13] = MalcolmUtil.GetResourceString("resStrFtSBUpgrade");
             FeatureNameList[14] = MalcolmUtil.GetResourceString("resStrFtSBGaming");
             
             // Reserverd Pages
             FeatureNameList[15] = "";
             FeatureNameList[16] = "";
             FeatureNameList[17] = "";
             FeatureNameList[18] = "";

             FeatureNameList[19] = MalcolmUtil.GetResourceString("resStrFtSBXEQ");
             FeatureNameList[20] = "";
             FeatureNameList[21] =  MalcolmUtil.GetResourceString("");
             FeatureNameList[22] =  MalcolmUtil.GetResourceString("");

             // Upper-casing runs after the whole table is filled, so it covers every slot,
             // including the empty reserved ones.
             if (AIsUpper == true) {
                for (int i = 0; i < FeatureNameList.Length; i++)
                    FeatureNameList[i] = FeatureNameList[i].ToUpper();
             }
        }

        /// <summary>
        /// Indexes directly by the enum's integer value. InitializeFeatureNameList must have run
        /// first, because the table is null until then.
        /// </summary>
        public static string GetFeatureName(MalcolmFeaturesID AID)
        {
            return FeatureNameList[(int)AID];
        }

        #endregion       
    }

    public class MalcolmFeaturesList : ObservableCollection<MalcolmFeaturesObject>
    {
        /// <summary>
        /// One fixed ID array per list type. Array order is display order, since an item's
        /// ListIndex is its position in the active array.
        /// </summary>
        private MalcolmFeaturesID[] PlaybackFeaturesIDList = {
                                                             MalcolmFeaturesID.SBXEqualizer
                                                         };

        private MalcolmFeaturesID[] RecordingFeaturesIDList = {
                                                             MalcolmFeaturesID.MicLineIn
                                                         };

        private MalcolmFeaturesID[] DeviceFeaturesIDList = {
                                                             MalcolmFeaturesID.SpeakerHeadphone,
                                                             MalcolmFeaturesID.Mixer,
                                                             MalcolmFeaturesID.AdvanceFeatures
                                                         };

        private MalcolmFeaturesID[] AllFeaturesIDList = {                                                               
                                                             MalcolmFeaturesID.Karaoke, 
                                                             MalcolmFeaturesID.THXTruStudioPro,
                                                             MalcolmFeaturesID.MicLineIn,
                                                             MalcolmFeaturesID.ScoutMode,
                                                             MalcolmFeaturesID.SpeakerHeadphone,
                                                             MalcolmFeaturesID.SpeakerModel,
                                                             MalcolmFeaturesID.Headphone,
                                                             MalcolmFeaturesID.Cinematic,                                                                                                                          
                                                             MalcolmFeaturesID.Mixer,
                                                             MalcolmFeaturesID.Equalizer,
                                                             MalcolmFeaturesID.JackSetup,
                                                             MalcolmFeaturesID.EAXReverb, 
                                                             MalcolmFeaturesID.AdvanceFeatures,
                                                             MalcolmFeaturesID.SBUpgradePage,                                                             
                                                             MalcolmFeaturesID.SBGamingPage
                                                         };

        private MalcolmFeaturesID[] U1FeaturesIDList = {}; // No Page in First Release

        /// <summary>
        /// Starts empty, so InitializeFeatures adds nothing until FeaturesListType has been set.
        /// </summary>
        private MalcolmFeaturesID[] CurrentFeaturesList = {};

        /// <summary>
        /// Timer state shared by ShowAllFeatures, HideAllFeatures and the tick handler. TimerBusy
        /// blocks overlapping runs, TimerToShowOrHide is true for showing, and TimerCurrentIndex
        /// walks through Items.
        /// </summary>
        private bool TimerBusy = false;
        private bool TimerToShowOrHide;
        private int TimerCurrentIndex;
        private DispatcherTimer ShowHideTimer;

        public MalcolmFeaturesList()
        {
            // Ticks every 50 ms once started, so revealing n items takes n + 1 ticks, for example
            // about 200 ms for three items.
            ShowHideTimer = new DispatcherTimer();
            ShowHideTimer.Tick += new EventHandler(ShowHideTimer_Tick);
            ShowHideTimer.Interval = TimeSpan.FromMilliseconds(50);
        }


        public event HideFeatureEventHandler OnShowFeature;
        public event HideFeatureEventHandler OnHideFeature;
        #region FeaturesList

        public MalcolmFeaturesID[] FeaturesList
        {
            get
            {
                return CurrentFeaturesList;
            }
        }

        public MalcolmFeaturesListType FeaturesListType
        {
            // Any unmatched value falls back to the full list. Changing the type leaves existing
            // items alone until InitializeFeatures or RefreshList runs.
            set
            {
                switch (value)
                {
                    case MalcolmFeaturesListType.AllFeaturesList:
                        CurrentFeaturesList = AllFeaturesIDList;
                        break;

                    case MalcolmFeaturesListType.PlaybackFeaturesList:
                        CurrentFeaturesList = PlaybackFeaturesIDList;
                        break;

                    case MalcolmFeaturesListType.RecordingFeaturesList:
                        CurrentFeaturesList = RecordingFeaturesIDList;
                        break;

                    case MalcolmFeaturesListType.DeviceFeaturesList:
                        CurrentFeaturesList = DeviceFeaturesIDList;
                        break;

                    default:
                        CurrentFeaturesList = AllFeaturesIDList;
                        break;
                }
            }
        }

        public void InitializeFeatures(Visibility AItemInitialVisibility)
        {
            // Rebuilds from scratch: every item is dropped, then one item is added per ID in the
            // active array that has a features page, in array order.
            this.ClearItems();

            for (int i = 0; i < CurrentFeaturesList.Length; i++) {
                MalcolmFeaturesID ID = CurrentFeaturesList[i];
                if (MalcolmUtil.HasFeaturesPage(ID)) {
                    this.Add(CreateMalcolmObject(ID, AItemInitialVisibility));
                }
            }
        }

        public void ClearAllFeatures()
        {
            this.ClearItems();
        }

        public void RefreshList(Visibility AItemInitialVisibility)
        { 
            // Updates in place rather than rebuilding. IDs whose page now exists are inserted at
            // their sorted position if absent, and IDs whose page is gone are removed, so
            // unchanged items keep their current visibility.
            for (int i = 0; i < CurrentFeaturesList.Length; i++) {
                MalcolmFeaturesID ID = CurrentFeaturesList[i];
                if (MalcolmUtil.HasFeaturesPage(ID)) {
                    AddMalcolmObject(ID, AItemInitialVisibility);
                }
                else
                    RemoveMalcolmObject(ID);
            }
        }

        public void HideAllFeatures()
        {
            // A call made while a show or hide run is in progress is ignored, not queued. Hiding
            // starts from the last item.
            if (TimerBusy == true)
                return;

            TimerBusy = true;
            TimerToShowOrHide = false;
            TimerCurrentIndex = this.Items.Count - 1;
            ShowHideTimer.Start();
        }

        public void ShowAllFeatures()
        {
            if (TimerBusy == true)
                return;

            TimerBusy = true;
            TimerToShowOrHide = true;
            // Starts at 0 because the tick handler increments before showing, so item 0 appears on
            // the first tick.
            TimerCurrentIndex = 0;
            ShowHideTimer.Start();
        }

        public void SetGroupSelected(bool ASelected)
        {
            // Applies one shared value to every current item; items added later keep their own
            // Collapsed default.
            Visibility LGroupSelectedVisibility = ASelected ? Visibility.Visible: Visibility.Collapsed;
            for (int i = 0; i < this.Items.Count; i++) {
                this.Items[i].GroupSelectedVisibility = LGroupSelectedVisibility;
            }
        }

        /// <summary>
        /// Computed once, when the class is first used, from the names in MalcolmFeaturesID; it
        /// sizes the title table.
        /// </summary>
        public static int TotalMalcolmFeaturesPage = System.Enum.GetNames(typeof(MalcolmFeaturesID)).Length;

        private void ShowHideTimer_Tick(object sender, System.EventArgs e)
        {
            if (TimerToShowOrHide == true)  // Show Item
            {
                // With 3 items, ticks 1 to 3 show items 0 to 2 and each raises
                // OnShowFeature(false). Tick 4 lifts the index to 4, above Count, so it stops the
                // timer, clears TimerBusy and raises OnShowFeature(true). With no items, the first
                // tick ends the run.
                TimerCurrentIndex++;
                if (TimerCurrentIndex > this.Items.Count) {
                    ShowHideTimer.Stop();
                    TimerBusy = false;
                    if (OnShowFeature != null)
                        OnShowFeature(this, true);
                    return;
                }
                else if (TimerCurrentIndex > 0) {
                    this.Items[TimerCurrentIndex - 1].FeatureVisibility = Visibility.Visible;
                }

                if (OnShowFeature != null)
                    OnShowFeature(this, false);
            }
            else  // Hide Item
            {
                // Collapses the current item before stepping back. With 3 items, ticks 1 to 3
                // collapse items 2, 1 and 0. The third tick drops the index to -1, stops the timer
                // and raises OnHideFeature(true) instead of false. With no items the index starts
                // at -1, so the first tick only ends the run.
                if (TimerCurrentIndex >= 0)
                    this.Items[TimerCurrentIndex].FeatureVisibility = Visibility.Collapsed;

                TimerCurrentIndex--;
                if (TimerCurrentIndex < 0) {
                    ShowHideTimer.Stop();
                    TimerBusy = false;
                    if (OnHideFeature != null)
                        OnHideFeature(this, true);
                    return;
                }

                if (OnHideFeature != null)
                    OnHideFeature(this, false);
            }
        }

        private void RemoveMalcolmObject(MalcolmFeaturesID AID)
        {
            // Removes only the first item with a matching ID; if none matches, nothing changes.
            for (int i = 0; i < this.Items.Count; i++) {
                if (this.Items[i].ID == AID) {
                    this.RemoveAt(i);
                    break;
                }
            }
        }

        private void AddMalcolmObject(MalcolmFeaturesID AID, Visibility AInitialVisibility)
        {
            // Relies on Items being sorted by ListIndex. The scan stops at the first item with a
            // larger ListIndex, so an existing item with the same ID is met before that point. For
            // example, items at ListIndex 0, 2 and 5 and a new ID at 3 give InsertIndex 2; with no
            // larger item, the new one goes at the end.
            bool HasExist = false;
            int InsertIndex = this.Items.Count;

            int ListIndex = GetFeaturesListIndex(AID);
            for (int i = 0; i < this.Items.Count; i++) {
                if (this.Items[i].ID == AID) {
                    HasExist = true;
                    break;
                }
                else if (this.Items[i].ListIndex > ListIndex) {
                    InsertIndex = i;
                    break;
                }
            }

            if (HasExist == false) {
                this.Insert(InsertIndex, CreateMalcolmObject(AID, AInitialVisibility));
            }       
        }

        private MalcolmFeaturesObject CreateMalcolmObject(MalcolmFeaturesID AID, Visibility AInitialVisibility)
        {
            // The title comes from the static name table, and ListIndex is the ID's position in
            // the active array, or -1 if the ID is not in it.
            string title = MalcolmFeaturesNameList.GetFeatureName(AID);
            
            return new MalcolmFeaturesObject(AID, GetFeaturesListIndex(AID), title, AInitialVisibility);
        }

        private int GetFeaturesListIndex(MalcolmFeaturesID AID)
        {
            // Linear search over the active array; returns -1 when the ID isn't found.
            for (int i = 0; i <  CurrentFeaturesList.Length; i++) {
                if (CurrentFeaturesList[i] == AID)
                    return i;
            }
            return -1;
        }

        #endregion
    }
}
