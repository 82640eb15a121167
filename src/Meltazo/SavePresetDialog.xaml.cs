/*
 * Modal dialog that asks for a preset name. ShowAsSaveDialog sets the maximum length and the
 * forbidden characters before showing it. Typing re-checks the trimmed name: OK is enabled only
 * when the name is not blank, and an inline warning appears when the name is too long. OK runs
 * both checks again and closes with a true result only if the name passes. The caller then
 * receives the trimmed name through the ref parameter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Meltazo
{
    /// <summary>
    /// Interaction logic for SavePresetDialog.xaml
    /// </summary>
    public partial class SavePresetDialog : Window
    {
        /// <summary>
        /// Zero disables the length limit; it stays zero unless ShowAsSaveDialog sets it.
        /// </summary>
        int MaxCharLength = 0;
        char[] InvalideChars;

        public SavePresetDialog()
        {
            InitializeComponent();
            txtPresetNameWarning.Visibility = Visibility.Collapsed;
            // This uses whatever text the XAML starts with, because the limits are not known yet.
            btnSaveOK.IsEnabled = tboxSaveName.Text.Trim() != "";
            tboxSaveName.Focus();
        }

        /// <summary>
        /// Returns true and writes ANewName only when OK succeeds. On cancel, ANewName keeps its
        /// previous value.
        /// </summary>
        public bool ShowAsSaveDialog(int AMaxLength, char[] AInvalidChars, ref string ANewName)
        {
            MaxCharLength = AMaxLength;
            InvalideChars = AInvalidChars;

            txtPresetNameWarning.Text = string.Format(MalcolmUtil.GetResourceString("resStrPresetNameWarning"), MaxCharLength);

            
            
            if (ShowDialog() == true)
            {
                ANewName = GetSaveName();
                return true;
            }
            else
                return false;
        }

        private string GetSaveName()
        { 
             return tboxSaveName.Text.Trim();
        }

        private void btnSaveOK_Click(object sender, RoutedEventArgs e)
        {
            string strName = GetSaveName();

            // Forbidden characters are checked before length. A null array skips this check.
            if (InvalideChars != null && strName.IndexOfAny(InvalideChars) >= 0)
            {
                MessageBox.Show(string.Format(MalcolmUtil.GetResourceString("resStrPresetNameInvalidWarning"), ConvertCharArrayToStr(InvalideChars)), App.AppTitle);
                tboxSaveName.Focus();
            }
            else if (MaxCharLength>0 && strName.Length > MaxCharLength)
            {
                MessageBox.Show(string.Format(MalcolmUtil.GetResourceString("resStrPresetNameWarning"), MaxCharLength), App.AppTitle);
                tboxSaveName.Focus();
                // Puts the caret at the end of the text so the user can trim it.
                tboxSaveName.Select(tboxSaveName.Text.Length, 0);
            }
            else
                DialogResult = true;
        }

        /// <summary>
        /// Joins the characters with single spaces, for example {'/', ':'} becomes "/ :".
        /// </summary>
        private string ConvertCharArrayToStr(char[] ACharArray)
        {
            string strResult = "";

            foreach (char c in ACharArray)
            {
                strResult += c + " "; 
            }

            return strResult.Trim();
        }

        private void btnSaveCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void tboxSaveName_TextChanged(object sender, TextChangedEventArgs e)
        {
            string strName = GetSaveName();
            btnSaveOK.IsEnabled = strName != "";

            // With a limit of 10, an 11-character trimmed name shows the warning, but OK stays
            // enabled until clicked.
            if (MaxCharLength > 0 && strName.Length > MaxCharLength)
                txtPresetNameWarning.Visibility = Visibility.Visible; 
            else
                txtPresetNameWarning.Visibility = Visibility.Collapsed; 
        }

        #region Dialog Drag
        private void gridDragMove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks start a drag; double clicks are ignored.
            if (e.ClickCount <= 1)
                DragWindow(sender, e);
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion
    }
}
