/*
 * Holds window and language preferences for the whole process as one lazily created instance. The
 * constructor sets a folder under the user's local application data, defaults the font size to 16,
 * and loads TranslatorWindowState.ini and VoiceInputWindowState.ini through the Win32 private
 * profile functions; the subtitle languages come from ClientConfigManager instead. Callers read
 * and change plain auto-properties, and nothing reaches disk until one of the Save methods runs.
 * Each save creates the folder and an empty file if needed, then writes its keys, and the
 * translator and easy-translator saves share one file in separate sections.
 */
using Evritra.Voice.Common;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace Evritra.Voice.VoiceViewModel.ViewModel
{
    public class WindowStateManager
    {
        //need to sync
        private static WindowStateManager _instance = null;
        private static object _sLock = new object();
        /// <summary>
        /// Double-checked locking is used here. The outer test avoids taking the lock once the
        /// instance exists, and the inner test stops two threads that both saw null from building
        /// two instances.
        /// </summary>
        public static WindowStateManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sLock)
                    {
                        // reference-check
                        if (_instance == null)
                        {
                            _instance = new WindowStateManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public const double TranslatorMinWidth = 1400;
        public const double TranslatorMinHeight = 800;
        public const double TranslatorDefaultWidth = 1495;
        public const double TranslatorDefaultHeight = 800;

        string ClassName = "WindowStateManager";

        private string LocalConfigFilePath = "";
        private string LocalConfigFileName = "TranslatorWindowState.ini";
        private string LocalVoiceInputConfigFileName = "VoiceInputWindowState.ini";

        //初始化，唯一标识这个对象
        private WindowStateManager()
        { 
            // Every INI path in this class is built from this folder, so it must be set before
            // loading, and both files live side by side in it.
            LocalConfigFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Evritra\\WELVORO\\Translator";
            var filePath = Path.Combine(LocalConfigFilePath, LocalConfigFileName);
            // Set before loading, so the font size is 16 when the translator file does not exist.
            TranslatorFontSize = 16;

            GetWindowStateFromLocal();
        }

        public double PositionLeft { get; set; }
        public double PositionTop { get; set; }
        public Size WindowSize { get; set; }
        public string InputSourceType { get; set; }//语音输入框的类型：麦克风输入 麦克风、扬声器 扬声器输入
        public string EasyTranslatorInputSourceType { get; set; }
        public bool IsStick { get; set; }
        public string TranslatorFromLanguage { get; set; }
        public string TranslatorToLanguage { get; set; }
        public string SubtitleFromLanguage { get; set; }
        public string SubtitleToLanguage { get; set; }
        //中英对话、语音输入设置的 语言

        public string VoiceInputFromLanguage { get; set; }
        public string VoiceInputToLanguage { get; set; }
        public int TranslatorFontSize { get; set; }
        /// <summary>
        /// Reads a whole section into key=value strings. The API fills the buffer with entries that
        /// each end in a zero byte and returns the count of characters copied. The loop cuts on
        /// each zero and skips empty runs, so a buffer holding a=1, zero, b=2, zero, zero yields
        /// two strings. Each byte becomes one char.
        /// </summary>
        private StringCollection GetINISection(string filename, string section)
        {
            StringCollection lstReturn = new StringCollection();

            byte[] msg = new byte[32 * 1024];
            int n = 0;
            // The size passed is one less than the buffer length, 32767 of 32768 bytes.
            n = GetPrivateProfileSection(section, msg, msg.GetUpperBound(0), filename);
            if (n > 0)
            {
                //一个字符一个字节读取，判断00时组成一个串
                StringBuilder colSectionKeyValue = new StringBuilder();
                for (int i = 0; i < n; i++)
                {
                    if (msg[i] != 0)//不为0时组成一个字符串并换行
                    {
                        colSectionKeyValue.Append((char)msg[i]);//每次读到字符，自动拼接。不用重复申请累加
                    }
                    else//为0判断
                    {
                        if (colSectionKeyValue.Length > 0)//有值
                        {
                            lstReturn.Add(colSectionKeyValue.ToString());
                            colSectionKeyValue = new StringBuilder();
                        }
                    }
                }
            }

            return lstReturn;
        }

        /// <summary>
        /// These are the Win32 INI read and write functions, resolved from System32 only.
        /// </summary>
        [DllImport("kernel32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("KERNEL32.DLL")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern int GetPrivateProfileSection(string lpAppName, byte[] lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// Each value is parsed on its own, so a missing or malformed key leaves that property at
        /// its default: 0 for position and size parts, false for IsStick, and an empty string for
        /// the translator languages. An exception stops loading at that point and is only logged,
        /// keeping whatever was already set.
        /// </summary>
        private void GetWindowStateFromLocal()
        {
            try
            {
                string localConfigFile = Path.Combine(LocalConfigFilePath, LocalConfigFileName);
                if (File.Exists(localConfigFile))
                {
                    StringCollection strCollection = GetINISection(localConfigFile, "Common");
                    double tmpv = 0.0;
                    string tmpvalues = ContentValue(LocalConfigFileName, "Translator", "NormalLeft");
                    if (double.TryParse(tmpvalues, out tmpv))
                    {
                        PositionLeft = tmpv;
                    }
                    tmpvalues = ContentValue(LocalConfigFileName, "Translator", "NormalTop");
                    if (double.TryParse(tmpvalues, out tmpv))
                    {
                        PositionTop = tmpv;
                    }

                    tmpvalues = ContentValue(LocalConfigFileName, "Translator", "Width");
                    double width = 0;
                    if (double.TryParse(tmpvalues, out tmpv))
                    {
                        width = tmpv;
                    }

                    tmpvalues = ContentValue(LocalConfigFileName, "Translator", "Height");
                    double height = 0;
                    if (double.TryParse(tmpvalues, out tmpv))
                    {
                        height = tmpv;
                    }

                    WindowSize = new Size(width, height);

                    tmpvalues = ContentValue(LocalConfigFileName, "Translator", "FontSize");
                    int fontsize = 16;
                    // int.TryParse sets fontsize to 0 when parsing fails, so a missing key becomes
                    // 0 and is then raised to 16. For example, 12 becomes 16 while 20 stays 20.
                    int.TryParse(tmpvalues, out fontsize);
                    if (fontsize < 16)
                    {
                        fontsize = 16;
                    }
                    TranslatorFontSize = fontsize;
                    tmpvalues = ContentValue(LocalConfigFileName, "Translator", "VoiceInputType");
                    // A blank or missing input type defaults to Both.
                    string voiceInputType = string.IsNullOrWhiteSpace(tmpvalues.ToString()) ? "Both" : tmpvalues;
                    InputSourceType = voiceInputType;

                    tmpvalues = ContentValue(LocalConfigFileName, "Translator", "IsSticking");
                    bool isStickValue = false;
                    // bool.TryParse accepts True or False in any letter case, and anything else
                    // gives false.
                    bool.TryParse(tmpvalues, out isStickValue);
                    IsStick = isStickValue;

                    tmpvalues = ContentValue(LocalConfigFileName, "Translator", "FromLanguage");
                    TranslatorFromLanguage = tmpvalues;

                    tmpvalues = ContentValue(LocalConfigFileName, "Translator", "ToLanguage");
                    TranslatorToLanguage = tmpvalues;

                    tmpvalues = ContentValue(LocalConfigFileName, "EasyTranslator", "VoiceInputType");
                    voiceInputType = string.IsNullOrWhiteSpace(tmpvalues.ToString()) ? "Both" : tmpvalues;
                    EasyTranslatorInputSourceType = voiceInputType;
                }

                // The subtitle languages are read whether or not the translator file exists.
                SubtitleFromLanguage = ClientConfigManager.Instance.Read("subtitle", "Subtitle_SourceLanguage");
                SubtitleToLanguage = ClientConfigManager.Instance.Read("subtitle", "Subtitle_TargetLanguage");

                string localConfigVoiceInputFile = Path.Combine(LocalConfigFilePath, LocalVoiceInputConfigFileName);
                // Without this file, the voice-input language IDs stay null.
                if (File.Exists(localConfigVoiceInputFile))
                {
                    string tmpvalues = ContentValue(LocalVoiceInputConfigFileName, "VoiceInput", "FromLanguage");
                    VoiceInputFromLanguage = tmpvalues;

                    tmpvalues = ContentValue(LocalVoiceInputConfigFileName, "VoiceInput", "ToLanguage");
                    VoiceInputToLanguage = tmpvalues;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetWindowStateFromLocal", "Failed for {0}", ex.Message);
            }
        }

        /// <summary>
        /// Reads one key from the named file in the config folder and returns an empty string when
        /// the key or file is missing. Values longer than the 1024-character buffer are cut short.
        /// </summary>
        private string ContentValue(string localConfigFileName, string Section, string key)
        {
            string localConfigFilePath1 = Path.Combine(LocalConfigFilePath, localConfigFileName);
            StringBuilder value = new StringBuilder(1024);
            GetPrivateProfileString(Section, key, "", value, 1024, localConfigFilePath1);
            return value.ToString();
        }

        /// <summary>
        /// Persists only the two voice-input language IDs to their own file. Any exception is
        /// swallowed without logging, and End is still logged afterwards.
        /// </summary>
        public void SaveVoiceInputWindowStateToLocal()
        {
            try
            {
                Logger.Instance.Info(ClassName, "SaveVoiceInputWindowStateToLocal", "Begin");

                string fileName = System.IO.Path.Combine(LocalConfigFilePath, LocalVoiceInputConfigFileName);
                if (!System.IO.Directory.Exists(LocalConfigFilePath))
                {
                    System.IO.Directory.CreateDirectory(LocalConfigFilePath);
                }
                if (!System.IO.File.Exists(fileName))
                {
                    // An empty file is created when none exists, and the using block disposes the
                    // stream so the file is not held open while the profile writes run.
                    using (System.IO.FileStream fs = System.IO.File.Create(fileName))
                    {
                        fs.Close();
                    }
                }

                // A null language ID passed to WritePrivateProfileString deletes that key instead
                // of writing it.
                WritePrivateProfileString("VoiceInput", "FromLanguage", VoiceInputFromLanguage, fileName);
                WritePrivateProfileString("VoiceInput", "ToLanguage", VoiceInputToLanguage, fileName);
            }
            catch
            {

            }

            Logger.Instance.Info(ClassName, "SaveVoiceInputWindowStateToLocal", "End");
        }

        /// <summary>
        /// Writes the translator section. When isMaximized is true, the left and top keys are left
        /// untouched, so the file keeps the last normal position rather than the maximized one.
        /// </summary>
        public void SaveTranslatorStateToLocal(bool isMaximized)
        {
            try
            {
                Logger.Instance.Info(ClassName, "SaveTranslatorStateToLocal", "Begin");

                string fileName = System.IO.Path.Combine(LocalConfigFilePath, LocalConfigFileName);
                if (!System.IO.Directory.Exists(LocalConfigFilePath))
                {
                    System.IO.Directory.CreateDirectory(LocalConfigFilePath);
                }
                if (!System.IO.File.Exists(fileName))
                {
                    using (System.IO.FileStream fs = System.IO.File.Create(fileName))
                    {
                        fs.Close();
                    }
                }

                if (!isMaximized)
                {
                    WritePrivateProfileString("Translator", "NormalLeft", PositionLeft.ToString(), fileName);
                    WritePrivateProfileString("Translator", "NormalTop", PositionTop.ToString(), fileName);
                }
                if (!(WindowSize==null)) {
                    // Width and height are written as double text and are parsed back with
                    // double.TryParse on the next load.
                    WritePrivateProfileString("Translator", "Width", WindowSize.Width.ToString(), fileName);
                    WritePrivateProfileString("Translator", "Height", WindowSize.Height.ToString(), fileName);
                }
                // A null InputSourceType removes the key, and the next load then falls back to
                // Both.
                WritePrivateProfileString("Translator", "VoiceInputType", InputSourceType, fileName);
                WritePrivateProfileString("Translator", "IsSticking", IsStick.ToString(), fileName);

                WritePrivateProfileString("Translator", "FromLanguage", TranslatorFromLanguage, fileName);
                WritePrivateProfileString("Translator", "ToLanguage", TranslatorToLanguage, fileName);
                // The font size is written as stored; values under 16 are raised only when loaded.
                WritePrivateProfileString("Translator", "FontSize", TranslatorFontSize.ToString(), fileName);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SaveTranslatorStateToLocal", ex.Message);
            }

            Logger.Instance.Info(ClassName, "SaveTranslatorStateToLocal", "End");
        }

        /// <summary>
        /// Writes only the EasyTranslator section into the same file as the translator state, so
        /// this save and SaveTranslatorStateToLocal do not overwrite each other's keys.
        /// </summary>
        public void SaveEasyTranslatorStateToLocal()
        {
            try
            {
                Logger.Instance.Info(ClassName, "SaveEasyTranslatorStateToLocal", "Begin");

                string fileName = System.IO.Path.Combine(LocalConfigFilePath, LocalConfigFileName);
                if (!System.IO.Directory.Exists(LocalConfigFilePath))
                {
                    System.IO.Directory.CreateDirectory(LocalConfigFilePath);
                }
                if (!System.IO.File.Exists(fileName))
                {
                    using (System.IO.FileStream fs = System.IO.File.Create(fileName))
                    {
                        fs.Close();
                    }
                }
                WritePrivateProfileString("EasyTranslator", "VoiceInputType", EasyTranslatorInputSourceType, fileName);

            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SaveEasyTranslatorStateToLocal", ex.Message);
            }

            Logger.Instance.Info(ClassName, "SaveEasyTranslatorStateToLocal", "End");
        }
    }
}
