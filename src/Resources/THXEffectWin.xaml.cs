/*
 * Hosts an effect control in a window that fades in and out with storyboards. ShowWithTHXEffect
 * sets the effect mode, marks the window as showing, starts the show storyboard and shows the
 * window. HideWithAnimation clears that mark and starts the hide storyboard. The window is
 * actually hidden only when that storyboard completes, and only if no new show came in meanwhile.
 * The other public methods pass effect levels and enable flags straight through to the hosted
 * control, and SetWindowSize centres that control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Meltazo;

namespace Meltazo
{
    public partial class THXEffectWindow : Window
    {

        /// <summary>
        /// Set true by show and false by hide. It is checked when the hide storyboard finishes, so
        /// a late completion cannot close a window that was reopened.
        /// </summary>
        bool IsShowing = false;

        public THXEffectWindow()
        {
            InitializeComponent();
            gridBkgnd.Visibility = Visibility.Collapsed;
            THXEffectCtrl.ViewMode = THXEffectControl.THXEffectViewMode.THXEffectCtrlView;
        }

        public void ShowWithTHXEffect(THXEffectControl.THXEffectMode AEffect)
        {
            THXEffectCtrl.EffectMode = AEffect;
            // Set before the storyboard starts, so a hide animation still running will not hide
            // the window when it ends.
            IsShowing = true;
            PlayStoryBoard("strybdShowTHXEffect");
            this.Show();
        }

        public void HideWithAnimation()
        {
            IsShowing = false;
            // The window stays visible while the storyboard runs; the Completed handler does the
            // hiding.
            PlayStoryBoard("strybdHideTHXEffect");
        }

        private void PlayStoryBoard(string AStoryboardName)
        {
            // FindResource throws if no resource has this name, and the cast requires the resource
            // to be a Storyboard.
            Storyboard ss = (Storyboard)this.FindResource(AStoryboardName);
            ss.Begin(this);
        }

        public void SetWindowPosition(double ALeft, double ATop)
        {
            this.Left = ALeft;
            this.Top = ATop;
        }

        public void SetWindowSize(double AWidth, double AHeight)
        {
            // Rounds the offset up, so a window 500 wide with a control 301 wide gives ceil(99.5)
            // = 100 as the left margin.
            double ALeft = System.Math.Ceiling((AWidth - THXEffectCtrl.Width) / 2);
            double ATop = System.Math.Ceiling((AHeight - THXEffectCtrl.Height) / 2);
            Thickness offset = new Thickness(ALeft, ATop, 0, 0);
            this.Width = AWidth;
            this.Height = AHeight;
            gridTHXEffectCtrl.Margin = offset;
        }

        public void InitializeNormalizer(THXEffectControl.THXEffectMode AEffect,
            double AMinValue,
            double AMaxValue)
        {

            THXEffectCtrl.InitializeNormalizer(AEffect, AMinValue, AMaxValue);
        }


        /// <summary>
        /// The level setters below pass their values through unchanged, with no range check here.
        /// </summary>
        public void SetSurroundLevel(double ALevel)
        {
            THXEffectCtrl.SurroundLevel = ALevel;
        }

        public void SetSimpleSurroundLevel(double ALevel)
        {
            THXEffectCtrl.SimpleSurroundLevel = ALevel;
        }

        public void SetCrystalizerLevel(double ALevel)
        {
            THXEffectCtrl.CrystalizerLevel = ALevel;
        }

        public void SetXbassLevel(double ALevel)
        {
            THXEffectCtrl.XbassLevel = ALevel;
        }

        public void SetDialogPlusLevel(double ALevel)
        {
            THXEffectCtrl.DialogPlusLevel = ALevel;
        }

        public void SetSmartVolumeLevel(double ALevel)
        {
            THXEffectCtrl.SmartVolumeLevel = ALevel;
        }

        public void SetSurroundEnable(bool AEnable)
        {
            THXEffectCtrl.SurroundEnable = AEnable;
        }

        public void SetCrystalizerEnable(bool AEnable)
        {
            THXEffectCtrl.CrystalizerEnable = AEnable;
        }

        public void SetXbassEnable(bool AEnable)
        {
            THXEffectCtrl.XbassEnable = AEnable;
        }

        public void SetDialogPlusEnable(bool AEnable)
        {
            THXEffectCtrl.DialogPlusEnable = AEnable;
        }

        public void SetSmartVolumeEnable(bool AEnable)
        {
            THXEffectCtrl.SmartVolumeEnable = AEnable;
        }

        private void strybdHideTHXEffect_Completed(object sender, EventArgs e)
        {
            // Skipped when a show call came after the hide started, so the reopened window stays
            // open.
            if (!IsShowing) this.Hide();
        }
    
    }
}
