/*
 * Shows a two-button confirmation window whose title, message, button texts and appearances all
 * come from the constructor. The first button's handler sets DialogResult to true and the cancel
 * handler sets it to false, so a ShowDialog caller reads the choice from the return value.
 */
using System;
using System.Windows;
using Wpf.Ui.Controls;

namespace TorvoLin.Views
{
    public partial class Dialog : Window
    {
        public Dialog(string title, string description, string textBtn1, string textBtn2, Wpf.Ui.Controls.ControlAppearance btn1, Wpf.Ui.Controls.ControlAppearance btn2)
        {
            InitializeComponent();
            Title = title;
            content.Text = description;
            btnOne.Content = textBtn1;
            btnOne.Appearance = btn1;
            btnTwo.Content = textBtn2;
            btnTwo.Appearance = btn2;
        }

        //Used to return true
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        //Used to return false and cancel
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// The width limit is computed once from the window width at initialization, e.g. a width
        /// of 400 gives 390, and it does not follow later resizing.
        /// </summary>
        private void Window_Initialized(object sender, EventArgs e)
        {
            //To avoid text overflowing
            content.MaxWidth = Width - 10;
        }
    }
}
