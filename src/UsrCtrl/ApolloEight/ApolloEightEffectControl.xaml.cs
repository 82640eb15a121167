/*
 * Shows a speaker-type icon over a quarter animation, driven by three dependency properties.
 * SpeakerType swaps the normal and disabled icon images together. IsDisable chooses which of those
 * two images is visible, hides or shows the background glow and enables or disables PBQuarter.
 * SliderValEffect is copied into the Tag of the animation's main grid. All three act only through
 * their change callbacks, and WPF does not run those for a default value, so until a property
 * changes the elements keep their XAML state.
 */
using System.Windows;
using System.Windows.Controls;
namespace Meltazo
{
    public partial class ApolloEightEffectControl : UserControl
    {
        /// <summary>
        /// The default, ApolloEightSpeakerType.Default, would take the final else branch, but that
        /// branch runs only when the value later changes back to an unlisted type.
        /// </summary>
        public static DependencyProperty SpeakerTypeProperty =
                 DependencyProperty.Register("SpeakerType", typeof(ApolloEightSpeakerType), typeof(ApolloEightEffectControl), new PropertyMetadata(ApolloEightSpeakerType.Default, new PropertyChangedCallback(OnSpeakerTypeChanged)));
        /// <summary>
        /// The static accessors accept any DependencyObject, but the change callback casts the
        /// target to ApolloEightEffectControl.
        /// </summary>
        public static void SetSpeakerTypeProperty(DependencyObject d, ApolloEightSpeakerType use)
        {
            d.SetValue(SpeakerTypeProperty, use);
        }
        public static ApolloEightSpeakerType GetSpeakerTypeProperty(DependencyObject d)
        {
            return (ApolloEightSpeakerType)d.GetValue(SpeakerTypeProperty);
        }
        /// <summary>
        /// Each recognised type sets both the normal and the disabled image, so a later IsDisable
        /// toggle shows a matching icon; any other value clears both sources to null.
        /// </summary>
        private static void OnSpeakerTypeChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            ApolloEightEffectControl apolEightUC = (ApolloEightEffectControl)depObj;

            if (GetSpeakerTypeProperty(apolEightUC) == ApolloEightSpeakerType.BuiltInSpeakers)
            {
                apolEightUC.ImgSpeakerType.Source = MalcolmUtil.GetResourceImageBrush("ImageTHXEffectUniversalIconLaptop");
                apolEightUC.ImgSpeakerTypeDisable.Source = MalcolmUtil.GetResourceImageBrush("ImageTHXEffectUniversalIconLaptopDisable");
            }
            else if (GetSpeakerTypeProperty(apolEightUC) == ApolloEightSpeakerType.ExternalSpeakers)
            {
                apolEightUC.ImgSpeakerType.Source = MalcolmUtil.GetResourceImageBrush("ImageTHXEffectUniversalIconSpeakers");
                apolEightUC.ImgSpeakerTypeDisable.Source = MalcolmUtil.GetResourceImageBrush("ImageTHXEffectUniversalIconSpeakersDisable");
            }
            else if (GetSpeakerTypeProperty(apolEightUC) == ApolloEightSpeakerType.Headphones)
            {
                apolEightUC.ImgSpeakerType.Source = MalcolmUtil.GetResourceImageBrush("ImageTHXEffectUniversalIconHeadphones");
                apolEightUC.ImgSpeakerTypeDisable.Source = MalcolmUtil.GetResourceImageBrush("ImageTHXEffectUniversalIconHeadphonesDisable");
            }
            else
            {
                apolEightUC.ImgSpeakerType.Source = null;
                apolEightUC.ImgSpeakerTypeDisable.Source = null;
            }
        }

        public static DependencyProperty IsDisableProperty =
                 DependencyProperty.Register("IsDisable", typeof(bool), typeof(ApolloEightEffectControl), new PropertyMetadata(false, new PropertyChangedCallback(OnIsDisableChanged)));
        public static void SetIsDisableProperty(DependencyObject d, bool use)
        {
            d.SetValue(IsDisableProperty, use);
        }
        public static bool GetIsDisableProperty(DependencyObject d)
        {
            return (bool)d.GetValue(IsDisableProperty);
        }
        /// <summary>
        /// Disabling hides the normal icon and the glow, shows the greyed icon and turns off
        /// PBQuarter; enabling reverses all four settings.
        /// </summary>
        private static void OnIsDisableChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            ApolloEightEffectControl apolEightUC = (ApolloEightEffectControl)depObj;
            if (GetIsDisableProperty(apolEightUC))
            {
                apolEightUC.ImgSpeakerType.Visibility = Visibility.Hidden;
                apolEightUC.ImgSpeakerTypeDisable.Visibility = Visibility.Visible;
                apolEightUC.ImgBkgGlow.Visibility = Visibility.Hidden;
                apolEightUC.QuarterAnim.PBQuarter.IsEnabled = false;
            }
            else
            {
                apolEightUC.ImgSpeakerType.Visibility = Visibility.Visible;
                apolEightUC.ImgSpeakerTypeDisable.Visibility = Visibility.Hidden;
                apolEightUC.ImgBkgGlow.Visibility = Visibility.Visible;
                apolEightUC.QuarterAnim.PBQuarter.IsEnabled = true;
            }
        }

        /// <summary>
        /// Starts at 0.0; as with the other properties, nothing is pushed to the animation until
        /// the value changes.
        /// </summary>
        public static DependencyProperty SliderValEffectProperty =
                 DependencyProperty.Register("SliderValEffect", typeof(double), typeof(ApolloEightEffectControl), new PropertyMetadata(0.0, new PropertyChangedCallback(OnSliderValChanged)));
        public static void SetSliderValEffectProperty(DependencyObject d, double use)
        {
            d.SetValue(SliderValEffectProperty, use);
        }
        public static double GetSliderValEffectProperty(DependencyObject d)
        {
            return (double)d.GetValue(SliderValEffectProperty);
        }
        private static void OnSliderValChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            ApolloEightEffectControl apolEightUC = (ApolloEightEffectControl)depObj;
            // The control does nothing else with the value: it only stores it as a boxed double in
            // GridAnimMain.Tag.
            apolEightUC.QuarterAnim.GridAnimMain.Tag = (double)args.NewValue;
        }

        public ApolloEightEffectControl()
        {
            InitializeComponent();
        }
    }
}
