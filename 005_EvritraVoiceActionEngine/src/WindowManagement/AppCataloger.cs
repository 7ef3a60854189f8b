using Evritra.Voice.ActionEngine.Applications;
using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evritra.Voice.ActionEngine.WindowManagement
{
    /// <summary>
    /// What is needed to start an app found in the catalog.
    /// </summary>
    public class AppLaunchParams
    {
        /// <summary>
        /// The Start-menu shortcut that starts the app.
        /// </summary>
        public string FullName { get; set; }
    }

    /// <summary>
    /// Finds an installed app by its name or by one of the user's aliases. The catalog is the
    /// Start menu's shortcuts (desktop apps); aliases come from Paths.ApplicationAliasFilename, a
    /// JSON object of alias to app name, e.g. {"browser": "Google Chrome"}.
    /// </summary>
    public class AppCataloger
    {
        private static readonly string ClassName = nameof(AppCataloger);
        private static readonly object _sLock = new object();
        private static AppCataloger _sInstance;

        private AppCataloger()
        {
        }

        public static AppCataloger Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new AppCataloger();
                        }
                    }
                }

                return _sInstance;
            }
        }

        /// <summary>
        /// False when nothing matches, or when appType names another kind than desktop (Win32)
        /// apps. The alias file and the Start menu are read on each call, so changes show at once.
        /// </summary>
        public bool GetAppInfoFromNameOrAlias(string appOrAliasName, string appType, out string appName, out AppLaunchParams appInfo)
        {
            Logger.Instance.Info(ClassName, "GetAppInfoFromNameOrAlias", "Begin, name={0}, type={1}", appOrAliasName, appType);
            appName = null;
            appInfo = null;
            if (string.IsNullOrEmpty(appOrAliasName) ||
                (!string.IsNullOrEmpty(appType) && !appType.Equals(nameof(AppType.Win32), StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }

            string name = ReadAliases().TryGetValue(appOrAliasName, out string aliased) ? aliased : appOrAliasName;
            name = AppNameConverter.Instance.InputKeywordStandardize(name);

            foreach (var folder in new[] { Environment.SpecialFolder.StartMenu, Environment.SpecialFolder.CommonStartMenu })
            {
                string path = Environment.GetFolderPath(folder);
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                {
                    continue;
                }

                string shortcut = Directory.EnumerateFiles(path, "*.lnk", SearchOption.AllDirectories)
                    .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));
                if (shortcut != null)
                {
                    appName = Path.GetFileNameWithoutExtension(shortcut);
                    appInfo = new AppLaunchParams { FullName = shortcut };
                    Logger.Instance.Info(ClassName, "GetAppInfoFromNameOrAlias", "End, found {0}", shortcut);
                    return true;
                }
            }

            Logger.Instance.Info(ClassName, "GetAppInfoFromNameOrAlias", "End, not found");
            return false;
        }

        private static Dictionary<string, string> ReadAliases()
        {
            var aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                if (File.Exists(Paths.ApplicationAliasFilename))
                {
                    var read = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Paths.ApplicationAliasFilename));
                    foreach (var alias in read ?? new Dictionary<string, string>())
                    {
                        aliases[alias.Key] = alias.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ReadAliases", "Exception={0}", ex.Message);
            }
            return aliases;
        }
    }
}
