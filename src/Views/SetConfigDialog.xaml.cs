/*
 * Dialog that prefills two fields from stored settings at initialization and, on a button click,
 * validates them as a non-negative int and an existing file path. A failure shows a message in
 * that field's flyout; only when both pass are the values saved and the dialog closed with a true
 * result.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TorvoLin.Services;
using Wpf.Ui.Controls;

namespace TorvoLin.Views;

/// <summary>
/// Logique d'interaction pour SetConfigDialog.xaml
/// </summary>
public partial class SetConfigDialog : Window
{
    public SetConfigDialog()
    {
        InitializeComponent();
            
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        
        // Hiding both flyouts first stops a message from an earlier click from staying once its
        // field is corrected.
        if (flyoutNumPoste.IsOpen)
        {
            flyoutNumPoste.Hide();
        }

        if (flyoutNumSociete.IsOpen)
        {
            flyoutNumSociete.Hide();
        }

        // The checks stop at the first failure, so each click shows at most one flyout and saves
        // nothing.
        if (string.IsNullOrEmpty(numPoste.Text))
        {
            flyoutNumPoste.Content = "Merci de saisir un mot de passe valide";
            flyoutNumPoste.Show();
            return;
        }

        // Text that is not a whole number fitting an int is rejected like a negative number; zero
        // is accepted.
        if (!int.TryParse(numPoste.Text, out int numPos) || numPos < 0)
        {
            flyoutNumPoste.Content = "Merci de saisir un mot de passe valide";
            flyoutNumPoste.Show();
            return;
        }

        if (string.IsNullOrEmpty(numSociete.Text))
        {
            flyoutNumSociete.Content = "Merci de saisir un chemin de synchronisation pour votre société";
            flyoutNumSociete .Show();
            return;
        }
        else if(!File.Exists(numSociete.Text))
        {
            flyoutNumSociete.Content = "Votre chemin de synchronisation n'est pas valide !";
            flyoutNumSociete.Show();
            return;
        }

        AppSettingsService.SaveNumPoste(numPos);
        AppSettingsService.SaveAppSyncDb(numSociete.Text);
        // A true DialogResult tells the caller of ShowDialog that both settings were saved.
        DialogResult = true;
        Close();

    }

    private void Window_Initialized(object sender, EventArgs e)
    {
        // Each field is filled only when its setting is reported as set; otherwise it stays empty.
        if (AppSettingsService.DoesNumPosteIsSet())
        {
            numPoste.Text = Settings.Default.NumPoste.ToString();
        }

        if (AppSettingsService.DoesAppDatabaseIsSet())
        {
            numSociete.Text = Settings.Default.SyncDb.ToString();
        }
    }
}
