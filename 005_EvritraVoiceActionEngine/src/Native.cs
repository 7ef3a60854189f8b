using System.Runtime.InteropServices;

namespace Evritra.Voice.ActionEngine
{
    /// <summary>
    /// Win32 calls of the language detection. Internal, so that it does not clash with the Native
    /// class of Evritra.Voice.WindowManagement where both namespaces are imported.
    /// </summary>
    internal static class Native
    {
        /// <summary>
        /// The language ID of the user's UI language, e.g. 0x409 for en-US.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern ushort GetUserDefaultUILanguage();
    }
}
