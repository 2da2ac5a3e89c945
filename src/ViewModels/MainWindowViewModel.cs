/*
 * Runs the app's action controller and shows all results in one message box, one "name : message"
 * line per action, with an error icon if any action failed.
 */
using System.Windows;
using TorvoLin.Controleur;

namespace TorvoLin.ViewModels
{
    public class MainWindowViewModel
    {
        public MainWindowViewModel()
        {
        }

        public void StartProcess()
        {
            var results = AppController.GetApp().GetActionController().DoAction();
            MessageBox.Show(string.Join(Environment.NewLine, results.Select(r => r.ActionName + " : " + r.Message)), "Résultat",
                MessageBoxButton.OK, results.All(r => r.IsSuccess) ? MessageBoxImage.Information : MessageBoxImage.Error);
        }
    }
}
