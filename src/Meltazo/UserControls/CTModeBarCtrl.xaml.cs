/*
 * Shows a bar of four radio buttons; callers assign each button's caption and tag object by index,
 * and can check a button later by passing the same tag. Button clicks are raised again through the
 * public ModeButtonClick event by way of the dispatcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for CTModeBarCtrl.xaml
    /// </summary>
    public partial class CTModeBarCtrl : UserControl
    {
        #region PrivateData
        /// <summary>
        /// There are four fixed slots, ordered left, center1, center2, right. These are the indices
        /// that AssignModeButton takes.
        /// </summary>
        RadioButton[] ModeSelectButtonList = new RadioButton[4];
        #endregion

        #region ConstructorSection
        public CTModeBarCtrl()
        {
            // Required to initialize variables
            InitializeComponent();

            ModeSelectButtonList[0] = rbtnLeft;
            ModeSelectButtonList[1] = rbtnCenter1;
            ModeSelectButtonList[2] = rbtnCenter2;
            ModeSelectButtonList[3] = rbtnRight;
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// Blanks the captions and tags only; the checked state is left as it was.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < ModeSelectButtonList.Length; i++)
            {
                RadioButton btn = ModeSelectButtonList[i];
                btn.Content = "";
                btn.Tag = null;
            }
        }

        public void AssignModeButton(int AIndex, string ATitle, object ATagObject)
        {
            // An index outside 0 to 3 is ignored without any error.
            if ((AIndex >= 0) && (AIndex < ModeSelectButtonList.Length))
            {
                ModeSelectButtonList[AIndex].Content = ATitle;
                ModeSelectButtonList[AIndex].Tag = ATagObject;
            }
        }

        public bool SelectModeButton(object ATagObject)
        {
            // Returning early on null keeps a null tag from matching buttons that were cleared.
            if (ATagObject == null)
                return false;

            for (int i = 0; i < ModeSelectButtonList.Length; i++)
            {
                RadioButton btn = ModeSelectButtonList[i];
                // Compares object references, so an equal but different instance does not match;
                // the first matching button is checked.
                if (btn.Tag == ATagObject)
                {
                    btn.IsChecked = true;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region EventSection
        public event RoutedEventHandler ModeButtonClick;
        private void OnModeButtonClick(object sender, RoutedEventArgs e)
        {
            // Invoke is synchronous, so subscribers run at Render priority before this handler
            // returns.
            this.Dispatcher.Invoke(DispatcherPriority.Render, new RoutedEventHandler(HandleModeButtonClick), sender, e);
        }

        private void HandleModeButtonClick(object sender, RoutedEventArgs e)
        {
            if (ModeButtonClick != null)
                ModeButtonClick(sender, e);
        }
        #endregion
    }
}
