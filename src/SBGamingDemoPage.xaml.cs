/*
 * Shows a demo or upgrade page whose layout and link behavior depend on the product. If the
 * product ID is Apollo8 it acts as an upgrade page, and otherwise as a plain demo page. The
 * constructor decides the mode once and stores it in ShowAsUpgradePg. Each of the three MouseDown
 * handlers reads that flag and either shows a web page inside a WebPageDialog or hands the target
 * to MalcolmUtil.ProcessStart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Meltazo
{
    /// <summary>
    /// Interaction logic for SBGamingDemoPage.xaml
    /// </summary>
    public partial class SBGamingDemoPage : MalcolmPage
    {
        /// <summary>
        /// Set once in the constructor and read by every MouseDown handler.
        /// </summary>
        private bool ShowAsUpgradePg = false;

        public SBGamingDemoPage()
        {
            InitializeComponent();

            // Must run after InitializeComponent, because the named elements below have to exist
            // before they are hidden or edited.
            ShowAsUpgradePg = ProductInfo.GetMalcolmProductID() == MalcolmProductID.Apollo8;
            if (ShowAsUpgradePg)
            {
                // Upgrade mode hides the plain title, upper-cases the demo title and replaces the
                // Alchemy link text with the resStrLearnMore resource; FindResource throws if the
                // key is not found.
                tboxSBGTitle.Visibility = Visibility.Hidden;
                tboxSBGDemoTitle.Text = tboxSBGDemoTitle.Text.ToUpper();
                txtSBGAlchemy.Text = this.FindResource("resStrLearnMore") as string;
            }
            else
            {
                // Demo mode hides the demo title grid and the upgrade button, leaving only the
                // upper-cased plain title.
                gridSBGDemoTitle.Visibility = Visibility.Hidden;
                btnSBGUpgrade.Visibility = Visibility.Hidden;
                tboxSBGTitle.Text = tboxSBGTitle.Text.ToUpper();
            }
        }

        private void txtSBGEAX_MouseDown(object sender, MouseButtonEventArgs e)
        {
            string sExePath;

            if (ShowAsUpgradePg)
            {
                // Both branches use the same page address; only the way it is shown differs.
                sExePath = "http://www.vendor.example/soundblaster/technology/eax_advanced_hd/welcome.aspx";
                WebPageDialog wpd = new WebPageDialog(sExePath);
                wpd.Show();
            }
            else
            {
                sExePath = "http://www.vendor.example/soundblaster/technology/eax_advanced_hd/welcome.aspx";
                MalcolmUtil.ProcessStart(sExePath); 
            }
        }

        private void txtSBGAlchemy_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ShowAsUpgradePg)
            {
                string sURL = "http://www.vendor.example/soundblaster/technology/alchemy/welcome.aspx";
                WebPageDialog wpd = new WebPageDialog(sURL);
                wpd.Show();
            }
            else
            {
                // In demo mode this link passes a bare executable name, not a web address, to
                // ProcessStart.
                string sAlchemyExe = "ALchemy.exe";
                MalcolmUtil.ProcessStart(sAlchemyExe);
            }

        }

        private void txtSBGOpenAL_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ShowAsUpgradePg)
            {
                string sURL = "http://www.vendor.example/soundblaster/technology/openal/welcome.aspx";
                WebPageDialog wpd = new WebPageDialog(sURL);
                wpd.Show();  
            }
            else
            {
                string sURL = "http://www.vendor.example/soundblaster/technology/openal/welcome.aspx";
                MalcolmUtil.ProcessStart(sURL);
            }
        }
    }
}
