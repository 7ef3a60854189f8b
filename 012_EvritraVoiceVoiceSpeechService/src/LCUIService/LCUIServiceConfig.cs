/*
 * Builds a single shared, lazily created set of four fixed tables that map the lowercase language
 * names "chinese" and "english" to locale codes, for the source and target sides of translation
 * and voice input. The private constructor fills all four tables once, so every getter can read
 * them without further setup. The getters expose only the names, each as a new list. Source tables
 * use region codes such as "zh-CN", while target tables use codes such as "zh-Hans" and "en".
 */
using System.Collections.Generic;
using SystemLogger = Evritra.Voice.Common.Logger;
using System.Linq;

namespace Evritra.Voice.VoiceSpeechService.LCUIService
{
    internal class LCUIServiceConfig
    {

        /// <summary>
        /// Assigned once inside the lock in Instance and returned to every later caller.
        /// </summary>
        private static LCUIServiceConfig _sInstance;
        private static string ClassName = typeof(LCUIServiceConfig).Name;
        private static object _sLock = new object();

        private Dictionary<string, string> _translationFromLanguage;
        private Dictionary<string, string> _translationToLanguage;
        private Dictionary<string, string> _voiceinputFromLanguage;
        private Dictionary<string, string> _voiceinputToLanguage;

        private LCUIServiceConfig()
        {
            InitTranslationFromLanguage();
            InitTranslationToLanguage();
            InitVoiceinputFromLanguage();
            InitVoiceinputToLanguage();
        }

        public static LCUIServiceConfig Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check stops
                // two threads that both saw null from each building an instance.
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new LCUIServiceConfig();
                        }
                    }
                }
                return _sInstance;
            }
        }

        public List<string> GetTranslationFromLanguages()
        {
            // ToList copies the keys, so a caller that edits the returned list leaves the table
            // unchanged.
            return _translationFromLanguage.Keys.ToList();
        }

        public List<string> GetTranslationToLanguages()
        {
            return _translationToLanguage.Keys.ToList();
        }

        public List<string> GetVoiceinputFromLanguages()
        {
            return _voiceinputFromLanguage.Keys.ToList();
        }

        public List<string> GetVoiceinputToLanguages()
        {
            return _voiceinputToLanguage.Keys.ToList();
        }

        private void InitTranslationFromLanguage()
        {
            // Add throws on a repeated key, so each name may appear only once per table.
            _translationFromLanguage = new Dictionary<string, string>();
            _translationFromLanguage.Add("chinese", "zh-CN");
            _translationFromLanguage.Add("english", "en-US");
        }

        private void InitTranslationToLanguage()
        {
            _translationToLanguage = new Dictionary<string, string>();
            _translationToLanguage.Add("chinese", "zh-Hans");
            _translationToLanguage.Add("english", "en");
        }

        private void InitVoiceinputFromLanguage()
        {
            _voiceinputFromLanguage = new Dictionary<string, string>();
            _voiceinputFromLanguage.Add("chinese", "zh-CN");
            _voiceinputFromLanguage.Add("english", "en-US");
        }

        private void InitVoiceinputToLanguage()
        {
            _voiceinputToLanguage = new Dictionary<string, string>();
            _voiceinputToLanguage.Add("chinese", "zh-Hans");
            _voiceinputToLanguage.Add("english", "en");
        }
    }
}
