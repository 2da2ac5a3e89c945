/*
 * Keeps the application's services in a static generic host, reached through GetService, and runs
 * startup in a fixed order: API key prompt, logging setup, settings and FTP checks, update check,
 * then the main window. Logging is configured after the key prompt so that a key entered there can
 * feed the remote log target. If either configuration dialog is not confirmed, startup shuts down
 * before the update check and before the window is shown.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using AutoUpdaterDotNET;
using TorvoLin.Services;
using TorvoLin.ViewModels;
using TorvoLin.Views;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Win32;
using Newtonsoft.Json;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace TorvoLin;

/// <summary>
///     Logique d'interaction pour App.xaml
/// </summary>
public partial class App : Application
{
    /// <summary>
    /// WebService is a singleton, so every GetService call returns the same instance, while
    /// MainWindowViewModel is transient and built anew for each request.
    /// </summary>
    private static readonly IHost _host = Host
        .CreateDefaultBuilder()
        .ConfigureAppConfiguration(c => { c.SetBasePath(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)); })
        .ConfigureServices((context, services) =>
        {
            services.AddSingleton<WebService>();
            services.AddTransient<MainWindowViewModel>();
        })
        .Build();

    public static T GetService<T>()
        where T : class
    {
        // Returns null when T is not registered, since GetService yields null in that case and the
        // as cast passes it through.
        return _host.Services.GetService(typeof(T)) as T;
    }

    private void OnStartup(object sender, StartupEventArgs e)
    {
        _host.Start();

        var webService = GetService<WebService>();

        var viewModel = GetService<MainWindowViewModel>();
        var mainWindow = new MainWindow(viewModel);

        // The dialog result is not checked, so startup continues even if the dialog is cancelled,
        // and ConfigureNLog then adds no remote target while the key is still empty.
        if (!webService.IsApiKeySet())
            new SetApiKeyDialog(webService).ShowDialog();

        ConfigureNLog();
        var logger = LogManager.GetCurrentClassLogger();
        string userName = Environment.UserName;
        logger.Info("Démarrage de l'application ZENREMEX Exporteur par {0}", userName);

        //try to get Value from previous installation
        AppSettingsService.RestoreSettingsFromPreviousInstallation();

        //if property value not found, show dialog
        bool def = false;
        // Both checks run even if the first dialog is cancelled; def records whether any shown
        // dialog ended without a true result.
        if (!AppSettingsService.AreSettingsSet())
        {
            var response = new SetConfigDialog();
            if (response.ShowDialog() != true) def = true;
        }

        if (FtpConfigService.SomethingMissing())
        {
            var response = new FtpDialog();
            if (response.ShowDialog() != true) def = true;
        }

        if (def)
        {
            MessageBox.Show("L'application nécessite une configuration valide pour continuer.", "Erreur",
                MessageBoxButton.OK, MessageBoxImage.Error);
            Shutdown();
            return;
        }

        CheckUpdate();

        mainWindow.Show();
    }

    private static void ConfigureNLog()
    {
        var config = new LoggingConfiguration();

        var webServiceEndpoint = Settings.Default.WebServiceLogEndpoint;
        var apiKey = GetService<WebService>().GetApiKey();
        // The remote target is added only with a non-empty API key, which is sent trimmed in a
        // header, and each event is posted as a JSON object with logger, level and message fields.
        if (!string.IsNullOrEmpty(apiKey))
        {
            var webServiceTarget = new WebServiceTarget
            {
                Name = "ws",
                Url = webServiceEndpoint,
                Protocol = WebServiceProtocol.JsonPost,
                Headers =
                {
                    new MethodCallParameter("Content-Type", "application/json"),
                    new MethodCallParameter("X-API-Key", apiKey.Trim())
                }
            };

            var jsonLayout = new JsonLayout();
            jsonLayout.Attributes.Add(new JsonAttribute { Name = "logger", Layout = "${logger}" });
            jsonLayout.Attributes.Add(new JsonAttribute { Name = "level", Layout = "${level}" });
            jsonLayout.Attributes.Add(new JsonAttribute { Name = "message", Layout = "${message}" });

            webServiceTarget.Parameters.Add(new MethodCallParameter(jsonLayout));

            config.AddTarget(webServiceTarget);
            config.AddRule(LogLevel.Info, LogLevel.Fatal, webServiceTarget);
        }

        // Files roll over daily or once they pass 10485760 bytes (10 × 1024 × 1024, 10 MB),
        // keeping at most 60 archives; as with the remote rule, only Info through Fatal is
        // written.
        var fileTarget = new FileTarget
        {
            Name = "file",
            FileName = Path.Combine("logs", "app.log"),
            Layout = "${longdate} | ${level:uppercase=true} | ${logger} | ${message}",
            ArchiveOldFileOnStartup = false,
            MaxArchiveFiles = 60, // Keep a maximum of 60 archive files
            ArchiveEvery = FileArchivePeriod.Day,
            ArchiveAboveSize = 10485760 // 10MB
        };

        config.AddTarget(fileTarget);
        config.AddRule(LogLevel.Info, LogLevel.Fatal, fileTarget);
        LogManager.Configuration = config;
    }

    private static void CheckUpdate()
    {
        if (!FtpConfigService.SomethingMissing())
        {
            // Synchronous mode makes Start finish its check before returning, so the main window
            // appears only afterwards.
            AutoUpdater.Synchronous = true;
            AutoUpdater.ShowRemindLaterButton = false;

            var protocol = "ftp://";
            var ftpHost = FtpConfigService.GetFtpHost();
            var ftpUsername = FtpConfigService.GetFtpUsername();
            var ftpPassword = FtpConfigService.GetFtpPassword();
            var ftpCred = new System.Net.NetworkCredential(ftpUsername, ftpPassword);

            var url = Environment.Is64BitProcess
                ? Settings.Default.FtpVersionFilePath64
                : Settings.Default.FtpVersionFilePath;

            AutoUpdater.Start(protocol + ftpHost + url, ftpCred);
        }
    }

    private async void OnExit(object sender, ExitEventArgs e)
    {
        await _host.StopAsync();
        _host.Dispose();
    }

    private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        LogManager.GetCurrentClassLogger().Error(e.Exception, e.Exception.Message);
        MessageBox.Show(e.Exception.Message, "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
        // Marking the exception handled stops WPF's default crash handling, and the application is
        // then shut down once the message is dismissed.
        e.Handled = true;
        Shutdown();
    }
}
