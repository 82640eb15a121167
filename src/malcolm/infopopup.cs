/*
 * Shows a small dialog, owned by the application's main window, that displays a caller-supplied
 * title and message and closes on its button.
 */
using System.Windows;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for InfoPopup.xaml
    /// </summary>
    public partial class InfoPopup : Window
    {
        public InfoPopup(string szInfoTitle, string szInfoText)
        {
            InitializeComponent();
            // Making the main window the owner keeps the popup above it and tied to its lifetime.
            this.Owner = Application.Current.MainWindow;
            
            lblInfoTitle.Content = szInfoTitle;
            txtInfoMessage.Text = szInfoText;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
