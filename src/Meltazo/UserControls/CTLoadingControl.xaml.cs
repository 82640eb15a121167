/*
 * Shows and hides a loading indicator whose rotation is driven by the RotatingStoryboard resource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Meltazo
{
    public partial class CTLoadingControl : UserControl
    {
        public void ShowAnimation()
        {
            Visibility = Visibility.Visible;

            var storyboard = (Storyboard)Resources["RotatingStoryboard"];
            storyboard.Begin();
        }

        public void HideAnimation()
        {
            var rotatestoryboard = (Storyboard)Resources["RotatingStoryboard"];
            // The storyboard is stopped before the control is collapsed, so the animation does not
            // keep running while hidden.
            rotatestoryboard.Stop();

            Visibility = Visibility.Collapsed;
        }
        /*
         * Constructor
         **/

        public CTLoadingControl()
        {
            InitializeComponent();
        }
    }
}
