/*
 * Lets the user edit the FTP host, user name, password and port kept by FtpConfigService. Stored
 * values are loaded into the fields when the window's source is initialized, and saving writes all
 * four back and closes with a true dialog result, which startup requires in order to continue.
 */
using System.Net.Sockets;
using System.Windows;
using TorvoLin.Services;

namespace TorvoLin.Views;

public partial class FtpDialog
{
    public FtpDialog()
    {
        InitializeComponent();
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        var ftpHost = FtpHostTextBox.Text.Trim();
        var ftpUser = FtpUsernameTextBox.Text.Trim();
        var ftpPass = FtpPasswordBox.Password.Trim();
        var ftpPort = FtpPortTextBox.Text.Trim();

        // All four values are trimmed and must be non-empty; the port is stored as text without a
        // numeric check.
        if (string.IsNullOrEmpty(ftpUser) || string.IsNullOrEmpty(ftpPass) || string.IsNullOrEmpty(ftpHost) || string.IsNullOrEmpty(ftpPort))
        {
            MessageBox.Show("Veuillez saisir les informations demandées.", "Erreur", MessageBoxButton.OK,
                MessageBoxImage.Error);
            return;
        }

        FtpConfigService.SetFtpConfig(ftpHost, ftpUser, ftpPass, ftpPort);
        MessageBox.Show("Identifiants sauvegardés avec succès !", "Succès", MessageBoxButton.OK,
            MessageBoxImage.Information);

        DialogResult = true;
        Close();
    }

    private void Window_SourceInitialized(object sender, System.EventArgs e)
    {
        FtpHostTextBox.Text = FtpConfigService.GetFtpHost() ?? "";
        FtpUsernameTextBox.Text = FtpConfigService.GetFtpUsername() ?? "";
        FtpPasswordBox.Password = FtpConfigService.GetFtpPassword() ?? "";
        FtpPortTextBox.Text = FtpConfigService.GetFtpPort() ?? "";
    }
}
