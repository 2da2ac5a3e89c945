/*
 * Builds a modal choice window with one button per dictionary entry, labelled with the key and
 * filled with the brush value. Clicking a button stores that button's position in buttonList as
 * selectedButton, sets DialogResult to true and closes the window. If the window closes any other
 * way, selectedButton keeps its initial -1.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TorvoLin.Views
{
    public partial class ActionSelect : Window
    {
        private int selectedButton = -1;
        private List<Button> buttonList;

        public ActionSelect(string title, string label, Dictionary<string, SolidColorBrush> lesButtons)
        {
            InitializeComponent();
            // Clears the panel first so that only the generated buttons appear in it.
            lesActions.Children.Clear();
            buttonList = new List<Button>();
            Title = title;
            leLabel.Content = label;

            foreach (KeyValuePair<string, SolidColorBrush> leBouton in lesButtons)
            {
                Button btn = new()
                {
                    Content = leBouton.Key,
                    Background = leBouton.Value,
                };
                btn.Click += Btn_Click;
                lesActions.Children.Add(btn);
                buttonList.Add(btn);
            }
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            var send = (Button)sender;
            // The index matches the order in which the loop added the buttons, e.g. the button for
            // the second entry gives 1.
            selectedButton = buttonList.IndexOf(send);
            DialogResult = true;
            Close();
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
        }
    }
}
