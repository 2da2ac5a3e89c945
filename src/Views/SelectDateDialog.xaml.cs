/*
 * Collects a date plus an hour and a minute typed as text, and exposes the combined value in the
 * DateTime property; the window can be closed only by a successful confirmation.
 */
using System;
using System.Windows;

namespace TorvoLin.Views
{
    /// <summary>
    /// Logique d'interaction pour SelectDateDialog.xaml
    /// </summary>
    public partial class SelectDateDialog
    {
        /// <summary>
        /// Date selected
        /// </summary>
        public DateTime DateTime { get; set; }
        
        public SelectDateDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (datePickerBox.SelectedDate.HasValue && VerifyHour() && VerifyMinute())
                {
                    // Starts at midnight of the picked day and adds the hours and minutes, so hour
                    // 14 and minute 5 give 14:05 on that day.
                    DateTime datetime = datePickerBox.SelectedDate.Value.Date;
                    datetime = datetime.AddHours(Convert.ToInt32(hourBox.Text));
                    datetime = datetime.AddMinutes(Convert.ToInt32(minuteBox.Text));
                    DateTime = datetime;
                    
                    DialogResult = true;
                    Close();
                }
                else
                {
                    MessageBox.Show("Une erreur est détectée, merci de vérifier que les champs sont correctement remplis");
                }
            }
            catch (Exception)
            {
                // Any exception in the confirm step shows the same message instead of propagating.
                MessageBox.Show("Une erreur est détectée, merci de vérifier que les champs sont correctement remplis");
            }
        }

        private bool VerifyHour()
        {
            // Accepts 0 to 23 inclusive, so non-numeric text, -1 or 24 return false.
            if (int.TryParse(hourBox.Text, out var hour))
                if (hour > -1 && hour <= 23)
                    return true;

            return false;
        }

        private bool VerifyMinute()
        {
            if (int.TryParse(minuteBox.Text, out var minute))
                if (minute > - 1 && minute <= 59)
                    return true;


            return false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels every close, including the title bar button, until Button_Click has set
            // DialogResult to true.
            if (DialogResult is not true)
            {
                e.Cancel = true;
            }
        }
    }
}
