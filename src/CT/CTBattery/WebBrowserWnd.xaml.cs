/*
 * Shows a WebBrowser in a separate owned window that is kept over a given element of another
 * window, at that element's screen position and pixel size. It appears once the owner is visible,
 * moves when the owner moves or the element resizes, and closing it also closes the owner.
 */
namespace Meltazo
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for WebBrowserWnd.xaml
    /// </summary>
    public partial class WebBrowserWnd : Window
    {
        /// <summary>
        /// BeginInvoke takes a Delegate, so the lambda needs a concrete delegate type, and this
        /// parameterless one serves.
        /// </summary>
        public delegate void Action();

        private FrameworkElement PlacementTarget;

        public WebBrowser WebBrowser { get { return _webBrowser; } }

        public WebBrowserWnd(FrameworkElement AFrameworkElement)
        {
            InitializeComponent();

            this.PlacementTarget = AFrameworkElement;

            Window owner = Window.GetWindow(PlacementTarget);
            owner.LocationChanged += delegate(object a, EventArgs d) { OnSizeLocationChanged(); };
            PlacementTarget.SizeChanged += delegate(object a, SizeChangedEventArgs d) { OnSizeLocationChanged(); };

            if (owner.IsVisible)
            {
                Owner = owner; Show();
            }
            else owner.IsVisibleChanged += delegate
            {
                if (owner.IsVisible)
                {
                    Owner = owner; Show();
                }
            };

            // If the owner was hidden, Owner is still null and this returns early, so placement
            // waits for the next move or resize.
            InitWndLocation();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Deferred so the owner closes after this window's close finishes, while a cancelled
            // close leaves both open.
            if (!e.Cancel) this.Dispatcher.BeginInvoke(new Action(() => { Owner.Close(); }));
        }

        private void InitWndLocation()
        {
            SetWndLocation();
        }

        private void OnSizeLocationChanged()
        {
            SetWndLocation();
        }

        private void SetWndLocation()
        {
            if (Owner == null) return;

            Point location = PlacementTarget.TranslatePoint(new Point(), Owner);
            // Size goes through a Point so the same DIP-to-pixel transform scales it: at 1.5
            // scale, 200×100 becomes 300×150.
            Point size = new Point(PlacementTarget.ActualWidth, PlacementTarget.ActualHeight);

            HwndSource hwndSource = PresentationSource.FromVisual(Owner) as HwndSource;
            if (hwndSource == null) return;
            CompositionTarget target = hwndSource.CompositionTarget;
            location = target.TransformToDevice.Transform(location);
            size = target.TransformToDevice.Transform(size);

            Util.POINT pt = new Util.POINT(location);
            Util.ClientToScreen(hwndSource.Handle, ref pt);

            Util.POINT s = new Util.POINT(size);

            try
            {
                // Throws, and is caught, while this window has no HwndSource yet.
                Util.MoveWindow((PresentationSource.FromVisual(this) as HwndSource).Handle, pt.X, pt.Y, s.X, s.Y, true);
            }
            catch
            {
                Util.PrintDebug("Failed to set WebBrowserWnd location");
            }
        }
    }
}
