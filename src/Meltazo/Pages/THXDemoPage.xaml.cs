/*
 * Plays a demo video with its own sound muted while two audio sessions play the same track at
 * once, one rendering "with EFX" and one "without EFX". Only one session is heard at a time: the
 * other has its stream volume set to zero, and the power toggle swaps which one is heard. Both
 * sessions are opened in Loaded against the main window handle and the library's playback
 * endpoint, and each one's starting volume is saved. UnloadPage and the Unloaded event release the
 * sessions, and PlayTHXDemo opens them again when needed. Each stop, end or failure handler
 * re-enables Play, disables Stop and shows the logo grid again.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using Microsoft.Win32;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for THXDemoPage.xaml
    /// </summary>
    public partial class THXDemoPage : MalcolmPage
    {
        #region Private constant data definition
        /// <summary>
        /// Resolved against the application base directory in the constructor, not against the Demo
        /// folder that holds the audio files.
        /// </summary>
        private const string THXDemo = "Demo.wmv";
        #endregion

        #region Private data
        /// <summary>
        /// Both audio file names are joined to the Demo folder under the base directory in the
        /// constructor.
        /// </summary>
        private string THXDemoWithEFX = "THX Amazing Life with EFX.wma";
        private string THXDemoWithoutEFX = "THX Amazing Life without EFX.wma";
        private string THXDemoFilename;
        private string THXDemoFileFolder;
        private string THXDemoWithEFXFileName = null;
        private string THXDemoWithoutEFXFileName = null;

        /// <summary>
        /// Supplies the playback endpoint ID that each session is opened against.
        /// </summary>
        private CTAudioLibrary AudioLibrary = null;
        private CTMFSessControl mfsCtrlWithEFX = null;
        /// <summary>
        /// Stays 0 until a session is opened and its volume is read; TurnOnTHXDemoEffect restores
        /// this value when the with-EFX session becomes the one that is heard.
        /// </summary>
        private float fVolumeWithEFX = 0;
        private CTMFSessControl mfsCtrlWithoutEFX = null;
        private float fVolumeWithOutEFX = 0;
        #endregion

        #region ConstructorSection
        public THXDemoPage(CTAudioLibrary AudioLib)
        {
            // Required to initialize variables
            InitializeComponent();

            tboxTHXDemoTitle.Text = tboxTHXDemoTitle.Text.ToUpper();

            rbtnTHXDemoSurround.IsChecked = true;

            THXDemoFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, THXDemo);
            THXDemoFileFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Demo");
            THXDemoWithEFXFileName = Path.Combine(THXDemoFileFolder, THXDemoWithEFX);
            THXDemoWithoutEFXFileName = Path.Combine(THXDemoFileFolder, THXDemoWithoutEFX);

            AudioLibrary = AudioLib;
            // The sessions are only created here; they are opened in Loaded, or lazily in
            // PlayTHXDemo.
            mfsCtrlWithEFX = new CTMFSessControl();
            mfsCtrlWithoutEFX = new CTMFSessControl();
        }
        #endregion

        #region EventSection
        private void THXDemoPg_Loaded(object sender, RoutedEventArgs e)
        {
            btnTHXDemoStop.IsEnabled = false;
            gridTHXDemoLogo.Visibility = Visibility.Visible;

            // Uses the main window's handle rather than one for this page, so this must run once
            // the window exists.
            IntPtr hwnd = new WindowInteropHelper(App.Current.MainWindow).Handle;
            // A failed open is only logged, and the page carries on.
            if (!mfsCtrlWithEFX.CTMFSessInitialize(hwnd, AudioLibrary.PlaybackEndpointID, null))
                Util.PrintDebug("Failed to initialize CTMFSessControl with EFX in THX Demo Page.");
            if (!mfsCtrlWithoutEFX.CTMFSessInitialize(hwnd, AudioLibrary.PlaybackEndpointID, null))
                Util.PrintDebug("Failed to initialize CTMFSessControl without EFX in THX Demo Page.");

            // The volumes saved here are the values TurnOnTHXDemoEffect later restores, so they
            // must be read before either session is set to zero.
            mfsCtrlWithEFX.CTMFGetAudioStreamVolume(ref fVolumeWithEFX);
            mfsCtrlWithoutEFX.CTMFGetAudioStreamVolume(ref fVolumeWithOutEFX);
        }

        private void THXDemoPg_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops playback before releasing, so that neither session is released while it is
            // still playing.
            PlayVedio(false);
            PlayTHXDemo(false);
            mfsCtrlWithEFX.CTMFSessRelease();
            mfsCtrlWithoutEFX.CTMFSessRelease();
            btnTHXDemoPlay.IsEnabled = true;
            btnTHXDemoStop.IsEnabled = false;
            gridTHXDemoLogo.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Unlike UnloadPage, this keeps both sessions open, so the next play can skip opening them
        /// again.
        /// </summary>
        public override void StopActivities()
        {
            PlayVedio(false);
            PlayTHXDemo(false);
            btnTHXDemoPlay.IsEnabled = true;
            btnTHXDemoStop.IsEnabled = false;
            gridTHXDemoLogo.Visibility = Visibility.Visible;
        }

        public override void UnloadPage()
        {
            PlayVedio(false);
            PlayTHXDemo(false);
            mfsCtrlWithEFX.CTMFSessRelease();
            mfsCtrlWithoutEFX.CTMFSessRelease();
            btnTHXDemoPlay.IsEnabled = true;
            btnTHXDemoStop.IsEnabled = false;
            gridTHXDemoLogo.Visibility = Visibility.Visible;
        }
        private void mediaTHXDemo_MediaOpened(object sender, RoutedEventArgs e)
        {
            Util.PrintDebug("media THXDemo Opened");
            // The video's own sound is muted so that only the two audio sessions are heard.
            mediaTHXDemo.IsMuted = true;
        }

        private void mediaTHXDemo_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Only the video is stopped here; the audio sessions are not stopped.
            PlayVedio(false);
            btnTHXDemoPlay.IsEnabled = true;
            btnTHXDemoStop.IsEnabled = false;
            gridTHXDemoLogo.Visibility = Visibility.Visible;
        }

        private void mediaTHXDemo_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Util.PrintDebug("media THXDemo Failed");
            PlayTHXDemo(false);
            btnTHXDemoPlay.IsEnabled = true;
            btnTHXDemoStop.IsEnabled = false;
            gridTHXDemoLogo.Visibility = Visibility.Visible;
        }

        private void btnTHXDemoPower_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so a null state counts as off.
            if (btnTHXDemoPower.IsChecked == true)
                TurnOnTHXDemoEffect(true);
            else
                TurnOnTHXDemoEffect(false);
        }

        private void btnTHXDemoPlay_Click(object sender, RoutedEventArgs e)
        {
            // The video and the button states change only if both tracks started and the unused
            // session was muted.
            if (PlayTHXDemo(true))
            {
                PlayVedio(true);
                btnTHXDemoPlay.IsEnabled = false;
                btnTHXDemoStop.IsEnabled = true;
                gridTHXDemoLogo.Visibility = Visibility.Hidden;
            }
        }

        private void btnTHXDemoStop_Click(object sender, RoutedEventArgs e)
        {
            PlayTHXDemo(false);
            PlayVedio(false);
            btnTHXDemoPlay.IsEnabled = true;
            btnTHXDemoStop.IsEnabled = false;
            gridTHXDemoLogo.Visibility = Visibility.Visible;
        }
        #endregion

        #region PrivateMethods
        private void PlayVedio(bool APlay)
        {
            if (APlay)
            {
                // Source is set on each play and cleared on stop, so every play reopens the file.
                mediaTHXDemo.Source = new Uri(THXDemoFilename);
                mediaTHXDemo.Play();
            }
            else
            {
                mediaTHXDemo.Stop();
                mediaTHXDemo.Source = null;
            }
        }

        /// <summary>
        /// For play, returns true only when both files started and the session not in use was set
        /// to zero. For stop, returns true only when both sessions stopped. Because &amp;&amp;
        /// short-circuits, the second session is not called once the first fails.
        /// </summary>
        private bool PlayTHXDemo(bool APlay)
        {
            if (APlay)
            {
                IntPtr hwnd;
                // Sessions released by UnloadPage or Unloaded are opened again here, and their
                // saved volumes are read again.
                if (!mfsCtrlWithEFX.CTMFHasInitialize())
                { 
                    hwnd = new WindowInteropHelper(App.Current.MainWindow).Handle;
                    if (!mfsCtrlWithEFX.CTMFSessInitialize(hwnd, AudioLibrary.PlaybackEndpointID,null))
                        Util.PrintDebug("Failed to initialize CTMFSessControl with EFX in THX Demo Page.");
                    mfsCtrlWithEFX.CTMFGetAudioStreamVolume(ref fVolumeWithEFX);
                }
                if (!mfsCtrlWithoutEFX.CTMFHasInitialize())
                {
                    hwnd = new WindowInteropHelper(App.Current.MainWindow).Handle;
                    if (!mfsCtrlWithoutEFX.CTMFSessInitialize(hwnd, AudioLibrary.PlaybackEndpointID,null))
                         Util.PrintDebug("Failed to initialize CTMFSessControl without EFX in THX Demo Page.");
                    mfsCtrlWithoutEFX.CTMFGetAudioStreamVolume(ref fVolumeWithOutEFX);
                }
                if (mfsCtrlWithEFX.CTMFPlayFile(THXDemoWithEFXFileName) && mfsCtrlWithoutEFX.CTMFPlayFile(THXDemoWithoutEFXFileName))
                {
                    // The state of the power toggle decides which of the two tracks is heard when
                    // play starts.
                    if (IsTHXDemoEffectOn())
                    {
                        if (mfsCtrlWithoutEFX.CTMFSetAudioStreamVolume(0))
                            return true;
                    }
                    else
                    {
                        if (mfsCtrlWithEFX.CTMFSetAudioStreamVolume(0))
                            return true;
                    }
                }
            }
            else
            {
                if (mfsCtrlWithEFX.CTMFStop() && mfsCtrlWithoutEFX.CTMFStop())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the chosen session to its saved volume and the other to 0. For example, AEffect
        /// true leaves with-EFX at fVolumeWithEFX and without-EFX at 0.
        /// </summary>
        private void TurnOnTHXDemoEffect(bool AEffect)
        {
            if (AEffect)
            {
                mfsCtrlWithEFX.CTMFSetAudioStreamVolume(fVolumeWithEFX);
                mfsCtrlWithoutEFX.CTMFSetAudioStreamVolume(0);
            }
            else
            {
                mfsCtrlWithoutEFX.CTMFSetAudioStreamVolume(fVolumeWithOutEFX);
                mfsCtrlWithEFX.CTMFSetAudioStreamVolume(0);
            }
        }

        private bool IsTHXDemoEffectOn()
        {
            return (btnTHXDemoPower.IsChecked == true);
        }
        #endregion
    }
}
