using TorvoLin.Controleur;

namespace TorvoLin.ViewModels
{
    public class MainWindowViewModel
    {
        public MainWindowViewModel()
        {
        }

        /// <summary>
        /// Delegates to the shared application controller; this view model holds no state.
        /// </summary>
        public void StartProcess()
        {
            AppController.GetApp().GetActionController().DoAction();
        }
    }
}
