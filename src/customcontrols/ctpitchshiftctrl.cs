/*
 * Shows a five-slot strip of integer values centred on a current value between a minimum and a
 * maximum, and lets flat and sharp buttons request a step down or up. Each of the three properties
 * redraws the strip when set. The buttons only raise PitchShiftValueChanged with the proposed
 * value, so the strip moves only when the owner assigns CurrentValue in response.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Meltazo
{
    public partial class CTPitchShiftCtrl : UserControl
    {
        /// <summary>
        /// All three start at 0, so a fresh control shows 0 in the centre with empty neighbours on
        /// both sides.
        /// </summary>
        private int _minvalue = 0;
        private int _maxvalue = 0;
        private int _currentvalue = 0;

        public int MinValue
        {
            get
            {
                return _minvalue;
            }
            set
            {
                _minvalue = value;
                UpdateDisplayValue();
            }
        }

        public int MaxValue
        {
            get
            {
                return _maxvalue;
            }
            set
            {
                _maxvalue = value;
                UpdateDisplayValue();
            }
        }

        public int CurrentValue
        {
            get
            {
                return _currentvalue;
            }
            set
            {
                _currentvalue = value;
                UpdateDisplayValue();
            }
        }

        //----------------------------------------------

        public event PitchShiftValueChangedNotify PitchShiftValueChanged;

        //----------------------------------------------

        public CTPitchShiftCtrl()
        {
            InitializeComponent();
        }

        //----------------------------------------------

        private void UpdateDisplayValue()
        {
            // Any current value outside [min, max] blanks all five labels. Because every setter
            // redraws at once, assigning the bounds before CurrentValue avoids a passing blank
            // strip.
            if ((_currentvalue >= _minvalue) && (_currentvalue <= _maxvalue)) {
                lblValueSelected.Content = _currentvalue;
                // Neighbours are filled outward, and a slot is blanked once it would pass a bound.
                // With min 0, max 10 and current 1, the labels read blank, 0, 1, 2, 3 from left to
                // right.
                if (_currentvalue - 1 >= _minvalue) {
                    lblValueLeft1.Content = _currentvalue - 1;
                    if (_currentvalue - 2 >= _minvalue)
                        lblValueLeft2.Content = _currentvalue - 2;
                    else
                        lblValueLeft2.Content = "";
                }
                else {
                    lblValueLeft1.Content = "";
                    lblValueLeft2.Content = "";
                }

                if (_currentvalue + 1 <= _maxvalue) {
                    lblValueRight1.Content = _currentvalue + 1;
                    if (_currentvalue + 2 <= _maxvalue)
                        lblValueRight2.Content = _currentvalue + 2;
                    else
                        lblValueRight2.Content = "";
                }
                else {
                    lblValueRight1.Content = "";
                    lblValueRight2.Content = "";
                }
            }
            else ClearDisplayValue();
        }

        private void ClearDisplayValue()
        {
            lblValueSelected.Content = "";
            lblValueLeft1.Content = "";
            lblValueLeft2.Content = "";
            lblValueRight1.Content = "";
            lblValueRight2.Content = "";
        }

        private void btnFlat_Click(object sender, RoutedEventArgs e)
        {
            // Proposes current minus 1 only while that stays at or above MinValue. _currentvalue
            // itself is not changed here.
            if (_currentvalue - 1 >= _minvalue) {
                if (PitchShiftValueChanged != null)
                    PitchShiftValueChanged(_currentvalue - 1);
            }
        }

        private void btnSharp_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the flat button: proposes current plus 1 only while it stays at or below
            // MaxValue.
            if (_currentvalue + 1 <= _maxvalue) {
                if (PitchShiftValueChanged != null)
                    PitchShiftValueChanged(_currentvalue + 1);
            }
        }
    }
}
