/*
 * Finds installed applications by a spoken or typed name and uninstalls them. Candidates come from
 * three sources read fresh on each lookup: the 64-bit and 32-bit machine Uninstall registry keys
 * for Win32 programs, and per-user package data for UWP apps. Each candidate gets a lower-cased
 * pinyin form of its name, and the query is converted the same way, so FindAppItem and
 * FindAllAppItem compare like with like. Win32 candidates can be given extra short names from
 * AppNameConverter. A found UninstallAppItem goes to the static Uninstall, which hands its
 * uninstall command or package full name to NativeHelper.
 */
using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evritra.Voice.ActionEngine.Applications
{
    public class UninstallAppManager
    {
        private static string ClassName = typeof(UninstallAppManager).Name;

        private static object _sLock = new object();

        private static UninstallAppManager _sInstance;

        // 卸载的应用，32位的在位置HKLM\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall
        // 64位的在位置HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall
        private const string UNINSTALL_64 = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        private const string UNINSTALL_32 = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

        private UninstallAppManager()
        {
        }

        /// <summary>
        /// Double-checked locking, as in AppNameConverter: the lock is taken only while no instance
        /// exists yet.
        /// </summary>
        public static UninstallAppManager Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new UninstallAppManager();
                        }
                    }
                }
                return _sInstance;
            }
        }

        /// <summary>
        /// Static, so it needs no instance. Returns false for a null item, a Win32 item without
        /// UninstallString, a UWP item without PackageFullName, or any other AppType; otherwise it
        /// returns what NativeHelper reports.
        /// </summary>
        public static bool Uninstall(UninstallAppItem item)
        {
            Logger.Instance.Info(ClassName, "Uninstall", "Begin, AppType={0}", item == null ? null : item.Type.ToString());

            bool bRet = false;

            if (item == null)
            {
                Logger.Instance.Error(ClassName, "Uninstall", "End, item is null");
                return bRet;
            }
            switch (item.Type)
            {
                case AppType.Win32:
                    Logger.Instance.Info(ClassName, "Uninstall", "Begin DisplayName={0}, UninstallString={1}",
                              item.DisplayName, item.UninstallString);
                    if (string.IsNullOrEmpty(item.UninstallString))
                    {
                        Logger.Instance.Error(ClassName, "Uninstall", "End, UninstallString is null");
                        return false;
                    }

                    // Items built by GetAppInfos_Desktop always carry a non-empty UninstallString,
                    // so the check above matters only for items made elsewhere.
                    bRet = NativeHelper.UninstallDesktopApp(item.UninstallString);                
                    Logger.Instance.Info(ClassName, "Uninstall", "DisplayName={0}, result={1}, UninstallString={2}",
                                item.DisplayName, bRet, item.UninstallString);

                    break;
                case AppType.UWP:
                    Logger.Instance.Info(ClassName, "Uninstall", "Begin ActualAppName={0}, PackageFullName={1}",
                              item.ActualAppName, item.PackageFullName);

                    if (string.IsNullOrEmpty(item.PackageFullName))
                    {
                        Logger.Instance.Error(ClassName, "Uninstall", "End, PackageFullName is null");
                        return false;
                    }

                    bRet = NativeHelper.UninstallUWP(item.PackageFullName);

                    Logger.Instance.Info(ClassName, "Uninstall", "ActualAppName={0}, result={1}, PackageFullName={2}",
                                item.ActualAppName, bRet, item.PackageFullName);

                    break;
                // Any other AppType leaves bRet false, so nothing is uninstalled.
                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Returns a single best candidate for shortname, or null when nothing matches, shortname
        /// is null or empty, or a step throws.
        /// </summary>
        public UninstallAppItem GetUninstallAppItem(string shortname, string longname = null)
        {
            Logger.Instance.Info(ClassName, "GetUninstallAppItem", "Begin, shortname is {0}, longname is {1}",
                shortname, longname);

            UninstallAppItem appItem = null;
            try
            {
                // All three sources are read from the registry on every call, before matching
                // starts.
                var list64 = GetAppInfos_Desktop64();
                var list32 = GetAppInfos_Desktop32();
                var listUWP = GetAppInfos_UWP();

                // UWP应用有最完整的名称，但优先从Desktop64/Desktop32匹配，再从UWP中匹配
                if (!string.IsNullOrEmpty(shortname))
                {
                    // The query goes through the same pinyin conversion and lower-casing as each
                    // candidate's DisplayNamePinyin, so both sides are in the same form.
                    shortname = (ConvertChineseToPinyin(shortname)).ToLower();
                }

                // Sources are tried in the order 64-bit, 32-bit, UWP, and a later source is
                // consulted only when the earlier ones give no match. A loose containment match in
                // the 64-bit list therefore wins over an exact match in the UWP list.
                appItem = FindAppItem(shortname, list64);
                if (appItem == null)
                {
                    appItem = FindAppItem(shortname, list32);
                    if (appItem == null)
                    {
                        appItem = FindAppItem(shortname, listUWP);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes the steps above is logged and turns the result into
                // null.
                Logger.Instance.Error(ClassName, "GetUninstallAppItem", "End, error occur, exception is {0}",  ex.Message);
                appItem = null;
            }

            Logger.Instance.Info(ClassName, "GetUninstallAppItem", "End");

            return appItem;
        }

        /// <summary>
        /// Unlike GetUninstallAppItem, this merges all three sources into one list and returns
        /// every candidate that passes any match rule, in source order, with pinyin duplicates
        /// removed. Returns null when shortname is null or empty or when a step throws.
        /// </summary>
        public List<UninstallAppItem> GetAllUninstallAppItem(string shortname)
        {
            Logger.Instance.Info(ClassName, "GetAllUninstallAppItem", "Begin, shortname is {0}", shortname);

            List<UninstallAppItem> allMatchedAppItem = null;
            try
            {
                var list64 = GetAppInfos_Desktop64();
                var list32 = GetAppInfos_Desktop32();
                var listUWP = GetAppInfos_UWP();

                // UWP应用有最完整的名称，但优先从Desktop64/Desktop32匹配，再从UWP中匹配
                if (!string.IsNullOrEmpty(shortname))
                {
                    shortname = (ConvertChineseToPinyin(shortname)).ToLower();
                }

                // Null lists are skipped; GetAppInfos_UWP returns null when its registry key
                // cannot be opened.
                var list = new List<UninstallAppItem>();
                if (list64 != null)
                {
                    list.AddRange(list64);
                }
                if (list32 != null)
                {
                    list.AddRange(list32);
                }
                if (listUWP != null)
                {
                    list.AddRange(listUWP);
                }

                // An empty shortname makes this null, and the dedup step then throws, so the catch
                // leaves the result null.
                allMatchedAppItem = FindAllAppItem(shortname, list);

                // 去除重复的
                allMatchedAppItem = allMatchedAppItem.Where((x, i) => allMatchedAppItem.FindIndex(z => z.DisplayNamePinyin == x.DisplayNamePinyin) == i).ToList();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetAllUninstallAppItem", "End, error occur, exception is {0}", ex.Message);
            }

            Logger.Instance.Info(ClassName, "GetAllUninstallAppItem", "End");
            return allMatchedAppItem;
        }

        /// <summary>
        /// Builds UWP candidates from the current user's AppModel SystemAppData key, treating its
        /// subkey names as package family names. An entry becomes an item only if its display name
        /// ends up non-null. Returns null if the base key cannot be opened, and the items gathered
        /// so far if an exception occurs.
        /// </summary>
        private List<UninstallAppItem> GetAppInfos_UWP()
        {
            Logger.Instance.Info(ClassName, "GetAppInfos_UWP", "Begin");

            List<UninstallAppItem> items = new List<UninstallAppItem>();

            try
            {
                string subkey = @"SOFTWARE\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\SystemAppData\";
                // 对于Win10 UAP应用，已安装的应用获取其软件名称目前唯一的办法就是查询注册表
                RegistryKey localmachine = Registry.CurrentUser.OpenSubKey(subkey, false);
                if (localmachine == null)
                {
                    Logger.Instance.Error(ClassName, "GetAppInfos_UWP", "can't open registry");
                    return null;
                }

                // The names are read up front so the base key can be closed before the loop, which
                // reopens each child by its full path.
                string[] startMenuKey = localmachine.GetSubKeyNames();
                localmachine.Close();

                foreach (string pfn in startMenuKey)
                {
                    string packageFamilyName = pfn;
                    // 获取应用的SplashScreen信息
                    RegistryKey appInfo = Registry.CurrentUser.OpenSubKey(subkey + @pfn + @"\SplashScreen\", false);
                    if (appInfo != null)
                    {
                        //获取应用的PackageFullName
                        string packageFullName = null;
                        // PackageFullName comes from the Schemas subkey and stays null when that
                        // subkey or value is missing; the ms-resource branch below depends on it.
                        RegistryKey pinPath = Registry.CurrentUser.OpenSubKey(subkey + @pfn + @"\Schemas\", false);
                        if (pinPath != null)
                        {
                            packageFullName = pinPath.GetValue("PackageFullName") as string;
                            pinPath.Close();
                        }

                        //获取应用的名字
                        foreach (string subitemname in appInfo.GetSubKeyNames())
                        {
                            // Each SplashScreen entry whose name begins with the family name is
                            // read as its own app, so one package can contribute several items.
                            if (subitemname.StartsWith(pfn))
                            {
                                string actualAppName = null;
                                string actualImage = null;

                                string appName = appInfo.OpenSubKey(subitemname).GetValue("AppName") as string;
                                string backgroundColor = appInfo.OpenSubKey(subitemname).GetValue("BackgroundColor") as string;
                                string image = appInfo.OpenSubKey(subitemname).GetValue("Image") as string;
                                if (!string.IsNullOrEmpty(appName))
                                {
                                    // AppName comes in three forms: one starting with @ is already
                                    // an indirect reference and is resolved as it is, an
                                    // ms-resource URI needs the package full name wrapped around
                                    // it, and anything else is the literal name.
                                    if (appName.StartsWith("@"))
                                    {
                                        NativeHelper.TryLoadIndirectString(appName, out actualAppName);
                                    }
                                    else if (appName.StartsWith("ms-resource"))
                                    {
                                        if (!string.IsNullOrEmpty(packageFullName))
                                        {
                                            // For package full name P and AppName ms-resource:N
                                            // this builds the indirect string @{P?ms-resource:N}.
                                            NativeHelper.TryLoadIndirectString($"@{{{packageFullName}?{appName}}}", out actualAppName);
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(image))
                                            {
                                                // With neither a package full name nor an image
                                                // there is nothing to resolve the resource against,
                                                // so this entry is skipped.
                                                continue;
                                            }
                                            else
                                            {
                                                // Falls back to the package name embedded in an
                                                // Image value of the same indirect form, and also
                                                // takes packageFullName from it.
                                                if (image.StartsWith("@") && image.Contains("ms-resource"))
                                                {
                                                    string keyStart = "@{";
                                                    string keyEnd = "ms-resource";
                                                    int iStart = image.IndexOf(keyStart);
                                                    int iEnd = image.IndexOf(keyEnd);
                                                    if (iStart >= 0 && iEnd > iStart)
                                                    {
                                                        var temp = image.Substring(iStart, iEnd);
                                                        NativeHelper.TryLoadIndirectString($"{temp}{appName}}}", out actualAppName);

                                                        packageFullName = image.Substring(keyStart.Length, iEnd - keyStart.Length - 1);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A plain AppName is used unchanged as the display name.
                                        actualAppName = appName;
                                    }

                                    // The image is resolved separately, and only when Image is
                                    // itself an indirect ms-resource reference; otherwise
                                    // ActualImage stays null.
                                    if (!string.IsNullOrEmpty(image) && image.StartsWith("@") && image.Contains("ms-resource"))
                                    {
                                        NativeHelper.TryLoadIndirectString(image, out actualImage);
                                    }

                                    // Entries that never got a display name, such as the
                                    // ms-resource case where no package name could be derived,
                                    // produce no item.
                                    if (actualAppName != null)
                                    {
                                        UninstallAppItem item = new UninstallAppItem()
                                        {
                                            Type = AppType.UWP,

                                            PackageFamilyName = packageFamilyName,
                                            PackageFullName = packageFullName,
                                            AppName = appName,
                                            BackgroundColor = backgroundColor,
                                            Image = image,
                                            ActualAppName = actualAppName,
                                            ActualImage = actualImage,

                                            DisplayNamePinyin = (ConvertChineseToPinyin(actualAppName))?.ToLower()
                                        };

                                        items.Add(item);
                                    }
                                }
                            }
                        }
                        appInfo?.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and the items gathered before the failure are returned.
                Logger.Instance.Error(ClassName, "GetAppInfos_UWP", e.Message);
            }

            Logger.Instance.Info(ClassName, "GetAppInfos_UWP", "End");

            return items;
        }

        /// <summary>
        /// Explicitly requests the 64-bit registry view of HKLM and reads it with UNINSTALL_64.
        /// </summary>
        private List<UninstallAppItem> GetAppInfos_Desktop64()
        {
            Logger.Instance.Info(ClassName, "GetAppInfos_Desktop64", "Get Uninstall information from Registry(64)");

            RegistryKey localKey64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

            return GetAppInfos_Desktop(UNINSTALL_64, localKey64);
        }

        /// <summary>
        /// Reads the 32-bit view with UNINSTALL_32; the results go through the same
        /// GetAppInfos_Desktop processing.
        /// </summary>
        private List<UninstallAppItem> GetAppInfos_Desktop32()
        {
            Logger.Instance.Info(ClassName, "GetAppInfos_Desktop32", "Get Uninstall information from Registry(32)");

            RegistryKey localKey32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

            return GetAppInfos_Desktop(UNINSTALL_32, localKey32);
        }

        /// <summary>
        /// Turns each subkey of the given Uninstall key into Win32 candidates. Entries lacking
        /// DisplayName or UninstallString are dropped. Returns an empty list if the key does not
        /// exist, and the items gathered so far if an exception occurs.
        /// </summary>
        private List<UninstallAppItem> GetAppInfos_Desktop(string registryKey, RegistryKey localKey)
        {
            Logger.Instance.Info(ClassName, "GetAppInfos_Desktop", "Begin, registryKey is {0}", registryKey);

            List<UninstallAppItem> items = new List<UninstallAppItem>();

            try
            {
                RegistryKey localKey64 = localKey.OpenSubKey(registryKey);
                if (localKey64 == null)
                {
                    Logger.Instance.Error(ClassName, "GetAppInfos_Desktop", "End, registryKey is null");
                    return items;
                }

                string[] keynames = localKey64.GetSubKeyNames();
                for (int i = 0; i <= keynames.Length - 1; i++)
                {
                    // Each entry is reopened from the base key by its full path; Path.Combine
                    // joins with a backslash on Windows, which is also the registry separator.
                    string key = Path.Combine(registryKey, keynames[i]);
                    RegistryKey subkey = localKey.OpenSubKey(key);
                    if (subkey != null)
                    {
                        UninstallAppItem appItem = new UninstallAppItem()
                        {
                            Type = AppType.Win32,

                            DisplayName = subkey.GetValue("DisplayName") as string,
                            DisplayVersion = subkey.GetValue("DisplayVersion") as string,
                            Publisher = subkey.GetValue("Publisher") as string,
                            Version = subkey.GetValue("Version") as string,
                            InstallLocation = subkey.GetValue("InstallLocation") as string,
                            UninstallString = subkey.GetValue("UninstallString") as string,
                        }; ;

                        // Both values are needed: DisplayName for matching and UninstallString for
                        // the Win32 branch of Uninstall.
                        if (!string.IsNullOrEmpty(appItem.DisplayName) && !string.IsNullOrEmpty(appItem.UninstallString))
                        {
                            // Collects every AppNameConverter short name whose mapped value
                            // occurs, compared case-sensitively, in this DisplayName. Each short
                            // name then yields its own copy of the entry carrying that name's
                            // pinyin, so the program can be found by any of them; two keys that
                            // share one value give two items for one program.
                            List<string> shortNames = AppNameConverter.Instance.GetWin32NameDictionary().Where(dic => appItem.DisplayName.Contains(dic.Value)).Select(dic => dic.Key).ToList();
                            if (shortNames.Count > 0)
                            {
                                // 有查到对应的名字，则将其名字转换成拼音，再这些item的列表中，如一个应用有长短两个名字
                                foreach (var shortname in shortNames)
                                {
                                    var pinyinName = (ConvertChineseToPinyin(shortname))?.ToLower();

                                    UninstallAppItem tmpAppItem = new UninstallAppItem()
                                    {
                                        Type = AppType.Win32,

                                        DisplayName = appItem.DisplayName,
                                        DisplayVersion = appItem.DisplayVersion,
                                        Publisher = appItem.Publisher,
                                        Version = appItem.Version,
                                        InstallLocation = appItem.InstallLocation,
                                        UninstallString = appItem.UninstallString,

                                        DisplayNamePinyin = pinyinName
                                    };

                                    items.Add(tmpAppItem);
                                }
                            }
                            else
                            {
                                // 如果没有查到转换的名字，则直接将拼音名字添加到接口中
                                appItem.DisplayNamePinyin = (ConvertChineseToPinyin(appItem.DisplayName))?.ToLower();
                                // Without a short name, the pinyin of the registry DisplayName
                                // itself is used for matching.
                                items.Add(appItem);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logged, and whatever was collected before the failure is returned.
                Logger.Instance.Error(ClassName, "GetAppInfos_Desktop", "End, error occur, exception is {0}", e.Message);

                return items;
            }

            Logger.Instance.Info(ClassName, "GetAppInfos_Desktop", "End, Uninstall app count is {0}", items.Count);

            return items;
        }
        
        /// <summary>
        /// Returns an empty string on failure. An empty DisplayNamePinyin is contained in every
        /// string, so the containment steps skip such an item.
        /// </summary>
        public string ConvertChineseToPinyin(string text)
        {
            string result = "";
            try
            {
                // Exceptions from PinyinConverter.GetPinyin are logged and replaced by an empty
                // result, so a conversion failure does not reach the caller.
                result = PinyinConverter.GetPinyin(text);
            }
            catch (Exception ex)
            {
                result = "";
                Logger.Instance.Error(ClassName, "ConvertChineseToPinyin", "ConvertChineseToPinyin is failed, error message is {0}.", ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the first matching item, trying three rules in strict order over the whole list,
        /// so an earlier rule matching anywhere beats a later rule matching an earlier item.
        /// Example: query abc with the list abcd, abc returns abc from step one. Returns null for
        /// an empty shortname or a null list.
        /// </summary>
        private UninstallAppItem FindAppItem(string shortname, List<UninstallAppItem> list)
        {
            if (string.IsNullOrEmpty(shortname) || list == null)
            {
                return null;
            }

            UninstallAppItem appItem = null;

            // 第一步：全匹配
            appItem = list.FirstOrDefault(item => shortname.Equals(item.DisplayNamePinyin, StringComparison.OrdinalIgnoreCase));
            if (appItem != null)
            {
                return appItem;
            }

            // 第二步：包含关系，如wechat匹配WeChat
            appItem = list.FirstOrDefault(item => !string.IsNullOrEmpty(item.DisplayNamePinyin) && shortname.Contains(item.DisplayNamePinyin));
            if (appItem != null)
            {
                return appItem;
            }

            // 第三步：包含关系，如QQ匹配QQ2018
            appItem = list.FirstOrDefault(item => item.DisplayNamePinyin.Contains(shortname));
            if (appItem != null)
            {
                return appItem;
            }

            return null;
        }

        /// <summary>
        /// Applies the same three rules as FindAppItem, joined with OR in a single pass, and
        /// returns every item that meets any of them in list order. Returns null for an empty
        /// shortname or a null list.
        /// </summary>
        private List<UninstallAppItem> FindAllAppItem(string shortname, List<UninstallAppItem> list)
        {
            if (string.IsNullOrEmpty(shortname) || list == null)
            {
                return null;
            }

            return list.FindAll(item => shortname.Equals(item.DisplayNamePinyin, StringComparison.OrdinalIgnoreCase)
                                     || (!string.IsNullOrEmpty(item.DisplayNamePinyin) && shortname.Contains(item.DisplayNamePinyin))
                                     || item.DisplayNamePinyin.Contains(shortname));
        }
    }
}
