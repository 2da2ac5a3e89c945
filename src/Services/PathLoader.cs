/*
 * Resolves the file locations the application uses: the sync database path from settings, the
 * Documents folder for the logger, and schema files under the application folder.
 */
using TorvoLin.Lib;

namespace TorvoLin.Services;
public static class PathLoader
{
    public static string GetSyncDataDbPath()
    {
        return Settings.Default.SyncDb;
    }

    public static string GetLoggerDbPath()
    {
        // Returns the Documents folder itself, so the caller has to append a file name.
        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
    }

    public static string GetSchemaInsertJson()
    {
        // The parts are joined with a backslash, so these paths use Windows separators.
        return FileUtil.GetApplicationPath() + @"\Schemas\insert.schema.json";
    }

    public static string GetSchemaArchiveJson()
    {
        return FileUtil.GetApplicationPath() + @"\Schemas\facture.schema.json";
    }

    public static string GetSchemaInsertXsd()
    {
        return FileUtil.GetApplicationPath() + @"\Schemas\insert.schema.xsd";
    }
    public static string GetSchemaArchiveXsd()
    {
        return FileUtil.GetApplicationPath() + @"\Schemas\facture.schema.xsd";
    }
}
