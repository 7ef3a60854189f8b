/*
 * Provides one shared set of fixed name tables used to match what a user says against installed
 * applications. The private constructor fills all four tables once, and Instance builds that
 * single object under a lock. UninstallAppManager reads the Win32 table to give installed Win32
 * programs extra spoken names. The keyword table rewrites user input into a target name. The
 * getters return the stored collections themselves, not copies, so every caller sees the same
 * data.
 */
using System;
using System.Collections.Generic;

using Evritra.Voice.Common;

namespace Evritra.Voice.ActionEngine.Applications
{
    public class AppNameConverter
    {
        private static string ClassName = typeof(AppNameConverter).Name;

        private static object _sLock = new object();

        private static AppNameConverter _sInstance;

        /// <summary>
        /// Maps a spoken short name (key) to text found in an installed program's DisplayName
        /// (value). Several keys may share one value, and GetAppInfos_Desktop then makes one
        /// candidate per key.
        /// </summary>
        private Dictionary<string, string> _win32Name = new Dictionary<string, string>();

        /// <summary>
        /// Keys are compared with the default string comparer, which is ordinal and case-sensitive,
        /// so IE in capitals is not rewritten.
        /// </summary>
        private Dictionary<string, string> _inputKeywordsHash = new Dictionary<string, string>();

        private List<string> _uninstallAppWhiteList = new List<string>();

        /// <summary>
        /// Maps a short alias to a fuller application name and is read through TryToGetEvritraSoft.
        /// </summary>
        private Dictionary<string, string> _valdatiaSoftsHash = new Dictionary<string, string>();

        /// <summary>
        /// Dictionary.Add throws on a duplicate key. A repeated key in any initializer makes the
        /// constructor throw, and every later Instance call then throws as well.
        /// </summary>
        private AppNameConverter()
        {
            InitialWin32NameDictionary();
            InitialInputKeyword();
            InitialUninstallAppWhiteList();
            InitialEvritraSofts();
        }

        public static AppNameConverter Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the object exists,
                // and the inner test stops two threads that both saw null from building two
                // instances.
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new AppNameConverter();
                        }
                    }
                }
                return _sInstance;
            }
        }

        private void InitialWin32NameDictionary()
        {
            _win32Name.Add("谷歌浏览器", "Google Chrome");
            _win32Name.Add("傲云游浏览器", "遨游5");
            _win32Name.Add("火狐浏览器", "Firefox");
            _win32Name.Add("YY歪歪语音", "YY语音");
            _win32Name.Add("硕鼠FLV视频", "硕鼠 Nano");
            _win32Name.Add("百度影音浏览器", "百度影音");
            _win32Name.Add("迅雷看看播放器", "迅雷影音");
            _win32Name.Add("爱奇艺视频", "爱奇艺");
            _win32Name.Add("2345好压", "好压");
            _win32Name.Add("印象笔记", "Evernote");
            _win32Name.Add("微信", "WeChat");
            _win32Name.Add("微信电脑版", "WeChat");
        }

        private void InitialInputKeyword()
        {
            _inputKeywordsHash.Add("ie", "Internet Explorer");
            _inputKeywordsHash.Add("internet", "Internet Explorer");
            _inputKeywordsHash.Add("记事本", "notepad");
            _inputKeywordsHash.Add("截图工具", "Snipping Tool");
            _inputKeywordsHash.Add("画图", "Paint");
            _inputKeywordsHash.Add("媒体播放器", "Windows Media Player");
            _inputKeywordsHash.Add("远程桌面连接", "Remote Desktop Connection");
            _inputKeywordsHash.Add("远程桌面", "Remote Desktop Connection");
            _inputKeywordsHash.Add("远程", "Remote Desktop Connection");
            _inputKeywordsHash.Add("写字板", "Wordpad");
            _inputKeywordsHash.Add("数学输入面板", "Math Input Panel");
            _inputKeywordsHash.Add("资源监视器", "Resource Monitor");
            _inputKeywordsHash.Add("性能监视器", "Performance Monitor");
            _inputKeywordsHash.Add("磁盘清理", "Disk Cleanup");
            _inputKeywordsHash.Add("放大镜", "magnify");
            _inputKeywordsHash.Add("世界时钟", "闹钟和时钟");
            _inputKeywordsHash.Add("计时器", "闹钟和时钟");
            _inputKeywordsHash.Add("秒表", "闹钟和时钟");
            _inputKeywordsHash.Add("微软商店", "Microsoft Store");
        }

        private void InitialUninstallAppWhiteList()
        {
            _uninstallAppWhiteList.Add("联想电脑管家");
            _uninstallAppWhiteList.Add("联想电脑管家（原厂服务和官方驱动）");
            _uninstallAppWhiteList.Add("智慧联想");
        }

        private void InitialEvritraSofts()
        {
            _valdatiaSoftsHash.Add("电脑管家", "联想电脑管家");
        }

        /// <summary>
        /// Looks up the exact key and returns null, not the input, when there is no alias, unlike
        /// InputKeywordStandardize.
        /// </summary>
        public string TryToGetEvritraSoft(string appName)
        {
            if (_valdatiaSoftsHash.ContainsKey(appName))
            {
                return _valdatiaSoftsHash[appName];
            }
            return null;
        }

        /// <summary>
        /// Returns the stored dictionary itself, so a change made by a caller affects every later
        /// reader.
        /// </summary>
        public Dictionary<string, string> GetWin32NameDictionary()
        {
            return _win32Name;
        }

        /// <summary>
        /// 根据用户输入的关键字作标准化处理
        /// </summary>
        /// <param name="keyword">用户传入的关键字</param>
        /// <returns>和应用的实际名称做匹配的关键字，若没有相应的处理则返回传入的参数本身</returns>
        public string InputKeywordStandardize(string keyword)
        {
            // Several keywords can share one target; for example 远程, 远程桌面 and 远程桌面连接 all give the
            // same name.
            if (_inputKeywordsHash.ContainsKey(keyword))
            {
                return _inputKeywordsHash[keyword];
            }
            return keyword;
        }

        /// <summary>
        /// Like the other getters, this returns the stored list rather than a copy.
        /// </summary>
        public List<string> GetUnintallAppWhiteList()
        {
            return _uninstallAppWhiteList;
        }
    }
}
