// Stand-in for AutoUpdater.NET, which NuGet does not serve here. It reads the version file, compares
// its <version> with the running program's version and, when the file's is newer, says where the
// new version is (its <url>). It downloads and installs nothing.
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using FluentFTP;

namespace AutoUpdaterDotNET;

public static class AutoUpdater
{
    /// <summary>
    /// True runs the check on the calling thread; false runs it in the background.
    /// </summary>
    public static bool Synchronous { get; set; }

    /// <summary>
    /// Kept for the caller: this stand-in's message has no remind-later button.
    /// </summary>
    public static bool ShowRemindLaterButton { get; set; } = true;

    public static void Start(string url, NetworkCredential credentials)
    {
        if (Synchronous)
            Check(url, credentials);
        else
            Task.Run(() => Check(url, credentials));
    }

    private static void Check(string url, NetworkCredential credentials)
    {
        try
        {
            var uri = new Uri(url);
            using var client = new FtpClient(uri.Host, credentials.UserName, credentials.Password, uri.Port);
            client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
            client.Connect();
            if (!client.DownloadBytes(out byte[] content, Uri.UnescapeDataString(uri.AbsolutePath)))
                return;

            XElement? file = XDocument.Load(new MemoryStream(content)).Root;
            Version? current = Assembly.GetEntryAssembly()?.GetName().Version;
            if (current == null || !Version.TryParse(file?.Element("version")?.Value.Trim(), out Version? latest) || latest <= current)
                return;

            MessageBox.Show($"La version {latest} est disponible (version installée : {current}).\r\n{file?.Element("url")?.Value.Trim()}",
                "Mise à jour disponible", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (Exception)
        {
            // A failed update check must not stop the program from starting.
        }
    }
}
