/*
 * Shows one audio feature, chosen by the THXType dependency property, as a checkbox with a level
 * slider, plus a three-mode radio group for smart volume. InitializePage reads the type, loads the
 * label and tooltip, and through MiniTHXLoadSetting sets up the slider, reads current values from
 * malCtr and sends the mode and levels to MiniTHXEffectCtrl. User clicks and slider moves write
 * back to malCtr. The boolUpdateUI flag stays raised during programmatic loads so that slider
 * changes then update only the effect control and skip malCtr. In internal test mode the checkbox
 * state comes from the per-feature enabled properties instead of from malCtr.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
  /// <summary>
  /// Interaction logic for MiniviewTHXPage.xaml
  /// </summary>
  public partial class MiniviewTHXPage : Page
  {
    #region Dependency Properties
    /// <summary>
    /// Selects which feature the page shows and defaults to Surround; InitializePage copies it into
    /// FeatureType.
    /// </summary>
    public static DependencyProperty THXTypeProperty = DependencyProperty.Register("THXType",
      typeof(MiniviewTHXSetting), typeof(MiniviewTHXPage),
      new PropertyMetadata(MiniviewTHXSetting.Surround));
    public static void SetTHXTypeProperty(DependencyObject d, MiniviewTHXSetting use)
    {
      d.SetValue(THXTypeProperty, use);
    }
    public static MiniviewTHXSetting GetTHXTypeProperty(DependencyObject d)
    {
      return (MiniviewTHXSetting)d.GetValue(THXTypeProperty);
    }
    private static void OnTypeChanged( DependencyObject depObj, 
      DependencyPropertyChangedEventArgs args)
    {}

    /// <summary>
    /// Each enabled property keeps the last checkbox state the user set for its feature, and
    /// InitializePage restores it only in internal test mode. The registered name has a "Mini"
    /// prefix that the field name lacks, but the Set and Get helpers go through the field, so they
    /// are not affected.
    /// </summary>
    public static DependencyProperty SurroundEnabledProperty = 
      DependencyProperty.Register("MiniSurroundEnabled",
      typeof(bool), typeof(MiniviewTHXPage),
      new PropertyMetadata(false));
    public static void SetSurroundEnabledProperty(DependencyObject d, bool use)
    {
      d.SetValue(SurroundEnabledProperty, use);
    }
    public static bool GetSurroundEnabledProperty(DependencyObject d)
    {
      return (bool)d.GetValue(SurroundEnabledProperty);
    }

    public static DependencyProperty CrystalizerEnabledProperty =
      DependencyProperty.Register("MiniCrystalizerEnabled",
      typeof(bool), typeof(MiniviewTHXPage),
      new PropertyMetadata(false));
    public static void SetCrystalizerEnabledProperty(DependencyObject d, bool use)
    {
      d.SetValue(CrystalizerEnabledProperty, use);
    }
    public static bool GetCrystalizerEnabledProperty(DependencyObject d)
    {
      return (bool)d.GetValue(CrystalizerEnabledProperty);
    }

    public static DependencyProperty BassEnabledProperty =
      DependencyProperty.Register("MiniBassEnabled",
      typeof(bool), typeof(MiniviewTHXPage),
      new PropertyMetadata(false));
    public static void SetBassEnabledProperty(DependencyObject d, bool use)
    {
      d.SetValue(BassEnabledProperty, use);
    }
    public static bool GetBassEnabledProperty(DependencyObject d)
    {
      return (bool)d.GetValue(BassEnabledProperty);
    }

    public static DependencyProperty DialogPlusEnabledProperty =
      DependencyProperty.Register("MiniDialogPlusEnabled",
      typeof(bool), typeof(MiniviewTHXPage),
      new PropertyMetadata(false));
    public static void SetDialogPlusEnabledProperty(DependencyObject d, bool use)
    {
      d.SetValue(DialogPlusEnabledProperty, use);
    }
    public static bool GetDialogPlusEnabledProperty(DependencyObject d)
    {
      return (bool)d.GetValue(DialogPlusEnabledProperty);
    }

    public static DependencyProperty SmartVolEnabledProperty =
      DependencyProperty.Register("MiniSmartVolEnabled",
      typeof(bool), typeof(MiniviewTHXPage),
      new PropertyMetadata(false));
    public static void SetSmartVolEnabledProperty(DependencyObject d, bool use)
    {
      d.SetValue(SmartVolEnabledProperty, use);
    }
    public static bool GetSmartVolEnabledProperty(DependencyObject d)
    {
      return (bool)d.GetValue(SmartVolEnabledProperty);
    }
    #endregion

    private MalcolmControl malCtr;
    /// <summary>
    /// Numeric copy of THXType, taken in InitializePage. Every handler switches on it, so a new
    /// THXType takes effect only after Page_Loaded or Refresh runs InitializePage again.
    /// </summary>
    private int FeatureType;
    /// <summary>
    /// While true, CTSliderTHXFeature_ValueChanged does not write to malCtr, so values that were
    /// just read from malCtr are not written straight back to it.
    /// </summary>
    private bool boolUpdateUI = false;
    private string explanation = string.Empty;
    private string featureName = string.Empty;
    
    /// <summary>
    /// The MalcolmControl is kept for the page's lifetime and is the target of every parameter read
    /// and write.
    /// </summary>
    public MiniviewTHXPage(MalcolmControl malCtl)
    {
      InitializeComponent();
      malCtr = malCtl;
    }

    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
      InitializePage();
    }
    
    public void Refresh()
    {
      // For an unknown type InitializePage draws nothing, so the effect page is redrawn here as
      // well.
      InitializePage();
      RefreshSurroundSpeaker();
    }

    /// <summary>
    /// Callers should pass the ids of the page's current feature, because later slider moves are
    /// written to the id that FeatureType selects, not to these ids.
    /// </summary>
    public void UpdateFeature(MalcolmControlID enable, MalcolmControlID value, 
      THXEffectControl.THXEffectMode effectMode)
    {
      boolUpdateUI = true;
      InitializeTHXFeature(enable, value, effectMode);
      UpdateTHXFeature(enable, value);
      boolUpdateUI = false;
    }
    
    public void RefreshSurroundSpeaker()
    {
      MiniTHXEffectCtrl.ShowEffectPage();
    }
    
    private void InitializePage()
    {
      // Cleared first so that an unknown type, or a feature whose state is not restored from
      // elsewhere, starts unchecked.
      ChkBxTHXFeature.IsChecked = false;
      // Convert.ToInt16 gives the enum's underlying number, which the switch and every handler
      // compare against.
      FeatureType = Convert.ToInt16(GetTHXTypeProperty(this));
      boolUpdateUI = true;
      switch (FeatureType)
      {
        case (int)MiniviewTHXSetting.Surround:
          explanation = MalcolmUtil.GetResourceString("resStrSurroundToolTip");
          featureName = MalcolmUtil.GetResourceString("resStrTHXSurround");
          
          // Needed because UpdateTHXFeature skips reading the enable state from malCtr in internal
          // test mode.
          if (MalcolmUtil.IsInternalTest())
          {
            ChkBxTHXFeature.IsChecked = GetSurroundEnabledProperty(this);
          }
          
          THXEffectImage.Visibility = Visibility.Hidden;
          MiniTHXLoadSetting(featureName, MalcolmControlID.THXSurroundEnable, 
            MalcolmControlID.THXSurroundValue, explanation, false, 
            THXEffectControl.THXEffectMode.THXEffectSurround);
          break;
        
        case (int)MiniviewTHXSetting.Crystalizer:
          explanation = MalcolmUtil.GetResourceString("resStrCrystalizerToolTip");
          featureName = MalcolmUtil.GetResourceString("resStrTHXCrystalizer");
          
          if (MalcolmUtil.IsInternalTest())
          {
            ChkBxTHXFeature.IsChecked = GetCrystalizerEnabledProperty(this);
          }
          
          THXEffectImage.Visibility = Visibility.Hidden;
          MiniTHXLoadSetting(featureName, MalcolmControlID.THXCrystalEnable, 
            MalcolmControlID.THXCrystalValue, explanation, false, 
            THXEffectControl.THXEffectMode.THXEffectCrystalizer);
          break;
        
        case (int)MiniviewTHXSetting.Bass:
          explanation = MalcolmUtil.GetResourceString("resStrXBassToolTip");
          featureName = MalcolmUtil.GetResourceString("resStrTHXBass");
          
          if (MalcolmUtil.IsInternalTest())
          {
            ChkBxTHXFeature.IsChecked = GetBassEnabledProperty(this);
          }
          
          THXEffectImage.Visibility = Visibility.Hidden;
          MiniTHXLoadSetting(featureName, MalcolmControlID.THXBassEnable, 
            MalcolmControlID.THXBassValue, explanation, false, 
            THXEffectControl.THXEffectMode.THXEffectBass);
          break;
        
        case (int)MiniviewTHXSetting.SmartVolume:
          explanation = MalcolmUtil.GetResourceString("resStrSmartVolToolTip");
          featureName = MalcolmUtil.GetResourceString("resStrTHXSmartVol");
          
          if (MalcolmUtil.IsInternalTest())
          {
            ChkBxTHXFeature.IsChecked = GetSmartVolEnabledProperty(this);
          }
          
          THXEffectImage.Visibility = Visibility.Hidden;
          // Smart volume is the only feature that passes true, which makes the mode radio grid
          // visible.
          MiniTHXLoadSetting(featureName, MalcolmControlID.THXSmrtVolEnable,
            MalcolmControlID.THXSmrtVolValue, explanation, true, 
            THXEffectControl.THXEffectMode.THXEffectSmartVolume);
          break;
        
        case (int)MiniviewTHXSetting.DialogPlus:
          explanation = MalcolmUtil.GetResourceString("resStrDialogPlusToolTip");
          featureName = MalcolmUtil.GetResourceString("resStrTHXDialogPlus");
          
          if (MalcolmUtil.IsInternalTest())
          {
            ChkBxTHXFeature.IsChecked = GetDialogPlusEnabledProperty(this);
          }
          
          THXEffectImage.Visibility = Visibility.Hidden;
          MiniTHXLoadSetting(featureName, MalcolmControlID.THXDlgPlusEnable, 
            MalcolmControlID.THXDlgPlusValue, explanation, false, 
            THXEffectControl.THXEffectMode.THXEffectDialogPlus);
          break;
        
        // The slider and the effect control keep whatever they showed before.
        default: //Nothing to load
          THXEffectImage.Visibility = Visibility.Hidden;
          LblTHXFeatureName.Content = string.Empty;
          ChkBxTHXFeature.ToolTip = "";
          break;
      }
      boolUpdateUI = false;
    }
    
    /// <summary>
    /// The order matters: InitializeTHXFeature sets the slider range and the normalizer before
    /// UpdateTHXFeature loads a value into the slider, and the effect mode is set last so
    /// ShowEffectPage draws with the new values.
    /// </summary>
    private void MiniTHXLoadSetting(string thxName, MalcolmControlID featureEnable, 
      MalcolmControlID featureValue, string strToolTip, bool optionVisible, 
      THXEffectControl.THXEffectMode effectMode)
    {
      LblTHXFeatureName.Content = thxName;
      ChkBxTHXFeature.ToolTip = strToolTip;
      if (optionVisible)
      {
        GridSmartVolOption.Visibility = Visibility.Visible;
      }
      else
      {
        GridSmartVolOption.Visibility = Visibility.Hidden;
      }
      InitializeTHXFeature(featureEnable, featureValue, effectMode);
      UpdateTHXFeature(featureEnable, featureValue);
      
      SetTHXEffect(effectMode);
    }

    private void SetTHXEffect(THXEffectControl.THXEffectMode effectMode)
    {
      MiniTHXEffectCtrl.EffectMode = effectMode;
      MiniTHXEffectCtrl.ShowEffectPage();
    }
    
    /// <summary>
    /// Updates only the effect control. Because Checked also fires on programmatic changes, this
    /// preview follows loads as well, while malCtr is written only from the Click handler.
    /// </summary>
    private void ChkBxTHXFeature_Checked(object sender, RoutedEventArgs e)
    {
      switch (FeatureType)
      {
        case (int)MiniviewTHXSetting.Surround:
          MiniTHXEffectCtrl.SurroundEnable = ChkBxTHXFeature.IsChecked == true;
          break;
        
        case (int)MiniviewTHXSetting.Crystalizer:
          MiniTHXEffectCtrl.CrystalizerEnable = ChkBxTHXFeature.IsChecked == true;
          break;
        
        case (int)MiniviewTHXSetting.Bass:
          MiniTHXEffectCtrl.XbassEnable = ChkBxTHXFeature.IsChecked == true;
          break;
        
        case (int)MiniviewTHXSetting.SmartVolume:
          MiniTHXEffectCtrl.SmartVolumeEnable = ChkBxTHXFeature.IsChecked == true;
          break;
        
        case (int)MiniviewTHXSetting.DialogPlus:
          MiniTHXEffectCtrl.DialogPlusEnable = ChkBxTHXFeature.IsChecked == true;
          break;
      }
    }
    
    private void InitializeTHXFeature(MalcolmControlID currentControlEnabled, 
      MalcolmControlID currentControlValue, THXEffectControl.THXEffectMode effectMode)
    {
      // InitializeNormalizer reads the slider's MinValue and MaxValue, so it must run after
      // InitializeSlider has set them.
      MalcolmUtil.InitializeSlider(currentControlValue, CTSliderTHXFeature);
      MiniTHXEffectCtrl.InitializeNormalizer(effectMode, 
        CTSliderTHXFeature.MinValue, CTSliderTHXFeature.MaxValue);
      
      if (currentControlEnabled == MalcolmControlID.THXSmrtVolEnable)
      {
        MalcolmUtil.ValidateControl(MalcolmControlID.THXSmrtVolMode, 
          GridSmartVolOption);
      }
    }
    
    private void UpdateTHXFeature(MalcolmControlID currentControlEnable, 
      MalcolmControlID currentControlValue)
    {
      double value;
      uint valueU32;

      // When the checkbox is hidden nothing is read, and the slider keeps its previous value.
      if (ChkBxTHXFeature.Visibility == Visibility.Visible)
      {
        if (!MalcolmUtil.IsInternalTest())
        {
          MalcolmUtil.UpdateCheckboxValue(currentControlEnable, ChkBxTHXFeature);
        }

        CTSliderTHXFeature.IsEnabled = (ChkBxTHXFeature.IsChecked == true);

        // If the read fails, the slider shows 0 rather than keeping a stale value.
        if (malCtr.GetParamDouble(currentControlValue, out value))
          CTSliderTHXFeature.Value = value;
        else
          CTSliderTHXFeature.Value = 0;

        if (currentControlEnable == MalcolmControlID.THXSmrtVolEnable)
        {
          if (malCtr.GetParamInt(MalcolmControlID.THXSmrtVolMode, out valueU32))
          {
            GridSmartVolOption.IsEnabled = true;
            // A mode that matches none of the three cases shows as Normal; for example an unknown
            // value selects RBtnMiniTHXSVNormal.
            switch (valueU32)
            {
              case (uint)THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_LOUD:
                RBtnMiniTHXSVLoud.IsChecked = true;
                break;

              case (uint)THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NIGHT:
                RBtnMiniTHXSVNight.IsChecked = true;
                break;

              case (uint)THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NORMAL:
                RBtnMiniTHXSVNormal.IsChecked = true;
                break;

              default:
                RBtnMiniTHXSVNormal.IsChecked = true;
                break;
            }
          }
          else
            GridSmartVolOption.IsEnabled = false;

          // This block decides the final enabling and overrides the grid state set above. The
          // slider works only when the feature is checked and Normal is selected, so checked with
          // Loud gives an enabled grid and a disabled slider.
          if (ChkBxTHXFeature.IsChecked == true)
          {
            GridSmartVolOption.IsEnabled = true;
            CTSliderTHXFeature.IsEnabled = (RBtnMiniTHXSVNormal.IsChecked == true);
          }
          else
          {
            GridSmartVolOption.IsEnabled = false;
            if (!MalcolmUtil.IsInternalTest())
            {
              CTSliderTHXFeature.IsEnabled = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// The effect control always follows the slider. malCtr is updated only for moves made outside
    /// a programmatic load.
    /// </summary>
    private void CTSliderTHXFeature_ValueChanged(object sender, 
      RoutedPropertyChangedEventArgs<Double> e)
    {
      switch (FeatureType)
      {
        case (int)MiniviewTHXSetting.Surround:
          if (!boolUpdateUI)
            malCtr.SetParamDouble(MalcolmControlID.THXSurroundValue, CTSliderTHXFeature.Value);
          MiniTHXEffectCtrl.SurroundLevel = CTSliderTHXFeature.Value;
          break;
        
        case (int)MiniviewTHXSetting.Crystalizer:
          if (!boolUpdateUI)
            malCtr.SetParamDouble(MalcolmControlID.THXCrystalValue, CTSliderTHXFeature.Value);
          MiniTHXEffectCtrl.CrystalizerLevel = CTSliderTHXFeature.Value;
          break;
        
        case (int)MiniviewTHXSetting.Bass:
          if (!boolUpdateUI)
            malCtr.SetParamDouble(MalcolmControlID.THXBassValue, CTSliderTHXFeature.Value);
          MiniTHXEffectCtrl.XbassLevel = CTSliderTHXFeature.Value;
          break;
        
        case (int)MiniviewTHXSetting.SmartVolume:
          if (!boolUpdateUI)
            malCtr.SetParamDouble(MalcolmControlID.THXSmrtVolValue, CTSliderTHXFeature.Value);
          MiniTHXEffectCtrl.SmartVolumeLevel = CTSliderTHXFeature.Value;
          break;
        
        case (int)MiniviewTHXSetting.DialogPlus:
          if (!boolUpdateUI)
            malCtr.SetParamDouble(MalcolmControlID.THXDlgPlusValue, CTSliderTHXFeature.Value);
          MiniTHXEffectCtrl.DialogPlusLevel = CTSliderTHXFeature.Value;
          break;
      }
    }
    
    /// <summary>
    /// ButtonBase.Click fires only on user interaction, so malCtr and the stored enabled property
    /// change only for real user toggles. In internal test mode the controls are enabled here
    /// because UpdateTHXFeature does not run again after a click.
    /// </summary>
    private void ChkBxTHXFeature_Click(object sender, RoutedEventArgs e)
    {
      if (MalcolmUtil.IsInternalTest())
      {
        CTSliderTHXFeature.IsEnabled = ChkBxTHXFeature.IsChecked == true;
        GridSmartVolOption.IsEnabled = ChkBxTHXFeature.IsChecked == true;
      }
      
      switch (FeatureType)
      {
        case (int)MiniviewTHXSetting.Surround:
          malCtr.SetParamBool(MalcolmControlID.THXSurroundEnable, 
            ChkBxTHXFeature.IsChecked == true);
          SetSurroundEnabledProperty(this, ChkBxTHXFeature.IsChecked == true);
          break;
        
        case (int)MiniviewTHXSetting.Crystalizer:
          malCtr.SetParamBool(MalcolmControlID.THXCrystalEnable, 
            ChkBxTHXFeature.IsChecked == true);
          SetCrystalizerEnabledProperty(this, ChkBxTHXFeature.IsChecked == true);
          break;
        
        case (int)MiniviewTHXSetting.Bass:
          malCtr.SetParamBool(MalcolmControlID.THXBassEnable, 
            ChkBxTHXFeature.IsChecked == true);
          SetBassEnabledProperty(this, ChkBxTHXFeature.IsChecked == true);
          break;
        
        case (int)MiniviewTHXSetting.SmartVolume:
          malCtr.SetParamBool(MalcolmControlID.THXSmrtVolEnable, 
            ChkBxTHXFeature.IsChecked == true);
          SetSmartVolEnabledProperty(this, ChkBxTHXFeature.IsChecked == true);
          break;
        
        case (int)MiniviewTHXSetting.DialogPlus:
          malCtr.SetParamBool(MalcolmControlID.THXDlgPlusEnable, 
            ChkBxTHXFeature.IsChecked == true);
          SetDialogPlusEnabledProperty(this, ChkBxTHXFeature.IsChecked == true);
          break;
      }
    }

    /// <summary>
    /// Normal is the fallback when neither Loud nor Night is checked. Slider enabling, which
    /// depends on Normal mode, is recomputed only by UpdateTHXFeature, not here.
    /// </summary>
    private void RBtnMiniTHXSVMode_Click(object sender, RoutedEventArgs e)
    {
      THX_DynamX_SVM_MODE thxDynamXMode;
      if (RBtnMiniTHXSVLoud.IsChecked == true)
        thxDynamXMode = THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_LOUD;
      else if (RBtnMiniTHXSVNight.IsChecked == true)
        thxDynamXMode = THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NIGHT;
      else
        thxDynamXMode = THX_DynamX_SVM_MODE.THX_DynamX_SVM_MODE_NORMAL;

      malCtr.SetParamInt(MalcolmControlID.THXSmrtVolMode, (uint)thxDynamXMode);
    }
  }
}
