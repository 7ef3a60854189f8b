namespace Evritra.Voice.Common
{
    /// <summary>
    /// TODO(008)
    /// </summary>
    public static class NetworkHelper
    {
        public static bool CheckNet() { return false; }
        public static string GetErrorDesc() { return string.Empty; }
    }
}
