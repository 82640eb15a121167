using System;
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{

    /// <summary>
    /// The vertical counterpart of CTSlider.
    /// </summary>
    public partial class CTVerticalSlider : UserControl
    {
        double _defaultval = 0;

        /// <summary>
        /// the default value when DefaultButton is clicked.
        /// </summary>
        public double DefaultValue
        {
            get { return _defaultval; }
            set { _defaultval = value; DefaultButton.Tag = _defaultval; }
        }

        public double Value
        {
            get { return this.MainSlider.Value; }
            set { this.MainSlider.Value = value; }
        }

        public double MinValue
        {
            get { return this.MainSlider.Minimum; }
            set { this.MainSlider.Minimum = value; }
        }

        public double MaxValue
        {
            get { return this.MainSlider.Maximum; }
            set { this.MainSlider.Maximum = value; }
        }

        /// <summary>
        /// the step size of the slider (SmallChange and TickFrequency); 0 is ignored.
        /// </summary>
        public double StepSize
        {
            get { return this.MainSlider.TickFrequency; }
            set
            {
                if (value == 0)
                    return;
                MainSlider.SmallChange = value;
                MainSlider.TickFrequency = value;
                MainSlider.LargeChange = value;
            }
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        public CTVerticalSlider()
        {
            InitializeComponent();
        }

        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            this.MainSlider.Value = _defaultval;
        }

        private void MainSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
    }
}
