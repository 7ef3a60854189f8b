/*
 * Builds the per-user folder and JSON file paths under LocalApplicationData\Evritra\<AppName>,
 * creating the folders each time one is looked up. The file-name members go through GetUserPath,
 * and the data variants add a data subfolder. Folder creation errors are logged and the path is
 * returned anyway, so a caller may get a path that does not exist.
 */
using System;
using System.IO;

namespace Evritra.Voice.ActionEngine
{
    public static class Paths
    {
        private const string Evritra = "Evritra";
        private const string Data = "data";
        /// <summary>
        /// Changing AppName moves every path computed afterwards to
        /// LocalApplicationData\Evritra\&lt;new name&gt;.
        /// </summary>
        public static string AppName { get; set; } = "LVAD";

        /// <summary>
        /// A static field, not a property: it is computed once when the class is first used, so a
        /// later change to AppName does not move it, unlike the getters below that rebuild their
        /// path on every read.
        /// </summary>
        public static string ApplicationAliasFilename = Path.Combine(GetUserPath(), "alias.json");

        public static string SettingsProfilesFilename
        {
            get { return Path.Combine(GetUserPath(), "profiles.json"); }
        }

        public static string WindowLayoutsFilename
        {
            get { return Path.Combine(GetUserPath(), "layouts.json"); }
        }

        public static string CustomCommandsFilename
        {
            get { return Path.Combine(GetUserPath(), "customCommands.json"); }
        }

        public static string GetAppPath()
        {
            // Builds the same folder as GetUserPath; CreateDirectory does nothing when the folder
            // already exists, so repeated lookups do not fail.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Evritra, AppName);
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                Common.Logger.Instance.Error("Paths", "GetAppPath", "Failed for " + ex.Message);
            }
            return path;
        }

        public static string GetAppDataPath()
        {
            var path = Path.Combine(GetAppPath(), Data);
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                Common.Logger.Instance.Error("Paths", "GetAppDataPath", "Failed for " + ex.Message);
            }
            return path;
        }

        public static string GetUserPath()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Evritra, AppName);
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                Common.Logger.Instance.Error("Paths", "GetUserPath", "Failed for " + ex.Message);
            }
            return path;
        }

        public static string GetUserDataPath()
        {
            var path = Path.Combine(GetUserPath(), Data);
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                Common.Logger.Instance.Error("Paths", "GetUserDataPath", "Failed for " + ex.Message);
            }
            return path;
        }
    }
}
