using Evritra.Voice.Common;
using System;
using System.IO;

namespace Evritra.Voice.VoiceViewModel.ViewModel.Setting
{
    /// <summary>
    /// The client settings the other view models read: where transcripts are saved, what the
    /// headset key opens, and whether an update is waiting. They live in the client config,
    /// section "setting".
    /// </summary>
    public class SettingViewModel : VoiceViewModelBase
    {
        private const string ClassName = "SettingViewModel";
        private bool _hasNewUpdatePackage;

        public SettingViewModel()
        {
            LoadSettingsFromConfig();
        }

        /// <summary>
        /// Root folder of the translation transcripts; Documents\WELVORO unless set.
        /// </summary>
        public string TranslateSavePath { get; private set; }

        /// <summary>
        /// Root folder of the subtitle transcripts; empty means subtitles are not saved.
        /// </summary>
        public string SubtitleSavePath { get; private set; }

        /// <summary>
        /// What the headset key opens: "Menu", "Translator" or "VoiceInput".
        /// </summary>
        public Tuple<string> HIKey { get; private set; }

        public bool HasNewUpdatePackage
        {
            get { return _hasNewUpdatePackage; }
            set { _hasNewUpdatePackage = value; OnPropertyChanged("HasNewUpdatePackage"); }
        }

        public void LoadSettingsFromConfig()
        {
            Logger.Instance.Info(ClassName, "LoadSettingsFromConfig", "Begin");
            string defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "WELVORO");
            TranslateSavePath = ClientConfigManager.Instance.Read("setting", "TranslateSavePath", defaultPath);
            SubtitleSavePath = ClientConfigManager.Instance.Read("setting", "SubtitleSavePath", string.Empty);
            HIKey = new Tuple<string>(ClientConfigManager.Instance.Read("setting", "HIKey", "Menu"));
            OnPropertyChanged(null);
            Logger.Instance.Info(ClassName, "LoadSettingsFromConfig", "End, TranslateSavePath={0}, HIKey={1}", TranslateSavePath, HIKey.Item1);
        }

        /// <summary>
        /// Runs when the engine starts: the settings are read again, so values written during
        /// setup are in force.
        /// </summary>
        public void UpdateBasicSettings()
        {
            Logger.Instance.Info(ClassName, "UpdateBasicSettings", "Begin");
            LoadSettingsFromConfig();
            Logger.Instance.Info(ClassName, "UpdateBasicSettings", "End");
        }
    }
}
