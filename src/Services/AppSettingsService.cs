using System.Configuration;
using System.IO;
using TorvoLin.Lib;

namespace TorvoLin.Services
{
    public static class AppSettingsService
    {
        /// <summary>
        /// Check if the Num Poste is set
        /// </summary>
        /// <returns>Does NumPoste is set ?</returns>
        public static bool DoesNumPosteIsSet()
        {
            // -1 marks a workstation number that has never been saved.
            return Settings.Default.NumPoste != -1;
        }

        public static bool DoesAppDatabaseIsSet()
        {
            // Both null and empty count as unset.
            return !string.IsNullOrEmpty(Settings.Default.SyncDb);
        }

        /// <summary>
        /// Saves at once, so the value persists even if the app exits without another save.
        /// </summary>
        public static void SaveNumPoste(int numPoste)
        {
            Settings.Default.NumPoste = numPoste;
            Settings.Default.Save();
        }

        public static void SaveAppSyncDb(string appSyncDb)
        {
            Settings.Default.SyncDb = appSyncDb;
            Settings.Default.Save();
        }

        public static bool AreSettingsSet()
        {
            return DoesNumPosteIsSet() && DoesAppDatabaseIsSet();
        }

        private static readonly string LASTARG_STR = ".lastarg";
        /// <summary>
        /// Only checks that the file exists; its content may still be empty.
        /// </summary>
        public static bool CheckLastArgs()
        {
            var appPath = FileUtil.GetApplicationPath();
            return appPath != null && FileUtil.FileExist(Path.Combine(appPath, LASTARG_STR));
        }

        public static string[] GetLastArgs()
        {
            var appPath = FileUtil.GetApplicationPath();
            // Arguments are split on single spaces, so an argument with a space is cut in two and
            // repeated spaces give empty entries.
            return appPath != null ? FileUtil.GetAllText(Path.Combine(appPath, LASTARG_STR)).Split(" ") : new string[] { };
        }

        public static void DeleteLastArgs()
        {
            var appPath = FileUtil.GetApplicationPath();
            if(appPath != null)
            FileUtil.DeleteFile(Path.Combine(appPath, LASTARG_STR));
        }

        // Méthode pour restaurer les paramètres de la version précédente
        public static void RestoreSettingsFromPreviousInstallation()
        {
            // Points to the per-user user.config, whose path changes with the application version.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            var appDataPath = config.FilePath;

            // Vérifier si le fichier user.config existe, sinon restaurer les paramètres
            if (!File.Exists(appDataPath))
            {
                // Upgrade copies the previous version's values; Reload and Save then write them to
                // the new user.config, so this runs once per new version.
                Settings.Default.Upgrade();  // Restaure les paramètres de la version précédente
                Settings.Default.Reload();   // Recharge les nouveaux paramètres
                Settings.Default.Save();     // Sauvegarde les nouveaux paramètres
            }
        }
    }
}
