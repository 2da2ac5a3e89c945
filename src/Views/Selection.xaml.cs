/*
 * A modal picker that lists key/value pairs, filters them as the user types, and returns the
 * chosen key. Each entry becomes a list item that shows the value and keeps the key in its Tag.
 * Validating copies that Tag into SelectedValue and closes with DialogResult true. Typing restarts
 * a 150 ms timer, so the filter runs once after the user pauses instead of on every key. When
 * IsMandatory is true, cancelling and closing are refused until a choice has been validated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace TorvoLin.Views
{
    public partial class Selection
    {
        public bool IsMandatory { get; set; }

        public void Init(string titlePage, string labelText)
        {
            InitializeComponent();
            Title = titlePage;
            label.Content = labelText;
        }

        /// <summary>
        /// Stays -1 unless validation succeeds, so check the dialog result before using it; after
        /// that it holds the Tag key, an int or a string depending on the constructor used.
        /// </summary>
        public object SelectedValue { get; set; } = -1;

        public Selection(string titlePage, string labelText, IDictionary<int, string> values)
        {
            Init(titlePage, labelText);
            foreach (var record in values)
            {
                var item = new Wpf.Ui.Controls.ListViewItem ();
                item.Foreground = System.Windows.Media.Brushes.White;
                item.Content = record.Value;
                item.Tag = record.Key;
                lesCorrespondances.Items.Add(item);
            }

            if (values.Count > 0)
            {
                lesCorrespondances.SelectedIndex = 0;
                validBtn.IsEnabled = true;
            }

            if (IsMandatory)
            {
                cancelBtn.ToolTip = new ToolTip { Content = "Vous devez séléctionner un élément !" };
            }

            // This is the debounce timer: each counted key press stops and restarts it, and its
            // tick applies the filter.
            delayTimer = new DispatcherTimer();
            delayTimer.Tick += DelayTimer_Tick;
            delayTimer.Interval = TimeSpan.FromMilliseconds(150);
        }

        /// <summary>
        /// Builds the window the same way as the int-keyed constructor; only the key type stored in
        /// each Tag differs.
        /// </summary>
        public Selection(string titlePage, string labelText, IDictionary<string, string> values)
        {
            Init(titlePage, labelText);
            foreach (var record in values) {
                var item = new Wpf.Ui.Controls.ListViewItem ();
                item.Foreground = System.Windows.Media.Brushes.White;
                item.Content = record.Value;
                item.Tag = record.Key;
                lesCorrespondances.Items.Add(item);
            }
            if (values.Count > 0)
            {
                lesCorrespondances.SelectedIndex = 0;
                validBtn.IsEnabled = true;
            }
            if (IsMandatory)
            {
                cancelBtn.ToolTip = new ToolTip { Content = "Vous devez séléctionner un élément !" };
            }

            delayTimer = new DispatcherTimer();
            delayTimer.Tick += DelayTimer_Tick;
            delayTimer.Interval = TimeSpan.FromMilliseconds(150);
        }

        /// <summary>
        /// Set while a filter pass runs; a tick that finds it set goes through a bounded wait loop
        /// before filtering.
        /// </summary>
        private bool insearch = false;
        private readonly DispatcherTimer delayTimer;

        private async void DelayTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per pause instead of repeating every 150
            // ms.
            delayTimer.Stop();
            // Both this text and each item's content are lowercased, so matching ignores case:
            // "Ab" keeps an item reading "Cabinet", and an empty box matches every item.
            var searchTxt = inputSearch.Text.ToLower();

            if (insearch)
            {
                await Task.Run(() =>
                {
                    for (var i = 0; i < 10; i++)
                    {
                        if (!insearch)
                            break;
                        Task.Delay(100);
                    }
                });
            }
            insearch = true;

            ((CollectionView)lesCorrespondances.Items).Filter = ele => ((Wpf.Ui.Controls.ListViewItem)ele).Content.ToString()?.ToLower().Contains(searchTxt) ?? false;
            ((CollectionView)lesCorrespondances.Items).Refresh();

            insearch = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, a mandatory dialog stays open and asks for a choice;
            // otherwise it closes as cancelled.
            if (lesCorrespondances.SelectedIndex == -1)
            {
                if (IsMandatory)
                {
                    System.Windows.MessageBox.Show("Merci de sélectionner un élément", "Demande d'information", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    DialogResult = false;
                    Close();
                }
            }
            else
            {
                SelectedValue = ((Wpf.Ui.Controls.ListViewItem)lesCorrespondances.SelectedItem).Tag;
                DialogResult = true;
                Close();
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // When the dialog is mandatory the cancel button does nothing, which leaves validation
            // as the only way out.
            if (!IsMandatory)
            {
                DialogResult = false;
                Close();
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter, space and the left and right arrows do not restart the timer, so they never
            // trigger a refilter.
            if (e.Key == Key.Enter || e.Key == Key.Space || e.Key == Key.Left || e.Key == Key.Right ||
                e.Key == Key.Enter)
            {
                return;
            }
            delayTimer.Stop();
            delayTimer.Start();
        }

        private void lesCorrespondances_SelectionChanged(object sender, SelectionChangedEventArgs? e)
        {
            if (lesCorrespondances.SelectedIndex == -1)
            {
                validBtn.IsEnabled = false;
            }
            else
            {
                validBtn.IsEnabled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (IsMandatory)
            {
                // Cancels any close, including the title-bar button, unless a successful
                // validation has set DialogResult to true.
                if (DialogResult == null || DialogResult.Value == false)
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
