using TorvoLin.Exceptions.ftp;
using TorvoLin.Lib;
using TorvoLin.Services;
using FluentFTP;
using System.IO;

namespace TorvoLin.Factory.OriginProcessor;

public class FtpFileOriginProcessor : OriginProcessor
{
    /// <summary>
    /// Throws ConfigurationFtpException when any FTP setting is missing. The port falls back to 21
    /// when it does not parse. Returns "" when the download fails.
    /// </summary>
    public override string GetContent(string path)
    {
        // Get Path
        var endPath = GetPathWithString(path);
        var content = "";


        // Connect to server FTP
        if (FtpConfigService.SomethingMissing())
        {
            throw new ConfigurationFtpException();
        }
        var host = FtpConfigService.GetFtpHost() ?? throw new ConfigurationFtpException();
        var username = FtpConfigService.GetFtpUsername() ?? throw new ConfigurationFtpException();
        var password = FtpConfigService.GetFtpPassword() ?? throw new ConfigurationFtpException();
        // Only the path part of the URL is used. The host in the URL is ignored in favour of the
        // configured host.
        var port = int.TryParse(FtpConfigService.GetFtpPort(), out var parsedPort) ? parsedPort : 21;

        using var ftpClient = new FtpClient(host, username, password, port);
        // Explicit FTPS is required: a server that refuses TLS fails the connection instead of
        // receiving the credentials in plain text.
        ftpClient.Config.EncryptionMode = FtpEncryptionMode.Explicit;
        
       
        
        ftpClient.Connect();

        // Download the file
        
        var tempPath = FileUtil.GetTempPath();
        var tempFileName = GetFilenameWithUri(path);

        // GetTempPath ends with a separator, so plain concatenation gives a valid path.
        string localFilePath = tempPath + tempFileName;

        // Overwrite replaces a leftover temp file with the same name, so an older file never
        // mixes with the new content.
        var status = ftpClient.DownloadFile(localFilePath, endPath, FtpLocalExists.Overwrite, FtpVerify.None);

        if (status == FtpStatus.Success)
        {
            // Read the content of the file
            
            content = FileUtil.GetAllText(localFilePath);
        
        }

        return content;
    }
    
    static string GetPathWithString(string url)
    {
        try
        {
            // Trouver l'index de '://' dans l'URL
            int index = url.IndexOf("://");
            if (index == -1)
            {
                return "URL invalide";
            }

            // Trouver l'index du premier '/' après 'host:port'
            int startPathIndex = index + 3;
            int firstSlashIndex = url.IndexOf('/', startPathIndex);
            if (firstSlashIndex == -1)
            {
                return "/";
            }

            // Extraire la chaîne après le premier '/'
            return url.Substring(firstSlashIndex, url.Length - firstSlashIndex);
        }
        catch (Exception ex)
        {
            return "Erreur lors du traitement de l'URL";
        }
    }
    
    static string GetFilenameWithUri(string url)
    {
        try
        {
            Uri uri = new Uri(url);
            return Path.GetFileName(uri.LocalPath);
        }
        catch (UriFormatException)
        {
            return "URL invalide";
        }
    }
}
