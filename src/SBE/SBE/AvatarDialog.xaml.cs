/*
 * Lets the user pick an avatar image from two folders: a factory folder filled from built-in image
 * resources, and a user folder where browsed JPEG files are shrunk and saved under generated
 * names. The constructor first makes sure both folders and the factory images exist, then fills
 * lbAvatars with factory entries followed by user entries, each group sorted by file creation
 * time. GetAvatarFilename shows the dialog modally and returns the selected full path only after
 * OK. Only user entries can be deleted, and deleting removes both the file and the list item.
 * Images are created with OnLoad caching, so each file is read fully when the image is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Markup;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Interop;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for AvatarDialog.xaml
    /// </summary>
    public partial class AvatarDialog : Window
    {
        /// <summary>
        /// List item model: the full path, a 100 by 100 Image control that shows it, and whether it
        /// came from the factory folder.
        /// </summary>
        public class CTAvatarInfo
        {
            public string AvtFilename;
            private System.Windows.Controls.Image _AvtImage;
            public System.Windows.Controls.Image AvtImage { get { return _AvtImage; } set { _AvtImage = value; } }

            /// <summary>
            /// save to ignore new avatar list
            /// </summary>
            private bool _IsFactoryAvatar = false;
            /// <summary>
            /// Set by the loaders; CheckCanDeleteSelectedAvatar refuses deletion when it is true.
            /// </summary>
            public bool IsFactoryAvatar
            {
                get { return _IsFactoryAvatar; }
                set { _IsFactoryAvatar = value; }
            }

            public CTAvatarInfo()
            {
                _AvtImage = new System.Windows.Controls.Image();
                _AvtImage.Width = 100.0;
                _AvtImage.Height = 100.0;
            }
        }

        /// <summary>
        /// Both folder paths end in a backslash, which the other methods rely on because they add
        /// file names by plain string concatenation.
        /// </summary>
        private static string UserAvatarFolder = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"Creative\Shared\SoundCore\Avatar\");
        private static string FactoryAvatarFolder = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"Creative\" + ProductInfo.GetAppDataFolderName() + @"\avatar\");

        const string AvatarGameGuid = "869f2440549e403b9d32378df0c2d329.jpg";
        const string AvatarMovieGuid = "f892c9138bff477595cd9167f20fef33.jpg";
        const string AvatarMusicGuid = "f77050baf0e44bac81173d289f8be9f9.jpg";
        const string AvatarMapGuid = "5b4f4db221674b93abd95182e2b9c6f2.jpg";
        const string AvatarSniperGuid = "4af172880eb24836a77b8882e00d6900.jpg";
        const string AvatarSwordGuid = "9e91e49f2a8b46a68b1e3b1509740369.jpg";
        const string AvatarWheelGuid = "cf3d08d391f84aefb4cf64c253d5fbdb.jpg";
        /// <summary>
        /// Names skipped when listing a folder, and passed to Util.GetSaveGuidFullName when a new
        /// file name is made. All entries are lowercase, which the lower-cased comparison in
        /// GetAvatarList depends on.
        /// </summary>
        string[] AvatarFilenameBlackList = { AvatarGameGuid, AvatarMovieGuid, AvatarMusicGuid, AvatarMapGuid, AvatarSniperGuid, AvatarSwordGuid, AvatarWheelGuid };

        /// <summary>
        /// The folders and factory images must exist before InitializeAvatarList lists their files.
        /// EnableControlButtons then sets OK and Delete from the current selection.
        /// </summary>
        public AvatarDialog()
        {
            InitializeComponent();

            // check and create the user avatar folder
            CheckAndCreateAvatarFolder();
            
            // init the avatar list of ListBox
            InitializeAvatarList();

            EnableControlButtons();
        }


        /// <summary>
        /// get the avatar filename after pressing OK button
        /// </summary>
        /// <param name="AFilename"></param>
        /// <returns></returns>
        public bool GetAvatarFilename(ref string AFilename)
        {
            // Blocks until the dialog closes. The method returns true only when OK set
            // DialogResult and an item is selected; in every other case AFilename is left
            // unchanged. AFilename receives a full path, not a bare name.
            bool? bResult = ShowDialog();
            if (bResult == true)
            {
                if (lbAvatars.SelectedIndex >= 0)
                {
                    AFilename = ((CTAvatarInfo)lbAvatars.SelectedItem).AvtFilename;
                    return true;
                }
           }

            return false;
        }

        /// <summary>
        /// Prefers a file of that name in the factory folder; otherwise it returns the user folder
        /// path without checking that the file exists.
        /// </summary>
        public static string GetAvatarFullname(string AAvatarName)
        {
            string sFullname = FactoryAvatarFolder + AAvatarName;
            if (File.Exists(sFullname))
            {
                return sFullname;
            }
            else
            {
                return UserAvatarFolder + AAvatarName;
            }
        }


        /// <summary>
        /// Helper function to create a Bitmap from the wpf resource
        /// </summary>
        /// <param name="ABmpSource">the wpf bitmap resource</param>
        /// <returns>the System.Drawing.Bitmap</returns>
        private static System.Drawing.Bitmap CreateBitmapFromResource(BitmapSource ABmpSource)
        {
            // Encodes the WPF bitmap as BMP into memory, then reads it back with System.Drawing.
            using (System.IO.MemoryStream outStream = new System.IO.MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(ABmpSource));
                enc.Save(outStream);
                Bitmap bitmap = new Bitmap(outStream);
                
                // need to use a copy constructor to make the stream available
                return new Bitmap(bitmap);
            }

        }
        
        /// <summary>
        /// Extracts one resource image to the factory folder as JPEG, but only when the target file
        /// is missing, so existing factory files are never overwritten. A resource that returns
        /// null is skipped without error.
        /// </summary>
        private static void CheckAndCreateFactoryAvatar(string AResourceName, string AAvatarName)
        {
            string sResFullName = FactoryAvatarFolder + AAvatarName;
            if (!File.Exists(sResFullName))
            {
                if (!Directory.Exists(FactoryAvatarFolder))
                {
                    Directory.CreateDirectory(FactoryAvatarFolder);
                }

                // extract the factory avatar from the resource to the factory avatar folder
                ImageSource ImgSource = MalcolmUtil.GetResourceImageBrush(AResourceName);
                if (ImgSource != null)
                {
                    Bitmap GuidImg = CreateBitmapFromResource((BitmapSource)ImgSource);
                    CopyBitmapToJPG(GuidImg, sResFullName);
                }
            }
        }

        /// <summary>
        /// Makes sure all nine factory images exist, then creates the user folder if it is missing.
        /// </summary>
        public static void CheckAndCreateAvatarFolder()
        {
            CheckAndCreateFactoryAvatar("ImageAvatarDefault", "avatar_default.jpg");
            CheckAndCreateFactoryAvatar("ImageAvatarCustom", "avatar_custom.jpg");
            CheckAndCreateFactoryAvatar("ImageAvatarGame", "avatar_game.jpg");
            CheckAndCreateFactoryAvatar("ImageAvatarMap", "avatar_map.jpg");
            CheckAndCreateFactoryAvatar("ImageAvatarMovie", "avatar_movie.jpg");
            CheckAndCreateFactoryAvatar("ImageAvatarMusic", "avatar_music.jpg");
            CheckAndCreateFactoryAvatar("ImageAvatarSniper", "avatar_sniper.jpg");
            CheckAndCreateFactoryAvatar("ImageAvatarSword", "avatar_sword.jpg");
            CheckAndCreateFactoryAvatar("ImageAvatarWheel", "avatar_wheel.jpg");

            // check and create the avatar folder
            if (!Directory.Exists(UserAvatarFolder))
            {
                Directory.CreateDirectory(UserAvatarFolder);
            }

        }

        /// <summary>
        /// initialize the avatar list box
        /// </summary>
        public void InitializeAvatarList()
        {
            // Clearing first makes repeated calls rebuild the list rather than append to it;
            // factory items always come before user items.
            lbAvatars.Items.Clear();

            AddToAvatarList(FactoryAvatarFolder, true);
            AddToAvatarList(UserAvatarFolder, false);
        }

        /// <summary>
        /// A file that fails to load as an image is skipped by the empty catch, so one bad file
        /// does not stop the rest of the list.
        /// </summary>
        private void AddToAvatarList(string AFolder, bool AIsFactoryAvatar)
        {
            List<string> avtList = new List<string>();
            GetAvatarList(AFolder, avtList);

            foreach (string sFullname in avtList)
            {
                try
                {
                    CTAvatarInfo avatarInfo = new CTAvatarInfo();

                    // create the image from the file
                    avatarInfo.AvtImage.Source = BitmapFrame.Create(new Uri(sFullname), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

                    // save the avatar file name
                    avatarInfo.AvtFilename = sFullname;

                    // check if it is the factory avatar
                    avatarInfo.IsFactoryAvatar = AIsFactoryAvatar;

                    // finally add it to the list box
                    lbAvatars.Items.Add(avatarInfo);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Saves as JPEG at quality 100. Success is judged by whether the file exists afterwards,
        /// not by the save call, and any save exception is swallowed. If a file of that name
        /// already existed, this returns true even when the save failed.
        /// </summary>
        public static bool CopyBitmapToJPG(Bitmap ABitmap, string AFilename)
        {
            ImageCodecInfo myImageCodecInfo;
            System.Drawing.Imaging.Encoder myEncoder;
            EncoderParameter myEncoderParameter;
            EncoderParameters myEncoderParameters;

            // Get an ImageCodecInfo object that represents the JPEG codec.
            myImageCodecInfo = GetEncoderInfo("image/jpeg");

            // Create an Encoder object based on the GUID
            myEncoder = System.Drawing.Imaging.Encoder.Quality;

            // Create an EncoderParameters object.
            myEncoderParameters = new EncoderParameters(1);

            // Save the bitmap as a JPEG file with quality level 100.
            myEncoderParameter = new EncoderParameter(myEncoder, 100L);
            myEncoderParameters.Param[0] = myEncoderParameter;
            try
            {
                ABitmap.Save(AFilename, myImageCodecInfo, myEncoderParameters);
            }
            catch
            {
            }

            return File.Exists(AFilename);
        }

        /// <summary>
        /// Searches the installed encoders for an exact MIME type match and returns null when none
        /// matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// get the available avatar list
        /// </summary>
        /// <param name="AList"></param>
        public void GetAvatarList(string AFolder, List<string> AList)
        {
            // A missing folder returns early and leaves AList untouched; otherwise AList is
            // cleared before it is filled.
            if (!Directory.Exists(AFolder))
                return;

            AList.Clear();

            // Any I/O error stops the listing and keeps the files added so far.
            try
            {
                // sort all files by date
                FileInfo[] files = new DirectoryInfo(AFolder).GetFiles("*.jpg");
                // Puts the files in oldest-first order of creation time.
                Array.Sort(files, AvatarFileDateComparisonFunction);

                // loop the file array and display the avatar in sequence
                foreach (FileInfo fi in files)
                {
                    // don't add the ailas of the sample avatar
                    bool bIsInBlackList = false;
                    // A file is skipped if its lower-cased name equals any blacklist entry.
                    foreach (string sBlackFilename in AvatarFilenameBlackList)
                    {
                        if (fi.Name.ToLower() == sBlackFilename)
                            bIsInBlackList = true;
                    }

                    if (!bIsInBlackList)
                        AList.Add(fi.FullName);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Ascending order by CreationTime, returning -1, 0 or 1.
        /// </summary>
        private int AvatarFileDateComparisonFunction(FileInfo fi1, FileInfo fi2)
        {
            int nResorted = 0;

            if (fi1.CreationTime == fi2.CreationTime)
            {
                nResorted = 0;
            }
            else if (fi1.CreationTime > fi2.CreationTime)
            {
                nResorted = 1;
            }
            else
            {
                nResorted = -1;
            }

            return nResorted;
        }

        /// <summary>
        /// Loads the chosen file and shrinks it to fit within 100 by 100, keeping its aspect ratio.
        /// It then saves the result as a new JPEG in the user folder, adds it to the list and
        /// selects it.
        /// </summary>
        private void btnAvatarBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openfile = new OpenFileDialog();
            openfile.DefaultExt = ".jpg";
            openfile.Filter = "JPG images (.jpg)|*.jpg";

            bool? bResult = openfile.ShowDialog();
            if (bResult == true)
            {
                // copy and resize the jpg to the default user avatar folder
                Bitmap OriBitmap;
                // A file that System.Drawing cannot open is logged and ignored.
                try
                {
                    OriBitmap = new Bitmap(openfile.FileName);
                }
                catch (Exception ex)
                {
                    Util.PrintDebug("Error when loading avatar: " + ex.Message);
                    return;
                }

                int nOriWidth = OriBitmap.Width;
                int nOriHeight = OriBitmap.Height;
                int nResizedWidth = nOriWidth;
                int nResizedHeight = nOriHeight;
                // Images already within 100 by 100 keep their size; smaller images are never
                // enlarged.
                if ((nOriWidth > 100) || (nOriHeight > 100))
                {
                    float fRatio = 0.0f;
                    float fRatioWid = 0.0f;
                    float fRatioHit = 0.0f;

                    fRatioWid = 100.0f / nOriWidth;
                    fRatioHit = 100.0f / nOriHeight;
                    // The smaller ratio decides which side becomes 100. Example: 400x200 gives a
                    // width ratio of 0.25 and a height ratio of 0.5, so the width becomes 100 and
                    // the height 200*0.25 = 50. Math.Max keeps a very thin image at least 1 pixel
                    // on its short side.
                    if (fRatioHit < fRatioWid)
                    {
                        fRatio = fRatioHit;
                        nResizedWidth = Math.Max(1, (int)(nOriWidth * fRatio));
                        nResizedHeight = 100;
                    }
                    else
                    {
                        fRatio = fRatioWid;
                        nResizedWidth = 100;
                        nResizedHeight = Math.Max(1, (int)(nOriHeight * fRatio));
                    }
                }

                Bitmap ResizedBitmap = new Bitmap(OriBitmap, nResizedWidth, nResizedHeight);
                // The file name is generated in the user folder with the blacklist passed along;
                // the exact naming is up to Util.GetSaveGuidFullName.
                string sSaveFilename = Util.GetSaveGuidFullName(UserAvatarFolder, ".jpg", AvatarFilenameBlackList);
                // The list entry is added only if the JPEG file exists after saving.
                if (CopyBitmapToJPG(ResizedBitmap, sSaveFilename))
                {
                    // update teh avatar list
                    CTAvatarInfo avatarInfo = new CTAvatarInfo();

                    // create the image from the file
                    avatarInfo.AvtImage.Source = BitmapFrame.Create(new Uri(sSaveFilename), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

                    // save the avatar file name
                    avatarInfo.AvtFilename = sSaveFilename;

                    // check if it is the factory avatar
                    avatarInfo.IsFactoryAvatar = false;

                    // finally add it to the list box
                    lbAvatars.Items.Add(avatarInfo);
                    // Selecting the item raises SelectionChanged, which runs EnableControlButtons
                    // and enables OK and Delete for this user avatar.
                    lbAvatars.SelectedItem = avatarInfo;
                    lbAvatars.ScrollIntoView(avatarInfo);
                    lbAvatars.Focus();
                }
            }
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog, and ShowDialog then returns true.
        /// </summary>
        private void btnAvatarOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnAvatarCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult means ShowDialog does not return true, so
            // GetAvatarFilename returns false.
            this.Close();
        }

        private void gridDragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks start a window drag, so a double click on the grid does not.
            if (e.ClickCount <= 1)
                DragWindow(sender, e);
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void lbAvatars_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EnableControlButtons();
        }

        /// <summary>
        /// OK needs any selection; Delete also needs the selected item to be a user avatar.
        /// </summary>
        private void EnableControlButtons()
        {
            if (lbAvatars.SelectedIndex >= 0)
            {
                btnAvatarOK.IsEnabled = true;
                btnAvatarDelete.IsEnabled = CheckCanDeleteSelectedAvatar();
            }
            else
            {
                btnAvatarOK.IsEnabled = false;
                btnAvatarDelete.IsEnabled = false;
            }

        }
        /// <summary>
        /// The Delete key does the same as the Delete button.
        /// </summary>
        private void lbAvatars_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (CheckCanDeleteSelectedAvatar())
                {
                    DeleteSelectedAvatar();                
                }
            }
        }

        /// <summary>
        /// Returns false when nothing is selected or the selected item cannot be cast to
        /// CTAvatarInfo.
        /// </summary>
        private bool CheckCanDeleteSelectedAvatar()
        {
            bool bCanDelete = false;

            if (lbAvatars.SelectedIndex >= 0)
            {
                try
                {
                    CTAvatarInfo avatarInfo = (CTAvatarInfo)lbAvatars.SelectedItem;
                    string fileName = Path.GetFileName(avatarInfo.AvtFilename);

                    // only can delete user avatar    
                    bCanDelete = !avatarInfo.IsFactoryAvatar;
                }
                catch
                {

                }

            }

            return bCanDelete;
        }

        /// <summary>
        /// The list item is removed only if the file is gone afterwards. An exception from
        /// File.Delete is logged and the item stays. Resetting SelectedIndex to -1 raises
        /// SelectionChanged, which disables OK and Delete.
        /// </summary>
        private void DeleteSelectedAvatar()
        {
            if (lbAvatars.SelectedIndex >= 0)
            {
                CTAvatarInfo avatarInfo = (CTAvatarInfo)lbAvatars.SelectedItem;
                string sFilename = avatarInfo.AvtFilename;

                // delete the avatar file
                try
                {
                    File.Delete(sFilename);

                    // remove it from the ListBox if no error in deletion
                    if (!File.Exists(sFilename))
                    {
                        lbAvatars.Items.Remove(avatarInfo);
                        lbAvatars.SelectedIndex = -1;
                    }
                }
                catch (Exception ex)
                {
                    Util.PrintDebug("Error when deleting avatar: " + ex.Message);
                }
            }
        }

        private void btnAvatarDelete_Click(object sender, RoutedEventArgs e)
        {
            if (CheckCanDeleteSelectedAvatar())
            {
                DeleteSelectedAvatar();
            }
        }

    }
}
