/*
 * Defines the storage contract for client settings and notification entries, with a Win32 and a
 * UWP back end. The Win32 one keeps settings in a .conf file and notification sections in a
 * separate INI file under the user's local application data, through Kernel32 private-profile
 * calls. The UWP one uses the app's local settings and stores each notification section as a
 * subcontainer of a "Notification" container. Both return the section list, asked for with a null
 * or empty section, as one string of names each followed by '\0'. On UWP, Init must run before the
 * notification methods, since it creates _notificationContainer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using Windows.Storage;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// The isRegistry flag sends Read and Write to RegistryManager in the UWP back end; the Win32
    /// back end ignores it.
    /// </summary>
    public abstract class ClientConfigureBase
    {
        public abstract void Init();

        public abstract string Read(string section, string key, string defaultVal = null, bool isRegistry=false);

        public abstract void Write(string section, string key, string value, bool isRegistry = false);

        public abstract string ReadNotification(string section, string key, string defaultVal = null);

        public abstract void WriteNotification(string section, string key, string value);
        
        public abstract bool SectionExists(string section);
    }

    /// <summary>
    /// 通过读写ini文件，在 win7，win10 上保存临时数据
    /// </summary>
    public class ClientConfigureWin32:ClientConfigureBase
    {

        //声明读写INI文件的API函数
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string Section,
                                                             string Key,
                                                             string Value,
                                                             string FilePath);
        /// <summary>
        /// Copies at most Size-1 characters plus a terminator into RetVal. When the key is absent
        /// it copies Default instead.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string Section, 
                                                          string Key,
                                                          string Default,
                                                          StringBuilder RetVal,
                                                          int Size,
                                                          string FilePath);

        /// <summary>
        /// The ANSI variant writes into a byte array, so the '\0' separators in a section list stay
        /// in the buffer instead of ending the string.
        /// </summary>
        [DllImport("kernel32")]
        private static extern uint GetPrivateProfileStringA(
            string section,
            string key,
            string def,
            byte[] retVal,
            int size,
            string filePath
        );

        /// <summary>
        /// Both paths are built once, when the type is first used, from the current user's local
        /// application data folder.
        /// </summary>
        static private readonly string filePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+"\\Evritra\\WELVORO\\WELVORO.conf";
        static private string notificationFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+"\\Evritra\\WELVORO\\ToastNotification.ini";

        /// <summary>
        /// Creates each missing file and its directory. The notification file is created empty. The
        /// .conf file is written through a UTF-16 StreamWriter, which puts a byte order mark in it
        /// even though no text is written. Failures are only logged.
        /// </summary>
        public override void Init()
        {
            try
            {
                if (!File.Exists(notificationFilePath))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(notificationFilePath));
                    using (FileStream fs = File.Create(notificationFilePath))
                    {
                        fs.Close();
                    }    
                }

                if (!File.Exists(filePath))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.Unicode))
                    {
                        writer.Close();
                    }
                }
            }catch(Exception e)
            {
                Logger.Instance.Error(nameof(ClientConfigManager), nameof(ClientConfigManager.Init), "Failed for " + e.Message);
            }
                
        }

        /// <summary>
        /// A value longer than 254 characters comes back cut to 254. When the key is absent and
        /// defaultVal is null or empty, the buffer stays empty and the method returns null.
        /// </summary>
        public override string Read(string section, string key, string defaultVal = null, bool isRegistry = false)
        {
            StringBuilder sb = new StringBuilder(255);
            GetPrivateProfileString(section, key, defaultVal, sb, 255, filePath);
            if (sb.Length > 0)
            {
                return sb.ToString();
            }     

            return null;
        }

        public override void Write(string section, string key, string value, bool isRegistry = false)
        {
            // Through this Kernel32 call, a null value deletes the key and a null key deletes the
            // whole section.
            WritePrivateProfileString(section, key, value, filePath);

        }

        public override string ReadNotification(string section, string key, string defaultVal = null)
        {
            int size = 255;
            byte[] buff;
            uint realBytesRead;
            // With a null section the buffer holds every section name, each ending in '\0'; the
            // buffer grows until the whole result fits. The count excludes the final terminator:
            // sections "A" and "BC" give "A\0BC\0", count 5.
            do
            {
                buff = new byte[size];
                realBytesRead = GetPrivateProfileStringA(section, key, defaultVal, buff, size, notificationFilePath);
                size *= 2;
            } while (realBytesRead >= buff.Length - 2);
            // Encoding.Default decodes the ANSI bytes. The count stops before the final
            // terminator, so each name, including the last, still ends in '\0'.
            return Encoding.Default.GetString(buff, 0, (int)realBytesRead);
        }

        public override void WriteNotification(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, notificationFilePath);
        }

        /// <summary>
        /// Gets the section list through ClientConfigManager.Instance, so it reads whatever back
        /// end the manager currently holds. Each '\0' closes one name: "A\0BC\0" yields "A" and
        /// "BC". The match is exact and case-sensitive, and any exception gives false.
        /// </summary>
        public override bool SectionExists(string section)
        {
            bool res = false;
            try
            {
                Logger.Instance.Info(nameof(ClientConfigManager), nameof(ClientConfigManager.SectionExists), "begin");
                var sectionList = new System.Collections.Generic.List<string>();
                var sections = ClientConfigManager.Instance.ReadNotification(null,null,null);
                if (null != sections)
                {
                    int i = 0;
                    for (int ptr = 0; ptr < sections.Length; ptr++)
                    {
                        if (sections[ptr] == 0)
                        {
                            sectionList.Add(sections.Substring(i, ptr - i));
                            i = ptr + 1;
                        }
                    }
                    Logger.Instance.Info(nameof(ClientConfigManager), nameof(ClientConfigManager.SectionExists), "End");
                    res = sectionList.Contains(section);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(nameof(ClientConfigManager), nameof(ClientConfigManager.SectionExists), "Failed for " + e.Message);
            }

            return res;
        }
    }

    public class ClientConfigureUWP : ClientConfigureBase
    {
        private ApplicationDataContainer _localSettings = ApplicationData.Current.LocalSettings;
        private ApplicationDataContainer _notificationContainer;
        public override void Init()
        {
            _notificationContainer = _localSettings.CreateContainer("Notification", ApplicationDataCreateDisposition.Always);
        }

        /// <summary>
        /// Settings are stored under one flattened key made of section followed by key. So section
        /// "ab" with key "c" and section "a" with key "bc" share the entry "abc".
        /// </summary>
        public override string Read(string section, string key, string defaultVal = null, bool isRegistry = false)
        {
            if (isRegistry)
            {
                return RegistryManager.GetAutoStartup(key, defaultVal);
            }

            if (_localSettings.Values.ContainsKey(section + key))
            {
                return _localSettings.Values[section + key]?.ToString();
            }

            return defaultVal;
        }

        public override void Write(string section, string key, string value, bool isRegistry = false)
        {

            if (isRegistry)
            {
                RegistryManager.SetAutoStartup(key, value);
                return;
            }

            _localSettings.Values[section + key] = value;
        }

        // Notification for task status
        public override void WriteNotification(string section, string key, string value)
        {
            // For an existing section, a non-empty key sets its value, while a null or empty key
            // deletes the whole section. A missing section is created first and the key is then
            // set. Exceptions are logged and otherwise ignored.
            try
            {
                if (_notificationContainer.Containers.ContainsKey(section))
                {
                    if (!string.IsNullOrEmpty(key))
                    {
                        _notificationContainer.Containers[section].Values[key] = value;
                    }
                    else
                    {
                        _notificationContainer.DeleteContainer(section);
                    }

                }
                else
                {
                    var task = _notificationContainer.CreateContainer(section, ApplicationDataCreateDisposition.Always);
                    task.Values[key] = value;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(nameof(ClientConfigManager), nameof(ClientConfigManager.WriteNotification), "Failed for " + e.Message);
            }
        }

        /// <summary>
        /// For a null or empty section, each container name plus "\0" is appended to defaultVal,
        /// matching the Win32 list format. With no containers and a null default, the result is
        /// null. Otherwise the stored value's text is returned when both the section and the key
        /// exist, and defaultVal when either is missing.
        /// </summary>
        public override string ReadNotification(string section, string key, string defaultVal = null)
        {
            if (string.IsNullOrEmpty(section))
            {
                foreach (var item in _notificationContainer.Containers.Keys)
                {
                    defaultVal += item + "\x00";
                }
            }
            else if (_notificationContainer.Containers.ContainsKey(section) && !string.IsNullOrEmpty(key))
            {
                if (_notificationContainer.Containers[section].Values.ContainsKey(key))
                {
                    defaultVal = _notificationContainer.Containers[section].Values[key].ToString();
                }
            }

            return defaultVal;
        }

        public override bool SectionExists(string section)
        {
            return _notificationContainer.Containers.ContainsKey(section);
        }
        

    }
}
