namespace Evritra.Voice.VoiceViewModel.Model
{
    /// <summary>
    /// What the main (tray) window is asked to do; MainWindowEventArgs.Args carries the value.
    /// </summary>
    public enum MainWindowEventType
    {
        ShowNotifyIcon,
        ChangeNotifyIcon,
        ChangeNotifyIconTextLeftBtn,
        ChangeNotifyIconTextRightBtn,
        ShowNotifyIconContextMenu,
        ChangeNotifyIconContentxMenu,
        ShowOOBE,
        ShowOOBEFromSettings,
        ShowSavedFileDirectory,
        CloseClient,
        UWPAutoUpdateSettingChanged,
        UWPUpdateCheckManually,
        Win32AutoUpdateSettingChanged,
        Win32UpdateCheckManually,
        HasNewUpdatePackage
    }
}
