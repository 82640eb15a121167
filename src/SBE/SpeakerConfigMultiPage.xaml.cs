/*
 * Hosts three child speaker pages in one grid, switched by toggle buttons. Each child page is
 * created on its first selection, placed in a Frame and kept for reuse. ResetPage, UpdateFeature
 * and UnloadPage go to every created page, with the update-now flag passed only to the page on
 * view. Before a switch the visible page is stopped and, when leaving the Speaker page, its
 * speaker graphic offset is saved so the calibrator or polarity page can line up with it.
 * Endpoint-change notifications are relayed to whichever pages exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for SpeakerConfigMultiPage.xaml
    /// </summary>
    public partial class SpeakerConfigMultiPage : MalcolmPage
    {
        private MalcolmControl MalCtrl = null; // must be set by the constructing method
        private CTAudioLibrary AudioLibrary = null;
        /// <summary>
        /// One delegate instance shared by all three child pages.
        /// </summary>
        private SpeakerTestingFunction SpeakerTestingStateChanged;
        /// <summary>
        /// Public so the owner can invoke it; it relays the change to every created child page.
        /// </summary>
        public ActivePlaybackEndpointChangedNotify HandleActivePlaybackEndpointChanged;

        /// <summary>
        /// Indexed by SpeakerConfigPageIndex; a null slot means that page was never selected.
        /// </summary>
        private MalcolmPage[] SpeakerPageList = new MalcolmPage[3];
        /// <summary>
        /// Three frames made in the constructor, each given its page on first use.
        /// </summary>
        private Frame[] MalcolmFramePageList = null;
        private Frame CurrentFrame = null;
        /// <summary>
        /// Meaningful only once CurrentFrame is set; before that it holds the default Speaker (0).
        /// </summary>
        private SpeakerConfigPageIndex CurrentIndex;
        /// <summary>
        /// Stays 0 until the Speaker page is first left.
        /// </summary>
        private double SpeakerCtrlOffsetY = 0;

        enum SpeakerConfigPageIndex
        {
            Speaker = 0,
            SpeakerCalibrator = 1,
            SpeakerPolarityTest = 2,
        };
        /// Constructor
        public SpeakerConfigMultiPage(MalcolmControl ACtrl, CTAudioLibrary AudioLib, PauseProfileUpdateHandler APauseProfileUpdate)
        {
            InitializeComponent();

            MalCtrl = ACtrl;
            AudioLibrary = AudioLib;
            // the child pages pause the profile update while a speaker test runs
            SpeakerTestingStateChanged = new SpeakerTestingFunction(APauseProfileUpdate);
            HandleActivePlaybackEndpointChanged = new ActivePlaybackEndpointChangedNotify(OnActivePlaybackEndpointChanged);

            MalcolmFramePageList = new Frame[] { new Frame(), new Frame(), new Frame() };
        }

        /// This method is called by mainform
        public override void ResetPage(bool AUpdateNow)
        {
            // Every created page resets, but only the one on view updates now; e.g. with the
            // calibrator shown, only TabIndex 1 receives AUpdateNow true.
            for (int TabIndex = 0; TabIndex < SpeakerPageList.Length; ++TabIndex)
            {
                if (SpeakerPageList[TabIndex] != null)
                    SpeakerPageList[TabIndex].ResetPage(AUpdateNow && (int)CurrentIndex == TabIndex);
            }
        }

        /// This method is called by mainform
        public override void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, bool AUpdateNow)
        {
            for (int TabIndex = 0; TabIndex < SpeakerPageList.Length; ++TabIndex)
            {
                if (SpeakerPageList[TabIndex] != null)
                    SpeakerPageList[TabIndex].UpdateFeature(AGroupID, AID, AUpdateNow && (int)CurrentIndex == TabIndex);
            }
        }

        /// This method is called by mainform
        public override void StopActivities()
        {
            // A null CurrentFrame means no page has been shown yet, so there is nothing to stop.
            if (CurrentFrame != null)
                SpeakerPageList[(int)CurrentIndex].StopActivities();
        }

        /// This method is called by mainform
        public override void UnloadPage()
        {
            for (int TabIndex = 0; TabIndex < SpeakerPageList.Length; ++TabIndex)
            {
                if (SpeakerPageList[TabIndex] != null)
                    SpeakerPageList[TabIndex].UnloadPage();
            }
        }

        private void OnActivePlaybackEndpointChanged()
        {
            // The as casts give null for empty slots, so pages never created are skipped.
            SpeakerPage SpkPage = SpeakerPageList[(int)SpeakerConfigPageIndex.Speaker] as SpeakerPage;
            SpeakerCalibratorPage CalibratorPage = SpeakerPageList[(int)SpeakerConfigPageIndex.SpeakerCalibrator] as SpeakerCalibratorPage;
            SpeakerPolarityTestPage PolarityTestPage = SpeakerPageList[(int)SpeakerConfigPageIndex.SpeakerPolarityTest] as SpeakerPolarityTestPage;
            if (SpkPage != null) SpkPage.HandleActivePlaybackEndpointChanged();
            if (CalibratorPage != null) CalibratorPage.HandleActivePlaybackEndpointChanged();
            if (PolarityTestPage != null) PolarityTestPage.HandleActivePlaybackEndpointChanged();
        }

        /// When the page is loaded, show the speaker page first
        private void SpeakerConfigMultiPg_Loaded(object sender, RoutedEventArgs e)
        {
            // Checking the button raises its Checked handler, which selects the Speaker page; a
            // later Loaded keeps the page already shown.
            if (CurrentFrame == null)
                btnSpeaker.IsChecked = true;
        }

        /// Load specified page into the view, its speaker graphic lined up with the speaker page's
        private void SelectMalcolmPage(SpeakerConfigPageIndex AIndex)
        {
            // The outgoing page is stopped before anything about the view changes.
            StopActivities();
            // The offset is refreshed only when leaving the Speaker page; going between calibrator
            // and polarity reuses the last saved value.
            if (CurrentFrame != null && CurrentIndex == SpeakerConfigPageIndex.Speaker)
                SpeakerCtrlOffsetY = ((SpeakerPage)SpeakerPageList[(int)CurrentIndex]).GetSpeakerCtrlOffsetY();

            // Clearing first keeps exactly one frame in the grid.
            gridPage.Children.Clear();
            CurrentFrame = GetMalcolmFramePage(AIndex);
            CurrentIndex = AIndex;
            // The offset is pushed after GetMalcolmFramePage, so a page created on this call
            // receives it too.
            if (AIndex == SpeakerConfigPageIndex.SpeakerCalibrator)
                ((SpeakerCalibratorPage)SpeakerPageList[(int)AIndex]).SetSpeakerCtrlOffsetY(SpeakerCtrlOffsetY);
            else if (AIndex == SpeakerConfigPageIndex.SpeakerPolarityTest)
                ((SpeakerPolarityTestPage)SpeakerPageList[(int)AIndex]).SetSpeakerCtrlOffsetY(SpeakerCtrlOffsetY);
            gridPage.Children.Add(CurrentFrame);
        }

        /// Creates and preserves the page frames
        private Frame GetMalcolmFramePage(SpeakerConfigPageIndex APageIndex)
        {
            // Each page is built once; later selections return the same frame, so a page's state
            // survives switching.
            if (SpeakerPageList[(int)APageIndex] == null)
            {
                switch (APageIndex)
                {
                    case SpeakerConfigPageIndex.Speaker:
                        SpeakerPageList[(int)APageIndex] = new SpeakerPage(MalCtrl, AudioLibrary, SpeakerTestingStateChanged);
                        break;
                    case SpeakerConfigPageIndex.SpeakerCalibrator:
                        SpeakerPageList[(int)APageIndex] = new SpeakerCalibratorPage(MalCtrl, AudioLibrary, SpeakerTestingStateChanged);
                        break;
                    case SpeakerConfigPageIndex.SpeakerPolarityTest:
                        SpeakerPageList[(int)APageIndex] = new SpeakerPolarityTestPage(MalCtrl, AudioLibrary, SpeakerTestingStateChanged);
                        break;
                }
                MalcolmFramePageList[(int)APageIndex].Content = SpeakerPageList[(int)APageIndex];
            }
            return MalcolmFramePageList[(int)APageIndex];
        }

        //------------------------------------------------------------------------- page selection event
        private void btnSpeakerConfigPage_Checked(object sender, RoutedEventArgs e)
        {
            // Any sender other than these two buttons, btnSpeaker included, selects the Speaker
            // page.
            if (sender == btnSpeakerCalibrator)
                SelectMalcolmPage(SpeakerConfigPageIndex.SpeakerCalibrator);
            else if (sender == btnSpeakerPolarityTest)
                SelectMalcolmPage(SpeakerConfigPageIndex.SpeakerPolarityTest);
            else
                SelectMalcolmPage(SpeakerConfigPageIndex.Speaker);
        }
    }
}
