/*
 * Thin static wrappers over System.IO for checking paths, reading, writing and deleting files, and
 * locating the temp folder and the entry assembly's folder.
 */
using System.IO;
using System.Reflection;

namespace TorvoLin.Lib;

public static class FileUtil
{
    public static bool IsValidPath(string path)
    {
        try
        {
            // A path counts as valid when Path.GetFullPath accepts it; the file does not need to
            // exist.
            Path.GetFullPath(path);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static bool DirExist(string path)
    {
        return Directory.Exists(path);
    }

    public static bool FileExist(string path)
    {
        return File.Exists(path);
    }

    public static void CreateFile(string path, string content)
    {
        StreamWriter writer = File.CreateText(path);
        writer.Write(content);
        writer.Flush();
        writer.Close();
    }

    public static string GetAllText(string path)
    {
        return File.ReadAllText(path);
    }

    /// <summary>
    /// Returns null when there is no entry assembly or its location has no directory part.
    /// </summary>
    public static string? GetApplicationPath()
    {
        string? applicationPath = null;
        Assembly? assembly = Assembly.GetEntryAssembly();
        if (assembly != null)
        {
            applicationPath = Path.GetDirectoryName(assembly.Location);
        }

        return applicationPath;
    }

    public static void DeleteFile(string filePath)
    {
        File.Delete(filePath);
    }

    public static string GetTempPath()
    {
        return Path.GetTempPath();
    }

    public static bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
    {
        try
        {
            // Proves the folder is writable by creating a randomly named file with buffer size 1,
            // which DeleteOnClose removes when the using block ends.
            using (File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
            {
                return true;
            }
        }
        catch
        {
            // With throwIfFails set, the original exception is rethrown; otherwise any failure
            // returns false.
            if (throwIfFails)
            {
                throw;
            }

            return false;
        }
    }
}
