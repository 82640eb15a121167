/*
 * A WPF numeric spinner whose text box holds the actual number: Value reads by parsing the box's
 * text and writes by clamping to Minimum..Maximum, formatting to at most DecimalPlaces fraction
 * digits and mirroring the result into a dependency property. The text-changed handler accepts
 * parseable text and raises ValueChanged with the previously reported value as the old one, while
 * unparseable text is replaced by that previous value. The up and down buttons add or subtract
 * Step through the Value setter, so they are clamped as well.
 */
namespace Meltazo
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class CTNumericUpDown : UserControl
    {
        private static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(float), typeof(CTNumericUpDown), new UIPropertyMetadata(100f));
        private static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(float), typeof(CTNumericUpDown), new UIPropertyMetadata(-100f));
        private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(float), typeof(CTNumericUpDown));
        private static readonly DependencyProperty StepProperty = DependencyProperty.Register("Step", typeof(float), typeof(CTNumericUpDown), new UIPropertyMetadata(1f));
        private static readonly DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(CTNumericUpDown), new UIPropertyMetadata(0));
        /// <summary>
        /// Last value reported through ValueChanged, starting at 0; also used as the fallback text
        /// when input fails to parse.
        /// </summary>
        private float OldValue = 0f;

        public float Maximum
        {
            get
            {
                return (float)this.GetValue(MaximumProperty);
            }
            set
            {
                this.SetValue(MaximumProperty, value);
            }
        }

        public float Minimum
        {
            get
            {
                return (float)this.GetValue(MinimumProperty);
            }
            set
            {
                this.SetValue(MinimumProperty, value);
            }
        }

        public float Value
        {
            get
            {
                try
                {
                    // Any text that fails to parse, including empty text, reads as 0.
                    return Convert.ToSingle(this.tboxValue.Text);
                }
                catch
                {
                    return 0.0F;
                }
            }
            set
            {
                if (value > this.Maximum)
                    value = this.Maximum;
                else if (value < this.Minimum)
                    value = this.Minimum;

                // One "#" per decimal place; with DecimalPlaces 2 the format becomes "{0:0.##}",
                // so 3.14159 shows as "3.14" and 3 shows as "3".
                string fmt = "";
                for (int i = 0; i < DecimalPlaces; i++)
                    fmt += "#";

                // Assigning Text fires the text-changed handler, so ValueChanged is raised before
                // the dependency property below is set.
                this.tboxValue.Text = String.Format("{0:0." + fmt + "}", value);
                this.SetValue(ValueProperty, value);
            }
        }

        public float Step
        {
            get
            {
                return (float)this.GetValue(StepProperty);
            }
            set
            {
                this.SetValue(StepProperty, value);
            }
        }

        public int DecimalPlaces
        {
            get
            {
                return (int)this.GetValue(DecimalPlacesProperty);
            }
            set
            {
                this.SetValue(DecimalPlacesProperty, value);
            }
        }

        public event RoutedPropertyChangedEventHandler<float> ValueChanged;

        private void HandleNumericUpDownValueChanged()
        {
            // The new value is parsed from the text again, and OldValue moves forward so the next
            // event reports from here.
            RoutedPropertyChangedEventArgs<float> args = new RoutedPropertyChangedEventArgs<float>(this.OldValue, this.Value);
            this.OldValue = args.NewValue;
            if (this.ValueChanged != null)
                this.ValueChanged(this, args);
        }

        public CTNumericUpDown()
        {
            this.InitializeComponent();
        }

        private void tboxValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reverting assigns Text again, which re-enters this handler with parseable text; with
            // OldValue 5 and input "5a", ValueChanged fires once with old and new both 5.
            if (this.IsTextNumeric(this.tboxValue.Text))
                this.HandleNumericUpDownValueChanged();
            else
                this.tboxValue.Text = this.OldValue.ToString();
        }

        private bool IsTextNumeric(string str)
        {
            try
            {
                Convert.ToSingle(str);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            // Goes through the clamping setter; at Value 99.5, Step 1 and Maximum 100, the result
            // is 100, not 100.5.
            this.Value += this.Step;
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            this.Value -= this.Step;
        }
    }
}
