/*
 * Wraps an inner Slider, exposing its value and range as plain properties and re-raising its
 * ValueChanged with this control as the sender. A default button snaps the value to 0.
 */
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

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        public CTVerticalSlider()
        {
            InitializeComponent();
        }

        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            // This raises the inner ValueChanged and thus this control's event; if 0 lies outside
            // the range, the Slider coerces it to the nearest bound.
            this.MainSlider.Value = 0;
        }

        private void MainSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skipped when nobody subscribed; the inner slider's args, with old and new values,
            // are passed on unchanged.
            if (ValueChanged != null)
                ValueChanged(this, e);
        }
    }
}
