/*
 * Drives one checkbox and one slider that switch five audio effects (equalizer, crystal, bass,
 * speaker EQ and simple surround) together through the MalcolmControl passed in.
 * InitializeCheckbox records which features MalcolmUtil reports as present, UpdateCheckbox reads
 * each present feature's state and marks it valid, and the Set methods then write only to features
 * marked valid. The order matters: UpdateCheckbox must run before InitializeTHXLightSlider,
 * because the slider range is set only once the crystal state has been read.
 * RefreshApolloEightPage reruns the relevant part when one control ID changes, and the ApEffect
 * visual is kept in step with the checkbox, slider and speaker type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for ApolloEightPage.xaml
    /// </summary>
    public partial class ApolloEightPage : Page
    {
        #region members
        /// <summary>
        /// Source of every parameter read and write; it is set once in the constructor, and only
        /// UpdateCheckbox checks it for null.
        /// </summary>
        private MalcolmControl malCtrl;

        /// <summary>
        /// Valid flags: set by UpdateCheckbox only when the feature exists and its enable state was
        /// read. The Set methods write only to valid features.
        /// </summary>
        private bool bEQValid = false;
        private bool bCrystalValid = false;
        private bool bBassValid = false;
        private bool bSpkEQValid = false;
        private bool bSSurroundValid = false;

        /// <summary>
        /// Has flags: filled by InitializeCheckbox from MalcolmUtil.ValidateFeature. They decide
        /// whether UpdateCheckbox queries a feature at all.
        /// </summary>
        private bool bHasEQ = false;
        private bool bHasCrystal = false;
        private bool bHasBass = false;
        private bool bHasSpkEQ = false;
        private bool bHasSSurround = false;

        /// <summary>
        /// Raw SpkConfig value, filled by SetCurrentSpeakerConfig and mapped through
        /// MalcolmUtil.GetSpeakerConfig.
        /// </summary>
        private uint currentSpeaker;
        /// <summary>
        /// Default bass value from the THXBassValue range info; SetXBass writes it whenever the
        /// checkbox turns the effects on.
        /// </summary>
        private double bassDefaultVal;
        #endregion

        public ApolloEightPage(MalcolmControl aCtrl)
        {
            malCtrl = aCtrl;
            InitializeComponent();
        }

        /// <summary>
        /// The crystal IDs refresh both checkbox and slider, the other enable IDs refresh only the
        /// checkbox, and SpkConfig refreshes only the speaker label. Any other ID does nothing.
        /// </summary>
        public void RefreshApolloEightPage(MalcolmControlID AID)
        {
            switch (AID)
            {
                case MalcolmControlID.THXCrystalEnable:
                case MalcolmControlID.THXCrystalValue:
                    InitializeCheckbox();
                    UpdateCheckbox();

                    InitializeTHXLightSlider();
                    UpdateSlider();
                    break;
                case MalcolmControlID.EqualizerEnable:
                    InitializeCheckbox();
                    UpdateCheckbox();
                    break;
                case MalcolmControlID.THXBassEnable:
                    InitializeCheckbox();
                    UpdateCheckbox();
                    break;
                case MalcolmControlID.THXSpeakerEQ:
                    InitializeCheckbox();
                    UpdateCheckbox();
                    break;
                case MalcolmControlID.THXSimpleSurroundEnable:
                    InitializeCheckbox();
                    UpdateCheckbox();
                    break;
                case MalcolmControlID.SpkConfig:
                    SetCurrentSpeakerConfig(); 
                    break;
            }
        }

        /// <summary>
        /// Runs every refresh step at once: checkbox, then slider, then speaker type.
        /// </summary>
        public void InitializeTHXLightFeature()
        {
            InitializeCheckbox();
            UpdateCheckbox();

            InitializeTHXLightSlider();
            UpdateSlider();

            SetCurrentSpeakerConfig();            
        }

        /// <summary>
        /// Disabling clears the checkbox, slider and speaker label on screen and sets the effect
        /// visual to its default speaker type. Enabling only sets IsEnabled and restores none of
        /// the cleared values.
        /// </summary>
        public void EnableContorls(bool AEnable)
        {
            if (!AEnable)
            {
                ChkBxTHXLightFeature.IsChecked = false;
                ApolloEightEffectControl.SetIsDisableProperty(ApEffect, !(bool)ChkBxTHXLightFeature.IsChecked);

                CTSliderTHXLightFeature.Value = 0;
                LblTHXLightSpeakerType.Content = "";
                ApolloEightEffectControl.SetSpeakerTypeProperty(ApEffect, ApolloEightSpeakerType.Default);
            }

            this.IsEnabled = AEnable;
        }

        /// <summary>
        /// The slider range is taken from THXCrystalValue only if the crystal state was read; the
        /// bass default is fetched in either case.
        /// </summary>
        private void InitializeTHXLightSlider()
        {
            if (bCrystalValid)
            {
                MalcolmUtil.InitializeSlider(MalcolmControlID.THXCrystalValue, CTSliderTHXLightFeature);
            }

            GetAdditionalDefaultValue();
        }

        private void InitializeCheckbox()
        {
            // All five Has flags are re-queried on every call.
            bHasEQ = MalcolmUtil.ValidateFeature(MalcolmControlID.EqualizerEnable);
            bHasBass = MalcolmUtil.ValidateFeature(MalcolmControlID.THXBassEnable);
            bHasCrystal = MalcolmUtil.ValidateFeature(MalcolmControlID.THXCrystalEnable);
            bHasSpkEQ = MalcolmUtil.ValidateFeature(MalcolmControlID.THXSpeakerEQ);
            bHasSSurround = MalcolmUtil.ValidateFeature(MalcolmControlID.THXSimpleSurroundEnable);
        
            // The checkbox is shown if at least one of the five features exists, and collapsed
            // only when none does.
            if ((bHasEQ == true) || (bHasBass == true) || (bHasCrystal == true) || (bHasSpkEQ == true) || (bHasSSurround == true))
            {
                ChkBxTHXLightFeature.Visibility = Visibility.Visible;
            }
            else
            {
                ChkBxTHXLightFeature.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only bassDefaultVal is kept; min, max, step and attribute are discarded. The call's
        /// status is not checked, so bassDefaultVal holds whatever the call leaves in the out
        /// parameter.
        /// </summary>
        private void GetAdditionalDefaultValue()
        {
            double dMin, dMax, dStep;
            uint uAttribute;

            malCtrl.GetParamInfoRange(MalcolmControlID.THXBassValue, out bassDefaultVal, out dMin, out dMax, out dStep, out uAttribute);
        }

        /// <summary>
        /// Shows the current crystal value, or 0 if the read fails. When crystal is absent, the
        /// slider keeps its value.
        /// </summary>
        private void UpdateSlider()
        {
            if (bHasCrystal)
            {
                double val;
                if (malCtrl.GetParamDouble(MalcolmControlID.THXCrystalValue, out val))
                    CTSliderTHXLightFeature.Value = val;
                else
                    CTSliderTHXLightFeature.Value = 0;
            }
        }

        private void UpdateCheckbox()
        {
            // All valid flags are cleared first, so a feature whose read fails this time stops
            // being written.
            bEQValid = false;
            bCrystalValid = false;
            bBassValid = false;
            bSpkEQValid = false;
            bSSurroundValid = false;

            // Features that are absent or unreadable default to true, so they do not block the
            // combined checked state below.
            bool bCrystalIsChecked = true;
            bool bBassIsChecked = true;
            bool bIsEQChecked = true;
            bool bIsSpkEQChecked = true;
            bool bIsSSurroundChecked = true;

            ChkBxTHXLightFeature.IsChecked = false;

            // With no control, every valid flag stays false and all five defaults remain true, so
            // the checkbox ends up disabled yet checked.
            if (malCtrl != null)
            {
                bool bVal;
                if (bHasEQ)
                {
                    if (malCtrl.GetParamBool(MalcolmControlID.EqualizerEnable, out bVal))
                    {
                        bEQValid = true;
                        bIsEQChecked = bVal;
                    }
                }

                if (bHasCrystal)
                {
                    if (malCtrl.GetParamBool(MalcolmControlID.THXCrystalEnable, out bVal))
                    {
                        bCrystalValid = true;
                        bCrystalIsChecked = bVal;
                    }
                }

                if (bHasBass)
                {
                    if (malCtrl.GetParamBool(MalcolmControlID.THXBassEnable, out bVal))
                    {
                        bBassValid = true;
                        bBassIsChecked = bVal;
                    }
                }

                if (bHasSpkEQ)
                {
                    if (malCtrl.GetParamBool(MalcolmControlID.THXSpeakerEQ, out bVal))
                    {
                        bSpkEQValid = true;
                        bIsSpkEQChecked = bVal;
                    }
                }

                if (bHasSSurround)
                {
                    if (malCtrl.GetParamBool(MalcolmControlID.THXSimpleSurroundEnable, out bVal))
                    {
                        bSSurroundValid = true;
                        bIsSSurroundChecked = bVal;
                    }
                }
            }

            // Enabled when at least one feature was read.
            ChkBxTHXLightFeature.IsEnabled = bEQValid || bCrystalValid || bBassValid || bSpkEQValid || bSSurroundValid;
            // Checked only when every feature state is on, a logical AND of the five. Example: EQ
            // on and crystal off gives unchecked; with only surround readable, the box mirrors
            // surround alone.
            ChkBxTHXLightFeature.IsChecked = (bIsEQChecked && (bCrystalIsChecked !=false) && (bBassIsChecked != false) && (bIsSpkEQChecked !=false)) ?  bIsSSurroundChecked : false;
            // The effect visual is greyed out whenever the checkbox ends unchecked.
            ApolloEightEffectControl.SetIsDisableProperty(ApEffect, !(bool)ChkBxTHXLightFeature.IsChecked);
        }

        /// <summary>
        /// Writes both crystal's enable state and the slider's current value.
        /// </summary>
        private void SetCrystalizer()
        {
            if (bCrystalValid)
            {
                malCtrl.SetParamBool(MalcolmControlID.THXCrystalEnable, (bool)ChkBxTHXLightFeature.IsChecked);
                malCtrl.SetParamDouble(MalcolmControlID.THXCrystalValue, CTSliderTHXLightFeature.Value);
            }
        }

        /// <summary>
        /// Turning on resets bass to the default from GetAdditionalDefaultValue; turning off writes
        /// only the enable flag.
        /// </summary>
        private void SetXBass()
        {
            if (bBassValid)
            {
                malCtrl.SetParamBool(MalcolmControlID.THXBassEnable, (bool)ChkBxTHXLightFeature.IsChecked);

                if ((bool)ChkBxTHXLightFeature.IsChecked)
                    malCtrl.SetParamDouble(MalcolmControlID.THXBassValue, bassDefaultVal);
            }
        }

        /// <summary>
        /// As with bass, turning off writes only the enable flag and leaves the preamp as it was.
        /// </summary>
        private void SetEqualizer()
        {
            if (bEQValid)
            {
                malCtrl.SetParamBool(MalcolmControlID.EqualizerEnable, (bool)ChkBxTHXLightFeature.IsChecked);

                // Set the preamp value to 4.0 dB when it is checked
                if ((bool)ChkBxTHXLightFeature.IsChecked)
                    malCtrl.SetParamDouble(MalcolmControlID.EqualizerPreamp, 4.0);
            }
        }

        private void SetSpeakerEQ()
        {
            if (bSpkEQValid)
            {
                malCtrl.SetParamBool(MalcolmControlID.THXSpeakerEQ, (bool)ChkBxTHXLightFeature.IsChecked);

           }
        }

        private void SetSimpleSurround()
        {
            if (bSSurroundValid)
            {
                malCtrl.SetParamBool(MalcolmControlID.THXSimpleSurroundEnable, (bool)ChkBxTHXLightFeature.IsChecked);
            }
        }
        /// <summary>
        /// Applies the new checkbox state to all five features in turn. Each setter skips features
        /// not marked valid by the last UpdateCheckbox, so a feature that failed to read is left
        /// untouched.
        /// </summary>
        private void ChkBxTHXLightFeature_Click(object sender, RoutedEventArgs e)
        {
            SetCrystalizer(); 
            SetXBass();
            SetEqualizer();
            SetSpeakerEQ();
            SetSimpleSurround();

            ApolloEightEffectControl.SetIsDisableProperty(ApEffect, !(bool)ChkBxTHXLightFeature.IsChecked);
        }

        /// <summary>
        /// Every slider move writes THXCrystalValue directly, without checking bCrystalValid, then
        /// passes a 0 to 100 value to the effect visual.
        /// </summary>
        private void CTSliderTHXLightFeature_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            malCtrl.SetParamDouble(MalcolmControlID.THXCrystalValue, CTSliderTHXLightFeature.Value);

            double normValue = GetNormalizedValue(CTSliderTHXLightFeature.Value, CTSliderTHXLightFeature.MinValue, CTSliderTHXLightFeature.MaxValue);

            ApolloEightEffectControl.SetSliderValEffectProperty(ApEffect, normValue);
        }

        /// <summary>
        /// Linear map of oriVal from minVal..maxVal onto 0..100. Example: range 0..50 and value 20
        /// gives a ratio of 2 and a result of 40. Values outside the range give results outside
        /// 0..100, and equal bounds make the ratio infinite.
        /// </summary>
        private double GetNormalizedValue(double oriVal, double minVal, double maxVal)
        {
            double convRatio = 100.0 / (maxVal - minVal);
            double convVal = (oriVal - minVal) * convRatio;

            return convVal;
        }

        /// <summary>
        /// Label and visual change only when the SpkConfig read succeeds; otherwise both keep their
        /// previous content. Built-in speakers and headphones get their own labels, and any other
        /// configuration is shown as external speakers.
        /// </summary>
        private void SetCurrentSpeakerConfig()
        {
            if (malCtrl.GetParamInt(MalcolmControlID.SpkConfig, out currentSpeaker))
            {
                switch (MalcolmUtil.GetSpeakerConfig(currentSpeaker))
                { 
                    case (MalcolmUtil.SpeakerConfig.SpkConfigBuildInSpk):
                        LblTHXLightSpeakerType.Content = MalcolmUtil.GetResourceString("resStrBuiltInSpeakersUpper");
                        ApolloEightEffectControl.SetSpeakerTypeProperty(ApEffect, ApolloEightSpeakerType.BuiltInSpeakers);
                        break;
                    case(MalcolmUtil.SpeakerConfig.SpkConfigHp):
                        LblTHXLightSpeakerType.Content = MalcolmUtil.GetResourceString("resStrHeadphonesUpper");
                        ApolloEightEffectControl.SetSpeakerTypeProperty(ApEffect, ApolloEightSpeakerType.Headphones);
                        break;
                    default:
                        LblTHXLightSpeakerType.Content = MalcolmUtil.GetResourceString("resStrExternalSpeakersUpper");
                        ApolloEightEffectControl.SetSpeakerTypeProperty(ApEffect, ApolloEightSpeakerType.ExternalSpeakers);
                        break;
                }
            }
        }
    }
}
