using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Navigation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using CTSoundCore;
using MalLgcyLib = MalcolmLegacy.MalcolmLegacyLibrary;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Value name for the startup flag. It is read from the current-user key first and from the
        /// machine key as a fallback, and it is written to the current-user key only; "1" means do
        /// not run at startup and "0" means run.
        /// </summary>
        private const string RegKeyDoNotRunAtStartup = "DoNotRunAtStartup";

        /// <summary>
        /// Set to true at the start of InitializeDevice and to false by ResetDeviceInfo. ShowApp
        /// reads it to choose between a full device initialization and a plain request to get
        /// device control permission back.
        /// </summary>
        private bool HasInitialized = false;
        /// <summary>
        /// Handle captured in Window_Loaded and used to find the monitor that hosts the window;
        /// mainWindowSrc supplies the owner handle passed to the language selector and the about
        /// box.
        /// </summary>
        private IntPtr mainWindowPtr;
        private HwndSource mainWindowSrc;
        /// <summary>
        /// Theme dictionary currently merged into the application resources. LoadTheme compares its
        /// Source with the requested URI to skip a reload and removes it from the merged
        /// dictionaries when a new theme replaces it.
        /// </summary>
        private ResourceDictionary CurrentSkin = null;

        /// <summary>
        /// Created in Window_Loaded and shared with MalcolmUtil, the profile managers and every
        /// feature page, so it must exist before any of them is built.
        /// </summary>
        private MalcolmControl MalcolmCtrl;
        // For products with application profiles
        private MalcolmProfile ProfileMgr = null;
        // For products with hardware profiles
        private MalcolmHWProfile SpkHWProfileMgr = null;
        /// <summary>
        /// Window_Loaded creates either HybridProfileMgr or this speaker and microphone pair, never
        /// both, so code that touches them checks for null.
        /// </summary>
        private MalcolmHWProfile MicHWProfileMgr = null;
        // For products with hybrid profiles
        private MalcolmHybridProfile HybridProfileMgr = null;

        // Features List
        private MalcolmFeaturesList MalcolmFtList = null;
        /// <summary>
        /// The three split lists are filled only in UI generation 2, from the
        /// MalPlaybackFeatureList, MalRecordingFeatureList and MalDeviceFeatureList resources,
        /// while MalcolmFtList is the single list used by the other generations; the null checks
        /// throughout let the same code serve both layouts.
        /// </summary>
        private MalcolmFeaturesList MalcolmSpkFtList = null;
        private MalcolmFeaturesList MalcolmMicFtList = null;
        private MalcolmFeaturesList MalcolmDeviceFtList = null;
        /// <summary>
        /// Holds the speaker and microphone settings buttons, added only in generation 2; in other
        /// layouts it stays empty, so every loop over it does nothing there.
        /// </summary>
        private List<CTProfileButton> MalcolmMainButtonList = new List<CTProfileButton>();

        /// <summary>
        /// Signature used to queue master volume notifications onto the dispatcher through
        /// BeginInvoke.
        /// </summary>
        private delegate void AudioLibMasterVolumeCallbackFunction(double AVolume, bool AMute);
        private CTAudioLibrary CTAudLib;
        private EncoderManager EncoderMgr;

        /// <summary>
        /// Pages indexed by (int)MalcolmFeaturesID and sized to TotalMalcolmFeaturesPage; an entry
        /// stays null until GetMalcolmPage is called with ANullable false for an ID it knows how to
        /// build.
        /// </summary>
        private Page[] MalcolmPageList;
        /// <summary>
        /// Signature used to queue MalcolmControl callbacks onto the dispatcher; its parameters
        /// match HandleMalcolmCallback.
        /// </summary>
        public delegate void MalcolmCallbackFunction(_etEventMask AEventMask, MalcolmControlID AID, uint AParam, string AEndpointID);
        /// <summary>
        /// Feature list box whose selection currently drives the page; when the user picks from
        /// another list box, the old one's selection is cleared so only one list shows a selected
        /// item.
        /// </summary>
        private ListBox CurrentSelectedListBox = null;
        private CTProfileButton CurrentMainButton = null;
        /// <summary>
        /// ID of the page that the frame shows or is about to show. It also indexes MalcolmPageList
        /// and decides which page is told to update immediately during resets and parameter
        /// changes.
        /// </summary>
        private MalcolmFeaturesID CurrentPageID = MalcolmFeaturesID.THXTruStudioPro;
        /// <summary>
        /// When true, AnimateToMalcomPage switches pages through storyboards; IsPageAnimating is
        /// set while the hide storyboard runs, so FrameContentRendered starts the zoom-fade only
        /// for a navigation that an animation began.
        /// </summary>
        private bool IsPageAnimated = true;
        private bool IsPageAnimating = false;

        /// <summary>
        /// When false, Window_Closing hides the window and cancels the close. Window_Loaded sets it
        /// from the ini setting, and AppExit forces it to true for a real exit.
        /// </summary>
        private bool CanCloseApp = true;
        /// <summary>
        /// DelayDeviceInit marks a device change that arrived while the window was minimized or
        /// hidden; OnWindowStateChanged and ShowApp run it later. ForceInitDevice makes the next
        /// TryInitializeDevice call that checks it rebind even when the endpoints are unchanged,
        /// and that call clears it.
        /// </summary>
        private bool DelayDeviceInit = false;
        private bool ForceInitDevice = false;

        /// <summary>
        /// Monitor bookkeeping: the bounds and device name of the monitor that hosts the window,
        /// compared on display changes and window moves to tell whether the window landed on
        /// another monitor or the monitor shrank.
        /// </summary>
        private System.Drawing.Rectangle ScreenRect;
        private bool ScreenDeviceChanged = false;
        private int ScreenCount = 1;

        // Detect adding/removing of devices
        private string ScreenDeviceName = "";

        /// <summary>
        /// Recorded while the window is hidden so that ShowApp can run its minimize-then-restore
        /// sequence. PowerModeResumeTime lets device notifications within 30 seconds of a resume
        /// choose the longer timer delay.
        /// </summary>
        private bool PowerModeResumeWhenInSystray = false;
        private bool DisplaySettingsHasChanged = false;
        private DateTime PowerModeResumeTime = DateTime.MinValue;
        /// <summary>
        /// One-shot timer, because its Tick stops it, that delays reinitialization for card
        /// products and U3B20 devices. Each qualifying notification stops and restarts it, so a
        /// burst of events leads to a single initialization after the last one.
        /// </summary>
        private DispatcherTimer DeviceTimer;

        /// <summary>
        /// True only until the first activation, so the software update check in winMain_Activated
        /// runs once per session.
        /// </summary>
        private bool CheckSoftwareUpdate = true;
        /// <summary>
        /// Set while code writes values into the volume sliders, so sldrMasterVolume_ValueChanged
        /// does not send those values back to the system volume.
        /// </summary>
        private bool bUpdateUI = false;
        /// <summary>
        /// Set while PromptToSelectDevice has a prompt open. It stops a nested prompt, and it makes
        /// ShowApp only activate the window instead of starting device work.
        /// </summary>
        private bool bWaitingForUserResponse = false;
        private bool bIsBTAudioDevice = false;
        /// <summary>
        /// Callback delegates are kept in fields, so the same instances that are registered with
        /// CTAudioLibrary or handed to pages stay reachable for as long as the window exists.
        /// </summary>
        public AudioLibDeviceNotifyCallbackHandle AudLibDeviceNotifyCallback;
        private AudioLibMasterVolumeCallbackHandle AudLibMasterVolumeCallback;
        private RecordingEndpointChangedNotify RecordingEndpointChangedProc;
        /// <summary>
        /// Multicast delegate that the speaker, speaker model and headphone pages subscribe to when
        /// GetMalcolmPage creates them; BroadcastActivePlaybackEndpointChanged invokes it.
        /// </summary>
        private ActivePlaybackEndpointChangedNotify ActivePlaybackEndpointChanged;
        /// <summary>
        /// Meaningful only while bIsBTAudioDevice is true; InitializeDevice sets it from
        /// MalcolmCtrl.CheckBluetoothConnectedToCorrectDevice.
        /// </summary>
        private bool bIsBTAudioDeviceConnected = false;
        /// <summary>
        /// Named auto-reset event created in Window_Loaded. HandleMalcolmCallback waits on it
        /// before handling a generic callback and sets it again in a finally block, so the handling
        /// of those callbacks does not overlap.
        /// </summary>
        private IntPtr MalCallbackObjectHandle = IntPtr.Zero;

        /// <summary>
        /// Product ID of the connected Bluetooth device, or 0 when none is connected. The two
        /// message IDs are compared in WndProc; the profile-switch ID is registered again for each
        /// hardware ID during InitializeDevice.
        /// </summary>
        private uint nBTAudioProductID = 0;
        private int nCTWinMsg_HostAudioProfileSwitched;
        private int nCTWinMsg_SetupWizard;
        /// <summary>
        /// Timeout value that makes WaitForSingleObject wait with no time limit.
        /// </summary>
        private const uint INFINITE = 0xFFFFFFFF;

        /// <summary>
        /// RegisterWindowMessage returns the same message ID for the same string in every process,
        /// which lets other programs post these named messages to this window.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int RegisterWindowMessage(string message);

        /// <summary>
        /// Blocks the calling thread until the handle is signalled or the timeout expires; it is
        /// used with MalCallbackObjectHandle and INFINITE.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, ExactSpelling = true)]
        internal static extern uint WaitForSingleObject
            (IntPtr handle, uint milliseconds);

        // Import the CreateEvent function from the Windows API.
        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        // Import the SetEvent function from the Windows API.
        [DllImport("kernel32.dll")]
        private static extern bool SetEvent(IntPtr hEvent);

        // Import the ResetEvent function from the Windows API.
        [DllImport("kernel32.dll")]
        private static extern bool ResetEvent(IntPtr hEvent);

        /// <summary>
        /// Window_Loaded creates at most one of these, depending on the product ID: aplEightPage
        /// for Apollo8 and MiniSelectionPage for Apollo18. Both stay null for other products.
        /// </summary>
        public MiniviewSelectionPage MiniSelectionPage;
        public ApolloEightPage aplEightPage;

        /// <summary>
        /// Registers the close command, the static power and display handlers and the device timer.
        /// Window_Closed removes the static SystemEvents handlers, which would otherwise keep the
        /// window referenced; device work starts later in Window_Loaded and
        /// winMain_ContentRendered.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, args) => Close()));
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);

            DeviceTimer = new DispatcherTimer();
            DeviceTimer.Tick += new EventHandler(DeviceTimer_Tick);
            // Default delay of 2 seconds. HandleAudLibDeviceNotifyCallback sets the interval again
            // before each start.
            DeviceTimer.Interval = new TimeSpan(0, 0, 2);
        }

        #region Theme Manager

        /// <summary>
        /// Falls back to the product's default theme. If even that cannot load, it reports the
        /// missing component and shuts the application down, so later code can rely on a theme
        /// being loaded.
        /// </summary>
        private void LoadDefaultTheme()
        {
            if (!LoadTheme(ProductInfo.GetDefaultTheme()))
            {
                // Missing theme component
                MessageBox.Show(MalcolmUtil.GetResourceString("resStrErrMissingComp"), App.AppTitle);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Builds the theme URI, does nothing when that theme is already current, and swaps
        /// dictionaries only when the matching SBT&lt;name&gt;.dll exists in the base directory. It
        /// returns whether any skin is current, so a missing DLL still yields true while an earlier
        /// theme is loaded: LoadTheme("X") with no SBTX.dll keeps the old skin and returns true.
        /// </summary>
        private bool LoadTheme(String AThemeName)
        {
            Uri URI;
            // In theme-test mode a custom XAML file from the application folder is used for every
            // theme name; otherwise the name selects a relative Theme/Theme<name>.xaml resource.
            if (MalcolmUtil.IsThemeTest())
            {
                String tempurl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Skins\\\\ThemeCustom.xaml");
                URI = new Uri(tempurl, UriKind.Absolute);
            }
            else
            {
                String url = "Theme/Theme" + AThemeName + ".xaml";
                URI = new Uri(url, UriKind.Relative);
            }

            if (CurrentSkin != null)
            {
                if (CurrentSkin.Source == URI)
                    return true;
            }

            string ThemeDLLName = "SBT" + AThemeName + ".dll";
            ThemeDLLName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ThemeDLLName);
            // The theme DLL's presence on disk decides whether the theme is loaded; the dictionary
            // itself comes from the URI built above.
            if (File.Exists(ThemeDLLName))
            {
                ResourceDictionary newSkin = new ResourceDictionary();
                newSkin.Source = URI;
                if (newSkin != null)
                {
                    // Get current Resource Dictionary
                    Collection<ResourceDictionary> dics = Application.Current.Resources.MergedDictionaries;
                    // Add new Dictionary
                    dics.Add(newSkin);
                    // Remove old Dictionary
                    dics.Remove(CurrentSkin);
                    // The new dictionary is added before the old one is removed, so keys defined
                    // in both themes stay resolvable during the swap.
                    CurrentSkin = newSkin;
                }
            }

            return CurrentSkin != null;
        }

        #endregion

        /// <summary>
        /// On resume, it asks for device control permission again right away if the window is
        /// visible, or it flags the resume for ShowApp if the window sits in the tray. The resume
        /// time is stored either way for the 30-second check in the device notification handler. On
        /// suspend, all media players are paused.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Resume)
            {
                PowerModeResumeTime = DateTime.Now;
                if (IsVisible)
                {
                    UpdateDeviceControlPermissionState(true);
                    Util.PrintDebug("Power mode resume when visible");
                }
                else
                {
                    PowerModeResumeWhenInSystray = true;
                    Util.PrintDebug("Power mode resume when in systray");
                }
            }
            else if (e.Mode == PowerModes.Suspend)
            {
                CTSingleMediaPlayerMgr.PauseAllCTMediaPlayers();
            }
        }

        /// <summary>
        /// Handles monitor changes. When the window is visible, it checks whether the window's
        /// monitor changed, either here or through an earlier Window_LocationChanged, and then
        /// cycles the window state. When the window is hidden, it only sets a flag that ShowApp
        /// handles.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            ScreenCount = System.Windows.Forms.Screen.AllScreens.Length;

            if (IsVisible)
            {
                bool ScreenSizeChanged = false;
                // A change already flagged by Window_LocationChanged skips the re-check here and
                // is handled directly below.
                if (!ScreenDeviceChanged)
                {
                    IntPtr hWnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                    System.Windows.Forms.Screen AppForm = System.Windows.Forms.Screen.FromHandle(hWnd);
                    if (AppForm.DeviceName != ScreenDeviceName)
                    {
                        ScreenDeviceChanged = true;
                        ScreenDeviceName = AppForm.DeviceName;
                    }

                    // Only a shrinking monitor counts: stored bounds of 1920x1080 against new
                    // bounds of 1280x720 set the flag, while a larger monitor does not.
                    if (ScreenRect.Width > AppForm.Bounds.Width || ScreenRect.Height > AppForm.Bounds.Height)
                    {
                        ScreenSizeChanged = true;
                    }
                    ScreenRect = AppForm.Bounds;
                }

                if (ScreenDeviceChanged)
                {
                    Util.PrintDebug("ScreenDeviceChanged: " + ScreenDeviceChanged.ToString());
                    Util.PrintDebug("ScreenSizeChanged: " + ScreenSizeChanged.ToString());

                    ScreenDeviceChanged = false;
                    ScreenSizeChanged = false;

                    // Cycling through Minimized back to Normal makes the window show again on its
                    // current monitor; a window the user has minimized is left alone.
                    if (WindowState != WindowState.Minimized)
                    {
                        WindowState = WindowState.Minimized;
                        WindowState = WindowState.Normal;
                    }
                }
            }
            else
            {
                Util.PrintDebug("Display settings has changed");
                DisplaySettingsHasChanged = true;
            }
        }

        /// <summary>
        /// Adds WndProc to the window's message hook and registers the setup wizard message; if the
        /// window has no HwndSource, neither happens.
        /// </summary>
        private void RegisterMainApplicationWindow(Window window)
        {
            HwndSource source = PresentationSource.FromVisual(window) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
                nCTWinMsg_SetupWizard = RegisterWindowMessage("CTWINMSG_SetupWizard");
            }
        }

        /// <summary>
        /// Handles the two registered messages and returns zero with handled left false for every
        /// message, so other hooks still see it. On a profile switch it waits 500 ms on the UI
        /// thread and then notifies the profile page only if it already exists, since the nullable
        /// lookup does not create it.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            if (msg == nCTWinMsg_HostAudioProfileSwitched)
            {
                // Wait DSP Sync
                Thread.Sleep(500);
                Util.PrintDebug("Profile change");
                Page ProfilePage = GetMalcolmPage(MalcolmFeaturesID.Profile, true);
                if (ProfilePage != null)
                {
                    (ProfilePage as ProfilePage).OnProfileChange();
                }
            }
            else if (msg == nCTWinMsg_SetupWizard)
            {
                if (ProductInfo.IsUseSetupWizard())
                {
                    // A wParam of 0 hides and disables the window while the wizard runs; any other
                    // value restores it.
                    if ((int)wParam == 0)
                    {
                        winMain.Visibility = Visibility.Hidden;
                        winMain.IsEnabled = false;
                    }
                    else
                    {
                        winMain.IsEnabled = true;
                        winMain.Visibility = Visibility.Visible;
                        // Setting Topmost to true and then false brings the window to the front
                        // without leaving it always on top.
                        winMain.Topmost = true;
                        winMain.Topmost = false;
                    }
                }
            }

            return IntPtr.Zero;
        }

        #region Windows Event Handlers

        /// <summary>
        /// Teardown order: remove the static event handlers, unload every created page, close the
        /// media player window, unregister the encoder callback, shut down the audio library, and
        /// finally give up device control permission and clear the bound endpoints.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);

            UnloadAllPages();
            CTSingleMediaPlayerMgr.CloseCTMediaPlayerWindow();
            EncoderMgr.UnregisterEncoderChangeCallback();

            if (CTAudLib != null)
                CTAudLib.ShutDown();
            if (MalcolmCtrl != null)
            {
                if (MalcolmCtrl.GetDeviceControlPermitted())
                    MalcolmCtrl.SetDeviceControlPermissionState(false);
                MalcolmCtrl.ClearAllEndpoints();
            }
        }

        /// <summary>
        /// When closing is not allowed, it stops page activity and media playback, hides the window
        /// and cancels the close, so the application keeps running. If any of those steps throws,
        /// Cancel is not set and the window closes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!CanCloseApp)
            {
                try
                {
                    StopCurrentPageActivities();
                    CTSingleMediaPlayerMgr.StopAllCTMediaPlayers();
                    Hide();

                    e.Cancel = true;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Main setup sequence. MalcolmCtrl is created before MalcolmUtil, the profile managers and
        /// the pages that take it; CTAudLib is created before UpdateMasterVolumeControls and
        /// MalcolmProfile use it. The method ends with ResetDeviceInfo, so no device is bound until
        /// winMain_ContentRendered calls TryInitializeDevice.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MalcolmUtil.SetInternalTest();
            MalcolmUtil.SetThemeTest();
            WindowUtil.SetPagePosition(MainFrame.TranslatePoint(new Point(0, 0), this));
            ProductInfo.SetApplicationVariables();
            DefineUIGeneration();

            // The window handle exists at Loaded time; it is needed below to find the monitor and
            // later to own native dialogs.
            mainWindowPtr = new WindowInteropHelper(this).Handle;
            mainWindowSrc = HwndSource.FromHwnd(mainWindowPtr);

            // Update title bar
            this.Title = App.AppTitle;
            if (ProductInfo.ShowApplicationLogo())
            {
                imgLogo.Style = MalcolmUtil.GetResourceStyle(ProductInfo.GetAppTitleLogoStyleName());
                imgLogo.Visibility = Visibility.Visible;
            }
            else
                imgLogo.Visibility = Visibility.Hidden;

            txtblkBTErrorMessage.Visibility = Visibility.Hidden;
            txtblkErrorMessage.Visibility = Visibility.Hidden;
            btnToggleView.Visibility = (ProductInfo.CanToggleToMiniView()) ? (Visibility.Visible) : (Visibility.Collapsed);
            gridSpeakerHPToggle.Visibility = Visibility.Hidden;

            // Initialize Malcolm Control
            MalcolmCtrl = new MalcolmControl();
            // The callback is subscribed before the control is shared, so events raised after that
            // point reach OnMalcolmCallback and are queued onto the dispatcher.
            MalcolmCtrl.MalcolmCallback += new MalcolmCallbackHandler(OnMalcolmCallback);
            MalcolmUtil.SetMalcolmControl(MalcolmCtrl);

            // Initialize CTAudioLibrary
            AudLibMasterVolumeCallback = new AudioLibMasterVolumeCallbackHandle(OnAudLibMasterVolumeCallback);
            AudLibDeviceNotifyCallback = new AudioLibDeviceNotifyCallbackHandle(OnAudLibDeviceNotifyCallback);
            RecordingEndpointChangedProc = new RecordingEndpointChangedNotify(OnRecordingEndpointChangedNotify);
            CTAudLib = new CTAudioLibrary();
            CTAudLib.RegisterDeviceNotifyCallback(AudLibDeviceNotifyCallback);
            // The volume controls show only when the product supports the system master volume and
            // the callback registration succeeds; because of short-circuit evaluation, the
            // registration is not attempted for unsupported products.
            if (ProductInfo.SupportWindowsMasterVolumeControl() && CTAudLib.RegisterPlaybackMasterVolumeCallback(AudLibMasterVolumeCallback))
                UpdateMasterVolumeControls(true);
            else
                UpdateMasterVolumeControls(false);

            btnResources.Visibility = (ProductInfo.ShowResourceButton()) ? (Visibility.Visible) : (Visibility.Collapsed);
            btnLinkFB.Visibility = (ProductInfo.ShowFacebookButton()) ? (Visibility.Visible) : (Visibility.Collapsed);
            btnLinkSB.Visibility = (ProductInfo.ShowSoundBlasterButton()) ? (Visibility.Visible) : (Visibility.Collapsed);

            EncoderMgr = new EncoderManager();

            // Initialize HW Profile Manager
            if (ProductInfo.SupportHybridProfile())
            {
                HybridProfileMgr = new MalcolmHybridProfile();
                HybridProfileMgr.MalcolmHybridProfileStatusChanged += new MalcolmHybridProfileStatusChangedEventHandler(OnMalcolmHybridProfileStatusChanged);
            }
            else
            {
                SpkHWProfileMgr = new MalcolmHWProfile();
                SpkHWProfileMgr.MalcolmHWProfileStatusChanged += new MalcolmHWProfileStatusChangedEventHandler(OnMalcolmHWProfileStatusChanged);
                MicHWProfileMgr = new MalcolmHWProfile();
                MicHWProfileMgr.MalcolmHWProfileStatusChanged += new MalcolmHWProfileStatusChangedEventHandler(OnMalcolmHWProfileStatusChanged);
            }

            // Generation 2 uses the split feature lists and starts on the product page or the
            // speaker profile page. Other generations use a single list that starts on the THX
            // page and may create an application profile manager.
            if (ProductInfo.IsUIGeneration2())
            {
                // Initialize Malcolm Main Button List
                InitializeMalcolmMainButtonList();

                // Initialize Malcolm Feature List
                MalcolmSpkFtList = ((Application.Current.Resources["MalPlaybackFeatureList"] as ObjectDataProvider).Data) as MalcolmFeaturesList;
                MalcolmSpkFtList.FeaturesListType = MalcolmFeaturesListType.PlaybackFeaturesList;
                MalcolmSpkFtList.OnHideFeature += new HideFeatureEventHandler(HandleHideFeatureEvent);
                MalcolmSpkFtList.OnShowFeature += new HideFeatureEventHandler(HandleShowFeatureEvent);
                MalcolmMicFtList = ((Application.Current.Resources["MalRecordingFeatureList"] as ObjectDataProvider).Data) as MalcolmFeaturesList;
                MalcolmMicFtList.FeaturesListType = MalcolmFeaturesListType.RecordingFeaturesList;
                MalcolmMicFtList.OnHideFeature += new HideFeatureEventHandler(HandleHideFeatureEvent);
                MalcolmMicFtList.OnShowFeature += new HideFeatureEventHandler(HandleShowFeatureEvent);
                MalcolmDeviceFtList = ((Application.Current.Resources["MalDeviceFeatureList"] as ObjectDataProvider).Data) as MalcolmFeaturesList;
                MalcolmDeviceFtList.FeaturesListType = MalcolmFeaturesListType.DeviceFeaturesList;

                if (ProductInfo.ShowProductPage())
                    CurrentPageID = MalcolmFeaturesID.ProductPage;
                else
                    CurrentPageID = MalcolmFeaturesID.HWSpkProfile;
            }
            else
            {
                CurrentPageID = MalcolmFeaturesID.THXTruStudioPro;
                // The application-profile and hybrid-profile cases both create the same
                // MalcolmProfile; when neither applies, the profile button and its frame are
                // hidden.
                if (ProductInfo.SupportAppProfile())
                {
                    ProfileMgr = new MalcolmProfile(MalcolmCtrl, CTAudLib, EncoderMgr);
                    ProfileMgr.MalcolmProfileStatusChanged += new MalcolmProfileStatusChangedEventHandler<MalcolmProfileStatusID>(OnMalcolmProfileStatusChanged);
                }
                else if (ProductInfo.SupportHybridProfile())
                {
                    ProfileMgr = new MalcolmProfile(MalcolmCtrl, CTAudLib, EncoderMgr);
                    ProfileMgr.MalcolmProfileStatusChanged += new MalcolmProfileStatusChangedEventHandler<MalcolmProfileStatusID>(OnMalcolmProfileStatusChanged);
                }
                else
                {
                    ShowProfileSelection(false);
                }

                MalcolmFtList = ((Application.Current.Resources["MalFeatureList"] as ObjectDataProvider).Data) as MalcolmFeaturesList;
                MalcolmFtList.FeaturesListType = MalcolmFeaturesListType.AllFeaturesList;
            }

            // Initialize pages
            MalcolmPageList = new Page[MalcolmFeaturesList.TotalMalcolmFeaturesPage];
            // Apollo8 puts its own page into the miniview frame and shows the demo grid. Apollo18
            // uses a selection page seeded with the current mode ID. Other products get no
            // miniview page, so the fields used for them stay null.
            if (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Apollo8)
            {
                OpenApolloEight();
                aplEightPage = new ApolloEightPage(MalcolmCtrl);
                MiniSelectionFrame.Navigate(aplEightPage);
                gridDemo.Visibility = Visibility.Visible;
            }
            else if (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Apollo18)
            {
                OpenNormalMiniview();
                MiniSelectionPage = new MiniviewSelectionPage(MalcolmCtrl, ProfileMgr);
                MiniSelectionFrame.Navigate(MiniSelectionPage);
                MiniviewSelectionPage.SetMiniviewContextProperty(MiniSelectionPage, MalcolmCtrl.GetCurrentModeID());
                gridDemo.Visibility = Visibility.Hidden;
            }
            else 
                gridDemo.Visibility = Visibility.Hidden;

            ImgBrand.Source = ProductInfo.GetMiniViewLogo();

            // Update menu text
            miRunAtStartup.Header = MalcolmUtil.GetMenuTextRunAtStartup();
            miRunAtStartupMini.Header = miRunAtStartup.Header;

            // The check state comes from the registry through GetRunAtStartup, not from a stored
            // setting.
            miRunAtStartup.IsChecked = GetRunAtStartup();
            miOptions.Visibility = Visibility.Hidden;
            miUpdate.Visibility = Visibility.Hidden;
            miUpdateMini.Visibility = Visibility.Hidden;
            miSetupWiz.Visibility = (ProductInfo.IsUseSetupWizard()) ? (Visibility.Visible) : (Visibility.Collapsed);

            // The about text is a resource format string that receives the application title.
            miAbout.Header = String.Format(GetResourceString("resStrAbtAppTitle"), App.AppTitle);
            miAboutMini.Header = miAbout.Header;

            if (ProductInfo.StartAppWithMiniView())
            {
                gridMainWin.Visibility = Visibility.Hidden;
                gridMiniWin.Visibility = Visibility.Visible;
            }
            else
            {
                gridMainWin.Visibility = Visibility.Visible;
                gridMiniWin.Visibility = Visibility.Hidden;
            }

            // Only an ini value of exactly 1 allows the window to close; a missing file, a missing
            // key or a value that cannot be parsed yields -1, so closing hides the window instead.
            CanCloseApp = (GetDoNotRunAtSystemTrayWhenCloseFromIni() == 1);

            CTSingleMediaPlayerMgr.CreateCTMediaPlayerWindow(this);

            // Puts the UI into the no-device state with the default theme and disabled controls
            // until the first TryInitializeDevice call.
            ResetDeviceInfo();
            ScreenCount = System.Windows.Forms.Screen.AllScreens.Length;
            System.Windows.Forms.Screen AppForm = System.Windows.Forms.Screen.FromHandle(mainWindowPtr);
            ScreenDeviceName = AppForm.DeviceName;
            ScreenRect = AppForm.Bounds;

            // The event is auto-reset (bManualReset false) and starts signalled (bInitialState
            // true), so the first WaitForSingleObject returns at once and each wait takes the
            // signal until SetEvent restores it.
            IntPtr lpEventAttributes = IntPtr.Zero;
            bool bManualReset = false;
            bool bInitialState = true;
            string lpName = "Callback " + ProductInfo.GetAppGUID();
            MalCallbackObjectHandle = CreateEvent(lpEventAttributes, bManualReset, bInitialState, lpName);

            // Registering the hook last means the setup wizard message is handled only after the
            // window is fully set up.
            RegisterMainApplicationWindow(this);
        }

        #endregion

        /// <summary>
        /// Called only for generation 2. The speaker-then-microphone order sets which button
        /// ResetToFirstPage tries first when it falls back to the first visible main button.
        /// </summary>
        private void InitializeMalcolmMainButtonList()
        {
            MalcolmMainButtonList.Add(btnSpkSettings);
            MalcolmMainButtonList.Add(btnMicSettings);
        }

        // Fix WPF bug for localized string not update when inherit Resource Dictionary from other assembly
        public void ReplaceResourceString(string OriginalResName, string NewResName)
        {
            // Copies the string stored under NewResName into OriginalResName in the application
            // resources. If the value under the new key is not a string, the cast throws and the
            // original key is set to an empty string; any failure of the assignment itself is
            // swallowed.
            try
            {
                string NewString = "";
                try
                {
                    NewString = (string)Application.Current.Resources[NewResName];
                }
                catch (Exception)
                {
                }
                Application.Current.Resources[OriginalResName] = NewString;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies the product's UI generation. It remaps the THX strings to SBX strings when the
        /// branding flag is set, builds the feature name list (legacy naming only when the product
        /// is neither generation 2 nor 3), then shows the matching feature grid and buttons.
        /// </summary>
        private void DefineUIGeneration()
        {
            if (ProductInfo.ShowXFiBrand())
            {
                ReplaceResourceString("resStrFtTHXTruStudioPro", "resStrFtSBXProStudio");
                ReplaceResourceString("resStrTHXMasterOnOffToolTip", "resStrSBXMasterOnOffToolTip");
                ReplaceResourceString("resStrTHXAudioSettings", "resStrSBXAudioSettings");
                ReplaceResourceString("resStrModeTruStudio", "resStrModeProStudio");
                // There is no way to update the Resource Dictionary dynamically. Therefore,
                // copy the content from the localized string directly.
                try
                {
                    // Window-level resources are found before application-level ones during
                    // lookup, so this key is copied at window scope as well.
                    this.Resources["resStrModeTruStudio"] = this.Resources["resStrModeProStudio"];
                }
                catch (Exception)
                {
                }
            }

            // Create resource string list
            MalcolmFeaturesNameList.InitializeFeatureNameList(!(ProductInfo.IsUIGeneration2() || ProductInfo.IsUIGeneration3()));

            if (ProductInfo.IsUIGeneration2())
            {
                btnMixer.Visibility = Visibility.Hidden;
                btnAdvSettings.Visibility = Visibility.Hidden;
                gridFeatureV2.Visibility = Visibility.Visible;
                gridFeatureV1.Visibility = Visibility.Hidden;
                imgVolumeBkgnd.Visibility = (ProductInfo.SupportWindowsMasterVolumeControl())
                    ? (Visibility.Visible) : (Visibility.Collapsed);
                // The product page button is enabled only for products that show a product page;
                // TryInitializeDevice and ResetToFirstPage read this enabled state.
                btnDeviceInfo.IsEnabled = ProductInfo.ShowProductPage();
            }
            else if (ProductInfo.IsUIGeneration3())
            {
                if (ProductInfo.ShowSBXButton())
                {
                    btnSoundBlaster.Visibility = Visibility.Hidden;
                    btnSoundBlasterX.Visibility = Visibility.Visible;
                }
                else
                {
                    btnSoundBlaster.Visibility = Visibility.Visible;
                    btnSoundBlasterX.Visibility = Visibility.Hidden;
                }
                gridFeatureV1.Visibility = Visibility.Visible;
                gridFeatureV2.Visibility = Visibility.Hidden;
            }
            else
            {
                // Generation 1 upper-cases the profile button caption, which requires its Content
                // to be a string.
                btnProfile.Content = (btnProfile.Content as string).ToUpper();
                gridFeatureV1.Visibility = Visibility.Visible;
                gridFeatureV2.Visibility = Visibility.Hidden;
                imgVolumeBkgnd.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Called back by MicLineInPage when the user picks another recording endpoint. The current
        /// ID is read first because SetRecordingEndpointID overwrites it. Only a successful bind to
        /// a different endpoint saves it as the app's capture endpoint and reloads the microphone
        /// profiles and pages. An empty ID gives an empty CLSID, so the old endpoint is removed,
        /// nothing is bound, the result stays Unknown and nothing else runs.
        /// </summary>
        private void OnRecordingEndpointChangedNotify(string ARecEndpointID)
        {
            String CurEndpointID = CTAudLib.RecordingEndpointID;
            String NewMalcolmCLSID = "";
            if (ARecEndpointID != "")
                NewMalcolmCLSID = MalLgcyLib.GetMalcolmCLSID(ARecEndpointID);
            if (SetRecordingEndpointID(NewMalcolmCLSID, ARecEndpointID, false) == MalCtrlInitResult.Success)
            {
                // The ID comparison separates a real change from the unchanged case, in which
                // SetRecordingEndpointID reports Success without rebinding.
                if (CurEndpointID != ARecEndpointID)
                {
                    MalcolmLegacy.CSCTSetAudioEndpoint(ARecEndpointID, MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture, App.AppID);
                    if (MicHWProfileMgr != null)
                        MicHWProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentRecordingSoundcoreObject());
                    if (ProductInfo.IsUIGeneration2())
                    {
                        if (MalcolmMicFtList != null)
                        {
                            // Generation 2 resets every recording feature page and the microphone
                            // profile page; other generations reset only the microphone line-in
                            // and karaoke pages.
                            ResetMalcolmPages(MalcolmMicFtList.FeaturesList);
                        }
                        ResetMalcolmPages(MalcolmFeaturesID.HWMicProfile);
                    }
                    else
                    {
                        ResetMalcolmPages(MalcolmFeaturesID.MicLineIn);
                        ResetMalcolmPages(MalcolmFeaturesID.Karaoke);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for (re)binding the device. A pending ForceInitDevice is used only when
        /// ACheckForceInitDevice is true, and it is cleared once used. GetNewEndpointID decides
        /// whether there is anything to do. While InitializeDevice runs, a wait cursor is shown and
        /// the current page's activities are stopped. A disconnected Bluetooth device then gets an
        /// error state with no features; otherwise the feature UI is shown again.
        /// </summary>
        private void TryInitializeDevice(bool AForcePrompt, bool ACheckForceInitDevice)
        {
            string NewPlaybackEndptID = "";
            string NewActivePlaybackID = "";
            string NewPlaybackMalLpwszCLSID = "";
            string NewRecordingEndptID = "";
            string NewRecordingMalcolmCLSID = "";
            string NewAdapterName = "";

            bool bForceInitDevice = false;
            // With ACheckForceInitDevice true and ForceInitDevice true, the flag is cleared and
            // this call forces the rebind; with ACheckForceInitDevice false, a pending flag is
            // left for a later call.
            if (ACheckForceInitDevice && ForceInitDevice)
            {
                ForceInitDevice = false;
                bForceInitDevice = true;
            }
            else
                bForceInitDevice = false;
            if (!GetNewEndpointID(AForcePrompt, bForceInitDevice, ref NewPlaybackEndptID, ref NewActivePlaybackID, ref NewPlaybackMalLpwszCLSID, ref NewRecordingEndptID, ref NewRecordingMalcolmCLSID, ref NewAdapterName))
                return;

            Cursor cursor = Cursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                StopCurrentPageActivities();
                InitializeDevice(bForceInitDevice, NewPlaybackEndptID, NewActivePlaybackID, NewPlaybackMalLpwszCLSID,
                    NewRecordingEndptID, NewRecordingMalcolmCLSID, NewAdapterName);

                // For a Bluetooth adapter that is not connected to the expected device, generation
                // 2 disables the product page, empties every feature list and blanks the frame,
                // while generation 3 hides the list and any created feature pages.
                if (bIsBTAudioDevice && !bIsBTAudioDeviceConnected)
                {
                    txtblkBTErrorMessage.Visibility = Visibility.Visible;
                    txtblkErrorMessage.Visibility = Visibility.Hidden;
                    if (ProductInfo.IsUIGeneration2())
                    {
                        bool NewEnabledState = false;
                        if (btnDeviceInfo.IsEnabled != NewEnabledState)
                        {
                            btnDeviceInfo.IsEnabled = NewEnabledState;
                        }
                        if (MalcolmFtList != null)
                            MalcolmFtList.ClearAllFeatures();
                        if (MalcolmSpkFtList != null)
                            MalcolmSpkFtList.ClearAllFeatures();
                        if (MalcolmMicFtList != null)
                            MalcolmMicFtList.ClearAllFeatures();
                        if (MalcolmDeviceFtList != null)
                            MalcolmDeviceFtList.ClearAllFeatures();
                        MainFrame.Navigate(null);
                    }
                    else if (ProductInfo.IsUIGeneration3())
                    {
                        listboxFeatures.Visibility = Visibility.Hidden;
                        for (int i = 0; i < listboxFeatures.Items.Count; i++)
                        {
                            Page MalPage = GetMalcolmPage(((MalcolmFeaturesObject)listboxFeatures.Items[i]).ID, false);
                            if (MalPage != null)
                            {
                                MalPage.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                    
                }
                else
                {
                    txtblkBTErrorMessage.Visibility = Visibility.Hidden;
                    txtblkErrorMessage.Visibility = Visibility.Hidden;
                    if (ProductInfo.IsUIGeneration2())
                    {
                        bool NewEnabledState = ProductInfo.ShowProductPage();
                        if (btnDeviceInfo.IsEnabled != NewEnabledState)
                        {
                            // Enabling or disabling the product page changes which page comes
                            // first, so the page is reset only when the state actually flips.
                            btnDeviceInfo.IsEnabled = NewEnabledState;
                            // Initial features will cause this page switch
                            ResetToFirstPage(true);
                        }
                    }
                    else if (ProductInfo.IsUIGeneration3())
                    {
                        listboxFeatures.Visibility = Visibility.Visible;
                        for (int i = 0; i < listboxFeatures.Items.Count; i++)
                        {
                            Page MalPage = GetMalcolmPage(((MalcolmFeaturesObject)listboxFeatures.Items[i]).ID, false);
                            if (MalPage != null)
                            {
                                if (MalPage.Visibility == Visibility.Hidden)
                                {
                                    MalPage.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any failure during initialization is reported and the UI returns to the
                // no-device state instead of keeping half-bound endpoints.
                MessageBox.Show(Ex.Message, App.AppTitle);
                ResetDeviceInfo();
            }
            // The override is set back to the window's Cursor value captured earlier; when that
            // value is null, the override is removed.
            Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// When the window returns to Normal, it restores the media player window's size and runs
        /// any device initialization that was deferred while the window was minimized.
        /// </summary>
        private void OnWindowStateChanged(Object sender, EventArgs e)
        {
            if (WindowState == WindowState.Normal)
            {
                CTMediaPlayerWindow MediaPlayerWindow = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
                if ((MediaPlayerWindow != null) && MediaPlayerWindow.IsPlayerActive)
                {
                    MediaPlayerWindow.SetWindowSizeToZero(true);
                }
                if (DelayDeviceInit) 
                    TryInitializeDevice(true, true);
            }
        }

        /// <summary>
        /// Decides whether the device needs rebinding. DelayDeviceInit is cleared because this call
        /// handles any deferred request. A failed lookup of the saved endpoints, or a playback
        /// endpoint with no CLSID, stores the new IDs, resets the UI, may prompt and returns false.
        /// When both IDs match the current ones, only the active playback endpoint is updated, and
        /// false is returned unless AForceInitDevice is set; otherwise the out values are filled
        /// and true is returned.
        /// </summary>
        private bool GetNewEndpointID(bool AForcePrompt, bool AForceInitDevice,
            ref string ANewPlaybackEndpointID, ref string ANewActivePlaybackEndpointID, ref string ANewPlaybackMalcolmCLSID, ref string ANewRecordingEndpointID, ref string ANewRecordMalcolmCLSID, ref string ANewAdapterName)
        {
            DelayDeviceInit = false;

            String NewPlaybackEndptID = "";
            String NewActivePlaybackID = "";
            String NewRecordingEndptID = "";
            String NewAdapterName = "";

            Util.PrintDebug("Get New Endpoint ID");
            if (!GetLastEndpointID(ref NewPlaybackEndptID, ref NewActivePlaybackID, ref NewRecordingEndptID, ref NewAdapterName))
            {
                // In internal-test mode a placeholder playback endpoint and adapter are used, so
                // the UI can run without supported hardware.
                if (MalcolmUtil.IsInternalTest())
                {
                    NewPlaybackEndptID = "test";
                    NewAdapterName = "test";
                }
                else
                {
                    Util.PrintDebug("Error: Invalid Endpoint ID");

                    // The prompt decision is made before CTAudLib is overwritten, because it
                    // compares against the previous IDs: when the same failure repeats with
                    // unchanged IDs and no forced prompt, no dialog appears again.
                    bool PromptChangeDevice = AForcePrompt || (NewPlaybackEndptID != CTAudLib.PlaybackEndpointID || NewRecordingEndptID != CTAudLib.RecordingEndpointID);
                    CTAudLib.PlaybackEndpointID = NewPlaybackEndptID;
                    CTAudLib.ActivePlaybackEndpointID = NewActivePlaybackID;
                    CTAudLib.RecordingEndpointID = NewRecordingEndptID;
                    ResetDeviceInfo();
                    if (PromptChangeDevice)
                        PromptToSelectDevice();
                    return false;
                }
            }

            String NewPlaybackMalLpwszCLSID = "";
            if (NewPlaybackEndptID != "")
                NewPlaybackMalLpwszCLSID = MalLgcyLib.GetMalcolmCLSID(NewPlaybackEndptID);
            String NewRecordMalcolmCLSID = "";
            if (NewRecordingEndptID != "")
                NewRecordMalcolmCLSID = MalLgcyLib.GetMalcolmCLSID(NewRecordingEndptID);
            if (NewPlaybackMalLpwszCLSID == "" && !MalcolmUtil.IsInternalTest())
            {
                Util.PrintDebug("Error: Invalid Playback CLSID");

                bool PromptChangeDevice = AForcePrompt || (NewPlaybackEndptID != CTAudLib.PlaybackEndpointID || NewRecordingEndptID != CTAudLib.RecordingEndpointID);
                CTAudLib.PlaybackEndpointID = NewPlaybackEndptID;
                CTAudLib.ActivePlaybackEndpointID = NewActivePlaybackID;
                CTAudLib.RecordingEndpointID = NewRecordingEndptID;
                ResetDeviceInfo();
                if (PromptChangeDevice)
                    PromptToSelectDevice();
                return false;
            }
            else
            {
                // Example: saved playback A and recording B match the bound A and B, and only the
                // active playback ID differs. That ID is updated and broadcast, and the method
                // returns false, so nothing is rebound.
                if (NewPlaybackEndptID == CTAudLib.PlaybackEndpointID && NewRecordingEndptID == CTAudLib.RecordingEndpointID)
                {
                    if (CTAudLib.ActivePlaybackEndpointID != NewActivePlaybackID)
                    {
                        CTAudLib.ActivePlaybackEndpointID = NewActivePlaybackID;
                        BroadcastActivePlaybackEndpointChanged();
                    }

                    Util.PrintDebug("Same Endpoints");

                    if (!AForceInitDevice)
                        return false;
                    else
                        Util.PrintDebug("Force Init Device");
                }
                ANewPlaybackEndpointID = NewPlaybackEndptID;
                ANewActivePlaybackEndpointID = NewActivePlaybackID;
                ANewRecordingEndpointID = NewRecordingEndptID;
                ANewAdapterName = NewAdapterName;
                ANewPlaybackMalcolmCLSID = NewPlaybackMalLpwszCLSID;
                ANewRecordMalcolmCLSID = NewRecordMalcolmCLSID;
                return true;
            }
        }

        /// <summary>
        /// Binds the chosen endpoints and rebuilds everything that depends on the hardware. The
        /// playback endpoint is rebound only when it changed or when forced. The hardware ID is
        /// then derived and the window message, encoder, monitor info, recording endpoint, media
        /// player endpoint, theme, permission, profiles, feature lists and pages follow in that
        /// order, with ResetToFirstPage last. InitResult is Success when playback is unchanged,
        /// otherwise the bind result, or Unknown when nothing could be bound.
        /// </summary>
        private void InitializeDevice(bool AForceInitDevice, string APlaybackEndpointID, string AActivePlaybackEndpointID, string APlaybackMalcolmCLSID,
            string ARecordingEndpointID, string ARecordMalcolmCLSID, string AAdapterName)
        {
            Util.PrintDebug("Initialize New Device");
            HasInitialized = true;

            MalCtrlInitResult InitResult = MalCtrlInitResult.Unknown;
            // Specify the device change by the playback endpoint change
            bool DeviceChanged = false;

            ProductUtil.RunUokePatch(APlaybackEndpointID);

            uint VID = 0;
            uint PID = 0;
            string NewHardwareID = MalLgcyLib.GetHardwareID(APlaybackEndpointID);
            // A hardware ID equal to this single constant, compared case-insensitively, selects
            // the Bluetooth adapter path, which receives the supported device's VID and PID from
            // ProductInfo; any other hardware passes zeros.
            if (NewHardwareID.ToUpper() == "USB_VID_041E_PID_3125")
            {
                bIsBTAudioDevice = true;
                ProductInfo.GetSupportedBluetoothConnectedDevice(ref VID, ref PID);
                MalcolmCtrl.SetSupportedBluetoothConnectedDevice(bIsBTAudioDevice, VID, PID);
            }
            else
            {
                bIsBTAudioDevice = false;
                MalcolmCtrl.SetSupportedBluetoothConnectedDevice(bIsBTAudioDevice, VID, PID);
            }

            if (CTAudLib.PlaybackEndpointID != APlaybackEndpointID || AForceInitDevice)
            {
                // The previous endpoint is removed even when its ID is empty. A new one is bound
                // only when both the CLSID and the ID are non-empty, and it is selected only if
                // binding succeeds; CTAudLib records the new IDs either way.
                MalcolmCtrl.RemovePlaybackEndpoint(CTAudLib.PlaybackEndpointID);
                if (APlaybackMalcolmCLSID != "" && APlaybackEndpointID != "")
                {
                    InitResult = MalcolmCtrl.BindPlaybackEndpoint(APlaybackMalcolmCLSID, APlaybackEndpointID);
                    if (InitResult == MalCtrlInitResult.Success)
                        MalcolmCtrl.SelectPlaybackEndpoint(APlaybackEndpointID);
                }
                CTAudLib.PlaybackEndpointID = APlaybackEndpointID;
                CTAudLib.ActivePlaybackEndpointID = AActivePlaybackEndpointID;
                DeviceChanged = true;
            }
            else
            {
                InitResult = MalCtrlInitResult.Success;
            }
            CTAudLib.AdapterName = AAdapterName;

            // For the Bluetooth adapter, the hardware ID used from here on comes from the
            // connected device's VID and PID, or from 0 and 0 when not connected, and the logo and
            // tooltip show the connection state.
            if (bIsBTAudioDevice)
            {
                bIsBTAudioDeviceConnected = MalcolmCtrl.CheckBluetoothConnectedToCorrectDevice();
                imgBTLogo.Visibility = Visibility.Visible;
                if (bIsBTAudioDeviceConnected)
                {
                    CTAudLib.HardwareID = MalLgcyLib.GetDeviceID(VID, PID);
                    nBTAudioProductID = PID;
                    imgBTLogo.Source = MalcolmUtil.GetResourceImageBrush("ImageBTLogo_Connected");
                    imgBTLogo.ToolTip = MalcolmUtil.GetResourceString("resStrBlueToothConnected");
                }
                else
                {
                    CTAudLib.HardwareID = MalLgcyLib.GetDeviceID(0, 0);
                    nBTAudioProductID = 0;
                    imgBTLogo.Source = MalcolmUtil.GetResourceImageBrush("ImageBTLogo_NotConnected");
                    imgBTLogo.ToolTip = MalcolmUtil.GetResourceString("resStrBlueToothNotConnected");
                }
            }
            else
            {
                imgBTLogo.Visibility = Visibility.Hidden;
                CTAudLib.HardwareID = NewHardwareID;
            }

            // The message name includes the hardware ID, so WndProc reacts only to profile-switch
            // broadcasts for the bound hardware; it is registered again on every initialization.
            String HostStreamSwitchedMsg = "CTWINMSG_HostAudioProfileSwitched_" + CTAudLib.HardwareID;
            nCTWinMsg_HostAudioProfileSwitched = RegisterWindowMessage(HostStreamSwitchedMsg);
            EncoderMgr.InitializeEncoder(CTAudLib.AdapterName, CTAudLib.HardwareID);
            if (ProductInfo.IncludeXAudioWorkaround())
                XAudioMonitorAOEMgr.InitializeMonitorInfo(CTAudLib.HardwareID, CTAudLib.PlaybackEndpointID, MalLgcyLib.GetSpdifOutEndpointID(CTAudLib.AdapterName));
            else
                XAudioMonitorAOEMgr.InitializeMonitorInfo("", "", "");
            String OriginalRecordEndpointID = CTAudLib.RecordingEndpointID;
            MalCtrlInitResult RecordResult = SetRecordingEndpointID(ARecordMalcolmCLSID, ARecordingEndpointID, AForceInitDevice);
            // For recording-centric products, only a change of the recording endpoint counts as a
            // device change: if playback changed but recording did not, DeviceChanged becomes
            // false, and the current page is kept when it is still listed.
            if (ProductInfo.IsRecordingCentric())
                DeviceChanged = (ARecordingEndpointID != OriginalRecordEndpointID);

            UpdateCTMediaPlayerEndpoint();

            // The theme follows the hardware ID, with the product default as the fallback.
            if (!LoadTheme(MalcolmUtil.GetTheme(CTAudLib.HardwareID)))
                LoadDefaultTheme();

            CheckDeviceControlPermissionState();

            if (ProfileMgr != null)
            {
                // The last profile for this hardware and endpoint is loaded only when the playback
                // binding succeeded; otherwise empty IDs are passed.
                if (InitResult == MalCtrlInitResult.Success)
                {
                    ProfileMgr.LoadLastProfile(CTAudLib.HardwareID, CTAudLib.PlaybackEndpointID);
                }
                else
                    ProfileMgr.LoadLastProfile("", "");
            }

            if (SpkHWProfileMgr != null)
                SpkHWProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject());
            if (MicHWProfileMgr != null)
                MicHWProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentRecordingSoundcoreObject());

            if (HybridProfileMgr != null)
                HybridProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject());

            // A context failure during binding is shown to the user as an unsupported device mode.
            if (InitResult == MalCtrlInitResult.GetContextFail)
                MessageBox.Show(MalcolmUtil.GetResourceString("resStrErrUnsupportedDeviceMode"), App.AppTitle);

            EnableDeviceControls(MalcolmCtrl.GetDeviceControlPermitted());
            UpdateProductButton(CTAudLib.HardwareID);
            InitializeMalcolmFeatureControls();

            // Initialize Malcolm Feature List
            if (MalcolmFtList != null)
                MalcolmFtList.InitializeFeatures(Visibility.Visible);
            // The speaker and microphone lists start with their items Collapsed while the matching
            // settings button is visible and Visible otherwise, since those buttons depend on the
            // hardware profile count set just above.
            if (MalcolmSpkFtList != null)
            {
                MalcolmSpkFtList.InitializeFeatures((btnSpkSettings.Visibility == Visibility.Visible)
                    ? (Visibility.Collapsed) : (Visibility.Visible));
            }
            if (MalcolmMicFtList != null)
            {
                MalcolmMicFtList.InitializeFeatures((btnMicSettings.Visibility == Visibility.Visible)
                    ? (Visibility.Collapsed) : (Visibility.Visible));
            }
            // The device feature list stays empty while a Bluetooth adapter is not connected to
            // its device.
            if (bIsBTAudioDevice && !bIsBTAudioDeviceConnected)
            {
            }
            else
            {
                if (MalcolmDeviceFtList != null)
                    MalcolmDeviceFtList.InitializeFeatures(Visibility.Visible);
            }

            // The current page is told to update right away only when the frame already shows
            // content and the current ID has a features page.
            ResetMalcolmPages((MainFrame.Content != null && MalcolmUtil.HasFeaturesPage(CurrentPageID)) ? true : false);

            if (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Apollo8)
            {
                if (aplEightPage != null)
                    aplEightPage.InitializeTHXLightFeature();
            }

            // Update page
            ResetToFirstPage(DeviceChanged);
        }

        /// <summary>
        /// Requests (AReinstate true) or revokes device control permission and rebuilds the UI only
        /// when the permitted state actually changes. Revoking always leaves CurrentState false, so
        /// a revoke while already unpermitted returns early, as does a successful reinstate while
        /// already permitted. Gaining permission reloads the profile lists from the soundcore
        /// objects; losing it stops activity and clears them. A loss is reported only while the
        /// window is visible.
        /// </summary>
        private void UpdateDeviceControlPermissionState(bool AReinstate)
        {
            bool PreviouState = MalcolmCtrl.GetDeviceControlPermitted();

            bool CurrentState = false;
            if (AReinstate)
            {
                CurrentState = MalcolmCtrl.SetDeviceControlPermissionState(true);
            }
            else
            {
                MalcolmCtrl.RevokeDeviceControlPermissionState();
            }

            if (PreviouState == CurrentState)
                return;

            if (CurrentState)
            {
                if (SpkHWProfileMgr != null)
                    SpkHWProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject());
                if (MicHWProfileMgr != null)
                    MicHWProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentRecordingSoundcoreObject());
                if (HybridProfileMgr != null)
                    HybridProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject());
            }
            else
            {
                StopCurrentPageActivities();
                CTSingleMediaPlayerMgr.StopAllCTMediaPlayers();

                if (SpkHWProfileMgr != null)
                    SpkHWProfileMgr.InitializeProfileList(null);
                if (MicHWProfileMgr != null)
                    MicHWProfileMgr.InitializeProfileList(null);
                if (HybridProfileMgr != null)
                    HybridProfileMgr.InitializeProfileList(null);
            }
            InitializeMalcolmFeatureControls();
            if (MalcolmSpkFtList != null)
            {
                MalcolmSpkFtList.RefreshList((btnSpkSettings.Visibility == Visibility.Visible)
                    ? (Visibility.Collapsed) : (Visibility.Visible));
                listboxSpkFeatures.Items.Refresh();
            }
            if (MalcolmMicFtList != null)
            {
                MalcolmMicFtList.RefreshList((btnMicSettings.Visibility == Visibility.Visible)
                    ? (Visibility.Collapsed) : (Visibility.Visible));
                listboxMicFeatures.Items.Refresh();
            }
            if (MalcolmDeviceFtList != null)
            {
                MalcolmDeviceFtList.RefreshList(Visibility.Visible);
                listboxDeviceFeatures.Items.Refresh();
            }

            // After the lists are refreshed, the pages are reset and the current page is kept if
            // it is still offered, since ResetToFirstPage is not forced here.
            ResetMalcolmPages(true);
            ResetToFirstPage(false);
            EnableDeviceControls(CurrentState);
            if ((CurrentState == false) && IsVisible)
                MessageBox.Show(
                    String.Format(MalcolmUtil.GetResourceString("resStrErrFailToConnect"),
                        App.AppTitle, CTAudLib.AdapterName), App.AppTitle);
        }

        /// <summary>
        /// Requests device control permission after binding and reports a failure with the adapter
        /// name; EnableDeviceControls later reads the resulting state.
        /// </summary>
        private void CheckDeviceControlPermissionState()
        {
            if (!MalcolmCtrl.SetDeviceControlPermissionState(true))
                MessageBox.Show(
                    String.Format(MalcolmUtil.GetResourceString("resStrErrFailToConnect"),
                        App.AppTitle, CTAudLib.AdapterName), App.AppTitle);
        }

        /// <summary>
        /// Rebuilds the controls that depend on the bound device: main button visibility, the
        /// battery indicator and, when the product shows it, the speaker/headphone toggle filled
        /// from the multiplex list.
        /// </summary>
        private void InitializeMalcolmFeatureControls()
        {
            InitializeMainButtonFeatures();
            InitializeBatteryStatus();

            if (ProductInfo.ShowSpeakerHeadphoneToggleOnMainWindow())
            {
                gridSpeakerHPToggle.Visibility = Visibility.Visible;
                UpdateSpkHpMultiplex(MalcolmControlID.SpkEnumMultiplexOutputs);
            }
            else
            {
                gridSpeakerHPToggle.Visibility = Visibility.Hidden;
            }
        }

        private void ResetMalcolmFeatureControls()
        {
            ResetMainButtonFeatures();
            ResetBatteryStatus();
        }

        /// <summary>
        /// The battery control is shown only when the product supports batteries and the battery
        /// info can be read; its range and step size are then copied before the current level and
        /// status are read.
        /// </summary>
        private void InitializeBatteryStatus()
        {
            if (MalcolmUtil.HasBatterySupport())
            {
                stBatteryInfo BatteryInfo = new stBatteryInfo();
                if (MalcolmCtrl.GetBatteryInfo(MalcolmControlID.BatteryInfo, ref BatteryInfo))
                {
                    ctrlBattery.MaxBatteryLevel = BatteryInfo.MaxLevel;
                    ctrlBattery.MinBatteryLevel = BatteryInfo.MinLevel;
                    ctrlBattery.BatteryLevelStepSize = BatteryInfo.StepSize;
                    ctrlBattery.Visibility = Visibility.Visible;
                    UpdateBatteryStatus();
                }
                else
                    ctrlBattery.Visibility = Visibility.Hidden;
            }
            else
                ctrlBattery.Visibility = Visibility.Hidden;
        }

        private void UpdateBatteryStatus()
        {
            UpdateBatteryStatus(MalcolmControlID.BatteryLevel);
            UpdateBatteryStatus(MalcolmControlID.BatteryStatus);
        }

        /// <summary>
        /// Ignored while the battery control is hidden. UpdateMalcolmPageFeature passes every
        /// changed control ID here, and only the two battery IDs have an effect.
        /// </summary>
        private void UpdateBatteryStatus(MalcolmControlID AID)
        {
            if (ctrlBattery.Visibility != Visibility.Visible)
                return;

            if (AID == MalcolmControlID.BatteryLevel)
            {
                uint BatteryLevel;
                if (MalcolmCtrl.GetParamInt(MalcolmControlID.BatteryLevel, out BatteryLevel))
                    ctrlBattery.BatteryLevel = (int)BatteryLevel;
                else
                    ctrlBattery.BatteryLevel = ctrlBattery.MinBatteryLevel - 1;
            }
            else if (AID == MalcolmControlID.BatteryStatus)
            {
                uint BatteryStatus;
                if (MalcolmCtrl.GetParamInt(MalcolmControlID.BatteryStatus, out BatteryStatus))
                {
                    // Bit 0 marks a low battery and bit 1 marks charging: a status of 3 sets both,
                    // and a status of 2 sets only charging.
                    ctrlBattery.BatteryIsLow = (BatteryStatus & 0x00000001) == (0x00000001);
                    ctrlBattery.BatteryIsCharging = (BatteryStatus & 0x00000002) == (0x00000002);
                }
                else
                {
                    ctrlBattery.BatteryIsLow = false;
                    ctrlBattery.BatteryIsCharging = false;
                }
            }
        }

        private void ResetBatteryStatus()
        {
            ctrlBattery.Visibility = Visibility.Hidden;
        }

        #region Main Button

        /// <summary>
        /// A main button is visible only when its features page exists; for the hardware profile
        /// buttons there must also be more than one profile, so a single profile leaves the button
        /// Collapsed.
        /// </summary>
        private void InitializeMainButtonFeatures()
        {
            for (int i = 0; i < MalcolmMainButtonList.Count; i++)
            {
                MalcolmMainButtonList[i].Visibility = (HasMainButtonFeaturesPage(MalcolmMainButtonList[i].FeaturesID))
                    ? (Visibility.Visible) : (Visibility.Collapsed);
            }
        }

        private Boolean HasMainButtonFeaturesPage(MalcolmFeaturesID AID)
        {
            switch (AID)
            {
                case MalcolmFeaturesID.HWSpkProfile:
                    return (MalcolmUtil.HasFeaturesPage(AID) && SpkHWProfileMgr != null && SpkHWProfileMgr.HWProfileCount > 1);
                case MalcolmFeaturesID.HWMicProfile:
                    return (MalcolmUtil.HasFeaturesPage(AID) && MicHWProfileMgr != null && MicHWProfileMgr.HWProfileCount > 1);
                default:
                    return MalcolmUtil.HasFeaturesPage(AID);
            }
        }

        private void ResetMainButtonFeatures()
        {
            for (int i = 0; i < MalcolmMainButtonList.Count; i++)
            {
                MalcolmMainButtonList[i].Visibility = Visibility.Collapsed;
            }
        }

        private void EnableMainButtonFeatures(Boolean AEnable)
        {
            for (int i = 0; i < MalcolmMainButtonList.Count; i++)
            {
                MalcolmMainButtonList[i].IsEnabled = AEnable;
            }
        }

        #endregion

        /// <summary>
        /// Chooses the page to show. In generation 2, unless forced, it tries to keep the current
        /// page through the product page, the selected list box and then a visible main button with
        /// the same ID; failing that, it falls back to the product page, the first visible main
        /// button, the first device feature, and finally a blank frame. Other generations select
        /// the current page's index in listboxFeatures, or index 0 when forced or not found; an
        /// empty list leaves the frame as it is.
        /// </summary>
        private void ResetToFirstPage(Boolean AForceReset)
        {
            if (ProductInfo.IsUIGeneration2())
            {
                // Because && binds tighter than ||, the product button counts only when it is both
                // visible and enabled, while any other visible button or a non-empty device
                // feature list is enough on its own.
                if ((btnDeviceInfo.Visibility == Visibility.Visible) && btnDeviceInfo.IsEnabled ||
                    btnSpkSettings.Visibility == Visibility.Visible || btnMicSettings.Visibility == Visibility.Visible || btnMixer.Visibility == Visibility.Visible || btnAdvSettings.Visibility == Visibility.Visible ||
                    listboxDeviceFeatures.Items.Count > 0)
                {
                    Boolean FeatureFound = false;
                    if (!AForceReset)
                    {
                        if (CurrentPageID == MalcolmFeaturesID.ProductPage && btnDeviceInfo.Visibility == Visibility.Visible && btnDeviceInfo.IsEnabled)
                        {
                            FeatureFound = true;
                            SelectProductPage(true, false);
                        }

                        if (!FeatureFound)
                        {
                            if (CurrentSelectedListBox != null)
                            {
                                for (int i = 0; i < CurrentSelectedListBox.Items.Count; i++)
                                {
                                    if (((MalcolmFeaturesObject)CurrentSelectedListBox.Items[i]).ID == CurrentPageID)
                                    {
                                        FeatureFound = true;
                                        SelectMalcomPage(CurrentPageID);
                                        CurrentSelectedListBox.SelectedIndex = i;
                                        break;
                                    }
                                }
                            }
                            if (!FeatureFound)
                            {
                                for (int i = 0; i < MalcolmMainButtonList.Count; i++)
                                {
                                    if (MalcolmMainButtonList[i].FeaturesID == CurrentPageID)
                                    {
                                        if (MalcolmMainButtonList[i].Visibility == Visibility.Visible)
                                        {
                                            SelectMainButton(MalcolmMainButtonList[i], true, false);
                                            FeatureFound = true;
                                        }
                                        // The search stops at the first button with the current ID
                                        // even when it is hidden, so a hidden button falls through
                                        // to the fallback choices below.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (!FeatureFound)
                    {
                        if (btnDeviceInfo.Visibility == Visibility.Visible && btnDeviceInfo.IsEnabled)
                        {
                            FeatureFound = true;
                            SelectProductPage(true, false);
                        }
                        if (!FeatureFound)
                        {
                            for (int i = 0; i < MalcolmMainButtonList.Count; i++)
                            {
                                if (MalcolmMainButtonList[i].Visibility == Visibility.Visible)
                                {
                                    SelectMainButton(MalcolmMainButtonList[i], true, false);
                                    FeatureFound = true;
                                    break;
                                }
                            }
                        }
                        if (!FeatureFound)
                        {
                            if (listboxDeviceFeatures.Items.Count > 0)
                            {
                                SelectMalcomPage(((MalcolmFeaturesObject)listboxDeviceFeatures.Items[0]).ID);
                                listboxDeviceFeatures.SelectedIndex = 0;
                                FeatureFound = true;
                            }
                        }
                        if (!FeatureFound)
                            MainFrame.Navigate(null);
                    }
                }
                else
                    MainFrame.Navigate(null);
            }
            else
            {
                if (listboxFeatures.Items.Count > 0)
                {
                    int SelectedListboxIndex = 0;
                    if (!AForceReset)
                    {
                        for (int i = 0; i < listboxFeatures.Items.Count; i++)
                        {
                            if (((MalcolmFeaturesObject)listboxFeatures.Items[i]).ID == CurrentPageID)
                            {
                                SelectedListboxIndex = i;
                                break;
                            }
                        }
                    }
                    SelectMalcomPage(((MalcolmFeaturesObject)listboxFeatures.Items[SelectedListboxIndex]).ID);
                    listboxFeatures.SelectedIndex = SelectedListboxIndex;
                }
            }
        }

        /// <summary>
        /// Mirrors the playback binding for the recording side. It returns Success without touching
        /// anything when the ID is unchanged and not forced, Unknown when the ID or CLSID is empty,
        /// and the bind result otherwise; the new ID is stored in CTAudLib even when binding fails.
        /// </summary>
        private MalCtrlInitResult SetRecordingEndpointID(String ACLSID, String AEndpointID, Boolean AForceInitDevice)
        {
            MalCtrlInitResult Result = MalCtrlInitResult.Unknown;
            if (CTAudLib.RecordingEndpointID != AEndpointID || AForceInitDevice)
            {
                MalcolmCtrl.RemoveRecordingEndpoint(CTAudLib.RecordingEndpointID);
                if (ACLSID != "" && AEndpointID != "")
                {
                    Result = MalcolmCtrl.BindRecordingEndpoint(ACLSID, AEndpointID);
                    if (Result == MalCtrlInitResult.Success)
                        MalcolmCtrl.SelectRecordingEndpoint(AEndpointID);
                }
                CTAudLib.RecordingEndpointID = AEndpointID;
            }
            else
                Result = MalCtrlInitResult.Success;
            return Result;
        }

        /// <summary>
        /// Returns the window to the no-device state. Clearing HasInitialized makes the next
        /// ShowApp run a full initialization. The default theme is loaded and players are stopped
        /// before the endpoints, features, profiles, page device info and product button are
        /// cleared, and the device controls are disabled last.
        /// </summary>
        private void ResetDeviceInfo()
        {
            HasInitialized = false;

            gridSpeakerHPToggle.Visibility = Visibility.Hidden;

            LoadDefaultTheme();
            CTSingleMediaPlayerMgr.StopAllCTMediaPlayers();
            if (MalcolmCtrl != null)
                MalcolmCtrl.ClearAllEndpoints();
            if (MalcolmFtList != null)
                MalcolmFtList.ClearAllFeatures();
            if (MalcolmSpkFtList != null)
                MalcolmSpkFtList.ClearAllFeatures();
            if (MalcolmMicFtList != null)
                MalcolmMicFtList.ClearAllFeatures();
            if (MalcolmDeviceFtList != null)
                MalcolmDeviceFtList.ClearAllFeatures();
            MainFrame.Navigate(null);
            if (ProfileMgr != null)
                ProfileMgr.ClearAllProfiles();
            if (SpkHWProfileMgr != null)
                SpkHWProfileMgr.InitializeProfileList(null);
            if (MicHWProfileMgr != null)
                MicHWProfileMgr.InitializeProfileList(null);
            if (HybridProfileMgr != null)
                HybridProfileMgr.InitializeProfileList(null);
            ResetMalcolmFeatureControls();
            ResetMalcolmPagesDeviceInfo();
            UpdateProductButton("");
            EnableDeviceControls(false);
        }

        private Boolean GetLastEndpointID(ref String APlaybackEndptID, ref String AActivePlaybackID, ref String ARecordingEndptID,
            ref String AAdapterName)
        {
            // Adapter-centric products also receive the active playback endpoint; for others,
            // AActivePlaybackID keeps the value passed in, which is empty from GetNewEndpointID.
            if (ProductInfo.IsAdapterCentric())
                return MalLgcyLib.GetLastAdapterEndpointID(App.AppID, ref APlaybackEndptID, ref AActivePlaybackID, ref ARecordingEndptID, ref AAdapterName);
            else
                return MalLgcyLib.GetLastEndpointID(App.AppID, ref APlaybackEndptID, ref ARecordingEndptID, ref AAdapterName);
        }

        /// <summary>
        /// Only the success flag is used; the endpoint and adapter values returned are discarded.
        /// </summary>
        private Boolean CheckIfHasSupportedDevice()
        {
            string DummyPlaybackEndpointID, DummyAdapterName, DummyRecordingEndpointID, DummyActivePlaybackEndpointID;
            if (ProductInfo.IsAdapterCentric())
                return MalLgcyLib.GetSupportedAdapterInfo(out DummyAdapterName, out DummyPlaybackEndpointID, out DummyActivePlaybackEndpointID, out DummyRecordingEndpointID);
            else
                return MalLgcyLib.GetSupportedEndpointID(out DummyPlaybackEndpointID, out DummyAdapterName);
        }

        /// <summary>
        /// Offers the device selection only when the product follows the Windows default and some
        /// supported device exists. Otherwise it shows the inline error text and hides the
        /// Bluetooth items. The guard flag stays set for as long as the modal prompt is open.
        /// </summary>
        private void PromptToSelectDevice()
        {
            if (bWaitingForUserResponse)
                return;
            bWaitingForUserResponse = true;
            if (ProductInfo.AllowEndpointFollowWindowsDefault() && CheckIfHasSupportedDevice())
            {
                if (MessageBox.Show(this, GetResourceString("resStrErrDeviceNotSup")
                    + " " + GetResourceString("resStrConfirmSelectDevice"), App.AppTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    ShowDeviceSelection();
            }
            else
            {
                txtblkBTErrorMessage.Visibility = Visibility.Hidden;
                imgBTLogo.Visibility = Visibility.Hidden;
                txtblkErrorMessage.Visibility = Visibility.Visible;
            }
            bWaitingForUserResponse = false;
        }

        #region Profile button

        private void ShowProfileSelection(Boolean AShow)
        {
            if (AShow)
            {
                btnProfile.Visibility = Visibility.Visible;
                gridProfileTitle.Visibility = Visibility.Visible;
                bdrProfile.Visibility = Visibility.Visible;
            }
            else
            {
                btnProfile.Visibility = Visibility.Hidden;
                gridProfileTitle.Visibility = Visibility.Hidden;
                bdrProfile.Visibility = Visibility.Hidden;
            }
        }

        #endregion

        #region Volume slider
        /// <summary>
        /// Enables or disables the feature lists, the main grid, the main buttons and the restore
        /// menu item together. Generation 3 shows or hides the profile UI by Bluetooth state and
        /// profile support instead of enabling it. The title shows the playback endpoint name, plus
        /// " / " and the recording name when one is bound, only when enabled and the product shows
        /// a title.
        /// </summary>
        private void EnableDeviceControls(Boolean AEnable)
        {
            // Enable Selected Page
            listboxFeatures.IsEnabled = AEnable;
            listboxSpkFeatures.IsEnabled = AEnable;
            listboxMicFeatures.IsEnabled = AEnable;
            listboxDeviceFeatures.IsEnabled = AEnable;
            gridMain.IsEnabled = AEnable;

            if (ProfileMgr != null)
            {
                if (ProductInfo.IsUIGeneration3())
                {
                    if (bIsBTAudioDevice && !bIsBTAudioDeviceConnected)
                    {
                        ShowProfileSelection(false);
                    }
                    else
                    {
                        ShowProfileSelection(ProfileMgr.ProfileSupported);
                    }
                }
                else
                    btnProfile.IsEnabled = AEnable && ProfileMgr.ProfileSupported;
            }
            EnableMainButtonFeatures(AEnable);
            miRestore.IsEnabled = AEnable;

            if (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Apollo8)
            {
                if (aplEightPage != null)
                    aplEightPage.EnableContorls(AEnable);
            }

            if (AEnable && ProductInfo.ShowMainWindowTitle())
            {
                lblMainTitle.Content = MalLgcyLib.GetEndpointName(CTAudLib.PlaybackEndpointID);
                if (CTAudLib.RecordingEndpointID != "")
                    lblMainTitle.Content += " / " + MalLgcyLib.GetEndpointName(CTAudLib.RecordingEndpointID);
            }
            else
                lblMainTitle.Content = "";
        }
        #endregion

        /// <summary>
        /// Copies the system playback volume and mute state into the main and mini sliders while
        /// bUpdateUI blocks echoing them back. When disabled, the volume grid is hidden except in
        /// internal-test mode.
        /// </summary>
        public void UpdateMasterVolumeControls(bool AEnable)
        {
            bUpdateUI = true;
            if (AEnable)
            {
                gridVolume.Visibility = Visibility.Visible;
                sldrMasterVolume.VolumeValue = CTAudLib.GetWindowsPlaybackVolume();
                SldrMiniMasterVolume.VolumeValue = CTAudLib.GetWindowsPlaybackVolume();
                sldrMasterVolume.IsMute = CTAudLib.GetWindowsPlaybackMute();
                SldrMiniMasterVolume.IsMute = CTAudLib.GetWindowsPlaybackMute();
            }
            else if (!MalcolmUtil.IsInternalTest())
                gridVolume.Visibility = Visibility.Hidden;
            bUpdateUI = false;
        }

        #region Miniview

        /// <summary>
        /// Apollo8 miniview layout: light controls instead of the profile and volume areas;
        /// OpenNormalMiniview below sets the opposite.
        /// </summary>
        private void OpenApolloEight()
        {
            this.GridUserProfile.Visibility = Visibility.Hidden;
            this.GridMiniviewBottomLight.Visibility = Visibility.Visible;
            this.GridMiniviewVolume.Visibility = Visibility.Hidden;
        }

        private void OpenNormalMiniview()
        {
            this.GridUserProfile.Visibility = Visibility.Visible;
            this.GridMiniviewBottomLight.Visibility = Visibility.Hidden;
            this.GridMiniviewVolume.Visibility = Visibility.Visible;
        }

        #endregion


        #region Menu Item

        /// <summary>
        /// Returns true only when the startup flag is not "1" and the machine Run entry for the app
        /// ID names the running executable (file name compared case-insensitively) with a parameter
        /// exactly equal to "/r". For example, App.exe /r gives true for a process named App.exe,
        /// while App.exe /R gives false.
        /// </summary>
        private bool GetRunAtStartup()
        {
            Boolean IsRunAtStartup = false;

            if (CheckDoNotRunAtStartupFromRegistry() != "1")
            {
                string RegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
                string strValue = Util.GetHKLMRegistryKey(RegKey, App.AppID);
                if (strValue != null && strValue != "")
                {
                    string[] CmdLineParameter = Util.ParseCmdlineStr(strValue);

                    if (CmdLineParameter.Length > 0)
                    {
                        string ExecutingFileName = Path.GetFileName(Environment.ProcessPath);
                        if (Path.GetFileName(CmdLineParameter[0]).ToLower() == ExecutingFileName.ToLower())
                        {
                            foreach (String Param in CmdLineParameter)
                            {
                                if (Param == "/r")
                                {
                                    IsRunAtStartup = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return IsRunAtStartup;
        }

        /// <summary>
        /// A current-user value of "1" or "0" wins; any other value, including a missing one, falls
        /// back to the machine value, and the raw string is returned.
        /// </summary>
        public static string CheckDoNotRunAtStartupFromRegistry()
        {
            string bRes = MalcolmUtil.GetCurrentUserRegistryKey("", RegKeyDoNotRunAtStartup, "");
            if (bRes != "1" && bRes != "0")
            {
                bRes = MalcolmUtil.GetHKLMAppRegistryKey(RegKeyDoNotRunAtStartup);
            }
            return bRes;
        }

        /// <summary>
        /// Writes only the current-user flag and never the Run entry, so GetRunAtStartup can still
        /// return false when that entry is missing.
        /// </summary>
        private void SetRunAtStartup(Boolean bEnable)
        {
            if (bEnable)
                MalcolmUtil.SetCurrentUserRegistryKey("", RegKeyDoNotRunAtStartup, "0");
            else
                MalcolmUtil.SetCurrentUserRegistryKey("", RegKeyDoNotRunAtStartup, "1");
        }

        /// <summary>
        /// Reads DoNotRunAtSystemTrayWhenClose from Malcolm.ini next to the executable: "1" gives
        /// 1, while "yes", an empty value or a missing file gives -1.
        /// </summary>
        private int GetDoNotRunAtSystemTrayWhenCloseFromIni()
        {
            int Result = -1;

            string FullName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Malcolm.ini");
            if (System.IO.File.Exists(FullName))
            {
                string DefaultReurnStr = "", iniKeyStr = "";
                iniKeyStr = Util.GetIniFileString(FullName, "Settings", "DoNotRunAtSystemTrayWhenClose", DefaultReurnStr);
                if (iniKeyStr != "")
                {
                    try
                    {
                        Result = Convert.ToInt32(iniKeyStr);
                        return Result;
                    }
                    catch (Exception)
                    {
                        return Result;
                    }
                }
                else
                    return Result;
            }
            else
                return Result;
        }

        #endregion

        /// <summary>
        /// A profile change or list change copies the display name into both profile text blocks
        /// and gives each one a tooltip only when its text is trimmed.
        /// </summary>
        private void OnMalcolmProfileStatusChanged(MalcolmProfileStatusID AID)
        {
            if (ProfileMgr == null)
                return;

            switch (AID)
            {
                case MalcolmProfileStatusID.ProfileChanged:
                case MalcolmProfileStatusID.ProfileListChanged:
                    txtProfile.Text = ProfileMgr.GetProfileDisplayName();
                    if (Util.IsTextTrimming(txtProfile))
                        txtProfile.ToolTip = txtProfile.Text;
                    else
                        txtProfile.ToolTip = null;
                    txtProfileName.Text = txtProfile.Text;
                    if (Util.IsTextTrimming(txtProfileName))
                        txtProfileName.ToolTip = txtProfileName.Text;
                    else
                        txtProfileName.ToolTip = null;
                    break;
            }
        }

        /// <summary>
        /// Needs both hardware profile managers. In generation 2, the sender picks the speaker or
        /// microphone button, whose subtitle and avatar follow the event. Otherwise, the active
        /// mode label follows the microphone manager for recording-centric products and the speaker
        /// manager for the rest: a profile named "game" shows the upper-cased title followed by "
        /// GAME", and an empty name clears the label.
        /// </summary>
        private void OnMalcolmHWProfileStatusChanged(Object Sender, MalcolmHWProfileStatusID AID, Boolean AUpdateProfileDetailNow)
        {
            if (SpkHWProfileMgr == null || MicHWProfileMgr == null)
                return;

            if (ProductInfo.IsUIGeneration2())
            {
                CTProfileButton UpdatedButton = null;
                if (Sender == SpkHWProfileMgr)
                {
                    UpdatedButton = btnSpkSettings;
                }
                else if (Sender == MicHWProfileMgr)
                {
                    UpdatedButton = btnMicSettings;
                }
                else
                    return;

                switch (AID)
                {
                    case MalcolmHWProfileStatusID.ProfileNameChanged:
                        UpdatedButton.ProfileSubTitle = (Sender as MalcolmHWProfile).CurrentHWProfileName;
                        break;
                    case MalcolmHWProfileStatusID.ProfileAvatarChanged:
                        UpdatedButton.ProfileAvatar = (Sender as MalcolmHWProfile).CurrentHWProfileAvatar;
                        break;
                    case MalcolmHWProfileStatusID.ProfileSelectedChanged:
                        UpdatedButton.ProfileSubTitle = (Sender as MalcolmHWProfile).CurrentHWProfileName;
                        UpdatedButton.ProfileAvatar = (Sender as MalcolmHWProfile).CurrentHWProfileAvatar;
                        break;
                }
            }
            else
            {
                if (ProductInfo.ShowActiveModeLabel())
                {
                    MalcolmHWProfile UpdatedProfileMgr = null;
                    if (ProductInfo.IsRecordingCentric())
                    {
                        if (Sender == MicHWProfileMgr)
                        {
                            UpdatedProfileMgr = Sender as MalcolmHWProfile;
                        }
                    }
                    else
                    {
                        if (Sender == SpkHWProfileMgr)
                        {
                            UpdatedProfileMgr = Sender as MalcolmHWProfile;
                        }
                    }

                    if (UpdatedProfileMgr != null)
                    {
                        String ModeName = UpdatedProfileMgr.CurrentHWProfileName.ToUpper();
                        if (ModeName != "")
                            lblActiveMode.Content = GetResourceString("resStrActiveModeTitle").ToUpper() + " " + ModeName;
                        else
                            lblActiveMode.Content = "";
                    }
                }
            }
        }

        /// <summary>
        /// Name, info and selection changes of the hybrid profile all refresh both profile text
        /// blocks and their trimming tooltips.
        /// </summary>
        private void OnMalcolmHybridProfileStatusChanged(Object Sender, MalcolmHybridProfileStatusID AID, Boolean AUpdateProfileDetailNow)
        {
            if (HybridProfileMgr == null)
                return;
            switch (AID)
            {
                case MalcolmHybridProfileStatusID.ProfileNameChanged:
                case MalcolmHybridProfileStatusID.ProfileInfoChanged:
                case MalcolmHybridProfileStatusID.ProfileSelectedChanged:
                    txtProfile.Text = HybridProfileMgr.CurrentHybridProfileName;
                    if (Util.IsTextTrimming(txtProfile))
                        txtProfile.ToolTip = txtProfile.Text;
                    else
                        txtProfile.ToolTip = null;
                    txtProfileName.Text = txtProfile.Text;
                    if (Util.IsTextTrimming(txtProfileName))
                        txtProfileName.ToolTip = txtProfileName.Text;
                    else
                        txtProfileName.ToolTip = null;
                    break;
            }
        }

        /// <summary>
        /// Passed to the speaker and headphone pages so they can pause profile updates while they
        /// change THX surround settings.
        /// </summary>
        private void OnTempPauseProfileUpdate(Boolean AEnable)
        {
            if (ProfileMgr != null)
                ProfileMgr.PauseUpdateForTHXSurround(AEnable);
        }

        /// <summary>
        /// Selecting the first item of the active button's feature list raises its SelectionChanged
        /// handler, which then navigates to that feature's page.
        /// </summary>
        private void OnHWProfileEdit()
        {
            if (btnSpkSettings.CurrentSelected)
            {
                listboxSpkFeatures.SelectedIndex = 0;
            }
            else if (btnMicSettings.CurrentSelected)
            {
                listboxMicFeatures.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sends the user back to the profile page of whichever main button owns the open settings
        /// list, with animation.
        /// </summary>
        private void OnHWProfileEditClose()
        {
            if (btnSpkSettings.SettingsSelected)
            {
                SelectMainButton(btnSpkSettings, false, true);
            }
            else if (btnMicSettings.SettingsSelected)
            {
                SelectMainButton(btnMicSettings, false, true);
            }
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Final step of the page animation: AnimateToMalcomPage starts the hide storyboard, its
        /// completion navigates the frame, the rendered content starts the zoom-fade here once, and
        /// the zoom-fade's completion enables navigation again.
        /// </summary>
        private void FrameContentRendered(object sender, EventArgs e)
        {
            if (IsPageAnimating)
            {
                IsPageAnimating = false;
                Storyboard ZoomFadeStoryboard = (Storyboard)this.Resources["ZoomFadeStoryboard"];
                ZoomFadeStoryboard.Begin(this);
            }
        }

        private void HideMainFrameStoryboard_Completed(object sender, EventArgs e)
        {
            MainFrame.Navigate(GetMalcolmPage(CurrentPageID, false));
        }

        private void ZoomFadeStoryboard_Completed(object sender, EventArgs e)
        {
            EnablePageNavigator(true);
        }

        private void EnablePageNavigator(bool AEnable)
        {
            listboxFeatures.IsEnabled = AEnable;
            listboxSpkFeatures.IsEnabled = AEnable;
            listboxMicFeatures.IsEnabled = AEnable;
            listboxDeviceFeatures.IsEnabled = AEnable;
            EnableMainButtonFeatures(AEnable);
        }

        /// <summary>
        /// FindResource throws for a missing key, and the cast throws for a non-string value; both
        /// cases return an empty string.
        /// </summary>
        public String GetResourceString(String ResName)
        {
            string sStr = "";
            try
            {
                sStr = (string)FindResource(ResName);
            }
            catch (Exception)
            {
            }
            return sStr;
        }

        /// <summary>
        /// While a device prompt is open, it only activates the window. Otherwise it first runs a
        /// full or deferred device initialization, or just asks for permission again, and then
        /// shows the window. After a resume or display change while hidden, it shows the window
        /// minimized and off the taskbar before restoring it.
        /// </summary>
        public void ShowApp()
        {
            if (bWaitingForUserResponse)
            {
                Activate();
                return;
            }
            if (DelayDeviceInit || !HasInitialized)
            {
                TryInitializeDevice(true, true);
            }
            else
                UpdateDeviceControlPermissionState(true);
            if (PowerModeResumeWhenInSystray || DisplaySettingsHasChanged)
            {
                PowerModeResumeWhenInSystray = false;
                DisplaySettingsHasChanged = false;
                Util.PrintDebug("Solution for PowerModeResumeWhenInSystray and DisplaySettingsHasChanged");
                ShowInTaskbar = false;
                WindowState = WindowState.Minimized;
                Show();
                WindowState = WindowState.Normal;
                ShowInTaskbar = true;
                Activate();
            }
            else
            {
                Show();
                if (WindowState == WindowState.Minimized)
                    WindowState = WindowState.Normal;
                Activate();
            }
        }

        /// <summary>
        /// Setting CanCloseApp first keeps Window_Closing from cancelling, so the window really
        /// closes.
        /// </summary>
        public void AppExit()
        {
            CanCloseApp = true;
            Close();
        }

        #region Page activities

        /// <summary>
        /// After a context (mode) change, it refreshes the single feature list and resets the pages
        /// only when MalcolmCtrl reports that the refresh succeeded.
        /// </summary>
        private void RefreshModeChange()
        {
            if (MalcolmCtrl.RefreshContext())
            {
                if (MalcolmFtList != null)
                    MalcolmFtList.RefreshList(Visibility.Visible);
                listboxFeatures.Items.Refresh();
                ResetMalcolmPages(true);
            }
        }

        /// <summary>
        /// Handles a change in the features an endpoint supports by matching it against the bound
        /// playback or recording endpoint. For that side only, generation 2 refreshes the context
        /// and permission, the hardware profiles, the button visibility, the list and its pages.
        /// Other generations do the same refresh and then rebuild the single list, the profile page
        /// and the first page. An endpoint that matches neither side is ignored.
        /// </summary>
        private void HandleFeatureRequery(String AEndpointID)
        {
            if (ProductInfo.IsUIGeneration2())
            {
                if (MalcolmCtrl.GetCurrentPlaybackEndpointID() == AEndpointID)
                {
                    if (MalcolmSpkFtList != null)
                    {
                        MalcolmCtrl.RefreshContext(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject());
                        MalcolmCtrl.SetDeviceControlPermissionState(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject(), true);

                        if (SpkHWProfileMgr != null)
                            SpkHWProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject());
                        // The button visibility is recomputed before the list is refreshed,
                        // because the list's item visibility depends on it.
                        btnSpkSettings.Visibility = (HasMainButtonFeaturesPage(btnSpkSettings.FeaturesID))
                            ? (Visibility.Visible) : (Visibility.Collapsed);

                        ResetMalcolmPages(MalcolmFeaturesID.HWSpkProfile);

                        MalcolmSpkFtList.RefreshList((btnSpkSettings.Visibility == Visibility.Visible)
                            ? (Visibility.Collapsed) : (Visibility.Visible));
                        listboxSpkFeatures.Items.Refresh();
                        ResetMalcolmPages(MalcolmSpkFtList.FeaturesList);
                        if (MalcolmDeviceFtList != null)
                        {
                            MalcolmDeviceFtList.RefreshList(Visibility.Visible);
                            listboxDeviceFeatures.Items.Refresh();
                            ResetMalcolmPages(MalcolmFeaturesID.AdvanceFeatures);
                        }
                    }
                    InitializeBatteryStatus();
                }
                else if (MalcolmCtrl.GetCurrentRecordingEndpointID() == AEndpointID)
                {
                    if (MalcolmMicFtList != null)
                    {
                        MalcolmCtrl.RefreshContext(MalcolmCtrl.GetCurrentRecordingSoundcoreObject());
                        MalcolmCtrl.SetDeviceControlPermissionState(MalcolmCtrl.GetCurrentRecordingSoundcoreObject(), true);

                        if (MicHWProfileMgr != null)
                            MicHWProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentRecordingSoundcoreObject());
                        btnMicSettings.Visibility = (HasMainButtonFeaturesPage(btnMicSettings.FeaturesID))
                            ? (Visibility.Visible) : (Visibility.Collapsed);

                        ResetMalcolmPages(MalcolmFeaturesID.HWMicProfile);

                        MalcolmMicFtList.RefreshList((btnMicSettings.Visibility == Visibility.Visible)
                            ? (Visibility.Collapsed) : (Visibility.Visible));
                        listboxMicFeatures.Items.Refresh();
                        ResetMalcolmPages(MalcolmMicFtList.FeaturesList);
                    }
                }
            }
            else
            {
                Boolean FeaturesUpdated = false;
                if (MalcolmCtrl.GetCurrentPlaybackEndpointID() == AEndpointID)
                {
                    MalcolmCtrl.RefreshContext(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject());
                    MalcolmCtrl.SetDeviceControlPermissionState(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject(), true);

                    if (SpkHWProfileMgr != null)
                        SpkHWProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentPlaybackSoundcoreObject());
                    FeaturesUpdated = true;
                    InitializeBatteryStatus();
                }
                else if (MalcolmCtrl.GetCurrentRecordingEndpointID() == AEndpointID)
                {
                    MalcolmCtrl.RefreshContext(MalcolmCtrl.GetCurrentRecordingSoundcoreObject());
                    MalcolmCtrl.SetDeviceControlPermissionState(MalcolmCtrl.GetCurrentRecordingSoundcoreObject(), true);

                    if (MicHWProfileMgr != null)
                        MicHWProfileMgr.InitializeProfileList(MalcolmCtrl.GetCurrentRecordingSoundcoreObject());
                    FeaturesUpdated = true;
                }
                if (FeaturesUpdated && MalcolmFtList != null)
                {
                    MalcolmFtList.RefreshList(Visibility.Visible);
                    listboxFeatures.Items.Refresh();
                    ResetMalcolmPages(MalcolmFtList.FeaturesList);

                    if (ProductInfo.SupportAppProfile())
                        ResetMalcolmPages(MalcolmFeaturesID.Profile);
                    else if (ProductInfo.SupportHybridProfile())
                        ResetMalcolmPages(MalcolmFeaturesID.HybridProfile);
                    // Forced, because the set of features may have changed and the current page
                    // may no longer be listed.
                    ResetToFirstPage(true);
                }
            }
        }

        /// <summary>
        /// Uses the nullable lookup so no page is created just to be stopped; every stored page is
        /// expected to be a MalcolmPage.
        /// </summary>
        private void StopCurrentPageActivities()
        {
            Page CurrentPage = GetMalcolmPage(CurrentPageID, true);
            if (CurrentPage != null)
                (CurrentPage as MalcolmPage).StopActivities();
        }

        private void UnloadAllPages()
        {
            for (int i = 0; i < MalcolmPageList.Length; i++)
            {
                Page MalPage = MalcolmPageList[i];
                if (MalPage != null)
                    (MalPage as MalcolmPage).UnloadPage();
            }
        }

        /// <summary>
        /// Every created page is reset, and only the page at CurrentPageID is asked to update
        /// immediately, and only when the argument is true.
        /// </summary>
        private void ResetMalcolmPages(Boolean AUpdateCurrentPageNow)
        {
            for (int i = 0; i < MalcolmPageList.Length; i++)
            {
                Page MalPage = MalcolmPageList[i];
                if (MalPage != null)
                    (MalPage as MalcolmPage).ResetPage(AUpdateCurrentPageNow && i == (int)CurrentPageID);
            }
        }

        private void ResetMalcolmPages(MalcolmFeaturesID[] FeaturesIDList)
        {
            for (int i = 0; i < FeaturesIDList.Length; i++)
            {
                Page MalPage = GetMalcolmPage(FeaturesIDList[i], true);
                if (MalPage != null)
                    (MalPage as MalcolmPage).ResetPage(FeaturesIDList[i] == CurrentPageID);
            }
        }

        private void ResetMalcolmPages(MalcolmFeaturesID AFeatureID)
        {
            Page MalPage = GetMalcolmPage(AFeatureID, true);
            if (MalPage != null)
                (MalPage as MalcolmPage).ResetPage(AFeatureID == CurrentPageID);
        }

        private void ResetMalcolmPagesDeviceInfo()
        {
            for (int i = 0; i < MalcolmPageList.Length; i++)
            {
                Page MalPage = MalcolmPageList[i];
                if (MalPage != null)
                    (MalPage as MalcolmPage).ResetDeviceInfo();
            }
        }

        /// <summary>
        /// Derives the control group by integer division of the control ID by 100, so ID 305 gives
        /// group 3. Every created page receives the change, flagged when it is the current page;
        /// the speaker/headphone toggle, the battery and the product's miniview page are updated
        /// after that.
        /// </summary>
        private void UpdateMalcolmPageFeature(MalcolmControlID AID)
        {
            MalcolmGroupID GroupID = (MalcolmGroupID)((int)AID / 100);
            for (int i = 0; i < MalcolmPageList.Length; i++)
            {
                Page MalPage = MalcolmPageList[i];
                if (MalPage != null)
                    (MalPage as MalcolmPage).UpdateFeature(GroupID, AID, (i == (int)CurrentPageID));
            }

            if (AID == MalcolmControlID.SpkEnumMultiplexOutputs || AID == MalcolmControlID.SpkMultiplexOutput)
            {
                UpdateSpkHpMultiplex(AID);
            }

            UpdateBatteryStatus(AID);

            if (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Apollo8)
            {
                switch (GroupID)
                {
                    case MalcolmGroupID.THXTruStudioPro:
                    {
                        aplEightPage.RefreshApolloEightPage(AID);
                        break;
                    }
                    case MalcolmGroupID.SpeakerHeadphone:
                    {
                        aplEightPage.RefreshApolloEightPage(AID);
                        break;
                    }
                    case MalcolmGroupID.Equalizer:
                    {
                        aplEightPage.RefreshApolloEightPage(AID);
                        break;
                    }
                }
            }
            else if (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Apollo18)
            {
                switch (GroupID)
                {
                    case MalcolmGroupID.THXTruStudioPro:
                    {
                        MiniSelectionPage.RefreshTHXPage(AID);
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// With ANullable true, it returns the existing page or null. With false, it creates a
        /// missing page first; IDs without a case stay null in either mode. The speaker and
        /// headphone pages subscribe to endpoint-change broadcasts as they are created, and since
        /// creation happens once per slot, each page subscribes once.
        /// </summary>
        private Page GetMalcolmPage(MalcolmFeaturesID AID, Boolean ANullable)
        {
            if (MalcolmPageList[(int)AID] == null && !ANullable)
            {
                switch (AID)
                {
                    case MalcolmFeaturesID.THXTruStudioPro:
                        MalcolmPageList[(int)AID] = new THXTruStudioProPage(MalcolmCtrl);
                        break;
                    case MalcolmFeaturesID.MicLineIn:
                        MalcolmPageList[(int)AID] = new MicLineInPage(MalcolmCtrl, CTAudLib, MicHWProfileMgr, RecordingEndpointChangedProc, new MalcolmPageChangedNotify(OnHWProfileEditClose));
                        break;
                    case MalcolmFeaturesID.ScoutMode:
                        MalcolmPageList[(int)AID] = new ScoutModePage(MalcolmCtrl);
                        break;
                    case MalcolmFeaturesID.SpeakerHeadphone:
                        SpeakerConfigMultiPage SpeakerHPPage = new SpeakerConfigMultiPage(MalcolmCtrl, CTAudLib, OnTempPauseProfileUpdate);
                        ActivePlaybackEndpointChanged += SpeakerHPPage.HandleActivePlaybackEndpointChanged;
                        MalcolmPageList[(int)AID] = SpeakerHPPage;
                        break;
                    case MalcolmFeaturesID.SpeakerModel:
                        SpeakerConfigMultiPage SpeakerModelPage = new SpeakerConfigMultiPage(MalcolmCtrl, CTAudLib, OnTempPauseProfileUpdate);
                        ActivePlaybackEndpointChanged += SpeakerModelPage.HandleActivePlaybackEndpointChanged;
                        MalcolmPageList[(int)AID] = SpeakerModelPage;
                        break;
                    case MalcolmFeaturesID.Headphone:
                        HeadphonePage HeadphoneeMod = new HeadphonePage(MalcolmCtrl, CTAudLib, OnTempPauseProfileUpdate);
                        ActivePlaybackEndpointChanged += HeadphoneeMod.HandleActivePlaybackEndpointChanged;
                        MalcolmPageList[(int)AID] = HeadphoneeMod;
                        break;
                    case MalcolmFeaturesID.Cinematic:
                        MalcolmPageList[(int)AID] = new CinematicPage(MalcolmCtrl, CTAudLib, EncoderMgr);
                        break;
                    case MalcolmFeaturesID.Mixer:
                        MalcolmPageList[(int)AID] = new MixerPage(MalcolmCtrl, CTAudLib);
                        break;
                    case MalcolmFeaturesID.Equalizer:
                        MalcolmPageList[(int)AID] = new EqualizerPage(MalcolmCtrl);
                        break;
                    case MalcolmFeaturesID.Karaoke:
                        MalcolmPageList[(int)AID] = new KaraokePage(MalcolmCtrl, CTAudLib, MicHWProfileMgr);
                        break;
                    case MalcolmFeaturesID.JackSetup:
                        MalcolmPageList[(int)AID] = new JackSetupPage(MalcolmCtrl);
                        break;
                    case MalcolmFeaturesID.EAXReverb:
                        MalcolmPageList[(int)AID] = new EAXReverbPage(MalcolmCtrl);
                        break;
                    case MalcolmFeaturesID.AdvanceFeatures:
                        MalcolmPageList[(int)AID] = new AdvanceFeaturesPage(MalcolmCtrl, CTAudLib, EncoderMgr);
                        break;
                    case MalcolmFeaturesID.SBUpgradePage:
                        MalcolmPageList[(int)AID] = new SBUpgradeDemoPage();
                        break;
                    case MalcolmFeaturesID.SBGamingPage:
                        MalcolmPageList[(int)AID] = new SBGamingDemoPage();
                        break;
                    case MalcolmFeaturesID.THXDemoPage:
                        MalcolmPageList[(int)AID] = new THXDemoPage(CTAudLib);
                        break;
                    case MalcolmFeaturesID.CrystalVoiceDemoPage:
                        MalcolmPageList[(int)AID] = new CrystalVoiceDemoPage(CTAudLib);
                        break;
                    case MalcolmFeaturesID.Profile:
                        MalcolmPageList[(int)AID] = new ProfilePage(ProfileMgr);
                        break;
                    case MalcolmFeaturesID.HWSpkProfile:
                        MalcolmPageList[(int)AID] = new HWProfilePage(SpkHWProfileMgr, new MalcolmPageChangedNotify(OnHWProfileEdit));
                        break;
                    case MalcolmFeaturesID.HWMicProfile:
                        MalcolmPageList[(int)AID] = new HWProfilePage(MicHWProfileMgr, new MalcolmPageChangedNotify(OnHWProfileEdit));
                        break;
                    case MalcolmFeaturesID.SBXEqualizer:
                        MalcolmPageList[(int)AID] = new MultiplePage(MalcolmCtrl, SpkHWProfileMgr, new MalcolmPageChangedNotify(OnHWProfileEditClose));
                        break;
                    case MalcolmFeaturesID.ProductPage:
                        MalcolmPageList[(int)AID] = new ProductPage(CTAudLib);
                        break;
                    case MalcolmFeaturesID.HybridProfile:
                        MalcolmPageList[(int)AID] = new HybridProfilePage(HybridProfileMgr);
                        break;
                }
            }
            return MalcolmPageList[(int)AID];
        }

        /// <summary>
        /// Switches pages at once, without animation; CurrentPageID is set before the page is
        /// fetched, so resets see the new ID.
        /// </summary>
        private void SelectMalcomPage(MalcolmFeaturesID AID)
        {
            CurrentPageID = AID;
            MainFrame.Navigate(GetMalcolmPage(CurrentPageID, false));
        }

        /// <summary>
        /// Does nothing when the page is already current. Otherwise it disables navigation, paints
        /// a snapshot of the previous page into the transition grid and starts the hide storyboard,
        /// whose completion navigates to the new page.
        /// </summary>
        private void AnimateToMalcomPage(MalcolmFeaturesID AID)
        {
            if (CurrentPageID == AID)
                return;

            int PreviouPageID = (int)CurrentPageID;
            CurrentPageID = AID;
            if (IsPageAnimated)
            {
                IsPageAnimating = true;
                EnablePageNavigator(false);
                gridTransition.Background = new VisualBrush(MalcolmPageList[PreviouPageID]);
                Storyboard HideMainFrameStoryboard = (Storyboard)this.Resources["HideMainFrameStoryboard"];
                HideMainFrameStoryboard.Begin(this);
            }
            else
                MainFrame.Navigate(GetMalcolmPage(CurrentPageID, false));
        }
        #endregion

        /// <summary>
        /// An empty hardware ID hides the product button. In the generation 1/3 layout, the mode
        /// button is shown disabled with the product style and logo, and the text title appears
        /// only when there is no logo. In the generation 2 layout, the device info button and the
        /// resources button are shown and enabled together.
        /// </summary>
        public void UpdateProductButton(String AHardwareID)
        {
            if (gridFeatureV1.Visibility == Visibility.Visible)
            {
                btnMode.Visibility = (AHardwareID != "") ? Visibility.Visible : Visibility.Collapsed;
                if (btnMode.Visibility == Visibility.Visible)
                {
                    btnMode.IsEnabled = false;

                    Style ProductModeButtonStyle = ProductInfo.GetProductModeButtonStyle();
                    if (ProductModeButtonStyle != null)
                    {
                        btnMode.Style = ProductModeButtonStyle;
                    }

                    if (ProductInfo.ShowActiveModeLabel())
                    {
                        lblActiveMode.Visibility = Visibility.Visible;
                        if (AHardwareID == "")
                            lblActiveMode.Content = "";
                    }
                    else
                        lblActiveMode.Visibility = Visibility.Hidden;

                    imgModeProduct.Source = ProductInfo.GetProductLogo(AHardwareID);
                    if (imgModeProduct.Source != null)
                        tblkModeMainTitle.Visibility = Visibility.Hidden;
                    else
                        tblkModeMainTitle.Visibility = Visibility.Visible;
                }
            }
            else if (gridFeatureV2.Visibility == Visibility.Visible)
            {
                btnDeviceInfo.Visibility = (AHardwareID != "") ? Visibility.Visible : Visibility.Collapsed;
                btnResources.IsEnabled = (btnDeviceInfo.Visibility == Visibility.Visible);
                if (btnDeviceInfo.Visibility == Visibility.Collapsed)
                    return;
                btnDeviceInfo.DeviceLogo = ProductInfo.GetDeviceLogo(AHardwareID);
            }

        }

        #region Malcolm callback

        /// <summary>
        /// Queues the callback onto the window's dispatcher at Normal priority, so the handler runs
        /// on the UI thread in arrival order.
        /// </summary>
        private void OnMalcolmCallback(_etEventMask AEventMask, MalcolmControlID AID, UInt32 AParam, String AEndpointID)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new MalcolmCallbackFunction(HandleMalcolmCallback), AEventMask, AID, AParam, AEndpointID);
        }

        /// <summary>
        /// A change of the permission state revokes control. A device reset marks a forced rebind
        /// and runs it now, or defers it while the window is hidden or minimized. Every other event
        /// runs between a wait on MalCallbackObjectHandle and a SetEvent in finally, so an
        /// exception cannot leave the event unsignalled.
        /// </summary>
        private void HandleMalcolmCallback(_etEventMask AEventMask, MalcolmControlID AID, UInt32 AParam, String AEndpointID)
        {
            if (AID == MalcolmControlID.DeviceControlPermissionState)
            {
                UpdateDeviceControlPermissionState(false);
            }
            else if (AEventMask == _etEventMask.etEventMask_DeviceReset)
            {
                Util.PrintDebug("Start Handle Callback: Device Reset");
                ForceInitDevice = true;
                if (WindowState == WindowState.Minimized || !IsVisible)
                    DelayDeviceInit = true;
                else
                    TryInitializeDevice(true, true);
                Util.PrintDebug("Finish Handle Callback: Device Reset");
            }
            else
            {
                WaitForSingleObject(MalCallbackObjectHandle, INFINITE);
                try
                {
                    Util.PrintDebug("Start Handle Callback: " + AID.ToString() + " / " + AEventMask);

                    switch (AEventMask)
                    {
                        case _etEventMask.etEventMask_RequeryFeatureSupport:
                            HandleFeatureRequery(AEndpointID);
                            break;
                        case _etEventMask.etEventMask_ContextChanged:
                            RefreshModeChange();
                            break;
                        case _etEventMask.etEventMask_ParamChanged:
                        case _etEventMask.etEventMask_DspMbrGroupChanged:
                        case _etEventMask.etEventMask_RequiredRefresh:
                            // Events that carry no valid control ID are skipped. Otherwise the
                            // change reaches the pages, the profile modified check and the profile
                            // managers, which get true as their last argument when their settings
                            // button is not the current selection.
                            if (AID != MalcolmControlID.Invalid)
                            {
                                UpdateMalcolmPageFeature(AID);
                                if (ProfileMgr != null)
                                    ProfileMgr.CheckModified(AID);
                                if (SpkHWProfileMgr != null)
                                    SpkHWProfileMgr.UpdateHWProfile(AID, AParam, AEndpointID, !btnSpkSettings.CurrentSelected);
                                if (MicHWProfileMgr != null)
                                    MicHWProfileMgr.UpdateHWProfile(AID, AParam, AEndpointID, !btnMicSettings.CurrentSelected);
                                if (HybridProfileMgr != null)
                                    HybridProfileMgr.UpdateHybridProfile(AID, AParam, AEndpointID, !btnSpkSettings.CurrentSelected);
                            }
                            break;
                        case _etEventMask.etEventMask_AlgorithmApplied:
                            break;
                    }
                    Util.PrintDebug("Finish Handle Callback: " + AID.ToString() + " / " + AEventMask);
                }
                finally
                {
                    SetEvent(MalCallbackObjectHandle);
                }
            }
        }
        #endregion

        #region Audio device notify callback
        private void OnAudLibMasterVolumeCallback(double AVolume, bool AMute)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new AudioLibMasterVolumeCallbackFunction(HandleAudLibMasterVolumeCallback), AVolume, AMute);
        }

        private void OnAudLibDeviceNotifyCallback(MalcolmLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MalcolmLegacy.CTREGISTERNOTIFYPROC_DATA AData)
        {
            this.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new AudioLibDeviceNotifyCallbackHandle(HandleAudLibDeviceNotifyCallback), ADeviceNotify, AData);
        }

        /// <summary>
        /// Mirrors the system volume and mute state into both sliders while bUpdateUI keeps the
        /// change handlers from writing them back.
        /// </summary>
        private void HandleAudLibMasterVolumeCallback(double AVolume, bool AMute)
        {
            bUpdateUI = true;
            sldrMasterVolume.VolumeValue = AVolume;
            sldrMasterVolume.IsMute = AMute;
            SldrMiniMasterVolume.VolumeValue = AVolume;
            SldrMiniMasterVolume.IsMute = AMute;

            Util.PrintDebug("Playback Master Volume Changed: " + AVolume.ToString() + "Is Muted: " + AMute.ToString());
            bUpdateUI = false;
        }

        /// <summary>
        /// Turns a device notification into actions. Property changes, unknown messages and
        /// notifications without an endpoint ID are ignored. Each message type sets flags, then the
        /// handler chooses whether to reinitialize now, after DeviceTimer, or when the window is
        /// next shown. After that it tracks the active playback endpoint, the master volume and the
        /// microphone state.
        /// </summary>
        private void HandleAudLibDeviceNotifyCallback(MalcolmLegacy.CTREGISTERNOTIFYPROCMSG ADeviceNotify, MalcolmLegacy.CTREGISTERNOTIFYPROC_DATA AData)
        {
            if (ADeviceNotify == MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_PropertyValueChanged
                || ADeviceNotify == MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_Unknown)
                return;

            if (AData.lpcwszAudEndpointID == null)
            {
                Util.PrintDebug("HandleAudLibDeviceNotifyCallback: Endpoint ID is null");
                return;
            }
            String NotifyEndpointID = AData.lpcwszAudEndpointID;

            bool InitializeDevice = false;
            bool UpdateMasterVolume = false;
            bool UpdateRecordingDeviceStatus = false;
            bool UpdatePageInfo = false;
            bool CheckCurrentEndpoint = false;
            bool DeviceTimerDelay = false;

            switch (ADeviceNotify)
            {
                case MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DefaultDeviceChanged:
                    if (AData.dataflowAudEndpoint == MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Render)
                    {
                        // A new default render device starts a rebind only when it differs from
                        // the bound playback endpoint and the product follows the Windows default;
                        // the master volume follows only the console role.
                        InitializeDevice = ((CTAudLib.PlaybackEndpointID != NotifyEndpointID) && ProductInfo.AllowEndpointFollowWindowsDefault());
                        UpdateMasterVolume = (AData.roleAudEndpoint == MalcolmLegacy.CTAUDENDPOINTROLE.CTAUDENDPOINTROLE_Console) && ProductInfo.SupportWindowsMasterVolumeControl();
                    }
                    else
                    {
                        UpdateRecordingDeviceStatus = true;
                    }
                    CheckCurrentEndpoint = true;
                    Util.PrintDebug("Default Device Changed:" + NotifyEndpointID);
                    break;
                case MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceAdded:
                    // An added device starts a rebind when no playback endpoint is bound, or, for
                    // non-card products, when no recording endpoint is bound.
                    if (CTAudLib.PlaybackEndpointID == "")
                    {
                        InitializeDevice = true;
                    }
                    else if (!ProductInfo.IsMalcolmCardProduct())
                    {
                        InitializeDevice = (CTAudLib.RecordingEndpointID == "");
                    }
                    Util.PrintDebug("Device Added:" + NotifyEndpointID);
                    break;
                case MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceRemoved:
                    InitializeDevice = ((CTAudLib.PlaybackEndpointID == NotifyEndpointID) || (CTAudLib.RecordingEndpointID == NotifyEndpointID));
                    Util.PrintDebug("Device Removed:" + NotifyEndpointID);
                    break;
                case MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceStateChanged:
                    if (ProductInfo.IsMalcolmCardProduct())
                    {
                        // Card products rebind on a state change of the bound playback endpoint,
                        // or of any endpoint when none is bound, and also of the active endpoint
                        // when dual endpoints are supported. The bound endpoint becoming
                        // not-present selects the 10-second timer delay.
                        InitializeDevice = (CTAudLib.PlaybackEndpointID == "" || CTAudLib.PlaybackEndpointID == NotifyEndpointID);
                        if (ProductInfo.SupportDualEndpoint())
                            InitializeDevice = (InitializeDevice || CTAudLib.ActivePlaybackEndpointID == NotifyEndpointID);

                        if (CTAudLib.PlaybackEndpointID == NotifyEndpointID || CTAudLib.ActivePlaybackEndpointID == NotifyEndpointID)
                        {
                            DeviceTimerDelay = (AData.stateAudEndpoint == MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_NotPresent);
                            Util.PrintDebug("Current Playback Endpoint State: " + AData.stateAudEndpoint.ToString());
                        }
                        
                    }
                    else
                    {
                        // Other products rebind when a bound endpoint changes state, or when any
                        // endpoint becomes active while one side is unbound. For U3B20 hardware
                        // within 30 seconds of a resume, the longer delay applies: resumed 12
                        // seconds ago with recording unbound gives a 10-second wait.
                        InitializeDevice = ((CTAudLib.PlaybackEndpointID == NotifyEndpointID) ||
                            (CTAudLib.RecordingEndpointID == NotifyEndpointID)) ||
                            ((CTAudLib.PlaybackEndpointID == "" || CTAudLib.RecordingEndpointID == "") &&
                            (AData.stateAudEndpoint == MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active));
                        if (ProductInfo.IsU3B20Device(CTAudLib.HardwareID))
                        {
                            if (InitializeDevice)
                            {
                                if ((DateTime.Now - PowerModeResumeTime).TotalSeconds < 30)
                                {
                                    DeviceTimerDelay = (AData.stateAudEndpoint == MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_NotPresent)
                                        || (CTAudLib.PlaybackEndpointID == "" || CTAudLib.RecordingEndpointID == "");
                                }
                                Util.PrintDebug("Current Endpoint State: " + AData.stateAudEndpoint.ToString() + ", bInitializeDevice: " + InitializeDevice.ToString() + ", bDeviceTimerDelay: " + DeviceTimerDelay.ToString());
                            }
                        }
                    }
                    UpdatePageInfo = true;
                    Util.PrintDebug("Device State Changed:" + NotifyEndpointID);
                    break;
            }

            if (InitializeDevice)
            {
                bool ForceRefreshDevice = false;
                OperatingSystem OS = System.Environment.OSVersion;
                Int32 MajorVersion = OS.Version.Major;
                // On Windows 10 and later, a removal or a change to not-present is handled at once
                // even while the window is hidden; because && binds tighter than ||, the
                // not-present test applies only to state changes.
                if (MajorVersion >= 10)
                {
                    if (ADeviceNotify == MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceRemoved || ADeviceNotify == MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceStateChanged && AData.stateAudEndpoint == MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_NotPresent)
                        ForceRefreshDevice = true;
                }
                Util.PrintDebug("ForceRefreshDevice:" + ForceRefreshDevice.ToString());

                if ((WindowState == WindowState.Minimized || !IsVisible) && !ForceRefreshDevice)
                {
                    DelayDeviceInit = true;
                    // For USB products, losing the bound playback endpoint while hidden also
                    // forces the deferred rebind, so it runs even if the same endpoint comes back.
                    if (CTAudLib.PlaybackEndpointID == NotifyEndpointID && ProductInfo.IsUSBProduct())
                    {
                        if (ADeviceNotify == MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceRemoved || ADeviceNotify == MalcolmLegacy.CTREGISTERNOTIFYPROCMSG.CTREGISTERNOTIFYPROCMSG_DeviceStateChanged)
                        {
                            ForceInitDevice = true;
                        }
                    }
                }
                else
                {
                    if (ProductInfo.IsMalcolmCardProduct() || (CTAudLib.HardwareID != "" && ProductInfo.IsU3B20Device(CTAudLib.HardwareID)))
                    {
                        // For Trumpet WDM issue workaround, U3B20
                        Util.PrintDebug("Device Timer Start:"+ DateTime.Now);
                        // Stopping before starting restarts the countdown, so repeated
                        // notifications push the single initialization to after the last one.
                        DeviceTimer.Stop();
                        if (DeviceTimerDelay)
                            DeviceTimer.Interval = new TimeSpan(0, 0, 10);
                        else
                            DeviceTimer.Interval = new TimeSpan(0, 0, 2);
                        DeviceTimer.Start();
                    }
                    else
                    {
                        if (ProductInfo.GetMalcolmProductID() == MalcolmProductID.Trumpet)
                        {
                            // For Trumpet WDM issue workaround
                            Util.PrintDebug("Trumpet device temporarily disconnected, delay 5 sec");
                            System.Threading.Thread.Sleep(5000);
                        }
                        Util.PrintDebug("HandleAudLibDeviceNotifyCallback, B4 TryInitializeDevice");
                        TryInitializeDevice(false, false);
                    }
                }
            }

            // With dual endpoints, the active playback endpoint is re-evaluated on any change to
            // active or not-present, whether or not a rebind was started.
            if (ProductInfo.SupportDualEndpoint())
            {
                if (AData.stateAudEndpoint == MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_NotPresent ||
                    AData.stateAudEndpoint == MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active)
                {
                    CheckActivePlaybackEndpoint(NotifyEndpointID, AData.stateAudEndpoint);
                }
            }

            if (UpdateMasterVolume)
            {
                Boolean IsMasterVolumeCallbackRegistered = false;
                if (CTAudLib.UpdateWindowsPlaybackEndptID(NotifyEndpointID, ref IsMasterVolumeCallbackRegistered))
                {
                    UpdateMasterVolumeControls(IsMasterVolumeCallbackRegistered);
                }
            }

            if (UpdateRecordingDeviceStatus)
            {
                if (CTAudLib.UpdateWindowsRecordingEndptID(NotifyEndpointID, AData.roleAudEndpoint))
                {
                    UpdateMalcolmPageFeature(MalcolmControlID.MicWindowsDefault);
                }
            }

            if (ProductInfo.IsCreativeProduct())
            {
                if (UpdatePageInfo) // Update Page for universal adapters with multi endpoint
                {
                    if (MalLgcyLib.IsEndpointInfo(NotifyEndpointID, CTAudLib.AdapterName, MalcolmLegacy.CTAUDENDPOINTDATAFLOW.CTAUDENDPOINTDATAFLOW_Capture))
                    {
                        UpdateMalcolmPageFeature(MalcolmControlID.MicVIPSourceSelect);
                    }
                }
            }
            else
            {
                // Non-product adapters refresh the microphone source selection for endpoints on
                // the same adapter, except for default-device changes.
                if (!CheckCurrentEndpoint && CheckIfSameAdapterName(NotifyEndpointID))
                    UpdateMalcolmPageFeature(MalcolmControlID.MicVIPSourceSelect);
            }
        }

        /// <summary>
        /// Stopping first makes the timer fire once per start before the deferred initialization
        /// runs.
        /// </summary>
        private void DeviceTimer_Tick(object sender, EventArgs e)
        {
            DeviceTimer.Stop();
            Util.PrintDebug("Device Timer Execute:" + DateTime.Now);
            TryInitializeDevice(false, false);
        }

        private Boolean CheckIfSameAdapterName(String AEndpointID)
        {
            return (CTAudLib.AdapterName == MalLgcyLib.GetEndpointAdapterName(AEndpointID));
        }

        /// <summary>
        /// Keeps the active playback endpoint current. The bound endpoint becoming active makes it
        /// active; if the bound endpoint goes inactive, the adapter's active speaker is used
        /// instead. If the active endpoint goes inactive, it falls back to the bound endpoint when
        /// that is active, or to an empty ID. A newly active speaker on the same adapter is used
        /// only when the bound endpoint is inactive. Subscribers are notified only when the ID
        /// really changes.
        /// </summary>
        private void CheckActivePlaybackEndpoint(string AEndpointID, MalcolmLegacy.CTAUDENDPOINTSTATE AEndpointState)
        {
            string OriginalEndpointID = CTAudLib.ActivePlaybackEndpointID;
            if (AEndpointID == CTAudLib.PlaybackEndpointID)
            {
                if (AEndpointState == MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active)
                    CTAudLib.ActivePlaybackEndpointID = AEndpointID;
                else
                {
                    MalcolmLegacy.CTAUDADAPTER Adapter = new MalcolmLegacy.CTAUDADAPTER();
                    // The adapter structure carries its own size and is released after the lookup.
                    Adapter.dwSize = (UInt32)Marshal.SizeOf(Adapter);
                    Adapter.lpwszFriendlyName = CTAudLib.AdapterName;
                    CTAudLib.ActivePlaybackEndpointID = MalLgcyLib.GetActiveSpeakerEndpointID(Adapter);
                    MalcolmLegacy.CSCTReleaseAudioAdapter(ref Adapter);
                }
            }
            else if (AEndpointID == CTAudLib.ActivePlaybackEndpointID)
            {
                if (AEndpointState != MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active)
                {
                    if (MalLgcyLib.IsEndpointActive(CTAudLib.PlaybackEndpointID))
                        CTAudLib.ActivePlaybackEndpointID = CTAudLib.PlaybackEndpointID;
                    else
                        CTAudLib.ActivePlaybackEndpointID = "";

                }
            }
            else if (AEndpointState == MalcolmLegacy.CTAUDENDPOINTSTATE.CTAUDENDPOINTSTATE_Active && MalLgcyLib.IsEndpointInfo(AEndpointID, CTAudLib.AdapterName, MalcolmLegacy.CTAUDENDPOINTTYPE.CTAUDENDPOINTTYPE_Speaker))
            {
                if (MalLgcyLib.IsEndpointActive(CTAudLib.PlaybackEndpointID))
                    CTAudLib.ActivePlaybackEndpointID = CTAudLib.PlaybackEndpointID;
                else
                    CTAudLib.ActivePlaybackEndpointID = AEndpointID;
            }

            if (CTAudLib.ActivePlaybackEndpointID != OriginalEndpointID)
            {
                BroadcastActivePlaybackEndpointChanged();
            }
        }

        /// <summary>
        /// Updates the media player's output endpoint first and then notifies the page subscribers;
        /// the null check covers the case where no page has subscribed.
        /// </summary>
        private void BroadcastActivePlaybackEndpointChanged()
        {
            Util.PrintDebug("Active playback endpoint changed to " + CTAudLib.ActivePlaybackEndpointID);
            UpdateCTMediaPlayerEndpoint();
            if (ActivePlaybackEndpointChanged != null) ActivePlaybackEndpointChanged();
        }

        #endregion

        /// <summary>
        /// Keeps the media player window next to the main window. With more than one monitor, it
        /// records whether the latest move put the window on another monitor, which the next
        /// display settings change acts on.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            CTMediaPlayerWindow MediaPlayerWindow = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            if ((MediaPlayerWindow != null) && MediaPlayerWindow.Visibility == Visibility.Visible)
                MediaPlayerWindow.UpdatePosition();

            if (ScreenCount > 1)
            {
                IntPtr hWnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                System.Windows.Forms.Screen AppForm = System.Windows.Forms.Screen.FromHandle(hWnd);
                Boolean DeviceNameChanged = (AppForm.DeviceName != ScreenDeviceName);
                if (DeviceNameChanged)
                {
                    ScreenDeviceChanged = true;
                    ScreenDeviceName = AppForm.DeviceName;
                }
                else
                {
                    ScreenDeviceChanged = false;
                }
            }
        }

        #region Media Player

        private void UpdateCTMediaPlayerEndpoint()
        {
            CTMediaPlayerWindow MediaPlayerWindow = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            if (MediaPlayerWindow != null)
            {
                // With dual endpoints, playback follows the active endpoint rather than the bound
                // one.
                string ActivePlaybackEndpointID = ProductInfo.SupportDualEndpoint() ? CTAudLib.ActivePlaybackEndpointID : CTAudLib.PlaybackEndpointID;
                MediaPlayerWindow.SetEndpointID(ActivePlaybackEndpointID);
            }
        }

        #endregion

        #region UI Events

        #region Window

        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks start a drag, so double-clicks on the title are not turned into
            // moves.
            if (e.ClickCount <= 1)
                DragWindow(sender, e);
        }
        #endregion

        #region Modes

        private void btnMode_Click(object sender, RoutedEventArgs e)
        {
            if (!popupModes.IsOpen)
            {
                popupModes.IsOpen = true;
            }
        }

        /// <summary>
        /// Each mode button's Tag must hold an _etContext; a bad tag or a failed context change is
        /// swallowed, and the popup closes either way.
        /// </summary>
        private void btnSelectMode_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                try
                {
                    _etContext AContext = (_etContext)(sender as Button).Tag;
                    MalcolmCtrl.ChangeContext(AContext, false);
                }
                catch { }
            }
            popupModes.IsOpen = false;
        }

        #endregion

        #region Features

        /// <summary>
        /// Ignores the -1 selections that code produces when it clears a list. A selection in a
        /// different list box clears the previous one's selection, and reselecting the current page
        /// does nothing. Otherwise it deselects the main and device buttons, marks which settings
        /// list owns the selection and animates to the chosen page.
        /// </summary>
        private void listboxFeatures_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox)
            {
                ListBox SelectedListBox = sender as ListBox;
                if (SelectedListBox.SelectedIndex == -1)
                {
                    return;
                }

                if (CurrentSelectedListBox != SelectedListBox)
                {
                    if (CurrentSelectedListBox != null)
                        CurrentSelectedListBox.SelectedIndex = -1;
                    CurrentSelectedListBox = SelectedListBox;
                }

                if (CurrentPageID == ((MalcolmFeaturesObject)SelectedListBox.SelectedItem).ID)
                    return;

                btnProfile.IsChecked = false;

                UnselectPageGroup(true, false, true);
                btnSpkSettings.SettingsSelected = (sender == listboxSpkFeatures);
                btnMicSettings.SettingsSelected = (sender == listboxMicFeatures);
                AnimateToMalcomPage(((MalcolmFeaturesObject)SelectedListBox.SelectedItem).ID);
            }
        }

        /// <summary>
        /// Reselecting the current button only reloads its page when AForceLoadPage is set. A new
        /// button clears the old one's flags, deselects the feature lists, becomes both current and
        /// settings-selected and opens its page, with or without animation.
        /// </summary>
        private void SelectMainButton(CTProfileButton AMainButton, Boolean AForceLoadPage, Boolean AAnimatePage)
        {
            if (CurrentMainButton == AMainButton)
            {
                if (AForceLoadPage)
                    SelectMalcomPage(AMainButton.FeaturesID);
            }
            else
            {
                CTProfileButton SettingsSelectedMainButton = GetSettingsSelectedMainButton();

                if (CurrentMainButton != null)
                {
                    CurrentMainButton.SettingsSelected = false;
                    CurrentMainButton.CurrentSelected = false;
                }
                CurrentMainButton = AMainButton;

                if (AMainButton != null)
                {
                    UnselectPageGroup(false, true, true);
                    AMainButton.CurrentSelected = true;
                    AMainButton.SettingsSelected = true;

                    // CurrentMainButton already holds the new button at this point, so only a
                    // different button that owned the settings list loses that state.
                    HideFeaturesListBox(SettingsSelectedMainButton);

                    if (AAnimatePage)
                        AnimateToMalcomPage(AMainButton.FeaturesID);
                    else
                        SelectMalcomPage(AMainButton.FeaturesID);
                }
            }
        }

        /// <summary>
        /// Selects the product page unless it is already selected, in which case AForceLoadPage
        /// decides whether to reload it.
        /// </summary>
        private void SelectProductPage(Boolean AForceLoadPage, Boolean AAnimatePage)
        {
            if (btnDeviceInfo.CurrentSelected)
            {
                if (AForceLoadPage)
                    SelectMalcomPage(MalcolmFeaturesID.ProductPage);
            }
            else
            {
                UnselectPageGroup(true, true, false);
                btnDeviceInfo.CurrentSelected = true;
                if (AAnimatePage)
                    AnimateToMalcomPage(MalcolmFeaturesID.ProductPage);
                else
                    SelectMalcomPage(MalcolmFeaturesID.ProductPage);
            }
        }

        /// <summary>
        /// Clears whichever groups are requested; only one of the speaker or microphone buttons is
        /// cleared because of the else-if, and CurrentMainButton is reset whenever main buttons are
        /// cleared.
        /// </summary>
        private void UnselectPageGroup(Boolean AMainButton, Boolean AFeatureListBox, Boolean ADeviceButton)
        {
            if (AMainButton)
            {
                if (btnSpkSettings.SettingsSelected)
                {
                    btnSpkSettings.SettingsSelected = false;
                    btnSpkSettings.CurrentSelected = false;
                }
                else if (btnMicSettings.SettingsSelected)
                {
                    btnMicSettings.SettingsSelected = false;
                    btnMicSettings.CurrentSelected = false;
                }
                CurrentMainButton = null;
            }
            if (AFeatureListBox)
            {
                if (CurrentSelectedListBox != null)
                {
                    CurrentSelectedListBox.SelectedIndex = -1;
                    CurrentSelectedListBox = null;
                }
            }
            if (ADeviceButton)
                btnDeviceInfo.CurrentSelected = false;
        }

        private CTProfileButton GetSettingsSelectedMainButton()
        {
            for (int i = 0; i < MalcolmMainButtonList.Count; i++)
            {
                if (MalcolmMainButtonList[i].SettingsSelected)
                    return MalcolmMainButtonList[i];
            }
            return null;
        }
        #endregion

        #region Menu Item
        // This event handler is used to close the combobox when clicking the menu item.
        private void CloseCmbBox(object sender)
        {
            // Closes the combo box either when it is the sender or when it is the logical parent
            // of the menu item that was clicked.
            ComboBox myCmbBox = null;
            if (sender is MenuItem)
            {
                if ((sender as MenuItem).Parent is ComboBox)
                    myCmbBox = (sender as MenuItem).Parent as ComboBox;
            }
            else if (sender is ComboBox)
            {
                myCmbBox = sender as ComboBox;
            }
            if (myCmbBox != null)
            {
                myCmbBox.IsDropDownOpen = false;
            }
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            CTMediaPlayerWindow MediaPlayerWindow = CTSingleMediaPlayerMgr.GetCTMediaPlayerWindow();
            if ((MediaPlayerWindow != null) && MediaPlayerWindow.IsPlayerActive)
            {
                MediaPlayerWindow.SetWindowSizeToZero(false);
            }
            WindowState = WindowState.Minimized;
        }

        private void cmboxOptions_KeyDown(Object sender, KeyEventArgs e)
        {
            // Return opens the options drop-down.
            if (e.Key == Key.Return)
                cmboxOptions.IsDropDownOpen = true;
        }

        private void cmboxOptions_PreviewKeyDown(Object sender, KeyEventArgs e)
        {
            // While the drop-down is closed, Up and Down are swallowed so arrow keys do not change
            // the selection; when open, the keys pass to the combo box.
            if (cmboxOptions.IsDropDownOpen)
            {
                // Let the default combobox operation go first.
                return;
            }
            else if (e.Key == Key.Down || e.Key == Key.Up)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs the native selection dialog, adapter-based or endpoint-based. A result of 1
        /// rebinds, forcing it when the bound Bluetooth adapter is not connected, and prompting
        /// when dual endpoints are supported. A result of 0 reports that there is no audio device;
        /// other results are ignored.
        /// </summary>
        private void ShowDeviceSelection()
        {
            int ShowEndpointSelectionResult;
            if (ProductInfo.IsAdapterCentric())
            {
                ShowEndpointSelectionResult = MalLgcyLib.ShowAdapterSelection(App.AppID, App.AppTitle, GetResourceString("resStrAdapterSelectionMsg"));
            }
            else
                ShowEndpointSelectionResult = MalLgcyLib.ShowEndpointSelection(App.AppID, App.AppTitle, GetResourceString("resStrDeviceSelectionMsg"));
            switch (ShowEndpointSelectionResult)
            {
                case 1:
                {  // A disconnected Bluetooth audio device needs to be initialized again by force
                    if (bIsBTAudioDevice && !bIsBTAudioDeviceConnected)
                    {
                        // "Initialize Device: " function will return immediately when it detect same adapter. Need to break this limitation.
                        ForceInitDevice = true;
                        TryInitializeDevice(ProductInfo.SupportDualEndpoint(), true);
                    }
                    else
                    {
                        TryInitializeDevice(ProductInfo.SupportDualEndpoint(), false);
                    }
                }
                break;
                case 0:
                    MessageBox.Show(GetResourceString("resStrErrNoAudioDevice"), App.AppTitle);
                    break;
            }
        }

        private void ShowLanguageSelection()
        {
            int LanguageSelectionResult = 0;
            // A non-negative return means the selector ran; a selection result of 1 means a
            // language was chosen, which takes effect only after a restart.
            if (CTLoadRsLibrary.CTLaunchResourceLanguageSelector(mainWindowSrc.Handle, null, App.AppTitle,
                null, MalcolmUtil.GetResourceString("resStrSelectLanguage"), ref LanguageSelectionResult) >= 0)
            {
                if (LanguageSelectionResult == 1)
                    MessageBox.Show(GetResourceString("resStrResetAppLangByRestart"), App.AppTitle);
            }
        }

        private Boolean HasHardwareProfile()
        {
            return (MalcolmUtil.HasFeaturesPage(MalcolmFeaturesID.HWSpkProfile) || MalcolmUtil.HasFeaturesPage(MalcolmFeaturesID.HWMicProfile));
        }

        /// <summary>
        /// The confirmation names the adapter when hardware profiles exist. On OK, the profiles,
        /// encoder, monitoring, hot keys and endpoint monitoring are stopped or cleared before the
        /// control defaults are restored, and the jack dialog flag is restored when the product
        /// uses it.
        /// </summary>
        private void ShowRestoreDefault()
        {
            string RestoreMsg = (HasHardwareProfile()) ? (String.Format(GetResourceString("resStrConfirmToRestoreWithProfile"), CTAudLib.AdapterName))
                : (GetResourceString("resStrConfirmToRestore"));
            if (MessageBox.Show(RestoreMsg, App.AppTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                if (ProfileMgr != null)
                    ProfileMgr.RestoreDefault();
                EncoderMgr.StopEncoder(MalcolmCtrl);
                XAudioMonitorAOEMgr.StopGlobalMonitorAudioOutputEndpoint(MalcolmCtrl);
                HotKeyMgr.UnbindAllHotKey(CTAudLib.PlaybackEndpointID);
                MalLgcyLib.StopAllOutputEndpointGlobalMonitorAudioInputEndpoint(CTAudLib.PlaybackEndpointID, CTAudLib.AdapterName);
                MalcolmCtrl.RestoreDefault();
                if (ProductInfo.SupportJackSetupDialog())
                    MalcolmUtil.RestoreShowJackConfigDlg();
            }
        }

        private void MenuItemAboutClick(Object sender, RoutedEventArgs e)
        {
            CTHWAboutLibrary.ShowAboutBox(mainWindowSrc.Handle, MalcolmCtrl.HasFeatureID(_etFeature.SoftwareVersionon));
        }

        private void MenuItemDeviceClick(Object sender, RoutedEventArgs e)
        {
            ShowDeviceSelection();
        }

        private void MenuItemLanguageClick(Object sender, RoutedEventArgs e)
        {
            ShowLanguageSelection();
        }

        private void MenuItemRestoreClick(Object sender, RoutedEventArgs e)
        {
            ShowRestoreDefault();
        }

        private void MenuItemUpdateClick(Object sender, RoutedEventArgs e)
        {
            CTSWUpdateLibrary.ActivateSoftwareUpdate();
        }

        private void miRunAtStartup_Click(Object sender, RoutedEventArgs e)
        {
            // Writes the inverse of the current check state and then rereads the real state, since
            // GetRunAtStartup also depends on the Run entry.
            SetRunAtStartup(!miRunAtStartup.IsChecked);
            miRunAtStartup.IsChecked = GetRunAtStartup();
            CloseCmbBox(sender);
        }
        #endregion

        private void MenuItemSetupWizClick(Object sender, RoutedEventArgs e)
        {
            App.LaunchSetupWizard(false);
        }
        #endregion

        #region Volume slider
        private void sldrMasterVolume_ValueChanged(Object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Values written by code during bUpdateUI are ignored; only user changes reach the
            // system volume.
            if (bUpdateUI)
                return;
            if (sender is CTVolumeSlider)
            {
                CTAudLib.SetWindowsPlaybackVolume(((CTVolumeSlider)sender).VolumeValue);
            }
        }

        private void btnVolMute_Click(Object sender, RoutedEventArgs e)
        {
            if (sender is CTVolumeSlider)
            {
                CTAudLib.SetWindowsPlaybackMute(((CTVolumeSlider)sender).IsMute);
            }
        }
        #endregion

        #region Footer Link
        private void btnFacebook_Click(Object sender, RoutedEventArgs e)
        {
            // Opens a fixed web page through MalcolmUtil.ProcessStart.
            string URLUpdate = "http://www.facebook.com/SoundBlasterGaming";
            MalcolmUtil.ProcessStart(URLUpdate);
        }

        private void btnSoundBlaster_Click(Object sender, RoutedEventArgs e)
        {
            string URLUpdate = "http://www.vendor.example/soundblaster/";
            MalcolmUtil.ProcessStart(URLUpdate);
        }

        private void btnResources_Click(Object sender, RoutedEventArgs e)
        {
            string URLUpdate = GetResourceURL();
            if (URLUpdate != "")
                MalcolmUtil.ProcessStart(URLUpdate);
        }

        /// <summary>
        /// Builds a support link from the hardware ID, with everything up to and including the
        /// first underscore dropped, the software ID and the current culture name: "ABC_123" gives
        /// "123", and an ID with no underscore, or one that starts with an underscore, is used
        /// unchanged. An empty hardware ID gives an empty string, and the caller then opens
        /// nothing.
        /// </summary>
        private string GetResourceURL()
        {
            string HardwareID = CTAudLib.HardwareID;
            if (HardwareID == "")
                return "";
            else
            {
                int UnderlineIndex = HardwareID.IndexOf("_");
                if (UnderlineIndex > 0)
                    HardwareID = HardwareID.Substring(UnderlineIndex + 1);

                return "http://www.vendor.example/swredir/sws/go.aspx?action=8&hwid=" + HardwareID
                    + "&swid=" + ProductInfo.GetSoftwareID() + "&lang=" + System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            }
        }
        #endregion

        #region Profile

        private void btnProfile_Click(Object sender, RoutedEventArgs e)
        {
            // Clearing the list selection raises SelectionChanged with -1, which the handler
            // ignores; the animation below then opens the profile page.
            listboxFeatures.SelectedIndex = -1;
            if (ProductInfo.SupportHybridProfile())
            {
                AnimateToMalcomPage(MalcolmFeaturesID.HybridProfile);
            }
            else
            {
                AnimateToMalcomPage(MalcolmFeaturesID.Profile);
            }
        }
        #endregion
        #region Options Dialog

        private void miOptions_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is owned by the application's main window; any failure while showing it
            // is swallowed.
            OptionDialog dialog = new OptionDialog();
            try
            {
                dialog.Owner = Application.Current.MainWindow;
                dialog.ShowDialog();
            }
            catch { }
        }

        #endregion

        private void winMain_Activated(object sender, EventArgs e)
        {
            // The flag is cleared before the check, so the update check and its activation run
            // only on the first activation.
            if (CheckSoftwareUpdate)
            {
                CheckSoftwareUpdate = false;
                if (CTSWUpdateLibrary.CheckSoftwareUpdate())
                {
                    CTSWUpdateLibrary.ActivateSoftwareUpdate();
                }
            }
        }

        #region Miniview

        private void BtnNormalView_Checked(object sender, RoutedEventArgs e)
        {
        }


        private void GridStaticTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount <= 1)
                DragWindow( sender, e );
        }

        private void btnToggleView_Click(object sender, RoutedEventArgs e)
        {
            // Resets the miniview selection page, if there is one, before the transition
            // storyboard runs.
            Storyboard NormalToMini = (Storyboard)FindResource("MainToMiniview");
            if (MiniSelectionPage != null)
            {
                MiniSelectionPage.ResetPage();
            }
            NormalToMini.Completed += OnAnimationToMiniViewCompleted;
            NormalToMini.Begin();
        }

        private void BtnNormalView_Click(object sender, RoutedEventArgs e)
        {
            // Marks the miniview page as returning to the main view and no longer first-time, then
            // runs the transition.
            Storyboard MiniToNormal = (Storyboard)FindResource("MiniviewToMain");
            MiniToNormal.Completed += OnAnimationToMainViewCompleted;
            if (MiniSelectionPage != null)
            {
                MiniviewSelectionPage.SetBackToMainProperty(MiniSelectionPage, true);
                MiniviewSelectionPage.SetFirstTimeProperty(MiniSelectionPage, false);
            }
            MiniToNormal.Begin();
        }

        /// <summary>
        /// Creates the THX page if needed and resets it, asking for an immediate update only when
        /// it is the current page.
        /// </summary>
        private void OnAnimationToMainViewCompleted(object sender, EventArgs e)
        {
            Page ProfilePage = GetMalcolmPage(MalcolmFeaturesID.THXTruStudioPro, false);
            (ProfilePage as THXTruStudioProPage).ResetPage((MalcolmFeaturesID.THXTruStudioPro == CurrentPageID));
        }

        private void OnAnimationToMiniViewCompleted(object sender, EventArgs e)
        {
        }

        #endregion

        #region Demo Button
        private void rbtnDemoFeatures_Click(object sender, RoutedEventArgs e)
        {
            // Demo radio buttons are matched by name; the list selection is cleared first, and
            // unknown names do nothing.
            RadioButton clickedButton = e.Source as RadioButton;

            if (clickedButton != null)
            {
                listboxFeatures.SelectedIndex = -1;

                switch (clickedButton.Name)
                {
                    case "rbtnDemoTHX":
                        AnimateToMalcomPage(MalcolmFeaturesID.THXDemoPage);
                        break;
                    case "rbtnDemoCrystalVoice":
                        AnimateToMalcomPage(MalcolmFeaturesID.CrystalVoiceDemoPage);
                        break;
                    case "rbtnDemoSBGaming":
                        AnimateToMalcomPage(MalcolmFeaturesID.SBGamingPage);
                        break;
                }
            }
        }
        #endregion
        #region Jack Setup

        public void UpdateShowJackSetup()
        {
            // Updates the jack setup page only when it has already been created.
            JackSetupPage JckSetupPage = GetMalcolmPage(MalcolmFeaturesID.JackSetup, true) as JackSetupPage;
            if (JckSetupPage != null)
            {
                JckSetupPage.UpdateShowJackConfigDlg();
            }
        }
        #endregion

        #region UI generation 2

        /// <summary>
        /// Drops the settings state of a button that is not the newly selected main button.
        /// </summary>
        private void HideFeaturesListBox(CTProfileButton AMainButton)
        {
            if (AMainButton == CurrentMainButton)
                return;
            if (AMainButton != null)
                AMainButton.SettingsSelected = false;
        }

        /// <summary>
        /// Expands the feature list of whichever settings button currently owns its list.
        /// </summary>
        private void ShowFeaturesListBox()
        {
            if (btnSpkSettings.SettingsSelected)
                MalcolmSpkFtList.ShowAllFeatures();
            if (btnMicSettings.SettingsSelected)
                MalcolmMicFtList.ShowAllFeatures();
        }

        /// <summary>
        /// Refreshes the list box bound to the list that raised the event; when hiding is done, the
        /// owning lists expand again.
        /// </summary>
        public void HandleHideFeatureEvent(object sender, Boolean done)
        {
            if (sender == MalcolmSpkFtList)
                listboxSpkFeatures.Items.Refresh();
            if (sender == MalcolmMicFtList)
                listboxMicFeatures.Items.Refresh();
            if (done)
                ShowFeaturesListBox();
        }

        public void HandleShowFeatureEvent(object sender, Boolean done)
        {
            if (sender == MalcolmSpkFtList)
                listboxSpkFeatures.Items.Refresh();
            if (sender == MalcolmMicFtList)
                listboxMicFeatures.Items.Refresh();
        }

        /// <summary>
        /// A main button click selects it without forcing a reload and with animation.
        /// </summary>
        private void MainFeatureButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender is CTProfileButton)
                SelectMainButton(sender as CTProfileButton, false, true);
        }

        /// <summary>
        /// Tells the speaker list whether its group is selected whenever the button's settings
        /// state changes; the microphone handler below does the same for its list.
        /// </summary>
        private void btnSpkSettings_SettingsSelectionChanged(object sender)
        {
            MalcolmSpkFtList.SetGroupSelected(btnSpkSettings.SettingsSelected);
        }

        private void btnMicSettings_SettingsSelectionChanged(object sender)
        {
            MalcolmMicFtList.SetGroupSelected(btnMicSettings.SettingsSelected);
        }

        private void btnDeviceInfo_DeviceButtonClick(object sender, RoutedEventArgs e)
        {
            SelectProductPage(false, true);
        }

        /// <summary>
        /// After the window content renders, the first device initialization runs with a forced
        /// prompt and without consuming ForceInitDevice.
        /// </summary>
        private void winMain_ContentRendered(object sender, EventArgs e)
        {
            TryInitializeDevice(true, false);
        }
        #endregion

        #region Bluetooth Device
        public Boolean IsBTAudioDevice()
        {
            return bIsBTAudioDevice;
        }

        public Boolean IsBTAudioDeviceConnected()
        {
            return bIsBTAudioDeviceConnected;
        }

        private void HyperlinkSelectDevice_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ShowDeviceSelection();
        }
        #endregion
        #region Speakers/HP Multiplex Outputs
        /// <summary>
        /// Keeps the two radio buttons and the switch in step and sends the chosen button's Tag,
        /// which must be a boxed UInt32 set by UpdateMultiplexOutputs, as the multiplex output
        /// value.
        /// </summary>
        private void rbtnSpkHpSelectSpkHpClick(object sender, RoutedEventArgs e)
        {
            if (sender == rbtnSpkHpSelectHp)
            {
                tbtnSpkHpSwitch.IsChecked = true;
                SelectSpeakersHeadphonesMux((UInt32)rbtnSpkHpSelectHp.Tag);
            }
            else if (sender == rbtnSpkHpSelectSpk)
            {
                tbtnSpkHpSwitch.IsChecked = false;
                SelectSpeakersHeadphonesMux((UInt32)rbtnSpkHpSelectSpk.Tag);
            }
            else if (sender == tbtnSpkHpSwitch)
            {
                rbtnSpkHpSelectSpk.IsChecked = (tbtnSpkHpSwitch.IsChecked == false);
                if (tbtnSpkHpSwitch.IsChecked == true)
                    SelectSpeakersHeadphonesMux((UInt32)rbtnSpkHpSelectHp.Tag);
                else
                    SelectSpeakersHeadphonesMux((UInt32)rbtnSpkHpSelectSpk.Tag);
            }
        }

        private void SelectSpeakersHeadphonesMux(UInt32 AMultiplexOutputs)
        {
            MalcolmCtrl.SetParamInt(MalcolmControlID.SpkMultiplexOutput, AMultiplexOutputs);
        }

        private void SpeakersHeadphonesMux_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the speaker/headphone toggle from the output list. Item 1 enables speakers with
        /// tag 1; items 2 and 0 enable headphones with that value as the tag, and a later item
        /// overrides an earlier one. An empty list enables speakers only. The switch is enabled
        /// only when both sides are: [1, 2] enables it, while [1] leaves it disabled.
        /// </summary>
        private void UpdateMultiplexOutputs()
        {
            if (ProductInfo.ShowSpeakerHeadphoneToggleOnMainWindow())
            {
                gridSpeakerHPToggle.Visibility = Visibility.Visible;

                rbtnSpkHpSelectHp.Visibility = Visibility.Visible;
                rbtnSpkHpSelectHp.IsEnabled = false;
                rbtnSpkHpSelectSpk.Visibility = Visibility.Visible;
                rbtnSpkHpSelectSpk.IsEnabled = false;
                tbtnSpkHpSwitch.Visibility = Visibility.Visible;
                tbtnSpkHpSwitch.IsEnabled = false;

                List<_stEnumMultiplexOutputsItemsData> MultiplexOutputsList = new List<_stEnumMultiplexOutputsItemsData>();
                if (MalcolmCtrl.GetMultiplexOutputsList(MalcolmControlID.SpkEnumMultiplexOutputs, MultiplexOutputsList))
                {
                    if (MultiplexOutputsList.Count == 0)
                    {
                        rbtnSpkHpSelectHp.IsEnabled = false;
                        rbtnSpkHpSelectSpk.IsEnabled = true;
                        rbtnSpkHpSelectSpk.Tag = (UInt32)1;
                    }
                    else
                    {
                        for (int i = 0; i < MultiplexOutputsList.Count; i++)
                        {
                            if (MultiplexOutputsList[i].dwItem == 1)
                            {
                                rbtnSpkHpSelectSpk.IsEnabled = true;
                                rbtnSpkHpSelectSpk.Tag = (UInt32)1;
                            }
                            else if (MultiplexOutputsList[i].dwItem == 2)
                            {
                                rbtnSpkHpSelectHp.IsEnabled = true;
                                rbtnSpkHpSelectHp.Tag = (UInt32)2;
                            }
                            else if (MultiplexOutputsList[i].dwItem == 0)
                            {
                                rbtnSpkHpSelectHp.IsEnabled = true;
                                rbtnSpkHpSelectHp.Tag = (UInt32)0;
                            }
                        }
                    }
                    if (rbtnSpkHpSelectSpk.IsEnabled && rbtnSpkHpSelectHp.IsEnabled)
                    {
                        tbtnSpkHpSwitch.IsEnabled = true;
                    }
                }
            }
            else
            {
                gridSpeakerHPToggle.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Checks the radio button that matches the current output (1 for speakers, 2 or 0 for
        /// headphones) and mirrors the headphone state into the switch; if the value cannot be
        /// read, all three controls are disabled.
        /// </summary>
        private void SelectCurrentMultiplexOutput()
        {
            UInt32 CurSelectedMultiplexOutput;
            if (MalcolmCtrl.GetParamInt(MalcolmControlID.SpkMultiplexOutput, out CurSelectedMultiplexOutput))
            {
                if (CurSelectedMultiplexOutput == 1)
                {
                    rbtnSpkHpSelectSpk.IsChecked = true;
                }
                else if (CurSelectedMultiplexOutput == 2)
                {
                    rbtnSpkHpSelectHp.IsChecked = true;
                }
                else if (CurSelectedMultiplexOutput == 0)
                {
                    rbtnSpkHpSelectHp.IsChecked = true;
                }
                tbtnSpkHpSwitch.IsChecked = rbtnSpkHpSelectHp.IsChecked;
            }
            else
            {
                tbtnSpkHpSwitch.IsEnabled = false;
                rbtnSpkHpSelectSpk.IsEnabled = false;
                rbtnSpkHpSelectHp.IsEnabled = false;
            }
        }

        /// <summary>
        /// Acts only while the toggle is visible: a change to the output list rebuilds the toggle
        /// and then selects the current output, while a change of the chosen output only updates
        /// the selection.
        /// </summary>
        private void UpdateSpkHpMultiplex(MalcolmControlID AID)
        {
            if (gridSpeakerHPToggle.Visibility == Visibility.Visible)
            {
                switch (AID)
                {
                    case MalcolmControlID.SpkEnumMultiplexOutputs:
                        {
                            UpdateMultiplexOutputs();
                            SelectCurrentMultiplexOutput();
                            break;
                        }
                    case MalcolmControlID.SpkMultiplexOutput:
                        {
                            SelectCurrentMultiplexOutput();
                            break;
                        }
                }
            }
        }
        #endregion
    }
}
