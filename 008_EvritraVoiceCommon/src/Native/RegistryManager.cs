using System;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// TODO(008): the registry values of the client and of the WELVOROService service.
    /// </summary>
    public static class RegistryManager
    {
        public static string GetAutoStartup(string key, string defaultVal) { return defaultVal; }
        public static void SetAutoStartup(string key, string value) { }
        public static bool IsServiceInstalled() { return false; }
        public static Version GetServiceVersion() { return null; }
    }
}
