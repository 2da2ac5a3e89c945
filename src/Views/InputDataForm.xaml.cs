/*
 * Asks for one line of text in a modal window. Confirming stores the trimmed text in the public
 * value field and returns true. Cancelling first asks for confirmation and returns false only on
 * Yes. value starts empty and stays empty unless a confirmation succeeds.
 */
using System;
using System.Windows;

namespace TorvoLin.Views
{
    public partial class InputDataForm : Window
    {
        public string value;
        public InputDataForm(string title, string label)
        {
            InitializeComponent();
            Title = title;
            labelFirst.Content = label;
            value = "";
        }
        //The button closes the window and assigns the text of the textbox to the value
        private void btnOne_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input leaves the window open, e.g. "  " does nothing.
            if (!String.IsNullOrWhiteSpace(InputTextBox.Text.Trim()))
            {
                value = InputTextBox.Text.Trim();
                DialogResult = true;
                Close();
            }
        }
        private void btnTwo_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Êtes-vous sûr de quitter sans remplir le champ demandé ?", "Confirmation",
                MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (result == MessageBoxResult.Yes)
            {
                DialogResult = false;
                Close();
            }
        }
    }
}
