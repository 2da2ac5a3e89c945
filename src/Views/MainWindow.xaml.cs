/*
 * Uses the main window as a brief loading screen: once the grid has loaded, an indeterminate
 * progress bar is added, the view model's StartProcess runs after a two-second wait, and then the
 * window closes.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TorvoLin.Views
{
    public partial class MainWindow : Window
    {
        private readonly ViewModels.MainWindowViewModel _mainWindowViewModel;
        public MainWindow(ViewModels.MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
            InitializeComponent();
        }

        private async void GridPrincipal_Loaded(object sender, RoutedEventArgs e)
        {
            var progBar = new ProgressBar
            {
                IsIndeterminate = true,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Bottom,
                Width = Width
            };

            //Used to start the progam after the app is loaded
            gridPrincipal.Children.Add(progBar);
            // Awaiting rather than blocking keeps the UI thread free, so the progress bar animates
            // during the wait.
            await Task.Delay(2000);
            _mainWindowViewModel.StartProcess();
            Close();
        }
    }
}
