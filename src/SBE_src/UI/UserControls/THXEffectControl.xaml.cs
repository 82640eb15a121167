// For THX APO
using System.Windows;
using System.Windows.Controls;
using System.Timers;

using System.Runtime.CompilerServices;


namespace Meltazo
{
    public partial class THXEffectControl : UserControl
    {
        /// <summary>
        /// Values start at 1, so default(THXEffectMode) is 0 and matches no member; ShowEffectPage
        /// then shows the surround grid for it, and InitializeNormalizer ignores it. Both surround
        /// modes share one page but keep separate scaling.
        /// </summary>
        public enum THXEffectMode { 
            THXEffectSurround = 1,
            THXEffectCrystalizer,
            THXEffectBass,
            THXEffectDialogPlus,
            THXEffectSmartVolume,
            THXEffectSimpleSurround,
        };
        /// <summary>
        /// Only decides whether the surround and bass gradient images are shown; the ViewMode
        /// setter sends every value other than THXEffectFullView to the collapsed branch.
        /// </summary>
        public enum THXEffectViewMode
        {
            THXEffectFullView = 1,
            THXEffectCtrlView,
        };
        // Critical member variales
        private double SurroundNormalizer = 100.0;  
        /// <summary>
        /// Scale factor per effect, paired with a base below; a level is shown as (level - base) *
        /// factor. With the defaults of 100 and 0, a level from 0 to 1 maps to 0 to 100 until
        /// InitializeNormalizer replaces them.
        /// </summary>
        private double CrystalizerNormalizer = 100.0; 
        private double BassNormalizer = 100.0;
        private double DialogPlusNormalizer = 100.0;
        private double SmartVolumeNormalizer = 100.0;
        private double SimpleSurroundNormalizer = 100.0;
        /// <summary>
        /// Lower end of each effect's raw range, subtracted before scaling so that the minimum maps
        /// to 0.
        /// </summary>
        private double SurroundNormalizerBase = 0.0;  
        private double CrystalizerNormalizerBase = 0.0; 
        private double BassNormalizerBase = 0.0;
        private double DialogPlusNormalizerBase = 0.0;
        private double SmartVolumeNormalizerBase = 0.0;
        private double SimpleSurroundNormalizerBase = 0.0;
        /// <summary>
        /// Backing fields hold the last values set; the enable fields start false to agree with the
        /// layout grids the constructor collapses.
        /// </summary>
        private THXEffectMode           _effectmode = THXEffectMode.THXEffectSurround;
        private bool                    _surroundenable = false;
        private double                  _surroundlevel = 0.0;
        private double                  _simplesurroundlevel = 0.0;
        private bool                    _crystalizerenable = false;
        private double                  _crystalizerlevel = 0.0;
        private bool                    _xbassenable = false;
        private double                  _xbasslevel = 0.0;
        private bool                    _smartvolumeenable = false;
        private double                  _smartvolumelevel = 0.0;
        private bool                    _dialogplusenable = false;
        private double                  _dialogpluslevel = 0.0;
        /// <summary>
        /// The initial FullView value is only stored; the gradient images keep their markup
        /// visibility until ViewMode is assigned.
        /// </summary>
        private THXEffectViewMode       _thxeffectviewmode = THXEffectViewMode.THXEffectFullView;
        
