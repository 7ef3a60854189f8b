using System;

namespace Evritra.Voice.Common
{
    public static class WELVOROMessage
    {
        /// <summary>
        /// The file name, without ".exe", of the installer of the WELVOROService service.
        /// </summary>
        public const string WELVOROServicePackageName = "WELVOROServiceSetup";
    }

    public static class WELVOROMessageRiser
    {
        public static Action WELVOROServiceInstalledEvent;
    }

    /// <summary>
    /// Value names under HKLM\SOFTWARE\Evritra\WELVORO.
    /// </summary>
    public static class WELVORODefine
    {
        public const string ProductChannel = "ProductChannel";
        public const string InitialVersion = "InitialVersion";
    }

    public enum BigDataHeaderType
    {
        Voice = 1,
    }

    public enum WindowsAPIType
    {
        Win32_ComputerSystemProduct,
    }

    public enum WindowsAPIKeys
    {
        Version,
    }
}
