namespace ZalsaBex.Entity
{
    /// <summary>
    /// The window events reported to the client over the pipe. Each name is sent as it is written
    /// and matches the client's Ludp_Update_ member of the same name.
    /// </summary>
    public enum ToClientDataType
    {
        AutoUpdate,
        UpdateToastDisplay,
        Check32Display,
        Check32Confirm,
        Check32Close,
        UpdateDisplay,
        UpdateClose,
        CompleteDisplay,
        CompleteInstall,
        CompleteCancle
    }
}
