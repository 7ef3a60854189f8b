namespace Evritra.Voice.DataModels
{
    public enum AppType
    {
        Unknown,
        Win32,
        UWP,
    }

    public enum FileType
    {
        PowerPoint,
        Word,
        Excel,
        Txt,
    }

    public enum ProcessResult
    {
        Success,
        Failure,
    }

    public enum MeetingContentItemType
    {
        Transcribe,
    }

    /// <summary>
    /// An installed desktop or Store app as the uninstall list shows it.
    /// </summary>
    public class UninstallAppItem
    {
        public AppType Type { get; set; }
        public string DisplayName { get; set; }
        public string DisplayVersion { get; set; }
        public string Publisher { get; set; }
        public string Version { get; set; }
        public string InstallLocation { get; set; }
        public string UninstallString { get; set; }
        public string DisplayNamePinyin { get; set; }
        public string PackageFamilyName { get; set; }
        public string PackageFullName { get; set; }
        public string AppName { get; set; }
        public string ActualAppName { get; set; }
        public string BackgroundColor { get; set; }
        public string Image { get; set; }
        public string ActualImage { get; set; }
    }

    public class MeetingHistoryInfo
    {
    }
}
