/*
 * Draws a battery gauge whose fill width and percentage label follow the assigned level, plus
 * charging and low-battery indicators. MinBatteryLevel and MaxBatteryLevel must be set before
 * BatteryLevel, because the level is turned into a fraction only when it is assigned, and later
 * range changes do not redraw.
 */
namespace Meltazo
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class CTBattery : UserControl
    {
        private double _batterylevel;
        private double _maxbatterylevel;
        private double _minbatterylevel;
        private double _batterylevelstepsize;

        public double BatteryLevel
        {
            set 
            {
                _batterylevel = value;
                // The +1 on both sides counts the range inclusively: with min 0 and max 99, a
                // value of 49 gives 50 / 100 = 0.5.
                double level = (value - _minbatterylevel + 1) / (_maxbatterylevel - _minbatterylevel + 1);
                // Scales by GridFull's rendered width at call time, so before layout (ActualWidth
                // 0) the fill stays zero-width.
                this.GridLevel.Width = this.GridFull.ActualWidth * level;
                // The text is refreshed only while the label is visible.
                if (_valuelabelvisibility == System.Windows.Visibility.Visible)
                    this.ValueLabel.Content = String.Format("{0:0%}", System.Convert.ToDouble(level));
            }
        }

        public double MaxBatteryLevel
        {
            get { return _maxbatterylevel; }
            set { _maxbatterylevel = value; }
        }

        public double MinBatteryLevel
        {
            get { return _minbatterylevel; }
            set { _minbatterylevel = value; }
        }

        public double BatteryLevelStepSize
        {
            get { return _batterylevelstepsize; }
            set { _batterylevelstepsize = value; }
        }

        public bool BatteryIsCharging
        {
            set
            {
                this.ImageCharging.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                this.IconCharging.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool BatteryIsLow
        {
            set
            {
                this.ImageLowBatt.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Starts visible, so the label is filled from the first level assigned.
        /// </summary>
        private Visibility _valuelabelvisibility = Visibility.Visible;
        public Visibility ValueLabelVisibility
        {
            get { return _valuelabelvisibility; }
            set
            {
                _valuelabelvisibility = value;
                this.ValueLabel.Visibility = value;
            }
        }

        public CTBattery()
        {
            InitializeComponent();
        }
    }
}
