/*
 * Wraps a labelled slider, exposing the label text, slider value and a caller-assigned channel
 * index as properties, and re-raises slider changes as its own ValueChanged event with this
 * control as sender.
 */
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    public partial class CTMixerBalanceControl : UserControl
    {
        private int _ChannelIndex;

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        public CTMixerBalanceControl()
        {
            InitializeComponent();
        }

        public string BalanceTitle
        {
            get { return lblMixerBalance.Content.ToString(); }
            set { lblMixerBalance.Content = value; }
        }

        public double BalanceVolume
        {
            get { return sldrMixerBalance.Value; }
            set { sldrMixerBalance.Value = value; }
        }

        public int ChannelIndex
        {
            get { return _ChannelIndex; }
            set { _ChannelIndex = value; }
        }

        private void sldrMixerBalance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Copying to a local keeps an unsubscribe between the null check and the call from
            // nulling the invocation.
            RoutedPropertyChangedEventHandler<double> handler = ValueChanged;
            if (handler != null)
            {
                // Passes the slider's own args, so OldValue and NewValue come straight from the
                // slider.
                handler(this, e);
            }
        }
    }
}
