/*
 * Asks for an API key and passes a trimmed, non-blank value to WebService.SaveApiKey. The save
 * path and the "no key" path both close with DialogResult true, so the result alone does not tell
 * them apart.
 */
using System.Windows;
using TorvoLin.Services;

namespace TorvoLin.Views;

public partial class SetApiKeyDialog : Window
{
    private readonly WebService _webService;
    public SetApiKeyDialog(WebService webService)
    {
        _webService = webService;
        InitializeComponent();
    }

    private void NoKeyButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    private void SaveKeyButton_Click(object sender, RoutedEventArgs e)
    {
        var apiKey = ApiKeyTextBox.Password.Trim();
        // Input made only of whitespace is empty after trimming, so it shows the error and keeps
        // the dialog open.
        if (string.IsNullOrEmpty(apiKey))
        {
            MessageBox.Show("Veuillez saisir une clé API valide ou cliquer sur 'Je n'ai pas de clé'.",
                            "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        _webService.SaveApiKey(apiKey);
        DialogResult = true;
        Close();
    }
}