        public THXEffectMode EffectMode
        {
            get{
                return _effectmode;
            }
            // Changing the mode rebuilds page visibility at once, so the grid for the new effect
            // shows with whatever Tag it last received.
            set{
                _effectmode = value;
                ShowEffectPage();
            }
        }
        public bool SurroundEnable
        {
            get{
                return _surroundenable;
            }
            // Only shows or hides the surround layout grid; the visible effect page and the stored
            // level stay as they are.
            set{
                _surroundenable = value;
                gridCMSSLayout.Visibility = (_surroundenable == true) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public double SurroundLevel
        {
            get{
                return _surroundlevel;
            }
            // Writes the scaled level into gridCMSS.Tag and switches the converter's SurroundType
            // to the CMSS kind. SimpleSurroundLevel writes the same Tag with its own scaling, so
            // whichever was set last is what the grid carries. Example after
            // InitializeNormalizer(THXEffectSurround, -12, 12): a level of 0 gives (0 - -12) *
            // 100/24 = 50.
            set{
                _surroundlevel = value;
                DoubleToCMSSFrontCenterSpkOpacityValueConverter.SurroundType = CTEffectCtrlSurroundType.SurroundType_CMSS;
                gridCMSS.Tag = (_surroundlevel - SurroundNormalizerBase) * SurroundNormalizer;
            }
        }
        public double SimpleSurroundLevel
        {
            get{
                return _simplesurroundlevel;
            }
            // Mirrors SurroundLevel but uses the simple-surround base and factor and sets
            // SurroundType to the simple kind.
            set{
                _simplesurroundlevel = value;
                DoubleToCMSSFrontCenterSpkOpacityValueConverter.SurroundType = CTEffectCtrlSurroundType.SurroundType_Simple;
                gridCMSS.Tag = (_simplesurroundlevel - SimpleSurroundNormalizerBase) * SimpleSurroundNormalizer;
            }
        }
        public bool CrystalizerEnable
        {
            get{
                return _crystalizerenable;
            }
            set{
                _crystalizerenable = value;
                gridCrystalizerLayout.Visibility = (_crystalizerenable == true) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public double CrystalizerLevel
        {
            get{
                return _crystalizerlevel;
            }
            // Example with the defaults: a level of 0.25 gives (0.25 - 0) * 100 = 25 in
            // gridCrystalizer.Tag.
            set{
                _crystalizerlevel = value;
                gridCrystalizer.Tag = (_crystalizerlevel - CrystalizerNormalizerBase) * CrystalizerNormalizer;
            }
        }
        public bool XbassEnable
        {
            get{
                return _xbassenable;
            }
            set{
                _xbassenable = value;
                gridXBassLayout.Visibility = (_xbassenable == true) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public double XbassLevel
        {
            get{
                return _xbasslevel;
            }
            // Same scaling as the other levels, using the bass base and factor and writing
            // gridXBass.Tag.
            set{
                _xbasslevel = value;
                gridXBass.Tag = (_xbasslevel - BassNormalizerBase) * BassNormalizer;
            }
        }
        public bool SmartVolumeEnable
        {
            get{
                return _smartvolumeenable;
            }
            set{
                _smartvolumeenable = value;
                gridSVMLayout.Visibility = (_smartvolumeenable == true) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public double SmartVolumeLevel
        {
            get{
                return _smartvolumelevel;
            }
            // Uses the smart-volume base and factor; the Tag changes even while gridSVM is
            // collapsed, so it is ready when that page is shown.
            set{
                _smartvolumelevel = value;
                gridSVM.Tag = (_smartvolumelevel - SmartVolumeNormalizerBase) * SmartVolumeNormalizer;
            }
        }
        public bool DialogPlusEnable
        {
            get{
                return _dialogplusenable;
            }
            set{
                _dialogplusenable = value;
                gridDialogPlusLayout.Visibility = (_dialogplusenable == true) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public double DialogPlusLevel
        {
            get{
                return _dialogpluslevel;
            }
            // Uses the dialog-plus base and factor and writes gridDialogPlus.Tag.
            set{
                _dialogpluslevel = value;
                gridDialogPlus.Tag = (_dialogpluslevel - DialogPlusNormalizerBase) * DialogPlusNormalizer;
            }
        }
        public THXEffectViewMode ViewMode
        {
            get{
                return _thxeffectviewmode;
            }
            set{
                _thxeffectviewmode = value;
                // Only the two gradient images are touched; effect pages and layout grids are
                // unaffected by the view mode.
                switch (value)
                {
                    case THXEffectViewMode.THXEffectFullView:
                        imgSurroundGradient.Visibility = Visibility.Visible;
                        imgXBassGradient.Visibility = Visibility.Visible;
                        break; 
                    case THXEffectViewMode.THXEffectCtrlView:
                    default:
                        imgSurroundGradient.Visibility = Visibility.Collapsed;
                        imgXBassGradient.Visibility = Visibility.Collapsed;
                        break; 
                }


            }
        }
        /// <summary>
        /// InitializeComponent must run first, since every property setter and ShowEffectPage reach
        /// named grids it creates. The five layout grids start collapsed to agree with the false
        /// enable fields, and ShowEffectPage then shows the surround page for the default mode.
        /// </summary>
        public THXEffectControl()
        {
            InitializeComponent();
            gridCMSSLayout.Visibility = Visibility.Collapsed;
            gridCrystalizerLayout.Visibility = Visibility.Collapsed;
            gridXBassLayout.Visibility = Visibility.Collapsed;
            gridSVMLayout.Visibility = Visibility.Collapsed;
            gridDialogPlusLayout.Visibility = Visibility.Collapsed;
            ShowEffectPage();
        }
        /// <summary>
        /// All five effect grids are collapsed first so that exactly one is visible after the
        /// switch; each mode selects its own grid, both surround modes share gridCMSS, and any
        /// unlisted value falls back to gridCMSS as well.
        /// </summary>
        public void ShowEffectPage()
        {
            gridCMSS.Visibility = Visibility.Collapsed;
            gridCrystalizer.Visibility = Visibility.Collapsed;
            gridDialogPlus.Visibility = Visibility.Collapsed;
            gridSVM.Visibility = Visibility.Collapsed;
            gridXBass.Visibility = Visibility.Collapsed;
            switch (_effectmode)
            {
                case THXEffectMode.THXEffectSurround:
                case THXEffectMode.THXEffectSimpleSurround:
                    gridCMSS.Visibility = Visibility.Visible;
                    break;
                case THXEffectMode.THXEffectCrystalizer:
                    gridCrystalizer.Visibility = Visibility.Visible;
                    break;
                case THXEffectMode.THXEffectBass:
                    gridXBass.Visibility = Visibility.Visible;
                    break;
                case THXEffectMode.THXEffectDialogPlus:
                    gridDialogPlus.Visibility = Visibility.Visible;
                    break;
                case THXEffectMode.THXEffectSmartVolume:
                    gridSVM.Visibility = Visibility.Visible;
                    break;
                default:
                    gridCMSS.Visibility = Visibility.Visible;
                    break;
            }
        }       
        /// <summary>
        /// Stores the base and factor that map AMinValue..AMaxValue onto 0..100 for one effect.
        /// Only later level assignments use them; a Tag already written is not rescaled, so this
        /// has to run before the level is set. Example: min 0, max 10 gives a factor of 10, so a
        /// level of 7 becomes 70.
        /// </summary>
        public void InitializeNormalizer(THXEffectMode AEffect,double AMinValue, double AMaxValue)
        {
            // If the two bounds are equal this is 100/0, which is positive infinity in double
            // arithmetic, and a level equal to the minimum then scales to NaN (0 times infinity).
            // A reversed range gives a negative factor but still maps AMinValue to 0 and AMaxValue
            // to 100.
            double ANormalizer = 100.0 / (AMaxValue - AMinValue);
            switch (AEffect)
            {
                case THXEffectMode.THXEffectSurround:
                    SurroundNormalizerBase = AMinValue;
                    SurroundNormalizer = ANormalizer;
                    break;
                case THXEffectMode.THXEffectSimpleSurround :
                    SimpleSurroundNormalizerBase = AMinValue;
                    SimpleSurroundNormalizer = ANormalizer;
                    break;
                case THXEffectMode.THXEffectCrystalizer:
                    CrystalizerNormalizerBase = AMinValue;
                    CrystalizerNormalizer = ANormalizer;
                    break;
                case THXEffectMode.THXEffectBass:
                    BassNormalizerBase = AMinValue;
                    BassNormalizer = ANormalizer;
                    break;
                case THXEffectMode.THXEffectDialogPlus:
                    DialogPlusNormalizerBase = AMinValue;
                    DialogPlusNormalizer = ANormalizer;
                    break;
                case THXEffectMode.THXEffectSmartVolume:
                    SmartVolumeNormalizerBase = AMinValue;
                    SmartVolumeNormalizer = ANormalizer;
                    break;
                // A mode that matches no case leaves every base and factor unchanged.
                default:
                    break;
            }
        }
    }
}
