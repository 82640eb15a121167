/*
 * Shows the upgrade demo page and converts its title text to upper case once the XAML components
 * are loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for SBUpgradeDemoPage.xaml
    /// </summary>
    public partial class SBUpgradeDemoPage : MalcolmPage
    {
        public SBUpgradeDemoPage()
        {
            InitializeComponent();
            tboxSBUpgTitle.Text = tboxSBUpgTitle.Text.ToUpper();
        }

        
    }
}
